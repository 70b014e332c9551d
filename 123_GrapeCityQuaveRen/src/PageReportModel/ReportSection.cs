namespace GrapeCity.QuaveRen.PageReportModel
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using GrapeCity.Enterprise.Data.Expressions;
    using GrapeCity.QuaveRen.Rdl.Validation;

    /// <summary>
    /// Represents a report section.
    /// </summary>
    [ToolboxItem(false)]
    public class ReportSection : ReportComponent, IReportComponentContainer, IValidateable
    {
        #region Fields (5) 

        private Length _width;
        private DataElementOutput _dataElementOutput;
        private Body _body;
        private ReportSectionPage _page;
        private string _dataElementName = string.Empty;
        #endregion Fields 

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportSection"/> class.
        /// </summary>
        public ReportSection()
        {
            // Body and Page are assigned through their setters so each gets Parent set to this
            // section from the start.
            Body = new Body();
            Page = new ReportSectionPage();
        }

        
        /// <summary>
        /// Initialized to a new instance so the property is never null on a freshly built section.
        /// </summary>
        public GrapeCity.QuaveRen.PageReportModel.Visibility Visibility { get; set; } = new GrapeCity.QuaveRen.PageReportModel.Visibility();
        #region Properties (9) 

        /// <summary>
        /// Gets or sets the body of a report section.
        /// </summary>
        public Body Body
        {
            get
            {
                return _body;
            }
            set
            {
                // Setting null is allowed and leaves no parent link; a non-null body is
                // re-parented to this section, so the same Body should not be shared between
                // sections.
                _body = value;
                if (_body != null)
                {
                    _body.Parent = this;
                }
            }
        }
        /// <summary>
        /// Gets or sets page of a report section.
        /// </summary>
        public ReportSectionPage Page
        {
            get
            {
                return _page;
            }
            set
            {
                // Same parent wiring as Body: a non-null page gets Parent set to this section.
                _page = value;
                if (_page != null)
                {
                    _page.Parent = this;
                }
            }
        }

        /// <summary>
        /// Gets or sets the width of a report section.
        /// </summary>
        public Length Width
        {
            get
            {
                return _width;
            }
            set
            {
                _width = GrapeCity.QuaveRen.Core.Rdl.Serialization.ArgumentValidator.Validate(value);
            }
        }

        /// <summary>
        /// Gets or sets the name of the data element which identifies this report section.
        /// </summary>
        public string DataElementName
        {
            get
            {
                return _dataElementName;
            }
            set
            {
                // Null is stored as an empty string, so the getter never returns null.
                _dataElementName = value ?? "";
            }
        }

        /// <summary>
        /// Gets or sets control of how this report section is output as a data element or a message.
        /// </summary>
        public DataElementOutput DataElementOutput
        {
            get
            {
                return _dataElementOutput;
            }
            set
            {
                _dataElementOutput = GrapeCity.QuaveRen.Core.Rdl.Serialization.ArgumentValidator.Validate(value);
            }
        }

        /// <summary>
        /// Gets or sets name of a report section.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets a string that specifies the report designer name.
        /// </summary>
        [Obsolete("Use Label instead.")]
        public ExpressionInfo DisplayName
        {
            get
            {
                return Label;
            }
            set
            {
                // A null assignment is ignored rather than clearing Label, so this obsolete setter
                // can only replace the label, never remove it.
                if (value != null)
                {
                    Label = value;
                }
            }
        }
        /// <summary>
        /// Gets or sets a string that specifies the report designer name.
        /// </summary>
        public ExpressionInfo Label { get; set; }

        
        /// <summary>
        /// Built fresh on every read: the body first, then the page header and footer taken from
        /// Page.Components. Page itself is not included, only its children.
        /// </summary>
        public ReportComponentCollection Components
        {
            get
            {
                List<IReportComponent> components = new List<IReportComponent>();
                if (this.Body != null)
                {
                    components.Add(this.Body);
                }

                if (this.Page != null)
                {
                    components.AddRange(this.Page.Components);
                }

                return new ReportComponentCollection(components.ToArray());
            }
        }
        #endregion Properties 

        #region Methods 
        /// <summary>
        /// Only a missing Body is reported; a null Page produces no entry.
        /// </summary>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
            {
                // A null context is rejected up front even though the current check does not use
                // it.
                throw new ArgumentNullException("context");
            }
            List<ValidationEntry> entries = new List<ValidationEntry>();
            if (this.Body == null)
            {
                var exception = ValidationReportException.MissingRequiredElement("ReportSection", "Body");
                entries.Add(new ValidationEntry(Severity.Error, exception.Message, exception, this));
            }

            return entries.ToArray();
        }
        #endregion Methods 
    }
}
