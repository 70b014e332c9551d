/*
 * Provides the general and filter pages for a map group designer. The general page edits the group
 * name and a list of group expressions. It does so through a collection editor whose item editor
 * is bound to a fresh template designer. The filter page reuses the layer-data filter panel,
 * handing it an adapter that exposes the group designer's Filters list and property descriptor.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.VectorLayerDesigner.LayerDataDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel
{
	using System;
	using System.ComponentModel;

	internal static class GroupingPages
	{
		public class GeneralPage : ItemBasePage<GroupDesigner>
		{
			public GeneralPage(IServiceProvider serviceProvider) : base(serviceProvider, "General_Panel")
			{}

			protected override void InitializeControls(Control.ControlCollection controls, GroupDesigner designer)
			{
				AddEditor(MapSmartPanel.GroupNameLabel, designer, designer.NameProperty.Name);
				Controls.Add(new GroupExpressionsCollectionEditor(
					ServiceProvider,
					designer.GroupExpressions, 
					MapSmartPanel.GroupinGroupOn));
			}
		}

		private class GroupExpressionsCollectionEditor : CollectionEditor<ExpressionInfo, GroupExpressionDesigner>
		{
			public GroupExpressionsCollectionEditor(
				IServiceProvider serviceProvider, 
				DesignCollection<ExpressionInfo, GroupExpressionDesigner> collection, 
				string toolbarTitle) : base(serviceProvider, collection, toolbarTitle)
			{
				Initialize();
			}

			protected override IEnumerable<Control> CreateItemEditors()
			{
				// Template designer over a new, empty expression collection; the single editor
				// yielded is bound to its GroupingExpression property. Because this is an
				// iterator, the body runs only when the result is enumerated.
				var newExpression = new GroupExpressionDesigner(new ExpressionInfoCollection());
				yield return new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, string.Empty, newExpression, newExpression.GroupingExpressionProperty.Name);
			}

			protected override ListViewItem ToNestedViewItem(GroupExpressionDesigner itemDesigner)
			{
				// List row text is the grouping expression's string form.
				return new ListViewItem(itemDesigner.GroupingExpression.ToString());
			}
		}

		public class FilterPage : ItemBasePage<GroupDesigner>
		{
			public FilterPage(IServiceProvider serviceProvider) : base(serviceProvider, "Filter_Panel")
			{}

			protected override void InitializeControls(Control.ControlCollection controls,
				GroupDesigner groupDesigner)
			{
				Controls.Add(new LayerDataPages.FiltersPagePanel(ServiceProvider, 
					new GroupFiltersPropertyProvider(groupDesigner)));
			}
		}

		/// <summary>
		/// Adapter that lets the shared filter panel read and edit the group designer's filters.
		/// </summary>
		private sealed class GroupFiltersPropertyProvider : IFiltersPropertyProvider
		{
			private readonly GroupDesigner _groupDesigner;

			public GroupFiltersPropertyProvider(GroupDesigner groupDesigner)
			{
				_groupDesigner = groupDesigner;
			}

			public IComponent Owner
			{
				get { return _groupDesigner; }
			}

			public PropertyDescriptor PropertyDescriptor
			{
				// Resolved by name on the runtime type each time it is read. The TypeDescriptor
				// collection indexer returns null if that type has no Filters property.
				get { return TypeDescriptor.GetProperties(_groupDesigner.GetType())["Filters"]; }
			}

			public IList<Filter> Filters
			{
				get { return _groupDesigner.Filters; }
			}

			public void Update()
			{
			}
		}
	}
}
