using UnityEngine;
using ChartboostSDK;

//https://answers.chartboost.com/knowledgebase/articles/103337

public class ChartboostManager : MonoBehaviour {

	public GameObject[] EventHandlers;
	public BRASARIA.CustomConfig CConfig;
	public string ChartboostIdAndroid;
	public string ChartboostSignatureAndroid;
	public string ChartboostIdIOS;
	public string ChartboostSignatureIOS;

	// Use this for initialization
	void Start () {
		bool ios = Application.platform == RuntimePlatform.IPhonePlayer;
		if(CConfig != null) {
			//use custom config
			Chartboost.CreateWithAppId(ios ? CConfig.ChartboostIdIOS : CConfig.ChartboostIdAndroid, ios ? CConfig.ChartboostSignatureIOS : CConfig.ChartboostSignatureAndroid);
		}
		else {
			Chartboost.CreateWithAppId(ios ? ChartboostIdIOS : ChartboostIdAndroid, ios ? ChartboostSignatureIOS : ChartboostSignatureAndroid);
		}
		Chartboost.setAutoCacheAds(true);
		InvokeRepeating("AutoCache", 1.0f,60.0f); //cache every 60 sec
		Debug.Log("CB: Is Initialized "+Chartboost.isInitialized());
	}
	
	void AutoCache() {
		Debug.Log("CB: AutoCache");
		if(!Chartboost.hasMoreApps(CBLocation.Default)) {
			Chartboost.cacheMoreApps(CBLocation.Default);
		}
		if(!Chartboost.hasRewardedVideo(CBLocation.Default)) {
			Chartboost.cacheRewardedVideo(CBLocation.Default);
		}
	}

	public bool HasMoreApps {
		get {
			return Chartboost.hasMoreApps(CBLocation.Default); //perhaps for promotion
		}
	}

	public bool HasRewardedVideo {
		get {
			return Chartboost.hasRewardedVideo(CBLocation.Default);
		}
	}

	public bool ShowInterstitial() {
		if(Chartboost.isInitialized()) {
			Chartboost.showInterstitial(CBLocation.Default);
			return true;
		}
		else {
			return false;
		}
	}

	public bool ShowRewardedVideo() {
		if(Chartboost.isInitialized()) {
			Chartboost.showRewardedVideo(CBLocation.Default);
			return true;
		}
		else {
			return false;
		}
	}

	public void CBDidFailToLoadInterstitial() {
		foreach(GameObject g in EventHandlers)
			g.SendMessage("CBDidFailToLoadInterstitial", SendMessageOptions.DontRequireReceiver);
	}
	public void CBDidCloseInterstitial() {
		foreach(GameObject g in EventHandlers)
			g.SendMessage("CBDidCloseInterstitial", SendMessageOptions.DontRequireReceiver);
	}
	public void CBDidInitialize() {
		foreach(GameObject g in EventHandlers)
			g.SendMessage("CBDidInitialize", SendMessageOptions.DontRequireReceiver);
	}
	public void CBDidCacheMoreApps() {
		foreach(GameObject g in EventHandlers)
			g.SendMessage("CBDidCacheMoreApps", SendMessageOptions.DontRequireReceiver);
	}
	public void CBDidCacheRewardedVideo() {
		foreach(GameObject g in EventHandlers)
			g.SendMessage("CBDidCacheRewardedVideo", SendMessageOptions.DontRequireReceiver);
	}
	public void CBDidCompleteRewardedVideo(int reward) {
		foreach(GameObject g in EventHandlers)
			g.SendMessage("CBDidCompleteRewardedVideo", reward, SendMessageOptions.DontRequireReceiver);
	}

	void OnEnable() {
		SetupDelegates();
	}

