using System;
using System.Drawing;
using DataDynamics.StructuredStorage;

using GrapeCity.SpreadBuilder.Style;
using Internal = GrapeCity.QuaveRen.Export.Excel.Internal;

namespace GrapeCity.SpreadBuilder.Cells
{
	/// <summary>
	/// A lightweight handle on one cell position: it keeps only the sheet, row and column, and
	/// every get or set goes straight to the sheet's cell and format records, so two handles for
	/// the same position see the same state.
	/// </summary>
	public class DDCell
	{
		private readonly int	m_row;
		private readonly int	m_column;
		private DDSheet parentSheet;

		/// <summary>
		/// Row and column are not range-checked here; the sheet is expected to pass valid
		/// positions.
		/// </summary>
		internal DDCell(DDSheet parentSheet, int row, int column)
		{
			this.parentSheet = parentSheet;
			this.m_row = row;
			this.m_column = column;
		}

		#region InternalProperties

		internal DDSheet ParentSheet
		{
			get { return this.parentSheet; }
			set
			{
				// Every member dereferences the parent sheet, so a null sheet is refused here
				// rather than failing later on first use.
				if (value == null)
				{
					throw new System.ArgumentNullException("ParentSheet", QuaveRen.Export.Excel.AR.Resources.PARENTSHEETCANNOTBENULL);	
				}
				this.parentSheet = value;
			}
		}

		internal int Row
		{
			get { return this.m_row; }
		}

		internal int Column
		{
			get { return this.m_column; }
		}
		#endregion

		#region SetValue Methods

		/// <summary>
		/// Gets the type of the value contained in the cell. Read-only.
		/// </summary>
		public CellTypes Type
		{
			get
			{
				// The third argument true is also passed by the setters, so reading the type may
				// create a record for a cell that had none.
				return parentSheet.GetBiffCell(m_row, m_column, true).CellType;
			}
		}

		/// <summary>
		/// Sets a double value
		/// </summary>
		/// <param name="dblValue">The double value to be set.</param>
		public void SetValue(double dblValue)
		{
			// The indexer's true argument makes the row record on demand, so setting a value on an
			// untouched row does not fail.
			parentSheet.BiffRows[m_row, true].BiffCells.SetCellNumber(m_column, dblValue);
		}

		/// <summary>
		/// Sets a string value.
		/// </summary>
		/// <param name="sValue">The string value to be set.</param>
		public void SetValue(string sValue)
		{
			// Null and empty strings are both stored as a blank cell rather than as an empty text
			// label; GetValue then returns null for them.
			if(sValue==null || sValue.Length<1)
			{
				parentSheet.BiffRows[m_row, true].BiffCells.SetCellBlank(m_column);
				return;
			}			
			parentSheet.BiffRows[m_row, true].BiffCells.SetCellLabel(m_column, sValue);
		}

		/// <summary>
		/// Sets a boolean value.
		/// </summary>
		/// <param name="boolerrValue">BiffCellBoolErrValues.True or BiffCellBoolErrValues.False sets a boolean; any other value sets an error.</param>
		public void SetValue(BiffCellBoolErrValues boolerrValue)
		{
			// True and False map to a boolean cell; every other member of the enum is written as
			// an error code.
			switch (boolerrValue)
			{
				case BiffCellBoolErrValues.True:
					parentSheet.BiffRows[m_row, true].BiffCells.SetCellBoolean(m_column, true);
					break;
				case BiffCellBoolErrValues.False:
					parentSheet.BiffRows[m_row, true].BiffCells.SetCellBoolean(m_column, false);
					break;
				default:
					parentSheet.BiffRows[m_row, true].BiffCells.SetCellError(m_column, boolerrValue);
					break;
			}
		}

		/// <summary>
		/// Sets a blank. Blanks are placeholder in the spreadsheet.
		/// </summary>
		public void SetValueBlank()
		{
			parentSheet.BiffRows[m_row, true].BiffCells.SetCellBlank(m_column);
		}

