/*
 * A render element for text, with three read-only members plus settable fill, opacity, font,
 * decoration and writing-mode properties. Each of these is nullable or a string, so an unset value
 * can be told apart from a chosen one.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface ITextRenderEngineElement : IRenderEngineElement
    {
        string s { get; }
        double x { get; }
        double y { get; }

        double? textOpacity { get; set; }
        string textFill { get; set; }
        string fontFamily { get; set; }
        string fontSize { get; set; }
        string fontWeight { get; set; }
        FontStyle? fontStyle { get; set; }

        /// <summary>
        /// The decoration flags are nullable bools, so leaving one unset is different from setting
        /// it to false.
        /// </summary>
        bool? textOverline { get; set; }
        bool? textLineThrough { get; set; }
        bool? textUnderline { get; set; }

        TextWritingMode? textWritingMode { get; set; }
    }
}
