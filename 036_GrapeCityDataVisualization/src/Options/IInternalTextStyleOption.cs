/*
 * Declares get/set method pairs for text appearance: color, opacity, font settings, decoration,
 * overflow, writing mode and alignment.
 */
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public interface IInternalTextStyleOption : IOption
    {
        string _getColor();
        void _setColor(string value);
        double? _getOpacity();
        void _setOpacity(double? value);
        /// <summary>
        /// Font size and weight are strings rather than numbers, so a value can carry its own unit
        /// or keyword; the interface puts no limit on its form.
        /// </summary>
        string _getFontSize();
        void _setFontSize(string value);
        string _getFontFamily();
        void _setFontFamily(string value);
        string _getFontWeight();
        void _setFontWeight(string value);
        /// <summary>
        /// Font style, overflow, writing mode and alignment are nullable enums, so each may be left
        /// null.
        /// </summary>
        FontStyle? _getFontStyle();
        void _setFontStyle(FontStyle? value);
        ITextDecorationOption _getTextDecoration();
        void _setTextDecoration(ITextDecorationOption value);
        TextOverflow? _getOverflow();
        void _setOverflow(TextOverflow? value);
        TextWritingMode? _getWritingMode();
        void _setWritingMode(TextWritingMode? value);
        HAlign? _getAlignment();
        void _setAlignment(HAlign? value);
    }
}
