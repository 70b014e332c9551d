/*
 * Holds a custom code class name and the instance name that report expressions use for it. The
 * setters turn null into an empty string, so both values are never null. Validate reports an error
 * for each value that is still empty.
 */
using System;
using System.Collections;
namespace GrapeCity.QuaveRen.PageReportModel
{
    using GrapeCity.QuaveRen.Rdl;
    using GrapeCity.QuaveRen.Extensibility;
    using GrapeCity.QuaveRen.Interfaces;
    using GrapeCity.QuaveRen.ReportsCore;


    #region CodeClass

    /// <summary>
    /// Describes an instance of a custom code class that is available to expressions on the report.
    /// </summary>
    [Serializable()]
    public sealed class CodeClass : IValidateable
    {
        /// <summary>
        /// Both fields start empty, so a new instance fails validation until both names are set.
        /// </summary>
        string _className = ""; // Name of the class.
        string _instanceName = ""; // Name of the instance.

        public CodeClass()
        {
        }

        public string ClassName
        {
            get { return _className; }
            set
            {
                // Storing "" in place of null lets Validate read Length without a null check.
                if (value == null)
                    value = "";
                _className = value;
            }
        }

        public string InstanceName
        {
            get { return _instanceName; }
            set
            {
                if (value == null)
                    value = "";
                _instanceName = value;
            }
        }

        /// <summary>
        /// Each check runs on its own: if both names are empty, the result holds two errors. If
        /// neither is, the result is an empty array.
        /// </summary>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            ArrayList entries = new ArrayList();
            string text;

            if (ClassName.Length == 0)
            {
                text = AssemblyResources.DdrResources.GetString(AssemblyResources.DdrResources.ResourceKey.InvalidProperty, "CodeClass", "ClassName");
                // The entry wraps an InvalidOperationException with the same text and names this
                // object as its source.
                entries.Add(new ValidationEntry(Severity.Error, text, new InvalidOperationException(text), this));
            }
            if (InstanceName.Length == 0)
            {
                text = AssemblyResources.DdrResources.GetString(AssemblyResources.DdrResources.ResourceKey.InvalidProperty, "CodeClass", "InstanceName");
                entries.Add(new ValidationEntry(Severity.Error, text, new InvalidOperationException(text), this));
            }
            // The untyped ArrayList is copied into a typed ValidationEntry array.
            return (ValidationEntry[])entries.ToArray(typeof(ValidationEntry));
        }
    }

    #endregion
}
