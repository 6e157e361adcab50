using System;
using System.Security.Cryptography;
using System.Text;

namespace DalraVo.Security
{
    /// <summary>
    /// The game's text encryption (no-ads state, receipt validation and cross-promotion payloads):
    /// AES-256-GCM under a key derived from the key string with PBKDF2-SHA256 (fixed salt
    /// "DalraVo.Security", 1000 rounds); the result is base64 of nonce (12) | tag (16) | cipher, so
    /// it travels in JSON and PlayerPrefs. Decrypting with a wrong key or damaged text throws.
    /// </summary>
    public static class DalraVoSecurity
    {
        private const int NonceSize = 12;
        private const int TagSize = 16;
        private static readonly byte[] Salt = Encoding.UTF8.GetBytes("DalraVo.Security");

        public static string EncryptStringAES(string plainText, string key)
        {
            byte[] plain = Encoding.UTF8.GetBytes(plainText);
            byte[] output = new byte[NonceSize + TagSize + plain.Length];
            Span<byte> nonce = output.AsSpan(0, NonceSize);
            RandomNumberGenerator.Fill(nonce);
            using (AesGcm aes = new AesGcm(DeriveKey(key), TagSize))
            {
                aes.Encrypt(nonce, plain, output.AsSpan(NonceSize + TagSize), output.AsSpan(NonceSize, TagSize));
            }
            return Convert.ToBase64String(output);
        }

        public static string DecryptStringAES(string cipherText, string key)
        {
            byte[] input = Convert.FromBase64String(cipherText);
            byte[] plain = new byte[input.Length - NonceSize - TagSize];
            using (AesGcm aes = new AesGcm(DeriveKey(key), TagSize))
            {
                aes.Decrypt(input.AsSpan(0, NonceSize), input.AsSpan(NonceSize + TagSize), input.AsSpan(NonceSize, TagSize), plain);
            }
            return Encoding.UTF8.GetString(plain);
        }

        private static byte[] DeriveKey(string key)
        {
            return Rfc2898DeriveBytes.Pbkdf2(key, Salt, 1000, HashAlgorithmName.SHA256, 32);
        }
    }
}
