using System;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// A change of the format of pictures (Picture Format tab): corrections (sharpen, brightness and
    /// contrast), colour (saturation, tone, recolouring), transparency, artistic effects, reset and
    /// replacing the image. Undo puts back each picture's properties and image as they were.
    /// </summary>
    public partial class PictureCommand : Command
    {
        private readonly Shape[] _shapes;
        private readonly System.Action<Shape> _change;
        private Shape.StateData[] _states;
        private Brush[] _images;

        private PictureCommand(IShape[] shapes, System.Action<Shape> change)
            : base(((Shape)shapes[0]).WorksheetDrawing.Worksheet)
        {
            _shapes = Array.ConvertAll(shapes, s => (Shape)s);
            _change = change;
        }

        protected internal override void SaveUndoStateCore()
        {
            _states = Array.ConvertAll(_shapes, s => new Shape.StateData(s));
            _images = Array.ConvertAll(_shapes, s => (s as Picture)?._blipFill?.Clone());
        }

        protected internal override void ExecuteCore(ref CommandResult commandResult, bool redo)
        {
            foreach (Shape shape in _shapes)
                _change(shape);
        }

        public override CommandResult Undo(bool fireEvent = true)
        {
            if (_states == null)
                return CommandResult.Failed;
            for (int i = 0; i < _shapes.Length; i++)
            {
                if (_shapes[i] is Picture picture)
                    picture._blipFill = (ImageBrush)_images[i]?.Clone();
                _states[i].Restore(_shapes[i].WorksheetDrawing, _shapes[i], fireEvent);
            }
            return CommandResult.Succeed;
        }

        private static IPictureEffects Effects(Shape shape) => ((IShapeBase)shape).Fill.PictureEffects;

        /// <summary>Sets the values of the picture's one effect of the type (made when it has none).</summary>
        private static void SetEffect(Shape shape, PictureEffectType type, params object[] values)
        {
            IPictureEffects effects = Effects(shape);
            IPictureEffect effect = null;
            for (int i = 0; i < effects.Count && effect == null; i++)
                if (effects[i].Type == type)
                    effect = effects[i];
            if (effect == null)
                effect = effects.Insert(type);
            for (int i = 0; i < values.Length; i++)
                effect.EffectParameters[i].Value = values[i];
        }

        /// <summary>Whether the effect is an artistic one (a picture holds at most one of these).</summary>
        private static bool IsArtistic(PictureEffectType type)
        {
            switch (type)
            {
                case PictureEffectType.None:
                case PictureEffectType.BackgroundRemoval:
                case PictureEffectType.BrightnessContrast:
                case PictureEffectType.ColorTemperature:
                case PictureEffectType.Saturation:
                case PictureEffectType.SharpenSoften:
                    return false;
                default:
                    return true;
            }
        }

        private static void RemoveArtisticEffects(Shape shape)
        {
            IPictureEffects effects = Effects(shape);
            for (int i = effects.Count - 1; i >= 0; i--)
                if (IsArtistic(effects[i].Type))
                    effects.Delete(i);
        }

        private static PictureCommand ArtisticEffect(IShape picture, PictureEffectType type, params object[] values) =>
            new PictureCommand(new[] { picture }, s =>
            {
                RemoveArtisticEffects(s);
                SetEffect(s, type, values);
            });

        /// <summary>Sharpens (amount above 0) or softens (below 0) the picture, -1 to 1.</summary>
        public static PictureCommand Sharpen(IShape picture, double amount) =>
            new PictureCommand(new[] { picture }, s => SetEffect(s, PictureEffectType.SharpenSoften, amount));

        /// <summary>Sets the picture's brightness and contrast, each -1 to 1 (0 keeps the image's).</summary>
        public static PictureCommand BrightnessContrast(IShape picture, double brightness, double contrast) =>
            new PictureCommand(new[] { picture }, s => SetEffect(s, PictureEffectType.BrightnessContrast, brightness, contrast));

        /// <summary>Sets the picture's colour saturation, 0 (grey) to 4 (1 keeps the image's).</summary>
        public static PictureCommand ColorSaturation(IShape picture, double saturation) =>
            new PictureCommand(new[] { picture }, s => SetEffect(s, PictureEffectType.Saturation, saturation));

        /// <summary>Sets the picture's colour temperature in kelvin, 1500 to 11500.</summary>
        public static PictureCommand ColorTone(IShape picture, int temperature) =>
            new PictureCommand(new[] { picture }, s => SetEffect(s, PictureEffectType.ColorTemperature, temperature));

        /// <summary>Sets the transparency of the picture, 0 (opaque) to 1.</summary>
        public static PictureCommand Transparency(IShape picture, double transparency) =>
            new PictureCommand(new[] { picture }, s => ((IShapeBase)s).Fill.Transparency = transparency);

        public static PictureCommand Blur(IShape picture, int radius) =>
            ArtisticEffect(picture, PictureEffectType.Blur, radius);

        public static PictureCommand FilmGrain(IShape picture, double transparency, int grainSize) =>
            ArtisticEffect(picture, PictureEffectType.FilmGrain, transparency, grainSize);

        public static PictureCommand GlowEdges(IShape picture, double transparency, int smoothness) =>
            ArtisticEffect(picture, PictureEffectType.GlowEdges, transparency, smoothness);

        /// <summary>Takes the picture's artistic effect off.</summary>
        public static PictureCommand ArtisticEffectNone(IShape picture) =>
            new PictureCommand(new[] { picture }, RemoveArtisticEffects);

        /// <summary>Recolours the pictures in the colour (the colour takes the dark parts, white the light ones).</summary>
        public static PictureCommand Recolor(Color color, params IShape[] pictures) =>
            new PictureCommand(pictures, s =>
            {
                Worksheet worksheet = s.WorksheetDrawing.Worksheet;
                ((IShapeBase)s).PictureFormat.Recolor(worksheet.WorkbookSet.ColorManager.ToSchemeColor(worksheet.Workbook, color), false);
            });

        /// <summary>
        /// Recolours the pictures as the gallery's preset: the plain presets by colour type (sepia a
        /// duotone over black), the dark variations a duotone of black and the colour, the light ones of
        /// the colour and white (as UIHelper.GetPictureRecolorPreset reads them back).
        /// </summary>
        public static PictureCommand Recolor(RecolorPreset preset, params IShape[] pictures) =>
            new PictureCommand(pictures, s =>
            {
                IPictureFormat format = ((IShapeBase)s).PictureFormat;
                format.ColorType = PictureColorType.Automatic;
                format.RestoreOriginalColors();
                int index = (int)preset;
                switch (preset)
                {
                    case RecolorPreset.NoRecolor:
                        break;
                    case RecolorPreset.Grayscale:
                        format.ColorType = PictureColorType.Grayscale;
                        break;
                    case RecolorPreset.Washout:
                        format.ColorType = PictureColorType.Watermark;
                        break;
                    case RecolorPreset.BlackWhite25:
                    case RecolorPreset.BlackWhite50:
                    case RecolorPreset.BlackWhite75:
                        format.ColorType = PictureColorType.BlackAndWhite;
                        format.BlackWhiteThreshold = (index - 3) * 0.25;
                        break;
                    case RecolorPreset.Sepia:
                        format.Recolor(GrapeCity.Core.SchemeColor.CreateArgbColor(-2505819), true);
                        break;
                    default:
                        // 7 and 14: text colour 2; 8-13 and 15-20: accents 1-6.
                        if (index >= 7 && index <= 20)
                        {
                            int step = (index - 7) % 7;
                            var theme = step == 0 ? GrapeCity.Core.SchemeThemeColors.Text2 : GrapeCity.Core.SchemeThemeColors.Accent1 + (step - 1);
                            format.Recolor(GrapeCity.Core.SchemeColor.CreateThemeColor(theme), index < 14);
                        }
                        break;
                }
            });

        /// <summary>Replaces the image of the pictures with the file's.</summary>
        public static PictureCommand ReplacePicture(string fileName, params IShape[] pictures) =>
            new PictureCommand(pictures, s => ((IPicture)s).ChangeImage(fileName));

        /// <summary>
        /// The picture styles of the Picture Styles gallery, by their index (0-27). No file holds their names or
        /// formats (the gallery's images and tooltips are resources not in the sources), so they are named by number.
        /// </summary>
        public enum PictureStylePreset
        {
            Style1, Style2, Style3, Style4, Style5, Style6, Style7, Style8, Style9, Style10, Style11, Style12, Style13, Style14,
            Style15, Style16, Style17, Style18, Style19, Style20, Style21, Style22, Style23, Style24, Style25, Style26, Style27, Style28,
        }

        /// <summary>
        /// Gives the pictures the style: the properties a picture style is made of are set back (Picture.
        /// ClearPictureStyles: frame, shadow, glow, soft edges, reflection, rectangle outline). The presets' own
        /// formats are in no file, so no preset adds any: each leaves the pictures unstyled. Other shapes are left.
        /// </summary>
        public static PictureCommand PictureStyle(PictureStylePreset preset, params IShape[] pictures) =>
            new PictureCommand(pictures, s => (s as Picture)?.ClearPictureStyles());

        /// <summary>
        /// Takes the adjustments off the pictures: effects, recolouring, transparency, brightness and
        /// contrast; with all also the cropping (the picture's size).
        /// </summary>
        public static PictureCommand ResetStyle(bool all, params IShape[] pictures) =>
            new PictureCommand(pictures, s =>
            {
                IShapeBase shape = s;
                shape.Fill.PictureEffects.Delete();
                shape.PictureFormat.ColorType = PictureColorType.Automatic;
                shape.PictureFormat.RestoreOriginalColors();
                shape.PictureFormat.Brightness = 0.5;
                shape.PictureFormat.Contrast = 0.5;
                shape.Fill.Transparency = 0;
                if (all)
                {
                    shape.PictureFormat.CropLeft = shape.PictureFormat.CropTop = 0;
                    shape.PictureFormat.CropRight = shape.PictureFormat.CropBottom = 0;
                }
            });
    }
}
