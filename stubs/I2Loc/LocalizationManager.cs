// I2 Localization replacement: LocalizationManager reads the terms from Resources/I2Languages.txt (tab-separated:
// a header "Key<TAB>English<TAB>...", then one term a line; "\n" in a cell is a line break) and answers in the
// first language. A missing or empty term translates to null, as I2 does.
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static Dictionary<string, string> terms;

        public static string GetTranslation(string Term)
        {
            if (string.IsNullOrEmpty(Term)) return null;
            if (terms == null) Load();
            string value;
            return terms.TryGetValue(Term, out value) && value.Length > 0 ? value : null;
        }

        public static string GetTermTranslation(string Term) { return GetTranslation(Term); }

        static void Load()
        {
            terms = new Dictionary<string, string>();
            TextAsset asset = Resources.Load<TextAsset>("I2Languages");
            if (asset == null)
            {
                Debug.LogError("I2 Localization: Resources/I2Languages not found");
                return;
            }
            string[] lines = asset.text.Replace("\r", "").Split('\n');
            for (int i = 1; i < lines.Length; i++)
            {
                string[] cells = lines[i].Split('\t');
                if (cells.Length < 2 || cells[0].Length == 0) continue;
                terms[cells[0]] = cells[1].Replace("\\n", "\n");
            }
        }
    }
}
