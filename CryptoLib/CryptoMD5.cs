/*
 * Returns the MD5 digest of a string's UTF-8 bytes as 32 lowercase hex characters, two per digest
 * byte.
 */
using System;
using System.Linq;
using System.Text;

namespace CryptoLib
{
    public static class CryptoMD5
    {
        public static string MD5Hash(string text)
        {
            System.Security.Cryptography.MD5CryptoServiceProvider x = new System.Security.Cryptography.MD5CryptoServiceProvider();
            // GetBytes throws ArgumentNullException for null text.
            byte[] bs = System.Text.Encoding.UTF8.GetBytes(text);
            bs = x.ComputeHash(bs);
            System.Text.StringBuilder s = new System.Text.StringBuilder();
            foreach (byte b in bs)
            {
                s.Append(b.ToString("x2").ToLower());
            }
            return s.ToString();
        }
    }
}
