using System;
using System.Drawing;
using GrapeCity.SpreadBuilder.Style;
namespace GrapeCity.SpreadBuilder.Cells
{
    /// <summary>
    /// Represents one cell (single or merged)
    /// </summary>
    public class DDCell
    {
        readonly int m_row;
        readonly int m_column;

        DDSheet m_parentSheet;

        /// <summary>
        /// Row and column are zero-based and stay fixed for the life of the object; only the parent
        /// sheet can be replaced.
        /// </summary>
        internal DDCell(DDSheet parentSheet, int row, int column)
        {
            m_parentSheet = parentSheet;
            m_row = row;
            m_column = column;
        }

        /// <summary>
        /// Gets or sets the parentSheet.
        /// </summary>
        /// <value>The parentSheet.</value>
        internal DDSheet ParentSheet
        {
            get
            {
                return m_parentSheet;
            }
            set
            {
                // The constructor does not check its sheet argument for null; only this setter
                // rejects null.
                if (value == null)
                {
                    throw new ArgumentNullException("parentSheet", Resources.LocalizedText77);
                }
                m_parentSheet = value;
            }
        }

        /// <summary>
        /// The row of this cell (zero-based).
        /// </summary>
        internal int Row
        {
            get { return m_row; }
        }

        /// <summary>
        /// The column of this cell (zero-based).
        /// </summary>
        internal int Column
        {
            get { return m_column; }
        }

        /// <summary>
        /// Gets the type of the cell.
        /// </summary>
        /// <value>The type.</value>
        public CellTypes Type
        {
            get
            {
                return ParentSheet.GetBiffCell(m_row, m_column, true).CellType;
            }
        }

        /// <summary>
        /// Assigns the cell to a floating point value.
        /// </summary>
        /// <param name="dblValue">The double value that will be written to the cell.</param>
        public void SetValue(double dblValue)
        {
            ParentSheet.BiffRows[m_row, true].BiffCells.SetCellNumber(m_column, dblValue);
        }

        /// <summary>
        /// Assignes the cell to a string value.
        /// If value is null or empty string, the cell is set to blank.
        /// </summary>
        /// <param name="sValue">The string value that will be written to the cell.</param>
        public void SetValue(string sValue)
        {
            // Both null and "" clear the cell instead of storing an empty string.
            if (sValue == null || sValue.Length < 1)
            {
                ParentSheet.BiffRows[m_row, true].BiffCells.SetCellBlank(m_column);
            }
            else
            {
                ParentSheet.BiffRows[m_row, true].BiffCells.SetCellLabel(m_column, sValue);
            }
        }

        /// <summary>
        /// Assignes the cell to a Boolean or Error value. 
        /// If the value is True or False, a Boolean value is set.
        /// Otherwise the value is set as an error value.
        /// </summary>
        /// <param name="boolerrValue">The new cell value.</param>
        public void SetValue(BiffCellBoolErrValues boolerrValue)
        {
            switch (boolerrValue)
            {
                case BiffCellBoolErrValues.True:
                    ParentSheet.BiffRows[m_row, true].BiffCells.SetCellBoolean(m_column, true);
                    break;

                case BiffCellBoolErrValues.False:
                    ParentSheet.BiffRows[m_row, true].BiffCells.SetCellBoolean(m_column, false);
                    break;

                // Every value other than True and False is stored as an error code.
                default:
                    ParentSheet.BiffRows[m_row, true].BiffCells.SetCellError(m_column, boolerrValue);
                    break;
            }
        }

        /// <summary>
        /// Erases the content from the cell
        /// </summary>
        public void SetValueBlank()
        {
            ParentSheet.BiffRows[m_row, true].BiffCells.SetCellBlank(m_column);
        }

        /// <summary>
        /// Gets the value of the cell.
        /// </summary>
        /// <returns>The value of the cell</returns>
        public object GetValue()
        {
            CellBase cell = ParentSheet.GetBiffCell(m_row, m_column, true);
            // Value types other than the four handled here, such as blank cells, fall through and
            // return null.
            switch (cell.CellValueType)
            {
                case CellValueTypes.Error:
                    return ((CellError)cell).ValueError;

                case CellValueTypes.Boolean:
                    // Booleans are returned as the same enum that SetValue accepts, so a value
                    // read here can be written straight back.
                    return (((CellBool)cell).ValueBool ? BiffCellBoolErrValues.True : BiffCellBoolErrValues.False);

                case CellValueTypes.SharedString:
                    return ((CellLabel)cell).ValueText;

                case CellValueTypes.Number:
                    return ((CellNumber)cell).ValueNumber;
            }
            return null;
        }

