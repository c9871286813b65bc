/*
 * A single scene object reads per-platform ad identifiers from a JSON TextAsset in Awake. Start
 * then initialises the AnyThink SDK, registers interstitial and rewarded listeners and can preload
 * both ads. Callers check CanInsert or CanReward, or call ShowInsert or ShowReward with an
 * AdCallback. That callback is held in ad_call until a nested listener reports the outcome through
 * DoCallback, which invokes it and then clears it. Awake must fill the identifiers before Start
 * passes them to the SDK.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AnyThinkAds.Api;


public class AdsControl : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so the instance that woke last is the one reached here.
	/// </summary>
	public static AdsControl Instance;
	/// <summary>
	/// Expected to hold an object keyed "ios" or "adr", each with "adsid", "adskey", "insert" and
	/// "reward" entries.
	/// </summary>
	public TextAsset DataConfig;
	/// <summary>
	/// When true, Start requests an interstitial straight away so one may be ready before the first
	/// ShowInsert.
	/// </summary>
	public bool InsertLoad = true;
	public bool RewardLoad = true;

	/// <summary>
	/// These stay empty if Awake returns early, and empty values are then passed to the SDK calls.
	/// </summary>
	private string app_id = "";
    private string app_key = "";
    private string insert_id = "";
    private string reward_id = "";

	/// <summary>
	/// Only one pending callback exists. A later ShowInsert or ShowReward replaces it without
	/// invoking the earlier one.
	/// </summary>
	protected AdCallback ad_call;

	void Awake()
	{
		Instance = this;
		CopyControy.GetPowe();
		try
		{
			if(null == DataConfig)
			{
				Debug.LogError("Ads Config None");
				return;
			}
			// The cast yields null when the top-level JSON value is not an object, which the next
			// check reports.
			Hashtable table = JsonHelper.jsonDecode(DataConfig.text) as Hashtable;
			if(null == table)
			{
				Debug.LogError("Ads Config None");
				return;
			}
			string key = GetPlatKey();
			if(!table.ContainsKey(key))
			{
				Debug.LogError("Ads Config Key " + key);
				return;
			}
			// A missing entry makes ToString throw, and the catch below handles it. Fields
			// assigned before the throw keep their values. For example, with no "insert" entry,
			// app_id and app_key are set while insert_id and reward_id stay empty.
			Hashtable config = table[key] as Hashtable;
			app_id = config["adsid"].ToString();
			app_key = config["adskey"].ToString();
			insert_id = config["insert"].ToString();
			reward_id = config["reward"].ToString();
		}
		catch (System.Exception ex)
		{
			Debug.LogError("Ads Config Error " + ex.Message);
			Debug.LogError(ex.StackTrace);
		}
	}

	/// <summary>
	/// Returning false also starts a load, so a later call may find an ad ready.
	/// </summary>
	public bool CanInsert()
	{
		if(!isInsertReady())
		{
			loadInsertAd();
			return false;
		}
		return true;
	}

	public bool CanReward()
	{
		if(!isRewardReady())
		{
			loadRewardAd();
			return false;
		}
		return true;
	}

	public bool ShowInsert(AdCallback call)
	{
		// Listener events later hand ad_call the result; with no ad ready it hears None at once.
		ad_call = call;
		if(isInsertReady())
		{
			showInsertAd();
			return true;
		}
		else
		{
			loadInsertAd();
			DoCallback(AdvertCode.None);
			return false;
		}
	}

	public bool ShowReward(AdCallback call)
	{
		// With no ad ready, the caller hears None synchronously and is then released, because
		// DoCallback clears ad_call.
		ad_call = call;
		if(isRewardReady())
		{
			showRewardAd();
			return true;
		}
		loadRewardAd();
		DoCallback(AdvertCode.None);
		return false;
	}

	// Use this for initialization
	void Start()
	{

		// The SDK is initialised before listeners are attached and loads are requested, using the
		// identifiers Awake read.
		ATSDKAPI.setLogDebug(true);
		ATSDKAPI.getUserLocation(new UserLocationListener());
		ATSDKAPI.initSDK(app_id,app_key);
		ATInterstitialAd.Instance.setListener(new InsertAdListener(this));
		ATRewardedVideo.Instance.setListener(new RewardAdListener(this));
		if(InsertLoad)
		{
			loadInsertAd();
		}
		if(RewardLoad)
		{
			loadRewardAd();
		}
	}

	private string GetPlatKey()
	{
		// Every platform other than iPhone, the editor included, uses the "adr" entry.
		if(RuntimePlatform.IPhonePlayer == Application.platform)
		{
			return "ios";
		}else
		{
			return "adr";
		}
	}

	private bool isInsertReady()
	{
		return ATInterstitialAd.Instance.hasInterstitialAdReady(insert_id);
	}

	private bool isRewardReady()
	{
		return ATRewardedVideo.Instance.hasAdReady(reward_id); 
	}

	private void loadInsertAd()
	{
		ATInterstitialAd.Instance.loadInterstitialAd(insert_id, null);
	}

	private void loadRewardAd()
	{
		// Sends the device identifier and a fixed extra string with each rewarded load request.
		Dictionary<string, string> serverExtra = new Dictionary<string, string>();
        serverExtra.Add("UserId", SystemInfo.deviceUniqueIdentifier);
        serverExtra.Add("UserExtraData", "test_user_extra_data");
		ATRewardedVideo.Instance.loadVideoAd(reward_id, serverExtra);
	}

	private void showInsertAd()
	{
		ATInterstitialAd.Instance.showInterstitialAd(insert_id);
	}

	private void showRewardAd()
	{
		ATRewardedVideo.Instance.showAd(reward_id);
	}

	/// <summary>
	/// Clearing after the invoke makes later outcomes for the same ad reach nobody. For example,
	/// onReward delivers Reward, and the close that follows finds ad_call null.
	/// </summary>
	protected virtual void DoCallback(AdvertCode code)
	{
		if(ad_call != null)
		{
			ad_call.Invoke(code);
		}
		ad_call = null;
	}

	private class InsertAdListener : ATInterstitialAdListener
	{
		private AdsControl handler;
		public InsertAdListener(AdsControl handler)
		{
			this.handler = handler;
		}
		public void onInterstitialAdLoad(string placementId)
		{
			Debug.Log("TopOn onInterstitialAdLoad :" + placementId);
		}
	
		public void onInterstitialAdLoadFail(string placementId,string code,string message)
		{
			Debug.Log("TopOn onInterstitialAdLoadFail :" + placementId+"--code:"+code+"--msg:"+message);
		}
	
		public void onInterstitialAdClick(string placementId,ATCallbackInfo callbackInfo)
		{
			Debug.Log("TopOn onInterstitialAdClick :" + placementId);
		}
		public void onInterstitialAdClose(string placementId,ATCallbackInfo callbackInfo)
		{
			Debug.Log("TopOn onInterstitialAdClose :" + placementId);
			// Reports the result first, then requests a fresh interstitial for the next show.
			handler.DoCallback(AdvertCode.Insert);
			handler.loadInsertAd();
		}
	
		public void onInterstitialAdStartPlayingVideo(string placementId,ATCallbackInfo callbackInfo)
		{
			Debug.Log("TopOn onInterstitialAdStartPlayingVideo :" + placementId);
		}
	
		public void onInterstitialAdEndPlayingVideo(string placementId,ATCallbackInfo callbackInfo)
		{
			Debug.Log("TopOn onInterstitialAdEndPlayingVideo :" + placementId);
		}
	
		public void onInterstitialAdFailedToPlayVideo(string placementId,string code,string message)
		{
			Debug.Log("TopOn onInterstitialAdFailedToPlayVideo :" + placementId+"--code:"+code+"--msg:"+message);
		}
		public void onInterstitialAdShow(string placementId,ATCallbackInfo callbackInfo)
		{
			Debug.Log("TopOn onInterstitialAdShow :" + placementId);
		}

		public void onInterstitialAdFailedToShow(string placementId)
		{
			Debug.Log("TopOn onInterstitialAdFailedToShow :" + placementId);
			// Reports Error without requesting a new load.
			handler.DoCallback(AdvertCode.Error);
		}
	}

    private class RewardAdListener : ATRewardedVideoListener
	{
		private AdsControl handler;
		public RewardAdListener(AdsControl handler)
		{
			this.handler = handler;
		}
		public void onRewardedVideoAdLoaded(string placementId)
		{
			Debug.Log("TopOn onRewardedVideoAdLoaded------");
		}
	
		public void onRewardedVideoAdLoadFail(string placementId,string code,string message)
		{
			Debug.Log("TopOn onRewardedVideoAdLoadFail------:code"+code+"--message:"+message);
		}
	
		public void onRewardedVideoAdPlayStart(string placementId,ATCallbackInfo callbackInfo)
		{
			Debug.Log("TopOn onRewardedVideoAdPlayStart------");
		}
	
		public void onRewardedVideoAdPlayEnd(string placementId,ATCallbackInfo callbackInfo)
		{
			Debug.Log("TopOn onRewardedVideoAdPlayEnd------");
		}
	
		public void onRewardedVideoAdPlayFail(string placementId,string code,string message)
		{
			Debug.Log("TopOn onRewardedVideoAdPlayFail------code:"+code+"---message:"+message);
			handler.DoCallback(AdvertCode.Error);
		}
	
		public void onRewardedVideoAdPlayClosed(string placementId,bool isReward,ATCallbackInfo callbackInfo)
		{
			Debug.Log("TopOn onRewardedVideoAdPlayClosed------isReward:"+isReward.ToString());
			// A close without a prior onReward gives the caller None; after onReward this call
			// reaches no callback.
			handler.DoCallback(AdvertCode.None);
			handler.loadRewardAd();
		}
	
		public void onRewardedVideoAdPlayClicked(string placementId,ATCallbackInfo callbackInfo)
		{
			Debug.Log("TopOn onRewardVideoAdPlayClicked------");
		}
	
		public void onReward(string placementId,ATCallbackInfo callbackInfo)
		{
			Debug.Log("TopOn onReward------");
			handler.DoCallback(AdvertCode.Reward);
		}
	}

	private class UserLocationListener : ATGetUserLocationListener
	{
		public void didGetUserLocation(int location)
		{
			Debug.Log("UserLocationListener didGetUserLocation(): " + location);
			// The consent prompt appears only for EU users whose GDPR level is still unknown.
			if (location == ATSDKAPI.kATUserLocationInEU && ATSDKAPI.getGDPRLevel() == ATSDKAPI.UNKNOWN)
			{
				ATSDKAPI.showGDPRAuth();
			}
		}
	}
}
