// Reorderable Inspector (SubjectNerd) stand-in: the list attribute of the game's configs; it does nothing.
using System;

namespace SubjectNerd.Utilities
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ReorderableAttribute : Attribute
    {
        public ReorderableAttribute(string headerString = "", bool isZeroIndex = true, bool isSingleLine = false) { }
    }
}
