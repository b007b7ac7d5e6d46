/*
 * Debug tuning screen for the selected character's movement values. Each Param is a stepper that
 * adds or subtracts increaseAmount and redraws its value text. ParamsManipulator loads each Param
 * from PlayerPrefs on Start, writes all twelve back on Apply before starting the game, and can
 * delete them. Every key is a base name plus the selected character index, so each character keeps
 * its own set.
 */
using UnityEngine;
using UnityEngine.UI;
using CalviLin;

public class Param : MonoBehaviour
{
	public float increaseAmount;
	public Text titleText;
	public Text valueText;
	
	private float paramValue;

	private void Start()
	{
		if (titleText != null)
		{
			// The title comes from the GameObject name and may overflow, in a box widened to 200
			// units.
			titleText.text = gameObject.name;
			titleText.horizontalOverflow = HorizontalWrapMode.Overflow;
			titleText.rectTransform.sizeDelta = titleText.rectTransform.sizeDelta.SetX(200);
		}
	}
	
	public void OnIncrease()
	{
		// Going through Value redraws the text. No bounds are applied, so repeated steps can go
		// below zero.
		Value += increaseAmount;
	}
	
	public void OnDecrease()
	{
		Value -= increaseAmount;
	}

	private void UpdateUI()
	{
		valueText.text = string.Empty + paramValue;
	}
	
	// Properties.
	
	public float Value
	{
		get
		{
			return paramValue;
		}
		
		// The only place the text is redrawn, so valueText keeps its previous content until Value
		// is first assigned.
		set
		{
			paramValue = value;
			UpdateUI();
		}
	}
}

public class ParamsManipulator : MonoBehaviour
{
	public const string PLAYER_MASS = "PlayerMass";
	public const string PLAYER_DRAG = "PlayerDrag";
	public const string PLAYER_GRAVITY = "PlayerGravity";
	public const string PLAYER_DELAY = "PlayerDelay";
	public const string PLAYER_JUMP_X = "PlayerJumpX";
	public const string PLAYER_JUMP_Y = "PlayerJumpY";
	public const string FALL_GRAVITY = "FallGravity";
	public const string SHORT_JUMP_GRAVITY = "ShortJumpGravity";
	public const string LONG_JUMP_GRAVITY = "LongJumpGravity";
	public const string LONG_JUMP_DELAY = "PlayerLongJumpDelay";
	public const string MAGNET_ENABLED = "MagnetEnabled";
	public const string JUMP_ENABLED = "JumpEnabled";
			
	// References.
	
	public PivotImage playerImage;
	
	// Params.
	
	[Header("Params")]
	public Param playerMass;
	public Param playerDrag;
	public Param playerGravity;
	public Param playerDelay;
	public Param playerJumpX;
	public Param playerJumpY;
	public Param fallGravity;
	public Param shortJumpGravity;
	public Param longJumpGravity;
	public Param longJumpDelay;
	public Param magnetEnabled;
	public Param jumpEnabled;
	
	private PlayerCharacterInfo selectedCharacter;
	
	// Instance methods.
	
	private void Start()
	{
		selectedCharacter = Game.Profile.GetSelectedCharacter();
		playerImage.Sprite = selectedCharacter.bigImage;
		
		// The JumpX key alone decides whether this character has saved values. If it is missing, a
		// temporary character instance is created for LoadParams and destroyed at once.
		if (!PlayerPrefs.HasKey(GetPrefsName(PLAYER_JUMP_X)))
		{
			GameObject player = Instantiate(selectedCharacter.prefab);
			selectedCharacter.LoadParams(Game.Settings.SelectedCharacter, player);
			DestroyImmediate(player);
		}
		
		// Fills the Params from PlayerPrefs; any key that still doesn't exist leaves its Param
		// untouched.
		UpdateUI();
	}

	private void OnGameStateChanged(GameState gameState)
	{
		gameObject.SetActive(gameState == GameState.Ended || gameState == GameState.Paused);
	}

