/*
 * Plays the coins layer and the start button through the host, then checks what the ad members
 * were asked to do and what the screen shows. Each test opens a fresh app, so coins start at 5 and
 * a video ends Finished unless the test sets another result. The four colours are the values that
 * the reward controls and the toast are expected to take.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class AdsTests {
	static readonly Color ACTIVE = new Color(255f / 255f, 203f / 255f, 68 / 255f);
	static readonly Color DEACTIVE = new Color(69 / 255f, 69 / 255f, 69 / 255f);
	static readonly Color SUCCESS = new Color(51.0f / 255f, 1, 235.0f / 255f);
	static readonly Color FAILURE = new Color(1f, 133f / 255f, 133f / 255f);

	[Fact]
	public void FinishedVideoAddsCoins() {
		HomeScene scene = App.Open();
		scene.Play("addCoinBt");
		Assert.Equal(ACTIVE, scene.Colour("rewardVideoBt"));
		Assert.Equal(ACTIVE, scene.Colour("rewardVideoIcon"));
		Assert.True(scene.Find("rewardCoinLayer").activeSelf);
		Assert.False(scene.Find("rewardWaitingText").activeSelf);
		scene.Play("rewardVideoBt");
		Assert.Equal("Video completed. 5 coins added!", scene.Text("noticeText"));
		Assert.Equal("10", scene.Text("totalCoinText"));
		// Zeroing coin before reading back shows that 10 came from the saved file and not from
		// memory: 5 at open plus 5 for the video.
		GameParams.coin = 0;
		GameParams.GetSaveData();
		Assert.Equal(10, GameParams.coin);
	}

	[Fact]
	public void VideoNotFinishedOrNotReadyAddsNothing() {
		HomeScene scene = App.Open();
		scene.Play("addCoinBt");
		Advertisement.result = ShowResult.Skipped;
		scene.Play("rewardVideoBt");
		Assert.Equal("Video was skipped.", scene.Text("noticeText"));
		Advertisement.result = ShowResult.Failed;
		scene.Play("rewardVideoBt");
		Assert.Equal("Video failed to show.", scene.Text("noticeText"));
		// Neither the skipped nor the failed video changes the 5 coins that App.Open starts with.
		Assert.Equal("5", scene.Text("totalCoinText"));

		// Once the ad is no longer initialized, IsReady answers false, and a tenth of a second of
		// frames lets the layer switch to its waiting state.
		Advertisement.isInitialized = false;
		scene.Wait(0.1f);
		Assert.Equal(DEACTIVE, scene.Colour("rewardVideoBt"));
		Assert.Equal(DEACTIVE, scene.Colour("rewardVideoIcon"));
		Assert.False(scene.Find("rewardCoinLayer").activeSelf);
		Assert.True(scene.Find("rewardWaitingText").activeSelf);
		Assert.False(scene.Collider("rewardVideoBt"));
	}

	[Fact]
	public void BannerAtOpenAndInterstitialBeforeTheGame() {
		HomeScene scene = App.Open();
		Assert.Equal(1, App.Seen("AdmobUtils.showAdmobBanner"));
		Assert.True(AdmobUtils.isInterstitialLoaded());
		scene.Play("startBt");
		int shown = Debug.seen.IndexOf("AdmobUtils.showInterstitial()");
		Assert.True(shown >= 0);
		// The interstitial's line comes directly before the level load, with nothing logged
		// between them.
		Assert.Equal(shown + 1, Debug.seen.IndexOf("Application.LoadLevel(1)"));
	}

	[Fact]
	public void ToastsShowInTheirColourThenSlideOut() {
		HomeScene scene = App.Open();
		scene.Play("addCoinBt");
		scene.Play("rewardVideoBt");
		Assert.True(scene.Find("noticeObj").activeSelf);
		Assert.Equal(SUCCESS, scene.Find("noticeText").GetComponent<TextMesh>().color);
		Assert.Equal(SUCCESS, scene.Colour("noticeBorder"));
		Assert.Equal(0f, scene.Find("noticeObj").transform.localPosition.x);
		scene.Wait(1.1f);
		Assert.True(scene.Find("noticeObj").transform.localPosition.x > 0);
		scene.Wait(0.3f);
		Assert.False(scene.Find("noticeObj").activeSelf);
		Assert.Equal(7.21f, scene.Find("noticeObj").transform.localPosition.x);

		Advertisement.result = ShowResult.Failed;
		scene.Play("rewardVideoBt");
		Assert.True(scene.Find("noticeObj").activeSelf);
		Assert.Equal(FAILURE, scene.Find("noticeText").GetComponent<TextMesh>().color);
		Assert.Equal(FAILURE, scene.Colour("noticeBorder"));
	}
}
