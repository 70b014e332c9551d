/*
 * Holds a yes/no setting given either as an integer or as a boolean; IsEnabled resolves it to a
 * bool, and RunFormat uses it for Outline and Shadow.
 */
namespace GrapeCity.Documents.Excel.AutoIo.SharedStrings
{
    internal class OnOff
    {
        public int? IntegerValue
        {
            get
            {
                return integerValue;
            }
            set
            {
                integerValue = value;
            }
        }
        public bool? BooleanValue
        {
            get
            {
                return this.booleanValue;
            }
            set
            {
                this.booleanValue = value;
            }
        }
        /// <summary>
        /// The integer wins when present, with nonzero meaning true (0 gives false, 2 gives true);
        /// otherwise the boolean is used, and null gives false.
        /// </summary>
        public bool IsEnabled()
        {
            if (this.IntegerValue.HasValue)
            {
                return this.IntegerValue.Value != 0;
            }

            return this.BooleanValue.GetValueOrDefault();
        }

        private int? integerValue;

        private bool? booleanValue;
    }
}
