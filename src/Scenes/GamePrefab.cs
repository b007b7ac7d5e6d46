using System.Collections.Generic;
using CalviLin;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The Game prefab, built in code in place of the prefab file: Game with a child for every manager
/// it looks up, each wired as the prefab file would wire it, and the assets the managers hand out
/// (pooled stars, flowers, jump indicators and effects, lines, characters, materials, clips).
/// </summary>
public static class GamePrefab
{
	private static GameObject prefab;

	public static GameObject Get()
	{
		if (prefab == null)
		{
			prefab = Build();
		}
		return prefab;
	}

	/// <summary>
	/// A live flower under parent, built as the flower pool's prefab is.
	/// </summary>
	public static Flower Flower(Transform parent)
	{
		return BuildFlower(SceneKit.Node("Flower", parent));
	}

	private static GameObject Build()
	{
		GameObject root = Prefab.Create("Game");
		root.AddComponent<Game>();
		Transform t = root.transform;
		GameObject heightLine = Line("BestHeightLine");
		// The inspector's bot switch, read from the PLAYER_BOT setting.
		SceneKit.Add<GameController>("GameController", t).Set("usePlayerBot", System.Environment.GetEnvironmentVariable("PLAYER_BOT") == "1").Set("bestHeightLinePrefab", heightLine);
		BuildInput(t);
		List<PlayerCharacterInfo> characters = Characters();
		BuildLevel(t, characters);
		SceneKit.Add<Settings>("Settings", t);
		SceneKit.Add<Round>("Round", t);
		BuildFactory(t);
		SceneKit.Add<ReportingManager>("ReportingManager", t);
		BuildEffects(t, heightLine);
		BuildAudio(t);
		ProfileManager profile = SceneKit.Add<ProfileManager>("ProfileManager", t);
		profile.Set("cloudSave", profile.gameObject.AddComponent<CloudSaveManager>()).Set("characters", characters);
		SceneKit.Add<EconomyManager>("EconomyManager", t).Set("a", 0.01f).Set("b", -2f).Set("c", 0f).Set("d", 0f).Set("expectedPowerJumpHeight", 350f);
		SceneKit.Add<NavigationManager>("NavigationManager", t);
		BuildColors(t);
		SceneKit.Add<SocialController>("SocialController", t);
		BuildShop(t);
		LeaderboardsController leaderboards = SceneKit.Add<LeaderboardsController>("LeaderboardsController", t);
		leaderboards.androidLeaderboardId = "leaderboard_best_score";
		leaderboards.iosLeaderboardId = "leaderboard.best.score";
		BuildAchievements(t);
		BuildAds(t);
		SceneKit.Add<IdleManager>("IdleManager", t).Set("idleResetTime", 120f).Set("checkInterval", 1f);
		return root;
	}

	/// <summary>
	/// Taps jump on the left or right half below a strip at the top (the pause button), except over
	/// the power-up buttons in the bottom corners while they show: magnet left, power jump right.
	/// </summary>
	private static void BuildInput(Transform parent)
	{
		InputManager input = SceneKit.Add<InputManager>("InputManager", parent);
		input.Set("viewportArea", new InputManager.ViewportArea(0, 0, 0.1f, 0));
		input.Set("leftExcludedArea", new InputManager.ViewportArea(0, 0.7f, 0.75f, 0));
		input.Set("rightExcludedArea", new InputManager.ViewportArea(0.7f, 0, 0.75f, 0));
	}

	/// <summary>
	/// LevelManager with its provider (the levels list) and positioner, which shifts the world down
	/// past 250 and offsets the background materials by as much.
	/// </summary>
	private static void BuildLevel(Transform parent, List<PlayerCharacterInfo> characters)
	{
		LevelManager level = SceneKit.Add<LevelManager>("LevelManager", parent).Set("maxLevels", 4).Set("startLevels", 3);
		level.GetComponent<LevelsProvider>().Set("levelsList", LevelScenes.List());
		Material[] backgrounds = new Material[characters.Count];
		for (int i = 0; i < characters.Count; i++)
		{
			backgrounds[i] = characters[i].colors.backgroundMaterial;
		}
		level.gameObject.AddComponent<LevelPositioner>().Set("offsetableMaterials", backgrounds).Set("maxY", 250f);
	}

