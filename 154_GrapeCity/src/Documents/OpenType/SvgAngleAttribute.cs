/*
 * Holds an SvgAngle for one SVG attribute type, with the unit flags that attribute accepts fixed
 * at construction. Assigning Angle requires AllowsFlags to accept those flags, or
 * SvgException.AngleNotAllowed is thrown; a successful TryParseValue assigns this way and then
 * adds the attribute to the caller's list, and WriteAttribute writes the angle's string form.
 */
using System.Collections.Generic;
using System.Xml;
using GrapeCity.Documents.Svg;
namespace GrapeCity.Documents.OpenType;

internal class SvgAngleAttribute : SvgAttribute
{
	private SvgAngle angle;

	private readonly SvgUnitFlags allowedFlags;

	public SvgAngle Angle
	{
		get
		{
			return this.angle;
		}
		internal set
		{
			SvgAngleAttribute @this = this;
			if (!value.AllowsFlags(this.allowedFlags))
			{
				throw SvgException.AngleNotAllowed(value, this.AttributeType.ToString());
			}
			@this.angle = value;
		}
	}

	internal SvgAngleAttribute(SvgAttributeType attributeType, SvgUnitFlags allowedFlags)
		: base(attributeType)
	{
		this.allowedFlags = allowedFlags;
	}

	internal override SvgAttribute Clone()
	{
		return new SvgAngleAttribute(base.AttributeType, this.allowedFlags)
		{
			angle = this.angle
		};
	}

	internal override bool TryParseValue(string text, ref List<SvgAttribute> attributes)
	{
		SvgAngle? svgAngle = SvgAngle.Parse(text);
		if (svgAngle.HasValue)
		{
			Angle = svgAngle.Value;
			SvgAttribute.c(ref attributes).Add(this);
			return true;
		}
		return false;
	}

	internal override void WriteAttribute(XmlWriter writer, SvgElement element)
	{
		writer.WriteAttributeString(AttributeName, angle.ToString());
	}
}
