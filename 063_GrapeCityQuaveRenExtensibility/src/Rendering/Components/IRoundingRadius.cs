using GrapeCity.QuaveRen.Extensibility.Definition.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Represents the elements of RoundingRadius for rendering.
    /// </summary>
    public interface IRoundingRadius
    {
        /// <summary>
        /// Default.
        /// </summary>
        Length Default { get; }

        /// <summary>
        /// TopLeft.
        /// </summary>
        Length TopLeft { get; }

        /// <summary>
        /// TopRight.
        /// </summary>
        Length TopRight { get; }

        /// <summary>
        /// BottomLeft
        /// </summary>
        Length BottomLeft { get; }

        /// <summary>
        /// BottomRight.
        /// </summary>
        Length BottomRight { get; }
    }
}
