/*
 * Stores a name string, an IntegerValue, a PercentValue and a ThreeColorScheme as plain get/set
 * properties with no logic.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class StrokeStyle
    {
        private string name;
        private IntegerValue brush;
        private PercentValue pen;
        /// <summary>
        /// Effects shares the ThreeColorScheme class with TextStyle4.Effects; one instance assigned
        /// to both is shared, so edits through either show in the other.
        /// </summary>
        private ThreeColorScheme effects;
        public string Name
          {
            get
            {
                return this.name;
            }	
            set
            {
                this.name = value;
            }
        }
        public IntegerValue Brush
          {
            get
            {
                return this.brush;
            }	
            set
            {
                this.brush = value;
            }
        }
        public PercentValue Pen
          {
            get
            {
                return this.pen;
            }	
            set
            {
                this.pen = value;
            }
        }
        public ThreeColorScheme Effects
          {
            get
            {
                return this.effects;
            }	
            set
            {
                this.effects = value;
            }
        }
    }
}
