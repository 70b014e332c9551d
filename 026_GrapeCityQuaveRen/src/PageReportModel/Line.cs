using System.ComponentModel;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Class to define lines in report layouts.
    /// </summary>
    [ToolboxItem(false)]
    [ResourceDisplayName("LineDisplayName")]
    public sealed class Line : ReportItem
    {
        /// <summary>
        /// Both limits are 160 inches in size, in either direction. A line's width and height can
        /// be negative, because a line may run in any direction from its start point.
        /// </summary>
        private static readonly Length _min = new Length("-160in");
        private static readonly Length _max = new Length("160in");
        private Length _height;
        private Length _width;

        /// <summary>
        /// Initializes a new instance of the Line class.
        /// </summary>
        public Line()
        {

        }

        #region Public properties

        /// <summary>
        /// Gets or sets the height of the line.
        /// </summary>
        public override Length Height
        {
            get
            {
                return _height;
            }
            set
            {
                // The check runs before the value is stored, so a rejected value leaves the old
                // size in place.
                Validator2.ValidateLength(value, _min, _max);
                _height = value;
            }
        }

        /// <summary>
        /// Gets or sets the width of the line.
        /// </summary>
        public override Length Width
        {
            get
            {
                return _width;
            }
            set
            {
                Validator2.ValidateLength(value, _min, _max);
                _width = value;
            }
        }
        #endregion
    }
}
