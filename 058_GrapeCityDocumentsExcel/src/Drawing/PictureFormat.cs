using System;
using System.Linq;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// The image of a picture shape, a picture fill or a texture fill (the DrawingML blipFill).
    /// Settings that were not set on this format come from the parent format (a group's picture
    /// format, or the parent fill's), as PictureFormatFlags marks them.
    /// </summary>
    internal class PictureFormat : IExtendedPictureFormat
    {
        // The bitmaps of the imaging library take this key; none is set (evaluation mode).
        internal static string LicenseKey;

        private const string CameraToolUri = "{84589F7E-364E-4C9E-8A38-B11213B215E9}";

        private readonly PictureFillKind kind;
        private PictureFormatFlags flags;
        private ChartDataPoint model;
        private byte[] imageData;
        private ImageType type;
        private string url;
        private string reference;
        private ITableBinding link;
        private double brightness = 0.5;
        private double contrast = 0.5;
        private PictureColorType colorType = PictureColorType.Automatic;
        private double transparency;
        private bool transparentBackground;
        private bool textureTiled;
        // srcRect: the parts of the picture cut off at each edge, as fractions of its size.
        private double cropLeft, cropTop, cropRight, cropBottom;
        private PictureCrop crop;

        public PictureFormat(PictureFillKind kind, PictureFormat parent)
        {
            this.kind = kind;
            Parent = parent;
        }

        public PictureFormat Parent { get; set; }

        /// <summary>
        /// The shape or fill container whose box shows the picture.
        /// </summary>
        public IContainer Shape { get; set; }

        public PictureFillKind Kind => kind;

        public bool HasPictureEffects { get; set; }

        public ImageLayout Layout { get; set; } = ImageLayout.Stretch;

        /// <summary>
        /// Corner radius, in points, of a background picture.
        /// </summary>
        public int Index { get; set; }

        public string AltText { get; set; }

        public string Description { get; set; }

        private bool IsSet(PictureFormatFlags flag) => (flags & flag) != 0 || Parent == null;

        public byte[] ImageData => IsSet(PictureFormatFlags.PictureFill) ? imageData : Parent.ImageData;

        public byte[] Fill
        {
            get => ImageData;
            set
            {
                imageData = value;
                flags |= PictureFormatFlags.PictureFill;
            }
        }

        public ImageType Type => IsSet(PictureFormatFlags.PicType) ? type : Parent.Type;

        public ImageType PictureType => Type;

        /// <summary>
        /// The address of a linked (not embedded) image.
        /// </summary>
        public string Url
        {
            get => url;
            set => url = value;
        }

        /// <summary>
        /// The range a camera picture mirrors; the sheet watches it while the picture stands.
        /// </summary>
        public string Reference
        {
            get => reference;
            set
            {
                ReleaseFormulaLink();
                reference = value;
                if (!string.IsNullOrEmpty(value) && Shape is ShapeBase shape && shape.OwnerSheet != null)
                    link = shape.OwnerSheet.CreateWatch(value, 0, 0, false, false);
            }
        }

        public void ReleaseFormulaLink()
        {
            if (link != null && Shape is ShapeBase shape && shape.OwnerSheet != null)
                shape.OwnerSheet.RemoveWatch(link);
            link = null;
        }

        /// <summary>
        /// A picture fill draws only when it holds an image.
        /// </summary>
        public bool AllowsFillValue => ImageData != null && ImageData.Length != 0;

        public bool TextureTiled
        {
            get => IsSet(PictureFormatFlags.TextureTile) ? textureTiled : Parent.TextureTiled;
            set
            {
                textureTiled = value;
                flags |= PictureFormatFlags.TextureTile;
            }
        }

        public double Brightness
        {
            get => IsSet(PictureFormatFlags.Brightness) ? brightness : Parent.Brightness;
            set
            {
                if (value < 0 || value > 1)
                    throw new ArgumentOutOfRangeException(nameof(value));
                brightness = value;
                flags |= PictureFormatFlags.Brightness;
            }
        }

        public double Contrast
        {
            get => IsSet(PictureFormatFlags.Contrast) ? contrast : Parent.Contrast;
            set
            {
                if (value < 0 || value > 1)
                    throw new ArgumentOutOfRangeException(nameof(value));
                contrast = value;
                flags |= PictureFormatFlags.Contrast;
            }
        }

        /// <summary>
        /// Watermark is the brightness 0.85 / contrast 0.15 pair; Automatic puts both back to 0.5.
        /// </summary>
        public PictureColorType ColorType
        {
            get => IsSet(PictureFormatFlags.ColorType) ? colorType : Parent.ColorType;
            set
            {
                if (value == PictureColorType.Mixed)
                    throw new ArgumentException(nameof(value));
                colorType = value;
                flags |= PictureFormatFlags.ColorType;
                if (value == PictureColorType.Watermark)
                {
                    Brightness = 0.85;
                    Contrast = 0.15;
                }
                else if (value == PictureColorType.Automatic)
                {
                    Brightness = 0.5;
                    Contrast = 0.5;
                }
            }
        }

        public double Transparency
        {
            get => IsSet(PictureFormatFlags.TransparencyColor) ? transparency : Parent.Transparency;
            set
            {
                if (value < 0 || value > 1)
                    throw new ArgumentOutOfRangeException(nameof(value));
                transparency = value;
                flags |= PictureFormatFlags.TransparencyColor;
            }
        }

        public bool TransparentBackground
        {
            get => IsSet(PictureFormatFlags.TransparentBackground) ? transparentBackground : Parent.TransparentBackground;
            set => SetTransparentBackground(value);
        }

        public void SetTransparentBackground(bool value)
        {
            transparentBackground = value;
            flags |= PictureFormatFlags.TransparentBackground;
        }

        public ICrop Crop => crop ?? (crop = new PictureCrop(this));

        // Crop sides in points of the uncropped picture.
        public double CropLeft { get => cropLeft * FullWidth; set => SetCrop(ref cropLeft, value, FullWidth, cropRight); }
        public double CropRight { get => cropRight * FullWidth; set => SetCrop(ref cropRight, value, FullWidth, cropLeft); }
        public double CropTop { get => cropTop * FullHeight; set => SetCrop(ref cropTop, value, FullHeight, cropBottom); }
        public double CropBottom { get => cropBottom * FullHeight; set => SetCrop(ref cropBottom, value, FullHeight, cropTop); }

        private static void SetCrop(ref double side, double points, double full, double other)
        {
            double fraction = full > 0 ? points / full : 0;
            if (fraction < 0 || fraction + other >= 1)
                throw new ArgumentOutOfRangeException(nameof(points));
            side = fraction;
        }

        // The uncropped picture's size: the box shows the part left after the crop.
        private double FullWidth => crop != null && crop.PictureWidthSet ? crop.PictureWidthValue : (Shape?.Width ?? 0) / (1 - cropLeft - cropRight);

        private double FullHeight => crop != null && crop.PictureHeightSet ? crop.PictureHeightValue : (Shape?.Height ?? 0) / (1 - cropTop - cropBottom);

        /// <summary>
        /// Where the uncropped picture starts and how big it is, in the box's own units, relative
        /// to the box's top-left corner.
        /// </summary>
        public double GetCropOffsetX() => -cropLeft * GetCropWidthRatio();

        public double GetCropOffsetY() => -cropTop * GetCropHeightRatio();

        public double GetCropWidthRatio() => (Shape?.Width ?? 0) / (1 - cropLeft - cropRight);

        public double GetCropHeightRatio() => (Shape?.Height ?? 0) / (1 - cropTop - cropBottom);

        public void SetImage(byte[] data, ImageType imageType, PictureFillKind fillKind)
        {
            Fill = data;
            type = imageType;
            flags |= PictureFormatFlags.PicType | PictureFormatFlags.PictureFormatType;
            if (fillKind == PictureFillKind.TextureFill)
                TextureTiled = true;
        }

        /// <summary>
        /// An embedded image replaces a linked one.
        /// </summary>
        public void ClearSource()
        {
            url = null;
        }

        /// <summary>
        /// Hands the box this format shows in to the format that replaces it.
        /// </summary>
        public void HandOver(PictureFormat replacement)
        {
            if (replacement != null && replacement.Shape == null)
                replacement.Shape = Shape;
        }

        /// <summary>
        /// True when the format holds anything to write.
        /// </summary>
        public bool Validate(bool deep)
        {
            if (flags != 0 || !string.IsNullOrEmpty(url) || !string.IsNullOrEmpty(reference))
                return true;
            return deep && Parent != null && Parent.Validate(deep);
        }

        public static CellReference EvaluateFormula(DrawingContext sheet, string formula)
        {
            var ranges = sheet.Evaluate(formula) as System.Collections.Generic.List<CellReference>;
            if (ranges == null || ranges.Count == 0)
                throw new ArgumentException(formula, nameof(formula));
            return ranges[0];
        }

        /// <summary>
        /// Reads a blipFill: the image (or its link), the crop, tiling and the colour effects.
        /// </summary>
        public void Apply(ChartDataPoint point, WorkbookContext3 context)
        {
            model = point;
            if (point == null)
                return;
            ChartFormatting blip = point.Details;
            if (blip != null)
            {
                if (blip.Image != null && blip.Image.Bytes != null)
                    SetImage(blip.Image.Bytes, ChartTypeHelper.FromModelImageType(blip.Image.Format), kind);
                if (!string.IsNullOrEmpty(blip.Caption))
                    url = blip.Caption;
                if (blip.Options != null)
                    ColorType = PictureColorType.Grayscale;
                else if (blip.ErrorBar != null)
                    ColorType = PictureColorType.BlackAndWhite;
                if (blip.Padding != null)
                {
                    // lum: bright and contrast in 1/1000 percent, 0 = unchanged (0.5).
                    Brightness = 0.5 + (blip.Padding.Top?.Value ?? 0) / 200000.0;
                    Contrast = 0.5 + (blip.Padding.Bottom?.Value ?? 0) / 200000.0;
                    if (blip.Options == null && blip.ErrorBar == null && Math.Abs(Brightness - 0.85) < 1e-6 && Math.Abs(Contrast - 0.15) < 1e-6)
                    {
                        colorType = PictureColorType.Watermark;
                        flags |= PictureFormatFlags.ColorType;
                    }
                }
                if (blip.Marker != null && blip.Marker.Limits != null && kind == PictureFillKind.PictureShape)
                    Transparency = 1.0 - blip.Marker.Limits.Value / 100000.0;
            }
            if (point.Fill3 != null)
                ApplyCropModel(point.Fill3);
            if (point.Layout != null)
                TextureTiled = true;
        }

        /// <summary>
        /// Takes the crop from a srcRect (each edge in 1/1000 of a percent of the picture).
        /// </summary>
        public void ApplyCropModel(EdgeValues rect)
        {
            cropLeft = (rect.Left?.Value ?? 0) / 100000.0;
            cropTop = (rect.Top?.Value ?? 0) / 100000.0;
            cropRight = (rect.Right?.Value ?? 0) / 100000.0;
            cropBottom = (rect.Bottom?.Value ?? 0) / 100000.0;
        }

        /// <summary>
        /// Writes the blipFill. With reuse, the model read last is changed in place (its unknown
        /// parts stay); otherwise a copy is written.
        /// </summary>
        public ChartDataPoint Create(WorkbookContext3 context, bool reuse)
        {
            ChartDataPoint point = model == null ? new ChartDataPoint() : reuse ? model : model.Clone();
            ChartFormatting blip = point.Details ?? new ChartFormatting();
            point.Details = blip;
            byte[] data = ImageData;
            if (data != null && data.Length != 0)
                blip.Image = new OOModels.ImageData { Bytes = data, Format = ChartTypeHelper.ToModelImageType(Type) };
            blip.Caption = url ?? "";
            PictureColorType color = ColorType;
            blip.Options = color == PictureColorType.Grayscale ? (blip.Options ?? new PlaceholderOptions()) : null;
            blip.ErrorBar = color == PictureColorType.BlackAndWhite
                ? new ShapeGroupData { Limits = new OoIntSettingD { Value = 50000 } }
                : null;
            double bright = Brightness, contr = Contrast;
            if (Math.Abs(bright - 0.5) > 1e-9 || Math.Abs(contr - 0.5) > 1e-9)
            {
                blip.Padding = new OOModels.PaddingOptions
                {
                    Top = new OoIntSettingD { Value = (int)Math.Round((bright - 0.5) * 200000.0) },
                    Bottom = new OoIntSettingD { Value = (int)Math.Round((contr - 0.5) * 200000.0) }
                };
            }
            else
            {
                blip.Padding = null;
            }
            if (kind == PictureFillKind.PictureShape)
            {
                double alpha = Transparency;
                blip.Marker = alpha > 0 ? new ShapeRenderOptions { Limits = new OoIntSettingD { Value = (int)((1.0 - alpha) * 100000.0) } } : null;
            }
            if (cropLeft != 0 || cropTop != 0 || cropRight != 0 || cropBottom != 0)
            {
                point.Fill3 = new EdgeValues
                {
                    Left = new OoIntSettingD { Value = (int)Math.Round(cropLeft * 100000.0) },
                    Top = new OoIntSettingD { Value = (int)Math.Round(cropTop * 100000.0) },
                    Right = new OoIntSettingD { Value = (int)Math.Round(cropRight * 100000.0) },
                    Bottom = new OoIntSettingD { Value = (int)Math.Round(cropBottom * 100000.0) }
                };
            }
            else
            {
                point.Fill3 = null;
            }
            if (!TextureTiled && point.Geometry == null)
                point.Geometry = new PlotAreaOptions { Fill = new EdgeValues() };
            return point;
        }

        /// <summary>
        /// A linked (camera) picture keeps its range in the cameraTool extension of its
        /// non-visual picture properties.
        /// </summary>
        public void ApplyLinkModel(ChartAxisOptions properties)
        {
            var camera = properties?.Color?.Items?.OfType<OoTransformModel>().FirstOrDefault();
            if (camera?.Transform != null && !string.IsNullOrEmpty(camera.Transform.Name))
                Reference = camera.Transform.Name;
        }

        public void WriteLinkModel(ChartAxisOptions properties)
        {
            if (properties == null)
                return;
            var camera = properties.Color?.Items?.OfType<OoTransformModel>().FirstOrDefault();
            if (string.IsNullOrEmpty(reference))
            {
                if (camera != null)
                    properties.Color.Items.Remove(camera);
                return;
            }
            if (camera == null)
            {
                if (properties.Color == null)
                    properties.Color = new ShapeItemList();
                if (properties.Color.Items == null)
                    properties.Color.Items = new System.Collections.Generic.List<OoModelBase>();
                camera = new OoTransformModel { ClassId = CameraToolUri };
                properties.Color.Items.Add(camera);
            }
            camera.Transform = camera.Transform ?? new ShapeNameInfo();
            camera.Transform.Name = reference;
        }

        /// <summary>
        /// The crop as the picture's size and offset and the box's place, in points.
        /// </summary>
        private class PictureCrop : ICrop
        {
            private readonly PictureFormat owner;
            internal bool PictureWidthSet, PictureHeightSet;
            internal double PictureWidthValue, PictureHeightValue;

            public PictureCrop(PictureFormat owner)
            {
                this.owner = owner;
            }

            public double PictureWidth
            {
                get => owner.FullWidth;
                set { PictureWidthValue = value; PictureWidthSet = true; }
            }

            public double PictureHeight
            {
                get => owner.FullHeight;
                set { PictureHeightValue = value; PictureHeightSet = true; }
            }

            // The picture's centre relative to the box's centre.
            public double PictureOffsetX
            {
                get => owner.FullWidth * (owner.cropRight - owner.cropLeft) / 2;
                set => Shift(ref owner.cropLeft, ref owner.cropRight, value, owner.FullWidth);
            }

            public double PictureOffsetY
            {
                get => owner.FullHeight * (owner.cropBottom - owner.cropTop) / 2;
                set => Shift(ref owner.cropTop, ref owner.cropBottom, value, owner.FullHeight);
            }

            private static void Shift(ref double first, ref double second, double offset, double full)
            {
                if (full <= 0)
                    return;
                double delta = offset / full - (second - first) / 2;
                first -= delta;
                second += delta;
            }

            public double ShapeLeft { get => owner.Shape?.Left ?? 0; set { if (owner.Shape != null) owner.Shape.Left = value; } }
            public double ShapeTop { get => owner.Shape?.Top ?? 0; set { if (owner.Shape != null) owner.Shape.Top = value; } }
            public double ShapeWidth { get => owner.Shape?.Width ?? 0; set { if (owner.Shape != null) owner.Shape.Width = value; } }
            public double ShapeHeight { get => owner.Shape?.Height ?? 0; set { if (owner.Shape != null) owner.Shape.Height = value; } }
        }
    }
}
