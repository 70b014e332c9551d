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
        }
    }
}
