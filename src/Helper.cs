/*
 * Adds XML string serialization for any type and two-way string encryption. Encrypt makes a
 * TripleDES key from the MD5 digest of a fixed string, encrypts the UTF-8 bytes and returns
 * Base64; Decrypt reverses these steps with the same key.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Xml.Serialization;

public static class Helper
{
    public static string Serialize<T>(this T toSerialize)
    {
        // The serializer is built from the static type T, not the runtime type of the value.
        XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
        StringWriter textWriter = new StringWriter();

        xmlSerializer.Serialize(textWriter, toSerialize);
        return textWriter.ToString();
    }

    public static T Deserialize<T>(this string toDeserialize)
    {
        XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
        StringReader textReader = new StringReader(toDeserialize);

        // Malformed XML makes XmlSerializer throw InvalidOperationException.
        return (T)xmlSerializer.Deserialize(textReader);
    }

    /// <summary>
    /// Both methods derive the key from this string. Changing it makes strings encrypted earlier
    /// fail to decrypt.
    /// </summary>
    private static string hash = "YOUR_ENCRYPTION_KEY";

    public static string Encrypt(string input)
    {
        byte[] data = UTF8Encoding.UTF8.GetBytes(input);

        using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
        {
            // MD5 yields 16 bytes, which TripleDES takes as a two-part key.
            byte[] key = md5.ComputeHash(UTF8Encoding.UTF8.GetBytes(hash));

            // ECB uses no IV, so the key alone decrypts. PKCS7 pads to 8-byte blocks: 5 input
            // bytes give 8 bytes, or 12 Base64 characters, and 16 bytes give 24.
            using (TripleDESCryptoServiceProvider t = new TripleDESCryptoServiceProvider
            {
                Key = key,
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7
            })
            {
                var encrypt = t.CreateEncryptor();
                var encryptData = encrypt.TransformFinalBlock(data, 0, data.Length);
                return Convert.ToBase64String(encryptData, 0, encryptData.Length);
            }
        }
    }

    public static string Decrypt(string input)
    {
        // Input that is not Base64 throws FormatException here.
        byte[] data = Convert.FromBase64String(input);

        using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
        {
            byte[] key = md5.ComputeHash(UTF8Encoding.UTF8.GetBytes(hash));

            using (TripleDESCryptoServiceProvider t = new TripleDESCryptoServiceProvider
            {
                Key = key,
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7
            })
            {
                var decrypt = t.CreateDecryptor();
                // A wrong key usually fails the PKCS7 padding check and throws
                // CryptographicException.
                var decryptData = decrypt.TransformFinalBlock(data, 0, data.Length);
                return UTF8Encoding.UTF8.GetString(decryptData);
            }
        }
    }
}
