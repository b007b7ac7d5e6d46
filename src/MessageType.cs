/*
 * Gives every game message its own integer key, which MessageKit senders and observers use to find
 * each other.
 */
namespace Prime31.MessageKit
{
	/// <summary>
	/// The game's MessageKit message keys, all distinct.
	/// </summary>
	public static class MessageType
	{
		/// <summary>
		/// Keys run 1 to 16 in alphabetical order. A new message needs an unused number, since
		/// messages sharing a key reach the same observers.
		/// </summary>
		public const int ApplicationReady = 1;
		public const int CameraResized = 2;
		public const int CharacterSelected = 3;
		public const int GameStateChanged = 4;
		public const int InputAction = 5;
		public const int LevelChanged = 6;
		public const int LoggedInChanged = 7;
		public const int MusicEnabledChanged = 8;
		public const int PlayerAction = 9;
		public const int PlayerLeftTheFloor = 10;
		public const int PlayerOnTheFloor = 11;
		public const int PlayerRevived = 12;
		public const int PrepareGame = 13;
		public const int RoundChanged = 14;
		public const int SoundEnabledChanged = 15;
		public const int TutorialPlayedChanged = 16;
	}
}
