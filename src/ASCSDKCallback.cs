/*
 * Turns string payloads passed to fixed method names into typed results and forwards them to the
 * delegates held by ASCSDKInterface.Instance. InitCallback creates or finds one persistent
 * GameObject named "(ascsdk_callback)" that carries this component. The handlers for video,
 * payment, login and gift info parse their payload with MiniJSON, read known keys, and invoke the
 * matching delegate only when it is set. OnInitSuc does not read a payload and starts login
 * directly, so login follows a successful init with no further game call.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ASCSDKCallback : MonoBehaviour {

	private static ASCSDKCallback _instance;
	private static object _lock = new object();

	/// <summary>
	/// Lookup and creation run under _lock, so concurrent first calls resolve a single instance;
	/// later calls return the cached _instance without searching the scene again.
	/// </summary>
	public static ASCSDKCallback InitCallback(){
		Debug.LogError ("Callback->InitCallback");
		lock(_lock){
			if(_instance == null){ 
				GameObject go = GameObject.Find ("(ascsdk_callback)");
				if(go == null){
					go = new GameObject ("(ascsdk_callback)");
					_instance = go.AddComponent<ASCSDKCallback> ();
					// DontDestroyOnLoad keeps the callback object alive across scene loads, so
					// handlers stay reachable after the first scene unloads.
					DontDestroyOnLoad (go);
				}else{
					// An existing object with this name is reused and its component taken, instead
					// of adding a second component or creating a second object.
					_instance = go.GetComponent<ASCSDKCallback> ();
				}
			}
		}

		return _instance;
	}


	public void OnInitSuc(){
		Debug.LogError ("Callback->OnInitSuc");
		ASCSDKInterface.Instance.Login ();
	}

	/// <summary>
	/// 登录回调
	/// </summary>
	/// <param name="jsonData">Json data.</param>
	public void OnLoginSuc(string jsonData){
		Debug.LogError ("Callback->OnLoginSuc");
		ASCLoginResult result = parseLoginResult(jsonData);
		// parseLoginResult returns null only when the payload does not deserialize, so a malformed
		// payload is logged and no login delegate fires.
		if (result == null) {
			Debug.LogError("The data parse error."+jsonData);
			return;
		}
		if (ASCSDKInterface.Instance.OnLoginSuc != null) {
			ASCSDKInterface.Instance.OnLoginSuc.Invoke (result);
		}
	}

	/// <summary>
	/// An account switch is reported through the same OnLogout delegate as a plain logout, so
	/// listeners cannot tell the two apart.
	/// </summary>
	public void OnSwitchLogin(){
		Debug.LogError ("Callback->OnSwitchLogin");
		if (ASCSDKInterface.Instance.OnLogout != null) {
			ASCSDKInterface.Instance.OnLogout.Invoke ();
		}
	}
    
	/// <summary>
	/// 退出登录回调
	/// </summary>
	public void OnLogout(){
		Debug.LogError ("Callback->OnLogout");
		if (ASCSDKInterface.Instance.OnLogout != null) {
			ASCSDKInterface.Instance.OnLogout.Invoke ();
		}
	}

	/// <summary>
	/// 播放广告回调
	/// </summary>
	/// <param name="jsonData">Json data.</param>
	public void OnPlayVideoSuc(string jsonData){
		object obj = MiniJSON.Json.Deserialize(jsonData);
		// Only a videoResult of exactly 1 counts as success; a null payload or missing key leaves
		// 0, which reports FAILURE.
		int result =0;
		if (obj != null) {
			Dictionary<string, object> _dics = obj as Dictionary<string, object>;

			if(_dics.ContainsKey("videoResult")){
				result=int.Parse(_dics["videoResult"].ToString());
			}
		}
		if(result==1)
		{
			if(ASCSDKInterface.Instance.OnVideoCallBack!=null)
				ASCSDKInterface.Instance.OnVideoCallBack(CallBackStatus.SUCCEED);
		}
		else{
			if(ASCSDKInterface.Instance.OnVideoCallBack!=null)
				ASCSDKInterface.Instance.OnVideoCallBack(CallBackStatus.FAILURE);
		}
		ASCSDKInterface.Instance.NativeLog("OnPlayVideoSuc:The OnPlayVideoSuc video Result = "+result);
	}


	/// <summary>
	/// 支付回调(sdk会弹出toast提示)
	/// </summary>
	/// <param name="jsonData">Json data.</param>
	public void OnPaySuc(string jsonData){
		object obj = MiniJSON.Json.Deserialize(jsonData);
		// Payment success is payResult 0, and the default of -1 makes a missing key report
		// FAILURE; productIndex stays -1 without productId and is passed with either status.
		int result=-1;
		int productIndex = -1;
		if (obj != null) {
			Dictionary<string, object> _dics = obj as Dictionary<string, object>;

			if(_dics.ContainsKey("payResult")){
				result=int.Parse(_dics["payResult"].ToString());
			}

			if (_dics.ContainsKey("productId")) {
				productIndex = int.Parse (_dics ["productId"].ToString ());
			}
		}
		if(result==0)
		{
			if(ASCSDKInterface.Instance.OnPayCallBack!=null)
				ASCSDKInterface.Instance.OnPayCallBack(CallBackStatus.SUCCEED,productIndex);
		}
		else{
			if(ASCSDKInterface.Instance.OnPayCallBack!=null)
				ASCSDKInterface.Instance.OnPayCallBack(CallBackStatus.FAILURE,productIndex);
		}
	}
 
	/// <summary>
	/// Keys absent from the JSON leave the ASCLoginResult defaults; for example
	/// {"isSuc":true,"userID":"7"} yields isSuc true and userID "7" with every other field unset.
	/// Booleans go through ToString then bool.Parse, which accepts the "True"/"False" text of a
	/// deserialized bool.
	/// </summary>
	private ASCLoginResult parseLoginResult(string str){
		object obj = MiniJSON.Json.Deserialize(str);
		if (obj != null) {
			Dictionary<string, object> _dics = obj as Dictionary<string, object>;
			ASCLoginResult result = new ASCLoginResult ();
			if (_dics.ContainsKey ("isSuc")) {
				result.isSuc = bool.Parse (_dics ["isSuc"].ToString ());
			}

			if (_dics.ContainsKey ("isSwitchAccount")) {
				result.isSwitchAccount = bool.Parse (_dics ["isSwitchAccount"].ToString ());
			}

			if (_dics.ContainsKey ("userID")) {
				result.userID = _dics ["userID"].ToString ();
			}

			if(_dics.ContainsKey("sdkUserID")){
				result.sdkUserID = _dics["sdkUserID"].ToString();
			}

			if (_dics.ContainsKey ("username")) {
				result.username = _dics ["username"].ToString ();
			}

			if(_dics.ContainsKey("sdkUsername")){
				result.sdkUsername = _dics["sdkUsername"].ToString();
			}

			if (_dics.ContainsKey ("token")) {
				result.token = _dics ["token"].ToString ();
			}

			return result;
		}
		return null;
	}

	/// <summary>
	/// 获取当前帐号礼包信息是否成功
	/// </summary>
	/// <param name="jsonData">Json data.</param>
	public void OnGetGiftInfo (string jsonData){
		ASCSDKInterface.Instance.NativeLog ("OnGetGiftInfo:"+jsonData);
		object obj = MiniJSON.Json.Deserialize(jsonData);
		if (obj != null) {
			Dictionary<string, object> _dics = obj as Dictionary<string, object>;

			// Missing keys fall back to 0 props and an empty message before the delegate is
			// called.
			string _msg=string.Empty;
			int propNumber=0;
			if(_dics.ContainsKey("propNumber")){
				propNumber=int.Parse(_dics["propNumber"].ToString());
			}

			if(_dics.ContainsKey("msg")){
				_msg=_dics["msg"].ToString();
			}

			if(ASCSDKInterface.Instance.getGiftInfo!=null)
			{
				ASCSDKInterface.Instance.getGiftInfo(propNumber,_msg);
				ASCSDKInterface.Instance.NativeLog("OnGetGiftInfo成功回调unity方法:");
			}
		}
	}

	/// <summary>
	/// 获取产品定价信息是否成功
	/// </summary>
	/// <param name="jsonData">Json data.</param>
	public void OnGetProductInfo(string jsonData){
		// The product info payload is only logged and not parsed or forwarded.
		ASCSDKInterface.Instance.NativeLog ("OnGetProductInfo:" + jsonData);
	}
}
