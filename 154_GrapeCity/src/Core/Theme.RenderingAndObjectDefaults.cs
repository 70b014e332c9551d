/*
 * Turns a theme's palette and font scheme into concrete colors and typefaces for rendering.
 * Immutable themes are changed copy-on-write. Scheme colors are resolved through their transforms
 * and color space, and theme fonts are resolved against the workbook's culture. ShapeDefault and
 * ObjectDefaults read and write the objectDefaults element with its spDef, lnDef and txDef
 * children, and apply those defaults to shapes. Groups are walked down to their leaf shapes, and a
 * generated style is used when no default matches. NamedColor pairs a name with a scheme color.
 */
using System;
using System.IO.Compression;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.Exchangeable;
using GrapeCity.Spreadsheet.IO.OpenXml;
using KnownColor = System.Drawing.KnownColor;

namespace GrapeCity.Core
{
	public sealed partial class Theme : IExtensibleObject<Theme>
	{
		// Methods
		public Theme ToGrayscale()
		{
			// The scheme is cloned so the loop below writes gray entries into the copy and leaves
			// this theme's palette unchanged.
			ThemeColorScheme color = this.ColorScheme.Clone();
			// Walks every enum value from Background1 through FollowedHyperlink inclusive, so it
			// relies on those values being contiguous.
			for (ThemeColors themeColors = ThemeColors.Background1; themeColors <= ThemeColors.FollowedHyperlink; themeColors++)
			{
				// Each entry is resolved to a concrete color, grayed, and stored back as a plain
				// ARGB scheme color, so the gray theme holds no preset entries.
				GrapeCity.Spreadsheet.Color color2 = this.ResolveColor(themeColors);
				color2 = color2.ToGrayscale();
				int ipname = color2.ToArgb();
				color[themeColors] = SchemeColor.CreateArgbColor(ipname);
			}
			// The font and effect schemes go through Clone and Copy rather than being passed as
			// they are.
			return new Theme(color, this.FontScheme.Clone(), EffectScheme.Copy(), this.Name, true);
		}
		/// <summary>
		/// Copy-on-write: a mutable theme is changed in place, but an immutable one is left alone
		/// and a new mutable theme is returned, so callers must always use the return value.
		/// </summary>
		public static Theme ChangeFontScheme(Theme theme, ThemeFontScheme fontScheme)
		{
			if (theme.Mutable)
			{
				theme.FontScheme = fontScheme;
			}
			else
			{
				// The color and effect schemes are passed as they are rather than cloned here, and
				// the new theme is then flagged mutable so later changes go in place.
				theme = new Theme(theme.ColorScheme, fontScheme, theme.EffectScheme, theme.Name, false);
				theme.Mutable = true;
			}
			return theme;
		}
		/// <summary>
		/// Same copy-on-write rule as ChangeFontScheme, applied to the color scheme.
		/// </summary>
		public static Theme ChangeColorScheme(Theme theme, ThemeColorScheme colorScheme)
		{
			if (theme.Mutable)
			{
				theme.ColorScheme = colorScheme;
			}
			else
			{
				theme = new Theme(colorScheme, theme.FontScheme, theme.EffectScheme, theme.Name, false);
				theme.Mutable = true;
			}
			return theme;
		}
		public ThemeEffectScheme EffectScheme
		{
			get
			{
				return this.effectSchemeValue;
			}
			internal set
			{
				this.effectSchemeValue = value;
			}
		}
		/// <summary>
		/// Only the two Change methods in this file set this, and only to true.
		/// </summary>
		public bool Mutable
		{
			get
			{
				return this.isMutable;
			}
			private set
			{
				this.isMutable = value;
			}
		}
		/// <summary>
		/// False for both a null and an empty name.
		/// </summary>
		internal bool HasName => !string.IsNullOrEmpty(this.Name);

		/// <summary>
		/// Extensions are not kept: the collection is the ignoring default and CreateExtension
		/// returns null, so extension elements read on import are dropped.
		/// </summary>
		IExtensionCollection<Theme> IExtensibleObject<Theme>.Extensions => IgnoreExtensionCollection<Theme>.Default;

