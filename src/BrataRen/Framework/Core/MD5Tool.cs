/*
 * Hashes a string's UTF-8 bytes with MD5 and returns the digest as lowercase hexadecimal text.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace BrataRen.Framework.Core {
    public class MD5Tool {
        public static string CalculateMD5Hash(string input) {
            UTF8Encoding encodingProvider = new UTF8Encoding();
            byte[] inputBytes = encodingProvider.GetBytes(input);
            MD5CryptoServiceProvider md5CryptoProvider = new MD5CryptoServiceProvider();

            //compute hash
            byte[] hash = md5CryptoProvider.ComputeHash(inputBytes);

            //return hash as converted hex string
            string hex = String.Empty;
            for (int i = 0; i < hash.Length; i++) {
                // Each byte is padded to two hex digits, so 0x0a becomes "0a" rather than "a". The
                // 16 digest bytes therefore always give 32 characters.
                hex += Convert.ToString(hash[i], 16).PadLeft(2, '0');
            }

            return hex.PadLeft(32, '0');
        }
    }
}
