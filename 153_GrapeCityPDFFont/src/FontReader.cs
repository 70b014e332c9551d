using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GrapeCity.PDF.Font
{
    /// <summary>
    /// Reads an installed TrueType/OpenType font found by its family name: its character map
    /// (cmap formats 4 and 12) and the code pages its OS/2 table names. Throws ArgumentException
    /// when no installed font file has that family name.
    /// </summary>
    internal sealed class FontReader : IDisposable
    {
        private static Dictionary<string, string> s_families;
        private static readonly object s_sync = new object();
        private readonly string m_path;
        private byte[] m_data;
        private readonly Dictionary<string, int> m_tables = new Dictionary<string, int>();

        public CharacterMap cmap { get; private set; }
        public int[] CodePage { get; private set; }

        public FontReader(string familyName, string fontPath)
        {
            m_path = fontPath ?? FindFamily(familyName);
            if (m_path == null || !File.Exists(m_path))
                throw new ArgumentException("Font not found: " + familyName, nameof(familyName));
        }

        public void Load()
        {
            m_data = File.ReadAllBytes(m_path);
            ReadTables(m_data, 0, m_tables);
            cmap = new CharacterMap(m_data, m_tables.TryGetValue("cmap", out int c) ? c : -1);
            CodePage = ReadCodePages(m_data, m_tables.TryGetValue("OS/2", out int o) ? o : -1);
        }

        public void Dispose()
        {
            m_data = null;
        }

        internal sealed class CharacterMap
        {
            private readonly Dictionary<int, int> m_glyphs = new Dictionary<int, int>();

            internal CharacterMap(byte[] d, int offset)
            {
                if (offset < 0)
                    return;
                int count = U16(d, offset + 2), best = -1, bestRank = 0;
                for (int i = 0; i < count; i++)
                {
                    int rec = offset + 4 + i * 8;
                    int platform = U16(d, rec), encoding = U16(d, rec + 2);
                    int sub = offset + (int)U32(d, rec + 4);
                    int format = U16(d, sub);
                    int rank = format == 12 ? 3 : format == 4 && (platform == 3 && encoding == 1 || platform == 0) ? 2 : 0;
                    if (rank > bestRank) { best = sub; bestRank = rank; }
                }
                if (best < 0)
                    return;
                if (U16(d, best) == 4)
                {
                    int segX2 = U16(d, best + 6);
                    int ends = best + 14, starts = ends + segX2 + 2, deltas = starts + segX2, ranges = deltas + segX2;
                    for (int s = 0; s < segX2 / 2; s++)
                    {
                        int end = U16(d, ends + s * 2), start = U16(d, starts + s * 2);
                        int delta = (short)U16(d, deltas + s * 2), rangeAt = ranges + s * 2, range = U16(d, rangeAt);
                        for (int ch = start; ch <= end && ch != 0xFFFF; ch++)
                        {
                            int g = range == 0 ? (ch + delta) & 0xFFFF : U16(d, rangeAt + range + (ch - start) * 2);
                            if (range != 0 && g != 0)
                                g = (g + delta) & 0xFFFF;
                            if (g != 0)
                                m_glyphs[ch] = g;
                        }
                    }
                }
                else
                {
                    long groups = U32(d, best + 12);
                    for (long k = 0; k < groups; k++)
                    {
                        int at = best + 16 + (int)k * 12;
                        long start = U32(d, at), end = U32(d, at + 4), glyph = U32(d, at + 8);
                        for (long ch = start; ch <= end && ch <= 0xFFFF; ch++)
                            m_glyphs[(int)ch] = (int)(glyph + ch - start);
                    }
                }
            }

            /// <summary>The glyph index of a character, or -1 where the font has none.</summary>
            public int GetGlyphIndex(char c)
            {
                return m_glyphs.TryGetValue(c, out int g) ? g : -1;
            }
        }

        // OS/2 ulCodePageRange1 and ulCodePageRange2 bits, in bit order (0 where the bit is reserved).
        private static readonly int[] s_range1 = { 1252, 1250, 1251, 1253, 1254, 1255, 1256, 1257, 1258, 0, 0, 0, 0, 0, 0, 0,
            874, 932, 936, 949, 950, 1361, 0, 0, 0, 0, 0, 0, 0, 10000, 0, 0 };
        private static readonly int[] s_range2 = { 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
            869, 866, 865, 864, 863, 862, 861, 860, 857, 855, 852, 775, 737, 708, 850, 437 };

        private static int[] ReadCodePages(byte[] d, int os2)
        {
            var pages = new List<int>();
            if (os2 >= 0 && U16(d, os2) >= 1)
            {
                uint r1 = U32(d, os2 + 78), r2 = U32(d, os2 + 82);
                for (int bit = 0; bit < 32; bit++)
                {
                    if ((r1 & (1u << bit)) != 0 && s_range1[bit] != 0) pages.Add(s_range1[bit]);
                    if ((r2 & (1u << bit)) != 0 && s_range2[bit] != 0) pages.Add(s_range2[bit]);
                }
            }
            return pages.ToArray();
        }

        private static void ReadTables(byte[] d, int offset, Dictionary<string, int> tables)
        {
            if (d.Length > 12 && Encoding.ASCII.GetString(d, 0, 4) == "ttcf")
                offset = (int)U32(d, 12);
            int count = U16(d, offset + 4);
            for (int i = 0; i < count; i++)
            {
                int rec = offset + 12 + i * 16;
                tables[Encoding.ASCII.GetString(d, rec, 4)] = (int)U32(d, rec + 8);
            }
        }

        private static string FindFamily(string familyName)
        {
            lock (s_sync)
            {
                if (s_families == null)
                {
                    s_families = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    var dirs = new List<string> { Environment.GetFolderPath(Environment.SpecialFolder.Fonts),
                        "/usr/share/fonts", "/usr/local/share/fonts",
                        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".fonts") };
                    foreach (var dir in dirs)
                    {
                        if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir))
                            continue;
                        foreach (var file in Directory.EnumerateFiles(dir, "*.*", SearchOption.AllDirectories))
                        {
                            var ext = Path.GetExtension(file).ToLowerInvariant();
                            if (ext != ".ttf" && ext != ".otf" && ext != ".ttc")
                                continue;
                            try
                            {
                                var name = ReadFamilyName(file);
                                if (name != null && !s_families.ContainsKey(name))
                                    s_families[name] = file;
                            }
                            catch (Exception e) when (e is IOException || e is IndexOutOfRangeException || e is ArgumentException || e is UnauthorizedAccessException)
                            {
                            }
                        }
                    }
                }
                return familyName != null && s_families.TryGetValue(familyName, out string path) ? path : null;
            }
        }

        private static string ReadFamilyName(string file)
        {
            byte[] d = File.ReadAllBytes(file);
            var tables = new Dictionary<string, int>();
            ReadTables(d, 0, tables);
            if (!tables.TryGetValue("name", out int name))
                return null;
            int count = U16(d, name + 2), strings = name + U16(d, name + 4);
            string mac = null;
            for (int i = 0; i < count; i++)
            {
                int rec = name + 6 + i * 12;
                int platform = U16(d, rec), nameId = U16(d, rec + 6), length = U16(d, rec + 8), at = strings + U16(d, rec + 10);
                if (nameId != 1)
                    continue;
                if (platform == 3 || platform == 0)
                    return Encoding.BigEndianUnicode.GetString(d, at, length);
                if (platform == 1 && mac == null)
                    mac = Encoding.ASCII.GetString(d, at, length);
            }
            return mac;
        }

        private static int U16(byte[] d, int at) => (d[at] << 8) | d[at + 1];
        private static uint U32(byte[] d, int at) => (uint)((d[at] << 24) | (d[at + 1] << 16) | (d[at + 2] << 8) | d[at + 3]);
    }
}
