/*
 * Main menu. On first launch it instantiates the game prefab and waits for ApplicationReady;
 * otherwise it sets up at once. Setup hides the curtain, fits the camera width to the canvas, sets
 * default colors and normal audio, starts the menu music, and schedules the waterfall sound and
 * the flower bloom. Buttons play a click and hide the menu before navigating, and Back quits the
 * application.
 */
using UnityEngine;
using UnityEngine.UI;
using CalviLin;
using GameAnalyticsSDK;
using Prime31.MessageKit;

public class MainMenu : CurtainMenu
{
	[SerializeField]
	private GameObject gamePrefab;
	[SerializeField]
	private Flower flower;
	[SerializeField]
	private Text debugText;
	[SerializeField]
	private AdvancedAudioSource waterfallSound;
	[SerializeField]
	private GameCamera camera;
	
	protected override void Start()
	{
		GameAnalytics.Initialize();
		
		// A new game object is instantiated only while Game isn't initialized yet; after that,
		// setup runs directly.
		if (Game.Initialized)
		{
			ApplicationReadyHandler();
		}
		else
		{
			MessageKit.addObserver(MessageType.ApplicationReady, ApplicationReadyHandler);

			Instantiate(gamePrefab);
		}
	}

	private void ApplicationReadyHandler()
	{
		curtain.Hide();
		Resize();
		UpdateUI();
		
		Time.timeScale = 1;
		Game.Audio.SetNormalSound();
		Game.Audio.PlayMenuMusic();
		
		// The bloom passes false and leaves the buttons usable. The waterfall call uses the
		// default, so buttons and Back are ignored during its first second.
		InvokeDelayed(6, BloomFlower, false);
		InvokeDelayed(1, PlayWaterfallSound);

		MessageKit<InputActionType>.addObserver(MessageType.InputAction, InputActionHandler);
		
		// Observers.
		MessageKit<bool>.addObserver(MessageType.SoundEnabledChanged, SoundEnabledChangedHandler);
	}

	private void PlayWaterfallSound()
	{
		if (!Game.Settings.SoundEnabled)
			return;
		
		waterfallSound.Play(5);
	}

	private void SoundEnabledChangedHandler(bool soundEnabled)
	{
		if (soundEnabled)
		{
			PlayWaterfallSound();
		}
		else
		{
			waterfallSound.Stop();
		}
	}

	private void BloomFlower()
	{
		flower.Bloom();
	}

	private void Resize()
	{
		Canvas canvas = GetComponentInParent<Canvas>();
		CanvasScaler scaler = canvas.GetComponent<CanvasScaler>();
		Vector2 canvasSize = canvas.GetComponent<RectTransform>().sizeDelta;
		// Scales the camera width by canvas width over reference width; for example, startWidth 10
		// with a 1440 canvas and a 1080 reference gives about 13.33.
		camera.Size.Width = camera.startWidth * canvasSize.x / scaler.referenceResolution.x;
	}

	private void OnDestroy()
	{
		// Observers.
		MessageKit<InputActionType>.removeObserver(MessageType.InputAction, InputActionHandler);
		MessageKit.removeObserver(MessageType.ApplicationReady, ApplicationReadyHandler);
		MessageKit<bool>.removeObserver(MessageType.SoundEnabledChanged, SoundEnabledChangedHandler);
	}

	private void UpdateUI()
	{
		Game.Colors.SetDefault();
	}
	
	// Input.
	
	private void InputActionHandler(InputActionType actionType)
	{
		if (animating)
			return;
		
		if (actionType == InputActionType.Back)
		{
			Application.Quit();
		}
	}
	
	// Menu.

	protected override void OnHiding()
	{
		base.OnHiding();
		waterfallSound.Stop(1);
	}
	
	// Ui events.
	
	public void OnPlay()
	{
		if (animating)
			return;
		
		Game.Audio.PlayButtonClick();
		
		// Players still due the tutorial get character 0 and the intro; everyone else goes to
		// player selection.
		if (Game.Settings.ShowTutorial)
		{
			Game.Settings.SelectedCharacter = 0;
			StartCoroutine(HideAndInvoke(Game.Navigation.NavigateToIntro));
		}
		else
		{
			StartCoroutine(HideAndInvoke(Game.Navigation.NavigateToPlayerSelection));
		}
	}
	
	public void OnProfile()
	{
		if (animating)
			return;
		
		Game.Audio.PlayButtonClick();
		
		StartCoroutine(HideAndInvoke(Game.Navigation.NavigateToProfile));
	}

	public void OnOptions()
	{
		if (animating)
			return;
		
		Game.Audio.PlayButtonClick();
		
		StartCoroutine(HideAndInvoke(Game.Navigation.NavigateToOptions));
	}
	
	public void OnShop()
	{
		if (animating)
			return;
		
		Game.Audio.PlayButtonClick();
		
		StartCoroutine(HideAndInvoke(Game.Navigation.NavigateToShop));
	}
}