		internal GrapeCity.Spreadsheet.Color ResolveColor(ThemeColors themeColor)
		{
			// Indexes 0 and 1 swap, so 0 reads slot 1 and 1 reads slot 0.
			if ((int)themeColor <= 1)
			{
				themeColor = (ThemeColors)(1 - (int)themeColor);
			}
			else if ((int)themeColor <= 3)
			{
				// Indexes 2 and 3 swap the same way: 2 becomes 5 - 2 = 3 and 3 becomes 2. Higher
				// indexes are read as they are.
				themeColor = (ThemeColors)(5 - (int)themeColor);
			}
			// Taken by ref so the stored struct is read in place without a copy.
			ref SchemeColor const2 = ref this.ColorScheme._c[(int)themeColor];
			var cv_type = const2.Space;
			// Only RGB and preset entries are decoded here. Any other space falls through to
			// opaque black, 0xFF000000.
			if (cv_type != ColorDefaults.Rgb)
			{
				if (cv_type == ColorDefaults.Preset)
				{
					// Component1 is truncated to a byte and read as a KnownColor value.
					return GrapeCity.Spreadsheet.Color.FromKnownColor((KnownColor)(byte)const2.Component1, 0.0);
				}
			}
			else
			{
				return GrapeCity.Spreadsheet.Color.FromArgb((int)const2.InternalAlpha, const2.Component1, const2.Component2, const2.Component3);
			}
			return GrapeCity.Spreadsheet.Color.FromArgb(-16777216);
		}
		public GrapeCity.Spreadsheet.Color GetRenderColor(GrapeCity.Spreadsheet.IWorkbook workbook, SchemeColor schemeColor, GrapeCity.Spreadsheet.Color autoColor = default(GrapeCity.Spreadsheet.Color))
		{
			// An automatic color is replaced by autoColor converted to a scheme color, and the
			// original transforms are kept. If that conversion is automatic too, the result is the
			// internal auto color.
			if (schemeColor.IsAutoColor())
			{
				var result = autoColor.ToSchemeColor(workbook, true);
				if (result.IsAutoColor())
				{
					return GrapeCity.Spreadsheet.Color.AutoInternal;
				}
				result.Transform = schemeColor.Transform;
				result.Transforms = schemeColor.Transforms;
				schemeColor = result;
			}
			ColorTransform[] cv_tfarray;
			// The transform array is used only when it holds two or more entries. Otherwise the
			// single Transform is applied, unless its type is 0.
			if (schemeColor.Transforms != null && schemeColor.Transforms.Length > 1)
			{
				cv_tfarray = schemeColor.Transforms;
				if (cv_tfarray != null)
				{
					// Each transform rewrites schemeColor by ref, so they run in array order and
					// each one sees the result of the one before.
					for (int i = 0; i < cv_tfarray.Length; i++)
					{
						cv_tfarray[i].ApplyTo(ref schemeColor, workbook);
					}
				}
			}
			else if (schemeColor.Transform.ColorTransformType != 0)
			{
				schemeColor.Transform.ApplyTo(ref schemeColor, workbook);
			}
			switch (schemeColor.Space)
			{
				case ColorDefaults.Hsl:
				{
				// Hue is in 60000ths of a degree and saturation and luminance in 100000ths. For
				// example, 21600000 * 1/60000 = 360 and 50000 * 1e-05 = 0.5. They are passed in H,
				// L, S order, so Component3 is luminance and Component2 is saturation.
				GrapeCity.Spreadsheet.Imaging.HslColor.HlsToRgb(schemeColor.Component1 * 1.6666667e-05f, schemeColor.Component3 * 1e-05f, schemeColor.Component2 * 1e-05f, out int r, out int g, out int b);
				return GrapeCity.Spreadsheet.Color.FromArgb((int)schemeColor.InternalAlpha, r, g, b);
				}
				case ColorDefaults.Preset:
				case ColorDefaults.System:
				return GrapeCity.Spreadsheet.Color.FromKnownColor((KnownColor)(byte)schemeColor.Component1, 0.0);
				case ColorDefaults.Theme:
				return schemeColor.ToThemeColor(this);
				case ColorDefaults.ScRgb:
				// ScRgb components run to 100000, and each is scaled by 0.00255 and rounded away
				// from zero. For example, 100000 becomes 255 and 50000 becomes 127.5, which rounds
				// to 128.
				return GrapeCity.Spreadsheet.Color.FromArgb((int)schemeColor.InternalAlpha, (int)Math.Round(schemeColor.Component1 * 0.00255, MidpointRounding.AwayFromZero), (int)Math.Round(schemeColor.Component2 * 0.00255, MidpointRounding.AwayFromZero), (int)Math.Round(schemeColor.Component3 * 0.00255, MidpointRounding.AwayFromZero));
				case ColorDefaults.Rgb:
				return GrapeCity.Spreadsheet.Color.FromArgb((int)schemeColor.InternalAlpha, schemeColor.Component1, schemeColor.Component2, schemeColor.Component3);
				case ColorDefaults.Indexed:
				switch (schemeColor.Component1)
				{
					// Indexes 64, 65 and 80 map to the window-text, window and Info system colors.
					// They go through the workbook set's ColorManager, which needs workbook to be
					// a concrete Workbook for the cast.
					case 64:
					{
					GrapeCity.Spreadsheet.Workbook book = (GrapeCity.Spreadsheet.Workbook)workbook;
					return book.WorkbookSet.ColorManager.ToArgbColor(book, GrapeCity.Spreadsheet.Color.WindowText);
					}
					case 65:
					{
					GrapeCity.Spreadsheet.Workbook book = (GrapeCity.Spreadsheet.Workbook)workbook;
					return book.WorkbookSet.ColorManager.ToArgbColor(book, GrapeCity.Spreadsheet.Color.Window);
					}
					case 80:
					{
					GrapeCity.Spreadsheet.Workbook book = (GrapeCity.Spreadsheet.Workbook)workbook;
					return book.WorkbookSet.ColorManager.ToArgbColor(book, GrapeCity.Spreadsheet.Color.FromKnownColor(KnownColor.Info, 0.0));
					}
					// These two values, and any index that is neither listed nor below 56, end as
					// the internal auto color.
					case short.MaxValue:
					case -4105:
						break;
					default:
						// Indexes below 56 are resolved against the workbook into RGB components
						// and then built with the stored alpha.
						if (schemeColor.Component1 < 56)
						{
							schemeColor.ResolveIndexedColor(workbook);
							return GrapeCity.Spreadsheet.Color.FromArgb((int)schemeColor.InternalAlpha, schemeColor.Component1, schemeColor.Component2, schemeColor.Component3);
						}
						break;
				}
				break;
			}
			// Theme-space colors have already returned through ToThemeColor. This line is reached
			// only by unlisted spaces and by the indexed values above.
			return GrapeCity.Spreadsheet.Color.AutoInternal;
		}
		public void GetRenderFont(GrapeCity.Spreadsheet.IWorkbook workbook, ref GrapeCity.Spreadsheet.StyleFormat styleFormat)
		{
			// Passes the style's font field by ref, so the style format itself is updated.
			this.GetRenderFont(workbook, ref styleFormat._font);
		}
		// The fonts GetRenderFont falls back to when the scheme has no typeface at all (not even a latin one); read there
		// and set by no file, so they stay unset (no name, and the character set goes to Default).
		internal GrapeCity.Spreadsheet.Font minorFont;
		internal GrapeCity.Spreadsheet.Font font;
		/// <summary>
		/// Only Major and Minor theme fonts are resolved, and any other value leaves the font
		/// untouched. The culture comes from the workbook set, or from the current culture when
		/// workbook is null.
		/// </summary>
		public void GetRenderFont(GrapeCity.Spreadsheet.IWorkbook workbook, ref GrapeCity.Spreadsheet.Font font)
		{
			switch (font._themeFont)
			{
			case GrapeCity.Spreadsheet.ThemeFont.Major:
			{
				TextFont font2 = this.FontScheme.Major.GetFont((workbook != null) ? workbook.WorkbookSet.Culture : System.Globalization.CultureInfo.CurrentCulture);
				// An empty typeface name takes the fallback name from the minorFont field, with
				// the Default character set.
				if (string.IsNullOrEmpty(font2.TypefaceName))
				{
					font.Name = this.minorFont._fontName;
					font.CharSet = GrapeCity.Spreadsheet.CharacterSet.Default;
				}
				else
				{
					font.Name = font2.TypefaceName;
					font.CharSet = font2.CharSet;
				}
				// Clearing the theme-font marker makes the concrete name final, so a second call
				// does nothing and the font no longer follows later scheme changes.
				font._themeFont = GrapeCity.Spreadsheet.ThemeFont.None;
				return;
			}
			case GrapeCity.Spreadsheet.ThemeFont.Minor:
			{
				TextFont font3 = this.FontScheme.Minor.GetFont((workbook != null) ? workbook.WorkbookSet.Culture : System.Globalization.CultureInfo.CurrentCulture);
				// For the minor font, an empty typeface name falls back to the font field's name.
				if (string.IsNullOrEmpty(font3.TypefaceName))
				{
					font.Name = this.font._fontName;
					font.CharSet = GrapeCity.Spreadsheet.CharacterSet.Default;
				}
				else
				{
					font.Name = font3.TypefaceName;
					font.CharSet = font3.CharSet;
				}
				font._themeFont = GrapeCity.Spreadsheet.ThemeFont.None;
				return;
			}
			default:
				return;
			}
		}
		IExtension<Theme> IExtensibleObject<Theme>.CreateExtension(XmlReader xr, ImportContext context, Guid id)
		{
			return null;
		}
	}
}

