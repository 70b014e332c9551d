/*
 * Handles the chart designer's editing commands that change the chart model behind the tree view:
 * removing, reordering and tilting chart elements, and saving or loading the whole model. Each
 * tree node's Tag is unwrapped with Utility.GetTagObject to find the model object it stands for.
 * Handlers first change that object, either directly or through the undo manager, and then fix the
 * tree nodes and the selection. Most handlers raise suppressChanged for the duration of the edit
 * and end by calling UpdatePreviewControl, which reassigns chartModel and chartViewType to
 * chartControl. Loading a file replaces Model and ViewType, clears the undo history and raises
 * ChartModelLoaded.
 */
using System;
using System.Windows.Forms;
using FarPoint.Win.Chart;
using System.Data;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Globalization;
using System.ComponentModel;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;
using System.Security.Permissions;
using FarPoint.Win.Chart.Design.Source;

namespace FarPoint.Win.Chart.Design
{
    /// <summary>
    /// Represents the <see cref="FarPoint.Win.Chart.Design.Designer"/> class.
    /// </summary>
	public partial class Designer : Form
    {
        /// <summary>
        /// Removes the model object behind a tree node, then the node itself. Plot, label and
        /// legend areas and series go through DeleteObjectFromChart, so they can be undone when the
        /// chart allows undo. Axes, stripes and lights are removed from their owners here. An axis
        /// or stripe node is removed only when that removal reports success, and a light node is
        /// always removed.
        /// </summary>
        private void Remove(TreeNode tn)
        {
            // A null node, such as when nothing is selected, makes this a no-op.
            if (tn == null)
            {
                return;
            }
            // Nodes directly under a histogram series are never removed on their own.
            if (tn.Parent != null && Utility.GetTagObject(tn.Parent.Tag) is HistogramSeries)
            {
                return;
            }

            // Raised for the whole edit and lowered again at the end of this method.
            suppressChanged = true;
            object obj = Utility.GetTagObject(tn.Tag);
            // A value axis that a series still refers to is kept, and nothing else happens.
            if (obj is ValueAxis && Utility.IsReferedBySeries(tn))
            {
                return;
            }

            if (obj is LegendArea || obj is LabelArea || obj is PlotArea || obj is Series)
            {
                TreeNode p = tn.Parent;
                // A series is wrapped in a SeriesInfo that carries its plot area and, when it sits
                // inside a composite or mix series, that group too, because the delete needs both
                // to find the right collection.
                if (obj is Series)
                {
                    Series ser = obj as Series;
                    // For a child of a composite or mix series the tree runs plot area, then
                    // group, then series, so the plot area is two levels up.
                    if (Utility.GetTagObject(tn.Parent.Tag) is ICompositeSeries || Utility.GetTagObject(tn.Parent.Tag) is IMixSeries)
                    {
                        Series sg = Utility.GetTagObject(tn.Parent.Tag) as Series;
                        object parent = Utility.GetTagObject(tn.Parent.Parent.Tag);
                        PlotArea pa = parent as PlotArea;
                        obj = new SeriesInfo(pa, sg as Series, ser as Series, -1);
                    }
                    else
                    {
                        // A plain series sits directly under its plot area node, so the group is
                        // passed as null.
                        object parent = Utility.GetTagObject(tn.Parent.Tag);
                        PlotArea pa = parent as PlotArea;
                        obj = new SeriesInfo(pa, null, ser as Series, -1);
                    }
                }
                disabledUnsupportProperties = false;
                // suppressChartSelectionChanged is true only while the object is deleted from the
                // chart, and the tree node is removed after the flag is reset.
                suppressChartSelectionChanged = true;
                DeleteObjectFromChart(obj);
                suppressChartSelectionChanged = false;
                RemoveTreeNode(tn);
            }
            else
            {
                bool bRemoveNode = false;

                // Axis removal is delegated to the tree builder, which decides whether the node
                // goes; the axis_Changed handler and the listAxis entry are dropped in every case.
                if (obj is Axis)
                {
                    bRemoveNode = treeBuilder.RemoveAxisNode(tn.Parent, (Axis)obj);
                    ((Axis)obj).Changed -= new EventHandler(axis_Changed);

                    listAxis.Remove((Axis)obj);
                }
                else if (obj is Stripe)
                {
                    TreeNode pNode = tn.Parent;
                    // The parent node is passed so the builder can find which owner holds the
                    // stripe.
                    bRemoveNode = treeBuilder.RemoveStripNode(pNode, (Stripe)obj);
                }
                else if (obj is Light)
                {
                    // A light's parent node is tagged with the LightCollection itself, so the
                    // light is removed from it directly.
                    TreeNode pNode = tn.Parent;
                    ((LightCollection)Utility.GetTagObject(pNode.Tag)).Remove(obj as Light);
                    bRemoveNode = true;
                }

                if (bRemoveNode)
                    RemoveTreeNode(tn);
            }

            //----if treeView got removed all nodes, dettach chart from property grid
            if (treeView.SelectedNode == null)
            {
                // With no selection left, the chart, the toolbar and the property grid are all
                // cleared so none of them keeps showing the removed object.
                chartControl.SelectedObject = null;
                UpdateToolBar();
                propertyGrid.SelectedObject = null;
            }

            suppressChanged = false;
        }

