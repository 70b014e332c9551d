/*
 * Removes page content beneath redaction annotations and paints their overlays in its place. Run
 * maps each annotation's area into per-page quads at 72 dpi, drops quads already covered by
 * others, strips intersecting annotations and form widgets, then edits each page's parsed operator
 * list. When a tile pattern touches a redacted area, it instead replaces the whole page with a
 * painted bitmap. Text, forms, inline images, paths and other visuals are handled here operator by
 * operator. Drawn image XObjects go to a strategy object, which is created before rewriting starts
 * and finished after every page is done.
 */
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.AcroForms;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Operators;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Text;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Numerics;
using GlyphPosition = GrapeCity.Documents.Pdf.Text.Font.GlyphPosition;
using Font = GrapeCity.Documents.Text.Font;

namespace GrapeCity.Documents.OpenType
{
	internal partial class Redactor
	{
		/// <summary>
		/// One annotation's redaction area on one page, as quads in the page's 72 dpi device space;
		/// its list shrinks, and may empty, during deduplication in Run.
		/// </summary>
		class AnnotationRegion
		{
			public RedactAnnotation Annotation;
			public List<Quadrilateral> Quads = new List<Quadrilateral>();
		}

		/// <summary>
		/// Pairs a single quad with its annotation so that fills can use that annotation's
		/// OverlayFillColor.
		/// </summary>
		class AnnotatedQuad
		{
			public RedactAnnotation Annotation;
			public Quadrilateral Quad;
		}

		/// <summary>
		/// Everything kept per page: the parsed operators that get edited and written back, the
		/// regions and flattened quads, and whether the page must be rasterized.
		/// </summary>
		class PageRedactState
		{
			public Page Page;
			public OperatorList Operators;
			public bool HasTilePattern;

			public static PageRedactState Create(Page page, RedactOptions options)
			{
				var state = new PageRedactState { Page = page };
				// The page size at 72 dpi bounds the operator list, so operator bounds and
				// redaction quads share one coordinate space.
				var size = page.GetRenderSize(72, 72);
				state.Operators = OperatorList.Build(page, new RectangleF(
					0,
					0,
					size.Width,
					size.Height),
					72,
					72,
					options.IgnoreUnreadableObjects);
				return state;
			}

			/// <summary>
			/// Regions drive overlay drawing, while Quads is filled from Regions in step 2 of Run
			/// and used for every hit test.
			/// </summary>
			public readonly List<AnnotationRegion> Regions = new List<AnnotationRegion>();
			public readonly List<AnnotatedQuad> Quads = new List<AnnotatedQuad>();
		}

		/// <summary>
		/// Share of a glyph's quad area that must be covered for the glyph to be dropped; 0.05
		/// means 5 percent.
		/// </summary>
		private const float MinCoverage = 0.05f;
		/// <summary>
		/// Scratch buffer for the bytes of rebuilt text strings, one per redaction run.
		/// </summary>
		private readonly ByteList byteBuffer = new ByteList();

		/// <summary>
		/// Must hold at least one annotation, since the constructor reads the document from the
		/// first entry.
		/// </summary>
		private readonly IList<RedactAnnotation> annotations;
		private readonly RedactOptions options;
		private readonly EldeRaDocument doc;
		/// <summary>
		/// States are created lazily and cached, so every pass over a page edits the same operator
		/// list.
		/// </summary>
		private readonly Dictionary<Page, PageRedactState> pageStates = new Dictionary<Page, PageRedactState>();
		/// <summary>
		/// Assigned in step 6 of Run; ProcessImage dereferences it, so content rewriting must not
		/// start before then.
		/// </summary>
		private RedactionStrategy strategy;

		private Redactor(IList<RedactAnnotation> annotations, RedactOptions options)
		{
			this.annotations = annotations;
			this.options = options;
			// Only the first annotation's document is used; an empty list fails here with an index
			// exception.
			this.doc = annotations[0].Doc;
		}

