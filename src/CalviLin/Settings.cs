/*
 * Holds the player's sound, music and character choice plus two tutorial-forcing flags, and loads
 * them from PlayerPrefs in Awake. The sound, music and character setters each post a MessageKit
 * message with the new value and then write it to PlayerPrefs. The two Show properties combine the
 * forcing flags with the profile's tutorial state to decide which tutorial, if any, a round shows.
 */
using Prime31.MessageKit;
using UnityEngine;

namespace CalviLin
{
	public class Settings : MonoBehaviour
	{
		private const string SOUND_ENABLED = "soundEnabled";
		private const string MUSIC_ENABLED = "musicEnabled";
		private const string SELECTED_CHARACTER = "selectedCharacter";
		private const string FORCE_TUTORIAL = "forceTutorial";
		private const string FORCE_POWER_UPS_TUTORIAL = "forcePowerUpsTutorial";

		[SerializeField] private bool forceTutorial;
		[SerializeField] private bool forcePowerUpsTutorial;
		[SerializeField] private int selectedCharacter;
		[SerializeField] private bool soundEnabled = true;
		[SerializeField] private bool musicEnabled = true;

		private void Awake()
		{
			Load();
		}

		/// <summary>
		/// Each key is read only when present, so on a first run the Inspector values stay.
		/// Booleans are stored as 1 or 0, and any other stored integer reads as false.
		/// </summary>
		private void Load()
		{
		     if (PlayerPrefs.HasKey(SOUND_ENABLED))
		     {
			     soundEnabled = PlayerPrefs.GetInt(SOUND_ENABLED) == 1;
		     }

		     if (PlayerPrefs.HasKey(MUSIC_ENABLED))
		     {
			     musicEnabled = PlayerPrefs.GetInt(MUSIC_ENABLED) == 1;
		     }

		     if (PlayerPrefs.HasKey(SELECTED_CHARACTER))
		     {
			     selectedCharacter = PlayerPrefs.GetInt(SELECTED_CHARACTER);
		     }

		     if (PlayerPrefs.HasKey(FORCE_TUTORIAL))
		     {
			     forceTutorial = PlayerPrefs.GetInt(FORCE_TUTORIAL) == 1;
		     }
		     
		     if (PlayerPrefs.HasKey(FORCE_POWER_UPS_TUTORIAL))
		     {
			     forcePowerUpsTutorial = PlayerPrefs.GetInt(FORCE_POWER_UPS_TUTORIAL) == 1;
		     }
		}

		public void ToggleSound()
		{
			SoundEnabled = !SoundEnabled;
		}

		public void ToggleMusic()
		{
			MusicEnabled = !MusicEnabled;
		}

		/// <summary>
		/// Setting the same value again still posts the message and writes PlayerPrefs.
		/// </summary>
		public bool SoundEnabled
		{
			get => soundEnabled;
			set
			{
				soundEnabled = value;

				MessageKit<bool>.post(MessageType.SoundEnabledChanged, soundEnabled);
					
				PlayerPrefs.SetInt(SOUND_ENABLED, soundEnabled ? 1 : 0);
				PlayerPrefs.Save();
			}
		}

		public bool MusicEnabled
		{
			get => musicEnabled;
			set
			{
				musicEnabled = value;

				MessageKit<bool>.post(MessageType.MusicEnabledChanged, musicEnabled);
				
				PlayerPrefs.SetInt(MUSIC_ENABLED, musicEnabled ? 1 : 0);
				PlayerPrefs.Save();
			}
		}
		
		public int SelectedCharacter
		{
			get => selectedCharacter;
			set
			{
				selectedCharacter = value;
				
				MessageKit<int>.post(MessageType.CharacterSelected, selectedCharacter);

				PlayerPrefs.SetInt(SELECTED_CHARACTER, selectedCharacter);
				PlayerPrefs.Save();
			}
		}

		public bool ShowTutorial => forceTutorial || !Game.Profile.TutorialPlayed;

		/// <summary>
		/// This is true only when the main tutorial is not shown. For example, with the tutorial
		/// played, nothing forced and the power-ups tutorial unplayed, ShowTutorial is false and
		/// this is true.
		/// </summary>
		public bool ShowPowerUpsTutorial => !ShowTutorial && (!Game.Profile.PowerUpsTutorialPlayed || forcePowerUpsTutorial);

		/// <summary>
		/// These two setters only change the field and write nothing to PlayerPrefs.
		/// </summary>
		public bool ForceTutorial
		{
			get => forceTutorial;
			set => forceTutorial = value;
		}

		public bool ForcePowerUpsTutorial
		{
			get => forcePowerUpsTutorial;
			set => forcePowerUpsTutorial = value;
		}

		[ContextMenu("Select Sarna")]
		public void SelectSarna()
		{
			SelectedCharacter = 0;
		}
		
		[ContextMenu("Select Kruk")]
		public void SelectKruk()
		{
			SelectedCharacter = 1;
		}
		
		[ContextMenu("Select Tur")]
		public void SelectTur()
		{
			SelectedCharacter = 2;
		}
	}
}
