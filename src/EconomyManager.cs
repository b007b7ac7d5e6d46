/*
 * Holds the flower economy rules: score from height and stars, how many flowers to place as the
 * player climbs, and the prices of power-ups, revives and characters. A purchase first checks the
 * balance in the profile and then lets ProfileManager deduct it, returning that result. Start
 * assigns salted costs to characters 1 to 4. The Inspector fields tune flower spawning, and
 * context-menu entries print the expected-flower curve and change the balance in the editor.
 */
using UnityEngine;
using CalviLin;

public class EconomyManager : MonoBehaviour
{
	/// <summary>
	/// When set, CalculateFlowersToShow always returns 10.
	/// </summary>
	[SerializeField]
	private bool showEveryFlower;

	[SerializeField]
	private bool alwaysShowPowerUps;

	/// <summary>
	/// a and b set the linear part of GetExpectedFlowers, which is used from height 300 up.
	/// </summary>
	[Header("Expected flowers [A*h + B]")]

	[SerializeField]
	private float a;

	[SerializeField]
	private float b;

	[SerializeField]
	private float c;

	[SerializeField]
	private float d;

	/// <summary>
	/// In a round where the power jump was used, no flowers are placed below this height.
	/// </summary>
	[SerializeField]
	private float expectedPowerJumpHeight = 350;

	void Start()
	{
        // The amounts are 100, 150, 200 and 250, each paired with a random int from -500 to 499,
        // since the int overload of Random.Range excludes its max. Character 0 is given no cost
        // here.
        Game.Profile.GetCharacter(1).cost = new SaltedInt(100, Random.Range(-500, 500));
        Game.Profile.GetCharacter(2).cost = new SaltedInt(150, Random.Range(-500, 500));
        Game.Profile.GetCharacter(3).cost = new SaltedInt(200, Random.Range(-500, 500));
        Game.Profile.GetCharacter(4).cost = new SaltedInt(250, Random.Range(-500, 500));
	}

	public int CalculateScore(int height, int collectedStars)
	{
		// Each star is worth 10 height units, so height 120 with 3 stars scores 150.
		return height + (collectedStars * 10);
	}

	public int CalculateFlowersToShow(float height)
	{
		if (showEveryFlower) {
			return 10;
		}

		float expectedFlowers = GetExpectedFlowers(height);

		if (Game.Round.PowerJumpUsed && height < expectedPowerJumpHeight) {
			return 0;
		}

		// The expected total for this height minus the flowers already shown this round is clamped
		// to 0..1 and used as the chance of one flower. Example: at height 250 the expected total
		// is 0.8, so with none shown a flower appears with chance 0.8. After one is shown, 0.8 - 1
		// clamps to 0 and no more appear until the curve rises.
		float howManyFlowers = Mathf.Clamp(expectedFlowers - Game.Round.FlowersShowed, 0, 1);
		int result = 0;

		while (howManyFlowers > 1) {
			result++;

			howManyFlowers--;
		}

		// Random.Range(0f, 1f) draws from 0 to 1 inclusive, so a fraction of 0.3 gives a flower
		// about 30% of the time and 0 never does.
		if (Random.Range(0f, 1f) < howManyFlowers) {
			result++;
		}

		return result;
	}

	private float GetExpectedFlowers(float height)
	{
		// The curve is piecewise: 0 below 100, 0.5 below 200, 0.8 below 300, then a*height + b. It
		// is compared with the round's running count of shown flowers, so it works as a cumulative
		// total.
		if (height < 100) {
			return 0;
		} else if (height < 200) {
			return 0.5f;
		} else if (height < 300) {
			return 0.8f;
		}

		return a * height + b;
	}


	public int GetFlowersPerFireflies(int numFireflies)
	{
		// One flower for each full 30 fireflies: 59 gives 1 and 60 gives 2.
		return Mathf.FloorToInt(numFireflies / 30f);
	}

	public int GetWelcomeFlowers()
	{
		return 30;
	}


	public bool BuyMagnetPowerUp()
	{
		// False means either too few flowers or that RemoveFlowers itself returned false.
		if (Game.Profile.Flowers < MagnetPowerUpPrice) {
			return false;
		}

		return Game.Profile.RemoveFlowers(MagnetPowerUpPrice);
	}

	public bool BuyJumpPowerUp()
	{
		if (Game.Profile.Flowers < JumpPowerUpPrice) {
			return false;
		}

		return Game.Profile.RemoveFlowers(JumpPowerUpPrice);
	}

