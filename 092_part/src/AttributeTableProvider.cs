/*
 * Builds the design-time attribute table for the WPF viewer controls. The designer reads it
 * through AttributeTableProvider, whose getter builds a new ViewerAttributeTableBuilder and calls
 * CreateTable. The builder's constructor registers callbacks so that Viewer stays in the toolbox
 * with PageOffset hidden from the property grid, and each listed control type is hidden from the
 * toolbox.
 */
using Microsoft.Windows.Design;
using Microsoft.Windows.Design.Metadata;
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Viewer.Wpf;
using GrapeCity.QuaveRen.Viewer.Wpf.Framework.Toolkit;
using GrapeCity.QuaveRen.Viewer.Wpf.View;
using GrapeCity.QuaveRen.Viewer.Wpf.View.MultiPage;

class ViewerAttributeTableBuilder : AttributeTableBuilder
{
	public ViewerAttributeTableBuilder()
	{
		AddViewerAttributes();
		var types = new Type[]
		{
			typeof(GrapeCity.QuaveRen.Viewer.Wpf.ParametersPanel),
			typeof(GrapeCity.QuaveRen.Viewer.Wpf.SearchPanel),
			typeof(Sidebar),
			typeof(SidebarPanel),
			typeof(ThumbnailsPanel),
			typeof(GrapeCity.QuaveRen.Viewer.Wpf.TocPanel),
			typeof(GifImage),
			typeof(VirtualViewsControl),
			typeof(VirtualViewsControlItem),
			typeof(BooleanParameterEditor),
			typeof(DateParameterEditor),
			typeof(DockSplitter),
			typeof(DropDownButton),
			typeof(ErrorPanel),
			typeof(GridSizeEditor),
			typeof(ListParameterEditor),
			typeof(LoadingReportBanner),
			typeof(MainToolbar),
			typeof(MultilineParameterEditor),
			typeof(MultivalueParameterEditor),
			typeof(GrapeCity.QuaveRen.Viewer.Wpf.View.ParametersPanel),
			typeof(ReportViewer),
			typeof(GrapeCity.QuaveRen.Viewer.Wpf.View.SearchPanel),
			typeof(SinglePageViewer),
			typeof(TextBoxParameterEditor),
			typeof(ThumbnailPanel),
			typeof(ThumbnailView),
			typeof(GrapeCity.QuaveRen.Viewer.Wpf.View.TocPanel),
			typeof(ZoomComboBox),
			typeof(ZoomView),
		};
		foreach (var type in types)
		{
			// Each type gets its own callback. Attributes are only applied when the table runs the
			// callback for that type.
			AddCallback(type, builder => builder.AddCustomAttributes(ToolboxBrowsableAttribute.No));
		}
	}

	private void AddViewerAttributes()
	{
		AddCallback(typeof(Viewer), builder =>
		{
			builder.AddCustomAttributes(ToolboxBrowsableAttribute.Yes);
			// GetMemberName turns the lambda into the string "PageOffset", so renaming the
			// property keeps this registration in step.
			builder.AddCustomAttributes(GetMemberName<Viewer>(x => x.PageOffset), new Attribute[] { BrowsableAttribute.No });
		});
	}

	private static string GetMemberName<T>(Expression<Func<T, object>> expression)
	{
		var body = expression.Body;
		var member = body as MemberExpression;
		// A value-type property is boxed to object, so the body is a Convert UnaryExpression that
		// wraps the MemberExpression. Any other body shape makes the cast throw
		// InvalidCastException.
		if (member == null)
		{
			member = (MemberExpression)((UnaryExpression)body).Operand;
		}
		return member.Member.Name;
	}
}

class AttributeTableProvider : IProvideAttributeTable
{
	public AttributeTable AttributeTable
	{
		// Every read of the property builds a new table.
		get { return new ViewerAttributeTableBuilder().CreateTable(); }
	}
}
