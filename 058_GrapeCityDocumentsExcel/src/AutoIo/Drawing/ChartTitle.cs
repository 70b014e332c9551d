/*
 * Stores four values as independent get/set properties: an IntegerValue, a text string, a
 * FontSettings and a FormatOptions, with no logic joining them.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class ChartTitle
    {
        private IntegerValue brush;
        /// <summary>
        /// Text is stored as given; nothing here trims or checks it, and it stays null until
        /// assigned.
        /// </summary>
        private string text;
        private FontSettings layout;
        private FormatOptions effects;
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
        public string Text
          {
            get
            {
                return this.text;
            }	
            set
            {
                this.text = value;
            }
        }
        public FontSettings Layout
          {
            get
            {
                return this.layout;
            }	
            set
            {
                this.layout = value;
            }
        }
        public FormatOptions Effects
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
