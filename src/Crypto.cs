/*
 * Encrypts and decrypts strings with AES under a key derived from a shared secret by PBKDF2. The
 * encrypted output is Base64 of the IV followed by the ciphertext, and decryption reads that IV
 * back from the front, so both sides need only the same secret.
 */
using System;
using System.Security.Cryptography;
using System.Text;

public static class Crypto
{
    /// <summary>
    /// The salt is fixed, so the same secret derives the same key for encryption and decryption.
    /// </summary>
    static readonly byte[] salt = Encoding.ASCII.GetBytes("JerseyDesignerSalt");

    public static string EncryptStringAES(string plainText, string sharedSecret)
    {
        // Null or empty input returns an empty string; DecryptStringAES does the same.
        if (string.IsNullOrEmpty(plainText))
            return string.Empty;

        using (Aes aes = CreateAes(sharedSecret))
        using (ICryptoTransform encryptor = aes.CreateEncryptor())
        {
            byte[] plain = Encoding.UTF8.GetBytes(plainText);
            byte[] cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
            byte[] data = new byte[aes.IV.Length + cipher.Length];
            Buffer.BlockCopy(aes.IV, 0, data, 0, aes.IV.Length);
            Buffer.BlockCopy(cipher, 0, data, aes.IV.Length, cipher.Length);
            return Convert.ToBase64String(data);
        }
    }

    public static string DecryptStringAES(string cipherText, string sharedSecret)
    {
        if (string.IsNullOrEmpty(cipherText))
            return string.Empty;

        byte[] data = Convert.FromBase64String(cipherText);

        using (Aes aes = CreateAes(sharedSecret))
        {
            // BlockSize / 8 is 16 bytes for AES, which matches the IV that EncryptStringAES put in
            // front.
            byte[] iv = new byte[aes.BlockSize / 8];
            Buffer.BlockCopy(data, 0, iv, 0, iv.Length);
            aes.IV = iv;

            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                byte[] plain = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
                return Encoding.UTF8.GetString(plain);
            }
        }
    }

    static Aes CreateAes(string sharedSecret)
    {
        Aes aes = Aes.Create();
        // 10000 SHA-256 iterations yield KeySize / 8 bytes, which is 32 for the default 256-bit
        // key.
        aes.Key = Rfc2898DeriveBytes.Pbkdf2(sharedSecret, salt, 10000, HashAlgorithmName.SHA256, aes.KeySize / 8);
        return aes;
    }
}
