namespace GrapeCity.DataVisualization.Options
{
  using System.Collections.Generic;

    /// <summary>
    /// annotation overlay option interface
    /// </summary>
    public interface IPathAnnotationOption
        : IAnnotationOverlayOption, IOverlayOption, IOption
    {
        /// <summary>
        /// The annotation svg path array.
        /// </summary>
        List<string> path { get; set; }

        /// <summary>
        /// The annotation fixed width.
        /// </summary>
        double width { get; set; }

        /// <summary>
        /// The annotation fixed height.
        /// </summary>
        double height { get; set; }

        /// <summary>
        /// specify the rotation angle.
        /// </summary>
        double? angle { get; set; }

        /// <summary>
        /// Specify the path fill type. Expects a type in enum: PathFillType.
        /// </summary>
        PathFillType fillType { get; set; }

        /// <summary>
        /// Specify the line caps. Expects a LineCap type.
        /// </summary>
        LineCap lineCap { get; set; }

        /// <summary>
        /// Specify the line joins.
        /// </summary>
        LineJoin lineJoin { get; set; }

        /// <summary>
        /// Specify how the corners of the annotation path are joined.
        /// </summary>
        string join { get; set; }
  }
}