        /// <summary>
        /// Gets or sets the horizontal alignment of this cell(or of merged cell).
        /// Uses HorzAlignments Enum for setting as well as for getting value.
        /// </summary>
        public HorzAlignments Alignment
        {
            get
            {
                return (HorzAlignments)ParentSheet.GetXFProp(m_row, m_column, XFPropID.ALIGNMENT);
            }
            set
            {

                // Only enum values 0 to 6 are accepted; any other value cast into HorzAlignments
                // throws before the XF is touched.
                if ((short)value < 0 || (short)value > 6)
                {
                    throw new ArgumentOutOfRangeException("Alignment", value, Resources.LocalizedText64);
                }
                m_parentSheet.SetXFProp(m_row, m_column, XFPropID.ALIGNMENT, (Int16)value);
            }
        }

        /// <summary>
        /// Gets or sets the vertical alignment of this cell (or of merged cell).
        /// Uses VertAlignments Enum for setting as well as for getting value.
        /// </summary>
        public VertAlignments VertAlignment
        {
            get
            {
                return (VertAlignments)ParentSheet.GetXFProp(m_row, m_column, XFPropID.VERTALIGNMENT);
            }
            set
            {

                // Only enum values 0 to 3 are accepted for vertical alignment.
                if ((short)value < 0 || (short)value > 3)
                {
                    throw new ArgumentOutOfRangeException("VertAlignment", value, Resources.LocalizedText111);
                }
                ParentSheet.SetXFProp(m_row, m_column, XFPropID.VERTALIGNMENT, (Int16)value);
            }
        }

        /// <summary>
        /// Gets or sets the text angle of this cell(or of merged cell).
        /// </summary>
        public Int16 TextAngle
        {
            get
            {
                return ParentSheet.GetXFProp(m_row, m_column, XFPropID.TEXTROTATION);
            }
            set
            {
                // The angle is limited to 0 to 255, the same range that the TEXTROTATION property
                // stores.
                if (value < 0 || value > 255)
                {
                    throw new ArgumentOutOfRangeException("TextAngle", value, Resources.LocalizedText95);
                }
                ParentSheet.SetXFProp(m_row, m_column, XFPropID.TEXTROTATION, value);
            }
        }

        /// <summary>
        /// Gets or sets the border style of the bottom of this cell(or of merged cell).
        /// Uses BorderLineStyle Enum for setting as well as for getting value.
        /// </summary>
        public BorderLineStyle BorderBottomStyle
        {
            get
            {
                XFRecord8 xf = ParentSheet.GetCellXF(m_row, m_column);

                return xf.bottomblStyle;
            }
            set
            {
                // A UInt16 cast can never be negative, so only the upper limit of 13 actually
                // rejects anything; values 0 to 13 are accepted.
                if ((UInt16)value < 0 || (UInt16)value > 13)
                {
                    throw new ArgumentOutOfRangeException("BorderBottomStyle", value, Resources.LocalizedText7);
                }
                // Passing true to GetBiffCell lets the sheet supply a cell object even for a cell
                // that was never written, so a style can be set on an empty cell.
                CellBase cell = ParentSheet.GetBiffCell(m_row, m_column, true);
                // explicit formatting in XF must exist for each cell
                UInt16 xfId = (UInt16)cell.XFIndex;

                // read original XF
                XFRecord8 xf = ParentSheet.ParentSheets.OwnerBook.XFRecords.GetRec(xfId);
                // Nothing is cloned or added when the style already matches, so repeated
                // assignments of the same value do not grow the workbook's XF record list.
                if (value == xf.bottomblStyle)
                    return;

                // clone XF
                XFRecord8 newXF = xf.Clone();

                // assign new explicite cell XF
                newXF.bottomblStyle = value;

                // exted XF records with new XF
                cell.XFIndex = ParentSheet.ParentSheets.OwnerBook.XFRecords.MapXFRecord(newXF);
            }
        }

