using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Xml.Serialization;
using Joint.Drawing;
using GrapeCity.SpreadBuilder;
using GrapeCity.SpreadBuilder.Drawing;
using GrapeCity.QuaveRen.Export.Excel.Imaging;
using GrapeCity.QuaveRen.Export.Excel.Internal;
using GrapeCity.QuaveRen.Export.Excel.Resources;

namespace GrapeCity.SpreadBuilder.Imaging
{
    public class Biff7PictureRecord
    {
    }

    /// <summary>
    /// Specifies the fields to style an image, including its placement and how it interacts with text in the cell.
    /// </summary>
    public struct ImageInfo
    {
        /// <summary>
        /// Offsets and sizes are kept in pixels, as the property summaries state.
        /// </summary>
        int _top;
        int _left;
        int _lineWidth;
        int _displayWidth;
        int _displayHeight;
        float _cropFromTop;
        /// <summary>
        /// The last three crop fields are internal rather than private, so code in the same
        /// assembly can change them without going through the properties.
        /// </summary>
        internal float _cropFromLeft;
        internal float _cropFromRight;
        internal float _cropFromBottom;
        bool fMove;
        bool fAutoSize;
        /// <summary>
        /// Line style and weight are stored as bytes and cast back to their enums, so any enum
        /// value outside the 0 to 255 range is truncated when stored.
        /// </summary>
        byte lns;
        byte lnw;
        bool fAutoFill;
        ObjectDirection iqu;
        bool fls;

        /// <summary>
        /// Specifies the distance, in pixels, between the top edge of the cell containing the image
        /// and the top edge of the image.
        /// </summary>
        internal int Top
        {
            get { return _top; }
            set { this._top = value; }
        }

        /// <summary>
        /// Specifies the distance, in pixels, between the left edge of the cell containing the
        /// image and the left edge of the image.
        /// </summary>
        internal int Left
        {
            get { return _left; }
            set { this._left = value; }
        }

        /// <summary>
        /// width of the image line, represented in pixels
        /// </summary>
        internal int LineWidth
        {
            get { return _lineWidth; }
            set { this._lineWidth = value; }
        }

        /// <summary>
        /// Width of the image display, represented in pixels
        /// </summary>
        internal int DisplayWidth
        {
            get { return _displayWidth; }
            set { this._displayWidth = value; }
        }

        /// <summary>
        /// Height of the image display, represented in pixels
        /// </summary>
        internal int DisplayHeight
        {
            get { return _displayHeight; }
            set { this._displayHeight = value; }
        }

        /// <summary>
        /// Specifies the distance, in pixels, between the top edge of the cropping area and the top
        /// edge of the image.
        /// </summary>
        internal float CropFromTop
        {
            get { return _cropFromTop; }
            set { _cropFromTop = value; }
        }

        /// <summary>
        /// Specifies the distance, in pixels, between the left edge of the cropping area and the
        /// left edge of the image.
        /// </summary>
        internal float CropFromLeft
        {
            get { return _cropFromLeft; }
            set { _cropFromLeft = value; }
        }

        /// <summary>
        /// Specifies the distance, in pixels, between the right edge of the cropping area and the
        /// right edge of the image.
        /// </summary>
        internal float CropFromRight
        {
            get { return _cropFromRight; }
            set { _cropFromRight = value; }
        }

        /// <summary>
        /// Specifies the distance, in pixels, between the bottom edge of the cropping area and the
        /// bottom edge of the image.
        /// </summary>
        internal float CropFromBottom
        {
            get { return _cropFromBottom; }
            set { _cropFromBottom = value; }
        }

        /// <summary>
        /// Specifies whether the image translates with the underlying cells.
        /// </summary>
        public bool MoveWithCells
        {
            get { return fMove; }
            set { fMove = value; }
        }

        /// <summary>
        /// Specifies whether to automatically size the image to fit the containing cell.
        /// </summary>
        public bool AutoSize
        {
            get { return fAutoSize; }
            set { fAutoSize = value; }
        }

        /// <summary>
        /// Specifies the image line style.
        /// </summary>
        public ImageLineStyle LineStyle
        {
            // A byte that matches no defined member still casts back without error and reads as an
            // undefined enum value.
            get { return (ImageLineStyle)lns; }
            set { lns = (byte)value; }
        }

        /// <summary>
        /// Specifies the weight of the image line.
        /// Weight enumeration values can be combined with LineStyle values.
        /// </summary>
        public ImageLineWeight LineWeight
        {
            // The weight is stored separately from the style, so setting one leaves the other
            // unchanged even if callers combine the two.
            get { return (ImageLineWeight)lnw; }
            set { lnw = (byte)value; }
        }

        /// <summary>
        /// Specifies whether to automatically size the image to fit the size of the frame in which
        /// it is displayed.
        /// </summary>
        public bool AutoFill
        {
            get { return fAutoFill; }
            set { fAutoFill = value; }
        }

        /// <summary>
        /// Specifies which quadrant in the containing cell holds the image.
        /// </summary>
        public ObjectDirection QuadrantIndex
        {
            get { return iqu; }
            set { iqu = value; }
        }