	private void UpdateUI()
	{
		LoadFloatParam(playerMass, PLAYER_MASS);
		LoadFloatParam(playerDrag, PLAYER_DRAG);
		LoadFloatParam(playerGravity, PLAYER_GRAVITY);
		LoadFloatParam(playerDelay, PLAYER_DELAY);
		LoadFloatParam(playerJumpX, PLAYER_JUMP_X);
		LoadFloatParam(playerJumpY, PLAYER_JUMP_Y);
		LoadFloatParam(fallGravity, FALL_GRAVITY);
		LoadFloatParam(shortJumpGravity, SHORT_JUMP_GRAVITY);
		LoadFloatParam(longJumpGravity, LONG_JUMP_GRAVITY);
		LoadFloatParam(longJumpDelay, LONG_JUMP_DELAY);
		LoadIntParam(magnetEnabled, MAGNET_ENABLED);
		LoadIntParam(jumpEnabled, JUMP_ENABLED);
	}
	
	private void LoadFloatParam(Param param, string prefsName)
	{
		string key = GetPrefsName(prefsName);
		if (PlayerPrefs.HasKey(key))
		{
			param.Value = PlayerPrefs.GetFloat(key);
		}
	}
	
	private void LoadIntParam(Param param, string prefsName)
	{
		string key = GetPrefsName(prefsName);
		if (PlayerPrefs.HasKey(key))
		{
			// Flags are stored as ints and shown as floats through Value.
			param.Value = PlayerPrefs.GetInt(key);
		}
	}
	
	private void SaveFloatParam(Param param, string prefsName)
	{
		string key = GetPrefsName(prefsName);
		PlayerPrefs.SetFloat(key, param.Value);
	}
	
	private void SaveIntParam(Param param, string prefsName)
	{
		string key = GetPrefsName(prefsName);
		// The cast truncates toward zero; for example, 1.9 saves as 1 and -0.5 as 0.
		PlayerPrefs.SetInt(key, (int)param.Value);
	}

	private string GetPrefsName(string baseName)
	{
		// Uses the currently selected character, so changing the selection changes every key read
		// or written.
		return GetPrefsName(Game.Settings.SelectedCharacter, baseName);
	}

	// UI events.
	
	public void OnApply()
	{
		SaveFloatParam(playerMass, PLAYER_MASS);
		SaveFloatParam(playerDrag, PLAYER_DRAG);
		SaveFloatParam(playerGravity, PLAYER_GRAVITY);
		SaveFloatParam(playerDelay, PLAYER_DELAY);
		SaveFloatParam(playerJumpX, PLAYER_JUMP_X);
		SaveFloatParam(playerJumpY, PLAYER_JUMP_Y);
		SaveFloatParam(fallGravity, FALL_GRAVITY);
		SaveFloatParam(shortJumpGravity, SHORT_JUMP_GRAVITY);
		SaveFloatParam(longJumpGravity, LONG_JUMP_GRAVITY);
		SaveFloatParam(longJumpDelay, LONG_JUMP_DELAY);
		SaveIntParam(magnetEnabled, MAGNET_ENABLED);
		SaveIntParam(jumpEnabled, JUMP_ENABLED);
		
		// Flushes the writes to disk before leaving for the game.
		PlayerPrefs.Save();
		Game.Navigation.NavigateToGame();
	}
	
	public void OnMainMenu()
	{
		Game.Navigation.NavigateToPlayerSelection();
	}

	/// <summary>
	/// ContextMenu lets this run from the component's menu in the Unity inspector. It deletes only
	/// the selected character's keys.
	/// </summary>
	[ContextMenu("Remove Saved Values")]
	public void RemoveSavedValues()
	{
		DeleteParam(PLAYER_MASS);
		DeleteParam(PLAYER_DRAG);
		DeleteParam(PLAYER_GRAVITY);
		DeleteParam(PLAYER_DELAY);
		DeleteParam(PLAYER_JUMP_X);
		DeleteParam(PLAYER_JUMP_Y);
		DeleteParam(FALL_GRAVITY);
		DeleteParam(SHORT_JUMP_GRAVITY);
		DeleteParam(LONG_JUMP_GRAVITY);
		DeleteParam(LONG_JUMP_DELAY);
		DeleteParam(MAGNET_ENABLED);
		DeleteParam(JUMP_ENABLED);
		
		PlayerPrefs.Save();
	}
	
	private void DeleteParam(string prefsName)
	{
		string key = GetPrefsName(prefsName);
		PlayerPrefs.DeleteKey(key);
	}
	
	// Static methods.
	
	public static string GetPrefsName(int index, string baseName)
	{
		// For example, "PlayerMass" with index 3 gives "PlayerMass_3".
		return baseName + "_" + index;
	}
}
