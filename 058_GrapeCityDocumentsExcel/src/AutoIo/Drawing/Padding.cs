/*
 * Stores Left, Top and Right as IntegerValue references behind get/set properties, with no checks
 * or defaults.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class Padding
    {
        /// <summary>
        /// Only these three members are stored; each is independent of the others and null until
        /// set.
        /// </summary>
        private IntegerValue left;
        private IntegerValue top;
        private IntegerValue right;
        public IntegerValue Left
          {
            get
            {
                return this.left;
            }	
            set
            {
                this.left = value;
            }
        }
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
        public IntegerValue Right
          {
            get
            {
                return this.right;
            }	
            set
            {
                this.right = value;
            }
        }
    }
}
