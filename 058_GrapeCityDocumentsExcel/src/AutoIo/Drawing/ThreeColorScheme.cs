/*
 * Keeps three IntegerValue references, Primary, Secondary and Tertiary, as independent get/set
 * properties with no defaults or checks. StrokeStyle and TextStyle4 each hold one through their
 * Effects property.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class ThreeColorScheme
    {
        private IntegerValue primary;
        private IntegerValue secondary;
        /// <summary>
        /// Tertiary can be set without Secondary; nothing here requires the three to be filled in
        /// order.
        /// </summary>
        private IntegerValue tertiary;
        public IntegerValue Primary
          {
            get
            {
                return this.primary;
            }	
            set
            {
                this.primary = value;
            }
        }
        public IntegerValue Secondary
          {
            get
            {
                return this.secondary;
            }	
            set
            {
                this.secondary = value;
            }
        }
        public IntegerValue Tertiary
          {
            get
            {
                return this.tertiary;
            }	
            set
            {
                this.tertiary = value;
            }
        }
    }
}
