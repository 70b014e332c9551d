/*
 * Represents one report section on the design surface. It paints the section's background, grid,
 * controls, selection adornments and decoration layer, finds which control is under a point, and
 * creates controls from toolbox items inside a designer transaction. It also serves controls as
 * their coordinate site, through ToDevice, and serves as the ISectionItem that lists the section's
 * controls, including cross-section controls that start in outer header sections. Brushes and the
 * grid view are created on demand and rebuilt when their inputs change. GetControlItem and
 * GetControlView build new wrapper objects on every call, so rendering and hit testing create
 * fresh items and views each time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Windows.Forms.Design;
using DataDynamics.QuaveRen;
using DataDynamics.Globalization;
using GrapeCity.QuaveRen.Design.ArDesigner.Behaviors;
using GrapeCity.QuaveRen.Design.ArDesigner.ControlItems;
using GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer;
using GrapeCity.QuaveRen.Design.ArDesigner.Views;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Extensions;
using GrapeCity.QuaveRen.SectionReportModel;
using Color = System.Drawing.Color;
using Control = System.Windows.Forms.Control;
using Point = System.Drawing.Point;
using SafeGraphics = GrapeCity.QuaveRen.Drawing.Gdi.SafeGraphics;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems
{
	/// <summary>
	/// This class is Active Report Designer Surface Item that represent Section
	/// and provides all features for Section behavior in ActiveReport Designer.
	/// </summary>
	internal sealed partial class SectionSurface : SurfaceItemBase, GrapeCity.QuaveRen.Controls.Design.IARControlSite, ISectionItem, IDisposable
	{
		/// <summary>
		/// Null when the host offers no inheritance service; IsInherited then reports false for
		/// everything.
		/// </summary>
		private readonly IInheritanceService _inheritanceService;
		private GridView _gridView;
		private Brush _inheritanceBrush;
		private Brush _backBrush;
		/// <summary>
		/// The raw Section.BackColor that _backBrush was last built for.
		/// </summary>
		private Color _backColor;

		/// <summary>
		/// Lightweight wrapper that hands the target Graphics to control views.
		/// </summary>
		internal struct RenderContext : IRenderContext
		{
			private readonly Graphics _graphics;

			public RenderContext(Graphics graphics)
			{
				_graphics = graphics;
			}

			public Graphics Graphics
			{
				get { return _graphics; }
			}
		}

		/// <summary>
		/// Drawn last, above the selection adornments, when it is not null.
		/// </summary>
		private readonly DecorationLayer.DecorationLayer _decorationLayer;
		/// <summary>
		/// Components created by the most recent InvokeToolboxItemImpl. The transaction's follow-up
		/// step reads them to select the new controls.
		/// </summary>
		private IComponent[] _selectActionArgs;

		/// <summary>
		/// Create instance of <see cref="SectionSurface"/> class.
		/// </summary>
		public SectionSurface(DesignSurfaceView designSurfaceView, Section section)
			: base(designSurfaceView, section)
		{
			_backColor = SystemColors.Window;
			_inheritanceService = DesignerHost.GetService<IInheritanceService>();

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

		private Brush InheritanceBrush
		{
			get
			{
				// Created on first use as ControlDark at alpha 128, and used to dim inherited
				// sections and master-report details.
				return _inheritanceBrush ??
					   (_inheritanceBrush = new SolidBrush(Color.FromArgb(128, SystemColors.ControlDark)));
			}
		}

		private Color BackColor
		{
			get
			{
				// An empty or transparent section colour falls back to the window colour, so the
				// surface is always painted opaque.
				if (!Section.BackColor.IsEmpty && Section.BackColor != Color.Transparent)
				{
					return Section.BackColor;
				}
				return SystemColors.Window;
			}
		}

		private Brush BackBrush
		{
			get
			{
				// The cache key is the raw section colour, not the resolved colour, so switching
				// between Empty and Transparent also rebuilds the brush.
				if (_backBrush == null || _backColor != Section.BackColor)
				{
					_backColor = Section.BackColor;
					_backBrush = new SolidBrush(BackColor);
				}
				return _backBrush;
			}
		}

		private GridView Grid
		{
			get
			{
				// The replacement grid is built before the old one is disposed, which also moves
				// the zoom subscription over to the new instance.
				if (_gridView == null)
				{
					_gridView = new GridView(this);
				}
				else if (_gridView.Changed)
				{
					var gridView = _gridView;
					_gridView = new GridView(this);
					gridView.Dispose();
				}
				return _gridView;
			}
		}

		private bool IsInherited(IComponent component)
		{
			return _inheritanceService != null && _inheritanceService.GetInheritanceAttribute(component).InheritanceLevel !=
				   InheritanceLevel.NotInherited;
		}

		/// <summary>
		/// Throws for a null item. An item with no underlying component counts as not inherited.
		/// </summary>
		private bool IsInherited(IReportItem control)
		{
			if (control == null)
			{
				throw new ArgumentNullException(nameof(control));
			}

			var component = control.ReportItem;
			return _inheritanceService != null && component != null && _inheritanceService.GetInheritanceAttribute(component).InheritanceLevel != InheritanceLevel.NotInherited;
		}

		private void RenderControl(IControlItem controlItem, Graphics graphics)
		{
			// An exception from a view's Render is caught and its message is drawn inside that
			// control's bounds, scaled by the SafeGraphics resolutions, so the rest of the section
			// still paints.
			var view = GetControlView(controlItem);
			try
			{
				view.Render(new RenderContext(graphics));
			}
			catch (Exception ex)
			{
				graphics.DrawString(
					ex.Message,
					SystemFonts.DefaultFont,
					SystemBrushes.ControlText,
					new RectangleF(
						view.ControlItem.Bounds.X * SafeGraphics.HorizontalResolution,
						view.ControlItem.Bounds.Y * SafeGraphics.VerticalResolution,
						view.ControlItem.Bounds.Width * SafeGraphics.HorizontalResolution,
						view.ControlItem.Bounds.Height * SafeGraphics.VerticalResolution));
			}
		}

		/// <summary>
		/// Paints surface item to provided graphics.
		/// </summary>
		/// <param name="graphics">graphics object to paint on</param>
		public override void Render(Graphics graphics)
		{
			// Paint order: background, shading for extra columns, grid, cross-section box
			// backgrounds, inherited controls with their overlay, regular controls, adornments,
			// decoration layer. The control list is taken once and reused by every step.
			var controls = new List<IControlItem>(((IControlsContainerItem)this).Controls);

			var bounds = new Rectangle(Point.Empty, Bounds.Size);
			graphics.FillRectangle(BackBrush, bounds);

			var detail = Section as Detail;
			// For a multi-column detail, column width is (PrintWidth − spacing × (n − 1)) / n.
			// Example: 6 in, 0.5 in spacing, 3 columns gives 5/3 in. The shaded rectangle ends at
			// the print width and is the section width minus one column wide, so a section as wide
			// as the print width is grey beyond the first column.
			if (detail != null && detail.ColumnCount > 0)
			{
				float x = (float)(Report.PrintWidth - detail.ColumnSpacing * (detail.ColumnCount - 1)) / detail.ColumnCount;
				var size = ToDevice(new SizeF(x, 0));
				int space = size.Width;
				RectangleF rect = bounds;
				rect.Width -= space;
				size = ToDevice(new SizeF(Report.PrintWidth, 0));
				int offset = size.Width;
				rect.X = offset - rect.Width;
				graphics.FillRectangle(SystemBrushes.Control, rect);
			}
			// The grid appears only when the "DrawGrid" user setting is true, which is the
			// default. "GridMode" defaults to lines.
			if (GlobalUserSettings.GetBool("DrawGrid", true))
			{
				var gridMode = (GridMode)GlobalUserSettings.GetInt32("GridMode", (int)GridMode.Lines);
				Grid.Draw(graphics, gridMode);
			}

			// Only on an empty or transparent section are the background views of cross-section
			// boxes painted first. GetUnderlyingControlView returns a view only for those boxes.
			if (Section.BackColor.ToArgb() == Color.Empty.ToArgb() ||
				Section.BackColor.ToArgb() == Color.Transparent.ToArgb())
			{
				foreach (var item in controls)
				{
					var itemView = GetUnderlyingControlView(item);
					if (itemView != null)
					{
						itemView.Render(new RenderContext(graphics));
					}
				}
			}

			if (IsInherited(Section))
			{
				// We need to render inherited controls over BackColor of the section (rendered by this action), but
				// under regular controls.
				foreach (var controlItem in controls)
				{
					if (IsInherited(controlItem))
					{
						RenderControl(controlItem, graphics);
					}
				}

				graphics.FillRectangle(InheritanceBrush, bounds);
			}
			else
			{
				// A detail section of a master report gets the dimming overlay even when the
				// section itself is not inherited.
				if ((Section is Detail) && Report.MasterReport)
				{
					graphics.FillRectangle(InheritanceBrush, bounds);
				}

				foreach (var controlItem in controls)
				{
					if (IsInherited(controlItem) && controlItem is CrossSectionControlItem)
					{
						// We need to render inherited controls over InheritanceBrush, if fill color of InheritanceBrush
						// is not transparent.
						RenderControl(controlItem, graphics);
					}
				}
			}

			// Non-inherited controls are always painted after any overlay, so they stay undimmed.
			foreach (var controlItem in controls)
			{
				if (!IsInherited(controlItem))
				{
					RenderControl(controlItem, graphics);
				}
			}

			controls.ConvertAll(ctl => ctl.ReportItem);

			// Adornments are drawn only for selected items present in this section's control list.
			foreach (var item in DesignSurfaceView.SelectionService.SelectedItems)
			{
				var controlItem = item as IControlItem;
				if (controlItem == null || !controls.Contains(controlItem))
				{
					continue;
				}

				// A cross-section control wrapped for another surface is wrapped again for this
				// one, so its view uses this section's coordinates.
				if (controlItem.Section != this)
				{
					controlItem = GetControlItem(controlItem.ReportItem);
				}

				var controlView = GetControlView(controlItem);
				// The saved state is restored after each control, so the widened clip below does
				// not carry over to the next one.
				var state = graphics.Save();

				//in case the control extends its parent section we need to clip this
				if ((!(controlItem is CrossSectionControlItem) &&
					 controlView.AdornmentBoundsCollection.Any(r => r.Top < 0))
					||
					((controlItem is CrossSectionControlItem) &&
					 controlView.AdornmentBoundsCollection.Any(r => r.Top < 0)
					 && this.Equals((controlItem as CrossSectionControlItem).StartingSurface)))
				{
					// The clip is widened upward by the section title's height, so adornments
					// above the section top stay visible. For cross-section controls this applies
					// only on their starting surface.
					var title = DesignSurfaceView.GetSectionTitle(Section);
					if (title != null)
					{
						bounds = title.Bounds;
						int titleHeight = bounds.Height;
						RectangleF clipRegion =
							new RectangleF(graphics.ClipBounds.X, graphics.ClipBounds.Y - titleHeight,
										   graphics.ClipBounds.Width, graphics.ClipBounds.Height + titleHeight);
						graphics.SetClip(clipRegion);
					}
				}
				controlView.RenderAdornments(new RenderContext(graphics), DesignSurfaceView.SelectionService.IsPrimary(item));
				graphics.Restore(state);
			}
			if (_decorationLayer != null)
			{
				_decorationLayer.Render(graphics);
			}
		}

		#region IARControlSite

		/// <summary>
		/// The ToDevice overloads round the local conversion to whole pixels; the ToDeviceF
		/// variants keep fractions.
		/// </summary>
		public Size ToDevice(SizeF size)
		{
			return Size.Round(ReportToLocal(size));
		}

		public SizeF ToDeviceF(SizeF size)
		{
			return ReportToLocal(size);
		}

		public Rectangle ToDevice(RectangleF r)
		{
			return Rectangle.Round(ReportToLocal(r));
		}

		public RectangleF ToDeviceF(RectangleF r)
		{
			return ReportToLocal(r);
		}

		/// <summary>
		/// Modifiers are not tracked here: GetModifier always returns 0, SetModifier does nothing,
		/// and LoadDTAssembly always returns null.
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

		public int Width
		{
			get { return Bounds.Width; }
		}

		#endregion

		/// <summary>
		/// Gets <see cref="IControlItemView"/> where specified <see cref="Point"/>
		/// (given in local coordinate system) is located.
		/// </summary>
		/// <param name="localPoint">The <see cref="Point"/> in local coordinate system.</param>
		/// <returns>The corresponding <see cref="HitTestInfo"/> for specified point.</returns>
		public HitTestInfo GetHitTest(Point localPoint)
		{
			// Selected controls are tested first, border before adornments, so handles of a
			// selected control win over controls lying on top of it.
			var info = GetSelectedControlHitTest(localPoint);

			if (info.IsEmpty)
			{
				var controls = new List<IControlItem>(((IControlsContainerItem)this).Controls);
				// Reversed so the control painted last, which is topmost, is tested first.
				controls.Reverse();

				Converter<IControlItemView, HitTestPoints> hitTest
					= view => view.HitTest(localPoint);

				info = GetHitTest(hitTest, controls);
			}

			// A border hit is reported as HitMove, so dragging a border moves the control instead
			// of resizing it.
			if (info.HitPoint == HitTestPoints.HitBorder)
			{
				return new HitTestInfo(this, info.ControlItem, info.ControlItemView, HitTestPoints.HitMove);
			}

			return info;
		}

		private HitTestInfo GetSelectedControlHitTest(Point p)
		{
			List<IControlItem> controlItems = new List<IControlItem>(((IControlsContainerItem)this).Controls);
			IControlItem[] selectedControlItems = controlItems.FindAll(
				item => DesignSurfaceView.SelectionService.IsSelected(item)).ToArray();

			var info = GetHitTest(view => view.HitTest(p), selectedControlItems);

			if (info.HitPoint == HitTestPoints.HitBorder)
				return info;

			return GetHitTest(view => view.AdornmentHitTest(p), selectedControlItems);
		}

		private HitTestInfo GetHitTest(Converter<IControlItemView, HitTestPoints> converter, IEnumerable<IControlItem> controls)
		{
			// Null and inherited items are skipped, so inherited controls can never be hit. The
			// first result other than HitNull wins.
			foreach (var item in controls.Where(item => item != null && !IsInherited(item)))
			{
				var view = GetControlView(item);
				HitTestPoints hit = converter(view);
				if (hit != HitTestPoints.HitNull)
				{
					return new HitTestInfo(this, item, view, hit);
				}
			}

			return HitTestInfo.Empty;
		}

		/// <summary>
		/// Gets a <see cref="IList{IControlItem}"/> of <see cref="IControlItem"/>
		/// that entirely or partially located within specified rectangle 
		/// in local coordinate system.
		/// </summary>
		/// <param name="rect">Rectangle in local coordinate system.</param>
		/// <returns>found <see cref="IControlItem"/></returns>
		public IList<IControlItem> GetControlItemsCrossing(Rectangle rect)
		{
			// A rectangle touching the top row is extended one pixel upward, e.g. Y 0, height 10
			// becomes Y −1, height 11, so views reaching above the section top still intersect.
			if (rect.Top == 0)
			{
				rect.Y--;
				rect.Height++;
			}
			return
				((IControlsContainerItem)this).Controls.Where(control => !IsInherited(control))
					.Where(control => GetControlView(control).Bounds.IntersectsWith(rect))
					.ToList().AsReadOnly();
		}

		/// <summary>
		/// Invokes moving to tools allow to create controls.
		/// </summary>
		/// <param name="item">toolbox item</param>
		/// <param name="startPoint">start point(in design view coordinate system)</param>
		/// <param name="endPoint">end point(in design view coordinate system)</param>
		public void InvokeToolboxItem(ToolboxItem item, Point startPoint, Point endPoint)
		{
			// When the end point is above the section (Y < 0), the rectangle is rebuilt from end
			// to start so the height is not negative.
			Rectangle rect = new Rectangle(startPoint, (Size)endPoint - (Size)startPoint);
			if (endPoint.Y < 0)
			{
				rect = Rectangle.FromLTRB(endPoint.X, endPoint.Y, startPoint.X, startPoint.Y);
			}

			InvokeToolboxItem(item, rect);
		}

		/// <summary>
		/// Invokes moving to tools allow to create controls.
		/// </summary>
		/// <param name="item">toolbox item</param>
		/// <param name="bounds">control bounds(in design view coordinate system)</param>
		public void InvokeToolboxItem(ToolboxItem item, RectangleF bounds)
		{
			// Without a designer host, nothing is created.
			if (DesignerHost == null)
			{
				return;
			}

			var targetSurface = this;

			var t = BehaviorsImpl.GetToolboxItemType(item, DesignerHost);
			// A cross-section control is created on its starting surface. The bounds are converted
			// to designer coordinates to find that surface and the adapted end point.
			if (t != null && t.IsSubclassOf(typeof(CrossSectionControl)))
			{
				CrossSectionBoxView.ToDesigner(this, Rectangle.Round(bounds), out var startingSurface, out var adaptedBounds);

				PointF csbLocation, csbEnd;
				// When the drop is on a footer and the bounds are empty, the control gets its
				// default size at the drop point. Otherwise its top is the drop Y seen from the
				// starting surface, capped at the starting section's height and clamped to 0.
				if (targetSurface.Section is PageFooter || targetSurface.Section is ReportFooter || targetSurface.Section is GroupFooter)
				{
					if (bounds == RectangleF.Empty)
					{
						csbLocation = bounds.Location;
						csbEnd = bounds.Location + startingSurface.ReportToLocal(BehaviorsImpl.GetDefaultControlSize(item));
					}
					else
					{
						float startingSectionHeight = startingSurface.Bounds.Height;
						float newHeightOfStartingSection = targetSurface.Bounds.Y - startingSurface.Bounds.Y + bounds.Y;
						if (newHeightOfStartingSection != targetSurface.Bounds.Height && newHeightOfStartingSection < startingSectionHeight)
						{
							startingSectionHeight = newHeightOfStartingSection;
						}

						csbLocation = new PointF(bounds.X, startingSectionHeight < 0 ? 0 : startingSectionHeight);
						csbEnd = bounds.Location + bounds.Size;
					}
				}
				else
				{
					// When the drop is on a header, the end point is the adapted bounds' corner
					// mapped into the complementary footer surface.
					var complementarySection = startingSurface.GetComplementarySection();
					csbLocation = bounds.Location;
					csbEnd = DesignSurfaceView.DesignerToLocal(complementarySection, adaptedBounds.Location + adaptedBounds.Size);
				}

				bounds = RectangleF.FromLTRB(csbLocation.X, csbLocation.Y, csbEnd.X, csbEnd.Y);
				targetSurface = startingSurface;
			}

			// The control is created in one undoable transaction named after the item. Afterwards
			// the created components replace the current selection.
			BehaviorsImpl.DoTransaction(DesignerHost, "Creating " + item.DisplayName,
				(_) => InvokeToolboxItemImpl(DesignerHost, targetSurface, item, bounds),
				(_) =>
				{
					var selectionService = DesignerHost.GetService<ISelectionService>();
					if (selectionService != null)
					{
						selectionService.SetSelectedComponents(_selectActionArgs, SelectionTypes.Replace);
					}
				});
		}

		private void InvokeToolboxItemImpl(IDesignerHost host, SectionSurface surface, ToolboxItem item, RectangleF bounds)
		{
			if (host == null)
			{
				throw new ArgumentNullException(nameof(host));
			}
			if (surface == null)
			{
				throw new ArgumentNullException(nameof(surface));
			}
			if (item == null)
			{
				throw new ArgumentNullException(nameof(item));
			}

			var t = BehaviorsImpl.GetToolboxItemType(item, host);
			if (t == null)
			{
				throw new ArgumentException("Don't know how to create report item for this toolbox item type", nameof(item));
			}

			var packageService = host.GetService<IPackageService>() as ICodeDomPackageService;
			var designerService = host.GetService<IARDesignerService>();

			var section = surface.Section;
			IComponent[] components;
			// Windows Forms control types are wrapped in a CustomControl that records the type,
			// and a reference to it is added when a CodeDom package service is available.
			if (t.IsSubclassOf(typeof(Control)))
			{
				var component = (CustomControl)host.CreateComponent(typeof(CustomControl));
				component.Type = t;
				components = new IComponent[] { component };
				if (packageService != null)
				{
					packageService.AddReference(host, t);
				}
			}
			else
			{
				components = item.CreateComponents(host);
			}

			var newSectionContentSize = SizeF.Empty;
			var propertyDescriptor = TypeDescriptor.GetProperties(section)["Controls"];
			var componentChangeService = host.GetService<IComponentChangeService>();
			// Opens a change notification on the section's Controls property. The matching
			// OnComponentChanged after the loop closes it, even when nothing is added.
			if (componentChangeService != null && propertyDescriptor != null)
			{
				componentChangeService.OnComponentChanging(section, propertyDescriptor);
			}

			// Passed by ref so the designer service can cancel each addition. Its value carries
			// into the next component's call.
			var doChange = true;
			foreach (ARControl arControl in components.OfType<ARControl>())
			{
				IComponent component = arControl;
				if (designerService != null)
				{
					designerService.OnLayoutChanging(LayoutChangeType.ControlAdd, SelectionType.Control,
						component.Site.Name, arControl, null, null, section.Name, ref doChange);
				}

				if (doChange)
				{
					// OLE objects ask the user for a class. Only when the dialog is confirmed is
					// Class set to the ProgID, or to the ClassID when the ProgID is empty, and the
					// object created embedded or from the chosen file.
					var ole = component as OleObject;
					if (ole != null)
					{
						var dialog = new DataDynamics.QuaveRen.Interop.InsertOleObjectDialog();
						if (dialog.Show(CommonResources.Caption_InsertOleObjectDialog,
							surface.DesignSurfaceView.Handle))
						{
							BehaviorsImpl.SetProperty(component, "Class",
								(dialog.ProgID != string.Empty) ? dialog.ProgID : dialog.ClassID.ToString());
							if (string.IsNullOrEmpty(dialog.FileName))
							{
								ole.CreateEmbedded();
							}
							else
							{
								ole.CreateFrom(dialog.FileName);
							}
						}
					}
					else if (component is ReportInfo)
					{
						var reportInfo = component as ReportInfo;
						// A ReportInfo in a group header summarises that same group.
						if (section is GroupHeader)
						{
							reportInfo.SummaryGroup = section.Name;
							reportInfo.SummaryRunning = SummaryRunning.Group;
						}
						else if (section is GroupFooter)
						{
							// A group footer's header sits at the mirrored index count − i − 1.
							// Example: 5 sections, footer at 3 gives header at 1.
							var sectionReport = surface.Report;
							int i = sectionReport.Sections.IndexOf(section);
							int cnt = sectionReport.Sections.Count;
							string groupName = null;
							if (i != -1)
							{
								i = cnt - i - 1;
								if (i != -1 && sectionReport.Sections[i] is GroupHeader)
								{
									groupName = sectionReport.Sections[i].Name;
								}
							}

							reportInfo.SummaryGroup = groupName;
							reportInfo.SummaryRunning = SummaryRunning.Group;
						}
					}

					// A page break always starts at x 0, keeping only the drop's vertical
					// position.
					PointF controlLocation = component is PageBreak ? new PointF(0, bounds.Top) : bounds.Location;
					BehaviorsImpl.SetProperty(component, "Location", surface.LocalToReportNoRound(controlLocation));

					// Empty bounds take the toolbox item's default size, converted to local units.
					if (bounds.Size.IsEmpty)
					{
						bounds.Size = surface.ReportToLocal(BehaviorsImpl.GetDefaultControlSize(item));
					}

					// A custom control's own client size overrides the dropped size.
					if (component is CustomControl)
					{
						Control control = ((CustomControl)component).Control;
						control.CreateControl();
						bounds.Size = control.ClientRectangle.Size;
					}

					// A line's end point is the bottom-right corner of the bounds.
					if (component is Line)
					{
						var p = surface.LocalToReportNoRound(bounds.Location + bounds.Size);
						BehaviorsImpl.SetProperty(component, "X2", p.X);
						BehaviorsImpl.SetProperty(component, "Y2", p.Y);
					}
					else if (component is CrossSectionControl)
					{
						var size = bounds.Size;
						// Width is forced to 0 for a cross-section line, so its start and end
						// share one x.
						size.Width = component is CrossSectionLine ? 0 : size.Width;
						var end = surface.LocalToReportNoRound(bounds.Location + size);
						BehaviorsImpl.SetProperty(component, "Start", surface.LocalToReportNoRound(controlLocation));
						BehaviorsImpl.SetProperty(component, "End", end);
					}
					else if ((bounds.Width != 0) || (bounds.Height != 0))
					{
						BehaviorsImpl.SetProperty(component, "Size", surface.LocalToReportNoRound(bounds.Size));
					}

					// New text-based controls show their site name as their initial text.
					if (component is Label || component is TextBox || component is Barcode)
					{
						BehaviorsImpl.SetProperty(component, "Text", component.Site.Name);
					}
					else if (component is RichTextBox)
					{
						BehaviorsImpl.SetProperty(component, "RTF", string.Format(CultureInfo.InvariantCulture,
							CommonResources.RTBInitialRTF, component.Site.Name));
					}

					section.Controls.Add(arControl);

					// Grows a running maximum of the added controls' right and bottom edges. The
					// report width and section height are enlarged, never shrunk, to fit it.
					if (!(arControl is PageBreak))
					{
						var modifiedRect = surface.GetControlItem(arControl).EffectiveBoundsWithinSection;
						newSectionContentSize.Width = Math.Max(newSectionContentSize.Width, modifiedRect.Right);
						newSectionContentSize.Height = Math.Max(newSectionContentSize.Height, modifiedRect.Bottom);
					}

					IActiveReportItem report = surface.DesignSurfaceView;
					if (report != null && report.PrintWidth < newSectionContentSize.Width)
					{
						report.UpdateWidth(newSectionContentSize.Width);
					}

					ISectionItem sectionItem = surface;
					if (sectionItem.Height < newSectionContentSize.Height)
					{
						sectionItem.UpdateHeight(newSectionContentSize.Height);
					}

					if (designerService != null)
					{
						designerService.OnLayoutChanged(LayoutChangeType.ControlAdd);
					}
				}
			}
#pragma warning disable 618
			if (componentChangeService != null && propertyDescriptor != null)
			{
				componentChangeService.OnComponentChanged(section, propertyDescriptor, null, null);
			}
#pragma warning restore 618

			var toolboxService = host.GetService<IToolboxService>();
			if (toolboxService != null)
			{
				// Tells the toolbox that the selected item was consumed.
				toolboxService.SelectedToolboxItemUsed();
			}
			_selectActionArgs = components;
		}

		internal float Zoom
		{
			get { return DesignSurfaceView.Zoom; }
		}

		#region ISectionItem

		float ISectionItem.Height
		{
			get { return Section.Height; }
		}

		Color ISectionItem.BackColor
		{
			get { return Section.BackColor; }
		}

		void ISectionItem.UpdateHeight(float newHeight)
		{
			try
			{
				// Negative heights are clamped to 0. A failure is shown through IUIService when
				// one is available, instead of being rethrown.
				BehaviorsImpl.SetProperty(Section, "Height", Math.Max(newHeight, 0));
			}
			catch (Exception e)
			{
				var service = DesignerHost.GetService<IUIService>();
				service?.ShowError(e);
			}
		}

		IActiveReportItem ISectionItem.Report
		{
			get { return DesignSurfaceView; }
		}

		IEnumerable<IControlItem> IControlsContainerItem.Controls
		{
			get
			{
				// Lists the section's own non-cross-section controls first, then cross-section
				// controls from sections 0 to min(index, count − index − 1). Example: 7 sections,
				// index 3 gives sections 0–3; index 5 gives sections 0–1.
				foreach (ARControl control in Section.Controls)
				{
					if (!(control is CrossSectionControl))
					{
						yield return GetControlItem(control);
					}
				}

				// Without a report, only the section's own controls are listed.
				if (DesignSurfaceView.Report == null)
				{
					yield break;
				}

				int sectionIndex = DesignSurfaceView.Report.Sections.IndexOf(Section);
				int headerSectionIndex = Math.Min(sectionIndex, DesignSurfaceView.Report.Sections.Count - sectionIndex - 1);
				for (int i = 0; i <= headerSectionIndex; i++)
				{
					foreach (ARControl arControl in DesignSurfaceView.Report.Sections[i].Controls)
					{
						if (arControl is CrossSectionControl crossSectionControl)
						{
							yield return GetControlItem(crossSectionControl);
						}
					}
				}
			}
		}

		Section IReportItem<Section>.ReportItem
		{
			get { return Section; }
		}

		IComponent IReportItem.ReportItem
		{
			get { return Section; }
		}

		#endregion ISectionItem

		/// <summary>
		/// Gets complementary section.
		/// </summary>
		internal SectionSurface GetComplementarySection()
		{
			// Returns the surface at the mirrored index count − i − 1, e.g. 5 sections, index 0
			// gives 4. Throws when the section is not in the report.
			var sections = Report.Sections;
			int i = sections.IndexOf(Section);
			if (i < 0)
			{
				throw new ArgumentException("Report does not contain this section");
			}

			var count = sections.Count;
			var m = count - i - 1;
			return DesignSurfaceView.GetSectionSurface(sections[m]);
		}

		/// <summary>
		/// Return new instance of <see cref="IControlItem"/> for fiven <see cref="ARControl"/>.
		/// </summary>
		/// <param name="arControl">Specified arconrol</param>
		/// <returns>new instance of <see cref="IControlItem"/></returns>
		internal IControlItem GetControlItem(ARControl arControl)
		{
			// The control type picks the item wrapper, and any other control gets the generic
			// ArControlItem.
			if (arControl == null)
			{
				throw new ArgumentNullException(nameof(arControl));
			}

			if (arControl is Line)
			{
				return new LineControlItem(this, arControl as Line);
			}
			if (arControl is CrossSectionBox)
			{
				return new CrossSectionBoxControlItem(DesignSurfaceView, this, arControl as CrossSectionBox);
			}
			if (arControl is CrossSectionLine)
			{
				return new CrossSectionLineControlItem(DesignSurfaceView, this, arControl as CrossSectionLine);
			}
			if (arControl is PageBreak)
			{
				return new PageBreakControlItem(this, arControl);
			}

			//measure calculation create new instance of textformatter class for these 3 controls
			if (arControl is TextBox)
			{
				return new TextControlItem(this, arControl);
			}
			if (arControl is Label)
			{
				return new TextControlItem(this, arControl);
			}
			if (arControl is CheckBox)
			{
				return new TextControlItem(this, arControl);
			}
			return new ArControlItem(this, arControl);
		}

		/// <summary>
		/// Return new instance of <see cref="IControlItemView"/> for fiven <see cref="IControlItem"/>.
		/// </summary>
		/// <param name="controlItem">Specified control item</param>
		/// <returns>new instance of <see cref="IControlItemView"/></returns>
		internal IControlItemView GetControlView(IControlItem controlItem)
		{
			// Views are chosen by item type, and any other item gets ArControlView.
			if (controlItem == null)
			{
				throw new ArgumentNullException(nameof(controlItem));
			}

			if (controlItem is LineControlItem)
			{
				return new LineView(this, controlItem);
			}
			if (controlItem is PageBreakControlItem)
			{
				return new PageBreakView(this, controlItem);
			}
			if (controlItem is CrossSectionBoxControlItem)
			{
				return new CrossSectionBoxView(this, controlItem);
			}
			if (controlItem is CrossSectionLineControlItem)
			{
				return new CrossSectionLineView(this, controlItem);
			}

			return new ArControlView(this, controlItem);
		}

		/// <summary>
		/// Only cross-section boxes have a separate background view; every other item, or null,
		/// returns null.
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

		public void Dispose()
		{
			// Brushes are nulled after disposal, so the lazy properties would create new ones if
			// used again.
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
	}
}
