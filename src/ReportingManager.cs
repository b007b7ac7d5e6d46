/*
 * Sends gameplay and purchase events to Unity Analytics and GameAnalytics. Level entries come
 * through a MessageKit observer added in Start and removed in OnDestroy; other code calls the
 * public methods directly. Flower income goes to GameAnalytics as a source and spending as a sink,
 * both under the resource currency "flower".
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using GameAnalyticsSDK;
using CalviLin;

public class ReportingManager : MonoBehaviour
{
	private const string PLAYER_KILLED = "PlayerKilled";
	private const string LEVEL_ENTERED = "LevelEntered";
	private const string CHARACTER_BOUGHT = "CharacterBought";
	private const string MAGNET_POWER_UP = "MagnetPowerUp";
	private const string JUMP_POWER_UP = "JumpPowerUp";
	private const string REVIVED = "Revived";
	
	private const string CHARACTER_ID = "characterId";
	private const string LEVEL = "level";
	private const string LEVEL_NUMBER = "levelNumber";
	private const string STARS = "stars";
	private const string HEIGHT = "height";
	private const string JUMP_POSITION = "jumpPosition";
	private const string TIME = "time";
	private const string VERSION = "version";
	
	private void Start()
	{
		Prime31.MessageKit.MessageKit.addObserver(Prime31.MessageKit.MessageType.LevelChanged, OnLevelChanged);
	}

	private void OnDestroy()
	{
		Prime31.MessageKit.MessageKit.removeObserver(Prime31.MessageKit.MessageType.LevelChanged, OnLevelChanged);
	}

	private void OnLevelChanged()
	{
		ReportLevelEntered(Game.Level.CurrentLevel);
	}

	/// <summary>
	/// Skipped when the game runs from a level scene, as are kills and game ends. A missing level
	/// is reported by the name "null".
	/// </summary>
	private void ReportLevelEntered(Level level)
	{
		if (Game.Level.IsRunningFromLevelScene)
		{
			return;
		}
		
		var data = new Dictionary<string, object>
		{
			{LEVEL, level != null ? level.Info.name : "null"},
			{VERSION, Application.version}
		};
		
		Analytics.CustomEvent(LEVEL_ENTERED, data);
	}

	/// <summary>
	/// Forwards to the Google Play business event, passing the cart in its string form.
	/// </summary>
	public void ShopItemBought(string currency, int amount, string itemType, 
		string productId, Cart cart, string receipt, string signature = null)
	{
		Debug.Log("report item bought, cart: " + cart.ToString());
		
		GameAnalytics.NewBusinessEventGooglePlay(currency, amount, itemType, productId, cart.ToString(), receipt, signature);
	}

	public void VideoAdRewarded(int amount)
	{
		GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "flower", amount, "videoAd", string.Empty);
	}

	public void PowerUpBought(int amount, string powerUp)
	{
		GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "flower", amount, "powerUp", powerUp);
	}

	public void CharacterBought(int amount, string name)
	{
		GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "flower", amount, "character", name);
	}

	public void FlowersBought(int amount)
	{
		GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "flower", amount, "iap", string.Empty);
	}

	/// <summary>
	/// Reached only through GameEnded and GameRewardDoubled, with the round's flowers plus any
	/// extra flowers from stars.
	/// </summary>
	private void FlowersRewarded(int amount, string gameRewardType)
	{
		GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "flower", amount, "game", gameRewardType);
	}

	public void PlayerKilled()
	{
		if (Game.Level.IsRunningFromLevelScene)
		{
			return;
		}
		
		// The design event id joins "kill:" and the current level's name, giving one event per
		// level.
		GameAnalytics.NewDesignEvent("kill:" + Game.Level.CurrentLevel.Info.name);
	}

	public void PlayerRevived()
	{
		GameAnalytics.NewDesignEvent("revive", Game.Round.HeightRounded);
	}
	
	/// <summary>
	/// For example, 12 flowers plus 3 extra flowers report a source of 15. The progression event is
	/// labelled Revived or Normal and carries the score.
	/// </summary>
	public void GameEnded(ProfileManager.RoundReport roundReport)
	{
		if (Game.Level.IsRunningFromLevelScene)
		{
			return;
		}
		
		FlowersRewarded(roundReport.flowers + roundReport.additionalFlowers, "game");
		GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, roundReport.revived ? REVIVED : "Normal", roundReport.score);
	}

	/// <summary>
	/// Reports the same sum again as doubledGame, and unlike GameEnded it is not skipped for level
	/// scenes.
	/// </summary>
	public void GameRewardDoubled(ProfileManager.RoundReport roundReport)
	{
		FlowersRewarded(roundReport.flowers + roundReport.additionalFlowers, "doubledGame");
	}
}
