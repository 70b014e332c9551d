/*
 * Hosts the scrollable design canvas for a section report. It builds a cached flat list of surface
 * items, a title surface followed by a section surface for each report section, and stacks them
 * vertically into one paper sheet. It paints them scaled by Zoom and shifted by the scroll
 * position. Mouse, keyboard and drag input goes first to the end-user designer service when one
 * exists, then to an EventsSink whose behaviors group handles panning, resizing, selection and
 * text editing. Coordinate helpers convert between screen space, designer space (unzoomed pixels
 * from the canvas origin) and local space (relative to one surface item). Component change
 * notifications from the designer host drive repaints, layout recalculation, ruler updates and
 * rollback of layout changes that the designer service vetoes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.ArDesigner.Behaviors;
using GrapeCity.QuaveRen.Design.ArDesigner.ControlItems;
using GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer;
using GrapeCity.QuaveRen.Design.ArDesigner.DesignerSurface;
using GrapeCity.QuaveRen.Design.ArDesigner.Editor;
using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;
using GrapeCity.QuaveRen.Design.ArDesigner.Views;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Toolbar;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using DataDynamics.Globalization;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems
{
	/// <summary>
	/// Represents a viewport of the report.
	/// </summary>
	internal sealed class DesignSurfaceView : ScrollableView, IDecorationLayerSite, IActiveReportItem, IReportItem<SectionReport>, IReportItem, IColorableControl
	{
		/// <summary>
		/// Services taken from the designer host in SetDesignerHost; the change and selection
		/// handlers attached there are detached again in Dispose.
		/// </summary>
		private IComponentChangeService _componentChangeService;
		private ISelectionService _selectionService;
		private IDesignerHost _host;
		private ReportDesigner.ReportDesigner _reportDesigner;
		/// <summary>
		/// May stay null when the host offers no such service; EUDService repeats the lookup on
		/// each access while it is null.
		/// </summary>
		private IARDesignerService _endUserDesignerService;

		/// <summary>
		/// The one shared layer painted above all surface items in OnPaint; it is created by the
		/// first CreateDecorationLayer call and released once every wrapper has been removed.
		/// </summary>
		private DecorationLayer.DecorationLayer _decorationLayer;
		/// <summary>
		/// Wrappers handed out by CreateDecorationLayer; when this list becomes empty,
		/// _decorationLayer is set back to null.
		/// </summary>
		private readonly List<IDecorationLayer> _decorationLayers;

		private ColorTheme _colorTheme;

		/// <summary>
		/// Receives the forwarded input events; its Behavior is the group filled in the
		/// constructor.
		/// </summary>
		private readonly EventsSink _eventsSink;
		private readonly SectionEventsDispatcher _sectionEventsDispatcher;
		private readonly NudgeSelectionInterceptBehavior _nudgeSelectionInterceptor;
		private SectionReport _report;
		/// <summary>
		/// Alternating title and section surfaces in report section order. Null means stale:
		/// reading DesignSurfaceItems rebuilds it on demand.
		/// </summary>
		private List<IDesignSurfaceItem> _designSurfaceItems;
		private SelectionServiceAdapter _selectionServiceAdapter;
		/// <summary>
		/// Snap constraints built lazily by ContainerSurface and disposed by ResetContainerSurface
		/// whenever zoom or the relevant global settings change.
		/// </summary>
		private IDesignSurface _containerSurface;
		/// <summary>
		/// Used in place of a site name when CreateDefaultEventHandlerEud builds the script handler
		/// name for the report itself.
		/// </summary>
		private const string QuaveRenhortName = "ActiveReport";
		/// <summary>
		/// Section returned by PerformSelect when message 516 arrives in WndProc; ShowContextMenu
		/// uses it when message 123 follows.
		/// </summary>
		private ISectionItem _sectionWhereMouseDownOccured;
		/// <summary>
		/// Parameter whose Name is about to change, recorded in the ComponentChanging handler so
		/// the following ComponentChanged can check the new key for duplicates.
		/// </summary>
		private Parameter _parameterToChange;

        /// <summary>
        /// Default background around the paper; the theme may later replace BackColor through the
        /// element returned by GetElements.
        /// </summary>
        static readonly Color TableBackColor = Color.FromArgb(
                                        255,    //nWinAlpha = #FF
                                        0xAF,   //nWinRed = #AF
                                        0xB3,   //nWinGreen = #B3
                                        0xB8);  //nWinBlue = #B8

        static readonly Color MarginPenColor = Color.DarkGray;
        /// <summary>
        /// An instance field rather than static, since the theme's Border element overwrites it;
        /// OnPaint draws the paper outline with it.
        /// </summary>
        Color PaperBorderColor = Color.Black;

		/// <summary>
		/// Initializes a new instance of the <see cref="DesignSurfaceView"/> class.
		/// </summary>
		/// <param name="host">The host.</param>
		public DesignSurfaceView(IDesignerHost host)
		{
			// User painting with double buffering; OnPaint redraws paper, items, decorations and
			// border on every paint.
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            BackColor = TableBackColor;
			AllowDrop = true;
			_decorationLayers = new List<IDecorationLayer>();
			// Without a host, no services are cached and EUDService keeps returning null.
			if (host != null)
			{
				SetDesignerHost(host);
			}

			// The sink exists before the group so the group can be given it; the sink's Behavior
			// is then pointed back at the group.
			_eventsSink = new EventsSink(this, null);
			var mainBehavior = new BehaviorsGroup(_eventsSink);
			_eventsSink.Behavior = mainBehavior;
			// Behaviors are registered in this order; the nudge interceptor and the section
			// dispatcher are also kept in fields for the internal accessors further down.
			mainBehavior.Add(_nudgeSelectionInterceptor = new NudgeSelectionInterceptBehavior(mainBehavior));
			// Passing a lambda means each check reads the designer's current MouseMode, not the
			// value at construction time.
			mainBehavior.Add(new PanModeBehavior(() => _reportDesigner.MouseMode == MouseMode.Pan, this, mainBehavior));
			mainBehavior.Add(new PaperWidthBehavior(this, mainBehavior));
			mainBehavior.Add(new SectionHeightBehavior(this, mainBehavior));
			mainBehavior.Add(_sectionEventsDispatcher = new SectionEventsDispatcher(this, mainBehavior));
			mainBehavior.Add(new DragSelectBehavior(this, mainBehavior));
			mainBehavior.Add(new TextEditBehavior(_reportDesigner, mainBehavior));
			mainBehavior.Add(new DefaultSurfaceBehavior(this, mainBehavior));

            // Globals.PropertyChanged is a static event, so Dispose unsubscribes to keep the
            // static list from holding this view.
            Globals.PropertyChanged += OnGlobalPropertyChanged;
        }

        void OnGlobalPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Each of these settings affects snapping, so the cached container surface is dropped
            // and rebuilt from the new values on next access.
            if (e.PropertyName == "LayoutMode" || 
                e.PropertyName == "GridX" || 
                e.PropertyName == "GridY" || 
                e.PropertyName == "RulerUnits")
            {
                ResetContainerSurface();
            }
        }
        /// <summary>
        /// Two themable parts: the background writes BackColor and the border writes
        /// PaperBorderColor, which OnPaint uses for the paper outline.
        /// </summary>
        public IEnumerable<ColorableElement> GetElements()
        {
            return new ColorableElement[]
            {
                new ColorableElement() {
                            ControlType = ControlType.DesignerSurface,
                            ElementType = ElementType.Background,
                            ApplyColor = color => BackColor = color
                        },
                new ColorableElement() {
                            ControlType = ControlType.DesignerSurface,
                            ElementType = ElementType.Border,
                            ApplyColor = color => PaperBorderColor = color
                        }
            };
        }

        /// <summary>
        /// No child controls take part in theming.
        /// </summary>
        public IEnumerable<IColorableControl> GetChildControls()
        {
            return Enumerable.Empty<IColorableControl>();
        }
        public Action<IColorableControl> ReApplyColors { get; set; }

        private float _zoom = 1.0f;
		public event EventHandler<EventArgs> OnZoomChanged;
		public event EventHandler<EventArgs> OnInvalidateLayout;

		public float Zoom
		{
			get { return _zoom; }
			// After validation, layout and scroll bars are recalculated and OnZoomChanged is
			// raised. The container surface is then dropped because snap-line surfaces are built
			// with a 1/Zoom factor.
			set
			{
				ZoomValues.Validate(value, "Zoom");
				_zoom = value;
				InvalidateLayout();
				if (OnZoomChanged != null)
					OnZoomChanged(this, new EventArgs());
				ResetContainerSurface();
			}
		}

		/// <summary>
		/// Gets a <see cref="SectionSurface"/> of a specified section.
		/// </summary>
		/// <param name="section">A section.</param>
		/// <returns>A <see cref="SectionSurface"/> associated with the supplied section.</returns>
		public SectionSurface GetSectionSurface(Section section)
		{
			// Returns null when no surface shows the section, for example when no report is set.
			return DesignSurfaceItems.OfType<SectionSurface>().FirstOrDefault(surface => surface.Section == section);
		}

		/// <summary>
		/// Gets a <see cref="SectionSurface"/> of a specified section.
		/// </summary>
		/// <param name="section">A section item from which it is possible to extract a report section to get section surface.</param>
		/// <returns>A <see cref="SectionSurface"/> associated with the supplied section.</returns>
		public SectionSurface GetSectionSurface(ISectionItem section)
		{
			if (section == null)
				throw new ArgumentNullException("section");
			return GetSectionSurface(section.ReportItem);
		}

		/// <summary>
		/// Reading Items rebuilds the cache first when it is stale.
		/// </summary>
		public IList<IDesignSurfaceItem> Items { get { return DesignSurfaceItems; } }

		public ColorTheme ColorTheme
		{
			get { return _colorTheme; }
			set
			{
				// Only an actual change triggers a repaint.
				if (_colorTheme != value)
				{
					_colorTheme = value;
					Invalidate();
				}
			}
		}

		public ReportDesignerView DesignerView
		{
			// Null when the parent is not a ReportDesignerView.
			get { return Parent as ReportDesignerView; }
		}

		public IDesignerHost DesignerHost
		{
			get { return _host; }
		}

		public SelectionServiceAdapter SelectionService
		{
			get
			{
				// Created on first access with the host and this view; later calls reuse it.
				if (_selectionServiceAdapter == null)
					_selectionServiceAdapter = new SelectionServiceAdapter(DesignerHost, this);
				return _selectionServiceAdapter;
			}
		}

		/// <summary>
		/// Gets lowest coordinate on surface which currently in use
		/// </summary>
		public int LastVerticalPos
		{
			get
			{
				// Largest Bottom among all items, in designer coordinates, or 0 when there are
				// none. A title at Y=16 with height 20 followed by a section at Y=36 with height
				// 96 gives 132.
				return DesignSurfaceItems.Aggregate(0, (current, item) => Math.Max(current, item.Bounds.Bottom));
			}
		}

		public void DoDefaultAction(IComponent control)
		{
			// Uses the event binding service when the host provides one; otherwise the handler is
			// located in the built-in script editor.
			if (_host.GetService(typeof(IEventBindingService)) is IEventBindingService)
			{
				CreateDefaultEventHandler(control);
			}
			else
			{
				CreateDefaultEventHandlerEud(control);
			}
		}

		public bool IsSectionExpanded(SectionSurface surface)
		{
			return IsSectionExpanded(surface.Section);
		}

		public bool IsSectionExpanded(Section section)
		{
			var titleSurface = GetSectionTitle(section);
			// A section with no title surface counts as expanded.
			return titleSurface == null || titleSurface.Expanded;
		}

		public SectionTitleSurface GetSectionTitle(Section section)
		{
			return DesignSurfaceItems.OfType<SectionTitleSurface>().FirstOrDefault(t => t.Section == section);
		}

		public void InvalidateLayout()
		{
			// RecalcLayout refreshes item bounds and _scrollableArea before the scroll bars are
			// recalculated from them.
			RecalcLayout();
			RecalcScrollBars();
			if (OnInvalidateLayout != null)
				OnInvalidateLayout(this, new EventArgs());
		}

		public void Invalidate(IDesignSurfaceItem surfaceItem)
		{
			if (surfaceItem == null)
			{
				throw new ArgumentNullException("surfaceItem");
			}

			// Both corners are mapped from the item's local space to view coordinates; only the
			// part inside DisplayRectangle is repainted.
			var screenPoint = LocalToScreen(surfaceItem, new Point(0, 0));
			var screenPoint2 = LocalToScreen(surfaceItem, (Point)surfaceItem.Bounds.Size);
			var screenRect = Rectangle.FromLTRB(screenPoint.X, screenPoint.Y, screenPoint2.X, screenPoint2.Y);
			var rectToInvalidate = Rectangle.Intersect(screenRect, DisplayRectangle);
			Invalidate(rectToInvalidate);
		}

		public void Invalidate(IControlItem controlItem)
		{
			if (controlItem == null)
			{
				throw new ArgumentNullException("controlItem");
			}

			// A cross-section control has one view per spanned section, so each view's rectangle
			// is repainted separately.
			foreach (var view in GetControlViews(controlItem))
			{
				var controlRect = view.Bounds;
				var screenPoint = LocalToScreen(view.Surface, controlRect.Location);
				var screenPoint2 = LocalToScreen(view.Surface, controlRect.Location + controlRect.Size);
				var screenRect = Rectangle.FromLTRB(screenPoint.X, screenPoint.Y, screenPoint2.X, screenPoint2.Y);
				var rectToInvalidate = Rectangle.Intersect(screenRect, DisplayRectangle);
				Invalidate(rectToInvalidate);
			}
		}

		public void Invalidate(IEnumerable<IControlItem> controlItems)
		{
			foreach (var ci in controlItems)
			{
				Invalidate(ci);
			}
		}

		/// <summary>
		/// Finds the surface under the point. A section surface may report a control hit; otherwise
		/// the surface itself is the hit. The result is HitTestInfo.Empty when no surface contains
		/// the point.
		/// </summary>
		public HitTestInfo HitTest(Point screenPoint)
		{
			IDesignSurfaceItem item;
			var hitTest = HitTestInfo.Empty;
			var localPoint = ScreenToLocal(screenPoint, out item);
			if (item != null)
			{
				var sectionView = item as SectionSurface;
				if (sectionView != null)
				{
					hitTest = sectionView.GetHitTest(localPoint);
				}
				if (hitTest.IsEmpty)
				{
					hitTest = HitTestInfo.ForSurface(item);
				}
			}
			return hitTest;
		}

		#region implementing scrolling
		/// <summary>
		/// Retrieves the size of the scrollable area.
		/// </summary>
		protected override Size ScrollableArea
		{
			get
			{
				return _scrollableArea;
			}
		}
		private Size _scrollableArea;
		private const int PaperEdgeDistance = 16;

		/// <summary>
		/// Stacks items downward from PaperEdgeDistance, all as wide as the print width in pixels.
		/// A title takes titleHeight and records its Expanded flag. The section that follows gets
		/// its height in pixels only if that flag was set, otherwise 0. Example at 96 dpi: a print
		/// width of 6.5 in gives width 624, and a 1 in section under an expanded title gets height
		/// 96.
		/// </summary>
		private void RecalcLayout()
		{
			// Dividing by Zoom keeps the painted title near the font height plus 5 once the
			// painter scales by Zoom. With Font.Height 13 and Zoom 2, 18/2 is 9, plus 1 gives 10
			// designer pixels.
			var titleHeight = (int)((Font.Height + 5) / Zoom) + 1;
			var expanded = true;
			var width = (int)Math.Ceiling(Globals.dpiX * ((IActiveReportItem)this).PrintWidth);
			var v = 0;
			foreach (var item in DesignSurfaceItems)
			{
				if (item is SectionTitleSurface)
				{
					var height = titleHeight;
					expanded = (item as SectionTitleSurface).Expanded;
					item.Bounds = new Rectangle(PaperEdgeDistance, PaperEdgeDistance + v, width, height);
				}
				else if (item is SectionSurface)
				{
					var height = 0;
					if (expanded)
					{
						height = (int)Math.Round((item as SectionSurface).Section.Height * Globals.dpiY);
					}
					// The flag is reset so a section is only collapsed by the title directly above
					// it.
					expanded = true;
					item.Bounds = new Rectangle(PaperEdgeDistance, PaperEdgeDistance + v, width, height);
				}
				v += item.Bounds.Height;
			}

			// The sheet spans all items; the scrollable area adds PaperEdgeDistance on each side,
			// then scales. Width 624, height 400 and Zoom 1.5 give (656*1.5, 432*1.5) = (984,
			// 648).
			_paperSheetArea = new Rectangle(PaperEdgeDistance, PaperEdgeDistance, width, v);
			_scrollableArea = new Size(
				(int)((_paperSheetArea.Width + PaperEdgeDistance * 2) * Zoom),
				(int)((_paperSheetArea.Height + PaperEdgeDistance * 2) * Zoom)
			);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Paints in this order: white paper, then each item, then the decoration layer, and
			// finally the paper border on top.
			base.OnPaint(e);
            DrawPaper(e);

            if (_report == null)
				return;
			var graphics = e.Graphics;
			foreach (IDesignSurfaceItem item in DesignSurfaceItems)
			{
				// Saving and restoring per item keeps one item's clip and transform from leaking
				// into the next.
				var savedState = graphics.Save();

                IDesignSurfaceItem surfaceItem = item;
                // The clip is the item's zoomed bounds moved by the scroll offset and narrowed to
                // the display area and the region being repainted.
                var clipRect = new RectangleF(surfaceItem.Bounds.X * Zoom, surfaceItem.Bounds.Y * Zoom, surfaceItem.Bounds.Width * Zoom, surfaceItem.Bounds.Height * Zoom);
				clipRect.Offset(ScrollPosition.X, ScrollPosition.Y);
				clipRect.Intersect(DisplayRectangle);
				clipRect.Intersect(e.ClipRectangle);
				graphics.SetClip(clipRect);
                // Render works in the item's local coordinates; this matrix scales by Zoom and
                // moves local (0,0) to the item's corner on the view.
                var transform = new Matrix(Zoom, 0, 0, Zoom, surfaceItem.Bounds.Location.X * Zoom + ScrollPosition.X + DisplayRectangle.X, surfaceItem.Bounds.Location.Y * Zoom + ScrollPosition.Y);
				graphics.Transform = transform;

                surfaceItem.Render(graphics);

				graphics.Restore(savedState);
			}
			if (_decorationLayer != null)
			{
				var graphicsState = e.Graphics.Save();
				// Decorations are in designer coordinates, so only zoom and scroll apply, with no
				// item offset.
				var transform = new Matrix(
					Zoom,
					0f,
					0f,
					Zoom,
					ScrollPosition.X,
					ScrollPosition.Y
				);
				graphics.Transform = transform;
				_decorationLayer.Render(graphics);
				graphics.Restore(graphicsState);
			}

			// PaperRect excludes scrolling, so the offset is added here as in DrawPaper.
			var marginRect = PaperRect;
			marginRect.Offset(ScrollPosition.X, ScrollPosition.Y);
			using (var MarginPen = new Pen(PaperBorderColor, 1))
			{
				e.Graphics.DrawRectangle(MarginPen, marginRect);
			}
		}

		internal Rectangle PaperRect
		{
			get
			{
				// Rectangle.Ceiling rounds the zoomed sheet outward; callers add ScrollPosition
				// themselves.
				return Rectangle.Ceiling(new RectangleF(_paperSheetArea.X * Zoom, _paperSheetArea.Y * Zoom, _paperSheetArea.Width * Zoom, _paperSheetArea.Height * Zoom));
			}
		}
		private Rectangle _paperSheetArea;

		private void DrawPaper(PaintEventArgs pe)
		{
			// The fill is limited to the display area.
			var sheetRect = PaperRect;
			sheetRect.Offset(ScrollPosition.X, ScrollPosition.Y);
			sheetRect = Rectangle.Intersect(sheetRect, DisplayRectangle);
			pe.Graphics.FillRectangle(Brushes.White, sheetRect);
		}
		#endregion

		#region context menu stuff
		[PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
		protected override void WndProc(ref Message m)
		{
			// Coordinates are unpacked from LParam as signed values, so negative points survive.
			var pt = new Point(ReportComponentTray.SignedLOWORD(m.LParam), ReportComponentTray.SignedHIWORD(m.LParam));
			var msg = m.Msg;
			// Message 516 closes any in-place editor and selects what lies under the point before
			// default processing runs, so the selection is set before any menu appears.
			if (msg == 516)
			{
				if (_reportDesigner != null && _reportDesigner.HasEditModeControl)
				{
					_reportDesigner.ExitEditMode();
				}
				_sectionWhereMouseDownOccured = PerformSelect(pt);
			}
			else if (msg == 123)
			{
				// When both coordinates are negative, the menu is anchored at the primary
				// selection instead of the pointer.
				if (pt.X < 0 && pt.Y < 0)
					pt = GetPrimarySelectionScreenLocation();
				ShowContextMenu(pt, _sectionWhereMouseDownOccured);
			}

			// Exceptions from default processing are written to the trace as warnings and not
			// rethrown.
			try
			{
				base.WndProc(ref m);
			}
			catch (Exception ex)
			{
				Trace.TraceWarning(ex.Message);
			}
		}

		private Point GetPrimarySelectionScreenLocation()
		{
			// For a selected control, the result is its location inside its section surface. For a
			// selected section, it is the surface's top-left corner. Otherwise it is the view
			// origin, each converted to screen coordinates.
			Point loc = new Point();
			ISelectionService selSvc = _host.GetService(typeof(ISelectionService)) as ISelectionService;
			if (selSvc != null)
			{
				ARControl ctrl = selSvc.PrimarySelection as ARControl;
				Section section;
				Point pt;
				if (ctrl != null)
				{
					section = ctrl.Parent as Section;
					pt = this.GetSectionSurface(section).ReportToLocal(ctrl.Location);
				}
				else
				{
					section = selSvc.PrimarySelection as Section;
					pt = new Point();
				}
				if (section != null)
				{
					loc = LocalToScreen(GetSectionSurface(section), pt);
				}
			}
			return this.PointToScreen(loc);
		}

		/// <summary>
		/// Selects an unselected control under the point, or the section of a hit section or title,
		/// or this view when nothing else is hit. Returns that section, or null for controls, empty
		/// area, disabled surfaces and pan mode.
		/// </summary>
		private ISectionItem PerformSelect(Point pt)
		{
			ISectionItem sectionItem = null;
			IReportItem itemToSelect = null;
			HitTestInfo testInfo = HitTest(pt);

			var disabled = testInfo.Surface as SurfaceItemBase;
			if (disabled != null && disabled.IsDisabled)
				return null;

			if (_reportDesigner != null && _reportDesigner.MouseMode == MouseMode.Pan)
				return null;

			if (testInfo.ControlItem != null)
			{
				// Clicking an already selected control keeps the current selection unchanged.
				if (!this.SelectionService.IsSelected(testInfo.ControlItem))
					itemToSelect = testInfo.ControlItem;
			}
			else if (testInfo.Surface is SectionSurface || testInfo.Surface is SectionTitleSurface)
			{
				if (testInfo.Surface is SectionSurface)
					sectionItem = (SectionSurface)testInfo.Surface;
				// A hit on a title selects the section surface below it, not the title.
				if (testInfo.Surface is SectionTitleSurface)
					sectionItem = this.GetSectionSurface(((SectionTitleSurface)testInfo.Surface).Section);
				itemToSelect = sectionItem;
			}
			else
			{
				itemToSelect = this;
			}
			if (itemToSelect != null)
				this.SelectionService.SetSelected(new[] { itemToSelect });
			return sectionItem;
		}

		/// <summary>
		/// Chooses among the designer menus: the section menu when the given section is selected,
		/// otherwise the section or object menu depending on whether this view is selected. The
		/// designer service can set handled to suppress the built-in menu.
		/// </summary>
		private void ShowContextMenu(Point pt, ISectionItem section)
		{
			// pt arrives in screen coordinates and is turned into client coordinates only for the
			// hit test; the menu service receives the screen point.
			var clientPoint = PointToClient(pt);
			var testInfo = HitTest(clientPoint);
			IMenuCommandService menuSvc = _host.GetService(typeof(IMenuCommandService)) as IMenuCommandService;
			ReportDesigner.ReportDesigner activeReportDesigner = _host.GetDesigner(_host.RootComponent) as ReportDesigner.ReportDesigner;

			if (menuSvc == null || activeReportDesigner == null)
				return;

			//don't generate context menu for disabled part
			var disab = testInfo.Surface as SurfaceItemBase;
			if (disab != null && disab.IsDisabled)
				return;

			// Recorded before the inherited-section check, so it is set even when no menu is
			// shown.
			activeReportDesigner.CurrentContextMenuControl = this;
			var handled = false;
			// Inherited sections get no menu at all.
			if (section != null && section.IsInherited)
			{
				return;
			}

			bool b = false;
			if (section != null)
			{
				b = SelectionService.IsSelected(section);
			}

			if (b)
			{
				if (EUDService != null)
				{
					EUDService.OnContextMenuOpen(section.ReportItem, ContextMenuTypes.Section, ref handled);
				}
				if (!handled)
				{
					try
					{
						// If the custom command cannot be shown, the catch falls back to a
						// standard menu from MenuCommands.
						menuSvc.ShowContextMenu(ARMenuCommands.SelectedSectionMenu, pt.X, pt.Y);
					}
					catch (System.Exception)
					{
						menuSvc.ShowContextMenu(MenuCommands.ContainerMenu, pt.X, pt.Y);
					}
				}
			}
			else
			{
				if (EUDService != null && _report != null)
				{
					var control = testInfo.ControlItem;
					if (control == null)
					{
						EUDService.OnContextMenuOpen(_report, ContextMenuTypes.Report, ref handled);
					}
					else
					{
						EUDService.OnContextMenuOpen(control.ReportItem, ContextMenuTypes.Control, ref handled);
					}
				}
				if (!handled)
				{
					try
					{
						if (SelectionService.IsSelected(this))
						{
							menuSvc.ShowContextMenu(ARMenuCommands.SelectedSectionMenu, pt.X, pt.Y);
						}
						else
						{
							menuSvc.ShowContextMenu(ARMenuCommands.SelectedObjectMenu, pt.X, pt.Y);
						}
					}
					catch (System.Exception)
					{
						menuSvc.ShowContextMenu(MenuCommands.SelectionMenu, pt.X, pt.Y);
					}
				}
			}
		}
		#endregion

		#region component double-clicking
		/// <summary>
		/// For each selected component with a writable default-event property, it reuses the bound
		/// name if it matches a compatible method; otherwise it writes a name, creating a unique
		/// one when none was set. All writes share one transaction. The event of the last such
		/// component is then shown for control.
		/// </summary>
		private void CreateDefaultEventHandler(IComponent control)
		{
			ICollection components = _selectionService.GetSelectedComponents();

			IEventBindingService eps = _host.GetService(typeof(IEventBindingService)) as IEventBindingService;
			EventDescriptor chosenEvent = null;
			PropertyDescriptor chosenProp = null;
			string chosenMethodName = null;
			DesignerTransaction dt = null;

			try
			{
				foreach (object obj in components)
				{
					var comp = obj as IComponent;
					if (comp != null)
					{
						EventDescriptor defEvent = TypeDescriptor.GetDefaultEvent(obj);
						if (defEvent != null && eps != null)
						{
							chosenProp = eps.GetEventProperty(defEvent);
						}
						if ((chosenProp != null) && !chosenProp.IsReadOnly)
						{
							try
							{
								// Created on first need, so no transaction is opened when no
								// component qualifies.
								if (dt == null)
								{
									dt = _host.CreateTransaction(string.Format(CommonResources.DoDefaultActionTransAction, chosenProp.Name));
								}
							}
							catch (CheckoutException ex)
							{
								// A cancelled checkout ends the method quietly; any other checkout
								// failure propagates.
								if (ex == CheckoutException.Canceled)
								{
									return;
								}
								throw;
							}

							var createNewHandler = true;
							string methodName = chosenProp.GetValue(obj) as string;
							if (methodName == null)
							{
								methodName = eps.CreateUniqueMethodName((IComponent)obj, defEvent);
							}
							else
							{
								// An existing name counts as bound only if it appears among the
								// compatible methods; otherwise that same name is written back to
								// the property.
								var compatibleMethods = eps.GetCompatibleMethods(defEvent);
								foreach (string name in compatibleMethods)
								{
									if (methodName == name)
									{
										createNewHandler = false;
										break;
									}
								}
							}

							if (createNewHandler)
							{
								chosenProp.SetValue(obj, methodName);
							}

							chosenEvent = defEvent;
							chosenMethodName = methodName;
						}
					}
				}
			}
			finally
			{
				// Committing in finally closes the transaction even if a later step throws.
				if (dt != null)
					dt.Commit();
			}

			// Show code. We want to do this outside of the transaction
			// because ShowCode requires that we not have an open transaction.
			if ((chosenMethodName != null) && (chosenEvent != null))
			{
				eps.ShowCode(control, chosenEvent);
			}
		}

        /// <summary>
        /// Builds the handler name from the site name, or QuaveRenhortName for the report, plus an
        /// underscore and the default event name. It then switches to the script tab and navigates
        /// there. A component sited as textBox1 whose default event is Click gives textBox1_Click.
        /// </summary>
        void CreateDefaultEventHandlerEud(IComponent control)
		{
			// With scripting disabled, nothing happens.
			if (!EUDService.EnableScripting) return;

			EventDescriptor defaultEvent = TypeDescriptor.GetDefaultEvent(control);
			if (defaultEvent == null) return;

			string codeFormat = (control is SectionReport ? QuaveRenhortName : control.Site.Name) + "_" + defaultEvent.Name;
			var designer = _reportDesigner.GetView(ViewTechnology.Default) as ReportDesignerMain;
			if (designer == null) return;
			var se = designer.ScriptEditor;
			if (se == null) return;
			designer.SelectedDesignerTab = DesignerTab.Script;
			se.Focus();
			se.Navigate(codeFormat);
		}
		#endregion
		#region helper functions
		/// <summary>
		/// Designer to view coordinates: scale by Zoom, then add the scroll offset. With Zoom 2 and
		/// ScrollPosition (-50, 0), the designer point (100, 40) maps to (150, 80).
		/// </summary>
		public Rectangle DesignerToScreen(Rectangle rect)
		{
			return Rectangle.Round(new RectangleF(
				rect.Location.X * Zoom + ScrollPosition.X,
				rect.Location.Y * Zoom + ScrollPosition.Y,
				rect.Width * Zoom,
				rect.Height * Zoom
			));
		}

		public PointF DesignerToScreen(PointF point)
		{
			return new PointF(
				(float)(point.X * Zoom + ScrollPosition.X),
				(float)(point.Y * Zoom + ScrollPosition.Y)
			);
		}

		/// <summary>
		/// Local and designer points differ only by the item's Bounds location; no zoom is
		/// involved.
		/// </summary>
		public Point LocalToDesigner(IDesignSurfaceItem item, Point point)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			return point + (Size)item.Bounds.Location;
		}

		public Point DesignerToLocal(IDesignSurfaceItem item, Point point)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			return point - (Size)item.Bounds.Location;
		}

		[Obsolete("Does not work as expected because of section title")]
		public Point ReportToDesigner(PointF point)
		{
			return Point.Round(Globals.InchesToDevice(point));
		}

		/// <summary>
		/// Inches to designer X: dots per inch plus the paper margin. 2 in at 96 dpi gives 192 + 16
		/// = 208.
		/// </summary>
		public int ReportToDesignerX(float x)
		{
			return (int)(Globals.dpiX * x) + PaperEdgeDistance;
		}

		/// <summary>
		/// Pixel-to-inch conversion only; no item offset or paper margin is removed.
		/// </summary>
		public SizeF DesignerToReport(Size size)
		{
			return Globals.DeviceToInches(size);
		}

		public PointF DesignerToReport(Point point)
		{
			return Globals.DeviceToInches(point);
		}

		/// <summary>
		/// The point is rounded to whole pixels before the offset is added, so the result lands on
		/// the pixel grid.
		/// </summary>
		public PointF LocalToDesigner(IDesignSurfaceItem item, PointF point)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			var roundedPoint = Point.Round(Globals.InchesToDevice(point));
			return Globals.DeviceToInches(LocalToDesigner(item, roundedPoint));
		}

		/// <summary>
		/// Same as LocalToDesigner followed by DesignerToScreen, but rounded once at the end.
		/// </summary>
		public Point LocalToScreen(IDesignSurfaceItem item, Point point)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			return Point.Round(new PointF(
				point.X * Zoom + ScrollPosition.X + item.Bounds.X * Zoom,
				point.Y * Zoom + ScrollPosition.Y + item.Bounds.Y * Zoom
			));
		}

		public Point ScreenToLocal(Point point, IDesignSurfaceItem surfaceItem)
		{
			if (surfaceItem == null)
				throw new ArgumentNullException("surfaceItem");
			// Inverse of LocalToScreen, going through ScreenToDesigner.
			return ScreenToDesigner(point) - (Size)surfaceItem.Bounds.Location;
		}

		/// <summary>
		/// Both corners are converted, so width and height come out in unzoomed designer units.
		/// </summary>
		public Rectangle ScreenToLocal(Rectangle rect, IDesignSurfaceItem surfaceItem)
		{
			if (surfaceItem == null)
				throw new ArgumentNullException("surfaceItem");
			var location = ScreenToLocal(rect.Location, surfaceItem);
			var p = ScreenToLocal(new Point(rect.Right, rect.Bottom), surfaceItem);
			return new Rectangle(location.X, location.Y, p.X - location.X, p.Y - location.Y);
		}

		/// <summary>
		/// Inverse of DesignerToScreen: remove the scroll offset, then divide by Zoom. With Zoom 2
		/// and ScrollPosition (-50, 0), (150, 80) gives back (100, 40).
		/// </summary>
		public Point ScreenToDesigner(Point point)
		{
			var scrolled = point - (Size)ScrollPosition;
			return Point.Round(new PointF(
				(float)(scrolled.X / Zoom),
				(float)(scrolled.Y / Zoom)
			));
		}

		/// <summary>
		/// Sizes are only divided by Zoom; scrolling does not affect them.
		/// </summary>
		public Size ScreenToDesigner(Size size)
		{
			return Size.Round(new SizeF(
				(float)(size.Width / Zoom),
				(float)(size.Height / Zoom)
			));
		}

		public Rectangle ScreenToDesigner(Rectangle rect)
		{
			return new Rectangle(ScreenToDesigner(rect.Location), ScreenToDesigner(rect.Size));
		}

		/// <summary>
		/// Returns the local point inside the first item in list order whose hit area contains it,
		/// or Point.Empty with a null item when none does.
		/// </summary>
		public Point ScreenToLocal(Point screenPoint, out IDesignSurfaceItem item)
		{
			var point = ScreenToDesigner(screenPoint);
			foreach (var surfaceItem in DesignSurfaceItems)
			{
				if (IntersectionContainsPoint(surfaceItem, point))
				{
					point -= (Size)surfaceItem.Bounds.Location;
					item = surfaceItem;
					return point;
				}
			}
			item = null;
			return Point.Empty;
		}

		/// <summary>
		/// Hit areas account for adornments of selected controls that stick out above their section
		/// into the title row. A title owns such a point only where no such adornment covers it.
		/// The section below that title also claims the overlapped part, so handles drawn there
		/// reach the section.
		/// </summary>
		private bool IntersectionContainsPoint(IDesignSurfaceItem surfaceItem, Point dscPoint)
		{
			if (surfaceItem is SectionTitleSurface)
			{
				if (!SelectedNegativeAdornmentBounds.Any(r => r.IntersectsWith(surfaceItem.Bounds)))
				{
					if (surfaceItem.Bounds.Contains(dscPoint)) return true;
				}

				var contained = surfaceItem.Bounds.Contains(dscPoint);
				if (contained && !SelectedNegativeAdornmentBounds.Any(r => r.Contains(dscPoint)))
					return true;
			}
			else if (surfaceItem is SectionSurface)
			{
				// Relies on each section surface directly following its title, as
				// UpdateCachedSurfaceItems builds the list.
				var titleSurface = DesignSurfaceItems[DesignSurfaceItems.IndexOf(surfaceItem) - 1];
				if (SelectedNegativeAdornmentBounds.Any(r => r.IntersectsWith(titleSurface.Bounds)))
				{
					return SelectedNegativeAdornmentBounds.Any(r => RectangleF.Union(RectangleF.Intersect(r, titleSurface.Bounds), surfaceItem.Bounds).Contains(dscPoint));
				}
				return surfaceItem.Bounds.Contains(dscPoint);
			}
			return false;
		}

		/// <summary>
		/// Rebuilt on every access: designer-space rectangles of adornments of selected controls
		/// whose top lies above their section (negative local Y). Controls in collapsed sections
		/// are skipped.
		/// </summary>
		List<RectangleF> SelectedNegativeAdornmentBounds
		{
			get
			{
				var rectangles = new List<RectangleF>();

				foreach (var itemview in SelectionService.SelectedItems)
				{
					var controlitem = itemview as IControlItem;
					if (controlitem != null)
					{
						var surf = GetSectionSurface(controlitem.Section);
						var title = DesignSurfaceItems[DesignSurfaceItems.IndexOf(surf) - 1] as SectionTitleSurface;
						if (title.Expanded)
						{
							surf.GetControlView(controlitem).AdornmentBoundsCollection.ForEach(r =>
							{
								if (r.Top < 0)
								{
									rectangles.Add(new RectangleF(
										surf.Bounds.Left + r.X,
										surf.Bounds.Top + r.Y,
										r.Width,
										r.Height
									));
								}
							});
						}
					}
				}
				return rectangles;
			}
		}

		internal IDesignSurface ContainerSurface
		{
			get
			{
				if (_containerSurface == null)
				{
					IDesignSurface filter;
					// Only the two snap flags matter: grid alone, lines alone, both, or neither,
					// which uses NullSurface.
					switch (Globals.LayoutMode & (LayoutMode.SnapGrid | LayoutMode.SnapLines))
					{
						case LayoutMode.SnapGrid:
							filter = GridSurface.FromGlobalSettings();
							break;
						case LayoutMode.SnapLines:
							filter = new SnapLineSurface(this, 1f / Zoom);
							break;
						case LayoutMode.SnapGrid | LayoutMode.SnapLines:
							filter = new SnapGridLinesSurface(this, 1f / Zoom);
							break;
						default:
							filter = NullSurface.Instance;
							break;
					}
					// The chosen filter is wrapped with the global design units.
					_containerSurface = new CommonSurfaceConstraints(filter, Globals.DesignUnits);
				}
				return _containerSurface;
			}
		}

		private void ResetContainerSurface()
		{
			// Disposed and cleared so the next ContainerSurface access builds one from current
			// settings.
			if (_containerSurface != null)
			{
				_containerSurface.Dispose();
				_containerSurface = null;
			}
		}
		#endregion

		#region cached surface stuff
		/// <summary>
		/// Every read goes through UpdateCachedSurfaceItems, so callers never see a stale null
		/// list.
		/// </summary>
		private List<IDesignSurfaceItem> DesignSurfaceItems
		{
			get
			{
				UpdateCachedSurfaceItems();
				return _designSurfaceItems;
			}
		}

		internal SectionReport Report
		{
			get { return _report; }
			set
			{
				// Section events are moved from the old report to the new one, and the cached
				// surfaces are cleared so they are rebuilt for the new report.
				if (_report != value)
				{
					if (_report != null)
					{
						_report.SectionAdded -= report_SectionAdded;
						_report.SectionRemoved -= report_SectionRemoved;
					}
					ClearCachedSurfaceItems();
					_report = value;
					if (_report != null)
					{
						_report.SectionAdded += report_SectionAdded;
						_report.SectionRemoved += report_SectionRemoved;
					}
				}
			}
		}

		internal IBehaviorsHost SectionEventsDispatch
		{
			get
			{
				return _sectionEventsDispatcher;
			}
		}

		internal EventsSink EventsSink
		{
			get
			{
				return _eventsSink;
			}
		}

		internal NudgeSelectionInterceptBehavior NudgeSelectionInterceptor
		{
			get
			{
				return _nudgeSelectionInterceptor;
			}
		}

		/// <summary>
		/// Builds the list only when it is null: a title surface then a section surface for each
		/// report section, in order. With no report the list stays empty. The field is set before
		/// InvalidateLayout, so the nested read in RecalcLayout finds it and does not rebuild
		/// again.
		/// </summary>
		internal void UpdateCachedSurfaceItems()
		{
			if (_designSurfaceItems != null)
				return;
			_designSurfaceItems = new List<IDesignSurfaceItem>();
			if (_report != null)
			{
				foreach (Section section in _report.Sections)
				{
					var titleSurface = new SectionTitleSurface(this, section);
					if (section is Detail)
					{
						// Only the Detail title can show the data-source icon, unless the designer
						// service hides it.
						titleSurface.DisplayDataSourceIcon = EUDService == null || EUDService.ShowDataSourceIcon;
					}
					_designSurfaceItems.Add(titleSurface);
					var sectionSurface = new SectionSurface(this, section);

					_designSurfaceItems.Add(sectionSurface);

				}
			}
			InvalidateLayout();
		}

		/// <summary>
		/// Items that implement IDisposable are disposed; nulling the field makes the next read
		/// rebuild.
		/// </summary>
		private void ClearCachedSurfaceItems()
		{
			if (_designSurfaceItems == null)
				return;
			foreach (var item in _designSurfaceItems)
			{
				var disposable = item as IDisposable;
				if (disposable != null)
					disposable.Dispose();
			}
			_designSurfaceItems = null;
		}

		/// <summary>
		/// Rebuilds after sections are added or removed while keeping collapsed state. Collapsed
		/// sections are recorded, the cache is cleared, and the next DesignSurfaceItems read
		/// rebuilds it so the matching new titles can be collapsed again. If the cache was never
		/// built, nothing happens.
		/// </summary>
		private void UpdateSectionSurfaces()
		{
			if (_designSurfaceItems == null)
				return;

			var collapsedSections = DesignSurfaceItems.OfType<SectionTitleSurface>().Where(item => !item.Expanded).Select(item => item.Section).ToList();

			ClearCachedSurfaceItems();
			if (collapsedSections.Count > 0)
			{
				// This read of DesignSurfaceItems is what rebuilds the list.
				foreach (var titleSurface in DesignSurfaceItems.OfType<SectionTitleSurface>().Where(titleSurface => collapsedSections.Contains(titleSurface.Section)))
				{
					titleSurface.Expanded = false;
				}
			}
		}

		void report_SectionRemoved(object sender, SectionEventArgs e)
		{
			UpdateSectionSurfaces();
		}

		void report_SectionAdded(object sender, SectionEventArgs e)
		{
			UpdateSectionSurfaces();
		}
		#endregion

		#region overriden functions
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			// The view size changes the visible range, so the scroll bars are recalculated.
			RecalcScrollBars();
		}
		#endregion

		#region event handlers
		/// <summary>
		/// Each input override calls the base first, then notifies the designer service if there is
		/// one, then passes the event to the sink where the behaviors react.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (EUDService != null)
			{
				EUDService.OnCallMouseDown(this, e);
			}
			_eventsSink.OnMouseDown(e);
		}

		protected override void OnMouseCaptureChanged(EventArgs e)
		{
			base.OnMouseCaptureChanged(e);
			if (EUDService != null)
			{
				EUDService.OnCallMouseCaptureChanged(this, e);
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (EUDService != null)
			{
				EUDService.OnCallMouseUp(this, e);
			}
			_eventsSink.OnMouseUp(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (EUDService != null)
			{
				EUDService.OnCallMouseMove(this, e);
			}
			_eventsSink.OnMouseMove(e);
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			// Ctrl plus wheel zooms instead of scrolling. Each 120 units of delta change zoom by
			// 0.1, so a delta of -240 gives -0.2. The designer service is notified in both cases.
			if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
			{
				_reportDesigner.UpdateZoom(e.Delta / 120f * 0.1f);
			}
			else
			{
				base.OnMouseWheel(e);
			}
			if (EUDService != null)
			{
				EUDService.OnCallMouseWheel(this, e);
			}
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (EUDService != null)
			{
				EUDService.OnCallKeyDown(this, e);
			}
			_eventsSink.OnKeyDown(e);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);
			if (EUDService != null)
			{
				EUDService.OnCallKeyUp(this, e);
			}
			_eventsSink.OnKeyUp(e);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			// Key presses, clicks, enter, hover and leave reach only the designer service; the
			// sink is not called for them.
			base.OnKeyPress(e);
			if (EUDService != null)
			{
				EUDService.OnCallKeyPress(this, e);
			}
		}

		protected override void OnDoubleClick(EventArgs e)
		{
			base.OnDoubleClick(e);
			if (EUDService != null)
			{
				EUDService.OnCallDoubleClick(this, e);
			}
			_eventsSink.OnDoubleClick(e);
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			if (EUDService != null)
			{
				EUDService.OnCallClick(this, e);
			}
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			if (EUDService != null)
			{
				EUDService.OnCallMouseClick(this, e);
			}
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			if (EUDService != null)
			{
				EUDService.OnCallMouseDoubleClick(this, e);
			}
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			if (EUDService != null)
			{
				EUDService.OnCallMouseEnter(this, e);
			}
		}

		protected override void OnMouseHover(EventArgs e)
		{
			base.OnMouseHover(e);
			if (EUDService != null)
			{
				EUDService.OnCallMouseHover(this, e);
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			if (EUDService != null)
			{
				EUDService.OnCallMouseLeave(this, e);
			}
		}

		protected override void OnDragEnter(DragEventArgs drgevent)
		{
			// Drag events go only to the sink, not to the designer service.
			base.OnDragEnter(drgevent);
			_eventsSink.OnDragEnter(drgevent);
		}

		protected override void OnDragLeave(EventArgs e)
		{
			base.OnDragLeave(e);
			_eventsSink.OnDragLeave(e);
		}

		protected override void OnDragOver(DragEventArgs drgevent)
		{
			base.OnDragOver(drgevent);
			_eventsSink.OnDragOver(drgevent);
		}

		protected override void OnGiveFeedback(GiveFeedbackEventArgs gfbevent)
		{
			base.OnGiveFeedback(gfbevent);
			_eventsSink.OnGiveFeedback(gfbevent);
		}

		protected override void OnDragDrop(DragEventArgs drgevent)
		{
			base.OnDragDrop(drgevent);
			_eventsSink.OnDragDrop(drgevent);
		}
		#endregion
		#region IDecorationLayerSite Members

		void IDecorationLayerSite.Invalidate(Rectangle rect)
		{
			// The designer-space rectangle grows by 2 on each side before conversion: 10x10 at
			// (5,5) becomes 14x14 at (3,3).
			rect.Inflate(2, 2);
			var screenRect = DesignerToScreen(rect);
			Invalidate(screenRect);
		}

		#endregion
		/// <summary>
		/// Each call returns a new wrapper around the one shared layer and records it for
		/// RemoveDecorationLayer.
		/// </summary>
		public IDecorationLayer CreateDecorationLayer()
		{
			if (_decorationLayer == null)
			{
				_decorationLayer = new DecorationLayer.DecorationLayer(this);
			}
			IDecorationLayer layer = new DecorationLayerWrapper(_decorationLayer);
			_decorationLayers.Add(layer);
			return layer;
		}

		public void RemoveDecorationLayer(IDecorationLayer layer)
		{
			// Unknown layers are ignored; removing the last wrapper clears the shared layer, so
			// the next create makes a new one.
			if (!_decorationLayers.Contains(layer))
			{
				return;
			}
			_decorationLayers.Remove(layer);
			layer.Dispose();
			if (_decorationLayers.Count == 0)
			{
				_decorationLayer = null;
			}
		}
		/// <summary>
		/// Caches host services and hooks their events. The selection service is optional, but
		/// IComponentChangeService is cast and used without a null check, so the host must supply
		/// it.
		/// </summary>
		private void SetDesignerHost(IDesignerHost value)
		{
			_host = value;
			_selectionService = _host.GetService(typeof(ISelectionService)) as ISelectionService;
			if (_selectionService != null)
			{
				_selectionService.SelectionChanged += selectionService_SelectionChanged;
			}
			_componentChangeService = (IComponentChangeService)_host.GetService(typeof(IComponentChangeService));
			_componentChangeService.ComponentChanging += componentChangeService_ComponentChanging;
			_componentChangeService.ComponentChanged += componentChangeService_ComponentChanged;
			_componentChangeService.ComponentRename += componentChangeService_ComponentRename;
			_reportDesigner = _host.GetDesigner(_host.RootComponent) as ReportDesigner.ReportDesigner;
			_host.GetService(typeof(IUIService));
			_endUserDesignerService = _host.GetService(typeof(IARDesignerService)) as IARDesignerService;
		}

		/// <summary>
		/// Unhooks every event attached in SetDesignerHost, the Report setter and the constructor,
		/// then disposes cached surfaces and child controls. The children are walked by index from
		/// last to first.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && !IsDisposed)
			{
				_parameterToChange = null;
				if (_report != null)
				{
					_report.SectionAdded -= report_SectionAdded;
					_report.SectionRemoved -= report_SectionRemoved;
				}
				if (_componentChangeService != null)
				{
					_componentChangeService.ComponentChanging -= componentChangeService_ComponentChanging;
					_componentChangeService.ComponentChanged -= componentChangeService_ComponentChanged;
					_componentChangeService.ComponentRename -= componentChangeService_ComponentRename;
				}
                Globals.PropertyChanged -= OnGlobalPropertyChanged;
				if (_selectionService != null)
				{
					_selectionService.SelectionChanged -= selectionService_SelectionChanged;
				}
				ClearCachedSurfaceItems();
				var i = Controls.Count;
				while (--i >= 0)
				{
					Controls[i].Dispose();
				}
				Controls.Clear();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Announces dependent properties as changing too. Chart backdrop parts announce Backdrop,
		/// Location announces Left and Top, Size announces Height and Width, and style-related
		/// members announce Style. Changes without a member are ignored.
		/// </summary>
		private void componentChangeService_ComponentChanging(object sender, ComponentChangingEventArgs e)
		{
			if (e.Member == null)
				return;

			// Cleared on every member change, so only a Name change made directly before
			// ComponentChanged is checked.
			_parameterToChange = null;
			if (_report != null && e.Component is Parameter && e.Member.Name == "Name")
				_parameterToChange = e.Component as Parameter;

			var chart = e.Component as ChartControl;
			if (chart != null)
			{
				var name = e.Member.Name;
				switch (name)
				{
					case "Style":
					case "Color":
					case "Gradient":
					case "Color2":
					case "Alpha":
					case "ContextMenu":
					{
						var propertyDescriptor = TypeDescriptor.GetProperties(e.Component)["Backdrop"];
						if (propertyDescriptor != null)
						{
							_componentChangeService.OnComponentChanging(e.Component, propertyDescriptor);
						}

						break;
					}
				}
			}

			var control = e.Component as ARControl;
			if (control != null)
			{
				var name = e.Member.Name;
				switch (name)
				{
					case nameof(ARControl.Location):
					{
						var left = TypeDescriptor.GetProperties(e.Component)["Left"];
						var top = TypeDescriptor.GetProperties(e.Component)["Top"];
						if (left != null)
						{
							_componentChangeService.OnComponentChanging(e.Component, left);
						}
						if (top != null)
						{
							_componentChangeService.OnComponentChanging(e.Component, top);
						}

						break;
					}
					case nameof(ARControl.Size):
					{
						var height = TypeDescriptor.GetProperties(e.Component)[nameof(ARControl.Height)];
						var width = TypeDescriptor.GetProperties(e.Component)[nameof(ARControl.Width)];
						if (height != null)
						{
							_componentChangeService.OnComponentChanging(e.Component, height);
						}
						if (width != null)
						{
							_componentChangeService.OnComponentChanging(e.Component, width);
						}

						break;
					}
					case "Alignment":
					case "BackColor":
					case "ClassName":
					case "Font":
					case "ForeColor":
					case "VerticalAlignment":
					case "WordWrap":
					{
						var style = TypeDescriptor.GetProperties(e.Component)["Style"];
						if (style != null)
						{
							_componentChangeService.OnComponentChanging(e.Component, style);
						}

						break;
					}
				}
			}
		}

		private void PerformRedrawOnComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			// These section members affect what the section shows, so every surface of that
			// section is repainted.
			var section = e.Component as Section;
			if (section != null && e.Member != null)
			{
				var name = e.Member.Name;
				switch (name)
				{
					case nameof(Section.BackColor):
					case "ColumnSpacing":
					case "ColumnCount":
					case "Controls":
						foreach (var surface in DesignSurfaceItems.OfType<SectionSurface>().Where(item => item.Section == section))
						{
							Invalidate(surface);
						}
						break;
				}
			}
		}

		/// <summary>
		/// Repaints first, then acts by component type. For print width, section height and control
		/// geometry, the designer service may veto through allowChange. A vetoed change is rolled
		/// back to the old value; an accepted one updates rulers or layout.
		/// </summary>
		private void componentChangeService_ComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			PerformRedrawOnComponentChanged(sender, e);
			if (e.Member == null || _report == null)
				return;
			if (_parameterToChange == e.Component)
			{
				foreach (Parameter param in _report.Parameters)
				{
					// Keys are compared ignoring case, so Region and region collide. A collision
					// restores the old key, then throws with the duplicate name.
					if (string.Equals(param.Key, _parameterToChange.Key, StringComparison.InvariantCultureIgnoreCase) && param != _parameterToChange)
					{
						_parameterToChange.Key = e.OldValue.ToString();
						throw new Exception(string.Format(CommonResources.ErrorDuplicateName, param.Key));
					}
				}
			}
			var allowChange = true;

			var designerService = EUDService;
			if (e.Component is SectionReport)
			{
				var name = e.Member.Name;
				switch (name)
				{
					case nameof(SectionReport.PageSettings):
						InvalidateLayout();
						break;
					case nameof(SectionReport.PrintWidth):
					{
						if (designerService != null)
						{
							designerService.OnLayoutChanging(LayoutChangeType.ReportSize, SelectionType.Report, null, e.NewValue, e.OldValue, null, null, ref allowChange);
						}
						if (allowChange)
						{
							// Parent is cast directly; the horizontal ruler range follows the new
							// print width.
							var designerView = (ReportDesignerView)Parent;
							designerView.HorizontalRuler.SuspendLayout();
							designerView.HorizontalRuler.Range = (float)e.NewValue;
							designerView.HorizontalRuler.ResumeLayout(true);
							designerView.HorizontalRuler.Invalidate();
							if (designerService != null)
							{
								designerService.OnLayoutChanged(LayoutChangeType.ReportSize);
							}
							InvalidateLayout();
						}
						else
						{
							((SectionReport)e.Component).PrintWidth = Convert.ToSingle(e.OldValue);
						}
					}
					break;
					case "MasterReport":
						// A change of MasterReport makes the designer refresh itself.
						_reportDesigner.RefreshDesigner();
						break;
				}
			}
			else if (e.Component is Section)
			{
				var section = (Section)e.Component;
				var name = e.Member.Name;
				switch (name)
				{
					case nameof(Section.Height):
					{
						if (designerService != null)
						{
							// The service is asked only when the value's text actually differs.
							if (e.OldValue.ToString() != e.NewValue.ToString())
							{
								designerService.OnLayoutChanging(LayoutChangeType.SectionSize, SelectionType.Section, section.Name, e.NewValue, e.OldValue, null, null, ref allowChange);
							}
						}
						if (allowChange)
						{
							var index = _report.Sections.IndexOf(section);
							// A negative index, meaning the section was not found, is passed as 0.
							SectionSizeChanged(index < 0 ? 0 : index);
							if (designerService != null)
							{
								designerService.OnLayoutChanged(LayoutChangeType.SectionSize);
							}
						}
						else
						{
							section.Height = Convert.ToSingle(e.OldValue);
						}
						InvalidateLayout();
						break;
					}
					case nameof(Section.Name):
						UpdateSectionTitle(section);
						break;
				}
			}
			else if (e.Component is ARControl)
			{
				if (e.Component is ChartControl)
				{
					switch (e.Member.Name)
					{
						case "Style":
						case "Color":
						case "Gradient":
						case "Color2":
						case "Alpha":
						case "ContextMenu":
						{
							var propertyDescriptor = TypeDescriptor.GetProperties(e.Component)["Backdrop"];
							if (propertyDescriptor != null)
							{
								_componentChangeService.OnComponentChanged(e.Component, propertyDescriptor, null, null);
							}

							break;
						}
					}
				}

				// Shared veto step for geometry changes. It asks the service with the change type
				// and the old and new values, reports completion when allowed, or calls rollback
				// with the old value.
				var normalChange = new PropertyChanged((rollback, changeType) =>
				{
					var ctrl = e.Component as ARControl;
					if (designerService != null)
					{
						designerService.OnLayoutChanging(changeType, SelectionType.Control, ctrl.Name, e.NewValue, e.OldValue, null, null, ref allowChange);
					}
					if (allowChange)
					{
						if (designerService != null)
						{
							designerService.OnLayoutChanged(changeType);
						}
					}
					else
					{
						rollback(e.OldValue);
					}
				});

				var name = e.Member.Name;
				switch (name)
				{
					case "Alignment":
					case "BackColor":
					case "ClassName":
					case "Font":
					case "ForeColor":
					case "VerticalAlignment":
					case "WordWrap":
						var propertyDescriptor = TypeDescriptor.GetProperties(e.Component)["Style"];
						if (propertyDescriptor != null)
						{
							_componentChangeService.OnComponentChanged(e.Component, propertyDescriptor, null, null);
						}
						TypeDescriptor.Refresh(e.Component);
						break;
					case nameof(ARControl.Size):
						if ((e.OldValue == null) || (e.NewValue == null))
							return;
						// Size, Location and Bounds rollbacks ignore their argument and restore
						// the captured old value; the line and cross-section rollbacks cast the
						// argument they receive.
						normalChange(b => ((ARControl)e.Component).Size = (SizeF)e.OldValue, LayoutChangeType.ControlSize);
						break;
					case nameof(ARControl.Location):
						if ((e.OldValue == null) || (e.NewValue == null))
							return;

						normalChange(b => ((ARControl)e.Component).Location = (PointF)e.OldValue, LayoutChangeType.ControlMove);
						break;
					case "Bounds":
					{
						if ((e.OldValue == null) || (e.NewValue == null))
							return;

						var oldRect = (RectangleF)e.OldValue;
						var newRect = (RectangleF)e.NewValue;
						// A move if either coordinate shifted by at least 0.000001, otherwise a
						// resize. (1,1,2,2) to (1,1,3,2) counts as a resize.
						var changeType = !(Math.Abs(oldRect.Location.X - newRect.Location.X) < 0.000001f) || !(Math.Abs(oldRect.Location.Y - newRect.Location.Y) < 0.000001f)
							? LayoutChangeType.ControlMove
							: LayoutChangeType.ControlSize;
						normalChange(b => ((ARControl)e.Component).Bounds = (RectangleF)e.OldValue, changeType);
						break;
					}
					case "X1":
						normalChange(value => ((Line)e.Component).X1 = (float)value, LayoutChangeType.ControlMove);
						break;
					case "X2":
						normalChange(value => ((Line)e.Component).X2 = (float)value, LayoutChangeType.ControlMove);
						break;
					case "Y1":
						normalChange(value => ((Line)e.Component).Y1 = (float)value, LayoutChangeType.ControlMove);
						break;
					case "Y2":
						normalChange(value => ((Line)e.Component).Y2 = (float)value, LayoutChangeType.ControlMove);
						break;
					case nameof(CrossSectionControl.Start):
						normalChange(value => ((CrossSectionControl)e.Component).Start = (PointF)value, LayoutChangeType.ControlMove);
						break;
					case nameof(CrossSectionControl.End):
						normalChange(value => ((CrossSectionControl)e.Component).End = (PointF)value, LayoutChangeType.ControlMove);
						break;
				}
				// Any control change repaints the whole view.
				base.Invalidate();
			}
		}
		private void componentChangeService_ComponentRename(object sender, ComponentRenameEventArgs e)
		{
			if (e.Component is Section)
			{
				UpdateSectionTitle(e.Component as Section);
			}
		}

		private void selectionService_SelectionChanged(object sender, EventArgs e)
		{
			Invalidate();
		}

		internal IARDesignerService EUDService
		{
			get
			{
				// Repeats the lookup while the cached value is null, so a service added to the
				// host later is still found.
				if (_endUserDesignerService == null && _host != null)
				{
					_endUserDesignerService = _host.GetService(typeof(IARDesignerService)) as IARDesignerService;
				}
				return _endUserDesignerService;
			}
		}
		#region interface Members
		internal void SectionSizeChanged(int sectionIndex)
		{
			// Ruler positions are the negated scroll offset: with ScrollPosition (-30, -40), the
			// horizontal ruler gets 30 and the vertical ruler 40.
			Invalidate();
			var designerView = (ReportDesignerView)Parent;
			designerView.VerticalRuler.SuspendLayout();
			designerView.VerticalRuler.ScrollPos = -ScrollPosition.Y;
			designerView.VerticalRuler.ResumeLayout(true);
			designerView.VerticalRuler.Invalidate();
			designerView.HorizontalRuler.SuspendLayout();
			designerView.HorizontalRuler.ScrollPos = -ScrollPosition.X;
			designerView.HorizontalRuler.ResumeLayout(true);
			designerView.HorizontalRuler.Invalidate();
		}

		internal void UpdateSectionTitle(Section section)
		{
			// Only the title row of the section is repainted, for example after a rename.
			foreach (IDesignSurfaceItem item in DesignSurfaceItems)
			{
				if ((item is SectionTitleSurface) && ((item as SectionTitleSurface).Section == section))
				{
					Invalidate(item);
				}
			}
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyCode)
		{
			// The designer's command processor sees keys before default processing; a key it
			// handles is consumed.
			if (_reportDesigner.CommandProcessor.ProcessCmdKey(keyCode))
			{
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyCode);
		}
		[Conditional("DEBUG1")]
		private static void ShowDebugMessage(string message)
		{
			MessageBox.Show(message);
		}

		internal EventsSink EventsSinkForTests
		{
			get {return _eventsSink;}
		}

		/// <summary>
		/// rollback receives the old value to restore; changeType tells the designer service
		/// whether it was a move or a resize.
		/// </summary>
		delegate void PropertyChanged(Action<object> rollback, LayoutChangeType changeType);
		#endregion
		#region IActiveReportItem Members

		float IActiveReportItem.PrintWidth
		{
			// Without a report the width is 0, so RecalcLayout gives every item zero width.
			get { return _report == null ? 0 : _report.PrintWidth; }
		}

		IList<ISectionItem> IActiveReportItem.Sections
		{
			get
			{
				// Returns the section surfaces from Items in list order as a read-only list, or an
				// empty array when there is no report or no sections.
				if (_report == null || _report.Sections.Count == 0)
					return new ISectionItem[0];
				var sections = new List<ISectionItem>(_report.Sections.Count);
				foreach (var item in Items)
				{
					if (item is ISectionItem)
						sections.Add((ISectionItem)item);
				}
				return sections.AsReadOnly();
			}
		}

		void IActiveReportItem.UpdateWidth(float newWidth)
		{
			if (_report == null)
				return;
			// Sets PrintWidth through BehaviorsImpl.SetProperty by name.
			BehaviorsImpl.SetProperty(_report, "PrintWidth", newWidth);
		}

		#endregion

		#region IReportItem

		SectionReport IReportItem<SectionReport>.ReportItem
		{
			get { return _report; }
		}

		IComponent IReportItem.ReportItem
		{
			get { return _report; }
		}

		#endregion

		#region control item view helpers

		internal IEnumerable<IControlItemView> GetControlViews(IControlItem item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			// One view per section the control spans, taken from each surface's GetControlView.
			return GetSectionViews(item).Select(sectionItem => sectionItem.GetControlView(item));
		}

		/// <summary>
		/// For cross-section controls, builds new views on every surface from this one to its
		/// complementary section. Any other control gets the view that surface's GetControlView
		/// returns.
		/// </summary>
		internal IEnumerable<IControlItemView> CreateControlViews(IControlItem controlItem, SectionSurface surface)
		{
			if (controlItem == null)
				throw new ArgumentNullException("controlItem");
			if (surface == null)
				throw new ArgumentNullException("surface");
			var cscControl = controlItem as CrossSectionControlItem; // cross-sectional controls
			if (cscControl != null)
			{
				var secondSection = surface.GetComplementarySection();
				var views = new List<SectionSurface>(GetSectionsBetween(surface, secondSection));
				// Each view is labelled by its position: the first is Top, the last is Bottom,
				// and those between are Middle. A span inside one section yields a single
				// Top view.
				for (var i = 0; i < views.Count; i++)
				{
					// With two views, the first is Top and the second Bottom; with three, the
					// middle one is Middle.
					var vh = (i == 0 ? CrossControlViewPart.Top : i < views.Count - 1 ? CrossControlViewPart.Middle : CrossControlViewPart.Bottom);
					if (cscControl is CrossSectionBoxControlItem)
					{
						yield return new CrossSectionBoxView(views[i], controlItem, vh);
					}
					else if (cscControl is CrossSectionLineControlItem)
					{
						yield return new CrossSectionLineView(views[i], controlItem, vh);
					}
				}
				yield break;
			}
			yield return surface.GetControlView(controlItem);
		}

		/// <summary>
		/// Yields nothing when the control's section has no surface. Cross-section controls yield
		/// every surface from their starting to their ending surface; others yield their own
		/// section surface.
		/// </summary>
		internal IEnumerable<SectionSurface> GetSectionViews(IControlItem item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			var sectionSurface = GetSectionSurface(item.Section);

			if (sectionSurface == null)
				yield break;

			var cscControl = item as CrossSectionControlItem; // cross-sectional controls
			if (cscControl != null)
			{
				foreach (var surface in GetSectionsBetween(cscControl.StartingSurface, cscControl.EndingSurface))
				{
					yield return surface;
				}
			}
			else
			{
				yield return sectionSurface;
			}
		}

		/// <summary>
		/// Walks section surfaces in list order from start up to and including end. If start is
		/// absent it yields nothing; if end never appears it runs to the last surface; start equal
		/// to end yields one surface.
		/// </summary>
		private IEnumerable<SectionSurface> GetSectionsBetween(SectionSurface start, SectionSurface end)
		{
			foreach (var surfaceItem in Items.OfType<SectionSurface>().SkipWhile(si => si != start))
			{
				yield return surfaceItem;
				if (surfaceItem == end)
					break;
			}
		}

		#endregion
    }
}
