/*
 * Symmetric text encryption helpers. Encode turns text into UTF-8, encrypts it with Rijndael in
 * CBC mode and returns Base64 ciphertext. Decode reverses those steps in the opposite order. Both
 * take the IV and key as Base64 strings, and the same pair must be passed to both for a round
 * trip. Both return an empty string for empty input and for any exception, so a caller cannot tell
 * a failure from an empty result.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class AES
{
    public static string Encode(string strCryptoText, string iv, string key)
    {
        if (string.IsNullOrEmpty(strCryptoText) || string.IsNullOrEmpty(strCryptoText))
        {
            return string.Empty;
        }

        string encodeVal;
        try
        {
            byte[] bytesCryptoTextUTF8 = Encoding.UTF8.GetBytes(strCryptoText);

            using (RijndaelManaged aesAlg = new RijndaelManaged())
            {
                aesAlg.Mode = CipherMode.CBC;

                // With the default 128-bit block, the IV must decode to 16 bytes and the key to
                // 16, 24 or 32 bytes. Otherwise the setter throws and the catch returns an empty
                // string.
                aesAlg.IV = Convert.FromBase64String(iv);
                aesAlg.Key = Convert.FromBase64String(key);

                ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                using (MemoryStream msEncrypt = new MemoryStream())
                {
                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        csEncrypt.Write(bytesCryptoTextUTF8, 0, bytesCryptoTextUTF8.Length);
                        // Writes the final padded block; without it ToArray would miss the last
                        // block. For example, a 5-byte text becomes one 16-byte block, which
                        // encodes to 24 Base64 characters.
                        csEncrypt.FlushFinalBlock();

                        byte[] bytesEncryptDataOut = msEncrypt.ToArray();
                        encodeVal = Convert.ToBase64String(bytesEncryptDataOut);
                    }
                }
            }
        }
        catch
        {
            encodeVal = string.Empty;
        }

        return encodeVal;
    }

    public static string Decode(string strCryptoText, string iv, string key)
    {
        if (string.IsNullOrEmpty(strCryptoText) || string.IsNullOrEmpty(strCryptoText))
        {
            return string.Empty;
        }

        string decoeVal;
        try
        {
            byte[] bytesCryptoText = Convert.FromBase64String(strCryptoText);

            using (RijndaelManaged aesAlg = new RijndaelManaged())
            {
                aesAlg.Mode = CipherMode.CBC;

                aesAlg.IV = Convert.FromBase64String(iv);
                aesAlg.Key = Convert.FromBase64String(key);

                ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                using (System.IO.MemoryStream msDecrypt = new System.IO.MemoryStream(bytesCryptoText))
                {
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        // Removing the padding leaves the plaintext no longer than the ciphertext,
                        // so a buffer of ciphertext length always fits. The loop reads until Read
                        // returns 0, and decryptDataLen counts the real bytes.
                        byte[] bytesDecryptData = new byte[bytesCryptoText.Length];

                        int decryptDataLen = 0, read;
                        while ((read = csDecrypt.Read(bytesDecryptData, decryptDataLen, bytesDecryptData.Length - decryptDataLen)) > 0)
                            decryptDataLen += read;
                        decoeVal = Encoding.UTF8.GetString(bytesDecryptData, 0, decryptDataLen);
                    }
                }
            }
        }
        catch
        {
            decoeVal = string.Empty;
        }

        return decoeVal;
    }
}
