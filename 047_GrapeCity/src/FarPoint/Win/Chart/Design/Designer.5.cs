/*
 * Builds the menu entries and keeps the toolbar state of the chart designer form. Both are driven
 * by the object stored in the selected tree node's Tag, which is read through
 * Utility.GetTagObject. ContextMenuBuilder turns a tree node, or a picked chart element, into
 * lists of ToolStripItem whose Click handlers are designer methods. ToolBarBuilder.InitToolBar
 * first creates the 3D rotation, elevation and point-data buttons and sets the localized texts.
 * After that, UpdateToolBar recomputes visibility and enabled state from the selection and view
 * type, and reuses GetAddItemMenuItem to fill the Add drop-down. ToolBarBuilder keeps only a
 * reference to the designer and works through the designer's fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using FarPoint.Win.Chart;
using FarPoint.Win.Chart.Design.Source;
using FarPoint.Win.DPISupporting;

namespace FarPoint.Win.Chart.Design
{
    /// <summary>
    /// Chart Data Designer control .
    /// </summary>
    public partial class Designer : System.Windows.Forms.Form
    {
        #region Class::ContextMenuBuilder

        private partial class ContextMenuBuilder
        {
            /// <summary>
            /// Both entries share AddLight_OnClick and differ only in text and image (indices 38
            /// and 39 of the designer's image list). The handler therefore has to tell them apart
            /// from the clicked item itself. The tree node is stored in each item's Tag so the
            /// handler can find the light collection to add to.
            /// </summary>
            private List<ToolStripItem> GetLightsContextMenu(TreeNode treeNode)
            {
                List<ToolStripItem> menu = new List<ToolStripItem>();
                this.AddToolStripItem(menu, treeNode, FarPoint.Win.Chart.Design.Source.Resources.ContextMenuTextNewDirectionalLight, new EventHandler(designer.AddLight_OnClick), 38);
                this.AddToolStripItem(menu, treeNode, FarPoint.Win.Chart.Design.Source.Resources.ContextMenuTextNewPositionalLight, new EventHandler(designer.AddLight_OnClick), 39);
                return menu;
            }

            /// <summary>
            /// Items built here carry obj in Tag, so a Click handler recovers its target from the
            /// sender. The image is taken from designer.designerImageList by position, so an index
            /// outside that list fails here rather than in the handler.
            /// </summary>
            private void AddToolStripItem(List<ToolStripItem> list, object obj, string text, EventHandler eventHandler, int imageIndex)
            {
                ToolStripItem item = new ToolStripMenuItem();
                item.Text = text;
                item.Click += eventHandler;
                item.Tag = obj;
                item.Image = designer.designerImageList.Images[imageIndex];
                list.Add(item);
            }

            /// <summary>
            /// The "format series" entry is always present. The data-label entry is left out for
            /// XYZSurfaceSeries, so a surface series gets a one-item array.
            /// </summary>
            private ToolStripItem[] GetEditSeriesMenuItem(SeriesInfo sInfo)
            {
                List<ToolStripItem> menu = new List<ToolStripItem>();
                menu.Add(GetEditStylesMenuItem(new System.EventHandler(designer.EditStyles_OnClick), sInfo, FarPoint.Win.Chart.Design.Source.Resources.FormatSeries));
                if (!(sInfo.Series is XYZSurfaceSeries)) 
                {
                    menu.Add(GetEditStylesMenuItem(new System.EventHandler(designer.EditStyles_OnClick), sInfo, FarPoint.Win.Chart.Design.Source.Resources.FormatDataLabels));
                }
                return menu.ToArray();
            }

            /// <summary>
            /// Returns null for a surface series, which gets no per-point formatting entry. Callers
            /// must test for null before adding the result, as BuildObjectContextMenu does.
            /// </summary>
            private ToolStripItem GetEditDataPointMenuItem(SeriesInfo sInfo)
            {
                if (sInfo.Series != null && sInfo.Series is XYZSurfaceSeries)
                {
                    return null;
                }
                else
                {
                    return GetEditStylesMenuItem(new System.EventHandler(designer.EditStyles_OnClick), sInfo, FarPoint.Win.Chart.Design.Source.Resources.FormatDataPoint);
                }
            }


            /// <summary>
            /// Chooses the Add entries for a tree node by the type of its tag object, and the first
            /// matching branch wins. PlotArea and the composite series use 'is', so derived types
            /// match. The axis and axis-collection tests compare exact types, so subclasses of
            /// those types fall through. When nothing matches, the empty list is returned and
            /// InitAddMenu disables the Add button. The tag object must be non-null, because the
            /// later tests call GetType() on it.
            /// </summary>
            internal List<ToolStripItem> GetAddItemMenuItem(TreeNode node) 
            {
                object obj = Utility.GetTagObject(node.Tag);
                List<ToolStripItem> items = new List<ToolStripItem>();
                if (obj is PlotAreaCollection)
                {
                    items = designer.contextMenuBuilder.GetPlotAreasContextMenu(node);
                }
                else if (obj is LabelAreaCollection)
                {
                    items = designer.contextMenuBuilder.GetLabelAreasContextMenu(node);
                }
                else if (obj is LegendAreaCollection)
                {
                    items = this.GetLegendAreasContextMenu(node);
                }
                else if (obj is PlotArea)
                {
                    items = this.GetSeriesContextMenu(node);
                }
                else if (obj.GetType() == typeof(ValueAxisCollection) || obj.GetType() == typeof(PolarRadiusAxisCollection) || obj.GetType() == typeof(RadarValueAxisCollection))
                {
                    items = this.GetAxesContextMenu(node);
                }
                else if (obj.GetType() == typeof(ValueAxis) || obj.GetType() == typeof(IndexAxis) || obj.GetType() == typeof(PolarRadiusAxis) || obj.GetType() == typeof(RadarValueAxis))
                {
                    items = this.GetStripeContextMenu(node);
                }
                else if (obj is ClusteredBarSeries || obj is StackedBarSeries || obj is StackedLineSeries || obj is StackedAreaSeries || obj is StackedPointSeries || obj is ClusteredBoxWhiskerSeries)
                {
                    // A composite series (clustered, stacked or box-whisker) gets one entry for
                    // adding a child series, appended to the fresh empty list.
                    items.Add(GetAddSeriesMenuItem(obj, node));
                }
                else if (obj is LightCollection)
                {
                    items = this.GetAddLightMenuItem(node);
                }

                return items;
            }



            /// <summary>
            /// Builds the formatting menu for a chart element picked in the preview, as opposed to
            /// a tree node. A null obj means the background was picked, so the entry targets the
            /// whole chart model as the chart area. Unrecognized types, and a SeriesInfo without a
            /// series, produce an empty array.
            /// </summary>
            internal ToolStripItem[] BuildObjectContextMenu(Object obj)
            {
                List<ToolStripItem> menuItems = new List<ToolStripItem>();

                if (obj == null) 
                {
                    ToolStripItem item = this.GetEditStylesMenuItem(new System.EventHandler(designer.EditStyles_OnClick), designer.chartControl.Model, FarPoint.Win.Chart.Design.Source.Resources.FormatChartArea);
                    if (item != null) 
                    {
                        menuItems.Add(item);
                    }
                }
                else if (obj != null)
                {
                    if (obj is SeriesInfo)
                    {
                        SeriesInfo sInfo = obj as SeriesInfo;
                        if (sInfo.Series != null)
                        {
                            // A PointIndex of -1 marks the series as a whole, which offers series
                            // and data-label formatting. Any other index refers to one data point,
                            // which offers only point formatting.
                            if (sInfo.PointIndex == -1)
                            {
                                ToolStripItem[] items = GetEditSeriesMenuItem(sInfo);
                                foreach (ToolStripItem item in items)
                                {
                                    menuItems.Add(item);
                                }
                            }
                            else
                            {
                                ToolStripItem item = GetEditDataPointMenuItem(sInfo);
                                if (item != null)
                                {
                                    menuItems.Add(item);
                                }
                            }
                        }
                    }
                    else if (obj is AxisInfo)
                    {
                        AxisInfo axisInfo = (AxisInfo)obj;
                        String attrDescription = FarPoint.Win.Chart.Design.Source.Resources.FormatAxis;
                        // The entry is added only when the FormatAxis resource text is non-empty.
                        if (!string.IsNullOrEmpty(attrDescription))
                        {
                            ToolStripItem item = GetEditStylesMenuItem(new System.EventHandler(designer.EditStyles_OnClick), axisInfo, attrDescription);
                            if (item != null)
                            {
                                menuItems.Add(item);
                            }
                        }
                    }
                    else
                    {
                        // menuName stays empty for any type other than the three area kinds, and
                        // the empty-string test below then skips adding an item.
                        String menuName = string.Empty;
                        if (obj is LabelArea)
                        {
                            menuName = FarPoint.Win.Chart.Design.Source.Resources.FormatLabelArea;
                        }
                        else if (obj is LegendArea)
                        {
                            menuName = FarPoint.Win.Chart.Design.Source.Resources.FormatLegendArea;
                        }
                        else if (obj is PlotArea)
                        {
                            menuName = FarPoint.Win.Chart.Design.Source.Resources.FormatPlotArea;
                        }

                        if (!string.IsNullOrEmpty(menuName))
                        {
                            ToolStripItem item = GetEditStylesMenuItem(new System.EventHandler(designer.EditStyles_OnClick), obj, menuName);
                            if (item != null)
                            {
                                menuItems.Add(item);
                            }
                        }
                    }
                }

                return menuItems.ToArray();
            }


        }
        #endregion

        #region Claaa::ToolBarBuilder
        /// <summary>
        /// Keeps only a reference to the owning designer, and reads and writes the designer's
        /// toolbar fields directly. InitToolBar must run before UpdateToolBar, which dereferences
        /// the buttons that InitToolBar creates.
        /// </summary>
        private class ToolBarBuilder 
        {
            private Designer designer;

            public ToolBarBuilder(Designer designer)
            {
                this.designer = designer;
            }

            /// <summary>
            /// Falls back to 1 (no scaling) when there is no designer, so bitmaps then load at
            /// their stored size.
            /// </summary>
            internal float scaleFactor
            {
                get
                {
                    if (designer != null)
                    {
                        return designer.ScaleFactor;
                    }
                    else
                    {
                        return 1f;
                    }
                }
            }


            /// <summary>
            /// Creates the rotation, elevation and point-data buttons, stores them in designer
            /// fields and appends them to the existing tool strip in this order. Each call creates
            /// and appends new instances. The rotation and elevation buttons are wired through
            /// their Changed event rather than Click, so the designer reacts to FpToolStripButton
            /// state changes. The last block only sets localized Text and ToolTipText on buttons
            /// that already exist.
            /// </summary>
            public void InitToolBar()
            {
                // The bitmaps are embedded resources of the assembly that defines FpChart. They
                // are looked up by full resource name and scaled by scaleFactor for the current
                // DPI.
                Assembly assembly = Assembly.GetAssembly(typeof(FpChart));

                this.designer.viewToolStripMenuItem2D.Text = FarPoint.Win.Chart.Design.Source.Resources.ChartView2D;
                this.designer.viewToolStripMenuItem3D.Text = FarPoint.Win.Chart.Design.Source.Resources.ChartView3D;

                this.designer.frontElevationToolStrip = new FpToolStripButton();
                this.designer.frontElevationToolStrip.Image = (Image)DPIUtils.GetBitmap(assembly, "FarPoint.Win.Chart.Source.Dialogs.Resources.ElevationFront.bmp", this.scaleFactor);
                this.designer.frontElevationToolStrip.DisplayStyle = ToolStripItemDisplayStyle.Image;
                this.designer.frontElevationToolStrip.Changed += new EventHandler(designer.FrontElevationChanged);
                this.designer.frontElevationToolStrip.ToolTipText = FarPoint.Win.Chart.Design.Source.Resources.Elevation;
                this.designer.toolStrip.Items.Add(designer.frontElevationToolStrip);

                this.designer.backElevationToolStrip = new FpToolStripButton();
                this.designer.backElevationToolStrip.Image = (Image)DPIUtils.GetBitmap(assembly, "FarPoint.Win.Chart.Source.Dialogs.Resources.ElevationBack.bmp", this.scaleFactor);
                this.designer.backElevationToolStrip.DisplayStyle = ToolStripItemDisplayStyle.Image;
                this.designer.backElevationToolStrip.ToolTipText = FarPoint.Win.Chart.Design.Source.Resources.Elevation;
                this.designer.backElevationToolStrip.Changed += new EventHandler(designer.BackElevationChanged);
                this.designer.toolStrip.Items.Add(designer.backElevationToolStrip);

                this.designer.leftRotationToolStrip = new FpToolStripButton();
                this.designer.leftRotationToolStrip.Image = (Image)DPIUtils.GetBitmap(assembly, "FarPoint.Win.Chart.Source.Dialogs.Resources.RotationLeft.bmp", this.scaleFactor);
                this.designer.leftRotationToolStrip.DisplayStyle = ToolStripItemDisplayStyle.Image;
                this.designer.leftRotationToolStrip.ToolTipText = FarPoint.Win.Chart.Design.Source.Resources.Rotation;
                this.designer.leftRotationToolStrip.Changed += new EventHandler(designer.LeftRotationChanged);
                this.designer.toolStrip.Items.Add(designer.leftRotationToolStrip);

                this.designer.rightRotationToolStrip = new FpToolStripButton();
                this.designer.rightRotationToolStrip.Image = (Image)DPIUtils.GetBitmap(assembly, "FarPoint.Win.Chart.Source.Dialogs.Resources.RotationRight.bmp", this.scaleFactor);
                this.designer.rightRotationToolStrip.DisplayStyle = ToolStripItemDisplayStyle.Image;
                this.designer.rightRotationToolStrip.Changed += new EventHandler(designer.RightRotationChanged);
                this.designer.rightRotationToolStrip.ToolTipText = FarPoint.Win.Chart.Design.Source.Resources.Rotation;
                this.designer.toolStrip.Items.Add(designer.rightRotationToolStrip);

                // This separator divides the 3D buttons from the point-data button appended next.
                this.designer.editPointDataSeparatorToolStrip = new ToolStripSeparator();
                this.designer.toolStrip.Items.Add(designer.editPointDataSeparatorToolStrip);

                this.designer.editPointDataToolStrip = new ToolStripButton();
                this.designer.editPointDataToolStrip.Image = (Image)DPIUtils.GetBitmap(assembly, "FarPoint.Win.Chart.Source.Dialogs.Resources.EditPointData.png", this.scaleFactor);
                this.designer.editPointDataToolStrip.DisplayStyle = ToolStripItemDisplayStyle.Image;
                this.designer.editPointDataToolStrip.ToolTipText = FarPoint.Win.Chart.Design.Source.Resources.EditPointData;
                this.designer.toolStrip.Items.Add(this.designer.editPointDataToolStrip);
                this.designer.editPointDataToolStrip.Click += new EventHandler(designer.EditPointDataToolStrip_Click);

                this.designer.toolStripButtonOpen.Text = FarPoint.Win.Chart.Design.Source.Resources.tlStrBtnOpenText;
                this.designer.toolStripButtonOpen.ToolTipText = FarPoint.Win.Chart.Design.Source.Resources.tlStrBtnOpenText;
                this.designer.toolStripButtonSave.Text = FarPoint.Win.Chart.Design.Source.Resources.tlStrBtnSaveText;
                this.designer.toolStripButtonSave.ToolTipText = FarPoint.Win.Chart.Design.Source.Resources.tlStrBtnSaveText;
                this.designer.toolStripSplitButtonChartView.ToolTipText = FarPoint.Win.Chart.Design.Source.Resources.tlStrBtnChartView;
                this.designer.toolStripSplitButtonAdd.ToolTipText = FarPoint.Win.Chart.Design.Source.Resources.tlStrBtnAdd;
                this.designer.toolStripButtonDelete.Text = FarPoint.Win.Chart.Design.Source.Resources.tlStrBtnDeleteText;
                this.designer.toolStripButtonDelete.ToolTipText = FarPoint.Win.Chart.Design.Source.Resources.tlStrBtnDeleteText;
                this.designer.toolStripButtonMoveDown.Text = FarPoint.Win.Chart.Design.Source.Resources.tlStrBtnMoveDownText;
                this.designer.toolStripButtonMoveDown.ToolTipText = FarPoint.Win.Chart.Design.Source.Resources.tlStrBtnMoveDownText;
                this.designer.toolStripButtonMoveUp.Text = FarPoint.Win.Chart.Design.Source.Resources.tlStrBtnMoveUpText;
                this.designer.toolStripButtonMoveUp.ToolTipText = FarPoint.Win.Chart.Design.Source.Resources.tlStrBtnMoveUpText;
            }

            /// <summary>
            /// Recomputes every toolbar state from the current tree selection and view type. Call
            /// it after the selection, view or model changes. InitAddMenu also rebuilds the Add
            /// drop-down, so its items always reflect the node that is selected when this runs. A
            /// null selection disables Add, Delete and both move buttons.
            /// </summary>
            public void UpdateToolBar()
            {
                TreeNode node = this.designer.treeView.SelectedNode;
                this.InitAddMenu(node);
                this.InitRemoveMenu(node);
                ToogleRotateAndElevateButton();
                ToogleProjectionButton(node);
                ToggleUpDownItemButton(node, designer.ContainsParetoSeries());
                this.designer.editPointDataToolStrip.Enabled = designer.IsEnableEditDataPoint();
                // Open and Save are switched together by the single AllowSaveAndLoad flag.
                this.designer.toolStripButtonOpen.Enabled = this.designer.toolStripButtonSave.Enabled = this.designer.AllowSaveAndLoad;
                // The view split button shows the image of the menu item for the active view, so
                // its face always matches the current 2D or 3D choice.
                this.designer.toolStripSplitButtonChartView.Image = (this.designer.ViewType == ChartViewType.View2D) ? this.designer.viewToolStripMenuItem2D.Image : this.designer.viewToolStripMenuItem3D.Image;

            }

            /// <summary>
            /// Governs only visibility: the five 3D controls are hidden in the 2D view. Whether
            /// they are enabled is decided separately by ToogleProjectionButton, so in 3D they can
            /// be visible but disabled.
            /// </summary>
            private void ToogleRotateAndElevateButton()
            {
                if (designer.chartViewType == ChartViewType.View2D)
                {
                    this.designer.toolStripSeparator3D.Visible = false;
                    this.designer.leftRotationToolStrip.Visible = false;
                    this.designer.rightRotationToolStrip.Visible = false;
                    this.designer.frontElevationToolStrip.Visible = false;
                    this.designer.backElevationToolStrip.Visible = false;
                }
                else
                {
                    this.designer.toolStripSeparator3D.Visible = true;
                    this.designer.leftRotationToolStrip.Visible = true;
                    this.designer.rightRotationToolStrip.Visible = true;
                    this.designer.frontElevationToolStrip.Visible = true;
                    this.designer.backElevationToolStrip.Visible = true;
                }
            }

            /// <summary>
            /// Works out the selected item's position (itemIndex) among its siblings and the
            /// sibling count (itemCount). Move Down is enabled when itemIndex &lt; itemCount - 1,
            /// and Move Up when itemIndex &gt; 0. For example, index 0 of 3 enables only Down, and
            /// index 2 of 3 enables only Up. Unmatched types keep index 0 and count 0, so both
            /// buttons end up disabled (0 &lt; -1 and 0 &gt; 0 are both false).
            /// </summary>
            private void ToggleUpDownItemButton(TreeNode selectedNode, bool containsParetoSeries)
            {
                int itemIndex = 0;
                int itemCount = 0;
                bool hasHistogramSeries = false;

                if (selectedNode == null)
                {
                    this.designer.toolStripButtonMoveDown.Enabled = this.designer.toolStripButtonMoveUp.Enabled = false;
                    return;
                }

                Object obj = Utility.GetTagObject(selectedNode.Tag);
                if (obj is PlotArea)
                {
                    itemIndex = Utility.GetIndexFromCollection(obj, this.designer.chartModel.PlotAreas);
                    itemCount = this.designer.chartModel.PlotAreas.Count;
                }
                else if (obj is LabelArea)
                {
                    itemIndex = Utility.GetIndexFromCollection(obj, this.designer.chartModel.LabelAreas);
                    itemCount = this.designer.chartModel.LabelAreas.Count;
                }
                else if (obj is LegendArea)
                {
                    // With a single legend area the count stays 0, so both move buttons are
                    // disabled.
                    if (this.designer.chartModel.LegendAreas.Count > 1)
                    {
                        itemIndex = Utility.GetIndexFromCollection(obj, this.designer.chartModel.LegendAreas);
                        itemCount = this.designer.chartModel.LegendAreas.Count;
                    }
                }
                else if (obj is Series)
                {
                    // The siblings of a series come from its parent node, which must exist because
                    // parent.Tag is read without a check. The parent may be a plot area or a
                    // composite series.
                    TreeNode parent = selectedNode.Parent;
                    System.Collections.IEnumerable seriesList = null;
                    object parentObj = Utility.GetTagObject(parent.Tag);
                    if (parentObj is PlotArea)
                    {
                        PlotArea plotArea = (PlotArea)parentObj;
                        itemCount = plotArea.Series.Count;
                        seriesList = plotArea.Series;
                    }
                    else if (parentObj is ClusteredBarSeries)
                    {
                        ClusteredBarSeries clusteredBarSeries = (ClusteredBarSeries)parentObj;
                        itemCount = clusteredBarSeries.Series.Count;
                        seriesList = clusteredBarSeries.Series;
                    }
                    else if (parentObj is StackedBarSeries)
                    {
                        StackedBarSeries stackedBarSeries = (StackedBarSeries)parentObj;
                        itemCount = stackedBarSeries.Series.Count;
                        seriesList = stackedBarSeries.Series;
                    }
                    else if (parentObj is StackedLineSeries)
                    {
                        StackedLineSeries stackedLineSeries = (StackedLineSeries)parentObj;
                        itemCount = stackedLineSeries.Series.Count;
                        seriesList = stackedLineSeries.Series;
                    }
                    else if (parentObj is StackedAreaSeries)
                    {
                        StackedAreaSeries stackedAreaSeries = (StackedAreaSeries)parentObj;
                        itemCount = stackedAreaSeries.Series.Count;
                        seriesList = stackedAreaSeries.Series;
                    }
                    else if (parentObj is StackedPointSeries)
                    {
                        StackedPointSeries stackedPointSeries = (StackedPointSeries)parentObj;
                        itemCount = stackedPointSeries.Series.Count;
                        seriesList = stackedPointSeries.Series;
                    }
                    else if (parentObj is HistogramSeries)
                    {
                        HistogramSeries histogramSeries = (HistogramSeries)parentObj;
                        itemCount = histogramSeries.Series.Count;
                        seriesList = histogramSeries.Series;
                        // Only a Pareto parent sets the flag, which disables both move buttons for
                        // its child series. Children of other histogram parents still get normal
                        // index-based moves.
                        if (parentObj is ParetoSeries)
                        {
                            hasHistogramSeries = true;
                        }
                    }
                    else if (parentObj is ClusteredBoxWhiskerSeries)
                    {
                        ClusteredBoxWhiskerSeries clusteredBoxWhiskerSeries = (ClusteredBoxWhiskerSeries)parentObj;
                        itemCount = clusteredBoxWhiskerSeries.Series.Count;
                        seriesList = clusteredBoxWhiskerSeries.Series;
                    }

                    itemIndex = Utility.GetIndexFromCollection(obj, seriesList);
                }
                else if (obj is Stripe)
                {
                    TreeNode parent = selectedNode.Parent;
                    // Stripes are found by reflection: the parent's tag object must expose a
                    // property named by Prop_Stripes, whose value has a Count property. If the
                    // parent has no such property, index and count stay 0 and both buttons are
                    // disabled.
                    PropertyInfo stripePropertyInfo = Utility.GetTagObject(parent.Tag).GetType().GetProperty(Prop_Stripes);
                    if (stripePropertyInfo != null)
                    {
                        Object stripeCollection = stripePropertyInfo.GetValue(Utility.GetTagObject(parent.Tag), null);
                        Object stripeCount = stripeCollection.GetType().GetProperty(Prop_Count).GetValue(stripeCollection, null);
                        itemIndex = Utility.GetIndexFromCollection(obj, (System.Collections.IEnumerable)stripeCollection);
                        itemCount = (int)stripeCount;
                    }
                }
                else if (obj is ValueAxis || obj is PolarRadiusAxis || obj is RadarValueAxis)
                {
                    // The parent node's tag must be the enumerable axis collection with a Count
                    // property, otherwise the cast or the reflection lookup fails.
                    System.Collections.IEnumerable items = (System.Collections.IEnumerable)Utility.GetTagObject(selectedNode.Parent.Tag);
                    itemIndex = Utility.GetIndexFromCollection(obj, items);
                    Object collectionCount = items.GetType().GetProperty(Prop_Count).GetValue(items, null);
                    itemCount = (int)collectionCount;
                    // When the chart contains a Pareto series, these axes cannot be reordered at
                    // all.
                    if (containsParetoSeries)
                    {
                        hasHistogramSeries = true;
                    }
                }

                if (hasHistogramSeries)
                {
                    this.designer.toolStripButtonMoveDown.Enabled = false;
                    this.designer.toolStripButtonMoveUp.Enabled = false;
                }
                else
                {
                    this.designer.toolStripButtonMoveDown.Enabled = itemIndex < itemCount - 1;
                    this.designer.toolStripButtonMoveUp.Enabled = itemIndex > 0;
                }
            }

            /// <summary>
            /// Rotation and elevation are enabled only in the 3D view with a plot area selected.
            /// </summary>
            private void ToogleProjectionButton(TreeNode selectedNode)
            {
                bool enable = (this.designer.ViewType == ChartViewType.View3D && selectedNode != null && (Utility.GetTagObject(selectedNode.Tag) is PlotArea));
                this.designer.leftRotationToolStrip.Enabled = enable;
                this.designer.rightRotationToolStrip.Enabled = enable;
                this.designer.frontElevationToolStrip.Enabled = enable;
                this.designer.backElevationToolStrip.Enabled = enable;
            }


            /// <summary>
            /// Each call clears the drop-down and refills it from GetAddItemMenuItem. When no
            /// entries apply, the previous items are left in place but the button is disabled, so
            /// they cannot be opened.
            /// </summary>
            public void InitAddMenu(TreeNode node)
            {
                if (node == null)
                {
                    this.designer.toolStripSplitButtonAdd.Enabled = false;
                    return;
                }

                List<ToolStripItem> items = new List<ToolStripItem>();
                items = this.designer.contextMenuBuilder.GetAddItemMenuItem(node);
                if (items.Count > 0)
                {
                    this.designer.toolStripSplitButtonAdd.Enabled = true;
                    this.designer.toolStripSplitButtonAdd.DropDown.Items.Clear();
                    this.designer.toolStripSplitButtonAdd.DropDown.Items.AddRange(items.ToArray());
                }
                else
                {
                    this.designer.toolStripSplitButtonAdd.Enabled = false;
                }
            }


            /// <summary>
            /// Decides whether the selected element may be deleted. Plot areas and series match
            /// only through IsSubclassOf, so an object whose type is exactly PlotArea or Series
            /// does not qualify. A series whose parent node holds a HistogramSeries is kept. A
            /// ValueAxis qualifies only while Utility.IsReferedBySeries reports no series using it.
            /// Lights match through 'is', so any Light subtype counts. The tag object must be
            /// non-null, because GetType() is called on it.
            /// </summary>
            public void InitRemoveMenu(TreeNode node)
            {
                if (node == null)
                {
                    this.designer.toolStripButtonDelete.Enabled = false;
                    return;
                }

                Object obj = Utility.GetTagObject(node.Tag);

                if (obj.GetType().IsSubclassOf(typeof(PlotArea)) 
                    || obj.GetType() == typeof(LabelArea) 
                    || obj.GetType() == typeof(LegendArea)
                    || (obj.GetType().IsSubclassOf(typeof(Series)) && (node.Parent == null || !(Utility.GetTagObject(node.Parent.Tag) is HistogramSeries)))
                    || (obj.GetType() == typeof(ValueAxis) && !Utility.IsReferedBySeries(node))
                    || obj.GetType() == typeof(PolarRadiusAxis)
                    || obj.GetType() == typeof(RadarValueAxis)
                    || obj.GetType() == typeof(Stripe)
                    || obj is Light)
                {
                    this.designer.toolStripButtonDelete.Enabled = true;
                }
                else
                {
                    this.designer.toolStripButtonDelete.Enabled = false;
                }

            }

        }

        #endregion
    }
}
