/*
 * Builds an EDIFACT CONTRL message that answers a received interchange. It echoes that
 * interchange's control number in a UCI segment and swaps the two EDI addresses back into that
 * segment's order. ToString produces the whole interchange as one string, from the UNA service
 * string to the UNZ trailer.
 */
using Valtatia.PcsServicePlugins.OpenText.Services.Interfaces;
using System;
using System.Text;

namespace Valtatia.PcsServicePlugins.OpenText.DataStructures.Lantetia
{
    public class FunctionalAcknowledgement : IEdiResponse
    {
        private readonly string _senderEdiAddress;
        private readonly string _receiverEdiAddress;
        private readonly string _interchangeControlNoFrom;
        private readonly long _interchangeReference;
        private readonly long _orderId;

        public FunctionalAcknowledgement(string senderEdiAddress, string receiverEdiAddress, string interchangeControlNoFrom, long interchangeReference, string messageNumber)
        {
            _senderEdiAddress = senderEdiAddress;
            _receiverEdiAddress = receiverEdiAddress;
            _interchangeControlNoFrom = interchangeControlNoFrom;
            _interchangeReference = interchangeReference;

            // A message number that is not numeric leaves _orderId at 0, and 0 is then written
            // into UNH and UNT.
            long.TryParse(messageNumber, out _orderId);
        }

        public long MessageNumber => _orderId;

        public override string ToString()
        {
            var sb = new StringBuilder(@"UNA:+.? '");
            // DateTime.Now is read twice, so near a minute boundary the date and time parts can
            // come from different moments.
            sb.Append($"UNB+UNOC:3+{_senderEdiAddress}+{_receiverEdiAddress}+{DateTime.Now:yyMMdd}:{DateTime.Now:HHmm}+{_interchangeReference}'");
            sb.Append($"UNH+{_orderId}+CONTRL:D:3:UN:EAN004'");
            sb.Append("UCI+" + _interchangeControlNoFrom + "+" + _receiverEdiAddress + "+" + _senderEdiAddress + "+8'");
            // The 3 counts the UNH, UCI and UNT segments.
            sb.Append($"UNT+3+{_orderId}'");
            sb.Append($"UNZ+1+{_interchangeReference}'");
            return sb.ToString();
        }
    }
}
