using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Base class for shape and signature report items 
    /// </summary>
    public abstract class ShapeBase : ReportItem
    {
        /// <summary>
        /// Every shape starts as a rectangle; the setter accepts only ShapeStyle enum values.
        /// </summary>
        private ExpressionInfo _shapeStyle = ExpressionInfo.Parse("Rectangle");

        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        protected ShapeBase()
        {
            // Created here so RoundingRadius is not null on a new shape; the auto-property setter
            // still allows null to be assigned later.
            RoundingRadius = new RoundingRadius();
        }

        /// <summary>
        /// Defines the rounding radius for corners in a rectangle.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The values can be defined individually for each corner or jointly for all
        /// corners by defining the Default value. If the individual value is not defined, the
        /// Default value is used; if the Default value is not defined, the rounding radius is 0.
        /// </para>
        /// </remarks>
        public RoundingRadius RoundingRadius
        {
            get;
            set;
        }

        /// <summary>
        /// Indicates the shape of a shape item.
        /// </summary>
        public ExpressionInfo ShapeStyle
        {
            get { return _shapeStyle; }
            set
            {
                // Rejects expressions that do not name a ShapeStyle member before the field
                // changes.
                ValidationUtils.ValidateEnum(value, typeof(ShapeStyle));
                _shapeStyle = value;
            }
        }
    }
}
