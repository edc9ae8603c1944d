using System;
using System.Security.Cryptography;
using System.Text;

namespace DalraVo.Security
{
    public static class DalraVoSecurity
    {
        /// <summary>
        /// The Base64 text holds a 12-byte nonce, a 16-byte tag and the AES-GCM cipher text, made with
        /// the SHA-256 of the key. Throws on a wrong key or broken text.
        /// </summary>
        public static string DecryptStringAES(string cipherText, string key)
        {
            byte[] data = Convert.FromBase64String(cipherText);
            byte[] plainBytes = new byte[data.Length - 28];
            using (AesGcm aes = new AesGcm(SHA256.HashData(Encoding.UTF8.GetBytes(key)), 16))
            {
                aes.Decrypt(data.AsSpan(0, 12), data.AsSpan(28), data.AsSpan(12, 16), plainBytes);
            }
            return Encoding.UTF8.GetString(plainBytes);
        }
    }
}
