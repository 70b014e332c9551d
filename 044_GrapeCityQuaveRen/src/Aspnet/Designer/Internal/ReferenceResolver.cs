/*
 * Finds and rewrites the external resource references in report definition XML: subreports,
 * images, themes and, optionally, drillthrough targets. Both public methods parse the bytes with
 * Load, bind XPath prefixes with GetNamespaceManager, flatten the selector tables into one list of
 * XPath expressions and run each one against the document. GetReferences returns the distinct
 * non-empty element values. UpdateReferences replaces values that appear as keys in a map and
 * serializes the document back to bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace GrapeCity.QuaveRen.Aspnet.Designer.Internal
{
    internal static class ReferenceResolver
    {
        /// <summary>
        /// These drillthrough targets are used only when lateBinding is true. The second selector
        /// reads the value of a custom property named calendar:Action.Drillthrough.
        /// </summary>
        private static readonly Dictionary<string, string[]> lateBindedResourceSelectors = new Dictionary<string, string[]> {
            {
                "report", new []
                {
                    "//ns:Drillthrough/ns:ReportName",
                    "//ns:CustomProperty[ns:Name=\"calendar:Action.Drillthrough\"]/ns:Value"
                }
            }
        };

        /// <summary>
        /// These selectors are always applied and are grouped by resource kind, but neither method
        /// uses the kind keys, only the XPath strings. An image is matched only when its Source is
        /// missing or "External", so images with any other Source are skipped.
        /// </summary>
        private static readonly Dictionary<string, string[]> resourceSelectors = new Dictionary<string, string[]>
        {
            { "report", new []
                {
                    "//ns:Subreport/ns:ReportName"
                }
            },
            {
                "image", new []
                {
                    "//ns:Image[not(ns:Source) or (ns:Source = \"External\")]/ns:Value",
                    "//ns:BackgroundImage[not(ns:Source) or (ns:Source = \"External\")]/ns:Value"
                }
            },
            {
                "theme", new[] {
                    "//rdl:ReportThemes/ns:ThemeUri",
                    "//ns:CustomProperty[ns:Name = \"Theme\"]/ns:Value" }
            }
        };

        private static XmlNamespaceManager GetNamespaceManager(XDocument document)
        {
            // "ns" is bound to the default namespace of the root element, so the selectors follow
            // whatever namespace the document declares. "rdl" is a fixed URI that only the
            // ReportThemes selector uses.
            var defaultNamespace = document.Root.GetDefaultNamespace();
            var namespaceManager = new XmlNamespaceManager(new NameTable());
            namespaceManager.AddNamespace("ns", defaultNamespace.NamespaceName);
            namespaceManager.AddNamespace("rdl", @"http://schemas.datadynamics.com/reporting/2005/02/reportdefinition");
            return namespaceManager;
        }

        private static XDocument Load(byte[] content)
        {
            try
            {
                using (var stream = new MemoryStream(content))
                {
                    return XDocument.Load(stream);
                }
            }
            catch (Exception e)
            {
                // Any parse failure is rethrown as InvalidReportContentException with the parser's
                // message appended, and that includes empty content.
                throw new InvalidReportContentException("Report XML content is invalid. " + e.Message);
            }
        }

        private static byte[] Save(XDocument xDocument)
        {
            using (var stream = new System.IO.MemoryStream())
            {
                xDocument.Save(stream);
                stream.Position = 0;
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Gets references from report definition.
        /// </summary>
        public static IEnumerable<string> GetReferences(byte[] content, bool lateBinding = false)
        {
            var xDocument = Load(content);

            var root = xDocument.Root;

            if (root == null)
                return Array.Empty<string>();

            var namespaceManager = GetNamespaceManager(xDocument);

            IEnumerable<KeyValuePair<string, string[]>> selectors = resourceSelectors;

            if (lateBinding)
                selectors = selectors.Concat(lateBindedResourceSelectors);

            // The matches from all selectors are gathered, empty values are dropped and duplicates
            // are removed. For example, two Subreport elements naming "Sales.rdlx" plus an Image
            // with an empty Value yield just "Sales.rdlx". The query is lazy, so the XPath runs
            // only when the caller enumerates the result.
            return selectors
                .SelectMany(selectorGroup => selectorGroup.Value,
                    (selectorGroup, selector) => new { selectorGroup, selector })
                .SelectMany(_ => xDocument.XPathSelectElements(_.selector, namespaceManager),
                    (_, element) => new { selectorGroup = _, element })
                .Where(_ => !string.IsNullOrEmpty(_.element.Value))
                .Select(_ => _.element.Value).Distinct();
        }

        /// <summary>
        /// Rewrite references from report definition
        /// </summary>
        public static byte[] UpdateReferences(byte[] content, Dictionary<string, string> referencesMap, bool lateBinding = false)
        {
            // An empty map returns the input bytes unchanged, without parsing or re-serializing
            // them.
            if (!referencesMap.Any())
                return content;

            var xDocument = Load(content);
            var namespaceManager = GetNamespaceManager(xDocument);

            IEnumerable<KeyValuePair<string, string[]>> selectors = resourceSelectors;

            if (lateBinding)
                selectors = selectors.Concat(lateBindedResourceSelectors);

            // Only exact, case-sensitive matches are replaced. With the map {"logo.png":
            // "images/logo.png"}, an Image Value of "logo.png" becomes "images/logo.png" while
            // "Logo.png" stays as it is.
            foreach (var element in selectors
                .SelectMany(selectorGroup => selectorGroup.Value,
                    (selectorGroup, selector) => new { selectorGroup, selector })
                .SelectMany(_ => xDocument.XPathSelectElements(_.selector, namespaceManager),
                    (_, element) => new { selectorGroup = _, element })
                .Where(_ => referencesMap.ContainsKey(_.element.Value))
                .Select(_ => _.element))
            {
                element.SetValue(referencesMap[element.Value]);
            }

            // The output is a re-serialized document, so its formatting may differ from the input
            // even where no value changed.
            return Save(xDocument);
        }
    }
}
