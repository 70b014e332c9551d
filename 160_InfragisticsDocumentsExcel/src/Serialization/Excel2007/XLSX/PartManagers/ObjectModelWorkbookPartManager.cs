using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Infragistics.Documents.Core;
using Infragistics.Documents.Core.Packaging;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
using Infragistics.Documents.OfficeOpenXml.Excel;
using T = Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions.SpreadsheetMLMain;

namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers
{
	/// <summary>
	/// The workbook part (xl/workbook.xml): its settings, protection, sheets, external
	/// references and defined names. Reading it reads the parts it relates to: the theme, the
	/// styles and the shared strings first, then each sheet's part. Writing it writes those
	/// parts after it: the theme, the styles, the sheets and the shared strings that the sheets
	/// filled.
	/// </summary>
	internal abstract partial class ObjectModelWorkbookPartManagerBase
	{
		private const string MainNamespace = "http://purl.oclc.org/ooxml/spreadsheetml/main/";

		// The sheets read, in the order of the workbook part, with the relationship to their part.
		private List<KeyValuePair<Worksheet, string>> _loadedSheets;

		protected ObjectModelWorkbookPartManagerBase()
		{
			this.RegisterOnElementLoadedCallback(MainNamespace + "workbook", LoadWorkbookElement, true);
			this.RegisterOnChildrenLoadedCallback(MainNamespace + "workbook", LoadWorkbookEndElement, true);
			this.RegisterOnElementLoadedCallback(MainNamespace + "workbookPr", LoadWorkbookPrElement, true);
			this.RegisterOnElementLoadedCallback(MainNamespace + "workbookProtection", LoadWorkbookProtectionElement, true);
			this.RegisterOnElementLoadedCallback(MainNamespace + "sheet", LoadSheetElement, true);
			this.RegisterOnElementLoadedCallback(MainNamespace + "externalReference", LoadExternalReferenceElement, true);
			ObjectModelCommonPartHelpers.RegisterDefinedNamesElementCallbacks(this);
		}

		public ObjectModelExcelDocumentManager ExcelDocumentManager
		{
			get { return (ObjectModelExcelDocumentManager)this.DocumentManager; }
		}

		#region Load

		/// <summary>The theme, the styles and the shared strings are read before the sheets, whose cells refer to them.</summary>
		private static void LoadWorkbookElement(XmlPartManagerBase partManager)
		{
			ObjectModelWorkbookPartManagerBase manager = (ObjectModelWorkbookPartManagerBase)partManager;
			manager._loadedSheets = new List<KeyValuePair<Worksheet, string>>();

			manager.LoadRelatedParts(ObjectModelThemePartManager.DocumentInstance.RelationshipType);
			manager.LoadRelatedParts(ObjectModelStylesPartManager.Instance.RelationshipType);
			manager.LoadRelatedParts(ObjectModelSharedStringsPartManager.Instance.RelationshipType);
		}

		private void LoadRelatedParts(string relationshipType)
		{
			foreach (IPackageRelationship relationship in this.DocumentManager.ActivePart.GetRelationshipsByType(this.DocumentManager.GetRelationshipType(relationshipType)).ToList())
				this.DocumentManager.GetPartData(relationship);
		}

		private static void LoadWorkbookPrElement(XmlPartManagerBase partManager)
		{
			bool date1904;
			T.ReadWorkbookPrElement(partManager, out date1904);
			if (date1904)
				((ObjectModelWorkbookPartManagerBase)partManager).ExcelDocumentManager.Workbook.DateSystem = DateSystem.From1904;
		}

		private static void LoadWorkbookProtectionElement(XmlPartManagerBase partManager)
		{
			bool lockStructure, lockWindows;
			string password, algorithmName, hashValue, saltValue;
			uint? spinCount;
			T.ReadWorkbookProtectionElement(partManager, out lockStructure, out lockWindows, out password, out algorithmName, out hashValue, out saltValue, out spinCount);

			WorkbookLoadManagerExcel2007.LoadWorkbookProtection(((ObjectModelWorkbookPartManagerBase)partManager).ExcelDocumentManager.Workbook.Protection,
				lockStructure, lockWindows, password, algorithmName, hashValue, saltValue, spinCount);
		}

		/// <summary>The sheet is added now, so the defined names can refer to it; its part is read at the workbook's end.</summary>
		private static void LoadSheetElement(XmlPartManagerBase partManager)
		{
			ObjectModelWorkbookPartManagerBase manager = (ObjectModelWorkbookPartManagerBase)partManager;
			string name, state, id;
			uint sheetId;
			T.ReadSheetElement(partManager, out name, out sheetId, out state, out id);

			Worksheet worksheet = manager.ExcelDocumentManager.Workbook.Worksheets.Add(name);
			if (state == "hidden" || state == "veryHidden")
				worksheet.DisplayOptions.Visibility = WorksheetVisibility.Hidden;

			IPackageRelationship relationship = id == null ? null : manager.DocumentManager.GetRelationshipFromActivePart(id);
			if (relationship == null)
				return;

			Uri partUri = System.IO.Packaging.PackUriHelper.ResolvePartUri(relationship.SourceUri, relationship.TargetUri);
			manager.ExcelDocumentManager.LoadManager.AddWorksheetPart(partUri.ToString(), worksheet);
			manager._loadedSheets.Add(new KeyValuePair<Worksheet, string>(worksheet, id));
		}

		/// <summary>The external link part gives the workbook it refers to; formulas number them in this order.</summary>
		private static void LoadExternalReferenceElement(XmlPartManagerBase partManager)
		{
			string id;
			T.ReadExternalReferenceElement(partManager, out id);
			WorkbookReferenceBase reference = partManager.DocumentManager.GetRelationshipDataFromActivePart(id) as WorkbookReferenceBase;
			((ObjectModelWorkbookPartManagerBase)partManager).ExcelDocumentManager.LoadManager.OrderedExternalReferences.Add(reference);
		}

		/// <summary>The names read join the workbook, then each sheet's part is read.</summary>
		private static void LoadWorkbookEndElement(XmlPartManagerBase partManager)
		{
			ObjectModelWorkbookPartManagerBase manager = (ObjectModelWorkbookPartManagerBase)partManager;
			WorkbookLoadManagerExcel2007 loadManager = manager.ExcelDocumentManager.LoadManager;
			foreach (WorkbookLoadManagerExcel2007.NamedReferenceInfo info in loadManager.NamedReferenceInfos)
			{
				// A worksheet's Print_Area name gives its print areas (the name is made again from them on save).
				Worksheet scope = info.Reference.Scope as Worksheet;
				if (scope != null && string.Equals(info.Reference.Name, PrintOptions.PrintAreaName, StringComparison.OrdinalIgnoreCase))
				{
					scope.PrintOptions.LoadPrintAreas(info.Reference);
					continue;
				}

				if (info.Hidden)
					manager.ExcelDocumentManager.Workbook.HiddenNamedReferences.Add(info.Reference);
				else
					manager.ExcelDocumentManager.Workbook.NamedReferences.Add(info.Reference);
			}

			foreach (KeyValuePair<Worksheet, string> sheet in manager._loadedSheets)
				manager.DocumentManager.GetRelationshipDataFromActivePart(sheet.Value);
		}

		#endregion // Load

		#region Save

		/// <summary>
		/// Writes the workbook element, naming each sheet's part by the relationship id it will
		/// get; the parts are written after it, the shared strings last, since the sheets fill them.
		/// </summary>
		protected override WorkItem SaveCore(object context)
		{
			ObjectModelExcelDocumentManager manager = this.ExcelDocumentManager;
			WorkbookSaveManagerExcel2007 saveManager = manager.SaveManager;
			Workbook workbook = manager.Workbook;
			List<Worksheet> sheets = saveManager.Sheets;
			string[] sheetRelationshipIds = new string[sheets.Count];

			T.WriteWorkbookElement(this);
			T.WriteWorkbookPrElement(this, workbook.DateSystem == DateSystem.From1904);
			this.XmlWriteManager.WriteEndElement();
			this.SaveWorkbookProtectionElement(workbook.Protection);

			T.WriteSheetsElement(this);
			for (int i = 0; i < sheets.Count; i++)
			{
				Worksheet worksheet = sheets[i];
				sheetRelationshipIds[i] = "rIdSheet" + (i + 1).ToString(CultureInfo.InvariantCulture);
				string state = worksheet.DisplayOptions.Visibility == WorksheetVisibility.Hidden ? "hidden" : "visible";
				T.WriteSheetElement(this, worksheet.Name, worksheet.SheetId, state, sheetRelationshipIds[i]);
				this.XmlWriteManager.WriteEndElement();
			}
			this.XmlWriteManager.WriteEndElement();

			this.SaveDefinedNamesElement(workbook.CurrentWorkbookReference);
			this.XmlWriteManager.WriteEndElement();

			return manager.CreatePart(ObjectModelThemePartManager.DocumentInstance)
				.Then(() => manager.CreatePart(ObjectModelStylesPartManager.Instance))
				.Then(() => Async.For(0, sheets.Count, 1, i => manager.CreatePart(ObjectModelWorksheetPartManager.Instance, sheets[i], sheetRelationshipIds[i])))
				.Then(() => manager.CreatePart(ObjectModelSharedStringsPartManager.Instance));
		}

		/// <summary>The locks and the hash of the password (that of the workbook's hash algorithm, with its salt and spin count).</summary>
		private void SaveWorkbookProtectionElement(WorkbookProtection protection)
		{
			if (protection.PasswordInfo.IsProtected == false)
				return;

			string algorithmName;
			byte[] hash, salt;
			uint? spinCount;
			bool hasHash = protection.PasswordInfo.GetStrictPasswordValue(out algorithmName, out hash, out salt, out spinCount);
			T.WriteWorkbookProtectionElement(this,
				hasHash ? algorithmName : null,
				hasHash ? Convert.ToBase64String(hash) : null,
				hasHash ? Convert.ToBase64String(salt) : null,
				hasHash ? spinCount : null,
				protection.AllowEditStructure == false,
				protection.AllowEditWindows == false);
			this.XmlWriteManager.WriteEndElement();
		}

		#endregion // Save
	}

	/// <summary>The workbook part of a workbook (.xlsx).</summary>
	internal sealed class ObjectModelWorkbookPartManager : ObjectModelWorkbookPartManagerBase
	{
		public static readonly ObjectModelWorkbookPartManager Instance = new ObjectModelWorkbookPartManager();

		private ObjectModelWorkbookPartManager()
		{
		}
	}

	/// <summary>
	/// The shared string table (xl/sharedStrings.xml): the text of the cells' strings, plain
	/// or with runs of fonts, by the index the cells give.
	/// </summary>
	internal sealed class ObjectModelSharedStringsPartManager : XmlPartManagerBase
	{
		private const string MainNamespace = "http://purl.oclc.org/ooxml/spreadsheetml/main/";

		public static readonly ObjectModelSharedStringsPartManager Instance = new ObjectModelSharedStringsPartManager();

		private ObjectModelSharedStringsPartManager()
		{
			this.RegisterOnElementLoadedCallback(MainNamespace + "si", LoadSiElement, true);
			this.RegisterOnChildrenLoadedCallback(MainNamespace + "si", LoadSiEndElement, true);
			ObjectModelCommonPartHelpers.RegisterFormattedStringElementCallbacks(this);
		}

		public override string ContentType { get { return "application/vnd.openxmlformats-officedocument.spreadsheetml.sharedStrings+xml"; } }

		public override string RelationshipType { get { return "http://schemas.openxmlformats.org/officeDocument/2006/relationships/sharedStrings"; } }

		public override string BasePartName { get { return "/xl/sharedStrings.xml"; } }

		public ObjectModelExcelDocumentManager ExcelDocumentManager
		{
			get { return (ObjectModelExcelDocumentManager)this.DocumentManager; }
		}

		private static void LoadSiElement(XmlPartManagerBase partManager)
		{
			partManager.ContextStack.Push(new FormattedStringElement { UnformattedString = string.Empty });
		}

		/// <summary>A string without runs is kept as plain text.</summary>
		private static void LoadSiEndElement(XmlPartManagerBase partManager)
		{
			FormattedStringElement element = partManager.ContextStack.Get<FormattedStringElement>();
			if (element == null)
				return;

			((ObjectModelSharedStringsPartManager)partManager).ExcelDocumentManager.LoadManager.SharedStringTable.Add(
				element.HasFormatting ? element : new StringElement(element.UnformattedString));
		}

		protected override WorkItem SaveCore(object context)
		{
			WorkbookSaveManagerExcel2007 saveManager = this.ExcelDocumentManager.SaveManager;
			List<StringElement> strings = saveManager.SharedStringElements;

			T.WriteSstElement(this, (uint)saveManager.SharedStringReferenceCount, (uint)strings.Count);
			foreach (StringElement element in strings)
				this.SaveFormattedStringElement(saveManager, element, T.WriteSiElement);
			this.XmlWriteManager.WriteEndElement();
			return null;
		}
	}
}
