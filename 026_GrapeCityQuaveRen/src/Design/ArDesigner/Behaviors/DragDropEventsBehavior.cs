/*
 * Forwards a section surface's drag-and-drop events to the designer service's hooks and copies
 * back the Effect the handler chose. When that service is a Designer, the location is converted to
 * screen coordinates in new event args; otherwise the original args are passed through. With no
 * service, nothing is forwarded and the Effect is left as it was.
 */
namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
	using System;
	using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;

	/// <summary>
	/// This class process Drag and Drop events.
	/// </summary>
	internal sealed class DragDropEventsBehavior : SectionBehaviorBase
	{
		public DragDropEventsBehavior(SectionSurface surfaceItem)
			: base(surfaceItem)
		{
		}

		private IARDesignerService EudService
		{
			get
			{
				var view = HostControl;
				return view != null ? view.EUDService : null;
			}
		}

		public override void OnDragDrop(BehaviorDragEventArgs drgevent)
		{
			var args = ConvertArgs(drgevent);

			// For EUD: fire DragDrop event
			if (EudService != null)
			{
				EudService.OnCallDragDrop(this, args);
			}

			// Copied back because ConvertArgs may have returned a new args object.
			drgevent.Effect = args.Effect;
		}

		public override void OnDragLeave(BehaviorEventArgs e)
		{
			// For EUD: fire DragLeave event
			if (EudService != null)
			{
				EudService.OnCallDragLeave(this, e);
			}
		}

		public override void OnDragEnter(BehaviorDragEventArgs e)
		{
			var args = ConvertArgs(e);

			// For EUD: fire DragEnter event
			if (EudService != null)
			{
				EudService.OnCallDragEnter(this, args);
			}

			e.Effect = args.Effect;
		}

		public override void OnDragOver(BehaviorDragEventArgs drgevent)
		{
			var args = ConvertArgs(drgevent);

			// For EUD: fire DragOver event
			if (EudService != null)
			{
				EudService.OnCallDragOver(this, args);
			}

			drgevent.Effect = args.Effect;
		}

		private System.Windows.Forms.DragEventArgs ConvertArgs(BehaviorDragEventArgs args)
		{
			if (args == null)
			{
				throw new ArgumentNullException("args");
			}

			// For VS Designer: convert coordinates
			if (EudService is Designer)
			{
				// Converts the surface-local point through the host control, then to screen
				// coordinates.
				var position = HostControl.LocalToScreen(SurfaceItem, args.Location);
				position = HostControl.PointToScreen(position);

				return new System.Windows.Forms.DragEventArgs(args.Data, args.KeyState, position.X, position.Y, args.AllowedEffect, args.Effect);
			}

			// Returned as a DragEventArgs unchanged.
			return args;
		}
	}
}
