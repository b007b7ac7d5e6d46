/*
 * Shows this pause panel while the game state is Paused and hides it otherwise, and turns its
 * buttons and the Back input into resume, exit-to-menu and sound-toggle actions. Start applies the
 * current state before subscribing, so the panel is correct even if the pause came first.
 * OnDestroy removes both subscriptions.
 */
using CalviLin;
using Prime31.MessageKit;
using UnityEngine;

public class PauseMenu : Menu
{
	[SerializeField]
	private ToggleImageButton soundButton;

	private void Start()
	{
		GameStateChangedHandler(Game.State);
		MessageKit<GameState>.addObserver(MessageType.GameStateChanged, GameStateChangedHandler);
		MessageKit<InputActionType>.addObserver(MessageType.InputAction, InputActionHandler);
		UpdateUI();
		// The state handler sets the flag when the game is already paused, so clearing it here
		// lets the buttons respond at once.
		animating = false;
	}

	private void OnDestroy()
	{
		MessageKit<GameState>.removeObserver(MessageType.GameStateChanged, GameStateChangedHandler);
		MessageKit<InputActionType>.removeObserver(MessageType.InputAction, InputActionHandler);
	}

	private void UpdateUI()
	{
		soundButton.On = Game.Settings.SoundEnabled;
	}

	public void OnResume()
	{
		if (animating)
		{
			return;
		}
		Game.Audio.PlayButtonClick();
		InvokeDelayed(0.35f, Game.Controller.ResumeGame);
	}

	public void OnMainMenu()
	{
		if (animating)
		{
			return;
		}
		Game.Audio.PlayButtonClick();
		animating = true;
		// CanShowAd is handed the exit as a callback. When it returns false, the exit is called
		// directly instead.
		if (!Game.Ads.CanShowAd(delegate
		{
			Game.Navigation.ExitGameToMenu();
		}))
		{
			Game.Navigation.ExitGameToMenu();
		}
	}

	public void OnToggleSound()
	{
		Game.Settings.ToggleSound();
		soundButton.On = Game.Settings.SoundEnabled;
		Game.Audio.PlayButtonClick();
	}

	private void InputActionHandler(InputActionType actionType)
	{
		if (animating)
		{
			return;
		}
		if (Game.State != GameState.Paused)
		{
			return;
		}
		if (actionType == InputActionType.Back)
		{
			OnMainMenu();
		}
	}

	private void GameStateChangedHandler(GameState gameState)
	{
		if (gameState == GameState.Paused)
		{
			animating = true;
			base.gameObject.SetActive(true);
			InvokeDelayed(0.1f, Showed);
		}
		else
		{
			base.gameObject.SetActive(false);
		}
	}

	private void Showed()
	{
	}
}