        /// <summary>
        /// Gets or sets the border style of the diagonal of this cell(or of merged cell).
        /// Uses BorderLineStyle Enum for setting as well as for getting value.
        /// </summary>
        public BorderLineStyle BorderDiagonalStyle
        {
            get
            {
                XFRecord8 xf = ParentSheet.GetCellXF(m_row, m_column);

                return (BorderLineStyle)xf.dgDiag;
            }
            set
            {
                if ((UInt16)value < 0 || (UInt16)value > 13)
                {
                    throw new ArgumentOutOfRangeException("BorderDiagonalStyle", value, Resources.LocalizedText8);
                }
                // This follows the same clone-on-write pattern as BorderBottomStyle: read the
                // cell's XF, leave early if unchanged, then clone, modify and append.
                CellBase cell = ParentSheet.GetBiffCell(m_row, m_column, true);
                // explicit formatting in XF must exist for each cell
                UInt16 xfId = (UInt16)cell.XFIndex;

                // read original XF
                XFRecord8 xf = ParentSheet.ParentSheets.OwnerBook.XFRecords.GetRec(xfId);
                // The diagonal style is held as a UInt16 in the XF record, so both the comparison
                // and the assignment cast the enum value.
                if ((UInt16)value == xf.dgDiag)
                    return;

                // clone XF
                XFRecord8 newXF = xf.Clone();

                // assign new explicite cell XF
                newXF.dgDiag = (UInt16)value;

                // exted XF records with new XF
                cell.XFIndex = ParentSheet.ParentSheets.OwnerBook.XFRecords.MapXFRecord(newXF);
            }
        }

        /// <summary>
        /// Gets or sets the diagonal style of this cell (or of merged cell).
        /// Uses BorderDiagonalStyles Enum for setting as well as for getting value.
        /// </summary>
        public BorderDiagonalStyles BorderDiagonalEnum
        {
            get
            {
                return ParentSheet.GetBorderDiagonalEnum(m_row, m_column);
            }
            set
            {
                ParentSheet.SetBorderDiagonalEnum(m_row, m_column, value);
            }
        }

        /// <summary>
        /// Gets or sets the border style of the left of this cell(or of merged cell).
        /// Uses BorderLineStyle Enum for setting as well as for getting value.
        /// </summary>
        public BorderLineStyle BorderLeftStyle
        {
            get
            {
                XFRecord8 xf = ParentSheet.GetCellXF(m_row, m_column);

                return xf.leftblStyle;
            }
            set
            {
                if ((UInt16)value < 0 || (UInt16)value > 13)
                {
                    throw new ArgumentOutOfRangeException("BorderLeftStyle", value, Resources.LocalizedText10);
                }
                CellBase cell = ParentSheet.GetBiffCell(m_row, m_column, true);
                // explicit formatting in XF must exist for each cell
                UInt16 xfId = (UInt16)cell.XFIndex;

                // read original XF
                XFRecord8 xf = ParentSheet.ParentSheets.OwnerBook.XFRecords.GetRec(xfId);
                // An unchanged value returns early, so the XF list is not extended for no effect.
                if (value == xf.leftblStyle)
                    return;

                // clone XF
                XFRecord8 newXF = xf.Clone();

                // assign new explicite cell XF
                newXF.leftblStyle = value;

                // exted XF records with new XF
                cell.XFIndex = ParentSheet.ParentSheets.OwnerBook.XFRecords.MapXFRecord(newXF);
            }
        }

        /// <summary>
        /// Gets or sets the border style of the right of this cell(or of merged cell).
        /// Uses BorderLineStyle Enum for setting as well as for getting value.
        /// </summary>
        public BorderLineStyle BorderRightStyle
        {
            get
            {
                XFRecord8 xf = ParentSheet.GetCellXF(m_row, m_column);

                return xf.rightblStyle;
            }
            set
            {
                if ((UInt16)value < 0 || (UInt16)value > 13)
                {
                    throw new ArgumentOutOfRangeException("BorderRightStyle", value, Resources.LocalizedText10);
                }
                CellBase cell = ParentSheet.GetBiffCell(m_row, m_column, true);
                // explicit formatting in XF must exist for each cell
                UInt16 xfId = (UInt16)cell.XFIndex;

                // read original XF
                XFRecord8 xf = ParentSheet.ParentSheets.OwnerBook.XFRecords.GetRec(xfId);
                // An unchanged value returns early, so the XF list is not extended for no effect.
                if (value == xf.rightblStyle)
                    return;

                // clone XF
                XFRecord8 newXF = xf.Clone();

                // assign new explicite cell XF
                newXF.rightblStyle = value;

                // exted XF records with new XF
                cell.XFIndex = ParentSheet.ParentSheets.OwnerBook.XFRecords.MapXFRecord(newXF);
            }
        }

