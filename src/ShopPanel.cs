/*
 * Shop screen for unlocking and choosing balls and backgrounds. UpdateStatus runs on Start and on
 * each OnEnable; it rebuilds the in-memory locked and unlocked lists from the owned flags in
 * Bravivio.Utils, resets to the ball tab, and sets the check marks and the random-buy button. A
 * random buy charges 50 coins, moves one locked item to the unlocked list and opens a confirm
 * frame, but ownership is written to storage only when OkClick runs. Selecting an item writes both
 * the selected and current indexes, refreshes the item visuals and has GameManager update the ball
 * or background material. A rewarded video adds 20 coins through a one-shot event listener.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class ShopPanel : MonoBehaviour {

    public GameObject buyFrame;
    public Text buyPrice;
    public Image ballImage;
    public GameObject BallBar;
    public GameObject BgBar;
    public GameObject BallScroll;
    public GameObject BgScroll;
    public GameObject RandomBuyBallBtn;

    public GameObject WatchAdBtn;
    public GameObject BallRandomBtn;
    public GameObject BGRandomBtn;
    public Sprite[] ballSprites;
    public List<BallItem> items;
    public Sprite[] BgSprite;
    public List<BGItem> bgItems;

    /// <summary>
    /// The ball index picked by the last random buy, which OkClick reads.
    /// </summary>
    private int buyIndex;

    /// <summary>
    /// The background index picked by the last random buy, which OkClick reads.
    /// </summary>
    private int bgBuyIndex;

    /// <summary>
    /// UpdateStatus rebuilds these from stored ownership, and RandomBuyItem changes them before
    /// ownership is saved.
    /// </summary>
    private List<BallItem> lockBallItems = new List<BallItem>();
    private List<BGItem> lockBgItems = new List<BGItem>();
    private List<BallItem> unLockBallItems = new List<BallItem>();
    private List<BGItem> unLockBgItems = new List<BGItem>();

    /// <summary>
    /// Marks the active tab and decides whether buy, random and OK act on balls or on backgrounds.
    /// </summary>
    private bool SelectBalls = true;

    // Use this for initialization

    void Start () {
        UpdateStatus();

    }

    private void OnEnable()
    {
        UpdateStatus();
        // Undoes the hiding and dimming that VideoComplete applies when a video fails.
        WatchAdBtn.SetActive(true);
        WatchAdBtn.GetComponent<Image>().color = Color.white;
    }

    private void UpdateStatus() {

        // ClickBallBtn runs while the lists still hold their old contents, so the random-buy
        // button state it sets is overwritten at the end of this method from the rebuilt lists.
        ClickBallBtn();
        lockBallItems.Clear();
        unLockBallItems.Clear();
        lockBgItems.Clear();
        unLockBgItems.Clear();

        for (int i = 0; i < items.Count;i ++)
        {
            bool state = Bravivio.Utils.IsBuyedBall(items[i].ballIndex);
            if (!state)
            {
                lockBallItems.Add(items[i]);
            }
            else {
                unLockBallItems.Add(items[i]);
            }
        }

        for (int i = 0; i < bgItems.Count; i++)
        {
            bool state = Bravivio.Utils.IsBuyBg(bgItems[i].BgIndex);
            if (!state)
            {
                lockBgItems.Add(bgItems[i]);
            }
            else
            {
                unLockBgItems.Add(bgItems[i]);
            }
        }
        // Saves each list's size as the ball and background counts.
        Bravivio.Utils.SetBallCount(items.Count);
        Bravivio.Utils.SetBgCount(bgItems.Count);

        // Check marks are only turned on here; an unset flag leaves each mark in its current
        // state.
        if (Bravivio.Utils.IsRandomBall()) {
            BallRandomBtn.transform.Find("Check").gameObject.SetActive(true);
        }

        if (Bravivio.Utils.IsRandomBG()) {
            BGRandomBtn.transform.Find("Check").gameObject.SetActive(true);
        }

        if (lockBallItems.Count <= 0)
        {
            RandomBuyBallBtn.SetActive(false);
        }
        else
        {
            RandomBuyBallBtn.SetActive(true);
        }

    }

    /// <summary>
    /// 球被点击
    /// </summary>
    /// <param name="index"></param>
    public void OnItemClick(int index) {

        // The index serves both as the ownership key and as the position in items, so items must
        // be ordered by ball index.
        bool state = Bravivio.Utils.IsBuyedBall(index);
        if (state){
            SelectBall(index);
        }
        else {
            TextPrompt.Instance.ShowText(items[index].transform, "未解锁");
        }
    }
	/// <summary>
	/// 背景被点击
	/// </summary>
	/// <param name="index"></param>
	public void OnBgClick(int index)
	{

		bool state = Bravivio.Utils.IsBuyBg(index);
		if (state)
		{
			SelectBg(index);
		}
		else
		{
			TextPrompt.Instance.ShowText(bgItems[index].transform, "未解锁");
		}
	}

    public void RandomBuyItem()
    {
        int index = 0;
        if (SelectBalls)
        {
            // The balance is checked before the empty case, so a player with nothing left to
            // unlock and too few coins still sees the low-coin prompt.
            if (CurrencyController.GetBalance() < 50)
            {

                TextPrompt.Instance.ShowText(transform, "金币不足");
                return;
            }
            if (lockBallItems.Count <= 0)
            {
                return;
            }
            // Coins are taken here, but ownership is saved only in OkClick; until then the item
            // sits in the unlocked list in memory only.
            CurrencyController.DebitBalance(50);
            index = UnityEngine.Random.Range(0, lockBallItems.Count);
            buyIndex = lockBallItems[index].ballIndex;

            buyFrame.SetActive(true);
            ballImage.sprite = ballSprites[buyIndex];
            // Looks the item up by its ball index, so positions in items must match ball indexes;
            // for example, buyIndex 3 adds items[3].
            unLockBallItems.Add(items[buyIndex]);
            lockBallItems.RemoveAt(index);
            if (lockBallItems.Count <= 0)
            {
                RandomBuyBallBtn.SetActive(false);
            }
            else
            {
                RandomBuyBallBtn.SetActive(true);
            }
        }
        else {
            if (CurrencyController.GetBalance() < 50)
            {

                TextPrompt.Instance.ShowText(transform, "金币不足");
                return;
            }
            if (lockBgItems.Count <= 0)
            {
                return;
            }
            CurrencyController.DebitBalance(50);
            index = UnityEngine.Random.Range(0, lockBgItems.Count);
            bgBuyIndex = lockBgItems[index].BgIndex;

            buyFrame.SetActive(true);
            // The ball preview image also shows a background won this way.
            ballImage.sprite = BgSprite[bgBuyIndex];
            unLockBgItems.Add(bgItems[bgBuyIndex]);
            lockBgItems.RemoveAt(index);
            if (lockBgItems.Count <= 0)
            {
                // One random-buy button serves both tabs and hides when the current tab has
                // nothing left to unlock.
                RandomBuyBallBtn.SetActive(false);
            }
            else
            {
                RandomBuyBallBtn.SetActive(true);
            }

        }

    }

    public void OkClick() {

        // Saves the item picked by the last random buy for the current tab, selects it, then
        // closes the frame.
        if (SelectBalls)
        {
            Bravivio.Utils.SetBuyedBall(buyIndex);
            SelectBall(buyIndex);
            CloseBuyFrame();
        }
        else {
            Bravivio.Utils.SetBuyedBg(bgBuyIndex);
            SelectBg(bgBuyIndex);
            CloseBuyFrame();
        }
        
    }

    private void SelectBall(int index)
    {	

        // The index goes into both the selected and the current ball keys, then the item visuals
        // and after them the player's ball material are refreshed.
        Bravivio.Utils.SetSelectedBallIndex(index);
        Bravivio.Utils.SetCurrBall(index);
        UpdateItemsState();

        GameManager.instance.player.UpdateBallMaterial();
    }

	private void SelectBg(int index)
	{

		Bravivio.Utils.SetSelectedBgIndex(index);
		Bravivio.Utils.SetCurrBg(index);
		UpdateBgState();

		GameManager.instance.UpdateBgMaterial();
	}

    /// <summary>
    /// 点击球按钮
    /// </summary>
    public void ClickBallBtn() {
        SelectBalls = true;
        BallScroll.SetActive(true);
        BgScroll.SetActive(false);

        BallBar.SetActive(true);
        BgBar.SetActive(false);
        // Shows the random-buy button only when locked balls remain.
        if (lockBallItems.Count <= 0)
        {
            RandomBuyBallBtn.SetActive(false);
        }
        else
        {
            RandomBuyBallBtn.SetActive(true);
        }
    }

    /// <summary>
    /// 点击背景按钮
    /// </summary>
    public void ClickBgBtn() {
        SelectBalls = false;
        BallScroll.SetActive(false);
        BgScroll.SetActive(true);

        BallBar.SetActive(false);
        BgBar.SetActive(true);
        if (lockBgItems.Count <= 0)
        {
            RandomBuyBallBtn.SetActive(false);
        }
        else
        {
            RandomBuyBallBtn.SetActive(true);
        }
    }

    /// <summary>
    /// 看广告获得金币
    /// </summary>
    public void WatchAdsSelectItem() {
        // Does nothing while the ad system reports itself closed.
        if (Ad.AdsSystem.GetInstance().IsOpen){
            // The listener is added for each request and removed in VideoComplete, so each video
            // result is handled once.
            EventManager.Instance.AddEventListener("VIDEO_INFO", VideoComplete);
            Ad.AdsSystem.GetInstance().ShowVideo();
        }  
    }

    /// <summary>
    /// 视频播放回调
    /// </summary>
    /// <param name="param"></param>
    private void VideoComplete(object param){
        EventManager.Instance.RemoveEventListener("VIDEO_INFO", VideoComplete);
       
        // Only the two listed results act; any other value does nothing beyond removing the
        // listener.
        switch (param.ToString())
        {
            case "SUCCEED":
                // A successful video adds 20 coins and shows a prompt at this panel.
                CurrencyController.CreditBalance(20);
                TextPrompt.Instance.ShowText(transform, "增加20金币");
                break;
            case "FAILURE":
                // OnEnable shows the button again and restores its colour.
                WatchAdBtn.SetActive(false);
                WatchAdBtn.GetComponent<Image>().color = new Color(0, 0, 0, 0.4f);
                break;
        }
    }
    /// <summary>
    /// 球随机
    /// </summary>
    public void RandomSelectItem(GameObject obj) {

        if (SelectBalls)
        {
            // Turning random on also picks a random owned ball right away; turning it off keeps
            // the current ball.
            if (!Bravivio.Utils.IsRandomBall())
            {
                obj.transform.Find("Check").gameObject.SetActive(true);
                Bravivio.Utils.SetIsRandomBall(true);
                RandomBall();
            }
            else
            {
                obj.transform.Find("Check").gameObject.SetActive(false);
                Bravivio.Utils.SetIsRandomBall(false);
                
            }
        }
        else {
            if (!Bravivio.Utils.IsRandomBG())
            {
                obj.transform.Find("Check").gameObject.SetActive(true);
                Bravivio.Utils.SetIsRandomBG(true);
                RandomBg();
            }
            else
            {
                obj.transform.Find("Check").gameObject.SetActive(false);
                Bravivio.Utils.SetIsRandomBG(false);
            }
        }

    }

    public void RandomBall() {
        // With no unlocked items, Range(0, 0) returns 0 and that value is used as is, so ball 0 is
        // selected; otherwise a random unlocked item's ball index is used.
        int index = UnityEngine.Random.Range(0, unLockBallItems.Count);
        if (unLockBallItems.Count > 0)
        {
            index = unLockBallItems[index].ballIndex;
        }

        SelectBall(index);
    }

    public void RandomBg() {
        // Works like RandomBall for backgrounds: an empty list selects background 0.
        int index = UnityEngine.Random.Range(0, unLockBgItems.Count);
        if (unLockBgItems.Count > 0)
        {
            index = unLockBgItems[index].BgIndex;
        }

        SelectBg(index);
    }

    /// <summary>
    /// 关闭购买框
    /// </summary>
    public void CloseBuyFrame() {
        buyFrame.SetActive(false);
    }

    public void UpdateItemsState()
    {
        // Asks each ball item to refresh its own display.
        foreach (var item in items)
        {
            item.UpdateItemState();
        }
    }

    public void UpdateBgState()
    {
        foreach (var item in bgItems)
        {
            item.UpdateItemState();
        }

    }
}
