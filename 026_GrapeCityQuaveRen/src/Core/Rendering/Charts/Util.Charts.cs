// Chart device and chart style contracts, moved unchanged out of Util.cs: they name
// SeriesPointStyle, Size3D, Backdrop2, StrokeStyle and ChartPartArea (026 chart engine files).
// BorderRendererBase moved on to BorderRendererBase.cs (built with the formatted-text boxes).
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components;
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    /// <summary>
    /// Supplies per-point styles.
    /// </summary>
    internal interface ChartRendererBase
    {
        /// <summary>
        /// Style of point i.
        /// </summary>
        SeriesPointStyle GetPointStyle(int i);
    }
    /// <summary>
    /// A 3D projection device. Coordinates go from the input region through rotation and
    /// perspective to the output region.
    /// </summary>
    internal interface DeviceBase
    {
        /// <summary>
        /// The 3D input extent.
        /// </summary>
        Size3D InputRegion { get; set; }
        /// <summary>
        /// The output rectangle on the device.
        /// </summary>
        System.Drawing.Rectangle OutputRegion { get; set; }
        /// <summary>
        /// Rotation about the X axis.
        /// </summary>
        float RotationAngleX { get; set; }
        /// <summary>
        /// Rotation about the Y axis.
        /// </summary>
        float RotationAngleY { get; set; }
        /// <summary>
        /// Offset in X.
        /// </summary>
        float DX { get; set; }
        /// <summary>
        /// Offset in Y.
        /// </summary>
        float DY { get; set; }
        /// <summary>
        /// Strength of the perspective.
        /// </summary>
        float PerspectiveRatio { get; set; }
        /// <summary>
        /// The projection kind.
        /// </summary>
        GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.ProjectionType Projection { get; set; }
        /// <summary>
        /// Gets or sets the internal transformation state.
        /// </summary>
        System.Object CurrentState { get; set; }
        /// <summary>
        /// Sets the plane for 3D conversion.
        /// </summary>
        /// <param name="origin">An origin point of the plane.</param>
        /// <param name="ortX">A vector that gives direction of axis OX in the plane. Must be of length 1.</param>
        /// <param name="ortY">A vector that gives direction of axis OY in the plane. Must be of length 1.</param>
        bool SetPlane(GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d origin, GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d ortX, GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d ortY);

        /// <summary>
        /// Gets the current observer point converted to the equivalent plane origin.
        /// </summary>
        GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d GetObserverPoint();

        /// <summary>
        /// Checks if a vector is oriented to the observer point (For normals for planes).
        /// </summary>
        /// <param name="planeNormal">The vector.</param>
        bool IsVectorOrientedToObserver(GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d planeNormal);

        /// <summary>
        /// Checks if a vector is oriented to the observer point (For normals for planes).
        /// </summary>
        /// <param name="origin">A vector origin point.</param>
        /// <param name="planeNormal">The vector.</param>
        bool IsVectorOrientedToObserver(GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d origin, GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d planeNormal);

        /// <summary>
        /// Check if a plane is oriented towards the observer point, given 3 points.
        /// </summary>
        /// <param name="o">Plane origin.</param>
        /// <param name="v1">Plane X axis.</param>
        /// <param name="v2">Plane Y axis.</param>
        bool IsPlaneOrientedToObserver(GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d o, GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d v1, GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d v2);
        /// <summary>
        /// Transform series of 2D points from the 2D canvas to the actual points data coordinates by the inverse projection matrix.
        /// Only one matrix is used each time.
        /// </summary>
        System.Drawing.PointF[] TransformPoints(System.Drawing.PointF[] points);
    }
    /// <summary>
    /// Measurement context for chart parts.
    /// </summary>
    internal interface MeasurementContext
    {
        /// <summary>
        /// Twips per pixel on the X axis. It can differ from Y on devices whose pixels are not
        /// square.
        /// </summary>
        float TwipsPerPixelX { get; }
        /// <summary>
        /// Twips per pixel on the Y axis.
        /// </summary>
        float TwipsPerPixelY { get; }
        /// <summary>
        /// Records the measured area of a chart part.
        /// </summary>
        void AddMeasure(GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Chart.Graphics.ChartPartArea partArea);

        /// <summary>
        /// Number of chart parts of the given kind that have been recorded.
        /// </summary>
        int GetCountPartsChart(GrapeCity.QuaveRen.Rendering.Components.Chart.Items.ChartParts parts);
    }
    /// <summary>
    /// Translates styles. preserveColor keeps the original colours.
    /// </summary>
    internal interface StyleTranslator
    {
        /// <summary>
        /// Translates a backdrop.
        /// </summary>
        Backdrop2 Translate(Backdrop2 bk, bool preserveColor);
        /// <summary>
        /// Translates a stroke.
        /// </summary>
        StrokeStyle Translate(StrokeStyle li, bool preserveColor);
        /// <summary>
        /// Translates a text style.
        /// </summary>
        TextStyle2 Translate(TextStyle2 ts, bool preserveColor);

        /// <summary>
        /// Clears the translation map.
        /// </summary>
        void ResetMap();
    }
}
