/*
 * Finds and rewrites resource references inside report XML. Both public methods load the bytes
 * into an XDocument, bind the prefix ns to the root's default namespace, and run each XPath
 * selector of the resource groups. The drillthrough groups are added only when lateBinding is set.
 * GetReferences returns the distinct non-empty values, while UpdateReferences replaces the values
 * found in a map and saves the document back to bytes.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace GrapeCity.QuaveRen.Aspnet.Designer
{
	static class ReportResources
	{
		/// <summary>
		/// Drillthrough targets are searched only when a caller asks for late binding, unlike
		/// subreports, which sit in the main groups.
		/// </summary>
		private static readonly Dictionary<string, string[]> LateBindingResourceSelectorGroups = new Dictionary<string, string[]>
		{
			{"report", new[]{
				"//ns:Drillthrough/ns:ReportName",
				"//ns:CustomProperty[ns:Name=\"calendar:Action.Drillthrough\"]/ns:Value"} }
		};

		/// <summary>
		/// The group keys only label the resource kind; both public methods read just the selector
		/// arrays, so the keys do not change results.
		/// </summary>
		private static readonly Dictionary<string, string[]> ResourceSelectorGroups = new Dictionary<string, string[]>
		{
			{"report", new[]{
				"//ns:Subreport/ns:ReportName"} },
			{"image", new[]{
				"//ns:Image[not(ns:Source) or (ns:Source = \"External\")]/ns:Value",
				"//ns:BackgroundImage[not(ns:Source) or (ns:Source = \"External\")]/ns:Value"} },
			{"theme", new[]{
				"//rdl:ReportThemes/ns:ThemeUri",
				"//ns:CustomProperty[ns:Name = \"Theme\"]/ns:Value"} }
		};

		public static IEnumerable<string> GetReferences(byte[] content, bool lateBinding = false)
		{
			var contentXml = LoadReport(content);
			if (contentXml.Root == null)
				return Enumerable.Empty<string>();
			var ns = GetXmlNamespaceManager(contentXml);

			IEnumerable<KeyValuePair<string, string[]>> resourceSelectorGroups = ResourceSelectorGroups;
			if (lateBinding)
			{
				resourceSelectorGroups = ResourceSelectorGroups.Concat(LateBindingResourceSelectorGroups);
			}

			return resourceSelectorGroups
				.SelectMany(selectorGroup => selectorGroup.Value, (selectorGroup, selector) => new { selectorGroup, selector })
				.SelectMany(e => contentXml.XPathSelectElements(e.selector, ns), (e, element) => new { e, element })
				.Where(e => !string.IsNullOrEmpty(e.element.Value))
				.Select(e => e.element.Value)
				.Distinct();
		}

		public static byte[] UpdateReferences(byte[] content, Dictionary<string, string> referencesMap, bool lateBinding = false)
		{
			// An empty map returns the input array itself without parsing, so invalid XML goes
			// unreported in that case.
			if (!referencesMap.Any())
				return content;

			var xDocument = LoadReport(content);
			var ns = GetXmlNamespaceManager(xDocument);
			IEnumerable<KeyValuePair<string, string[]>> resourceSelectorGroups = ResourceSelectorGroups;
			if (lateBinding)
			{
				resourceSelectorGroups = ResourceSelectorGroups.Concat(LateBindingResourceSelectorGroups);
			}

			var xmlElements = resourceSelectorGroups
				.SelectMany(selectorGroup => selectorGroup.Value, (selectorGroup, selector) => new { selectorGroup, selector })
				.SelectMany(e => xDocument.XPathSelectElements(e.selector, ns), (e, element) => new { e, element })
				.Where(e => referencesMap.ContainsKey(e.element.Value))
				.Select(e => e.element);

			foreach (var xmlElement in xmlElements)
			{
				xmlElement.SetValue(referencesMap[xmlElement.Value]);
			}

			return SaveReport(xDocument);
		}

		private static XmlNamespaceManager GetXmlNamespaceManager(XDocument document)
		{
			// Selectors use ns for whatever namespace the root declares by default, so the same
			// XPath works whichever default namespace the report has.
			var uri = document.Root.GetDefaultNamespace();
			return new XmlNamespaceManager(new NameTable())
			{
				{ "ns", uri.NamespaceName },
				{ "rdl", "http://schemas.datadynamics.com/reporting/2005/02/reportdefinition" }
			};
		}

		private static XDocument LoadReport(byte[] content)
		{
			try
			{
				using (var stream = new MemoryStream(content))
					return XDocument.Load(stream);
			}
			catch (System.Exception ex)
			{
				// Any load failure, such as malformed XML, surfaces as
				// InvalidReportContentException carrying the parser's message.
				throw new InvalidReportContentException("Report XML content is invalid. " + ex.Message);
			}
		}

		private static byte[] SaveReport(XDocument xDocument)
		{
			using (var stream = new MemoryStream())
			{
				xDocument.Save(stream);
				stream.Position = 0;
				return stream.ToArray();
			}
		}
	}
}
