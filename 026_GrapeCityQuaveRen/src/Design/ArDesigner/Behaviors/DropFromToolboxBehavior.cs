/*
 * Creates controls from toolbox items dragged onto a section. OnDragEnter asks IToolboxService
 * whether the data is a toolbox item, deserializes it, and, if the section accepts its type,
 * builds a hidden placeholder of that type (a TextBox for non-ARControl types) and starts a move.
 * OnDragOver snaps the target point, redraws the placeholder's decorations and highlights the
 * rulers. OnDragDrop lets the section invoke the toolbox item at the final bounds. Cleanup
 * releases the capture, removes the decoration layer and ends the move.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner.ControlItems;
using GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.SectionReportModel;
using TextBox = GrapeCity.QuaveRen.SectionReportModel.TextBox;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
	/// <summary>
	/// Behavior that implements copy-from-toolbox operation: adds controls to SectionSurface when they are dragged from toolbox into this section.
	/// </summary>
	internal sealed class DropFromToolboxBehavior : SectionBehaviorBase
	{
		#region Support Members
		/// <summary>
		/// Pixel offset that places the ghost origin slightly up and left of the pointer.
		/// </summary>
		private static readonly Size ControlOriginOffset = new Size(-8, -6);
		#endregion

		#region Fields
		private ToolboxItem _toolboxItem;
		private bool _captured;
		private IDecorationLayer _decorationLayer;
		private PointF _targetPoint;
		/// <summary>
		/// Default size of the item in report units; for cross-section items the height is taken
		/// from the placeholder's item bounds.
		/// </summary>
		private SizeF _size;

		/// <summary>
		/// Null when the toolbox type could not be resolved; in that case OnDragOver draws no
		/// placeholder decorations.
		/// </summary>
		private IControlItemView _fakeControlView;
		private IControlItem _fakeControlItem;
		#endregion

		#region .ctor
		public DropFromToolboxBehavior(SectionSurface surface)
			: base(surface)
		{
		}
		#endregion

		#region Event Handlers
		public override void OnDragEnter(BehaviorDragEventArgs e)
		{
			if (e.Handled)
				return;

			var host = DesignerHost;
			var hostControl = HostControl;
			var sectionSurface = (SectionSurface)SurfaceItem;

			var toolboxService = host.GetService(typeof(IToolboxService)) as IToolboxService;
			if (toolboxService == null || !toolboxService.IsToolboxItem(e.Data, host))
				return;

			// The DataObject does contain the data, so allow the copy.
			e.Effect = DragDropEffects.Copy;

			_toolboxItem = toolboxService.DeserializeToolboxItem(e.Data, host);

			var incrementalSite = hostControl as IDecorationLayerSite;
			if (incrementalSite == null)
				throw new InvalidOperationException("Host control must implement IDecorationLayerSite");
			_decorationLayer = incrementalSite.CreateDecorationLayer();

			_size = BehaviorsImpl.GetDefaultControlSize(_toolboxItem);

			if (_toolboxItem != null)
			{
				var toolboxType = BehaviorsImpl.GetToolboxItemType(_toolboxItem, host);
				// When the section rejects the type, the method returns before capturing, so later
				// drag-over and drop events are ignored.
				if (!BehaviorsImpl.AcceptItem(sectionSurface, toolboxType))
					return;

				if (toolboxType != null)
				{
					ARControl newControl;
					if (toolboxType.IsSubclassOf(typeof(ARControl)))
					{
						newControl = (ARControl)Activator.CreateInstance(toolboxType as Type);
					}
					else
					{
						// Types that are not ARControl subclasses are previewed as a TextBox.
						newControl = (ARControl)Activator.CreateInstance(typeof(TextBox));
					}
					newControl.Visible = false;
					newControl.Bounds = new RectangleF(PointF.Empty, _size);
					_fakeControlItem = sectionSurface.GetControlItem(newControl);
					_fakeControlView = sectionSurface.GetControlView(_fakeControlItem);
					var line = newControl as Line;
					if (line != null)
					{
						// A line runs diagonally across the default size, from (0, 0) to (width,
						// height).
						line.X1 = 0;
						line.Y1 = 0;
						line.X2 = _size.Width;
						line.Y2 = _size.Height;
					}
					var csBox = newControl as CrossSectionBox;
					if (csBox != null)
					{
						csBox.Start = PointF.Empty;
						// A cross-section box keeps its end Y value and only gets the default
						// width.
						csBox.End = new PointF(_size.Width, csBox.End.Y);
					}
					if (_fakeControlItem is CrossSectionControlItem)
					{
						_size.Height = _fakeControlItem.Bounds.Height;
					}
					HostControl.ContainerSurface.BeginMove(new List<IControlItemView>(HostControl.CreateControlViews(_fakeControlItem, sectionSurface)), HitTestPoints.HitMove);
				}
			}

			Group.Capture(this, false);
			_captured = true;
			e.Handled = true;
		}

		public override void OnDragOver(BehaviorDragEventArgs drgevent)
		{
			if (_captured)
			{
				drgevent.Effect = DragDropEffects.Copy;

				var sectionSurface = (SectionSurface)SurfaceItem;
				var p = sectionSurface.LocalToReport(drgevent.Location + ControlOriginOffset);

				var options = (Control.ModifierKeys & Keys.Alt) == Keys.Alt ?
					MoveControlsOptions.NoSnap : MoveControlsOptions.None;
				var delta = HostControl.ContainerSurface.MoveControls(new SizeF(p), options);
				_targetPoint = (PointF)delta;

				var bounds = new RectangleF(_targetPoint, _size);
				_decorationLayer.Clear();
				if (_fakeControlView != null)
				{
					foreach (var deco in _fakeControlView.GetDecorations(HitTestPoints.HitMove, delta, DecorationViewOptions.All))
					{
						_decorationLayer.Add(deco);
					}
				}
				HostControl.ContainerSurface.PaintDecoration(delta, options);

				BehaviorsImpl.ShowRulersHighlight(sectionSurface, bounds);

				drgevent.Handled = true;
			}
		}

		/// <summary>
		/// Overridden with an empty body, so base feedback handling is not run during this drag.
		/// </summary>
		public override void OnGiveFeedback(BehaviorGiveFeedbackEventArgs e)
		{
		}

		public override void OnDragLeave(BehaviorEventArgs e)
		{
			if (_captured)
			{
				// cleanup
				Cleanup();
				e.Handled = true;
			}
		}

		public override void OnDragDrop(BehaviorDragEventArgs e)
		{
			if (!_captured)
				return;
			// this is where 'toolbox drag' is concluded

			var hostControl = HostControl;
			var sectionSurface = (SectionSurface)SurfaceItem;
			var host = DesignerHost;

			var layoutActivated = false;

            if (_toolboxItem != null)
            {
                var toolboxType = BehaviorsImpl.GetToolboxItemType(_toolboxItem, host);

				// toolbox type can actually be a dynamic type, so lookup whether we need to reload instead
				// so as to get all properties and methods correctly
				try
				{
					// Re-resolves the type by assembly-qualified name and keeps the original when
					// the lookup returns null; any exception leaves it unchanged.
					toolboxType = toolboxType != null ? Type.GetType(toolboxType.AssemblyQualifiedName) ?? toolboxType : null;
				}
				catch
				{
					// ignored
				}
				
				// Only WinForms controls and ARControl types trigger activating the designer
				// afterward.
				layoutActivated = toolboxType != null && (toolboxType.IsSubclassOf(typeof(Control)) || toolboxType.IsSubclassOf(typeof(ARControl)));

				// The bounds are converted back to local coordinates without rounding and handed
				// to the section, which creates the component.
				var bounds = new RectangleF(_targetPoint, _size);
				(sectionSurface).InvokeToolboxItem(_toolboxItem, SurfaceItem.ReportToLocalNoRound(bounds));
				hostControl.Parent.Invalidate();
			}

			if (layoutActivated)
			{
				// activate layout view when a control is dropped onto layout
				host.Activate();
				hostControl.Focus();
			}

			// cleanup
			Cleanup();
			e.Handled = true;
		}

		private void Cleanup()
		{
			if (_captured)
			{
				Group.Release(this);
				_captured = false;
				HostControl.RemoveDecorationLayer(_decorationLayer);
				BehaviorsImpl.HideRulersHighlight(HostControl);
				HostControl.ContainerSurface.EndMove();
			}
			// Cleared even when nothing was captured, so a rejected drag leaves no stale item.
			_toolboxItem = null;
		}
		#endregion
	}
}
