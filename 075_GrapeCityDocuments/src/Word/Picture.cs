using System.Collections.Generic;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a picture: an image in a frame that can have a fill, an outline and effects.
    /// </summary>
    public class Picture : ShapeBase, IBrowsable<Picture>, IShapeFormat
    {
        private ImageData _imageData;
        private FillFormat _fill;
        private LineFormat _line;
        private ShapeEffects _effects;
        private ShapeStyle _style;

        internal Picture(Body body) : base(body)
        {
        }

        /// <summary>
        /// Gets the previous picture in the same body.
        /// </summary>
        [Navigation]
        public Picture Previous => ParentBody.findPreviousContentByDoubleLinkedList<Picture>(Start, null, MarkerType.Start);

        /// <summary>
        /// Gets the next picture in the same body.
        /// </summary>
        [Navigation]
        public Picture Next => ParentBody.findNextContentByDoubleLinkedList<Picture>(Start, null, MarkerType.Start);

        /// <summary>
        /// Gets the image of the picture.
        /// </summary>
        public ImageData ImageData => _imageData ?? (_imageData = new ImageData(this, string.Empty, false));

        /// <summary>
        /// Gets the fill of the picture's frame.
        /// </summary>
        [Navigation]
        public FillFormat Fill
        {
            get
            {
                if (_fill == null)
                {
                    _fill = new FillFormat(FillFormatting, string.Empty, FillType.NoFill, ThemeColor2.h, ThemeDefaults.a, ThemeDefaults.a, System.Drawing.Color.White, false, false, (WordColor)null, true, (string)null);
                    FillFormatting.Fill = _fill;
                }
                return _fill;
            }
        }

        /// <summary>
        /// Gets the outline of the picture.
        /// </summary>
        [Navigation]
        public LineFormat Line
        {
            get
            {
                if (_line == null)
                {
                    _line = new LineFormat(LineFormatting, string.Empty, false, true);
                    LineFormatting.Line = _line;
                }
                return _line;
            }
        }

        /// <summary>
        /// Gets the effects of the picture.
        /// </summary>
        [Navigation]
        public ShapeEffects Effects
        {
            get
            {
                if (_effects == null)
                {
                    _effects = new ShapeEffects(EffectsFormatting, string.Empty, false);
                    EffectsFormatting.Effects = _effects;
                }
                return _effects;
            }
        }

        /// <summary>
        /// Gets the theme references of the picture.
        /// </summary>
        public ShapeStyle Style => _style ?? (_style = new ShapeStyle(this, string.Empty));

        /// <summary>
        /// Gets or sets the geometry of the picture's frame.
        /// </summary>
        public GeometryType GeometryType
        {
            get => formatting.GetPropertyFormatting(GeometryType.Rectangle, nameof(GeometryType));
            set => formatting.SetPropertyFormatting(value, nameof(GeometryType));
        }

        /// <summary>
        /// Applies an effects preset to the picture.
        /// </summary>
        /// <param name="preset">The preset.</param>
        public void ApplyEffectsPreset(ShapeEffectsPreset preset)
        {
            ShapeEffectPresets.ApplyShapePreset(this, preset);
        }

        /// <summary>
        /// Turns and flips the picture as the EXIF orientation of its (JPEG) image asks, so it
        /// shows the way the camera was held.
        /// </summary>
        internal void ApplyImageExifRotation()
        {
            if (!ImageData.HasImage || ImageData.ImageBytes == null)
                return;
            switch (ImageHeader.GetExifOrientation(ImageData.ImageBytes))
            {
                case 2:
                    Rotation.HorizontalFlip = true;
                    break;
                case 3:
                    Rotation.Angle = 180;
                    break;
                case 4:
                    Rotation.VerticalFlip = true;
                    break;
                case 5:
                    Rotation.Angle = 90;
                    Rotation.HorizontalFlip = true;
                    break;
                case 6:
                    Rotation.Angle = 90;
                    break;
                case 7:
                    Rotation.Angle = 270;
                    Rotation.HorizontalFlip = true;
                    break;
                case 8:
                    Rotation.Angle = 270;
                    break;
            }
        }

        /// <summary>
        /// Whether the aspect ratio is kept when the picture is resized (preferRelativeResize).
        /// </summary>
        internal bool PreferRelativeResize
        {
            get => formatting.GetPropertyFormatting(true, nameof(PreferRelativeResize));
            set => formatting.SetPropertyFormatting(value, nameof(PreferRelativeResize));
        }

        internal AdjustValueCollection NonVisualPicturePropertiesExtensionList
        {
            get => formatting.GetPropertyFormatting<AdjustValueCollection>(null, nameof(NonVisualPicturePropertiesExtensionList));
            set => formatting.SetPropertyFormatting(value, nameof(NonVisualPicturePropertiesExtensionList));
        }

        internal AdjustValueCollection PictureLocks
        {
            get => formatting.GetPropertyFormatting<AdjustValueCollection>(null, nameof(PictureLocks));
            set => formatting.SetPropertyFormatting(value, nameof(PictureLocks));
        }

        internal AdjustValueCollection OfficeArtExtensionList
        {
            get => formatting.GetPropertyFormatting<AdjustValueCollection>(null, nameof(OfficeArtExtensionList));
            set => formatting.SetPropertyFormatting(value, nameof(OfficeArtExtensionList));
        }

        internal override ContentKind ContentKind => ContentKind.Picture2;

        internal override ContentObject Clone(Body body)
        {
            var np = new Picture(body);
            np.Copying = true;
            ((IFormattingSource2)this).CopyDirectFormattingTo(np);
            if (_imageData != null)
                np._imageData = new ImageData(np, string.Empty, _imageData);
            if (_fill != null)
            {
                np._fill = new FillFormat(np.FillFormatting, string.Empty, _fill);
                np.FillFormatting.Fill = np._fill;
            }
            if (_line != null)
            {
                np._line = new LineFormat(np.LineFormatting, string.Empty, _line);
                np.LineFormatting.Line = np._line;
            }
            if (_effects != null)
            {
                np._effects = new ShapeEffects(np.EffectsFormatting, string.Empty, _effects);
                np.EffectsFormatting.Effects = np._effects;
            }
            np.Copying = false;
            np.RefreshFormatting(false);
            return np;
        }

        #region IShapeFormat

        bool IShapeFormatBase.IsVisible => _fill != null;

        bool IShapeFormatBase.IsLocked => _effects != null;

        bool IShapeFormat.IsFilled => _line != null;

        bool IShapeFormat.IsClosed => _style != null || HasFormatting(nameof(ShapeStyle));

        AdjustValueCollection IShapeEffectsFormat.Transform
        {
            get => formatting.GetPropertyFormatting<AdjustValueCollection>(null, "ShapePropertiesExtensionList");
            set => formatting.SetPropertyFormatting(value, "ShapePropertiesExtensionList");
        }

        AdjustValueCollection IShapeFormat.Anchor
        {
            get => formatting.GetPropertyFormatting<AdjustValueCollection>(null, "CustomGeometry");
            set => formatting.SetPropertyFormatting(value, "CustomGeometry");
        }

        AdjustValueCollection IShapeFormat.Position
        {
            get => formatting.GetPropertyFormatting<AdjustValueCollection>(null, "PresetGeometryAdjustValueList");
            set => formatting.SetPropertyFormatting(value, "PresetGeometryAdjustValueList");
        }

        List<int> IShapeFormat.AdjustmentValues
        {
            get => formatting.GetPropertyFormatting<List<int>>(null, "AdjustmentValues");
            set => formatting.SetPropertyFormatting(value, "AdjustmentValues");
        }

        #endregion
    }
}
