/*
 * Keeps a Windows Forms layout control's child designer controls in step with the report items of
 * an RDL container. It also holds the add, remove, transfer, replace, z-order and bounds logic
 * that container designers share. The constructor subscribes to the items collection's ItemAdded
 * and ItemRemoved events, the layout control's ControlRemoved event and the designer host's
 * TransactionClosed event. Those handlers record undo units and rebuild the child controls through
 * UpdateVisuals, deferring a rebuild caused by a removal while a host transaction is open. Editing
 * methods change the model collection and let the events refresh the layout, raising veto-able
 * layout notifications to an optional designer service around each edit. The ICollection members
 * forward to the layout control's Controls collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Behavior.SizeMove;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.ReportsLibrary;
using GrapeCity.QuaveRen.Design.Tools;
using GrapeCity.QuaveRen.Export.Pdf;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.PageReportModel;
using Report = GrapeCity.QuaveRen.PageReportModel.Report;
using ReportItem = GrapeCity.QuaveRen.PageReportModel.ReportItem;
using Rectangle = System.Drawing.Rectangle;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    /// <summary>
    /// Encapsulates code that manipulates the ReportItems collection of a container along with code shared between container designers.
    /// </summary>
    internal sealed class ReportItemDesignerCollection : ICollection, IDisposable
    {
        /// <summary>
        /// Told of every item added to or removed from the container by the two ItemAdded and
        /// ItemRemoved handlers.
        /// </summary>
        private readonly CoreNotificationService _notificationService;
        /// <summary>
        /// Receives one ComponentUndoUnit per added or removed item, but only while CanAddUndoUnit
        /// allows it.
        /// </summary>
        private readonly UndoService _undoService;
        /// <summary>
        /// Optional; every use is guarded, and without it no glyph areas are invalidated after
        /// edits.
        /// </summary>
        private readonly BehaviorService _behaviorService;
        /// <summary>
        /// Optional; used to move the selection onto added, transferred or neighbouring items.
        /// </summary>
        private readonly ICoreSelectionTrackService _selectionService;
        /// <summary>
        /// Control whose Controls collection holds one designer control per displayed item; Count,
        /// the indexer, enumeration and CopyTo all read it directly.
        /// </summary>
        private readonly Control _layoutContainer;
        /// <summary>
        /// Model container whose ReportItems collection is the source of truth; the layout is
        /// rebuilt from it.
        /// </summary>
        private readonly IRdlContainer _reportComponentContainer;
        /// <summary>
        /// Consulted by CanAccept(object) so that a protected container accepts nothing.
        /// </summary>
        private readonly IMasterContentService _masterContentService;
        /// <summary>
        /// Set when an item is removed inside an open host transaction; Host_TransactionClosed
        /// clears it and runs the deferred UpdateVisuals.
        /// </summary>
        private bool _updateVisualsPending;

        /// <summary>
        /// With a null argument the constructor returns before any field is set or any event is
        /// attached, so the instance holds no container.
        /// </summary>
        public ReportItemDesignerCollection(Control layoutContainer, IRdlContainer reportComponentContainer)
        {
            if (layoutContainer == null || reportComponentContainer == null)
            {
                return;
            }

            _layoutContainer = layoutContainer;
            _reportComponentContainer = reportComponentContainer;
            // AttachEvents reads Host, which resolves IDesignerHost from the container's Site, so
            // the container must already be sited when this runs.
            AttachEvents();

            // Each service is resolved once; one that the site does not provide becomes null
            // through the as cast.
            _notificationService = _reportComponentContainer.Site.GetService(typeof(CoreNotificationService)) as CoreNotificationService;
            _undoService = _reportComponentContainer.Site.GetService(typeof(UndoService)) as UndoService;
            _behaviorService = _reportComponentContainer.Site.GetService(typeof(BehaviorService)) as BehaviorService;
            _selectionService = _reportComponentContainer.Site.GetService(typeof(ICoreSelectionTrackService)) as ICoreSelectionTrackService;
            _masterContentService = _reportComponentContainer.Site.GetService(typeof(IMasterContentService)) as IMasterContentService;
        }

        /// <summary>
        /// Initializes owned collection wrapper and fixes up visual properties of contained items (size and location).
        /// Should only be called after the container has been completely initialized.
        /// </summary>
        internal void UpdateVisuals()
        {
            // The order matters: the child controls are recreated first, and only then can each
            // control's display size and location be computed from its component.
            InitContainedReportItemsDisplay();
            UpdateContainedItemVisuals();
        }

        /// <summary>
        /// Brings the given items to the front or sends them to the back of the container's ZIndex
        /// order. Entries that are not ReportItem are ignored, and false is returned only for null
        /// arguments.
        /// </summary>
        internal static bool MoveItems(IRdlContainer container, ICollection items, bool front)
        {
            if (items == null || container == null)
            {
                return false;
            }

            // ToArray fixes the processing order; for a move to the front each item gets one above
            // the current maximum, so the last item in the list ends up topmost.
            ReportItem[] designers = items.OfType<ReportItem>().ToArray();
            // Before sending items back, enough low indices are freed so each can take a distinct
            // index below the current minimum without going negative.
            if (!front)
                EnsureFreeLowZIndices(container, designers.Length);

            foreach (ReportItem item in designers)
                AdjustZorder(container, item, front);

            return true;
        }

        /// <summary>
        /// Shifts every item's ZIndex up so that at least requiredZIndexCount values below the
        /// minimum are free. The container must hold at least one item, since Min over an empty
        /// sequence throws. Example: indices {0, 2} with a count of 2 give a shift of 2 - 0 = 2,
        /// producing {2, 4}, after which AdjustZorder can hand out 1 and then 0.
        /// </summary>
        internal static void EnsureFreeLowZIndices(IRdlContainer container, int requiredZIndexCount)
        {
            var minIndex = container.ReportItems.Select(i => i.ZIndex).Min();
            if (requiredZIndexCount > minIndex)
            {
                container.ReportItems.ForEach(reportItem =>
                {
                    // The shift equals requiredZIndexCount minus the old minimum, so the new
                    // minimum is exactly requiredZIndexCount.
                    SetZIndex(reportItem, reportItem.ZIndex + requiredZIndexCount - minIndex);
                });
            }
        }

        /// <summary>
        /// Inserts the designer's control so that the Controls order mirrors ZIndex: a higher
        /// ZIndex sits at a lower child index, which is nearer the front in Windows Forms. Example:
        /// children with ZIndex 5, 3 and 1 at indices 0 to 2 and a new designer with ZIndex 2
        /// appended at index 3. The scan from the end skips ZIndex 1, stops at ZIndex 3 at index 1,
        /// and moves the new control to index 2.
        /// </summary>
        internal void AddToLayoutContainer(ReportItemDesigner designer)
        {
            if (designer == null || designer.ReportItem == null)
                return;
            _layoutContainer.Controls.Add(designer);
            // Scans from the back-most control toward the front for the first other designer whose
            // ZIndex is not below the new one.
            for (var i = _layoutContainer.Controls.Count - 1; i >= 0; i--)
            {
                var d = _layoutContainer.Controls[i] as ReportItemDesigner;
                if (d != null && d.ReportItem != null && d != designer &&
                    d.ReportItem.ZIndex >= designer.ReportItem.ZIndex)
                {
                    // The new control is moved only when the matching control is not already the
                    // last one.
                    if (i < _layoutContainer.Controls.Count - 1)
                        _layoutContainer.Controls.SetChildIndex(designer, i + 1);
                    return;
                }
            }

            // Reached when no other designer has an equal or higher ZIndex. The new control is
            // brought to the front, except that a ZIndex of 0 leaves it where Controls.Add placed
            // it.
            if (designer.ReportItem.ZIndex != 0)
                _layoutContainer.Controls.SetChildIndex(designer, 0);
        }

        /// <summary>
        /// Discards all child controls and recreates one per model item through the designer
        /// factory, then gives focus back to the control that held it.
        /// </summary>
        private void InitContainedReportItemsDisplay()
        {
            // Focus is captured before Clear because the focused control may be among those
            // removed.
            bool hasFocus = Utils.HasFocusedControl(_layoutContainer, out Control focusedControl);
            _layoutContainer.Controls.Clear();

            if (_reportComponentContainer == null || _reportComponentContainer.ReportItems == null)
            {
                return;
            }

            // Without a designer factory the layout stays empty after the Clear above.
            IReportDesignerFactory reportDesignerFactory = _reportComponentContainer.Site.GetService(typeof(IReportDesignerFactory)) as IReportDesignerFactory;
            if (reportDesignerFactory == null)
            {
                return;
            }

            foreach (ReportItem reportItem in _reportComponentContainer.ReportItems)
            {
                // Items whose designer is not a ReportItemDesigner get no control, so Count can be
                // smaller than the number of model items.
                if ((reportDesignerFactory.GetDesigner(reportItem) is ReportItemDesigner itemDesigner))
                {
                    AddToLayoutContainer(itemDesigner);
                }
            }

            if (hasFocus && focusedControl != null)
                focusedControl.Focus();
        }

        /// <summary>
        /// Converts each component's stored left, top, width and height into display pixels and
        /// applies them to its control. Every child control must be a ReportComponentDesigner,
        /// since the foreach casts each one.
        /// </summary>
        internal void UpdateContainedItemVisuals()
        {
            foreach (ReportComponentDesigner itemDesigner in _layoutContainer.Controls)
            {
                itemDesigner.Size = itemDesigner.ConversionService.ToDisplaySize(
                    itemDesigner.ComponentWidth, itemDesigner.ComponentHeight);
                itemDesigner.Location = itemDesigner.ConversionService.ToDisplayPoint(
                    itemDesigner.ComponentLeft, itemDesigner.ComponentTop);
            }
        }

        /// <summary>
        /// Resolved from the container's Site on first use and cached in _host; while the site
        /// returns null it is queried again on the next access.
        /// </summary>
        private IDesignerHost Host
        {
            get
            {
                if (_host == null)
                {
                    _host = _reportComponentContainer.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
                }
                return _host;
            }
        }

        /// <summary>
        /// Yields null for a child control that is not a ReportItemDesigner.
        /// </summary>
        public ReportItemDesigner this[int index] => _layoutContainer.Controls[index] as ReportItemDesigner;

        /// <summary>
        /// Checks only the layout controls, not the model collection.
        /// </summary>
        public bool Contains(ReportItemDesigner designer)
        {
            return _layoutContainer.Controls.Contains(designer);
        }

        /// <summary>
        /// Removes only the control; the model item stays, and the ControlRemoved event clears the
        /// control's glyphs from the adorner through DesignerRemoved.
        /// </summary>
        public void Remove(ReportItemDesigner designer)
        {
            _layoutContainer.Controls.Remove(designer);
        }

        /// <summary>
        /// Add new item to container.
        /// </summary>
        public ReportItem Add(Type reportItemType)
        {
            // Delegates with default location and size to the overload that creates the item and
            // runs designer initialization.
            return Add(reportItemType, default(DesignPoint), default(DesignSize));
        }

        /// <summary>
        /// Check if container (page designer or one of the containers belonging to it) can accept specified instance of report item
        /// Due to schema rules certain report items types can't be nested and must be allowed or disallowed based on hierarchy
        /// </summary>
        public CompositionCapabilities CanAccept(object data)
        {
            if (data == null || Utils.IsItemProtected(_masterContentService, _reportComponentContainer))
                return new CompositionCapabilities(false);
            if (data is ReportItem)
                return new CompositionCapabilities(CanAccept(data as ReportItem));
            if (data is Type)
                return new CompositionCapabilities(CanAccept(data as Type));
            if (data is PageReportItem)
                return new CompositionCapabilities(CanAccept(data as PageReportItem));

            if (data is DataObjectNavigator navigator)
            {
                if (navigator.ObjectCategory == DataObjectNavigator.Category.ReportData)
                    return new CompositionCapabilities(true);
                if (navigator.ObjectCategory == DataObjectNavigator.Category.ReportItem)
                    return new CompositionCapabilities(CanAccept(navigator.ObjectType));
                if (navigator.ObjectCategory == DataObjectNavigator.Category.ReportsLibraryReportItem)
                {
                    // For this category SerializedData must be a PageReportItem, or the explicit
                    // cast throws InvalidCastException.
                    var pageReportItem = (PageReportItem)navigator.SerializedData;
                    return new CompositionCapabilities(CanAccept(pageReportItem));
                }
                else if (navigator.GetObject() is GlyphCollection selectionGlyphs)
                    return new CompositionCapabilities(selectionGlyphs.Cast<Glyph>().
                        All(glyph => glyph.Component != null && (bool)CanAccept((object)glyph.Component)));
            }
            return new CompositionCapabilities(false);
        }

        /// <summary>
        /// Checks a library item. A non-remote item is refused in a server report. Outside a page
        /// header or footer anything else passes. Inside one, the listed data-region and chart-like
        /// types are refused, and every nested child must pass the same test.
        /// </summary>
        private bool CanAccept(PageReportItem item)
        {
            Report report = ((PageReport)Host.RootComponent).Report;
            if (!item.IsRemote && report.IsServerReport())
                return false;
            if (!IsInHeaderFooter(_reportComponentContainer))
                return true;

            switch (item.Type)
            {
                case @"TableOfContents":
                case @"Chart":
                case @"List":
                case @"Matrix":
                case @"BandedList":
                case @"Tablix":
                case @"Table":
                case @"Calendar":
                case @"Bullet":
                case @"Sparkline":
                    return false;
            }
            // Recursion means a disallowed type nested at any depth rejects the whole library
            // item.
            return item.Children.OfType<PageReportItem>().All(CanAccept);
        }

        /// <summary>
        /// Accepts a model item when its own type or its designer's type is allowed here and every
        /// nested item of a container item passes recursively. The item must also fit within the
        /// container designer's MaximalSize.
        /// </summary>
        public bool CanAccept(ReportItem reportItem)
        {
            ReportItemDesigner designer = Host.GetDesigner(reportItem) as ReportItemDesigner;
            // The type test passes when either the item's own type or its designer's type is
            // accepted, so one of the two is enough.
            if (reportItem == null || (!CanAccept(reportItem.GetType()) && (designer == null || !CanAccept(designer.GetType()))))
            {
                return false;
            }

            IRdlContainer container = reportItem as IRdlContainer;
            if (container != null)
            {
                foreach (ReportItem ri in container.ReportItems)
                {
                    if (!CanAccept(ri))
                    {
                        return false;
                    }
                }
            }

            // An item without a designer skips the size check and is accepted.
            if (designer == null)
                return true;

            DesignSize componentSize = new DesignSize(designer.ComponentWidth, designer.ComponentHeight);

            ReportComponentDesigner containerDesigner = Host.GetDesigner(_reportComponentContainer) as ReportComponentDesigner;
            if (containerDesigner != null)
            {
                DesignSize maximalSize = containerDesigner.MaximalSize;
                // Unlike Resize and the private Add, the full MaximalSize is used here, without
                // subtracting the item's position.
                DesignSize leftSpace = new DesignSize(maximalSize.Width, maximalSize.Height);
                componentSize = Utils.RestrictAtMaxSize(componentSize, leftSpace);

                // If restriction shrank either dimension, the item is larger than the container
                // can ever hold and is refused.
                if (componentSize.Width < designer.ComponentWidth || componentSize.Height < designer.ComponentHeight)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Outside a page header or footer every type is accepted; inside one only the types Utils
        /// allows.
        /// </summary>
        public bool CanAccept(Type componentType)
        {
            return !IsInHeaderFooter(_reportComponentContainer) || Utils.IsItemAllowedInHeaderFooter(componentType);
        }

        private IARDesignerService _eudService;
        /// <summary>
        /// Resolved from the host on first use and cached; when the host does not provide it, no
        /// layout notifications are raised and every change counts as approved.
        /// </summary>
        private IARDesignerService EUDService => _eudService ?? (_eudService = Host.GetService(typeof(IARDesignerService)) as IARDesignerService);

        /// <summary>
        /// Gives the designer service a chance to veto a change by clearing the ref flag. Approval
        /// defaults to true, and every caller abandons its edit when false comes back.
        /// </summary>
        private bool RaiseLayoutChanging(LayoutChangeType changeType, string name, object value)
        {
            bool approved = true;
            if (EUDService != null)
                EUDService.OnLayoutChanging(changeType, SelectionType.Control, name, value, null, string.Empty, string.Empty, ref approved);
            return approved;
        }
        /// <summary>
        /// Sent only after the model change has been made, and only for changes whose
        /// RaiseLayoutChanging call approved them.
        /// </summary>
        private void RaiseLayoutChanged(LayoutChangeType changeType)
        {
            if (EUDService != null)
                EUDService.OnLayoutChanged(changeType);
        }

        /// <summary>
        /// Keeps the component's current width and height and does not apply designer defaults.
        /// </summary>
        internal bool Add(ReportItem component, DesignPoint location)
        {
            return Add(component, location, new DesignSize(component.Width, component.Height));
        }

        /// <summary>
        /// Creates an item of the given type and adds it with initializeDesigner set, so the new
        /// designer applies its defaults. Returns null when the type is not allowed here, creation
        /// fails, or the private Add refuses.
        /// </summary>
        public ReportItem Add(Type reportItemType, DesignPoint location, DesignSize size)
        {
            if (!CanAccept(reportItemType))
            {
                Trace.TraceError("Can't add report item '{0}' to this container", Convert.ToString(reportItemType));
                return null;
            }

            var item = Utils.CreateReportItem(Host, reportItemType);
            if (item == null)
                return null;

            if (Add(item, location, size, true))
                return item;

            return null;
        }

        /// <summary>
        /// Returns the item designer's size clipped to the space left between the item's position
        /// and the container's MaximalSize. It sets nothing on the item. With no designer for the
        /// item it returns default(DesignSize).
        /// </summary>
        internal DesignSize Resize(ReportItem item)
        {
            ReportItemDesigner itemDesigner = Host.GetDesigner(item) as ReportItemDesigner;
            if (itemDesigner == null)
            {
                return default(DesignSize);
            }

            DesignSize componentSize = new DesignSize(itemDesigner.ComponentWidth, itemDesigner.ComponentHeight);

            ReportComponentDesigner containerDesigner = Host.GetDesigner(_reportComponentContainer) as ReportComponentDesigner;
            if (containerDesigner != null)
            {
                DesignSize maximalSize = containerDesigner.MaximalSize;
                // Example: MaximalSize 8in wide with the item at Left 6in leaves 2in of width for
                // the restriction.
                DesignSize leftSpace = new DesignSize(maximalSize.Width - item.Left, maximalSize.Height - item.Top);
                componentSize = Utils.RestrictAtMaxSize(componentSize, leftSpace);
            }
            return componentSize;
        }

        /// <summary>
        /// Removes a model item from this container and tidies the display. A null item throws. An
        /// item not in this container, one without a designer or a parent designer, or a vetoed
        /// change returns false. Undo, notification and the layout rebuild follow from the
        /// ItemRemoved event fired by the collection removal.
        /// </summary>
        public bool Remove(ReportItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            if (!_reportComponentContainer.ReportItems.Contains(item))
            {
                Trace.TraceError("Remove failed: Item '{0}' is not in report items collection", item);
                return false;
            }
            ReportItemDesigner designer = Host.GetDesigner(item) as ReportItemDesigner;
            if (designer == null)
                return false;
            ReportComponentDesigner parentDesigner = designer.Parent;
            if (parentDesigner == null)
                return false;
            if (!RaiseLayoutChanging(LayoutChangeType.ControlDelete, item.Name, null))
                return false;

            // The glyph outline is read while the designer is still in place, so the area it
            // covered can be repainted afterwards; without a behavior service it is an empty
            // rectangle.
            Rectangle invalidRect = _behaviorService?.GetAllGlyphsOutline(designer) ?? new Rectangle();

            _reportComponentContainer.ReportItems.Remove(item);
            Utils.RemoveLocalizedResources(item);

            RaiseLayoutChanged(LayoutChangeType.ControlDelete);

            if (_behaviorService != null)
            {
                // The repaint area is the union of the removed item's outline and the parent's
                // clip bounds, widened by the selection frame so that frame edges are cleared too.
                invalidRect = Rectangle.Union(invalidRect, parentDesigner.ControlGlyph.ClipBounds);
                invalidRect.Inflate(ControlBodyGlyph.SelectionFrameSize);
                _behaviorService.Invalidate(invalidRect);
            }

            // The selection moves to a neighbour only when the removed item was the single
            // selected component.
            if (_selectionService != null &&
                _selectionService.SelectionCount == 1 &&
                _selectionService.PrimarySelection == item)
            {
                IComponent componentForSelection = GetComponentForSelection(parentDesigner);
                _selectionService.SetSelectedComponents(new[] { componentForSelection }, SelectionTypes.Replace);
            }

            return true;
        }

        /// <summary>
        /// Picks what to select after a removal. A container designer with children yields its
        /// first active child, or null. A composite designer yields the last active item across its
        /// container glyphs, falling back to its own component. Any other designer yields its
        /// component when active, else null.
        /// </summary>
        private IComponent GetComponentForSelection(IDesigner designer)
        {
            if (designer is IReportItemContainerDesigner containerDesigner &&
                containerDesigner.Designers != null && containerDesigner.Designers.Count > 0)
            {
                return containerDesigner.Designers.OfType<ReportItemDesigner>().Select(y => y.Component).
                    FirstOrDefault(x => Utils.IsActiveItem(x as ReportItem));
            }
            var compositeDesigner = designer as CompositeReportItemDesignerBase;
            if (compositeDesigner == null)
                return Utils.IsActiveItem(designer.Component as ReportItem) ? designer.Component : null;
            List<ReportItem> componentsForSelection = compositeDesigner.ContainerGlyphs.OfType<ContainerGlyph>().
                SelectMany(g => g.Container.ReportItems).Where(x => Utils.IsActiveItem(x)).ToList();

            return componentsForSelection.Count <= 0 ? compositeDesigner.Component : componentsForSelection.Last();
        }

        /// <summary>
        /// Copies the layout's child controls, in child-index order, into the typed array.
        /// </summary>
        public void CopyTo(ReportItemDesigner[] designers, int index)
        {
            _layoutContainer.Controls.CopyTo(designers, index);
        }


        /// <summary>
        /// Add copies of the passed collection of report items to this panel.
        /// </summary>
        internal bool TransferItems(ReportItemCollection reportItems, Point shiftedCoordinates, bool moveOrCopy)
        {
            if (reportItems == null)
            {
                throw new ArgumentNullException(nameof(reportItems));
            }

            if (reportItems.Count == 0 || reportItems[0].Parent == null)
            {
                return false;
            }

            // Only the first item's parent is looked up, so all items are expected to come from
            // that one container.
            IReportItemCompositeDesigner currentContainerDesigner = Utils.GetParentContainerDesigner(Host, reportItems[0]);
            if (currentContainerDesigner == null)
            {
                Trace.TraceError("Failed to find current container designer");
                return false;
            }

            foreach (ReportItem item in reportItems)
            {
                // Null entries, items without a ReportItemDesigner and vetoed items are skipped
                // without stopping the loop.
                if (item == null)
                    continue;

                ReportItemDesigner itemDesigner = Host.GetDesigner(item) as ReportItemDesigner;
                if (itemDesigner == null)
                    continue;

                // Read before the item is deleted or copied, from the source designer's glyph in
                // display pixels.
                Point oldLocation = itemDesigner.ControlGlyph.Bounds.Location;

                ReportItem newInstance;
                SerializedLocalizationResources resources = null;
                Dictionary<string, ReportItem> map = null;

                if (moveOrCopy)
                {
                    newInstance = item;
                    if (!RaiseLayoutChanging(LayoutChangeType.ControlAdd, newInstance.Name, newInstance))
                    {
                        continue;
                    }
                    // Captured before Delete so the resources can be re-applied once the same
                    // instance has been added here.
                    resources = Utils.GetSerializedLocalizationResources(item);
                    map = Utils.GetItemsMapForLocalizationResources(resources, newInstance);
                    currentContainerDesigner.Delete(item);
                }
                else
                {
                    newInstance = Utils.CopyItemRecursively(item);
                    if (newInstance == null || !RaiseLayoutChanging(LayoutChangeType.ControlAdd, newInstance.Name, newInstance))
                    {
                        continue;
                    }
                }

                // Example: a glyph at (300, 200) with shiftedCoordinates (100, 50) gives (200,
                // 150) in display pixels.
                Point newLocation = new Point(oldLocation.X - shiftedCoordinates.X, oldLocation.Y - shiftedCoordinates.Y);
                DesignPoint pasteLocation;
                // With snapping to lines the pixel position is converted to exact twips in the
                // original units; otherwise it is snapped to the grid.
                if (Utils.GetService<IDesignSurfaceConstraintsService>(itemDesigner.ControlGlyph.Component.Site,
                    "Unable to retrieve IDesignSurfaceConstraintsService").IsSnappingToLine)
                {
                    Length designLeft = Length.FromTwips(itemDesigner.ConversionService.XToDesignTwips(newLocation.X), itemDesigner.ComponentLeft.OriginalUnit);
                    Length designTop = Length.FromTwips(itemDesigner.ConversionService.YToDesignTwips(newLocation.Y), itemDesigner.ComponentTop.OriginalUnit);
                    pasteLocation = new DesignPoint(designLeft, designTop);
                }
                else
                {
                    pasteLocation = itemDesigner.ConversionService.ToGridPoint(newLocation);
                }
                // The source designer validates the position before it is written to the new
                // instance.
                DesignPoint validatedLocation = itemDesigner.ValidateComponentLocation(pasteLocation);
                newInstance.Left = validatedLocation.Left;
                newInstance.Top = validatedLocation.Top;

                var addedItemDesigner = Host.GetDesigner(_reportComponentContainer) as ReportComponentDesigner;
                // For fixed-page layout reports the item is pulled back so its right and bottom
                // edges stay within MaximalSize; example: MaximalSize 8in wide, item 3in wide at
                // Left 6in, Left becomes 5in.
                if (addedItemDesigner != null && Utils.IsFplReport(addedItemDesigner.Component))
                {
                    DesignSize designSize = addedItemDesigner.MaximalSize;
                    if (newInstance.Left + newInstance.Width > designSize.Width)
                        newInstance.Left = designSize.Width - newInstance.Width;
                    if (newInstance.Top + newInstance.Height > designSize.Height)
                        newInstance.Top = designSize.Height - newInstance.Height;
                }

                // GetNextZindex returns 0 for an empty container, in which case the item keeps its
                // own ZIndex.
                int nextZindex = GetNextZindex(_reportComponentContainer);
                if (nextZindex > 0)
                    newInstance.ZIndex = nextZindex;
                // Adding fires ItemAdded, which grows the bounds, records undo and rebuilds the
                // layout.
                _reportComponentContainer.ReportItems.Add(newInstance);

                // Looked up again for the instance now in this container; for a copy this is the
                // new item's designer, not the source's.
                itemDesigner = Host.GetDesigner(newInstance) as ReportItemDesigner;

                if (moveOrCopy)
                {
                    Utils.ApplyLocalizationResources(resources, newInstance, map);
                }

                if (itemDesigner != null)
                {
                    itemDesigner.SynchronizeWithDesigner();
                    // Reported as a move for moves and an add for copies, and only when a designer
                    // was found.
                    RaiseLayoutChanged(moveOrCopy ? LayoutChangeType.ControlMove : LayoutChangeType.ControlAdd);
                }
            }

            // When the contents' bounding box does not make the container grow, EnsureBounds
            // returns false and the layout's adorner area is repainted instead.
            GetMinimalBounds(out DesignPoint pos, out DesignSize siz);
            if (!EnsureBounds(pos, siz))
            {
                // even after performing paste operation a container could remain the same size
                // so that the width of moved/copied item(s) could exceed the width of a layout control
                // to avoid half-drawn elements it is neccessary to invalidate a default adorner window
                if (_behaviorService != null)
                    _behaviorService.Invalidate(_behaviorService.ControlRectInAdornerWindow(_layoutContainer));
            }

            if (_selectionService != null)
            {
                // Selects the items of the passed collection, replacing the current selection.
                _selectionService.SetSelectedComponents(reportItems, SelectionTypes.Replace);
            }

            return true;
        }

        /// <summary>
        /// Returns the designer control's current Location in display pixels, or Point.Empty when
        /// the item has no ReportItemDesigner; containerOffset is always Point.Empty.
        /// </summary>
        public Point GetDesignerPosition(ReportItem item, out Point containerOffset)
        {
            containerOffset = Point.Empty;
            ReportItemDesigner itemDesigner = Host.GetDesigner(item)
                as ReportItemDesigner;
            if (itemDesigner == null)
            {
                return Point.Empty;
            }

            containerOffset = Point.Empty;
            return itemDesigner.Location;
        }

        /// <summary>
        /// Unlike GetDesignerPosition, computes the display point from the component's stored Left
        /// and Top, so the two differ whenever the control has not been synchronized with its
        /// component.
        /// </summary>
        public Point GetComponentPosition(ReportItem item, out Point containerOffset)
        {
            containerOffset = Point.Empty;
            ReportItemDesigner itemDesigner = Host.GetDesigner(item)
                as ReportItemDesigner;
            if (itemDesigner == null)
            {
                return Point.Empty;
            }

            containerOffset = Point.Empty;
            return itemDesigner.ConversionService.ToDisplayPoint(itemDesigner.ComponentLeft,
                        itemDesigner.ComponentTop);
        }

        /// <summary>
        /// Does nothing unless the item is in this container, has a ReportItemDesigner and that
        /// designer is one of the layout's controls. Only the requested parts are recomputed from
        /// the component, and Bounds is assigned once.
        /// </summary>
        public void RePositionInContainer(ReportItem item, bool updateLocation, bool updateSize)
        {
            if (!_reportComponentContainer.ReportItems.Contains(item) ||
                !(Host.GetDesigner(item) is ReportItemDesigner itemDesigner) ||
                !_layoutContainer.Controls.Contains(itemDesigner))
                return;

            Rectangle updatedBounds = itemDesigner.Bounds;
            if (updateLocation)
                updatedBounds.Location = itemDesigner.ConversionService.ToDisplayPoint(itemDesigner.ComponentLeft, itemDesigner.ComponentTop);

            if (updateSize)
                updatedBounds.Size = itemDesigner.ConversionService.ToDisplaySize(itemDesigner.ComponentWidth, itemDesigner.ComponentHeight);

            itemDesigner.Bounds = updatedBounds;
        }

        /// <summary>
        /// Swaps a model item for another. An old instance not in this container throws
        /// ArgumentException before anything changes. Either argument may be null: null old means
        /// add only, null new means remove and destroy only.
        /// </summary>
        public void ReplaceItem(ReportItem oldInstance, ReportItem newInstance)
        {
            if (oldInstance != null)
            {
                if (!_reportComponentContainer.ReportItems.Contains(oldInstance))
                {
                    throw new ArgumentException(@"Container doesn't have the specified instance", nameof(oldInstance));
                }
                _reportComponentContainer.ReportItems.Remove(oldInstance);
                // The item counts as changed when there is no replacement or the type or Name
                // differs; the flag is handed to DestroyRecursively.
                var itemChanged = newInstance == null || oldInstance.GetType() != newInstance.GetType() || oldInstance.Name != newInstance.Name;
                Utils.DestroyRecursively(Host, oldInstance, null, itemChanged);
            }

            if (newInstance != null)
            {
                // The new instance is sited before it enters the collection, so the ItemAdded
                // handler finds its designer.
                Utils.SiteReportComponent(Host, newInstance);
                _reportComponentContainer.ReportItems.Add(newInstance);
            }
        }

        /// <summary>
        /// Grows the container to hold the bounding box of its items; EnsureBounds ignores the
        /// result when validation is suppressed.
        /// </summary>
        internal void ValidateBounds()
        {
            GetMinimalBounds(out var pos, out var siz);
            EnsureBounds(pos, siz);
        }

        /// <summary>
        /// Runs the recursive size check only for its side effect of enlarging the container
        /// designer; the computed values are discarded.
        /// </summary>
        internal void EnsureBounds()
        {
            EnsureBounds(out var pos, out var siz);
        }

        /// <summary>
        /// Called when there's a need to calculate current size restrictions in container.
        /// </summary>
        /// <param name="location">Pass this to EnsureBounds</param>
        /// <param name="size">Pass this to EnsureBounds</param>
        internal void EnsureBounds(out DesignPoint location, out DesignSize size)
        {
            // A container that is a report item starts from its own rectangle; any other container
            // starts from zero location and size.
            if (_reportComponentContainer is ReportItem rt)
            {
                location = new DesignPoint(rt.Left, rt.Top);
                size = new DesignSize(rt.Width, rt.Height);
            }
            else
            {
                location = new DesignPoint();
                size = new DesignSize();
            }

            var containerDesigner = Host.GetDesigner(_reportComponentContainer) as ReportComponentDesigner;
            if (containerDesigner == null)
                return;

            foreach (var item in _reportComponentContainer.ReportItems)
            {
                IReportItemContainerDesigner itemDesigner = Host.GetDesigner(item) as IReportItemContainerDesigner;
                DesignPoint itemPos;
                DesignSize itemSize;
                if (itemDesigner != null && itemDesigner.Designers != null)
                {
                    // Nested container items contribute the extent their own collection computes,
                    // recursing down the tree.
                    itemDesigner.Designers.EnsureBounds(out itemPos, out itemSize);
                }
                else
                {
                    itemPos = new DesignPoint(item.Left, item.Top);
                    itemSize = new DesignSize(item.Width, item.Height);
                }
                // The size is compared with item right and bottom edges measured from the
                // container origin, and each dimension only ever grows.
                if (size.Width < itemPos.Left + itemSize.Width || size.Height < itemPos.Top + itemSize.Height)
                {
                    size = new DesignSize(size.Width >= itemPos.Left + itemSize.Width ? size.Width : itemPos.Left + itemSize.Width,
                        size.Height >= itemPos.Top + itemSize.Height ? size.Height : itemPos.Top + itemSize.Height);
                }
            }

            // cases when there're no items outside calculated size, but container size is too small
            // can occur after caption was added or font was changed
            if (containerDesigner.ComponentHeight < size.Height ||
                containerDesigner.ComponentWidth < size.Width)
            {
                size = new DesignSize(containerDesigner.ComponentWidth < size.Width ? size.Width : containerDesigner.ComponentWidth,
                    containerDesigner.ComponentHeight < size.Height ? size.Height : containerDesigner.ComponentHeight);
                // in order to avoid redundant ShrinkToContent call which
                // occurs when resulting size differs from ComponentSize property value
                containerDesigner.SetShadowProperty("ComponentSize", size);
                containerDesigner.SynchronizeWithComponent();
            }
        }

        /// <summary>
        /// Grows the container so a child at location with size fits, returning true only when it
        /// changed. It is skipped during suppressed validation or undo, at the top level, for
        /// non-container designers, or when the glyph refuses auto-resize. Example: location (1in,
        /// 0.5in) and size (2in, 1in) need 3in by 1.5in, so a 2.5in by 2in container becomes 3in by
        /// 2in.
        /// </summary>
        internal bool EnsureBounds(DesignPoint location, DesignSize size)
        {
            if (SuppressValidation)
                return false;
            if (_reportComponentContainer.Parent == null)
            {
                return false;
            }

            ReportComponentDesigner containerDesigner = Host.GetDesigner(_reportComponentContainer) as ReportComponentDesigner;
            if (containerDesigner == null)
                return false;
            if (!(containerDesigner is IReportItemContainerDesigner) || (containerDesigner is ReportItemDesigner &&
                containerDesigner.ControlGlyph != null && containerDesigner.ControlGlyph.Behavior != null &&
                !containerDesigner.ControlGlyph.Behavior.CanAutoResizeGlyph(containerDesigner.ControlGlyph)))
                return false;

            // Negative sizes count as zero, so a child never requires less than its own position.
            Length minHeight = location.Top + Length.FromTwips(Math.Max(0f, size.Height.ToTwips()), size.Height.OriginalUnit);
            Length minWidth = location.Left + Length.FromTwips(Math.Max(0f, size.Width.ToTwips()), size.Width.OriginalUnit);
            if (containerDesigner.ComponentHeight >= minHeight && containerDesigner.ComponentWidth >= minWidth)
                return false;

            var height = containerDesigner.ComponentHeight < minHeight ? minHeight : containerDesigner.ComponentHeight;
            var width = containerDesigner.ComponentWidth < minWidth ? minWidth : containerDesigner.ComponentWidth;
            size = new DesignSize(width, height);

            // Growth past MaximalSize is absorbed by moving the container left or up by the
            // excess; example: MaximalSize 8in wide, new width 9in and Left 2in gives Left 1in.
            DesignSize maximumSize = containerDesigner.MaximalSize;
            if (maximumSize != DesignSize.Empty && (size.Width > maximumSize.Width || size.Height > maximumSize.Height))
            {
                Length left = containerDesigner.ComponentLeft;
                Length top = containerDesigner.ComponentTop;
                if (size.Width > maximumSize.Width)
                {
                    left -= (size.Width - maximumSize.Width);
                    // If the shift would put the container at a negative position, nothing is
                    // changed and false is returned.
                    if (left.ToTwips() < 0)
                        return false;
                }

                if (size.Height > maximumSize.Height)
                {
                    top -= (size.Height - maximumSize.Height);
                    if (top.ToTwips() < 0)
                        return false;
                }
                containerDesigner.SetShadowProperty("ComponentLocation", new DesignPoint(left, top));
            }

            containerDesigner.SetShadowProperty("ComponentSize", size);

            // The owning composite designer is told the new bounds so its own container can grow
            // in turn.
            if (_reportComponentContainer is ReportItem compositeItem)
            {
                IReportItemCompositeDesigner ownerContainerDesigner = Host.GetDesigner(compositeItem.Parent)
                    as IReportItemCompositeDesigner;
                ownerContainerDesigner?.SetBounds(new DesignPoint(compositeItem.Left, compositeItem.Top), size);
            }

            return true;
        }

        /// <summary>
        /// Method handles notification coming from child items when their bounds (size and/or position) are being updated.
        /// Method should ensure that the current items fits into the bounds specified and call its parent container if required (e.g. if its own bounds changes).
        /// </summary>
        /// <param name="childItem">Report item that is being notified about its parent's bounds update. The same report item that owns this design collection.</param>
        /// <param name="location">Current location of the child item within its parent container in twips.</param>
        /// <param name="size">Current size of the child item with all its components and margins in twips.</param>
        internal void NotifyChildBoundsUpdate(ReportItem childItem, DesignPoint location, DesignSize size)
        {
            if (_reportComponentContainer.Parent == null)
                return;

            ReportComponentDesigner containerDesigner = Host.GetDesigner(_reportComponentContainer) as ReportComponentDesigner;
            if (containerDesigner == null)
                return;
            if (!(containerDesigner is IReportItemContainerDesigner) || (containerDesigner is ReportItemDesigner &&
                containerDesigner.ControlGlyph != null && containerDesigner.ControlGlyph.Behavior != null &&
                !containerDesigner.ControlGlyph.Behavior.CanAutoResizeGlyph(containerDesigner.ControlGlyph)))
                return;
            var minHeight = location.Top + Length.FromTwips(Math.Max(0f, size.Height.ToTwips()), size.Height.OriginalUnit);
            var minWidth = location.Left + Length.FromTwips(Math.Max(0f, size.Width.ToTwips()), size.Width.OriginalUnit);
            if (containerDesigner.ComponentHeight >= minHeight && containerDesigner.ComponentWidth >= minWidth)
                return;

            var height = containerDesigner.ComponentHeight < minHeight ? minHeight : containerDesigner.ComponentHeight;
            var width = containerDesigner.ComponentWidth < minWidth ? minWidth : containerDesigner.ComponentWidth;
            // The assignment inside the call also updates size, which is then forwarded to the
            // owning designer.
            containerDesigner.SetShadowProperty("ComponentSize", size = new DesignSize(width, height));

            if (!(_reportComponentContainer is ReportItem compositeItem))
                return;
            // When the item's parent has no composite designer, the container designer's own
            // Parent is tried.
            IReportItemCompositeDesigner ownerContainerDesigner = Host.GetDesigner(compositeItem.Parent) as IReportItemCompositeDesigner ?? containerDesigner.Parent as IReportItemCompositeDesigner;
            ownerContainerDesigner?.NotifyChildBoundsUpdate(compositeItem, new DesignPoint(compositeItem.Left, compositeItem.Top), size);
        }

        /// <summary>
        /// Expands the bounds size to accommodate child designers
        /// Use to accommodate bounds selection container having child designers negative locations
        /// </summary>
        /// <param name="bounds">Bounds to expand</param>
        /// <returns>expanded bounds, as needed to accommodate report item designers</returns>
        internal Rectangle EnsureFitMinimalDesignersBounds(Rectangle bounds)
        {
            if (_layoutContainer.Controls.Count == 0)
                return bounds;
            Rectangle itemBounds = GetMinimumDesignersBounds();
            Rectangle containerBounds = new Rectangle(bounds.Location, bounds.Size);
            containerBounds.Offset(-_layoutContainer.Left, -_layoutContainer.Top);
            if (containerBounds.Left > itemBounds.Left || containerBounds.Top > itemBounds.Top)
            {
                // Moving the left or top edge outward also adds the same amount to the width or
                // height, so the right and bottom edges stay put.
                if (containerBounds.Left > itemBounds.Left)
                {
                    containerBounds.Width += containerBounds.Left - itemBounds.Left;
                    containerBounds.X = itemBounds.Left;
                }
                if (containerBounds.Top > itemBounds.Top)
                {
                    containerBounds.Height += containerBounds.Top - itemBounds.Top;
                    containerBounds.Y = itemBounds.Top;
                }
            }
            if (containerBounds.Right < itemBounds.Right)
                containerBounds.Width = itemBounds.Right - containerBounds.Left;
            if (containerBounds.Bottom < itemBounds.Bottom)
                containerBounds.Height = itemBounds.Bottom - containerBounds.Top;
            containerBounds.Offset(_layoutContainer.Left, _layoutContainer.Top);
            return containerBounds;
        }

        /// <summary>
        /// Calculates minimal size of the container that can contain all its content
        /// </summary>
        /// <param name="left">Left boundary</param>
        /// <param name="right">Right boundary</param>
        /// <param name="top">Top boundary</param>
        /// <param name="bottom">Bottom boundary</param>
        private void GetContainedItemsBounds(out Length left, out Length right, out Length top, out Length bottom)
        {
            left = new Length();
            right = new Length();
            top = new Length();
            bottom = new Length();
            foreach (ReportItem item in _reportComponentContainer.ReportItems)
            {
                var itemSize = Utils.IsFixedSizeApplicable(item)
                    ? Utils.GetFixedSize(item, new DesignSize(item.Width, item.Height))
                    : new DesignSize(item.Width, item.Height);
                if (itemSize.Width.ToTwips() >= 0)
                {
                    if (left.IsUndefined || left > item.Left)
                        left = item.Left;
                    if (right.IsUndefined || item.Left + itemSize.Width > right)
                        right = item.Left + itemSize.Width;
                }
                else
                {
                    if (left.IsUndefined || item.Left + itemSize.Width < left)
                        left = item.Left + itemSize.Width;
                    if (right.IsUndefined || item.Left > right)
                        right = item.Left;
                }
                if (itemSize.Height.ToTwips() >= 0)
                {
                    if (top.IsUndefined || top > item.Top)
                        top = item.Top;
                    if (bottom.IsUndefined || item.Top + itemSize.Height > bottom)
                        bottom = item.Top + itemSize.Height;
                }
                else
                {
                    if (top.IsUndefined || item.Top + itemSize.Height < top)
                        top = item.Top + itemSize.Height;
                    if (bottom.IsUndefined || item.Top > bottom)
                        bottom = item.Top;
                }
            }
        }

        /// <summary>
        /// Returns the bounding box's top-left corner and its extent.
        /// </summary>
        internal void GetMinimalBounds(out DesignPoint location, out DesignSize size)
        {
            GetContainedItemsBounds(out var left, out var right, out var top, out var bottom);
            location = new DesignPoint(left, top);
            size = new DesignSize(right - left, bottom - top);
        }

        /// <summary>
        /// Returns the right and bottom edges themselves, so empty space left of or above the items
        /// is included; items spanning 1in to 3in horizontally give a width of 3in.
        /// </summary>
        internal DesignSize GetMinimalContainerSize()
        {
            GetContainedItemsBounds(out var left, out var right, out var top, out var bottom);
            return new DesignSize(right, bottom);
        }

        /// <summary>
        /// Computes the same kind of box over the child controls in display pixels. Example:
        /// controls at (10, 10, 20, 20) and (5, 40, 10, 10) give (5, 10, 25, 40). An empty layout
        /// yields an empty rectangle.
        /// </summary>
        internal Rectangle GetMinimumDesignersBounds()
        {
            if (_layoutContainer.Controls.Count == 0)
                return new Rectangle();
            // The first control sets all four extents; later controls only widen them.
            bool first = true;
            int left = -1;
            int top = -1;
            int right = -1;
            int bottom = -1;
            foreach (Control item in _layoutContainer.Controls)
            {
                if (first || left > item.Left)
                    left = item.Left;
                if (first || top > item.Top)
                    top = item.Top;
                if (first || item.Left + item.Width > right)
                    right = item.Left + item.Width;
                if (first || item.Top + item.Height > bottom)
                    bottom = item.Top + item.Height;
                first = false;
            }
            return new Rectangle(left, top, right - left, bottom - top);
        }

        /// <summary>
        /// Moves every child control by the offset in pixels; the model positions are untouched.
        /// </summary>
        internal void Offset(Point offset)
        {
            foreach (Control control in _layoutContainer.Controls)
            {
                if (control != null)
                    control.Location = new Point(control.Location.X + offset.X, control.Location.Y + offset.Y);
            }
        }

        /// <summary>
        /// Add the specified component to container.
        /// </summary>
        /// <param name="component">New report item component</param>
        /// <param name="location">Location of the new component</param>
        /// <param name="size">Size of the new component. If empty,
        /// the component is set its preferable size.</param>
        private bool Add(ReportItem component, DesignPoint location, DesignSize size, bool initializeDesigner = false)
        {
            if (!CanAccept(component) || location.Top < Length.Zero || location.Left < Length.Zero)
            {
                return false;
            }

            // Defensive check: we should never get here when _reportComponentContainer is null (see above)
            // However, we got 'NullReferenceException' exceptions related to this fragment.
            // Throwing of 'InvalidOperationException' shall clarify reasons, if this exception occures again
            if (_reportComponentContainer == null)
                throw new InvalidOperationException("_reportComponentContainer is null");

            // it is required to return 'false' in the case of API check fail
            // so the client-specific code shall handle the visualization damage caused
            if (!RaiseLayoutChanging(LayoutChangeType.ControlAdd, component.Name, component))
                return false;

            component.Left = location.Left;
            component.Top = location.Top;
            ReportItemDesigner designer = Host.GetDesigner(component) as ReportItemDesigner;
            if (designer == null)
                return false;
            // An empty size means the designer's preferred size.
            if (size == DesignSize.Empty)
                size = designer.GetPreferableComponentSize();

            ReportComponentDesigner containerDesigner = Host.GetDesigner(_reportComponentContainer) as ReportComponentDesigner;
            if (containerDesigner != null)
            {
                DesignSize maximalSize = containerDesigner.MaximalSize;
                // Space is measured from the new position to MaximalSize, so an item placed near
                // the edge is shrunk to fit; example: 8in of MaximalSize with Left 6in leaves 2in
                // of width.
                DesignSize leftSpace = new DesignSize(maximalSize.Width - component.Left, maximalSize.Height - component.Top);
                size = Utils.RestrictAtMaxSize(designer, size, leftSpace);
            }

            component.Width = size.Width;
            component.Height = size.Height;

            // The new item goes on top of its siblings unless the container is empty.
            int nextZindex = GetNextZindex(_reportComponentContainer);
            if (nextZindex > 0)
                component.ZIndex = nextZindex;

            // Only the Add(Type, ...) path sets this, so freshly created items receive designer
            // defaults while existing items keep their properties.
            if (initializeDesigner)
            {
                designer.InitializeComponentDefaults();
            }
            _reportComponentContainer.ReportItems.Add(component);
            designer.Select();

            RaiseLayoutChanged(LayoutChangeType.ControlAdd);

            if (_selectionService != null)
                _selectionService.SetSelectedComponents(new ReportItem[] { component }, SelectionTypes.Replace);

            if (_behaviorService != null)
                _behaviorService.Invalidate(designer.ControlGlyph.ClipBounds);

            return true;
        }

        /// <summary>
        /// Walks up the Parent chain; true when the component or any ancestor is a
        /// PageHeaderFooter.
        /// </summary>
        private static bool IsInHeaderFooter(IReportComponent component)
        {
            return component != null && (component is PageHeaderFooter || IsInHeaderFooter(component.Parent));
        }

        /// <summary>
        /// Returns one above the highest ZIndex, skipping null entries, and 0 for an empty
        /// container; example: {0, 3, 1} gives 4.
        /// </summary>
        private static int GetNextZindex(IRdlContainer container)
        {
            int zIndex = 0;
            for (int i = 0; i < container.ReportItems.Count; i++)
            {
                if (container.ReportItems[i] != null && container.ReportItems[i].ZIndex >= zIndex)
                    zIndex = container.ReportItems[i].ZIndex + 1;
            }
            return zIndex;
        }

        /// <summary>
        /// Sets the value through the type's property descriptor; a type without a ZIndex property
        /// is left unchanged.
        /// </summary>
        private static void SetZIndex(ReportItem item, int index)
        {
            var zorderProperty = TypeDescriptor.GetProperties(item.GetType())["ZIndex"];
            zorderProperty?.SetValue(item, index);
        }

        /// <summary>
        /// Puts one item above all others or below all others. The maximum includes the item
        /// itself, so it always moves to max + 1; example: {0, 1, 2} with the item at 2 gives 3.
        /// Sending back uses min - 1, and when that would be negative the item gets 0 and every
        /// other item moves up by one.
        /// </summary>
        private static void AdjustZorder(IRdlContainer container, ReportItem item, bool moveFront)
        {
            int oldZIndex = item.ZIndex;
            int newZIndex = oldZIndex;
            if (moveFront)
            {
                var maxIndex = container.ReportItems.Select(i => i.ZIndex).Max();
                if (oldZIndex <= maxIndex)
                {
                    newZIndex = maxIndex + 1;
                }
            }
            else
            {
                var minIndex = container.ReportItems.Select(i => i.ZIndex).Min();
                if (oldZIndex >= minIndex)
                {
                    newZIndex = minIndex - 1;
                    // Example: {0, 1, 2} sending back the item at 2 gives -1, so it becomes 0 and
                    // the others become 1 and 2; MoveItems calls EnsureFreeLowZIndices first to
                    // avoid this branch.
                    if (newZIndex < 0)
                    {
                        newZIndex = 0;
                        container.ReportItems.ForEach(i =>
                        {
                            if (i != item)
                                SetZIndex(i, i.ZIndex + 1);
                        });
                    }
                }
            }
            SetZIndex(item, newZIndex);
        }

        /// <summary>
        /// True when the layout control is itself a ReportComponentDesigner that is suppressing
        /// validation or replaying undo, so replays do not resize the container.
        /// </summary>
        private bool SuppressValidation
        {
            get
            {
                ReportComponentDesigner designer = _layoutContainer as ReportComponentDesigner;
                return designer != null && (designer.SuppressValidation || designer.UndoService.UndoInProgress);
            }
        }

        /// <summary>
        /// Runs for each item added to the model. Outside host loading it grows the container for
        /// the item, using a fixed-size glyph's size when one applies, and records an undo unit. It
        /// always notifies and rebuilds the layout.
        /// </summary>
        private void ReportItems_ItemAddedHandler(object sender, ReportItemCollectionEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            if (!Host.Loading && e.Value != null)
            {
                DesignSize size = new DesignSize(e.Value.Width, e.Value.Height);
                if (Utils.IsFixedSizeApplicable(e.Value))
                {
                    // _host is read directly; it was filled when AttachEvents went through Host in
                    // the constructor.
                    IFixedSizeDesigner fixedSizeDesigner = _host.GetDesigner(e.Value) as IFixedSizeDesigner;
                    if (fixedSizeDesigner != null && fixedSizeDesigner.FixedSizeGlyph != null)
                        size = fixedSizeDesigner.FixedSizeGlyph.FixedSize;
                }
                EnsureBounds(new DesignPoint(e.Value.Left, e.Value.Top), size);
                if (_undoService.CanAddUndoUnit)
                    _undoService.AddUndoUnit(new ComponentUndoUnit(e.Value));
            }
            _notificationService.OnComponentAdded(_reportComponentContainer, e.Value);
            UpdateVisuals();
        }

        /// <summary>
        /// Records an undo unit and notifies for each removed item. Inside a host transaction only
        /// that item's control is pulled out now, and the full rebuild waits for the transaction to
        /// close; otherwise the layout is rebuilt at once.
        /// </summary>
        private void ReportItems_ItemRemovedHandler(object sender, ReportItemCollectionEventArgs e)
        {
            if (_undoService.CanAddUndoUnit)
            {
                _undoService.AddUndoUnit(new ComponentUndoUnit(e.Value, false));
            }

            _notificationService.OnComponentRemoved(_reportComponentContainer, e.Value);
            if (Host.InTransaction)
            {
                _updateVisualsPending = true;
                _layoutContainer.Controls.Remove(_host.GetDesigner(e.Value) as Control);
            }
            else
                UpdateVisuals();
        }

        /// <summary>
        /// Fires for every child control that leaves the layout, including those cleared by a
        /// rebuild, and drops its glyphs from the default adorner.
        /// </summary>
        private void DesignerRemoved(object sender, ControlEventArgs e)
        {
            if (_behaviorService != null)
                _behaviorService.RemoveFromDefaultAdorner(e.Control as ReportComponentDesigner);
        }

        // designer host's transaction closure should be only used to process delayed update requests
        private void Host_TransactionClosed(object sender, DesignerTransactionCloseEventArgs e)
        {
            // The host stays in a transaction while any outer one is open, so the deferred rebuild
            // waits for the outermost close.
            if (Host.InTransaction)
                return;

            if (!_updateVisualsPending)
                return;

            _updateVisualsPending = false;
            UpdateVisuals();
        }

        private IDesignerHost _host;

        /// <summary>
        /// Must stay symmetric with DetachEvents, which Dispose calls to unhook the same handlers.
        /// </summary>
        private void AttachEvents()
        {
            if (_reportComponentContainer.ReportItems != null)
            {
                _reportComponentContainer.ReportItems.ItemAdded += ReportItems_ItemAddedHandler;
                _reportComponentContainer.ReportItems.ItemRemoved += ReportItems_ItemRemovedHandler;
            }

            if (_layoutContainer != null)
                _layoutContainer.ControlRemoved += DesignerRemoved;

            Host.TransactionClosed += Host_TransactionClosed;
        }

        private void DetachEvents()
        {
            if (_reportComponentContainer.ReportItems != null)
            {
                _reportComponentContainer.ReportItems.ItemAdded -= ReportItems_ItemAddedHandler;
                _reportComponentContainer.ReportItems.ItemRemoved -= ReportItems_ItemRemovedHandler;
            }

            if (_layoutContainer != null)
                _layoutContainer.ControlRemoved -= DesignerRemoved;

            Host.TransactionClosed -= Host_TransactionClosed;
        }

        #region ICollection Members

        /// <summary>
        /// All ICollection members forward to the layout control's Controls collection.
        /// </summary>
        public bool IsSynchronized
        {
            get
            {
                return (_layoutContainer.Controls as ICollection).IsSynchronized;
            }
        }

        public int Count
        {
            get
            {
                return _layoutContainer.Controls.Count;
            }
        }

        public void CopyTo(Array array, int index)
        {
            _layoutContainer.Controls.CopyTo(array, index);
        }

        public object SyncRoot
        {
            get
            {
                return (_layoutContainer.Controls as ICollection).SyncRoot;
            }
        }

        #endregion

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            return _layoutContainer.Controls.GetEnumerator();
        }

        #endregion

        #region IDisposable Members

        private bool _isDisposed;

        /// <summary>
        /// Disposes every child control, clears the layout and unhooks all events; later calls do
        /// nothing. The layout control itself is not disposed.
        /// </summary>
        public void Dispose()
        {
            if (_isDisposed)
                return;

            // ToArray snapshots the controls first, because disposing a child control removes it
            // from its parent's collection during the loop.
            foreach (var item in _layoutContainer.Controls.OfType<Control>().ToArray())
                (item as Control).Dispose();

            _layoutContainer.Controls.Clear();

            DetachEvents();

            _isDisposed = true;
        }
        #endregion

    }
}