        /// <summary>
        /// Deletes the object from chart.
        /// </summary>
        /// <param name="obj">The obj.</param>
        private void DeleteObjectFromChart(object obj)
        {
            // Without undo, the object is removed from its model collection directly. With undo,
            // the same deletion is wrapped in a DeleteUndoAction built on the current model, so it
            // can be reverted.
            if (!chartControl.AllowUndo)
            {
                if (obj is LabelArea)
                {
                    chartControl.Model.LabelAreas.Remove((LabelArea)obj);
                }
                else if (obj is LegendArea)
                {
                    chartControl.Model.LegendAreas.Remove((LegendArea)obj);
                }
                else if (obj is PlotArea)
                {
                    chartControl.Model.PlotAreas.Remove((PlotArea)obj);
                }
                else if (obj is SeriesInfo)
                {
                    SeriesInfo si = obj as SeriesInfo;
                    // A null SeriesGroup means the series belongs straight to the plot area's
                    // Series list.
                    if (si.SeriesGroup == null)
                    {
                        PlotArea pa2 = si.PlotArea;
                        pa2.Series.Remove(si.Series);
                    }
                    else
                    {
                        // When TargetObject is an ICompositeSeries, that object is removed from
                        // the plot area. Otherwise the single series is removed from the group's
                        // Series list, which is cast to ICollection<Series> to call Remove.
                        if (si.TargetObject is ICompositeSeries)
                            si.PlotArea.Series.Remove(si.TargetObject);
                        else
                        {
                            ICompositeSeries ccs = si.SeriesGroup as ICompositeSeries;
                            ((ICollection<Series>)ccs.Series).Remove(si.Series);
                        }
                    }
                }
            }
            else
            {
                chartControl.UndoManager.PerformUndoAction(new DeleteUndoAction(chartControl.Model, obj));
            }

            // Puts back the default cursor if another one is showing.
            if (Cursor != System.Windows.Forms.Cursors.Default)
            {
                Cursor = System.Windows.Forms.Cursors.Default;
            }

            // Deleting a series resets disabledUnsupportProperties again, matching what Remove
            // sets before calling here.
            if (obj is SeriesInfo)
            {
                disabledUnsupportProperties = false;
            }
        }

        /// <summary>
        /// Moves the selection to a neighbouring node before tn is removed from its parent, so the
        /// tree keeps a selection where it can. A root node, which has no parent, is left
        /// untouched.
        /// </summary>
        private void RemoveTreeNode(TreeNode tn)
        {
            TreeNode pNode = tn.Parent;
            if (pNode == null)
            {
                return;
            }

            // Under a plot area, series nodes come before the LightCollection node. index counts
            // the nodes before it, or all nodes if there is none. Example: with nodes S0, S1, S2
            // and Lights, index is 3. Removing S1 (Index 1 < 2) selects S2, and removing S2
            // selects S1. Removing S0 when it is the only series selects the plot area.
            if (Utility.GetTagObject(pNode.Tag) is PlotArea && Utility.GetTagObject(tn.Tag) is Series)
            {
                int index = 0;
                foreach (TreeNode n in pNode.Nodes)
                {
                    if (Utility.GetTagObject(n.Tag) is LightCollection)
                    {
                        break;
                    }
                    index++;
                }

                if (tn.Index < index - 1)//not last none-light node
                {
                    treeView.SelectedNode = pNode.Nodes[tn.Index + 1];
                }
                else if (tn.Index > 0)
                {
                    treeView.SelectedNode = pNode.Nodes[tn.Index - 1];
                }
                else
                {
                    treeView.SelectedNode = pNode;
                }
            }
            else if (tn.Index == pNode.Nodes.Count - 1 && pNode.Nodes.Count > 1)
            {
                treeView.SelectedNode = pNode.Nodes[pNode.Nodes.Count - 2];
            }

            pNode.Nodes.Remove(tn);
        }

