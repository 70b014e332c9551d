namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Number format settings. NumberType and the Json key default to -1, and FormatCode defaults
    /// to null.
    /// </summary>
    internal class NumberFormatRecord : PropertyBag
    {
        public static readonly PropertyKey NumberTypeProperty;
        public static readonly PropertyKey FormatCodeProperty;
        public static readonly PropertyKey JsonProperty;

        public int NumberType
        {
            get
            {
                return this.GetTypedValue<int>(NumberFormatRecord.NumberTypeProperty);
            }
            set
            {
                this.SetValue(NumberFormatRecord.NumberTypeProperty, (object) value);
            }
        }

        public string FormatCode
        {
            get
            {
                return this.GetTypedValue<string>(NumberFormatRecord.FormatCodeProperty);
            }
            set
            {
                this.SetValue(NumberFormatRecord.FormatCodeProperty, (object) value);
            }
        }

        /// <summary>
        /// Json2 reads and writes the value stored under JsonProperty, whose key name is "Json".
        /// </summary>
        public int Json2
        {
            get
            {
                return this.GetTypedValue<int>(NumberFormatRecord.JsonProperty);
            }
            set
            {
                this.SetValue(NumberFormatRecord.JsonProperty, (object) value);
            }
        }

        static NumberFormatRecord()
        {
            NumberFormatRecord.NumberTypeProperty = PropertyKey.Create("NumberType", (object) -1, typeof (int), typeof (NumberFormatRecord));
            NumberFormatRecord.FormatCodeProperty = PropertyKey.Create("FormatCode", (object) null, typeof (string), typeof (NumberFormatRecord));
            NumberFormatRecord.JsonProperty = PropertyKey.Create("Json", (object) -1, typeof (int), typeof (NumberFormatRecord));
        }
    }
}
