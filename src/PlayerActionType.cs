/// <summary>
/// Player input posted with PlayerAction: a jump press to either side, and its release.
/// </summary>
public enum PlayerActionType
{
	JumpLeftStart,
	JumpRightStart,
	JumpEnd
}
