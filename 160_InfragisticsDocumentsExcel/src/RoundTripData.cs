namespace Infragistics.Documents.Excel
{
	// Parts of a loaded file that the object model only keeps to write back when the workbook is
	// saved. The loaders that fill them (the XLSX part managers and BIFF records) are not built
	// yet; the object model passes them on without reading them.

	/// <summary>The bytes and type of a picture part kept from a loaded file.</summary>
	internal sealed class ImageData { }

	/// <summary>A pivot table of a worksheet, kept from a loaded file.</summary>
	internal sealed class PivotTableInfo { }

	/// <summary>The control parts of a form control shape, kept from a loaded file.</summary>
	internal sealed class RoundTripControlData { }

	/// <summary>The legacy (VML) drawing data of a shape, kept from a loaded file.</summary>
	internal interface ILegacyShapeData { }

	/// <summary>A workbook that formulas refer to, its sheets by index.</summary>
	internal abstract class WorkbookReferenceBase
	{
		internal abstract FormulaUtilities.WorksheetReference GetWorksheetReference(int worksheetIndex);
	}

	/// <summary>The formulas' own workbook.</summary>
	internal sealed class CurrentWorkbookReference : WorkbookReferenceBase
	{
		private readonly Workbook _workbook;

		internal CurrentWorkbookReference(Workbook workbook)
		{
			_workbook = workbook;
		}

		internal override FormulaUtilities.WorksheetReference GetWorksheetReference(int worksheetIndex)
		{
			return new FormulaUtilities.WorksheetReferenceLocal(_workbook.Worksheets[worksheetIndex]);
		}
	}
}

namespace Infragistics.Documents.Excel.Serialization.BIFF8.EscherRecords
{
	/// <summary>A record of the Office drawing format (Escher), kept from a loaded file.</summary>
	internal interface IEscherRecord { }
}
