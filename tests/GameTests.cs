/*
 * Tests that drive the example game through the GameTest base. Load builds scene 0 with fresh
 * saved data, Click presses named buttons, and EngineLoop.Step advances frames. Results are read
 * from on-screen texts, GameManager state, PlayerPrefs and the captured console. Several tests set
 * Score, Ruby or GameManager.COUNT directly, or call OnPlayerBreak, to reach the state under test
 * without playing up to it. The engine world and static fields are shared, so a test that changes
 * one that Load does not reset puts it back itself.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Ad;
using Bravivio;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class GameTests : GameTest {
  [Fact]
  public void PlayStartsARunInAnEndlessTubeWithBricksComing () {
    // The setup runs before the first step, so the 3 carried gems stored under RePlayRuby are in
    // place when Play shows them in the Gems text.
    Load (0, () => PlayerPrefs.SetInt ("RePlayRuby", 3));
    Click ("Play");
    Assert.Equal ("0", Text ("Score"));
    Assert.Equal ("3", Text ("Gems"));
    Assert.True (Shown ("PlayPanel"));
    Assert.False (Shown ("HomePanel"));
    EngineLoop.Step (60);
    // The tube stays endless: after 60 steps the rearmost pipe is no further back than z -40, and
    // the rest follow at gaps of about 20.
    float[] pipes = CUtils.GetChildren (Game.pipeRegion).Select (t => t.localPosition.z).OrderBy (z => z).ToArray ();
    Assert.True (pipes [0] >= -40);
    for (int i = 1; i < pipes.Length; i++) Assert.InRange (pipes [i] - pipes [i - 1], 19.4f, 20.1f);
    Brick[] bricks = Object.FindObjectsOfType (typeof (Brick)).Cast<Brick> ().ToArray ();
    // Exactly two bricks exist after 60 steps, all sharing one material, and the nearest sits
    // between z 19 and 21.
    Assert.Equal (2, bricks.Length);
    Assert.Single (bricks.SelectMany (b => b.renderers).Select (r => r.material).Distinct ());
    Assert.InRange (bricks.Min (b => b.transform.localPosition.z), 19, 21);
  }

  [Fact]
  public void ArrowsAndDragsTurnTheBallAroundTheTubeLeavingSmoke () {
    Load (0);
    Click ("Play");
    Program.Run ("left 4");
    // Steering keeps the ball on the tube's wall at radius 1.6, checked to three decimals, while
    // only its angle around the tube changes.
    Assert.Equal (-20, Program.Angle (Game.player.transform.position));
    Assert.Equal (1.6f, Game.player.transform.position.magnitude, 3);
    Program.Drag (0.5f, 0.6f, 5);
    Assert.InRange (Program.Angle (Game.player.transform.position), -2, 2);
    // The smoke is counted through Rigidbody components, and at least ten exist after these moves.
    Assert.True (Object.FindObjectsOfType (typeof (Rigidbody)).Length >= 10);

    // After a lifted finger, a press at another x whose press frame no FixedUpdate saw does not
    // jump the ball.
    EngineLoop.Step ();
    // The press lasts a single step at 90% of the width, so only that one press frame would be
    // able to move the ball.
    Input.mouseHeld = true;
    Input.mousePosition = new Vector3 (Screen.width * 0.9f, Screen.height / 2f, 0);
    EngineLoop.Step ();
    Input.mouseHeld = false;
    Assert.InRange (Program.Angle (Game.player.transform.position), -2, 2);

    // A drag in the top tenth of the screen is left to the buttons there.
    Input.mouseHeld = true;
    for (int i = 0; i < 5; i++) {
      // For i = 0 to 4, x goes 0.5, 0.45, 0.4, 0.35, 0.3 of the width at 95% of the height, a
      // leftward drag that must not turn the ball.
      Input.mousePosition = new Vector3 (Screen.width * (0.5f - 0.05f * i), Screen.height * 0.95f, 0);
      EngineLoop.Step ();
    }
    Input.mouseHeld = false;
    Assert.InRange (Program.Angle (Game.player.transform.position), -2, 2);
  }

  [Fact]
  public void EachPassedBrickScoresOneAndEachFiftyRaisesTheSpeed () {
    Load (0);
    Click ("Play");
    // SuperStatus lets the ball pass bricks instead of crashing, so the score can climb.
    Game.player.SuperStatus ();
    StepUntil (() => Game.Score == 1, 150);
    // One passed brick leaves the speed at the 0.5 that Load set.
    Assert.Equal (0.5f, Pipe.MOVE_SPEED);
    // From 49, two more passed bricks reach 51, crossing 50. MOVE_SPEED goes from 0.5 to 0.6,
    // compared to four decimal places because float sums need not land on 0.6 exactly.
    Game.Score = 49;
    StepUntil (() => Game.Score == 51, 60);
    Assert.Equal (51, Game.Score);
    Assert.Equal (0.6f, Pipe.MOVE_SPEED, 4);
  }

  [Fact]
  public void BricksRotateOnlyFromScoreFifteen () {
    // 14 and 15 sit on either side of the threshold, and each gets a fresh Load.
    foreach (int score in new[] { 14, 15 }) {
      Load (0);
      Click ("Play");
      Game.Score = score;
      EngineLoop.Step (60);
      Brick[] bricks = Object.FindObjectsOfType (typeof (Brick)).Cast<Brick> ().ToArray ();
      float[] before = bricks.Select (b => b.transform.localRotation.z).ToArray ();
      EngineLoop.Step (5);
      // The same bricks array is read twice, so index i pairs each brick with its own earlier
      // rotation; only at 15 must any of them have turned.
      Assert.Equal (score >= 15, bricks.Where ((b, i) => Math.Abs (b.transform.localRotation.z - before [i]) > 1e-4).Any ());
    }
  }

  [Fact]
  public void TouchingAGemAddsOneAndRemovesIt () {
    Load (0);
    // Reseeding after Load's seed 1 gives a layout in which the invincible ball meets a gem within
    // 130 steps.
    UnityEngine.Random.InitState (5);
    Click ("Play");
    Game.player.SuperStatus ();
    StepUntil (() => Game.Ruby == 1, 130);
    EngineLoop.Step ();
    Assert.Equal ("1", Text ("Gems"));
    Assert.DoesNotContain (Object.FindObjectsOfType (typeof (Ruby)).Cast<Ruby> (), r => r.collected);
  }

  [Fact]
  public void ACrashShowsGameOverWithTheBestAndCreditsTheGems () {
    Load (0);
    Click ("Play");
    // Fresh data means no best yet, so a score of 5 becomes the new best. The 2 gems carried at
    // the crash become the currency balance.
    Game.Score = 5;
    Game.Ruby = 2;
    StepUntil (() => Game.gameoverPanel.activeSelf, 200);
    Assert.False (Game.player.gameObject.activeSelf);
    Assert.Equal ("5", Text ("GameOverScore"));
    Assert.Equal ("最高分 5", Text ("GameOverBest"));
    Assert.True (Shown ("NewBest"));
    Assert.Contains ("leaderboard: report score 5", Log);
    Assert.Equal (2, CurrencyController.GetBalance ());
  }

  [Fact]
  public void NewBestOnlyWhenBeaten () {
    // The stored best equals the run's score of 5, and a tie does not count as beaten.
    Load (0, () => Utils.SetBestScore (5));
    Click ("Play");
    Game.Score = 5;
    Game.OnPlayerBreak ();
    Assert.False (Shown ("NewBest"));
    Assert.Equal ("最高分 5", Text ("GameOverBest"));
  }

  [Fact]
  public void CrashFiveShowsAnInterstitialAndCrashTenAVideoThatIsTriedAgainIfItFailed () {
    Load (0);
    Click ("Play");
    // COUNT is set to 4 so this crash is the fifth, and 9 below makes the next one the tenth.
    GameManager.COUNT = 4;
    Game.OnPlayerBreak ();
    Assert.Contains ("ASCSDK: ShowInters 4", Log);
    Assert.DoesNotContain ("ASCSDK: ShowVideo", Log);

    GameManager.COUNT = 9;
    Game.OnPlayerBreak ();
    Assert.Contains ("ASCSDK: ShowVideo", Log);
    // After a callback with videoResult 0, COUNT reads 9, the value set before this crash, and
    // still does a step later, so the next crash again counts as the tenth.
    ASCSDKCallback.InitCallback ().OnPlayVideoSuc ("{\"videoResult\":0}");
    Assert.Equal (9, GameManager.COUNT);
    EngineLoop.Step ();
    Assert.Equal (9, GameManager.COUNT);
  }

  [Fact]
  public void TheContinueOfferCountsDownAndEndsTheRunAtZero () {
    Load (0);
    Crash (2);
    Assert.True (Shown ("ContinuePanel"));
    Assert.Equal ("5", Text ("Countdown"));
    // 60 steps take the countdown from 5 to 4.
    EngineLoop.Step (60);
    Assert.Equal ("4", Text ("Countdown"));
    StepUntil (() => Text ("Countdown") == "0", 200);
    // Reaching 0 ends the run with a second leaderboard report, the first having come at the
    // crash. The balance stays 2, so the gems are credited once.
    Assert.Equal (2, Regex.Matches (Log, "leaderboard: report score").Count);
    Assert.Equal (2, CurrencyController.GetBalance ());
  }

  [Fact]
  public void ReviveWatchesAVideoAndBringsTheBallBackInvincibleAndBlinking () {
    Load (0);
    Crash (2);
    Click ("Revive");
    EngineLoop.Step ();
    Assert.False (Shown ("ContinuePanel"));
    Assert.False (Shown ("GameOverPanel"));
    Assert.True (Shown ("PlayPanel"));
    Assert.True (Game.player.gameObject.activeSelf);
    // Right after the revive the run is not yet playing; 25 steps later it is.
    Assert.False (Game.IsPlaying ());
    EngineLoop.Step (25);
    Assert.True (Game.IsPlaying ());
    Material ball = Game.player.GetComponent<Renderer> ().material;
    float alpha = ball.color.a;
    EngineLoop.Step (40);
    // The ball's alpha differs 40 steps on, which is the blink, while the run keeps playing.
    Assert.NotEqual (alpha, ball.color.a);
    Assert.True (Game.IsPlaying ());
    Game.OnCollectRuby ();
    Game.OnPlayerBreak ();
    // The 2 gems from Crash (2) survive the revive; with the 1 collected, the final crash credits
    // 3.
    Assert.Equal (3, CurrencyController.GetBalance ());
  }

  [Fact]
  public void OneRevivePerRunAndAFailedVideoRestartsTheCountdown () {
    Load (0);
    Click ("Play");
    Game.OnPlayerBreak ();
    EngineLoop.Step (60);
    Click ("Revive");
    // A failed video (videoResult 0) sets the countdown back to 5, after 60 steps had lowered it,
    // and leaves the offer open for a second try.
    ASCSDKCallback.InitCallback ().OnPlayVideoSuc ("{\"videoResult\":0}");
    Assert.Equal ("5", Text ("Countdown"));
    EngineLoop.Step ();
    Assert.True (Shown ("ContinuePanel"));
    Click ("Revive");
    EngineLoop.Step ();
    Assert.False (Shown ("ContinuePanel"));
    // Once a revive has worked, another crash in the same run gets no offer, but a replayed run
    // gets one again.
    Game.OnPlayerBreak ();
    Assert.False (Shown ("ContinuePanel"));
    Click ("Replay");
    Game.OnPlayerBreak ();
    Assert.True (Shown ("ContinuePanel"));

    // With ads closed, no continue offer is shown at all.
    Load (0, () => AdsSystem.GetInstance ().IsOpen = false);
    Click ("Play");
    Game.OnPlayerBreak ();
    Assert.False (Shown ("ContinuePanel"));
  }

  [Fact]
  public void ContinueGameClearsNearBricksAndResumes () {
    Load (0);
    Crash ();
    Game.ContinueGame ();
    EngineLoop.Step ();
    // Bricks closer than z 30 are cleared, so the ball does not resume into one.
    Assert.All (CUtils.GetChildren (Game.brickRegion), t => Assert.True (t.localPosition.z >= 30));
    Assert.True (Game.player.gameObject.activeSelf);
    StepUntil (() => Game.IsPlaying (), 26);
  }

  [Fact]
  public void PauseStopsTheRunAndResumeGoesOn () {
    Load (0);
    Click ("Play");
    EngineLoop.Step (5);
    Click ("Pause");
    Transform brick = Game.brickRegion.GetChild (0);
    float z = brick.localPosition.z;
    EngineLoop.Step (5);
    Assert.True (Shown ("PausePanel"));
    Assert.Equal (z, brick.localPosition.z);
    Click ("Resume");
    EngineLoop.Step (5);
    Assert.False (Shown ("PausePanel"));
    // With Load's MOVE_SPEED of 0.5, five steps move the brick 5 × 0.5 = 2.5. While paused it had
    // not moved at all.
    Assert.Equal (z - 2.5f, brick.localPosition.z, 3);
  }

  [Fact]
  public void ReplayStartsAgainInvincibleAfterASecondAndAHalf () {
    Load (0);
    Crash (2);
    Click ("Replay");
    // Unlike a revive, a replay starts the gems and score at 0.
    Assert.Equal ("0", Text ("Gems"));
    Assert.Equal ("0", Text ("Score"));
    Assert.True (Game.player.gameObject.activeSelf);
    EngineLoop.Step (70);
    // IsPlaying turns true between 70 and 76 steps after Replay and is still true 40 steps later.
    Assert.False (Game.IsPlaying ());
    EngineLoop.Step (6);
    Assert.True (Game.IsPlaying ());
    EngineLoop.Step (40);
    Assert.True (Game.IsPlaying ());
  }

  [Fact]
  public void HomeClearsCarriedGemsAndReloadsTheGame () {
    Load (0);
    Click ("Play");
    Game.Ruby = 4;
    Game.OnPlayerBreak ();
    Assert.Equal (4, PlayerPrefs.GetInt ("RePlayRuby"));
    // Restarted without going home, the credited gems come back but are not credited again.
    SceneManager.LoadScene (0);
    EngineLoop.Step ();
    Click ("Play");
    Assert.Equal ("4", Text ("Gems"));
    Game.OnPlayerBreak ();
    Assert.Equal (4, CurrencyController.GetBalance ());
    GameManager before = Game;
    Click ("Home");
    Assert.Equal (0, PlayerPrefs.GetInt ("RePlayRuby"));
    // Home resets the carried gems to 0 and builds a new GameManager rather than reusing the old
    // one.
    Assert.NotSame (before, Game);
    Assert.True (Shown ("HomePanel"));
  }

  [Fact]
  public void SettingsAndRemoveAdsPanelsOpenAndCloseAndQuitEndsTheProgram () {
    Load (0);
    Click ("Settings");
    Assert.True (Shown ("SettingsPanel"));
    Click ("CloseSettings");
    Assert.False (Shown ("SettingsPanel"));
    foreach (string close in new[] { "RemoveAdsBuy", "RestorePurchase" }) {
      Click ("RemoveAds1");
      Assert.True (Shown ("RemoveAdsPanel"));
      Click (close);
      Assert.False (Shown ("RemoveAdsPanel"));
    }
    // With ads_removed not yet set, UpdateRemoveBtns shows the button again even after it was
    // hidden by hand.
    Game.removeAds1.SetActive (false);
    Game.UpdateRemoveBtns ();
    Assert.True (Game.removeAds1.activeSelf);
    CPlayerPrefs.SetBool ("ads_removed", true);
    Game.UpdateRemoveBtns ();
    Assert.False (Game.removeAds1.activeSelf || Game.removeAds2.activeSelf);
    Click ("Settings");
    Click ("Quit");
    Assert.True (Application.quitRequested);
    // Load does not reset this flag, so it is cleared here for the tests that follow.
    Application.quitRequested = false;
  }

  [Fact]
  public void TheStoredOrARandomOwnedBackgroundDressesTheTube () {
    Load (0, () => {
      Utils.SetCurrBg (2);
      CPlayerPrefs.SetInt ("current_level", 7);
    });
    Assert.Equal (Game.PipeMaterials [2], Game.pipeRegion.GetChild (0).Find ("ChildPipe").GetComponent<Renderer> ().material);
    Assert.Equal (Game.PipeColors [2], Camera.main.backgroundColor);
    var changer = (BackgroundChanger) Object.FindObjectOfType (typeof (BackgroundChanger));
    // With current_level 7, the changer shows sprites [1], while the tube and camera follow the
    // stored background 2.
    Assert.Same (changer.sprites [1], changer.image.sprite);

    Load (0, () => {
      Utils.SetIsRandomBG (true);
      Utils.SetBgCount (3);
      CPlayerPrefs.SetBool ("buyed_bg_0", false);
      Utils.SetBuyedBg (1);
    });
    // Load's seed 1 makes the random pick repeatable; with background 0 marked unowned and 1
    // owned, it lands on 1, and the camera takes that colour.
    Assert.Equal (1, Utils.GetCurrBg ());
    Assert.Equal (Game.PipeColors [1], Camera.main.backgroundColor);
  }
}
