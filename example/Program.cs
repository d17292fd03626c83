// Example host: the part Unity plays for the game. It builds the game's two scenes from the engine
// stand-in's objects (art is blank placeholders), reads typed commands as input, steps the loop and
// prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ad;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program {
  public static void Main (string[] args) {
    Register ();
    // An optional first argument picks the scene, 0 the game and 1 the SDK demo; a value that is
    // not a whole number throws here, before the loop starts.
    SceneManager.LoadScene (args.Length > 0 ? int.Parse (args [0]) : 0);
    EngineLoop.Step ();
    Print ();
    string line;
    // The loop ends on a quit request or at end of input. A failing command prints its message,
    // and the screen is still printed after it.
    while (!Application.quitRequested && (line = Console.ReadLine ()) != null) {
      try {
        Run (line);
      } catch (Exception e) {
        Console.WriteLine (e.Message);
      }
      Print ();
    }
  }

  public static void Register () {
    SceneManager.Register (0, BuildGame);
    SceneManager.Register (1, BuildSdkDemo);
  }

  public static void Run (string line) {
    // Runs of spaces give no empty words, so "left   3" reads as "left 3". A missing argument
    // throws, and Main reports it.
    string[] w = line.Split (new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
    if (w.Length == 0) return;
    switch (w [0]) {
      case "click":
        // A click takes a frame, in which what it showed starts.
        if (Click (line.Trim ().Substring (5).Trim ())) EngineLoop.Step ();
        break;
      case "left":
      case "right":
        // The direction is held for N steps and reset to 0 after, so it never carries into the
        // next command.
        Input.horizontal = w [0] == "left" ? -1 : 1;
        EngineLoop.Step (int.Parse (w [1]));
        Input.horizontal = 0;
        break;
      case "drag":
        Drag (Number (w [1]), Number (w [2]), int.Parse (w [3]));
        break;
      case "escape":
        // Escape counts as released for exactly one step.
        Input.escapeReleased = true;
        EngineLoop.Step ();
        Input.escapeReleased = false;
        break;
      case "wait":
        // Seconds become whole steps: if Time.deltaTime were 0.02, "wait 1.5" would run 75 steps.
        // Math.Round rounds halves to even, so half a step gives none.
        EngineLoop.Step ((int) Math.Round (Number (w [1]) / Time.deltaTime));
        break;
      default:
        Console.WriteLine ("commands: click NAME | left N | right N | drag X1 X2 N | escape | wait SECONDS");
        break;
    }
  }

  /// <summary>
  /// Invariant culture, so "0.5" parses the same under any system locale.
  /// </summary>
  static float Number (string s) { return float.Parse (s, CultureInfo.InvariantCulture); }

  public static bool Click (string name) {
    // Find returns the first object of that name that is active in the hierarchy, so buttons on
    // hidden panels cannot be clicked.
    GameObject go = GameObject.Find (name);
    Button button = go == null ? null : go.GetComponent<Button> ();
    if (button == null) {
      Console.WriteLine ("No button \"" + name + "\" is shown.");
      return false;
    }
    button.onClick.Invoke ();
    return true;
  }

  // Presses the mouse at viewport x x1 (mid height), drags it to x2 over n steps and releases it.
  public static void Drag (float x1, float x2, int n) {
    // At least one step, so the division by n below is never by zero.
    n = Math.Max (n, 1);
    Input.mouseHeld = Input.mousePressed = true;
    // There are n + 1 steps, and only the first carries the press. With x1 0.2, x2 0.8 and n 3
    // they fall at 0.2, 0.4, 0.6 and 0.8 of the screen width.
    for (int i = 0; i <= n; i++) {
      Input.mousePosition = new Vector3 ((x1 + (x2 - x1) * i / n) * Screen.width, Screen.height / 2f, 0);
      EngineLoop.Step ();
      Input.mousePressed = false;
    }
    // The release is seen on the next step, not here.
    Input.mouseHeld = false;
  }

  // Angle around the tube's axis: 0 at the bottom, where the ball starts; left is negative.
  public static int Angle (Vector3 p) {
    // Atan2 (x, -y) gives 0 for (0, -1.6), -90 for (-1.6, 0) and 90 for (1.6, 0); results run from
    // -180 to 180.
    return (int) Math.Round (Math.Atan2 (p.x, -p.y) * 180 / Math.PI);
  }

  public static void Print () {
    GameObject canvas = GameObject.Find ("Canvas");
    // Nothing is printed when the scene has no active Canvas.
    if (canvas == null) return;
    Console.WriteLine ("--");
    for (int i = 0; i < canvas.transform.childCount; i++)
      if (canvas.transform.GetChild (i).gameObject.activeSelf) Console.WriteLine ("  " + Describe (canvas.transform.GetChild (i)));
    GameManager game = GameManager.instance;
    // Stops after the panels when there is no game manager or it has no home panel.
    if (game == null || game.homePanel == null) return;
    Console.WriteLine ("  coins " + CurrencyController.GetBalance ());
    // The ball and what lies ahead are listed only while the play panel is shown.
    if (!game.playPanel.activeSelf) return;
    var ahead = new List<string> ();
    foreach (Transform t in CUtils.GetChildren (game.brickRegion).OrderBy (t => t.localPosition.z)) {
      // Objects more than one unit behind world z 0 are left out.
      if (t.position.z < -1) continue;
      string z = t.localPosition.z.ToString ("0.0", CultureInfo.InvariantCulture);
      // Any child without a Brick is reported as a gem, always at 0°.
      ahead.Add (t.GetComponent<Brick> () != null ? "brick z " + z + " gap " + Angle (t.Find ("Gap").position) + "°" : "gem z " + z + " at 0°");
    }
    Console.WriteLine ("  ball at " + Angle (game.player.transform.position) + "°" + (game.IsPlaying () ? "" : " (stopped)")
      + "; ahead: " + (ahead.Count == 0 ? "nothing" : string.Join (", ", ahead)));
  }

  // [Button], Text "its text", or the object's name, followed by its shown children in braces.
  static string Describe (Transform t) {
    Text text = t.GetComponent<Text> ();
    string label = t.GetComponent<Button> () != null ? "[" + t.name + "]" : t.name;
    // Text with zero alpha counts as hidden, and its words are not printed.
    if (text != null && text.color.a > 0) label += " \"" + text.text + "\"";
    var shown = new List<string> ();
    for (int i = 0; i < t.childCount; i++)
      if (t.GetChild (i).gameObject.activeSelf) shown.Add (Describe (t.GetChild (i)));
    return shown.Count == 0 ? label : label + " { " + string.Join (" ", shown) + " }";
  }

  static GameObject Obj (string name, Transform parent, bool active = true) {
    var go = new GameObject (name);
    go.transform.SetParent (parent);
    go.SetActive (active);
    return go;
  }

  static Button Btn (string name, Transform parent, UnityAction click) {
    Button button = Obj (name, parent).AddComponent<Button> ();
    if (click != null) button.onClick.AddListener (click);
    return button;
  }

  static Text Txt (string name, Transform parent, string text) {
    Text t = Obj (name, parent).AddComponent<Text> ();
    t.text = text;
    return t;
  }

  /// <summary>
  /// Tint (1, 3) is (0.33, 0.67, 0.5); i stays below n, so red never reaches 1.
  /// </summary>
  static Color Tint (int i, int n) { return new Color ((float) i / n, 1 - (float) i / n, 0.5f); }

  static Material[] Materials (string name, int n) {
    return Enumerable.Range (0, n).Select (i => new Material { name = name + i, color = Tint (i, n) }).ToArray ();
  }

  static Sprite[] Sprites (string name, int n) {
    return Enumerable.Range (0, n).Select (i => new Sprite { name = name + i }).ToArray ();
  }

  static AudioClip Clip (string name) { return new AudioClip { name = name }; }

  /// <summary>
  /// Same radius as the ball's start: OnRing (0) is (0, -1.6) and OnRing (90) is (1.6, 0), so Angle
  /// (OnRing (d)) gives d back for d from -180 to 180.
  /// </summary>
  static Vector3 OnRing (float degrees) {
    double a = degrees * Math.PI / 180;
    return new Vector3 (1.6f * (float) Math.Sin (a), -1.6f * (float) Math.Cos (a), 0);
  }

  // Scene 0: the game, its panels and shop, and the prefabs under an inactive holder.
  static void BuildGame () {
    Obj ("Main Camera", null).AddComponent<Camera> ().tag = "MainCamera";
    // The holder is inactive, so templates under it never wake and GameObject.Find never returns
    // them.
    Transform prefabs = Obj ("Prefabs", null, false).transform;
    Material[] brickColours = Materials ("Brick", 6);

    Pipe MakePipe (string name) {
      Pipe pipe = Obj (name, prefabs).AddComponent<Pipe> ();
      Obj ("ChildPipe", pipe.transform).AddComponent<Renderer> ();
      return pipe;
    }

    // A ring of blocks 30° apart at the ball's distance from the axis, two left out for the gap.
    Brick MakeRing (string name, int gap) {
      Brick brick = Obj (name, prefabs).AddComponent<Brick> ();
      var renderers = new List<Renderer> ();
      for (int i = 0; i < 12; i++) {
        // gap must be 0 to 10 for two blocks to be left out. Gap 5 leaves out the blocks at 150°
        // and 180° and puts the Gap marker at 165°; gap 8's marker, at 255°, is printed as -105°.
        if (i == gap || i == gap + 1) continue;
        GameObject block = Obj ("Block", brick.transform);
        block.tag = "Brick";
        block.transform.localPosition = OnRing (i * 30);
        block.AddComponent<SphereCollider> ();
        renderers.Add (block.AddComponent<Renderer> ());
      }
      Obj ("Gap", brick.transform).transform.localPosition = OnRing (gap * 30 + 15);
      brick.materials = brickColours;
      brick.renderers = renderers.ToArray ();
      return brick;
    }

    GameObject gem = Obj ("Gem", prefabs);
    gem.tag = "Ruby";
    gem.AddComponent<SphereCollider> ().radius = 0.3f;
    gem.AddComponent<Renderer> ();

    GameObject ball = Obj ("Ball", null);
    // The bottom of the ring, where Angle gives 0.
    ball.transform.localPosition = new Vector3 (0, -1.6f, 0);
    ball.transform.localScale = Vector3.one * 0.5f;
    ball.AddComponent<Renderer> ();
    ball.AddComponent<SphereCollider> ();
    Player player = ball.AddComponent<Player> ();
    player.materials = Materials ("Ball", 4);
    player.explodePrefab = Obj ("Explode", prefabs);
    player.explodePrefab.AddComponent<Renderer> ();
    player.explodePrefab.AddComponent<Rigidbody> ();
    player.smokePrefab = Obj ("Smoke", prefabs);
    player.smokePrefab.AddComponent<Rigidbody> ();

    GameObject soundObject = Obj ("Sound", null);
    Sound sound = soundObject.AddComponent<Sound> ();
    sound.audioSource = soundObject.AddComponent<AudioSource> ();
    sound.buttonClips = new[] { Clip ("Button") };
    sound.otherClips = new[] { Clip ("Scored"), Clip ("Collect"), Clip ("Break") };
    Obj ("AdsSystem", null).AddComponent<AdsSystem> ();
    MainController main = Obj ("MainController", null).AddComponent<MainController> ();

    GameManager game = Obj ("GameManager", null).AddComponent<GameManager> ();
    game.pipeRegion = Obj ("PipeRegion", null).transform;
    game.brickRegion = Obj ("BrickRegion", null).transform;
    game.pipe1 = MakePipe ("Pipe1");
    game.pipe2 = MakePipe ("Pipe2");
    game.brickPrefabs = new[] { MakeRing ("Bricks1", 5), MakeRing ("Bricks2", 8) };
    game.rubyPrefab = gem.AddComponent<Ruby> ();
    game.player = player;
    game.PipeMaterials = Materials ("Background", 3);
    game.PipeColors = Enumerable.Range (0, 3).Select (i => Tint (i, 3)).ToArray ();

    Transform canvas = Obj ("Canvas", null).transform;
    Transform home = (game.homePanel = Obj ("HomePanel", canvas)).transform;
    BackgroundChanger changer = Obj ("Background", home).AddComponent<BackgroundChanger> ();
    changer.image = changer.gameObject.AddComponent<Image> ();
    changer.sprites = Sprites ("Level", 3);
    changer.levelIndexes = new[] { 1, 5, 10 };
    Btn ("Play", home, game.StartGame);
    Btn ("Settings", home, game.ShowSettings);
    Btn ("Shop", home, game.ShowShopPanel);
    game.removeAds1 = Btn ("RemoveAds1", home, game.ShowRemoveAdsPanel).gameObject;
    Btn ("Share", home, main.OnShare);
    game.leaderboardBtn = Btn ("LeaderboardHome", home, main.ShowLeaderboard).gameObject;
    // The AdsSystem instance is looked up when the button is clicked, not while the scene is
    // built.
    game.rateBtn = Btn ("Rate", home, () => AdsSystem.GetInstance ().Evaluation ()).gameObject;

    Transform play = (game.playPanel = Obj ("PlayPanel", canvas, false)).transform;
    game.scoreTxt = Txt ("Score", play, "0");
    game.rubyTxt = Txt ("Gems", play, "0");
    Btn ("Pause", play, game.PauseGame);

    Transform over = (game.gameoverPanel = Obj ("GameOverPanel", canvas, false)).transform;
    game.gameOverScoreTxt = Txt ("GameOverScore", over, "0");
    game.gameOverBestTxt = Txt ("GameOverBest", over, "");
    game.newBest = Obj ("NewBest", over, false);
    Btn ("Replay", over, game.RePlayGame);
    Btn ("Home", over, game.BackHome);
    game.removeAds2 = Btn ("RemoveAds2", over, game.ShowRemoveAdsPanel).gameObject;
    Btn ("Leaderboard", over, main.ShowLeaderboard);

    Transform resume = (game.continuePanel = Obj ("ContinuePanel", canvas, false)).transform;
    // One TimerText serves as both tt and continueTimer.
    game.tt = game.continueTimer = Obj ("Countdown", resume).AddComponent<TimerText> ();
    game.tt.text = game.tt.gameObject.AddComponent<Text> ();
    Btn ("Revive", resume, game.ResurrectionPlay);

    Btn ("Resume", (game.pausePanel = Obj ("PausePanel", canvas, false)).transform, game.ResumeGame);
    Transform settings = (game.settingsPanel = Obj ("SettingsPanel", canvas, false)).transform;
    Btn ("CloseSettings", settings, game.HideSettings);
    Btn ("Quit", settings, game.Quit);
    Transform removeAds = (game.removeAdsPanel = Obj ("RemoveAdsPanel", canvas, false)).transform;
    Btn ("RemoveAdsBuy", removeAds, game.RemoveAds);
    Btn ("RestorePurchase", removeAds, game.RestorePurchase);

    ShopPanel shop = game.shopPanel = Obj ("ShopPanel", canvas, false).AddComponent<ShopPanel> ();
    Transform shopT = shop.transform;
    Btn ("BallTab", shopT, shop.ClickBallBtn);
    Btn ("BgTab", shopT, shop.ClickBgBtn);
    shop.BallBar = Obj ("BallBar", shopT);
    shop.BgBar = Obj ("BgBar", shopT);
    shop.ballSprites = Sprites ("Ball", 4);
    shop.BgSprite = Sprites ("Background", 3);

    GameObject Toggle (string name, Transform parent) {
      Button toggle = Btn (name, parent, null);
      toggle.onClick.AddListener (() => shop.RandomSelectItem (toggle.gameObject));
      Obj ("Check", toggle.transform, false);
      return toggle.gameObject;
    }

    Transform balls = (shop.BallScroll = Obj ("BallScroll", shopT)).transform;
    shop.items = new List<BallItem> ();
    for (int i = 0; i < 4; i++) {
      // A copy per pass: otherwise the lambdas would share i and all see 4 after the loop.
      int index = i;
      BallItem item = Btn ("Ball" + i, balls, () => shop.OnItemClick (index)).gameObject.AddComponent<BallItem> ();
      item.ballIndex = i;
      item.checkImg = Obj ("Check", item.transform);
      item.lockImg = Obj ("Lock", item.transform);
      // The price text is set once, from GetPrice at build time.
      item.priceTxt = Txt ("Price", item.transform, item.GetPrice ().ToString ());
      item.price = item.priceTxt.gameObject;
      shop.items.Add (item);
    }
    shop.BallRandomBtn = Toggle ("BallRandom", balls);

    Transform bgs = (shop.BgScroll = Obj ("BgScroll", shopT)).transform;
    shop.bgItems = new List<BGItem> ();
    for (int i = 0; i < 3; i++) {
      // Copied per pass for the same reason as index above.
      int index = i;
      BGItem item = Btn ("Bg" + i, bgs, () => shop.OnBgClick (index)).gameObject.AddComponent<BGItem> ();
      item.BgIndex = i;
      item.checkImg = Obj ("Check", item.transform);
      item.lockImg = Obj ("Lock", item.transform);
      shop.bgItems.Add (item);
    }
    shop.BGRandomBtn = Toggle ("BgRandom", bgs);

    shop.RandomBuyBallBtn = Btn ("RandomBuy", shopT, shop.RandomBuyItem).gameObject;
    shop.WatchAdBtn = Btn ("WatchAd", shopT, shop.WatchAdsSelectItem).gameObject;
    shop.WatchAdBtn.AddComponent<Image> ();
    Btn ("CloseShop", shopT, game.HideShopPanel);
    Transform frame = (shop.buyFrame = Obj ("BuyFrame", shopT, false)).transform;
    shop.ballImage = Obj ("BoughtItem", frame).AddComponent<Image> ();
    shop.buyPrice = Txt ("BuyPrice", frame, "50");
    Btn ("Ok", frame, shop.OkClick);
    Btn ("CloseBuyFrame", frame, shop.CloseBuyFrame);

    GameObject tip = Obj ("Tip", canvas);
    tip.AddComponent<RectTransform> ();
    tip.AddComponent<Text> ();
    tip.AddComponent<TextPrompt> ();
  }

  // Scene 1: the ASC SDK's demo screen; ClickObject finds its buttons by name.
  static void BuildSdkDemo () {
    Transform canvas = Obj ("Canvas", null).transform;
    Txt ("TxtState", canvas, "未登录(not log in)");
    foreach (string name in new[] { "BtnLogin", "BtnPay", "Inters", "ShowVideo", "Share", "Gift bag" }) Btn (name, canvas, null);
    ClickObject demo = Obj ("ClickObject", null).AddComponent<ClickObject> ();
    demo.Evaluation = Btn ("Evaluation", canvas, null).gameObject;
    demo.BannerBtn = Btn ("BannerBtn", canvas, null);
    Txt ("Label", demo.BannerBtn.transform, "隐藏横幅");
  }
}
