namespace GrapeCity.QuaveRen.PageReportModel
{
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using Rdl;
    using Rdl.AssemblyResources;

    /// <summary>
    /// Represents user defined style sheet embedded into the report.
    /// </summary>
    [System.Serializable]
    public sealed class EmbeddedStyleSheet : IValidateable
    {
        /// <summary>
        /// Never null: the constructor and both setters keep this at "" or a string, so Validate
        /// can read Length directly.
        /// </summary>
        private string _data = "";

        /// <summary>
        /// Gets or sets stylesheet data.
        /// </summary>
        public string Data
        {
            get => this._data;
            set => this._data = value ?? "";
        }

        private string _name = "";

        /// <summary>
        /// Gets or sets stylesheet name.
        /// </summary>
        public string Name
        {
            get => this._name;
            set => this._name = value ?? "";
        }

        /// <summary>
        /// Creates a new instance of EmbeddedStyleSheet class.
        /// </summary>
        /// <param name="name">Stylesheet name.</param>
        /// <param name="styleSheet">Stylesheet definition.</param>
        public EmbeddedStyleSheet(string name, StyleSheet styleSheet)
        {
            // Unlike the Name setter, this assignment does not coalesce null, so a null name here
            // leaves Name null and Validate would throw on Name.Length.
            this._name = name;
            // serialize contents into string
            using (var outStream = new MemoryStream())
            {
                styleSheet.Save(outStream);
                // The saved bytes are decoded as UTF-16 (Encoding.Unicode), so Data round-trips
                // only if Save wrote in that encoding.
                this._data = Encoding.Unicode.GetString(outStream.ToArray());
            }
        }

        /// <summary>
        /// Creates a new instance of EmbeddedStyleSheet class.
        /// </summary>
        public EmbeddedStyleSheet()
        {
        }

        /// <summary>
        /// Points to Validate EmbeddedStyleSheet is valid or not
        /// </summary>
        /// <param name="context">ValidationContext</param>
        /// <returns>ValidationEntry[]</returns>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null) throw new System.ArgumentNullException(nameof(context));
            var errors = new List<ValidationEntry>();
            // Both checks run independently, so a sheet missing both Name and Data yields two
            // error entries.
            if (this.Name.Length == 0)
            {
                var validateEntry = string.Format(Resources.MissingRequiredElement, "EmbeddedStyleSheet", "Name");
                errors.Add(new ValidationEntry(Severity.Error, validateEntry, new System.InvalidOperationException(validateEntry), this));
            }
            if (this.Data.Length == 0)
            {
                var validateEntry = string.Format(Resources.MissingRequiredElement, "EmbeddedStyleSheet", "Data");
                errors.Add(new ValidationEntry(Severity.Error, validateEntry, new System.InvalidOperationException(validateEntry), this));
            }
            return errors.ToArray();
        }
    }
}
