using UnityEngine;

public class RectTransformTool {
  /// <summary>
  /// The mouse position on the canvas (the root) that holds the transform, measured from the
  /// canvas centre in its own units.
  /// </summary>
  public static Vector2 MousePointToCanvasPoint (Transform transform) {
    Transform canvas = transform;
    while (canvas.parent != null) {
      canvas = canvas.parent;
    }
    float scale = canvas.localScale.x;
    return new Vector2 ((Input.mousePosition.x - Screen.width / 2f) / scale, (Input.mousePosition.y - Screen.height / 2f) / scale);
  }
}
