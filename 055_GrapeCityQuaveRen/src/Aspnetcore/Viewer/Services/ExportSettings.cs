/*
 * Turns the viewer's export request into fixed values: a document id, an export type, optional
 * interactive actions, and a settings dictionary copied into a NameValueCollection from which the
 * render mode, print flag and file name are read. StreamSettings carries the MIME type and
 * resource name that Response.WriteTo uses for the Content-Type and Content-Disposition headers.
 */
using GrapeCity.QuaveRen.Aspnetcore.Viewer.Implementation;
using GrapeCity.QuaveRen.Document;
using Microsoft.Owin;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace GrapeCity.QuaveRen.Aspnetcore.Viewer.Services
{
    /// <summary>
    /// Export document settings.
    /// </summary>
    internal class ExportSettings
    {
        /// <summary>
        /// Paginated document Id.
        /// </summary>
        public readonly Id<DocumentTask> DocumentId;
        /// <summary>
        /// Export type.
        /// </summary>
        public readonly string ExportType;
        /// <summary>
        /// The interactive actions configured.
        /// </summary>
        public readonly ActionKey[] Interactivity;
        /// <summary>
        /// True unless RenderMode is exactly "Paginated". A missing key reads as null, so with no
        /// RenderMode given it is true.
        /// </summary>
        public readonly bool GalleyMode;
        public readonly NameValueCollection Settings;
        /// <summary>
        /// TRUE if the exported file should be printed immediately.
        /// </summary>
        public readonly bool PrintOnOpen;
        /// <summary>
        /// Name of the resulting file.
        /// </summary>
        public readonly string FileName;

        public ExportSettings(Id<DocumentTask> documentId,
            Dictionary<string, string> settings,
            string exportType,
            ActionKey[] interactivity = null)
        {
            DocumentId = documentId;
            ExportType = exportType;
            Interactivity = interactivity;
            // With a null dictionary, Settings and FileName stay null and both flags stay false.
            if (settings != null)
            {
                // The default NameValueCollection ignores case in keys, so "fileName" and
                // "FileName" collapse into one entry and the later value wins.
                Settings = new NameValueCollection();
                foreach (var pair in settings)
                {
                    Settings[pair.Key] = pair.Value;
                }
                GalleyMode = Settings["RenderMode"] != "Paginated";
                // TryParse leaves PrintOnOpen false when the key is missing or the text is not
                // "true" or "false" in any casing.
                bool.TryParse(Settings["PrintOnOpen"], out PrintOnOpen);
                FileName = Settings["FileName"];
            }
        }
    }

    internal struct StreamSettings
    {
        public readonly string MimeType;
        public readonly string ResourceName;

        public StreamSettings(string mimeType, string resourceName)
        {
            MimeType = mimeType;
            ResourceName = resourceName;
        }
    }
}
