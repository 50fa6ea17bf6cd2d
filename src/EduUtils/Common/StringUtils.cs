using System;
using System.Text;

namespace EduUtils.Common
{
    /// <summary>
    /// String helpers: Base64 over the UTF-8 bytes of a string.
    /// </summary>
    public static class StringUtils
    {
        public static string Base64Encode(string plainText)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(plainText));
        }

        public static string Base64Decode(string base64Text)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64Text));
        }
    }
}
