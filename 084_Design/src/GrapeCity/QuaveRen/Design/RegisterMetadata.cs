/*
 * Supplies WPF designer metadata for the viewer controls. The designer reads
 * RegisterMetadata.AttributeTable, which builds a WpfControlsAttributeTableBuilder whose
 * constructor registers per-type callbacks. The Viewer control is made toolbox-browsable with its
 * PageOffset property hidden from the property grid, while each type in a fixed list is kept out
 * of the toolbox.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Linq.Expressions;
using Microsoft.Windows.Design;
using Microsoft.Windows.Design.Metadata;
using GrapeCity.QuaveRen.Viewer.Wpf.Framework.Toolkit;
using GrapeCity.QuaveRen.Viewer.Wpf.View.MultiPage;
using GrapeCity.QuaveRen.Viewer.Wpf.View;

namespace GrapeCity.QuaveRen.Design
{
	internal class RegisterMetadata : IProvideAttributeTable
	{
		public AttributeTable AttributeTable
		{
			get
			{
				var builder = new WpfControlsAttributeTableBuilder();
				// A fresh builder is created on every read, so all callbacks are registered again
				// each time the table is requested.
				return builder.CreateTable();
			}
		}
	}

	internal class WpfControlsAttributeTableBuilder : AttributeTableBuilder
	{
		#region public section

		public WpfControlsAttributeTableBuilder()
		{
			// register custom attributes
			AddViewerAttributes();

			var toHide = new[]
		{
			typeof( GrapeCity.QuaveRen.Viewer.Wpf.ParametersPanel ),
			typeof( GrapeCity.QuaveRen.Viewer.Wpf.SearchPanel ),
			typeof( GrapeCity.QuaveRen.Viewer.Wpf.Sidebar ),
			typeof( GrapeCity.QuaveRen.Viewer.Wpf.SidebarPanel ),
			typeof( GrapeCity.QuaveRen.Viewer.Wpf.ThumbnailsPanel ),
			typeof( GrapeCity.QuaveRen.Viewer.Wpf.TocPanel ),
			typeof( GifImage ),
			typeof( VirtualViewsControl ),
			typeof( VirtualViewsControlItem ),
			typeof( BooleanParameterEditor ),
			typeof( DateParameterEditor ),
			typeof( DockSplitter ),
			typeof( DropDownButton ),
			typeof( ErrorPanel ),
			typeof( GridSizeEditor ),
			typeof( ListParameterEditor ),
			typeof( LoadingReportBanner ),
			typeof( MainToolbar ),
			typeof( MultilineParameterEditor ),
			typeof( MultivalueParameterEditor ),
			typeof( ParametersPanel ),
			typeof( GrapeCity.QuaveRen.Viewer.Wpf.View.ReportViewer ),
			typeof( SearchPanel ),
			typeof( SinglePageViewer ),
			typeof( TextBoxParameterEditor ),
			typeof( ThumbnailPanel ),
			typeof( ThumbnailView ),
			typeof( TocPanel ),
			typeof( ZoomComboBox ),
			typeof( ZoomView ),
		};


			foreach (var item in toHide)
			{
				// Every listed type shares the same callback, which only adds
				// ToolboxBrowsableAttribute.No.
				AddCallback(item, HideInteral);
			}
		}
		#endregion

		private void AddViewerAttributes()
		{
			AddCallback(typeof(GrapeCity.QuaveRen.Viewer.Wpf.Viewer), ViewerControlCallback);
		}

		private static string GetMemberName<T>(Expression<Func<T, object>> expression)
		{
			var body = expression.Body;
			// When a value-type member is returned as object, the lambda body is a conversion
			// (UnaryExpression) wrapping the member access, so the operand is unwrapped. A
			// reference-type member gives a MemberExpression directly. Any other body shape throws
			// an InvalidCastException.
			var exp = (body as MemberExpression) ?? (MemberExpression)((UnaryExpression)body).Operand;
			return exp.Member.Name;
		}

		private static void HideInteral(AttributeCallbackBuilder builder)
		{
			builder.AddCustomAttributes(new Attribute[] { ToolboxBrowsableAttribute.No });
		}

		private static void ViewerControlCallback(AttributeCallbackBuilder builder)
		{
			builder.AddCustomAttributes(new Attribute[] { ToolboxBrowsableAttribute.Yes });

			// The property name comes from a lambda rather than a string literal, so renaming
			// PageOffset breaks compilation instead of silently hiding nothing.
			builder.AddCustomAttributes(GetMemberName<GrapeCity.QuaveRen.Viewer.Wpf.Viewer>(x => x.PageOffset), BrowsableAttribute.No);
		}
	}
}
