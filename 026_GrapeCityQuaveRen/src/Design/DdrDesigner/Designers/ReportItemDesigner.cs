/*
 * Keeps a report item's model geometry (Left, Top, Width, Height) and its designer's display
 * Bounds in step, in both directions. SynchronizeWithDesigner turns display bounds into design
 * lengths and writes them through the ComponentLocation and ComponentSize shadow properties inside
 * a transaction. SynchronizeWithComponent turns model lengths back into display bounds, or lets a
 * composite parent reposition the item, and then repaints the old and new areas.
 * OnComponentChanged lets layout listeners veto size, move and z-order changes, restores vetoed
 * values and triggers the resync. While an undo runs, resync requests are held in pending flags
 * and replayed from the Undone event. The designer also adds property-grid proxies, validates
 * renames, spreads layer names to nested items, tests background transparency and clamps fixed
 * sizes when Utils.IsFplReport holds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Behavior.SizeMove;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using static GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using DesignerActionList = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionList;
using DesignerActionItemCollection = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionItemCollection;
using DesignerActionHeaderItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionHeaderItem;
using DesignerActionPropertyItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionPropertyItem;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    /// <summary>
    /// Abstract base for report item designers. The constructor registers the proxy properties;
    /// Initialize only completes setup for a sited component, so StyleDesigner, the undo handler
    /// and the action list stay absent for an unsited one.
    /// </summary>
    public abstract class ReportItemDesigner : ReportComponentDesigner
    {
        #region Fields
        /// <summary>
        /// Static cache of DesignerCultureService.ZeroLength, shared by all instances.
        /// DetermineComponentHeight and DeterminComponentWidth fill it on first use while it is
        /// still undefined. It is also compared against in SynchronizeWithDesigner.
        /// </summary>
        private static Length _zeroLength;

        /// <summary>
        /// Designer of the report's Body section, looked up once by BodyDesigner and reused after
        /// that.
        /// </summary>
        private SectionDesigner _bodyDesigner;

        /// <summary>
        /// Dirty flag for the cached transparency. Initialize sets it so that the first
        /// IsTransparentItem call evaluates the colour, and IsTransparentItem clears it when it
        /// recomputes.
        /// </summary>
        protected bool _styleChanged;
        /// <summary>
        /// Last result computed by IsTransparentItem, returned as long as _styleChanged stays
        /// false.
        /// </summary>
        private bool _isTransparent;
        private bool _isTransparentParent;

        /// <summary>
        /// Lazily resolved from the component's site by the ExpressionEvaluatorService property.
        /// </summary>
        private IExpressionEvaluatorService _expressionEvaluatorService;

        /// <summary>
        /// Set when a location resync is requested while an undo is in progress; OnUndone replays
        /// it and clears it.
        /// </summary>
        private bool _locationSyncPending;
        /// <summary>
        /// Size counterpart of _locationSyncPending, replayed by OnUndone in the same way.
        /// </summary>
        private bool _sizeSyncPending;

        /// <summary>
        /// Built in Initialize for sited components only, so it can be null; the StyleDesigner
        /// property, BackgroundImage and IsTransparentItem read it.
        /// </summary>
        private StyleDesigner _styleDesigner;

        /// <summary>
        /// True while SynchronizeWithDesigner or DoAlignToGrid write the model from the display, so
        /// OnSizeChanged skips the base size notification during those writes.
        /// </summary>
        private bool _suppressOnSizeNotifications;

        /// <summary>
        /// Shared attribute attached to the LayerName proxy, so the property grid converts layer
        /// values through LayerNameConverter.
        /// </summary>
        private static readonly TypeConverterAttribute LayerNameTypeConverterAttribute = new TypeConverterAttribute(typeof(Tools.LayerNameConverter));

        /// <summary>
        /// Null until Initialize has run for a sited component.
        /// </summary>
        internal override StyleDesigner StyleDesigner
        {
            get
            {
                return _styleDesigner;
            }
        }
        #endregion Fields

        /// <summary>
        /// Proxies are registered before InitializeShadowProperties runs. Both run before
        /// Initialize, so neither may depend on the component; AddShadowProxies uses a throwaway
        /// TextBox and this instance only as typed targets for its property selectors.
        /// </summary>
        protected ReportItemDesigner()
        {
            AddShadowProxies();
            InitializeShadowProperties();
        }

        #region Overrides

        public override void Initialize(IComponent component)
        {
            base.Initialize(component);

            // An unsited component gets no name sync, no style designer, no undo handler and no
            // action list.
            if (ReportItem.Site == null)
            {
                return;
            }

            // The model name follows the site name. DataElementName falls back to that name only
            // when it is null or empty, so an explicit value is kept.
            ReportItem.Name = ReportItem.Site.Name;
            if (string.IsNullOrEmpty(ReportItem.DataElementName))
            {
                ReportItem.DataElementName = ReportItem.Name;
            }

            // A null StyleProperties becomes an empty array. The third argument tells the style
            // designer whether the item is a Line.
            _styleDesigner = new StyleDesigner(this.ReportItem, this.StyleProperties ?? new Styles[] { }, this.ReportItem is Line);

            // The subclass hook runs after the style designer exists and before its styles are
            // registered.
            InitializeStyleDesigner();

            RegisterStyles(ReportItem);

            AttachEvents();
            this.ActionLists.Add(new ReportItemActionList(this));
            // Marks the style as changed so that the first IsTransparentItem call evaluates the
            // background colour instead of returning the default false.
            _styleChanged = true;
        }

        /// <summary>
        /// Returns Empty unless Utils.IsFplReport holds and the parent is not a grid. Otherwise the
        /// size is capped by the room left in the parent and then reduced so that only dimensions
        /// exceeding the current item size stay set. For example, with a current width of 2in, a
        /// requested fixed width of 1.5in or 2in becomes ZeroLength, while 3in is kept if the
        /// parent has room for it.
        /// </summary>
        protected Tools.DesignSize RestrictFixedSize(Tools.DesignSize fixedSize)
        {
            if (!Utils.IsFplReport(Component))
            {
                return Tools.DesignSize.Empty;
            }

            if (IsParentGrid)
            {
                return Tools.DesignSize.Empty;
            }

            // UndoTransaction modified some component property
            // called from undo or redo
            if (UndoService.UndoInProgress)
            {
                // During undo or redo the parent and position checks are skipped. Only a minimum
                // clamp against Empty is applied, then UpdateFixedSize zeroes each dimension that
                // ComponentSize already covers.
                return UpdateFixedSize(Utils.RestrictAtMinSize(fixedSize, Tools.DesignSize.Empty), ComponentSize);
            }

            // Restricts fixedSize object by maximal size
            var parent = Parent;
            if (parent != null && parent.MaximalSize != Tools.DesignSize.Empty)
            {
                // For a FixedPage parent, the page's top and left margins, converted to display
                // units, are subtracted from the item's display position before it is measured
                // against the parent's maximal size.
                var topContainerOffset = 0;
                var leftContainerOffset = 0;

                if (parent.Component is PageReportModel.FixedPage && ReportDesigner != null)
                {
                    var margins = this.ReportDesigner.Margins;
                    topContainerOffset = ConversionService.ToDisplayHeight(margins.Top);
                    leftContainerOffset = ConversionService.ToDisplayWidth(margins.Left);
                }
                var point = ConversionService.ToDesignPoint(new Point(Left - leftContainerOffset, Top - topContainerOffset), DesignerCultureService.DefaultLengthUnit);
                // The room left is the parent's maximal size minus the item's position; for
                // example, a maximal width of 8in with the item at 1.5in allows 6.5in.
                var maxSize = new DesignSize(parent.MaximalSize.Width - point.Left, parent.MaximalSize.Height - point.Top);
                var validSize = Utils.RestrictAtMaxSize(fixedSize, maxSize);
                // After the maximum clamp, a dimension that is undefined or approximately zero
                // becomes Empty in that direction.
                fixedSize = new DesignSize(validSize.Width.IsUndefined || Utils.ApproxEquals(validSize.Width, Length.Zero) ? Length.Empty : validSize.Width, validSize.Height.IsUndefined || Utils.ApproxEquals(validSize.Height, Length.Zero) ? Length.Empty : validSize.Height);
            }

            // Restricts by bounds
            var currentSize = ConversionService.ToDesignSize(Size, DesignerCultureService.DefaultLengthUnit);
            // The minimum clamp against the current size runs before the comparisons below, so a
            // fixed extent never ends up below the item itself.
            fixedSize = Utils.RestrictAtMinSize(fixedSize, currentSize);
            if (Utils.ApproxLessOrEquals(fixedSize.Width, currentSize.Width))
            {
                fixedSize = new DesignSize(DesignerCultureService.ZeroLength, fixedSize.Height);
            }

            if (Utils.ApproxLessOrEquals(fixedSize.Height, currentSize.Height))
            {
                fixedSize = new DesignSize(fixedSize.Width, DesignerCultureService.ZeroLength);
            }
            return fixedSize;
        }

        /// <summary>
        /// Same guards as RestrictFixedSize. Each dimension that the component size already reaches
        /// or exceeds is set to ZeroLength; for example, a component 3in high with a fixed height
        /// of 2.5in gives height ZeroLength, while a fixed width of 4in against a width of 3in is
        /// kept.
        /// </summary>
        protected Tools.DesignSize UpdateFixedSize(Tools.DesignSize fixedSize, Tools.DesignSize componentSize)
        {
            if (!Utils.IsFplReport(Component))
            {
                return Tools.DesignSize.Empty;
            }

            if (IsParentGrid)
            {
                return Tools.DesignSize.Empty;
            }

            if (Utils.ApproxGreaterOrEquals(componentSize.Width, fixedSize.Width))
            {
                fixedSize = new Tools.DesignSize(DesignerCultureService.ZeroLength, fixedSize.Height);
            }

            if (Utils.ApproxGreaterOrEquals(componentSize.Height, fixedSize.Height))
            {
                fixedSize = new Tools.DesignSize(fixedSize.Width, DesignerCultureService.ZeroLength);
            }

            return fixedSize;
        }

        /// <summary>
        /// Repaints the fixed-size region after a change. Null arguments are ignored, and so are
        /// changes to other components when a component filter is passed.
        /// </summary>
        protected void InvalidateFixedSizeArea(ComponentChangedEventArgs e, IComponent component = null)
        {
            if (e == null || (component != null && e.Component != component))
            {
                return;
            }

            // Redraw the design surface only if synchsize was true when member was changed
            var synchSize = Utils.GetSynchSize(e.Member);
            // Because && binds tighter than ||, this holds either for a synch-size member in a
            // report where Utils.IsFplReport holds whose old value is a DesignSize, or for any
            // member named FixedSize.
            if (synchSize && Utils.IsFplReport(Component) && e.OldValue is Tools.DesignSize ||
                e.Member != null && e.Member.Name == "FixedSize")
            {
                var oldSize = (Tools.DesignSize)e.OldValue;
                var newSize = (Tools.DesignSize)e.NewValue;
                // Takes the larger of the old and new size in each dimension, so the area a
                // shrinking fixed size leaves is repainted as well; for example, old 2x5 and new
                // 4x3 give 4x5.
                var invalidateSize = new Tools.DesignSize(oldSize.Width < newSize.Width ? newSize.Width : oldSize.Width,
                    oldSize.Height < newSize.Height ? newSize.Height : oldSize.Height);
                // Component is passed as a DataRegion, which is null for items that are not data
                // regions.
                Utils.InvalidateOldFixedSizeBounds(Component as DataRegion, invalidateSize, ControlGlyph, BehaviorService, ConversionService);
                BehaviorService.Invalidate(ControlGlyph.Bounds);
            }
        }

        /// <summary>
        /// Design-unit location derived from the current display bounds: the parent offset is
        /// removed and each coordinate is clamped at zero. Calling GetBoundsOffset also rewrites
        /// Bounds.
        /// </summary>
        protected virtual Tools.DesignPoint CurrentLocation
        {
            get
            {
                Point boundsOffset = this.GetBoundsOffset();
                Point currentLocation = this.Bounds.Location;
                currentLocation.Offset(-boundsOffset.X, -boundsOffset.Y);
                currentLocation.X = Math.Max(0, currentLocation.X);
                currentLocation.Y = Math.Max(0, currentLocation.Y);

                // The constraints service must be available, since its result is used without a
                // null check.
                var snapService = (IDesignSurfaceConstraintsService)this.GetService(typeof(IDesignSurfaceConstraintsService));
                // When snapping to lines, the exact display-to-design conversion is used;
                // otherwise the rounded (grid) conversion is used. Each axis keeps the original
                // unit of the matching model length.
                var lengthX = snapService.IsSnappingToLine
                    ? this.ConversionService.DisplayXToDesignX(currentLocation.X, this.ComponentLeft.OriginalUnit)
                    : this.ConversionService.XToRoundedDesignLength(currentLocation.X, this.ComponentLeft.OriginalUnit);
                var lengthY = snapService.IsSnappingToLine
                    ? this.ConversionService.DisplayYToDesignY(currentLocation.Y, this.ComponentTop.OriginalUnit)
                    : this.ConversionService.YToRoundedDesignLength(currentLocation.Y, this.ComponentTop.OriginalUnit);

                return new Tools.DesignPoint(lengthX, lengthY);
            }
        }

        /// <summary>
        /// Subclass hook called from Initialize once StyleDesigner exists; the base version does
        /// nothing.
        /// </summary>
        protected virtual void InitializeStyleDesigner()
        {
        }

        #region Helper methods

        /// <summary>
        /// Subscribes to Undone so that deferred resyncs can run. DetachEvents, called from
        /// Dispose, removes the same handler.
        /// </summary>
        private void AttachEvents()
        {
            if (UndoService != null)
            {
                UndoService.Undone += OnUndone;
            }
        }

        private void DetachEvents()
        {
            if (UndoService != null)
            {
                UndoService.Undone -= OnUndone;
            }
        }

        /// <summary>
        /// Replays resyncs deferred while an undo was running and returns at once if none are
        /// pending.
        /// </summary>
        protected virtual void OnUndone(object sender, EventArgs e)
        {
            if (!_locationSyncPending && !_sizeSyncPending)
            {
                return;
            }

            // The flags are copied and cleared before the call, so a request recorded again inside
            // SynchronizeWithComponent starts from a clean state instead of being cleared
            // afterwards.
            var locationSyncPending = _locationSyncPending;
            var sizeSyncPending = _sizeSyncPending;
            _locationSyncPending = false;
            _sizeSyncPending = false;
            SynchronizeWithComponent(locationSyncPending, sizeSyncPending);
        }

        #endregion Helper methods

        /// <summary>
        /// Page-break and keep-together properties are hidden when Utils.IsFplReport holds for the
        /// item and shown otherwise. All other properties are decided by the base class.
        /// </summary>
        protected override bool IsApplicable(string propertyName)
        {
            if (propertyName == "PageBreakAtStart" ||
                propertyName == "PageBreakAtEnd" ||
                propertyName == "KeepTogether")
            {
                return !Utils.IsFplReport(ReportItem);
            }

            return base.IsApplicable(propertyName);
        }

        internal bool IsOverlapped
        {
            get
            {
                // False when the item has no parent designer; otherwise the parent decides
                // overlap.
                return this.Parent != null && this.Parent.IsItemOverlapped(ReportItem);
            }
        }

        protected internal virtual ReportItem ReportItem
        {
            // Null when the designed component is not a ReportItem.
            get { return Component as ReportItem; }
        }

        public override Length ComponentTop
        {
            get
            {
                return ReportItem.Top;
            }
        }

        public override Length ComponentLeft
        {
            get
            {
                return ReportItem.Left;
            }
        }

        /// <summary>
        /// Reading the width can write to the model: a derived width that differs from the stored
        /// one and is defined and positive is stored back. For example, an item with undefined
        /// width at Left 1in in the body of a 6.5in-wide report yields 5.5in, and Width becomes
        /// 5.5in.
        /// </summary>
        public override Length ComponentWidth
        {
            get
            {
                var value = DeterminComponentWidth(ReportItem);
                if (ReportItem.Width != value && !value.IsUndefined && value > Length.Zero)
                {
                    ReportItem.Width = value;
                }
                return value;
            }
        }

        /// <summary>
        /// Like ComponentWidth, reading this can store a derived height. For example, an undefined
        /// height at Top 0.5in inside a 3in-high body yields 2.5in, which is written to Height.
        /// </summary>
        public override Length ComponentHeight
        {
            get
            {
                var value = DetermineComponentHeight(ReportItem);
                if (ReportItem.Height != value && !value.IsUndefined && value > Length.Zero)
                {
                    ReportItem.Height = value;
                }
                return value;
            }
        }

        /// <summary>
        /// Looks up the preferred size by the runtime designer type; the static constructor
        /// registers an entry only for ReportItemDesigner itself.
        /// </summary>
        public DesignSize GetPreferableComponentSize()
        {
            return DesignerCultureService.GetPreferableComponentSize(GetType());
        }

        #endregion Overrides

        #region Init methods

        /// <summary>
        /// Registers the default report item size for ReportItemDesigner once per process. When the
        /// culture service is not available globally, nothing is registered.
        /// </summary>
        static ReportItemDesigner()
        {
            var service = GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService;
            if (service != null)
            {
                service.AddPreferableComponentSize(
                    typeof(ReportItemDesigner),
                    new DesignSize(service.ReportItemDefaultWidth, service.ReportItemDefaultHeight));
            }
        }

        /// <summary>
        /// Overridable hook for setting initial defaults; the base version does nothing.
        /// </summary>
        public virtual void InitializeComponentDefaults()
        {
        }

        #endregion Init methods

        #region Synchronization

        /// <summary>
        /// Writes the display bounds back into the model. Everything runs inside one transaction,
        /// with validation and size notifications suppressed; the finally block undoes all three,
        /// including on the early return below.
        /// </summary>
        internal virtual void SynchronizeWithDesigner(bool snapToGridIfNeeded)
        {
            StartTransaction();
            SuppressValidation = true;
            _suppressOnSizeNotifications = true;
            try
            {
                // GetBoundsOffset must run first because it also normalises Bounds, which is read
                // right after it.
                Point offset = GetBoundsOffset();

                Point newLocation = Bounds.Location;
                // The position becomes relative to the parent container and is clamped so that
                // neither coordinate is negative.
                newLocation.Offset(-offset.X, -offset.Y);
                newLocation.X = Math.Max(0, newLocation.X);
                newLocation.Y = Math.Max(0, newLocation.Y);

                Length currentTop = ComponentTop;
                Length currentLeft = ComponentLeft;
                Length newComponentLeft = ComponentLeft;
                // A coordinate is converted only when the display position differs from the
                // current model value, so an edge that did not move keeps its exact model length
                // instead of a re-rounded one.
                if (newLocation.X != ConversionService.ToDisplayWidth(ComponentLeft))
                {
                    newComponentLeft = snapToGridIfNeeded ?
                                        ConversionService.XToRoundedDesignLength(newLocation.X, ComponentLeft.OriginalUnit) :
                                        ConversionService.DisplayXToDesignX(newLocation.X, ComponentLeft.OriginalUnit);
                }

                // Positive when the left edge moved left; for example, Left going from 2in to
                // 1.5in gives 0.5in, which is added to the width below so that the right edge
                // stays in place.
                Length leftOffset = currentLeft - newComponentLeft;

                Length newComponentTop = ComponentTop;
                if (newLocation.Y != ConversionService.ToDisplayHeight(ComponentTop))
                {
                    newComponentTop = snapToGridIfNeeded ?
                        ConversionService.YToRoundedDesignLength(newLocation.Y, ComponentTop.OriginalUnit) :
                        ConversionService.DisplayYToDesignY(newLocation.Y, ComponentLeft.OriginalUnit);
                }

                Length topOffset = currentTop - newComponentTop;

                Length newComponentWidth = ComponentWidth;
                Length newComponentHeight = ComponentHeight;

                // Inside a grid parent the size is not derived from bounds and keeps the current
                // model width and height.
                if (!IsParentGrid)
                {
                    if (Bounds.Width != ConversionService.ToDisplayWidth(ComponentWidth))
                    {
                        // When the left edge moved, the width changes by the same amount.
                        // Otherwise the width is taken from the right edge: the display right
                        // minus the parent offset, converted, minus ComponentLeft; for example, a
                        // right edge at 4in with Left 1in gives 3in.
                        if (!Utils.ApproxEquals(leftOffset, Length.Zero))
                        {
                            newComponentWidth = ComponentWidth + leftOffset;
                        }
                        else
                        {
                            newComponentWidth = (snapToGridIfNeeded ?
                                ConversionService.XToRoundedDesignLength(Bounds.Width + Bounds.Left - offset.X, ComponentWidth.OriginalUnit) :
                                ConversionService.DisplayXToDesignX(Bounds.Width + Bounds.Left - offset.X, ComponentWidth.OriginalUnit)) - ComponentLeft;
                        }
                    }

                    if (Bounds.Height != ConversionService.ToDisplayHeight(ComponentHeight))
                    {
                        if (!Utils.ApproxEquals(topOffset, Length.Zero))
                        {
                            newComponentHeight = ComponentHeight + topOffset;
                        }
                        else
                        {
                            newComponentHeight = (snapToGridIfNeeded ?
                                ConversionService.YToRoundedDesignLength(Bounds.Height + Bounds.Top - offset.Y, ComponentHeight.OriginalUnit) :
                                ConversionService.DisplayYToDesignY(Bounds.Height + Bounds.Top - offset.Y, ComponentHeight.OriginalUnit)) - ComponentTop;
                        }
                    }
                }

                // An item whose left or top equals the cached zero length always counts as moved,
                // so its location is written again on every sync.
                bool locationChanged = newComponentLeft != currentLeft
                    || newComponentTop != currentTop
                    || newComponentLeft == _zeroLength
                    || newComponentTop == _zeroLength;
                bool sizeChanged = newComponentWidth != ComponentWidth
                    || newComponentHeight != ComponentHeight;

                // When the item grew up or to the left, location is written before size and the
                // method returns. Otherwise size is written first, then location. Each write goes
                // through the shadow property setter, which clamps the value.
                if (Utils.GreaterThenZero(topOffset) ||
                    Utils.GreaterThenZero(leftOffset))
                {
                    //do not change location with size
                    if (locationChanged)
                    {
                        SetShadowProperty("ComponentLocation", new DesignPoint(newComponentLeft, newComponentTop));
                    }

                    if (sizeChanged)
                    {
                        SetShadowProperty(
                            "ComponentSize",
                            Utils.EnsureSize(new DesignSize(newComponentWidth, newComponentHeight)));
                    }

                    return;
                }

                if (sizeChanged)
                {
                    SetShadowProperty(
                        "ComponentSize",
                        Utils.EnsureSize(new DesignSize(newComponentWidth, newComponentHeight)));
                }

                if (locationChanged)
                {
                    SetShadowProperty("ComponentLocation", new DesignPoint(newComponentLeft, newComponentTop));
                }
            }
            finally
            {
                _suppressOnSizeNotifications = false;
                SuppressValidation = false;
                EndTransaction();
            }
        }

        /// <summary>
        /// The public entry point always uses grid-rounded conversion.
        /// </summary>
        public override void SynchronizeWithDesigner()
        {
            SynchronizeWithDesigner(true);
        }

        /// <summary>
        /// Returns the item's offset inside a composite parent, or Point.Empty without one. As a
        /// side effect it rewrites Bounds: each edge whose display position, minus the offset,
        /// already matches the model edge is copied from Left, Top, Right or Bottom, and the
        /// opposite edge is kept.
        /// </summary>
        internal Point GetBoundsOffset()
        {
            var parent = Parent as IReportItemCompositeDesigner;
            Point offset = Point.Empty;
            if (parent != null)
            {
                parent.GetDesignerPosition(ReportItem, out offset);
            }

            bool calcWidth = Left - offset.X == ConversionService.ToDisplayWidth(ComponentLeft);
            bool calcRight = Right - offset.X == ConversionService.ToDisplayWidth(ComponentLeft + ComponentWidth);
            bool calcHeight = Top - offset.Y == ConversionService.ToDisplayHeight(ComponentTop);
            bool calcBottom = Bottom - offset.Y == ConversionService.ToDisplayHeight(ComponentTop + ComponentHeight);
            Rectangle bounds = Bounds;
            if (calcWidth)
            {
                bounds.Width = (bounds.Right - Left);
                bounds.X = Left;
            }

            if (calcRight)
            {
                bounds.Width = (Right - bounds.Left);
            }

            if (calcHeight)
            {
                bounds.Height = (bounds.Bottom - Top);
                bounds.Y = Top;
            }

            if (calcBottom)
            {
                bounds.Height = (Bottom - bounds.Top);
            }

            Bounds = bounds;
            return offset;
        }

        /// <summary>
        /// Moves the item onto the grid: the model location is converted to display units, snapped
        /// to a grid point, and the display Location is shifted by the design difference.
        /// Validation and size notifications are suppressed while this runs.
        /// </summary>
        internal void DoAlignToGrid()
        {
            SuppressValidation = true;
            _suppressOnSizeNotifications = true;
            try
            {
                DesignPoint oldLocation = ComponentLocation;
                Point dispLoc = ConversionService.ToDisplayPoint(oldLocation.Left, oldLocation.Top);
                DesignPoint newLocation = ConversionService.ToGridPoint(dispLoc, true);
                // For example, if snapping moves Left from 1.07in to 1.125in, the display X grows
                // by the display width of 0.055in.
                Location = new Point(
                    Location.X + ConversionService.ToDisplayWidth(newLocation.Left - ComponentLocation.Left),
                    Location.Y + ConversionService.ToDisplayHeight(newLocation.Top - ComponentLocation.Top));
                //do not synchronise with control because designer is already synchronised, we need to set component property directly
                SetShadowProperty("ComponentLocation", newLocation);
            }
            finally
            {
                _suppressOnSizeNotifications = false;
                SuppressValidation = false;
            }
        }

        /// <summary>
        /// Resyncs both location and size from the model.
        /// </summary>
        public override void SynchronizeWithComponent()
        {
            SynchronizeWithComponent(true, true);
        }

        /// <summary>
        /// Moves the display to match the model, or only records the request while an undo runs.
        /// The area that is repainted covers both the old and the new position.
        /// </summary>
        private void SynchronizeWithComponent(bool location, bool size)
        {
            if (!location && !size)
            {
                // A call that asks for neither location nor size is only traced; execution
                // continues and still invalidates the glyph area.
                Trace.TraceError("SynchronizeWithComponent: neither size, neither location change was requested");
            }

            // During undo, model values may still change, so the request is stored in the pending
            // flags and OnUndone performs it once the undo finishes.
            if (UndoService != null && UndoService.UndoInProgress)
            {
                if (location)
                {
                    _locationSyncPending = true;
                }

                if (size)
                {
                    _sizeSyncPending = true;
                }

                return;
            }

            // The old area is captured before anything moves so that the space the item leaves is
            // repainted too.
            var bounds = Utils.GetOuterClientRectangle(ControlGlyph.ComponentDesigner as ReportComponentDesigner);
            var oldGlyphBounds = ControlGlyph.Bounds;

            bounds = Rectangle.Union(bounds, oldGlyphBounds);

            var newBounds = Bounds;
            var parent = Parent as IReportItemCompositeDesigner;
            if (parent != null)
            {
                // A composite parent places the item itself; otherwise Bounds is rebuilt from the
                // model for the requested parts only.
                parent.RePositionInContainer(ReportItem, location, size);
            }
            else
            {
                if (location)
                {
                    newBounds.Location = ConversionService.ToDisplayPoint(ComponentLeft, ComponentTop);
                }

                if (size)
                {
                    newBounds.Size = ConversionService.ToDisplaySize(ComponentWidth, ComponentHeight);
                }
                Bounds = newBounds;
            }
            // The invalidated area adds the new glyph bounds, twice the selection frame on each
            // side and the fixed-size frame size, so that handles and frames are erased as well.
            bounds = Rectangle.Union(bounds, ControlGlyph.Bounds);
            bounds.Inflate(ControlBodyGlyph.SelectionFrameSize.Width * 2, ControlBodyGlyph.SelectionFrameSize.Height * 2);
            bounds.Size += FixedSizeGlyph.FixedSizeFrameSize;

            BehaviorService.Invalidate(bounds);
        }

        /// <summary>
        /// The maximum clamp runs before the minimum clamp against Empty, so a negative coordinate
        /// ends up at zero even when the maximum is smaller.
        /// </summary>
        internal virtual Tools.DesignPoint ValidateComponentLocation(Tools.DesignPoint location)
        {
            location = Utils.RestrictAtMaxLocation(location, MaximalLocation);
            location = Utils.RestrictAtMinLocation(location, Tools.DesignPoint.Empty);

            return location;
        }

        /// <summary>
        /// Lets tests call the protected change handler directly.
        /// </summary>
        internal void OnComponentChanged_TESTONLY(object sender, ComponentChangedEventArgs e)
        {
            OnComponentChanged(sender, e);
        }

        /// <summary>
        /// Reacts to model changes: size, move and ZIndex changes on this component, plus dataset
        /// renames and replacements that affect a data region's DataSetName. Vetoed changes and
        /// items without a composite parent return before the base handler runs.
        /// </summary>
        protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            // Only members of this designer's own component take this branch.
            if (e != null && e.Component == Component && e.Member != null) //change on this component
            {
                var synchSize = Utils.GetSynchSize(e.Member);
                var synchLocation = Utils.GetSynchLocation(e.Member);

                if (synchSize || synchLocation)
                {
                    // When a member is both size- and location-related, the change is reported as
                    // a resize.
                    LayoutChangeType changeType = synchSize ? LayoutChangeType.ControlSize : LayoutChangeType.ControlMove;

                    // A listener vetoed the change: the old value is written back through the
                    // descriptor and the display is resynced to the restored model.
                    if (!RaiseLayoutChanging(changeType, ComponentName, e.NewValue, e.OldValue))
                    {
                        var pd = e.Member as PropertyDescriptor;
                        if (pd != null)
                        {
                            pd.SetValue(Component, e.OldValue);
                            SynchronizeWithComponent(synchLocation, synchSize);
                        }
                        return;
                    }

                    // Without a composite parent the method returns here, so there is no resync,
                    // no LayoutChanged event and no base call.
                    var parent = Parent as IReportItemCompositeDesigner;
                    if (parent == null)
                    {
                        return;
                    }

                    // SuppressValidation is true while SynchronizeWithDesigner and DoAlignToGrid
                    // write; only other changes let the parent grow to hold the item.
                    if (!SuppressValidation)
                    {
                        if (Utils.ShouldAccommodateChildren(Parent))
                        {
                            parent.SetBounds(new Tools.DesignPoint(ComponentLeft, ComponentTop), new Tools.DesignSize(ComponentWidth, ComponentHeight));
                        }
                    }

                    SynchronizeWithComponent(synchLocation, synchSize);

                    var reportDefinition = Utils.GetReportDefinition(Component);
                    // A report with a non-empty MasterReport counts as a subreport; peers are
                    // moved only when the item holds a child content placeholder and the report is
                    // not such a subreport.
                    var isSubReport = reportDefinition != null && reportDefinition.Report != null && !string.IsNullOrEmpty(reportDefinition.Report.MasterReport);
                    if (synchSize && Utils.ContainsChildContentPlaceHolder(this) && !isSubReport)
                    {
                        // The old and new sizes are rebuilt from the member that changed; for
                        // Width or Height, the other dimension comes from the current component
                        // size.
                        if (e.Member.Name == "ComponentSize")
                        {
                            BehaviorService.MovePeers(
                                this, (Tools.DesignSize)e.OldValue, (Tools.DesignSize)e.NewValue);
                        }

                        else if (e.Member.Name == "Width")
                        {
                            BehaviorService.MovePeers(
                                this, new Tools.DesignSize((Length)e.OldValue, ComponentHeight), new Tools.DesignSize((Length)e.NewValue, ComponentHeight));
                        }

                        else if (e.Member.Name == "Height")
                        {
                            BehaviorService.MovePeers(
                                this, new Tools.DesignSize(ComponentWidth, (Length)e.OldValue), new Tools.DesignSize(ComponentWidth, (Length)e.NewValue));
                        }
                    }

                    RaiseLayoutChanged(changeType);
                }
                else if (e.Member.Name == "ZIndex")
                {
                    // A vetoed z-order change is rolled back, and the false/false resync only
                    // traces and repaints.
                    if (!RaiseLayoutChanging(LayoutChangeType.ControlZOrder, ComponentName, e.NewValue, e.OldValue))
                    {
                        var pd = e.Member as PropertyDescriptor;
                        if (pd != null)
                        {
                            pd.SetValue(Component, e.OldValue);
                            SynchronizeWithComponent(false, false);
                        }
                        return;
                    }

                    var parent = Parent as IReportItemContainerDesigner;

                    var parentComponent = parent as GrapeCity.QuaveRen.Design.DdrDesigner.Designers.ReportComponentDesigner;
                    if (parent != null && parent.Designers != null && parentComponent != null)
                    {
                        // Removing the designer and adding it back to the parent's layout
                        // container, after registering it with the default adorner, places it
                        // again according to its new ZIndex; the parent's glyph area is then
                        // repainted.
                        parent.Designers.Remove(this);

                        BehaviorService.AddToDefaultAdorner(this);
                        parent.Designers.AddToLayoutContainer(this);
                        BehaviorService.Invalidate(parentComponent.ControlGlyph.Bounds);
                    }
                    RaiseLayoutChanged(LayoutChangeType.ControlZOrder);
                }
            }

            else if (Component is DataRegion && e != null && e.Component is IDataSet &&
                e.Member != null && e.Member.Name == "ComponentName")
            {
                // When a dataset is renamed, a data region bound to the old name follows the new
                // name.
                if (((DataRegion)Component).DataSetName == e.OldValue.ToString())
                {
                    ((DataRegion)Component).DataSetName = e.NewValue.ToString();
                }
            }
            else if (Component is DataRegion && e != null &&
                e.OldValue is DataSetCollection && e.NewValue is DataSetCollection)
            {
                var oldCollection = e.OldValue as DataSetCollection;
                var newCollection = e.NewValue as DataSetCollection;
                var oldDsName = oldCollection.Cast<IDataSet>().FirstOrDefault(ds => ds.Name == ((DataRegion)Component).DataSetName);
                var newDsName = newCollection.Cast<IDataSet>().FirstOrDefault(ds => ds.Name == ((DataRegion)Component).DataSetName);
                // When the dataset collection is replaced and the bound dataset exists only in the
                // old collection, the binding is cleared. A name missing from both collections is
                // left unchanged.
                if (oldDsName != null && newDsName == null)
                {
                    ((DataRegion)Component).DataSetName = string.Empty;
                }
            }

            base.OnComponentChanged(sender, e);
        }

        #endregion Synchronization

        #region Component info

        //this method should not return undefined Length
        private static Length DetermineComponentHeight(ReportItem reportItem)
        {
            // Fills the shared zero length on first use. For an undefined height, a Line gets
            // zero, and a Body or PageHeaderFooter parent gives the section height minus Top.
            // Table cells, matrices and tablixes give zero, and another report item parent gives
            // its own derived height minus Top, recursively; for example, a 4in rectangle with a
            // child at Top 1in gives 3in. A defined height is returned unchanged.
            if (_zeroLength.IsUndefined)
            {
                var service = GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService;
                if (service != null)
                {
                    _zeroLength = service.ZeroLength;
                }
            }

            if (reportItem == null)
            {
                return _zeroLength;
            }

            if (reportItem.Height.IsUndefined) //try to calculate height
            {
                if (reportItem is Line)
                {
                    return _zeroLength;
                }

                if (reportItem.Parent is Body)
                {
                    return ((Body)reportItem.Parent).Height - reportItem.Top;
                }

                if (reportItem.Parent is PageHeaderFooter)
                {
                    return ((PageHeaderFooter)reportItem.Parent).Height - reportItem.Top;
                }

                if (reportItem.Parent is TableCell ||
                    reportItem.Parent is PageReportModel.Matrix ||
                    reportItem.Parent is PageReportModel.Tablix) //returns undefined > _zeroLength
                {
                    return _zeroLength;
                }

                if (reportItem.Parent is ReportItem)
                {
                    var val = DetermineComponentHeight(reportItem.Parent as ReportItem) - reportItem.Top;
                    // A child placed below its parent's derived height produces a negative value;
                    // it is traced and still returned.
                    if (val < _zeroLength)
                    {
                        Trace.TraceWarning("Negative item height detected?");
                    }

                    return val;
                }
            }
            return reportItem.Height;
        }


        /// <summary>
        /// Mirrors DetermineComponentHeight for widths, except that Body and PageHeaderFooter
        /// parents measure against the owning Report's width minus Left, and give zero when the
        /// section's parent is not a Report.
        /// </summary>
        private static Length DeterminComponentWidth(ReportItem reportItem)
        {
            if (_zeroLength.IsUndefined)
            {
                var service = GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService;
                if (service != null)
                {
                    _zeroLength = service.ZeroLength;
                }
            }

            if (reportItem == null)
            {
                return _zeroLength;
            }

            if (reportItem.Width.IsUndefined)
            {
                if (reportItem is Line)
                {
                    return _zeroLength;
                }

                if (reportItem.Parent is Body || reportItem.Parent is PageHeaderFooter)
                {
                    Report report = reportItem.Parent is Body ? ((Body)reportItem.Parent).Parent as Report : ((PageHeaderFooter)reportItem.Parent).Parent as Report;

                    if (report == null)
                    {
                        return _zeroLength;
                    }
                    return report.Width - reportItem.Left;
                }

                if (reportItem.Parent is TableCell ||
                    reportItem.Parent is PageReportModel.Matrix ||
                    reportItem.Parent is PageReportModel.Tablix)
                {
                    //returns undefined > _zeroLength
                    return _zeroLength;
                }

                if (reportItem.Parent is ReportItem)
                {
                    var val = DeterminComponentWidth(reportItem.Parent as ReportItem) - reportItem.Left;
                    if (val < _zeroLength)
                    {
                        Trace.TraceWarning("Negative component width");
                    }

                    return val;
                }
            }
            return reportItem.Width;
        }

        /// <summary>
        /// An undefined fixed dimension falls back to the item's own width or height. Only a
        /// dimension exactly equal to Length.Zero is replaced by the value clamped at
        /// ComponentSize; any other value is returned as passed.
        /// </summary>
        protected DesignSize GetComponentFixedSize(Length fixedWidth, Length fixedHeight)
        {
            if (fixedWidth.IsUndefined)
            {
                fixedWidth = ReportItem.Width;
            }

            if (fixedHeight.IsUndefined)
            {
                fixedHeight = ReportItem.Height;
            }

            var newSize = new DesignSize(fixedWidth, fixedHeight);
            newSize = Utils.RestrictAtMinSize(newSize, ComponentSize);
            return new DesignSize(fixedWidth != Length.Zero ? fixedWidth : newSize.Width, fixedHeight != Length.Zero ? fixedHeight : newSize.Height);
        }
        #endregion Component info

        #region CopyPasteDuplicate

        /// <summary>
        /// Hook for copying extra properties from another item during copy, paste or duplicate; the
        /// base version copies nothing.
        /// </summary>
        public virtual void CopyReportItemProperties(ReportItem fromItem)
        {
        }

        #endregion CopyPasteDuplicate

        #region Render methods

        protected override void OnSizeChanged(EventArgs e)
        {
            // Skips the base size notification while the designer writes display-driven geometry
            // into the model.
            if (!_suppressOnSizeNotifications)
            {
                base.OnSizeChanged(e);
            }
        }

        /// <summary>
        /// Repaints the glyph together with its selection and fixed-size frames, using the same
        /// inflation as SynchronizeWithComponent. Nothing happens before the item and glyph exist.
        /// </summary>
        protected virtual void UpdateControlGlyph()
        {
            //invalidate only if they're initialised already
            if (ReportItem == null || ControlGlyph == null)
            {
                return;
            }

            var invalidateRect = ControlGlyph.Bounds;
            invalidateRect.Inflate(ControlBodyGlyph.SelectionFrameSize.Width * 2, ControlBodyGlyph.SelectionFrameSize.Height * 2);
            invalidateRect.Size += FixedSizeGlyph.FixedSizeFrameSize;
            BehaviorService.Invalidate(invalidateRect);
        }
        #endregion Render methods

        #region Internal methods

        internal SectionDesigner BodyDesigner
        {
            get
            {
                // Scans the host container for the first Body component and caches its designer;
                // the scan is repeated on each read while the cache is still null.
                if (_bodyDesigner == null && this.Component != null && this.Component.Site != null)
                {
                    var host = this.Component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
                    if (host != null)
                    {
                        Body body = null;
                        foreach (var component in host.Container.Components)
                        {
                            body = component as Body;
                            if (body != null)
                            {
                                break;
                            }
                        }

                        _bodyDesigner = host.GetDesigner(body) as SectionDesigner;
                    }
                }
                return _bodyDesigner;
            }
        }

        internal bool ParentSectionIsBody
        {
            get
            {
                var parent = this.Parent;
                // Climbs the designer chain until it reaches a SectionDesigner or the top, and
                // reports whether that designer is the body designer.
                while (parent.Parent != null && !(parent is SectionDesigner))
                {
                    parent = parent.Parent;
                }

                return parent is BodyDesigner;
            }
        }

        protected internal bool HasReportData
        {
            get
            {
                var report = GetReportDefinition().Report;
                // Requires at least one dataset, plus either a data source or a shared dataset on
                // the first dataset; only the first dataset is checked.
                return report.DataSets.Count > 0 && (report.DataSources.Count > 0 || report.DataSets[0].SharedDataSet != null);
            }
        }

        /// <summary>
        /// When set, the ComponentLocation setter skips the maximum-location clamp.
        /// </summary>
        internal bool SuppressComponentLocationValidation { get; set; }

        protected override PageReportModel.BackgroundImage BackgroundImage
        {
            get
            {
                if (ReportItem == null)
                {
                    return null;
                }
                var bgImage = this.ReportItem.Style.BackgroundImage;

                // The item's own image is used only when its source and every part are explicit,
                // meaning none of them is inherited.
                if (bgImage.Source != ImageSource.Inherited &&
                    !bgImage.Value.IsInheritedValue() &&
                    !bgImage.MIMEType.IsInheritedValue() &&
                    !bgImage.BackgroundRepeat.IsInheritedValue())
                {
                    return bgImage;
                }

                //get computed style setted specially when we do need inherited backgroundimage
                if (this.StyleDesigner != null)
                {
                    // Otherwise a new BackgroundImage is built from the computed (inherited)
                    // style. It is null when there is no style designer.
                    var backgroundImg = StyleDesigner.ComputedStyle.BackgroundImage;

                    return new PageReportModel.BackgroundImage()
                    {
                        Source = backgroundImg.Source,
                        Value = backgroundImg.Value,
                        MIMEType = backgroundImg.MIMEType,
                        BackgroundRepeat = backgroundImg.BackgroundRepeat
                    };
                }

                return null;
            }
        }

        #endregion Internal methods

        #region ShadowProperties

        [DisplayName("Location"),
        Category("Layout"),
        ShadowProperty(ResourceKey.PropertyLocation, ResourceKey.PropertyLocationDescription)]
        protected virtual DesignPoint ComponentLocation
        {
            get
            {
                // An item whose glyph cannot be moved reports a zero location and ignores writes
                // to it.
                if (ControlGlyph != null && !ControlGlyph.Behavior.CanMoveGlyph(ControlGlyph))
                {
                    return new DesignPoint(new Length("0in"), new Length("0in"));
                }

                return new DesignPoint(ReportItem.Left, ReportItem.Top);
            }
            set
            {
                if (ControlGlyph != null && !ControlGlyph.Behavior.CanMoveGlyph(ControlGlyph))
                {
                    return;
                }

                if (!SuppressComponentLocationValidation)
                {
                    // Only the maximum is enforced here; the minimum clamp is in
                    // ValidateComponentLocation.
                    value = Utils.RestrictAtMaxLocation(value, MaximalLocation);
                }

                ReportItem.Left = value.Left;
                ReportItem.Top = value.Top;
            }
        }

        [DisplayName("Size"),
        Category("Layout"),
        ShadowProperty(ResourceKey.PropertySize, ResourceKey.PropertySizeDescription)]
        protected virtual DesignSize ComponentSize
        {
            get
            {
                // Goes through ComponentWidth and ComponentHeight, so reading it can store derived
                // dimensions in the model.
                return new DesignSize(ComponentWidth, ComponentHeight);
            }
            set
            {
                // Writes pass through RestrictToMinMaxSize, so the model receives a clamped size.
                value = RestrictToMinMaxSize(value);
                ReportItem.Width = value.Width;
                ReportItem.Height = value.Height;
            }
        }

        internal DesignSize RestrictToMinMaxSize(DesignSize size)
        {
            var result = size;
            // The maximum clamp runs first, so the minimum wins when the two conflict.
            result = Utils.RestrictAtMaxSize(this, result, MaximalSize);
            result = Utils.RestrictAtMinSize(result, MinimalSize);

            // Resize operation of child components may cause incorrect calculation of
            // container's size, undo redo operation suppress this action
            if (this is IReportItemContainerDesigner && !UndoService.UndoInProgress)
            {
                // Containers are also kept large enough for their children, except during undo, as
                // the comment above explains.
                result = Utils.ValidateMinBounds((object)this as IReportItemContainerDesigner, result);
            }

            return result;
        }


        [DisplayName("Name"),
        ParenthesizePropertyName(true),
        ShadowProperty(ResourceKey.PropertyName, ResourceKey.PropertyNameDescription),
        Category("Design")]
        protected internal virtual string ComponentName
        {
            get
            {
                if (ReportItem.Site == null)
                    return string.Empty;
                return ReportItem.Site.Name;
            }
            set
            {
                // Does nothing without an item, a site or a designer host.
                if (ReportItem == null ||
                    ReportItem.Site == null ||
                    GetDesignerHost() == null)
                {
                    return;
                }

                var nameService =
                   ReportItem.Site.GetService(typeof(INameCreationService)) as INameCreationService;
                if (nameService != null)
                {
                    // The name service may reject the name first; the identifier check then throws
                    // for names that are not valid identifiers.
                    nameService.ValidateName(value);
                }

                if (!Utils.IsValidCLRIdentifier(value))
                {
                    throw new ArgumentException(string.Format(CommonResources.ErrorInvalidReportItemName, value));
                }

                var oldName = ReportItem.Site.Name;
                // The case-sensitive comparison decides whether a rename happens. A duplicate that
                // matches the old name apart from case is allowed, so renaming TextBox1 to
                // textbox1 passes the duplicate check.
                if (string.Compare(oldName, value, false, CultureInfo.InvariantCulture) != 0)
                {
                    if (Utils.NameExists(nameService, ReportItem.Site.Container, value, ReportItem) &&
                        string.Compare(oldName, value, true, CultureInfo.InvariantCulture) != 0)
                    {
                        throw new ArgumentException(string.Format(CommonResources.ErrorDuplicateName, value));
                    }

                    // Subclasses get the old and new names before the site is renamed.
                    OnRename(oldName, value);

                    ReportItem.Site.Name = value;
                    // If the site did not take the new name, it is forced through
                    // Utils.HackSiteName and the rename notification is raised explicitly.
                    if (ReportItem.Site.Name != value)
                    {
                        Utils.HackSiteName(ReportItem.Site, value);
                        NotificationService.OnComponentRename(ReportItem, oldName, (string)value);
                    }
                }
                ReportItem.Name = value;

                // The model name is updated even when only case or nothing changed, and the item
                // is reselected on its own.
                SelectionService.SetSelectedComponents(new[] { ReportItem }, SelectionTypes.Replace);
            }
        }

        [DisplayName("Visibility"),
        Category("Appearance"),
        ShadowProperty(ResourceKey.PropertyVisibility, ResourceKey.PropertyVisibilityDescription)]
        protected Tools.DesignVisibility ComponentVisibility
        {
            get
            {
                // Wraps the model's Hidden and ToggleItem in one grid value; the setter writes
                // both back.
                return new DesignVisibility(ReportItem.Visibility.Hidden, ReportItem.Visibility.ToggleItem);
            }
            set
            {
                ReportItem.Visibility.Hidden = value.Hidden;
                ReportItem.Visibility.ToggleItem = value.ToggleItem;
            }
        }

        private void AddShadowProxies()
        {
            // The TextBox only serves as a typed target for the property selectors; its values are
            // never read here.
            ReportItem dummyRI = new TextBox();
            AddProperty(dummyRI, ri => ri.ToolTip,
                new DescriptionAttribute(CommonResources.PropertyToolTipDescription),
                new DisplayNameAttribute(CommonResources.PropertyToolTip));
            AddProperty(dummyRI, ri => ri.Bookmark,
                new DescriptionAttribute(CommonResources.PropertyBookmarkDescription),
                new DisplayNameAttribute(CommonResources.PropertyBookmark));
            AddProperty(dummyRI, ri => ri.Label,
                new DescriptionAttribute(CommonResources.PropertyLabelDescription),
                new DisplayNameAttribute(CommonResources.PropertyLabel));

            AddProperty(dummyRI, ri => ri.DataElementName,
                Categories.Data,
                new DescriptionAttribute(CommonResources.PropertyDataElementNameDescription),
                new DisplayNameAttribute(CommonResources.PropertyDataElementName));
            AddProperty(dummyRI, ri => ri.DataElementOutput,
                Categories.Data,
                new DescriptionAttribute(CommonResources.PropertyDataElementOutputDescription),
                new DisplayNameAttribute(CommonResources.PropertyDataElementOutput));
            // Parent is registered read-only and not browsable, so it does not appear in the grid.
            AddProperty(dummyRI, ri => ri.Parent,
                Categories.Layout,
                ReadOnlyAttribute.Yes,
                BrowsableAttribute.No,
                new DescriptionAttribute(CommonResources.PropertyParentDescription),
                new DisplayNameAttribute(CommonResources.PropertyParent));

            // LayerName lives on the designer itself, with a default of "default" and the shared
            // layer-name converter.
            AddProperty(this, x => x.LayerName,
                Categories.Design,
                new DefaultValueAttribute("default"),
                LayerNameTypeConverterAttribute,
                new DescriptionAttribute(CommonResources.PropertyLayerNameDescription),
                new DisplayNameAttribute(CommonResources.PropertyLayerName));
        }

        public string LayerName
        {
            get
            {
                return ReportItem.LayerName;
            }
            set
            {
                // Clears the selection before changing layers, then applies the layer to the item
                // and to every report item nested in it at any depth.
                SelectionService.SetSelectedComponents(new IComponent[] { });

                ReportItem.LayerName = value;
                foreach (var item in GetReportItems(ReportItem as IReportComponentContainer))
                {
                    item.LayerName = value;
                }
            }
        }

        /// <summary>
        /// Hook called with the old and new names before the site is renamed; the base version does
        /// nothing.
        /// </summary>
        protected internal virtual void OnRename(string oldName, string newName)
        {
        }

        internal bool IsTransparentItem()
        {
            if (!_styleChanged)
            {
                return _isTransparent;
            }
            // The dirty flag is cleared before the early returns, so a false result from a missing
            // service or item is not cached in _isTransparent.
            _styleChanged = false;
            if (ExpressionEvaluatorService == null)
            {
                return false;
            }

            var reportItem = Component as ReportItem;
            if (reportItem == null)
            {
                return false;
            }

            var color = reportItem.Style.BackgroundColor;

            // An inherited background colour is replaced by the computed style colour when a style
            // designer exists.
            if (color.IsInheritedValue() && this.StyleDesigner != null)
            {
                color = StyleDesigner.ComputedStyle.BackgroundColor;
            }

            var value = Convert.ToString(ExpressionEvaluatorService.Evaluate(color));
            // The colour expression is evaluated to a string; the item is transparent when the
            // parsed colour's alpha is 0.
            _isTransparent = Utils.ColorFromString(value).A == 0;
            return _isTransparent;
        }

        internal bool IsParentsTransparent()
        {
            // An item placed directly in the body counts as having transparent parents.
            if (BodyDesigner == Parent)
            {
                return true;
            }

            // Any opaque ancestor makes the result false. On reaching the ancestor whose parent is
            // the body, the result is whether the body has a design background image. A chain that
            // ends without reaching the body gives true.
            for (var parent = Parent; parent != null; parent = parent.Parent)
            {
                if (!parent.IsTransparent)
                {
                    return false;
                }
                if (this.BodyDesigner == parent.Parent)
                {
                    return this.BodyDesigner.DesignBackgroundImage != null;
                }
            }
            return true;
        }

        private IExpressionEvaluatorService ExpressionEvaluatorService
        {
            get
            {
                if (_expressionEvaluatorService == null && this.Component != null && this.Component.Site != null)
                {
                    _expressionEvaluatorService = this.Component.Site.GetService(typeof(IExpressionEvaluatorService)) as IExpressionEvaluatorService;
                }
                return _expressionEvaluatorService;
            }
        }

        /// <summary>
        /// Depth-first walk over nested containers: each report item is yielded before anything
        /// inside it. A null container yields nothing.
        /// </summary>
        private static IEnumerable<ReportItem> GetReportItems(IReportComponentContainer container)
        {
            if (container == null)
            {
                yield break;
            }

            foreach (var component in container.Components)
            {
                var reportItem = component as ReportItem;
                if (reportItem != null)
                {
                    yield return reportItem;
                }

                var containerItem = component as IReportComponentContainer;
                foreach (var item in GetReportItems(containerItem))
                {
                    yield return item;
                }
            }
        }

        internal void GrabProperties(ItemDesignerBase designer)
        {
            // Copies the other designer's descriptors into this designer's shadow properties by
            // name and replaces entries that have the same name.
            foreach (var pd in designer.GetProperties().OfType<PropertyDescriptor>())
            {
                ShadowProperties[pd.Name] = pd;
            }
        }

        #endregion ShadowProperties

        #region IDisposable

        private bool _isDisposed;

        protected override void Dispose(bool disposing)
        {
            // Later calls return at once, so the handler is detached and the base dispose runs
            // only on the first call.
            if (_isDisposed)
            {
                return;
            }
            try
            {
                if (disposing)
                {
                    DetachEvents();
                }
                _isDisposed = true;
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        #endregion IDisposable
        #region ReportItemActionList

        /// <summary>
        /// Smart-tag action list exposing the designer properties and the grid commands of a report
        /// item.
        /// </summary>
        private sealed class ReportItemActionList : DesignerActionList
        {
            private readonly ReportItemDesigner designer;
            public ReportItemActionList(ReportItemDesigner designer)
                : base(designer == null ? null : designer.Component)
            {
                // The base constructor gets null first, then the null designer is rejected here.
                if (designer == null)
                {
                    throw new ArgumentNullException(@"component");
                }
                this.designer = designer;
            }

            public override DesignerActionItemCollection GetSortedActionItems()
            {
                DesignerActionItemCollection actionItems = new DesignerActionItemCollection();
                // Design and Layout headers come first, then one property item for each shadow
                // property that qualifies as a designer property.
                actionItems.Add(new DesignerActionHeaderItem("Design"));
                actionItems.Add(new DesignerActionHeaderItem("Layout"));

                foreach (PropertyDescriptor pd in this.designer.ShadowProperties.PropertyDescriptors)
                {
                    if (IsDesignerProperty(pd, typeof(ReportItem)))
                    {
                        // Descriptors declared on ReportItemDesigner are bound to the designer;
                        // all others are bound to the model item.
                        actionItems.Add(new DesignerActionPropertyItem(pd, (IComponent)(pd.ComponentType == typeof(ReportItemDesigner) ? (IComponent)designer : designer.ReportItem)));
                    }
                }
                // Command items are added afterwards from this list's attributed handlers.
                InferCommandItems(this, actionItems);
                return actionItems;
            }

            /// <summary>
            /// Handles two command IDs with the same action: it rewrites the model from the display
            /// bounds with grid rounding and then repaints the glyph area.
            /// </summary>
            [UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 39)]
            [UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 40)]
            private CommandStatus OnSnapToGrid(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                this.designer.SynchronizeWithDesigner();
                this.designer.UpdateControlGlyph();
                return CommandStatus.NoError;
            }

            /// <summary>
            /// Snaps the model location to the grid and moves the display by the same distance,
            /// then repaints the glyph area.
            /// </summary>
            [UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 5)]
            private CommandStatus OnAlignToGrid(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                this.designer.DoAlignToGrid();
                this.designer.UpdateControlGlyph();
                return CommandStatus.NoError;
            }
        }
        #endregion ReportItemActionList
    }
}
