// Stands in for the game's web server data and scripts (config/dodger/*.php): what each request stores and answers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace GameServer
{
	public sealed class Reply
	{
		public int Status;
		public string ContentType;
		public byte[] Body;

		public static Reply Of(string text, string contentType = "text/plain; charset=utf-8", int status = 200)
			=> new Reply { Status = status, ContentType = contentType, Body = Encoding.UTF8.GetBytes(text) };
	}

	public class GameData
	{
		const string Root = "/config/dodger/";
		const int TopRows = 5;

		sealed class ScoreEntry { public string Id, Name; public int Score, MpScore; public DateTime When; }

		readonly object sync = new object();
		readonly List<ScoreEntry> scores = new List<ScoreEntry>();
		readonly Dictionary<string, int> coins = new Dictionary<string, int>();
		readonly Dictionary<string, List<KeyValuePair<string, int>>> challenges = new Dictionary<string, List<KeyValuePair<string, int>>>();
		readonly Dictionary<string, Dictionary<string, int>> fbAchievements = new Dictionary<string, Dictionary<string, int>>();
		byte[] zip;

		public string AchievementsJson { get; private set; } = "[]";

		public static string DataDirectory => Path.Combine(AppContext.BaseDirectory, "data");

		public static GameData Load() => Load(DataDirectory, DateTime.UtcNow);

		// scores.tsv: id, name, score, mpScore, days ago (lines starting with # are comments); achievements.json: the definitions.
		public static GameData Load(string dataDir, DateTime now)
		{
			var data = new GameData();
			string tsv = Path.Combine(dataDir, "scores.tsv");
			if (File.Exists(tsv))
			{
				foreach (string line in File.ReadAllLines(tsv))
				{
					if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
					string[] c = line.Split('\t');
					double days = double.Parse(c[4], CultureInfo.InvariantCulture);
					data.PublishScore(c[0], c[1], int.Parse(c[2], CultureInfo.InvariantCulture), int.Parse(c[3], CultureInfo.InvariantCulture), now - TimeSpan.FromDays(days));
				}
			}
			string json = Path.Combine(dataDir, "achievements.json");
			if (File.Exists(json)) data.SetAchievements(File.ReadAllText(json));
			return data;
		}

		public void SetAchievements(string json)
		{
			using (JsonDocument.Parse(json)) { }
			lock (sync) { AchievementsJson = json; zip = null; }
		}

		public IReadOnlyList<string> AchievementImages()
		{
			using var doc = JsonDocument.Parse(AchievementsJson);
			return doc.RootElement.EnumerateArray()
				.Select(a => a.TryGetProperty("image", out var i) ? i.GetString() : "")
				.Where(s => !string.IsNullOrEmpty(s)).Distinct().ToList();
		}

		// The achievements' images: data/blank.png (a blank placeholder, as the game's own art) under each image name.
		public byte[] AchievementsZip()
		{
			lock (sync)
			{
				if (zip != null) return zip;
				var ms = new MemoryStream();
				using (var archive = new ZipArchive(ms, ZipArchiveMode.Create, true))
				{
					byte[] png = File.ReadAllBytes(Path.Combine(DataDirectory, "blank.png"));
					foreach (string image in AchievementImages())
					{
						using var s = archive.CreateEntry(image + ".png").Open();
						s.Write(png, 0, png.Length);
					}
				}
				return zip = ms.ToArray();
			}
		}

		public void PublishScore(string id, string name, int score, int mpScore, DateTime when)
		{
			lock (sync) scores.Add(new ScoreEntry { Id = id ?? "", Name = Clean(name), Score = score, MpScore = mpScore, When = when });
		}

		// Rows "own\tindex\tname\tscore" joined by "</br>": the top 5 of the period, then (when ranked below them)
		// a "0\t-1\t\t-1" gap row unless adjacent, then the caller's own row. Each player counts with the best score
		// published in the period; ties go to whoever published it first.
		public string GetScores(string id, bool multiplayer, string time, DateTime now)
		{
			DateTime from = DateTime.MinValue;
			if (string.Equals(time, "Day", StringComparison.OrdinalIgnoreCase)) from = now - TimeSpan.FromDays(1);
			else if (string.Equals(time, "Week", StringComparison.OrdinalIgnoreCase)) from = now - TimeSpan.FromDays(7);

			List<(string Id, string Name, int Value, DateTime When)> ranked;
			lock (sync)
			{
				ranked = scores.Where(e => e.When >= from).GroupBy(e => e.Id).Select(g =>
				{
					int best = g.Max(e => multiplayer ? e.MpScore : e.Score);
					DateTime first = g.Where(e => (multiplayer ? e.MpScore : e.Score) == best).Min(e => e.When);
					string name = g.OrderBy(e => e.When).Last().Name;
					return (g.Key, name, best, first);
				}).OrderByDescending(r => r.best).ThenBy(r => r.first).ThenBy(r => r.Key, StringComparer.Ordinal).ToList();
			}

			int own = ranked.FindIndex(r => r.Id == (id ?? ""));
			var rows = new List<string>();
			for (int i = 0; i < Math.Min(TopRows, ranked.Count); i++)
				rows.Add(Row(i == own, i, ranked[i]));
			if (own >= TopRows)
			{
				if (own > TopRows) rows.Add("0\t-1\t\t-1");
				rows.Add(Row(true, own, ranked[own]));
			}
			return string.Join("</br>", rows);
		}

		static string Row(bool own, int index, (string Id, string Name, int Value, DateTime When) r)
			=> (own ? "1" : "0") + "\t" + (index + 1) + "\t" + r.Name + "\t" + r.Value;

		public void PublishCoins(string id, int count) { lock (sync) coins[id ?? ""] = count; }

		public int? GetCoins(string id) { lock (sync) return coins.TryGetValue(id ?? "", out int c) ? c : null; }

		public void PublishChallenge(string fbid, string challengeId, int completed)
		{
			lock (sync)
			{
				if (!challenges.TryGetValue(fbid ?? "", out var list)) challenges[fbid ?? ""] = list = new List<KeyValuePair<string, int>>();
				int i = list.FindIndex(p => p.Key == challengeId);
				var entry = new KeyValuePair<string, int>(challengeId ?? "", completed);
				if (i >= 0) list[i] = entry; else list.Add(entry);
			}
		}

		public string GetChallenges(string fbid)
		{
			lock (sync)
			{
				if (!challenges.TryGetValue(fbid ?? "", out var list)) return "[]";
				return JsonSerializer.Serialize(list.Select(p => new Dictionary<string, object> { ["challengeid"] = p.Key, ["completed"] = p.Value }));
			}
		}

		public void PublishAchievement(string fbid, string sku, int completed)
		{
			lock (sync)
			{
				if (!fbAchievements.TryGetValue(fbid ?? "", out var map)) fbAchievements[fbid ?? ""] = map = new Dictionary<string, int>();
				map[sku ?? ""] = completed;
			}
		}

		// Answers a request by its path and query ("/config/dodger/getscore20.php?id=..."); 404 for anything unknown.
		public Reply Answer(string pathAndQuery, DateTime now)
		{
			string path = pathAndQuery ?? "";
			string query = "";
			int q = path.IndexOf('?');
			if (q >= 0) { query = path.Substring(q + 1); path = path.Substring(0, q); }
			var p = ParseQuery(query);
			string Arg(string key) => p.TryGetValue(key, out string v) ? v : "";

			switch (path.StartsWith(Root, StringComparison.Ordinal) ? path.Substring(Root.Length) : null)
			{
				case "publishscore20.php":
					PublishScore(Arg("id"), Arg("name"), Int(Arg("score")), Int(Arg("mpScore")), now);
					return Reply.Of("OK");
				case "getscore20.php":
					return Reply.Of(GetScores(Arg("id"), string.Equals(Arg("multiplayer"), "True", StringComparison.OrdinalIgnoreCase), Arg("time"), now));
				case "getachievements.php":
					return Reply.Of(AchievementsJson, "application/json; charset=utf-8");
				case "achievements/achievements.zip":
					return new Reply { Status = 200, ContentType = "application/zip", Body = AchievementsZip() };
				case "publishcoins.php":
					PublishCoins(Arg("id"), Int(Arg("coins")));
					return Reply.Of("OK");
				case "facebook/publishchallenges.php":
					PublishChallenge(Arg("fbid"), Arg("challengeid"), Flag(Arg("completed")));
					return Reply.Of("OK");
				case "facebook/getchallenges.php":
					return Reply.Of(GetChallenges(Arg("fbid")), "application/json; charset=utf-8");
				case "publishachievement.php":
					PublishAchievement(Arg("fbid"), Arg("sku"), Flag(Arg("completed")));
					return Reply.Of("OK");
				default:
					return Reply.Of("Not Found", status: 404);
			}
		}

		public static Dictionary<string, string> ParseQuery(string query)
		{
			var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (string part in (query ?? "").Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = part.IndexOf('=');
				string key = Decode(eq < 0 ? part : part.Substring(0, eq));
				result[key] = eq < 0 ? "" : Decode(part.Substring(eq + 1));
			}
			return result;
		}

		static string Decode(string s) => Uri.UnescapeDataString(s.Replace('+', ' '));

		static int Int(string s) => int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : 0;

		static int Flag(string s) => s == "1" || string.Equals(s, "true", StringComparison.OrdinalIgnoreCase) ? 1 : Int(s);

		static string Clean(string name) => (name ?? "").Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' ').Replace("</br>", " ");
	}
}
