/// <summary>
/// Phases of a game, posted with GameStateChanged.
/// </summary>
public enum GameState
{
	Stopped,
	Prepared,
	Running,
	Paused,
	Killed,
	Ended
}
