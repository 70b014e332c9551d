/*
 * Moves PDF attachment lists between a flat NameValueCollection of export settings and
 * AttachmentInfo objects, and embeds them into the output document. UpdateSettings writes each
 * attachment as a numbered group of keys. SetSettings reads the same groups back in order, and
 * SetAttachments adds each attachment as an embedded file. File content travels through the
 * collection as a UTF-8 string, converted by FromBytes on the way in and ToBytes on the way out.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.Core.Export.Pdf.Settings;
using GrapeCity.Documents.Pdf;
namespace GrapeCity.QuaveRen.Core.Export.Pdf.Page.Extensions
{
    internal static class AttachmentExtensions
    {
        private static byte[] ToBytes(string value)
        {
            return Encoding.UTF8.GetBytes(value);
        }

        private static string FromBytes(byte[] bytes)
        {
            return Encoding.UTF8.GetString(bytes);
        }

        public static void UpdateSettings(this NameValueCollection collection, IEnumerable<AttachmentInfo> settings)
        {
            if (collection == null || settings == null)
                return;

            var count = 0;
            foreach (var attachment in settings)
            {
                // The first attachment uses the bare key names and each later one appends its
                // zero-based position, so three attachments write AttachmentFileName,
                // AttachmentFileName1 and AttachmentFileName2.
                var suffix = count > 0 ? count.ToString() : string.Empty;
                collection["AttachmentFileName" + suffix] = attachment.Name;
                collection["AttachmentFileContent" + suffix] = FromBytes(attachment.Content);
                collection["AttachmentFileDescription" + suffix] = attachment.Description;
                count++;
            }
        }

        public static void SetSettings(this NameValueCollection settings, ICollection<AttachmentInfo> collection)
        {
            // Lookups below go through this dictionary, which uses the default case-sensitive
            // string comparer.
            var dictionary = settings.AllKeys.ToDictionary(k => k, k => settings[k]);

            var count = 0;
            while (true)
            {
                var suffix = count > 0 ? count.ToString() : string.Empty;
                // Reading stops at the first index whose name or content key is missing, so a gap
                // in the numbering drops every later attachment. The description key is optional.
                if (!dictionary.TryGetValue("AttachmentFileName" + suffix, out var name) ||
                    !dictionary.TryGetValue("AttachmentFileContent" + suffix, out var content))
                {
                    break;
                }

                var attachment = new AttachmentInfo()
                {
                    Name = name,
                    Content = ToBytes(content),
                };
                if (dictionary.TryGetValue("AttachmentFileDescription" + suffix, out string value))
                {
                    attachment.Description = value;
                }

                collection.Add(attachment);
                count++;
            }
        }

        public static void SetAttachments(this EldeRaDocument document, ICollection<AttachmentInfo> _attachments)
        {
            foreach (var attachment in _attachments)
            {
                // Each file is registered under its Name, which also becomes the embedded file's
                // file name, and Description goes into the file specification.
                var fileSpecification = FileSpecification.FromEmbeddedFile(EmbeddedFileStream.FromBytes(document, attachment.Content), attachment.Description);
                fileSpecification.File.FileName = attachment.Name;
                document.EmbeddedFiles.Add(attachment.Name, fileSpecification);
            }
        }
    }
}