		/// <summary>
		/// Gets the value contained in the cell.
		/// </summary>
		/// <returns>The object encapsulating the value contained in the cell.</returns>
		public object GetValue()
		{
			Internal.ck cell = parentSheet.GetBiffCell(m_row, m_column, true);
			// Booleans come back as the enum, not as bool, so a value read here can be passed
			// straight back to SetValue. Any value type not listed returns null, the same as a
			// blank.
			switch (cell.CellValueType)
			{
				case CellValueTypes.Blank:
					return null;
				case CellValueTypes.Error:
					return ((Internal.co)cell).ValueError;
				case CellValueTypes.Boolean:
					return ((Internal.cp)cell).ValueBool ? BiffCellBoolErrValues.True : BiffCellBoolErrValues.False;
				case CellValueTypes.SharedString:
					return ((Internal.cm)cell).ValueText;
				case CellValueTypes.Number:
					return ((Internal.cl)cell).ValueNumber;
			}
			return null;
		}	
		#endregion

		#region Properties Methods
		/// <summary>
		/// Gets / sets alignment to be used with this DDCell.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">The <c>value</c> attempting to be set is out-of-range.</exception>
		public HorzAlignments			Alignment
		{
			get { return (HorzAlignments)ParentSheet.GetXFProp(m_row, m_column, XFPropID.ALIGNMENT); }
			set
			{
				// Valid horizontal alignments are 0 to 6; the enum is compared as its underlying
				// number.
				if (value> (HorzAlignments)6 || value < 0)
					throw new ArgumentOutOfRangeException("Alignment", value, QuaveRen.Export.Excel.AR.Resources.HORIZONTALALIGNMENTRANGE);
				parentSheet.SetXFProp(m_row, m_column, XFPropID.ALIGNMENT, (short)value);				
			}
		}

		/// <summary>
		/// Gets / sets vertical alignment to be used for this DDCell.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">The <c>value</c> attempting to be set is out-of-range.</exception>
		public VertAlignments			VertAlignment
		{
			get { return (VertAlignments)ParentSheet.GetXFProp(m_row, m_column, XFPropID.VERTALIGNMENT); }
			set
			{
				// Valid vertical alignments are 0 to 3.
				if (value> (VertAlignments)3 || value < 0)
					throw new ArgumentOutOfRangeException("VertAlignment", value, QuaveRen.Export.Excel.AR.Resources.VERTTICALALIGNMENTRANGE);
				ParentSheet.SetXFProp(m_row, m_column, XFPropID.VERTALIGNMENT, (short)value);				
			}
		}

		/// <summary>
		/// Gets / sets angle of text in cell expressed in degrees.
		/// </summary>
		/// <remarks>The text angle to be applied to this cell.</remarks>
		/// <exception cref="ArgumentOutOfRangeException">The <c>value</c> attempting to be set is out-of-range.</exception>
		public short TextAngle
		{
			get { return ParentSheet.GetXFProp(m_row, m_column, XFPropID.TEXTROTATION); }
			set
			{
				// Only 0 to 255 is accepted; negative angles are rejected rather than mapped.
				if (value > 255 || value < 0)
					throw new ArgumentOutOfRangeException("TextAngle", value, QuaveRen.Export.Excel.AR.Resources.TEXTANGLERANGE);
				ParentSheet.SetXFProp(m_row, m_column, XFPropID.TEXTROTATION, value);				
			}
		}

		/// <summary>
		/// Gets / sets border style display of borders at the bottom of the cell.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">The <c>value</c> attempting to be set is out-of-range.</exception>
		public BorderLineStyle	BorderBottomStyle
		{
			get
			{
				return ParentSheet.GetCellXF(m_row, m_column).bottomblStyle;
			}
			set
			{
				// The cast makes the value unsigned, so the less-than-zero test never fires; only
				// values above 13 are rejected.
				if ((ushort)value < 0 || (ushort)value>13)
					throw new ArgumentOutOfRangeException("BorderBottomStyle", value, QuaveRen.Export.Excel.AR.Resources.BORDERBOTTOMSTYLERANGE);

				// Format records are shared between cells, so the record is cloned and re-mapped
				// instead of edited in place; editing it would restyle every cell using the same
				// index.
				Internal.ck cell = parentSheet.GetBiffCell(m_row, m_column, true);
				ushort		xfIndex = (ushort)cell.XFIndex;
				Internal.bk		xf = parentSheet.ParentSheets.OwnerBook.XFRecords.GetRec(xfIndex);
				// Returning early when nothing changes avoids adding or looking up a format record
				// for a no-op.
				if (value == xf.bottomblStyle) return;
				Internal.bk	newXF = xf.Clone();
				newXF.bottomblStyle = value;
				// MapXFRecord returns the index to store on the cell for the changed record.
				cell.XFIndex = parentSheet.ParentSheets.OwnerBook.XFRecords.MapXFRecord(newXF);
			}
		}