        /// <summary>
        /// Gets or sets the border style of the top of this cell(or of merged cell).
        /// Uses BorderLineStyle Enum for setting as well as for getting value.
        /// </summary>
        public BorderLineStyle BorderTopStyle
        {
            get
            {
                XFRecord8 xf = ParentSheet.GetCellXF(m_row, m_column);

                return xf.topblStyle;
            }
            set
            {
                if ((UInt16)value < 0 || (UInt16)value > 13)
                {
                    throw new ArgumentOutOfRangeException("BorderTopStyle", value, Resources.LocalizedText10);
                }
                CellBase cell = ParentSheet.GetBiffCell(m_row, m_column, true);
                // explicit formatting in XF must exist for each cell
                UInt16 xfId = (UInt16)cell.XFIndex;

                // read original XF
                XFRecord8 xf = ParentSheet.ParentSheets.OwnerBook.XFRecords.GetRec(xfId);
                // An unchanged value returns early, so the XF list is not extended for no effect.
                if (value == xf.topblStyle)
                    return;

                // clone XF
                XFRecord8 newXF = xf.Clone();

                // assign new explicite cell XF
                newXF.topblStyle = value;

                // exted XF records with new XF
                cell.XFIndex = ParentSheet.ParentSheets.OwnerBook.XFRecords.MapXFRecord(newXF);
            }
        }

        /// <summary>
        /// Gets or sets the border color at the bottom of this cell(or o merged cell).
        /// Uses Color structure for setting as well as for getting value.
        /// </summary>
        public Color BorderBottomColor
        {
            get
            {
                return (Color)ParentSheet.GetBorderColor(m_row, m_column, WhichBorder.Bottom);
            }
            set
            {
                // Each colour setter converts the Color to the sheet's COLORREF type before
                // storing it; each getter converts back the other way.
                COLORREF col = (COLORREF)value;
                ParentSheet.SetBorderColor(m_row, m_column, col, WhichBorder.Bottom);
            }
        }

        /// <summary>
        /// Gets or sets the color of the diagonal of this cell (or of merged cell).
        /// Uses Color structure for setting as well as for getting value.
        /// </summary>
        public Color BorderDiagonalColor
        {
            get
            {
                return (Color)ParentSheet.GetBorderColor(m_row, m_column, WhichBorder.Diagonal);
            }
            set
            {
                COLORREF col = (COLORREF)value;
                ParentSheet.SetBorderColor(m_row, m_column, col, WhichBorder.Diagonal);
            }
        }

        /// <summary>
        /// Gets or sets the border color of the left of this cell(or of merged cell).
        /// Uses Color structure for setting as well as for getting value.
        /// </summary>
        public Color BorderLeftColor
        {
            get
            {
                return (Color)ParentSheet.GetBorderColor(m_row, m_column, WhichBorder.Left);
            }
            set
            {
                COLORREF col = (COLORREF)value;
                ParentSheet.SetBorderColor(m_row, m_column, col, WhichBorder.Left);
            }
        }

        /// <summary>
        /// Gets or sets the border color of the right of this cell(or of merged cell).
        /// Uses Color structure for setting as well as for getting value.
        /// </summary>
        public Color BorderRightColor
        {
            get
            {
                return (Color)ParentSheet.GetBorderColor(m_row, m_column, WhichBorder.Right);
            }
            set
            {
                COLORREF col = (COLORREF)value;
                ParentSheet.SetBorderColor(m_row, m_column, col, WhichBorder.Right);
            }
        }

        /// <summary>
        /// Gets or sets the border color at the top of this cell(or of merged cell).
        /// Uses Color structure for setting as well as for getting value.
        /// </summary>
        public Color BorderTopColor
        {
            get
            {
                return (Color)ParentSheet.GetBorderColor(m_row, m_column, WhichBorder.Top);
            }
            set
            {
                COLORREF col = (COLORREF)value;
                ParentSheet.SetBorderColor(m_row, m_column, col, WhichBorder.Top);
            }
        }

