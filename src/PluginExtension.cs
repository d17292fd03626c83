using UnityEngine;

public static class PluginExtension {
  public static void MoveLocalZ (this Transform transform, float distance) {
    // Moves along the parent's z axis, not the object's own facing.
    transform.localPosition += new Vector3 (0, 0, distance);
  }
}
