/*
 * Supplies WPF designer metadata for the viewer controls. The designer reads RegisterMetadata's
 * table, which comes from a new WpfControlsAttributeTableBuilder. That builder's constructor
 * registers callbacks: the Viewer control is shown in the toolbox with its PageOffset member
 * hidden from the property browser, and each listed helper control is hidden from the toolbox.
 */
using System;
using Microsoft.Windows.Design.Metadata;
using WpfDesignMetadata = Microsoft.Windows.Design.Metadata;
using Microsoft.Windows.Design.Interaction;

namespace GrapeCity.QuaveRen.Design
{
	class RegisterMetadata : WpfDesignMetadata.IProvideAttributeTable
	{
		public WpfDesignMetadata.AttributeTable AttributeTable
		{
			get
			{
				var builder = new WpfControlsAttributeTableBuilder();
				// A new builder is made on every read, so each call returns a table built from
				// scratch.
				return builder.CreateTable();
			}
		}
	}

	class WpfControlsAttributeTableBuilder : WpfDesignMetadata.AttributeTableBuilder
	{
		#region Callbacks

		private static AttributeCallback s_notToolBoxable = b => b.AddCustomAttributes(new Microsoft.Windows.Design.ToolboxBrowsableAttribute(false));
		/// <summary>
		/// Used only for the Viewer control, making it the one toolbox entry registered here.
		/// </summary>
		private static AttributeCallback s_toolBoxable = delegate (AttributeCallbackBuilder builder)
		{
			builder.AddCustomAttributes(new Microsoft.Windows.Design.ToolboxBrowsableAttribute(true));
			// The lambda is turned into the string "PageOffset", so renaming the property is
			// checked at compile time.
			builder.AddCustomAttributes(GetMemberName<Viewer.Wpf.Viewer>(x => x.PageOffset),
				new System.ComponentModel.BrowsableAttribute(false));	
		};

		#endregion

		public WpfControlsAttributeTableBuilder()
		{
			AddViewerAttributes();

            // Only types in this array are hidden from the toolbox; a new control left out of it
            // gets no callback here.
            var controls = new Type[] {
            typeof( Viewer.Wpf.ParametersPanel ),
            typeof( Viewer.Wpf.SearchPanel ),
            typeof( Viewer.Wpf.Sidebar ),
            typeof( Viewer.Wpf.SidebarPanel ),
            typeof( Viewer.Wpf.ThumbnailsPanel ),
            typeof( Viewer.Wpf.TocPanel ),
            typeof( Viewer.Wpf.Framework.Toolkit.GifImage ),
            typeof( Viewer.Wpf.View.MultiPage.VirtualViewsControl ),
            typeof( Viewer.Wpf.View.MultiPage.VirtualViewsControlItem ),
            typeof( Viewer.Wpf.View.BooleanParameterEditor ),
            typeof( Viewer.Wpf.View.DateParameterEditor ),
            typeof( Viewer.Wpf.View.DockSplitter ),
            typeof( Viewer.Wpf.View.DropDownButton ),
            typeof( Viewer.Wpf.View.ErrorPanel ),
            typeof( Viewer.Wpf.View.GridSizeEditor ),
            typeof( Viewer.Wpf.View.ListParameterEditor ),
            typeof( Viewer.Wpf.View.LoadingReportBanner ),
            typeof( Viewer.Wpf.View.MainToolbar ),
            typeof( Viewer.Wpf.View.MultilineParameterEditor ),
            typeof( Viewer.Wpf.View.MultivalueParameterEditor ),
            typeof( Viewer.Wpf.View.ParametersPanel ),
            typeof( Viewer.Wpf.View.ReportViewer ),
            typeof( Viewer.Wpf.View.SearchPanel ),
            typeof( Viewer.Wpf.View.SinglePageViewer ),
            typeof( Viewer.Wpf.View.TextBoxParameterEditor ),
            typeof( Viewer.Wpf.View.ThumbnailPanel ),
            typeof( Viewer.Wpf.View.ThumbnailView ),
            typeof( Viewer.Wpf.View.TocPanel ),
            typeof( Viewer.Wpf.View.ZoomComboBox ),
            typeof( Viewer.Wpf.View.ZoomView ),
            };

			foreach( var control in controls )
				AddCallback( control, s_notToolBoxable );
		}

		private void AddViewerAttributes()
		{
			AddCallback(typeof(Viewer.Wpf.Viewer), s_toolBoxable);
		}

		/// <summary>
		/// Handles two body shapes. A reference-typed property gives a MemberExpression directly. A
		/// value-typed one is boxed to object, which wraps the member access in a conversion
		/// UnaryExpression. Any other shape makes a cast throw.
		/// </summary>
		private static string GetMemberName<T>(System.Linq.Expressions.Expression<Func<T, object>> expression)
		{
			var body = expression.Body;
			var memberExpression = (body as System.Linq.Expressions.MemberExpression) ??
				(System.Linq.Expressions.MemberExpression)((System.Linq.Expressions.UnaryExpression)body).Operand;
			return memberExpression.Member.Name;
		}
	}
}
