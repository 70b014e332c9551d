/*
 * Event argument classes carrying drawing parameters or a tag string, each with a public Handled
 * flag that handlers can set.
 */
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	
	internal class DrawEventArgs : EventArgs
	{
		public ItemPainter Painter;
		public VelneNo.Editor.DrawStage DrawStage;
		public VelneNo.Editor.DrawState DrawState;
		public Rectangle Rect;
		public PaintInfo DrawInfo;
		public bool Handled;
	}
	
	internal class TagTextEventArgs : EventArgs
	{
		/// <summary>
		/// Only Tag is set here, so Text stays null until a handler assigns it.
		/// </summary>
		public TagTextEventArgs(string tag)
		{
			this.Tag = tag;
		}

		public string Tag;
		public string Text;

		public bool Handled;
	}
}
