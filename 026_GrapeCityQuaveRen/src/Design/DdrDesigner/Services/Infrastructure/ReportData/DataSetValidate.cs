/*
 * Holds two immutable validation results, one for a data set's query and one for a data source.
 * Each pairs a result code with a message and an ISynchronizeInvoke. The one-argument constructors
 * give an empty message and no invoker.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData
{
    /// <summary>
    /// As a struct, default(QueryValidation) bypasses the constructors, so its Message is null
    /// rather than empty and its Result is the enum's zero value.
    /// </summary>
    internal struct QueryValidation
    {
        private readonly QueryValidationResult result;
        private readonly string message;
        /// <summary>
        /// An ISynchronizeInvoke lets a receiver run code on the thread that owns it. This field
        /// may be null.
        /// </summary>
        private readonly ISynchronizeInvoke invoker;

        internal QueryValidation(QueryValidationResult result)
            : this(result, "", null)
        {
        }

        internal QueryValidation(QueryValidationResult result, String message, ISynchronizeInvoke invoker)
        {
            this.result = result;
            this.message = message;
            this.invoker = invoker;
        }

        public QueryValidationResult Result
        {
            get { return result; }
        }

        public String Message
        {
            get { return message; }
        }

        public ISynchronizeInvoke Invoker
        {
            get { return invoker; }
        }
    }

    /// <summary>
    /// As with the query result, a default value of this struct has a null Message and a zero
    /// Result.
    /// </summary>
    internal struct DataSourceValidation
    {
        private readonly DataSourceValidationResult result;
        private readonly string message;
        private readonly ISynchronizeInvoke invoker;

        internal DataSourceValidation(DataSourceValidationResult result)
            : this(result, "", null)
        {
        }

        internal DataSourceValidation(DataSourceValidationResult result, String message, ISynchronizeInvoke invoker)
        {
            this.result = result;
            this.message = message;
            this.invoker = invoker;
        }

        public DataSourceValidationResult Result
        {
            get { return result; }
        }

        public String Message
        {
            get { return message; }
        }

        public ISynchronizeInvoke Invoker
        {
            get { return invoker; }
        }
    }
}
