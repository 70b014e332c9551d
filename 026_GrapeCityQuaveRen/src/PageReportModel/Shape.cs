namespace GrapeCity.QuaveRen.PageReportModel
{
    using System.ComponentModel;
    using GrapeCity.Enterprise.Data.DataEngine.Expressions;
    using GrapeCity.QuaveRen.Core.Rdl.Serialization;

    /// <summary>
    /// Defines a shape report item.
    /// </summary>
    [ToolboxItem(false)]
    [ResourceDisplayName("ShapeDisplayName")]
    public sealed class Shape : ShapeBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Shape"/> class.
        /// </summary>
        public Shape() : base()
        {
            // A Shape's border is solid by default, while other shape items keep the base default.
            Style.BorderStyle.Default = ExpressionInfo.FromString("Solid");
        }
    }
}
