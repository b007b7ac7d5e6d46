/*
 * Options screen showing the flower count, the sound and music toggles and the login state. It
 * lets the player toggle settings, log in or out, restore purchases, reset the tutorial or open
 * credits. Each settings change calls UpdateUI to re-read everything from Game, while login
 * changes arrive through the LoggedInChanged message. Every action is ignored while the menu is
 * animating.
 */
using CalviLin;
using Prime31.MessageKit;
using UnityEngine;
using UnityEngine.UI;

public class OptionsMenu : CurtainMenu
{
	// References.
	[SerializeField]
	private Text flowersText;
	[SerializeField]
	private ToggleImageButton soundButton;
	[SerializeField]
	private ToggleImageButton musicButton;
	[SerializeField]
	private ToggleImageButton loginButton;
	[SerializeField]
	private Text logInText;
	[SerializeField]
	private Text logOutText;
	[SerializeField]
	private RectTransform loginContainer;
	[SerializeField]
	private RectTransform restorePurchasesContainer;
	[SerializeField]
	private RectTransform resetTutorialContainer;
	
	protected override void Start()
	{
		base.Start();

		UpdateUI();
		
		Time.timeScale = 1;
		Game.Audio.SetNormalSound();
		
		// Observers.
		MessageKit<InputActionType>.addObserver(MessageType.InputAction, InputActionHandler);
		MessageKit<bool>.addObserver(MessageType.LoggedInChanged, LoggedInChangedHandler);
	}

	private void OnDestroy()
	{
		// Observers.
		MessageKit<InputActionType>.removeObserver(MessageType.InputAction, InputActionHandler);
		MessageKit<bool>.removeObserver(MessageType.LoggedInChanged, LoggedInChangedHandler);
	}
	
	private void UpdateUI()
	{
		flowersText.text = Game.Profile.Flowers.ToString();

		soundButton.On = Game.Settings.SoundEnabled;
		musicButton.On = Game.Settings.MusicEnabled;
		
		// Reuses the message handler with the current login state, so the first draw matches later
		// updates.
		LoggedInChangedHandler(Game.Social.LoggedIn);
		// Offered only after the tutorial has been played and while it isn't already forced. Once
		// OnResetTutorial sets ForceTutorial, the refresh hides this row.
		resetTutorialContainer.gameObject.SetActive(Game.Profile.TutorialPlayed && !Game.Settings.ForceTutorial);
		
		// Force the active state.
		loginContainer.gameObject.SetActive(true);
		restorePurchasesContainer.gameObject.SetActive(false);
	}
	
	// Event handler.
	
	private void LoggedInChangedHandler(bool loggedIn)
	{
		// The login button's On state is the inverse of being logged in.
		loginButton.On = !loggedIn;
		logInText.gameObject.SetActive(!loggedIn);
		logOutText.gameObject.SetActive(loggedIn);
	}

	// Input.
	
	private void InputActionHandler(InputActionType actionType)
	{
		if (animating)
			return;
		
		if (actionType == InputActionType.Back)
		{
			OnMainMenu();
		}
	}

	// UI events.
	
	public void OnMainMenu()
	{
		if (animating)
			return;
		
		Game.Audio.PlayButtonClick();
		
		StartCoroutine(HideAndInvoke(Game.Navigation.NavigateToMenu));
	}
	
	public void OnToggleSound()
	{
		if (animating)
			return;
		
		Game.Settings.ToggleSound();
		Game.Audio.PlayButtonClick();		
		UpdateUI();
	}

	public void OnToggleMusic()
	{
		if (animating) 
			return;

		Game.Settings.ToggleMusic();
		Game.Audio.PlayButtonClick();
		
		UpdateUI();
	}
	
	public void OnLogin()
	{
		if (animating) 
			return;
		
		Game.Audio.PlayButtonClick();
		
		// No refresh happens here; the buttons change only when LoggedInChangedHandler runs.
		if (Game.Social.LoggedIn)
		{
			Game.Social.LogOut();
		}
		else
		{
			Game.Social.LogIn(null);
		}
	}

	public void OnRestorePurchases()
	{
		if (animating) 
			return;
		
		Game.Audio.PlayButtonClick();

		Game.Shop.RestorePurchases();
	}

	public void OnResetTutorial()
	{
		if (animating)
			return;
		
		Game.Audio.PlayButtonClick();
		
		Game.Settings.ForceTutorial = true;
		
		UpdateUI();
	}
	
	public void OnCredits()
	{
		if (animating) 
			return;
		
		Game.Audio.PlayButtonClick();
		
		StartCoroutine(HideAndInvoke(Game.Navigation.NavigateToCredits));
	}
}
