// Stand-in for the Unity engine, which does not run here: only the members that src/ calls, and what
// the example's host part needs to build a scene and play its frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine {

	public class SerializeField : Attribute {
	}

	public class Component {
		public GameObject gameObject;

		public Transform transform {
			get { return gameObject.transform; }
		}

		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}
	}

	public class MonoBehaviour : Component {
		List<KeyValuePair<IEnumerator, Func<bool>>> routines = new List<KeyValuePair<IEnumerator, Func<bool>>>();
		int frames = 0;

		/// <summary>
		/// Runs the routine up to its next yield, then keeps it until what it yielded is over.
		/// </summary>
		public void StartCoroutine(IEnumerator routine) {
			if (!routine.MoveNext()) {
				return;
			}
			object wait = routine.Current;
			WaitForSeconds seconds = wait as WaitForSeconds;
			float until = Time.time + (seconds == null ? 0 : seconds.seconds);
			int frame = frames;
			WWW www = wait as WWW;
			Func<bool> over = () => www != null ? www.isDone : frames > frame && Time.time >= until;
			routines.Add(new KeyValuePair<IEnumerator, Func<bool>>(routine, over));
		}

		/// <summary>
		/// The host calls this once a frame, after Update: it resumes each coroutine whose wait is over.
		/// </summary>
		public void StepCoroutines() {
			foreach (var routine in routines.FindAll(r => r.Value())) {
				routines.Remove(routine);
				StartCoroutine(routine.Key);
			}
			frames++;
		}
	}

	public class GameObject {
		public Transform transform;
		List<Component> components = new List<Component>();
		bool active = true;

		public GameObject() {
			transform = AddComponent<Transform>();
		}

		public bool activeSelf {
			get { return active; }
		}

		public bool activeInHierarchy {
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			active = value;
		}

		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component {
			foreach (Component component in components) {
				if (component is T) {
					return (T)component;
				}
			}
			return null;
		}
	}

	public class Transform : Component {
		public Vector3 localPosition;
		Transform parentTransform;

		/// <summary>
		/// The place in the world: its own and its parents' localPositions added.
		/// </summary>
		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
		}

		/// <summary>
		/// Setting it keeps the place in the world, as in the engine.
		/// </summary>
		public Transform parent {
			get { return parentTransform; }
			set {
				localPosition = position - value.position;
				parentTransform = value;
			}
		}

		public void Translate(float x, float y, float z) {
			localPosition = localPosition + new Vector3(x, y, z);
		}
	}

	public struct Vector2 {
		public static Vector2 zero = new Vector2(0, 0);
		public float x;
		public float y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3 {
		public static Vector3 zero = new Vector3(0, 0, 0);
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
			return new Vector3(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t), Mathf.Lerp(a.z, b.z, t));
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b) {
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static implicit operator Vector2(Vector3 v) {
			return new Vector2(v.x, v.y);
		}
	}

	public struct Color {
		public static Color white = new Color(1, 1, 1);
		public float r;
		public float g;
		public float b;

		public Color(float r, float g, float b) {
			this.r = r;
			this.g = g;
			this.b = b;
		}
	}

	public static class Mathf {
		public static float Lerp(float a, float b, float t) {
			t = Math.Clamp(t, 0f, 1f);
			return a + (b - a) * t;
		}
	}

	public class Sprite {
	}

	public class AudioSource : Component {
		public void PlayDelayed(float delay) {
			Debug.Show("AudioSource.PlayDelayed(" + delay + ")");
		}
	}

	public class TextMesh : Component {
		public string text = "";
		public Color color = Color.white;
	}

	public class SpriteRenderer : Component {
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class BoxCollider2D : Component {
		public bool enabled = true;
		public Vector2 size = new Vector2(1, 1);

		public BoxCollider2D() {
			Physics2D.colliders.Add(this);
		}
	}

	public struct RaycastHit2D {
		public BoxCollider2D collider;
	}

	public static class Physics2D {
		internal static List<BoxCollider2D> colliders = new List<BoxCollider2D>();

		/// <summary>
		/// The enabled boxes, on objects active with all their parents, that hold the point.
		/// </summary>
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) {
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			foreach (BoxCollider2D box in colliders) {
				Vector3 centre = box.transform.position;
				if (box.enabled && box.gameObject.activeInHierarchy
					&& Math.Abs(origin.x - centre.x) <= box.size.x / 2 && Math.Abs(origin.y - centre.y) <= box.size.y / 2) {
					hits.Add(new RaycastHit2D { collider = box });
				}
			}
			return hits.ToArray();
		}
	}

	public class Camera {
		public static Camera main = new Camera();

		/// <summary>
		/// The screen and the world share their points here.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position) {
			return position;
		}
	}

	public enum KeyCode {
		None,
		Escape,
	}

	/// <summary>
	/// Answers what the host set for this frame.
	/// </summary>
	public static class Input {
		public static KeyCode keyDown = KeyCode.None;
		public static bool mouseDown = false;
		public static bool mouseUp = false;
		public static Vector3 mousePosition = Vector3.zero;

		public static bool GetKeyDown(KeyCode key) {
			return key == keyDown;
		}

		public static bool GetMouseButtonDown(int button) {
			return button == 0 && mouseDown;
		}

		public static bool GetMouseButtonUp(int button) {
			return button == 0 && mouseUp;
		}
	}

	public static class Screen {
		public static int sleepTimeout;
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	/// <summary>
	/// Game time, in seconds; the host moves it on each frame.
	/// </summary>
	public static class Time {
		public static float time = 0;
	}

	public class WaitForSeconds {
		public float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public static class Application {
		public static void OpenURL(string url) {
			Debug.Show("Application.OpenURL(" + url + ")");
		}

		public static void Quit() {
			Debug.Show("Application.Quit()");
		}

		public static void LoadLevel(int level) {
			Debug.Show("Application.LoadLevel(" + level + ")");
		}
	}

	public static class Debug {
		/// <summary>
		/// All that the host has seen so far, in order.
		/// </summary>
		public static List<string> seen = new List<string>();

		public static void Log(object message) {
			Show("" + message);
		}

		public static void LogWarning(object message) {
			Show("Warning: " + message);
		}

		public static void LogError(object message) {
			Show("Error: " + message);
		}

		public static void Show(string line) {
			seen.Add(line);
			Console.WriteLine(line);
		}
	}

	/// <summary>
	/// Keeps ints and strings under their keys; Save writes them to a file that is read again at the
	/// next start.
	/// </summary>
	public static class PlayerPrefs {
		class Saved {
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static string file;
		static Saved saved;

		static PlayerPrefs() {
			Open("PlayerPrefs.json");
		}

		/// <summary>
		/// Reads what the file holds, and saves to it from then on.
		/// </summary>
		public static void Open(string path) {
			file = path;
			saved = File.Exists(path) ? JsonSerializer.Deserialize<Saved>(File.ReadAllText(path)) : new Saved();
		}

		public static bool HasKey(string key) {
			return saved.ints.ContainsKey(key) || saved.strings.ContainsKey(key);
		}

		public static int GetInt(string key) {
			return saved.ints.GetValueOrDefault(key);
		}

		public static string GetString(string key) {
			return saved.strings.GetValueOrDefault(key, "");
		}

		public static void SetInt(string key, int value) {
			saved.ints[key] = value;
		}

		public static void SetString(string key, string value) {
			saved.strings[key] = value;
		}

		public static void Save() {
			File.WriteAllText(file, JsonSerializer.Serialize(saved));
		}
	}

	/// <summary>
	/// An HTTP GET of its address: data holds the body, error the reason when it fails.
	/// </summary>
	public class WWW {
		static HttpClient client = new HttpClient();
		Task request;
		public string data;
		public string error;

		public WWW(string url) {
			request = Get(url);
		}

		public bool isDone {
			get { return request.IsCompleted; }
		}

		async Task Get(string url) {
			try {
				HttpResponseMessage response = await client.GetAsync(url);
				if (response.IsSuccessStatusCode) {
					data = await response.Content.ReadAsStringAsync();
				} else {
					error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			} catch (Exception e) {
				error = e.Message;
			}
		}
	}
}
