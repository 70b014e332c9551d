/*
 * Parses a paint-order value into one of six SvgPaintOrder values, each a full ordering of fill,
 * stroke and markers, and writes it back as all three keywords. Only the first two words decide
 * the result, so any third word is ignored. Unrecognised words fall back to Normal instead of
 * throwing, and every value except "inherit" ends with this instance being added.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.Documents.Svg;

namespace GrapeCity.Documents.OpenType
{
    internal class SvgPaintOrderAttribute : SvgAttribute
    {
        private SvgPaintOrder _value;

        internal SvgPaintOrderAttribute(SvgAttributeType type)
            : base(type)
        {
        }

        internal override SvgAttribute Clone()
        {
            return new SvgPaintOrderAttribute(AttributeType)
            {
                _value = _value,
            };
        }

        public SvgPaintOrder PaintOrder
        {
            get { return _value; }
            internal set { _value = value; }
        }

        internal override bool Parse(string attributeValue, ref List<SvgAttribute> attributes)
        {
            attributeValue = attributeValue.Trim().ToLowerInvariant();
            if (attributeValue.Length == 0)
            {
                attributeValue = "initial";
            }
            else if (attributeValue == "inherit")
            {
                // "inherit" returns false and adds nothing.
                return false;
            }

            // Normal is the fallback for every case below that matches nothing, for example "fill"
            // alone or "fill stroke".
            _value = SvgPaintOrder.Normal;

            if (attributeValue != "normal" && attributeValue != "initial" && attributeValue != "none")
            {
                var keywords = SvgParsing.SplitWhitespace(attributeValue);
                // A single word fixes only the item painted first: "stroke" gives Stroke,
                // "markers" gives Markers, and "fill" or any other word keeps Normal.
                if (keywords.Length == 1)
                {
                    if (keywords[0] == "stroke")
                    {
                        _value = SvgPaintOrder.Stroke;
                    }
                    else if (keywords[0] == "markers")
                    {
                        _value = SvgPaintOrder.Markers;
                    }
                }
                else if (keywords.Length >= 2)
                {
                    // With two words, the second word picks between the two orders that start with
                    // the first. "stroke markers" gives StrokeMarkers, "stroke fill" gives Stroke,
                    // "markers stroke" gives MarkersStroke, and "fill markers" gives FillMarkers.
                    if (keywords[0] == "fill" && keywords[1] == "markers")
                    {
                        _value = SvgPaintOrder.FillMarkers;
                    }
                    else if (keywords[0] == "stroke")
                    {
                        _value = (keywords[1] == "markers" ? SvgPaintOrder.StrokeMarkers : SvgPaintOrder.Stroke);
                    }
                    else if (keywords[0] == "markers")
                    {
                        _value = (keywords[1] == "stroke" ? SvgPaintOrder.MarkersStroke : SvgPaintOrder.Markers);
                    }
                }
            }
            // Reached for every value other than "inherit", so this instance is added and true is
            // returned even when no word was recognised.
            GetAttributeAddPoint(ref attributes).Add(this);
            return true;
        }

        internal override void WriteTo(XmlWriter writer, SvgElement owner)
        {
            string s = null;
            // Each value is spelled out as its full three-item order, so a parsed "stroke" is
            // written back as "stroke fill markers".
            switch (_value)
            {
                case SvgPaintOrder.Normal: s = "fill stroke markers"; break;
                case SvgPaintOrder.FillMarkers: s = "fill markers stroke"; break;
                case SvgPaintOrder.Stroke: s = "stroke fill markers"; break;
                case SvgPaintOrder.StrokeMarkers: s = "stroke markers fill"; break;
                case SvgPaintOrder.Markers: s = "markers fill stroke"; break;
                case SvgPaintOrder.MarkersStroke: s = "markers stroke fill"; break;
                default: break;
            }
            // A value outside the six cases writes no attribute.
            if (s != null)
            {
                writer.WriteAttributeString(AttributeName, s);
            }
        }
    }
}
