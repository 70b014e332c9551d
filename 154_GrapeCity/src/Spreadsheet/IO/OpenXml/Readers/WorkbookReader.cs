using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.CalcEngine;

namespace GrapeCity.Spreadsheet.IO.OpenXml.Readers
{
	/// <summary>
	/// Reads the workbook part (workbook.xml) into the workbook, as the binary WorkbookReader reads
	/// its records, then loads the sheets and parses the formulas once every sheet, link and name is
	/// known. The statics are shared with the binary readers.
	/// </summary>
	internal sealed class WorkbookReader : PackagePartReader<Workbook>
	{
		private const string PersonRelationshipType = "http://schemas.microsoft.com/office/2017/10/relationships/person";
		private const string TableRelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/table";
		private const string PivotTableRelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/pivotTable";

		public override Workbook Load(PackagePart packagePart, ImportContext context, Workbook workbook = null)
		{
			var sheetList = new List<Tuple<PackageRelationship, Worksheet>>();
			var sheets = new DynamicArray<Worksheet>(0);
			var localNames = new List<Tuple<int, DefinedName>>();
			var protection = new WorkbookProtection();
			var sv = workbook._workbookSet.CalculationEngine;
			context._fullCalculateOnLoad = false;
			var formulaEngine = workbook._formulaEngine;
			formulaEngine.StartImporting();
			formulaEngine.AllowUndefinedStructuredObject = (context._options & ImportOptions.Exchangeable) != 0;
			if (workbook._workbookSet._workbooks.Count == 1)
			{
				sv.ResetDefaults(context.CalcFeatures);
			}
			ImportAuthors(context, packagePart, workbook);

			using (XmlReader reader = GetReader(packagePart, true, false))
			{
				int rootDepth = reader.Depth;
				// Taken before the loop: once a child is read, IsEmptyElement tells of that child.
				bool emptyRoot = reader.IsEmptyElement;
				while (!emptyRoot && reader.Read() && !(reader.NodeType == XmlNodeType.EndElement && reader.Depth == rootDepth))
				{
					if (reader.NodeType != XmlNodeType.Element)
						continue;

					int depth = reader.Depth;
					switch (reader.LocalName)
					{
						case "workbookPr":
							while (reader.MoveToNextAttribute())
							{
								switch (reader.LocalName)
								{
									case "date1904":
										workbook._date1904 = reader.ReadAttributeAsBoolean();
										break;
									case "saveExternalLinkValues":
										workbook.SaveLinkValues = reader.ReadAttributeAsBoolean();
										break;
									case "updateLinks":
										workbook.UpdateLinks = reader.Value == "never" ? UpdateLinks.Never : reader.Value == "always" ? UpdateLinks.Always : UpdateLinks.UserSetting;
										break;
								}
							}
							break;
						case "workbookProtection":
							protection.ImportExcel(reader);
							break;
						case "bookViews":
							// Each workbookView is read, so the last one wins, as each BrtBookView does in
							// the binary reader.
							while (reader.Read() && reader.NodeType == XmlNodeType.Element)
							{
								bool empty = reader.IsEmptyElement;
								if (reader.LocalName == "workbookView")
								{
									while (reader.MoveToNextAttribute())
									{
										switch (reader.LocalName)
										{
											case "tabRatio":
												workbook.SheetTabRatio = int.Parse(reader.Value, CultureInfo.InvariantCulture) * 0.001;
												break;
											case "activeTab":
												workbook._activeSheetIndex = int.Parse(reader.Value, CultureInfo.InvariantCulture);
												break;
											case "showHorizontalScroll":
												workbook.ShowHorizontalScroll = reader.ReadAttributeAsBoolean();
												break;
											case "showVerticalScroll":
												workbook.ShowVerticalScroll = reader.ReadAttributeAsBoolean();
												break;
										}
									}
									reader.MoveToElement();
								}
								if (!empty)
									OpenXmlHelper.IgnoreReadingElement(reader);
							}
							break;
						case "sheets":
							// bookViews' activeTab comes first; the first sheet added activates itself, so it is applied after them.
							int activeTab = workbook._activeSheetIndex;
							while (reader.Read() && reader.NodeType == XmlNodeType.Element)
							{
								bool empty = reader.IsEmptyElement;
								var visible = SheetVisibility.Visible;
								int id = 0;
								string name = reader.GetAttribute("name");
								string rId = OpenXmlHelper.GetIdRelationshipAttribute(reader);
								string value = reader.GetAttribute("sheetId");
								if (value != null)
									id = int.Parse(value, CultureInfo.InvariantCulture);
								value = reader.GetAttribute("state");
								if (value == "hidden")
									visible = SheetVisibility.Hidden;
								else if (value == "veryHidden")
									visible = SheetVisibility.VeryHidden;
								var sheet = workbook._worksheets.Add(name, -1, WorksheetType.Worksheet);
								workbook._latestSheetId = Math.Max(workbook._latestSheetId, id);
								sheet._sheetId = id;
								sheet._visible = visible;
								sheetList.Add(new Tuple<PackageRelationship, Worksheet>(string.IsNullOrEmpty(rId) ? null : packagePart.GetRelationship(rId), sheet));
								sheets.Add(sheet);
								if (!empty)
									OpenXmlHelper.IgnoreReadingElement(reader);
							}
							if (activeTab > 0 && activeTab < workbook._worksheets.Count)
								workbook._worksheets[activeTab].Activate(false);
							UpdateIdsForSubWorksheets(workbook);
							break;
						case "externalReferences":
							while (reader.Read() && reader.NodeType == XmlNodeType.Element)
							{
								bool empty = reader.IsEmptyElement;
								string linkRelId = OpenXmlHelper.GetIdRelationshipAttribute(reader);
								var linkPart = string.IsNullOrEmpty(linkRelId) ? null : GetPackagePartFromRelationship(packagePart, linkRelId);
								var linkReader = context._xlsxReader.GetPackagePartReader<ExternalLink>();
								if (linkPart != null && linkReader != null)
								{
									var externalLinkIndex = workbook.CreateExternalLink((Workbook)null);
									workbook._externalLinks[externalLinkIndex] = linkReader.Load(linkPart, context, workbook._externalLinks[externalLinkIndex]);
								}
								reader.MoveToElement();
								if (!empty)
									OpenXmlHelper.IgnoreReadingElement(reader);
							}
							break;
						case "pivotCaches":
							// Each cache definition is registered under its part name, where the pivot
							// table reader looks it up.
							while (reader.Read() && reader.NodeType == XmlNodeType.Element)
							{
								bool empty = reader.IsEmptyElement;
								string cacheRelId = OpenXmlHelper.GetIdRelationshipAttribute(reader);
								var cachePart = string.IsNullOrEmpty(cacheRelId) ? null : GetPackagePartFromRelationship(packagePart, cacheRelId);
								var cacheReader = context._xlsxReader.GetPackagePartReader<Spreadsheet.PivotTables.SpreadsheetPivotCacheDefinition>();
								if (cachePart != null && cacheReader != null && !context.PivotCacheDefs.ContainsKey(cachePart.Uri.OriginalString))
								{
									context.PivotCacheDefs.Add(cachePart.Uri.OriginalString, cacheReader.Load(cachePart, context));
								}
								reader.MoveToElement();
								if (!empty)
									OpenXmlHelper.IgnoreReadingElement(reader);
							}
							break;
						case "definedNames":
							while (reader.Read() && reader.NodeType == XmlNodeType.Element)
							{
								ReadDefinedName(reader, localNames, workbook);
							}
							break;
						case "calcPr":
							bool concurrentCalc = true;
							bool manualCount = false;
							while (reader.MoveToNextAttribute())
							{
								switch (reader.LocalName)
								{
									case "calcMode":
										sv.Calculation = reader.Value == "manual" ? Calculation.Manual : reader.Value == "autoNoTable" ? Calculation.Semiautomatic : Calculation.Automatic;
										break;
									case "fullCalcOnLoad":
										context._fullCalculateOnLoad = reader.ReadAttributeAsBoolean();
										break;
									case "refMode":
										sv.ReferenceStyle = reader.Value == "R1C1" ? ReferenceStyle.R1C1 : ReferenceStyle.A1;
										break;
									case "iterate":
										sv.Iterative = reader.ReadAttributeAsBoolean();
										break;
									case "iterateCount":
										sv.MaximumIterations = int.Parse(reader.Value, CultureInfo.InvariantCulture);
										break;
									case "iterateDelta":
										sv.MaximumChange = double.Parse(reader.Value, CultureInfo.InvariantCulture);
										break;
									case "calcOnSave":
										sv._calculateBeforeSave = reader.ReadAttributeAsBoolean();
										break;
									case "concurrentCalc":
										concurrentCalc = reader.ReadAttributeAsBoolean();
										break;
									case "concurrentManualCount":
										manualCount = true;
										sv.CalculationThreads = int.Parse(reader.Value, CultureInfo.InvariantCulture);
										break;
								}
							}
							// A thread count given in the file picks the manual mode, as BrtCalcProp's
							// fUserSetThreadCount does.
							sv.MultithreadedMode = !concurrentCalc ? MultithreadedMode.Disabled : manualCount ? MultithreadedMode.Manual : MultithreadedMode.Automatic;
							break;
						default:
							ResolveElement(packagePart, context, workbook, reader);
							break;
					}

					reader.MoveToElement();
					if (reader.NodeType == XmlNodeType.Element && reader.Depth == depth)
						OpenXmlHelper.IgnoreReadingElement(reader);
				}
			}

			// Sheet-scoped names wait for the sheet list: localSheetId indexes the sheets element.
			foreach (var localName in localNames)
			{
				if (localName.Item1 < sheets._size)
					workbook._names.AddDefinedName(sheets._innerArray[localName.Item1], localName.Item2);
			}

			LoadPendingObjects(packagePart, context, workbook, sheetList);
			LoadFormulasAfterImport(context, workbook, false);
			formulaEngine.StopImporting();
			formulaEngine.AllowUndefinedStructuredObject = false;
			workbook._protection = protection;
			return workbook;
		}

