/*
 * Turns strings into Base64 text of their UTF-8 bytes and back, so "hi" becomes "aGk=" and decodes
 * to "hi" again.
 */
using System;
using System.Text;

namespace AlbeLix.Encryption
{
    public class BasicEncryption
    {
        public static string EncryptStringBase64(string s)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(s);
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// Throws FormatException when the text is not valid Base64.
        /// </summary>
        public static string DecryptStringBase64(string s)
        {
            byte[] newBytes = Convert.FromBase64String(s);
            return Encoding.UTF8.GetString(newBytes);
        }
    }
}