	void OnDisable() {
		// Remove event handlers
		Chartboost.didInitialize -= didInitialize;
		Chartboost.didFailToLoadInterstitial -= didFailToLoadInterstitial;
		Chartboost.didDismissInterstitial -= didDismissInterstitial;
		Chartboost.didCloseInterstitial -= didCloseInterstitial;
		Chartboost.didClickInterstitial -= didClickInterstitial;
		Chartboost.didCacheInterstitial -= didCacheInterstitial;
		Chartboost.shouldDisplayInterstitial -= shouldDisplayInterstitial;
		Chartboost.didDisplayInterstitial -= didDisplayInterstitial;
		Chartboost.didFailToLoadMoreApps -= didFailToLoadMoreApps;
		Chartboost.didDismissMoreApps -= didDismissMoreApps;
		Chartboost.didCloseMoreApps -= didCloseMoreApps;
		Chartboost.didClickMoreApps -= didClickMoreApps;
		Chartboost.didCacheMoreApps -= didCacheMoreApps;
		Chartboost.shouldDisplayMoreApps -= shouldDisplayMoreApps;
		Chartboost.didDisplayMoreApps -= didDisplayMoreApps;
		Chartboost.didFailToRecordClick -= didFailToRecordClick;
		Chartboost.didFailToLoadRewardedVideo -= didFailToLoadRewardedVideo;
		Chartboost.didDismissRewardedVideo -= didDismissRewardedVideo;
		Chartboost.didCloseRewardedVideo -= didCloseRewardedVideo;
		Chartboost.didClickRewardedVideo -= didClickRewardedVideo;
		Chartboost.didCacheRewardedVideo -= didCacheRewardedVideo;
		Chartboost.shouldDisplayRewardedVideo -= shouldDisplayRewardedVideo;
		Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
		Chartboost.didDisplayRewardedVideo -= didDisplayRewardedVideo;
		Chartboost.didCacheInPlay -= didCacheInPlay;
		Chartboost.didFailToLoadInPlay -= didFailToLoadInPlay;
		Chartboost.didPauseClickForConfirmation -= didPauseClickForConfirmation;
		Chartboost.willDisplayVideo -= willDisplayVideo;
	}
	
	void SetupDelegates() {
		Debug.Log("CB: SetupDelegates");
		// Set up all event handlers
		Chartboost.didInitialize += didInitialize;
		Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
		Chartboost.didDismissInterstitial += didDismissInterstitial;
		Chartboost.didCloseInterstitial += didCloseInterstitial;
		Chartboost.didClickInterstitial += didClickInterstitial;
		Chartboost.didCacheInterstitial += didCacheInterstitial;
		Chartboost.shouldDisplayInterstitial += shouldDisplayInterstitial;
		Chartboost.didDisplayInterstitial += didDisplayInterstitial;
		Chartboost.didFailToLoadMoreApps += didFailToLoadMoreApps;
		Chartboost.didDismissMoreApps += didDismissMoreApps;
		Chartboost.didCloseMoreApps += didCloseMoreApps;
		Chartboost.didClickMoreApps += didClickMoreApps;
		Chartboost.didCacheMoreApps += didCacheMoreApps;
		Chartboost.shouldDisplayMoreApps += shouldDisplayMoreApps;
		Chartboost.didDisplayMoreApps += didDisplayMoreApps;
		Chartboost.didFailToRecordClick += didFailToRecordClick;
		Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
		Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
		Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
		Chartboost.didClickRewardedVideo += didClickRewardedVideo;
		Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
		Chartboost.shouldDisplayRewardedVideo += shouldDisplayRewardedVideo;
		Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
		Chartboost.didDisplayRewardedVideo += didDisplayRewardedVideo;
		Chartboost.didCacheInPlay += didCacheInPlay;
		Chartboost.didFailToLoadInPlay += didFailToLoadInPlay;
		Chartboost.didPauseClickForConfirmation += didPauseClickForConfirmation;
		Chartboost.willDisplayVideo += willDisplayVideo;
	}
	
	/*
	 * Called when the Chartboost SDK is finished initializing.
	 */
	void didInitialize(bool status) {
		Debug.Log(string.Format("CB: didInitialize: {0}", status));
		CBDidInitialize();
	}
	
	/*
	 * Called before a video is displayed.
	 * Implementing this method is optional.
	 */
	void willDisplayVideo(CBLocation location) {
		Debug.Log("CB: willDisplayVideo: " + location);
	}
	