        /// <summary>
        /// Specifies the fill pattern of image container (frame).
        /// Corresponds to the "Apply the same fill as in the graphic editor" option if "Show borders and fills" for a frame is checked.
        /// Takes effect in the following case: xl.Style.SpecialPicture.FillVol &gt; 0 or xl.Style.SpecialPicture.FillBaseClr.Color != System.Drawing.Color.Empty.
        /// </summary>
        public bool FillPattern
        {
            get { return fls; }
            set { fls = value; }
        }
    }

    /// <summary>
    /// Line info, whenn it added to Spread, Spread will draw line at specific range, and range can config. 
    /// </summary>
    public class LineInfo
    {
        /// <summary>
        /// Cell indexes are held as ints. The deprecated short accessors below narrow them, so
        /// values above short.MaxValue wrap when read through those accessors.
        /// </summary>
        int _columnLeft;
        int _rowTop;
        int _columnRight;
        int _rowBottom;

        /// <summary>
        /// Distance to right side of left column
        /// </summary>
        public short dxL;
        /// <summary>
        /// Distance to bottom side of top row
        /// </summary>
        public short dyT;

        /// <summary>
        /// Distance to right side of right column
        /// </summary>
        public short dxR;
        /// <summary>
        /// Distance to bottom side of bottom row
        /// </summary>
        public short dyB;

        /// <summary>
        /// Object Position, For form Spread, only can be OutSideFloating
        /// </summary>
        public ObjectDirection iQu;

        /// <summary>
        /// Line width
        /// </summary>
        public int Weight;
        /// <summary>
        /// Line style
        /// </summary>
        public LineStyles Style;
        /// <summary>
        /// Color of line
        /// </summary>
        public System.Drawing.Color Color;

        /// <summary>
        /// Whether float it with row or column
        /// </summary>
        public bool fAuto;

        /// <summary>
        /// position mode of image
        /// </summary>
        public SBFloatingMoveType MoveType;
        /// <summary>
        /// Arrow head style in start link point
        /// </summary>
        public LineArrowHeadStyles StartAHStyle;
        /// <summary>
        /// Arrow head width in start link point
        /// </summary>
        public LineArrowHeadWidths StartAHWidth;
        /// <summary>
        /// Arrow head length in start link point
        /// </summary>
        public LineArrowHeadLengths StartAHLength;
        /// <summary>
        /// Arrow head style in end link point
        /// </summary>
        public LineArrowHeadStyles EndAHStyle;
        /// <summary>
        /// Arrow head width in end link point
        /// </summary>
        public LineArrowHeadWidths EndAHWidth;
        /// <summary>
        /// Arrow head length in end link point
        /// </summary>
        public LineArrowHeadLengths EndAHLength;

