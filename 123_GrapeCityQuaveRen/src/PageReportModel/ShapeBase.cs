namespace GrapeCity.QuaveRen.PageReportModel
{
    using GrapeCity.Enterprise.Data.Expressions;
    using GrapeCity.QuaveRen.Core.Rdl;
    using GrapeCity.QuaveRen.Rdl.Validation;

    /// <summary>
    /// Provides the base fubctionality to build concrete shape classes.
    /// </summary>
    public abstract class ShapeBase : ReportItem
    {
        /// <summary>
        /// The initial style is the expression "Rectangle"; the setter checks later values against
        /// the ShapeStyle enum.
        /// </summary>
        private ExpressionInfo _shapeStyle = ExpressionInfo.Parse("Rectangle");
        /// <summary>
        /// Initializes a new instance of the <see cref="ShapeBase"/> class.
        /// </summary>
        protected ShapeBase()
        {
            // Created here so RoundingRadius is non-null on new shapes, though the setter still
            // accepts null.
            this.RoundingRadius = new RoundingRadius();
        }

        /// <summary>
        /// Gets or sets the radius of the rounded corner when drawing a rounded rectangle.
        /// </summary>
        public RoundingRadius RoundingRadius { get; set; }

        /// <summary>
        /// Gets or sets the shape of the object.
        /// </summary>
        public ExpressionInfo ShapeStyle
        {
            get
            {
                return _shapeStyle;
            }
            set
            {
                // Checks the expression against ShapeStyle before storing it; a value that fails
                // the check leaves the previous style in place.
                GrapeCity.QuaveRen.Core.Rdl.Serialization.ArgumentValidator.ValidateEnum(value, typeof(GrapeCity.QuaveRen.Extensibility.Rendering.Components.ShapeStyle));
                _shapeStyle = value;
            }
        }
    }
}
