/*
 * Carries a ruler drag's previous and new selection rectangles plus a band index; the view
 * compares them to detect a drag's first event and which edge moved.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;

namespace GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner
{
	/// <summary>
	/// Event args for ruler selection events
	/// </summary>
	internal sealed class RulerSelectionEventArgs : EventArgs
	{
		public RulerSelectionEventArgs(Rectangle current, Rectangle rcNew,int band)
		{
			this.CurrentSelection = current;
			this.NewSelection = rcNew;
			this.BandIndex = band;
		}

		public Rectangle CurrentSelection { get;}

		public Rectangle NewSelection { get; }

		public int BandIndex { get; }

	}
}
