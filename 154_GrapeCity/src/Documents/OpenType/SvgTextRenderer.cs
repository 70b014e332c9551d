/*
 * Lays out and draws the text of an SVG text element, or, when no graphics object is available,
 * adds the text's boxes and glyph outlines to a bounding-box calculator instead. Text is appended
 * to TextLayout objects under a stack of SvgTextState values that PushState and PopState maintain
 * as tspans and text paths are entered and left. Whenever an absolute position or a shift breaks
 * the flow, the current layout is flushed into a TextChunk that records where it starts and ends
 * on the advance axis. Pending chunks are then shifted together to honour the text anchor and
 * drawn by DrawLayouts, or by DrawGlyphRuns on a text path, where each glyph outline from TrueType
 * glyf or CFF/CFF2 data is rotated onto the flattened path at its own distance. Pending chunks
 * stay undrawn until one of those two methods runs, so the caller has to call DrawLayouts after
 * the last content.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Svg;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.OpenType
{
	internal class SvgTextRenderer
	{
		/// <summary>
		/// One flushed layout, with its cross-axis baseline and its start and end on the advance
		/// axis (x when horizontal, y when vertical), recorded before the anchor shift is added.
		/// </summary>
		private class TextChunk
		{
			internal readonly TextLayout Layout;
			internal float Baseline;
			internal float Start;
			internal float End;

			internal TextChunk(TextLayout layout)
			{
				this.Layout = layout;
			}
		}

		/// <summary>
		/// Used as SvgRenderContext2 when drawing; when graphics is null it is cast to
		/// SvgBoundingBoxCalculator and receives outline paths.
		/// </summary>
		private readonly ISvgElement context;
		/// <summary>
		/// Null when the context is not an SvgRenderContext2, which switches every drawing step
		/// into bounds collection.
		/// </summary>
		private readonly GrapeCity.Documents.Drawing.GcGraphics graphics;
		private readonly GcSvgDocument document;
		/// <summary>
		/// Top of a linked stack of states; PushState and PopState move along its Parent chain and
		/// must be paired.
		/// </summary>
		private SvgTextState state;
		/// <summary>
		/// Layouts waiting to be aligned as a group; DrawLayouts and DrawGlyphRuns empty it after
		/// drawing.
		/// </summary>
		private readonly List<SvgTextRenderer.TextChunk> chunks;
		/// <summary>
		/// Read strictly in order through textIndex, one entry for each AppendNextText call.
		/// </summary>
		private readonly List<string> texts;
		private readonly SvgGraphicsElement parentElement;
		private readonly SvgTextElement textElement;
		/// <summary>
		/// Set only while RenderTextPath processes its content; the glyph helpers read positions
		/// and tangents from it.
		/// </summary>
		private GrapeCity.Documents.Imaging.GraphicsPath textPath;
		/// <summary>
		/// Created on demand by GetCurrentLayout and reset to null by FlushLayout.
		/// </summary>
		private GrapeCity.Documents.Text.TextLayout currentLayout;
		private float pathLength;
		/// <summary>
		/// Also tells RenderTextPath whether any text was appended before the path started.
		/// </summary>
		private int textIndex;
		private SvgTextAnchor anchor;
		/// <summary>
		/// Pen position; on a text path the advance-axis coordinate holds a distance along the path
		/// rather than a page coordinate.
		/// </summary>
		private float currentX;
		private float currentY;
		/// <summary>
		/// Pen position captured by StartChunk; the group of pending chunks is aligned to this
		/// point.
		/// </summary>
		private float anchorX;
		private float anchorY;
		private readonly bool vertical;
		private bool rightToLeft;
		/// <summary>
		/// True only when the text path has exactly one figure and it is closed; the glyph helpers
		/// then skip their in-range distance check.
		/// </summary>
		private bool closedPath;

		/// <summary>
		/// Starting pen position is the first x plus the first dx (and the same for y); later list
		/// entries are not used, so x=10 and dx=5 start the pen at 15.
		/// </summary>
		internal SvgTextRenderer(ISvgElement context, SvgTextElement textElement, List<string> texts, SvgGraphicsElement parentElement)
		{
			this.context = context;
			this.textElement = textElement;
			// Passed to SvgTextState so the state knows whether it is serving real drawing or only
			// measurement.
			bool rendering = false;
			SvgRenderContext2 renderContext = context as SvgRenderContext2;
			if (renderContext != null)
			{
				graphics = renderContext.Graphics;
				rendering = true;
			}
			document = textElement.Document;
			this.texts = texts;
			this.parentElement = parentElement;
			// Vertical flow is used whenever af() returns a nonzero value, and the choice is fixed
			// for the renderer's lifetime.
			vertical = (int)textElement.af() != 0;
			SvgTextState textState = new SvgTextState(context, textElement, rendering, vertical);
			state = textState;
			chunks = new List<SvgTextRenderer.TextChunk>();
			List<SvgLength> xs = textElement.X;
			if (xs != null && xs.Count > 0)
			{
				currentX = textState.ConvertLength(xs[0], SvgPaintType2.a);
			}
			List<SvgLength> ys = textElement.Y;
			if (ys != null && ys.Count > 0)
			{
				currentY = textState.ConvertLength(ys[0], SvgPaintType2.b);
			}
			List<SvgLength> dxs = textElement.DX;
			if (dxs != null && dxs.Count > 0)
			{
				currentX += textState.ConvertLength(dxs[0], SvgPaintType2.a);
			}
			List<SvgLength> dys = textElement.DY;
			if (dys != null && dys.Count > 0)
			{
				currentY += textState.ConvertLength(dys[0], SvgPaintType2.b);
			}
			// Has to run after the position is set, because StartChunk copies currentX and
			// currentY into the anchor point.
			StartChunk(textElement);
		}

		/// <summary>
		/// Consumes the next entry of texts; the index advances even for a null entry, so later
		/// calls stay aligned with the list, and a null entry adds nothing to the layout.
		/// </summary>
		internal void AppendNextText()
		{
			string text = texts[textIndex];
			textIndex++;
			if (text != null)
			{
				GetCurrentLayout().Append(text, state.Format);
			}
		}

		/// <summary>
		/// Returns false, with nothing drawn, when neither inline path data nor a referenced
		/// geometry element supplies a path. Pending non-path text is drawn first, since everything
		/// after this point is placed along the path.
		/// </summary>
		internal bool RenderTextPath(SvgTextPathElement element)
		{
			DrawLayouts();
			element.Parent = parentElement;
			Common.Matrix transform = null;
			GrapeCity.Documents.Svg.SvgPathData pathData = element.Path;
			GrapeCity.Documents.Imaging.GraphicsPath path;
			SvgTextState pathState;
			float endX;
			float endY;
			SvgLength startOffsetLength;
			float startOffset;
			IFigure[] figures;
			int lastFigure;
			SvgElementCollection children;
			int childCount;
			if (pathData == null)
			{
				// Only references of type ID are followed, and only to geometry elements; that
				// element's own transform is applied while flattening.
				SvgReference reference = element.Href;
				if (reference != null && reference.ReferenceType == SvgReferenceType.ID)
				{
					SvgGeometryElement geometry = document.GetElementByID(reference.ID) as SvgGeometryElement;
					if (geometry != null)
					{
						pathData = geometry.GetPathData(context, false);
						List<SvgTransform> transforms = geometry.Transform;
						if (transforms != null)
						{
							transform = SvgTransform.ComputeMatrix(context, transforms);
						}
					}
				}
			}
			if (pathData == null)
			{
				return false;
			}
			// The path is flattened (with the referenced element's transform when there is one)
			// before measuring, and pathLength becomes the reference for relative offsets and the
			// range check on glyph distances.
			path = pathData.ToGraphicsPath(FillMode.Alternate);
			if (transform != null)
			{
				path.FlattenFigures(transform.ToMatrix3x2());
			}
			else
			{
				path.FlattenFigures();
			}
			pathLength = path.GetLength();
			textPath = path;
			PushState(element);
			pathState = state;
			// A zero start offset is left at 0; any other value is converted with pathLength as
			// the reference length.
			startOffsetLength = element.GetLengthAdjustValue();
			startOffset = 0f;
			if (startOffsetLength.Value != 0f)
			{
				startOffset = pathState.ConvertLengthRelativeTo(startOffsetLength, pathLength);
			}
			// Works out where the pen goes after the path: the last point of an open last figure,
			// the first point of a closed last figure, or, when the only figure is closed and
			// there is a start offset, the point at that offset. With no figures the pen stays
			// where it is.
			closedPath = false;
			figures = path.Figures;
			lastFigure = figures.Length - 1;
			if (lastFigure >= 0)
			{
				PointF endPoint;
				IFigure figure = figures[lastFigure];
				if (figure.Closed)
				{
					endPoint = figure.TransformedPoints[0];
					if (lastFigure == 0)
					{
						closedPath = true;
						if (startOffset != 0f)
						{
							double angle;
							endPoint = path.GetPointAtDistance(startOffset, out angle);
						}
					}
				}
				else
				{
					PointF[] points = figure.TransformedPoints;
					endPoint = points[points.Length - 1];
				}
				endX = endPoint.X;
				endY = endPoint.Y;
			}
			else
			{
				endX = currentX;
				endY = currentY;
			}
			// Only horizontal text honours a right side, by reversing the path so that glyphs run
			// the other way along it.
			if (!vertical && element.GetSide() == SvgTextPathSide.Right)
			{
				path.Reverse();
			}
			// From here the advance coordinate is a distance along the path and the cross
			// coordinate is 0, so the baseline sits on the path. If no text came before the path,
			// the start offset is added to the element's initial x (x=10, offset 30 gives 40);
			// otherwise it replaces the pen position.
			if (!vertical)
			{
				if (textIndex == 0)
				{
					currentX += startOffset;
				}
				else
				{
					currentX = startOffset;
				}
				currentY = 0f;
			}
			else
			{
				if (textIndex == 0)
				{
					currentY += startOffset;
				}
				else
				{
					currentY = startOffset;
				}
				currentX = 0f;
			}
			// The path element's own anchor and direction govern the chunks laid out on the path.
			StartChunk(element);
			children = element.bs();
			childCount = ((children == null) ? 0 : children.Count);
			if (childCount > 0)
			{
				string closing = null;
				// For any bidi value other than Normal, the children are wrapped in an opening and
				// a closing control string from GetBidiControls.
				SvgUnicodeBidi bidi = ((SvgTextContentElement)element).GetUnicodeBidiValue();
				SvgElement[] items;
				if (bidi != SvgUnicodeBidi.Normal)
				{
					string opening = GetBidiControls(bidi, element.GetTextDirection(), ref closing);
					GetCurrentLayout().Append(opening, state.Format);
				}
				items = children.GetItems();
				// Each non-empty content child consumes one entry of texts; tspan and anchor
				// children recurse only when their cb() is true, and other child types are
				// skipped.
				for (int i = 0; i < childCount; i++)
				{
					SvgElement child = items[i];
					SvgContentElement content = child as SvgContentElement;
					if (content != null)
					{
						if (!string.IsNullOrEmpty(content.Content))
						{
							AppendNextText();
						}
						continue;
					}
					SvgTSpanElement span = child as SvgTSpanElement;
					if (span != null)
					{
						if (span.cb())
						{
							this.RenderTSpan(span);
						}
						continue;
					}
					SvgAnchorElement link = child as SvgAnchorElement;
					if (link != null)
					{
						if (link.cb())
						{
							this.RenderAnchor(link);
						}
						continue;
					}
				}
				if (bidi != SvgUnicodeBidi.Normal)
				{
					GetCurrentLayout().Append(closing, state.Format);
				}
			}
			// DrawGlyphRuns needs textPath to still be set, so the path is cleared only after the
			// glyphs are placed.
			PopState();
			DrawGlyphRuns();
			textPath = null;
			// The pen jumps to the path's end point, and a new chunk using the text element's
			// anchor begins for any following content.
			currentX = endX;
			currentY = endY;
			StartChunk(textElement);
			return true;
		}

		/// <summary>
		/// Applies a tspan's position and shift and then walks its children under a pushed state.
		/// Off a path, x and y are absolute coordinates; on a path they are converted against
		/// pathLength and only the advance-axis one applies.
		/// </summary>
		internal void RenderTSpan(SvgTSpanElement element)
		{
			element.Parent = parentElement;
			PushState(element);
			float shiftX = 0f;
			float shiftY = 0f;
			bool shifted = false;
			SvgElementCollection children;
			int childCount;
			if (textPath == null)
			{
				List<SvgLength> dxs = element.DX;
				if (dxs != null && dxs.Count > 0)
				{
					shiftX = state.ConvertLength(dxs[0], SvgPaintType2.a);
					shifted = true;
				}
				List<SvgLength> dys = element.DY;
				if (dys != null && dys.Count > 0)
				{
					shiftY = state.ConvertLength(dys[0], SvgPaintType2.b);
					shifted = true;
				}
				// When an absolute position applies, the shift is added on top of it before the
				// new chunk starts, so the anchor point includes it: x=100 with dx=5 draws the
				// pending text and anchors the new chunk at 105.
				if (ApplyAbsolutePosition(element))
				{
					if (shifted)
					{
						currentX += shiftX;
						currentY += shiftY;
						shifted = false;
					}
					StartChunk(element);
				}
			}
			else
			{
				List<SvgLength> dxs = element.DX;
				if (dxs != null && dxs.Count > 0)
				{
					shiftX = state.ConvertLengthRelativeTo(dxs[0], pathLength);
					shifted = true;
				}
				List<SvgLength> dys = element.DY;
				if (dys != null && dys.Count > 0)
				{
					shiftY = state.ConvertLengthRelativeTo(dys[0], pathLength);
					shifted = true;
				}
				if (ApplyPathPosition(element))
				{
					if (shifted)
					{
						currentX += shiftX;
						currentY += shiftY;
						shifted = false;
					}
					StartChunk(element);
				}
			}
			// A shift without an absolute position only ends the current layout and moves the pen,
			// so the next layout begins that far from where the last one ended and stays in the
			// same anchored group.
			if (shifted)
			{
				FlushLayout();
				currentX += shiftX;
				currentY += shiftY;
			}
			// The children are handled exactly as in RenderTextPath, and the bidi controls wrap
			// them in the same way.
			children = element.bs();
			childCount = ((children == null) ? 0 : children.Count);
			if (childCount > 0)
			{
				string closing = null;
				SvgUnicodeBidi bidi = element.GetUnicodeBidiValue();
				SvgElement[] items;
				if (bidi != SvgUnicodeBidi.Normal)
				{
					string opening = GetBidiControls(bidi, element.GetTextDirection(), ref closing);
					GetCurrentLayout().Append(opening, state.Format);
				}
				items = children.GetItems();
				for (int i = 0; i < childCount; i++)
				{
					SvgElement child = items[i];
					SvgContentElement content = child as SvgContentElement;
					if (content != null)
					{
						if (!string.IsNullOrEmpty(content.Content))
						{
							AppendNextText();
						}
						continue;
					}
					SvgTSpanElement span = child as SvgTSpanElement;
					if (span != null)
					{
						if (span.cb())
						{
							this.RenderTSpan(span);
						}
						continue;
					}
					SvgAnchorElement link = child as SvgAnchorElement;
					if (link != null)
					{
						if (link.cb())
						{
							this.RenderAnchor(link);
						}
						continue;
					}
				}
				if (bidi != SvgUnicodeBidi.Normal)
				{
					GetCurrentLayout().Append(closing, state.Format);
				}
			}
			// Restores the parent state so that sibling content after this tspan uses the
			// enclosing format.
			PopState();
		}

		/// <summary>
		/// Adds no state and no positioning of its own; only content children and tspans whose cb()
		/// is true are processed, and any other child type is ignored.
		/// </summary>
		internal void RenderAnchor(SvgAnchorElement element)
		{
			SvgElementCollection children = element.bs();
			int childCount = ((children == null) ? 0 : children.Count);
			if (childCount <= 0)
			{
				return;
			}
			SvgElement[] items = children.GetItems();
			for (int i = 0; i < childCount; i++)
			{
				SvgElement child = items[i];
				SvgContentElement content = child as SvgContentElement;
				if (content != null)
				{
					if (!string.IsNullOrEmpty(content.Content))
					{
						AppendNextText();
					}
					continue;
				}
				SvgTSpanElement span = child as SvgTSpanElement;
				if (span != null)
				{
					if (span.cb())
					{
						RenderTSpan(span);
					}
					continue;
				}
			}
		}

		/// <summary>
		/// Returns the opening control string and writes the closing one through closing; both are
		/// Unicode bidirectional control characters. A direction of 0 selects the left-to-right set
		/// and any other value the right-to-left set, while Plaintext gives the same pair in both.
		/// A bidi value not listed here leaves both strings null.
		/// </summary>
		private static string GetBidiControls(SvgUnicodeBidi bidi, SvgTextDirection direction, ref string closing)
		{
			string opening = null;
			if ((int)direction == 0)
			{
				switch (bidi)
				{
				case SvgUnicodeBidi.Embed:
					opening = "\u202A";
					closing = "\u202C";
					break;
				case SvgUnicodeBidi.Isolate:
					opening = "\u2066";
					closing = "\u2069";
					break;
				case SvgUnicodeBidi.BidiOverride:
					opening = "\u202D";
					closing = "\u202C";
					break;
				case SvgUnicodeBidi.IsolateOverride:
					opening = "\u2068\u202D";
					closing = "\u202C\u2069";
					break;
				case SvgUnicodeBidi.Plaintext:
					opening = "\u2068";
					closing = "\u2069";
					break;
				}
			}
			else
			{
				switch (bidi)
				{
				case SvgUnicodeBidi.Embed:
					opening = "\u202B";
					closing = "\u202C";
					break;
				case SvgUnicodeBidi.Isolate:
					opening = "\u2067";
					closing = "\u2069";
					break;
				case SvgUnicodeBidi.BidiOverride:
					opening = "\u202E";
					closing = "\u202C";
					break;
				case SvgUnicodeBidi.IsolateOverride:
					opening = "\u2068\u202E";
					closing = "\u202C\u2069";
					break;
				case SvgUnicodeBidi.Plaintext:
					opening = "\u2068";
					closing = "\u2069";
					break;
				}
			}
			return opening;
		}

		/// <summary>
		/// The new state is built from the current one and the element, and it keeps the old state
		/// as its Parent for PopState.
		/// </summary>
		private void PushState(SvgElement element)
		{
			state = new SvgTextState(state, element);
		}

		private void PopState()
		{
			state = state.Parent;
		}

		/// <summary>
		/// A new layout at 96 dpi takes the document's font collection and fallback settings.
		/// RightToLeft is read only when the layout is created, so a direction change from
		/// StartChunk affects the next layout and not the one already open.
		/// </summary>
		private GrapeCity.Documents.Text.TextLayout GetCurrentLayout()
		{
			GrapeCity.Documents.Text.TextLayout layout = currentLayout;
			if (layout == null)
			{
				layout = new GrapeCity.Documents.Text.TextLayout(96f);
				layout.FontCollection = document.FontCollection;
				layout.RestrictedFontLookup = document.RestrictedFontLookup;
				layout.FontFallbackScope = document.FontFallbackScope;
				layout.RightToLeft = rightToLeft;
				// Vertical layouts flow top to bottom with a margin of 1 on the left and right.
				if (vertical)
				{
					layout.FlowDirection = GrapeCity.Documents.Text.FlowDirection.VerticalLeftToRight;
					layout.MarginLeft = 1f;
					layout.MarginRight = 1f;
				}
				currentLayout = layout;
			}
			return layout;
		}

		/// <summary>
		/// Uses only the first x and first y. Pending text is drawn at most once, before the pen
		/// moves, so it is aligned against the old anchor point; returns true when either
		/// coordinate was given.
		/// </summary>
		private bool ApplyAbsolutePosition(SvgTSpanElement element)
		{
			bool positioned = false;
			List<SvgLength> xs = element.X;
			if (xs != null && xs.Count > 0)
			{
				DrawLayouts();
				positioned = true;
				currentX = state.ConvertLength(xs[0], SvgPaintType2.a);
			}
			List<SvgLength> ys = element.Y;
			if (ys != null && ys.Count > 0)
			{
				if (!positioned)
				{
					DrawLayouts();
					positioned = true;
				}
				currentY = state.ConvertLength(ys[0], SvgPaintType2.b);
			}
			return positioned;
		}

		/// <summary>
		/// On a path only the advance coordinate can be set (x for horizontal text, y for
		/// vertical), measured against pathLength. Pending glyphs are drawn along the path first,
		/// and the other coordinate is ignored.
		/// </summary>
		private bool ApplyPathPosition(SvgTSpanElement element)
		{
			if (!vertical)
			{
				List<SvgLength> xs = element.X;
				if (xs != null && xs.Count > 0)
				{
					DrawGlyphRuns();
					currentX = state.ConvertLengthRelativeTo(xs[0], pathLength);
					return true;
				}
			}
			else
			{
				List<SvgLength> ys = element.Y;
				if (ys != null && ys.Count > 0)
				{
					DrawGlyphRuns();
					currentY = state.ConvertLengthRelativeTo(ys[0], pathLength);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Takes the anchor from aa(). For a nonzero direction, horizontal text swaps Start and End
		/// so that, for example, a start anchor on right-to-left text lines the chunk's right edge
		/// up with anchorX; Middle and vertical anchors are unchanged.
		/// </summary>
		private void StartChunk(SvgElement element)
		{
			anchor = element.aa();
			if ((int)element.GetTextDirection() == 0)
			{
				rightToLeft = false;
			}
			else
			{
				if (!vertical)
				{
					if (anchor == SvgTextAnchor.Start)
					{
						anchor = SvgTextAnchor.End;
					}
					else if (anchor == SvgTextAnchor.End)
					{
						anchor = SvgTextAnchor.Start;
					}
				}
				rightToLeft = true;
			}
			anchorX = currentX;
			anchorY = currentY;
		}

		/// <summary>
		/// Lays out the pending text and records it as a chunk. A negative left (or top) bound
		/// moves the pen forward first, so currentX=10 with bounds X=-2 and Right=50 gives Start
		/// 12, End 62, and leaves the pen at 62 for the next layout.
		/// </summary>
		private void FlushLayout()
		{
			GrapeCity.Documents.Text.TextLayout layout = currentLayout;
			if (layout != null)
			{
				currentLayout = null;
				layout.PerformLayout(false);
				RectangleF bounds = layout.ContentWithWhitespaceBounds;
				SvgTextRenderer.TextChunk chunk = new SvgTextRenderer.TextChunk(layout);
				chunks.Add(chunk);
				if (!vertical)
				{
					// The baseline is the cross-axis pen coordinate at flush time; tspan y changes
					// therefore give each chunk its own baseline.
					chunk.Baseline = currentY;
					if (bounds.X < 0f)
					{
						currentX -= bounds.X;
					}
					chunk.Start = currentX;
					currentX += bounds.Right;
					chunk.End = currentX;
				}
				else
				{
					chunk.Baseline = currentX;
					if (bounds.Y < 0f)
					{
						currentY -= bounds.Y;
					}
					chunk.Start = currentY;
					currentY += bounds.Bottom;
					chunk.End = currentY;
				}
			}
		}

		/// <summary>
		/// Flushes, finds the smallest start and largest end over all pending chunks, and shifts
		/// them together by the anchor. For chunks 10–40 and 40–70 with anchorX=100, Start shifts
		/// by 90, End by 30 and Middle by 60, which puts the group at 70–130.
		/// </summary>
		internal void DrawLayouts()
		{
			FlushLayout();
			List<SvgTextRenderer.TextChunk> list = chunks;
			int count = list.Count;
			if (count == 0)
			{
				return;
			}
			SvgTextRenderer.TextChunk chunk = list[0];
			float min = chunk.Start;
			float max = chunk.End;
			for (int i = 1; i < count; i++)
			{
				chunk = list[i];
				if (chunk.Start < min)
				{
					min = chunk.Start;
				}
				if (max < chunk.End)
				{
					max = chunk.End;
				}
			}
			GrapeCity.Documents.Drawing.GcGraphics g = graphics;
			if (!vertical)
			{
				float shift;
				if (anchor == SvgTextAnchor.Start)
				{
					shift = anchorX - min;
				}
				else if (anchor == SvgTextAnchor.End)
				{
					shift = anchorX - max;
				}
				else
				{
					shift = anchorX - (min + max) * 0.5f;
				}
				if (g != null)
				{
					for (int i = 0; i < count; i++)
					{
						chunk = list[i];
						GrapeCity.Documents.Text.TextLayout layout = chunk.Layout;
						IReadOnlyList<GrapeCity.Documents.Text.TextLine> lines = layout.Lines;
						// Chunks with no lines or no glyph runs are skipped; the drawing origin is
						// moved up by the first line's BaselineEdge so that the line's baseline
						// lands on the chunk's baseline.
						if (lines.Count > 0 && lines[0].GlyphRuns != null)
						{
							g.DrawTextLayout(layout, new PointF(chunk.Start + shift, chunk.Baseline - lines[0].BaselineEdge));
						}
					}
				}
				else
				{
					// In bounds mode each drawable chunk adds one rectangle sized ContentWidth
					// plus ContentX by ContentHeight plus ContentY, and all of them go to the
					// calculator as one path.
					List<IFigure> figures = new List<IFigure>();
					for (int i = 0; i < count; i++)
					{
						chunk = list[i];
						GrapeCity.Documents.Text.TextLayout layout = chunk.Layout;
						IReadOnlyList<GrapeCity.Documents.Text.TextLine> lines = layout.Lines;
						if (lines.Count > 0 && lines[0].GlyphRuns != null)
						{
							figures.Add(new RectangularFigure(chunk.Start + shift, chunk.Baseline - lines[0].BaselineEdge, layout.ContentWidth + layout.ContentX, layout.ContentHeight + layout.ContentY));
						}
					}
					if (figures.Count > 0)
					{
						((SvgBoundingBoxCalculator)context).AddPath(new GrapeCity.Documents.Imaging.GraphicsPath(figures.ToArray()));
					}
				}
			}
			else
			{
				float shift;
				if (anchor == SvgTextAnchor.Start)
				{
					shift = anchorY - min;
				}
				else if (anchor == SvgTextAnchor.End)
				{
					shift = anchorY - max;
				}
				else
				{
					shift = anchorY - (min + max) * 0.5f;
				}
				if (g != null)
				{
					for (int i = 0; i < count; i++)
					{
						chunk = list[i];
						GrapeCity.Documents.Text.TextLayout layout = chunk.Layout;
						IReadOnlyList<GrapeCity.Documents.Text.TextLine> lines = layout.Lines;
						if (lines.Count > 0 && lines[0].GlyphRuns != null)
						{
							// For vertical text the roles swap: x comes from the baseline less
							// VerticalBaselineEdge and y from the shifted start.
							g.DrawTextLayout(layout, new PointF(chunk.Baseline - lines[0].VerticalBaselineEdge, chunk.Start + shift));
						}
					}
				}
				else
				{
					List<IFigure> figures = new List<IFigure>();
					for (int i = 0; i < count; i++)
					{
						chunk = list[i];
						GrapeCity.Documents.Text.TextLayout layout = chunk.Layout;
						IReadOnlyList<GrapeCity.Documents.Text.TextLine> lines = layout.Lines;
						if (lines.Count > 0 && lines[0].GlyphRuns != null)
						{
							figures.Add(new RectangularFigure(chunk.Baseline - lines[0].VerticalBaselineEdge, chunk.Start + shift, layout.ContentWidth + layout.ContentX, layout.ContentHeight + layout.ContentY));
						}
					}
					if (figures.Count > 0)
					{
						((SvgBoundingBoxCalculator)context).AddPath(new GrapeCity.Documents.Imaging.GraphicsPath(figures.ToArray()));
					}
				}
			}
			// Emptied so the next anchored group starts fresh.
			list.Clear();
		}

		/// <summary>
		/// Aligns pending chunks exactly as DrawLayouts does, but here Start values are distances
		/// along textPath and only each layout's first line is used, run by run, so it must be
		/// called while textPath is set.
		/// </summary>
		internal void DrawGlyphRuns()
		{
			FlushLayout();
			List<SvgTextRenderer.TextChunk> list = chunks;
			int count = list.Count;
			if (count == 0)
			{
				return;
			}
			SvgTextRenderer.TextChunk chunk = list[0];
			float min = chunk.Start;
			float max = chunk.End;
			for (int i = 1; i < count; i++)
			{
				chunk = list[i];
				if (chunk.Start < min)
				{
					min = chunk.Start;
				}
				if (max < chunk.End)
				{
					max = chunk.End;
				}
			}
			bool drawing = graphics != null;
			if (!vertical)
			{
				float shift;
				if (anchor == SvgTextAnchor.Start)
				{
					shift = anchorX - min;
				}
				else if (anchor == SvgTextAnchor.End)
				{
					shift = anchorX - max;
				}
				else
				{
					shift = anchorX - (min + max) * 0.5f;
				}
				for (int i = 0; i < count; i++)
				{
					chunk = list[i];
					GrapeCity.Documents.Text.TextLayout layout = chunk.Layout;
					IReadOnlyList<GrapeCity.Documents.Text.TextLine> lines = layout.Lines;
					// Chunks without lines are skipped, as are lines that have no glyph runs.
					if (lines.Count == 0)
					{
						continue;
					}
					GrapeCity.Documents.Text.TextLine line = lines[0];
					GrapeCity.Documents.Text.GlyphRun[] runs = line.GlyphRuns;
					if (runs != null)
					{
						if (drawing)
						{
							DrawHorizontalRuns(layout, runs, chunk.Start + shift, chunk.Baseline);
						}
						else
						{
							AddHorizontalRunOutlines(runs, chunk.Start + shift, chunk.Baseline);
						}
					}
				}
			}
			else
			{
				float shift;
				if (anchor == SvgTextAnchor.Start)
				{
					shift = anchorY - min;
				}
				else if (anchor == SvgTextAnchor.End)
				{
					shift = anchorY - max;
				}
				else
				{
					shift = anchorY - (min + max) * 0.5f;
				}
				for (int i = 0; i < count; i++)
				{
					chunk = list[i];
					GrapeCity.Documents.Text.TextLayout layout = chunk.Layout;
					IReadOnlyList<GrapeCity.Documents.Text.TextLine> lines = layout.Lines;
					if (lines.Count == 0)
					{
						continue;
					}
					GrapeCity.Documents.Text.TextLine line = lines[0];
					GrapeCity.Documents.Text.GlyphRun[] runs = line.GlyphRuns;
					if (runs != null)
					{
						if (drawing)
						{
							DrawVerticalRuns(layout, runs, chunk.Baseline, chunk.Start + shift);
						}
						else
						{
							AddVerticalRunOutlines(runs, chunk.Baseline, chunk.Start + shift);
						}
					}
				}
			}
			list.Clear();
		}

		/// <summary>
		/// Draws each glyph run as its own path of outlines bent along textPath, at offsetX plus
		/// the run's offset.
		/// </summary>
		private void DrawHorizontalRuns(GrapeCity.Documents.Text.TextLayout layout, GrapeCity.Documents.Text.GlyphRun[] runs, float offsetX, float baseline)
		{
			GrapeCity.Documents.Drawing.GcGraphics g = graphics;
			for (int i = 0; i < runs.Length; i++)
			{
				GrapeCity.Documents.Text.GlyphRun run = runs[i];
				// Zero-length runs and tab runs produce no outline.
				if (run.Length == 0f || run.IsTab)
				{
					continue;
				}
				GrapeCity.Documents.Text.TextFormat format = run.Format;
				GrapeCity.Documents.Text.Font font = format.Font;
				GrapeCity.Documents.Drawing.Brush fillBrush = format.FillBrush;
				GrapeCity.Documents.Drawing.Pen strokePen = format.StrokePen;
				// A stroke pen with zero alpha counts as no stroke.
				if (strokePen != null && strokePen.Color.A == 0)
				{
					strokePen = null;
				}
				Color fillColor = format.ForeColor;
				uint foreArgb = (uint)fillColor.ToArgb();
				bool fill = false;
				// Fill is enabled when the fore colour has a nonzero alpha byte; an opaque solid
				// fill brush enables it too and supplies the colour, while a non-solid brush does
				// not enable fill.
				if ((foreArgb & 0xFF000000u) != 0)
				{
					fill = true;
				}
				else
				{
					foreArgb = 0u;
				}
				GrapeCity.Documents.Drawing.SolidBrush solidBrush = fillBrush as GrapeCity.Documents.Drawing.SolidBrush;
				if (solidBrush != null)
				{
					uint brushArgb = (uint)solidBrush.Color.ToArgb();
					if ((brushArgb & 0xFF000000u) != 0)
					{
						fillColor = solidBrush.Color;
						fill = true;
					}
				}
				// Hollow text is only stroked; without a usable pen, one is made from the fore
				// colour, with its width from StrokePen when present or from PixelOps.fd, and the
				// run is skipped when the fore colour's alpha is zero. Text that is not hollow is
				// skipped when it has neither fill nor stroke.
				if (format.Hollow)
				{
					if (strokePen == null)
					{
						if (foreArgb == 0)
						{
							continue;
						}
						strokePen = new GrapeCity.Documents.Drawing.Pen(format.ForeColor, (format.StrokePen != null) ? format.StrokePen.Width : PixelOps.fd(format, layout));
					}
				}
				else if (!fill && strokePen == null)
				{
					continue;
				}
				float scale = run.FontUnitsToSize;
				float position = run.Offset + offsetX;
				float slant = 0f;
				// A synthetic slant is applied only when the format asks for italic and the font
				// itself is not italic or oblique; ItalicAngle is converted from degrees to
				// radians.
				if (format.FontItalic && !font.IsItalicOrOblique)
				{
					slant = font.ItalicAngle * ((float)Math.PI / 180f);
				}
				// Bold is emulated with an extra outline in the fill colour 2% of the font size
				// wide; a 12-point font at 96 dpi and scale 1 is 16 pixels, which gives a 0.32
				// pen.
				bool emulateBold = strokePen == null && format.FontBold && !font.FontBold && font.WeightClass < 600;
				GrapeCity.Documents.Drawing.Pen boldPen = null;
				if (emulateBold)
				{
					float fontSize = format.FontSize * layout.FontScaleFactor;
					if (!format.FontSizeInGraphicUnits)
					{
						fontSize *= layout.Resolution / 72f;
					}
					boldPen = new GrapeCity.Documents.Drawing.Pen(fillColor, fontSize * 0.02f);
				}
				using IPath glyphPath = g.CreatePath();
				glyphPath.SetFillMode(FillMode.Winding);
				// PostScript-flavoured fonts take their outlines from CFF or CFF2 data and the
				// rest from glyf data.
				if (font.PostScript)
				{
					AppendCffGlyphs(glyphPath, run, font, scale, position, baseline, slant);
				}
				else
				{
					AppendTrueTypeGlyphs(glyphPath, run, font, scale, position, baseline, slant);
				}
				// The fill is drawn before the stroke, so a stroke pen always lies on top of the
				// filled glyphs.
				if (!format.Hollow & fill)
				{
					g.FillPath(glyphPath, fillColor);
					if (emulateBold && strokePen == null)
					{
						g.DrawPath(glyphPath, boldPen);
					}
				}
				if (strokePen != null)
				{
					g.DrawPath(glyphPath, strokePen);
				}
			}
		}

		/// <summary>
		/// Applies the same visibility rules as DrawHorizontalRuns so that bounds match what would
		/// be drawn, but only hands the outlines to the calculator; pen width and emulated bold do
		/// not enlarge them.
		/// </summary>
		private void AddHorizontalRunOutlines(GrapeCity.Documents.Text.GlyphRun[] runs, float offsetX, float baseline)
		{
			for (int i = 0; i < runs.Length; i++)
			{
				GrapeCity.Documents.Text.GlyphRun run = runs[i];
				if (run.Length == 0f || run.IsTab)
				{
					continue;
				}
				GrapeCity.Documents.Text.TextFormat format = run.Format;
				GrapeCity.Documents.Text.Font font = format.Font;
				GrapeCity.Documents.Drawing.Brush fillBrush = format.FillBrush;
				GrapeCity.Documents.Drawing.Pen strokePen = format.StrokePen;
				if (strokePen != null && strokePen.Color.A == 0)
				{
					strokePen = null;
				}
				Color foreColor = format.ForeColor;
				uint foreArgb = (uint)foreColor.ToArgb();
				bool fill = false;
				if ((foreArgb & 0xFF000000u) != 0)
				{
					fill = true;
				}
				else
				{
					foreArgb = 0u;
				}
				GrapeCity.Documents.Drawing.SolidBrush solidBrush = fillBrush as GrapeCity.Documents.Drawing.SolidBrush;
				if (solidBrush != null)
				{
					uint brushArgb = (uint)solidBrush.Color.ToArgb();
					if ((brushArgb & 0xFF000000u) != 0)
					{
						fill = true;
					}
				}
				if (format.Hollow)
				{
					if (strokePen == null && foreArgb == 0)
					{
						continue;
					}
				}
				else if (!fill && strokePen == null)
				{
					continue;
				}
				float scale = run.FontUnitsToSize;
				float position = run.Offset + offsetX;
				float slant = 0f;
				if (format.FontItalic && !font.IsItalicOrOblique)
				{
					slant = font.ItalicAngle * ((float)Math.PI / 180f);
				}
				using GcBitmapGraphics.Path glyphPath = new GcBitmapGraphics.Path();
				if (font.PostScript)
				{
					AppendCffGlyphs(glyphPath, run, font, scale, position, baseline, slant);
				}
				else
				{
					AppendTrueTypeGlyphs(glyphPath, run, font, scale, position, baseline, slant);
				}
				((SvgBoundingBoxCalculator)context).AddPath(glyphPath.GraphicsPath);
			}
		}

		/// <summary>
		/// Same colour, hollow, italic and bold rules as the horizontal case. Runs that are not
		/// vertical are laid sideways along the path with their baseline at VerticalBaselineOffset
		/// minus baselineX; vertical runs are placed glyph by glyph through the vertical helpers.
		/// </summary>
		private void DrawVerticalRuns(GrapeCity.Documents.Text.TextLayout layout, GrapeCity.Documents.Text.GlyphRun[] runs, float baselineX, float offsetY)
		{
			GrapeCity.Documents.Drawing.GcGraphics g = graphics;
			for (int i = 0; i < runs.Length; i++)
			{
				GrapeCity.Documents.Text.GlyphRun run = runs[i];
				if (run.Length == 0f || run.IsTab)
				{
					continue;
				}
				GrapeCity.Documents.Text.TextFormat format = run.Format;
				GrapeCity.Documents.Text.Font font = format.Font;
				GrapeCity.Documents.Drawing.Brush fillBrush = format.FillBrush;
				GrapeCity.Documents.Drawing.Pen strokePen = format.StrokePen;
				if (strokePen != null && strokePen.Color.A == 0)
				{
					strokePen = null;
				}
				Color fillColor = format.ForeColor;
				uint foreArgb = (uint)fillColor.ToArgb();
				bool fill = false;
				if ((foreArgb & 0xFF000000u) != 0)
				{
					fill = true;
				}
				else
				{
					foreArgb = 0u;
				}
				GrapeCity.Documents.Drawing.SolidBrush solidBrush = fillBrush as GrapeCity.Documents.Drawing.SolidBrush;
				if (solidBrush != null)
				{
					uint brushArgb = (uint)solidBrush.Color.ToArgb();
					if ((brushArgb & 0xFF000000u) != 0)
					{
						fillColor = solidBrush.Color;
						fill = true;
					}
				}
				if (format.Hollow)
				{
					if (strokePen == null)
					{
						if (foreArgb == 0)
						{
							continue;
						}
						strokePen = new GrapeCity.Documents.Drawing.Pen(format.ForeColor, (format.StrokePen != null) ? format.StrokePen.Width : PixelOps.fd(format, layout));
					}
				}
				else if (!fill && strokePen == null)
				{
					continue;
				}
				float scale = run.FontUnitsToSize;
				float slant = 0f;
				if (format.FontItalic && !font.IsItalicOrOblique)
				{
					slant = font.ItalicAngle * ((float)Math.PI / 180f);
				}
				bool emulateBold = strokePen == null && format.FontBold && !font.FontBold && font.WeightClass < 600;
				if (!run.Vertical)
				{
					float position = run.Offset + offsetY;
					float baseline = run.VerticalBaselineOffset - baselineX;
					GrapeCity.Documents.Drawing.Pen boldPen = null;
					if (emulateBold)
					{
						float fontSize = format.FontSize * layout.FontScaleFactor;
						if (!format.FontSizeInGraphicUnits)
						{
							fontSize *= layout.Resolution / 72f;
						}
						boldPen = new GrapeCity.Documents.Drawing.Pen(fillColor, fontSize * 0.02f);
					}
					using IPath glyphPath = g.CreatePath();
					glyphPath.SetFillMode(FillMode.Winding);
					if (font.PostScript)
					{
						AppendCffGlyphs(glyphPath, run, font, scale, position, baseline, slant);
					}
					else
					{
						AppendTrueTypeGlyphs(glyphPath, run, font, scale, position, baseline, slant);
					}
					if (!format.Hollow & fill)
					{
						g.FillPath(glyphPath, fillColor);
						if (emulateBold && strokePen == null)
						{
							g.DrawPath(glyphPath, boldPen);
						}
					}
					if (strokePen != null)
					{
						g.DrawPath(glyphPath, strokePen);
					}
					continue;
				}
				// Unless the run is emulated upright, the origin moves left by half an em; with
				// UnitsPerEm 1000 and scale 0.016 that is 8 units.
				float originX = baselineX;
				float originY = run.Offset + offsetY;
				if (!run.EmulatedUpright)
				{
					originX -= font.UnitsPerEm * scale * 0.5f;
				}
				GrapeCity.Documents.Drawing.Pen verticalBoldPen = null;
				if (emulateBold)
				{
					float fontSize = format.FontSize * layout.FontScaleFactor;
					if (!format.FontSizeInGraphicUnits)
					{
						fontSize *= layout.Resolution / 72f;
					}
					verticalBoldPen = new GrapeCity.Documents.Drawing.Pen(fillColor, fontSize * 0.02f);
				}
				using IPath verticalPath = g.CreatePath();
				verticalPath.SetFillMode(FillMode.Winding);
				if (font.PostScript)
				{
					AppendCffGlyphsVertical(verticalPath, run, font, scale, originX, originY, slant);
				}
				else
				{
					AppendTrueTypeGlyphsVertical(verticalPath, run, font, scale, originX, originY, slant);
				}
				if (!format.Hollow & fill)
				{
					g.FillPath(verticalPath, fillColor);
					if (emulateBold && strokePen == null)
					{
						g.DrawPath(verticalPath, verticalBoldPen);
					}
				}
				if (strokePen != null)
				{
					g.DrawPath(verticalPath, strokePen);
				}
			}
		}

		/// <summary>
		/// Bounds counterpart of DrawVerticalRuns, with the same split between sideways and
		/// vertical runs and the same visibility rules.
		/// </summary>
		private void AddVerticalRunOutlines(GrapeCity.Documents.Text.GlyphRun[] runs, float baselineX, float offsetY)
		{
			for (int i = 0; i < runs.Length; i++)
			{
				GrapeCity.Documents.Text.GlyphRun run = runs[i];
				if (run.Length == 0f || run.IsTab)
				{
					continue;
				}
				GrapeCity.Documents.Text.TextFormat format = run.Format;
				GrapeCity.Documents.Text.Font font = format.Font;
				GrapeCity.Documents.Drawing.Brush fillBrush = format.FillBrush;
				GrapeCity.Documents.Drawing.Pen strokePen = format.StrokePen;
				if (strokePen != null && strokePen.Color.A == 0)
				{
					strokePen = null;
				}
				Color foreColor = format.ForeColor;
				uint foreArgb = (uint)foreColor.ToArgb();
				bool fill = false;
				if ((foreArgb & 0xFF000000u) != 0)
				{
					fill = true;
				}
				else
				{
					foreArgb = 0u;
				}
				GrapeCity.Documents.Drawing.SolidBrush solidBrush = fillBrush as GrapeCity.Documents.Drawing.SolidBrush;
				if (solidBrush != null)
				{
					uint brushArgb = (uint)solidBrush.Color.ToArgb();
					if ((brushArgb & 0xFF000000u) != 0)
					{
						fill = true;
					}
				}
				if (format.Hollow)
				{
					if (strokePen == null && foreArgb == 0)
					{
						continue;
					}
				}
				else if (!fill && strokePen == null)
				{
					continue;
				}
				float scale = run.FontUnitsToSize;
				float slant = 0f;
				if (format.FontItalic && !font.IsItalicOrOblique)
				{
					slant = font.ItalicAngle * ((float)Math.PI / 180f);
				}
				if (!run.Vertical)
				{
					float position = run.Offset + offsetY;
					float baseline = run.VerticalBaselineOffset - baselineX;
					using GcBitmapGraphics.Path glyphPath = new GcBitmapGraphics.Path();
					if (font.PostScript)
					{
						AppendCffGlyphs(glyphPath, run, font, scale, position, baseline, slant);
					}
					else
					{
						AppendTrueTypeGlyphs(glyphPath, run, font, scale, position, baseline, slant);
					}
					((SvgBoundingBoxCalculator)context).AddPath(glyphPath.GraphicsPath);
					continue;
				}
				float originX = baselineX;
				float originY = run.Offset + offsetY;
				if (!run.EmulatedUpright)
				{
					originX -= font.UnitsPerEm * scale * 0.5f;
				}
				using GcBitmapGraphics.Path verticalPath = new GcBitmapGraphics.Path();
				if (font.PostScript)
				{
					AppendCffGlyphsVertical(verticalPath, run, font, scale, originX, originY, slant);
				}
				else
				{
					AppendTrueTypeGlyphsVertical(verticalPath, run, font, scale, originX, originY, slant);
				}
				((SvgBoundingBoxCalculator)context).AddPath(verticalPath.GraphicsPath);
			}
		}

		/// <summary>
		/// Places each glyph by the distance of its centre along the path. Left to right, pen 100,
		/// scale 0.02 and RunIndex 500 give width 10, so the distance is 105 plus XPlacement and
		/// the pen advances by the scaled advance. Right to left, the pen moves back, the start
		/// moves back by the width and the placement is negated.
		/// </summary>
		private IPath AppendTrueTypeGlyphs(IPath path, GrapeCity.Documents.Text.GlyphRun run, GrapeCity.Documents.Text.Font font, float scale, float position, float baseline, float slant)
		{
			int glyphCount = run.GlyphCount;
			GrapeCity.Documents.Text.FontTables tables = font.CreateFontTables(GrapeCity.Documents.Text.TableTag.GlyfDraw);
			GlyphLoader glyphLoader = tables.GlyfDrawData;
			GrapeCity.Documents.Text.GlyphInfo glyph = run.FirstGlyph;
			bool rtl = run.RightToLeft;
			for (int i = 0; i < glyphCount; i++)
			{
				float start = position;
				float placement = scale * glyph.XPlacement;
				float glyphWidth = scale * glyph.RunIndex;
				if (!rtl)
				{
					position += scale * glyph.GlyphAdvance;
				}
				else
				{
					position -= scale * glyph.GlyphAdvance;
					start -= glyphWidth;
					placement = 0f - placement;
				}
				glyphWidth *= 0.5f;
				float distance = glyphWidth + start + placement;
				GlyphLoader.GlyphBase glyphData = glyphLoader.Glyphs[glyph.GlyphIndex];
				// Glyphs with no glyf data are skipped, and on an open path so are those whose
				// centre falls outside [0, pathLength).
				if (glyphData != null && (closedPath || (distance >= 0f && distance < pathLength)))
				{
					AppendTrueTypeGlyph(glyphData, path, scale, distance, baseline - scale * glyph.YPlacement, glyphWidth, slant);
				}
				glyph = glyph.NextGlyph;
			}
			path.Close();
			return path;
		}

		/// <summary>
		/// Takes the point and tangent angle at distance, then moves the glyph origin back along
		/// the tangent by halfWidth and across it by offset. Outline points map as x' = cos·px +
		/// sin(a+slant)·py, y' = sin·px − cos(a+slant)·py, which rotates them to the tangent, flips
		/// font y upwards and slants the y axis; at angle 0 and no slant a point maps to (px, −py)
		/// plus the origin.
		/// </summary>
		private void AppendTrueTypeGlyph(GlyphLoader.GlyphBase glyph, IPath path, float scale, float distance, float offset, float halfWidth, float slant)
		{
			double angle;
			PointF origin = textPath.GetPointAtDistance(distance, out angle);
			float sin = (float)Math.Sin(angle);
			float cos = (float)Math.Cos(angle);
			float slantSin = (float)Math.Sin(angle + slant);
			float slantCos = (float)Math.Cos(angle + slant);
			float originX = origin.X - sin * offset - cos * halfWidth;
			float originY = origin.Y + cos * offset - sin * halfWidth;
			glyph.EnsureLoaded();
			GlyphLoader.ContourRange[] contours = glyph.Contours;
			uint[] onCurve = glyph.OnCurveBits;
			for (int i = 0; i < contours.Length; i++)
			{
				GlyphLoader.ContourRange contour = contours[i];
				int first = contour.startPoint;
				int last = contour.endPoint;
				float px;
				float py;
				// A contour starts at its first point when that point is on the curve, else at its
				// last point if that is on the curve (which is then dropped from the loop), else
				// at the midpoint between the two off-curve ends.
				if (CoreUtilities.GetBit(onCurve, first))
				{
					px = glyph.GetX(first) * scale;
					py = glyph.GetY(first) * scale;
					first++;
				}
				else if (CoreUtilities.GetBit(onCurve, last))
				{
					px = glyph.GetX(last) * scale;
					py = glyph.GetY(last) * scale;
					last -= 1;
				}
				else
				{
					px = (glyph.GetX(first) + glyph.GetX(last)) * scale / 2f;
					py = (glyph.GetY(first) + glyph.GetY(last)) * scale / 2f;
				}
				float startX = cos * px + slantSin * py + originX;
				float startY = sin * px - slantCos * py + originY;
				path.BeginFigure(new PointF(startX, startY));
				for (int point = first; point <= last; point++)
				{
					px = glyph.GetX(point) * scale;
					py = glyph.GetY(point) * scale;
					float pointX = cos * px + slantSin * py + originX;
					float pointY = sin * px - slantCos * py + originY;
					// An on-curve point adds a line; an off-curve point followed by an on-curve
					// one adds a quadratic to it and skips it; two off-curve points in a row add a
					// quadratic to their midpoint; an off-curve last point curves back to the
					// start.
					if (CoreUtilities.GetBit(onCurve, point))
					{
						path.AddLine(new PointF(pointX, pointY));
						continue;
					}
					if (point < last)
					{
						px = glyph.GetX(point + 1) * scale;
						py = glyph.GetY(point + 1) * scale;
						float nextX = cos * px + slantSin * py + originX;
						float nextY = sin * px - slantCos * py + originY;
						if (CoreUtilities.GetBit(onCurve, point + 1))
						{
							path.AddQuadraticBezier(new PointF(pointX, pointY), new PointF(nextX, nextY));
							point++;
						}
						else
						{
							path.AddQuadraticBezier(new PointF(pointX, pointY), new PointF((pointX + nextX) / 2f, (pointY + nextY) / 2f));
						}
						continue;
					}
					path.AddQuadraticBezier(new PointF(pointX, pointY), new PointF(startX, startY));
				}
				path.EndFigure(FigureEnd.Closed);
			}
		}

		/// <summary>
		/// The glyph top comes from the vmtx top side bearing plus the glyph's YMax; a glyph
		/// without data, or a font without vmtx, keeps the previous value, which starts as the typo
		/// ascender. The distance is (YPlacement plus that top) times scale plus the pen, and the
		/// pen advances by the scaled advance.
		/// </summary>
		private IPath AppendTrueTypeGlyphsVertical(IPath path, GrapeCity.Documents.Text.GlyphRun run, GrapeCity.Documents.Text.Font font, float scale, float offsetX, float position, float slant)
		{
			int glyphCount = run.GlyphCount;
			GrapeCity.Documents.Text.FontTables tables = font.CreateFontTables(GrapeCity.Documents.Text.TableTag.GlyfDraw, GrapeCity.Documents.Text.TableTag.vmtx);
			GlyphLoader glyphLoader = tables.GlyfDrawData;
			VerticalMetricsTable verticalMetrics = tables.VmtxData;
			GrapeCity.Documents.Text.GlyphInfo glyph = run.FirstGlyph;
			int uprightShift = 0;
			int originY = font.TypoAscenderValue;
			for (int i = 0; i < glyphCount; i++)
			{
				// Once a glyph flagged as emulated upright sets it, the cross-axis shift of minus
				// half its ClusterIndex stays in effect for the rest of the run.
				if ((glyph.Flags & GrapeCity.Documents.Text.GlyphFlags.EmulatedUpright) != 0)
				{
					uprightShift = -glyph.ClusterIndex / 2;
				}
				int glyphIndex = glyph.GlyphIndex;
				GlyphLoader.GlyphBase glyphData = glyphLoader.Glyphs[glyphIndex];
				if (glyphData != null && verticalMetrics != null)
				{
					originY = verticalMetrics.GetTopSideBearing(glyphIndex) + glyphData.YMax;
				}
				float distance = (float)(glyph.YPlacement + originY) * scale + position;
				if (glyphData != null && (closedPath || (distance >= 0f && distance < pathLength)))
				{
					AppendTrueTypeGlyphVertical(glyphData, path, scale, (float)(glyph.XPlacement + uprightShift) * scale + offsetX, distance, slant);
				}
				position += scale * glyph.GlyphAdvance;
				glyph = glyph.NextGlyph;
			}
			path.Close();
			return path;
		}

		/// <summary>
		/// Like AppendTrueTypeGlyph, but the tangent angle is turned back by a quarter turn so that
		/// glyphs stand across the path, and the origin is moved only by offset along the turned x
		/// direction, with no half-width correction.
		/// </summary>
		private void AppendTrueTypeGlyphVertical(GlyphLoader.GlyphBase glyph, IPath path, float scale, float offset, float distance, float slant)
		{
			double angle;
			PointF origin = textPath.GetPointAtDistance(distance, out angle);
			angle -= Math.PI / 2;
			float sin = (float)Math.Sin(angle);
			float cos = (float)Math.Cos(angle);
			float slantSin = (float)Math.Sin(angle + slant);
			float slantCos = (float)Math.Cos(angle + slant);
			float originY = origin.Y + sin * offset;
			float originX = origin.X + cos * offset;
			glyph.EnsureLoaded();
			GlyphLoader.ContourRange[] contours = glyph.Contours;
			uint[] onCurve = glyph.OnCurveBits;
			for (int i = 0; i < contours.Length; i++)
			{
				GlyphLoader.ContourRange contour = contours[i];
				int first = contour.startPoint;
				int last = contour.endPoint;
				float px;
				float py;
				if (CoreUtilities.GetBit(onCurve, first))
				{
					px = glyph.GetX(first) * scale;
					py = glyph.GetY(first) * scale;
					first++;
				}
				else if (CoreUtilities.GetBit(onCurve, last))
				{
					px = glyph.GetX(last) * scale;
					py = glyph.GetY(last) * scale;
					last -= 1;
				}
				else
				{
					px = (glyph.GetX(first) + glyph.GetX(last)) * scale / 2f;
					py = (glyph.GetY(first) + glyph.GetY(last)) * scale / 2f;
				}
				float startX = cos * px + slantSin * py + originX;
				float startY = sin * px - slantCos * py + originY;
				path.BeginFigure(new PointF(startX, startY));
				for (int point = first; point <= last; point++)
				{
					px = glyph.GetX(point) * scale;
					py = glyph.GetY(point) * scale;
					float pointX = cos * px + slantSin * py + originX;
					float pointY = sin * px - slantCos * py + originY;
					if (CoreUtilities.GetBit(onCurve, point))
					{
						path.AddLine(new PointF(pointX, pointY));
						continue;
					}
					if (point < last)
					{
						px = glyph.GetX(point + 1) * scale;
						py = glyph.GetY(point + 1) * scale;
						float nextX = cos * px + slantSin * py + originX;
						float nextY = sin * px - slantCos * py + originY;
						if (CoreUtilities.GetBit(onCurve, point + 1))
						{
							path.AddQuadraticBezier(new PointF(pointX, pointY), new PointF(nextX, nextY));
							point++;
						}
						else
						{
							path.AddQuadraticBezier(new PointF(pointX, pointY), new PointF((pointX + nextX) / 2f, (pointY + nextY) / 2f));
						}
						continue;
					}
					path.AddQuadraticBezier(new PointF(pointX, pointY), new PointF(startX, startY));
				}
				path.EndFigure(FigureEnd.Closed);
			}
		}

		/// <summary>
		/// Outline commands come from CFF2 when the font has it, otherwise from CFF through b(cff),
		/// and are built for every glyph, including those later skipped as out of range. The
		/// distance is computed as in AppendTrueTypeGlyphs.
		/// </summary>
		private IPath AppendCffGlyphs(IPath path, GrapeCity.Documents.Text.GlyphRun run, GrapeCity.Documents.Text.Font font, float scale, float position, float baseline, float slant)
		{
			int glyphCount = run.GlyphCount;
			GrapeCity.Documents.Text.FontTables tables = font.CreateFontTables(GrapeCity.Documents.Text.TableTag.CFF, GrapeCity.Documents.Text.TableTag.CFF2);
			GrapeCity.Documents.Text.CffTable cff = tables.CffData;
			CffFont cff2 = tables.Cff2Data;
			GrapeCity.Documents.Text.GlyphInfo glyph = run.FirstGlyph;
			bool rtl = run.RightToLeft;
			for (int i = 0; i < glyphCount; i++)
			{
				FloatPair[] commands;
				if (cff2 != null)
				{
					CffFont.CharString2 charString2 = cff2.CharStrings2[glyph.GlyphIndex];
					commands = charString2.GetCommands(cff2);
				}
				else
				{
					GrapeCity.Documents.Text.CffTable.CharString charString = cff.CharStrings[glyph.GlyphIndex];
					commands = charString.b(cff);
				}
				float start = position;
				float placement = scale * glyph.XPlacement;
				float glyphWidth = scale * glyph.RunIndex;
				if (!rtl)
				{
					position += scale * glyph.GlyphAdvance;
				}
				else
				{
					position -= scale * glyph.GlyphAdvance;
					start -= glyphWidth;
					placement = 0f - placement;
				}
				glyphWidth *= 0.5f;
				float distance = glyphWidth + start + placement;
				if (closedPath || (distance >= 0f && distance < pathLength))
				{
					AppendCffGlyph(commands, path, scale, distance, baseline - scale * glyph.YPlacement, glyphWidth, slant);
				}
				glyph = glyph.NextGlyph;
			}
			path.Close();
			return path;
		}

		/// <summary>
		/// Uses the same origin and transform as AppendTrueTypeGlyph. A FloatRect command is a
		/// cubic curve with its end in First/Second, first control in Width/Height and second
		/// control in X/Y; an Extent adds a line; an Offset2 starts a new figure after closing the
		/// previous one, or dropping it if it has no segments. Any other command type is ignored.
		/// </summary>
		private void AppendCffGlyph(FloatPair[] commands, IPath path, float scale, float distance, float offset, float halfWidth, float slant)
		{
			double angle;
			PointF origin = textPath.GetPointAtDistance(distance, out angle);
			float sin = (float)Math.Sin(angle);
			float cos = (float)Math.Cos(angle);
			float slantSin = (float)Math.Sin(angle + slant);
			float slantCos = (float)Math.Cos(angle + slant);
			float originX = origin.X - sin * offset - cos * halfWidth;
			float originY = origin.Y + cos * offset - sin * halfWidth;
			for (int i = 0; i < commands.Length; i++)
			{
				FloatPair command = commands[i];
				FloatRect curve = command as FloatRect;
				if (curve != null)
				{
					float endX = curve.First * scale;
					float endY = curve.Second * scale;
					float control1X = curve.Width * scale;
					float control1Y = curve.Height * scale;
					float control2X = curve.X * scale;
					float control2Y = curve.Y * scale;
					path.AddBezier(new PointF(cos * control1X + slantSin * control1Y + originX, sin * control1X - slantCos * control1Y + originY), new PointF(cos * control2X + slantSin * control2Y + originX, sin * control2X - slantCos * control2Y + originY), new PointF(cos * endX + slantSin * endY + originX, sin * endX - slantCos * endY + originY));
				}
				else if (command is Extent)
				{
					float lineX = command.First * scale;
					float lineY = command.Second * scale;
					path.AddLine(new PointF(cos * lineX + slantSin * lineY + originX, sin * lineX - slantCos * lineY + originY));
				}
				else if (command is Offset2)
				{
					if (path.FigureStarted)
					{
						if (path.FigureHasSegments)
						{
							path.EndFigure(FigureEnd.Closed);
						}
						else
						{
							path.CancelFigure();
						}
					}
					float moveX = command.First * scale;
					float moveY = command.Second * scale;
					path.BeginFigure(new PointF(cos * moveX + slantSin * moveY + originX, sin * moveX - slantCos * moveY + originY));
				}
			}
			// Closes the last figure, or cancels it when it has no segments, so that no open
			// figure is left in the path.
			if (path.FigureStarted)
			{
				if (path.FigureHasSegments)
				{
					path.EndFigure(FigureEnd.Closed);
				}
				else
				{
					path.CancelFigure();
				}
			}
		}

		/// <summary>
		/// The glyph top starts from CFF2 Top or CFF YMax. A VORG table replaces it with the
		/// vertical origin; otherwise vmtx adds the top side bearing; with neither table it becomes
		/// the typo ascender. Distance and cross offset follow AppendTrueTypeGlyphsVertical.
		/// </summary>
		private IPath AppendCffGlyphsVertical(IPath path, GrapeCity.Documents.Text.GlyphRun run, GrapeCity.Documents.Text.Font font, float scale, float offsetX, float position, float slant)
		{
			int glyphCount = run.GlyphCount;
			GrapeCity.Documents.Text.FontTables tables = font.CreateFontTables(GrapeCity.Documents.Text.TableTag.CFF, GrapeCity.Documents.Text.TableTag.CFF2, GrapeCity.Documents.Text.TableTag.VORG, GrapeCity.Documents.Text.TableTag.vmtx);
			GrapeCity.Documents.Text.CffTable cff = tables.CffData;
			CffFont cff2 = tables.Cff2Data;
			VerticalOriginTable verticalOrigins = tables.VorgData;
			VerticalMetricsTable verticalMetrics = tables.VmtxData;
			GrapeCity.Documents.Text.GlyphInfo glyph = run.FirstGlyph;
			int uprightShift = 0;
			for (int i = 0; i < glyphCount; i++)
			{
				if ((glyph.Flags & GrapeCity.Documents.Text.GlyphFlags.EmulatedUpright) != 0)
				{
					uprightShift = -glyph.ClusterIndex / 2;
				}
				ushort glyphIndex = glyph.GlyphIndex;
				FloatPair[] commands;
				float originY;
				if (cff2 != null)
				{
					CffFont.CharString2 charString2 = cff2.CharStrings2[glyphIndex];
					commands = charString2.GetCommands(cff2);
					originY = charString2.Top;
				}
				else
				{
					GrapeCity.Documents.Text.CffTable.CharString charString = cff.CharStrings[glyphIndex];
					commands = charString.b(cff);
					originY = charString.YMax;
				}
				if (verticalOrigins != null)
				{
					originY = verticalOrigins.GetOriginY(glyphIndex);
				}
				else if (verticalMetrics != null)
				{
					originY += verticalMetrics.GetTopSideBearing(glyphIndex);
				}
				else
				{
					originY = font.TypoAscenderValue;
				}
				float distance = (glyph.YPlacement + originY) * scale + position;
				if (closedPath || (distance >= 0f && distance < pathLength))
				{
					AppendCffGlyphVertical(commands, path, scale, (float)(glyph.XPlacement + uprightShift) * scale + offsetX, distance, slant);
				}
				position += scale * glyph.GlyphAdvance;
				glyph = glyph.NextGlyph;
			}
			path.Close();
			return path;
		}

		/// <summary>
		/// Vertical counterpart of AppendCffGlyph: the tangent is turned back a quarter turn and
		/// the origin moves by offset only, and the command handling is the same.
		/// </summary>
		private void AppendCffGlyphVertical(FloatPair[] commands, IPath path, float scale, float offset, float distance, float slant)
		{
			double angle;
			PointF origin = textPath.GetPointAtDistance(distance, out angle);
			angle -= Math.PI / 2;
			float sin = (float)Math.Sin(angle);
			float cos = (float)Math.Cos(angle);
			float slantSin = (float)Math.Sin(angle + slant);
			float slantCos = (float)Math.Cos(angle + slant);
			float originY = origin.Y + sin * offset;
			float originX = origin.X + cos * offset;
			for (int i = 0; i < commands.Length; i++)
			{
				FloatPair command = commands[i];
				FloatRect curve = command as FloatRect;
				if (curve != null)
				{
					float endX = curve.First * scale;
					float endY = curve.Second * scale;
					float control1X = curve.Width * scale;
					float control1Y = curve.Height * scale;
					float control2X = curve.X * scale;
					float control2Y = curve.Y * scale;
					path.AddBezier(new PointF(cos * control1X + slantSin * control1Y + originX, sin * control1X - slantCos * control1Y + originY), new PointF(cos * control2X + slantSin * control2Y + originX, sin * control2X - slantCos * control2Y + originY), new PointF(cos * endX + slantSin * endY + originX, sin * endX - slantCos * endY + originY));
				}
				else if (command is Extent)
				{
					float lineX = command.First * scale;
					float lineY = command.Second * scale;
					path.AddLine(new PointF(cos * lineX + slantSin * lineY + originX, sin * lineX - slantCos * lineY + originY));
				}
				else if (command is Offset2)
				{
					if (path.FigureStarted)
					{
						if (path.FigureHasSegments)
						{
							path.EndFigure(FigureEnd.Closed);
						}
						else
						{
							path.CancelFigure();
						}
					}
					float moveX = command.First * scale;
					float moveY = command.Second * scale;
					path.BeginFigure(new PointF(cos * moveX + slantSin * moveY + originX, sin * moveX - slantCos * moveY + originY));
				}
			}
			if (path.FigureStarted)
			{
				if (path.FigureHasSegments)
				{
					path.EndFigure(FigureEnd.Closed);
				}
				else
				{
					path.CancelFigure();
				}
			}
		}
	}
}
