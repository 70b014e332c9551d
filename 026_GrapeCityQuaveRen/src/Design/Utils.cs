/*
 * Shared helpers for the report designer: cloning objects, reading a GUID from a stream, finding
 * the designer host's report and designers from a sited component, painting the design-surface
 * grid and component borders, and comparing lengths with a tolerance. Host lookups all follow the
 * same chain: component site, IDesignerHost service, root PageReport, then a designer; any missing
 * link ends the chain with false or null. Border painting starts in RenderBorders, which computes
 * outer and client rectangles and then picks one of three paths: one rectangle for uniform
 * borders, an ellipse, or each side drawn separately.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using DataDynamics.Globalization;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using Microsoft.CSharp;
using DDesigner = GrapeCity.QuaveRen.Design.DdrDesigner.Designers.ReportDefinitionDesigner;
using Region = System.Drawing.Region;
using BorderStyle = GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums.BorderStyle;

namespace GrapeCity.QuaveRen.Design
{
	internal static partial class Utils
	{
		#region Init  

		/// <summary>
		/// Constants of the partial class; the twips-per-unit values used by the grid code come
		/// from another part of this class.
		/// </summary>
		private const string CalendarPrefix = "calendar:";
		/// <summary>
		/// Extra pixel added to the width and height of the outer rectangle in
		/// GetOuterClientRectangle.
		/// </summary>
		private const int XBorderWidth = 1;

		// tolerance used when comparing Length values
		private const float Epsilon = 0.00001F;
		// threshold, which defines what is considered equal by defaul:
		// this is to compensate rounding errors due to unit conversion
		const float threshold = 0.999f;

		/// <summary>
		/// Font defaults exposed to the rest of the designer.
		/// </summary>
		internal const string DefaultFontFamily = "Arial";
		internal const float DefaultFontHeight = 10.0F;

		// collection name constants
		const string _fieldsCollectionName = "Fields";
		/// <summary>
		/// Collection names that are spliced into the field-and-parameter regular expression below.
		/// </summary>
		const string _globalsCollectionName = "Globals";
		const string _parametersCollectionName = "Parameters";
		const string _userCollectionName = "User";

		// prefix constants
		const string _globalsPrefix = "&";
		/// <summary>
		/// Prefix characters kept next to the collection names they pair with.
		/// </summary>
		const string _parametersPrefix = "@";

		const char EscapeSymbol = '\\';

		#region Expression Regular expressions

		/// <summary>
		/// Pattern with named groups Expression, ExpressionType and Field, matching references to
		/// the Fields or Parameters collection that end in a Value access. The collection-name
		/// constants are concatenated into the pattern text.
		/// </summary>
		private const string FieldsAndParametersRegularExpressionStr = @"(?<Expression>" +
			@"((?<ExpressionType>(" + _fieldsCollectionName + @"|" + _parametersCollectionName + @"))[\W]+" +
			@"(?:Item[^""]+[""])?" + // only for Fields
			@"(?<Field>(?(?<=!)([^(\.|\() ]+)" + // for Fields
			@"|" +
			@"(?<="")([^""]("""")?)+))" +
			@"((([\W]+Properties)?[("" ]+Value[)"" ]+)|([\W]+Value))" +
			@"))+";

		/// <summary>
		/// Cache of compiled expressions, not assigned in this part of the class.
		/// </summary>
		private static List<System.Text.RegularExpressions.Regex> _regularExpressions;

		#endregion Expression Regular expressions End

		#endregion // Init End

		/// <summary>
		/// Gets clone of original.
		/// </summary>
		/// <param name="original"></param>
		/// <returns></returns>
		public static object Clone(object original)
		{
			// Null is rejected up front, so a null result below can only mean the copy failed.
			if (original == null)
				throw new ArgumentNullException("original");

			// ICloneable types decide their own clone depth; the general copier is used only for
			// everything else.
			ICloneable clonable = original as ICloneable;
			if (clonable != null)
				return clonable.Clone();

			object clone = null;
			try
			{
				// The predicate passed to the copier matches ISite instances, so designer site
				// objects get separate treatment during the copy.
				clone = ObjectExtensions.Copy(original, c => c is ISite);
			}
			catch (Exception)
			{
				// A failed copy is logged as a warning rather than rethrown, so callers receive
				// null and must check for it.
				System.Collections.Specialized.NameValueCollection logParam = new System.Collections.Specialized.NameValueCollection();
				logParam.Add("Utils.Clone", "Object deserialization failed");
				ReportDefinitionUITypeEditor.TraceLogWarningSwitch.TraceWarning(logParam);
			}

			return clone;
		}

		/// <summary>
		/// Gets a Guid out of a Stream as an array of 16 bytes
		/// </summary>
		/// <param name="stream">A Stream containing the bytes for the Guid</param>
		/// <returns>A valid Guid extracted from the Stream</returns>
		/// <exception cref="ArgumentNullException">Thrown is the stream argument is null</exception>
		/// <exception cref="InvalidOperationException">Thrown if the stream doesn't contain
		/// exactly 16 bytes to convert to the Guid</exception>
		public static Guid ReadGuidFromStream(Stream stream)
		{
			// Reads exactly one 16-byte block with a single Read call. A count other than 16 from
			// that call is treated as invalid content.
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}

			byte[] buffer = new byte[16];
			if (stream.Read(buffer, 0, 16) != 16)
			{
				throw new InvalidOperationException("Invalid stream content: expecting 16 bytes");
			}
			return new Guid(buffer);
		}

		/// <summary>
		/// Determines whether snap to lines is enabled.
		/// </summary>
		/// <param name="component">The component.</param>
		/// <returns><c>true</c> if snap to lines is enabled; otherwise, <c>false</c>.</returns>
		public static bool GetSnapToLines(IComponent component)
		{
			// Returns false, not an exception, whenever any link from component to report designer
			// is missing. The designer is looked up for pageReport.Report, not for the root
			// component itself.
			if (component == null || component.Site == null)
				return false;

			var host = component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (host == null)
				return false;

			var pageReport = host.RootComponent as PageReport;
			if (pageReport == null)
				return false;

			var rd = host.GetDesigner(pageReport.Report) as ReportDesigner;
			if (rd == null)
				return false;

			return rd.SnapToLines;
		}

		/// <summary>
		/// Determines whether snap to grid is enabled.
		/// </summary>
		/// <param name="component">The component.</param>
		/// <returns><c>true</c> if snap to grid is on; otherwise, <c>false</c>.</returns>
		public static bool GetSnapToGrid(IComponent component)
		{
			// Same lookup chain as GetSnapToLines, reading SnapToGrid from the same report
			// designer.
			if (component == null || component.Site == null)
				return false;

			var host = component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (host == null)
				return false;

			var pageReport = host.RootComponent as PageReport;
			if (pageReport == null)
				return false;

			var rd = host.GetDesigner(pageReport.Report) as ReportDesigner;
			if (rd == null)
				return false;

			return rd.SnapToGrid;
		}

		/// <summary>
		/// Gets the report definition for a given component.
		/// </summary>
		/// <param name="component">The component to get the report for.</param>
		/// <returns>The report definition for the given component.</returns>
		public static PageReport GetReportDefinition(IComponent component)
		{
			// Each failure point writes the same trace warning and returns null, so callers cannot
			// tell which link failed.
			if (component == null || component.Site == null)
			{
				System.Diagnostics.Trace.TraceWarning("Invalid or unsited component");
				return null;
			}

			var host = component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (host == null)
			{
				System.Diagnostics.Trace.TraceWarning("Invalid or unsited component");
				return null;
			}

			var rootComponent = host.RootComponent as PageReport;
			if (rootComponent == null)
			{
				System.Diagnostics.Trace.TraceWarning("Invalid or unsited component");
				return null;
			}

			return rootComponent;
		}

		/// <summary>
		/// Provides a report definiton designer (the one being part of the host) for a given component.
		/// </summary>
		/// <param name="component">The component to get the report definition designer for.</param>
		/// <returns>Report definition designer</returns>
		public static DDesigner GetReportDefinitionDesigner(IComponent component)
		{
			// Unlike the snap helpers, this asks the host for the designer of the root PageReport
			// itself. Every failure returns null silently.
			if (component == null || component.Site == null)
			{
				return null;
			}

			var host = component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (host == null)
			{
				return null;
			}

			var rootComponent = host.RootComponent as PageReport;
			if (rootComponent == null)
			{
				return null;
			}

			var designer = host.GetDesigner(rootComponent) as DDesigner;
			if (designer == null)
			{
				return null;
			}

			return designer;
		}

		/// <summary>
		/// Generates infinite stream of floats for representing arithmetic progression.
		/// Note! The float values can't be directly compared because of possible rounding errors.
		/// </summary>
		/// <param name="initialElement"></param>
		/// <param name="step"></param>
		/// <param name="upperBound"></param>
		/// <returns></returns>
		internal static IEnumerable<float> MakeStreamOfFloats(float initialElement, float step, float upperBound)
		{
			// Lazy sequence with an exclusive upper bound: (0, 1440, 4000) yields 0, 1440, 2880.
			// Each value is built by repeated float addition, so drift accumulates. If step is
			// zero or negative and the start is below the bound, the sequence never ends.
			float el = initialElement;
			while (el < upperBound)
			{
				yield return el;
				el += step;
			}
		}

		/// <summary>
		/// Draws lines every gridSpacingInTwips across the area. The area is converted to twips so
		/// spacing is applied in design units, and each line position is converted back to pixels.
		/// The sequences start at one spacing, so no line is drawn on the left or top edge; lines
		/// stop two pixels short of the far edge.
		/// </summary>
		private static void DrawGrid(float gridSpacingInTwips, Size areaInPx, ConversionService conversionService, Pen pen, Graphics g)
		{
			float segmentWidthInTwips = conversionService.XToDesignTwips(areaInPx.Width);
			float segmentHeightInTwips = conversionService.YToDesignTwips(areaInPx.Height);

			// vertical lines
			IEnumerable<float> verticalLineXsInTwips = MakeStreamOfFloats(gridSpacingInTwips, gridSpacingInTwips, segmentWidthInTwips);
			IEnumerable<float> horizontalLineYsInTwips = MakeStreamOfFloats(gridSpacingInTwips, gridSpacingInTwips, segmentHeightInTwips);

			verticalLineXsInTwips
				.Select(c => conversionService.HorizontalTwipsToDisplayUnits(c))
				.ForEach(posInPixels =>
					g.DrawLine(pen, posInPixels, 0, posInPixels, areaInPx.Height - 2));

			horizontalLineYsInTwips
				.Select(c => conversionService.VerticalTwipsToDisplayUnits(c))
				.ForEach(posInPixels =>
					g.DrawLine(pen, 0, posInPixels, areaInPx.Width - 2, posInPixels));
		}

		/// <summary>
		/// Draw  a dotted grid
		/// </summary>
		/// <param name="graphics">drawing surface</param>
		/// <param name="areaInPx">drawing are size</param>
		/// <param name="dotColor">the color of dots</param>
		/// <param name="conversionService">conversion service instance</param>
		private static void DrawDots(Graphics graphics, float gridSpacingInTwips, Size areaInPx, ConversionService conversionService, Color dotColor)
		{
			// Dot grid: starts at 0, so the first dot sits in the corner. Pixel positions are cut
			// off with TakeWhile once they reach the area size.
			float segmentWidthInTwips = conversionService.XToDesignTwips(areaInPx.Width);
			float segmentHeightInTwips = conversionService.YToDesignTwips(areaInPx.Height);

			// vertical lines
			IEnumerable<int> verticalLinesInPx =
				MakeStreamOfFloats(0, gridSpacingInTwips, segmentWidthInTwips)
				.Select(c => conversionService.HorizontalTwipsToDisplayUnits(c))
				.TakeWhile(c => c < areaInPx.Width);

			// Row positions are materialised into an array because the inner loop walks them again
			// for every column; column positions are enumerated only once.
			int[] horizontalLinesInPx =
				MakeStreamOfFloats(0, gridSpacingInTwips, segmentHeightInTwips)
				.Select(c => conversionService.VerticalTwipsToDisplayUnits(c))
				.TakeWhile(c => c < areaInPx.Height)
				.ToArray();

			using (var pen = new Pen(dotColor))
			{
				foreach (var x in verticalLinesInPx)
				{
					foreach (var y in horizontalLinesInPx)
					{
						// A half-pixel rectangle renders as a single dot at each column and row
						// crossing.
						graphics.DrawRectangle(pen, x, y, 0.5F, 0.5F);
					}
				}
			}
		}

		public static void DrawGrid(Graphics graphics, Rectangle area, ReportDesigner reportDesigner,
		                            Color backColor, ConversionService conversionService, bool majorLines)
		{
			Length gridSpacing = reportDesigner.GridSpacing;
			GridMode gridMode = reportDesigner.GridMode;

			// Spacing is converted to twips so the grid is laid out in design units regardless of
			// the display resolution.
			float gridSpacingInTwips = gridSpacing.ToTwips();

			// Backgrounds with brightness below 0.5 get white dots and lines so the grid stays
			// visible.
			bool darkBackground = backColor.GetBrightness() < .5F;
			switch (gridMode)
			{
				case GridMode.Dots:
					var pointColor = darkBackground ? Color.White : Globals.DotColor;
					DrawDots(graphics, gridSpacingInTwips, area.Size, conversionService, pointColor);
					break;

				case GridMode.Lines:
					using (var pen = new Pen(darkBackground ? Color.White : Globals.RegularGridLineColor))
					{
						DrawGrid(gridSpacingInTwips, area.Size, conversionService, pen, graphics);
					}
					break;

				// Only Dots and Lines are handled; any other mode throws.
				default:
					throw new ArgumentException("Unknown gridMode: " + gridMode);
			}

			// Major lines are drawn after the minor grid so they paint over it. They fall one
			// centimetre or one inch apart, depending on the default unit.
			if (majorLines)
			{
				// draw major lines
				float width = GetOriginalUnitSizeInTwips(conversionService.DefaultLengthUnit);

				using (var pen = new Pen(darkBackground ? Color.White : Globals.MajorGridLineColor))
				{
					DrawGrid(width, area.Size, conversionService, pen, graphics);
				}
			}
		}

		public static bool NeedsMajorLines(IComponent component)
		{
			// Only fixed pages, bodies and page headers or footers get major grid lines.
			return (component is FixedPage || component is Body ||
			        component is PageHeaderFooter);
		}

		/// <summary>
		/// Gets the size of the original unit in twips.
		/// </summary>
		/// <param name="unit">The unit.</param>
		/// <returns></returns>
		private static float GetOriginalUnitSizeInTwips(Length.Unit unit)
		{
			// Centimeters map to a centimetre in twips; every other unit falls back to an inch.
			switch (unit)
			{
				case Length.Unit.Centimeters:
					return TwipsInCentimeter;

				default:
					return TwipsInInch;
			}
		}

		// less, accounting for rounding errors:
		internal static bool ApproxLess(Length op1, Length op2)
		{
			// All Approx comparisons convert to twips and allow a 0.999-twip band. ApproxLess(100,
			// 100.5) is false, because the 0.5 gap is inside the band.
			return ApproxLess(op1.ToTwips(), op2.ToTwips());
		}
		// less, accounting for rounding errors:
		internal static bool ApproxLess(float op1, float op2)
		{
			// Strictly less only when op2 exceeds op1 by more than threshold.
			return (op2 - op1 > threshold);
		}

		// less or equal, accounting for rounding errors:
		internal static bool ApproxLessOrEquals(Length op1, Length op2)
		{
			return ApproxLessOrEquals(op1.ToTwips(), op2.ToTwips());
		}

		// less or equal, accounting for rounding errors:
		internal static bool ApproxLessOrEquals(float op1, float op2)
		{
			// ApproxLessOrEquals(100.9, 100) is true: -0.9 is not below -0.999.
			return op2 - op1 >= -threshold;
		}

		// equals, accounting for rounding errors:
		internal static bool ApproxEquals(Length op1, Length op2)
		{
			return ApproxEquals(op1.ToTwips(), op2.ToTwips());
		}

		// equals, accounting for rounding errors:
		internal static bool ApproxEquals(float op1, float op2)
		{
			// ApproxEquals(100, 100.5) is true. This is the complement of the strict Less and
			// Greater checks: exactly one of ApproxLess, ApproxEquals and ApproxGreater holds for
			// any pair.
			return (Math.Abs(op2 - op1) <= threshold);
		}

		// greater, accounting for rounding errors:
		internal static bool ApproxGreater(Length op1, Length op2)
		{
			return ApproxGreater(op1.ToTwips(), op2.ToTwips());
		}

		// greater, accounting for rounding errors:
		internal static bool ApproxGreater(float op1, float op2)
		{
			// Mirror of ApproxLess with the operands swapped.
			return (op1 - op2 > threshold);
		}

		// greater or equal, accounting for rounding errors:
		internal static bool ApproxGreaterOrEquals(Length op1, Length op2)
		{
			return ApproxGreaterOrEquals(op1.ToTwips(), op2.ToTwips());
		}

		// greater or equal, accounting for rounding errors:
		internal static bool ApproxGreaterOrEquals(float op1, float op2)
		{
			// Mirror of ApproxLessOrEquals: true unless op1 falls short of op2 by more than
			// threshold.
			return op1 - op2 >= -threshold;
		}

		public static string GetDisplayNameForType(Type type)
		{
			// Prefers a DisplayNameAttribute declared on the type itself (inherited attributes are
			// not considered). Otherwise it strips the namespace: "GrapeCity.Foo.Bar" becomes
			// "Bar".
			if (type == null)
				throw new ArgumentException("the type can't be null", "type");

			var attr = type.GetCustomAttributes(typeof(DisplayNameAttribute), false) as DisplayNameAttribute[];
			if (attr != null && attr.Length != 0)
				return attr[0].DisplayName;

			var typeDisplayName = type.ToString();
			int pos = typeDisplayName.LastIndexOf(".");
			if (pos > 0) typeDisplayName = typeDisplayName.Substring(pos + 1);

			return typeDisplayName;
		}

		/// <summary>
		/// Takes a type-name string, possibly assembly-qualified. "Ns.Sub.Type, Assembly" is split
		/// on commas and gives "Type". A null argument throws from Split.
		/// </summary>
		public static string GetDisplayNameForType(string type)
		{
			var types = type.Split(',');
			if (types.Length == 0)
				return string.Empty;
			var typeDisplayName = types[0];

			// The check is pos > 0, so a name whose only dot is the first character is returned
			// unchanged.
			int pos = typeDisplayName.LastIndexOf(".");
			if (pos > 0)
				typeDisplayName = typeDisplayName.Substring(pos + 1);

			return typeDisplayName;
		}

		/// <summary>
		/// Checks the string starts with digit or underscopre,
		/// </summary>
		/// <param name="identifier">The string to be checked.</param>
		/// <returns>true if valid, otherwise - false.</returns>
		/// <remarks>It doesn't check for being C# keyword.</remarks>
		public static bool IsValidCLRIdentifier(string identifier)
		{
			// Rejects null or empty strings, a leading digit and a leading underscore. After that
			// only letters, digits and underscores are allowed: "a_1" passes, "_a" and "a-b" fail.
			if (string.IsNullOrEmpty(identifier))
				return false;

			if (char.IsDigit(identifier, 0) || (identifier[0] == '_'))
				return false;

			for (int i = 0; i < identifier.Length; i++)
			{
				if (!char.IsLetterOrDigit(identifier, i) && (identifier[i] != '_'))
					return false;
			}

			return true;
		}

		/// <summary>
		/// Grows bounds outward by half of each border width, using integer division. A left border
		/// 3 wide moves X left by 1 and widens the rectangle by 1 on that side.
		/// </summary>
		internal static Rectangle MakeClientRect(Rectangle bounds, ReportComponentDesigner.ComponentBorders borders)
		{
			var outerRect = bounds;

			int leftWidth = borders.GetWidth(ReportComponentDesigner.Border.Left) / 2;
			int topWidth = borders.GetWidth(ReportComponentDesigner.Border.Top) / 2;
			int rightWidth = borders.GetWidth(ReportComponentDesigner.Border.Right) / 2;
			int bottomWidth = borders.GetWidth(ReportComponentDesigner.Border.Bottom) / 2;

			outerRect.X -= leftWidth;
			outerRect.Width += leftWidth + rightWidth;
			outerRect.Y -= topWidth;
			outerRect.Height += topWidth + bottomWidth;
			return outerRect;
		}

		/// <summary>
		/// Provides borders rendering. ComponentBorders.Style object should be set for custom component designers. 
		/// </summary>
		public static void RenderBorders(Graphics graphics, ReportComponentDesigner designer)
		{
			// Fully opaque convenience overload.
			RenderBorders(graphics, designer, 1f);
		}

		/// <summary>
		/// Provides borders rendering. ComponentBorders.Style object should be set for custom component designers. 
		/// </summary>
		/// <param name="graphics"></param>
		/// <param name="designer"></param>
		/// <param name="opacity">Opacity from 0 (transparent) to 1 (opaque)</param>
		public static void RenderBorders(Graphics graphics, ReportComponentDesigner designer, float opacity)
		{
			// An unusable designer or glyph is traced as an error and skipped, so painting never
			// throws here.
			if ((designer == null) || (designer.ControlGlyph == null) || designer.ControlGlyph.ControlBounds.IsEmpty)
			{
				System.Diagnostics.Trace.TraceError("Invalid designer or empty default control glyph");
				return;
			}
			if (designer.Component == null || designer.Component.Site == null)
			{
				System.Diagnostics.Trace.TraceError("Utils.RenderBorder: Invalid component for the designer.");
				return;
			}

			#region calculate rendering parameters
			var outerRect = GetOuterClientRectangle(designer);
			var clientRect = GetClientRectangle(designer);

			var hasRoundingRadius = HasRoundingRadius(designer);
			var isEllipseShape = IsEllipse(designer);
			var isRectangleShape = IsRectangle(designer);
			// Opacity becomes an alpha clamped to 0..255. Math.Round rounds halves to even: 0.5
			// gives 127.5, which becomes 128.
			int alpha = (int)Math.Round((255 * opacity));
			alpha = Math.Min(255, Math.Max(0, alpha));
			#endregion

			BorderStyle topStyle = designer.BorderStyles.GetStyle(ReportComponentDesigner.Border.Top);
			BorderStyle leftStyle = designer.BorderStyles.GetStyle(ReportComponentDesigner.Border.Left);
			// Fast path: no corner rounding, not an ellipse or rectangle shape, and all four sides
			// share one line style from this list, one width and one colour. Then the border is
			// drawn as a single rectangle.
			if (!hasRoundingRadius && !isEllipseShape && !isRectangleShape
				&& (topStyle == BorderStyle.Solid || topStyle == BorderStyle.Dashed
					|| topStyle == BorderStyle.DashDot || topStyle == BorderStyle.DashDotDot
					|| topStyle == BorderStyle.Dotted || topStyle == BorderStyle.Double)
				&& topStyle == leftStyle
				&& topStyle == designer.BorderStyles.GetStyle(ReportComponentDesigner.Border.Bottom)
				&& leftStyle == designer.BorderStyles.GetStyle(ReportComponentDesigner.Border.Right))
			{
				int width = designer.BorderStyles.GetWidth(ReportComponentDesigner.Border.Top);
				if (width == designer.BorderStyles.GetWidth(ReportComponentDesigner.Border.Left)
					&& width == designer.BorderStyles.GetWidth(ReportComponentDesigner.Border.Bottom)
					&& width == designer.BorderStyles.GetWidth(ReportComponentDesigner.Border.Right))
				{
					Color color = designer.BorderStyles.GetColor(ReportComponentDesigner.Border.Top);
					if (color == designer.BorderStyles.GetColor(ReportComponentDesigner.Border.Left)
						&& color == designer.BorderStyles.GetColor(ReportComponentDesigner.Border.Bottom)
						&& color == designer.BorderStyles.GetColor(ReportComponentDesigner.Border.Right))
					{
						// The effective alpha is the smaller of the requested opacity and the
						// colour's own alpha, so opacity can only make a border more transparent.
						color = Color.FromArgb(Math.Min(alpha, color.A), color);
						RenderBorder(graphics, designer, topStyle, width, color);
						return;
					}
				}
			}

			// Ellipses take a separate path, drawn from the left-side settings; everything else is
			// painted one side at a time against the outer and client rectangles.
			if (isEllipseShape)
			{
				RenderEllipseBorder(graphics, designer, alpha);
				return;
			}
			RenderBorder(graphics, designer, outerRect, clientRect, ReportComponentDesigner.Border.Top, alpha);
			RenderBorder(graphics, designer, outerRect, clientRect, ReportComponentDesigner.Border.Left, alpha);
			RenderBorder(graphics, designer, outerRect, clientRect, ReportComponentDesigner.Border.Bottom, alpha);
			RenderBorder(graphics, designer, outerRect, clientRect, ReportComponentDesigner.Border.Right, alpha);
		}

		private static void RenderEllipseBorder(Graphics graphics, ReportComponentDesigner designer, int alpha)
		{
			// The left border alone defines the whole ellipse outline; a zero width draws nothing.
			var borderWidth = designer.BorderStyles.GetWidth(ReportComponentDesigner.Border.Left);
			if (borderWidth == 0)
				return;
			var borderStyle = designer.BorderStyles.GetStyle(ReportComponentDesigner.Border.Left);
			var borderColor = designer.BorderStyles.GetColor(ReportComponentDesigner.Border.Left);
			using (Pen pen = CreateBorderPen(borderStyle, borderColor, borderWidth))
			{
				Color colorStart;
				Color colorEnd;
				// Only the start colour is used for the ellipse outline.
				CalculatePenColors(borderStyle, ReportComponentDesigner.Border.Left, borderColor, out colorStart, out colorEnd);

				Region graphicsClip = null;
				// For borders wider than 2 the drawing is clipped to an ellipse inflated by half
				// the stroke. With width 5, stroke is Math.Round(2.5) = 2. The previous clip is
				// saved and restored after drawing.
				if (borderWidth > 2)
				{
					var rect = designer.ControlGlyph.ControlBounds;
					int stroke = (int)Math.Round(borderWidth / 2f);
					rect.Inflate(stroke, stroke);
					var pathEllipse = new GraphicsPath();
					pathEllipse.AddEllipse(rect);
					graphicsClip = graphics.Clip;
					var gClip = pathEllipse;
					// Intersect keeps any clipping already set on the Graphics.
					graphics.SetClip(gClip, CombineMode.Intersect);
				}

				pen.Color = Color.FromArgb(Math.Min(alpha, colorStart.A), colorStart);
				graphics.DrawEllipse(pen, designer.ControlGlyph.ControlBounds);
				if (graphicsClip != null)
				graphics.Clip = graphicsClip;
			}
		}

		/// <summary>
		/// Only ShapeDesigner instances can be ellipses or rectangles; any other designer answers
		/// false to both checks.
		/// </summary>
		private static bool IsEllipse(ReportComponentDesigner designer)
		{
			var shape = designer as ShapeDesigner;
			if (shape == null)
				return false;
			return shape.IsEllipse;
		}
		private static bool IsRectangle(ReportComponentDesigner designer)
		{
			var shape = designer as ShapeDesigner;
			if (shape == null)
				return false;
			return shape.IsRectangle;
		}

		/// <summary>
		/// Like MakeClientRect but uses the designer's own control bounds and border widths, and
		/// adds XBorderWidth to the width and height.
		/// </summary>
		public static Rectangle GetOuterClientRectangle(ReportComponentDesigner designer)
		{
			var outerRect = designer.ControlGlyph.ControlBounds;

			int leftWidth = designer.BorderStyles.GetWidth(ReportComponentDesigner.Border.Left) / 2;
			int topWidth = designer.BorderStyles.GetWidth(ReportComponentDesigner.Border.Top) / 2;
			int rightWidth = designer.BorderStyles.GetWidth(ReportComponentDesigner.Border.Right) / 2;
			int bottomWidth = designer.BorderStyles.GetWidth(ReportComponentDesigner.Border.Bottom) / 2;

			outerRect.X -= leftWidth;
#pragma warning disable 618
			outerRect.Width += leftWidth + rightWidth + XBorderWidth;
#pragma warning restore 618
			outerRect.Y -= topWidth;
#pragma warning disable 618
			outerRect.Height += topWidth + bottomWidth + XBorderWidth;
#pragma warning restore 618
			return outerRect;
		}

		public static GraphicsPath GetClipPathForDesigner(ReportItemDesigner designer, Graphics canvas, Rectangle clientRect)
		{
			// Only designers implementing IRoundedShapeDesigner can have rounded corners. Null is
			// returned when there is nothing to clip.
			if (!(designer is IRoundedShapeDesigner))
				return null;

			// The corner sizes pack two corners each: top Width is top-left and top Height is
			// top-right; bottom Width is bottom-right and bottom Height is bottom-left. Each value
			// is used directly as an arc diameter.
			var topBorder = GetRoundingsFromDesigner(designer, ReportComponentDesigner.Border.Top);
			var bottomBorder = GetRoundingsFromDesigner(designer, ReportComponentDesigner.Border.Bottom);
			if (topBorder.Width == 0 && topBorder.Height == 0
			    && bottomBorder.Width == 0 && bottomBorder.Height == 0)
				return null;

			// The caller owns the returned GraphicsPath. It is built clockwise from top-left; a
			// corner with zero diameter gets no arc.
			var path = new GraphicsPath();

			// Top left
			float diameter = topBorder.Width;
			if (diameter > 0)
			{
				path.AddArc(clientRect.Left, clientRect.Top, diameter, diameter, 180, 90);
			}
			path.AddLine(new Point(clientRect.Left, clientRect.Top), new Point(clientRect.Right, clientRect.Top));

			// Top right  
			diameter = topBorder.Height;
			if (diameter > 0)
			{
				path.AddArc(clientRect.Right - diameter, clientRect.Top, diameter, diameter, 270, 90);
			}
			path.AddLine(new Point(clientRect.Right, clientRect.Top), new Point(clientRect.Right, clientRect.Bottom));

			// Bottom right  
			diameter = bottomBorder.Width;
			if (diameter > 0)
			{
				path.AddArc(clientRect.Right - diameter, clientRect.Bottom - diameter, diameter, diameter, 0, 90);
			}
			path.AddLine(new Point(clientRect.Right, clientRect.Bottom), new Point(clientRect.Left, clientRect.Bottom));

			// Bottom left 
			diameter = bottomBorder.Height;
			if (diameter > 0)
			{
				path.AddArc(clientRect.Left, clientRect.Bottom - diameter, diameter, diameter, 90, 90);
			}
			path.AddLine(new Point(clientRect.Left, clientRect.Bottom), new Point(clientRect.Left, clientRect.Top));

			return path;
		}

		public static Rectangle GetClientRectangle(ReportComponentDesigner designer)
		{
			// Returns an empty rectangle if there is no designer or glyph. Starts from the glyph's
			// clip bounds, not its control bounds.
			if (designer == null || designer.ControlGlyph == null)
				return default(Rectangle);
			var clipBounds = designer.ControlGlyph.ClipBounds;

			// Left and top insets are half the border width but at least 1; right and bottom round
			// up. A width 3 border gives left inset 1 and right inset 2, and a zero border still
			// gives a left inset of 1.
			int leftWidth = Math.Max(1, designer.BorderStyles.GetWidth(ReportComponentDesigner.Border.Left) / 2);
			int topWidth = Math.Max(1, designer.BorderStyles.GetWidth(ReportComponentDesigner.Border.Top) / 2);
			int rightWidth = GetAdjustedWidth(designer, ReportComponentDesigner.Border.Right);
			int bottomWidth = GetAdjustedWidth(designer, ReportComponentDesigner.Border.Bottom);

			clipBounds.X += leftWidth;
			clipBounds.Width -= leftWidth + rightWidth;
			clipBounds.Y += topWidth;
			clipBounds.Height -= topWidth + bottomWidth;
			return clipBounds;
		}

		private static int GetAdjustedWidth(ReportComponentDesigner designer,
			ReportComponentDesigner.Border border)
		{
			var w = designer.BorderStyles.GetWidth(border);
			// Half the width, rounded up: 5 gives 2 + 1 = 3, and 0 gives 0.
			return (w / 2) + (w % 2);
		}

		private static void RenderBorder(Graphics graphics, ReportComponentDesigner designer, BorderStyle style, int width, Color color)
		{
			// Single-rectangle path used by the uniform-border case; zero width draws nothing.
			if (width == 0)
				return;
			using (Pen pen = CreateBorderPen(style, color, width))
			{
				graphics.DrawRectangle(pen, designer.ControlGlyph.ControlBounds);
			}
		}

		private static bool HasRoundingRadius(ReportComponentDesigner designer)
		{
			// True if any of the four corners has a non-zero size.
			var topBorder = GetRoundingsFromDesigner(designer, ReportComponentDesigner.Border.Top);
			if (topBorder.Width != 0 || topBorder.Height != 0)
				return true;

			var bottomBorder = GetRoundingsFromDesigner(designer, ReportComponentDesigner.Border.Bottom);
			if (bottomBorder.Width != 0 || bottomBorder.Height != 0)
				return true;

			return false;
		}

		private static Size GetRoundingsFromDesigner(ReportComponentDesigner designer, ReportComponentDesigner.Border border)
		{
			// Rectangle shapes never report rounding. All other designers get their corner sizes
			// from GetRadiusesForBorder.
			if (!IsRectangle(designer))
				return GetRadiusesForBorder(border, designer);
			return Size.Empty;
		}

		private static Length GetCornerRounding(Corner corner, float defaultRadius, ReportComponentDesigner reportComponentDesigner)
		{
			// Direct cast: a designer without IRoundedShapeDesigner throws InvalidCastException
			// here. Unknown corners return Length.Empty.
			var designer = (IRoundedShapeDesigner)reportComponentDesigner;
			ExpressionInfo exp;
			switch (corner)
			{
				case Corner.TopLeft:
					exp = designer.RoundingRadius.TopLeft;
					break;
				case Corner.TopRight:
					exp = designer.RoundingRadius.TopRight;
					break;
				case Corner.BottomRight:
					exp = designer.RoundingRadius.BottomRight;
					break;
				case Corner.BottomLeft:
					exp = designer.RoundingRadius.BottomLeft;
					break;
				default:
					return Length.Empty;
			}
			// A corner with no expression of its own falls back to the shared default radius
			// expression.
			if (IsEmptyExpression(exp))
				exp = designer.RoundingRadius.Default;

			Length radius = reportComponentDesigner.Evaluator.EvaluateAsLength(exp);
			// An undefined radius uses defaultRadius. The radius is doubled into a diameter and
			// floored at 0: 0.25 inch is 360 twips, giving 720.
			float radiusInTwips = (radius.IsUndefined ? defaultRadius : radius.ToTwips()) * 2;
			radiusInTwips = Math.Max(0, radiusInTwips);
			// The diameter is capped by the glyph's design width and height where they are
			// positive. With a 500-twip-wide glyph, 720 becomes 500. The result is returned in the
			// radius's original unit.
			var size = reportComponentDesigner.ConversionService.DisplaySizeToDesignSizeWithGridSpacing(reportComponentDesigner.ControlGlyph.Bounds.Size, radius.OriginalUnit);
			var width = size.Width.ToTwips();
			if (width > 0)
			{
				radiusInTwips = Math.Min(width, radiusInTwips);
			}
			var height = size.Height.ToTwips();
			if (height > 0)
			{
				radiusInTwips = Math.Min(height, radiusInTwips);
			}

			return Length.FromTwips(radiusInTwips, radius.OriginalUnit);
		}
	}
}
