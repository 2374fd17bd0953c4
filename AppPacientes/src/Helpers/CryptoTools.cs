/*
 * Provides symmetric string encryption plus base64 and base64url helpers. Encrypt derives an AES
 * key from the password with PBKDF2 using a fixed salt and 300 iterations. It encrypts with a
 * fresh IV and returns base64url ciphertext and IV joined by ';'. Decrypt splits that text at the
 * first ';', rebuilds the same key from the password and reverses the steps. The base64 helpers
 * return null instead of throwing when input is blank or invalid.
 */
using AppPacientes.Debug;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace AppPacientes.Helpers
{
    public static class CryptoTools
    {
        public const string ClaveEncriptacion="<ENCRYPTION_KEY>";


        /// <summary>
        /// Blank or whitespace input returns null. Any other text is returned as "ciphertext;iv",
        /// both in base64url.
        /// </summary>
        public static string Encrypt(this string clearValue, string encryptionKey)
        {
            return EncriptaAES(clearValue, encryptionKey);
        }


        /// <summary>
        /// Blank input returns an empty string, not null. Text without ';' makes Substring throw. A
        /// wrong password or damaged text raises a cryptographic exception, which is not caught.
        /// </summary>
        public static string Decrypt(this string encryptedValue, string encryptionKey)
        {
            return DesencriptaAES(encryptedValue, encryptionKey);
        }


        public static string B64UrlEncode(string cadenaB64)
        {
            string b64url = null;
            if (!string.IsNullOrWhiteSpace(cadenaB64))
            {
                // Padding is dropped and the two URL-unsafe characters are swapped, so "ab+/=="
                // becomes "ab-_". Blank input returns null.
                b64url = cadenaB64.TrimEnd('=').Replace('+', '-').Replace('/', '_');
            }
            return b64url;
        }


        public static string B64UrlDecode(string b64)
        {
            string cadenaB64 = null;

            try
            {
                if (!string.IsNullOrWhiteSpace(b64))
                {
                    b64 = b64.Replace('-', '+');
                    b64 = b64.Replace('_', '/');
                    // Restores the '=' padding base64 needs, for example "abc" of length 3 gets
                    // one "=". The result is still base64 text, not bytes.
                    switch (b64.Length % 4)
                    {
                        case 1: b64 += "==="; break;
                        case 2: b64 += "=="; break;
                        case 3: b64 += "="; break;
                    }

                    cadenaB64 = b64;
                }
            }
            catch { }

            return cadenaB64;
        }


        /// <summary>
        /// Null input makes GetBytes throw, which is caught, so the result is null.
        /// </summary>
        public static string StringToBase64(string cadena)
        {
            string cadenaB64 = null;

            try
            {
                byte[] buffer = Encoding.UTF8.GetBytes(cadena);
                cadenaB64 = Convert.ToBase64String(buffer);
            }
            catch { }

            return cadenaB64;
        }


        /// <summary>
        /// Null or malformed base64 returns null instead of throwing.
        /// </summary>
        public static string Base64ToString(string b64)
        {
            string cadena = null;

            try
            {
                byte[] buffer = Convert.FromBase64String(b64);
                cadena = Encoding.UTF8.GetString(buffer);
            }
            catch { }

            return cadena;
        }


        #region Crypto stuff

        /// <summary>
        /// 32 bytes give an AES-256 key. Salt and iteration count are fixed, so the same password
        /// always yields the same key, which lets Decrypt rebuild it without storing it.
        /// </summary>
        private static byte[] CreateKey(string password, int keyBytes = 32)
        {
            byte[] saltBytes = Encoding.UTF8.GetBytes("<PBKDF2_SALT>");
            int iterations = 300;

            using (Rfc2898DeriveBytes keyGenerator = new Rfc2898DeriveBytes(password, saltBytes, iterations))
            {
                return keyGenerator.GetBytes(keyBytes);
            }
        }


        /// <summary>
        /// Empty text, key or IV returns null instead of throwing.
        /// </summary>
        private static byte[] AesEncryptStringToBytes(string plainText, byte[] key, byte[] iv)
        {
            if (plainText == null || plainText.Length <= 0)
            {
                return null;
            }

            if (key == null || key.Length == 0)
            {
                return null;
            }

            if (iv == null || iv.Length == 0)
            {
                return null;
            }

            byte[] encrypted;
            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = key;
                aesAlg.IV = iv;

                // Create an encryptor to perform the stream transform.

                using (MemoryStream msEncrypt = new MemoryStream())
                {
                    using (ICryptoTransform encryptor = aesAlg.CreateEncryptor())
                    {
                        using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                        {
                            using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                            {
                                //Write all data to the stream.
                                swEncrypt.Write(plainText);
                            }
                        }
                    }
                    // Read only after the writer and CryptoStream are disposed, because disposing
                    // the CryptoStream writes the final padded block.
                    encrypted = msEncrypt.ToArray();
                }
            }

            return encrypted;
        }


        private static string EncriptaAES(this string clearValue, string encryptionKey)
        {
            //IF NO VALUE OKAY, RETURN
            if (string.IsNullOrWhiteSpace(clearValue))
            {
                return null;
            }

            // Aes.Create supplies a random IV, and only the key is replaced. The same text
            // therefore encrypts differently on each call, and the IV must travel with the result.
            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = CreateKey(encryptionKey);

                string encript = Convert.ToBase64String(AesEncryptStringToBytes(clearValue, aesAlg.Key, aesAlg.IV));
                encript = B64UrlEncode(encript);

                //Devuelvo esto concatenado sino no desencripto
                string IV = B64UrlEncode(Convert.ToBase64String(aesAlg.IV));
                // A 16-byte IV is 24 base64 characters ending in "==", so 22 after trimming. A
                // four-letter text pads to one 16-byte block and also gives 22 characters.
                return encript + ";" + IV;
            }
        }


        private static string DesencriptaAES(this string encryptedValue, string encryptionKey)
        {
            //IF VALUE IS EMPTY, RETURN IT
            if (string.IsNullOrWhiteSpace(encryptedValue))
            {
                return string.Empty;
            }

            // Base64url uses no ';', so the first ';' cleanly separates ciphertext from IV.
            string IV = encryptedValue.Substring(encryptedValue.IndexOf(';') + 1,
                                                    encryptedValue.Length - encryptedValue.IndexOf(';') - 1);
            encryptedValue = encryptedValue.Substring(0, encryptedValue.IndexOf(';'));

            return (AesDecryptStringFromBytes(Convert.FromBase64String(B64UrlDecode(encryptedValue)),
                                                CreateKey(encryptionKey),
                                                Convert.FromBase64String(B64UrlDecode(IV))));
        }


        /// <summary>
        /// Empty input, key or IV returns null. A wrong key usually fails the padding check while
        /// reading, raising an exception this method does not catch.
        /// </summary>
        private static string AesDecryptStringFromBytes(byte[] cipherText, byte[] key, byte[] iv)
        {
            if (cipherText == null || cipherText.Length == 0)
            {
                return null;
            }

            if (key == null || key.Length == 0)
            {
                return null;
            }

            if (iv == null || iv.Length == 0)
            {
                return null;
            }

            // Declare the string used to hold the decrypted text.
            string plaintext = null;

            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = key;
                aesAlg.IV = iv;

                // Create a decryptor to perform the stream transform.
                using (MemoryStream msDecrypt = new MemoryStream(cipherText))
                {
                    using (ICryptoTransform decryptor = aesAlg.CreateDecryptor())
                    {
                        using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                        {
                            using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                            {
                                // Read the decrypted bytes from the decrypting stream
                                // and place them in a string.
                                plaintext = srDecrypt.ReadToEnd();
                            }
                        }
                    }
                }
            }

            return plaintext;
        }

        #endregion
    }
}
