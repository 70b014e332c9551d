/*
 * Holds a shape's effect settings as reference parts plus three long measures and a matte preset.
 * DeepClone clones every reference part that is set. The two offsets go through
 * ShapeOffset.DeepClone from this document and the others through Clone, while the numbers and the
 * preset are copied by value.
 */
using GrapeCity.Documents.Excel.Drawing;
using System.ComponentModel;
namespace GrapeCity.Documents.Excel.Drawing.OOModels{

internal class ShapeEffectOptions 
{
	private ShapeOffset offset;

	private ShapeOffset secondaryOffset;

	private ShapeProperties start;

	private ShapeProperties end;

	private ShapeItemList color;

	private long blurRadius;

	private long distance;

	private long angle;

	private MaterialPreset matte;

	public ShapeEffectOptions()
	{
		// Sets the starting values named in the DefaultValue attributes below, because those
		// attributes do not assign anything themselves. The two offsets stay null, so no
		// ShapeOffset defaults apply until one is assigned.
		blurRadius = 0L;
		distance = 0L;
		angle = 0L;
		matte = MaterialPreset.warmMatte;
	}

	public ShapeOffset Offset
	{
		get
		{
			return offset;
		}
		set
		{
			offset = value;
		}
	}

	public ShapeOffset SecondaryOffset
	{
		get
		{
			return secondaryOffset;
		}
		set
		{
			secondaryOffset = value;
		}
	}

	public ShapeProperties Start
	{
		get
		{
			return start;
		}
		set
		{
			start = value;
		}
	}

	public ShapeProperties End
	{
		get
		{
			return end;
		}
		set
		{
			end = value;
		}
	}

	public ShapeItemList Color
	{
		get
		{
			return color;
		}
		set
		{
			color = value;
		}
	}

	/// <summary>
	/// The (Type, string) form of DefaultValue converts "0" to a long, so the default has the
	/// property's type rather than int.
	/// </summary>
	[DefaultValue(typeof(long), "0")]
	public long BlurRadius
	{
		get
		{
			return blurRadius;
		}
		set
		{
			blurRadius = value;
		}
	}

	[DefaultValue(typeof(long), "0")]
	public long Distance
	{
		get
		{
			return distance;
		}
		set
		{
			distance = value;
		}
	}

	[DefaultValue(typeof(long), "0")]
	public long Angle
	{
		get
		{
			return angle;
		}
		set
		{
			angle = value;
		}
	}

	[DefaultValue(MaterialPreset.warmMatte)]
	public MaterialPreset Matte
	{
		get
		{
			return matte;
		}
		set
		{
			matte = value;
		}
	}

	public ShapeEffectOptions DeepClone()
	{
		ShapeEffectOptions clone = (ShapeEffectOptions)MemberwiseClone();
		if (offset != null)
		{
			clone.offset = offset.DeepClone();
		}
		if (secondaryOffset != null)
		{
			clone.secondaryOffset = secondaryOffset.DeepClone();
		}
		if (start != null)
		{
			clone.start = start.Clone();
		}
		if (end != null)
		{
			clone.end = end.Clone();
		}
		if (color != null)
		{
			clone.color = color.Clone();
		}
		return clone;
	}
}
}
