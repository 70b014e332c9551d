/*
 * Maps report designer commands and menu identifiers to localized display strings. Two lookup
 * tables hold resource keys, one keyed by command ID and one by a string menu id. Each table is
 * built on its first use and then kept, and the resource text is fetched on every call. Anything
 * not in a table, or asked for with another string type, yields an empty string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using Resources=GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI
{
    internal sealed class StringResolver : IStringResolver
    {
        /// <summary>
        /// Stays null until the first lookup that needs it; the matching Create method fills it.
        /// </summary>
        private Dictionary<int, Resources.Ddr.Resources.ResourceKey> reportsButtonStrings;
        private Dictionary<string, Resources.Ddr.Resources.ResourceKey > reportsMenuStrings;

        /// <summary>
        /// Only CommandText requests for commands in the reports UI group are answered. Example:
        /// command 258 of that group maps to ReportMenuReportProperties and returns that resource's
        /// text.
        /// </summary>
        public string GetString(CommandID commandId, StringType stringType)
        {
            if (stringType == StringType.CommandText)
            {
                if (commandId.Guid == CommandConstants.ReportsUICommandsGroup)
                {
                    if (reportsButtonStrings == null)
                    {
                        CreateButtonStringsTable();
                    }
                    if (reportsButtonStrings.ContainsKey(commandId.ID))
                    {
                        return Resources.Ddr.Resources.GetString(reportsButtonStrings[commandId.ID]);
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Only CommandName requests are answered, and the id must match a table key exactly, such
        /// as guidReportsGroup:IDM_REPORT.
        /// </summary>
        public string GetString(string menuId, StringType stringType)
        {
            if (stringType == StringType.CommandName)
            {
                if (reportsMenuStrings == null)
                {
                    CreateMenuStringsTable();
                }
                if (reportsMenuStrings.ContainsKey(menuId))
                {
                    return Resources.Ddr.Resources.GetString(reportsMenuStrings[menuId]);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so each command ID may appear only once in this
        /// table.
        /// </summary>
        private void CreateButtonStringsTable()
        {
            this.reportsButtonStrings = new Dictionary<int, Resources.Ddr.Resources.ResourceKey>();
            this.reportsButtonStrings.Add(256, Resources.Ddr.Resources.ResourceKey.ReportMenuReportParams);
            this.reportsButtonStrings.Add(257, Resources.Ddr.Resources.ResourceKey.ReportMenuReportImages);
            this.reportsButtonStrings.Add(258, Resources.Ddr.Resources.ResourceKey.ReportMenuReportProperties);
            this.reportsButtonStrings.Add(527, Resources.Ddr.Resources.ResourceKey.ReportMenuStyleSheetEditor);
            this.reportsButtonStrings.Add(373, Resources.Ddr.Resources.ResourceKey.ReportMenuFixedLayoutProperties);
            this.reportsButtonStrings.Add(363, Resources.Ddr.Resources.ResourceKey.ReportMenuChangeMasterReport);
            this.reportsButtonStrings.Add(364, Resources.Ddr.Resources.ResourceKey.ReportMenuGenerateExcelTemplate);
            this.reportsButtonStrings.Add(2054, Resources.Ddr.Resources.ResourceKey.EudLayoutTab);
            this.reportsButtonStrings.Add(2055, Resources.Ddr.Resources.ResourceKey.EudCodeTab);
            this.reportsButtonStrings.Add(2056, Resources.Ddr.Resources.ResourceKey.EudPreviewTab);
            this.reportsButtonStrings.Add(259, Resources.Ddr.Resources.ResourceKey.ReportMenuPageHeader);
            this.reportsButtonStrings.Add(260, Resources.Ddr.Resources.ResourceKey.ReportMenuPageFooter);
        }

        /// <summary>
        /// Each key joins a group name and a menu name with a colon.
        /// </summary>
        private void CreateMenuStringsTable()
        {
            this.reportsMenuStrings = new Dictionary<string, Resources.Ddr.Resources.ResourceKey>();
            this.reportsMenuStrings.Add("guidReportsGroup:IDM_REPORT", Resources.Ddr.Resources.ResourceKey.MainMenuReport);
            this.reportsMenuStrings.Add("guidReportsGroup:IDM_REPORT_VIEW", Resources.Ddr.Resources.ResourceKey.ReportMenuView);
        }

    }
}
