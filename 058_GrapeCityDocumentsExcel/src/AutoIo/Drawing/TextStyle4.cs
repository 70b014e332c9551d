/*
 * Holds two strings, Text and Font, and a ThreeColorScheme as get/set properties; the strings are
 * stored as given with no parsing or lookup, and every member is null until assigned.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class TextStyle4
    {
        private string text;
        private string font;
        private ThreeColorScheme effects;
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
        public string Font
          {
            get
            {
                return this.font;
            }	
            set
            {
                this.font = value;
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
