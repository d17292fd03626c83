/*
 * Singleton MonoBehaviour that fronts ASCSDKInterface for ads, payment, sharing and game-data
 * reporting. When IsOpen is true, Start initializes the SDK, binds the SDK's video, login, logout
 * and pay delegates to private handlers, then submits game data of type 3. Video and payment
 * results come back asynchronously and are rebroadcast through EventManager as "VIDEO_INFO" and
 * "Pay_INFO" with the text "SUCCEED" or "FAILURE". IsOpen also gates ShowInter, ShowVideo and the
 * parameterless PayHandle, and pressing Escape exits the SDK and submits type 5.
 */
using UnityEngine;
using Ad;
using System;



namespace Ad
{
	public class AdsSystem : MonoBehaviour
	{
		protected static AdsSystem Instance = null;
		private int InterNum=0,VideoNum=0,SplashNum=0;
		//主开关
		public bool IsOpen = true;
		//插屏广告计数
		public int Inter_index = 3;
		/// <summary>
		/// First looks for an AdsSystem already in the scene; if more than one exists it returns
		/// the one found without creating another. Otherwise it reuses or creates a GameObject
		/// named "AdsSystem", adds the component and keeps it across scene loads.
		/// </summary>
		public static AdsSystem GetInstance()
		{
			
			if (null == Instance)
			{
				Instance = (AdsSystem)FindObjectOfType(typeof(AdsSystem));
				if(FindObjectsOfType(typeof(AdsSystem)).Length>1)
				{
					return Instance;
				}
				if (null == Instance)
				{
					string name = typeof(AdsSystem).Name;
					GameObject obj = GameObject.Find(name);
					if (obj == null)
					{
						obj = new GameObject(name);
					}
					Instance = obj.AddComponent<AdsSystem>();
					DontDestroyOnLoad(obj);
				}
			}
			return Instance;
			
		}
		/// <summary>
		/// Clearing the static reference makes the next GetInstance search the scene or create a
		/// new instance rather than return a destroyed one.
		/// </summary>
		protected virtual void OnDestroy()
		{
			Instance = null;
		}
		void Start ()
		{
			if(IsOpen)
				InitAdsSystem();
		}
		public void InitAdsSystem()
		{
			Debug.Log("InitAds...");
			ASCSDKInterface.Instance.Init();
			ASCSDKInterface.Instance.OnVideoCallBack = VideoDelegate;
			ASCSDKInterface.Instance.OnLoginSuc = LoginDelegate;
			ASCSDKInterface.Instance.OnLogout = LoginOutDelegate;
			// The lambda drops productIndex, so payment listeners receive only the status.
			ASCSDKInterface.Instance.OnPayCallBack = (status, productIndex) => PayDelegate (status);
			// Game data is submitted after the delegates are bound, using type 3; Update uses type
			// 5 on exit.
			SubmitGameData (3);
		}
		public void InitAds ()
		{

		}

		#region  Banner
		public void InitBanner ()
		{
			
		}

		// Toggles the banner on and off
		public void OnBannerClick (bool isOn)
		{
			if(isOn){
				ASCSDKInterface.Instance.ShowBanner();
			}else{
				ASCSDKInterface.Instance.HideBanner();
			}
		}
		#endregion

		#region Inter
		public void InitInter ()
		{
			
			
		}

		private void LoadInter ()
		{

		}

		public void ShowInter ()
		{
			if(!IsOpen)
				return;
			if(ASCSDKInterface.Instance.GetIntersFlag()){
				// The counter is incremented before each show and sent as text, so the first shown
				// interstitial passes "4" from the default of 3; it advances only when
				// GetIntersFlag returns true.
				Inter_index++;
				ASCSDKInterface.Instance.ShowInters(""+Inter_index);
			}

		}

		public void ShowSplash ()
		{
		}

		#endregion

		#region Video
		private void InitVideo ()
		{

		}

		public void LoadVideo ()
		{
			
		}


		private void VideoDelegate (CallBackStatus status)
		{
			Debug.Log(status);
			string str_video=string.Empty;
			// A status other than SUCCEED or FAILURE leaves str_video empty, and that empty string
			// is still dispatched.
			switch(status){
			case CallBackStatus.SUCCEED: 
				str_video="SUCCEED";
				break;
			case CallBackStatus.FAILURE:
				str_video="FAILURE";
				break;
			default:
				break;
			}

			EventManager.Instance.DispatchEvent("VIDEO_INFO", str_video);	
		}


