/*
 * Demo UI that wires scene buttons to ASCSDKInterface calls for login, payment, sharing, gift
 * exchange, rating, interstitial, video and banner ads. Start looks up each button by its object
 * name and registers its click handler. It then sets the login and logout callbacks, calls Init,
 * reports an enter-game record and schedules the rating check five seconds later. Login results
 * come back through the callbacks and appear in the state text, and pressing Escape exits the SDK
 * and reports a second game-data record.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClickObject : MonoBehaviour
{

    /// <summary>
    /// 显示登录状态
    /// </summary>
    private Text txtState;
    private Button IntersBtn;
    private Button VideoBtn;
    public Button BannerBtn;
    /// <summary>
    /// Banner toggle state: true means the banner was last hidden.
    /// </summary>
    public bool lg = false;
    public GameObject Evaluation;

    private static ASCSDKInterface.GetGiftInfo bp;

    /// <summary>
    /// 显示游戏服务器状态
    /// </summary>
    private Text streamerState;

    /// <summary>
    /// 设置这里当前插屏的关卡值，每次执行一次加1，多个插屏，请勿重复设置值
    /// </summary>
    public int level_index = 3;

    // Use this for initialization
    void Start()
    {
        // Every lookup here uses GameObject.Find with an exact name, so renaming any of these
        // scene objects makes Start throw at that line and leaves the later buttons unwired.
        txtState = GameObject.Find("TxtState").GetComponent<Text>();
        //绑定登录按钮
        Button btnLogin = GameObject.Find("BtnLogin").GetComponent<Button>();
        //绑定支付按钮
        Button btnPay = GameObject.Find("BtnPay").GetComponent<Button>();

        Button btnEvaluation = GameObject.Find("Evaluation").GetComponent<Button>();
        btnLogin.onClick.AddListener(() => OnLoginClick());
        btnPay.onClick.AddListener(() => OnPayClick());
        btnEvaluation.onClick.AddListener(() => OnEvaluationClick());


        IntersBtn = GameObject.Find("Inters").GetComponent<Button>();
        IntersBtn.onClick.AddListener(() => OnIntersClick());
        VideoBtn = GameObject.Find("ShowVideo").GetComponent<Button>();
        VideoBtn.onClick.AddListener(() => OnShowVideo());

        //绑定分享按钮
        Button btnShare = GameObject.Find("Share").GetComponent<Button>();
        btnShare.onClick.AddListener(() => Share());
        //绑定礼包按钮
        Button exchangegift = GameObject.Find("Gift bag").GetComponent<Button>();
        exchangegift.onClick.AddListener(() => GiftBagClick());

        //Banner Btn
        BannerBtn.onClick.AddListener(() => OnBannerClick());




        // Both callbacks are assigned before Init runs, so they are already in place when
        // initialisation starts.
        ASCSDKInterface.Instance.OnLoginSuc = (ASCLoginResult result) => OnLoginSuc(result);
        ASCSDKInterface.Instance.OnLogout = () => OnLogout();
        ASCSDKInterface.Instance.Init();

        // Reports data type 3 once at start; Update reports type 5 when Escape is pressed.
        SubmitGameDataAfferent(3);
        // Invoke takes the method name as a string, so renaming OnGetRate stops the rating check.
        Invoke("OnGetRate", 5);
    }

    public void GiftBagClick()
    {
        // The exchange starts first, then the result handler is cleared and reassigned, which
        // drops any earlier handler and leaves only this logging one.
        ASCSDKInterface.Instance.ExchangeGift("0");
		ASCSDKInterface.Instance.getGiftInfo = null;
		ASCSDKInterface.Instance.getGiftInfo = (propNumber, msg) =>
		{
			ASCSDKInterface.Instance.NativeLog("propNumber:" + propNumber + "  msg:" + msg);
		};
    }

    void OnGetRate()
    {
        // Shows the rating button only when the SDK reports rating as available.
        bool Flag = ASCSDKInterface.Instance.GetRateFlag();
        Evaluation.SetActive(Flag);
        ASCSDKInterface.Instance.NativeLog("GetRateFlag:" + Flag);
    }

    void Update()
    {

        // GetKeyUp fires once on release, so one Escape press calls SDKExit and submits one exit
        // record.
        if (UnityEngine.Input.GetKeyUp(KeyCode.Escape))
        {
            ASCSDKInterface.Instance.SDKExit();
            SubmitGameDataAfferent(5);

        }
    }

    //测试进入游戏、退出游戏接口

    void SubmitGameDataAfferent(int type)
    {
        // The role and server values are fixed demo data; both time fields hold only the seconds
        // part of the current time, a number from 0 to 59.
        ASCExtraGameData gameData = new ASCExtraGameData();
        gameData.dataType = type;
        gameData.roleID = "role01";
        gameData.roleName = "role01";
        gameData.roleLevel = "10";
        gameData.serverID = 1;
        gameData.serverName = "asc";
        gameData.moneyNum = 1;
        gameData.roleCreateTime = System.DateTime.Now.Second.ToString();
        gameData.roleLevelUpTime = System.DateTime.Now.Second.ToString();
        ASCSDKInterface.Instance.SubmitGameData(gameData);

    }

    //登录回调
    void OnLoginSuc(ASCLoginResult result)
    {
        // A failed result stops here, so a token is shown only on success.
        if (!result.isSuc)
        {
            txtState.text = "登录失败(login failure)";
            return;
        }

        if (result.isSwitchAccount)
        {
            txtState.text = "切换帐号成功(Switch account successful):" + result.token;
        }
        else
        {
            txtState.text = "登录成功(login successfully):" + result.token;
        }
    }

    //退出登录回调
    void OnLogout()
    {
        txtState.text = "未登录(not log in)";
    }

    void OnLoginClick()
    {
        ASCSDKInterface.Instance.Login();
    }

    void OnEvaluationClick()
    {
        ASCSDKInterface.Instance.Evaluation();
    }



    void OnIntersClick()
    {
        bool intersFlag = ASCSDKInterface.Instance.GetIntersFlag();
        // The counter advances only when an interstitial is available, and it does so before the
        // call, so with the default of 3 the first ad gets "4".
        if (intersFlag == true)
        {
            this.level_index = level_index + 1;
            ASCSDKInterface.Instance.ShowInters("" + level_index);
        }

    }

    void OnShowVideo()
    {
        bool videoFlag = ASCSDKInterface.Instance.GetVideoFlag();
        if (videoFlag == true)
        {
            ASCSDKInterface.Instance.ShowVideo();
        }

    }

    void OnBannerClick()
    {
        // The flag flips first, so odd clicks hide the banner and even clicks show it again; the
        // button label names the next action.
        lg = !lg;
        if (lg == true)
        {
    
            ASCSDKInterface.Instance.HideBanner();

            // The label is set on the button's first child, so the button needs a child at index 0
            // that has a Text component.
            BannerBtn.transform.GetChild(0).GetComponent<Text>().text = "展示横幅";
        }
        else
        {
            ASCSDKInterface.Instance.ShowBanner();

            BannerBtn.transform.GetChild(0).GetComponent<Text>().text = "隐藏横幅";
        }

    }


    void OnPayClick()
    {
        // All fields are fixed sample values sent as one purchase request.
        ASCPayParams payParams = new ASCPayParams();
        payParams.productId = "1";                     //产品ID
        payParams.productName = "元宝";                 //产品名称
        payParams.productDesc = "购买100元宝，赠送20元宝";  //产品描述
        payParams.price = 1;                         //产品价格，单位人民币元
        payParams.buyNum = 1;                           //购买个数
        payParams.coinNum = 300;                        //渠道虚拟币数量
        payParams.serverId = "10";                      //区ID
        payParams.serverName = "地狱之恋";               //区名称
        payParams.roleId = "asc_24532452";              //角色ID
        payParams.roleName = "麻利麻利吼";               //角色名称
        payParams.roleLevel = 15;                       //角色等级
        payParams.payNotifyUrl = "http://localhost:8080/payCallback";//SDK服务器通知CP透传消息
        payParams.vip = "v15";  //角色vip
        ASCSDKInterface.Instance.Pay(payParams);
    }

    void Share()
    {
        ShareParams sp = new ShareParams();
        sp.title = "分享标题";
        sp.titleUrl = "http://www.sharedemo.example/";
        sp.sourceName = "ASCSDK出处名称";
        sp.sourceUrl = "http://www.sharedemo.example/";
        sp.content = "分享内容";
        sp.url = "http://www.sharedemo.example/";
        sp.imgUrl = "http://www.sharedemo.example/";
        sp.dialogMode = true;//是否使用对话框模式，默认打开
        sp.notifyIcon = 1;//作为人人网的一个选项
        sp.notifyIconText = "文字";//作为人人网的属性
        sp.comment = "评论，人人网分享必须参数，不能为空";
        ASCSDKInterface.Instance.Share(sp);
    }
}
