namespace GrapeCity.QuaveRen.PageReportModel
{
    using GrapeCity.Enterprise.Data.DataEngine.Expressions;
    using GrapeCity.QuaveRen.Core.Rdl.Serialization;

    /// <summary>
    /// Defines common characteristics for shape report items.
    /// </summary>
    public abstract class ShapeBase : ReportItem
    {
        /// <summary>
        /// The initial value is parsed once per instance and is not passed through the enum
        /// validation in the setter.
        /// </summary>
        private ExpressionInfo _shapeStyle = ExpressionInfo.Parse("Rectangle");

        /// <summary>
        /// Initializes a new instance of the <see cref="ShapeBase"/> class.
        /// </summary>
        protected ShapeBase() : base()
        {
            // Every shape starts with its own RoundingRadius object, so the property is not null
            // after construction, though the setter can still assign null.
            RoundingRadius = new RoundingRadius();
        }

        /// <summary>
        /// Gets ot sets the instance of <see cref="RoundingRadius"/>.
        /// </summary>
        public RoundingRadius RoundingRadius { get; set; }

        /// <summary>
        /// Gets or sets the shape style.
        /// </summary>
        /// <remarks>
        /// Default is Rectangle.
        /// </remarks>
        public ExpressionInfo ShapeStyle
        {
            get
            {
                return _shapeStyle;
            }

            set
            {
                // Validation runs before the assignment, so a rejected value leaves the previous
                // style in place.
                Validator2.ValidateEnum(value, typeof(ShapeStyle));
                _shapeStyle = value;
            }
        }
    }
}
