/*
 * Acts as the designer for a report item whose child items live in one or more container glyphs.
 * Children are added, deleted, transferred and replaced through those glyphs, mostly through the
 * default one picked by DefaultGlyphIndex. After a change, ValidateBounds joins the minimal bounds
 * of every container, shifted by each glyph's offset. SetBounds then grows the component and
 * passes the growth up to the parent composite designer. Child designer controls are kept at their
 * model Left/Top plus their container glyph's offset, so model and display stay in step. The body
 * glyph paints a background only outside the container glyph rectangles.
 */
using DesignerActionItemCollection = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionItemCollection;
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	using DesignerActionPropertyItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionPropertyItem;
	using DesignerActionItemCollection = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionItemCollection;
    using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
    using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
    using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage;
    using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Behavior.SizeMove;
    using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
    using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
    using GrapeCity.QuaveRen.PageReportModel;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Diagnostics;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Linq;
    using System.Windows.Forms;
    /// <summary>
    /// Designer of the report item that can contain a collection of child report items within it.
    /// </summary>
    public abstract class CompositeReportItemDesignerBase : ReportItemDesigner, IReportItemCompositeDesigner
    {
        #region Base class overriders
        /// <summary>
        /// Action list that offers the shadow properties accepted by IsDesignerProperty as property
        /// items, followed by the inferred command items.
        /// </summary>
        private sealed class CompositeActionList : ContainerActionList
        {
            private readonly CompositeReportItemDesignerBase designer;

            public CompositeActionList(CompositeReportItemDesignerBase designer)
                : base(designer)
            {
                this.designer = designer;
            }

            /// <summary>
            /// Builds a new collection on each call, so edits to the result do not persist between
            /// calls.
            /// </summary>
            public override DesignerActionItemCollection GetSortedActionItems()
            {
                var actions = new DesignerActionItemCollection();

                // With no report item attached, no property items are added and only the command
                // items are returned.
                if (designer.ReportItem != null)
                {
                    var reportItemType = designer.ReportItem.GetType();
                    foreach (PropertyDescriptor property in designer.ShadowProperties.PropertyDescriptors)
                    {
                        if (IsDesignerProperty(property, reportItemType))
                        {
                            // A property declared on this designer type or a subclass is bound to
                            // the designer itself; any other property is bound to the report item.
                            actions.Add(
                                new DesignerActionPropertyItem(property,
                                    typeof(CompositeReportItemDesignerBase).IsAssignableFrom(property.ComponentType)
                                        ? (IComponent)designer
                                        : designer.ReportItem));
                        }
                    }
                }

                // Runs after the property loop, so command items follow the property items in the
                // collection.
                InferCommandItems(this, actions);

                return actions;
            }
        }
        #endregion

        /// <summary>
        /// Set once disposal completes, so a second Dispose call returns before disposing the
        /// glyphs again.
        /// </summary>
        private bool _isDisposed;
        /// <summary>
        /// Created empty in the constructor and never replaced; subclasses fill it through
        /// ContainerGlyphs. DefaultGlyph indexes this field directly rather than the virtual
        /// property.
        /// </summary>
        private readonly GlyphCollection _containerGlyphs;
        /// <summary>
        /// Created lazily by ControlGlyph and cached from then on.
        /// </summary>
        private Glyph _controlGlyph;

        #region Initialization

        protected CompositeReportItemDesignerBase()
        {
            _containerGlyphs = new GlyphCollection();
        }

        /// <summary>
        /// Initializes the designer.
        /// </summary>
        /// <param name="component">The component to which this designer is attached.</param>
        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            // Adds the composite action list on top of any lists that base.Initialize registered.
            ActionLists.Add(new CompositeActionList(this));
        }

        #endregion

        #region Properties
        /// <summary>
        /// Holds children container glyphs.
        /// </summary>
        protected internal virtual GlyphCollection ContainerGlyphs { get { return _containerGlyphs; } }

        /// <summary>
        /// Returns collection of container glyphs.
        /// </summary>
        /// <returns>A glyph collection that represents the list of selection and container glyphs for this designer.</returns>
        public override GlyphCollection GetDefaultGlyphs()
        {
            // Returns a fresh collection with the container glyphs first and the body glyph last,
            // so callers can change it without touching ContainerGlyphs.
            var bodyGlyphs = new GlyphCollection();
            bodyGlyphs.AddRange(ContainerGlyphs);
            bodyGlyphs.Add(ControlGlyph);
            return bodyGlyphs;
        }

        /// <summary>
        /// Returns composite glyph that represents container with report items within it.
        /// </summary>
        public override Glyph ControlGlyph
        {
            // The first read needs BehaviorService to be available, because the glyph is built
            // with it and then cached; later changes to BehaviorService do not reach the cached
            // glyph.
            get { return _controlGlyph ?? (_controlGlyph = new ReportItemBodyGlyph(BehaviorService, this)); }
        }
        #endregion

        #region Operations
        /// <summary>
        /// Overridden to update child control relative positions.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            // Layout passes raised for a child control return here; only a layout of this control
            // itself repositions the children.
            if (levent.AffectedControl != this)
            {
                //child control resized
                return;
            }

            UpdateChildDesignerLocations();
        }

        /// <summary>
        /// Updates locations of the child designers to reflect a new location of the parent control.
        /// </summary>
        protected void UpdateChildDesignerLocations()
        {
            // Each child control that is a ReportItemDesigner, and whose item sits in one of the
            // container glyphs, is placed at its model position converted to display units plus
            // that container's offset. Other controls are left untouched.
            foreach (Control control in Controls)
            {
                var designer = control as ReportItemDesigner;
                if (designer == null)
                    continue;

                var container = GetContainerGlyphForItem(designer.ReportItem);
                if (container == null)
                    continue;

                Length left = designer.ReportItem.Left;
                Length top = designer.ReportItem.Top;
                // A line can have negative extents. For example, a line with Left 2in and Width
                // -1in is drawn from 1in, so its control's left edge becomes Left + Width.
                if (designer is LineDesigner) //account for negative width or height in case of a line
                {
                    if (designer.ReportItem.Width.ToTwips() < 0)
                    {
                        left += designer.ReportItem.Width;
                    }
                    if (designer.ReportItem.Height.ToTwips() < 0)
                    {
                        top += designer.ReportItem.Height;
                    }
                }

                // Example: an item at display (10,5) inside a container glyph offset by (0,20)
                // from this control is placed at (10,25).
                var pt = ConversionService.ToDisplayPoint(left, top);
                var pt1 = GetGlyphOffset(container);
                var actualLocation = new Point(pt1.X + pt.X, pt1.Y + pt.Y);
                if (control.Location != actualLocation)
                {
                    // Prevent setting same location because it causes ReportComponentDesigner to update ReportItem's Left&Top!
                    control.Location = actualLocation;
                }
            }
        }

        #endregion

        #region IComponentChildrenDesigner implementation

        /// <summary>
        /// Index of the default glyph in the Report Item Designer's body glyph.
        /// </summary>
        internal virtual int DefaultGlyphIndex
        {
            // The getter always returns 0 and the setter ignores the value; subclasses override
            // both to choose another container glyph.
            get { return 0; }//index of a container glyph in the ContainerGlyphs collection. By default 0-base
            set { }
        }

        #region IReportItemCompositeDesigner Members

        /// <summary>
        /// Delegates to the default container. A false result from the container is passed on
        /// without revalidating bounds.
        /// </summary>
        bool IReportItemCompositeDesigner.Add(ReportItem reportItem, DesignPoint location)
        {
            // Bounds are renvozoated only after a successful add.
            if (!DefaultGlyph.Container.Add(reportItem, location))
            {
                return false;
            }
            // Grows this designer, and its ancestors if needed, to cover the newly added item.
            ValidateBounds();
            return true;
        }
        #endregion
        #region Children management

        public virtual ReportItem Add(Type reportItemType)
        {
            // Passes default location and size values on to the container, which decides how to
            // place the item.
            return Add(reportItemType, default(DesignPoint), default(DesignSize));
        }

        public virtual ReportItem Add(Type reportItemType, DesignPoint location, DesignSize size)
        {
            // Returns null with a trace instead of throwing when there is no default container or
            // the type is rejected.
            if (DefaultGlyph == null || !DefaultGlyph.Container.CanAccept(reportItemType))
            {
                Trace.TraceError("Current default container glyph is not valid or can't accept specified item type");
                return null;
            }

            var result = DefaultGlyph.Container.Add(reportItemType, location, size);
            if (result != null)
            {
                // Bounds are revalidated only when the container actually created an item.
                ValidateBounds();
            }
            return result;
        }

        /// <summary>
        /// Deletes the corresponding designer and item from the underlying container.
        /// </summary>
        /// <param name="item">Report item to delete.</param>
        public virtual bool Delete(ReportItem item)
        {
            // Every entry of ContainerGlyphs must be a ContainerGlyph, because foreach casts each
            // glyph and a different type throws InvalidCastException. The first container holding
            // the item performs the delete and its result is returned; false means no container
            // holds it.
            foreach (ContainerGlyph glyph in ContainerGlyphs)
            {
                if (glyph.Container.Contains(item))
                {
                    return glyph.Container.Delete(item);
                }
            }
            return false;
        }

        /// <summary>
        /// Determines whether specifided item designer is present in current designer collection of child controls.
        /// </summary>
        /// 
        /// <param name="itemDesigner">Report item designer to check containment for.</param>
        public virtual bool Contains(ReportItemDesigner itemDesigner)
        {
            // Delegates the parent/child check between this designer and the item designer to
            // Utils.IsParentOf.
            return Utils.IsParentOf(this, itemDesigner);
        }

        /// <summary>
        /// Determines whether specified data could be added to the underlying container to the specified location.
        /// </summary>
        public virtual CompositionCapabilities CanAccept(Point point, object data)
        {
            // The point must lie inside the default glyph's Bounds, in the same coordinate space
            // as those Bounds; otherwise both capabilities are reported as false without looking
            // at the data.
            return (DefaultGlyph == null || !DefaultGlyph.Bounds.Contains(point)) ? new CompositionCapabilities(false, false) : CanAccept(data);
        }

        /// <summary>
        /// Determines whether specified data could be added to the underlying container.
        /// </summary>
        public virtual CompositionCapabilities CanAccept(object data)
        {
            // Null data and a missing designer host both lead to a negative result.
            if (DefaultGlyph == null)
                return new CompositionCapabilities(false, false);
            if (data != null)
            {
                var designerHost = GetDesignerHost();
                if (designerHost != null)
                    if (!Utils.DataContainsContentPlaceHolder(designerHost, data) ||
                        Utils.CanAcceptContentPlaceHolders(designerHost, this))
                    {
                        // Data holding content placeholders is passed to the container only when
                        // this designer can accept placeholders; all other data goes straight to
                        // the container's CanAccept.
                        return new CompositionCapabilities(DefaultGlyph.Container.CanAccept(data));
                    }
            }

            return new CompositionCapabilities(false);
        }

        #endregion

        #region Domain logic

        /// <summary>
        /// Notifies designers that new maximal size needed to encompass all the child items.
        /// </summary>
        public virtual void ValidateBounds()
        {
            // The four extremes start undefined, so the first container sets all of them. Example:
            // container A has minimal bounds (0,0) size 2x1 at offset 0, and B has (0,0) size 3x1
            // at an offset equal to 1in. The result is xmin 0, ymin 0, xmax 3, ymax 2, so
            // SetBounds receives location (0,0) and size 3x2.
            Length xmin = default(Length), ymin = default(Length), xmax = default(Length), ymax = default(Length);

            foreach (ContainerGlyph container in ContainerGlyphs)
            {
                DesignPoint location;
                DesignSize size;
                // Minimal bounds are given in the container's own coordinates; the glyph offset
                // below moves them into this designer's coordinates.
                container.Container.GetMinimalBounds(out location, out size);

                // The offset is in display pixels. It is converted and rounded into the unit of
                // each coordinate before being added, so the sums stay in one unit.
                var containerOffset = GetGlyphOffset(container);

                // Make sure to keep the original units offset to prevent shifting
                // of the containers to the other margin, the one that has zero offset
                location = new DesignPoint(
                    location.Left + ConversionService.XToRoundedDesignLength(containerOffset.X, location.Left.OriginalUnit),
                    location.Top + ConversionService.YToRoundedDesignLength(containerOffset.Y, location.Top.OriginalUnit));

                if (xmin.IsUndefined || xmin > location.Left) xmin = location.Left;
                if (ymin.IsUndefined || ymin > location.Top) ymin = location.Top;
                if (xmax.IsUndefined || location.Left + size.Width > xmax) xmax = location.Left + size.Width;
                if (ymax.IsUndefined || location.Top + size.Height > ymax) ymax = location.Top + size.Height;
            }

            // The width passed on is the span of all container bounds, xmax minus xmin; the
            // height is passed as ymax minus ymin.
            SetBounds(
                new DesignPoint(xmin, ymin),
                new DesignSize(xmax - xmin, ymax - ymin)
            );
        }

        /// <summary>
        /// Sets bounds for the component.
        /// </summary>
        /// <param name="location">Component location.</param>
        /// <param name="size">Component size.</param>
        public virtual void SetBounds(DesignPoint location, DesignSize size)
        {
            // Bounds only ever grow here. Example: a component of 2in x 1in given location (0.5,0)
            // and size 2x1 has a maximal width of 2.5, so its width becomes 2.5in while its height
            // stays 1in. When neither extent exceeds the current size, nothing changes and nothing
            // is passed upward.
            Length maximalHeight = location.Top + size.Height;
            Length maximalWidth = location.Left + size.Width;

            if (ComponentHeight < maximalHeight || ComponentWidth < maximalWidth)
            {
                Length newHeight = ComponentHeight < maximalHeight ? maximalHeight : ComponentHeight;
                Length newWidth = ComponentWidth < maximalWidth ? maximalWidth : ComponentWidth;

                const string lastPropertyChanged = "ComponentSize"; 
                size = new DesignSize(newWidth, newHeight);
                // The size change goes through the shadow property named ComponentSize, not
                // through the report item directly.
                SetShadowProperty(lastPropertyChanged, size);

                //adjust parent size if any
                if (ReportItem.Parent != null)
                {
                    var parentDesigner = GetDesignerHost().GetDesigner(ReportItem.Parent) as IReportItemCompositeDesigner;
                    if (parentDesigner != null)
                    {
                        // The parent receives this item's own Left/Top and its new size, so growth
                        // moves up the chain until an ancestor is already large enough or has no
                        // composite designer.
                        parentDesigner.SetBounds(new DesignPoint(ReportItem.Left, ReportItem.Top), size);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same grow-only rule as SetBounds, but passes the change upward through the
        /// parent's NotifyChildBoundsUpdate with this item as the child.
        /// </summary>
        public virtual void NotifyChildBoundsUpdate(ReportItem childItem, DesignPoint location, DesignSize size)
        {
            Length maximalHeight = location.Top + size.Height;
            Length maximalWidth = location.Left + size.Width;

            if (ComponentHeight < maximalHeight || ComponentWidth < maximalWidth)
            {
                Length newHeight = ComponentHeight < maximalHeight ? maximalHeight : ComponentHeight;
                Length newWidth = ComponentWidth < maximalWidth ? maximalWidth : ComponentWidth;

                const string lastPropertyChanged = "ComponentSize";
                size = new DesignSize(newWidth, newHeight);
                SetShadowProperty(lastPropertyChanged, size);

                //adjust parent size if any
                if (ReportItem.Parent != null)
                {
                    var parentDesigner = GetDesignerHost().GetDesigner(ReportItem.Parent) as IReportItemCompositeDesigner;
                    if (parentDesigner != null)
                    {
                        parentDesigner.NotifyChildBoundsUpdate(ReportItem, new DesignPoint(ReportItem.Left, ReportItem.Top), size);
                    }
                }
            }
        }

        /// <summary>
        /// Transfers items from source designer to the current by copying/cutting/moving them from other designer.
        /// </summary>
        public virtual bool TransferItems(ReportItemCollection reportItems, Point shiftedCoordinates, bool moveOrCopy)
        {
            // A null collection throws. An empty collection, or one whose first item has no
            // parent, returns false without changes.
            if (reportItems == null)
                throw new ArgumentNullException("reportItems");
            if (reportItems.Count == 0 || reportItems[0].Parent == null)
                return false;
            var designerHost = GetDesignerHost();
            // The source container comes from the first item only; in a move, every item is
            // deleted through this container.
            var sourceContainer = Utils.GetParentContainerDesigner(designerHost, reportItems[0]);
            if (sourceContainer == null) return false;
            foreach (ReportItem item in reportItems)
            {
                // Items that are null or have no ReportItemDesigner are skipped silently, as are
                // items whose layout change is vetoed by RaiseLayoutChanging returning false.
                if (item == null) continue;
                var sourceDesigner = designerHost.GetDesigner(item) as ReportItemDesigner;
                if (sourceDesigner == null) continue;

                // Taken from the source item's body glyph before any delete, because the move path
                // removes that item from its source container.
                var oldLocation = sourceDesigner.ControlGlyph.Bounds.Location;
                ReportItem newItem, oldItem = null;
                SerializedLocalizationResources serializedResources = null;

                // Dictionary of old items to new copies of the items
                Dictionary<string, ReportItem> itemsMap = null;

                if (moveOrCopy)
                {
                    // A move reuses the same instance, so the old and new items are the same
                    // object.
                    oldItem = item;
                    newItem = item;

                    if (!RaiseLayoutChanging(LayoutChangeType.ControlMove, newItem.Name, newItem, null))
                        continue;

                    // Localization resources and the item map are captured before the delete and
                    // reapplied after the item joins this container.
                    serializedResources = Utils.GetSerializedLocalizationResources(item);
                    // Now we can fetch an items map for the localization resources
                    // of the moving item and its children:
                    // itemsMap maps the old items to their new copies
                    itemsMap = Utils.GetItemsMapForLocalizationResources(serializedResources, oldItem);
                    sourceContainer.Delete(item);
                }
                else
                {
                    // A copy is a recursive clone; a null clone is skipped.
                    newItem = Utils.CopyItemRecursively(item);
                    if (newItem == null || !RaiseLayoutChanging(LayoutChangeType.ControlAdd, newItem.Name, newItem, null))
                        continue;
                }
                // Example: a source glyph at (120,80) with shiftedCoordinates (100,50) gives the
                // display point (20,30).
                var newLocation = new Point(oldLocation.X - shiftedCoordinates.X, oldLocation.Y - shiftedCoordinates.Y);

                // With line snapping on, the point is converted exactly into the units of this
                // component's Left/Top; otherwise it is snapped to the grid.
                var pt1 = ConversionService.DisplayXToDesignX(newLocation.X, ComponentLeft.OriginalUnit);
                var pt2 = ConversionService.DisplayYToDesignY(newLocation.Y, ComponentTop.OriginalUnit);
                var gridPoint = (Utils.GetService<IDesignSurfaceConstraintsService>(sourceDesigner.ControlGlyph.Component.Site, "Unable to retrieve IDesignSurfaceConstraintsService")
                                     .IsSnappingToLine) ? new DesignPoint(pt1, pt2) : ConversionService.ToGridPoint(newLocation);

                // The source item's designer validates the location, not this designer.
                DesignPoint validLocation = sourceDesigner.ValidateComponentLocation(gridPoint);

                newItem.Left = validLocation.Left;
                newItem.Top = validLocation.Top;

                //fix item location and size coordinates if they exceed the new parent's bounds
                FixLocationAndSize(newItem);

                // Every transferred item goes into the default container, whichever container the
                // drop point falls in.
                DefaultGlyph.Container.ReportItems.Add(newItem);
                // Fetched again for newItem, because for a copy the earlier designer belongs to
                // the original item.
                sourceDesigner = designerHost.GetDesigner(newItem) as ReportItemDesigner;
                if (moveOrCopy)
                {
                    Utils.ApplyLocalizationResources(serializedResources, newItem, itemsMap);
                }
                if (sourceDesigner != null)
                {
                    // Layout-changed is raised only for items whose designer exists after the add.
                    sourceDesigner.SynchronizeWithDesigner();
                    RaiseLayoutChanged(moveOrCopy ? LayoutChangeType.ControlMove : LayoutChangeType.ControlAdd);
                }
            }
            // Bounds are revalidated once after the loop. The method still returns true when every
            // item was skipped.
            ValidateBounds();

            if (BehaviorService != null)
            {
                BehaviorService.Invalidate(ControlGlyph.Bounds);
            }
            if (SelectionService != null)
            {
                SelectionService.SetSelectedComponents(reportItems, SelectionTypes.Replace);
            }

            return true;
        }

        /// <summary>
        /// Fixes the bounds of the pasted item if it exceeds the maximal size of its new parent.
        /// </summary>
        protected virtual void FixLocationAndSize(ReportItem newItem)
        {
            // Only Left and Top move, and size is kept. Example: with a maximal width of 8in, an
            // item with Left 7in and Width 2in gets Left 6in. An item wider than the maximum ends
            // up with a negative Left.
            DesignSize maximalSize = MaximalSize;
            if (newItem.Left + newItem.Width > maximalSize.Width)
            {
                newItem.Left = maximalSize.Width - newItem.Width;
            }
            if (newItem.Top + newItem.Height > maximalSize.Height)
            {
                newItem.Top = maximalSize.Height - newItem.Height;
            }
        }

        /// <summary>
        /// Retrieves current position of the item's designer in the parent's body glyph.
        /// </summary>
        /// <param name="item">Report item to retrieve designer position for.</param>
        /// <param name="containerOffset">Container glyph offset.</param>
        /// <returns>Actual location of the item in the parent's body glyph.</returns>
        public virtual Point GetDesignerPosition(ReportItem item, out Point containerOffset)
        {
            // Empty is the offset reported on every early return.
            containerOffset = Point.Empty;
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // Returns Point.Empty when the item is in no container or its designer is not a child
            // control of this designer.
            var container = GetContainerGlyphForItem(item);
            if (container == null)
            {
                return Point.Empty;
            }

            var itemDesigner = GetItemDesigner(item);
            if (itemDesigner == null)
            {
                return Point.Empty;
            }
            containerOffset = GetGlyphOffset(container);
            // This is the control's own Location, relative to this designer; the container offset
            // is returned separately and is not added in.
            return itemDesigner.Location;
        }

        /// <summary>
        /// Retrieves design-time position of the component (with respect to its parent).
        /// </summary>
        /// <param name="item">Report item to retrieve component position for.</param>
        /// <param name="containerOffset">Container glyph offset.</param>
        /// <returns>Actual location of the component.</returns>
        public virtual Point GetComponentPosition(ReportItem item, out Point containerOffset)
        {
            containerOffset = Point.Empty;
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // Unlike GetDesignerPosition, the point is computed from the model's
            // ComponentLeft/Top, with the container offset already added.
            var itemDesigner = GetItemDesigner(item);
            if (itemDesigner == null)
            {
                return Point.Empty;
            }

            var container = GetContainerGlyphForItem(item);
            if (container == null)
            {
                // A missing container only logs a warning; the point is still returned using a
                // zero offset.
                Trace.TraceWarning("Failed to find a container glyph for report item: container glyph has not been added to the collection yet?");
            }
            else
            {
                containerOffset = GetGlyphOffset(container);
            }

            Point pt = ConversionService.ToDisplayPoint(itemDesigner.ComponentLeft, itemDesigner.ComponentTop);
            pt.Offset(containerOffset.X, containerOffset.Y);

            return pt;
        }

        /// <summary>
        /// Makes sure designer location equals to the actual component location in a container.
        /// </summary>
        /// <param name="item">Report item to fix position for.</param>
        /// <param name="updateLocation">Reset design-time location.</param>
        /// <param name="updateSize">Reset size.</param>
        public virtual void RePositionInContainer(ReportItem item, bool updateLocation, bool updateSize)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            var container = GetContainerGlyphForItem(item);
            if (container == null)
            {
                return;
            }

            // Nothing happens unless the item is in a container and its designer is a direct child
            // control of this designer.
            var itemDesigner = GetDesignerHost().GetDesigner(item) as ReportItemDesigner;
            if (itemDesigner == null)
            {
                return;
            }

            if (!Controls.Contains(itemDesigner))
            {
                return;
            }

            // Location and size changes are applied together through a single Bounds assignment.
            Rectangle layout = itemDesigner.Bounds;

            if (updateLocation)
            {
                Point pt = ConversionService.ToDisplayPoint(itemDesigner.ComponentLeft, itemDesigner.ComponentTop);
                Point pt1 = GetGlyphOffset(container);

                layout.Location = new Point(pt1.X + pt.X, pt1.Y + pt.Y);
            }
            if (updateSize)
            {
                layout.Size = ConversionService.ToDisplaySize(itemDesigner.ComponentWidth, itemDesigner.ComponentHeight);
            }

            itemDesigner.Bounds = layout;
        }

        /// <summary>
        /// Replaces a report item with a new instance of the same or otehr type.
        /// </summary>
        public void ReplaceItem(ReportItem oldInstance, ReportItem newInstance)
        {
            // Falls back to the default glyph when the old instance is null or in no container, so
            // a new instance can still be inserted.
            var container = GetContainerGlyphForItem(oldInstance) ?? DefaultGlyph;
            if (container != null)
            {
                var designerHost = GetDesignerHost();
                if (oldInstance != null)
                {
                    container.Container.Delete(oldInstance);

                    var removeAllResources = false;
                    // Only the relevant resources are removed when the item is deleted, changes
                    // type or is renamed. Otherwise the old page-designer flag value is set during
                    // destruction.
                    var removeOnlyRelevantResources = newInstance == null || oldInstance.GetType() != newInstance.GetType() || oldInstance.Name != newInstance.Name; //check explicitly because name may change

                    var pageDesigner = Utils.GetFplDesigner(this);
                    if (pageDesigner != null)
                    {
                        removeAllResources = pageDesigner.RemoveAllResources;
                        // The page designer's flag is changed only for the duration of
                        // DestroyRecursively; the finally block restores it even if destruction
                        // throws.
                        pageDesigner.RemoveAllResources = removeOnlyRelevantResources;
                    }
                    try
                    {
                        Utils.DestroyRecursively(designerHost, oldInstance, pageDesigner, removeOnlyRelevantResources);
                    }
                    finally 
                    { 
                        if (pageDesigner != null) 
                            pageDesigner.RemoveAllResources = removeAllResources; 
                    }
                }
                if (newInstance != null)
                {
                    // The new instance is sited with the host before it is inserted, at its own
                    // ZIndex.
                    Utils.SiteReportComponent(designerHost, newInstance);
                    container.Container.Insert(newInstance, newInstance.ZIndex);
                }
            }
        }

        #endregion

        #region Disposing
        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }
            try
            {
                // Only container glyphs that implement IDisposable are disposed, and only on
                // explicit disposal; the cached body glyph is not disposed here.
                if (disposing)
                {
                    foreach (Glyph glyph in ContainerGlyphs)
                    {
                        if (glyph is IDisposable)
                        {
                            ((IDisposable) glyph).Dispose();
                        }
                    }
                }
                // If disposing a glyph throws, this flag stays false, while base.Dispose still
                // runs through the finally block.
                _isDisposed = true;
            } finally 
            {
                base.Dispose(disposing);
            }
        }
        #endregion

        #endregion

        #region Support methods
        /// <summary>
        /// Glyph bounds are in adorner-window coordinates, so subtracting this control's
        /// adorner-window location gives an offset relative to this control. Example: a control at
        /// (100,50) and a glyph at (100,70) give (0,20). A null glyph gives Empty.
        /// </summary>
        internal Point GetGlyphOffset(Glyph glyph)
        {
            if (glyph == null)
            {
                return Point.Empty;
            }
            Point parentLocation = BehaviorService.ControlToAdornerWindow(this);
            Point bodyGlyphOffset = glyph.Bounds.Location;
            bodyGlyphOffset.Offset(-parentLocation.X, -parentLocation.Y);
            return bodyGlyphOffset;
        }

        /// <summary>
        /// Returns default container glyph or null if it's not present.
        /// </summary>
        internal ContainerGlyph DefaultGlyph
        {
            get
            {
                // Returns null with an error trace when the index is out of range. An entry that
                // is not a ContainerGlyph also gives null, but without a trace.
                if (ContainerGlyphs == null || _containerGlyphs.Count <= DefaultGlyphIndex)
                {
                    Trace.TraceError("There is no default glyph defined for this designer");
                    return null;
                }
                return _containerGlyphs[DefaultGlyphIndex] as ContainerGlyph;
            }
        }

        protected ContainerGlyph GetContainerGlyphForItem(ReportItem reportItem)
        {
            if (reportItem == null)
            {
                return null;
            }
            // Returns the first container that holds the item, or null for a null or uncontained
            // item.
            foreach (ContainerGlyph container in ContainerGlyphs)
            {
                if (container.Container.Contains(reportItem))
                {
                    return container;
                }
            }
            return null;
        }

        ///<summary>
        ///Overriden to remove operational overhead.
        ///</summary>
        ///
        ///<param name="e">Event args.</param>
        protected override void OnControlRemoved(ControlEventArgs e)
        {
            if (BehaviorService != null)
            {
                // Removes the control from the default adorner before the base handler runs. A
                // control that is not a ReportComponentDesigner is passed as null.
                BehaviorService.RemoveFromDefaultAdorner(e.Control as ReportComponentDesigner);
            }
            base.OnControlRemoved(e);
        }

        protected override void OnScaleChanged(object sender, EventArgs e)
        {
            if (ContainerGlyphs != null)
            {
                foreach (var container in ContainerGlyphs
                                               .OfType<ContainerGlyph>())
                {
                    // Refreshes the visuals of every contained item for the new scale before the
                    // base handler runs; entries that are not ContainerGlyph are skipped.
                    container.Container.UpdateContainedItemVisuals();
                }
            }

            base.OnScaleChanged(sender, e);
        }

        #region Methods

        #region Privates

        private ReportItemDesigner GetItemDesigner(ReportItem item)
        {
            var designer = GetDesignerHost().GetDesigner(item) as ReportItemDesigner;
            if (designer == null)
            {
                return null;
            }
            // Only a designer that is a direct child control of this designer counts.
            if (!Controls.Contains(designer))
            {
                return null;
            }
            return designer;
        }

        #endregion

        protected ReportDesigner GetReportDesigner()
        {
            var host = GetDesignerHost();
            if (host == null)
                return null;

            // Returns null unless a host exists and its root component is a PageReport; the
            // designer for that page's Report is then returned.
            var page = host.RootComponent as PageReport;
            if (page == null)
                return null;

            return host.GetDesigner(page.Report) as ReportDesigner;
        }

        #endregion

        #endregion

        #region Nested types

        /// <summary>
        /// Body glyph for the composite designer, using CompositeBehavior for mouse interaction.
        /// </summary>
        protected internal class ReportItemBodyGlyph : ControlBodyGlyph
        {
            private readonly CompositeReportItemDesignerBase designer;

            public ReportItemBodyGlyph(BehaviorService behaviorService, CompositeReportItemDesignerBase designer)
                : base(behaviorService, designer, null)
            {
                if (designer == null)
                {
                    throw new ArgumentNullException("designer");
                }
                this.designer = designer;
                Behavior = new CompositeBehavior();
            }

            /// <summary>
            /// Paints container glyph image.
            /// </summary>
            public override void Paint(PaintEventArgs pe)
            {
                // When PaintSelectionOnly returns true, the background fill is skipped and only
                // the base paint runs.
                if (!PaintSelectionOnly(pe))
                {
                    GraphicsState gState = pe.Graphics.Save();
                    try
                    {
                        foreach (Glyph glyph in designer.ContainerGlyphs)
                        {
                            // Each container glyph rectangle is cut out of the clip, so the
                            // background fills only the area around the children's containers.
                            pe.Graphics.SetClip(glyph.Bounds, CombineMode.Exclude);
                        }
                        if (pe.Graphics.Clip.IsVisible(ControlBounds))
                        {
                            using (var background = GetBackgroundBrush())
                            {
                                pe.Graphics.FillRectangle(background, ControlBounds);
                            }
                        }
                    }
                    finally
                    {
                        // Restoring the saved state undoes the clip changes before base.Paint
                        // draws.
                        pe.Graphics.Restore(gState);
                    }
                }
                base.Paint(pe);
            }

            private static Brush GetBackgroundBrush()
            {
                // A new brush is created on each call; Paint disposes it through its using block.
                return new SolidBrush(Color.FromKnownColor(KnownColor.Window));
            }
        }
        #endregion
    }
}
