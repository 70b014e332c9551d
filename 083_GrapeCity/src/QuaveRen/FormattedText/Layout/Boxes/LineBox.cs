/*
 * Holds one line of inline layout: a rectangle that child boxes are placed into from left to
 * right. AddBox measures the free width and asks each box to split itself. It returns whatever did
 * not fit for the next line, and places the rest vertically against the line baseline, applying
 * vertical-align and relative positioning and growing the line when a box would stick out below.
 * Two rectangles are kept: mArea, which can grow, and _oldArea, the area given at construction,
 * from which vertical positions and superscript and subscript heights are derived.
 * CalculateLineHeight re-runs OnMeasure after boxes are added to stretch the line and restack
 * shifted boxes, while DetermineLineHeight and ElementFontSize turn CSS line-height and font-size
 * into twips.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using System.Xml;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.FormattedText.Layout.Utils;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes
{
	internal class LineBox : Box
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="LineBox"/> class.
		/// </summary>
		/// <param name="area">Area.</param>
		/// <param name="container">Container.</param>
		/// <param name="firstBox">First box.</param>
		public LineBox(RectangleF area, IContainer container, Box firstBox)
            : base(null, container, BoxType.Inline)
		{
			// Both rectangles start equal; only mArea changes afterwards, so _oldArea keeps the
			// original top and height.
			mArea = area;
            _oldArea = area;

			// A first box with a positive baseline of its own sets the line baseline; otherwise
			// the baseline is derived from the font resolved for that box's style.
			if (firstBox.Baseline > 0)
				mBaseline = firstBox.Baseline;
			else
			{
				ICssStyleDeclaration style = firstBox.ComputedStyle();
                Font font = ResourceProvider.GetFontForStyle(style, firstBox.Content == null ? null : firstBox.Content.Element,
                    firstBox.PseudoSelectors);
				mBaseline = TextHelper.CalcBaseline(font);
			}

			Baseline = mBaseline;
		}
		#endregion

		#region Fields
		private RectangleF mArea;
		private float mBaseline;
        private float _indent;
        private float _oldLineBoxYLocation;
        private RectangleF _oldArea;
		private BoxCollection mBoxes = new BoxCollection();
        /// <summary>
        /// Set by AddBox when any box is vertical-aligned sub or super; OnMeasure rearranges the
        /// line only when one of them is set.
        /// </summary>
        private bool HasSupShift { get; set; }
        private bool HasSubShift { get; set; }
        /// <summary>
        /// The largest shift magnitude in twips seen for sub and super boxes on this line.
        /// </summary>
        public float SubShift { get; private set; }
        public float SupShift { get; private set; }
        #endregion

        #region Methods

        /// <summary>
        /// Returns null when the box was placed whole or skipped, the box itself when it does not
        /// fit on a non-empty line, or the split-off remainder when Split forces a line break. An
        /// empty box is ignored on an empty line, so no line starts with one.
        /// </summary>
        public Box AddBox(Box box, FormattedTextContext context)
		{
			Box remainder = null;

            bool isEmptyLine = (mBoxes.Count == 0);
            if (isEmptyLine && box.IsEmpty(isEmptyLine))
            {
                return remainder;
            }


			// The box's own selectors are saved so they can be restored on a rejected box or given
			// to the remainder, because the line's selectors are ORed into the box for the style
			// lookup.
			PseudoSelectors selectors = box.PseudoSelectors;

			box.PseudoSelectors |= PseudoSelectors;

			ICssStyleDeclaration boxStyle = box.ComputedStyle();

			// The next free x is the line's left edge plus the widths of all boxes already placed.
			Single x = mArea.Left;
            Font font = ResourceProvider.GetFontForStyle(boxStyle, box.Content == null ? null : box.Content.Element,
                box.PseudoSelectors);

			foreach (Box lineBox in Boxes)
				x += lineBox.Size.Width;

			Boolean forcedLine;	// cannot be used
            System.Drawing.SizeF oldSize = box.Size; //save size of box
            Box oldBox = null;
            // Split receives the free width and may return a replacement box in oldBox, which is
            // remeasured when text metrics are available.
            remainder = box.Split((mArea.Right - x), context, font, isEmptyLine, out forcedLine, out oldBox);
            if (oldBox != null)
            {
                box = oldBox;
                if (context != null && context.TextMetricsProvider != null)
                {
                    box.Measure(context, box.Container.ChildSize); 
                }
            }

            // Only a forced break keeps the remainder. Its selectors are restored and the box is
            // remeasured; if the box height changed, the line height becomes the larger of the CSS
            // line height and the box height.
            if (forcedLine)
            {
                {
                    if (remainder != null)
                    {
						remainder.PseudoSelectors = selectors;
                        if (context != null && context.TextMetricsProvider != null)
                        {
                            box.Measure(context, Container.MaxSize);
                        }
						
                        if (!box.IsEmpty(isEmptyLine))
                        {
                            if (box.Size.Height != oldSize.Height)
                            {
                                // if added box is bigger than previous boxes increase the lineheight
                                Single height = DetermineLineHeight(boxStyle, box.Content == null ? null : box.Content.Element, PseudoSelectors);
                                if (height < box.Size.Height) // test for leading too small
                                    mArea.Height = box.Size.Height;
                                else
                                    mArea.Height = height;
                                
                                // The baseline is the font baseline plus half the extra leading:
                                // e.g. a 360-twip line with a 12 pt (240-twip) font adds 60.
                                mBaseline = TextHelper.CalcBaseline(font);
                                mBaseline += (mArea.Height - (font.SizeInPoints * 20)) / 2; //20 - point to twips
                                Baseline = mBaseline;
                            }
                        }
                    }
                }
            }
            else
            {
                // Without a forced break the remainder is cleared, so the box is then either
                // placed whole or returned whole.
                remainder = null;
            }

			// A box wider than the free space is handed back for the next line unless the line is
			// empty; on an empty line it is placed even if it overflows.
			if (x + box.Size.Width > mArea.Right && !isEmptyLine && !forcedLine)
			{
                box.PseudoSelectors = selectors;
				return box;
			}

            float y = 0;

            // Inline boxes are positioned so their baseline meets the line baseline; shift is the
            // font size in twips, e.g. 240 for 12 pt.
            if (box.Type == BoxType.Inline)
            {
                float height = mArea.Height;
                float baseline = 0;
                float shift = 10;

                baseline = box.Baseline;
                if (baseline == 0)
                    baseline = TextHelper.CalcBaseline(font);

                shift = (float)(font.SizeInPoints * 20); //convert (point to twips)

                float verticalOffset = 0;
                ICssValue cssValue = boxStyle.GetPropertyCssValue("vertical-align");
                if (cssValue != null)
                {
                    // A length raises the box by its amount, negated because y grows downward. The
                    // keywords set an offset instead, and sub and super also record the largest
                    // shift and tag the box for OnMeasure.
                    if (cssValue is CssPrimitiveLengthValue)
                    {
                        verticalOffset -= ((CssPrimitiveLengthValue)cssValue).ToTwips();
                    }
                    else
                    {
                        String verAlign = cssValue.CssText;
                        switch (verAlign)
                        {
                            case "sub":
                                // A 12 pt font moves a sub box 120 twips down, and a super box 120
                                // up.
                                verticalOffset = shift / 2;
                                this.HasSubShift = true;
                                SubShift = (SubShift < Math.Abs(verticalOffset)) ? Math.Abs(verticalOffset) : SubShift;
                                box.IsSubBox = true;
                                break;

                            case "super":
                                verticalOffset = -(shift / 2);
                                this.HasSupShift = true;
                                box.IsSupBox = true;
                                SupShift = (SupShift < Math.Abs(verticalOffset)) ? Math.Abs(verticalOffset) : SupShift;
                                break;

                            // The top, middle and bottom offsets use the line baseline and height
                            // as measured so far.
                            case "top":
                                verticalOffset = baseline - mBaseline;
                                break;
                            case "middle":
                                verticalOffset = -(((float)box.Size.Height / 2) - (shift / 2));
                                break;

                            case "bottom":
                                verticalOffset = height - mBaseline - (box.Size.Height - baseline);
                                break;
                        }
                    }
                }

                // The top comes from the original area, not from mArea, and is then clamped at
                // zero.
                y = _oldArea.Top + mBaseline - baseline + verticalOffset;
                if (y < 0) //check box position if it is < 0 - then it need to be fixed(now to 0)
                    y = 0;
                // This applies only to an unshifted box that would overflow the bottom: the line
                // grows by the overflow, the baseline drops by the same amount and every placed
                // box moves down. For example, a bottom of 300 with a 320-tall box at y 20 grows
                // the line by 40.
                if ((y + box.Size.Height > mArea.Bottom) && verticalOffset == 0) //check that box fit area bounds
                {
                    float deltaY = (y + box.Size.Height) - mArea.Bottom;
                    mArea.Height = mArea.Height + deltaY;
                    mBaseline = mBaseline + deltaY;
                    // shift all boxes that is placed higher
                    foreach (Box b in mBoxes)
                    {
                        b.Location = new PointF(b.Location.X, b.Location.Y + deltaY);
                    }
                }
            }
            else
            {
                // Non-inline boxes sit at the original top of the line.
                y = _oldArea.Top;
            }
            // Handle relative positioning
			string boxPosition = boxStyle.GetPropertyValue("position");
			// Relative positioning moves only this box: a non-zero left wins over right and a
			// non-zero top wins over bottom, and only length values count.
			if (String.Compare("relative", boxPosition, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
			{
				float top = 0, bottom = 0, left = 0, right = 0;

				ICssValue cssValue = boxStyle.GetPropertyCssValue("top");
				if (cssValue != null && cssValue is CssPrimitiveLengthValue)
					top = ((CssPrimitiveLengthValue)cssValue).ToTwips();

				cssValue = boxStyle.GetPropertyCssValue("bottom");
				if (cssValue != null && cssValue is CssPrimitiveLengthValue)
					bottom = ((CssPrimitiveLengthValue)cssValue).ToTwips();

				cssValue = boxStyle.GetPropertyCssValue("left");
				if (cssValue != null && cssValue is CssPrimitiveLengthValue)
					left = ((CssPrimitiveLengthValue)cssValue).ToTwips();

				cssValue = boxStyle.GetPropertyCssValue("right");
				if (cssValue != null && cssValue is CssPrimitiveLengthValue)
					right = ((CssPrimitiveLengthValue)cssValue).ToTwips();

				if (left != 0)
					x += left;
				else
					x -= right;

				if (top != 0)
					y += top;
				else
					y -= bottom;
			}


            // The box is stored at its final position for now, but a later overflow or OnMeasure
            // may still move it.
            box.Location = new PointF(x, y);
            mBoxes.Add(box);
			return remainder;
		}
		#endregion
        /// <summary>
        /// Runs OnMeasure for its side effects on mArea and box positions; the returned size is
        /// discarded.
        /// </summary>
        internal void CalculateLineHeight(FormattedTextContext context)
        {
            OnMeasure(context, Size);
        }

		/// <summary>
		/// With no sub or super shift, this just returns the summed widths and the tallest box
		/// height. Otherwise it first computes a new line height from _oldArea and the recorded
		/// shifts, and rebuilds mArea from _oldArea when the top or height changed. If any super
		/// shift exists, it also restacks the boxes.
		/// </summary>
		protected override SizeF OnMeasure(FormattedTextContext context, SizeF maxSize)
		{
            Single width = 0F;
            if (HasSupShift || HasSubShift)
            {
                float height = _oldArea.Height;
                float positionY = _oldArea.Location.Y;
                float resultOfShift;


                foreach (Box localBox in Boxes)
                {
                    resultOfShift = 0;
                    if (localBox.IsSubBox)
                    {
                        // A sub box off the line top stretches the line. With only sub shifts, the
                        // line grows by the distance between the box bottom and the original
                        // bottom; with super shifts too, the height becomes the original height
                        // plus both shifts, e.g. 300 + 120 + 120 = 540.
                        resultOfShift = localBox.Location.Y - mArea.Location.Y;
                        if (resultOfShift != 0)
                        {
                            positionY = Math.Min(positionY, _oldArea.Location.Y);
                            if (this.HasSubShift && !this.HasSupShift)
                            {
                                height = Math.Max(height, Math.Abs(_oldArea.Location.Y + _oldArea.Height - (localBox.Location.Y + localBox.Size.Height)) + _oldArea.Height);
                            }
                            else if (this.HasSupShift && this.HasSubShift)
                            {
                                height = _oldArea.Height + this.SupShift + this.SubShift;
                            }
                        }
                    }
                    else if (localBox.IsSupBox && !localBox.IsFirstBoxOfInlineElement)
                    {
                        // A super box that is not the first of its inline element and sits off the
                        // line top makes room for the super shift above the original height.
                        resultOfShift = mArea.Location.Y - localBox.Location.Y;
                        if (resultOfShift != 0)
                        {
                            positionY = _oldArea.Location.Y;
                            if (this.HasSupShift && !this.HasSubShift)
                            {
                                height = Math.Max(height, _oldArea.Height + this.SupShift);
                            }
                            else if (this.HasSupShift && this.HasSubShift)
                            {
                                height = Math.Max(height, _oldArea.Height + this.SupShift);
                            }
                        }
                    }
                    else if (!localBox.IsSupBox && !localBox.IsSubBox)
                    {
                        // When any super box exists, plain boxes sitting at the line top also
                        // reserve the super shift.
                        if (this.HasSupShift)
                        {
                            resultOfShift = mArea.Location.Y - localBox.Location.Y;
                            if (resultOfShift == 0)
                                height = Math.Max(height, _oldArea.Height + this.SupShift);
                        }
                    }

                }
                //in case,if someone moves text inside line-box
                if (positionY != mArea.Top || mArea.Height < height)
                    mArea = new RectangleF(new PointF(_oldArea.Location.X, positionY), new SizeF(_oldArea.Width, height));
                //
                if (this.HasSupShift)
                {
                    // Restack: plain boxes move down by the super shift, sub boxes align to the
                    // new bottom and super boxes go to the original top.
                    foreach (Box localBox in Boxes)
                    {
                        if (!localBox.IsSupBox && !localBox.IsSubBox)
                            localBox.Location = new PointF(localBox.Location.X, mArea.Top + this.SupShift);
                        if (localBox.IsSubBox)
                            localBox.Location = new PointF(localBox.Location.X, mArea.Bottom - localBox.Size.Height);
                        if (localBox.IsSupBox)
                            localBox.Location = new PointF(localBox.Location.X, _oldArea.Location.Y);
                    } 
                }
            }
            //
            Single height1 = 0F;

			// The returned size sums the widths and takes the tallest box, but the Size property
			// still reports mArea.
			foreach (Box box in Boxes)
			{
				width += box.Size.Width;
				height1 = Math.Max(height1, box.Size.Height);
			}

			return new SizeF(width, height1);
		}

		/// <summary>
		/// Changes only the width; the location and height stay the same.
		/// </summary>
		internal void Resize(Single newWidth)
		{
			mArea.Width = newWidth;
		}

		/// <summary>
		/// Gets or sets the location.
		/// </summary>
		/// <value>The location.</value>
		public override PointF Location
		{
			// Reading gives the area's corner, but setting goes to the base class and leaves mArea
			// untouched; SetLocation is what moves the line area.
			get { return mArea.Location; }
			set { base.Location = value; }
		}

		internal Single Indent
		{
			get { return _indent; }
			set { _indent = value; }
		}


		public BoxCollection Boxes
		{
			get { return mBoxes; }
		}
        /// <summary>
        /// Returns the line height in twips: the factor times the font size. normal counts as 1.1,
        /// so 150% at 12 pt gives 1.5 × 240 = 360. A missing line-height counts as normal.
        /// </summary>
        public static Single DetermineLineHeight(ICssStyleDeclaration style, XmlNode node, PseudoSelectors selectors)
        {
            // A percentage becomes a factor by dividing by 100, a number is used as is and any
            // other value is read as ems.
            float lineheight = 0;
            ICssValue lineHeightValue = style.GetPropertyCssValue("line-height");
            //calculating `lineheight`. in modes ("number" or "%") (according to lib) combine them with ("em"),will give only line-delta
            if (lineHeightValue == null || lineHeightValue.CssText == "normal")
                lineheight = 1.1f;
            else if (((CssPrimitiveValue)lineHeightValue).PrimitiveType == CssPrimitiveType.Percentage)
                lineheight = (float)(((CssPrimitiveValue)lineHeightValue).GetFloatValue(CssPrimitiveType.Percentage) / 100);
            else if (((CssPrimitiveValue)lineHeightValue).PrimitiveType == CssPrimitiveType.Number)
                lineheight = (float)(((CssPrimitiveValue)lineHeightValue).GetFloatValue(CssPrimitiveType.Number));
            else
                lineheight = (float)(((CssPrimitiveValue)lineHeightValue).GetFloatValue(CssPrimitiveType.Ems));
            //
            float elementFontsize = ElementFontSize(style, node, selectors);

            // The factor multiplies the font size, which is already in twips: if ElementFontSize
            // gives 200, a factor of 1.2 yields 240.
            return lineheight * elementFontsize; ;
        }

        /// <summary>
        /// Returns the font size in twips. A percentage is applied to the parent element's size,
        /// found by resolving the parent's style and recursing up the tree until a non-percentage
        /// size is found; that size is already in twips and is returned as is.
        /// </summary>
        public static float ElementFontSize(ICssStyleDeclaration style, XmlNode node, PseudoSelectors selectors)
        {

            // A default of 14 points, used when font-size is not a primitive value.
            Single res = 14;//default fontsize

            ICssValue fontSizeValue = style.GetPropertyCssValue("font-size");
            if (fontSizeValue is CssPrimitiveValue)
            {
                if (((CssPrimitiveValue)fontSizeValue).PrimitiveType == CssPrimitiveType.Percentage)
                {
                    if (node != null)
                    {
                        Single percentage = (float)(((CssPrimitiveValue)fontSizeValue).GetFloatValue(CssPrimitiveType.Percentage) / 100);

                        // locate all elements upto the root, where we are able to get any fontSize 
                        CssXmlElement element = StyleManager.DetermineStyledElement(node);
                        XmlNode parent = element.ParentNode;
                        ICssStyleDeclaration parentStyle = StyleManager.ResolveStyle(parent, PseudoSelectors.None); ;
                        Single parentFontSize = ElementFontSize(parentStyle, parent, PseudoSelectors.None);

                        res = parentFontSize * percentage;
                    }
                    return res;
                }
                else
                {
                    // Absolute sizes are read in points and converted to twips on return.
                    res = (float)((CssPrimitiveValue)fontSizeValue).GetFloatValue(CssPrimitiveType.Pt);
                }
            }
            else
            {
                DiagContext.FormattedText.TraceWarning("Cannot determine font-size.");
            }

            return GrapeCity.QuaveRen.Tools.Utils.ConvertFromPointsToTwips(res);
        }

		public override void Draw(IGraphicsRenderContext context, FormattedTextContentRange content)
		{
			// A line draws nothing itself; each child box draws at the position AddBox or
			// OnMeasure gave it.
			foreach (Box box in Boxes)
				box.Draw(context, content);
		}

		/// <summary>
		/// Gets the size.
		/// </summary>
		/// <value>The size.</value>
		public override SizeF Size
		{
			// The size is the line area, which AddBox and OnMeasure may have grown, not the sum of
			// the boxes.
			get { return mArea.Size; }
		}

        internal void SetLocation(PointF newLocation)
        {
            // Moves the area and therefore what Location reports; placed boxes keep their stored
            // positions.
            mArea.Location = newLocation;
        }
	}
}