		/// <summary>
		/// Gets / sets border style display of diagonal border style.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">The <c>value</c> attempting to be set is out-of-range.</exception>
		public BorderLineStyle	BorderDiagonalStyle
		{
			get
			{
				return (BorderLineStyle)ParentSheet.GetCellXF(m_row, m_column).dgDiag;
			}
			set
			{
				if ((ushort)value < 0 || (ushort)value>13)
					throw new ArgumentOutOfRangeException("BorderDiagonalStyle", value, QuaveRen.Export.Excel.AR.Resources.BORDERDIAGONALSTYLERANGE);

				Internal.ck cell = parentSheet.GetBiffCell(m_row, m_column, true);
				ushort		xfIndex = (ushort)cell.XFIndex;
				Internal.bk		xf = parentSheet.ParentSheets.OwnerBook.XFRecords.GetRec(xfIndex);
				// The diagonal style is kept as a raw ushort in the record, so both sides are
				// compared as numbers.
				if ((ushort)value == xf.dgDiag) return;
				Internal.bk	newXF = xf.Clone();
				newXF.dgDiag = (ushort)value;
				cell.XFIndex = parentSheet.ParentSheets.OwnerBook.XFRecords.MapXFRecord(newXF);
			}
		}

		/// <summary>
		/// Gets / sets border style display of diagonal borders.
		/// </summary>
		/// <see cref="BorderDiagonalEnum"/>
		public BorderDiagonalStyles	BorderDiagonalEnum
		{
			get
			{
				return parentSheet.GetBorderDiagonalEnum(m_row, m_column);
			}
			set
			{
				parentSheet.SetBorderDiagonalEnum(m_row, m_column, value);
			}
		}

		/// <summary>
		/// Gets / sets border style display of borders at the left of the cell.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">The <c>value</c> attempting to be set is out-of-range.</exception>
		public BorderLineStyle	BorderLeftStyle
		{
			get
			{
				return (BorderLineStyle)parentSheet.GetCellXF(m_row, m_column).leftblStyle;
			}
			set
			{
				if ((ushort)value < 0 || (ushort)value>13)
					throw new ArgumentOutOfRangeException("BorderLeftStyle", value, QuaveRen.Export.Excel.AR.Resources.BORDERSTYLERANGE);

				Internal.ck cell = parentSheet.GetBiffCell(m_row, m_column, true);
				ushort		xfIndex = (ushort)cell.XFIndex;
				Internal.bk		xf = parentSheet.ParentSheets.OwnerBook.XFRecords.GetRec(xfIndex);
				if (value == xf.leftblStyle) return;
				Internal.bk	newXF = xf.Clone();
				newXF.leftblStyle = value;
				cell.XFIndex = parentSheet.ParentSheets.OwnerBook.XFRecords.MapXFRecord(newXF);
			}
		}

		/// <summary>
		/// Gets / sets border style display of borders at the right of the cell.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">The <c>value</c> attempting to be set is out-of-range.</exception>
		public BorderLineStyle	BorderRightStyle
		{
			get
			{
				return (BorderLineStyle)parentSheet.GetCellXF(m_row, m_column).rightblStyle;
			}
			set
			{
				if ((ushort)value < 0 || (ushort)value>13)
					throw new ArgumentOutOfRangeException("BorderRightStyle", value, QuaveRen.Export.Excel.AR.Resources.BORDERSTYLERANGE);

				Internal.ck cell = parentSheet.GetBiffCell(m_row, m_column, true);
				ushort		xfIndex = (ushort)cell.XFIndex;
				Internal.bk		xf = parentSheet.ParentSheets.OwnerBook.XFRecords.GetRec(xfIndex);
				if (value == xf.rightblStyle) return;
				Internal.bk	newXF = xf.Clone();
				newXF.rightblStyle = value;
				cell.XFIndex = parentSheet.ParentSheets.OwnerBook.XFRecords.MapXFRecord(newXF);
			}
		}