        /// <summary>
        /// Tilts a plot area up by one degree per call, capping Elevation at 90. With a single plot
        /// area, that area is always the target. With several, only the selected node's object
        /// changes, and only if its type derives from PlotArea. Example: 89.5 becomes 90.5, and on
        /// the next call it is snapped to 90.
        /// </summary>
        private void FrontElevationChanged(object sender, EventArgs e)
        {
            suppressChanged = true;
            if (chartModel.PlotAreas.Count == 1)
            {
                if (chartModel.PlotAreas[0].Elevation >= 90f)
                {
                    chartModel.PlotAreas[0].Elevation = 90f;
                }
                else
                {
                    chartModel.PlotAreas[0].Elevation++;
                }
            }
            else if (chartModel.PlotAreas.Count > 1)
            {
                TreeNode tn = treeView.SelectedNode;
                if (tn != null)
                {
					if (Utility.GetTagObject(tn.Tag).GetType().IsSubclassOf(typeof(PlotArea)))
					{
						if (((PlotArea)Utility.GetTagObject(tn.Tag)).Elevation >= 90f)
						{
							((PlotArea)Utility.GetTagObject(tn.Tag)).Elevation = 90f;
						}
						else
						{
                            ((PlotArea)Utility.GetTagObject(tn.Tag)).Elevation++;
						}
					}
                }
            }
            // The grid is refreshed because Elevation was changed in code, not through the grid,
            // and the preview is reassigned so it redraws.
            propertyGrid.Refresh();
            UpdatePreviewControl();
            suppressChanged = false;
        }

        /// <summary>
        /// Mirror of FrontElevationChanged: lowers Elevation by one degree per call, with a floor
        /// of -90. A value at or below -90 is set to exactly -90.
        /// </summary>
        private void BackElevationChanged(object sender, EventArgs e)
        {
            suppressChanged = true;
            if (chartModel.PlotAreas.Count == 1)
            {
                if (chartModel.PlotAreas[0].Elevation <= -90f)
                {
                    chartModel.PlotAreas[0].Elevation = -90f;
                }
                else
                {
                    chartModel.PlotAreas[0].Elevation--;
                }
            }
            else if (chartModel.PlotAreas.Count > 1)
            {
                TreeNode tn = treeView.SelectedNode;
                if (tn != null)
                {
					if (Utility.GetTagObject(tn.Tag).GetType().IsSubclassOf(typeof(PlotArea)))
					{
						if (((PlotArea)Utility.GetTagObject(tn.Tag)).Elevation <= -90f)
						{
							((PlotArea)Utility.GetTagObject(tn.Tag)).Elevation = -90f;
						}
						else
						{
                            ((PlotArea)Utility.GetTagObject(tn.Tag)).Elevation--;
						}
					}
                }
            }
            propertyGrid.Refresh();
            UpdatePreviewControl();
            suppressChanged = false;
        }

        /// <summary>
        /// Turns the plot area one degree left per call, with Rotation floored at -180. The target
        /// is chosen in the same way as for the elevation handlers.
        /// </summary>
        private void LeftRotationChanged(object sender, EventArgs e)
        {
            suppressChanged = true;
            if (chartModel.PlotAreas.Count == 1)
            {
                if (chartModel.PlotAreas[0].Rotation <= -180f)
                {
                    chartModel.PlotAreas[0].Rotation = -180f;
                }
                else
                {
                    chartModel.PlotAreas[0].Rotation--;
                }
            }
            else if (chartModel.PlotAreas.Count > 1)
            {
                TreeNode tn = treeView.SelectedNode;
                if (tn != null)
                {
					if (Utility.GetTagObject(tn.Tag).GetType().IsSubclassOf(typeof(PlotArea)))
					{
						if (((PlotArea)Utility.GetTagObject(tn.Tag)).Rotation <= -180f)
						{
							((PlotArea)Utility.GetTagObject(tn.Tag)).Rotation = -180f;
						}
						else
						{
                            ((PlotArea)Utility.GetTagObject(tn.Tag)).Rotation--;
						}
					}
                }
            }
            propertyGrid.Refresh();
            UpdatePreviewControl();
            suppressChanged = false;
        }

