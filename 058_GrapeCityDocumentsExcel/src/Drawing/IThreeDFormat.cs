namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// The 3-D format of a shape (implemented by ShapeThreeDFormat): the members the chart code uses.
    /// </summary>
    public interface IThreeDFormat
    {
        /// <summary>Field of view, in degrees (the chart's 3-D view reads it).</summary>
        int Perspective { get; set; }

        double RotationX { get; set; }

        double RotationY { get; set; }
    }
}
