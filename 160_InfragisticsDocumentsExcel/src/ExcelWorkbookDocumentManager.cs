using Infragistics.Documents.Excel.Serialization;
using Infragistics.Documents.Excel.Serialization.XLSX.DML;
using Infragistics.Documents.OfficeOpenXml.Core;

namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// The Office Open XML document of a workbook that its parts are read into or written from:
	/// the workbook, and on load the theme's major and minor fonts.
	/// </summary>
	internal class ExcelWorkbookDocumentManager : OfficeDocumentManager
	{
		private readonly ThemePartInfo themePartInfo = new ThemePartInfo();

		internal ExcelWorkbookDocumentManager(Workbook workbook, WorkbookLoadManagerExcel2007.FontCollection majorFonts, WorkbookLoadManagerExcel2007.FontCollection minorFonts, ST_ConformanceClass conformance)
			: base(conformance)
		{
			this.Workbook = workbook;
			this.MajorFonts = majorFonts;
			this.MinorFonts = minorFonts;
		}

		/// <summary>The document of a workbook read from the stream (isLoading) or written to it.</summary>
		internal ExcelWorkbookDocumentManager(Workbook workbook, WorkbookLoadManagerExcel2007.FontCollection majorFonts, WorkbookLoadManagerExcel2007.FontCollection minorFonts, Core.Packaging.IPackageFactory packageFactory, System.IO.Stream stream, bool isLoading, ST_ConformanceClass? conformance)
			: base(packageFactory, stream, isLoading, conformance)
		{
			this.Workbook = workbook;
			this.MajorFonts = majorFonts;
			this.MinorFonts = minorFonts;
		}

		internal Workbook Workbook { get; private set; }

		internal WorkbookLoadManagerExcel2007.FontCollection MajorFonts { get; private set; }

		internal WorkbookLoadManagerExcel2007.FontCollection MinorFonts { get; private set; }

		/// <summary>What the theme part read beside its colours and fonts.</summary>
		internal ThemePartInfo ThemePartInfo { get { return this.themePartInfo; } }
	}

	/// <summary>The format scheme (fills, lines and effects) of the theme that was read.</summary>
	internal sealed class ThemePartInfo
	{
		internal CT_StyleMatrix FormatScheme { get; set; }
	}
}
