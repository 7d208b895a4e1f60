// Stand-in for Unity's immediate-mode editor GUI (GUI, GUILayout), written for this project: the
// level editor draws a preview with it in the inspector. There is no inspector here, so the
// layout calls draw nothing.
namespace UnityEngine
{
    public class GUIStyle
    {
    }

    public class GUISkin
    {
        public GUIStyle button { get; } = new GUIStyle();
    }

    public static class GUI
    {
        public static GUISkin skin { get; } = new GUISkin();
    }

    public static class GUILayout
    {
        public static void BeginVertical(GUIStyle style)
        {
        }

        public static void EndVertical()
        {
        }

        public static void BeginHorizontal()
        {
        }

        public static void EndHorizontal()
        {
        }

        public static void FlexibleSpace()
        {
        }

        public static void Label(Texture image)
        {
        }
    }
}
