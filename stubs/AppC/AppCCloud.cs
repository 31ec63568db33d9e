// Stand-in for the AppC Cloud plug-in (billing, ads, gamers): billing answers unpaid (the purchase
// view opens and nothing is bought); item counts per item id live in appc_items.json in the device
// folder, read at each call; the ad and gamers views are printed. Every view shown is recorded in
// AppCCloud.shown.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public class AppCCloud
{
	public enum API { InformationAnnounce, Store, Ad, Admob }

	// What was shown, in order: "PurchaseView", "AdView", "GamersView", "LeaderBoard 1086 42".
	public static List<string> shown = new List<string>();

	internal static void Show(string what)
	{
		shown.Add(what);
		Console.WriteLine("[AppC] " + what);
	}

	List<API> apis = new List<API>();
	string mediaKey;

	public PurchaseApi Purchase = new PurchaseApi();
	public AdApi Ad = new AdApi();
	public GamersApi Gamers = new GamersApi();

	public AppCCloud SetMK_iOS(string mediaKey)
	{
		this.mediaKey = mediaKey;
		return this;
	}

	public AppCCloud On(API api)
	{
		apis.Add(api);
		return this;
	}

	public AppCCloud Start()
	{
		Debug.Log("[AppC] started with " + string.Join(", ", apis));
		return this;
	}

	public class PurchaseApi
	{
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "appc_items.json"); } }

		static Dictionary<string, int> Load()
		{
			if (!File.Exists(FilePath)) return new Dictionary<string, int>();
			return JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, int>();
		}

		static void Store(Dictionary<string, int> counts)
		{
			File.WriteAllText(FilePath, JsonSerializer.Serialize(counts, new JsonSerializerOptions { WriteIndented = true }));
		}

		public int GetItemCount(string itemId)
		{
			int count;
			return Load().TryGetValue(itemId, out count) ? count : 0;
		}

		public void SetItemCount(string itemId, int count)
		{
			Dictionary<string, int> counts = Load();
			counts[itemId] = count;
			Store(counts);
		}

		public void AddItemCount(string itemId, int count)
		{
			SetItemCount(itemId, GetItemCount(itemId) + count);
		}

		public void OpenPurchaseView() { Show("PurchaseView"); }
	}

	public class AdApi
	{
		public bool IsForegroundAd() { return false; }
		public void OpenAdView() { Show("AdView"); }
	}

	public class GamersApi
	{
		public void SetLeaderBoard(int leaderBoardId, int score) { Show("LeaderBoard " + leaderBoardId + " " + score); }
		public void OpenGamersView() { Show("GamersView"); }
	}
}