	/// <summary>
	/// ColorsManager with the shared materials it recolours to the selected character's palette.
	/// </summary>
	private static void BuildColors(Transform parent)
	{
		ColorsManager colors = SceneKit.Add<ColorsManager>("ColorsManager", parent);
		colors.Set("rockMaterials", new[] { SceneKit.Material(Color.white), SceneKit.Material(Color.white) }).Set("lightRockMaterial", SceneKit.Material(Color.white));
		colors.Set("rockLineMaterial", SceneKit.Material(Color.white)).Set("iceMaterial", SceneKit.Material(Color.white)).Set("darkIceMaterial", SceneKit.Material(Color.white));
		colors.Set("iceSideMaterial", SceneKit.Material(Color.white)).Set("waterfallMaterial", SceneKit.Material(Color.white));
	}

	private static void BuildFactory(Transform parent)
	{
		Factory factory = SceneKit.Add<Factory>("Factory", parent);
		Transform t = factory.transform;
		factory.Set("starPool", SceneKit.Add<StarPool>("StarPool", t).Set("prefab", Star()));
		factory.Set("flowerPool", SceneKit.Add<FlowerPool>("FlowerPool", t).Set("prefab", BuildFlower(Prefab.Create("Flower"))));
		factory.Set("jumpIndicatorPool", SceneKit.Add<JumpIndicatorPool>("JumpIndicatorPool", t).Set("prefab", JumpIndicator()));
		factory.Set("waterfallFrontCloudsPool", ParticlePool(t, "WaterfallFrontClouds"));
		factory.Set("waterfallBackCloudsPool", ParticlePool(t, "WaterfallBackClouds"));
		factory.Set("starCollectedEffectPool", ParticlePool(t, "StarCollectedEffect"));
		factory.Set("flowerCollectedEffectPool", ParticlePool(t, "FlowerCollectedEffect"));
	}

	/// <summary>
	/// A firefly worth one star: a trigger on a kinematic body (so the magnet can move it), its light
	/// drifting around it.
	/// </summary>
	private static Star Star()
	{
		GameObject star = Prefab.Create("Star");
		star.AddComponent<CircleCollider2D>().isTrigger = true;
		Rigidbody2D body = star.AddComponent<Rigidbody2D>();
		body.isKinematic = true;
		body.gravityScale = 0;
		GameObject light = SceneKit.Node("Light", star.transform, typeof(SpriteRenderer));
		light.GetComponent<SpriteRenderer>().sprite = SceneKit.Sprite("Firefly");
		RandomOscillationMover mover = light.AddComponent<RandomOscillationMover>();
		mover.ease = Ease.InOutSine;
		mover.distance = new FloatRange(0.05f, 0.2f);
		mover.speed = new FloatRange(0.2f, 0.4f);
		mover.delay = new FloatRange(0, 0.5f);
		return star.AddComponent<Star>().Set("value", 1);
	}

	/// <summary>
	/// Makes root a flower: its trigger, a blossom that opens and closes, and a wider detector that
	/// blooms it when the player comes near.
	/// </summary>
	private static Flower BuildFlower(GameObject root)
	{
		root.AddComponent<CircleCollider2D>().isTrigger = true;
		GameObject blossom = SceneKit.Node("Blossom", root.transform, typeof(SpriteRenderer));
		blossom.GetComponent<SpriteRenderer>().sprite = SceneKit.Sprite("Flower");
		GameObject detector = SceneKit.Node("PlayerDetector", root.transform, typeof(CircleCollider2D));
		CircleCollider2D range = detector.GetComponent<CircleCollider2D>();
		range.isTrigger = true;
		range.radius = 2.5f;
		detector.AddComponent<PlayerDetector>();
		return root.AddComponent<Flower>().Set("blossom", blossom.transform).Set("closedScale", 0.3f).Set("bloomDuration", 0.6f).Set("collectDuration", 0.3f);
	}

