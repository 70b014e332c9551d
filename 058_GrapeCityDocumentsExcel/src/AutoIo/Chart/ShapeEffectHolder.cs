using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    using PatternFill = GrapeCity.Documents.Excel.AutoIo.Drawing.PatternFill; // Excel.PatternFill is another class of this name
    /// <summary>
    /// The effect slot is typed as PatternFill, so only that type can be stored here.
    /// </summary>
    internal class ShapeEffectHolder
    {
        private PatternFill effect;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public PatternFill Effect
        {
            get { return effect; }
            set { effect = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ShapeEffectHolder"/> class.
        /// </summary>
        public ShapeEffectHolder()
        {
        }
    }
}
