/*
 * Forwards startup, mission start, mission end and pause ad requests to an AdHandlerAndroid
 * instance created and initialized in Awake. When disableAds is set, each request is dropped, and
 * startup ads first wait startupAdsTimeout seconds in a coroutine.
 */
using UnityEngine;
using System.Collections;

using Scripts.Ads;

public class AdsManager : MonoBehaviour {

	public AdSetupInfo adInfo;

	public bool disableAds = false; // used for testing purpose

	IAdHandler adHandler;

	void Awake()
	{
		adHandler = new AdHandlerAndroid();
		adHandler.Initialize(adInfo);
	}

	public float startupAdsTimeout = 3f;

	public void ShowStartupAds()
	{
		if(disableAds)return;

		StartCoroutine(ShowStartupAdsLater());
	}

	public IEnumerator ShowStartupAdsLater()
	{
		// This wait runs on scaled time, so it stops while the game is paused.
		yield return new WaitForSeconds(startupAdsTimeout);
		
		if(adHandler != null)
			adHandler.ShowStartupAds();
	}

	public void ShowMissionStartAds()
	{
		if(disableAds)return;

		if(adHandler != null)
			adHandler.ShowMissionStartAds();
	}

	public void ShowMissionEndAds()
	{
		if(disableAds)return;

		if(adHandler != null)
			adHandler.ShowMissionEndAds();
	}

	public void ShowPauseGameAds()
	{
		if(disableAds)return;

		if(adHandler != null)
			adHandler.ShowPauseGameAds();
	}
}
