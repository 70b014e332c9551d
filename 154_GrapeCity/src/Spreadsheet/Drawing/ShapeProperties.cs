/*
 * Holds one shape's drawing properties (preset or custom geometry with shape guides, fill, line,
 * effects, 2D transform, 3D scene and shape, theme style references and lock flags) and converts
 * them to and from DrawingML spPr XML. Import walks the element with an XmlReader and hands its
 * children to brush, pen, effect and geometry readers. Export writes them back and puts invisible
 * fills, invisible lines and lock flags into extLst entries. The Get methods layer theme
 * references and binding values over the stored values and clone before changing anything.
 * Non-mutable instances, including the shared statics, are changed only by returning a clone. All
 * geometry arrays index one ShapeGuideStorage.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing.Internals;
using GrapeCity.Spreadsheet.IO.OpenXml;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Xml;

namespace GrapeCity.Spreadsheet.Drawing
{
	public class ShapeProperties
    {
		/// <summary>
		/// These shared instances are built with mutable set to false. Copy-on-write paths such as
		/// GetMutableSpPr, ReplaceFill, Composite and ApplyChartStyleColor therefore return a clone
		/// instead of changing them. Transparent differs from Empty only in holding the no-colour
		/// solid brush as its fill.
		/// </summary>
		internal static readonly ShapeProperties Transparent = new ShapeProperties(false) { _fill = SolidColorBrush.NoColorBrush };

		/// <summary>
		/// IsEmpty compares against this exact object by reference. A separately constructed
		/// instance with the same default values is therefore not reported as empty.
		/// </summary>
		internal static readonly ShapeProperties Empty = new ShapeProperties(false);

		/// <summary>
		/// Brush.Empty is the explicit no-fill marker and Pen.NoPen the no-line pen. GetFillBrush
		/// with withRef can still let a theme style reference replace the fill by ref, depending on
		/// what GetFillForStyleRef does with a non-null brush.
		/// </summary>
		internal static readonly ShapeProperties NoFillNoLine = new ShapeProperties(false)
		{
			_fill = Brush.Empty,
			_lineProperties = Pen.NoPen
		};

		/// <summary>
		/// Local name of the lock element inside the protection extension. ImportExt matches on it
		/// when reading, and ExportProtectionExtension writes it, so both sides must keep the same
		/// value.
		/// </summary>
		private const string ExtensionElementName = "pr";
		/// <summary>
		/// ImportExt compares this URI by exact string match, and Export writes it for an invisible
		/// fill. Changing it stops earlier written files from reading their hidden fill back.
		/// </summary>
		private const string HiddenFillExtensionUri = "{909E8E84-426E-40DD-AFC4-6F175D3DCCD1}";
		/// <summary>
		/// Identifies the ext entry that carries a hidden line. It is read by ImportExt and written
		/// by Export when _lineProperties is not visible.
		/// </summary>
		private const string HiddenLineExtensionUri = "{91240B29-F687-4F45-9708-019B960494DF}";
		/// <summary>
		/// Matched by ImportExt for the hidden effect list entry. Export does not reference it.
		/// </summary>
		private const string HiddenEffectsExtensionUri = "{AF507438-7753-43E0-B8FC-AC1667EBCBE1}";

		/// <summary>
		/// Defaults to Automatic. Export's switch has no Automatic case, so that value writes no
		/// bwMode attribute, and ParseBlackWhiteMode turns any unknown string into Automatic.
		/// </summary>
		internal BlackWhiteMode _bwMode;
		/// <summary>
		/// Unspecified means Export writes no xfrm or geometry unless the shape is a group. Custom
		/// means the geometry comes from _paths and the guide lists. Any other value is written as
		/// a prstGeom whose name comes from GetShapeTypeName.
		/// </summary>
		internal AutoShapeType _autoShapeType;
		/// <summary>
		/// Owns the guide objects. _adjustValues and _shapeGuides hold ushort indexes into its
		/// guide array, and handles, connection sites, paths and _textRect are imported and
		/// exported against it by ref. Those arrays are only valid with the storage they were built
		/// against, which is why CopyShapeType clones them together and ChangeShapeType clears them
		/// all and creates a new storage.
		/// </summary>
		internal ShapeGuideStorage _shapeGuideStorage;
		/// <summary>
		/// Indexes of the guides read from an avLst, under either prstGeom or custGeom.
		/// ExportShapeGuideList writes them back in stored order.
		/// </summary>
		internal DynamicArray<ushort> _adjustValues;
		/// <summary>
		/// Filled only from a custGeom ahLst. ExportAdjustHandles writes it only when non-empty.
		/// </summary>
		internal DynamicArray<AdjustHandle> _adjustHandles;
		internal DynamicArray<ConnectionSite> _connectionSites;
		/// <summary>
		/// Indexes of the guides read from a custGeom gdLst. They are written only for Custom
		/// geometry.
		/// </summary>
		internal DynamicArray<ushort> _shapeGuides;
		/// <summary>
		/// Path geometries of custom shapes. Clone copies them only when the type is Custom, and
		/// otherwise leaves the new instance's empty array.
		/// </summary>
		internal DynamicArray<Geometry> _paths;
		/// <summary>
		/// Text rectangle of custom geometry, set in the constructor to fixed coordinate values. It
		/// is imported from custGeom rect and exported only on the Custom branch of Export.
		/// </summary>
		internal AdjRect _textRect;
		// The 2D transform object: spPr.xfrm
		internal Transform2D _transform2D;

		/// <summary>
		/// Theme style references for fill, line, effects and font. GetFillBrush, GetOutlinePen and
		/// IsRefFillVisible pass its fill and line refs by ref to the theme's effect scheme.
		/// GetThemeEffects and GetTextFormat read the effect and font refs.
		/// </summary>
		internal ShapeStyleData _shapeStyle;

		// NoFill: fill == Brush.Empty
		// The default fill color: fill == null

		internal Brush _fill;

		/// <summary>
		/// Merged over the resolved fill only when GetFillBrush is called with withBinding.
		/// </summary>
		internal Brush _bindingFill;

		/// <summary>
		/// A null inner array means no effect list is present. A non-null but empty array (see
		/// EnsureInitEffectLst) still writes an empty effectLst when the effect style index is
		/// negative, and Composite takes an upper layer's list only when its array is non-null.
		/// </summary>
		internal DynamicArray<Effect> _effects;

		/// <summary>
		/// Null means no line of its own, so GetOutlinePen may take one from the theme line
		/// reference. Pen instances may be shared between clones when they are not mutable, which
		/// is why callers go through GetMutableLineProperties or clone before changing width or
		/// brush.
		/// </summary>
		internal Pen _lineProperties;

		/// <summary>
		/// Combined into the outline pen only when GetOutlinePen is asked for binding. When there
		/// is no other pen it is returned as is.
		/// </summary>
		internal Pen _bindingPen;

		/// <summary>
		/// Created on demand by the Scene3D property. Export writes a scene only when this field is
		/// non-null, so reading the property once is enough to make a scene element appear on save.
		/// </summary>
		internal Scene3D _scene3D;

		internal Shape3D _shape3D;

		/// <summary>
		/// Lock flags start at full movement, sizing and rotation. Export writes the protection
		/// extension only when one differs from these defaults or another condition in
		/// HasProtectionExtension holds. Move and size travel as byte numbers in attributes.
		/// </summary>
		internal Moving CanMove;
		internal Sizing CanSize;
		internal bool CanRotate;

		/// <summary>
		/// Null means not set. When it has a value it is written as canEditText, and it counts
		/// toward HasProtectionExtension only for shapes whose IsSupportedText is true.
		/// </summary>
		bool? _canEditText;
		/// <summary>
		/// Decides whether copy-on-write methods may change this instance in place. Immune clears
		/// it, and Clone(mutable) sets it on the copy.
		/// </summary>
		bool _mutable;

		internal ShapeProperties(bool mutable = false)
		{
			_mutable = mutable;

			// Each instance starts with its own empty guide storage and empty index arrays, so a
			// fresh instance never shares geometry with another.
			_shapeGuideStorage = ShapeGuideStorage.Create();

			_adjustValues = new DynamicArray<ushort>(0);
			_shapeGuides = new DynamicArray<ushort>(0);
			_adjustHandles = new DynamicArray<AdjustHandle>(0);
			_connectionSites = new DynamicArray<ConnectionSite>(0);
			_paths = new DynamicArray<Geometry>(0);

			_bwMode = BlackWhiteMode.Automatic;

			// These four fixed coordinate values are also passed by ChangeShapeType when a shape
			// becomes Custom, so a custom shape starts with the same text rectangle as a new
			// instance.
			_textRect._left = new AdjCoordinate(65532);
			_textRect._right = new AdjCoordinate(65530);
			_textRect._top = new AdjCoordinate(65531);
			_textRect._bottom = new AdjCoordinate(65529);

			_effects = new DynamicArray<Effect>(0);

			_autoShapeType = AutoShapeType.Unspecified;

			// These values match the defaults that HasProtectionExtension and
			// ExportProtectionExtension compare against, so a new instance writes no lock
			// attributes.
			CanMove = Moving.HorizontalAndVertical;
			CanSize = Sizing.HeightAndWidth;
			CanRotate = true;
		}

		/// <summary>
		/// Reference comparison with the shared Empty instance. It does not compare field values.
		/// </summary>
		internal bool IsEmpty()
        {
			return this == Empty;
        }

		internal Brush Fill
		{
			get => _fill;
			set => _fill = value;
		}

		internal Pen LineProperties
		{
			get => _lineProperties;
			set => _lineProperties = value;
		}

		internal bool? CanEditText
        {
			get => _canEditText;
			set => _canEditText = value;
        }

		/// <summary>
		/// Because of Conditional("DEBUG"), calls to this method and the evaluation of their
		/// arguments are removed from builds without the DEBUG symbol. It replaces the fill with a
		/// fixed solid colour and gives a shape without a type rectangle geometry.
		/// </summary>
		[Conditional("DEBUG")]
		internal void AddBackground()
        {
			_fill = new SolidColorBrush(SchemeColor.CreateArgbColor(255, 0, 0, 128));
			if (_autoShapeType == AutoShapeType.Unspecified)
				_autoShapeType = AutoShapeType.Rectangle;
		}

		internal bool Mutable => _mutable;

		// from scripting
		internal void Immune()
		{
			// After this call the copy-on-write methods clone this instance instead of editing it.
			// Nothing here turns mutability back on.
			_mutable = false;
		}

		/// <summary>
		/// Returns a pen that can be edited in place. A mutable existing pen is returned as it is,
		/// an immutable one is replaced by a clone stored in _lineProperties, and null is replaced
		/// by a new Pen. _lineProperties on this instance is replaced whatever Mutable is.
		/// </summary>
		internal Pen GetMutableLineProperties()
        {
			Pen v = _lineProperties;
			if (v != null)
				return v.IsMutable ? v : _lineProperties = v.Clone(false, false, true);
			return _lineProperties = new Pen();
		}

		/// <summary>
		/// Scales the line width by zoomScale, for example width 2 at zoom 1.5 gives 3. Null input,
		/// no line, a Brush.Empty line brush or a zoom of exactly 1 returns spPr unchanged. An
		/// immutable pen is first cloned, together with spPr when spPr is not mutable, so shared
		/// instances keep their width. A pen that is already mutable is scaled in place on the
		/// passed object.
		/// </summary>
		internal static ShapeProperties GetLineAdjustedSpPr(ShapeProperties spPr, double zoomScale)
        {
			if (spPr != null)
            {
				Pen ln = spPr._lineProperties;
				if (ln != null && ln.Brush != Brush.Empty && zoomScale != 1)
                {
					if (!ln.IsMutable)
                    {
						if (!spPr.Mutable)
							spPr = spPr.Clone(true);
						spPr._lineProperties = ln = ln.Clone(true, false, false);
                    }
					ln.Width *= zoomScale;
                }
            }
			return spPr;
		}

		internal Scene3D Scene3D
        {
			// Lazily creates the scene and stores it, so after any read Export writes a scene3d
			// element for this instance.
			get => _scene3D ?? (_scene3D = new Scene3D());
        }

		/// <summary>
		/// Deep-copies fill, adjust handles and values, effects (through TextFormat.CloneEffects),
		/// line, custom paths, scene and 3D shape. Connection sites, shape guide indexes and guide
		/// storage are assigned directly rather than cloned, so both instances refer to the same
		/// stored items. The mutable argument applies both to the new instance and to its cloned
		/// pen.
		/// </summary>
		internal ShapeProperties Clone(bool mutable = false)
        {
            var spPr = new ShapeProperties(mutable);
            if (_fill != null)
            {
                spPr._fill = _fill.Clone();
            }

            spPr._adjustHandles = _adjustHandles.Clone();
            spPr._adjustValues = _adjustValues.Clone();

            spPr._bwMode = _bwMode;

            // Effects are cloned through the shared text helper with its flag false, and the
            // result replaces the empty array the constructor made.
            spPr._effects = TextFormat.CloneEffects(_effects, false);

            if (_lineProperties != null)
            {
				spPr._lineProperties = _lineProperties.Clone(false, false, mutable);
            }

			// The assignment inside the condition copies the shape type for every instance. Paths
			// are cloned only for Custom, because other types do not use them.
			if ((spPr._autoShapeType = _autoShapeType) == AutoShapeType.Custom)
				spPr._paths = _paths.Clone();

			// These are assigned, not cloned. Code that needs independent guides, such as
			// CopyShapeType, clones them itself.
			spPr._connectionSites = _connectionSites;

            spPr._shapeGuides = _shapeGuides;
            spPr._shapeGuideStorage = _shapeGuideStorage;
            spPr._shapeStyle = _shapeStyle;
            spPr._textRect = _textRect;
            spPr._transform2D = _transform2D;
            spPr.CanMove = CanMove;
            spPr.CanSize = CanSize;
            spPr.CanRotate = CanRotate;
            spPr._canEditText = _canEditText;
            spPr._scene3D = _scene3D?.Clone();
			spPr._shape3D = _shape3D?.Clone();

            return spPr;
        }

		/// <summary>
		/// Starts from the instance's own line. GetLineForStyleRef may replace or combine it
		/// through the theme line reference and reports in copied whether result is already a new
		/// object. The binding pen is used directly when there is no result. Otherwise the own pen
		/// is cloned before m_h, so _lineProperties is never changed. Scaling clones once more if
		/// nothing was copied, for example width 1.5 at scale 2 gives a new pen of width 3.
		/// </summary>
		internal Pen GetOutlinePen(Shape shape, Theme theme, bool withRef = true, bool withBinding = false, double scale = 1.0)
		{
			Pen result = _lineProperties;
			// The theme lookup is skipped when withRef is false or theme is null, leaving copied
			// false and result the own pen.
			bool copied = withRef && theme != null && theme.EffectScheme.GetLineForStyleRef(ref _shapeStyle._lineRef, ref result);

			if (withBinding && _bindingPen != null)
			{
				if (result == null)
					result = _bindingPen;
				else
				{
					if (result == _lineProperties)
					{
						result = result.Clone(false, false, false);
						copied = true;
					}

					var autoColor = SchemeColor.Default;
					result = result.m_h(_bindingPen, ref autoColor);
				}
			}

			if (result != null && scale != 1.0)
			{
				if (!copied)
					result = result.Clone(false, false, false);
				result.Width *= scale;
			}

			return result;
		}

		internal void GetTextFormat(Workbook workbook, ref TextFormat format)
        {
			// Only a shape style font reference triggers any work. With ThemeFont.None the passed
			// format is left exactly as it was, including null.
			if (_shapeStyle._fontRef._idx != ThemeFont.None)
			{
				Theme theme = workbook.Theme;
				// Major picks the theme's major font set. Every other index that is not None falls
				// to the minor set.
				ThemeFonts font = _shapeStyle._fontRef._idx == ThemeFont.Major ? theme.FontScheme.Major : theme.FontScheme.Minor;
				// The script font is looked up for the format's locale first, then its alternate
				// locale, then the current UI culture. The first successful TryGetScriptFont
				// supplies tf.
				CultureInfo culture = format != null && !string.IsNullOrEmpty(format._locale) ? CultureInfo.GetCultureInfo(format._locale) : null;
				TextFont tf;
				if (!(culture != null && font.TryGetScriptFont(culture, format, out tf)))
				{
					culture = format != null && !string.IsNullOrEmpty(format._altLocale) ? CultureInfo.GetCultureInfo(format._altLocale) : null;
					if (!(culture != null && font.TryGetScriptFont(culture, format, out tf)))
						font.TryGetScriptFont(CultureInfo.CurrentUICulture, format, out tf);
				}

				// A new format is created only when none was passed, and its effect list is set to
				// a null inner array so it carries no effectLst of its own.
				if (format == null)
				{
					format = new TextFormat();
					format.Effects._innerArray = null;
				}

				// The typeface always overwrites any font name already in the format. The fill is
				// set only when the format has none and the style's font colour is not default.
				format.FontName = tf.TypefaceName;

				if (format.Fill == null && !_shapeStyle._fontRef._color.IsDefault())
					format.Fill = new SolidColorBrush(_shapeStyle._fontRef._color);
			}
		}

		internal void GetTextFormatForShape(Workbook workbook, ref TextFormat format)
        {
			GetTextFormat(workbook, ref format);
			// The && means format is only read when a font reference exists, which is also the
			// only case in which GetTextFormat guaranteed it is non-null. The size then comes from
			// the workbook's Normal style font unless the format already sets one.
			if (_shapeStyle._fontRef._idx != ThemeFont.None && !format.IsSet(FontAttributes.Size))
			{
				format.FontSize = workbook._styles.GetNormalStyleRef()._font.Size;
			}
		}

		public Brush GetDefaultTextFill()
        {
			var fillColor = _shapeStyle._fontRef._color;
			// A font reference without a colour falls back to the theme's Text1 colour.
			if (fillColor.IsEmpty)
				fillColor = SchemeColor.CreateThemeColor(SchemeThemeColors.Text1);
			// A new brush is created on each call, so callers may change it without affecting the
			// style.
			return new SolidColorBrush(fillColor);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static TextFormat GetDefaultFont(IWorkbook workbook, ShapeProperties spPr)
        {
			// The explicit cast throws InvalidCastException for any IWorkbook that is not a
			// Workbook. EditorBrowsableState.Never only hides the method from editor completion.
			var book = (Workbook)workbook;
			TextFormat format = null;
			if (spPr != null)
				spPr.GetTextFormatForShape(book, ref format);
			// Without a style font reference, or when spPr is null, the format stays null and the
			// workbook default font is returned instead.
			return format ?? TextFormat.CreateDefaultFont(book);
		}

		internal bool IsRefFillVisible(Theme theme)
        {
			// The fill the reference names, read as GetFillBrush reads it: the index wraps around the theme's fill
			// list (with 3 entries, index 4 uses entry 1); none for a negative index or a theme without fill styles
			// (Theme.Default's).
			Brush fill = null;
			// fill starts as null, so only a brush supplied by the theme can count. The && keeps
			// fill.Visible from being read when the lookup fails.
			return theme.EffectScheme.GetFillForStyleRef(ref _shapeStyle._fillRef, ref fill) && fill.Visible;
		}

		/// <summary>
		/// Resolves the fill to draw. It starts from _fill, returns group fill early, lets the
		/// theme fill reference replace it by ref, then unions the binding fill over it. The own
		/// brush is cloned before Union, so _fill itself is never changed.
		/// </summary>
		internal Brush GetFillBrush(Theme theme, Shape shape, bool withRef, bool withBinding = false, bool ignoreGroupBrush = false)
		{
			Brush result = _fill;
			// A group fill skips theme and binding entirely. With ignoreGroupBrush the caller gets
			// null instead of the Group marker.
			if (result == Brush.Group)
				return ignoreGroupBrush ? (Brush)null : result;


			// The theme can only act when withRef is set and a theme is given; GetFillForStyleRef
			// decides whether the current brush is replaced.
			if (withRef && theme != null )
                theme.EffectScheme.GetFillForStyleRef(ref _shapeStyle._fillRef, ref result);

			if (withBinding && _bindingFill != null)
			{
				if (result == null)
					result = _bindingFill;
				else
				{
					if (result == _fill)
						result = result.Clone();
					result = result.Union(_bindingFill);
				}
			}
			return result;
		}

		internal Effect[] GetEffects(Theme theme, bool withRef)
        {
			// Own effects win whenever there is at least one. Otherwise the theme's list is used
			// only when withRef is set, and an empty array is returned when it is not.
			Effect[] effects = _effects.ToArray();
			if (_effects._size > 0)
				return effects;
			if (withRef)
				return GetThemeEffects(theme);
			return effects;
		}

		internal Effect[] GetThemeEffects(Theme theme)
        {
			// A negative reference index gives an empty array. A non-negative one is used directly
			// as an index into _b, without the wrap-around that the fill lookup uses.
			var refIndex = _shapeStyle._effectRef.Index;
			return refIndex >= 0 ? theme.EffectScheme._b[refIndex].EffectList : Shape.EmptyEffects.ToArray();
		}

		/// <summary>
		/// A top-level shape gets its own transform as stored. For a child of a group, flips and
		/// rotation are taken from the shape and the extents from the rectangle the parent computes
		/// for it within parentBounds at scale 1, with other transform fields kept from
		/// _transform2D.
		/// </summary>
		internal Transform2D GetComposeTransform2D(Shape shape, ref Rectangle parentBounds)
        {
			if (shape._parent == null)
				return _transform2D;
            Transform2D transform2D = _transform2D;
            Rectangle rect = shape._parent.CalculateRect(null, shape, parentBounds, 1d);
            transform2D._flipH = shape.HorizontalFlip;
            transform2D._flipV = shape.VerticalFlip;

            transform2D.Rotation = shape.Rotation;
            transform2D._extents.x = rect.Width;
            transform2D._extents.y = rect.Height;

            return transform2D;
        }

		/// <summary>
		/// Returns the last recognised fill child of the current element. An empty element or one
		/// without a recognised child yields Brush.Empty, meaning no fill, never null. ImportExt
		/// uses it for the hidden fill entry.
		/// </summary>
		internal static Brush ImportFill(XmlReader reader, PackagePart packagePart, ImportContext context)
        {
			Brush fill = Brush.Empty;
			if (!reader.IsEmptyElement)
			{
				// The first EndElement reached ends the loop, so each brush reader must consume
				// its own element through its closing tag.
				while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
				{
					if (reader.NodeType != XmlNodeType.Element)
						continue;

					switch (reader.LocalName)
					{
						case "blipFill":
							fill = new ImageBrush();
							((ImageBrush)fill).Import(reader, packagePart, context);
							break;

						case "gradFill":
							fill = new GradientBrush();
							((GradientBrush)fill).ReadXml(reader);
							break;

						case "solidFill":
							fill = new SolidColorBrush();
							((SolidColorBrush)fill).ReadFromXml(reader);
							break;

						case "noFill":
							fill = Brush.Empty;
							break;

						case "pattFill":
							fill = new PatternBrush();
							((PatternBrush)fill).ReadXml(reader);
							break;

						case "grpFill":
							fill = Brush.Group;
							break;
					}
				}
			}
			return fill;
		}

		/// <summary>
		/// Appends each recognised effect child to the caller's array and skips unknown ones with
		/// IgnoreReadingElement. It returns at the first EndElement at this level, which relies on
		/// each effect's ReadContent reading through its own end tag.
		/// </summary>
		internal static void ImportEffects(XmlReader reader, PackagePart packagePart, ImportContext context, ref DynamicArray<Effect> effects)
		{
			var isEmptyElement = reader.IsEmptyElement;

			if (!isEmptyElement)
			{
				while (reader.Read())
				{
					switch (reader.NodeType)
					{
						case XmlNodeType.Element:
							{
								switch (reader.LocalName)
								{
									case "blur":
										{
											Effect effect = new GrapeCity.Drawing.Effects.BlurEffect();
											effect.ReadContent(reader, packagePart, context);
											effects.Add(effect);
											break;
										}
									case "fillOverlay":
										{
											Effect effect = new FillOverlayEffect();
											effect.ReadContent(reader, packagePart, context);
											effects.Add(ref effect);
											break;
										}
									case "glow":
										{
											Effect effect = new GlowEffect();
											effect.ReadContent(reader, packagePart, context);
											effects.Add(ref effect);
											break;
										}
									case "innerShdw":
										{
											Effect effect = new InnerShadowEffect();
											effect.ReadContent(reader, packagePart, context);
											effects.Add(ref effect);
											break;
										}
									case "outerShdw":
										{
											Effect effect = new OuterShadowEffect();
											effect.ReadContent(reader, packagePart, context);
											effects.Add(ref effect);
											break;
										}
									case "prstShdw":
										{
											Effect effect = new PresetShadowEffect();
											effect.ReadContent(reader, packagePart, context);
											effects.Add(ref effect);
											break;
										}
									case "reflection":
										{
											Effect effect = new ReflectionEffect();
											effect.ReadContent(reader, packagePart, context);
											effects.Add(ref effect);
											break;
										}
									case "softEdge":
										{
											Effect effect = new SoftEdgeEffect();
											effect.ReadContent(reader, packagePart, context);
											effects.Add(ref effect);
											break;
										}
									default:
										OpenXmlHelper.IgnoreReadingElement(reader);
										break;
								}
								break;
							}
						case XmlNodeType.EndElement:
                            return;
					}
				}
			}
		}

		/// <summary>
		/// Reads the attributes and children of one spPr-style element into this instance. Later
		/// fill children overwrite earlier ones, an effectLst replaces any previous effect list,
		/// and the method returns at the element's end tag.
		/// </summary>
		internal void Import(XmlReader reader, PackagePart packagePart, ImportContext context, Shape shape)
        {
			// IsEmptyElement must be read before MoveToAttribute, because on an attribute node the
			// reader reports false and an empty spPr would then consume the following siblings.
			var isEmptyElement = reader.IsEmptyElement;
			UnitConverter unitConverter = context.UnitConverter;

			if (reader.MoveToAttribute("bwMode"))
				_bwMode = ParseBlackWhiteMode(reader.Value);

			if (!isEmptyElement)
			{
				while (reader.Read())
				{
					switch (reader.NodeType)
					{
						case XmlNodeType.Element:
						{
							switch (reader.LocalName)
							{
								case "prstGeom":
									// The prst lookup falls back to Custom for a missing or
									// unknown name, leaving _paths empty. Only avLst is read
									// inside prstGeom, and other children are skipped.
									isEmptyElement = reader.IsEmptyElement;
									_autoShapeType = GetShapeType(reader.GetAttribute("prst"));

									if (!isEmptyElement)
									{
										while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
										{
											if (reader.NodeType == XmlNodeType.Element)
											{
												if (reader.LocalName == "avLst")
													ImportShapeGuideList(reader, ref _adjustValues, ref _shapeGuideStorage);
												else
													OpenXmlHelper.IgnoreReadingElement(reader);
											}
										}
									}
									break;

								case "custGeom":
									// All custGeom lists are read into the shared
									// _shapeGuideStorage, so the names used by handles, connection
									// sites, paths and the text rectangle resolve against guides
									// read earlier in the same element.
									_autoShapeType = AutoShapeType.Custom;
									if (!reader.IsEmptyElement)
									{
										while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
										{
											if (reader.NodeType == XmlNodeType.Element)
											{
												switch (reader.LocalName)
												{
													case "ahLst":
														ImportAdjustHandles(reader, unitConverter, ref _shapeGuideStorage, ref _adjustHandles);
														break;

													case "avLst":
														ImportShapeGuideList(reader, ref _adjustValues, ref _shapeGuideStorage);
														break;

													case "cxnLst":
														ImportConnectionSites(reader, unitConverter, ref _shapeGuideStorage, ref _connectionSites);
														break;

													case "gdLst":
														ImportShapeGuideList(reader, ref _shapeGuides, ref _shapeGuideStorage);
														break;

													case "pathLst":
														ImportPaths(reader, unitConverter, ref _shapeGuideStorage, ref _paths);
														break;

													case "rect":
														_textRect.Import(reader, ref _shapeGuideStorage, unitConverter);
														break;

													default:
														OpenXmlHelper.IgnoreReadingElement(reader);
														break;
												}
											}
										}
									}
									break;

								case "blipFill":
									_fill = new ImageBrush();
									((ImageBrush)_fill).Import(reader, packagePart, context);
									break;

								case "effectLst":
									// A new array replaces any previous list, so only the last
									// effectLst in the element is kept.
									_effects = new DynamicArray<Effect>(1);
									ImportEffects(reader, packagePart, context, ref _effects);
									break;

								case "gradFill":
									_fill = new GradientBrush();
									((GradientBrush)_fill).ReadXml(reader);
									break;

								case "grpFill":
									_fill = Brush.Group;
									break;

								case "ln":
									_lineProperties = new Pen();
									_lineProperties.Import(reader, unitConverter);
									break;

								case "noFill":
									_fill = Brush.Empty;
									break;

								case "pattFill":
									_fill = new PatternBrush();
									((PatternBrush)_fill).ReadXml(reader);
									break;

								case "scene3d":
									_scene3D = new Scene3D();
									_scene3D.Import(reader, unitConverter);
									break;

								case "solidFill":
									_fill = new SolidColorBrush();
									((SolidColorBrush)_fill).ReadFromXml(reader);
									break;
								case "extLst":
									// The shape is passed on because the protection extension may
									// store form control source data on it.
									ImportExt(reader, packagePart, context, shape);
									break;
								case "sp3d":
									_shape3D = new Shape3D();
									_shape3D.Import(reader, unitConverter);
									break;
								case "xfrm":
									// xfrm fills the existing transform field in place; the
									// transform is not reset first.
									_transform2D.Import(reader, unitConverter);
									break;

								default:
									OpenXmlHelper.IgnoreReadingElement(reader);
									break;
							}
							break;
						}

						case XmlNodeType.EndElement:
							return;
					}
				}
			}
		}

		/// <summary>
		/// Reads the ext children of an extLst and dispatches by their uri attribute. Hidden fill
		/// and hidden line entries replace the stored fill or line and mark them invisible, the
		/// protection entry restores lock flags and form control source names, and entries with
		/// other URIs are not stored.
		/// </summary>
		internal void ImportExt(XmlReader reader, PackagePart packagePart, ImportContext context, Shape shape)
        {
			var isEmptyElement = reader.IsEmptyElement;

			if (!isEmptyElement)
			{
				while (reader.Read())
				{
					switch (reader.NodeType)
					{
						case XmlNodeType.Element:
							{
								switch (reader.LocalName)
								{
									case "ext":
										// Captured before MoveToAttribute, for the same
										// attribute-node reason as in Import.
										isEmptyElement = reader.IsEmptyElement;
										if (reader.MoveToAttribute("uri"))
										{
											switch (reader.Value)
											{
												case HiddenFillExtensionUri:
													if (!isEmptyElement)
													{
														while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
														{
															if (reader.NodeType == XmlNodeType.Element)
															{
																// A hidden fill replaces the visible one and, unless it
																// is the shared no-fill or group-fill brush, is marked
																// not visible. Because of that mark, Export writes it
																// back into the hidden-fill extension and not as a
																// normal fill.
																_fill = ImportFill(reader, packagePart, context);
																if (_fill != Brush.Empty && _fill != Brush.Group)
																	_fill.Visible = false;
															}
														}
													}
													break;
												case HiddenLineExtensionUri:
													if (!isEmptyElement)
													{
														while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
														{
															if (reader.NodeType == XmlNodeType.Element)
															{
																_lineProperties = new Pen();
																_lineProperties.Import(reader, context.UnitConverter);
																// Marking the line invisible makes Export write it
																// back into the hidden line entry instead of as a
																// normal ln element.
																_lineProperties.Visible = false;
															}
														}
													}
													break;
												case "{508A625A-C496-44e7-AB3D-5DD9D212655C}":
													if (!isEmptyElement)
													{
														while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
														{
															if (reader.NodeType == XmlNodeType.Element)
															{
																string localName = reader.LocalName;
																// Only the pr element with at least one attribute is
																// read. MoveToFirstAttribute and MoveToNextAttribute
																// then visit every attribute once.
																if (localName == ExtensionElementName && reader.MoveToFirstAttribute())
																{
																	string srcFrmCtrlWb = null,
																		   srcFrmCtrlWs = null,
																		   srcFrmCtrl = null;
																	do
																	{
																		switch (reader.LocalName)
																		{
																			case "rot":
																				CanRotate = OpenXmlHelper.ReadAttributeAsBoolean(reader);
																				break;
																			case "move":
																				// byte.Parse throws FormatException for non-numeric
																				// text and OverflowException above 255. The byte is
																				// cast to the enum without range checks, and size
																				// follows the same rule.
																				CanMove = (Moving)byte.Parse(reader.Value);
																				break;
																			case "size":
																				CanSize = (Sizing)byte.Parse(reader.Value);
																				break;
																			case "canEditText":
																				_canEditText = OpenXmlHelper.ReadAttributeAsBoolean(reader);
																				break;
																			case "srcFrmCtrlWb":
																				srcFrmCtrlWb = reader.Value;
																				break;
																			case "srcFrmCtrlWs":
																				srcFrmCtrlWs = reader.Value;
																				break;
																			case "srcFrmCtrl":
																				srcFrmCtrl = reader.Value;
																				break;
																		}
																	}
																	while (reader.MoveToNextAttribute());

																	// Form control source names are stored only on
																	// pictures and only when srcFrmCtrl is present. The
																	// workbook and sheet names may still be null if
																	// their attributes were absent.
																	if (srcFrmCtrl != null && shape.Type == ShapeType.Picture)
																	{
																		shape.Data = Tuple.Create(srcFrmCtrlWb, srcFrmCtrlWs, srcFrmCtrl);
																	}

																}
															}
														}
													}
													break;
												case HiddenEffectsExtensionUri:
													if (!isEmptyElement)
													{
														// Unlike the other entries, this loop ends only at
														// the closing ext element, so end tags of nested
														// elements inside the effect list do not stop it.
														while (reader.Read() && !(reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "ext"))
														{
															if (reader.NodeType == XmlNodeType.Element)
															{
																string localName = reader.LocalName;
																if (localName == "effectLst")
																{
																	var effects = new DynamicArray<Effect>(0);
																	ImportEffects(reader, packagePart, context, ref effects);
																}
															}
														}
													}
													break;
												default:
													break;
											}
										}
										break;
									default:
										OpenXmlHelper.IgnoreReadingElement(reader);
										break;
								}
								break;
							}

						case XmlNodeType.EndElement:
							return;
					}
				}
			}
		}

		/// <summary>
		/// Writes the element named by name and prefix. Its content goes in this order: bwMode
		/// attribute, xfrm and geometry outside charts, fill, ln, effectLst, extLst with hidden
		/// fill, hidden line and lock entries, then scene3d and sp3d. ImportExt and Import read
		/// back what these steps write.
		/// </summary>
		internal void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, ref int rImageId, Shape shape, bool isRootShape, string name = "spPr", string prefix = "xdr")
		{
			// Passed to every fill, line and effect writer call below. It is true only for shapes
			// whose IsUserShape is set.
			bool hiddenSupported = shape != null && shape.IsUserShape;

			writer.WriteStartElement(prefix, name, null);

			// Mirrors ParseBlackWhiteMode string for string, so an imported mode is written back
			// unchanged. Automatic has no case and writes nothing.
			switch (_bwMode)
			{
				case BlackWhiteMode.Black:
					writer.WriteAttributeString("bwMode", "black");
					break;
				case BlackWhiteMode.BlackGray:
					writer.WriteAttributeString("bwMode", "blackGray");
					break;
				case BlackWhiteMode.BlackWhite:
					writer.WriteAttributeString("bwMode", "blackWhite");
					break;
				case BlackWhiteMode.Color:
					writer.WriteAttributeString("bwMode", "clr");
					break;
				case BlackWhiteMode.Gray:
					writer.WriteAttributeString("bwMode", "gray");
					break;
				case BlackWhiteMode.GrayWhite:
					writer.WriteAttributeString("bwMode", "grayWhite");
					break;
				case BlackWhiteMode.Hidden:
					writer.WriteAttributeString("bwMode", "hidden");
					break;
				case BlackWhiteMode.InverseGray:
					writer.WriteAttributeString("bwMode", "invGray");
					break;
				case BlackWhiteMode.LightGray:
					writer.WriteAttributeString("bwMode", "ltGray");
					break;
				case BlackWhiteMode.White:
					writer.WriteAttributeString("bwMode", "white");
					break;
			}

			// NOTE: chart不用输出Geometry type

			if (context.ChartContext == null)
			{
				// Geometry is written only when a shape type is set or the shape is a group. A
				// group gets xfrm but no geometry element.
				if (_autoShapeType != AutoShapeType.Unspecified || (shape != null && shape.Type == ShapeType.Group))
				{
					// For a root shape copied to the clipboard, a top-level shape writes its own
					// stored transform, while a shape inside a group writes the composed transform
					// from its parent's bounds. This branch dereferences shape, so clipboard
					// exports of root shapes need a non-null shape.
					if (context._clipboard && isRootShape)
					{
						Transform2D xfrm;
						if (shape._parent == null)
						{
							xfrm = shape.ShapeProperties._transform2D;
						}
						else
						{
							Rectangle rect = shape._parent.Bounds;
							xfrm = GetComposeTransform2D(shape, ref rect);
						}
						xfrm.Export(writer, context.UnitConverter, "a");
					}
					else
					{
						_transform2D.Export(writer, context.UnitConverter, "a");
					}

					if (shape == null || shape.Type != ShapeType.Group)
                    {
						// Only types other than Unspecified and Custom reach GetShapeTypeName
						// here. The outer test excludes Unspecified once groups are ruled out.
						if (_autoShapeType != AutoShapeType.Custom)
						{
							// spPr.prstGeom.avLst
							writer.WriteStartElement("a", "prstGeom", null);
							writer.WriteAttributeString("prst", GetShapeTypeName(_autoShapeType));
							// ExportShapeGuideList always writes the element, so an empty avLst
							// appears even without adjust values.
							ExportShapeGuideList(writer, "avLst", ref _adjustValues);
							writer.WriteEndElement();
						}
						else
						{
							// spPr.custGeom.avLst
							// spPr.custGeom.gdLst
							// spPr.custGeom.ahLst
							// spPr.custGeom.cxnLst
							// spPr.custGeom.rect
							writer.WriteStartElement("a", "custGeom", null);
							// avLst, gdLst and pathLst are always written. ahLst and cxnLst are
							// left out when they have no entries.
							ExportShapeGuideList(writer, "avLst", ref _adjustValues);
							ExportShapeGuideList(writer, "gdLst", ref _shapeGuides);
							ExportAdjustHandles(writer, ref _adjustHandles);
							ExportConnectionSites(writer, ref _connectionSites);
							_textRect.Export(writer, ref _shapeGuideStorage);
							//spPr.pathLst
							ExportPaths(writer, _paths);
							writer.WriteEndElement();
						}
					}

				}
			}

			// With a shape, the shape decides the exported fill through GetExportedFill; without
			// one the stored fill is used as is.
			Brush fill = shape == null ? _fill : shape.GetExportedFill(this);

			//BackgroundQuickPart may set auto color in ShapeProperties._fill
			var chartContext = context.ChartContext;
			if (chartContext != null)
			{
				// For charts, automatic colours in the fill are replaced through the chart context
				// before writing.
				if (fill != null)
					fill = chartContext.ApplyAutoColor(fill);
			}

			if (isRootShape && context._clipboard)
				{
					// While the fill is the group marker, it is replaced with each ancestor's own
					// _fill in turn, so a pasted shape does not depend on a group it leaves.
					// Example: a group-filled shape inside a group-filled group inside a
					// solid-filled group gets the solid fill. If no ancestor has anything else,
					// Group stays.
					var parentShape = shape._parent as Shape;
					while (parentShape != null)
					{
						if (fill != Brush.Group)
							break;
						fill = parentShape.ShapeProperties._fill;
                        parentShape = parentShape._parent as Shape;
					}
				}

				if (fill != null)
                {
					fill.WriteXml(writer, packagePart, context, hiddenSupported, ref rImageId, "a", false);
				}

					// A line is written only when present and not empty by Pen.IsEmpty. The
					// invisible case is also written into extLst below.
					if (_lineProperties != null && !_lineProperties.IsEmpty())
					{
						_lineProperties.Export(writer, packagePart, context, hiddenSupported, ref rImageId, "a", "ln", false
						, null);
					}

					// Written when the list array exists and either the effect style index is
					// negative or own effects exist. Example: an empty non-null list with effect
					// index 2 writes nothing and leaves the theme effects in force, while the same
					// list with index -1 writes an empty effectLst.
					if (_effects._innerArray != null && (_shapeStyle._effectRef._idx < 0 || _effects.Length > 0))
					{
						writer.WriteStartElement("a", "effectLst", null);

						if (_effects.Length > 0)
						{
							var effects = _effects._innerArray;
							if (_effects.Length > 1)
							{
								_effects._innerArray.CopyTo(effects, 0);
								// The first _size entries are ordered with Array.Sort, which uses
								// the Effect instances' own comparison. Null slots are skipped
								// when writing.
								Array.Sort(effects, 0, _effects._size);
							}
							for (int i = 0, length = effects.Length; i < length; i++)
							{
								var effect = effects[i];
								if (effect != null)
								{
									if (chartContext != null)
										effect = chartContext.ApplyAutoColor(effect);
									effect.WriteContent(writer, packagePart, context, hiddenSupported, ref rImageId);
								}
							}
						}

						writer.WriteEndElement();
					}

					bool hasProtectionExtension = shape != null && HasProtectionExtension(context, shape);
					// Only invisible brushes go to the hidden fill entry. ImportExt never marks
					// Brush.Empty or Brush.Group invisible.
					bool fillHasExtension = fill != null && !fill.Visible;
					bool lineHasExtension = _lineProperties != null && !_lineProperties.Visible;

					// The non-short-circuit | evaluates all three flags, each of which is already
					// computed, and one extLst holds every entry that applies.
					if (fillHasExtension | lineHasExtension | hasProtectionExtension)
					{
						writer.WriteStartElement("a", "extLst", null);

						if (fillHasExtension)
						{
							// The hidden fill is written inside its own ext element.
							writer.WriteStartElement("a", "ext", null);
							writer.WriteAttributeString("uri", HiddenFillExtensionUri);
							writer.WriteStartElement("a14", "hiddenFill", "http://schemas.microsoft.com/office/drawing/2010/main");
							fill.WriteXml(writer, packagePart, context, hiddenSupported, ref rImageId, "a", true);
							writer.WriteEndElement();
							writer.WriteEndElement();
						}

						if (lineHasExtension)
						{
							writer.WriteStartElement("a", "ext", null);
							writer.WriteAttributeString("uri", HiddenLineExtensionUri);
							// The hidden line is written as a14:hiddenLine inside its own ext
							// entry, the same place ImportExt reads it from.
							_lineProperties.Export(writer, packagePart, context, hiddenSupported, ref rImageId, "a14", "hiddenLine", true, "http://schemas.microsoft.com/office/drawing/2010/main");
							writer.WriteEndElement();
						}

						if (hasProtectionExtension)
							ExportProtectionExtension(writer, context, shape);

						writer.WriteEndElement();
					}

			// Scene and 3D shape are written only when set. Reading the Scene3D property is enough
			// to create the scene.
			_scene3D?.Export(writer);
			_shape3D?.Export(writer, context);

			writer.WriteEndElement();
		}

		/// <summary>
		/// The lock extension is written only for exports with the Exchangeable option or to the
		/// clipboard. It also needs some non-default state: rotation locked on a shape that is not
		/// a form control, movement or sizing restricted, an edit-text setting on a text-capable
		/// shape, or a cut form control picture.
		/// </summary>
		bool HasProtectionExtension(ExportContext context, Shape shape)
        {
            return ((context.Options & ExportOptions.Exchangeable) != 0 || context.Clipboard)
                  && (!(CanRotate || shape.Type == ShapeType.FormControl)
				  || CanMove != Moving.HorizontalAndVertical
				  || CanSize != Sizing.HeightAndWidth
				  || (shape.IsSupportedText() && _canEditText.HasValue)
				  || IsCutFormControlPicture(context, shape));
        }

		bool IsCutFormControlPicture(ExportContext context, Shape shape)
        {
			// True only on the clipboard, for a picture with a recorded old parent that the cut
			// command agrees can be exported as a picture.
			return context._clipboard && shape.Type == ShapeType.Picture && shape._oldParent != null && ClipboardCutShapeCommand.CanExportAsPicture(shape._oldParent, null);
        }

		/// <summary>
		/// Writes only attributes that differ from the defaults, using the same names ImportExt
		/// reads back. Move and size are written as invariant-culture byte numbers, canEditText as
		/// 1 or 0.
		/// </summary>
		void ExportProtectionExtension(XmlWriter writer, ExportContext context, Shape shape)
        {
			writer.WriteStartElement("a", "ext", null);
			writer.WriteAttributeString("uri", "{508A625A-C496-44e7-AB3D-5DD9D212655C}");
			writer.WriteStartElement("gc", ExtensionElementName, "http://schemas.grapecity.example/office/spreadsheet/2018/main");
			if (!CanRotate) writer.WriteAttributeString("rot", "0");
			if (CanMove != Moving.HorizontalAndVertical) writer.WriteAttributeString("move", ((byte)CanMove).ToString(SpreadsheetHelper.InvariantCultureInfo));
			if (CanSize != Sizing.HeightAndWidth) writer.WriteAttributeString("size", ((byte)CanSize).ToString(SpreadsheetHelper.InvariantCultureInfo));
			if (_canEditText != null) writer.WriteAttributeString("canEditText", _canEditText.Value ? "1" : "0");
			// Writes the workbook, sheet and shape names of the source, which ImportExt turns into
			// a Tuple in shape.Data for pictures.
			if (IsCutFormControlPicture(context, shape))
            {
				var ws = shape.WorksheetDrawing.Worksheet;
				writer.WriteAttributeString("srcFrmCtrlWb", ws._workbook.Name);
				writer.WriteAttributeString("srcFrmCtrlWs", ws.Name);
				writer.WriteAttributeString("srcFrmCtrl", shape.Name);
            }
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		/// <summary>
		/// pathLst is always written, even when empty. Each geometry writes itself against
		/// _shapeGuideStorage so its guide references are resolved by name.
		/// </summary>
		void ExportPaths(XmlWriter writer, DynamicArray<Geometry> paths)
        {
			writer.WriteStartElement("a", "pathLst", null);
			var size = paths._size;
			if (size != 0)
			{
				var items = paths._innerArray;
				for (int i = 0; i < size; i++)
				{
					var geometry = items[i];
					geometry.Export(writer, ref _shapeGuideStorage);
				}
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Nothing is written for an empty list. Otherwise each site writes itself inside cxnLst.
		/// </summary>
		void ExportConnectionSites(XmlWriter writer, ref DynamicArray<ConnectionSite> connectionSites)
		{
			var size = connectionSites._size;
			if (size != 0)
            {
				ConnectionSite[] sites = connectionSites._innerArray;

				// Export connectionSites.
				writer.WriteStartElement("a", "cxnLst", null);
				for (int i = 0; i < size; i++)
				{
					sites[i].Export(writer, ref _shapeGuideStorage);
				}
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes ahPolar or ahXY per handle, using polar attribute names (R, Ang) or XY names. A
		/// guide id of ushort.MaxValue means that axis has no guide, so its reference and limits
		/// are omitted. Min and max attributes are written only when their text is not empty, and
		/// pos is always written.
		/// </summary>
		void ExportAdjustHandles(XmlWriter writer, ref DynamicArray<AdjustHandle> adjustHandles)
        {
			var size = adjustHandles._size;
			if (size != 0)
			{
				var shapeGuides = _shapeGuideStorage._shapeGuides._innerArray;
				writer.WriteStartElement("a", "ahLst", null);
				AdjustHandle[] hs = adjustHandles._innerArray;
				for (int i = 0; i < size; i++)
				{
					bool isPolar = hs[i]._type == ShapeAdjustHandleType.Polar;
					writer.WriteStartElement("a", isPolar ? "ahPolar" : "ahXY", null);

					if (hs[i]._shapeGuideId1 != ushort.MaxValue)
                    {
						// The guide is written by name, looked up at the stored index in the guide
						// storage's array. Indexes must therefore come from this instance's
						// storage.
						writer.WriteAttributeString(isPolar ? "gdRefR" : "gdRefX", shapeGuides[(int)hs[i]._shapeGuideId1]._name);
						string minR = hs[i]._min1.ToString(ref _shapeGuideStorage);
						if (!string.IsNullOrEmpty(minR))
							writer.WriteAttributeString(isPolar ? "minR" : "minX", minR);
						string maxR = hs[i]._max1.ToString(ref _shapeGuideStorage);
						if (!string.IsNullOrEmpty(maxR))
							writer.WriteAttributeString(isPolar ? "maxR" : "maxX", maxR);
                    }

					if (hs[i]._shapeGuideId2 != ushort.MaxValue)
					{
						writer.WriteAttributeString(isPolar ? "gdRefAng" : "gdRefY", shapeGuides[(int)hs[i]._shapeGuideId2]._name);
						string minAng = hs[i]._min2.ToString(ref _shapeGuideStorage);
						if (!string.IsNullOrEmpty(minAng))
							writer.WriteAttributeString(isPolar ? "minAng" : "minY", minAng);
						string maxAng = hs[i]._max2.ToString(ref _shapeGuideStorage);
						if (!string.IsNullOrEmpty(maxAng))
							writer.WriteAttributeString(isPolar ? "maxAng" : "maxY", maxAng);
					}

					hs[i]._position.Export(writer, "pos", ref _shapeGuideStorage);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Always writes the named element. Each stored index selects a guide from the storage
		/// array, and that guide writes its own gd element in list order.
		/// </summary>
		void ExportShapeGuideList(XmlWriter writer, string elementName, ref DynamicArray<ushort> guideIndexes)
        {
			writer.WriteStartElement("a", elementName, null);
			var size = guideIndexes._size;
			if (size != 0)
			{
				var guides = _shapeGuideStorage._shapeGuides._innerArray;
				var values = guideIndexes._innerArray;
				for (int i = 0; i < size; i++)
				{
					guides[values[i]].Export(writer, ref _shapeGuideStorage);
				}
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Adds one Geometry per path child, each starting from Geometry.Default and imported
		/// against the shared storage. Other children are skipped, and the first EndElement at this
		/// level ends the list, so Geometry.Import must read through its own closing tag.
		/// </summary>
		void ImportPaths(XmlReader reader, UnitConverter unitConverter, ref ShapeGuideStorage storage, ref DynamicArray<Geometry> paths)
        {
			if (!reader.IsEmptyElement)
			{
				while (reader.Read())
				{
					switch (reader.NodeType)
					{
						case XmlNodeType.Element:
							{
								if (reader.LocalName == "path")
								{
									var geometry = Geometry.Default;
									geometry.Import(reader, unitConverter, ref storage);
									paths.Add(geometry);
								}
								else
								{
									OpenXmlHelper.IgnoreReadingElement(reader);
								}
							}
							break;
						case XmlNodeType.EndElement:
							return;
					}
				}
			}
		}

		/// <summary>
		/// Same loop for cxnLst. Each cxn child becomes a new ConnectionSite resolved against the
		/// shared storage.
		/// </summary>
		void ImportConnectionSites(XmlReader reader, UnitConverter unitConverter, ref ShapeGuideStorage storage, ref DynamicArray<ConnectionSite> connectionSites)
        {
			if (!reader.IsEmptyElement)
			{
				while (reader.Read())
				{
					switch (reader.NodeType)
					{
						case XmlNodeType.Element:
							{
								if (reader.LocalName == "cxn")
								{
									var site = new ConnectionSite();
									site.Import(reader, unitConverter, ref storage);
									connectionSites.Add(site);
								}
								else
								{
									OpenXmlHelper.IgnoreReadingElement(reader);
								}
							}
							break;
						case XmlNodeType.EndElement:
							return;
					}
				}
			}
		}

		void ImportAdjustHandles(XmlReader reader, UnitConverter unitConverter, ref ShapeGuideStorage storage, ref DynamicArray<AdjustHandle> adjustHandles)
        {
			if (!reader.IsEmptyElement)
			{
				while (reader.Read())
				{
					switch (reader.NodeType)
					{
						case XmlNodeType.Element:
							{
								AdjustHandle adjustHandle;
								switch (reader.LocalName)
								{
									case "ahXY":
										adjustHandle = new AdjustHandle() { _type = ShapeAdjustHandleType.XY };
										break;

									case "ahPolar":
										adjustHandle = new AdjustHandle() { _type = ShapeAdjustHandleType.Polar };
										break;
									default:
										OpenXmlHelper.IgnoreReadingElement(reader);
										// An unknown child is skipped, and continue restarts the
										// while loop, so no handle is imported or added for it.
										continue;
								}
								adjustHandle.Import(reader, unitConverter, ref storage);
								adjustHandles.Add(adjustHandle);
							}
							break;
						case XmlNodeType.EndElement:
							return;
					}
				}
			}
		}

		/// <summary>
		/// Used for both avLst and gdLst, whatever the parameter name says. Each gd is added to
		/// storage, and the index it returns is kept. An index of -1 adds nothing, and each kept
		/// index is cast to ushort.
		/// </summary>
		internal static void ImportShapeGuideList(XmlReader reader, ref DynamicArray<ushort> adjustValues, ref ShapeGuideStorage storage)
		{
			// <a:gd ... />
			var isEmptyElement = reader.IsEmptyElement;

			if (!isEmptyElement)
			{
				while (reader.Read())
				{
					switch (reader.NodeType)
					{
						case XmlNodeType.Element:
							{
								if (reader.LocalName == "gd")
								{
									var shapeGuide = new ShapeGuide();

									int index = shapeGuide.Import(reader, ref storage);
									if (index != -1)
										adjustValues.Add((ushort)index);
								}
								else
								{
									OpenXmlHelper.IgnoreReadingElement(reader);
								}
							}
							break;

						case XmlNodeType.EndElement:
							return;
					}
				}
			}
		}

		/// <summary>
		/// Inverse of Export's bwMode switch. Unknown values give Automatic, which Export then
		/// leaves out.
		/// </summary>
		BlackWhiteMode ParseBlackWhiteMode(string value)
        {
			switch (value)
			{
				case "black":
					return BlackWhiteMode.Black;
				case "blackGray":
					return BlackWhiteMode.BlackGray;
				case "blackWhite":
					return BlackWhiteMode.BlackWhite;
				case "clr":
					return BlackWhiteMode.Color;
				case "gray":
					return BlackWhiteMode.Gray;
				case "grayWhite":
					return BlackWhiteMode.GrayWhite;
				case "hidden":
					return BlackWhiteMode.Hidden;
				case "invGray":
					return BlackWhiteMode.InverseGray;
				case "ltGray":
					return BlackWhiteMode.LightGray;
				case "white":
					return BlackWhiteMode.White;
				default:
					return BlackWhiteMode.Automatic;
			}
		}

		/// <summary>
		/// Maps prst names to shape types. Null, which GetAttribute returns for a missing
		/// attribute, and any unknown name give Custom. GetShapeTypeName must stay its inverse, or
		/// shapes change type on a save and load.
		/// </summary>
		internal static AutoShapeType GetShapeType(string shapeType)
        {
			switch (shapeType)
			{
				case "line":
					return AutoShapeType.Line;
				case "lineInv":
					return AutoShapeType.LineInverse;
				case "triangle":
					return AutoShapeType.Triangle;
				case "rtTriangle":
					return AutoShapeType.RightTriangle;
				case "rect":
					return AutoShapeType.Rectangle;
				case "diamond":
					return AutoShapeType.Diamond;
				case "parallelogram":
					return AutoShapeType.Parallelogram;
				case "trapezoid":
					return AutoShapeType.Trapezoid;
				case "nonIsoscelesTrapezoid":
					return AutoShapeType.NonIsoscelesTrapezoid;
				case "pentagon":
					return AutoShapeType.Pentagon;
				case "hexagon":
					return AutoShapeType.Hexagon;
				case "heptagon":
					return AutoShapeType.Heptagon;
				case "octagon":
					return AutoShapeType.Octagon;
				case "decagon":
					return AutoShapeType.Decagon;
				case "dodecagon":
					return AutoShapeType.Dodecagon;
				case "star4":
					return AutoShapeType.FourPointedStar;
				case "star5":
					return AutoShapeType.FivePointedStar;
				case "star6":
					return AutoShapeType.SixPointedStar;
				case "star7":
					return AutoShapeType.SevenPointedStar;
				case "star8":
					return AutoShapeType.EightPointedStar;
				case "star10":
					return AutoShapeType.TenPointedStar;
				case "star12":
					return AutoShapeType.TwelvePointedStar;
				case "star16":
					return AutoShapeType.SixteenPointedStar;
				case "star24":
					return AutoShapeType.TwentyFourPointedStar;
				case "star32":
					return AutoShapeType.ThirtyTwoPointedStar;
				case "roundRect":
					return AutoShapeType.RoundCornerRectangle;
				case "round1Rect":
					return AutoShapeType.OneRoundCornerRectangle;
				case "round2SameRect":
					return AutoShapeType.TwoSameSideRoundCornerRectangle;
				case "round2DiagRect":
					return AutoShapeType.TwoDiagonalRoundCornerRectangle;
				case "snipRoundRect":
					return AutoShapeType.OneSnipOneRoundCornerRectangle;
				case "snip1Rect":
					return AutoShapeType.OneSnipCornerRectangle;
				case "snip2SameRect":
					return AutoShapeType.TwoSameSideSnipCornerRectangle;
				case "snip2DiagRect":
					return AutoShapeType.TwoDiagonalSnipCornerRectangle;
				case "plaque":
					return AutoShapeType.Plaque;
				case "ellipse":
					return AutoShapeType.Ellipse;
				case "teardrop":
					return AutoShapeType.Teardrop;
				case "homePlate":
					return AutoShapeType.HomePlate;
				case "chevron":
					return AutoShapeType.Chevron;
				case "pieWedge":
					return AutoShapeType.PieWedge;
				case "pie":
					return AutoShapeType.Pie;
				case "blockArc":
					return AutoShapeType.BlockArc;
				case "donut":
					return AutoShapeType.Donut;
				case "noSmoking":
					return AutoShapeType.NoSymbol;
				case "rightArrow":
					return AutoShapeType.RightArrow;
				case "leftArrow":
					return AutoShapeType.LeftArrow;
				case "upArrow":
					return AutoShapeType.UpArrow;
				case "downArrow":
					return AutoShapeType.DownArrow;
				case "stripedRightArrow":
					return AutoShapeType.StripedRightArrow;
				case "notchedRightArrow":
					return AutoShapeType.NotchedRightArrow;
				case "bentUpArrow":
					return AutoShapeType.BentUpArrow;
				case "leftRightArrow":
					return AutoShapeType.LeftRightArrow;
				case "upDownArrow":
					return AutoShapeType.UpDownArrow;
				case "leftUpArrow":
					return AutoShapeType.LeftUpArrow;
				case "leftRightUpArrow":
					return AutoShapeType.LeftRightUpArrow;
				case "quadArrow":
					return AutoShapeType.QuadArrow;
				case "leftArrowCallout":
					return AutoShapeType.LeftArrowCallout;
				case "rightArrowCallout":
					return AutoShapeType.RightArrowCallout;
				case "upArrowCallout":
					return AutoShapeType.UpArrowCallout;
				case "downArrowCallout":
					return AutoShapeType.DownArrowCallout;
				case "leftRightArrowCallout":
					return AutoShapeType.LeftRightArrowCallout;
				case "upDownArrowCallout":
					return AutoShapeType.UpDownArrowCallout;
				case "quadArrowCallout":
					return AutoShapeType.QuadArrowCallout;
				case "bentArrow":
					return AutoShapeType.BentArrow;
				case "uturnArrow":
					return AutoShapeType.UTurnArrow;
				case "circularArrow":
					return AutoShapeType.CircularArrow;
				case "leftCircularArrow":
					return AutoShapeType.LeftCircularArrow;
				case "leftRightCircularArrow":
					return AutoShapeType.LeftRightCircularArrow;
				case "curvedRightArrow":
					return AutoShapeType.CurvedRightArrow;
				case "curvedLeftArrow":
					return AutoShapeType.CurvedLeftArrow;
				case "curvedUpArrow":
					return AutoShapeType.CurvedUpArrow;
				case "curvedDownArrow":
					return AutoShapeType.CurvedDownArrow;
				case "swooshArrow":
					return AutoShapeType.SwooshArrow;
				case "cube":
					return AutoShapeType.Cube;
				case "can":
					return AutoShapeType.Can;
				case "lightningBolt":
					return AutoShapeType.LightningBolt;
				case "heart":
					return AutoShapeType.Heart;
				case "sun":
					return AutoShapeType.Sun;
				case "moon":
					return AutoShapeType.Moon;
				case "smileyFace":
					return AutoShapeType.SmileyFace;
				case "irregularSeal1":
					return AutoShapeType.IrregularSeal1;
				case "irregularSeal2":
					return AutoShapeType.IrregularSeal2;
				case "foldedCorner":
					return AutoShapeType.FoldedCorner;
				case "bevel":
					return AutoShapeType.Bevel;
				case "frame":
					return AutoShapeType.Frame;
				case "halfFrame":
					return AutoShapeType.HalfFrame;
				case "corner":
					return AutoShapeType.Corner;
				case "diagStripe":
					return AutoShapeType.DiagonalStripe;
				case "chord":
					return AutoShapeType.Chord;
				case "arc":
					return AutoShapeType.CurvedArc;
				case "leftBracket":
					return AutoShapeType.LeftBracket;
				case "rightBracket":
					return AutoShapeType.RightBracket;
				case "leftBrace":
					return AutoShapeType.LeftBrace;
				case "rightBrace":
					return AutoShapeType.RightBrace;
				case "bracketPair":
					return AutoShapeType.BracketPair;
				case "bracePair":
					return AutoShapeType.BracePair;
				case "straightConnector1":
					return AutoShapeType.StraightConnector1;
				case "bentConnector2":
					return AutoShapeType.BentConnector2;
				case "bentConnector3":
					return AutoShapeType.BentConnector3;
				case "bentConnector4":
					return AutoShapeType.BentConnector4;
				case "bentConnector5":
					return AutoShapeType.BentConnector5;
				case "curvedConnector2":
					return AutoShapeType.CurvedConnector2;
				case "curvedConnector3":
					return AutoShapeType.CurvedConnector3;
				case "curvedConnector4":
					return AutoShapeType.CurvedConnector4;
				case "curvedConnector5":
					return AutoShapeType.CurvedConnector5;
				case "callout1":
					return AutoShapeType.Callout1;
				case "callout2":
					return AutoShapeType.Callout2;
				case "callout3":
					return AutoShapeType.Callout3;
				case "accentCallout1":
					return AutoShapeType.Callout1Accent;
				case "accentCallout2":
					return AutoShapeType.Callout2Accent;
				case "accentCallout3":
					return AutoShapeType.Callout3Accent;
				case "borderCallout1":
					return AutoShapeType.Callout1Border;
				case "borderCallout2":
					return AutoShapeType.Callout2Border;
				case "borderCallout3":
					return AutoShapeType.Callout3Border;
				case "accentBorderCallout1":
					return AutoShapeType.Callout1BorderAccent;
				case "accentBorderCallout2":
					return AutoShapeType.Callout2BorderAccent;
				case "accentBorderCallout3":
					return AutoShapeType.Callout3BorderAccent;
				case "wedgeRectCallout":
					return AutoShapeType.WedgeRectangleCallout;
				case "wedgeRoundRectCallout":
					return AutoShapeType.WedgeRoundRectangleCallout;
				case "wedgeEllipseCallout":
					return AutoShapeType.WedgeEllipseCallout;
				case "cloudCallout":
					return AutoShapeType.CalloutCloud;
				case "cloud":
					return AutoShapeType.Cloud;
				case "ribbon":
					return AutoShapeType.Ribbon;
				case "ribbon2":
					return AutoShapeType.Ribbon2;
				case "ellipseRibbon":
					return AutoShapeType.EllipseRibbon;
				case "ellipseRibbon2":
					return AutoShapeType.EllipseRibbon2;
				case "leftRightRibbon":
					return AutoShapeType.LeftRightRibbon;
				case "verticalScroll":
					return AutoShapeType.VerticalScroll;
				case "horizontalScroll":
					return AutoShapeType.HorizontalScroll;
				case "wave":
					return AutoShapeType.Wave;
				case "doubleWave":
					return AutoShapeType.DoubleWave;
				case "plus":
					return AutoShapeType.Plus;
				case "flowChartProcess":
					return AutoShapeType.ProcessFlow;
				case "flowChartDecision":
					return AutoShapeType.DecisionFlow;
				case "flowChartInputOutput":
					return AutoShapeType.InputOutputFlow;
				case "flowChartPredefinedProcess":
					return AutoShapeType.PredefinedProcessFlow;
				case "flowChartInternalStorage":
					return AutoShapeType.InternalStorageFlow;
				case "flowChartDocument":
					return AutoShapeType.DocumentFlow;
				case "flowChartMultidocument":
					return AutoShapeType.MultiDocumentFlow;
				case "flowChartTerminator":
					return AutoShapeType.TerminatorFlow;
				case "flowChartPreparation":
					return AutoShapeType.PreparationFlow;
				case "flowChartManualInput":
					return AutoShapeType.ManualInputFlow;
				case "flowChartManualOperation":
					return AutoShapeType.ManualOperationFlow;
				case "flowChartConnector":
					return AutoShapeType.ConnectorFlow;
				case "flowChartPunchedCard":
					return AutoShapeType.PunchedCardFlow;
				case "flowChartPunchedTape":
					return AutoShapeType.PunchedTapeFlow;
				case "flowChartSummingJunction":
					return AutoShapeType.SummingJunctionFlow;
				case "flowChartOr":
					return AutoShapeType.OrFlow;
				case "flowChartCollate":
					return AutoShapeType.CollateFlow;
				case "flowChartSort":
					return AutoShapeType.SortFlow;
				case "flowChartExtract":
					return AutoShapeType.ExtractFlow;
				case "flowChartMerge":
					return AutoShapeType.MergeFlow;
				case "flowChartOfflineStorage":
					return AutoShapeType.OfflineStorageFlow;
				case "flowChartOnlineStorage":
					return AutoShapeType.OnlineStorageFlow;
				case "flowChartMagneticTape":
					return AutoShapeType.MagneticTapeFlow;
				case "flowChartMagneticDisk":
					return AutoShapeType.MagneticDiskFlow;
				case "flowChartMagneticDrum":
					return AutoShapeType.MagneticDrumFlow;
				case "flowChartDisplay":
					return AutoShapeType.DisplayFlow;
				case "flowChartDelay":
					return AutoShapeType.DelayFlow;
				case "flowChartAlternateProcess":
					return AutoShapeType.AlternateProcessFlow;
				case "flowChartOffpageConnector":
					return AutoShapeType.OffPageConnectorFlow;
				case "actionButtonBlank":
					return AutoShapeType.BlankButton;
				case "actionButtonHome":
					return AutoShapeType.HomeButton;
				case "actionButtonHelp":
					return AutoShapeType.HelpButton;
				case "actionButtonInformation":
					return AutoShapeType.InformationButton;
				case "actionButtonForwardNext":
					return AutoShapeType.ForwardorNextButton;
				case "actionButtonBackPrevious":
					return AutoShapeType.BackorPreviousButton;
				case "actionButtonEnd":
					return AutoShapeType.EndButton;
				case "actionButtonBeginning":
					return AutoShapeType.BeginningButton;
				case "actionButtonReturn":
					return AutoShapeType.ReturnButton;
				case "actionButtonDocument":
					return AutoShapeType.DocumentButton;
				case "actionButtonSound":
					return AutoShapeType.SoundButton;
				case "actionButtonMovie":
					return AutoShapeType.MovieButton;
				case "gear6":
					return AutoShapeType.Gear6;
				case "gear9":
					return AutoShapeType.Gear9;
				case "funnel":
					return AutoShapeType.Funnel;
				case "mathPlus":
					return AutoShapeType.MathPlus;
				case "mathMinus":
					return AutoShapeType.MathMinus;
				case "mathMultiply":
					return AutoShapeType.MathMultiply;
				case "mathDivide":
					return AutoShapeType.MathDivide;
				case "mathEqual":
					return AutoShapeType.MathEqual;
				case "mathNotEqual":
					return AutoShapeType.MathNotEqual;
				case "cornerTabs":
					return AutoShapeType.CornerTabs;
				case "squareTabs":
					return AutoShapeType.SquareTabs;
				case "plaqueTabs":
					return AutoShapeType.PlaqueTabs;
				case "chartX":
					return AutoShapeType.ChartX;
				case "chartStar":
					return AutoShapeType.ChartStar;
				case "chartPlus":
					return AutoShapeType.ChartPlus;
				default:
					return AutoShapeType.Custom;
			}
		}

		/// <summary>
		/// Inverse of GetShapeType. Custom, Unspecified and any value without a case give rect.
		/// Export never passes Custom or Unspecified here.
		/// </summary>
		string GetShapeTypeName(AutoShapeType shapeType)
        {
			switch (shapeType)
			{
				case AutoShapeType.Line:
					return "line";
				case AutoShapeType.LineInverse:
					return "lineInv";
				case AutoShapeType.Triangle:
					return "triangle";
				case AutoShapeType.RightTriangle:
					return "rtTriangle";
				case AutoShapeType.Rectangle:
					return "rect";
				case AutoShapeType.Diamond:
					return "diamond";
				case AutoShapeType.Parallelogram:
					return "parallelogram";
				case AutoShapeType.Trapezoid:
					return "trapezoid";
				case AutoShapeType.NonIsoscelesTrapezoid:
					return "nonIsoscelesTrapezoid";
				case AutoShapeType.Pentagon:
					return "pentagon";
				case AutoShapeType.Hexagon:
					return "hexagon";
				case AutoShapeType.Heptagon:
					return "heptagon";
				case AutoShapeType.Octagon:
					return "octagon";
				case AutoShapeType.Decagon:
					return "decagon";
				case AutoShapeType.Dodecagon:
					return "dodecagon";
				case AutoShapeType.FourPointedStar:
					return "star4";
				case AutoShapeType.FivePointedStar:
					return "star5";
				case AutoShapeType.SixPointedStar:
					return "star6";
				case AutoShapeType.SevenPointedStar:
					return "star7";
				case AutoShapeType.EightPointedStar:
					return "star8";
				case AutoShapeType.TenPointedStar:
					return "star10";
				case AutoShapeType.TwelvePointedStar:
					return "star12";
				case AutoShapeType.SixteenPointedStar:
					return "star16";
				case AutoShapeType.TwentyFourPointedStar:
					return "star24";
				case AutoShapeType.ThirtyTwoPointedStar:
					return "star32";
				case AutoShapeType.RoundCornerRectangle:
					return "roundRect";
				case AutoShapeType.OneRoundCornerRectangle:
					return "round1Rect";
				case AutoShapeType.TwoSameSideRoundCornerRectangle:
					return "round2SameRect";
				case AutoShapeType.TwoDiagonalRoundCornerRectangle:
					return "round2DiagRect";
				case AutoShapeType.OneSnipOneRoundCornerRectangle:
					return "snipRoundRect";
				case AutoShapeType.OneSnipCornerRectangle:
					return "snip1Rect";
				case AutoShapeType.TwoSameSideSnipCornerRectangle:
					return "snip2SameRect";
				case AutoShapeType.TwoDiagonalSnipCornerRectangle:
					return "snip2DiagRect";
				case AutoShapeType.Plaque:
					return "plaque";
				case AutoShapeType.Ellipse:
					return "ellipse";
				case AutoShapeType.Teardrop:
					return "teardrop";
				case AutoShapeType.HomePlate:
					return "homePlate";
				case AutoShapeType.Chevron:
					return "chevron";
				case AutoShapeType.PieWedge:
					return "pieWedge";
				case AutoShapeType.Pie:
					return "pie";
				case AutoShapeType.BlockArc:
					return "blockArc";
				case AutoShapeType.Donut:
					return "donut";
				case AutoShapeType.NoSymbol:
					return "noSmoking";
				case AutoShapeType.RightArrow:
					return "rightArrow";
				case AutoShapeType.LeftArrow:
					return "leftArrow";
				case AutoShapeType.UpArrow:
					return "upArrow";
				case AutoShapeType.DownArrow:
					return "downArrow";
				case AutoShapeType.StripedRightArrow:
					return "stripedRightArrow";
				case AutoShapeType.NotchedRightArrow:
					return "notchedRightArrow";
				case AutoShapeType.BentUpArrow:
					return "bentUpArrow";
				case AutoShapeType.LeftRightArrow:
					return "leftRightArrow";
				case AutoShapeType.UpDownArrow:
					return "upDownArrow";
				case AutoShapeType.LeftUpArrow:
					return "leftUpArrow";
				case AutoShapeType.LeftRightUpArrow:
					return "leftRightUpArrow";
				case AutoShapeType.QuadArrow:
					return "quadArrow";
				case AutoShapeType.LeftArrowCallout:
					return "leftArrowCallout";
				case AutoShapeType.RightArrowCallout:
					return "rightArrowCallout";
				case AutoShapeType.UpArrowCallout:
					return "upArrowCallout";
				case AutoShapeType.DownArrowCallout:
					return "downArrowCallout";
				case AutoShapeType.LeftRightArrowCallout:
					return "leftRightArrowCallout";
				case AutoShapeType.UpDownArrowCallout:
					return "upDownArrowCallout";
				case AutoShapeType.QuadArrowCallout:
					return "quadArrowCallout";
				case AutoShapeType.BentArrow:
					return "bentArrow";
				case AutoShapeType.UTurnArrow:
					return "uturnArrow";
				case AutoShapeType.CircularArrow:
					return "circularArrow";
				case AutoShapeType.LeftCircularArrow:
					return "leftCircularArrow";
				case AutoShapeType.LeftRightCircularArrow:
					return "leftRightCircularArrow";
				case AutoShapeType.CurvedRightArrow:
					return "curvedRightArrow";
				case AutoShapeType.CurvedLeftArrow:
					return "curvedLeftArrow";
				case AutoShapeType.CurvedUpArrow:
					return "curvedUpArrow";
				case AutoShapeType.CurvedDownArrow:
					return "curvedDownArrow";
				case AutoShapeType.SwooshArrow:
					return "swooshArrow";
				case AutoShapeType.Cube:
					return "cube";
				case AutoShapeType.Can:
					return "can";
				case AutoShapeType.LightningBolt:
					return "lightningBolt";
				case AutoShapeType.Heart:
					return "heart";
				case AutoShapeType.Sun:
					return "sun";
				case AutoShapeType.Moon:
					return "moon";
				case AutoShapeType.SmileyFace:
					return "smileyFace";
				case AutoShapeType.IrregularSeal1:
					return "irregularSeal1";
				case AutoShapeType.IrregularSeal2:
					return "irregularSeal2";
				case AutoShapeType.FoldedCorner:
					return "foldedCorner";
				case AutoShapeType.Bevel:
					return "bevel";
				case AutoShapeType.Frame:
					return "frame";
				case AutoShapeType.HalfFrame:
					return "halfFrame";
				case AutoShapeType.Corner:
					return "corner";
				case AutoShapeType.DiagonalStripe:
					return "diagStripe";
				case AutoShapeType.Chord:
					return "chord";
				case AutoShapeType.CurvedArc:
					return "arc";
				case AutoShapeType.LeftBracket:
					return "leftBracket";
				case AutoShapeType.RightBracket:
					return "rightBracket";
				case AutoShapeType.LeftBrace:
					return "leftBrace";
				case AutoShapeType.RightBrace:
					return "rightBrace";
				case AutoShapeType.BracketPair:
					return "bracketPair";
				case AutoShapeType.BracePair:
					return "bracePair";
				case AutoShapeType.StraightConnector1:
					return "straightConnector1";
				case AutoShapeType.BentConnector2:
					return "bentConnector2";
				case AutoShapeType.BentConnector3:
					return "bentConnector3";
				case AutoShapeType.BentConnector4:
					return "bentConnector4";
				case AutoShapeType.BentConnector5:
					return "bentConnector5";
				case AutoShapeType.CurvedConnector2:
					return "curvedConnector2";
				case AutoShapeType.CurvedConnector3:
					return "curvedConnector3";
				case AutoShapeType.CurvedConnector4:
					return "curvedConnector4";
				case AutoShapeType.CurvedConnector5:
					return "curvedConnector5";
				case AutoShapeType.Callout1:
					return "callout1";
				case AutoShapeType.Callout2:
					return "callout2";
				case AutoShapeType.Callout3:
					return "callout3";
				case AutoShapeType.Callout1Accent:
					return "accentCallout1";
				case AutoShapeType.Callout2Accent:
					return "accentCallout2";
				case AutoShapeType.Callout3Accent:
					return "accentCallout3";
				case AutoShapeType.Callout1Border:
					return "borderCallout1";
				case AutoShapeType.Callout2Border:
					return "borderCallout2";
				case AutoShapeType.Callout3Border:
					return "borderCallout3";
				case AutoShapeType.Callout1BorderAccent:
					return "accentBorderCallout1";
				case AutoShapeType.Callout2BorderAccent:
					return "accentBorderCallout2";
				case AutoShapeType.Callout3BorderAccent:
					return "accentBorderCallout3";
				case AutoShapeType.WedgeRectangleCallout:
					return "wedgeRectCallout";
				case AutoShapeType.WedgeRoundRectangleCallout:
					return "wedgeRoundRectCallout";
				case AutoShapeType.WedgeEllipseCallout:
					return "wedgeEllipseCallout";
				case AutoShapeType.CalloutCloud:
					return "cloudCallout";
				case AutoShapeType.Cloud:
					return "cloud";
				case AutoShapeType.Ribbon:
					return "ribbon";
				case AutoShapeType.Ribbon2:
					return "ribbon2";
				case AutoShapeType.EllipseRibbon:
					return "ellipseRibbon";
				case AutoShapeType.EllipseRibbon2:
					return "ellipseRibbon2";
				case AutoShapeType.LeftRightRibbon:
					return "leftRightRibbon";
				case AutoShapeType.VerticalScroll:
					return "verticalScroll";
				case AutoShapeType.HorizontalScroll:
					return "horizontalScroll";
				case AutoShapeType.Wave:
					return "wave";
				case AutoShapeType.DoubleWave:
					return "doubleWave";
				case AutoShapeType.Plus:
					return "plus";
				case AutoShapeType.ProcessFlow:
					return "flowChartProcess";
				case AutoShapeType.DecisionFlow:
					return "flowChartDecision";
				case AutoShapeType.InputOutputFlow:
					return "flowChartInputOutput";
				case AutoShapeType.PredefinedProcessFlow:
					return "flowChartPredefinedProcess";
				case AutoShapeType.InternalStorageFlow:
					return "flowChartInternalStorage";
				case AutoShapeType.DocumentFlow:
					return "flowChartDocument";
				case AutoShapeType.MultiDocumentFlow:
					return "flowChartMultidocument";
				case AutoShapeType.TerminatorFlow:
					return "flowChartTerminator";
				case AutoShapeType.PreparationFlow:
					return "flowChartPreparation";
				case AutoShapeType.ManualInputFlow:
					return "flowChartManualInput";
				case AutoShapeType.ManualOperationFlow:
					return "flowChartManualOperation";
				case AutoShapeType.ConnectorFlow:
					return "flowChartConnector";
				case AutoShapeType.PunchedCardFlow:
					return "flowChartPunchedCard";
				case AutoShapeType.PunchedTapeFlow:
					return "flowChartPunchedTape";
				case AutoShapeType.SummingJunctionFlow:
					return "flowChartSummingJunction";
				case AutoShapeType.OrFlow:
					return "flowChartOr";
				case AutoShapeType.CollateFlow:
					return "flowChartCollate";
				case AutoShapeType.SortFlow:
					return "flowChartSort";
				case AutoShapeType.ExtractFlow:
					return "flowChartExtract";
				case AutoShapeType.MergeFlow:
					return "flowChartMerge";
				case AutoShapeType.OfflineStorageFlow:
					return "flowChartOfflineStorage";
				case AutoShapeType.OnlineStorageFlow:
					return "flowChartOnlineStorage";
				case AutoShapeType.MagneticTapeFlow:
					return "flowChartMagneticTape";
				case AutoShapeType.MagneticDiskFlow:
					return "flowChartMagneticDisk";
				case AutoShapeType.MagneticDrumFlow:
					return "flowChartMagneticDrum";
				case AutoShapeType.DisplayFlow:
					return "flowChartDisplay";
				case AutoShapeType.DelayFlow:
					return "flowChartDelay";
				case AutoShapeType.AlternateProcessFlow:
					return "flowChartAlternateProcess";
				case AutoShapeType.OffPageConnectorFlow:
					return "flowChartOffpageConnector";
				case AutoShapeType.BlankButton:
					return "actionButtonBlank";
				case AutoShapeType.HomeButton:
					return "actionButtonHome";
				case AutoShapeType.HelpButton:
					return "actionButtonHelp";
				case AutoShapeType.InformationButton:
					return "actionButtonInformation";
				case AutoShapeType.ForwardorNextButton:
					return "actionButtonForwardNext";
				case AutoShapeType.BackorPreviousButton:
					return "actionButtonBackPrevious";
				case AutoShapeType.EndButton:
					return "actionButtonEnd";
				case AutoShapeType.BeginningButton:
					return "actionButtonBeginning";
				case AutoShapeType.ReturnButton:
					return "actionButtonReturn";
				case AutoShapeType.DocumentButton:
					return "actionButtonDocument";
				case AutoShapeType.SoundButton:
					return "actionButtonSound";
				case AutoShapeType.MovieButton:
					return "actionButtonMovie";
				case AutoShapeType.Gear6:
					return "gear6";
				case AutoShapeType.Gear9:
					return "gear9";
				case AutoShapeType.Funnel:
					return "funnel";
				case AutoShapeType.MathPlus:
					return "mathPlus";
				case AutoShapeType.MathMinus:
					return "mathMinus";
				case AutoShapeType.MathMultiply:
					return "mathMultiply";
				case AutoShapeType.MathDivide:
					return "mathDivide";
				case AutoShapeType.MathEqual:
					return "mathEqual";
				case AutoShapeType.MathNotEqual:
					return "mathNotEqual";
				case AutoShapeType.CornerTabs:
					return "cornerTabs";
				case AutoShapeType.SquareTabs:
					return "squareTabs";
				case AutoShapeType.PlaqueTabs:
					return "plaqueTabs";
				case AutoShapeType.ChartX:
					return "chartX";
				case AutoShapeType.ChartStar:
					return "chartStar";
				case AutoShapeType.ChartPlus:
					return "chartPlus";
				default:
					return "rect";
			}
		}

		/// <summary>
		/// A visible line whose brush is null gets a copy of the pen with a solid white brush. A
		/// mutable instance is changed in place, and a non-mutable one is cloned first. In every
		/// other case this instance is returned unchanged.
		/// </summary>
		internal ShapeProperties EnsurePaintOutlineWithoutSize()
        {
			if (_lineProperties != null && _lineProperties.Visible)
			{
				bool brushIsNull = _lineProperties.Brush == null;
				if (brushIsNull)
				{
					ShapeProperties sp = Mutable ? this : Clone(true);
					Pen ln = _lineProperties.Clone(false, false, false);
					if (brushIsNull)
						ln.Brush = new SolidColorBrush(SchemeColor.CreateArgbColor(-1)); // white
					sp._lineProperties = ln;
					return sp;
				}
			}
			return this;
		}

		/// <summary>
		/// Lays aboveSpPr over this instance and returns the result: this when above is null,
		/// otherwise this (if mutable) or a mutable clone. Fill, line and 3D shape are replaced
		/// when replace is set or nothing exists yet, and merged otherwise. Effects and shape type
		/// are taken whole when set above. Geometry, transform, scene and lock flags stay as they
		/// are here.
		/// </summary>
		internal ShapeProperties Composite(ShapeProperties aboveSpPr, bool replace = false)
        {
			if (aboveSpPr != null)
			{
				ShapeProperties r = _mutable ? this : Clone(true);
				ShapeStyleData asc = aboveSpPr._shapeStyle;
				if (asc._effectRef._idx != ThemeEffect.None)
					r._shapeStyle._effectRef._idx = asc._effectRef._idx;
				if (asc._fillRef._idx != ThemeFill.None)
					r._shapeStyle._fillRef._idx = asc._fillRef._idx;
				// Unlike the other three references, the font index is copied even when it is
				// None, so an upper layer without a font reference clears this one.
				r._shapeStyle._fontRef._idx = asc._fontRef._idx;
				if (asc._lineRef._idx != ThemeLine.None)
					r._shapeStyle._lineRef._idx = asc._lineRef._idx;

				if (aboveSpPr._fill != null)
				{
					if (replace || r._fill == null)
						r._fill = aboveSpPr._fill;
					else
						r._fill = r._fill.Union(aboveSpPr._fill);
				}
				if (aboveSpPr._lineProperties != null)
				{
					if (replace || r._lineProperties == null)
						r._lineProperties = aboveSpPr._lineProperties;
					else
						r._lineProperties = aboveSpPr._lineProperties.Merge(r._lineProperties);
				}
				if (aboveSpPr._effects._innerArray != null)
					r._effects = aboveSpPr._effects;

				if (aboveSpPr._autoShapeType != AutoShapeType.Unspecified)
					r._autoShapeType = aboveSpPr._autoShapeType;

				if (aboveSpPr._shape3D != null)
				{
					if (replace || r._shape3D == null)
						r._shape3D = aboveSpPr._shape3D;
					else
						r._shape3D = r._shape3D.Composite(aboveSpPr._shape3D);
				}

				return r;
			}
			return this;
		}

		/// <summary>
		/// Mutable instances return themselves. Others return a mutable clone that the caller may
		/// change.
		/// </summary>
		internal ShapeProperties GetMutableSpPr()
        {
			return !_mutable ? Clone(true) : this;
        }

		/// <summary>
		/// Follows the copy-on-write rule of GetMutableSpPr. Passing null restores the default-fill
		/// state described on _fill.
		/// </summary>
		internal ShapeProperties ReplaceFill(Brush brush)
        {
			var r = GetMutableSpPr();
			r._fill = brush;
			return r;
        }

		internal bool HasLineSetting()
        {
			var pen = _lineProperties;
			// Only Brush.Empty counts as no line. A pen with a null brush still counts as a
			// setting.
			return pen != null && pen.Brush != Brush.Empty;
        }

		internal ShapeProperties ApplyChartStyleColor(ColorStyle colorStyle)
        {
			// Styles with the first of one varying colour, index 0 of count 1.
			return ApplyChartStyleColor(colorStyle, 0, 1);
        }

		/// <summary>
		/// Restyles fill, line brush and style-coloured effects for the chart colour style. Nothing
		/// changes when every result is the same object as before. Otherwise a mutable instance
		/// takes the new values, and a non-mutable one returns a clone carrying them while itself
		/// keeping its original values.
		/// </summary>
		internal ShapeProperties ApplyChartStyleColor(ColorStyle colorStyle, int varyColorIndex, int varyColorCount)
        {
			Brush fill = _fill;
			Pen pen = _lineProperties;
			if (fill != null)
				fill = fill.ApplyStyleColors(colorStyle, varyColorIndex, varyColorCount);
			if (pen != null && pen.Brush != null)
			{
				var oldBrush = pen.Brush;
				var newBrush = oldBrush.ApplyStyleColors(colorStyle, varyColorIndex, varyColorCount);
				if (newBrush != oldBrush) // copy-on-write
				{
					// The brush is set to null before Clone, so the clone does not copy the old
					// brush, and it is put back right after, so the shared pen is left as it was.
					pen.Brush = null;
					var newPen = pen.Clone(false, false, false);
					pen.Brush = oldBrush;
					newPen.Brush = newBrush;
					pen = newPen;
				}
			}

			int effectsSize = _effects._size;
			var effectsArray = _effects._innerArray;
			if (effectsSize > 0)
            {
				DynamicArray<Effect> copyEffects = new DynamicArray<Effect>(0);
				// Every effect is added to copyEffects, restyled or not, so any non-empty list
				// yields a new array and the reference check below treats the effects as changed.
				for (int i = 0; i < effectsSize; i++)
                {
					if (effectsArray[i] is IColorContainer effect)
                    {
						var c = effect.Color;
						// Only effects whose colour is a chart style colour (ColorDefaults.Style) are cloned and
						// restyled. All other effects are reused as they are.
						if (c.Space == ColorDefaults.Style)
                        {
							var copyEffect = effectsArray[i].Clone();
							copyEffects.Add(copyEffect);
							((IColorContainer)copyEffect).Color = ((IColorContainer)copyEffect).Color.m_ae(colorStyle.GetStyleColor(c, varyColorIndex, varyColorCount));
							continue;
                        }
                    }
					copyEffects.Add(effectsArray[i]);
                }
				if (copyEffects._size > 0)
				{
					effectsArray = copyEffects.ToArray();
					effectsSize = copyEffects._size; // Only count with copied values
				}
            }

			if (fill != _fill || pen != _lineProperties || effectsArray != _effects._innerArray)
			{
				if (Mutable)
				{
					_fill = fill;
					_lineProperties = pen;
					_effects._innerArray = effectsArray;
					_effects._size = effectsSize;
				}
				else
				{
					// Original Property in chart plot which also used by AutoSpPr
					var oldFill = _fill;
                    var oldPen = _lineProperties;
					// Fill and line are cleared and the effect count set to zero before Clone.
					// Clone then neither copies the old brushes nor clones the old effects, and
					// the originals are restored afterwards.
					_fill = null;
					_lineProperties = null;
					// ignore effects
					_effects._size = 0;

					ShapeProperties copy = Clone(true);
					copy._fill = fill;
					copy._lineProperties = pen;
					if (effectsArray == null)
					{
						copy._effects._innerArray = null;
						copy._effects._size = 0;
                    }
					else
					{
						copy._effects = new DynamicArray<Effect>(effectsArray);
						copy._effects._size = effectsSize; // Only count with copied values
					}

					// Original Property in chart plot which also used by AutoSpPr
					_fill = oldFill;
					_lineProperties = oldPen;
					_effects._size = effectsSize;

					return copy;
				}
			}
			return this;
		}

		internal ShapeProperties RemoveSimilarData(ChartObject chartObject, ShapeProperties autoSpPr, bool returnNullIfMatch = true, bool acceptRGB = false)
        {
			// Compares with no varying colour.
			return RemoveSimilarData(chartObject, autoSpPr, default(SchemeColor), returnNullIfMatch, acceptRGB);
        }

		/// <summary>
		/// Removes from a copy every part equal to the chart's automatic properties: an equal fill
		/// becomes null, the pen goes through m_q, equal effect lists become an empty default
		/// array, and an equal shape type becomes Unspecified. It returns null when nothing remains
		/// and returnNullIfMatch is set, otherwise a copy with the same mutability, or this when
		/// nothing was removed.
		/// </summary>
		internal ShapeProperties RemoveSimilarData(ChartObject chartObject, ShapeProperties autoSpPr, SchemeColor varyColor, bool returnNullIfMatch = true, bool acceptRGB = false)
		{
			Brush fill = _fill;
			if (fill != null && autoSpPr._fill != null && fill.Equals(autoSpPr._fill, chartObject.ColorStyle, varyColor))
				fill = null;
			Pen pen = _lineProperties;
			if (pen != null && autoSpPr._lineProperties != null)
				pen = pen.m_q(autoSpPr._lineProperties, chartObject.ColorStyle, varyColor);
			DynamicArray<Effect> effects = _effects;
			if (CheckSimilarEffects(_effects, autoSpPr._effects, chartObject.ColorStyle, varyColor))
				effects = default(DynamicArray<Effect>);

			AutoShapeType autoShapeType = _autoShapeType;
			if (autoShapeType != AutoShapeType.Unspecified && autoSpPr._autoShapeType != AutoShapeType.Unspecified && autoShapeType == autoSpPr._autoShapeType)
				autoShapeType = AutoShapeType.Unspecified;

			// The null effect array also counts as a change, so an instance without its own effect
			// list always goes through the copy path. Example: an equal fill, a different line and
			// no effects return a copy with no fill.
			if (fill != _fill || pen != _lineProperties || effects._innerArray == null || autoShapeType != _autoShapeType)
			{
				if (returnNullIfMatch && fill == null && pen == null && effects._innerArray == null && autoShapeType == AutoShapeType.Unspecified)
					return null;

				ShapeProperties copy = Clone(Mutable);
				copy._fill = fill;
				copy._lineProperties = pen;
				copy._effects = effects;
				copy._autoShapeType = autoShapeType;
				return copy;
			}
			return this;
		}

		/// <summary>
		/// True only when both lists have the same length and each pair matches by Effect.Equals
		/// under the colour style, in order. Two empty lists match.
		/// </summary>
		bool CheckSimilarEffects(DynamicArray<Effect> effects1, DynamicArray<Effect> effects2, ColorStyle colorStyle = null, SchemeColor varyColor = default)
		{
			int length = effects1.Length;
			if (length != effects2.Length)
				return false;
			for (int i = 0; i < length; i++)
			{
				if (!effects1._innerArray[i].Equals(effects2._innerArray[i], colorStyle, varyColor))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Clears all geometry lists in place and starts a new guide storage, so no old index can
		/// point into fresh guides. For Custom, the text rectangle gets the same fixed values as a
		/// new instance, and a preset keeps its current rectangle.
		/// </summary>
		internal void ChangeShapeType(AutoShapeType type)
        {
			_adjustHandles.Clear();
			_adjustValues.Clear();
			_connectionSites.Clear();
			_paths.Clear();
			_shapeGuides.Clear();
			_shapeGuideStorage = ShapeGuideStorage.Create();

			_autoShapeType = type;

			if (_autoShapeType == AutoShapeType.Custom)
				_textRect = new AdjRect(65532, 65531, 65530, 65529);
        }

		/// <summary>
		/// Clones every geometry array together with the guide storage they index, so the copies
		/// stay consistent with each other and independent of the source. The text rectangle is
		/// copied only for Custom, and transform and appearance are not touched.
		/// </summary>
		internal void CopyShapeType(ShapeProperties sourceSpPr)
		{
			_adjustHandles = sourceSpPr._adjustHandles.Clone();

			_adjustValues = sourceSpPr._adjustValues.Clone();

			_connectionSites = sourceSpPr._connectionSites.Clone();

			_paths = sourceSpPr._paths.Clone();

			_shapeGuides = sourceSpPr._shapeGuides.Clone();

			_shapeGuideStorage = sourceSpPr._shapeGuideStorage.Clone();

			_autoShapeType = sourceSpPr._autoShapeType;

			if (_autoShapeType == AutoShapeType.Custom)
				_textRect = sourceSpPr._textRect;
		}

		/// <summary>
		/// An empty non-null list differs from null in two ways. Export then writes an empty
		/// effectLst when the effect style index is negative, and Composite takes this empty list
		/// from an upper layer.
		/// </summary>
		internal void EnsureInitEffectLst()
        {
			if (_effects._innerArray == null)
				_effects._innerArray = EmptyArray<Effect>.Instance;
        }
	}
}
