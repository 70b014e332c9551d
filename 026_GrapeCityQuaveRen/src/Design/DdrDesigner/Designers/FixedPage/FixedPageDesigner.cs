/*
 * Lets the designer edit a report component whose content is an ordered list of fixed-layout
 * pages, with one page active and shown at a time. The designer keeps one PageDescriptor component
 * for each page, a body glyph for the whole component and a PageGlyph for the active page. Page
 * commands arrive through the nested action list. Each one edits the model's Pages collection
 * inside a ComponentUpdate scope, then rebuilds glyphs and descriptors and raises a
 * component-changed notification. Nested adapter and behaviour classes keep child items inside the
 * page's margin area, route drops and field selections to data binding, and copy pages while
 * relinking overflow chains. Guard flags such as _ignoreSizeChanged,
 * _supressRaiseLayoutChangeEvents and RemoveAllResources are set around re-entrant work and reset
 * in finally blocks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Design.ArDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.DesignerHost;
using static GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using Length = GrapeCity.QuaveRen.PageReportModel.Length;
using Rectangle = System.Drawing.Rectangle;
using DesignerActionItemCollection = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionItemCollection;
using DesignerActionHeaderItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionHeaderItem;
using DesignerActionPropertyItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionPropertyItem;
using DesignerActionUIService = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUIService;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage
{
    /// <summary>
    /// Designer for FixedPage component.
    /// </summary>
    [ToolboxItem(false)]
    public sealed class FixedPageDesigner : CompositeReportItemDesignerBase, IWizardProvider
    {
        /// <summary>
        /// One descriptor per page, in the same order as FixedPage.Pages, so ActivePageIndex
        /// indexes both lists. EnsurePageDescriptorsInitialized fills it through the designer host
        /// and DestroyPages empties it. It is null before initialisation and after disposal, and a
        /// slot stays null if the host returns something other than a PageDescriptor.
        /// </summary>
        private IList<PageDescriptor> _pageDescriptors;
        /// <summary>
        /// Body glyph returned by ControlGlyph. It is created once, on Initialize or on first
        /// access, and reused afterwards.
        /// </summary>
        private FixedPageGlyph _defaultControlGlyph;
        /// <summary>
        /// Re-entrancy guard for SynchronizeFixedPageWithPages. While it is set, a change event for
        /// the FixedPage skips the first branch of OnComponentChanged.
        /// </summary>
        private bool _ignoreSizeChanged;

        /// <summary>
        /// The displayed Size is always recomputed from the model's width and height before the
        /// base handler runs, so any size set on the control itself is replaced by the component's
        /// own dimensions.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            Size = ConversionService.ToDisplaySize(ComponentWidth, ComponentHeight);
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FixedPageDesigner" /> class.
        /// </summary>
        public FixedPageDesigner()
        {
            // Sets up the shadow properties before any component is attached. The first page
            // starts out active.
            AddShadowProxies();
            ActivePageIndex = 0;
        }

        /// <summary>
        /// Gets the FixedPage model.
        /// </summary>
        /// <value>The active FixedPage model.</value>
        internal GrapeCity.QuaveRen.PageReportModel.FixedPage FixedPage { get; private set; }

        /// <summary>
        /// Gets the wizard instance.
        /// </summary>
        /// <value>The wizard instance.</value>
        public IWizardNavigator CreateWizard()
        {
            // The target is chosen by OnEditAction. The grouping panel is one-shot: the target is
            // reset to HomePage before the panel is built, so the next call returns the home page
            // panel.
            switch (SmartPanelTarget)
            {
                case SmartPanelPage.GroupingPage:
                    SmartPanelTarget = SmartPanelPage.HomePage;
                    return FixedPageWizard.BuildFixedPageGroupSmartPanel(this);
                case SmartPanelPage.HomePage:
                    return FixedPageWizard.BuildFixedPageHomePage(this);
            }
            return null;
        }

        /// <summary>
        /// Gets the FixedPage instance.
        /// </summary>
        public new GrapeCity.QuaveRen.PageReportModel.FixedPage Component
        {
            // Yields null when the base component is not a FixedPage, so callers that dereference
            // it depend on Initialize having received one.
            get { return base.Component as GrapeCity.QuaveRen.PageReportModel.FixedPage; }
        }

        /// <summary>
        /// Gets or sets the Size property.
        /// </summary>
        /// <value>The Size property as DesignSize.</value>
        [LocalizedCategory("Layout")]
        [ShadowProperty(
            ResourceKey.PropertySize,
            ResourceKey.PropertySizeDescription)]
        protected override DesignSize ComponentSize
        {
            get
            {
                // The size is read from the model on every access rather than from the control, so
                // it always reflects ReportItem's width and height.
                return new DesignSize(ComponentWidth, ComponentHeight);
            }
            set
            {
                // Outside an undo, the requested size is adjusted against MinimalSize before it is
                // stored. While an undo replays, the recorded value is written unchanged, so the
                // restored size is exactly the saved one.
                if (!UndoService.UndoInProgress)
                    value = Utils.RestrictAtMinSize(value, MinimalSize);
                ReportItem.Width = value.Width;
                ReportItem.Height = value.Height;

                // Both dimensions are written to the model first, so the synchronisation that
                // follows sees the new width and height together.
                SynchronizeWithComponent();
            }
        }

        /// <summary>
        /// Gets max size of the designer.
        /// </summary>
        protected internal override DesignSize MaximalSize
        {
            get
            {
                // The largest allowed size is the page's printable area, which is the report page
                // size minus the left and right margins and the top and bottom margins, in twips.
                // Example: a 12240-twip wide page with 1440-twip side margins gives 9360 twips.
                // Each dimension is then converted back into the unit in which the item's width or
                // height was originally entered.
                SizeF size = GetMarginBounds().Size;
                return new DesignSize(Length.FromTwips(size.Width, ReportItem.Width.OriginalUnit),
                    Length.FromTwips(size.Height, ReportItem.Height.OriginalUnit));
            }
        }

        internal override StyleDesigner StyleDesigner
        {
            get
            {
                // The style designer belongs to the active page's descriptor, so style edits
                // follow page selection. It is null before descriptors exist or when
                // ActivePageIndex is outside their range.
                if (_pageDescriptors == null)
                    return null;
                return ActivePageIndex >= 0 && ActivePageIndex < _pageDescriptors.Count ?
                    _pageDescriptors[ActivePageIndex].StyleDesigner : null;
            }
        }

        /// <summary>
        /// Gets actual background image.
        /// </summary>
        protected override BackgroundImage BackgroundImage
        {
            get
            {
                var page = ActivePage;
                if (page == null) return null;

                // The page's own background image is used only when its source is not Inherited
                // and its value, MIME type and repeat mode are all explicitly set. A partly
                // inherited image falls through to the computed style.
                var itemBackgroundImage = page.Style.BackgroundImage;
                if (itemBackgroundImage.Source != ImageSource.Inherited &&
                    !itemBackgroundImage.Value.IsInheritedValue() &&
                    !itemBackgroundImage.MIMEType.IsInheritedValue() &&
                    !itemBackgroundImage.BackgroundRepeat.IsInheritedValue())
                    return itemBackgroundImage;

                // Falls back to a new BackgroundImage built from the computed style's four values,
                // so callers get a separate object rather than the style's own instance. The
                // result is null when there is no style designer.
                if (StyleDesigner != null)
                {
                    var styleDesignerBackgroundImage = StyleDesigner.ComputedStyle.BackgroundImage;
                    return
                        new BackgroundImage
                        {
                            Source = styleDesignerBackgroundImage.Source,
                            Value = styleDesignerBackgroundImage.Value,
                            MIMEType = styleDesignerBackgroundImage.MIMEType,
                            BackgroundRepeat = styleDesignerBackgroundImage.BackgroundRepeat
                        };
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the background color.
        /// </summary>
        /// <returns>The <see cref="Color"/> object.</returns>
        public override Color GetBackgroundColor()
        {
            // The computed background colour is an expression. It is evaluated to a string and
            // then parsed into a Color. With no active style designer the page paints transparent.
            return StyleDesigner == null ? Color.Transparent : Utils.ColorFromString(Evaluator.EvaluateAsString(StyleDesigner.ComputedStyle.BackgroundColor));
        }

        /// <summary>
        /// Gets a Glyph that represents a FixedPage region.
        /// </summary>
        public override Behavior.Glyph ControlGlyph
        {
            get
            {
                // Initialize normally creates the glyph already; this covers access that happens
                // before Initialize.
                if (_defaultControlGlyph == null)
                    EnsureDefaultControlGlyphInitialized();
                return _defaultControlGlyph;
            }
        }

        /// <summary>
        /// Checks whether component can accept dropped data that are uploaded from dataSource. Uses to fit FPL designer specifics. 
        /// </summary>
        /// <param name="point">Point to check.</param>
        /// <param name="data">Data to check. Should contain IDataSet.</param>
        /// <returns>The <see cref="CompositionCapabilities"/> object.</returns>
        public override CompositionCapabilities CanAccept(Point point, object data)
        {
            // A data drop is accepted only where the active page glyph returns a cursor.
            // PageGlyph.GetHitTest returns one only inside its Bounds, which is the page area
            // inside the margins.
            return new CompositionCapabilities(ActivePageGlyph.GetHitTest(point) != null);
        }

        /// <summary>
        /// Checks whether component can accept dropped component.
        /// </summary>
        /// <param name="data">Data to check. Should not object</param>
        /// <returns>The <see cref="CompositionCapabilities"/> object.</returns>
        public override CompositionCapabilities CanAccept(object data)
        {
            // Every dropped component is accepted, whatever its data.
            return new CompositionCapabilities(true);
        }

        /// <summary>
        /// Check whether component is containing in FixedPage.
        /// </summary>
        /// <param name="itemDesigner">Report item designer.</param>
        /// <returns>True, if ReportItem contains in FixedPage.</returns>
        public override bool Contains(ReportItemDesigner itemDesigner)
        {
            // Checks only the active page's item collection, so an item placed on another page is
            // reported as not contained.
            return ActivePage.ReportItems.Contains(itemDesigner.ReportItem);
        }

        /// <summary>
        /// Copies properties from source ReportItem.
        /// </summary>
        /// <param name="fromItem">Source item to copy property from</param>
        public override void CopyReportItemProperties(ReportItem fromItem)
        {
            //ignore the copied Location and Size from the model
        }

        /// <summary>
        /// Shows whether ReportItem overlaps other ReportItem in containing page.
        /// </summary>
        /// <param name="reportItem">The ReportItem to check overlapping.</param>
        /// <returns><c>true</c> if the specified reportItem is overlapped; otherwise, <c>false</c>.</returns>
        protected internal override bool IsItemOverlapped(ReportItem reportItem)
        {
            // Only items whose direct parent is a Page are checked. Each item on that page is
            // compared with the given one at a zero offset, and the first overlap found ends the
            // search.
            if (reportItem == null)
                return false;
            var page = reportItem.Parent as GrapeCity.QuaveRen.PageReportModel.Page;
            if (page == null)
                return false;

            foreach (ReportItem item in page.ReportItems)
            {
                if (AreItemsOverlapped(item, reportItem, new PointF(0, 0)))
                    return true;
            }
            return false;
        }

        private IFplTabPagesService FplTabPagesService
        {
            get
            {
                // The service is resolved lazily from the component's site and cached. If the
                // lookup fails, an error is traced and null is returned; because the field stays
                // null, the lookup is retried on the next access.
                if (_fplTabPagesService == null)
                {
                    _fplTabPagesService = Component.Site.GetService(typeof(IFplTabPagesService)) as IFplTabPagesService;
                    if (_fplTabPagesService == null)
                        Trace.TraceError("unable to retrieve IFplTabPagesService");
                }
                return _fplTabPagesService;
            }
        }

        internal PageGlyph ActivePageGlyph
        {
            get
            {
                // Glyphs are built on demand. CreateContainerGlyphs adds a single PageGlyph after
                // the list has been cleared, so the first entry is taken as the active page's
                // glyph.
                if (ContainerGlyphs.Count == 0)
                    EnsureContainerGlyphsInitialized();
                var glyph = ContainerGlyphs[0];
                return glyph as PageGlyph;
            }
        }

        /// <summary>
        /// Gets active page descriptor.
        /// </summary>
        internal PageDescriptor ActivePageDescriptor
        {
            get
            {
                // Unlike ActivePage, this getter checks readiness and range. It traces and returns
                // null instead of throwing, because selection code calls it while pages are being
                // rebuilt.
                if (_pageDescriptors == null || _pageDescriptors.Count == 0)
                {
                    Trace.TraceWarning("PageDescriptors are not initialized");
                    return null;
                }

                if (ActivePageIndex < 0 || ActivePageIndex >= _pageDescriptors.Count)
                {
                    Trace.TraceError("Invalid ActivePageIndex");
                    return null;
                }
                return _pageDescriptors[ActivePageIndex];
            }
        }

        internal GrapeCity.QuaveRen.PageReportModel.Page ActivePage
        {
            // Indexes Pages directly with no range check. Callers rely on the page commands
            // keeping ActivePageIndex within the page count.
            get { return FixedPage.Pages[ActivePageIndex]; }
        }

        /// <summary>
        /// Zero-based index into FixedPage.Pages. It is changed only by SelectPage, DeletePage and
        /// DoDragDropPage.
        /// </summary>
        private int ActivePageIndex { get; set; }

        private void DestroyPages()
        {
            if (_pageDescriptors == null)
                return;

            // Descriptors are host components, so they are destroyed through the host to take them
            // out of its container. The list is dropped even when no host is available.
            var host = GetDesignerHost();
            if (host != null)
            {
                foreach (var pageDescriptor in _pageDescriptors)
                {
                    host.DestroyComponent(pageDescriptor);
                }
            }
            _pageDescriptors = null;
        }

        private void EnsurePageDescriptorsInitialized()
        {
            // Always rebuilds from scratch. Any existing descriptors are destroyed first, so stale
            // descriptors never outlive a page insert, delete or move.
            if (_pageDescriptors != null)
                DestroyPages();

            _pageDescriptors = new PageDescriptor[FixedPage.Pages.Count];

            int pageNumber = 0;
            foreach (var page in FixedPage.Pages)
            {
                // Names are one-based: a three-page component gets descriptors named Page1, Page2
                // and Page3. The array slot uses the zero-based position, so slot 0 holds Page1.
                var pageDescriptor = GetDesignerHost().CreateComponent(typeof(PageDescriptor), string.Format("Page{0}", pageNumber + 1)) as PageDescriptor;
                if (pageDescriptor!=null)
                {
                    pageDescriptor.Initialize(this, page);
                    _pageDescriptors[pageNumber] = pageDescriptor;
                }
                pageNumber++;
            }
        }

        /// <summary>
        /// Initialize component defaults. Uses by Designer host to set defaults.
        /// </summary>
        public override void InitializeComponentDefaults()
        {
            // Glyphs are built before descriptors, matching the order Initialize uses.
            EnsureContainerGlyphsInitialized();

            EnsurePageDescriptorsInitialized();
        }

        internal void SynchronizeFixedPageWithPages(bool syncWithComponent, bool setComponentSize)
        {
            // Returns at once if a synchronisation is already running, for example when the size
            // change below triggers a component-changed event that leads back here.
            if (_ignoreSizeChanged)
                return;

            _ignoreSizeChanged = true;
            try
            {
                if (setComponentSize)
                {
                    var reportDesigner = GetReportDesigner();
                    // The component's size follows the report designer's page size.
                    // SetBoundsInternal also pushes that size to the parent designer.
                    SetBoundsInternal(reportDesigner.PageSizeInternal);
                }

                // Raising a change for the whole FixedPage lets listeners of the component-change
                // service refresh after the page contents changed.
                if (syncWithComponent)
                    UpdateReportItemAndNotify();
            }
            finally
            {
                _ignoreSizeChanged = false;
            }

            // The repaint runs once, after the guard is cleared, and is deferred if an undo is in
            // progress.
            Repaint();
        }

        /// <summary>
        /// Initialize designer on Item
        /// </summary>
        /// <param name="component">Component to initialize on</param>
        public override void Initialize(IComponent component)
        {
            // The order matters here. The model reference must be set before the glyphs and
            // descriptors are built, because both read FixedPage.Pages. Descriptors must exist
            // before the selection call, which selects ActivePageDescriptor so that the first
            // page's properties are shown. Events are attached last.
            base.Initialize(component);
            AccessibleName = component.Site.Name;
            FixedPage = component as GrapeCity.QuaveRen.PageReportModel.FixedPage;

            ActionLists.Add(new FixedPageActionList(this));
            EnsureDefaultControlGlyphInitialized();

            EnsureContainerGlyphsInitialized();

            EnsurePageDescriptorsInitialized();

            SelectionService.SetSelectedComponents(new[] { ActivePageDescriptor }, SelectionTypes.Auto);

            AttachEvents();
        }

        protected override void InitializeStyleDesigner()
        {
            // Runs only when a style designer exists, which requires the page descriptors to be
            // built.
            if (StyleDesigner != null)
                StyleDesigner.SetBordersNotExpandableTypeConverters();
        }

        /// <summary>
        /// It does nothing for FixedPageDesigner
        /// </summary>
        public override void ValidateBounds()
        {
        }

        /// <summary>
        /// It does nothing for FixedPageDesigner
        /// </summary>
        public override void SetBounds(DesignPoint location, DesignSize size)
        {
        }

        private void SetBoundsInternal(DesignSize size)
        {
            // The size goes through the shadow property, so it passes through the ComponentSize
            // setter and its change notifications.
            SetShadowProperty("ComponentSize", size);

            //Parent may be not yet initialized
            if (Parent == null)
                return;
            // The parent is updated only when its size differs, so an equal size raises no further
            // change on the parent.
            if ((DesignSize)Parent.GetShadowProperty("ComponentSize") != size)
                Parent.SetShadowProperty("ComponentSize", size);
        }

        /// <summary>
        /// It does nothing for FixedPageDesigner
        /// </summary>
        public override void NotifyChildBoundsUpdate(ReportItem childItem, DesignPoint location, DesignSize size)
        {
        }

        protected override bool ShouldAddUndoUnit(ComponentChangedEventArgs e)
        {
            // ComponentSize is excluded from undo. SynchronizeFixedPageWithPages sets it from the
            // report page size, so recording it would add undo steps the user never made.
            return base.ShouldAddUndoUnit(e) && e.Member.Name != "ComponentSize";
        }

        protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            // Layout-changing and layout-changed events are suppressed while the base handler and
            // the branches below run. The branches are exclusive, and the first matching one wins.
            _supressRaiseLayoutChangeEvents = true;
            base.OnComponentChanged(sender, e);

            // FixedPage and Component refer to the same object after Initialize. A change to it
            // repaints here, or, while _ignoreSizeChanged is set, falls through to the Component
            // branch below, which also dirties the background cache.
            if (e.Component == FixedPage && !_ignoreSizeChanged)
            {
                Repaint();
            }
            else if (_pageDescriptors != null && ActivePageIndex < _pageDescriptors.Count && e.Component == StyleDesigner)
            {
                DeleteRenderingObjects();
                BehaviorService.Invalidate();
            }
            else if (e.Component == Component)
            {
                SetBackgroundCacheDirty();
                Repaint();
            }
            else if (Utils.GetSynchSize(e.Member) || Utils.GetSynchLocation(e.Member)
                     || (e.Member != null && e.Member.Name == "EndPoint"))
            {
                var host = Component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
                if (host != null)
                {
                    var designer = host.GetDesigner(e.Component as IComponent) as ReportItemDesigner;

                    if (designer != null && Contains(designer))
                        ValidateBounds();
                }
            }
            else if (e.Member != null && e.Member.Name == "ComponentName")
            {
                var host = Component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
                if (host != null)
                {
                    var designer = host.GetDesigner(e.Component as IComponent) as ReportItemDesigner;

                    if (designer != null && Contains(designer))
                        UpdateReportItemAndNotify();
                }
            }
            else if (e.Member != null && e.Member.Name == "ZIndex" && UndoService.UndoInProgress)
            {
                EnsureContainerGlyphsInitialized();
            }
            else if (e.Component != FixedPage && e.Member != null && e.Member.Name == "DataSetName" && string.IsNullOrEmpty(DataSetName))
            {
                DataSetName = e.NewValue as string;
            }
            _supressRaiseLayoutChangeEvents = false;
        }

        protected override void OnUndone(object sender, EventArgs e)
        {
            base.OnUndone(sender, e);
            // Repaint defers itself while an undo is running. Once the undo finishes, a pending
            // repaint is carried out exactly once.
            if (!_repaintPending) return;
            _repaintPending = false;

            Repaint();
        }

        private void Repaint()
        {
            // During an undo the repaint is only recorded. OnUndone performs it after the undo
            // completes.
            if (UndoService != null && UndoService.UndoInProgress)
            {
                _repaintPending = true;
                return;
            }

            Refresh();
            BehaviorService.Invalidate();
        }

        /// <summary>
        /// Gets rendering objects created to draw representation of a report item
        /// Can be overriden to properly dispose created rendering objects
        /// </summary>
        protected internal override void DeleteRenderingObjects()
        {
            base.DeleteRenderingObjects();
            // The background cache is marked dirty as well, so the next PageGlyph.Paint
            // regenerates the page background.
            SetBackgroundCacheDirty();
        }

        private IComponentChangeService _changeService;
        private IComponentChangeService ChangeService
        {
            // The service is resolved from the component's site on first use and cached.
            get { return _changeService ?? (_changeService = Component.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService); }
        }

        private void UpdateReportItemAndNotify()
        {
            // No member or values are given, which reports a change to the whole FixedPage. This
            // reaches OnComponentChanged's first branch and triggers a repaint there.
            ChangeService.OnComponentChanged(FixedPage, null, null, null);
        }

        internal void UpdateChildDesignersPlacement()
        {
            // Child designers are repositioned first, so the change notification that follows sees
            // their new locations.
            UpdateChildDesignerLocations();
            UpdateReportItemAndNotify();
        }

        private bool _repaintPending;
        private IFplTabPagesService _fplTabPagesService;
        private bool _supressRaiseLayoutChangeEvents;
        internal override bool RaiseLayoutChanging(LayoutChangeType changeType, string name, object newValue, object oldValue)
        {
            // While suppressed, the base is not called and true is returned.
            return _supressRaiseLayoutChangeEvents || base.RaiseLayoutChanging(changeType, name, newValue, oldValue);
        }

        internal override void RaiseLayoutChanged(LayoutChangeType changeType)
        {
            if (_supressRaiseLayoutChangeEvents) return;
            base.RaiseLayoutChanged(changeType);
        }

        /// <summary>
        /// Checks whether reportItem is overflowed item (i.e. referencing to some other item) and returns original item.
        /// </summary>
        /// <returns>The item which is overflowed in the specified page, or null if specified item is not referenced.</returns>
        internal ReportItem FindReferencingOverflowItem(ReportItem reportItem)
        {
            // Looks through the top-level overflow items of every page for the first one whose
            // overflow name equals the given item's name, using an invariant, case-sensitive
            // comparison. The result is the item that points at reportItem, which is its
            // predecessor in an overflow chain, or null if none exists.
            return FixedPage.Pages.SelectMany(page => Utils.GetTopLevelOverflowItems(page))
                .FirstOrDefault(item => string.Compare(Utils.GetOverflowName(item), reportItem.Name, StringComparison.InvariantCulture) == 0);
        }

        internal ReportItem GetOverflowOrigin(ReportItem overflowItem)
        {
            // Walks predecessors until an item has none and returns that item, the head of the
            // chain. Example: A overflows into B and B into C. Passing C finds B, then A; A has no
            // predecessor, so A is returned. A null input returns null.
            ReportItem origin = null;
            while (overflowItem != null)
            {
                origin = overflowItem;
                overflowItem = FindReferencingOverflowItem(origin);
            }
            return origin;
        }

        protected internal override SizeF GetVisibleArea()
        {
            var size = base.GetVisibleArea();
            // An empty area is returned unchanged; otherwise the margins are taken off.
            if (size.IsEmpty) return size;
            
            // Twice the left margin is subtracted from the width and twice the top margin from the
            // height. Each is converted to display units, then to the component's unit, and then
            // to twips before subtracting.
            var pageWCorrection = ConversionService.HorizontalLengthToDisplayUnits(ReportDesigner.Margins.Left) * 2;
            var pageHCorrection = ConversionService.VerticalLengthToDisplayUnits(ReportDesigner.Margins.Top) * 2;

            var pageCorrection = ConversionService.ToDesignPoint(new Point(pageWCorrection, pageHCorrection), ComponentWidth.OriginalUnit);
            return new SizeF(size.Width - pageCorrection.Left.ToTwips(), size.Height-pageCorrection.Top.ToTwips());
        }

        [TypeConverter(typeof(DataSetNameConverter))]
        [Category("Data")]
        [ShadowProperty(
            ResourceKey.PropertyDataSetName,
            ResourceKey.PropertyDataSetNameDescription)]
        private string DataSetName
        {
            get
            {
                // Reads and writes go straight to the model. Without a model the getter returns an
                // empty string and the setter does nothing.
                if (FixedPage == null)
                    return string.Empty;
                return FixedPage.DataSetName;
            }
            set
            {
                if (FixedPage != null)
                    FixedPage.DataSetName = value;
            }
        }

        private void AddShadowProxies()
        {
            // A throwaway FixedPage instance is used only to build the Grouping property through
            // the lambda. It is never attached to the designer.
            var fixedPage = new GrapeCity.QuaveRen.PageReportModel.FixedPage();

            // RepeatWith is removed from the shadow properties, so this designer does not expose
            // it.
            ShadowProperties.Remove("RepeatWith");

            AddProperty<GrapeCity.QuaveRen.PageReportModel.FixedPage, Grouping>(fixedPage, x => x.Grouping,
                Categories.Data, new DescriptionAttribute(CommonResources.PropertyGroupingDescription), new DisplayNameAttribute(CommonResources.PropertyGrouping));
        }

        protected override void Dispose(bool disposing)
        {
            // Dispose runs once; later calls return immediately.
            if (_isDisposed)
                return;
            try
            {
                // Events are detached and descriptors destroyed only for managed disposal. The
                // base disposal in the finally block runs in both cases.
                if (disposing)
                {
                    DetachEvents();
                    DestroyPages();
                }
                _isDisposed = true;
            }
            finally
            {
                var serviceContainer = GetDesignerHost()?.GetService(typeof(IServiceContainer)) as IServiceContainer;
                GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.UndoService undoService = null;
                if (serviceContainer != null)
                {
                    undoService = serviceContainer.GetService(typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.UndoService)) as GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.UndoService;
                }
                // RemoveAllResources is false only while an undo is in progress when base disposal
                // runs. The inner finally sets it back to true even if base disposal throws.
                RemoveAllResources = undoService == null || !undoService.UndoInProgress;
                try
                {
                    base.Dispose(disposing);
                }
                finally
                {
                    RemoveAllResources = true;
                }
            }
        }

        private bool _isDisposed;
        internal bool RemoveAllResources = true;

        private void AttachEvents()
        {
            // Subscribes so that report items added to this component trigger a page
            // synchronisation. DetachEvents removes the handler on disposal.
            if (NotificationService != null)
                NotificationService.ComponentAdded += ComponentAdded;
        }

        private void ComponentAdded(object sender, ComponentEventArgs e)
        {
            // Only report items added to this designer's own component are handled. Additions
            // elsewhere and non-report components are ignored.
            if (e.Component == null || sender != Component || !(e.Component is ReportItem))
                return;
            using (new ComponentUpdate(Component))
            {
                // Notifies about the change without resizing. The ComponentUpdate scope groups the
                // notification with the addition.
                SynchronizeFixedPageWithPages(true, false);
            }
        }

        private void DetachEvents()
        {
            if (NotificationService != null)
                NotificationService.ComponentAdded -= ComponentAdded;
        }

        private void EnsureDefaultControlGlyphInitialized()
        {
            // Only the first call creates the glyph.
            if (_defaultControlGlyph == null)
            {
                _defaultControlGlyph = new FixedPageGlyph(this);
            }
        }

        private void EnsureContainerGlyphsInitialized()
        {
            var designerHost = (DesignerHost.DesignerHost)GetDesignerHost();

            // Layer name changes are blocked while glyphs are rebuilt, and the finally block lifts
            // the block even on failure.
            designerHost.PreventLayerNameChanges = true;
            try
            {
                PageGlyph glyph = null;
                foreach (PageGlyph containerGlyph in ContainerGlyphs)
                {
                    // A glyph is reused only if it was built for the current ActivePageIndex.
                    // After a page switch none matches, so the glyphs are rebuilt for the new
                    // page.
                    if (containerGlyph.PageIndex != ActivePageIndex) continue;
                    glyph = containerGlyph;
                    break;
                }
                if (glyph != null)
                {
                    // An existing glyph is kept, and the designer is removed and re-added to the
                    // default adorner.
                    BehaviorService.RemoveFromDefaultAdorner(this);
                    BehaviorService.AddToDefaultAdorner(this);
                }
                else
                {
                    ClearContainerGlyphs();
                    CreateContainerGlyphs();
                }
                // Child designer placement is refreshed on both paths, so it always matches the
                // active page.
                UpdateChildDesignerLocations();
            }
            finally
            {
                designerHost.PreventLayerNameChanges = false;
            }
        }

        private void CreateContainerGlyphs()
        {
            // The glyph and its adapter are bound to the page at ActivePageIndex when they are
            // created. A later page switch needs a new glyph.
            ContainerGlyphs.Add(new PageGlyph(this, ActivePageIndex));
            BehaviorService.AddToDefaultAdorner(this);
        }

        private void ClearContainerGlyphs()
        {
            foreach (PageGlyph glyph in ContainerGlyphs)
            {
                // Disposing each PageGlyph detaches its item-collection handlers and disposes its
                // container adapter.
                glyph.Dispose();
            }
            BehaviorService.RemoveFromDefaultAdorner(this);
            ContainerGlyphs.Clear();

            // Child controls shown for the previous page are removed together with its glyphs.
            Controls.Clear();
        }

        /// <summary>
        /// Gets the designer margin bounds 
        /// </summary>
        /// <param name="bounds">Designer bounds</param>
        /// <returns>Designer margin bounds</returns>
        internal Rectangle GetMarginBounds(Rectangle bounds)
        {
            // Shrinks a display-unit rectangle by the report margins. Example: with every margin
            // converting to 96 display units, an 816 by 1056 rectangle at (0, 0) becomes 624 by
            // 864 at (96, 96).
            var innerBounds = bounds;
            var margins = GetReportDesigner().Margins;
            innerBounds.X += ConversionService.ToDisplayWidth(margins.Left);
            innerBounds.Y += ConversionService.ToDisplayHeight(margins.Top);
            innerBounds.Width -= ConversionService.ToDisplayWidth(margins.Left + margins.Right);
            innerBounds.Height -= ConversionService.ToDisplayHeight(margins.Top + margins.Bottom);

            return innerBounds;
        }

        private RectangleF GetMarginBounds()
        {
            var reportDesigner = GetReportDesigner();
            var margins = reportDesigner.Margins;
            var size = reportDesigner.PageSizeInternal;

            // Same margin area in twips, placed at the margin offset from the page origin.
            // Example: a 12240 by 15840 page with 1440-twip margins gives (1440, 1440, 9360,
            // 12960).
            var innerBounds = 
                new RectangleF(margins.Left.ToTwips(), margins.Top.ToTwips(), size.Width.ToTwips(), size.Height.ToTwips());
            innerBounds.Width -= (margins.Left.ToTwips() + margins.Right.ToTwips());
            innerBounds.Height -= (margins.Top.ToTwips() + margins.Bottom.ToTwips());
            return innerBounds;
        }

        internal DesignSize GetClientSize()
        {
            var reportDesigner = GetReportDesigner();
            var margins = reportDesigner.Margins;
            var size = reportDesigner.PageSizeInternal;
            // Same printable size as GetMarginBounds, kept in Length units and without a location.
            // Paste, page sizing and the action list clamp against it.
            return new DesignSize(size.Width - margins.Left - margins.Right, size.Height - margins.Top - margins.Bottom);
        }

        internal override SizeF GetReportOffsetForChild(ReportComponent child)
        {
            // Child positions are offset by the left and top margins, so a child at (0, 0) is
            // drawn at the margin corner.
            return new SizeF(GetMarginBounds().Location); 
        }

        internal void DuplicatePage(int pageIndex)
        {
            // pageIndex may equal Pages.Count. In that case the last page is copied, and the copy
            // is inserted right after its source page.
            if (pageIndex < 0 || pageIndex > FixedPage.Pages.Count)
            {
                Trace.TraceError("invalid page index");
                return;
            }

            // With three pages, a pageIndex of 3 copies page 2, and a pageIndex of 1 copies page
            // 1; in both cases the copy is inserted at sourceIndex + 1.
            var sourceIndex = pageIndex == FixedPage.Pages.Count ? pageIndex - 1 : pageIndex;
            var sourcePage = FixedPage.Pages[sourceIndex];
            var newPage = new GrapeCity.QuaveRen.PageReportModel.Page();
            // The copy is filled before it is inserted. The returned map links names on the source
            // page to the overflow placeholders in the copy that MaintainOverflowChains relinks.
            var overflowMap = CreateDuplicate((DesignerHost.DesignerHost)GetDesignerHost(), sourcePage, newPage);

            var repaintingDisabled = BehaviorService.RepaintingDisabled;
            try
            {
                // Repainting stays off and RemoveAllResources stays false while descriptors and
                // glyphs are torn down and rebuilt. Both are restored in finally.
                RemoveAllResources = false;
                BehaviorService.RepaintingDisabled = true;
                using (new ComponentUpdate(Component))
                {
                    // The order matters here. Insert the page, clear the old glyphs, rebuild
                    // descriptors so indices match, notify, select the new page (which builds its
                    // glyph and tab selection), and only then relink overflow chains.
                    FixedPage.Pages.Insert(sourceIndex + 1, newPage);
                    ClearContainerGlyphs();
                    EnsurePageDescriptorsInitialized();
                    UpdateReportItemAndNotify();
                    SelectPage(sourceIndex + 1);
                    MaintainOverflowChains(sourcePage, overflowMap);
                }
            }
            finally
            {
                BehaviorService.RepaintingDisabled = repaintingDisabled;
                RemoveAllResources = true;
            }
        }

        private static IDictionary<string, ReportItem> CreateDuplicate(DesignerHost.DesignerHost designerHost, IRdlContainer source, IRdlContainer destination)
        {
            // Each source item is copied by serializing and deserializing it without siting.
            // Copies that Utils.IsOverflowItem accepts are replaced by placeholders. Every
            // placeholder, whether copied or newly created, is recorded in the map under its name.
            IDictionary<string, ReportItem> overflowMap = new Dictionary<string, ReportItem>();
            foreach (ReportItem item in source.ReportItems)
            {
                var duplicate = new SerializedReportItem(item, null).DeserializeWithoutSiting(designerHost);
                // When ReplaceWithOph has already put a placeholder in the destination, the
                // duplicate itself is not added.
                if (!ReplaceWithOph(designerHost, source, destination, duplicate, overflowMap))
                {
                    destination.ReportItems.Add(duplicate);
                    if (duplicate is OverflowPlaceHolder)
                        overflowMap.Add(duplicate.Name, duplicate);
                }
            }
            return overflowMap;
        }

        private static bool ReplaceWithOph(DesignerHost.DesignerHost designerHost, IRdlContainer source, IRdlContainer destination, ReportItem reportItem, IDictionary<string, ReportItem> overflowMap)
        {
            if (reportItem == null)
                return false;

            // An overflow item whose name matches a data region on the source page is replaced by
            // a placeholder with the same position, layer and fixed size. Its components are
            // destroyed, and the map records the placeholder under the data region's name.
            if (Utils.IsOverflowItem(reportItem))
            {
                if (GetChildDataRegion(source, reportItem.Name) != null)
                {
                    var dataRegion = reportItem;
                    reportItem = CreateOverflowPlaceHolder(designerHost, dataRegion);
                    overflowMap.Add(dataRegion.Name, reportItem);
                    Utils.DestroyComponentRecursively(dataRegion);
                    destination.ReportItems.Remove(dataRegion);
                    destination.ReportItems.Add(reportItem);
                    return true;
                }
                Trace.TraceError("unable to find dataregion");
            }
            else
            {
                // Containers are searched recursively. Nested overflow items are replaced inside
                // their copied container, which becomes the destination for that level.
                // Placeholders already inside are recorded under their own names.
                var container = reportItem as IRdlContainer;
                if (container != null)
                {
                    // ToArray takes a snapshot, because the recursive call may remove and add
                    // children of this container while it is being iterated.
                    foreach (ReportItem child in container.ReportItems.ToArray())
                    {
                        if (child is OverflowPlaceHolder)
                            overflowMap.Add(child.Name, child);
                        else
                            ReplaceWithOph(designerHost, source, container, child, overflowMap);
                    }
                }
            }
            // Only a replacement at the top level returns true. Nested replacements return false,
            // because the copied container still has to be added.
            return false;
        }

        private static ReportItem GetChildDataRegion(IRdlContainer container, string name)
        {
            // Depth-first search with a case-insensitive name comparison. The search descends only
            // into items that are not overflow items themselves, and a null container or empty
            // name yields null.
            if (container == null || string.IsNullOrEmpty(name))
                return null;

            foreach (ReportItem item in container.ReportItems)
            {
                if (Utils.IsOverflowItem(item))
                {
                    if (string.Compare(item.Name, name, true) == 0)
                        return item;
                }
                else
                {
                    var dataRegion = GetChildDataRegion(item as IRdlContainer, name);
                    if (dataRegion != null)
                        return dataRegion;
                }
            }
            return null;
        }

        private static ReportItem CreateOverflowPlaceHolder(DesignerHost.DesignerHost designerHost, ReportItem dataRegion)
        {
            if (dataRegion == null)
                return null;

            // The placeholder takes the data region's fixed size and position, and a new
            // host-generated name so it cannot clash with the original.
            var fixedSize = Utils.GetFixedSize(dataRegion, new DesignSize(dataRegion.Width, dataRegion.Height));
            return new OverflowPlaceHolder
            {
                Name = designerHost.GetNewComponentName(typeof(OverflowPlaceHolder)),
                LayerName = dataRegion.LayerName,
                Width = fixedSize.Width,
                Height = fixedSize.Height,
                Left = dataRegion.Left,
                Top = dataRegion.Top
            };
        }

        private static void MaintainOverflowChains(IRdlContainer source, IDictionary<string, ReportItem> overflowMap)
        {
            // chainEnds collects source items that overflow nowhere. unreferencedItems starts with
            // every copied placeholder, and a placeholder is removed from it once something points
            // to it.
            IList<ReportItem> chainEnds = new List<ReportItem>();
            IList<ReportItem> unreferencedItems = new List<ReportItem>(overflowMap.Values);
            foreach (var pair in overflowMap)
            {
                // Keys not found on the source page are skipped.
                var sourceItem = Utils.FindReportItemRecursively(source.ReportItems, pair.Key);
                if (sourceItem == null)
                    continue;

                var overflowName = Utils.GetOverflowName(sourceItem);
                if (string.IsNullOrEmpty(overflowName))
                {
                    chainEnds.Add(sourceItem);
                }
                else
                {
                    ReportItem nextItem;
                    // A source link A to B becomes a link from A's copy to B's copy, so chains
                    // inside the copied page mirror those of the source.
                    if (overflowMap.TryGetValue(overflowName, out nextItem))
                    {
                        unreferencedItems.Remove(nextItem);
                        Utils.SetOverflowName(pair.Value, nextItem.Name);
                    }
                }
            }

            // The first source chain end is linked to the first copy nothing points to, so the new
            // page continues that chain. Example: a source region T with no overflow is copied as
            // placeholder P; T then overflows into P.
            if (chainEnds.Count > 0 && unreferencedItems.Count > 0)
                Utils.SetOverflowName(chainEnds[0], unreferencedItems[0].Name);
        }

        internal void DeletePage(int pageIndex, Action<int> selectAnotherPage)
        {
            if (pageIndex < 0 || pageIndex >= FixedPage.Pages.Count)
            {
                Trace.TraceError("invalid page index");
                return;
            }

            var repaintingDisabled = BehaviorService.RepaintingDisabled;
            try
            {
                BehaviorService.RepaintingDisabled = true;
                using (new ComponentUpdate(Component))
                {
                    // The active index is kept on the same page where possible. Example with three
                    // pages: active 2, delete 0 gives active 1, the same page. Active 2, delete 2
                    // gives 1, because index 2 disappears. Active 1, delete 1 keeps 1, which now
                    // shows the former third page.
                    if (ActivePageIndex > pageIndex || ActivePageIndex == Component.Pages.Count - 1)
                        ActivePageIndex -= 1;
                    Component.Pages.RemoveAt(pageIndex);
                    ClearContainerGlyphs();
                    // The callback runs after glyphs are cleared but before descriptors are
                    // rebuilt. OnDeletePage sets the selection again once this method returns.
                    selectAnotherPage(ActivePageIndex);
                    EnsurePageDescriptorsInitialized();
                    UpdateReportItemAndNotify();
                }
            }
            finally
            {
                BehaviorService.RepaintingDisabled = repaintingDisabled;
            }
        }

        private void DoDragDropPage(int pageDragIndex, int pageDropIndex)
        {
            // With fewer than two pages there is nothing to reorder, and an invalid source index
            // is ignored.
            if (pageDragIndex < 0 || pageDragIndex >= FixedPage.Pages.Count || FixedPage.Pages.Count < 2)
                return;

            using (new ComponentUpdate(Component))
            {
                RemoveAllResources = false;
                try
                {
                    // Removal happens before insertion, so the drop index refers to the list
                    // without the dragged page. Example: pages A, B, C with drag 0 and drop 2 give
                    // B, C, A, and the active index 2 then shows A.
                    var page = Component.Pages[pageDragIndex];
                    Component.Pages.RemoveAt(pageDragIndex);
                    Component.Pages.Insert(pageDropIndex, page);
                    ActivePageIndex = pageDropIndex;
                    ClearContainerGlyphs();
                    EnsurePageDescriptorsInitialized();
                    UpdateReportItemAndNotify();
                    UpdateComponents();
                }
                finally
                {
                    RemoveAllResources = true;
                }
            }
        }

        private void UpdateComponents()
        {
            var designerHost = (DesignerHost.DesignerHost)GetDesignerHost();
            try
            {
                // The layer-name block is set here as well, and it also covers the glyph rebuild.
                designerHost.PreventLayerNameChanges = true;
                EnsureContainerGlyphsInitialized();
            }
            finally
            {
                designerHost.PreventLayerNameChanges = false;
            }
        }

        private void SelectPage(int pageIndex)
        {
            // An out-of-range index is ignored.
            if (pageIndex < 0 || pageIndex >= FixedPage.Pages.Count)
                return;

            var repaintingDisabled = BehaviorService.RepaintingDisabled;
            try
            {
                RemoveAllResources = false;
                BehaviorService.RepaintingDisabled = true;
                // A real page switch rebuilds the glyph for the new page, syncs the tab strip and
                // drops cached rendering objects so the new page's background is drawn. If the
                // page is already active, only a tab strip that is out of step is corrected.
                if (ActivePageIndex != pageIndex)
                {
                    ActivePageIndex = pageIndex;
                    EnsureContainerGlyphsInitialized();
                    FplTabPagesService.SelectTab(pageIndex);
                    DeleteRenderingObjects();
                }
                else if (FplTabPagesService.SelectedTabIndex != pageIndex)
                {
                    FplTabPagesService.SelectTab(pageIndex);
                }
            }
            finally
            {
                BehaviorService.RepaintingDisabled = repaintingDisabled;
                RemoveAllResources = true;
            }

            BehaviorService.Invalidate();
            // Runs on every valid call, even without a page change, so the active page descriptor
            // ends up selected and the designer focused.
            SelectionService.SetSelectedComponents(new[] { ActivePageDescriptor }, SelectionTypes.Replace);
            Focus();
        }

        private void InsertPage(int pageIndex)
        {
            // pageIndex may equal the page count, which appends a page at the end.
            if (pageIndex < 0 || pageIndex > FixedPage.Pages.Count)
            {
                Trace.TraceError("invalid page index");
                return;
            }

            var newPage = new GrapeCity.QuaveRen.PageReportModel.Page();
            using (new ComponentUpdate(Component))
            {
                RemoveAllResources = false;
                try
                {
                    // The new page is not selected here; OnInsertPage selects it afterwards.
                    Component.Pages.Insert(pageIndex, newPage);
                    ClearContainerGlyphs();
                    EnsurePageDescriptorsInitialized();
                    UpdateReportItemAndNotify();
                }
                finally
                {
                    RemoveAllResources = true;
                }
            }
        }

        /// <summary>
        /// Container adapter whose child collection is the item list of one page. The page is fixed
        /// at construction by its index, so the adapter keeps using the list it was given even if
        /// the pages are reordered later.
        /// </summary>
        internal sealed class FixedPageContainerAdapter : ReportItemContainerAdapter
        {
            public FixedPageContainerAdapter(FixedPageDesigner designer, int pageIndex)
                : base(designer,designer.FixedPage.Pages[pageIndex].ReportItems)
            {
            }

            /// <summary>
            /// A placeholder is never made smaller than the head of the chain it belongs to. Each
            /// dimension is the larger of the requested size and the origin's size. Example: an
            /// origin of 3in by 2in and a request of 2in by 4in give 3in by 4in. Placeholders that
            /// nothing points to are left as they are.
            /// </summary>
            private void FixOverflowPlaceHolderSize(ref DesignSize size, ReportItem component)
            {
                var fixedPageDesigner = Designer as FixedPageDesigner;
                if (fixedPageDesigner == null)
                    return;

                var overflowItem = fixedPageDesigner.FindReferencingOverflowItem(component);
                if (overflowItem == null)
                    return;

                var origin = fixedPageDesigner.GetOverflowOrigin(overflowItem);
                var originSize = new DesignSize(origin.Width, origin.Height);
                var newsize = new DesignSize(originSize.Width > size.Width ? originSize.Width : size.Width,
                                                originSize.Height > size.Height ? originSize.Height : size.Height);
                size = newsize;
            }

            private void FixLeftAndWidth(ref DesignPoint location, ref DesignSize size, SizeF marginSize)
            {
                // Keeps the item inside the margin width. An item past the right edge is first
                // shifted left by the overflow. If that pushes it past the left edge, it is pinned
                // at 0 and cut to the full margin width. Example with a 9360 width: left 8000 and
                // width 2000 overflow by 640, giving left 7360. Left 500 and width 12000 shift to
                // -2640, then become left 0 and width 9360.
                float leftTwips = location.Left.ToTwips();
                float leftFixed = leftTwips;
                float widthTwips = size.Width.ToTwips();
                // A zero width counts as int.MaxValue, so a zero-width item is always pinned at
                // left 0 and given the full margin width.
                if (widthTwips == 0) widthTwips = int.MaxValue;
                float fixCorrection = widthTwips - (marginSize.Width - leftTwips);
                if (fixCorrection > 0)
                {
                    leftFixed -= fixCorrection;
                }

                if (leftFixed < 0) 
                {
                    leftFixed = 0;
                    if (widthTwips > marginSize.Width)
                        size = new DesignSize(Length.FromTwips(marginSize.Width, size.Width.OriginalUnit),
                                              size.Height);
                }
                // A new location is created only if the left edge actually moved.
                if (leftTwips != leftFixed)
                    location = new DesignPoint(Length.FromTwips(leftFixed, location.Left.OriginalUnit), location.Top);
            }

            private void FixTopAndHeight(ref DesignPoint location, ref DesignSize size, SizeF marginSize)
            {
                // Vertical counterpart of FixLeftAndWidth, applied to the top edge, the height and
                // the margin height.
                float topTwips = location.Top.ToTwips();
                float topFixed = topTwips;
                float heightTwips = size.Height.ToTwips();
                // A zero height counts as int.MaxValue, so a zero-height item is pinned at top 0
                // and given the full margin height.
                if (heightTwips == 0) heightTwips = int.MaxValue;
                float fixCorrection = heightTwips - (marginSize.Height - topTwips);
                if (fixCorrection > 0)
                {
                    topFixed -= fixCorrection;
                }

                if (topFixed < 0)  
                {
                    topFixed = 0;
                    if (heightTwips > marginSize.Height)
                        size = new DesignSize(size.Width,
                                              Length.FromTwips(marginSize.Height, size.Height.OriginalUnit));
                }
                if (topTwips != topFixed)
                    location = new DesignPoint(location.Left, Length.FromTwips(topFixed, location.Top.OriginalUnit));
            }

            internal override void FixLocationAndSize(ref DesignPoint location, ref DesignSize size, ReportItem component)
            {
                var fixedPageDesigner = Designer as FixedPageDesigner;
                if (fixedPageDesigner == null)
                    return;

                // Bounds are clamped against the page's printable area in twips.
                var fixedPageMarginSize = fixedPageDesigner.GetMarginBounds().Size;

                // Placeholders are first enlarged to their chain origin's size, so the clamping
                // below limits the enlarged size.
                if (component is OverflowPlaceHolder)
                    FixOverflowPlaceHolderSize(ref size, component);

                // A horizontal or vertical line has zero extent on one axis. That axis is skipped,
                // because a zero extent would be treated as unbounded, pinned to 0 and stretched
                // across the margin area.
                if (component is Line)
                {
                    if (size.Width.ToTwips() != 0)
                        FixLeftAndWidth(ref location, ref size, fixedPageMarginSize);
                    if (size.Height.ToTwips() != 0)
                        FixTopAndHeight(ref location, ref size, fixedPageMarginSize);
                }
                else
                {
                    FixLeftAndWidth(ref location, ref size, fixedPageMarginSize);
                    FixTopAndHeight(ref location, ref size, fixedPageMarginSize);
                }
            }
        }

        /// <summary>
        /// Glyph for the active page's content area. It hosts a FixedPageContainerAdapter for the
        /// page's items, paints the page background and border, and records undo units when items
        /// are added or removed.
        /// </summary>
        internal sealed class PageGlyph : ContainerGlyph
        {
            private readonly FixedPageDesigner _designer;

            internal PageGlyph(FixedPageDesigner designer,int pageIndex)
                : base(new PageBehavior(designer), designer, new FixedPageContainerAdapter(designer, pageIndex))
            {
                _designer = designer;
                PageIndex = pageIndex;

                AttachEvents();
            }

            /// <summary>
            /// Gets the minimal size that guarantees nested FixedPage component will not be affected by this sizing process.
            /// </summary>
            internal DesignSize MinimalSize
            {
                get
                {
                    // The minimal size reaches the bottom-right corner of the children's minimal
                    // bounds. Example: bounds at (1in, 2in) with size 3in by 1in give 4in by 3in.
                    DesignPoint oldPos; DesignSize oldSize;
                    Container.GetMinimalBounds(out oldPos, out oldSize);
                    return new DesignSize(oldPos.Left + oldSize.Width, oldPos.Top + oldSize.Height);
                }
            }

            internal GrapeCity.QuaveRen.PageReportModel.Page Page
            {
                // Looked up by index on every access, so it returns whatever page is currently at
                // PageIndex.
                get { return _designer.FixedPage.Pages[PageIndex]; }
            }

            internal int PageIndex { get; private set; }

            private void AttachEvents()
            {
                // Item additions and removals on the page are observed here, and Dispose detaches
                // these handlers.
                Container.ReportItems.ItemAdded += ReportItemAdded;
                Container.ReportItems.ItemRemoved += ReportItemRemoved;
            }

            private void DetachEvents()
            {
                Container.ReportItems.ItemAdded -= ReportItemAdded;
                Container.ReportItems.ItemRemoved -= ReportItemRemoved;
            }

            protected override void Dispose(bool disposing)
            {
                // Handlers are detached before the adapter is disposed.
                if (Container != null)
                {
                    DetachEvents();
                    Container.Dispose();
                }
                
                base.Dispose(disposing);
            }

            public override Rectangle Bounds
            {
                get
                {
                    // Starts from the designer's position in adorner-window coordinates and the
                    // report page size in display units, then takes the margins off, so the glyph
                    // covers the printable area on screen.
                    var location = _designer.BehaviorService.ControlToAdornerWindow(_designer);
                    var size = _designer.GetReportDesigner().PageSizeInternal;
                    var rect = new Rectangle(location.X, location.Y,
                                             _designer.ConversionService.ToDisplayWidth(size.Width),
                                             _designer.ConversionService.ToDisplayHeight(size.Height)
                                             );
                    return _designer.GetMarginBounds(rect);
                }
            }

            public override void Paint(PaintEventArgs pe)
            {
                var rect = Bounds;
                // The background cache is refreshed for the current bounds before base painting.
                // The cached image is then drawn unscaled at the top-left corner, and a dotted
                // black border is drawn on top.
                _designer.UpdateBackgroundCache(pe.Graphics, rect);

                base.Paint(pe);

                if (_designer.DesignBackgroundImage != null)
                    pe.Graphics.DrawImageUnscaled(_designer.DesignBackgroundImage, rect.X, rect.Y);

                ControlPaint.DrawBorder(pe.Graphics, rect, Color.Black, ButtonBorderStyle.Dotted);
            }

            public override Control ComponentDesigner
            {
                get { return _designer; }
            }

            public override IComponent Component
            {
                get { return _designer.Component; }
            }

            public override Cursor GetHitTest(Point p)
            {
                // A cursor is returned only inside the margin bounds, and null outside them.
                return Bounds.Contains(p) ? Behavior.Cursor : null;
            }

            private void ReportItemAdded(object sender, ReportItemCollectionEventArgs e)
            {
                if (e == null) return;

                // No undo unit is recorded while the host is loading, so building the document
                // adds no history. The FixedPage is notified in every case.
                if (!_designer.GetDesignerHost().Loading)
                {
                    if (e.Value != null && _designer.UndoService.CanAddUndoUnit)
                        _designer.UndoService.AddUndoUnit(new ComponentUndoUnit(e.Value));
                }
                _designer.UpdateReportItemAndNotify();
            }

            private void ReportItemRemoved(object sender, ReportItemCollectionEventArgs e)
            {
                if (e == null) return;

                // Unlike additions, removals are recorded for undo without checking whether the
                // host is loading.
                if (_designer.UndoService.CanAddUndoUnit)
                    _designer.UndoService.AddUndoUnit(new ComponentUndoUnit(e.Value, false));
                _designer.UpdateReportItemAndNotify();
            }

            internal override object GetObjectAtPoint(Point point)
            {
                // Clicking empty page area selects the active page's descriptor rather than the
                // FixedPage component.
                return _designer.ActivePageDescriptor;
            }

            public override Guid UIContext
            {
                get { return CommandConstants.DefaultUIContext; }
            }

            internal bool ContainsSelection()
            {
                // Checks whether any item on this page, or any component nested in container
                // items, is selected. The search goes depth-first through
                // IReportComponentContainer levels.
                foreach (ReportItem item in Container.ReportItems)
                {
                    if (_designer.SelectionService.GetComponentSelected(item))
                    {
                        return true;
                    }

                    var reportItemContainer = item as IReportComponentContainer;
                    if (reportItemContainer != null && ContainsSelection(reportItemContainer))
                    {
                        return true;
                    }
                }

                return false;
            }

            private bool ContainsSelection(IReportComponentContainer componentContainer)
            {
                foreach (object component in componentContainer.Components)
                {
                    if (_designer.SelectionService.GetComponentSelected(component))
                    {
                        return true;
                    }

                    var reportItemContainer = component as IReportComponentContainer;
                    if (reportItemContainer != null && ContainsSelection(reportItemContainer))
                    {
                        return true;
                    }
                }

                return false;
            }

            internal override RectangleF GetComponentBoundsAsTwips()
            {
                return _designer.GetMarginBounds();
            }
        }

        /// <summary>
        /// Body glyph for the whole component. It uses FixedPageBehavior and its own UI context.
        /// Hit-testing selects the active page descriptor, and snapping uses the active page's
        /// children.
        /// </summary>
        internal sealed class FixedPageGlyph : CompositeReportItemDesignerBase.ReportItemBodyGlyph
        {
            private readonly FixedPageDesigner _designer;
            
            private const int XBorderWidth = 1;

            internal FixedPageGlyph(FixedPageDesigner designer)
                : base(designer.BehaviorService,designer)
            {
                _designer = designer;
                Behavior = new FixedPageBehavior(designer);
            }

            public override Guid UIContext
            {
                get { return CommandConstants.FixedPageUIContext; }
            }

            public override void Paint(PaintEventArgs pe)
            {
                // The graphics state is saved and restored around the drawing. A dotted line is
                // drawn along the top edge, one border width above the clip bounds.
                var gs = pe.Graphics.Save();
                var bounds = new Rectangle(ClipBounds.X, ClipBounds.Y - XBorderWidth,
                    ClipBounds.Width, ClipBounds.Height + XBorderWidth);
                base.Paint(pe);

                using (var pen = new Pen(Color.Black, XBorderWidth) { DashStyle = DashStyle.Dot })
                    pe.Graphics.DrawLine(pen, bounds.X, bounds.Y, bounds.X + bounds.Width, bounds.Y);

                pe.Graphics.Restore(gs);
            }

            internal override object GetObjectAtPoint(Point point)
            {
                return _designer.ActivePageDescriptor;
            }

            internal override IEnumerable<Glyph> GetAllSnapGlyphs()
            {
                // Snap targets come from the active page glyph, so dragged items snap to the
                // children of that page.
                return _designer.ActivePageGlyph.GetAllSnapGlyphs();
            }
        }

        /// <summary>
        /// Behaviour of the body glyph. The body cannot be moved or resized, key presses and field
        /// selections are passed to the active page glyph's behaviour, and drag-over reports no
        /// drop effect.
        /// </summary>
        private sealed class FixedPageBehavior : CompositeBehavior
        {
            private readonly FixedPageDesigner _designer;
            internal FixedPageBehavior(FixedPageDesigner designer)
            {
                _designer = designer;
            }

            public override bool CanMoveGlyph(Glyph glyph)
            {
                return false;
            }

            protected override void ResizeComponent(Glyph glyph)
            {
                //noop
            }

            public override void OnKeyDown(Glyph glyph, KeyEventArgs e)
            {
                // Keys go to the page's behaviour first, so the page's children handle them before
                // the body's own base handling.
                _designer.ActivePageGlyph.Behavior.OnKeyDown(_designer.ActivePageGlyph, e);
                base.OnKeyDown(glyph, e);
            }

            public override void OnDragOver(Glyph glyph, DragEventArgs e)
            {
                //Once OnDragOver is handled, error cursor will be displayed when placing an item.
                //so, OnDragOver is handled here on the FixedPageDesigner
                e.Effect = DragDropEffects.None;
            }
            
            protected override bool ResizeComponentDesigner(Glyph glyph, Point location)
            {
                return true;
            }

            public override bool OnFieldSelected(Glyph glyph, IDataObject data)
            {
                return _designer.ActivePageGlyph.Behavior.OnFieldSelected(glyph, data);
            }

            public override bool OnMouseDown(Glyph glyph, MouseButtons button, Point mouseLoc)
            {
                // The designer takes focus first, so keyboard commands reach it after the click.
                _designer.Focus();

                return base.OnMouseDown(glyph, button, mouseLoc);
            }
        }

        /// <summary>
        /// Behaviour of the page content glyph. It disables auto-resize, routes report-data drops
        /// to item creation and binding, and binds selected fields to existing items.
        /// </summary>
        private sealed class PageBehavior : ContainerBehavior
        {
            private readonly FixedPageDesigner _designer;

            internal PageBehavior(FixedPageDesigner designer)
            {
                _designer = designer;
            }

            internal override bool CanAutoResizeGlyph(Glyph glyph)
            {
                return false;
            }

            public override void OnDragDrop(Glyph glyph, DragEventArgs e)
            {
                // A drag in progress onto a PageGlyph that allows copy or move skips this first
                // base call; other drops go through it.
                if (DragDrop.Dragging && glyph != null && glyph is PageGlyph 
                    && DragDrop.BehaviorService != null && e != null && e.Data != null &&
                     (e.AllowedEffect & (DragDropEffects.Copy | DragDropEffects.Move)) != 0)
                {
                    //operation is not a resize and the object can be dropped, and it is page glyph
                }
                else
                {
                    base.OnDragDrop(glyph, e);
                }

                // Report-data drops without dragged glyphs, onto a container glyph with a
                // designer, create and bind an item and return. Every other drop ends in the base
                // handler.
                if (DragDrop.DataObjectNavigator != null)
                {
                    if (DragDrop.Glyphs == null)
                    {
                        if (DragDrop.ContainerGlyph != null)
                        {
                            if (DragDrop.ContainerGlyph.ComponentDesigner != null)
                            {
                                var compositeDesigner = DragDrop.ContainerGlyph.ComponentDesigner as IReportItemCompositeDesigner;
                                if (DragDrop.DataObjectNavigator.ObjectCategory == DataObjectNavigator.Category.ReportData)
                                {
                                    DragDropReportData(glyph, e, compositeDesigner);
                                    return;
                                }
                            }
                        }
                    }
                }

                base.OnDragDrop(glyph, e);
            }

            private void DragDropReportData(Glyph glyph, DragEventArgs e, IReportItemCompositeDesigner compositeDesigner)
            {
                //no need for updating drag glyphs because a composite designer will create its own glyphs
                ClearDraggedGlyphs(glyph);

                // The drag state is rebuilt for this drop and reset at the end of the method, so
                // the next drag starts clean.
                DragDrop = new DragDropInfo(this, glyph, e, false);

                ReportItem itemAdded;
                ReportItemDesigner itemDesigner = null;

                // Without a composite designer, the drop target's own component and designer are
                // bound instead of a new item.
                if (compositeDesigner == null)
                {
                    itemAdded = DragDrop.ContainerGlyph.Component as ReportItem;
                    itemDesigner = DragDrop.ContainerGlyph.ComponentDesigner as ReportItemDesigner;
                }
                else
                {
                    // Embedded images, or data judged suitable for an image, create an Image;
                    // anything else creates a TextBox. The item is placed at the drop point
                    // snapped to the grid, with a default size.
                    var compositeType = DragDrop.DataObjectNavigator.GetObject() is EmbeddedImageCollection
                        || Utils.IsDataSuitableForImage(DragDrop.DataObjectNavigator)
                            ? typeof(GrapeCity.QuaveRen.PageReportModel.Image)
                            : typeof(GrapeCity.QuaveRen.PageReportModel.TextBox);
                    var designPoint =
                        _designer.ConversionService.ToGridPoint(DragDrop.PointInClient());
                    itemAdded = compositeDesigner.Add(compositeType,
                        designPoint, default(DesignSize));
                }

                if (itemAdded != null && itemAdded.Site != null)
                {
                    var designerHost = itemAdded.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
                    if (designerHost != null)
                        itemDesigner = designerHost.GetDesigner(itemAdded) as ReportItemDesigner;
                }

                bool adjustedByDataBinding = false;
                object dataObject = DragDrop.DataObjectNavigator.GetObject();
                // Images, and text items that receive a Report or a report parameter collection,
                // use Utils.AdjustDataBinding. The general field binding below runs only if that
                // did not apply, and only for a real glyph.
                if (itemDesigner != null && 
                    ((itemDesigner is ImageDesigner) || (itemDesigner is TextItemDesigner && 
                        (dataObject is GrapeCity.QuaveRen.PageReportModel.Report || dataObject is GrapeCity.QuaveRen.PageReportModel.ReportParameterCollection))))
                {
                    adjustedByDataBinding = Utils.AdjustDataBinding(itemDesigner, DragDrop.DataObjectNavigator);
                }
                if (!adjustedByDataBinding && glyph != null)
                {
                    AssignDataToReportItem(itemDesigner, DragDrop.DataObjectNavigator);
                }

                TrackingInfo = new MouseTrackingInfo();
                DragDrop = new DragDropInfo();
            }

            public override bool OnFieldSelected(Glyph glyph, IDataObject data)
            {
                var itemDesigner = glyph.ComponentDesigner as ReportItemDesigner;
                if (itemDesigner == null)
                    return base.OnFieldSelected(glyph, data);

                if (glyph.Component == null || glyph.Component.Site == null)
                    return base.OnFieldSelected(glyph, data);

                IDataObjectService dataObjectService = glyph.Component.Site.GetService(typeof(IDataObjectService)) as IDataObjectService;
                if (dataObjectService == null)
                    return base.OnFieldSelected(glyph, data);

                DataObjectNavigator navigator = dataObjectService.GetDataObjectNavigator(data);
                AssignDataToReportItem(itemDesigner, navigator);
                return true;
            }

            private void AssignDataToReportItem(ReportComponentDesigner itemDesigner, DataObjectNavigator navigator)
            {
                // The default is an empty expression, used when no schema field can be read.
                ExpressionInfo expValue = ExpressionInfo.FromString(String.Empty);
                var dataSet = navigator.GetObject() as IDataSet;
                ISchemaField nodeSchema = null;

                // The field comes from the navigator's first node. Its name becomes an expression
                // that starts with "=" and is built by Utils.GenerateFieldValueExpression.
                if (dataSet != null || navigator.Nodes.Count > 0)
                    nodeSchema = navigator.Nodes[0].GetObject() as ISchemaField;

                if (nodeSchema != null)
                {
                    var nodeName = nodeSchema.Name;
                    expValue =
                            ExpressionInfo.FromString("=" + Utils.GenerateFieldValueExpression(nodeName));
                }
                // The binding changes are made inside one transaction, and the finally block
                // always ends it.
                itemDesigner.StartTransaction();
                try
                {
                    // A dropped data set becomes the FixedPage's data set only if it has none yet.
                    if (dataSet != null && string.IsNullOrEmpty(_designer.DataSetName))
                        _designer.DataSetName = dataSet.Name;
                    itemDesigner.SetShadowProperty("Value", expValue);
                    if (itemDesigner is ImageDesigner)
                    {
                        // An image without a schema field, or whose field type is an array, is
                        // read from the database; otherwise its source is external. The MIME type
                        // is set to image/bmp either way.
                        ImageSource sourceType =
                            (nodeSchema == null || nodeSchema.DataType.IsArray)
                                ? ImageSource.Database
                                : ImageSource.External;
                        itemDesigner.SetShadowProperty("Source", sourceType);
                        itemDesigner.SetShadowProperty("MIMEType", ExpressionInfo.FromString("image/bmp"));
                    }
                }
                finally
                {
                    itemDesigner.EndTransaction();
                }
            }

            protected override bool ResizeComponentDesigner(Glyph glyph, Point location)
            {
                return true;
            }

            public override bool OnMouseDown(Glyph glyph, MouseButtons button, Point mouseLoc)
            {
                _designer.Focus();

                return base.OnMouseDown(glyph, button, mouseLoc);
            }
        }

        /// <summary>
        /// Action list for the FixedPage. Handlers are bound to commands by UICommand attributes,
        /// each naming a command set, a command id and optionally a status method. Page commands
        /// delegate to the designer's page methods and sync the tab service.
        /// </summary>
        private sealed class FixedPageActionList : ContainerActionList
        {
            /// <summary>
            /// Command-set identifiers and command ids used in the UICommand attributes below. A
            /// handler is bound by pairing one set with one id.
            /// </summary>
            private const string StandardCommandSet = "5efc7975-14bc-11cf-9b2b-00aa00573819";
            private const string TabPagesCommandSet = "5A7F6AA2-6474-4897-AB24-DEAA14C3926F";
            private const int BringToFrontCommandId = 11;
            private const int PasteCommandId = 26;
            private const int HomePageCommandId = 28;
            private const int SendToBackCommandId = 33;
            private const int EditGroupingCommandId = 291;
            private const int InsertPageCommandId = 367;
            private const int DuplicatePageAfterCommandId = 368;
            private const int DeletePageCommandId = 369;
            private const int SelectPageCommandId = 370;
            private const int DuplicatePageCommandId = 371;
            private const int DragDropPageCommandId = 372;
            private const int AddSmartPanelCommandId = 397;

            private readonly FixedPageDesigner _designer;
            /// <summary>
            /// Both services are resolved on first use and cached.
            /// </summary>
            private IDataObjectService _dataObjectService;
            private Designer _designerControl;

            internal FixedPageActionList(FixedPageDesigner designer) : base(designer)
            {
                if (designer == null) return;

                _designer = designer;
            }

            public override DesignerActionItemCollection GetSortedActionItems()
            {
                // Two headers come first, followed by property items and then inferred command
                // items.
                var list = new DesignerActionItemCollection
                {
                    new DesignerActionHeaderItem("Appearance"),
                    new DesignerActionHeaderItem("Data")
                };

                foreach (PropertyDescriptor propertyDescriptor in _designer.ShadowProperties.PropertyDescriptors)
                {
                    // Only shadow properties declared for FixedPage or for this designer are
                    // listed. Each item edits the designer or the model, depending on which type
                    // declares the property.
                    if (ReportComponentDesigner.IsDesignerProperty(propertyDescriptor, typeof(GrapeCity.QuaveRen.PageReportModel.FixedPage)) ||
                        ReportComponentDesigner.IsDesignerProperty(propertyDescriptor, typeof(FixedPageDesigner)))
                        list.Add(new DesignerActionPropertyItem(propertyDescriptor,
                                                                propertyDescriptor.ComponentType ==
                                                                typeof(FixedPageDesigner)
                                                                    ? (IComponent)_designer
                                                                    : _designer.FixedPage));
                }
                
                InferCommandItems(this, list);

                return list;
            }

            private IDataObjectService DataObjectService
            {
                get { return _dataObjectService ?? (_dataObjectService = GetService(typeof(IDataObjectService)) as IDataObjectService); }
            }

            private Designer DesignerControl
            {
                get { return _designerControl ?? (_designerControl = GetService(typeof(IARDesignerService)) as Designer); }
            }

            protected override DesignSize GetComponentSize()
            {
                // Without a designer the size is empty; otherwise it is the page's printable size.
                if (_designer == null)
                    return new DesignSize();

                return _designer.GetClientSize();
            }

            [UICommand(StandardCommandSet, BringToFrontCommandId, "UpdateChangeZindexStatus")]
            private CommandStatus OnBringToFront(ICollection paramsIn, out ICollection paramsOut)
            {
                // After the base reorders the items, the page glyph is refreshed and child indices
                // are realigned, so the drawing order matches the new z-order.
                base.OnBringToFront(paramsIn, out paramsOut);
                //update component order
                _designer.EnsureContainerGlyphsInitialized();
                _designer.ActivePageGlyph.Container.AdjustChildIndices();
                return CommandStatus.NoError;
            }

            [UICommand(StandardCommandSet, SendToBackCommandId, "UpdateChangeZindexStatus")]
            private CommandStatus OnSendToBack(ICollection paramsIn, out ICollection paramsOut)
            {
                base.OnSendToBack(paramsIn, out paramsOut);
                //update component order
                _designer.EnsureContainerGlyphsInitialized();
                _designer.ActivePageGlyph.Container.AdjustChildIndices();
                return CommandStatus.NoError;
            }

            private CommandState UpdateChangeZindexStatus(int cookie)
            {
                bool enabled = false;
                // The command is always visible. It is enabled only when something is selected and
                // every selected component can be laid out.
                if (SelectionService != null && SelectionService.SelectionCount > 0 && DesignerHost != null)
                {
                    enabled = true;
                    foreach (object item in SelectionService.GetSelectedComponents())
                    {
                        if (!Utils.CanLayoutComponent(DesignerHost, item))
                        {
                            enabled = false;
                            break;
                        }
                    }
                }

                return new CommandState(true, enabled, false);
            }

            [UICommand(StandardCommandSet, PasteCommandId, "UpdatePasteStatus")]
            private CommandStatus OnPaste(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;

                // The whole paste runs inside one transaction, which is ended even if
                // deserialization throws.
                _designer.StartTransaction();
                try
                {
                    DeserializeClipboard(_designer.ActivePageGlyph);
                }
                finally
                {
                    _designer.EndTransaction();
                }

                // Glyphs are refreshed after the paste, so the new items get their designers and
                // placement.
                _designer.EnsureContainerGlyphsInitialized();
                return CommandStatus.NoError;
            }

            private void DeserializeClipboard(PageGlyph page)
            {
                if (page == null)
                    return;
                // Only clipboard data of the report-item category that holds a non-empty
                // SerializedReportItemCollection is pasted.
                if (DataObjectService != null && DataObjectService.CheckDataObjectCategory(Clipboard.GetDataObject(),
                                                                                           DataObjectNavigator.
                                                                                               Category.ReportItem))
                {
                    var navigator = DataObjectService.GetDataObjectNavigator(Clipboard.GetDataObject());
                    if (navigator != null && navigator.ObjectType == typeof(SerializedReportItemCollection))
                    {
                        var serializedReportItemCollection = navigator.SerializedData as SerializedReportItemCollection;
                        if (serializedReportItemCollection != null && serializedReportItemCollection.Count > 0)
                        {
                            var addedItems = new List<ReportItem>(); 
                            ReportItem primary = null;
                            int primaryIndex = 0;
                            var designPoints = new Dictionary<ReportItem, DesignPoint>();
                            var designer = (FixedPageDesigner)page.ComponentDesigner;
                            var pageSize = designer.GetClientSize();
                            var allowAddreportItems = true;
                            // For each item the designer is about to add, this handler computes a
                            // position clamped to the page and stores it. It vetoes the addition
                            // when the clamped left or top is negative, which happens when the
                            // item is larger than the page.
                            LayoutChangingEventHandler onLayoutChanging = (sender, e) =>
                            {
                                var reportItem = e.NewValue as ReportItem;
                                if (reportItem != null)
                                {
                                    var designPoint = GetDesignPoints(reportItem, designer, pageSize);
                                    designPoints.Add(reportItem, designPoint);
                                    allowAddreportItems = e.AllowChange = !(designPoint.Left < Length.Zero) && !(designPoint.Top < Length.Zero);
                                }
                            };
                            if (DesignerControl != null)
                                DesignerControl.LayoutChanging += onLayoutChanging;
                            var activePage = _designer.ActivePage;
                            using (var componentUpdate = new ComponentUpdate(activePage))
                            {
                                // Items are deserialized in clipboard order. The item matching the
                                // collection's primary selection is remembered, together with its
                                // index, for placement and selection.
                                for (int i = 0; i < serializedReportItemCollection.Count; i++)
                                {
                                    var serializedItem = serializedReportItemCollection[i];
                                    var reportItem = serializedItem.Deserialize(activePage);
                                    if (ReferenceEquals(serializedItem, serializedReportItemCollection.PrimarySelection))
                                    {
                                        primary = reportItem;
                                        primaryIndex = i;
                                    }
                                    // Once any addition has been vetoed, everything added so far
                                    // is discarded and rolled back, so a paste is applied
                                    // completely or not at all.
                                    if (!allowAddreportItems)
                                    {
                                        addedItems.Clear();
                                        componentUpdate.Rollback();
                                        break;
                                    }
                                    if (reportItem != null)
                                    {
                                        page.Container.Add(reportItem);
                                        addedItems.Add(reportItem);
                                    }
                                }
                            }
                            // The handler is removed before the added items are positioned, so the
                            // moves below are not clamped again.
                            if (DesignerControl != null)
                                DesignerControl.LayoutChanging -= onLayoutChanging;
                            if (addedItems.Count > 0)
                            {
                                // If positions were recorded, each item is placed at its clamped
                                // point. Otherwise PositionItems places the items relative to the
                                // primary one.
                                if (designPoints.Count != 0)
                                {
                                    foreach (var item in addedItems)
                                    {
                                        var designPoint = designPoints[item];
                                        item.Left = designPoint.Left;
                                        item.Top = designPoint.Top; 
                                    }
                                }
                                else
                                {
                                    PositionItems(addedItems, primaryIndex, page);    
                                }
                                // Sizes are clamped after positioning, and then all pasted items
                                // are selected, followed by the primary item.
                                UpdateDeserializedItems(addedItems, designer, pageSize);                             
                                SelectionService.SetSelectedComponents(addedItems, SelectionTypes.Replace);
                                SelectionService.SetSelectedComponents(new[] { primary }, SelectionTypes.MouseDown);
                            }
                        }
                    }
                }
            }

            protected override SizeF GetContainerSize(Glyph glyph)
            {
                DesignSize size = _designer.GetClientSize();
                return new SizeF(size.Width.ToTwips(), size.Height.ToTwips());
            }

            protected override IEnumerable<ReportItem> GetContainerChildren(Glyph glyph)
            {
                var pageGlyph = glyph as PageGlyph;
                if (pageGlyph == null)
                    return base.GetContainerChildren(glyph);

                return pageGlyph.Page.ReportItems;
            }

            private void UpdateDeserializedItems(ICollection items, FixedPageDesigner designer, DesignSize pageSize)
            {
                // Both the item's size and, where its designer has one, its FixedSize are cut per
                // dimension to the page's printable size. Example: 8in by 3in on a 6.5in by 9in
                // page becomes 6.5in by 3in.
                foreach (ReportItem reportItem in items)
                {
                    var itemDesigner = designer.GetDesignerHost().GetDesigner(reportItem) as ReportComponentDesigner;
                    if (itemDesigner == null)
                        return;

                    var baseSize = new DesignSize(reportItem.Width, reportItem.Height);
                    var fixedSize = Utils.GetFixedSize(reportItem, baseSize);

                    if (pageSize.Width < baseSize.Width || pageSize.Height < baseSize.Height)
                    {
                        if (baseSize.Height > pageSize.Height)
                            baseSize = new DesignSize(baseSize.Width, pageSize.Height);
                        if (baseSize.Width > pageSize.Width)
                            baseSize = new DesignSize(pageSize.Width, baseSize.Height);
                        itemDesigner.SetShadowProperty("ComponentSize", baseSize);
                    }
                    if (itemDesigner.ShadowProperties.Contains("FixedSize"))
                    {
                        if (pageSize.Width < fixedSize.Width || pageSize.Height < fixedSize.Height)
                        {
                            if (fixedSize.Height > pageSize.Height)
                                fixedSize = new DesignSize(fixedSize.Width, pageSize.Height);
                            if (fixedSize.Width > pageSize.Width)
                                fixedSize = new DesignSize(pageSize.Width, fixedSize.Height);
                            itemDesigner.SetShadowProperty("FixedSize", fixedSize);
                        }
                    }
                }
            }

            private DesignPoint GetDesignPoints(ReportItem item, FixedPageDesigner designer, DesignSize pageSize)
            {
                // Clamps the position using the item's fixed size. A negative coordinate becomes
                // zero, and an item that would cross the far edge is moved back so that it ends on
                // that edge. Example: on a 6in wide page, left 5in with width 2in becomes 4in. A
                // 7in wide item gets -1in, which the paste handler rejects.
                var baseSize = new DesignSize(item.Width, item.Height);
                var fixedSize = Utils.GetFixedSize(item, baseSize);
                Length posTop = item.Top;
                if (item.Top < designer.DesignerCultureService.ZeroLength)
                    posTop = designer.DesignerCultureService.ZeroLength;
                if (item.Top + fixedSize.Height > pageSize.Height)
                    posTop = pageSize.Height - fixedSize.Height;
                Length posLeft = item.Left;
                if (item.Left < designer.DesignerCultureService.ZeroLength)
                    posLeft = designer.DesignerCultureService.ZeroLength;
                if (item.Left + fixedSize.Width > pageSize.Width)
                    posLeft = pageSize.Width - fixedSize.Width;
                return new DesignPoint(posLeft, posTop);
            }

            [UICommand(TabPagesCommandSet, InsertPageCommandId, "UpdateInsertCommandStatus")]
            private CommandStatus OnInsertPage(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;

                // A true first parameter appends the page after the last one. Otherwise the new
                // page takes the selected tab's index and pushes that page one place to the right.
                bool inserBeforeSelected = false;
                try
                {
                    if (paramsIn != null && paramsIn.Count > 0)
                        inserBeforeSelected = Convert.ToBoolean(new ArrayList(paramsIn)[0]);
                }
                catch (InvalidCastException)
                {
                    Trace.TraceError("invalid parameter was specified to select command");
                    // The bad parameter is traced and the exception rethrown to the caller.
                    throw;
                }
                var insertAt = inserBeforeSelected ? _designer.FixedPage.Pages.Count : _designer.FplTabPagesService.SelectedTabIndex;
                // The tab is added before the page is inserted, and the new page is selected
                // afterwards so that the tab strip and the active page agree.
                _designer.FplTabPagesService.AddNewTab();
                _designer.InsertPage(insertAt);
                _designer.SelectPage(insertAt);

                return CommandStatus.NoError;
            }
            
            private CommandState UpdateInsertCommandStatus(int cookie)
            {
                // Visible and enabled both follow the InsertPage flag of the actions allowed by
                // the designer control.
                var allowInserPage = (DesignerControl.PageReportDesignerActions & PageReportDesignerActions.InsertPage) != 0;
                return new CommandState(allowInserPage, allowInserPage, false);
            }

            [UICommand(TabPagesCommandSet, SelectPageCommandId, "UpdateSelectCommandStatus")]
            private CommandStatus OnSelectPage(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                if (paramsIn != null && paramsIn.Count > 0)
                {
                    ArrayList paramsList = new ArrayList(paramsIn);

                    try
                    {
                        // The first parameter is the page index. An optional second parameter
                        // forces SelectPage to run even for the page that is already active.
                        int newIndex = Convert.ToInt32(paramsList[0]);
                        bool forceResize = paramsList.Count > 1 && Convert.ToBoolean(paramsList[1]);
                        if (_designer.ActivePageIndex != newIndex || forceResize)
                            _designer.SelectPage(newIndex);
                    }
                    catch (InvalidCastException)
                    {
                        Trace.TraceError("invalid parameter was specified to select command");
                        throw;
                    }
                }

                return CommandStatus.NoError;
            }

            private CommandState UpdateSelectCommandStatus(int cookie)
            {
                return new CommandState(true, false);
            }

            [UICommand(TabPagesCommandSet, DragDropPageCommandId, "UpdateDragDropCommandStatus")]
            private CommandStatus OnDragDropPage(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                if (paramsIn != null && paramsIn.Count > 0)
                {
                    ArrayList paramsList = new ArrayList(paramsIn);

                    try
                    {
                        // Two parameters are expected: the index of the dragged page, then the
                        // index it is dropped at.
                        int dragPageNumber = Convert.ToInt32(paramsList[0]);
                        int dropPageNumber = Convert.ToInt32(paramsList[1]);
                        _designer.DoDragDropPage(dragPageNumber, dropPageNumber);
                    }
                    catch (InvalidCastException)
                    {
                        Trace.TraceError("invalid parameter was specified to select command");
                        throw;
                    }
                }

                return CommandStatus.NoError;
            }

            private CommandState UpdateDragDropCommandStatus(int cookie)
            {
                return new CommandState(true, false);
            }

            [UICommand(TabPagesCommandSet, DeletePageCommandId, "UpdateDeletePageStatus")]
            private CommandStatus OnDeletePage(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                // The page to delete is taken from the tab strip's selection, not from
                // ActivePageIndex.
                var activePageNumber = _designer.FplTabPagesService.SelectedTabIndex;
                var count = _designer.FixedPage.Pages.Count;
                if (activePageNumber < 0 || activePageNumber >= count)
                {
                    Trace.TraceError("invalid page size");
                    return CommandStatus.NoError;
                }
                // The last remaining page is never deleted.
                if (count <= 1)
                {
                    Trace.TraceInformation("An attempt to delete remaining page");
                    return CommandStatus.NoError;
                }

                bool allowDelete = true;
                // A page with items is deleted only after the user confirms. An empty page is
                // deleted without asking.
                if (_designer.FixedPage.Pages[activePageNumber].ReportItems.Count > 0)
                    allowDelete = MessageBox.Show(CommonResources.FplDeletePage, CommonResources.FplDeletePageTitle,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;

                if (!allowDelete)
                    return CommandStatus.NoError;
                _designer.DeletePage(activePageNumber, pi =>
                {
                    _designer.SelectPage(pi);
                });
                // The descriptor is selected again after DeletePage has rebuilt the descriptors,
                // and then the tab is removed.
                SelectionService.SetSelectedComponents(new[] { _designer.ActivePageDescriptor });
                _designer.FplTabPagesService.RemoveTab(activePageNumber);
                return CommandStatus.NoError;
            }

            private CommandState UpdateDeletePageStatus(int cookie)
            {
                var pageCountAllowed = (DesignerControl.PageReportDesignerActions & PageReportDesignerActions.DeletePage) != 0;
                // Visibility follows the DeletePage flag; enabling also needs more than one page.
                var enabled =  pageCountAllowed && _designer.FixedPage.Pages.Count > 1;
                return new CommandState(pageCountAllowed, enabled, false);
                
            }

            [UICommand(TabPagesCommandSet, DuplicatePageCommandId, "UpdateDuplicateCommandStatus")]
            [UICommand(TabPagesCommandSet, DuplicatePageAfterCommandId, "UpdateDuplicateCommandStatus")]
            private CommandStatus OnDuplicatePage(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;

                // Both duplicate commands duplicate the page of the selected tab. DuplicatePage
                // inserts the copy right after its source in either case.
                var duplicateAt = _designer.FplTabPagesService.SelectedTabIndex;
                _designer.FplTabPagesService.AddNewTab();
                _designer.DuplicatePage(duplicateAt);

                return CommandStatus.NoError;
            }

            private CommandState UpdateDuplicateCommandStatus(int cookie)
            {
                var allowPageAdd = (DesignerControl.PageReportDesignerActions & PageReportDesignerActions.DuplicatePage) != 0;
                return new CommandState(allowPageAdd, allowPageAdd, false);
            }

            [UICommand(StandardCommandSet, AddSmartPanelCommandId)]
            [UICommand(TabPagesCommandSet, EditGroupingCommandId)]
            private CommandStatus OnEditAction(ICollection paramsIn, out ICollection paramsOut)
            {
                // The command id comes from the execution context, and without one the command is
                // reported unsupported.
                var cmdId = PeekExecutionContext() as CommandID;
                paramsOut = null;
                if (cmdId == null)
                {
                    return CommandStatus.UnsupportedCommand;
                }
                // The home and add-smart-panel ids target the home page, and edit-grouping targets
                // the grouping panel. CreateWizard switches on this target.
                if (cmdId.ID == AddSmartPanelCommandId || cmdId.ID == HomePageCommandId)
                {
                    _designer.SmartPanelTarget = SmartPanelPage.HomePage;
                }
                else if (cmdId.ID == EditGroupingCommandId)
                {
                    _designer.SmartPanelTarget = SmartPanelPage.GroupingPage;
                }

                // Shows the designer action UI for the component, if the site provides the
                // service.
                if (Component != null && Component.Site != null)
                {
                    var designerActionUIService =
                        Component.Site.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
                    designerActionUIService?.ShowUI(Component);
                }

                return CommandStatus.NoError;
            }

        }

        /// <summary>
        /// Starts as HomePage, the enum's first value. OnEditAction sets it, and CreateWizard reads
        /// it.
        /// </summary>
        private SmartPanelPage SmartPanelTarget { get; set; }

        private enum SmartPanelPage
        {
            HomePage,
            GroupingPage
        }

        internal IList<PageDescriptor> PageDescriptors
        {
            // Returns the field itself, so the result is null before initialisation and after
            // disposal.
            get { return _pageDescriptors; }
        }
    }
}
