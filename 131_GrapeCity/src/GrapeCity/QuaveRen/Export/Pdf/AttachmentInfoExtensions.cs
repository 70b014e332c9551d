/*
 * Moves attachment entries to one of two targets. UpdateSettings writes them into a
 * NameValueCollection under indexed keys, with the content decoded as UTF-8 text. SetAttachments
 * embeds each one in a PDF document as a named file with its description.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using GrapeCity.QuaveRen.Core.Export.Pdf;
using GrapeCity.Documents.Pdf;
using GrapeCity.QuaveRen.Core.Export.Pdf.Settings;

namespace GrapeCity.QuaveRen.Export.Pdf
{
    internal static class AttachmentInfoExtensions
    {
        private static string GetString(byte[] bytes)
        {
            return Encoding.UTF8.GetString(bytes);
        }

        public static void UpdateSettings(this NameValueCollection collection, IEnumerable<AttachmentInfo> settings)
        {
            if (collection == null || settings == null)
                return;
            int i = 0;
            foreach (AttachmentInfo info in settings)
            {
                // The first attachment uses unsuffixed keys, the second gets "1", the third "2",
                // and so on.
                string index = i > 0 ? i.ToString() : string.Empty;
                collection["AttachmentFileName" + index] = info.Name;
                collection["AttachmentFileContent" + index] = GetString(info.Content);
                collection["AttachmentFileDescription" + index] = info.Description;
                i++;
            }
        }

        public static void SetAttachments(this EldeRaDocument document,
            ICollection<AttachmentInfo> _attachments)
        {
            foreach (AttachmentInfo attachment in _attachments)
            {
                // Checked per attachment, so attachments before one with null content are already
                // embedded when the exception is thrown.
                if (attachment.Content == null)
                    throw new System.ArgumentNullException("Content", "Parameter 'Content' cannot be empty");

                FileSpecification fileSpecification =
                    FileSpecification.FromEmbeddedFile(EmbeddedFileStream.FromBytes(document, attachment.Content),
                        attachment.Description);
                fileSpecification.File.FileName = attachment.Name;
                // The attachment name serves both as the embedded file's own name and as its key
                // in the document's embedded file collection.
                document.EmbeddedFiles.Add(attachment.Name, fileSpecification);
            }
        }
    }
}
