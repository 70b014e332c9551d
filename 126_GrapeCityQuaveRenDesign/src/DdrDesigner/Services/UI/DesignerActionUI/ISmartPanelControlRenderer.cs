/*
 * Supplies the smart panel's title, navigation bar and panel rectangles. It also paints the title,
 * control background and panel background, and provides the toolbar renderer the panel uses.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Design.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI
{
	internal interface ISmartPanelControlRenderer
	{
		Rectangle TitleBounds { get; }
		Rectangle NavigationBarBounds { get; }
		Rectangle PanelBounds { get; }

		void RenderTitle(Graphics g);
		void RenderControlBackground(Graphics g, Rectangle bounds);
		void RenderPanelBackground(System.Windows.Forms.PaintEventArgs e);
		IToolbarExRenderer GetToolbarRenderer();
	}
}
