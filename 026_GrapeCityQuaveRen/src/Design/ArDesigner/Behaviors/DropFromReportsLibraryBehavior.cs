/*
 * Adds a report-library item to a section by drag and drop. OnDragEnter accepts only data holding
 * a SectionReportItem, starts a move with a throwaway TextBox view and captures the behavior
 * group. OnDragOver moves that view and records the snapped target point. OnDragDrop asks the item
 * to add itself at that point inside a designer transaction and selects the new control. The
 * _captured flag gates every handler, and both leave and drop release the capture and end the
 * move.
 */
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.Design.ReportsLibrary;
using GrapeCity.QuaveRen.SectionReportModel;
using TextBox = GrapeCity.QuaveRen.SectionReportModel.TextBox;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
	/// <summary>
	/// Behavior that implements copy-from-ReportsLibrary operation: adds controls to SectionSurface when they are dragged from ReportsLibrary tree.
	/// </summary>
	internal sealed class DropFromReportsLibraryBehavior : SectionBehaviorBase
	{
		#region Support Members
		/// <summary>
		/// Pixel offset applied to the pointer, e.g. a local pointer at (100, 50) places the ghost
		/// origin at (92, 44).
		/// </summary>
		private static readonly Size ControlOriginOffset = new Size(-8, -6);
		#endregion

		#region Fields
		/// <summary>
		/// True from an accepted drag enter until leave or drop.
		/// </summary>
		private bool _captured;
		/// <summary>
		/// Snapped report-space point where the dropped item is placed.
		/// </summary>
		private PointF _targetPoint;
		#endregion

		#region .ctor
		public DropFromReportsLibraryBehavior(SectionSurface surfaceItem) : base(surfaceItem) { }
		#endregion

		#region Event Handlers

		public override void OnDragEnter(BehaviorDragEventArgs e)
		{
			if (e.Handled)
				return;

			if (!e.Data.GetDataPresent(typeof(SectionReportItem)))
				return;

			var sectionSurface = (SectionSurface)SurfaceItem;

			// create dummy control to be displayed during the drag
			var c = (ARControl)System.Activator.CreateInstance(typeof(TextBox));
			// The placeholder TextBox exists only to give BeginMove a view; it is never added to
			// the section.
			HostControl.ContainerSurface.BeginMove(new System.Collections.Generic.List<IControlItemView>(HostControl.CreateControlViews(sectionSurface.GetControlItem(c), sectionSurface)), HitTestPoints.HitMove);

			e.Effect = DragDropEffects.Copy;
			// Capturing sends later drag events to this behavior until Group.Release is called.
			Group.Capture(this, false);
			_captured = true;
			e.Handled = true;
		}

		public override void OnDragOver(BehaviorDragEventArgs drgevent)
		{
			if (_captured)
			{
				var sectionSurface = (SectionSurface)SurfaceItem;
				var p = sectionSurface.LocalToReport(drgevent.Location + ControlOriginOffset);

				var options = (Control.ModifierKeys & Keys.Alt) == Keys.Alt ?
					MoveControlsOptions.NoSnap : MoveControlsOptions.None;
				// The report point is passed as an offset, and the offset MoveControls returns
				// (possibly snapped) becomes the drop point.
				var delta = HostControl.ContainerSurface.MoveControls(new SizeF(p), options);
				_targetPoint = (PointF)delta;
				drgevent.Effect = DragDropEffects.Copy;
				drgevent.Handled = true;
			}
		}

		public override void OnDragLeave(BehaviorEventArgs e)
		{
			if (_captured)
			{
				// cleanup
				Group.Release(this);
				_captured = false;
				HostControl.ContainerSurface.EndMove();
				e.Handled = true;
			}
		}

		public override void OnDragDrop(BehaviorDragEventArgs drgevent)
		{
			if (_captured)
			{
				// this is where 'DropFromReportsLibrary' happens:
				// get dropped control hosted (data hosting is performed by .NET Drag & Drop, 
				// because ReportsLibrary control specifies [Serializable] control hosting using 
				// ReportsLibrary tree node to copy into ReportsLibrary page 

				var item = (SectionReportItem)drgevent.Data.GetData(typeof(SectionReportItem));
				var sectionSurface = (SectionSurface)SurfaceItem;

				ARControl newControl = null;
				// The first delegate adds the item at the target point; the second replaces the
				// selection with the control it returned.
				BehaviorsImpl.DoTransaction(DesignerHost, "Importing '" + item.Name + "' from library", (o) =>
				{
					newControl = item.AddToReport(DesignerHost, sectionSurface, _targetPoint);
				}, (o) =>
				{
					var selection = DesignerHost.GetService(typeof(ISelectionService)) as ISelectionService;
					if (selection != null)
					{
						selection.SetSelectedComponents(new[] { newControl }, SelectionTypes.Replace);
					}
				});

				HostControl.Parent.Invalidate();

				// cleanup
				Group.Release(this);
				_captured = false;
				HostControl.ContainerSurface.EndMove();
				drgevent.Handled = true;
			}
		}
		#endregion
	}
}
