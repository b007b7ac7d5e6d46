/*
 * Drives the in-game overlay: the star and height counters, the pause button, the two paid
 * power-up buttons with their tutorial hints, and the debug level text. It reacts only to
 * MessageKit messages and reads shared state from the static Game class. Landing on the floor
 * shows the power-up buttons, leaving it hides them, and a tap on one either buys and starts the
 * power-up or opens the flower pop-up. While a button is shown, the matching side of Game.Input is
 * flagged as excluded, and each path that hides a button clears that flag again.
 */
using UnityEngine;
using UnityEngine.UI;
using CalviLin;
using Prime31.MessageKit;
using System.Collections;

public class HUD : MonoBehaviour
{
	// References.
	[SerializeField]
	private Button pauseButton;
	[SerializeField]
	private GameObject starsContainer;
	[SerializeField]
	private GameObject heightContainer;
	[SerializeField]
	private Text starsText;
	[SerializeField]
	private Text heightText;
	[SerializeField]
	private PowerUpButton magnetPowerUp;
	[SerializeField]
	private PowerUpButton jumpPowerUp;
	[SerializeField]
	private BuyFlowersPopUp buyFlowersPopUp;
	
	// Tutorial.
	[Header("Tutorial")]
	[SerializeField]
	private GameObject powerUpsTutorial;
	[SerializeField]
	private TextFader powerUpsTutorialText;
	[SerializeField]
	private TextFader magnetTutorialText;
	[SerializeField]
	private TextFader powerJumpTutorialText;
	
	// Debug
	[Header("Debug")]
	public Text levelText;
	public Text difficultyText;

	/// <summary>
	/// Subscribed in Awake rather than Start, so the handler is in place before Start runs.
	/// </summary>
	private void Awake()
	{
		MessageKit.addObserver(MessageType.PrepareGame, PrepareGameHandler);
	}

	private void Start()
	{
		// Pulls the current state, round counters and level text once, because the subscriptions
		// below only react to later changes.
		GameStateChangedHandler(Game.State);
		RoundChangedHandler();
		LevelChangedHandler();
		
		MessageKit<GameState>.addObserver(MessageType.GameStateChanged, GameStateChangedHandler);
		MessageKit<InputActionType>.addObserver(MessageType.InputAction, InputActionHandler);
		MessageKit.addObserver(MessageType.RoundChanged, RoundChangedHandler);
		MessageKit.addObserver(MessageType.LevelChanged, LevelChangedHandler);
		MessageKit.addObserver(MessageType.PlayerOnTheFloor, PlayerOnTheFloorHandler);
		MessageKit.addObserver(MessageType.PlayerLeftTheFloor, PlayerLeftTheFloorHandler);

		// Refreshes the debug level text every second for the life of this component, on top of
		// each LevelChanged message.
		StartCoroutine(UpdateLevelInfo(1));
	}

	/// <summary>
	/// Each subscription made in Awake and Start is removed here, so no handler of a destroyed HUD
	/// stays registered with the static MessageKit.
	/// </summary>
	private void OnDestroy()
	{
		MessageKit.removeObserver(MessageType.PrepareGame, PrepareGameHandler);
		
		MessageKit<GameState>.removeObserver(MessageType.GameStateChanged, GameStateChangedHandler);
		MessageKit<InputActionType>.removeObserver(MessageType.InputAction, InputActionHandler);
		MessageKit.removeObserver(MessageType.RoundChanged, RoundChangedHandler);
		MessageKit.removeObserver(MessageType.LevelChanged, LevelChangedHandler);
		MessageKit.removeObserver(MessageType.PlayerOnTheFloor, PlayerOnTheFloorHandler);
		MessageKit.removeObserver(MessageType.PlayerLeftTheFloor, PlayerLeftTheFloorHandler);
	}
	
	/// <summary>
	/// When the tutorial applies, both buttons are reset to current prices and affordability up
	/// front. The tutorial is also recorded as played and its force flag cleared as soon as the
	/// game is prepared.
	/// </summary>
	private void PrepareGameHandler()
	{
		// Power up tutorial.
		if (Game.Settings.ShowPowerUpsTutorial)
		{
			powerUpsTutorial.SetActive(true);
			
			jumpPowerUp.Reset(Game.Economy.JumpPowerUpPrice, Game.Economy.JumpPowerUpAffordable);
			magnetPowerUp.Reset(Game.Economy.MagnetPowerUpPrice, Game.Economy.MagnetPowerUpAffordable);
			
			Game.Profile.SetPowerUpsTutorialPlayed();
			Game.Settings.ForcePowerUpsTutorial = false;
		}
		else
		{
			powerUpsTutorial.SetActive(false);
		}
	}

	/// <summary>
	/// ShowPowerUps is checked on each landing; when it is false the buttons are hidden outright.
	/// </summary>
	private void PlayerOnTheFloorHandler()
	{
		if (Game.Economy.ShowPowerUps)
		{
			ShowPowerUpButtons();
		}
		else
		{
			HidePowerUpButtons();
		}
	}
	
	/// <summary>
	/// Hides only when power-ups are enabled; otherwise nothing is done here.
	/// </summary>
	private void PlayerLeftTheFloorHandler()
	{
		if (Game.Economy.ShowPowerUps)
		{
			HidePowerUpButtons();
		}
	}
	
	/// <summary>
	/// Endless loop that ends only when the coroutine is stopped or the object is disabled or
	/// destroyed. WaitForSeconds uses scaled time, so it stalls while Time.timeScale is zero.
	/// </summary>
	private IEnumerator UpdateLevelInfo(float delay)
	{
		while (true)
		{
			yield return new WaitForSeconds(delay);
			UpdateLevelInfo();
		}
	}
	
