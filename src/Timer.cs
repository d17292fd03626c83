using System;
using System.Collections;
using UnityEngine;

public class Timer {
  /// <summary>
  /// Runs the action once after that many seconds of game time, as a coroutine of the behaviour.
  /// </summary>
  public static void Schedule (MonoBehaviour behaviour, float seconds, Action action) {
    behaviour.StartCoroutine (Run (seconds, action));
  }

  private static IEnumerator Run (float seconds, Action action) {
    yield return new WaitForSeconds (seconds);
    action ();
  }
}
