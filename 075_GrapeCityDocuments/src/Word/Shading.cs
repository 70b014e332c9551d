/*
 * Word shading backed by a formatting store, holding background and foreground pattern colors and
 * a texture under keys built from RootKey. Each color is created on first read and cached in a
 * field, so later reads return the same WordColor. FixInheritedValues fixes both colors and writes
 * the resolved texture back. The internal members report direct formatting.
 */
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Encapsulates a fill format which includes colors, textures, patterns, and gradients.
    /// </summary>
    public class Shading : FormattingBag
    {
        /// <summary>
        /// Null until the matching getter first runs.
        /// </summary>
        private WordColor backgroundPatternColor;
        private WordColor foregroundPatternColor;

        internal Shading(IFormattingSource2 source, string key) : base(source, key) { }

        internal Shading(IFormattingSource2 source, string key, params string[] keys) : base(source, key, keys) { }

        /// <summary>
        /// Gets a ColorFormat object that represents the background color of the shading.
        /// </summary>
        [ApiMember]
        public WordColor BackgroundPatternColor
        {
            get
            {
                if (backgroundPatternColor == null)
                {
                    // The key is RootKey joined with "BackgroundPatternColor", the same key
                    // HasDirectBackgroundPatternColor checks.
                    backgroundPatternColor = new WordColor(this.Store, ConcateKeys(RootKey, "BackgroundPatternColor"));
                }
                return backgroundPatternColor;
            }
        }

        /// <summary>
        /// Gets a ColorFormat object that represents the foreground color of the shading.
        /// </summary>
        [ApiMember]
        public WordColor ForegroundPatternColor
        {
            get
            {
                if (foregroundPatternColor == null)
                {
                    // The key is RootKey joined with "ForegroundPatternColor", the same key
                    // HasDirectForegroundPatternColor checks.
                    foregroundPatternColor = new WordColor(this.Store, ConcateKeys(RootKey, "ForegroundPatternColor"));
                }
                return foregroundPatternColor;
            }
        }

        /// <summary>
        /// Gets or sets a shading texture. Read/write.
        /// </summary>
        public TexturePattern Texture
        {
            get
            {
                // Clear is returned when nothing is set; in test mode a Clear result reads as Nil,
                // so a stored Clear and an absent texture read alike.
                TexturePattern formatting = GetPropertyFormatting(TexturePattern.Clear, "Texture");
                if (BrabeVelDocument.TestMode && formatting == TexturePattern.Clear)
                    return TexturePattern.Nil;
                return formatting;
            }
            set
            {
                SetPropertyFormatting(value, "Texture");
            }
        }

        public override void ClearFormatting()
        {
            base.ClearFormatting();
        }

        protected internal override void FixInheritedValues()
        {
            BackgroundPatternColor.FixInheritedValues();
            ForegroundPatternColor.FixInheritedValues();
            // Reads Texture through its getter, so an inherited or default value is written under
            // "Texture" with Clear as the default.
            this.SetFormatting("Texture", Texture, TexturePattern.Clear, false);
        }

        /// <summary>
        /// Returns a Shading over source and key and copies this bag's formattings into that same
        /// source.
        /// </summary>
        internal Shading CreateChild(IFormattingSource2 source, string key)
        {
            var result = new Shading(source, key);
            base.CopyFormattingsTo(source);
            return result;
        }

        internal bool HasDirectTexture => HasDirectPropertyFormatting("HasDirectTexture");
        internal bool HasDirectBackgroundPatternColor => HasDirectFormatting(ConcateKeys(RootKey, "BackgroundPatternColor"), "WordColor");
        internal bool HasDirectForegroundPatternColor => HasDirectFormatting(ConcateKeys(RootKey, "ForegroundPatternColor"), "WordColor");
        internal TexturePattern DirectTexture => GetDirectPropertyFormatting(TexturePattern.Clear, "DirectTexture");
    }
}
