using System;
using System.Security.Cryptography;
using System.Text;

namespace TordaVia.Services
{
    /// <summary>
    /// Encrypts a request's fields for a header: AES-CBC with the given key (16, 24 or 32 bytes); the result is
    /// base64 of the IV and the cipher text.
    /// </summary>
    public static class HTTPEncryptionMiddleware
    {
        /// <summary>
        /// The key of this run of the app (32 characters, an AES-256 key).
        /// </summary>
        public static readonly string globalkey = Guid.NewGuid().ToString("N");

        public static string EncryptString(string plainText, byte[] key)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = key;
                byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText), aes.IV);
                var all = new byte[aes.IV.Length + cipher.Length];
                aes.IV.CopyTo(all, 0);
                cipher.CopyTo(all, aes.IV.Length);
                return Convert.ToBase64String(all);
            }
        }
    }
}
