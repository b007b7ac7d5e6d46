/*
 * Checks EconomyManager's rules on a freshly started game. It covers the firefly-to-flower rate,
 * how CalculateFlowersToShow depends on height and on the round's state, each character's cost and
 * power-up prices, that a purchase short of its price fails and leaves the flowers as they were,
 * and when power-ups appear. The constructor starts a new game for every test, so flowers and
 * round counters begin at their starting values.
 */
using CalviLin;
using Xunit;

namespace Tests
{
	public class EconomyManagerTests : Engine
	{
		public EconomyManagerTests()
		{
			StartGame();
		}

		[Fact]
		public void FirefliesGiveAFlowerPerThirty()
		{
			// Integer division by 30: 59 gives 1 and 60 gives 2.
			Assert.Equal(1, Game.Economy.GetFlowersPerFireflies(59));
			Assert.Equal(2, Game.Economy.GetFlowersPerFireflies(60));
		}

		[Fact]
		public void FlowersToShowTrackTheExpectedCountForTheHeight()
		{
			// Sums many calls, because with a fractional expectation a single call's result
			// varies.
			int Shown(float height, int times)
			{
				int sum = 0;
				for (int i = 0; i < times; i++)
				{
					sum += Game.Economy.CalculateFlowersToShow(height);
				}
				return sum;
			}

			Assert.Equal(0, Shown(99, 100));
			// Half a flower expected from 100 up: one about every second time, never more.
			Assert.InRange(Shown(150, 1000), 400, 600);
			// After a power jump none show below 350, where the prefab's 0.01 h - 2 expects more than one.
			Game.Round.UsePowerJump();
			Assert.Equal(0, Shown(349, 100));
			// 2 expected at 400: one each time until two were shown.
			Assert.Equal(1, Game.Economy.CalculateFlowersToShow(400));
			Game.Round.ShowFlower();
			Game.Round.ShowFlower();
			// Two flowers are now shown, which matches the 2 expected at 400, so no call gives
			// more.
			Assert.Equal(0, Shown(400, 100));
			// At 600 the formula expects 4, more than the 2 shown, so one is given again.
			Assert.Equal(1, Game.Economy.CalculateFlowersToShow(600));
		}

		[Fact]
		public void EachCharacterHasItsCostAndPowerUpPrices()
		{
			// Character 0 is free. Each price tuple is (magnet, jump, revive): character 1 pays 3
			// for the jump, character 2 pays 3 for the magnet and character 4 pays 3 to revive.
			int[] costs = { 0, 100, 150, 200, 250 };
			(int magnet, int jump, int revive)[] prices = { (5, 5, 5), (5, 3, 5), (3, 5, 5), (5, 5, 5), (5, 5, 3) };
			for (int i = 0; i < costs.Length; i++)
			{
				// Prices follow the selected character, so it is changed before each check.
				Game.Settings.SelectedCharacter = i;
				Assert.Equal(costs[i], Game.Profile.GetCharacter(i).cost.Value);
				Assert.Equal(prices[i], (Game.Economy.MagnetPowerUpPrice, Game.Economy.JumpPowerUpPrice, Game.Economy.RevivePrice));
			}
		}

		[Fact]
		public void PurchasesNeedTheFullPrice()
		{
			EconomyManager economy = Game.Economy;
			ProfileManager profile = Game.Profile;
			profile.AddFlowers(4);
			Assert.False(economy.MagnetPowerUpAffordable || economy.JumpPowerUpAffordable || economy.ReviveAffordable);
			// Every purchase fails, so the || chain tries all three, and the balance is still 4
			// afterward.
			Assert.False(economy.BuyMagnetPowerUp() || economy.BuyJumpPowerUp() || economy.BuyRevive());
			Assert.Equal(4, profile.Flowers);
			profile.AddFlowers(1);
			Assert.True(economy.MagnetPowerUpAffordable && economy.JumpPowerUpAffordable && economy.ReviveAffordable);
			// With all prices at 5, buying the revive takes the balance from exactly 5 to 0.
			Assert.True(economy.BuyRevive());
			Assert.Equal(0, profile.Flowers);

			profile.AddFlowers(99);
			// Character 1 costs 100, so 99 flowers fall one short.
			Assert.False(economy.IsCharacterAffordable(1));
			Assert.False(economy.BuyCharacter(1));
			profile.AddFlowers(1);
			Assert.True(economy.IsCharacterAffordable(1));
			Assert.True(economy.BuyCharacter(1));
			Assert.True(profile.GetCharacter(1).Available);
			Assert.Equal(0, profile.Flowers);
		}

		[Fact]
		public void PowerUpsShowOnceFlowersWereEarnedOutsideTheTutorial()
		{
			Game.Profile.SetTutorialPlayed();
			Assert.False(Game.Economy.ShowPowerUps);
			Game.Profile.AddFlowers(10);
			// Showing depends on flowers having been earned, not on the balance: after earning 10
			// and spending them, the balance is back to 0 and power-ups still show.
			Game.Profile.RemoveFlowers(10);
			Assert.True(Game.Economy.ShowPowerUps);
			Game.Settings.ForceTutorial = true;
			Assert.False(Game.Economy.ShowPowerUps);
		}
	}
}
