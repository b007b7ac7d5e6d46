/// <summary>
/// Input actions posted with InputAction; Back is the device back button or Cancel.
/// </summary>
public enum InputActionType
{
	Back
}
