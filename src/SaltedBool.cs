using System;

/// <summary>
/// A bool kept in memory as 0 or 1 XORed with its salt; default reads false.
/// </summary>
[Serializable]
public struct SaltedBool
{
	private int salted;
	private int salt;

	public SaltedBool(bool value, int salt)
	{
		this.salt = salt;
		salted = (value ? 1 : 0) ^ salt;
	}

	public bool Value
	{
		get { return (salted ^ salt) != 0; }
		set { salted = (value ? 1 : 0) ^ salt; }
	}

	public static implicit operator bool(SaltedBool saltedBool)
	{
		return saltedBool.Value;
	}

	public override string ToString()
	{
		return Value.ToString();
	}
}
