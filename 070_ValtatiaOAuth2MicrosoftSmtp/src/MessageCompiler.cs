/*
 * Turns a MailMessage into the text lines of a MIME message and into the list of addresses it goes
 * to. EncodeMessage writes the From, To, optional CC and Subject headers, then opens a
 * multipart/related body whose boundary is new on each call. It adds a single text or HTML part
 * with dot-stuffed lines, then one base64 part per attachment through EncodeAttachment.
 * EncodeAttachment in turn relies on EncodeHeader, StreamToByteArray and SplitBase64. Lines carry
 * no CR/LF terminators. Bcc addresses appear only in GetRecipients, never in the written headers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.IO;
using System.Threading.Tasks;

namespace Valtatia.OAuth2.Microsoft.Smtp
{
    public class MessageCompiler
    {
        public MessageCompiler()
        {
        }

        /// <summary>
        /// Collects To, then CC, then Bcc addresses in first-seen order, skipping exact
        /// (case-sensitive) duplicates; e.g. To a@x, CC a@x, Bcc b@x gives [a@x, b@x].
        /// </summary>
        public virtual List<string> GetRecipients(MailMessage mmMessage)
        {
            var lstRecipients = new List<string>();
            foreach (MailAddress address in mmMessage.To)
            {
                if (!lstRecipients.Contains(address.Address))
                    lstRecipients.Add(address.Address);
            }
            foreach (MailAddress address in mmMessage.CC)
            {
                if (!lstRecipients.Contains(address.Address))
                    lstRecipients.Add(address.Address);
            }
            foreach (MailAddress address in mmMessage.Bcc)
            {
                if (!lstRecipients.Contains(address.Address))
                    lstRecipients.Add(address.Address);
            }
            return lstRecipients;
        }

        public virtual List<string> EncodeMessage(MailMessage mmMessage)
        {
            var lstMessage = new List<string>()
            {
                "From: " + mmMessage.From.ToString(),
                "To: " + mmMessage.To.ToString()
            };
            if (mmMessage.CC.Count > 0)
                lstMessage.Add("CC: " + mmMessage.CC.ToString());
            lstMessage.Add("Subject: " + mmMessage.Subject);

            lstMessage.Add("MIME-Version: 1.0");
            // Change to multipart/mixed to attach non-embedded-type media.
            var strBoundary = "Boundary-" + Guid.NewGuid().ToString();

            // The Guid makes the boundary differ per message, so it is unlikely to clash with body
            // or base64 text.
            lstMessage.Add("Content-type: multipart/related; boundary=\"" + strBoundary + '"');
            // Blank line ends the top-level headers; without it the boundary line would be read as
            // a header.
            lstMessage.Add(string.Empty);
            // Opens the first (body) part; its own headers follow.
            lstMessage.Add("--" + strBoundary);
            if (mmMessage.IsBodyHtml)
                lstMessage.Add("Content-type: text/html; charset=UTF-8");
            else
                lstMessage.Add("Content-type: text/plain; charset=UTF-8");
            lstMessage.Add(string.Empty); // Empty line after the Content-type

            // Splitting on CRLF lets each line be checked for a leading dot; the separators
            // themselves are dropped.
            string[] arrBody = mmMessage.Body.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            // The following loop is to fix RFC
            // https://tools.ietf.org/html/rfc821#page-48
            // Section 4.5.2.TRANSPARENCY.
            for (int i = 0, loopTo = arrBody.Length - 1; i <= loopTo; i++)
            {
                string strLine = arrBody[i];
                // A line starting with "." gets one more dot, so "." becomes ".." and ".x" becomes
                // "..x", and a lone dot in the body cannot end the data early.
                if (strLine.Length > 0 && strLine.StartsWith("."))
                    strLine = "." + strLine;
                lstMessage.Add(strLine);
            }

            foreach (Attachment aAttachment in mmMessage.Attachments)
                EncodeAttachment(lstMessage, strBoundary, aAttachment);
            // The trailing "--" marks the final boundary; it follows the body part and every
            // attachment part.
            lstMessage.Add("--" + strBoundary + "--");

            return lstMessage;
        }

        /// <summary>
        /// Appends one MIME part for the attachment to lstLines, which is shared with
        /// EncodeMessage: a boundary, headers, a blank line, then the content in base64.
        /// </summary>
        private void EncodeAttachment(List<string> lstLines, string strBoundary, Attachment aAttachment)
        {
            var lstHeaderParams = new List<string>();

            lstLines.Add("--" + strBoundary);

            if (aAttachment.ContentType is object)
            {
                lstHeaderParams.Clear();
                foreach (var oParam in aAttachment.ContentType.Parameters)
                {
                    var eParam = (DictionaryEntry)oParam;
                    // Each parameter becomes key="value" with the value quoted as-is, e.g.
                    // name="a.png".
                    lstHeaderParams.Add(eParam.Key.ToString() + "=\"" + eParam.Value.ToString() + '"');
                }
                // An empty media type falls back to application/octet-stream so the part still has
                // a type.
                if (string.IsNullOrEmpty(aAttachment.ContentType.MediaType))
                    lstLines.Add(EncodeHeader("Content-Type", "application/octet-stream", lstHeaderParams));
                else
                    lstLines.Add(EncodeHeader("Content-Type", aAttachment.ContentType.MediaType, lstHeaderParams));
            }
            if (aAttachment.ContentDisposition is object)
            {
                lstHeaderParams.Clear();
                foreach (var oParam in aAttachment.ContentDisposition.Parameters)
                {
                    var eParam = (DictionaryEntry)oParam;
                    lstHeaderParams.Add(eParam.Key.ToString() + "=\"" + eParam.Value.ToString() + '"');
                }
                // An empty disposition type falls back to attachment.
                if (string.IsNullOrEmpty(aAttachment.ContentDisposition.DispositionType))
                    lstLines.Add(EncodeHeader("Content-Disposition", "attachment", lstHeaderParams));
                else
                    lstLines.Add(EncodeHeader("Content-Disposition", aAttachment.ContentDisposition.DispositionType, lstHeaderParams));
            }
            if (!string.IsNullOrEmpty(aAttachment.ContentId))
                lstLines.Add(EncodeHeader("Content-ID", "<" + aAttachment.ContentId + ">"));
            lstLines.Add(EncodeHeader("Content-Transfer-Encoding", "base64"));
            // Blank line separates the part headers from the base64 content.
            lstLines.Add(string.Empty);

            byte[] arrBytes = StreamToByteArray(aAttachment.ContentStream);
            // The whole attachment is encoded, then cut into lines of 256 characters.
            foreach (string strLine in SplitBase64(arrBytes, 256))
                lstLines.Add(strLine);
        }

        /// <summary>
        /// Joins a name, value and optional parameters, e.g. ("Content-Type", "image/png",
        /// [name="a.png"]) gives Content-Type: image/png; name="a.png". A null or empty list adds
        /// nothing.
        /// </summary>
        private string EncodeHeader(string strHeaderName, string strHeaderValue, List<string> lstHeaderParams = null)
        {
            string strHeaderLine = strHeaderName + ": " + strHeaderValue;
            if (lstHeaderParams is object && lstHeaderParams.Count > 0)
                strHeaderLine += "; " + string.Join("; ", lstHeaderParams.ToArray());
            return strHeaderLine;
        }

        /// <summary>
        /// Reads the stream from its current position to the end into memory; the stream itself is
        /// left open.
        /// </summary>
        private byte[] StreamToByteArray(Stream sStream)
        {
            using (var msStream = new MemoryStream())
            {
                sStream.CopyTo(msStream);
                return msStream.ToArray();
            }
        }

        private async Task<byte[]> StreamToByteArrayAsync(Stream sStream)
        {
            using (var msStream = new MemoryStream())
            {
                await sStream.CopyToAsync(msStream).ConfigureAwait(false);
                return msStream.ToArray();
            }
        }

        /// <summary>
        /// Base64-encodes all bytes and yields chunks of intSplitSize characters, the last one
        /// shorter. For example, 600 characters with size 256 give 256, 256 and 88. Empty input
        /// yields nothing, and the checked arithmetic throws on overflow.
        /// </summary>
        private IEnumerable<string> SplitBase64(byte[] abytSource, int intSplitSize)
        {
            string strBase64 = Convert.ToBase64String(abytSource);
            int intLoopLimit;
            var loopTo = checked(strBase64.Length - 1);
            for (int i = 0; intSplitSize < 0 ? i >= loopTo : i <= loopTo; i += intSplitSize)
            {
                intLoopLimit = checked(i + intSplitSize);
                if (intLoopLimit > strBase64.Length)
                    intLoopLimit = strBase64.Length;
                yield return strBase64.Substring(i, checked(intLoopLimit - i));
            }
        }
    }
}
