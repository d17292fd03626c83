// Stand-in for GPGSController, the Google Play Games leaderboard (a sign-in service): it logs the score
// that it is given.
using UnityEngine;

public class GPGSController {
  public static GPGSController instance = new GPGSController ();

  public void ReportScore (int score) {
    Debug.Log ("leaderboard: report score " + score);
  }
}
