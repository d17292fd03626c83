// Stand-in for the ASC SDK (ads, payment and sign-in), not the SDK. Its native side answers as the
// real one does, by calling ASCSDKCallback's methods on the "(ascsdk_callback)" object, on a later
// step: a guest login, every video watched, every payment unpaid, no gift. The rest is logged.
using System;
using System.Collections;
using UnityEngine;

public enum CallBackStatus { SUCCEED, FAILURE }

public class ASCLoginResult {
  public bool isSuc;
  public bool isSwitchAccount;
  public string userID;
  public string sdkUserID;
  public string username;
  public string sdkUsername;
  public string token;
}

public class ASCPayParams {
  public string productId;
  public string productName;
  public string productDesc;
  public int price;
  public int buyNum;
  public int coinNum;
  public string serverId;
  public string serverName;
  public string roleId;
  public string roleName;
  public int roleLevel;
  public string payNotifyUrl;
  public string vip;
  public string extension;
}

public class ASCExtraGameData {
  public int dataType;
  public string roleID;
  public string roleName;
  public string roleLevel;
  public int serverID;
  public string serverName;
  public int moneyNum;
  public string roleCreateTime;
  public string roleLevelUpTime;
}

public class ShareParams {
  public string title;
  public string titleUrl;
  public string sourceName;
  public string sourceUrl;
  public string content;
  public string url;
  public string imgUrl;
  public bool dialogMode;
  public int notifyIcon;
  public string notifyIconText;
  public string comment;
}

public class ASCSDKInterface {
  public delegate void LoginSucHandler (ASCLoginResult result);
  public delegate void LogoutHandler ();
  public delegate void VideoCallBack (CallBackStatus status);
  public delegate void PayCallBack (CallBackStatus status, int productIndex);
  public delegate void GetGiftInfo (int propNumber, string msg);

  public static readonly ASCSDKInterface Instance = new ASCSDKInterface ();

  public LoginSucHandler OnLoginSuc;
  public LogoutHandler OnLogout;
  public VideoCallBack OnVideoCallBack;
  public PayCallBack OnPayCallBack;
  public GetGiftInfo getGiftInfo;

  private ASCSDKCallback callback;

  public void Init () {
    Debug.Log ("ASCSDK: Init");
    callback = ASCSDKCallback.InitCallback ();
    Answer ("OnInitSuc", null);
  }

  public void Login () {
    Debug.Log ("ASCSDK: Login");
    string id = "guest_" + Guid.NewGuid ().ToString ("N").Substring (0, 8);
    Answer ("OnLoginSuc", "{\"isSuc\":true,\"isSwitchAccount\":false,\"userID\":\"" + id + "\",\"sdkUserID\":\"" + id
      + "\",\"username\":\"guest\",\"sdkUsername\":\"guest\",\"token\":\"" + Guid.NewGuid ().ToString ("N") + "\"}");
  }

  public void ShowVideo () {
    Debug.Log ("ASCSDK: ShowVideo");
    Answer ("OnPlayVideoSuc", "{\"videoResult\":1}");
  }

  public void Pay (ASCPayParams order) {
    Debug.Log ("ASCSDK: Pay " + order.productId + " " + order.productName + " " + order.price);
    Answer ("OnPaySuc", "{\"payResult\":1,\"productId\":\"" + order.productId + "\"}");
  }

  public void ExchangeGift (string giftId) {
    Debug.Log ("ASCSDK: ExchangeGift " + giftId);
    Answer ("OnGetGiftInfo", "{\"propNumber\":0,\"msg\":\"no gift\"}");
  }

  public bool GetVideoFlag () { return true; }
  public bool GetIntersFlag () { return true; }
  public bool GetRateFlag () { return true; }

  public void ShowInters (string levelIndex) { Debug.Log ("ASCSDK: ShowInters " + levelIndex); }
  public void ShowBanner () { Debug.Log ("ASCSDK: ShowBanner"); }
  public void HideBanner () { Debug.Log ("ASCSDK: HideBanner"); }
  public void Share (ShareParams share) { Debug.Log ("ASCSDK: Share " + share.title + " " + share.url); }
  public void Evaluation () { Debug.Log ("ASCSDK: Evaluation"); }
  public void SubmitGameData (ASCExtraGameData data) { Debug.Log ("ASCSDK: SubmitGameData " + data.dataType); }
  public void SDKExit () { Debug.Log ("ASCSDK: SDKExit"); }
  public void NativeLog (string msg) { Debug.Log ("ASCSDK log: " + msg); }

  private void Answer (string method, string json) {
    callback.StartCoroutine (Deliver (method, json));
  }

  private IEnumerator Deliver (string method, string json) {
    yield return null;
    callback.gameObject.SendMessage (method, json);
  }
}
