/*
 * Exposes one color stop of a gradient brush on one or more shapes as an IColorFormat. The stop is
 * chosen by _index, and isText and isFill choose which brush ColorFormatImpl.GetBrush returns.
 * Getters read only the first shape's stops, with withRef set. Every setter passes its value,
 * boxed, to SetGradientColorInfor, which loops over all shapes and applies the edit named by an
 * UpdateColorInfor value. When a shape has no gradient brush, getters return a default and setters
 * change nothing on that shape.
 */
using System;
using GrapeCity.Core;
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Drawing.Internals
{
    internal sealed class GradientColorFormatImpl : ColorFormatImplBase
    {
        /// <summary>
        /// Names the edit SetGradientColorInfor makes. Each case unboxes the value as a specific
        /// type (SchemeColor, int, double, SchemeThemeColors or short), so the boxed type must
        /// match exactly or the cast throws InvalidCastException; Delete ignores the value.
        /// </summary>
        internal enum UpdateColorInfor
        {
            ARGB,
            Brightness,
            ObjectThemeColor,
            Position,
            TintAndShade,
            Transparency,
            SchemeColor,
            Color,
            Delete
        }
        /// <summary>
        /// Index of the gradient stop this object edits; getters use it directly as an index into
        /// the stop array.
        /// </summary>
        private int _index;
        private Shape[] _shapes;
        private bool _isText;
        private bool _isFill;
        private bool _isForeColor;

        public GradientColorFormatImpl(Shape[] shapes, int index, bool isText, bool isFill, bool isForeColor)
        {
            _shapes = shapes;
            _index = index;
            _isText = isText;
            _isFill = isFill;
            _isForeColor = isForeColor;
        }

        #region helper
        /// <summary>
        /// Each shape is preceded by NotifyUI(false, true). Only when the shape has a
        /// WorksheetDrawing is that drawing's cached painting layout cleared and NotifyUI(true,
        /// true) called.
        /// </summary>
        internal static void SetGradientColorInfor(Shape[] shapes, int colorStopIndex, UpdateColorInfor updateType, bool isText, bool isFill, bool isForeColor, object value)
        {
            Shape firstShape = shapes[0];
            int length = shapes == null ? 0 : shapes.Length;
            for (int j = 0; ; )
            {
                firstShape.NotifyUI(false, true);
                SetGradientColorInfor(firstShape, colorStopIndex, updateType, isText, isFill, isForeColor, value);
                var wd = firstShape.WorksheetDrawing;
                if (wd != null)
                {
                    wd.ClearCachePaintingLayout(firstShape, true, true);
                    firstShape.NotifyUI(true, true);
                }
                if (++j >= length)
                    break;
                firstShape = shapes[j];
            }
        }

        internal static void SetGradientColorInfor(Shape shape, int colorStopIndex, UpdateColorInfor updateType, bool isText, bool isFill, bool isForeColor, object value)
        {
            // The brush is fetched alongside the stops because Delete replaces its whole
            // GradientStops array.
            var gb = ColorFormatImpl.GetBrush(shape, isText, isFill) as GradientBrush;
            var gstops = GetGradientStops(shape, isText, isFill);
            if (gstops == null)
            {
                return;
            }
            double brightness = 0;
            switch (updateType)
            {
                case UpdateColorInfor.Color:
                    gstops[colorStopIndex].stopColor = (SchemeColor)value;
                    break;
                case UpdateColorInfor.ARGB:
                    gstops[colorStopIndex].stopColor = GrapeCity.Core.SchemeColor.CreateArgbColor((int)value);
                    break;
                case UpdateColorInfor.Brightness:
                    brightness = (double)value;
                    // Brightness outside -1 to 1 is ignored. A positive value lightens with lumMod
                    // 1 - b and lumOff b, so 0.4 gives lumMod 0.6 and lumOff 0.4. Zero or a
                    // negative value darkens with lumMod 1 + b and removes any lumOff, so -0.25
                    // gives lumMod 0.75.
                    if (brightness > 1 || brightness < -1)
                    {
                        return;
                    }
                    if (brightness > 0)
                    {
                        gstops[colorStopIndex].stopColor = SetColorTransform(gstops[colorStopIndex].Color, ColorTransformType.LuminanceModulation, 1 - (float)brightness); //lumMod=1-brightness
                        gstops[colorStopIndex].stopColor = SetColorTransform(gstops[colorStopIndex].Color, ColorTransformType.LuminanceOffset, (float)brightness);     //lumOff=brightness
                    }
                    else
                    {
                        gstops[colorStopIndex].stopColor = SetColorTransform(gstops[colorStopIndex].Color, ColorTransformType.LuminanceModulation, (float)(brightness + 1)); //lumMod=1+brightness
                        gstops[colorStopIndex].stopColor = RemoveColorTransform(gstops[colorStopIndex].Color, ColorTransformType.LuminanceOffset);
                    }
                    break;

                case UpdateColorInfor.ObjectThemeColor:
                    // The stop color is replaced by a newly created theme color rather than edited
                    // in place.
                    gstops[colorStopIndex].stopColor = GrapeCity.Core.SchemeColor.CreateThemeColor((SchemeThemeColors)value);
                    break;
                case UpdateColorInfor.Position:
                    brightness = (double)value;
                    if (gstops != null)
                    {
                        gstops[colorStopIndex].Position = brightness;
                    }
                    break;

                case UpdateColorInfor.SchemeColor:
                    short num = (short)value;
                    // value is a palette index into the workbook's Colors, and the stop stores the
                    // RGB found there, not the index; the shape must have a WorksheetDrawing.
                    SchemeColor schemeColor = GrapeCity.Core.SchemeColor.CreateRgbColor(((IWorkbook)shape.WorksheetDrawing.Worksheet.Workbook).Colors[num]);
                    gstops[colorStopIndex].stopColor = schemeColor;
                    break;
                case UpdateColorInfor.TintAndShade:
                    brightness = (double)value;
                    // No range check here: 0.3 gives Tint 0.7, -0.3 gives Shade 0.7, and 0 gives
                    // Shade 1.
                    if (brightness > 0)
                    {
                        gstops[colorStopIndex].stopColor = SetColorTransform(gstops[colorStopIndex].Color, ColorTransformType.Tint, (float)(1 - brightness)); //Tint=1-brightness
                    }
                    else
                    {
                        gstops[colorStopIndex].stopColor = SetColorTransform(gstops[colorStopIndex].Color, ColorTransformType.Shade, (float)(1 + brightness)); //Shade=1+brightness
                    }
                    break;
                case UpdateColorInfor.Transparency:
                    brightness = (double)value;
                    // Transparency t from 0 to 1 becomes alpha 1 - t, so 0.25 gives alpha 0.75;
                    // values outside that range are ignored.
                    if (brightness > 1 || brightness < 0)
                    {
                        return;
                    }
                    brightness = 1 - brightness;
                    var stopColor = gstops[colorStopIndex].stopColor;
                    stopColor.Apply(new ColorTransform(ColorTransformType.Alpha, (float)brightness));
                    gstops[colorStopIndex].stopColor = stopColor;
                    break;
                case UpdateColorInfor.Delete:
                    var stops = gb.Stops;
                    // count is the last stop index, and -1 selects the last stop. Deleting is
                    // refused when only two stops remain or the index is out of range. With four
                    // stops and index 1, stop 0 is copied, then stops 2 and 3 move down to slots 1
                    // and 2.
                    int count = stops.Length - 1;
                    if (colorStopIndex == -1)
                    {
                        colorStopIndex = count;
                    }
                    if (count == 1 || colorStopIndex < 0 || colorStopIndex > count)
                        return;
                    var newStops = new SchemeGradientStop[count];
                    if (colorStopIndex != 0)
                        Array.Copy(stops, 0, newStops, 0, colorStopIndex);
                    if (colorStopIndex != count)
                        Array.Copy(stops, colorStopIndex + 1, newStops, colorStopIndex, count - colorStopIndex);
                    gb.GradientStops = newStops;
                    break;
            }
        }

        /// <summary>
        /// Returns null when the chosen brush is not a GradientBrush, which every caller treats as
        /// nothing to read or change.
        /// </summary>
        internal static SchemeGradientStop[] GetGradientStops(Shape shape, bool isText, bool isFill, bool withRef = false)
        {
            var gb = ColorFormatImpl.GetBrush(shape, isText, isFill, withRef) as GradientBrush;
            if (gb != null)
            {
                return gb.Stops;
            }
            return null;
        }
        #endregion

        public override double Brightness
        {
            get
            {
                // Reads back what the Brightness setter writes: lumMod 0.6 with lumOff 0.4 gives
                // 0.4, and lumMod 0.75 alone gives -0.25. With neither transform it returns 0.
                var gstops = GetGradientStops(_shapes[0], _isText, _isFill, true);
                if (gstops == null)
                {
                    return 0.0;
                }
                double bri = 0;
                // When several transforms exist, the last LuminanceOffset wins; without one, a
                // lumMod-only darkening reads back as m - 1. With a single transform, lumMod m
                // reads back as m - 1.
                var chs = gstops[_index].Color.Transforms;
                if (chs == null || chs.Length == 0)
                {
                    var transform = gstops[_index].Color.Transform;
                    if (transform.ColorTransformType == ColorTransformType.LuminanceOffset)
                    {
                        bri = transform.Amount;
                    }
                    else if (transform.ColorTransformType == ColorTransformType.LuminanceModulation)
                    {
                        bri = transform.Amount - 1;
                    }
                    return bri;
                }
                for (int i = chs.Length - 1; i >= 0; i--)
                {
                    var transform = chs[i];
                    if (transform.ColorTransformType == ColorTransformType.LuminanceOffset)
                    {
                        bri = transform.Amount;
                        break;
                    }
                    else if (transform.ColorTransformType == ColorTransformType.LuminanceModulation)
                    {
                        bri = transform.Amount - 1;
                    }
                }
                return bri;
            }
            set
            {

                SetGradientColorInfor(_shapes, _index, UpdateColorInfor.Brightness, _isText, _isFill, _isForeColor, value);
            }
        }

        public override SchemeThemeColors ObjectThemeColor
        {
            get
            {
                var gstops = GetGradientStops(_shapes[0], _isText, _isFill, true);
                if (gstops == null)
                {
                    return SchemeThemeColors.NotThemeColor;
                }
                var sc = gstops[_index].Color;
                // Only a color in the Theme space reports a theme, read from its first component;
                // any other space gives NotThemeColor.
                if (sc.Space != ColorDefaults.Theme) return SchemeThemeColors.NotThemeColor;
                return (SchemeThemeColors)sc.Component1;
            }
            set
            {

                SetGradientColorInfor(_shapes, _index, UpdateColorInfor.ObjectThemeColor, _isText, _isFill, _isForeColor, value);
            }
        }

        public override SchemeColor Color
        {
            get
            {
                var gstops = GetGradientStops(_shapes[0], _isText, _isFill, true);
                if (gstops == null)
                {
                    return GrapeCity.Core.SchemeColor.Default;
                }
                return gstops[_index].Color;
            }
            set
            {
                SetGradientColorInfor(_shapes, _index, UpdateColorInfor.Color, _isText, _isFill, _isForeColor, value);
            }
        }

        public override GrapeCity.Core.ColorType Type
        {
            get
            {
                var gstops = GetGradientStops(_shapes[0], _isText, _isFill, true);
                if (gstops == null)
                {
                    return GrapeCity.Core.ColorType.Unspecified;
                }
                var colorType = gstops[_index].Color.Space;
                // Hsl and Theme colors report SchemeColor; every other space, including System,
                // reports ARGB.
                if (colorType == ColorDefaults.Hsl || colorType == ColorDefaults.Theme)
                {
                    return GrapeCity.Core.ColorType.SchemeColor;
                }
                else
                {
                    return GrapeCity.Core.ColorType.ARGB;
                }

            }
        }

        public override int ARGB
        {
            get
            {
                var gstops = GetGradientStops(_shapes[0], _isText, _isFill, true);
                if (gstops == null)
                {
                    return 0;
                }
                // Resolves the stop with the first shape's workbook; a System-space color reads as
                // 0.
                return GetRGB(_shapes[0].WorksheetDrawing.Worksheet.Workbook, gstops[_index].Color);
            }
            set
            {

                SetGradientColorInfor(_shapes, _index, UpdateColorInfor.ARGB, _isText, _isFill, _isForeColor, value);
            }
        }

        public override short SchemeColor
        {
            get
            {
                var firstShape = _shapes[0];
                var wb = firstShape.WorksheetDrawing.Worksheet.Workbook;
                var gstops = GetGradientStops(firstShape, _isText, _isFill, true);
                if (gstops == null)
                {
                    return 0;
                }
                var rgb = GetRGB(wb, gstops[_index].Color);
                // Resolves the stop to RGB, then looks that RGB up in the workbook palette through
                // ColorFormatImpl.ColorIndexFromColorPalette.
                return ColorFormatImpl.ColorIndexFromColorPalette(wb, rgb);
            }
            set
            {
                SetGradientColorInfor(_shapes, _index, UpdateColorInfor.SchemeColor, _isText, _isFill, _isForeColor, value);
            }
        }

        public override double TintAndShade
        {
            get
            {
                var gstops = GetGradientStops(_shapes[0], _isText, _isFill, true);
                if (gstops == null)
                {
                    return 0.0;
                }
                double tintAndShade;
                // Tint is checked before Shade, so a stop holding both reports the tint. With
                // neither, GetColorTransform leaves 0, which is returned. Tint 0.7 gives 0.3 and
                // Shade 0.7 gives -0.3.
                if (GetColorTransform(gstops[_index].Color, ColorTransformType.Tint, out tintAndShade))
                {
                    tintAndShade = 1 - tintAndShade; //tint [0,1] -> TintAndShade [-1,0) or (0,1]
                }
                else if (GetColorTransform(gstops[_index].Color, ColorTransformType.Shade, out tintAndShade))
                {
                    tintAndShade = tintAndShade - 1;                                    //Shade [0,1) -> TintAndShade (-1,0)
                }
                return tintAndShade;
            }
            set
            {
                SetGradientColorInfor(_shapes, _index, UpdateColorInfor.TintAndShade, _isText, _isFill, _isForeColor, value);
            }
        }

        public override bool Equals(object obj)
        {
            // Equality and hashing fall through to object, so two instances for the same stop
            // compare unequal.
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return base.ToString();
        }
    }
}
