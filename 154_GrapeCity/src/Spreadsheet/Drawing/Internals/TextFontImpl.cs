namespace GrapeCity.Spreadsheet.Drawing.Internals
{
    /// <summary>
    /// ITextFont over one or more shapes (TextRangeImpl.Font, the shape format command): the font
    /// of the shapes' text as TextEffectFormatImpl sets and reads it (set on every shape, read
    /// from the first), and the text's fill, outline and effects through the format objects with
    /// their text flag set.
    /// </summary>
    internal sealed class TextFontImpl : ITextFont
    {
        private readonly Shape[] _shapes;

        internal TextFontImpl(Shape[] shapes)
        {
            _shapes = shapes;
        }

        private TextEffectFormatImpl TextEffect => new TextEffectFormatImpl(_shapes);

        public bool Bold { get => TextEffect.FontBold; set => TextEffect.FontBold = value; }

        public bool Italic { get => TextEffect.FontItalic; set => TextEffect.FontItalic = value; }

        public GrapeCity.Drawing.TextUnderline Underline
        {
            get => TextEffectFormatImpl.GetTextFormat(_shapes[0]).Underline;
            set => TextEffect.SetTextFormatInfor(TextEffectFormatImpl.UpdateTextEffectFormatType.FontUnderline, value);
        }

        public string Name { get => TextEffect.FontName; set => TextEffect.FontName = value; }

        public double Size { get => TextEffect.FontSize; set => TextEffect.FontSize = value; }

        public PresetTextEffect PresetTextEffect { get => TextEffect.PresetTextEffect; set => TextEffect.PresetTextEffect = value; }

        public ILineFormat Line => new LineFormatImpl(_shapes, true);

        public IFillFormat Fill => new FillFormatImpl(_shapes, true, true);

        public IGlowFormat Glow => new GlowFormatImpl(_shapes, true);

        public IReflectionFormat Reflection => new ReflectionFormatImpl(_shapes, true);

        public IShadowFormat Shadow => new ShadowFormatImpl(_shapes, true);

        public ISoftEdgeFormat SoftEdgeFormat => new SoftEdgeFormatImpl(_shapes, true);
    }
}
