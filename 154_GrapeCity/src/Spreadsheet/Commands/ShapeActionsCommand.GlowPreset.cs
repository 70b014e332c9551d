namespace GrapeCity.Spreadsheet.Commands
{
    partial class ShapeActionsCommand
    {
        /// <summary>
        /// The glow presets of the shape format gallery: the six accent colours in each of four sizes
        /// (5, 8, 11 and 18 pt). The value gives both: (value - 1) % 6 is the accent, and the sizes run
        /// in blocks of six from 1 on.
        /// </summary>
        public enum ShapeGlowPreset
        {
            None,
            Accent1Point5,
            Accent2Point5,
            Accent3Point5,
            Accent4Point5,
            Accent5Point5,
            Accent6Point5,
            Accent1Point8,
            Accent2Point8,
            Accent3Point8,
            Accent4Point8,
            Accent5Point8,
            Accent6Point8,
            Accent1Point11,
            Accent2Point11,
            Accent3Point11,
            Accent4Point11,
            Accent5Point11,
            Accent6Point11,
            Accent1Point18,
            Accent2Point18,
            Accent3Point18,
            Accent4Point18,
            Accent5Point18,
            Accent6Point18,
            // The ribbon's names for the values above.
            Accent1_5pt = Accent1Point5, Accent2_5pt = Accent2Point5, Accent3_5pt = Accent3Point5, Accent4_5pt = Accent4Point5, Accent5_5pt = Accent5Point5, Accent6_5pt = Accent6Point5,
            Accent1_8pt = Accent1Point8, Accent2_8pt = Accent2Point8, Accent3_8pt = Accent3Point8, Accent4_8pt = Accent4Point8, Accent5_8pt = Accent5Point8, Accent6_8pt = Accent6Point8,
            Accent1_11pt = Accent1Point11, Accent2_11pt = Accent2Point11, Accent3_11pt = Accent3Point11, Accent4_11pt = Accent4Point11, Accent5_11pt = Accent5Point11, Accent6_11pt = Accent6Point11,
            Accent1_18pt = Accent1Point18, Accent2_18pt = Accent2Point18, Accent3_18pt = Accent3Point18, Accent4_18pt = Accent4Point18, Accent5_18pt = Accent5Point18, Accent6_18pt = Accent6Point18,
        }
    }
}
