/*
 * Lets the report designer drag selected controls to a new position, within one section or into
 * another, and drop them there as a move or, with Ctrl held, as a copy. A left press on a
 * control's move area records the start point and a small drag-delay box. Moving past that box
 * starts the drag: it builds the dragged list, picks a target section surface and starts the
 * container surface's move constraints. Each later move redraws the outlines and ruler highlights
 * and sets the cursor. Release runs DropControls inside a designer transaction, then Cleanup
 * resets all drag state.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner.ControlItems;
using GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer;
using GrapeCity.QuaveRen.Design.ArDesigner.DesignerSurface;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.SectionReportModel;
using Section = GrapeCity.QuaveRen.SectionReportModel.Section;
using SectionType = GrapeCity.QuaveRen.Document.Section.SectionType;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
	internal sealed class MoveBehavior : SectionBehaviorBase
	{
		#region Constants and Fields

		/// <summary>
		/// Modifier-derived flags for one drag step; they combine, so Ctrl+Alt gives Copy | NoSnap.
		/// </summary>
		[Flags]
		private enum DropControlsOption
		{
			None = 0,
			Copy = 1,
			NoSnap = 2
		}

		/// <summary>
		/// How PerformSelect treats the clicked control; see PerformSelect for the resulting
		/// selection type per case.
		/// </summary>
		private enum PerformSelectOptions
		{
			Replace,
			Inverse,
			Force
		}

		private const int KeyStateCtrl = 0x0008;
		private const int KeyStateAlt = 0x0020;
		private static Cursor _dragDropCopyCursor;

		/// <summary>
		/// Coordinates of mouse (relative to the control) when left mouse button was pressed
		/// </summary>
		private Point _mouseDownPoint = Point.Empty;

		/// <summary>
		/// Region to allow select without capture
		/// </summary>
		private Rectangle _dragBoxFromMouseDown = Rectangle.Empty;

		/// <summary>
		/// True to use capture, performing move operation. False otherwise.
		/// </summary>
		private bool _captured;

		/// <summary>
		/// Currently selected control to move
		/// </summary>
		private IControlItem _activeControl;

		/// <summary>
		/// The drag feed back layer
		/// </summary>
		private IDecorationLayer _decorationLayer;

		/// <summary>
		/// Set by StartDragging once the pointer leaves the drag-delay box, so a small wobble after
		/// the press is still a click.
		/// </summary>
		private bool _dragging;

		/// <summary>
		/// A list of all currently selected controls to drag 
		/// </summary>
		private IList<IControlItem> _draggedControls;

		/// <summary>
		/// A section surface where component is located on drag start
		/// </summary>
		private ISectionItem _sourceSection;

		/// <summary>
		/// The target section surface if selected controls will be dropped
		/// </summary>
		private SectionSurface _targetSurface;

		/// <summary>
		/// Tell if a selection contains controls of different sections
		/// </summary>
		private bool _multiSectionSelection;

		/// <summary>
		/// Constraints of the current designer surface
		/// </summary>
		private IDesignSurface _surfaceConstraints;

		/// <summary>
		/// Built by DropControls and run after the transaction so that copied controls become the
		/// new selection.
		/// </summary>
		private Action _selectAction;

		#endregion

		#region Lifecycle

		public MoveBehavior(SectionSurface surfaceItem)
			: base(surfaceItem)
		{
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Only a left press on a control's move hit area is handled; any other press forgets the
		/// previously active control.
		/// </summary>
		public override void OnMouseDown(Glyph glyph, BehaviorMouseEventArgs e)
		{
			if (e.Handled)
				return;

			var surface = ((SectionSurface)SurfaceItem);
			var info = surface.GetHitTest(new Point(e.X, e.Y));
			if (info.HitPoint == HitTestPoints.HitMove && e.Button == MouseButtons.Left)
			{
				surface.DesignSurfaceView.Capture = false;
				var shiftMod = (Control.ModifierKeys & (Keys.Shift | Keys.Control)) != 0;
				var activeControl = info.ControlItem;

				// With locked controls the press only changes the selection, and no drag state is
				// recorded, so OnMouseMove can never capture.
				if (LockedControls)
				{
					PerformSelect(activeControl, shiftMod ? PerformSelectOptions.Inverse : PerformSelectOptions.Replace);
				}
				else
				{
					// Shift or Ctrl leaves the selection as it is here; the clicked control is
					// added when a drag starts or on release.
					if (!shiftMod)
						PerformSelect(activeControl, PerformSelectOptions.Replace);

					// When any selected control sits in another section, each control stays in its
					// own section during the drag instead of following the pointer.
					_multiSectionSelection = HostControl.SelectionService.SelectedItems.OfType<IControlItem>()
						.Any(item => activeControl.Section != item.Section);
					_activeControl = activeControl;
					_mouseDownPoint = e.Location;
					_sourceSection = (SectionSurface)SurfaceItem;
					_dragBoxFromMouseDown = BehaviorsImpl.GetDragDelayRect(e.Location);
				}

				e.Handled = true;
			}
			else if (_activeControl != null)
				_activeControl = null;
		}

		public override void OnMouseMove(Glyph glyph, BehaviorMouseEventArgs e)
		{
			if (e.Handled || LockedControls)
				return;

			var hostControl = HostControl;
			var surface = (SectionSurface)SurfaceItem;

			// Once captured, each move first tries to start the drag; until the pointer leaves the
			// drag-delay box nothing is drawn.
			if (_captured)
			{
				e.Handled = true;

				if (!_dragging && !StartDragging(e.Location))
					return;

				DropControlsOption options = DropControlsOption.None;
				if ((Control.ModifierKeys & Keys.Control) != 0)
					options |= DropControlsOption.Copy;
				if ((Control.ModifierKeys & Keys.Alt) != 0)
					options |= DropControlsOption.NoSnap;

				var screenPoint = HostControl.LocalToScreen(SurfaceItem, e.Location);
				UpdateTargetSurface(screenPoint);

				if (TargetAcceptsDraggedItems())
					DrawFeedback(screenPoint, options);
				else
					ClearFeedback();

				UpdateCursor(options);
			}
			else
			{
				// The first move with the left button down after a handled press takes capture, so
				// later moves and the release come here.
				if (e.Button == MouseButtons.Left && _activeControl != null)
				{
					Group.Capture(this, true);
					_captured = true;
				}
				var info = surface.GetHitTest(new Point(e.X, e.Y));
				if (info.HitPoint == HitTestPoints.HitMove && info.ControlItemView != null)
				{
					hostControl.Cursor = info.ControlItemView.GetCursor(info.HitPoint);
					e.Handled = true;
				}
			}
		}

		public override void OnMouseUp(Glyph glyph, BehaviorMouseEventArgs e)
		{
			if (!_captured)
				return;

			// Recomputes the target at the release point, because the last move event may not
			// match where the button was let go.
			if (_dragging)
			{
				ClearFeedback();

				DropControlsOption options = DropControlsOption.None;
				if ((Control.ModifierKeys & Keys.Control) != 0)
					options |= DropControlsOption.Copy;
				if ((Control.ModifierKeys & Keys.Alt) != 0)
					options |= DropControlsOption.NoSnap;


				var screenPoint = HostControl.LocalToScreen(SurfaceItem, e.Location);
				UpdateTargetSurface(screenPoint);
				if (TargetAcceptsDraggedItems())
				{
					// ensure everything captured will be painted
					HostControl.Invalidate(_draggedControls);

					var targetPoint = HostControl.ScreenToLocal(screenPoint, _targetSurface);

					var transactionDescription = (options & DropControlsOption.Copy) != 0 ? CommonResources.PastingControls : CommonResources.MovingControls;
					// Copy and move are wrapped in one designer transaction; the select action
					// runs after the drop so copies end up selected.
					BehaviorsImpl.DoWrappedTransaction(DesignerHost, transactionDescription,
						_ => DropControls(targetPoint, options),
						_ => _selectAction());

					HostControl.Invalidate(_draggedControls);
					HostControl.Invalidate(_targetSurface);
				}
			}
			else if ((System.Windows.Forms.Control.ModifierKeys & (Keys.Shift | Keys.Control)) != 0)
			{
				PerformSelect(_activeControl, PerformSelectOptions.Inverse);
			}
			Cleanup();
			e.Handled = true;
		}

		public override void OnKeyDown(KeyEventArgs e)
		{
			if (e.Handled)
				return;

			// Outside a drag, Escape moves the selection up from the primary control to its
			// section.
			if (!_dragging)
			{
				if (e.KeyCode == Keys.Escape)
				{
					ParentSelection();
					e.Handled = true;
				}
				return;
			}

			// During a drag, Ctrl switches the cursor to the copy cursor at once, without waiting
			// for a mouse move, and Escape cancels the drag through Cleanup.
			if (e.KeyCode == Keys.ControlKey)
				UpdateCursor(DropControlsOption.Copy);
			else if (e.KeyCode == Keys.Escape)
				Cleanup();
			e.Handled = true;
		}

		public override void OnKeyUp(KeyEventArgs e)
		{
			if (!_dragging)
				return;
			if (e.KeyCode == Keys.ControlKey)
				UpdateCursor(DropControlsOption.None);
			e.Handled = true;
		}

		#endregion

		#region Implementation

		/// <summary>
		/// Returns true once dragging has begun. An empty drag box, as after Cleanup, never starts
		/// a drag.
		/// </summary>
		private bool StartDragging(Point location)
		{
			if (!_dragging)
			{
				_dragging = _dragBoxFromMouseDown != Rectangle.Empty && !_dragBoxFromMouseDown.Contains(location);
				if (!_dragging)
					return false;

				// With Shift or Ctrl the press left the selection unchanged, so the clicked
				// control is added here to make sure it is dragged.
				if ((System.Windows.Forms.Control.ModifierKeys & (Keys.Shift | Keys.Control)) != 0)
					PerformSelect(_activeControl, PerformSelectOptions.Force);

				var host = (IDecorationLayerSite)HostControl;

				_decorationLayer = host.CreateDecorationLayer();

				_draggedControls = BehaviorsImpl.PrepareSelectionList(DesignerHost, HostControl.SelectionService, _activeControl, true).ToList().AsReadOnly();

				var screenPoint = HostControl.LocalToScreen(SurfaceItem, location);
				UpdateTargetSurface(screenPoint);
			}
			return true;
		}

		/// <summary>
		/// Chooses the section surface the controls would drop on. When the surface changes, it
		/// ends the old move constraints and starts new ones with views for the dragged controls on
		/// that surface.
		/// </summary>
		private void UpdateTargetSurface(Point screenPoint)
		{
			SurfaceItemBase newTargetSurface;
			if (_multiSectionSelection)
			{
				newTargetSurface = HostControl.GetSectionSurface(_sourceSection);
			}
			else
			{
				newTargetSurface = HostControl.HitTest(screenPoint).Surface as SurfaceItemBase;

				// A pointer beside the report still picks the section whose vertical span contains
				// it, because each section's bounds are widened by 100000 on the left and right.
				if (newTargetSurface == null)
				{
					var pt = HostControl.ScreenToDesigner(screenPoint);

					var candidates = HostControl.Items.OfType<SurfaceItemBase>()
						.Select(sectionItem => new {sectionItem, sectionBoundsExtended = Rectangle.Inflate(sectionItem.Bounds, 100000, 0)})
						.Where(b => b.sectionBoundsExtended.Contains(pt))
						.Select(b => b.sectionItem);
					newTargetSurface = candidates.FirstOrDefault();
					// Above or below every section, the top section is chosen when the point is
					// above it, and the bottom section otherwise.
					if (newTargetSurface == null)
					{
						var sections = ((IActiveReportItem)HostControl).Sections;
						var topSurface = HostControl.GetSectionSurface(sections[0]);
						var bottomSurface = HostControl.GetSectionSurface(sections[sections.Count - 1]);

						newTargetSurface = pt.Y < topSurface.Bounds.Y ? topSurface : bottomSurface;
					}
				}
			}

			if (newTargetSurface != _targetSurface)
			{
				_targetSurface = null;

				var newSectionSurface = HostControl.GetSectionSurface(newTargetSurface.Section);
				if (newSectionSurface == null)
					throw new InvalidOperationException("Failed to locate section surface");
				if (_surfaceConstraints != null)
					_surfaceConstraints.EndMove();

				_targetSurface = newSectionSurface;
				var controlViews = new List<IControlItemView>();
				foreach (var selected in _draggedControls)
				{
					// On the source surface the existing control views are reused; on any other
					// surface new views are created there for the preview.
					controlViews.AddRange((_targetSurface == _sourceSection) ? HostControl.GetControlViews(selected) : HostControl.CreateControlViews(selected, _targetSurface));
				}
				_surfaceConstraints = HostControl.ContainerSurface;
				_surfaceConstraints.BeginMove(controlViews, HitTestPoints.HitMove);
			}
		}

		/// <summary>
		/// Multi-section drags and drags within the source section are always accepted. Otherwise
		/// every dragged item's type must be accepted by the target, and a disabled or missing
		/// target refuses.
		/// </summary>
		private bool TargetAcceptsDraggedItems()
		{
			if (_targetSurface == null)
				return false;
			if (_targetSurface.IsDisabled)
				return false;

			if (_multiSectionSelection || _sourceSection == _targetSurface)
				return true;
			return _draggedControls.All(item => BehaviorsImpl.AcceptItem(_targetSurface, item.ReportItem.GetType()));
		}

		private void ClearFeedback()
		{
			if (_decorationLayer != null)
				_decorationLayer.Clear();

			BehaviorsImpl.HideRulersHighlight(HostControl);
		}

		/// <summary>
		/// Draws outlines for the dragged controls shifted by the constrained delta. Only the first
		/// control gets the full decoration set, and ruler highlights show the union of the
		/// controls' bounds in each target section.
		/// </summary>
		private void DrawFeedback(Point screenPoint, DropControlsOption options)
		{
			ClearFeedback();
			SizeF delta = CalcMoveDelta(screenPoint, options);

			if (_decorationLayer != null)
			{
				_decorationLayer.Clear();
				foreach (var decoration in _draggedControls.Select(item => new {item, firstControl = _draggedControls.First()})
					.Select(b => new { b.item, decorationViewOptions = b.firstControl == b.item ? DecorationViewOptions.All : DecorationViewOptions.None})
					.Select(b => new {hmo = b, itemSurface = GetTargetSection(b.item)})
					.Select(b => new {hmr = b, itemView = b.itemSurface.GetControlView(b.hmo.item)})
					.SelectMany(b => b.itemView.GetDecorations(HitTestPoints.HitMove, delta, b.hmr.hmo.decorationViewOptions), (b, decoration) => decoration))
				{
					_decorationLayer.Add(decoration);
				}
				_surfaceConstraints.PaintDecoration(delta, GetMoveOptions(options));
			}
			var highlightMap = new Dictionary<SectionSurface, RectangleF>();
			foreach (var item in _draggedControls)
			{
				var sectionSurface = GetTargetSection(item);

				if (highlightMap.ContainsKey(sectionSurface))
					highlightMap[sectionSurface] = RectangleF.Union(highlightMap[sectionSurface], item.Bounds);
				else
					highlightMap[sectionSurface] = item.Bounds;
			}

			foreach (var highlight in highlightMap)
			{
				var rect = highlight.Value;
				rect.Offset(delta.ToPointF());

				BehaviorsImpl.ShowRulersHighlight(highlight.Key, rect);
			}
		}

		/// <summary>
		/// In a multi-section drag each control keeps its own section surface; otherwise all share
		/// the single target surface.
		/// </summary>
		private SectionSurface GetTargetSection(IControlItem item)
		{
			if (item == null)
				throw new ArgumentNullException(nameof(item));
			return _multiSectionSelection ? HostControl.GetSectionSurface(item.Section) : _targetSurface;
		}

		private Section GetSourceSection(IControlItem item)
		{
			if (item == null)
				throw new ArgumentNullException(nameof(item));
			return _multiSectionSelection ? HostControl.GetSectionSurface(item.Section).Section : _sourceSection.ReportItem;
		}

		/// <summary>
		/// Applies the move or copy to the report model and returns false only when a copy added
		/// nothing. Controls are handled in report order, by section index and then by index within
		/// the section. Afterwards the report width and section heights grow to fit the dropped
		/// controls.
		/// </summary>
		private bool DropControls(Point targetPoint, DropControlsOption options)
		{
			if (!_dragging || _draggedControls == null || _draggedControls.Count == 0)
				throw new InvalidOperationException("DragObject was unexpectedly set to null");

			var host = DesignerHost;
			float rightMostPosition = 0;
			var bottomMostPosition = new Dictionary<ISectionItem, float>();
			// Collects the rightmost edge over all controls and the lowest bottom per section,
			// used after the loop to grow the report and sections.
			Action<IControlItem> updateSurfaceSize = control =>
				{
					var rect = control.EffectiveBoundsWithinSection;
					rightMostPosition = Math.Max(rightMostPosition, rect.Right);
					float bottom;
					if (!bottomMostPosition.TryGetValue(control.Section, out bottom))
						bottom = float.MinValue;
					bottom = Math.Max(bottom, rect.Bottom);
					bottomMostPosition[control.Section] = bottom;
				};

			var screenPoint = HostControl.LocalToScreen(_targetSurface, targetPoint);
			var delta = CalcMoveDelta(screenPoint, options);

			var serializationManager = new SerializationManager(host);
			var eudService = HostControl.EUDService;

			var componentChangeService = (IComponentChangeService)host.GetService(typeof(IComponentChangeService));
			var sectionControlsProperty = TypeDescriptor.GetProperties(typeof(Section))["Controls"];
			// Wraps each change to a section's Controls collection in component-changing and
			// component-changed notifications, so the designer's change tracking records it.
			Action<Section, Action<Section>> sectionModifier = (section, action) =>
				{
					componentChangeService.OnComponentChanging(section, sectionControlsProperty);
					action(section);
					componentChangeService.OnComponentChanged(section, sectionControlsProperty, null, null);
				};

			bool copy = (options & DropControlsOption.Copy) != 0;

			IList<IControlItem> copiedControls = new List<IControlItem>();


			foreach (var control in _draggedControls.OrderBy(c => SurfaceItem.Report.Sections.IndexOf(c.Section.ReportItem)).ThenBy(c => c.Section.ReportItem.Controls.IndexOf(c.ReportItem)))
			{
				var targetSurfaceSection = GetTargetSection(control);
				// A control is removed from its source section only in a single-section drag whose
				// target differs from the control's section.
				var removeSource = !_multiSectionSelection && control.Section != targetSurfaceSection;
				var controlOriginal = control.ReportItem;
				var affectedControl = controlOriginal;

				// A cross-section control dropped in its own section is placed in its starting
				// section. One moved between a page, report or matching group header and its
				// footer keeps its place and is not removed.
				if (control is CrossSectionControlItem crossControl)
				{
					if (!removeSource)
					{
						targetSurfaceSection = crossControl.StartingSurface;
					}
					else if (IsCoupleSection(control.Section.ReportItem, targetSurfaceSection.Section))
					{
						removeSource = false;
					}
				}
				var targetSection = targetSurfaceSection.Section;

				if (copy)
					affectedControl = CloneControl(serializationManager, controlOriginal);

				var cancel = true;
				var sourceSection = GetSourceSection(control);
				// When the end-user designer service is present, each control is offered as an add
				// or move first. The control is skipped when the cancel flag ends false.
				if (eudService != null)
				{
					var newBounds = affectedControl.Bounds;
					newBounds.Offset(delta.ToPointF());
					if (copy)
					{
						eudService.OnLayoutChanging(LayoutChangeType.ControlAdd, SelectionType.Control, affectedControl.Name, affectedControl, null, null, targetSection.Name, ref cancel);
						if (cancel)
							eudService.OnLayoutChanged(LayoutChangeType.ControlAdd);
					}
					else
						eudService.OnLayoutChanging(LayoutChangeType.ControlMove, SelectionType.Control, affectedControl.Name, newBounds, affectedControl.Bounds, sourceSection.Name, targetSection.Name, ref cancel);

					if (!cancel) //move was cancelled
						continue;
				}
				Action<Section> addControlToSection = b =>
					{
						targetSection.Controls.Add(affectedControl);
					};

				IControlItem sectionItem;
				if (copy)
				{
					// A cross-section control dropped into a page, report or group footer is added
					// to the matching header section rather than to the footer.
					if ((affectedControl is CrossSectionControl) && (targetSection.Type == SectionType.PageFooter || targetSection.Type == SectionType.ReportFooter || targetSection.Type == SectionType.GroupFooter))
					{
						var targetHeaderSection = GetHeaderSection(targetSection);
						sectionModifier(targetHeaderSection, b => targetHeaderSection.Controls.Add(affectedControl));
					}
					else
					{
						sectionModifier(targetSection, addControlToSection);
					}

					var clone = targetSurfaceSection.GetControlItem(affectedControl);
					copiedControls.Add(clone);
					sectionItem = clone;
				}
				else
				{
					if (removeSource)
					{
						sectionModifier(sourceSection, b => sourceSection.Controls.RemoveNoDestroy(controlOriginal));
						if ((affectedControl is CrossSectionControl) && (targetSection.Type == SectionType.PageFooter || targetSection.Type == SectionType.ReportFooter || targetSection.Type == SectionType.GroupFooter))
						{
							var targetHeaderSection = GetHeaderSection(targetSection);
							sectionModifier(targetHeaderSection, b => targetHeaderSection.Controls.Add(affectedControl));
						}
						else
						{
							sectionModifier(targetSection, addControlToSection);
						}
					}
					sectionItem = GetTargetSection(control).GetControlItem(controlOriginal);
				}

				// Bounds are updated only for items still sited in the designer, so skipped or
				// removed controls are not touched.
				if (sectionItem != null && sectionItem.ReportItem != null && ((IComponent)sectionItem.ReportItem).Site != null)
				{
					var oldHeight = sectionItem.Bounds.Height;
					sectionItem.UpdateBounds(HitTestPoints.HitMove, delta);
					if (sectionItem is CrossSectionControlItem && !removeSource)
					{
						var item = sectionItem as CrossSectionControlItem;
						var crossSectionControl = item.Control;
						var startSectionHeight = item.StartingSurface.Section.Height;
						// For a cross-section control landing in a footer, the start is pinned to
						// the bottom of its starting section and the end follows the pointer's
						// report position plus the control's previous height.
						if (targetSection is PageFooter || targetSection is ReportFooter || targetSection is GroupFooter)
						{
							Point locationPoint =  HostControl.ScreenToLocal(screenPoint, _targetSurface);
							var point = new SizeF(SurfaceItem.LocalToReport(locationPoint));
							crossSectionControl.Start = new PointF(crossSectionControl.Start.X, startSectionHeight);
							crossSectionControl.End = new PointF(crossSectionControl.End.X, point.Height + oldHeight);
						}
						if (crossSectionControl.Start.Y > startSectionHeight)
							crossSectionControl.Start = new PointF(crossSectionControl.Start.X, startSectionHeight);
					}
					updateSurfaceSize(sectionItem);
				}
			}

			IActiveReportItem reportItem = HostControl;

			if (reportItem != null && reportItem.PrintWidth < rightMostPosition)
				reportItem.UpdateWidth(rightMostPosition);
			
			foreach (var bottomMostPositionPair in bottomMostPosition)
			{
				ISectionItem sectionSurface = HostControl.GetSectionSurface(bottomMostPositionPair.Key);
				if (sectionSurface.Height < bottomMostPositionPair.Value)
					sectionSurface.UpdateHeight(bottomMostPositionPair.Value);
			}
			_selectAction = () =>
				{
					if (copiedControls.Count > 0)
						HostControl.SelectionService.SetSelected(copiedControls, SelectionTypes.Replace);
				};

			if (copy && copiedControls.Count == 0)
				return false;

			return true;
		}

		/// <summary>
		/// Returns true for page header with page footer, report header with report footer, either
		/// way round, and for a group header with its own group footer as found by
		/// GetGroupHeaderSection.
		/// </summary>
		internal bool IsCoupleSection(Section source, Section target)
		{
			var result = false;
			var sourceType = source.Type;
			var targetType = target.Type;
			if ((sourceType is SectionType.PageHeader && targetType is SectionType.PageFooter)
				|| (sourceType is SectionType.PageFooter && targetType is SectionType.PageHeader)
				|| (sourceType is SectionType.ReportHeader && targetType is SectionType.ReportFooter)
				|| (sourceType is SectionType.ReportFooter && targetType is SectionType.ReportHeader))
			{
				result = true;
			}
			else if ((sourceType is SectionType.GroupHeader && targetType is SectionType.GroupFooter)
				|| ((sourceType is SectionType.GroupFooter && targetType is SectionType.GroupHeader)))
			{
				if (sourceType is SectionType.GroupFooter && GetGroupHeaderSection(source).Name == target.Name)
				{
					result = true;
				}
				else if (targetType is SectionType.GroupFooter && GetGroupHeaderSection(target).Name == source.Name)
				{
					result = true;
				}
			}
			return result;
		}

		/// <summary>
		/// Finds the header by mirroring the footer's index in the section list, since headers and
		/// footers are nested around the detail. For example, with 7 sections a footer at index 5
		/// maps to index 7 - 5 - 1 = 1.
		/// </summary>
		internal Section GetGroupHeaderSection(Section groupFooterSection)
		{
			var report = SurfaceItem.Report;
			var counter = report.Sections.Count;
			var footerSectionIndex = report.Sections.IndexOf(groupFooterSection);

			return report.Sections[counter - footerSectionIndex - 1];
		}

		/// <summary>
		/// Group footers use the mirrored index; page and report footers take the first page or
		/// report header in the list, and null is returned when none exists.
		/// </summary>
		internal Section GetHeaderSection(Section footerSection)
		{
			Section headerSection = null;
			var report = SurfaceItem.Report;
			var counter = report.Sections.Count;
			if (footerSection.Type == SectionType.GroupFooter)
			{
				headerSection = GetGroupHeaderSection(footerSection);
			}
			else
			{
				for (var i = 0; i < counter; i++)
				{
					if (footerSection.Type == SectionType.PageFooter && report.Sections[i].Type == SectionType.PageHeader)
					{
						headerSection = report.Sections[i];
						break;
					}
					else if (footerSection.Type == SectionType.ReportFooter && report.Sections[i].Type == SectionType.ReportHeader)
					{
						headerSection = report.Sections[i];
						break;
					}
				}
			}
			return headerSection;
		}

		/// <summary>
		/// Ends a drag or click: removes the decoration layer, releases capture, ends the move
		/// constraints and resets every drag field, so the next press starts fresh.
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
			_activeControl = null;
			_targetSurface = null;
		}

		/// <summary>
		/// Shows the no-drop cursor when the target refuses the items, else the copy cursor with
		/// Ctrl or the move cursor.
		/// </summary>
		private void UpdateCursor(DropControlsOption options)
		{
			bool noDrop = !TargetAcceptsDraggedItems();
			HostControl.Cursor = noDrop ? Cursors.No :
									(options & DropControlsOption.Copy) != 0 ? DragDropCopyCursor : Cursors.SizeAll;
		}

		/// <summary>
		/// Replace makes an unselected item the only selection but keeps a multi-selection when the
		/// item is already selected. Inverse always sets it primary. Force selects it as primary
		/// only when it is not yet selected.
		/// </summary>
		private void PerformSelect(IControlItem item, PerformSelectOptions options)
		{
			if (item == null)
				throw new ArgumentNullException(nameof(item));

			var selServ = HostControl.SelectionService;
			var isSelected = selServ.IsSelected(item);
			var selectAs =
				options == PerformSelectOptions.Force
					? (isSelected ? (SelectionTypes?)null : SelectionTypes.Primary)
					: options == PerformSelectOptions.Inverse ? SelectionTypes.Primary : isSelected ? SelectionTypes.Primary : SelectionTypes.Replace;

			if (selectAs != null)
				selServ.SetSelected(new IReportItem[] { item }, selectAs.Value);
		}

		private void ParentSelection()
		{
			var selServ = HostControl.SelectionService;
			// First throws when nothing is primary; a primary item that is not an ArControlItem
			// leaves the selection unchanged.
			var activeControl = selServ.SelectedItems.Where(selServ.IsPrimary).First() as ArControlItem;
			if (activeControl == null)
				return;
			var section = activeControl.Section;
			if (section != null)
			{
				selServ.SetSelected(new IReportItem[] { section }, SelectionTypes.Replace);
				return;
			}
		}

		/// <summary>
		/// Read from the root component's report designer on every access, so toggling the lock
		/// takes effect on the next mouse event.
		/// </summary>
		private bool LockedControls
		{
			get
			{
				var host = this.DesignerHost;
				var designer = (ReportDesigner.ReportDesigner)host.GetDesigner(host.RootComponent);

				return designer.LockControls;
			}
		}

		/// <summary>
		/// Offset from the press point to the pointer in target-surface coordinates, such as press
		/// (10,10) and pointer (40,25) giving (30,15), then converted to report units and passed
		/// through the move constraints with the given options.
		/// </summary>
		private SizeF CalcMoveDelta(Point screenPoint, DropControlsOption options)
		{
			var p = HostControl.ScreenToLocal(screenPoint, _targetSurface) - (Size)_mouseDownPoint;
			var delta = new SizeF(SurfaceItem.LocalToReport(p));
			delta = _surfaceConstraints.MoveControls(delta, GetMoveOptions(options));
			return delta;
		}

		private static MoveControlsOptions GetMoveOptions(DropControlsOption options)
		{
			var opt = MoveControlsOptions.None;
			if ((options & DropControlsOption.Copy) != 0)
				opt |= MoveControlsOptions.Copy;
			if ((options & DropControlsOption.NoSnap) != 0)
				opt |= MoveControlsOptions.NoSnap;
			return opt;
		}

		private static ARControl CloneControl(SerializationManager serializationManager, ARControl controlOrginal)
		{
			var clone = serializationManager.Clone(controlOrginal);
			return clone;
		}

		/// <summary>
		/// Created once from the resource bytes on first use and cached in the static field for all
		/// instances.
		/// </summary>
		private static Cursor DragDropCopyCursor
		{
			get
			{
				return _dragDropCopyCursor ?? (_dragDropCopyCursor = new Cursor(new MemoryStream(CommonResources.DragDropCopy)));
			}
		}

		#endregion
	}
}
