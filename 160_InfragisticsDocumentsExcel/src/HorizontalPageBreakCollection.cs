using System.Collections.Generic;

namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// A collection of <see cref="HorizontalPageBreak"/> instances.
	/// </summary>
	/// <seealso cref="PrintOptions.HorizontalPageBreaks"/>
	/// <seealso cref="HorizontalPageBreak"/>
	public sealed class HorizontalPageBreakCollection : PageBreakCollection<HorizontalPageBreak>
	{
		#region Constructor
		
		internal HorizontalPageBreakCollection( PrintOptions owner ) : base( owner ) { }

		#endregion //Constructor

		#region Methods Overrides
		
		#region IsVertical

		internal override bool IsVertical
		{
			get { return false;  }
		} 
		#endregion

		#endregion Methods Overrides

		#region ShiftPageBreaksVertically

		/// <summary>
		/// Moves or removes horizontal breaks after rows are inserted or deleted, keeping the
		/// collection in row order.
		/// </summary>
		internal void ShiftPageBreaksVertically(CellShiftOperation shiftOperation)
		{
			// Make a copy of this collection since the loop below may update it.
			List<HorizontalPageBreak> copiedPageBreaks = new List<HorizontalPageBreak >( this );

			foreach (HorizontalPageBreak pageBreak in copiedPageBreaks)
			{
				WorksheetRegionAddress regionAddressToShift;

				// A break without a print area is shifted as a one-row region starting at column
				// 0.
				if (pageBreak.PrintArea == null)
				{
					int lastRowIndex = this.Worksheet.Columns.MaxCount - 1;
					regionAddressToShift = new WorksheetRegionAddress(
						pageBreak.FirstRowOnPage,
						pageBreak.FirstRowOnPage,
						(short)0,
						(short)lastRowIndex);
				}
				else
				{
					WorksheetRegion printArea = pageBreak.PrintArea;

					// A print area whose Worksheet is null no longer belongs to a sheet, so its
					// break is dropped instead of shifted.
					if (printArea.Worksheet == null)
					{
						this.Remove(pageBreak);
						continue;
					}

					regionAddressToShift = new WorksheetRegionAddress(
						pageBreak.FirstRowOnPage,
						pageBreak.FirstRowOnPage,
						printArea.FirstColumnInternal,
						printArea.LastColumnInternal);
				}

				ShiftAddressResult shiftResult = shiftOperation.ShiftRegionAddress(ref regionAddressToShift, true);

				if (shiftResult.DidShift)
				{
					// We need to remove and re add the breaks so that the collection will be in sync with the overall 
					// row index order
					this.Remove(pageBreak);

					// A break whose row was deleted stays removed. Otherwise Id takes the shifted
					// row, since FirstRowOnPage reads Id.
					if (shiftResult.IsDeleted == false)
					{
						pageBreak.Id = regionAddressToShift.FirstRowIndex;
						this.AddInternal(pageBreak, false);
					}
				}
			}
		}

		#endregion ShiftPageBreaksVertically
	}
}
