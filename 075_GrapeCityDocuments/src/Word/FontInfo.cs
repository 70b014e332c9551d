/*
 * Describes one entry in a document's font table: its name, TrueType flag, signature, alternate
 * names and embedded variants, with each child bound to the same document. The copy constructor
 * makes new signature, embedded and alternate-name collections for the target document from the
 * source's. Static helpers map bold and italic flags, taken from run formatting or from a
 * Text.Font, to an EmbeddedFontType, and read a font's bytes from memory or from its file path.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Word;
using GrapeCity.Documents.Core;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// 表示在 Word 文档内包含的字体信息。
    /// </summary>
    public class FontInfo : ThemeFont
    {
        bool? _TrueType;

        readonly FontSignature _Signature;

        readonly GrapeCity.Documents.Core.AlternateNameCollection _AlternateNames;

        readonly EmbeddedFontCollection _Embedded;

        internal FontInfo(DocumentBase document, string name) : base(document, ThemeFontType.MinorAscii)
        {
            // The name is written straight to the field because AssignName throws, so the
            // constructor is the only place a FontInfo gets its name.
            this._name = name;

            _Signature = new FontSignature(document);
            _Embedded = new EmbeddedFontCollection(document);
            _AlternateNames = new Core.AlternateNameCollection(document);
        }

        internal FontInfo(DocumentBase document, FontInfo source) : base(document, source)
        {
            _name = source._name;
            _TrueType = source._TrueType;

            _Signature = new FontSignature(document, source._Signature);
            _Embedded = new EmbeddedFontCollection(document, source._Embedded);
            _AlternateNames = new Core.AlternateNameCollection(document, source._AlternateNames);
        }

        /// <summary>
        /// 获取备用字体名称列表。
        /// </summary>
        public IList<string> AlternateNames => _AlternateNames;

        /// <summary>
        /// 获取和设置一个值，该值指示此字体是否为 TrueType 字体。
        /// </summary>
        public bool TrueType
        {
            // An unset flag reads as true; HasTrueTypeSetting tells unset apart from an explicit
            // true.
            get => _TrueType ?? true;
            set => AssignWritable(ref _TrueType, value);
        }

        /// <summary>
        /// 获取一个值，该值指定与字体相关联的 Unicode 和代码页时需要存储此信息。
        /// </summary>
        public FontSignature Signature => _Signature;

        /// <summary>
        /// 表示嵌入到文档中的字体集合
        /// </summary>
        public EmbeddedFontCollection Embedded => _Embedded;

        internal static byte[] ReadFontBytes(GrapeCity.Documents.Text.Font font)
        {
            byte[] newFontData;

            if (font.FontData == null)
            {
                // File errors from FontPath surface here; in-memory data is copied so that callers
                // cannot change the font's own buffer.
                newFontData = System.IO.File.ReadAllBytes(font.FontPath);
            }
            else
            {
                newFontData = new byte[font.FontData.Length];
                font.FontData.CopyTo(newFontData, 0);
            }

            return newFontData;
        }

        internal static EmbeddedFontType GetEmbeddedFontType(FontBase formattingFont)
        {
            // FormattingFontBase から判定する
            if (formattingFont.Bidi)
            {
                // For bidi formatting, BoldBi and ItalicBi decide the style instead of Bold and
                // Italic.
                return GetFontStyle(formattingFont.BoldBi, formattingFont.ItalicBi);
            }
            return GetFontStyle(formattingFont.Bold, formattingFont.Italic);
        }

        internal static EmbeddedFontType GetEmbeddedFontTypeOfFont(GrapeCity.Documents.Text.Font fontInfo)
        {
            return GetFontStyle(fontInfo.FontBold, fontInfo.FontItalic);
        }

        internal bool HasTrueTypeSetting => _TrueType != null;

        private protected override void AssignName(ref string member, string value)
        {
            throw new IsReadOnlyException("Name");
        }

        /// <summary>
        /// Both flags give BoldItalic, only bold gives Bold, only italic gives Italic, and neither
        /// gives Regular.
        /// </summary>
        static EmbeddedFontType GetFontStyle(bool bold, bool italic)
        {
            if (bold && italic)
                return EmbeddedFontType.BoldItalic;
            if (bold)
                return EmbeddedFontType.Bold;
            if (italic)
                return EmbeddedFontType.Italic;
            return EmbeddedFontType.Regular;
        }
    }
}
