using System.Linq;
#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;

public static class GizmoExtensions {
  public static TextAnchor GUITextAnchor = TextAnchor.UpperCenter;

  /// Draws a wire sphere with a caption in the scene view
  public static void DrawLabeledWireSphere(Color color, Vector3 center, float radius, string text) {
#if UNITY_EDITOR
    Handles.BeginGUI();
    DrawWireCircle(color, center, radius);
    DrawString(color, center, text);
    Handles.EndGUI();
#endif
  }

  /// Draws a ray with a caption in the scene view
  public static void DrawLabeledRay(Color color, Vector3 start, Vector3 direction, string text) {
#if UNITY_EDITOR
    // Shoot a ray forward
    Gizmos.color = color;
    Gizmos.DrawRay(start, direction);

    // Draw a label near the ray
    Handles.BeginGUI();
    DrawString(color, start + (direction * 1.5f), text);
    Handles.EndGUI();
#endif
  }

  /// Draws a line with a caption in the scene view
  public static void DrawLabeledLine(Color color, Vector3 start, Vector3 end, string text) {
#if UNITY_EDITOR
    Gizmos.color = color;
		Gizmos.DrawLine(start, end);

    Handles.BeginGUI();
    DrawString(color, (start + end) * 0.5f, text);
    Handles.EndGUI();
#endif
  }

  /// Draws a string on the scene view
  public static void DrawString(Color color, Vector3 center, string text) {
#if UNITY_EDITOR
    Gizmos.color = color;
    GUI.color = color;
    GUILayout.BeginArea(new Rect(HandleUtility.WorldToGUIPoint(center), new Vector2(200, 60)));
    GUILayout.Label(text);
    GUILayout.EndArea();
#endif
  }

  //http://stackoverflow.com/questions/30410317/how-to-draw-debug-circle
  public static void DrawCircle(Color color, Vector2 center, float radius) {
    Gizmos.color = color;

    // Bressenham's circle draw for drawing pixels in an array
    float x = 0f;
    float y = radius;
    float p = 0f;

    while (y >= x) {
      if (p > 0) {
        p += -(y + y - 1);
        y--;
      }
      p += x + x + 1;
      x++;

      // Copy pixels to all 8 sectors
      Set8(center, new Vector2(x, y));
    }
  }

  private static void Set8(Vector2 center, Vector2 offset) {
    DrawPixel(center.x + offset.x, center.y + offset.y);
    DrawPixel(center.x + offset.x, center.y - offset.y);
    DrawPixel(center.x - offset.x, center.y + offset.y);
    DrawPixel(center.x - offset.x, center.y - offset.y);
    DrawPixel(center.x + offset.y, center.y + offset.x);
    DrawPixel(center.x + offset.y, center.y - offset.x);
    DrawPixel(center.x - offset.y, center.y + offset.x);
    DrawPixel(center.x - offset.y, center.y - offset.x);
  }

  public static void DrawPixel(float x, float y) {
    Vector3 point = new Vector3(x, y, 0);
    Gizmos.DrawSphere(point, 0.01f);
  }

  public static void DrawCircleByTexture(Color color, Vector2 center, float radius) {
    Gizmos.color = color;

    int width = 256;
    int height = 256;

    int stride = width;

    Texture2D circle = new Texture2D(width, height);

    Color blank = new Color(1, 1, 1, 0f);
    Color[] pixels = Enumerable.Repeat(blank, width * height).ToArray();

    // Bressenham's circle draw for drawing pixels in an array
    int x = 0;
    int y = height / 2 - 1;
    int p = 0;

    while (y >= x) {
      if (p > 0) {
        p += -(y + y - 1);
        y--;
      }
      p += x + x + 1;
      x++;

      // Copy pixels to all 8 sectors
      pixels.SetPixel8(color, x, y, width / 2, height / 2, stride);
    }

    circle.SetPixels(pixels);
    circle.Apply();

    // draw texture
    Rect pos = new Rect(center - new Vector2(radius, radius), new Vector2(radius * 2f, radius * 2f));
    GUI.DrawTexture(pos, circle);
    Object.DestroyImmediate(circle);
  }

  private static void SetPixel8(this Color[] pixels, Color pixel, int x, int y, int xc, int yc, int stride) {
    SetPixel(pixels, pixel, (xc + x), (yc + y), stride);
    SetPixel(pixels, pixel, (xc + x), (yc - y), stride);
    SetPixel(pixels, pixel, (xc - x), (yc + y), stride);
    SetPixel(pixels, pixel, (xc - x), (yc - y), stride);
    SetPixel(pixels, pixel, (xc + y), (yc + x), stride);
    SetPixel(pixels, pixel, (xc + y), (yc - x), stride);
    SetPixel(pixels, pixel, (xc - y), (yc + x), stride);
    SetPixel(pixels, pixel, (xc - y), (yc - x), stride);
  }

  public static void SetPixel(this Color[] pixels, Color pixel, int x, int y, int stride) {
    int index = y * stride + x;
    pixels[index] = pixel;
  }
}
