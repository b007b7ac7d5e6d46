/*
 * Builds the game scene in code. Build makes the camera rig, hangs a trigger kill zone and two
 * side walls under it, then builds a canvas carrying GameUI with the HUD, pause, revive and
 * end-game menus, the curtain and an FPS label. Private serialized fields are wired by name
 * through Set and public ones by plain assignment. One buy-flowers pop-up is created first and
 * handed to both the HUD and the revive menu. CameraRig is also called from the menu scenes and
 * the tests, and it keeps the stars prefabs in static fields so later rigs reuse them.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The game scene: the camera with its kill zone and walls, the game UI (HUD, pause, revive and
/// end menus, pop-up, curtain) and the frame-rate display.
/// </summary>
public static class GameScene
{
	/// <summary>
	/// Shared by every CameraRig call, so each rig's BackgroundStars points at the same two prefab
	/// objects rather than at new copies.
	/// </summary>
	private static GameObject stars, shootingStars;

	public static void Build()
	{
		// The kill zone and walls are children of the camera, so they move with it as
		// CameraMovement carries it upward.
		Transform camera = CameraRig().transform;
		BoxCollider2D killZone = SceneKit.Add<BoxCollider2D>("KillZone", camera);
		killZone.isTrigger = true;
		CameraKillZone zone = killZone.gameObject.AddComponent<CameraKillZone>();
		// These offsets are read by CameraKillZone; the collider itself keeps its default size
		// here.
		zone.yOffset = -1;
		zone.additionalWidth = 4;
		Wall(camera, Direction.Horizontal.Left);
		Wall(camera, Direction.Horizontal.Right);

		Canvas canvas = SceneKit.Canvas("GameUI");
		GameUI gui = canvas.gameObject.AddComponent<GameUI>();
		Transform ui = canvas.transform;
		// The pop-up is made before the HUD and revive menu so both can receive the same instance.
		// As the canvas's first child, it draws beneath every panel added after it.
		BuyFlowersPopUp popUp = SceneKit.BuyFlowersPopUp(ui);
		Hud(ui, popUp);
		PauseMenu(ui);
		ReviveMenu(ui, popUp);
		EndGameMenu(ui);
		// Added after all the menus, so the curtain draws over them when it covers the screen.
		gui.curtain = SceneKit.Curtain(ui);
		// The FPS label is the last child, so it draws even above the curtain.
		SceneKit.Label("FPS", ui).gameObject.AddComponent<FPSDisplay>();
	}

	/// <summary>
	/// The camera, 9 wide, its body still (moved by CameraMovement), following the player from 4
	/// below its centre, with the background meshes and stars it initializes.
	/// </summary>
	public static GameCamera CameraRig()
	{
		// Camera, CameraSize and Rigidbody2D are added together when the node is created;
		// CameraMovement and GameCamera are added after, once the body exists.
		GameObject node = SceneKit.Node("GameCamera", null, typeof(Camera), typeof(CameraSize), typeof(Rigidbody2D));
		node.transform.localPosition = new Vector3(0, 4.4f, -10);
		Rigidbody2D body = node.GetComponent<Rigidbody2D>();
		// Zero gravity and a kinematic body keep physics from moving the camera. Only
		// CameraMovement's code changes its position, while its trigger children still report
		// contacts.
		body.gravityScale = 0;
		body.isKinematic = true;
		CameraMovement movement = node.AddComponent<CameraMovement>();
		movement.distanceFromBottom = 4;
		movement.lerpSpeed = 2;
		GameCamera camera = node.AddComponent<GameCamera>();
		// Only the starting width is given here; GameCamera and CameraSize work out the view from
		// it.
		camera.startWidth = 9;

		camera.background = Mesh("Background", node.transform).AddComponent<Background>();
		// The prefabs are built only when the static field is null, so the second and later rigs
		// skip this block and reuse the first pair.
		if (stars == null)
		{
			stars = Prefab.Create("Stars");
			stars.AddComponent<ParticleSystem>();
			shootingStars = Prefab.Create("ShootingStars");
			shootingStars.AddComponent<ParticleSystem>();
		}
		// Set returns the component, which lets both prefab fields be wired in one chain.
		SceneKit.Add<BackgroundStars>("BackgroundStars", node.transform).Set("starsPrefab", stars).Set("shootingStarsPrefab", shootingStars);
		GameObject vignette = Mesh("Vignette", node.transform);
		// The vignette mesh starts with its renderer off, and CameraVignette is attached to the
		// same node.
		vignette.GetComponent<MeshRenderer>().enabled = false;
		vignette.AddComponent<CameraVignette>();
		return camera;
	}

	private static GameObject Mesh(string name, Transform parent)
	{
		GameObject node = SceneKit.Node(name, parent, typeof(MeshFilter), typeof(MeshRenderer));
		// Each node gets its own new empty Mesh as sharedMesh, so whatever Background or
		// CameraVignette writes into it affects only that node.
		node.GetComponent<MeshFilter>().sharedMesh = new Mesh();
		return node;
	}

	/// <summary>
	/// A wall at the camera's edge that sends the player back at 2 across, then falling.
	/// </summary>
	private static void Wall(Transform camera, Direction.Horizontal side)
	{
		// The node name comes from the enum value's name, for example Direction.Horizontal.Left
		// gives "LeftWall".
		BoxCollider2D box = SceneKit.Add<BoxCollider2D>(side + "Wall", camera);
		box.isTrigger = true;
		CameraWall wall = box.gameObject.AddComponent<CameraWall>();
		wall.direction = side;
		// Both walls get the same positive x reaction; CameraWall reads direction to tell which
		// side it is on.
		wall.reactionVector = new Vector2(2, 0);
		wall.additionalHeight = 4;
		wall.colliderWidth = 1;
	}

	/// <summary>
	/// A bare RectTransform node with no graphic, used as a container or as the host of a menu
	/// component.
	/// </summary>
	private static GameObject Panel(string name, Transform parent)
	{
		return SceneKit.Node(name, parent, typeof(RectTransform));
	}

	private static void Hud(Transform ui, BuyFlowersPopUp popUp)
	{
		HUD hud = Panel("HUD", ui).AddComponent<HUD>();
		Transform h = hud.transform;
		GameObject heightBox = Panel("HeightBox", h), starsBox = Panel("StarsBox", h), tutorial = Panel("PowerUpsTutorial", h);
		// Every HUD reference is private, so each is wired by field name. The three tutorial
		// faders share the one tutorial panel, which the HUD receives as powerUpsTutorial.
		hud.Set("pauseButton", SceneKit.Button(h, hud.OnPause))
			.Set("heightContainer", heightBox).Set("heightText", SceneKit.Label("Height", heightBox.transform, "0"))
			.Set("starsContainer", starsBox).Set("starsText", SceneKit.Label("Stars", starsBox.transform, "0"))
			.Set("magnetPowerUp", PowerUp(h, hud.OnMagnetPowerUp, "MagnetPrice"))
			.Set("jumpPowerUp", PowerUp(h, hud.OnJumpPowerUp, "JumpPrice"))
			.Set("buyFlowersPopUp", popUp)
			.Set("powerUpsTutorial", tutorial)
			.Set("powerUpsTutorialText", Fader(tutorial, "PowerUpsHint", "Power-ups help you climb"))
			.Set("magnetTutorialText", Fader(tutorial, "MagnetHint", "The magnet pulls fireflies in"))
			.Set("powerJumpTutorialText", Fader(tutorial, "PowerJumpHint", "The power jump takes you high up"));
		// levelText and difficultyText are public fields, so they are assigned directly instead of
		// through Set.
		hud.levelText = SceneKit.Label("Level", h);
		hud.difficultyText = SceneKit.Label("Difficulty", h);
	}

	/// <summary>
	/// A power-up button with its price, transparent until the HUD shows it while the player stands
	/// on the floor. It stays active, so that PowerUpButton wakes and takes its colours and
	/// CanvasGroup before the HUD first resets it.
	/// </summary>
	private static PowerUpButton PowerUp(Transform parent, UnityAction onClick, string price)
	{
		// The price label is a child of the button, so it moves and fades with it.
		Button button = SceneKit.Button(parent, onClick);
		PowerUpButton powerUp = button.gameObject.AddComponent<PowerUpButton>().Set("priceText", SceneKit.Label(price, button.transform))
			.Set("images", new[] { button.image }).Set("unavailableColor", SceneKit.Grey);
		// This runs after the PowerUpButton line, because the CanvasGroup is looked up on that
		// same object. Alpha 0 hides the button without deactivating it.
		powerUp.GetComponent<CanvasGroup>().alpha = 0;
		return powerUp;
	}

	private static TextFader Fader(GameObject parent, string name, string text)
	{
		// Each fader is a label under the tutorial panel, with TextFader added to the label's own
		// object.
		return SceneKit.Label(name, parent.transform, text).gameObject.AddComponent<TextFader>();
	}

	private static void PauseMenu(Transform ui)
	{
		PauseMenu menu = Panel("PauseMenu", ui).AddComponent<PauseMenu>();
		SceneKit.Label("Title", menu.transform, "Paused");
		// The resume and main-menu buttons are reached only through their click handlers, so the
		// menu holds no field for them.
		SceneKit.Button(menu.transform, menu.OnResume);
		menu.Set("soundButton", SceneKit.Toggle(menu.transform, menu.OnToggleSound, "SoundOn", "SoundOff"));
		SceneKit.Button(menu.transform, menu.OnMainMenu);
	}

	private static void ReviveMenu(Transform ui, BuyFlowersPopUp popUp)
	{
		ReviveMenu menu = Panel("ReviveMenu", ui).AddComponent<ReviveMenu>();
		Transform t = menu.transform;
		SceneKit.Label("Title", t, "Continue?");
		// The revive menu gets both spacers and the or-label. The ad button is wired with the same
		// AmountButton helper as the buy button, and the pop-up is the one the HUD shares.
		menu.Set("buyButton", SceneKit.AmountButton(t, menu.OnBuyRevive))
			.Set("orText", SceneKit.Label("Or", t, "or").rectTransform)
			.Set("videoAdButton", SceneKit.AmountButton(t, menu.OnWatchAd))
			.Set("videoAdSpacer", Panel("VideoAdSpacer", t).transform)
			.Set("noVideoAdSpacer", Panel("NoVideoAdSpacer", t).transform)
			.Set("buyFlowersPopUp", popUp);
		SceneKit.Button(t, menu.OnDecline);
	}

	private static void EndGameMenu(Transform ui)
	{
		EndGameMenu menu = Panel("EndGameMenu", ui).AddComponent<EndGameMenu>();
		Transform t = menu.transform;
		// The three "New best!" labels are passed as GameObjects rather than Text, and the score
		// texts start empty.
		menu.Set("heightText", SceneKit.Label("RoundHeight", t))
			.Set("newBestHeight", SceneKit.Label("NewBestHeight", t, "New best!").gameObject)
			.Set("starsText", SceneKit.Label("RoundStars", t))
			.Set("newBestStars", SceneKit.Label("NewBestStars", t, "New best!").gameObject)
			.Set("scoreText", SceneKit.Label("RoundScore", t))
			.Set("newBestScore", SceneKit.Label("NewBestScore", t, "New best!").gameObject)
			.Set("flowersText", SceneKit.Label("RoundFlowers", t))
			.Set("flowersIcon", Panel("FlowersIcon", t))
			.Set("doubleFlowersButton", SceneKit.RippleButton<RippleButton>(t, menu.OnDoubleFlowers))
			.Set("doubleFlowersText", SceneKit.Label("FlowersDoubled", t, "Flowers doubled!"))
			.Set("soundButton", SceneKit.Toggle(t, menu.OnToggleSound, "SoundOn", "SoundOff"));
		SceneKit.Button(t, menu.OnRestart);
		SceneKit.Button(t, menu.OnMainMenu);
	}
}
