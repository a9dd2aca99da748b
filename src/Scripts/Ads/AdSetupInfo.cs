/*
 * Holds ad network identifiers as serializable fields that default to empty strings; of these,
 * AdHandlerAndroid reads only adMobInterstitialID.
 */
using UnityEngine;

namespace Scripts.Ads
{
	[System.Serializable]
	public class AdSetupInfo
	{
		public string chartBoostAppId = string.Empty;
		public string chartBoostAppSignature = string.Empty;
		public string revMobAndroidId = string.Empty;
		public string revMobIOSId = string.Empty;
		public string leadboltAlertViewId = string.Empty;
		public string leadboltOfferWallId = string.Empty;
		public string adMobInterstitialID = string.Empty;
	}
}
