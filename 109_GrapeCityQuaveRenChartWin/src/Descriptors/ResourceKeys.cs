/*
 * Maps integer keys to strings read from an embedded resource. GetString forwards to a singleton
 * that, when built, derives the resource name with Decode(0), opens that manifest resource through
 * cg.awu and reads strings until the stream ends.
 */
namespace GrapeCity.QuaveRen.Chart.Win.Descriptors
{
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;

    internal sealed class ResourceKeys
    {
        public static string GetString(int c)
        {
            return LocalizedStrings.Instance.Lookup(c);
        }

        public static string Decode(int c)
        {
            char[] chars = "ÿÑñÂã".ToCharArray();

            int index = chars.Length;

            while ((index -= 1) >= 0)
            {
                // Each character is XORed with 0x97 and with the argument, so the same argument
                // applied again restores the input.
                chars[index] = (char)(chars[index] ^ 0x97 ^ c);
            }

            return new string(chars);
        }

        private delegate string StringDecoder(int p0);

        private sealed class LocalizedStrings
        {
            private static readonly StringDecoder decoder = new StringDecoder(Decode);

            public static readonly LocalizedStrings Instance = new LocalizedStrings();

            private Dictionary<int, string> strings;

            private LocalizedStrings()
            {
                Stream stream = cg.awu(Assembly.GetExecutingAssembly().GetManifestResourceStream(decoder.Invoke(0)));

                strings = new Dictionary<int, string>();
                BinaryReader reader = new BinaryReader(stream);
                long length = stream.Length;

                while (stream.Position < length)
                {
                    // Keys come from each string's start offset: offset 0 gives (0 + 27) ^ 20970 =
                    // 20977.
                    strings.Add(((int)stream.Position + 27) ^ 20970, reader.ReadString());
                }
            }

            public string Lookup(int c)
            {
                // An unknown key throws KeyNotFoundException.
                return strings[c];
            }
        }
    }
}
