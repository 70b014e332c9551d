using System;

namespace Infragistics.Documents.Excel.Charts
{
	/// <summary>
	/// A chart or a part of one: it reaches its chart, holds formulas that refer to cells, and
	/// moves them along when the cells they refer to move.
	/// </summary>
	internal interface IChartObject
	{
		WorksheetChart Chart { get; }

		bool IsReferencingAnythingInRegion(Worksheet ws, WorksheetRegionAddress region);

		void IterateFormulas(Action<Sheet, Formula> callback);

		void OnPropertyChanged();

		void OnShiftRegion(Action<IChartObject, object> callback, CellShiftOperation shiftOperation, ICellShiftOperationOverride operationOverride);

		object UndoShift(object context);

		void VerifyFormulas(Worksheet removedWorksheet);
	}

	/// <summary>How one entry of a chart's legend looks.</summary>
	internal interface ILegendEntry
	{
		ChartFillBase BorderFill { get; }

		ChartFillBase Fill { get; }

		IWorkbookFont Font { get; }

		ChartFillBase FontFill { get; }

		string[] Names { get; }
	}
}
