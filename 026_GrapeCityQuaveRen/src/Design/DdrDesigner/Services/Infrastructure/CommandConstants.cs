using System;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
	/// <summary>
	/// The page report designer's command groups, UI contexts and context menus (written from its callers).
	/// Groups and contexts whose values the sources hold take them (the shared designer ids, the dashboard items'
	/// contexts, the framework's standard command set); the others' .vsct values are not in the sources, so each
	/// gets a fresh identifier when the designer starts: the designer only compares them with each other inside
	/// one run. The context menu numbers are the IDMX_ numbers of <see cref="CommandResolver"/>'s table.
	/// </summary>
	internal static class CommandConstants
	{
		public static readonly Guid VSStandardMenuGroup = StandardCommands.Copy.Guid;
		public static readonly Guid ReportsUICommandsGroup = new Guid(Guids.ReportsUICommandsGroupGuidString);
		public static readonly Guid ArCommandGroup = Guids.guidARCmdSet;
		public static readonly Guid VSMainMenu = Guid.NewGuid();
		public static readonly Guid OfficeIcon = Guid.NewGuid();
		public static readonly Guid ReportsMenuGroup = Guid.NewGuid();
		public static readonly Guid ReportsPackage = Guid.NewGuid();
		public static readonly Guid CustomUICommandGroup = Guid.NewGuid();

		public static readonly Guid BulletGraphUIContext = new Guid(Dashboard.Tools.Utils.BulletUIContextGuidString);
		public static readonly Guid SparklineGraphUIContext = new Guid(Dashboard.Tools.Utils.SparklineUIContextGuidString);
		public static readonly Guid DefaultUIContext = Guid.NewGuid();
		public static readonly Guid ReportUIContext = Guid.NewGuid();
		public static readonly Guid ReportSectionUIContext = Guid.NewGuid();
		public static readonly Guid HeaderFooterUIContext = Guid.NewGuid();
		public static readonly Guid BodyUIContext = Guid.NewGuid();
		public static readonly Guid FixedPageUIContext = Guid.NewGuid();
		public static readonly Guid OutlineUIContext = Guid.NewGuid();
		public static readonly Guid TextboxUIContext = Guid.NewGuid();
		public static readonly Guid CheckboxUIContext = Guid.NewGuid();
		public static readonly Guid InputFieldTextUIContext = Guid.NewGuid();
		public static readonly Guid FormattedTextUIContext = Guid.NewGuid();
		public static readonly Guid ImageUIContext = Guid.NewGuid();
		public static readonly Guid LineUIContext = Guid.NewGuid();
		public static readonly Guid RectangleUIContext = Guid.NewGuid();
		public static readonly Guid SubreportUIContext = Guid.NewGuid();
		public static readonly Guid BarcodeUIContext = Guid.NewGuid();
		public static readonly Guid CalendarUIContext = Guid.NewGuid();
		public static readonly Guid BandedListUIContext = Guid.NewGuid();
		public static readonly Guid TableUIContext = Guid.NewGuid();
		public static readonly Guid TableRowUIContext = Guid.NewGuid();
		public static readonly Guid TableColumnUIContext = Guid.NewGuid();
		public static readonly Guid TableCellUIContext = Guid.NewGuid();
		public static readonly Guid MergedTableCellUIContext = Guid.NewGuid();
		public static readonly Guid ContainerTableCellUIContext = Guid.NewGuid();
		public static readonly Guid MergedContainerTableCellUIContext = Guid.NewGuid();
		public static readonly Guid MatrixUIContext = Guid.NewGuid();
		public static readonly Guid MatrixRowUIContext = Guid.NewGuid();
		public static readonly Guid MatrixColumnUIContext = Guid.NewGuid();
		public static readonly Guid MatrixCellUIContext = Guid.NewGuid();
		public static readonly Guid MatrixCornerUIContext = Guid.NewGuid();
		public static readonly Guid MatrixDynaRowGroupUIContext = Guid.NewGuid();
		public static readonly Guid MatrixDynaColumnGroupUIContext = Guid.NewGuid();
		public static readonly Guid MatrixStaticRowGroupUIContext = Guid.NewGuid();
		public static readonly Guid MatrixStaticColumnGroupUIContext = Guid.NewGuid();
		public static readonly Guid ListUIContext = Guid.NewGuid();
		public static readonly Guid ListGridCellUIContext = Guid.NewGuid();
		public static readonly Guid ListColumnHeaderUIContext = Guid.NewGuid();
		public static readonly Guid ListRowHeaderUIContext = Guid.NewGuid();
		public static readonly Guid TablixUIContext = Guid.NewGuid();
		public static readonly Guid TablixBodyUIContext = Guid.NewGuid();
		public static readonly Guid TablixCornerUIContext = Guid.NewGuid();
		public static readonly Guid TablixRowHierarchyUIContext = Guid.NewGuid();
		public static readonly Guid TablixColumnHierarchyUIContext = Guid.NewGuid();
		public static readonly Guid TablixRowHeaderUIContext = Guid.NewGuid();
		public static readonly Guid TablixColumnHeaderUIContext = Guid.NewGuid();
		public static readonly Guid ChartUIContext = Guid.NewGuid();
		public static readonly Guid ChartDataAdornerUIContext = Guid.NewGuid();
		public static readonly Guid ChartSeriesAdornerUIContext = Guid.NewGuid();
		public static readonly Guid ChartCategoriesAdornerUIContext = Guid.NewGuid();
		public static readonly Guid DvChartUIContext = Guid.NewGuid();
		public static readonly Guid DvChartValuesUIContext = Guid.NewGuid();
		public static readonly Guid DvChartCategoryUIContext = Guid.NewGuid();
		public static readonly Guid DvChartDetailsUIContext = Guid.NewGuid();
		public static readonly Guid DvChartColorUIContext = Guid.NewGuid();
		public static readonly Guid DvChartShapeUIContext = Guid.NewGuid();
		public static readonly Guid DvChartSizeUIContext = Guid.NewGuid();
		public static readonly Guid MapLayersAdornerUIContext = Guid.NewGuid();

		public const int ReportsDefaultContextMenu = 6;
		public const int ReportContextMenu = 7;
		public const int TableRowContextMenu = 8;
		public const int TableColumnContextMenu = 9;
		public const int TableCellContextMenu = 10;
		public const int MergedTableCellContextMenu = 11;
		public const int ContainerTableCellContextMenu = 12;
		public const int MergedContainerTableCellContextMenu = 13;
		public const int TextboxContextMenu = 14;
		public const int MatrixGroupHeaderContextMenu = 16;
		public const int MatrixDynaGroupContextMenu = 17;
		public const int MatrixStaticGroupContextMenu = 18;
		public const int MatrixCellContextMenu = 19;
		public const int ChartContextMenu = 20;
		public const int ChartDataAdornerContextMenu = 21;
		public const int ChartSeriesAdornerContextMenu = 22;
		public const int ChartCategoriesAdornerContextMenu = 23;
		public const int BandedListContextMenu = 41;
		public const int BulletChartContextMenu = 49;
		public const int SparklineChartContextMenu = 51;
		public const int CalendarContextMenu = 53;
		public const int FixedPageTabContextMenu = 55;
		public const int MapLayersAdornerContextMenu = 56;
		public const int TablixColumnHierarchyContextMenu = 57;
		public const int TablixRowHierarchyContextMenu = 64;
		public const int TablixBodyContextMenu = 65;
		public const int TablixCornerContextMenu = 66;
		public const int TablixColumnHeaderContextMenu = 67;
		public const int TablixRowHeaderContextMenu = 68;
		public const int CheckboxContextMenu = 83;
		public const int BarcodeContextMenu = 84;
		public const int ListContextMenu = 85;
		public const int ListColumnHeaderContextMenu = 86;
		public const int ListRowHeaderContextMenu = 87;
		public const int DvChartContextMenu = 88;
		public const int DvChartValuesAdornerContextMenu = 89;
		public const int DvChartCategoryAdornerContextMenu = 96;
		public const int DvChartDetailsAdornerContextMenu = 97;
		public const int DvChartColorAdornerContextMenu = 98;
		public const int DvChartShapeAdornerContextMenu = 99;
		public const int DvChartSizeAdornerContextMenu = 100;

		// The banded list's own commands in the UI command set (GuidList.guidUICommandSetString); the numbers are
		// those of 126's copy of the banded list designer (0xF017 is the resolver's icmdEditFilters).
		public const int UIC_BandedListFilters = 61463;
		public const int UIC_BandedListGroupHeader = 61473;
		public const int UIC_BandedListGroupFooter = 61474;
		public const int UIC_BandedListDesignerUpdate = 61475;

		/// <summary>Commands whose label and number the resolver takes from this enumeration (their .vsct numbers are not in the sources).</summary>
		internal enum Cmds
		{
			icmdTableDistributeRows,
			icmdTableDistributeColumns
		}
	}

	/// <summary>
	/// The command sets the banded list designer's UI commands name: the standard command set (paste, z-order,
	/// properties) and the reports UI command set that the other item designers and the resolver's
	/// "guidReportsCmdSet" use.
	/// </summary>
	internal static class GuidList
	{
		public const string guidReportDesignerCmdSetString = "5efc7975-14bc-11cf-9b2b-00aa00573819";
		public const string guidUICommandSetString = Guids.ReportsUICommandsGroupGuidString;
	}

	/// <summary>
	/// The banded list designer's command numbers: the standard set's (as in <see cref="CommandResolver"/>'s
	/// cmdid table and 126's copy of the designer) and the reports set's banded list commands (the resolver's
	/// icmdBandedListHeader ... icmdDeleteBandedListGroup).
	/// </summary>
	internal enum CommandId
	{
		BringToFront = 11,
		Paste = 26,
		ResourceView = 28,
		SendToBack = 33,
		PageView = 397,
		BandedListHeader = 348,
		BandedListFooter = 349,
		InsertGroup = 350,
		EditGroup = 351,
		DeleteGroup = 352
	}
}
