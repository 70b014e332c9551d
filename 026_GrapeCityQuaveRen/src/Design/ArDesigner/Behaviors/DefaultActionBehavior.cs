/*
 * Handles double-clicks on a report section. On mouse down it records what lies under the pointer,
 * and on double-click it uses that record. Double-clicking a control opens that control in the
 * report designer's edit mode; double-clicking elsewhere in an enabled section runs the section's
 * default action. The behavior claims the event through Handled, so it does nothing if another
 * behavior has already handled the double-click.
 */
using System;
using System.Drawing;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
	internal class DefaultActionBehavior : SectionBehaviorBase
	{
		HitTestInfo _hitTest;

		public DefaultActionBehavior(SectionSurface surface)
			: base(surface)
		{
		}

		public override void OnMouseDown(Glyph glyph, BehaviorMouseEventArgs e)
		{
			var surface = (SectionSurface)SurfaceItem;
			// The hit test is saved here because the double-click arguments carry no position;
			// OnDoubleClick relies on this call having run first.
			_hitTest = surface.GetHitTest(new Point(e.X, e.Y));
		}

		public override void OnDoubleClick(Glyph glyph, BehaviorEventArgs e)
		{
			if (e.Handled)
				return;

			// Claims the event before acting, so behaviors that run later can see that it was
			// handled.
			e.Handled = true;
			var surface = (SectionSurface)SurfaceItem;
			var ctrl = HostControl;
			if (_hitTest.HitPoint != HitTestPoints.HitNull && _hitTest.ControlItem != null)
			{
				var designerHost = this.DesignerHost;
                // Edit mode is opened through the designer of the root component, which is the
                // report; if that designer is not a ReportDesigner, nothing happens.
                var reportDesigner = designerHost.GetDesigner(designerHost.RootComponent) as ReportDesigner.ReportDesigner;
				if (reportDesigner != null)
				{
					reportDesigner.OpenEditMode(_hitTest.ControlItem);
				}
			}
			else
			{
				// Failures of the section's default action are ignored, so a double-click never
				// raises an error out of the behavior.
				try
				{
					if (!surface.IsDisabled)
						ctrl.DoDefaultAction(surface.Section);
				}
				catch (Exception)
				{
				}
			}
		}
	}
}