		/// <summary>
		/// A definedName element: its text is kept as the name's formula and parsed by
		/// LoadFormulasAfterImport (Names.ParseDefinedNames), when every name and sheet is known.
		/// </summary>
		private static void ReadDefinedName(XmlReader reader, List<Tuple<int, DefinedName>> localNames, Workbook workbook)
		{
			var dn = new DefinedName();
			int localSheetId = -1;
			bool empty = reader.IsEmptyElement;
			while (reader.MoveToNextAttribute())
			{
				switch (reader.LocalName)
				{
					case "name":
						dn.Name = reader.Value;
						break;
					case "localSheetId":
						localSheetId = int.Parse(reader.Value, CultureInfo.InvariantCulture);
						break;
					case "comment":
						dn._comment = reader.Value;
						break;
					case "hidden":
						if (reader.ReadAttributeAsBoolean()) dn._flags |= DefinedName.DefinedNameFlags.Hidden;
						break;
					case "function":
						if (reader.ReadAttributeAsBoolean()) dn._flags |= DefinedName.DefinedNameFlags.Macro;
						break;
					case "vbProcedure":
						if (reader.ReadAttributeAsBoolean()) dn._flags |= DefinedName.DefinedNameFlags.VBAMacro;
						break;
					case "xlm":
						if (reader.ReadAttributeAsBoolean()) dn._flags |= DefinedName.DefinedNameFlags.XLMMacro;
						break;
					case "publishToServer":
						if (reader.ReadAttributeAsBoolean()) dn._flags |= DefinedName.DefinedNameFlags.PublishToServer;
						break;
					case "workbookParameter":
						if (reader.ReadAttributeAsBoolean()) dn._flags |= DefinedName.DefinedNameFlags.WorkbookParameter;
						break;
				}
			}
			// A built-in name is written with the _xlnm. prefix; the names keep it as a flag.
			if (dn.Name != null && dn.Name.StartsWith("_xlnm.", StringComparison.Ordinal))
			{
				dn.Name = dn.Name.Substring(6);
				dn._flags |= DefinedName.DefinedNameFlags.BuiltIn;
			}
			reader.MoveToElement();
			dn._refersTo = empty ? null : reader.ReadString();
			dn._dnExpression = new DefinedNameExpression<DefinedName>(dn);
			if (localSheetId < 0)
				workbook._names.AddDefinedName(null, dn);
			else
				localNames.Add(new Tuple<int, DefinedName>(localSheetId, dn));
		}

