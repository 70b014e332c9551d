/*
 * Applies snapping constraints (grid, snap lines, or both) while report items are resized, moved
 * or dragged onto the design surface. Initialize must run first, because it resolves the services
 * and creates the nested behavior. The behavior turns mouse or drag positions into a pixel delta
 * and converts it to design twips. It passes that delta to an IDesignSurface chosen from the
 * report designer's SnapToGrid and SnapToLines flags, then stores the constrained result in
 * ConstrainedDelta and IsSnappingToLine. The End*Capture methods paint decorations from that
 * stored delta, and ending a move clears decorations and resets the surface to NullSurface.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.Decoration;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.SnapLines;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.MapUi;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Behavior.SnapLines;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.ReportsLibrary;
using GrapeCity.QuaveRen.PageReportModel;
using System.ComponentModel;
using System.Diagnostics;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Behavior.SizeMove
{
	internal sealed class DesignSurfaceConstraintsService : IDesignSurfaceConstraintsService
	{
		/// <summary>
		/// Which surface to build; GridLine is used when grid and line snapping are both enabled.
		/// </summary>
		private enum ConstraintType
		{
			Grid,
			Line,
			GridLine,
		}
		public DesignSurfaceConstraintsService()
		{
		}

		/// <summary>
		/// Every other member depends on the services and behavior set here, so this must be called
		/// before any of them.
		/// </summary>
		public void Initialize(IServiceProvider serviceProvider)
		{
			if (serviceProvider == null)
			{
				throw new ArgumentNullException("serviceProvider");
			}
			ServiceProvider = serviceProvider;
			SelectionService = Utils.GetService<ISelectionService>(ServiceProvider, "SelectionService");
			DesignerHost = Utils.GetService<IDesignerHost>(ServiceProvider, "IDesignerHost");
			ConversionService = Utils.GetService<ConversionService>(ServiceProvider, "ConversionService");
			// Created last because its constructor reads DesignerHost to decide whether
			// auto-scrolling is set up.
			_sizeMoveBehaviour = new SizeMoveBehaviourImpl(this);
		}

		internal Adorner Adorner { get; set; }
		private IServiceProvider ServiceProvider { get; set; }
		private ISelectionService SelectionService { get; set; }
		private IDesignerHost DesignerHost { get; set; }
		private ConversionService ConversionService { get; set; }
		private SizeMoveBehaviourImpl _sizeMoveBehaviour;

		public bool IsSnappingToLine { get; private set; }
		/// <summary>
		/// Looked up from the service provider on each access rather than stored.
		/// </summary>
		private DecorationLayer DecorationLayer => Utils.GetService<DecorationLayer>(ServiceProvider, "DecorationLayer");
		public DdrDesigner.Behavior.Behavior SizeMoveBehaviour => _sizeMoveBehaviour;
		/// <summary>
		/// Last constrained move or size delta in twips, as returned by the surface during a mouse
		/// move or drag over.
		/// </summary>
		public SizeF ConstrainedDelta { get; private set; }

		/// <summary>
		/// Clears decorations only when the tracking info reports a size change at this location.
		/// It then runs the behavior's mouse move with a null glyph, so the resize is constrained
		/// and ConstrainedDelta is updated.
		/// </summary>
		public void BeginResizeCapture(MouseButtons button, Point mouseLocation)
		{
			if (_sizeMoveBehaviour.TrackSizeChanged(mouseLocation))
				DecorationLayer.Clear();
			_sizeMoveBehaviour.OnMouseMove(null, button, mouseLocation);
		}

		/// <summary>
		/// Paints from the delta stored by the last mouse move; nothing is recomputed here, and no
		/// move options apply to resizing.
		/// </summary>
		public void EndResizeCapture(MouseButtons button, Point mouseLocation)
		{
			if (_sizeMoveBehaviour.SurfaceConstraints != null)
			{
				_sizeMoveBehaviour.SurfaceConstraints.PaintDecoration(ConstrainedDelta, MoveControlsOptions.None);
			}
		}

		public void BeginMoveCapture(MouseButtons button, Point mouseLocation)
		{
			DecorationLayer.Clear();
		}

		public void EndMoveCapture(MouseButtons button, Point mouseLocation)
		{
			if (_sizeMoveBehaviour.SurfaceConstraints != null)
			{
				_sizeMoveBehaviour.SurfaceConstraints.PaintDecoration(ConstrainedDelta, GetMoveControlsOptions());
			}
		}
		/// <summary>
		/// Ctrl adds Copy and Alt adds NoSnap; both can be set together.
		/// </summary>
		private static MoveControlsOptions GetMoveControlsOptions()
		{
			MoveControlsOptions copyControls = MoveControlsOptions.None;
			Keys modifier = Control.ModifierKeys;
			if ((modifier & Keys.Control) > 0)
			{
				copyControls |= MoveControlsOptions.Copy;
			}
			if ((modifier & Keys.Alt) > 0)
			{
				copyControls |= MoveControlsOptions.NoSnap;
			}
			return copyControls;
		}

		/// <summary>
		/// Snap point provider for an item dragged in that has no glyph yet. Its moving and fixed
		/// points both come from the Bounds set during drag over, and the hit-test argument is
		/// ignored.
		/// </summary>
		internal sealed class EmptySnapPointProvider : ISnapPointProvider
		{
			public ReportComponentDesigner ContainerDesigner { get; set; }

			public IEnumerable<SnapPoint> GetMovingPoints(HitTestPoints hitTestPoints)
			{
				return Glyph.GetFixedPoints(Bounds);
			}

			public IEnumerable<SnapPoint> GetFixedPoints()
			{
				return Glyph.GetFixedPoints(Bounds);
			}

			public PointF GetMovingPoint(HitTestPoints hitTestPoints)
			{
				return Bounds.Location;
			}

			internal RectangleF Bounds { private get; set; }
		}
		/// <summary>
		/// Handles the mouse and drag events. _moveDelta accumulates auto-scroll offsets that are
		/// added to every delta passed to the surface. SurfaceConstraints holds the surface for the
		/// current operation and is reset to NullSurface between operations.
		/// </summary>
		internal sealed class SizeMoveBehaviourImpl : DefaultControlBehavior
		{
			private readonly DesignSurfaceConstraintsService _designSurfaceConstraintsService;
			private readonly AutoScrollingBehavior _autoScroller;
			private Size _moveDelta;
			public IDesignSurface SurfaceConstraints { get; private set; }
			private bool DragFromToolBox { get; set; }
			private readonly EmptySnapPointProvider _dragSnapPoint = new EmptySnapPointProvider();
			public SizeMoveBehaviourImpl(DesignSurfaceConstraintsService designSurfaceConstraintsService)
			{
				var designerHost = designSurfaceConstraintsService.DesignerHost;
				if (designerHost != null && designerHost.RootComponent != null)
				{
					var rootDesigner = designerHost.GetDesigner(designerHost.RootComponent) as IRootDesigner;
					// Auto-scrolling exists only when the root designer is a
					// ReportDefinitionDesigner. Otherwise _autoScroller stays null and every
					// handler skips it.
					if (rootDesigner is ReportDefinitionDesigner)
					{
						_autoScroller = new AutoScrollingBehavior(
							rootDesigner as ReportDefinitionDesigner,
							OnAutoScroll
							);
					}
				}
				_designSurfaceConstraintsService = designSurfaceConstraintsService;
				SurfaceConstraints = NullSurface.Instance;
			}

			/// <summary>
			/// Called by the auto-scroller with the scroll amount. The sum is reset on mouse down
			/// and drag enter.
			/// </summary>
			private void OnAutoScroll(Size delta)
			{
				_moveDelta += delta;
			}

			internal override void OnMouseSizeCapture(Glyph glyph, MouseSizeCaptureEventArgs captureEvent)
			{
				if (_autoScroller != null)
					_autoScroller.OnMouseSizeCapture(glyph, captureEvent);
				TrackingInfo = new MouseTrackingInfo(glyph, captureEvent);
			}

			public override void OnLoseCapture(Glyph glyph, EventArgs eventArgs)
			{
				if (_autoScroller != null)
					_autoScroller.OnLoseCapture(glyph, eventArgs);
				EndMove();
			}

			public override bool OnMouseDown(Glyph glyph, MouseButtons button, Point mouseLoc)
			{
				// If the auto-scroller handles the press, no move starts.
				if (_autoScroller != null && _autoScroller.OnMouseDown(glyph, button, mouseLoc))
					return true;
				if (button != MouseButtons.Left) return false;
				// Only a left click on a control body glyph or a fixed-size glyph begins a move.
				if (!(glyph is ControlBodyGlyph || glyph is FixedSizeGlyph)) return false;

				_moveDelta = Size.Empty; DragFromToolBox = false; SurfaceConstraints = CreateSurfaceConstraints(glyph);

				HitTestPoints hitTestPoint = glyph.GetHitTestPoints(mouseLoc);
				// A press on nothing or on the border counts as a move when the glyph shows the
				// SizeAll cursor at that point.
				if (hitTestPoint == HitTestPoints.HitNull || hitTestPoint == HitTestPoints.HitBorder)
				{
					if (glyph.GetHitTest(mouseLoc) == Cursors.SizeAll)
						hitTestPoint = HitTestPoints.HitMove;
				}

				// For a control body the whole selection moves, with the primary glyph first; a
				// fixed-size glyph moves alone.
				Glyph[] glyphs = glyph is ControlBodyGlyph ? GetSelectedGlyphs().ToArray() : new[] { glyph };
				SurfaceConstraints.BeginMove(glyphs, hitTestPoint);
				return true;
			}

			public override bool OnMouseUp(Glyph glyph, MouseButtons button)
			{
				if (_autoScroller != null && _autoScroller.OnMouseUp(glyph, button))
					return true;
				EndMove();
				return true;
			}
			/// <summary>
			/// Auto-scrolling is skipped when the primary selection is a GridRowColumn. Work is
			/// done only when size tracking is active and the mouse has actually moved; otherwise
			/// the method returns true without changes.
			/// </summary>
			public override bool OnMouseMove(Glyph glyph, MouseButtons button, Point mouseLocation)
			{
				var selection = _designSurfaceConstraintsService.SelectionService.PrimarySelection;
				if (!(selection as ReportItemCustomTypeDescriptor is GridRowColumn))
				{
					if (_autoScroller != null && _autoScroller.OnMouseMove(glyph, button, mouseLocation))
						return true;
				}
				if (TrackingInfo.TrackSize && TrackingInfo.LastLocation != mouseLocation)
				{
					if (SurfaceConstraints == null)
					{
						Trace.TraceError("Invalid SurfaceConstraints");
						return false;
					}
					Size delta = new Size(
						TrackingInfo.GetHorizontalSizeChange(mouseLocation),
						TrackingInfo.GetVerticalSizeChange(mouseLocation)
						);
					// Example: a 10 px size change plus 5 px of accumulated scroll gives 15 px
					// before conversion to twips.
					delta += _moveDelta;

					SizeF deltaTwips = _designSurfaceConstraintsService.ConversionService.ToDesignTwips(delta);
					SizeF result = SurfaceConstraints.MoveControls(deltaTwips, GetMoveControlsOptions());
					_designSurfaceConstraintsService.ConstrainedDelta = result;
					// Only the combined grid-and-line surface reports line snapping; any other
					// surface clears the flag.
					if (SurfaceConstraints is SnapGridLinesSurface)
					{
						_designSurfaceConstraintsService.IsSnappingToLine = ((SnapGridLinesSurface)SurfaceConstraints).IsSnappingToLine;
					}
					else
					{
						_designSurfaceConstraintsService.IsSnappingToLine = false;
					}

					// Remembered so that an unchanged position on the next event is ignored.
					TrackingInfo.LastLocation = mouseLocation;
					return true;
				}
				return true;
			}

			/// <summary>
			/// Starts tracking at the point where the drag entered. A toolbox item is marked and
			/// begins a move with the placeholder snap provider only if its category is ReportItem;
			/// any other category returns without building a surface.
			/// </summary>
			public override void OnDragEnter(Glyph glyph, DragEventArgs dragEventArgs)
			{
				if (_autoScroller != null)
					_autoScroller.OnDragEnter(glyph, dragEventArgs);
				_moveDelta = Size.Empty;
				TrackingInfo = new MouseTrackingInfo(new Point(dragEventArgs.X, dragEventArgs.Y));
				var dragDropInfo = new DragDropInfo(this, glyph, dragEventArgs, false);
				if (dragDropInfo.DataObjectNavigator != null
					&& dragDropInfo.Glyphs == null
					&& dragDropInfo.ContainerGlyph != null
					&& dragDropInfo.ContainerGlyph.ComponentDesigner != null)
				{
					//dragging from the toolbox
					if (dragDropInfo.DataObjectNavigator.ObjectCategory != DataObjectNavigator.Category.ReportItem)
					{
						return;
					}
					DragFromToolBox = true;
					// false skips the selection check when building the surface.
					SurfaceConstraints = CreateSurfaceConstraints(glyph, false);
					SurfaceConstraints.BeginMove(new ISnapPointProvider[] { _dragSnapPoint }, HitTestPoints.HitMove);
				}
			}

			/// <summary>
			/// Clears decorations and drops the surface without calling EndMove, so the tracking
			/// info is left as it is.
			/// </summary>
			public override void OnDragDrop(Glyph glyph, DragEventArgs e)
			{
				if (_autoScroller != null)
					_autoScroller.OnDragDrop(glyph, e);
				_designSurfaceConstraintsService.DecorationLayer.Clear();
				SurfaceConstraints = NullSurface.Instance;
			}

			public override void OnDragOver(Glyph glyph, DragEventArgs e)
			{
				if (_autoScroller != null)
					_autoScroller.OnDragOver(glyph, e);
				Point dragOverPoint = new Point(e.X, e.Y);
				// By default the delta is measured from where the drag entered.
				Size delta = new Size(dragOverPoint.X - TrackingInfo.Point.X, dragOverPoint.Y - TrackingInfo.Point.Y);
				if (TrackingInfo.TrackMove && TrackingInfo.LastLocation != dragOverPoint)
				{
					// For toolbox items or dragged PageReportItem data, the delta is measured from
					// the glyph's location instead. The surface is also rebuilt, and the
					// placeholder bounds are set from the container's child offset and the
					// preferred size of the dragged type, in twips.
					if (DragFromToolBox || e.Data.GetDataPresent(typeof(PageReportItem)))
					{
						delta = new Size(dragOverPoint.X - glyph.Bounds.Location.X, dragOverPoint.Y - glyph.Bounds.Location.Y);
						EnsureSurfaceConstraints(dragOverPoint, glyph);
						ReportComponentDesigner designer = glyph.ComponentDesigner as ReportComponentDesigner;
						// Without a designer, the offset and size are empty, so the placeholder
						// has zero size at the origin.
						var locationOffset = designer == null ? SizeF.Empty : designer.GetReportOffsetForChild(null);
						DesignSize size = designer != null
							? GetPreferableSize(GetDragItemType(e), designer)
							: new DesignSize();
						_dragSnapPoint.ContainerDesigner = designer;
						_dragSnapPoint.Bounds = new RectangleF(
							new PointF(locationOffset.Width, locationOffset.Height),
							new SizeF(size.Width.ToTwips(), size.Height.ToTwips()));
					}
					delta += _moveDelta;

					var deltaTwips = _designSurfaceConstraintsService.ConversionService.ToDesignTwips(delta);
					var resultingDeltaTwips = SurfaceConstraints.MoveControls(deltaTwips, GetMoveControlsOptions());
					_designSurfaceConstraintsService.ConstrainedDelta = resultingDeltaTwips;

					if (SurfaceConstraints is SnapGridLinesSurface)
					{
						_designSurfaceConstraintsService.IsSnappingToLine = ((SnapGridLinesSurface)SurfaceConstraints).IsSnappingToLine;
					}
					else
					{
						_designSurfaceConstraintsService.IsSnappingToLine = false;
					}

				}
			}

			public override void OnDragLeave(Glyph glyph, EventArgs eventArgs)
			{
				if (_autoScroller != null)
					_autoScroller.OnDragLeave(glyph, eventArgs);
				base.OnDragLeave(glyph, eventArgs);
			}

			/// <summary>
			/// Shared by mouse up and lose capture: clears decorations and ends the surface's move.
			/// It then resets the surface and tracking info so the next operation starts fresh.
			/// </summary>
			private void EndMove()
			{
				_designSurfaceConstraintsService.DecorationLayer.Clear();
				if (SurfaceConstraints != null)
				{
					SurfaceConstraints.EndMove();
				}
				SurfaceConstraints = NullSurface.Instance;
				TrackingInfo = new MouseTrackingInfo();
			}

			/// <summary>
			/// Restarts tracking at the given location and builds a new surface without the
			/// selection check. That surface then begins a move with the placeholder provider.
			/// </summary>
			private void EnsureSurfaceConstraints(Point location, Glyph glyph)
			{
				if (!(glyph.Component is ReportItem))
				{
					SurfaceConstraints = NullSurface.Instance;
				}
				TrackingInfo = new MouseTrackingInfo(location);
				SurfaceConstraints = CreateSurfaceConstraints(glyph, false);
				SurfaceConstraints.BeginMove(new ISnapPointProvider[] { _dragSnapPoint }, HitTestPoints.HitMove);
			}

			/// <summary>
			/// Resolves the dragged object's type through the data object service; the result
			/// selects the preferred size.
			/// </summary>
			private Type GetDragItemType(DragEventArgs dragEventArgs)
			{
				var dragItemsProvider = Utils.GetService<IDataObjectService>(_designSurfaceConstraintsService.ServiceProvider, "IDataObjectService");
				return dragItemsProvider.GetDataObjectNavigator(dragEventArgs.Data).ObjectType;
			}

			/// <summary>
			/// Returns the glyphs of selected ReportComponents with the primary selection's glyph
			/// at index 0. If the primary selection is not a ReportItem, it returns an empty list.
			/// The primary glyph is removed first so it is not listed twice.
			/// </summary>
			private List<Glyph> GetSelectedGlyphs()
			{
				var selectedComponents = _designSurfaceConstraintsService.SelectionService.GetSelectedComponents();
				var selectedGlyphs = new List<Glyph>(selectedComponents.Count);
				Glyph primarySelectionGlyph = GetPrimarySelectionGlyph();
				if (primarySelectionGlyph == null)
					return new List<Glyph>(0);
				selectedComponents.Cast<object>().ForEach(o =>
				{
					if (o is ReportComponent)
						selectedGlyphs.Add(Utils.GetGlyph((ReportComponent)o));
				});
				selectedGlyphs.Remove(primarySelectionGlyph);
				selectedGlyphs.Insert(0, primarySelectionGlyph);
				return selectedGlyphs;
			}

			private Glyph GetPrimarySelectionGlyph()
			{
				var reportItem = _designSurfaceConstraintsService.SelectionService.PrimarySelection as ReportItem;
				if (reportItem != null)
				{
					return Utils.GetGlyph(reportItem);
				}
				return null;
			}

			/// <summary>
			/// This form requires a non-empty selection.
			/// </summary>
			private IDesignSurface CreateSurfaceConstraints(Glyph glyph)
			{
				return CreateSurfaceConstraints(glyph, true);
			}

			/// <summary>
			/// Returns NullSurface (no snapping) for a missing glyph or component, a fixed page or
			/// map template selector glyph, an empty selection when one is required, a root that is
			/// not a PageReport, or a report without a ReportDesigner. Otherwise the designer's
			/// snap flags choose the constraint type, and both flags together give GridLine.
			/// </summary>
			private IDesignSurface CreateSurfaceConstraints(Glyph glyph, bool useSelection)
			{
				if (glyph == null || glyph.Component == null) return NullSurface.Instance;

				if (glyph is FixedPageDesigner.FixedPageGlyph)
				{
					return NullSurface.Instance;
				}
				if (glyph is MapTemplateSelectorGlyph)
				{
					return NullSurface.Instance;
				}

				if (useSelection && GetSelectedGlyphs().Count == 0)
				{
					return NullSurface.Instance;
				}

				var pageReport = _designSurfaceConstraintsService.DesignerHost.RootComponent as PageReport;
				if (pageReport == null)
				{
					return NullSurface.Instance;
				}

				var designer = _designSurfaceConstraintsService.DesignerHost.GetDesigner(pageReport.Report) as ReportDesigner;
				if (designer == null)
				{
					return NullSurface.Instance;
				}
				if (designer.SnapToGrid && designer.SnapToLines)
				{
					return CreateSurfaceConstraints(glyph, ConstraintType.GridLine);
				}
				if (designer.SnapToGrid)
				{
					return CreateSurfaceConstraints(glyph, ConstraintType.Grid);
				}
				if (designer.SnapToLines)
				{
					return CreateSurfaceConstraints(glyph, ConstraintType.Line);
				}
				return NullSurface.Instance;
			}
			/// <summary>
			/// Pages, bodies and page headers/footers go straight to CreateConstraints. Any other
			/// component must be a ReportItem whose parent designer, or the glyph designer's
			/// parent, resolves and yields a container glyph.
			/// </summary>
			private IDesignSurface CreateSurfaceConstraints(Glyph glyph, ConstraintType constraintType)
			{
				if (glyph is FixedPageDesigner.PageGlyph)
				{
					return CreateConstraints(glyph, constraintType);
				}
				if ((glyph.Component is Body) || (glyph.Component is PageHeaderFooter))
				{
					return CreateConstraints(glyph, constraintType);
				}
				var reportItem = glyph.Component as ReportItem;
				if (reportItem == null)
				{
					return NullSurface.Instance;
				}

				var designer = _designSurfaceConstraintsService.DesignerHost.GetDesigner(reportItem.Parent) as ReportComponentDesigner ?? glyph.ComponentDesigner.Parent as ReportComponentDesigner;
				if (designer == null)
				{
					return NullSurface.Instance;
				}
				if (Utils.GetContainerGlyph(glyph, designer) == null)
				{
					return NullSurface.Instance;
				}
				return CreateConstraints(glyph, constraintType);
			}

			/// <summary>
			/// Grid snapping takes only the site, while the line surfaces take a container glyph.
			/// That is the glyph itself for a body or header/footer; otherwise it is found through
			/// the parent designer.
			/// </summary>
			private IDesignSurface CreateConstraints(Glyph glyph, ConstraintType constraintType)
			{
				var site = glyph.Component.Site;
				Glyph containerGlyph;
				if ((glyph.Component is Body) || (glyph.Component is PageHeaderFooter))
				{
					containerGlyph = glyph;
				}
				else
				{
					ReportComponentDesigner reportItemDesigner = null;
					var reportItem = glyph.Component as ReportItem;
					if (reportItem != null)
						reportItemDesigner = _designSurfaceConstraintsService.DesignerHost.GetDesigner(reportItem.Parent) as ReportComponentDesigner;
					reportItemDesigner = reportItemDesigner ?? glyph.ComponentDesigner.Parent as ReportComponentDesigner;
					containerGlyph = Utils.GetContainerGlyph(glyph, reportItemDesigner);
				}
				switch (constraintType)
				{
					case ConstraintType.Grid:
						return new GridSurface(site);
					case ConstraintType.Line:
						return new SnapLineSurface(containerGlyph);
					case ConstraintType.GridLine:
						return new SnapGridLinesSurface(containerGlyph, site);
				}
				return NullSurface.Instance;
			}

			public bool TrackSizeChanged(Point mouseLocation)
			{
				return TrackingInfo.TrackSizeChanged(mouseLocation);
			}
		}
	}
}
