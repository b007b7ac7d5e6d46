/*
 * Shows the profile's flower count and best results, and offers leaving, achievements and
 * leaderboard actions. Start fills the labels once, sets normal time scale and sound, and
 * subscribes to input; OnDestroy unsubscribes. Every action is ignored while the inherited
 * animating flag is set. Leaving passes the navigation call to the inherited HideAndInvoke
 * coroutine.
 */
using CalviLin;
using Prime31.MessageKit;
using UnityEngine;
using UnityEngine.UI;

public class ProfileMenu : CurtainMenu
{
	[SerializeField]
	private Text flowersText;

	[SerializeField]
	private Text bestScoreText;

	[SerializeField]
	private Text bestHeightText;

	[SerializeField]
	private Text bestFirefliesText;

	[SerializeField]
	private Text bestFlowersText;

	protected override void Start()
	{
		base.Start();
		UpdateUI();
		Time.timeScale = 1f;
		Game.Audio.SetNormalSound();
		MessageKit<InputActionType>.addObserver(MessageType.InputAction, InputActionHandler);
	}

	private void OnDestroy()
	{
		MessageKit<InputActionType>.removeObserver(MessageType.InputAction, InputActionHandler);
	}

	private void UpdateUI()
	{
		flowersText.text = Game.Profile.Flowers.ToString();
		bestScoreText.text = Game.Profile.BestScore.ToString();
		bestHeightText.text = Game.Profile.BestHeight.ToString();
		// The fireflies label displays the profile's BestStars value.
		bestFirefliesText.text = Game.Profile.BestStars.ToString();
		bestFlowersText.text = Game.Profile.BestFlowers.ToString();
	}

	private void InputActionHandler(InputActionType actionType)
	{
		// Back is treated the same as pressing the main-menu button.
		if (!animating && actionType == InputActionType.Back)
		{
			OnMainMenu();
		}
	}

	public void OnMainMenu()
	{
		if (!animating)
		{
			Game.Audio.PlayButtonClick();
			StartCoroutine(HideAndInvoke(Game.Navigation.NavigateToMenu));
		}
	}

	public void OnAchievements()
	{
		if (!animating)
		{
			Game.Audio.PlayButtonClick();
			Game.Achievements.ShowAchievements();
		}
	}

	public void OnLeaderboard()
	{
		if (!animating)
		{
			Game.Audio.PlayButtonClick();
			Game.Leaderboards.ShowLeaderboard();
		}
	}
}
