/*
 * Keeps the chart designer's tree view in step with the chart model's axes and stripes, removes
 * axes and stripes from their owning model collections, and builds the right-click menu for each
 * tree node. The update methods walk a model collection by position and use CompareNodes to prune
 * child nodes that no longer line up. They then either build a fresh axis node or refresh the
 * existing node's text and its stripe children. ContextMenuBuilder reads the object tagged on the
 * clicked node and assembles menu items wired to the Designer's click handlers, with images picked
 * by index from the designer's image list. ErrorBarsOptionsItem exposes one slot of an error-bar
 * list as editable properties and raises the list owner's change notification after every set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace FarPoint.Win.Chart.Design
{
	public partial class Designer : System.Windows.Forms.Form
	{
		private partial class TreeBuilder
		{
			/// <summary>
			/// Walks the radar value axes in order. For each axis, CompareNodes removes mismatched
			/// axis nodes at or after position i and reports whether child i already holds this
			/// exact axis. If it does not, a new axis node is built; if it does, the node's text is
			/// refreshed, since the axis id may have changed, and its stripes are synced. When
			/// CompareNodes returns true, Nodes[i] is the same node that FindTreeNode locates.
			/// </summary>
			void UpdateRadarValueAxis(RadarValueAxisCollection valueAxes, TreeNode valueNode)
			{
				if (valueAxes.Count > 0)
				{
					for (int i = 0; i < valueAxes.Count; i++)
					{
						// The call has side effects: it deletes stale axis nodes from valueNode,
						// so later indexes line up with valueAxes.
						bool result = CompareNodes(typeof(FarPoint.Win.Chart.RadarValueAxis), valueNode, i, valueAxes[i]);
						// The label is the localized axis word plus the id, so an axis with AxisId
						// 2 is shown as that word followed by " 2".
						string text = string.Format("{0} {1}", Source.Resources.TreeNodeAxis, valueAxes[i].AxisId);
						if (!result)
						{
							BuildAxisTreeNode(valueNode, text, valueAxes[i]);
						}
						else
						{
							TreeNode axisNode = FindTreeNode(valueNode.Nodes, valueAxes[i], false);
							axisNode.Text = text;
							UpdateStripe(valueAxes[i].Stripes, valueNode.Nodes[i]);
						}
					}
				}
				else
				{
					// With no axes the loop never runs, so CompareNodes would never prune
					// anything; clearing here drops every leftover child node.
					valueNode.Nodes.Clear();
				}
			}

			/// <summary>
			/// A radar chart has a single index axis, so no positional comparison is needed. The
			/// node is rebuilt only when its tag refers to a different object, and its stripes are
			/// not refreshed here, unlike UpdateIndexAxis.
			/// </summary>
			void UpdateRadarIndexAxis(RadarIndexAxis axis, TreeNode radarIndexNode, string text)
			{
				if (Utility.GetTagObject(radarIndexNode.Tag) != axis)
				{
					BuildAxisTreeNode(radarIndexNode, text, axis);
				}
			}

			/// <summary>
			/// Same positional sync as UpdateRadarValueAxis, applied to the polar radius axes.
			/// </summary>
			void UpdatePolarRadiusAxis(PolarRadiusAxisCollection valueAxes, TreeNode valueNode)
			{
				if (valueAxes.Count > 0)
				{
					for (int i = 0; i < valueAxes.Count; i++)
					{
						bool result = CompareNodes(typeof(FarPoint.Win.Chart.PolarRadiusAxis), valueNode, i, valueAxes[i]);
						string text = string.Format("{0} {1}", Source.Resources.TreeNodeAxis, valueAxes[i].AxisId);
						if (!result)
						{
							BuildAxisTreeNode(valueNode, text, valueAxes[i]);
						}
						else
						{
							TreeNode axisNode = FindTreeNode(valueNode.Nodes, valueAxes[i], false);
							axisNode.Text = text;
							UpdateStripe(valueAxes[i].Stripes, valueNode.Nodes[i]);
						}
					}
				}
				else
				{
					valueNode.Nodes.Clear();
				}
			}

			/// <summary>
			/// The single polar angle axis node is rebuilt only when its tag no longer refers to
			/// this axis.
			/// </summary>
			void UpdatePolarAngleAxis(PolarAngleAxis axis, TreeNode polarAngleNode, string text)
			{
				if (Utility.GetTagObject(polarAngleNode.Tag) != axis)
				{
					BuildAxisTreeNode(polarAngleNode, text, axis);
				}
			}

			/// <summary>
			/// Same positional sync as the radar and polar variants, applied to the value axes
			/// under yvalueNode.
			/// </summary>
			void UpdateValueAxis(ValueAxisCollection valueAxes, TreeNode yvalueNode)
			{
				if (valueAxes.Count > 0)
				{
					for (int i = 0; i < valueAxes.Count; i++)
					{
						bool result = CompareNodes(typeof(FarPoint.Win.Chart.ValueAxis), yvalueNode, i, valueAxes[i]);
						string text = string.Format("{0} {1}", Source.Resources.TreeNodeAxis, valueAxes[i].AxisId);
						if (!result)
						{
							BuildAxisTreeNode(yvalueNode, text, valueAxes[i]);
						}
						else
						{
							TreeNode axisNode = FindTreeNode(yvalueNode.Nodes, valueAxes[i], false);
							axisNode.Text = text;
							UpdateStripe(valueAxes[i].Stripes, yvalueNode.Nodes[i]);
						}
					}
				}
				else
				{
					yvalueNode.Nodes.Clear();
				}
			}

			/// <summary>
			/// When the node already holds this axis, only its stripe children are refreshed.
			/// Otherwise the whole axis node is rebuilt through BuildAxisTreeNode.
			/// </summary>
			void UpdateIndexAxis(IndexAxis axis, TreeNode zindexNode, string text)
			{
				if (Utility.GetTagObject(zindexNode.Tag) == axis)
				{
					UpdateStripe(axis.Stripes, zindexNode);
				}
				else
				{
					BuildAxisTreeNode(zindexNode, text, axis);
				}
			}

			/// <summary>
			/// Builds nodes for stripes that have none, passing each stripe's position j. Missing
			/// nodes are added first, so the SyncNodeIndex and RemoveInexistNodes calls that follow
			/// see a node for every current stripe. RemoveInexistNodes then drops Stripe nodes
			/// whose stripe has left the collection.
			/// </summary>
			void UpdateStripe(StripeCollection stripes, TreeNode zindexNode)
			{
				for (int j = 0; j < stripes.Count; j++)
				{
					Stripe stripe = stripes[j];
					TreeNode stripeNode = FindTreeNode(zindexNode.Nodes, stripe, false);
					if (stripeNode == null)
					{
						BuildStripTreeNode(zindexNode, stripe, j);
					}
				}
				SyncNodeIndex(stripes, zindexNode);
				RemoveInexistNodes(typeof(Stripe), stripes, zindexNode.Nodes);
			}

			/// <summary>
			/// Scans the children of parentNode and considers only those whose tagged object is of
			/// type t or a subclass. At objectIndex, a node holding obj ends the scan with true;
			/// any other node there is removed. Nodes of type t past objectIndex are also removed.
			/// Each removal decrements i, so the child that shifts into that index is checked on
			/// the next pass. Example: children [X, Y, Z], objectIndex 1, obj Z. X is kept, Y is
			/// removed, then Z slides to index 1, matches, and the result is true.
			/// </summary>
			private static bool CompareNodes(Type t, TreeNode parentNode, int objectIndex, object obj)
			{
				bool result = false;
				for (int i = 0; i < parentNode.Nodes.Count; i++)
				{
					TreeNode node = parentNode.Nodes[i];
					Type objectType = Utility.GetTagObject(node.Tag).GetType();
					// Children of other types are skipped but still count toward i, so objectIndex
					// is a position among all children, not only among type t nodes.
					if (objectType == t || objectType.IsSubclassOf(t))
					{
						if (i == objectIndex)
						{
							if (Utility.GetTagObject(node.Tag) == obj)
							{
								result = true;
								break;
							}
							else
							{
								parentNode.Nodes.RemoveAt(i);
								i--;
							}
						}
						else if (i > objectIndex)
						{
							parentNode.Nodes.RemoveAt(i);
							i--;
						}
					}
				}
				// False means no node at objectIndex held obj, and every type t node from that
				// index on has been removed, leaving the caller to build a new one.
				return result;
			}

			/// <summary>
			/// Removes the axis from the model collection tagged on collectionNode; the tree node
			/// itself is not touched here. Only value, polar radius and radar value axes can be
			/// removed, because those are the types held in collections.
			/// </summary>
			internal bool RemoveAxisNode(TreeNode collectionNode, Axis axis)
			{
				if (axis is ValueAxis || axis is PolarRadiusAxis || axis is RadarValueAxis)
				{
					object o = Utility.GetTagObject(collectionNode.Tag);
					if (o is ValueAxisCollection)
					{
						((ValueAxisCollection)o).Remove((FarPoint.Win.Chart.ValueAxis)axis);
						// True reports that a matching collection was found and Remove was called,
						// whatever Remove itself did.
						return true;
					}
					else if (o is PolarRadiusAxisCollection)
					{
						((PolarRadiusAxisCollection)o).Remove((FarPoint.Win.Chart.PolarRadiusAxis)axis);
						return true;
					}
					else if (o is RadarValueAxisCollection)
					{
						((RadarValueAxisCollection)o).Remove((FarPoint.Win.Chart.RadarValueAxis)axis);
						return true;
					}
				}
				// False covers other axis types, such as single index or angle axes, and parents
				// whose tag is not one of the three collections.
				return false;
			}

			/// <summary>
			/// Removes the stripe from the stripe collection of the axis tagged on tnAxis. Returns
			/// false when that tag is not one of the four axis types that carry stripes.
			/// </summary>
			internal bool RemoveStripNode(TreeNode tnAxis, Stripe stripe)
			{
				object tnAxis_o = Utility.GetTagObject(tnAxis.Tag);
				if (tnAxis_o is ValueAxis)
				{
					((ValueAxis)tnAxis_o).Stripes.Remove(stripe);
					return true;
				}
				else if (tnAxis_o is IndexAxis)
				{
					((IndexAxis)tnAxis_o).Stripes.Remove(stripe);
					return true;
				}
				else if (tnAxis_o is PolarRadiusAxis)
				{
					((PolarRadiusAxis)tnAxis_o).Stripes.Remove(stripe);
					return true;
				}
				else if (tnAxis_o is RadarValueAxis)
				{
					((RadarValueAxis)tnAxis_o).Stripes.Remove(stripe);
					return true;
				}
				return false;
			}

			/// <summary>
			/// Exposes one entry, _index, of an error-bar list as properties with localized display
			/// names. _barsOptions keeps the settings object even while the slot is empty, so edits
			/// made while the bars are hidden are put back into the list when they are shown again.
			/// </summary>
			private class ErrorBarsOptionsItem
            {
                private global::ErrorBarsList _errorBars;
                private ErrorBars _barsOptions;
                private int _index;

                public ErrorBarsOptionsItem(global::ErrorBarsList errorBars,ErrorBarDirection barDirection, int index)
                {
                    _errorBars = errorBars;
                    _index = index;
                    // A null entry means no error bars are set for that slot. A new ErrorBars
                    // object for the given direction is created so the other properties still have
                    // something to read and write.
                    _barsOptions = _errorBars[_index];
                    if (_barsOptions == null)
                    {
                        _barsOptions = new ErrorBars(null, barDirection);
                    }
                }
                [LocalizedDisplayName("ErrorBars_Visile")]
                public bool Visible
                {
                    // Visibility is not a stored flag; it is derived from whether the list slot is
                    // occupied.
                    get { return _errorBars[_index] != null; }
                    set
                    {
                        if(this.Visible)
                        {
                            // Hiding takes the stored options out of the list. _barsOptions keeps
                            // them so they can be written back to _index later.
                            _errorBars.Remove(_barsOptions);
                        }
                        else
                        {
                            _errorBars[_index] = _barsOptions;
                        }
                        // The null-conditional call raises the change notification only when the
                        // list has an owner.
                        _errorBars.Owner?.RaiseChanged();
                    }
                }
                [LocalizedDisplayName("ErrorBars_Value")]
                public double Value
                {
                    // Reads and writes go to _barsOptions, not the list slot, so the value sticks
                    // even while the bars are hidden.
                    get { return _barsOptions.Value; }
                    set
                    {
                        _barsOptions.Value = value;
                        _errorBars.Owner?.RaiseChanged();
                    }
                }
                [LocalizedDisplayName("ErrorBars_Type")]
                public ErrorBarType Type
                {
                    get { return _barsOptions.Type; }
                    set
                    {
                        _barsOptions.Type = value;
                        _errorBars.Owner?.RaiseChanged();
                    }
                }
                [LocalizedDisplayName("ErrorBars_ValueType")]
                public ErrorBarValueType ValueType
                {
                    get { return _barsOptions.ValueType; }
                    set
                    {
                        _barsOptions.ValueType = value;
                        _errorBars.Owner?.RaiseChanged();
                    }
                }
                [LocalizedDisplayName("ErrorBars_Border")]
                public Line Border
                {
                    get { return _barsOptions.Border; }
                    set
                    {
                        _barsOptions.Border = value;
                        _errorBars.Owner?.RaiseChanged();
                    }
                }
                [LocalizedDisplayName("ErrorBars_NoEndCap")]
                public bool NoEndCap
                {
                    get { return _barsOptions.NoEndCap; }
                    set
                    {
                        _barsOptions.NoEndCap = value;
                        _errorBars.Owner?.RaiseChanged();
                    }
                }
            }
		}

		private partial class ContextMenuBuilder
		{
			/// <summary>
			/// The designer form supplies the click handlers, the image list, the view type and the
			/// enable checks used by every builder method.
			/// </summary>
			Designer designer;

			public ContextMenuBuilder(Designer designer)
			{
				this.designer = designer;
			}

			/// <summary>
			/// Picks the menu by the type of the node's tagged object, and the first matching
			/// branch wins. The Axis step after the chain then adds a Format Axis item. Axes with
			/// stripes get it at index 1, right after New Stripe, giving New Stripe, Format Axis,
			/// then an optional separator and Remove. An Axis matching no earlier branch leaves the
			/// list empty, so the item is simply appended.
			/// </summary>
			internal ContextMenuStrip GetNodeContextMenu(TreeNode node)
			{
				object obj = Utility.GetTagObject(node.Tag);
				ContextMenuStrip contextMenu = new ContextMenuStrip();
				List<ToolStripItem> itemList = new List<ToolStripItem>();
				if (obj is PlotAreaCollection)
				{
					itemList = GetPlotAreasContextMenu(node);
				}
				else if (obj is LightCollection)
				{
					itemList = GetLightsContextMenu(node);
				}
				else if (obj is LabelAreaCollection)
				{
					itemList = GetLabelAreasContextMenu(node);
				}
				else if (obj is LegendAreaCollection)
				{
					itemList = GetLegendAreasContextMenu(node);
				}
				else if (obj is PlotArea)
				{
					// A plot area offers the add-series items valid for its exact type, then
					// Format Plot Area and Remove, split by separators.
					itemList = GetSeriesContextMenu(node);
					itemList.Add(new System.Windows.Forms.ToolStripSeparator());
					itemList.Add(GetEditStylesMenuItem(designer.EditStyles_OnClick, node, Source.Resources.FormatPlotArea));
					itemList.Add(new System.Windows.Forms.ToolStripSeparator());
					itemList.Add(GetRemoveMenuItem(designer.Remove_OnClick, node));
				}
				else if (obj is ValueAxisCollection || obj is PolarRadiusAxisCollection || obj is RadarValueAxisCollection)
				{
					itemList = GetAxesContextMenu(node);
				}
				else if (obj is ValueAxis || obj is IndexAxis || obj is PolarRadiusAxis || obj is RadarValueAxis)
				{
					itemList = GetStripeContextMenu(node);
					TreeNode parentNode = node.Parent;
					// Remove is offered only when the axis sits under one of the three multi-axis
					// collection nodes. The comparison uses exact type equality, so a subclass of
					// those collections would not qualify.
					if (Utility.GetTagObject(parentNode.Tag).GetType() == typeof(ValueAxisCollection) ||
						Utility.GetTagObject(parentNode.Tag).GetType() == typeof(PolarRadiusAxisCollection) ||
						Utility.GetTagObject(parentNode.Tag).GetType() == typeof(RadarValueAxisCollection))
					{
						itemList.Add(new System.Windows.Forms.ToolStripSeparator());
						itemList.Add(GetRemoveMenuItem(designer.Remove_OnClick, node));
					}
				}
				else if (obj is Series || obj is LabelArea || obj is LegendArea || obj is Stripe
					|| obj is Light)
				{
					// Mix series fall through to Remove alone. Composite series get an add-series
					// item matched to their type. Every other series gets Edit Point Data, Format
					// Series and, except for XYZ surface series, Format Data Labels.
					if (obj is Series)
					{
						if (!(obj is IMixSeries))
						{
							if (!(obj is ICompositeSeries))
							{
								itemList.Add(GetEditPointDataMenuItem(designer.EditPointData_OnClick, node));
								itemList.Add(new System.Windows.Forms.ToolStripSeparator());
								itemList.Add(GetEditStylesMenuItem(designer.EditStyles_OnClick, node, Source.Resources.FormatSeries));
								if (!(obj is XYZSurfaceSeries))
                                {
									itemList.Add(GetEditStylesMenuItem(designer.EditStyles_OnClick, node, Source.Resources.FormatDataLabels));
								}
								itemList.Add(new System.Windows.Forms.ToolStripSeparator());
							}
							else
							{
								itemList.Add(GetAddSeriesMenuItem(obj, node));
								itemList.Add(new System.Windows.Forms.ToolStripSeparator());
							}
						}
					}
					else if (obj is LabelArea || obj is LegendArea)
					{
						itemList.Add(GetEditStylesMenuItem(designer.EditStyles_OnClick, node, obj.GetType() == typeof(LabelArea) ? Source.Resources.FormatLabelArea : Source.Resources.FormatLegendArea));
						itemList.Add(new System.Windows.Forms.ToolStripSeparator());
					}
					// Series, label and legend areas, stripes and lights all end with a Remove
					// item.
					itemList.Add(GetRemoveMenuItem(designer.Remove_OnClick, node));
				}
				else if (obj is ChartModel)
				{
					itemList.Add(GetEditStylesMenuItem(designer.EditStyles_OnClick, node, Source.Resources.FormatChartArea));
				}
				// Axis is checked after the chain, outside it, so axes that already received
				// stripe or remove items also get the format entry.
				if (obj is Axis)
				{
					if(itemList.Count>0)
					{
						itemList.Insert(1, GetEditStylesMenuItem(designer.EditStyles_OnClick, node, Source.Resources.FormatAxis));
					}
					else
					{
						itemList.Add(GetEditStylesMenuItem(designer.EditStyles_OnClick, node, Source.Resources.FormatAxis));
					}
				}
				// The menu is new on every call; the items are built here and nothing is cached.
				contextMenu.Items.AddRange(itemList.ToArray());
				return contextMenu;
			}

			/// <summary>
			/// Eight plot area kinds, all sharing one handler and image 34. The items differ only
			/// in their text.
			/// </summary>
			List<ToolStripItem> GetPlotAreasContextMenu(TreeNode tn)
			{
				System.Collections.Generic.List<ToolStripItem> list = new System.Collections.Generic.List<ToolStripItem>();
				AddToolStripItem(list, tn, Source.Resources.YPlotArea, designer.AddPlotArea_OnClick, 34);
				AddToolStripItem(list, tn, Source.Resources.XYPlotArea, designer.AddPlotArea_OnClick, 34);
                AddToolStripItem(list, tn, Source.Resources.XYZPlotArea, designer.AddPlotArea_OnClick, 34);
                AddToolStripItem(list, tn, Source.Resources.PiePlotArea, designer.AddPlotArea_OnClick, 34);
                AddToolStripItem(list, tn, Source.Resources.SunburstPlotArea, designer.AddPlotArea_OnClick, 34);
                AddToolStripItem(list, tn, Source.Resources.PolarPlotArea, designer.AddPlotArea_OnClick, 34);
				AddToolStripItem(list, tn, Source.Resources.RadarPlotArea, designer.AddPlotArea_OnClick, 34);
				AddToolStripItem(list, tn, Source.Resources.TreeMapPlotArea, designer.AddPlotArea_OnClick, 34);
				return list;
			}

			/// <summary>
			/// Builds two light items, directional and positional, sharing one handler, tagged with
			/// the node and drawn with images 38 and 39.
			/// </summary>
			List<ToolStripItem> GetAddLightMenuItem(TreeNode node)
			{
				System.Collections.Generic.List<ToolStripItem> list = new System.Collections.Generic.List<ToolStripItem>();
				ToolStripItem item = new System.Windows.Forms.ToolStripMenuItem();
				item.Text = Source.Resources.DirectionalLight;
				item.Click += new System.EventHandler(designer.AddLight_OnClick);
				item.Tag = node;
				item.Image = designer.designerImageList.Images[38];
				list.Add(item);
				item = new System.Windows.Forms.ToolStripMenuItem();
				item.Text = Source.Resources.PositionalLight;
				item.Click += new System.EventHandler(designer.AddLight_OnClick);
				item.Tag = node;
				item.Image = designer.designerImageList.Images[39];
				list.Add(item);
				return list;
			}

			/// <summary>
			/// Chooses the label and image from the composite series type. Clustered and stacked
			/// bar series both map to the bar chart item. The first three branches return early and
			/// the rest fall through to the same final return. A type matching no branch yields an
			/// item with no text, handler or tag.
			/// </summary>
			ToolStripItem GetAddSeriesMenuItem(object series, TreeNode node)
			{
				ToolStripItem item = new System.Windows.Forms.ToolStripMenuItem();
				if (series is ClusteredBarSeries)
				{
					item.Text = Source.Resources.BarChart;
					item.Click += new System.EventHandler(designer.AddSeries_OnClick);
					item.Tag = node;
					item.Image = designer.designerImageList.Images[19];
					return item;
				}
				else if (series is StackedBarSeries)
				{
					item.Text = Source.Resources.BarChart;
					item.Click += new System.EventHandler(designer.AddSeries_OnClick);
					item.Tag = node;
					item.Image = designer.designerImageList.Images[19];
					return item;
				}
				else if (series is StackedLineSeries)
				{
					item.Text = Source.Resources.LineChart;
					item.Click += new System.EventHandler(designer.AddSeries_OnClick);
					item.Tag = node;
					item.Image = designer.designerImageList.Images[11];
					return item;
				}
				else if (series is StackedAreaSeries)
				{
					item.Text = Source.Resources.AreaChart;
					item.Click += new System.EventHandler(designer.AddSeries_OnClick);
					item.Tag = node;
					item.Image = designer.designerImageList.Images[18];
				}
				else if (series is StackedPointSeries)
				{
					item.Text = Source.Resources.PointChart;
					item.Click += new System.EventHandler(designer.AddSeries_OnClick);
					item.Tag = node;
					item.Image = designer.designerImageList.Images[13];
				}
				else if (series is ClusteredBoxWhiskerSeries)
                {
					item.Text = Source.Resources.BoxWhiskerChart;
					item.Click += new System.EventHandler(designer.AddSeries_OnClick);
					item.Tag = node;
					item.Image = designer.designerImageList.Images[42];
				}
				return item;
			}

			/// <summary>
			/// Enabled is read from the designer when the menu is built, so the state reflects the
			/// moment the menu opens.
			/// </summary>
			ToolStripItem GetEditPointDataMenuItem(EventHandler evt, TreeNode treeNode)
			{
				ToolStripItem item = new System.Windows.Forms.ToolStripMenuItem();
				item.Text = Source.Resources.EditPointData;
				item.Click += new System.EventHandler(evt.Invoke);
				item.Tag = treeNode;
				item.Image = designer.designerImageList.Images[33];
				item.Enabled = designer.IsEnableEditDataPoint();
				return item;
			}

			/// <summary>
			/// The Remove item's enabled state is likewise taken from the designer when the menu is
			/// built.
			/// </summary>
			ToolStripItem GetRemoveMenuItem(EventHandler evt, TreeNode tn)
			{
				ToolStripItem item = new System.Windows.Forms.ToolStripMenuItem();
				item.Text = Source.Resources.ContextMenuTextRemove;
				item.Click += new EventHandler(evt.Invoke);
				item.Tag = tn;
				item.Image = designer.designerImageList.Images[23];
				item.Enabled = designer.IsEnableRemove();
				return item;
			}

			/// <summary>
			/// tn is typed object and is stored as the item's Tag unchanged. The image depends on
			/// the text: the data-labels resource string selects image 36, and any other text
			/// selects image 35.
			/// </summary>
			ToolStripItem GetEditStylesMenuItem(EventHandler evt, object tn, string text)
			{
				ToolStripItem item = new System.Windows.Forms.ToolStripMenuItem();
				item.Text = text;
				item.Click += new EventHandler(evt.Invoke);
				item.Tag = tn;
				if (text == Source.Resources.FormatDataLabels)
				{
					item.Image = designer.designerImageList.Images[36];
				}
				else
				{
					item.Image = designer.designerImageList.Images[35];
				}
				return item;
			}

			/// <summary>
			/// A single New Label Area item, image 1, wired to the designer's label area handler.
			/// </summary>
			List<ToolStripItem> GetLabelAreasContextMenu(TreeNode tn)
			{
				System.Collections.Generic.List<ToolStripItem> list = new System.Collections.Generic.List<ToolStripItem>();
				AddToolStripItem(list, tn, Source.Resources.ContextMenuTextLabelArea, new EventHandler(designer.labelAreaToolStripMenuItem_Click), 1);
				return list;
			}

			/// <summary>
			/// A single New Legend Area item, image 2, wired to the designer's legend area handler.
			/// </summary>
			List<ToolStripItem> GetLegendAreasContextMenu(TreeNode tn)
			{
				System.Collections.Generic.List<ToolStripItem> list = new System.Collections.Generic.List<ToolStripItem>();
				AddToolStripItem(list, tn, Source.Resources.ContextMenuTextLegendArea, new EventHandler(designer.legendAreaToolStripMenuItem_Click), 2);
				return list;
			}

			/// <summary>
			/// One New Stripe item with image 25, tagged with the axis node so the handler knows
			/// which axis gets the stripe.
			/// </summary>
			List<ToolStripItem> GetStripeContextMenu(TreeNode tnAxis)
			{
				List<ToolStripItem> list = new List<ToolStripItem>();
				AddToolStripItem(list, tnAxis, Source.Resources.ContextMenuTextNewStripe, designer.AddStripe_OnClick, 25);
				return list;
			}

			/// <summary>
			/// One New Axis item with image 7, tagged with the collection node.
			/// </summary>
			List<ToolStripItem> GetAxesContextMenu(TreeNode tnAxes)
			{
				List<ToolStripItem> list = new List<ToolStripItem>();
				AddToolStripItem(list, tnAxes, Source.Resources.ContextMenuTextNewAxis, designer.AddAxis_OnClick, 7);
				return list;
			}

			/// <summary>
			/// Matches the plot area's exact runtime type, so a subclass of any listed plot area
			/// gets an empty list. Every item uses the AddSeries handler, and the same chart label
			/// can carry a different image per plot area, for example PointChart is 13 on Y plots,
			/// 29 on polar plots and 26 on radar plots.
			/// </summary>
			List<ToolStripItem> GetSeriesContextMenu(TreeNode tnPlotArea)
			{
				List<ToolStripItem> list = new List<ToolStripItem>();
				PlotArea plotArea = (PlotArea)Utility.GetTagObject(tnPlotArea.Tag);
				EventHandler evt = designer.AddSeries_OnClick;
				if (plotArea.GetType() == typeof(YPlotArea))
                {
					AddToolStripItem(list, tnPlotArea, Source.Resources.LineChart, evt, 11);
					AddToolStripItem(list, tnPlotArea, Source.Resources.StackedLineChart, evt, 16);
					AddToolStripItem(list, tnPlotArea, Source.Resources.PointChart, evt, 13);
					AddToolStripItem(list, tnPlotArea, Source.Resources.StackedPointChart, evt, 17);
					AddToolStripItem(list, tnPlotArea, Source.Resources.BarChart, evt, 19);
					AddToolStripItem(list, tnPlotArea, Source.Resources.ClusteredBarChart, evt, 21);
					AddToolStripItem(list, tnPlotArea, Source.Resources.StackedBarChart, evt, 15);
					AddToolStripItem(list, tnPlotArea, Source.Resources.HighLowBarChart, evt, 9);
					AddToolStripItem(list, tnPlotArea, Source.Resources.HighLowCloseChart , evt, 10);
					AddToolStripItem(list, tnPlotArea, Source.Resources.OpenHighLowCloseChart, evt, 12);
					AddToolStripItem(list, tnPlotArea, Source.Resources.CandleStickChart, evt, 20);
					AddToolStripItem(list, tnPlotArea, Source.Resources.AreaChart, evt, 18);
					AddToolStripItem(list, tnPlotArea, Source.Resources.StackedAreaChart, evt, 14);
					AddToolStripItem(list, tnPlotArea, Source.Resources.HighLowAreaChart, evt, 8);
					AddToolStripItem(list, tnPlotArea, Source.Resources.ClusterdBoxWhiskerChart, evt, 42);
					AddToolStripItem(list, tnPlotArea, Source.Resources.FunnelChart, evt, 43);
					AddToolStripItem(list, tnPlotArea, Source.Resources.HistogramChart, evt, 45);
					AddToolStripItem(list, tnPlotArea, Source.Resources.ParetoChart, evt, 44);
					AddToolStripItem(list, tnPlotArea, Source.Resources.WaterfallChart, evt, 46);
				}
				else if (plotArea.GetType() == typeof(XYPlotArea))
				{
					AddToolStripItem(list, tnPlotArea, Source.Resources.PointChart, evt, 13);
					AddToolStripItem(list, tnPlotArea, Source.Resources.LineChart, evt, 11);
					AddToolStripItem(list, tnPlotArea, Source.Resources.BubbleChart, evt, 22);
				}
				else if (plotArea.GetType() == typeof(XYZPlotArea))
				{
					AddToolStripItem(list, tnPlotArea, Source.Resources.PointChart, evt, 13);
					AddToolStripItem(list, tnPlotArea, Source.Resources.LineChart, evt, 11);
					// The surface chart item appears only while the designer is in 3D view; in
					// other views an XYZ plot area offers point and line only.
					if (designer.chartViewType == ChartViewType.View3D)
					{
						AddToolStripItem(list, tnPlotArea, Source.Resources.SurfaceChart, evt, 40);
					}
                }
				else if (plotArea.GetType() == typeof(PiePlotArea))
				{
					AddToolStripItem(list, tnPlotArea, Source.Resources.PieChart, evt, 32);
				}
				else if (plotArea.GetType() == typeof(PolarPlotArea))
				{
					AddToolStripItem(list, tnPlotArea, Source.Resources.PointChart, evt, 29);
					AddToolStripItem(list, tnPlotArea, Source.Resources.LineChart, evt, 28);
					AddToolStripItem(list, tnPlotArea, Source.Resources.AreaChart, evt, 27);
				}
				else if (plotArea.GetType() == typeof(RadarPlotArea))
				{
					AddToolStripItem(list, tnPlotArea, Source.Resources.PointChart, evt, 26);
					AddToolStripItem(list, tnPlotArea, Source.Resources.LineChart, evt, 30);
					AddToolStripItem(list, tnPlotArea, Source.Resources.AreaChart, evt, 31);
				}
				else if (plotArea.GetType() == typeof(SunburstPlotArea))
				{
					AddToolStripItem(list, tnPlotArea, Source.Resources.SunburstChart, evt, 47);
				}
				else if (plotArea.GetType() == typeof(TreemapPlotArea))
				{
					AddToolStripItem(list, tnPlotArea, Source.Resources.TreeMapChart, evt, 41);
				}
				return list;
			}
		}
	}
}
