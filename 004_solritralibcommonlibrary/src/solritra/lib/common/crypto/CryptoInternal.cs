/*
 * Encrypts and decrypts strings with AES in the default CBC mode with PKCS7 padding, using a hex
 * key read from the environment on each call and a fixed 16-byte zero IV. EncryptString returns
 * base64 ciphertext; DecryptString reverses it only under the same key, and SignTsaRequestHelper
 * uses it for token_data.
 */
using solritra.lib.common.library;
using System;
using System.IO;
using System.Security.Cryptography;

namespace solritra.lib.common.crypto
{
    class CryptoInternal
    {
        // The AES key (hex) comes from the setting SOLRITRA_AES_KEY_HEX of the host's environment.
        private static string keyAES { get { return Environment.GetEnvironmentVariable("SOLRITRA_AES_KEY_HEX") ?? ""; } }
        internal static string EncryptString(string plainText)
        {
            byte[] iv = new byte[16];
            byte[] array;

            using (Aes aes = Aes.Create())
            {
                // The decoded key must be 16, 24 or 32 bytes (32, 48 or 64 hex characters); any
                // other length makes the aes.Key assignment throw.
                byte[] key = Utils.HexStringToByteArray(keyAES);

                aes.Key = key;
                aes.IV = iv;
                
                ICryptoTransform encryptor = aes.CreateEncryptor(aes.Key, aes.IV);
                using (MemoryStream  memoryStream = new MemoryStream())
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                    {
                        using (StreamWriter streamWriter = new StreamWriter(cryptoStream))
                            streamWriter.Write(plainText);
                        // Taken only after the writer's using has closed the CryptoStream, which
                        // writes the final padded block; 5 UTF-8 bytes become one 16-byte block,
                        // 24 base64 characters.
                        array = memoryStream.ToArray();
                    }
                }
            }

            return Convert.ToBase64String(array);
        }

        internal static string DecryptString(string cipherText)
        {
            byte[] iv = new byte[16];
            // Non-base64 input throws FormatException before any AES work.
            byte[] buffer = Convert.FromBase64String(cipherText);
            using (Aes aes = Aes.Create())
            {
                byte[] key = Utils.HexStringToByteArray(keyAES);
                
                aes.Key = key;
                aes.IV = iv;

                ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV);
                using (MemoryStream memoryStream = new MemoryStream(buffer))
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                    {
                        using (StreamReader streamReader = new StreamReader(cryptoStream))
                            return streamReader.ReadToEnd();
                    }
                }
            }
        }
    }
}
