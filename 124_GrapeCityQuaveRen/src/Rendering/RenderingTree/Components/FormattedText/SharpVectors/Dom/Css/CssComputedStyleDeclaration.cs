/*
 * Computes an element's CSS property values by falling back to HTML presentational attributes
 * (align, bgcolor, border, nowrap, list type) when the styles collected by the base class don't
 * decide them. It also memoizes results per pseudo context. GetPropertyCssValue picks a cache by
 * PseudoContext and, on a miss, fills it from GetPropertyCssValueImpl. CollectProperty,
 * SetPropertyCssValues and the PseudoContext setter each clear every cache before delegating, so a
 * computed value never outlives a change to the collected styles or the context.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;

namespace GrapeCity.QuaveRen.Rendering.RenderingTree.Components.FormattedText.SharpVectors.Dom.Css
{
    internal class CssComputedStyleDeclaration : CssCollectedStyleDeclaration
    {
        public CssComputedStyleDeclaration(XmlElement elm) : base(elm)
        {
        }

        /// <summary>
        /// Maps a CSS property to the HTML attribute that stands in for it when no own style sets
        /// it; for example, with no style for border-left-width, an element with border="2" yields
        /// "2". The four border widths share "border" and the four border colors share
        /// "bordercolor".
        /// </summary>
        private static readonly IDictionary<string, string> _attributeMap = new Dictionary<string, string>{
            { "text-align", "align"},
            { "vertical-align", "valign"},
            { "width", "width"},
            { "height", "height"},
            { "background-color", "bgcolor"},
            { "padding", "cellpadding"},
            { "border-spacing", "cellspacing"},
            { "border-top-width", "border"},
            { "border-bottom-width", "border"},
            { "border-left-width", "border"},
            { "border-right-width", "border"},
            { "border-top-color", "bordercolor"},
            { "border-bottom-color", "bordercolor"},
            { "border-left-color", "bordercolor"},
            { "border-right-color", "bordercolor"},
        };

        /// <summary>
        /// Cache for PseudoSelectors.None, created eagerly; the first-line and first-letter caches
        /// below stay null until first looked up, which is why they are cleared with ?.
        /// </summary>
        private readonly IDictionary<string, ICssValue> _noneValues = new Dictionary<string, ICssValue>();
        private IDictionary<string, ICssValue> _firstLineValues;
        private IDictionary<string, ICssValue> _firstLetterValues;


        public override void CollectProperty(string name, int specificity, CssValue cssValue, CssStyleSheetType origin, PropertyPriority priority)
        {
            // A newly collected declaration can change any computed value, so cached results are
            // dropped before the base records it.
            _noneValues.Clear();
            _firstLineValues?.Clear();
            _firstLetterValues?.Clear();
            base.CollectProperty(name, specificity, cssValue, origin, priority);
        }

        public override void SetPropertyCssValues(string propertyName, string value)
        {
            _noneValues.Clear();
            _firstLineValues?.Clear();
            _firstLetterValues?.Clear();
            base.SetPropertyCssValues(propertyName, value);
        }

        public override PseudoSelectors PseudoContext
        {
            get => base.PseudoContext;
            protected set
            {
                // All three caches are cleared, not just the one for the new context.
                _noneValues.Clear();
                _firstLineValues?.Clear();
                _firstLetterValues?.Clear();
                base.PseudoContext = value;
            }
        }

        /// <summary>
        /// Returns the cached value for the current pseudo context, computing and storing it on a
        /// miss.
        /// </summary>
        public override ICssValue GetPropertyCssValue(string propertyName)
        {
            switch (PseudoContext)
            {
                case PseudoSelectors.None:
                    if (_noneValues.TryGetValue(propertyName, out var noneValue))
                    {
                        return noneValue;
                    }
                    // The assignment both stores and returns the value; a null result is cached
                    // too, because TryGetValue then finds the key and the computation is not
                    // repeated.
                    return _noneValues[propertyName] = GetPropertyCssValueImpl(propertyName);
                case PseudoSelectors.FirstLine:
                    if (_firstLineValues == null)
                    {
                        _firstLineValues = new Dictionary<string, ICssValue>();
                    }
                    if (_firstLineValues.TryGetValue(propertyName, out var firstLineValue))
                    {
                        return firstLineValue;
                    }
                    return _firstLineValues[propertyName] = GetPropertyCssValueImpl(propertyName);
                case PseudoSelectors.FirstLetter:
                    if (_firstLetterValues == null)
                    {
                        _firstLetterValues = new Dictionary<string, ICssValue>();
                    }
                    if (_firstLetterValues.TryGetValue(propertyName, out var firstLetterValue))
                    {
                        return firstLetterValue;
                    }
                    return _firstLetterValues[propertyName] = GetPropertyCssValueImpl(propertyName);
                // Any other pseudo context is computed afresh on every call and never cached.
                default:
                    return GetPropertyCssValueImpl(propertyName);
            }
        }

        private ICssValue GetPropertyCssValueImpl(string propertyName)
        {
            // These properties skip every attribute fallback below and come straight from the
            // collected styles.
            if (propertyName == "font-family" || propertyName == "font-weight" || propertyName == "font-style"
                || propertyName == "text-decoration"
                || propertyName == "background-image")
            {
                return base.GetPropertyCssValue(propertyName);
            }

            // Attribute fallbacks apply only when the element has no collected value for the
            // property, or only an inherit value.
            if (!HasOwnStyle(propertyName))
            {
                // A table's align becomes its float; align="left" yields "left", while "center" or
                // an empty value falls through and ends at the base lookup.
                if (Element.Name == "table" && propertyName == "float" && Element.HasAttribute("align"))
                {
                    var align = Element.GetAttribute("align");
                    if (!string.IsNullOrEmpty(align) && align != "center")
                    {
                        return CssValue.GetCssValue(align);
                    }
                }


                // For img, align="left"/"right" only answers float and
                // align="top"/"middle"/"bottom" only answers vertical-align; e.g. align="left"
                // asked for vertical-align falls through to the valign mapping below.
                if (Element.Name == "img")
                {
                    if (propertyName == "float" || propertyName == "vertical-align")
                    {
                        if (Element.HasAttribute("align"))
                        {
                            var align = Element.GetAttribute("align");
                            if (!string.IsNullOrEmpty(align))
                            {
                                if (align == "left" || align == "right")
                                {
                                    if (propertyName == "float")
                                    {
                                        return align == "left" ? Left : Right;
                                    }
                                }
                                else if (align == "top" || align == "middle" || align == "bottom")
                                {
                                    if (propertyName == "vertical-align")
                                    {
                                        return align == "top" ? Top : align == "bottom" ? Bottom : Middle;
                                    }
                                }
                            }
                        }
                    }
                }

                // An attribute that is present but empty is ignored, so the base value is used
                // instead.
                if (_attributeMap.TryGetValue(propertyName, out var attr) && Element.HasAttribute(attr))
                {
                    string attrValue = Element.GetAttribute(attr);
                    if (!string.IsNullOrEmpty(attrValue))
                    {
                        return CssValue.GetCssValue(attrValue);
                    }
                }

                // The mere presence of nowrap, whatever its value, gives white-space nowrap.
                if (propertyName.Equals("white-space", StringComparison.InvariantCultureIgnoreCase) && Element.HasAttribute("nowrap"))
                {
                    return NoWrap;
                }

                if (propertyName.Equals("border-top-style", StringComparison.InvariantCultureIgnoreCase) ||
                    propertyName.Equals("border-left-style", StringComparison.InvariantCultureIgnoreCase) ||
                    propertyName.Equals("border-right-style", StringComparison.InvariantCultureIgnoreCase) ||
                    propertyName.Equals("border-bottom-style", StringComparison.InvariantCultureIgnoreCase)) {
                    // Borders get a solid style when border is present and not "0" (so border=""
                    // still counts) or bordercolor is non-empty; border="0" with no bordercolor
                    // falls through to the base.
                    if ((Element.HasAttribute("border") && Element.GetAttribute("border") != "0") ||
                        (Element.HasAttribute("bordercolor") && !string.IsNullOrEmpty(Element.GetAttribute("bordercolor"))))
                    {
                        return Solid;
                    }
                }
            }
            
            // Outside the own-style check, so an ol type attribute overrides even a collected
            // list-style-type; an unrecognized type falls through to the base value.
            if (propertyName.Equals("list-style-type", StringComparison.InvariantCultureIgnoreCase) && Element.Name == "ol" && Element.HasAttribute("type"))
            {
                var style = ConvertOlType(Element.GetAttribute("type"));
                if (style != null)
                {
                    return CssValue.GetCssValue(style);
                }
            }

            // The ul type value is passed through unchanged, e.g. "square" becomes a
            // list-style-type of "square".
            if (propertyName.Equals("list-style-type", StringComparison.InvariantCultureIgnoreCase) && Element.Name == "ul" && Element.HasAttribute("type"))
            {
                    return CssValue.GetCssValue(Element.GetAttribute("type"));
            }

            return base.GetPropertyCssValue(propertyName);
        }

        /// <summary>
        /// Translates ol type codes case-sensitively, so "A" gives upper-alpha and "a" gives
        /// lower-alpha; any other code gives null.
        /// </summary>
        private string ConvertOlType(string attributeValue)
        {
            switch (attributeValue)
            {
                case "A":
                    return "upper-alpha";
                case "a":
                    return "lower-alpha";
                case "1":
                    return "decimal";
                case "I":
                    return "upper-roman";
                case "i":
                    return "lower-roman";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Shared value instances returned by the attribute fallbacks, reused across all elements.
        /// </summary>
        private static readonly CssValue Left = new CssValue(CssValueType.Custom, "left");
        private static readonly CssValue Right = new CssValue(CssValueType.Custom, "right");
        private static readonly CssValue Top = new CssValue(CssValueType.Custom, "top");
        private static readonly CssValue Middle = new CssValue(CssValueType.Custom, "middle");
        private static readonly CssValue Bottom = new CssValue(CssValueType.Custom, "bottom");
        private static readonly CssValue NoWrap = new CssValue(CssValueType.Custom, "nowrap");
        private static readonly CssValue Solid = new CssValue(CssValueType.Custom, "solid");

        /// <summary>
        /// True only when a collected value exists for the property and is not inherit; an inherit
        /// value counts as no own style.
        /// </summary>
        private bool HasOwnStyle(string propertyName)
        {
            return CollectedStyles.TryGetValue(propertyName, out var v) && v.CssValue.CssValueType != CssValueType.Inherit;
        }
    }
}
