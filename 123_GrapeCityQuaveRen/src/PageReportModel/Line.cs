/*
 * Holds a line report item whose height and width live in its own fields and are passed through
 * ArgumentValidator.ValidateLength against one shared range before being stored; that range runs
 * from -160in to 160in, so negative lengths fall inside it.
 */
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
    [DisplayNameKey("LineDisplayName")]
    [ToolboxItem(false)]
    public sealed class Line : ReportItem
    {

        /// <summary>
        /// Starts as ExpressionInfo.EmptyString rather than null.
        /// </summary>
        public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo AccessibleDescription { get; set; } = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.EmptyString;
        public Line()
            : base()
        {
        }

        public override Length Height
        {
            get
            {
                return _height;
            }
            set
            {
                // Width uses these same two bounds.
                ArgumentValidator.ValidateLength(value, _min, _max);
                _height = value;
            }
        }

        public override Length Width
        {
            get
            {
                return _width;
            }
            set
            {
                ArgumentValidator.ValidateLength(value, _min, _max);
                _width = value;
            }
        }

        /// <summary>
        /// Both bounds are static, so every Line instance checks against the same range.
        /// </summary>
        private static readonly Length _min = new Length("-160in");
        private static readonly Length _max = new Length("160in");
        private Length _height;
        private Length _width;
	}
}
