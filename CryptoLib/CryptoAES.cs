/*
 * Encrypts and decrypts strings with Rijndael under a password, carrying cipher text as Base64.
 * The string methods encode text as UTF-16 and derive the key and then the IV with
 * PasswordDeriveBytes and a fixed salt. They pass these to the private byte-array overloads, which
 * stream the data through a CryptoStream into memory. The array and saved-out helpers build on the
 * string methods. Decryption only succeeds if key and IV are derived in the same order as for
 * encryption.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace CryptoLib
{
    public static class CryptoAES
    {
        #region "Public Functions"
        /// <summary>
        /// Encrypt a string
        /// </summary>
        /// <param name="data">Data that needs to be encrypted</param>
        /// <param name="password">Password to use for encryption</param>
        /// <returns>Encrypted data</returns>
        public static string EncodeAES(string data, string password)
        {
            // Null or empty text gives an empty string, and DecodeAES maps an empty string back to
            // an empty string, so the round trip holds.
            if (string.IsNullOrEmpty(data))
                return "";

            byte[] clearData = Encoding.Unicode.GetBytes(data);
            PasswordDeriveBytes pwd = new PasswordDeriveBytes(password, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
            // Both GetBytes calls draw consecutive bytes from one derivation: 32 for the key (a
            // 256-bit key), then 16 for the IV (one block). Swapping the calls changes both
            // values.
            return Convert.ToBase64String(EncodeAES(clearData, pwd.GetBytes(32), pwd.GetBytes(16)));
        }
        /// <summary>
        /// Decrypts encrypted data to orginal form
        /// </summary>
        /// <param name="cipherText">Encrypted text</param>
        /// <param name="password">Password used to encrypt</param>
        /// <returns>Decrypts ecnrypted data</returns>
        public static string DecodeAES(string cipherText, string password)
        {
            if (string.IsNullOrEmpty(cipherText))
                return "";

            byte[] cipherBytes = Convert.FromBase64String(cipherText);
            PasswordDeriveBytes pwd = new PasswordDeriveBytes(password, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
            // A wrong password usually makes the padding check fail, so a CryptographicException
            // comes out of the private decoder.
            byte[] decryptedData = DecodeAES(cipherBytes, pwd.GetBytes(32), pwd.GetBytes(16));
            return Encoding.Unicode.GetString(decryptedData);
        }

        public static string[] DecodeAES_Array(string[] cipherText, string password)
        {
            if (cipherText == null)
                return null;

            string[] arrRet = new string[cipherText.Length];

            for (int i = 0; i < cipherText.Length; i++)
            {
                arrRet[i] = DecodeAES(cipherText[i], password);
            }

            return arrRet;
        }

        public static string[] EncodeAES_Array(string[] cipherText, string password)
        {
            if (cipherText == null)
                return null;

            string[] arrRet = new string[cipherText.Length];

            for (int i = 0; i < cipherText.Length; i++)
            {
                arrRet[i] = EncodeAES(cipherText[i], password);
            }

            return arrRet;
        }

        /// <summary>
        /// Splits only on CRLF and keeps empty entries: "a\r\nb\r\n" gives a, b and an empty last
        /// entry, and an empty cipher text gives a list holding one empty string.
        /// </summary>
        public static List<string> DecodeAES_List_Saved_Out(string cipherText, string password)
        {
            if (cipherText == null)
                return null;

            string data = CryptoAES.DecodeAES(cipherText, password);
            string[] arrRet = data.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            List<string> arrList = new List<string>();

            for (int i = 0; i < arrRet.Length; i++)
            {
                arrList.Add(arrRet[i]);
            }

            return arrList;
        }

        /// <summary>
        /// The null check is needed here because the list method returns null for null, and calling
        /// ToArray on that would throw.
        /// </summary>
        public static string[] DecodeAES_Array_Saved_Out(string cipherText, string password)
        {
            if (cipherText == null)
                return null;

            return CryptoAES.DecodeAES_List_Saved_Out(cipherText, password).ToArray();
        }
        #endregion

        #region "Private Functions"
        /// <summary>
        /// Closing the CryptoStream writes the last padded block (PKCS7 by default), so the buffer
        /// is read only after Close. For example, 10 plain bytes become 16 cipher bytes, and 16
        /// become 32.
        /// </summary>
        private static byte[] EncodeAES(byte[] clearData, byte[] key, byte[] IV)
        {
            MemoryStream ms = new MemoryStream();
            Rijndael alg = Rijndael.Create();
            alg.Key = key;
            alg.IV = IV;
            CryptoStream cs = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(clearData, 0, clearData.Length);
            cs.Close();
            byte[] encryptedData = ms.ToArray();
            ms.Close();
            return encryptedData;
        }
        private static byte[] DecodeAES(byte[] cipherData, byte[] key, byte[] IV)
        {
            MemoryStream ms = new MemoryStream();
            Rijndael alg = Rijndael.Create();
            alg.Key = key;
            alg.IV = IV;
            CryptoStream cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(cipherData, 0, cipherData.Length);
            cs.Close();
            byte[] decryptedData = ms.ToArray();
            ms.Close();
            return decryptedData;
        }
        #endregion



    }
}
