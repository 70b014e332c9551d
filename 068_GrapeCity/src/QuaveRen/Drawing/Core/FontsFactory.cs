/*
 * Builds font collections for measuring text in a given family, weight and style, drawing on one
 * process-wide set of system fonts found once in the static constructor. The static constructor
 * fills SystemFonts and DefaultFallbackFonts by platform: Windows uses the library's system
 * collection as it is, while macOS and other systems also register fonts from known directories.
 * GetFonts sends each FontInfo through a memoized wrapper around BuildFontCollection. That builder
 * resolves the requested family and every fallback name, keeps those that allowFont accepts, and
 * can link EUDC fonts. The shared Instance has EUDC linking turned on.
 */
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.Documents.Text;
using GrapeCity.Documents.Text.Windows;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace GrapeCity.QuaveRen.Drawing.Core
{
    /// <summary>
    /// Provides methods to create FontCollection, witch could be used to measuring strings.
    /// </summary>
    public sealed partial class FontsFactory : IFontsFactory
    {
        /// <summary>
        /// On non-Windows systems the static constructor replaces this with an expanded collection;
        /// every BuildFontCollection call searches it.
        /// </summary>
        private static readonly IFontCollection SystemFonts;
        /// <summary>
        /// Windows gets two fixed names; other systems get an empty array first and then at most
        /// one name, the first family that is found.
        /// </summary>
        private static readonly IEnumerable<string> DefaultFallbackFonts;

        /// <summary>
        /// Holds font tables per Font; filled through AddFontToTable only when enableFontCaching is
        /// true.
        /// </summary>
        private readonly ConcurrentDictionary<Font, FontTables> _fontTableCache = new ConcurrentDictionary<Font, FontTables>();

        private readonly Func<FontInfo, FontCollection> _getFontsFn;
        private readonly bool _withEudc;
        private readonly bool _enableFontCaching;
        private readonly IEnumerable<string> _fallbackFonts;
        private readonly Func<Font, bool> _allowFont;

        /// <summary>
        /// Creates measurer.
        /// </summary>
        /// <param name="withEudc">"Update EUDC links" for rich text measuring.</param>
        /// <param name="fallbackFonts">Fonts, used to draw glyphs, that are missing in specified font. It may be slow. Default is null.</param>
        /// <param name="allowFont">Function, that returns true if font is allowed to use.</param>
        /// <param name="enableFontCaching">Indicates enabling caching of FontTables, required for operations with font internals. Default is false.</param>
        public FontsFactory(
            bool withEudc = false,
            IEnumerable<string> fallbackFonts = null,
            Func<Font, bool> allowFont = null,
            bool enableFontCaching = false)
        {
            _withEudc = withEudc;
            _fallbackFonts = fallbackFonts ?? Enumerable.Empty<string>();
            _allowFont = allowFont ?? (_ => true);
            // GetFonts calls only this wrapper and never BuildFontCollection directly, so results
            // depend on how Memoize matches FontInfo keys.
            _getFontsFn = FuncExtensions.Memoize((Func<FontInfo, FontCollection>)BuildFontCollection);
            _enableFontCaching = enableFontCaching;
        }

        /// <summary>
        /// FontFactory instance
        /// </summary>
        public static readonly FontsFactory Instance = new FontsFactory(withEudc: true);

        /// <summary>
        /// The whole body sits in a try with an empty catch, so on failure both static fields keep
        /// whatever values they had been given up to that point.
        /// </summary>
        static FontsFactory()
        {
            try
            {
                var isWin = Environment.OSVersion.Platform == PlatformID.Win32NT;

                DefaultFallbackFonts = isWin ? new[] { "Microsoft Sans Serif", "MS UI Gothic" } : new string[0];
                SystemFonts = FontCollection.SystemFonts;
                // Runs on every platform before the Windows early return.
                FontLinkHelper.UpdateFontLinks(null, true);

                if (isWin)
                    return;

                // Copies the system fonts with their fallback and EUDC fonts into a new
                // collection, so directories registered below add to that set instead of replacing
                // it.
                var fonts = new FontCollection();
                fonts.AppendFonts((IList<Font>)SystemFonts, false);
                fonts.AppendFallbackFonts(SystemFonts.GetFallbackFonts());
                fonts.AppendEudcFonts(SystemFonts.GetEudcFonts());
                var homePath = Environment.GetEnvironmentVariable("HOME");

                if (Environment.OSVersion.Platform == PlatformID.MacOSX)
                {
                    if (Directory.Exists("/System/Library/Fonts/"))
                        fonts.RegisterDirectory("/System/Library/Fonts/", false);
                    if (Directory.Exists("/Library/Fonts/"))
                        fonts.RegisterDirectory("/Library/Fonts/", false);
                    if (Directory.Exists("/Network/Library/Fonts/"))
                        fonts.RegisterDirectory("/Network/Library/Fonts/", false);
                    // HOME may be unset. The user font folder is then skipped.
                    if (homePath != null && Directory.Exists(Path.Combine(homePath, "Library/Fonts/")))
                        fonts.RegisterDirectory(Path.Combine(homePath, "Library/Fonts/"), false);

                    SystemFonts = fonts;

                    // Checked in order, so the first family found becomes the only default
                    // fallback; if none is found the array stays empty.
                    var fallbackFonts = new[] { "Arial", "San Francisco", "Helvetica Neue", "Lucida Grande" };
                    foreach (var f in fallbackFonts)
                    {
                        if (fonts.FindFamilyName(f, false, false) != null)
                        {
                            DefaultFallbackFonts = new[] { f };
                            break;
                        }
                    }

                    return;
                }

                // A set, so a directory reached from several sources (fixed paths, config files,
                // subfolder scan) is registered once.
                var linuxFontDirs = new HashSet<string>();
                if (Directory.Exists("/usr/share/fonts"))
                    linuxFontDirs.Add("/usr/share/fonts");
                if (Directory.Exists("/usr/local/share/fonts"))
                    linuxFontDirs.Add("/usr/local/share/fonts");
                if (homePath != null && Directory.Exists(Path.Combine(homePath, ".fonts")))
                    linuxFontDirs.Add(Path.Combine(homePath, ".fonts"));
                if (homePath != null && Directory.Exists(Path.Combine(homePath, ".local/share/fonts")))
                    linuxFontDirs.Add(Path.Combine(homePath, ".local/share/fonts"));

                // Matches one line at a time and captures from the first <dir> to the last </dir>
                // on that line; for example "<dir>~/fonts</dir>" yields "~/fonts".
                var confRegex = new Regex("<dir>(?<fontDir>.*)</dir>", RegexOptions.IgnoreCase);
                Action<string> addFromConfig = (config) =>
                {
                    foreach (var line in File.ReadAllLines(config))
                    {
                        var match = confRegex.Match(line);
                        if (match.Success)
                        {
                            // With HOME set to "/home/u", "~/fonts" becomes "/home/u/fonts"; with
                            // HOME unset, Replace removes the tilde and gives "/fonts".
                            var fontDir = match.Groups["fontDir"].Value.Replace("~", homePath);
                            if (Directory.Exists(fontDir))
                                linuxFontDirs.Add(fontDir);
                        }
                    }
                };

                if (File.Exists("/etc/fonts/fonts.conf"))
                    addFromConfig("/etc/fonts/fonts.conf");
                if (File.Exists("/etc/fonts/local.conf"))
                    addFromConfig("/etc/fonts/local.conf");

                // WSL
                if (Directory.Exists("/mnt/c/Windows/Fonts"))
                    linuxFontDirs.Add("/mnt/c/Windows/Fonts");
                if (Directory.Exists("/mnt/c/Users"))
                {
                    // GetDirectories returns full paths, so Path.Combine below drops its
                    // "/mnt/c/Users" prefix and just appends the suffix to usr.
                    var users = Directory.GetDirectories("/mnt/c/Users");
                    foreach (var usr in users)
                    {
                        var userFontDir = Path.Combine("/mnt/c/Users", usr, "AppData/Local/Microsoft/Windows/Fonts");
                        if (Directory.Exists(userFontDir))
                            linuxFontDirs.Add(userFontDir);
                    }
                }

                // Enumerates a copy because adding subdirectories to the set while iterating it
                // directly would throw.
                foreach (var d in new List<string>(linuxFontDirs))
                {
                    foreach (var subdir in Directory.GetDirectories(d, "*", SearchOption.AllDirectories))
                        linuxFontDirs.Add(subdir);
                }

                // Each directory is registered in its own try, so one unreadable folder does not
                // stop the others.
                foreach (var dir in linuxFontDirs)
                {
                    try
                    {
                        fonts.RegisterDirectory(dir, false);
                    }
                    catch
                    {
                        // ignored
                    }
                }

                SystemFonts = fonts;

                // Order sets priority: the first name found becomes the single default fallback
                // and ends the constructor.
                var linuxFallbackFonts = new[] { "Microsoft Sans Serif", "MS UI Gothic", "Arial", "Ubuntu", "Liberation Sans", "Noto Sans", "Helvetica", "Nimbus Sans L", "DejaVu Sans", "FreeSans", "Lato" };
                foreach (var f in linuxFallbackFonts)
                {
                    if (fonts.FindFamilyName(f, false, false) != null)
                    {
                        DefaultFallbackFonts = new[] { f };
                        return;
                    }
                }

                // Last resort when no listed family exists; it reads the library's own system
                // collection, not the expanded one built above.
                if (FontCollection.SystemFonts.DefaultFont != null)
                    DefaultFallbackFonts = new[] { FontCollection.SystemFonts.DefaultFont.FontFamilyName };
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Builds FontCollection by font info.
        /// </summary>
        /// <param name="fontInfo"></param>
        /// <returns></returns>
        public FontCollection GetFonts(FontInfo fontInfo)
        {
            return _getFontsFn(fontInfo);
        }

        private FontCollection BuildFontCollection(FontInfo fontInfo)
        {
            var fonts = new List<Font>();
            // Weights at or above Semibold ask for a bold face; only the Italic style asks for
            // italic, and any other style asks for upright.
            var bold = fontInfo.Weight >= FontWeight.Semibold;
            var italic = fontInfo.Style == FontStyle.Italic;
            var font = SystemFonts.FindFamilyName(fontInfo.Family, bold, italic);
            if (font != null && _allowFont(font))
            {
                fonts.Add(font);
                if (_enableFontCaching)
                    AddFontToTable(font);
            }

            // Union keeps first-seen order and drops repeated names, so caller-given fallbacks are
            // tried before the defaults.
            foreach (var fallbackFontName in _fallbackFonts.Union(DefaultFallbackFonts))
            {
                font = SystemFonts.FindFamilyName(fallbackFontName, bold, italic);
                if (font != null && _allowFont(font))
                {
                    fonts.Add(font);
                    if (_enableFontCaching)
                        AddFontToTable(font);
                }
            }

            // The first font found becomes the collection's only main font: the requested family
            // when it resolved, otherwise the first fallback found. If nothing resolved, the
            // collection has no fonts at all.
            var fonts2 = new FontCollection();
            if (fonts.Count > 0)
            {
                ((Collection<Font>)fonts2).Add(fonts[0]);
            }
            // The full list, including the main font, is appended as fallbacks for glyphs the main
            // font lacks.
            fonts2.AppendFallbackFonts(fonts.ToArray());

            if (!_withEudc) return fonts2;

            // Any error from EUDC linking is swallowed, and the collection is returned either way.
            try { UpdateEudcLinks(fonts2); } catch { }

            return fonts2;
        }

        /// <summary>
        /// Delegates to FontLinkHelper; BuildFontCollection calls it only when withEudc is true.
        /// </summary>
        private static void UpdateEudcLinks(FontCollection fonts)
        {
            FontLinkHelper.UpdateEudcLinks(fonts);
        }
    }
}