        /// <summary>
        /// Turns the plot area one degree right per call, capped at 180. A value already at or past
        /// 180, such as 180.5, is set to exactly 180.
        /// </summary>
        private void RightRotationChanged(object sender, EventArgs e)
        {
            suppressChanged = true;
            if (chartModel.PlotAreas.Count == 1)
            {
                if (chartModel.PlotAreas[0].Rotation >= 180f)
                {
                    chartModel.PlotAreas[0].Rotation = 180f;
                }
                else
                {
                    chartModel.PlotAreas[0].Rotation++;
                }
            }
            else if (chartModel.PlotAreas.Count > 1)
            {
                TreeNode tn = treeView.SelectedNode;
                if (tn != null)
                {
					if (Utility.GetTagObject(tn.Tag).GetType().IsSubclassOf(typeof(PlotArea)))
					{
						if (((PlotArea)Utility.GetTagObject(tn.Tag)).Rotation >= 180f)
						{
							((PlotArea)Utility.GetTagObject(tn.Tag)).Rotation = 180f;
						}
						else
						{
                            ((PlotArea)Utility.GetTagObject(tn.Tag)).Rotation++;
						}
					}
                }
            }
            propertyGrid.Refresh();
            UpdatePreviewControl();
            suppressChanged = false;
        }

        /// <summary>
        /// Finds the collection that owns the selected object and moves the object and its node one
        /// place earlier. Plot, label and legend areas use chartModel's own collections. Series and
        /// stripes are found through the parent object's Series or Prop_Stripes property by
        /// reflection, so any parent type with such a property works.
        /// </summary>
        private void toolStripButtonMoveUp_Click(object sender, EventArgs e)
        {
            TreeNode tn = treeView.SelectedNode;
            suppressChanged = true;
            if (tn != null)
			{
				object obj = Utility.GetTagObject(tn.Tag);
				if (obj.GetType().IsSubclassOf(typeof(PlotArea)))
				{
					MoveUp(tn, chartModel.PlotAreas);
				}
				if (obj.GetType() == typeof(LabelArea))
				{
					MoveUp(tn, chartModel.LabelAreas);
				}
				if (obj.GetType() == typeof(LegendArea))
				{
					MoveUp(tn, chartModel.LegendAreas);
				}
				else if (obj.GetType().IsSubclassOf(typeof(Series)))
				{
					TreeNode pn = tn.Parent;
					PropertyInfo pi = Utility.GetTagObject(pn.Tag).GetType().GetProperty("Series");
					// If the parent has no Series property, nothing is moved.
					if (pi != null)
					{
						object series = pi.GetValue(Utility.GetTagObject(pn.Tag), null);
						MoveUp(tn, series);
					}
				}
				else if (obj.GetType() == typeof(Stripe))
				{
					TreeNode pn = tn.Parent;
					PropertyInfo pi = Utility.GetTagObject(pn.Tag).GetType().GetProperty(Prop_Stripes);
					if (pi != null)
					{
						object stripes = pi.GetValue(Utility.GetTagObject(pn.Tag), null);
						MoveUp(tn, stripes);
					}
				}
                else if (obj.GetType() == typeof(ValueAxis) || obj.GetType() == typeof(PolarRadiusAxis) || obj.GetType() == typeof(RadarValueAxis))
                {
                    // For value, polar radius and radar value axes, the parent node's tagged
                    // object is itself passed as the collection.
                    object axis = Utility.GetTagObject(tn.Parent.Tag);
                    MoveUp(tn, axis);
                }
            }
            suppressChanged = false;
        }

