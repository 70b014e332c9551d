namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart
{
    /// <summary>
    /// Represents a chart title.
    /// </summary>
    public interface ITitle
    {
        /// <summary>
        /// Text of the title.
        /// </summary>
        string Caption { get; }

        /// <summary>
        /// Style of the title.
        /// </summary>
        IStyle Style { get; }

        /// <summary>
        /// Position of title.
        /// </summary>
        TitlePosition Position { get; }

        /// <summary>
        /// True if title is vertical.
        /// </summary>
        bool Vertical { get; }
    }

    /// <summary>
    /// Represents the title of a chart axis.
    /// </summary>
    public interface IAxisTitle : ITitle
    {
        /// <summary>
        /// Text orientation of the title.
        /// </summary>
        AxisTextOrientation TextOrientation { get; }
    }
}
