/*
 * Groups the fill, line, shadow, glow, effect and reflection parts of a shape. No constructor sets
 * them, so every part starts null. DeepClone replaces only the parts that are set with clones:
 * glow and effect through DeepClone, and the other four through Clone.
 */
using GrapeCity.Documents.Excel.Drawing;
namespace GrapeCity.Documents.Excel.Drawing.OOModels{
internal class ShapeEffectSet 
{
	private OoDrawingModel fill;

	private SheetDrawingModel line;

	private SheetDrawingInfo shadow;

	private DrawingContainer glow;

	private DrawingContainerLite effect;

	private DrawingModelCollections reflection;

	/// <summary>
	/// A null part is left null in the copy rather than created, so the copy has the same set of
	/// present parts as the source.
	/// </summary>
	public ShapeEffectSet DeepClone()
	{
		ShapeEffectSet clone = (ShapeEffectSet)MemberwiseClone();
		if (fill != null)
		{
			clone.fill = fill.Clone();
		}
		if (line != null)
		{
			clone.line = line.Clone();
		}
		if (shadow != null)
		{
			clone.shadow = shadow.Clone();
		}
		if (glow != null)
		{
			clone.glow = glow.DeepClone();
		}
		if (effect != null)
		{
			clone.effect = effect.DeepClone();
		}
		if (reflection != null)
		{
			clone.reflection = reflection.Clone();
		}
		return clone;
	}

	public OoDrawingModel Fill
	{
		get
		{
			return fill;
		}
		set
		{
			fill = value;
		}
	}

	public SheetDrawingModel Line
	{
		get
		{
			return line;
		}
		set
		{
			line = value;
		}
	}

	public SheetDrawingInfo Shadow
	{
		get
		{
			return shadow;
		}
		set
		{
			shadow = value;
		}
	}

	public DrawingContainer Glow
	{
		get
		{
			return glow;
		}
		set
		{
			glow = value;
		}
	}

	public DrawingContainerLite Effect
	{
		get
		{
			return effect;
		}
		set
		{
			effect = value;
		}
	}

	public DrawingModelCollections Reflection
	{
		get
		{
			return reflection;
		}
		set
		{
			reflection = value;
		}
	}
}
}