	private static JumpIndicator JumpIndicator()
	{
		GameObject indicator = Prefab.Create("JumpIndicator");
		indicator.AddComponent<SpriteRenderer>().sprite = SceneKit.Sprite("JumpIndicator");
		return indicator.AddComponent<JumpIndicator>().Set("duration", 0.5f).Set("startScale", 0.5f).Set("endScale", 1.5f);
	}

	private static ParticleSystemPool ParticlePool(Transform parent, string effect)
	{
		PooledParticleSystem particles = Prefab.Create(effect).AddComponent<PooledParticleSystem>();
		return SceneKit.Add<ParticleSystemPool>(effect + "Pool", parent).Set("prefab", particles);
	}

	/// <summary>
	/// A height marker line (the best and the last height).
	/// </summary>
	private static GameObject Line(string name)
	{
		GameObject line = Prefab.Create(name);
		line.AddComponent<LineRenderer>();
		return line;
	}

	/// <summary>
	/// EffectsManager with the background lines (segments of two lengths stacked upward) and the
	/// best and last height lines.
	/// </summary>
	private static void BuildEffects(Transform parent, GameObject bestHeightLine)
	{
		Transform t = SceneKit.Add<EffectsManager>("EffectsManager", parent).transform;
		List<GameObject> segments = new List<GameObject>();
		foreach (float length in new[] { 20f, 28f })
		{
			GameObject segment = Prefab.Create("BackgroundLines" + length);
			segment.AddComponent<BackgroundLines>().Set("end", length);
			SceneKit.Node("Line", segment.transform, typeof(LineRenderer));
			segments.Add(segment);
		}
		SceneKit.Add<BackgroundLinesManager>("BackgroundLinesManager", t).Set("backgroundLines", segments).Set("maxNumLines", 3);
		SceneKit.Add<HeightLinesManager>("HeightLinesManager", t).Set("bestHeightPrefab", bestHeightLine).Set("lastHeightPrefab", Line("LastHeightLine"))
			.Set("minHeight", 10f).Set("minDistance", 5f);
	}

	/// <summary>
	/// AudioController with a mixer and its normal and paused snapshots, a looping music source,
	/// one source per sound and silent placeholder clips.
	/// </summary>
	private static void BuildAudio(Transform parent)
	{
		AudioController audio = SceneKit.Add<AudioController>("AudioController", parent);
		Transform t = audio.transform;
		AudioMixer mixer = new AudioMixer { name = "Mixer" };
		audio.Set("mixer", mixer).Set("normalSnapshot", new AudioMixerSnapshot(mixer, "Normal")).Set("pausedSnapshot", new AudioMixerSnapshot(mixer, "Paused"));
		AdvancedAudioSource music = SceneKit.Add<AdvancedAudioSource>("Music", t);
		music.GetComponent<AudioSource>().loop = true;
		audio.Set("musicAudioSource", music).Set("menuMusicAudioClips", Clips("MenuMusic", 2)).Set("gameMusicAudioClips", Clips("GameMusic", 2));
		audio.Set("starAudioClips", Clips("Star", 3).ToArray()).Set("starAudioSource", Source(t, "Star")).Set("starPitchVariation", 0.1f);
		audio.Set("starPitchVariationTime", 0.5f).Set("starMinDelay", 0.05f);
		audio.Set("flowerAudioSource", Source(t, "Flower")).Set("batsAudioSource", Source(t, "Bats")).Set("clickAudioSource", Source(t, "Click"));
		audio.Set("flowerBloomAudioSource", Source(t, "FlowerBloom")).Set("fallingRocksAudioSource", Source(t, "FallingRocks"));
		audio.Set("magnetActivationAudioSource", Source(t, "MagnetActivation"));
		AdvancedAudioSource wind = SceneKit.Add<AdvancedAudioSource>("PowerJumpWind", t);
		AudioSource windSource = wind.GetComponent<AudioSource>();
		windSource.clip = SceneKit.Clip("PowerJumpWind");
		windSource.loop = true;
		audio.Set("powerJumpWindAudioSource", wind).Set("fallingRocksAudioClips", Clips("FallingRocks", 2).ToArray()).Set("batsAudioClips", Clips("Bats", 2).ToArray());
	}

