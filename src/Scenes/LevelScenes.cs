using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The levels list and one scene per level. A level is rows of ledges 2.5 apart, alternately on
/// the right and the left side of the cave (row 1 on the right), each reaching past the camera
/// wall, so alternating jumps climb it; an even number of rows keeps the next level in step. Rows:
/// 'r' rock; 'f' falling rocks; 'i' ice beside a rock step at the same height, which the weaker
/// ice jump reaches; the jump from the step goes on the same way to the next row, set further
/// out, and a shelf above the step sends a jump the other way back onto the step. Stars and
/// flowers wait halfway up the jumps. No level is reflectable: mirrored, its first ledge would be
/// right above the last ledge of the level below. The levels a round starts with hold its floor.
/// </summary>
public static class LevelScenes
{
	private const float Row = 2.5f, Inner = 1, Outer = 5.8f, Thick = 0.3f;

	/// <summary>
	/// Height above a row at which the jump from it passes the middle of the cave.
	/// </summary>
	private const float Midway = 3.75f;

	private static readonly (string name, LevelInfo.Type type, int difficulty, string rows, Action<Transform> extras)[] levels =
	{
		("Tutorial1", LevelInfo.Type.Tutorial, 0, "rrrrrr", Floor),
		("Tutorial2", LevelInfo.Type.Tutorial, 0, "rrirrf", null),
		("Start1", LevelInfo.Type.Start, 0, "rrfrrrfr", Floor),
		("Start2", LevelInfo.Type.Start, 0, "rrrfirrf", Floor),
		("Windy", LevelInfo.Type.Normal, 0, "rrfrrrrf", level => Wind(level, 3, 6)),
		("Bats", LevelInfo.Type.Normal, 5, "rfrrrfrr", level => Bats(level, 4)),
		("Rockfall", LevelInfo.Type.Normal, 10, "rrffrrff", null),
		("Waterfall", LevelInfo.Type.Normal, 15, "rrirrfrr", level => { Waterfall(level, 5); Cave(level, 6); }),
		("Wide", LevelInfo.Type.Normal, 30, "rrrfrrrf", level => SceneKit.Add<CameraZoomArea>("ZoomArea", level).transform.localPosition = new Vector3(0, 2 * Row, 0)),
		("IceSteps", LevelInfo.Type.Normal, 50, "rirfrirf", null),
		("Crumbling", LevelInfo.Type.Normal, 80, "ffrifrff", level => Bats(level, 6)),
		("Gauntlet", LevelInfo.Type.Challenge, 10, "rfrifrfr", level => Wind(level, 5, 8)),
		("Treasure", LevelInfo.Type.Reward, 10, "rrrrrr", Treasure),
	};

	private static LevelsList list;

	/// <summary>
	/// The levels list asset, made once.
	/// </summary>
	public static LevelsList List()
	{
		if (list == null)
		{
			list = ScriptableObject.CreateInstance<LevelsList>();
			list.tutorialLevels = Infos(LevelInfo.Type.Tutorial);
			list.startLevels = Infos(LevelInfo.Type.Start);
			list.normalLevels = Infos(LevelInfo.Type.Normal);
			list.challengeLevels = Infos(LevelInfo.Type.Challenge);
			list.rewardLevels = Infos(LevelInfo.Type.Reward);
		}
		return list;
	}

	private static List<LevelInfo> Infos(LevelInfo.Type type)
	{
		List<LevelInfo> infos = new List<LevelInfo>();
		foreach (var level in levels)
		{
			if (level.type == type)
			{
				infos.Add(new LevelInfo { name = level.name, difficulty = level.difficulty });
			}
		}
		return infos;
	}

	public static void Register(int firstBuildIndex)
	{
		foreach (var level in levels)
		{
			SceneManager.Register(level.name, firstBuildIndex++, () => Build(level.rows, level.extras));
		}
	}