		/// <summary>
		/// Gets / sets border style display of borders at the top of the cell.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">The <c>value</c> attempting to be set is out-of-range.</exception>
		public BorderLineStyle	BorderTopStyle
		{
			get
			{
				return (BorderLineStyle)parentSheet.GetCellXF(m_row, m_column).topblStyle;
			}
			set
			{
				if ((ushort)value < 0 || (ushort)value>13)
					throw new ArgumentOutOfRangeException("BorderTopStyle", value, QuaveRen.Export.Excel.AR.Resources.BORDERSTYLERANGE);

				Internal.ck cell = parentSheet.GetBiffCell(m_row, m_column, true);
				ushort		xfIndex = (ushort)cell.XFIndex;
				Internal.bk		xf = parentSheet.ParentSheets.OwnerBook.XFRecords.GetRec(xfIndex);
				if (value == xf.topblStyle) return;
				Internal.bk	newXF = xf.Clone();
				newXF.topblStyle = value;
				cell.XFIndex = parentSheet.ParentSheets.OwnerBook.XFRecords.MapXFRecord(newXF);
			}
		}

		/// <summary>
		/// Gets / sets border color to use for bottom borders.
		/// </summary>
		/// <remarks>Border color for bottom borders to be applied to this DDCell.</remarks>
		public Color BorderBottomColor
		{
			get
			{
				return (Color)this.parentSheet.GetBorderColor(m_row, m_column, WhichBorder.Bottom);
			}
			set
			{
				// The Color is converted to the internal colour type before storing, and the
				// getter converts back, so a colour read back may differ from the one set.
				QuaveRen.Export.Excel.Internal.bc borderColor = (QuaveRen.Export.Excel.Internal.bc)value;
				this.parentSheet.SetBorderColor(m_row, m_column, borderColor, WhichBorder.Bottom);
			}
		}

		/// <summary>
		/// Gets / sets border color to use for diagonal borders.
		/// </summary>
		/// <remarks>Border color for diagonal borders to be applied to this DDCell.</remarks>
		public Color BorderDiagonalColor
		{
			get
			{
				return (Color)this.parentSheet.GetBorderColor(m_row, m_column, WhichBorder.Diagonal);
			}
			set
			{
				QuaveRen.Export.Excel.Internal.bc borderColor = (QuaveRen.Export.Excel.Internal.bc)value;
				this.parentSheet.SetBorderColor(m_row, m_column, borderColor, WhichBorder.Diagonal);
			}
		}

		/// <summary>
		/// Gets / sets border color to use for left borders.
		/// </summary>
		/// <remarks>Border color for left borders to be applied to this DDCell.</remarks>
		public Color BorderLeftColor
		{
			get
			{
				return (Color)this.parentSheet.GetBorderColor(m_row, m_column, WhichBorder.Left);
			}
			set
			{
				QuaveRen.Export.Excel.Internal.bc borderColor = (QuaveRen.Export.Excel.Internal.bc)value;
				this.parentSheet.SetBorderColor(m_row, m_column, borderColor, WhichBorder.Left);
			}
		}

		/// <summary>
		/// Gets / sets border color to use for right borders.
		/// </summary>
		/// <remarks>Border color for right borders to be applied to this DDCell.</remarks>
		public Color BorderRightColor
		{
			get
			{
				return (Color)this.parentSheet.GetBorderColor(m_row, m_column, WhichBorder.Right);
			}
			set
			{
				QuaveRen.Export.Excel.Internal.bc borderColor = (QuaveRen.Export.Excel.Internal.bc)value;
				this.parentSheet.SetBorderColor(m_row, m_column, borderColor, WhichBorder.Right);
			}
		}

		/// <summary>
		/// Gets / sets border color to use for top borders.
		/// </summary>
		/// <remarks>Border color for top borders to be applied to this DDCell.</remarks>
		public Color BorderTopColor
		{
			get
			{
				return (Color)this.parentSheet.GetBorderColor(m_row, m_column, WhichBorder.Top);
			}
			set
			{
				QuaveRen.Export.Excel.Internal.bc borderColor = (QuaveRen.Export.Excel.Internal.bc)value;
				this.parentSheet.SetBorderColor(m_row, m_column, borderColor, WhichBorder.Top);
			}
		}

		
		/// <summary>
		/// Gets / sets the cell's interior color.
		/// </summary>
		/// <remarks>Interior color, or background color, to be applied to this DDCell.</remarks>
		/// <see cref="ForeColor"/>
		public Color FillColor
		{
			get { return this.parentSheet.GetFillColor(m_row,m_column); }
			set
			{ 
				this.parentSheet.SetFillColor(m_row, m_column, value);
			}
		}

