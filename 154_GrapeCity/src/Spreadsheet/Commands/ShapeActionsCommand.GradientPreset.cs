namespace GrapeCity.Spreadsheet.Commands
{
    partial class ShapeActionsCommand
    {
        /// <summary>
        /// The gradient presets of the shape format gallery, by number: 0 takes the gradient off (each
        /// fill becomes its solid colour); 1 to 13 are the light variations and 14 to 26 the dark ones
        /// of the same 13 forms (value - 1 indexes ApplyGradientPreset's tables, folded by 13). The code
        /// names no value but 0.
        /// </summary>
        public enum ShapeGradientPreset
        {
            None,
            NoGradient = None,
        }
    }
}
