/*
 * Maps data fields to plot channels: values, category, details, color, size, shape, background
 * color, lightness, text, tooltip and layout.
 */
namespace GrapeCity.DataVisualization.Options
{
    using System.Collections.Generic;

    public interface IPlotEncodingsOption 
        : IOption
    {
        /// <summary>
        /// Values, details, text and tooltip are lists, so each can take several fields; the other
        /// channels take one option each.
        /// </summary>
        List<IValueEncodingOption> values { get; set; }
        ICategoryEncodingOption category { get; set; }
        List<IDetailEncodingOption> details { get; set; }

        IColorEncodingOption color { get; set; }
        ISizeEncodingOption size { get; set; }
        IShapeEncodingOption shape { get; set; }
        IBackgroundColorEncodingOption backgroundColor { get; set; }
        ILightnessEncodingOption lightness { get; set; }

        List<IContentEncodingOption> text { get; set; }

        List<IContentEncodingOption> tooltip { get; set; }

        ILayoutEncodingOption layout { get; set; }
    }
}
