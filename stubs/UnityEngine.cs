// Stand-in for the Unity engine: components on GameObjects, run one frame at a time (Update, then OnGUI), and an
// IMGUI that prints each control as one numbered line and hands it the host's input in the next frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        // One scene only here: nothing is destroyed on load, so there is nothing to keep.
        public static void DontDestroyOnLoad(Object target) { }
    }

    public class MonoBehaviour : Object { }

    public class GameObject : Object
    {
        public GameObject(string name) { }

        /// <summary>Runs the component's Awake at once, as Unity does.</summary>
        public T AddComponent<T>() where T : MonoBehaviour, new()
        {
            var component = new T();
            Frame.Components.Add(component);
            Frame.Call(component, "Awake");
            return component;
        }
    }

    /// <summary>Stand-in only: the host's side of the engine (keys and control inputs for the next frame).</summary>
    public static class Frame
    {
        internal static readonly List<MonoBehaviour> Components = new List<MonoBehaviour>();
        internal static readonly HashSet<KeyCode> Keys = new HashSet<KeyCode>();
        internal static readonly Dictionary<int, string> Inputs = new Dictionary<int, string>();
        internal static int Control;

        public static void Press(KeyCode key) => Keys.Add(key);

        /// <summary>Control N is clicked (value null) or takes the value.</summary>
        public static void Enter(int control, string value) => Inputs[control] = value;

        public static void Run()
        {
            foreach (MonoBehaviour component in Components.ToArray()) Call(component, "Update");
            foreach (MonoBehaviour component in Components.ToArray()) Call(component, "OnGUI");
            Keys.Clear();
            Inputs.Clear();
            Control = 0;
        }

        internal static void Call(MonoBehaviour component, string message) =>
            component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(component, null);
    }

    public enum KeyCode { F8 }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Frame.Keys.Contains(key);
    }

    public static class GUILayout
    {
        public static void Label(string text) => Print(text);

        public static bool Toggle(bool value, string text)
        {
            if (Frame.Inputs.ContainsKey(Frame.Control + 1)) value = !value;
            Print($"[{(value ? "x" : " ")}] {text}");
            return value;
        }

        public static string TextField(string text)
        {
            if (Frame.Inputs.TryGetValue(Frame.Control + 1, out string input) && input != null) text = input;
            Print($"«{text}»");
            return text;
        }

        private static void Print(string line) => Console.WriteLine($"#{++Frame.Control} {line}");
    }

    public enum SystemLanguage { English, French, German, Spanish, Turkish, Italian, Unknown }

    public static class Application
    {
        public static SystemLanguage systemLanguage
        {
            get
            {
                string code = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                int index = Array.IndexOf(new[] { "en", "fr", "de", "es", "tr", "it" }, code);
                return index < 0 ? SystemLanguage.Unknown : (SystemLanguage)index;
            }
        }
    }
}