		/// <summary>
		/// The persons part of the workbook (threaded comment authors) into the workbook's authors.
		/// </summary>
		internal static void ImportAuthors(ImportContext context, PackagePart packagePart, Workbook workbook)
		{
			var personPart = GetPackagePartFromRelationshipType(packagePart, PersonRelationshipType);
			var reader = context._xlsxReader.GetPackagePartReader<Authors>();
			if (personPart != null && reader != null)
			{
				workbook._authors = reader.Load(personPart, context, workbook.Authors);
			}
		}

		/// <summary>
		/// Gives the sub-worksheets of the loaded sheets their ids afresh, as attaching a sheet to a
		/// workbook does, once the file's sheet ids are set.
		/// </summary>
		internal static void UpdateIdsForSubWorksheets(Workbook workbook)
		{
			var worksheets = workbook._worksheets;
			for (int i = 0, n = worksheets.Count; i < n; i++)
			{
				var worksheet = worksheets[i];
				if (worksheet._columnHeader != null)
				{
					worksheet._columnHeader._sheetId = workbook.GenerateSubWorksheetId();
					worksheet._rowHeader._sheetId = workbook.GenerateSubWorksheetId();
					worksheet._columnFooter._sheetId = workbook.GenerateSubWorksheetId();
				}
			}
		}

