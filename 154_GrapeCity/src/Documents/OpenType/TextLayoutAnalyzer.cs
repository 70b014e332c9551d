/*
 * Builds a text layout model from a PDF page or operator list. The content is walked through
 * either `CollectOperators` or the nested `PageTextCollector`, and each shown text run is cut into
 * word-like tokens (`TextLine4`). Tokens and images go into `RotatedPage` groups keyed by their
 * rotation angle; painted paths can be recorded in `OperationRecords`. `Process` then runs fixed
 * passes over every group: sort by baseline, optionally drop duplicates, merge nearby tokens with
 * the same style, and optionally tag overlapping text with `Kind` numbers. The analyzer also
 * implements `IAnalysisOptions`, so it supplies default coefficients whenever the caller passes no
 * options.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Numerics;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Layers;
using GrapeCity.Documents.Pdf.Operators;
using GrapeCity.Documents.Pdf.Recognition.Core;
using GrapeCity.Documents.Pdf.Spec;
using PdfFont = GrapeCity.Documents.Pdf.Text.Font;

namespace GrapeCity.Documents.OpenType
{
	/// <summary>
	/// Results live in `TextDirectionGroups` and `OperationRecords`. The explicit
	/// `IAnalysisOptions` members make an instance its own default options.
	/// </summary>
	internal class TextLayoutAnalyzer : IAnalysisOptions
	{
		/// <summary>
		/// A glyph counts as a space if the font flags it so or it maps to a single U+0020
		/// character.
		/// </summary>
		private static bool IsSpaceGlyph(PdfFont.GlyphInfo2 glyph)
		{
			return glyph.IsSpace || glyph.Unicode == " ";
		}

		/// <summary>
		/// Returns the first line whose attributes match `style` within `tolerance`, or null when
		/// none does or the sequence is empty.
		/// </summary>
		private TextLine4 FindMatchingLine(TextAttributes style, IEnumerable<TextLine4> lines, float tolerance)
		{
			return lines.FirstOrDefault((TextLine4 line) => style.SameAs(line.Attributes, tolerance));
		}

		/// <summary>
		/// Returns true for an empty sequence, so callers pair it with `FindMatchingLine` when they
		/// need at least one match.
		/// </summary>
		private bool AllMatchStyle(TextAttributes style, IEnumerable<TextLine4> lines, float tolerance)
		{
			foreach (TextLine4 line in lines)
			{
				if (!style.SameAs(line.Attributes, tolerance))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Appends matches to `result` without clearing it, so the caller must pass a fresh or
		/// empty list.
		/// </summary>
		private void CollectMatching(TextAttributes style, IEnumerable<TextLine4> lines, IList<TextLine4> result, float tolerance)
		{
			foreach (TextLine4 line in lines)
			{
				if (style.SameAs(line.Attributes, tolerance))
				{
					result.Add(line);
				}
			}
		}

		/// <summary>
		/// Counts UTF-16 code units of the mapped text rather than glyphs, so a ligature mapped to
		/// "fi" adds 2. Glyphs with no char or no Unicode add nothing.
		/// </summary>
		private static int CountCharacters(IEnumerable<TextLine4> lines)
		{
			int count = 0;
			foreach (TextLine4 line in lines)
			{
				foreach (Glyph glyph in line)
				{
					if (glyph.Char != null && glyph.Char.Unicode != null)
					{
						count += glyph.Char.Unicode.Length;
					}
				}
			}
			return count;
		}

		/// <summary>
		/// Records a painted or clipping path with its operator name and current transform. The
		/// path state is stored as `CharInfo`, and `Index` ties it to the running operation
		/// counter.
		/// </summary>
		private void AddOperation(ContentStreamRenderer.PathState path, string operatorName, ContentStreamRenderer.GraphicsState state, int index)
		{
			this.OperationRecords.Add(new TextSpan
			{
				CharInfo = path,
				Matrix = state.Transform,
				Text = operatorName,
				Index = index
			});
		}

		/// <summary>
		/// Images are silently skipped when null, when the transform cannot be decomposed, when it
		/// has a zero scale, or when the unit square lands fully outside the page.
		/// </summary>
		private void AddImage(PdfImageBase image, ContentStreamRenderer.GraphicsState state, RectangleF pageBounds, int index)
		{
			if (image == null)
			{
				return;
			}
			DMatrix dmatrix;
			if (!DMatrix.TryCreate(state.Transform, out dmatrix))
			{
				return;
			}
			if (dmatrix.ScaleX == 0f || dmatrix.ScaleY == 0f)
			{
				return;
			}
			// Image space is the unit square, so the flipped transform maps (0,0)-(1,1) onto the
			// image's four corners on the page.
			Matrix3x2 imageMatrix = Matrix3x2.Multiply(ContentStreamRenderer.FlipMatrix, state.Transform);
			Quadrilateral corners = imageMatrix.Transform(new RectangleF(0f, 0f, 1f, 1f));
			if (!FloatCompare.Intersects(pageBounds, corners))
			{
				return;
			}
			// `Rotation` may be negative; adding 2π keeps angles in [0, 2π), so -π/2 becomes 3π/2
			// and can match a group built from a positive angle.
			float angle = dmatrix.Rotation;
			if (angle < 0f)
			{
				angle = 6.2831855f + angle;
			}
			Matrix3x2 rotation = Matrix3x2.CreateRotation(-angle);
			// Groups are matched by angle within 0.008726646 rad (about half a degree). The first
			// group within that distance wins, and a new one is created otherwise.
			RotatedPage page = this.TextDirectionGroups.FirstOrDefault((RotatedPage group) => Math.Abs(group.Angle - angle) < 0.008726646f);
			if (page == null)
			{
				page = new RotatedPage(angle);
				this.TextDirectionGroups.Add(page);
			}
			ImageSegment segment = new ImageSegment();
			segment.Order = index;
			segment.Corners = corners;
			segment.Bounds = rotation.Transform(corners).ToRect();
			segment.Image = image;
			segment.Page = page;
			page.Images.Add(segment);
		}

		/// <summary>
		/// Splits one text run into tokens: maximal sequences of non-space glyphs, also cut at any
		/// glyph with a nonzero offset. Each token is measured in the rotated frame of its
		/// direction group and appended to that group's `Lines`.
		/// </summary>
		private void AddTextRun(PdfFont.TextRunBase run, ContentStreamRenderer.GraphicsState state, Matrix3x2 matrix, RectangleF pageBounds, int index, IAnalysisOptions options)
		{
			TextRenderingMode renderMode = state.TextRenderingMode;
			// Clip-only text is never kept. Invisible text is kept only when the options ask for
			// it.
			if (renderMode == TextRenderingMode.Clip || (renderMode == TextRenderingMode.Invisible && !options.IncludeInvisibleText))
			{
				return;
			}
			if (!FloatCompare.Intersects(pageBounds, run.GetQuadrilateral()))
			{
				return;
			}
			DMatrix dmatrix;
			if (!DMatrix.TryCreate(matrix, out dmatrix))
			{
				return;
			}
			if (dmatrix.ScaleX == 0f || dmatrix.ScaleY == 0f)
			{
				return;
			}
			bool vertical = run is PdfFont.VerticalTextRun;
			// Alphas in [0,1] are rounded to bytes: 0.5 gives 127.5 + 0.5 = 128 and truncates to
			// 128, and 1.0 gives 255.
			TextAttributes attributes = new TextAttributes
			{
				FontFace = state.Font,
				HorizontalScale = Math.Abs(dmatrix.ScaleX),
				VerticalScale = Math.Abs(dmatrix.ScaleY),
				RenderMode = renderMode,
				StrokePaint = state.StrokeColor,
				StrokePaintIndex = (byte)(state.StrokeAlpha * 255f + 0.5f),
				NonstrokePaint = state.FillColor,
				NonstrokePaintIndex = (byte)(state.FillAlpha * 255f + 0.5f)
			};
			// Same [0, 2π) normalization as for images, so text and images with the same
			// orientation share a group.
			float angle = dmatrix.Rotation;
			if (angle < 0f)
			{
				angle = 6.2831855f + angle;
			}
			if (vertical)
			{
				// Vertical runs advance down the page, so a quarter turn plus the skew is added.
				// Wrapping back below 2π keeps the angle comparable with horizontal groups.
				angle += 1.5707964f + dmatrix.SkewX;
				if (angle > 6.283185307179586)
				{
					angle -= 6.2831855f;
				}
			}
			Matrix3x2 rotation = Matrix3x2.CreateRotation(-angle);
			// One shared `rotation` un-rotates every token of this run, so within a group X runs
			// along the text and Y across it.
			RotatedPage page = this.TextDirectionGroups.FirstOrDefault((RotatedPage group) => Math.Abs(group.Angle - angle) < 0.008726646f);
			if (page == null)
			{
				page = new RotatedPage(angle);
				this.TextDirectionGroups.Add(page);
			}
			float offset = 0f;
			int pos = 0;
			TextLine4 previous = null;
			// `offset` is the pen position along the run in text space. It accumulates advance
			// plus offset of every position, spaces included, so token origins stay aligned with
			// the run.
			while (pos < run.Count)
			{
				bool spaced = false;
				// Leading null glyphs and spaces are consumed without creating glyphs. `spaced`
				// becomes true if at least one real space glyph was passed.
				while (pos < run.Count && (run[pos].Glyph == null || TextLayoutAnalyzer.IsSpaceGlyph(run[pos].Glyph)))
				{
					PdfFont.GlyphPosition position = run[pos];
					if (position.Glyph != null)
					{
						if (!TextLayoutAnalyzer.IsSpaceGlyph(position.Glyph))
						{
							break;
						}
						spaced = true;
					}
					offset += run[pos].Advance + run[pos].Offset;
					pos++;
				}
				if (pos >= run.Count)
				{
					break;
				}
				// The previous token's `IsSynthetic` records whether a space separated it from
				// this token. A token cut only by a nonzero offset gets false.
				if (previous != null)
				{
					previous.IsSynthetic = spaced;
				}
				TextLine4 line = new TextLine4();
				line.IsSpaced = spaced;
				Matrix3x2 lineMatrix;
				if (vertical)
				{
					// For vertical text the token origin moves along Y. Its transform is rotated
					// -π/2 about the pen point so glyphs read along the column.
					lineMatrix = Matrix3x2.Multiply(new Matrix3x2(1f, 0f, 0f, 1f, 0f, offset), matrix);
					line.Transform = Matrix3x2.CreateRotation(-1.5707964f, new Vector2(offset, 0f));
					line.Transform = Matrix3x2.Multiply(line.Transform, matrix);
				}
				else
				{
					lineMatrix = Matrix3x2.Multiply(new Matrix3x2(1f, 0f, 0f, 1f, offset, 0f), matrix);
					line.Transform = lineMatrix;
				}
				line.Id = index;
				line.Attributes = attributes;
				// The token origin is mapped to the page, then into the group's frame. Its Y
				// becomes `Top`, which is the key for baseline sorting and merging.
				PointF origin = lineMatrix.Transform(0f, 0f);
				PointF rotatedOrigin = rotation.Transform(origin);
				line.Top = rotatedOrigin.Y;
				line.ColumnBox.X = rotatedOrigin.X;
				float x = rotatedOrigin.X;
				// Min/max start at ±float.MaxValue so the first glyph always sets them. A token
				// always has at least one glyph here, so they never stay unset.
				float lineTop = 3.4028235E+38f;
				float lineBottom = -3.4028235E+38f;
				RectangleF fontBounds = line.Attributes.FontFace.RenderBounds;
				float columnTop = 3.4028235E+38f;
				float columnBottom = -3.4028235E+38f;
				// Consumes consecutive non-space glyphs. Each glyph's box is built from its
				// font-unit bounds scaled by the matrix scales and placed relative to the running
				// pen X.
				while (pos < run.Count && (run[pos].Glyph != null && !TextLayoutAnalyzer.IsSpaceGlyph(run[pos].Glyph)))
				{
					PdfFont.GlyphPosition position = run[pos];
					Glyph glyph = new Glyph();
					glyph.Char = position.Glyph;
					RectangleF glyphBounds = position.Glyph.GlyphBounds;
					PointF next;
					if (vertical)
					{
						next = rotation.Transform(matrix.Transform(0f, offset + position.Advance));
						offset += position.Advance + position.Offset;
						glyph.Box.X = x + (position.Glyph.Ascent - glyphBounds.Top) * attributes.VerticalScale;
						glyph.Box.Y = rotatedOrigin.Y + (position.Glyph.VerticalOrigin - glyphBounds.Right) * attributes.HorizontalScale;
						glyph.Box.Width = glyphBounds.Height * attributes.VerticalScale;
						glyph.Box.Height = glyphBounds.Width * attributes.HorizontalScale;
						columnTop = Math.Min(columnTop, glyph.Box.Top);
						columnBottom = Math.Max(columnBottom, glyph.Box.Bottom);
					}
					else
					{
						next = rotation.Transform(matrix.Transform(offset + position.Advance, 0f));
						offset += position.Advance + position.Offset;
						glyph.Box.X = x + glyphBounds.Left * attributes.HorizontalScale;
						glyph.Box.Y = rotatedOrigin.Y - glyphBounds.Top * attributes.VerticalScale;
						glyph.Box.Width = glyphBounds.Width * attributes.HorizontalScale;
						glyph.Box.Height = glyphBounds.Height * attributes.VerticalScale;
					}
					// `Spacing` is the pen distance to the next glyph in group coordinates, later
					// adjusted by merges to absorb gaps between tokens.
					glyph.Spacing = next.X - x;
					x = next.X;
					lineTop = Math.Min(lineTop, glyph.Box.Top);
					lineBottom = Math.Max(lineBottom, glyph.Box.Bottom);
					line.Add(glyph);
					pos++;
					// The glyph has been added, but a nonzero offset shifts the following glyph,
					// so the token ends and the next glyph begins a new token at the shifted
					// position.
					if (position.Offset != 0f)
					{
						break;
					}
				}
				// Horizontal tokens take their column height from the font's render bounds, so
				// every token of one font and size gets the same band. Vertical tokens use the
				// actual glyph extent.
				if (vertical)
				{
					line.ColumnBox.Y = columnTop;
					line.ColumnBox.Height = columnBottom - columnTop;
				}
				else
				{
					line.ColumnBox.Y = rotatedOrigin.Y - fontBounds.Top * attributes.VerticalScale;
					line.ColumnBox.Height = fontBounds.Height * attributes.VerticalScale;
				}
				// `ColumnBox` spans the pen travel, while `LineBox` spans the ink of the first to
				// last glyph. Merges and overlay detection use different boxes.
				line.ColumnBox.Width = x - line.ColumnBox.X;
				line.LineBox.X = line[0].Box.X;
				line.LineBox.Y = lineTop;
				line.LineBox.Width = line[line.Count - 1].Box.Right - line.LineBox.X;
				line.LineBox.Height = lineBottom - lineTop;
				line.Page = page;
				page.Lines.Add(line);
				previous = line;
			}
		}

		/// <summary>
		/// Walks an already parsed operator list, tracking optional-content visibility on
		/// `markedContent` and recursing into form XObjects with the same stack. `index` is shared
		/// by reference, so numbering continues across nested forms.
		/// </summary>
		private void CollectOperators(IList<OperatorBase> operators, RectangleF pageBounds, ref int index, IAnalysisOptions options, MarkedContentStack markedContent)
		{
			// In this path, image collection is gated by `DetectRotation`, the same option
			// `PageTextCollector.OnImage` checks.
			bool detectImages = options.DetectRotation;
			bool detectPaths = options.DetectPaths;
			bool visible = true;
			foreach (OperatorBase operatorBase in operators)
			{
				BeginLayer beginLayer = operatorBase as BeginLayer;
				if (beginLayer != null)
				{
					markedContent.Push((OptionalContentIdentifier)beginLayer.Layer, beginLayer.Active);
					// Visibility is recomputed only when a layer scope opens or a marked-content
					// scope closes. A plain marker push does not change it.
					visible = (markedContent.currentScope == null || markedContent.currentScope.IsVisible);
				}
				else
				{
					BeginMarkedContentWithParams beginMarkedContentWithParams = operatorBase as BeginMarkedContentWithParams;
					if (beginMarkedContentWithParams != null)
					{
						markedContent.PushMarker();
					}
					else
					{
						EndMarkedContent endMarkedContent = operatorBase as EndMarkedContent;
						if (endMarkedContent != null)
						{
							markedContent.Pop();
							visible = (markedContent.currentScope == null || markedContent.currentScope.IsVisible);
						}
						else
						{
							ShowTextBase showTextBase = operatorBase as ShowTextBase;
							if (showTextBase != null)
							{
								if (visible)
								{
									this.AddTextRun(showTextBase.Font, showTextBase.TextState, showTextBase.TextState.BuildMatrix(), pageBounds, index, options);
								}
								// The counter advances for every show-text operator, hidden or
								// not, so token `Id`s reflect content order. Images and paths
								// reuse the current value without advancing it.
								index++;
							}
							else
							{
								DoFormXObject doFormXObject = operatorBase as DoFormXObject;
								if (doFormXObject == null)
								{
									DoImage doImage = operatorBase as DoImage;
									if (doImage == null)
									{
										DoImageWrapper doImageWrapper = operatorBase as DoImageWrapper;
										if (doImageWrapper == null)
										{
											PathOperator pathOperator = operatorBase as PathOperator;
											if (pathOperator != null)
											{
												if (visible && detectPaths)
												{
													this.AddOperation(pathOperator.BoundsCalculator, pathOperator.Name, pathOperator.PaintState, index);
												}
											}
										}
										else if (detectImages && visible)
										{
											this.AddImage(doImageWrapper.imageHandler, doImageWrapper.GraphicsState, pageBounds, index);
										}
									}
									else if (detectImages && visible)
									{
										this.AddImage(doImage.imageObject, doImage.GraphicsState, pageBounds, index);
									}
								}
								else if (visible)
								{
									// Hidden forms are skipped entirely, including their text,
									// which then does not advance `index`.
									this.CollectOperators(doFormXObject.Operators, pageBounds, ref index, options, markedContent);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Within each group, removes one token of every pair with similar scales whose column
		/// boxes overlap beyond `CoefDuplicateTokens`. The removed one is the token whose own area
		/// is more covered, so the smaller one goes.
		/// </summary>
		private void RemoveDuplicates(TextLayoutAnalyzer.TokenComparer comparer)
		{
			float coefDuplicateTokens = comparer.Options.CoefDuplicateTokens;
			float coefPrecision = comparer.Options.CoefPrecision;
			foreach (RotatedPage page in this.TextDirectionGroups)
			{
				int i = 0;
				while (i < page.Lines.Count)
				{
					TextLine4 line = page.Lines[i];
					RectangleF box = line.ColumnBox;
					int j = i + 1;
					while (j < page.Lines.Count)
					{
						TextLine4 other = page.Lines[j];
						// Scales must differ by less than `CoefPrecision` times the smaller scale.
						// With scales 10 and 12 and 0.25, the limit is 2.5, so they compare.
						if (Math.Abs(line.Attributes.VerticalScale - other.Attributes.VerticalScale) < Math.Min(line.Attributes.VerticalScale, other.Attributes.VerticalScale) * coefPrecision && Math.Abs(line.Attributes.HorizontalScale - other.Attributes.HorizontalScale) < Math.Min(line.Attributes.HorizontalScale, other.Attributes.HorizontalScale) * coefPrecision)
						{
							RectangleF otherBox = page.Lines[j].ColumnBox;
							RectangleF intersection = RectangleF.Intersect(box, otherBox);
							float area = intersection.Width * intersection.Height;
							// Each ratio is the overlap share of that token's own box. Inner
							// 100-area box inside a 200-area box gives ratio 1.0 and otherRatio
							// 0.5.
							float ratio = area / (box.Width * box.Height);
							float otherRatio = area / (otherBox.Width * otherBox.Height);
							if (ratio > coefDuplicateTokens || otherRatio > coefDuplicateTokens)
							{
								// If token i is more covered, the scan stops early and token i is
								// removed below. Otherwise, including ties, token j is removed and
								// j is not advanced because the list shifted.
								if (ratio > otherRatio)
								{
									break;
								}
								page.Lines.RemoveAt(j);
								continue;
							}
						}
						j++;
					}
					// j stops short of the end only through the break above, which marks token i
					// as the duplicate. After removing it, i stays put so the next token slides
					// into place.
					if (j < page.Lines.Count)
					{
						page.Lines.RemoveAt(i);
					}
					else
					{
						i++;
					}
				}
			}
		}

		/// <summary>
		/// Relies on the baseline sort from `Process`: tokens on one row are adjacent and left to
		/// right, so scanning stops at the first token whose `Top` is too far off.
		/// </summary>
		private void MergeTokens(TextLayoutAnalyzer.TokenComparer comparer)
		{
			float coefPrecision = comparer.Options.CoefPrecision;
			float coefTokenization = comparer.Options.CoefTokenization;
			foreach (RotatedPage page in this.TextDirectionGroups)
			{
				for (int i = 0; i < page.Lines.Count - 1; i++)
				{
					TextLine4 line = page.Lines[i];
					RectangleF columnBox = line.ColumnBox;
					int j = i + 1;
					while (j < page.Lines.Count)
					{
						TextLine4 next = page.Lines[j];
						float minHorzScale = Math.Min(line.Attributes.HorizontalScale, next.Attributes.HorizontalScale);
						float minVertScale = Math.Min(line.Attributes.VerticalScale, next.Attributes.VerticalScale);
						// With `CoefPrecision` 0.25 and a minimum vertical scale of 12, tops may
						// differ by at most 3.
						if (Math.Abs(line.Top - next.Top) > coefPrecision * minVertScale)
						{
							break;
						}
						if (!line.Attributes.SameAs(next.Attributes, coefPrecision))
						{
							j++;
						}
						else
						{
							float left = columnBox.Left;
							float right = columnBox.Right;
							float x = next.ColumnBox.X;
							// Merges only when the next token starts right of this token's left
							// edge and before the right edge plus `CoefTokenization` times the
							// smaller horizontal scale. With 0.08 and 12, the gap must stay under
							// 0.96.
							if (x <= left || x - right >= coefTokenization * minHorzScale)
							{
								j++;
							}
							else
							{
								float gap = x - right;
								// The gap is folded into glyph spacing so summed spacings still
								// match the merged width. A positive gap widens the last glyph of
								// `line`, and an overlap shrinks the first glyph of `next`.
								if (gap > 0f)
								{
									line[line.Count - 1].Spacing += gap;
								}
								else
								{
									next[0].Spacing += gap;
								}
								line.AddRange(next);
								float top = Math.Min(columnBox.Top, next.ColumnBox.Top);
								float bottom = Math.Max(columnBox.Bottom, next.ColumnBox.Bottom);
								line.ColumnBox.Y = top;
								line.ColumnBox.Height = bottom - top;
								line.ColumnBox.Width = next.ColumnBox.Right - line.ColumnBox.Left;
								top = Math.Min(line.LineBox.Top, next.LineBox.Top);
								bottom = Math.Max(line.LineBox.Bottom, next.LineBox.Bottom);
								line.LineBox.Y = top;
								line.LineBox.Height = bottom - top;
								line.LineBox.Width = next.LineBox.Right - line.LineBox.Left;
								line.Id = Math.Min(line.Id, next.Id);
								page.Lines.RemoveAt(j);
								columnBox = line.ColumnBox;
								// The merged token inherits the follower's space flag, since the
								// merged token now ends where `next` ended. `columnBox` was
								// refreshed above so the next candidate is tested against the
								// grown box.
								line.IsSynthetic = next.IsSynthetic;
							}
						}
					}
				}
			}
			// After merging, every image is flagged if its corners overlap any token column in any
			// direction group. The search stops at the first hit.
			foreach (RotatedPage imagePage in this.TextDirectionGroups)
			{
				foreach (ImageSegment image in imagePage.Images)
				{
					Quadrilateral corners = image.Corners;
					bool intersects = false;
					foreach (RotatedPage textPage in this.TextDirectionGroups)
					{
						foreach (TextLine4 textLine in textPage.Lines)
						{
							if (FloatCompare.Overlaps(corners, textLine.GetColumnQuad()))
							{
								intersects = true;
								break;
							}
						}
						if (intersects)
						{
							break;
						}
					}
					if (intersects)
					{
						image.Flags |= ImageFlags.IntersectsWithText;
					}
				}
			}
		}

		/// <summary>
		/// Finds tokens whose line boxes overlap horizontally and vertically, builds a neighbor
		/// graph, and assigns `Kind` numbers per text style until every overlapping pair is
		/// resolved. Numbering restarts at 1 for each direction group.
		/// </summary>
		private void DetectOverlays(TextLayoutAnalyzer.TokenComparer comparer)
		{
			float precision = comparer.Options.CoefPrecision;
			float coefHorzOverlay = comparer.Options.CoefHorzOverlay;
			float coefVertOverlay = comparer.Options.CoefVertOverlay;
			TextLayoutAnalyzer.TokenNeighborGraph graph = new TextLayoutAnalyzer.TokenNeighborGraph();
			List<TextLayoutAnalyzer.TokenCluster> clusters = new List<TextLayoutAnalyzer.TokenCluster>();
			foreach (RotatedPage page in this.TextDirectionGroups)
			{
				graph.Clear();
				// Sorting by left edge lets the inner scan break once a token starts further than
				// `maxGap` right of the current token's end, since later tokens start even further
				// right.
				page.Lines.Sort(new Comparison<TextLine4>(comparer.CompareByBoxLeft));
				int i = 0;
				int count = page.Lines.Count;
				while (i < count)
				{
					TextLine4 line = page.Lines[i];
					RectangleF box = line.LineBox;
					// With horizontal scale 10 and `CoefHorzOverlay` 0.1, candidates starting more
					// than 1 unit past the token's right end end the scan.
					float maxGap = line.Attributes.HorizontalScale * coefHorzOverlay;
					int j = i + 1;
					while (j < count)
					{
						TextLine4 other = page.Lines[j];
						RectangleF otherBox = other.LineBox;
						// A negative gap means the other token starts before this one ends.
						float gap = otherBox.Left - box.Right;
						if (gap > maxGap)
						{
							break;
						}
						float minScale = Math.Min(line.Attributes.HorizontalScale, other.Attributes.HorizontalScale);
						// A pair counts only if the horizontal overlap is deeper than the
						// tolerance and the vertical overlap ratio exceeds `CoefVertOverlay`.
						if (gap < -minScale * coefHorzOverlay)
						{
							float overlap = BitFlags.OverlapRatio(box.Top, box.Bottom, otherBox.Top, otherBox.Bottom);
							if (overlap > coefVertOverlay)
							{
								graph.AddNeighborPair(line, other);
							}
						}
						j++;
					}
					i++;
				}
				if (graph.Count > 0)
				{
					// First pass: a token overlapping some same-styled and some differently styled
					// neighbors gets a new kind for its whole style across the group. `k` is not
					// advanced after removal because `graph` shrank.
					int kind = 1;
					int k = 0;
					while (k < graph.Count)
					{
						TextLayoutAnalyzer.TokenNeighbors group = graph[k];
						TextAttributes style = group.Token.Attributes;
						// Both conditions are needed: at least one neighbor shares the style, and
						// not all of them do.
						if (this.FindMatchingLine(style, group.Neighbors, precision) != null && !this.AllMatchStyle(style, group.Neighbors, precision))
						{
							foreach (TextLine4 token in page.Lines)
							{
								if (style.SameAs(token.Attributes, precision))
								{
									token.Kind = kind;
								}
							}
							RemoveGroup(group);
							kind++;
						}
						else
						{
							k++;
						}
					}
					if (graph.Count > 0)
					{
						clusters.Clear();
						for (int l = 0; l < graph.Count; l++)
						{
							TextLayoutAnalyzer.TokenNeighbors group = graph[l];
							TextLayoutAnalyzer.TokenCluster cluster = clusters.FirstOrDefault((TextLayoutAnalyzer.TokenCluster candidate) => candidate.Style.SameAs(group.Token.Attributes, precision));
							if (cluster == null)
							{
								cluster = new TextLayoutAnalyzer.TokenCluster(group.Token.Attributes);
								clusters.Add(cluster);
								// A cluster holds every token of the group with that style, not
								// only the overlapping ones. Its `Rank` is their character count.
								this.CollectMatching(cluster.Style, page.Lines, cluster.Tokens, precision);
								cluster.Rank = TextLayoutAnalyzer.CountCharacters(cluster.Tokens);
							}
							cluster.Groups.Add(group);
						}
						// Clusters are ordered by ascending rank, so the style with the fewest
						// characters gets the next kind first. The loop stops once the graph is
						// empty, and later clusters get no kind.
						clusters.Sort((TextLayoutAnalyzer.TokenCluster x, TextLayoutAnalyzer.TokenCluster y) => Math.Sign(x.Rank - y.Rank));
						int m = 0;
						// Removing a cluster's groups also prunes them from their neighbors' sets,
						// so a cluster whose overlaps are already resolved can empty the graph
						// early.
						while (m < clusters.Count && graph.Count > 0)
						{
							TextLayoutAnalyzer.TokenCluster cluster = clusters[m];
							foreach (TextLine4 token in cluster.Tokens)
							{
								token.Kind = kind;
							}
							foreach (TextLayoutAnalyzer.TokenNeighbors clusterGroup in cluster.Groups)
							{
								RemoveGroup(clusterGroup);
							}
							kind++;
							m++;
						}
					}
				}
			}

			// Drops a token from the graph and removes it from each neighbor's set. Neighbors left
			// with no neighbors are removed too, which keeps every remaining group in at least one
			// pair.
			void RemoveGroup(TextLayoutAnalyzer.TokenNeighbors removed)
			{
				graph.Remove(removed);
				foreach (TextLine4 neighbor in removed.Neighbors)
				{
					TextLayoutAnalyzer.TokenNeighbors neighborGroup = graph.FirstOrDefault((TextLayoutAnalyzer.TokenNeighbors candidate) => candidate.Token == neighbor);
					neighborGroup.Neighbors.Remove(removed.Token);
					if (neighborGroup.Neighbors.Count <= 0)
					{
						graph.Remove(neighborGroup);
					}
				}
			}
		}

		/// <summary>
		/// Runs the passes in a fixed order and reports progress 0, 1 and 2 after each completed
		/// pass. Skipped passes report nothing.
		/// </summary>
		private void Process(IAnalysisOptions options, ProgressCallback progress)
		{
			TextLayoutAnalyzer.TokenComparer comparer = new TextLayoutAnalyzer.TokenComparer(options);
			foreach (RotatedPage page in this.TextDirectionGroups)
			{
				// Baseline order is needed by `MergeTokens` for its early break. `DetectOverlays`
				// later re-sorts by left edge, leaving that order in place.
				page.Lines.Sort(new Comparison<TextLine4>(comparer.CompareByBaseline));
			}
			if (options.RemoveDuplicatesEnabled)
			{
				this.RemoveDuplicates(comparer);
				if (progress != null)
				{
					progress(this, 0);
				}
			}
			this.MergeTokens(comparer);
			if (progress != null)
			{
				progress(this, 1);
			}
			if (options.DetectOverlaysEnabled)
			{
				this.DetectOverlays(comparer);
				if (progress != null)
				{
					progress(this, 2);
				}
			}
		}

		/// <summary>
		/// Builds a new analyzer holding only groups for which `Filter` returns non-null.
		/// `OperationRecords` are not carried over.
		/// </summary>
		public TextLayoutAnalyzer FilterByArea(RectangleF area)
		{
			TextLayoutAnalyzer result = new TextLayoutAnalyzer();
			foreach (RotatedPage page in this.TextDirectionGroups)
			{
				RotatedPage filtered = page.Filter(area);
				if (filtered != null)
				{
					result.TextDirectionGroups.Add(filtered);
				}
			}
			return result;
		}

		/// <summary>
		/// Copies each direction group through `RotatedPage.Clone`. `OperationRecords` start empty
		/// in the copy.
		/// </summary>
		public TextLayoutAnalyzer Clone()
		{
			TextLayoutAnalyzer result = new TextLayoutAnalyzer();
			foreach (RotatedPage page in this.TextDirectionGroups)
			{
				result.TextDirectionGroups.Add(page.Clone());
			}
			return result;
		}

		/// <summary>
		/// Analyzes a parsed operator list. Null options fall back to the new analyzer's built-in
		/// defaults, and the operation counter starts at 0.
		/// </summary>
		public static TextLayoutAnalyzer Analyze(IList<OperatorBase> operators, RectangleF pageBounds, IAnalysisOptions options = null, ProgressCallback progress = null)
		{
			TextLayoutAnalyzer result = new TextLayoutAnalyzer();
			int index = 0;
			MarkedContentStack markedContent = new MarkedContentStack();
			// `index` is passed by reference so nested form recursion continues one numbering.
			result.CollectOperators(operators, pageBounds, ref index, (options != null) ? options : result, markedContent);
			result.Process((options != null) ? options : result, progress);
			return result;
		}

		/// <summary>
		/// Parses the page content stream with `PageTextCollector`, which feeds tokens, images and
		/// paths into the new analyzer. Page bounds are the render size at the given DPIs, starting
		/// at the origin.
		/// </summary>
		public static TextLayoutAnalyzer AnalyzePage(Page page, ViewState viewState, float graphicsDpi, float renderDpi, ErrorMode errorMode, bool trackPositions, IAnalysisOptions options = null, ProgressCallback progress = null)
		{
			TextLayoutAnalyzer result = new TextLayoutAnalyzer();
			Stream stream = null;
			try
			{
				stream = page.GetStream();
				if (stream != null)
				{
					ContentStreamParser2 parser = new ContentStreamParser2(page.Doc, stream, false, page.Resources);
					Matrix3x2 userToDeviceMatrix = page.GetUserToDeviceMatrix(graphicsDpi, renderDpi, false);
					SizeF renderSize = page.GetRenderSize(graphicsDpi, renderDpi);
					RectangleF pageBounds = new RectangleF(0f, 0f, renderSize.Width, renderSize.Height);
					if (options == null)
					{
						options = result;
					}
					new TextLayoutAnalyzer.PageTextCollector(parser, userToDeviceMatrix, page.Resources, result, pageBounds, errorMode, options, viewState, trackPositions).Initialize();
				}
			}
			catch (Exception value)
			{
				// Failures are logged as warnings and rethrown only in `ErrorMode.Throw`.
				// Otherwise analysis continues with whatever was collected before the error.
				EldeRaDocument.ParserLog?.AddItem(new GrapeCity.Documents.Pdf.Log.LogEntryException(GrapeCity.Documents.Pdf.Log.LogEntrySeverity.Warning, "Exception occurs when getting a page content stream.", value));
				if (errorMode == ErrorMode.Throw)
				{
					throw;
				}
			}
			finally
			{
				if (stream != null)
				{
					stream.Dispose();
				}
			}
			// `Process` runs even when the stream was null or parsing failed, so the result may be
			// empty but is always processed.
			result.Process((options != null) ? options : result, progress);
			return result;
		}

		/// <summary>
		/// Built-in defaults used when no options object is supplied. The values equal the matching
		/// public `Default*` constants.
		/// </summary>
		float IAnalysisOptions.CoefDuplicateTokens
		{
			get
			{
				return 0.85f;
			}
		}

		float IAnalysisOptions.CoefVertOverlay
		{
			get
			{
				return 0.12f;
			}
		}

		float IAnalysisOptions.CoefHorzOverlay
		{
			get
			{
				return 0.1f;
			}
		}

		float IAnalysisOptions.CoefPrecision
		{
			get
			{
				return 0.25f;
			}
		}

		float IAnalysisOptions.CoefTokenization
		{
			get
			{
				return 0.08f;
			}
		}

		bool IAnalysisOptions.DetectRotation
		{
			get
			{
				return true;
			}
		}

		bool IAnalysisOptions.DetectPaths
		{
			get
			{
				return false;
			}
		}

		bool IAnalysisOptions.IncludeInvisibleText
		{
			get
			{
				return true;
			}
		}

		bool IAnalysisOptions.DetectOverlaysEnabled
		{
			get
			{
				return true;
			}
		}

		bool IAnalysisOptions.RemoveDuplicatesEnabled
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Public default constants, which are not read by the analysis code in this class.
		/// </summary>
		public const float DefaultPrecision = 0.25f;

		public const float DefaultTokenization = 0.08f;

		public const bool DefaultDetectDuplicates = true;

		public const bool DefaultSkipRotatedText = false;

		public const float DefaultDuplicateTokens = 0.85f;

		public const float DefaultHorzOverlay = 0.1f;

		public const float DefaultVertOverlay = 0.12f;

		public const bool DefaultKeepInvisibleText = true;

		public const float DefaultRotationTolerance = 0.1f;

		/// <summary>
		/// One entry per distinct text or image orientation. Each holds its tokens and images in
		/// coordinates un-rotated by that angle.
		/// </summary>
		public readonly List<RotatedPage> TextDirectionGroups = new List<RotatedPage>();

		/// <summary>
		/// Path operations recorded only when `DetectPaths` is on, which the built-in defaults
		/// leave off.
		/// </summary>
		public readonly List<TextSpan> OperationRecords = new List<TextSpan>();

		/// <summary>
		/// Same tolerance as the literal used when matching direction groups.
		/// </summary>
		public const float DefaultAngleToleranceRadians = 0.008726646f;

		public const string DefaultPlaceholder = "?";

		/// <summary>
		/// Entries 0 to 2 line up with the progress values 0 to 2 passed by `Process`.
		/// </summary>
		public static readonly Tuple<string, string>[] StageDescriptions = new Tuple<string, string>[]
		{
			new Tuple<string, string>("Initialized", "Text tokens are created from PDF operators"),
			new Tuple<string, string>("Tokens merged", "Nearest text tokens with same formatting are merged"),
			new Tuple<string, string>("Overlays detected", "Overlay text tokens are separated")
		};

		/// <summary>
		/// One graph node: a token plus the set of tokens it overlaps. The `HashSet` ignores
		/// duplicate pairs.
		/// </summary>
		private class TokenNeighbors
		{
			public TokenNeighbors(TextLine4 token)
			{
				this.Token = token;
			}

			public readonly TextLine4 Token;

			public readonly HashSet<TextLine4> Neighbors = new HashSet<TextLine4>();
		}

		/// <summary>
		/// Keyed by the token itself, so each token has at most one node.
		/// </summary>
		private class TokenNeighborGraph : KeyedCollection<TextLine4, TextLayoutAnalyzer.TokenNeighbors>
		{
			protected override TextLine4 GetKeyForItem(TextLayoutAnalyzer.TokenNeighbors item)
			{
				return item.Token;
			}

			/// <summary>
			/// Adds the pair in both directions, creating nodes on demand. The relation is kept
			/// symmetric, which `RemoveGroup` relies on.
			/// </summary>
			public void AddNeighborPair(TextLine4 first, TextLine4 second)
			{
				TextLayoutAnalyzer.TokenNeighbors neighbors;
				if (this.Dictionary == null || !this.Dictionary.TryGetValue(first, out neighbors))
				{
					neighbors = new TextLayoutAnalyzer.TokenNeighbors(first);
					base.Add(neighbors);
				}
				neighbors.Neighbors.Add(second);
				if (!this.Dictionary.TryGetValue(second, out neighbors))
				{
					neighbors = new TextLayoutAnalyzer.TokenNeighbors(second);
					base.Add(neighbors);
				}
				neighbors.Neighbors.Add(first);
			}

			/// <summary>
			/// Sorts the nodes in place through the backing list.
			/// </summary>
			public void SortGroups(Comparison<TextLayoutAnalyzer.TokenNeighbors> comparison)
			{
				((List<TextLayoutAnalyzer.TokenNeighbors>)this.Items).Sort(comparison);
			}
		}

		/// <summary>
		/// Tokens of one style with the graph nodes that style owns. `Rank` orders clusters.
		/// </summary>
		private class TokenCluster
		{
			public TokenCluster(TextAttributes style)
			{
				this.Style = style;
			}

			public readonly TextAttributes Style;

			public readonly List<TextLine4> Tokens = new List<TextLine4>();

			public readonly List<TextLayoutAnalyzer.TokenNeighbors> Groups = new List<TextLayoutAnalyzer.TokenNeighbors>();

			/// <summary>
			/// Total characters of `Tokens`, computed by `CountCharacters`.
			/// </summary>
			public int Rank;
		}

		/// <summary>
		/// Comparison helpers over tokens, using `Options.CoefPrecision` for row tolerance.
		/// </summary>
		private class TokenComparer
		{
			public TokenComparer(IAnalysisOptions options)
			{
				this.Options = options;
			}

			public int CompareByBoxLeft(TextLine4 x, TextLine4 y)
			{
				return Math.Sign(x.LineBox.X - y.LineBox.X);
			}

			public int CompareByLeft(TextLine4 x, TextLine4 y)
			{
				return Math.Sign(x.ColumnBox.X - y.ColumnBox.X);
			}

			/// <summary>
			/// Tops within `CoefPrecision` times the smaller vertical scale count as one row and
			/// are ordered by column X. Tops 100 and 101 with scale 12 give a tolerance of 3, so X
			/// decides.
			/// </summary>
			public int CompareByBaseline(TextLine4 x, TextLine4 y)
			{
				float delta = x.Top - y.Top;
				float minVertScale = Math.Min(x.Attributes.VerticalScale, y.Attributes.VerticalScale);
				if (Math.Abs(delta) < this.Options.CoefPrecision * minVertScale)
				{
					return Math.Sign(x.ColumnBox.X - y.ColumnBox.X);
				}
				return Math.Sign(delta);
			}

			public int CompareByTop(TextLine4 x, TextLine4 y)
			{
				return Math.Sign(x.ColumnBox.Top - y.ColumnBox.Top);
			}

			public readonly IAnalysisOptions Options;
		}

		/// <summary>
		/// Receives rendering callbacks while the parser walks the page and forwards visible text,
		/// images and paths to `Analyzer`. `operationIndex` numbers them in content order.
		/// </summary>
		internal class PageTextCollector : ContentStreamRenderer
		{
			public PageTextCollector(ContentStreamParser parser, Matrix3x2 matrix, PageResources resources, TextLayoutAnalyzer analyzer, RectangleF pageBounds, ErrorMode errorMode, IAnalysisOptions options, ViewState viewState, bool trackPositions) : base(parser, matrix, resources, errorMode, viewState)
			{
				this.Analyzer = analyzer;
				this.pageBounds = pageBounds;
				this.options = options;
				this.trackPositions = trackPositions;
			}

			/// <summary>
			/// Images are recorded only when `DetectRotation` is on and the content is visible, but
			/// the counter advances either way.
			/// </summary>
			protected override void OnImage(PdfName name, PdfImageBase image)
			{
				if (this.options.DetectRotation && base.IsVisible())
				{
					this.Analyzer.AddImage(image, this.State, this.pageBounds, this.operationIndex);
				}
				// A single counter is shared with text and paths, so image and token indexes
				// interleave in content order.
				this.operationIndex++;
			}

			protected override void OnTextArray(PdfArray textArray)
			{
				if (this.graphicsState.Font != null)
				{
					Matrix3x2 matrix = this.graphicsState.BuildMatrix();
					// Glyph positions carry the operator position only when `trackPositions` is
					// set. Otherwise the empty position is used.
					PdfFont.TextRunBase run = this.graphicsState.Font.Layout(this, textArray, true, this.trackPositions ? this.operatorPosition.Clone() : PdfOperatorPosition.Empty);
					if (run != null && run.Count > 0 && base.IsVisible())
					{
						this.Analyzer.AddTextRun(run, this.graphicsState, matrix, this.pageBounds, this.operationIndex, this.options);
					}
				}
				this.operationIndex++;
			}

			/// <summary>
			/// Paint callbacks increment the counter only when they record, unlike text and images.
			/// </summary>
			protected override void Stroke()
			{
				if (!this.options.DetectPaths || !base.IsVisible())
				{
					return;
				}
				this.Analyzer.AddOperation(this.Path.Clone(), "S", this.State, this.operationIndex++);
			}

			protected override void CloseAndStroke()
			{
				if (!this.options.DetectPaths || !base.IsVisible())
				{
					return;
				}
				ContentStreamRenderer.PathState path = this.Path.Clone();
				path.ClosePath();
				this.Analyzer.AddOperation(path, "s", this.State, this.operationIndex++);
			}

			protected override void Fill()
			{
				if (!this.options.DetectPaths || !base.IsVisible())
				{
					return;
				}
				this.Analyzer.AddOperation(this.Path.Clone(), "f", this.State, this.operationIndex++);
			}

			protected override void FillEvenOdd()
			{
				if (!this.options.DetectPaths || !base.IsVisible())
				{
					return;
				}
				this.Analyzer.AddOperation(this.Path.Clone(), "f*", this.State, this.operationIndex++);
			}

			protected override void FillAndStroke()
			{
				if (!this.options.DetectPaths || !base.IsVisible())
				{
					return;
				}
				this.Analyzer.AddOperation(this.Path.Clone(), "B", this.State, this.operationIndex++);
			}

			protected override void FillEvenOddAndStroke()
			{
				if (!this.options.DetectPaths || !base.IsVisible())
				{
					return;
				}
				this.Analyzer.AddOperation(this.Path.Clone(), "B*", this.State, this.operationIndex++);
			}

			protected override void CloseFillAndStroke()
			{
				if (!this.options.DetectPaths || !base.IsVisible())
				{
					return;
				}
				ContentStreamRenderer.PathState path = this.Path.Clone();
				path.ClosePath();
				this.Analyzer.AddOperation(path, "b", this.State, this.operationIndex++);
			}

			protected override void CloseFillAndStrokeEvenOdd()
			{
				if (!this.options.DetectPaths || !base.IsVisible())
				{
					return;
				}
				ContentStreamRenderer.PathState path = this.Path.Clone();
				path.ClosePath();
				this.Analyzer.AddOperation(path, "b*", this.State, this.operationIndex++);
			}

			protected override void EndPath()
			{
			}

			/// <summary>
			/// Clip paths are recorded whenever `DetectPaths` is on, without checking visibility.
			/// </summary>
			protected override void Clip()
			{
				if (!this.options.DetectPaths)
				{
					return;
				}
				this.Analyzer.AddOperation(this.Path.Clone(), "W", this.State, this.operationIndex++);
			}

			protected override void ClipEvenOdd()
			{
				if (!this.options.DetectPaths)
				{
					return;
				}
				this.Analyzer.AddOperation(this.Path.Clone(), "W*", this.State, this.operationIndex++);
			}

			public readonly TextLayoutAnalyzer Analyzer;

			/// <summary>
			/// Starts at 0 for each collector, so indexes are page-relative.
			/// </summary>
			private int operationIndex;

			private RectangleF pageBounds;

			private IAnalysisOptions options;

			private bool trackPositions;
		}
	}
}
