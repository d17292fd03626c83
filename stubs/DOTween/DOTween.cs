// Replacement for DOTween (DG.Tweening), not the library: a small tween runner for the tweens the game
// starts. Each value moves with game time from where it is to its end value, then OnComplete runs.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {
  public delegate void TweenCallback ();

  public class Tweener {
    internal Component target;
    internal float from, to, duration, elapsed;
    internal Action<float> setter;
    internal TweenCallback onComplete;

    public Tweener OnComplete (TweenCallback action) {
      onComplete = action;
      return this;
    }
  }

  public static class ShortcutExtensions {
    public static void DOKill (this Component target) {
      TweenRunner.tweens.RemoveAll (t => t.target == target);
    }

    public static Tweener DOAnchorPosY (this RectTransform target, float endValue, float duration) {
      return TweenRunner.Add (target, target.anchoredPosition.y, endValue, duration,
        y => target.anchoredPosition = new Vector2 (target.anchoredPosition.x, y));
    }

    public static Tweener DOFade (this Text target, float endValue, float duration) {
      return TweenRunner.Add (target, target.color.a, endValue, duration, a => {
        Color c = target.color;
        c.a = a;
        target.color = c;
      });
    }
  }

  // Runs the tweens from a behaviour of its own, kept across scene loads.
  class TweenRunner : MonoBehaviour {
    internal static readonly List<Tweener> tweens = new List<Tweener> ();
    static TweenRunner runner;

    internal static Tweener Add (Component target, float from, float to, float duration, Action<float> setter) {
      if (runner == null) {
        runner = new GameObject ("[DOTween]").AddComponent<TweenRunner> ();
        DontDestroyOnLoad (runner);
      }
      var tween = new Tweener { target = target, from = from, to = to, duration = duration, setter = setter };
      tweens.Add (tween);
      return tween;
    }

    void Update () {
      foreach (Tweener t in tweens.ToArray ()) {
        if (!tweens.Contains (t)) continue;
        t.elapsed += Time.deltaTime;
        float k = Math.Min (1, t.elapsed / t.duration);
        t.setter (t.from + (t.to - t.from) * k);
        if (k < 1) continue;
        tweens.Remove (t);
        if (t.onComplete != null) t.onComplete ();
      }
    }
  }
}
