using System.Collections.Generic;
using CalviLin;
using UnityEngine;

/// <summary>
/// Chooses the levels from the levels list: the tutorial's levels in order or a start level
/// first, then normal levels near a difficulty that rises with the height climbed, with challenge
/// levels mixed in and a reward level after each challenge, never the level just played.
/// </summary>
public class LevelsProvider : MonoBehaviour
{
	[SerializeField]
	private LevelsList levelsList = null;
	/// <summary>
	/// Height climbed at which the difficulty reaches 100.
	/// </summary>
	[SerializeField]
	private float maxDifficultyHeight = 2000;
	/// <summary>
	/// How far from the current difficulty a level's may be for it to be chosen.
	/// </summary>
	[SerializeField]
	private int difficultyRange = 15;
	[SerializeField, Range(0, 1)]
	private float challengeChance = 0.2f;

	private List<LevelInfo> candidates = new List<LevelInfo>();

	/// <summary>
	/// From 0 to 100 like LevelInfo.difficulty, following the round's height.
	/// </summary>
	public int CurrentDifficulty => Mathf.Clamp(Mathf.FloorToInt(Game.Round.Height * 100 / maxDifficultyHeight), 0, 100);

	private void Awake()
	{
		SetType(levelsList.tutorialLevels, LevelInfo.Type.Tutorial);
		SetType(levelsList.startLevels, LevelInfo.Type.Start);
		SetType(levelsList.normalLevels, LevelInfo.Type.Normal);
		SetType(levelsList.challengeLevels, LevelInfo.Type.Challenge);
		SetType(levelsList.rewardLevels, LevelInfo.Type.Reward);
	}

	private static void SetType(List<LevelInfo> levels, LevelInfo.Type type)
	{
		for (int i = 0; i < levels.Count; i++)
		{
			levels[i].type = type;
		}
	}

	/// <summary>
	/// The first tutorial level while the tutorial is to be shown, which makes this a tutorial
	/// round (Round clears that at PrepareGame, before this is asked); otherwise a start level.
	/// </summary>
	public LevelInfo GetFirstLevel()
	{
		if (Game.Settings.ShowTutorial && levelsList.tutorialLevels.Count > 0)
		{
			Game.Round.Tutorial = true;

			return levelsList.tutorialLevels[0];
		}

		return Pick(levelsList.startLevels, null, true);
	}

	public LevelInfo GetNextLevel(List<LevelInfo> history)
	{
		LevelInfo last = history.Count > 0 ? history[history.Count - 1] : null;

		if (last != null && last.type == LevelInfo.Type.Tutorial)
		{
			int next = levelsList.tutorialLevels.IndexOf(last) + 1;

			if (next < levelsList.tutorialLevels.Count)
			{
				return levelsList.tutorialLevels[next];
			}
		}

		if (last != null && last.type == LevelInfo.Type.Challenge && levelsList.rewardLevels.Count > 0)
		{
			return Pick(levelsList.rewardLevels, last, true);
		}

		// No challenges in a tutorial round, and only ones that suit the difficulty.
		if (!Game.Round.Tutorial && Random.Range(0f, 1f) < challengeChance)
		{
			LevelInfo challenge = Pick(levelsList.challengeLevels, last, false);

			if (challenge != null)
			{
				return challenge;
			}
		}

		return Pick(levelsList.normalLevels, last, true);
	}

	/// <summary>
	/// A random level within difficultyRange of the current difficulty, other than last; with none
	/// there, one of the nearest in difficulty when orNearest is set, else null. A list of one
	/// level gives it even when it is last.
	/// </summary>
	private LevelInfo Pick(List<LevelInfo> levels, LevelInfo last, bool orNearest)
	{
		int difficulty = CurrentDifficulty;

		candidates.Clear();

		foreach (LevelInfo level in levels)
		{
			if (level != last && Mathf.Abs(level.difficulty - difficulty) <= difficultyRange)
			{
				candidates.Add(level);
			}
		}

		if (candidates.Count == 0 && orNearest)
		{
			int nearest = int.MaxValue;

			foreach (LevelInfo level in levels)
			{
				int distance = Mathf.Abs(level.difficulty - difficulty);

				if ((level == last && levels.Count > 1) || distance > nearest)
				{
					continue;
				}

				if (distance < nearest)
				{
					nearest = distance;
					candidates.Clear();
				}

				candidates.Add(level);
			}
		}

		return candidates.Count > 0 ? candidates[Random.Range(0, candidates.Count)] : null;
	}
}
