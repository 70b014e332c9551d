#region using

using System.Drawing.Drawing2D;
using GrapeCity.Spreadsheet.API;
using GrapeCity.Spreadsheet.Drawing;
using ArrowheadStyle = GrapeCity.Drawing.ArrowheadStyle;
using ArrowheadWidth = GrapeCity.Drawing.ArrowheadWidth;

#endregion

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Specifies properties of an object on a chart.
    /// </summary>
    public interface IChartFormat
    {
        /// <summary>
        /// Gets or sets the auto shapes type.
        /// </summary>
        AutoShapeType AutoShapeType { get; set; }

        /// <summary>
        /// 仅在<see cref="AutoShapeType"/>为<see cref="GrapeCity.Spreadsheet.Drawing.AutoShapeType.RoundedRectangle"/>时可用。
        /// 获取调整值的数组。所有值必须在 0..1 范围内(取决于形状类型)。
        /// 设置时设置所有调整值。长度不正确的数组将导致异常。
        /// </summary>
        IArray<double> Adjustments { get; }

        /// <summary>
        /// Gets the fill format.
        /// </summary>
        IFillFormat Fill { get; }

        /// <summary>
        /// Gets the glow format.
        /// </summary>
        IGlowFormat Glow { get; }

        /// <summary>
        /// Gets the line format.
        /// </summary>
        ILineFormat Line { get; }

        /// <summary>
        /// Gets the picture format.
        /// </summary>
        IPictureFormat PictureFormat { get; }

        /// <summary>
        /// Gets the shadow format.
        /// </summary>
        IShadowFormat Shadow { get; }

        /// <summary>
        /// Gets the soft edge format.
        /// </summary>
        ISoftEdgeFormat SoftEdge { get; }

        /// <summary>
        /// Gets the text frame.
        /// </summary>
        ITextFrame TextFrame { get; }

        /// <summary>
        /// Gets the three dFormat.
        /// </summary>
        IThreeDFormat ThreeD { get; }
    }
}
