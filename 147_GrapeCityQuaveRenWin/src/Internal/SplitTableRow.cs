/*
 * Represents a table row with its own padding, spacing, border widths and row properties, and
 * renders its visible cells. Render first offers the row to the table's TableRender hook and falls
 * back to drawing each visible cell itself. Padding and spacing start at zero, and the row starts
 * visible with a new Border.
 */
using System;
using System.Collections;
using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;

namespace GrapeCity.QuaveRen.Win.Internal
{
	internal class SplitTableRow : Row
	{
		private RowProperties m_tableRowInfo;

		private BorderWidths m_borderWidth;

		private Padding padding;

		private Spacing spacing;

		internal bool hasSplit;

		internal bool isFirstSplitDone = false;

		internal int splitCounter = 0;

		internal SplitTableRow()
		{
			m_tableRowInfo = new RowProperties();
			m_borderWidth = new BorderWidths();
			padding = new Padding();
			spacing = new Spacing();
			base.Visible = true;
			base.Attributes.Border = new Border();
			padding.Value = 0f;
			spacing.Value = 0f;
		}

		internal void Render(IRenderContext context)
		{
			BaseTable table = base.Table;
			// A true result from RowRender means the table's renderer has drawn this row, so the
			// default per-cell rendering is skipped.
			if (table != null && base.Table.TableRender != null && base.Table.TableRender.RowRender(this, context))
			{
				return;
			}
			CellCollection cells = base.Cells;
			int count = cells.Count;
			for (int i = 0; i < count; i++)
			{
				ITableCell iTableCell = cells[i];
				ReportTableCell reportCell = iTableCell as ReportTableCell;
				if (iTableCell.Visible)
				{
					reportCell.Render(context);
				}
			}
		}

		internal Padding CellPadding
		{
			get
			{
				return padding;
			}
			set
			{
				padding = value;
			}
		}

		internal Spacing CellSpacing
		{
			get
			{
				return spacing;
			}
			set
			{
				spacing = value;
			}
		}

		internal BorderWidths BorderWidth
		{
			get
			{
				return m_borderWidth;
			}
			set
			{
				m_borderWidth = value;
			}
		}

		internal RowProperties TableRowInfo
		{
			get
			{
				return m_tableRowInfo;
			}
			set
			{
				m_tableRowInfo = value;
			}
		}

		/// <summary>
		/// Counts only visible cells, so an empty or fully hidden row gives 0.
		/// </summary>
		internal int GetCellCount()
		{
			int num = 0;
			if (base.Cells.Count != 0)
			{
				IEnumerator enumerator = base.Cells.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						if (((ReportTableCell)enumerator.Current).Visible)
						{
							num++;
						}
					}
					return num;
				}
				finally
				{
					IDisposable disposable = enumerator as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
			}
			return num;
		}

		public override Row Clone()
		{
			// Copies cells, attributes, padding and spacing. BorderWidth, TableRowInfo and the
			// split fields keep the defaults set by the constructor.
			SplitTableRow clone = new SplitTableRow();
			clone.Cloned = true;
			clone.Table = base.Table;
			clone.Cells = base.Cells.Clone();
			clone.padding = padding;
			clone.spacing = spacing;
			if (base.Attributes != null)
			{
				clone.Attributes = base.Attributes.Clone();
			}
			return clone;
		}
	}
}
