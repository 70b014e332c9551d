/*
 * Models an SVG radial gradient element on top of the shared gradient base. A static attribute
 * table is built once from the base gradient table plus center, radius and focal entries, and it
 * drives both parsing from an XmlReader and writing back. Nullable properties read and write the
 * underlying length attributes: setting null removes the attribute, and every set raises
 * NotifyChanged. The Get...Value helpers return this element's own value or a fallback, while the
 * Get...Inherited helpers first consult a template gradient when this element lacks the attribute.
 * Center and radius fall back to 50 percent and focal radius to zero; focal X and Y have no such
 * helpers here.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Svg
{
	// https://www.w3.org/TR/SVG11/pservers.html#RadialGradientAttributes

	internal class SvgRadialGradientElement : SvgGradientElement
	{
		public const string SvgName = "radialGradient";

		public SvgRadialGradientElement()
			: base(SvgElementType.RadialGradient)
		{ }

		public override string ElementName => SvgName;

		/// <summary>
		/// One string-keyed table for all instances, filled by the static constructor;
		/// ParseAttributes and WriteAttributes both hand it to the base helpers.
		/// </summary>
		private static readonly Dictionary<string, Func<SvgAttribute>> attributeCreators;

		static SvgRadialGradientElement()
		{
			// A static constructor runs before the type is first used, so the table exists before
			// any instance parses or writes.
			attributeCreators = CreateGradientAttributes();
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
			// CloneTo is given a fresh instance of this same type, so the copy stays a radial
			// gradient element.
			return CloneTo(new SvgRadialGradientElement());
		}

		/// <summary>
		/// Starts from the table returned by SvgGradientElement.CreateGradientAttributes and adds
		/// the six radial entries; this static method hides the base method of the same name.
		/// </summary>
		internal static Dictionary<string, Func<SvgAttribute>> CreateGradientAttributes()
		{
			var sn = SvgGradientElement.CreateGradientAttributes();

			SetAttr(sn, SvgAttributeType.CenterX);
			SetAttr(sn, SvgAttributeType.CenterY);
			SetAttr(sn, SvgAttributeType.Radius);
			SetAttr(sn, SvgAttributeType.FocalX);
			SetAttr(sn, SvgAttributeType.FocalY);
			SetAttr(sn, SvgAttributeType.FocalRadius);

			return sn;
		}

		/// <summary>
		/// Gets or sets the x-axis coordinate of the center of the largest (i.e., outermost) circle for the radial gradient.
		/// </summary>
		public SvgLength? CenterX
		{
			// Absent attribute gives null; the direct cast assumes any stored CenterX attribute is
			// an SvgLengthAttribute, whereas GetCenterXValue tests the type first.
			get => ((SvgLengthAttribute)GetAttribute(SvgAttributeType.CenterX))?.Length;
			set
			{
				// Null deletes the attribute rather than storing an empty value, so the getter
				// returns null again and the helpers below fall back to their defaults.
				if (value == null)
					RemoveAttribute(SvgAttributeType.CenterX);
				else
				{
					var attr = (SvgLengthAttribute)GetOrAddAttribute(SvgAttributeType.CenterX);
					attr.Length = value.Value;
				}
				// Raised on both branches, including when null removes an attribute that was not
				// there.
				NotifyChanged();
			}
		}

		/// <summary>
		/// Uses only this element and ignores any template; an element without a center X gives
		/// 50%.
		/// </summary>
		internal SvgLength GetCenterXValue()
		{
			if (GetAttribute(SvgAttributeType.CenterX) is SvgLengthAttribute attr)
				return attr.Length;

			return SvgLength.Percent50;
		}

		/// <summary>
		/// Checks this element first and the template only when the attribute is absent here; for
		/// example, no cx here and cx=20% on the template gives 20%, and neither gives 50%.
		/// </summary>
		internal SvgLength GetCenterXInherited(SvgRadialGradientElement gradientTemplate)
		{
			var attr = GetAttribute(SvgAttributeType.CenterX);
			// Only a missing attribute triggers the template lookup; a present attribute of
			// another type is kept and then falls through to the default.
			if (attr == null && gradientTemplate != null)
				attr = gradientTemplate.GetAttribute(SvgAttributeType.CenterX);

			if (attr is SvgLengthAttribute attrLength)
				return attrLength.Length;

			return SvgLength.Percent50;
		}

		/// <summary>
		/// Gets or sets the y-axis coordinate of the center of the radial gradient.
		/// </summary>
		public SvgLength? CenterY
		{
			get => ((SvgLengthAttribute)GetAttribute(SvgAttributeType.CenterY))?.Length;
			set
			{
				if (value == null)
					RemoveAttribute(SvgAttributeType.CenterY);
				else
				{
					var attr = (SvgLengthAttribute)GetOrAddAttribute(SvgAttributeType.CenterY);
					attr.Length = value.Value;
				}
				NotifyChanged();
			}
		}

		internal SvgLength GetCenterYValue()
		{
			if (GetAttribute(SvgAttributeType.CenterY) is SvgLengthAttribute attr)
				return attr.Length;

			return SvgLength.Percent50;
		}

		internal SvgLength GetCenterYInherited(SvgRadialGradientElement gradientTemplate)
		{
			var attr = GetAttribute(SvgAttributeType.CenterY);
			if (attr == null && gradientTemplate != null)
				attr = gradientTemplate.GetAttribute(SvgAttributeType.CenterY);

			if (attr is SvgLengthAttribute attrLength)
				return attrLength.Length;

			return SvgLength.Percent50;
		}

		/// <summary>
		/// Gets or sets the radius of the largest (i.e., outermost) circle for the radial gradient.
		/// </summary>
		public SvgLength? Radius
		{
			get => ((SvgLengthAttribute)GetAttribute(SvgAttributeType.Radius))?.Length;
			set
			{
				if (value == null)
					RemoveAttribute(SvgAttributeType.Radius);
				else
				{
					var attr = (SvgLengthAttribute)GetOrAddAttribute(SvgAttributeType.Radius);
					attr.Length = value.Value;
				}
				NotifyChanged();
			}
		}

		/// <summary>
		/// Radius shares the 50% fallback of the two center coordinates.
		/// </summary>
		internal SvgLength GetRadiusValue()
		{
			if (GetAttribute(SvgAttributeType.Radius) is SvgLengthAttribute attr)
				return attr.Length;

			return SvgLength.Percent50;
		}

		internal SvgLength GetRadiusInherited(SvgRadialGradientElement gradientTemplate)
		{
			var attr = GetAttribute(SvgAttributeType.Radius);
			if (attr == null && gradientTemplate != null)
				attr = gradientTemplate.GetAttribute(SvgAttributeType.Radius);

			if (attr is SvgLengthAttribute attrLength)
				return attrLength.Length;

			return SvgLength.Percent50;
		}

		/// <summary>
		/// Gets or sets the x-axis coordinate of the focal point for the radial gradient.
		/// </summary>
		public SvgLength? FocalX
		{
			get => ((SvgLengthAttribute)GetAttribute(SvgAttributeType.FocalX))?.Length;
			set
			{
				if (value == null)
					RemoveAttribute(SvgAttributeType.FocalX);
				else
				{
					var attr = (SvgLengthAttribute)GetOrAddAttribute(SvgAttributeType.FocalX);
					attr.Length = value.Value;
				}
				NotifyChanged();
			}
		}

		/// <summary>
		/// Gets or sets the y-axis coordinate of the focal point for the radial gradient.
		/// </summary>
		public SvgLength? FocalY
		{
			get => ((SvgLengthAttribute)GetAttribute(SvgAttributeType.FocalY))?.Length;
			set
			{
				if (value == null)
					RemoveAttribute(SvgAttributeType.FocalY);
				else
				{
					var attr = (SvgLengthAttribute)GetOrAddAttribute(SvgAttributeType.FocalY);
					attr.Length = value.Value;
				}
				NotifyChanged();
			}
		}

		/// <summary>
		/// Gets or sets the radius of the focal point for the radial gradient.
		/// </summary>
		public SvgLength? FocalRadius
		{
			get => ((SvgLengthAttribute)GetAttribute(SvgAttributeType.FocalRadius))?.Length;
			set
			{
				if (value == null)
					RemoveAttribute(SvgAttributeType.FocalRadius);
				else
				{
					var attr = (SvgLengthAttribute)GetOrAddAttribute(SvgAttributeType.FocalRadius);
					attr.Length = value.Value;
				}
				NotifyChanged();
			}
		}

		/// <summary>
		/// Unlike center and radius, a missing focal radius gives zero length.
		/// </summary>
		internal SvgLength GetFocalRadiusValue()
		{
			if (GetAttribute(SvgAttributeType.FocalRadius) is SvgLengthAttribute attr)
				return attr.Length;

			return SvgLength.Zero;
		}

		/// <summary>
		/// Same lookup order as the center helpers: own attribute, then the template's, then zero.
		/// </summary>
		internal SvgLength GetFocalRadiusInherited(SvgRadialGradientElement gradientTemplate)
		{
			var attr = GetAttribute(SvgAttributeType.FocalRadius);
			if (attr == null && gradientTemplate != null)
				attr = gradientTemplate.GetAttribute(SvgAttributeType.FocalRadius);

			if (attr is SvgLengthAttribute attrLength)
				return attrLength.Length;

			return SvgLength.Zero;
		}
	}
}