		/// <summary>
		/// Loads each sheet part by the registered worksheet reader, then the sheet's table and pivot
		/// table parts (a pivot table whose cache is not registered is left out, as its reader
		/// returns null). A sheet without a part (no relationship) stays empty.
		/// </summary>
		internal static void LoadPendingObjects(PackagePart packagePart, ImportContext context, Workbook workbook, List<Tuple<PackageRelationship, Worksheet>> sheetList)
		{
			var worksheetReader = context._xlsxReader.GetPackagePartReader<Worksheet>();
			var tableReader = context._xlsxReader.GetPackagePartReader<Table>();
			var pivotTableReader = context._xlsxReader.GetPackagePartReader<SpreadsheetPivotTable>();
			foreach (var item in sheetList)
			{
				if (item.Item1 == null)
					continue;
				var sheetPart = GetPackagePartFromRelationship(packagePart, item.Item1);
				if (sheetPart == null)
					continue;
				var worksheet = item.Item2;
				worksheetReader.Load(sheetPart, context, worksheet);

				foreach (var rel in sheetPart.GetRelationshipsByType(TableRelationshipType))
				{
					var tablePart = GetPackagePartFromRelationship(sheetPart, rel);
					if (tablePart == null || tableReader == null)
						continue;
					var table = workbook._workbookSet._factory.GetTable();
					table.Worksheet = worksheet;
					worksheet.Tables.AddTable(tableReader.Load(tablePart, context, table));
				}
				foreach (var rel in sheetPart.GetRelationshipsByType(PivotTableRelationshipType))
				{
					var pivotPart = GetPackagePartFromRelationship(sheetPart, rel);
					if (pivotPart == null || pivotTableReader == null)
						continue;
					var pivotTable = pivotTableReader.Load(pivotPart, context, new SpreadsheetPivotTable(worksheet));
					if (pivotTable != null)
						worksheet.PivotTables.Import(context, pivotTable);
				}
			}
			context.Worksheet = null;
		}

		/// <summary>
		/// Parses what the readers kept as text or records: the binary names (isBiff12), every
		/// name's formula, then per sheet the table column, conditional format and validation
		/// formulas.
		/// </summary>
		internal static void LoadFormulasAfterImport(ImportContext context, Workbook workbook, bool isBiff12)
		{
			var biff12Data = context.Biff12Data;
			if (isBiff12 && biff12Data != null && biff12Data.DefinedNameRecordVisitors != null)
			{
				biff12Data.LoadDefinedNames(context);
			}
			workbook._names.ParseDefinedNames(isBiff12, false);

			var worksheets = workbook._worksheets;
			for (int i = 0, n = worksheets.Count; i < n; i++)
			{
				var worksheet = worksheets[i];
				worksheet._listTables?.LoadAfterImport();
				if (isBiff12)
					continue;
				// The binary readers parse these formulas as they read them.
				worksheet._formatConditions?.LoadAfterImport();
				worksheet._dataValidations?.LoadAfterImport(context);
			}
		}

		/// <summary>
		/// The readers count cells on each cell format directly; a format that cells use then holds
		/// its members (font, fill, border, number format, named style) once, as adding it does.
		/// </summary>
		internal static void UpdateStyleDatasReferenceCount(Workbook workbook)
		{
			var styleDatas = workbook._styles._workbookStyleStorage._styleDatas;
			var refCounts = styleDatas._refCounts;
			for (int i = 0, n = styleDatas._valuesLength; i < n; i++)
			{
				if (refCounts[i] > 0)
					styleDatas.IncreaseMemberReferenceCount(ref styleDatas._valueLookup[i]);
			}
		}
	}
}
