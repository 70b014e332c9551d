/*
 * Loads a workbook from a package stream opened for reading, running the part readers in an order
 * where later steps use earlier results. Theme and styles, rich values and metadata come first,
 * then shared strings, persons and the main workbook load. The lists filled by WorkbookLoader.Load
 * feed external links and embedded images. ImportOptions flags decide which groups run.
 * ResolveMetadataValues turns metadata value links into error values or image keys stored in
 * workbook.Parent.Extras.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace GrapeCity.Documents.Excel
{
	internal static class WorkbookSerializer
	{
		public static IStreamOpener CalcEngine
		{
			get
			{
				return ApplicationContext.Services.PackageFactory as IStreamOpener;
			}
		}

		internal static void WriteWorkbook(WorkbookDocument workbook, Stream stream, ImportOptions options, bool loadControls)
		{
			using (IPackageArchive archive = WorkbookSerializer.CalcEngine.Open(stream, StreamAccessMode.Read, true))
			{
				// When the license row limit is already reached, nothing is read and the workbook
				// is left as it was.
				if (LicenseChecker.Instance.IsRowLimitReached)
				{
					return;
				}
				XmlSignatureReader.VerifySignatures(archive, stream, workbook);
				if (options.HasStyle)
				{
					ThemePartReader.ReadTheme(archive, workbook.RenderContext.Styles);
					StylesheetReader.ReadStylesheet(archive, workbook.RenderContext.Layout);
				}
				RichValueReader.LoadRichValues(archive, workbook);
				MetadataReader.LoadMetadata(archive, workbook);
				WorkbookSerializer.ResolveMetadataValues(workbook);
				if (options.HasData)
				{
					SharedStringsReader.ReadSharedStrings(archive, workbook.FormulaTable, workbook.CellFormats, workbook.DataTable);
				}
				if (options.IsNone)
				{
					ControlPartWriter.WriteControlParts(archive, workbook, loadControls);
				}
				PersonsPartReader.ReadPersons(archive, workbook);
				List<string> list = new List<string>();
				Dictionary<object, string> dictionary = new Dictionary<object, string>();
				// list and dictionary are filled here; list is used by ExternalLinkReader, and
				// dictionary by EmbeddedImageLoader.
				WorkbookLoader.Load(archive, workbook, options, list, dictionary);
				if (options.IsNone)
				{
					CustomXmlPartReader.ReadCustomXmlParts(archive, workbook);
					ConnectionsPartReader.ReadConnections(archive, workbook);
					EmbeddedImageLoader.ImportImages(archive, workbook, dictionary);
					XmlSignatureReader.LoadSignatures(archive, workbook);
				}
				if (options.HasFormulas)
				{
					ExternalLinkReader.ReadExternalLinks(archive, workbook, list);
					foreach (Worksheet3 sheet in workbook.Sheets)
					{
						sheet.Tables.Recalculate();
					}
				}
				if (options.IsNone)
				{
					DocumentPropertiesReader.ReadDocumentProperties(archive, workbook);
				}
				// Layout is applied unless OverwriteExisting is set or iterative calculation is
				// on.
				if (!options.OverwriteExisting && !workbook.CalculationEngine.IterativeCalculations)
				{
					workbook.ApplyLayout();
				}
			}
		}

		/// <summary>
		/// Does nothing without value links or without loaded records. Otherwise Extras gets one
		/// entry per link in the same order, with null for links that could not be resolved.
		/// </summary>
		private static void ResolveMetadataValues(WorkbookDocument workbook)
		{
			if (workbook.Parent == null || workbook.Parent.ValueLinks == null || workbook.Parent.ValueLinks.Count == 0)
			{
				return;
			}
			if (workbook.SheetModel == null || workbook.SheetModel.Options == null || workbook.SheetModel.Options.Records == null)
			{
				return;
			}
			List<object> list = new List<object>();
			foreach (PartLink link in workbook.Parent.ValueLinks)
			{
				list.Add(WorkbookSerializer.ResolveMetadataValue(workbook, link));
			}
			workbook.Parent.Extras = list;
		}

		private static object ResolveMetadataValue(WorkbookDocument workbook, PartLink link)
		{
			// PartIndex is 1-based: a PartIndex of 1 uses Parts[0]. The chain runs entry to record
			// to record type, and only the _error and _webimage type names give a value.
			RichValuePart part = workbook.Parent.Parts[link.PartIndex - 1] as RichValuePart;
			if (part == null)
			{
				return null;
			}
			RichValueEntry entry = part.Entries[link.Position];
			ValueRecord record = workbook.SheetModel.Options.Records[entry.Index];
			RecordType recordType = workbook.SheetModel.Options.Types[record.Index];
			if (recordType.name == "_error")
			{
				return WorkbookSerializer.CreateErrorValue(record, recordType);
			}
			if (recordType.name == "_webimage")
			{
				return WorkbookSerializer.CreateWebImageValue(record, recordType);
			}
			return null;
		}

		/// <summary>
		/// Field names come from the record type and values from the record at the same position.
		/// For example, type fields [WebImageIdentifier, Text] with record fields ["3", "x"] give
		/// First 3 and Label "x". Unknown names are ignored.
		/// </summary>
		private static object CreateWebImageValue(ValueRecord record, RecordType recordType)
		{
			RangeKey key = new RangeKey();
			for (int i = 0; i < recordType.Fields.Count; i++)
			{
				string fieldName = recordType.Fields[i].Name;
				if (fieldName == "WebImageIdentifier")
				{
					key.First = Convert.ToInt32(record.Fields[i]);
				}
				else if (fieldName == "CalcOrigin")
				{
					key.Second = Convert.ToInt32(record.Fields[i]);
				}
				else if (fieldName == "ComputedImage")
				{
					key.Flag = FormulaUtil.ParseBoolean(record.Fields[i]);
				}
				else if (fieldName == "ImageSizing")
				{
					key.Count = Convert.ToInt32(record.Fields[i]);
				}
				else if (fieldName == "Text")
				{
					key.Label = record.Fields[i];
				}
			}
			return key;
		}

		/// <summary>
		/// Uses the first errorType field. The codes "8", "13", "15", "10" and "9" map to the
		/// errors below as coded; a missing field or any other code gives null.
		/// </summary>
		private static object CreateErrorValue(ValueRecord record, RecordType recordType)
		{
			int num = -1;
			for (int i = 0; i < recordType.Fields.Count; i++)
			{
				if (recordType.Fields[i].Name == "errorType")
				{
					num = i;
					break;
				}
			}
			if (num == -1)
			{
				return null;
			}
			if (record.Fields[num] == "8")
			{
				return CalcError.Spill;
			}
			if (record.Fields[num] == "13")
			{
				return CalcError.Calc;
			}
			if (record.Fields[num] == "15")
			{
				return CalcError.Busy;
			}
			if (record.Fields[num] == "10")
			{
				return CalcError.Blocked;
			}
			if (record.Fields[num] == "9")
			{
				return CalcError.Connect;
			}
			return null;
		}
	}
}
