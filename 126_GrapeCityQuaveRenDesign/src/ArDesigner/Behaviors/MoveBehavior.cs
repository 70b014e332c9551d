/*
 * Lets the user select controls on a report designer's section surface and drag them to move or
 * copy them, within one section or into another. OnMouseDown records the control under the pointer
 * and a drag-delay box. OnMouseMove captures input, and once the pointer leaves that box
 * StartDragging builds the dragged list and a decoration layer. While dragging,
 * UpdateTargetSurface picks the drop section and DrawFeedback paints the preview. OnMouseUp runs
 * DropControls inside a designer transaction, and Cleanup then resets all drag state; Escape calls
 * Cleanup with no drop. Holding Ctrl copies instead of moving, and holding Alt turns off snapping.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner.ControlItems;
using GrapeCity.QuaveRen.Design.ArDesigner.DesignerSurface;
using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer;
using Section = GrapeCity.QuaveRen.SectionReportModel.Section;
using SectionType = GrapeCity.QuaveRen.Document.Section.SectionType;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
	internal sealed class MoveBehavior : SectionBehaviorBase
	{
		/// <summary>
		/// The implicit values are None = 0, Copy = 1 and NoSnap = 2, so the two real options are
		/// separate bits and can be combined.
		/// </summary>
		[Flags]
		private enum DropControlsOption
		{
			None,
			Copy,
			NoSnap
		}

		/// <summary>
		/// Tells PerformSelect how to treat the selection state of a clicked control; the switch
		/// there shows how each value maps to a SelectionTypes value.
		/// </summary>
		private enum PerformSelectOptions
		{
			Replace,
			Inverse,
			Force
		}

		private const int KeyStateCtrl = 0x08;
		private const int KeyStateAlt = 0x20;

		private Point _mouseDownPoint;
		/// <summary>
		/// Empty means no drag is pending, and StartDragging never starts a drag while it is Empty;
		/// Cleanup returns it to Empty.
		/// </summary>
		private Rectangle _dragBoxFromMouseDown = Rectangle.Empty;
		/// <summary>
		/// True once Group.Capture has routed the mouse to this behavior; OnMouseUp ignores the
		/// release unless this is set.
		/// </summary>
		private bool _captured;
		private IControlItem _activeControl;
		private IDecorationLayer _decorationLayer;
		private bool _dragging;
		private IList<IControlItem> _draggedControls;
		private ISectionItem _sourceSection;
		private SectionSurface _targetSurface;
		/// <summary>
		/// When the selection spans several sections, each control stays in its own section and the
		/// pointer only moves it within that section.
		/// </summary>
		private bool _multiSectionSelection;
		/// <summary>
		/// Holds the container surface between BeginMove and EndMove; UpdateTargetSurface and
		/// Cleanup keep those calls paired.
		/// </summary>
		private IDesignSurface _surfaceConstraints;
		/// <summary>
		/// Built by DropControls and run by the transaction once the drop is done, so that
		/// selecting any copies happens after the model changes.
		/// </summary>
		private Action _selectAction;

		public MoveBehavior(SectionSurface surfaceItem) : base(surfaceItem)
		{
		}

		public override void OnMouseDown(Glyph glyph, BehaviorMouseEventArgs e)
		{
			if (e.Handled)
				return;

			var sectionSurface = (SectionSurface)SurfaceItem;
			var hit = sectionSurface.GetHitTest(new Point(e.X, e.Y));
			// Only a left-button press on a control's move area starts a possible drag; any other
			// press drops the pending control.
			if (hit.HitPoint == HitTestPoints.HitMove && e.Button == MouseButtons.Left)
			{
				sectionSurface.DesignSurfaceView.Capture = false;
				var keepSelection = (Control.ModifierKeys & (Keys.Control | Keys.Shift)) != 0;
				var control = hit.ControlItem;
				// With controls locked, the click only changes the selection and no drag state is
				// recorded.
				if (LockedControls)
				{
					PerformSelect(control, keepSelection ? PerformSelectOptions.Inverse : PerformSelectOptions.Replace);
					e.Handled = true;
					return;
				}

				// With Ctrl or Shift held, the selection is left alone for now; OnMouseUp applies
				// the change if the click turns out not to be a drag.
				if (!keepSelection)
					PerformSelect(control, PerformSelectOptions.Replace);

				// Computed after the selection may have been replaced, so it reflects the set that
				// will be dragged.
				_multiSectionSelection = HostControl.SelectionService.SelectedItems.OfType<IControlItem>().Any(item => control.Section != item.Section);
				_activeControl = control; // do not invert selection yet

				_mouseDownPoint = e.Location;
				_sourceSection = SurfaceItem as SectionSurface;
				// The pointer must leave this small box around the press point before a move
				// counts as a drag, so a jittery click does not move controls.
				_dragBoxFromMouseDown = BehaviorsImpl.GetDragDelayRect(e.Location);
				e.Handled = true;
			}
			else if (_activeControl != null)
			{
				_activeControl = null; // do not invert selection this was just a potential move
			}
		}

		public override void OnMouseMove(Glyph glyph, BehaviorMouseEventArgs e)
		{
			if (e.Handled || LockedControls)
				return;

			if (_captured)
			{
				// while dragging
				e.Handled = true;

				// StartDragging returns false while the pointer is still inside the drag-delay
				// box, so no feedback is drawn yet.
				if (!_dragging)
					if (!StartDragging(e.Location))
						return;

				// The modifier keys are read again on every move, so pressing or releasing Ctrl or
				// Alt mid-drag switches between copy and move, and turns snapping off or on.
				var options = DropControlsOption.None;
				if ((Control.ModifierKeys & Keys.Control) != 0)
					options |= DropControlsOption.Copy;
				if ((Control.ModifierKeys & Keys.Alt) != 0)
					options |= DropControlsOption.NoSnap;
				var screenPoint = HostControl.LocalToScreen(SurfaceItem, e.Location);
				UpdateTargetSurface(screenPoint);
				if (TargetAcceptsDraggedItems())
				{
					DrawFeedback(screenPoint, options);
				}
				else
				{
					ClearFeedback();
				}
				UpdateCursor(options);
			}
			else
			{
				// Input is captured on the first left-button move after a press on a control, so
				// later moves arrive here even outside this section.
				if (e.Button == MouseButtons.Left && _activeControl != null)
				{
					Group.Capture(this, true);
					_captured = true;
				}
				var surface = (SectionSurface)SurfaceItem;
				var hit = surface.GetHitTest(new Point(e.X, e.Y));
				// Only the move area of a control changes the cursor, which shows the user that
				// the control can be dragged.
				switch (hit.HitPoint)
				{
					case HitTestPoints.HitMove:
						if (hit.ControlItemView != null)
						{
							HostControl.Cursor = hit.ControlItemView.GetCursor(hit.HitPoint);
							e.Handled = true;
						}
						break;
				}
			}
		}

		public override void OnMouseUp(Glyph glyph, BehaviorMouseEventArgs e)
		{
			if (!_captured)
				return;

			// A drop is performed only if a drag started; a plain click falls through to the
			// selection branch.
			if (_dragging)
			{
				// Perform moving/copying
				ClearFeedback();

				var options = DropControlsOption.None;
				if ((Control.ModifierKeys & Keys.Control) != 0)
					options |= DropControlsOption.Copy;
				if ((Control.ModifierKeys & Keys.Alt) != 0)
					options |= DropControlsOption.NoSnap;

				var targetSurface = HostControl;
				var surfaceItem = SurfaceItem;
				var screenPoint = targetSurface.LocalToScreen(surfaceItem, e.Location);
				UpdateTargetSurface(screenPoint);

				if (TargetAcceptsDraggedItems())
				{
					// Repainted both before and after the drop so that the old and the new
					// positions of the controls are redrawn.
					HostControl.Invalidate(_draggedControls);

					var localPoint = targetSurface.ScreenToLocal(screenPoint, _targetSurface);
					var descriptionKey = (options & DropControlsOption.Copy) != 0 ?
						CommonResources.PastingControls : CommonResources.MovingControls;
					// The whole drop runs as one designer transaction named for a copy or a move,
					// and the stored select action runs after it.
					BehaviorsImpl.DoWrappedTransaction(DesignerHost, descriptionKey, a => DropControls(localPoint, options),
						a => _selectAction());

					HostControl.Invalidate(_draggedControls);
					HostControl.Invalidate(_targetSurface);
				}
			}
			else if ((Control.ModifierKeys & (Keys.Control | Keys.Shift)) != 0)
			{
				// Revert selection when clicking without dragging
				PerformSelect(_activeControl, PerformSelectOptions.Inverse);
			}

			// Runs on every captured mouse-up, whether or not anything was dropped, so the next
			// press starts from a clean state.
			Cleanup();

			// Control the event
			e.Handled = true;
		}

		public override void OnKeyDown(KeyEventArgs e)
		{
			if (e.Handled)
				return;

			// While a drag is active, all key presses are consumed here. Ctrl switches the cursor
			// to the copy cursor, and Escape abandons the drag through Cleanup; because that
			// clears _captured, the later mouse-up returns at once and nothing is dropped.
			if (_dragging)
			{
				switch (e.KeyCode)
				{
					case Keys.ControlKey:
						UpdateCursor(DropControlsOption.Copy);
						break;

					case Keys.Escape:
						Cleanup();
						break;
				}

				e.Handled = true;
			}
			else
			{
				// When not dragging, Escape moves the selection up from the primary control to its
				// section.
				switch (e.KeyCode)
				{
					case Keys.Escape:
						ParentSelection();
						e.Handled = true;
						break;
				}
			}
		}

		public override void OnKeyUp(KeyEventArgs e)
		{
			// Releasing Ctrl during a drag turns the cursor back to the move cursor.
			if (!_dragging)
				return;

			switch (e.KeyCode)
			{
				case Keys.ControlKey:
					UpdateCursor(DropControlsOption.None);
					break;
			}
			e.Handled = true;
		}

		private bool StartDragging(Point location)
		{
			if (!_dragging)
			{
				// A drag begins only if a press was recorded and the pointer is now outside the
				// drag-delay box.
				if (_dragBoxFromMouseDown != Rectangle.Empty && !_dragBoxFromMouseDown.Contains(location))
					_dragging = true;
				else
				{
					_dragging = false;
					return false;
				}

				// With Ctrl or Shift held, the pressed control was not selected at mouse-down, so
				// it is selected now to make sure it belongs to the dragged set.
				if ((Control.ModifierKeys & (Keys.Control | Keys.Shift)) != 0) // Force-select it
					PerformSelect(_activeControl, PerformSelectOptions.Force);

				_decorationLayer = ((IDecorationLayerSite)HostControl).CreateDecorationLayer();
				// The dragged set is fixed once, when the drag starts, and is kept read-only for
				// the rest of the drag.
				_draggedControls = new List<IControlItem>(BehaviorsImpl.PrepareSelectionList(DesignerHost, HostControl.SelectionService, _activeControl, true)).AsReadOnly();
			}

			var screenPoint = HostControl.LocalToScreen(SurfaceItem, location);
			UpdateTargetSurface(screenPoint);
			return true;
		}

		/// <summary>
		/// Works out which section will receive the drop at this screen point, and rebuilds the
		/// move state whenever that section changes.
		/// </summary>
		private void UpdateTargetSurface(Point screenPoint)
		{
			SurfaceItemBase targetSection;
			// With a multi-section selection the target never changes: it stays the surface of the
			// section where the press happened.
			if (_multiSectionSelection)
			{
				targetSection = HostControl.GetSectionSurface(_sourceSection);
			}
			else
			{
				targetSection = HostControl.HitTest(screenPoint).Surface as SurfaceItemBase;
				if (targetSection == null)
				{
					// The inflated rectangles reach 100000 units past each side of a section but
					// keep its height. For example, a point at X = -500 whose Y lies inside a
					// section's vertical span still maps to that section.
					var designerPoint = HostControl.ScreenToDesigner(screenPoint);
					// Extend all section rectangles left/right, so a point outside of
					// the designer will be mapped back into the drop target
					targetSection = HostControl.Items.OfType<SurfaceItemBase>()
						.Select(sectionItem => new { sectionItem, sectionBoundsExtended = Rectangle.Inflate(sectionItem.Bounds, 100000, 0) })
						.Where(a => a.sectionBoundsExtended.Contains(designerPoint))
						.Select(a => a.sectionItem)
						.FirstOrDefault();
					// Above every section the first one is used, and otherwise the last one; this
					// assumes the report has at least one section.
					if (targetSection == null)
					{
						// Acquire first/last section when mouse moved beyond upper/lower bound
						var sections = ((IActiveReportItem)HostControl).Sections;
						var firstSection = HostControl.GetSectionSurface(sections[0]);
						var lastSection = HostControl.GetSectionSurface(sections[sections.Count - 1]);
						targetSection = designerPoint.Y < firstSection.Bounds.Y ? firstSection : lastSection;
					}
				}
			}

			// The target is cleared first, so if locating the new surface throws,
			// TargetAcceptsDraggedItems sees no target and refuses the drop.
			if (!ReferenceEquals(targetSection, _targetSurface))
			{
				// Release current surface if target surface is to be changed
				_targetSurface = null;

				var newSectionSurface = HostControl.GetSectionSurface(targetSection.Section);
				if (newSectionSurface == null)
					throw new InvalidOperationException("Failed to locate section surface");

				// Ends the move on the previous surface before a new one begins, so BeginMove and
				// EndMove always come in pairs.
				if (_surfaceConstraints != null)
					_surfaceConstraints.EndMove();

				_targetSurface = newSectionSurface;
				var ensureWrappersCreated = new List<IControlItemView>();
				foreach (var item in _draggedControls)
				{
					// Over the source section the existing control views are reused; over any
					// other section, views of the dragged controls are created on that surface so
					// they can be previewed and moved there.
					ensureWrappersCreated.AddRange(ReferenceEquals(_targetSurface, _sourceSection) ?
						HostControl.GetControlViews(item) : HostControl.CreateControlViews(item, _targetSurface));
				}

				_surfaceConstraints = HostControl.ContainerSurface;
				_surfaceConstraints.BeginMove(ensureWrappersCreated, HitTestPoints.HitMove);
			}
		}

		/// <summary>
		/// Refuses a missing or disabled target. It always accepts its own section, or any section
		/// when the selection spans several. Otherwise every dragged control's report item type
		/// must be accepted by the target, which is true at once for an empty list.
		/// </summary>
		private bool TargetAcceptsDraggedItems()
		{
			if (_targetSurface == null)
				return false;
			if (_targetSurface.IsDisabled)
				return false;
			if (_multiSectionSelection || ReferenceEquals(_sourceSection, _targetSurface))
				return true;

			return _draggedControls.All(item =>
				BehaviorsImpl.AcceptItem(_targetSurface, item.ReportItem.GetType()));
		}


		private void ClearFeedback()
		{
			_decorationLayer?.Clear();

			BehaviorsImpl.HideRulersHighlight(HostControl);
		}

		private void DrawFeedback(Point screenPoint, DropControlsOption options)
		{
			ClearFeedback();

			// The same delta that DropControls will later apply, so the preview matches the real
			// result.
			var delta = CalcMoveDelta(screenPoint, options);

			if (_decorationLayer != null)
			{
				_decorationLayer.Clear();

				// Only the first dragged control gets the InnerTable decoration option. Each
				// control's view comes from its own target section, and the decorations of all the
				// controls are put into one sequence.
				var iconsViewOptions = _draggedControls
														.Select(item => new { item, firstControl = _draggedControls.First() })
														.Select(a =>
															new {
																a.item,
																decorationViewOptions = ReferenceEquals(a.firstControl, a.item) ? DecorationViewOptions.InnerTable : DecorationViewOptions.None
															})
														.Select(a =>
															new {
																a.item,
																a.decorationViewOptions,
																itemSurface = GetTargetSection(a.item)
															})
														.Select(a =>
															new {
																a.item,
																a.decorationViewOptions,
																a.itemSurface,
																itemView = a.itemSurface.GetControlView(a.item)
															})
														.SelectMany(a => a.itemView.GetDecorations(HitTestPoints.HitMove, delta, a.decorationViewOptions),
															(a, decoration) => decoration);

				foreach (var decoration in iconsViewOptions)
					_decorationLayer.Add<DecorationItem>(decoration);

				_surfaceConstraints.PaintDecoration(delta, GetMoveOptions(options));
			}

			// Rulers highlight  
			var sectionsBounds = new Dictionary<SectionSurface, RectangleF>();
			foreach (var item in _draggedControls)
			{
				var sectionSurface = GetTargetSection(item);
				if (sectionsBounds.ContainsKey(sectionSurface))
					sectionsBounds[sectionSurface] = RectangleF.Union(sectionsBounds[sectionSurface], item.Bounds);
				else
					sectionsBounds[sectionSurface] = item.Bounds;
			}
			foreach (var kvp in sectionsBounds)
			{
				var controlBounds = kvp.Value;
				controlBounds.Offset(delta.ToPointF());
				BehaviorsImpl.ShowRulersHighlight(kvp.Key, controlBounds);
			}
		}

		/// <summary>
		/// With a multi-section selection this returns the control's own section surface; otherwise
		/// it returns the single drop target.
		/// </summary>
		private SectionSurface GetTargetSection(IControlItem item)
		{
			if (item == null)
				throw new ArgumentNullException("item");

			return _multiSectionSelection
				? HostControl.GetSectionSurface(item.Section)
				: _targetSurface;
		}

		/// <summary>
		/// The section that a control is leaving: its own section in multi-section mode, otherwise
		/// the section where the press happened.
		/// </summary>
		private Section GetSourceSection(IControlItem item)
		{
			if (item == null)
				throw new ArgumentNullException("item");

			return _multiSectionSelection
				? HostControl.GetSectionSurface(item.Section).Section
				: _sourceSection.ReportItem;
		}

		private bool DropControls(Point targetPoint, DropControlsOption options)
		{
			// Called only from the mouse-up transaction while dragging; an empty or missing
			// dragged set is treated as an error.
			if (!_dragging || _draggedControls == null || _draggedControls.Count == 0)
				throw new InvalidOperationException("DragObject was unexpectedly set to null");

			var designerHost = DesignerHost;
			var rightMostPosition = 0f;
			// The right edge and each section's bottom edge are tracked after the move, so the
			// report width and the section heights can be grown afterwards. A section with no
			// entry starts at float.MinValue, so the first control always sets it.
			var bottomMostPosition = new Dictionary<ISectionItem, float>();

			Action<IControlItem> updateMaxSize = control =>
			{
				var controlBounds = control.EffectiveBoundsWithinSection;
				rightMostPosition = Math.Max(rightMostPosition, controlBounds.Right);
				float currentBottomMostPosition;
				if (!bottomMostPosition.TryGetValue(control.Section, out currentBottomMostPosition))
					currentBottomMostPosition = float.MinValue;
				currentBottomMostPosition = Math.Max(currentBottomMostPosition, controlBounds.Bottom);
				bottomMostPosition[control.Section] = currentBottomMostPosition;
			};

			var screenPoint = HostControl.LocalToScreen(_targetSurface, targetPoint);
			var offset = CalcMoveDelta(screenPoint, options);
			var serializationManager = new SerializationManager(designerHost);
			var service = HostControl.EUDService;
			var changeService = (IComponentChangeService)designerHost.GetService(typeof(IComponentChangeService));
			var sectionControlsProperty = TypeDescriptor.GetProperties(typeof(Section))["Controls"];
			// Wraps each change to a section's Controls collection in Changing and Changed
			// notifications so that the change service records it.
			Action<Section, Action<Section>> doNotifyNestedSection = (section, action) =>
			{
				changeService.OnComponentChanging(section, sectionControlsProperty);
				action(section);
				changeService.OnComponentChanged(section, sectionControlsProperty, null, null);
			};

			var performCopy = (options & DropControlsOption.Copy) != 0;

			var copiedControls = new List<IControlItem>();

			// Processes the controls in report order, first by the index of their section and then
			// by their index within that section's Controls collection.
			foreach (var control in _draggedControls
				.OrderBy(c => SurfaceItem.Report.Sections.IndexOf(c.Section.ReportItem))
				.ThenBy(c => c.Section.ReportItem.Controls.IndexOf(c.ReportItem)))
			{
				var controlTargetSection = GetTargetSection(control);
				// In multi-section mode the controls never change section, so this stays false.
				var sourceSectionChanged = !_multiSectionSelection
					? !ReferenceEquals(control.Section, controlTargetSection)
					: false;
				var controlOriginal = control.ReportItem;
				var affectedControl = controlOriginal;
				if (control is CrossSectionControlItem csControlItem)
				{
					// A cross-section control that stays in its section is dropped back onto its
					// starting section. Moving it between a header and its matching footer is
					// likewise not counted as a change of section.
					if (!sourceSectionChanged)
					{
						// change back to the original target section
						// because the CrossSection was only moved on its
						// starting section.
						controlTargetSection = csControlItem.StartingSurface;
					}
					else
					{
						// Moving or copying the CrossSection between a header and
						// its matching footer does not count as a section change
						if (IsCoupleSection(control.Section.ReportItem, controlTargetSection.Section))
							sourceSectionChanged = false;
					}
				}

				var targetSection = controlTargetSection.Section;
				if (performCopy)
					affectedControl = CloneControl(serializationManager, controlOriginal);
				var status = true;
				var sourceSection = GetSourceSection(control);
				// The layout service can refuse each control through the ref status flag; a
				// refused control is skipped, so nothing is added, moved or measured for it. For a
				// copy, OnLayoutChanged is sent only once the add has been allowed.
				if (service != null)
				{
					var controlNewBounds = affectedControl.Bounds;
					controlNewBounds.Offset(offset.ToPointF());
					if (performCopy)
					{
						service.OnLayoutChanging(LayoutChangeType.ControlAdd, SelectionType.Control,
							affectedControl.Name, affectedControl, null, null, targetSection.Name, ref status);
						if (status)
							service.OnLayoutChanged(LayoutChangeType.ControlAdd);
					}
					else
					{
						service.OnLayoutChanging(LayoutChangeType.ControlMove,
							SelectionType.Control, affectedControl.Name,
							controlNewBounds, affectedControl.Bounds, sourceSection.Name,
							targetSection.Name, ref status);
					}
					if (!status)
						continue;
				}

				IControlItem affectedControlItem;
				if (performCopy)
				{
					// A cross-section control copied into a page, report or group footer is added
					// to the matching header section instead.
					if (affectedControl is CrossSectionControl)
					{
						if (targetSection.Type == SectionType.PageFooter || targetSection.Type == SectionType.ReportFooter
															|| targetSection.Type == SectionType.GroupFooter)
						{
							var headerSct = GetHeaderSection(targetSection);
							doNotifyNestedSection(headerSct, section => headerSct.Controls.Add(affectedControl));
						}
						else
						{
							doNotifyNestedSection(targetSection, section => targetSection.Controls.Add(affectedControl));
						}
					}
					else
					{
						doNotifyNestedSection(targetSection, section => targetSection.Controls.Add(affectedControl));
					}

					affectedControlItem = controlTargetSection.GetControlItem(affectedControl);
					copiedControls.Add(affectedControlItem);
				}
				else
				{
					// Dirty way: the change service is not happy, when we remove a control from
					// one section and add it to another.
					if (sourceSectionChanged)
					{
						doNotifyNestedSection(sourceSection, section => sourceSection.Controls.RemoveNoDestroy(controlOriginal));

						if (affectedControl is CrossSectionControl)
						{
							if (targetSection.Type == SectionType.PageFooter || targetSection.Type == SectionType.ReportFooter
																|| targetSection.Type == SectionType.GroupFooter)
							{
								var headerSct = GetHeaderSection(targetSection);
								doNotifyNestedSection(headerSct, section => headerSct.Controls.Add(affectedControl));
							}
							else
							{
								doNotifyNestedSection(targetSection, section => targetSection.Controls.Add(affectedControl));
							}
						}
						else
						{
							doNotifyNestedSection(targetSection, section => targetSection.Controls.Add(affectedControl));
						}
					}

					affectedControlItem = GetTargetSection(control).GetControlItem(controlOriginal);
				}

				// Only controls that are still sited get new bounds and count toward the size
				// updates.
				if (affectedControlItem != null && affectedControlItem.ReportItem != null && affectedControlItem.ReportItem.Site != null)
				{
					var controlOriginalBoundsHeight = affectedControlItem.Bounds.Height;
					affectedControlItem.UpdateBounds(HitTestPoints.HitMove, offset);
					// For a cross-section control that stayed in its section and was dropped in a
					// footer, Start.Y is set to the starting section's height. End.Y is set from
					// the pointer position plus the control's original height. After that, Start.Y
					// is never left below the starting section's height.
					if (affectedControlItem is CrossSectionControlItem affectedCsItem && !sourceSectionChanged)
					{
						var csControl = affectedCsItem.Control;

						float sectionStart = affectedCsItem.StartingSurface.Section.Height;

						if (targetSection is PageFooter || targetSection is ReportFooter || targetSection is GroupFooter)
						{
							var controlNewPositionLocal = HostControl.ScreenToLocal(screenPoint, _targetSurface);
							var controlNewLocation = new SizeF(SurfaceItem.LocalToReport(controlNewPositionLocal));

							csControl.Start = new PointF(csControl.Start.X, sectionStart);
							csControl.End = new PointF(csControl.End.X, controlNewLocation.Height + controlOriginalBoundsHeight);
						}

						if (csControl.Start.Y > sectionStart)
						{
							csControl.Start = new PointF(csControl.Start.X, sectionStart);
						}
					}

					// Update maximum size
					updateMaxSize(affectedControlItem);
				}
			}

			IActiveReportItem reportItem = HostControl;
			// Widens the report when a moved control reaches past its print width; for example, a
			// width of 6.5 and a right edge of 7.2 call UpdateWidth(7.2).
			if (reportItem != null && reportItem.PrintWidth < rightMostPosition)
				reportItem.UpdateWidth(rightMostPosition);

			// Each section is only made taller here, never shorter.
			foreach (var kvp in bottomMostPosition)
			{
				ISectionItem surface = HostControl.GetSectionSurface(kvp.Key);
				if (surface.Height < kvp.Value)
					surface.UpdateHeight(kvp.Value);
			}

			// After a move copiedControls is empty, so the action changes nothing; after a copy it
			// replaces the selection with the new copies.
			_selectAction = () =>
			{
				// Re-select
				if (copiedControls.Count > 0)
					HostControl.SelectionService.SetSelected(copiedControls, SelectionTypes.Replace);
			};

			// A copy in which the layout service refused every control reports false.
			if (performCopy && copiedControls.Count == 0)
				return false;

			return true;
		}

		/// <summary>
		/// Page header and footer are a pair in either order, and so are report header and footer.
		/// A group header and group footer form a pair only if the footer's mirrored header has the
		/// other section's name.
		/// </summary>
		internal bool IsCoupleSection(Section source, Section target)
		{
			if ((source.Type == SectionType.PageHeader && target.Type == SectionType.PageFooter) ||
					(source.Type == SectionType.PageFooter && target.Type == SectionType.PageHeader) ||
					(source.Type == SectionType.ReportHeader && target.Type == SectionType.ReportFooter) ||
					(source.Type == SectionType.ReportFooter && target.Type == SectionType.ReportHeader))
			{
				return true;
			}
			else if ((source.Type == SectionType.GroupHeader && target.Type == SectionType.GroupFooter) ||
							 (source.Type == SectionType.GroupFooter && target.Type == SectionType.GroupHeader))
			{
				if (source.Type == SectionType.GroupFooter && GetGroupHeaderSection(source).Name == target.Name)
					return true;
				if (target.Type == SectionType.GroupFooter && GetGroupHeaderSection(target).Name == source.Name)
					return true;
			}
			return false;
		}

		internal Section GetGroupHeaderSection(Section groupFooterSection)
		{
			var report = SurfaceItem.Report;
			var count = report.Sections.Count;
			var index = report.Sections.IndexOf(groupFooterSection);
			// Relies on group headers and footers sitting at mirrored positions in the section
			// list. For example, with 7 sections a footer at index 5 maps to the header at index
			// 1.
			return report.Sections[count - index - 1];
		}

		internal Section GetHeaderSection(Section footerSection)
		{
			Section section = null;
			var report = SurfaceItem.Report;
			var sectionCount = report.Sections.Count;

			if (footerSection.Type == SectionType.GroupFooter)
				return GetGroupHeaderSection(footerSection);

			// Returns the first report header for a report footer, or the first page header for a
			// page footer. It returns null if there is no such header, or if the section is of any
			// other type.
			for (var i = 0; i < sectionCount; i++)
			{
				if (footerSection.Type == SectionType.ReportFooter && report.Sections[i].Type == SectionType.ReportHeader)
				{
					section = report.Sections[i];
					break;
				}

				if (footerSection.Type == SectionType.PageFooter &&
					(report.Sections[i].Type == SectionType.PageHeader))
				{
					section = report.Sections[i];
					break;
				}
			}

			return section;
		}

		/// <summary>
		/// Shared by the drop and by Escape. It removes the decoration layer, releases the mouse
		/// capture, ends the pending move and resets every flag, so the next press starts fresh.
		/// </summary>
		private void Cleanup()
		{
			if (_decorationLayer != null)
			{
				ClearFeedback();
				((IDecorationLayerSite)HostControl).RemoveDecorationLayer(_decorationLayer);
				_decorationLayer = null;
			}

			if (_captured)
				Group.Release(this);

			if (_surfaceConstraints != null)
			{
				_surfaceConstraints.EndMove();
				_surfaceConstraints = null;
			}
			_draggedControls = null;

			_multiSectionSelection = _captured = _dragging = false;

			_dragBoxFromMouseDown = Rectangle.Empty;
			_activeControl = null; // revert back to null, end of drag and drop
			_targetSurface = null;
		}

		private void UpdateCursor(DropControlsOption options)
		{
			var cannotDropHere = !TargetAcceptsDraggedItems();
			// The No cursor wins over the others whenever the current target refuses the drop,
			// whatever the modifier keys are.
			HostControl.Cursor = cannotDropHere ? Cursors.No :
				(options & DropControlsOption.Copy) != 0 ? DragDropCopyCursor : Cursors.SizeAll;
		}

		private void PerformSelect(IControlItem item, PerformSelectOptions options)
		{
			if (item == null)
				throw new ArgumentNullException("item");

			var selectionService = HostControl.SelectionService;
			var isSelected = selectionService.IsSelected(item);

			SelectionTypes? selectType;
			// Force asks the service for nothing if the item is already selected. Inverse always
			// applies Primary. Replace applies Primary to an item that is already selected, so
			// clicking it keeps the rest of the selection, and Replace otherwise.
			switch (options)
			{
				case PerformSelectOptions.Force:
					selectType = isSelected ? (SelectionTypes?)null : SelectionTypes.Primary;
					break;

				case PerformSelectOptions.Inverse:
					selectType = SelectionTypes.Primary;
					break;

				default:
					selectType = isSelected ? SelectionTypes.Primary : SelectionTypes.Replace;
					break;
			}

			if (selectType.HasValue)
				selectionService.SetSelected(new IReportItem[] { item }, selectType.Value);
		}

		private void ParentSelection()
		{
			var selectionService = HostControl.SelectionService;
			// Acts only when the primary item is an ArControlItem; its section then becomes the
			// sole selection.
			var primaryItem = selectionService.SelectedItems.Where(selectionService.IsPrimary).First() as ArControlItem;
			if (primaryItem == null)
				return;
			var section = primaryItem.Section;
			if (section != null)
				selectionService.SetSelected(new IReportItem[] {section}, SelectionTypes.Replace);
		}

		private bool LockedControls
		{
			get
			{
				// Reads the LockControls flag from the designer of the root component.
				var designerHost = DesignerHost;
				var designer = (ReportDesigner.ReportDesigner)designerHost.GetDesigner(designerHost.RootComponent);
				return designer.LockControls;
			}
		}

		private SizeF CalcMoveDelta(Point screenPoint, DropControlsOption options)
		{
			// Gets the pointer's position local to the target surface, minus the press point. For
			// example, a press at (40,20) and a pointer at (100,50) give (60,30) before the value
			// is converted to report units. The surface constraints then adjust the result
			// according to the snap and copy options.
			var controlNewPositionLocal = HostControl.ScreenToLocal(screenPoint, _targetSurface) - (Size)_mouseDownPoint;
			var controlNewLocation = new SizeF(SurfaceItem.LocalToReport(controlNewPositionLocal));
			controlNewLocation = _surfaceConstraints.MoveControls(controlNewLocation, GetMoveOptions(options));
			return controlNewLocation;
		}

		/// <summary>
		/// Turns the local drag options into the matching MoveControlsOptions bits; None gives 0.
		/// </summary>
		private static MoveControlsOptions GetMoveOptions(DropControlsOption options)
		{
			MoveControlsOptions moveOptions = 0;
			if ((options & DropControlsOption.Copy) != 0)
				moveOptions |= MoveControlsOptions.Copy;
			if ((options & DropControlsOption.NoSnap) != 0)
				moveOptions |= MoveControlsOptions.NoSnap;
			return moveOptions;
		}

		private static ARControl CloneControl(SerializationManager serializationManager, ARControl controlOrginal)
		{
			return serializationManager.Clone(controlOrginal);
		}

		private static Cursor __dragDropCopyCursor;
		private static Cursor DragDropCopyCursor
		{
			get
			{
				// The copy cursor is built from the resource bytes the first time it is needed and
				// is then reused from the static field.
				return __dragDropCopyCursor ?? (__dragDropCopyCursor = new Cursor(new MemoryStream(CommonResources.DragDropCopy)));
			}
		}
	}
}
