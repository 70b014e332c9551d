using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Export;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
	/// <summary>
	/// The export filters of the section document, found by their type names in this assembly.
	/// </summary>
	internal partial class RdfDocumentModel
	{
		/// <summary>
		/// Creates the section export filter for the options' export type and sets its properties
		/// from the options' settings (property name, invariant text); null when the type has no
		/// section export.
		/// </summary>
		private static IDocumentExport CreateExport(ExportOptions options)
		{
			var typeName = ExportTypeName(options.Type);
			var type = typeName == null ? null : typeof(RdfDocumentModel).Assembly.GetType(typeName, false, true);
			var export = type == null ? null : Activator.CreateInstance(type) as IDocumentExport;
			if (export == null || options.Settings == null)
				return export;
			foreach (var setting in options.Settings)
			{
				var property = TypeDescriptor.GetProperties(export).Find(setting.Key, true);
				if (property == null || property.IsReadOnly)
					continue;
				property.SetValue(export, property.Converter.ConvertFromInvariantString(setting.Value));
			}
			return export;
		}

		/// <summary>
		/// Releases an export filter made by <see cref="CreateExport"/>.
		/// </summary>
		private static void DisposeExport(IDocumentExport export, ExportOptions options)
		{
			(export as IDisposable)?.Dispose();
		}

		private static string ExportTypeName(ExportType type)
		{
			switch (type)
			{
				case ExportType.Image:
					return "GrapeCity.QuaveRen.Export.Image.Tiff.Section.TiffExport";
				case ExportType.Pdf:
					return "GrapeCity.QuaveRen.Export.Pdf.Section.PdfExport";
				case ExportType.Html:
					return "GrapeCity.QuaveRen.Export.Html.Section.HtmlExport";
				case ExportType.Word:
					return "GrapeCity.QuaveRen.Export.Word.Section.RtfExport";
				case ExportType.Xls:
					return "GrapeCity.QuaveRen.Export.Excel.Section.XlsExport";
				case ExportType.Xml:
					return "GrapeCity.QuaveRen.Export.Xml.Section.TextExport";
				default:
					return null;
			}
		}
	}
}