		/// <summary>
		/// Gets / sets the cell's font color.
		/// </summary>
		/// <remarks>Font color to be applied to this DDCell.</remarks>
		/// <see cref="FillColor"/>
		public Color ForeColor
		{
			get { return this.parentSheet.GetTextColor(this.m_row, m_column); }
			set
			{ 
				this.parentSheet.SetTextColor(this.m_row, m_column, value);
			}
		}

		/// <summary>
		/// Gets / sets the cell's font name.
		/// </summary>
		/// <remarks>Font name to be applied to this DDCell.</remarks>
		public string FontName
		{
			get { return this.parentSheet.GetFontName(this.m_row, m_column); }
			set 
			{ 
				if (value==null)
					throw new ArgumentNullException("FontName", QuaveRen.Export.Excel.AR.Resources.FONTNAMENOTNULL); 
				// Names longer than 240 characters are rejected.
				if (value.Length > 240)
					throw new ArgumentException( QuaveRen.Export.Excel.AR.Resources.FONTNAMELENGTH, "FontName");
				this.parentSheet.SetFontName(this.m_row, m_column, value); 
			}
		}

		/// <summary>
		/// Gets / sets whether to bold text in this DDCell.
		/// </summary>
		/// <remarks>Whether or not to display the values in this DDCell with a bold font weight.</remarks>
		public bool FontBold
		{
			get { return this.parentSheet.GetFontBold(this.m_row, m_column); }
			set
			{ 
				this.parentSheet.SetFontBold(this.m_row, m_column, value);
			}
		}

		/// <summary>
		/// Gets / sets whether to italicize text in this DDCell.
		/// </summary>
		/// <remarks>Whether or not to display the values in this DDCell with an italic font style.</remarks>
		public bool FontItalic
		{
			get { return this.parentSheet.GetFontItalic(this.m_row, m_column); }
			set
			{ 
				this.parentSheet.SetFontItalic(this.m_row, m_column, value);
			}
		}

		/// <summary>
		/// Gets / sets the size of the font for this DDCell.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">The <c>value</c> attempting to be set is out-of-range.</exception>
		public double FontSize
		{
			get { return this.parentSheet.GetFontSize(this.m_row, m_column); }
			set 
			{ 
				// Zero and negative sizes are rejected before rounding.
				if (value<=0.0)
					throw new ArgumentOutOfRangeException("FontSize", value, QuaveRen.Export.Excel.AR.Resources.FONTSIZECANNOTBELESSOREQUALTOZERO);
				if (value>1.728e8)
					throw new ArgumentOutOfRangeException("FontSize", value, QuaveRen.Export.Excel.AR.Resources.FONTSIZETOOLARGE);
				// The size is rounded to the nearest half point and then held at 1 or more, so 0.2
				// becomes 1 and 10.3 becomes 10.5.
				value = QuaveRen.Export.Excel.Internal.aw.RoundNear(value, 0.5);
				value = Math.Max(1.0, value);
				this.parentSheet.SetFontSize(this.m_row, m_column, value, true); 
			}
		}
		
		/// <summary>
		/// Gets / sets the underline style to be used with text in this DDCell.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">The <c>value</c> attempting to be set is out-of-range.</exception>
		public FontUnderlineStyles FontUnderlineStyle
		{
			get
			{
				return this.parentSheet.GetFontUnderlineStyle(this.m_row, m_column);
			}
			set
			{
				switch (value)
				{
					case FontUnderlineStyles.Single:
					case FontUnderlineStyles.SingleAcc:
					case FontUnderlineStyles.Double:
					case FontUnderlineStyles.DoubleAcc:
					case FontUnderlineStyles.None:
						break;
					default:
						throw new ArgumentOutOfRangeException("FontUnderineStyle", value, QuaveRen.Export.Excel.AR.Resources.FONTUNDERLINESTYLERANGE);
				}
				this.parentSheet.SetFontUnderlineStyle(this.m_row, m_column, value);
			}
		}
		