        /// <summary>
        /// Same dispatch as the move-up handler, but it moves the selected object and its node one
        /// place later.
        /// </summary>
        private void toolStripButtonMoveDown_Click(object sender, EventArgs e)
        {
            suppressChanged = true;
            TreeNode tn = treeView.SelectedNode;
			if (tn != null)
			{
				object obj = Utility.GetTagObject(tn.Tag);
				if (obj.GetType().IsSubclassOf(typeof(PlotArea)))
				{
					MoveDown(tn, chartModel.PlotAreas);
				}
				if (obj.GetType() == typeof(LabelArea))
				{
					MoveDown(tn, chartModel.LabelAreas);
				}
				if (obj.GetType() == typeof(LegendArea))
				{
					MoveDown(tn, chartModel.LegendAreas);
				}
				else if (obj.GetType().IsSubclassOf(typeof(Series)))
				{
					TreeNode pn = tn.Parent;
					PropertyInfo pi = Utility.GetTagObject(pn.Tag).GetType().GetProperty("Series");
					if (pi != null)
					{
						object series = pi.GetValue(Utility.GetTagObject(pn.Tag), null);
						MoveDown(tn, series);
					}
				}
				else if (obj.GetType() == typeof(Stripe))
				{
					TreeNode pn = tn.Parent;
					PropertyInfo pi = Utility.GetTagObject(pn.Tag).GetType().GetProperty(Prop_Stripes);
					if (pi != null)
					{
						object stripes = pi.GetValue(Utility.GetTagObject(pn.Tag), null);
						MoveDown(tn, stripes);
					}
				}
                else if (obj.GetType() == typeof(ValueAxis) || obj.GetType() == typeof(PolarRadiusAxis) || obj.GetType() == typeof(RadarValueAxis))
                {
                    object axis = Utility.GetTagObject(tn.Parent.Tag);
                    MoveDown(tn, axis);
                }
            }
            suppressChanged = false;
        }

        /// <summary>
        /// Moves the object one slot earlier in collection and its node one slot earlier among its
        /// siblings, then reselects the node. RemoveAt and Insert are called by reflection through
        /// Method_RemoveAt and Method_Insert, so any collection type with those public methods
        /// works. Example: an object at index 2 is removed and then reinserted at 1. The object
        /// must not be first, since its new index would then be -1.
        /// </summary>
        private void MoveUp(TreeNode tn, object collection)
        {
            TreeNode pn = tn.Parent;
            // The model index and the node index are looked up separately and need not be equal.
            int index = Utility.GetIndexFromCollection(Utility.GetTagObject(tn.Tag), (IEnumerable)collection);
            collection.GetType().InvokeMember(Method_RemoveAt, BindingFlags.Public | BindingFlags.InvokeMethod, null, collection,
                new object[] { index }, CultureInfo.CurrentCulture);
            collection.GetType().InvokeMember(Method_Insert, BindingFlags.Public | BindingFlags.InvokeMethod, null, collection,
                new object[] { index - 1, Utility.GetTagObject(tn.Tag) }, CultureInfo.CurrentCulture);

            int vindex = pn.Nodes.IndexOf(tn);
            pn.Nodes.Remove(tn);
            pn.Nodes.Insert(vindex - 1, tn);
            UpdatePreviewControl();
            // Reselecting keeps the moved item selected after its node was removed and reinserted.
            treeView.SelectedNode = tn;
        }

        /// <summary>
        /// Counterpart of MoveUp, shifting one slot later. Example: with three items, the one at 0
        /// is removed and reinserted at 1, between the other two. The object must not be last,
        /// since index + 1 would then be past the end of the shortened list.
        /// </summary>
        private void MoveDown(TreeNode tn, object collection)
        {
            TreeNode pn = tn.Parent;
            int index = Utility.GetIndexFromCollection(Utility.GetTagObject(tn.Tag), (IEnumerable)collection);
            collection.GetType().InvokeMember(Method_RemoveAt, BindingFlags.Public | BindingFlags.InvokeMethod, null, collection,
                new object[] { index }, CultureInfo.CurrentCulture);
            collection.GetType().InvokeMember(Method_Insert, BindingFlags.Public | BindingFlags.InvokeMethod, null, collection,
                new object[] { index + 1, Utility.GetTagObject(tn.Tag) }, CultureInfo.CurrentCulture);

            int vindex = pn.Nodes.IndexOf(tn);
            pn.Nodes.Remove(tn);
            pn.Nodes.Insert(vindex + 1, tn);
            UpdatePreviewControl();
            treeView.SelectedNode = tn;
        }

		/// <summary>
		/// Reacts to property grid edits. Changing a label area's Text renames its tree node, while
		/// axis-id and legend edits cause no tree change. Every edit ends with the preview
		/// reassigned and the grid refreshed.
		/// </summary>
		private void propertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
		{
			object obj = propertyGrid.SelectedObject;
			if (obj is LabelArea && e.ChangedItem.PropertyDescriptor.Name == Prop_Text)
			{
				// The node is searched for by its tagged object, starting from the first root
				// node.
				TreeNode tnLa = treeBuilder.FindTreeNodeByTag(treeView.Nodes[0], obj);
				if (tnLa != null)
				{//UI need to be updated when we make a change to its Text value
                    // The node caption is the label-area resource text, a colon and the new Text
                    // value.
                    tnLa.Text = Source.Resources.ContextMenuTextLabelArea + ": " + ((string)e.ChangedItem.Value).ToString(CultureInfo.CurrentCulture);
				}
			}
            else if ((obj is ValueAxis || obj is PolarRadiusAxis || obj is RadarValueAxis) && e.ChangedItem.PropertyDescriptor.Name == Prop_AxisId)
            {
                //do nothing
            }
            else if (obj is LegendArea)
            {
                _ = e.ChangedItem.PropertyDescriptor.Name == Prop_LegendId; //do nothing
            }

            UpdatePreviewControl();
            propertyGrid.Refresh();
		}

