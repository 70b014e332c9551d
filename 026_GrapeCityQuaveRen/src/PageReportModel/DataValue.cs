using System;
using System.Collections;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using Newtonsoft.Json;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// A single data value for a chart element.
    /// </summary>
    [Serializable]
    public sealed class DataValue : IValidateable
    {
        /// <summary>
        /// Both start as EmptyString; the setters have no null guard, and Validate reads
        /// .Expression, so a null Name or Value would make it throw.
        /// </summary>
        private ExpressionInfo _name = ExpressionInfo.EmptyString;
        private ExpressionInfo _value = ExpressionInfo.EmptyString;

        /// <summary>
        /// Data value constructor.
        /// </summary>
        public DataValue()
        {
        }
        /// <summary>
        /// The data values for the series.
        /// </summary>
        public ExpressionInfo Value
        {
            set { _value = value; }
            get { return _value; }
        }
        /// <summary>
        /// The name of a specific data point, used to display in tooltip.
        /// </summary>
        public ExpressionInfo Name
        {
            set { _name = value; }
            get { return _name; }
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

            ArrayList entries = new ArrayList();

            // Invalid expressions here produce warnings only, never errors.
            ReportValidationHelpers.AddExpressionWarning(Value, entries, context, "InvalidUnnamedElementExpression",
                new object[] { "DataValue", "Value", Value.Expression }, this);
            ReportValidationHelpers.AddExpressionWarning(Name, entries, context, "InvalidUnnamedElementExpression",
                new object[] { "DataValue", "Name", Name.Expression }, this);

            return (ValidationEntry[])entries.ToArray(typeof(ValidationEntry));
        }
    }
    /// <summary>
    /// Collection of DataValue.
    /// </summary>
    [Serializable]
    public sealed class DataValueCollection : System.Collections.ObjectModel.Collection<DataValue>
    {
        /// <summary>
        /// Create a collection of DataValue.
        /// </summary>
        public DataValueCollection()
        {
        }

        /// <summary>
        /// Add the items in the collection to the list.
        /// </summary>
        /// <param name="collection">The collection containing the items to add</param>
        public void AddRange(System.Collections.Generic.IEnumerable<DataValue> collection)
        {
            // A null source is ignored; items are added in order, including any null items.
            if (collection != null)
            {
                foreach (DataValue o in collection)
                {
                    this.Add(o);
                }
            }
        }
    }
}
