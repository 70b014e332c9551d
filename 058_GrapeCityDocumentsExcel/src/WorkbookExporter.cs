/*
 * Writes a workbook into a new package on a stream, one part writer after another. WriteParts
 * first brings refreshed pivot tables up to date. It can temporarily add a summary sheet and sets
 * up a fresh ValueTable that the writers and BuildMetadata share. Content types are written last,
 * once every part exists. Afterwards it clears static drawing and image state and restores the
 * sheet list, active sheet and selection.
 */
using System.Collections.Generic;
using System.IO;
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel
{
	internal class WorkbookExporter
	{
		public static IStreamOpener PackageProvider
		{
			get
			{
				return ApplicationContext.Services.PackageFactory as IStreamOpener;
			}
		}

		public static void Save(WorkbookDocument workbook, Stream stream, bool withSummarySheet, CommentOptions options, SaveFileFormat format)
		{
			using (IPackageArchive archive = WorkbookExporter.PackageProvider.Open(stream, StreamAccessMode.Create, true))
			{
				WorkbookExporter.WriteParts(archive, workbook, withSummarySheet, options, format);
			}
		}

		public static void WriteParts(IPackageArchive archive, WorkbookDocument workbook, bool withSummarySheet, CommentOptions options, SaveFileFormat format)
		{
			// true only for Xlsm; passed to the relationship and part writers that handle the
			// macro project.
			bool flag = format == SaveFileFormat.Xlsm;
			foreach (Worksheet3 sheet in workbook.Sheets)
			{
				// Only pivot tables marked as refreshed recollect changes and rebuild subtotal
				// groups before anything is written.
				foreach (PivotTable2 pivotTable in ((PivotTableManager)sheet.DataTables).Tables)
				{
					if (pivotTable.HasRefreshed)
					{
						pivotTable.CollectChanges();
						pivotTable.BuildSubtotalGroups();
					}
				}
			}
			Worksheet3 activeSheet = null;
			HashSet<string> selectedSheetNames = null;
			// The active sheet and a case-insensitive copy of the selected names are saved first
			// because InsertSummarySheet may change them; they are put back at the end.
			if (withSummarySheet)
			{
				activeSheet = workbook.ActiveSheet2;
				selectedSheetNames = new HashSet<string>(workbook.SelectedSheetNames, System.StringComparer.OrdinalIgnoreCase);
				workbook.InsertSummarySheet(false);
			}
			// The writers below share this table through SheetModel.Options, and BuildMetadata
			// reads it after the stylesheet is written; it is reset to null at the end.
			workbook.SheetModel.Options = new ValueTable();
			PackageRelationshipsWriter.WritePackageRelationships(archive, workbook);
			StyleRegistry styleRegistry = VmlDrawingWriter.BuildVmlDrawings(archive, workbook);
			DrawingXmlWriter2.WriteSheetDrawing(archive, workbook, styleRegistry);
			SpreadsheetWriter.WriteWorksheetPart(archive, workbook, options, styleRegistry);
			TableXmlWriter.WriteTables(archive, workbook);
			SharedStringsWriter.WriteSharedStrings(archive, workbook);
			WorkbookXmlWriter.Write(archive, workbook, options);
			StyleSheetWriter.WriteStyleSheet(archive, workbook, options);
			WorkbookExporter.BuildMetadata(workbook);
			WorkbookRelationshipsWriter.Write(archive, workbook, flag);
			PackagePartWriter.WriteVbaRelationships(archive, workbook, flag);
			ThemeXmlWriter.WriteThemePart(archive, workbook.RenderContext.Styles.ThemeSettings);
			ThemeRelationshipWriter.WriteThemeRelationships(archive, workbook.RenderContext.Styles.ThemeSettings);
			PersonListWriter.WritePersons(archive, workbook);
			CommentsPartWriter.WriteComments(archive, workbook);
			ThreadedCommentsWriter.WriteThreadedComments(archive, workbook);
			PivotXmlWriter.WritePivotCacheDefinitions(archive, workbook);
			PivotXmlWriter.WritePivotCacheRelationships(archive, workbook);
			PivotXmlWriter.WritePivotCacheRecords(archive, workbook);
			PivotXmlWriter.WritePivotTables(archive, workbook);
			PivotXmlWriter.WritePivotTableRelationships(archive, workbook);
			DocumentPropertiesWriter.WriteDocumentProperties(archive, workbook);
			CustomXmlPartWriter.WriteCustomXmlParts(archive, workbook);
			ConnectionsWriter.WriteConnections(archive, workbook);
			ExternalLinkWriter.WriteExternalLinks(archive, workbook);
			PrinterSettingsWriter.WritePrinterSettings(archive, workbook);
			SlicerWriter.WriteSlicerCaches(archive, workbook);
			SlicerWriter.WriteSlicers(archive, workbook);
			WorkbookExporter.WriteCustomPropertyParts(archive, workbook);
			SheetRelationshipsWriter.WriteSheetRelationships(archive, workbook);
			PackagePartWriter.WriteParts(archive, workbook, flag);
			MetadataWriter.WriteMetadata(archive, workbook);
			RichDataWriter.WriteRichData(archive, workbook);
			// Written after all other parts so every part added above can be listed.
			PackageContentTypes.WriteContentTypes(archive, workbook, format);
			// These clean-up steps run only when every writer returns normally; an exception skips
			// them and leaves the summary sheet in place.
			DrawingXmlWriter2.ResetThreadLists();
			ImageStore.ClearImages();
			workbook.SheetModel.Options = null;
			if (withSummarySheet)
			{
				workbook.ActiveSheet2 = activeSheet;
				workbook.SelectedSheetNames.Clear();
				foreach (string item in selectedSheetNames)
				{
					workbook.SelectedSheetNames.Add(item);
				}
				// Relies on the summary sheet being the last sheet in the collection.
				workbook.Sheets.RemoveAt(workbook.Sheets.Count - 1);
			}
		}

		/// <summary>
		/// Options is non-null here because WriteParts assigned a new ValueTable. With 3 records
		/// after BuildRecords, the rich value part gets indexes [0, 1, 2]. Parent becomes the
		/// builder only when it has feature properties; otherwise it is cleared to null.
		/// </summary>
		private static void BuildMetadata(WorkbookDocument workbook)
		{
			MetadataBuilder builder = new MetadataBuilder();
			if (workbook.IsDeferred)
			{
				builder.AddDynamicArrayPart();
			}
			ValueTable valueTable = workbook.SheetModel.Options;
			valueTable.BuildRecords();
			if (valueTable != null && valueTable.Records != null && valueTable.Records.Count > 0)
			{
				List<int> list = new List<int>();
				for (int i = 0; i < valueTable.Records.Count; i++)
				{
					list.Add(i);
				}
				builder.AddRichValuePart(list);
			}
			if (builder.FeatureProperties.Count > 0)
			{
				workbook.Parent = builder;
				return;
			}
			workbook.Parent = null;
		}

		/// <summary>
		/// Numbers the parts xl/customPropertyN.bin from 1 across all sheets in enumeration order,
		/// one per imageData entry. A sheet with two entries followed by one with one gives parts
		/// 1, 2 and 3.
		/// </summary>
		private static void WriteCustomPropertyParts(IPackageArchive archive, WorkbookDocument workbook)
		{
			int num = 1;
			foreach (Worksheet3 sheet in workbook.EnumerateSheets(false))
			{
				foreach (KeyValuePair<string, byte[]> keyValuePair in sheet.imageData)
				{
					string str = "xl/customProperty";
					int index = num++;
					using (Stream stream = archive.GetEntry(str + index.ToString() + ".bin").OpenStream())
					{
						BinaryWriter binaryWriter = new BinaryWriter(stream);
						binaryWriter.Write(keyValuePair.Value);
						binaryWriter.Flush();
					}
				}
			}
		}
	}
}
