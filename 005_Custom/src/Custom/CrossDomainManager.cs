/*
 * Checks and writes a crossdomain.xml policy file in a given folder. Validate classifies an
 * existing file, and Create writes a policy whose site-control permits all, replacing any file
 * already present.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Custom
{
    internal sealed class CrossDomainManager
    {
        private readonly string _filename;

        public CrossDomainManager(string folder)
        {
            // An empty folder string is rejected as well as null.
            if (string.IsNullOrEmpty(folder)) throw new ArgumentNullException("folder");
            _filename = Path.Combine(folder, "crossdomain.xml");
        }
        
        public CrossDomainState Validate()
        {
            if (!File.Exists(_filename))
                return CrossDomainState.NotFound;

            var doc = XDocument.Load(_filename);
            var root = doc.Root;
            // Descendants searches the whole tree, so a site-control element nested at any depth
            // is found.
            var node = root.Descendants("site-control").FirstOrDefault();
            if (node == null) return CrossDomainState.NotSuitable;
            var attribute = node.Attribute("permitted-cross-domain-policies");
            if (attribute == null) return CrossDomainState.NotSuitable;
            // Only the exact values 'none' and 'master-only' are refused, and the comparison is
            // case-sensitive. Any other value, such as 'all', counts as Suitable.
            if (new[] {"none", "master-only"}.Contains(attribute.Value)) return CrossDomainState.NotSuitable;
            return CrossDomainState.Suitable;
        }
        
        public void Create()
        {
            const string xml = "<cross-domain-policy><site-control permitted-cross-domain-policies=\"all\"/></cross-domain-policy>";
            XDocument.Parse(xml).Save(_filename);
        }
    }
}
