using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// A collection of fonts that text layouts and documents look fonts up in. The static
    /// <see cref="SystemFonts"/> holds the fonts installed on the machine (the Windows fonts folder,
    /// or the usual font folders elsewhere), found on first use. Lookups are those of
    /// <see cref="SystemFontCollection"/>, run over the fonts added here.
    /// </summary>
    public class FontCollection : List<Font>, IFontCollection
    {
        /// <summary>The shared empty font array.</summary>
        internal static readonly Font[] fly = new Font[0];

        private static readonly object s_lock = new object();
        private static SystemFontCollection s_systemFonts;

        private readonly List<Font> fallbackFonts = new List<Font>();
        private readonly List<string> fallbackFamilies = new List<string>();
        private readonly List<Font> eudcFonts = new List<Font>();

        /// <summary>
        /// The installed fonts; empty when <see cref="SystemFontCollection.NoSystemFonts"/> is set
        /// before first use.
        /// </summary>
        internal static SystemFontCollection SystemFonts
        {
            get
            {
                lock (s_lock)
                {
                    if (s_systemFonts == null)
                    {
                        var fonts = SystemFontCollection.NoSystemFonts ? new List<Font>() : LoadFonts(GetSystemFontFolders());
                        var families = new List<string>();
                        s_systemFonts = new SystemFontCollection(fonts, families);
                        s_systemFonts.DefaultFont = ChooseDefault(s_systemFonts);
                    }
                    return s_systemFonts;
                }
            }
        }

        private static IEnumerable<string> GetSystemFontFolders()
        {
            var folders = new List<string>();
            string win = Environment.GetFolderPath(Environment.SpecialFolder.Fonts);
            if (!string.IsNullOrEmpty(win))
                folders.Add(win);
            string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            folders.Add("/usr/share/fonts");
            folders.Add("/usr/local/share/fonts");
            folders.Add("/Library/Fonts");
            folders.Add("/System/Library/Fonts");
            if (!string.IsNullOrEmpty(home))
            {
                folders.Add(Path.Combine(home, ".fonts"));
                folders.Add(Path.Combine(home, ".local", "share", "fonts"));
            }
            return folders.Where(Directory.Exists).Distinct();
        }

        private static List<Font> LoadFonts(IEnumerable<string> folders)
        {
            var result = new List<Font>();
            foreach (var folder in folders)
            {
                IEnumerable<string> files;
                try
                {
                    files = Directory.EnumerateFiles(folder, "*.*", SearchOption.AllDirectories);
                }
                catch (Exception)
                {
                    continue;
                }
                foreach (var file in files)
                {
                    string ext = Path.GetExtension(file).ToLowerInvariant();
                    if (ext != ".ttf" && ext != ".otf" && ext != ".ttc" && ext != ".otc")
                        continue;
                    try
                    {
                        var font = Font.FromFile(file);
                        if (font != null)
                            result.Add(font);
                    }
                    catch (Exception)
                    {
                        // A file that is not a usable font is skipped.
                    }
                }
            }
            return result;
        }

        private static Font ChooseDefault(IFontCollection fonts)
        {
            foreach (var name in new[] { "Segoe UI", "Arial", "Liberation Sans", "DejaVu Sans", "Helvetica" })
            {
                var f = fonts.FindFamilyName(name);
                if (f != null)
                    return f;
            }
            return fonts.Count > 0 ? fonts[0] : null;
        }

        public FontCollection()
        {
        }

        /// <summary>A new collection with the same fonts, fallbacks, EUDC fonts and default font.</summary>
        public FontCollection Clone()
        {
            var copy = new FontCollection();
            copy.AddRange(this);
            copy.fallbackFonts.AddRange(fallbackFonts);
            copy.fallbackFamilies.AddRange(fallbackFamilies);
            copy.eudcFonts.AddRange(eudcFonts);
            copy.defaultFont = defaultFont;
            return copy;
        }

        /// <summary>The font used when a requested family is not found; the first font when not set.</summary>
        public Font DefaultFont
        {
            get { return defaultFont ?? (Count > 0 ? this[0] : null); }
            set { defaultFont = value; }
        }

        private Font defaultFont;

        /// <summary>Adds the fonts of a file (every face of a collection file).</summary>
        public void RegisterFont(string path)
        {
            Add(Font.FromFile(path));
        }

        /// <summary>Adds the fonts of every font file in a folder.</summary>
        public int RegisterDirectory(string folder, bool recursive = false)
        {
            int before = Count;
            AddRange(LoadFonts(new[] { folder }));
            return Count - before;
        }

        private SystemFontCollection View()
        {
            var view = new SystemFontCollection(this.ToList(), fallbackFamilies);
            view.DefaultFont = DefaultFont;
            if (fallbackFonts.Count > 0)
                view.AppendFallbackFonts(fallbackFonts.ToArray());
            if (eudcFonts.Count > 0)
                view.AppendEudcFonts(eudcFonts.ToArray());
            return view;
        }

        public Font[] GetFallbackFonts() => fallbackFonts.Count == 0 ? fly : fallbackFonts.ToArray();

        public void AppendFallbackFonts(params Font[] fonts)
        {
            foreach (var f in fonts)
                if (f != null && !fallbackFonts.Contains(f))
                    fallbackFonts.Add(f);
        }

        public void RemoveFallbackFonts(params Font[] fonts)
        {
            foreach (var f in fonts)
                fallbackFonts.Remove(f);
        }

        public void ClearFallbackFonts() => fallbackFonts.Clear();

        public string[] GetFallbackFontFamilies() => fallbackFamilies.ToArray();

        public void AppendFallbackFontFamilies(params string[] fontFamilyNames)
        {
            foreach (var n in fontFamilyNames)
                if (!string.IsNullOrEmpty(n) && !fallbackFamilies.Contains(n, StringComparer.OrdinalIgnoreCase))
                    fallbackFamilies.Add(n);
        }

        public void RemoveFallbackFontFamilies(params string[] fontFamilyNames)
        {
            foreach (var n in fontFamilyNames)
                fallbackFamilies.RemoveAll(x => string.Equals(x, n, StringComparison.OrdinalIgnoreCase));
        }

        public void ClearFallbackFontFamilies() => fallbackFamilies.Clear();

        public Font[] GetEudcFonts() => eudcFonts.Count == 0 ? fly : eudcFonts.ToArray();

        public void AppendEudcFonts(params Font[] fonts)
        {
            foreach (var f in fonts)
                if (f != null && !eudcFonts.Contains(f))
                    eudcFonts.Add(f);
        }

        public void RemoveEudcFonts(params Font[] fonts)
        {
            foreach (var f in fonts)
                eudcFonts.Remove(f);
        }

        public void ClearEudcFonts() => eudcFonts.Clear();

        public Font FindFullName(string fullFontName) => View().FindFullName(fullFontName);

        public Font FindFullName(string fullFontName, string fontFileName) => View().FindFullName(fullFontName, fontFileName);

        public Font FindFamilyName(string fontFamilyName, bool bold = false, bool italic = false) => View().FindFamilyName(fontFamilyName, bold, italic);

        public Font FindFamilyName(string[] fontFamilyNames, bool bold = false, bool italic = false) => View().FindFamilyName(fontFamilyNames, bold, italic);

        public Font FindFileName(string fontFileName) => View().FindFileName(fontFileName);

        public Font FindFontPath(string fontPath) => View().FindFontPath(fontPath);

        public Font FindEudcByFontPath(string eudcFontPath) => View().FindEudcByFontPath(eudcFontPath);

        public List<Font> SelectByFullName(string fullFontName) => View().SelectByFullName(fullFontName);

        public void SelectByFullName(string fullFontName, List<Font> res) => View().SelectByFullName(fullFontName, res);

        public List<Font> SelectByFamilyName(string fontFamilyName) => View().SelectByFamilyName(fontFamilyName);

        public void SelectByFamilyName(string fontFamilyName, List<Font> res) => View().SelectByFamilyName(fontFamilyName, res);

        public List<Font> SelectByTypographicFamilyName(string typographicFamilyName) => View().SelectByTypographicFamilyName(typographicFamilyName);

        public void SelectByTypographicFamilyName(string typographicFamilyName, List<Font> res) => View().SelectByTypographicFamilyName(typographicFamilyName, res);

        public List<Font> SelectByFileName(string fontFileName) => View().SelectByFileName(fontFileName);

        public void SelectByFileName(string fontFileName, List<Font> res) => View().SelectByFileName(fontFileName, res);

        public List<Font> SelectByFontPath(string fontPath) => View().SelectByFontPath(fontPath);

        public void SelectByFontPath(string fontPath, List<Font> res) => View().SelectByFontPath(fontPath, res);

        public List<Font> SelectEudcByFontPath(string eudcFontPath) => View().SelectEudcByFontPath(eudcFontPath);

        public void SelectEudcByFontPath(string eudcFontPath, List<Font> res) => View().SelectEudcByFontPath(eudcFontPath, res);

        public Font ChooseFallbackFont(int codePoint, Font baseFont, bool bold, bool italic, bool vertical = false, bool embeddable = false, bool allowEudc = false)
            => View().ChooseFallbackFont(codePoint, baseFont, bold, italic, vertical, embeddable, allowEudc);

        /// <summary>
        /// Like <see cref="ChooseFallbackFont"/>, but the font chosen must contain every code point
        /// from <paramref name="start"/> to <paramref name="end"/> inclusive.
        /// </summary>
        internal Font ChooseFallbackFontForCodePointRange(int[] codePoints, int start, int end, Font baseFont, bool bold, bool italic, bool vertical = false, bool embeddable = false)
            => View().ChooseFallbackFontForCodePoints(codePoints, start, end, baseFont, bold, italic, vertical, embeddable);
    }
}
