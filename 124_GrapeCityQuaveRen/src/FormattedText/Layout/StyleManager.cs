/*
 * Resolves the computed CSS style of an XML node in a CSS-aware document. Before resolving, it
 * rewrites margins on the element and its neighbours to imitate CSS vertical margin collapsing,
 * and afterwards it zeroes stylesheet-default margins on content inside table cells. ResolveStyle
 * maps the node to its nearest styled element and optionally runs the collapsing pass, which
 * writes new values onto the element, its first and last child element and its next sibling. It
 * then asks the document for the computed style, and the table-cell pass decides from that style
 * which margins to overwrite. Every write goes into the shared element tree, so later calls read
 * margins that earlier calls changed.
 */
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using GrapeCity.QuaveRen.Rendering.Tools;
using System;
using System.Globalization;
using System.Xml;

namespace GrapeCity.QuaveRen.FormattedText.Layout
{
    internal class StyleManager
    {
        /// <summary>
        /// Passing withMarginCollapsing as false skips every tree change except the table-cell
        /// margin reset. A node with no styled element on its ancestor chain, such as an attribute,
        /// ends in the InvalidOperationException at the bottom.
        /// </summary>
        public static ICssStyleDeclaration ResolveStyle(XmlNode node, PseudoSelectors pseudoSelectors, bool withMarginCollapsing = true)
        {
            var styledElement = DetermineStyledElement(node);
            // DetermineStyledElement has already thrown unless the owner document is a
            // CssXmlDocument, so this cast is non-null wherever it is used below.
            var document = node.OwnerDocument as CssXmlDocument;
            if (styledElement != null)
            {
                if (withMarginCollapsing)
                {
                    ResolveMarginCollapsing(styledElement, pseudoSelectors);
                }
                // Collapsing runs first so that the margins it writes are in place before the
                // style is computed.
                var style = document.GetComputedStyle(styledElement, pseudoSelectors);
                ResetTableContentMargins(styledElement, style);
                return style;
            }
            throw new InvalidOperationException("could not resolve parent style!");
        }

        /// <summary>
        /// Applies only when the nearest styled parent is a td or th and the element is not an ol
        /// or ul. Left and right margins are always candidates, while top applies only to the first
        /// child and bottom only to the last. Both are reference checks on child nodes, so a
        /// leading or trailing text node, even whitespace, keeps the top or bottom margin.
        /// </summary>
        private static void ResetTableContentMargins(CssXmlElement element, ICssStyleDeclaration style)
        {
            // The root element's parent is the XmlDocument, whose OwnerDocument is null, so
            // passing it to DetermineStyledElement would throw. Hence the root gets a null parent
            // instead.
            var parentStyledElement = element.ParentNode is XmlDocument ? null : DetermineStyledElement(element.ParentNode);
            if (parentStyledElement != null && !element.LocalName.Equals("ol", StringComparison.InvariantCultureIgnoreCase) && !element.LocalName.Equals("ul", StringComparison.InvariantCultureIgnoreCase) &&
                (parentStyledElement.LocalName.Equals("td", StringComparison.InvariantCultureIgnoreCase) || parentStyledElement.LocalName.Equals("th", StringComparison.InvariantCultureIgnoreCase)))
            {
                if (CheckIsUserAgentProperty(style, "margin-left"))
                {
                    element.SetPropertyCssValues("margin-left", "0");
                }
                if (CheckIsUserAgentProperty(style, "margin-right"))
                {
                    element.SetPropertyCssValues("margin-right", "0");
                }
                if (parentStyledElement.FirstChild == element && CheckIsUserAgentProperty(style, "margin-top"))
                {
                    element.SetPropertyCssValues("margin-top", "0");
                }
                if (parentStyledElement.LastChild == element && CheckIsUserAgentProperty(style, "margin-bottom"))
                {
                    element.SetPropertyCssValues("margin-bottom", "0");
                }
            }
        }

        /// <summary>
        /// True only when the property exists, comes from the user-agent stylesheet and, if it is a
        /// primitive value, is non-zero in its own unit. For example, a user-agent margin of 1em
        /// gives true, while a user-agent 0px or any author margin gives false, so zero margins are
        /// not rewritten.
        /// </summary>
        private static bool CheckIsUserAgentProperty(ICssStyleDeclaration style, string propertyName)
        {
            var property = style.GetProperty(propertyName);
            if (property == null)
            {
                return false;
            }

            if (!(property.CssValue is ICssPrimitiveValue cssValue))
            {
                return property.Origin == CssStyleSheetType.UserAgent;
            }

            var value = cssValue.GetFloatValue(cssValue.PrimitiveType);
            return property.Origin == CssStyleSheetType.UserAgent && value != 0;
        }

