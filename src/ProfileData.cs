using System;
using UnityEngine;

/// <summary>
/// The player's saved profile: records, all-time counts, flowers, flags and per-character data,
/// stored as JSON. Holds no Unity objects, so ToJSON can run on a worker thread.
/// </summary>
[Serializable]
public class ProfileData
{
	/// <summary>
	/// Number of latest scores kept in ScoreHistory.
	/// </summary>
	public const int SCORE_HISTORY_LENGTH = 10;

	[SerializeField] private int gamesPlayed;
	[SerializeField] private bool[] availableCharacters;
	[SerializeField] private int[] gamesPlayedWithCharacter;
	[SerializeField] private int[] scoreHistory = new int[SCORE_HISTORY_LENGTH];
	[SerializeField] private int bestScore;
	[SerializeField] private int bestHeight;
	[SerializeField] private int bestStars;
	[SerializeField] private int bestFlowers;
	[SerializeField] private int lastHeight;
	[SerializeField] private bool lastRevived;
	[SerializeField] private int flowers;
	[SerializeField] private int allTimeFlowers;
	[SerializeField] private int allTimeStars;
	[SerializeField] private int allTimeHeight;
	[SerializeField] private int allTimeJumps;
	[SerializeField] private int allTimeRevived;
	[SerializeField] private int allTimeMagnets;
	[SerializeField] private int allTimePowerJumps;
	[SerializeField] private int batsEncountered;
	[SerializeField] private string yesterdayGameDate = "";
	[SerializeField] private int subsequentDaysPlayed;
	[SerializeField] private bool itemBought;
	[SerializeField] private bool tutorialPlayed;
	[SerializeField] private bool powerUpsTutorialPlayed;
	[SerializeField] private bool adsRemoved;

	/// <summary>
	/// Per-character arrays get one entry per character; only character 0 starts available.
	/// </summary>
	public ProfileData(int numCharacters)
	{
		availableCharacters = new bool[numCharacters];
		gamesPlayedWithCharacter = new int[numCharacters];
		if (numCharacters > 0)
		{
			availableCharacters[0] = true;
		}
	}

	public string ToJSON()
	{
		return JsonUtility.ToJson(this);
	}

	/// <summary>
	/// Overwrites the fields present in the JSON; arrays are grown back to their sizes if shorter.
	/// </summary>
	public void FromJSON(string json)
	{
		var numCharacters = availableCharacters.Length;
		JsonUtility.FromJsonOverwrite(json, this);
		Fit(ref availableCharacters, numCharacters);
		Fit(ref gamesPlayedWithCharacter, numCharacters);
		Fit(ref scoreHistory, SCORE_HISTORY_LENGTH);
		if (yesterdayGameDate == null)
		{
			yesterdayGameDate = "";
		}
	}

	private static void Fit<T>(ref T[] array, int length)
	{
		if (array == null)
		{
			array = new T[length];
		}
		else if (array.Length < length)
		{
			Array.Resize(ref array, length);
		}
	}

