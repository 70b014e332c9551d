/*
 * Holds one series entry: its name, numeric value, optional unit and format strings, and a weight,
 * exposed through plain get and set properties that do no checks.
 */
namespace GrapeCity.Documents.Excel.ViewModel
{
    class SeriesInfo
    {
        private string name;
        /// <summary>
        /// A new instance starts with Value and Weight at zero and Unit and Format null, so readers
        /// must allow for missing unit and format text.
        /// </summary>
        private double value = 0;
        private string unit = null;
        private string format = null;
        private double weight;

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

        public double Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
            }
        }

        public string Unit
        {
            get
            {
                return this.unit;
            }
            set
            {
                this.unit = value;
            }
        }

        public string Format
        {
            get
            {
                return this.format;
            }
            set
            {
                this.format = value;
            }
        }

        public double Weight
        {
            get
            {
                return this.weight;
            }
            set
            {
                this.weight = value;
            }
        }
    }
}
