/*
 * Keeps a typed property value as text in one of five fields and records in Kind which setter ran
 * last. Each typed setter stores its string and then sets Kind, so assigning IntValue = "5" leaves
 * Kind as Int32, and a later DoubleValue assignment switches Kind to Double while the earlier int
 * text stays in its own field.
 */
using GrapeCity.Documents.Excel;
namespace GrapeCity.Documents.Excel.AutoIo.DocumentProperties
{
    internal class PropertyValue
    {
        public CellValueType Kind
        {
            get
            {
                return kind;
            }

            // Private setter: Kind changes only as a side effect of the typed setters below, which
            // keeps it in step with the last value written.
            private set
            {
                kind = value;
            }
        }
        public string RawText
        {
            get
            {
                return null;
            }

            // Setting RawText forwards to StringValue, so Kind becomes String.
            set
            {
                StringValue = value;
            }
        }
        public string StringValue
        {
            get
            {
                return this.stringValue;
            }
            set
            {
                this.stringValue = value;
                Kind = CellValueType.String;
            }
        }
        public string IntValue
        {
            get
            {
                return this.intValue;
            }
            set
            {
                this.intValue = value;
                Kind = CellValueType.Int32;
            }
        }
        public string DoubleValue
        {
            get
            {
                return this.doubleValue;
            }
            set
            {
                this.doubleValue = value;
                Kind = CellValueType.Double;
            }
        }
        public string BoolValue
        {
            get
            {
                return this.boolValue;
            }
            set
            {
                this.boolValue = value;
                Kind = CellValueType.Boolean;
            }
        }
        public string DateValue
        {
            get
            {
                return dateValue;
            }
            set
            {
                dateValue = value;
                Kind = CellValueType.DateTime;
            }
        }

        private string stringValue;

        private string intValue;

        private string doubleValue;

        private string boolValue;

        private string dateValue;


        /// <summary>
        /// Holds the enum's zero value until any setter runs.
        /// </summary>
        private CellValueType kind;

    }
}
