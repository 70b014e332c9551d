/*
 * Converts additional metadata entries between a flat NameValueCollection of export settings,
 * AdditionalMetadataInfo objects and the output document's metadata. Each entry's namespace enum
 * is stored and passed on as one of three fixed namespace URIs. The two private mapping methods
 * translate in both directions and throw ArgumentException for anything else. UpdateSettings
 * writes numbered key groups, SetSettings reads them back in the same order, and
 * SetAdditionalMetadata adds each entry as a metadata property.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using GrapeCity.QuaveRen.Core.Export.Pdf.Settings;
using GrapeCity.Documents.Pdf;
namespace GrapeCity.QuaveRen.Core.Export.Pdf.Page.Extensions
{
    internal static class MetadataExtensions
    {
        private const string PurlOrgNamespace = "http://purl.org/dc/elements/1.1/";
        private const string AdobeXapNamespace = "http://ns.adobe.com/xap/1.0/";
        private const string AdobePdfNamespace = "http://ns.adobe.com/pdf/1.3/";

        /// <summary>
        /// Returns the full namespace URI, not a prefix, for the three known enum values. Any other
        /// value throws, with the numeric value of the enum as the message.
        /// </summary>
        private static string ToXmlNamespaceAbbreviation(this AdditionalMetadataNamespace ns)
        {
            switch (ns)
            {
                case AdditionalMetadataNamespace.PurlOrg:
                    return PurlOrgNamespace;
                case AdditionalMetadataNamespace.NsAdobeComXap:
                    return AdobeXapNamespace;
                case AdditionalMetadataNamespace.NsAdobeComPdf:
                    return AdobePdfNamespace;
                default:
                    throw new ArgumentException(((int)ns).ToString());
            }
        }

        /// <summary>
        /// Inverse of ToXmlNamespaceAbbreviation: the string must equal one of the three URIs
        /// exactly, so a missing trailing slash or different casing throws.
        /// </summary>
        private static AdditionalMetadataNamespace ToAdditionalMetadataNamespace(string ns)
        {
            switch (ns)
            {
                case PurlOrgNamespace:
                    return AdditionalMetadataNamespace.PurlOrg;
                case AdobePdfNamespace:
                    return AdditionalMetadataNamespace.NsAdobeComPdf;
                case AdobeXapNamespace:
                    return AdditionalMetadataNamespace.NsAdobeComXap;
                default:
                    throw new ArgumentException(string.Format("Unknown namespace '{0}", ns));
            }
        }

        public static void UpdateSettings(this NameValueCollection collection, IEnumerable<AdditionalMetadataInfo> settings)
        {
            if (collection == null || settings == null)
                return;

            var count = 0;
            foreach (var metadata in settings)
            {
                // The first entry has no suffix and the second uses 1, so two entries write
                // AdditionalMetadataKey and AdditionalMetadataKey1, along with the matching
                // namespace and value keys.
                var suffix = count > 0 ? count.ToString() : string.Empty;
                collection["AdditionalMetadataNamespace" + suffix] = metadata.Namespace.ToXmlNamespaceAbbreviation();
                collection["AdditionalMetadataKey" + suffix] = metadata.Key;
                collection["AdditionalMetadataValue" + suffix] = metadata.Value;
                count++;
            };
        }

        public static void SetSettings(this NameValueCollection settings, ICollection<AdditionalMetadataInfo> collection)
        {
            // The dictionary compares keys case-sensitively, so the key names below must match
            // exactly.
            var dictionary = settings.AllKeys.ToDictionary(k => k, k => settings[k]);

            var count = 0;
            while (true)
            {
                var suffix = count > 0 ? count.ToString() : string.Empty;
                // All three keys of a group must be present. The first incomplete group ends
                // reading, and any later groups are ignored.
                if (!dictionary.TryGetValue("AdditionalMetadataNamespace" + suffix, out var ns) ||
                    !dictionary.TryGetValue("AdditionalMetadataKey" + suffix, out var key) ||
                    !dictionary.TryGetValue("AdditionalMetadataValue" + suffix, out var value))
                {
                    break;
                }

                var metadata = new AdditionalMetadataInfo()
                {
                    Namespace = ToAdditionalMetadataNamespace(ns),
                    Key = key,
                    Value = value,
                };
                collection.Add(metadata);
                count++;
            }
        }

        public static void SetAdditionalMetadata(this EldeRaDocument document, ICollection<AdditionalMetadataInfo> additionalMetadata)
        {
            foreach (var metadata in additionalMetadata)
            {
                // Each property is added under the namespace URI with its key and value, in the
                // collection's order.
                document.Metadata.AddProperty(metadata.Namespace.ToXmlNamespaceAbbreviation(), metadata.Key, metadata.Value);
            }
        }
    }
}
