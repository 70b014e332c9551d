/*
 * A single key/value entry with an optional unit, all as strings. VmlPropertyGroup collects these.
 */
namespace GrapeCity.Documents.Excel.AutoIo.VmlDrawing
{
    class VmlProperty
    {
        private string key;
        /// <summary>
        /// Value and Unit are separate fields, so a number and its unit are never joined or split
        /// here. Nothing checks that a unit is present when a value is.
        /// </summary>
        private string value;
        private string unit;

        public string Key
        {
            get
            {
                return this.key;
            }

            set
            {
                this.key = value;
            }
        }

        public string Value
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
    }
}
