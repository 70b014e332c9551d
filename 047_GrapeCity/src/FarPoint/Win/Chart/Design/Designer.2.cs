/*
 * Event handlers for the chart designer form. They handle closing with a save prompt, map
 * tree-node selection onto the preview chart and the property grid, and handle keyboard shortcuts
 * for delete, undo, redo and the context menu. They also switch between 2D and 3D, open the format
 * dialog that matches the chosen model object, and add label, legend and plot areas, series, axes,
 * stripes and lights. Each add step sets suppressChanged, creates the model object through
 * Utility, builds its tree node through treeBuilder, expands the parent, refreshes the preview and
 * then clears suppressChanged. Flags shared across handlers include closeClick (set in WndProc,
 * read in FormClosing), ChartChanged and disabledUnsupportProperties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using FarPoint.Win.Chart.Design.Source;

namespace FarPoint.Win.Chart.Design
{
	public partial class Designer : Form
	{
        #region [Event handlers]

        /// <summary>
        /// Runs before the form closes. It first makes the layout properties of every area writable
        /// again, because DisableProperty changes ReadOnlyAttribute objects obtained from
        /// TypeDescriptor for the area types rather than for one instance.
        /// </summary>
        private void Designer_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (chartControl != null)
            {
                this.DisableUnsupportedProperties(chartControl.Model, false);
            }

            // The save prompt appears only after an edit and only when the close came from the
            // system close command flagged in WndProc. Closing through Escape leaves closeClick
            // false, so no prompt is shown.
            if (ChartChanged && closeClick)
            {
                DialogResult res = MessageBox.Show(Resources.SaveSettingsMsgBoxText,
                                                    Resources.SaveSettingsMsgBoxCaption,
                                                    MessageBoxButtons.YesNoCancel,
                                                    MessageBoxIcon.Question);

                // Yes copies the edited chartModel and chartViewType into Model and ViewType, then
                // raises ApplyButtonClicked with empty EventArgs. No lets the form close without
                // copying anything.
                if (res == DialogResult.Yes)
                {
                    Model = chartModel;
                    ViewType = chartViewType;
                    if (ApplyButtonClicked != null)
                    {
                        EventArgs arg = new EventArgs();
                        ApplyButtonClicked(this, arg);
                    }
                }
                else if (res == DialogResult.Cancel)
                {
                    // Cancel keeps the form open and clears closeClick, so a later close is
                    // prompted again only if it also comes through the system close command.
                    e.Cancel = true;
                    closeClick = false;
                }
            }
        }

		/// <summary>
		/// Chart listeners are removed before the preview control is disposed, so no handler stays
		/// attached to a disposed control.
		/// </summary>
		private void Designer_FormClosed(object sender, FormClosedEventArgs e)
		{
			UnInstallListenersForChart();
			chartControl.Dispose();			
		}

		protected override void WndProc(ref Message m)
		{
			// Watches for WM_SYSCOMMAND carrying SC_CLOSE, which is sent by the title-bar close
			// button, Alt+F4 and the system menu's Close item.
			const int WM_SYSCOMMAND = 0x0112;
			const int SC_CLOSE = 0xF060;
			if (m.Msg == WM_SYSCOMMAND)
			{
				// Win32 uses the low four bits of wParam internally, so they are masked off before
				// comparing; for example 0xF063 & 0xFFF0 gives 0xF060, which is SC_CLOSE.
				if ((m.WParam.ToInt32() & 0xFFF0) == SC_CLOSE)
				{
					closeClick = true;
				}
			}
			// The message is still passed to the base class, so the close goes on and FormClosing
			// sees the flag already set.
			base.WndProc(ref m);
		}

        private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // When suppressSelectedNodeChange is true, code can select nodes without pushing that
            // selection into the chart or the grid.
            if (this.suppressSelectedNodeChange)
            {
                return;
            }

            // The preview chart gets the matching object found in its model, while the property
            // grid gets the unwrapped tag object itself.
            object selectorObj = Utility.GetSelectedObjectInModel(chartControl.Model, e.Node.Tag);
            chartControl.SelectedObject = selectorObj;

            object tagObject = Utility.GetTagObject(e.Node.Tag);
            // The read-only marking is applied once, on the first selection of a label, legend or
            // plot area. The add methods reset the flag so that it is applied again after the
            // chart changes. It runs before the grid is assigned so the grid reads the updated
            // attributes.
            if (!disabledUnsupportProperties)
            {
                if (tagObject is LabelArea || tagObject is LegendArea || tagObject is PlotArea)
                {
                    this.DisableUnsupportedProperties(chartControl.Model, this.IsNewSupportedChart(chartControl.Model));
                    disabledUnsupportProperties = true;
                }
            }

            propertyGrid.SelectedObject = tagObject;

            UpdateToolBar();
        }

        internal bool ContainsParetoSeries()
        {
            if (this.chartControl == null || this.chartControl.Model == null)
            {
                return false;
            }

            var model = this.chartControl.Model;

            // Only the first series of the first plot area is examined. The result is false when
            // there is no control, no model, no plot area or an empty series list.
            return model.PlotAreas.Count > 0 && model.PlotAreas[0].Series.Count > 0 && model.PlotAreas[0].Series[0] is ParetoSeries;
        }

        private bool IsNewSupportedChart(ChartModel model)
        {
            // Uses the same first-series test, against INewSupportedChart. Its result is what
            // decides whether layout properties become read-only.
            return model.PlotAreas.Count > 0 && model.PlotAreas[0].Series.Count > 0 && model.PlotAreas[0].Series[0] is INewSupportedChart;
        }

        private void DisableUnsupportedProperties(ChartModel model, bool isDisable)
        {
            // Walks every label, legend and plot area of the model; passing false makes their
            // listed properties editable again.
            for (int i = 0; i < model.LabelAreas.Count; i++)
            {
                DisableUnsupportedProperties(model.LabelAreas[i], model, isDisable);
            }

            for (int i = 0; i < model.LegendAreas.Count; i++)
            {
                DisableUnsupportedProperties(model.LegendAreas[i], model, isDisable);
            }

            foreach (var plotArea in model.PlotAreas)
            {
                DisableUnsupportedProperties(plotArea, model, isDisable);
            }
        }

        private void DisableUnsupportedProperties(object selectedObject, ChartModel model, bool isDisable)
        {
            string[] unsupportedProperty = null;

            // Label and legend areas get five property names and plot areas get three. The names
            // are matched as strings, and a name with no matching descriptor is skipped in
            // DisableProperty.
            if (selectedObject is LabelArea || selectedObject is LegendArea)
            {
                unsupportedProperty = new string[] { "ManualLayout", "AlignmentX", "AlignmentY", "Location", "Padding" };
            }
            else if (selectedObject is PlotArea)
            {
                unsupportedProperty = new string[] { "Vertical", "Location", "Size" };              
            }

            foreach (var propertyName in unsupportedProperty)
            {
                this.DisableProperty(selectedObject, propertyName, isDisable);
            }
        }

        private void DisableProperty(object instance, string propertyName, bool isDisable)
        {
            // Descriptors are looked up by the instance's runtime type, so a subclass area is
            // checked through its own type's property list.
            PropertyDescriptor desc = TypeDescriptor.GetProperties(instance.GetType())[propertyName];

            if (desc != null)
            {
                // ReadOnlyAttribute.IsReadOnly has no public setter, so the first
                // ReadOnlyAttribute found has its private backing field written by reflection. The
                // loop stops after that one. If there is no descriptor or no such attribute,
                // nothing changes.
                foreach (Attribute att in desc.Attributes)
                {
                    if (att is ReadOnlyAttribute)
                    {
                        FieldInfo fieldInfo = att.GetType().GetField("<IsReadOnly>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance);
                        fieldInfo.SetValue(att, isDisable);

                        return;
                    }
                }
            }
        }

        private void treeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // A right click first selects the node, which runs AfterSelect so the grid follows. It
            // then shows that node's menu at the click point, and nothing is shown when the
            // builder returns no menu.
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                treeView.SelectedNode = e.Node;
                ContextMenuStrip menu = contextMenuBuilder.GetNodeContextMenu(e.Node);
                if (menu != null)
                {
                    menu.Show(treeView, e.X, e.Y);
                }
            }
        }		

		private void treeView_KeyDown(object sender, KeyEventArgs e)
		{
			// Delete removes the selected node through Remove, the same path used by the toolbar
			// Delete button and the context-menu Remove item.
			if (e.KeyCode == Keys.Delete)
			{
				TreeNode selectedNode = treeView.SelectedNode;
				if (selectedNode != null)
				{
					Remove(selectedNode);
				}
			}
			else if(e.KeyCode == Keys.Z && (e.Modifiers & Keys.Control) == Keys.Control)
			{
                // Ctrl+Z and Ctrl+Y act on the preview chart's UndoManager and do nothing when
                // there is no step to undo or redo.
                if (chartControl.UndoManager.CanUndo)
                {
                    chartControl.UndoManager.Undo();
                }
			}
			else if(e.KeyCode == Keys.Y && (e.Modifiers & Keys.Control) == Keys.Control)
			{
                if (chartControl.UndoManager.CanRedo)
                {
                    chartControl.UndoManager.Redo();
                }
			}
			else if((e.KeyCode == Keys.F10 && (e.Modifiers & Keys.Shift) == Keys.Shift) || e.KeyCode == Keys.Apps)
			{
				// Shift+F10 and the Apps key open the node's context menu in place of a mouse
				// click.
				TreeNode selectedNode = treeView.SelectedNode;
				if (selectedNode != null)
				{
					ContextMenuStrip menu = contextMenuBuilder.GetNodeContextMenu(selectedNode);
					// The menu is placed at the node's left edge, halfway down it; for a node with
					// Top 40 and Height 16, y = 40 + 8 = 48.
					int xCoordinate = selectedNode.Bounds.Left;
					int yCoordinate = selectedNode.Bounds.Top + selectedNode.Bounds.Height / 2;
					if (menu != null)
					{
						menu.Show(treeView, xCoordinate, yCoordinate);
					}
				}
			}
		}

		private void toolStripSplitButtonChartView_ButtonClick(object sender, EventArgs e)
		{
			// Clicking the button part of the split button opens its drop-down at point (0, 0) of
			// this form.
			toolStripSplitButtonChartView.DropDown.Show(this, new Point(0, 0));
		}

		private void viewToolStripMenuItem2D_Click(object sender, EventArgs e)
		{
            // Acts only on a real change of view. It marks ChartChanged so closing will prompt,
            // refreshes the preview and rebuilds the Add menu for the selected node under the new
            // view type.
            if (ViewType != ChartViewType.View2D)
            {
                ViewType = ChartViewType.View2D;
                ChartChanged = true;
                UpdatePreviewControl();
                toolBarBuilder.InitAddMenu(treeView.SelectedNode);
            }
		}

		private void viewToolStripMenuItem3D_Click(object sender, EventArgs e)
		{
			if (ViewType != ChartViewType.View3D)
			{
                this.ViewType = ChartViewType.View3D;
                ChartChanged = true;
                this.UpdatePreviewControl();
                toolBarBuilder.InitAddMenu(treeView.SelectedNode);
            }
        }

        private void EditStyles_OnClick(object sender, EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            object tag = item.Tag;
            // A menu item's Tag may hold the tree node or the model object directly, so it is
            // unwrapped from the node and then through Utility.GetTagObject.
            object objTag = tag is TreeNode ? (tag as TreeNode).Tag : tag;
            objTag = Utility.GetTagObject(objTag);

            // From here the branches test the object's type in order. Each opens one modal dialog,
            // placed by ReallocateDialog, on the current model and view type.
            if (objTag == null)
            {
                return;
            }

            if (objTag is ChartModel)
            {
                FormatChartArea f = new FormatChartArea(this.chartControl.Model, this.chartControl.ViewType);
                this.ReallocateDialog(f);
                f.ShowDialog();					
            }
			else if (objTag is LegendArea)
			{
                FormatLegendArea f = new FormatLegendArea(this.chartControl.Model, this.chartControl.ViewType, objTag as LegendArea);
				this.ReallocateDialog(f);
                f.ShowDialog();
            }
            else if (objTag is LabelArea)
            {
                FormatLabelArea f = new FormatLabelArea(this.chartControl.Model, this.chartControl.ViewType, objTag as LabelArea);
                this.ReallocateDialog(f);
                f.ShowDialog();
			}
			else if (objTag is PlotArea)
			{
                FormatPlotArea f = new FormatPlotArea(this.chartControl.Model, this.chartControl.ViewType, objTag as PlotArea);
				this.ReallocateDialog(f);
                f.ShowDialog();
            }
            else if (objTag is Series)
            {
                // For a series under a composite series node, the parent composite is handed to
                // FormatSeries. IsComposite then stops the plain series branch below from opening
                // a second dialog.
                bool IsComposite = false;
                if (tag is TreeNode)
                {
                    TreeNode parentNode = ((TreeNode)tag).Parent;
                    if (Utility.GetTagObject(parentNode.Tag) is ICompositeSeries)
                    {
                        // Which dialog opens depends on comparing the menu text with
                        // Resources.FormatDataLabels, so the item must carry exactly that text to
                        // open the data-label dialog.
                        if (item.Text == Resources.FormatDataLabels)
                        {
                            FormatDataLabel f = new FormatDataLabel(this.chartControl.Model, this.chartControl.ViewType, objTag as Series);
                            this.ReallocateDialog(f);
                            f.ShowDialog();
                        }
                        else
                        {
                            FormatSeries f = new FormatSeries(chartControl.Model, chartControl.ViewType, Utility.GetTagObject(parentNode.Tag) as ICompositeSeries, objTag as Series);
                            this.ReallocateDialog(f);
                            f.ShowDialog();
                        }
                        IsComposite = true;
                    }
                }
                if (!IsComposite)
                {
                    if (item.Text == Resources.FormatDataLabels)
                    {
                        FormatDataLabel f = new FormatDataLabel(this.chartControl.Model, this.chartControl.ViewType, objTag as Series);
                        this.ReallocateDialog(f);
                        f.ShowDialog();
                    }
                    else
                    {
                        FormatSeries f = new FormatSeries(chartControl.Model, chartControl.ViewType, objTag as Series);
                        this.ReallocateDialog(f);
                        f.ShowDialog();
                    }
                }
            }
            else if (objTag is SeriesInfo)
            {
                SeriesInfo si = objTag as SeriesInfo;
                // A PointIndex of -1 selects the whole series, with a data-label dialog or a
                // series dialog; any other index opens the dialog for one data point.
                if (si.PointIndex == -1)
                {
                    if (item.Text == Resources.FormatDataLabels)
                    {
                        FormatDataLabel f = new FormatDataLabel(this.chartControl.Model, this.chartControl.ViewType, si.Series);
                        this.ReallocateDialog(f);
                        f.ShowDialog();
                    }
                    else
                    {
                        FormatSeries f = null;
                        if (si.SeriesGroup == null)
                        {
                            f = new FormatSeries(chartControl.Model, chartControl.ViewType, si.Series);
                        }
                        else
                        {
                            // When the info carries a series group, the group is passed as the
                            // composite parent, as in the tree-node branch above.
                            f = new FormatSeries(chartControl.Model, chartControl.ViewType, (object)si.SeriesGroup as ICompositeSeries, si.Series);
                        }
                        this.ReallocateDialog(f);
                        f.ShowDialog();
                    }
                }
                else
                {
                    int pointIndex = si.PointIndex;
                    // For the extended info, IndexInAllElements wins when it is zero or more. For
                    // example, IndexInAllElements -1 with PointIndex 3 gives 3, and
                    // IndexInAllElements 7 gives 7.
                    if (si is SeriesInfoExtension)
                    {
                        SeriesInfoExtension extension = si as SeriesInfoExtension;
                        pointIndex = extension.IndexInAllElements >= 0 ? extension.IndexInAllElements : extension.PointIndex;
                    }

                    FormatDataPoint f = new FormatDataPoint(this.chartControl.Model, this.chartControl.ViewType, si.Series, pointIndex);
                    this.ReallocateDialog(f);
                    f.ShowDialog();
                }
            }
            else if (objTag is Axis)
            {
                // The owning plot area is found by walking up from the node. The tag is then
                // replaced by the node's raw Tag, which tells an axis container, an axis info or
                // neither.
                PlotArea plot = findPlotArea(tag as TreeNode);//in this method, tag is not null, no need to check any more.
                if (tag is TreeNode)
                {
                    tag = ((TreeNode)tag).Tag;
                }
                if (tag is AxisContianer)
                {
                    FormatAxis f = new FormatAxis(this.chartControl.Model, chartControl.ViewType, objTag as Axis, (tag as AxisContianer).AxisType, plot);
                    this.ReallocateDialog(f);
                    f.ShowDialog();
                }
                else if (tag is AxisInfo)
                {
                    // XAxis is the default, and the switch copies the info's type; any value
                    // outside the three cases leaves XAxis.
                    AxisInfo.AxisType selectedType = AxisInfo.AxisType.XAxis;
                    switch ((tag as AxisInfo).Type)
                    {
                        case AxisInfo.AxisType.XAxis:
                            {
                                selectedType = AxisInfo.AxisType.XAxis;
                                break;
                            }
                        case AxisInfo.AxisType.YAxis:
                            {
                                selectedType = AxisInfo.AxisType.YAxis;
                                break;
                            }
                        case AxisInfo.AxisType.ZAxis:
                            {
                                selectedType = AxisInfo.AxisType.ZAxis;
                                break;
                            }
                    }
                    FormatAxis f = new FormatAxis(this.chartControl.Model, chartControl.ViewType, objTag as Axis, selectedType, plot);
                    this.ReallocateDialog(f);
                    f.ShowDialog();
                }
                else
                {
                    // Without a container or axis info, the dialog gets neither an axis type nor a
                    // plot area.
                    FormatAxis f = new FormatAxis(this.chartControl.Model, chartControl.ViewType, objTag as Axis);
                    this.ReallocateDialog(f);
                    f.ShowDialog();
                }
            }
            // The grid is refreshed after any dialog so values edited in it show at once; it is
            // also refreshed when no type branch matched.
            propertyGrid.Refresh();
        }

        PlotArea findPlotArea(TreeNode note)
        {
            // Recurses up the Parent chain and tests the raw Tag, without unwrapping it. It
            // returns null once the root is passed without finding a plot area.
            if (note == null)
            {
                return null;
            }
            else if (note.Tag is PlotArea)
            {
                return (PlotArea)note.Tag;
            }
            return findPlotArea(note.Parent);
        }

        void ReallocateDialog(FpChartBaseDialog dialog)
        {
            // The anchor uses the control's Width as x and its Top as y, so it sits at the chart's
            // right edge. It is converted to screen coordinates.
            var leftTopLocation = new Point(this.chartControl.Width, this.chartControl.Top);
            Point lefttop = this.chartControl.PointToScreen(leftTopLocation);
            Size wSize = SystemInformation.WorkingArea.Size;
            dialog.StartPosition = FormStartPosition.Manual;
            Size dialogSize = dialog.Size;
            // The dialog is centred vertically in the working area. For a working area 1040 high
            // and a dialog 400 high, y = (1040 - 400) / 2 = 320.
            int yAdjust = (wSize.Height - dialogSize.Height) / 2;
            int x = lefttop.X;
            // x is clamped so the dialog's right edge stays within the working-area width. For a
            // width of 1920, a dialog 600 wide and an anchor x of 1500, x becomes 1320.
            if (x + dialogSize.Width > wSize.Width)
            {
                x = wSize.Width - dialogSize.Width;
            }
            dialog.Location = new Point(x, yAdjust);
        }
		private void EditPointDataToolStrip_Click(object sender, EventArgs e)
		{
			if (treeView.SelectedNode != null)
			{
				// The data editor opens only when the selected node's unwrapped tag is a Series;
				// otherwise the click does nothing.
				if (Utility.GetTagObject(treeView.SelectedNode.Tag) is Series)
				{
					Series selectedSeries = (Series)Utility.GetTagObject(treeView.SelectedNode.Tag);
					this.ProcessEditDataPointAction(selectedSeries);

				}
			}
		}
		private void EditPointData_OnClick(object sender, EventArgs e)
		{
			ToolStripDropDownItem item = sender as ToolStripDropDownItem;
			// The menu item's Tag is unwrapped to the tree node it was built for, and that node's
			// tag must be a Series.
			TreeNode currentNode = (TreeNode)Utility.GetTagObject(item.Tag);

			if (currentNode != null)
			{
				if (Utility.GetTagObject(currentNode.Tag) is Series)
				{
					Series selectedSeries = (Series)Utility.GetTagObject(currentNode.Tag);
					this.ProcessEditDataPointAction(selectedSeries);
				}
			}
		}
		private void ProcessEditDataPointAction(Series series)
		{
			//ceate Point Data dialog and show this
			PointDataDialog dialog = new PointDataDialog(series);
			// Shown modally; its result is not examined here.
			dialog.ShowDialog();
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Escape closes the form through Close, so FormClosing runs with closeClick as it
			// stands.
			if ((keyData & Keys.KeyCode) == Keys.Escape)
			{
				this.Close();
				return false;
			}
			return base.ProcessDialogKey (keyData);
		}

		protected void RaiseDataSourceEditing(DataSourceEditingEventArgs e)
		{
			// Subscribers are invoked only when any are attached.
			if(DataSourceEditing != null)
				DataSourceEditing(this, e);
		}

		#region Add Click Handlers

        private void toolStripSplitButtonAdd_ButtonClick(object sender, EventArgs e)
        {
            TreeNode selectedNode = treeView.SelectedNode;
            // Dispatches on the exact runtime type of the selected node's unwrapped tag. Types not
            // listed do nothing.
            Type type = Utility.GetTagObject(selectedNode.Tag).GetType();
            if (type == typeof(LabelAreaCollection))
            {
                AddNewLabelArea();
            }
            else if (type == typeof(LegendAreaCollection))
            {
                AddNewLegendArea();
            }
            else if (type == typeof(PlotAreaCollection) || type.IsSubclassOf(typeof(PlotArea)))
            {
                // Plot areas and lights come in several kinds, so the drop-down opens for the user
                // to choose one rather than adding one at once.
                this.toolStripSplitButtonAdd.DropDown.Show();
            }
            else if (type == typeof(LightCollection))
            {
                this.toolStripSplitButtonAdd.DropDown.Show();
            }
            else if (type == typeof(ValueAxisCollection) || type == typeof(PolarRadiusAxisCollection) || type == typeof(RadarValueAxisCollection))
            {
                AddAxis(selectedNode);
            }
            else if (Utility.GetTagObject(selectedNode.Tag).GetType() == typeof(ValueAxis) || Utility.GetTagObject(selectedNode.Tag).GetType() == typeof(IndexAxis) || Utility.GetTagObject(selectedNode.Tag).GetType() == typeof(PolarRadiusAxis) || Utility.GetTagObject(selectedNode.Tag).GetType() == typeof(RadarValueAxis))
            {
                // A selected axis gets a stripe. Only these exact four axis types match, not
                // subclasses of them.
                AddStripe(selectedNode);
            }
        }

		private void AddSeries_OnClick(object sender, EventArgs e)
		{
			ToolStripDropDownItem item = sender as ToolStripDropDownItem;
			// The item's Text names the series kind to create. suppressChanged stays true while
			// the series and its tree node are built.
			suppressChanged = true;
			TreeNode currentNode = (TreeNode) Utility.GetTagObject(item.Tag);
			
			try
			{
				object plotarea = Utility.GetTagObject(currentNode.Tag);
				Series series = Utility.CreateSeries(plotarea, item.Text);
				treeBuilder.BuildSeriesTreeNode(currentNode, series);
				currentNode.Expand();
                // After a Pareto series is added to a YPlotArea, the Y value-axis node is rebuilt
                // from the plot area's current YAxes.
                if (series.GetType() == typeof(ParetoSeries) && plotarea is YPlotArea)
                {
                    TreeNode node = null;
                    // Searches the children from the last one down to index 1, so the first child
                    // is never tested, and takes the first collection that holds Y axes.
                    for (int i = currentNode.Nodes.Count - 1; i > 0; i--)
                    {
                        object o = Utility.GetTagObject(currentNode.Nodes[i].Tag);
                        if (o is ValueAxisCollection && ((ValueAxisCollection)o).AxisInfoType == AxisInfo.AxisType.YAxis)
                        {
                            node = currentNode.Nodes[i];
                            break;
                        }
                    }
                    if (node != null)
                    {
                        node.Remove();
                        YPlotArea ypa = plotarea as YPlotArea;
                        treeBuilder.BuildAxesTreeNode(currentNode, Resources.TreeNodeYValueAxis, ypa.YAxes, AxisInfo.AxisType.YAxis);
                    }
                }
				
				// After a multi-point series is added, every plot area in chartModel that is in 3D
				// mode is reset through SetMultiPointMode, using the static PlotArea.AngleStyle
				// and TiltAngle.
				if (series is MultiPointSeries)
				{
                    foreach (var item_plotarea in this.chartModel.PlotAreas)
                    {
                        if (item_plotarea.Is3DMode())
                        {
                            item_plotarea.SetMultiPointMode(PlotArea.AngleStyle, PlotArea.TiltAngle);
                        }
                    }
				}

                UpdatePreviewControl();
                suppressChanged = false;

                // A new series can change what IsNewSupportedChart returns, so the read-only
                // marking is reapplied and the grid refreshed to show it.
                disabledUnsupportProperties = false;
                this.DisableUnsupportedProperties(chartControl.Model, this.IsNewSupportedChart(chartControl.Model));
                propertyGrid.Refresh();
			}
			catch(NotSupportedException nse)
			{
				// Any NotSupportedException raised above clears suppressChanged, which would
				// otherwise stay set, and shows the exception's message.
				suppressChanged = false;
				MessageBox.Show(nse.Message);
			}
		}

		private void AddStripe_OnClick(object sender, EventArgs e)
		{
			ToolStripDropDownItem item = sender as ToolStripDropDownItem;
			TreeNode currentNode = (TreeNode) Utility.GetTagObject(item.Tag);

			AddStripe(currentNode);
		}

		private void AddAxis_OnClick(object sender, EventArgs e)
		{
			ToolStripDropDownItem item = sender as ToolStripDropDownItem;
			TreeNode currentNode = (TreeNode) Utility.GetTagObject(item.Tag);
			this.AddAxis(currentNode);
		}

		private void AddLight_OnClick(object sender, EventArgs e)
		{
			suppressChanged = true;
			ToolStripMenuItem item = sender as ToolStripMenuItem;
			TreeNode currentNode = Utility.GetTagObject(item.Tag) as TreeNode;
			LightCollection parent = Utility.GetTagObject(currentNode.Tag) as LightCollection;
			// The item's Text names the light kind. Unlike adding a series, no exception is caught
			// here.
			Light light = Utility.CreateLight(parent, item.Text);
			treeBuilder.BuildLightTreeNode(currentNode, light);
			currentNode.Expand();
			UpdatePreviewControl();
			suppressChanged = false;
		}
		
		#region AddLabelArea
		private void labelAreaToolStripMenuItem_Click(object sender, EventArgs e)
		{
			AddNewLabelArea();
		}
		#endregion

		#region AddLegendArea
		private void legendAreaToolStripMenuItem_Click(object sender, EventArgs e)
		{
			AddNewLegendArea();
		}
		#endregion

		#region AddPlotArea
		private void AddPlotArea_OnClick(object sender, EventArgs e)
		{
            this.disabledUnsupportProperties = false;
			ToolStripDropDownItem item = sender as ToolStripDropDownItem;
			suppressChanged = true;
			TreeNode currentNode = (TreeNode) Utility.GetTagObject(item.Tag);
			// The new node goes under the node tagged with chartModel.PlotAreas, found by
			// searching from the tree's root.
			PlotArea plotArea = Utility.CreatePlotArea(Model, item.Text);
			TreeNode node = treeBuilder.FindTreeNodeByTag(treeView.Nodes[0], chartModel.PlotAreas);
			treeBuilder.BuildPlotTreeNode(node, plotArea);
			node.Expand();
            UpdatePreviewControl();
            // The read-only marking is reapplied for the changed chart. Setting the flag to true
            // stops AfterSelect from doing it again.
            this.DisableUnsupportedProperties(chartControl.Model, this.IsNewSupportedChart(chartControl.Model));
            this.disabledUnsupportProperties = true;
            suppressChanged = false;
        }
		#endregion

        #region CodeClean methods
        #region Axis
        private void AddAxis(TreeNode tn)
		{
			suppressChanged = true;
			int nIdx = 0;
			// CreateAxis writes the new axis's number into nIdx through ref, and that number
			// becomes the node text; for nIdx 2 the text is Resources.TreeNodeAxis followed by "
			// 2".
			Axis axis = Utility.CreateAxis(Utility.GetTagObject(tn.Tag), ref nIdx);
			this.listAxis.Add(axis);
			axis.Changed += new EventHandler(axis_Changed);
			// The axis is kept in listAxis and its Changed event is wired to axis_Changed.
			string text = Resources.TreeNodeAxis + " " + nIdx.ToString();
			// A ValueAxis node uses the axis's own AxisInfoType, and any other axis is shown as an
			// X axis.
			AxisInfo.AxisType type = (axis is ValueAxis)?((ValueAxis)axis).AxisInfoType:AxisInfo.AxisType.XAxis;
			treeBuilder.BuildAxisTreeNode(tn, text, axis, type);
			tn.Expand();
			this.UpdatePreviewControl();
			suppressChanged = false;
		}

		private void AddStripe(TreeNode tn)
		{
			StripeDialog sd = new StripeDialog();
            // Nothing changes unless the stripe dialog returns OK, so suppressChanged is set only
            // after the dialog closes.
            DialogResult result = sd.ShowDialog();
            if (result == DialogResult.OK)
            {
                Stripe stripe = sd.Stripe;
                suppressChanged = true;
                StripeCollection stripes = null;
                // The stripe collection is taken from whichever of the four axis types the node's
                // tag is.
                object x = Utility.GetTagObject(tn.Tag);
                if (x is ValueAxis)
                {
                    stripes = ((ValueAxis)x).Stripes;
                }
                else if (x is IndexAxis)
                {
                    stripes = ((IndexAxis)x).Stripes;
                }
                else if (x is PolarRadiusAxis)
                {
                    stripes = ((PolarRadiusAxis)x).Stripes;
                }
                else if (x is RadarValueAxis)
                {
                    stripes = ((RadarValueAxis)x).Stripes;
                }
                stripes.Add(stripe);
                treeBuilder.BuildStripTreeNode(tn, stripe);
                tn.Expand();
                this.UpdatePreviewControl();
                suppressChanged = false;
            }
		}
		#endregion

		#region LegendArea
		private void AddNewLegendArea()
		{
			this.disabledUnsupportProperties = false;
            suppressChanged = true;
			// The legend area is created with an empty string, and its Changed event is wired to
			// legendArea_Changed.
			LegendArea legendArea = Utility.CreateLegendArea(Model, string.Empty);
            legendArea.Changed += new EventHandler(legendArea_Changed);
			TreeNode node = treeBuilder.FindTreeNodeByTag(treeView.Nodes[0], chartModel.LegendAreas);
			treeBuilder.BuildLegendTreeNode(node, legendArea);
			node.Expand();
			UpdatePreviewControl();

            this.DisableUnsupportedProperties(chartControl.Model, this.IsNewSupportedChart(chartControl.Model));
			this.disabledUnsupportProperties = true;
            suppressChanged = false;
		}
		#endregion

		#region LabelArea
		private void AddNewLabelArea()
		{
			this.disabledUnsupportProperties = false;
            suppressChanged = true;
			// The label area is created with Resources.NewLabelAreaText; afterwards the read-only
			// marking is reapplied as for legend areas.
			LabelArea label = Utility.CreateLabelArea(Model, Resources.NewLabelAreaText);
			TreeNode node = treeBuilder.FindTreeNodeByTag(treeView.Nodes[0], chartModel.LabelAreas);
			treeBuilder.BuildLabelTreeNode(node, label);
			node.Expand();
			UpdatePreviewControl();

            this.DisableUnsupportedProperties(chartControl.Model, this.IsNewSupportedChart(chartControl.Model));
			this.disabledUnsupportProperties = true;
            suppressChanged = false;
        }
		#endregion

		#region Common Method
		private void toolStripButtonDelete_Click(object sender, EventArgs e)
		{
			TreeNode selectedNode = treeView.SelectedNode;
			// The toolbar Delete button goes through the same Remove path as the Delete key and
			// the context menu.
			Remove(selectedNode);
		}

		private void Remove_OnClick(object sender, EventArgs e)
		{
			ToolStripDropDownItem item = sender as ToolStripDropDownItem;
			TreeNode node = (TreeNode) Utility.GetTagObject(item.Tag);
			// The menu item's Tag is unwrapped to the tree node the menu was built for, and that
			// node is removed.
			Remove(node);
		}
		#endregion
		#endregion
		#endregion
		#endregion
	}
}
