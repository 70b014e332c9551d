/*
 * Keeps the ribbon's chart-element menus and layout gallery in step with the active chart, and
 * turns clicks on them into spreadsheet commands. The Update methods read the chart returned by
 * Chart (its series, selected element, axes and legend) and set which menu buttons are visible and
 * checked; FindDataLabelItem helps by matching a label position to a menu item's CommandParameter.
 * OnChartMenuItemClick reads the clicked button's CommandParameter, picks a ChartCommand from the
 * name of the submenu that holds the button, closes the menu and runs the command through the
 * workbook set's CommandManager. The layout gallery is rebuilt on popup only when the chart type
 * differs from the one cached in the chartType field, and a layout click applies the chosen layout
 * index the same way.
 */
using C1.Win.Ribbon;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Windows.Forms;
using GrapeCity.Common;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    // 150's global Command would hide the spreadsheet's command class.
    using Command = GrapeCity.Spreadsheet.Commands.Command;

    public partial class RibbonBar : Control, IC1RibbonHolder
    {
        /// <summary>
        /// Marks the data-label menu entry that matches the chart's current state. Every item is
        /// unchecked first, so at most one ends up checked. Nothing is checked when there is no
        /// chart, no chart group or no series in the first group. Every item in the menu is cast to
        /// RibbonButton, so the menu must hold only buttons.
        /// </summary>
        private void UpdateDataLabelMenu(RibbonMenu gridlinesMenu)
        {
            IChart charts = Chart;
            RibbonButton above = (RibbonButton)gridlinesMenu.Items["Above"];
            RibbonButton below = (RibbonButton)gridlinesMenu.Items["Below"];
            RibbonButton dataCallout = (RibbonButton)gridlinesMenu.Items["DataCallout"];
            RibbonButton bestFit = (RibbonButton)gridlinesMenu.Items["BestFit"];
            RibbonButton center = (RibbonButton)gridlinesMenu.Items["Center"];
            RibbonButton show = (RibbonButton)gridlinesMenu.Items["Show"];
            RibbonButton insideBase = (RibbonButton)gridlinesMenu.Items["InsideBase"];
            RibbonButton insideEnd = (RibbonButton)gridlinesMenu.Items["InsideEnd"];
            RibbonButton left = (RibbonButton)gridlinesMenu.Items["Left"];
            RibbonButton none = (RibbonButton)gridlinesMenu.Items["None"];
            RibbonButton outsideEnd = (RibbonButton)gridlinesMenu.Items["OutsideEnd"];
            RibbonButton right = (RibbonButton)gridlinesMenu.Items["Right"];
            RibbonButton top = (RibbonButton)gridlinesMenu.Items["Top"];
            RibbonButton bottom = (RibbonButton)gridlinesMenu.Items["Bottom"];

            // Clears any mark left by an earlier chart or selection before the new state is
            // applied.
            for (int i = 0; i < gridlinesMenu.Items.Count; i++)
            {
                RibbonButton item = (RibbonButton)gridlinesMenu.Items[i];
                item.IsChecked = false;
            }

            if (charts != null)
            {
                IChartGroups groups = charts.ChartGroups;

                int groupCount = groups.Count;

                if (groupCount > 0)
                {
                    ISeriesCollection serises = groups[0].Series;

                    if (serises.Count > 0)
                    {
                        // The chart may itself be a ChartObject; otherwise its Shapes value is
                        // cast to one, and that object supplies the current selection.
                        ChartObject obj = charts as ChartObject ?? (ChartObject)charts.Shapes;
                        ChartHitTestResult hitTest = obj.SelectedElement;
                        bool showDataLabel = false;
                        DataLabelPosition position;

                        // A selected series decides the state. With no selection, the first series
                        // of the first chart group stands in for the whole chart.
                        if ((hitTest != null) && (hitTest.Series != null))
                        {
                            ISeries series = hitTest.Series;

                            // A non-negative DataPointIndex means one point is selected, so that
                            // point's own label position and visibility are used instead of the
                            // series-wide values.
                            if (hitTest.DataPointIndex >= 0)
                            {
                                position = series.DataLabels[hitTest.DataPointIndex].Position;
                                showDataLabel = series.Points[hitTest.DataPointIndex].ShowDataLabel;
                            }
                            else
                            {
                                position = series.DataLabels.Position;
                                showDataLabel = series.ShowDataLabels;
                            }
                        }
                        else
                        {
                            ISeries series = serises[0];

                            position = series.DataLabels.Position;
                            showDataLabel = series.ShowDataLabels;
                        }

                        // When labels are shown and the "Show" button is visible, that button is
                        // checked instead of a position, and the position is not looked up.
                        if (showDataLabel)
                        {
                            if (show.Visible)
                            {
                                show.IsChecked = true;

                                return;
                            }

                            // When no visible item carries the same position, the method returns
                            // with every item left unchecked.
                            RibbonItem item = FindDataLabelItem(position, gridlinesMenu);

                            if (item != null)
                            {
                                item.IsChecked = true;

                                return;
                            }
                        }
                        else if (gridlinesMenu.Items.Count > 0)
                        {
                            gridlinesMenu.Items[0].IsChecked = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first visible menu item whose CommandParameter holds position p, or null if
        /// none matches. The AutoShapeType half of each tuple is ignored, so two items with the
        /// same position but different shapes resolve to the earlier one.
        /// </summary>
        private RibbonItem FindDataLabelItem(DataLabelPosition p, RibbonMenu menu)
        {
            for (int i = 0; i < menu.Items.Count; i++)
            {
                RibbonItem item = menu.Items[i];
                object obj = item.CommandParameter;

                // Items without a parameter are skipped. Any non-null parameter must be a
                // (DataLabelPosition, AutoShapeType) tuple, or the cast throws
                // InvalidCastException.
                if (obj != null)
                {
                    var (t, s) = ((DataLabelPosition, AutoShapeType))item.CommandParameter;

                    if (item.Visible && (p == t))
                    {
                        return item;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Shows each pair of gridline buttons only when the matching axis exists, and checks each
        /// button to mirror that axis's major or minor gridline flag. The gridlines submenu is
        /// reached through the Tag of the group's "Gridlines" item.
        /// </summary>
        private void UpdateGridlineMenu(RibbonMenuItem group, IChart chart, bool isDonutChart = false)
        {
            ChartObject obj = chart as ChartObject ?? (ChartObject)chart.Shapes;
            RibbonMenu item = (RibbonMenu)(group.Items["Gridlines"].Tag);
            RibbonButton primaryMajorHorizontal = (RibbonButton)item.Items["PrimaryMajorHorizontal"];
            RibbonButton primaryMajorVertical = (RibbonButton)item.Items["PrimaryMajorVertical"];
            RibbonButton primaryMinorHorizontal = (RibbonButton)item.Items["PrimaryMinorHorizontal"];
            RibbonButton primaryMinorVertical = (RibbonButton)item.Items["PrimaryMinorVertical"];
            RibbonButton secondaryMajorHorizontal = (RibbonButton)item.Items["SecondaryMajorHorizontal"];
            RibbonButton secondaryMajorVertical = (RibbonButton)item.Items["SecondaryMajorVertical"];
            RibbonButton secondaryMinorHorizontal = (RibbonButton)item.Items["SecondaryMinorHorizontal"];
            RibbonButton secondaryMinorVertical = (RibbonButton)item.Items["SecondaryMinorVertical"];
            RibbonButton depthMajor = (RibbonButton)item.Items["DepthMajor"];
            RibbonButton depthMinor = (RibbonButton)item.Items["DepthMinor"];
            // When SupportsAxisTitles is true, vertical gridlines belong to the Value axis and
            // horizontal ones to the Category axis; otherwise the two are swapped. For example, a
            // true result makes primaryVerticalAxis the primary Value axis.
            bool isBarChart = ChartAxisHelper.SupportsAxisTitles(obj);
            // For a donut chart the vertical axes are forced to null, so both vertical pairs are
            // hidden whatever axes the chart has.
            IAxis primaryVerticalAxis = isDonutChart ? null : chart.Axes[isBarChart ? AxisType.Value : AxisType.Category, AxisGroup.Primary];
            IAxis primaryHorizontalAxis = chart.Axes[isBarChart ? AxisType.Category : AxisType.Value, AxisGroup.Primary];
            IAxis secondaryVerticalAxis = isDonutChart ? null : chart.Axes[isBarChart ? AxisType.Value : AxisType.Category, AxisGroup.Secondary];
            IAxis secondaryHorizontalAxis = chart.Axes[isBarChart ? AxisType.Category : AxisType.Value, AxisGroup.Secondary];
            // The depth buttons follow the primary Series axis, which the chart returns as null
            // when it has none.
            IAxis depthAxis = chart.Axes[AxisType.Series, AxisGroup.Primary];

            // Only visibility is changed in the else branches; a hidden button keeps whatever
            // checked state it had before.
            if (primaryVerticalAxis != null)
            {
                primaryMajorVertical.Visible = true;
                primaryMinorVertical.Visible = true;
                primaryMajorVertical.IsChecked = primaryVerticalAxis.HasMajorGridlines;
                primaryMinorVertical.IsChecked = primaryVerticalAxis.HasMinorGridlines;
            }
            else
            {
                primaryMajorVertical.Visible = false;
                primaryMinorVertical.Visible = false;
            }

            if (primaryHorizontalAxis != null)
            {
                primaryMajorHorizontal.Visible = true;
                primaryMinorHorizontal.Visible = true;
                primaryMajorHorizontal.IsChecked = primaryHorizontalAxis.HasMajorGridlines;
                primaryMinorHorizontal.IsChecked = primaryHorizontalAxis.HasMinorGridlines;
            }
            else
            {
                primaryMajorHorizontal.Visible = false;
                primaryMinorHorizontal.Visible = false;
            }

            if (secondaryVerticalAxis != null)
            {
                secondaryMajorVertical.Visible = true;
                secondaryMinorVertical.Visible = true;
                secondaryMajorVertical.IsChecked = secondaryVerticalAxis.HasMajorGridlines;
                secondaryMinorVertical.IsChecked = secondaryVerticalAxis.HasMinorGridlines;
            }
            else
            {
                secondaryMajorVertical.Visible = false;
                secondaryMinorVertical.Visible = false;
            }

            if (secondaryHorizontalAxis != null)
            {
                secondaryMajorHorizontal.Visible = true;
                secondaryMinorHorizontal.Visible = true;
                secondaryMajorHorizontal.IsChecked = secondaryHorizontalAxis.HasMajorGridlines;
                secondaryMinorHorizontal.IsChecked = secondaryHorizontalAxis.HasMinorGridlines;
            }
            else
            {
                secondaryMajorHorizontal.Visible = false;
                secondaryMinorHorizontal.Visible = false;
            }

            if (depthAxis != null)
            {
                depthMajor.Visible = true;
                depthMinor.Visible = true;
                depthMajor.IsChecked = depthAxis.HasMajorGridlines;
                depthMinor.IsChecked = depthAxis.HasMinorGridlines;
            }
            else
            {
                depthMajor.Visible = false;
                depthMinor.Visible = false;
            }
        }

        /// <summary>
        /// Checks the legend submenu button for the chart's legend position, or "None" when the
        /// chart has no legend. A position other than Left, Right, Top or Bottom leaves every
        /// button unchecked, because the loop below clears them all first.
        /// </summary>
        private void UpdateLegendMenu(RibbonMenuItem group, IChart chart)
        {
            RibbonMenu item = (RibbonMenu)(group.Items["Legend"].Tag);
            RibbonButton none = (RibbonButton)item.Items["None"];
            RibbonButton right = (RibbonButton)item.Items["Right"];
            RibbonButton top = (RibbonButton)item.Items["Top"];
            RibbonButton left = (RibbonButton)item.Items["Left"];
            RibbonButton bottom = (RibbonButton)item.Items["Bottom"];

            for (int i = 0; i < item.Items.Count; i++)
            {
                RibbonItem subItem = item.Items[i];

                subItem.IsChecked = false;
            }

            if (chart.Legend == null)
            {
                none.IsChecked = true;

                return;
            }

            switch (chart.Legend.Position)
            {
                case LegendPosition.Left:
                    left.IsChecked = true;
                    break;
                case LegendPosition.Right:
                    right.IsChecked = true;
                    break;
                case LegendPosition.Top:
                    top.IsChecked = true;
                    break;
                case LegendPosition.Bottom:
                    bottom.IsChecked = true;
                    break;
            }
        }

        /// <summary>
        /// Handles a click on any chart-element submenu button. The sender's parent is the submenu
        /// whose Name selects the command, and that submenu's parent is the drop-down that gets
        /// closed. The ribbon button is found through the control's Tag, and its CommandParameter
        /// carries the choice. The type of that value differs by submenu, and a wrong type throws
        /// at the cast. If no chart is active, nothing happens and the menu stays open.
        /// </summary>
        private void OnChartMenuItemClick(object sender, EventArgs e)
        {
            ButtonControl obj = sender as ButtonControl;
            RibbonMenuItem group = obj.Parent as RibbonMenuItem;
            RibbonMenuItem menu = group.Parent as RibbonMenuItem;
            string groupName = group.Name;
            RibbonButton button = obj.Tag as RibbonButton;
            object value = button.CommandParameter;
            IChart chart = Chart;

            if (chart != null)
            {
                Command command = null;
                ChartObject obj2 = chart as ChartObject ?? (ChartObject)chart.Shapes;

                switch (groupName)
                {
                    #region Chart Element

                    case "Axes":
                        // Indexes 0 and 1 toggle the primary vertical and horizontal axes, 2 and 3
                        // the secondary ones, and 4 the depth (Series) axis. Value and Category
                        // swap on the same SupportsAxisTitles test that UpdateGridlineMenu uses.
                        // Any other index leaves command null.
                        int axisIndex = (int)value;

                        switch (axisIndex)
                        {
                            case 0:
                                command = ChartCommand.ToggleAxisElement(obj2, ChartAxisHelper.SupportsAxisTitles(obj2) ? AxisType.Value : AxisType.Category, AxisGroup.Primary);
                                break;
                            case 1:
                                command = ChartCommand.ToggleAxisElement(obj2, ChartAxisHelper.SupportsAxisTitles(obj2) ? AxisType.Category : AxisType.Value, AxisGroup.Primary);
                                break;
                            case 2:
                                command = ChartCommand.ToggleAxisElement(obj2, ChartAxisHelper.SupportsAxisTitles(obj2) ? AxisType.Value : AxisType.Category, AxisGroup.Secondary);
                                break;
                            case 3:
                                command = ChartCommand.ToggleAxisElement(obj2, ChartAxisHelper.SupportsAxisTitles(obj2) ? AxisType.Category : AxisType.Value, AxisGroup.Secondary);
                                break;
                            case 4:
                                command = ChartCommand.ToggleAxisElement(obj2, AxisType.Series, AxisGroup.Primary);
                                break;
                        }

                        break;

                    case "AxisTitles":
                        var (axisType,axisGroup) = ((AxisType, AxisGroup))value;
                        bool isBarChart = ChartAxisHelper.SupportsAxisTitles(obj2);
                        // The parameter names an axis as the menu shows it; when
                        // SupportsAxisTitles is true, Value and Category are swapped, while Series
                        // is never swapped. For example, (Value, Primary) on such a chart toggles
                        // the title of the primary Category axis.
                        AxisType valueAxis = (axisType == AxisType.Series) || !isBarChart ? axisType : (axisType == AxisType.Value) ? AxisType.Category : AxisType.Value;

                        command = ChartCommand.ToggleAxisTitleElement(obj2, valueAxis, axisGroup);

                        break;

                    case "ChartTitle":
                        command = ChartCommand.AddChartElementChartTitle(obj2, (bool?)value);

                        break;

                    case "DataLabels":
                        // A null parameter means the "None" entry, which deletes the data labels
                        // instead of adding them.
                        if (value == null)
                        {
                            command = ChartCommand.DeleteChartDataLabel(obj2);

                            break;
                        }

                        var (pos,shapeType) = ((DataLabelPosition, AutoShapeType))value;
                        command = ChartCommand.AddChartElementDataLabel(obj2, pos, shapeType);

                        break;

                    case "DataTable":
                        // 0 deletes the data table; 1 and 2 add it with true and false passed
                        // through. Any other value adds nothing.
                        switch ((int)value)
                        {
                            case 0:
                                command = ChartCommand.DeleteChartDataTableElement(obj2);
                                break;
                            case 1:
                                command = ChartCommand.AddChartDataTableElement(obj2, true);
                                break;
                            case 2:
                                command = ChartCommand.AddChartDataTableElement(obj2, false);
                                break;
                        }

                        break;

                    case "ErrorBars":
                        // The tuple stores the int first, but AddChartElementErrorBar takes the
                        // error type before it.
                        var (p,errorType) = ((int,ErrorBarType))value;
                        command = ChartCommand.AddChartElementErrorBar(obj2, errorType, p);

                        break;

                    case "Gridlines":
                        bool barChart = ChartAxisHelper.SupportsAxisTitles(obj2);

                        // A lone bool is passed with true and AxisType.Series. Otherwise the value
                        // must be a three-bool tuple, and its third member picks the axis.
                        if (value is bool)
                        {
                            bool primaryMajorGridlineHorz = (bool)value;
                            command = ChartCommand.AddGridlinesCommand(obj2, true, primaryMajorGridlineHorz, AxisType.Series);
                        }
                        else
                        {
                            var (primaryMajorGridlineVert,primaryMinorGridlineHorz,primaryMinorGridlineVert) = ((bool,bool,bool))value;
                            // The third flag means Category directly when SupportsAxisTitles is
                            // true and is inverted otherwise. For example, false on a chart where
                            // it is false gives mainCategory true, so the Category axis is used.
                            bool mainCategory = barChart ? primaryMinorGridlineVert : !primaryMinorGridlineVert;

                            command = ChartCommand.AddGridlinesCommand(obj2, primaryMajorGridlineVert, primaryMinorGridlineHorz, mainCategory ? AxisType.Category : AxisType.Value);
                        }

                        break;

                    case "Legend":
                        Position position = (Position)value;

                        command = ChartCommand.AddChartElementLegend(obj2, position);
                        break;

                    case "Lines":
                        var (series,dropLines,hiLoLines) = ((bool, bool, bool))value;

                        command = ChartCommand.AddChartElementLines(obj2, series, dropLines, hiLoLines);
                        break;

                    case "Trendline":
                        // 0 deletes the trendline; 1 to 4 add Linear, Exponential, Linear with 2,
                        // and MovingAverage. Only the third argument separates cases 1 and 3. Any
                        // other index leaves command null.
                        int trendlineIndex = (int)value;
                        ISeries series2 = null;
                        int pointIndex = -1;
                        ChartHitTestResult hitTest = obj2.SelectedElement;

                        if (hitTest != null && hitTest.Series != null)
                        {
                            series2 = hitTest.Series;

                            if (hitTest.Type == ChartHitTestType.DataPoint)
                            {
                                pointIndex = hitTest.Index;
                            }
                        }

                        switch (trendlineIndex)
                        {
                            case 0:
                                command = ChartCommand.DeleteChartTrendlineElement(obj2);
                                break;
                            case 1:
                                command = ChartCommand.AddChartTrendlineElement(obj2, TrendlineType.Linear, 0);
                                break;
                            case 2:
                                command = ChartCommand.AddChartTrendlineElement(obj2, TrendlineType.Exponential, 0);
                                break;
                            case 3:
                                command = ChartCommand.AddChartTrendlineElement(obj2, TrendlineType.Linear, 2);
                                break;
                            case 4:
                                command = ChartCommand.AddChartTrendlineElement(obj2, TrendlineType.MovingAverage, 0);
                                break;
                        }

                        break;

                    case "UpDownBars":
                        // 0 deletes the up/down bars and 1 adds them; other indexes add nothing.
                        int upDownBarIndex = (int)value;

                        switch (upDownBarIndex)
                        {
                            case 0:
                                command = ChartCommand.DeleteChartUpDownBarElement(obj2);
                                break;
                            case 1:
                                command = ChartCommand.AddChartUpDownBarElement(obj2);
                                break;
                        }

                        break;

                    #endregion Chart Element 
                }

                // The drop-down is closed for every group, even when no command was built, so an
                // unknown index still dismisses the menu.
                menu.DroppedDown = false;

                if (command != null)
                {
                    // Commands run through the workbook set's CommandManager with the workbook
                    // that Spread exposes, not by changing the chart directly.
                    IWorkbook workbook = Spread.AsWorkbook();

                    workbook.WorkbookSet.CommandManager.Execute(command, workbook, true);
                }
            }
        }

        /// <summary>
        /// Fills the layout gallery for the active chart's type when the gallery opens. If no chart
        /// is active, the gallery keeps its current items.
        /// </summary>
        private void OnChartTypeGalleryPopup(object sender, EventArgs e)
        {
            RibbonGallery gallery = (RibbonGallery)sender;
            IChart chart = Chart;

            if (chart != null)
            {
                ChartType type = chart.ChartType;

                // An Unspecified chart type falls back to the type of the first series. With no
                // series, Unspecified is kept, and GetLayoutItems then gives the default Column
                // set.
                if (type == ChartType.Unspecified)
                {
                    if (chart.Series.Count > 0)
                    {
                        type = chart.Series[0].ChartType;
                    }
                }

                // The gallery is rebuilt only when the type differs from the cached chartType
                // field, so reopening it for the same type keeps the existing items.
                if (chartType != type)
                {
                    // The old items are cleared and disposed before new ones are added, so items
                    // from the previous type never mix with the new set.
                    gallery.Items.ClearAndDisposeItems();

                    // The assignment inside the argument also updates the chartType cache, which
                    // the check above compares against on the next popup.
                    List<RibbonGalleryItem> items = GetLayoutItems(chartType = type);

                    foreach (RibbonGalleryItem item in items)
                    {
                        gallery.Items.Add(item);
                    }

                    RibbonResourceManager resources = CreateRibbonResources();

                    // Resources are applied after the items are added, under the
                    // "ChartDesign.ChartLayouts" key, so the new items receive them too.
                    resources.ApplyItemResources(gallery.NativeItem, "ChartDesign.ChartLayouts");
                }
            }
        }

        /// <summary>
        /// Applies the clicked layout to the active chart. The sender must be a GalleryItemModel
        /// whose Tag is the RibbonGalleryItem built by GetLayoutItems, and whose CommandParameter
        /// is an int layout index passed to ChartCommand.ApplyLayout. The chart is resolved to a
        /// ChartObject the same way as in the menu handlers, and the command runs through the same
        /// CommandManager.
        /// </summary>
        private void OnLayoutItemClick(object sender, EventArgs e)
        {
            GalleryItemModel model = sender as GalleryItemModel;
            RibbonGalleryItem item = model.Tag as RibbonGalleryItem;
            IWorkbook workbook = Spread.AsWorkbook();
            IChart chart = Chart;

            ChartObject obj = chart as ChartObject ?? (ChartObject)chart.Shapes;

            workbook.WorkbookSet.CommandManager.Execute((Command)ChartCommand.ApplyLayout(obj,(int)item.CommandParameter), workbook, true);
        }

        /// <summary>
        /// Maps a chart type to a layout family name and the number of layouts passed to
        /// CreateLayoutGalleryItems. Related types share one family; for example, every Cone,
        /// Cylinder and Pyramid stacked-bar variant uses "Bar3DStacked" with 8 items. Doughnut is
        /// the only family that passes a non-null third argument, "Pie".
        /// </summary>
        private List<RibbonGalleryItem> GetLayoutItems(ChartType chartType)
        {
            switch (chartType)
            {
                case ChartType.Area3D:
                case ChartType.Area3DStacked:
                case ChartType.Area3DStacked100:
                case ChartType.Area:
                case ChartType.AreaStacked:
                case ChartType.AreaStacked100:
                    return CreateLayoutGalleryItems("Area", 8, null);
                case ChartType.BarClustered:
                    return CreateLayoutGalleryItems("Bar", 10, null);
                case ChartType.Bar3DClustered:
                case ChartType.ConeBarClustered:
                case ChartType.CylinderBarClustered:
                case ChartType.PyramidBarClustered:
                    return CreateLayoutGalleryItems("Bar3D", 9, null);
                case ChartType.Bar3DStacked:
                case ChartType.Bar3DStacked100:
                case ChartType.ConeBarStacked:
                case ChartType.ConeBarStacked100:
                case ChartType.CylinderBarStacked:
                case ChartType.CylinderBarStacked100:
                case ChartType.PyramidBarStacked:
                case ChartType.PyramidBarStacked100:
                    return CreateLayoutGalleryItems("Bar3DStacked", 8, null);
                case ChartType.BarOfPie:
                    return CreateLayoutGalleryItems("BarOfPie", 9, null);
                case ChartType.BarStacked:
                case ChartType.BarStacked100:
                    return CreateLayoutGalleryItems("BarStacked", 10, null);
                case ChartType.BoxWhisker:
                    return CreateLayoutGalleryItems("BoxWhisker", 5, null);
                case ChartType.Column3D:
                case ChartType.Column3DClustered:
                case ChartType.ConeCol:
                case ChartType.ConeColClustered:
                case ChartType.CylinderCol:
                case ChartType.CylinderColClustered:
                case ChartType.PyramidCol:
                case ChartType.PyramidColClustered:
                    return CreateLayoutGalleryItems("Column3D", 10, null);
                case ChartType.Column3DStacked:
                case ChartType.Column3DStacked100:
                case ChartType.ConeColStacked:
                case ChartType.ConeColStacked100:
                case ChartType.CylinderColStacked:
                case ChartType.CylinderColStacked100:
                case ChartType.PyramidColStacked:
                case ChartType.PyramidColStacked100:
                    return CreateLayoutGalleryItems("Column3DStacked", 8, null);
                case ChartType.ColumnStacked:
                case ChartType.ColumnStacked100:
                    return CreateLayoutGalleryItems("ColumnStacked", 10, null);
                case ChartType.Doughnut:
                case ChartType.DoughnutExploded:
                    return CreateLayoutGalleryItems("Doughnut", 7, "Pie");
                case ChartType.Funnel:
                    return CreateLayoutGalleryItems("Funnel", 4, null);
                case ChartType.Histogram:
                    return CreateLayoutGalleryItems("Histogram", 3, null);
                case ChartType.Line3D:
                case ChartType.Line:
                case ChartType.LineMarkers:
                case ChartType.LineMarkersStacked:
                case ChartType.LineMarkersStacked100:
                case ChartType.LineStacked:
                case ChartType.LineStacked100:
                    return CreateLayoutGalleryItems("Line", 12, null);
                case ChartType.Pareto:
                    return CreateLayoutGalleryItems("Pareto", 3, null);
                case ChartType.Pie3D:
                case ChartType.Pie3DExploded:
                case ChartType.Pie:
                case ChartType.PieExploded:
                    return CreateLayoutGalleryItems("Pie", 7, null);
                case ChartType.PieOfPie:
                    return CreateLayoutGalleryItems("PieOfPie", 9, null);
                case ChartType.Radar:
                case ChartType.RadarFilled:
                case ChartType.RadarMarkers:
                    return CreateLayoutGalleryItems("Radar", 4, null);
                case ChartType.Bubble:
                case ChartType.Bubble3DEffect:
                case ChartType.XYScatter:
                case ChartType.XYScatterLines:
                case ChartType.XYScatterLinesNoMarkers:
                case ChartType.XYScatterSmooth:
                case ChartType.XYScatterSmoothNoMarkers:
                    return CreateLayoutGalleryItems("Scatter", 11, null);
                case ChartType.StockHLC:
                case ChartType.StockOHLC:
                case ChartType.StockVHLC:
                case ChartType.StockVOHLC:
                    return CreateLayoutGalleryItems("Stock", 7, null);
                case ChartType.Sunburst:
                    return CreateLayoutGalleryItems("Sunburst", 6, null);
                case ChartType.Surface:
                case ChartType.SurfaceTopView:
                case ChartType.SurfaceTopViewWireframe:
                case ChartType.SurfaceWireframe:
                    return CreateLayoutGalleryItems("Surface", 5, null);
                case ChartType.Treemap:
                    return CreateLayoutGalleryItems("Treemap", 7, null);
                case ChartType.Waterfall:
                    return CreateLayoutGalleryItems("Waterfall", 5, null);
                // Any type not listed, such as ColumnClustered or Unspecified, gets the "Column"
                // family with 11 items.
                default:
                    return CreateLayoutGalleryItems("Column", 11, null);
            }
        }
    }
}
