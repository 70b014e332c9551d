/*
 * Resolves the computed CSS style for an XML node in a CSS-aware document, after first rewriting
 * margins so that adjoining vertical margins collapse. ResolveStyle uses DetermineStyledElement to
 * pick the styled element, runs ResolveMarginCollapsing on it, and then asks the owning document
 * for the computed style. The collapsing step changes margins on the element, on its first and
 * last child, and on its next sibling when those nodes are CssXmlElements. It moves the larger
 * margin to one side and sets the other to 0em, so the results depend on which elements have
 * already been resolved.
 */
using System;
using System.Globalization;
using System.Xml;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.QuaveRen.FormattedText.Layout
{
    /// <summary>
    /// The class holds no state; every member is static and works only through the style values
    /// stored on the document's elements.
    /// </summary>
    internal class StyleManager
    {
		/// <summary>
		/// Throws InvalidOperationException when the node is not in a CssXmlDocument or when no
		/// element is found at or above it. Otherwise the style is computed after the margin
		/// rewrite, so it already carries the collapsed values.
		/// </summary>
		public static ICssStyleDeclaration ResolveStyle(XmlNode node, PseudoSelectors pseudoSelectors)
        {
            var parentElement = DetermineStyledElement(node);
            // doc cannot be null at the final return, because DetermineStyledElement has already
            // thrown for any owner document that is not a CssXmlDocument.
            var doc = node.OwnerDocument as CssXmlDocument;
            if (null != parentElement)
                parentElement = ResolveMarginCollapsing(parentElement, pseudoSelectors);
            else
                throw new InvalidOperationException("could not resolve parent style!");

            return doc.GetComputedStyle(parentElement, pseudoSelectors);
        }

        /// <summary>
        /// Applies three collapsing rules in order: the top margin with the first child, the bottom
        /// margin with the last child, then the bottom margin with the next sibling's top margin.
        /// Each rule needs both margins to be absolute lengths. Neither box may be absolutely
        /// positioned or floated, and the other box must not be cleared. Returns the same element
        /// it was given.
        /// </summary>
        private static CssXmlElement ResolveMarginCollapsing(CssXmlElement element, PseudoSelectors pseudoSelectors)
        {
            // The element's values below are read once here, before any of the rules writes a
            // margin.
            ICssStyleDeclaration style = element.GetComputedStyle(pseudoSelectors);
            var position = style.GetPropertyCssValue("position");
            var divFloat = style.GetPropertyCssValue("float");
            // Any value that is not a CssAbsPrimitiveLengthValue becomes null through the as cast,
            // which switches off both rules that use margin-bottom.
            var parentMarginBottom = style.GetPropertyCssValue("margin-bottom") as CssAbsPrimitiveLengthValue;
            var parentBorder = style.GetPropertyCssValue("border");
            var parentPadding = style.GetPropertyCssValue("padding");
            var parentComputedHeight = style.GetPropertyCssValue("height");
            var parentComputedMinHeight = style.GetPropertyCssValue("min-height");

            // Only the element's own top and bottom margins are cleared here; the child and
            // sibling rules below still run afterwards.
            if (element.InnerText == string.Empty)
            {
                //Zero height box tag. They are usually used to keep line availability for insert or replace -> do not collapse margins in this case
                if (parentBorder.IfNotNull(v => v.CssText).Equals("none")
                    && parentPadding.IfNotNull(v => v.CssText).Equals("0")
                    && parentComputedHeight.IfNotNull(v => v.CssText).Equals("auto")
                    && parentComputedMinHeight.IfNotNull(v => v.CssText).Equals("0"))
                {
                    element.SetPropertyCssValues("margin-bottom", "0em");
                    element.SetPropertyCssValues("margin-top", "0em");
                }
            }

            // FirstChild is the first node of any kind, so a leading text node, including
            // whitespace, stops the top rule from running.
            XmlNode firstChild = element.FirstChild;
            //TOP
            if (null != firstChild
                && firstChild is CssXmlElement)
            {
                //first confirm that two adjoining outside margins exists
                var cStyle = ((CssXmlElement)firstChild).GetComputedStyle(pseudoSelectors);
                var firstChildMarginTop = cStyle.GetPropertyCssValue("margin-top") as CssAbsPrimitiveLengthValue;
                var parentMarginTop = style.GetPropertyCssValue("margin-top") as CssAbsPrimitiveLengthValue;
                var childPosition = cStyle.GetPropertyCssValue("position");
                var childFloat = cStyle.GetPropertyCssValue("float");
                var childClear = cStyle.GetPropertyCssValue("clear");

                //see also compliance item for margin collapsing [16.3.1 Collapsing margins]
                if (!position.IfNotNull(v => v.CssText).Equals("absolute") &&
                    !childPosition.IfNotNull(v => v.CssText).Equals("absolute") &&
                    //also check for floats
                    divFloat.IfNotNull(v => v.CssText).Equals("none") &&
                    childFloat.IfNotNull(v => v.CssText).Equals("none") &&
                    childClear.IfNotNull(v => v.CssText).Equals("none") &&
                    //and check containers for border & padding
                    parentBorder.IfNotNull(v => v.CssText).Equals("none") &&
                    parentPadding.IfNotNull(v => v.CssText).Equals("0") &&
                    parentComputedHeight.IfNotNull(v => v.CssText).Equals("auto") &&
                    parentComputedMinHeight.IfNotNull(v => v.CssText).Equals("0") &&
                    parentMarginTop != null && firstChildMarginTop != null
                    )
                {
                    // Example: a parent margin-top of 10px and a child margin-top of 16px differ,
                    // so the else branch writes "16.00px" to the parent and 0em to the child. With
                    // 10px on both, only the child is set to 0em and the parent keeps its 10px.
                    var parent = parentMarginTop;
                    var child = firstChildMarginTop;
                    double parentval = parent.GetFloatValue(CssPrimitiveType.Px);
                    double childval = child.GetFloatValue(CssPrimitiveType.Px);
                    // Values are read in pixels, so margins given in different units compare by
                    // their rendered size.
                    if (parentval == childval)
                    {
                        //margins fully collapsed -> set as new zero margin ->> single pass adjustment
                        ((CssXmlElement)firstChild).SetPropertyCssValues("margin-top", "0em");
                    }
                    else
                    {
                        // The larger pixel value is kept; equal values never reach this branch, so
                        // the ternary only chooses between two different values.
                        double maxPixel = (parent.GetFloatValue(CssPrimitiveType.Px) > child.GetFloatValue(CssPrimitiveType.Px)) ? (parent.IfNotNull(v => v).GetFloatValue(CssPrimitiveType.Px)) : (child.GetFloatValue(CssPrimitiveType.Px));
                        var marginTopDec = maxPixel;
                        // The invariant culture keeps the decimal separator a dot whatever the
                        // thread culture is, so the written text stays a valid CSS length.
                        element.SetPropertyCssValues("margin-top", marginTopDec.ToString("0.00", CultureInfo.InvariantCulture) + "px");
                        ((CssXmlElement)firstChild).SetPropertyCssValues("margin-top", "0em");
                    }

                }
            }
            //BOTTOM
            XmlNode lastChild = element.LastChild;
            if (null != lastChild
                && lastChild is CssXmlElement)
            {
                //first confirm that two adjoining outside margins exists
                var cStyle = ((CssXmlElement)lastChild).GetComputedStyle(pseudoSelectors);
                var lastChildMarginBottom = cStyle.GetPropertyCssValue("margin-bottom") as CssAbsPrimitiveLengthValue;
                var childPosition = cStyle.GetPropertyCssValue("position");
                var childFloat = cStyle.GetPropertyCssValue("float");
                var childClear = cStyle.GetPropertyCssValue("clear");
                // Unlike the top rule, this rule checks the parent's max-height for "none" and
                // does not look at min-height.
                var computedMaxHeight = style.GetPropertyCssValue("max-height");

                //see also compliance item for margin collapsing [16.3.1 Collapsing margins]
                if (!position.IfNotNull(v => v.CssText).Equals("absolute") &&
                    !childPosition.IfNotNull(v => v.CssText).Equals("absolute") &&
                    //also check for floats
                    divFloat.IfNotNull(v => v.CssText).Equals("none") &&
                    childFloat.IfNotNull(v => v.CssText).Equals("none") &&
                    childClear.IfNotNull(v => v.CssText).Equals("none") &&
                    //and check containers for border & padding
                    parentBorder.IfNotNull(v => v.CssText).Equals("none") &&
                    parentPadding.IfNotNull(v => v.CssText).Equals("0") &&
                    parentComputedHeight.IfNotNull(v => v.CssText).Equals("auto") &&
                    computedMaxHeight.IfNotNull(v => v.CssText).Equals("none") &&
                    parentMarginBottom != null && lastChildMarginBottom != null
                    )
                {
                    // Example: a parent margin-bottom of 8px and a last-child margin-bottom of
                    // 24px give the parent "24.00px" and the child 0em.
                    var parent = parentMarginBottom.IfNotNull(v => v);
                    var child = lastChildMarginBottom.IfNotNull(v => v);
                    double parentval = parent.GetFloatValue(CssPrimitiveType.Px);
                    double childval = child.GetFloatValue(CssPrimitiveType.Px);
                    if (parentval == childval)
                    {
                        //margins fully collapsed -> set as new zero margin ->> single pass adjustment
                        ((CssXmlElement)lastChild).SetPropertyCssValues("margin-bottom", "0em");
                    }
                    else
                    {
                        double maxPixel = (parent.GetFloatValue(CssPrimitiveType.Px) > child.GetFloatValue(CssPrimitiveType.Px)) ? (parentMarginBottom.IfNotNull(v => v).GetFloatValue(CssPrimitiveType.Px)) : (lastChildMarginBottom.IfNotNull(v => v).GetFloatValue(CssPrimitiveType.Px));
                        var marginBottomDec = maxPixel;
                        element.SetPropertyCssValues("margin-bottom", marginBottomDec.ToString("0.00", CultureInfo.InvariantCulture) + "px");
                        ((CssXmlElement)lastChild).SetPropertyCssValues("margin-bottom", "0em");
                    }
                }
            }
            //Collapse with any next siblings
            XmlNode nextSibling = element.NextSibling;
            // NextSibling may also be a text node, which skips this rule. The rule checks only
            // position, float and clear, not the parent's border, padding or height.
            if (null != nextSibling
                && nextSibling is CssXmlElement)
            {
                //first confirm that two adjoining outside margins exists
                var cStyle = ((CssXmlElement)nextSibling).GetComputedStyle(pseudoSelectors);
                var siblingMarginTop = cStyle.GetPropertyCssValue("margin-top") as CssAbsPrimitiveLengthValue;
                var childPosition = cStyle.GetPropertyCssValue("position");
                var childFloat = cStyle.GetPropertyCssValue("float");
                var childClear = cStyle.GetPropertyCssValue("clear");

                //see also compliance item for margin collapsing [16.3.1 Collapsing margins]
                if (!position.IfNotNull(v => v.CssText).Equals("absolute") &&
                    !childPosition.IfNotNull(v => v.CssText).Equals("absolute") &&
                    //also check for floats
                    divFloat.IfNotNull(v => v.CssText).Equals("none") &&
                    childFloat.IfNotNull(v => v.CssText).Equals("none") &&
                    childClear.IfNotNull(v => v.CssText).Equals("none") &&
                    parentMarginBottom != null && siblingMarginTop != null
                    )
                {
                    var parent = parentMarginBottom.IfNotNull(v => v);
                    var child = siblingMarginTop.IfNotNull(v => v);

                    double parentval = parent.GetFloatValue(CssPrimitiveType.Px);
                    double childval = child.GetFloatValue(CssPrimitiveType.Px);
                    // Here the merged margin moves forward. In the unequal case the element's
                    // margin-bottom becomes 0em and the sibling's margin-top carries the result:
                    // an element bottom of 20px and a sibling top of 12px give the sibling
                    // "20.00px". With 12px on both, the element gets 0em and the sibling keeps its
                    // 12px.
                    if (parentval == childval)
                    {
                        //margins fully collapsed -> set as new zero margin ->> single pass adjustment
                        element.SetPropertyCssValues("margin-bottom", "0em");
                    }
                    else
                    {
                        double maxPixel = (parent.GetFloatValue(CssPrimitiveType.Px) > child.GetFloatValue(CssPrimitiveType.Px)) ? (parentMarginBottom.IfNotNull(v => v).GetFloatValue(CssPrimitiveType.Px)) : (siblingMarginTop.IfNotNull(v => v).GetFloatValue(CssPrimitiveType.Px));
                        var marginBottomDec = maxPixel;
                        element.SetPropertyCssValues("margin-bottom", "0em");
                        ((CssXmlElement)nextSibling).SetPropertyCssValues("margin-top", marginBottomDec.ToString("0.00", CultureInfo.InvariantCulture) + "px");
                    }
                }
            }
            return element;
        }

        /// <summary>
        /// Returns the node itself if it is a CssXmlElement, otherwise the nearest CssXmlElement
        /// ancestor, or null if none exists. Throws for any node whose OwnerDocument is not a
        /// CssXmlDocument, including the document node itself, whose OwnerDocument is null.
        /// </summary>
        public static CssXmlElement DetermineStyledElement(XmlNode node)
        {
            var doc = node.OwnerDocument as CssXmlDocument;

            if (null == doc)
                throw new InvalidOperationException("not a css document!");

            if (node is CssXmlElement)
                return (CssXmlElement)node;

            // An XmlAttribute has a null ParentNode, so for an attribute the loop never runs and
            // null is returned, which makes ResolveStyle throw.
            while (null != node.ParentNode)
            {
                if (node.ParentNode is CssXmlElement)
                    return (CssXmlElement)node.ParentNode;
                node = node.ParentNode;
            }
            return null;
        }
		
    }
}
