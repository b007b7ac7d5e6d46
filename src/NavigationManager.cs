using System.Collections;
using CalviLin;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads each screen's scene. The methods are parameterless so menus can pass them as actions to
/// run once their curtain is shown. Starting the game switches to the game music, and leaving it
/// stops the music before the main menu starts its own.
/// </summary>
public class NavigationManager : MonoBehaviour
{
	public const string MAIN_MENU_SCENE = "MainMenuScene";
	public const string OPTIONS_SCENE = "OptionsScene";
	public const string CREDITS_SCENE = "CreditsScene";
	public const string PROFILE_SCENE = "ProfileScene";
	public const string SHOP_SCENE = "ShopScene";
	public const string PLAYER_SELECTION_SCENE = "PlayerSelectionScene";
	public const string INTRO_SCENE = "IntroScene";
	public const string GAME_SCENE = "GameScene";

	public void NavigateToMenu()
	{
		SceneManager.LoadScene(MAIN_MENU_SCENE);
	}

	public void NavigateToOptions()
	{
		SceneManager.LoadScene(OPTIONS_SCENE);
	}

	public void NavigateToCredits()
	{
		SceneManager.LoadScene(CREDITS_SCENE);
	}

	public void NavigateToProfile()
	{
		SceneManager.LoadScene(PROFILE_SCENE);
	}

	public void NavigateToShop()
	{
		SceneManager.LoadScene(SHOP_SCENE);
	}

	public void NavigateToPlayerSelection()
	{
		SceneManager.LoadScene(PLAYER_SELECTION_SCENE);
	}

	public void NavigateToIntro()
	{
		SceneManager.LoadScene(INTRO_SCENE);
	}

	public void NavigateToGame()
	{
		Game.Audio.PlayGameMusic();
		SceneManager.LoadScene(GAME_SCENE);
	}

	/// <summary>
	/// Leaves a paused or ended game: the curtain covers the screen, the game is stopped and its
	/// levels cleared, then the main menu loads. Runs here, on the Game object that survives the
	/// scene load, rather than on the game scene's menus.
	/// </summary>
	public void ExitGameToMenu()
	{
		StartCoroutine(ExitGameToMenuCoroutine());
	}

	private IEnumerator ExitGameToMenuCoroutine()
	{
		if (Game.GUI != null)
		{
			yield return Game.GUI.ShowCurtain();
		}
		Game.Audio.StopMusic();
		yield return Game.Controller.StopGame();
		SceneManager.LoadScene(MAIN_MENU_SCENE);
	}
}
