using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using GarlaNix;
namespace GarlaNix
{

	/// <summary>
	/// Контейнер шифрования строки образца обфускации для имени базы данных
	/// Источник:
	///         http://www.codingsight.com/using-pre-shared-keys-in-symmetric-cryptographic-algorithms
	///         https://stackoverflow.com/questions/23196795/how-to-create-32-byte-key-for-aes-encryption-in-c-sharp
	/// </summary>
	public static class RijndaelClassExtensions
	{
		/// <summary>
		/// Both are replaced in the static constructor from the database name.
		/// </summary>
		static byte[] key = new byte[32];
		static byte[] iv = new byte[16];
		static RijndaelClassExtensions()
		{
			//По соли symetric AES шифрования
			var DB_SoltMyString = QuaberexServerActions.sqlsett?.DB?.ToUpper()??"RF_TRIAL";
			 // The key is "KEY_" + name padded with 'x' to 32 ASCII bytes: the 8-character default
			 // gives 4 + 8 + 20 = 32. Names over 28 characters make the padding count negative and
			 // the type fails to initialise.
			 key = System.Text.Encoding.ASCII.GetBytes(("KEY_" + DB_SoltMyString + new string('x', 32 - DB_SoltMyString.Length-4)));
			 // The IV text runs one character longer, 33, and is cut to its first 16 bytes.
			 iv = System.Text.Encoding.ASCII.GetBytes(("IVEC_" + DB_SoltMyString + new string('x', 32 - DB_SoltMyString.Length-4)).Substring(0, 16));
		}
		public static string Hide(this string s)
		{
			return Convert.ToBase64String(s.EncryptStringToBytes());
		}
		/// <summary>
		/// Returns null when the input is not Base64 or does not decrypt.
		/// </summary>
		public static string UnHide(this string s)
		{
			try
			{
				return Convert.FromBase64String(s).DecryptStringFromBytes();
			}
			catch
			{
				return null;
			}
		}
		//https://stackoverflow.com/questions/165808/simple-two-way-encryption-for-c-sharp
		public static byte[] EncryptStringToBytes(this string plainText)
		{
			// Create a RijndaelManaged object
			// with the specified key and IV.
			byte[] encrypted;

			using (var QuaberexRijndaelCrypto = new RijndaelManaged())
			{

				QuaberexRijndaelCrypto.Key = key;
				QuaberexRijndaelCrypto.IV = iv;

				// Create an encryptor to perform the stream transform.
				var encryptor = QuaberexRijndaelCrypto.CreateEncryptor(QuaberexRijndaelCrypto.Key, QuaberexRijndaelCrypto.IV);
				
				// Create the streams used for encryption.
				using (var msEncrypt = new MemoryStream())
				{
					using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
					{
						using (var swEncrypt = new StreamWriter(csEncrypt))
						{
							//Write all data to the stream.
							swEncrypt.Write(plainText);
						}
						// Read after the writer is disposed: disposing it closes the crypto
						// stream, which writes the final padded block, and MemoryStream.ToArray
						// still works once closed.
						encrypted = msEncrypt.ToArray();

					}
				}
			}


			return encrypted;
		}

		public static string DecryptStringFromBytes(this byte[] cipherText)
		{
			// Declare the string used to hold
			// the decrypted text.
			string plaintext = null;

			// Create an RijndaelManaged object
			// with the specified key and IV.
			using (var QuaberexRijndaelCrypto = new RijndaelManaged())
			{
				QuaberexRijndaelCrypto.Key = key;
				QuaberexRijndaelCrypto.IV = iv;


				// Create a decrytor to perform the stream transform.
				var decryptor = QuaberexRijndaelCrypto.CreateDecryptor(QuaberexRijndaelCrypto.Key, QuaberexRijndaelCrypto.IV);

				// Create the streams used for decryption.
				using (var msDecrypt = new MemoryStream(cipherText))
				{
					using (var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
					{
						using (var srDecrypt = new StreamReader(csDecrypt))
						{

							// Read the decrypted bytes from the decrypting stream
							// and place them in a string.
							plaintext = srDecrypt.ReadToEnd();
						}
					}
				}

			}

			return plaintext;
		}
	}
}