	private static void Build(string rows, Action<Transform> extras)
	{
		Level level = SceneKit.Add<Level>("Level");
		Transform root = level.transform;
		level.potentialStars = new List<Star>();
		level.numStars = 2;
		level.starPositions = SceneKit.Node("StarPositions", root).transform;
		level.flowerPositions = SceneKit.Node("FlowerPositions", root).transform;
		for (int k = 1; k <= rows.Length; k++)
		{
			// The jump up to this row starts from an ice row's step, not across the middle.
			bool afterIce = k > 1 && rows[k - 2] == 'i';
			float inner = afterIce ? 3.8f : Inner;
			float y = k * Row, side = k % 2 == 1 ? 1 : -1;
			char kind = rows[k - 1];
			if (kind == 'i')
			{
				Ledge<Ice>(root, side * 3.9f, side * Outer, y);
				Ledge<Rock>(root, side * -0.9f, side * 3.9f, y);
				Ledge<Rock>(root, side * 1.5f, side * 3.5f, y + 2.6f);
			}
			else if (kind == 'f')
			{
				FallingRocks(root, side * inner, side * Outer, y);
			}
			else
			{
				Ledge<Rock>(root, side * inner, side * Outer, y);
			}
			if (!afterIce)
			{
				SceneKit.Node("Spot", k % 2 == 1 ? level.starPositions : level.flowerPositions).transform.localPosition = new Vector3(0, y - Row + Midway, 0);
			}
		}
		level.end = SceneKit.Node("End", root).transform;
		level.end.localPosition = new Vector3(0, rows.Length * Row, 0);
		extras?.Invoke(root);
	}

	/// <summary>
	/// The floor a round starts on, below the level's first row, so it shifts and goes with it.
	/// </summary>
	private static void Floor(Transform level)
	{
		GameObject floor = SceneKit.Node("Floor", level);
		floor.layer = PlayerPrefab.RockLayer;
		floor.transform.localPosition = new Vector3(0, -0.5f, 0);
		floor.AddComponent<BoxCollider2D>().size = new Vector2(9, 1);
		// Just above the top, so the player standing on it is in this trigger.
		BoxCollider2D feet = floor.AddComponent<BoxCollider2D>();
		feet.isTrigger = true;
		feet.offset = new Vector2(0, 0.35f);
		feet.size = new Vector2(9, 0.5f);
		floor.AddComponent<Floor>().additionalWidth = 4;
	}

	/// <summary>
	/// A ledge from one x to another whose top is at the given height, on the layer of its surface.
	/// </summary>
	private static void Ledge<T>(Transform level, float from, float to, float top) where T : Surface
	{
		GameObject ledge = SceneKit.Node(typeof(T).Name, level);
		ledge.layer = typeof(T) == typeof(Ice) ? PlayerPrefab.IceLayer : PlayerPrefab.RockLayer;
		ledge.transform.localPosition = new Vector3((from + to) / 2, top - Thick / 2, 0);
		ledge.AddComponent<BoxCollider2D>().size = new Vector2(Mathf.Abs(to - from), Thick);
		ledge.AddComponent<T>();
	}

	/// <summary>
	/// A rock ledge that crumbles into debris when jumped off.
	/// </summary>
	private static void FallingRocks(Transform level, float from, float to, float top)
	{
		GameObject ledge = SceneKit.Node("FallingRocks", level);
		ledge.layer = PlayerPrefab.RockLayer;
		ledge.transform.localPosition = new Vector3((from + to) / 2, top - Thick / 2, 0);
		ledge.AddComponent<FallingRocks>();
		float half = Mathf.Abs(to - from) / 2;
		ledge.GetComponent<PolygonCollider2D>().points = new[] { new Vector2(-half, -Thick / 2), new Vector2(half, -Thick / 2), new Vector2(half, Thick / 2), new Vector2(-half, Thick / 2) };
		for (int i = 0; i < 4; i++)
		{
			GameObject debris = Debris(ledge.transform, new Color(0.4f, 0.35f, 0.3f, 1));
			debris.transform.localPosition = new Vector3((i - 1.5f) * half / 2, 0, 0);
			debris.AddComponent<Rigidbody2D>().isKinematic = true;
		}
	}

	private static GameObject Debris(Transform parent, Color color)
	{
		GameObject debris = SceneKit.Node("Debris", parent, typeof(MeshRenderer));
		debris.GetComponent<MeshRenderer>().sharedMaterial = SceneKit.Material(color);
		debris.AddComponent<CaveDebris>();
		return debris;
	}

