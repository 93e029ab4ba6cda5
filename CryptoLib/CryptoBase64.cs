/*
 * Converts text to and from Base64 through UTF-8 bytes, passing null through as null and
 * rewrapping any failure as a plain Exception whose message names the method.
 */
using System;
using System.Text;

namespace CryptoLib
{
    public static class CryptoBase64
    {
        public static string EncodeBase64(string data)
        {
            if (data == null) return null;
            try
            {
                return Convert.ToBase64String(Encoding.UTF8.GetBytes(data));
            }
            catch (Exception ex)
            {
                throw new Exception("Error in EncodeBase64; " + ex.Message);
            }
        }

        public static string DecodeBase64(string data)
        {
            if (data == null) return null;
            try
            {
                UTF8Encoding encoder = new UTF8Encoding();
                Decoder utf8Decode = encoder.GetDecoder();

                // Invalid Base64 throws FormatException here; the catch turns it into an Exception
                // that keeps only the message.
                byte[] todecode_byte = Convert.FromBase64String(data);
                // Counting the chars first sizes the array exactly, so the string gets no trailing
                // empty chars.
                int charCount = utf8Decode.GetCharCount(todecode_byte, 0, todecode_byte.Length);
                char[] decoded_char = new char[charCount];
                utf8Decode.GetChars(todecode_byte, 0, todecode_byte.Length, decoded_char, 0);
                return new String(decoded_char);
            }
            catch (Exception ex)
            {
                throw new Exception("Error in DecodeBase64; " + ex.Message);
            }
        }
    }
}