/// <summary>
/// One default-shape entry: shape properties, text body properties, list-style paragraph levels and
/// a shape style, read and written as a unit.
/// </summary>
internal class ShapeDefault
{
	internal ShapeProperties shapeProperties;
	/// <summary><see cref="shapeProperties"/> under the name Workbook's default-shape code uses.</summary>
	internal ShapeProperties _a => shapeProperties;
	internal TextBodyProperties textBodyProperties;
	internal ShapeStyleData shapeStyle;
	internal DynamicArray<ParagraphProperties> paragraphs;

	internal void ImportXml(XmlReader xr, PackagePart pp, ImportContext context)
	{
		// An empty element has no children, so every field keeps its value.
		bool isEmptyElement = xr.IsEmptyElement;
		if (!isEmptyElement)
		{
			// Reads child elements until the first node that is not an element, normally the
			// parent's end tag.
			while (xr.Read() && xr.NodeType == XmlNodeType.Element)
			{
				// Children are matched only by the second letter of their local name. For example,
				// spPr gives 'p' and lstStyle gives 's', and any other letter is skipped.
				switch (xr.LocalName[1])
				{
				case 'p':
					this.shapeProperties = new ShapeProperties(false);
					this.shapeProperties.Import(xr, pp, context, null);
					break;
				case 'o':
					this.textBodyProperties = new TextBodyProperties();
					this.textBodyProperties.ReadFromXml(xr, pp, context.UnitConverter);
					break;
				case 's':
					this.paragraphs = TextDocument.ReadListStyles(xr, pp, context);
					break;
				case 't':
					this.shapeStyle.Import(xr);
					break;
				default:
					GrapeCity.Spreadsheet.IO.OpenXml.OpenXmlHelper.IgnoreReadingElement(xr);
					break;
				}
			}
		}
	}

