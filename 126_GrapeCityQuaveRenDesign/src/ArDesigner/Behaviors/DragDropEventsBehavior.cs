/*
 * Passes drag enter, over, drop and leave on a section surface to the host control's EUDService,
 * when there is one, and copies the effect the service sets back onto the original event.
 * ConvertArgs builds the event the service receives: a copy with screen coordinates when the
 * service is a Designer, else the original arguments.
 */
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
	/// <summary>
	/// Represents behavior.
	/// 
	/// Handles drag-drop events.
	/// </summary>
	internal sealed class DragDropEventsBehavior : SectionBehaviorBase
	{
		public DragDropEventsBehavior(SectionSurface surfaceItem)
			: base(surfaceItem)
		{
		}

		/// <summary>
		/// Null when there is no host control or it has no service; every handler then does
		/// nothing.
		/// </summary>
		private IARDesignerService EudService => HostControl?.EUDService;

		public override void OnDragDrop(BehaviorDragEventArgs drgevent)
		{
			// Process Drag&Drop with EUD
			var newEvent = ConvertArgs(drgevent);
			if (EudService != null)
			{
				EudService.OnCallDragDrop(this, newEvent);
				// The service may set the effect on a new copy, so it is copied back to reach the
				// caller.
				drgevent.Effect = newEvent.Effect;
			}
		}
		public override void OnDragLeave(BehaviorEventArgs e)
		{
			if (EudService != null)
				EudService.OnCallDragLeave(this, e);
		}
		public override void OnDragEnter(BehaviorDragEventArgs e)
		{
			// Process DagDrop event with EUD
			var newEvent = ConvertArgs(e);
			if (EudService != null)
			{
				EudService.OnCallDragEnter(this, newEvent);
				e.Effect = newEvent.Effect;
			}
		}
		public override void OnDragOver(BehaviorDragEventArgs drgevent)
		{
			// Process DagDrop event with EUD
			var newEvent = ConvertArgs(drgevent);
			if (EudService != null)
			{
				EudService.OnCallDragOver(this, newEvent);
				drgevent.Effect = newEvent.Effect;
			}
		}
		private DragEventArgs ConvertArgs(BehaviorDragEventArgs args)
		{
			if (args == null)
				throw new ArgumentNullException(nameof(args));

			// For a Designer the surface-local point is mapped to host coordinates, then to screen
			// coordinates, before a new DragEventArgs is built.
			if (EudService is Designer)
			{
				Point p = HostControl.LocalToScreen(SurfaceItem, args.Location);
				p = HostControl.PointToScreen(p);
				return new DragEventArgs(args.Data, args.KeyState, p.X, p.Y, args.AllowedEffect, args.Effect);
			}
			else
			{
				return args;
			}
		}
	}
}
