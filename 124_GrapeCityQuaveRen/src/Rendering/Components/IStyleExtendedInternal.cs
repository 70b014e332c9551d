using System.Globalization;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rendering.Components
{
    /// <summary>
    /// Defines a set of style components that can be implemented to fully support all QuaveRen styles.
    /// </summary>
    internal interface IStyleExtendedInternal : IStyleExtended, IStyle
    {
        /// <summary>
        /// Gets the active border drawing style value with the full border.
        /// </summary>
        BorderDrawingStyle DefaultBorderStyleValue { get; }
        /// <summary>
        /// Gets the active border drawing style value on the left side of a component.
        /// </summary>
        BorderDrawingStyle? LeftBorderStyleValue { get; }
        /// <summary>
        /// Gets the active border drawing style value on the upper side of a component.
        /// </summary>
        BorderDrawingStyle? TopBorderStyleValue { get; }
        /// <summary>
        /// Gets the active border drawing style value on the right side of a component.
        /// </summary>
        BorderDrawingStyle? RightBorderStyleValue { get; }
        /// <summary>
        /// Gets the active border drawing style value on the down side of a component.
        /// </summary>
        BorderDrawingStyle? BottomBorderStyleValue { get; }

        /// <summary>
        /// Gets a value indicating whether the formatting needs to be applied on component level.
        /// </summary>
        bool NeedsFormatting { get; }

        /// <summary>
        /// Gets culture info 
        /// </summary>
        CultureInfo Culture { get; }
    }
}
