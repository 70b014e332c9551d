/*
 * Holds a theme's major and minor ThemeFontCollection and a lazily built cache that maps eight
 * ThemeFontType values to resolved font names. GetFontName builds the cache on first use through
 * LoadFontNames. LoadFontNames asks the major or minor collection to resolve each name, using the
 * document's LocaleName for Ascii and HighAnsi, LocaleNameBi for Bidi and LocaleNameFarEast for
 * EastAsia. The cache is rebuilt when a FontNameDictionary changes and is dropped by Refresh.
 * GetThemeFont maps the same eight values to the Latin, ComplexScript or EastAsian font of the
 * matching collection.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a font scheme in the GdDocument theme.
    /// </summary>
    public class FontScheme
    {
        string name;
        /// <summary>
        /// Stays null until the first GetFontName or LoadFontNames call, and is set back to null by
        /// Refresh.
        /// </summary>
        Dictionary<ThemeFontType, string> fontNames;
        readonly DocumentBase document;
        readonly ThemeFontCollection major;
        readonly ThemeFontCollection minor;
        AdjustValueCollection mcKey;

        internal FontScheme(DocumentBase document)
        {
            this.document = document;
            // A new scheme creates its minor collection with MinorAscii and its major collection
            // with MajorAscii.
            this.minor = new ThemeFontCollection(document, ThemeFontType.MinorAscii);
            this.major = new ThemeFontCollection(document, ThemeFontType.MajorAscii);
        }

        /// <summary>
        /// Copies the name and builds new font collections for the target document, and clones the
        /// extension data when present. The name cache is not copied, so it is rebuilt from the new
        /// document's settings on first lookup.
        /// </summary>
        internal FontScheme(DocumentBase document, FontScheme fontScheme)
        {
            this.document = document;
            this.name = fontScheme.name;
            this.minor = new ThemeFontCollection(document, fontScheme.MinorFont);
            this.major = new ThemeFontCollection(document, fontScheme.MajorFont);
            mcKey = fontScheme.mcKey?.Clone();
        }

        /// <summary>
        /// Gets the document this object belongs to.
        /// </summary>
        public DocumentBase Document
        {
            get => this.document;
        }

        /// <summary>
        /// Taken from the owning document on each call rather than stored.
        /// </summary>
        public bool IsReadOnly => Document.Document.IsReadOnly;

        /// <summary>
        /// The name of the font scheme.
        /// </summary>
        public string Name
        {
            // Never returns null: an unset name reads as an empty string.
            get => this.name ?? string.Empty;
            // Throws InReadingModeException while the document is read-only.
            set => this.AssignChecked(ref name, value);
        }

        /// <summary>
        /// Gets the theme major fonts.
        /// </summary>
        public ThemeFontCollection MajorFont
        {
            get => this.major;
        }

        /// <summary>
        /// Gets the theme minor fonts.
        ///
        /// </summary>
        public ThemeFontCollection MinorFont
        {
            get => this.minor;
        }

        /// <summary>
        /// Resolves specified theme font value to theme font name.
        /// </summary>
        /// <param name="type">Font type.</param>
        /// <returns>String containing a font name.</returns>
        public string GetFontName(ThemeFontType type)
        {
            if (this.fontNames == null)
            {
                this.LoadFontNames();
            }
            // After loading, only the eight Major and Minor Ascii/HighAnsi/Bidi/EastAsia keys
            // exist, so any other value throws KeyNotFoundException.
            return this.fontNames[type];
        }

        /// <summary>
        ///  Gets the pair: script-theme font value.
        /// </summary>
        /// <param name="type">Font type.</param>
        /// <returns>Font info.</returns>
        public ThemeFont GetThemeFont(ThemeFontType type)
        {
            // Ascii and HighAnsi share the Latin font. For example, MajorHighAnsi and MajorAscii
            // both return MajorFont.Latin. Any other value returns null.
            switch (type)
            {
                case ThemeFontType.MajorAscii:
                    return MajorFont.Latin;
                case ThemeFontType.MajorBidi:
                    return MajorFont.ComplexScript;
                case ThemeFontType.MajorEastAsia:
                    return MajorFont.EastAsian;
                case ThemeFontType.MajorHighAnsi:
                    return MajorFont.Latin;
                case ThemeFontType.MinorAscii:
                    return MinorFont.Latin;
                case ThemeFontType.MinorBidi:
                    return MinorFont.ComplexScript;
                case ThemeFontType.MinorEastAsia:
                    return MinorFont.EastAsian;
                case ThemeFontType.MinorHighAnsi:
                    return MinorFont.Latin;
                default:
                    return null;
            }
        }

        internal void LoadFontNames()
        {
            // Locale settings are read at load time. If they change later, the cache keeps the old
            // names until it is reloaded or Refresh clears it.
            Settings settings = Document.Settings;

            // Replaces the previous cache with a new dictionary instead of patching individual
            // entries.
            fontNames = new Dictionary<ThemeFontType, string>();
            fontNames.Add(ThemeFontType.MajorAscii, MajorFont.ResolveFontName(settings.LocaleName, ThemeFontType.MajorAscii));
            fontNames.Add(ThemeFontType.MajorHighAnsi, MajorFont.ResolveFontName(settings.LocaleName, ThemeFontType.MajorHighAnsi));
            // Bidi types resolve with LocaleNameBi rather than LocaleName.
            fontNames.Add(ThemeFontType.MajorBidi, MajorFont.ResolveFontName(settings.LocaleNameBi, ThemeFontType.MajorBidi));
            // East Asian types resolve with LocaleNameFarEast.
            fontNames.Add(ThemeFontType.MajorEastAsia, MajorFont.ResolveFontName(settings.LocaleNameFarEast, ThemeFontType.MajorEastAsia));

            fontNames.Add(ThemeFontType.MinorAscii, MinorFont.ResolveFontName(settings.LocaleName, ThemeFontType.MinorAscii));
            fontNames.Add(ThemeFontType.MinorHighAnsi, MinorFont.ResolveFontName(settings.LocaleName, ThemeFontType.MinorHighAnsi));
            fontNames.Add(ThemeFontType.MinorBidi, MinorFont.ResolveFontName(settings.LocaleNameBi, ThemeFontType.MinorBidi));
            fontNames.Add(ThemeFontType.MinorEastAsia, MinorFont.ResolveFontName(settings.LocaleNameFarEast, ThemeFontType.MinorEastAsia));
        }

        /// <summary>
        /// Drops the cached font names, so the next lookup resolves them again from the current
        /// fonts and locales.
        /// </summary>
        internal void Refresh()
        {
            // Reloading then happens lazily on the next GetFontName call.
            this.fontNames = null;
        }

        internal AdjustValueCollection Extensions
        {
            get => this.mcKey;
            set => this.mcKey = value;
        }

        private protected void AssignChecked<T>(ref T property, T value)
        {
            // Shared guard for public setters: nothing is assigned when the document is read-only.
            if (Document.Document.IsReadOnly) throw new InReadingModeException();
            property = value;
        }
    }

}
