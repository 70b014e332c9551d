/*
 * Keeps the explorer's tree (outline, data sources, embedded images and style sheets) in step with
 * design-time component changes, renames and undo events. OnComponentChangedHandler routes each
 * change by component type and member name to handlers that rebuild or patch one subtree, and many
 * of them queue the work through EnqueueUpdateAction. UndoingHandler sets _batchMode so some
 * rebuilds are queued during an undo, and UndoneHandler clears it, runs the queue, then restores
 * the page and selection. Fixed page changes are parked in _fixedPageToUpdate while an undo
 * service exists and are handled later by UndoListChangedHandler or UndoneHandler.
 * UpdateDescendants merges fresh nodes into existing ones by label, so nodes whose label is
 * unchanged are kept.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet.DataSetDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using DvChart = GrapeCity.QuaveRen.PageReportModel.DV.Chart;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal partial class DdrExplorerModel : ExplorerModelBase
	{
#region Event handlers

		/// <summary>
		/// Handle component change event from the designer host.
		/// </summary>
		private void OnComponentChangedHandler(object sender, ComponentChangedEventArgs e)
		{
			// When data updates are enabled, renaming a data set or changing its fields rebuilds
			// the whole data sources subtree and returns at once, so none of the checks below run
			// for that change.
			if (IsDataUpdatesEnabled)
			{
				if (e.Component is IDataSet || e.Component is DesignFieldCollection)
				{
					if (e.Member != null)
					{
						if (e.Member.Name == "ComponentName" || e.Member.Name == "Fields")
						{
							RebuildDataSourcesSubtree();
							return;
						}
					}
				}
			}

			// UpdateDescendants merges rather than replaces, so outline nodes whose labels survive
			// the change keep their identity.
			if (e.Member?.Name == "ReportSections")
			{
				// Update report structure, because of section reports join.
				UpdateDescendants(_outlineRoot, WrapComponent(Report).Children.Cast<ExplorerTreeNode>());
			}
			// With an undo service present, the page is only remembered and rebuilt later; a
			// second change before then overwrites it, so only the latest page is handled.
			// Returning here skips all other handling for fixed pages.
			if (e.Component is FixedPage fixedPage)
			{
				if (UndoService != null)
				{
					_fixedPageToUpdate = fixedPage;
				}
				else
				{
					HandlePages(fixedPage);
				}
				return;
			}

			// While an undo is running the replacement is queued, and it runs when UndoneHandler
			// calls FlushActions.
			if (e.Component is AxesCollection || e.Component is LegendCollection || e.Component is PlotCollection)
			{
				if (_batchMode)
				{
					EnqueueUpdateAction("Update children", () => _outlineRoot.Children = WrapComponent(PageReport.Report).Children);
				}
				else
				{
					_outlineRoot.Children = WrapComponent(PageReport.Report).Children;
				}
			}

			if (e.Component is AxisDesigner axisDesigner)
			{
				HandleDvChart(axisDesigner.Parent as DvChart);
			}
			if (e.Component is PlotDesigner plotDesigner)
			{
				HandleDvChart(plotDesigner.Parent as DvChart);
			}
			if (e.Component is LegendDesigner legendDesigner)
			{
				HandleDvChart(legendDesigner.Parent as DvChart);
			}

			// A child designer finds its owner through its site name; when that owner is a tablix,
			// moves and resizes return early and skip every later check, and any other member
			// refreshes the tablix node.
			if (e.Component is IComponentInternal designer && designer.Site != null)
			{
				var parentComponent = ResolveParentComponent(designer);
				if (parentComponent is Tablix)
				{
					// affect to wrong nested List Designer
					if (e.Member != null)
					{
						if (e.Member.Name.Equals("ComponentLocation") ||
							e.Member.Name.Equals("ComponentSize") ||
							e.Member.Name.Equals("Size") ||
							e.Member.Name.Equals("Width") ||
							e.Member.Name.Equals("Height"))
						{
							return;
						}
					}

					HandleTablix(parentComponent as Tablix);
				}
			}

			// Moving or resizing the tablix itself returns without refreshing its children.
			if (e.Component is Tablix tablix)
			{
				if (e.Member != null)
				{
					if (e.Member.Name.Equals("ComponentLocation") ||
						e.Member.Name.Equals("ComponentSize"))
					{
						return;
					}
				}
				HandleTablix(e.Component as Tablix);
			}
			if (e.Component is GridRowColumn col)
			{
				HandleGridRowColumn(e.Component as GridRowColumn);
			}
			if (e.NewValue is PageHeaderFooter)
			{
				HandleHeaderFooter(e);
			}
			if (e.Component is DesignReportSlicersCollection)
			{
				HandleReportSlicersCollectionChanged(e);
			}
			if (e.Component is DesignReportSlicer)
			{
				HandleReportSlicerChanged(e);
			}

			// Every check from here on needs a change on the Report with a named member.
			if (!(e.Component is Report) || e.Member == null)
			{
				return;
			}

			if (string.Equals(e.Member.Name, "ReportParameters"))
			{
				HandleReportParameters(e);
			}

			// After the images subtree is rebuilt, a smaller collection selects the images root,
			// while a larger or same-sized non-empty one selects the first image missing from the
			// old set. For example, old [A, B] and new [A, B, C] select the node labelled C. With
			// no old collection the selection is left alone.
			if ("EmbeddedImages".Equals(e.Member.Name) ||
				"Themes".Equals(e.Member.Name))
			{
				_imagesRoot.Children = CreateEmbeddedImagesSubtree(Report);
				if (e.NewValue is Collection<EmbeddedImage>)
				{
					var newCollection = e.NewValue as Collection<EmbeddedImage>;
					var oldCollection = e.OldValue as Collection<EmbeddedImage>;
					if (oldCollection != null && newCollection.Count < oldCollection.Count)
					{
						_selectedItem = _imagesRoot;
						RaiseSelectionChangedEvent();
					}
					else if (oldCollection != null && (newCollection.Count > oldCollection.Count ||
						(newCollection.Count > 0 && newCollection.Count == oldCollection.Count)))
					{
						var selectedImage = newCollection.Except(oldCollection, EmbeddedImageComparer.Instance).FirstOrDefault();
						_selectedItem =
							selectedImage == null
								? _imagesRoot
								: _imagesRoot.Children.FirstOrDefault(x => x.Label == selectedImage.Name);
						UpdateCommandsState();
						RaiseSelectionChangedEvent();
					}
				}
			}

			if ("EmbeddedStyleSheets".Equals(e.Member.Name))
			{
				_styleSheetsRoot.Children = CreateEmbeddedStyleSheetsSubtree(Report);
			}

			// Data sources follow the same selection rules as images, but selection goes through
			// the SelectedItem setter and each branch returns.
			if (IsDataUpdatesEnabled && (e.NewValue is DataSourceCollection || e.NewValue is DataSetCollection))
			{
				_dataSourcesRoot.Children = CreateDataSourcesSubtree(Report);

				if (e.NewValue is Collection<DataSource>)
				{
					var newCollection = e.NewValue as Collection<DataSource>;
					var oldCollection = e.OldValue as Collection<DataSource>;
					if (oldCollection != null && newCollection.Count < oldCollection.Count)
					{
						SelectedItem = _dataSourcesRoot;
						return;
					}
					else if (oldCollection != null && (newCollection.Count > oldCollection.Count ||
						(newCollection.Count > 0 && newCollection.Count == oldCollection.Count)))
					{
						var selectedDs = newCollection.Except(oldCollection, DataSourceComparer.Instance).FirstOrDefault();
						SelectedItem =
							selectedDs == null
								? _dataSourcesRoot
								: _dataSourcesRoot.Children.FirstOrDefault(x => x.Label == selectedDs.Name);
						return;
					}
				}
				else if (e.NewValue is Collection<IDataSet>)
				{
					var newCollection = e.NewValue as Collection<IDataSet>;
					var oldCollection = e.OldValue as Collection<IDataSet>;
					if (oldCollection != null && newCollection.Count < oldCollection.Count)
					{
						// When a data set is removed, its owning data source node, found through
						// the query's data source name, is selected, falling back to the root.
						var unsedDs = oldCollection.Except(newCollection, DataSetComparer.Instance).FirstOrDefault();
						if (unsedDs != null)
						{
							var dsOwner = _dataSourcesRoot.Children.FirstOrDefault(x => x.Label == unsedDs.Query.DataSourceName);
							SelectedItem = dsOwner ?? _dataSourcesRoot;
						}
						else
						{
							SelectedItem = _dataSourcesRoot;
						}
						return;
					}
					else if (oldCollection != null && (newCollection.Count > oldCollection.Count ||
						(newCollection.Count > 0 && newCollection.Count == oldCollection.Count)))
					{
						// Data sets sit one level below their data sources, so the added one is
						// searched among the grandchildren of the root.
						var selectedDs = newCollection.Except(oldCollection, DataSetComparer.Instance).FirstOrDefault();
						SelectedItem =
							selectedDs == null
								? _dataSourcesRoot
								: _dataSourcesRoot.Children.SelectMany(o => o.Children).FirstOrDefault(x => x.Label == ((IBaseDataSet)selectedDs).Name);
					}
				}
			}
		}

		private IComponent ResolveParentComponent(IComponentInternal component)
		{
			// The parent is the component whose site name equals the part before the first '.',
			// e.g. "Tablix1.Cell" gives "Tablix1"; a name with no dot matches a component with the
			// same full name.
			var parentName = component.Site.Name.Split('.')[0];
			return this.DesignerHost.Container.Components.Cast<IComponent>().FirstOrDefault(x => x.Site != null && x.Site.Name == parentName);
		}

		private void HandleDvChart(DvChart dvChart)
		{
			// Returns without queuing when the chart has no chart designer or no tree node; the
			// queued action then replaces the node's children with the designer's child items.
			var dvCharDesigner = DesignerHost.GetDesigner(dvChart) as DvChartDesigner;
			if (dvCharDesigner == null)
				return;

			var explItem = FindElementByTag(dvChart);
			if (explItem == null)
				return;

			EnqueueUpdateAction(dvChart.ToString(), () =>
			{
				explItem.Children = dvCharDesigner.GetChildItems().Select(WrapComponent).ToArray();
			}, true, false);
		}

		private void HandleTablix(Tablix tablix)
		{
			var explItem = FindElementByTag(tablix);
			if (explItem == null)
				return;

			// The action is keyed by the tablix's ToString, and its children are rebuilt from the
			// container content when it runs.
			EnqueueUpdateAction(tablix.ToString(), () => explItem.Children = WrapComponentContainerContent(tablix), true, false);
		}

		private void HandleGridRowColumn(GridRowColumn gridRowColumn)
		{
			// The node refreshed is the one for the report item that owns the row or column
			// designer, not the row or column itself.
			var d = gridRowColumn.Designer as ReportItemDesigner;
			if (d == null)
				return;
			var scalableItem = d.ReportItem;
			var explItem = FindElementByTag(scalableItem);
			if (explItem == null)
				return;

			EnqueueUpdateAction(scalableItem.ToString(), () => explItem.Children = WrapComponentContainerContent(scalableItem));
		}

		private void HandlePages(FixedPage fixedPage)
		{
			if (fixedPage == null)
			{
				return;
			}
			// Does nothing without a fixed page designer, or while an undo is running on a
			// fixed-page report, since UndoneHandler rebuilds the tree then.
			if (!(DesignerHost.GetDesigner(fixedPage) is FixedPageDesigner fplDesigner))
				return;

			if (IsFixedPageUndoInProgress())
			{
				return;
			}

			// The selected page is read before the rebuild so the selection is restored only when
			// the active page was the one already selected.
			var selectedPage = SelectedItem == null ? null : SelectedItem.Tag as Page;
			var activePage = fplDesigner.ActivePage;

			// Rewrite structure
			UpdateDescendants(_outlineRoot, WrapComponent(Report).Children.Cast<ExplorerTreeNode>());
			// _needSelectTab is cleared only for the duration of SelectPageItem and set back
			// afterwards.
			_needSelectTab = false;

			SelectPageItem(activePage, activePage == selectedPage);
			_needSelectTab = true;
		}

		/// <summary>
		/// Merges items into parent's children by label: a matching old node is kept, re-parented
		/// and merged recursively; an unmatched new node is adopted; old nodes with no match are
		/// dropped. Two new items with the same label both reuse the first old match.
		/// </summary>
		private static void UpdateDescendants(ExplorerTreeNode parent, IEnumerable<ExplorerTreeNode> items)
		{
			var newChildren = new List<ExplorerTreeNode>();
			foreach (var newItem in items)
			{
				var oldItem = (ExplorerTreeNode)parent.Children.FirstOrDefault(item => item.Label == newItem.Label);
				if (oldItem != null)
				{
					oldItem.Parent = parent;
					oldItem.Label = newItem.Label;
					newChildren.Add(oldItem);
					UpdateDescendants(oldItem, newItem.Children.Cast<ExplorerTreeNode>());
					continue;
				}
				else
				{
					newItem.Parent = parent;
				}
				newChildren.Add(newItem);
			}
			// Children are reassigned only when the sequence of nodes really differs, so an
			// unchanged level is not replaced.
			if (!newChildren.SequenceEqual(parent.Children.Cast<ExplorerTreeNode>()))
			{
				parent.Children = newChildren.Cast<ExplorerItem>();
			}
		}

		private static bool IsFixedPageShouldBeUpdated(UndoService undoService)
		{
			// No undo service gives false and an empty undo list gives true; otherwise false only
			// when the newest entry is one of the listed data or image edits.
			var undoListNames = undoService?.GetUndoListNames();
			if (undoListNames == null)
			{
				return false;
			}
			if (undoListNames.Length == 0)
			{
				return true;
			}

			if (undoListNames[0] == "Set 'Report' property 'DataSources'" || undoListNames[0] == "Set 'Report' property 'DataSets'" || undoListNames[0] == "Set 'Report' property 'EmbeddedImages'" || undoListNames[0] == "Set 'DataSources' for Report")
			{
				return false;
			}
			return true;
		}
		
		private bool IsFixedPageUndoInProgress()
		{
			// True only while an undo is running on a fixed-page report.
			if (UndoService?.UndoInProgress ?? false)
			{
				return _isFplReport;
			}
			return false;
		}

		private void UndoListChangedHandler(object sender, EventArgs e)
		{
			// The parked page is handled once and then cleared, so the next list change does
			// nothing.
			if (_fixedPageToUpdate != null)
			{
				HandlePages(_fixedPageToUpdate);
			}
			_fixedPageToUpdate = null;
		}
		
		private void UndoingHandler(object sender, EventArgs e)
		{
			_batchMode = true;
		}

		private void UndoneHandler(object sender, EventArgs e)
		{
			// Order matters: leave batch mode, run queued updates, handle the parked page, and
			// only then rebuild selection for fixed-page reports.
			_batchMode = false;
			FlushActions();
			if (_fixedPageToUpdate != null)
			{
				HandlePages(_fixedPageToUpdate);
			}
			_fixedPageToUpdate = null;
			if (DesignerHelpers.GetFixedPageDefinition(PageReport.Report) == null || !IsFixedPageShouldBeUpdated(sender as UndoService))
			{
				return;
			}
			var selectedComponents = SelectionService.GetSelectedComponents();
			var restoreSelection = SelectionService.PrimarySelection != null && SelectionService.PrimarySelection is PageDescriptor;
			var dataSourceSelected = false;
			var dataSetSelected = false;
			if (_selectedItem != null)
			{
				if (_selectedItem.Tag is RootTag)
				{
					// The Parameters and DataSources roots count as a data selection, as do the
					// data set, data source and parameter nodes below.
					dataSourceSelected = (RootTag)_selectedItem.Tag == RootTag.Parameters || (RootTag)_selectedItem.Tag == RootTag.DataSources;
				}
				else
				{
					dataSetSelected = _selectedItem.Tag is IDataSet || _selectedItem.Tag is DataSource || _selectedItem.Tag is ReportParameter;
				}
			}
			// The page is reselected only when nothing is selected in either the tree or the
			// selection service.
			bool savedSelection = !dataSetSelected && !dataSourceSelected && (selectedComponents == null || selectedComponents.Count == 0);

			// Rewrite structure
			_outlineRoot.Children = WrapComponent(PageReport.Report).Children;
			var designer = DesignerHelpers.GetFplDesigner(PageReport.Report, DesignerHost);
			SelectPageItem(designer.ActivePage, savedSelection || restoreSelection);
			if (SelectionService.PrimarySelection != null && SelectionService.PrimarySelection is ReportItem reportComponent)
			{
				// A selected report item is looked up by name over the new outline and made the
				// explorer selection.
				var found = BreadthFirstFind(_outlineRoot.Children, item => item.Label == reportComponent.Name);
				if (found != null)
				{
					_selectedItem = found;
					RaiseSelectionChangedEvent();
				}
			}
		}

		private void SelectPageItem(Page pageToSelect, bool restoreSelection)
		{
			// A null page, or a page with no node in the outline, leaves tree and selection
			// untouched; otherwise its children are merged and it is selected only on request.
			Page layoutPage = pageToSelect;
			if (layoutPage != null)
			{
				var parentItem = BreadthFirstFind(_outlineRoot.Children, pageToSelect);
				if (parentItem != null)
				{
					UpdateDescendants(parentItem, WrapComponent(pageToSelect).Children.Cast<ExplorerTreeNode>());
					if (restoreSelection)
					{
						SelectedItem = parentItem;
					}
					return;
				}
			}
		}

		private void HandleHeaderFooter(ComponentChangedEventArgs e)
		{
			if (!(e.NewValue is PageHeaderFooter newItem))
				return;

			// A header or footer already in the tree is skipped, so repeated events add it only
			// once.
			var oldParent = FindElementByTag(newItem);
			if (oldParent != null)
				return;

			// The node is placed under the tree node of its parent's parent, or under the outline
			// root when that has no node.
			var parentInDesignTree = FindElementByTag(((IReportComponent)newItem.Parent).Parent) ?? _outlineRoot;

			// insert at 0 position
			if (string.Equals(e.Member.Name, "PageHeader"))
			{
				// Headers go first among their siblings and footers last.
				parentInDesignTree.Children = new[] { WrapComponent(newItem) }.Concat(parentInDesignTree.Children).ToArray();
				return;
			}
			if (string.Equals(e.Member.Name, "PageFooter"))
			{
				parentInDesignTree.Children = parentInDesignTree.Children.Concat(new[] { WrapComponent(e.NewValue as IReportComponent) }).ToArray();
			}
		}

		private void ComponentRenameHandler(object sender, ComponentRenameEventArgs e)
		{
			// The search covers every root, so renames of data sources or images update their
			// labels too.
			var renamedItem = BreadthFirstFind(Roots, e.Component);
			if (renamedItem != null)
			{
				renamedItem.Label = e.NewName;
			}
		}

		private IEnumerable<ExplorerItem> WrapComponentContainerContent(CustomReportItem container)
		{
			// Composite designers other than the fixed page one yield nodes built from their
			// container glyphs; a content placeholder wraps its report items; any other case,
			// including a null DesignerHost, yields NoItems.
			if (DesignerHost != null &&
				DesignerHost.GetDesigner(container) is CompositeReportItemDesignerBase compositeDesigner &&
				!(compositeDesigner is FixedPageDesigner))
			{
				return compositeDesigner.ContainerGlyphs.
					OfType<ContainerGlyph>().
					SelectMany(g => ProcessGlyph(g)).
					ToList();
			}
			if (DesignerHost != null && DesignerHost.GetDesigner(container) is ContentPlaceHolderDesigner)
			{
				return container.ReportItems.
							Cast<IReportComponent>().
							Select(c => WrapComponent(c)).
							ToArray();
			}
			return NoItems;
		}

#endregion
	}
}
