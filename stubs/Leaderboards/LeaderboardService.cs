// Stand-in for the online leaderboard service: keeps the scores this game submits (the local player only) in a small file next to the save and answers board requests with ranks.
using System;
using System.Collections.Generic;
using System.IO;

public static class LeaderboardService
{
	public enum RequestType { AroundUser, Global, Friends }

	public struct Entry
	{
		public int rank;
		public string name;
		public int score;
	}

	private const string StoreFileName = "leaderboards.txt";

	// Used when there is no save folder to keep the file in: board -> player -> score.
	private static Dictionary<string, Dictionary<string, int>> memoryStore = new Dictionary<string, Dictionary<string, int>>();

	public static string UserName
	{
		get
		{
			string name = Environment.UserName;
			return string.IsNullOrEmpty(name) ? "Player" : name;
		}
	}

	/// <summary>
	/// Submits the local player's score; a board keeps each player's best score.
	/// </summary>
	public static void UploadScore(string board, int score)
	{
		Dictionary<string, Dictionary<string, int>> store = Load();

		if (!store.ContainsKey(board))
		{
			store[board] = new Dictionary<string, int>();
		}

		int best;
		if (store[board].TryGetValue(UserName, out best) && best >= score)
		{
			return;
		}

		store[board][UserName] = score;
		Save(store);
	}

	/// <summary>
	/// Global: ranks start..end (rank 1 is the best). AroundUser: ranks from the player's rank
	/// plus start to plus end (nothing when the player has no score). Friends: the player's
	/// friends with their ranks; no friends list exists here, so that is the player alone.
	/// </summary>
	public static Entry[] DownloadEntries(string board, RequestType request, int start, int end)
	{
		Dictionary<string, Dictionary<string, int>> store = Load();
		List<Entry> ranked = new List<Entry>();

		if (store.ContainsKey(board))
		{
			foreach (KeyValuePair<string, int> score in store[board])
			{
				Entry entry = new Entry();
				entry.name = score.Key;
				entry.score = score.Value;
				ranked.Add(entry);
			}
		}

		ranked.Sort(delegate(Entry a, Entry b)
		{
			return a.score != b.score ? b.score.CompareTo(a.score) : string.CompareOrdinal(a.name, b.name);
		});

		int userRank = 0;
		for (int i = 0; i < ranked.Count; i++)
		{
			Entry entry = ranked[i];
			entry.rank = i + 1;
			ranked[i] = entry;

			if (entry.name == UserName)
			{
				userRank = entry.rank;
			}
		}

		List<Entry> result = new List<Entry>();

		foreach (Entry entry in ranked)
		{
			switch (request)
			{
			case RequestType.Global:
				if (entry.rank >= start && entry.rank <= end) result.Add(entry);
				break;
			case RequestType.AroundUser:
				if (userRank > 0 && entry.rank >= userRank + start && entry.rank <= userRank + end) result.Add(entry);
				break;
			case RequestType.Friends:
				if (entry.name == UserName) result.Add(entry);
				break;
			}
		}

		return result.ToArray();
	}

	/// <summary>
	/// The file sits in the save's folder: the save path with its file name replaced.
	/// </summary>
	private static string StorePath()
	{
		S_Settings settings = S_Settings.Instance;

		if (settings == null || string.IsNullOrEmpty(settings.saveFilePath) || !settings.saveFilePath.EndsWith(settings.saveFileName))
		{
			return null;
		}

		return settings.saveFilePath.Substring(0, settings.saveFilePath.Length - settings.saveFileName.Length) + StoreFileName;
	}

	// One line per score: board, player name and score, separated by tabs.
	private static Dictionary<string, Dictionary<string, int>> Load()
	{
		string path = StorePath();

		if (path == null)
		{
			return memoryStore;
		}

		Dictionary<string, Dictionary<string, int>> store = new Dictionary<string, Dictionary<string, int>>();

		if (File.Exists(path))
		{
			foreach (string line in File.ReadAllLines(path))
			{
				string[] parts = line.Split('\t');
				int score;

				if (parts.Length == 3 && int.TryParse(parts[2], out score))
				{
					if (!store.ContainsKey(parts[0]))
					{
						store[parts[0]] = new Dictionary<string, int>();
					}
					store[parts[0]][parts[1]] = score;
				}
			}
		}

		return store;
	}

	private static void Save(Dictionary<string, Dictionary<string, int>> store)
	{
		string path = StorePath();

		if (path == null)
		{
			return;
		}

		List<string> lines = new List<string>();
		foreach (KeyValuePair<string, Dictionary<string, int>> board in store)
		{
			foreach (KeyValuePair<string, int> score in board.Value)
			{
				lines.Add(board.Key + "\t" + score.Key + "\t" + score.Value);
			}
		}

		string directory = Path.GetDirectoryName(path);
		if (!string.IsNullOrEmpty(directory))
		{
			Directory.CreateDirectory(directory);
		}

		File.WriteAllLines(path, lines.ToArray());
	}
}
