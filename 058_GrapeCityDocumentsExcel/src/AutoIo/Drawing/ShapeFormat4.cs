/*
 * Plain data holders for shape formatting. ShapeFormat4 and ShapeFormatWithText each keep a text
 * value and sixteen style properties. Each style property reads and writes a member of one
 * StyleSheet that is created on first write, and its public name differs from the member it uses.
 * The remaining classes are property bags that nest into one another: fills and brushes, style
 * groups, picture layers, lines, arrows, shadow, glow, reflection and hyperlinks. A few helpers
 * turn PercentValue or IntegerValue into nullable or zero-defaulted numbers, and no setter here
 * validates or copies what it is given.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

/// <summary>
/// The sixteen style properties each map to a different StyleSheet member, so writing one never
/// changes what another returns. A caller reading back a value must use the same property it wrote
/// through.
/// </summary>
internal class ShapeFormat4
{
	/// <summary>
	/// Stays null until Text is first assigned, so reading Text before that returns null rather
	/// than an empty string.
	/// </summary>
	private TagText tagText;

	/// <summary>
	/// Created by the first setter of any style property, even when the value assigned is null.
	/// Getters use the null-conditional operator, so reading never allocates and returns null until
	/// some setter has run.
	/// </summary>
	private StyleSheet styleSheet;

	public string Text
	{
		get
		{
			return tagText?.Tag;
		}
		set
		{
			if (tagText == null)
			{
				tagText = new TagText();
			}
			tagText.Tag = value;
		}
	}

	/// <summary>
	/// Background color is stored in StyleSheet.Outline. The public names do not follow the
	/// StyleSheet member names, so each accessor pair has to be read to learn where a value lives.
	/// </summary>
	public ColorValue BackgroundColor
	{
		get
		{
			return styleSheet?.Outline;
		}
		set
		{
			if (styleSheet == null)
			{
				styleSheet = new StyleSheet();
			}
			styleSheet.Outline = value;
		}
	}

	/// <summary>
	/// Foreground color goes to OutlineAlt, a member separate from the Outline used by
	/// BackgroundColor.
	/// </summary>
	public ColorValue ForegroundColor
	{
		get
		{
			return styleSheet?.OutlineAlt;
		}
		set
		{
			if (styleSheet == null)
			{
				styleSheet = new StyleSheet();
			}
			styleSheet.OutlineAlt = value;
		}
	}

	public FillFormat3 FillStyle
	{
		get
		{
			return styleSheet?.Shadow;
		}
		set
		{
			if (styleSheet == null)
			{
				styleSheet = new StyleSheet();
			}
			styleSheet.Shadow = value;
		}
	}

	public EffectFormat2 EffectStyle
	{
		get
		{
			return styleSheet?.Glow;
		}
		set
		{
			if (styleSheet == null)
			{
				styleSheet = new StyleSheet();
			}
			styleSheet.Glow = value;
		}
	}

	/// <summary>
	/// Reads OutlineCopy, not Outline, so TextColor and BackgroundColor hold independent references
	/// even though both are ColorValue.
	/// </summary>
	public ColorValue TextColor
	{
		get
		{
			return styleSheet?.OutlineCopy;
		}
		set
		{
			if (styleSheet == null)
			{
				styleSheet = new StyleSheet();
			}
			styleSheet.OutlineCopy = value;
		}
	}

	public FillColorValue FillColor
	{
		get
		{
			return styleSheet?.SoftEdge;
		}
		set
		{
			if (styleSheet == null)
			{
				styleSheet = new StyleSheet();
			}
			styleSheet.SoftEdge = value;
		}
	}

	/// <summary>
	/// OutlineColor and ShadowColor share the StrokeColorValue type but use Reflection and
	/// ReflectionCopy respectively, so setting one leaves the other untouched.
	/// </summary>
	public StrokeColorValue OutlineColor
	{
		get
		{
			return styleSheet?.Reflection;
		}
		set
		{
			if (styleSheet == null)
			{
				styleSheet = new StyleSheet();
			}
			styleSheet.Reflection = value;
		}
	}

	public ScaleMeasure ScaleValue
	{
		get
		{
			return styleSheet?.Theme;
		}
		set
		{
			if (styleSheet == null)
			{
				styleSheet = new StyleSheet();
			}
			styleSheet.Theme = value;
		}
	}

	public MarginMeasure MarginValue
	{
		get
		{
			return styleSheet?.Scene;
		}
		set
		{
			if (styleSheet == null)
			{
				styleSheet = new StyleSheet();
			}
			styleSheet.Scene = value;
		}
	}

	public StrokeColorValue ShadowColor
	{
		get
		{
			return styleSheet?.ReflectionCopy;
		}
		set
		{
			if (styleSheet == null)
			{
				styleSheet = new StyleSheet();
			}
			styleSheet.ReflectionCopy = value;
		}
	}

	/// <summary>
	/// Width through ScaleY map in order onto Shape3D, Shape3DAlt, Shape3DTop, Shape3DBottom,
	/// Shape3DSide and Shape3DDepth. For example, OffsetY written here is read back only through
	/// OffsetY, from Shape3DBottom.
	/// </summary>
	public NumericValue Width
	{
		get
		{
			return styleSheet?.Shape3D;
		}
		set
		{
			if (styleSheet == null)
			{
				styleSheet = new StyleSheet();
			}
			styleSheet.Shape3D = value;
		}
	}

	public NumericValue Height
	{
		get
		{
			return styleSheet?.Shape3DAlt;
		}
		set
		{
			if (styleSheet == null)
			{
				styleSheet = new StyleSheet();
			}
			styleSheet.Shape3DAlt = value;
		}
	}

	public NumericValue OffsetX
	{
		get
		{
			return styleSheet?.Shape3DTop;
		}
		set
		{
			if (styleSheet == null)
			{
				styleSheet = new StyleSheet();
			}
			styleSheet.Shape3DTop = value;
		}
	}

	public NumericValue OffsetY
	{
		get
		{
			return styleSheet?.Shape3DBottom;
		}
		set
		{
			if (styleSheet == null)
			{
				styleSheet = new StyleSheet();
			}
			styleSheet.Shape3DBottom = value;
		}
	}

	public NumericValue ScaleX
	{
		get
		{
			return styleSheet?.Shape3DSide;
		}
		set
		{
			if (styleSheet == null)
			{
				styleSheet = new StyleSheet();
			}
			styleSheet.Shape3DSide = value;
		}
	}

	public NumericValue ScaleY
	{
		get
		{
			return styleSheet?.Shape3DDepth;
		}
		set
		{
			if (styleSheet == null)
			{
				styleSheet = new StyleSheet();
			}
			styleSheet.Shape3DDepth = value;
		}
	}
}
/// <summary>
/// Single mutable string slot used by ShapeFormatWithText to hold its text.
/// </summary>
internal class TextValue
{
	private string value;

	public string Value
	{
		get
		{
			return value;
		}
		set
		{
			this.value = value;
		}
	}
}
/// <summary>
/// Uses the same StyleSheet mapping for its sixteen style properties as ShapeFormat4 and differs
/// only in keeping text in a TextValue. The two classes share no code, so a mapping changed in one
/// stays as it was in the other.
/// </summary>
internal class ShapeFormatWithText
{
	/// <summary>
	/// Created on the first Text assignment; until then Text reads as null.
	/// </summary>
	private TextValue textValue;

	private StyleSheet styleSheet;

	public string Text
	{
		get
		{
			return textValue?.Value;
		}
		set
		{
			if (textValue == null)
			{
				textValue = new TextValue();
			}
			textValue.Value = value;
		}
	}

	public ColorValue BackgroundColor
	{
		get
		{
			return styleSheet?.Outline;
		}
		set
		{
			if (styleSheet == null)
			{
				styleSheet = new StyleSheet();
			}
			styleSheet.Outline = value;
		}
	}

	public ColorValue ForegroundColor
	{
		get
		{
			return styleSheet?.OutlineAlt;
		}
		set
		{
			if (styleSheet == null)
			{
				styleSheet = new StyleSheet();
			}
			styleSheet.OutlineAlt = value;
		}
	}

	public FillFormat3 FillStyle
	{
		get
		{
			return styleSheet?.Shadow;
		}
		set
		{
			if (styleSheet == null)
			{
				styleSheet = new StyleSheet();
			}
			styleSheet.Shadow = value;
		}
	}

	public EffectFormat2 EffectStyle
	{
		get
		{
			return styleSheet?.Glow;
		}
		set
		{
			if (styleSheet == null)
			{
				styleSheet = new StyleSheet();
			}
			styleSheet.Glow = value;
		}
	}

	public ColorValue TextColor
	{
		get
		{
			return styleSheet?.OutlineCopy;
		}
		set
		{
			if (styleSheet == null)
			{
				styleSheet = new StyleSheet();
			}
			styleSheet.OutlineCopy = value;
		}
	}

	public FillColorValue FillColor
	{
		get
		{
			return styleSheet?.SoftEdge;
		}
		set
		{
			if (styleSheet == null)
			{
				styleSheet = new StyleSheet();
			}
			styleSheet.SoftEdge = value;
		}
	}

	public StrokeColorValue OutlineColor
	{
		get
		{
			return styleSheet?.Reflection;
		}
		set
		{
			if (styleSheet == null)
			{
				styleSheet = new StyleSheet();
			}
			styleSheet.Reflection = value;
		}
	}

	public ScaleMeasure ScaleValue
	{
		get
		{
			return styleSheet?.Theme;
		}
		set
		{
			if (styleSheet == null)
			{
				styleSheet = new StyleSheet();
			}
			styleSheet.Theme = value;
		}
	}

	public MarginMeasure MarginValue
	{
		get
		{
			return styleSheet?.Scene;
		}
		set
		{
			if (styleSheet == null)
			{
				styleSheet = new StyleSheet();
			}
			styleSheet.Scene = value;
		}
	}

	public StrokeColorValue ShadowColor
	{
		get
		{
			return styleSheet?.ReflectionCopy;
		}
		set
		{
			if (styleSheet == null)
			{
				styleSheet = new StyleSheet();
			}
			styleSheet.ReflectionCopy = value;
		}
	}

	public NumericValue Width
	{
		get
		{
			return styleSheet?.Shape3D;
		}
		set
		{
			if (styleSheet == null)
			{
				styleSheet = new StyleSheet();
			}
			styleSheet.Shape3D = value;
		}
	}

	public NumericValue Height
	{
		get
		{
			return styleSheet?.Shape3DAlt;
		}
		set
		{
			if (styleSheet == null)
			{
				styleSheet = new StyleSheet();
			}
			styleSheet.Shape3DAlt = value;
		}
	}

	public NumericValue OffsetX
	{
		get
		{
			return styleSheet?.Shape3DTop;
		}
		set
		{
			if (styleSheet == null)
			{
				styleSheet = new StyleSheet();
			}
			styleSheet.Shape3DTop = value;
		}
	}

	public NumericValue OffsetY
	{
		get
		{
			return styleSheet?.Shape3DBottom;
		}
		set
		{
			if (styleSheet == null)
			{
				styleSheet = new StyleSheet();
			}
			styleSheet.Shape3DBottom = value;
		}
	}

	public NumericValue ScaleX
	{
		get
		{
			return styleSheet?.Shape3DSide;
		}
		set
		{
			if (styleSheet == null)
			{
				styleSheet = new StyleSheet();
			}
			styleSheet.Shape3DSide = value;
		}
	}

	public NumericValue ScaleY
	{
		get
		{
			return styleSheet?.Shape3DDepth;
		}
		set
		{
			if (styleSheet == null)
			{
				styleSheet = new StyleSheet();
			}
			styleSheet.Shape3DDepth = value;
		}
	}
}
/// <summary>
/// Wraps one PercentValue. FillColorValue, StrokeColorValue and NumericValue have the same shape
/// but are distinct types, so the compiler will not let one stand in for another.
/// </summary>
internal class ColorValue
{
	private PercentValue data;

	public PercentValue Data
	{
		get
		{
			return data;
		}
		set
		{
			data = value;
		}
	}
}
/// <summary>
/// Has no members, so an instance carries nothing but its type; the same holds for FillFormat3 and
/// EffectFormat2 below.
/// </summary>
internal class PlaceholderFormat
{
}
internal class FillFormat3
{
}
internal class EffectFormat2
{
}
internal class FillColorValue
{
	private PercentValue data;

	public PercentValue Data
	{
		get
		{
			return data;
		}
		set
		{
			data = value;
		}
	}
}
internal class StrokeColorValue
{
	private PercentValue data;

	public PercentValue Data
	{
		get
		{
			return data;
		}
		set
		{
			data = value;
		}
	}
}
/// <summary>
/// Holds an IntegerValue and offers two ways to read an integer, one nullable and one defaulting to
/// zero.
/// </summary>
internal class ScaleMeasure
{
	private IntegerValue measure;

	public IntegerValue Measure
	{
		get
		{
			return measure;
		}
		set
		{
			measure = value;
		}
	}

	/// <summary>
	/// Returns null when no Measure is set; otherwise it returns whatever Measure.ToNullableInt
	/// gives, which may itself be null.
	/// </summary>
	public int? GetIndex()
	{
		if (Measure == null)
		{
			return null;
		}
		return Measure.ToNullableInt();
	}

	/// <summary>
	/// Static and independent of any instance. It takes a PercentValue, not this object's
	/// IntegerValue, and yields 0 both for a null argument and when GetIntValue has no value.
	/// </summary>
	public static int GetIndexOrZero(PercentValue value)
	{
		if (value == null)
		{
			return 0;
		}
		return value.GetIntValue().GetValueOrDefault();
	}
}
internal class MarginMeasure
{
	private IntegerValue measure;

	public IntegerValue Measure
	{
		get
		{
			return measure;
		}
		set
		{
			measure = value;
		}
	}
}
/// <summary>
/// Numeric value kept as a PercentValue, readable as a nullable double or a rounded nullable int.
/// </summary>
internal class NumericValue
{
	private PercentValue data;

	public PercentValue Data
	{
		get
		{
			return data;
		}
		set
		{
			data = value;
		}
	}

	/// <summary>
	/// Null when Data is unset; otherwise the double from Data.GetValue, possibly null.
	/// </summary>
	public double? GetNumber()
	{
		if (Data == null)
		{
			return null;
		}
		return Data.GetValue();
	}

	/// <summary>
	/// Converts through GetNumber with Convert.ToInt32, which rounds to the nearest integer and
	/// sends halves to the even neighbour: 2.5 gives 2, 3.5 gives 4, 2.6 gives 3. A NaN or a value
	/// outside the int range throws OverflowException rather than returning null.
	/// </summary>
	public int? GetIntegerValue()
	{
		double? num = GetNumber();
		if (!num.HasValue)
		{
			return null;
		}
		return Convert.ToInt32(num.Value);
	}

	/// <summary>
	/// Same rule as ScaleMeasure.GetIndexOrZero: a null argument or a missing integer both give 0.
	/// Unlike GetIntegerValue it does no rounding of its own.
	/// </summary>
	public static int GetIntegerOrZero(PercentValue value)
	{
		if (value == null)
		{
			return 0;
		}
		return value.GetIntValue().GetValueOrDefault();
	}
}
/// <summary>
/// Empty marker type, like AnchorOffset below.
/// </summary>
internal class AnchorPoint2
{
}
internal class AnchorOffset
{
}
/// <summary>
/// Each brush class wraps exactly one fill payload; FillSettings creates the wrappers on demand.
/// </summary>
internal class PrimaryBrush
{
	private ShapeInfo paint;

	public ShapeInfo Paint
	{
		get
		{
			return paint;
		}
		set
		{
			paint = value;
		}
	}
}
internal class GradientBrush
{
	private GradientFill gradient;

	public GradientFill Gradient
	{
		get
		{
			return gradient;
		}
		set
		{
			gradient = value;
		}
	}
}
internal class PatternBrush
{
	private PatternFill pattern;

	public PatternFill Pattern
	{
		get
		{
			return pattern;
		}
		set
		{
			pattern = value;
		}
	}
}
internal class TextureBrush
{
	private TextureFill texture;

	public TextureFill Texture
	{
		get
		{
			return texture;
		}
		set
		{
			texture = value;
		}
	}
}
internal class SolidBrush
{
	private ShapeDetails solid;

	public ShapeDetails Solid
	{
		get
		{
			return solid;
		}
		set
		{
			solid = value;
		}
	}
}
/// <summary>
/// Five brush slots, each lazily wrapped. Setting one does not clear the others, so several fills
/// can be present at once, and a caller choosing among them decides the order in which to test
/// them.
/// </summary>
internal class FillSettings
{
	private PrimaryBrush primaryBrush;

	private GradientBrush gradientBrush;

	private PatternBrush patternBrush;

	private TextureBrush textureBrush;

	private SolidBrush solidBrush;

	/// <summary>
	/// Returns null until the setter has run once. After that the PrimaryBrush wrapper stays
	/// allocated even if Paint is later set back to null.
	/// </summary>
	public ShapeInfo Primary
	{
		get
		{
			return primaryBrush?.Paint;
		}
		set
		{
			if (primaryBrush == null)
			{
				primaryBrush = new PrimaryBrush();
			}
			primaryBrush.Paint = value;
		}
	}

	public GradientFill Gradient
	{
		get
		{
			return gradientBrush?.Gradient;
		}
		set
		{
			if (gradientBrush == null)
			{
				gradientBrush = new GradientBrush();
			}
			gradientBrush.Gradient = value;
		}
	}

	public PatternFill Pattern
	{
		get
		{
			return patternBrush?.Pattern;
		}
		set
		{
			if (patternBrush == null)
			{
				patternBrush = new PatternBrush();
			}
			patternBrush.Pattern = value;
		}
	}

	public TextureFill Texture
	{
		get
		{
			return textureBrush?.Texture;
		}
		set
		{
			if (textureBrush == null)
			{
				textureBrush = new TextureBrush();
			}
			textureBrush.Texture = value;
		}
	}

	public ShapeDetails Solid
	{
		get
		{
			return solidBrush?.Solid;
		}
		set
		{
			if (solidBrush == null)
			{
				solidBrush = new SolidBrush();
			}
			solidBrush.Solid = value;
		}
	}
}
/// <summary>
/// Named group of fill settings, kept in a StyleCollection of DocumentStyles.
/// </summary>
internal class StyleGroup
{
	private string name;

	/// <summary>
	/// Assigned by reference, so later changes the caller makes to the underlying list are seen
	/// through Fills; it is never created here and can be null.
	/// </summary>
	private IReadOnlyList<FillSettings> fills;

	public string Name
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
		}
	}

	public IReadOnlyList<FillSettings> Fills
	{
		get
		{
			return fills;
		}
		set
		{
			fills = value;
		}
	}
}
/// <summary>
/// Three independent top-level slots for shape properties, picture fill and styles; none is created
/// automatically, so each getter may return null.
/// </summary>
internal class DocumentStyles
{
	private ShapeProperties4 shapeProperties;

	private PictureFill pictureFill;

	private StyleCollection styles;

	public ShapeProperties4 ShapeProperties
	{
		get
		{
			return shapeProperties;
		}
		set
		{
			shapeProperties = value;
		}
	}

	public PictureFill PictureFill
	{
		get
		{
			return pictureFill;
		}
		set
		{
			pictureFill = value;
		}
	}

	public StyleCollection Styles
	{
		get
		{
			return styles;
		}
		set
		{
			styles = value;
		}
	}
}
/// <summary>
/// Adds no members; all collection behavior comes from SingleOrListContainer.
/// </summary>
internal class StyleCollection : SingleOrListContainer<StyleGroup>
{
}
/// <summary>
/// Flat bag of string metadata and IntegerValue measures. No field depends on another, and nothing
/// fills in defaults, so unset members stay null.
/// </summary>
internal class ShapeProperties4
{
	private IntegerValue anchorMeasure;

	private string title;

	private string description;

	private string altText;

	private string caption;

	private IntegerValue widthMeasure;

	private IntegerValue heightMeasure;

	private IntegerValue offsetMeasure;

	private IntegerValue rotationMeasure;

	private string label;

	private string tag;

	private string note;

	private string keywords;

	public IntegerValue AnchorMeasure
	{
		get
		{
			return anchorMeasure;
		}
		set
		{
			anchorMeasure = value;
		}
	}

	public string Title
	{
		get
		{
			return title;
		}
		set
		{
			title = value;
		}
	}

	public string Description
	{
		get
		{
			return description;
		}
		set
		{
			description = value;
		}
	}

	public string AltText
	{
		get
		{
			return altText;
		}
		set
		{
			altText = value;
		}
	}

	public string Caption
	{
		get
		{
			return caption;
		}
		set
		{
			caption = value;
		}
	}

	public IntegerValue WidthMeasure
	{
		get
		{
			return widthMeasure;
		}
		set
		{
			widthMeasure = value;
		}
	}

	public IntegerValue HeightMeasure
	{
		get
		{
			return heightMeasure;
		}
		set
		{
			heightMeasure = value;
		}
	}

	public IntegerValue OffsetMeasure
	{
		get
		{
			return offsetMeasure;
		}
		set
		{
			offsetMeasure = value;
		}
	}

	public IntegerValue RotationMeasure
	{
		get
		{
			return rotationMeasure;
		}
		set
		{
			rotationMeasure = value;
		}
	}

	public string Label
	{
		get
		{
			return label;
		}
		set
		{
			label = value;
		}
	}

	public string Tag
	{
		get
		{
			return tag;
		}
		set
		{
			tag = value;
		}
	}

	public string Note
	{
		get
		{
			return note;
		}
		set
		{
			note = value;
		}
	}

	public string Keywords
	{
		get
		{
			return keywords;
		}
		set
		{
			keywords = value;
		}
	}
}
/// <summary>
/// Plain text run, used both by GradientStop2.Run and on its own.
/// </summary>
internal class TextRun2
{
	private string text;

	public string Text
	{
		get
		{
			return text;
		}
		set
		{
			text = value;
		}
	}

	/// <summary>
	/// Leaves Text null; the other constructor sets it directly.
	/// </summary>
	public TextRun2()
	{
	}

	public TextRun2(string text)
	{
		Text = text;
	}
}
/// <summary>
/// Gradient made of one ShapeDetails color and a single GradientStop2; a gradient with several
/// stops cannot be held in this shape.
/// </summary>
internal class GradientFill
{
	private ShapeDetails color;

	private GradientStop2 stops;

	public ShapeDetails Color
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

	public GradientStop2 Stops
	{
		get
		{
			return stops;
		}
		set
		{
			stops = value;
		}
	}
}
internal class GradientStop2
{
	private TextRun2 run;

	/// <summary>
	/// Kept as a raw string and not parsed or range-checked here, so any numeric meaning is decided
	/// by whoever reads it.
	/// </summary>
	private string position;

	public TextRun2 Run
	{
		get
		{
			return run;
		}
		set
		{
			run = value;
		}
	}

	public string Position
	{
		get
		{
			return position;
		}
		set
		{
			position = value;
		}
	}
}
internal class PatternFill
{
	private ShapeDetails color;

	public ShapeDetails Color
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
}
/// <summary>
/// Combines a name, a path string, a color, a paint and one stop. The path is stored only, never
/// opened or checked here.
/// </summary>
internal class TextureFill
{
	private string name;

	private string path;

	private ShapeDetails color;

	private ShapeInfo paint;

	private GradientStop2 stop;

	public string Name
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
		}
	}

	public string Path
	{
		get
		{
			return path;
		}
		set
		{
			path = value;
		}
	}

	public ShapeDetails Color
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

	public ShapeInfo Paint
	{
		get
		{
			return paint;
		}
		set
		{
			paint = value;
		}
	}

	public GradientStop2 Stop
	{
		get
		{
			return stop;
		}
		set
		{
			stop = value;
		}
	}
}
/// <summary>
/// Ten fixed layer slots plus image data, reached only by name, since no indexer or list exists.
/// Code walking the layers has to touch Layer1 to Layer10 one by one.
/// </summary>
internal class PictureFill
{
	private ShapeInfo layer1;

	private ShapeInfo layer2;

	private ShapeInfo layer3;

	private ShapeInfo layer4;

	private ShapeInfo layer5;

	private ShapeInfo layer6;

	private ShapeInfo layer7;

	private ShapeInfo layer8;

	private ShapeInfo layer9;

	private ShapeInfo layer10;

	private OptionGroup imageData;

	public ShapeInfo Layer1
	{
		get
		{
			return layer1;
		}
		set
		{
			layer1 = value;
		}
	}

	public ShapeInfo Layer2
	{
		get
		{
			return layer2;
		}
		set
		{
			layer2 = value;
		}
	}

	public ShapeInfo Layer3
	{
		get
		{
			return layer3;
		}
		set
		{
			layer3 = value;
		}
	}

	public ShapeInfo Layer4
	{
		get
		{
			return layer4;
		}
		set
		{
			layer4 = value;
		}
	}

	public ShapeInfo Layer5
	{
		get
		{
			return layer5;
		}
		set
		{
			layer5 = value;
		}
	}

	public ShapeInfo Layer6
	{
		get
		{
			return layer6;
		}
		set
		{
			layer6 = value;
		}
	}

	public ShapeInfo Layer7
	{
		get
		{
			return layer7;
		}
		set
		{
			layer7 = value;
		}
	}

	public ShapeInfo Layer8
	{
		get
		{
			return layer8;
		}
		set
		{
			layer8 = value;
		}
	}

	public ShapeInfo Layer9
	{
		get
		{
			return layer9;
		}
		set
		{
			layer9 = value;
		}
	}

	public ShapeInfo Layer10
	{
		get
		{
			return layer10;
		}
		set
		{
			layer10 = value;
		}
	}

	public OptionGroup ImageData
	{
		get
		{
			return imageData;
		}
		set
		{
			imageData = value;
		}
	}
}
/// <summary>
/// DashStyle2, JoinStyle and ShadowOffset each hold just one IntegerValue and differ only by type.
/// </summary>
internal class DashStyle2
{
	private IntegerValue measure;

	public IntegerValue Measure
	{
		get
		{
			return measure;
		}
		set
		{
			measure = value;
		}
	}
}
internal class JoinStyle
{
	private IntegerValue measure;

	public IntegerValue Measure
	{
		get
		{
			return measure;
		}
		set
		{
			measure = value;
		}
	}
}
/// <summary>
/// Line style built from an optional dash and join; either may be null.
/// </summary>
internal class LineStyle2
{
	private DashStyle2 dash;

	private JoinStyle join;

	public DashStyle2 Dash
	{
		get
		{
			return dash;
		}
		set
		{
			dash = value;
		}
	}

	public JoinStyle Join
	{
		get
		{
			return join;
		}
		set
		{
			join = value;
		}
	}
}
internal class ArrowHead
{
}
/// <summary>
/// Pairs an empty ArrowHead marker with a PartFormats detail, so any arrow data lives in Detail.
/// </summary>
internal class ArrowStyle
{
	private ArrowHead head;

	private PartFormats detail;

	public ArrowHead Head
	{
		get
		{
			return head;
		}
		set
		{
			head = value;
		}
	}

	public PartFormats Detail
	{
		get
		{
			return detail;
		}
		set
		{
			detail = value;
		}
	}
}
internal class ShadowEffect
{
}
internal class ShadowText
{
	private string text;

	public string Text
	{
		get
		{
			return text;
		}
		set
		{
			text = value;
		}
	}
}
internal class ShadowOffset
{
	private IntegerValue measure;

	public IntegerValue Measure
	{
		get
		{
			return measure;
		}
		set
		{
			measure = value;
		}
	}
}
/// <summary>
/// Shadow built from a marker effect, a text holder and an offset; none is created by default.
/// </summary>
internal class ShadowSettings
{
	private ShadowEffect effect;

	private ShadowText text;

	private ShadowOffset offset;

	public ShadowEffect Effect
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

	public ShadowText Text
	{
		get
		{
			return text;
		}
		set
		{
			text = value;
		}
	}

	public ShadowOffset Offset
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
}
internal class GlowEffect
{
}
/// <summary>
/// Glow pairs an empty GlowEffect marker with its LabelText2 data.
/// </summary>
internal class GlowSettings
{
	private GlowEffect effect;

	private LabelText2 data;

	public GlowEffect Effect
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

	public LabelText2 Data
	{
		get
		{
			return data;
		}
		set
		{
			data = value;
		}
	}
}
internal class ReflectionEffect
{
}
/// <summary>
/// Reflection kept as a name plus one IntegerValue measure.
/// </summary>
internal class ReflectionSettings
{
	private string name;

	private IntegerValue measure;

	public string Name
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
		}
	}

	public IntegerValue Measure
	{
		get
		{
			return measure;
		}
		set
		{
			measure = value;
		}
	}
}
/// <summary>
/// Stores the target as a plain string, with no parsing or format check.
/// </summary>
internal class HyperlinkTarget
{
	private string address;

	public string Address
	{
		get
		{
			return address;
		}
		set
		{
			address = value;
		}
	}
}
/// <summary>
/// Holds the hyperlink's FontSettings in Link; it has no reference to HyperlinkTarget.
/// </summary>
internal class HyperlinkSettings
{
	private FontSettings link;

	public FontSettings Link
	{
		get
		{
			return link;
		}
		set
		{
			link = value;
		}
	}
}
