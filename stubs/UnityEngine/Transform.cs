// Stand-in for Unity's engine (UnityEngine), not the engine: Transform and RectTransform, with parent
// and children; a parent's rotation and scale apply to its children.
using System.Collections.Generic;

namespace UnityEngine {
  public class Transform : Component {
    internal Transform parentT;
    internal readonly List<Transform> children = new List<Transform> ();

    public Vector3 localPosition { get; set; }
    public Quaternion localRotation { get; set; } = Quaternion.identity;
    public Vector3 localScale { get; set; } = Vector3.one;

    public Transform parent { get { return parentT; } }
    public int childCount { get { return children.Count; } }
    public Transform GetChild (int index) { return children [index]; }

    public Transform Find (string name) {
      // Only direct children are matched by name, while Unity's Find also takes a slash-separated
      // path to a deeper descendant.
      foreach (Transform child in children) if (child.name == name) return child;
      return null;
    }

    // Keeps the local position, rotation and scale.
    public void SetParent (Transform newParent) {
      // Unity's one-argument SetParent keeps the world position, rotation and scale instead,
      // changing the local values to do so.
      if ((object) parentT != null) parentT.children.Remove (this);
      parentT = newParent;
      if ((object) newParent != null) newParent.children.Add (this);
    }

    Vector3 lossyScale { get { return parentT == null ? localScale : Vector3.Scale (parentT.lossyScale, localScale); } }

    public Quaternion rotation {
      get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
      set { localRotation = parentT == null ? value : Quaternion.Inverse (parentT.rotation) * value; }
    }

    public Vector3 position {
      get { return parentT == null ? localPosition : parentT.position + parentT.rotation * Vector3.Scale (parentT.lossyScale, localPosition); }
      set {
        if (parentT == null) {
          localPosition = value;
          return;
        }
        Vector3 p = Quaternion.Inverse (parentT.rotation) * (value - parentT.position), s = parentT.lossyScale;
        localPosition = new Vector3 (p.x / s.x, p.y / s.y, p.z / s.z);
      }
    }

    internal float Radius (float radius) {
      Vector3 s = lossyScale;
      return radius * Mathf.Max (Mathf.Abs (s.x), Mathf.Max (Mathf.Abs (s.y), Mathf.Abs (s.z)));
    }

    public void Rotate (float xAngle, float yAngle, float zAngle) {
      localRotation = localRotation * Quaternion.Euler (xAngle, yAngle, zAngle);
    }

    public void RotateAround (Vector3 point, Vector3 axis, float angle) {
      Quaternion q = Quaternion.AngleAxis (angle, axis);
      position = point + q * (position - point);
      rotation = q * rotation;
    }

    // Takes the place of the transform that an object had, as when a RectTransform is added.
    internal void Replace (Transform old) {
      localPosition = old.localPosition;
      localRotation = old.localRotation;
      localScale = old.localScale;
      parentT = old.parentT;
      if ((object) parentT != null) parentT.children [parentT.children.IndexOf (old)] = this;
      foreach (Transform child in old.children) {
        child.parentT = this;
        children.Add (child);
      }
      gameObject.components [0] = this;
    }
  }

  public class RectTransform : Transform {
    public Vector2 anchoredPosition {
      get { return new Vector2 (localPosition.x, localPosition.y); }
      set { localPosition = new Vector3 (value.x, value.y, localPosition.z); }
    }
    public Vector2 sizeDelta { get; set; }
  }
}
