/*
 * Runs one endless run. It builds a loop of six pipe segments and recycles them as they scroll
 * toward the camera, spawns bricks and occasional gems ahead, and switches between the home, play,
 * pause, continue and game-over panels. FixedUpdate scrolls and spawns only while IsPlaying holds,
 * so every pause, crash or revive works by setting gameState or hiding the player. Gems pass
 * through Ruby, the RePlayRuby preference and creditedRuby, so a game over credits only gems not
 * yet credited. Ad results arrive through EventManager listeners that remove themselves.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {
  /// <summary>
  /// Number of brick colour indices: colorIndex is drawn from 0 to 5, since the int overload of
  /// Random.Range excludes its upper bound.
  /// </summary>
  private static readonly int NUM_COLOR = 6;

  public enum GameState { READY, PLAYING, PAUSED }
  private GameState gameState;

  public GameObject homePanel;
  public GameObject playPanel;
  public GameObject gameoverPanel;
  public GameObject settingsPanel;
  public GameObject pausePanel;
  public GameObject continuePanel;
  public GameObject removeAdsPanel;
  public ShopPanel shopPanel;
  public GameObject newBest;
  public GameObject removeAds1;
  public GameObject removeAds2;
  public GameObject leaderboardBtn;
  public GameObject rateBtn;
  public Pipe pipe1;
  public Pipe pipe2;
  public Material[] PipeMaterials;
  public Color[] PipeColors;
  private Material CurrPipeMat;
  public Brick[] brickPrefabs;
  public Ruby rubyPrefab;
  public TimerText continueTimer;
  public Transform pipeRegion;
  public Transform brickRegion;
  public Player player;
  public Text scoreTxt;
  public Text rubyTxt;
  public Text gameOverScoreTxt;
  public Text gameOverBestTxt;

  /// <summary>
  /// Pipes in spawn order, which is also the order FixedUpdate moves them in; lastPipe marks the
  /// one furthest ahead, and each recycled pipe is placed after it.
  /// </summary>
  private List<Pipe> pipes = new List<Pipe>();
  private Pipe lastPipe;
  private int colorIndex;
  private int score = 0;
  private int ruby = 0;
  private bool rewarded = false;
  private bool secondChance = false;
  /// <summary>
  /// Gem total already passed to CurrencyController. StartGame restores it from RePlayRuby and
  /// RePlayGame zeroes it.
  /// </summary>
  private int creditedRuby = 0;

  /// <summary>
  /// Setting Score also rewrites scoreTxt, so the extra point SpeedChange adds shows on screen.
  /// </summary>
  public int Score {
    get { return score; }
    set {
      score = value;
      scoreTxt.text = score.ToString ();
    }
  }
  public int Ruby {
    get { return ruby; }
    set {
      ruby = value;
      rubyTxt.text = ruby.ToString ();
    }
  }

  #region Events
  /// <summary>
  /// Revive counter: RePlayGame and a failed revive video reset it to 1, and each successful revive
  /// video adds one.
  /// </summary>
  private int ResurrectionCount = 1;
  public static GameManager instance;

  

  void Awake () {
    instance = this;
  }

  public void ShowSettings () {
    Sound.instance.PlayButton (Sound.Button.Default);
    settingsPanel.SetActive (true);
  }

  public void HideSettings () {
    Sound.instance.PlayButton (Sound.Button.Default);
    settingsPanel.SetActive (false);
  }

  public void Start () {
    Timer.Schedule (this, 1, () => {
    });

    leaderboardBtn.SetActive (false);
    rateBtn.SetActive (false);

    // In random mode the index is drawn only from purchased backgrounds. It is stored as both
    // selected and current, so PipeMaterials and PipeColors are read with the same index.
    int bgIndex = Bravivio.Utils.GetCurrBg ();
    if (Bravivio.Utils.IsRandomBG ()) {
      List<int> buyIndex = new List<int>();
      for(int i = 0; i < Bravivio.Utils.GetBgCount();i ++){
        if(Bravivio.Utils.IsBuyBg(i)){
          buyIndex.Add(i);
        }
      }
      bgIndex = buyIndex[Random.Range(0,buyIndex.Count)];
    }
    Bravivio.Utils.SetSelectedBgIndex (bgIndex);
    Bravivio.Utils.SetCurrBg (bgIndex);

    CurrPipeMat = PipeMaterials [bgIndex];
    Camera.main.backgroundColor = PipeColors [bgIndex];

    // Subscribed at startup, so an expired continue countdown ends the run through OnTimeUp and
    // GameOver.
    continueTimer.onCountDownComplete += OnTimeUp;
    SpawnPipes ();
    SetPipeMaterial (0);
  }

  public void OnTimeUp () {
    GameOver (true);
  }

  public void UpdateRemoveBtns () {
    removeAds1.SetActive (!CUtils.IsAdsRemoved ());
    removeAds2.SetActive (!CUtils.IsAdsRemoved ());
  }

  private void SpawnPipes () {
    // Six pipes are placed at z -20, 0, 20, 40, 60 and 80, and the one at 80 becomes lastPipe.
    for (int i = 0; i < 6; i++) {
      SpawnAPipe (i);
    }
    lastPipe = pipes [pipes.Count - 1];
  }

  public void StartGame () {
    // Gems carried over from the last crash are restored here; BackHome clears this key to 0.
    // That crash already credited them.
    Ruby = PlayerPrefs.GetInt ("RePlayRuby");
    // With creditedRuby equal to the restored total, the next GameOver credits 0 until a new gem
    // is collected.
    creditedRuby = Ruby;
    Score = 0;
    rewarded = false;
    secondChance = false;
    gameState = GameState.PLAYING;
    homePanel.SetActive (false);
    playPanel.SetActive (true);

    colorIndex = Random.Range (0, NUM_COLOR);
  }

  public void PauseGame () {
    Sound.instance.PlayButton (Sound.Button.Default);
    gameState = GameState.PAUSED;
    pausePanel.SetActive (true);
  }

  public void ResumeGame () {
    Sound.instance.PlayButton (Sound.Button.Default);
    gameState = GameState.PLAYING;
    pausePanel.SetActive (false);
  }


  public void ContinueGame () {
    // Only bricks with local z below 30 are removed; those further out stay. Play resumes 0.5 s
    // after the ball is shown again.
    List<Transform> children = CUtils.GetChildren (brickRegion);
    foreach (Transform child in children) {
      if (child.localPosition.z < 30 ) {
        Destroy (child.gameObject);
      }
    }
    player.gameObject.SetActive (true);
    Timer.Schedule (this, 0.5f, () => gameState = GameState.PLAYING);
  }

  public void BackHome () {
    PlayerPrefs.SetInt ("RePlayRuby", 0);
    Sound.instance.PlayButton (Sound.Button.Default);
    CUtils.LoadScene (0);
  }

  public void RePlayGame () {

    // Unlike StartGame, gems restart at 0 and the revive count returns to 1. The ball becomes
    // invulnerable through SuperStatus, and play resumes after 1.5 s, inside its 5 s blink.
    Ruby = 0;
    creditedRuby = 0;
    ResurrectionCount = 1;
    player.SuperStatus ();
    gameoverPanel.SetActive (false);
    continuePanel.SetActive (false);
    playPanel.SetActive (true);
    player.gameObject.SetActive (true);
    Score = 0;
    Timer.Schedule (this, 1.5f, () => gameState = GameState.PLAYING);
  }

  public void GameOver (bool showAds = true) {
    gameState = GameState.PAUSED;
    gameoverPanel.SetActive (true);
    //继续
    if (ResurrectionCount < 2) {
      continuePanel.SetActive (true);

    } else {
      continuePanel.SetActive (false);
    }


     if(!Ad.AdsSystem.GetInstance().IsOpen)
     {
         continuePanel.SetActive (false);
     }
    playPanel.SetActive (false);

    gameOverScoreTxt.text = score.ToString ();
    // Best is read before being overwritten, so newBest shows only for a strictly higher score and
    // a tie keeps the old record.
    int best = Bravivio.Utils.GetBestScore ();
    newBest.SetActive (score > best);
    if (score > best) {
      Bravivio.Utils.SetBestScore (score);
    }
    GPGSController.instance.ReportScore (Bravivio.Utils.GetBestScore ());

    // Every game over, including ones that follow a revive or the countdown, credits only the
    // run's gems not credited yet.
    CurrencyController.CreditBalance (ruby - creditedRuby);
    // Example: 3 gems then a crash credits 3; after a revive and 2 more gems, ruby is 5 and the
    // next crash credits 5 - 3 = 2.
    creditedRuby = ruby;
    gameOverBestTxt.text = "最高分 " + Bravivio.Utils.GetBestScore();
  }

  

  public void ResurrectionPlay () {
       // The countdown is stopped while the revive video plays. VideoComplete removes its own
       // listener on the first result, so each request handles one result.
       if (ASCSDKInterface.Instance.GetVideoFlag())
      {
          tt.Stop();
      }
      EventManager.Instance.AddEventListener(EventString.VIDEO_INFO, VideoComplete);
      Ad.AdsSystem.GetInstance().ShowVideo ();
      
    }
    public void ShowRemoveAdsPanel () {
    removeAdsPanel.SetActive (true);
  }

  public void RestorePurchase () {
    removeAdsPanel.SetActive (false);
    Sound.instance.PlayButton (Sound.Button.Default);
  }

  public void RemoveAds () {
    removeAdsPanel.SetActive (false);
    Sound.instance.PlayButton (Sound.Button.Default);
  }


  public void OnPlayerBreak () {
    // Saved before GameOver so a later StartGame restores these gems, unless BackHome zeroes the
    // key first.
    PlayerPrefs.SetInt ("RePlayRuby", Ruby);
    COUNT++;
    GameOver (true);
       if (Ad.AdsSystem.GetInstance().IsOpen)
       {
            // Crashes 5, 15, 25 and so on show an interstitial, and crashes 10, 20 and so on show
            // a video. If the interstitial flag reports no show, COUNT drops by one: 5 becomes 4,
            // so the next crash is 5 again and retries.
            if (COUNT % 5 == 0 && COUNT % 10 != 0)
            {
                Ad.AdsSystem.GetInstance().ShowInter();
                if (!ASCSDKInterface.Instance.GetIntersFlag())
                {
                    COUNT--;
                }
            }
            if (COUNT % 10 == 0)
            {
                EventManager.Instance.AddEventListener(EventString.VIDEO_INFO, GameOverVideo);
                Ad.AdsSystem.GetInstance().ShowVideo();
            }
       }
       
  }
  /// <summary>
  /// Static, so the crash count is shared by every GameManager and outlives any single instance.
  /// </summary>
  public static int COUNT = 0;
 
    void GameOverVideo(object param)
    {
      
        EventManager.Instance.RemoveEventListener(EventString.VIDEO_INFO, GameOverVideo);
        switch (param.ToString())
        {
            case "SUCCEED":
                break;
            case "FAILURE":
       
                // A failed video rolls COUNT back by one, so the next crash lands on the same
                // multiple of 10 and tries the video again.
                COUNT--;
                break;
            default:
                break;
        }
    }
    
  //事件监听
    void VideoComplete(object param)
    {
        EventManager.Instance.RemoveEventListener(EventString.VIDEO_INFO, VideoComplete);
        
        switch (param.ToString())
        {
            case "SUCCEED":
                //---------------------------------继续游戏
                if(ResurrectionCount<=2){
                ResurrectionCount++;
                player.SuperStatus ();
                continuePanel.SetActive (false);
                gameoverPanel.SetActive (false);
                playPanel.SetActive (true);
                Timer.Schedule (this, 0.5f, () => {
                    gameState = GameState.PLAYING;
                });
                }else{
                    continuePanel.SetActive (false);
                }
                break;
            case "FAILURE":
                // A failed video resets the count to 1 and restarts the countdown that
                // ResurrectionPlay stopped, so the continue offer stays open.
                ResurrectionCount=1;
                tt.ReStart();
                break;
            default:
                break;
        }
    }
    public void ShowShopPanel () {
    shopPanel.gameObject.SetActive (true);
  }

  public void HideShopPanel () {
    shopPanel.gameObject.SetActive (false);
  }

  public void ShowContinuePanel () {
    // Pausing stops FixedUpdate scrolling while the countdown runs; OnTimeUp ends the run when it
    // completes.
    gameState = GameState.PAUSED;
    continuePanel.SetActive (true);
    continueTimer.Run ();
  }
  #endregion

  public bool IsPlaying () {
    // Both checks matter: ExplodePlayer hides the ball before OnPlayerBreak sets the state, and
    // ContinueGame shows the ball again while the state is still paused.
    return gameState == GameState.PLAYING && player.gameObject.activeSelf;
  }

  public void SetPipeMaterial (int _index) {
    _index = Mathf.Clamp (_index, 0, PipeMaterials.Length - 1);
    CurrPipeMat = PipeMaterials [Bravivio.Utils.GetCurrBg ()];
    Camera.main.backgroundColor = PipeColors [Bravivio.Utils.GetCurrBg ()];
  }

  #region Spawns

  private void SpawnAPipe (int count) {
    // Even counts use pipe1 and odd counts pipe2. Count 0 sits at z -20, and each later pipe is 20
    // units further.
    Pipe pipe = Instantiate (count % 2 == 0 ? pipe1 : pipe2, pipeRegion);
    pipe.transform.localPosition = new Vector3 (0, 0, count * 20 - 20);

    // The renderer sits on the child named ChildPipe; UpdateBgMaterial later reassigns the
    // material on the same child.
    pipe.transform.Find ("ChildPipe").GetComponent <Renderer> ().material = CurrPipeMat;

    pipes.Add (pipe);
  }


  private Brick lastBrick;
  public TimerText tt;

  private void SpawnABrick () {
    int i = Random.Range (0, brickPrefabs.Length);
    Brick brick = Instantiate (brickPrefabs [i], brickRegion);
    brick.colorIndex = colorIndex;
    brick.onPassed += OnScored;
    // A new brick goes 16 units past the previous one, or at z 50 when there is none or it was
    // destroyed, since Unity's equality treats destroyed objects as null. It starts at 1.2 scale
    // and shrinks to 1 over 0.5 s.
    brick.transform.localPosition = new Vector3 (0, 0, lastBrick == null ? 50 : lastBrick.transform.localPosition.z + 16);
    brick.transform.localScale = Vector3.one * 1.2f;
    iTween.ScaleTo (brick.gameObject, Vector3.one, 0.5f);
    lastBrick = brick;

    // Ruby
    if (Random.Range (0, 4) == 1) {
      Ruby ruby = Instantiate (rubyPrefab, brickRegion);
      ruby.transform.localPosition = new Vector3 (0, -1.6f, lastBrick.transform.localPosition.z + 8);
    }
  }


  #endregion


  #region Events

  private void OnScored () {
    Sound.instance.Play (Sound.Others.Scored);
    Score++;
  }

  public void OnCollectRuby () {
    Sound.instance.Play (Sound.Others.Collect);
    Ruby++;
  }

  private int count = 0;
  double lastSpawnTime = 0;
  public void HandleRewardBasedVideoClosed (object sender, System.EventArgs args) {
    // rewarded is reset by StartGame; a close without it ends the run through GameOver with
    // showAds false.
    if (!rewarded) {
      GameOver (false);
    }
  }

  public void UpdateBgMaterial () {
    int bgIndex = Bravivio.Utils.GetCurrBg ();
    CurrPipeMat = PipeMaterials [bgIndex];
    Camera.main.backgroundColor = PipeColors [Bravivio.Utils.GetCurrBg ()];

    // Each child of pipeRegion gets the current background material through its ChildPipe
    // renderer, so a background change shows at once on the pipes already built.
    for (int i = 0; i < pipeRegion.childCount; i++) {
      Renderer r = pipeRegion.GetChild (i).Find ("ChildPipe").GetComponent <Renderer> ();
      r.material = CurrPipeMat;
    }
  }
  #endregion

  void FixedUpdate () {
    if (this.IsPlaying ()) {
      foreach (Pipe pipe in pipes) {
        pipe.transform.MoveLocalZ (-Pipe.MOVE_SPEED);
        // On the first wrap at speed 0.5, pipe 0 reaches -40.5 and is placed 19.5 ahead of pipe 5.
        // Pipe 5 moves later in this same loop and ends exactly 20 behind it.
        if (pipe.transform.localPosition.z < -40) {
          pipe.transform.localPosition = lastPipe.transform.localPosition + new Vector3 (0, 0, 20 - Pipe.MOVE_SPEED);
          lastPipe = pipe;
        }
      }

      // z is where the next brick would go, and with no brick 0 lets spawning go ahead. A spawn
      // needs fewer than 4 children under brickRegion (gems count too), z under 40, and more than
      // 100 ms since the last spawn.
      float z = lastBrick == null ? 0 : lastBrick.transform.localPosition.z + 16;
      if (brickRegion.childCount < 4 && z < 40 && CUtils.GetCurrentTimeInMills () - lastSpawnTime > 100) {
        // After every 10 bricks the colour index is drawn again, so bricks come in groups that
        // share colorIndex.
        if (count == 10) {
          count = 0;
          colorIndex = Random.Range (0, NUM_COLOR);
        }
        SpawnABrick ();
        lastSpawnTime = CUtils.GetCurrentTimeInMills ();
        count ++;
      }
      SpeedChange();
    }
  }
  private void SpeedChange () {
    // At a nonzero multiple of 50, Score is bumped by one so the check cannot fire twice at the
    // same score, and the static pipe speed rises by 0.1. For example, score 50 becomes 51 and
    // speed 0.5 becomes 0.6.
    if (instance.Score % 50 == 0 && instance.Score != 0) {
      instance.Score++;
      Pipe.MOVE_SPEED+=0.1f;
    }
  }

  void OnDestroy () {
  }

  public void Quit () {
    Application.Quit ();
  }
}
