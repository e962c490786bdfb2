/*
 * Hashes the ASCII bytes of a string with MD5 and returns 32 uppercase hex digits; characters
 * outside ASCII are encoded as '?' before hashing.
 */
using System.Text;
using System.Security.Cryptography;

namespace BrataRen.Framework.GGAnalytics.SDK
{
	public class MD5Tool
	{
		public static string CalculateMD5Hash(string input)
		{
			MD5 md5 = MD5.Create();
			byte[] inputBytes = Encoding.ASCII.GetBytes(input);
			byte[] hash = md5.ComputeHash(inputBytes);

			// convert byte array to hex string
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < hash.Length; i++)
			{
				sb.Append(hash[i].ToString("X2"));
			}
			return sb.ToString();
		}
	}
}
