/*
 * Maps integer keys to strings. Get delegates to the lazily created Table singleton, whose
 * constructor reads a manifest resource into a dictionary. The resource name comes from Decode,
 * and each entry's key is derived from its byte offset in the stream. Decode XORs a fixed
 * character array with the given key to build a string.
 */
namespace GrapeCity.QuaveRen.Imports.Excel.Deflate
{
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;

    sealed class EncryptedStrings
    {
        private delegate string DecodeHandler(int key);

        private sealed class Table
        {
            private static readonly DecodeHandler decoder = new DecodeHandler(EncryptedStrings.Decode);
            public static readonly Table Instance = new Table();
            private Dictionary<int, string> entries;

            private Table()
            {
                // The resource name passed here is produced by Decode at type initialization, and
                // the stream is passed through bg.kv before reading.
                MemoryStream stream = bg.kv(typeof(Table).GetTypeInfo().Assembly.GetManifestResourceStream(decoder(unchecked(~((-462473716 ^ 94598815) + 226908695 - -216241504 + 63557621) << 4))));
                BinaryReader reader = new BinaryReader(stream);
                long length = stream.Length;
                this.entries = new Dictionary<int, string>();
                // Each entry's key is computed from the stream position before its string is read,
                // so keys depend on the byte offsets of entries in the resource.
                while (stream.Position < length)
                {
                    this.entries.Add(unchecked((int)stream.Position + (-~-(-(521385028)) ^ 521385085) ^ -(-357681088 >> 5) + -11150798), reader.ReadString());
                }
            }

            public string Lookup(int key)
            {
                // An unknown key raises KeyNotFoundException from the dictionary.
                return this.entries[key];
            }
        }

        public static string Get(int key)
        {
            return Table.Instance.Lookup(key);
        }

        public static string Decode(int key)
        {
            char[] chars = "ýîíè".ToCharArray();
            int index = chars.Length;
            // Walks the character array from its end toward the front, XOR-ing each character with
            // a constant and the key.
            while ((index = index - unchecked(~((-884579716 + 90707575 ^ 593196466) - 467407396 - -669451489))) >= unchecked(1127026602 + -458584710 - 668441892))
            {
                chars[index] = (char)(chars[index] ^ unchecked((-(~(~-~-1136815092 - 598559858) ^ -80705021) >> 1) + 309147075) ^ key);
            }
            return new string(chars);
        }
    }
}
