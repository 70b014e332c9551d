/*
 * Describes how an area or line is filled, as no fill, solid, pattern, gradient or image. The
 * chosen kind is stored as the Type formatting, and each kind's settings live in a child object
 * created on first access that shares this fill's formatting source and root key. A ThemeColor2
 * flag set limits which kinds are allowed; IsAvailable checks it before a child is created or Type
 * is set, and setting Type also seeds defaults for the new kind. FillLevel holds a ThemeDefaults
 * value bounded by the effective-data limit given at construction, and setting it to Landscape
 * resets the children. Equality and hashing look only at the child matching the current Type, plus
 * the group-shape solid colour.
 */
using System;

using System.Drawing;
using System.Dynamic;
using System.Linq;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Core;
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents fill mode.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Enumerates different types of fill effect (Solid color, Gradient, Picture, Pattern).
    /// </para>
    /// </remarks>
    /// <example>
    /// <code>
    /// <![CDATA[
    /// var document = new BrabeVelDocument();
    /// var body = document.Body;
    /// var para = body.Paragraphs.Add();
    /// var shape = para.Shapes.AddShape(ShapeType.RectFlowChartProcess, new PointF(0, 0), new SizeF(400, 100), HorizontalPosition.Column, VerticalPosition.Paragraph);
    /// shape.Fill.Type = FillType.Solid;
    /// shape.Fill.SolidFill.RGB = Color.Red;
    /// document.Save("output.docx");
    /// ]]>
    /// </code>
    /// </example>

    #region public
    public class FillFormat : FormattingBag, IFixedFormattingBag
    {
        private bool _isOutlineFormat;
        private bool _invertTransparency;
        private readonly bool _isShadowFormat;
        private FillType _defaultType;
        /// <summary>
        /// The flag set IsAvailable checks; each fill kind maps to one flag in it.
        /// </summary>
        private ThemeColor2 _availableFormatting;
        /// <summary>
        /// Upper bound for FillLevel, also used by IsLevelAllowed.
        /// </summary>
        private ThemeDefaults _effectiveData;
        /// <summary>
        /// Current FillLevel; it starts equal to the available type passed to the constructor.
        /// </summary>
        private ThemeDefaults _effectiveDataFlag;
        private ThemeDefaults _availableType;
        /// <summary>
        /// Colour given to the solid fill when Type is set to Solid and the solid fill has no
        /// colour of its own yet.
        /// </summary>
        private Color _rgb;
        private SolidColor _solidFill;
        private PatternFill _patternFill;
        private GradientFill _gradientFill;
        private ImageData _imageFill;
        private WordColor _defaultColor;
        /// <summary>
        /// True only while a child fill object is being constructed, exposed as IsCreating.
        /// </summary>
        private bool _isInFormatGenerator;
        /// <summary>
        /// Group colour handed to the pattern, gradient and image children, and returned by
        /// SolidFill in place of the fill's own colour under the conditions checked there.
        /// </summary>
        private SolidColor _groupShapeFill;
        /// <summary>
        /// When true, Type reads as NoFill and the setter rejects any value other than 0.
        /// </summary>
        private bool _isFromShapeStyle;

        /// <summary>
        /// The constructor only records settings; no child fill object exists until its getter is
        /// first called.
        /// </summary>
        internal FillFormat(IFormattingSource2 attachInfo, string rootKey, FillType defaultType, ThemeColor2 availableFormatting, ThemeDefaults availableType,
          ThemeDefaults effectiveData, Color rgb,
          bool isOutlineFormat = false, bool isShadowFormat = false, WordColor defaultColor = null, bool invertTransparency = true, string parentKey = null)
          : base(attachInfo, rootKey, parentKey)
        {
            _availableFormatting = availableFormatting;
            _availableType = availableType;
            _effectiveDataFlag = _availableType;
            _defaultType = defaultType;
            _effectiveData = effectiveData;
            _rgb = rgb;
            _isOutlineFormat = isOutlineFormat;
            _isShadowFormat = isShadowFormat;
            _defaultColor = defaultColor;
            _invertTransparency = invertTransparency;
            _isInFormatGenerator = false;
        }

        /// <summary>
        /// clone
        /// </summary>
        /// <param name="source"></param>
        internal FillFormat(IFormattingSource2 attachInfo, string rootKey, FillFormat source)
            : base(attachInfo, rootKey, source.FormattingKey)
        {
            // The clone takes the source's current FillLevel rather than its initial available
            // type. CopyFormattingsTo runs before the children are built so that they read the
            // copied values.
            _availableFormatting = source._availableFormatting;
            _availableType = source._availableType;
            _defaultType = source._defaultType;
            _effectiveData = source._effectiveData;
            _effectiveDataFlag = source.FillLevel;
            _defaultColor = source._defaultColor;
            _rgb = source._rgb;
            _isOutlineFormat = source._isOutlineFormat;
            _isShadowFormat = source._isShadowFormat;
            _defaultColor = source._defaultColor;
            _invertTransparency = source._invertTransparency;

            source.CopyFormattingsTo(attachInfo);
            _isFromShapeStyle = source._isFromShapeStyle;
            // The group colour is cloned first because the pattern and gradient clones below take
            // the new copy.
            if (source._groupShapeFill != null)
            {
                _groupShapeFill = new SolidColor(attachInfo, RootKey, source._groupShapeFill);
            }

            // Only the child for the source's current Type is cloned, and only if the source had
            // created it; other children are built fresh when first accessed. An unknown Type
            // throws NotImplementedException.
            switch (source.Type)
            {
                case FillType.Solid:
                    if (source._solidFill == null)
                        break;
                    _solidFill = new SolidColor(attachInfo, RootKey, source._solidFill);
                    break;
                case FillType.Pattern:
                    if (source._patternFill == null)
                        break;
                    _patternFill =
                        new PatternFill(attachInfo, RootKey, _groupShapeFill, source._patternFill);
                    break;
                case FillType.Gradient:
                    if (source._gradientFill == null)
                        break;
                    _gradientFill = new GradientFill(attachInfo, RootKey, _groupShapeFill, source._gradientFill);
                    break;
                case FillType.Image:
                    if (source._imageFill == null)
                        break;
                    // _imageFill is known to be non-null here, so ImageFill returns the source's
                    // existing object, and SetImageFill clones it into this fill's store.
                    SetImageFill(source.ImageFill);
                    break;
                case FillType.NoFill:
                    break;
                default:
                    throw new NotImplementedException();
            }


        }

        #endregion

        #region public
        /// <summary>
        /// Specifies the fill mode to use.
        /// </summary>
        public FillType Type
        {
            get
            {
                // The shape-style override wins over any stored value.
                if (_isFromShapeStyle)
                    return FillType.NoFill;
                return this.GetPropertyFormatting(_defaultType, "Type");
            }
            set
            {
                // The steps run in order: availability is checked, then the override, then the
                // value is stored, and then defaults for the chosen kind are applied.
                if (IsAvailable(value, _availableFormatting) == false)
                {
                    throw new ArgumentException(LocalizedMessages.Message165);
                }

                if (_isFromShapeStyle && value != 0)
                {
                    throw new ArgumentException(LocalizedMessages.Message166);
                }

                SetPropertyFormatting(value);

                switch (value)
                {
                    case FillType.Solid:
                        // The colour is kept when the solid fill allows empty, is inherited, uses
                        // ColorType Polygon, or already resolves to an RGB other than -1. Only
                        // otherwise is _rgb applied; FillOverlay's fill, for example, gets
                        // Color.White.
                        if (SolidFill.SupportEmpty || SolidFill.IsInherited || SolidFill.ColorType == ColorSource.Polygon || SolidFill.ResolveRgb() != -1)
                            break;

                        SolidFill.RGB = _rgb;
                        break;
                    case FillType.Pattern:
                        PatternFill.ApplyDefaults();
                        break;
                    case FillType.Gradient:
                        GradientFill.ApplyDefaultGradient();
                        break;
                    case FillType.Image:
                        // Installs the placeholder image only when the image fill has none yet.
                        SetDefaultImage();
                        break;
                    case FillType.NoFill:
                        break;
                    default:
                        throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// Solid fill settings.
        /// </summary>
        public SolidColor SolidFill
        {
            get
            {
                // Accessing a kind the flag set does not allow throws InvalidFillException, even
                // just to read it.
                if (IsAvailable(FillType.Solid, _availableFormatting) == false)
                {
                    throw new InvalidFillException(FillType.Solid, _availableFormatting);
                }

                if (_solidFill is null)
                {
                    _isInFormatGenerator = true;
                    _solidFill = new SolidColor(Store, RootKey,
                        _isOutlineFormat, _defaultColor, _invertTransparency, FormattingKey);

                    _isInFormatGenerator = false;
                }

                // The group colour stands in for this fill only when it is not Color.Empty and the
                // fill's own colour is Polygon-typed with ThemeColor None.
                if (_groupShapeFill != null && _groupShapeFill.RGB != Color.Empty
                    && _solidFill.ColorType == ColorSource.Polygon && _solidFill.ThemeColor == ThemeColorId.None)
                    return _groupShapeFill;
                return _solidFill;
            }
        }

        /// <summary>
        /// Pattern fill settings.
        /// </summary>
        public PatternFill PatternFill
        {
            get
            {
                if (IsAvailable(FillType.Pattern, _availableFormatting) == false)
                {
                    throw new InvalidFillException(FillType.Pattern, _availableFormatting);
                }

                if (_patternFill is null)
                {
                    _isInFormatGenerator = true;
                    _patternFill = new PatternFill(Store, RootKey, _isOutlineFormat, _groupShapeFill);
                    _isInFormatGenerator = false;
                }

                return _patternFill;
            }
        }

        /// <summary>
        /// Gradient fill settings.
        /// </summary>
        public GradientFill GradientFill
        {
            get
            {
                if (IsAvailable(FillType.Gradient, _availableFormatting) == false)
                {
                    throw new InvalidFillException(FillType.Gradient, _availableFormatting);
                }
                
                if (_gradientFill is null)
                {
                    _isInFormatGenerator = true;
                    _gradientFill = new GradientFill(Store, RootKey, _isShadowFormat,
                        _isOutlineFormat, _groupShapeFill, _invertTransparency, FormattingKey);

                    _isInFormatGenerator = false;
                }

                return _gradientFill;
            }
        }

        /// <summary>
        /// Picture fill settings.
        /// </summary>
        public ImageData ImageFill
        {
            get
            {
                if (IsAvailable(FillType.Image, _availableFormatting) == false)
                {
                    throw new InvalidFillException(FillType.Image, _availableFormatting);
                }

                if (_imageFill is null)
                {
                    _isInFormatGenerator = true;
                    _imageFill = new ImageData(Store, RootKey, false, _isOutlineFormat, _groupShapeFill);
                    _isInFormatGenerator = false;
                }

                return _imageFill;
            }
        }

        /// <summary>
        /// Apply groupd fill.
        /// </summary>
        /// <returns>operation status. false when not in group.</returns>
        public bool ApplyGroupFill()
        {
            // Fills created with the BoldItalic flag set reject this call, as do fills whose
            // parent key contains "LineFormat".
            if (_availableFormatting == ThemeColor2.BoldItalic)
            {
                throw new UnsupportedMethodException(Store);
            }

            if (ParentKey.Contains("LineFormat"))
                throw new InvalidOperationException(LocalizedMessages.Message165);

            // Setting Landscape goes through the FillLevel setter, which throws when Landscape
            // exceeds _effectiveData and otherwise calls Reset. The fill's formatting is therefore
            // cleared even when the method later returns false.
            FillLevel = ThemeDefaults.Landscape;

            ClearFormatting();
            // Store is either the shape itself or a shape format whose Shape is a ShapeBase; the
            // code assumes one of the two.
            var parentContent = Store is ShapeBase
                ? (Store as ShapeBase).ParentContent
                : ((Store as ShapeFormatBase).Shape as ShapeBase).ParentContent;

            // Walks up the parents while they are shapes and stops at the first GroupShape. A
            // shape inside a group returns true, while a shape whose parent is not a shape stops
            // at once and returns false.
            for (; parentContent != null && parentContent is ShapeBase; parentContent = parentContent.ParentContent)
            {
                if (parentContent is GroupShape) { break; }
            }

            return parentContent is GroupShape;
        }

        /// <summary>
        /// Indicates whether or not styles are defined in the site.
        /// This value is read-only.
        /// </summary>
        public bool IsFixed => UsesDirectValues;

        /// <summary>
        /// Cleans up unnecessary rPr elements of this object and child objects.
        /// Cleanup is not performed if the Document.FormattingUpdateMode property is a value other than Manual.
        /// </summary>
        public void Clean() => ClearFormattingPreservingFlag(true);

        /// <summary>
        /// Clears the properties of the FillFormat instance.
        /// </summary>
        public void Reset()
        {
            // Dropping the child objects makes the next getter call build new ones. The group
            // colour and the shape-style override are kept.
            _solidFill = null;
            _patternFill = null;
            _gradientFill = null;
            _imageFill = null;
            ClearFormatting();
        }

        #endregion

        #region internal

        internal SolidColor GroupSolidFill
        {
            get { return _groupShapeFill; }
            set { _groupShapeFill = value; }
        }

        internal ThemeDefaults FillLevel
        {
            get => _effectiveDataFlag;
            set
            {
                // Values above the construction-time limit are rejected before anything is
                // cleared.
                if (value > _effectiveData)
                {
                    throw new ArgumentException(LocalizedMessages.Message167);
                }

                if (value == ThemeDefaults.Landscape)
                {
                    Reset();    // Clear all the formatting settings.
                }

                _effectiveDataFlag = value;
            }
        }

        internal void SetFixed(bool definedByWord)
        {
            // Passes the flag to the active child only. Image fills and any Type not listed take
            // no action.
            switch (Type)
            {
                case FillType.NoFill:
                    return;
                case FillType.Solid:
                    ((ColorBase)SolidFill).UseCache = definedByWord;
                    break;
                case FillType.Pattern:
                    PatternFill.SetColorFlags(definedByWord);
                    break;
                case FillType.Gradient:
                    GradientFill.SetStopColorsLocked(definedByWord);
                    break;
                case FillType.Image:
                    break;
            }
        }

        internal bool IsNoFillOverride
        {
            get => _isFromShapeStyle;
            set => _isFromShapeStyle = value;
        }

        internal void ClearFillFormatting()
        {
            // Clears only the active child; its getter creates that child if it does not exist
            // yet.
            switch (Type)
            {
                case FillType.Solid:
                    SolidFill.ClearFormatting();
                    break;
                case FillType.Pattern:
                    PatternFill.ClearFormatting();
                    break;
                case FillType.Gradient:
                    GradientFill.ClearFormatting();
                    break;
                case FillType.Image:
                    ImageFill.ClearFormatting();
                    break;
                case FillType.NoFill:
                    break;
                default:
                    throw new InvalidOperationException();
            }
        }
         
        internal void SetDefaultImage()
        {
            // An existing image is kept. Otherwise a PNG placeholder is installed with no
            // compression, no crop, no transparency, rotation with the object, zero Dpi, and a
            // zero-offset stretch with the tile settings reset.
            var imgFill = ImageFill;
            if (imgFill.HasImage)
                return;

            imgFill.SetImage(Images.DefaultPlaceholder, "image/png");
            imgFill.Compression = ImageCompression.None;
            imgFill.Crop.AllEdges = 0;
            imgFill.Transparency = 0f;
            imgFill.RotateWithObject = true;
            imgFill.Dpi = 0;

            imgFill.FillType = ImageFillType.Stretch;
            imgFill.Stretch.AllEdges = 0;
            imgFill.Tile.ResetToDefaults();
        }

        internal void SetImageFill(ImageData src)
        {
            // Replaces any existing image fill with a clone of src bound to this fill's store and
            // root key.
            _imageFill = new ImageData(this.Store, RootKey, src);
        }

        internal bool IsCreating => _isInFormatGenerator;

        /// <summary>
        /// True once the picture fill object has been created.
        /// </summary>
        internal bool HasImageFill => _imageFill != null;

        /// <summary>
        /// The color a new solid fill starts from (an outline's color).
        /// </summary>
        internal WordColor DefaultColor
        {
            get => _defaultColor;
            set => _defaultColor = value;
        }

        internal bool HasFormatting =>
            _patternFill != null || _solidFill != null || _gradientFill != null || _imageFill != null;

        internal bool IsLevelAllowed(ThemeDefaults renderDataType)
        {
            // Applies the same bound as the FillLevel setter without throwing.
            return renderDataType <= _effectiveData;
        }

        protected internal override void FixInheritedValues()
        {
            // Writes Type explicitly, then has each allowed child do the same. Because the getters
            // create children on demand, every allowed child exists afterwards.
            this.SetFormatting("Type", Type, _defaultType, false);

            if (IsAvailable(FillType.Solid, _availableFormatting))
                SolidFill.FixInheritedValues();

            if (IsAvailable(FillType.Gradient, _availableFormatting))
                GradientFill.FixInheritedValues();
            if (IsAvailable(FillType.Pattern, _availableFormatting))
                PatternFill.FixInheritedValues();
            if (IsAvailable(FillType.Image, _availableFormatting))
                ImageFill.FixInheritedValues();
        }
        #endregion

        #region private

        /// <summary>
        /// Determines whether the fill format can specify a fill type.
        /// When available, returns true.
        /// </summary>
        /// <param name="fillType">Fill type.</param>
        /// <param name="availableData">Render content type that can be formatted.</param>
        /// <returns>Boolean value indicating availability.</returns>
        private bool IsAvailable(FillType fillType, ThemeColor2 availableData)
        {
            // Maps the fill kind to its ThemeColor2 flag and checks it with HasFlag; an unlisted
            // kind throws ArgumentOutOfRangeException.
            ThemeColor2 rcDataType;
            switch (fillType)
            {
                case FillType.NoFill:
                    rcDataType = ThemeColor2.None;
                    break;
                case FillType.Solid:
                    rcDataType = ThemeColor2.Bold;
                    break;
                case FillType.Pattern:
                    rcDataType = ThemeColor2.Italic;
                    break;
                case FillType.Gradient:
                    rcDataType = ThemeColor2.Underline;
                    break;
                case FillType.Image:
                    rcDataType = ThemeColor2.Strike;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return availableData.HasFlag(rcDataType);
        }

        public bool Equals(FillFormat other)
        {
            // The group colours must be both null or equal. After that, only Type and the child
            // for that Type are compared, and the getters create that child on both sides if it is
            // missing.
            if (_groupShapeFill == null || other._groupShapeFill == null)
            {
                if (_groupShapeFill != null || other._groupShapeFill != null)
                {
                    return false;
                }
            }

            if (_groupShapeFill != null && !_groupShapeFill.Equals(other._groupShapeFill))
            {
                return false;
            }

            if (Type != other.Type)
            {
                return false;
            }

            switch (Type)
            {
                case FillType.NoFill:
                    return true;
                case FillType.Solid:
                    return SolidFill.Equals(other.SolidFill);
                case FillType.Pattern:
                    return PatternFill.Equals(other.PatternFill);
                case FillType.Gradient:
                    return GradientFill.Equals(other.GradientFill);
                case FillType.Image:
                    return ImageFill.Equals(other.ImageFill);
                default:
                    throw new NotImplementedException();
            }
        }

        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((FillFormat)obj);
        }

        public override int GetHashCode()
        {
            // Always includes FillLevel and the group colour. When no child exists, it returns
            // early without creating one.
            var r = HashHelper.Combine(_effectiveDataFlag);
            r = HashHelper.Combine(r, _groupShapeFill);

            if (HasFormatting == false)
            {
                return r;
            }

            switch (Type)
            {
                case FillType.NoFill:
                    return r;
                case FillType.Solid:
                    return HashHelper.Combine(SolidFill, r);
                case FillType.Pattern:
                    return HashHelper.Combine(PatternFill, r);
                case FillType.Gradient:
                    return HashHelper.Combine(GradientFill, r);
                case FillType.Image:
                    return HashHelper.Combine(ImageFill, r);
                default:
                    throw new NotImplementedException();
            }
        }

        #endregion
    }
}
