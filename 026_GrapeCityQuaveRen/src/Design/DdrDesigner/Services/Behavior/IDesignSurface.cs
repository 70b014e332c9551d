/*
 * A contract for moving items on the design surface. BeginMove takes the snap point providers and
 * hit-test points, and EndMove ends the move. MoveControls and MoveByStep return a SizeF delta;
 * MoveByStep also takes the snap line types to restrict.
 */
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Behavior
{
	internal interface IDesignSurface
	{
		void BeginMove(System.Collections.Generic.IList<GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.SnapLines.ISnapPointProvider> controlViews, HitTestPoints hitTestPoints);

		void EndMove();

		void PaintDecoration(System.Drawing.SizeF delta, MoveControlsOptions options);

		System.Drawing.SizeF MoveControls(System.Drawing.SizeF delta, MoveControlsOptions options);

		System.Drawing.SizeF MoveByStep(System.Drawing.SizeF direction, MoveControlsOptions options, GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.SnapLines.SnapLineType restrictedTypes);
	}
}