        /// <summary>
        /// Updates the preview control.
        /// </summary>
		private void UpdatePreviewControl()
		{
            // Reassigning Model and ViewType makes the control show the designer's current
            // chartModel and chartViewType, and Dock is set to Fill on every call.
            chartControl.Model = chartModel;
			chartControl.Dock = DockStyle.Fill;
            chartControl.ViewType = chartViewType;
		}

        private static ChartModel CloneChartModel(ChartModel cm)
        {
            // Clone returns object, so the result is cast back to ChartModel.
            return (ChartModel)(cm.Clone());
        }

        /// <summary>
        /// Maps a series type to a SeriesImageIndex value by exact type match, so subclasses of the
        /// listed types fall through to Undefined. Several types share one value; for example,
        /// LineSeries, XYLineSeries, XYZLineSeries and HistogramLine all return Line.
        /// </summary>
        private static int GetImageIndex(Type seriesType)
        {
            if (seriesType == typeof(LineSeries) || seriesType == typeof(XYLineSeries) || seriesType == typeof(XYZLineSeries) || seriesType == typeof(HistogramLine))
            {
                return (int)SeriesImageIndex.Line;
            }
            else if (seriesType == typeof(StackedLineSeries))
            {
                return (int)SeriesImageIndex.StackedLine;
            }
            else if (seriesType == typeof(PointSeries) || seriesType == typeof(XYPointSeries) || seriesType == typeof(XYZPointSeries))
            {
                return (int)SeriesImageIndex.Scatter;
            }
            else if (seriesType == typeof(StackedPointSeries))
            {
                return (int)SeriesImageIndex.StackedScatter;
            }
            else if (seriesType == typeof(BarSeries) || seriesType == typeof(HistogramBar))
            {
                return (int)SeriesImageIndex.Bar;
            }
            else if (seriesType == typeof(ClusteredBarSeries))
            {
                return (int)SeriesImageIndex.ClusteredBar;
            }
            else if (seriesType == typeof(StackedBarSeries))
            {
                return (int)SeriesImageIndex.StackedBar;
            }
            else if (seriesType == typeof(HighLowBarSeries))
            {
                return (int)SeriesImageIndex.HighLowBar;
            }
            else if (seriesType == typeof(HighLowCloseSeries))
            {
                return (int)SeriesImageIndex.HilowClose;
            }
            else if (seriesType == typeof(OpenHighLowCloseSeries))
            {
                return (int)SeriesImageIndex.OpenHilowClose;
            }
            else if (seriesType == typeof(CandlestickSeries))
            {
                return (int)SeriesImageIndex.Candlestick;
            }
            else if (seriesType == typeof(AreaSeries))
            {
                return (int)SeriesImageIndex.Area;
            }
            else if (seriesType == typeof(StackedAreaSeries))
            {
                return (int)SeriesImageIndex.StackedArea;
            }
            else if (seriesType == typeof(HighLowAreaSeries))
            {
                return (int)SeriesImageIndex.HighLowArea;
            }
            else if (seriesType == typeof(XYBubbleSeries))
            {
                return (int)SeriesImageIndex.Bubble;
            }
            else if (seriesType == typeof(XYZSurfaceSeries))
            {
                return (int)SeriesImageIndex.Surface;
            }
            else if (seriesType == typeof(PolarLineSeries))
            {
                return (int)SeriesImageIndex.PolarLine;
            }
            else if (seriesType == typeof(PolarPointSeries))
            {
                return (int)SeriesImageIndex.PolarPoint;
            }
            else if (seriesType == typeof(PolarAreaSeries))
            {
                return (int)SeriesImageIndex.PolarArea;
            }
            else if (seriesType == typeof(RadarLineSeries))
            {
                return (int)SeriesImageIndex.RadarLine;
            }
            else if (seriesType == typeof(RadarPointSeries))
            {
                return (int)SeriesImageIndex.RadarPoint;
            }
            else if (seriesType == typeof(RadarAreaSeries))
            {
                return (int)SeriesImageIndex.RadarArea;
            }
            else if (seriesType == typeof(PieSeries))
            {
                return (int)SeriesImageIndex.Pie;
            }
            else if (seriesType == typeof(TreemapSeries))
            {
                return (int)SeriesImageIndex.TreeMap;
            }
            else if (seriesType == typeof(ClusteredBoxWhiskerSeries) || seriesType == typeof(BoxWhiskerSeries))
            {
                return (int)SeriesImageIndex.BoxWhisker;
            }
            else if (seriesType == typeof(FunnelSeries))
            {
                return (int)SeriesImageIndex.Funnel;
            }
            else if (seriesType == typeof(ParetoSeries))
            {
                return (int)SeriesImageIndex.Pareto;
            }
            else if (seriesType == typeof(HistogramSeries))
            {
                return (int)SeriesImageIndex.Histogram;
            }
            else if (seriesType == typeof(WaterfallSeries))
            {
                return (int)SeriesImageIndex.Waterfall;
            }
            else if (seriesType == typeof(SunburstSeries))
            {
                return (int)SeriesImageIndex.Sunburst;
            }
            // Any type not listed above, and a null type, gets Undefined.
            return (int)SeriesImageIndex.Undefined;
        }

