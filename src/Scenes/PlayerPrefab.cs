using UnityEngine;

/// <summary>
/// The player prefab of each character: body and colliders, movement tuned to the levels' ledges,
/// jump sounds, the collector, the star magnet and the power jump. The characters share one build.
/// </summary>
public static class PlayerPrefab
{
	/// <summary>
	/// The layers of the ledges that PlayerMovement jumps off.
	/// </summary>
	public const int RockLayer = 8, IceLayer = 9;

	/// <summary>
	/// A jump of (9.6, 12) under gravity scale 2 rises 3.7 and crosses the cave in 0.8 s, reaching
	/// the far camera wall above the next ledge, 2.5 higher on the other side, which it then drops
	/// onto; off ice (60%) it rises 1.3 and goes 4 across. The start is where a left ledge would be,
	/// on the floor.
	/// </summary>
	public static GameObject Build(int character)
	{
		GameObject player = Prefab.Create("Player" + character);
		player.transform.position = new Vector3(-3.3f, 0.45f, 0);
		player.AddComponent<Rigidbody2D>().gravityScale = 2;
		player.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.8f);

		PlayerMovement movement = player.AddComponent<PlayerMovement>();
		movement.rockLayer = 1 << RockLayer;
		movement.iceLayer = 1 << IceLayer;
		movement.jumpPosition = new Vector2(0, -0.4f);
		movement.jumpPositionRadius = 0.3f;
		movement.jumpVelocity = new Vector2(9.6f, 12);
		movement.delay = 0.2f;
		movement.nextInputDelay = 0.1f;
		movement.fallGravityMultiplier = 1.5f;
		movement.shortJumpGravityMultiplier = 1.2f;
		movement.longJumpGravityMultiplier = 1;

		CircleCollider2D collector = SceneKit.Add<CircleCollider2D>("Collector", player.transform);
		collector.isTrigger = true;
		collector.radius = 0.6f;
		collector.gameObject.AddComponent<PlayerCollector>();

		CircleCollider2D field = SceneKit.Add<CircleCollider2D>("Magnet", player.transform);
		field.isTrigger = true;
		field.radius = 3;
		field.enabled = false;
		field.gameObject.AddComponent<StarMagnet>().Set("particleSystem", field.gameObject.AddComponent<ParticleSystem>()).Set("force", 10f);

		player.AddComponent<PlayerSound>()
			.Set("rockJumpAudioClips", new[] { SceneKit.Clip("RockJump1"), SceneKit.Clip("RockJump2") })
			.Set("iceJumpAudioClips", new[] { SceneKit.Clip("IceJump1"), SceneKit.Clip("IceJump2") })
			.Set("rockJumpAudioSource", SceneKit.Add<AudioSource>("RockJumpSound", player.transform))
			.Set("iceJumpAudioSource", SceneKit.Add<AudioSource>("IceJumpSound", player.transform));
		player.AddComponent<JumpPowerUp>().Set("height", 350f).Set("speed", 40f).Set("brakeDistance", 20f);
		player.AddComponent<Player>().particlesCollector = collector;
		return player;
	}
}
