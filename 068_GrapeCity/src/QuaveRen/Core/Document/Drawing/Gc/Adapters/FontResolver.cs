/*
 * Maps a System.Drawing font to a GcText font collection for rendering. The static constructor
 * sets the shared search state: on Windows NT the system fonts plus two global fallback family
 * names; elsewhere, an expanded collection with no global fallback names. Resolve passes each font
 * through a memoized CreateCollection, which gathers the matching face, the instance's fallback
 * names and the global fallback names into one collection. Every lookup by name, weight and slant
 * goes through a second cache, fontCache, which also stores misses as null.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using GrapeCity.QuaveRen.Document.Section;
using GcText = GrapeCity.Documents.Text;
using GallaNix = GrapeCity.Documents.Drawing;
using SystemDrawing = System.Drawing;
using GrapeCity.Documents.Text.Windows;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Adapters
{
    internal sealed class FontResolver
    {
        /// <summary>
        /// Shared resolver with EUDC linking on and no instance fallback names; creating it before
        /// the statics below is harmless, because the constructor reads no static field.
        /// </summary>
        public static readonly FontResolver Default;

        /// <summary>
        /// Keyed by name plus bold and italic flags (see FindFont), so each face is located or
        /// loaded only once per resolver.
        /// </summary>
        private readonly IDictionary<string, GcText.Font> fontCache = new ConcurrentDictionary<string, GcText.Font>();

        /// <summary>
        /// Memoized CreateCollection, so equal fonts passed to Resolve get back the same collection
        /// object.
        /// </summary>
        private readonly Func<SystemDrawing.Font, GcText.FontCollection> createCollection;

        private static readonly IEnumerable<string> globalFallbackNames;

        private static readonly GcText.IFontCollection globalFonts;

        private readonly bool withSystemCollection;
        private readonly string[] fallbackNames;

        /// <summary>
        /// Any exception inside the try is swallowed, leaving each static field with the last value
        /// assigned to it.
        /// </summary>
        static FontResolver()
        {
            Default = new FontResolver(true);
            try
            {
                globalFallbackNames = new[] { "MS Mincho", "MS PMincho" };
                globalFonts = GcText.FontCollection.SystemFonts;
                FontLinkHelper.UpdateFontLinks(null, true);
                // On Windows NT the system collection and the two fallback names are kept as they
                // are.
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                    return;
                // Off Windows the global fallback names are cleared, and a new collection is built
                // from the system fonts, their fallback and EUDC fonts, and fixed font
                // directories.
                globalFallbackNames = new string[0];
                var gfc = new GcText.FontCollection();
                gfc.AddRange(GcText.FontCollection.SystemFonts);
                gfc.AppendFallbackFonts(GcText.FontCollection.SystemFonts.GetFallbackFonts());
                gfc.AppendEudcFonts(GcText.FontCollection.SystemFonts.GetEudcFonts());
                if (Directory.Exists(@"c:\Windows\Fonts"))
                    gfc.RegisterDirectory(@"c:\Windows\Fonts");
                if (Directory.Exists(@"C:\windows\system32\spool\drivers\XPS"))
                    gfc.RegisterDirectory(@"C:\windows\system32\spool\drivers\XPS");
                if (Directory.Exists(@"C:\Program Files (x86)\Common Files\Microsoft Shared\MSInfo"))
                    gfc.RegisterDirectory(@"C:\Program Files (x86)\Common Files\Microsoft Shared\MSInfo");
                if (Directory.Exists(@"C:\Program Files\Common Files\Microsoft Shared\MSInfo"))
                    gfc.RegisterDirectory(@"C:\Program Files\Common Files\Microsoft Shared\MSInfo");
                if (Directory.Exists(@"C:\Program Files\Microsoft Office"))
                {
                    // GetDirectories returns full paths, so Path.Combine yields each subdirectory
                    // followed by Fonts; a failure for one subdirectory is ignored and the loop
                    // goes on.
                    var dirs = Directory.GetDirectories(@"C:\Program Files\Microsoft Office");
                    for (var i = 0; i < dirs.Length; i++)
                    {
                        var name = dirs[i];
                        var path = Path.Combine(@"C:\Program Files\Microsoft Office", name, "Fonts");
                        try
                        {
                            if (Directory.Exists(path))
                                gfc.RegisterDirectory(path);
                        }
                        catch { }
                    }
                }
                // Assigned only once every registration has run, so a failure above leaves
                // globalFonts as the plain system collection.
                globalFonts = gfc;
            }
            catch
            {
            }
        }
        /// <summary>
        /// A null fallback becomes an empty array, so CreateCollection can always iterate
        /// fallbackNames.
        /// </summary>
        internal FontResolver(bool withSystemCollection, string[] fallback = null)
        {
            this.withSystemCollection = withSystemCollection;
            fallbackNames = fallback ?? new string[0];
            createCollection = Memoize(new Func<SystemDrawing.Font, GcText.FontCollection>(CreateCollection), true);
        }

        public GcText.FontCollection Resolve(SystemDrawing.Font font)
        {
            return createCollection(font);
        }

        /// <summary>
        /// Returns a caching wrapper around func: with cacheResults a ConcurrentDictionary,
        /// otherwise a plain Dictionary, using cacheComparer when given.
        /// </summary>
        private static Func<T0, T1> Memoize<T0, T1>(Func<T0, T1> func, bool cacheResults = false, IEqualityComparer<T0> cacheComparer = null, Func<T0, bool> threadSafe = null)
        {
            if (func == null)
                return null;
            Func<T0, T1> memoized = null;
            IDictionary<T0, T1> cache = null;
            memoized = new Func<T0, T1>(delegate (T0 arg)
            {
                T1 result;
                // The lookup and the store are separate steps, so two concurrent misses on one key
                // can both call func; the later store wins.
                return cache.TryGetValue(arg, out result) ? result : (cache[arg] = func(arg));
            });
            IDictionary<T0, T1> dictionary;
            if (cacheResults)
                dictionary = cacheComparer != null ? new ConcurrentDictionary<T0, T1>(cacheComparer) : new ConcurrentDictionary<T0, T1>();
            else
                dictionary = cacheComparer != null ? new Dictionary<T0, T1>(cacheComparer) : new Dictionary<T0, T1>();
            cache = dictionary;
            if (threadSafe == null)
                return memoized;
            // When threadSafe is given, arguments for which it returns false bypass the cache and
            // call func directly.
            return new Func<T0, T1>(delegate (T0 arg)
            {
                if (!threadSafe(arg))
                    return func(arg);
                return memoized(arg);
            });
        }

        /// <summary>
        /// Order in fontList is: the requested face, the instance fallbacks, then the global
        /// fallbacks; names that resolve to null are skipped.
        /// </summary>
        private GcText.FontCollection CreateCollection(SystemDrawing.Font arg)
        {
            var fontList = new List<GcText.Font>();
            
            GcText.Font font = FindFont(arg);
            if (font != null)
                fontList.Add(font);
            var linksFC = new GcText.FontCollection();
            foreach (string fb in fallbackNames)
            {
                font = FindFont(fb, arg.Bold, arg.Italic);
                if (font != null)
                    fontList.Add(font);
            }
            foreach (string item in globalFallbackNames)
            {
                font = FindFont(item, arg.Bold, arg.Italic);
                if (font != null)
                    fontList.Add(font);
            }
            // The first face found becomes the collection's main font, and the whole list, that
            // face included, is appended as fallbacks; if nothing is found, the collection stays
            // empty.
            if (fontList.Count > 0)
                linksFC.Add(fontList[0]);

            linksFC.AppendFallbackFonts(fontList.ToArray());

            // Only resolvers created with withSystemCollection link EUDC fonts, and a failure
            // there still returns the collection.
            if (withSystemCollection)
                try { UpdateEudcLinks(linksFC); }
                catch { }
            return linksFC;
        }

        private static void UpdateEudcLinks(GcText.FontCollection fc)
        {
            FontLinkHelper.UpdateEudcLinks(fc);
        }

        private GcText.Font FindFont(SystemDrawing.Font font)
        {
            // The family GDI+ gave for the name (a metric twin where the named font is not installed) is
            // looked for next.
            return FindFont(font.OriginalFontName, font.Bold, font.Italic) ?? FindFont(font.Name, font.Bold, font.Italic);
        }

        /// <summary>
        /// For example, "Arial", bold, not italic gives the key "Arial. B: True I: False"; a name
        /// that is an existing file path is loaded from that file, otherwise it is looked up in
        /// globalFonts and then SystemFonts, and a null result is cached too.
        /// </summary>
        private GcText.Font FindFont(string originalFontName, bool bold, bool italic)
        {
            string key = string.Format("{0}. B: {1} I: {2}", originalFontName, bold, italic);
            GcText.Font result;
            return fontCache.TryGetValue(key, out result) ? result :
                (fontCache[key] = File.Exists(originalFontName) ?
                    LoadFontFromFile(originalFontName, bold, italic)
                    : globalFonts.FindFamilyName(originalFontName, bold, italic)
                    ?? GcText.FontCollection.SystemFonts.FindFamilyName(originalFontName, bold, italic)
                );
        }

        /// <summary>
        /// A file can hold several faces; the first whose bold and italic flags both match exactly
        /// is returned, otherwise null.
        /// </summary>
        private GcText.Font LoadFontFromFile(string filePath, bool bold, bool italic)
        {
            var customFonts = new GcText.FontCollection();
            customFonts.RegisterFont(filePath);
            int loadedCount = customFonts.Count;
            for (int i = 0; i < loadedCount; i++)
            {
                var font = customFonts[i];
                if (font.FontBold == bold && font.FontItalic == italic)
                    return font;
            }
            return null;
        }
    }
}