		/// <summary>
		/// The rect is shrunk by Precision on every side, with a negative width or height clamped
		/// to zero, before it is tested against each quad. Example: Precision 0.5 turns a 10x4 rect
		/// at (0,0) into a 9x3 rect at (0.5,0.5).
		/// </summary>
		private bool IsRectCovered(IList<AnnotatedQuad> quads, RectangleF rect)
		{
			float inset = -this.options.Precision;
			rect.Inflate(inset, inset);
			if (rect.Width < 0)
				rect.Width = 0;
			if (rect.Height < 0)
				rect.Height = 0;

			for (int i = 0; i < quads.Count; i++)
				if (FloatCompare.r(quads[i].Quad, rect))
					return true;

			return false;
		}

		/// <summary>
		/// Quads that pass FloatCompare.b go through the rect test, so Precision applies to them;
		/// all other quads are compared with each redaction quad as they are, without Precision.
		/// </summary>
		private bool IsQuadCovered(IList<AnnotatedQuad> quads, Quadrilateral quad)
		{
			if (FloatCompare.b(quad))
				return this.IsRectCovered(quads, quad.ToRect());

			for (int i = 0; i < quads.Count; i++)
				if (FloatCompare.x(quads[i].Quad, quad))
					return true;

			return false;
		}

		/// <summary>
		/// The reverse of IsRectCovered: the rect is grown by Precision on every side before
		/// testing. Example: Precision 0.5 turns a 10x4 rect into 11x5.
		/// </summary>
		private bool IntersectsRect(IList<AnnotatedQuad> quads, RectangleF rect)
		{
			rect.Inflate(this.options.Precision, this.options.Precision);
			for (int i = 0; i < quads.Count; i++)
				if (FloatCompare.t(quads[i].Quad, rect))
					return true;

			return false;
		}

		/// <summary>
		/// Same dispatch as IsQuadCovered: quads passing FloatCompare.b use the widened rect test,
		/// and the others are compared raw.
		/// </summary>
		private bool IntersectsQuad(IList<AnnotatedQuad> quads, Quadrilateral quad)
		{
			if (FloatCompare.b(quad))
				return this.IntersectsRect(quads, quad.ToRect());

			for (int i = 0; i < quads.Count; i++)
				if (FloatCompare.v(quads[i].Quad, quad))
					return true;

			return false;
		}

		/// <summary>
		/// For each redaction quad, the point set from FloatCompare.ai (skipped when null)
		/// contributes a value; the total is divided by the glyph quad's own area. Example: values
		/// 2 and 1 against a glyph of area 40 give 0.075, which reaches MinCoverage.
		/// </summary>
		private static float GetCoverage(IList<AnnotatedQuad> quads, Quadrilateral quad)
		{
			float area = 0;
			foreach (var item in quads)
			{
				var points = FloatCompare.ai(item.Quad, quad);
				if (points != null)
					area += BitFlags.aa(points);
			}

			return area / quad.GetArea();
		}

