// Ads stand-in for Google Mobile Ads: an ad loads at once, and showing it writes to the log and
// closes it. Only a test's own call may leave the network without ads, so that loads fail.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
	}

	public class InterstitialAd
	{
		public static bool noFill;
		readonly string adUnitId;
		bool loaded;

		public event EventHandler<EventArgs> AdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
		public event EventHandler<EventArgs> AdClosed;

		public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

		public void LoadAd(AdRequest request)
		{
			if (noFill)
			{
				if (AdFailedToLoad != null) AdFailedToLoad(this, new AdFailedToLoadEventArgs());
				return;
			}
			loaded = true;
			if (AdLoaded != null) AdLoaded(this, EventArgs.Empty);
		}

		public bool IsLoaded() { return loaded; }

		public void Show()
		{
			if (!loaded) return;
			Debug.Log("InterstitialAd > show interstitial " + adUnitId);
			loaded = false;
			if (AdClosed != null) AdClosed(this, EventArgs.Empty);
		}
	}
}
