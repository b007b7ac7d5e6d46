using System;

/// <summary>
/// An int kept in memory XORed with its salt, so the plain value is never stored; default reads 0.
/// </summary>
[Serializable]
public struct SaltedInt
{
	private int salted;
	private int salt;

	public SaltedInt(int value, int salt)
	{
		this.salt = salt;
		salted = value ^ salt;
	}

	public int Value
	{
		get { return salted ^ salt; }
		set { salted = value ^ salt; }
	}

	/// <summary>
	/// Adds one and keeps the salt.
	/// </summary>
	public static SaltedInt operator ++(SaltedInt saltedInt)
	{
		saltedInt.Value = saltedInt.Value + 1;
		return saltedInt;
	}

	public static implicit operator int(SaltedInt saltedInt)
	{
		return saltedInt.Value;
	}

	public override string ToString()
	{
		return Value.ToString();
	}
}
