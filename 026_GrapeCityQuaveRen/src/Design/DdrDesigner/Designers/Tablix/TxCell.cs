/*
 * Places one tablix cell on the design grid. It links a TxColumn and a TxRow, takes its width and
 * height from them, and turns ColSpan and RowSpan into inclusive end indices. It also carries its
 * area, the member, body-cell or corner-cell designer behind it, and its CellContents.
 */
using System;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal class TxCell
	{
		private readonly IDesignerHost _designerHost;

		public TxColumn Column { get; set; }
		public TxRow Row { get; set; }

		public Length Width
		{
			get { return Column.Width; }
		}

		public Length Height
		{
			get { return Row.Height; }
		}

		public int ColSpan { get; set; }

		public int RowSpan { get; set; }

		public int StartColumnIndex
		{
			get { return Column.Index; }
		}

		public int StartRowIndex
		{
			get { return Row.Index; }
		}

		/// <summary>
		/// ColSpan 1 ends on the start column; ColSpan 3 starting at column 2 ends at 4. A ColSpan
		/// of 0 gives an end one before the start.
		/// </summary>
		public int EndColumnIndex
		{
			get { return Column.Index + ColSpan - 1; }
		}

		public int EndRowIndex
		{
			get { return Row.Index + RowSpan - 1; }
		}

		public Areas Area { get; set; }
		public TxMemberDesigner Member { get; set; }
		public TxBodyCellDesigner BodyCell { get; set; }
		public TxCornerCellDesigner CornerCell { get; set; }

		public ReportItemDesigner ReportItemDesigner
		{
			get
			{
				// Returns null unless the contents hold a report item that already has a site;
				// only then is the designer host asked for its designer.
				if (Contents == null || Contents.ReportItem == null || Contents.ReportItem.Site == null)
				{
					return null;
				}

				return _designerHost.GetDesigner(Contents.ReportItem) as ReportItemDesigner;
			}
		}

		public ReportItem ReportItem
		{
			get
			{
				if (Contents != null)
					return Contents.ReportItem;
				return null;
			}
		}

		public CellContents Contents { get; set; }

		public TxCell(TxColumn column, TxRow row, IDesignerHost designerHost)
		{
			Column = column;
			Row = row;
			_designerHost = designerHost;
		}
	}
}
