/*
 * Wraps a ChannelClient for purchases and ChannelAdsClient objects for ads behind one persistent
 * Unity component. Awake makes the first instance the static singleton and keeps it across scene
 * loads. It then creates the store client, attaches the purchase handlers and asks the client to
 * check pending payments. New purchases and resumed purchases both arrive as numeric id strings,
 * which are mapped to SKU names and handed to the GGEventManager object's
 * Component_SurvivesBetweenScenes. Each ad request method creates a fresh ad client, wires its
 * events and re-requests itself on a timer. Reward video outcomes reach callers through a pair of
 * one-shot callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using YCoolSDK.ChannelSDK.Common;
using YCoolSDK.ChannelAds.Common;
using System;

public class YcoolSDKManager : MonoBehaviour
{

    /// <summary>
    /// Set by the first instance to run Awake. Later instances leave it pointing at that first one,
    /// so other code should go through instance.
    /// </summary>
    public static YcoolSDKManager instance;
    private float runTime = 0f;
    private bool is5Min;
    private bool is10Min;
    private bool is20Min;
    private bool is30Min;
    private bool is60Min;

    /// <summary>
    /// Each of these is replaced by a new ChannelAdsClient every time its request method runs, so
    /// it always refers to the latest request.
    /// </summary>
    ChannelAdsClient banner;
    ChannelAdsClient fullVideo;
    ChannelAdsClient interstitial;
    ChannelAdsClient rewardVideo;
    public ChannelClient channelClient;

    /// <summary>
    /// Set together by WatchRewardVideo and both cleared by RewardVideoCallback after a single
    /// outcome.
    /// </summary>
    public Action rewardVideoWatchSuccessCallback;
    public Action rewardVideoFailLoadCallback;
    public Action paySuccessCallback;

    void Awake(){
        Debug.Log("YcoolSDKManager init");
        InitYcoolSDK();
    }
    private void InitYcoolSDK(){
        // A second instance returns here before creating a ChannelClient, so only the singleton
        // can use the channelClient-based methods.
        if(instance != null)
            return;
        
        instance = this;
        // Keeps the GameObject alive across scene loads, so the singleton and its handlers persist
        // for the whole run.
        GameObject.DontDestroyOnLoad(this);

		// Turns off Unity Debug output from here on. The Debug.Log in Awake runs before this line,
		// but Debug.Log calls made afterwards print nothing.
		Debug.logger.logEnabled = false;
		// 初始化SDK客户端
		channelClient = new ChannelClient();

        channelClient.InitStoreClient();

        // 挂载支付回调事件，用以获取支付信息
        channelClient.OnInitializeFailed += (sender, args) =>
        {
            YCoolSDK.Channel.YcoolUtils.Log("初始化支付SDK失败：" + args.Message);
        };
        // The success message carries the numeric product id string that PaySuccess maps to an
        // item.
        channelClient.OnPurchaseSuccess += (sender, args) =>
        {
            YCoolSDK.Channel.YcoolUtils.Log("购买商品成功：" + args.Message);
            PaySuccess(args.Message);
        };
        channelClient.OnPurchaseFailed += (sender, args) =>
        {
            YCoolSDK.Channel.YcoolUtils.Log("购买商品失败：" + args.Message);
        };
        channelClient.OnResumePurchase += (sender, args) =>
        {
            YCoolSDK.Channel.YcoolUtils.Log("检查漏单ID：" + args.Message);
            // Resumed purchases go through CheckPaySuccess, which grants exactly the same items as
            // a live purchase.
            CheckPaySuccess(args.Message);
        };

        // Runs only after every handler above is attached, so any event the check raises reaches
        // them.
        CheckPay();
    }

	public void CheckPay(){
		channelClient.CheckPay();
    }

	public void Pay(string productID)
	{
    }
	
	//支付成功
    private void PaySuccess(string productID){
        // Maps numeric id strings to SKU names. For example, "11" grants "large2x" and then calls
        // SetBuySuccess("68"). Ids 14 to 19, ids above 28 and any other string match no branch and
        // grant nothing.
        if(productID == "0") {

            ProcessResult("starter_pack");
        }
        else if(productID == "1") {

            ProcessResult("premium_land_2a");
        }
        else if(productID == "2") {

            ProcessResult("premium_land");
        }
        else if(productID == "3") {

            ProcessResult("dailypass1");
            // Only ids 3, 5, 9, 11 and 13 also call SetBuySuccess, each with its own string passed
            // as written.
            SetBuySuccess("Thirty");
        }
        else if(productID == "4") {

            ProcessResult("medium");
        }
        else if(productID == "5") {

            ProcessResult("medium2x");
            SetBuySuccess("30");
        }
        else if(productID == "6") {

            ProcessResult("tiny");
        }
        else if(productID == "7") {

            ProcessResult("tiny2x");
        }
        else if(productID == "8") {

            ProcessResult("small");
        }
        else if(productID == "9") {

            ProcessResult("small2x");
            SetBuySuccess("20");
        }
        else if(productID == "10") {

            ProcessResult("large");
        }
        else if(productID == "11") {

            ProcessResult("large2x");
            SetBuySuccess("68");
        }
        else if(productID == "12") {

            ProcessResult("verylarge");
        }
        else if(productID == "13") {

            ProcessResult("verylarge2x");
            SetBuySuccess("128");
        }
        else if(productID == "20") {
            ProcessResult("timedbundlechest_1");
        }
        else if(productID == "21") {
            ProcessResult("timedbundlechest_2");
        }
        else if(productID == "22") {
            ProcessResult("timedbundlechest_3");
        }
        else if(productID == "23") {
            ProcessResult("timedbundlechest_4");
        }
        else if(productID == "24") {
            ProcessResult("timedbundlechest_5");
        }
        else if(productID == "25") {
            ProcessResult("timedbundlechest_6");
        }
        else if(productID == "26") {
            ProcessResult("timedbundlechest_7");
        }
        else if(productID == "27") {
            
           ProcessResult("timedbundlechest_8");
        }
        else if(productID == "28") {
            
            ProcessResult("timedbundlechest_9");
        }
    }

    //支付失败漏单
    private void CheckPaySuccess(string productID){
        // Mirrors PaySuccess branch for branch. Both must be changed together, or a resumed order
        // would grant something different from a live one.
        if(productID == "0") {

            ProcessResult("starter_pack");
        }
        else if(productID == "1") {

            ProcessResult("premium_land_2a");
        }
        else if(productID == "2") {

            ProcessResult("premium_land");
        }
        else if(productID == "3") {

            ProcessResult("dailypass1");
            SetBuySuccess("Thirty");
        }
        else if(productID == "4") {

            ProcessResult("medium");
        }
        else if(productID == "5") {

            ProcessResult("medium2x");
            SetBuySuccess("30");
        }
        else if(productID == "6") {

            ProcessResult("tiny");
        }
        else if(productID == "7") {

            ProcessResult("tiny2x");
        }
        else if(productID == "8") {

            ProcessResult("small");
        }
        else if(productID == "9") {

            ProcessResult("small2x");
            SetBuySuccess("20");
        }
        else if(productID == "10") {

            ProcessResult("large");
        }
        else if(productID == "11") {

            ProcessResult("large2x");
            SetBuySuccess("68");
        }
        else if(productID == "12") {

            ProcessResult("verylarge");
        }
        else if(productID == "13") {

            ProcessResult("verylarge2x");
            SetBuySuccess("128");
        }
        else if(productID == "20") {
            ProcessResult("timedbundlechest_1");
        }
        else if(productID == "21") {
            ProcessResult("timedbundlechest_2");
        }
        else if(productID == "22") {
            ProcessResult("timedbundlechest_3");
        }
        else if(productID == "23") {
            ProcessResult("timedbundlechest_4");
        }
        else if(productID == "24") {
            ProcessResult("timedbundlechest_5");
        }
        else if(productID == "25") {
            ProcessResult("timedbundlechest_6");
        }
        else if(productID == "26") {
            ProcessResult("timedbundlechest_7");
        }
        else if(productID == "27") {
            
           ProcessResult("timedbundlechest_8");
        }
        else if(productID == "28") {
            
            ProcessResult("timedbundlechest_9");
        }
    }

    public void OnExit()
    {
		channelClient.OnExit();
    }

    /// <summary>
    /// Returns nothing. The outcome arrives later through the OnPurchaseSuccess or OnPurchaseFailed
    /// handlers attached in InitYcoolSDK.
    /// </summary>
    public void Pay(string id, string name, string des, string price)
    {
        channelClient.InitiatePurchase(new ProductInfo(id, name, des, price));
    }


    //检查流量激励视频广告是否加载
    public bool IsLoadReviveRewardVideo(){
        if(rewardVideo.IsLoaded()){
            rewardVideo.LoadChannelAds();
        }
        return rewardVideo.IsLoaded();
    }

    //展示提示
    public void ShowTips(string msg){
        channelClient.ShowTips(msg);
    }

	//展示提示
    public void ShowMsg(string msg){
        channelClient.ShowMsg(msg);
    }

    // 请求插播广告
    private void RequestBanner(){
        PostEvent("插播广告","请求");
        TrackEvent("Banner","request");
        // Captured by the handlers below, so every log line names this node.
        var nodeIndex = "1";
        // 创建广告节点对象
        banner = new ChannelAdsClient();
        banner.OnAdLoaded += (sender, args) =>
        {
            YCoolSDK.Channel.YcoolUtils.Log("加载广告成功:" + nodeIndex);
            PostEvent("插播广告","拉取成功");
            TrackEvent("Banner","load_success");
        };
        banner.OnAdFailedToLoad += (sender, args) =>
        {
            YCoolSDK.Channel.YcoolUtils.Log("加载节点广告失败:" + nodeIndex + " error:" + args.Message);
            PostEvent("插播广告","拉取失败");
            TrackEvent("Banner","load_fail");
            // Invoke looks the method up by name at run time, so renaming RequestBanner silently
            // stops the retry. Failure and close both schedule a new request 60 seconds later.
            Invoke("RequestBanner",60f);
        };
        banner.OnAdOpening += (sender, args) =>
        {
            YCoolSDK.Channel.YcoolUtils.Log("显示节点广告:" + nodeIndex);
            PostEvent("插播广告","展示");
            TrackEvent("Banner","open");
        };
        banner.OnAdClosed += (sender, args) =>
        {
            YCoolSDK.Channel.YcoolUtils.Log("关闭节点广告:" + nodeIndex);
            Invoke("RequestBanner",60f);
        };
        // Called after all handlers are attached, so events raised while the node is created are
        // not missed.
        banner.CreateChannelAds(nodeIndex);
    }

    // 请求全屏视频广告
    private void RequestFullVideo(){
        PostEvent("视频广告","请求");
        TrackEvent("FullVideo","request");

         // 创建广告节点对象
        fullVideo = new ChannelAdsClient();
        fullVideo.OnAdLoaded += (sender, args) =>
        {
            YCoolSDK.Channel.YcoolUtils.Log("加载节点广告成功:" + args.Message);
            PostEvent("视频广告","拉取成功");
            TrackEvent("FullVideo","load_success");
        };
        fullVideo.OnAdFailedToLoad += (sender, args) =>
        {
            YCoolSDK.Channel.YcoolUtils.Log("加载节点广告失败:" + args.Message + " error:" + args.Message);
            PostEvent("视频广告","拉取失败");
            TrackEvent("FullVideo","load_fail");
            // The full-screen video waits 10 seconds before re-requesting, after both failure and
            // close.
            Invoke("RequestFullVideo",10f);
        };
        fullVideo.OnAdOpening += (sender, args) =>
        {
            YCoolSDK.Channel.YcoolUtils.Log("显示节点广告:" + args.Message);
            PostEvent("视频广告","展示");
            TrackEvent("FullVideo","open");
        };
        fullVideo.OnAdClosed += (sender, args) =>
        {

            YCoolSDK.Channel.YcoolUtils.Log("关闭广告节点:" + args.Message);
            Invoke("RequestFullVideo",10f);

        };
        fullVideo.CreateChannelAds("9");
    }

    // 请求插屏广告
    private void RequestLevelWinInterstital(){
        PostEvent("插屏广告","请求");
        TrackEvent("Interstital","request");
        var nodeIndex = "2";
        // 创建广告节点对象
        interstitial = new ChannelAdsClient();
        interstitial.OnAdLoaded += (sender, args) =>
        {
            YCoolSDK.Channel.YcoolUtils.Log("加载节点广告成功:" + nodeIndex);
            PostEvent("插屏广告","拉取成功");
            TrackEvent("Interstital","load_success");
        };
        interstitial.OnAdFailedToLoad += (sender, args) =>
        {
            YCoolSDK.Channel.YcoolUtils.Log("加载节点广告失败:" + nodeIndex + " error:" + args.Message);
            PostEvent("插屏广告","拉取失败");
            TrackEvent("Interstital","load_fail");
            // The interstitial retries 10 seconds after a load failure but only 3 seconds after
            // being closed.
            Invoke("RequestLevelWinInterstital",10f);
        };
        interstitial.OnAdOpening += (sender, args) =>
        {
            YCoolSDK.Channel.YcoolUtils.Log("显示节点广告:" + nodeIndex);
            PostEvent("插屏广告","展示");
            TrackEvent("Interstital","open");
        };
        interstitial.OnAdClosed += (sender, args) =>
        {
            YCoolSDK.Channel.YcoolUtils.Log("关闭广告节点:" + nodeIndex);
            Invoke("RequestLevelWinInterstital",3f);
        };
        interstitial.CreateChannelAds(nodeIndex);
    }

    // 请求金币免费激励视频
    private void RequestFreeCoinRewardVideo(){
        PostEvent("激励视频","请求");
        TrackEvent("RewardVideo","request");

        // 创建广告节点对象
        rewardVideo = new ChannelAdsClient();
        // 监听广告加载回调
        rewardVideo.OnAdLoaded += (sender, args) =>
        {
            YCoolSDK.Channel.YcoolUtils.Log("加载节点广告成功:" + args.Message);
            PostEvent("激励视频","拉取成功");
            TrackEvent("RewardVideo","load_success");
        };
        // 监听广告加载失败回调
        rewardVideo.OnAdFailedToLoad += (sender, args) =>
        {
            YCoolSDK.Channel.YcoolUtils.Log("加载节点广告失败:" + args.Message);
            PostEvent("激励视频","拉取失败");
            TrackEvent("RewardVideo","load_fail");
            // A load failure does two things: it schedules a new request and reports failure to
            // whichever caller is waiting.
            Invoke("RequestFreeCoinRewardVideo",10f);
            RewardVideoCallback(false);
        };
        // 监听广告展示回调
        rewardVideo.OnAdOpening += (sender, args) =>
        {
            YCoolSDK.Channel.YcoolUtils.Log("显示节点广告:" + args.Message);
            PostEvent("激励视频","展示");
            TrackEvent("RewardVideo","open");
        };
        // 监听广告关闭广告回调
        rewardVideo.OnAdClosed += (sender, args) =>
        {
            YCoolSDK.Channel.YcoolUtils.Log("关闭广告节点:" + args.Message);
            Invoke("RequestFreeCoinRewardVideo",3f);
        };
        // 监听广告观看完毕回调
        rewardVideo.OnAdRewarded += (sender, args) =>
        {
            YCoolSDK.Channel.YcoolUtils.Log("给奖励:" + args.Message);
            // The reward event is the only path that reports success to the waiting caller.
            RewardVideoCallback(true);
        };

        // 调用创建节点方法，初始化广告节点
        rewardVideo.CreateChannelAds("3");
    }

    /// <summary>
    /// Both callbacks are nulled after any outcome, so a pair set by WatchRewardVideo fires at most
    /// once. Later ad events with no pair stored do nothing.
    /// </summary>
    private void RewardVideoCallback(bool isSuccess){
        if(isSuccess && rewardVideoWatchSuccessCallback != null){
            rewardVideoWatchSuccessCallback.Invoke();
        }
        else if(rewardVideoFailLoadCallback != null){
            rewardVideoFailLoadCallback.Invoke();
        }
        rewardVideoFailLoadCallback = null;
        rewardVideoWatchSuccessCallback = null;

    }


    //当前头条注册接口
    public void SetToutiaoRegister(){
        channelClient.SetToutiaoRegister();

    }

    public void TrackEvent(string event_name, string event_type){
    }

    public void PostEvent(string event_name, string event_type){
    }

    public void WatchFullVideo(int nodeIndex){
    }

    public void ShowBanner()
    {
    }

    public void DestroyBanner()
    {
    }

    public void WatchRewardVideo(System.Action onSuccess, System.Action onFail, int nodeIndex)
    {
        // Overwrites any pair still pending from an earlier call, so the earlier callbacks never
        // run.
        rewardVideoWatchSuccessCallback = onSuccess;
        rewardVideoFailLoadCallback = onFail;
        ShowRewardVideo(nodeIndex);
    }

    private void ShowRewardVideo(int nodeIndex)
    {
        Debug.Log("播放激励广告:"+nodeIndex);
    }
    /// <summary>
    /// Must be started with StartCoroutine. It waits 0.1 seconds and then shows the interstitial
    /// held in the field at that moment.
    /// </summary>
    private IEnumerator DelayShowDoubleInterstitial(){
        yield return new WaitForSeconds(0.1f);
        PostEvent("插播广告","请求");
        TrackEvent("Banner","request");
        interstitial.ShowChannelAds();
    }
       

    void Update(){
    }

    public void ProcessResult(string productID){
		// GameObject.Find searches active objects by name on every call. GGEventManager must be
		// active and carry Component_SurvivesBetweenScenes, otherwise this line throws.
		GameObject.Find("GGEventManager").GetComponent<Component_SurvivesBetweenScenes>().PurchaseSuccess(productID);
    }

    public void CheckVersionUpdate()
    {
		channelClient.CheckVersionUpdate();
	}

    public void IntentToActivity(){
        // These methods forward straight to channelClient, which exists only on the instance that
        // completed InitYcoolSDK.
        channelClient.IntentToActivity();
    }

    public void IntentToActivityOnce(){
        channelClient.IntentToActivityOnce();
    }
    public void IntentToActivityWorld(){
        channelClient.IntentToActivityWorld();
    }
	
	public void IntentToGiftActivity()
	{
		channelClient.IntentToGiftActivity();
	}
	

	private void SetBuySuccess(string productid)
	{
		// Forwards the given string through channelClient.Call under the method name
		// "setBuySuccess".
		channelClient.Call("setBuySuccess", productid);
    }
}
