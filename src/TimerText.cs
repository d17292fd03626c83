using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The continue panel's countdown in whole seconds. It runs from its full length each time its
/// panel is shown, and raises onCountDownComplete once on reaching zero.
/// </summary>
public class TimerText : MonoBehaviour {
  public int seconds = 5;
  public Text text;
  public Action onCountDownComplete;

  private float remaining;
  private bool running;

  void OnEnable () {
    Run ();
  }

  public void Run () {
    remaining = seconds;
    running = true;
    text.text = seconds.ToString ();
  }

  public void Stop () {
    running = false;
  }

  public void ReStart () {
    Run ();
  }

  void Update () {
    if (!running) {
      return;
    }
    remaining -= Time.deltaTime;
    if (remaining < 0.001f) {
      remaining = 0;
      running = false;
    }
    text.text = Mathf.CeilToInt (remaining).ToString ();
    if (!running && onCountDownComplete != null) {
      onCountDownComplete ();
    }
  }
}
