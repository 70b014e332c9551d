/*
 * Draws one report section on the design surface and handles hit testing, rubber-band selection
 * and dropping toolbox items into it. Render paints layer by layer: the background and column
 * shading, then the grid, then the controls in an order set by inheritance, and last the
 * adornments of selected controls. The controls of a section are rebuilt as item and view wrappers
 * on each call, through GetControlItem and GetControlView, so no per-control state lasts between
 * calls. Creating a control from the toolbox runs as a designer transaction. InvokeToolboxItemImpl
 * stores the new components in a field, and the selection callback reads that field afterwards. A
 * nested GridView caches a snapshot of the grid settings and a dot tile image, and is replaced
 * whenever any of those settings change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.ArDesigner.Behaviors;
using GrapeCity.QuaveRen.Design.ArDesigner.ControlItems;
using GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer;
using GrapeCity.QuaveRen.Design.ArDesigner.Views;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.SectionReportModel;
using ARControl = GrapeCity.QuaveRen.SectionReportModel.ARControl;
using Label = GrapeCity.QuaveRen.SectionReportModel.Label;
using Line = GrapeCity.QuaveRen.SectionReportModel.Line;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems
{
	internal sealed class SectionSurface :
		SurfaceItemBase,
		GrapeCity.QuaveRen.Controls.Design.IARControlSite,
		ISectionItem,
		IControlsContainerItem,
		IReportItem<Section>,
		IReportItem,
		IDisposable
	{
		/// <summary>
		/// Null when the host offers no inheritance service; both IsInherited overloads then report
		/// false.
		/// </summary>
		private readonly IInheritanceService _inheritanceService;
		private GridView _gridView;
		/// <summary>
		/// Lazily created semi-transparent overlay brush, released in Dispose.
		/// </summary>
		private Brush _inheritanceBrush;
		private Brush _backBrush;
		/// <summary>
		/// The Section.BackColor value that _backBrush was built for, used to tell when the brush
		/// must be rebuilt.
		/// </summary>
		private Color _backColor;
		private readonly DecorationLayer.DecorationLayer _decorationLayer;

		/// <summary>
		/// Components created by the last toolbox invocation, written at the end of
		/// InvokeToolboxItemImpl and read by the selection step of the same transaction.
		/// </summary>
		private IComponent[] _selectActionArgs;

		public SectionSurface(DesignSurfaceView designSurfaceView, Section section)
			: base(designSurfaceView, section)
		{
			_backColor = SystemColors.Window;

			_inheritanceService = DesignerHost.GetService(typeof(IInheritanceService)) as IInheritanceService;

			// Each behavior is constructed with this surface and added in this order.
			BehaviorsList.Add(new InheritedControlBehavior(this));
			BehaviorsList.Add(new MoveBehavior(this));
			BehaviorsList.Add(new ResizeBehavior(this));
			BehaviorsList.Add(new DragDropEventsBehavior(this));
			BehaviorsList.Add(new DropCrossSectionToFooterFakeBehavior(this));
			BehaviorsList.Add(new DropFromToolboxBehavior(this));
			BehaviorsList.Add(new DropFromReportsLibraryBehavior(this));
			BehaviorsList.Add(new DropFromFieldListBehavior(this));
			BehaviorsList.Add(new DragCreateBehavior(this));
			BehaviorsList.Add(new AutoscrollingBehavior(this));
			BehaviorsList.Add(new DefaultActionBehavior(this));
		}

		private Brush InheritanceBrush => _inheritanceBrush ?? (_inheritanceBrush = new SolidBrush(Color.FromArgb(128, SystemColors.ControlDark)));

		/// <summary>
		/// Empty or Transparent section colors fall back to the window color, so the background
		/// fill is always opaque.
		/// </summary>
		private Color BackColor => Section.BackColor != Color.Empty && Section.BackColor != Color.Transparent
			? Section.BackColor
			: SystemColors.Window;

		/// <summary>
		/// Cached brush, rebuilt when the section's raw BackColor differs from the color it was
		/// built for; the brush itself uses the fallback-resolved BackColor.
		/// </summary>
		private Brush BackBrush
		{
			get
			{
				if ((_backBrush == null) || _backColor != Section.BackColor)
				{
					_backColor = Section.BackColor;
					_backBrush = new SolidBrush(BackColor);
				}

				return _backBrush;
			}
		}

		/// <summary>
		/// Rebuilds the grid when its snapshot no longer matches the section size or view settings.
		/// The new grid is created before the old one is disposed, and disposing also unsubscribes
		/// the old grid's zoom handler.
		/// </summary>
		private GridView Grid
		{
			get
			{
				if (_gridView == null)
					_gridView = new GridView(this);
				else if (_gridView.Changed)
				{
					var oldGrid = _gridView;
					_gridView = new GridView(this);
					oldGrid.Dispose();
				}
				return _gridView;
			}
		}

		/// <summary>
		/// True when the host's inheritance attribute for the component is anything other than
		/// NotInherited.
		/// </summary>
		private bool IsInherited(IComponent component)
		{
			return _inheritanceService != null &&
				   _inheritanceService.GetInheritanceAttribute(component).InheritanceLevel != InheritanceLevel.NotInherited;
		}

		/// <summary>
		/// Same test for a wrapped item; an item without an underlying component counts as not
		/// inherited.
		/// </summary>
		private bool IsInherited(IReportItem control)
		{
			if (control == null)
				throw new ArgumentNullException(nameof(control));

			var component = control.ReportItem;

			return _inheritanceService != null &&
				   component != null &&
				   _inheritanceService.GetInheritanceAttribute(component).InheritanceLevel != InheritanceLevel.NotInherited;
		}

		/// <summary>
		/// A failing control preview must not abort painting of the whole section, so the exception
		/// message is drawn inside the control's bounds instead.
		/// </summary>
		private void RenderControl(IControlItem controlItem, Graphics graphics)
		{
			var view = GetControlView(controlItem);
			try
			{
				view.Render(new RenderContext(graphics));
			}
			catch (Exception ex)
			{
				// Preview of the control was crashed, show the error message instead
				var bounds = view.ControlItem.Bounds;
				// Bounds are multiplied by the graphics DPI to get the drawing rectangle.
				graphics.DrawString(ex.Message, SystemFonts.DefaultFont, SystemBrushes.ControlText,
					new RectangleF(bounds.X * graphics.DpiX, bounds.Y * graphics.DpiY,
						bounds.Width * graphics.DpiX, bounds.Height * graphics.DpiY));
			}
		}

		public override void Render(Graphics graphics)
		{
			// Snapshot of the container's controls, which include cross-section controls gathered
			// from other sections.
			var controls = new List<IControlItem>(((IControlsContainerItem)this).Controls);

			var zero = Point.Empty;
			var rect = new Rectangle(zero, Bounds.Size);
			graphics.FillRectangle(BackBrush, rect);

			// Multi-column detail: the area past the first column is shaded. Example: PrintWidth
			// 6, spacing 0.5, 3 columns gives (6 - 0.5 * 2) / 3 = 1.667 per column.
			if (Section is Detail detail && detail.ColumnCount > 0)
			{
				var columnWidth = (Report.PrintWidth - detail.ColumnSpacing * (detail.ColumnCount - 1)) / detail.ColumnCount;
				var columnWidthDev = ToDevice(new SizeF(columnWidth, 0));
				var detailWidthDev = ToDevice(new SizeF(Report.PrintWidth, 0));
				var transparentRect = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height)
				{
					Width = rect.Width - columnWidthDev.Width
				};
				// Right-aligns the shaded strip to the print width, so when the section is as wide
				// as the print width the strip starts at the first column's right edge.
				transparentRect.X = detailWidthDev.Width - transparentRect.Width;
				graphics.FillRectangle(SystemBrushes.Control, transparentRect);
			}
			if (ViewSettings.DrawGrid)
			{
				Grid.Draw(graphics, ViewSettings.GridMode);
			}

			// Only for a transparent section are the background views of cross-section boxes drawn
			// first, under everything else.
			if (Section.BackColor.ToArgb() == Color.Empty.ToArgb() || Section.BackColor.ToArgb() == Color.Transparent.ToArgb())
			{
				foreach (var control in controls)
				{
					var underlyingView = GetUnderlyingControlView(control);
					underlyingView?.Render(new RenderContext(graphics));
				}
			}

			// Inherited section: its inherited controls are drawn and then the whole section is
			// covered with the overlay, so they appear greyed and beneath any non-inherited
			// controls drawn later.
			if (IsInherited(Section))
			{
				foreach (var ctrl in controls)
				{
					if (!IsInherited(ctrl))
						continue;

					RenderControl(ctrl, graphics);
				}
				graphics.FillRectangle(InheritanceBrush, rect);
			}
			else
			{
				// A detail section of a master report gets the overlay before its controls, so its
				// own controls stay unshaded.
				if (Section is Detail && Report.MasterReport)
				{
					graphics.FillRectangle(InheritanceBrush, rect);
				}

				foreach (var ctrl in controls)
				{
					if (!IsInherited(ctrl))
						continue;

					// Only inherited cross-section items are drawn here, below the non-inherited
					// controls painted next.
					if (ctrl is CrossSectionControlItem)
						RenderControl(ctrl, graphics);                //cross section items should be rendered at the bottom of the section
				}
			}

			// Non-inherited controls are painted last, on top of the inherited content and
			// overlays.
			foreach (var ctrl in controls)
			{
				if (IsInherited(ctrl))
					continue;

				RenderControl(ctrl, graphics);
			}

			controls.ConvertAll(ctl => ctl.ReportItem);

			// Adornments are drawn after all controls so handles are never hidden by other
			// controls.
			foreach (IReportItem o in DesignSurfaceView.SelectionService.SelectedItems)
			{
				var ctrl = o as IControlItem;
				if (ctrl == null) continue;
				if (!controls.Contains(ctrl)) continue;
				// A selected item owned by another section is rewrapped against this surface so
				// its view uses this section's coordinates.
				if (!ReferenceEquals(ctrl.Section, this)) ctrl = GetControlItem(ctrl.ReportItem);
				var view = GetControlView(ctrl);


				// The saved state is restored after each item, which undoes any clip widening done
				// for it.
				var gs = graphics.Save();
				// When an adornment reaches above the section's top, the clip is widened upward by
				// the section title's height so the handles can show over the title. A
				// cross-section item gets this only on its starting surface.
				if (!(ctrl is CrossSectionControlItem) && view.AdornmentBoundsCollection.Any(r => r.Top < 0) ||
					(ctrl is CrossSectionControlItem &&
					 (view.AdornmentBoundsCollection.Any(r => r.Top < 0) &&
					  Equals((ctrl as CrossSectionControlItem).StartingSurface))))
				{
					var st = DesignSurfaceView.GetSectionTitle(Section);
					if (st != null)
					{
						var titleH = st.Bounds.Height;
						var clip = new RectangleF(
							 graphics.ClipBounds.X,
							graphics.ClipBounds.Y - titleH,
							graphics.ClipBounds.Width,
							graphics.ClipBounds.Height + titleH);

						graphics.SetClip(clip);
					}
				}
				view.RenderAdornments(new RenderContext(graphics),
					DesignSurfaceView.SelectionService.IsPrimary(o));
				graphics.Restore(gs);
			}

			// Draw decorations
			_decorationLayer?.Render(graphics);
		}

		/// <summary>
		/// Report units to local pixels, rounded to whole pixels; the F variants keep fractions.
		/// </summary>
		public Size ToDevice(SizeF size) => Size.Round((SizeF)ReportToLocal(size));

		public SizeF ToDeviceF(SizeF size) => (SizeF)ReportToLocal(size);

		public Rectangle ToDevice(RectangleF r) => Rectangle.Round((RectangleF)ReportToLocal(r));

		public RectangleF ToDeviceF(RectangleF r) => (RectangleF)ReportToLocal(r);

		/// <summary>
		/// Returns 0 for every name.
		/// </summary>
		public short GetModifier(string name)
		{
			return 0;
		}

		public void SetModifier(string name, short val)
		{
		}

		public object LoadDTAssembly(string fullName, string assemblyName, string version, string publicKey)
		{
			return null;
		}

		public int Width => Bounds.Width;

		/// <summary>
		/// Selected controls are tested first, so their handles win over controls lying beneath
		/// them.
		/// </summary>
		public HitTestInfo GetHitTest(Point localPoint)
		{
			// Check selected controls
			var hitTest = GetSelectedControlHitTest(localPoint);
			if (hitTest.IsEmpty)
			{
				// Find controls
				var controls = new List<IControlItem>(((IControlsContainerItem)this).Controls);
				// Reversed so the control painted last, which is topmost, is hit first.
				controls.Reverse();

				hitTest = GetHitTest(v => v.HitTest(localPoint), controls);
			}

			// A border hit is reported as HitMove, so grabbing a control's outline drags it.
			if (hitTest.HitPoint != HitTestPoints.HitBorder)
			{
				return hitTest;
			}

			return new HitTestInfo(this, hitTest.ControlItem, hitTest.ControlItemView, HitTestPoints.HitMove);
		}

		/// <summary>
		/// A border hit on a selected control's body is returned at once; any other result is
		/// replaced by the adornment (handle) hit test.
		/// </summary>
		private HitTestInfo GetSelectedControlHitTest(Point p)
		{
			var controls = new List<IControlItem>(((IControlsContainerItem)this).Controls);
			var selected = controls.FindAll(item => DesignSurfaceView.SelectionService.IsSelected(item)).ToArray();
			var hitTest = GetHitTest(v => v.HitTest(p), selected);
			if (hitTest.HitPoint == HitTestPoints.HitBorder)
			{
				return hitTest;
			}

			return GetHitTest(v => v.AdornmentHitTest(p), selected);
		}

		/// <summary>
		/// Returns the first non-null, non-inherited control whose view yields anything other than
		/// None, or Empty when none does.
		/// </summary>
		private HitTestInfo GetHitTest(Converter<IControlItemView, HitTestPoints> converter, IEnumerable<IControlItem> controls)
		{
			foreach (var item in controls.Where(item => item != null).Where(item => !IsInherited(item)))
			{
				var view = GetControlView(item);

				var point = converter(view);
				if (point == HitTestPoints.None)
					continue;

				return new HitTestInfo(this, item, view, point);
			}

			return HitTestInfo.Empty;
		}

		public IList<IControlItem> GetControlItemsCrossing(Rectangle rect)
		{
			// A rectangle starting at the section's top edge is extended one pixel upward, keeping
			// its bottom fixed. For example (x, 0, w, h) becomes (x, -1, w, h + 1).
			if (rect.Top == 0)
			{
				rect.Y--;
				rect.Height++;
			}
			// Inherited controls can never be picked by rubber-band selection.
			return ((IControlsContainerItem)this).Controls.Where(control => !IsInherited(control))
				.Where(control => GetControlView(control).Bounds.IntersectsWith(rect)).ToList().AsReadOnly();
		}

		public void InvokeToolboxItem(ToolboxItem item, Point startPoint, Point endPoint)
		{
			var bounds = new Rectangle(startPoint, (Size)endPoint - (Size)startPoint);
			// When the drag ends above the section, the rectangle is rebuilt with the end point as
			// its left-top corner, so the height is not negative.
			if (endPoint.Y < 0)
				bounds = Rectangle.FromLTRB(endPoint.X, endPoint.Y, startPoint.X, startPoint.Y);

			InvokeToolboxItem(item, bounds);
		}

		public void InvokeToolboxItem(ToolboxItem item, RectangleF bounds)
		{
			if (DesignerHost == null)
				return;

			var surface = this;
			var type = BehaviorsImpl.GetToolboxItemType(item, DesignerHost);
			// Cross-section controls span a header and a footer, so the drop may be moved to
			// another surface and the bounds recomputed.
			if (type != null && type.IsSubclassOf(typeof(CrossSectionControl)))
			{
				CrossSectionBoxView.ToDesigner(this, Rectangle.Round(bounds), out surface, out var boundsi);
				PointF start, end;
				if (Section is PageFooter || Section is ReportFooter || Section is GroupFooter)
				{
					// A click with no drag gets the toolbox item's default size, in the target
					// surface's pixels.
					if (bounds == RectangleF.Empty)
					{
						start = bounds.Location;
						end = bounds.Location + (SizeF)surface.ReportToLocal(BehaviorsImpl.GetDefaultControlSize(item));
					}
					else
					{
						// Start Y is limited to the target surface's height, or to the drop offset
						// when that is smaller, and clamped at 0.
						float yCorrection = surface.Bounds.Height;
						var delta = Bounds.Y - surface.Bounds.Y + bounds.Y;
						if (delta != Bounds.Height && delta < yCorrection)
							yCorrection = delta;
						start = new PointF(bounds.X, yCorrection < 0 ? 0 : yCorrection);
						end = bounds.Location + bounds.Size;
					}
				}
				else
				{
					// Dropped in a header: the end point comes from the mirrored section and is
					// converted into this section's local coordinates.
					var surf = surface.GetComplementarySection();
					start = bounds.Location;
					end = (PointF)DesignSurfaceView.DesignerToLocal(surf, boundsi.Location + boundsi.Size);
				}
				bounds = RectangleF.FromLTRB(start.X, start.Y, end.X, end.Y);
			}

			// The second callback selects the components that the first stored in
			// _selectActionArgs, so it relies on running after the creation step.
			BehaviorsImpl.DoTransaction(DesignerHost, "Creating " + item.DisplayName,
				a => InvokeToolboxItemImpl(DesignerHost, surface, item, bounds),
				a =>
				{
					var selSvc = DesignerHost.GetService(typeof(ISelectionService)) as ISelectionService;
					selSvc?.SetSelectedComponents(_selectActionArgs, SelectionTypes.Replace);
				});
		}

		/// <summary>
		/// Creates the components for a toolbox item, places and sizes them in the section, and
		/// grows the section and report width to fit them. All of this is wrapped in
		/// component-changing and component-changed notifications on the section's Controls
		/// property.
		/// </summary>
		private void InvokeToolboxItemImpl(IDesignerHost host, SectionSurface surface, ToolboxItem item, RectangleF bounds)
		{
			if (host == null)
				throw new ArgumentNullException(nameof(host));
			if (surface == null)
				throw new ArgumentNullException(nameof(surface));
			if (item == null)
				throw new ArgumentNullException(nameof(item));

			var type = BehaviorsImpl.GetToolboxItemType(item, host);
			if (type == null)
				throw new ArgumentException("Don't know how to create report item for this toolbox item type", nameof(item));

			// Falls back to the code-DOM package service when the generic package service is
			// missing or of another type.
			var svc = host.GetService(typeof(IPackageService)) as ICodeDomPackageService;
			if (svc == null)
				svc = host.GetService(typeof(ICodeDomPackageService)) as ICodeDomPackageService;

			var designerService = host.GetService(typeof(IARDesignerService)) as IARDesignerService;

			var section = surface.Section;

			IComponent[] components;
			// A WinForms control type is not created directly. It is hosted in a CustomControl,
			// and its assembly is referenced through the package service when there is one.
			if (type.IsSubclassOf(typeof(System.Windows.Forms.Control)))
			{
				var control = (CustomControl)host.CreateComponent(typeof(CustomControl));
				control.Type = type;
				components = new IComponent[] { control };

				if (svc != null)
					svc.AddReference(host, type);
			}
			else
			{
				components = item.CreateComponents(host);
			}

			var size = SizeF.Empty;

			var property = TypeDescriptor.GetProperties(section)["Controls"];

			var changeService = host.GetService(typeof(IComponentChangeService)) as IComponentChangeService;

			// The changing and changed notifications both need the service and the Controls
			// property, so they are always raised as a pair.
			if (changeService != null && property != null)
				changeService.OnComponentChanging(section, property);

			// The designer service can veto a control by clearing this flag. It is not reset per
			// component, so after one veto later components are skipped unless the service sets it
			// back.
			var transparentChangeAllowed = true;
			foreach (var arc in components.OfType<ARControl>())
			{
				var c = arc;

				designerService?.OnLayoutChanging(LayoutChangeType.ControlAdd, SelectionType.Control, c.Site.Name, arc, null,
					null, section.Name, ref transparentChangeAllowed);

				if (!transparentChangeAllowed)
					continue;

				if (c is OleObject oleObject)
				{
					var insertOleObjectDialog = new InsertOleObjectDialog();
					// Cancelling the dialog still adds the OLE object, but without a class or
					// content.
					if (insertOleObjectDialog.Show(CommonResources.Caption_InsertOleObjectDialog, surface.DesignSurfaceView.Handle))
					{
						// Uses the ProgID when the dialog gave one, otherwise the class ID as
						// text.
						c.SetProperty("Class",
							insertOleObjectDialog.ProgID != string.Empty
								? insertOleObjectDialog.ProgID
								: insertOleObjectDialog.ClassID.ToString());

						if (string.IsNullOrEmpty(insertOleObjectDialog.FileName))
							oleObject.CreateEmbedded();
						else
							oleObject.CreateFrom(insertOleObjectDialog.FileName);
					}
				}
				else if (c is ReportInfo)
				{
					var reportInfo = c as ReportInfo;

					// A ReportInfo in a group header summarizes that group.
					if (section is GroupHeader)
					{
						reportInfo.SummaryGroup = section.Name;
						reportInfo.SummaryRunning = SummaryRunning.Group;
					}
				
					else if (section is GroupFooter)
					{
						// In a group footer the group is taken from the section at the mirrored
						// index. Example: 7 sections, footer at index 4 gives 7 - 4 - 1 = 2, used
						// only if that section is a GroupHeader; otherwise the group stays null.
						var report = surface.Report;
						var i1 = report.Sections.IndexOf(section);
						var count = report.Sections.Count;
						string lastGroup = null;
						if (i1 != -1)
						{
							i1 = count - i1 - 1;
							if (i1 != -1 && report.Sections[i1] is GroupHeader header)
							{
								lastGroup = header.Name;
							}
						}

						reportInfo.SummaryGroup = lastGroup;
						reportInfo.SummaryRunning = SummaryRunning.Group;
					}
				}

				// Page breaks always start at X = 0; only the drop's vertical position is kept.
				var location = c is PageBreak ? new PointF(0, bounds.Top) : bounds.Location;
				c.SetProperty("Location", surface.LocalToReportNoRound(location));

				// bounds is a local copy, so a default size filled in here also applies to later
				// components in the same loop.
				if (bounds.Size.IsEmpty)
				{
					bounds.Size = (SizeF)surface.ReportToLocal(BehaviorsImpl.GetDefaultControlSize(item));
				}
				// A hosted WinForms control is created so its actual client size can replace the
				// dropped size.
				if (c is CustomControl)
				{
					var ctl = (System.Windows.Forms.Control)((CustomControl)c).Control;
					ctl.CreateControl();
					bounds.Size = ctl.ClientRectangle.Size;
				}

				if (c is Line)
				{
					// Lines run from the drop's top-left to its bottom-right corner.
					PointF end = surface.LocalToReportNoRound(bounds.Location + bounds.Size);
					c.SetProperty("X2", end.X);
					c.SetProperty("Y2", end.Y);
				}
				else if (c is CrossSectionControl)
				{
					SizeF size1 = bounds.Size;
					// A cross-section line gets zero width, so its start and end differ only
					// vertically.
					size1.Width = ((c as CrossSectionLine) != null) ? 0 : size1.Width;
					var end = surface.LocalToReportNoRound(bounds.Location + size1);
					c.SetProperty("Start", surface.LocalToReportNoRound(location));
					c.SetProperty("End", end);
				}
				else if (bounds.Width != 0 || bounds.Height != 0)
				{
					c.SetProperty("Size", surface.LocalToReportNoRound(bounds.Size));
				}

				// Text-like controls show their site name as their initial text; RichTextBox gets
				// it wrapped in a minimal HTML body.
				if (c is Label || c is TextBox || c is InputFieldText)
				{
					c.SetProperty("Text", c.Site.Name);
				}
				else if (c is RichTextBox)
				{
					c.SetProperty("Html", string.Format(System.Globalization.CultureInfo.InvariantCulture, "<html><body>{0}</body></html>", c.Site.Name));
				}

				section.Controls.Add(arc);
				if (!(arc is PageBreak))
				{
					// size keeps the largest right and bottom edge seen so far among added
					// controls, page breaks excluded.
					var controlBounds = surface.GetControlItem(arc).EffectiveBoundsWithinSection;
					size.Width = Math.Max(size.Width, controlBounds.Right);
					size.Height = Math.Max(size.Height, controlBounds.Bottom);
				}

				IActiveReportItem activeReportItem = surface.DesignSurfaceView;

				// Widens the report or heightens the section only when the accumulated extent
				// exceeds it, never shrinking them.
				if (activeReportItem != null && activeReportItem.PrintWidth < size.Width)
					activeReportItem.UpdateWidth(size.Width);

				ISectionItem sectionItem = surface;

				if (sectionItem.Height < size.Height)
					sectionItem.UpdateHeight(size.Height);

				designerService?.OnLayoutChanged(LayoutChangeType.ControlAdd);
			}

			if (changeService != null && property != null)
				changeService.OnComponentChanged(section, property, null, null);

			var ts = host.GetService(typeof(IToolboxService)) as IToolboxService;
			ts?.SelectedToolboxItemUsed();

			// Read by the selection callback of the transaction started in InvokeToolboxItem.
			_selectActionArgs = components;
		}

		#region IControlSite & IPageLikeItem Members

		internal float Zoom => DesignSurfaceView.Zoom;

		float ISectionItem.Height => Section.Height;

		Color ISectionItem.BackColor => Section.BackColor;

		/// <summary>
		/// Negative heights are clamped to 0. A failure to set the property is shown to the user
		/// instead of being thrown.
		/// </summary>
		void ISectionItem.UpdateHeight(float newHeight)
		{
			try
			{
				Section.SetProperty("Height", Math.Max(newHeight, 0.0f));
			}
			catch (Exception ex)
			{
				var ui = DesignerHost.GetService(typeof(IUIService)) as IUIService;
				ui?.ShowError(ex);
			}
		}

		IActiveReportItem ISectionItem.Report => DesignSurfaceView;

		/// <summary>
		/// Yields this section's own controls except cross-section ones, then the cross-section
		/// controls of the leading sections.
		/// </summary>
		IEnumerable<IControlItem> IControlsContainerItem.Controls
		{
			get
			{
				foreach (ARControl srcControl in Section.Controls)
				{
					if (srcControl is CrossSectionControl)
						continue;
					yield return GetControlItem(srcControl);
				}

				if (DesignSurfaceView.Report == null)
					yield break;
				var i1 = DesignSurfaceView.Report.Sections.IndexOf(Section);
				// The scan covers sections 0 through the smaller of this index and its mirrored
				// index. Example: 5 sections, index 3 gives min(3, 1) = 1, so sections 0 and 1; a
				// missing section (index -1) scans none.
				var count2 = Math.Min(i1, DesignSurfaceView.Report.Sections.Count - i1 - 1);
				for (var i2 = 0; i2 <= count2; ++i2)
				{
					foreach (ARControl srcControl in DesignSurfaceView.Report.Sections[i2].Controls)
					{
						if (!(srcControl is CrossSectionControl))
							continue;
						yield return GetControlItem(srcControl);
					}
				}
			}
		}

		Section IReportItem<Section>.ReportItem => Section;

		IComponent IReportItem.ReportItem => Section;

		#endregion

		/// <summary>
		/// Returns the surface of the section at the mirrored position. Example: 7 sections, index
		/// 1 gives 7 - 1 - 1 = 5.
		/// </summary>
		internal SectionSurface GetComplementarySection()
		{
			var sections = Report.Sections;
			var selSection = sections.IndexOf(Section);
			if (selSection < 0)
				throw new ArgumentException("Report does not contain this section");
			var i2 = sections.Count - selSection - 1;
			return DesignSurfaceView.GetSectionSurface(sections[i2]);
		}

		/// <summary>
		/// Returns a new wrapper on every call, chosen by the control's type; anything unmatched
		/// becomes a generic ArControlItem.
		/// </summary>
		internal IControlItem GetControlItem(ARControl arControl)
		{
			if (arControl == null)
				throw new ArgumentNullException(nameof(arControl));
			if (arControl is Line)
				return new LineControlItem(this, arControl as Line);
			if (arControl is CrossSectionBox)
				return new CrossSectionBoxControlItem(DesignSurfaceView, this, arControl as CrossSectionBox);
			if (arControl is CrossSectionLine)
				return new CrossSectionLineControlItem(DesignSurfaceView, this, arControl as CrossSectionLine);
			if (arControl is PageBreak)
				return new PageBreakControlItem(this, arControl);
			if (arControl is TextBox || arControl is Label || arControl is CheckBox || arControl is InputFieldText)
				return new TextControlItem(this, arControl);
			return new ArControlItem(this, arControl);
		}

		/// <summary>
		/// Picks the view for an item's wrapper type and falls back to ArControlView; a new view is
		/// made on every call.
		/// </summary>
		internal IControlItemView GetControlView(IControlItem controlItem)
		{
			if (controlItem == null)
				throw new ArgumentNullException(nameof(controlItem));
			if (controlItem is LineControlItem)
				return new LineView(this, controlItem);
			if (controlItem is PageBreakControlItem)
				return new PageBreakView(this, controlItem);
			if (controlItem is CrossSectionBoxControlItem)
				return new CrossSectionBoxView(this, controlItem);
			if (controlItem is CrossSectionLineControlItem)
				return new CrossSectionLineView(this, controlItem);
			return new ArControlView(this, controlItem);
		}

		/// <summary>
		/// Only cross-section boxes have a separate background view; every other item, and null,
		/// yields null.
		/// </summary>
		internal IControlItemView GetUnderlyingControlView(IControlItem item)
		{
			if (item == null)
			{
				return null;
			}

			if (item is CrossSectionBoxControlItem)
			{
				return new CrossSectionBoxBackColorView(this, item);
			}

			return null;
		}

		/// <summary>
		/// Nulls the brushes after disposing them, so a second Dispose does nothing and later
		/// accesses create new brushes.
		/// </summary>
		public void Dispose()
		{
			if (_backBrush != null)
			{
				_backBrush.Dispose();
				_backBrush = null;
			}

			if (_inheritanceBrush != null)
			{
				_inheritanceBrush.Dispose();
				_inheritanceBrush = null;
			}
		}

		internal struct RenderContext : IRenderContext
		{
			private readonly Graphics _graphics;

			public RenderContext(Graphics graphics)
			{
				_graphics = graphics;
			}
			public Graphics Graphics => _graphics;
		}

		/// <summary>
		/// Snapshot of the section size and grid view settings at construction, compared by
		/// Changed. It also holds a cached dot tile that is cleared whenever the zoom changes.
		/// </summary>
		private sealed class GridView : IDisposable
		{
			private readonly SectionSurface _parent;
			private readonly int _width;
			private readonly int _height;
			private readonly Color _regularLineColor;
			private readonly Color _majorLineColor;
			private readonly SizeF _size;
			private readonly Size _gridSize;
			private readonly MeasurementUnits _units;
			private Image _image;

			public GridView(SectionSurface parent)
			{
				_parent = parent;
				_width = _parent.Bounds.Width;
				_height = _parent.Bounds.Height;
				_regularLineColor = ViewSettings.RegularGridLineColor;
				_majorLineColor = ViewSettings.MajorGridLineColor;
				_size = new SizeF(ViewSettings.dpiX, ViewSettings.dpiY);
				_gridSize = new Size(ViewSettings.GridX, ViewSettings.GridY);
				_units = ViewSettings.DesignUnits;
				// Subscribed here and removed in Dispose, so a replaced grid has to be disposed to
				// stop receiving zoom events.
				_parent.DesignSurfaceView.OnZoomChanged += OnZoomChanged;
			}

			public bool Changed => _width != _parent.Width ||
								   _height != _parent.Bounds.Height ||
								   _regularLineColor != ViewSettings.RegularGridLineColor ||
								   _majorLineColor != ViewSettings.MajorGridLineColor ||
								   _size.Width != ViewSettings.dpiX ||
								   _size.Height != ViewSettings.dpiY ||
								   _gridSize.Width != ViewSettings.GridX ||
								   _gridSize.Height != ViewSettings.GridY ||
								   _units != ViewSettings.DesignUnits;

			public void Draw(Graphics graphics, GridMode gridMode)
			{
				// A section with zero width or height has no grid.
				if (_width == 0 || _height == 0) return;

				var p1 = _parent.DesignSurfaceView.LocalToScreen(_parent, Point.Empty);
				var p2 = _parent.DesignSurfaceView.LocalToScreen(_parent, new Point(_parent.Bounds.Right, _parent.Bounds.Bottom));
				var sectionBounds = new Rectangle(p1.X, p1.Y, p2.X - p1.X, p2.Y - p1.Y);
				var sectionBoundsIn = ViewSettings.DeviceToInches(_parent.DesignSurfaceView.ScreenToLocal(sectionBounds, _parent));
				var zoom = _parent.DesignSurfaceView.Zoom;
				// Rounds the section's extent in inches up to the next whole grid unit, then
				// scales it by zoom. Example: right edge 3.4, unit 1 at zoom 1 gives (3 + 1) * 1 =
				// 4.
				var sectionRight = (float)((Math.Truncate(sectionBoundsIn.Right / Inches) + 1) * Inches) * zoom;
				var sectionBottom = (float)((Math.Truncate(sectionBoundsIn.Bottom / Inches) + 1) * Inches) * zoom;

				// Drawing is done in unzoomed coordinates; the matching ScaleTransform at the end
				// undoes this.
				graphics.ScaleTransform(1f / zoom, 1f / zoom);
				if (gridMode == GridMode.Dots)
				{
					// Dots mode tiles one prepared unit-sized image across the section.
					var image = PrepareImage(zoom);
					for (float x = 0; x < sectionRight; x += Inches)
					{
						for (float y = 0; y < sectionBottom; y += Inches)
						{
							graphics.DrawImage(image, x * ViewSettings.dpiX, y * ViewSettings.dpiY);
						}
					}
				}
				else
				{
					// Cell width is one unit divided by the GridX count, scaled by DPI.
					var cellWidthOnZoom = Inches / _gridSize.Width * _size.Width;
					var cellHeightOnZoom = Inches / _gridSize.Height * _size.Width;
					for (float x = 0; x <= _width * zoom; x += cellWidthOnZoom)
					{
						for (float y = 0; y <= _height * zoom; y += cellHeightOnZoom)
						{
							using (Pen pen = new Pen(_regularLineColor))
							{
								graphics.DrawLine(pen, x + 0.5f, y + 0.5f, x + 0.5f + cellWidthOnZoom, y + 0.5f);
								graphics.DrawLine(pen, x + 0.5f, y + 0.5f, x + 0.5f, y + 0.5f + cellHeightOnZoom);
							}
						}
					}
				}

				// Major lines are drawn at every unit boundary in either mode, skipping the
				// section's left and top edges.
				for (float x = 0; x < sectionRight; x += Inches)
				{
					for (float y = 0; y < sectionBottom; y += Inches)
					{
						float x1 = x * ViewSettings.dpiX;
						float y1 = y * ViewSettings.dpiY;
						using Pen pen = new Pen(_majorLineColor);

						if (y1 != 0)
							graphics.DrawLine(pen, x1 + 0.5f, y1 + 0.5f, x1 + 0.5f + Inches * ViewSettings.dpiX, y1 + 0.5f);

						if (x1 != 0)
							graphics.DrawLine(pen, x1 + 0.5f, y1 + 0.5f, x1 + 0.5f, y1 + 0.5f + Inches * ViewSettings.dpiY);
					}
				}
				graphics.ScaleTransform(zoom, zoom);
			}

			/// <summary>
			/// The tile is built once and reused until a zoom change or Dispose clears it, so the
			/// zoom it was built with stays baked in until then.
			/// </summary>
			private Image PrepareImage(float zoom)
			{
				if (_image != null)
					return _image;

				var horzCellInches = Inches;
				var cellWidthOnZoom = horzCellInches / _gridSize.Width * _size.Width;
				var cellHeightOnZoom = horzCellInches / _gridSize.Height * _size.Width;
				_image = new Bitmap((int)(horzCellInches * ViewSettings.dpiX + 0.5), (int)(horzCellInches * ViewSettings.dpiY + 0.5));
				using var graphics = Graphics.FromImage(_image);
				{
					using var pen = new Pen(_regularLineColor);
					pen.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
					using var gridCross = new GridCross(zoom, ViewSettings.DotColor);
					// Crosses go at every cell corner inside the tile. CompareFloats tolerates
					// float drift so the cross on the tile's far edge is not lost.
					for (float width = cellWidthOnZoom; CompareFloats(width, _image.Width) <= 0; width += cellWidthOnZoom)
					{
						for (float height = cellHeightOnZoom; CompareFloats(height, _image.Height) <= 0; height += cellHeightOnZoom)
							gridCross.Draw(graphics, (int)(width + 0.5f), (int)(height + 0.5f));
					}
				}
				return _image;
			}

			/// <summary>
			/// One grid unit, one inch or a centimetre in metric mode, expressed in inches and
			/// multiplied by the current zoom.
			/// </summary>
			private float Inches
			{
				get
				{
					var inches = 1f;
					if (_units == MeasurementUnits.Metric)
						inches /= ViewSettings.CmToInch;
					return inches * _parent.DesignSurfaceView.Zoom;
				}
			}

			public void Dispose()
			{
				ClearImage();
				_parent.DesignSurfaceView.OnZoomChanged -= OnZoomChanged;
			}

			private void OnZoomChanged(object sender, EventArgs e)
			{
				ClearImage();
			}

			private void ClearImage()
			{
				if (_image != null)
				{
					_image.Dispose();
					_image = null;
				}
			}
			/// <summary>
			/// Treats values within 0.001 of each other as equal; otherwise returns the sign of the
			/// difference.
			/// </summary>
			private static int CompareFloats(float f1, float f2)
			{
				if (Math.Abs(f1 - f2) < 0.001f)
					return 0;
				return Math.Sign(f1 - f2);
			}
		}

		/// <summary>
		/// Small bitmap of a grid dot, built once per zoom with a size that grows at higher zoom.
		/// </summary>
		private sealed class GridCross : IDisposable
		{
			readonly Color _color;
			readonly int _weight;
			readonly Image _image;

			public GridCross(float zoom, Color color)
			{
				_color = color;
				_weight = 1;
				// Zoom below 2 gives 1 pixel, from 2 gives 3, from 4 gives 5, and from 8 gives 7.
				if (zoom >= 8)
					_weight = 7;
				else if (zoom >= 4)
					_weight = 5;
				else if (zoom >= 2)
					_weight = 3;
				_image = new Bitmap(Size.Width, Size.Height);
				using var graphics = Graphics.FromImage(_image);
				CreateImage(graphics);
			}

			private Size Size => new Size(_weight, _weight);

			private void CreateImage(Graphics graphics)
			{
				var size = Size;
				// A 1-pixel mark is a single filled pixel; larger weights draw a plus sign through
				// the centre.
				if (size.Width == 1 && size.Height == 1)
				{
					graphics.Clear(_color);
				}
				else
				{
					using var pen = new Pen(_color);
					graphics.DrawLine(pen, _weight / 2, 0, _weight / 2, _weight - 1);
					graphics.DrawLine(pen, 0, _weight / 2, _weight - 1, _weight / 2);
				}
			}

			public void Draw(Graphics graphics, float x, float y)
			{
				if (_image != null)
					graphics.DrawImage(_image, x - Size.Width / 2, y - Size.Height / 2);
			}

			public void Dispose()
			{
				if (_image != null)
					_image.Dispose();
			}
		}

	}
}
