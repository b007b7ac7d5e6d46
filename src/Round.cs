/*
 * Tracks one round's counters: stars, flowers, height, jumps, bats and power-up use, each held in
 * a Salted type built with a random second value. OnPrepareGame resets them when the PrepareGame
 * message arrives. Stars, flowers collected and height changes post RoundChanged. Other code reads
 * the totals through properties that rely on the Salted types converting to plain values.
 */
using CalviLin;
using UnityEngine;

public class Round : MonoBehaviour
{
	private SaltedInt starsCollected;
	private SaltedInt flowersCollected;
	private SaltedInt flowersShowed;
	private SaltedFloat height;
	private SaltedInt heightRounded;
	private SaltedBool playerRevived;
	private SaltedBool powerJumpUsed;
	private SaltedBool magnetUsed;
	private SaltedInt numJumps;
	private SaltedInt batsEncountered;
	
	private void Awake()
	{
		InitializeValues();
	}

	/// <summary>
	/// Unity's integer Random.Range excludes the upper bound, so the ints get -500 to 499; the
	/// float version can return 500.
	/// </summary>
	private void InitializeValues()
	{
		starsCollected = new SaltedInt(0, Random.Range(-500,500));
		flowersCollected = new SaltedInt(0, Random.Range(-500,500));
		flowersShowed = new SaltedInt(0, Random.Range(-500,500));
		height = new SaltedFloat(0f, Random.Range(-500f,500f));
		heightRounded = new SaltedInt(0, Random.Range(-500,500));
		playerRevived = new SaltedBool(false, Random.Range(-500,500));
		powerJumpUsed = new SaltedBool(false, Random.Range(-500,500));
		magnetUsed = new SaltedBool(false, Random.Range(-500,500));
		numJumps = new SaltedInt(0, Random.Range(-500,500));
		batsEncountered = new SaltedInt(0, Random.Range(-500,500));
	}

	private void Start()
	{
		Prime31.MessageKit.MessageKit.addObserver(Prime31.MessageKit.MessageType.PrepareGame, OnPrepareGame);
	}

	private void OnDestroy()
	{
		Prime31.MessageKit.MessageKit.removeObserver(Prime31.MessageKit.MessageType.PrepareGame, OnPrepareGame);
	}

	/// <summary>
	/// Height is reset through its property so that HeightRounded follows it. RoundChanged is
	/// posted at the end even if nothing changed.
	/// </summary>
	private void OnPrepareGame()
	{
		starsCollected.Value = 0;
		flowersCollected.Value = 0;
		flowersShowed.Value = 0;
		Height = 0;
		playerRevived.Value = false;
		powerJumpUsed.Value = false;
		magnetUsed.Value = false;
		numJumps.Value = 0;
		batsEncountered.Value = 0;
		Tutorial = false;

		Prime31.MessageKit.MessageKit.post(Prime31.MessageKit.MessageType.RoundChanged);
	}

	public int GetTotalPoints()
	{
		return Game.Economy.CalculateScore(HeightRounded, StarsCollected);
	}

	/// <summary>
	/// Negative amounts are ignored, while zero still posts RoundChanged.
	/// </summary>
	public void CollectStars(int amount)
	{
		if (amount < 0)
		{
			return;
		}
		
		starsCollected.Value += amount;
		
		Prime31.MessageKit.MessageKit.post(Prime31.MessageKit.MessageType.RoundChanged);
	}

	public void CollectFlower()
	{
		flowersCollected.Value += 1;
		
		Prime31.MessageKit.MessageKit.post(Prime31.MessageKit.MessageType.RoundChanged);
	}

	/// <summary>
	/// Power-ups, jumps, shown flowers, revives and bats change without posting RoundChanged.
	/// </summary>
	public void UsePowerJump()
	{
		powerJumpUsed.Value = true;
	}

	public void UseMagnet()
	{
		magnetUsed.Value = true;
	}

	public void Jump()
	{
		numJumps++;
	}

	public void ShowFlower()
	{
		flowersShowed.Value += 1;
	}
	
	public void RevivePlayer()
	{
		playerRevived.Value = true;
	}

	public void EncounterBats()
	{
		batsEncountered++;
	}

	public int StarsCollected => starsCollected;

	public int FlowersCollected => flowersCollected;

	public SaltedInt FlowersShowed => flowersShowed;

	/// <summary>
	/// Setting 12.7 stores 12.7 and floors the rounded height to 12. A later 12.9 floors to 12
	/// again, so HeightRounded posts nothing.
	/// </summary>
	public float Height
	{
		get => height;
		set
		{
			height.Value = value;
			HeightRounded = Mathf.FloorToInt(height);
		}
	}

	public int HeightRounded
	{
		get => heightRounded;
		private set
		{
			if (heightRounded == value)
			{
				return;
			}

			heightRounded.Value = value;

			Prime31.MessageKit.MessageKit.post(Prime31.MessageKit.MessageType.RoundChanged);
		}
	}

	public bool PlayerRevived => playerRevived;

	public bool PowerJumpUsed => powerJumpUsed;

	public bool MagnetUsed => magnetUsed;

	public int NumJumps => numJumps;

	public SaltedInt BatsEncountered => batsEncountered;

	public bool Tutorial { get; set; }
}
