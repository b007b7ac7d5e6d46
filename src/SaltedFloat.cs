using System;

/// <summary>
/// A float whose bits are kept in memory XORed with the bits of its salt; default reads 0.
/// </summary>
[Serializable]
public struct SaltedFloat
{
	private int salted;
	private int salt;

	public SaltedFloat(float value, float salt)
	{
		this.salt = BitConverter.SingleToInt32Bits(salt);
		salted = BitConverter.SingleToInt32Bits(value) ^ this.salt;
	}

	public float Value
	{
		get { return BitConverter.Int32BitsToSingle(salted ^ salt); }
		set { salted = BitConverter.SingleToInt32Bits(value) ^ salt; }
	}

	public static implicit operator float(SaltedFloat saltedFloat)
	{
		return saltedFloat.Value;
	}

	public override string ToString()
	{
		return Value.ToString();
	}
}