	// Event handler.
	
	private void GameStateChangedHandler(GameState gameState)
	{
		// Counters are hidden only once the round has Ended. The pause button works only in
		// Running or Prepared, the same states in which InputActionHandler accepts Back.
		bool active = gameState != GameState.Ended;
		starsContainer.SetActive(active);
		heightContainer.SetActive(active);
		pauseButton.interactable = 
			gameState == GameState.Running ||
			gameState == GameState.Prepared;
	}

	private void ShowPowerUpButtons()
	{
		// A button is offered only when its power-up isn't already active, and Reset refreshes its
		// price and affordability flag first.
		if (!Game.Player.JumpPowerUp.Active)
		{
			jumpPowerUp.Reset(Game.Economy.JumpPowerUpPrice, Game.Economy.JumpPowerUpAffordable);
			jumpPowerUp.Show();
			// Flags the right input area while the jump button is up; the magnet does the same for
			// the left side below.
			Game.Input.ExcludeRightArea = true;

			// Hints appear only while the tutorial object, switched on in PrepareGameHandler, is
			// active in the hierarchy.
			if (powerUpsTutorial.gameObject.activeInHierarchy)
			{
				powerJumpTutorialText.Reset();
				powerJumpTutorialText.Show();
			}
		}
		
		if (!Game.Player.Magnet.Active)
		{
			magnetPowerUp.Reset(Game.Economy.MagnetPowerUpPrice, Game.Economy.MagnetPowerUpAffordable);
			magnetPowerUp.Show();
			Game.Input.ExcludeLeftArea = true;
			
			if (powerUpsTutorial.gameObject.activeInHierarchy)
			{
				magnetTutorialText.Reset();
				magnetTutorialText.Show();
			}
		}
		
		// Power ups tutorial.
		if (powerUpsTutorial.gameObject.activeInHierarchy)
		{
			powerUpsTutorialText.Reset();
			powerUpsTutorialText.Show();
		}
	}

	private void HidePowerUpButtons()
	{
		jumpPowerUp.Hide();
		magnetPowerUp.Hide();
		
		// Power up tutorial.
		if (powerUpsTutorial.gameObject.activeInHierarchy)
		{
			powerUpsTutorialText.Hide();
			magnetTutorialText.Hide();
			powerJumpTutorialText.Hide();
		}
		
		// Both exclusion flags are cleared together, even for a button that was never shown.
		Game.Input.ExcludeRightArea = Game.Input.ExcludeLeftArea = false;
	}

	private void RoundChangedHandler()
	{
		starsText.text = string.Empty + Game.Round.StarsCollected;
		heightText.text = string.Empty + Game.Round.HeightRounded;
	}
	
	private void LevelChangedHandler()
	{
		UpdateLevelInfo();
	}

	private void UpdateLevelInfo()
	{
		// Difficulty is read only after Game has initialized, and the level line only when a level
		// is loaded, because Start and the timer can call this earlier.
		if (Game.Initialized)
		{
			difficultyText.text = string.Empty + Game.Level.Provider.CurrentDifficulty;
		}

		if (Game.Level.CurrentLevel != null)
		{
			levelText.text =  Game.Level.CurrentLevel.Info.name + "\n" + Game.Audio.currentMusic;
		}
	}

	// Input.
	
	private void InputActionHandler(InputActionType actionType)
	{
		// Back is ignored outside Running and Prepared, so it can't pause a game that is already
		// paused or ended.
		if (Game.State != GameState.Running && Game.State != GameState.Prepared)
			return;
		
		if (actionType == InputActionType.Back)
		{
			OnPause();
		}
	}
	
	// UI events.
	
	public void OnPause()
	{
		Game.Audio.PlayButtonClick();
		
		Game.Controller.PauseGame();
	}
	
	public void OnMagnetPowerUp()
	{
		// A tap while the magnet runs is ignored before any click sound or purchase.
		if (Game.Player.Magnet.Active)
			return;
		
		Game.Audio.PlayButtonClick();
		
		// On success the magnet starts, its button and hint are hidden and the left area is freed.
		// The purchase is then recorded in the round and reported with its price.
		if (Game.Economy.BuyMagnetPowerUp())
		{
			Game.Player.Magnet.Active = true;
			Game.Audio.PlayMagnetActivation();

			magnetPowerUp.Hide();

			magnetTutorialText.Hide();

			Game.Input.ExcludeLeftArea = false;
			
			Game.Round.UseMagnet();
			
			Game.Reporting.PowerUpBought(Game.Economy.MagnetPowerUpPrice, "magnet");
		}
		else
		{
			// A failed purchase opens the flower pop-up for a power-up cart with the shop's
			// default flower item.
			buyFlowersPopUp.Show(Cart.PowerUp, Game.Shop.DefaultFlowersShopItem);
		}
	}
	
	public void OnJumpPowerUp()
	{
		if (Game.Player.JumpPowerUp.Active)
			return;
		
		Game.Audio.PlayButtonClick();
		
		if (Game.Economy.BuyJumpPowerUp())
		{
			// Unlike the magnet, the jump isn't switched on here; the player is told to prepare a
			// power jump. The rest mirrors OnMagnetPowerUp, with the right area freed.
			Game.Player.PreparePowerJump();

			jumpPowerUp.Hide();

			powerJumpTutorialText.Hide();

			Game.Input.ExcludeRightArea = false;
			
			Game.Round.UsePowerJump();
			
			Game.Reporting.PowerUpBought(Game.Economy.JumpPowerUpPrice, "jump");
		}
		else
		{
			buyFlowersPopUp.Show(Cart.PowerUp, Game.Shop.DefaultFlowersShopItem);
		}
	}
}
