/*
 * Lets the user draw a new report control on a section by dragging with the left mouse button
 * while a toolbox item is selected. OnMouseDown reads the selection from the IToolboxService or
 * from the designer service's ToolBoxItem, builds a hidden sample control of that type, starts a
 * move on the container surface and captures the behavior group. OnMouseMove tracks the end point,
 * lets the container snap it and repaints the decorations. OnMouseUp creates the control from the
 * dragged rectangle, and Cleanup then releases the capture, the decoration layer and the move;
 * Escape during capture cancels without creating anything. Cross-section controls are drawn
 * against the complementary section, so Y values are shifted between the two surfaces' tops.
 */
namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
	using System;
	using System.ComponentModel.Design;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Globalization;
	using System.Windows.Forms;
	using GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer;
	using GrapeCity.QuaveRen.Design.ArDesigner.DesignerSurface;
	using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
	using GrapeCity.QuaveRen.Design.ArDesigner.Views;
	using GrapeCity.QuaveRen.SectionReportModel;
	using TextBox = GrapeCity.QuaveRen.SectionReportModel.TextBox;

	/// <summary>
	/// Capture the mouse and create a dragging rectangle.
	/// </summary>
	internal sealed class DragCreateBehavior : SectionBehaviorBase
	{
		/// <summary>
		/// Marks "no point yet"; CreateControl compares _ptEnd with it to detect a press and
		/// release with no mouse move in between.
		/// </summary>
		private static readonly Point PtEmpty = new Point(-1, -1);
		private Point _ptStart;
		private Point _ptEnd;
		private bool _captured;
		private IToolboxService _toolboxService;

		// IToolboxService: store selected ToolboxItem while capturing mouse events
		private ToolboxItem _selectedToolboxItem;

		// IARDesignerService: store selected ToolBoxItem while capturing mouse events
		private object _oldSelectedToolboxItem;

		private IDecorationLayer _decorationLayer;
		/// <summary>
		/// Lines are created from a start and end point, other controls from a rectangle.
		/// </summary>
		private bool _isLine;
		/// <summary>
		/// Set for cross-section controls, whose points are kept relative to _activeSurface rather
		/// than the owning surface.
		/// </summary>
		private bool _isCSC;
		/// <summary>
		/// View of the hidden sample control, used only to produce the drag decorations.
		/// </summary>
		private IControlItemView _fakeControlView;
		/// <summary>
		/// Container surface that snaps and constrains the drag between BeginMove in OnMouseDown
		/// and EndMove in Cleanup.
		/// </summary>
		private IDesignSurface _constraints;
		/// <summary>
		/// Surface the points are relative to: the owning surface, or the complementary section for
		/// cross-section controls.
		/// </summary>
		private SectionSurface _activeSurface;

		public DragCreateBehavior(SectionSurface surfaceItem)
			: base(surfaceItem)
		{
			_ptStart = _ptEnd = PtEmpty;
		}

		public override void OnMouseDown(Glyph glyph, BehaviorMouseEventArgs e)
		{
			if (e.Handled)
			{
				return;
			}

			if (e.Button != MouseButtons.Left)
			{
				return;
			}

			// check whether the client has clicked on an item in a Toolbox
			var service = HostControl.EUDService;
			// A NullableToolboxService counts as no service, so the old-style ToolBoxItem of the
			// designer service is used instead; it may be a type name string or an object (see
			// GetToolItem).
			var toolboxService = DesignerHost.GetService(typeof(IToolboxService)) as IToolboxService;
			if (toolboxService != null && !(toolboxService is NullableToolboxService))
			{
				_selectedToolboxItem = toolboxService.GetSelectedToolboxItem();
			}
			else if (service != null)
			{
				_oldSelectedToolboxItem = service.ToolBoxItem;
			}


			// With nothing selected the event stays unhandled, so other behaviors can process the
			// click.
			if (_selectedToolboxItem == null && _oldSelectedToolboxItem == null)
			{
				return; // reset
			}

			var toolboxItemType = BehaviorsImpl.GetToolboxItemType(_selectedToolboxItem ?? GetToolItem(_oldSelectedToolboxItem), DesignerHost);
			if (toolboxItemType == null)
			{
				return;
			}

			var surface = (SectionSurface)SurfaceItem;
			// A rejected type still marks the event handled, so no other behavior acts on the
			// click, but no drag begins.
			if (!BehaviorsImpl.AcceptItem(surface, toolboxItemType))
			{
				e.Handled = true;
				return;
			}

			// select current Section
			var host = DesignerHost.GetService(typeof(ISelectionService)) as ISelectionService;
			if (host != null)
			{
				host.SetSelectedComponents(new object[] { surface.Section }, SelectionTypes.Replace);
			}

			// store initial position for dragging
			_ptStart = e.Location;

			// determine whether it is a section or a crosssection line item
			// and create control sample for further use
			_isLine = false;
			_isCSC = false;
			ARControl tempControl;
			// Types that are not ARControl fall back to a TextBox sample, which is only used for
			// decorations and the line check.
			if (toolboxItemType.IsSubclassOf(typeof(ARControl)))
			{
				tempControl = (ARControl)Activator.CreateInstance(toolboxItemType);
			}
			else
			{
				tempControl = (ARControl)Activator.CreateInstance(typeof(TextBox));
			}

			_isLine = tempControl is Line || tempControl is CrossSectionLine;

			_activeSurface = surface;
			if (tempControl is CrossSectionControl)
			{
				_activeSurface = surface.GetComplementarySection();
				// Moves the start point into the complementary section's coordinates. Example:
				// owning surface top 200, complementary top 50, so Y grows by 150.
				_ptStart.Y -= _activeSurface.Bounds.Top - surface.Bounds.Top;
				_isCSC = true;
			}

			_constraints = HostControl.ContainerSurface;

			var controlItem = _activeSurface.GetControlItem(tempControl);
			_fakeControlView = _activeSurface.GetControlView(controlItem);
			tempControl.Visible = false;
			tempControl.Bounds = RectangleF.Empty;
			// Lines drag their end point; other controls resize from the right and bottom edges,
			// so the start corner stays fixed.
			_constraints.BeginMove(new[] { _activeSurface.GetControlView(controlItem) },
								   _isLine ? HitTestPoints.HitPointEnd : HitTestPoints.HitRight | HitTestPoints.HitBottom);

			// From here all mouse and key events go to this behavior until Cleanup calls Release.
			Group.Capture(this, true);
			_captured = true;
			e.Handled = true;
			_decorationLayer = HostControl.CreateDecorationLayer();
		}

		public override void OnMouseMove(Glyph glyph, BehaviorMouseEventArgs e)
		{
			var surfaceView = HostControl;
			if (_captured)
			{
				_ptEnd = e.Location;
				var surface = (SectionSurface)SurfaceItem;
				// Same shift as in OnMouseDown, keeping _ptEnd in _activeSurface coordinates.
				_ptEnd.Y -= _activeSurface.Bounds.Top - surface.Bounds.Top;

				// For a page break the start Y follows the end Y, so the drag collapses to a
				// horizontal span at the pointer's height.
				if (_fakeControlView is PageBreakView)
				{
					_ptStart.Y = _ptEnd.Y;
				}

				// The end point in report coordinates is passed to the container as an offset; if
				// it snaps or constrains it, the adjusted value replaces _ptEnd. Holding Alt turns
				// snapping off.
				var hostOffsetSize = new SizeF(SurfaceItem.LocalToReport(_ptEnd));
				var options = (Control.ModifierKeys & Keys.Alt) == Keys.Alt ? MoveControlsOptions.NoSnap : MoveControlsOptions.None;
				var newHostOffsetSize = _constraints.MoveControls(hostOffsetSize, options);
				if (!hostOffsetSize.Equals(newHostOffsetSize))
				{
					_ptEnd = (Point)SurfaceItem.ReportToLocal(newHostOffsetSize);
				}

				if (_isCSC)
				{
					// A cross-section control started on a footer is drawn in the header. The end
					// Y is pinned to the header's bottom and moves up only when the pointer is
					// above that bottom. Example: header height 100, diff -30, end Y 70.
					if (surface.Section is PageFooter || surface.Section is ReportFooter || surface.Section is GroupFooter)
					{
						_ptEnd.Y = _activeSurface.Bounds.Height;
						var diff = e.Location.Y + surface.Bounds.Top - _activeSurface.Bounds.Top - _activeSurface.Bounds.Height;
						if (diff < 0)
						{
							_ptEnd.Y += diff;
						}
					}
				}

				PaintDecorations();
				_constraints.PaintDecoration(newHostOffsetSize, options);
				surfaceView.Cursor = Cursors.Cross;
				e.Handled = true;
			}
			else
			{
				// Without capture this only sets the cursor; the toolbox service is looked up once
				// and cached in _toolboxService.
				if (e.Handled)
				{
					return;
				}

				var host = DesignerHost;
				if (_toolboxService == null)
				{
					_toolboxService = host.GetService(typeof(IToolboxService)) as IToolboxService;
				}

				var toolItemSelected = false;
				if (_toolboxService != null)
				{
					toolItemSelected = (_toolboxService.GetSelectedToolboxItem(host) != null);
				}
				else if ((surfaceView.EUDService != null) && (surfaceView.EUDService.ToolBoxItem != null))
				{
					toolItemSelected = true;
				}

				// Set the Hand pointer for the ToolboxService.
				if (_toolboxService != null && _toolboxService.SetCursor())
				{
					e.Handled = true;
				}
				else if (toolItemSelected)
				{
					surfaceView.Cursor = Cursors.Cross;
					e.Handled = true;
				}
				else
				{
					surfaceView.Cursor = Cursors.Default;
				}
			}
		}

		public override void OnMouseUp(Glyph glyph, BehaviorMouseEventArgs e)
		{
			if (!_captured)
			{
				return;
			}

			// Must run before Cleanup, which resets both points to PtEmpty.
			CreateControl();

			Cleanup();
			e.Handled = true;
		}

		public override void OnKeyDown(KeyEventArgs e)
		{
			if (!_captured)
			{
				return;
			}

			// Escape cancels the drag; every other key is swallowed while capturing.
			if (e.KeyCode == Keys.Escape)
			{
				Cleanup();
			}

			e.Handled = true;
		}

		public override void OnKeyUp(KeyEventArgs e)
		{
			if (_captured)
			{
				e.Handled = true;
			}
		}

		private void PaintDecorations()
		{
			// Cleared on every move so only the current outline remains.
			_decorationLayer.Clear();
			var start = SurfaceItem.LocalToReport(_ptStart);
			var end = SurfaceItem.LocalToReport(_ptEnd);
			if (_fakeControlView != null)
			{
				foreach (var item in _fakeControlView.GetDecorations(start, end))
				{
					_decorationLayer.Add(item);
				}
			}

			var rect = BehaviorsImpl.GetBoundingRectangle(start, end);
			BehaviorsImpl.ShowRulersHighlight(_activeSurface, rect);
		}

		private void Cleanup()
		{
			// Removes the decoration layer and ruler highlight, ends the container move, releases
			// the capture and resets the points.
			HostControl.RemoveDecorationLayer(_decorationLayer);
			_decorationLayer = null;

			BehaviorsImpl.HideRulersHighlight(HostControl);
			_constraints.EndMove();
			_constraints = null;
			Group.Release(this); // end capturing
			_captured = false;
			_ptEnd = _ptStart = PtEmpty;
		}

		/// <summary>
		/// Create a control of the selected type and resize it with dragging rectangle.
		/// </summary>
		private void CreateControl()
		{
			// A press and release with no move leaves _ptEnd at PtEmpty, so no control is created.
			if (_ptEnd == PtEmpty)
			{
				return; // no mouse moves
			}

			var surfaceView = HostControl;
			var sectionSurface = (SectionSurface)SurfaceItem;
			Action<ToolboxItem> create = item =>
			{
				// Undoes the shift from OnMouseDown, bringing both points back to the owning
				// surface's coordinates. Example: 50 - 200 = -150 cancels the earlier +150.
				var correction = _activeSurface.Bounds.Top - sectionSurface.Bounds.Top;
				_ptStart.Y += correction;
				_ptEnd.Y += correction;
				var res = BehaviorsImpl.GetBoundingRectangle(_ptStart, _ptEnd);
				var reportBounds = SurfaceItem.LocalToReport(res);

				// If the dragged rectangle is below the minimum in either dimension, non-line
				// controls take the item's default size at the dragged position; cross-section
				// controls keep the dragged height and take only the default width.
				if (reportBounds.Width < Defaults.MinimalControlSize.Width ||
							reportBounds.Height < Defaults.MinimalControlSize.Height)
				{
					if (!_isLine)
					{
						reportBounds.Size = BehaviorsImpl.GetDefaultControlSize(item);
						var localSize = SurfaceItem.ReportToLocal(reportBounds.Size);
						if (_isCSC)
						{
							res.Width = localSize.Width;
						}
						else
						{
							res.Size = localSize;
						}
					}
				}

				if (_isLine)
				{
					// A cross-section line drawn from a footer always gets end X equal to start X.
					// When the end lies at or below the header's bottom (header-local end Y at
					// least the header height), end Y is also set to start Y.
					if (_isCSC && correction < 0)
					{
						if (Math.Abs(correction) - _activeSurface.Bounds.Height + _ptEnd.Y >= 0)
						{
							_ptEnd.Y = _ptStart.Y;
						}

						_ptEnd.X = _ptStart.X;
					}

					sectionSurface.InvokeToolboxItem(item, _ptStart, _ptEnd);
				}
				else
				{
					sectionSurface.InvokeToolboxItem(item, res);
				}
			};

			// Create control based on custom toolbox item .
			if (_selectedToolboxItem != null)
			{
				// The stored selection is cleared only after the control has been created.
				create.Invoke(_selectedToolboxItem);

				// reset client's selection
				_selectedToolboxItem = null;
			}
			else if (_oldSelectedToolboxItem != null)
			{
				// old style API
				create.Invoke(GetToolItem(_oldSelectedToolboxItem));

				// reset client's selection
				_oldSelectedToolboxItem = null;
				// Also clears the designer service's item, so the next click does not create
				// another control.
				surfaceView.EUDService.ToolBoxItem = null;
			}

			// Upon completion of toolbox creation the designer is activated
			DesignerHost.Activate();
		}

		/// <summary>
		/// A string is resolved as a type name in the SectionReportModel namespace, lowercased with
		/// the invariant culture, through SerializationManager; any other object supplies its own
		/// runtime type.
		/// </summary>
		internal static ToolboxItem GetToolItem(object oldSelectedToolboxItem)
		{
			Type itemType;
			if (oldSelectedToolboxItem is string typeName)
			{
				itemType = SerializationManager.GetTypeFromString("GrapeCity.QuaveRen.SectionReportModel." + typeName.ToLower(CultureInfo.InvariantCulture));
			}
			else
			{
				itemType = oldSelectedToolboxItem.GetType();
			}

			return new ToolboxItem(itemType);
		}
	}
}
