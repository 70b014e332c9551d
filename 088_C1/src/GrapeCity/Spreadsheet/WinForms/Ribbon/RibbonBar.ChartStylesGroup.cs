using System;
using GrapeCity.Spreadsheet.Charts;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    // inside the namespace: 151's global Command would hide the spreadsheet's at file level
    using GrapeCity.Spreadsheet.Commands;

    /// <summary>The chart design tab's members its other files call: chart context, style and colour groups, the add-element menu.</summary>
    public partial class RibbonBar
    {
        /// <summary>Whether a chart of the workbook is active (selected), so the chart tabs act on it.</summary>
        internal bool IsChartContext => this.Chart != null;

        /// <summary>The parameter is the colour id the colour gallery's item carries (ColorHelper.GetQuickColors' chartColor).</summary>
        private bool ApplyChartColorCommand(BuiltInCommands id, object parameter)
        {
            IChart chart = this.Chart;
            ChartObject chart1 = chart as ChartObject;
            if (chart1 == null)
                chart1 = (ChartObject)chart.Shapes;
            Command command = ChartCommand.ColorStyle((IChart)chart1, (int)parameter);
            IWorkbook workbook = this.Spread.AsWorkbook();
            return workbook.WorkbookSet.CommandManager.Execute(command, (Workbook)workbook, true).Success;
        }

        /// <summary>The chart styles group: the colour gallery and the style gallery, whose thumbnails are drawn when it drops down.</summary>
        private void AddChartStylesGroup(RibbonTab tab, RibbonResourceManager resources)
        {
            RibbonGroup group = new RibbonGroup("ChartStyles");
            RibbonChartColorPicker colors = new RibbonChartColorPicker("ChangeColors");
            colors.CommandName = "ChangeEnhancedChartColor";
            group.Add(colors);
            RibbonGallery styles = new RibbonGallery("QuickStyles");
            styles.CommandName = "ChangeEnhancedChartStyle";
            styles.DropDown += new EventHandler(OnChartStylesGalleryDropDown);
            group.Add(styles);
            tab.Groups.Add(group);
        }

        /// <summary>Rebuilds the style gallery for the active chart: a hidden copy of the chart renders each preset.</summary>
        private void OnChartStylesGalleryDropDown(object sender, EventArgs e)
        {
            RibbonGallery gallery = (RibbonGallery)sender;
            IChart chart = this.Chart;
            if (chart == null)
                return;
            gallery.Items.ClearAndDisposeItems();
            FarPoint.Win.Spread.RalraNo copy = this.CreateChartCopySpread(this.Spread, chart);
            if (copy == null)
                return;
            using (copy)
                this.PopulateChartStyles(chart, copy, gallery);
        }

        /// <summary>Quick layouts apply to series: the gallery is enabled only while a series is visible.</summary>
        private void UpdateChartLayoutsGroup(global::RibbonGroup2 group, bool hasVisibleSeries)
        {
            global::RibbonItem2 item = group.Items["QuickLayout"];
            if (item != null)
                item.Enabled = hasVisibleSeries;
        }

        /// <summary>Styles and colours apply to series: the group is enabled only while a series is visible.</summary>
        private void UpdateChartStylesGroup(global::RibbonGroup2 group, bool hasVisibleSeries)
        {
            group.Enabled = hasVisibleSeries;
        }

        /// <summary>
        /// Shows in the Axes and Axis Titles menus only the axes the chart has: the primary ones when
        /// it has axes at all, the secondary ones when it has a secondary axis group, Depth when it
        /// has a series (depth) axis. The checks are set when a menu opens (OnAddChartElementDropDown).
        /// </summary>
        private void ResetAddChartElementCommand(IChart chart)
        {
            RibbonMenuItem group = GetRibbonItem<RibbonMenuItem>(RibbonTabType.ChartDesignEnhanced, "ChartLayouts", "AddChartElement");
            if (group == null)
                return;
            ChartObject charObj = chart as ChartObject ?? (ChartObject)chart.Shapes;
            bool reverse = ChartAxisHelper.SupportsAxisTitles(charObj);
            bool hasAxes = chart.Axes.Count > 0;
            bool secondaryHorizontal = chart.Axes[reverse ? AxisType.Value : AxisType.Category, AxisGroup.Secondary] != null;
            bool secondaryVertical = chart.Axes[reverse ? AxisType.Category : AxisType.Value, AxisGroup.Secondary] != null;
            bool depth = chart.Axes[AxisType.Series, AxisGroup.Primary] != null;
            foreach (string name in new[] { "Axes", "AxisTitles" })
            {
                RibbonMenu menu = (RibbonMenu)group.Items[name].Tag;
                menu.Items["PrimaryHorizontal"].Visible = hasAxes;
                menu.Items["PrimaryVertical"].Visible = hasAxes;
                menu.Items["SecondaryHorizontal"].Visible = secondaryHorizontal;
                menu.Items["SecondaryVertical"].Visible = secondaryVertical;
                menu.Items["Depth"].Visible = depth;
            }
        }
    }
}
