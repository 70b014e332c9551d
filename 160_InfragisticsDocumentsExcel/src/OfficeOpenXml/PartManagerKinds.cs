// The kinds of parts of an Office Open XML package that the object-model part managers read and
// write: the content type, relationship type and part name of each (ECMA-376 Part 1 and 2). The
// object-model managers hold what each part is read into and written from.
namespace Infragistics.Documents.OfficeOpenXml.Core.PartManagers
{
	/// <summary>The core properties (docProps/core.xml): title, author, dates.</summary>
	internal abstract class CorePropertiesPartManager : XmlPartManagerBase
	{
		public override string ContentType { get { return "application/vnd.openxmlformats-package.core-properties+xml"; } }

		public override string RelationshipType { get { return "http://schemas.openxmlformats.org/package/2006/relationships/metadata/core-properties"; } }

		public override string BasePartName { get { return "/docProps/core.xml"; } }
	}

	/// <summary>The extended properties (docProps/app.xml): application, company, manager.</summary>
	internal abstract class ExtendedPropertiesPartManager : XmlPartManagerBase
	{
		public override string ContentType { get { return "application/vnd.openxmlformats-officedocument.extended-properties+xml"; } }

		public override string RelationshipType { get { return "http://schemas.openxmlformats.org/officeDocument/2006/relationships/extended-properties"; } }

		public override string BasePartName { get { return "/docProps/app.xml"; } }
	}

	/// <summary>A custom XML data item, kept as its bytes.</summary>
	internal abstract class CustomXmlItemPartManager : PartManagerBase
	{
		public override string ContentType { get { return "application/xml"; } }

		public override string RelationshipType { get { return "http://schemas.openxmlformats.org/officeDocument/2006/relationships/customXml"; } }

		public override string BasePartName { get { return "/customXml/item.xml"; } }

		public override bool IsSinglePart { get { return false; } }
	}

	/// <summary>The properties of a custom XML data item, kept as its bytes.</summary>
	internal abstract class CustomXmlItemPropsPartManager : PartManagerBase
	{
		public override string ContentType { get { return "application/vnd.openxmlformats-officedocument.customXmlProperties+xml"; } }

		public override string RelationshipType { get { return "http://schemas.openxmlformats.org/officeDocument/2006/relationships/customXmlProps"; } }

		public override string BasePartName { get { return "/customXml/itemProps.xml"; } }

		public override bool IsSinglePart { get { return false; } }
	}

	/// <summary>The VBA project of a macro-enabled workbook, kept as its bytes.</summary>
	internal abstract class VbaProjectPartManager : PartManagerBase
	{
		public override string ContentType { get { return "application/vnd.ms-office.vbaProject"; } }

		public override string RelationshipType { get { return "http://schemas.microsoft.com/office/2006/relationships/vbaProject"; } }

		public override string BasePartName { get { return "/xl/vbaProject.bin"; } }
	}

	/// <summary>The legacy (VML) drawing of a sheet: comment boxes, form controls, header and footer pictures.</summary>
	internal abstract class VmlDrawingPartManager : XmlPartManagerBase
	{
		private readonly bool _shouldWriteXmlDeclaration;

		protected VmlDrawingPartManager(bool shouldWriteXmlDeclaration)
		{
			_shouldWriteXmlDeclaration = shouldWriteXmlDeclaration;
		}

		protected override bool ShouldWriteXmlDeclaration { get { return _shouldWriteXmlDeclaration; } }

		public override string ContentType { get { return "application/vnd.openxmlformats-officedocument.vmlDrawing"; } }

		public override string RelationshipType { get { return "http://schemas.openxmlformats.org/officeDocument/2006/relationships/vmlDrawing"; } }

		public override string BasePartName { get { return "/xl/drawings/vmlDrawing.vml"; } }

		public override bool IsSinglePart { get { return false; } }
	}

	/// <summary>The theme manager part of a theme kept beside the document's own.</summary>
	internal abstract class ThemeManagerPartManager : XmlPartManagerBase
	{
		public override string ContentType { get { return "application/vnd.openxmlformats-officedocument.themeManager+xml"; } }

		public override string RelationshipType { get { return "http://schemas.openxmlformats.org/officeDocument/2006/relationships/themeManager"; } }

		public override string BasePartName { get { return "/theme/theme/themeManager.xml"; } }
	}
}

namespace Infragistics.Documents.OfficeOpenXml.Excel.PartManagers
{
	using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
	/// <summary>A worksheet (xl/worksheets/sheetN.xml).</summary>
	internal abstract class WorksheetPartManager : XmlPartManagerBase
	{
		public override string ContentType { get { return "application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml"; } }

		public override string RelationshipType { get { return "http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet"; } }

