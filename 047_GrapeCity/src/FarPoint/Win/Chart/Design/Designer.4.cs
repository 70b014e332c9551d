/*
 * Builds and refreshes the designer's tree of chart objects: light, series, axis and stripe nodes,
 * with sub-series and error-bar children under series. Each node's Tag holds a model object, a
 * collection or a wrapper, and lookups compare what Utility.GetTagObject returns for that Tag.
 * UpdateTree takes an existing tree and walks the model's plot, label and legend areas. For each
 * group it adds nodes for new objects, reorders nodes with SyncNodeIndex and drops stale nodes
 * with RemoveInexistNodes, then refreshes each plot area's children. The refresh relies on fixed
 * child positions: under a plot node the series come first, then the lights node, then the axis
 * nodes in the order BuildPlotAreaAxesTreeNode adds them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using FarPoint.Win.Chart;

namespace FarPoint.Win.Chart.Design
{
    /// <summary>
    /// The editor form of the chart.
    /// </summary>
    public partial class Designer : System.Windows.Forms.Form
    {
        private partial class TreeBuilder
        {
            /// <summary>
            /// UpdateTree reads the chart model being edited from this field.
            /// </summary>
            private Designer designer;

            /// <summary>
            /// Adds one light node under lightNode. An index of -1 appends the node; any other
            /// index inserts it at that position, which UpdatePlotAreaNodes uses to place the node
            /// at the light's index in the model.
            /// </summary>
            private void BuildLightTreeNode(TreeNode lightNode, Light light, int index)
            {
                TreeNode node = null;
                // The node is labelled and given its image and selected-image indices by the
                // light's runtime type, checking PositionalLight first.
                if (light is PositionalLight)
                    node = new TreeNode(Source.Resources.PositionalLight, 39, 39);
                else if (light is DirectionalLight)
                    node = new TreeNode(Source.Resources.DirectionalLight, 38, 38);
                node.Tag = light;
                if (index == -1)
                    lightNode.Nodes.Add(node);
                else
                    lightNode.Nodes.Insert(index, node);
            }

            /// <summary>
            /// Adds a Lights group node as the last child of the plot node, with one child node per
            /// light in collection order.
            /// </summary>
            public void BuildPlotAreaLightsTreeNode(TreeNode tnPlotArea, PlotArea plotArea)
            {
                TreeNode lightsNode = new TreeNode(Source.Resources.Lights, 37, 37);
                // The group's Tag is the Lights collection itself rather than a single light, so
                // RemoveInexistNodes with a Series type skips this node when it clears stale
                // series.
                lightsNode.Tag = plotArea.Lights;
                tnPlotArea.Nodes.Add(lightsNode);

                foreach (Light light in plotArea.Lights)
                {
                    BuildLightTreeNode(lightsNode, light);
                }
            }

            /// <summary>
            /// Appends a series node with no fixed index; it goes after the series nodes already
            /// under tn.
            /// </summary>
            public void BuildSeriesTreeNode(TreeNode tn, Series series)
            {
                BuildSeriesTreeNode(tn, series, -1);
            }

            /// <summary>
            /// Inserts a series node under tn, then adds one child node per sub-series when the
            /// series is one of the composite types listed below.
            /// </summary>
            public void BuildSeriesTreeNode(TreeNode tn, Series series, int delIndex) {
                TreeNode node = GetSeriesTreeNode(series);
                // A delIndex other than -1 is the series' position in the model collection, so the
                // node is inserted there directly.
                if (delIndex != -1)
                {
                    tn.Nodes.Insert(delIndex, node);
                }
                else {
                    int insertPos;
                    // Finds the first child whose tag object is not a Series and inserts there, so
                    // a new series lands after the existing series and before the lights and axis
                    // nodes. For example, with children [S1, S2, Lights, XAxis] the loop stops at
                    // 2 and the new node becomes the third child.
                    for (insertPos = 0; insertPos < tn.Nodes.Count; insertPos++) {
                        TreeNode n = tn.Nodes[insertPos];
                        if (!(Utility.GetTagObject(n.Tag) is Series))
                            break;
                    }
                    tn.Nodes.Insert(insertPos, node);
                }
                // Sub-series nodes come from GetSeriesTreeNode, so they get their own error-bar
                // children but not sub-series of their own.
                if (series is ClusteredBarSeries)
                {
                    ClusteredBarSeries cluseries = (ClusteredBarSeries)series;
                    for (int i = 0; i < cluseries.Series.Count; i++)
                    {
                        TreeNode clunode = GetSeriesTreeNode(cluseries.Series[i]);
                        node.Nodes.Add(clunode);
                    }
                }
                else if (series is StackedBarSeries)
                {
                    StackedBarSeries stackSeries = (StackedBarSeries)series;
                    for (int i = 0; i < stackSeries.Series.Count; i++)
                    {
                        TreeNode clunode = GetSeriesTreeNode(stackSeries.Series[i]);
                        node.Nodes.Add(clunode);
                    }
                }
                else if (series is StackedLineSeries)
                {
                    StackedLineSeries stackSeries = (StackedLineSeries)series;
                    for (int i = 0; i < stackSeries.Series.Count; i++)
                    {
                        TreeNode clunode = GetSeriesTreeNode(stackSeries.Series[i]);
                        node.Nodes.Add(clunode);
                    }
                }
                else if (series is StackedAreaSeries)
                {
                    StackedAreaSeries stackSeries = (StackedAreaSeries)series;
                    for (int i = 0; i < stackSeries.Series.Count; i++)
                    {
                        TreeNode clunode = GetSeriesTreeNode(stackSeries.Series[i]);
                        node.Nodes.Add(clunode);
                    }
                }
                else if (series is StackedPointSeries)
                {
                    StackedPointSeries stackSeries = (StackedPointSeries)series;
                    for (int i = 0; i < stackSeries.Series.Count; i++)
                    {
                        TreeNode clunode = GetSeriesTreeNode(stackSeries.Series[i]);
                        node.Nodes.Add(clunode);
                    }
                }
                else if (series is HistogramSeries)
                {
                    HistogramSeries stackSeries = (HistogramSeries)series;
                    for (int i = 0; i < stackSeries.Series.Count; i++)
                    {
                        TreeNode clunode = GetSeriesTreeNode(stackSeries.Series[i]);
                        node.Nodes.Add(clunode);
                    }
                }
                else if (series is ClusteredBoxWhiskerSeries)
                {
                    ClusteredBoxWhiskerSeries cluseries = (ClusteredBoxWhiskerSeries)series;
                    for (int i = 0; i < cluseries.Series.Count; i++)
                    {
                        TreeNode clunode = GetSeriesTreeNode(cluseries.Series[i]);
                        node.Nodes.Add(clunode);
                    }
                }
            }
            /// <summary>
            /// Adds axis nodes for the plot area in a fixed order per type. UpdatePlotAreaNodes
            /// reads them back by position in that same order. The match is on the exact runtime
            /// type, so a derived plot-area type gets no axis nodes here, and PiePlotArea gets
            /// none.
            /// </summary>
            public void BuildPlotAreaAxesTreeNode(TreeNode tnPlotArea, PlotArea plotArea)
            {
                if (plotArea.GetType() == typeof(YPlotArea))
                {
                    YPlotArea yp = (YPlotArea)plotArea;
                    // The X axis flag is set from plotArea.IsUsedAxesControl() before the axis
                    // node is built.
                    yp.XAxis.showPropertyForChartEx = plotArea.IsUsedAxesControl();
                    BuildAxisTreeNode(tnPlotArea, Source.Resources.TreeNodeXIndexAxis, yp.XAxis, AxisInfo.AxisType.XAxis);
                    BuildAxisTreeNode(tnPlotArea, Source.Resources.TreeNodeZIndexAxis, yp.ZAxis, AxisInfo.AxisType.ZAxis);
                    BuildAxesTreeNode(tnPlotArea, Source.Resources.TreeNodeYValueAxis, yp.YAxes, AxisInfo.AxisType.YAxis);
                }
                else if (plotArea.GetType() == typeof(XYPlotArea))
                {
                    XYPlotArea xyp = (XYPlotArea)plotArea;
                    BuildAxisTreeNode(tnPlotArea, Source.Resources.TreeNodeZIndexAxis, xyp.ZAxis, AxisInfo.AxisType.ZAxis);
                    BuildAxesTreeNode(tnPlotArea, Source.Resources.TreeNodeXValueAxis, xyp.XAxes, AxisInfo.AxisType.XAxis);
                    BuildAxesTreeNode(tnPlotArea, Source.Resources.TreeNodeYValueAxis, xyp.YAxes, AxisInfo.AxisType.YAxis);
                }
                else if (plotArea.GetType() == typeof(XYZPlotArea))
                {
                    XYZPlotArea xyzp = (XYZPlotArea)plotArea;
                    BuildAxesTreeNode(tnPlotArea, Source.Resources.TreeNodeZValueAxis, xyzp.ZAxes, AxisInfo.AxisType.ZAxis);
                    BuildAxesTreeNode(tnPlotArea, Source.Resources.TreeNodeXValueAxis, xyzp.XAxes, AxisInfo.AxisType.XAxis);
                    BuildAxesTreeNode(tnPlotArea, Source.Resources.TreeNodeYValueAxis, xyzp.YAxes, AxisInfo.AxisType.YAxis);
                }
                else if (plotArea.GetType() == typeof(PolarPlotArea))
                {
                    PolarPlotArea polarp = (PolarPlotArea)plotArea;
                    BuildAxisTreeNode(tnPlotArea, Source.Resources.TreeNodePolarAngleAxis, polarp.XAxis);
                    BuildAxesTreeNode(tnPlotArea, Source.Resources.TreeNodePolarRadiusAxis, polarp.YAxes);
                }
                else if (plotArea.GetType() == typeof(RadarPlotArea))
                {
                    RadarPlotArea radarp = (RadarPlotArea)plotArea;
                    BuildAxisTreeNode(tnPlotArea, Source.Resources.TreeNodeRadarIndexAxis, radarp.XAxis);
                    BuildAxesTreeNode(tnPlotArea, Source.Resources.TreeNodeRadarValueAxis, radarp.YAxes);
                }
            }

            /// <summary>
            /// Overload that builds an axis group with AxisInfo.AxisType.ZAxis as the axis type, as
            /// used for the polar and radar groups.
            /// </summary>
            void BuildAxesTreeNode(TreeNode tn, string nodeText, IEnumerable axisCollection)
            {
                BuildAxesTreeNode(tn, nodeText, axisCollection, AxisInfo.AxisType.ZAxis);
            }
            /// <summary>
            /// Adds a group node whose Tag is the axis collection, then one axis node per element.
            /// Each element is cast to Axis, so a non-Axis element throws InvalidCastException.
            /// </summary>
            internal void BuildAxesTreeNode(TreeNode tn, string nodeText, IEnumerable axisCollection, AxisInfo.AxisType axisType)
            {
                TreeNode axesNode = new TreeNode(nodeText, 5, 5);
                axesNode.Tag = axisCollection;
                tn.Nodes.Add(axesNode);
                foreach (object axisObj in axisCollection)
                {
                    Axis axis = (Axis)axisObj;
                    // The id is read by reflection through the property named by Prop_AxisId on
                    // the axis' runtime type. The node text becomes TreeNodeAxis, a space and that
                    // id.
                    string axisId = axis.GetType().GetProperty(Prop_AxisId).GetValue(axis, null).ToString();
                    BuildAxisTreeNode(axesNode, Source.Resources.TreeNodeAxis + " " + axisId, axis, axisType);
                }
            }

            /// <summary>
            /// Overload that builds a single axis node with AxisInfo.AxisType.ZAxis as the axis
            /// type, as used for the polar angle and radar index axes.
            /// </summary>
            public void BuildAxisTreeNode(TreeNode tn, string nodeText, Axis axis)
            {
                BuildAxisTreeNode(tn, nodeText, axis, AxisInfo.AxisType.ZAxis);
            }
            /// <summary>
            /// Appends one axis node and, for the four axis types with stripes, a child node per
            /// stripe in collection order.
            /// </summary>
            public void BuildAxisTreeNode(TreeNode tn, string nodeText, Axis axis, AxisInfo.AxisType axisType)
            {
                TreeNode axisNode = new TreeNode(nodeText, 7, 7);
                // The Tag is an AxisContianer pairing the axis with its axisType, not the axis
                // itself, so lookups depend on Utility.GetTagObject for these nodes.
                AxisContianer axiscontiner = new AxisContianer(axis, axisType);
                axisNode.Tag = axiscontiner;
                tn.Nodes.Add(axisNode);

                // Stripe children are added only on an exact runtime-type match with one of these
                // four axis classes; any other axis type gets no stripe nodes.
                if (axis.GetType() == typeof(ValueAxis))
                {
                    ValueAxis valueAxis = (ValueAxis)axis;
                    foreach (Stripe stripe in valueAxis.Stripes)
                    {
                        BuildStripTreeNode(axisNode, stripe);
                    }
                }
                else if (axis.GetType() == typeof(IndexAxis))
                {
                    IndexAxis indexAxis = (IndexAxis)axis;
                    foreach (Stripe stripe in indexAxis.Stripes)
                    {
                        BuildStripTreeNode(axisNode, stripe);
                    }
                }
                else if (axis.GetType() == typeof(PolarRadiusAxis))
                {
                    PolarRadiusAxis polarAxis = (PolarRadiusAxis)axis;
                    foreach (Stripe stripe in polarAxis.Stripes)
                    {
                        BuildStripTreeNode(axisNode, stripe);
                    }
                }
                else if (axis.GetType() == typeof(RadarValueAxis))
                {
                    RadarValueAxis radarAxis = (RadarValueAxis)axis;
                    foreach (Stripe stripe in radarAxis.Stripes)
                    {
                        BuildStripTreeNode(axisNode, stripe);
                    }
                }
            }

            /// <summary>
            /// Appends a stripe node after the axis node's existing children.
            /// </summary>
            public void BuildStripTreeNode(TreeNode tn, Stripe stripe)
            {
                BuildStripTreeNode(tn, stripe, -1);
            }

            /// <summary>
            /// Adds one stripe node labelled with the stripe's runtime class name. An index of -1
            /// appends it; any other index inserts it at that position.
            /// </summary>
            private void BuildStripTreeNode(TreeNode tn, Stripe stripe, int index)
            {
                TreeNode node = 
                    new TreeNode(stripe.GetType().Name, 25, 25);
                node.Tag = stripe;
                if(index == -1)
                    tn.Nodes.Add(node);
                else
                    tn.Nodes.Insert(index, node);
            }
            /// <summary>
            /// Creates a detached series node labelled from the series type, with image and
            /// selected image both taken from GetImageIndex. Error-bar child nodes are attached
            /// before the node is returned.
            /// </summary>
            private TreeNode GetSeriesTreeNode(Series series)
            {
                TreeNode tnSeries = new TreeNode(GetSeriesTypeName(series.GetType()));
                tnSeries.Tag = series;
                tnSeries.ImageIndex = GetImageIndex(series.GetType());
                tnSeries.SelectedImageIndex = tnSeries.ImageIndex;
                // Error-bar children are created only when series.hgv is not null; otherwise the
                // node has no children at this point.
                if (series.hgv != null)
                {
                    // XY series get two children: a horizontal one for the X direction with index
                    // 0, and a vertical one for the Y direction with index 1. Each Tag is an
                    // ErrorBarsOptionsItem sharing series.hgv.
                    if (series is XYSeries)
                    {
                        TreeNode horNode =
                            new TreeNode(Source.Resources.TreeNodeHorizontalErrorBar);
                        tnSeries.Nodes.Add(horNode);
                        horNode.Tag = new ErrorBarsOptionsItem(series.hgv, ErrorBarDirection.X, 0);

                        TreeNode verNode =
                            new TreeNode(Source.Resources.TreeNodeVerticalErrorBar);
                        tnSeries.Nodes.Add(verNode);
                        verNode.Tag = new ErrorBarsOptionsItem(series.hgv, ErrorBarDirection.Y, 1);
                    }
                    else if (series is HighLowCloseSeries)
                    {
                        // High-low-close series get three Y-direction children numbered 0, 1 and 2
                        // in the order high, low, close.
                        TreeNode highNode =
                            new TreeNode(Source.Resources.TreeNodeHighErrorBar);
                        tnSeries.Nodes.Add(highNode);
                        highNode.Tag = new ErrorBarsOptionsItem(series.hgv, ErrorBarDirection.Y, 0);

                        TreeNode lowNode =
                            new TreeNode(Source.Resources.TreeNodeLowErrorBar);
                        tnSeries.Nodes.Add(lowNode);
                        lowNode.Tag = new ErrorBarsOptionsItem(series.hgv, ErrorBarDirection.Y, 1);

                        TreeNode closeNode =
                            new TreeNode(Source.Resources.TreeNodeCloseErrorBar);
                        tnSeries.Nodes.Add(closeNode);
                        closeNode.Tag = new ErrorBarsOptionsItem(series.hgv, ErrorBarDirection.Y, 2);
                    }
                    else if (series is CandlestickSeries)
                    {
                        // Candlestick series get four Y-direction children numbered 0 to 3 in the
                        // order open, high, low, close.
                        TreeNode openNode =
                            new TreeNode(Source.Resources.TreeNodeOpenErrorBar);
                        tnSeries.Nodes.Add(openNode);
                        openNode.Tag = new ErrorBarsOptionsItem(series.hgv, ErrorBarDirection.Y, 0);

                        TreeNode highNode =
                            new TreeNode(Source.Resources.TreeNodeHighErrorBar);
                        tnSeries.Nodes.Add(highNode);
                        highNode.Tag = new ErrorBarsOptionsItem(series.hgv, ErrorBarDirection.Y, 1);

                        TreeNode lowNode =
                            new TreeNode(Source.Resources.TreeNodeLowErrorBar);
                        tnSeries.Nodes.Add(lowNode);
                        lowNode.Tag = new ErrorBarsOptionsItem(series.hgv, ErrorBarDirection.Y, 2);

                        TreeNode closeNode =
                            new TreeNode(Source.Resources.TreeNodeCloseErrorBar);
                        tnSeries.Nodes.Add(closeNode);
                        closeNode.Tag = new ErrorBarsOptionsItem(series.hgv, ErrorBarDirection.Y, 3);
                    }
                    else
                    {
                        // Every other series type gets a single Y-direction error-bar node with
                        // index 0.
                        TreeNode errNode =
                            new TreeNode(Source.Resources.TreeNodeErrorBar);
                        tnSeries.Nodes.Add(errNode);
                        errNode.Tag = new ErrorBarsOptionsItem(series.hgv, ErrorBarDirection.Y, 0);
                    }
                }

                return tnSeries;
            }

            /// <summary>
            /// Searches all descendants of tn, depth first, but not tn itself. It returns the first
            /// node whose tag object is obj, or null.
            /// </summary>
            internal TreeNode FindTreeNodeByTag(TreeNode tn, object obj)
            {
                return FindTreeNode(tn.Nodes, obj, true);
            }

            /// <summary>
            /// When recursive is false, only the direct children are checked, which UpdateTree and
            /// UpdatePlotAreaNodes rely on to match objects at one level only.
            /// </summary>
            private TreeNode FindTreeNode(TreeNodeCollection treeNodeCollection,
                object obj, bool recursive)
            {
                foreach (TreeNode tn in treeNodeCollection)
                {
                    // The match is reference equality on object, so two equal but distinct objects
                    // do not match.
                    if (Utility.GetTagObject(tn.Tag) == obj)
                        return tn;
                    if (recursive)
                    {
                        TreeNode childNode = FindTreeNode(tn.Nodes, obj, recursive);
                        if (childNode != null)
                            return childNode;
                    }
                }
                return null;
            }

            /// <summary>
            /// Brings an already built tree in line with the model. It expects the root view node
            /// at Nodes[0] with plot, label and legend group nodes as its first three children.
            /// BeginUpdate and EndUpdate suppress redrawing while nodes change.
            /// </summary>
            public void UpdateTree(TreeView treeView)
            {
                treeView.BeginUpdate();
                ChartModel model = designer.Model;

                TreeNode viewNode = treeView.Nodes[0];
                TreeNode plotsNode = viewNode.Nodes[0];
                TreeNode labelsNode = viewNode.Nodes[1];
                TreeNode legendsNode = viewNode.Nodes[2];

                // Missing nodes are added before SyncNodeIndex runs, because SyncNodeIndex needs a
                // node for every object in the collection and SwapNodes throws when it cannot find
                // one.
                foreach (PlotArea plotArea in model.PlotAreas)
                {
                    TreeNode plotNode = FindTreeNode(plotsNode.Nodes, plotArea, false);
                    if (plotNode == null)
                    {
                        BuildPlotTreeNode(plotsNode, plotArea);
                    }
                }
                SyncNodeIndex(model.PlotAreas, plotsNode);
                // Stale nodes are removed after reordering. Only nodes whose tag object is a
                // PlotArea are considered.
                RemoveInexistNodes(typeof(PlotArea), model.PlotAreas, plotsNode.Nodes);

                foreach (LabelArea label in model.LabelAreas)
                {
                    TreeNode labelNode = FindTreeNode(labelsNode.Nodes, label, false);
                    if (labelNode == null)
                    {
                        BuildLabelTreeNode(labelsNode, label);
                    }
                    else
                    {
                        // Existing label nodes have their text rebuilt so a changed label text
                        // shows in the tree.
                        labelNode.Text = Source.Resources.ContextMenuTextLabelArea + ": " + label.Text;
                    }
                }
                SyncNodeIndex(model.LabelAreas, labelsNode);
                RemoveInexistNodes(typeof(LabelArea), model.LabelAreas, labelsNode.Nodes);

                foreach (LegendArea legend in model.LegendAreas)
                {
                    TreeNode legendNode = FindTreeNode(legendsNode.Nodes, legend, false);
                    if (legendNode == null)
                    {
                        BuildLegendTreeNode(legendsNode, legend);
                    }
                    else
                    {
                        // Existing legend nodes are relabelled with the current LegendAreaId.
                        legendNode.Text = Source.Resources.ContextMenuTextLegendArea + " "
                            + legend.LegendAreaId.ToString();
                    }
                }
                SyncNodeIndex(model.LegendAreas, legendsNode);
                RemoveInexistNodes(typeof(LegendArea), model.LegendAreas, legendsNode.Nodes);

                // The i-th plot node is paired with the i-th plot area, which relies on the sync
                // and removal above leaving the plot nodes in model order.
                for (int i = 0; i < model.PlotAreas.Count; i++)
                {
                    UpdatePlotAreaNodes(model.PlotAreas[i], plotsNode.Nodes[i]);
                }

                treeView.EndUpdate();
            }

            /// <summary>
            /// Refreshes one plot node: series first, then lights, then the axis groups located by
            /// position.
            /// </summary>
            private void UpdatePlotAreaNodes(PlotArea plotArea, TreeNode plotsNode)
            {
                // With no series, the add and sync steps are skipped, but stale series nodes are
                // still removed below.
                if (plotArea.Series.Count > 0)
                {
                    for (int i = 0; i < plotArea.Series.Count; i++)
                    {
                        Series series = plotArea.Series[i];
                        // A series without a node is inserted at its model index i; an existing
                        // composite series has its sub-series nodes refreshed in the same add,
                        // sync and remove order.
                        TreeNode seriesNode = FindTreeNode(plotsNode.Nodes, series, false);
                        if (seriesNode == null)
                        {
                            BuildSeriesTreeNode(plotsNode, series, i);
                        }
                        else if (series is ICompositeSeries)
                        {
                            ICompositeSeries cs = series as ICompositeSeries;
                            foreach (Series subSeries in cs.Series)
                            {
                                TreeNode subNode = FindTreeNode(seriesNode.Nodes, subSeries, false);
                                if (subNode == null)
                                {
                                    // Passing no index places a new sub-series before the first
                                    // child that is not a Series, such as the error-bar nodes.
                                    BuildSeriesTreeNode(seriesNode, subSeries);
                                }
                            }
                            SyncNodeIndex((IList)cs.Series, seriesNode);

                            RemoveInexistNodes(typeof(Series), (IList)cs.Series, seriesNode.Nodes);
                        }
                    }
                    SyncNodeIndex(plotArea.Series, plotsNode);
                }
                // Removing stale series nodes here matters for the next step: the lights node is
                // found at index Series.Count, which is correct only once exactly one node per
                // series precedes it.
                RemoveInexistNodes(typeof(Series), plotArea.Series, plotsNode.Nodes);

                // For example, with two series the lights node is child 2 and the axis groups
                // start at child 3.
                int idx = plotArea.Series.Count;
                TreeNode lightsNode = plotsNode.Nodes[idx];
                idx++;
                // With lights present, missing light nodes are inserted at their model index, then
                // the nodes are reordered and stale ones removed. With no lights, the group node
                // is emptied.
                if (plotArea.Lights.Count > 0)
                {
                    for (int i = 0; i < plotArea.Lights.Count; i++)
                    {
                        Light light = plotArea.Lights[i];
                        TreeNode lightNode = FindTreeNode(lightsNode.Nodes, light, false);
                        if (lightNode == null)
                        {
                            BuildLightTreeNode(lightsNode, light, i);
                        }
                    }
                    SyncNodeIndex(plotArea.Lights, lightsNode);

                    RemoveInexistNodes(typeof(Light), plotArea.Lights, lightsNode.Nodes);
                }
                else
                {
                    lightsNode.Nodes.Clear();
                }

                // Pie plot areas have no axis nodes, so nothing further is refreshed for them.
                if (plotArea is PiePlotArea){ 
                }
                else if (plotArea is YPlotArea)
                {
                    YPlotArea yPlotArea = plotArea as YPlotArea;
                    // YPlotArea axis groups follow the build order: X index axis, Z index axis,
                    // then the Y value axis group.
                    TreeNode xIndexNode = plotsNode.Nodes[idx];
                    TreeNode zIndexNode = plotsNode.Nodes[idx+1];
                    TreeNode yValueNode = plotsNode.Nodes[idx+2];
                    UpdateIndexAxis(yPlotArea.XAxis, xIndexNode,
                        Source.Resources.TreeNodeXIndexAxis);
                    UpdateIndexAxis(yPlotArea.ZAxis, zIndexNode,
                        Source.Resources.TreeNodeZIndexAxis);
                    UpdateValueAxis(yPlotArea.YAxes, yValueNode);
                }
                else if (plotArea is XYPlotArea)
                {
                    XYPlotArea xyPlotArea = plotArea as XYPlotArea;
                    // XYPlotArea order is Z index axis, then the X and Y value axis groups.
                    TreeNode zIndexNode = plotsNode.Nodes[idx];
                    TreeNode xValueNode = plotsNode.Nodes[idx+1];
                    TreeNode yValueNode = plotsNode.Nodes[idx+2];
                    UpdateIndexAxis(xyPlotArea.ZAxis, zIndexNode,
                        Source.Resources.TreeNodeZIndexAxis);
                    UpdateValueAxis(xyPlotArea.XAxes, xValueNode);
                    UpdateValueAxis(xyPlotArea.YAxes, yValueNode);
                }
                else if (plotArea is XYZPlotArea)
                {
                    XYZPlotArea xyPlotArea = plotArea as XYZPlotArea;
                    // XYZPlotArea order is Z, X, then Y value groups; the update calls run in a
                    // different order but use the matching nodes.
                    TreeNode zValueNode = plotsNode.Nodes[idx];
                    TreeNode xValueNode = plotsNode.Nodes[idx+1];
                    TreeNode yValueNode = plotsNode.Nodes[idx+2];
                    UpdateValueAxis(xyPlotArea.XAxes, xValueNode);
                    UpdateValueAxis(xyPlotArea.YAxes, yValueNode);
                    UpdateValueAxis(xyPlotArea.ZAxes, zValueNode);
                }
                else if (plotArea is PolarPlotArea)
                {
                    PolarPlotArea polarp = plotArea as PolarPlotArea;
                    // Polar and radar areas have two axis nodes: the single angle or index axis,
                    // then the radius or value group.
                    TreeNode angelIndex = plotsNode.Nodes[idx];
                    TreeNode radiusValue = plotsNode.Nodes[idx+1];
                    UpdatePolarAngleAxis(polarp.XAxis, angelIndex,
                        Source.Resources.TreeNodePolarAngleAxis);
                    UpdatePolarRadiusAxis(polarp.YAxes, radiusValue);
                }
                else if (plotArea is RadarPlotArea)
                {
                    RadarPlotArea radarp = plotArea as RadarPlotArea;
                    TreeNode xindex = plotsNode.Nodes[idx];
                    TreeNode yvalue = plotsNode.Nodes[idx+1];
                    UpdateRadarIndexAxis(radarp.XAxis, xindex,
                        Source.Resources.TreeNodeRadarIndexAxis);
                    UpdateRadarValueAxis(radarp.YAxes, yvalue);
                }
            }

            /// <summary>
            /// Removes nodes whose tag object is of type t, or a subclass of t, and is not in
            /// collection. Nodes of other types, such as the lights and axis groups under a plot
            /// node, are left alone. Membership uses IList.Contains.
            /// </summary>
            private static void RemoveInexistNodes(Type t,
                IList collection, TreeNodeCollection nodes)
            {
                for (int i = 0; i < nodes.Count; i++)
                {
                    TreeNode node = nodes[i];
                    object n = Utility.GetTagObject(node.Tag);
                    Type nt = n.GetType();
                    if (nt == t || nt.IsSubclassOf(t))
                    {
                        if(!collection.Contains(Utility.GetTagObject(node.Tag)))
                        {
                            // Decrementing i after RemoveAt rechecks the node that shifts into
                            // slot i. For example, with [A, B, C] and B stale, B is removed at
                            // i=1, i drops to 0, and the loop then checks C at index 1.
                            nodes.RemoveAt(i);
                            i--;
                        }
                    }
                }
            }

            /// <summary>
            /// Sync the orders in TreeNode with target collection.
            /// </summary>
            /// <param name="collection">The target collection</param>
            /// <param name="parentNode">The TreeNode to sync.</param>
            private void SyncNodeIndex(IList collection, TreeNode parentNode)
            {
                // With fewer than two objects there is nothing to reorder.
                if (collection.Count < 2)
                    return;
                for (int i = 0; i < collection.Count; i++)
                {
                    object obj = collection[i];
                    // Position by position, when the node at i does not hold collection[i], the
                    // node that does hold it is swapped into i. For example, with collection [A,
                    // B, C] and nodes [B, A, C], i=0 swaps A and B to give [A, B, C], and later
                    // positions already match. Earlier positions are never disturbed.
                    if (parentNode.Nodes.Count > i &&
                        Utility.GetTagObject(parentNode.Nodes[i].Tag) != obj)
                    {
                        TreeNode node1 = FindTreeNode(parentNode.Nodes, obj, false);                        
                        SwapNodes(parentNode, node1, parentNode.Nodes[i]);
                    }
                }
            }

            /// <summary>
            /// Swap the order of the two tree nodes.
            /// </summary>
            /// <param name="plotsNode">The parent node of the two nodes</param>
            /// <param name="node1">The first node</param>
            /// <param name="node2">The second node</param>
            private void SwapNodes(TreeNode plotsNode, TreeNode node1, TreeNode node2)
            {
                // Finds both nodes' indices, removes both nodes, then reinserts each at the
                // other's old index.
                int index1 = -1;
                int index2 = -1;
                for (int i = 0; i < plotsNode.Nodes.Count; i++)
                {
                    if (plotsNode.Nodes[i] == node1)
                        index1 = i;
                    else if (plotsNode.Nodes[i] == node2)
                        index2 = i;
                }
                // Both nodes must be direct children of plotsNode; a null or foreign node throws
                // ArgumentException.
                if(index1 == -1 || index2 == -1)
                    throw new ArgumentException("Node not found");
                // The lower index is always reinserted first so the higher index is still valid.
                // For example, with nodes [A, B, C], node1 A at 0 and node2 C at 2, removing both
                // leaves [B], inserting C at 0 gives [C, B], and inserting A at 2 gives [C, B, A].
                if (index2 > index1)
                {
                    plotsNode.Nodes.Remove(node1);
                    plotsNode.Nodes.Remove(node2);
                    plotsNode.Nodes.Insert(index1, node2);
                    plotsNode.Nodes.Insert(index2, node1);
                }
                else {
                    // Mirror case where node2 has the lower index, so node1 goes back at index2
                    // before node2 goes in at index1.
                    plotsNode.Nodes.Remove(node2);
                    plotsNode.Nodes.Remove(node1);
                    plotsNode.Nodes.Insert(index2, node1);
                    plotsNode.Nodes.Insert(index1, node2);
                }
            }
        }
    }
}
