/*
 * Groups a document's font, color and format schemes with several AdjustValueCollection blocks.
 * The font scheme is fixed once construction finishes, while the color and format schemes are
 * created on first access. The copy constructor builds new schemes bound to the target document,
 * optionally starting from an empty font scheme, and clones each data block that exists.
 * HasColorScheme reports whether a color scheme exists without creating one.
 */
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents theme in the GdDocument.
    /// </summary>
    public class Theme
    {
        DocumentBase document;
        ColorScheme colorScheme;
        FormatScheme formatScheme;
        string name;
        /// <summary>
        /// Readonly, yet the copy constructor assigns it a second time, replacing the scheme that
        /// the chained constructor made.
        /// </summary>
        readonly FontScheme fontScheme;
        /// <summary>
        /// Plain stored value with no logic attached here.
        /// </summary>
        private string sourcePath;
        private AdjustValueCollection backgroundData;
        private AdjustValueCollection styleData;
        private AdjustValueCollection effectData;
        private AdjustValueCollection sceneData;
        private AdjustValueCollection extraData;

        internal Theme(DocumentBase document)
        {
            this.document = document;
            this.fontScheme = new FontScheme(document);
        }

        /// <summary>
        /// The chained constructor runs first and creates a default FontScheme, which the following
        /// lines then replace.
        /// </summary>
        internal Theme(DocumentBase document, Theme theme, bool createEmptyFontScheme)
            : this(document)
        {
            Name = theme.Name;

            // When createEmptyFontScheme is true, the source's font scheme name and font
            // collections are not copied.
            fontScheme = createEmptyFontScheme
                ? new FontScheme(document)
                : new FontScheme(document, theme.FontScheme);
            // A source without a color scheme gives a copy without one too, so HasColorScheme
            // stays false.
            this.colorScheme = theme.colorScheme != null ? new ColorScheme(this.document, theme.colorScheme) : null;
            // Reads the source through its FormatScheme property, which creates a format scheme on
            // the source if it had none. The copy therefore always has a format scheme.
            this.formatScheme = new FormatScheme(document, theme.FormatScheme);

            // Each block is cloned only when present; null blocks stay null.
            backgroundData = theme.backgroundData?.Clone();
            styleData = theme.styleData?.Clone();
            effectData = theme.effectData?.Clone();
            sceneData = theme.sceneData?.Clone();
            extraData = theme.extraData?.Clone();
        }

        public string Name
        {
            get => this.name;
            internal set => this.name = value;
        }

        /// <summary>
        /// Theme font scheme.
        /// </summary>
        public FontScheme FontScheme
        {
            get => this.fontScheme;
        }

        /// <summary>
        /// Theme colors.
        /// </summary>
        public ColorScheme ColorScheme
        {
            get
            {
                // Once this runs, HasColorScheme returns true.
                if (this.colorScheme == null)
                    this.colorScheme = new ColorScheme(this.document);
                return this.colorScheme;
            }
        }

        /// <summary>
        /// Theme formatting.
        /// </summary>
        public FormatScheme FormatScheme
        {
            get
            {
                if (this.formatScheme == null)
                    this.formatScheme = new FormatScheme(this.document);
                return this.formatScheme;
            }
        }

        internal string SourcePath
        {
            get { return sourcePath; }
            set { sourcePath = value; }
        }

        /// <summary>
        /// Specifies whether document contains color scheme.
        /// </summary>
        internal bool HasColorScheme { get { return this.colorScheme != null; } }


        internal AdjustValueCollection BackgroundData
        {
            get => this.backgroundData;
            set => this.backgroundData = value;
        }
        internal AdjustValueCollection StyleData
        {
            get => this.styleData;
            set => this.styleData = value;
        }
        internal AdjustValueCollection EffectData
        {
            get => this.effectData;
            set => this.effectData = value;
        }
        internal AdjustValueCollection SceneData
        {
            get => this.sceneData;
            set => this.sceneData = value;
        }
        internal AdjustValueCollection ExtraData
        {
            get => this.extraData;
            set => this.extraData = value;
        }
    }
}
