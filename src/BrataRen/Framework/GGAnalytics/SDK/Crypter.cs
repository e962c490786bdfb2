using System;
using System.Security.Cryptography;
using System.Text;

namespace BrataRen.Framework.GGAnalytics.SDK
{
	/// <summary>
	/// AES (CBC, PKCS7 padding) over UTF-8 text; the cipher text is Base64, so an encrypted line
	/// holds no line break.
	/// </summary>
	public class Crypter
	{
		private readonly byte[] m_key;
		private readonly byte[] m_iv;

		/// <summary>
		/// The key's UTF-8 bytes must be 16, 24 or 32 long, and the iv 16 bytes.
		/// </summary>
		public Crypter(string i_key, byte[] i_iv)
		{
			m_key = Encoding.UTF8.GetBytes(i_key);
			m_iv = i_iv;
		}

		public string encrypt(string i_plainText)
		{
			using (Aes aes = Aes.Create())
			using (ICryptoTransform encryptor = aes.CreateEncryptor(m_key, m_iv))
			{
				byte[] plain = Encoding.UTF8.GetBytes(i_plainText);
				return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
			}
		}

		/// <summary>
		/// Throws for text that is not Base64 or was not encrypted with this key and iv.
		/// </summary>
		public string decrypt(string i_cipherText)
		{
			using (Aes aes = Aes.Create())
			using (ICryptoTransform decryptor = aes.CreateDecryptor(m_key, m_iv))
			{
				byte[] cipher = Convert.FromBase64String(i_cipherText);
				return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
			}
		}
	}
}
