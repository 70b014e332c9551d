/*
 * Abstracts the Control members the editor uses: painting, coordinate mapping, focus, layout,
 * colors, handle and Click. Each signature matches a public WinForms Control member, so a Control
 * subclass that declares this interface satisfies it with its inherited members.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal interface IVisualControl
	{
		/// <summary>
		/// As with Control.CreateGraphics, the caller owns the returned Graphics and must dispose
		/// it.
		/// </summary>
		Graphics CreateGraphics();
		void Invalidate();
		void Invalidate(Rectangle rect);
		void Invalidate(Region region);
		void Invalidate(Region region, bool invalidateChildren);
		void Refresh();
		Point PointToClient(Point p);
		Point PointToScreen(Point p);
		bool Focus();
		Form FindForm();
		void BringToFront();

		bool CanFocus { get; }
		DockStyle Dock { get; set; }
		bool Visible { get; set; }
		Point Location { get; set; }
		int Left { get; set; }
		int Top { get; set; }
		int Width { get; set; }
		int Height { get; set; }
		Rectangle Bounds { get; set; }
		Rectangle ClientRectangle { get; }
		Color ForeColor { get; set; }
		Color BackColor { get; set; }
		Image BackgroundImage { get; set; }
		Font Font { get; set; }
		Control Parent { get; set; }
		bool Focused { get; }
		bool Enabled { get; set; }
		/// <summary>
		/// On a WinForms Control, reading Handle creates the window when IsHandleCreated is false.
		/// </summary>
		IntPtr Handle { get; }
		bool IsHandleCreated { get; }
		bool Created { get; }
		ContextMenuStrip ContextMenuStrip { get; set; }

		event EventHandler Click;
	}
}
