using System;
using UnityEngine;

/// <summary>
/// A playable character: its prefabs, name, cost, perks and colours, and the physics values the
/// params manipulator stores per character in PlayerPrefs.
/// </summary>
[Serializable]
public class PlayerCharacterInfo
{
	public GameObject prefab;
	public GameObject menuAnimation;
	public Sprite bigImage;
	public string name;
	public SaltedInt cost;
	public bool cheaperMagnetPowerUp;
	public bool cheaperJumpPowerUp;
	public bool cheaperRevivePowerUp;
	public bool flowersForFirefliesPowerUp;
	public CharacterColors colors;

	/// <summary>
	/// Whether the player owns the character; mirrored from the profile.
	/// </summary>
	public bool Available { get; set; }

	/// <summary>
	/// Applies to a new player the values saved for this character; missing keys leave the
	/// prefab's values.
	/// </summary>
	public void UpdateParams(int characterIndex, GameObject player)
	{
		var body = player.GetComponent<Rigidbody2D>();
		var movement = player.GetComponent<PlayerMovement>();
		var powerUps = player.GetComponent<Player>();

		body.mass = GetFloat(characterIndex, ParamsManipulator.PLAYER_MASS, body.mass);
		body.drag = GetFloat(characterIndex, ParamsManipulator.PLAYER_DRAG, body.drag);
		body.gravityScale = GetFloat(characterIndex, ParamsManipulator.PLAYER_GRAVITY, body.gravityScale);

		movement.delay = GetFloat(characterIndex, ParamsManipulator.PLAYER_DELAY, movement.delay);
		movement.jumpVelocity.x = GetFloat(characterIndex, ParamsManipulator.PLAYER_JUMP_X, movement.jumpVelocity.x);
		movement.jumpVelocity.y = GetFloat(characterIndex, ParamsManipulator.PLAYER_JUMP_Y, movement.jumpVelocity.y);
		movement.fallGravityMultiplier = GetFloat(characterIndex, ParamsManipulator.FALL_GRAVITY, movement.fallGravityMultiplier);
		movement.shortJumpGravityMultiplier = GetFloat(characterIndex, ParamsManipulator.SHORT_JUMP_GRAVITY, movement.shortJumpGravityMultiplier);
		movement.longJumpGravityMultiplier = GetFloat(characterIndex, ParamsManipulator.LONG_JUMP_GRAVITY, movement.longJumpGravityMultiplier);
		movement.longJumpDelay = GetFloat(characterIndex, ParamsManipulator.LONG_JUMP_DELAY, movement.longJumpDelay);

		// Flags are stored as 1 or 0 and switch the power-up components on or off.
		var key = ParamsManipulator.GetPrefsName(characterIndex, ParamsManipulator.MAGNET_ENABLED);
		if (PlayerPrefs.HasKey(key))
		{
			powerUps.Magnet.enabled = PlayerPrefs.GetInt(key) != 0;
		}

		key = ParamsManipulator.GetPrefsName(characterIndex, ParamsManipulator.JUMP_ENABLED);
		if (PlayerPrefs.HasKey(key))
		{
			powerUps.JumpPowerUp.enabled = PlayerPrefs.GetInt(key) != 0;
		}
	}

	/// <summary>
	/// Writes the player's current values to PlayerPrefs under this character's keys.
	/// </summary>
	public void LoadParams(int characterIndex, GameObject player)
	{
		var body = player.GetComponent<Rigidbody2D>();
		var movement = player.GetComponent<PlayerMovement>();
		var powerUps = player.GetComponent<Player>();

		SetFloat(characterIndex, ParamsManipulator.PLAYER_MASS, body.mass);
		SetFloat(characterIndex, ParamsManipulator.PLAYER_DRAG, body.drag);
		SetFloat(characterIndex, ParamsManipulator.PLAYER_GRAVITY, body.gravityScale);
		SetFloat(characterIndex, ParamsManipulator.PLAYER_DELAY, movement.delay);
		SetFloat(characterIndex, ParamsManipulator.PLAYER_JUMP_X, movement.jumpVelocity.x);
		SetFloat(characterIndex, ParamsManipulator.PLAYER_JUMP_Y, movement.jumpVelocity.y);
		SetFloat(characterIndex, ParamsManipulator.FALL_GRAVITY, movement.fallGravityMultiplier);
		SetFloat(characterIndex, ParamsManipulator.SHORT_JUMP_GRAVITY, movement.shortJumpGravityMultiplier);
		SetFloat(characterIndex, ParamsManipulator.LONG_JUMP_GRAVITY, movement.longJumpGravityMultiplier);
		SetFloat(characterIndex, ParamsManipulator.LONG_JUMP_DELAY, movement.longJumpDelay);

		PlayerPrefs.SetInt(ParamsManipulator.GetPrefsName(characterIndex, ParamsManipulator.MAGNET_ENABLED), powerUps.Magnet.enabled ? 1 : 0);
		PlayerPrefs.SetInt(ParamsManipulator.GetPrefsName(characterIndex, ParamsManipulator.JUMP_ENABLED), powerUps.JumpPowerUp.enabled ? 1 : 0);
	}

	private static float GetFloat(int characterIndex, string baseName, float current)
	{
		var key = ParamsManipulator.GetPrefsName(characterIndex, baseName);
		return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetFloat(key) : current;
	}

	private static void SetFloat(int characterIndex, string baseName, float value)
	{
		PlayerPrefs.SetFloat(ParamsManipulator.GetPrefsName(characterIndex, baseName), value);
	}

	/// <summary>
	/// The character's colour theme for ledges, ice, waterfalls, jump indicators and background.
	/// </summary>
	[Serializable]
	public class CharacterColors
	{
		public Color lightRockColor;
		public Color rockLineColor;
		public Color rockColor;
		public Color iceColor;
		public Color iceOverlayColor;
		public Color iceSideColor;
		public Color darkIceColor;
		public Color waterfallColor;
		public Color waterfallOverlayColor;
		public Color indicatorRockColor;
		public Color indicatorIceColor;
		public Material backgroundMaterial;
	}
}
