/*
 * Models a picture's image fill as formatting kept under a root key in a shared formatting store.
 * It covers crop and stretch extents, tiling, compression, DPI, an effect list and layer
 * adjustments, plus either embedded image bytes or a linked URI. Changing the image content, by
 * assigning Source or BytesHash, first wipes the effect list, image adjustments and web video
 * properties through GetContentTypeMap, so effects must be applied after the image is set. SVG
 * input is rasterized to a PNG that becomes the main image, and the SVG itself is kept in
 * ComplementaryVectorData. Transparency, brightness, contrast and the recolor presets are read
 * from and written to the effect list, while equality and hashing look only at properties that
 * have direct formatting.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    // The spreadsheet engine's effects of these names stand in the global namespace, which outranks this file's usings.
    using CutoutEffect = GrapeCity.Documents.Core.CutoutEffect;
    using GlassEffect = GrapeCity.Documents.Core.GlassEffect;

    public class ImageData : EmbeddedImageData, IDrawingProperties
    {
        internal const string SvgContentType = "image/svg+xml";
        internal const string PngContentType = "image/png";
        internal const int DefaultWidth = 500;
        internal const int DefaultHeight = 500;

        /// <summary>
        /// Lazily created views over the same store. Each shares the image's root key, and Crop and
        /// Stretch add their own sub-key.
        /// </summary>
        EdgeExtent _crop;
        EdgeExtent _stretch;
        TileFill _tile;
        ImageFormatting _imageAdjustments;
        ImageEffectList _effects;
        WebVideoProperties _webVideoProperties;

        /// <summary>
        /// Fixed at construction and handed to the effect list when it is first built, so later
        /// effects all use the same color mapping settings.
        /// </summary>
        private bool _useColorSchemeMapping;
        private SolidColor _forceExportColor;
        private VectorGraphicImageData _complementaryVectorData;

        internal ImageData(
            IFormattingSource2 store,
            string key,
            bool isPictureBullet)
            : this(store, key, isPictureBullet, false, null)
        {
        }

        internal ImageData(
            IFormattingSource2 store,
            string key,
            bool isPictureBullet,
            bool useColorSchemeMapping,
            SolidColor forceExportColor) :
            base(store, key, isPictureBullet)
        {
            this._useColorSchemeMapping = useColorSchemeMapping;
            this._forceExportColor = forceExportColor;
        }

        /// <summary>
        /// Copy constructor. Source is set before the effects are copied on purpose, because the
        /// Source setter clears the effects, adjustments and web video properties; copying in the
        /// other order would wipe what was just copied.
        /// </summary>
        internal ImageData(
            IFormattingSource2 store, 
            string key, 
            ImageData other)
            : base(store, key, other)
        {
            // Drops the Source formatting taken over by the base copy, so that the link only comes
            // back through the setter below with a new Uri built from the original string.
            RemoveDirectFormatting("Source");
            if (null != other.Source)
            {
                Source = new Uri(other.Source.OriginalString);
            }

            // Copies the other image's effect list, layer adjustments and web video settings into
            // this image's store.
            other.Effects.CopyFormattingsTo(Store);
            other.ImageAdjustments.CopyFormattingsTo(Store);
            other.WebVideoProperties.CopyFormattingsTo(Store);

            this._useColorSchemeMapping = other._useColorSchemeMapping;
            this._forceExportColor = other._forceExportColor;
            // The vector data is rebuilt with this image as its owner rather than shared with the
            // source image.
            if (other.ComplementaryVectorData != null)
                ComplementaryVectorData = new VectorGraphicImageData(this, other.ComplementaryVectorData);
        }

        public VectorGraphicImageData ComplementaryVectorData
        {
            get
            {
                return _complementaryVectorData;
            }
            // Before a non-null value is replaced, the old vector data's embedded hash is cleared,
            // which detaches its image bytes. Setting null therefore clears the previous SVG as
            // well.
            internal set
            {
                if (_complementaryVectorData != null)
                {
                    OnComplementaryVectorDataChanging();
                }
                _complementaryVectorData = value;
            }
        }


        public ImageCompression Compression
        {
            get => this.GetPropertyFormatting(ImageCompression.None);
            set => SetPropertyFormatting(value);
        }

        /// <summary>
        /// The extents live under RootKey plus "Crop". That is also the key HasDirectCrop checks,
        /// so a crop only counts as direct once something writes there.
        /// </summary>
        public EdgeExtent Crop => _crop ?? (_crop = new EdgeExtent(Store, ConcateKeys(RootKey, "Crop")));

        [Navigation]
        public EdgeExtent Stretch =>
            _stretch ?? (_stretch = new EdgeExtent(Store, ConcateKeys(RootKey, "Stretch")));

        [Navigation]
        public ImageFillType FillType
        {
            get => this.GetPropertyFormatting(ImageFillType.Stretch);
            set => SetPropertyFormatting(value);
        }

        /// <summary>
        /// Unlike Crop and Stretch, tile settings use RootKey itself with no sub-key.
        /// </summary>
        [Navigation]
        public TileFill Tile => _tile ?? (_tile = new TileFill(Store, RootKey));

        [Navigation]
        public bool RotateWithObject
        {
            get => this.GetPropertyFormatting(true);
            set => SetPropertyFormatting(value);
        }

        [Navigation]
        public uint Dpi
        {
            get => this.GetPropertyFormatting<uint>(0U);
            set => SetPropertyFormatting(value);
        }

        [Navigation]
        public float Transparency
        {
            // Multiplies every AlphaModulation amount into one opacity and returns its complement,
            // rounded to three decimals. For example, amounts 0.5 and 0.8 give an alpha of 0.4 and
            // a transparency of 0.6. With no modulation the result is 0.
            get
            {
                float alpha = 1;
                foreach (var effect in Effects)
                {
                    if (effect is AlphaModulation modulation)
                        alpha *= modulation.Amount;
                }
                return 1 - RoundValue(alpha);
            }
            set
            {
                // Values outside 0 to 1 throw. Otherwise every existing modulation is replaced by
                // a single one, so 0.25 stores an amount of 0.75, and reading it back returns
                // 0.25.
                if (value < 0 || value > 1)
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0, 1, nameof(Transparency)));
                Effects.RemoveAll(e => e.EffectType == ImageEffectType.AlphaModulation);
                Effects.AddAlphaModulation(1 - value);
            }
        }

        public float Brightness
        {
            get
            {
                // A brightness/contrast layer adjustment takes priority over a Luminance effect.
                // If neither exists the result is 0.
                if (ImageAdjustments.LayerEffects.FirstOrDefault(d => d.Category == EffectKind.BrightnessContrast2) is ChalkEffect luminance)
                    return luminance.Brightness;

                if (Effects.FirstOrDefault(a => a.EffectType == ImageEffectType.Luminance) is Luminance lum)
                    return lum.Brightness;

                return 0f;
            }
            set
            {
                if (value < -1 || value > 1)
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, -1, 1, nameof(Brightness)));

                // The current contrast has to be read before either source is removed, or it would
                // be lost. The setter collapses a layer adjustment and any Luminance effects into
                // one Luminance effect that carries the new brightness and the old contrast.
                var contrast = Contrast;
                ImageAdjustments.LayerEffects.RemoveAll(d => d.Category == EffectKind.BrightnessContrast2);
                Effects.RemoveAll(e => e.EffectType == ImageEffectType.Luminance);
                Effects.AddLuminance(value, contrast);
            }
        }

        public float Contrast
        {
            get
            {
                if (ImageAdjustments.LayerEffects.FirstOrDefault(d => d.Category == EffectKind.BrightnessContrast2) is ChalkEffect luminance)
                    return luminance.Contrast;

                if (Effects.FirstOrDefault(a => a.EffectType == ImageEffectType.Luminance) is Luminance lum)
                    return lum.Contrast;

                return 0f;
            }
            set
            {
                if (value < -1 || value > 1)
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, -1, 1, nameof(Contrast)));

                // Mirror of the Brightness setter: the existing brightness is captured first and
                // written back next to the new contrast.
                var brightness = Brightness;
                ImageAdjustments.LayerEffects.RemoveAll(d => d.Category == EffectKind.BrightnessContrast2);
                Effects.RemoveAll(e => e.EffectType == ImageEffectType.Luminance);
                Effects.AddLuminance(brightness, value);
            }
        }

        /// <summary>
        /// Read-only. Returns the layer adjustment's value, or 6500 when there is none.
        /// </summary>
        public int Temperature
        {
            get
            {
                if (ImageAdjustments.LayerEffects.FirstOrDefault(d => d.Category == EffectKind.ColorTemperature2) is CutoutEffect temperature)
                    return temperature.Temperature;
                return 6500;
            }
        }

        /// <summary>
        /// Read-only. Returns 1 when no saturation layer adjustment exists.
        /// </summary>
        public float Saturation
        {
            get
            {
                if (ImageAdjustments.LayerEffects.FirstOrDefault(d => d.Category == EffectKind.Saturation2) is GlassEffect saturation)
                    return saturation.Amount;
                return 1;
            }
        }


        /// <summary>
        /// Read-only. Returns 0 when no sharpen/soften layer adjustment exists.
        /// </summary>
        public float Sharpness
        {
            get
            {
                if (ImageAdjustments.LayerEffects.FirstOrDefault(d => d.Category == EffectKind.SharpenSoften2) is AmountEffect sharpness)
                    return sharpness.Amount;
                return 0;
            }
        }

        public ImageEffectList Effects => _effects ?? (_effects = new ImageEffectList(Store, RootKey, _useColorSchemeMapping, _forceExportColor));
        #region v5

        public WebVideoProperties WebVideoProperties => _webVideoProperties ?? (_webVideoProperties = new WebVideoProperties(Store, RootKey));

        /// <summary>
        /// True for a link even when no bytes are embedded. For embedded images it depends on a
        /// non-null hash, which the empty-bytes case of SetImage clears.
        /// </summary>
        public override bool HasImage => IsLink || BytesHash != null;

        public bool IsLink => Source != null;

        public bool IsLinkOnly => IsLink && ImageBytes == null;

        public Uri Source
        {
            get => SourceUri;
            set
            {
                GetContentTypeMap();
                SourceUri = value;
                ((IDrawingProperties)this).Name = value != null && value.IsFile ? Path.GetFileName(value.LocalPath) : null;
            }
        }

        /// <summary>
        /// Any previous complementary vector data is dropped first. Null or empty bytes clear the
        /// hash, which through the BytesHash setter also clears the effects, and then return.
        /// </summary>
        public override void SetImage(byte[] bytes, string contentType)
        {
            ComplementaryVectorData = null;
            if (bytes == null || bytes.Length == 0)
            {
                BytesHash = null;
                return;
            }

            // The PNG goes in before the SVG is attached. The BytesHash setter clears the
            // complementary image's hash whenever the main hash is assigned, so attaching the SVG
            // last keeps it intact.
            if (IsSvg(contentType))
            {
                SetPngImage(bytes);
                SetComplementaryImage(bytes, contentType);
            }
            else
            {
                base.SetImage(bytes, contentType);
            }
        }

        public void SetColorTransparent(UserColor color)
        {
            // A color change from the color to itself whose target is fully transparent makes
            // pixels of that color see-through.
            Effects.AddColorChange(color, color).ColorTo.Transparency = 1f;
        }

        public void Recolor(RecolorType type)
        {
            // Existing recolor effects are removed first so that presets replace each other
            // instead of stacking. A type with no case below falls through the switch, and the
            // call then only removes them.
            RemoveRecolorEffect();
            switch (type)
            {
                case RecolorType.Grayscale:
                    Effects.AddGrayscale();
                    break;
                case RecolorType.Sepia:
                    // Sepia is a duotone that runs from black to a tan RGB color, with hue and
                    // luminance adjustments applied to the second color.
                    var d = Effects.AddEffect(ImageEffectType.Duotone) as Duotone;
                    d.Color1.Preset = "black";
                    d.Color2.RGB = Color.FromArgb(255, 0xD9, 0xC3, 0xA5);
                    d.Color2.ColorAdjustments.AddAdjustment(ColorSpace.HueModulation, ColorChannel.Default, 50);
                    d.Color2.ColorAdjustments.AddAdjustment(ColorSpace.Luminance, ColorChannel.First, 180);
                    break;
                case RecolorType.Washout:
                    // Washout is a Luminance effect with brightness 0.7 and contrast -0.7. Because
                    // it is a Luminance effect, Brightness and Contrast read these values back.
                    Effects.AddLuminance(0.7f, -0.7f);
                    break;
                
                case RecolorType.BlackAndWhite25:
                    // The three black-and-white presets differ only in the bi-level threshold.
                    Effects.AddBiLevel(0.25f);
                    break;
                case RecolorType.BlackAndWhite50:
                    Effects.AddBiLevel(0.5f);
                    break;
                case RecolorType.BlackAndWhite75:
                    Effects.AddBiLevel(0.75f);
                    break;
                case RecolorType.Text2Dark:
                    RecolorDarkFor(new UserColor(ThemeColorId.Text2));
                    break;
                case RecolorType.Accent1Dark:
                    RecolorDarkFor(new UserColor(ThemeColorId.Accent1));
                    break;
                case RecolorType.Accent2Dark:
                    RecolorDarkFor(new UserColor(ThemeColorId.Accent2));
                    break;
                case RecolorType.Accent3Dark:
                    RecolorDarkFor(new UserColor(ThemeColorId.Accent3));
                    break;
                case RecolorType.Accent4Dark:
                    RecolorDarkFor(new UserColor(ThemeColorId.Accent4));
                    break;
                case RecolorType.Accent5Dark:
                    RecolorDarkFor(new UserColor(ThemeColorId.Accent5));
                    break;
                case RecolorType.Accent6Dark:
                    RecolorDarkFor(new UserColor(ThemeColorId.Accent6));
                    break;
                case RecolorType.Background2Light:
                    RecolorLightFor(new UserColor(ThemeColorId.Background2));
                    break;
                case RecolorType.Accent1Light:
                    RecolorLightFor(new UserColor(ThemeColorId.Accent1));
                    break;
                case RecolorType.Accent2Light:
                    RecolorLightFor(new UserColor(ThemeColorId.Accent2));
                    break;
                case RecolorType.Accent3Light:
                    RecolorLightFor(new UserColor(ThemeColorId.Accent3));
                    break;
                case RecolorType.Accent4Light:
                    RecolorLightFor(new UserColor(ThemeColorId.Accent4));
                    break;
                case RecolorType.Accent5Light:
                    RecolorLightFor(new UserColor(ThemeColorId.Accent5));
                    break;
                case RecolorType.Accent6Light:
                    RecolorLightFor(new UserColor(ThemeColorId.Accent6));
                    break;
            }
        }

        /// <summary>
        /// Like the Dark presets of Recolor, but for any color the caller supplies.
        /// </summary>
        public void RecolorDark(UserColor color)
        {
            RemoveRecolorEffect();
            RecolorDarkFor(color);
        }

        public void RecolorLight(UserColor color)
        {
            RemoveRecolorEffect();
            RecolorLightFor(color);
        }

        /// <summary>
        /// Writes nothing when there is no image. A link takes precedence over embedded bytes: only
        /// local file links can be read, and any other URI throws NotImplementedException.
        /// </summary>
        public override void Save(Stream stream)
        {
            if (!HasImage)
                return;

            if (!IsLink)
            {
                stream.Write(ImageBytes, 0, ImageBytes.Length);
                return;
            }
            if (!Source.IsFile)
                throw new NotImplementedException(LocalizedMessages.FormatMessage(LocalizedMessages.Message042, null, null, "Save"));

            // The file is read when Save is called, so changes to the linked file after it was
            // linked are picked up.
            using (var file = File.OpenRead(Source.LocalPath))
                file.CopyTo(stream);
        }

        public override void SetImage(Uri uri, string contentType)
        {
            // The base call runs first. Assigning Source afterwards clears the effects and sets
            // the drawing name from the URI.
            base.SetImage(uri, contentType);
            Source = uri;
        }

        public override byte[] ToByteArray()
        {
            if (!HasImage)
                return null;

            // ToArray returns a copy, so callers cannot change the stored bytes through the
            // result.
            if (!IsLink)
                return ImageBytes.ToArray();
            if (!Source.IsFile)
                throw new NotImplementedException(LocalizedMessages.FormatMessage(LocalizedMessages.Message042, null, null, "ToByteArray"));
            return File.ReadAllBytes(Source.LocalPath);
        }

        public override Stream ToStream()
        {
            if (!HasImage)
                return null;

            // For embedded images the MemoryStream wraps the stored array without copying it. For
            // file links the caller owns the open file stream and must dispose it.
            if (!IsLink)
                return new MemoryStream(ImageBytes);
            if (!Source.IsFile)
                throw new NotImplementedException(LocalizedMessages.FormatMessage(LocalizedMessages.Message042, null, null, "ToStream"));
            return File.OpenRead(Source.LocalPath);
        }

        internal void SetComplementaryImage(byte[] bytes, string contentType)
        {
            // The SVG is held by a new vector data object owned by this image. Assigning it first
            // clears any earlier vector data's hash.
            ComplementaryVectorData = new VectorGraphicImageData(this);
            ComplementaryVectorData.EmbeddedImage.SetImage(bytes, contentType);
        }

        internal void SetPngImage(byte[] bytes)
        {
            // Renders the SVG with SvgImageData and stores the resulting PNG bytes as the main
            // image under the PNG content type.
            var svg = new SvgImageData(bytes, null);
            base.SetImage(svg.PngBytes, PngContentType);
        }

        /// <summary>
        /// Resets every setting tied to the current image content. Both Source and BytesHash call
        /// it before they change.
        /// </summary>
        internal void GetContentTypeMap()
        {
            Effects.Clear();
            this.ImageAdjustments.Reset();
            this.WebVideoProperties.Reset();
        }

        internal override string BytesHash
        {
            get => base.BytesHash;
            // Any change of the main image, including setting null, clears the effects and
            // adjustments and detaches the complementary vector image before the new hash is
            // stored.
            set
            {
                GetContentTypeMap();
                OnComplementaryVectorDataChanging();
                base.BytesHash = value;
            }
        }

        internal ImageFormatting ImageAdjustments => _imageAdjustments ?? (_imageAdjustments = new ImageFormatting(Store, RootKey));

        internal bool UseLocalCompression
        {
            get => this.GetPropertyFormatting(true);
            set => SetPropertyFormatting(value);
        }

        internal List<AdjustValueCollection> UnparsedExtensions
        {
            get => this.GetPropertyFormatting<List<AdjustValueCollection>>(null);
            set => SetPropertyFormatting(value);
        }

        internal bool HasDirectCrop => HasDirectFormatting(RootKey, nameof(Crop));

        internal bool HasDirectCompression => HasDirectPropertyFormatting("HasDirectCompression");

        internal bool HasDirectTile => HasDirectFormatting(RootKey, nameof(Tile));

        internal bool HasDirectStretch => HasDirectFormatting(RootKey, nameof(Stretch));

        internal bool HasDirectImageAdjustments => HasDirectFormatting(RootKey, "ImageLayer");

        internal bool HasDirectDpi => HasDirectPropertyFormatting("HasDirectDpi");

        internal bool HasDirectRotateWithObject => HasDirectPropertyFormatting("HasDirectRotateWithObject");

        internal bool HasDirectSource => HasDirectPropertyFormatting("HasDirectSource");

        internal bool HasDirectFillType => HasDirectPropertyFormatting("HasDirectFillType");

        internal bool HasDirectEffects => HasDirectFormatting(RootKey, nameof(Effects));

        internal bool HasDirectUseLocalCompression => HasDirectPropertyFormatting("HasDirectUseLocalCompression");

        internal bool HasDirectWebVideoProperties => HasDirectFormatting(RootKey, nameof(WebVideoProperties));

        /// <summary>
        /// Requires both vector data and an embedded image inside it. A vector data object whose
        /// hash was cleared does not count.
        /// </summary>
        internal bool HasComplementaryImage => ComplementaryVectorData != null && ComplementaryVectorData.EmbeddedImage.HasImage;

        #endregion
        uint IDrawingProperties.ID
        {
            get => this.GetPropertyFormatting<uint>(0U, "ID");
            set => SetPropertyFormatting(value, "ID");
        }

        string IDrawingProperties.Name
        {
            get => this.GetPropertyFormatting<string>(null, "Name");
            set => SetPropertyFormatting(value, "Name");
        }

        string IDrawingProperties.AlternativeText
        {
            get => this.GetPropertyFormatting<string>(null, "AlternativeText");
            set => SetPropertyFormatting(value, "AlternativeText");
        }

        bool IDrawingProperties.Hidden
        {
            get => this.GetPropertyFormatting(false, "Hidden");
            set => SetPropertyFormatting(value, "Hidden");
        }

        string IDrawingProperties.Title
        {
            // In test mode, picture bullets report no title whatever is stored.
            get
            {
                if (BrabeVelDocument.TestMode && IsPictureBullet)
                    return null;
                return this.GetPropertyFormatting<string>(null, "Title");
            }
            set => SetPropertyFormatting(value, "Title");
        }

        AdjustValueCollection IDrawingProperties.Parent
        {
            get => this.GetPropertyFormatting<AdjustValueCollection>(null, "NonVisualDrawingPropertiesExtensionList");
            set => SetPropertyFormatting(value, "NonVisualDrawingPropertiesExtensionList");
        }

        /// <summary>
        /// The hyperlink members apply only when the store is a Picture. Otherwise they give null
        /// or false.
        /// </summary>
        HyperlinkOnAction IDrawingProperties.HyperlinkOnHover => (Store as Picture)?.HyperlinkOnHover;

        HyperlinkOnAction IDrawingProperties.HyperlinkOnClick => (Store as Picture)?.HyperlinkOnClick;

        bool IDrawingProperties.HasHyperlinkOnClick => (Store as Picture)?.HasHyperlinkOnClick ?? false;

        bool IDrawingProperties.HasHyperlinkOnHover => (Store as Picture)?.HasHyperlinkOnHover ?? false;

        /// <summary>
        /// Exact, case-sensitive comparison, so a content type with parameters or different casing
        /// is not treated as SVG.
        /// </summary>
        private bool IsSvg(string contentType)
        {
            if (contentType == SvgContentType)
                return true;
            return false;
        }

        private void OnComplementaryVectorDataChanging()
        {
            // Clearing the old vector image's hash is what detaches it. There is nothing to do
            // when no vector data exists.
            if (_complementaryVectorData == null)
                return;
            _complementaryVectorData.EmbeddedImage.BytesHash = null;
        }

        private void RemoveRecolorEffect()
        {
            // Walks backwards so that Remove(i) only shifts entries that were already visited.
            // Luminance is in the list, so a recolor also resets Brightness and Contrast, while
            // AlphaModulation, and with it Transparency, survives.
            for (int i = Effects.Count - 1; i >= 0; i--)
            {
                switch (Effects[i].EffectType)
                {
                    case ImageEffectType.BiLevel:
                    case ImageEffectType.ColorChange:
                    case ImageEffectType.ColorReplacement:
                    case ImageEffectType.Duotone:
                    case ImageEffectType.Grayscale:
                    case ImageEffectType.Hsl:
                    case ImageEffectType.Luminance:
                    case ImageEffectType.Tint:
                    {
                        Effects.Remove(i);
                        break;
                    }
                }
            }
        }

        private void RecolorDarkFor(UserColor color)
        {
            // Dark variant: a duotone from black to the given color, with hue and luminance
            // adjustments on that color.
            var d = (Duotone)Effects.AddEffect(ImageEffectType.Duotone);
            d.Color1.Preset = "black";
            d.SetColor2(color);
            d.Color2.ColorAdjustments.AddAdjustment(ColorSpace.HueModulation, ColorChannel.Default, 45);
            d.Color2.ColorAdjustments.AddAdjustment(ColorSpace.Luminance, ColorChannel.First, 400);
        }

        private void RecolorLightFor(UserColor color)
        {
            // Light variant: a duotone from the given color, after tint and luminance adjustments,
            // to white.
            var d = (Duotone)Effects.AddEffect(ImageEffectType.Duotone);
            d.SetColor1(color);
            d.Color1.ColorAdjustments.AddAdjustment(ColorSpace.Tint, ColorChannel.Default, 45);
            d.Color1.ColorAdjustments.AddAdjustment(ColorSpace.Luminance, ColorChannel.First, 135);
            d.Color2.Preset = "white";
        }

        /// <summary>
        /// Hides float noise in effect products, for example turning 0.70000005 into 0.7.
        /// </summary>
        private static float RoundValue(float value) => (float)Math.Round(value, 3);

        protected bool Equals(ImageData other)
        {
            // Each property is compared only when it is directly formatted. A property that is
            // direct on one side but not the other makes the images unequal even when the values
            // happen to match.
            if (this.HasDirectCompression != other.HasDirectCompression) return false;
            if (this.HasDirectCompression && !Compression.Equals(other.Compression)) return false;
            if (this.HasDirectCrop != other.HasDirectCrop) return false;
            if (this.HasDirectCrop && !Crop.Equals(other.Crop)) return false;
            if (this.HasDirectStretch != other.HasDirectStretch) return false;
            if (this.HasDirectStretch && !Stretch.Equals(other.Stretch)) return false;
            if (this.HasDirectFillType != other.HasDirectFillType) return false;
            if (this.HasDirectFillType && !FillType.Equals(other.FillType)) return false;
            if (this.HasDirectTile != other.HasDirectTile) return false;
            if (this.HasDirectTile && !Tile.Equals(other.Tile)) return false;
            if (this.HasDirectRotateWithObject != other.HasDirectRotateWithObject) return false;
            if (this.HasDirectRotateWithObject && !RotateWithObject.Equals(other.RotateWithObject)) return false;
            if (this.HasDirectDpi != other.HasDirectDpi) return false;
            if (this.HasDirectDpi && !Dpi.Equals(other.Dpi)) return false;
            if (this.HasDirectEffects != other.HasDirectEffects) return false;
            if (this.HasDirectEffects && !Effects.Equals(other.Effects)) return false;
            if (this.HasDirectWebVideoProperties != other.HasDirectWebVideoProperties) return false;
            if (this.HasDirectWebVideoProperties && !WebVideoProperties.Equals(other.WebVideoProperties)) return false;
            if (this.HasDirectSource != other.HasDirectSource) return false;
            if (this.HasDirectSource && !Source.Equals(other.Source)) return false;
            if (this.HasDirectImageAdjustments != other.HasDirectImageAdjustments) return false;
            if (this.HasDirectImageAdjustments && !ImageAdjustments.Equals(other.ImageAdjustments)) return false;
            if (this.HasDirectUseLocalCompression != other.HasDirectUseLocalCompression) return false;
            if (this.HasDirectUseLocalCompression && !UseLocalCompression.Equals(other.UseLocalCompression)) return false;
            return base.Equals(other);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((ImageData) obj);
        }

        public override int GetHashCode()
        {
            // Mixes in exactly the properties Equals compares, under the same direct-formatting
            // checks, so equal images give equal hashes.
            int temp = 0;
            if (this.HasDirectCompression)
                temp = HashHelper.Combine(Compression, temp);
            if (this.HasDirectCrop)
                temp = HashHelper.Combine(Crop, temp);
            if (this.HasDirectStretch)
                temp = HashHelper.Combine(Stretch, temp);
            if (this.HasDirectFillType)
                temp = HashHelper.Combine(FillType, temp);
            if (this.HasDirectTile)
                temp = HashHelper.Combine(Tile, temp);
            if (this.HasDirectRotateWithObject)
                temp = HashHelper.Combine(RotateWithObject, temp);
            if (this.HasDirectDpi)
                temp = HashHelper.Combine(Dpi, temp);
            if (this.HasDirectEffects)
                temp = HashHelper.Combine(Effects, temp);
            if (this.HasDirectWebVideoProperties)
                temp = HashHelper.Combine(WebVideoProperties, temp);
            if (this.HasDirectSource)
                temp = HashHelper.Combine(Source, temp);
            if (this.HasDirectImageAdjustments)
                temp = HashHelper.Combine(ImageAdjustments, temp);
            if (this.HasDirectUseLocalCompression)
                temp = HashHelper.Combine(UseLocalCompression, temp);
            return HashHelper.Combine(temp, base.GetHashCode());
        }
    }
}
