using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using DataDynamics.Globalization;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	/// <summary>
	/// Converts between designer pixels and page lengths held in twips, applying the current zoom
	/// and the screen DPI per axis, and snaps positions and sizes to the report grid when snapping
	/// is on.
	/// </summary>
	public sealed class ConversionService
	{
		#region Fields
		
		/// <summary>
		/// 1440 twips make one inch; every conversion here passes through twips, so pixels = twips
		/// * dpi / 1440 * scale.
		/// </summary>
		internal const int TwipsPerInch = 1440;
		/// <summary>
		/// Zoom stays between 50% and 400%; the ScalingFactor setter clamps to this range, so
		/// out-of-range requests land on the nearest bound.
		/// </summary>
		internal const float MinScaling = 0.5f;
		internal const float MaxScaling = 4.0f;
		internal const float DefaultScaling = 1f;
		internal static readonly Length DefaultGridSpacing = new Length("0.125in");
		internal static readonly Length MinGridSpacing = new Length("0.025in");
		internal static readonly Length MaxGridSpacing = new Length("2in");
		/// <summary>
		/// One zoom step is 10%: IncrementScale(2) adds 0.2 to the factor before clamping.
		/// </summary>
		private const float SingleIncrement = .1f;

		private readonly IDesignerHost _host;

		private float _scalingFactor = 1f;
		private readonly CoreNotificationService _notificationService;

		#endregion

		#region Constructors
		
		internal ConversionService(IServiceProvider serviceProvider)
		{
			if (serviceProvider == null)
			{
				throw new ArgumentNullException(nameof(serviceProvider));
			}

			// Both services are taken with "as", so a provider that lacks them leaves the field
			// null instead of failing here; a missing notification service surfaces only on the
			// first zoom change.
			_host = serviceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;
			_notificationService = serviceProvider.GetService(typeof(CoreNotificationService)) as CoreNotificationService;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the ScalingFactor. The value is clamped between
		/// <see cref="MinScaling"/> and <see cref="MaxScaling"/>.
		/// </summary>
		public float ScalingFactor
		{
			get
			{
				return _scalingFactor;
			}
			set
			{
				// Clamp before the equality test, so a request beyond a bound while already at
				// that bound raises no notifications.
				value = Math.Max(MinScaling, Math.Min(MaxScaling, value));
				if (_scalingFactor == value)
				{
					return;
				}

				// Listeners get OnScaleChanging while the old factor is still stored and
				// OnScaleChanged after the new one is stored; keep the assignment between the two
				// calls.
				_notificationService.OnScaleChanging(this);
				_scalingFactor = value;
				_notificationService.OnScaleChanged(this);
			}
		}

		#endregion

		#region Public methods

		#region Scaling
		
		internal void IncrementScale(float incrementValue)
		{
			// The argument counts steps, not a factor: -1 zooms out by 10%, 3 zooms in by 30%,
			// both clamped to [0.5, 4].
			ScalingFactor += incrementValue * SingleIncrement;
		}

		/// <summary>
		/// Resets <see cref="ScalingFactor"/> to the value of 100%.
		/// </summary>
		internal void ResetScale()
		{
			ScalingFactor = DefaultScaling;
		}

		/// <summary>
		/// Scales an integer value.
		/// </summary>
		/// <param name="value">Original value.</param>
		/// <returns>Scaled value of origin.</returns>
		internal int Scale(int value)
		{
			// Rounds to the nearest pixel; at 150% zoom, 7 becomes 10.5, which Math.Round sends to
			// the even value 10.
			return (int)Math.Round(ScalingFactor * value);
		}

		private float Scale(float value)
		{
			return ScalingFactor * value;
		}

		/// <summary>
		/// <para>Adjust a given rectangle, scaling both size and position.</para>
		/// </summary>
		/// <param name="rect"><code>RectangleF</code> to be adjusted.</param>
		internal RectangleF Scale(RectangleF rect)
		{
			return new RectangleF(Scale(rect.Left), Scale(rect.Top), Scale(rect.Width), Scale(rect.Height));
		}

		/// <summary>
		/// Same arithmetic as Scale(float), exposed separately for font sizes.
		/// </summary>
		internal float ScaleFontSize(float value)
		{
			return ScalingFactor * value;
		}

		private int ReverseScale(int value)
		{
			// Divides by the zoom; ScalingFactor is clamped to at least 0.5, so the divisor is
			// never zero.
			return (int)Math.Round(value / ScalingFactor);
		}

		private float ReverseScale(float value)
		{
			return value / ScalingFactor;
		}

		/// <summary>
		/// <para>Adjust a given rectangle reversing the scaling both size and position.</para>
		/// </summary>
		/// <param name="rect"><code>Rectangle</code> to be adjusted.</param>
		/// <returns>A rectangle, which will appear similar to original rectangle at the scale {1.0f, 1.0f}.</returns>
		public Rectangle ReverseScale(Rectangle rect)
		{
			return new Rectangle(ReverseScale(rect.Left), ReverseScale(rect.Top), ReverseScale(rect.Width), ReverseScale(rect.Height));
		}

		/// <summary>
		/// <para>Adjust a given rectangle reversing the scaling both size and position.</para>
		/// </summary>
		/// <param name="rect"><code>RectangleF</code> to be adjusted.</param>
		/// <returns>A rectangle, which will appear similar to original rectangle at the scale {1.0f, 1.0f}.</returns>
		public RectangleF ReverseScale(RectangleF rect)
		{
			return new RectangleF(ReverseScale(rect.Left), ReverseScale(rect.Top), ReverseScale(rect.Width), ReverseScale(rect.Height));
		}

		#endregion

		#region Conversion

		/// <summary>
		/// Converts length given in <see cref="TwipsPerInch"/> to units given  
		/// horizontal screen resolution.
		/// </summary>
		/// <param name="length">Length in twips.</param>
		/// <returns>Horizontal size in display units.</returns>
		internal int HorizontalTwipsToDisplayUnits(float length)
		{
			// At 96 dpi and 100% zoom, 1440 twips (one inch) gives 96 pixels; at 200% it gives
			// 192.
			return (int)Math.Round(ScalingFactor * length * Globals.dpiX / 1440);
		}

		internal float HorizontalTwipsToFloatDisplayUnits(float length)
		{
			// For X-axis
			return ScalingFactor * length * Globals.dpiX / TwipsPerInch;
		}

		/// <summary>
		/// Converts length given in <see cref="TwipsPerInch"/> to units given  
		/// vertical screen resolution.
		/// </summary>
		/// <param name="length">Length in twips.</param>
		/// <returns>Vertical size in display units.</returns>
		internal int VerticalTwipsToDisplayUnits(float length)
		{
			return (int)Math.Round(ScalingFactor * length * Globals.dpiY / 1440);
		}

		/// <summary>
		/// Converts length given in <see cref="TwipsPerInch"/> to units given  
		/// vertical screen resolution.
		/// </summary>
		/// <param name="length">Length in twips.</param>
		/// <returns>Vertical size in display units.</returns>
		internal float VerticalTwipsToFloatDisplayUnits(float length)
		{
			// For Y-axis
			return ScalingFactor * length * Globals.dpiY / TwipsPerInch;
		}

		/// <summary>
		/// Converts <see cref="Length"/> proxy in the specified units to units given 
		/// horizontal screen resolution.
		/// </summary>
		/// <param name="length"><see cref="Length"/> proxy to be converted.</param>
		/// <returns>Horizontal size in display units.</returns>
		internal int HorizontalLengthToDisplayUnits(Length length)
		{
			return HorizontalTwipsToDisplayUnits(length.ToTwips());
		}

		internal float HorizontalLengthToFloatDisplayUnits(Length length)
		{
			// For X-axis
			return HorizontalTwipsToFloatDisplayUnits(length.ToTwips());
		}

		/// <summary>
		/// Converts <see cref="Length"/> proxy in the specified units to units given 
		/// vertical screen resolution.
		/// </summary>
		/// <param name="length"><see cref="Length"/> proxy to be converted.</param>
		/// <returns>Vertical size in display units.</returns>
		internal int VerticalLengthToDisplayUnits(Length length)
		{
			return VerticalTwipsToDisplayUnits(length.ToTwips());
		}

		internal float VerticalLengthToFloatDisplayUnits(Length length)
		{
			// For Y-axis
			return VerticalTwipsToFloatDisplayUnits(length.ToTwips());
		}

		/// <summary>
		/// Returns the horizontal position on the page <code>x</code> converted to <see cref="Length"/> proxy
		/// in the specified units <code>unit</code>.
		/// </summary>
		/// <param name="x">The horizontal position on the page, specified in units given by horizontal screen resolution.</param>
		/// <param name="unit">The <see cref="Length.Unit"/> to be converted to.</param>
		/// <returns>A constructed <see cref="Length"/> proxy.</returns>
		[Obsolete]
		public Length XToDesignLength(int x, Length.Unit unit)
		{
			// Delegates to the grid-rounding conversion, so the result snaps to the grid whenever
			// snapping is on.
			return XToRoundedDesignLength(x, unit);
		}

		/// <summary>
		/// Returns the vertical position on the page <code>y</code> converted to <see cref="Length"/> proxy
		/// in the specified units <code>unit</code>.
		/// </summary>
		/// <param name="y">The vertical position on the page, specified in units given by vertical screen resolution.</param>
		/// <param name="unit">The <see cref="Length.Unit"/> to be converted to.</param>
		/// <returns>A constructed <see cref="Length"/> proxy.</returns>
		[Obsolete]
		public Length YToDesignLength(int y, Length.Unit unit)
		{
			return YToRoundedDesignLength(y, unit);
		}

		/// <summary>
		/// Convert horizontal position in logical units from design area displayed in control
		/// to horizontal offset in <see cref="TwipsPerInch"/> from report body control.
		/// </summary>
		/// <param name="x">Horizontal position in logical units (display resolution).</param>
		/// <returns>Horizontal size in report body twips.</returns>
		internal float XToDesignTwips(int x)
		{
			// Inverse of HorizontalTwipsToFloatDisplayUnits: at 96 dpi and 200% zoom, 96 pixels is
			// 96 * 1440 / 192 = 720 twips (half an inch).
			return (x * TwipsPerInch / (Globals.dpiX * ScalingFactor));
		}

		/// <summary>
		/// Convert vertical position in logical units from design area displayed in control
		/// to vertical offset in <see cref="TwipsPerInch"/> from report body control.
		/// </summary>
		/// <param name="y">Vertical position in logical units (display resolution).</param>
		/// <returns>Vertical size in report body twips.</returns>
		internal float YToDesignTwips(int y)
		{
			return (y * TwipsPerInch / (Globals.dpiY * ScalingFactor));
		}

		/// <summary>
		/// Convert size proxy in logical units from design area displayed in control
		/// to size proxy in <see cref="TwipsPerInch"/> from report body control.
		/// </summary>
		/// <param name="size">Size proxy in logical units (display resolution).</param>
		/// <returns>Size proxy in report body twips.</returns>
		internal SizeF ToDesignTwips(Size size)
		{
			return new SizeF(XToDesignTwips(size.Width), YToDesignTwips(size.Height));
		}

		/// <summary>
		/// Convert point proxy in logical units from design area displayed in control
		/// to size proxy in <see cref="TwipsPerInch"/> from report body control.
		/// </summary>
		/// <param name="width"><see cref="Length"/> proxy to be converted.</param>
		/// <param name="height"><see cref="Length"/> proxy to be converted.</param>
		/// <returns>Point proxy in display resolution.</returns>
		internal Size ToDisplaySize(Length width, Length height)
		{
			return new Size(HorizontalLengthToDisplayUnits(width), VerticalLengthToDisplayUnits(height));
		}

		/// <summary>
		/// Convert size proxy from report body control to size proxy in
		/// logical units to be displayed in design area.
		/// </summary>
		/// <param name="size">Size proxy in report body twips.</param>
		/// <returns>Size proxy in logical units (display resolution).</returns>
		internal Size ToDisplaySize(SizeF size)
		{
			return new Size(HorizontalTwipsToDisplayUnits(size.Width), VerticalTwipsToDisplayUnits(size.Height));
		}

		/// <summary>
		/// Convert point proxy in report body twips to size proxy in
		/// logical units to be displayed in design area.
		/// </summary>
		/// <param name="width"><see cref="Length"/> proxy to be converted.</param>
		/// <param name="height"><see cref="Length"/> proxy to be converted.</param>
		/// <returns>Point proxy in display resolution.</returns>
		internal Point ToDisplayPoint(Length width, Length height)
		{
			return new Point(HorizontalLengthToDisplayUnits(width), VerticalLengthToDisplayUnits(height));
		}

		/// <summary>
		/// Creates a <see cref="DesignPoint"/> proxy of the point (left, top) given in upper level of the designer.
		/// </summary>
		/// <param name="point">Point proxy in display resolution.</param>
		/// <param name="unit">Display unit for length properties.</param>
		/// <returns><see cref="GrapeCity.QuaveRen.Design.DdrDesigner.Tools.DesignPoint"/> proxy in report body twips.</returns>
		public DesignPoint ToDesignPoint(Point point, Length.Unit unit)
		{
			return DisplayPointToDesignPointWithGridSpacing(point, unit);
		}

		/// <summary>
		/// Converts <paramref name="point"/> given in the designer area to a <see cref="DesignPoint"/>.
		/// </summary>
		/// <param name="point">Relative point on the designer area.</param>
		/// <param name="unit">Unit to which the result will be rounded.</param>
		/// <returns>A <see cref="DesignPoint"/>.</returns>
		internal DesignPoint DisplayPointToDesignPointWithGridSpacing(Point point, Length.Unit unit)
		{
			return new DesignPoint(XToRoundedDesignLength(point.X, unit), YToRoundedDesignLength(point.Y, unit));
		}

		/// <summary>
		/// Converts given <code cref="x">X</code> coordinate of a <see cref="Point"/>
		/// to an equal <see cref="Length"/> proxy in the specified units <code cref="unit">unit</code>.
		/// </summary>
		/// <param name="x">
		/// The horizontal position on the page relative to the <see cref="ReportDesigner"/> area.
		/// </param>
		/// <param name="unit">
		/// The <see cref="Length.Unit"/> to which the result should be converted.
		/// </param>
		/// <returns>
		/// The constructed <see cref="Length"/> proxy.
		/// </returns>
		internal Length DisplayXToDesignX(int x, Length.Unit unit)
		{
			return Length.FromTwips(XToDesignTwips(x), unit);
		}

		/// <summary>
		/// Converts given <code cref="y">Y</code> coordinate of a <see cref="Point"/>
		/// to an equal <see cref="Length"/> proxy in the specified units <code cref="unit">unit</code>.
		/// </summary>
		/// <param name="y">
		/// The vertical position on the page relative to the <see cref="ReportDesigner"/> area.
		/// </param>
		/// <param name="unit">
		/// The <see cref="Length.Unit"/> to which the result should be converted.
		/// </param>
		/// <returns>
		/// The constructed <see cref="Length"/> proxy.
		/// </returns>
		internal Length DisplayYToDesignY(int y, Length.Unit unit)
		{
			return Length.FromTwips(YToDesignTwips(y), unit);
		}

		/// <summary>
		/// Returns the <see cref="Size"/> converted to a <see cref="DesignSize"/>.
		/// </summary>
		/// <param name="size">
		/// The <see cref="Size"/> which is an object of size relative to the <see cref="ReportDesigner"/> area.
		/// </param>
		/// <param name="unit">
		/// The length <see cref="Length.Unit"/> into which the initial size should be converted to.
		/// </param>
		/// <returns>
		/// The <see cref="DesignSize"/> with the <see cref="DesignSize.Width"/> and <see cref="DesignSize.Height"/>
		/// being equal to the given <code>size.Width</code> and <code>size.Height</code> respectively,
		/// but converted in the specified units <code>unit</code>.
		/// </returns>
		public DesignSize ToDesignSize(Size size, Length.Unit unit)
		{
			return DisplaySizeToDesignSizeWithGridSpacing(size, unit);
		}

		/// <summary>
		/// Converts given <see cref="Size"/> to a <see cref="DesignSize"/>.
		/// </summary>
		/// <param name="size"><see cref="Size"/> relative to the <see cref="ReportDesigner"/> area to be converted.</param>
		/// <param name="unit"><see cref="Length.Unit"/> to which the result will be rounded.</param>
		/// <returns>A <see cref="DesignSize"/> converted from the <see cref="Size"/>.</returns>
		internal DesignSize DisplaySizeToDesignSizeWithGridSpacing(Size size, Length.Unit unit)
		{
			return new DesignSize(XToRoundedDesignLength(size.Width, unit), YToRoundedDesignLength(size.Height, unit));
		}

		/// <summary>
		/// Returns the <see cref="Length"/> proxy <code cref="height">height</code>
		/// converted to the original <see cref="Size"/> proxy.
		/// </summary>
		/// <param name="height">The length proxy to be converted.</param>
		/// <returns>A corresponding value of <code>Size.Height</code>.</returns>
		public int ToDisplayHeight(Length height)
		{
			return VerticalLengthToDisplayUnits(height);
		}

		/// <summary>
		/// Returns the <see cref="Length"/> proxy <code cref="width">width</code>
		/// converted to the original <see cref="Size"/> proxy.
		/// </summary>
		/// <param name="width">The length proxy to be converted.</param>
		/// <returns>A corresponding value of <code>Size.Width</code>.</returns>
		public int ToDisplayWidth(Length width)
		{
			return HorizontalLengthToDisplayUnits(width);
		}
		
		#endregion

		#region Rounding

		/// <summary>
		/// Rounding float value <paramref name="width"/> to nearest integer and represents it in <see cref="TwipsPerInch"/> 
		/// </summary>
		internal float RoundToHorizontalDisplayUnits(float width)
		{
			// Snaps a twips value to a whole screen pixel and back: at 96 dpi, 100 twips is 6.67
			// px, rounds to 7 px, and returns 105 twips. Zoom is not applied.
			return (float)Math.Round(Globals.dpiX * width / 1440) * 1440 / Globals.dpiX;
		}

		/// <summary>
		/// Rounding float value <paramref name="height"/> to nearest integer and represents it in <see cref="TwipsPerInch"/> 
		/// </summary>
		internal float RoundToVerticalDisplayUnits(float height)
		{
			return (float)Math.Round(Globals.dpiY * height / 1440) * 1440 / Globals.dpiY;
		}

		#endregion
		
		#region Nonscaled Conversion

		/// <summary>
		/// Returns the <see cref="Length"/> proxy <code cref="height">height</code>
		/// converted to the original <see cref="Size"/> proxy (not scaled).
		/// </summary>
		/// <param name="height">The length proxy to be converted.</param>
		/// <returns>A corresponding value of <code>Size.Height</code>.</returns>
		internal static int ToDisplayHeightUnscaled(Length height)
		{
			return VerticalLengthToDisplayUnitsUnscaled(height);
		}

		/// <summary>
		/// Returns the <see cref="Length"/> proxy <code cref="width">width</code>
		/// converted to the original <see cref="Size"/> proxy (not scaled).
		/// </summary>
		/// <param name="width">The length proxy to be converted.</param>
		/// <returns>A corresponding value of <code>Size.Width</code>.</returns>
		internal static int ToDisplayWidthUnscaled(Length width)
		{
			return HorizontalLengthToDisplayUnitsUnscaled(width);
		}

		/// <summary>
		/// Converts <see cref="Length"/> proxy in the specified units to units given 
		/// horizontal screen resolution (not scaled).
		/// </summary>
		/// <param name="length"><see cref="Length"/> proxy to be converted.</param>
		/// <returns>Horizontal size in display units.</returns>
		private static int HorizontalLengthToDisplayUnitsUnscaled(Length length)
		{
			return HorizontalTwipsToDisplayUnitsUnscaled(length.ToTwips());
		}

		/// <summary>
		/// Converts <see cref="Length"/> proxy in the specified units to units given 
		/// vertical screen resolution (not scaled).
		/// </summary>
		/// <param name="length"><see cref="Length"/> proxy to be converted.</param>
		/// <returns>Vertical size in display units.</returns>
		private static int VerticalLengthToDisplayUnitsUnscaled(Length length)
		{
			return VerticalTwipsToDisplayUnitsUnscaled(length.ToTwips());
		}

		/// <summary>
		/// Converts length given in <see cref="TwipsPerInch"/> to units given  
		/// horizontal screen resolution (not scaled).
		/// </summary>
		/// <param name="length">Length in twips.</param>
		/// <returns>Horizontal size in display units.</returns>
		private static int HorizontalTwipsToDisplayUnitsUnscaled(float length)
		{
			// Ignores zoom, so the result depends only on DPI: 1440 twips at 96 dpi is always 96
			// pixels.
			return (int)Math.Round(length * Globals.dpiX / 1440);
		}

		/// <summary>
		/// Converts length given in <see cref="TwipsPerInch"/> to units given  
		/// vertical screen resolution (not scaled).
		/// </summary>
		/// <param name="length">Length in twips.</param>
		/// <returns>Vertical size in display units.</returns>
		private static int VerticalTwipsToDisplayUnitsUnscaled(float length)
		{
			return (int)Math.Round(length * Globals.dpiY / 1440);
		}


		/// <summary>
		/// Returns the horizontal position on the page <code>x</code> converted to <see cref="Length"/> proxy
		/// in the specified units <code>unit</code> (not scaled).
		/// </summary>
		/// <param name="x">The horizontal position on the page, specified in units given by horizontal screen resolution.</param>
		/// <param name="unit">The <see cref="Length.Unit"/> to be converted to.</param>
		/// <returns>A constructed <see cref="Length"/> proxy.</returns>
		internal static Length XToDesignLengthUnscaled(int x, Length.Unit unit)
		{
			return Length.FromTwips(XToDesignTwipsUnscaled(x), unit);
		}

		/// <summary>
		/// Returns the vertical position on the page <code>y</code> converted to <see cref="Length"/> proxy
		/// in the specified units <code>unit</code> (not scaled).
		/// </summary>
		/// <param name="y">The vertical position on the page, specified in units given by vertical screen resolution.</param>
		/// <param name="unit">The <see cref="Length.Unit"/> to be converted to.</param>
		/// <returns>A constructed <see cref="Length"/> proxy.</returns>
		internal static Length YToDesignLengthUnscaled(int y, Length.Unit unit)
		{
			return Length.FromTwips(YToDesignTwipsUnscaled(y), unit);
		}

		/// <summary>
		/// Convert horizontal position in logical units from design area displayed in control
		/// to horizontal offset in <see cref="TwipsPerInch"/> from report body control (not scaled).
		/// </summary>
		/// <param name="x">Horizontal position in logical units (display resolution).</param>
		/// <returns>Horizontal size in report body twips.</returns>
		internal static float XToDesignTwipsUnscaled(int x)
		{
			return (x * TwipsPerInch / Globals.dpiX);
		}

		/// <summary>
		/// Convert vertical position in logical units from design area displayed in control
		/// to vertical offset in <see cref="TwipsPerInch"/> from report body control (not scaled).
		/// </summary>
		/// <param name="y">Vertical position in logical units (display resolution).</param>
		/// <returns>Vertical size in report body twips.</returns>
		internal static float YToDesignTwipsUnscaled(int y)
		{
			return (y * TwipsPerInch / Globals.dpiY);
		}

		/// <summary>
		/// Convert size proxy in logical units from design area displayed in control
		/// to size proxy in <see cref="TwipsPerInch"/> from report body control (not scaled).
		/// </summary>
		/// <param name="size">Size proxy in logical units (display resolution).</param>
		/// <returns>Size proxy in report body twips.</returns>
		internal static DesignSize ToDesignSizeUnscaled(Size size, Length.Unit unit)
		{
			return new DesignSize(XToDesignLengthUnscaled(size.Width, unit), YToDesignLengthUnscaled(size.Height, unit));
		}
		#endregion

		#endregion

		#region Non-Public properties

		/// <summary>
		/// Null when the root component is not a PageReport or no ReportDesigner is registered for
		/// its report.
		/// </summary>
		private ReportDesigner ReportDesigner =>
			_host.RootComponent is PageReport pageReport ?
			_host.GetDesigner(pageReport.Report) as ReportDesigner : null;

		private Length GridSpacingIfSnap
		{
			get
			{
				var reportDesigner = ReportDesigner;
				// Empty spacing signals "no snapping": returned when no report designer is found
				// or snap-to-grid is off.
				return (reportDesigner == null) || !reportDesigner.SnapToGrid ? Length.Empty : reportDesigner.GridSpacing;
			}
		}

		/// <summary>
		/// Falls back to inches when the global culture service is not registered.
		/// </summary>
		public Length.Unit DefaultLengthUnit =>
			(GlobalServices.Instance.GetService(typeof(DesignerCultureService)) is DesignerCultureService serv) ?
			serv.DefaultLengthUnit : Length.Unit.Inches;

		#endregion

		#region Non-Public methods

		private static float ToNearestValue(Length coordinate, Length spacing)
		{
			return ToNearestValue(coordinate, spacing, Math.Round);
		}

		private static float ToNearestValue(Length coordinate, Length spacing, Func<double, double> round)
		{
			// Zero spacing cannot divide, so the coordinate passes through unsnapped in twips.
			if (spacing.ToTwips() == 0)
			{
				return coordinate.ToTwips();
			}

			// Counts grid cells with the given rounding, then converts back to twips: 0.3in on a
			// 0.125in grid is 2.4 cells, rounding to 2 (0.25in) or ceiling to 3 (0.375in).
			return (float)round(Length.Divide(coordinate, spacing)) * spacing.ToTwips();
		}

		private static Length AdjustedLength(Length originalLength, Length spacing, bool useCeilBound)
		{
			var value = Length.FromTwips(
				useCeilBound ?
					ToNearestValue(originalLength, spacing, Math.Ceiling) :
					ToNearestValue(originalLength, spacing),
				originalLength.OriginalUnit);
			// A snapped size smaller than one grid cell (for example a rounded-down zero) keeps
			// the original length, so snapping never shrinks an item below one cell.
			return value < spacing ? originalLength : value;
		}

		#endregion

		#region Adjust if snap to grid

		internal DesignPoint ToGridPoint(Point point)
		{
			return ToGridPoint(point, false);
		}

		internal DesignPoint ToGridPoint(Point point, bool forceAlign)
		{
			var defaultUnit = DefaultLengthUnit;
			var designPoint = DisplayPointToDesignPointWithGridSpacing(point, defaultUnit);
			return ToGridPoint(designPoint, forceAlign);
		}

		private DesignPoint ToGridPoint(DesignPoint designPoint, bool forceAlign)
		{
			// Reads ReportDesigner without the null check that GridSpacingIfSnap performs, so this
			// path assumes a report designer is present.
			var snapToGrid = ReportDesigner.SnapToGrid;
			if (!snapToGrid)
			{
				return designPoint;
			}

			// snapToGrid is always true at this point, so forceAlign has no effect on the spacing
			// chosen.
			var gridSpacing = (forceAlign || snapToGrid) ? ReportDesigner.GridSpacing : Length.Empty;
			if (gridSpacing.IsUndefined || gridSpacing.IsZero)
			{
				return designPoint;
			}

			// Each coordinate keeps its own original unit after snapping to the nearest grid line.
			return new DesignPoint(
				Length.FromTwips(ToNearestValue(designPoint.Left, gridSpacing), designPoint.Left.OriginalUnit),
				Length.FromTwips(ToNearestValue(designPoint.Top, gridSpacing), designPoint.Top.OriginalUnit));
		}

		internal DesignSize ToGridSize(Size size)
		{
			return ToGridSize(size, DefaultLengthUnit);
		}

		internal DesignSize ToGridSize(Size size, Length.Unit unit)
		{
			return ToGridSize(DisplaySizeToDesignSizeWithGridSpacing(size, unit));
		}

		internal DesignSize ToGridSize(DesignSize designSize)
		{
			// Also reads ReportDesigner directly and expects it to be non-null.
			if (!ReportDesigner.SnapToGrid)
			{
				return designSize;
			}

			var gridSpacing = GridSpacingIfSnap;
			if (gridSpacing.IsUndefined || gridSpacing.IsZero)
			{
				return designSize;
			}

			return new DesignSize(
				!designSize.Width.IsZero ? AdjustedLength(designSize.Width, gridSpacing, false) : designSize.Width,
				!designSize.Height.IsZero ? AdjustedLength(designSize.Height, gridSpacing, false) : designSize.Height);
		}

		internal Rectangle SnapToGrid(Rectangle bounds, bool useCeilBound)
		{
			// Returns the bounds unchanged when snapping is off, since GridSpacingIfSnap is then
			// Empty.
			var spacing = GridSpacingIfSnap;
			if (spacing.IsUndefined || spacing.IsZero)
			{
				return bounds;
			}
			
			// Conversion goes through the rounding helpers in the grid's own unit, so values are
			// already on the grid before the explicit snapping below; with useCeilBound the
			// ceiling then applies to those rounded values.
			var designPoint = DisplayPointToDesignPointWithGridSpacing(bounds.Location, spacing.OriginalUnit);
			var designSize = DisplaySizeToDesignSizeWithGridSpacing(bounds.Size, spacing.OriginalUnit);
			var left = useCeilBound ?
				ToNearestValue(designPoint.Left, spacing, Math.Ceiling) :
				ToNearestValue(designPoint.Left, spacing);
			var top = useCeilBound ?
				ToNearestValue(designPoint.Top, spacing, Math.Ceiling) :
				ToNearestValue(designPoint.Top, spacing);

			designPoint = new DesignPoint(
				Length.FromTwips(left, spacing.OriginalUnit),
				Length.FromTwips(top, spacing.OriginalUnit));
			designSize = new DesignSize(
				AdjustedLength(designSize.Width, spacing, useCeilBound),
				AdjustedLength(designSize.Height, spacing, useCeilBound));
			// Converts back to pixels at the current zoom, so the returned rectangle is in the
			// same space as the incoming bounds.
			return new Rectangle(ToDisplayPoint(designPoint.Left, designPoint.Top), ToDisplaySize(designSize.Width, designSize.Height));
		}

		#endregion

		/// <summary>
		/// Set new width according to width of the control with applying scale and update length.
		/// </summary>
		/// <param name="width">Width of the control</param>
		internal Length GetUpdatedWidth(int width, Length.Unit unit)
		{
			return XToRoundedDesignLength(width, unit);
		}

		/// <summary>
		/// Set new height according to height of the control with applying scale and update length.
		/// </summary>
		/// <param name="height">Height of the control</param>
		internal Length GetUpdatedHeight(int height, Length.Unit unit)
		{
			return YToRoundedDesignLength(height, unit);
		}

		/// <summary>
		/// Calculates width in twips to display in control based of report item width and design control width
		/// with applying scale
		/// </summary>
		/// <param name="reportItemWidth">Report item width in twips</param>
		/// <param name="designerControlWidth">Width in display units which is multiplied to screen 
		/// resolution and has applyed scale</param>
		/// <param name="fromDesignerOrComponent">A value indicating if designerControlWidth was updated or reportItemWidth.</param>
		/// <returns>calculated width</returns>
		internal Length CalculateWidth(Length reportItemWidth, int designerControlWidth, Length originalLength,
			bool fromDesignerOrComponent)
		{
			var itemWidthInTwips = reportItemWidth.ToTwips();
			var designerControlWidthTwips = XToDesignTwips(designerControlWidth);

			if (fromDesignerOrComponent)
			{
				// A zero item width cannot be a divisor, so the stored length is kept unchanged.
				if (Utils.ApproxEquals(reportItemWidth, Length.Zero))
				{
					return originalLength;
				}

				// originalLength * (width / twips)
				// Warning: don't change the order of operations.
				return Length.Multiply(originalLength, designerControlWidthTwips / itemWidthInTwips);
			}

			// Width 0 is checked in pixels here, while CalculateHeight checks its twips value;
			// both mean a zero control size.
			if (designerControlWidth == 0)
			{
				// save twips value while control width is zero
				return originalLength;
			}

			// originalLength * (twips / width)
			// Warning: don't change the order of operations.
			return Length.Multiply(originalLength, itemWidthInTwips / designerControlWidthTwips);
		}

		/// <summary>
		/// Calculates height in twips to display in control based of report item height and design control height
		/// with applying scale
		/// </summary>
		/// <param name="reportItemHeight">Report item height in twips</param>
		/// <param name="designerControlHeight">Height in display units which is multiplied to screen 
		/// resolution and has applyed scale</param>
		/// <param name="fromDesignerOrComponent">A value indicating if designerControlHeight was updated or reportItemHeight.</param>
		internal Length CalculateHeight(Length reportItemHeight, int designerControlHeight, Length originalLength,
			bool fromDesignerOrComponent)
		{
			var itemHeightInTwips = reportItemHeight.ToTwips();
			var designerControlHeightTwips = YToDesignTwips(designerControlHeight);

			if (fromDesignerOrComponent)
			{
				// Zero item height would divide by zero, so originalLength is returned.
				if (itemHeightInTwips == 0)
				{
					return originalLength;
				}

				// originalLength * (height / twips)
				// Warning: don't change the order of operations.
				return Length.Multiply(originalLength, designerControlHeightTwips / itemHeightInTwips);
			}

			if (designerControlHeightTwips == 0)
			{
				// save twips value while control height is zero
				return originalLength;
			}

			// originalLength * (twips / height)
			// Warning: don't change the order of operations.
			return Length.Multiply(originalLength, itemHeightInTwips / designerControlHeightTwips);
		}

		/// <summary>
		/// Converts length given in <see cref="TwipsPerInch"/> and current scaling factor to units given 
		/// horizontal screen resolution and rounds the value of <code cref="designerControlWidth"/> to the nearest grid spacing.
		/// </summary>
		/// <param name="designerControlWidth">
		/// Represents the horizontal position on the page, specified in units given by horizontal screen resolution.
		/// </param>
		/// <param name="unit">
		/// The <see cref="Length.Unit"/> to be converted to.
		/// </param>
		public Length XToRoundedDesignLength(int designerControlWidth, Length.Unit unit)
		{
			// Empty spacing, meaning snap is off, is taken as undefined and skips rounding;
			// otherwise a zero-length spacing would divide by zero on the next lines.
			var gridSpacing = GridSpacingIfSnap;
			var designWidth = XToDesignTwips(designerControlWidth);
			if (!gridSpacing.IsUndefined)
			{
				var gridSpacingInTwips = gridSpacing.ToTwips();
				// Rounds to whole grid cells: 200 twips on a 180-twip grid (0.125in) is 1.11
				// cells, giving 180 twips.
				designWidth = (int)Math.Round(designWidth / gridSpacingInTwips) * gridSpacingInTwips;
				// Built as spacing-in-unit times cell count, so the result is an exact multiple of
				// the grid expressed in the requested unit.
				return Length.Multiply(Length.FromTwips(gridSpacingInTwips, unit), designWidth / gridSpacingInTwips);
			}
			return Length.FromTwips(designWidth, unit);
		}

		/// <summary>
		/// Converts length given in <see cref="TwipsPerInch"/> and current scaling factor to units given 
		/// vertical screen resolution and rounds the value of <code cref="designerControlHeight"/> to the nearest grid spacing.
		/// </summary>
		/// <param name="designerControlHeight">
		/// Represents the vertical position on the page, specified in units given by vertical screen resolution.
		/// </param>
		/// <param name="unit">
		/// The <see cref="Length.Unit"/> to be converted to.
		/// </param>
		public Length YToRoundedDesignLength(int designerControlHeight, Length.Unit unit)
		{
			// Same rules as XToRoundedDesignLength, using vertical DPI.
			var gridSpacing = GridSpacingIfSnap;
			var designHeight = YToDesignTwips(designerControlHeight);
			if (!gridSpacing.IsUndefined)
			{
				var gridSpacingInTwips = gridSpacing.ToTwips();
				// Rounds to whole grid cells: 300 twips on a 180-twip grid is 1.67 cells, giving
				// 360 twips.
				designHeight = (int)Math.Round(designHeight / gridSpacingInTwips) * gridSpacingInTwips;
				return Length.Multiply(Length.FromTwips(gridSpacingInTwips, unit), designHeight / gridSpacingInTwips);
			}
			return Length.FromTwips(designHeight, unit);
		}
	}
}