        /// <summary>
        /// Gets or sets the solid background color of this cell(or of merged cell).
        /// Uses Color structure for setting as well as for getting value.
        /// </summary>
        public Color FillColor
        {
            get
            {
                return ParentSheet.GetFillColor(m_row, m_column);
            }
            set
            {
                ParentSheet.SetFillColor(m_row, m_column, value);
            }
        }

        /// <summary>
        /// Changes the foreground (text) color of this cell(or of merged cell).
        /// Uses Color structure for setting as well as for getting value.
        /// </summary>
        public Color ForeColor
        {
            get
            {
                return ParentSheet.GetTextColor(m_row, m_column);
            }
            set
            {
                ParentSheet.SetTextColor(m_row, m_column, value);
            }
        }

        /// <summary>
        /// Gets or sets the name of the font used to display text in the cell(or of merged cell).
        /// </summary>
		/// <remarks>MAX number of chars for a font name is 240</remarks>
        public String FontName
        {
            get
            {
                return ParentSheet.GetFontName(m_row, m_column);
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("FontName", Resources.LocalizedText59);
                }
                // The name may be up to 240 characters long. An empty name passes this check, and
                // only null is rejected.
                if (value.Length > 240)
                {
                    throw new ArgumentException(Resources.LocalizedText58, "FontName");
                }
                ParentSheet.SetFontName(m_row, m_column, value);
            }
        }

        /// <summary>
        /// Sets the font attribute to bold in this cell(or in merged cell)..
        /// </summary>
        public Boolean FontBold
        {
            get
            {
                return ParentSheet.GetFontBold(m_row, m_column);
            }
            set
            {
                ParentSheet.SetFontBold(m_row, m_column, value);
            }
        }

        /// <summary>
        /// Sets the font attribute to italic in this cell(or in merged cell).
        /// </summary>
        public Boolean FontItalic
        {
            get
            {
                return ParentSheet.GetFontItalic(m_row, m_column);
            }
            set
            {
                ParentSheet.SetFontItalic(m_row, m_column, value);
            }
        }

        /// <summary>
        /// Gets or sets the font size of the cell(or of merged cell). The measurering unit is a PostScript point.
        /// </summary>
        public Double FontSize
        {
            get
            {
                return ParentSheet.GetFontSize(m_row, m_column);
            }
            set
            {
                // Zero and negative sizes are rejected before any rounding takes place.
                if (value <= 0.0)
                {
                    throw new ArgumentOutOfRangeException("FontSize", value, Resources.LocalizedText60);
                }

                // The upper bound is checked before rounding, so a value just under the limit is
                // accepted even if rounding pushes it slightly higher.
                if (value > 172800000.0)
                {
                    throw new ArgumentOutOfRangeException("FontSize", value, Resources.LocalizedText61);
                }

                // The size is snapped to a 0.5 point step, so 10.3 becomes 10.5 if RoundToMultiple
                // rounds to the nearest step.
                value = Tools.DDMath.RoundNear(value, 0.5);

                // Sizes that are positive but below 1, such as 0.2, are raised to 1 after
                // rounding, so the stored size is never less than 1 point.
                value = Math.Max(1, value);

                ParentSheet.SetFontSize(m_row, m_column, value, true);
            }
        }

        /// <summary>
        /// Gets or sets the font underline style in this cell(or in merged cell).
        /// Uses FontUnderlineStyles Enum for setting as well as for getting value.
        /// </summary>
        public FontUnderlineStyles FontUnderlineStyle
        {
            get
            {
                return ParentSheet.GetFontUnderlineStyle(m_row, m_column);
            }
            set
            {
                switch (value)
                {
                    case FontUnderlineStyles.None:
                    case FontUnderlineStyles.Single:
                    case FontUnderlineStyles.SingleAcc:
                    case FontUnderlineStyles.Double:
                    case FontUnderlineStyles.DoubleAcc:
                        ParentSheet.SetFontUnderlineStyle(m_row, m_column, value);
                        break;

                    default:
                        throw new ArgumentOutOfRangeException("FontUnderlineStyle", value, Resources.LocalizedText62);
                }
            }
        }

