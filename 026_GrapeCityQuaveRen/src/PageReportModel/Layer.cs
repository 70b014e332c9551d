namespace GrapeCity.QuaveRen.PageReportModel
{
    using System;
    using System.Collections.Generic;
    using Core.Rdl.Serialization;
    using GrapeCity.QuaveRen.Rdl.AssemblyResources;

    /// <summary>
    /// Represents a layer in the report.
    /// </summary>
    public class Layer : IValidateable
    {
        /// <summary>
        /// Name of the default layer that is added to the Report by default.
        /// </summary>
        public const string DefaultLayerName = "default";

        /// <summary>
        /// Initializes a new instance of the <see cref="Layer"/> class.
        /// </summary>
        /// <remarks>
        /// The default constructor should initialize the member variables with their default values.
        /// </remarks>
        public Layer()
        {
            // These values match the Defaults constants below; change both together.
            TargetDevice = TargetDevices.All;
            DesignerVisible = true;
            DesignerLock = false;
            DesignerTransparency = 0f;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Layer"/> class.
        /// </summary>
        public Layer(string name)
            : this()
        {
            // Null or empty names are rejected here, but the parameterless constructor and the
            // Name setter allow them, so Validate checks again.
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("Name can not be empty");
            Name = name;
        }

        /// <summary>
        /// Gets or sets the name of the <see cref="Layer"/>.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets a comma-separated list of one or more supported target device types: RPX, HTML, ...
        /// An empty string for this element implies that this layer can be used on any target device.
        /// </summary>
        /// <remarks>
        /// The attribute defaults to all.
        /// </remarks>
        public TargetDevices TargetDevice { get; set; }

        /// <summary>
        /// Gets or sets a value that indicates whether the client designer allows the movement of or changes to report items and that report item can't be set to a layer tagged with a lock state.
        /// </summary>
        public bool DesignerLock { get; set; }

        /// <summary>
        /// Gets or sets a value that indicates whether the client designer shows the layer in the designer.
        /// </summary>
        public bool DesignerVisible { get; set; }

        /// <summary>
        /// Gets or sets the percentage (0-1) that represents how transparent the layer is within the designer.
        /// </summary>
        public float DesignerTransparency { get; set; }

        /// <summary>
        /// Points to Validate Layer is valid or not
        /// </summary>
        /// <param name="context">ValidationContext</param>
        /// <returns>ValidationEntry[]</returns>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null) throw new System.ArgumentNullException(nameof(context));
            List<ValidationEntry> validationEntryList = new List<ValidationEntry>();
            if (string.IsNullOrEmpty(Name))
            {
                validationEntryList.Add(
                    new ValidationEntry(
                        Severity.Error,
                        Resources.InvalidLayerName,
                        this));
            }
            else if (!ReportValidationHelpers.IsValidCLRIdentifier(Name))
            {
                validationEntryList.Add(
                    new ValidationEntry(
                        Severity.Error,
                        Resources.InvalidLayerName,
                        this));
            }

            // Transparency must lie in 0..1 inclusive; NaN fails both comparisons and so is not
            // reported.
            if (DesignerTransparency < 0.0 || 1.0 < DesignerTransparency)
            {
                validationEntryList.Add(
                    new ValidationEntry(
                        Severity.Error,
                        Resources.InvalidLayerDesignerTransparency,
                        this));
            }

            return validationEntryList.ToArray();
        }

        /// <summary>
        /// Default values for <see cref="Layer"/> properties.
        /// </summary>
        public class Defaults
        {
            /// <summary>
            /// The default value for the <see cref="Layer.TargetDevice"/> property.
            /// </summary>
            public const TargetDevices TargetDevice = TargetDevices.All;

            /// <summary>
            /// The default value for the <see cref="Layer.DesignerLock"/> property.
            /// </summary>
            public const bool DesignerLock = false;

            /// <summary>
            /// The default value for the <see cref="Layer.DesignerVisible"/> property.
            /// </summary>
            public const bool DesignerVisible = true;

            /// <summary>
            /// The default value for the <see cref="Layer.DesignerTransparency"/> property.
            /// </summary>
            public const float DesignerTransparency = 0.0f;
        }
    }
}