        /// <summary>
        /// Initalize LineInfo
        /// </summary>
        /// <param name="columnLeft">The number of left spaning column</param>
        /// <param name="dxL">Distance to right side of left column, use pt as unit</param>
        /// <param name="rowTop">The number of top spaning row</param>
        /// <param name="dyT">Distance to bottom side of top row, use pt as unit</param>
        /// <param name="columnRight">The number of right spaning column</param>
        /// <param name="dxR">Distance to right side of right column, use pt as unit</param>
        /// <param name="rowBottom">The number of bottom spaning row</param>
        /// <param name="dyB">Distance to bottom side of bottom row,use pt as unit</param>
        /// <param name="iQu">Image position</param>
        /// <param name="weight">Line width</param>
        /// <param name="style">Line Style</param>
        /// <param name="netColor">Line color</param>
        /// <param name="fAuto">Whether float it with row or column</param>
        /// <param name="MoveType">position mode of image</param>
        /// <param name="StartAHStyle">Arrow head style in start link point</param>
        /// <param name="StartAHWidth">Arrow head width in start link point</param>
        /// <param name="StartAHLength">Arrow head length in start link point</param>
        /// <param name="EndAHStyle">Arrow head style in end link point</param>
        /// <param name="EndAHWidth">Arrow head width in end link point</param>
        /// <param name="EndAHLength">Arrow head length in end link point</param>
        public LineInfo(int columnLeft, short dxL, int rowTop, short dyT, int columnRight, short dxR, int rowBottom, short dyB, ObjectDirection iQu, int weight, LineStyles style,
            System.Drawing.Color netColor, bool fAuto, SBFloatingMoveType MoveType, LineArrowHeadStyles StartAHStyle, LineArrowHeadWidths StartAHWidth,
            LineArrowHeadLengths StartAHLength, LineArrowHeadStyles EndAHStyle, LineArrowHeadWidths EndAHWidth, LineArrowHeadLengths EndAHLength
        )
        {
            // Assigning through the properties applies the positivity guard to all four cell
            // indexes, so an invalid index throws during construction.
            this.ColumnLeft = columnLeft;
            this.dxL = dxL;
            this.RowTop = rowTop;
            this.dyT = dyT;
            this.ColumnRight = columnRight;
            this.dxR = dxR;
            this.RowBottom = rowBottom;
            this.dyB = dyB;
            this.iQu = iQu;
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
        /// Intializes an new instance of LineInfo
        /// </summary>
        /// <param name="colL">1-based column index of left side</param>
        /// <param name="dxL">offset to the column left</param>
        /// <param name="rwT">1-based row index of top side</param>
        /// <param name="dyT">offset to the row top</param>
        /// <param name="colR">1-based col index of right side</param>
        /// <param name="dxR">offset to the column right</param>
        /// <param name="rwB">base of 1-based row index of bottom side</param>
        /// <param name="dyB">offset to the row bottom</param>
        /// <param name="iQu">ObjectDirection</param>
        /// <param name="weight">line weight</param>
        /// <param name="style">line style</param>
        /// <param name="netColor">line color</param>
        /// <param name="fAuto">Whether float it with row or column</param>
        /// <param name="MoveType">Move type</param>
        /// <param name="StartAHStyle">arrow start style</param>
        /// <param name="StartAHWidth">arrow start width</param>
        /// <param name="StartAHLength">arrow start length</param>
        /// <param name="EndAHStyle">arrow end style</param>
        /// <param name="EndAHWidth">arrow end width</param>
        /// <param name="EndAHLength">arrow end length</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [Obsolete("This constructor has been deprecated.")]
        public LineInfo(short colL, short dxL, short rwT, short dyT, short colR, short dxR, short rwB, short dyB, ObjectDirection iQu, int weight, LineStyles style,
            System.Drawing.Color netColor, bool fAuto, SBFloatingMoveType MoveType, LineArrowHeadStyles StartAHStyle, LineArrowHeadWidths StartAHWidth,
            LineArrowHeadLengths StartAHLength, LineArrowHeadStyles EndAHStyle, LineArrowHeadWidths EndAHWidth, LineArrowHeadLengths EndAHLength
        )
        :this((int)colL, dxL, (int)rwT, dyT, (int)colR, dxR, (int)rwB, dyB, iQu, weight, style, netColor, fAuto, MoveType, 
              StartAHStyle, StartAHWidth, StartAHLength, EndAHStyle, EndAHWidth, EndAHLength)
        {
        }

        /// <summary>
        /// Leaves every index at zero; the guard only runs when a property is set, so a line built
        /// this way keeps zero indexes until they are assigned.
        /// </summary>
        public LineInfo()
        {
        }

        /// <summary>
        /// 1-based starting column of the spanning cells of the line 
        /// </summary>
        public int ColumnLeft
        {
            // This getter narrows to short, unlike RowTop, ColumnRight and RowBottom, so a column
            // above short.MaxValue reads back wrapped even through this int property.
            get { return (short)_columnLeft; }
            set
            {
                // Rejects the value through the shared guard before storing it, so the field never
                // holds a value the guard refused.
                Guard.EnsurePostive(value, "ColumnLeft");
                _columnLeft = value;
            }
        }
        /// <summary>
        /// 1-based starting column of the spanning cells of the line
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [Obsolete("This property has been deprecated. Please use ColumnLeft property instead.")]
        public short colL
        {
            // Narrowing accessor kept for the deprecated short API; it wraps large values rather
            // than throwing.
            get { return (short)_columnLeft; }
            // Writes go through ColumnLeft so that the deprecated setter applies the same guard.
            set { ColumnLeft = value; }
        }

        /// <summary>
        /// 1-based starting row of the spanning cells of the line
        /// </summary>
        public int RowTop
        {
            get { return _rowTop; }
            set
            {
                Guard.EnsurePostive(value, "RowTop");
                _rowTop = value;
            }
        }
        /// <summary>
        /// 1-based starting row of the spanning cells of the line
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [Obsolete("This property has been deprecated. Please use RowTop property instead.")]
        public short rwT
        {
            get { return (short)_rowTop; }
            // Routes through RowTop so the guard is applied here too.
            set { RowTop = value; }
        }

        /// <summary>
        /// 1-based column index of the ending cell in spanning cells
        /// </summary>
        public int ColumnRight
        {
            get { return _columnRight; }
            set
            {
                Guard.EnsurePostive(value, "ColumnRight");
                _columnRight = value;
            }
        }
        /// <summary>
        /// 1-based column index of the ending cell in spanning cells
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [Obsolete("This property has been deprecated. Please use ColumnRight property instead.")]
        public short colR
        {
            get { return (short)_columnRight; }
            // Routes through ColumnRight so the guard is applied here too.
            set { ColumnRight = value; }
        }

        /// <summary>
        /// 1-based row index of the ending cell in spanning cells
        /// </summary>
        public int RowBottom
        {
            get { return _rowBottom; }
            set
            {
                Guard.EnsurePostive(value, "RowBottom");
                _rowBottom = value;
            }
        }
        /// <summary>
        /// 1-based row index of the ending cell in spanning cells
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [Obsolete("This property has been deprecated. Please use ColumnRight property instead.")]
        public short rwB
        {
            // Narrowing accessor for the deprecated short API; row indexes above short.MaxValue
            // wrap when read here.
            get { return (short)_rowBottom; }
            // Routes through RowBottom so the guard is applied here too.
            set { RowBottom = value; }
        }
    }
}
