/*
 * Pairs an order line with the reason it failed and an inactive flag, all fixed at construction
 * and exposed read-only.
 */
namespace Valtatia.SMSOrders.Data
{
    public class SMSOrderFailedItem
    {
        private SMSOrderItem _OrderLine;
        private string _FailureReason;
        private bool _IsInactive;

        public SMSOrderItem OrderLine
        {
            get { return _OrderLine; }
        }

        public string FailureReason
        {
            get { return _FailureReason; }
        }

        public bool IsInactive
        {
            get { return _IsInactive; }
        }

        /// <summary>
        /// The inactive flag defaults to false when only the line and reason are passed.
        /// </summary>
        public SMSOrderFailedItem(SMSOrderItem soiItem, string strFailureReason, bool blnIsInactive = false)
        {
            _OrderLine = soiItem;
            _FailureReason = strFailureReason;
            _IsInactive = blnIsInactive;
        }
    }
}
