// Stand-in for the Kii Cloud SDK: Kii (initialize, app buckets), KiiInitializeBehaviour, the
// callbacks, and the folder that plays the server. Setting: GAME_CLOUD_DIR is the server folder,
// default ./cloud under the working directory, read at each call.
// Server layout:
//   {cloud}/users/{userId}/user.json                              a user: id, name, password, accessToken
//   {cloud}/buckets/{bucket}/objects/{id}.json                    kiicloud://buckets/{bucket}/objects/{id}
//   {cloud}/users/{userId}/buckets/{bucket}/objects/{id}.json     kiicloud://users/{userId}/buckets/{bucket}/objects/{id}
// An object file is one JSON object of its fields. Strings, true/false, null, whole numbers (read
// back as int, or long when too big) and numbers with a point or exponent (read back as double) are
// written plainly, so an operator can write one by hand. Any other type keeps its type in a
// wrapper: {"$type": "DateTime", "value": "2024-05-01T12:00:00.0000000Z"}, {"$type": "Int64",
// "value": "123"}, with the System type's name and its invariant text (DateTime round-trip "o").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.RegularExpressions;
using KiiCorp.Cloud.Storage;
using UnityEngine;

namespace KiiCorp.Cloud.Storage
{
	public delegate void KiiUserCallback(KiiUser user, Exception exception);
	public delegate void KiiObjectCallback(KiiObject obj, Exception exception);

	// What the server answers on failure; Status is the HTTP-like code (400, 401, 403, 404, 409).
	public class CloudException : Exception
	{
		public int Status;
		public CloudException(int status, string message) : base(message) { Status = status; }
	}

	public static class Kii
	{
		public enum Site { US, JP, CN, SG }

		internal static string appId = null;
		internal static string appKey = null;
		internal static Site site = Site.US;

		public static void Initialize(string appId, string appKey, Site site)
		{
			Kii.appId = appId;
			Kii.appKey = appKey;
			Kii.site = site;
			Debug.Log("[Kii] initialized (" + site + ", server folder " + KiiServer.Root + ")");
		}

		public static KiiBucket Bucket(string name) { return new KiiBucket(null, name); }
	}

	// The server folder and the JSON form of a field set.
	internal static class KiiServer
	{
		static Regex safeName = new Regex(@"^[A-Za-z0-9_\-.]+$");

		internal static string Root { get { return Application.SettingFolder("GAME_CLOUD_DIR", "cloud"); } }

		internal static string CheckName(string name, string what)
		{
			if (name == null || !safeName.IsMatch(name) || name.Trim('.').Length == 0)
				throw new ArgumentException("Invalid " + what + ": '" + name + "'");
			return name;
		}

		internal static string UserDir(string userId) { return Path.Combine(Root, "users", userId); }

		internal static string ObjectsDir(string userId, string bucket)
		{
			string owner = userId == null ? Root : UserDir(userId);
			return Path.Combine(owner, "buckets", bucket, "objects");
		}

		// A user's buckets answer only that user, logged in.
		internal static void CheckAccess(string userId)
		{
			if (userId == null) return;
			KiiUser user = KiiUser.CurrentUser;
			if (user == null || user.ID != userId) throw new CloudException(403, "Not logged in as the owner of user " + userId);
		}

		internal static Dictionary<string, object> Read(string path)
		{
			Dictionary<string, object> fields = new Dictionary<string, object>();
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
				foreach (JsonProperty p in doc.RootElement.EnumerateObject())
					fields[p.Name] = Decode(p.Value);
			return fields;
		}

		internal static void Write(string path, Dictionary<string, object> fields)
		{
			MemoryStream stream = new MemoryStream();
			JsonWriterOptions options = new JsonWriterOptions { Indented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
			using (Utf8JsonWriter w = new Utf8JsonWriter(stream, options)) {
				w.WriteStartObject();
				foreach (KeyValuePair<string, object> f in fields) {
					w.WritePropertyName(f.Key);
					Encode(w, f.Value);
				}
				w.WriteEndObject();
			}
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, stream.ToArray());
		}

		static void Encode(Utf8JsonWriter w, object v)
		{
			if (v == null) w.WriteNullValue();
			else if (v is string s) w.WriteStringValue(s);
			else if (v is bool b) w.WriteBooleanValue(b);
			else if (v is int i) w.WriteNumberValue(i);
			else if (v is double d && double.IsFinite(d)) {
				string text = d.ToString("R", CultureInfo.InvariantCulture);
				w.WriteRawValue(text.IndexOfAny(new[] { '.', 'E', 'e' }) < 0 ? text + ".0" : text);
			}
			else if (v is DateTime t) Wrap(w, "DateTime", t.ToString("o", CultureInfo.InvariantCulture));
			else if (v is IConvertible && v.GetType().Namespace == "System") Wrap(w, v.GetType().Name, Convert.ToString(v, CultureInfo.InvariantCulture));
			else throw new NotSupportedException("A cloud object cannot hold a value of type " + v.GetType());
		}

		static void Wrap(Utf8JsonWriter w, string type, string value)
		{
			w.WriteStartObject();
			w.WriteString("$type", type);
			w.WriteString("value", value);
			w.WriteEndObject();
		}

		static object Decode(JsonElement e)
		{
			switch (e.ValueKind) {
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			case JsonValueKind.Null: return null;
			case JsonValueKind.Number:
				int i; long l;
				if (e.GetRawText().IndexOfAny(new[] { '.', 'E', 'e' }) >= 0) return e.GetDouble();
				if (e.TryGetInt32(out i)) return i;
				if (e.TryGetInt64(out l)) return l;
				return e.GetDouble();
			}
			JsonElement type, value;
			if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty("$type", out type) && e.TryGetProperty("value", out value)) {
				string name = type.GetString(), text = value.GetString();
				if (name == "DateTime") return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
				Type t = Type.GetType("System." + name);
				if (t == null || !typeof(IConvertible).IsAssignableFrom(t)) throw new FormatException("Unknown value type '" + name + "'");
				return Convert.ChangeType(text, t, CultureInfo.InvariantCulture);
			}
			return e.GetRawText();
		}

		internal static string NewId() { return Guid.NewGuid().ToString(); }

		internal static IEnumerable<string> UserFiles()
		{
			string dir = Path.Combine(Root, "users");
			if (!Directory.Exists(dir)) return Enumerable.Empty<string>();
			return Directory.GetDirectories(dir).Select(d => Path.Combine(d, "user.json")).Where(File.Exists);
		}
	}
}

namespace KiiCorp.Cloud.Unity
{
	public class KiiInitializeBehaviour : MonoBehaviour
	{
		public string AppID;
		public string AppKey;
		public Kii.Site Site;

		public virtual void Awake() { Kii.Initialize(AppID, AppKey, Site); }
	}
}
