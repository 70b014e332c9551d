/*
 * Holds the fill settings of a shape or chart element (solid, pattern, gradient, texture, picture
 * or group) and converts them to and from chart element models. Most property getters first ask
 * TryAdd whether their node flag is set on this instance, and if it is not and a parent fill
 * exists they return the parent's value, so an unset child shows what it inherits. Setters store
 * the field and flag it with Insert. ApplyShapeFill reads a model by switching on its concrete
 * type, and Create writes one back by switching on Type. Colors, gradient stops and picture data
 * live in helper objects: SolidColorFormat, GradientStopCollection and PictureFormat.
 */
using GrapeCity.Documents.Excel.Drawing.OOModels;
using GrapeCity.Documents.Excel.Resources;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// Derives from FlagNode keyed by FillNode, which supplies the TryAdd and Insert flag calls and
    /// the parent/child hierarchy behind every inheriting getter.
    /// </summary>
    internal class FillFormat : FlagNode<FillNode>, IFillFormat, IConverter<ChartElement2>
    {
        /// <summary>
        /// Shape context passed to every color and gradient-stop helper; it also supplies the host
        /// used to open files and the shape kind that stops group shapes from writing pattern or
        /// picture fills.
        /// </summary>
        private readonly IShapeInfo shapeInfo;

        /// <summary>
        /// Pattern foreground color, created lazily by PatternForeground and parented to the parent
        /// fill's PatternColor.
        /// </summary>
        private SolidColorFormat patternColor;

        /// <summary>
        /// Fill (pattern background) color, created lazily by SolidColor; its Transparency also
        /// holds this fill's transparency.
        /// </summary>
        private SolidColorFormat solidColor;

        private FillType fillType;

        private double gradientDegree;

        /// <summary>
        /// Starts true; ReadLinear copies it from the model's Weight and CreateLinear writes it
        /// back, so it round-trips without a public property.
        /// </summary>
        private bool gradientWeight = true;

        private GradientStyle gradientStyle;

        /// <summary>
        /// Every instance starts with its own empty collection; Clone shares the same collection
        /// object rather than copying it.
        /// </summary>
        private GradientStopCollection gradientStops;

        /// <summary>
        /// Selects a corner or direction within GradientStyle; values 1 to 4 map to the tile and
        /// fill-to-rect corners below.
        /// </summary>
        private int gradientVariant;

        private double gradientAngle;

        private PatternType pattern;

        private PresetGradientType presetGradientType;

        private PresetTexture presetTexture;

        private string textureName;

        private TextureType textureType;

        private TextureAlignment textureAlignment;

        private double textureHorizontalScale;

        private double textureOffsetX;

        private double textureOffsetY;

        private bool textureOption;

        private double textureVerticalScale;

        /// <summary>
        /// Starts as rect, which GradientPathType reports as Rectangular once the style is
        /// FromCenter or FromCorner.
        /// </summary>
        private ImageClipShape pathShape = GrapeCity.Documents.Excel.Drawing.OOModels.ImageClipShape.rect;

        private bool rotateWithObject = true;

        private bool visible = true;

        /// <summary>
        /// Kept equal to the hierarchy parent by the constructor and OnParentChanged; every getter
        /// falls back to it when its own flag is not set.
        /// </summary>
        private FillFormat parentFill;

        /// <summary>
        /// Shape that owns this fill; UserPicture inspects it for an SVG picture and hands it to
        /// the picture fill as its Shape.
        /// </summary>
        private readonly IContainer container;

        private PictureFormat pictureFill;

        /// <summary>
        /// Passed on only to the solid color when SolidColor creates it; the pattern color does not
        /// get it.
        /// </summary>
        private readonly System.Func<SolidColorFormat> automaticColorSource;

        private bool colorCountLocked;

        /// <summary>
        /// Last model given to ApplyShapeFill.
        /// </summary>
        private ChartElement2 fillModel;

        internal FillFormat ParentFill
        {
            get
            {
                return parentFill;
            }
        }

        /// <summary>
        /// Picture and texture data; the constructor creates it linked to the parent fill's picture
        /// fill.
        /// </summary>
        internal PictureFormat PictureFill
        {
            get
            {
                return pictureFill;
            }
            set
            {
                // The old picture format hands its state over to the incoming one before it is
                // replaced.
                if (pictureFill != null)
                {
                    pictureFill.HandOver(value);
                }
                PictureFormat previous = pictureFill;
                pictureFill = value;
                // The new picture format takes over the old one's parent, so replacing it keeps
                // the link to the parent fill's picture data.
                if (previous != null)
                {
                    pictureFill.Parent = previous.Parent;
                }
            }
        }

        public IColorFormat PatternColor
        {
            get
            {
                return PatternForeground;
            }
        }

        /// <summary>
        /// Each read marks the solid color as a fill target before returning it.
        /// </summary>
        public IColorFormat Color
        {
            get
            {
                SolidColor.IsFillTarget = true;
                return SolidColor;
            }
        }

        public double GradientAngle
        {
            get
            {
                // The parent fallback runs before the style check, so an inherited angle is
                // returned even when the style here is a path style.
                if (!TryAdd(FillNode.GradientAngle, false) && parentFill != null)
                {
                    return parentFill.GradientAngle;
                }
                // Path gradients (FromCenter, FromCorner) have no angle, so reading it then
                // throws; CreateGradient reads the angle only in the linear branch.
                if (GradientStyle == GrapeCity.Documents.Excel.Drawing.GradientStyle.FromCenter || GradientStyle == GrapeCity.Documents.Excel.Drawing.GradientStyle.FromCorner)
                {
                    throw new InvalidOperationException();
                }
                return gradientAngle;
            }
            set
            {
                gradientAngle = value;
                Insert(FillNode.GradientAngle, true);
            }
        }

        /// <summary>
        /// Derived on every read from the distinct colors of the gradient stops, not from a stored
        /// field.
        /// </summary>
        public FillDetails ColorMode
        {
            get
            {
                return GetColorMode();
            }
        }

        public bool ColorCountLocked
        {
            get
            {
                return colorCountLocked;
            }
            set
            {
                colorCountLocked = value;
            }
        }

        /// <summary>
        /// Counts distinct stop colors using ContainsColor; for example stops Accent1, Accent1 with
        /// tint 0.5 and one RGB color give three distinct colors and so MultiColor.
        /// </summary>
        private FillDetails GetColorMode()
        {
            System.Collections.Generic.IList<IColorFormat> colors = new System.Collections.Generic.List<IColorFormat>();
            foreach (GradientStop2 stop in GradientStops)
            {
                if (!ContainsColor(stop.Color, colors))
                {
                    colors.Add(stop.Color);
                }
            }
            if (0 == colors.Count)
            {
                return FillDetails.ColorNone;
            }
            if (1 == colors.Count)
            {
                return FillDetails.OneColor;
            }
            if (colors.Count == 2)
            {
                return FillDetails.TwoColors;
            }
            return FillDetails.MultiColor;
        }

        /// <summary>
        /// Theme colors match when theme color and TintAndShade both agree; RGB colors match when
        /// RGB and TintAndShade agree. Colors of any other type never match, so each one counts as
        /// distinct.
        /// </summary>
        private bool ContainsColor(IColorFormat color, System.Collections.Generic.IList<IColorFormat> colors)
        {
            foreach (IColorFormat existing in colors)
            {
                if (existing.ColorType == color.ColorType)
                {
                    if (existing.ColorType == SolidColorType.Theme)
                    {
                        if (existing.ObjectThemeColor != color.ObjectThemeColor || existing.TintAndShade != color.TintAndShade)
                        {
                            continue;
                        }
                        return true;
                    }
                    if (existing.ColorType == SolidColorType.RGB && existing.RGB.Equals(color.RGB) && existing.TintAndShade == color.TintAndShade)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The setter is internal; OneColorGradient sets it after checking the range 0 to 1.
        /// </summary>
        public double GradientDegree
        {
            get
            {
                if (!TryAdd(FillNode.GradientDegree, false) && parentFill != null)
                {
                    return parentFill.GradientDegree;
                }
                return gradientDegree;
            }
            internal set
            {
                gradientDegree = value;
                Insert(FillNode.GradientDegree, true);
            }
        }

        /// <summary>
        /// Reads fall back to the parent's collection when none is flagged here; the setter keeps
        /// only a GradientStopCollection, and any other IGradientStops becomes null.
        /// </summary>
        public IGradientStops GradientStops
        {
            get
            {
                if (!TryAdd(FillNode.GradientStops, false) && parentFill != null)
                {
                    return parentFill.GradientStops;
                }
                return gradientStops;
            }
            internal set
            {
                gradientStops = value as GradientStopCollection;
                Insert(FillNode.GradientStops, true);
            }
        }

        public GradientStyle GradientStyle
        {
            get
            {
                if (!TryAdd(FillNode.GradientStyle, false) && parentFill != null)
                {
                    return parentFill.GradientStyle;
                }
                return gradientStyle;
            }
            internal set
            {
                gradientStyle = value;
                Insert(FillNode.GradientStyle, true);
            }
        }

        public int GradientVariant
        {
            get
            {
                if (!TryAdd(FillNode.GradientVariant, false) && parentFill != null)
                {
                    return parentFill.GradientVariant;
                }
                return gradientVariant;
            }
            internal set
            {
                gradientVariant = value;
                Insert(FillNode.GradientVariant, true);
            }
        }

        public PatternType Pattern
        {
            get
            {
                if (!TryAdd(FillNode.Pattern, false) && parentFill != null)
                {
                    return parentFill.Pattern;
                }
                return pattern;
            }
            // Mixed is rejected on set. The current, possibly inherited, pattern is read before
            // assigning, and when it is Mixed the fill type is switched to Patterned.
            internal set
            {
                if (value == PatternType.Mixed)
                {
                    throw new ArgumentException(ResourceStrings.ExceptionInvalidArgument2 + value);
                }
                if (PatternType.Mixed == Pattern)
                {
                    Type = FillType.Patterned;
                }
                pattern = value;
                Insert(FillNode.Pattern, true);
            }
        }

        public PresetGradientType PresetGradientType
        {
            get
            {
                if (!TryAdd(FillNode.PresetGradientType, false) && parentFill != null)
                {
                    return parentFill.PresetGradientType;
                }
                return presetGradientType;
            }
            internal set
            {
                presetGradientType = value;
                Insert(FillNode.PresetGradientType, true);
            }
        }

        public bool RotateWithObject
        {
            get
            {
                if (!TryAdd(FillNode.RotateWithObject, false) && parentFill != null)
                {
                    return parentFill.RotateWithObject;
                }
                return rotateWithObject;
            }
            set
            {
                rotateWithObject = value;
                Insert(FillNode.RotateWithObject, true);
            }
        }

        public TextureAlignment TextureAlignment
        {
            get
            {
                if (!TryAdd(FillNode.TextureAlignment, false) && parentFill != null)
                {
                    return parentFill.TextureAlignment;
                }
                return textureAlignment;
            }
            set
            {
                textureAlignment = value;
                Insert(FillNode.TextureAlignment, true);
            }
        }

        public double TextureHorizontalScale
        {
            get
            {
                if (!TryAdd(FillNode.TextureHorizontalScale, false) && parentFill != null)
                {
                    return parentFill.TextureHorizontalScale;
                }
                return textureHorizontalScale;
            }
            set
            {
                textureHorizontalScale = value;
                Insert(FillNode.TextureHorizontalScale, true);
            }
        }

        public double TextureOffsetX
        {
            get
            {
                if (!TryAdd(FillNode.TextureOffsetX, false) && parentFill != null)
                {
                    return parentFill.TextureOffsetX;
                }
                return textureOffsetX;
            }
            set
            {
                textureOffsetX = value;
                Insert(FillNode.TextureOffsetX, true);
            }
        }

        public double TextureOffsetY
        {
            get
            {
                if (!TryAdd(FillNode.TextureOffsetY, false) && parentFill != null)
                {
                    return parentFill.TextureOffsetY;
                }
                return textureOffsetY;
            }
            set
            {
                textureOffsetY = value;
                Insert(FillNode.TextureOffsetY, true);
            }
        }

        public double TextureVerticalScale
        {
            get
            {
                if (!TryAdd(FillNode.TextureVerticalScale, false) && parentFill != null)
                {
                    return parentFill.TextureVerticalScale;
                }
                return textureVerticalScale;
            }
            set
            {
                textureVerticalScale = value;
                Insert(FillNode.TextureVerticalScale, true);
            }
        }

        /// <summary>
        /// The value is stored on the solid color rather than in a field; TryAdd and Insert are
        /// overridden to route this flag to the solid color once it exists.
        /// </summary>
        public double Transparency
        {
            get
            {
                if (!TryAdd(FillNode.Transparency, false) && parentFill != null)
                {
                    return parentFill.Transparency;
                }
                return SolidColor.Transparency;
            }
            set
            {
                // Allowed range is 0 (opaque) to 1 (fully transparent); both ends are accepted.
                if (value < 0.0 || 1.0 < value)
                {
                    throw new ArgumentOutOfRangeException();
                }
                SolidColor.Transparency = value;
                Insert(FillNode.Transparency, true);
            }
        }

        /// <summary>
        /// Internal setter; public code changes the type through Solid, Patterned, the gradient
        /// methods and the picture and texture methods.
        /// </summary>
        public FillType Type
        {
            get
            {
                if (!TryAdd(FillNode.Type, false) && parentFill != null)
                {
                    return parentFill.Type;
                }
                return fillType;
            }
            internal set
            {
                fillType = value;
                Insert(FillNode.Type, true);
                // On a non-root node with children, changing the type clears each child's
                // Transparency flag, so children go back to their own defaults or inherited values
                // for transparency.
                if (!IsRoot && Children.Length != 0)
                {
                    IHierarchyNode<FillNode>[] children = Children;
                    foreach (IHierarchyNode<FillNode> item in children)
                    {
                        ((FillFormat)item).Insert(FillNode.Transparency, false);
                    }
                }
            }
        }

        public bool Visible
        {
            get
            {
                if (!TryAdd(FillNode.Visible, false) && parentFill != null)
                {
                    return parentFill.Visible;
                }
                return visible;
            }
            set
            {
                visible = value;
                Insert(FillNode.Visible, true);
            }
        }

        public PresetTexture PresetTexture
        {
            get
            {
                if (!TryAdd(FillNode.PresetTexture, false) && parentFill != null)
                {
                    return parentFill.PresetTexture;
                }
                return presetTexture;
            }
            // Flags the change with Dirty rather than Insert.
            internal set
            {
                presetTexture = value;
                Dirty(FillNode.PresetTexture);
            }
        }

        /// <summary>
        /// Shared by the three gradient methods. It sets style and variant before Type and the
        /// preset kind, and FromTitle is refused before any state changes.
        /// </summary>
        private void SetGradient(GradientStyle style, int variant, PresetGradientType presetType)
        {
            if (style == GrapeCity.Documents.Excel.Drawing.GradientStyle.FromTitle)
            {
                throw new NotSupportedException(ResourceStrings.ExceptionNotSupportedValue2 + style);
            }
            GradientStyle = style;
            GradientVariant = variant;
            Type = FillType.Gradient;
            PresetGradientType = presetType;
        }

        /// <summary>
        /// Degree must lie in 0 to 1 inclusive. The gradient is recorded with the EarlySunset
        /// preset, and ApplyGradientFill then builds the stops for one color.
        /// </summary>
        public void OneColorGradient(GradientStyle style, int variant, double degree)
        {
            if (degree < 0.0 || 1.0 < degree)
            {
                throw new ArgumentException(ResourceStrings.ExceptionOutOfRange2 + degree);
            }
            SetGradient(style, variant, PresetGradientType.EarlySunset);
            GradientDegree = degree;
            AutoShapeGeometryMap.ApplyGradientFill(shapeInfo, this, FillDetails.OneColor);
        }

        /// <summary>
        /// Allowed variants depend on style: FromCenter accepts 1 or 2, every other style 1 to 4.
        /// For example FromCenter with 3 throws, while Horizontal with 3 passes.
        /// </summary>
        public void TwoColorGradient(GradientStyle style, int variant)
        {
            if (style == GrapeCity.Documents.Excel.Drawing.GradientStyle.FromCenter && (1 > variant || 2 < variant) || style != GrapeCity.Documents.Excel.Drawing.GradientStyle.FromCenter && (1 > variant || 4 < variant))
            {
                throw new ArgumentException(ResourceStrings.ExceptionOutOfRange2 + variant);
            }
            SetGradient(style, variant, PresetGradientType.EarlySunset);
            AutoShapeGeometryMap.ApplyGradientFill(shapeInfo, this, FillDetails.TwoColors);
        }

        /// <summary>
        /// No range check here; the variant and preset are passed straight to SetGradient and the
        /// stops are built from the preset colors.
        /// </summary>
        public void PresetGradient(GradientStyle style, int variant, PresetGradientType presetType)
        {
            SetGradient(style, variant, presetType);
            AutoShapeGeometryMap.ApplyGradientFill(shapeInfo, this, FillDetails.PresetColors);
        }

        /// <summary>
        /// Colors are reset before Type and Pattern are set, so a new pattern always starts from
        /// the default foreground and background.
        /// </summary>
        public void Patterned(PatternType pattern)
        {
            ResetPatternColors();
            Type = FillType.Patterned;
            Pattern = pattern;
        }

        /// <summary>
        /// Sets a fixed RGB background and an Accent1 foreground, then clears the stored model of
        /// both colors.
        /// </summary>
        private void ResetPatternColors()
        {
            Color.RGB = (System.Drawing.Color)Color2.b(16777215);
            PatternColor.ObjectThemeColor = ThemeColor.Accent1;
            ((SolidColorFormat)Color).ClearModelRecursive();
            ((SolidColorFormat)PatternColor).ClearModelRecursive();
        }

        /// <summary>
        /// The preset is recorded first, then its built-in image is loaded as a PNG texture through
        /// the stream overload.
        /// </summary>
        public void PresetTextured(PresetTexture texture)
        {
            PresetTexture = texture;
            UserTextured(PresetTextureStreams.GetTextureStream(texture), ImageType.PNG);
        }

        /// <summary>
        /// Clears the model of an existing solid color but does not create one if none exists yet.
        /// </summary>
        public void Solid()
        {
            Type = FillType.Solid;
            if (solidColor != null)
            {
                solidColor.ClearModelRecursive();
            }
        }

        /// <summary>
        /// Does nothing when the shape has no host; otherwise the image type is taken from the path
        /// and the opened file goes to the stream overload.
        /// </summary>
        public void UserPicture(string path)
        {
            ActiveHost host = shapeInfo.GetThemeInfo();
            if (host != null)
            {
                ImageType imageType = AutoShapeGeometryMap.GetImageType(path);
                UserPicture(host.OpenFile(path), imageType);
            }
        }

        public void UserPicture(Stream stream, ImageType type)
        {
            // When the owning shape's own picture is an SVG the call returns before changing
            // anything, including Type.
            if ((container as ShapeBase)?.PictureFormat?.Type == ImageType.SVG)
            {
                return;
            }
            Type = FillType.Picture;
            // Seekable streams are rewound so the whole image is read even if the caller has
            // already read from it.
            if (stream.CanSeek)
            {
                stream.Seek(0L, SeekOrigin.Begin);
            }
            if (pictureFill != null)
            {
                pictureFill.SetImage(ChartPartHelpers.ReadAllBytes(stream), type, PictureFillKind.PictureFill);
                // When the crop still has zero width and height, the picture is re-bound to the
                // owning shape.
                if (pictureFill.Crop.PictureWidth == 0.0 && pictureFill.Crop.PictureHeight == 0.0)
                {
                    pictureFill.Shape = container;
                }
                pictureFill.ClearSource();
            }
        }

        /// <summary>
        /// Same host and image-type lookup as UserPicture(string), but the file becomes a tiled
        /// texture.
        /// </summary>
        public void UserTextured(string path)
        {
            ActiveHost host = shapeInfo.GetThemeInfo();
            if (host != null)
            {
                ImageType imageType = AutoShapeGeometryMap.GetImageType(path);
                UserTextured(host.OpenFile(path), imageType);
            }
        }

        /// <summary>
        /// Type is set to Textured even when there is no picture fill to receive the image.
        /// </summary>
        public void UserTextured(Stream stream, ImageType type)
        {
            Type = FillType.Textured;
            if (pictureFill != null)
            {
                // Tiling is switched on before the image is set, and the data is stored as a
                // texture fill rather than a picture fill.
                pictureFill.TextureTiled = true;
                pictureFill.SetImage(ChartPartHelpers.ReadAllBytes(stream), type, PictureFillKind.TextureFill);
                pictureFill.ClearSource();
            }
        }

        /// <summary>
        /// Starts as a solid fill with texture scales of 1.0, a fresh empty stop collection and a
        /// picture format linked to the parent's picture fill; parent is passed to the base class
        /// and also kept in parentFill.
        /// </summary>
        public FillFormat(IShapeInfo shapeInfo, FillFormat parent = null, System.Func<SolidColorFormat> automaticColorSource = null, IContainer container = null)
            : base(parent)
        {
            this.shapeInfo = shapeInfo;
            fillType = FillType.Solid;
            parentFill = parent;
            this.automaticColorSource = automaticColorSource;
            this.container = container;
            pictureFill = new PictureFormat(PictureFillKind.PictureFill, parentFill?.PictureFill);
            pictureFill.Shape = container;
            textureHorizontalScale = 1.0;
            textureVerticalScale = 1.0;
            gradientStops = new GradientStopCollection(this.shapeInfo);
        }

        /// <summary>
        /// Created on first access and parented to the parent fill's Color, which in turn creates
        /// the parent's solid color and marks it as a fill target.
        /// </summary>
        internal SolidColorFormat SolidColor
        {
            get
            {
                if (solidColor == null)
                {
                    solidColor = new SolidColorFormat(shapeInfo, parentFill?.Color as SolidColorFormat);
                    solidColor.AutomaticColorSource = automaticColorSource;
                }
                return solidColor;
            }
        }

        /// <summary>
        /// Lazily created like SolidColor and parented to the parent's PatternColor, but without
        /// the automatic color source.
        /// </summary>
        internal SolidColorFormat PatternForeground
        {
            get
            {
                if (patternColor == null)
                {
                    patternColor = new SolidColorFormat(shapeInfo, parentFill?.PatternColor as SolidColorFormat);
                }
                return patternColor;
            }
        }

        /// <summary>
        /// Inherits like the other properties; the setter is also used by GradientPathType and
        /// ReadPath.
        /// </summary>
        internal ImageClipShape PathShape
        {
            get
            {
                if (!TryAdd(FillNode.PathShapeType, false) && parentFill != null)
                {
                    return parentFill.PathShape;
                }
                return pathShape;
            }
            set
            {
                pathShape = value;
                Insert(FillNode.PathShapeType, true);
            }
        }

        /// <summary>
        /// Forces a path style after the path shape changes. A linear style becomes FromCorner
        /// variant 4 with its mapped angle; for example setting Radial while the style is
        /// Horizontal leaves FromCorner variant 4 with a circle shape.
        /// </summary>
        private void EnsurePathGradientStyle()
        {
            if (GradientStyle != GrapeCity.Documents.Excel.Drawing.GradientStyle.FromCenter && GradientStyle != GrapeCity.Documents.Excel.Drawing.GradientStyle.FromCorner)
            {
                GradientStyle = GrapeCity.Documents.Excel.Drawing.GradientStyle.FromCorner;
                GradientVariant = 4;
                GradientAngle = AutoShapeGeometryMap.GetGradientAngle(GradientStyle, GradientVariant);
            }
            // A Path shape also requires FromCenter, so it overrides the FromCorner chosen above
            // or any existing FromCorner.
            if (GradientPathType == PathShapeType.Path && GradientStyle != GrapeCity.Documents.Excel.Drawing.GradientStyle.FromCenter)
            {
                GradientStyle = GrapeCity.Documents.Excel.Drawing.GradientStyle.FromCenter;
            }
        }

        /// <summary>
        /// Linear whenever the style is not FromCenter or FromCorner; otherwise the path shape
        /// decides: shape gives Path, circle gives Radial, anything else Rectangular.
        /// </summary>
        public PathShapeType GradientPathType
        {
            get
            {
                if (GradientStyle == GrapeCity.Documents.Excel.Drawing.GradientStyle.FromCenter || GradientStyle == GrapeCity.Documents.Excel.Drawing.GradientStyle.FromCorner)
                {
                    switch (PathShape)
                    {
                        case ImageClipShape.shape:
                            return PathShapeType.Path;
                        case ImageClipShape.circle:
                            return PathShapeType.Radial;
                        default:
                            return PathShapeType.Rectangular;
                    }
                }
                return PathShapeType.Linear;
            }
            set
            {
                // Path, Radial and Rectangular only set the path shape here;
                // EnsurePathGradientStyle below then makes the style agree.
                switch (value)
                {
                    case PathShapeType.Path:
                        PathShape = OOModels.ImageClipShape.shape;
                        break;
                    case PathShapeType.Radial:
                        PathShape = OOModels.ImageClipShape.circle;
                        break;
                    case PathShapeType.Rectangular:
                        PathShape = OOModels.ImageClipShape.rect;
                        break;
                    case PathShapeType.Linear:
                        // Linear changes something only when a path style is active: it switches
                        // to Horizontal variant 1, flags the path shape and looks up the matching
                        // angle.
                        if (GradientStyle == GrapeCity.Documents.Excel.Drawing.GradientStyle.FromCenter || GradientStyle == GrapeCity.Documents.Excel.Drawing.GradientStyle.FromCorner)
                        {
                            GradientStyle = GrapeCity.Documents.Excel.Drawing.GradientStyle.Horizontal;
                            GradientVariant = 1;
                            Insert(FillNode.PathShapeType, true);
                            GradientAngle = AutoShapeGeometryMap.GetGradientAngle(GradientStyle, GradientVariant);
                        }
                        break;
                    default:
                        PathShape = OOModels.ImageClipShape.rect;
                        break;
                }
                if (value != PathShapeType.Linear)
                {
                    EnsurePathGradientStyle();
                }
            }
        }

        /// <summary>
        /// Drops the cached solid color; the next SolidColor read builds a new one from the
        /// parent's color.
        /// </summary>
        internal void ClearSolidColor()
        {
            solidColor = null;
        }

        /// <summary>
        /// Color, Transparency and PatternColor checks are answered by the color objects once they
        /// exist; every other node goes to the base flags.
        /// </summary>
        public override bool TryAdd(FillNode node, bool deep = false)
        {
            if (node == FillNode.Color && solidColor != null)
            {
                return solidColor.Validate(deep);
            }
            if (node == FillNode.Transparency && solidColor != null)
            {
                return solidColor.Validate(ColorProperty.Transparency, deep);
            }
            if (node == FillNode.PatternColor && patternColor != null)
            {
                return patternColor.Validate(deep);
            }
            return base.TryAdd(node, deep);
        }

        /// <summary>
        /// The Transparency flag is stored on the solid color when it exists, which matches the
        /// TryAdd routing above.
        /// </summary>
        public override void Insert(FillNode node, bool value)
        {
            if (node == FillNode.Transparency && solidColor != null)
            {
                solidColor.Insert(ColorProperty.Transparency, value);
            }
            else
            {
                base.Insert(node, value);
            }
        }

        /// <summary>
        /// Reports true when either color, a non-empty stop list or the picture fill reports valid
        /// content; only then does it fall back to the base check.
        /// </summary>
        public override bool Validate(bool deep = false)
        {
            if (patternColor != null && patternColor.Validate(false))
            {
                return true;
            }
            if (solidColor != null && solidColor.Validate(false))
            {
                return true;
            }
            if (gradientStops != null && gradientStops.Count > 0)
            {
                return true;
            }
            if (pictureFill != null && pictureFill.Validate(false))
            {
                return true;
            }
            return base.Validate(deep);
        }

        /// <summary>
        /// Keeps parentFill and the parents of both existing color objects in step with the
        /// hierarchy parent; a parent that is not a FillFormat unlinks them.
        /// </summary>
        protected override void OnParentChanged(IHierarchyNode<FillNode> parent)
        {
            parentFill = parent as FillFormat;
            if (parentFill != null)
            {
                if (solidColor != null)
                {
                    solidColor.Parent = parentFill.Color as SolidColorFormat;
                }
                if (patternColor != null)
                {
                    patternColor.Parent = parentFill.PatternColor as SolidColorFormat;
                }
            }
            else
            {
                if (solidColor != null)
                {
                    solidColor.Parent = null;
                }
                if (patternColor != null)
                {
                    patternColor.Parent = null;
                }
            }
        }

        /// <summary>
        /// Reads a model without copying the color's theme onto the gradient stops.
        /// </summary>
        public void Apply(ChartElement2 model, WorkbookContext3 context)
        {
            ApplyShapeFill(model, context, false);
        }

        /// <summary>
        /// Detaches first, then picks the fill type from the model's concrete type. Fields are
        /// written directly and then flagged, and Reset runs after every branch.
        /// </summary>
        public void ApplyShapeFill(ChartElement2 model, WorkbookContext3 context, bool applyThemeColor)
        {
            Detach();
            fillModel = model;
            // A floor model carries a solid color; a clone is passed in so the color object never
            // holds the caller's model.
            if (fillModel is ChartFloor)
            {
                SolidColor.Apply((ChartElement2)(fillModel as ChartFloor).Clone(), context);
                fillType = FillType.Solid;
                Insert(FillNode.Type, true);
            }
            else if (model is ChartDataPoint)
            {
                // Data point models carry picture or texture data; the tile layout, when present,
                // fills the texture properties.
                ChartDataPoint point = ((ChartDataPoint)model).Clone();
                if (point.Layout != null)
                {
                    // Maps the anchor onto texture alignment; any anchor not listed becomes
                    // TopLeft.
                    switch (point.Layout.Anchor)
                    {
                        case OOModels.Alignment.tl:
                            TextureAlignment = GrapeCity.Documents.Excel.Drawing.TextureAlignment.TopLeft;
                            break;
                        case OOModels.Alignment.t:
                            TextureAlignment = GrapeCity.Documents.Excel.Drawing.TextureAlignment.Top;
                            break;
                        case OOModels.Alignment.tr:
                            TextureAlignment = GrapeCity.Documents.Excel.Drawing.TextureAlignment.TopRight;
                            break;
                        case OOModels.Alignment.l:
                            TextureAlignment = GrapeCity.Documents.Excel.Drawing.TextureAlignment.Left;
                            break;
                        case OOModels.Alignment.r:
                            TextureAlignment = GrapeCity.Documents.Excel.Drawing.TextureAlignment.Right;
                            break;
                        case OOModels.Alignment.br:
                            TextureAlignment = GrapeCity.Documents.Excel.Drawing.TextureAlignment.BottomRight;
                            break;
                        case OOModels.Alignment.ctr:
                            TextureAlignment = GrapeCity.Documents.Excel.Drawing.TextureAlignment.Center;
                            break;
                        case OOModels.Alignment.bl:
                            TextureAlignment = GrapeCity.Documents.Excel.Drawing.TextureAlignment.BottomLeft;
                            break;
                        case OOModels.Alignment.b:
                            TextureAlignment = GrapeCity.Documents.Excel.Drawing.TextureAlignment.Bottom;
                            break;
                        default:
                            TextureAlignment = GrapeCity.Documents.Excel.Drawing.TextureAlignment.TopLeft;
                            break;
                    }
                    TextureOffsetX = FormulaUtil.EmuToPoints(point.Layout.Width);
                    TextureOffsetY = FormulaUtil.EmuToPoints(point.Layout.Height);
                    // Scales are stored as 1/100000 units; for example a margin of 150000 gives a
                    // horizontal scale of 1.5.
                    TextureHorizontalScale = (double)point.Layout.Margin.Value / 100000.0;
                    TextureVerticalScale = (double)point.Layout.Padding.Value / 100000.0;
                }
                if (point.Details.Marker != null)
                {
                    // Converts the stored alpha into transparency, and both the solid color and
                    // the flagged Transparency property receive it.
                    double transparency = AlphaToTransparency(point.Details.Marker.Limits.Value);
                    SolidColor.Transparency = transparency;
                    Transparency = transparency;
                }
                pictureFill.Apply(point, context);
                // After the picture data is applied the type becomes Picture.
                fillType = FillType.Picture;
                Insert(FillNode.Type, true);
            }
            else if (model is ChartScatterElement)
            {
                fillType = FillType.Group;
                Insert(FillNode.Type, true);
            }
            else if (model is ChartDataSeries)
            {
                // Series models carry gradient data; ReadGradient works on a clone.
                ReadGradient((model as ChartDataSeries).Clone(), context);
                // When requested and the solid color has a theme color, that theme is copied onto
                // every stop, replacing the read stop themes.
                if (applyThemeColor && SolidColor.ObjectThemeColor != ThemeColor.None)
                {
                    foreach (GradientStop2 stop in gradientStops)
                    {
                        stop.Color.ObjectThemeColor = SolidColor.ObjectThemeColor;
                    }
                }
                fillType = FillType.Gradient;
                Insert(FillNode.Type, true);
            }
            else if (model is ChartAxisLink)
            {
                // Axis-link models carry a pattern with two colors.
                ReadPattern((model as ChartAxisLink).Clone(), context);
                fillType = FillType.Patterned;
                Insert(FillNode.Type, true);
            }
            else if (model is ChartPlotArea)
            {
                fillType = FillType.Solid;
                Insert(FillNode.Type, true);
            }
            Reset();
        }

        /// <summary>
        /// Inverse of ApplyShapeFill: an invisible fill writes a plain ChartPlotArea, and a solid
        /// fill with no color type does too. The result is null for pattern or picture fills on
        /// group shapes and for type values not listed.
        /// </summary>
        public ChartElement2 Create(WorkbookContext3 context, bool writeAll = true)
        {
            ChartElement2 result = null;
            if (Visible)
            {
                switch (Type)
                {
                    case FillType.Solid:
                        result = ((Color.ColorType != SolidColorType.None) ? CreateSolid(context, writeAll) : new ChartPlotArea());
                        break;
                    case FillType.Patterned:
                        result = CreatePattern(context, writeAll);
                        break;
                    case FillType.Gradient:
                        result = CreateGradient(context, writeAll);
                        break;
                    case FillType.Textured:
                        result = CreateTexture(context, writeAll);
                        break;
                    case FillType.Picture:
                        result = CreatePicture(context, writeAll);
                        break;
                    case FillType.Group:
                        result = new ChartScatterElement();
                        break;
                }
            }
            else
            {
                result = new ChartPlotArea();
            }
            return result;
        }

        /// <summary>
        /// Alpha is in 1/100000 units; for example 25000 gives 1 - 0.25 = 0.75.
        /// </summary>
        private double AlphaToTransparency(int alpha)
        {
            return 1.0 - (double)alpha / 100000.0;
        }

        /// <summary>
        /// The pattern's Secondary color feeds SolidColor (background) and Primary feeds
        /// PatternForeground; CreatePattern writes them back the same way round.
        /// </summary>
        private void ReadPattern(ChartAxisLink fill, WorkbookContext3 context)
        {
            Pattern = AutoShapeGeometryMap.ToPatternType(fill.Scale);
            SolidColor.Apply(fill.Secondary, context);
            PatternForeground.Apply(fill.Primary, context);
        }

        private ChartAxisLink CreatePattern(WorkbookContext3 context, bool writeAll = true)
        {
            if (shapeInfo.Kind == ShapeKind.GroupShape)
            {
                return null;
            }
            ChartAxisLink fill = new ChartAxisLink();
            fill.Scale = AutoShapeGeometryMap.ToPatternFillKind(Pattern);
            // Each color is written only when it has a color type.
            if (PatternForeground.ColorType != SolidColorType.None)
            {
                fill.Primary = ((IConverter<GrapeCity.Documents.Excel.Drawing.OOModels.ShapeProperties>)PatternForeground).Create(context, writeAll);
            }
            if (Color.ColorType != SolidColorType.None)
            {
                fill.Secondary = ((IConverter<GrapeCity.Documents.Excel.Drawing.OOModels.ShapeProperties>)Color).Create(context, writeAll);
            }
            return fill;
        }

        /// <summary>
        /// Stops are rebuilt from the trendlines into a new collection. A path description (Labels)
        /// takes precedence over a linear one (Markers), and the tile rectangle is read last, so
        /// its variant replaces one set by ReadPath.
        /// </summary>
        private void ReadGradient(ChartDataSeries series, WorkbookContext3 context)
        {
            GradientStops = new GradientStopCollection(shapeInfo);
            gradientStops.Apply(series.Trendlines, context);
            RotateWithObject = series.IsSmooth;
            if (series.Labels != null)
            {
                ReadPath(series.Labels);
            }
            else if (series.Markers != null)
            {
                ReadLinear(series.Markers);
                ReadTileRect(series.Colors);
            }
            if (series.Colors != null)
            {
                ReadTileRect(series.Colors);
            }
        }

        private ChartDataSeries CreateGradient(WorkbookContext3 context, bool writeAll = true)
        {
            ChartDataSeries series = new ChartDataSeries();
            series.IsSmooth = RotateWithObject;
            // Stops are written only when there are some.
            if (GradientStops != null && GradientStops.Count > 0)
            {
                series.Trendlines = ((GradientStopCollection)GradientStops).Create(context, writeAll);
            }
            // Path styles write a path description and linear styles write an angle, so the angle
            // getter, which throws for path styles, is read only for linear ones.
            if (GradientStyle == GrapeCity.Documents.Excel.Drawing.GradientStyle.FromCenter || GradientStyle == GrapeCity.Documents.Excel.Drawing.GradientStyle.FromCorner)
            {
                series.Labels = CreatePath();
            }
            else
            {
                series.Markers = CreateLinear();
            }
            series.Colors = CreateTileRect();
            return series;
        }

        private ChartElement2 CreatePicture(WorkbookContext3 context, bool writeAll = true)
        {
            if (shapeInfo.Kind == ShapeKind.GroupShape)
            {
                return null;
            }
            return CreatePictureModel(context, writeAll);
        }

        /// <summary>
        /// The corner whose two edges are both -100000 gives the variant: left-top 1, top-right 2,
        /// left-bottom 3, right-bottom 4. Other rectangles leave the variant unchanged.
        /// </summary>
        private void ReadTileRect(EdgeValues rect)
        {
            if (rect != null)
            {
                if (rect.Left.Value == -100000 && rect.Top.Value == -100000)
                {
                    GradientVariant = 1;
                }
                else if (rect.Top.Value == -100000 && rect.Right.Value == -100000)
                {
                    GradientVariant = 2;
                }
                else if (rect.Left.Value == -100000 && rect.Bottom.Value == -100000)
                {
                    GradientVariant = 3;
                }
                else if (rect.Right.Value == -100000 && rect.Bottom.Value == -100000)
                {
                    GradientVariant = 4;
                }
            }
        }

        /// <summary>
        /// Inverse of ReadTileRect; only FromCorner fills the edges, and every other style writes
        /// an empty rectangle.
        /// </summary>
        private EdgeValues CreateTileRect()
        {
            EdgeValues rect = new EdgeValues();
            if (GradientStyle == GrapeCity.Documents.Excel.Drawing.GradientStyle.FromCorner)
            {
                if (GradientVariant == 1)
                {
                    rect.Left.Value = -100000;
                    rect.Top.Value = -100000;
                }
                else if (GradientVariant == 2)
                {
                    rect.Top.Value = -100000;
                    rect.Right.Value = -100000;
                }
                else if (GradientVariant == 3)
                {
                    rect.Left.Value = -100000;
                    rect.Bottom.Value = -100000;
                }
                else if (GradientVariant == 4)
                {
                    rect.Right.Value = -100000;
                    rect.Bottom.Value = -100000;
                }
            }
            return rect;
        }

        /// <summary>
        /// The model's size is the angle times 60000; for example 2700000 reads as 45. Reading a
        /// linear gradient also locks the color count.
        /// </summary>
        private void ReadLinear(LineFormatState linear)
        {
            GradientAngle = (double)linear.Size / 60000.0;
            ColorCountLocked = true;
            gradientWeight = linear.Weight;
        }

        /// <summary>
        /// Writes the angle back in the same units; for example 90 becomes 5400000, and the cast
        /// drops any fraction.
        /// </summary>
        private LineFormatState CreateLinear()
        {
            return new LineFormatState
            {
                Size = (int)(GradientAngle * 60000.0),
                Weight = gradientWeight
            };
        }

        private void ReadPath(GrapeCity.Documents.Excel.Drawing.OOModels.DataLabelFormat path)
        {
            if (path != null)
            {
                PathShape = path.Outline;
                ReadFillToRect(path.Brush);
            }
        }

        private GrapeCity.Documents.Excel.Drawing.OOModels.DataLabelFormat CreatePath()
        {
            return new GrapeCity.Documents.Excel.Drawing.OOModels.DataLabelFormat
            {
                Outline = PathShape,
                Brush = CreateFillToRect()
            };
        }

        /// <summary>
        /// Any rectangle first sets FromCenter; four edges of 50000 keep it. An edge pair of 100000
        /// switches to FromCorner: right-bottom 1, left-bottom 2, right-top 3, left-top 4. A
        /// rectangle matching none stays FromCenter.
        /// </summary>
        private void ReadFillToRect(EdgeValues rect)
        {
            if (rect != null)
            {
                GradientStyle = GrapeCity.Documents.Excel.Drawing.GradientStyle.FromCenter;
                if (rect.Left.Value == 50000.0 && rect.Top.Value == 50000.0 && rect.Right.Value == 50000.0 && rect.Bottom.Value == 50000.0)
                {
                    GradientStyle = GrapeCity.Documents.Excel.Drawing.GradientStyle.FromCenter;
                }
                else if (rect.Right.Value == 100000 && rect.Bottom.Value == 100000)
                {
                    GradientStyle = GrapeCity.Documents.Excel.Drawing.GradientStyle.FromCorner;
                    GradientVariant = 1;
                }
                else if (rect.Left.Value == 100000 && rect.Bottom.Value == 100000)
                {
                    GradientStyle = GrapeCity.Documents.Excel.Drawing.GradientStyle.FromCorner;
                    GradientVariant = 2;
                }
                else if (rect.Right.Value == 100000 && rect.Top.Value == 100000)
                {
                    GradientStyle = GrapeCity.Documents.Excel.Drawing.GradientStyle.FromCorner;
                    GradientVariant = 3;
                }
                else if (rect.Left.Value == 100000 && rect.Top.Value == 100000)
                {
                    GradientStyle = GrapeCity.Documents.Excel.Drawing.GradientStyle.FromCorner;
                    GradientVariant = 4;
                }
            }
        }

        /// <summary>
        /// Inverse of ReadFillToRect: FromCenter writes all edges as 50000, FromCorner writes the
        /// 100000 pair for its variant, and linear styles write an empty rectangle.
        /// </summary>
        private EdgeValues CreateFillToRect()
        {
            EdgeValues rect = new EdgeValues();
            if (GradientStyle == GrapeCity.Documents.Excel.Drawing.GradientStyle.FromCenter)
            {
                rect.Left.Value = 50000;
                rect.Top.Value = 50000;
                rect.Right.Value = 50000;
                rect.Bottom.Value = 50000;
            }
            else if (GradientStyle == GrapeCity.Documents.Excel.Drawing.GradientStyle.FromCorner)
            {
                if (GradientVariant == 1)
                {
                    rect.Right.Value = 100000;
                    rect.Bottom.Value = 100000;
                }
                else if (GradientVariant == 2)
                {
                    rect.Left.Value = 100000;
                    rect.Bottom.Value = 100000;
                }
                else if (GradientVariant == 3)
                {
                    rect.Top.Value = 100000;
                    rect.Right.Value = 100000;
                }
                else if (GradientVariant == 4)
                {
                    rect.Left.Value = 100000;
                    rect.Top.Value = 100000;
                }
            }
            return rect;
        }

        private ChartElement2 CreateSolid(WorkbookContext3 context, bool writeAll = true)
        {
            return ((IConverter<ChartElement2>)SolidColor).Create(context, writeAll);
        }

        /// <summary>
        /// A texture is the picture model plus a tile layout, with Fill3 and Geometry removed from
        /// the written point.
        /// </summary>
        private ChartDataPoint CreateTexture(WorkbookContext3 context, bool writeAll = true)
        {
            ChartDataPoint point = CreatePictureModel(context, writeAll);
            point.Layout = CreateTileLayout();
            point.Fill3 = null;
            point.Geometry = null;
            return point;
        }

        /// <summary>
        /// When the point has details, transparency is written back as alpha; for example 0.75
        /// gives (1 - 0.75) * 100000 = 25000, the inverse of AlphaToTransparency.
        /// </summary>
        private ChartDataPoint CreatePictureModel(WorkbookContext3 context, bool writeAll = true)
        {
            ChartDataPoint point = pictureFill.Create(context, writeAll);
            if (point.Details != null)
            {
                point.Details.Marker = new ShapeRenderOptions
                {
                    Limits = new OoIntSettingD
                    {
                        Value = (int)((1.0 - Transparency) * 100000.0)
                    }
                };
            }
            return point;
        }

        /// <summary>
        /// Offsets go from points to EMU and scales are multiplied by 100000; for example a scale
        /// of 1.0 writes 100000, which ApplyShapeFill reads back as 1.0.
        /// </summary>
        private ChartSeriesLayout CreateTileLayout()
        {
            return new ChartSeriesLayout
            {
                Anchor = ChartTypeHelper.ToModelTextureAlignment(TextureAlignment),
                Width = FormulaUtil.PointsToEmu(TextureOffsetX),
                Height = FormulaUtil.PointsToEmu(TextureOffsetY),
                Margin = new OoIntSettingD
                {
                    Value = (int)(TextureHorizontalScale * 100000.0)
                },
                Padding = new OoIntSettingD
                {
                    Value = (int)(TextureVerticalScale * 100000.0)
                }
            };
        }

        /// <summary>
        /// The constructor builds a fresh picture format and stop collection, and the fields are
        /// then copied over. Colors are cloned, but gradientStops is assigned the same object, so
        /// the clone and the original share their stops; flags are copied so inheritance stays the
        /// same.
        /// </summary>
        public FillFormat Clone()
        {
            FillFormat clone = new FillFormat(shapeInfo, parentFill, automaticColorSource, container);
            if (patternColor != null)
            {
                clone.patternColor = patternColor.Clone();
            }
            if (solidColor != null)
            {
                clone.solidColor = solidColor.Clone();
            }
            clone.gradientDegree = gradientDegree;
            clone.gradientWeight = gradientWeight;
            clone.gradientStops = gradientStops;
            clone.gradientVariant = gradientVariant;
            clone.gradientStyle = gradientStyle;
            clone.pathShape = pathShape;
            clone.pattern = pattern;
            clone.presetGradientType = presetGradientType;
            clone.presetTexture = presetTexture;
            clone.textureName = textureName;
            clone.textureType = textureType;
            clone.fillType = fillType;
            clone.gradientAngle = gradientAngle;
            clone.rotateWithObject = rotateWithObject;
            clone.textureAlignment = textureAlignment;
            clone.textureHorizontalScale = textureHorizontalScale;
            clone.textureOffsetX = textureOffsetX;
            clone.textureOffsetY = textureOffsetY;
            clone.textureOption = textureOption;
            clone.textureVerticalScale = textureVerticalScale;
            clone.visible = visible;
            clone.flags = flags;
            clone.parentFill = parentFill;
            return clone;
        }
    }
}
