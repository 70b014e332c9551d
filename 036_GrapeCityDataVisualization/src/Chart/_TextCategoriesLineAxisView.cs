/*
 * Configures the line axis view used for text categories. It shows no major ticks and no axis
 * line, and it reserves no size for the unit label. Its title comes straight from the axis option,
 * the title view is a _TextAxisTitleView, and each grid line is built as a
 * _VerticalLineGridLineView between the given start and end points.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The view of the TextCategoriesAxis.
    /// </summary>
    public class _TextCategoriesLineAxisView : _BaseLineAxisView<ITextCategoriesCoordinateSystemView>
    {
        /// <summary>
        /// Creates a TextCategoriesLineAxisView object.
        /// </summary>
        /// <param name="coordinateSystemView">The view of the coordinate system.</param>
        /// <param name="axisDefinition">The definition of the axis.</param>
        public _TextCategoriesLineAxisView(ITextCategoriesCoordinateSystemView coordinateSystemView, IAxisDefinition axisDefinition)
            : base(coordinateSystemView, axisDefinition)
        {
        }

        /// <summary>
        /// Major tick marks are always turned off for this axis.
        /// </summary>
        protected override TickMark _majorTicks()
        {
            return TickMark.none;
        }

        /// <summary>
        /// Returning false draws no axis line.
        /// </summary>
        protected override bool _axisLine()
        {
            return false;
        }

        /// <summary>
        /// Returns the option's title, or null when no title is set.
        /// </summary>
        public override string _title()
        {
            IAxisOption option = _definition._option;
            if (option.title != null)
            {
                return option.title;
            }

            return null;
        }

        protected override IAxisTitleView _createTitleView()
        {
            return new _TextAxisTitleView(this);
        }

        /// <summary>
        /// A zero size means layout sets no space aside for a unit label.
        /// </summary>
        protected override ISize _measureUnitLabel(IRender render,
                                                   ISize suggestedSize)
        {
            return new _Size(0, 0);
        }

        /// <summary>
        /// Every grid line, major or minor, is the same vertical-line kind. The isMajor flag is
        /// passed on to it.
        /// </summary>
        protected override IGridLineView _createGridLineView(double tick,
            bool isMajor, IPoint startPoint, IPoint endPoint)
        {
            return new _VerticalLineGridLineView(this, tick, isMajor,
                                                 startPoint, endPoint);
        }
    }
}