		/// <summary>
		/// Fills each quad, then draws text clipped to the quad outline and word-wrapped inside the
		/// quad's bounding rectangle. A fontSize of zero or less fits the text to that rectangle,
		/// starting from size 1; any other size is used as given.
		/// </summary>
		public static void DrawOverlayText(GcGraphics graphics, IList<Quadrilateral> quads, Color fillColor, string text, Font font, float fontSize, Color textColor, bool repeat, VariableTextJustification justification)
		{
			for (int i = 0; i < quads.Count; i++)
			{
				var quad = quads[i];
				var rect = quad.ToRect();

				graphics.FillPolygon(quad, fillColor);

				if (!string.IsNullOrEmpty(text))
				{
					// The clip traces A, B, C, D, so the text is cut to a rotated or skewed quad
					// even though layout uses its bounding box.
					using (var path = graphics.CreatePath())
					{
						path.BeginFigure(quad.A);
						path.AddLine(quad.B);
						path.AddLine(quad.C);
						path.AddLine(quad.D);
						path.EndFigure(FigureEnd.Closed);

						using (graphics.PushClip(path))
						{
							var layout = graphics.CreateTextLayout();
							layout.WrapMode = WrapMode.WordWrap;
							layout.MaxWidth = rect.Width;
							layout.MaxHeight = rect.Height;
							layout.DefaultFormat.Font = font;
							layout.DefaultFormat.ForeColor = textColor;

							layout.Append(text);

							if (fontSize <= 0)
							{
								layout.DefaultFormat.FontSize = 1;
								layout.FontScaleFactor = 1;
								GeometryUtils.FitToBounds(layout);
							}
							else
							{
								layout.DefaultFormat.FontSize = fontSize;
								layout.PerformLayout(true);
							}

							// Tiles copies left to right and top to bottom. Both loops are
							// do-while, so at least one copy is drawn per row and at least one row
							// is drawn. Example: width 100 and content width 30 draw at x offsets
							// 0, 30 and 60, then stop because 90 is not below 70.
							if (repeat)
							{
								float y = rect.Y;
								do
								{
									float x = rect.X;
									do
									{
										graphics.DrawTextLayout(layout, new PointF(x, y));
										x += layout.ContentWidth;
									} while (x < rect.Right - layout.ContentWidth);
									y += layout.ContentHeight;
								} while (y < rect.Bottom - layout.ContentHeight);
							}
							else
							{
								float left;
								// Sets only the horizontal position; the text always starts at the
								// top of the rect. Example: a width of 100 and content of 40 puts
								// centered text at X + 30 and right-justified text at X + 60.
								switch (justification)
								{
									case VariableTextJustification.Centered:
										left = rect.X + (rect.Width - layout.ContentWidth) / 2;
										break;
									case VariableTextJustification.RightJustified:
										left = rect.Right - layout.ContentWidth;
										break;
									default:
										left = rect.Left;
										break;
								}

								graphics.DrawTextLayout(layout, new PointF(left, rect.Y));
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// When an overlay appearance stream exists, it is rendered into the annotation's rect
		/// flipped to device orientation and the quads are ignored; otherwise the quads are filled
		/// and given the overlay text.
		/// </summary>
		private static void DrawOverlay(Page page, GcGraphics graphics, RedactAnnotation annotation, IList<Quadrilateral> quads)
		{
			var appearanceStream = annotation.OverlayAppearanceStream;
			if (appearanceStream != null)
			{
				var matrix = page.GetUserToDeviceMatrix(graphics.Resolution, graphics.Resolution);
				var bounds = DocumentUtilities.FlipRectForPage(annotation.Page, annotation.Rect);
				appearanceStream.Render(graphics, bounds, null, matrix, page.Resources, null, ErrorMode.b);
			}
			else
			{
				var appearance = annotation.OverlayAppearance;
				// The fallbacks are the standard font, size 0 and black; a resolved size of 0
				// makes DrawOverlayText fit the text to each quad.
				appearance.ResolveWithFallback(out var font, out var fontSize, out var textColor, AppearanceRendererBase.StandardFont, 0, Color.Black, true);
				DrawOverlayText(graphics, quads, annotation.OverlayFillColor, annotation.OverlayText, font, fontSize, textColor, annotation.OverlayTextRepeat, annotation.Justification);
			}
		}

		/// <summary>
		/// True selects CopyingStrategy in Run; false selects ReplacingStrategy.
		/// </summary>
		private bool CopyImages { get => this.options.CopyImagesOnRedact; }

		/// <summary>
		/// True when a path whose bounds reach a redaction quad uses a tile pattern, searching
		/// nested form operators recursively; such a page is then redacted by rendering.
		/// </summary>
		private bool UsesTilePattern(OperatorList ops, List<AnnotatedQuad> quads)
		{
			for (int i = 0; i < ops.Count; i++)
			{
				var item = ops[i];

				if (item is VisualPathOperator pathOp)
				{
					var bounds = pathOp.GetBounds();
					if (bounds != null && this.IntersectsRect(quads, bounds.Value) && pathOp.IsTilePatternUsed)
						return true;
				}
				else if (item is DoFormXObject doForm &&
					this.UsesTilePattern(doForm.Operators, quads))
					return true;
			}

			return false;
		}

		private PageRedactState GetPageState(Page page)
		{
			if (this.pageStates.TryGetValue(page, out var state))
				return state;
			state = PageRedactState.Create(page, this.options);
			this.pageStates.Add(page, state);
			return state;
		}

		/// <summary>
		/// Rasterizes the whole page, paints the redaction fills onto the bitmap, discards every
		/// content stream, draws the bitmap stretched over the page and then the overlays. All
		/// vector content on such a page becomes part of the image, not only the redacted parts.
		/// </summary>
		private void RedactByRendering(PageRedactState state)
		{
			var renderOptions = this.options.RenderOptions;
			state.Page.RenderToBitmap(null, renderOptions.Zoom, renderOptions.BackColor, renderOptions.Resolution, false, false, renderOptions.UseRenderingCache, renderOptions.UseGlyphBitmapCache, renderOptions.AllowFontSbits, true, renderOptions.InterpolationMode, null, out var bitmap, out var bitmapGraphics, out var bitmapSize);
			var drawSize = state.Page.GetRenderSize(bitmapGraphics.Resolution, bitmapGraphics.Resolution);
			var bitmapTransform = Matrix3x2.Identity;
			// Scales render-size units to bitmap pixels, then multiplies by Resolution/72 because
			// the quads are in 72 dpi space. Example: bitmap width 2448, draw width 1224 and
			// resolution 144 give M11 = 2, then 4.
			bitmapTransform.M11 = bitmapSize.Width / drawSize.Width;
			bitmapTransform.M22 = bitmapSize.Height / drawSize.Height;

			var graphTransform = bitmapTransform;
			graphTransform.M11 *= bitmapGraphics.Resolution / 72;
			graphTransform.M22 *= bitmapGraphics.Resolution / 72;
			bitmapGraphics.Transform = graphTransform;

			for (int i = 0; i < state.Quads.Count; i++)
				bitmapGraphics.FillPolygon(state.Quads[i].Quad, state.Quads[i].Annotation.OverlayFillColor);

			bitmapGraphics.Dispose();

			// Clearing the streams first makes the stretched bitmap replace all earlier page
			// content.
			state.Page.ContentStreams.Clear();
			var pageGraphics = state.Page.Graphics;
			var displaySize = state.Page.GetRenderSize(pageGraphics.Resolution, pageGraphics.Resolution);
			pageGraphics.DrawImage(bitmap,
				new RectangleF(0, 0, displaySize.Width, displaySize.Height), null, ImageAlign.StretchImage, 1f);

			for (int i = 0; i < state.Regions.Count; i++)
			{
				var region = state.Regions[i];
				DrawOverlay(state.Page, pageGraphics, region.Annotation, region.Quads);
			}
		}

		/// <summary>
		/// The matrix maps page quads into the image's unit square, and Multiply scales them by the
		/// pixel size. Example: a mapped corner at (0.5, 0.25) on a 200x100 bitmap lands at (100,
		/// 25).
		/// </summary>
		private static void FillQuads(GcBitmap bitmap, Matrix3x2 matrix, IList<AnnotatedQuad> quads)
		{
			using (var graphics = bitmap.CreateGraphics())
			{
				for (int i = 0; i < quads.Count; i++)
				{
					var item = quads[i];
					var quad = matrix.Transform(item.Quad);
					quad.Multiply(bitmap.Width, bitmap.Height);
					graphics.FillPolygon(quad, item.Annotation.OverlayFillColor);
				}
			}
		}

		/// <summary>
		/// Image XObject operators go to the current strategy, which decides from its plan whether
		/// to remove, redraw or leave them.
		/// </summary>
		private bool ProcessImage(OperatorList ops, List<AnnotatedQuad> quads, ref int index, IPdfImageOperator op) =>
							this.strategy.TryProcess(this, ops, quads, ref index, op);

		/// <summary>
		/// Returns true when the list changed, with index already moved past whatever the operator
		/// became; false leaves index for ProcessOperators to advance.
		/// </summary>
		private bool ProcessText(OperatorList ops, List<AnnotatedQuad> quads, ref int index, ShowTextBase op)
		{
			op.GetBoundsEx(out var bounds);
			if (!bounds.HasValue)
				return false;


			if (this.IsQuadCovered(quads, bounds.Value))
			{
				// ShowText1 and ShowText2 stay in the list with their glyphs and bytes emptied,
				// and index steps over them. Any other text operator is removed, leaving index on
				// the next operator.
				if (op is ShowText1 showText1)
				{
					showText1.Font.Clear();
					showText1.Text.ClearBytes();
					index++;
				}
				else if (op is ShowText2 showText2)
				{
					showText2.Font.Clear();
					showText2.Text.ClearBytes();
					index++;
				}
				else
				{
					ops.RemoveAt(index);
				}

				return true;
			}
			else if (this.IntersectsQuad(quads, bounds.Value))
			{
				var glyphs = op.Font;
				var result = op.Font.Clone();

				int pos = 0, removedRuns = 0;
				while (true)
				{
					for (; pos < glyphs.Count; pos++)
					{
						var coverage = GetCoverage(quads, glyphs.GetGlyphQuad(pos));
						if (coverage >= MinCoverage)
							break;

						result.Add(glyphs[pos]);
					}

					var start = pos;
					if (start < glyphs.Count)
					{
						while (true)
						{
							pos++;
							if (pos >= glyphs.Count)
								break;
							var coverage = GetCoverage(quads, glyphs.GetGlyphQuad(pos));
							if (coverage < MinCoverage)
								break;
						}

						float advance = 0;
						for (int j = start; j < pos; j++)
						{
							// A gap's width sums Advance plus Offset of every dropped glyph, so
							// the glyphs after it keep their positions.
							advance += glyphs[j].Advance + glyphs[j].Offset;
						}

						// A GlyphPosition without a Glyph marks a gap; the encoding loop below
						// turns it into a number.
						result.Add(new GlyphPosition { Advance = advance });
						removedRuns++;
					}

					if (pos >= glyphs.Count)
						break;
				}

				// When no glyph reached MinCoverage, nothing changes and false is returned even
				// though the bounds intersect.
				if (removedRuns <= 0)
					return false;

				// If every glyph was dropped, the operator is handled as if fully covered.
				bool allRemoved = result.FirstOrDefault(g => g.Glyph != null) == null;
				if (allRemoved)
				{
					if (op is ShowText1 showText1)
					{
						showText1.Font.Clear();
						showText1.Text.ClearBytes();
						index++;
					}
					else if (op is ShowText2 showText2)
					{
						showText2.Font.Clear();
						showText2.Text.ClearBytes();
						index++;
					}
					else
					{
						ops.RemoveAt(index);
					}

					return true;
				}

				var array = new PdfArray();
				// byteBuffer is shared across calls, so it is cleared before each rebuilt string.
				byteBuffer.Clear();

				foreach (var glyph in result)
				{
					if (glyph.Glyph == null) // space
					{
						if (byteBuffer.Count > 0)
						{
							array.Add(new PdfString(byteBuffer.Buffer, 0, byteBuffer.Count));
							byteBuffer.Clear();
						}

						// Pending bytes are flushed into a string first so the number sits between
						// the right glyphs. In a TJ array, a negative number moves the next glyph
						// forward by that many thousandths of a unit, which reproduces the gap.
						array.Add(new PdfNumber(-glyph.Advance * 1000));
					}
					else
					{
						var code = glyph.Glyph.CharCode;
						var length = glyph.Glyph.CodeLength;

						// big-endian
						int shift = 8 * (glyph.Glyph.CodeLength - 1);
						int n = 0;
						while (n < length)
						{
							byteBuffer.Add((byte)((code >> shift) & 0xff));
							n++;
							shift -= 8;
						}
					}
				}

				if (byteBuffer.Count > 0)
					array.Add(new PdfString(byteBuffer.Buffer, 0, byteBuffer.Count));

				// A glyph-positioning operator is updated in place. ShowText1 and ShowText2 are
				// emptied and followed by an inserted replacement, with index jumping over both;
				// any other operator is swapped for the replacement.
				if (op is ShowTextGlyphPositioning positioning)
				{
					positioning.Font = result;
					positioning.Text = array;
					index++;
				}
				else
				{
					var replacement = new ShowTextGlyphPositioning(result, op.TextState, array);
					if (op is ShowText1 showText1)
					{
						showText1.Font.Clear();
						showText1.Text.ClearBytes();
						ops.Insert(index + 1, replacement);
						index += 2;
					}
					else if (op is ShowText2 showText2)
					{
						showText2.Font.Clear();
						showText2.Text.ClearBytes();
						ops.Insert(index + 1, replacement);
						index += 2;
					}
					else
					{
						ops[index] = replacement;
						index++;
					}
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// A fully covered form is dropped. An intersected form has its own operators redacted
		/// recursively; when anything changed, those operators are written into a clone, added to
		/// the resources under a returned name and drawn instead, so the shared form object itself
		/// is not rewritten.
		/// </summary>
		private bool ProcessForm(OperatorList ops, List<AnnotatedQuad> quads, ref int index, DoFormXObject op)
		{
			op.GetBoundsEx(out var bounds);

			if (this.IsQuadCovered(quads, bounds))
			{
				ops.RemoveAt(index);
				return true;
			}
			else if (this.IntersectsQuad(quads, bounds))
			{
				bool changed = this.ProcessOperators(op.Operators, quads);
				if (!changed)
					return false;

				var form = op.FormXObject;
				var clone = form.Clone();

				var stream = new MemoryStream();
				var writer = new ContentWriter(clone.Doc, stream, null, false);
				foreach (var item in op.Operators)
				{
					item.WriteTo(writer);
				}

				clone.SetContent(stream, true);

				var resources = op.Resources2;
				var name = resources.AddXObject(clone);
				var replacement = new DoFormXObject(name, op.GraphicsState, resources, clone);
				ops[index] = replacement;
				index++;

				return true;
			}

			return false;
		}

		/// <summary>
		/// A covered inline image is removed. An intersected one is decoded, painted with the quads
		/// in pixel space and redrawn as a new image XObject through DoImage. Images of at most 1x1
		/// pixel, a singular matrix, undecodable data when IgnoreUnreadableObjects is set, and
		/// other image kinds are removed instead.
		/// </summary>
		private bool ProcessInlineImage(OperatorList ops, List<AnnotatedQuad> quads, ref int index, InlineImage op)
		{
			op.GetBoundsEx(out var bounds);

			if (this.IsQuadCovered(quads, bounds))
			{
				ops.RemoveAt(index);
				return true;
			}
			else if (this.IntersectsQuad(quads, bounds))
			{
				if (op.PdfImage is PdfInlineImage image)
				{
					if (image.Width <= 1 && image.Height <= 1)
					{
						ops.RemoveAt(index);
						return true;
					}

					// The flip matrix times the placement matrix maps the image's unit square to
					// page space; its inverse maps the redaction quads back into it.
					var matrix = Matrix3x2.Multiply(
						ContentStreamRenderer.FlipMatrix,
						op.Matrix);
					if (Matrix3x2.Invert(matrix, out matrix))
					{
						op.TryGetNonstrokeColor(out var color);
						GcBitmap bitmap = null;
						try
						{
							bitmap = image.GetNativeImage(color, Color.Transparent);
						}
						catch
						{
							if (!this.options.IgnoreUnreadableObjects)
								throw;
						}

						if (bitmap != null)
						{
							FillQuads(bitmap, matrix, quads);
							PdfImageHandler handler = this.doc.ImageHandlers.GetImageHandler(bitmap);

							var resources = op.Resources;
							var name = resources.AddXObject(handler);
							var replacement = new DoImage(name, op.GraphicsState, resources, handler);
							ops[index] = replacement;
							index++;

							return true;
						}
					}
				}

				ops.RemoveAt(index);
				return true;
			}

			return false;
		}

		/// <summary>
		/// A covered path is replaced by a ClosePath built from the same operators, bounds
		/// calculator and paint state rather than removed. Index stays put, so the loop examines
		/// the replacement next.
		/// </summary>
		private bool ProcessPath(OperatorList ops, List<AnnotatedQuad> quads, ref int index, VisualPathOperator op)
		{
			var bounds = op.GetBounds();
			if (bounds != null && this.IsRectCovered(quads, bounds.Value))
			{
				ops[index] = new ClosePath(op.Operators, op.BoundsCalculator, op.PaintState);

				return true;
			}

			return false;
		}

		/// <summary>
		/// Any other visual whose bounds pass the covered test is removed, leaving index on the
		/// following operator.
		/// </summary>
		private bool ProcessVisual(OperatorList ops, List<AnnotatedQuad> quads, ref int index, IVisualOperator op)
		{
			var bounds = op.GetBounds();
			if (bounds != null && this.IsRectCovered(quads, bounds.Value))
			{
				ops.RemoveAt(index);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Each item goes to the first matching type check, so image handling wins over text, form,
		/// inline image, path and generic visual. Handlers that return true have already set index,
		/// since they may remove, replace or insert operators; otherwise the loop advances by one.
		/// Returns whether anything changed.
		/// </summary>
		private bool ProcessOperators(OperatorList ops, List<AnnotatedQuad> quads)
		{
			bool changed = false;
			int index = 0;

			while (index < ops.Count)
			{
				var item = ops[index];
				bool processed = false;

				if (item is IPdfImageOperator imageOp)
				{
					processed = this.ProcessImage(ops, quads, ref index, imageOp);
				}
				else if (item is ShowTextBase textOp)
				{
					processed = this.ProcessText(ops, quads, ref index, textOp);
				}
				else if (item is DoFormXObject formOp)
				{
					processed = this.ProcessForm(ops, quads, ref index, formOp);
				}
				else if (item is InlineImage inlineImage)
				{
					processed = this.ProcessInlineImage(ops, quads, ref index, inlineImage);
				}
				else if (item is VisualPathOperator pathOp)
				{
					processed = this.ProcessPath(ops, quads, ref index, pathOp);
				}
				else if (item is IVisualOperator visualOp)
				{
					processed = this.ProcessVisual(ops, quads, ref index, visualOp);
				}

				if (processed)
				{
					changed = true;
				}
				else
				{
					index++;
					continue;
				}
			}

			return changed;
		}

		/// <summary>
		/// Rewrites the operators, stores them as the page content, then draws every remaining
		/// region's overlay on top.
		/// </summary>
		private void RedactContent(PageRedactState state)
		{
			this.ProcessOperators(state.Operators, state.Quads);
			state.Page.SetContent(state.Operators);

			var graphics = state.Page.Graphics;

			for (int i = 0; i < state.Regions.Count; i++)
			{
				var region = state.Regions[i];
				DrawOverlay(state.Page, graphics, region.Annotation, region.Quads);
			}
		}

		/// <summary>
		/// The steps must run in order: quads are deduplicated before being flattened, annotation
		/// removal and tile-pattern checks need the flattened quads, and the strategy must exist
		/// before any page rewrite calls ProcessImage.
		/// </summary>
		private void Run()
		{
			// 1. collect page bits with redaction areas
			foreach (var annotation in this.annotations)
			{
				foreach (var page in annotation.Pages)
				{
					var state = this.GetPageState(page);
					// Maps user space to 72 dpi device space, the space PageRedactState builds its
					// operators in.
					var matrix = page.GetUserToDeviceMatrix(72, 72);
					var region = new AnnotationRegion { Annotation = annotation };

					var area = annotation.PdfArea;
					// A non-empty PdfArea supplies one quad per entry; otherwise the annotation's
					// rect becomes a single quad.
					if (area != null && area.Count > 0)
					{
						for (int i = 0; i < area.Count; i++)
						{
							var quad = area[i];
							quad = matrix.Transform(quad);
							region.Quads.Add(quad);
						}
					}
					else
					{
						var quad = new Quadrilateral(annotation.PdfRect);
						quad = matrix.Transform(quad);
						region.Quads.Add(quad);
					}

					state.Regions.Add(region);
				}
			}

			foreach (var state in this.pageStates.Values)
			{
				if (state.Regions.Count > 0)
				{
					for (int i = 0; i < state.Regions.Count; i++)
					{
						var region = state.Regions[i];
						for (int j = 0; j < region.Quads.Count; j++)
						{
							var quad = region.Quads[j];
							// RemoveCoveredQuads prunes later entries and returns false when a
							// later entry passes its reverse check, in which case this quad is
							// dropped. Only quads after j in this region and all quads of later
							// regions are checked.
							var covered = !RemoveCoveredQuads(quad, region.Quads, j + 1);
							if (!covered)
							{
								for (int k = i + 1; k < state.Regions.Count && !covered; k++)
								{
									covered = !RemoveCoveredQuads(quad, state.Regions[k].Quads, 0);
								}
							}

							if (covered)
							{
								// remove it
								region.Quads.RemoveAt(j);
								// Steps back so the entry that shifted into slot j is not skipped.
								j--;
							}
						}
					}

					// remove empty bits
					for (int i = state.Regions.Count - 1; i >= 0; i--)
					{
						// Regions emptied by deduplication are dropped, scanning backward so
						// removals don't shift unvisited entries; they get no overlay.
						if (state.Regions[i].Quads.Count <= 0)
							state.Regions.RemoveAt(i);
					}
				}
			}

			// 2. collect redaction bits
			foreach (var state in this.pageStates.Values)
			{
				if (state.Regions.Count > 0)
				{
					foreach (var region in state.Regions)
					{
						for (int i = 0; i < region.Quads.Count; i++)
						{
							state.Quads.Add(new AnnotatedQuad { Annotation = region.Annotation, Quad = region.Quads[i] });
						}
					}
				}
			}

			// 3. clear redaction marks
			foreach (var annotation in this.annotations)
			{
				// Each annotation's page list is cleared only after its quads have been captured
				// above.
				annotation.Pages.Clear();
			}

			//4. remove redaction annotations from pages that will be redacted.
			//also clear widget annotations, since they may be referenced from AcroForms
			foreach (var state in this.pageStates.Values)
			{
				if (state.Regions.Count > 0)
				{
					// The backward scan keeps indices valid while removing. Any annotation whose
					// Rect passes the intersection test is removed, redaction annotations
					// included.
					for (int i = state.Page.Annotations.Count - 1; i >= 0; i--)
					{
						var annotation = state.Page.Annotations[i];
						if (this.IntersectsRect(state.Quads, annotation.Rect))
						{
							state.Page.Annotations.RemoveAt(i);

							if (annotation is WidgetAnnotation widget)
							{
								// A removed widget is detached from its field, and a field left
								// with no widgets is removed from the AcroForm.
								var field = widget.Field;
								if (field != null)
								{
									_ = field.Widgets.Remove(widget);
									if (field.Widgets.Count <= 0)
									{
										_ = this.doc.AcroForm.Fields.Remove(field);
									}
								}
							}
						}
					}
				}
			}

			//5. figure out which pages require rendering
			foreach (var state in this.pageStates.Values)
			{
				if (state.Regions.Count > 0)
				{
					// Tile-pattern detection reads the still unedited operators, so it must come
					// before RedactContent.
					state.HasTilePattern = this.UsesTilePattern(state.Operators, state.Quads);
				}
			}

			// 6. collect and replace images (or remove)
			if (this.CopyImages)
				this.strategy = CopyingStrategy.Create(this);
			else
				this.strategy = ReplacingStrategy.Create(this);

			// 7. save to buffers, actual redaction
			foreach (var state in this.pageStates.Values)
			{
				if (state.Regions.Count > 0)
				{
					// Pages that use a tile pattern over a redacted area are rasterized; all
					// others are rewritten operator by operator.
					if (state.HasTilePattern)
					{
						this.RedactByRendering(state);
					}
					else
					{
						this.RedactContent(state);
					}
				}
			}

			// Runs once after all pages, so strategy work that spans pages sees every rewrite.
			strategy.Finish(this);
		}

		/// <summary>
		/// Builds a redactor for one annotation list and runs every step once.
		/// </summary>
		public static void Execute(IList<RedactAnnotation> annotations, RedactOptions options)
		{
			var redactor = new Redactor(annotations, options);
			redactor.Run();
		}
	}
}
