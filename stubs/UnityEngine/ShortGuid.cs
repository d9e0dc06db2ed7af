// Stands in for CSharpVitamins ShortGuid: a Guid written as the 22-character URL-safe base64 of its 16 bytes.
using System;

namespace CSharpVitamins
{
    public struct ShortGuid
    {
        public static string Encode(string value)
        {
            return Convert.ToBase64String(new Guid(value).ToByteArray()).Replace("/", "_").Replace("+", "-").Substring(0, 22);
        }

        public static Guid Decode(string value)
        {
            return new Guid(Convert.FromBase64String(value.Replace("_", "/").Replace("-", "+") + "=="));
        }
    }
}