	/*
	 * Called after a Chartboost loads the given url in a web browser but failed to verify the click with our server.
	 * Implementing this method is optional.
	 */
	void didFailToRecordClick(CBLocation location, CBClickError error) {
		Debug.Log(string.Format("CB: didFailToRecordClick: {0} at location: {1}", error, location));
	}
	
	/*
	 * Called after an interstitial has attempted to load from the Chartboost API servers but failed.
	 * Implementing this method is optional.
	 */
	void didFailToLoadInterstitial(CBLocation location, CBImpressionError error) {
		Debug.Log(string.Format("CB: didFailToLoadInterstitial: {0} at location {1}", error, location));
		CBDidFailToLoadInterstitial();
	}
	
	/*
	 * Called after an interstitial has been dismissed.
	 * Implementing this method is optional.
	 */
	void didDismissInterstitial(CBLocation location) {
		Debug.Log("CB: didDismissInterstitial: " + location);
	}
	
	/*
	 * Called after an interstitial has been closed.
	 * Implementing this method is optional.
	 */
	void didCloseInterstitial(CBLocation location) {
		Debug.Log("CB: didCloseInterstitial: " + location);
		CBDidCloseInterstitial();
	}
	
	/*
	 * Called after an interstitial has been clicked.
	 * Implementing this method is optional.
	 */
	void didClickInterstitial(CBLocation location) {
		Debug.Log("CB: didClickInterstitial: " + location);
	}
	
	/*
	 * Called after an interstitial has been loaded from the Chartboost API
	 * servers and cached locally.
	 * Implementing this method is optional.
	 */
	void didCacheInterstitial(CBLocation location) {
		Debug.Log("CB: didCacheInterstitial: " + location);
	}
	
	/*
	 * Called before an interstitial will be displayed on the screen.
	 * Return false to prevent the interstitial from displaying.
	 * Implementing this method is optional.
	 */
	bool shouldDisplayInterstitial(CBLocation location) {
		Debug.Log("CB: shouldDisplayInterstitial: " + location);
		return true;
	}
	
	/*
	 * Called after an interstitial has been displayed on the screen.
	 * Implementing this method is optional.
	 */
	void didDisplayInterstitial(CBLocation location) {
		Debug.Log("CB: didDisplayInterstitial: " + location);
	}

	/*
	 * Called after a More Apps page has attempted to load from the Chartboost API servers but failed.
	 * Implementing this method is optional.
	 */
	void didFailToLoadMoreApps(CBLocation location, CBImpressionError error) {
		Debug.Log(string.Format("CB: didFailToLoadMoreApps: {0} at location: {1}", error, location));
	}
	
	/*
	 * Called after a More Apps page has been dismissed.
	 * Implementing this method is optional.
	 */
	void didDismissMoreApps(CBLocation location) {
		Debug.Log(string.Format("CB: didDismissMoreApps at location: {0}", location));
	}
	
	/*
	 * Called after a More Apps page has been closed.
	 * Implementing this method is optional.
	 */
	void didCloseMoreApps(CBLocation location) {
		Debug.Log(string.Format("CB: didCloseMoreApps at location: {0}", location));
	}
	
	/*
	 * Called after a More Apps page has been clicked.
	 * Implementing this method is optional.
	 */
	void didClickMoreApps(CBLocation location) {
		Debug.Log(string.Format("CB: didClickMoreApps at location: {0}", location));
	}
	
	/*
	 * Called after a More Apps page has been loaded from the Chartboost API
	 * servers and cached locally.
	 * Implementing this method is optional.
	 */
	void didCacheMoreApps(CBLocation location) {
		Debug.Log(string.Format("CB: didCacheMoreApps at location: {0}", location));
		CBDidCacheMoreApps();
	}
	
	/*
	 * Called before a More Apps page will be displayed on the screen.
	 * Return false to prevent the More Apps page from displaying.
	 * Implementing this method is optional.
	 */
	bool shouldDisplayMoreApps(CBLocation location) {
		Debug.Log(string.Format("CB: shouldDisplayMoreApps at location: {0}", location));
		return true;
	}
	