        /// <summary>
        /// Writes the chart to the file picked in the dialog. Filter 1 uses the control's template
        /// format. Filter 2 writes the model and then the view type with DataContractSerializer; if
        /// that throws, it empties the file and writes both again with BinaryFormatter. Any error
        /// shows the save-error message, and the finally block resets the wait cursor.
        /// </summary>
        private void toolStripButtonSave_Click(object sender, System.EventArgs e)
        {
            SaveFileDialog saveDialog = new SaveFileDialog();
            saveDialog.Filter = "Xml files (*.xml)|*.xml|Binary files (*.bin)|*.bin";
            DialogResult result = saveDialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    Cursor = System.Windows.Forms.Cursors.WaitCursor;
                    if (saveDialog.FilterIndex == 1)
                    {
                        using (FileStream fs = new FileStream(saveDialog.FileName, FileMode.Create))
                        {
                            chartControl.SaveToTemplate(fs);
                            fs.Close();
                        }
                    }
                    else if (saveDialog.FilterIndex == 2)
                    {
                        using (FileStream fs = new FileStream(saveDialog.FileName, FileMode.Create))
                        {
                            // Both serializers use the same shared DataContractResolver to map the
                            // chart types.
                            DataContractSerializer serializer = new DataContractSerializer(typeof(ChartModel), new DataContractSerializerSettings() { DataContractResolver = GrapeCity.Spreadsheet.SpreadSerializerHelper.DataContractResolver });
                            DataContractSerializer modelTypeSerializer = new DataContractSerializer(typeof(ChartViewType), new DataContractSerializerSettings() { DataContractResolver = GrapeCity.Spreadsheet.SpreadSerializerHelper.DataContractResolver });
                            bool suc = false;
                            try
                            {
                                serializer.WriteObject(fs, chartControl.Model);
                                // The model and the view type are written back to back into one
                                // stream, which the open handler reads in the same order.
                                modelTypeSerializer.WriteObject(fs, chartControl.ViewType);
                                suc = true;
                            }
                            catch (Exception)
                            {
                                // Truncating the file drops a partly written stream, so the
                                // BinaryFormatter fallback starts from an empty file.
                                fs.SetLength(0);
                            }
                            if (!suc)
                            {
                                BinaryFormatter formatter = new BinaryFormatter();
                                formatter.Serialize(fs, chartControl.Model);
                                formatter.Serialize(fs, chartControl.ViewType);
                            }
                            fs.Close();
                        }
                    }
                }
                catch
                {
                    MessageBox.Show(Source.Resources.SaveFileErrorMessage, Source.Resources.SaveFileTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                finally
                {
                    Cursor = System.Windows.Forms.Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Loads a chart from the picked file. Only when something was loaded does it clear the
        /// undo history, raise ChartModelLoaded and refresh the toolbar and preview. Filter 1 loads
        /// a template into the control and copies its Model and ViewType into the designer. Filter
        /// 2 reads a model and a view type with DataContractSerializer, then rewinds and tries
        /// BinaryFormatter if that throws.
        /// </summary>
        private void toolStripButtonOpen_Click(object sender, EventArgs e)
        {
            OpenFileDialog openDialog = new OpenFileDialog();
            openDialog.Filter = "Xml files (*.xml)|*.xml|Binary files (*.bin)|*.bin";
            DialogResult result = openDialog.ShowDialog();
            // The wait cursor is shown even when the dialog is cancelled, and it is reset at the
            // end of the method.
            Cursor = System.Windows.Forms.Cursors.WaitCursor;
            bool loaded = false;
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    using (FileStream fs = new FileStream(openDialog.FileName, FileMode.Open))
                    {
                        if (openDialog.FilterIndex == 1)
                        {
                            chartControl.LoadFromTemplate(fs);
                            // If the template left the control's Model and ViewType equal to the
                            // designer's, the file is treated as invalid and reported through the
                            // open-error message.
                            if (this.Model != chartControl.Model || this.ViewType != chartControl.ViewType)
                            {
                                this.Model = chartControl.Model;
                                this.ViewType = chartControl.ViewType;
                                loaded = true;
                            }
                            else
                            {
                                throw new ArgumentException(Source.Resources.ExceptionInvalidFile);
                            }
                        }
                        else if (openDialog.FilterIndex == 2)
                        {
                            object model = null;
                            bool suc = false;
                            // Reading as object lets the resolver pick the concrete type, and the
                            // model is then copied through the ChartModel constructor.
                            DataContractSerializer serializer = new DataContractSerializer(typeof(object), new DataContractSerializerSettings() { DataContractResolver = GrapeCity.Spreadsheet.SpreadSerializerHelper.DataContractResolver });
                            try
                            {
                                model = serializer.ReadObject(fs);
                                if (model != null)
                                {
                                    Model = new ChartModel((ChartModel)model);
                                    // The view type is read right after the model, in the order
                                    // the save handler writes them; loaded is set only after both
                                    // reads succeed.
                                    ViewType = (ChartViewType)(serializer.ReadObject(fs));
                                    loaded = true;
                                }
                                suc = true;
                            }
                            catch (Exception)
                            {
                                // After a failed DataContract read, the stream is rewound so
                                // BinaryFormatter starts at the beginning of the file.
                                fs.Seek(0, SeekOrigin.Begin);
                            }
                            if (!suc)
                            {
                                BinaryFormatter formatter = new BinaryFormatter();
                                model = formatter.Deserialize(fs);
                                if (model != null)
                                {
                                    Model = new ChartModel((ChartModel)model);
                                    ViewType = (ChartViewType)formatter.Deserialize(fs);
                                    loaded = true;
                                }
                            }
                        }
                        else
                        {
                            // Any other filter index is reported through the same open-error
                            // message.
                            throw new ArgumentException(Source.Resources.ExceptionInvalidFileType);
                        }
                    }
                }
                catch
                {
                    MessageBox.Show(Source.Resources.OpenFileErrorMessage, Source.Resources.OpenFileTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                if (loaded)
                {
                    // The undo history is cleared so that actions built against the previous model
                    // aren't applied to the loaded one.
                    chartControl.UndoManager.Clear();
                    OnChartModelLoaded(this, new ChartModelLoadedEventArgs(this.Model));
                    UpdateToolBar();
                    UpdatePreviewControl();
                }
            }
            Cursor = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Raises ChartModelLoaded with the designer as sender, whatever sender is passed in.
        /// Nothing happens when there are no subscribers.
        /// </summary>
        private void OnChartModelLoaded(object sender, ChartModelLoadedEventArgs e)
        {
            if (ChartModelLoaded != null)
            {
                ChartModelLoaded(this, e);
            }
        }

        /// <summary>
        /// Returns the display name from Constants.SeriesTypeName, falling back to the type's own
        /// Name when the type has no entry.
        /// </summary>
        private static string GetSeriesTypeName(Type seriesType)
        {
            if (Constants.SeriesTypeName.ContainsKey(seriesType))
            {
                return Constants.SeriesTypeName[seriesType];
            }
            else
            {
                return seriesType.Name;
            }
        }

        /// <summary>
        /// Same lookup as GetSeriesTypeName, but for plot area types, using Constants.PlotAreaName
        /// with the type Name as fallback.
        /// </summary>
        private static string GetPlotAreaName(Type plotArea)
        {
            if (Constants.PlotAreaName.ContainsKey(plotArea))
            {
                return Constants.PlotAreaName[plotArea];
            }
            else
            {
                return plotArea.Name;
            }
        }
    }
}
