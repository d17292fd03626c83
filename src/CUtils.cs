using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CUtils {
  public static bool IsAdsRemoved () {
    return CPlayerPrefs.GetBool ("ads_removed", false);
  }

  /// <summary>
  /// A new list, so the children can be destroyed while it is walked.
  /// </summary>
  public static List<Transform> GetChildren (Transform parent) {
    List<Transform> children = new List<Transform> ();
    for (int i = 0; i < parent.childCount; i++) {
      children.Add (parent.GetChild (i));
    }
    return children;
  }

  public static void LoadScene (int index) {
    SceneManager.LoadScene (index);
  }

  public static double GetCurrentTimeInMills () {
    return (DateTime.UtcNow - new DateTime (1970, 1, 1)).TotalMilliseconds;
  }
}
