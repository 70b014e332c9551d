/*
 * Holds the visual parts of a shape style, a scene, a z-order number and a list of tag strings.
 * DeepClone gives the copy clones of every part that is set, a new tag list with the same strings,
 * and the z-order by value. As a result, tags added to the copy's list do not appear in the
 * source's list.
 */
using GrapeCity.Documents.Excel.AutoIo.Chart;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Drawing;
namespace GrapeCity.Documents.Excel.Drawing.OOModels{
internal class ShapeStyle2 
{
	private OoDrawingModel fill;

	private SheetDrawingModel line;

	private SheetDrawingInfo shadow;

	private DrawingContainer glow;

	private DrawingContainerLite effect;

	private DrawingModelCollections reflection;

	private ChartLayers scene;

	private uint zOrder;

	private List<string> tags;

	public ShapeStyle2()
	{
		// Tags starts as an empty list so callers can add to it without a null check, though the
		// Tags setter can still replace it with null.
		tags = new List<string>();
	}

	public ShapeStyle2 DeepClone()
	{
		ShapeStyle2 clone = (ShapeStyle2)MemberwiseClone();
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
		if (scene != null)
		{
			clone.scene = scene.Clone();
		}
		if (tags != null)
		{
			// The List copy constructor puts the strings into a new list; the strings themselves
			// are shared but cannot be changed in place.
			clone.tags = new List<string>(tags);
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

	public ChartLayers Scene
	{
		get
		{
			return scene;
		}
		set
		{
			scene = value;
		}
	}

	public uint ZOrder
	{
		get
		{
			return zOrder;
		}
		set
		{
			zOrder = value;
		}
	}

	public List<string> Tags
	{
		get
		{
			return tags;
		}
		set
		{
			tags = value;
		}
	}
}
}
