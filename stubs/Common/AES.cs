// Stand-in for the Common.Cryptography AES helper: real AES-256-CBC through System.Security.Cryptography.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Common.Cryptography
{
	/// <summary>Text encryption with a passphrase. The key comes from PBKDF2 over the passphrase; a random IV
	/// goes before the cipher text; the result is Base64. No shared state, so it is safe on any thread.</summary>
	public static class AES
	{
		static readonly byte[] Salt = Encoding.UTF8.GetBytes("stubs.aes.salt.v1");

		static byte[] Key(string passphrase) => Rfc2898DeriveBytes.Pbkdf2(passphrase, Salt, 10000, HashAlgorithmName.SHA256, 32);

		public static string Encrypt(string plainText, string passphrase)
		{
			using var aes = Aes.Create();
			aes.Key = Key(passphrase);
			var iv = RandomNumberGenerator.GetBytes(16);
			var cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText), iv);
			var all = new byte[iv.Length + cipher.Length];
			iv.CopyTo(all, 0);
			cipher.CopyTo(all, iv.Length);
			return Convert.ToBase64String(all);
		}

		/// <summary>Throws CryptographicException for a wrong passphrase or damaged text, FormatException for non-Base64.</summary>
		public static string Decrypt(string cipherText, string passphrase)
		{
			var all = Convert.FromBase64String(cipherText);
			using var aes = Aes.Create();
			aes.Key = Key(passphrase);
			return Encoding.UTF8.GetString(aes.DecryptCbc(all.AsSpan(16), all.AsSpan(0, 16)));
		}
	}
}
