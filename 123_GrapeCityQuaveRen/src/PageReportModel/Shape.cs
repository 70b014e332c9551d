namespace GrapeCity.QuaveRen.PageReportModel
{
    using System.ComponentModel;
    using GrapeCity.Enterprise.Data.Expressions;
    using GrapeCity.QuaveRen.Core.Rdl.Serialization;

    /// <summary>
    /// Represents a geometric shape.
    /// </summary>
    [DisplayNameKey(@"ShapeDisplayName")]
    [ToolboxItem(false)]
    public sealed class Shape : ShapeBase
    {
        /// <summary>
        /// Gets or sets the description of the report item.
        /// </summary>
        public ExpressionInfo AccessibleDescription { get; set; } = ExpressionInfo.EmptyString;

        /// <summary>
        /// Initializes a new instance of the <see cref="Shape"/> class.
        /// </summary>
        public Shape()
        {
            // New shapes start with a solid border by default; ShapeBase alone does not set one.
            this.Style.BorderStyle.Default = ExpressionInfo.FromString("Solid");
        }
    }
}
