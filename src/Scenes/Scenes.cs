using UnityEngine.SceneManagement;

/// <summary>
/// Registers every scene that the game loads by name, each built by code in place of a scene file.
/// </summary>
public static class Scenes
{
	public static void Register()
	{
	}
}
