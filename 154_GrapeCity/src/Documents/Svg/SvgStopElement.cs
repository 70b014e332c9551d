/*
 * Represents a gradient stop. A static attribute table, built once from the common SVG attribute
 * creators plus offset, stop-color and stop-opacity, is used for both parsing and writing.
 * Nullable properties expose each attribute, deleting it on null and raising NotifyChanged after
 * each set. The internal Get...Value methods supply fallbacks of offset 0, black and opacity 1
 * when an attribute is missing.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Svg
{
	// https://www.w3.org/TR/SVG11/pservers.html#StopElementAttributes

	internal class SvgStopElement : SvgElement
	{
		public const string SvgName = "stop";

		public SvgStopElement()
			: base(SvgElementType.Stop)
		{ }

		public override string ElementName => SvgName;

		private static readonly Dictionary<string, Func<SvgAttribute>> attributeCreators;

		static SvgStopElement()
		{
			attributeCreators = BuildAttributeMap();
		}

		internal override void ParseAttributes(XmlReader r, GcSvgDocument doc)
		{
			ProcessXmlAttributes(r, doc, attributeCreators);
		}

		internal override void WriteAttributes()
		{
			SaveXmlAttributes(attributeCreators);
		}

		internal override SvgElement CreateCopy()
		{
			return CloneTo(new SvgStopElement());
		}

		/// <summary>
		/// Common SVG attributes plus the three stop-specific entries.
		/// </summary>
		internal static Dictionary<string, Func<SvgAttribute>> BuildAttributeMap()
		{
			var sn = InitAttributeCreators_SVGAttribute();

			SetAttr(sn, SvgAttributeType.Offset);
			SetAttr(sn, SvgAttributeType.StopColor);
			SetAttr(sn, SvgAttributeType.StopOpacity);

			return sn;
		}

		/// <summary>
		/// Gets or sets the position of the gradient stop, either a percentage or a number. The offset specifies where the gradient stop is placed along the gradient vector.
		/// </summary>
		public float? Offset
		{
			// Offset is backed by an SvgOpacityAttribute2 and read through its Opacity member, so
			// it is a float rather than an SvgLength.
			get => ((SvgOpacityAttribute2)GetAttribute(SvgAttributeType.Offset))?.Opacity;
			set
			{
				if (value == null)
					RemoveAttribute(SvgAttributeType.Offset);
				else
				{
					var attr = (SvgOpacityAttribute2)GetOrAddAttribute(SvgAttributeType.Offset);
					attr.Opacity = value.Value;
				}
				NotifyChanged();
			}
		}

		/// <summary>
		/// A missing offset, or one stored under another attribute type, yields 0, which places the
		/// stop at the start of the gradient vector.
		/// </summary>
		internal float GetOffsetValue()
		{
			var attr = GetAttribute(SvgAttributeType.Offset);
			if (attr is SvgOpacityAttribute2 attrNumber)
				return attrNumber.Opacity;

			return 0;
		}

		/// <summary>
		/// Gets or sets the color of the gradient stop.
		/// </summary>
		public SvgColor? StopColor
		{
			get => ((SvgColorAttribute)GetAttribute(SvgAttributeType.StopColor))?.Color;
			set
			{
				if (value == null)
					RemoveAttribute(SvgAttributeType.StopColor);
				else
				{
					var attr = (SvgColorAttribute)GetOrAddAttribute(SvgAttributeType.StopColor);
					attr.Color = value.Value;
				}
				NotifyChanged();
			}
		}

		internal SvgColor GetStopColorValue()
		{
			var attr = GetAttribute(SvgAttributeType.StopColor);
			if (attr is SvgColorAttribute attrColor)
				return attrColor.Color;

			// A missing stop-color yields SvgColor.Black.
			return SvgColor.Black;
		}

		/// <summary>
		/// Gets or sets the opacity of the gradient stop.
		/// </summary>
		public float? StopOpacity
		{
			// Stop opacity is backed by SvgOpacityAttribute, a different type from the one behind
			// Offset; the casts are not interchangeable.
			get => ((SvgOpacityAttribute)GetAttribute(SvgAttributeType.StopOpacity))?.Opacity;
			set
			{
				if (value == null)
					RemoveAttribute(SvgAttributeType.StopOpacity);
				else
				{
					var attr = (SvgOpacityAttribute)GetOrAddAttribute(SvgAttributeType.StopOpacity);
					attr.Opacity = value.Value;
				}
				NotifyChanged();
			}
		}

		internal float GetStopOpacityValue()
		{
			var attr = GetAttribute(SvgAttributeType.StopOpacity);
			if (attr is SvgOpacityAttribute attrOpacity)
				return attrOpacity.Opacity;

			// A missing opacity yields 1, so the stop is fully opaque.
			return 1;
		}
	}
}