	/// <summary>
	/// The children are written in a fixed order: spPr, the optional body properties, lstStyle and
	/// the style. shapeProperties must be set, because it is used without a null check.
	/// </summary>
	internal void ExportXml(XmlWriter xw, PackagePart pp, ExportContext context, ref int size)
	{
		this.shapeProperties.Export(xw, pp, context, ref size, null, false, "spPr", "a");
		if (this.textBodyProperties != null)
		{
			this.textBodyProperties.WriteToXml(xw, pp, context, "a");
		}
		// lstStyle is always written, and it is left empty when there are no paragraph levels.
		xw.WriteStartElement("a", "lstStyle", null);
		// Only the first _size entries of the inner array are live, and the shared size counter is
		// threaded through each write.
		int size2 = this.paragraphs._size;
		if (size2 > 0)
		{
			ParagraphProperties[] innerArray = this.paragraphs._innerArray;
			for (int j = 0; j < size2; j++)
			{
				innerArray[j].WriteXml(xw, pp, context, false, ref size, null);
			}
		}
		xw.WriteEndElement();
		this.shapeStyle.Export(xw, "a");
	}
}

/// <summary>
/// Holds the optional shape, line and text defaults of a theme. A null entry means there is no
/// default for that kind of object.
/// </summary>
internal class ObjectDefaults
{
	// Fields
	internal ShapeDefault shapeDefault;
	internal ShapeDefault lineDefault;
	internal ShapeDefault textDefault;
	
