// Stand-in for UnityEngine's Social API and the UnityEngine.SocialPlatforms interfaces the game calls.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	/// <summary>Forwards to the active social platform.</summary>
	public static class Social
	{
		static ISocialPlatform active;

		/// <summary>The platform set by PlayGamesPlatform.Activate; before that, the Play Games one is the only there is.</summary>
		internal static void Reset() => active = null;

		public static ISocialPlatform Active
		{
			get => active ??= GooglePlayGames.PlayGamesPlatform.Instance;
			set => active = value;
		}

		public static ILocalUser localUser => Active.localUser;

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Active.ReportProgress(achievementID, progress, callback);
		}

		public static void LoadAchievements(Action<IAchievement[]> callback)
		{
			Active.LoadAchievements(callback);
		}

		public static void ShowAchievementsUI()
		{
			Active.ShowAchievementsUI();
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	/// <summary>A game service: its player, achievements and their UI.</summary>
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void LoadAchievements(Action<IAchievement[]> callback);
		void ShowAchievementsUI();
	}

	/// <summary>The player on this device.</summary>
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	/// <summary>An achievement's progress as the service keeps it.</summary>
	public interface IAchievement
	{
		string id { get; }
		double percentCompleted { get; }
		bool completed { get; }
		DateTime lastReportedDate { get; }
	}
}
