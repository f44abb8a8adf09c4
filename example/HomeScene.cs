// The host's part, which Unity plays in the game: it builds the home scene in code, calls
// HomeController's Awake, Start and Update, runs its coroutines and hands it taps and the back key.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine;

public class HomeScene {
	static Dictionary<string, string> parents = new Dictionary<string, string> {
		{"yesBt", "exitDialog"}, {"noBt", "exitDialog"},
		{"rewardVideoBt", "rewardLayer"}, {"rewardFbInviteBt", "rewardLayer"}, {"rewardCloseBt", "rewardLayer"},
		{"rewardVideoIcon", "rewardLayer"}, {"rewardCoinLayer", "rewardLayer"}, {"rewardWaitingText", "rewardLayer"},
		{"redirectUpdateBt", "redirectDialog"}, {"redirectDesc", "redirectDialog"},
	};
	static string[] dialogs = {"exitDialog", "rewardLayer", "redirectDialog"};

	public HomeController home;

	public HomeScene(string redirectAddress) {
		GameObject root = new GameObject();
		root.AddComponent<AudioSource>();
		home = root.AddComponent<HomeController>();
		FieldInfo[] fields = typeof(HomeController).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
		for (int i = 0; i < fields.Length; i++) {
			string name = fields[i].Name;
			if (fields[i].FieldType != typeof(GameObject)) {
				continue;
			}
			GameObject obj = new GameObject();
			obj.transform.localPosition = new Vector3(2 * i, 0, 0);
			obj.AddComponent<SpriteRenderer>();
			if (name.EndsWith("Bt")) {
				obj.AddComponent<BoxCollider2D>();
			}
			if (name.EndsWith("Text") || name.EndsWith("Desc")) {
				obj.AddComponent<TextMesh>();
			}
			fields[i].SetValue(home, obj);
		}
		foreach (var child in parents) {
			Find(child.Key).transform.parent = Find(child.Value).transform;
		}
		foreach (string name in dialogs) {
			Find(name).SetActive(false);
		}
		Find("noticeObj").SetActive(false);
		home.soundOn = new Sprite();
		home.soundOff = new Sprite();
		home.GET_REDIRECT_URL = redirectAddress;
		Call("Awake");
		Call("Start");
	}

	public GameObject Find(string name) {
		FieldInfo field = typeof(HomeController).GetField(name);
		return field == null ? null : field.GetValue(home) as GameObject;
	}

	/// <summary>
	/// A step from the command line: the name of a GameObject field is a tap on it, "back" the back key,
	/// "friends=ID,ID" the friends that the Facebook request dialog picks from then on. A second of
	/// frames follows, for flickers and slides to finish.
	/// </summary>
	public void Play(string step) {
		if (step == "back") {
			Frame(KeyCode.Escape, false, false);
		} else if (step.StartsWith("friends=")) {
			FB.friends = new List<string>(step.Substring(8).Split(',', StringSplitOptions.RemoveEmptyEntries));
		} else if (Find(step) != null) {
			Touch(step, true);
			Touch(step, false);
		} else {
			Console.WriteLine("No such step: " + step);
		}
		Wait(1);
	}

	/// <summary>
	/// The mouse button goes down, or up, on the object.
	/// </summary>
	public void Touch(string name, bool down) {
		Input.mousePosition = Find(name).transform.position;
		Frame(KeyCode.None, down, !down);
	}

	public void Wait(float seconds) {
		float until = Time.time + seconds;
		while (Time.time < until) {
			Frame(KeyCode.None, false, false);
			Thread.Sleep(10);
		}
	}

	void Frame(KeyCode key, bool mouseDown, bool mouseUp) {
		Input.keyDown = key;
		Input.mouseDown = mouseDown;
		Input.mouseUp = mouseUp;
		Time.time += 1 / 30f;
		Call("Update");
		home.StepCoroutines();
	}

	void Call(string method) {
		typeof(HomeController).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(home, null);
	}

	/// <summary>
	/// One line of what the screen shows.
	/// </summary>
	public string Screen() {
		string line = "coins " + Find("totalCoinText").GetComponent<TextMesh>().text
			+ " | sound " + (Find("soundBt").GetComponent<SpriteRenderer>().sprite == home.soundOn ? "on" : "off")
			+ " | " + Find("controlModeText").GetComponent<TextMesh>().text;
		if (Find("noticeObj").activeSelf) {
			line += " | notice: " + Find("noticeText").GetComponent<TextMesh>().text;
		}
		foreach (string name in dialogs) {
			if (Find(name).activeSelf) {
				line += " | " + name + " open";
			}
		}
		return line;
	}

	static void Main(string[] args) {
		HomeScene scene = new HomeScene("http://127.0.0.1:8081/f1carracing/redirect");
		scene.Wait(3);
		Console.WriteLine("[screen] " + scene.Screen());
		foreach (string step in args) {
			Console.WriteLine("> " + step);
			scene.Play(step);
			Console.WriteLine("[screen] " + scene.Screen());
			scene.Wait(2);
		}
	}
}
