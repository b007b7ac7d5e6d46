// Stand-in for the Google Play Games plugin: a local player, achievements and leaderboards kept in a file, saved games in files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	/// <summary>
	/// The game service: sign-in succeeds at once (no network); progress and best scores are kept in a file under
	/// persistentDataPath, read when the platform is made and written at each report.
	/// </summary>
	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform instance;
		readonly LocalUser user = new LocalUser();
		readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();
		readonly Dictionary<string, (long score, string metadata)> best = new Dictionary<string, (long, string)>();
		internal PlayGamesClientConfiguration config;

		PlayGamesPlatform()
		{
			SavedGame = new SavedGameClient(this);
			if (File.Exists(StorePath))
				foreach (string[] f in File.ReadAllLines(StorePath).Select(line => line.Split('\t')))
				{
					if (f[0] == "achievement")
						achievements[f[1]] = new Achievement { id = f[1], percentCompleted = double.Parse(f[2], CultureInfo.InvariantCulture), lastReportedDate = new DateTime(long.Parse(f[3])) };
					else
						best[f[1]] = (long.Parse(f[2]), f[3]);
				}
		}

		static string StorePath => Path.Combine(Application.persistentDataPath, "playgames.txt");

		/// <summary>One tab-separated line an achievement (id, percent, date) and a best score (board, score, metadata).</summary>
		void Store()
		{
			File.WriteAllLines(StorePath, achievements.Values.Select(a => string.Join("\t", "achievement", a.id, a.percentCompleted.ToString("R", CultureInfo.InvariantCulture), a.lastReportedDate.Ticks))
				.Concat(best.Select(b => string.Join("\t", "score", b.Key, b.Value.score, b.Value.metadata))));
		}

		public static PlayGamesPlatform Instance => instance ??= new PlayGamesPlatform();

		internal static void Reset() => instance = null;

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			Instance.config = configuration;
		}

		/// <summary>Makes this platform Social.Active.</summary>
		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser => user;

		public SavedGameClient SavedGame { get; }

		public void SignOut()
		{
			user.authenticated = false;
			Console.WriteLine("[social] signed out");
		}

		/// <summary>Progress only grows; a signed-out player reports nothing.</summary>
		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (user.authenticated)
			{
				if (!achievements.TryGetValue(achievementID, out var a))
					achievements[achievementID] = a = new Achievement { id = achievementID };
				a.percentCompleted = Math.Max(a.percentCompleted, progress);
				a.lastReportedDate = DateTime.Now;
				Store();
			}
			callback?.Invoke(user.authenticated);
		}

		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			callback(achievements.Values.ToArray<IAchievement>());
		}

		/// <summary>Keeps the player's best score on each board.</summary>
		public void ReportScore(long score, string board, string metadata, Action<bool> callback)
		{
			if (user.authenticated && (!best.TryGetValue(board, out var old) || score > old.score))
			{
				best[board] = (score, metadata);
				Store();
			}
			callback?.Invoke(user.authenticated);
		}

		public void ShowAchievementsUI()
		{
			Console.WriteLine("[social] achievements UI:" + string.Concat(achievements.Values.Select(a => $" {a.id}={a.percentCompleted}%")));
		}

		public void ShowLeaderboardUI(string leaderboardId)
		{
			Console.WriteLine($"[social] leaderboard UI {leaderboardId}: " + (best.TryGetValue(leaderboardId, out var b) ? $"{b.score} ({b.metadata})" : "no score"));
		}

		class Achievement : IAchievement
		{
			public string id { get; set; }
			public double percentCompleted { get; set; }
			public bool completed => percentCompleted >= 100;
			public DateTime lastReportedDate { get; set; }
		}

		class LocalUser : ILocalUser
		{
			public bool authenticated { get; set; }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				Console.WriteLine("[social] signed in as the local player");
				callback?.Invoke(true);
			}
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	/// <summary>The client's options; only saved games can be switched on.</summary>
	public class PlayGamesClientConfiguration
	{
		internal bool savedGames;

		public class Builder
		{
			readonly PlayGamesClientConfiguration config = new PlayGamesClientConfiguration();

			public Builder EnableSavedGames()
			{
				config.savedGames = true;
				return this;
			}

			public PlayGamesClientConfiguration Build() => config;
		}
	}
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum SavedGameRequestStatus { Success, AuthenticationError, InternalError }
	public enum DataSource { ReadCacheOrNetwork }
	public enum ConflictResolutionStrategy { UseLongestPlaytime }

	/// <summary>A named save, as opened.</summary>
	public interface ISavedGameMetadata
	{
		string Filename { get; }
	}

	/// <summary>Changes to a save's description and playtime; the game sends an empty one.</summary>
	public struct SavedGameMetadataUpdate
	{
		public class Builder
		{
			public SavedGameMetadataUpdate Build() => new SavedGameMetadataUpdate();
		}
	}

	/// <summary>Keeps each named save's bytes in a file under persistentDataPath; callbacks run at once.
	/// One device holds the only copy, so there is no conflict to resolve.</summary>
	public class SavedGameClient
	{
		readonly PlayGamesPlatform platform;

		internal SavedGameClient(PlayGamesPlatform platform)
		{
			this.platform = platform;
		}

		static string PathOf(ISavedGameMetadata m) => Path.Combine(Application.persistentDataPath, "savedgame-" + m.Filename + ".bin");

		/// <summary>Needs a signed-in player and saved games enabled in the configuration.</summary>
		public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			if (!platform.localUser.authenticated)
				callback(SavedGameRequestStatus.AuthenticationError, null);
			else if (platform.config == null || !platform.config.savedGames)
				callback(SavedGameRequestStatus.InternalError, null);
			else
				callback(SavedGameRequestStatus.Success, new Metadata(filename));
		}

		/// <summary>A save never written reads as no bytes (an empty array), as on the real service.</summary>
		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
		{
			completedCallback(SavedGameRequestStatus.Success, File.Exists(PathOf(metadata)) ? File.ReadAllBytes(PathOf(metadata)) : new byte[0]);
		}

		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllBytes(PathOf(metadata), updatedBinaryData);
			callback(SavedGameRequestStatus.Success, metadata);
		}

		public void Delete(ISavedGameMetadata metadata)
		{
			if (File.Exists(PathOf(metadata)))
				File.Delete(PathOf(metadata));
		}

		record Metadata(string Filename) : ISavedGameMetadata;
	}
}
