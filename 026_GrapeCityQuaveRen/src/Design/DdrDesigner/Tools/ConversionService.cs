/*
 * Converts between report design lengths (twips and Length values) and on-screen display units,
 * applying a shared zoom factor and, when the report designer has snap-to-grid on, rounding to the
 * grid spacing. Display-to-design paths divide by resolution times ScalingFactor and
 * design-to-display paths multiply by it, so each pair are inverses apart from rounding. Grid
 * behaviour is read on every call from the ReportDesigner of the host's root PageReport. The
 * static Unscaled variants ignore the zoom and need no instance. Changing ScalingFactor is
 * bracketed by scale-changing and scale-changed notifications.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    public sealed class ConversionService
    {
        #region Internal Constants

        /// <summary>
        /// Divisor in every twips conversion: twips times resolution divided by 1440 gives display
        /// units, assuming the resolution is per inch.
        /// </summary>
        internal const int TwipsPerInch = 1440;

    #endregion

    #region Fields

        /// <summary>
        /// Both services are fetched with "as" and stay null if the provider lacks them;
        /// ScalingFactor's setter and the ReportDesigner lookup dereference them.
        /// </summary>
        private readonly IDesignerHost _host;
        private readonly CoreNotificationService _notificationService;

        #endregion

        #region Length Grid Spacing Constants

        internal static readonly Length DefaultGridSpacing = new Length("0.125in");
        internal static readonly Length MinGridSpacing = new Length("0.025in");
        internal static readonly Length MaxGridSpacing = new Length("2in");

        #endregion

        #region Scale Factor Constants

        internal const float MinScaling = 0.5f;
        internal const float MaxScaling = 4.0f;
        internal const float DefaultScaling = 1.0f;
        private const float SingleIncrement = 0.1f;

        #endregion

        #region ScalingFactor Property

        /// <summary>
        /// Starts at 1.0; every scaled conversion multiplies or divides by this value, so it is
        /// kept within MinScaling..MaxScaling and is never zero.
        /// </summary>
        private float _scalingFactor = DefaultScaling;

        #endregion

        #region Constructors

        internal ConversionService(IServiceProvider serviceProvider)
        {
            if (serviceProvider == null)
            {
                throw new ArgumentNullException(nameof(serviceProvider));
            }
            _host = serviceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;
            _notificationService = serviceProvider.GetService(typeof(CoreNotificationService)) as CoreNotificationService;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Must be a value from 0.5 to 4.
        /// For example, setting 2.0 scales all units of measurement by a factor of 2.
        /// Setting 0.5 scales all units of measurement down by a factor of 2.
        /// </summary>
        public float ScalingFactor
        {
            get { return _scalingFactor; }
            set
            {
                // Out-of-range input is clamped rather than rejected: 5 becomes 4 and 0.3 becomes
                // 0.5. Setting the current value raises no notifications.
                value = Math.Max(MinScaling, Math.Min(MaxScaling, value));
                if (_scalingFactor == value)
                    return;
                _notificationService.OnScaleChanging(this);
                _scalingFactor = value;
                _notificationService.OnScaleChanged(this);
            }
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// The argument counts steps of 0.1, so from 1.0 an argument of 1 gives 1.1 and -2 gives
        /// 0.8, with the setter clamping the result.
        /// </summary>
        internal void IncrementScale(float incrementValue)
        {
            ScalingFactor = ScalingFactor + incrementValue * SingleIncrement;
        }

        internal void ResetScale()
        {
            ScalingFactor = DefaultScaling;
        }

        /// <summary>
        /// Math.Round rounds halves to even by default: at scale 1.5 a value of 3 gives 4.5, which
        /// becomes 4.
        /// </summary>
        internal int Scale(int value)
        {
            return (int)Math.Round(ScalingFactor * value);
        }

        float Scale(float value)
        {
            return ScalingFactor * value;
        }

        internal RectangleF Scale(RectangleF rect)
        {
            return new RectangleF(
                Scale(rect.Left),
                Scale(rect.Top),
                Scale(rect.Width),
                Scale(rect.Height));
        }

        internal float ScaleFontSize(float value)
        {
            return ScalingFactor * value;
        }

        /// <summary>
        /// Inverse of Scale(int); at scale 2 a value of 5 gives 2.5, which rounds to 2, so a round
        /// trip can lose a unit.
        /// </summary>
        int ReverseScale(int value)
        {
            return (int)Math.Round(value / ScalingFactor);
        }

        float ReverseScale(float value)
        {
            return value / ScalingFactor;
        }

        public Rectangle ReverseScale(Rectangle rect)
        {
            return new Rectangle(
                ReverseScale(rect.Left),
                ReverseScale(rect.Top),
                ReverseScale(rect.Width),
                ReverseScale(rect.Height));
        }

        public RectangleF ReverseScale(RectangleF rect)
        {
            return new RectangleF(
                ReverseScale(rect.Left),
                ReverseScale(rect.Top),
                ReverseScale(rect.Width),
                ReverseScale(rect.Height));
        }

        /// <summary>
        /// Example: 1440 twips at resolution 96 and scale 1 gives 96; at scale 2 it gives 192.
        /// </summary>
        internal int HorizontalTwipsToDisplayUnits(float length)
        {
            return (int)Math.Round(ScalingFactor * length * SafeGraphics.HorizontalResolution / TwipsPerInch);
        }

        internal float HorizontalTwipsToFloatDisplayUnits(float length)
        {
            return ScalingFactor * length * SafeGraphics.HorizontalResolution / TwipsPerInch;
        }

        internal int VerticalTwipsToDisplayUnits(float length)
        {
            return (int)Math.Round(ScalingFactor * length * SafeGraphics.VerticalResolution / TwipsPerInch);
        }

        internal float VerticalTwipsToFloatDisplayUnits(float length)
        {
            return ScalingFactor * length * SafeGraphics.VerticalResolution / TwipsPerInch;
        }

        internal int HorizontalLengthToDisplayUnits(Length length)
        {
            return HorizontalTwipsToDisplayUnits(length.ToTwips());
        }

        internal float HorizontalLengthToFloatDisplayUnits(Length length)
        {
            return HorizontalTwipsToFloatDisplayUnits(length.ToTwips());
        }

        internal int VerticalLengthToDisplayUnits(Length length)
        {
            return VerticalTwipsToDisplayUnits(length.ToTwips());
        }

        internal float VerticalLengthToFloatDisplayUnits(Length length)
        {
            return VerticalTwipsToFloatDisplayUnits(length.ToTwips());
        }

        [Obsolete]
        public Length XToDesignLength(int x, Length.Unit unit)
        {
            return XToRoundedDesignLength(x, unit);
        }

        [Obsolete]
        public Length YToDesignLength(int y, Length.Unit unit)
        {
            return YToRoundedDesignLength(y, unit);
        }

        /// <summary>
        /// Inverse of HorizontalTwipsToDisplayUnits without rounding: 96 at resolution 96 and scale
        /// 1 gives 1440 twips.
        /// </summary>
        internal float XToDesignTwips(int x)
        {
            return x * TwipsPerInch / (SafeGraphics.HorizontalResolution * ScalingFactor);
        }

        internal float YToDesignTwips(int y)
        {
            return y * TwipsPerInch / (SafeGraphics.VerticalResolution * ScalingFactor);
        }

        internal SizeF ToDesignTwips(Size size)
        {
            return new SizeF(XToDesignTwips(size.Width), YToDesignTwips(size.Height));
        }

        internal Size ToDisplaySize(Length width, Length height)
        {
            return new Size(HorizontalLengthToDisplayUnits(width), VerticalLengthToDisplayUnits(height));
        }

        internal Size ToDisplaySize(SizeF size)
        {
            return new Size(HorizontalTwipsToDisplayUnits(size.Width), VerticalTwipsToDisplayUnits(size.Height));
        }

        internal Point ToDisplayPoint(Length width, Length height)
        {
            return new Point(HorizontalLengthToDisplayUnits(width), VerticalLengthToDisplayUnits(height));
        }

        public DesignPoint ToDesignPoint(Point point, Length.Unit unit)
        {
            return DisplayPointToDesignPointWithGridSpacing(point, unit);
        }

        /// <summary>
        /// Despite the name, each axis goes through the rounded conversions, so the result is
        /// snapped only when snap-to-grid is on.
        /// </summary>
        internal DesignPoint DisplayPointToDesignPointWithGridSpacing(Point point, Length.Unit unit)
        {
            return new DesignPoint(XToRoundedDesignLength(point.X, unit), YToRoundedDesignLength(point.Y, unit));
        }

        internal Length DisplayXToDesignX(int x, Length.Unit unit)
        {
            return Length.FromTwips(XToDesignTwips(x), unit);
        }

        internal Length DisplayYToDesignY(int y, Length.Unit unit)
        {
            return Length.FromTwips(YToDesignTwips(y), unit);
        }

        public DesignSize ToDesignSize(Size size, Length.Unit unit)
        {
            return DisplaySizeToDesignSizeWithGridSpacing(size, unit);
        }

        internal DesignSize DisplaySizeToDesignSizeWithGridSpacing(Size size, Length.Unit unit)
        {
            return new DesignSize(XToRoundedDesignLength(size.Width, unit), YToRoundedDesignLength(size.Height, unit));
        }

        public int ToDisplayHeight(Length height)
        {
            return VerticalLengthToDisplayUnits(height);
        }

        public int ToDisplayWidth(Length width)
        {
            return HorizontalLengthToDisplayUnits(width);
        }

        /// <summary>
        /// Snaps a twips value to a whole display unit at scale 1 and returns it in twips: at
        /// resolution 96, 100 twips is 6.67 units, rounded to 7, giving 105 twips.
        /// </summary>
        internal float RoundToHorizontalDisplayUnits(float width)
        {
            return (float)Math.Round(SafeGraphics.HorizontalResolution * width / TwipsPerInch) * TwipsPerInch / SafeGraphics.HorizontalResolution;
        }

        internal float RoundToVerticalDisplayUnits(float height)
        {
            return (float)Math.Round(SafeGraphics.VerticalResolution * height / TwipsPerInch) * TwipsPerInch / SafeGraphics.VerticalResolution;
        }

        /// <summary>
        /// Static variants below use the same formulas without ScalingFactor, for callers that need
        /// sizes unaffected by zoom.
        /// </summary>
        internal static int ToDisplayHeightUnscaled(Length height)
        {
            return VerticalLengthToDisplayUnitsUnscaled(height);
        }

        internal static int ToDisplayWidthUnscaled(Length width)
        {
            return HorizontalLengthToDisplayUnitsUnscaled(width);
        }

        static int HorizontalLengthToDisplayUnitsUnscaled(Length length)
        {
            return HorizontalTwipsToDisplayUnitsUnscaled(length.ToTwips());
        }

        static int VerticalLengthToDisplayUnitsUnscaled(Length length)
        {
            return VerticalTwipsToDisplayUnitsUnscaled(length.ToTwips());
        }

        static int HorizontalTwipsToDisplayUnitsUnscaled(float length)
        {
            return (int)Math.Round(length * SafeGraphics.HorizontalResolution / TwipsPerInch);
        }

        static int VerticalTwipsToDisplayUnitsUnscaled(float length)
        {
            return (int)Math.Round(length * SafeGraphics.VerticalResolution / TwipsPerInch);
        }

        internal static Length XToDesignLengthUnscaled(int x, Length.Unit unit)
        {
            return Length.FromTwips(XToDesignTwipsUnscaled(x), unit);
        }

        internal static Length YToDesignLengthUnscaled(int y, Length.Unit unit)
        {
            return Length.FromTwips(YToDesignTwipsUnscaled(y), unit);
        }

        internal static float XToDesignTwipsUnscaled(int x)
        {
            return x * TwipsPerInch / SafeGraphics.HorizontalResolution;
        }

        internal static float YToDesignTwipsUnscaled(int y)
        {
            return y * TwipsPerInch / SafeGraphics.VerticalResolution;
        }

        internal static DesignSize ToDesignSizeUnscaled(Size size, Length.Unit unit)
        {
            return new DesignSize(XToDesignLengthUnscaled(size.Width, unit), YToDesignLengthUnscaled(size.Height, unit));
        }

        /// <summary>
        /// Null when the host's root component is not a PageReport or its Report has no
        /// ReportDesigner; the grid members then treat snapping as off.
        /// </summary>
        ReportDesigner ReportDesigner
        {
            get
            {
                return _host.RootComponent is PageReport report
                    ? _host.GetDesigner(report.Report) as ReportDesigner
                    : null;
            }
        }


        /// <summary>
        /// Callers in this class test the result with IsUndefined and IsZero before treating it as
        /// a real spacing.
        /// </summary>
        Length GridSpacingIfSnap => ReportDesigner == null || !ReportDesigner.SnapToGrid ? Length.Empty : ReportDesigner.GridSpacing;

        /// <summary>
        /// Falls back to inches when no DesignerCultureService is registered globally.
        /// </summary>
        public Length.Unit DefaultLengthUnit
        {
            get
            {
                return GlobalServices.Instance.GetService(typeof(DesignerCultureService)) is DesignerCultureService dc
                    ? dc.DefaultLengthUnit
                    : Length.Unit.Inches;
            }
        }

        static float ToNearestValue(Length coordinate, Length spacing)
        {
            return ToNearestValue(coordinate, spacing, Math.Round);
        }

        /// <summary>
        /// Returns the coordinate's twips unchanged for zero spacing; otherwise rounds the
        /// coordinate/spacing ratio and multiplies back. Example: 0.3in with spacing 0.125in (180
        /// twips) gives ratio 2.4, rounded to 2, yielding 360 twips; with Math.Ceiling it becomes
        /// 3, yielding 540 twips.
        /// </summary>
        static float ToNearestValue(Length coordinate, Length spacing, Func<double, double> round)
        {
            if (spacing.ToTwips() == 0)
                return coordinate.ToTwips();
            return (float)round(Length.Divide(coordinate, spacing)) * spacing.ToTwips();
        }

        /// <summary>
        /// A snapped result smaller than one spacing is discarded so a length never collapses below
        /// the grid: 0.05in with spacing 0.125in rounds to 0, and 0.05in is kept.
        /// </summary>
        static Length AdjustedLength(Length originalLength, Length spacing, bool useCeilBound)
        {
            var tempLength = Length.FromTwips(
                useCeilBound
                    ? ToNearestValue(originalLength, spacing, Math.Ceiling)
                    : ToNearestValue(originalLength, spacing),
                    originalLength.OriginalUnit);
            return tempLength < spacing ? originalLength : tempLength;
        }

        internal DesignPoint ToGridPoint(Point point)
        {
            return ToGridPoint(point, false);
        }

        internal DesignPoint ToGridPoint(Point point, bool forceAlign)
        {
            Length.Unit unit = DefaultLengthUnit;
            // The display point is already grid-rounded here when snapping is on; the call below
            // snaps it again while keeping each axis's own unit.
            DesignPoint designPoint = DisplayPointToDesignPointWithGridSpacing(point, unit);
            return ToGridPoint(designPoint, forceAlign);
        }

        DesignPoint ToGridPoint(DesignPoint designPoint, bool forceAlign)
        {
            if (ReportDesigner?.SnapToGrid != true)
                return designPoint;
            var spacing = forceAlign || ReportDesigner.SnapToGrid
                ? ReportDesigner.GridSpacing
                : Length.Empty;
            if (spacing.IsUndefined || spacing.IsZero)
                return designPoint;
            return new DesignPoint(
                Length.FromTwips(ToNearestValue(designPoint.Left, spacing), designPoint.Left.OriginalUnit),
                Length.FromTwips(ToNearestValue(designPoint.Top, spacing), designPoint.Top.OriginalUnit));
        }

        internal DesignSize ToGridSize(Size size)
        {
            return ToGridSize(size, DefaultLengthUnit);
        }

        internal DesignSize ToGridSize(Size size, Length.Unit unit)
        {
            return ToGridSize(DisplaySizeToDesignSizeWithGridSpacing(size, unit));
        }

        /// <summary>
        /// Zero width or height passes through unchanged; other dimensions are rounded to the grid
        /// but never below one spacing.
        /// </summary>
        internal DesignSize ToGridSize(DesignSize designSize)
        {
            if (ReportDesigner?.SnapToGrid == false)
                return designSize;
            var spacing = GridSpacingIfSnap;
            if (spacing.IsUndefined || spacing.IsZero)
                return designSize;
            return new DesignSize(
                designSize.Width.IsZero ? designSize.Width : AdjustedLength(designSize.Width, spacing, false),
                designSize.Height.IsZero ? designSize.Height : AdjustedLength(designSize.Height, spacing, false));
        }

        /// <summary>
        /// Returns bounds untouched when snapping is off. With useCeilBound the location and size
        /// snap upward instead of to nearest, and the result goes back through the scaled
        /// design-to-display conversions.
        /// </summary>
        internal Rectangle SnapToGrid(Rectangle bounds, bool useCeilBound)
        {
            var spacing = GridSpacingIfSnap;
            if (spacing.IsUndefined || spacing.IsZero)
                return bounds;
            // convert first, before unit change, otherwise conversion is inaccurate
            var designPoint = DisplayPointToDesignPointWithGridSpacing(bounds.Location, spacing.OriginalUnit);
            var designSize = DisplaySizeToDesignSizeWithGridSpacing(bounds.Size, spacing.OriginalUnit);
            float x = useCeilBound ? ToNearestValue(designPoint.Left, spacing, Math.Ceiling) : ToNearestValue(designPoint.Left, spacing);
            float y = useCeilBound ? ToNearestValue(designPoint.Top, spacing, Math.Ceiling) : ToNearestValue(designPoint.Top, spacing);
            designPoint = new DesignPoint(
                Length.FromTwips(x, spacing.OriginalUnit),
                Length.FromTwips(y, spacing.OriginalUnit));
            designSize = new DesignSize(
                AdjustedLength(designSize.Width, spacing, useCeilBound),
                AdjustedLength(designSize.Height, spacing, useCeilBound));
            return new Rectangle(ToDisplayPoint(designPoint.Left, designPoint.Top), ToDisplaySize(designSize.Width, designSize.Height));
        }

        internal Length GetUpdatedWidth(int width, Length.Unit unit)
        {
            return XToRoundedDesignLength(width, unit);
        }

        internal Length GetUpdatedHeight(int height, Length.Unit unit)
        {
            return YToRoundedDesignLength(height, unit);
        }

        /// <summary>
        /// Returns report item width in length format
        /// based on the provided designer selection width in pixels
        /// </summary>
        /// <param name="designerControlWidth">Selection width in pixels</param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public Length XToRoundedDesignLength(int designerControlWidth, Length.Unit unit)
        {
            var spacing = GridSpacingIfSnap;
            float designTwips = XToDesignTwips(designerControlWidth);
            if (!spacing.IsUndefined)
            {
                float twips = spacing.ToTwips();
                designTwips = (int)Math.Round(designTwips / twips) * twips;
                return Length.Multiply(Length.FromTwips(twips, unit), designTwips / twips);
            }
            return Length.FromTwips(designTwips, unit);
        }

        /// <summary>
        /// Returns report item height in length format
        /// based on the provided designer selection height in pixels
        /// </summary>
        /// <param name="designerControlHeight">Selection height in pixels</param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public Length YToRoundedDesignLength(int designerControlHeight, Length.Unit unit)
        {
            var spacing = GridSpacingIfSnap;
            float designTwips = YToDesignTwips(designerControlHeight);
            if (!spacing.IsUndefined)
            {
                float twips = spacing.ToTwips();
                designTwips = (int)Math.Round(designTwips / twips) * twips;
                return Length.Multiply(Length.FromTwips(twips, unit), designTwips / twips);
            }
            return Length.FromTwips(designTwips, unit);
        }


        /// <summary>
        /// Rescales originalLength by the ratio between the control width (converted to design
        /// twips) and the report item width. From the designer the factor is designer/item, so an
        /// item of 1in shown at 192 units (resolution 96, scale 1) doubles originalLength;
        /// otherwise the inverse ratio is used. A zero divisor returns originalLength unchanged.
        /// </summary>
        internal Length CalculateWidth(Length reportItemWidth, int designerControlWidth, Length originalLength, bool fromDesignerOrComponent)
        {
            float reportItemTwips = reportItemWidth.ToTwips();
            float designerTwips = XToDesignTwips(designerControlWidth);
            if (fromDesignerOrComponent)
            {
                // changed from Designer selection
                if (Utils.ApproxEquals(reportItemWidth, Length.Zero))
                {
                    return originalLength;
                }

                return Length.Multiply(originalLength, designerTwips / reportItemTwips);
            }
            // from report preview control
            if (designerControlWidth == 0)
            {
                return originalLength;
            }

            return Length.Multiply(originalLength, reportItemTwips / designerTwips);
        }

        /// <summary>
        /// Vertical counterpart of CalculateWidth; here both zero checks compare the twips values
        /// exactly.
        /// </summary>
        internal Length CalculateHeight(Length reportItemHeight, int designerControlHeight, Length originalLength, bool fromDesignerOrComponent)
        {
            float reportItemTwips = reportItemHeight.ToTwips();
            float designerTwips = YToDesignTwips(designerControlHeight);
            if (fromDesignerOrComponent)
            {
                // changed from Designer selection
                if (reportItemTwips == 0)
                {
                    return originalLength;
                }
                return Length.Multiply(originalLength, designerTwips / reportItemTwips);
            }
            // from report preview control
            if (designerTwips == 0)
            {
                return originalLength;
            }

            return Length.Multiply(originalLength, reportItemTwips / designerTwips);
        }

    #endregion
    }
}
