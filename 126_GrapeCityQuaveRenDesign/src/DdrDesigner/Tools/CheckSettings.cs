using System.Drawing;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// Class container for Check properties
    /// </summary>
    internal class CheckSettings
    {
        /// <summary>
        /// CheckAlignment
        /// </summary>
        public PageReportModel.CheckAlignment CheckAlignment { get; set; }
        /// <summary>
        /// Color
        /// </summary>
        public Color Color { get; set; }
        /// <summary>
        /// IsChecked
        /// </summary>
        public bool IsChecked { get; set; }
        /// <summary>
        /// Width of the left border
        /// </summary>
        public int LeftWidthBorder { get; set; }
        /// <summary>
        /// Width of the Right border
        /// </summary>
        public int RightWidthBorder { get; set; }
        /// <summary>
        /// Width of the Top border
        /// </summary>
        public int TopWidthBorder { get; set; }
        /// <summary>
        /// Width of the Bottom border
        /// </summary>
        public int BottomWidthBorder { get; set; }

        /// <summary>
        /// Size of the check in twips
        /// </summary>
        public int? CheckSizeTwips { get; set; }

        /// <summary>
        /// NeedBorder
        /// </summary>
        public bool NeedBorder { get; set; }
    }
}
