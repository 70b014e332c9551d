/*
 * Small helper classes that carry captured state into delegates used by DdrExplorerModel. Some are
 * predicates that filter explorer items by their Tag or by identity; others are actions that
 * forward to a model method (GenericAdd, UpdatePage, UpdateSection). The caller sets the public
 * fields before the delegate runs. RemoveComponentClosure and ReplaceSectionChildrenClosure create
 * their filter on first use, store it in childFilter, and reuse it on later calls.
 */
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.PageReportModel;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	partial class DdrExplorerModel
	{
		private sealed class ComponentEventFilter
		{
			public ComponentEventArgs componentArgs;

			internal bool IsOtherComponent(ExplorerItem child)
			{
				// Keeps items whose Tag differs from the component in componentArgs, so
				// componentArgs must be set before this predicate is used.
				return child.Tag != componentArgs.Component;
			}
		}
		
		private sealed class AddChildClosure
		{
			public DdrExplorerModel model;
			public object parent;
			public ReportItem child;

			internal void AddChild()
			{
				model.GenericAdd(parent, child);
			}
		}
		
		private sealed class RemoveComponentClosure
		{
			public ExplorerTreeNode explItem;
			public System.ComponentModel.IComponent component;
			public System.Func<ExplorerItem, bool> childFilter;

			internal void RemoveFromParent()
			{
				if (explItem.Parent == null)
					return;
				((ExplorerTreeNode)explItem.Parent).Children = explItem.Parent.Children.Where(childFilter ?? (childFilter = IsOtherComponentItem));
			}

			internal bool IsOtherComponentItem(ExplorerItem item)
			{
				return item.Tag != component;
			}
		}
		
		private sealed class UpdatePageClosure
		{
			public DdrExplorerModel model;
			public System.ComponentModel.IComponent component;

			internal void RefreshPage()
			{
				model.UpdatePage(component);
			}
		}
		
		private sealed class UpdateSectionClosure
		{
			public DdrExplorerModel model;
			public PageReportModel.ReportComponent section;

			internal void RefreshSection()
			{
				model.UpdateSection(section);
			}
		}
		
		private sealed class ReplaceSectionChildrenClosure
		{
			public DdrExplorerModel model;
			public PageReportModel.PageHeaderFooter section;
			public System.Func<ExplorerItem, bool> childFilter;

			internal void ReplaceSectionChildren()
			{
				// Finds the node tagged with the section's grandparent and falls back to the
				// outline root when no such node exists.
				var node = model.FindElementByTag(((PageReportModel.IReportComponent)((PageReportModel.ReportComponent)section).Parent).Parent) ?? model._outlineRoot;
				// ToList materializes the filtered children once, so the read-only list no longer
				// depends on the old Children sequence.
				node.Children = node.Children.Where(childFilter ?? (childFilter = IsOtherSectionItem)).ToList().AsReadOnly();
			}

			internal bool IsOtherSectionItem(ExplorerItem child)
			{
				return child.Tag != section;
			}
		}
		
		private sealed class NodeFilter
		{
			public ExplorerTreeNode node;

			internal bool IsNotNode(ExplorerItem n)
			{
				return n != node;
			}
		}
		
		private sealed class DataSourceFilter
		{
			public DataSource dataSource;

			internal bool IsDataSetOfSource(IDataSet ds)
			{
				// Matches data sets whose query names this data source, using ordinal string
				// equality.
				return ds.Query.DataSourceName == dataSource.Name;
			}
		}
		
		private sealed partial class DataSetWrapper
		{
			public DdrExplorerModel Owner;
			public DataSource dataSource;
		}
	}
}
