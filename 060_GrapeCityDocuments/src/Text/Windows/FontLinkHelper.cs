/*
 * Applies Windows registry font links and EUDC fonts to Font objects. UpdateFontLinks reads
 * multi-string values under SystemLink, each holding entries like "file,face" or
 * "file,face,actual,setting". It can first load missing linked files from the Fonts folder, then
 * replaces the linked fonts of every font whose full name matches a value name. UpdateEudcLinks
 * reads the EUDC subkey for the current ANSI code page, where each value maps a family name to a
 * font file path. It updates either the process-wide default EUDC font or the EUDC link of the
 * matching fonts. Both use the system fonts when the collection is null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Globalization;
using System.Security;

namespace GrapeCity.Documents.Text.Windows
{
    /// <summary>
    /// <see cref="FontFamily"/>にフォント リンクを適用するヘルパー クラスです。
    /// </summary>
    /// <remarks>
    /// フォントをリンクすることにより、複数のフォントを組み合わせて代替フォントとして使用できるようになります。
    /// 日本語の MS 明朝で%18CB (菎)の文字を使用した際に、フォントをリンクしていないと、
    /// "菎"を表示できる適当なフォントがないため、"口"の記号が表示されますが、
    /// <see cref="UpdateFontLinks"/>や<see cref="UpdateEudcLinks"/>を呼び出しておけば、
    /// 代替のフォントを適用し、"菎"が表示されます。
    /// </remarks>
    public static class FontLinkHelper
    {
        /// <summary>
        /// Resolved once in the static constructor, and both methods use it to turn bare file names
        /// into paths.
        /// </summary>
        private static readonly string sFontsFolder;

        /// <summary>
        /// Returns the active ANSI code page number, which is used as the name of the EUDC subkey.
        /// </summary>
        [DllImport("kernel32.dll", ExactSpelling = true)]
        [SuppressUnmanagedCodeSecurity]
        private static extern int GetACP();

        static FontLinkHelper()
        {
            sFontsFolder = Environment.GetFolderPath(Environment.SpecialFolder.Fonts);
            // If the special folder comes back empty, the Fonts directory under the Windows folder
            // is used instead.
            if (string.IsNullOrEmpty(sFontsFolder))
            {
                sFontsFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "Fonts");
            }
        }

        /// <summary>
        /// [HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion\FontLink\SystemLink] にレジストリに登録されている
        /// リンク先フォントをフォント ファミリに適用します。
        /// </summary>
        /// <param name="fontCollection">
        /// <see cref="FontFamily"/>のコレクションです。
        /// nullが指定されたときは、システムにインストールされている<see cref="FontFamily"/>が渡されたものとして処理します。
        /// </param>
        /// <param name="loadMissingFonts">
        /// リンク先フォントがフォント コレクションにロードされていないときにフォントをロードするかどうか。
        /// <paramref name="fontCollection"/>に<c>null</c>が指定されているときは、このパラメータ値は無視されます
        /// </param>
        /// <remarks><paramref name="loadMissingFonts"/>が<c>true</c>のとき、
        /// リンク先フォントのファイル名に記載されているフォントがフォント コレクションにロードされていない場合に、
        /// Windows のフォント フォルダーにある当該フォントのファイルをフォント コレクションにロードします。
        /// </remarks>
        public static void UpdateFontLinks(FontCollection fontCollection, bool loadMissingFonts)
        {
            RegistryKey key = null;
            if (sFontsFolder != null)
            {
                key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\FontLink\SystemLink");
            }
            // When the registry key is missing, the method returns without changing any font.
            if (key == null) return;

            try
            {
                string[] valueNames = key.GetValueNames();

                // This first pass only loads font files, so the second pass can find the linked
                // faces by name in the collection.
                if (loadMissingFonts && fontCollection != null)
                {
                    for (var i = 0; i < valueNames.Length; i++)
                    {
                        string fontFamilyName = valueNames[i];

                        string[] values = null;
                        // A read error or a value that isn't a multi-string leaves values null,
                        // and that name is skipped.
                        try
                        {
                            values = key.GetValue(fontFamilyName) as string[];
                        }
                        catch (Exception)
                        {
                        }

                        if (values != null)
                        {
                            for (int j = 0; j < values.Length; j++)
                            {
                                string[] linkedFontEntry = values[j].Split(',');
                                // Only "file,face" and "file,face,actual,setting" entries trigger a
                                // load, and only when no font from that file name is loaded yet, so
                                // a file is never registered twice.
                                if ((linkedFontEntry.Length == 2 || linkedFontEntry.Length == 4) && fontCollection.FindFileName(linkedFontEntry[0]) == null)
                                {
                                    // Path.Combine returns the file part unchanged when it is
                                    // already a rooted path.
                                    string fontFileName = Path.Combine(sFontsFolder, linkedFontEntry[0]);
                                    if (File.Exists(fontFileName))
                                    {
                                        fontCollection.RegisterFont(fontFileName, false);
                                    }
                                }
                            }
                        }
                    }
                }

                IFontCollection fc = fontCollection;
                if (fc == null)
                {
                    fc = FontCollection.SystemFonts;
                }

                // One list is reused for each value name, and count is taken right after
                // SelectByFullName fills it.
                List<Font> fonts = new List<Font>();
                for (var i = 0; i < valueNames.Length; i++)
                {
                    string fontFamilyName = valueNames[i];

                    fc.SelectByFullName(fontFamilyName, fonts);
                    int count = fonts.Count;
                    if (count != 0)
                    {
                        // Existing links are cleared first, so calling this again replaces the
                        // links of each matched font instead of adding duplicates.
                        for (var j = 0; j < count; j++)
                        {
                            fonts[j].ClearLinkedFonts();
                        }

                        string[] values = null;
                        try
                        {
                            values = key.GetValue(fontFamilyName) as string[];
                        }
                        catch (Exception)
                        {
                        }

                        if (values != null)
                        {
                            for (int j = 0; j < values.Length; j++)
                            {
                                var linkedFontEntry = values[j].Split(',');
                                Font linkedFont = null;
                                float? fontSizeMultiplier = null;

                                // For a two-part entry, the face name and then the file name go to
                                // FindFullName, and the link has no size multiplier.
                                if (linkedFontEntry.Length == 2)
                                {
                                    linkedFont = fc.FindFullName(linkedFontEntry[1], linkedFontEntry[0]);
                                }
                                else if (linkedFontEntry.Length == 4)
                                {
                                    linkedFont = fc.FindFullName(linkedFontEntry[1], linkedFontEntry[0]);
                                    int scalingPercentActual;
                                    int scalingPercentSetting;

                                    // The third and fourth fields are the actual and setting
                                    // scaling percentages. If either can't be parsed or isn't
                                    // positive, the multiplier stays null and the font is linked
                                    // without scaling.
                                    if (int.TryParse(linkedFontEntry[2], out scalingPercentActual)
                                        && int.TryParse(linkedFontEntry[3], out scalingPercentSetting)
                                        && scalingPercentActual > 0 && scalingPercentSetting > 0)
                                    {
                                        // With actual 128 and setting 96, the result is
                                        // 96*128/(128*96) = 1.0. With both at 100, it is
                                        // 9600/12800 = 0.75.
                                        fontSizeMultiplier = 96f * scalingPercentActual / (128f * scalingPercentSetting);
                                    }
                                }

                                // Entries with other field counts, or whose face isn't found, are
                                // skipped. Each resolved font is added to every matched font in
                                // registry order.
                                if (linkedFont != null)
                                {
                                    for (var k = 0; k < count; k++)
                                    {
                                        fonts[k].AddLinkedFont(linkedFont, fontSizeMultiplier);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                // The key is released even if reading or linking throws.
                key.Dispose();
            }
        }

        /// <summary>
        /// [HKEY_CURRENT_USER\EUDC\日本語CP] にレジストリに登録されている
        /// レジストリに登録されている代替フォントのパスを<see cref="Font"/>に適用します。
        /// </summary>
        /// <param name="fontCollection">
        /// <see cref="FontFamily"/>のコレクションです。
        /// nullが指定されたときは、システムにインストールされている<see cref="FontFamily"/>が渡されたものとして処理します。
        /// </param>
        public static void UpdateEudcLinks(FontCollection fontCollection)
        {
            RegistryKey key = null;
            if (sFontsFolder != null)
            {
                // Opens HKEY_CURRENT_USER\EUDC\ followed by the code page number.
                key = Registry.CurrentUser.OpenSubKey(string.Format(@"EUDC\{0}", GetACP()));
            }
            if (key == null) return;

            try
            {
                IFontCollection fc = fontCollection;
                if (fc == null)
                {
                    fc = FontCollection.SystemFonts;
                }

                string[] valueNames = key.GetValueNames();
                var fonts = new List<Font>();
                for (int i = 0; i < valueNames.Length; i++)
                {
                    string fontFamilyName = valueNames[i];

                    string fontFilePath = null;
                    try
                    {
                        // Only string values are used, and anything else becomes null and is
                        // skipped.
                        fontFilePath = key.GetValue(fontFamilyName) as string;
                    }
                    catch (Exception)
                    {
                    }

                    if (!string.IsNullOrEmpty(fontFilePath))
                    {
                        // A value with no backslash, such as a bare file name, is looked up in the
                        // Fonts folder.
                        if (fontFilePath.IndexOf('\\') < 0)
                        {
                            fontFilePath = Path.Combine(sFontsFolder, fontFilePath);
                        }

                        FileInfo fi = new FileInfo(fontFilePath);
                        if (fi.Exists)
                        {
                            var compareInfo = CultureInfo.CurrentUICulture.CompareInfo;
                            // The full path is used from here on, so path comparisons and lookups
                            // use one form.
                            fontFilePath = fi.FullName;
                            // This special value name sets the process-wide default EUDC font. It
                            // is reloaded only when there is none yet or its path differs,
                            // ignoring case.
                            if (fontFamilyName == "SystemDefaultEUDCFont")
                            {
                                var defaultEudcFont = Font.GetDefaultEudcFont();
                                if (defaultEudcFont == null
                                    || compareInfo.Compare(defaultEudcFont.FontPath, fontFilePath, CompareOptions.IgnoreCase) != 0)
                                {
                                    Font.UpdateDefaultEudcFont(Font.FromFile(fontFilePath, true));
                                }
                            }
                            else
                            {
                                // An EUDC font already loaded from the same path is reused.
                                // Otherwise one is loaded and appended, but only when some family
                                // matches.
                                var linkedFont = fc.FindEudcByFontPath(fontFilePath);
                                fc.SelectByFamilyName(fontFamilyName, fonts);
                                if (fonts.Count > 0)
                                {
                                    if (linkedFont == null)
                                    {
                                        linkedFont = Font.FromFile(fontFilePath, true);
                                        fc.AppendEudcFonts(new[] { linkedFont });
                                    }

                                    for (int j = 0; j < fonts.Count; j++)
                                    {
                                        var font = fonts[j];
                                        // Each matched font ends up with exactly this one EUDC
                                        // link, so when several value names match the same font,
                                        // the last one read wins.
                                        font.ClearEudcFontLinks();
                                        font.AddEudcFont(linkedFont, null);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                key.Dispose();
            }
        }
    }
}
