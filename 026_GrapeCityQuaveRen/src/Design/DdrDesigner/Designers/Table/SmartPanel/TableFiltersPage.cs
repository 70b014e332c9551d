/*
 * Filter page of the table smart panel. The base page edits the table report item's filters
 * through a DefaultFiltersPropertyProvider built on that item, using the item's site, and it
 * reports the table filters help context.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table.SmartPanel
{
    using System;

    internal class TableFiltersPage : FiltersPageBase
    {
        public TableFiltersPage(TableDesigner tableDesigner)
            : base(tableDesigner.ReportItem.Site, new DefaultFiltersPropertyProvider(tableDesigner.ReportItem))
        {
        }

        public override Guid UserContext
        {
            get
            {
                return SmartPanelHelpConstants.TableSPFiltersContext;
            }
        }
    }
}
