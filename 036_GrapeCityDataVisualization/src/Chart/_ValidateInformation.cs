/*
 * Holds the values a label-position check reads: position info, pie center, view rectangle,
 * clockwise flag and layout options.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _ValidateInformation
    {
        public _LabelPositionInformation posInfo { get; set; }

        public IPoint pieCenter { get; set; }

        public IRectangle viewRect { get; set; }

        public bool clockwise { get; set; }

        public _LabelLayoutInfo layoutOption { get; set; }
    }

}
