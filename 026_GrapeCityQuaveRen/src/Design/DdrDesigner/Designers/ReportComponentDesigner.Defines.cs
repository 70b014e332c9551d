/*
 * Transaction modes for StartTransaction: CompleteSerialization also raises a component-changing
 * notification.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    partial class ReportComponentDesigner
    {
        #region TransactionOption
        protected enum TransactionOption
        {
            Default,
            CompleteSerialization
        }

        #endregion
    }
}
