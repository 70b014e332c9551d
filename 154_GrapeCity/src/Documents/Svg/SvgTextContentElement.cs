using System;
using System.Collections.Generic;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Svg
{
	// https://www.w3.org/TR/SVG11/text.html#TextContentElement

	internal abstract class SvgTextContentElement : SvgGraphicsElement
	{
		/// <summary>
		/// Base for text content elements, adding textLength, lengthAdjust and unicode-bidi on top
		/// of the graphics attributes.
		/// </summary>
		protected SvgTextContentElement(SvgElementType elementType) : base(elementType)
		{ }

		internal static Dictionary<string, Func<SvgAttribute>> CreateAttributes()
		{
			var sn = SvgGraphicsElement.CreateAttributes();

			SetAttr(sn, SvgAttributeType.TextLength);
			SetAttr(sn, SvgAttributeType.LengthAdjust);
			SetAttr(sn, SvgAttributeType.UnicodeBidi);

			return sn;
		}

		/// <summary>
		/// Gets or sets the user agent's distance along the current direction from the start point to the end point of the rendered text.
		/// </summary>
		public SvgLength? TextLength
		{
			get => ((SvgLengthAttribute)GetAttribute(SvgAttributeType.TextLength))?.Length;
			set
			{
				if (value == null)
					RemoveAttribute(SvgAttributeType.TextLength);
				else
				{
					var attr = (SvgLengthAttribute)GetOrAddAttribute(SvgAttributeType.TextLength);
					attr.Length = value.Value;
				}
				NotifyChanged();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating how the user agent should adjust inter-character spacing or glyphs in this text in order to achieve a{@link #getTextLength() textLength} 
		/// print representation.
		/// </summary>
		public SvgLengthAdjust? LengthAdjust
		{
			// The lengthAdjust value is held in a generic enum attribute typed by SvgLengthAdjust.
			get => ((PushButtonAppearanceRenderer<SvgLengthAdjust>)GetAttribute(SvgAttributeType.LengthAdjust))?.Value;
			set
			{
				if (value == null)
					RemoveAttribute(SvgAttributeType.LengthAdjust);
				else
				{
					var attr = (PushButtonAppearanceRenderer<SvgLengthAdjust>)GetOrAddAttribute(SvgAttributeType.LengthAdjust);
					attr.Value = value.Value;
				}
				NotifyChanged();
			}
		}

		/// <summary>
		/// With no lengthAdjust the text is fitted by spacing.
		/// </summary>
		internal SvgLengthAdjust GetLengthAdjustValue()
		{
			var attr = GetAttribute(SvgAttributeType.LengthAdjust);
			if (attr is PushButtonAppearanceRenderer<SvgLengthAdjust> attrEnum)
				return attrEnum.Value;

			return SvgLengthAdjust.Spacing;
		}

		/// <summary>
		/// Gets or sets the extent to which the text is reordered.
		/// </summary>
		public SvgUnicodeBidi? UnicodeBidi
		{
			get => ((PushButtonAppearanceRenderer<SvgUnicodeBidi>)GetAttribute(SvgAttributeType.UnicodeBidi))?.Value;
			set
			{
				if (value == null)
					RemoveAttribute(SvgAttributeType.UnicodeBidi);
				else
				{
					var attr = (PushButtonAppearanceRenderer<SvgUnicodeBidi>)GetOrAddAttribute(SvgAttributeType.UnicodeBidi);
					attr.Value = value.Value;
				}
				NotifyChanged();
			}
		}

		/// <summary>
		/// With no unicode-bidi the value is Normal.
		/// </summary>
		internal SvgUnicodeBidi GetUnicodeBidiValue()
		{
			var attr = GetAttribute(SvgAttributeType.UnicodeBidi);
			if (attr is PushButtonAppearanceRenderer<SvgUnicodeBidi> attrEnum)
				return attrEnum.Value;

			return SvgUnicodeBidi.Normal;
		}
	}
}
