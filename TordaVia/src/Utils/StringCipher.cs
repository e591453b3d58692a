using System;
using System.Security.Cryptography;
using System.Text;

namespace TordaVia.Utils
{
    /// <summary>
    /// Encrypts a short text (the PIN kept for fingerprint sign-off) with a passphrase: AES with a key derived
    /// from the passphrase and a random salt; the result is base64 of salt, IV and cipher text.
    /// </summary>
    public static class StringCipher
    {
        public static string Encrypt(string plainText, string passPhrase)
        {
            byte[] salt = RandomNumberGenerator.GetBytes(16);
            using (var aes = Aes.Create())
            {
                aes.Key = Rfc2898DeriveBytes.Pbkdf2(passPhrase, salt, 10000, HashAlgorithmName.SHA256, 32);
                byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText), aes.IV);
                var all = new byte[salt.Length + aes.IV.Length + cipher.Length];
                salt.CopyTo(all, 0);
                aes.IV.CopyTo(all, salt.Length);
                cipher.CopyTo(all, salt.Length + aes.IV.Length);
                return Convert.ToBase64String(all);
            }
        }
    }
}
