using GrapeCity.QuaveRen.SpreadBuilder.Compression;
using System;
using System.ComponentModel;
using System.Text;

namespace GrapeCity.SpreadBuilder.Imaging
{
    /// <summary>
    /// Class representing a line object placed on a worksheet.
    /// </summary>
    public class LineInfo
    {
        /// <summary>
        /// Horizontal position of the left edge of the line, measured in 1/1024 of a column.
        /// </summary>
        public short OffsetLeft;

        /// <summary>
        /// Vertical position of the top edge of the line, measured in 1/256 of a row.
        /// </summary>
        public short OffsetTop;

        /// <summary>
        /// Horizontal position of the right edge of the line, measured in 1/1024 of a column.
        /// </summary>
        public short OffsetRight;

        /// <summary>
        /// Vertical position of the bottom edge of the line, measured in 1/256 of a row.
        /// </summary>
        public short OffsetBottom;

        /// <summary>
        /// The direction in which this object is pointing.
        /// </summary>
        public ObjectDirection quadrantIndex;

        /// <summary>
        /// The thickness of the line in pixels.
        /// </summary>
        public int Weight;

        /// <summary>
        /// The style of the line.
        /// </summary>
        public LineStyles Style;

        /// <summary>
        /// The color of the line.
        /// </summary>
        public System.Drawing.Color Color;

        /// <summary>
        /// Automatic-line flag, copied as is from the constructor argument.
        /// </summary>
        public bool fAuto;

        /// <summary>
        /// The properties of the line.
        /// </summary>
        public SBFloatingMoveType MoveType;

        /// <summary>
        /// The style of the start arrow head.
        /// </summary>
        public LineArrowHeadStyles StartAHStyle;

        /// <summary>
        /// The width of the start arrow head.
        /// </summary>
        public LineArrowHeadWidths StartAHWidth;

        /// <summary>
        /// The length of the start arrow head.
        /// </summary>
        public LineArrowHeadLengths StartAHLength;

        /// <summary>
        /// The style of the end arrow head.
        /// </summary>
        public LineArrowHeadStyles EndAHStyle;

        /// <summary>
        /// The width of the end arrow head.
        /// </summary>
        public LineArrowHeadWidths EndAHWidth;

        /// <summary>
        /// The length of the end arrow head.
        /// </summary>
        public LineArrowHeadLengths EndAHLength;

        /// <summary>
        /// Initializes a new instance of the LineInfo class.
        /// </summary>
        /// <param name="columnLeft">Zero based column index specifying the left border of the anchor rectangle that defines the position of this line.</param>
        /// <param name="dxL">Horizontal position of the left edge of the line from the left border of the column specified by columnLeft shifted inwards, measured in 1/1024 of a column.</param>
        /// <param name="rowTop">Zero based row index specifying the top border of the anchor rectangle that defines the position of this line.</param>
        /// <param name="dyT">Vertical position of the left edge of the line from the top border of the row specified by rowTop shifted inwards, measured in 1/256 of a row.</param>
        /// <param name="columnRight">Zero based column index specifying the right border of the anchor rectangle that defines the position of this line.</param>
        /// <param name="dxR">Horizontal position of the right edge of the line from the left border of the column specified by columnRight shifted inwards, measured in 1/1024 of a column.</param>
        /// <param name="rowBottom">Zero based row index specifying the bottom border of the anchor rectangle that defines the position of this line.</param>
        /// <param name="dyB">Vertical position of the right edge of the line from the top border of the row specified by rowBottom shifted inwards, measured in 1/256 of a row.</param>
		/// <param name="iQu">A value specifying the direction in which this object is pointing.</param>
        /// <param name="weight">The thickness of the line in pixels.</param>
        /// <param name="style">The style of the line.</param>
        /// <param name="netColor">The color of the line.</param>
        /// <param name="MoveType">The properties of the line.</param>
        /// <param name="StartAHStyle">The style of the start arrow head.</param>
        /// <param name="StartAHWidth">The width of the start arrow head.</param>
        /// <param name="StartAHLength">The length of the start arrow head.</param>
        /// <param name="EndAHStyle">The style of the end arrow head.</param>
        /// <param name="EndAHWidth">The width of the end arrow head.</param>
        /// <param name="EndAHLength">The length of the end arrow head.</param>
        public LineInfo(int columnLeft, short dxL, int rowTop, short dyT,
            int columnRight, short dxR, int rowBottom, short dyB,
            ObjectDirection iQu, int weight, LineStyles style, System.Drawing.Color netColor, bool fAuto, SBFloatingMoveType MoveType,
            LineArrowHeadStyles StartAHStyle, LineArrowHeadWidths StartAHWidth, LineArrowHeadLengths StartAHLength,
            LineArrowHeadStyles EndAHStyle, LineArrowHeadWidths EndAHWidth, LineArrowHeadLengths EndAHLength)
        {
            // Row and column values are assigned through their properties so that each one is
            // checked by EnsurePostive. The offsets are stored unchecked.
            this.ColumnLeft = columnLeft;
            this.OffsetLeft = dxL;
            this.RowTop = rowTop;
            this.OffsetTop = dyT;
            this.ColumnRight = columnRight;
            this.OffsetRight = dxR;
            this.RowBottom = rowBottom;
            this.OffsetBottom = dyB;
            this.quadrantIndex = iQu;
            this.Weight = weight;
            this.Style = style;
            this.Color = netColor;
            this.fAuto = fAuto;
            this.MoveType = MoveType;
            this.StartAHStyle = StartAHStyle;
            this.StartAHWidth = StartAHWidth;
            this.StartAHLength = StartAHLength;
            this.EndAHStyle = EndAHStyle;
            this.EndAHWidth = EndAHWidth;
            this.EndAHLength = EndAHLength;
        }

