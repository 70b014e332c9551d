/*
 * Maps each metadata namespace enum value to its XMP namespace URI and uses that mapping on two
 * paths. UpdateSettings flattens metadata entries into a NameValueCollection under indexed keys.
 * SetAdditionalMetadata adds each entry as a property of a PDF document's metadata. Both paths go
 * through ToStringValue, so an enum value outside the three mapped ones stops either loop with an
 * ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using GrapeCity.QuaveRen.Core.Export.Pdf;
using GrapeCity.Documents.Pdf.Security;
using GrapeCity.QuaveRen.Core.Export.Pdf.Settings;

namespace GrapeCity.QuaveRen.Export.Pdf
{
    internal static class AdditionalMetadataInfoExtensions
    {
        private const string PurlOrgNamespace = "http://purl.org/dc/elements/1.1/";
        private const string AdobeXapNamespace = "http://ns.adobe.com/xap/1.0/";
        private const string AdobePdfNamespace = "http://ns.adobe.com/pdf/1.3/";

        private static string ToStringValue(this AdditionalMetadataNamespace value)
        {
            switch (value)
            {
                case AdditionalMetadataNamespace.PurlOrg:
                    return PurlOrgNamespace;
                case AdditionalMetadataNamespace.NsAdobeComXap:
                    return AdobeXapNamespace;
                case AdditionalMetadataNamespace.NsAdobeComPdf:
                    return AdobePdfNamespace;
                default:
                    // The exception message is only the numeric value of the enum, for example "7"
                    // for a value cast from 7.
                    throw new ArgumentException(((int)value).ToString());
            }
        }

        public static void UpdateSettings(this NameValueCollection collection,
            IEnumerable<AdditionalMetadataInfo> settings)
        {
            // A null collection or a null sequence leaves everything unchanged rather than
            // throwing.
            if (collection == null || settings == null)
                return;
            int i = 0;
            foreach (AdditionalMetadataInfo info in settings)
            {
                // The first entry gets unsuffixed keys and later ones get their position, so three
                // entries write AdditionalMetadataKey, AdditionalMetadataKey1 and
                // AdditionalMetadataKey2.
                string index = i > 0 ? i.ToString() : string.Empty;
                collection["AdditionalMetadataNamespace" + index] = ToStringValue(info.Namespace);
                collection["AdditionalMetadataKey" + index] = info.Key;
                collection["AdditionalMetadataValue" + index] = info.Value;
                i++;
            }
        }

        public static void SetAdditionalMetadata(this Documents.Pdf.EldeRaDocument document,
            ICollection<AdditionalMetadataInfo> additionalMetadata)
        {
            foreach (AdditionalMetadataInfo info in additionalMetadata)
            {
                // Entries are added in enumeration order; if one namespace fails to map, the
                // earlier entries stay on the document.
                document.Metadata.AddProperty(ToStringValue(info.Namespace), info.Key, info.Value);
            }
        }
    }
}
