// Replacement for iTween, not the library: ScaleTo moves an object's scale to the given scale over the
// given seconds of game time, run by a component on that object.
using UnityEngine;

public class iTween : MonoBehaviour {
  Vector3 from, to;
  float time, elapsed;

  public static void ScaleTo (GameObject target, Vector3 scale, float time) {
    iTween tween = target.AddComponent<iTween> ();
    tween.from = target.transform.localScale;
    tween.to = scale;
    tween.time = time;
  }

  void Update () {
    if (elapsed >= time) return;
    elapsed += Time.deltaTime;
    transform.localScale = Vector3.Lerp (from, to, elapsed / time);
  }
}