	// Methods
	internal void ImportXml(System.Xml.XmlReader xr, GrapeCity.IO.Packaging.PackagePart pp, GrapeCity.Spreadsheet.IO.OpenXml.ImportContext context)
	{
		bool isEmptyElement = xr.IsEmptyElement;
		if (!isEmptyElement)
		{
			while (xr.Read() && xr.NodeType == System.Xml.XmlNodeType.Element)
			{
				// Matched by first letter, as in spDef, lnDef and txDef. A repeated element
				// replaces the earlier one, so the last one wins.
				switch (xr.LocalName[0])
				{
				case 's':
					this.shapeDefault = new ShapeDefault();
					this.shapeDefault.ImportXml(xr, pp, context);
					break;
				case 'l':
					this.lineDefault = new ShapeDefault();
					this.lineDefault.ImportXml(xr, pp, context);
					break;
				case 't':
					this.textDefault = new ShapeDefault();
					this.textDefault.ImportXml(xr, pp, context);
					break;
				default:
					GrapeCity.Spreadsheet.IO.OpenXml.OpenXmlHelper.IgnoreReadingElement(xr);
					break;
				}
			}
			return;
		}
	}
	internal void ExportXml(System.Xml.XmlWriter xw, GrapeCity.IO.Packaging.PackagePart pp, GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context, ref int size)
	{
		// The wrapper element is always written, so with all three defaults null it comes out
		// empty.
		xw.WriteStartElement("a", "objectDefaults", null);
		if (this.shapeDefault != null)
		{
			xw.WriteStartElement("a", "spDef", null);
			this.shapeDefault.ExportXml(xw, pp, context, ref size);
			xw.WriteEndElement();
		}
		if (this.lineDefault != null)
		{
			xw.WriteStartElement("a", "lnDef", null);
			this.lineDefault.ExportXml(xw, pp, context, ref size);
			xw.WriteEndElement();
		}
		if (this.textDefault != null)
		{
			xw.WriteStartElement("a", "txDef", null);
			this.textDefault.ExportXml(xw, pp, context, ref size);
			xw.WriteEndElement();
		}
		xw.WriteEndElement();
	}
	internal static bool IsLineLike(GrapeCity.Spreadsheet.Drawing.AutoShapeType shapeType)
	{
		// Unsigned range checks on the numeric type value: value - 1 <= 1 is true only for 1 and
		// 2, and value - 96 <= 8 covers 96 to 104. Smaller values wrap to large unsigned numbers
		// and fail.
		if ((uint)((short)shapeType - 1) <= 1u || (uint)((short)shapeType - 96) <= 8u)
		{
			return true;
		}
		return false;
	}
	internal static bool IsStrokeShape(GrapeCity.Spreadsheet.Drawing.AutoShapeType shapeType)
	{
		// Values 1 and 2 return true at once. All other values go through the list below.
		if ((uint)((short)shapeType - 1) > 1u)
		{
			switch (shapeType)
			{
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.CurvedRightArrow:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.CurvedLeftArrow:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.CurvedUpArrow:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.CurvedDownArrow:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.Cube:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.Can:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.Bevel:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.CurvedArc:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.LeftBracket:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.RightBracket:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.LeftBrace:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.RightBrace:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.BracketPair:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.BracePair:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.StraightConnector1:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.BentConnector2:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.BentConnector3:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.BentConnector4:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.BentConnector5:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.CurvedConnector2:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.CurvedConnector3:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.CurvedConnector4:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.CurvedConnector5:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.Callout1:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.Callout2:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.Callout3:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.Callout1Accent:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.Callout2Accent:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.Callout3Accent:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.Callout1Border:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.Callout2Border:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.Callout3Border:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.Callout1BorderAccent:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.Callout2BorderAccent:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.Callout3BorderAccent:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.CalloutCloud:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.Cloud:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.Ribbon:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.Ribbon2:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.EllipseRibbon:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.EllipseRibbon2:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.LeftRightRibbon:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.VerticalScroll:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.HorizontalScroll:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.SummingJunctionFlow:
			case GrapeCity.Spreadsheet.Drawing.AutoShapeType.OrFlow:
				return true;
			default:
				// The numeric values 185 to 187 are also treated as stroke shapes.
				if ((uint)((short)shapeType - 185) <= 2u)
				{
					return true;
				}
				return false;
			}
		}
		return true;
	}
	internal ObjectDefaults(GrapeCity.Spreadsheet.Drawing.Shape shape = null)
	{
		// A null shape or a text box yields no defaults. Otherwise only one default is seeded from
		// the shape.
		if (shape != null && !shape._isTextBox)
		{
			// A line-like shape becomes the line default only when its pen is not empty. With an
			// empty pen, it falls to the shape default.
			if (ObjectDefaults.IsLineLike(shape.AutoShapeType) && !shape.Pen.IsEmpty())
			{
				this.lineDefault = new ShapeDefault();
				GrapeCity.Spreadsheet.Drawing.Shape.UpdatePro(shape, ref this.lineDefault);
				return;
			}
			this.shapeDefault = new ShapeDefault();
			GrapeCity.Spreadsheet.Drawing.Shape.UpdatePro(shape, ref this.shapeDefault);
		}
	}
	internal void ApplyToShapeTree(GrapeCity.Spreadsheet.Drawing.Shape shape, GrapeCity.Spreadsheet.Workbook workbook)
	{
		// Group shapes are not styled themselves: the method recurses into their children, so only
		// leaf shapes get a default.
		GrapeCity.Spreadsheet.Drawing.IGroupShape groupShape = shape as GrapeCity.Spreadsheet.Drawing.IGroupShape;
		if (groupShape != null)
		{
			// Assumes every IGroupShape is a GroupShape, since the cast result is used without a
			// null check.
			GrapeCity.Spreadsheet.Drawing.GroupShape groupShape2 = shape as GrapeCity.Spreadsheet.Drawing.GroupShape;
			GrapeCity.Spreadsheet.Drawing.Shape[] innerArray = groupShape2._childShapes._innerArray;
			int size = groupShape2._childShapes._size;
			for (int i = 0; i < size; i++)
			{
				this.ApplyToShapeTree(innerArray[i], workbook);
			}
			return;
		}
		this.ApplyDefaultStyle(shape, workbook);
	}
	private void CopyShapeProperties(GrapeCity.Spreadsheet.Drawing.ShapeProperties target, GrapeCity.Spreadsheet.Drawing.ShapeProperties source)
	{
		// Fill and line are cloned only when the source has them. Otherwise the target keeps its
		// own.
		if (source._fill != null)
		{
			target._fill = source._fill.Clone();
		}
		target._adjustHandles = source._adjustHandles;
		target._adjustValues = source._adjustValues;
		target._bwMode = source._bwMode;
		// The target's effects are always replaced, even when the source has none.
		target._effects = TextFormat.CloneEffects(source._effects, true);
		if (source._lineProperties != null)
		{
			target._lineProperties = source._lineProperties.Clone(false, false, false);
		}
	}
	private void ApplyShapeDefault(GrapeCity.Spreadsheet.Drawing.Shape shape, GrapeCity.Spreadsheet.Workbook workbook, ShapeDefault shapeStyleData, GrapeCity.Spreadsheet.Drawing.AutoShapeType t)
	{
		GrapeCity.Spreadsheet.Drawing.ShapeProperties shapeProperties = shape.ShapeProperties;
		this.CopyShapeProperties(shapeProperties, shapeStyleData.shapeProperties);
		// CopyShapeProperties does not carry the geometry type, and this line sets it back to the
		// shape's own type t.
		shapeProperties._autoShapeType = t;
		shapeProperties._shapeStyle = shapeStyleData.shapeStyle;
		if (shapeStyleData.textBodyProperties != null)
		{
			// A text body with one empty paragraph is created only when the default carries body
			// properties. An existing body is reused.
			if (shape._txBody == null)
			{
				shape._txBody = new TextDocument(true);
				shape._txBody.AddParagraph(shape._txBody.CreateParagraph(false));
			}
			if (shapeStyleData.textBodyProperties != null)
			{
				shape._txBody.BodyProperties = shapeStyleData.textBodyProperties.Clone();
			}
			if (shapeStyleData.paragraphs._size > 0)
			{
				// Only the first list-style level is applied, and only to the first paragraph.
				// That level's run properties become the paragraph's default format.
				shape._txBody[0].paragraphProperties = shapeStyleData.paragraphs._innerArray[0].Duplicate();
				shape._txBody[0].DefaultFormat = shapeStyleData.paragraphs._innerArray[0].RunProperties;
			}
		}
	}
	internal void ApplyDefaultStyle(GrapeCity.Spreadsheet.Drawing.Shape shape, GrapeCity.Spreadsheet.Workbook workbook)
	{
		GrapeCity.Spreadsheet.Drawing.AutoShapeType autoShapeType = shape.AutoShapeType;
		bool flag = false;
		// A text box with a text default counts as handled, but nothing is copied onto it.
		if (shape._isTextBox && this.textDefault != null)
		{
			flag = true;
		}
		else if (ObjectDefaults.IsStrokeShape(autoShapeType) && this.lineDefault != null)
		{
			this.ApplyShapeDefault(shape, workbook, this.lineDefault, autoShapeType);
			flag = true;
		}
		else if (this.shapeDefault != null && !ObjectDefaults.IsLineLike(autoShapeType))
		{
			this.ApplyShapeDefault(shape, workbook, this.shapeDefault, autoShapeType);
			flag = true;
		}
		// When no default was applied, a non-text-box shape gets a generated style and text
		// setting. Text boxes without a text default are left unchanged.
		if (!flag && !shape._isTextBox)
		{
			GrapeCity.Spreadsheet.Drawing.WorksheetDrawing.GenerateDefaultStyle(ref shape.ShapeProperties._shapeStyle, true, GrapeCity.Spreadsheet.Drawing.WorksheetDrawing.IsFill(shape.AutoShapeType), true, true);
			GrapeCity.Spreadsheet.Drawing.WorksheetDrawing.GenerateDefaultTextSetting(shape);
		}
	}
}

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
internal struct NamedColor
{
	/// <summary>
	/// Empty has a non-null empty name and a default color, because the static constructor sets
	/// only the name.
	/// </summary>
	internal static NamedColor Empty;
	internal string colorName;
	internal GrapeCity.Core.SchemeColor color;

	static NamedColor()
	{
		NamedColor.Empty.colorName = "";
	}
}
