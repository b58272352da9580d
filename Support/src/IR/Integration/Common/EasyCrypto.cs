/*
 * Encrypts a string by putting an HMAC-SHA512 of its UTF-8 bytes in front of them, then AES-CBC
 * encrypting the result and returning Base64. Decrypt reverses these steps and checks the HMAC.
 * The HMAC key is the secret GUID's 16 bytes. The AES key is the SHA-256 of the key string, and
 * the IV is either the secret GUID's bytes or a SHA-256 of the iv string cut to block size. Both
 * sides must use the same secret, key and iv.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Support;

namespace IR.Integration.Common
{
	public class EasyCrypto
	{
		public EasyCrypto()
		{
		}

		/// <summary>
		/// Without this constructor Secret stays Guid.Empty, which GetEffectiveSecret replaces.
		/// </summary>
		public EasyCrypto(Guid secret)
		{
			SecretWriter.Invoke(this, secret);
		}

		public Guid Secret
		{
			get;
			set;
		}

		private static readonly Action<EasyCrypto, Guid> SecretWriter = (crypto, secret) => crypto.Secret = secret;

		private static readonly Func<EasyCrypto, Guid> SecretReader = crypto => crypto.Secret;

		/// <summary>
		/// Returns Secret, or a GUID parsed from string table offset 44 when Secret is Guid.Empty,
		/// so every default-constructed instance shares that value as its HMAC key and default IV.
		/// </summary>
		private Guid GetEffectiveSecret()
		{
			if (SecretReader.Invoke(this) == Guid.Empty)
			{
				return new Guid(StringTable.ReadString(44));
			}
			return SecretReader.Invoke(this);
		}

		/// <summary>
		/// src must not be null, since src.ToString() would throw. Before AES the layout is the
		/// 64-byte HMAC then the message. For "abc" that is 67 bytes, padded by AES's default PKCS7
		/// to 80 bytes, which gives 108 Base64 characters.
		/// </summary>
		public string Encrypt(string src, string key = "IDontCare", string iv = null)
		{
			byte[] array = Encoding.UTF8.GetBytes(src.ToString());
			Guid id = this.GetEffectiveSecret();
			using (HMACSHA512 hmacsha = new HMACSHA512(id.ToByteArray()))
			{
				byte[] array2 = hmacsha.ComputeHash(array);
				byte[] array3 = new byte[array.Length + array2.Length];
				array2.CopyTo(array3, 0);
				array.CopyTo(array3, array2.Length);
				array = array3;
			}
			string result;
			using (AesManaged aesManaged = new AesManaged())
			{
				using (SHA256Managed sha256Managed = new SHA256Managed())
				{
					aesManaged.Mode = CipherMode.CBC;
					aesManaged.Key = sha256Managed.ComputeHash(Encoding.UTF8.GetBytes(key));
					// AES needs a 16-byte IV: a GUID gives exactly 16, and the 32-byte hash is cut
					// to BlockSize/8 = 16.
					aesManaged.IV = ((iv == null) ? this.GetEffectiveSecret().ToByteArray() : sha256Managed.ComputeHash(Encoding.UTF8.GetBytes(iv)).Take(aesManaged.BlockSize / 8).ToArray());
				}
				using (ICryptoTransform cryptoTransform = aesManaged.CreateEncryptor())
				{
					using (MemoryStream memoryStream = new MemoryStream())
					{
						using (CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write))
						{
							cryptoStream.Write(array, 0, array.Length);
							// FlushFinalBlock writes the padded last block; without it
							// memoryStream would lack the final ciphertext block.
							cryptoStream.FlushFinalBlock();
							byte[] array4 = memoryStream.ToArray();
							memoryStream.Close();
							cryptoStream.Close();
							result = Convert.ToBase64String(array4);
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Returns true with the plaintext, false with a string table message on HMAC mismatch, or
		/// false with the exception message on any failure. Failures include bad Base64, wrong key
		/// or padding, and under 64 decrypted bytes, which makes a negative array length.
		/// </summary>
		public bool Decrypt(string src, out string result, string key = "IDontCare", string iv = null)
		{
			bool result2;
			try
			{
				AesManaged aesManaged = new AesManaged();
				aesManaged.Mode = CipherMode.CBC;
				using (SHA256Managed sha256Managed = new SHA256Managed())
				{
					aesManaged.Key = sha256Managed.ComputeHash(Encoding.UTF8.GetBytes(key));
					aesManaged.IV = ((iv == null) ? this.GetEffectiveSecret().ToByteArray() : sha256Managed.ComputeHash(Encoding.UTF8.GetBytes(iv)).Take(aesManaged.BlockSize / 8).ToArray());
				}
				using (ICryptoTransform cryptoTransform = aesManaged.CreateDecryptor())
				{
					byte[] array = Convert.FromBase64String(src);
					using (MemoryStream memoryStream = new MemoryStream(array))
					{
						using (CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Read))
						{
							// Plaintext is never longer than ciphertext, so array.Length is enough
							// room; the copy below trims to the count actually read.
							byte[] array2 = new byte[array.Length];
							int num = cryptoStream.Read(array2, 0, array2.Length);
							byte[] array3 = new byte[num];
							for (int i = 0; i < num; i++)
							{
								array3[i] = array2[i];
							}
							array2 = array3;
							memoryStream.Close();
							cryptoStream.Close();
							using (HMACSHA512 hmacsha = new HMACSHA512(this.GetEffectiveSecret().ToByteArray()))
							{
								// HashSize/8 is 64: the first 64 decrypted bytes are the stored
								// HMAC and the rest is the message.
								byte[] array4 = new byte[array2.Length - hmacsha.HashSize / 8];
								byte[] array5 = hmacsha.ComputeHash(array2, hmacsha.HashSize / 8, array4.Length);
								for (int j = 0; j < array5.Length; j++)
								{
									if (array5[j] != array2[j])
									{
										result = StringTable.ReadString(1);
										return false;
									}
								}
								for (int k = 0; k < array4.Length; k++)
								{
									array4[k] = array2[k + array5.Length];
								}
								result = Encoding.UTF8.GetString(array4, 0, array4.Length);
								result2 = true;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				result = ex.Message;
				result2 = false;
			}
			return result2;
		}
	}
}
