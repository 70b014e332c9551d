/*
 * Maps designer command IDs and menu identifiers to localized display text from the Ddr resources
 * class. The static constructor injects that resource type into EmbeddedResourceManager before any
 * lookup runs. Command text is resolved only for StringType.CommandText and the
 * ReportsUICommandsGroup GUID. Menu text is resolved only for StringType.MenuText and two fixed
 * menu id strings. Every other combination returns an empty string.
 */
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.Tools;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI
{
	internal sealed class StringResolver : IStringResolver
	{
		/// <summary>
		/// These IDs are matched against commandId.ID only after the group GUID check, so they must
		/// equal the IDs the commands are registered with in that group.
		/// </summary>
		private const int IDM_REPORTPARAMS = 256;
		private const int IDM_REPORTIMAGES = 257;
		private const int IDM_REPORTPROP = 258;
		private const int IDM_PAGEHEADER = 259;
		private const int IDM_PAGEFOOTER = 260;
		private const int IDM_CHANGE_MASTERREPORT = 363;
		private const int IDM_FIXEDLAYOUTPROP = 373;
		private const int IDM_REPORT_STYLESHEET_EDITOR = 527;
		private const int IDM_REPORTSLICERS = 545;
		private const int IDM_REPORTPARTS = 546;
		private const int IDM_EUD_LAYOUT_TAB_MENU = 2054;
		private const int IDM_EUD_CODE_TAB_MENU = 2055;
		private const int IDM_EUD_PREVIEW_TAB_MENU = 2056;
		private const int IDM_REPORT_ADDSECTION = 4608;
		private const int IDM_REPORT_DELETEHEADER = 4610;
		private const int IDM_REPORT_DELETEFOOTER = 4611;

		/// <summary>
		/// Runs once, before the type's first use, so the resources are in place before any
		/// GetString call reads them.
		/// </summary>
		static StringResolver()
		{
			EmbeddedResourceManager.InjectTo(typeof (Design.Resources.Ddr.Resources));
		}

		public string GetString(CommandID commandId, StringType stringType)
		{
			switch (stringType)
			{
				case StringType.CommandText:
					// The same numeric ID under any other GUID returns an empty string, because
					// these IDs are only meaningful within this group.
					if (commandId.Guid == ReportsUICommands.ReportsUICommandsGroup)
					{
						switch (commandId.ID)
						{
							case IDM_REPORTPARAMS:
								return Resources.Ddr.Resources.ReportMenuReportParams;
							case IDM_REPORTSLICERS:
								return Resources.Ddr.Resources.ReportMenuReportSlicers;
							case IDM_REPORTPARTS:
								return Resources.Ddr.Resources.ReportMenuReportParts;
							case IDM_REPORTIMAGES:
								return Resources.Ddr.Resources.ReportMenuReportImages;
							case IDM_REPORTPROP:
								return Resources.Ddr.Resources.ReportMenuReportProperties;
							case IDM_REPORT_STYLESHEET_EDITOR:
								return Resources.Ddr.Resources.ReportMenuStyleSheetEditor;
							case IDM_FIXEDLAYOUTPROP:
								return Resources.Ddr.Resources.ReportMenuFixedLayoutProperties;
							case IDM_CHANGE_MASTERREPORT:
								return Resources.Ddr.Resources.ReportMenuChangeMasterReport;
							case IDM_PAGEHEADER:
								return Resources.Ddr.Resources.ReportMenuPageHeader;
							case IDM_PAGEFOOTER:
								return Resources.Ddr.Resources.ReportMenuPageFooter;
							case IDM_REPORT_ADDSECTION:
								return Resources.Ddr.Resources.ReportMenuAddReportSection;
							// The delete commands reuse the page header and footer text. For
							// example, IDs 4611 and 260 both yield ReportMenuPageFooter.
							case IDM_REPORT_DELETEFOOTER:
								return Resources.Ddr.Resources.ReportMenuPageFooter;
							case IDM_REPORT_DELETEHEADER:
								return Resources.Ddr.Resources.ReportMenuPageHeader;

							case IDM_EUD_LAYOUT_TAB_MENU:
								return Resources.Ddr.Resources.EudLayoutTab;
							case IDM_EUD_CODE_TAB_MENU:
								return Resources.Ddr.Resources.EudCodeTab;
							case IDM_EUD_PREVIEW_TAB_MENU:
								return Resources.Ddr.Resources.EudPreviewTab;
						}
					}
					// IDs without a case fall out of the inner switch and end at the empty-string
					// return.
					break;
			}

			return string.Empty;
		}

		public string GetString(string menuId, StringType stringType)
		{
			switch (stringType)
			{
				case StringType.MenuText:
					{
						// Matching uses exact, case-sensitive string equality on the full
						// "group:id" text.
						if (menuId == "guidReportsGroup:IDM_REPORT")
						{
							return Resources.Ddr.Resources.MainMenuReport;
						}
						if (menuId == "guidReportsGroup:IDM_REPORT_VIEW")
						{
							return Resources.Ddr.Resources.ReportMenuView;
						}
					}
					// Other string types, including CommandText, are not handled for menu ids and
					// return empty.
					break;
			}

			return string.Empty;
		}
	}
}
