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

	/// <summary>A workbook that formulas of a file being loaded refer to by index.</summary>
	internal abstract class WorkbookReferenceBase { }
}

namespace Infragistics.Documents.Core.Packaging
{
	/// <summary>A relationship between parts of a package, kept from a loaded file.</summary>
	internal interface IPackageRelationship { }
}

namespace Infragistics.Documents.Excel.Serialization.BIFF8.EscherRecords
{
	/// <summary>A record of the Office drawing format (Escher), kept from a loaded file.</summary>
	internal interface IEscherRecord { }
}
