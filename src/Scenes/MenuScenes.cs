/*
 * Builds each menu scene in code, one static method per scene. Each creates its menu component on
 * a 1080×1920 panel under a new canvas, wires its private fields by name with Set, and points its
 * buttons at the menu's handlers. Menu adds the curtain that every CurtainMenu receives.
 * LoadingScene and ParamsManipulatorScene use a bare Panel instead, so they get no curtain. The
 * main menu and the intro also build a camera through GameScene.CameraRig. The shop item template
 * is built once and kept in a static field for later ShopScene calls.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the menu scenes: loading, main menu, intro, character selection, options, profile, shop,
/// credits and the params manipulator. Each menu sits on a full-screen canvas.
/// </summary>
public static class MenuScenes
{
	/// <summary>
	/// Cached across ShopScene calls and rebuilt only when it is null.
	/// </summary>
	private static ShopMenuItem shopItemPrefab;

	public static void LoadingScene()
	{
		LoadingMenu menu = Panel("LoadingMenu").AddComponent<LoadingMenu>();
		// The loading indicator's animation time and lowest alpha are handed to LoadingMenu here;
		// the menu does the animating.
		menu.Set("loadingIndicator", SceneKit.Label("LoadingIndicator", menu.transform, "LOADING")).Set("animationTime", 0.5f).Set("minAlpha", 0.2f);
	}

	/// <summary>
	/// The menu, the Game prefab it creates on the first visit, a flower, the waterfall's sound and
	/// the camera.
	/// </summary>
	public static void MainMenuScene()
	{
		MainMenu menu = Menu<MainMenu>("MainMenu");
		Transform t = menu.transform;
		SceneKit.Button(t, menu.OnPlay);
		SceneKit.Button(t, menu.OnProfile);
		SceneKit.Button(t, menu.OnOptions);
		SceneKit.Button(t, menu.OnShop);
		// The AudioSource read on the next line is expected on the same object once
		// AdvancedAudioSource has been added.
		AdvancedAudioSource waterfall = SceneKit.Add<AdvancedAudioSource>("WaterfallSound");
		AudioSource source = waterfall.GetComponent<AudioSource>();
		source.clip = SceneKit.Clip("Waterfall");
		// Looping keeps the waterfall clip repeating for as long as the source plays.
		source.loop = true;
		// The flower sits under a separate root Scenery node, not under the menu's canvas.
		menu.Set("gamePrefab", GamePrefab.Get()).Set("flower", GamePrefab.Flower(SceneKit.Node("Scenery").transform));
		// The camera passed here is the GameCamera that CameraRig returns, so the main menu holds
		// its own rig.
		menu.Set("debugText", SceneKit.Label("DebugText", t)).Set("waterfallSound", waterfall).Set("camera", GameScene.CameraRig());
	}

	/// <summary>
	/// The intro's Animator carries the animation's events: after the Start trigger the flower
	/// blooms, is collected, and the intro ends (times in scaled seconds from the trigger).
	/// </summary>
	public static void IntroScene()
	{
		IntroMenu menu = Menu<IntroMenu>("IntroMenu");
		SceneKit.Button(menu.transform, menu.OnSkip);
		Intro intro = SceneKit.Add<Intro>("Intro");
		Animator animator = intro.GetComponent<Animator>();
		// All three events hang on the Start trigger. The bloom comes at 1 s, the collection 1.5 s
		// later at 2.5 s, and the end another second later at 3.5 s.
		animator.AddEvent("Start", 1, "BloomFlower");
		animator.AddEvent("Start", 2.5f, "CollectFlower");
		animator.AddEvent("Start", 3.5f, "IntroEnded");
		// The intro and the menu hold references to each other; the flower is a child of the
		// intro.
		intro.Set("flower", GamePrefab.Flower(intro.transform)).Set("introMenu", menu);
		menu.Set("intro", intro);
		// The rig's return value is not needed here; only its existence in the scene matters.
		GameScene.CameraRig();
	}

	/// <summary>
	/// The character picker: two containers the characters' animations slide between, the swipe
	/// area, the perks and the buy-flowers pop-up.
	/// </summary>
	public static void PlayerSelectionScene()
	{
		PlayerSelection menu = Menu<PlayerSelection>("PlayerSelection");
		Transform t = menu.transform;
		BackgroundSwitcher background = SceneKit.Add<BackgroundSwitcher>("Background", t);
		// The Swiper receives its minimum swipe distance of 50 through Set.
		Swiper swiper = SceneKit.Add<Swiper>("Swiper", t).Set("minSwipeDistance", 50f);
		RectTransform other = Rect("OtherCharacterContainer", t);
		// The second container starts inactive, so only the current character's container shows
		// until a change begins.
		other.gameObject.SetActive(false);
		menu.Set("backgroundSwitcher", background).Set("swiper", swiper).Set("characterContainer", Rect("CharacterContainer", t)).Set("otherCharacterContainer", other);
		menu.Set("flowersText", SceneKit.Label("Flowers", t)).Set("characterNameText", SceneKit.Label("CharacterName", t));
		// The previous and next buttons are stored as GameObjects, not Buttons.
		menu.Set("previousButton", SceneKit.Button(t, menu.OnPrevious).gameObject).Set("nextButton", SceneKit.Button(t, menu.OnNext).gameObject);
		menu.Set("playButton", SceneKit.RippleButton<RippleButton>(t, menu.OnPlay)).Set("buyButton", SceneKit.AmountButton(t, menu.OnBuy));
		// The sell and params buttons are wired only to their handlers and are not stored on the
		// menu.
		SceneKit.Button(t, menu.OnSellCharacter);
		SceneKit.Button(t, menu.OnParamsManipulator);
		SceneKit.Button(t, menu.OnMainMenu);
		// Each perk is only a label's GameObject, made by Perk.
		menu.Set("powerUpsText", Perk(t, "PowerUps", "CHEAPER POWER-UPS")).Set("magnetIcon", Perk(t, "MagnetIcon", "MAGNET"));
		menu.Set("powerJumpIcon", Perk(t, "PowerJumpIcon", "POWER JUMP")).Set("reviveCostsLessText", Perk(t, "ReviveCostsLess", "CHEAPER REVIVE"));
		menu.Set("flowersForFirefliesPowerUp", Perk(t, "FlowersForFireflies", "FLOWERS FOR FIREFLIES"));
		// 0.3 and Ease.OutQuad are handed to the menu for its DOTween animations, and
		// alwaysShowIntro starts false.
		menu.Set("buyFlowersPopUp", SceneKit.BuyFlowersPopUp(t)).Set("animationTime", 0.3f).Set("animationEase", Ease.OutQuad).Set("alwaysShowIntro", false);
	}

	public static void OptionsScene()
	{
		OptionsMenu menu = Menu<OptionsMenu>("OptionsMenu");
		Transform t = menu.transform;
		// The login toggle and the restore and reset buttons each go in their own container, and
		// the menu receives the containers as well as the login button.
		RectTransform login = Rect("LoginContainer", t);
		RectTransform restore = Rect("RestorePurchasesContainer", t);
		RectTransform reset = Rect("ResetTutorialContainer", t);
		ToggleImageButton loginButton = SceneKit.Toggle(login, menu.OnLogin, "LogIn", "LogOut");
		menu.Set("flowersText", SceneKit.Label("Flowers", t)).Set("loginButton", loginButton);
		menu.Set("soundButton", SceneKit.Toggle(t, menu.OnToggleSound, "SoundOn", "SoundOff")).Set("musicButton", SceneKit.Toggle(t, menu.OnToggleMusic, "MusicOn", "MusicOff"));
		// Both texts are children of the login toggle, so they sit on the button itself.
		menu.Set("logInText", SceneKit.Label("LogIn", loginButton.transform, "LOG IN")).Set("logOutText", SceneKit.Label("LogOut", loginButton.transform, "LOG OUT"));
		menu.Set("loginContainer", login).Set("restorePurchasesContainer", restore).Set("resetTutorialContainer", reset);
		SceneKit.Button(restore, menu.OnRestorePurchases);
		SceneKit.Button(reset, menu.OnResetTutorial);
		SceneKit.Button(t, menu.OnCredits);
		SceneKit.Button(t, menu.OnMainMenu);
	}

	public static void ProfileScene()
	{
		ProfileMenu menu = Menu<ProfileMenu>("ProfileMenu");
		Transform t = menu.transform;
		menu.Set("flowersText", SceneKit.Label("Flowers", t)).Set("bestScoreText", SceneKit.Label("BestScore", t)).Set("bestHeightText", SceneKit.Label("BestHeight", t));
		menu.Set("bestFirefliesText", SceneKit.Label("BestFireflies", t)).Set("bestFlowersText", SceneKit.Label("BestFlowers", t));
		SceneKit.Button(t, menu.OnAchievements);
		SceneKit.Button(t, menu.OnLeaderboard);
		SceneKit.Button(t, menu.OnMainMenu);
	}

	/// <summary>
	/// The shop: the rewarded-ad item first in the list, then one item made from the template for
	/// each available product.
	/// </summary>
	public static void ShopScene()
	{
		ShopMenu menu = Menu<ShopMenu>("ShopMenu");
		Transform t = menu.transform;
		ScrollRect scroller = SceneKit.Add<ScrollRect>("Scroller", t);
		RectTransform items = Rect("Items", scroller.transform);
		// The video-ad item is the first child of Items, so any items added to that container
		// later come after it.
		GameObject videoAd = SceneKit.Node("VideoAdItem", items, typeof(RectTransform));
		SceneKit.Label("VideoAd", videoAd.transform, "WATCH A VIDEO FOR 5 FLOWERS");
		SceneKit.Button(videoAd.transform, menu.OnWatchAd);
		// The toast lives outside the scroller, on the menu itself, so scrolling the list does not
		// move it.
		FlowersReceivedToast toast = SceneKit.Node("FlowersReceivedToast", t, typeof(RectTransform)).AddComponent<FlowersReceivedToast>();
		toast.Set("flowersText", SceneKit.Label("FlowersReceived", toast.transform));
		menu.Set("flowersText", SceneKit.Label("Flowers", t)).Set("scroller", scroller).Set("itemsContainer", items).Set("videoAdItem", videoAd);
		menu.Set("shopMenuItemPrefab", ShopItemPrefab()).Set("removeAdsInformationText", SceneKit.Label("RemoveAdsInformation", t, "ANY PURCHASE REMOVES THE ADS"));
		// The toast shows for 2 s and hides over 0.5 s; ShopMenu reads both values.
		menu.Set("flowersReceivedToast", toast).Set("flowersReceivedToastDuration", 2f).Set("flowersReceivedToastHideDuration", 0.5f);
		SceneKit.Button(t, menu.OnMainMenu);
	}

	public static void CreditsScene()
	{
		CreditsMenu menu = Menu<CreditsMenu>("CreditsMenu");
		Transform t = menu.transform;
		ScrollRect scroller = SceneKit.Add<ScrollRect>("Scroller", t);
		// The credits text is a direct child of the scroller; the menu keeps only the scroller.
		SceneKit.Label("Credits", scroller.transform, "CREDITS");
		menu.Set("scroller", scroller);
		SceneKit.Button(t, menu.OnFacebook);
		SceneKit.Button(t, menu.OnTwitter);
		SceneKit.Button(t, menu.OnOptions);
	}

	/// <summary>
	/// The tuning panel: one row for each of the player's physics values.
	/// </summary>
	public static void ParamsManipulatorScene()
	{
		// ParamsManipulator uses Panel rather than Menu, so it gets no curtain and need not be a
		// CurtainMenu.
		ParamsManipulator menu = Panel("ParamsManipulator").AddComponent<ParamsManipulator>();
		Transform t = menu.transform;
		menu.playerImage = SceneKit.Add<PivotImage>("PlayerImage", t);
		// Each row's step is what one button press changes: 0.1 for mass, drag and gravities, 0.05
		// for the two delays, 0.5 for the jump vectors, and 1 for the two enabled flags.
		menu.playerMass = Row(t, ParamsManipulator.PLAYER_MASS, 0.1f);
		menu.playerDrag = Row(t, ParamsManipulator.PLAYER_DRAG, 0.1f);
		menu.playerGravity = Row(t, ParamsManipulator.PLAYER_GRAVITY, 0.1f);
		menu.playerDelay = Row(t, ParamsManipulator.PLAYER_DELAY, 0.05f);
		menu.playerJumpX = Row(t, ParamsManipulator.PLAYER_JUMP_X, 0.5f);
		menu.playerJumpY = Row(t, ParamsManipulator.PLAYER_JUMP_Y, 0.5f);
		menu.fallGravity = Row(t, ParamsManipulator.FALL_GRAVITY, 0.1f);
		menu.shortJumpGravity = Row(t, ParamsManipulator.SHORT_JUMP_GRAVITY, 0.1f);
		menu.longJumpGravity = Row(t, ParamsManipulator.LONG_JUMP_GRAVITY, 0.1f);
		menu.longJumpDelay = Row(t, ParamsManipulator.LONG_JUMP_DELAY, 0.05f);
		menu.magnetEnabled = Row(t, ParamsManipulator.MAGNET_ENABLED, 1);
		menu.jumpEnabled = Row(t, ParamsManipulator.JUMP_ENABLED, 1);
		SceneKit.Button(t, menu.OnApply);
		SceneKit.Button(t, menu.OnMainMenu);
	}

	/// <summary>
	/// A full-screen panel on its own canvas.
	/// </summary>
	private static GameObject Panel(string name)
	{
		// Each call creates another canvas named "Canvas", so every panel has its own canvas.
		RectTransform panel = Rect(name, SceneKit.Canvas("Canvas").transform);
		panel.sizeDelta = new Vector2(1080, 1920);
		return panel.gameObject;
	}

	/// <summary>
	/// A menu on its panel, with its curtain.
	/// </summary>
	private static T Menu<T>(string name) where T : CurtainMenu
	{
		T menu = Panel(name).AddComponent<T>();
		// Set returns the menu as T, so the caller receives it with the curtain already wired.
		return menu.Set("curtain", SceneKit.Curtain(menu.transform));
	}

	private static RectTransform Rect(string name, Transform parent)
	{
		// The cast holds because the node is made with a RectTransform, which takes the place of
		// its Transform in Unity.
		return (RectTransform) SceneKit.Node(name, parent, typeof(RectTransform)).transform;
	}

	private static GameObject Perk(Transform parent, string name, string text)
	{
		// Perks are plain labels; only their GameObject is kept so the menu can show or hide them.
		return SceneKit.Label(name, parent, text).gameObject;
	}

	/// <summary>
	/// A params row, named after its value, with its minus and plus buttons.
	/// </summary>
	private static Param Row(Transform parent, string name, float step)
	{
		// The row's GameObject is named after the param's constant, and the title and value labels
		// are children of it.
		Param param = SceneKit.Node(name, parent, typeof(RectTransform)).AddComponent<Param>();
		param.increaseAmount = step;
		param.titleText = SceneKit.Label("Title", param.transform);
		param.valueText = SceneKit.Label("Value", param.transform);
		// Minus comes before plus, so the two buttons are created in that order under the row.
		SceneKit.Button(param.transform, param.OnDecrease);
		SceneKit.Button(param.transform, param.OnIncrease);
		return param;
	}

	/// <summary>
	/// The shop item template: a description, the flowers icon after it and the price button.
	/// </summary>
	private static ShopMenuItem ShopItemPrefab()
	{
		// Only the first call builds the template; later calls return the cached item.
		if (shopItemPrefab == null)
		{
			GameObject root = Prefab.Create("ShopMenuItem");
			root.AddComponent<RectTransform>();
			ShopMenuItem item = root.AddComponent<ShopMenuItem>();
			RectTransform icon = (RectTransform) SceneKit.Node("Icon", root.transform, typeof(RectTransform), typeof(Image)).transform;
			// The icon is placed 300 to the right of its anchor.
			icon.anchoredPosition = new Vector2(300, 0);
			item.Set("amountText", SceneKit.Label("Description", root.transform)).Set("iconRectTransform", icon);
			// Set returns the item, which is cached as the template once its price button is
			// wired.
			shopItemPrefab = item.Set("amountButton", SceneKit.AmountButton(root.transform, item.OnBuy));
		}
		return shopItemPrefab;
	}
}
