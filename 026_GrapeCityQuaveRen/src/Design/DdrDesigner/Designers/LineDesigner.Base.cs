/*
 * Provides the design-surface behaviour of a line report item, whose start point is the item's
 * Left/Top and whose Width/Height are signed, so the end point may lie left of or above the start.
 * The designer keeps a signed display-pixel size in _size, while ComponentLeft/Top/Width/Height
 * return the normalized bounding box the control occupies. Mouse resizing runs through
 * LineBehavior and LineMouseTrackingInfo.GetNewBounds, which produce signed bounds;
 * ResizeComponentDesigner pushes them to the parent designer and LineSize. SynchronizeWithDesigner
 * writes display state back to the item as ComponentBounds, and OnComponentChanged turns item
 * changes into fresh _size and control bounds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using DesignerActionHeaderItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionHeaderItem;
using DesignerActionItemCollection = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionItemCollection;
using DesignerActionList = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionList;
using DesignerActionPropertyItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionPropertyItem;
using DesignerActionUIService = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUIService;
using ResourceKey = GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.ResourceKey;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    using IDesignSurfaceConstraintsService = GrapeCity.QuaveRen.Design.DdrDesigner.Services.Behavior.SizeMove.IDesignSurfaceConstraintsService;
    using DecorationLayer = GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.Decoration.DecorationLayer;
    /// <summary>
    /// Designer for line report item. 
    /// </summary>
    public partial class LineDesigner
    {
        #region Methods

        /// <summary>
        /// Runs once when the designer is attached: sets up the smart-tag list, seeds the signed
        /// size and turns an empty or "Transparent" line style into an explicit one. component.Site
        /// must be non-null, because its Name is read before anything else.
        /// </summary>
        public override void Initialize(IComponent component)
        {
            base.Initialize(component);

            
            AccessibleName = component.Site.Name;

            ActionLists.Add(new LineActionList(this));

            // base.ComponentWidth/Height bypass the overrides below, which return absolute values
            // for non-positive extents, so _size keeps the sign that gives the line's direction.
            _size = ConversionService.ToDisplaySize(base.ComponentWidth, base.ComponentHeight);

            // Style with no defined border style could be transparent 
            if (LineStyle == ExpressionInfo.FromString(string.Empty))
            {
                // An empty style becomes "Solid". Each branch returns, so at most one of the two
                // rewrites is applied.
                SetShadowProperty("LineStyle", SolidLineStyle);
                return;
            }
            if (LineStyle == TransparentLineStyle)
            {
                // "Transparent" becomes "None", which DashStyleFromString maps to null, so GetPen
                // yields no pen and Paint draws nothing.
                SetShadowProperty("LineStyle", NoneLineStyle);
                return;
            }
        }

        public override Glyph ControlGlyph
        {
            // Created lazily on first access; the LineBodyGlyph constructor also attaches a
            // LineBehavior, so this is where mouse handling for the line comes from.
            get { return _controlGlyph ?? (_controlGlyph = new LineBodyGlyph(BehaviorService, this)); }
        }

        /// <summary>
        /// Size and Location come from the overridden, normalized component values and so are never
        /// negative, while _size is built from the signed base values. Example: Left 3in, Width
        /// -1in gives Location X at 2in, control width 1in and a negative _size.Width.
        /// </summary>
        public override void InitializeComponentDefaults()
        {
            Size = ConversionService.ToDisplaySize(ComponentWidth, ComponentHeight);
            Location = ConversionService.ToDisplayPoint(ComponentLeft, ComponentTop);
            _size = ConversionService.ToDisplaySize(base.ComponentWidth, base.ComponentHeight);
        }

        public override void CopyReportItemProperties(ReportItem fromItem)
        {
            // do not copy anything
        }

        /// <summary>
        /// Turns the line's start point into design units relative to the container. When snapping
        /// to lines is on, the exact conversion is used so a snapped position is not moved again;
        /// otherwise the value is rounded through the grid conversion.
        /// </summary>
        protected override DesignPoint CurrentLocation
        {
            get
            {
                Point newPoint = DesignerLocation;
                // offset for glyph to graphics transform
                Point offset = GetContainerGlyphOffset();
                newPoint.Offset(-offset.X, -offset.Y);
                // The cast result is used without a null check, so the constraints service must be
                // registered with this designer's service provider.
                IDesignSurfaceConstraintsService service = (IDesignSurfaceConstraintsService)GetService(typeof(IDesignSurfaceConstraintsService));
                var newL = service.IsSnappingToLine
                        ? ConversionService.DisplayXToDesignX(newPoint.X, ComponentLeft.OriginalUnit)
                        : ConversionService.XToRoundedDesignLength(newPoint.X, ComponentLeft.OriginalUnit);

                var newT = service.IsSnappingToLine
                        ? ConversionService.DisplayYToDesignY(newPoint.Y, ComponentTop.OriginalUnit)
                        : ConversionService.YToRoundedDesignLength(newPoint.Y, ComponentTop.OriginalUnit);
                return new DesignPoint(newL, newT);
            }
        }

        /// <summary>
        /// Copies the control's current position and _size back to the report item.
        /// SuppressValidation stays true for the whole write so OnComponentChanged skips the
        /// container's EnsureBounds step while ComponentBounds changes; the finally block clears it
        /// and closes the transaction even if a conversion throws.
        /// </summary>
        internal override void SynchronizeWithDesigner(bool snapToGridIfNeeded)
        {
            StartTransaction();
            SuppressValidation = true;
            try
            {
                // DesignerLocation is the start point in the container's glyph coordinates;
                // removing the container offset gives a position relative to the container, the
                // same space as ReportItem.Left/Top.
                Point newPoint = DesignerLocation;
                // offset for glyph to graphics transform
                Point offset = GetContainerGlyphOffset();
                newPoint.Offset(-offset.X, -offset.Y);

                // Nothing is written when neither position nor size differs from what the item
                // already holds, so a no-op sync raises no component change.
                if (newPoint != ConversionService.ToDisplayPoint(ReportItem.Left, ReportItem.Top) ||
                    _size != ConversionService.ToDisplaySize(ReportItem.Width, ReportItem.Height))
                {
                    Length left;
                    Length top;
                    Length width;
                    Length height;
                    // With snapToGridIfNeeded the four values are rounded to the grid; otherwise
                    // they are converted exactly. Width and height keep their sign either way.
                    if (snapToGridIfNeeded)
                    {
                        left = ConversionService.XToRoundedDesignLength(newPoint.X, ReportItem.Left.OriginalUnit);
                        top = ConversionService.YToRoundedDesignLength(newPoint.Y, ReportItem.Top.OriginalUnit);
                        width = ConversionService.XToRoundedDesignLength(_size.Width, ReportItem.Width.OriginalUnit);
                        height = ConversionService.YToRoundedDesignLength(_size.Height, ReportItem.Height.OriginalUnit);
                    }
                    else
                    {
                        left = ConversionService.DisplayXToDesignX(newPoint.X, ReportItem.Left.OriginalUnit);
                        top = ConversionService.DisplayYToDesignY(newPoint.Y, ReportItem.Top.OriginalUnit);
                        width = ConversionService.DisplayXToDesignX(_size.Width, ReportItem.Width.OriginalUnit);
                        height = ConversionService.DisplayYToDesignY(_size.Height, ReportItem.Height.OriginalUnit);
                    }

                    // For reports where Utils.IsFplReport is true, the line is kept inside the
                    // page content area (page size minus both margins). Example: an 8.5in page
                    // with 1in left and right margins gives a 6.5in content width.
                    if (Utils.IsFplReport(ReportItem))
                    {
                        Length pageWidth = Parent.ReportDesigner.Report.PageWidth - Parent.ReportDesigner.Report.LeftMargin - Parent.ReportDesigner.Report.RightMargin;
                        Length pageHeight = Parent.ReportDesigner.Report.PageHeight - Parent.ReportDesigner.Report.TopMargin - Parent.ReportDesigner.Report.BottomMargin;
                        // The direction flags come from the signed display size before any
                        // clamping, so clamping keeps the sign.
                        bool up = _size.Height < 0;
                        bool left_ = _size.Width < 0;
                        // A length longer than the content area is cut to the content size with
                        // its sign kept. Example: height -10in on a 9in content height becomes
                        // -9in.
                        if (Math.Abs(height.ToTwips()) > pageHeight.ToTwips())
                        {
                            height = Length.FromTwips(up ? -pageHeight.ToTwips() : pageHeight.ToTwips(), ReportItem.Height.OriginalUnit);
                        }
                        if (Math.Abs(width.ToTwips()) > pageWidth.ToTwips())
                        {
                            width = Length.FromTwips(left_ ? -pageWidth.ToTwips() : pageWidth.ToTwips(), ReportItem.Width.OriginalUnit);
                        }
                        // With negative height the line runs from top upward to top + height. Top
                        // is first pulled back to at most pageHeight, then, if the upper end is
                        // above zero, the line is pushed down. Example: top 1in, height -3in gives
                        // bottom -2in, so top becomes 3in and the upper end sits at 0.
                        if (up) // Height of line is negative
                        {
                            var remainByTop = pageHeight - top;
                            if (remainByTop.ToTwips() < 0)
                            {
                                top += remainByTop; // bottom == 0
                            }
                            var bottom = top + height;
                            if (bottom.ToTwips() < 0)
                            {
                                top -= bottom; // top == 0
                            }
                        }
                        else//Height is positive
                        {
                            // With positive height only the lower end is checked; an excess past
                            // pageHeight moves the whole line up. Example: pageHeight 9in, top
                            // 8in, height 2in gives remain -1in and top 7in.
                            var remainByBottom = pageHeight - (top + height);
                            if (remainByBottom.ToTwips() < 0)
                            {
                                top += remainByBottom;
                            }
                        }
                        // Same rule as the vertical case, applied to left, width and pageWidth.
                        if (left_) // Width of line is negative
                        {
                            var remainByLeft = pageWidth - left;
                            if (remainByLeft.ToTwips() < 0)
                            {
                                left += remainByLeft; // right == 0
                            }
                            var right = left + width;
                            if (right.ToTwips() < 0)
                            {
                                left -= right; // left == 0
                            }
                        }
                        else//Width is positive
                        {
                            var remainByRight = pageWidth - (left + width);
                            if (remainByRight.ToTwips() < 0)
                            {
                                left += remainByRight;
                            }
                        }
                    }

                    // A negative left or top left over after clamping is replaced with a default
                    // Length; width and height are not changed, so the line is shifted rather than
                    // shortened.
                    DesignPoint tmpLocation = new DesignPoint(
                        left.ToTwips() >= 0 ? left : new Length(),
                        top.ToTwips() >= 0 ? top : new Length());
                    DesignSize tmpSize = new DesignSize(width, height);
                    DesignBounds d = new DesignBounds(tmpLocation, tmpSize);
                    // All four values go through the one ComponentBounds shadow property so they
                    // change together; OnComponentChanged reacts to that member name by rebuilding
                    // _size and the control bounds.
                    SetShadowProperty("ComponentBounds", d);
                }
            }
            finally
            {
                SuppressValidation = false;
                EndTransaction();
            }
        }

        /// <summary>
        /// Only a composite parent (IReportItemCompositeDesigner) supplies an offset, through the
        /// out parameter of GetComponentPosition, whose return value is ignored; any other parent
        /// gives Point.Empty.
        /// </summary>
        private Point GetContainerGlyphOffset()
        {
            Point offset = Point.Empty;
            IReportItemCompositeDesigner designer = Parent as IReportItemCompositeDesigner;
            if (designer != null)
            {
                designer.GetComponentPosition(ReportItem, out offset);
            }
            return offset;
        }

        /// <summary>
        /// Returns the report's page content area (page size minus margins) in display pixels,
        /// independent of which container holds the line; GetNewBounds uses it as the limit when
        /// dragging.
        /// </summary>
        internal Size GetContainerContentSize()
        {
            Length pageWidth = Parent.ReportDesigner.Report.PageWidth - Parent.ReportDesigner.Report.LeftMargin - Parent.ReportDesigner.Report.RightMargin;
            Length pageHeight = Parent.ReportDesigner.Report.PageHeight - Parent.ReportDesigner.Report.TopMargin - Parent.ReportDesigner.Report.BottomMargin;
            var width = ConversionService.ToDisplayWidth(pageWidth);
            var height = ConversionService.ToDisplayHeight(pageHeight);
            return new Size(width, height);
        }

        #endregion Methods

        #region Component properties
        [LocalizedCategory("Layout")]
        [ShadowProperty(ResourceKey.PropertyLocation, ResourceKey.PropertyLocationDescription)]
        protected override DesignPoint ComponentLocation
        {
            get
            {
                return base.ComponentLocation;
            }
            set
            {
                // Leaves the item unchanged when the glyph's behavior reports the glyph cannot be
                // moved.
                if (ControlGlyph != null && !ControlGlyph.Behavior.CanMoveGlyph(ControlGlyph))
                    return;

                // Unless location validation is suppressed, the new point is first limited to
                // MaximalLocation.
                if (!SuppressComponentLocationValidation)
                    value = Utils.RestrictAtMaxLocation(value, MaximalLocation);

                // An axis is adjusted only when either the current or the new value on it is
                // valid, so an axis with no valid value on either side stays as it was.
                bool isLeftValid = ReportItem.Left.IsValid || value.Left.IsValid;
                bool isTopValid = ReportItem.Top.IsValid || value.Top.IsValid;

                // adjust X points and x size.
                var deltaX = ReportItem.Left - value.Left;
                if (isLeftValid)
                {
                    ReportItem.Left -= deltaX;
                }

                // adjust Y points and y size.
                var deltaY = ReportItem.Top - value.Top;
                if (isTopValid)
                {
                    ReportItem.Top -= deltaY;
                }

                // Width and Height are corrected after both Left and Top have been set.
                if (isLeftValid)
                {
                    ReportItem.Width += deltaX;
                }

                if (isTopValid)
                {
                    ReportItem.Height += deltaY;
                }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "3", Justification = "We just check if editority given by generic")]
        internal override DesignPoint MaximalLocation
        {
            // Uses the parent's MaximalSize as the largest allowed location; with no parent or an
            // empty size it returns a default DesignPoint.
            get
            {
                ReportComponentDesigner parent = Parent;
                if (parent == null)
                    return new DesignPoint();

                DesignSize size = parent.MaximalSize;
                if (size == DesignSize.Empty)
                    return new DesignPoint();

                return new DesignPoint(size.Width, size.Height);
            }
        }

        /// <summary>
        /// Keeps the control in step with model changes. Only changes to this line's EndPoint,
        /// ComponentLocation or ComponentBounds (matched case-insensitively) refresh the signed
        /// _size, the glyph and the normalized control bounds; base.OnComponentChanged runs for
        /// every change.
        /// </summary>
        protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            // mutate size object to points
            if (e != null && e.Component == Component)
            {
                if (e.Member != null &&
                    (string.Compare(e.Member.Name, "EndPoint", true, CultureInfo.InvariantCulture) == 0 ||
                     string.Compare(e.Member.Name, "ComponentLocation", true, CultureInfo.InvariantCulture) == 0 ||
                     string.Compare(e.Member.Name, "ComponentBounds", true, CultureInfo.InvariantCulture) == 0))
                {
                    _size = ConversionService.ToDisplaySize(ReportItem.Width, ReportItem.Height);
                    UpdateControlGlyph();

                    // Uses the overridden, normalized ComponentLeft/Top/Width/Height so the
                    // control covers the line's bounding box, then shifts it into the container's
                    // glyph space.
                    var normalizedBounds = new Rectangle(ConversionService.ToDisplayPoint(ComponentLeft, ComponentTop),
                        ConversionService.ToDisplaySize(ComponentWidth, ComponentHeight));
                    var containerOffset = GetContainerGlyphOffset();
                    normalizedBounds.Offset(containerOffset);
                    SetDesignerBounds(normalizedBounds);
                    var container = Parent as IReportItemContainerDesigner;
                    // Skipped while SynchronizeWithDesigner holds SuppressValidation.
                    if (container != null && container.Designers != null && !SuppressValidation)
                        container.Designers.EnsureBounds(new DesignPoint(ComponentLeft, ComponentTop), new DesignSize(ComponentWidth, ComponentHeight));
                }
            }
            base.OnComponentChanged(sender, e);
        }

        protected internal override DesignSize MinimalSize
        {
            get
            {
                // A negative minimum lets width and height go down to -160in, so dragging an end
                // past the start flips the line's direction instead of stopping at zero.
                return new DesignSize(new Length("-160in"), new Length("-160in"));
            }
        }

        public Line Component
        {
            // Both Component and ReportItem are the base report item cast to Line, and both are
            // null when it is not a Line.
            get { return ReportItem as Line; }
        }

        internal Line ReportItem
        {
            get { return base.ReportItem as Line; }
        }

        protected override bool IsApplicable(string propertyName)
        {
            // These four properties are hidden for lines; the line's size is edited through
            // EndPoint instead of ComponentSize.
            return propertyName != "DataElementName" &&
                   propertyName != "DataElementOutput" &&
                   propertyName != "ToolTip" &&
                   propertyName != "ComponentSize" &&
                   base.IsApplicable(propertyName);
        }

        /// <summary>
        /// When the proposed location would put the end point (location plus signed size) below
        /// zero on an axis, the start on that axis is moved so the end lands at zero; the other
        /// axis keeps the proposed value. newRight and newBottom are reused to hold the adjusted
        /// left and top. Example: Width -2in and Left 1in give an end at -1in, so Left becomes 2in.
        /// </summary>
        internal override DesignPoint ValidateComponentLocation(DesignPoint location)
        {
            var newRight = location.Left + ReportItem.Width;
            var newBottom = location.Top + ReportItem.Height;
            Length zero = DesignerCultureService.ZeroLength;
            if (newRight < zero || newBottom < zero)
            {
                if (newRight < zero)
                {
                    newRight = zero - ReportItem.Width;
                }
                else
                {
                    newRight = location.Left;
                }

                if (newBottom < zero)
                {
                    newBottom = zero - ReportItem.Height;
                }
                else
                {
                    newBottom = location.Top;
                }
                location = new DesignPoint(newRight, newBottom);
            }

            return base.ValidateComponentLocation(location);
        }

        /// <summary>
        /// Evaluates the LineWidth expression to text and parses it as a Length; a value that does
        /// not parse falls back to 1pt.
        /// </summary>
        internal Length GetLineWidth()
        {
            var width = new Length(Evaluator.EvaluateAsString(LineWidth));

            if (!width.IsValid)
            {
                width = new Length("1pt");
            }
            return width;
        }

        /// <summary>
        /// Keeps a single black pen for the last width asked for: a new width disposes the old pen
        /// and creates another. The designer owns the pen and releases it in Dispose, so callers
        /// must not dispose it; GetOutlineRegion uses it to widen the hit-test path.
        /// </summary>
        internal Pen GetCachedBlackPen(int width)
        {
            if (_blackPenWidth != width && _blackPen != null)
            {
                _blackPen.Dispose();
                _blackPen = null;
                _blackPenWidth = -1;
            }

            if (_blackPen == null)
            {
                _blackPen = new Pen(Color.Black, width);
                _blackPenWidth = width;
            }
            return _blackPen;
        }

        /// <summary>
        /// For a non-positive height the stored Top is the lower end, so the top of the bounding
        /// box is Top - |Height|. Example: Top 3in, Height -1in gives 2in. A zero height subtracts
        /// nothing.
        /// </summary>
        public override Length ComponentTop
        {
            get
            {
                var top = base.ComponentTop;
                if (ReportItem.Height.ToTwips() <= 0)
                {
                    var absHeight = Math.Abs(ReportItem.Height.ToTwips());
                    return Length.FromTwips(top.ToTwips() - absHeight, top.OriginalUnit);
                }
                return top;
            }
        }

        /// <summary>
        /// Same rule horizontally: with a non-positive width the left edge is Left - |Width|.
        /// </summary>
        public override Length ComponentLeft
        {
            get
            {
                var left = base.ComponentLeft;
                if (ReportItem.Width.ToTwips() <= 0)
                {
                    var absWidth = Math.Abs(ReportItem.Width.ToTwips());
                    return Length.FromTwips(left.ToTwips() - absWidth, left.OriginalUnit);
                }
                return left;
            }
        }

        /// <summary>
        /// The sign is taken from ReportItem.Height, and the absolute value of the base height is
        /// returned, so callers always get a non-negative extent.
        /// </summary>
        public override Length ComponentHeight
        {
            get
            {
                var height = base.ComponentHeight;
                if (ReportItem.Height.ToTwips() <= 0)
                {
                    return Length.FromTwips(Math.Abs(height.ToTwips()), height.OriginalUnit);
                }
                return height;
            }
        }

        /// <summary>
        /// Non-negative counterpart for the width, with the sign taken from ReportItem.Width.
        /// </summary>
        public override Length ComponentWidth
        {
            get
            {
                var width = base.ComponentWidth;
                if (ReportItem.Width.ToTwips() <= 0)
                {
                    return Length.FromTwips(Math.Abs(width.ToTwips()), width.OriginalUnit);
                }
                return width;
            }
        }

        /// <summary>
        /// Zero counts as negative here, unlike DesignerLocation and GetLineEndPoints, which treat
        /// zero as positive.
        /// </summary>
        internal bool IsHeightNegative
        {
            get { return _size.Height <= 0; }
        }

        internal bool IsWidthNegative
        {
            get { return _size.Width <= 0; }
        }

        /// <summary>
        /// The signed display size; ResizeComponentDesigner sets it during a drag before the report
        /// item changes.
        /// </summary>
        internal Size LineSize
        {
            get { return _size; }
            set { _size = value; }
        }

        /// <summary>
        /// Signed extent in display pixels; its signs pick which corner of the bounds is the start
        /// point.
        /// </summary>
        private Size _size = Size.Empty;

        [Category("Appearance")]
        [ShadowProperty(ResourceKey.PropertyLineWidth,
             ResourceKey.PropertyLineWidthDescription)]
        internal ExpressionInfo LineWidth
        {
            get { return StyleDesigner.ComputedStyle.BorderWidth.Default; }
            set 
            {
                StyleDesigner.BorderWidth = new BorderWidthDesigner(value);
            }
        }

        [Category("Appearance")]
        [ShadowProperty(ResourceKey.PropertyLineColor, ResourceKey.PropertyLineColorDescription)]
        internal ExpressionInfo LineColor
        {
            get { return StyleDesigner.ComputedStyle.BorderColor.Default; }
            set 
            {
                StyleDesigner.BorderColor = new BorderColorDesigner(value);
            }
        }

        [Category("Appearance")]
        [ShadowProperty(ResourceKey.PropertyLineStyle, ResourceKey.PropertyLineStyleDescription)]
        internal ExpressionInfo LineStyle
        {
            get { return StyleDesigner.ComputedStyle.BorderStyle.Default; }
            set 
            {
                StyleDesigner.BorderStyle = new BorderStyleDesigner(value);
            }
        }

        [LocalizedCategory("Layout")]
        [ShadowProperty(ResourceKey.PropertyEndPoint, ResourceKey.PropertyEndPointDescription)]
        internal DesignEndPoint EndPoint
        {
            get
            {
                var right = ReportItem.Left + ReportItem.Width;
                var bottom = ReportItem.Top + ReportItem.Height;
                return new DesignEndPoint(right, bottom);
            }

            set
            {
                if (Parent != null)
                {
                    var maximalSize = Parent.MaximalSize;

                    if (maximalSize != DesignSize.Empty)
                    {
                        if (value.Horizontal > maximalSize.Width || value.Vertical > maximalSize.Height)
                        {
                            value = new DesignEndPoint(
                                value.Horizontal > maximalSize.Width ? maximalSize.Width : value.Horizontal,
                                value.Vertical > maximalSize.Height ? maximalSize.Height : value.Vertical);
                        }
                    }
                }

                ReportItem.Width = value.Horizontal - ReportItem.Left;
                ReportItem.Height = value.Vertical - ReportItem.Top;
            }
        }

        [Browsable(false)]
        [LocalizedCategory("Layout")]
        [ShadowProperty("ComponentBounds", "Bounds of the component in design units")]
        private DesignBounds ComponentBounds
        {
            get { return new DesignBounds(ComponentLocation, new DesignSize(base.ComponentWidth, base.ComponentHeight)); }
            set
            {
                ReportItem.Left = value.Location.Left;
                ReportItem.Top = value.Location.Top;
                ReportItem.Width = value.Size.Width;
                ReportItem.Height = value.Size.Height;
            }
        }

        /// <summary>
        /// Returns starting point of line regarding to its width and height.
        /// (Width = -, Height = -) -> (Right, Bottom)
        ///  (Width = +, Height = -) -> (Left, Bottom)
        ///   (Width = -, Height = +) -> (Right, Top)
        ///    (Width = +, Height = + ) -> (Left, Top)
        /// </summary>
        private Point DesignerLocation
        {
            get
            {
                Point p;
                // A zero width or height counts as positive here, so a zero-length axis starts at
                // Left or Top.
                p = new Point(_size.Width >= 0 ? Left : Right, _size.Height >= 0 ? Top : Bottom);
                return p;
            }
        }

        /// <summary>
        /// Returns end point of line regarding to its width and height.
        /// (Width = -, Height = -) -> (Left, Top)
        ///  (Width = +, Height = -) -> (Right, Top)
        ///   (Width = -, Height = +) -> (Left, Bottom)
        ///    (Width = +, Height = + ) -> (Right, Bottom)
        /// </summary>
        private Point DesignerEndPoint
        {
            get
            {
                Point p;
                p = new Point(_size.Width >= 0 ? Right : Left, _size.Height >= 0 ? Bottom : Top);
                return p;
            }
        }

        /// <summary>
        /// The control is hidden while Bounds changes and shown again afterwards; focus is given
        /// back when the control had it before, since hiding a focused WinForms control moves focus
        /// away.
        /// </summary>
        private void SetDesignerBounds(Rectangle bounds)
        {
            bool focused = Focused;

            Visible = false;
            Bounds = bounds;
            Visible = true;

            if (focused)
                Focus();
        }

        #endregion

        #region ActionLists
        /// <summary>
        /// Smart-tag panel for a line. The constructor throws ArgumentException when the designer's
        /// item is not a Line.
        /// </summary>
        private sealed class LineActionList : DesignerActionList
        {
            private Line line;
            private readonly LineDesigner designer;

            public LineActionList(LineDesigner designer)
                : base(designer.Component)
            {
                this.designer = designer;
                line = designer.ReportItem;
                if (line == null)
                    throw new System.ArgumentException("designer");
            }

            /// <summary>
            /// Adds the "Appearance" and "Data" headers, then one item per shadow property that
            /// IsDesignerProperty accepts for Line. Properties declared on LineDesigner (such as
            /// LineWidth) are bound to the designer, the rest to the report item; InferCommandItems
            /// then appends command items.
            /// </summary>
            public override DesignerActionItemCollection GetSortedActionItems()
            {
                var items = new DesignerActionItemCollection();

                items.Add(new DesignerActionHeaderItem("Appearance"));
                items.Add(new DesignerActionHeaderItem("Data"));

                foreach (PropertyDescriptor p in designer.ShadowProperties.PropertyDescriptors)
                {
                    if (ReportComponentDesigner.IsDesignerProperty(p, typeof(Line)))
                    {
                        items.Add(new DesignerActionPropertyItem(p, p.ComponentType == typeof(LineDesigner) ? designer : (IComponent)designer.ReportItem));
                    }
                }

                InferCommandItems(this, items);

                return items;
            }

            #region Commands

            [SuppressMessage("Gendarme.Rules.Smells", "AvoidLongParameterListsRule",
                Justification = "To much client program dependencies; needs refactoring.")]
            [UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 28)]
            private CommandStatus OnReportProperties(ICollection paramsIn, out ICollection paramsOut)
            {
                // Only the standard Properties and PropertiesWindow commands open the
                // designer-action UI for the component; every path returns NoError.
                var commandId = PeekExecutionContext() as CommandID;
                paramsOut = null;
                if (commandId.ID == StandardCommands.Properties.ID ||
                    commandId.ID == StandardCommands.PropertiesWindow.ID)
                    if (Component != null && Component.Site != null)
                    {
                        var uiService = Component.Site.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
                        uiService.ShowUI(Component);
                    }

                return CommandStatus.NoError;
            }

            #endregion
        }
        #endregion

        #region LineBehavior

        /// <summary>
        /// Mouse and drag-drop handling for a line. A resize drags one end while the other stays
        /// put, and the CanMoveHorizontally/CanMoveVertically flags mark which end is being
        /// dragged. _lineDesigner stays null when the designer or its component is null.
        /// </summary>
        private sealed class LineBehavior : Behavior.MovableBehavior
        {
            private readonly LineDesigner _lineDesigner;

            public LineBehavior(LineDesigner lineDesigner)
                : base(lineDesigner)
            {
                if (lineDesigner == null || lineDesigner.Component == null)
                    return;

                _lineDesigner = lineDesigner;
            }

            [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Refactoring will de performed while redesigning the component")]
            internal override SizeMoveCapabilities GetSizeMoveCapabilities(Glyph glyph, Point micePosition, Cursor cursor)
            {
                // A locked designer allows nothing.
                if (Behavior.Behavior.GetDesignerLock(glyph))
                    return SizeMoveCapabilities.None;

                // The diagonal cursors come from LineBodyGlyph.GetHitTest when the pointer is on a
                // grab handle, so only then is the line resized; any other cursor moves the whole
                // line.
                if (cursor == Cursors.SizeNESW || cursor == Cursors.SizeNWSE)
                {
                    SizeMoveCapabilities capabilities = SizeMoveCapabilities.CanSize;
                    bool widthIsHorizontal = false;
                    // With |width| under GrabHandleThickness (6px) both handles share almost the
                    // same X, so Y decides which one was hit. The band is 4px (6 - 2) from the
                    // end-point edge. Example: height negative, glyph Top 100, mouse Y 103 ≤ 104
                    // means the end handle, so no horizontal move is granted.
                    if (Math.Abs(_lineDesigner.LineSize.Width) < GrabHandleThickness)
                    {
                        if (_lineDesigner.IsHeightNegative)
                            widthIsHorizontal = micePosition.Y <= (glyph.Bounds.Top + GrabHandleThickness - 2);
                        else
                            widthIsHorizontal = micePosition.Y > (glyph.Bounds.Bottom - GrabHandleThickness + 2);
                    }
                    // Outside that case, a pointer within 4px of the start-point edge (Right for a
                    // negative width, Left otherwise) grants CanMoveHorizontally, which makes
                    // GetNewBounds move the start X.
                    if (_lineDesigner.IsWidthNegative)
                    {
                        if (!widthIsHorizontal)
                            if (micePosition.X > (glyph.Bounds.Right - GrabHandleThickness + 2))
                                capabilities |= SizeMoveCapabilities.CanMoveHorizontally;
                    }
                    else
                    {
                        if (!widthIsHorizontal)
                            if (micePosition.X <= (glyph.Bounds.Left + GrabHandleThickness - 2))
                                capabilities |= SizeMoveCapabilities.CanMoveHorizontally;
                    }

                    // Same test along the other axis: a nearly horizontal line uses X to tell the
                    // handles apart, then the start-point edge (Bottom for a negative height, Top
                    // otherwise) grants CanMoveVertically.
                    bool heightIsVertical = false;
                    if (Math.Abs(_lineDesigner.LineSize.Height) < GrabHandleThickness)
                    {
                        if (_lineDesigner.IsWidthNegative)
                            heightIsVertical = micePosition.X <= (glyph.Bounds.Left + GrabHandleThickness - 2);
                        else
                            heightIsVertical = micePosition.X > (glyph.Bounds.Right - GrabHandleThickness + 2);
                    }
                    if (_lineDesigner.IsHeightNegative)
                    {
                        if (!heightIsVertical)
                            if (micePosition.Y > (glyph.Bounds.Bottom - GrabHandleThickness + 2))
                                capabilities |= SizeMoveCapabilities.CanMoveVertically;
                    }
                    else
                    {
                        if (!heightIsVertical)
                            if (micePosition.Y <= (glyph.Bounds.Top + GrabHandleThickness - 2))
                                capabilities |= SizeMoveCapabilities.CanMoveVertically;
                    }
                    return capabilities;
                }
                return SizeMoveCapabilities.CanMove;
            }

            #region Mouse Handling

            [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Event handler. No exception should be thrown.")]
            public override bool OnMouseUp(Glyph glyph, MouseButtons button)
            {
                // When a resize or move is in progress, the left button commits it through
                // ResizeComponent and any other button reverts the designer. Tracking is reset and
                // the decoration layer cleared in every case.
                if (TrackingInfo.Tracking)
                {
                    DefaultControlBehavior.ClearDraggedGlyphs(glyph);

                    if (button == MouseButtons.Left)
                    {
                        ResizeComponent(glyph);
                    }
                    else
                    {
                        DefaultControlBehavior.RevertComponentDesigner(glyph);
                    }
                }

                TrackingInfo = new LineMouseTrackingInfo();

                DecorationLayer layer = GetDecorationLayer(glyph);
                if (layer != null)
                    layer.Clear();

                return true;
            }

            [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Glyph object should be non-null.")]
            internal override void OnMouseSizeCapture(Glyph g, MouseSizeCaptureEventArgs captureEvent)
            {
                // Starts tracking with the capabilities and start data carried by the capture
                // event, so Tracking becomes true for the drag.
                TrackingInfo = new LineMouseTrackingInfo(g, captureEvent);
            }

            [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "No exception should be thrown.")]
            public override bool OnMouseMove(Glyph glyph, MouseButtons button, Point mouseLoc)
            {
                // Works only while a size drag is tracked and the mouse has actually moved;
                // returns whether the bounds changed.
                if (TrackingInfo.TrackSize && TrackingInfo.LastLocation != mouseLoc)
                {
                    DefaultControlBehavior.ClearShadows(glyph.Component, false);

                    bool moved = ResizeComponentDesigner(glyph, mouseLoc);

                    TrackingInfo.LastLocation = mouseLoc;

                    glyph.DrawShadow(glyph.Bounds);
                    return moved;
                }
                return false;
            }

            public override void OnLoseCapture(Glyph g, EventArgs e)
            {
                // If capture is lost mid-drag, the designer is reverted instead of committed.
                if (TrackingInfo.Tracking)
                {
                    DefaultControlBehavior.RevertComponentDesigner(g);
                }
                TrackingInfo = new LineMouseTrackingInfo();
            }

            #endregion Mouse Handling

            #region DragDrop Handling

            public override void OnDragEnter(Glyph glyph, DragEventArgs e)
            {
                // Tracking starts from the drop position. When the drag did not start on the
                // surface, the logical selection is cleared, and DragDrop is reset until
                // OnDragOver fills it.
                TrackingInfo = new LineMouseTrackingInfo(new Point(e.X, e.Y));

                // Set designer as part of the non-UI drag and drop operation
                var info = new DefaultControlBehavior.DragDropInfo(this, glyph, e, false);
                if (info.IsNonSurfaceDragDrop)
                    info.NotificationService.SetLogicalSelection(null);

                DragDrop = new DefaultControlBehavior.DragDropInfo();
            }

            public override void OnDragOver(Glyph glyph, DragEventArgs e)
            {
                if (e == null) return;

                // Without tracking or data, no drop effect is offered.
                if (!TrackingInfo.Tracking || glyph == null || e.Data == null
                    )
                {
                    e.Effect = DragDropEffects.None;
                    return;
                }
                DefaultControlBehavior.DragDropInfo info = new DefaultControlBehavior.DragDropInfo(this, glyph, e, false);
                // Also refused when the drag carries no glyphs and the container under the pointer
                // will not accept the data.
                if (info.Glyphs == null && !info.CanContainerAccept(true))
                {
                    e.Effect = DragDropEffects.None;
                    return;
                }

                // The accepted info is stored for OnDragDrop, which requires its Dragging flag.
                DragDrop = info;
                e.Effect = DragDrop.Effects;

                DrawDraggedGlyphs(glyph, new Point(e.X, e.Y));
            }

            public override void OnDragLeave(Glyph glyph, EventArgs e)
            {
                // Outside a tracked drag the base class handles the leave.
                if (!TrackingInfo.Tracking)
                {
                    base.OnDragLeave(glyph, e);
                    return;
                }
                DefaultControlBehavior.ClearDraggedGlyphs(glyph);
                TrackingInfo = new LineMouseTrackingInfo();
                DragDrop = new DefaultControlBehavior.DragDropInfo();
            }

            [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "No exception should be thrown.")]
            public override void OnDragDrop(Glyph glyph, DragEventArgs e)
            {
                DefaultControlBehavior.DragDropInfo info = DragDrop;
                // A drop is processed only after an accepted OnDragOver, during tracking, with
                // data present and Copy or Move allowed.
                if (!info.Dragging || !TrackingInfo.Tracking || glyph == null || e == null || e.Data == null ||
                    (e.AllowedEffect & (DragDropEffects.Copy | DragDropEffects.Move)) == 0
                    )
                    return;

                DefaultControlBehavior.ClearDraggedGlyphs(glyph);

                // ProcessingMove is true only for the duration of MoveSelectedComponents and is
                // cleared in finally even if the move throws.
                ProcessingMove = true;
                try
                {
                    DragDrop = new DefaultControlBehavior.DragDropInfo(this, glyph, e, false);
                    MoveSelectedComponents();
                }
                finally
                {
                    ProcessingMove = false;
                }

                TrackingInfo = new LineMouseTrackingInfo();
                info = new DefaultControlBehavior.DragDropInfo();
                DragDrop = info;
            }

            #endregion DragDrop Handling

            private LineMouseTrackingInfo TrackingInfo
            {
                // Gives a typed view of the base tracking info; when the base holds none or
                // another type, a fresh LineMouseTrackingInfo is stored, so this property never
                // returns null.
                get { return (base.TrackingInfo as LineMouseTrackingInfo) ?? (base.TrackingInfo = new LineMouseTrackingInfo()) as LineMouseTrackingInfo; }
                set { base.TrackingInfo = value; }
            }

            private sealed class LineMouseTrackingInfo : DefaultControlBehavior.MouseTrackingInfo
            {
                public LineMouseTrackingInfo()
                    : base()
                {

                }

                public LineMouseTrackingInfo(Point point)
                    : base(point)
                {

                }

                internal LineMouseTrackingInfo(Glyph g, MouseSizeCaptureEventArgs e)
                    : base(g, e)
                {

                }

                public bool Tracking
                {
                    // True once capabilities other than None were captured.
                    get { return Capabilities != SizeMoveCapabilities.None; }
                }

                /// <summary>
                /// Computes the new display bounds during a drag. actual is placed at the line's
                /// start point with the signed size, so actual.Right/Bottom is the end point. The
                /// dragged end moves by delta and is kept at or beyond the parent origin; Shift
                /// then locks the line to horizontal or vertical, the result is snapped to the
                /// grid, the fixed end is put back, and for reports where Utils.IsFplReport is true
                /// both ends are kept inside the page content area.
                /// </summary>
                public override Rectangle GetNewBounds(Glyph glyph, Size delta)
                {
                    if (glyph == null) return Rectangle.Empty;
                    var lineDesigner = glyph.ComponentDesigner as LineDesigner;
                    if (lineDesigner == null) return Rectangle.Empty;
                    var parentLocation = Point.Empty;

                    Point compLocation;
                    var parentDesigner = lineDesigner.Parent as IReportItemCompositeDesigner;
                    if (parentDesigner != null)
                    {
                        compLocation = parentDesigner.GetComponentPosition(lineDesigner.Component, out parentLocation);
                        // For a non-positive extent the position is moved by the display size of
                        // the signed value, which shifts it by its magnitude, so Location becomes
                        // the start point rather than the box's corner.
                        if (lineDesigner.ReportItem.Width.ToTwips() <= 0f)
                        {
                            compLocation.X -= lineDesigner.ConversionService.ToDisplayWidth(lineDesigner.ReportItem.Width);
                        }

                        if (lineDesigner.ReportItem.Height.ToTwips() <= 0f)
                        {
                            compLocation.Y -= lineDesigner.ConversionService.ToDisplayWidth(lineDesigner.ReportItem.Height);
                        }
                    }
                    else
                    {
                        compLocation = lineDesigner.ConversionService.ToDisplayPoint(lineDesigner.ReportItem.Left, lineDesigner.ReportItem.Top);
                    }
                    
                    Rectangle actual = new Rectangle(compLocation, lineDesigner.ConversionService.ToDisplaySize(lineDesigner.ReportItem.Width, lineDesigner.ReportItem.Height));
                    Rectangle newb = actual;
                    int deltaWidth = delta.Width;
                    int deltaHeight = delta.Height;

                    bool xResize = false;
                    bool xMove = false;
                    bool yResize = false;
                    bool yMove = false;

                    bool isXMove = (Capabilities & SizeMoveCapabilities.CanMoveHorizontally) == SizeMoveCapabilities.CanMoveHorizontally;
                    bool isYMove = (Capabilities & SizeMoveCapabilities.CanMoveVertically) == SizeMoveCapabilities.CanMoveVertically;
                    // Dragging the start: its X cannot go left of the parent origin, and the width
                    // grows by the distance moved left so the end stays put.
                    if (isXMove)
                    {
                        newb.X = Math.Max(parentLocation.X, actual.Left + deltaWidth);
                        newb.Width += actual.Left - newb.Left;
                        xMove = true;
                    }
                    else
                    {
                        // Dragging the end: the width takes the delta. If the end would pass left
                        // of the parent origin it is pulled back to it. Example: start 50, width
                        // -30, delta -40 gives width -70 and Right -20, so width becomes -50 and
                        // Right 0.
                        newb.Width += deltaWidth;
                        if (newb.Right < parentLocation.X)
                        {
                            newb.Width -= newb.Right - parentLocation.X;
                        }
                        xResize = true;
                    }

                    if (isYMove)
                    {
                        newb.Y = Math.Max(parentLocation.Y, actual.Top + deltaHeight);
                        newb.Height += actual.Top - newb.Top;
                        yMove = true;
                    }
                    else
                    {
                        newb.Height += deltaHeight;
                        if (newb.Bottom < parentLocation.Y)
                        {
                            newb.Height -= newb.Bottom - parentLocation.Y;
                        }
                        yResize = true;
                    }

                    if (glyph.Component != null)
                    {
                        bool isHorizontal = false;
                        bool isVertical = false;
                        // With Shift held the line is locked to its longer axis: wider than tall
                        // makes it horizontal (height 0), otherwise vertical (width 0).
                        if (BehaviorService.IsShiftPressed)
                        {
                            if (Math.Abs(newb.Width) > Math.Abs(newb.Height))
                            {
                                isHorizontal = true;
                            }
                            else
                            {
                                isVertical = true;
                            }
                        }

                        newb = lineDesigner.ConversionService.SnapToGrid(newb, true);
                        Size containerSize = lineDesigner.GetContainerContentSize();
                        var isInFpl = Utils.IsFplReport(lineDesigner.ReportItem);

                        // After snapping, the width is recomputed from the snapped end so the
                        // start X stays at actual.Left. The page limit keeps the end within the
                        // content width. Example: content width 600, parent X 10, Left 500 gives
                        // at most width 110.
                        if (xResize)
                        {
                            if (isVertical)
                            {
                                newb.Width = 0;
                            }
                            else
                            {
                                newb.Width = newb.Right - actual.Left;
                            }
                            newb.X = actual.Left;
                            if (isInFpl)
                            {
                                if (newb.Width > containerSize.Width - newb.Left + parentLocation.X)
                                {
                                    newb.Width = containerSize.Width - newb.Left + parentLocation.X;
                                }
                                if (newb.Width < 0 && newb.Right < parentLocation.X)
                                {
                                    newb.Width = parentLocation.X - newb.Left;
                                }
                            }
                        }
                        else
                            if (xMove)
                            {
                                // A vertical lock puts the start on the end's X with width 0;
                                // otherwise the width is rebuilt so the end stays at actual.Right.
                                // The page case then keeps the start X between the parent origin
                                // and the content width.
                                if (isVertical)
                                {
                                    newb.Width = 0;
                                    newb.X = actual.Right;
                                }
                                else
                                {
                                    newb.Width = actual.Right - newb.Left;
                                }
                                if (isInFpl)
                                {
                                    if (newb.Width < newb.Right - containerSize.Width - parentLocation.X)
                                    {
                                        newb.Width = newb.Right - containerSize.Width - parentLocation.X;
                                    }
                                    if (newb.X > containerSize.Width + parentLocation.X)
                                    {
                                        newb.X = containerSize.Width + parentLocation.X;
                                    }
                                    if (newb.X < parentLocation.X)
                                    {
                                        newb.X = parentLocation.X;
                                    }
                                }
                            }

                        // Vertical counterpart of the end-drag case: the start Y stays at
                        // actual.Top, and the page limit uses the content height.
                        if (yResize)
                        {
                            if (isHorizontal)
                            {
                                newb.Height = 0;
                            }
                            else
                            {
                                newb.Height = newb.Bottom - actual.Top;
                            }
                            newb.Y = actual.Top;
                            if (isInFpl)
                            {
                                if (newb.Height > containerSize.Height - newb.Top + parentLocation.Y)
                                {
                                    newb.Height = containerSize.Height - newb.Top + parentLocation.Y;
                                }
                                if (newb.Height < 0 && newb.Bottom < parentLocation.Y)
                                {
                                    newb.Height = parentLocation.Y - newb.Top;
                                }
                            }

                        }
                        else
                            if (yMove)
                            {
                                // Vertical counterpart of the start-drag case: a horizontal lock
                                // puts the start on the end's Y with height 0.
                                if (isHorizontal)
                                {
                                    newb.Height = 0;
                                    newb.Y = actual.Bottom;
                                }
                                else
                                {
                                    newb.Height = actual.Bottom - newb.Top;
                                }
                                if (isInFpl)
                                {
                                    if (newb.Height < newb.Bottom - containerSize.Height - parentLocation.Y)
                                    {
                                        newb.Height = newb.Bottom - containerSize.Height - parentLocation.Y;
                                    }
                                    if (newb.Y > containerSize.Height + parentLocation.Y)
                                    {
                                        newb.Y = containerSize.Height + parentLocation.Y;
                                    }
                                    if (newb.Y < parentLocation.Y)
                                    {
                                        newb.Y = parentLocation.Y;
                                    }
                                }
                            }
                    }
                    // The returned rectangle can have a negative width or height; the caller
                    // normalizes it for the control and keeps the signed size for LineSize.
                    return newb;
                }
            }

            /// <summary>
            /// Applies one mouse step of a resize. The delta comes from the tracking info plus any
            /// snap-line adjustment, and GetNewBounds gives signed bounds that are normalized for
            /// the control. Only a change from the current bounds is pushed, and dimension helpers
            /// are drawn either way; the return says whether the bounds changed.
            /// </summary>
            protected override bool ResizeComponentDesigner(Glyph glyph, Point location)
            {
                if (!TrackingInfo.Tracking || glyph == null || glyph.ComponentDesigner == null ||
                    glyph.Component == null)
                    return false;

                DefaultControlBehavior.ClearDecorationLayer(glyph.Component);
                Rectangle bounds = glyph.ComponentDesigner.Bounds;

                Size delta = new Size(
                    TrackingInfo.GetHorizontalSizeChange(location),
                    TrackingInfo.GetVerticalSizeChange(location));

                delta += GetSnapToLinesAdjustment(glyph, delta);

                Rectangle newBounds = TrackingInfo.GetNewBounds(glyph, delta);
                Rectangle normalizedBounds = Utils.Normalize(newBounds);

                if (bounds != normalizedBounds)
                {
                    var reportItem = glyph.Component as ReportItem;
                    if (reportItem != null && reportItem.Site != null)
                    {
                        var host = reportItem.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
                        if (host == null) return false;
                        // The parent's designer is looked up through the host first, then through
                        // the glyph designer's Parent.
                        var parentDesigner = host.GetDesigner(reportItem.Parent) as IReportItemCompositeDesigner ?? glyph.ComponentDesigner.Parent as IReportItemCompositeDesigner;

                        if (parentDesigner != null)
                        {
                            // Undo recording is switched off only around NotifyChildBoundsUpdate,
                            // and its previous Enabled value is restored in finally.
                            UndoService undoService = host.GetService(typeof(UndoService)) as UndoService;
                            var enabled = false;
                            if (undoService != null)
                            {
                                enabled = undoService.Enabled;
                                undoService.Enabled = false;
                            }

                            try
                            {
                                parentDesigner.NotifyChildBoundsUpdate(reportItem, _lineDesigner.ConversionService.DisplayPointToDesignPointWithGridSpacing(normalizedBounds.Location, _lineDesigner.DesignerCultureService.DefaultLengthUnit), _lineDesigner.ConversionService.DisplaySizeToDesignSizeWithGridSpacing(normalizedBounds.Size, _lineDesigner.DesignerCultureService.DefaultLengthUnit));
                            }
                            finally
                            {
                                if (undoService != null)
                                    undoService.Enabled = enabled;
                            }
                        }

                        var containerDesigner = host.GetDesigner(reportItem) as IReportItemContainerDesigner;
                        if (containerDesigner != null && containerDesigner.Designers != null)
                        {
                            newBounds = containerDesigner.Designers.EnsureFitMinimalDesignersBounds(normalizedBounds);
                            if (normalizedBounds == bounds)
                            {
                                return false;
                            }
                        }
                    }

                    var lDesigner = glyph.ComponentDesigner as LineDesigner;
                    if (lDesigner == null)
                        glyph.ComponentDesigner.Bounds = normalizedBounds;
                    else
                        lDesigner.SetDesignerBounds(normalizedBounds);
                    // LineSize takes the signed size from newBounds, so the line keeps its
                    // direction while the control holds the normalized rectangle.
                    _lineDesigner.LineSize = newBounds.Size;

                    if (glyph is ControlBodyGlyph)
                    {
                        // Inflate and update the previous bounds
                        BehaviorService bs = Utils.GetService<BehaviorService>(glyph.Component.Site, "BehaviorService");
                        // The repaint area is built from the smaller left/top and larger
                        // width/height of the old and new bounds, mapped into the adorner window
                        // and grown by twice the selection frame size so frame pixels are
                        // repainted too.
                        Rectangle invalidateBounds = new Rectangle(
                            Math.Min(bounds.Left, normalizedBounds.Left),
                            Math.Min(bounds.Top, normalizedBounds.Top),
                            Math.Max(bounds.Width, normalizedBounds.Width),
                            Math.Max(bounds.Height, normalizedBounds.Height));

                        invalidateBounds.Location =
                            bs.MapAdornerWindowPoint(glyph.ComponentDesigner.Parent.Handle, invalidateBounds.Location);

                        invalidateBounds.Inflate(GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.ControlBodyGlyph.SelectionFrameSize.Width * 2,
                            GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.ControlBodyGlyph.SelectionFrameSize.Height * 2);

                        bs.Invalidate(invalidateBounds);
                    }
                }

                DrawLineDimensionHelpers(glyph, bounds, normalizedBounds);
                return bounds != normalizedBounds;
            }

            /// <summary>
            /// Only body glyphs get dimension helpers. The area is built the same way as the
            /// repaint area above, and the hit-test points come from the current drag capabilities.
            /// </summary>
            private void DrawLineDimensionHelpers(Glyph glyph, Rectangle bounds, Rectangle normalizedBounds)
            {
                if (glyph is ControlBodyGlyph)
                {
                    // The helper lines can be incorrectly drawn when line changes direction while resizing.
                    // Consider switching from single helper line to double.
                    // We are invalidating current area as well as previous one.
                    BehaviorService bs = Utils.GetService<BehaviorService>(glyph.Component.Site, "BehaviorService");
                    Rectangle invalidateBounds = new Rectangle(
                        Math.Min(bounds.Left, normalizedBounds.Left),
                        Math.Min(bounds.Top, normalizedBounds.Top),
                        Math.Max(bounds.Width, normalizedBounds.Width),
                        Math.Max(bounds.Height, normalizedBounds.Height));

                    invalidateBounds.Location =
                        bs.MapAdornerWindowPoint(glyph.ComponentDesigner.Parent.Handle, invalidateBounds.Location);

                    HitTestPoints hitTestPoints = DefaultControlBehavior.GetHitTestPointsForResize(TrackingInfo.Capabilities);
                    DrawLineDimensionHelpers(glyph, invalidateBounds, hitTestPoints);
                }
            }

            /// <summary>
            /// The glyph must be a LineBodyGlyph, since it is cast directly. Start and end come
            /// from the bounds oriented by LineSize; a Page parent uses the active page glyph of
            /// its report's designer, any other parent its own glyph. Helper lines are drawn within
            /// the parent glyph's bounds in its back color.
            /// </summary>
            private void DrawLineDimensionHelpers(Glyph glyph, Rectangle actualBounds, HitTestPoints hitTestPoints)
            {
                LineBodyGlyph lineGlyph = (LineBodyGlyph)glyph;
                Line line = (Line)lineGlyph.Component;
                Point start;
                Point end;
                lineGlyph.GetLineEndPoints(actualBounds, out start, out end);

                // Line is located always 1-st level below report.
                ReportComponent parent = line.Parent as ReportComponent;
                Glyph parentGlyph;
                if (parent is Page)
                {
                    IDesignerHost host = Utils.GetService<IDesignerHost>(line.Site, "IDesignerHost");
                    parentGlyph = Utils.GetFplDesigner(Utils.GetReportDefinition(line).Report, host).ActivePageGlyph;
                }
                else
                {
                    parentGlyph = Utils.GetGlyph(parent);
                }

                EnsureDimensionLinesController(glyph);

                var backcolor = parentGlyph.ComponentDesigner.BackColor;

                DimensionLinesController.AddDimensionHelperLines(
                    hitTestPoints, parentGlyph.Bounds, start, end, backcolor);

            }

            /// <summary>
            /// Returns the corner that holds the line's start: Right when the stored width is
            /// negative, Bottom when the height is negative. A zero extent keeps Left/Top.
            /// </summary>
            protected override PointF GetMovedCorner(RectangleF bounds)
            {
                PointF result = bounds.Location;

                if (_lineDesigner.Component.Width.ToTwips() < 0)
                {
                    result.X = bounds.Right;
                }
                if (_lineDesigner.Component.Height.ToTwips() < 0)
                {
                    result.Y = bounds.Bottom;
                }

                return result;
            }

            protected override bool AllowNegativeResize
            {
                // Lets the base resizing code pass through negative sizes, which is how a line
                // flips direction while dragged.
                get
                {
                    return true;
                }
            }
        }

        #endregion LineBehavior
    }

}
