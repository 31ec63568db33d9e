// Stand-in for the Kii Cloud SDK's KiiBucket, KiiObject, KiiQuery and KiiQueryResult: one JSON
// file per object in the server folder (layout and format in Kii.cs). Save, SaveAllFields and
// Refresh answer their callback before they return, a failure as its exception; Query and Delete
// are synchronous and throw.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace KiiCorp.Cloud.Storage
{
	// Every query answers all the objects of the bucket.
	public class KiiQuery
	{
	}

	public class KiiQueryResult<T> : List<T>
	{
	}

	public class KiiBucket
	{
		string userId;
		string name;

		internal KiiBucket(string userId, string name)
		{
			this.userId = userId;
			this.name = KiiServer.CheckName(name, "bucket name");
		}

		public string Name { get { return name; } }

		public KiiObject NewKiiObject() { return new KiiObject(userId, name, null); }
		public KiiObject NewKiiObject(string id) { return new KiiObject(userId, name, KiiServer.CheckName(id, "object id")); }

		public KiiQueryResult<KiiObject> Query(KiiQuery query)
		{
			KiiServer.CheckAccess(userId);
			KiiQueryResult<KiiObject> result = new KiiQueryResult<KiiObject>();
			string dir = KiiServer.ObjectsDir(userId, name);
			if (!Directory.Exists(dir)) return result;
			foreach (string file in Directory.GetFiles(dir, "*.json").OrderBy(f => f, StringComparer.Ordinal)) {
				KiiObject obj = new KiiObject(userId, name, Path.GetFileNameWithoutExtension(file));
				obj.fields = KiiServer.Read(file);
				obj.onServer = true;
				result.Add(obj);
			}
			return result;
		}
	}

	public class KiiObject
	{
		/// <summary>The server's request log: every object URI that was refreshed, in order.</summary>
		public static List<Uri> refreshed = new List<Uri>();

		internal Dictionary<string, object> fields = new Dictionary<string, object>();
		internal bool onServer;
		string userId;
		string bucket;
		string id;

		internal KiiObject(string userId, string bucket, string id)
		{
			this.userId = userId;
			this.bucket = bucket;
			this.id = id;
		}

		public object this[string key]
		{
			get
			{
				object value;
				if (!fields.TryGetValue(key, out value)) throw new KeyNotFoundException("The object has no field '" + key + "'");
				return value;
			}
			set { fields[key] = value; }
		}

		// Null until the object has an id (an object made by NewKiiObject() gets one when first saved).
		public Uri Uri
		{
			get
			{
				if (id == null) return null;
				string owner = userId == null ? "" : "users/" + userId + "/";
				return new Uri("kiicloud://" + owner + "buckets/" + bucket + "/objects/" + id);
			}
		}

		public static KiiObject CreateByUri(Uri uri)
		{
			if (uri == null) throw new ArgumentNullException("uri");
			string text = uri.OriginalString;
			string[] parts = text.StartsWith("kiicloud://") ? text.Substring("kiicloud://".Length).TrimEnd('/').Split('/') : new string[0];
			if (parts.Length == 4 && parts[0] == "buckets" && parts[2] == "objects")
				return new KiiObject(null, KiiServer.CheckName(parts[1], "bucket name"), KiiServer.CheckName(parts[3], "object id"));
			if (parts.Length == 6 && parts[0] == "users" && parts[2] == "buckets" && parts[4] == "objects")
				return new KiiObject(KiiServer.CheckName(parts[1], "user id"), KiiServer.CheckName(parts[3], "bucket name"), KiiServer.CheckName(parts[5], "object id"));
			throw new ArgumentException("Not a KiiObject URI: " + text);
		}

		string FilePath { get { return Path.Combine(KiiServer.ObjectsDir(userId, bucket), id + ".json"); } }

		// Writes the fields of this instance over the ones the server has; the server keeps the rest.
		public void Save(KiiObjectCallback callback)
		{
			Run(callback, () => {
				KiiServer.CheckAccess(userId);
				if (id == null) id = KiiServer.NewId();
				Dictionary<string, object> merged = File.Exists(FilePath) ? KiiServer.Read(FilePath) : new Dictionary<string, object>();
				foreach (KeyValuePair<string, object> f in fields) merged[f.Key] = f.Value;
				KiiServer.Write(FilePath, merged);
				fields = merged;
			});
		}

		// Replaces the server's object with this instance's fields. Without overwrite, it fails when
		// the server already has the object and this instance never saved or refreshed it.
		public void SaveAllFields(bool overwrite, KiiObjectCallback callback)
		{
			Run(callback, () => {
				KiiServer.CheckAccess(userId);
				if (id == null) id = KiiServer.NewId();
				if (!overwrite && !onServer && File.Exists(FilePath)) throw new CloudException(409, "Object " + Uri + " already exists");
				KiiServer.Write(FilePath, fields);
			});
		}

		// Fills this instance with the server's fields.
		public void Refresh(KiiObjectCallback callback)
		{
			if (Uri != null) refreshed.Add(Uri);
			Run(callback, () => {
				KiiServer.CheckAccess(userId);
				if (id == null || !File.Exists(FilePath)) throw new CloudException(404, "Object " + (Uri == null ? "(never saved)" : Uri.ToString()) + " not found");
				fields = KiiServer.Read(FilePath);
			});
		}

		public void Delete()
		{
			KiiServer.CheckAccess(userId);
			if (id == null || !File.Exists(FilePath)) throw new CloudException(404, "Object " + (Uri == null ? "(never saved)" : Uri.ToString()) + " not found");
			File.Delete(FilePath);
			onServer = false;
		}

		void Run(KiiObjectCallback callback, Action work)
		{
			Exception error = null;
			try {
				work();
				onServer = true;
			}
			catch (Exception e) { error = e; }
			if (callback != null) callback(this, error);
		}
	}
}
