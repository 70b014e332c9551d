/*
 * Wraps a received EDI message string and works out which company sent it. The constructor finds
 * the UNH segment to read the message type, then the UNB segment to read the sender address. It
 * looks that address up in the supplied map to set EdiSenderName. Message types other than ORDERS
 * and CONTRL, and sender addresses missing from the map, make the constructor throw.
 */
using Valtatia.PcsServicePlugins.OpenText.Database.SMS;
using System;
using System.Collections.Generic;

namespace Valtatia.PcsServicePlugins.OpenText.Dto
{
	public class EdiMessage
	{
		public string Message { get; }
		public string EdiSenderName { get; private set; }
		public string OpenTextDocumentID { get; private set; }

		public EdiMessage(string message, Dictionary<string, DbSmsCompany.CompanyDetails> ediSenderMap, string openTextDocumentId)
		{
			Message = message;
			OpenTextDocumentID = openTextDocumentId;
			SetEdiSenderName(ediSenderMap);
		}

		/// <summary>
		/// For "UNH+1+ORDERS:D:96A:UN'", the third '+' element before its first ':' gives "ORDERS".
		/// For "UNB+UNOC:3+ABC:14+...", the sender becomes "ABC". If "UNH+" or "UNB+" is missing,
		/// IndexOf returns -1 and the next IndexOf call throws.
		/// </summary>
		private void SetEdiSenderName(Dictionary<string, DbSmsCompany.CompanyDetails> ediSenderMap)
		{
			var unhStartIndex = Message.IndexOf("UNH+");
			var unhEndIndex = Message.IndexOf('\'', unhStartIndex);
			var unhParts = Message.Substring(unhStartIndex, unhEndIndex - unhStartIndex).Split(new[] { '+' });
			var messageType = unhParts[2].Split(new[] { ':' })[0];

			var unbStartIndex = Message.IndexOf("UNB+");
			var unbEndIndex = Message.IndexOf('\'', unbStartIndex);
			var unbParts = Message.Substring(unbStartIndex, unbEndIndex - unbStartIndex).Split(new[] { '+' });

			if (messageType == "ORDERS" || messageType == "CONTRL")
			{
				var ediSenderAddress = unbParts[2].Split(new[] { ':' })[0];

				// The lookup matches keys with whatever comparer the dictionary was built with.
				if (!ediSenderMap.TryGetValue(ediSenderAddress, out var ediSender))
				{
					throw new Exception($"Edi sender address {ediSenderAddress} not found in the database.");
				}

				EdiSenderName = ediSender.CompanyName;
				return;
			}

			throw new Exception($"Unknown Edi EDI type received {messageType}.");
		}
	}
}
