// I2 Localization replacement: Localize puts its term's translation, with the {[NAME]} parameters of the object's
// LocalizationParamsManager filled in, into the Text on the same object when enabled and when its term is set.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        public string mTerm = "";

        void OnEnable() { OnLocalize(); }

        public void SetTerm(string primary)
        {
            mTerm = primary;
            OnLocalize(true);
        }

        public void OnLocalize(bool Force = false)
        {
            if (!Force && !isActiveAndEnabled) return;
            if (string.IsNullOrEmpty(mTerm)) return;
            string translation = LocalizationManager.GetTranslation(mTerm);
            if (translation == null) return;
            foreach (LocalizationParamsManager p in GetComponents<LocalizationParamsManager>()) translation = p.Apply(translation);
            Text text = GetComponent<Text>();
            if (text != null) text.text = translation;
        }
    }

    public class LocalizationParamsManager : MonoBehaviour
    {
        readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public void SetParameterValue(string ParamName, string ParamValue, bool localize = true)
        {
            values[ParamName] = ParamValue;
            if (!localize) return;
            Localize loc = GetComponent<Localize>();
            if (loc != null) loc.OnLocalize(true);
        }

        internal string Apply(string translation)
        {
            foreach (KeyValuePair<string, string> kv in values) translation = translation.Replace("{[" + kv.Key + "]}", kv.Value);
            return translation;
        }
    }
}
