/*
 * Checks the home screen through the host. It covers what the screen shows at open from saved
 * data, the start, rate, control, sound and coins buttons, the exit dialog on the back key, and
 * how a press and release make a click. It also checks that GameParams' saved values read back.
 * Each test goes through App.Open, on a new file unless it passes its own, and reads the screen's
 * objects, Debug.seen and the GameParams statics.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class HomeTests {
	/// <summary>
	/// HIGHLIGHT is the colour the chosen control button takes; OFF is the colour an arrow takes
	/// while its collider is off.
	/// </summary>
	static readonly Color HIGHLIGHT = new Color(0, 1, 160.0f / 255f);
	static readonly Color OFF = new Color(47.0f / 255f, 47.0f / 255f, 47.0f / 255f);

	[Fact]
	public void OpensWithWhatWasSaved() {
		string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
		HomeScene scene = App.Open(file);
		// A new file holds nothing, so the screen shows the values that App.Open sets: sound on,
		// touch mode and 5 coins.
		Assert.Same(scene.home.soundOn, scene.Find("soundBt").GetComponent<SpriteRenderer>().sprite);
		Assert.Equal("Touch Mode", scene.Text("controlModeText"));
		Assert.Equal("5", scene.Text("totalCoinText"));

		GameParams.sound = false;
		GameParams.SaveSound();
		GameParams.controlType = GameParams.TILT;
		GameParams.SaveControlType();
		GameParams.coin = 9;
		GameParams.SaveCoin();
		// Reopening the same file shows the saved values, even though App.Open resets the statics
		// first.
		scene = App.Open(file);
		Assert.Same(scene.home.soundOff, scene.Find("soundBt").GetComponent<SpriteRenderer>().sprite);
		Assert.Equal("Tilt Mode", scene.Text("controlModeText"));
		Assert.Equal(-6.23f, scene.Find("controlFrameObj").transform.localPosition.x);
		Assert.False(scene.Collider("arrowRightBt"));
		Assert.Equal(OFF, scene.Colour("arrowRightBt"));
		Assert.Equal("9", scene.Text("totalCoinText"));
	}

	[Fact]
	public void StartFlickersThenLoadsTheGame() {
		HomeScene scene = App.Open();
		// Touch is used rather than Play so that the state is read right after release, before any
		// second of frames passes.
		scene.Touch("startBt", true);
		scene.Touch("startBt", false);
		Assert.Equal(1, App.Seen("AudioSource.PlayDelayed"));
		Assert.Equal(-1.13f, scene.Find("hand").transform.localPosition.y);
		Assert.False(scene.Find("startText").activeSelf);
		Assert.Equal(0, App.Seen("Application.LoadLevel"));
		// After a second the start text is back and the game level has loaded once.
		scene.Wait(1);
		Assert.True(scene.Find("startText").activeSelf);
		Assert.Equal(1, App.Seen("Application.LoadLevel(" + GameParams.GAME_SCENE + ")"));
	}

	[Fact]
	public void RateOpensTheStorePage() {
		HomeScene scene = App.Open();
		scene.Play("rateBt");
		Assert.Equal(1, App.Seen("AudioSource.PlayDelayed"));
		Assert.Equal(-2.08f, scene.Find("hand").transform.localPosition.y);
		Assert.True(scene.Find("rateText").activeSelf);
		Assert.Contains("Application.OpenURL(market://details?id=com.telletor.roadracing)", Debug.seen);
	}

	[Fact]
	public void ControlTypeIsShownAndSaved() {
		HomeScene scene = App.Open();
		scene.Play("tiltBt");
		Assert.Equal(HIGHLIGHT, scene.Colour("tiltBt"));
		Assert.Equal(Color.white, scene.Colour("touchBt"));
		// Setting -1 first shows that the value read back comes from the saved data.
		GameParams.controlType = -1;
		GameParams.GetSaveData();
		Assert.Equal(GameParams.TILT, GameParams.controlType);

		// From tilt, the left arrow goes back to touch mode and disables itself, leaving the right
		// arrow on.
		scene.Play("arrowLeftBt");
		Assert.Equal(0f, scene.Find("controlFrameObj").transform.localPosition.x);
		Assert.Equal("Touch Mode", scene.Text("controlModeText"));
		Assert.False(scene.Collider("arrowLeftBt"));
		Assert.Equal(OFF, scene.Colour("arrowLeftBt"));
		Assert.True(scene.Collider("arrowRightBt"));
		Assert.Equal(Color.white, scene.Colour("arrowRightBt"));
		GameParams.controlType = -1;
		GameParams.GetSaveData();
		Assert.Equal(GameParams.TOUCH, GameParams.controlType);

		scene.Play("arrowRightBt");
		Assert.Equal(-6.23f, scene.Find("controlFrameObj").transform.localPosition.x);
		Assert.Equal("Tilt Mode", scene.Text("controlModeText"));
		Assert.False(scene.Collider("arrowRightBt"));
		Assert.True(scene.Collider("arrowLeftBt"));
	}

	[Fact]
	public void SoundFlipsIsSavedAndMutesClicks() {
		HomeScene scene = App.Open();
		scene.Play("soundBt");
		Assert.Equal(1, App.Seen("AudioSource.PlayDelayed"));
		Assert.Same(scene.home.soundOff, scene.Find("soundBt").GetComponent<SpriteRenderer>().sprite);
		GameParams.sound = true;
		GameParams.GetSaveData();
		Assert.False(GameParams.sound);
		// With sound off a click plays nothing, so the count stays at one.
		scene.Play("tiltBt");
		Assert.Equal(1, App.Seen("AudioSource.PlayDelayed"));
	}

	[Fact]
	public void ExitDialogTakesTheBackKeyAndItsOwnButtons() {
		HomeScene scene = App.Open();
		// While the exit dialog shows, the home buttons behind it do nothing, and the back key
		// closes it again.
		scene.Play("back");
		Assert.True(scene.Find("exitDialog").activeSelf);
		scene.Play("rateBt");
		scene.Play("soundBt");
		Assert.Equal(0, App.Seen("Application.OpenURL"));
		Assert.True(GameParams.sound);
		scene.Play("back");
		Assert.False(scene.Find("exitDialog").activeSelf);

		scene.Play("back");
		// yesBt opens the store page, and noBt quits, with the quit as the last line logged.
		scene.Play("yesBt");
		Assert.Contains("Application.OpenURL(market://details?id=com.telletor.roadracing)", Debug.seen);
		scene.Play("noBt");
		Assert.Equal("Application.Quit()", Debug.seen[Debug.seen.Count - 1]);
	}

	[Fact]
	public void CoinsLayerOpensAndCloses() {
		HomeScene scene = App.Open();
		scene.Play("addCoinBt");
		Assert.True(scene.Find("rewardLayer").activeSelf);
		Assert.False(scene.Find("addCoinBt").activeSelf);
		scene.Play("rewardCloseBt");
		Assert.False(scene.Find("rewardLayer").activeSelf);
		Assert.True(scene.Find("addCoinBt").activeSelf);
		scene.Play("addCoinBt");
		// The back key closes an open coins layer instead of opening the exit dialog.
		scene.Play("back");
		Assert.False(scene.Find("rewardLayer").activeSelf);
		Assert.True(scene.Find("addCoinBt").activeSelf);
		Assert.False(scene.Find("exitDialog").activeSelf);
	}

	[Fact]
	public void PressMovesTheButtonAndOnlyItsOwnReleaseClicks() {
		HomeScene scene = App.Open();
		Vector3 place = scene.Find("rateBt").transform.localPosition;
		scene.Touch("rateBt", true);
		// A press shifts the button 0.02 right and 0.02 down, and a release over another button
		// puts it back without a click.
		Assert.Equal(place + new Vector3(0.02f, -0.02f, 0), scene.Find("rateBt").transform.localPosition);
		scene.Touch("soundBt", false);
		Assert.Equal(place, scene.Find("rateBt").transform.localPosition);
		// A second of frames passes so that any delayed action would have shown by now.
		scene.Wait(1);
		Assert.Equal(0, App.Seen("AudioSource.PlayDelayed"));
		Assert.Equal(0, App.Seen("Application.OpenURL"));
		Assert.True(GameParams.sound);
	}

	[Fact]
	public void SavedDataReadsBackAndStaysAsSaved() {
		// App.Open here points PlayerPrefs at a new file and resets the statics.
		App.Open();
		GameParams.sound = false;
		GameParams.bestScore = 1234;
		GameParams.coin = 17;
		GameParams.controlType = GameParams.TILT;
		GameParams.fbList = new List<string> { "a", "b" };
		GameParams.expire_at = new DateTime(2026, 12, 19, 8, 0, 0, DateTimeKind.Local);
		GameParams.SaveSound();
		GameParams.SaveBestScore();
		GameParams.SaveCoin();
		GameParams.SaveControlType();
		GameParams.SaveFbList();
		GameParams.SaveExpire();

		GameParams.sound = true;
		GameParams.bestScore = 0;
		GameParams.coin = 5;
		GameParams.controlType = GameParams.TOUCH;
		GameParams.fbList = new List<string>();
		GameParams.expire_at = DateTime.MinValue;
		// Reading twice must give the same values, so a read leaves the saved data as it was.
		GameParams.GetSaveData();
		GameParams.GetSaveData();
		Assert.False(GameParams.sound);
		Assert.Equal(1234, GameParams.bestScore);
		Assert.Equal(17, GameParams.coin);
		Assert.Equal(GameParams.TILT, GameParams.controlType);
		Assert.Equal(new[] { "a", "b" }, GameParams.fbList);
		Assert.Equal(new DateTime(2026, 12, 19, 8, 0, 0, DateTimeKind.Local), GameParams.expire_at);
	}
}
