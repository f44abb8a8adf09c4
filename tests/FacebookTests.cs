/*
 * Drives the share and invite buttons through the host, with the Facebook members answering from
 * FB.friends and FB.refuseLogin. It then reads the printed lines, the toast text, the coins and
 * what GameParams saved. App.Open logs out, empties the friends and clears Debug.seen, so every
 * count of seen lines starts at zero.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class FacebookTests {
	static readonly string[] HOME_BUTTONS = {"startBt", "rateBt", "tiltBt", "touchBt", "fbBt", "soundBt", "addCoinBt"};

	[Fact]
	public void ShareLogsInOnceThenPostsTheStoreLink() {
		HomeScene scene = App.Open();
		scene.Play("fbBt");
		scene.Play("fbBt");
		Assert.Equal(1, App.Seen("FB.Init()"));
		Assert.Equal(1, App.Seen("FB.Login"));
		// Two taps give one Init and one Login but two Feed posts, so the second share goes out
		// without a second login.
		Assert.Equal(2, App.Seen("FB.Feed(https://play.google.com/store/apps/details?id=com.telletor.roadracing, Classic Road Racing,"));
	}

	[Fact]
	public void InviteAddsCoinsAndSavesTheIds() {
		HomeScene scene = App.Open();
		scene.Play("addCoinBt");
		scene.Play("friends=a,b");
		scene.Play("rewardFbInviteBt");
		Assert.Equal(new[] { 1, 1, 1 }, new[] { App.Seen("FB.Init()"), App.Seen("FB.Login"), App.Seen("FB.AppRequest") });
		// Two picked friends bring 4 coins, so the 5 held at open become 9.
		Assert.Equal("2 new users invited. 4 coins added!", scene.Text("noticeText"));
		Assert.Equal("9", scene.Text("totalCoinText"));

		GameParams.coin = 0;
		GameParams.fbList = new List<string>();
		GameParams.GetSaveData();
		Assert.Equal(9, GameParams.coin);
		Assert.Equal(new[] { "a", "b" }, GameParams.fbList);
		// The expiry read back from the file must fall between 119.9 and 120 hours from now.
		Assert.InRange(GameParams.expire_at - DateTime.Now, TimeSpan.FromHours(119.9), TimeSpan.FromHours(120));
	}

	[Fact]
	public void InviteAnswersAlreadyInvitedCancelledAndRefused() {
		HomeScene scene = App.Open();
		scene.Play("addCoinBt");
		scene.Play("friends=a,b");
		scene.Play("rewardFbInviteBt");
		scene.Play("rewardFbInviteBt");
		Assert.Equal("Invited already! Try with others", scene.Text("noticeText"));
		Assert.Equal("9", scene.Text("totalCoinText"));
		// An empty friends list makes the request dialog answer cancelled.
		scene.Play("friends=");
		scene.Play("rewardFbInviteBt");
		Assert.Equal("Facebook invite cancelled!", scene.Text("noticeText"));

		scene = App.Open();
		FB.refuseLogin = true;
		scene.Play("addCoinBt");
		scene.Play("rewardFbInviteBt");
		Assert.Equal("Facebook login failed!", scene.Text("noticeText"));
		Assert.Equal(0, App.Seen("FB.AppRequest"));
	}

	[Fact]
	public void ExcludeListKeepsTheNewestFiftyAndIsHandedOn() {
		string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
		App.Open(file);
		List<string> ids = new List<string>();
		// 49 saved ids plus the two new ones make 51, so the oldest, f0, is dropped to keep fifty.
		for (int i = 0; i < 49; i++) {
			ids.Add("f" + i);
		}
		GameParams.fbList = new List<string>(ids);
		GameParams.SaveFbList();
		HomeScene scene = App.Open(file);
		scene.Play("addCoinBt");
		scene.Play("friends=x,y");
		scene.Play("rewardFbInviteBt");
		Assert.Contains("FB.AppRequest(Play game NES Road Fighter) excluding [" + string.Join(",", ids) + "]", Debug.seen);
		ids.RemoveAt(0);
		ids.AddRange(new[] { "x", "y" });
		Assert.Equal(ids, GameParams.fbList);
		scene.Play("rewardFbInviteBt");
		// The second request is handed the list as it was saved after the first.
		Assert.Equal("FB.AppRequest(Play game NES Road Fighter) excluding [" + string.Join(",", ids) + "]",
			Debug.seen.FindLast(line => line.StartsWith("FB.AppRequest")));
	}

	/// <summary>
	/// Reads the home buttons' colliders at the moment a Facebook dialog prints that it shows.
	/// </summary>
	class DialogWatch : StringWriter {
		public HomeScene scene;
		public List<bool> colliders = new List<bool>();

		/// <summary>
		/// Debug.Show writes each line through Console.WriteLine, so while this writer is
		/// Console.Out the colliders are read at the moment Login or Feed prints.
		/// </summary>
		public override void WriteLine(string line) {
			if (line.StartsWith("FB.Login") || line.StartsWith("FB.Feed")) {
				foreach (string name in HOME_BUTTONS) {
					colliders.Add(scene.Collider(name));
				}
			}
		}
	}

	[Fact]
	public void HomeButtonsAreOffWhileADialogShows() {
		HomeScene scene = App.Open();
		TextWriter output = Console.Out;
		DialogWatch watch = new DialogWatch { scene = scene };
		Console.SetOut(watch);
		try {
			scene.Play("fbBt");
		} finally {
			Console.SetOut(output);
		}
		// Login and Feed each add seven false values, so every home button's collider is off while
		// either dialog shows and is on again afterwards.
		Assert.Equal(new bool[2 * HOME_BUTTONS.Length], watch.colliders);
		foreach (string name in HOME_BUTTONS) {
			Assert.True(scene.Collider(name));
		}
	}
}
