using System;
using System.ComponentModel;
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using Newtonsoft.Json;
using AssemblyResources = GrapeCity.QuaveRen.Rdl.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// A query parameter. The name is the Parameter.Name.Text of the Parameter  element.  The value is the expression of the Parameter.DefaultValue.Values[n].Text element.
	/// </summary>
    [Serializable]
    public sealed class QueryParameter : IValidateable
    {
        /// <summary>
        /// Starts empty and the setter turns null into "", so Name.Length never throws in Validate.
        /// </summary>
        private string _name = "";
        /// <summary>
        /// Starts empty, so Validate skips the expression checks until a value is set; setting null
        /// makes Validate report it as missing.
        /// </summary>
        private ExpressionInfo _value = ExpressionInfo.EmptyString;
        private bool? _allowBlank;
        private string _caption;
        /// <summary>
        /// Nullable flags and the type stay null when unset, so callers can tell an unset value
        /// from an explicit false.
        /// </summary>
        private ReportParameterDataType? _dbType;
        private DefaultValue _defaultValue;
        private bool? _isMultiValued;
        private bool? _isNullable;
        private bool? _isMultiline;
        private bool? _isHidden;

        /// <summary>
        /// Name of the query parameter.
        /// </summary>
        public string Name
		{
			set { _name = value ?? ""; }
			get { return _name; }
		}
        /// <summary>
        /// Value expression of the query parameter.
        /// </summary>
        /// <IncludeInSchema/>
        public ExpressionInfo Value
        {
            set { _value = value; }
            get { return _value; }
        }
        /// <summary>
        /// Defines whether a parameter can have a blank user response.
        /// </summary>
        /// <IncludeInSchema/>
        public bool? AllowBlank
        {
            set { _allowBlank = value; }
            get { return _allowBlank; }
        }
        /// <summary>
        /// Defines a label that is different from the default one.
        /// </summary>
        /// <IncludeInSchema/>
        public string Caption
        {
            set { _caption = value; }
            get { return _caption; }
        }
        /// <summary>
        /// Restrict possible values of the service.
        /// </summary>
        /// <IncludeInSchema/>
        public ReportParameterDataType? DbType
        {
            set { _dbType = value; }
            get { return _dbType; }
        }
        /// <summary>
        /// Default value for the parameter based on the data type.
        /// </summary>
        /// <IncludeInSchema/>
        public DefaultValue DefaultValue
        {
            set { _defaultValue = value; }
            get { return _defaultValue; }
        }
        /// <summary>
        /// Defines whether parameter is multivalued.
        /// </summary>
        /// <IncludeInSchema/>
        public bool? IsMultiValued
        {
            set { _isMultiValued = value; }
            get { return _isMultiValued; }
        }
        /// <summary>
        /// Defines whether service can provide null values.
        /// </summary>
        /// <IncludeInSchema/>
        public bool? IsNullable
        {
            set { _isNullable = value; }
            get { return _isNullable; }
        }
        /// <summary>
        /// Defines whether parameter can appear as text or multiline text.
        /// </summary>
        /// <IncludeInSchema/>
        public bool? IsMultiline
        {
            set { _isMultiline = value; }
            get { return _isMultiline; }
        }
        /// <summary>
        ///  Defines whether end-user can see the parameter.
        /// </summary>
        /// <IncludeInSchema/>
        public bool? IsHidden
        {
            set { _isHidden = value; }
            get { return _isHidden; }
        }

        /// <summary>
        /// Perform validation of the content of this object.
        /// </summary>
        /// <param name="context">Validation context</param>
        /// <returns>Array of validation error objects.</returns>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (null == context)
                throw new ArgumentNullException("context");

            List<ValidationEntry> entries = new List<ValidationEntry>();
            
            // Validation name
            if (Name.Length == 0)
            {
                string message = string.Format(
                    AssemblyResources.Resources.MissingRequiredElement,
                    "QueryParameter", "Name");
                entries.Add(new ValidationEntry(Severity.Error, message, 
                    new InvalidOperationException(message), this));
            }

            // Value
            if (Value == null)
            {
                string message = string.Format(
                    AssemblyResources.Resources.MissingRequiredElement, 
                    "QueryParameter", "Value");
                entries.Add(new ValidationEntry(Severity.Error, message, 
                    new InvalidOperationException(message), this));
            }
            else if (Value != ExpressionInfo.EmptyString)
            {
                // An invalid expression is reported only as a warning, while the reference check
                // below adds an error.
                ReportValidationHelpers.AddExpressionWarning(Value, entries, context, "InvalidQueryParameterValueExpression",
                    new object[] { "QueryParameter", Name, Value }, this);
                // Data region, dataset, and other expressions can have aggregate and reference fields
                //   parameter definition have none (goes to database)
                if (Value.GetAggregates().Length > 0 || Value.GetReferencedFields().Length > 0)
                {
                    string message = string.Format(AssemblyResources.Resources.InvalidQueryParameterValueReference,
                        Name, Value);
                    entries.Add(new ValidationEntry(Severity.Error, message,
                        new InvalidOperationException(message), this));
                }
            }
            return entries.ToArray();
        }
    }
}
