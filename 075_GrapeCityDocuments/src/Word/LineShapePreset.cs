using System;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a shape preset that can be applied to a <see cref="LineFormat"/>.
    /// </summary>
    public struct LineShapePreset
    {
        /// <summary>
        /// Presets are created only here, inside the library; callers pick one of the static fields
        /// below. Properties have private setters, so a preset cannot change after construction.
        /// </summary>
        internal LineShapePreset(ThemeColorId color, LineDashType dashType, LineEndType headEndType, LineEndType tailEndType)
        {
            Color = color;
            DashType = dashType;
            HeadEndType = headEndType;
            TailEndType = tailEndType;
        }

        /// <summary>
        /// Gets the theme color of the line. 
        /// </summary>
        public ThemeColorId Color { get; private set; }

        /// <summary>
        /// Gets the dash type of the line.
        /// </summary>
        public LineDashType DashType { get; private set; }

        /// <summary>
        /// Gets the head end type of the line. 
        /// </summary>
        public LineEndType HeadEndType { get; private set; }

        /// <summary>
        /// Gets the tail end type of the line. 
        /// </summary>
        public LineEndType TailEndType { get; private set; }

        /// <summary>
        /// Overwrites every line property a preset controls, so the result does not depend on the
        /// line's previous state. Width and join type are not set here and keep whatever values the
        /// line already has.
        /// </summary>
        internal static void ApplyLineFormat(LineFormat line, LineShapePreset preset)
        {
            // Cap, compound type and alignment are fixed to one value for every preset; only
            // colour, dash and the two end types vary between presets.
            line.CapType = LineCapType.Flat;
            line.CompoundType = CompoundLineType.Single;
            line.Alignment = PenAlignment.Center;
            // End width and length are set to Medium on both ends even when the end type is None,
            // so that a later change to an arrow end gets a predictable size.
            line.HeadEnd.Width = LineEndWidth.Medium;
            line.HeadEnd.Length = LineEndLength.Medium;
            line.TailEnd.Width = LineEndWidth.Medium;
            line.TailEnd.Length = LineEndLength.Medium;
            // The theme colour is assigned before the fill type is switched to Solid. Keep both
            // steps: setting the colour alone does not make the outline draw with it.
            line.Fill.SolidFill.ThemeColor = preset.Color;
            line.Fill.Type = FillType.Solid;
            // Dash and end types come last and are the only settings taken from the preset apart
            // from the colour.
            line.DashType = preset.DashType;
            line.HeadEnd.Type = preset.HeadEndType;
            line.TailEnd.Type = preset.TailEndType;
        }

        /// <summary>
        /// Represents the dark1, solid, dash, no ends line format preset.
        /// </summary>
        public readonly static LineShapePreset Dark1ColorSolidDashNoEnds = new LineShapePreset(ThemeColorId.Dark1, LineDashType.Solid, LineEndType.None, LineEndType.None);

        /// <summary>
        /// Represents the accent1, dashed, no ends line format preset.
        /// </summary>

        public readonly static LineShapePreset Accent1ColorDashedNoEnds = new LineShapePreset(ThemeColorId.Accent1, LineDashType.Dash, LineEndType.None, LineEndType.None);

        /// <summary>
        /// Represents the accent2, dashed, no ends line format preset.
        /// </summary>

        public readonly static LineShapePreset Accent2ColorDashedNoEnds = new LineShapePreset(ThemeColorId.Accent2, LineDashType.Dash, LineEndType.None, LineEndType.None);

        /// <summary>
        /// Represents the accent3, dashed, no ends line format preset.
        /// </summary>
        public readonly static LineShapePreset Accent3ColorDashedNoEnds = new LineShapePreset(ThemeColorId.Accent3, LineDashType.Dash, LineEndType.None, LineEndType.None);

        /// <summary>
        /// Represents the accent4, dashed, no ends line format preset.
        /// </summary>
        public readonly static LineShapePreset Accent4ColorDashedNoEnds = new LineShapePreset(ThemeColorId.Accent4, LineDashType.Dash, LineEndType.None, LineEndType.None);

        /// <summary>
        /// Represents the accent5, dashed, no ends line format preset.
        /// </summary>
        public readonly static LineShapePreset Accent5ColorDashedNoEnds = new LineShapePreset(ThemeColorId.Accent5, LineDashType.Dash, LineEndType.None, LineEndType.None);

        /// <summary>
        /// Represents the accent6, dashed, no ends line format preset.
        /// </summary>
        public readonly static LineShapePreset Accent6ColorDashedNoEnds = new LineShapePreset(ThemeColorId.Accent6, LineDashType.Dash, LineEndType.None, LineEndType.None);

        /// <summary>
        /// Represents the dark1, solid, solid, arrow tail line format preset.
        /// </summary>
        public readonly static LineShapePreset Dark1ColorSolidDashArrowTail = new LineShapePreset(ThemeColorId.Dark1, LineDashType.Solid, LineEndType.None, LineEndType.Arrow);

        /// <summary>
        /// Represents the accent1, solid, solid, arrow tail line format preset.
        /// </summary>
        public readonly static LineShapePreset Accent1ColorSolidDashArrowTail = new LineShapePreset(ThemeColorId.Accent1, LineDashType.Solid, LineEndType.None, LineEndType.Arrow);

        /// <summary>
        /// Represents the accent2, solid, solid, arrow tail line format preset.
        /// </summary>
        public readonly static LineShapePreset Accent2ColorSolidDashArrowTail = new LineShapePreset(ThemeColorId.Accent2, LineDashType.Solid, LineEndType.None, LineEndType.Arrow);

        /// <summary>
        /// Represents the accent3, solid, solid, arrow tail line format preset.
        /// </summary>
        public readonly static LineShapePreset Accent3ColorSolidDashArrowTail = new LineShapePreset(ThemeColorId.Accent3, LineDashType.Solid, LineEndType.None, LineEndType.Arrow);

        /// <summary>
        /// Represents the accent4, solid, solid, arrow tail line format preset.
        /// </summary>
        public readonly static LineShapePreset Accent4ColorSolidDashArrowTail = new LineShapePreset(ThemeColorId.Accent4, LineDashType.Solid, LineEndType.None, LineEndType.Arrow);

        /// <summary>
        /// Represents the accent5, solid, solid, arrow tail line format preset.
        /// </summary>
        public readonly static LineShapePreset Accent5ColorSolidDashArrowTail = new LineShapePreset(ThemeColorId.Accent5, LineDashType.Solid, LineEndType.None, LineEndType.Arrow);

        /// <summary>
        /// Represents the accent6, solid, solid, arrow tail line format preset.
        /// </summary>
        public readonly static LineShapePreset Accent6ColorSolidDashArrowTail = new LineShapePreset(ThemeColorId.Accent6, LineDashType.Solid, LineEndType.None, LineEndType.Arrow);

        /// <summary>
        /// Represents the dark1, solid, solid, arrow ends line format preset.
        /// </summary>
        public readonly static LineShapePreset Dark1ColorSolidDashArrowEnds = new LineShapePreset(ThemeColorId.Dark1, LineDashType.Solid, LineEndType.Arrow, LineEndType.Arrow);

        /// <summary>
        /// Represents the accent1, solid, solid, arrow ends line format preset.
        /// </summary>
        public readonly static LineShapePreset Accent1ColorSolidDashArrowEnds = new LineShapePreset(ThemeColorId.Accent1, LineDashType.Solid, LineEndType.Arrow, LineEndType.Arrow);

        /// <summary>
        /// Represents the accent2, solid, solid, arrow ends line format preset.
        /// </summary>
        public readonly static LineShapePreset Accent2ColorSolidDashArrowEnds = new LineShapePreset(ThemeColorId.Accent2, LineDashType.Solid, LineEndType.Arrow, LineEndType.Arrow);

        /// <summary>
        /// Represents the accent3, solid, solid, arrow ends line format preset.
        /// </summary>
        public readonly static LineShapePreset Accent3ColorSolidDashArrowEnds = new LineShapePreset(ThemeColorId.Accent3, LineDashType.Solid, LineEndType.Arrow, LineEndType.Arrow);

        /// <summary>
        /// Represents the accent4, solid, solid, arrow ends line format preset.
        /// </summary>
        public readonly static LineShapePreset Accent4ColorSolidDashArrowEnds = new LineShapePreset(ThemeColorId.Accent4, LineDashType.Solid, LineEndType.Arrow, LineEndType.Arrow);

        /// <summary>
        /// Represents the accent5, solid, solid, arrow ends line format preset.
        /// </summary>
        public readonly static LineShapePreset Accent5ColorSolidDashArrowEnds = new LineShapePreset(ThemeColorId.Accent5, LineDashType.Solid, LineEndType.Arrow, LineEndType.Arrow);

        /// <summary>
        /// Represents the accent6, solid, solid, arrow ends line format preset.
        /// </summary>
        public readonly static LineShapePreset Accent6ColorSolidDashArrowEnds = new LineShapePreset(ThemeColorId.Accent6, LineDashType.Solid, LineEndType.Arrow, LineEndType.Arrow);
    }
}
