using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The identity texts views build from their content, under the names their classes call.
    /// </summary>
    public static class _Fingerprint
    {
        public static string _of(string content) => _Shared.GetStringFingerPrint(content);

        /// <summary>
        /// The MD5 digest of the text's UTF-8 bytes, as lower-case hex.
        /// </summary>
        public static string md5(this string text)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                byte[] hash = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(text ?? ""));
                var builder = new System.Text.StringBuilder();
                foreach (byte b in hash)
                {
                    builder.Append(b.ToString("x2", System.Globalization.CultureInfo.InvariantCulture));
                }
                return builder.ToString();
            }
        }
        public static string md5hash(this string text) => text.md5();
        public static string hashCode(this string text) => _Shared.GetStringFingerPrint(text);
    }
}