	/*
	 * Called after a More Apps page has been displayed on the screen.
	 * Implementing this method is optional.
	 */
	void didDisplayMoreApps(CBLocation location) {
		Debug.Log("CB: didDisplayMoreApps: " + location);
	}

	/*
	 * Called after a Chartboost loads the given url in a web browser but failed to verify the click with our server.
	 * Implementing this method is optional.
	 */
	void didFailToRecordClick(CBLocation location, CBImpressionError error) {
		Debug.Log(string.Format("CB: didFailToRecordClick: {0} at location: {1}", error, location));
	}
	
	/*
	 * Called after a rewarded video has attempted to load from the Chartboost API servers but failed.
	 * Implementing this method is optional.
	 */
	void didFailToLoadRewardedVideo(CBLocation location, CBImpressionError error) {
		Debug.Log(string.Format("CB: didFailToLoadRewardedVideo: {0} at location {1}", error, location));
	}
	
	/*
	 * Called after a rewarded video has been dismissed.
	 * Implementing this method is optional.
	 */
	void didDismissRewardedVideo(CBLocation location) {
		Debug.Log("CB: didDismissRewardedVideo: " + location);
	}
	
	/*
	 * Called after a rewarded video has been closed.
	 * Implementing this method is optional.
	 */
	void didCloseRewardedVideo(CBLocation location) {
		Debug.Log("CB: didCloseRewardedVideo: " + location);
	}
	
	/*
	 * Called after a rewarded video has been clicked.
	 * Implementing this method is optional.
	 */
	void didClickRewardedVideo(CBLocation location) {
		Debug.Log("CB: didClickRewardedVideo: " + location);
	}
	
	/*
	 * Called after a rewarded video has been loaded from the Chartboost API
	 * servers and cached locally.
	 * Implementing this method is optional.
	 */
	void didCacheRewardedVideo(CBLocation location) {
		Debug.Log("CB: didCacheRewardedVideo: " + location);
		CBDidCacheRewardedVideo();
	}
	
	/*
	 * Called before a rewarded video will be displayed on the screen.
	 * Return false to prevent the rewarded video from displaying.
	 * Implementing this method is optional.
	 */
	bool shouldDisplayRewardedVideo(CBLocation location) {
		Debug.Log("CB: shouldDisplayRewardedVideo: " + location);
		return true;
	}
	
	/*
	 * Called after a rewarded video has been viewed completely and user is eligible for reward.
	 * Required only for Rewarded Video!
	 */
	void didCompleteRewardedVideo(CBLocation location, int reward) {
		Debug.Log(string.Format("CB: didCompleteRewardedVideo: reward {0} at location {1}", reward, location));
		CBDidCompleteRewardedVideo(reward);
	}

	/*
	 * Called after a rewarded video has been displayed on the screen.
	 * Implementing this method is optional.
	 */
	void didDisplayRewardedVideo(CBLocation location) {
		Debug.Log("CB: didDisplayRewardedVideo: " + location);
	}
	
	/*
	 * Called after a GamePlay ad has been loaded from the Chartboost API
	 * servers and cached locally.
	 * Implementing this method is optional.
	 */
	void didCacheInPlay(CBLocation location) {
		Debug.Log("CB: didCacheInPlay called: " + location);
	}
	
	/*
	 * Called after a Gameplay ad has attempted to load but failed.
	 * Implementing this method is optional.
	 */
	void didFailToLoadInPlay(CBLocation location, CBImpressionError error) {
		Debug.Log(string.Format("CB: didFailToLoadInPlay: {0} at location: {1}", error, location));
	}
	
	/*
	 * Called after a show call for a gameplay impression has been paused  
	 * in order for the user to confirm leaving the app to watch a video in full screen
	 * Implementing this method is optional.
	 */
	void didPauseClickForConfirmation() {
		Debug.Log("CB: didPauseClickForConfirmation called");
	}
}