	/// <summary>
	/// Merges another copy (the cloud save) into this one, leaving it unchanged: records and
	/// all-time counts take the larger, flags and characters take either, and flowers, games
	/// played, history and the daily streak come from the copy with more games played.
	/// </summary>
	public void Join(ProfileData other)
	{
		if (other.gamesPlayed > gamesPlayed)
		{
			gamesPlayed = other.gamesPlayed;
			flowers = other.flowers;
			scoreHistory = (int[]) other.scoreHistory.Clone();
			lastHeight = other.lastHeight;
			lastRevived = other.lastRevived;
			yesterdayGameDate = other.yesterdayGameDate;
			subsequentDaysPlayed = other.subsequentDaysPlayed;
		}

		bestScore = Math.Max(bestScore, other.bestScore);
		bestHeight = Math.Max(bestHeight, other.bestHeight);
		bestStars = Math.Max(bestStars, other.bestStars);
		bestFlowers = Math.Max(bestFlowers, other.bestFlowers);
		allTimeFlowers = Math.Max(allTimeFlowers, other.allTimeFlowers);
		allTimeStars = Math.Max(allTimeStars, other.allTimeStars);
		allTimeHeight = Math.Max(allTimeHeight, other.allTimeHeight);
		allTimeJumps = Math.Max(allTimeJumps, other.allTimeJumps);
		allTimeRevived = Math.Max(allTimeRevived, other.allTimeRevived);
		allTimeMagnets = Math.Max(allTimeMagnets, other.allTimeMagnets);
		allTimePowerJumps = Math.Max(allTimePowerJumps, other.allTimePowerJumps);
		batsEncountered = Math.Max(batsEncountered, other.batsEncountered);

		for (int i = 0; i < gamesPlayedWithCharacter.Length && i < other.gamesPlayedWithCharacter.Length; i++)
		{
			gamesPlayedWithCharacter[i] = Math.Max(gamesPlayedWithCharacter[i], other.gamesPlayedWithCharacter[i]);
		}

		for (int i = 0; i < availableCharacters.Length && i < other.availableCharacters.Length; i++)
		{
			availableCharacters[i] |= other.availableCharacters[i];
		}

		itemBought |= other.itemBought;
		tutorialPlayed |= other.tutorialPlayed;
		powerUpsTutorialPlayed |= other.powerUpsTutorialPlayed;
		adsRemoved |= other.adsRemoved;
	}

	/// <summary>
	/// Puts the score first and drops the oldest one.
	/// </summary>
	public void AddScoreToHistory(int score)
	{
		Array.Copy(scoreHistory, 0, scoreHistory, 1, scoreHistory.Length - 1);
		scoreHistory[0] = score;
	}

	/// <summary>
	/// An index out of range counts for character 0, as ProfileManager.GetCharacter falls back to it.
	/// </summary>
	public void AddGamePlayedWithCharacter(int characterIndex)
	{
		if (characterIndex < 0 || characterIndex >= gamesPlayedWithCharacter.Length)
		{
			characterIndex = 0;
		}
		gamesPlayedWithCharacter[characterIndex]++;
	}

	public override string ToString()
	{
		return ToJSON();
	}

	public int GamesPlayed { get => gamesPlayed; set => gamesPlayed = value; }
	public bool[] AvailableCharacters { get => availableCharacters; set => availableCharacters = value; }
	public int[] GamesPlayedWithCharacter => gamesPlayedWithCharacter;
	public int[] ScoreHistory => scoreHistory;
	public int BestScore { get => bestScore; set => bestScore = value; }
	public int BestHeight { get => bestHeight; set => bestHeight = value; }
	public int BestStars { get => bestStars; set => bestStars = value; }
	public int BestFlowers { get => bestFlowers; set => bestFlowers = value; }
	public int LastHeight { get => lastHeight; set => lastHeight = value; }
	public bool LastRevived { get => lastRevived; set => lastRevived = value; }
	public int Flowers { get => flowers; set => flowers = value; }
	public int AllTimeFlowers { get => allTimeFlowers; set => allTimeFlowers = value; }
	public int AllTimeStars { get => allTimeStars; set => allTimeStars = value; }
	public int AllTimeHeight { get => allTimeHeight; set => allTimeHeight = value; }
	public int AllTimeJumps { get => allTimeJumps; set => allTimeJumps = value; }
	public int AllTimeRevived { get => allTimeRevived; set => allTimeRevived = value; }
	public int AllTimeMagnets { get => allTimeMagnets; set => allTimeMagnets = value; }
	public int AllTimePowerJumps { get => allTimePowerJumps; set => allTimePowerJumps = value; }
	public int BatsEncountered { get => batsEncountered; set => batsEncountered = value; }
	public string YesterdayGameDate { get => yesterdayGameDate; set => yesterdayGameDate = value; }
	public int SubsequentDaysPlayed { get => subsequentDaysPlayed; set => subsequentDaysPlayed = value; }
	public bool ItemBought { get => itemBought; set => itemBought = value; }
	public bool TutorialPlayed { get => tutorialPlayed; set => tutorialPlayed = value; }
	public bool PowerUpsTutorialPlayed { get => powerUpsTutorialPlayed; set => powerUpsTutorialPlayed = value; }
	public bool AdsRemoved { get => adsRemoved; set => adsRemoved = value; }
}
