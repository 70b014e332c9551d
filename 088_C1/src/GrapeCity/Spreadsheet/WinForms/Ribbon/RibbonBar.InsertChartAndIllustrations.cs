/*
 * Implements the ribbon's chart insertion and Illustrations group for the spreadsheet control.
 * Chart commands either open the InsertChart dialog or build a preset model, taken from
 * InsertChart.GetChartModel or the embedded InsertChart.xml. They then pass the model and view
 * type to PerformChartUndoAction, which replaces the active chart's model or inserts a new chart
 * through the undo manager, and the ribbon switches to the drawing state. ActiveSpreadChart finds
 * the selected chart in one of two ways, depending on whether the enhanced shape engine is on. The
 * shape gallery keeps a snapshot of HasShapeSelection in its TagData and is rebuilt on drop-down
 * when that snapshot is stale.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.Spreadsheet.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Resources;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using C1.Win.Ribbon;
using FarPoint.Excel;
using FarPoint.Win;
using FarPoint.Win.Chart;
using FarPoint.Win.Chart.Design;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Actions;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.Model;
using ChartModel = FarPoint.Win.Chart.ChartModel;
using ChartType = FarPoint.Win.Chart.Design.ChartType;
using ChartViewType = FarPoint.Win.Chart.ChartViewType;
using Shape = GrapeCity.Spreadsheet.Drawing.Shape;
using ShapeType = GrapeCity.Spreadsheet.Drawing.ShapeType;
using ChartObject = GrapeCity.Spreadsheet.Charts.ChartObject;

using System.ComponentModel.Design.Serialization;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    using CellRange = FarPoint.Win.Spread.Model.CellRange; // not 154's global CellRange
    /// <summary>
    /// Build-in ribbon bar for desktop projects.
    /// </summary>
    public partial class RibbonBar : Control, IC1RibbonHolder
    {
        /// <summary>
        /// Runs the Insert Chart dialog for a ribbon command and returns true only when the user
        /// confirms. Cancelling leaves the sheet and the ribbon state untouched.
        /// </summary>
        private bool ShowInsertChartDialog(BuiltInCommands a, object b)
        {
            // The command parameter is a category name. It selects the initial page passed to
            // ShowDialog.
            var param = (string)b;
            // Stays -1 when the parameter is null, empty or not one of the listed names. For
            // example, "PieDoughnut" gives 2 and "Statistic" gives 14.
            var index = -1;
            if (!String.IsNullOrEmpty(param))
            {
                switch (param)
                {
                    case "ColumnBar":
                        index = 0;
                        break;
                    case "LineArea":
                        index = 1;
                        break;
                    case "PieDoughnut":
                        index = 2;
                        break;
                    case "ScatterBubble":
                        index = 5;
                        break;
                    case "ChartEx":
                        index = 7;
                        break;
                    case "Hierarchy":
                        index = 12;
                        break;
                    case "Statistic":
                        index = 14;
                        break;
                }
            }

            InsertChart dlg = new InsertChart();
            var result = dlg.ShowDialog(FindForm(), index);

            if (result == System.Windows.Forms.DialogResult.OK)
            {
                // Reads the percent-stacked setting of the dialog's first series before the undo
                // action runs. It is written back to the same model afterwards.
                var isPercent = false;
                // Only the first series of the first plot area is checked. This assumes the dialog
                // model has at least one plot area and one series.
                if (dlg.Model.PlotAreas[0] is YPlotArea)
                {
                    if (dlg.Model.PlotAreas[0].Series[0] is StackedBarSeries)
                    {
                        if (((StackedBarSeries)dlg.Model.PlotAreas[0].Series[0]).Percent)
                            isPercent = true;
                    }
                    else if (dlg.Model.PlotAreas[0].Series[0] is StackedLineSeries)
                    {
                        if (((StackedLineSeries)dlg.Model.PlotAreas[0].Series[0]).Percent)
                            isPercent = true;
                    }
                    else if (dlg.Model.PlotAreas[0].Series[0] is StackedAreaSeries && ((StackedAreaSeries)dlg.Model.PlotAreas[0].Series[0]).Percent)
                        isPercent = true;
                }

                // A chart that is already selected gets its model replaced. Otherwise a new chart
                // is inserted on the active sheet.
                this.PerformChartUndoAction(dlg.Model, dlg.ViewType);

                if (dlg.Model != null && dlg.Model.PlotAreas.Count > 0)
                {
                    // Radar line series in the chosen model get closed contours, so the last point
                    // joins back to the first.
                    if (dlg.Model.PlotAreas[0] is RadarPlotArea)
                    {
                        Series tempsSeries = null;
                        foreach (Series s in dlg.Model.PlotAreas[0].Series)
                        {
                            tempsSeries = s;
                            if (tempsSeries is RadarLineSeries)
                            {
                                ((RadarLineSeries)tempsSeries).CloseContour = true;
                            }
                        }
                    }

                    if (dlg.Model.PlotAreas[0] is YPlotArea)
                    {
                        // Reapplies the captured percent flag to the first series, using the same
                        // three stacked series types tested above.
                        if (isPercent)
                        {
                            var i = 0;
                            if (dlg.Model.PlotAreas[0].Series[0] is StackedBarSeries)
                            {
                                for (i = 0; i <= ((StackedBarSeries)(Series)dlg.Model.PlotAreas[0].Series[0]).Count - 1; i++)
                                {
                                    ((StackedBarSeries)dlg.Model.PlotAreas[0].Series[0]).Percent = true;
                                }
                            }
                            else if (dlg.Model.PlotAreas[0].Series[0] is StackedLineSeries)
                            {
                                for (i = 0; i <= ((StackedLineSeries)(Series)dlg.Model.PlotAreas[0].Series[0]).Count - 1; i++)
                                {
                                    ((StackedLineSeries)dlg.Model.PlotAreas[0].Series[0]).Percent = true;
                                }
                            }
                            else if (dlg.Model.PlotAreas[0].Series[0] is StackedAreaSeries)
                            {
                                for (i = 0; i <= ((StackedAreaSeries)(Series)dlg.Model.PlotAreas[0].Series[0]).Count - 1; i++)
                                {
                                    ((StackedAreaSeries)dlg.Model.PlotAreas[0].Series[0]).Percent = true;
                                }
                            }
                        }
                    }
                }

                // Puts the ribbon into its drawing state only after a confirmed dialog.
                this.SetRibbonState(RibbonStateFlags.Drawing);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Applies a chart type picked from a ribbon gallery without showing the dialog. The
        /// parameter is a tuple of group name, ChartType and item tag.
        /// </summary>
        private bool ApplyChartType(BuiltInCommands a, object b)
        {
            var param = (Tuple<string, ChartType, string>)b;
            var type = param.Item2;
            ChartModel model = null;
            var viewType = ChartViewType.TwoDimensional;
            string tag = param.Item3;

            // These five tags have no model from InsertChart.GetChartModel. They are loaded by tag
            // from the embedded XML instead.
            if (tag == "ScatterSmoothLinesMarkers" ||
                tag == "ScatterSmoothLines" ||
                tag == "ClusteredColumnLine" ||
                tag == "ClusteredColumnLine2ndAxis" ||
                tag == "StackedAreaClusteredColumn")
            {
                // Combo charts need data for at least two series, so the current selection is
                // checked before anything is built.
                if (param.Item1 == "Combo")
                {
                    List<CellRange> ranges = new List<CellRange>();
                    foreach (CellRange range in spreadControl.ActiveSheet.Models.Selection)
                    {
                        ranges.Add(range);
                    }

                    CellRange[] arr = ranges.ToArray();

                    // Fails when nothing is selected, or when a single range has fewer than two
                    // rows or columns. For example, one range of 5 rows by 1 column shows the
                    // warning and returns false. Two separate ranges of any size pass.
                    if (arr.Length < 1 || (arr.Length == 1 && (arr[0].RowCount < 2 || arr[0].ColumnCount < 2)))
                    {
                        ResourceManager rm = GetResourceManager();
                        string message = Convert.ToString(rm.GetString("SelectTwoSeriesAtLeastWarningMessage"));
                        string caption = spreadControl.MessageBoxCaption;

                        MessageBox.Show(message, caption);
                        return false;
                    }
                }
                LoadChartModelFromResource(param.Item3, out model, out viewType);
            }
            else
            {
                // Every other tag gets a generated model and view type for the chosen ChartType.
                InsertChart.GetChartModel(type, out model, out viewType);
            }


            if (this.PerformChartUndoAction(model, viewType))
            {
                // For these four ChartType values, the first series is switched to percent
                // stacking once the chart has been applied. The series is cast to StackedBarSeries
                // without a type check.
                if (type == (ChartType)2 ||
                    type == (ChartType)6 ||
                    type == (ChartType)38 ||
                    type == (ChartType)42)
                {
                    if (model != null && model.PlotAreas.Count > 0)
                    {
                        if (model.PlotAreas[0] is YPlotArea && model.PlotAreas.Count > 0)
                        {
                            var i = 0;
                            var s = model.PlotAreas[0].Series[0];
                            for (i = 0; i <= ((StackedBarSeries)s).Count - 1; i++)
                            {
                                ((StackedBarSeries)s).Percent = true;
                            }
                        }
                    }
                }

                // The drawing state is set only when the undo action reports success.
                this.SetRibbonState(RibbonStateFlags.Drawing);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Finds the ChartModel element whose id attribute matches in the embedded InsertChart.xml
        /// and deserializes it. When nothing matches, the model stays null and the view type stays
        /// two-dimensional.
        /// </summary>
        private static void LoadChartModelFromResource(string id, out FarPoint.Win.Chart.ChartModel model, out FarPoint.Win.Chart.ChartViewType viewType)
        {
            XmlDocument xmlDoc = new XmlDocument();
            Stream stream;
            var asm = System.Reflection.Assembly.GetExecutingAssembly();
            stream = asm.GetManifestResourceStream("GrapeCity.Spreadsheet.WinForms.Ribbon.Resources.InsertChart.xml");

            XmlTextReader reader = new XmlTextReader(stream);
            // The first Read moves the reader onto the root element, so ReadOuterXml returns the
            // whole document for LoadXml.
            reader.Read();
            xmlDoc.LoadXml(reader.ReadOuterXml());
            model = null;
            viewType = ChartViewType.TwoDimensional;
            if (xmlDoc.DocumentElement != null)
            {
                XmlNodeList nodeList = xmlDoc.DocumentElement.SelectNodes("ChartModel");
                foreach (XmlNode node in nodeList)
                {
                    // The id comparison is case-sensitive. It stops at the first matching element.
                    if (id.Equals(node.Attributes["id"].Value.ToString()))
                    {
                        StringReader stringReader = new StringReader(node.OuterXml);
                        reader = new XmlTextReader(stringReader);

                        reader.Read();
                        model = new FarPoint.Win.Chart.ChartModel();
                        model.ReadXml(reader);
                        // The ViewType attribute is compared case-insensitively. Only "3D" selects
                        // a three-dimensional view, and any other value leaves the view
                        // two-dimensional.
                        string viewTypes = node.Attributes["ViewType"].Value.ToUpper();
                        if (viewTypes.Equals("3D"))
                        {
                            viewType = ChartViewType.ThreeDimensional;
                            return;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Routes the ribbon's Insert Chart button. With a chart selected it changes that chart's
        /// type, otherwise it opens the insert dialog. Either way, keyboard focus returns to the
        /// spread control afterwards.
        /// </summary>
        private void OnInsertChartClicked(object sender, EventArgs e)
        {
            var chartShape = false;
            if (this.ActiveSpreadChart != null)
            {
                chartShape = true;
            }

            if (chartShape)
            {
                this.ExecuteCommand(BuiltInCommands.ChangeChartType, null);
            }
            else
            {
                this.ExecuteCommand(BuiltInCommands.InsertChartDialog, null);
            }

            this.spreadControl.Focus();
        }

        /// <summary>
        /// Wraps a chart change in an undoable action and returns the undo manager's result. It
        /// returns false when no chart is active and the model is null.
        /// </summary>
        private bool PerformChartUndoAction(FarPoint.Win.Chart.ChartModel model, FarPoint.Win.Chart.ChartViewType viewType)
        {
            SpreadChart spreadChart = null;
            if ((spreadChart = this.ActiveSpreadChart) != null)
            {
                return this.spreadControl.UndoManager.Perform(new SpreadChartUndoAction(spreadChart, model, viewType));
            }
            else if (model != null)
            {
                SpreadChartContextMenuStrip contextMenu = null;
                // A chart context menu is built only for the legacy shape engine. With the
                // enhanced engine the insert action gets null.
                if (!this.spreadControl.Features.EnhancedShapeEngine)
                {
                    contextMenu = new SpreadChartContextMenuStrip(null, this.spreadControl.ActiveSkin.ContextMenuRenderer);
                }
                return this.spreadControl.UndoManager.Perform(new SpreadChartInsertUndoAction(this.spreadControl.ActiveSheet, model, viewType, contextMenu));
            }
            return false;
        }

        /// <summary>
        /// Runs once per dialog, because it unsubscribes itself. It releases any mouse capture the
        /// spread control still holds when the dialog appears.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private void OnInsertChartShown(object sender, EventArgs e)
        {
            var form = (InsertChart)sender;
            form.Shown -= OnInsertChartShown;

            if (this.spreadControl.Capture)
            {
                this.spreadControl.Capture = false;
            }
        }
        /// <summary>
        /// Returns the SpreadChart behind the current selection, or null. With the enhanced shape
        /// engine, the chart switch icon must be shown and exactly one chart GraphicFrame must be
        /// selected. With the legacy engine, the active windowless object must be a SpreadChart.
        /// </summary>
        private SpreadChart ActiveSpreadChart
        {
            get
            {
                if (this.spreadControl.Features.EnhancedShapeEngine)
                {
                    if (this.HasChartSwitchIcon)
                    {
                        Shape[] array = ((WorksheetDrawing)((IWorksheet)this.ActiveWorksheet).Shapes).GetProcessingDrawingObjects();
                        if (array != null && array.Length == 1)
                        {
                            GraphicFrame frame = array[0] as GraphicFrame;
                            if (frame != null && frame.Type == ShapeType.Chart)
                            {
                                return (FarPoint.Win.Spread.Chart.SpreadChart)((ChartObject)frame.GraphicObject).AssociatedObject;
                            }
                        }
                    }
                }
                else if (this.spreadControl.ActiveWindowlessObject != null && this.spreadControl.ActiveWindowlessObject is SpreadChart)
                {
                    return (FarPoint.Win.Spread.Chart.SpreadChart)this.spreadControl.ActiveWindowlessObject;
                }
                return null;
            }
        }

        /// <summary>
        /// True when exactly one chart frame is selected in chart context and that frame has no
        /// associated SpreadChart. Such a chart is handled by the enhanced chart model rather than
        /// a legacy SpreadChart.
        /// </summary>
        private bool IsChartEnhanced
        {
            get
            {
                if (this.IsChartContext && this.HasChartSwitchIcon)
                {
                    Shape[] array = ((WorksheetDrawing)((IWorksheet)this.ActiveWorksheet).Shapes).GetProcessingDrawingObjects();
                    if (array != null && array.Length == 1)
                    {
                        GraphicFrame frame = array[0] as GraphicFrame;
                        if (frame != null && frame.Type == ShapeType.Chart)
                        {
                            return ((ChartObject)frame.GraphicObject).AssociatedObject == null;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Changes the active chart's type from the dialog. When a series is selected, only that
        /// series is changed; otherwise the whole chart is. The undo action is performed on the
        /// root workbook's undo manager.
        /// </summary>
        private void ChangeChartFromDialog(FarPoint.Win.Chart.ChartModel model)
        {
            SpreadView rootWorkbook = this.spreadControl.GetRootWorkbook();
            using (InsertChart insertChart = new InsertChart())
            {
                insertChart.Shown += OnInsertChartShown;
                SpreadChart spreadChart = this.ActiveSpreadChart;
                // The series-or-chart choice is fixed before the dialog opens. It picks the dialog
                // title and the kind of undo action built afterwards.
                bool flag = spreadChart.SelectedObject is SeriesInfo;
                if (flag)
                {
                    insertChart.Text = GetResourceManager().GetString("insertChartDlg.Text");
                }
                else
                {
                    insertChart.Text = GetResourceManager().GetString("insertChartDlg.Text_1");
                }
                insertChart.HelpButton = false;
                if (insertChart.ShowDialog(this, -1) == System.Windows.Forms.DialogResult.OK)
                {
                    ChartViewType viewType = insertChart.ViewType;
                    Type type = insertChart.Model.PlotAreas[0].Series[0].GetType();
                    SpreadChartUndoAction action = null;
                    if (flag)
                    {
                        Series series = insertChart.Model.PlotAreas[0].Series[0];
                        // A composite series from the dialog is trimmed to exactly one child when
                        // it replaces a single series. If it is empty, a matching plain series is
                        // added. For example, three children are cut back to the first one by
                        // removing the last child twice.
                        if (series is ICompositeSeries)
                        {
                            ICompositeSeries compositeSeries = (ICompositeSeries)series;
                            if (compositeSeries.Series.Count == 0)
                            {
                                compositeSeries.Series.Add(this.CreateSeriesForComposite(compositeSeries.GetType()));
                            }
                            while (compositeSeries.Series.Count > 1)
                            {
                                compositeSeries.Series.RemoveAt(compositeSeries.Series.Count - 1);
                            }
                        }
                        if (spreadChart.SelectedObject is SeriesInfo)
                        {
                            // A series cannot have a different view type from the rest of the
                            // chart, so the user must confirm changing every series. Answering No
                            // cancels without any change.
                            if (spreadChart.ViewType != insertChart.ViewType)
                            {
                                ResourceManager resources = new ResourceManager("FarPoint.Win.Spread.Description", typeof(SpreadChart).Assembly);
                                string text = Convert.ToString(resources.GetString("SpreadChartContextMenuStrip.ChangeViewTypeOfAllSeries"));
                                string messageBoxCaption = Spread.MessageBoxCaption;
                                // The format arguments are the current view type first and the new
                                // one second.
                                if (spreadChart.ViewType == ChartViewType.TwoDimensional)
                                {
                                    text = string.Format(text, resources.GetString("SpreadChartContextMenuStrip.ChangeViewType2D"), resources.GetString("SpreadChartContextMenuStrip.ChangeViewType3D"));
                                }
                                else
                                {
                                    text = string.Format(text, resources.GetString("SpreadChartContextMenuStrip.ChangeViewType3D"), resources.GetString("SpreadChartContextMenuStrip.ChangeViewType2D"));
                                }
                                if (MessageBox.Show(this, text, messageBoxCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.No)
                                {
                                    return;
                                }
                            }
                            action = new SpreadChartUndoAction(spreadChart, ((SeriesInfo)spreadChart.SelectedObject).Series, insertChart.Model, insertChart.ViewType);
                        }
                    }
                    else
                    {
                        FarPoint.Win.Chart.ChartModel model2 = insertChart.Model;
                        action = new SpreadChartUndoAction(spreadChart, model2, viewType);
                    }
                    rootWorkbook.UndoManager.Perform(action);
                }
            }
        }

        /// <summary>
        /// Maps a composite series type to a new plain child series: stacked line to line, stacked
        /// point to point, clustered or stacked bar to bar, and stacked area to area. Any other
        /// type, composite or not, gives null.
        /// </summary>
        private Series CreateSeriesForComposite(Type type)
        {
            if (typeof(ICompositeSeries).IsAssignableFrom(type))
            {
                if (type.Equals(typeof(StackedLineSeries)))
                {
                    return new LineSeries();
                }
                else if (type.Equals(typeof(StackedPointSeries)))
                {
                    return new PointSeries();
                }
                else if (type.Equals(typeof(ClusteredBarSeries)) || type.Equals(typeof(StackedBarSeries)))
                {
                    return new BarSeries();
                }
                else if (type.Equals(typeof(StackedAreaSeries)))
                {
                    return new AreaSeries();
                }
            }
            return null;
        }

        /// <summary>
        /// Builds the Illustrations group with a Picture menu, the shape gallery, an optional
        /// AnnotationMode button and a Camera button, in that order, and adds it to the tab.
        /// </summary>
        private void AddIllustrationsGroup(RibbonTab g, RibbonResourceManager c)
        {
            RibbonGroup ribbonGroup = new RibbonGroup("Illustrations");
            ribbonGroup.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.InsertIllustrations);
            RibbonItemCollection items = ribbonGroup.Items;
            RibbonMenu ribbonMenu = new RibbonMenu("Picture");
            ribbonMenu.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.PictureInsert);
            ribbonMenu.DropDown += new System.EventHandler(OnPictureDropDown);
            RibbonButton ribbonButton = new RibbonButton("PictureInCell");
            ribbonMenu.Items.Add(ribbonButton);
            RibbonButton ribbonButton2 = new RibbonButton("PictureOverCells");
            // Only the over-cells button gets a command name. The in-cell button's enabled state
            // is set each time the menu drops down.
            ribbonButton2.CommandName = "Picture";
            ribbonMenu.Items.Add(ribbonButton2);
            items.Add(ribbonMenu);
            RibbonButton ribbonButton3 = new RibbonButton("Camera");
            // Records whether shapes were selected when the gallery was built. The drop-down
            // handler compares this value with the current state.
            bool flag = this.HasShapeSelection;
            RibbonGallery ribbonGallery = this.BuildShapeGallery(null, c, true, true, "InsertShape");
            ribbonGallery.Expanded = false;
            ribbonGallery.TagData = flag;
            ribbonGallery.NativeGallery.DropDown += new System.EventHandler(OnShapeGalleryDropDown);
            items.Add(ribbonGallery);
            var holder = this.FindForm();
            // AnnotationMode is added when there is no shape selection or the host form is a
            // RibbonForm. If there is a shape selection, the button is added but hidden.
            if (!flag || holder is RibbonForm)
            {
                RibbonButton ribbonButton4 = new RibbonButton("AnnotationMode");
                items.Add(ribbonButton4);
                if (flag)
                {
                    ribbonButton4.Visible = false;
                }
            }
            items.Add(ribbonButton3);
            g.Groups.Add(ribbonGroup);
        }

        private void OnPictureDropDown(object sender, EventArgs e)
        {
            RibbonMenu ribbonMenu = (RibbonMenu)sender;
            // Enables or disables PictureInCell from the current drawing lock on every drop-down,
            // so the menu reflects the live sheet state.
            this.SetNamedItemEnabled(ribbonMenu.NativeMenu.Items, "PictureInCell", this.IsDrawingLocked, null);
        }

        private void OnShapeGalleryDropDown(object sender, EventArgs e)
        {
            RibbonGallery2 nativeGallery = (RibbonGallery2)sender;
            // The RibbonGallery wrapper is read from the native gallery's Tag, and its TagData
            // holds the selection state from the last build.
            var ribbonGallery = (RibbonGallery)nativeGallery.Tag;
            var flag = (bool)ribbonGallery.TagData;
            // The gallery is rebuilt only when the shape selection state has changed since the
            // last build. Flipping TagData then makes it equal to the current HasShapeSelection.
            if (flag != this.HasShapeSelection)
            {
                RibbonResourceManager resources = CreateRibbonResources();
                this.BuildShapeGallery(ribbonGallery, resources, true, true, "InsertShape");
                resources.ApplyItemResources(nativeGallery, "Insert.Illustrations.Shapes");
                ribbonGallery.TagData = !flag;
            }
        }
    }
}
