/*
 * Base type: each decoration paints itself and reports the screen area it covers.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer
{
	internal abstract class DecorationItem : IDecorationItem
	{
		public abstract void PaintImpl(Graphics graphics);
		public abstract void UpdateScreenArea(IInvalidAreaContainer path);
	}
}
