// Unity engine stand-in: Input is inert. No touches, keys or mouse buttons: the game is driven by the start's
// commands and its own buttons. The tilt (acceleration) is what the start's tilt command set, a stand-in addition.
using System;

namespace UnityEngine
{
    public enum KeyCode { L = 108 }
    public enum TouchPhase { Moved = 1, Ended = 3 }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
    }

    public static class Input
    {
        public static int touchCount { get { return 0; } }
        public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
        public static Vector3 acceleration { get; set; }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
    }
}
