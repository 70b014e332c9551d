/*
 * A service for the limits on sizing and moving. It exposes the size-move behavior, the
 * constrained delta and whether snapping to a line is active. Resizes and moves each start and end
 * with a capture call that takes the mouse button and location.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.SnapLines;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Behavior.SizeMove
{
	internal interface IDesignSurfaceConstraintsService
	{
		GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.Behavior SizeMoveBehaviour { get; }

		SizeF ConstrainedDelta { get; }

		void BeginResizeCapture(MouseButtons button, Point mouseLocation);

		void EndResizeCapture(MouseButtons button, Point mouseLocation);

		void BeginMoveCapture(MouseButtons button, Point mouseLocation);

		void EndMoveCapture(MouseButtons button, Point mouseLocation);

		bool IsSnappingToLine { get; }
	}
}
