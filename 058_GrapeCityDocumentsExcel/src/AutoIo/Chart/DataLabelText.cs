namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    /// <summary>
    /// Single-string wrapper; a null DataLabelText and a null Value are separate states.
    /// </summary>
    internal class DataLabelText
    {
        private string value;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public string Value
        {
            // The this qualifier separates the field from the setter's implicit parameter of the
            // same name.
            get { return this.value; }
            set { this.value = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataLabelText"/> class.
        /// </summary>
        public DataLabelText()
        {
        }
    }
}
