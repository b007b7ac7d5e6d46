/*
 * Moves a round through GameState. PrepareGame spawns the player if needed and posts PrepareGame,
 * GamePrepared moves to Prepared, StartGame moves to Running, and PauseGame and ResumeGame switch
 * Paused along with time scale and sound. KillPlayer either moves to Killed to offer a revive or
 * ends the game. Revive and RestartGame run as coroutines behind the GUI curtain. KillPlayer,
 * Revive and EndGame do nothing unless the current state allows them.
 */
using System.Collections;
using UnityEngine;
using Prime31.MessageKit;

public class GameController : MonoBehaviour
{
	[SerializeField]
	private bool usePlayerBot;

	[SerializeField]
	private GameObject bestHeightLinePrefab;

	public void PrepareGame()
	{
		// The player is reused across restarts; a new one is made only when Player is null.
		if (CalviLin.Game.Player == null)
		{
			CreatePlayer();
		}

		CalviLin.Game.Audio.SetNormalSound();
		Time.timeScale = 1;

		MessageKit.post(MessageType.PrepareGame);
	}
    
    private void CreatePlayer()
    {
		int selectedCharacterIndex = CalviLin.Game.Settings.SelectedCharacter;
		PlayerCharacterInfo characterInfo = CalviLin.Game.Profile.GetCharacter(selectedCharacterIndex);

		GameObject playerObject = Instantiate(characterInfo.prefab);
		
        characterInfo.UpdateParams(selectedCharacterIndex, playerObject);

		// Debug option that adds a bot to drive the player's PlayerMovement.
		if (usePlayerBot) {
            PlayerBot playerBot = playerObject.AddComponent<PlayerBot>();
            playerBot.playerMovement = playerObject.GetComponent<PlayerMovement>();
			playerBot.Active = true;
        }
	}
    
	public void GamePrepared()
	{
		// Without a GUI, the state stays as it was and the curtain is not hidden.
		if (CalviLin.Game.GUI == null) {
			return;
		}

		CalviLin.Game.State = GameState.Prepared;

		CalviLin.Game.GUI.HideCurtain();
		CalviLin.Game.Colors.UpdateBackground();
	}

    public void RestartGame()
    {
        StartCoroutine(HideAndRestartGame());
    }

    private IEnumerator HideAndRestartGame()
    {
		if (CalviLin.Game.GUI != null) {
            // Waits until the curtain has finished showing, so the reset happens out of view.
            yield return CalviLin.Game.GUI.ShowCurtain();
        }
        
		PrepareGame();
	}

	public void StartGame()
	{
		Time.timeScale = 1;

		CalviLin.Game.State = GameState.Running;

		// Throws if no FPSDisplay is in the scene.
		FindObjectOfType<FPSDisplay>().Restart();
	}

	public void PauseGame()
	{
		CalviLin.Game.Audio.SetPausedSound();

        CalviLin.Game.Level.CanActivateLevel();

		Time.timeScale = 0;

		CalviLin.Game.State = GameState.Paused;
	}

    public void ResumeGame()
    {
        CalviLin.Game.Audio.SetNormalSound();

        Time.timeScale = 1f;

		CalviLin.Game.State = GameState.Running;
    }

	/// <summary>
	/// This is a coroutine, so callers must start or yield it. timeScale returns to 1 only after
	/// ClearGame has finished.
	/// </summary>
	public IEnumerator StopGame()
    {
	    CalviLin.Game.Audio.SetPausedSound();

		CalviLin.Game.State = GameState.Stopped;

        CalviLin.Game.Effects.BackgroundLines.HideLines();
        CalviLin.Game.Effects.HeightLines.HideLines();
        yield return CalviLin.Game.Level.ClearGame();

		Time.timeScale = 1;
	}

	public void KillPlayer()
	{
		CalviLin.Game.Level.CanActivateLevel();

		// CanActivateLevel runs before the state check, so it still runs when the kill is ignored.
		if (CalviLin.Game.State != GameState.Running) {
			return;
		}

		CalviLin.Game.Reporting.PlayerKilled();

		if (CanRevivePlayer()) {
			CalviLin.Game.State = GameState.Killed;

            CalviLin.Game.Audio.SetPausedSound();

			CalviLin.Game.Player.ShowRevivePosition();
		} else {
			EndGame();
		}
	}

	// Resurrection

    private bool CanRevivePlayer()
    {
        // A revive is offered once per round, only after at least one jump, at height 50 or more,
        // and never in the tutorial. Example: a death at height 40 after 3 jumps ends the game.
        if (CalviLin.Game.Round.PlayerRevived)
        {
            return false;
        }

        if (CalviLin.Game.Round.NumJumps <= 0)
        {
            return false;
        }

        if (CalviLin.Game.Round.Height < 50)
        {
            return false;
        }
        
        if (CalviLin.Game.Round.Tutorial)
        {
            return false;
        }

        return true;
    }

    public void Revive()
    {
        CalviLin.Game.Level.CanActivateLevel();

	    // Only from Killed. The state stays Killed until the curtain has shown and the revive
	    // below has run.
	    if (CalviLin.Game.State != GameState.Killed) {
	        return;
	    }

	    StartCoroutine(HideAndRevivePlayer());
    }

    private IEnumerator HideAndRevivePlayer()
    {
		if (CalviLin.Game.GUI != null) {
            yield return CalviLin.Game.GUI.ShowCurtain();
        }

		// PlayerRevived is posted before Round and Player are revived, and Running is set only
		// after both.
		MessageKit.post(MessageType.PlayerRevived);

		CalviLin.Game.Audio.SetNormalSound();

		CalviLin.Game.Round.RevivePlayer();

		CalviLin.Game.Player.Revive();

		CalviLin.Game.State = GameState.Running;

		CalviLin.Game.Reporting.PlayerRevived();
        
		if (CalviLin.Game.GUI != null) {
            CalviLin.Game.GUI.HideCurtain();
        }
	}

	public void EndGame()
	{
		CalviLin.Game.Level.CanActivateLevel();

		// Accepts Running and Killed; from any other state it does nothing.
		if (CalviLin.Game.State != GameState.Running && CalviLin.Game.State != GameState.Killed) {
			return;
		}

		CalviLin.Game.Audio.SetPausedSound();

		CalviLin.Game.State = GameState.Ended;

		CalviLin.Game.Player.Hide();
	}

	public void CollectStars(int numStars)
	{
		CalviLin.Game.Round.CollectStars(numStars);

		CalviLin.Game.Audio.PlayStarCollected();
	}

    public void CollectFlower()
    {
        CalviLin.Game.Round.CollectFlower();

		CalviLin.Game.Audio.PlayFlowerCollected();
    }
}
