/*
 * Measures strings, computes font metrics in twips, resolves generic font family names and turns
 * strings into vector paths, all on top of GrapeCity.Documents text layouts. Each measuring or
 * drawing call borrows a layout from the shared TextLayoutBuilder and releases it back once the
 * result is computed. Font metrics are computed once per FontInfo and cached in a concurrent
 * dictionary. MeasureString normalizes the format, lays the text out, counts the lines that fit
 * along the bounding axis and converts the fitted code points to a character count.
 * DrawStringAsPath draws the layout onto a private graphics subclass that gathers glyph outlines
 * into a PathEx.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Linq;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Text;
using GrapeCity.QuaveRen.Core.Drawing.Gc.Brushes;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensions;
using TabStop = GrapeCity.QuaveRen.Extensibility.Rendering.Components.TabStop;

namespace GrapeCity.QuaveRen.Drawing.Core
{
	/// <summary>
	/// GrapeCity.Documents.Text implementation of <see cref="ITextMetricsProvider"/>.
	/// </summary>
	public sealed class TextMetricsProvider : ITextMetricsProvider, ITextRenderingService, IFontNameResolver
	{
		/// <summary>
		/// One point is 20 twips, so a 12pt font is 240 twips.
		/// </summary>
		private const int TwipsPerPoint = 20;
		/// <summary>
		/// Twips per inch, handed to the layout builder as its first argument.
		/// </summary>
		private const int TwipsPerInch = 1440;
		private readonly IFontsFactory _fontsFactory;
		private readonly TextLayoutBuilder _textLayoutEngine;
		/// <summary>
		/// Keyed by FontInfo. GetOrAdd stores one value per distinct key even if two threads
		/// compute it at the same time.
		/// </summary>
		private readonly ConcurrentDictionary<FontInfo, FontMetrics> _metrics = new ConcurrentDictionary<FontInfo, FontMetrics>();

		/// <summary>
		/// Default instance of the <see cref="TextMetricsProvider"/>
		/// </summary>
		public static readonly ITextMetricsProvider Default = new TextMetricsProvider(FontsFactory.Instance, LineBreakingAlgorithm.Unicode, EmulateFontStyle.Always, true);

		/// <summary>
		/// Default settings for new <see cref="TextMetricsProvider"/> instances.
		/// </summary>
		public static TextSettings DefaultSettings = new TextSettings
		{
			LineBreaking = LineBreakingAlgorithm.Unicode,
			FontStyleEmulation = EmulateFontStyle.Always
		};

		/// <summary>
		/// Initializes a new instance of the <see cref="TextMetricsProvider"/> class.
		/// </summary>
		/// <param name="fontsFactory">Fonts factory.</param>
		/// <param name="lineBreaking">Line breaking algorithm to use for text splitting on lines.</param>
		/// <param name="fontStyleEmulation">Enables/disables font style emulation.</param>
		/// <param name="usePool">True to use a pool.</param>
		internal TextMetricsProvider(IFontsFactory fontsFactory, LineBreakingAlgorithm lineBreaking, EmulateFontStyle fontStyleEmulation, bool usePool)
		{
			// A null factory falls back to the shared FontsFactory.Instance, so _fontsFactory is
			// never null afterwards.
			_fontsFactory = fontsFactory ?? FontsFactory.Instance;
			_textLayoutEngine = new TextLayoutBuilder(TwipsPerInch, _fontsFactory, lineBreaking, fontStyleEmulation, usePool);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TextMetricsProvider"/> class.
		/// </summary>
		/// <param name="fontsFactory">Fonts factory.</param>
		/// <param name="fontStyleEmulation">True to enable font style emulation.</param>
		[Obsolete("Use TextMetricsProvider(IFontsFactory, TextSettings) and don't forget to specify word breaking.")]
		public TextMetricsProvider(IFontsFactory fontsFactory, bool fontStyleEmulation = true) : this(fontsFactory, LineBreakingAlgorithm.Unicode, fontStyleEmulation ? EmulateFontStyle.Always : EmulateFontStyle.Never, true)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TextMetricsProvider"/> class.
		/// </summary>
		/// <param name="fontsFactory">Fonts factory.</param>
		/// <param name="settings">Text layout settings.</param>
		public TextMetricsProvider(IFontsFactory fontsFactory, TextSettings settings) : this(fontsFactory, settings.LineBreaking, settings.FontStyleEmulation, true)
		{
		}

		/// <inheritdoc />
		public TextMetrics MeasureString(FontInfo font, string contentText, StringFormatEx format, float boundWidth, float boundHeight)
		{
			// Without a format, measuring uses the generic typographic format with trailing spaces
			// counted in the width.
			if (format == null)
			{
				format = StringFormatEx.GetGenericTypographic;
				format.MeasureTrailingSpaces = true;
			}

			// NoClip makes the bounds unbounded, so every laid-out line passes the fit checks in
			// GetMetricsVer and GetMetricsHor.
			if (format.NoClip)
			{
				boundHeight = float.MaxValue;
				boundWidth = float.MaxValue;
			}

			// The measuring layout uses a normalized copy, so the caller's format object keeps its
			// own alignment, direction and tab stops.
			var measurementFormat = ToMeasurementFormat(format);

			var tl = _textLayoutEngine.BuildTextLayout(font, measurementFormat, contentText, new SizeF(boundWidth, boundHeight));
			tl.PerformLayout(true);

			// Vertical text stacks its lines across the width, so fitting is judged against
			// boundWidth. Horizontal text stacks downward and is judged against boundHeight.
			var metrics = format.IsVertical ? GetMetricsVer(tl, contentText, boundWidth) : GetMetricsHor(tl, contentText, boundWidth, boundHeight);

			// Release the layout when we're done using it to measure the string.
			_textLayoutEngine.Release(tl);

			return metrics;
		}

		private static TextMetrics GetMetricsVer(TextLayout tl, string contentText, float boundWidth)
		{
			// A vertical line counts if it ends within the bound width; a line ending exactly on
			// the bound is kept.
			int linesCount = tl.Lines.TakeWhile(l => l.Position + l.Width <= boundWidth).Count();

			// There is noting we can do as we have one letter that doesn't fit into available width
			if (linesCount == 0)
				return new TextMetrics(0, 0, 0, 0, false);

			// For vertical text the reported height is that of the tallest fitted line.
			double contentHeight = tl.Lines.Take(linesCount).Max(t => t.Height);
			// When every line fits, the whole string counts as fitted. Otherwise the count stops
			// where the first unfitted line begins.
			int fittedChars = linesCount == tl.Lines.Count ? contentText.Length : GetFittedChars(tl, linesCount);
			// Character count of the first line alone, reported alongside the total.
			int minFittedChars = GetFittedChars(tl, 1);

			// The width is clamped to the bound. The fits flag needs every line fitted and the
			// layout's own width and height checks to pass.
			return new TextMetrics(
				Math.Min(boundWidth, tl.ContentWidth),
				(float)contentHeight,
				linesCount, fittedChars,
				linesCount == tl.Lines.Count && tl.ContentWidthFitsInBounds && tl.ContentHeightFitsInBounds,
				minFittedChars);
		}

		private static TextMetrics GetMetricsHor(TextLayout tl, string contentText, float boundWidth, float boundHeight)
		{
			// Lines are taken in order until the first one whose bottom passes the bound. With
			// 300-twip lines at positions 0, 300 and 600 and boundHeight 800, the bottoms are 300,
			// 600 and 900, so linesCount is 2.
			int linesCount = tl.Lines.TakeWhile(l => l.Position + l.Height <= boundHeight).Count();

			// There is noting we can do as we have one line height and it's still greater than available height
			if (linesCount == 0)
				return new TextMetrics(0, 0, 0, 0, false);

			var fittedLine = tl.Lines[linesCount - 1];
			// Height is the bottom edge of the last fitted line; in the example above, 300 + 300 =
			// 600.
			double contentHeight = fittedLine.Position + fittedLine.Height;
			int fittedChars = linesCount == tl.Lines.Count ? contentText.Length : GetFittedChars(tl, linesCount);
			int minFittedChars = GetFittedChars(tl, 1);

			return new TextMetrics(
				Math.Min(boundWidth, tl.ContentWidth),
				(float)contentHeight,
				linesCount, fittedChars,
				linesCount == tl.Lines.Count && tl.ContentWidthFitsInBounds && tl.ContentHeightFitsInBounds,
				minFittedChars);
		}

		/// <summary>
		/// Returns how many string characters the first fittedLinesCount lines cover. If a later
		/// line exists, the code point index of its first glyph is the count. Otherwise the count
		/// is one past the last glyph of the final line, or the layout's code point count when that
		/// line has no glyph runs.
		/// </summary>
		internal static int GetFittedChars(TextLayout tl, int fittedLinesCount)
		{
			// By some reason GcTextBuilder sometimes doesn't contain lines for empty input.
			if (tl.Lines.Count == 0)
			{
				return 0;
			}

			int chars;
			if (tl.Lines.Count > fittedLinesCount)
			{
				chars = tl.Lines[fittedLinesCount].FirstGlyph.CodePointIndex;
			}
			else
			{
				var line = tl.Lines[tl.Lines.Count - 1];
				chars = line.GlyphRuns == null || line.GlyphRuns.Length == 0 ? tl.CodePointCount : line.GlyphRuns[line.GlyphRuns.Length - 1].LastGlyph.CodePointIndex + 1;
			}

			var start = 0;
			// Maps the code point range that starts at 0 onto the matching character range, so
			// chars ends up as a string length. This matters where one code point takes two UTF-16
			// chars.
			tl.MapCodePointsToCharRange(ref start, ref chars);
			return chars;
		}

		/// <summary>
		/// Cloning keeps the caller's format unchanged. Near alignment and left-to-right direction
		/// make line positions start at the layout origin, which the fit checks rely on.
		/// </summary>
		private static StringFormatEx ToMeasurementFormat(StringFormatEx format)
		{
			var measurementFormat = format.Clone();
			measurementFormat.Alignment = StringAlignmentEx.Near;
			measurementFormat.LineAlignment = StringLineAlignmentEx.Near;
			measurementFormat.IsRightToLeft = false;
			// Tab stops are rebuilt with the same position and type and an empty string in place
			// of the original second value. A null tab stop list stays null.
			measurementFormat.TabStops = measurementFormat.TabStops?.Select(ts => new TabStop(ts.Position, string.Empty, ts.Type)).ToList();
			return measurementFormat;
		}

		/// <inheritdoc />
		public FontMetrics GetFontMetrics(FontInfo font)
		{
			// convert points to twips (1pt = 20twips)
			return _metrics.GetOrAdd(
				font,
				f =>
				{
					var fonts = _fontsFactory.GetFonts(font);
					// The first font the factory returns wins. When it returns none, the system
					// default font is used.
					var gcFont = fonts.Count > 0 ? fonts[0] : FontCollection.SystemFonts.DefaultFont;

					if (gcFont == null)
					{
						// With no font at all, every metric comes from the point size, with the
						// PDF ascent left at 0. For 12pt this gives ceil(12 * 20) = 240 twips.
						var lineSpacing = (int)Math.Ceiling(font.Size * TwipsPerPoint);
						return new FontMetrics(lineSpacing, lineSpacing, 0, lineSpacing);
					}

					// Design units are scaled to twips through UnitsPerEm. With 1000 units per em,
					// a line spacing of 1150 at 10pt gives ceil(1150 * 10 * 20 / 1000) = 230.
					int lineSpacingInTwips = (int)Math.Ceiling(gcFont.HorizontalLineSpacing * font.Size * TwipsPerPoint / gcFont.UnitsPerEm);
					// The ascent is the horizontal height minus the math baseline, rounded to the
					// nearest twip. The line spacing and full height round up instead.
					int ascentInTwips = (int)Math.Round((gcFont.HorizontalHeight - gcFont.MathBaseline) * font.Size * TwipsPerPoint / gcFont.UnitsPerEm);
					int ascentPdfInTwips = (int)Math.Round(gcFont.AscentPdf * font.Size * TwipsPerPoint / gcFont.UnitsPerEm);
					int ascentDescentInTwips = (int)Math.Ceiling(gcFont.HorizontalHeight * font.Size * TwipsPerPoint / gcFont.UnitsPerEm);
					return new FontMetrics(lineSpacingInTwips, ascentInTwips, ascentPdfInTwips, ascentDescentInTwips);
				});
		}

		/// <summary>
		/// Returns the font family name registered in the fonts factory and monospaced/serif/sans-serif aliases resolution.
		/// </summary>
		/// <param name="fontName">Name of the font.</param>
		/// <returns>The font family name registered in the fonts factory or the original name.</returns>
		public string GetFontFamily(string fontName)
		{
			// Generic family names are replaced by concrete families, matched case-insensitively,
			// before the factory lookup.
			if ("monospace".Equals(fontName, StringComparison.InvariantCultureIgnoreCase))
				fontName = "Courier New";
			if ("sans-serif".Equals(fontName, StringComparison.InvariantCultureIgnoreCase))
				fontName = "Arial";
			if ("serif".Equals(fontName, StringComparison.InvariantCultureIgnoreCase))
				fontName = "Times New Roman";
			if ("cursive".Equals(fontName, StringComparison.InvariantCultureIgnoreCase))
				fontName = "Monotype Corsiva";
			if ("fantasy".Equals(fontName, StringComparison.InvariantCultureIgnoreCase))
				fontName = "Impact";
			if ("system-ui".Equals(fontName, StringComparison.InvariantCultureIgnoreCase))
				fontName = "Tahoma";
			// A 10pt FontInfo serves just as the lookup key. The first match supplies the family
			// name; without a match the name, possibly already aliased above, comes back as is.
			return _fontsFactory.GetFonts(new FontInfo(fontName, 10f)).FirstOrDefault()?.FontFamilyName ?? fontName;
		}

		/// <inheritdoc />
		public PathEx DrawStringAsPath(FontInfo font, string text, StringFormatEx format, float ppi)
		{
			// Same default as in MeasureString when no format is given.
			if (format == null)
			{
				format = StringFormatEx.GetGenericTypographic;
				format.MeasureTrailingSpaces = true;
			}

			var measurementFormat = ToMeasurementFormat(format);
			// Unbounded size, so the text is never wrapped by bounds. Black color, so the glyphs
			// are drawn with a concrete fill.
			var tl = _textLayoutEngine.BuildTextLayout(font, measurementFormat, text, new SizeF(float.MaxValue, float.MaxValue), Color.Black);
			tl.Resolution = ppi;
			tl.PerformLayout(true);

			// DrawTextAsPath has the layout rendered as glyph outlines, which the device gathers
			// in its Path property.
			var pathCatcher = new PathCatcherDevice { DrawTextAsPath = true };
			pathCatcher.DrawTextLayout(tl, new PointF(0f, 0f));

			// Release the layout when we're done using it to measure the string.
			_textLayoutEngine.Release(tl);

			// If nothing was drawn, Path is still null and an empty PathEx is returned.
			return ((GcPath)pathCatcher.Path)?.Path ?? new PathEx();
		}

		/// <summary>
		/// Adapts the IPath figure calls onto a PathEx. PathEx line and Bezier calls need an
		/// explicit start point, so the current pen position is kept in _curPoint.
		/// </summary>
		private class GcPath : IPath
		{
			private PointF _curPoint;

			public PathEx Path { get; }

			public GcPath(PathEx path)
			{
				Path = path;
			}

			public void Dispose()
			{
			}

			public void SetFillMode(FillMode fillMode)
			{
				// Winding maps to winding; every other fill mode becomes alternate.
				Path.FillMode = fillMode == FillMode.Winding ? FillModeEx.Winding : FillModeEx.Alternate;
			}

			public void BeginFigure(PointF point)
			{
				Path.StartFigure();
				_curPoint = point;
			}

			public void EndFigure(FigureEnd figureEnd)
			{
				if (figureEnd == FigureEnd.Closed)
				{
					Path.CloseFigure();
				}
			}

			public void CancelFigure()
			{
				throw new NotImplementedException();
			}

			public void Close()
			{
				// Resets the pen position so a later figure does not start from a stale point.
				_curPoint = PointF.Empty;
			}

			public RectangleF GetBounds()
			{
				return Path.GetBounds();
			}

			public RectangleF GetBounds(System.Numerics.Matrix3x2 m)
			{
				return RectangleF.Empty;
			}

			public void AddArc(ArcSegment arcSegment)
			{
				throw new NotImplementedException();
			}

			public void AddLine(PointF pointTo)
			{
				// The old current point is read as the start before the assignment moves it to
				// pointTo.
				Path.AddLine(_curPoint, _curPoint = pointTo);
			}

			public void AddBezier(PointF p1, PointF p2, PointF endPoint)
			{
				Path.AddBeziers(new[] { _curPoint, p1, p2, _curPoint = endPoint });
			}

			/// <summary>
			/// Converts a quadratic curve to a cubic one by placing each control point two thirds
			/// of the way from an endpoint toward p1. With current point (0,0), p1 (3,3) and
			/// endPoint (6,0), cp1 is (2,2) and cp2 is (4,2).
			/// </summary>
			public void AddQuadraticBezier(PointF p1, PointF endPoint)
			{
				var cp1 = new PointF(
					(p1.X - _curPoint.X) * (2/3f) + _curPoint.X,
					(p1.Y - _curPoint.Y) * (2/3f) + _curPoint.Y);

				var cp2 = new PointF(
					endPoint.X + 2/3f * (p1.X - endPoint.X),
					endPoint.Y + 2/3f * (p1.Y - endPoint.Y));

				Path.AddBeziers(new[] { _curPoint, cp1, cp2, endPoint });
				_curPoint = endPoint;
			}

			public bool IsClosed { get; }

			// True if a figure was started using the BeginFigure method.
			public bool FigureStarted { get; }

			// True if lines, arcs, or curves were added, or described by a path markup, after the figure was started.
			// When drawing the path, the contents of a figure that does not have figure segments are ignored.
			public bool FigureHasSegments { get; }
		}

		/// <summary>
		/// A graphics device that draws nothing visible. Path drawing and color-filled path calls
		/// pile their geometry into Path.
		/// </summary>
		private class PathCatcherDevice : GcGraphics
		{
			public IPath Path { get; set; }

			protected override void InternalDrawTextLayout(TextLayout layout, PointF location)
			{
				throw new NotImplementedException();
			}

			protected override IClipRegion InternalCreateClipRegion(IPath graphicsPath)
			{
				throw new NotImplementedException();
			}

			protected override IClipRegion InternalCreateClipRegion(RectangleF bounds)
			{
				throw new NotImplementedException();
			}

			protected override IPath InternalCreatePath()
			{
				return new GcPath(new PathEx());
			}

			protected override void InternalDrawLine(PointF p1, PointF p2, Pen pen)
			{
				throw new NotImplementedException();
			}

			protected override void InternalDrawLines(PointF[] points, Pen pen)
			{
				throw new NotImplementedException();
			}

			protected override void InternalDrawPolygon(PointF[] points, Pen pen)
			{
				throw new NotImplementedException();
			}

			protected override void InternalFillPolygon(PointF[] points, Brush brush, FillMode fillMode, RectangleF? brushBounds, System.Numerics.Matrix3x2? brushTransform)
			{
				throw new NotImplementedException();
			}

			protected override void InternalFillPolygon(PointF[] points, Color color, FillMode fillMode)
			{
				throw new NotImplementedException();
			}

			protected override void InternalDrawRectangle(RectangleF bounds, Pen pen)
			{
				throw new NotImplementedException();
			}

			protected override void InternalFillRectangle(RectangleF bounds, Brush brush, RectangleF? brushBounds, System.Numerics.Matrix3x2? brushTransform)
			{
				throw new NotImplementedException();
			}

			protected override void InternalFillRectangle(RectangleF bounds, Color color)
			{
				throw new NotImplementedException();
			}

			protected override void InternalDrawEllipse(RectangleF bounds, Pen pen)
			{
				throw new NotImplementedException();
			}

			protected override void InternalFillEllipse(RectangleF bounds, Brush brush, RectangleF? brushBounds, System.Numerics.Matrix3x2? brushTransform)
			{
				throw new NotImplementedException();
			}

			protected override void InternalFillEllipse(RectangleF bounds, Color color)
			{
				throw new NotImplementedException();
			}

			protected override void InternalDrawRoundRect(RectangleF bounds, float radiusX, float radiusY, Pen pen)
			{
				throw new NotImplementedException();
			}

			protected override void InternalFillRoundRect(RectangleF bounds, float radiusX, float radiusY, Brush brush, RectangleF? brushBounds, System.Numerics.Matrix3x2? brushTransform)
			{
				throw new NotImplementedException();
			}

			protected override void InternalFillRoundRect(RectangleF bounds, float radiusX, float radiusY, Color color)
			{
				throw new NotImplementedException();
			}

			/// <summary>
			/// Of the device transform, only its translation is applied, to the incoming path
			/// itself. The first path becomes Path and each later one is appended to it.
			/// </summary>
			protected override void InternalDrawPath(IPath path, Pen pen)
			{
				var gcPath = path as GcPath;
				if (gcPath == null) return;

				// perform global transformations
				gcPath.Path.Translate(Transform.Translation.X, Transform.Translation.Y);

				if (Path != null && Path is GcPath gp)
				{
					gp.Path.AddPath(gcPath.Path);
				}
				else
				{
					Path = gcPath;
				}
			}

			protected override void InternalFillPath(IPath path, Brush brush, RectangleF? brushBounds, System.Numerics.Matrix3x2? brushTransform)
			{
				throw new NotImplementedException();
			}

			/// <summary>
			/// Filled glyph outlines are gathered the same way as drawn paths: translated, then
			/// stored or appended.
			/// </summary>
			protected override void InternalFillPath(IPath path, Color color)
			{
				var gcPath = path as GcPath;
				if (gcPath == null) return;

				// perform global transformations
				gcPath.Path.Translate(Transform.Translation.X, Transform.Translation.Y);

				if (Path != null && Path is GcPath gp)
				{
					gp.Path.AddPath(gcPath.Path);
				}
				else
				{
					Path = gcPath;
				}
			}

			protected override void InternalSetClip(IClipRegion clipRegion)
			{
				throw new NotImplementedException();
			}

			protected override void InternalRemoveClip(IClipRegion clipRegion)
			{
				throw new NotImplementedException();
			}

			protected override void InternalDrawImage(RectangleF dstRect, IImage image, float opacity)
			{
				throw new NotImplementedException();
			}

			/// <summary>
			/// Identity by default, so unless a caller sets a transform the paths are not shifted.
			/// </summary>
			public override System.Numerics.Matrix3x2 Transform { get; set; } = System.Numerics.Matrix3x2.Identity;

			/// <summary>
			/// Resolution defaults to 96 for this device.
			/// </summary>
			public override float Resolution { get; set; } = 96f;
		}

		/// <summary>
		/// Text layout settings.
		/// </summary>
		public struct TextSettings
		{
			/// <summary>
			/// Line breaking algorithm.
			/// </summary>
			public LineBreakingAlgorithm LineBreaking;

			/// <summary>
			/// Font style emulation setting.
			/// </summary>
			public EmulateFontStyle FontStyleEmulation;
		}
	}
}