	public bool BuyRevive()
	{
		if (Game.Profile.Flowers < RevivePrice) {
			return false;
		}

		return Game.Profile.RemoveFlowers(RevivePrice);
	}

	public bool IsCharacterAffordable(int characterIndex)
	{
		if (Game.Profile.Flowers < Game.Profile.GetCharacter(characterIndex).cost.Value) {
			return false;
		}

		return true;
	}

	public bool BuyCharacter(int characterIndex)
	{
		if (Game.Profile.Flowers < Game.Profile.GetCharacter(characterIndex).cost.Value) {
			return false;
		}

		return Game.Profile.BuyCharacter(characterIndex);
	}


	public bool ShowPowerUps
	{
		get
		{
			// Power-ups stay hidden during the tutorial, even with alwaysShowPowerUps set.
			// Otherwise they show once any flower has ever been earned.
			if (Game.Settings.ShowTutorial) {
				return false;
			}

			if (alwaysShowPowerUps) {
				return true;
			}

			return Game.Profile.AllTimeFlowers > 0;
		}
	}

	public int MagnetPowerUpPrice
	{
		get
		{
			// Character 2 pays 3 and every other index pays 5.
			int selCharacter = Game.Settings.SelectedCharacter;

			if (selCharacter == 0)
			{
				return 5;
			}
			else if (selCharacter == 1)
			{
				return 5;
			}
			else if (selCharacter == 2)
			{
				return 3;
			}
			else if (selCharacter == 3)
			{
				return 5;
			}

			return 5;
		}
	}

	public int JumpPowerUpPrice
	{
		get
		{
			// Character 1 pays 3 and every other index pays 5.
			int selCharacter = Game.Settings.SelectedCharacter;

			if (selCharacter == 0)
			{
				return 5;
			}
			else if (selCharacter == 1)
			{
				return 3;
			}
			else if (selCharacter == 2)
			{
				return 5;
			}
			else if (selCharacter == 3)
			{
				return 5;
			}

			return 5;
		}
	}

	public int RevivePrice
	{
		get
		{
			// Indices 0 to 3 pay 5, and any other index, such as 4, pays 3.
			int selCharacter = Game.Settings.SelectedCharacter;

			if (selCharacter == 0)
			{
				return 5;
			}
			else if (selCharacter == 1)
			{
				return 5;
			}
			else if (selCharacter == 2)
			{
				return 5;
			}
			else if (selCharacter == 3)
			{
				return 5;
			}

			return 3;
		}
	}


	public bool MagnetPowerUpAffordable
	{
		get
		{
			return Game.Profile.Flowers >= MagnetPowerUpPrice;
		}
	}

	public bool JumpPowerUpAffordable
	{
		get
		{
			return Game.Profile.Flowers >= JumpPowerUpPrice;
		}
	}

	public bool ReviveAffordable
	{
		get
		{
			return Game.Profile.Flowers >= RevivePrice;
		}
	}


    [ContextMenu("Test Params")]
    private void TestParams()
    {
		// Logs the curve for heights 0 to 490 in steps of 10, then 500 to 1900 in steps of 100.
		Debug.Log("Testing params A=" + a + ", B=" + b + ", C=" + c + ", D=" + d + ":");

		for (int i = 0; i < 50; i++) {
			float height = i * 10;

			Debug.Log(height + " => " + GetExpectedFlowers(height));
		}

		for (int i = 0; i < 15; i++) {
			float height = 500 + i * 100;

			Debug.Log(height + " => " + GetExpectedFlowers(height));
		}
    }

	[ContextMenu("Add 10 Flowers")]
	private void Add10FlowersFromEditor()
	{
		AddFlowersFromEditor(10);
	}

	[ContextMenu("Add 100 Flowers")]
	private void Add100FlowersFromEditor()
	{
		AddFlowersFromEditor(100);
	}

	[ContextMenu("Add 1000 Flowers")]
	private void Add1000FlowersFromEditor()
	{
		AddFlowersFromEditor(1000);
	}

	[ContextMenu("Remove ALL Flowers")]
	private void RemoveAllFlowersFromEditor()
	{
		// Finds the ProfileManager in the loaded scene rather than through Game.Profile. It is
		// null if none is loaded.
		ProfileManager profileManager = FindObjectOfType<ProfileManager>();

		profileManager.RemoveFlowers(profileManager.Flowers);
	}

	private void AddFlowersFromEditor(int amount)
	{
		ProfileManager profileManager = FindObjectOfType<ProfileManager>();

		profileManager.AddFlowers(amount);
	}
}
