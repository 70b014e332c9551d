/*
 * Maps RDL namespace URIs to NamespaceUriIdentifier values and back, tells whether a URI is one of
 * the five report-definition namespaces, and pulls the year out of such a URI. The five
 * report-definition XSD files and the snippet XSD are read from manifest resources into static
 * strings when the type is first used. GetSchemas parses those strings into new XmlSchema objects
 * on every call. If any resource is missing, type initialization fails and every member of the
 * class throws TypeInitializationException from then on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml.Schema;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal sealed class RdlSchemas
    {
        private const string Year_10 = "GrapeCity.QuaveRen.Rdl.AssemblyResources.ReportDefinition_2003-10.xsd";
        private const string RdlSchemaUri_2003_10 = "http://schemas.microsoft.com/sqlserver/reporting/2003/10/reportdefinition";
        /// <summary>
        /// Static field initializers run in textual order before the static constructor body, so
        /// every schema string is loaded on first use of the class.
        /// </summary>
        private static string Rdl2003Schema = GetEmbededString(Year_10);

        private const string Year05_01 = "GrapeCity.QuaveRen.Rdl.AssemblyResources.ReportDefinition_2005-01.xsd";
        private const string RdlSchemaUri_2005_01 = "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition";
        private static string Rdl2005Schema = GetEmbededString(Year05_01);

        // Snippet
        private const string GrapeCitySnippet05_02 = "GrapeCity.QuaveRen.Rdl.AssemblyResources.Snippet_2005-02.xsd";
        private const string GrapeCitySnippetUri05_02 = "http://schemas.datadynamics.com/reporting/2005/02/snippet";
        private static string GrapeCitySnippetSchema = GetEmbededString(GrapeCitySnippet05_02);

        /// <summary>
        /// This URI, like the snippet URI, is not in s_rdlNamespaces, so IsRdlNamespace returns
        /// false for it.
        /// </summary>
        internal const string RdlExtensionNamespaceUri = "http://schemas.datadynamics.com/reporting/2005/02/reportdefinition";

        private const string Year08_01 = "GrapeCity.QuaveRen.Rdl.AssemblyResources.ReportDefinition_2008-01.xsd";
        private const string RdlSchemaUri_2008_01 = "http://schemas.microsoft.com/sqlserver/reporting/2008/01/reportdefinition";
        private static string Rdl2008Schema = GetEmbededString(Year08_01);

        private const string Year10_01 = "GrapeCity.QuaveRen.Rdl.AssemblyResources.ReportDefinition_2010-01.xsd";
        private const string RdlSchemaUri_2010_01 = "http://schemas.microsoft.com/sqlserver/reporting/2010/01/reportdefinition";
        private static string Rdl2010Schema = GetEmbededString(Year10_01);

        private const string Year16_01 = "GrapeCity.QuaveRen.Rdl.AssemblyResources.ReportDefinition_2016-01.xsd";
        private const string RdlSchemaUri_2016_01 = "http://schemas.microsoft.com/sqlserver/reporting/2016/01/reportdefinition";
        private static string Rdl2016Schema = GetEmbededString(Year16_01);

        private static readonly HashSet<string> s_rdlNamespaces;

        /// <summary>
        /// Fills the set after the field initializers have run; it holds only the five
        /// report-definition URIs.
        /// </summary>
        static RdlSchemas()
        {
            s_rdlNamespaces = new HashSet<string>
            {
                RdlSchemaUri_2003_10,
                RdlSchemaUri_2005_01,
                RdlSchemaUri_2008_01,
                RdlSchemaUri_2010_01,
                RdlSchemaUri_2016_01
            };
        }

        /// <summary>
        /// The private constructor leaves the class usable only through its static members.
        /// </summary>
        private RdlSchemas()
        {
        }

        /// <summary>
        /// ReportDefinition source schema namespace
        /// </summary>
        public static readonly string ReportNamespaceUri = RdlSchemaUri_2005_01;

        /// <summary>
        /// Determines whether specified namespace is RDL namespace (old or new)
        /// </summary>
        /// <param name="ns">Namespace to check</param>
        /// <returns>True if namespace is RDL namespace; otherwise - false</returns>
        public static bool IsRdlNamespace(string ns)
        {
            // The lookup is an exact, case-sensitive match, so a URI with a trailing slash or
            // different casing returns false.
            return s_rdlNamespaces.Contains(ns);
        }

        /// <summary>
        /// Return RDL schema namespace for specified RDL language version
        /// </summary>
        /// <param name="namespaceUriIdentifier">RDL namespace version</param>
        /// <returns>RDL schema namespace for requested RDL version</returns>
        public static string GetRdlNamespaceUri(NamespaceUriIdentifier namespaceUriIdentifier)
        {
            switch (namespaceUriIdentifier)
            {
                case NamespaceUriIdentifier.Rdl2003:
                    return RdlSchemaUri_2003_10;
                case NamespaceUriIdentifier.RdlExtension:
                    return RdlExtensionNamespaceUri;
                case NamespaceUriIdentifier.Snippet:
                    return GrapeCitySnippetUri05_02;
                case NamespaceUriIdentifier.Rdl2005:
                    return RdlSchemaUri_2005_01;
                case NamespaceUriIdentifier.Rdl2008:
                    return RdlSchemaUri_2008_01;
                case NamespaceUriIdentifier.Rdl2010:
                    return RdlSchemaUri_2010_01;
                case NamespaceUriIdentifier.Rdl2016:
                    return RdlSchemaUri_2016_01;
                // Any other value, Default included, falls back to the 2005-01 URI.
                default:
                    return ReportNamespaceUri;
            }
        }

        /// <summary>
        /// Get Namespace identifier from namespace URI
        /// </summary>
        /// <param name="namespaceUri">URI to check</param>
        /// <returns>Matching namespace identifier</returns>
        public static NamespaceUriIdentifier GetNamespaceUriIdentifier(string namespaceUri)
        {
            // Null and empty input take the same Default result as an unknown URI.
            if (string.IsNullOrEmpty(namespaceUri))
            {
                return NamespaceUriIdentifier.Default;
            }
            // ReportNamespaceUri is the 2005-01 URI, so that URI returns Default here and never
            // gets to the Rdl2005 check below. Converting Rdl2005 to a URI with GetRdlNamespaceUri
            // and back therefore yields Default.
            if (string.CompareOrdinal(namespaceUri, ReportNamespaceUri) == 0)
            {
                return NamespaceUriIdentifier.Default;
            }
            if (string.CompareOrdinal(namespaceUri, RdlSchemaUri_2003_10) == 0)
            {
                return NamespaceUriIdentifier.Rdl2003;
            }
            if (string.CompareOrdinal(namespaceUri, RdlExtensionNamespaceUri) == 0)
            {
                return NamespaceUriIdentifier.RdlExtension;
            }
            if (string.CompareOrdinal(namespaceUri, GrapeCitySnippetUri05_02) == 0)
            {
                return NamespaceUriIdentifier.Snippet;
            }
            if (string.CompareOrdinal(namespaceUri, RdlSchemaUri_2005_01) == 0)
            {
                return NamespaceUriIdentifier.Rdl2005;
            }
            if (string.CompareOrdinal(namespaceUri, RdlSchemaUri_2008_01) == 0)
            {
                return NamespaceUriIdentifier.Rdl2008;
            }
            if (string.CompareOrdinal(namespaceUri, RdlSchemaUri_2010_01) == 0)
            {
                return NamespaceUriIdentifier.Rdl2010;
            }
            if (string.CompareOrdinal(namespaceUri, RdlSchemaUri_2016_01) == 0)
            {
                return NamespaceUriIdentifier.Rdl2016;
            }
            return NamespaceUriIdentifier.Default;
        }

        /// <summary>
        /// Return all the schemas
        /// </summary>
        /// <returns>Array of all schemas</returns>
        public static XmlSchema[] GetSchemas()
        {
            // Returns six schemas in fixed order: 2003, 2005, snippet, 2008, 2010, 2016. The
            // extension namespace has no schema in this list, and each call builds fresh XmlSchema
            // objects.
            return new[] {
                    GetSchemaFromString(Rdl2003Schema),
                    GetSchemaFromString(Rdl2005Schema),
                    GetSchemaFromString(GrapeCitySnippetSchema),
                    GetSchemaFromString(Rdl2008Schema),
                    GetSchemaFromString(Rdl2010Schema),
                    GetSchemaFromString(Rdl2016Schema),
                };
        }

        /// <summary>
        /// Return RDL language version from RDL namespace
        /// </summary>
        /// <param name="namespaceUri">RDL schemas namespace</param>
        /// <returns>RDL language version</returns>
        public static int? GetRdlVersionFromNamespace(string namespaceUri)
        {
            // Matches "/yyyy/nn/reportdefinition". For example, ".../2008/01/reportdefinition"
            // gives 2008, and the extension URI ".../2005/02/reportdefinition" gives 2005. The
            // snippet URI ends in "snippet", so it gives null.
            var yearMatch = new Regex(@"\/(?<year>\d{4})\/\d\d/reportdefinition");
            int? year = null;
            // If there are several matches, the last one wins. A null namespaceUri makes Matches
            // throw ArgumentNullException.
            foreach (Match match in yearMatch.Matches(namespaceUri))
            {
                // Group 1 is the named "year" group, because the pattern has no unnamed capture
                // groups; \d{4} makes the conversion to an integer succeed.
                year = Convert.ToInt32(match.Groups[1].Value);
            }
            return year;
        }

        #region Private helpers

        private static string GetEmbededString(string resourceName)
        {
            // The full manifest name is used as given, with no assembly prefix added.
            var stream = typeof(RdlSchemas).Assembly.GetManifestResourceStream(resourceName);

            // A null stream means the resource is missing; throwing here, during type
            // initialization, makes the class unusable.
            if (stream == null)
            {
                throw new InvalidOperationException("Schema Resource not found.");
            }

            // Disposing the reader also closes the resource stream. The reader detects a
            // byte-order mark and otherwise decodes as UTF-8.
            using (TextReader tr = new StreamReader(stream))
            {
                return tr.ReadToEnd();
            }
        }

        /// <summary>
        /// Create new schema instance from given schema string
        /// </summary>
        /// <param name="schemaString">String with schema definition</param>
        /// <returns>XML schema object</returns>
        private static XmlSchema GetSchemaFromString(string schemaString)
        {
            if (schemaString == null)
                throw new NullReferenceException("schemaString");
#pragma warning disable CA3075
            // With a null validation handler, a malformed schema throws XmlSchemaException instead
            // of being reported through a callback.
            return XmlSchema.Read(new StringReader(schemaString), null);
#pragma warning restore CA3075
        }

        #endregion
    }
}
