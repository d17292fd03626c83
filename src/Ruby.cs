using UnityEngine;

/// <summary>
/// A gem spawned into the brick region. It travels with the bricks and is gone past z -12.
/// </summary>
public class Ruby : MonoBehaviour {
  [HideInInspector]
  public bool collected;

  void FixedUpdate () {
    if (GameManager.instance.IsPlaying ()) {
      transform.MoveLocalZ (-Pipe.MOVE_SPEED);
    }
    if (transform.position.z < -12) {
      DestroyRuby ();
    }
  }

  public void DestroyRuby () {
    Destroy (gameObject);
  }
}
