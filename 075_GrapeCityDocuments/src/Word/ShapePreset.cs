using System;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Core;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a shape preset that can be applied to a <see cref="FillFormat"/>.
    /// </summary>
    public struct ShapePreset
    {
        internal ShapePreset(ThemeColorId fillColor, ThemeColorId lineColor, ShapePresetFillType fillType = ShapePresetFillType.SolidColor, float fillTransparency = 0)
        {
            FillColor = fillColor;
            LineColor = lineColor;
            FillType = fillType;
            FillTransparency = fillTransparency;
        }

        /// <summary>
        /// Gets the fill color of the shape. 
        /// </summary>
        public ThemeColorId FillColor { get; private set; }

        /// <summary>
        /// Gets the fill type of the shape. 
        /// </summary>
        public ShapePresetFillType FillType { get; private set; }

        /// <summary>
        /// Gets the fill transparency of the shape. 
        /// </summary>
        public float FillTransparency { get; private set; }

        /// <summary>
        /// Gets the line color of the shape. 
        /// </summary>
        public ThemeColorId LineColor { get; private set; }

        /// <summary>
        /// Resets the fill to theme defaults and clears any existing formatting before applying the
        /// preset. Because of this, a gradient preset never inherits stops from an earlier
        /// gradient, and a solid preset never keeps an old transparency.
        /// </summary>
        internal static void ApplyFillPreset(FillFormat fill, ShapePreset preset)
        {
            // The reset has to happen before ClearFormatting and before any stop or colour is
            // added; otherwise the new settings would be layered over whatever the fill held
            // before.
            fill.FillLevel = ThemeDefaults.Default;
            fill.ClearFormatting();
            if (preset.FillType == ShapePresetFillType.SolidColor)
            {
                FillSolid(fill, preset.FillColor, preset.FillTransparency);
            }
            else //decreasing saturation
            {
                FillDecreasingSaturation(fill, preset.FillColor);
            }
        }

        /// <summary>
        /// None as the line colour means the outline is hidden (NoFill); it does not mean "leave
        /// the outline unchanged". Formatting is always cleared first.
        /// </summary>
        internal static void ApplyLineColor(LineFormat line, ThemeColorId lineColor)
        {
            line.ClearFormatting();
            if (lineColor != ThemeColorId.None)
            {
                FillLineSolid(line, lineColor);
            }
            else
            {
                line.Fill.Type = GrapeCity.Documents.Word.FillType.NoFill;
            }
        }

        /// <summary>
        /// A None theme colour turns the fill off and returns early, so neither colour nor
        /// transparency is written. This is how the NoFill presets work.
        /// </summary>
        private static void FillSolid(FillFormat fill, ThemeColorId themeColor, float transparency = 0)
        {
            if (themeColor == ThemeColorId.None)
            {
                fill.Type = GrapeCity.Documents.Word.FillType.NoFill;
                return;
            }
            fill.Type = GrapeCity.Documents.Word.FillType.Solid;
            fill.SolidFill.ThemeColor = themeColor;
            // A transparency of zero is not written, which leaves the value that ClearFormatting
            // produced. For example, 0.5 (the semi-transparent presets) is stored, while 0 is
            // skipped.
            if (transparency != 0)
            {
                fill.SolidFill.Transparency = transparency;
            }
        }

        /// <summary>
        /// Builds a three-stop linear gradient from a single theme colour by changing its luminance
        /// at each stop. Positions are percentages along the gradient: 0, 48 and 100. The stops are
        /// added to a fill that ApplyFillPreset has just cleared.
        /// </summary>
        private static void FillDecreasingSaturation(FillFormat fill, ThemeColorId themeColor)
        {
            var gs = fill.GradientFill;
            var gs1 = gs.Stops.Add(themeColor, 0f);
            // First stop: luminance modulated to 67, with no offset, giving the darkest end.
            gs1.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.LuminanceModulation, 67);
            var gs2 = gs.Stops.Add(themeColor, 48f);
            // Middle stop at 48: modulation 97 plus offset 3, which keeps it close to the base
            // colour.
            gs2.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.LuminanceModulation, 97);
            gs2.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.LuminanceOffset, 3);
            var gs3 = gs.Stops.Add(themeColor, 100f);
            // Last stop: modulation 60 plus offset 40, which lightens it the most. For example,
            // with these values a base luminance of 50 gives 50 × 0.60 + 40 = 70.
            gs3.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.LuminanceModulation, 60);
            gs3.Color.ColorAdjustments.AddAdjustment(ColorSpace.Hsl, ColorChannel.LuminanceOffset, 40);
            // With an angle of 270 the gradient runs vertically, with stop 0 at one end and stop
            // 100 at the other.
            gs.Angle = 270;
            gs.Type = GradientType.Linear;
            var r = gs.TileRectangle;
            // The fill type is set only after the stops, angle and gradient type are in place, so
            // the fill becomes a gradient only once it is complete.
            fill.Type = GrapeCity.Documents.Word.FillType.Gradient;
        }

        /// <summary>
        /// Gives the outline a solid colour and a fixed 0.75 width, flat caps, round joins and
        /// centred alignment. Only the head end is set here; the tail end keeps its value after
        /// ClearFormatting.
        /// </summary>
        private static void FillLineSolid(LineFormat line, ThemeColorId themeColor)
        {
            // No transparency is passed, so outlines are always opaque, whatever FillTransparency
            // the preset carries.
            FillSolid(line.Fill, themeColor);
            line.Width = 0.75f;
            line.CapType = LineCapType.Flat;
            line.CompoundType = CompoundLineType.Single;
            line.Alignment = PenAlignment.Center;
            line.JoinType = LineJoinType.Round;
            line.HeadEnd.Type = LineEndType.None;
            line.HeadEnd.Width = LineEndWidth.Medium;
            line.HeadEnd.Length= LineEndLength.Medium;
        }

        /// <summary>
        /// Represents the no fill, no outline fill format preset.
        /// </summary>
        public readonly static ShapePreset NoFillNoOutline = new ShapePreset(ThemeColorId.None, ThemeColorId.None, ShapePresetFillType.SolidColor, 0);

        /// <summary>
        /// Represents the no fill, solid dark1 outline fill format preset.
        /// </summary>
        public readonly static ShapePreset NoFillSolidDark1Outline = new ShapePreset(ThemeColorId.None, ThemeColorId.Dark1, ShapePresetFillType.SolidColor, 0);

        /// <summary>
        /// Represents the no fill, solid accent1 outline fill format preset.
        /// </summary>

        public readonly static ShapePreset NoFillSolidAccent1Outline = new ShapePreset(ThemeColorId.None, ThemeColorId.Accent1, ShapePresetFillType.SolidColor, 0);

        /// <summary>
        /// Represents the no fill, solid accent2 outline fill format preset.
        /// </summary>
        public readonly static ShapePreset NoFillSolidAccent2Outline = new ShapePreset(ThemeColorId.None, ThemeColorId.Accent2, ShapePresetFillType.SolidColor, 0);

        /// <summary>
        /// Represents the no fill, solid accent3 outline fill format preset.
        /// </summary>
        public readonly static ShapePreset NoFillSolidAccent3Outline = new ShapePreset(ThemeColorId.None, ThemeColorId.Accent3, ShapePresetFillType.SolidColor, 0);

        /// <summary>
        /// Represents the no fill, solid accent4 outline fill format preset.
        /// </summary>
        public readonly static ShapePreset NoFillSolidAccent4Outline = new ShapePreset(ThemeColorId.None, ThemeColorId.Accent4, ShapePresetFillType.SolidColor, 0);

        /// <summary>
        /// Represents the no fill, solid accent5 outline fill format preset.
        /// </summary>
        public readonly static ShapePreset NoFillSolidAccent5Outline = new ShapePreset(ThemeColorId.None, ThemeColorId.Accent5, ShapePresetFillType.SolidColor, 0);

        /// <summary>
        /// Represents the no fill, solid accent6 outline fill format preset.
        /// </summary>
        public readonly static ShapePreset NoFillSolidAccent6Outline = new ShapePreset(ThemeColorId.None, ThemeColorId.Accent6, ShapePresetFillType.SolidColor, 0);

        /// <summary>
        /// Represents the semi transparent, solid dark1, no fill format preset.
        /// </summary>
        public readonly static ShapePreset SemiTransparentSolidDark1FillNoOutline = new ShapePreset(ThemeColorId.Dark1, ThemeColorId.None, ShapePresetFillType.SolidColor, 0.5f);

        /// <summary>
        /// Represents the semi transparent, solid accent1, no fill format preset.
        /// </summary>
        public readonly static ShapePreset SemiTransparentSolidAccent1FillNoOutline = new ShapePreset(ThemeColorId.Accent1, ThemeColorId.None, ShapePresetFillType.SolidColor, 0.5f);

        /// <summary>
        /// Represents the semi transparent, solid accent2, no fill format preset.
        /// </summary>
        public readonly static ShapePreset SemiTransparentSolidAccent2FillNoOutline = new ShapePreset(ThemeColorId.Accent2, ThemeColorId.None, ShapePresetFillType.SolidColor, 0.5f);

        /// <summary>
        /// Represents the semi transparent, solid accent3, no fill format preset.
        /// </summary>
        public readonly static ShapePreset SemiTransparentSolidAccent3FillNoOutline = new ShapePreset(ThemeColorId.Accent3, ThemeColorId.None, ShapePresetFillType.SolidColor, 0.5f);

        /// <summary>
        /// Represents the semi transparent, solid accent4, no fill format preset.
        /// </summary>
        public readonly static ShapePreset SemiTransparentSolidAccent4FillNoOutline = new ShapePreset(ThemeColorId.Accent4, ThemeColorId.None, ShapePresetFillType.SolidColor, 0.5f);

        /// <summary>
        /// Represents the semi transparent, solid accent5, no fill format preset.
        /// </summary>
        public readonly static ShapePreset SemiTransparentSolidAccent5FillNoOutline = new ShapePreset(ThemeColorId.Accent5, ThemeColorId.None, ShapePresetFillType.SolidColor, 0.5f);

        /// <summary>
        /// Represents the semi transparent, solid accent6, no fill format preset.
        /// </summary>
        public readonly static ShapePreset SemiTransparentSolidAccent6FillNoOutline = new ShapePreset(ThemeColorId.Accent6, ThemeColorId.None, ShapePresetFillType.SolidColor, 0.5f);

        /// <summary>
        /// Represents the solid dark1, no fill format preset.
        /// </summary>
        public readonly static ShapePreset SolidDark1FillNoOutline = new ShapePreset(ThemeColorId.Dark1, ThemeColorId.None, ShapePresetFillType.SolidColor);

        /// <summary>
        /// Represents the solid accent1, no fill format preset.
        /// </summary>
        public readonly static ShapePreset SolidAccent1FillNoOutline = new ShapePreset(ThemeColorId.Accent1, ThemeColorId.None, ShapePresetFillType.SolidColor);

        /// <summary>
        /// Represents the solid accent2, no fill format preset.
        /// </summary>
        public readonly static ShapePreset SolidAccent2FillNoOutline = new ShapePreset(ThemeColorId.Accent2, ThemeColorId.None, ShapePresetFillType.SolidColor);

        /// <summary>
        /// Represents the solid accent3, no fill format preset.
        /// </summary>
        public readonly static ShapePreset SolidAccent3FillNoOutline = new ShapePreset(ThemeColorId.Accent3, ThemeColorId.None, ShapePresetFillType.SolidColor);

        /// <summary>
        /// Represents the solid accent4, no fill format preset.
        /// </summary>
        public readonly static ShapePreset SolidAccent4FillNoOutline = new ShapePreset(ThemeColorId.Accent4, ThemeColorId.None, ShapePresetFillType.SolidColor);

        /// <summary>
        /// Represents the solid accent5, no fill format preset.
        /// </summary>
        public readonly static ShapePreset SolidAccent5FillNoOutline = new ShapePreset(ThemeColorId.Accent5, ThemeColorId.None, ShapePresetFillType.SolidColor);

        /// <summary>
        /// Represents the solid accent6, no fill format preset.
        /// </summary>
        public readonly static ShapePreset SolidAccent6FillNoOutline = new ShapePreset(ThemeColorId.Accent6, ThemeColorId.None, ShapePresetFillType.SolidColor);

        /// <summary>
        /// Represents the gradient dark1, no fill format preset.
        /// </summary>
        public readonly static ShapePreset GradientDark1FillNoOutline = new ShapePreset(ThemeColorId.Dark1, ThemeColorId.None, ShapePresetFillType.Gradient);

        /// <summary>
        /// Represents the gradient accent1, no fill format preset.
        /// </summary>
        public readonly static ShapePreset GradientAccent1FillNoOutline = new ShapePreset(ThemeColorId.Accent1, ThemeColorId.None, ShapePresetFillType.Gradient);

        /// <summary>
        /// Represents the gradient accent2, no fill format preset.
        /// </summary>
        public readonly static ShapePreset GradientAccent2FillNoOutline = new ShapePreset(ThemeColorId.Accent2, ThemeColorId.None, ShapePresetFillType.Gradient);

        /// <summary>
        /// Represents the gradient accent3, no fill format preset.
        /// </summary>
        public readonly static ShapePreset GradientAccent3FillNoOutline = new ShapePreset(ThemeColorId.Accent3, ThemeColorId.None, ShapePresetFillType.Gradient);

        /// <summary>
        /// Represents the gradient accent4, no fill format preset.
        /// </summary>
        public readonly static ShapePreset GradientAccent4FillNoOutline = new ShapePreset(ThemeColorId.Accent4, ThemeColorId.None, ShapePresetFillType.Gradient);

        /// <summary>
        /// Represents the gradient accent5, no fill format preset.
        /// </summary>
        public readonly static ShapePreset GradientAccent5FillNoOutline = new ShapePreset(ThemeColorId.Accent5, ThemeColorId.None, ShapePresetFillType.Gradient);

        /// <summary>
        /// Represents the gradient accent6, no fill format preset.
        /// </summary>
        public readonly static ShapePreset GradientAccent6FillNoOutline = new ShapePreset(ThemeColorId.Accent6, ThemeColorId.None, ShapePresetFillType.Gradient);
    }
}