        /// <summary>
        /// Handles three pairings in turn, each only when both boxes are non-absolute, non-floating
        /// and not table parts: the element with its first child (top), the element with its last
        /// child (bottom), and the element with its next sibling (bottom against top). Margins are
        /// compared in pixels. Equal margins drop one side, while unequal ones move the larger
        /// value to the surviving side and set the other to 0em.
        /// </summary>
        private static void ResolveMarginCollapsing(CssXmlElement element, PseudoSelectors pseudoSelectors)
        {
            ICssStyleDeclaration elementStyle = element.GetComputedStyle(pseudoSelectors);
            ICssValue elementPosition = elementStyle.GetPropertyCssValue("position");
            ICssValue elementFloat = elementStyle.GetPropertyCssValue("float");
            // Read once before any margin below is rewritten. The `as` cast leaves null for values
            // that are not absolute lengths, and that disables the bottom and sibling cases.
            var elementMarginBottom = elementStyle.GetPropertyCssValue("margin-bottom") as CssAbsPrimitiveLengthValue;
            var elementDisplay = elementStyle.GetPropertyCssValue("display").CssText;
            // Table-internal boxes other than captions never collapse margins, so the whole pass
            // is skipped for them.
            if (!elementDisplay.StartsWith("table-", StringComparison.InvariantCultureIgnoreCase) || elementDisplay.Equals("table-caption", StringComparison.InvariantCultureIgnoreCase))
            {
                ICssValue elementBorder = elementStyle.GetPropertyCssValue("border");
                ICssValue elementPading = elementStyle.GetPropertyCssValue("padding");
                ICssValue elementHeight = elementStyle.GetPropertyCssValue("height");
                ICssValue elementMinHeight = elementStyle.GetPropertyCssValue("min-height");

                // An empty box with no border or padding, auto height and zero min-height has its
                // top and bottom margins zeroed. InnerText covers all descendants, so any text
                // anywhere inside keeps the margins.
                if (element.InnerText == string.Empty &&
                    elementBorder.IfNotNull(v => v.CssText).Equals("none") && elementPading.IfNotNull(v => v.CssText).Equals("0") &&
                    elementHeight.IfNotNull(v => v.CssText).Equals("auto") && elementMinHeight.IfNotNull(v => v.CssText).Equals("0"))
                {
                    element.SetPropertyCssValues("margin-bottom", "0em");
                    element.SetPropertyCssValues("margin-top", "0em");
                }

                // Only an element node as the very first child qualifies, so a leading text node
                // blocks parent-child top collapsing.
                if (element.FirstChild is CssXmlElement firstChildElement)
                {
                    ICssStyleDeclaration firstChildElementStyle = firstChildElement.GetComputedStyle(pseudoSelectors);
                    var firstChildMarginTop = firstChildElementStyle.GetPropertyCssValue("margin-top") as CssAbsPrimitiveLengthValue;
                    var elementMarginTop = elementStyle.GetPropertyCssValue("margin-top") as CssAbsPrimitiveLengthValue;
                    ICssValue firstChildPosition = firstChildElementStyle.GetPropertyCssValue("position");
                    ICssValue firstChildFloat = firstChildElementStyle.GetPropertyCssValue("float");
                    ICssValue firstChildClear = firstChildElementStyle.GetPropertyCssValue("clear");
                    var firstChildDisplay = firstChildElementStyle.GetPropertyCssValue("display").CssText;
                    if (!firstChildDisplay.StartsWith("table-", StringComparison.InvariantCultureIgnoreCase) || firstChildDisplay.Equals("table-caption", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Border, padding, height and min-height on the parent are checked because
                        // any of them separates the parent's top edge from the child's.
                        if (!elementPosition.IfNotNull(v => v.CssText).Equals("absolute") && !firstChildPosition.IfNotNull(v => v.CssText).Equals("absolute") &&
                            elementFloat.IfNotNull(v => v.CssText).Equals("none") && firstChildFloat.IfNotNull(v => v.CssText).Equals("none") &&
                            firstChildClear.IfNotNull(v => v.CssText).Equals("none") && elementBorder.IfNotNull(v => v.CssText).Equals("none") &&
                            elementPading.IfNotNull(v => v.CssText).Equals("0") && elementHeight.IfNotNull(v => v.CssText).Equals("auto") &&
                            elementMinHeight.IfNotNull(v => v.CssText).Equals("0") && elementMarginTop != null && firstChildMarginTop != null)
                        {
                            // Example: parent 10px and child 16px give parent "16.00px" and child
                            // "0em". Parent 12px and child 12px leave the parent alone and zero
                            // the child.
                            double elementMarginValue = elementMarginTop.GetFloatValue(CssPrimitiveType.Px);
                            double firstChildMarginValue = firstChildMarginTop.GetFloatValue(CssPrimitiveType.Px);

                            // Equal margins in pixels collapse by dropping the child's margin,
                            // leaving the parent's in place. Unequal ones are compared in pixels
                            // and the larger is written back in pixels.
                            if (elementMarginValue == firstChildMarginValue)
                            {
                                firstChildElement.SetPropertyCssValues("margin-top", "0em");
                            }
                            else
                            {
                                double marginMax = elementMarginTop.GetFloatValue(CssPrimitiveType.Px) > firstChildMarginTop.GetFloatValue(CssPrimitiveType.Px) ?
                                    elementMarginTop.GetFloatValue(CssPrimitiveType.Px) : firstChildMarginTop.GetFloatValue(CssPrimitiveType.Px);
                                // The invariant culture keeps a dot as the decimal separator
                                // whatever the thread culture is, and the format rounds to two
                                // decimals, e.g. 13.333 becomes "13.33px".
                                element.SetPropertyCssValues("margin-top", marginMax.ToString("0.00", CultureInfo.InvariantCulture) + "px");
                                firstChildElement.SetPropertyCssValues("margin-top", "0em");
                            }
                        }
                    }
                }
                // Mirrors the first-child case for the bottom edge, but tests max-height for none
                // instead of min-height.
                if (element.LastChild is CssXmlElement lastChildElement)
                {
                    ICssStyleDeclaration lastChildElementStyle = lastChildElement.GetComputedStyle(pseudoSelectors);
                    var lastChildMarginBottom = lastChildElementStyle.GetPropertyCssValue("margin-bottom") as CssAbsPrimitiveLengthValue;
                    ICssValue lastChildPosition = lastChildElementStyle.GetPropertyCssValue("position");
                    ICssValue lastChildFloat = lastChildElementStyle.GetPropertyCssValue("float");
                    ICssValue lastChildClear = lastChildElementStyle.GetPropertyCssValue("clear");
                    ICssValue elementMaxheight = elementStyle.GetPropertyCssValue("max-height");
                    var lastChildDisplay = lastChildElementStyle.GetPropertyCssValue("display").CssText;
                    if (!lastChildDisplay.StartsWith("table-", StringComparison.InvariantCultureIgnoreCase) || lastChildDisplay.Equals("table-caption", StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (!elementPosition.IfNotNull(v => v.CssText).Equals("absolute") && !lastChildPosition.IfNotNull(v => v.CssText).Equals("absolute") &&
                            elementFloat.IfNotNull(v => v.CssText).Equals("none") && lastChildFloat.IfNotNull(v => v.CssText).Equals("none") &&
                            lastChildClear.IfNotNull(v => v.CssText).Equals("none") && elementBorder.IfNotNull(v => v.CssText).Equals("none") &&
                            elementPading.IfNotNull(v => v.CssText).Equals("0") && elementHeight.IfNotNull(v => v.CssText).Equals("auto") &&
                            elementMaxheight.IfNotNull(v => v.CssText).Equals("none") && elementMarginBottom != null && lastChildMarginBottom != null)
                        {
                            double elementMarginValue = elementMarginBottom.GetFloatValue(CssPrimitiveType.Px);
                            double lastChildMarginValue = lastChildMarginBottom.GetFloatValue(CssPrimitiveType.Px);

                            // Equal bottoms keep the parent's margin and drop the last child's.
                            if (elementMarginValue == lastChildMarginValue)
                            {
                                lastChildElement.SetPropertyCssValues("margin-bottom", "0em");
                            }
                            else
                            {
                                // Example: parent 8px and child 20px give parent "20.00px" and
                                // child "0em".
                                double marginMax = elementMarginBottom?.GetFloatValue(CssPrimitiveType.Px) > lastChildMarginBottom?.GetFloatValue(CssPrimitiveType.Px) ?
                                    elementMarginBottom.GetFloatValue(CssPrimitiveType.Px) : lastChildMarginBottom.GetFloatValue(CssPrimitiveType.Px);
                                element.SetPropertyCssValues("margin-bottom", marginMax.ToString("0.00", CultureInfo.InvariantCulture) + "px");
                                lastChildElement.SetPropertyCssValues("margin-bottom", "0em");
                            }
                        }
                    }
                }
                // Sibling collapsing does not check border, padding or height, because those do
                // not separate adjacent sibling margins. The gap always ends up carried by the
                // sibling's top margin unless the two margins are equal.
                if (element.NextSibling is CssXmlElement nextSiblingElement)
                {
                    var nextSiblingElementStyle = nextSiblingElement.GetComputedStyle(pseudoSelectors);
                    var nextSiblingMarginTop = nextSiblingElementStyle.GetPropertyCssValue("margin-top") as CssAbsPrimitiveLengthValue;
                    ICssValue nextSiblingPosition = nextSiblingElementStyle.GetPropertyCssValue("position");
                    ICssValue nextSiblingFloat = nextSiblingElementStyle.GetPropertyCssValue("float");
                    ICssValue nextSiblingClear = nextSiblingElementStyle.GetPropertyCssValue("clear");
                    var nextSiblingDisplay = nextSiblingElementStyle.GetPropertyCssValue("display").CssText;
                    if (!nextSiblingDisplay.StartsWith("table-", StringComparison.InvariantCultureIgnoreCase) || nextSiblingDisplay.Equals("table-caption", StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (!elementPosition.IfNotNull(v => v.CssText).Equals("absolute") && !nextSiblingPosition.IfNotNull(v => v.CssText).Equals("absolute") &&
                            elementFloat.IfNotNull(v => v.CssText).Equals("none") && nextSiblingFloat.IfNotNull(v => v.CssText).Equals("none") &&
                            nextSiblingClear.IfNotNull(v => v.CssText).Equals("none") && elementMarginBottom != null && nextSiblingMarginTop != null)
                        {
                            double elementMarginValue = elementMarginBottom.GetFloatValue(CssPrimitiveType.Px);
                            double nextSiblingmarginValue = nextSiblingMarginTop.GetFloatValue(CssPrimitiveType.Px);
                            // Equal values zero the element's bottom and leave the sibling's top
                            // as the single gap.
                            if (elementMarginValue == nextSiblingmarginValue)
                            {
                                element.SetPropertyCssValues("margin-bottom", "0em");
                            }
                            else
                            {
                                // Example: element bottom 20px and sibling top 12px set the
                                // element to "0em" and the sibling to "20.00px".
                                double margin = elementMarginBottom.GetFloatValue(CssPrimitiveType.Px) > nextSiblingMarginTop.GetFloatValue(CssPrimitiveType.Px) ?
                                    elementMarginBottom.GetFloatValue(CssPrimitiveType.Px) : nextSiblingMarginTop.GetFloatValue(CssPrimitiveType.Px);
                                element.SetPropertyCssValues("margin-bottom", "0em");
                                nextSiblingElement.SetPropertyCssValues("margin-top", margin.ToString("0.00", CultureInfo.InvariantCulture) + "px");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the node itself when it is a CssXmlElement, otherwise the nearest CssXmlElement
        /// ancestor, for example the parent of a text node. It returns null when no such ancestor
        /// exists, which includes attributes, whose ParentNode is null. It throws for nodes outside
        /// a CssXmlDocument, including an XmlDocument itself, whose OwnerDocument is null.
        /// </summary>
        public static CssXmlElement DetermineStyledElement(XmlNode node)
        {
            if (!(node.OwnerDocument is CssXmlDocument))
            {
                throw new InvalidOperationException("not a css document!");
            }
            if (node is CssXmlElement)
            {
                return (CssXmlElement)node;
            }
            while (node.ParentNode != null)
            {
                if (node.ParentNode is CssXmlElement)
                {
                    return (CssXmlElement)node.ParentNode;
                }
                else
                {
                    node = node.ParentNode;
                }
            }

            return null;
        }
    }
}
