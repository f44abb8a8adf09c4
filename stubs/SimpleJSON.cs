// Small working replacement for SimpleJSON, which no registry here serves: only the members that src/
// calls, with the parsing handed on to System.Text.Json.
using System.Text.Json;

namespace SimpleJSON {

	public class JSONNode {
		/// <summary>
		/// Null where the key was missing: such a node equals null, as in the library.
		/// </summary>
		protected JsonElement? element;

		public JSONNode(JsonElement? element) {
			this.element = element;
		}

		/// <summary>
		/// The parsed value, or null where the text is not JSON.
		/// </summary>
		public static JSONNode Parse(string text) {
			try {
				return new JSONNode(JsonSerializer.Deserialize<JsonElement>(text));
			} catch (JsonException) {
				return null;
			}
		}

		public JSONNode this[string key] {
			get {
				JsonElement value;
				if (element?.ValueKind == JsonValueKind.Object && element.Value.TryGetProperty(key, out value)) {
					return new JSONNode(value);
				}
				return new JSONNode(null);
			}
		}

		public JSONNode this[int index] {
			get { return new JSONNode(element.Value[index]); }
		}

		public string Value {
			get { return element?.ToString() ?? ""; }
		}

		public bool AsBool {
			get {
				bool value;
				return bool.TryParse(Value, out value) && value;
			}
		}

		public int AsInt {
			get {
				int value;
				return int.TryParse(Value, out value) ? value : 0;
			}
		}

		public JSONArray AsArray {
			get { return element?.ValueKind == JsonValueKind.Array ? new JSONArray(element) : null; }
		}

		public int Count {
			get { return element.Value.GetArrayLength(); }
		}

		public override string ToString() {
			return element?.GetRawText() ?? "null";
		}

		public static bool operator ==(JSONNode a, object b) {
			return IsNull(a) ? IsNull(b) : ReferenceEquals(a, b);
		}

		public static bool operator !=(JSONNode a, object b) {
			return !(a == b);
		}

		public override bool Equals(object other) {
			return this == other;
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		static bool IsNull(object node) {
			return ReferenceEquals(node, null) || (node is JSONNode && ((JSONNode)node).element == null);
		}
	}

	public class JSONArray : JSONNode {
		public JSONArray(JsonElement? element) : base(element) {
		}
	}
}
