// Stands in for Unity's immediate-mode GUI (GUI, GUILayout, GUILayoutOption) used by the test scripts' OnGUI:
// nothing is drawn and no control is ever clicked.
namespace UnityEngine
{
    public class GUI
    {
        public static Color color { get; set; } = Color.white;
    }

    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }

    public class GUILayout
    {
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }
        public static string TextField(string text, params GUILayoutOption[] options) { return text; }
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
    }
}
