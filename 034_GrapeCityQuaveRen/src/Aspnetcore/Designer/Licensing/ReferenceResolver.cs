/*
 * Finds and rewrites references to other resources (subreports, images, themes and, optionally,
 * drillthrough targets) inside report XML. Both public methods parse the bytes, bind the "ns"
 * prefix to the root's default namespace plus a fixed "rdl" prefix, and run the same XPath
 * selector tables over the document. GetReferences returns the distinct non-empty values of
 * matched elements; UpdateReferences replaces values found in a map and serializes the document
 * back to bytes. Parse failures surface as InvalidReportContentException, which the error
 * middleware reports as InvalidReportContent.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml;
using System.Xml.XPath;

namespace GrapeCity.QuaveRen.Aspnetcore.Designer.Licensing
{
    internal static class ReferenceResolver
    {
        /// <summary>
        /// Selector groups keyed by resource kind, each holding XPath expressions; these groups are
        /// applied on every call. Image selectors match only when Source is absent or equals
        /// "External".
        /// </summary>
        private static readonly Dictionary<string, string[]> earlyBindingSelectors;
        private static readonly Dictionary<string, string[]> lateBindingSelectors;

        static ReferenceResolver()
        {
            earlyBindingSelectors = new Dictionary<string, string[]>
            {
                { "report", new[] { "//ns:Subreport/ns:ReportName" } },
                { "image", new[] { "//ns:Image[not(ns:Source) or (ns:Source = \"External\")]/ns:Value", "//ns:BackgroundImage[not(ns:Source) or (ns:Source = \"External\")]/ns:Value" } },
                { "theme", new[] { "//rdl:ReportThemes/ns:ThemeUri", "//ns:CustomProperty[ns:Name = \"Theme\"]/ns:Value"}}
            };
            // Used only when lateBinding is true. Both tables have a "report" key, but they are
            // concatenated as sequences rather than merged, so both groups' selectors run.
            lateBindingSelectors = new Dictionary<string, string[]>
            {
                {
                    "report",
                    new[]
                    {
                        "//ns:Drillthrough/ns:ReportName",
                        "//ns:CustomProperty[ns:Name=\"calendar:Action.Drillthrough\"]/ns:Value"
                    }
                }
            };
        }

        public static IEnumerable<string> GetReferences(byte[] content, bool lateBinding = false)
        {
            var xDocument = ParseXml(content);
            var nsRoot = xDocument.Root;
            if (nsRoot == null)
                return Array.Empty<string>();
            var namespaceManager = CreateNamespaceManager(xDocument);
            var selectors = earlyBindingSelectors.AsEnumerable();
            if (lateBinding)
                selectors = selectors.Concat(lateBindingSelectors);
            // Each selector is evaluated on its own and empty values are dropped; Distinct then
            // removes repeats, so an image name used by both an Image and a BackgroundImage
            // appears once.
            var references = selectors.SelectMany(selectorGroup => selectorGroup.Value, (selectorGroup, selector) => new { selectorGroup, selector })
                                      .SelectMany(t => xDocument.XPathSelectElements(t.selector, namespaceManager), (t, element) => new { t.selectorGroup, element })
                                      .Where(t => !string.IsNullOrEmpty(t.element.Value))
                                      .Select(t => t.element.Value);
            return references.Distinct();
        }

        public static byte[] UpdateReferences(byte[] content, Dictionary<string, string> referencesMap, bool lateBinding = false)
        {
            // An empty map returns the original array without parsing it, so invalid XML goes
            // undetected in that case.
            if (!referencesMap.Any())
            {
                return content;
            }

            var xDocument = ParseXml(content);
            var namespaceManager = CreateNamespaceManager(xDocument);
            var earlyBindedSelectors = earlyBindingSelectors.AsEnumerable();
            if (lateBinding)
                earlyBindedSelectors = earlyBindedSelectors.Concat(lateBindingSelectors);
            // Only elements whose current value is a key in the map change. Example: the map
            // {"a.rdlx":"b.rdlx"} turns a ReportName of a.rdlx into b.rdlx and leaves other values
            // untouched.
            var elementsToChange = earlyBindedSelectors.SelectMany(selectorGroup => selectorGroup.Value, (selectorGroup, selector) => new { selectorGroup, selector })
                                                       .SelectMany(t => xDocument.XPathSelectElements(t.selector, namespaceManager), (t, element) => new { t.selectorGroup, element })
                                                       .Where(t => referencesMap.ContainsKey(t.element.Value))
                                                       .Select(t => t.element);
            foreach (var element in elementsToChange)
            {
                element.SetValue(referencesMap[element.Value]);
            }

            return ConvertXmlToByteArray(xDocument);
        }

        private static XmlNamespaceManager CreateNamespaceManager(XDocument document)
        {
            // Binding "ns" to whatever default namespace the root declares lets one set of
            // selectors serve reports of different schemas; elements outside that namespace do not
            // match.
            var nsDefault = document.Root.GetDefaultNamespace();
            var namespaceManager = new XmlNamespaceManager(new NameTable());
            namespaceManager.AddNamespace("ns", nsDefault.NamespaceName);
            namespaceManager.AddNamespace("rdl", "http://schemas.datadynamics.com/reporting/2005/02/reportdefinition");
            return namespaceManager;
        }

        private static XDocument ParseXml(byte[] content)
        {
            try
            {
                // DTDs are ignored and no resolver is set, so external entities are not loaded;
                // whitespace-only nodes are dropped, so saved output does not keep the original
                // formatting.
                var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null, IgnoreWhitespace = true };
                using (var stream = new MemoryStream(content))
                using (var reader = XmlReader.Create(stream, settings))
                {
                    return XDocument.Load(reader);
                }
            }
            catch (Exception exception)
            {
                // Any parse error, including empty content, becomes invalid report content with
                // the parser's message appended.
                throw new InvalidReportContentException($"Report XML content is invalid. {exception.Message}");
            }
        }

        private static byte[] ConvertXmlToByteArray(XDocument xDocument)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                xDocument.Save(stream);
                stream.Position = 0;
                return stream.ToArray();
            }
        }
    }
}
