/*
 * Tests how the home screen reacts to a redirect answer fetched over HTTP. Each test serves a JSON
 * answer from a loopback listener, opens the scene against it, and runs frames until App.Seen
 * counts a "WWW " entry. It then presses buttons and checks dialogs and logged calls.
 */
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class RedirectTests {
	/// <summary>
	/// Serves the answer once on a free loopback port, at the path that the game asks for, and opens the
	/// home screen pointed at it; frames run until the answer is in.
	/// </summary>
	static HomeScene OpenWithAnswer(string answer) {
		string address = "http://127.0.0.1:" + App.FreePort() + "/f1carracing/redirect";
		HttpListener listener = new HttpListener();
		// HttpListener prefixes must end with a slash. The task answers only the first request.
		listener.Prefixes.Add(address + "/");
		listener.Start();
		Task.Run(async () => {
			HttpListenerContext context = await listener.GetContextAsync();
			byte[] body = Encoding.UTF8.GetBytes(answer);
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		});
		HomeScene scene = App.Open(null, address);
		WaitForAnswer(scene);
		listener.Stop();
		return scene;
	}

	static void WaitForAnswer(HomeScene scene) {
		// Waits at most 100 steps of 0.1 seconds, about 10 seconds, and stops early once a "WWW "
		// entry is counted.
		for (int i = 0; i < 100 && App.Seen("WWW ") == 0; i++) {
			scene.Wait(0.1f);
		}
	}

	[Fact]
	public void CodeOneShowsTheNoticeAndOnlyItsButtonAnswers() {
		HomeScene scene = OpenWithAnswer("{\"code\": 1, \"url\": \"market://details?id=new.game\", \"desc\": \"New version!<br>Update now\"}");
		Assert.True(scene.Find("redirectDialog").activeSelf);
		// The "<br>" in desc is expected back as a newline.
		Assert.Equal("New version!\nUpdate now", scene.Text("redirectDesc"));
		// While the notice is up, back, start and sound presses must do nothing: no exit dialog,
		// no level load, and sound stays on.
		scene.Play("back");
		scene.Play("startBt");
		scene.Play("soundBt");
		Assert.False(scene.Find("exitDialog").activeSelf);
		Assert.Equal(0, App.Seen("Application.LoadLevel"));
		Assert.True(GameParams.sound);
		scene.Play("redirectUpdateBt");
		Assert.Contains("Application.OpenURL(market://details?id=new.game)", Debug.seen);
	}

	[Fact]
	public void CodeZeroALinkOutOfTheStoreOrNoServerLeavesTheHomeScreenWorking() {
		HomeScene scene = OpenWithAnswer("{\"code\": 0, \"url\": \"market://details?id=new.game\", \"desc\": \"New\"}");
		Assert.False(scene.Find("redirectDialog").activeSelf);

		scene = OpenWithAnswer("{\"code\": 1, \"url\": \"http://example.com/page\", \"desc\": \"New\"}");
		Assert.False(scene.Find("redirectDialog").activeSelf);
		scene.Play("redirectUpdateBt");
		Assert.Equal(0, App.Seen("Application.OpenURL"));

		// No listener is started here, so the request is expected to end in exactly one "WWW
		// Error: " entry.
		scene = App.Open();
		WaitForAnswer(scene);
		Assert.Equal(1, App.Seen("WWW Error: "));
		Assert.False(scene.Find("redirectDialog").activeSelf);
		scene.Play("startBt");
		Assert.Contains("Application.LoadLevel(1)", Debug.seen);
	}
}
