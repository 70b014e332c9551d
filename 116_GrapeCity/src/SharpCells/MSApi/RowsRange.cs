/*
 * Represents whole worksheet rows top through bottom across every column. The constructor makes
 * sure each row has a RowInfo, so the row-level members (height, hidden state, outline level,
 * grouping, collapsing) can loop over RowInfos without null checks and write every row alike.
 * Font, Interior and Borders are created on first access and cached. Each gathers the row formats
 * followed by the formats of the cells the Enumerator yields at that moment. Their getters return
 * the shared value only when every gathered format agrees, otherwise a marker such as Undefined,
 * -1, null or NaN, and their setters write to all of them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.SharpCells.Implementation;
using GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal;

namespace GrapeCity.SharpCells.MSApi
{
	/// <include file='Doc/Common.xml' path='/SC/Classes/Class[@name="RowsRange"]'/>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class RowsRange: WorksheetRange
	{
		/// <summary>
		/// Style wrappers built on first use by Font, Interior and Borders and then reused, so the
		/// list of formats each holds is fixed at that point.
		/// </summary>
		IFont font;
		IInterior interior;
		IBorders borders;
		WorksheetData worksheet;
		/// <summary>
		/// Inclusive row indexes; Height is bottom - top + 1.
		/// </summary>
		int top, bottom;

		/// <include file='Doc/Excel.xml' path='/SC/Classes/Class[@name="RowsRange"]/Constructor[@name="cons()"]'/>
		public RowsRange(WorksheetData ws, int top, int bottom)
			:base(ws)
		{
			this.top = top;
			this.bottom = bottom;
			this.worksheet = ws;

			// Ensures every row in top..bottom has a RowInfo before any other member indexes
			// RowInfos[i] and dereferences it.
			for(int i = top; i <= bottom; i++)
			{
				if (worksheet.RowInfos[i] == null)
					worksheet.RowInfos.Add(i, new WorksheetData.RowInfo(ws));
				
				worksheet.GetCell(i, 0);//<--check and create if needed
			}
		}

		public override string Address(bool rowAbsolute, bool columnAbsolute, ReferenceStyle ReferenceStyle, bool External, Range RelativeTo)
		{
			// Both ends pass External as false, so the sheet name, when requested, is prefixed
			// once to the joined first:last pair rather than to each half; the first end is column
			// 0 of the top row and the last is the final column of the bottom row.
			string rangeFirst = Range.GetRange(Worksheet, top, 0, top, 0).Address(rowAbsolute, columnAbsolute, ReferenceStyle, false, RelativeTo);
		    string rangeLast = Range.GetRange(Worksheet, bottom, WorksheetLimits.MaxColumnNumber, bottom, WorksheetLimits.MaxColumnNumber).Address(rowAbsolute, columnAbsolute, ReferenceStyle, false, RelativeTo);
		    string result = rangeFirst + ":" + rangeLast;
			if (External)
				result = Worksheet.Name + "!" + result;
			return result;
		}

        public override int Count
		{
			get
			{
                // Counts every cell position, not only stored cells: three rows give 3 *
                // MaxColumnsCount.
                return Width * Height;
			}
		}

		/// <include file='Doc/Common.xml' path='/SC/Classes/Class[@name="Range"]/Property[@name="RowHeight"]'/>
		public override double RowHeight
		{
			get
			{
				// int.MaxValue marks that no height has been read yet; the first row fills it, and
				// any later row with a different height makes the result NaN. Stored heights are
				// in twentieths, so 300 on every row reads as 15.0.
				int height = int.MaxValue;

				for(int i = top; i <= bottom; i++)
				{
					if (height.Equals(int.MaxValue))
						height = worksheet.RowInfos[i].Height;

					if(!height.Equals(worksheet.RowInfos[i].Height))
						return double.NaN;
				}

				return TransformHeightToDouble(height); 
			}
			set
			{
				// Each row gets the same converted value, e.g. 15.27 becomes 305 after multiplying
				// by 20 and truncating.
				for (int i = top; i <= bottom; i++)
					worksheet.RowInfos[i].Height = TransformHeightFromDouble(value);
			}
		}

		/// <include file='Doc/Excel.xml' path='/SC/Classes/Class[@name="RowsRange"]/Property[@name="Row"]'/>
		public override int Row
		{
			get { return top; }
		}

		/// <include file='Doc/Excel.xml' path='/SC/Classes/Class[@name="RowsRange"]/Property[@name="Column"]'/>
		public override int Width
		{
			// The full sheet width, whatever rows are covered.
			get { return WorksheetLimits.MaxColumnsCount; }
		}

		/// <include file='Doc/Excel.xml' path='/SC/Classes/Class[@name="RowsRange"]/Property[@name="Height"]'/>
		public override int Height
		{
			get { return bottom - top + 1; }
		}

		/// <include file='Doc/Common.xml' path='/SC/Classes/Class[@name="Range"]/Property[@name="Hidden"]'/>
		public override BooleanWrapper Hidden
		{
			get { 
				// True only when every row is hidden; the first visible row returns false.
				for (int i = top; i <= bottom; i++)
				{
					if (!worksheet.RowInfos[i].Hidden)
						return false;
				}

				return true; 
			}
			// Writes the same value to every row.
			set { 
				for (int i = top; i <= bottom; i++)
					worksheet.RowInfos[i].Hidden = value; 
			}
		}

		/// <include file='Doc/Common.xml' path='/SC/Classes/Class[@name="Range"]/Method[@name="Group"]'/>
		public override void Group()
		{
			// Each row goes one level deeper; no upper bound is checked here.
			for (int i = top; i <= bottom; i++)
				worksheet.RowInfos[i].OutLevel++;
		}

		/// <summary>
		/// Sets outline flags row by row, then hides the whole range.
		/// </summary>
		public void Collapse()
		{
			System.Collections.Generic.Stack<int> st = new System.Collections.Generic.Stack<int>();

			int baseLevel = worksheet.RowInfos[top].OutLevel;

			// The top row's level is the base. A deeper row with neither Collapsed nor Toggle set
			// pushes its level when the stack is empty or holds a shallower level. The first row
			// shallower than the stack top gets Toggle and pops it, and each row's Collapsed
			// becomes the opposite of its Toggle. With levels 1, 2, 2, 1 and no flags set, the
			// first three rows end Collapsed and the fourth gets Toggle and is not Collapsed.
			for (int i = top; i <= bottom; i++)
			{
				if (worksheet.RowInfos[i].OutLevel > baseLevel)
				{
					if(!worksheet.RowInfos[i].Collapsed && !worksheet.RowInfos[i].Toggle)
					{
						if(st.Count == 0 || st.Peek() < worksheet.RowInfos[i].OutLevel)
							st.Push(worksheet.RowInfos[i].OutLevel);
					}
				}

				// A push only happens when the level is deeper than the stack top, so this test
				// cannot fire for the row that just pushed; it fires for a later, shallower row.
				if (st.Count > 0 && st.Peek() > worksheet.RowInfos[i].OutLevel)
				{
					worksheet.RowInfos[i].Toggle = true;
					st.Pop();
				}

				// Assigned on every row, so a row whose Toggle was already true from an earlier
				// call ends up not Collapsed.
				worksheet.RowInfos[i].Collapsed = !worksheet.RowInfos[i].Toggle;
			}

			// Goes through the Hidden setter, so every row, including the top one, is hidden.
			Hidden = true;
		}

		/// <include file='Doc/Common.xml' path='/SC/Classes/Class[@name="Range"]/Method[@name="Ungroup()"]'/>
		public override void Ungroup()
		{
			// Levels stop at 0; rows already at 0 are skipped.
			for (int i = top; i <= bottom; i++)
				if (worksheet.RowInfos[i].OutLevel > 0)
					worksheet.RowInfos[i].OutLevel--;
		}

		/// <include file='Doc/Common.xml' path='/SC/Classes/Class[@name="Range"]/Property[@name="Outline.Level"]'/>
		public override int OutlineLevel
		{
			get
			{
				//all outlines level are equal, so take only top
				return worksheet.RowInfos[top].OutLevel;
			}
			set
			{
				// Every row gets the same level, which keeps the getter's top-row read valid.
				for (int i = top; i <= bottom; i++)
					worksheet.RowInfos[i].OutLevel = value;
			}
		}

		/// <include file='Doc/Common.xml' path='/SC/Classes/Class[@name="Range"]/Property[@name="UseStandardHeight"]'/>
		public override BooleanWrapper UseStandardHeight
		{
			get
			{
				// True only when every row's Height equals DefaultHeight, compared in the stored
				// integer units.
				for (int i = top; i < bottom + 1; i++)
				{
					if (worksheet.RowInfos[i].Height != WorksheetData.RowInfo.DefaultHeight)
						return false;
				}

				return true;
			}
			set
			{
				// Assigning false changes nothing; true resets every row to DefaultHeight.
				if (((bool)value))
					for (int i = top; i < bottom + 1; i++)
					{
						worksheet.RowInfos[i].Height = WorksheetData.RowInfo.DefaultHeight;
					}
			}
		}

		/// <include file='Doc/Common.xml' path='/SC/Classes/Class[@name="Range"]/Property[@name="Font"]'/>
		public override IFont Font
		{
			get
			{
				// Created once per RowsRange; later reads return the same wrapper.
				return font == null ? (font = new FontImplementation(this)) : font;
			}
		}

		/// <include file='Doc/Common.xml' path='/SC/Classes/Class[@name="Range"]/Property[@name="Interior"]'/>
		public override IInterior Interior
		{
			get
			{
				return interior == null ? (interior = new InteriorImplementation(this)) : interior;
			}
		}

		/// <include file='Doc/Common.xml' path='/SC/Classes/Class[@name="Range"]/Property[@name="Borders"]'/>
		public override IBorders Borders
		{
			get
			{
				return borders ?? (borders = new BordersImpl(this));
			}
		}

		/// <summary>
		/// Interior view over the gathered formats; index 0 is the top row's Xf, so every getter
		/// compares against the top row's value.
		/// </summary>
		internal class InteriorImplementation: IInterior
		{
            RowsRange range;
			ArrayList xfs;

            public InteriorImplementation(RowsRange range)
			{
                this.range = range;
				xfs = new ArrayList();

				// Row formats come first, then the formats of the cells the Enumerator yields now;
				// cells stored after this point are not in the list.
				for (int i = range.top; i <= range.bottom; i++)
					xfs.Add(range.worksheet.RowInfos[i].Xf);
				foreach (Cell cell in range)
					xfs.Add(cell.CellXf);
			}

			public Color Color
			{
				get
				{
					// Goes through ColorIndex, so mixed colors give Color.Empty; otherwise the
					// index is looked up in the workbook palette.
					if(ColorIndex == -1)
						return Color.Empty;
					return range.Worksheet.Workbook.Colors[ColorIndex];
				}
                set
				{
					// The color is mapped to a palette index first, then written to all formats
					// through ColorIndex.
					ColorIndex = range.Worksheet.Workbook.Colors.GetColorIndex(value);
				}
			}

			public int ColorIndex
			{
				get
				{
					int index = ((CellXf)xfs[0]).Interior.ColorIndex;
					// Starting at 0 compares the first entry with itself, which is harmless; any
					// mismatch returns -1.
					for (int i = 0; i < xfs.Count; i++)
						if (index != ((CellXf)xfs[i]).Interior.ColorIndex)
							return -1;

					return index;
				}
				set
				{
					foreach (CellXf xfItem in xfs)
						xfItem.Interior.ColorIndex = value;
				}
			}

			public BooleanWrapper InvertIfNegative
			{
				get
				{
					BooleanWrapper invertIfNegative = ((CellXf)xfs[0]).Interior.InvertIfNegative;
					for (int i = 0; i < xfs.Count; i++)
						if (invertIfNegative != ((CellXf)xfs[i]).Interior.InvertIfNegative)
							return BooleanWrapper.Undefined;

					return invertIfNegative;
				}
				set
				{
					foreach (CellXf xfItem in xfs)
						xfItem.Interior.InvertIfNegative = value;
				}
			}

			public Pattern Pattern
			{
				get
				{
					Pattern pattern = ((CellXf)xfs[0]).Interior.Pattern;
					foreach (CellXf xfItem in xfs)
						if (pattern != xfItem.Interior.Pattern)
							return Pattern.Undefined;

					return pattern;
				}
				set
				{
					foreach (CellXf xfItem in xfs)
						xfItem.Interior.Pattern = value;
				}
			}

			public Color PatternColor
			{
				get
				{
					if(PatternColorIndex == -1)
						return Color.Empty;
					return range.Worksheet.Workbook.Colors[PatternColorIndex];
				}
				set
				{
					PatternColorIndex = range.Worksheet.Workbook.Colors.GetColorIndex(value);
				}
			}

			public int PatternColorIndex
			{
				get
				{
					// Same rule as ColorIndex: -1 when any format differs.
					int index = ((CellXf)xfs[0]).Interior.PatternColorIndex;
					foreach (CellXf xfItem in xfs)
						if (index != xfItem.Interior.PatternColorIndex)
							return -1;

					return index;
				}
				set
				{
					foreach (CellXf xfItem in xfs)
						xfItem.Interior.PatternColorIndex = value;
				}
			}
		}

		
		/// <summary>
		/// Same gather-and-compare scheme as the interior view, applied to each format's Font.
		/// </summary>
		internal sealed class FontImplementation: GrapeCity.SharpCells.Implementation.IFont
		{
			readonly ArrayList xfs;
			readonly RowsRange range;

			public FontImplementation(RowsRange range)
			{
				this.range = range;

				xfs = new ArrayList();

				for (int i = range.top; i <= range.bottom; i++)
					xfs.Add(range.worksheet.RowInfos[i].Xf);
				foreach (Cell cell in range)
					xfs.Add(cell.CellXf);
			}

			public GrapeCity.SharpCells.Background Background
			{
				get
				{
					Background bg = ((CellXf)xfs[0]).Font.Background;
					foreach (CellXf cursor in xfs)
						if (bg != cursor.Font.Background)
							return GrapeCity.SharpCells.Background.Undefined;

					return bg;
				}
				set
				{
					foreach (CellXf item in xfs)
						item.Font.Background = value;
				}
			}

			public BooleanWrapper Bold
			{
				get
				{
					BooleanWrapper bold = ((CellXf)xfs[0]).Font.Bold;
					foreach (CellXf cursor in xfs)
						if (bold != cursor.Font.Bold)
							return BooleanWrapper.Undefined;

					return bold;
				}
				set
				{
					foreach (CellXf item in xfs)
						item.Font.Bold = value;
				}
			}

			public Color Color
			{
				get
				{
					int colorIndex = ColorIndex;
					if (colorIndex == -1)
						return Color.Empty;

					return range.Worksheet.Workbook.Colors[colorIndex];
				}
				set
				{
					ColorIndex = range.Worksheet.Workbook.Colors.GetColorIndex(value);
				}
			}

			public int ColorIndex
			{
				get
				{
					int colorIndex = ((CellXf)xfs[0]).Font.ColorIndex;
					foreach (CellXf item in xfs)
						if (colorIndex != item.Font.ColorIndex)
							return -1;

					return colorIndex;
				}
				set
				{
					foreach (CellXf item in xfs)
						item.Font.ColorIndex = value;
				}
			}

			public string FontStyle
			{
				get
				{
					// Mixed styles return null rather than an Undefined marker.
					string fontStyle = ((CellXf)xfs[0]).Font.FontStyle;
					foreach (CellXf cursor in xfs)
						if (fontStyle != cursor.Font.FontStyle)
							return null;

					return fontStyle;
				}
				set
				{
					foreach (CellXf item in xfs)
						item.Font.FontStyle = value;
				}
			}

			public BooleanWrapper Italic
			{
				get
				{
					BooleanWrapper italic = ((CellXf)xfs[0]).Font.Italic;
					foreach (CellXf cursor in xfs)
						if (italic != cursor.Font.Italic)
							return BooleanWrapper.Undefined;

					return italic;
				}
				set
				{
					foreach (CellXf item in xfs)
						item.Font.Italic = value;
				}
			}

			public BooleanWrapper OutlineFont
			{
				get
				{
					BooleanWrapper outlineFont = ((CellXf)xfs[0]).Font.OutlineFont;
					foreach (CellXf cursor in xfs)
						if (outlineFont != cursor.Font.OutlineFont)
							return BooleanWrapper.Undefined;

					return outlineFont;
				}
				set
				{
					foreach (CellXf item in xfs)
						item.Font.OutlineFont = value;
				}
			}

			public BooleanWrapper Shadow
			{
				get
				{
					BooleanWrapper shadow = ((CellXf)xfs[0]).Font.Shadow;
					foreach (CellXf cursor in xfs)
						if (shadow != cursor.Font.Shadow)
							return BooleanWrapper.Undefined;

					return shadow;
				}
				set
				{
					foreach (CellXf item in xfs)
						item.Font.Shadow = value;
				}
			}

			public double Size
			{
				get
				{
					// Mixed sizes return NaN; since NaN never equals itself, callers must test the
					// result with double.IsNaN.
					double size = ((CellXf)xfs[0]).Font.Size;
					foreach (CellXf item in xfs)
						if (size != item.Font.Size)
							return double.NaN;

					return size;
				}
				set
				{
					foreach (CellXf item in xfs)
						item.Font.Size = value;
				}
			}

			public BooleanWrapper Strikethrough
			{
				get
				{
					BooleanWrapper strikethrough = ((CellXf)xfs[0]).Font.Strikethrough;
					foreach (CellXf cursor in xfs)
						if (strikethrough != cursor.Font.Strikethrough)
							return BooleanWrapper.Undefined;

					return strikethrough;
				}
				set
				{
					foreach (CellXf item in xfs)
						item.Font.Strikethrough = value;
				}
			}

			public BooleanWrapper Subscript
			{
				get
				{
					BooleanWrapper subscript = ((CellXf)xfs[0]).Font.Subscript;
					foreach (CellXf cursor in xfs)
						if (subscript != cursor.Font.Subscript)
							return BooleanWrapper.Undefined;

					return subscript;
				}
				set
				{
					foreach (CellXf item in xfs)
						item.Font.Subscript = value;
				}
			}

			public BooleanWrapper Superscript
			{
				get
				{
					BooleanWrapper superscript = ((CellXf)xfs[0]).Font.Superscript;
					foreach (CellXf cursor in xfs)
						if (superscript != cursor.Font.Superscript)
							return BooleanWrapper.Undefined;

					return superscript;
				}
				set
				{
					foreach (CellXf item in xfs)
						item.Font.Superscript = value;
				}
			}

			public UnderlineStyle Underline
			{
				get
				{
					UnderlineStyle underline = ((CellXf)xfs[0]).Font.Underline;
					foreach (CellXf cursor in xfs)
						if (underline != cursor.Font.Underline)
							return UnderlineStyle.Undefined;

					return underline;
				}
				set
				{
					foreach (CellXf item in xfs)
						item.Font.Underline = value;
				}
			}

			/// <summary>
			/// Read-only; returns -4142 when the gathered fonts do not all share one index.
			/// </summary>
			public int Index
			{
				get
				{
					int index = ((CellXf)xfs[0]).Font.Index;
					foreach (CellXf cursor in xfs)
						if (index != cursor.Font.Index)
							return -4142;
					
					return index;
				}
			}

			/// <summary>
			/// Passes the same index to the Rebind of every gathered font.
			/// </summary>
			public void Rebind(int index)
			{
				foreach (CellXf item in xfs)
				{
					item.Font.Rebind(index);
				}
			}
		}

		/// <summary>
		/// Creates enumerator
		/// </summary>
        /// <returns>Enumerator</returns>
		public override IEnumerator GetEnumerator()
		{
			return new Enumerator(this);
		}

		/// <summary>
		/// Visits stored cells column by column: rows top..bottom of column 0, then column 1, and
		/// so on up to MaxColumnNumber, skipping positions where GetCell returns null.
		/// </summary>
		sealed class Enumerator : IEnumerator<Cell>
		{
			RowsRange range;
			WorksheetData ws;
			/// <summary>
			/// currentColumn is -1 before the first MoveNext and again after the last column has
			/// been passed.
			/// </summary>
			int currentRow, currentColumn;
			/// <summary>
			/// True while positioned on the cell just returned, which forces the next Iterate to
			/// step off it before searching.
			/// </summary>
			bool nextCell = false;

			public Enumerator(RowsRange range)
			{
				this.range = range;
				ws = range.Worksheet;
				Reset();
			}

			Cell IEnumerator<Cell>.Current
			{
				// The three-argument GetCell used here can return null, which Iterate treats as an
				// empty position.
				get { return ws.GetCell(currentRow, currentColumn, false); }
			}

			object System.Collections.IEnumerator.Current
			{
				get { return ws.GetCell(currentRow, currentColumn, false); }
			}

			private bool Iterate()
			{
				// For rows 2..3 with cells only at (2,0) and (3,5): the first call finds (2,0) at
				// once. The next call enters the loop because of nextCell, steps to (3,0), wraps
				// to row 2 of column 1, and keeps scanning until (3,5).
				while ((ws.GetCell(currentRow, currentColumn, false) == null && currentColumn != -1) || nextCell)
				{
					nextCell = false;
					currentRow++;
					if (currentRow > range.bottom)
					{
						currentRow = range.top;
						currentColumn++;
					}

                    // Passing the last column ends the walk with currentColumn -1, which also
                    // stops the while condition.
                    if (currentColumn > WorksheetLimits.MaxColumnNumber)
					{
						currentColumn = -1;
						break;
					}
				}

				// A cell is reported only if the walk stopped inside the sheet on a stored cell.
				nextCell = currentColumn != -1 && ws.GetCell(currentRow, currentColumn, false) != null;
				return nextCell;
			}

			public bool MoveNext()
			{
				if (this.currentRow == -1)
				{
					return false;
				}
				else if (this.currentColumn == -1)
				{
					// First call after Reset: start at column 0 of the top row.
					currentRow = range.top;
					currentColumn = 0;
					return Iterate();
				}
				else
				{
					return Iterate();
				}
			}

			public void Reset()
			{
				currentRow = range.top;
				currentColumn = -1;
			}

			public void Dispose()
			{
			}
		}

		/// <summary>
		/// Borders view with the same gathered formats and the same all-agree rule, for the whole
		/// border set and for each side given by BordersIndex.
		/// </summary>
		class BordersImpl: IBorders
		{
			private RowsRange range;
			ArrayList xfs;

			public BordersImpl(RowsRange range)
			{
				this.range = range;
				xfs = new ArrayList();

				for (int i = range.top; i <= range.bottom; i++)
					xfs.Add(range.worksheet.RowInfos[i].Xf);
				foreach (Cell cell in range)
					xfs.Add(cell.CellXf);
			}

			public Color Color
			{
				get
				{
					int colorIndex = this.ColorIndex;
					if (colorIndex == -1)
						return Color.Empty;
					return range.Worksheet.Workbook.Colors[colorIndex];
				}
				set
				{
					this.ColorIndex = range.Worksheet.Workbook.Colors.GetColorIndex(value);
				}
			}

			public int ColorIndex
			{
				get
				{
					int colorIndex = ((CellXf)xfs[0]).Borders.ColorIndex;
					foreach (CellXf cellXf in xfs)
						if (colorIndex != cellXf.Borders.ColorIndex)
							return -1;
					return colorIndex;
				}
				set
				{
					foreach (CellXf xfItem in xfs)
						xfItem.Borders.ColorIndex = value;
				}
			}

			public BorderLineStyle LineStyle
			{
				get
				{
					BorderLineStyle lineStyle = ((CellXf)xfs[0]).Borders.LineStyle;
					foreach (CellXf cursor in xfs)
						if (lineStyle != cursor.Borders.LineStyle)
							return BorderLineStyle.Undefined;
					return lineStyle;
				}
				set
				{
					foreach (CellXf item in xfs)
						item.Borders.LineStyle = value;
				}
			}

			public BorderWeight Weight
			{
				get
				{
					BorderWeight weight = ((CellXf)xfs[0]).Borders.Weight;
					foreach (CellXf cursor in xfs)
						if (weight != cursor.Borders.Weight)
							return BorderWeight.Undefined;

					return weight;
				}
				set
				{
					foreach (CellXf item in xfs)
						item.Borders.Weight = value;
				}
			}

			public Color GetColor(BordersIndex index)
			{
				if (this.GetColorIndex(index) == -1)
					return Color.Empty;
				// Color indexes match on every format here, so the first format's color for that
				// side is returned.
				return ((CellXf)xfs[0]).Borders.GetColor(index);
			}

			public void SetColor(BordersIndex index, Color color)
			{
				// Converted to a palette index and written to every format.
				this.SetColorIndex(index, range.Worksheet.Workbook.Colors.GetColorIndex(color));
			}

			public int GetColorIndex(BordersIndex index)
			{
				int colorIndex = ((CellXf)xfs[0]).Borders.GetColorIndex(index);
				foreach (CellXf cellXf in xfs)
					if (colorIndex != cellXf.Borders.GetColorIndex(index))
						return -1;
				return colorIndex;
			}

			public void SetColorIndex(BordersIndex index, int colorIndex)
			{
				foreach (CellXf xfItem in xfs)
					xfItem.Borders.SetColorIndex(index, colorIndex);
			}

			public BorderLineStyle GetLineStyle(BordersIndex index)
			{
				BorderLineStyle lineStyle = ((CellXf)xfs[0]).Borders.GetLineStyle(index);
				foreach (CellXf cursor in xfs)
					if (lineStyle != cursor.Borders.GetLineStyle(index))
						return BorderLineStyle.Undefined;
				return lineStyle;
			}

			public void SetLineStyle(BordersIndex index, BorderLineStyle lineStyle)
			{
				foreach (CellXf item in xfs)
					item.Borders.SetLineStyle(index, lineStyle);
			}

			public BorderWeight GetWeight(BordersIndex index)
			{
				BorderWeight weight = ((CellXf)xfs[0]).Borders.GetWeight(index);
				foreach (CellXf cursor in xfs)
					if (weight != cursor.Borders.GetWeight(index))
						return BorderWeight.Undefined;

				return weight;
			}

			public void SetWeight(BordersIndex index, BorderWeight borderWeight)
			{
				foreach (CellXf item in xfs)
					item.Borders.SetWeight(index, borderWeight);
			}
		}

		public override bool ShowDetail
		{
			get
			{
				// ShowDetail applies only to a single row.
				if (Height > 1)
					throw new System.NotSupportedException(ErrorMessages.GetString("NotSummary"));

				// When RowSummaryBelow is false, the neighbour at row offset 1 is checked,
				// otherwise the one at -1; its outline level must be exactly one more than this
				// row's. E.g. a level 0 row needs a level 1 neighbour.
				bool direction = false; // up
				if (!worksheet.WsBoolData.RowSummaryBelow)
					direction = true; // down

				if (this[direction ? 1 : -1, 0].EntireRow.OutlineLevel != this.OutlineLevel + 1)
					throw new System.NotSupportedException(ErrorMessages.GetString("NotSummary"));

				// Detail counts as shown when this row's Collapsed flag is clear.
				return !(this.Worksheet.RowInfos[this.Row].Collapsed);
			}
			set
			{
				if (Height > 1)
					throw new System.NotSupportedException(ErrorMessages.GetString("NotSummary"));

				bool direction = false; // up
				if (!worksheet.WsBoolData.RowSummaryBelow)
					direction = true; // down

				if (this[direction ? 1 : -1, 0].EntireRow.OutlineLevel != this.OutlineLevel + 1)
					throw new System.NotSupportedException(ErrorMessages.GetString("NotSummary"));

				this.Worksheet.RowInfos[this.Row].Collapsed = !value;
			}
		}

		//------------------------   HELPERS   -------------------------

		private int TransformHeightFromDouble(double value)
		{
			// Heights are stored as integer twentieths: 12.5 becomes 250, and the cast truncates,
			// so 12.53 also becomes 250.
			return (int)(value * 20d);
		}

		private double TransformHeightToDouble(int width)
		{
			// Inverse of the conversion above: 250 gives 12.5.
			return ((double)width / 20d);
		}

		public override BooleanWrapper Summary
		{
			get
			{
				// above stays true only if every row is a summary row, and below only if none is;
				// a mix gives Undefined. Three rows with one summary row among them give
				// Undefined.
				bool above = true, below = true;
				for (int i = top; i <= bottom; i++)
				{
					if (this.IsSummary(i))
						below = false;
					else
						above = false;
				}

				if (!above && !below)
					return BooleanWrapper.Undefined;
				return above;
			}
		}

		private bool IsSummary(int i)
		{
			// A row without a RowInfo is never a summary.
			WorksheetData.RowInfo rowInfo = worksheet.RowInfos[i];
			if (rowInfo == null)
				return false;

			// With RowSummaryBelow false, row i counts when row i + 1 is exactly one level deeper;
			// otherwise row i - 1 is checked the same way. E.g. level 0 at row 5 and level 1 at
			// row 6 make row 5 a summary.
			if (!worksheet.WsBoolData.RowSummaryBelow)
			{
				WorksheetData.RowInfo rowInfoBelow = worksheet.RowInfos[i + 1];
				if (rowInfoBelow != null && rowInfo.OutLevel + 1 == rowInfoBelow.OutLevel)
					return true;
			}
			else
			{
				WorksheetData.RowInfo rowInfoAbove = worksheet.RowInfos[i - 1];
				if (i != 0 && rowInfoAbove != null && rowInfo.OutLevel + 1 == rowInfoAbove.OutLevel)
					return true;
			}
			return false;
		}

		internal override PageBreak PageBreak
		{
			get
			{
				// Manual only when a break is on this row and spans exactly columns Column through
				// Column + Width - 1.
				foreach (Implementation.HPageBreak item in this.Worksheet.HPageBreaks)
				{
					if (item.Row == this.Row && item.FirstColumn == this.Column && item.LastColumn == this.Column + this.Width - 1)
						return PageBreak.Manual;
				}

				return PageBreak.None;
			}
			set
			{
				if ((int)value == (int)PageBreak.None)
				{
					// Matches are gathered first and removed afterwards, so the collection is not
					// changed while it is enumerated; every break on this row goes, whatever its
					// column span.
					ArrayList delItems = new ArrayList();
					foreach (Implementation.HPageBreak item in this.Worksheet.HPageBreaks)
					{
						if (item.Row == this.Row)
						{
							delItems.Add(item);
						}
					}

					foreach (Implementation.HPageBreak item in delItems)
					{
						worksheet.HPageBreaks.Remove(item);
					}
				}

				else if (value == PageBreak.Manual)
				{
					// Manual adds a break at this row; values other than None and Manual change
					// nothing.
					this.Worksheet.HPageBreaks.Add(new Implementation.HPageBreak(this.Row));
				}
			}
		}

		/// <include file='Doc/Common.xml' path='/SC/Classes/Class[@name="Range"]/Method[@name="Merge()"]'/>
		public override void Merge(bool across)
		{
            // Merging is handed to an AreaRange over the same rows, columns 0 through
            // MaxColumnNumber.
            AreaRange range = new AreaRange(this.Worksheet, top, 0, bottom, WorksheetLimits.MaxColumnNumber);
			range.Merge(across);
		}

	}
}
