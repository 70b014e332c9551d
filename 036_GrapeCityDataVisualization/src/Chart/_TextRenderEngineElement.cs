/*
 * Holds one string, its anchor point and a copy of the text styling, then replays that styling
 * onto a render engine when drawn. The constructor reads every text property from the style once,
 * so reassigning a style property afterwards does not change this element.
 */
namespace GrapeCity.DataVisualization.Chart {
    public class _TextRenderEngineElement : _RenderEngineElement, ITextRenderEngineElement, IRenderEngineElement {
        public _TextRenderEngineElement(
            IRenderEngineElementParent parent,
            string s, double x, double y,
            IStyle style,
            IRegion clipping, IMatrix transform) : base(parent, clipping, transform) {
            this.s = s;
            this.x = x;
            this.y = y;
            // A null style throws here, because its properties are read directly.
            this.textOpacity = style.textOpacity;
            this.textFill = style.textFill;
            this.fontFamily = style.fontFamily;
            this.fontSize = style.fontSize;
            this.fontWeight = style.fontWeight;
            this.fontStyle = style.fontStyle;
            this.textOverline = style.textOverline;
            this.textLineThrough = style.textLineThrough;
            this.textUnderline = style.textUnderline;
            this.textWritingMode = style.textWritingMode;
        }

        /// <summary>
        /// The string and position can only be set at construction. The styling properties stay
        /// settable, so they can be overridden before draw.
        /// </summary>
        public string s { get; private set; }
        public double x { get; private set; }
        public double y { get; private set; }
        public double? textOpacity { get; set; }
        public string textFill { get; set; }
        public string fontFamily { get; set; }
        public string fontSize { get; set; }
        public string fontWeight { get; set; }
        public FontStyle? fontStyle { get; set; }
        public bool? textOverline { get; set; }
        public bool? textLineThrough { get; set; }
        public bool? textUnderline { get; set; }
        public TextWritingMode? textWritingMode { get; set; }

        public override void draw(IRenderEngineApi renderEngine) {
            // All ten text properties are assigned, nulls included, so none keeps a value left by
            // an earlier element. They come before renderString, which receives only the string,
            // position, clipping and transform.
            renderEngine.fontFamily = this.fontFamily;
            renderEngine.fontSize = this.fontSize;
            renderEngine.fontWeight = this.fontWeight;
            renderEngine.fontStyle = this.fontStyle;
            renderEngine.textOverline = this.textOverline;
            renderEngine.textLineThrough = this.textLineThrough;
            renderEngine.textUnderline = this.textUnderline;
            renderEngine.textOpacity = this.textOpacity;
            renderEngine.textFill = this.textFill;
            renderEngine.textWritingMode = this.textWritingMode;
            renderEngine.renderString(this.s, this.x, this.y, this.clipping, this.transform);
        }
    }
}
