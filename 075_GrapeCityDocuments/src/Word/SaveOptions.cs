using GrapeCity.Documents.Core;
using GrapeCity.Documents.Text;
using System;
using System.Collections.Generic;
using System.IO;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Specifies options used when saving the document.
    /// </summary>
    public class SaveOptions : FormattingBag
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SaveOptions"/> class with the specified document.
        /// </summary>
        /// <param name="doc">The document belonging to this settings.</param>
        /// <param name="parenKey">The parent key.</param>
        internal SaveOptions(IFormattingSource2 doc, string parenKey) : base(doc, parenKey)
        {
        }

        /// <summary>
        /// Copy constructor used when Settings is cloned. The common-font set is copied into a new
        /// HashSet, so edits to one document's list do not show up in the other. The font
        /// collection is cloned only when it is a FontCollection. Otherwise _fonts stays null and
        /// the copy falls back to the system fonts.
        /// </summary>
        internal SaveOptions(IFormattingSource2 doc, SaveOptions opt) : base(doc, opt.ParentKey)
        {
            _commonsSystemFonts = new HashSet<string>(opt._commonsSystemFonts);
            var fontCollections = opt._fonts as FontCollection;
            if (fontCollections != null)
            {
                _fonts = fontCollections.Clone();
            }
        }

        /// <summary>
        /// Null means no collection was assigned; AvailableFonts then returns
        /// FontCollection.SystemFonts.
        /// </summary>
        private IFontCollection _fonts;

        // Times New Roman,Arial,Courier New,Symbol
        private HashSet<string> _commonsSystemFonts = new HashSet<string>() { "Times New Roman", "Arial", "Courier New", "Symbol" };

        /// <summary>
        /// Gets the name of the most commonly available fonts on the system.
        /// </summary>
        public HashSet<string> CommonSystemFontNames => _commonsSystemFonts;

        /// <summary>
        /// Gets or sets a collection of available font names for embedding.
        /// </summary>
        internal IFontCollection AvailableFonts
        {
            // Reading never stores the system collection, so _fonts stays null until a caller
            // assigns a value.
            get => _fonts ?? FontCollection.SystemFonts;
            set
            {
                // Only FontCollection is accepted, because the copy constructor clones through
                // FontCollection.Clone. A null value also fails this type test and throws.
                if (!(value is FontCollection))
                    throw new InvalidCastException();
                _fonts = value;
            }
        }

        /// <summary>
        /// Gets or sets a value that determines how fonts are saved in the document.
        /// </summary>
        public SaveFontInfos SaveFontInfos
        {
            get
            {
                return GetPropertyFormatting(SaveFontInfos.SaveMissing, nameof(SaveFontInfos));
            }
            set
            {
                SetPropertyFormattingEx(value, SaveFontInfos.SaveMissing, nameof(SaveFontInfos));
            }
        }

        /// <summary>
        /// Gets or sets a value that determines whether document fonts are embedded in the document.
        /// </summary>
        public FontEmbedMode FontEmbedMode
        {
            get
            {
                return GetPropertyFormatting(FontEmbedMode.None, nameof(FontEmbedMode));
            }
            set
            {
                SetPropertyFormattingEx(value, FontEmbedMode.None, nameof(FontEmbedMode));
            }
        }

        /// <summary>
        /// Gets or sets a value that determines whether uncommon system fonts (<see cref="AvailableFonts"/> are embedded in the document.
        /// </summary>
        public bool EmbedSystemFonts
        {
            get
            {
                return GetPropertyFormatting(false, nameof(EmbedSystemFonts));
            }
            set
            {
                SetPropertyFormattingEx(value, false, nameof(EmbedSystemFonts));
            }
        }

        /// <summary>
        /// Gets the dictionary of the fonts used in the document.
        /// </summary>
        /// <returns>The dictionary of the fonts used in the document.</returns>
        public Dictionary<string, HashSet<EmbeddedFontType>> GetFontsInUse()
        {
            // A glossary document with no building blocks has nothing to save, so it returns an
            // empty dictionary without running the save pass.
            if (Store.Document is GlossaryDocument document && document.BuildingBlocks.Count == 0)
                return new Dictionary<string, HashSet<EmbeddedFontType>>();

            Dictionary<string, HashSet<EmbeddedFontType>> fontsInUse = null;
            // Fonts in use are found by saving the whole document into a throwaway memory stream
            // and reading the fonts the builder recorded along the way.
            using (var stream = new MemoryStream())
            {
                var renriNo = Store.Document.Document;
                // Macro-enabled documents are saved as a template so that the pass matches the
                // real save type.
                var docType = renriNo.Settings.HasMacros
                    ? DocumentType.Template
                    : DocumentType.Document;
                var fc = new BuiltInEquationBuilder();
                fc.Save(renriNo, stream, docType, false);
                // Glossary documents report the fonts of their building blocks; normal documents
                // report the fonts of the main content.
                fontsInUse = Store.Document is GlossaryDocument ? fc.BuildingBlockFontsInUse : fc.FontsInUse;
            }
            return fontsInUse;
        }

        #region Image compression

        /// <summary>
        /// Gets or sets a value that determines whether images will be automatically
        /// compressed when the document is saved.
        /// </summary>
        internal bool DoNotAutoCompressImages
        {
            get
            {
                return GetPropertyFormatting(false, nameof(DoNotAutoCompressImages));
            }
            set
            {
                SetPropertyFormatting(value, nameof(DoNotAutoCompressImages));
            }
        }

        /// <summary>
        /// Gets or sets a value that determines the compression level of document images.
        /// </summary>
        internal int DefaultImageCompression
        {
            get
            {
                // When nothing is set directly, the default compression value is 220.
                return GetPropertyFormatting(220, nameof(DefaultImageCompression));
            }
            set
            {
                SetPropertyFormatting(value, nameof(DefaultImageCompression));
            }
        }

        /// <summary>
        /// Gets or sets a value that determines whether or not picture editing data that exceeds
        /// the boundaries of an original picture is saved to the current document.
        /// </summary>
        internal bool DiscardImageEditingData
        {
            get
            {
                return GetPropertyFormatting(false, nameof(DiscardImageEditingData));
            }
            set
            {
                SetPropertyFormatting(value, nameof(DiscardImageEditingData));
            }
        }

        /// <summary>
        /// The key checked here is the name of this property itself, not DefaultImageCompression.
        /// </summary>
        internal bool HasDirectDefaultImageCompression => HasDirectPropertyFormatting(nameof(HasDirectDefaultImageCompression));
        #endregion

    }
}