        /// <summary>
        /// The short-typed overload widens every index to int and passes it to the main
        /// constructor.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [Obsolete("This constructor has been deprecated.")]
        public LineInfo(short colL, short dxL, short rwT, short dyT,
            short colR, short dxR, short rwB, short dyB,
            ObjectDirection iQu, int weight, LineStyles style, System.Drawing.Color netColor, bool fAuto, SBFloatingMoveType MoveType,
            LineArrowHeadStyles StartAHStyle, LineArrowHeadWidths StartAHWidth, LineArrowHeadLengths StartAHLength,
            LineArrowHeadStyles EndAHStyle, LineArrowHeadWidths EndAHWidth, LineArrowHeadLengths EndAHLength)
            : this((int)colL, dxL, (int)rwT, dyT,
                   (int)colR,dxR, (int)rwB, dyB,
            iQu, weight, style, netColor, fAuto, MoveType,
            StartAHStyle, StartAHWidth, StartAHLength,
            EndAHStyle, EndAHWidth, EndAHLength)
        {
        }
        /// <summary>
        /// Initializes a new instance of the LineInfo class.
        /// </summary>
        public LineInfo()
        {
        }
        /// <summary>
        /// The left column is stored as an int. The short-typed colL property exists alongside
        /// ColumnLeft.
        /// </summary>
        int _columnLeft;
        /// <summary>
        /// Zero based column index specifying the left border of the anchor rectangle that defines the position of this line.
        /// </summary>
        public int ColumnLeft
        {
            // This getter casts to short, unlike RowTop, ColumnRight and RowBottom, so column
            // indexes above 32767 come back wrapped.
            get { return (short)this._columnLeft; }
            set { ArgumentValidator.EnsurePostive(value, GrapeCity.QuaveRen.SpreadBuilder.Compression.ResourceStrings.GetString(6958)); this._columnLeft = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [Obsolete("This property has been deprecated. Please use ColumnLeft property instead.")]
        public short colL
        {
            // Casts the value to short, so indexes above 32767 wrap.
            get { return (short)this._columnLeft; }
            set { this.ColumnLeft = value; }
        }
        int _rowTop;
        /// <summary>
        /// Zero based row index specifying the top border of the anchor rectangle that defines the position of this line.
        /// </summary>
        public int RowTop
        {
            get { return this._rowTop; }
            set { ArgumentValidator.EnsurePostive(value, GrapeCity.QuaveRen.SpreadBuilder.Compression.ResourceStrings.GetString(6965)); this._rowTop = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [Obsolete("This property has been deprecated. Please use RowTop property instead.")]
        public short LegacyRowTop
        {
            // Casts the value to short, so rows above 32767 come back negative.
            get { return (short)this._rowTop; }
            set { this.RowTop = value; }
        }
        int _columnRight;
        /// <summary>
        /// Zero based column index specifying the right border of the anchor rectangle that defines the position of this line.
        /// </summary>
        public int ColumnRight
        {
            get { return this._columnRight; }
            set { ArgumentValidator.EnsurePostive(value, GrapeCity.QuaveRen.SpreadBuilder.Compression.ResourceStrings.GetString(6918)); this._columnRight = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [Obsolete("This property has been deprecated. Please use ColumnRight property instead.")]
        public short colR
        {
            // Casts the value to short, so indexes above 32767 wrap.
            get { return (short)this._columnRight; }
            set { this.ColumnRight = value; }
        }
        int _rowBottom;
        /// <summary>
        /// Zero based row index specifying the bottom border of the anchor rectangle that defines the position of this line.
        /// </summary>
        public int RowBottom
        {
            get { return this._rowBottom; }
            set { ArgumentValidator.EnsurePostive(value, GrapeCity.QuaveRen.SpreadBuilder.Compression.ResourceStrings.GetString(6930)); this._rowBottom = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [Obsolete("This property has been deprecated. Please use ColumnRight property instead.")]
        public short LegacyRowBottom
        {
            // Casts the value to short, so rows above 32767 come back negative.
            get { return (short)this._rowBottom; }
            set { this.RowBottom = value; }
        }       
    }
}
