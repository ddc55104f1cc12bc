/*
 * Encrypts and decrypts strings with DES under a password-derived key, putting the random IV in
 * front of the ciphertext and Base64-encoding the result. The key is eight bytes from
 * Rfc2898DeriveBytes with the IV as salt and 1000 iterations, so TryDecrypt rebuilds the same key
 * from the password and the stored IV.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class DESEncryption
{
	private const int Iterations = 1000;

	public DESEncryption()
	{

	}


	public static string Encrypt(string plainText, string password)
	{
		if (plainText == null)
			throw new ArgumentNullException("plainText");
		if (string.IsNullOrEmpty(password))
			throw new ArgumentNullException("password");

		var des = new DESCryptoServiceProvider();
		des.GenerateIV();

		var derivedBytes = new Rfc2898DeriveBytes(password, des.IV, Iterations);
		byte[] keyBytes = derivedBytes.GetBytes(8);

		using (MemoryStream output = new MemoryStream())
		{
			using (var cryptoStream = new CryptoStream(output, des.CreateEncryptor(keyBytes, des.IV), CryptoStreamMode.Write))
			{
				// The IV is written to the output before any ciphertext so TryDecrypt can read it
				// back from the first eight bytes; for example, five plaintext bytes pad to one
				// 8-byte block, giving 16 bytes and 24 Base64 characters.
				output.Write(des.IV, 0, des.IV.Length);

				var bytes = Encoding.UTF8.GetBytes(plainText);

				cryptoStream.Write(bytes, 0, bytes.Length);
				cryptoStream.FlushFinalBlock();
				return Convert.ToBase64String(output.ToArray());
			}
		}
	}

	/// <summary>
	/// Attempts to decrypt cipher text into plaintext given a password.
	/// </summary>
	public static bool TryDecrypt(string cipherText, string password, out string plainText)
	{
		// Empty input, bad Base64, a password that breaks the padding, or any other exception
		// yields false with an empty plainText instead of a throw.
		if (string.IsNullOrEmpty(cipherText) || string.IsNullOrEmpty(password))
		{
			plainText = string.Empty;
			return false;
		}

		try
		{
			var data = Convert.FromBase64String(cipherText);

			using (var input = new MemoryStream(data))
			{
				var des = new DESCryptoServiceProvider();
				var pIV = new byte[8];

				input.Read(pIV, 0, pIV.Length);

				var derivedBytes = new Rfc2898DeriveBytes(password, pIV, Iterations);
				byte[] pbyteKey = derivedBytes.GetBytes(8);

				using (var cryptoStream = new CryptoStream(input, des.CreateDecryptor(pbyteKey, pIV), CryptoStreamMode.Read))
				{
					using (var reader = new StreamReader(cryptoStream))
					{
						plainText = reader.ReadToEnd();
						return true;
					}
				}
			}
		}
		catch (Exception except)
		{
			Console.WriteLine(except);
			plainText = string.Empty;
			return false;
		}
	}
}