	private static List<AudioClip> Clips(string name, int count)
	{
		List<AudioClip> clips = new List<AudioClip>();
		for (int i = 1; i <= count; i++)
		{
			clips.Add(SceneKit.Clip(name + i));
		}
		return clips;
	}

	private static AudioSource Source(Transform parent, string name)
	{
		AudioSource source = SceneKit.Add<AudioSource>(name, parent);
		source.clip = SceneKit.Clip(name);
		return source;
	}

	/// <summary>
	/// The five characters: Sarna free, the others dearer each (EconomyManager sets the same costs),
	/// the perks the power-up prices follow, and a palette with a background of its own colour each.
	/// </summary>
	private static List<PlayerCharacterInfo> Characters()
	{
		return new List<PlayerCharacterInfo>
		{
			Character(0, "Sarna", 0, new Color(0.45f, 0.62f, 0.78f), new Color(0.1f, 0.16f, 0.3f)),
			Character(1, "Kruk", 100, new Color(0.55f, 0.5f, 0.75f), new Color(0.2f, 0.12f, 0.3f)),
			Character(2, "Tur", 150, new Color(0.5f, 0.72f, 0.55f), new Color(0.08f, 0.25f, 0.16f)),
			Character(3, "Sowa", 200, new Color(0.8f, 0.66f, 0.42f), new Color(0.3f, 0.2f, 0.08f)),
			Character(4, "Borsuk", 250, new Color(0.78f, 0.45f, 0.45f), new Color(0.3f, 0.08f, 0.1f))
		};
	}

	private static PlayerCharacterInfo Character(int index, string name, int cost, Color ice, Color background)
	{
		GameObject animation = Prefab.Create(name + "Animation");
		animation.AddComponent<Image>().sprite = SceneKit.Sprite(name + "Animation");
		Color rock = Color.Lerp(background, Color.white, 0.25f);
		return new PlayerCharacterInfo
		{
			prefab = PlayerPrefab.Build(index),
			menuAnimation = animation,
			bigImage = SceneKit.Sprite(name + "Big"),
			name = name,
			cost = new SaltedInt(cost, Random.Range(-500, 500)),
			cheaperJumpPowerUp = index == 1,
			cheaperMagnetPowerUp = index == 2,
			flowersForFirefliesPowerUp = index == 3,
			cheaperRevivePowerUp = index == 4,
			colors = new PlayerCharacterInfo.CharacterColors
			{
				lightRockColor = Color.Lerp(rock, Color.white, 0.3f),
				rockLineColor = Color.Lerp(rock, Color.white, 0.6f),
				rockColor = rock,
				iceColor = ice,
				iceOverlayColor = Color.Lerp(ice, Color.white, 0.5f),
				iceSideColor = Color.Lerp(ice, background, 0.4f),
				darkIceColor = Color.Lerp(ice, background, 0.7f),
				waterfallColor = Color.Lerp(ice, Color.white, 0.2f),
				waterfallOverlayColor = Color.Lerp(ice, Color.white, 0.7f),
				indicatorRockColor = Color.Lerp(rock, Color.white, 0.8f),
				indicatorIceColor = Color.Lerp(ice, Color.white, 0.8f),
				backgroundMaterial = SceneKit.Material(background)
			}
		};
	}

