using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using DataDynamics.Globalization;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Design.ArDesigner.Behaviors;
using GrapeCity.QuaveRen.Design.ArDesigner.Dialogs;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Toolbar;
using SectionControls = GrapeCity.QuaveRen.SectionReportModel;
using ARControl = GrapeCity.QuaveRen.SectionReportModel.ARControl;
using Point = System.Drawing.Point;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems
{
	#region SectionTitleBehavior

	/// <summary>
	/// Mouse handler for a section title bar: a press picks an action by hit test, and the release
	/// carries out expand/collapse or the data-source dialog.
	/// </summary>
	internal sealed class SectionTitleBehavior : BehaviorBase
	{
		private enum Action
		{
			None,
			Expand,
			DataSource,
			Select
		}

		private readonly SectionTitleSurface _titleSurfaceItem;

		private Action _action;

		public SectionTitleBehavior(SectionTitleSurface titleSurface)
			: base((BehaviorsGroup)titleSurface.Behavior)
		{
			_action = Action.None;
			_titleSurfaceItem = titleSurface;
		}

		/// <summary>
		/// Any press inside the bar is consumed, so it does not start a drag or rubber-band
		/// selection underneath. A disabled (inherited or master-report detail) section is never
		/// auto-selected here.
		/// </summary>
		public override void OnMouseDown(Glyph glyph, BehaviorMouseEventArgs e)
		{
			base.OnMouseDown(glyph, e);
			if (e.Handled)
				return;
			// The action is remembered until mouse-up. Only Expand and DataSource do anything
			// there; Select acts entirely on mouse-down.
			_action = PerformHitTest(e.Location);
			if (_action != Action.None)
			{
				if (!SelectionService.GetComponentSelected(ThisSection) && !_titleSurfaceItem.IsDisabled)
					SelectionService.SetSelectedComponents(new object[] { ThisSection });
				e.Handled = true;
			}
		}

		public override void OnMouseUp(Glyph glyph, BehaviorMouseEventArgs e)
		{
			base.OnMouseUp(glyph, e);
			if (e.Handled)
				return;
			// This fires even if the pointer has left the glyph since the press, so the action
			// chosen on mouse-down still runs.
			switch (_action)
			{
				case Action.Expand:
					PerformExpandSection();
					break;
				case Action.DataSource:
					PerformDataSourceAction();
					break;
			}
		}

		/// <summary>
		/// Any exception from the default action is swallowed, and then the event stays unhandled.
		/// </summary>
		public override void OnDoubleClick(Glyph glyph, BehaviorEventArgs e)
		{
			if (e.Handled)
				return;
			try
			{
				if (!_titleSurfaceItem.IsDisabled)
					_titleSurfaceItem.DesignSurfaceView.DoDefaultAction(ThisSection);
				e.Handled = true;
			}
			catch (Exception)
			{
			}
		}

		private void PerformExpandSection()
		{
			_titleSurfaceItem.Expanded = !_titleSurfaceItem.Expanded;
		}

		/// <summary>
		/// The host designer service may claim the click through isHandled. Otherwise the built-in
		/// dialog is shown, and the service is still told the result afterwards.
		/// </summary>
		private void PerformDataSourceAction()
		{
			bool isHandled = false;
			var eventArgs = new DataSourceIconClickEventArgs();
			var uiService = DesignerHost.GetService(typeof(IUIService)) as IUIService;
			// Without an IUIService nothing happens, not even the designer-service callback.
			if (uiService == null) return;
			IARDesignerService designerService = DesignerHost.GetService(typeof(IARDesignerService)) as IARDesignerService;
			designerService?.OnDataSourceIconClick(ref isHandled);

			if (!isHandled)
			{
				// The third argument is true only when no designer service is present.
				var ds = new DatasourceDialog(Report, uiService, designerService == null)
				{
					Text = CommonResources.REPORTDATASOURCETITLE,
					DataSource = Report.DataSource
				};
				var result = uiService.ShowDialog(ds);
				if (result == DialogResult.OK)
				{
					// DataMember is cleared before DataSource is assigned, so a member name from
					// the old source is never paired with the new one. Both go through property
					// descriptors, so the change passes through the designer's change
					// notification.
					var dmp = TypeDescriptor.GetProperties(Report)["DataMember"];
					dmp?.SetValue(Report, null);
					dmp = TypeDescriptor.GetProperties(Report)["DataSource"];
					dmp?.SetValue(Report, ds.DataSource);
				}
				// notify used designer service that the dialog is closed
				designerService?.OnDataSourceIconClicked(result);
			}
		}

		#region  private properties =============================

		private Section ThisSection
		{
			get { return _titleSurfaceItem.Section; }
		}

		private ISelectionService SelectionService
		{
			get { return (ISelectionService)DesignerHost.GetService(typeof(ISelectionService)); }

		}

		private IDesignerHost DesignerHost
		{
			get { return _titleSurfaceItem.DesignerHost; }
		}

		private SectionReport Report
		{
			get
			{
				return _titleSurfaceItem.Report;
			}
		}

		#endregion

		/// <summary>
		/// Order matters: the expand box and the icon lie inside the bar, so they must be tested
		/// before the whole-bar Select test.
		/// </summary>
		private Action PerformHitTest(Point location)
		{
			if (_titleSurfaceItem.HitTestExpand(location))
				return Action.Expand;
			if (_titleSurfaceItem.HitTestDataSourceIcon(location))
				return Action.DataSource;
			// The location is in bar-local coordinates, so the bounds are rebased to the origin
			// before testing.
			var localBounds = new Rectangle(Point.Empty, _titleSurfaceItem.Bounds.Size);
			if (localBounds.Contains(location))
				return Action.Select;
			return Action.None;
		}
	}

	#endregion

	#region SectionTitleSurface

	/// <summary>
	/// Title bar drawn above a section, with an expand box, an optional data-source icon and the
	/// section name. Layout rectangles are kept in zoomed units; see LayoutItems.
	/// </summary>
	internal sealed class SectionTitleSurface : SurfaceItemBase
	{
		public const int DefaultHeight = 20;
		/// <summary>
		/// This must match the literal 16 used in LayoutItems.
		/// </summary>
		private const int databaseIconSize = 16;

		private bool _expanded;
		private RectangleF _expandBounds;
		private RectangleF _dataSourceIconBounds;
		private RectangleF _textBounds;
		private bool _displayDataSourceIcon;

		/// <summary>
		/// Cached once for all instances on first render with the icon shown.
		/// </summary>
		private static Icon __dataSourceIcon;

		public SectionTitleSurface(DesignSurfaceView surfaceViewCtl, Section section)
			: base(surfaceViewCtl, section)
		{
			_expanded = true;
			BehaviorsList.Add(new SectionTitleBehavior(this));
		}

		public bool Expanded
		{
			get { return _expanded; }
			// Layout is invalidated as well as the paint, because collapsing changes how the
			// surface is arranged.
			set
			{
				if (_expanded != value)
				{
					_expanded = value;
					DesignSurfaceView.InvalidateLayout();
					DesignSurfaceView.Invalidate(this);
				}
			}
		}

		/// <summary>
		/// The point is in unzoomed local pixels. It is multiplied by zoom to compare against
		/// _expandBounds, which are stored pre-multiplied.
		/// </summary>
		public bool HitTestExpand(Point point)
		{
			float zoom = DesignSurfaceView.Zoom;
			var p = new PointF(point.X * zoom, point.Y * zoom);
			return _expandBounds.Contains(p);
		}

		public bool HitTestDataSourceIcon(Point point)
		{
			if (!_displayDataSourceIcon)
				return false;
			float zoom = DesignSurfaceView.Zoom;
			var p = new PointF(point.X * zoom, point.Y * zoom);
			return _dataSourceIconBounds.Contains(p);
		}

		/// <summary>
		/// Changing this does not re-run LayoutItems. The icon and text rectangles only update on
		/// the next Bounds assignment.
		/// </summary>
		public bool DisplayDataSourceIcon
		{
			get { return _displayDataSourceIcon; }
			set
			{
				if (_displayDataSourceIcon != value)
				{
					_displayDataSourceIcon = value;
					DesignSurfaceView.Invalidate(this);
				}
			}
		}

		public override void Render(Graphics graphics)
		{
			ISectionItem parentSurface = DesignSurfaceView.GetSectionSurface(Section);
			bool isPrimary = DesignSurfaceView.SelectionService.IsPrimary(parentSurface);
			var new_bounds = new Rectangle(Point.Empty, Bounds.Size);

			var colorTheme = DesignSurfaceView.ColorTheme;
			if (colorTheme == ColorTheme.Normal)
			{
				if (isPrimary)
				{
					using (Brush brush = new SolidBrush(Color.FromArgb(144, SystemColors.Highlight)))
						graphics.FillRectangle(brush, new_bounds);
				}
				else graphics.FillRectangle(SystemBrushes.Control, new_bounds);
			}
			else if (colorTheme == ColorTheme.SystemTheme)
			{
				// c1 is the caption colour and c0 is that colour lightened three times. This gives
				// a vertical gradient from pale at the top to the caption colour at the bottom.
				Color c0, c1 = isPrimary ? SystemColors.ActiveCaption : SystemColors.InactiveCaption;
				c0 = ControlPaint.LightLight(c1);
				c0 = ControlPaint.LightLight(c0);
				c0 = ControlPaint.LightLight(c0);
				using (Brush brush = new LinearGradientBrush(new_bounds, c0, c1, 90))
					graphics.FillRectangle(brush, new_bounds);
			}
			float zoom = DesignSurfaceView.Zoom;
			var bottomFrame = (RectangleF) new_bounds;
			// Dividing by zoom keeps the separator line one device pixel high at any zoom level.
			bottomFrame.Height = 1f/zoom;
			graphics.FillRectangle(SystemBrushes.ControlDark, bottomFrame);
			// From here on, drawing uses the zoom-multiplied layout rectangles. Scaling by 1/zoom
			// cancels the zoom already applied to the Graphics, so the box, icon and text keep a
			// fixed pixel size.
			graphics.ScaleTransform(1f/zoom, 1f/zoom);
			using (Pen bkpen = new Pen(isPrimary ? SystemColors.ControlLightLight : SystemColors.ControlDarkDark))
			{
				RectangleF expandBounds = _expandBounds;
				graphics.DrawRectangle(bkpen, expandBounds.X, expandBounds.Y, expandBounds.Width, expandBounds.Height);
				// A 2-unit inset gives the minus/plus glyph a margin inside the 10x10 box.
				expandBounds.Inflate(-2, -2);
				float dy = expandBounds.Y + expandBounds.Height/2;
				graphics.DrawLine(bkpen, expandBounds.X, dy, expandBounds.Right, dy);
				// The vertical stroke turns the minus into a plus when the section is collapsed.
				if (!_expanded)
				{
					float dLeft = expandBounds.X + expandBounds.Width/2;
					graphics.DrawLine(bkpen, dLeft, expandBounds.Y, dLeft, expandBounds.Bottom);
				}
			}
			if (_displayDataSourceIcon)
			{
				__dataSourceIcon = __dataSourceIcon ?? CommonResources.DataSource;
				// ToBitmap creates a new bitmap on every paint.
				graphics.DrawImage(__dataSourceIcon.ToBitmap(), _dataSourceIconBounds);
			}

			// draw text
			string text = Section.Name;
			using (var format = (StringFormat)StringFormat.GenericDefault.Clone())
			{
				format.Alignment = StringAlignment.Near;
				format.LineAlignment = StringAlignment.Center;
				Font font = DesignSurfaceView.Font;
				graphics.DrawString(text, font, isPrimary ? SystemBrushes.ControlLightLight : SystemBrushes.ControlText, _textBounds, format);
			}
		}

		public override Rectangle Bounds
		{
			get { return base.Bounds; }
			set
			{
				// Every bounds change recomputes the inner layout at the current zoom.
				base.Bounds = value;
				var local = new Rectangle(Point.Empty, value.Size);
				LayoutItems(local);
			}
		}

		/// <summary>
		/// Lays out, from left to right, the expand box, the optional icon and the text, all in
		/// zoomed units. Example: with height 20 and zoom 1, x = 5, so the box spans 5..15 and the
		/// text starts at 20, or at 36 with the icon.
		/// </summary>
		private void LayoutItems(Rectangle bb)
		{
			float zoom = DesignSurfaceView.Zoom;
			var zoomed = new RectangleF(bb.X * zoom, bb.Y * zoom, bb.Width * zoom, bb.Height * zoom);
			// The same value x is used as both the top and left margin, so the square box is
			// centred vertically and inset equally from the left.
			float x = (zoomed.Height - 10f)/2f; // 10 x 10 expand rect
			_expandBounds = new RectangleF(zoomed.Location + new SizeF(x, x), new SizeF(10f, 10f));
			zoomed.X += 10f + x*2f;
			zoomed.Width -= 10f + x*2f;
			if (_displayDataSourceIcon)
			{
				var iconRc = new RectangleF(zoomed.Location, new Size(databaseIconSize, databaseIconSize));
				iconRc.Y += (zoomed.Height - 16)/2; // 16x16 image
				_dataSourceIconBounds = iconRc;
				zoomed.X += 16f;
				zoomed.Width -= 16f;
			}
			else
				_dataSourceIconBounds = Rectangle.Empty;
			_textBounds = zoomed;
		}
	}

	#endregion

	#region SelectionServiceAdapter

	/// <summary>
	/// Maps designer components to the surface items that draw them, and back again.
	/// </summary>
	internal sealed class SelectionServiceAdapter
	{
		private readonly DesignSurfaceView _hostControl;
		private readonly ISelectionService _selectionService;

		public SelectionServiceAdapter(IServiceProvider host, DesignSurfaceView hostControl)
		{
			if (host == null)
				throw new ArgumentNullException("host");
			if (hostControl == null)
				throw new ArgumentNullException("hostControl");
			_selectionService = (ISelectionService)host.GetService(typeof(ISelectionService));
			_hostControl = hostControl;
		}

		#region Internal Methods

		/// <summary>
		/// Check whether the report items is the primary selection or not.
		/// </summary>
		/// <param name="reportItem">ReportItem to check.</param>
		/// <returns>true if the reportItem is the primary selection; otherwise, false</returns>
		public bool IsPrimary(IReportItem reportItem)
		{
			// Only report, section and control selections can count as primary. Any other selected
			// component yields false.
			if (_selectionService.PrimarySelection is ARControl || _selectionService.PrimarySelection is Section || _selectionService.PrimarySelection is SectionReport)
				if (reportItem != null)
					return reportItem.ReportItem == _selectionService.PrimarySelection;
			return false;
		}

		// Gets the selected items  on the _hostControl..
		public IEnumerable<IReportItem> SelectedItems
		{
			get
			{
				// One selected component can yield at most one item. Components with no surface on
				// this view are skipped silently.
				foreach (object selected in _selectionService.GetSelectedComponents())
				{
					if (selected is IComponent)
					{
						var report = selected as SectionReport;
						if (report != null && report == _hostControl.Report)
							yield return _hostControl;
						var arg = selected as Section;
						if (arg != null)
						{
							var section = _hostControl.GetSectionSurface(arg);
							if (section != null)
								yield return section;
						}
						var aRControl = selected as ARControl;
						if (aRControl != null)
						{
							// A control whose parent is not a Section has no section surface, so
							// nothing is yielded for it.
							SectionSurface parentSurface = _hostControl.GetSectionSurface(aRControl.Parent as Section);
							if (parentSurface != null)
								yield return parentSurface.GetControlItem(aRControl);
						}
					}
				}
			}
		}

		public bool IsSelected(IReportItem reportItem)
		{
			return reportItem != null && reportItem.ReportItem != null &&
					_selectionService.GetComponentSelected(reportItem.ReportItem);
		}

		public void SetSelected(IEnumerable<IReportItem> items, SelectionTypes selectionTypes)
		{
			// Items are mapped to their underlying components. Null items are not tolerated here.
			var components = new List<IReportItem>(items).ConvertAll(reportItem => reportItem.ReportItem);
			_selectionService.SetSelectedComponents(components, selectionTypes);
		}

		public void SetSelected(IEnumerable<IControlItem> items, SelectionTypes selectionTypes)
		{
			var reportItems = new List<IControlItem>(items).ConvertAll(item => (IReportItem)item);
			SetSelected(reportItems, selectionTypes);
		}

		public void SetSelected(IEnumerable<IReportItem> items)
		{
			SetSelected(items, SelectionTypes.Auto);
		}

		public void SetSelected(IEnumerable<IControlItem> items)
		{
			SetSelected(items, SelectionTypes.Auto);
		}

		#endregion
	}
	#endregion

	/// <summary>
	/// Base for items placed on the design surface. It provides coordinate conversion between
	/// report inches, local pixels relative to Bounds, and designer pixels.
	/// </summary>
	internal abstract class SurfaceItemBase : IDesignSurfaceItem
	{
		private Rectangle _bounds;
		private readonly BehaviorsGroup _behaviors;
		private readonly Section _section;
		private readonly IDesignerHost _designerHost;
		private readonly DesignSurfaceView _surfaceViewCtl;
		private bool? _isInherited;

		protected SurfaceItemBase(DesignSurfaceView surfaceViewCtl, Section section)
		{
			if (surfaceViewCtl == null)
				throw new ArgumentNullException("surfaceViewCtl");
			if (section == null)
				throw new ArgumentNullException("section");
			_section = section;
			_designerHost = surfaceViewCtl.DesignerHost;
			_surfaceViewCtl = surfaceViewCtl;
			_bounds = Rectangle.Empty;
			_behaviors = new BehaviorsGroup(surfaceViewCtl.SectionEventsDispatch);
		}

		#region IDesignSurfaceItem Members

		public Section Section
		{
			get { return _section; }
		}

		public IDesignerHost DesignerHost
		{
			get { return _designerHost; }
		}

		public SectionReport Report
		{
			get
			{
				return (SectionReport)_designerHost.RootComponent;
			}
		}

		public DesignSurfaceView DesignSurfaceView
		{
			get { return _surfaceViewCtl; }
		}

		public BehaviorsGroup BehaviorsList
		{
			get { return _behaviors; }
		}

		public bool IsDisabled
		{
			// A detail section is read-only when the report is a master report.
			get { return IsInherited || ((Report.MasterReport && _section is Detail)); }
		}

		public bool IsInherited
		{
			get
			{
				// Inheritance is resolved once and cached. A later change of inheritance state is
				// not picked up.
				if (_isInherited == null)
				{
					var inheritanceService = DesignerHost.GetService(typeof (IInheritanceService)) as IInheritanceService;
					bool result = inheritanceService != null
					              &&
					              !(inheritanceService.GetInheritanceAttribute(_section).InheritanceLevel ==
					                InheritanceLevel.NotInherited);
					_isInherited = result;
				}
				return _isInherited.Value;
			}
		}

		public virtual Rectangle Bounds
		{
			get
			{
				return _bounds;
			}
			set
			{
				_bounds = value;
			}
		}

		public IBehavior Behavior
		{
			get { return _behaviors; }
		}

		public Point LocalToDesigner(Point point)
		{
			// Local coordinates have the origin at Bounds.Location. Example: (3,4) with bounds at
			// (10,50) becomes (13,54).
			return point + new Size(_bounds.Location);
		}

		public Rectangle LocalToDesigner(Rectangle rect)
		{
			rect.Offset(_bounds.Location);
			return rect;
		}

		public Point DesignerToLocal(Point point)
		{
			return point - new Size(_bounds.Location);
		}

		public Rectangle DesignerToLocal(Rectangle rect)
		{
			rect.Offset(-_bounds.Location.X, -_bounds.Location.Y);
			return rect;
		}

		/// <summary>
		/// Converts a point in report coordinates to design surface coordinates
		/// </summary>
		/// <param name="point">A PointF in report coordinates that should be converted to design surface coordinates.</param>
		public Point ToDesigner(PointF point)
		{
			// Rounding happens before offsetting, so the result lands on whole device pixels.
			Point local = Point.Round(Globals.InchesToDevice(point));
			return LocalToDesigner(local);
		}

		/// <summary>
		/// Converts a rectangle in report coordinates to design surface coordinates
		/// </summary>
		/// <param name="rect">A RectangleF in report coordinates that should be converted to design surface coordinates.</param>
		public Rectangle ToDesigner(RectangleF rect)
		{
			Rectangle local = Rectangle.Round(Globals.InchesToDevice(rect));
			return LocalToDesigner(local);
		}

		/// <summary>
		/// Converts a rectangle in design surface coordinates to report coordinates
		/// </summary>
		/// <param name="rect">A Rectangle in design surface coordinates that should be converted to report coordinates.</param>
		public RectangleF ToReport(Rectangle rect)
		{
			Rectangle local = DesignerToLocal(rect);
			return LocalToReport(local);
		}

		/// <summary>
		/// Converts a rectangle in report coordinates to local coordinates
		/// </summary>
		/// <param name="bounds">A RectangleF in report coordinates that should be converted to local coordinates.</param>
		public Rectangle ReportToLocal(RectangleF bounds)
		{
			return Rectangle.Round(Globals.InchesToDevice(bounds));
		}

		/// <summary>
		/// Converts a size in report coordinates to local coordinates
		/// </summary>
		/// <param name="size">A SizeF in report coordinates that should be converted to local coordinates.</param>
		public Size ReportToLocal(SizeF size)
		{
			return Size.Round(Globals.InchesToDevice(size));
		}

		/// <summary>
		/// Converts a point in report coordinates to local coordinates
		/// </summary>
		/// <param name="point">A PointF in report coordinates that should be converted to local coordinates.</param>
		public Point ReportToLocal(PointF point)
		{
			return Point.Round(Globals.InchesToDevice(point));
		}

		/// <summary>
		/// Converts a rectangle in local coordinates to report coordinates
		/// </summary>
		/// <param name="bounds">A Rectangle in local coordinates that should be converted to report coordinates.</param>
		public RectangleF LocalToReport(Rectangle bounds)
		{
			return Globals.DeviceToInches(bounds);
		}

		/// <summary>
		/// Converts a point in local coordinates to report coordinates
		/// </summary>
		/// <param name="point">A Point in local coordinates that should be converted to report coordinates.</param>
		public PointF LocalToReport(Point point)
		{
			return Globals.DeviceToInches(point);
		}

		/// <summary>
		/// Converts a size in local coordinates to report coordinates
		/// </summary>
		/// <param name="size">A Size in local coordinates that should be converted to report coordinates.</param>
		public SizeF LocalToReport(Size size)
		{
			return Globals.DeviceToInches(size);
		}

		/// <summary>
		/// Converts a rectangle in report coordinates to local coordinates
		/// </summary>
		/// <param name="bounds">A RectangleF in report coordinates that should be converted to local coordinates.</param>
		public RectangleF ReportToLocalNoRound(RectangleF bounds)
		{
			return Globals.InchesToDevice(bounds);
		}

		/// <summary>
		/// Converts a point in report coordinates to local coordinates
		/// </summary>
		/// <param name="point">A PointF in report coordinates that should be converted to local coordinates.</param>
		public PointF ReportToLocalNoRound(PointF point)
		{
			return Globals.InchesToDevice(point);
		}

		/// <summary>
		/// Converts a point in local coordinates to report coordinates
		/// </summary>
		/// <param name="point">A PointF in local coordinates that should be converted to report coordinates.</param>
		public PointF LocalToReportNoRound(PointF point)
		{
			return Globals.DeviceToInches(point);
		}

		/// <summary>
		/// Converts a size in local coordinates to report coordinates
		/// </summary>
		/// <param name="size">A SizeF in local coordinates that should be converted to report coordinates.</param>
		public SizeF LocalToReportNoRound(SizeF size)
		{
			return Globals.DeviceToInches(size);
		}

		public abstract void Render(Graphics graphics);

		#endregion
	}
}