	/// <summary>
	/// Wind across the cave from row first up to row last, blowing right then left, 3 each way.
	/// </summary>
	private static void Wind(Transform level, int first, int last)
	{
		GameObject node = SceneKit.Node("Wind", level);
		node.transform.localPosition = new Vector3(0, (first + last) * Row / 2, 0);
		BoxCollider2D area = node.AddComponent<BoxCollider2D>();
		area.isTrigger = true;
		area.size = new Vector2(12, (last - first) * Row);
		Wind wind = node.AddComponent<Wind>();
		wind.forceDurations = new[] { new Wind.ForceDuration(3, 4), new Wind.ForceDuration(-3, 4) };
		wind.dustParticles = SceneKit.Add<ParticleSystem>("Dust", node.transform);
		wind.leafParticles = SceneKit.Add<ParticleSystem>("Leaves", node.transform);
		wind.dustParticles.transform.localPosition = wind.leafParticles.transform.localPosition = new Vector3(-5, 0, 0);
		AudioSource sound = SceneKit.Add<AudioSource>("Sound", node.transform);
		sound.clip = SceneKit.Clip("Wind");
		sound.loop = true;
		wind.advancedAudioSource = sound.gameObject.AddComponent<AdvancedAudioSource>().Set("playOnEnable", true);
	}

	/// <summary>
	/// Bats hanging in the middle of the jump up to the row, flying off up-left when the player
	/// comes through.
	/// </summary>
	private static void Bats(Transform level, int row)
	{
		GameObject node = SceneKit.Node("BatsGroup", level);
		node.transform.localPosition = new Vector3(0, (row - 1) * Row + Midway, 0);
		BoxCollider2D area = node.AddComponent<BoxCollider2D>();
		area.isTrigger = true;
		area.size = new Vector2(2, 1.5f);
		Transform[] targets = { SceneKit.Node("Target", node.transform).transform, SceneKit.Node("Target", node.transform).transform };
		targets[0].localPosition = new Vector3(-3, 4, 0);
		targets[1].localPosition = new Vector3(-9, 8, 0);
		for (int i = 0; i < 3; i++)
		{
			SceneKit.Add<Bat>("Bat", node.transform).transform.localPosition = new Vector3(i * 0.4f - 0.4f, 0.5f, 0);
		}
		node.AddComponent<BatsGroup>().Set("targets", targets);
	}

	/// <summary>
	/// More stars, one of them placed by hand on the jump up to row 2.
	/// </summary>
	private static void Treasure(Transform level)
	{
		CircleCollider2D area = SceneKit.Add<CircleCollider2D>("Star", level);
		area.isTrigger = true;
		area.radius = 0.3f;
		area.transform.localPosition = new Vector3(-1.5f, Row + 4, 0);
		area.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
		Level owner = level.GetComponent<Level>();
		owner.potentialStars.Add(area.gameObject.AddComponent<Star>().Set("value", 1));
		owner.numStars = 5;
	}

	private static void Waterfall(Transform level, int row)
	{
		Waterfall waterfall = SceneKit.Add<Waterfall>("Waterfall", level);
		waterfall.transform.localPosition = new Vector3(-4, row * Row, 0);
		Transform front = SceneKit.Node("FrontClouds", waterfall.transform).transform, back = SceneKit.Node("BackClouds", waterfall.transform).transform;
		front.localPosition = new Vector3(0, -Row, -1);
		back.localPosition = new Vector3(0, -Row, 1);
		waterfall.Set("frontCloudsPosition", front).Set("backCloudsPosition", back);
	}

	/// <summary>
	/// A cave in the wall with debris around its outline, tinted by the light from below left.
	/// </summary>
	private static void Cave(Transform level, int row)
	{
		Cave cave = SceneKit.Add<Cave>("Cave", level);
		cave.transform.localPosition = new Vector3(4, row * Row + 1, 1);
		cave.bluntDebrisColor = new Color(0.2f, 0.2f, 0.25f, 1);
		cave.intenseDebrisColor = new Color(0.6f, 0.55f, 0.5f, 1);
		cave.debrisOutline = SceneKit.Node("Outline", cave.transform).transform;
		cave.debris = new CaveDebris[5];
		for (int i = 0; i < cave.debris.Length; i++)
		{
			cave.debris[i] = Debris(cave.debrisOutline, cave.bluntDebrisColor).GetComponent<CaveDebris>();
			cave.debris[i].transform.localPosition = new Vector3(Mathf.Cos(i * 1.2f), Mathf.Sin(i * 1.2f), 0);
		}
	}
}
