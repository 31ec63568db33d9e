// Stand-in for the Kii Cloud SDK's KiiUser: register, log in and out against the server folder
// (see Kii.cs). Each login makes a new access token; CurrentUser is the logged-in user.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

namespace KiiCorp.Cloud.Storage
{
	public class KiiUser
	{
		static KiiUser currentUser = null;
		static string accessToken = null;

		public static KiiUser CurrentUser { get { return currentUser; } }
		public static string AccessToken { get { return accessToken; } }

		string id;
		string name;

		KiiUser(string id, string name)
		{
			this.id = id;
			this.name = name;
		}

		public string ID { get { return id; } }
		public string Username { get { return name; } }

		public class Builder
		{
			string name;
			internal Builder(string name) { this.name = name; }
			public KiiUser Build() { return new KiiUser(null, name); }
		}

		public static Builder BuilderWithName(string name)
		{
			if (string.IsNullOrEmpty(name)) throw new ArgumentException("A user name is required");
			return new Builder(name);
		}

		/// <summary>
		/// Register leaves CurrentUser and AccessToken unset in this stub, so the new user must
		/// still call LogIn, unlike the Kii SDK, which logs the user in once registration succeeds.
		/// </summary>
		public void Register(string password, KiiUserCallback callback)
		{
			Exception error = null;
			try {
				if (id != null) throw new CloudException(400, "User " + name + " is already registered");
				if (string.IsNullOrEmpty(password)) throw new CloudException(400, "A password is required");
				if (Find(name) != null) throw new CloudException(409, "User " + name + " already exists");
				string newId = KiiServer.NewId();
				KiiServer.Write(UserFile(newId), new Dictionary<string, object> {
					{ "id", newId }, { "name", name }, { "password", password }, { "accessToken", null } });
				id = newId;
				Debug.Log("[Kii] registered user " + name + " (" + id + ")");
			}
			catch (Exception e) { error = e; }
			if (callback != null) callback(this, error);
		}

		public static void LogIn(string name, string password, KiiUserCallback callback)
		{
			KiiUser user = null;
			Exception error = null;
			try {
				string file = Find(name);
				Dictionary<string, object> fields = file == null ? null : KiiServer.Read(file);
				if (fields == null || (string)fields["password"] != password) throw new CloudException(400, "Wrong user name or password");
				string token = NewToken();
				fields["accessToken"] = token;
				KiiServer.Write(file, fields);
				user = new KiiUser((string)fields["id"], name);
				currentUser = user;
				accessToken = token;
			}
			catch (Exception e) { error = e; }
			if (callback != null) callback(user, error);
		}

		public static void LogOut()
		{
			currentUser = null;
			accessToken = null;
		}

		public KiiBucket Bucket(string bucketName)
		{
			if (id == null) throw new InvalidOperationException("User " + name + " is not registered");
			return new KiiBucket(id, bucketName);
		}

		static string UserFile(string userId) { return Path.Combine(KiiServer.UserDir(userId), "user.json"); }

		static string Find(string userName)
		{
			if (string.IsNullOrEmpty(userName)) return null;
			foreach (string file in KiiServer.UserFiles())
				if ((KiiServer.Read(file).TryGetValue("name", out object n) ? n as string : null) == userName) return file;
			return null;
		}

		static string NewToken()
		{
			return Convert.ToBase64String(RandomNumberGenerator.GetBytes(24)).Replace('+', '-').Replace('/', '_');
		}
	}
}
