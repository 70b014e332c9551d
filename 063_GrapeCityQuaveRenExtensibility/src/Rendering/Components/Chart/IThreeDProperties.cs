using System.Diagnostics.CodeAnalysis;
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart
{
    /// <summary>
    /// Represents a 3D properties.
    /// </summary>
    public interface IThreeDProperties
    {
        /// <summary>
        /// True if 3D is enabled in the chart.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "bool")]
        bool Enabled { get; }
        /// <summary>
        /// Projection mode visible in the chart.
        /// </summary>
        ThreeDPropertiesProjectionMode ProjectionMode { get; }
        /// <summary>
        /// Rotation.
        /// </summary>
        int? Rotation { get; }
        /// <summary>
        /// Inclination chart plot area.
        /// </summary>
        int? Inclination { get; }
        /// <summary>
        /// Perspective of chart .
        /// </summary>
        int? Perspective { get; }
        /// <summary>
        /// Gets shading mode.
        /// </summary>
        ThreeDPropertiesShading Shading { get; }

        /// <summary>
        /// Wall thickness.
        /// </summary>
        int? WallThickness { get; }

        /// <summary>
        /// Style of chart.
        /// </summary>
        ThreeDPropertiesDrawingStyle DrawingStyle { get; }

        /// <summary>
        /// Clustered chart.
        /// </summary>
        bool Clustered { get; }
    }
}
