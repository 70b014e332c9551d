/*
 * Groups four formatting parts, a StrokeStyle, a TextStyle4, a ShadowFormat and an OptionGroup, as
 * get/set properties with no logic of their own. StrokeStyle and TextStyle4 each carry a
 * ThreeColorScheme, and ShadowFormat nests CornerRadii and Padding, so this object is the top of a
 * small tree that callers fill in piece by piece.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class ElementFormat
    {
        private StrokeStyle outline;
        private TextStyle4 textStyle;
        private ShadowFormat shadow;
        private OptionGroup layout;
        public StrokeStyle Outline
          {
            get
            {
                return this.outline;
            }	
            set
            {
                this.outline = value;
            }
        }
        public TextStyle4 TextStyle
          {
            get
            {
                return this.textStyle;
            }	
            set
            {
                this.textStyle = value;
            }
        }
        public ShadowFormat Shadow
          {
            get
            {
                return this.shadow;
            }	
            set
            {
                this.shadow = value;
            }
        }
        public OptionGroup Layout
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
    }
}