		public override string BasePartName { get { return "/xl/worksheets/sheet.xml"; } }

		public override bool IsSinglePart { get { return false; } }
	}

	/// <summary>A chartsheet (xl/chartsheets/sheetN.xml).</summary>
	internal abstract class ChartsheetPartManager : XmlPartManagerBase
	{
		public override string ContentType { get { return "application/vnd.openxmlformats-officedocument.spreadsheetml.chartsheet+xml"; } }

		public override string RelationshipType { get { return "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chartsheet"; } }

		public override string BasePartName { get { return "/xl/chartsheets/sheet.xml"; } }

		public override bool IsSinglePart { get { return false; } }
	}

	/// <summary>A table of a worksheet (xl/tables/tableN.xml).</summary>
	internal abstract class TablePartManager : XmlPartManagerBase
	{
		public override string ContentType { get { return "application/vnd.openxmlformats-officedocument.spreadsheetml.table+xml"; } }

		public override string RelationshipType { get { return "http://schemas.openxmlformats.org/officeDocument/2006/relationships/table"; } }

		public override string BasePartName { get { return "/xl/tables/table.xml"; } }

		public override bool IsSinglePart { get { return false; } }
	}

	/// <summary>A workbook that formulas refer to (xl/externalLinks/externalLinkN.xml).</summary>
	internal abstract class ExternalLinkPartManager : XmlPartManagerBase
	{
		public override string ContentType { get { return "application/vnd.openxmlformats-officedocument.spreadsheetml.externalLink+xml"; } }

		public override string RelationshipType { get { return "http://schemas.openxmlformats.org/officeDocument/2006/relationships/externalLink"; } }

		public override string BasePartName { get { return "/xl/externalLinks/externalLink.xml"; } }

		public override bool IsSinglePart { get { return false; } }
	}

	/// <summary>The external data connections of a workbook (xl/connections.xml).</summary>
	internal abstract class ConnectionsPartManager : PartManagerBase
	{
		public override string ContentType { get { return "application/vnd.openxmlformats-officedocument.spreadsheetml.connections+xml"; } }

		public override string RelationshipType { get { return "http://schemas.openxmlformats.org/officeDocument/2006/relationships/connections"; } }

		public override string BasePartName { get { return "/xl/connections.xml"; } }
	}

	/// <summary>The properties of a form control of a worksheet.</summary>
	internal abstract class CtrlPropPartManager : PartManagerBase
	{
		public override string ContentType { get { return "application/vnd.ms-excel.controlproperties+xml"; } }

		public override string RelationshipType { get { return "http://schemas.openxmlformats.org/officeDocument/2006/relationships/ctrlProp"; } }

		public override string BasePartName { get { return "/xl/ctrlProps/ctrlProp.xml"; } }

		public override bool IsSinglePart { get { return false; } }
	}

	/// <summary>The definition of a pivot cache.</summary>
	internal abstract class PivotCacheDefinitionPartManager : XmlPartManagerBase
	{
		public override string ContentType { get { return "application/vnd.openxmlformats-officedocument.spreadsheetml.pivotCacheDefinition+xml"; } }

		public override string RelationshipType { get { return "http://schemas.openxmlformats.org/officeDocument/2006/relationships/pivotCacheDefinition"; } }

		public override string BasePartName { get { return "/xl/pivotCache/pivotCacheDefinition.xml"; } }

		public override bool IsSinglePart { get { return false; } }
	}

	/// <summary>The records of a pivot cache.</summary>
	internal abstract class PivotCacheRecordsPartManager : XmlPartManagerBase
	{
		public override string ContentType { get { return "application/vnd.openxmlformats-officedocument.spreadsheetml.pivotCacheRecords+xml"; } }

		public override string RelationshipType { get { return "http://schemas.openxmlformats.org/officeDocument/2006/relationships/pivotCacheRecords"; } }

		public override string BasePartName { get { return "/xl/pivotCache/pivotCacheRecords.xml"; } }

		public override bool IsSinglePart { get { return false; } }
	}
}

namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers
{
	using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
	using Infragistics.Documents.Excel.Serialization.OPC;

	/// <summary>
	/// The workbook part (xl/workbook.xml), the document's main part; workbooks, templates and
	/// their macro-enabled kinds differ in content type.
	/// </summary>
	internal abstract partial class ObjectModelWorkbookPartManagerBase : XmlPartManagerBase
	{
		public override string ContentType { get { return PackagePartNames.WorkbookContentType; } }

		public override string RelationshipType { get { return PackagePartNames.OfficeDocumentRelationshipType; } }

		public override string BasePartName { get { return "/" + PackagePartNames.WorkbookPart; } }
	}
}
