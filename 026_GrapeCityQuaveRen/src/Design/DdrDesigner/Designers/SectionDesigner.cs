/*
 * Shows one report section as a control that hosts a LayoutPanel, and places the section's report
 * item designers on that panel through a ReportItemDesignerCollection. Initialize connects the
 * panel, the item collection, the root ReportDefinitionDesigner and an adorner holding the panel
 * glyphs. The glyph paints the section's background, grid and borders, and picks resize cursors on
 * the bottom and right edges. SectionBehavior turns edge drags and auto-scroll deltas into panel
 * sizes, clamps them to the bounds of contained items and sibling sections, and asks the root
 * designer to shift every section. Sizes sync both ways: SynchronizeWithDesigner writes the panel
 * size into the ComponentSize shadow property, and SynchronizeWithComponent reads it back; width
 * always comes from the parent Report.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	/// <summary>
	/// Subclasses supply InternalName, which is passed as the property name when a section height
	/// change is sent for validation.
	/// </summary>
	public abstract class SectionDesigner : ReportComponentDesigner, IReportItemContainerDesigner, IReportItemCompositeDesigner, IWizardProvider
	{
		/// <summary>
		/// When set, IsTransparentItem evaluates the background color again and then clears the
		/// flag; otherwise it returns the cached result.
		/// </summary>
		private bool _styleChanged;
		private bool _isTransparent;
		/// <summary>
		/// Makes FixLayout call EnsureBounds on the item collection only once for the designer's
		/// lifetime; later calls only resize the panel.
		/// </summary>
		private bool fixedExtents;
		private readonly LayoutPanel _layoutPanel;
		/// <summary>
		/// One-pixel border: added below the panel to get the control height, and used to size the
		/// edge hit strips and widen the glyph clip bounds.
		/// </summary>
		protected const int XBorderWidth = 1;

		protected const int ThresholdHitTest = 2;

		protected readonly SectionBehavior _behavior;
		private ReportDefinitionDesigner _rootDesigner;
		private ReportItemDesignerCollection designerContainer;

		protected abstract string InternalName { get; }

		/// <summary>
		/// Initializes a new instance of the <see cref="SectionDesigner" /> class.
		/// </summary>
		protected SectionDesigner()
		{
			// The glyphs built in Initialize pass this behavior to their base constructor through
			// the section, so it must exist before InitializeGlyphs runs.
			_behavior = new SectionBehavior(this);
			// The panel keeps a back reference to this designer and creates its adorner from the
			// designer's BehaviorService.
			_layoutPanel = new LayoutPanel(this) { BackColor = Color.Transparent };
		}

		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			// The display text is the site name, so the component must already be sited when
			// Initialize runs.
			Text = Component.Site.Name;

			// Glyphs come from the virtual CreateLayoutPanelGlyphs, so subclasses can add their
			// own; the first glyph becomes ControlGlyph.
			_layoutPanel.InitializeGlyphs();
			// The item collection lays out item designers on the panel and works with the
			// component as an IRdlContainer.
			designerContainer = new ReportItemDesignerCollection(_layoutPanel, Component as GrapeCity.QuaveRen.PageReportModel.IRdlContainer);

			// The panel starts empty at the origin; FixLayout later gives it the section's display
			// size.
			_layoutPanel.Left = 0;
			_layoutPanel.Top = 0;
			_layoutPanel.Width = 0;
			_layoutPanel.Height = 0;
			Controls.Add(_layoutPanel);

			// Without a root ReportDefinitionDesigner, initialization stops here: no
			// auto-scrolling, no adorner and no visuals update. Members that use _rootDesigner
			// later expect it to be set.
			_rootDesigner = null;
			IDesignerHost host = GetDesignerHost();
			if (host != null)
				_rootDesigner = host.GetDesigner(host.RootComponent) as ReportDefinitionDesigner;
			if (_rootDesigner == null)
				return;


			// Auto-scrolling needs the root designer, so the behavior is enabled only at this
			// point.
			_behavior.Initilaize(_rootDesigner);
			// Registering the adorner makes the panel glyphs hit-testable and painted; Dispose
			// removes it again.
			BehaviorService.Adorners.Add(_layoutPanel.PanelAdorner);

			designerContainer.UpdateVisuals();
			// Forces the first IsTransparentItem call to evaluate the background color.
			_styleChanged = true;
		}

		/// <summary>
		/// While false, OnAutoScroll ignores deltas and the mouse and drag handlers skip the
		/// auto-scroller and go straight to the base behavior.
		/// </summary>
		internal bool IsAutoScrollingEnabled
		{
			get { return _behavior.IsEnabled; }
			set { _behavior.IsEnabled = value; }
		}

		/// <summary>
		/// Width is stored on the parent Report, which ComponentWidth reads, so all sections of
		/// that report share it.
		/// </summary>
		internal virtual void SetComponentWidth(Length value)
		{
			Report.Width = value;
		}

		/// <summary>
		/// A fixed 16pt margin in unscaled display pixels; ResizeSection adds it to both deltas it
		/// passes to UpdateAllSections.
		/// </summary>
		internal static int EmptySpaceLength
		{
			get { return GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ConversionService.ToDisplayWidthUnscaled(new Length("16pt")); }
		}

		internal void UpdateVisuals()
		{
			// Does nothing before Initialize has created the item collection.
			if (designerContainer == null) { return; }

			// Layout is suspended so that sizing both the panel and the control leads to a single
			// layout pass on ResumeLayout(true).
			SuspendLayout();
			try
			{
				FixLayout();
				Width = GetPreferedWidth();
			}
			finally
			{
				ResumeLayout(true);
			}
		}

		internal void FixLayout()
		{
			if (!fixedExtents)
			{
				designerContainer.EnsureBounds();
				fixedExtents = true;
			}
			// The panel is pinned at the origin and sized from ComponentWidth and ComponentHeight
			// converted to display pixels.
			_layoutPanel.Left = 0;
			_layoutPanel.Top = 0;
			_layoutPanel.Width = ConversionService.ToDisplayWidth(ComponentWidth);
			_layoutPanel.Height = ConversionService.ToDisplayWidth(ComponentHeight);
		}

		protected LayoutPanel Panel
		{
			get
			{
				return _layoutPanel;
			}
		}

		protected virtual int PanelWidth
		{
			get
			{
				return _layoutPanel.Width;
			}
			set
			{
				_layoutPanel.Width = value;
			}
		}

		/// <summary>
		/// A section counts as first when it is its parent's first child control; Paint then draws
		/// its top border line.
		/// </summary>
		internal bool IsFirst
		{
			get
			{
				return Parent != null && Parent.Controls.IndexOf(this) == 0;
			}
		}

		/// <summary>
		/// Set from outside. The last section draws a bottom border, shows SizeNS instead of HSplit
		/// on its bottom edge, and gets no dashed boundary line.
		/// </summary>
		internal bool IsLast { get; set; }

		protected Control Parent
		{
			get
			{
				return base.Parent;
			}
		}

		/// <summary>
		/// Null when the component is not an IReportComponent or its parent is not a Report;
		/// ComponentWidth then returns a zero Length.
		/// </summary>
		protected Report Report
		{
			get
			{
				IReportComponent component = Component as IReportComponent;
				Report report = null;
				if (component != null)
					report = component.Parent as Report;
				return report;
			}
		}

		/// <summary>
		/// Control height is the panel height plus one border pixel, which matches what
		/// ResizeSection sets; a component height shown as 100 px gives 101.
		/// </summary>
		internal int GetPreferedHeight()
		{
			return ConversionService.ToDisplayHeight(ComponentHeight) + XBorderWidth;
		}

		internal virtual int GetPreferedWidth()
		{
			return ConversionService.ToDisplayWidth(ComponentWidth);
		}


		/// <summary>
		/// Compares only the control Width values; any panel width difference is not checked.
		/// </summary>
		internal bool IsSameWidth(SectionDesigner sectionDesigner)
		{
			if (sectionDesigner == this)
				return true;
			if (sectionDesigner == null || sectionDesigner._layoutPanel == null || _layoutPanel == null)
				return false;

			return (Width == sectionDesigner.Width);
		}

		/// <summary>
		/// Copies both the panel width, through the virtual PanelWidth, and the control width from
		/// the other section.
		/// </summary>
		internal void MakeSameWidth(SectionDesigner sectionDesigner)
		{
			if (sectionDesigner == this)
				return;
			if (sectionDesigner == null || sectionDesigner._layoutPanel == null || _layoutPanel == null)
			{
				Trace.TraceError("Invalid section or layout panel");
				return;
			}
			PanelWidth = sectionDesigner.PanelWidth;
			Width = sectionDesigner.Width;
		}

		/// <summary>
		/// The vertical offset in twips is the sum of the ComponentHeight of the SectionDesigner
		/// siblings that come before this one in the parent's control order. For example, sections
		/// of 1440 and 720 twips above give 2160. The horizontal offset is 0.
		/// </summary>
		internal override SizeF GetReportOffset()
		{
			if (Parent == null)
				return new SizeF();
			float offset = Parent.Controls.OfType<SectionDesigner>()
				.TakeWhile(designer => designer != this)
				.Aggregate(0f, (acc, designer) => acc + designer.ComponentHeight.ToTwips());
			return new SizeF(0f, offset);
		}

		/// <summary>
		/// Returns the main smart panel of the ReportDesigner for the parent Report, or null when
		/// there is no host or no such designer.
		/// </summary>
		public IWizardNavigator CreateWizard()
		{
			IDesignerHost host = GetDesignerHost();
			if (host != null)
			{
				var reportDesigner = host.GetDesigner((IComponent)Report) as ReportDesigner;
				if (reportDesigner != null)
					return ReportSmartPanelBuilder.BuildMainSmartPanel(reportDesigner);
			}
			return null;
		}

		protected virtual GlyphCollection CreateLayoutPanelGlyphs(LayoutPanel panel)
		{
			// By default, one glyph that covers the whole panel.
			return new GlyphCollection { new LayoutPanel.LayoutPanelGlyph(panel) };
		}

		protected virtual Rectangle GetMinimumDesignersBounds()
		{
			return Designers.GetMinimumDesignersBounds();
		}

		/// <summary>
		/// The root designer gets this section and the pixel delta, and moves or resizes the other
		/// sections to match.
		/// </summary>
		private void UpdateAllSections(int deltaX, int deltaY)
		{
			_rootDesigner.UpdateAllSections(this, deltaX, deltaY);
		}

		/// <summary>
		/// Returns the larger of the requested width and the right edge of the item bounds in each
		/// other section, so one section cannot shrink the shared width below a sibling's content.
		/// For example, a request of 300 with sibling items ending at 250 and 420 gives 420. With a
		/// single section the request is returned unchanged; with none, 0.
		/// </summary>
		private int GetMinimalReportWidth(int sectionWidth)
		{
			ICollection sections = _rootDesigner.GetAllSections();
			if (sections == null || sections.Count == 0)
				return 0;

			if (sections.Count == 1)
				return sectionWidth;

			int reportWidth = sectionWidth;
			foreach (SectionDesigner sectionDesigner in sections)
			{
				if (sectionDesigner == this)
					continue;

				Rectangle bounds = sectionDesigner.GetMinimumDesignersBounds();
				if (bounds.Right > reportWidth)
					reportWidth = bounds.Right;
			}

			return reportWidth;
		}

		/// <summary>
		/// Ensures that existing section in the report meet the new width of the window.
		/// </summary>
		/// <param name="width">Window's width.</param>
		/// <returns>The minimal value for the report width.</returns>
		protected Length ValidateReportWidth(Length width)
		{
			// A null collection leaves the width as given. Otherwise the result is the larger of
			// the widest minimum size among the other sections and the requested width; this
			// section itself is skipped.
			ICollection sections = _rootDesigner.GetAllSections();
			if (sections == null)
				return width;

			var reportWidth = Length.Zero;
			foreach (SectionDesigner sectionDesigner in sections)
			{
				if (sectionDesigner == this)
					continue;

				DesignSize minimumSize = Utils.ValidateMinBounds(sectionDesigner, new DesignSize());
				//if section inherited from BodyDesigner it may be wider then all its content
				var body = sectionDesigner as BodyDesigner;
				if (body != null)
					minimumSize = body.GetCompleteSize(minimumSize);
				if (reportWidth < minimumSize.Width)
					reportWidth = minimumSize.Width;
			}
			return (reportWidth > width) ? reportWidth : width;
		}

		/// <summary>
		/// True when any component at any depth inside this section's container is selected;
		/// selecting the section itself does not count. Returns false early when there is no
		/// primary selection.
		/// </summary>
		internal bool ContainsSelection()
		{
			if (Component == null) { return false; }
			if (SelectionService.PrimarySelection == null) { return false; }
			var componentContainer = Component as IReportComponentContainer;
			return ((componentContainer != null) && ContainsSelection(componentContainer));
		}

		/// <summary>
		/// Checks each child, then recurses into children that are containers themselves, stopping
		/// at the first selected component.
		/// </summary>
		private bool ContainsSelection(IReportComponentContainer componentContainer)
		{
			foreach (object component in componentContainer.Components)
			{
				if (SelectionService.GetComponentSelected(component))
					return true;
				var container = component as IReportComponentContainer;
				if (container != null && ContainsSelection(container))
					return true;
			}
			return false;
		}


		/// <summary>
		/// Set once disposal has run, so later Dispose calls return at once.
		/// </summary>
		bool isDisposed;


		/// <summary>
		/// Adorner removal, collection disposal and the event unsubscribe happen only when
		/// disposing is true. base.Dispose is called with true in finally, even when a step throws.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (isDisposed) { return; }
			try
			{
				if (disposing)
				{
					if (BehaviorService != null && _layoutPanel != null)
					{
						BehaviorService.Adorners.Remove(_layoutPanel.PanelAdorner);
					}
					if (designerContainer != null)
					{
						designerContainer.Dispose();
						designerContainer = null;
					}
					if (NotificationService != null)
					{
						NotificationService.SelectionChanged -= SynchronizeSelectionHandler;
					}
				}
				isDisposed = true;
			}
			finally
			{
				base.Dispose(true);
			}
		}

		/// <summary>
		/// A section is its own coordinate space, so its left and top are zero.
		/// </summary>
		public override Length ComponentLeft
		{
			get { return new Length(); }
		}

		public override Length ComponentTop
		{
			get { return new Length(); }
		}

		/// <summary>
		/// The section width is the parent Report width, or a zero Length when there is no Report.
		/// </summary>
		public override Length ComponentWidth
		{
			get
			{
				return (Report == null) ? new Length() : Report.Width;
			}
		}
	   
		public override void SynchronizeWithDesigner()
		{
			// Converts the panel's pixel size to design units snapped to grid spacing, in the
			// width's original unit.
			DesignSize size = ConversionService.DisplaySizeToDesignSizeWithGridSpacing(_layoutPanel.Size, ComponentWidth.OriginalUnit);
			// Both MaximalSize dimensions are double.MaxValue inches, so this clamp sets no
			// practical bound.
			size = Utils.RestrictAtMaxSize(size, MaximalSize);
			Size renewedDisplaySize = ConversionService.ToDisplaySize(size.Width, size.Height);
			SetShadowProperty("ComponentSize", size);
			// The panel is resized to the converted-back size so that it matches the snapped value
			// stored in the shadow property.
			_layoutPanel.Size = renewedDisplaySize;
		}

		/// <summary>
		/// The control size before and after is compared, and the difference goes to
		/// UpdateAllSections so other sections shift by the same amount; a height going from 101 to
		/// 151 passes deltaY 50.
		/// </summary>
		public override void SynchronizeWithComponent()
		{
			_layoutPanel.Size = ConversionService.ToDisplaySize(ComponentWidth, ComponentHeight);
			Size oldSize = Size;
			Size = new Size(GetPreferedWidth(), GetPreferedHeight());
			UpdateAllSections(Size.Width - oldSize.Width, Size.Height - oldSize.Height);
		}

		/// <summary>
		/// Returns the panel's first glyph, or null when the panel has no glyphs; the base glyph is
		/// used only when there is no panel.
		/// </summary>
		public override Glyph ControlGlyph
		{
			get { return (_layoutPanel == null) ? base.ControlGlyph : _layoutPanel.DefaultGlyph; }
		}

		/// <summary>
		/// Without the service, a change is always allowed; otherwise the service can veto it
		/// through validationResult.
		/// </summary>
		internal override bool RaiseLayoutChanging(LayoutChangeType changeType, string name, object newValue, object oldValue)
		{
			bool validationResult = true;
			if (EudService != null)
				EudService.OnLayoutChanging(changeType, SelectionType.Section, name, newValue, oldValue, string.Empty, string.Empty, ref validationResult);
			return validationResult;
		}

		/// <summary>
		/// Style designer changes only mark the background cache dirty. ComponentSize changes on a
		/// Body or PageHeaderFooter are handled below; other changes go straight to the base
		/// handler.
		/// </summary>
		protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			if (e.Member != null)
			{
				if (IsComponentStyleDesigner(e.Component))
				{
					SetBackgroundCacheDirty();
				}
				else if (e.Component is PageReportModel.Body || e.Component is PageReportModel.PageHeaderFooter)
				{
					if (string.Compare(e.Member.Name, "ComponentSize", false, CultureInfo.InvariantCulture) == 0)
					{
						// For this section's own component, a width change is reported as
						// ReportSize with no name, and a height change as SectionSize named by
						// InternalName. When both change, only the width is reported.
						if (e.Component == Component)
						{
							DesignSize oldSize = (DesignSize)e.OldValue;
							DesignSize newSize = (DesignSize)e.NewValue;
							bool widthChanged = oldSize.Width != newSize.Width;
							var propertyChangeType = (LayoutChangeType)
													 (widthChanged ? LayoutChangeType.ReportSize : LayoutChangeType.SectionSize);
							string propertyName = widthChanged ? null : InternalName;
							Length oValue = widthChanged ? oldSize.Width : oldSize.Height;
							Length nValue = widthChanged ? newSize.Width : newSize.Height;
							// On a veto, the old value is written back through the property
							// descriptor and the designer is resynced, and the base handler is
							// skipped by returning.
							if (!RaiseLayoutChanging(propertyChangeType, propertyName, nValue, oValue))
							{
								var oldProperty = e.Member as PropertyDescriptor;
								if (oldProperty != null)
								{
									oldProperty.SetValue(Component, e.OldValue);
									SynchronizeWithComponent();
								}
								return;
							}
							RaiseLayoutChanged(propertyChangeType);
						}
						// ComponentSize changes on other Body or PageHeaderFooter components also
						// reach this point and only mark the background cache dirty.
						SetBackgroundCacheDirty();
					}
				}
			}
			base.OnComponentChanged(sender, e);
		}

		protected override void OnScaleChanged(object sender, EventArgs e)
		{
			// Contained item visuals are refreshed for the new scale before the base handling.
			designerContainer.UpdateContainedItemVisuals();
			base.OnScaleChanged(sender, e);
		}

		protected internal override DesignSize MaximalSize
		{
			get
			{
				return new DesignSize(
					new Length(double.MaxValue, Length.Unit.Inches),
					new Length(double.MaxValue, Length.Unit.Inches));
			}
		}

		ReportItemDesignerCollection IReportItemContainerDesigner.Designers
		{
			get { return Designers; }
		}

		internal ReportItemDesignerCollection Designers
		{
			get { return designerContainer; }
		}

		bool IReportItemCompositeDesigner.Add(ReportItem reportItem, DesignPoint location)
		{
			return Designers.Add(reportItem, location);
		}

		public virtual ReportItem Add(Type reportItemType)
		{
			return Designers.Add(reportItemType);
		}

		public virtual ReportItem Add(Type reportItemType, DesignPoint location, DesignSize size)
		{
			return Designers.Add(reportItemType, location, size);
		}

		public bool Delete(ReportItem item)
		{
			return Designers.Remove(item);
		}

		public bool Contains(ReportItemDesigner itemDesigner)
		{
			return Designers.Contains(itemDesigner);
		}

		/// <summary>
		/// When the root's PageReport passes Utils.IsFplReport, nothing is accepted; otherwise the
		/// item collection decides.
		/// </summary>
		public CompositionCapabilities CanAccept(object data)
		{
			return Utils.IsFplReport(_rootDesigner.PageReport) ? new CompositionCapabilities(false) : Designers.CanAccept(data);
		}

		/// <summary>
		/// The point is ignored; acceptance does not depend on where the drop happens.
		/// </summary>
		public CompositionCapabilities CanAccept(Point point, object data)
		{
			return CanAccept(data);
		}

		public void ValidateBounds()
		{
			this.Designers.ValidateBounds();
		}

		public void SetBounds(DesignPoint location, DesignSize size)
		{
			this.Designers.EnsureBounds(location, size);
		}

		/// <summary>
		/// p is in screen coordinates; the component is returned only when the point falls inside
		/// the panel.
		/// </summary>
		internal object SectionAt(Point p)
		{
			Point location = PointToClient(p);
			return _layoutPanel.Bounds.Contains(location) ? Component : null;
		}

		/// <summary>
		/// Converts a screen point to panel-relative, unscaled coordinates. For example, client
		/// point (130, 60) with the panel at (10, 0) and scaling factor 2 gives (60, 30).
		/// </summary>
		internal Point PointToSection(Point p)
		{
			Point location = PointToClient(p);
			Point pt = new Point(location.X - _layoutPanel.Bounds.X, location.Y - _layoutPanel.Bounds.Y);
			return new Point((int)Math.Round(pt.X / ConversionService.ScalingFactor), (int)Math.Round(pt.Y / ConversionService.ScalingFactor));
		}

		public virtual void NotifyChildBoundsUpdate(ReportItem childItem, DesignPoint location, DesignSize size)
		{
			this.Designers.NotifyChildBoundsUpdate(childItem, location, size);
		}

		public bool TransferItems(ReportItemCollection reportItems, Point offset, bool move)
		{
			return this.Designers.TransferItems(reportItems, offset, move);
		}

		public Point GetDesignerPosition(ReportItem item, out Point containerOffset)
		{
			return this.Designers.GetDesignerPosition(item, out containerOffset);
		}

		public Point GetComponentPosition(ReportItem item, out Point containerOffset)
		{
			return this.Designers.GetComponentPosition(item, out containerOffset);
		}

		public void RePositionInContainer(ReportItem item, bool updateLocation, bool updateSize)
		{
			this.Designers.RePositionInContainer(item, updateLocation, updateSize);
		}

		public void ReplaceItem(ReportItem oldInstance, ReportItem newInstance)
		{
			this.Designers.ReplaceItem(oldInstance, newInstance);
		}

		/// <summary>
		/// Total width of n columns and n−1 gaps, in twips, returned in the column width's unit.
		/// For example, 3 columns of 1440 twips with 360 spacing give 4320 + 720 = 5040.
		/// </summary>
		internal static Length CalculateCompleteSectionWidth(Length columnWidth, Length columnSpacing,
															 int columnCount)
		{
			return Length.FromTwips(columnWidth.ToTwips() * columnCount + columnSpacing.ToTwips() * (columnCount - 1),
				columnWidth.OriginalUnit);
		}

		/// <summary>
		/// The inverse calculation: removes n−1 gaps and splits the rest evenly, rounded to
		/// horizontal display units. For example, 5040 twips with 360 spacing and 3 columns gives
		/// (5040 − 720) / 3 = 1440.
		/// </summary>
		internal Length CalculateColumnWidth(Length completeWidth, Length columnSpacing, int columnCount)
		{
			return Length.FromTwips(
				ConversionService.RoundToHorizontalDisplayUnits((completeWidth.ToTwips() - columnSpacing.ToTwips() * (columnCount - 1)) / columnCount),
				completeWidth.OriginalUnit);
		}

		protected bool IsStyleChanged
		{
			get { return _styleChanged; }
			set { _styleChanged = value; }
		}

		/// <summary>
		/// Counts as transparent when the evaluated background color is empty, a literal pair of
		/// double quotes, or equal to Color.Transparent's string form, ignoring case.
		/// </summary>
		protected bool IsTransparentItem()
		{
			if (_styleChanged)
			{
				_styleChanged = false;
				string value = Convert.ToString(Evaluator.Evaluate(StyleDesigner.ComputedStyle.BackgroundColor));
				if (string.IsNullOrEmpty(value) ||
					string.Compare(value, "\"\"", true, CultureInfo.InvariantCulture) == 0 ||
					string.Compare(value, Color.Transparent.ToString(), true, CultureInfo.InvariantCulture) == 0)
					_isTransparent = true;
				else
					_isTransparent = false;
			}
			return _isTransparent;
		}

		/// <summary>
		/// The surface that item designers are placed on. Its styles make it user-painted and
		/// opaque, so the background is not erased; the section's look is drawn by LayoutPanelGlyph
		/// in the adorner window.
		/// </summary>
		protected internal sealed class LayoutPanel : Panel
		{
			private readonly SectionDesigner section;

			public Adorner PanelAdorner { get; private set; }

			public LayoutPanel(SectionDesigner section)
			{
				// A null section leaves PanelAdorner and the back reference unset.
				if (section == null) { return; }
				PanelAdorner = new Adorner(section.BehaviorService);
				this.section = section;
				SetStyle(ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint, true);
				UpdateStyles();
			}

			/// <summary>
			/// Clears before adding, so repeated calls rebuild the glyphs instead of duplicating
			/// them.
			/// </summary>
			public void InitializeGlyphs()
			{
				PanelAdorner.Glyphs.Clear();
				PanelAdorner.Glyphs.AddRange(section.CreateLayoutPanelGlyphs(this));
			}

			public Glyph DefaultGlyph
			{
				get { return (PanelAdorner.Glyphs.Count == 0) ? null : PanelAdorner.Glyphs[0]; }
			}

			/// <summary>
			/// Glyph covering the whole panel in adorner-window coordinates; it handles hit
			/// testing, painting and snap targets for the section.
			/// </summary>
			public sealed class LayoutPanelGlyph : Glyph
			{
				private readonly LayoutPanel panel;

				public LayoutPanelGlyph(LayoutPanel panel)
					: base(panel.section._behavior)
				{
					this.panel = panel;
				}

				public override Control ComponentDesigner
				{
					get { return panel.section; }
				}

				public override Rectangle Bounds
				{
					get
					{
						// Empty while the section has no parent control.
						return (panel.section.Parent == null) ? new Rectangle() : panel.section.BehaviorService.ControlRectInAdornerWindow(panel);
					}
				}

				/// <summary>
				/// Widened by one pixel on each side and one below to include the borders Paint
				/// draws outside Bounds. For example, (100, 50, 400, 200) becomes (99, 50, 402,
				/// 201).
				/// </summary>
				public override Rectangle ClipBounds
				{
					get
					{
						Rectangle clipBounds = Bounds;
						clipBounds.X -= XBorderWidth;
						clipBounds.Width += 2 * XBorderWidth;
						clipBounds.Height += XBorderWidth;
						return clipBounds;
					}
				}


				public override System.ComponentModel.IComponent Component
				{
					get { return (panel == null) ? null : panel.section.Component; }
				}

				/// <summary>
				/// Fpl reports skip both edge strips. The bottom strip starts one pixel above the
				/// bottom edge and is two pixels tall: protected items get the behavior cursor, the
				/// last section gets SizeNS, and others get HSplit, which GetSizeMoveCapabilities
				/// limits to vertical sizing. The right strip gives SizeWE unless the section is in
				/// a master report. Elsewhere inside the bounds the behavior cursor is returned;
				/// outside, null.
				/// </summary>
				public override Cursor GetHitTest(Point p)
				{
					if (panel.section != null && !Utils.IsFplReport(Component))
					{
						bool isInMasterReport = (panel.section.MasterContentService != null && Utils.IsInMasterReport(
										panel.section.MasterContentService));
						bool isItemProtected = Utils.IsItemProtected(
							panel.section.MasterContentService, panel.section.Component as IReportComponent);
						var excludeRegion = new Rectangle(Bounds.Left, Bounds.Bottom - XBorderWidth, Bounds.Width, 2 * XBorderWidth);
						if (excludeRegion.Contains(p))
						{
							if (isItemProtected)
								return Behavior.Cursor;
							else
								return panel.section.IsLast ? Cursors.SizeNS : Cursors.HSplit;
						}
						excludeRegion = new Rectangle(Bounds.Right - XBorderWidth, Bounds.Top, 2 * XBorderWidth, Bounds.Height);
						if (excludeRegion.Contains(p) && !isInMasterReport)
							return Cursors.SizeWE;
					}
					return Bounds.Contains(p) ? Behavior.Cursor : null;
				}

				public override void Paint(PaintEventArgs pe)
				{
					if (panel.section.Parent == null)
						return;
					if (pe == null) { return; }
					// Painting is skipped when a clip is set and the section lies entirely outside
					// it.
					if (!pe.Graphics.IsClipEmpty)
						if (!pe.Graphics.IsVisible(Bounds))
							return;
					bool isItemProtected = Utils.IsItemProtected(
						panel.section.MasterContentService, panel.section.Component as IReportComponent);
					// Protected sections use the disabled background color; otherwise the section
					// brush color is used, falling back to the window color.
					Color backColor = isItemProtected
						? Utils.DefaultDisabledBackgroundColor
						: (panel.section.BackgroundBrush == null) ? SystemColors.Window : panel.section.BackgroundBrush.Color;

					var backgroundBrush = new SolidBrush(backColor);
					RectangleF initClip = pe.Graphics.ClipBounds;
					try
					{
						if (!pe.ClipRectangle.IsEmpty)
							pe.Graphics.SetClip(pe.ClipRectangle, CombineMode.Intersect);

						// The painted rectangle is one pixel wider and taller than Bounds, so it
						// covers the right border and the bottom line.
						Rectangle desRect = Bounds;
						desRect.Width += XBorderWidth;
						desRect.Height += XBorderWidth;
						pe.Graphics.FillRectangle(backgroundBrush, desRect);

						panel.section.UpdateBackgroundCache(pe.Graphics, desRect);

						if (panel.section.DesignBackgroundImage != null)
							pe.Graphics.DrawImageUnscaled(panel.section.DesignBackgroundImage, desRect.X, desRect.Y);

						if (panel.section.ReportDesigner != null)
						{
							if (panel.section.ReportDesigner.DrawGrid)
							{
								GraphicsState save = pe.Graphics.Save();
								try
								{
									// The grid is drawn from the rectangle's origin, so grid lines
									// line up with the section's top-left corner.
									pe.Graphics.TranslateTransform(desRect.Left, desRect.Top);
									Utils.DrawGrid(pe.Graphics, new Rectangle(0, 0, desRect.Width, desRect.Height), panel.section.ReportDesigner,
												   backColor, panel.section.ConversionService, true);
								}
								finally
								{
									pe.Graphics.Restore(save);
								}
							}
						}
						// The top line is drawn only for the first section and the bottom line
						// only for the last, so stacked sections don't double their shared edges;
						// the left line sits one pixel outside the rectangle.
						using (Pen borderPen = CreateBorderPen())
						{
							if (panel.section.IsFirst)
								pe.Graphics.DrawLine(borderPen, desRect.Left, desRect.Top, desRect.Right, desRect.Top);

							pe.Graphics.DrawLine(borderPen, desRect.Left - XBorderWidth, desRect.Top, desRect.Left - XBorderWidth, desRect.Bottom);
							pe.Graphics.DrawLine(borderPen, desRect.Right, desRect.Top, desRect.Right, desRect.Bottom);
							if (panel.section.IsLast)
								pe.Graphics.DrawLine(borderPen, desRect.Left, desRect.Bottom, desRect.Right, desRect.Bottom);
						}
						// Non-last sections get a dashed separator one pixel above the bottom,
						// inside the bottom hit strip.
						if (!panel.section.IsLast)
						{
							using (
								var boundaryPen = new Pen(ControlPaint.Dark(Color.Silver), 1) { DashStyle = DashStyle.Dash }
								)
							{
								pe.Graphics.DrawLine(boundaryPen, desRect.Left, desRect.Bottom - XBorderWidth,
													 desRect.Right, desRect.Bottom - XBorderWidth);
							}
						}

						Region region = pe.Graphics.Clip;
						pe.Graphics.SetClip(desRect, CombineMode.Intersect);
						pe.Graphics.Clip = region;
					}
					finally
					{
						// The caller's clip is restored in finally, so later glyphs paint with it
						// even if drawing throws.
						pe.Graphics.SetClip(initClip);
					}
				}

				internal override void DrawShadow(Rectangle frame)
				{
					// No shadow for sections.
				}

				/// <summary>
				/// Solid when the root designer is VSHosted, dotted otherwise; the caller disposes
				/// the pen.
				/// </summary>
				Pen CreateBorderPen()
				{
					return (panel.section._rootDesigner.VSHosted)
						? new Pen(Color.Black, 1) { DashStyle = DashStyle.Solid }
						: new Pen(Color.Black, 1) { DashStyle = DashStyle.Dot };
				}

				internal override IEnumerable<Glyph> GetAllSnapGlyphs()
				{
					// Snap targets are the snap glyphs of the control glyphs of every contained
					// item designer.
					return panel.section.Designers.Cast<ReportItemDesigner>().SelectMany(d => d.ControlGlyph.GetAllSnapGlyphs());
				}
			}
		}

		/// <summary>
		/// Forwards mouse and drag events to an auto-scroller before the base ContainerBehavior,
		/// and resizes the section panel during edge drags.
		/// </summary>
		protected class SectionBehavior : ContainerBehavior
		{
			/// <summary>
			/// Null until Initilaize runs; each forwarding handler checks it.
			/// </summary>
			AutoScrollingBehavior _autoScroller;
			readonly SectionDesigner _sectionDesigner;

			public SectionBehavior(SectionDesigner sectionDesigner)
			{
				_sectionDesigner = sectionDesigner;
			}

			public void Initilaize(ReportDefinitionDesigner rootDesigner)
			{
				_autoScroller = new AutoScrollingBehavior(rootDesigner, OnAutoScroll);
				IsEnabled = true;
			}

			public bool IsEnabled { get; set; }

			/// <summary>
			/// Drops the part of the delta the current drag cannot size; for example, (15, 20) with
			/// only vertical sizing allowed becomes (0, 20). The delta is added to _moveDelta so
			/// later mouse-based resizes include the scrolled distance, and the panel is resized
			/// right away.
			/// </summary>
			void OnAutoScroll(Size delta)
			{
				if (!IsEnabled)
					return;

				var caps = TrackingInfo.Capabilities;
				if ((caps & SizeMoveCapabilities.CanSizeHorizontally) == 0)
				{
					delta.Width = 0;
				}
				if ((caps & SizeMoveCapabilities.CanSizeVertically) == 0)
				{
					delta.Height = 0;
				}
				if (delta.IsEmpty)
					return;

				_moveDelta += delta;
				ResizeSection(_sectionDesigner, _sectionDesigner._layoutPanel.Size + delta);
			}

			internal override void OnMouseSizeCapture(Glyph glyph, MouseSizeCaptureEventArgs captureEvent)
			{
				if (IsEnabled && _autoScroller != null)
				{
					_autoScroller.OnMouseSizeCapture(glyph, captureEvent);
				}
				base.OnMouseSizeCapture(glyph, captureEvent);
			}

			public override void OnLoseCapture(Glyph glyph, EventArgs eventArgs)
			{
				if (IsEnabled && _autoScroller != null)
				{
					_autoScroller.OnLoseCapture(glyph, eventArgs);
				}
				base.OnLoseCapture(glyph, eventArgs);
			}

			/// <summary>
			/// Total auto-scroll distance during the current drag; it is reset on each mouse down.
			/// </summary>
			private Size _moveDelta;

			public override bool OnMouseDown(Glyph glyph, MouseButtons button, Point mouseLoc)
			{
				_moveDelta = Size.Empty;

				// When the auto-scroller takes the event, the base behavior never sees it.
				if (IsEnabled && _autoScroller != null && _autoScroller.OnMouseDown(glyph, button, mouseLoc))
				{
					return true;
				}
				return base.OnMouseDown(glyph, button, mouseLoc);
			}

			public override bool OnMouseUp(Glyph glyph, MouseButtons button)
			{
				if (IsEnabled && _autoScroller != null && _autoScroller.OnMouseUp(glyph, button))
				{
					return true;
				}
				return base.OnMouseUp(glyph, button);
			}

			public override bool OnMouseMove(Glyph glyph, MouseButtons button, Point mouseLocation)
			{
				if (IsEnabled && _autoScroller != null && _autoScroller.OnMouseMove(glyph, button, mouseLocation))
				{
					return true;
				}
				return base.OnMouseMove(glyph, button, mouseLocation);
			}

			public override void OnDragEnter(Glyph glyph, DragEventArgs eventArgs)
			{
				if (IsEnabled && _autoScroller != null)
				{
					_autoScroller.OnDragEnter(glyph, eventArgs);
				}
				base.OnDragEnter(glyph, eventArgs);
			}

			public override void OnDragDrop(Glyph glyph, DragEventArgs eventArgs)
			{
				if (IsEnabled && _autoScroller != null)
				{
					_autoScroller.OnDragDrop(glyph, eventArgs);
				}
				base.OnDragDrop(glyph, eventArgs);
			}

			public override void OnDragOver(Glyph glyph, DragEventArgs e)
			{
				if (IsEnabled && _autoScroller != null)
				{
					_autoScroller.OnDragOver(glyph, e);
				}
				base.OnDragOver(glyph, e);
			}

			public override void OnDragLeave(Glyph glyph, EventArgs eventArgs)
			{
				if (IsEnabled && _autoScroller != null)
				{
					_autoScroller.OnDragLeave(glyph, eventArgs);
				}
				base.OnDragLeave(glyph, eventArgs);
			}

			/// <summary>
			/// Only size tracking on a section glyph resizes; the size computed from the mouse is
			/// increased by the distance auto-scrolled so far.
			/// </summary>
			protected override bool ResizeComponentDesigner(Glyph glyph, Point location)
			{
				if (!TrackingInfo.TrackSize || glyph == null) return false;
				var sectionDesigner = glyph.ComponentDesigner as SectionDesigner;
				if (sectionDesigner == null) return false;

				Size newPanelSize = GetNewPanelSize(sectionDesigner, location);
				return ResizeSection(sectionDesigner, newPanelSize + _moveDelta);
			}

			/// <summary>
			/// Returns false when the size is unchanged, or when clamping to the contained items
			/// and the siblings' minimum widths gives back the old size. Otherwise it sets the
			/// panel, sets the control height to the panel height plus the border, and sets the
			/// control width. Taking the panel from 400×200 to 400×260 passes deltaX 0 +
			/// EmptySpaceLength and deltaY 60 + EmptySpaceLength.
			/// </summary>
			private static bool ResizeSection(SectionDesigner designer, Size newSize)
			{
				Size oldPanelSize = designer._layoutPanel.Size;
				if (oldPanelSize == newSize)
					return false;

				Size minContainedSize = designer.Designers.EnsureFitMinimalDesignersBounds(
					new Rectangle(designer._layoutPanel.Location, newSize))
					.Size;

				minContainedSize.Width = designer.GetMinimalReportWidth(minContainedSize.Width);
				if (minContainedSize == oldPanelSize)
					return false;

				newSize = minContainedSize;
				designer._layoutPanel.Size = newSize;
				
				if (oldPanelSize.Height != newSize.Height) 
					designer.Height = newSize.Height + XBorderWidth;
				if (oldPanelSize.Width != newSize.Width) 
					designer.Width = newSize.Width;

				designer.UpdateAllSections(newSize.Width - oldPanelSize.Width + EmptySpaceLength, newSize.Height - oldPanelSize.Height + EmptySpaceLength);
				return true;
			}

			/// <summary>
			/// Starts from the component's stored display size rather than the current panel, then
			/// adds the tracked change from the drag start.
			/// </summary>
			private Size GetNewPanelSize(SectionDesigner designer, Point location)
			{
				if (designer == null)
					return new Size();
				Size newSize = designer.ConversionService.ToDisplaySize(designer.ComponentWidth, designer.ComponentHeight);
				int widthChange = TrackingInfo.GetHorizontalSizeChange(location);
				int heightChange = TrackingInfo.GetVerticalSizeChange(location);

				return newSize + new Size(widthChange, heightChange);
			}

			/// <summary>
			/// Locked designers and null glyphs cannot be sized; the HSplit cursor limits sizing to
			/// the vertical direction.
			/// </summary>
			internal override SizeMoveCapabilities GetSizeMoveCapabilities(Glyph glyph, Point micePosition, Cursor cursor)
			{
				if (glyph == null)
					return SizeMoveCapabilities.None;
				if (GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.Behavior.GetDesignerLock(glyph))
					return SizeMoveCapabilities.None;

				if (cursor == Cursors.HSplit)
					return SizeMoveCapabilities.CanSizeVertically;

				return base.GetSizeMoveCapabilities(glyph, micePosition, cursor);
			}
		}
	}
}
