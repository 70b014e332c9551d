/*
 * Immutable pair of flags, fixed once the internal constructor sets them.
 */
namespace Valtatia.SMSOrders
{
    public struct PcsSmsProductIDExistsResult
    {
        public readonly bool ExistsInSms;
        public readonly bool ExistsInPcs;

        /// <summary>
        /// Only code in the same assembly can set the flags; default(PcsSmsProductIDExistsResult)
        /// leaves both false.
        /// </summary>
        internal PcsSmsProductIDExistsResult(bool blnExistsInSms, bool blnExistsInPcs)
        {
            ExistsInSms = blnExistsInSms;
            ExistsInPcs = blnExistsInPcs;
        }
    }
}
