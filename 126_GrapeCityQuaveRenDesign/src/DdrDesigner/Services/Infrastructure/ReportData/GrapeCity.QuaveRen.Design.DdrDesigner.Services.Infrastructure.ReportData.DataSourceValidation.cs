/*
 * Carries the outcome of validating a data source: a result code, a message and an
 * ISynchronizeInvoke, all fixed at construction.
 */
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData
{
    internal struct DataSourceValidation
    {
        private readonly DataSourceValidationResult result;
        private readonly string message;
        private readonly ISynchronizeInvoke invoker;

        /// <summary>
        /// Sets an empty message and a null invoker. The struct's default value instead has a null
        /// message.
        /// </summary>
        internal DataSourceValidation(DataSourceValidationResult result) : this(result, "", null) { }

        internal DataSourceValidation(DataSourceValidationResult result, string message, ISynchronizeInvoke invoker)
        {
            this.result = result;
            this.message = message;
            this.invoker = invoker;
        }

        public DataSourceValidationResult Result => result;

        public string Message => message;

        public ISynchronizeInvoke Invoker => invoker;
    }
}
