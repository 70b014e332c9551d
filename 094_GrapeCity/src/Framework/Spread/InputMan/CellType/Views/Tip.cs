/*
 * Base for tip windows: a holder whose frame is a popup container that drops mouse capture on any
 * button release. IsShowing reports whether that frame exists and is visible.
 */
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;
using Stem = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Stem;


namespace GrapeCity.Framework.Spread.InputMan.CellType.Views;

internal abstract class Tip : Holder
{
	///<summary>Initializes a new instance of the <see cref="Tip"/> class.</summary>
	///<param name="owner">An <see cref="IElement"/> that indicates the owner tip.</param>
	public Tip(IElement owner)
		: base(owner)
	{ }
	public bool IsShowing
	{
		// Frame is read only when HasFrame is true.
		get { return HasFrame && Frame.Visible; }
	}
	protected override FrameElementContainer OnCreateFrame()
	{
		return new TipFrameElementContainer(Owner);
	}
	internal class TipFrameElementContainer : FrameElementContainer
	{
		public TipFrameElementContainer(IElement owner)
			: base(owner)
		{ }
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			base.WndProc(ref m);
			// WM_LBUTTONUP, WM_RBUTTONUP, WM_MBUTTONUP
			if (m.Msg == 0x0202 || m.Msg == 0x0205 || m.Msg == 0x0208)
			{
				// Capture is released after base processing, so a button release never leaves the
				// tip window holding the mouse.
				if (this.Capture)
				{
					this.Capture = false;
				}
			}
		}
	}
}
