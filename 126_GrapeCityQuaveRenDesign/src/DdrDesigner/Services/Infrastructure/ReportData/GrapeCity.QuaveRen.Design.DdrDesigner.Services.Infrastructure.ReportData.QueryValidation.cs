/*
 * Carries the outcome of validating a query: a result code, a message and an ISynchronizeInvoke,
 * all fixed at construction.
 */
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData
{
    internal struct QueryValidation
    {
        private readonly QueryValidationResult result;
        private readonly string message;
        private readonly ISynchronizeInvoke invoker;

        /// <summary>
        /// Sets an empty message and a null invoker. The struct's default value instead has a null
        /// message.
        /// </summary>
        internal QueryValidation(QueryValidationResult result): this(result, "", null) { }

        internal QueryValidation(QueryValidationResult result, string message, ISynchronizeInvoke invoker)
        {
            this.result = result;
            this.message = message;
            this.invoker = invoker;
        }

        public QueryValidationResult Result => result;

        public string Message => message;

        public ISynchronizeInvoke Invoker => invoker;
    }
}
