using GrapeCity.QuaveRen.Extensibility.Definition.Components;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
    /// <summary>
    /// Borders of a layout area.
    /// </summary>
    public interface IBorders
    {
        /// <summary>
        /// Width of left border.
        /// </summary>
        Length LeftBorderWidth { get; }

        /// <summary>
        /// Width of top border.
        /// </summary>
        Length TopBorderWidth { get; }

        /// <summary>
        /// Width of right border.
        /// </summary>
        Length RightBorderWidth { get; }

        /// <summary>
        /// Width of bottom border.
        /// </summary>
        Length BottomBorderWidth { get; }

        /// <summary>
        /// Style of left border.
        /// </summary>
        string LeftBorderStyle { get; }

        /// <summary>
        /// Style of top border.
        /// </summary>
        string TopBorderStyle { get; }

        /// <summary>
        /// Style of right border.
        /// </summary>
        string RightBorderStyle { get; }

        /// <summary>
        /// Style of bottom border.
        /// </summary>
        string BottomBorderStyle { get; }

        /// <summary>
        /// Color of left border.
        /// </summary>
        string LeftBorderColor { get; }

        /// <summary>
        /// Color of top border.
        /// </summary>
        string TopBorderColor { get; }

        /// <summary>
        /// Color of right border.
        /// </summary>
        string RightBorderColor { get; }

        /// <summary>
        /// Color of bottom border.
        /// </summary>
        string BottomBorderColor { get; }
    }
}
