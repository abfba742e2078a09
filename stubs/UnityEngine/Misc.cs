// Stand-in for the rest of the engine surface the game calls (UnityEngine, .VR, .UI, .Video):
// VR settings and tracking flags, a UI Text, and the editor-only drawing calls, which draw nothing.
namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public static class GUI
    {
        public static Color color;
        public static void DrawTexture(Rect position, Texture image) { }
    }

    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void Label(string text) { }
    }
}

namespace UnityEngine.VR
{
    public static class VRSettings
    {
        public static float renderScale = 1f;
        public static int eyeTextureWidth => (int)(1280 * renderScale);
        public static int eyeTextureHeight => (int)(1440 * renderScale);
    }

    public static class InputTracking
    {
        public static bool disablePositionalTracking;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.Video
{
    // The game's files import this namespace but call nothing in it.
    internal static class VideoNamespace { }
}
