/*
 * Rewrites an XML model stream and returns the result as a new memory stream. If a version is
 * given, it sets the root's Version element. If a connection string is given, it sets the
 * ConnectionString of the first DataSource element in the datasource namespace. The returned
 * stream is rewound so the caller can read it from the start.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace QuaveRen.Server.RestApi
{
    internal static class ModelPatcher
    {
        public static MemoryStream Patch(Stream model, int? version, string connectionString = null)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }
            // The whole stream is parsed before any patching, so malformed XML throws here and
            // nothing is returned.
            var xml = XDocument.Load(model);
            if (xml.Root != null)
            {
                // Version is looked up in the root's own namespace, so a namespaced root gets a
                // namespaced Version element.
                var ns = xml.Root.Name.Namespace;
                if (version != null)
                {
                    var vn = ns + "Version";
                    var ve = xml.Root.Element(vn);
                    if (ve == null)
                    {
                        // A missing Version is inserted as the root's first child; for version 3
                        // this gives a Version element with text 3.
                        xml.Root.AddFirst(new XElement(vn, version));
                    }
                    else
                    {
                        ve.Value = version.Value.ToString(CultureInfo.InvariantCulture);
                    }
                }

                if (!string.IsNullOrWhiteSpace(connectionString))
                {
                    // Only the first DataSource descendant is used; if it has no direct
                    // ConnectionString child, the document is left unchanged without an error.
                    var ds = xml.Root.Descendants().FirstOrDefault(e => Equals(e.Name, Ns.DataSource + "DataSource"));
                    if (ds != null)
                    {
                        var cs = ds.Element(Ns.DataSource + "ConnectionString");
                        if (cs != null)
                        {
                            cs.Value = connectionString;
                        }
                    }
                }
            }

            var result = new MemoryStream();
            // The output has no XML declaration and is UTF-8 without a byte order mark.
            var settings = new XmlWriterSettings { OmitXmlDeclaration = true, Encoding = new UTF8Encoding(false) };
            using (var writer = XmlWriter.Create(result, settings))
            {
                // Disposing the writer flushes its buffered output into result, which must happen
                // before the rewind below.
                xml.WriteTo(writer);
            }
            result.Flush();
            result.Seek(0, SeekOrigin.Begin);

            return result;
        }

        /// <summary>
        /// DataSource and ConnectionString live in this fixed namespace, not in the root's
        /// namespace.
        /// </summary>
        private static class Ns
        {
            public static readonly XNamespace DataSource = "http://www.datadynamics.com/schemas/2008/9/datasource";
        }
    }
}
