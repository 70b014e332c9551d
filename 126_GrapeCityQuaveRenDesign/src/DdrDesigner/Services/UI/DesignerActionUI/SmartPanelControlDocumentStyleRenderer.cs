/*
 * Lays out the SmartPanel in a flush, document-like style and draws its navigation toolbar itself.
 * No title area is reserved, a 24-pixel navigation bar spans the top, and the content panel fills
 * everything below it with no padding. Because the class also implements the toolbar renderer
 * interface, GetToolbarRenderer returns this same instance, so panel layout and toolbar painting
 * share one object and the panel's rendering colours.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI
{
	/// <summary>
	/// Document-style SmartPanel renderer.
	/// </summary>
	internal sealed class SmartPanelControlDocumentStyleRenderer : ISmartPanelControlRenderer, GrapeCity.QuaveRen.Design.Controls.IToolbarExRenderer
	{
		private readonly SmartPanelControl _smartPanel;
		private const int NavigationBarHeight = 24;
		private const int PanelPadding = 0;

		public SmartPanelControlDocumentStyleRenderer( SmartPanelControl smartPanel )
		{
			_smartPanel = smartPanel;
		}

		private SmartPanelControl SmartPanel
		{
			get { return _smartPanel; }
		}

		#region ISmartPanelControlRenderer Members

		public Rectangle TitleBounds
		{
			// Empty bounds together with the empty RenderTitle mean no title is reserved or drawn
			// in this style.
			get { return Rectangle.Empty; }
		}

		public Rectangle NavigationBarBounds
		{
			get
			{
				return new Rectangle( 0, 0,
					SmartPanel.ClientSize.Width, NavigationBarHeight );
			}
		}

		public Rectangle PanelBounds
		{
			get
			{
				Rectangle rect = ( (ISmartPanelControlRenderer)this ).NavigationBarBounds;
				int navigationBarBottom = rect.Bottom;
				// Example with a 300x200 client area: panel bounds are (0, 24, 300, 176).
				return new Rectangle( PanelPadding, navigationBarBottom,
					SmartPanel.ClientSize.Width, SmartPanel.ClientSize.Height - ( navigationBarBottom ) );
			}
		}

		public void RenderTitle( Graphics graphics )
		{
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
			return this;
		}

		public void RenderToolbarBackground( ToolbarExRenderArgs e )
		{
			Rectangle rectangle = e.Bounds;
			Rectangle toolBarBoundDark = new Rectangle( rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height );
			// The whole bounds get the dark gradient first, then a lighter gradient shifted one
			// pixel right and down is laid over it, so a one-pixel dark line remains along the top
			// and left edges.
			using( LinearGradientBrush aBGColor1 = new LinearGradientBrush( toolBarBoundDark,
					e.ControlRendering.Colors.ControlStartDark, e.ControlRendering.Colors.ControlEndDark,
					90f ) )
				e.Graphics.FillRectangle( aBGColor1, toolBarBoundDark );

			Rectangle toolBarBound = new Rectangle( rectangle.X + 1, rectangle.Y + 1, rectangle.Width - 1, rectangle.Height - 1 );

			using( LinearGradientBrush aBGColor = new LinearGradientBrush( toolBarBound,
					e.ControlRendering.Colors.ControlStart, e.ControlRendering.Colors.ControlEnd,
					90f ) )
				e.Graphics.FillRectangle( aBGColor, toolBarBound );

			// Only the top, left and right edges are outlined, leaving the bottom open; width and
			// height are reduced by one so the right line falls inside the bounds.
			using( Pen p = new Pen( e.ControlRendering.Colors.ControlEndDark, 1f ) )
			{
				Rectangle r = new Rectangle(
					e.Bounds.Left, e.Bounds.Top, e.Bounds.Width - 1, e.Bounds.Height - 1 );
				e.Graphics.DrawLine( p, r.Left, r.Top, r.Right, r.Top );
				e.Graphics.DrawLine( p, r.Left, r.Top, r.Left, r.Bottom );
				e.Graphics.DrawLine( p, r.Right, r.Top, r.Right, r.Bottom );
			}
		}

		public void RenderToolbarButton( ToolbarExItemRenderArgs e )
		{
			// Background depends on state: a selected item gets the control brush, or the lighter
			// one when hovered and enabled; an unselected, hovered, enabled item gets a solid
			// content-light fill; any other item gets the standard start-to-end gradient.
			bool isActive = e.Item.Selected;
			//background
			if( isActive )
			{
				using( Brush brush = e.IsMouseOver && e.Item.Enabled
						? e.ControlRendering.Brushes.CreateControlLightBrush( e.Item.Bounds, 90f )
						: e.ControlRendering.Brushes.CreateControlBrush( e.Item.Bounds, 90f ) )
					e.Graphics.FillRectangle( brush, e.Bounds );
			}
			else if( e.IsMouseOver && e.Item.Enabled )
			{
				using( Brush brush = new SolidBrush( e.ControlRendering.Colors.ContentLight ) )
				{
					e.Graphics.FillRectangle( brush, e.Bounds );
				}
			}
			else
				using( LinearGradientBrush aBGColor = new LinearGradientBrush( e.Bounds,
						e.ControlRendering.Colors.ControlStart, e.ControlRendering.Colors.ControlEnd,
						90f ) )
					e.Graphics.FillRectangle( aBGColor, e.Bounds );

			//border
			if( e.Item.Enabled && ( e.IsMouseOver || isActive ) )
			{
				using( Pen p = new Pen( e.ControlRendering.Colors.ControlDark ) )
				{
					// One pixel comes off width and height because DrawRectangle strokes the right
					// and bottom lines at X+Width and Y+Height, which would otherwise land outside
					// the item.
					Rectangle r = e.Item.Bounds;
					r.Width -= 1;
					r.Height -= 1;
					e.Graphics.DrawRectangle( p, r );
				}
			}

			Image img = ((ToolbarButton)e.Item).Image;
			if( img != null )
			{
				// Centres the image; Math.Max pins an image larger than the button to the top-left
				// instead of giving a negative offset. Example: a 16-pixel image in a 24-pixel
				// button is placed 4 pixels in.
				int x = e.Bounds.Left + Math.Max( 0, ( e.Bounds.Width - img.Width ) / 2 );
				int y = e.Bounds.Top + Math.Max( 0, ( e.Bounds.Height - img.Height ) / 2 );
				Rectangle rect = new Rectangle( x, y, img.Width, img.Height );

				if( e.Item.Enabled )
					e.ControlRendering.DrawImage( e.Graphics, img, rect );
				else
					e.ControlRendering.DrawImageDisabled( e.Graphics, img, rect );
			}

			if( e.Focused )
			{
				Rectangle r = e.Bounds;
				// Shrinking by one pixel on each side keeps the focus rectangle inside the item's
				// border.
				r.Inflate( -1, -1 );
				ControlPaint.DrawFocusRectangle( e.Graphics, r );
			}
		}

		public void RenderSeparator( ToolbarExItemRenderArgs e )
		{
		}

		public int ItemSpacing
		{
			get { return 2; }
		}
	}
}
