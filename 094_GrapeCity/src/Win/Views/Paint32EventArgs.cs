/*
 * Event data carrying the GDI graphics wrapper to paint with and the clip rectangle to limit
 * painting to. Both are fixed at construction and exposed read-only.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi;
using Graphics = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics;

namespace GrapeCity.Win.Views
{
	internal class Paint32EventArgs : EventArgs
	{
		Graphics _graphics32;
		readonly Rectangle _clipRect;

		public Paint32EventArgs(Graphics graphics32, Rectangle clipRect)
		{
			_graphics32 = graphics32;
			_clipRect = clipRect;
		}

		public Rectangle ClipRectangle
		{
			get { return _clipRect; }
		}

		public Graphics Graphics32
		{
			get { return _graphics32; }
		}
	}
}