        /// <summary>
        /// Gets or sets number format of a cell(s). The most frequently formats are numbers (#), currency ($), dates (dd.mm.yyyy) and times (hh:mm:ss).
        /// </summary>
        public string NumberFormat
        {
            get
            {
                return ParentSheet.GetFormat(m_row, m_column);
            }
            set
            {
                ParentSheet.SetFormat(m_row, m_column, value);
            }
        }

        /// <summary>
        /// Sets  whether the text to wrap in this cell(or in merged cell).
        /// </summary>
        public Boolean WrapText
        {
            get
            {
                return ParentSheet.GetWrapText(m_row, m_column);
            }
            set
            {
                ParentSheet.SetWrapText(m_row, m_column, value);
            }
        }

        /// <summary>
        /// Gets or sets the url referenced by the this cell.
        /// </summary>
        public String Hyperlink
        {
            get
            {
                return ParentSheet.GetHyperlink(m_row, m_column);
            }
            set
            {
                // A null hyperlink is treated as empty text, and surrounding whitespace is trimmed
                // before the sheet stores it.
                if (value == null)
                    value = "";
                value = value.Trim();
                ParentSheet.SetHyperlink(m_row, m_column, value);
            }
        }

        /// <summary>
        /// Merges the cell range. The target cell must be the top, leftmost cell of the range.
        /// </summary>
        /// <param name="numberOfRowsToMerge">Total number of rows belonging to the merge group, starting with this Cell's row.</param>
        /// <param name="numberOfColumnsToMerge">Total number of columns belonging to the merge group, starting with this cell's column.
        /// </param>
        public void Merge(ushort numberOfRowsToMerge, ushort numberOfColumnsToMerge)
        {
            // Both counts are ushort and can never be negative, so these checks never throw; the
            // counts go to MergeCells unchanged.
            if (numberOfColumnsToMerge < 0)
            {
                throw new ArgumentOutOfRangeException("numberOfColumnsToMerge", numberOfColumnsToMerge, Resources.LocalizedText1);
            }
            if (numberOfRowsToMerge < 0)
            {
                throw new ArgumentOutOfRangeException("numberOfRowsToMerge", numberOfRowsToMerge, Resources.LocalizedText1);
            }

            // The row and column are narrowed to ushort for MergeCells.
            m_parentSheet.MergeCells((ushort)m_row, (ushort)m_column, numberOfRowsToMerge, numberOfColumnsToMerge);
        }

        /// <summary>
        /// Gets a value indicating whether this cell is merged.
        /// </summary>
        /// <value><c>true</c> if this instance is merged; otherwise, <c>false</c>.</value>
        public Boolean IsMerged
        {
            get
            {
                return ParentSheet.IsMerged(m_row, m_column);
            }
        }

        /// <summary>
        /// "Unmerges" the cell, That is, if the cell is part of a merged group, it will be removed
        /// from the group and the group will reduced by one cell.
        /// </summary>
        public void UnMerge()
        {
            // Cells that are not merged are skipped, so UnMergeCells is only called for cells
            // inside a merge group.
            if (IsMerged)
            {
                ParentSheet.UnMergeCells(m_row, m_column);
            }
        }

        /// <summary>
        /// Gets the merge area or MergeArea.Empty if not merged.
        /// </summary>
        /// <value>A MergeArea structure describing the merged range.</value>
        public MergeArea MergeArea
        {
            get
            {
                // The IsMerged check lets unmerged cells return without scanning the merge list.
                if (!IsMerged)
                {
                    return MergeArea.Empty;
                }
                // The first area that contains the cell is returned. Empty is returned when no
                // area matches, even though IsMerged was true.
                foreach (MergeArea area in ParentSheet.MergeAreasRecord)
                {
                    if (area.ContainsCell(m_row, m_column))
                    {
                        return area;
                    }
                }
                return MergeArea.Empty;
            }
        }

        /// <summary>
        /// Gets or sets value whether the text in cell will be strikeouted.
        /// </summary>
        public bool FontStrikeOut
        {
            get
            {
                return ParentSheet.GetFontStrikeOut(m_row, m_column);
            }
            set
            {
                ParentSheet.SetFontStrikeOut(m_row, m_column, value);
            }
        
        }
    }
}
