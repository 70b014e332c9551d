using System;
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Rdl;
using Newtonsoft.Json;
using AssemblyResources = GrapeCity.QuaveRen.Rdl.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// A shared dataset.
    /// </summary>
    [Serializable]
    public sealed class SharedDataSet : IValidateable
    {
        private string _sharedDataSetReference;
        private readonly QueryParameterCollection _queryParameters = new QueryParameterCollection();

        #region Properties
        /// <summary>
        /// Reference to a shared dataset element.
        /// </summary>
        public string SharedDataSetReference
        {
            get { return _sharedDataSetReference; }
            set {_sharedDataSetReference = value; }
        }

        /// <summary>
        /// List of query parameters.
        /// </summary>
        public QueryParameterCollection QueryParameters
        {
            // Readonly and never null; callers fill this collection but cannot replace it.
            get { return _queryParameters; }
        }
        #endregion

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

            // Validate SharedDataSetReference attribute
            if (string.IsNullOrEmpty(_sharedDataSetReference))
            {
                string message = string.Format(
                    AssemblyResources.Resources.MissingRequiredElement, "SharedDataSet",
                    "SharedDataSetReference");
                entries.Add(new ValidationEntry(Severity.Error, message, 
                    new InvalidOperationException(message), this));
            }
            return entries.ToArray();
        }
    }

    /// <summary>
    /// A collection of DataSets.
    /// </summary>
    [Serializable]
    public sealed class DataSetCollection : System.Collections.ObjectModel.Collection<IDataSet>
    {
        /// <summary>
        /// Internal constructor: only this assembly can create a DataSetCollection.
        /// </summary>
        internal DataSetCollection()
        {
        }
    }

}