		/// <summary>
		/// Gets / sets the number format to apply to this DDCell.
		/// </summary>
		/// <remarks>The number format to apply to this DDCell.</remarks>
		public string NumberFormat
		{
			get { return this.parentSheet.GetFormat(this.m_row, m_column); }
			set
			{
				this.parentSheet.SetFormat(this.m_row, m_column, value);
			}
		}

		/// <summary>
		/// Gets / sets whether to display word-wrapped text.
		/// </summary>
		/// <remarks>Whether or not to wrap text to fit cell width and word-wrap.</remarks>
		public bool WrapText
		{
			get { return this.parentSheet.GetWrapText(this.m_row, this.m_column); }
			set
			{ this.parentSheet.SetWrapText(this.m_row, this.m_column, value); }
		}

		/// <summary>
		/// Gets / sets the hyperlink for the contents of the current cell.
		/// </summary>
		/// <remarks>The hyperlink to be applied to the contents of this DDCell.</remarks>
		public string Hyperlink
		{
			get {return this.parentSheet.GetHyperlink(this.m_row, this.m_column);}
			set
			{
				// Null is treated as an empty link, and surrounding whitespace is trimmed before
				// storing.
				if (value==null)
					value = "";
				value = value.Trim();
		
				this.parentSheet.SetHyperlink(this.m_row, this.m_column, value);					
			}
		}
		#endregion

		#region Merge methods
		/// <summary>
		/// Merges this cell with other cells horizontally, vertically or merges block of cells.
		/// </summary>
		/// <param name="numberOfRowsToMerge">The number of rows to merge. Or specify 1 to merge horizontally</param>
		/// <param name="numberOfColumnsToMerge">The number of columns to merge. Or specify 1 to merge vertically</param>
		public void Merge(ushort numberOfRowsToMerge, ushort numberOfColumnsToMerge)
		{
			// Both counts are ushort, so these less-than-zero checks never throw; zero is passed
			// on unchanged.
			if (numberOfColumnsToMerge<0)
				throw new ArgumentOutOfRangeException("numberOfColumnsToMerge", numberOfColumnsToMerge, QuaveRen.Export.Excel.AR.Resources.ARGUMENTCANNOTBELESSTHANZERO);
			if (numberOfRowsToMerge<0)
				throw new ArgumentOutOfRangeException("numberOfRowsToMerge", numberOfRowsToMerge, QuaveRen.Export.Excel.AR.Resources.ARGUMENTCANNOTBELESSTHANZERO);
			// Row and column are narrowed to ushort, the width used by MergeArea.
			this.parentSheet.MergeCells((ushort)m_row, (ushort)m_column, numberOfRowsToMerge, numberOfColumnsToMerge);
		}

		/// <summary>
		/// Gets whether the cell has been merged.
		/// </summary>
		public bool IsMerged 
		{
			get {return this.ParentSheet.IsMerged(m_row, m_column);}
		}

		/// <summary>
		/// Unmerges current cell
		/// </summary>
		public void UnMerge()
		{
			// Unmerging a cell that is not merged is a no-op.
			if (!this.IsMerged)
				return;
			this.ParentSheet.UnMergeCells(m_row, m_column);
		}

		/// <summary>
		/// Gets merge area of merged cells. Returns Empty if the cell is not merged.
		/// </summary>
		public MergeArea MergeArea
		{
			get
			{
				if (!this.IsMerged)
					return MergeArea.Empty;

				// The first merge area holding the cell is returned.
				foreach (MergeArea ma in this.ParentSheet.MergeAreasRecord)
				{
					if(ma.ContainsCell(m_row, m_column))
						return ma;
				}
				// Reached only if IsMerged and the stored areas disagree.
				return MergeArea.Empty;
			}
		}

		#endregion


		#region strike out font

		/// <summary>
		/// Gets / sets strike out font option for this cell
		/// </summary>
		public bool FontStrikeOut
		{
			get {return this.ParentSheet.GetFontStrikeOut(m_row, m_column);}
			set 
			{
				this.ParentSheet.SetFontStrikeOut(this.m_row, m_column, value);
			}
		}
		#endregion
	}
}
