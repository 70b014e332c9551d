/*
 * Computes the default SmartPanel layout from the control's client size: a full-width navigation
 * bar across the top and a content panel inset by padding beneath it. Backgrounds are filled with
 * the panel's control-background brush, the title is shown on the parent container's text instead
 * of being drawn, and toolbar drawing goes to a separate default toolbar renderer.
 */
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI
{
	/// <summary>
	/// Default SmartPanel renderer.
	/// </summary>
	internal sealed class SmartPanelControlDefaultRenderer: ISmartPanelControlRenderer
	{
		private readonly SmartPanelControl _smartPanel;
		private readonly System.IServiceProvider _serviceProvider;
		/// <summary>
		/// Zero height, so TitleBounds is an empty full-width strip at the top that reserves no
		/// space.
		/// </summary>
		private const int TitleBarHeight = 0;
		private const int NavigationBarHeight = 24;
		private const int NavigationBarBorderSize = 2;
		public const int PanelPadding = 8;

		public SmartPanelControlDefaultRenderer( SmartPanelControl smartPanel, System.IServiceProvider serviceProvider )
		{
			_smartPanel = smartPanel;
			_serviceProvider = serviceProvider;
		}

		private SmartPanelControl SmartPanel
		{
			get { return _smartPanel; }
		}

		#region ISmartPanelControlRenderer Members

		public Rectangle TitleBounds
		{
			get { return new Rectangle( 0, 0, SmartPanel.ClientSize.Width, TitleBarHeight ); }
		}

		public Rectangle NavigationBarBounds
		{
			get
			{
				return new Rectangle( 0, 0, SmartPanel.ClientSize.Width, NavigationBarHeight + NavigationBarBorderSize );
			}
		}

		public Rectangle PanelBounds
		{
			get
			{
				// Example with a 300x200 client area: the navigation bar ends at 26, the panel
				// starts at 34 and gets bounds (8, 34, 284, 158), leaving 8 pixels of padding on
				// every side.
				Rectangle rect = ( (ISmartPanelControlRenderer)this ).NavigationBarBounds;
				int navigationBarBottom = rect.Bottom + PanelPadding;
				return new Rectangle( PanelPadding, navigationBarBottom, SmartPanel.ClientSize.Width - PanelPadding * 2, SmartPanel.ClientSize.Height - ( navigationBarBottom + PanelPadding ) );
			}
		}

		public void RenderTitle( Graphics graphics )
		{
			if( SmartPanel.Parent != null ) //in document viewer there is not Parent container
			{
				// The graphics argument is not used here; a null SelectedStep sets the parent's
				// text to null.
				SmartPanel.Parent.Text = SmartPanel.SelectedStep?.Title;
			}
		}

		public void RenderControlBackground( Graphics g, Rectangle bounds )
		{
			g.FillRectangle( SmartPanel.ControlRendering.Brushes.ControlBackground, bounds );
		}

		public void RenderPanelBackground( PaintEventArgs e )
		{
			e.Graphics.FillRectangle( SmartPanel.ControlRendering.Brushes.ControlBackground, e.ClipRectangle );
		}
		#endregion

		public GrapeCity.QuaveRen.Design.Controls.IToolbarExRenderer GetToolbarRenderer()
		{
			// A new toolbar renderer is created on each call, built with the service provider kept
			// from construction.
			return new GrapeCity.QuaveRen.Design.Controls.ToolbarExDefaultRenderer( _serviceProvider );
		}
	}
}
