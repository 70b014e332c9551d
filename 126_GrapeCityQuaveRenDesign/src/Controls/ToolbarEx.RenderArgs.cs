/*
 * Carries the toolbar, target rectangle and Graphics for toolbar painting; the item subclass adds
 * the item being drawn and derives its hover and focus state.
 */
namespace GrapeCity.QuaveRen.Design.Controls
{
	using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
	using System.Drawing;
	using System.Windows.Forms;

	internal class ToolbarExRenderArgs
	{
		private readonly ToolbarEx _toolbar;
		private readonly Graphics _graphics;
		private readonly Rectangle _bounds;

		public ToolbarExRenderArgs(ToolbarEx toolbar, Rectangle bounds, Graphics graphics)
		{
			_bounds = bounds;
			_toolbar = toolbar;
			_graphics = graphics;
		}

		public Graphics Graphics => _graphics;

		public Rectangle Bounds => _bounds;

		public ToolbarEx Toolbar => _toolbar;

		public ControlRendering ControlRendering => this.Toolbar.ControlRendering;
	}

	internal class ToolbarExItemRenderArgs : ToolbarExRenderArgs
	{
		private readonly ToolbarExItem _item;

		public ToolbarExItemRenderArgs(ToolbarEx toolbar, Rectangle bounds, Graphics graphics, ToolbarExItem item) : base(toolbar, bounds, graphics)
		{
			_item = item;
		}

		public ToolbarExItem Item => _item;

		/// <summary>
		/// Read live on each access: the cursor position is mapped into toolbar client coordinates
		/// and tested against the item bounds.
		/// </summary>
		public bool IsMouseOver => Item.Bounds.Contains(this.Toolbar.PointToClient(Cursor.Position));

		/// <summary>
		/// False whenever the toolbar hides focus cues, even if the item has focus.
		/// </summary>
		public bool Focused => Item.Focused && this.Toolbar.ShowFocusCues;
	}
}
