// Stand-in for the Facebook SDK, a sign-in service that is not rebuilt here: only the members that src/
// calls. Its dialogs show nothing; they print what they do and answer as the host or a test set them.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

public class FBResult {
	public string Text;
	public string Error;
}

public static class FB {
	public static bool IsInitialized = false;
	public static bool IsLoggedIn = false;
	/// <summary>
	/// The friends that the request dialog picks, as the host named them.
	/// </summary>
	public static List<string> friends = new List<string>();
	/// <summary>
	/// Set by a test's own call: the login dialog then refuses.
	/// </summary>
	public static bool refuseLogin = false;
	static Action<bool> onHide;
	static int requests = 0;

	public static void Init(Action onInit, Action<bool> onHideUnity) {
		IsInitialized = true;
		onHide = onHideUnity;
		Debug.Show("FB.Init()");
		onInit();
	}

	public static void Login(string scope, Action<FBResult> callback) {
		FBResult result = Dialog("FB.Login(" + scope + ")", () => {
			IsLoggedIn = !refuseLogin;
			return refuseLogin ? new FBResult { Error = "login refused", Text = "{\"is_logged_in\":false}" }
				: new FBResult { Text = "{\"is_logged_in\":true}" };
		});
		callback(result);
	}

	public static void Logout() {
		IsLoggedIn = false;
	}

	public static void AppRequest(string message, string[] to, List<object> filters, string[] excludeIds,
		int maxRecipients, string data, string title, Action<FBResult> callback) {
		string sent = "FB.AppRequest(" + message + ") excluding [" + string.Join(",", excludeIds) + "]";
		FBResult result = Dialog(sent, () => {
			List<string> picked = friends.GetRange(0, Math.Min(friends.Count, maxRecipients));
			if (picked.Count == 0) {
				return new FBResult { Text = "{\"cancelled\":true}" };
			}
			requests++;
			return new FBResult { Text = JsonSerializer.Serialize(new { request = "" + requests, to = picked }) };
		});
		callback(result);
	}

	public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription,
		string picture, string mediaSource, string actionName, string actionLink, string reference,
		Dictionary<string, string[]> properties, Action<FBResult> callback) {
		Dialog("FB.Feed(" + link + ", " + linkName + ", " + linkCaption + ", " + linkDescription + ")", () => null);
	}

	/// <summary>
	/// A dialog hides the game while it shows, then hands back its answer.
	/// </summary>
	static FBResult Dialog(string shown, Func<FBResult> answer) {
		onHide(false);
		Debug.Show(shown);
		FBResult result = answer();
		onHide(true);
		return result;
	}
}
