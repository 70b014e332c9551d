/*
 * Computes the CSS style for an XML node in an HTML document, but first applies a form of vertical
 * margin collapsing to the element that carries the style. ResolveStyle climbs from the node to
 * the nearest StyledElement through DetermineStyledElement. AdaptMarginParent then rewrites
 * margin-top and margin-bottom on that element, its first and last child element and its next
 * sibling element. Only after that does ResolveStyle ask the owning HtmlDocument for the computed
 * style, so the margin rewrites are written onto the elements before any style is returned.
 */
using System.Xml;
using System.Xml.XPath;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class StyleResolver
	{
        /// <summary>
        /// Throws InvalidOperationException when the node is not in an HtmlDocument (raised by
        /// DetermineStyledElement), or when neither the node nor any ancestor is a StyledElement.
        /// </summary>
        public static CssStyle ResolveStyle(XmlNode node, PseudoSelectors pseudoSelectors)
        {
            StyledElement styledElement = DetermineStyledElement(node);
            // DetermineStyledElement has already thrown unless the owner is an HtmlDocument, so
            // this cast cannot be null once the branch below runs.
            HtmlDocument owner = node.OwnerDocument as HtmlDocument;
            if (styledElement != null)
            {
                // The computed style is requested only after the margins have been adjusted.
                styledElement = StyleResolver.AdaptMarginParent(styledElement, pseudoSelectors);
                return owner.GetComputedStyle(styledElement, pseudoSelectors);
            }
            throw new System.InvalidOperationException("could not resolve parent style!");
        }
        /// <summary>
        /// Rewrites vertical margins in four independent steps, each following the CSS rule that
        /// adjoining vertical margins collapse into the larger one: an empty element's own margins,
        /// the element with its first child, the element with its last child, and the element with
        /// its next sibling. Every condition compares CssText exactly, so a CssText of "0px" does
        /// not equal "0" and that step is skipped. Returns the same element it was given.
        /// </summary>
        private static StyledElement AdaptMarginParent(StyledElement element, PseudoSelectors pseudoSelectors)
        {
            // The element's values are read here once, before any step writes a margin, and the
            // later steps keep using these values.
            CssStyle style = element.GetComputedStyle(pseudoSelectors);
            CssValue tmppos = style.GetPropertyCssValue("position");
            CssValue tmpfloat = style.GetPropertyCssValue("float");
            CssLengthType tmpMarginBottom = style.GetPropertyCssValue("margin-bottom") as CssLengthType;
            CssValue tmpBorder = style.GetPropertyCssValue("border");
            CssValue tmpPadding = style.GetPropertyCssValue("padding");
            CssValue tmpHeight = style.GetPropertyCssValue("height");
            CssValue tmpMinHeight = style.GetPropertyCssValue("min-height");
            // An element with no text, no border, zero padding, automatic height and zero
            // min-height is treated as empty, and both of its margins are set to zero.
            if (element.InnerText == string.Empty)
            {
                if (tmpBorder.IfNotNull(v => v.CssText).Equals("none"))
                {
                    if (tmpPadding.IfNotNull(v => v.CssText).Equals("0"))
                    {
                        if (tmpHeight.IfNotNull(v => v.CssText).Equals("auto"))
                        {
                            if (tmpMinHeight.IfNotNull(v => v.CssText).Equals("0"))
                            {
                                element.SetPropertyCssValues("margin-bottom", "0em");
                                element.SetPropertyCssValues("margin-top", "0em");
                            }
                        }
                    }
                }
            }
            // FirstChild can be a text or other non-element node; then this step is skipped, even
            // if an element follows it.
            XmlNode firstchild = element.FirstChild;
            if (firstchild != null && firstchild is StyledElement first)
            {
                CssStyle firstchildstyle = first.GetComputedStyle(pseudoSelectors);
                CssLengthType firstchildTmpMarginTop = firstchildstyle.GetPropertyCssValue("margin-top") as CssLengthType;
                CssLengthType currentMarginTop = style.GetPropertyCssValue("margin-top") as CssLengthType;
                CssValue firstchildtmppos = firstchildstyle.GetPropertyCssValue("position");
                CssValue firstchildtmpfloat = firstchildstyle.GetPropertyCssValue("float");
                CssValue firstchildtmpclear = firstchildstyle.GetPropertyCssValue("clear");
                // The parent's top margin merges with its first child's only when neither is
                // absolutely positioned or floated, the child does not clear, and nothing (border,
                // padding, a fixed height or min-height) separates them.
                if (!tmppos.IfNotNull(v => v.CssText).Equals("absolute"))
                {
                    if (!firstchildtmppos.IfNotNull(v => v.CssText).Equals("absolute"))
                    {
                        if (tmpfloat.IfNotNull(v => v.CssText).Equals("none"))
                        {
                            if (firstchildtmpfloat.IfNotNull(v => v.CssText).Equals("none"))
                            {
                                if (firstchildtmpclear.IfNotNull(v => v.CssText).Equals("none"))
                                {
                                    if (tmpBorder.IfNotNull(v => v.CssText).Equals("none"))
                                    {
                                        if (tmpPadding.IfNotNull(v => v.CssText).Equals("0"))
                                        {
                                            if (tmpHeight.IfNotNull(v => v.CssText).Equals("auto"))
                                            {
                                                if (tmpMinHeight.IfNotNull(v => v.CssText).Equals("0") && currentMarginTop != null && firstchildTmpMarginTop != null)
                                                {
                                                    // Both margins are read in pixels, so margins given
                                                    // in different units compare by their rendered size.
                                                    double self = currentMarginTop.GetFloatValue(CssPrimitiveType.Px);
                                                    double child = firstchildTmpMarginTop.GetFloatValue(CssPrimitiveType.Px);
                                                    // With equal margins the parent keeps its margin and
                                                    // the child's is dropped, so the gap appears only
                                                    // once; the comparison is exact on doubles.
                                                    if (self == child)
                                                    {
                                                        first.SetPropertyCssValues("margin-top", "0em");
                                                    }
                                                    else
                                                    {
                                                        // The larger pixel value moves to the parent; e.g.
                                                        // parent 10px and child 24px give the parent
                                                        // "24.00px" and the child "0em".
                                                        double newMargintop = currentMarginTop.GetFloatValue(CssPrimitiveType.Px) > firstchildTmpMarginTop.GetFloatValue(CssPrimitiveType.Px) ? currentMarginTop.IfNotNull(v => v).GetFloatValue(CssPrimitiveType.Px) : firstchildTmpMarginTop.GetFloatValue(CssPrimitiveType.Px);
                                                        // InvariantCulture keeps the decimal separator a
                                                        // dot, as CSS requires, whatever the current
                                                        // culture.
                                                        element.SetPropertyCssValues("margin-top", newMargintop.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "px");
                                                        first.SetPropertyCssValues("margin-top", "0em");
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Mirror of the first-child step for the bottom edge, using the last child node and
            // margin-bottom; a non-element last node skips it.
            XmlNode lastchild = element.LastChild;
            if (lastchild != null && lastchild is StyledElement last)
            {
                CssStyle lastchildstyle = last.GetComputedStyle(pseudoSelectors);
                CssLengthType lastchildTmpMarginBottom = lastchildstyle.GetPropertyCssValue("margin-bottom") as CssLengthType;
                CssValue lastchildtmppos = lastchildstyle.GetPropertyCssValue("position");
                CssValue lastchildtmpfloat = lastchildstyle.GetPropertyCssValue("float");
                CssValue lastchildtmpclear = lastchildstyle.GetPropertyCssValue("clear");
                // Unlike the top edge, the bottom edge requires max-height to be none rather than
                // min-height to be zero.
                CssValue tmpMaxHeight = style.GetPropertyCssValue("max-height");
                if (!tmppos.IfNotNull(v => v.CssText).Equals("absolute"))
                {
                    if (!lastchildtmppos.IfNotNull(v => v.CssText).Equals("absolute"))
                    {
                        if (tmpfloat.IfNotNull(v => v.CssText).Equals("none"))
                        {
                            if (lastchildtmpfloat.IfNotNull(v => v.CssText).Equals("none"))
                            {
                                if (lastchildtmpclear.IfNotNull(v => v.CssText).Equals("none"))
                                {
                                    if (tmpBorder.IfNotNull(v => v.CssText).Equals("none"))
                                    {
                                        if (tmpPadding.IfNotNull(v => v.CssText).Equals("0"))
                                        {
                                            if (tmpHeight.IfNotNull(v => v.CssText).Equals("auto"))
                                            {
                                                if (tmpMaxHeight.IfNotNull(v => v.CssText).Equals("none") && tmpMarginBottom != null && lastchildTmpMarginBottom != null)
                                                {
                                                    double self = tmpMarginBottom.GetFloatValue(CssPrimitiveType.Px);
                                                    double child = lastchildTmpMarginBottom.GetFloatValue(CssPrimitiveType.Px);
                                                    if (self == child)
                                                    {
                                                        last.SetPropertyCssValues("margin-bottom", "0em");
                                                    }
                                                    else
                                                    {
                                                        // e.g. parent 8px and last child 16.5px: the
                                                        // parent's margin-bottom becomes "16.50px" and the
                                                        // child's becomes "0em".
                                                        double newMarginbottom = tmpMarginBottom.IfNotNull(v => v).GetFloatValue(CssPrimitiveType.Px) > lastchildTmpMarginBottom.IfNotNull(v => v).GetFloatValue(CssPrimitiveType.Px) ? tmpMarginBottom.IfNotNull(v => v).GetFloatValue(CssPrimitiveType.Px) : lastchildTmpMarginBottom.IfNotNull(v => v).GetFloatValue(CssPrimitiveType.Px);
                                                        element.SetPropertyCssValues("margin-bottom", newMarginbottom.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "px");
                                                        last.SetPropertyCssValues("margin-bottom", "0em");
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Adjoining sibling margins collapse as well; this step has no border, padding or
            // height checks, and the shared gap is kept on the sibling's top margin.
            XmlNode nextSibling = element.NextSibling;
            if (nextSibling != null && nextSibling is StyledElement nextSiblingElement)
            {
                CssStyle nextsiblingstyle = nextSiblingElement.GetComputedStyle(pseudoSelectors);
                CssLengthType nextsiblingtmpmargintop = nextsiblingstyle.GetPropertyCssValue("margin-top") as CssLengthType;
                CssValue nextsiblingtmppos = nextsiblingstyle.GetPropertyCssValue("position");
                CssValue nextsiblingtmpfloat = nextsiblingstyle.GetPropertyCssValue("float");
                CssValue nextsiblingtmpclear = nextsiblingstyle.GetPropertyCssValue("clear");
                // Both margins must be CssLengthType values; any other value type makes the
                // as-cast null and skips the step.
                if (!tmppos.IfNotNull(v => v.CssText).Equals("absolute") && !nextsiblingtmppos.IfNotNull(v => v.CssText).Equals("absolute") && tmpfloat.IfNotNull(v => v.CssText).Equals("none") && nextsiblingtmpfloat.IfNotNull(v => v.CssText).Equals("none") && nextsiblingtmpclear.IfNotNull(v => v.CssText).Equals("none") && tmpMarginBottom != null && nextsiblingtmpmargintop != null)
                {
                    double self = tmpMarginBottom.GetFloatValue(CssPrimitiveType.Px);
                    double nextsibling = nextsiblingtmpmargintop.GetFloatValue(CssPrimitiveType.Px);
                    // With equal margins the element's bottom margin is dropped, since the
                    // sibling's top margin already holds the same gap.
                    if (self == nextsibling)
                    {
                        element.SetPropertyCssValues("margin-bottom", "0em");
                    }
                    else
                    {
                        // e.g. bottom 12px and sibling top 8px: the element's margin-bottom
                        // becomes "0em" and the sibling's margin-top becomes "12.00px".
                        double newMarginbottom = tmpMarginBottom.GetFloatValue(CssPrimitiveType.Px) > nextsiblingtmpmargintop.GetFloatValue(CssPrimitiveType.Px) ? tmpMarginBottom.IfNotNull(v => v).GetFloatValue(CssPrimitiveType.Px) : nextsiblingtmpmargintop.IfNotNull(v => v).GetFloatValue(CssPrimitiveType.Px);
                        element.SetPropertyCssValues("margin-bottom", "0em");
                        nextSiblingElement.SetPropertyCssValues("margin-top", newMarginbottom.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "px");
                    }
                }
            }
            // The same instance is returned, now carrying any rewritten margins.
            return element;
        }
        /// <summary>
        /// Returns the node itself if it is a StyledElement, otherwise the closest StyledElement
        /// ancestor, otherwise null.
        /// </summary>
        public static StyledElement DetermineStyledElement(XmlNode node)
		{
			// This check runs first, so a node outside an HtmlDocument throws even if it is itself
			// a StyledElement.
			if (!(node.OwnerDocument is HtmlDocument))
				throw new System.InvalidOperationException("not a css document!");

			if (node is StyledElement) return node as StyledElement;
			// The walk stops at the root, whose ParentNode is null; ResolveStyle turns the
			// resulting null into an exception.
			while (node.ParentNode != null)
			{
				if (node.ParentNode is StyledElement) return node.ParentNode as StyledElement;
				node = node.ParentNode;
			}

			return null;
		}
	}
}