	/// <summary>
	/// Two flowers packs (the first is the pop-up's default) and remove-ads.
	/// </summary>
	private static void BuildShop(Transform parent)
	{
		ShopManager.FlowersProduct[] packs =
		{
			new ShopManager.FlowersProduct { info = Info("flowers_small", true), price = 0.99f, numFlowers = 100, description = "A handful of flowers" },
			new ShopManager.FlowersProduct { info = Info("flowers_big", true), price = 2.99f, numFlowers = 400, description = "A meadow of flowers" }
		};
		ShopManager.RemoveAdsProduct removeAds = new ShopManager.RemoveAdsProduct { info = Info("remove_ads", false), price = 1.99f, description = "No more ads" };
		SceneKit.Add<ShopManager>("ShopManager", parent).Set("flowersProducts", packs).Set("removeAdsProduct", removeAds);
	}

	private static ShopItem.ShopInfo Info(string id, bool consumable)
	{
		return new ShopItem.ShopInfo().Set("id", id).Set("googlePlayId", id).Set("appStoreId", "ios." + id).Set("consumable", consumable);
	}

	/// <summary>
	/// One achievement of each kind, each on its own child.
	/// </summary>
	private static void BuildAchievements(Transform parent)
	{
		AchievementsController controller = SceneKit.Add<AchievementsController>("AchievementsController", parent);
		Transform t = controller.transform;
		Achievement[] achievements =
		{
			Achievement<BatsAchievement>(t, "bats").Set("numBats", 10),
			Achievement<PlayedAsCharacterAchievement>(t, "played_as_sarna").Set("characterId", 0).Set("numGames", 5),
			Achievement<RoundFlowersAchievement>(t, "round_flowers").Set("numFlowers", 3),
			Achievement<RoundHeightAchievement>(t, "round_height").Set("height", 100),
			Achievement<RoundPointsAchievement>(t, "round_points").Set("numPoints", 200),
			Achievement<RoundStarsAchievement>(t, "round_stars").Set("numStars", 10),
			Achievement<SubsequentDaysPlayedAchievement>(t, "days_played").Set("days", 3),
			Achievement<SubsequentRoundsPointsAchievement>(t, "rounds_points").Set("numPoints", 50).Set("numGames", 3),
			Achievement<TotalFlowersAchievement>(t, "total_flowers").Set("numFlowers", 50),
			Achievement<TotalHeightAchievement>(t, "total_height").Set("height", 1000),
			Achievement<TotalStarsAchievement>(t, "total_stars").Set("numStars", 100)
		};
		controller.Set("achievements", achievements);
	}

	private static Achievement Achievement<T>(Transform parent, string id) where T : Achievement
	{
		return SceneKit.Add<T>(id, parent).Set("googlePlayId", "achievement_" + id).Set("iOSId", "achievement." + id);
	}

	/// <summary>
	/// AdsManager and its RemoteConfig. Without a remote profile the first interstitial comes at the
	/// second chance and then every second, at least 30 s apart; rewarded ads 15 s after the last.
	/// </summary>
	private static void BuildAds(Transform parent)
	{
		AdsManager ads = SceneKit.Add<AdsManager>("AdsManager", parent);
		RemoteConfig config = ads.gameObject.AddComponent<RemoteConfig>();
		config.adsConfigChanged = new UnityEvent();
		ads.Set("remoteConfig", config).Set("androidAdMobAppId", "admob-app-android").Set("iosAdMobAppId", "admob-app-ios");
		ads.Set("androidAdMobId", "interstitial-android").Set("iosAdMobId", "interstitial-ios");
		ads.Set("androidAdMobRewardedId", "rewarded-android").Set("iosAdMobRewardedId", "rewarded-ios");
		ads.Set("showFirstAdInterval", 2).Set("showNextAdInterval", 2).Set("rewardDelay", 15f).Set("minAdDelay", 30f).Set("showInterstitialAd", true);
	}
}
