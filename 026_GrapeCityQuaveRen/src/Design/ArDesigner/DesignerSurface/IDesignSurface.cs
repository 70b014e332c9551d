/*
 * Moves a set of control views on a design surface. BeginMove takes the views and the hit-test
 * points that were grabbed, and EndMove closes the move. PaintDecoration, MoveControls and
 * MoveByStep work with a delta or a direction, and the last two return a SizeF.
 */
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;

namespace GrapeCity.QuaveRen.Design.ArDesigner.DesignerSurface
{
    internal interface IDesignSurface : System.IDisposable
    {
		void BeginMove(IList<IControlItemView> controlViews, HitTestPoints hitTestPoints);

        void EndMove();

        void PaintDecoration(SizeF delta, MoveControlsOptions options);

        SizeF MoveControls(SizeF delta, MoveControlsOptions options);

		SizeF MoveByStep(SizeF direction, MoveControlsOptions options);
	}
}
