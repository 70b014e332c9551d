/*
 * Picks a workbook writer for an output format. The binary format is written by the workbook
 * itself, and both Open XML variants go through an exporter set to the chosen standard. Callers
 * get an IExcelSerializer and call Save with the workbook, a target stream, a name and an
 * encryption delegate.
 */
using System;
using System.IO;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers;
using GrapeCity.QuaveRen.Export.Excel.Page;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Serialization
{
	static class ExcelSerializersFactory
	{
		public static IExcelSerializer GetSerializer(ExcelOutputFormat outputFormat)
		{
			switch (outputFormat)
			{
				case ExcelOutputFormat.Biff:
					return new BiffExcelSerializer();
				case ExcelOutputFormat.OpenXmlStrict:
					return new OpenXmlExcelSerializer(OpenXmlStandard.Strict);
				case ExcelOutputFormat.OpenXmlTransitional:
					return new OpenXmlExcelSerializer(OpenXmlStandard.Transitional);
				default:
					// Any other format gives null, so a caller has to check the result before
					// calling Save.
					return null;
			}
		}

		private class BiffExcelSerializer : IExcelSerializer
		{
			public void Save(ExcelWorkbook workbook, Stream stream, string name, Action<Stream, Stream, string> encriptionTool)
			{
				// The name gains an .xls extension and is passed as a relative Uri; for example,
				// "Report" becomes "Report.xls".
				workbook.SaveToStream(stream,
					new Uri(name + ".xls", UriKind.Relative));
			}
		}

		private class OpenXmlExcelSerializer : IExcelSerializer
		{
			private readonly OpenXmlStandard _standard;

			public OpenXmlExcelSerializer(OpenXmlStandard standard)
			{
				_standard = standard;
			}

			public void Save(ExcelWorkbook workbook, Stream stream, string name, Action<Stream, Stream, string> encriptionTool)
			{
				// The standard chosen by the factory is set on a new exporter for each Save call,
				// and the encryption delegate is passed through to it.
				new OpenXmlExcelExport
				{
					OpenXmlStandard = _standard
				}.Export(workbook, stream, encriptionTool);
			}
		}
	}

}
