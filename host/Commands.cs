// The start's commands: wait S, click PATH, press PATH, release PATH, tilt X, set PATH VALUE, show Screen|Popup|Tip
// NAME, load SCENE, dump [PATH]. A name in a PATH may end in #N: the Nth active one of that name among its siblings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    public static class Commands
    {
        // runs one command line; returns an error text, or null
        public static string Run(string line, TextWriter output)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return null;
            string arg = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "wait":
                    if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) return "wait needs seconds";
                    Engine.Run(seconds);
                    return null;
                case "click":
                    return Click(arg) ? null : "nothing active at " + arg + ", or input blocked (no active EventSystem)";
                case "press":
                case "release":
                    return Press(arg, words[0] == "press") ? null : "nothing active at " + arg + ", or input blocked (no active EventSystem)";
                case "tilt":
                    if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float x)) return "tilt needs a value from -1 to 1";
                    Input.acceleration = new Vector3(x, 0f, 0f);
                    return null;
                case "set":
                    string[] pathValue = arg.Split(new[] { ' ' }, 2);
                    if (pathValue.Length != 2) return "set PATH VALUE";
                    return Set(pathValue[0], pathValue[1]) ? null : "no active slider or input field at " + pathValue[0];
                case "show":
                    string[] parts = arg.Split(' ');
                    if (parts.Length != 2) return "show Screen|Popup|Tip NAME";
                    return Show(parts[0], parts[1]) ? null : "no " + parts[0] + " named " + parts[1];
                case "load":
                    if (arg.Length == 0) return "load SCENE";
                    UILoading.LoadGarageLevel(arg);
                    return null;
                case "dump":
                    return Dump(arg, output) ? null : "nothing active at " + arg;
                default:
                    return "unknown command " + words[0];
            }
        }

        // a tap: pointer down, up and click on the first object up the hierarchy that handles each, then a frame;
        // as in Unity, no input arrives while no EventSystem is active
        public static bool Click(string path)
        {
            GameObject go = Find(path);
            if (go == null || EventSystem.current == null) return false;
            var data = new PointerEventData(EventSystem.current);
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerClickHandler);
            Engine.Step();
            return true;
        }

        // a finger put down on (press) or lifted from (release) the object at that path, then a frame: a button held
        public static bool Press(string path, bool down)
        {
            GameObject go = Find(path);
            if (go == null || EventSystem.current == null) return false;
            var data = new PointerEventData(EventSystem.current);
            if (down) ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
            else ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerUpHandler);
            Engine.Step();
            return true;
        }

        // a drag of a slider to the value, or an edit of an input field ending with the text, then a frame
        public static bool Set(string path, string value)
        {
            GameObject go = Find(path);
            if (go == null || EventSystem.current == null) return false;
            Slider slider = go.GetComponent<Slider>();
            InputField input = go.GetComponent<InputField>();
            if (slider != null && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float v)) slider.value = v;
            else if (input != null)
            {
                input.text = value;
                input.onEndEdit.Invoke(value);
            }
            else return false;
            Engine.Step();
            return true;
        }

        // opens a UI whose opener is in code that doesn't exist, through UIManager
        public static bool Show(string type, string name)
        {
            if (!System.Enum.TryParse(type, out UIType uiType) || UIManager.Instance == null || UIManager.Instance.GetUI(name) == null) return false;
            UIManager.Instance.ShowUI(uiType, name);
            Engine.Step();
            return true;
        }

        public static bool Dump(string path, TextWriter output)
        {
            if (path.Length > 0)
            {
                GameObject go = Find(path);
                if (go == null) return false;
                Write(go.transform, 0, output);
                return true;
            }
            foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects()) if (root.activeInHierarchy) Write(root.transform, 0, output);
            return true;
        }

        // the active object at a path as GameObject.Find finds it; a name ending in #N stands for the Nth active one of
        // that name among its siblings, as dump lists them (InventoryItem(Clone)#2, a list's second row)
        static GameObject Find(string path)
        {
            if (!path.Contains('#')) return GameObject.Find(path);
            Transform t = null;
            IEnumerable<Transform> level = SceneManager.GetActiveScene().GetRootGameObjects().Select(g => g.transform);
            foreach (string part in path.Trim('/').Split('/'))
            {
                string[] nameNth = part.Split('#');
                int nth = nameNth.Length > 1 && int.TryParse(nameNth[1], out int n) ? n : 1;
                t = level.Where(c => c.name == nameNth[0] && c.gameObject.activeInHierarchy).Skip(nth - 1).FirstOrDefault();
                if (t == null) return null;
                level = t.Cast<Transform>();
            }
            return t.gameObject;
        }

        static void Write(Transform t, int depth, TextWriter output)
        {
            output.WriteLine(new string(' ', depth * 2) + t.name + Shows(t.gameObject));
            foreach (Transform child in t)
                if (child.gameObject.activeSelf) Write(child, depth + 1, output);
        }

        // what an object shows: its text, toggle, slider, input, sprite or fill
        static string Shows(GameObject go)
        {
            string s = "";
            Text text = go.GetComponent<Text>();
            if (text != null && text.enabled) s += " \"" + text.text + "\"";
            if (text != null && text.enabled && !text.color.Equals(Color.white)) s += " " + text.color;
            Toggle toggle = go.GetComponent<Toggle>();
            if (toggle != null) s += toggle.isOn ? " [x]" : " [ ]";
            Slider slider = go.GetComponent<Slider>();
            if (slider != null) s += " <" + slider.value.ToString("0.##", CultureInfo.InvariantCulture) + ">";
            InputField input = go.GetComponent<InputField>();
            if (input != null) s += " {" + input.text + "}";
            Image image = go.GetComponent<Image>();
            if (image != null && image.enabled && image.sprite != null) s += " (" + image.sprite.name + ")";
            if (image != null && image.enabled && image.fillAmount < 1f) s += " <" + image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture) + ">";
            if (go.GetComponent<Button>() != null) s += " [button]";
            return s;
        }
    }
}