		public void ShowVideo(){
			if(!IsOpen)
				return;
			// The result arrives later through OnVideoCallBack, which InitAdsSystem bound to
			// VideoDelegate.
			if(ASCSDKInterface.Instance.GetVideoFlag())
				ASCSDKInterface.Instance.ShowVideo();
		}
		#endregion


		private void PayDelegate (CallBackStatus status)
		{
			string str=string.Empty;
			switch(status){
			case CallBackStatus.SUCCEED:

				Debug.Log("支付成功"+status);
				str="SUCCEED";
				break;

			case CallBackStatus.FAILURE:
				str="FAILURE";
				Debug.Log("支付失败"+status);
				break;
			default:
				break;
			}


			// As with video, any other status dispatches an empty string under "Pay_INFO".
			EventManager.Instance.DispatchEvent("Pay_INFO", str);	
		}

		public  void PayHandle()
		{
			if(!IsOpen)
				return;
			// Sends a fixed set of sample product, server and role values through the full
			// overload.
			PayHandle ("101", "huaxue", "滑雪", 1,1,10000, "101", "server01", "role001", "role_demo", 2,"http://localhost:8080/payCallback","222","abc");
		}

		public void PayHandle(string _productID,string _productName,string _productDesc,int _price,int _coinNum){
		}

		/// <summary>
		/// Each argument is copied to the ASCPayParams field of the same meaning; the outcome
		/// returns through OnPayCallBack to PayDelegate.
		/// </summary>
		public void PayHandle(string _productID,string _productName,string _productDesc,int _price,int _buyNum,int _coinNum,string _serverID,string _serverName,string _roleID,string _roleName,int _roleLevel,string _url,string _vip,string _extesion){
			ASCPayParams param=new ASCPayParams();


			param.productId=_productID;
			param.productName=_productName;
			param.productDesc=_productDesc;
			param.price=_price;
			param.buyNum=_buyNum;
			param.coinNum=_coinNum;
			param.serverId=_serverID;
			param.serverName=_serverName;
			param.roleId=_roleID;
			param.roleName=_roleName;
			param.roleLevel=_roleLevel;
			param.payNotifyUrl=_url;
			param.vip=_vip;
			param.extension=_extesion;

			ASCSDKInterface.Instance.Pay(param);
		}

		public void Share ()
		{
			
		}

		public void Share(string _title,string _titleUrl,string _sourceName,string _sourceUrl,string _content,string _url,string _imgUrl,bool _dialogMode,int _notifyIcon,string _notifyiconText,string _comment){
			// Each argument maps one to one onto a ShareParams field before the SDK call.
			ShareParams sp=new ShareParams();

			sp.title=_title;
			sp.titleUrl=_titleUrl;
			sp.sourceName=_sourceName;
			sp.sourceUrl=_sourceUrl;
			sp.content=_content;
			sp.url=_url;
			sp.imgUrl=_imgUrl;
			sp.dialogMode=_dialogMode;
			sp.notifyIcon=_notifyIcon;
			sp.notifyIconText=_notifyiconText;
			sp.comment=_comment;

			ASCSDKInterface.Instance.Share(sp);
		}
		public void Evaluation(){
			ASCSDKInterface.Instance.Evaluation();
		}

		private void LoginOutDelegate ()
		{
			
		}

		private void LoginDelegate (ASCLoginResult data)
		{
			
		}

		private void SubmitGameData(int _type){
			// Role, server and money values are fixed; only dataType varies. Both time fields are
			// read separately and can differ only if a second boundary falls between the two
			// calls.
			ASCExtraGameData gameData=new ASCExtraGameData();
			gameData.dataType=_type;
			gameData.roleID="101";
			gameData.roleName="TheRole";
			gameData.roleLevel="01";
			gameData.serverID=1;
			gameData.serverName="ASC001";
			gameData.moneyNum=1;
			gameData.roleCreateTime=GetTimeStampSeconds();
			gameData.roleLevelUpTime=GetTimeStampSeconds();
			ASCSDKInterface.Instance.SubmitGameData(gameData);
		}

		/// <summary>
		/// 根据当前时间获取时间戳
		/// </summary>
		/// <returns>The time stamp seconds.</returns>
		public string GetTimeStampSeconds() {
			// Whole UTC seconds since the Unix epoch.
			return ((long)(DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds).ToString();
		}

		// Update is called once per frame
		void Update ()
		{
			// GetKeyUp fires once on release, so exit and the type 5 report run once per press.
			if (Input.GetKeyUp(KeyCode.Escape)){
				ASCSDKInterface.Instance.SDKExit();
				SubmitGameData(5);
			}
		}
	}
}
