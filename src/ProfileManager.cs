/*
 * Keeps the player's profile. It loads the profile encrypted from PlayerPrefs in Awake, merges a
 * cloud copy once the player is logged in, and updates totals and records after each round and
 * purchase. Changes end in Save: it snapshots the profile as JSON on the main thread, encrypts it
 * on a new thread, and leaves the result in fields guarded by saveLock for Update to write.
 * Character availability lives both in the PlayerCharacterInfo list and in the profile, and
 * UpdateCharacters and UpdateCharactersData copy it one way or the other.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Prime31.MessageKit;
using Common.Cryptography;
using CalviLin;
using UnityEngine;


public class ProfileManager : MonoBehaviour
{
	private const string PROFILE = "profile";
	
	private const string PRESENTATION_PROFILE = "pprofile";
	
	[SerializeField] private CloudSaveManager cloudSave;

	[SerializeField] private List<PlayerCharacterInfo> characters;


	private ProfileData profileData;

	private bool loaded;

	/// <summary>
	/// Set once a cloud copy has been merged; after that, login changes load nothing more.
	/// </summary>
	private bool cloudLoaded;

	/// <summary>
	/// This field and cloudBytesSave are filled by encryption threads and cleared by Update after
	/// writing. Their paired flags tell Update that a result is waiting.
	/// </summary>
	private string encryptedSave;

	private bool saveEncryptedSave;

	private byte[] cloudBytesSave;

	private bool saveCloudBytesSave;

	/// <summary>
	/// The profile as the latest save read it, for its encryption thread.
	/// </summary>
	private string saveJson;

	private string cloudSaveJson;

	/// <summary>
	/// Guards the fields that the encryption threads share with the main thread.
	/// </summary>
	private readonly object saveLock = new object();

	/// <summary>
	/// Cleared before each leaderboard submission and set again only when one succeeds.
	/// </summary>
	private bool bestScoreSubmittedToLeaderboard = true;
	
	
	/// <summary>
	/// Load runs synchronously here, so loaded is already set by the time InitCloudSave runs 8
	/// seconds after Start.
	/// </summary>
	private void Awake() 
	{
		profileData = new ProfileData(characters.Count);
		Load();
		
		cloudSave.Initialize(CloudSaveLoadedHandler);
	}

	private void Start() 
	{
		StartCoroutine(InvokeDelayed(8f, InitCloudSave));
	}

	/// <summary>
	/// Runs once. The login observer is added here, so a login change before this point triggers no
	/// cloud load; the direct check covers a player who is already logged in.
	/// </summary>
	private void InitCloudSave()
	{
		if (Game.Social.LoggedIn && loaded)
		{
			cloudSave.Load();
		}

		MessageKit<bool>.addObserver(MessageType.LoggedInChanged, LoginChangedHandler);
	}

	private IEnumerator InvokeDelayed(float delay, Action action)
	{
		yield return new WaitForSeconds(delay);
		action.Invoke();
	}
	
	/// <summary>
	/// With no stored profile, the constructor's defaults stand, and the characters still take
	/// their availability from them.
	/// </summary>
	private void Load()
	{
		var saveFile = PROFILE;

		if (!PlayerPrefs.HasKey(saveFile))
		{
			UpdateCharacters();
			loaded = true;
			return;
		}
		
		var enc = PlayerPrefs.GetString(saveFile);

		var plainText = Common.Cryptography.AES.Decrypt(enc, "YOUR_PROFILE_ENCRYPTION_KEY");
		
		profileData.FromJSON(plainText);

		UpdateCharacters();

		loaded = true;

		if (!bestScoreSubmittedToLeaderboard)
		{
			SubmitBestScoreToLeaderboard();
		}
	}

	private void LoginChangedHandler(bool loggedIn)
	{
		if (loggedIn && !cloudLoaded)
		{
			cloudSave.Load();
		}
	}

	/// <summary>
	/// Called by the cloud save with the stored bytes. An empty array means nothing is stored yet,
	/// so the local profile is uploaded only if at least one game has been played.
	/// </summary>
	private void CloudSaveLoadedHandler(byte[] data)
	{
		if (data.Length == 0)
		{
			if (profileData.GamesPlayed > 0)
			{
				SaveToCloud();
			}
			return;
		}
		
		var enc = FromBytes(data);
		var plainText = AES.Decrypt(enc, "YOUR_CLOUD_SAVE_ENCRYPTION_KEY");

		var cloudProfileData = new ProfileData(characters.Count);
		cloudProfileData.FromJSON(plainText);

		// The local games count before the merge, used below to decide whether the cloud copy is
		// behind.
		var localGamesPlayed = profileData.GamesPlayed;
		
		// Join's merge rules live in ProfileData. The merged result then refreshes the character
		// list and is saved locally only; the upload is decided below.
		profileData.Join(cloudProfileData);
		
		UpdateCharacters();

		cloudLoaded = true;

		SubmitBestScoreToLeaderboard();
		
		Save(false);

		// For example, with 10 local games and 7 in the cloud, the cloud is behind and gets the
		// merged profile. With 12 in the cloud, nothing is uploaded.
		if (cloudProfileData.GamesPlayed < localGamesPlayed)
		{
			SaveToCloud();
		}
	}

	/// <summary>
	/// Indexes AvailableCharacters once for each character, so that array must hold at least
	/// characters.Count entries.
	/// </summary>
	private void UpdateCharacters()
	{
		var availableCharacters = profileData.AvailableCharacters;

		for (int i = 0; i < characters.Count; ++i)
		{
			characters[i].Available = availableCharacters[i];
		}
	}

	/// <summary>
	/// The reverse copy: it builds a fresh array from the character list and stores it in the
	/// profile after a purchase or sale.
	/// </summary>
	private void UpdateCharactersData()
	{
		var availableCharacters = new bool[characters.Count];
		for (int i = 0; i < characters.Count; ++i)
		{
			availableCharacters[i] = characters[i].Available;
		}

		profileData.AvailableCharacters = availableCharacters;
	}
	
	/// <summary>
	/// Each call starts a new thread. The default also starts a cloud save, so most changes go to
	/// both places.
	/// </summary>
	private void Save(bool saveToCloud = true)
	{
		// Encryption runs off the main thread; PlayerPrefs is written later in Update on the main
		// thread, where Unity requires it. The profile is read here, while the main thread owns it.
		lock (saveLock)
		{
			saveJson = profileData.ToJSON();
		}
		new Thread(EncryptSave).Start();

		if (saveToCloud)
		{
			SaveToCloud();
		}
	}

	/// <summary>
	/// Only the thread of the latest save hands its result on, so an older one that ends later writes nothing.
	/// </summary>
	private void EncryptSave()
	{
		string json;
		lock (saveLock)
		{
			json = saveJson;
		}
		var encrypted = AES.Encrypt(
			json, "YOUR_PROFILE_ENCRYPTION_KEY");

		lock (saveLock)
		{
			if (json == saveJson)
			{
				encryptedSave = encrypted;
				saveEncryptedSave = true;
			}
		}
	}

	private void SaveToCloud()
	{
		lock (saveLock)
		{
			cloudSaveJson = profileData.ToJSON();
		}
		new Thread(EncryptCloudSave).Start();
	}

	private void EncryptCloudSave()
	{
		string json;
		lock (saveLock)
		{
			json = cloudSaveJson;
		}
		var encProfile = AES.Encrypt(json, "YOUR_CLOUD_SAVE_ENCRYPTION_KEY");
		// The cloud stores bytes: the encrypted string as UTF-8, which FromBytes turns back in
		// CloudSaveLoadedHandler.
		var bytes = ToBytes(encProfile);

		lock (saveLock)
		{
			if (json == cloudSaveJson)
			{
				cloudBytesSave = bytes;
				saveCloudBytesSave = true;
			}
		}
	}

	/// <summary>
	/// Handles at most one pending write per frame, the local one first. When both are waiting, the
	/// cloud upload goes out a frame later.
	/// </summary>
	private void Update()
	{
		lock (saveLock)
		{
			if (saveEncryptedSave)
			{
				saveEncryptedSave = false;

				PlayerPrefs.SetString(PROFILE, encryptedSave);
				PlayerPrefs.Save();

				encryptedSave = null;
			} else if (saveCloudBytesSave)
			{
				saveCloudBytesSave = false;

				cloudSave.Save(cloudBytesSave);

				cloudBytesSave = null;
			}
		}
	}
	
	/// <summary>
	/// Builds the round report from Game.Round and folds it into the profile. The is-best flags
	/// compare against the records before they are updated below, so a tie does not count as a new
	/// best.
	/// </summary>
	public RoundReport SubmitScore()
	{
		var report = new RoundReport
		{
			height = Game.Round.HeightRounded,
			stars = Game.Round.StarsCollected,
			score = Game.Round.GetTotalPoints(),
			isBestScore = Game.Round.GetTotalPoints() > profileData.BestScore,
			isBestHeight = Game.Round.HeightRounded > profileData.BestHeight,
			isBestStars = Game.Round.StarsCollected > profileData.BestStars,
			isBestFlowers = Game.Round.FlowersCollected > profileData.BestFlowers,
			flowers = Game.Round.FlowersCollected,
			characterIndex = Game.Settings.SelectedCharacter,
			batsEncountered = Game.Round.BatsEncountered,
			revived = Game.Round.PlayerRevived,
			magnetUsed = Game.Round.MagnetUsed,
			powerJumpUsed = Game.Round.PowerJumpUsed,
			numJumps = Game.Round.NumJumps,
			tutorial = Game.Round.Tutorial
		};

		profileData.LastHeight = report.height;

		profileData.Flowers += report.flowers;
		profileData.AllTimeFlowers += report.flowers;

		profileData.AllTimeStars += report.stars;
		profileData.AllTimeHeight += report.height;

		profileData.LastRevived = report.revived;
		profileData.GamesPlayed++;

		profileData.AllTimeJumps += report.numJumps;

		profileData.BatsEncountered += report.batsEncountered;

		profileData.AddScoreToHistory(report.score);
		profileData.AddGamePlayedWithCharacter(report.characterIndex);
		
		if (report.isBestScore)
		{
			profileData.BestScore = report.score;

			SubmitBestScoreToLeaderboard();
		}

		if (report.isBestHeight)
		{
			profileData.BestHeight = report.height;
		}

		if (report.isBestStars)
		{
			profileData.BestStars = report.stars;
		}

		if (report.isBestFlowers)
		{
			profileData.BestFlowers = report.flowers;
		}

		if (report.revived)
		{
			profileData.AllTimeRevived++;
		}

		if (report.magnetUsed)
		{
			profileData.AllTimeMagnets++;
		}

		if (report.powerJumpUsed)
		{
			profileData.AllTimePowerJumps++;
		}

		// Characters with flowersForFirefliesPowerUp earn extra flowers from the stars collected.
		// These are added to both the balance and the all-time total and reported separately in
		// additionalFlowers.
		var character = GetSelectedCharacter();

		if (character.flowersForFirefliesPowerUp)
		{
			report.additionalFlowers = Game.Economy.GetFlowersPerFireflies(report.stars);
			if (report.additionalFlowers > 0)
			{
				profileData.Flowers += report.additionalFlowers;
				profileData.AllTimeFlowers += report.additionalFlowers;
			}
		}

		// Tracks consecutive days played. The stored short date parses to midnight. Playing on one
		// day and again at any time the next day gives Days 1 and extends the streak. The same day
		// gives 0 and changes nothing, and two or more days later restarts the streak at 1.
		var now = DateTime.Now;

		if (profileData.YesterdayGameDate.Length == 0)
		{
			profileData.YesterdayGameDate = now.ToShortDateString();
			profileData.SubsequentDaysPlayed = 1;
		}
		else
		{
			var yesterdayGameDate = DateTime.Parse(profileData.YesterdayGameDate);
			var timeSpan = now.Subtract(yesterdayGameDate);

			if (timeSpan.Days == 1)
			{
				profileData.YesterdayGameDate = now.ToShortDateString();
				profileData.SubsequentDaysPlayed++;
			}
			else if (timeSpan.Days > 1)
			{
				profileData.YesterdayGameDate = now.ToShortDateString();
				profileData.SubsequentDaysPlayed = 1;
			}
		}

		// A played tutorial round marks the tutorial played, saved below, and clears the forced
		// replay, as HUD does for the power-ups tutorial.
		if (report.tutorial)
		{
			SetTutorialPlayed();
			Game.Settings.ForceTutorial = false;
		}
		
		Save();

		return report;
	}

	/// <summary>
	/// Submits the stored best, not this round's score; the flag stays false unless the callback
	/// reports success.
	/// </summary>
	private void SubmitBestScoreToLeaderboard()
	{
		bestScoreSubmittedToLeaderboard = false;
		
		if (!Game.Social.LoggedIn)
		{
			return;
		}
				
		Game.Leaderboards.SubmitScore(profileData.BestScore, "YOUR_LEADERBOARD_ID", success =>
		{
			if (success)
			{
				bestScoreSubmittedToLeaderboard = true;
			}
		});
	}

	public bool RemoveFlowers(int amount)
	{
		return RemoveFlowers(amount, true);
	}
	
	/// <summary>
	/// Rejects negative amounts and amounts above the balance, leaving the profile untouched; zero
	/// succeeds. BuyCharacter passes false so that one save follows the availability change.
	/// </summary>
	private bool RemoveFlowers(int amount, bool save)
	{
		if (amount < 0)
		{
			return false;
		}

		if (amount > profileData.Flowers)
		{
			return false;
		}

		profileData.Flowers -= amount;

		if (save)
		{
			Save();
		}
				
		return true;
	}

	public void BuyFlowers(int amount)
	{
		if (amount <= 0)
		{
			throw new ArgumentException("amount must be greater than 0");
		}
		
		profileData.ItemBought = true;
		
		AddFlowers(amount);
	}
	
	/// <summary>
	/// Raises the balance and the all-time total together; a zero or negative amount throws before
	/// any change.
	/// </summary>
	public void AddFlowers(int amount)
	{
		if (amount <= 0)
		{
			throw new ArgumentException("amount must be greater than 0");
		}
	
		profileData.Flowers += amount;
		profileData.AllTimeFlowers += amount;
		
		Save();
	}

	public void SetTutorialPlayed()
	{
		profileData.TutorialPlayed = true;
		
		MessageKit<bool>.post(MessageType.TutorialPlayedChanged, profileData.TutorialPlayed);
	}

	/// <summary>
	/// Saved through AddFlowers. If GetWelcomeFlowers returns zero or less, AddFlowers throws after
	/// the flag is set but before any save.
	/// </summary>
	public void SetPowerUpsTutorialPlayed()
	{
		profileData.PowerUpsTutorialPlayed = true;
		AddFlowers(Game.Economy.GetWelcomeFlowers());
	}
	
	public PlayerCharacterInfo GetSelectedCharacter()
	{
		return GetCharacter(Game.Settings.SelectedCharacter);
	}

	/// <summary>
	/// An index outside the list falls back to the first character.
	/// </summary>
	public PlayerCharacterInfo GetCharacter(int index)
	{
		if (index < 0 || index >= characters.Count)
		{
			return characters[0];
		}
		
		return characters[index];
	}

	/// <summary>
	/// Returns false for a bad index, a character that is already available, or too few flowers.
	/// Only a paid purchase marks the character available and saves, once.
	/// </summary>
	public bool BuyCharacter(int index)
	{
		if (index < 0 || index >= characters.Count)
		{
			return false;
		}

		if (characters[index].Available)
		{
			return false;
		}

		if (RemoveFlowers(characters[index].cost.Value, false))
		{
			characters[index].Available = true;
			
			UpdateCharactersData();
			
			Save();

			return true;
		 }

		return false;
	}

	private byte[] ToBytes(string fromString)
	{
		return System.Text.Encoding.UTF8.GetBytes(fromString);
	}

	private string FromBytes(byte[] bytes)
	{
		return System.Text.Encoding.UTF8.GetString(bytes);
	}

	/// <summary>
	/// Refunds the full cost. AddFlowers saves before availability is cleared, so the second Save
	/// stores the sold state. A cost of zero or less makes AddFlowers throw with nothing changed.
	/// </summary>
	public bool SellCharacter(int index)
	{
		if (index < 0 || index >= characters.Count)
		{
			return false;
		}
		
		if (!characters[index].Available)
		{
			return false;
		}

		AddFlowers(characters[index].cost.Value);
		characters[index].Available = false;

		UpdateCharactersData();
		
		Save();

		return true;
	}

	public void RemoveAds()
	{
		profileData.AdsRemoved = true;
			
		Save();
	}

	public bool TutorialPlayed => profileData.TutorialPlayed;

	public int BestScore => profileData.BestScore;

	public int BestHeight => profileData.BestHeight;

	public int BestStars => profileData.BestStars;

	public int BestFlowers => profileData.BestFlowers;

	public int LastHeight => profileData.LastHeight;

	public int Flowers => profileData.Flowers;

	public int AllTimeFlowers => profileData.AllTimeFlowers;

	public int AllTimeStars => profileData.AllTimeStars;

	public int AllTimeHeight => profileData.AllTimeHeight;

	public bool AdsRemoved => profileData.AdsRemoved;
	
	public List<PlayerCharacterInfo> Characters => characters;

	public int[] ScoreHistory => profileData.ScoreHistory;
	
	public int[] GamesPlayedWithCharacter => profileData.GamesPlayedWithCharacter;

	public bool LastRevived => profileData.LastRevived;
	
	public int AllTimeRevived => profileData.AllTimeRevived;

	public int SubsequentDaysPlayed => profileData.SubsequentDaysPlayed;

	public int BatsEncountered => profileData.BatsEncountered;
	
	public bool PowerUpsTutorialPlayed => profileData.PowerUpsTutorialPlayed;

	public bool ItemBought => profileData.ItemBought;
	
	/// <summary>
	/// Deletes only the stored key; the profile in memory stays, and the next Save writes it back.
	/// </summary>
	[ContextMenu("Reset Profile")]
	private void ResetProfile()
	{
		PlayerPrefs.DeleteKey(PROFILE);
		PlayerPrefs.Save();
	}

	[ContextMenu("Reset Tutorial (Requires Running Game)")]
	private void ResetTutorial()
	{
		Debug.Log("reset tutorial, profile data: " + profileData);
		
		profileData.TutorialPlayed = false;
		
		Save();
	}

	/// <summary>
	/// Round results from SubmitScore, which ReportingManager also takes. additionalFlowers stays 0
	/// unless the selected character earns flowers from stars.
	/// </summary>
	public struct RoundReport
	{
		public int height;
		public int stars;
		public int score;
		public int flowers;
		public bool isBestScore;
		public bool isBestHeight;
		public bool isBestStars;
		public bool isBestFlowers;
		public int characterIndex;
		public int batsEncountered;
		public bool revived;
		public bool magnetUsed;
		public bool powerJumpUsed;
		public int numJumps;
		public bool tutorial;
		public int additionalFlowers;
	}
}
