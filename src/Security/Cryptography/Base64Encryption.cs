/*
 * Converts text or bytes to and from Base64 without line breaks; strings pass through UTF-8, so
 * Decrypt returns what Encrypt was given.
 */
using System;
using System.Text;

namespace ZendeRio.Security.Cryptography
{
    /// <summary>
    /// http://en.wikipedia.org/wiki/Base64
    /// </summary>
    public static class Base64Encryption
    {
        public static string Encrypt(string text)
        {
            return Base64Encryption.Encrypt(UTF8Encoding.UTF8.GetBytes(text));
        }
        public static string Encrypt(byte[] text)
        {
            return Convert.ToBase64String(text, Base64FormattingOptions.None);
        }
        public static string Decrypt(string text)
        {
            return Encoding.UTF8.GetString(Base64Encryption.DecryptToBytes(text));
        }
        public static byte[] DecryptToBytes(string text)
        {
            // Throws FormatException when the text is not valid Base64.
            return Convert.FromBase64String(text);
        }
    }
}
