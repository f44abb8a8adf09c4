// Stand-ins for the ad services, Unity Ads and AdMob, which are not rebuilt here: only the members that
// src/ calls. No ad shows; each prints what it does.
using System;
using UnityEngine;

namespace UnityEngine.Advertisements {

	public enum ShowResult {
		Failed,
		Skipped,
		Finished,
	}

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		public static bool isSupported = true;
		public static bool isInitialized = false;
		/// <summary>
		/// What a video ends with; a test's own call may set another.
		/// </summary>
		public static ShowResult result = ShowResult.Finished;

		public static void Initialize(string gameId, bool testMode) {
			isInitialized = true;
			Debug.Show("Advertisement.Initialize(" + gameId + ", " + testMode + ")");
		}

		public static bool IsReady() {
			return isInitialized;
		}

		public static void Show(string placementId, ShowOptions options) {
			Debug.Show("Advertisement.Show(): " + result);
			options.resultCallback(result);
		}
	}
}

public static class AdmobUtils {
	static bool interstitialLoaded = false;

	public static void InitMobileApp() {
		Debug.Show("AdmobUtils.InitMobileApp()");
	}

	public static void showAdmobBanner() {
		Debug.Show("AdmobUtils.showAdmobBanner()");
	}

	public static void loadInterstitial() {
		interstitialLoaded = true;
		Debug.Show("AdmobUtils.loadInterstitial()");
	}

	public static bool isInterstitialLoaded() {
		return interstitialLoaded;
	}

	public static void showInterstitial() {
		Debug.Show(interstitialLoaded ? "AdmobUtils.showInterstitial()" : "AdmobUtils.showInterstitial(): none loaded");
		interstitialLoaded = false;
	}
}
