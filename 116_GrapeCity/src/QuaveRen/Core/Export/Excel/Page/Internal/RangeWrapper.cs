/*
 * Abstract pass-through over another Range: every member shown forwards to the wrapped instance,
 * for reads and writes alike, so a subclass can change chosen members and inherit the rest. The
 * wrapper holds no state beyond that reference, so changes to cell data, formatting, merges and
 * outlines all land on the wrapped range. Members that return ranges hand back the inner range's
 * own objects, which are not wrapped, so a subclass's overrides do not apply to them.
 */
using GrapeCity.SharpCells;
using GrapeCity.SharpCells.Implementation;
using GrapeCity.SharpCells.MSApi;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	internal abstract class RangeWrapper : GrapeCity.SharpCells.MSApi.Range
	{
		/// <summary>
		/// Set once in the constructor and read by every member; nothing checks it for null, so a
		/// null range fails at the first member used rather than at construction.
		/// </summary>
		private GrapeCity.SharpCells.MSApi.Range range;

		public RangeWrapper(GrapeCity.SharpCells.MSApi.Range range)
		{
			this.range = range;
		}

		/// <summary>
		/// The arguments pass through unchanged, so the address text, including the external sheet
		/// prefix and the relative base, is whatever the wrapped range produces.
		/// </summary>
		public override string Address(bool rowAbsolute, bool columnAbsolute, GrapeCity.SharpCells.ReferenceStyle ReferenceStyle, bool External, GrapeCity.SharpCells.MSApi.Range RelativeTo)
		{
			return range.Address(rowAbsolute,columnAbsolute,ReferenceStyle,External,RelativeTo);
		}

		public override bool AllowEdit
		{
			get
			{
				return range.AllowEdit;
			}
		}

		public override System.Collections.IList Areas
		{
			get
			{
				return range.Areas;
			}
		}

		public override IBorders Borders
		{
			get
			{
				return range.Borders;
			}
		}

		/// <summary>
		/// Internal members such as this one forward too, so code inside the assembly sees the
		/// wrapped range's cell reference, alignment and style through the wrapper.
		/// </summary>
		internal override CellAddress2 CellReference
		{
			get
			{
				return range.CellReference;
			}
		}

		/// <summary>
		/// Like Columns, Rows, CurrentRegion, MergeArea and the indexer, this returns the inner
		/// range's result directly, so reading through it bypasses any subclass override.
		/// </summary>
		public override GrapeCity.SharpCells.MSApi.Range Cells
		{
			get
			{
				return range.Cells;
			}
		}

		public override int Column
		{
			get
			{
				return range.Column;
			}
		}

		public override GrapeCity.SharpCells.MSApi.Range Columns
		{
			get
			{
				return range.Columns;
			}
		}

		public override double ColumnWidth
		{
			get
			{
				return range.ColumnWidth;
			}
			set
			{
				// Writes go straight to the wrapped range; there is no local copy to keep in step.
				range.ColumnWidth = value;
			}
		}

		public override int Count
		{
			get
			{
				return range.Count;
			}
		}

		public override GrapeCity.SharpCells.MSApi.Range CurrentRegion
		{
			get
			{
				return range.CurrentRegion;
			}
		}

		public override IFont Font
		{
			get
			{
				return range.Font;
			}
		}

		public override GrapeCity.SharpCells.MSApi.FormatConditions FormatConditions
		{
			get
			{
				return range.FormatConditions;
			}
		}

		public override string Formula
		{
			get
			{
				return range.Formula;
			}
			set
			{
				range.Formula = value;
			}
		}

		public override GrapeCity.SharpCells.BooleanWrapper FormulaHidden
		{
			get
			{
				return range.FormulaHidden;
			}
			set
			{
				range.FormulaHidden = value;
			}
		}

		public override string FormulaR1C1
		{
			get
			{
				return range.FormulaR1C1;
			}
			set
			{
				range.FormulaR1C1 = value;
			}
		}

		/// <summary>
		/// Group, Ungroup, Merge and Unmerge act on the wrapped range, so outline and merge changes
		/// affect the underlying sheet.
		/// </summary>
		public override void Group()
		{
		    range.Group();
		}

		/// <summary>
		/// Enumeration yields whatever the wrapped range yields, not wrapper instances.
		/// </summary>
		public override System.Collections.IEnumerator GetEnumerator()
		{
			return range.GetEnumerator();
		}

		public override GrapeCity.SharpCells.BooleanWrapper HasFormula
		{
			get
			{
				return range.HasFormula;
			}
		}

		public override int Height
		{
			get
			{
				return range.Height;
			}
		}

		public override GrapeCity.SharpCells.BooleanWrapper Hidden
		{
			get
			{
				return range.Hidden;
			}
			set
			{
				range.Hidden = value;
			}
		}

		internal override HAlign HorizontalAlignment
		{
			get
			{
				return range.HorizontalAlignment;
			}
			set
			{
				range.HorizontalAlignment = value;
			}
		}

		public override System.Collections.IList Hyperlinks
		{
			get
			{
				return range.Hyperlinks;
			}
		}

		public override int IndentLevel
		{
			get
			{
				return range.IndentLevel;
			}
			set
			{
				range.IndentLevel = value;
			}
		}

		public override IInterior Interior
		{
			get
			{
				return range.Interior;
			}
		}

		public override int ListHeaderRows
		{
			get
			{
				return range.ListHeaderRows;
			}
		}

		/// <summary>
		/// Equality is delegated with obj as given, so whether a wrapper equals its inner range or
		/// another wrapper is decided by the inner range's Equals.
		/// </summary>
		public override bool Equals(object obj)
		{
			return range.Equals(obj);
		}

		/// <summary>
		/// Uses the inner range's hash, which matches delegating Equals, so objects the inner
		/// Equals treats as equal to the wrapper get the same hash.
		/// </summary>
		public override int GetHashCode()
		{
			return range.GetHashCode();
		}

		public override GrapeCity.SharpCells.BooleanWrapper Locked
		{
			get
			{
				return range.Locked;
			}
			set
			{
				range.Locked = value;
			}
		}

		public override void Merge(bool across)
		{
		    range.Merge(across);
		}

		/// <summary>
		/// The indices pass through unchanged, so their base and bounds checks are those of the
		/// wrapped range.
		/// </summary>
		public override GrapeCity.SharpCells.MSApi.Range this[int rowIndex,int columnIndex]
		{
			get
			{
				return range[rowIndex,columnIndex];
			}
		}

		public override void Unmerge()
		{
		    range.Unmerge();
		}

		public override void Ungroup()
		{
		    range.Ungroup();
		}

		public override GrapeCity.SharpCells.MSApi.Range MergeArea
		{
			get
			{
				return range.MergeArea;
			}
		}

		public override GrapeCity.SharpCells.BooleanWrapper MergeCells
		{
			get
			{
				return range.MergeCells;
			}
			set
			{
				range.MergeCells = value;
			}
		}

		public override GrapeCity.SharpCells.MSApi.Name Name
		{
			get
			{
				return range.Name;
			}
		}

		public override string NumberFormat
		{
			get
			{
				return range.NumberFormat;
			}
			set
			{
				range.NumberFormat = value;
			}
		}

		internal override IntegerWrapper Orientation
		{
			get
			{
				return range.Orientation;
			}
			set
			{
				range.Orientation = value;
			}
		}

		public override int OutlineLevel
		{
			get
			{
				return range.OutlineLevel;
			}
			set
			{
				range.OutlineLevel = value;
			}
		}

		internal override GrapeCity.SharpCells.PageBreak PageBreak
		{
			get
			{
				return range.PageBreak;
			}
			set
			{
				range.PageBreak = value;
			}
		}

		internal override ReadingOrder ReadingOrder
		{
			get
			{
				return range.ReadingOrder;
			}
			set
			{
				range.ReadingOrder = value;
			}
		}

		public override int Row
		{
			get
			{
				return range.Row;
			}
		}

		public override double RowHeight
		{
			get
			{
				return range.RowHeight;
			}
			set
			{
				range.RowHeight = value;
			}
		}

		public override GrapeCity.SharpCells.MSApi.Range Rows
		{
			get
			{
				return range.Rows;
			}
		}

		public override bool ShowDetail
		{
			get
			{
				return range.ShowDetail;
			}
			set
			{
				range.ShowDetail = value;
			}
		}

		public override GrapeCity.SharpCells.BooleanWrapper ShrinkToFit
		{
			get
			{
				return range.ShrinkToFit;
			}
			set
			{
				range.ShrinkToFit = value;
			}
		}

		internal override CellStyle2 Style
		{
			get
			{
				return range.Style;
			}
		}

		public override GrapeCity.SharpCells.BooleanWrapper Summary
		{
			get
			{
				return range.Summary;
			}
		}

		public override string Text
		{
			get
			{
				return range.Text;
			}
		}

		public override GrapeCity.SharpCells.BooleanWrapper UseStandardHeight
		{
			get
			{
				return range.UseStandardHeight;
			}
			set
			{
				range.UseStandardHeight = value;
			}
		}

		public override GrapeCity.SharpCells.BooleanWrapper UseStandardWidth
		{
			get
			{
				return range.UseStandardWidth;
			}
			set
			{
				range.UseStandardWidth = value;
			}
		}

		public override object Value
		{
			get
			{
				return range.Value;
			}
			set
			{
				range.Value = value;
			}
		}

		internal override VAlign VerticalAlignment
		{
			get
			{
				return range.VerticalAlignment;
			}
			set
			{
				range.VerticalAlignment = value;
			}
		}

		public override int Width
		{
			get
			{
				return range.Width;
			}
		}

		public override GrapeCity.SharpCells.BooleanWrapper WrapText
		{
			get
			{
				return range.WrapText;
			}
			set
			{
				range.WrapText = value;
			}
		}

		/// <summary>
		/// Returns the wrapped range's worksheet object, so reference comparisons against a
		/// WorksheetData, such as the one HPageBreakCollection.Remove makes, see the underlying
		/// sheet.
		/// </summary>
		public override GrapeCity.SharpCells.Implementation.WorksheetData Worksheet
		{
			get
			{
				return range.Worksheet;
			}
		}

		/// <summary>
		/// Forwarded as well, so string formatting and debugging output show the wrapped range.
		/// </summary>
		public override string ToString()
		{
			return range.ToString();
		}
	}
}
