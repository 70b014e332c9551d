/*
 * Builds one line of inline layout. AddBox places boxes left to right and splits or rejects them
 * when width runs out, returning what must go on the next line. Each box's baseline is aligned to
 * the line's, with vertical-align and relative offsets applied, and the line grows when a box
 * overflows its bottom. Sub- and superscripts set flags that MeasureContent, reached through
 * Remeasure, later uses to enlarge the line and move its boxes. Static helpers turn line-height
 * and font-size into twentieths of a point.
 */
#define TRACE
using GrapeCity.QuaveRen.FormattedText.Layout;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.RenderingTree.Components.FormattedText;
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class LineBox : LayoutBox
	{
		/// <summary>
		/// Current line rectangle; it grows when boxes overflow and supplies Size and Location.
		/// </summary>
		private RectangleF inlineBounds;
		/// <summary>
		/// Baseline offset from the line top; it moves down whenever the line grows.
		/// </summary>
		private float firstBaseline;
		private float lineSpacing;
		/// <summary>
		/// The constructor's area, kept unchanged as the reference for vertical placement and
		/// sub/superscript resizing.
		/// </summary>
		private RectangleF boundsHolder;
		private float subShift;
		private float supShift;

		/// <summary>
		/// These back isSuperscript and isSubscript.
		/// </summary>
		private bool skipTop;
		private bool skipBottom;

		private IList<LayoutBox> elements = new List<LayoutBox>();

		public LineBox(RectangleF area, ContainerBox container, LayoutBox firstBox, RenderContext2 context)
			: base(null, container, BoxType.Inline, context)
		{
			inlineBounds = area; // The remaining (used for extending)
			boundsHolder = area;
			// A box that already knows its baseline sets the line's; otherwise the first box's
			// font metrics supply it.
			if (firstBox.Baseline > 0)
				firstBaseline = firstBox.Baseline;
			else
			{
				CssStyle style = firstBox.ComputedStyle();
				FontInfo font = context.Resources.GetFontForStyle(style, firstBox.Content == null? null : firstBox.Content.Element, firstBox.PseudoState, context.MetricsProvider);
				firstBaseline = context.MetricsProvider.GetFontMetrics(font).BaseLine;
			}
			Baseline = firstBaseline;
		}

		public LayoutBox AddBox(LayoutBox box)
		{
			// True while the line is empty, and then the box is accepted even if too wide. On an
			// empty line, a box for which SplitIntoLines returns true is not added, and null is
			// returned.
			bool hasLine = elements.Count == 0;

			// Measuring ?
			if (hasLine && box.SplitIntoLines(hasLine))
				return null;

			PseudoSelectors oldselectors = box.PseudoState;
			// Merging the line's pseudo-state makes style and font reflect it; the old value is
			// restored on rejection and handed to the split remainder.
			box.PseudoState |= PseudoState;

			CssStyle style = box.ComputedStyle();

			// Next x position is the line's left plus the widths already placed, so relative
			// offsets of earlier boxes do not move later ones.
			float left = inlineBounds.Left;

			foreach (LayoutBox el in elements)
			{
				left += el.Size.Width;
			}

			FontInfo boxFont = RenderContext.Resources.GetFontForStyle(style, box.Content == null ? null: box.Content.Element, box.PseudoState, RenderContext.MetricsProvider);

			SizeF originalSize = box.Size;

			LayoutBox hi = null;

			// Can box be split ?
			bool isClipped;
			// Split gets the width still free on the line; hi, when set, replaces the box and is
			// remeasured against its own container.
			LayoutBox nextPart = box.Split(inlineBounds.Right - left, boxFont, hasLine, out isClipped, out hi);
			if (hi != null)
			{
				box = hi;
				box.Measure(box.Container.ChildSize);
			}

			// When the box was not split, nothing carries over and nextPart becomes null.
			if (isClipped)
			{
				if (nextPart != null)
				{
					nextPart.PseudoState = oldselectors;
					box.Measure(Container.MaxSize);
					if (!box.SplitIntoLines(hasLine))
					{
						if (box.Size.Height != originalSize.Height)
						{
							float newHeight = DetermineLineHeight(style, box.Content == null ? null : box.Content.Element, PseudoState);
							if (newHeight < box.Size.Height)
								inlineBounds.Height = box.Size.Height;
							else
								inlineBounds.Height = newHeight;

							firstBaseline = RenderContext.MetricsProvider.GetFontMetrics(boxFont).BaseLine;
							firstBaseline += (inlineBounds.Height - boxFont.Size * 20f) / 2;
							Baseline = firstBaseline;
						}
					}
				}
			}
			else
				nextPart = null;

			// Rejection returns the box itself, unplaced, so the caller can start a new line with
			// it.
			if (left + box.Size.Width > inlineBounds.Right && !hasLine && !isClipped)
			{
				// not enougth place for box
				box.PseudoState = oldselectors;
				return box;
			}


			float y = 0;

			// Only inline boxes are baseline-aligned; any other box goes to the top of the
			// original area.
			if (box.BoxKind == BoxType.Inline)
			{
				float parentHeight = inlineBounds.Height;
				float boxHeight = 0;
				float boxBaseline = 0;
				float shift = 0;

				boxBaseline = box.Baseline;
				if (boxBaseline == 0)
				{
					boxBaseline = RenderContext.MetricsProvider.GetFontMetrics(boxFont).BaseLine;
				}
				// Em height in twentieths of a point, used by sub, super and middle shifts.
				boxHeight = boxFont.Size * 20f;
				shift = 0;

				// not inline-block's measures

				CssValue verticalAlign = style.GetPropertyCssValue("vertical-align");
				if (verticalAlign != null)
				{
					if (verticalAlign is CssLengthValue)
					{
						// A length raises the box: positive values reduce y.
						shift -= ((CssLengthValue)verticalAlign).GetFloatValueEx();
					}
					else
						switch (verticalAlign.CssText)
						{
							case "baseline":
								break;
							case "sub":
								// Subscripts drop half the em height (12pt gives 240, so 120), and
								// subShift keeps the largest. IsOutOfFlow marks a subscript for
								// MeasureContent.
								shift = boxHeight / 2;
								isSubscript = true;
								subShift = (Math.Abs(shift) > SubShift) ? Math.Abs(shift) : SubShift;
								box.IsOutOfFlow = true;
								break;
							case "super":
								// Superscripts mirror this upward, and IsReplaced marks them for
								// MeasureContent.
								shift = -(boxHeight / 2);
								isSuperscript = true;
								box.IsReplaced = true;
								supShift = (Math.Abs(shift) > SupShift) ? Math.Abs(shift) : SupShift;
								break;
							case "top":
								shift = boxBaseline - firstBaseline;
								break;
							case "text-top":
								break;
							case "middle":
								shift = -(box.Size.Height / 2 - boxHeight / 2);
								break;
							case "bottom":
								float span = parentHeight - firstBaseline;
								shift = span - (box.Size.Height - boxBaseline);
								break;
							case "text-bottom":
								break;
						}
				}

				// This puts the box's baseline on the line's. Example: top 0, line baseline 200,
				// box baseline 160 gives y 40; a negative y is clamped to 0.
				y = boundsHolder.Top + firstBaseline - boxBaseline + shift;

				if(y < 0)
				{
					y = 0;
				}

				// Only unshifted boxes grow the line. The overflow is added to height and
				// baseline, and placed boxes move down by it. Example: bottom 300, y 100, height
				// 250 gives a delta of 50.
				if (y + box.Size.Height > inlineBounds.Bottom && shift == 0)
				{
					// increase height
					float delta = y + box.Size.Height - inlineBounds.Bottom;
					inlineBounds.Height += delta;
					firstBaseline = firstBaseline + delta;
					// change location
					foreach (LayoutBox el in elements)
					{
						el.Location = new PointF(el.Location.X, el.Location.Y + delta);
					}
				}
			}
			else
				y = boundsHolder.Top;
			string position = style.GetPropertyValue("position");
			if ("relative".Equals(position, StringComparison.InvariantCultureIgnoreCase))
			{
				float offsetTop = 0, offsetBottom = 0, offsetLeft = 0, offsetRight = 0;
				CssValue offset = style.GetPropertyCssValue("top");
				if (offset != null && offset is CssLengthValue)
				{
					offsetTop = (((CssLengthValue)offset).GetFloatValueEx());
				}

				offset = style.GetPropertyCssValue("bottom");
				if (offset != null && offset is CssLengthValue)
				{
					offsetBottom = (((CssLengthValue)offset).GetFloatValueEx());
				}

				offset = style.GetPropertyCssValue("left");
				if (offset != null && offset is CssLengthValue)
				{
					offsetLeft = (((CssLengthValue)offset).GetFloatValueEx());
				}

				offset = style.GetPropertyCssValue("right");
				if (offset != null && offset is CssLengthValue)
				{
					offsetRight = (((CssLengthValue)offset).GetFloatValueEx());
				}

				// left wins over right and top over bottom, and a zero offset counts as unset;
				// only this box moves.
				if (offsetLeft != 0)
					left += offsetLeft;
				else
					left -= offsetRight;
				if (offsetTop != 0)
					y += offsetTop;
				else
					y -= offsetBottom;
			}
			box.Location = new PointF(left, y);
			elements.Add(box);
			return nextPart;
		}


		private bool isSuperscript
		{
			get { return skipTop; }
			set { skipTop = value; }
		}
		private bool isSubscript
		{
			get { return skipBottom; }
			set { skipBottom = value; }
		}

		public float SubShift
		{
			get { return subShift; }
			private set { subShift = value; }
		}

		public float SupShift
		{
			get { return supShift; }
			private set { supShift = value; }
		}

		public IList<LayoutBox> Boxes
		{
			get { return elements; }
		}

		public override void Draw(GraphicsRenderContext context, RenderContent content)
		{
			foreach (LayoutBox element in Boxes)
			{
				element.Draw(context, content);
			}
		}

		public override void FillInteractivityMap(IHasActionsMap hasActionsMap, ILayoutArea area)
		{
			base.FillInteractivityMap(hasActionsMap, area);
			foreach (var element in this.Boxes)
			{
				element.FillInteractivityMap(hasActionsMap, area);
			}
		}

		/// <summary>
		/// Size is the area rectangle, including growth from AddBox and MeasureContent, not the
		/// summed content.
		/// </summary>
		public override SizeF Size { get { return inlineBounds.Size; } }
		internal void SetAreaLocation(PointF newLocation)
		{
			inlineBounds.Location = newLocation;
		}

		internal void Remeasure()
		{
			// Run for its effect on inlineBounds and box positions; the returned size is
			// discarded.
			MeasureContent(Size);
		}

		protected override SizeF MeasureContent(SizeF maxSize)
		{
			float summ = 0;
			float height;

			// Only lines holding sub- or superscripts are resized. Height starts from the original
			// area, and top stays at the original top, since Math.Min compares it with the value
			// it starts from.
			if (isSuperscript || isSubscript)
			{
				height = boundsHolder.Height;
				float top = boundsHolder.Y;
				foreach (LayoutBox el in Boxes)
				{
					if (el.IsOutOfFlow)
					{
						if (el.Location.Y - inlineBounds.Y != 0f)
						{
							top = Math.Min(top, boundsHolder.Y);
							// With subscripts only, height spans the original height plus the gap
							// between the original bottom and a subscript's bottom. With both
							// kinds, it is the original height plus both shifts.
							if (isSubscript && !isSuperscript)
								height = Math.Max(height, Math.Abs(boundsHolder.Y + boundsHolder.Height - (el.Location.Y + el.Size.Height)) + boundsHolder.Height);
							else if (isSuperscript && isSubscript)
								height = boundsHolder.Height + SupShift + SubShift;
						}
					}
					else if (el.IsReplaced && !el.HasForcedBreakBefore)
					{
						if (inlineBounds.Y - el.Location.Y != 0f)
						{
							top = boundsHolder.Y;
							if (isSuperscript && !isSubscript)
								height = Math.Max(height, boundsHolder.Height + SupShift);
							else if (isSuperscript && isSubscript)
								height = Math.Max(height, boundsHolder.Height + SupShift);
						}
					}
					else if (!el.IsReplaced && !el.IsOutOfFlow && isSuperscript)
					{
						if (inlineBounds.Y - el.Location.Y == 0f)
							height = Math.Max(height, boundsHolder.Height + SupShift);
					}
				}
				if (top != inlineBounds.Top || inlineBounds.Height < height)
					inlineBounds = new RectangleF(new PointF(boundsHolder.X, top), new SizeF(boundsHolder.Width, height));

				// Normal boxes drop by SupShift, subscripts align to the new bottom and
				// superscripts to the original top.
				if (isSuperscript)
				{
					foreach (LayoutBox el in Boxes)
					{
						if (!el.IsReplaced && !el.IsOutOfFlow)
							el.Location = new PointF(el.Location.X, inlineBounds.Top + SupShift);
						if (el.IsOutOfFlow)
							el.Location = new PointF(el.Location.X, inlineBounds.Bottom - el.Size.Height);
						if (el.IsReplaced)
							el.Location = new PointF(el.Location.X, boundsHolder.Y);
					}
				}
			}

			// Returns summed box width and tallest box height, independent of inlineBounds.
			foreach (LayoutBox el in Boxes)
			{
				summ += el.Size.Width;
			}
			height = 0;
			foreach (LayoutBox el in Boxes)
			{
				height = Math.Max(height, el.Size.Height);
			}
			return new SizeF(summ, height);
		}

		internal void SetAreaWidth(float newWidth)
		{
			inlineBounds.Width = newWidth;
		}

		/// <summary>
		/// Reads come from inlineBounds while writes go to the base class, so the line is moved
		/// through SetAreaLocation.
		/// </summary>
		public override PointF Location
		{
			get
			{
				return inlineBounds.Location;
			}
			set
			{
				base.Location = value;
			}
		}


		internal float LineSpacing
		{
			get { return lineSpacing; }
			set { lineSpacing = value; }
		}


		public override bool ForceToSplit(float maxHeight)
		{
			// Only the first box decides; an empty line reports false.
			foreach (var el in Boxes)
			{
				return el.ForceToSplit(maxHeight);
			}
			return false;
		}

		/// <summary>
		/// Line height in twentieths of a point: normal is 1.1 times font size, and % and numbers
		/// are factors. A null line-height counts as normal.
		/// </summary>
		public static float DetermineLineHeight(CssStyle style, XmlNode node, PseudoSelectors selectors)
		{
			CssValue lineHeight = style.GetPropertyCssValue("line-height");

			float heightFactor, fontSize;
			if (lineHeight == null || lineHeight.CssText == "normal")
			{
				heightFactor = 1.1f;
			}
			else if (lineHeight != null && ((CssPrimitiveValue)lineHeight).PrimitiveType == CssPrimitiveType.Percentage)
			{
				heightFactor = (float)(((CssPrimitiveValue)lineHeight).GetFloatValue(CssPrimitiveType.Percentage) / 100);
			}
			else if (lineHeight != null && ((CssPrimitiveValue)lineHeight).PrimitiveType == CssPrimitiveType.Number)
			{
				heightFactor = (float)((CssPrimitiveValue)lineHeight).GetFloatValue(CssPrimitiveType.Number);
			}
			else
			{
				heightFactor = (float)((CssPrimitiveValue)lineHeight).GetFloatValue(CssPrimitiveType.Ems);
			}
			// Example: 150% with a 12pt font gives 1.5 × 240 = 360; units other than percentage
			// and number are read as ems.
			fontSize = ElementFontSize(style, node, selectors);
			return heightFactor * fontSize;
		}

		public static float ElementFontSize(CssStyle style, XmlNode node, PseudoSelectors selectors)
		{
			// Non-primitive values keep this default and return 280.
			float fontSize = 14;
			CssValue fontSizeValue = style.GetPropertyCssValue("font-size");

			CssPrimitiveValue cssPrimitiveValue = fontSizeValue as CssPrimitiveValue;
			if (cssPrimitiveValue != null)
			{
				if (((CssPrimitiveValue)fontSizeValue).PrimitiveType == CssPrimitiveType.Percentage)
				{
					// Percentages resolve recursively against the parent of the styled element.
					// The result is not multiplied by 20 again, since the parent's size already
					// is; 150% of a 12pt parent gives 360.
					if (node != null)
					{
						float ratio = (float)(((CssPrimitiveValue)fontSizeValue).GetFloatValue(CssPrimitiveType.Percentage) / 100);
						var node2 = StyleResolver.DetermineStyledElement(node).ParentNode;
						fontSize = ElementFontSize(
							StyleResolver.ResolveStyle(node2, PseudoSelectors.None), node2, PseudoSelectors.None)
							* ratio;
					}
					return fontSize;
				}
				else
				{
					fontSize = (float)((CssPrimitiveValue)fontSizeValue).GetFloatValue(CssPrimitiveType.Pt);
				}
			}
			else
			{
				// TRACE is defined at the top of the file, so this warning call is compiled in.
				System.Diagnostics.Trace.TraceWarning("Cannot determine font-size.");
			}
			return fontSize * 20f;
		}
	}
}
