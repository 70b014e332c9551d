namespace GrapeCity.QuaveRen.PageReportModel
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.QuaveRen.Rdl.Validation;

    /// <summary>
    /// Represents the report parameter slicer.
    /// </summary>
    public class ReportSlicer : IValidateable, ICloneable
    {
        /// <summary>
        /// Gets or sets the name of the report parameter.
        /// </summary>
        /// <value>The name of the report parameter</value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the specification of a literal list or query that defines the
        /// default admissible values for the report parameter.
        /// </summary>
        /// <value>The specification of a literal list or query that defines the
        /// default admissible values for the report parameter.</value>
        public DefaultValue DefaultValue { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a report parameter can have multiple values.
        /// </summary>
        public bool MultiValue { get; set; }

        /// <summary>
        /// Validates this instance.
        /// </summary>
        /// <param name="context">The validation context.</param>
        /// <returns>An array of validation entries.</returns>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            var entries = new List<ValidationEntry>();

            // Both null and empty names count as missing.
            if (string.IsNullOrEmpty(this.Name))
            {
                var exception = ValidationReportException.MissingRequiredElement("Slicer", "Name");
                entries.Add(new ValidationEntry(Severity.Error, exception.Message, exception, this));
            }

            // DefaultValue is optional; its own validation entries are added only when it is
            // present.
            if (this.DefaultValue != null)
            {
                entries.AddRange(this.DefaultValue.Validate(context));
            }

            return entries.ToArray();
        }

        public ReportSlicer Clone()
        {
            // MultiValue is copied, so a clone keeps whatever value the source holds.
            return new ReportSlicer()
            {
                Name = this.Name,
                DefaultValue = this.DefaultValue?.Clone(),
                MultiValue = this.MultiValue,
            };
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }
    }
}
