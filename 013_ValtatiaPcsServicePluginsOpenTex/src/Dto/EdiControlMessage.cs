/*
 * Immutable holder for the identifiers of one EDI control message, from sender and receiver
 * addresses and control numbers to message type, number, status and file name. Every value is set
 * once through the constructor and exposed read-only.
 */
namespace Valtatia.PcsServicePlugins.OpenText.Dto
{
    public class EdiControlMessage
	{
        /// <summary>
        /// The values are stored as given, without any checks, so null arguments stay null.
        /// </summary>
        public EdiControlMessage(string interchangeControlNoFrom, string interchangeControlNoTo, string ediAddressSender, string ediAddressReceiver, string messageType, string messageNo, string messageStatus, string messageFileName)
        {
            InterchangeControlNoFrom = interchangeControlNoFrom;
            InterchangeControlNoTo = interchangeControlNoTo;
            EdiAddressSender = ediAddressSender;
            EdiAddressReceiver = ediAddressReceiver;
            MessageType = messageType;
            MessageNo = messageNo;
            MessageStatus = messageStatus;
            MessageFileName = messageFileName;
        }

        public string InterchangeControlNoFrom { get; }
        public string InterchangeControlNoTo { get; }
        public string EdiAddressSender { get; }
        public string EdiAddressReceiver { get; }
        public string MessageType { get; }
        public string MessageNo { get; }
        public string MessageStatus { get; }
        public string MessageFileName { get; }
    }
}
