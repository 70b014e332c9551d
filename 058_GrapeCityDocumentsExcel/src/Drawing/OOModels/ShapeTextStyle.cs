/*
 * Holds the visual parts of a text style together with a scene, a list of paragraph strings, text
 * content options and body properties. DeepClone clones each visual part and the scene when they
 * are set, and copies the paragraph list into a new list. textContent and bodyProperties come
 * across only through the member-wise copy.
 */
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.AutoIo.Chart;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Drawing;
namespace GrapeCity.Documents.Excel.Drawing.OOModels{
internal class ShapeTextStyle 
{
	private OoDrawingModel fill;

	private SheetDrawingModel line;

	private SheetDrawingInfo shadow;

	private DrawingContainer glow;

	private DrawingContainerLite effect;

	private DrawingModelCollections reflection;

	private ChartLayers scene;

	private List<string> paragraphs;

	private DrawingObjectOptions textContent;

	private GridlineType bodyProperties;

	public ShapeTextStyle()
	{
		// Paragraphs starts as an empty list, while textContent starts null and is built on demand
		// by its getter.
		paragraphs = new List<string>();
	}

	public ShapeTextStyle DeepClone()
	{
		ShapeTextStyle clone = (ShapeTextStyle)MemberwiseClone();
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
		if (paragraphs != null)
		{
			clone.paragraphs = new List<string>(paragraphs);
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

	public List<string> Paragraphs
	{
		get
		{
			return paragraphs;
		}
		set
		{
			paragraphs = value;
		}
	}

	public DrawingObjectOptions TextContent
	{
		get
		{
			// Reading TextContent creates a DrawingObjectOptions the first time, so a get changes
			// the object. Because DeepClone copies this field member-wise, a style whose
			// TextContent was read before cloning shares one instance with its copy. A style that
			// was never read gives each side its own instance on first get.
			if (textContent == null)
			{
				textContent = new DrawingObjectOptions();
			}
			return textContent;
		}
		set
		{
			textContent = value;
		}
	}

	public GridlineType BodyProperties
	{
		get
		{
			return bodyProperties;
		}
		set
		{
			bodyProperties = value;
		}
	}
}
}
