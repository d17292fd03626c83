/*
 * Exercises the shop panel, the saved-data helpers in Utils, the AdsSystem wrapper, the SDK
 * callback parser and the SDK demo screen through the GameTest harness. Each Fact loads scene 0
 * (the game) or scene 1 (the demo), sometimes seeding saved data in a setup delegate first. It
 * then drives the scene by clicking named objects and stepping the engine loop, and checks UI
 * state, stored preferences and the accumulated text Log that SDK, share and sound calls write to.
 * Results posted back by the SDK only show up after EngineLoop.Step, so most checks step before
 * asserting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ad;
using Bravivio;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class ShopAndSdkTests : GameTest {
  [Fact]
  public void ShopOpensOnTabsAndOffersRandomBuyOnlyWhileItemsAreLocked () {
    // Background 0 is owned from the start, so buying 1 and 2 leaves no locked background. That is
    // why RandomBuy disappears on the BgTab, while locked balls keep it visible on the ball tab.
    Load (0, () => { for (int i = 1; i < 3; i++) Utils.SetBuyedBg (i); });
    Click ("Shop");
    Assert.True (Shown ("BallScroll"));
    Assert.False (Shown ("BgScroll"));
    Assert.True (Shown ("RandomBuy"));
    Click ("BgTab");
    Assert.True (Shown ("BgScroll"));
    Assert.False (Shown ("RandomBuy"));
    Click ("BallTab");
    Assert.True (Shown ("RandomBuy"));
    Click ("CloseShop");
    Assert.False (Shown ("ShopPanel"));
  }

  [Fact]
  public void SelectingAnOwnedItemStoresAndShowsItAndALockedOneSaysSo () {
    Load (0, () => {
      Utils.SetBuyedBall (2);
      Utils.SetBuyedBg (1);
    });
    Click ("Shop");
    Click ("Ball2");
    Assert.Equal (2, Utils.GetSelectedBallIndex ());
    Assert.True (Game.shopPanel.items [2].checkImg.activeSelf);
    Assert.False (Game.shopPanel.items [0].checkImg.activeSelf);
    Assert.Same (Game.player.materials [2], Game.player.GetComponent<Renderer> ().material);
    Click ("Ball1");
    Assert.Equal ("未解锁", Text ("Tip"));
    Assert.Equal (2, Utils.GetSelectedBallIndex ());
    Click ("BgTab");
    Click ("Bg1");
    Assert.Equal (1, Utils.GetSelectBgIndex ());
    Assert.True (Game.shopPanel.bgItems [1].checkImg.activeSelf);
    // The first child of pipeRegion serves as the sample pipe. Index 1 must line up across
    // bgItems, PipeMaterials and PipeColors.
    Assert.Same (Game.PipeMaterials [1], Game.pipeRegion.GetChild (0).Find ("ChildPipe").GetComponent<Renderer> ().material);
    Assert.Equal (Game.PipeColors [1], Camera.main.backgroundColor);
  }

  [Fact]
  public void FiftyCoinsUnlockARandomItemAndFewerOnlySaySo () {
    Load (0);
    // 49 coins is one short of the price of 50, so the buy is refused with no charge and no
    // BuyFrame. Adding 1 reaches exactly 50, which the next buy spends down to 0.
    CurrencyController.CreditBalance (49);
    Click ("Shop");
    Click ("RandomBuy");
    Assert.Equal ("金币不足", Text ("Tip"));
    Assert.Equal (49, CurrencyController.GetBalance ());
    Assert.False (Shown ("BuyFrame"));

    CurrencyController.CreditBalance (1);
    Click ("RandomBuy");
    Assert.Equal (0, CurrencyController.GetBalance ());
    // The bought ball is found by looking up the BuyFrame sprite in ballSprites. Ball 0 is already
    // owned, so only indexes 1 to 3 can come out.
    int bought = Array.IndexOf (Game.shopPanel.ballSprites, Game.shopPanel.ballImage.sprite);
    Assert.InRange (bought, 1, 3);
    // Ownership and selection of the bought ball are checked after Ok closes the frame.
    Click ("Ok");
    Assert.False (Shown ("BuyFrame"));
    Assert.True (Utils.IsBuyedBall (bought));
    Assert.Equal (bought, Utils.GetSelectedBallIndex ());

    // Nothing left to buy: nothing is charged.
    for (int i = 1; i < 4; i++) Utils.SetBuyedBall (i);
    // The shop is closed and reopened so it sees the new ownership. RandomBuyItem is then called
    // directly, because the button is hidden once nothing is locked.
    Click ("CloseShop");
    Click ("Shop");
    CurrencyController.CreditBalance (50);
    Game.shopPanel.RandomBuyItem ();
    Assert.Equal (50, CurrencyController.GetBalance ());
    Assert.False (Shown ("BuyFrame"));
  }

  [Fact]
  public void AWatchedVideoAddsTwentyCoinsAndAFailedOneHidesTheButton () {
    Load (0);
    Click ("Shop");
    // The first video succeeds on the next step and credits 20 coins. The second click is answered
    // by injecting videoResult 0, a failure, which hides the button, dims it to alpha 0.4 and
    // leaves the balance unchanged. Reopening the shop restores the button at full alpha.
    Click ("WatchAd");
    EngineLoop.Step ();
    Assert.Equal (20, CurrencyController.GetBalance ());
    Assert.Equal ("增加20金币", Text ("Tip"));
    Click ("WatchAd");
    ASCSDKCallback.InitCallback ().OnPlayVideoSuc ("{\"videoResult\":0}");
    EngineLoop.Step ();
    Assert.False (Shown ("WatchAd"));
    Assert.Equal (0.4f, Game.shopPanel.WatchAdBtn.GetComponent<Image> ().color.a, 3);
    Assert.Equal (20, CurrencyController.GetBalance ());
    Click ("CloseShop");
    Click ("Shop");
    Assert.True (Shown ("WatchAd"));
    Assert.Equal (1, Game.shopPanel.WatchAdBtn.GetComponent<Image> ().color.a);
  }

  [Fact]
  public void RandomTogglesPickAnOwnedItemNowAndAtEachStart () {
    Load (0, () => {
      // Clearing buyed_ball_0 leaves ball 3 as the only owned ball, so the random pick must be 3.
      // Turning random off keeps that pick. Only background 0 is owned, so the random background
      // is 0.
      CPlayerPrefs.SetBool ("buyed_ball_0", false);
      Utils.SetBuyedBall (3);
    });
    Click ("Shop");
    Click ("BallRandom");
    Assert.True (Utils.IsRandomBall ());
    Assert.True (GameObject.Find ("BallRandom").transform.Find ("Check").gameObject.activeSelf);
    Assert.Equal (3, Utils.GetSelectedBallIndex ());
    Click ("BallRandom");
    Assert.False (Utils.IsRandomBall ());
    Assert.Equal (3, Utils.GetSelectedBallIndex ());
    Click ("BgTab");
    Click ("BgRandom");
    Assert.True (Utils.IsRandomBG ());
    Assert.Equal (0, Utils.GetCurrBg ());

    // On a fresh load with random ball on, ball count 4 and ball 2 the only owned ball, the
    // start-up pick must be 2, and the player's material has to follow it.
    Load (0, () => {
      Utils.SetIsRandomBall (true);
      Utils.SetBallCount (4);
      CPlayerPrefs.SetBool ("buyed_ball_0", false);
      Utils.SetBuyedBall (2);
    });
    Assert.Equal (2, Utils.GetSelectedBallIndex ());
    Assert.Same (Game.player.materials [2], Game.player.GetComponent<Renderer> ().material);
  }

  [Fact]
  public void ShareSharesAScreenshotAtTheEndOfTheFrameAndLeaderboardPlaysTheSound () {
    Load (0);
    // The button sound is logged right away, but the screenshot share only appears after one
    // engine step.
    Click ("Share");
    Assert.Contains ("sound: Button", Log);
    Assert.DoesNotContain ("share: screenshot", Log);
    EngineLoop.Step ();
    Assert.Contains ("share: screenshot \"screenshot\"", Log);
    ((MainController) Object.FindObjectOfType (typeof (MainController))).ShowLeaderboard ();
    // Split counts occurrences: two "sound: Button" entries split the log into three pieces, so
    // the length minus one is 2.
    Assert.Equal (2, Log.Split ("sound: Button").Length - 1);
  }

  [Fact]
  public void AdsSystemInitsTheSdkAndHandsItsResultsOn () {
    Load (0);
    // Two steps are needed before Init, SubmitGameData 3 and Login all appear, and they must
    // appear in that order.
    EngineLoop.Step (2);
    Assert.Matches ("ASCSDK: Init(.|\n)*SubmitGameData 3(.|\n)*ASCSDK: Login", Log);
    var results = new List<object> ();
    Action<object> collect = results.Add;
    EventManager.Instance.AddEventListener ("VIDEO_INFO", collect);
    EventManager.Instance.AddEventListener ("Pay_INFO", collect);
    AdsSystem ads = AdsSystem.GetInstance ();
    // The listeners receive the video result and then the pay result. They are removed before the
    // assertion so they do not outlive this test.
    ads.ShowVideo ();
    ads.PayHandle ();
    EngineLoop.Step ();
    EventManager.Instance.RemoveEventListener ("VIDEO_INFO", collect);
    EventManager.Instance.RemoveEventListener ("Pay_INFO", collect);
    Assert.Equal (new object[] { "SUCCEED", "FAILURE" }, results);
    Assert.Contains ("ASCSDK: Pay 101", Log);
    ads.OnBannerClick (true);
    ads.OnBannerClick (false);
    ads.ShowInter ();
    // With IsOpen true, these two calls log ShowInters 4 and 5.
    ads.ShowInter ();
    ads.Share ("title", "", "", "", "", "url", "", true, 0, "", "");
    ads.Evaluation ();
    foreach (string call in new[] { "ShowBanner", "HideBanner", "ShowInters 4", "ShowInters 5", "Share title url", "Evaluation" })
      Assert.Contains ("ASCSDK: " + call, Log);
    // Escape logs SDKExit immediately followed by SubmitGameData 5.
    Program.Run ("escape");
    Assert.Matches ("SDKExit\nASCSDK: SubmitGameData 5", Log);
  }

  [Fact]
  public void AdsSystemWithIsOpenFalseCallsNoSdk () {
    // IsOpen is switched off during setup, before the scene's own SDK calls. After that no line
    // containing ASCSDK may appear, and the single ShowInter call leaves Inter_index at 3.
    Load (0, () => AdsSystem.GetInstance ().IsOpen = false);
    AdsSystem ads = AdsSystem.GetInstance ();
    ads.ShowInter ();
    ads.ShowVideo ();
    ads.PayHandle ();
    EngineLoop.Step ();
    Assert.DoesNotContain ("ASCSDK", Log);
    Assert.Equal (3, ads.Inter_index);
  }

  [Fact]
  public void CallbackTurnsNativeAnswersIntoResults () {
    ASCSDKCallback callback = ASCSDKCallback.InitCallback ();
    ASCSDKInterface sdk = ASCSDKInterface.Instance;
    ASCLoginResult login = null;
    sdk.OnLoginSuc = r => login = r;
    // Malformed login JSON leaves the handler uncalled. Logout and switch-login both raise
    // OnLogout.
    callback.OnLoginSuc ("{\"isSuc\":true,\"isSwitchAccount\":true,\"userID\":\"7\",\"sdkUserID\":\"s7\",\"username\":\"u\",\"sdkUsername\":\"su\",\"token\":\"t\"}");
    Assert.True (login.isSuc && login.isSwitchAccount);
    Assert.Equal ("7 s7 u su t", string.Join (" ", login.userID, login.sdkUserID, login.username, login.sdkUsername, login.token));
    login = null;
    callback.OnLoginSuc ("not json");
    Assert.Null (login);

    int logouts = 0;
    sdk.OnLogout = () => logouts++;
    callback.OnLogout ();
    callback.OnSwitchLogin ();
    Assert.Equal (2, logouts);

    var videos = new List<CallBackStatus> ();
    sdk.OnVideoCallBack = videos.Add;
    // Only videoResult 1 counts as success; 0, a missing field and malformed JSON all map to
    // FAILURE.
    foreach (string json in new[] { "{\"videoResult\":1}", "{\"videoResult\":0}", "{}", "oops" }) callback.OnPlayVideoSuc (json);
    Assert.Equal (new[] { CallBackStatus.SUCCEED, CallBackStatus.FAILURE, CallBackStatus.FAILURE, CallBackStatus.FAILURE }, videos);

    var pays = new List<string> ();
    sdk.OnPayCallBack = (status, product) => pays.Add (status + " " + product);
    // For pay the mapping is reversed: payResult 0 is success and 1 is failure. A missing
    // productId comes through as -1.
    foreach (string json in new[] { "{\"payResult\":0,\"productId\":\"12\"}", "{\"payResult\":1,\"productId\":\"12\"}", "{}" }) callback.OnPaySuc (json);
    Assert.Equal (new[] { "SUCCEED 12", "FAILURE 12", "FAILURE -1" }, pays);

    string gift = null;
    sdk.getGiftInfo = (number, msg) => gift = number + " " + msg;
    callback.OnGetGiftInfo ("{\"propNumber\":3,\"msg\":\"coins\"}");
    // The gift handler is cleared before asserting, so the captured delegate does not stay on the
    // shared Instance.
    sdk.getGiftInfo = null;
    Assert.Equal ("3 coins", gift);
    callback.OnGetProductInfo ("{\"price\":6}");
    Assert.Contains ("OnGetProductInfo:{\"price\":6}", Log);
  }

  [Fact]
  public void DemoScreenShowsTheLoginState () {
    Load (1);
    // Two steps let the demo log in and show the success text. The injected answers then switch
    // account (showing token t2), fail the login, and log out.
    EngineLoop.Step (2);
    Assert.StartsWith ("登录成功(login successfully):", Text ("TxtState"));
    ASCSDKCallback callback = ASCSDKCallback.InitCallback ();
    callback.OnLoginSuc ("{\"isSuc\":true,\"isSwitchAccount\":true,\"token\":\"t2\"}");
    Assert.Equal ("切换帐号成功(Switch account successful):t2", Text ("TxtState"));
    callback.OnLoginSuc ("{\"isSuc\":false}");
    Assert.Equal ("登录失败(login failure)", Text ("TxtState"));
    callback.OnLogout ();
    Assert.Equal ("未登录(not log in)", Text ("TxtState"));
  }

  [Fact]
  public void DemoScreenButtonsCallTheSdk () {
    Load (1);
    var demo = (ClickObject) Object.FindObjectOfType (typeof (ClickObject));
    // After these clicks, including a single Inters click, level_index reads 4. "Pay 1 " keeps its
    // trailing space so that it matches product 1 and not a longer number.
    foreach (string name in new[] { "BtnLogin", "BtnPay", "Evaluation", "Inters", "ShowVideo", "Share", "Gift bag" }) Click (name);
    EngineLoop.Step ();
    Assert.Equal (4, demo.level_index);
    foreach (string line in new[] { "ASCSDK: Login", "ASCSDK: Pay 1 ", "ASCSDK: Evaluation", "ASCSDK: ShowInters 4", "ASCSDK: ShowVideo", "ASCSDK: Share 分享标题", "propNumber:0  msg:no gift" })
      Assert.Contains (line, Log);
    // The banner starts shown: the first click hides it and relabels the button, and the second
    // click shows it again.
    Click ("BannerBtn");
    Assert.Equal ("展示横幅", Text ("Label"));
    Assert.Contains ("ASCSDK: HideBanner", Log);
    Click ("BannerBtn");
    Assert.Equal ("隐藏横幅", Text ("Label"));
    Assert.Contains ("ASCSDK: ShowBanner", Log);
    Program.Run ("escape");
    Assert.Matches ("SDKExit\nASCSDK: SubmitGameData 5", Log);
    demo.Evaluation.SetActive (false);
    // After hiding Evaluation, the demo must reactivate it within 250 steps.
    StepUntil (() => demo.Evaluation.activeSelf, 250);
  }

  [Fact]
  public void TipRisesAndFadesFromTheMousePointAndCreateTextMakesOneUnderCanvas () {
    Load (0);
    // The pointer sits 100 pixels right of the screen centre, so the tip starts at x 100.
    Input.mousePosition = new Vector3 (Screen.width / 2f + 100, Screen.height / 2f, 0);
    TextPrompt.Instance.ShowText (null, "hi");
    var tip = TextPrompt.Instance.GetComponent<RectTransform> ();
    Text text = TextPrompt.Instance.GetComponent<Text> ();
    Assert.Equal (100, tip.anchoredPosition.x);
    // After 50 steps the tip has risen to y 100 and faded to between 0.6 and 0.7 alpha. After 55
    // more it is fully transparent and back at y 0, with its text kept.
    EngineLoop.Step (50);
    Assert.Equal (100, tip.anchoredPosition.y, 1);
    Assert.InRange (text.color.a, 0.6f, 0.7f);
    EngineLoop.Step (55);
    Assert.Equal (0, text.color.a, 3);
    Assert.Equal (0, tip.anchoredPosition.y);
    Assert.Equal ("hi", text.text);

    Transform made = TextPrompt.Instance.CreateText ();
    Assert.Same (GameObject.Find ("Canvas").transform, made.parent);
    Assert.Same (made, made.GetComponent<RectTransform> ());
    Assert.Equal (30, made.GetComponent<Text> ().fontSize);
  }

  [Fact]
  public void SavedDataKeepsTheBestAndOwnsTheFirstBallAndBackground () {
    Load (0);
    // SetBestScore keeps the maximum, so saving 3 after 5 leaves 5.
    Utils.SetBestScore (5);
    Utils.SetBestScore (3);
    Assert.Equal (5, Utils.GetBestScore ());
    Assert.True (Utils.IsBuyedBall (0) && Utils.IsBuyBg (0));
    Assert.False (Utils.IsBuyedBall (1) || Utils.IsBuyBg (1));
    Assert.Equal (1, Utils.GetBallCount ());
    Assert.Equal (1, Utils.GetBgCount ());
    // The counts are 1 and 1 until the shop opens, which raises them to 4 balls and 3 backgrounds.
    Click ("Shop");
    Assert.Equal (4, Utils.GetBallCount ());
    Assert.Equal (3, Utils.GetBgCount ());
  }
}
