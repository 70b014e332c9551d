/*
 * Keeps three IntegerValue references, Top, Bottom and Side, each behind a get/set property with
 * no validation; unset members stay null.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class CornerRadii
    {
        private IntegerValue top;
        private IntegerValue bottom;
        /// <summary>
        /// Side is independent of Top and Bottom, and setting one never changes the others.
        /// </summary>
        private IntegerValue side;
        public IntegerValue Top
          {
            get
            {
                return this.top;
            }	
            set
            {
                this.top = value;
            }
        }
        public IntegerValue Bottom
          {
            get
            {
                return this.bottom;
            }	
            set
            {
                this.bottom = value;
            }
        }
        public IntegerValue Side
          {
            get
            {
                return this.side;
            }	
            set
            {
                this.side = value;
            }
        }
    }
}
