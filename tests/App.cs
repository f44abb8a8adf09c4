using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Opens the home screen through the example's host, as a new start of the app would: the static state
/// as it is at start, and the saved data of a file of the test's own.
/// </summary>
public static class App {
	public static HomeScene Open(string prefsFile = null, string redirectAddress = null) {
		GameParams.sound = true;
		GameParams.coin = 5;
		GameParams.controlType = GameParams.TOUCH;
		GameParams.fbList = new List<string>();
		GameParams.redirectCode = 0;
		FB.Logout();
		FB.IsInitialized = false;
		FB.refuseLogin = false;
		FB.friends.Clear();
		Advertisement.result = ShowResult.Finished;
		Debug.seen.Clear();
		PlayerPrefs.Open(prefsFile ?? Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json"));
		return new HomeScene(redirectAddress ?? "http://127.0.0.1:" + FreePort() + "/f1carracing/redirect");
	}

	public static int FreePort() {
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	public static int Seen(string start) {
		return Debug.seen.FindAll(line => line.StartsWith(start)).Count;
	}

	public static string Text(this HomeScene scene, string name) {
		return scene.Find(name).GetComponent<TextMesh>().text;
	}

	public static Color Colour(this HomeScene scene, string name) {
		return scene.Find(name).GetComponent<SpriteRenderer>().color;
	}

	public static bool Collider(this HomeScene scene, string name) {
		return scene.Find(name).GetComponent<BoxCollider2D>().enabled;
	}
}
