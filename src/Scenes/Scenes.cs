using UnityEngine.SceneManagement;

/// <summary>
/// Registers every scene that the game loads by name, each built by code in place of a scene file.
/// </summary>
public static class Scenes
{
	public static void Register()
	{
		SceneManager.Register("LoadingScene", 0, MenuScenes.LoadingScene);
		SceneManager.Register(NavigationManager.MAIN_MENU_SCENE, 1, MenuScenes.MainMenuScene);
		SceneManager.Register(NavigationManager.INTRO_SCENE, 2, MenuScenes.IntroScene);
		SceneManager.Register(NavigationManager.PLAYER_SELECTION_SCENE, 3, MenuScenes.PlayerSelectionScene);
		SceneManager.Register(NavigationManager.OPTIONS_SCENE, 4, MenuScenes.OptionsScene);
		SceneManager.Register(NavigationManager.PROFILE_SCENE, 5, MenuScenes.ProfileScene);
		SceneManager.Register(NavigationManager.SHOP_SCENE, 6, MenuScenes.ShopScene);
		SceneManager.Register(NavigationManager.CREDITS_SCENE, 7, MenuScenes.CreditsScene);
		SceneManager.Register(NavigationManager.GAME_SCENE, 8, GameScene.Build);
		SceneManager.Register("ParamsManipulatorScene", 9, MenuScenes.ParamsManipulatorScene);
		LevelScenes.Register(10);
	}
}
