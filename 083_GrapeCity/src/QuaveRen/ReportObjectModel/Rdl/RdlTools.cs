/*
 * Maps between report-definition XML namespace URIs and NamespaceUriIdentifier values. It also
 * tells which URIs are RDL namespaces, pulls a version year out of a URI, and supplies parsed
 * XmlSchema objects for the readers. The XSD texts are read from embedded assembly resources into
 * static strings when the type is first initialized, and GetSchemas parses them again on each
 * call. The 2005 URI is the default, so Default and that URI map to each other in both lookups.
 * Unknown identifiers or URIs are reported through DiagContext and otherwise fall back to that
 * default.
 */
namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text.RegularExpressions;
    using System.Xml.Schema;
    using GrapeCity.QuaveRen.Diagnostics;

    internal sealed class RdlTools
    {
        private const string BaseResourceNamespace = "GrapeCity.QuaveRen.ReportsCore.ReportObjectModel.Rdl";
        private const string Rdl2003SchemaResourceFileName = "GrapeCity.QuaveRen.ReportsCore.ReportObjectModel.Rdl.ReportDefinition_2003-10.xsd";
        private const string Rdl2003NamespaceUri = @"http://schemas.microsoft.com/sqlserver/reporting/2003/10/reportdefinition";
        private const string Rdl2005SchemaResourceFileName = "GrapeCity.QuaveRen.ReportsCore.ReportObjectModel.Rdl.ReportDefinition_2005-01.xsd";
        private const string Rdl2005NamespaceUri = "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition";
        private const string SnippetSchemaResourceFileName = "GrapeCity.QuaveRen.ReportsCore.ReportObjectModel.Rdl.Snippet_2005-02.xsd";
        private const string SnippetNamespaceUri = @"http://schemas.datadynamics.com/reporting/2005/02/snippet";
        /// <summary>
        /// Internal rather than private, so other code in the assembly can use the extension
        /// namespace directly; it is in neither RdlNamespaces nor GetSchemas.
        /// </summary>
        internal const string DDRdlExtensionNamespaceUri = @"http://schemas.datadynamics.com/reporting/2005/02/reportdefinition";
        private const string Rdl2008SchemaResourceFileName = "GrapeCity.QuaveRen.ReportsCore.ReportObjectModel.Rdl.ReportDefinition_2008-01.xsd";
        private const string Rdl2008NamespaceUri = "http://schemas.microsoft.com/sqlserver/reporting/2008/01/reportdefinition";
        private const string Rdl2010SchemaResourceFileName = "GrapeCity.QuaveRen.ReportsCore.ReportObjectModel.Rdl.ReportDefinition_2010-01.xsd";
        private const string Rdl2010NamespaceUri = "http://schemas.microsoft.com/sqlserver/reporting/2010/01/reportdefinition";
        private const string Rdl2016SchemaResourceFileName = "GrapeCity.QuaveRen.ReportsCore.ReportObjectModel.Rdl.ReportDefinition_2016-01.xsd";
        private const string Rdl2016NamespaceUri = @"http://schemas.microsoft.com/sqlserver/reporting/2016/01/reportdefinition";
        /// <summary>
        /// Each initializer reads one embedded resource. If a resource is missing, GetSchemaString
        /// throws, and that surfaces as a TypeInitializationException on first use of RdlTools, so
        /// all six resources must be embedded under these exact names.
        /// </summary>
        private static string Rdl2003SchemaString = GetSchemaString(Rdl2003SchemaResourceFileName);
        private static string Rdl2005SchemaString = GetSchemaString(Rdl2005SchemaResourceFileName);
        private static string SnippetSchemaString = GetSchemaString(SnippetSchemaResourceFileName);
        private static string Rdl2008SchemaString = GetSchemaString(Rdl2008SchemaResourceFileName);
        private static string Rdl2010SchemaString = GetSchemaString(Rdl2010SchemaResourceFileName);
        private static string Rdl2016SchemaString = GetSchemaString(Rdl2016SchemaResourceFileName);
        /// <summary>
        /// Holds only the five dated report-definition URIs; the snippet and extension namespaces
        /// are left out, so IsRdlNamespace returns false for them.
        /// </summary>
        private static readonly HashSet<string> RdlNamespaces = new HashSet<string>(new string[] { Rdl2003NamespaceUri, Rdl2005NamespaceUri, Rdl2008NamespaceUri, Rdl2010NamespaceUri, Rdl2016NamespaceUri });
        /// <summary>
        /// Set from DefaultRdlNamespace, which returns a constant, so this field does not depend on
        /// the order of the static initializers above.
        /// </summary>
        public static readonly string ReportNamespaceUri = DefaultRdlNamespace;

        /// <summary>
        /// The private constructor blocks instances; every member is static.
        /// </summary>
        private RdlTools()
        {
        }

        public static bool IsRdlNamespace(string ns)
        {
            // Exact, case-sensitive match through the set's default string comparer; null returns
            // false.
            return RdlNamespaces.Contains(ns);
        }

        /// <summary>
        /// Maps each identifier to its URI; Default and Rdl2005 both yield the 2005 URI.
        /// </summary>
        public static string GetRdlNamespaceUri(NamespaceUriIdentifier namespaceUriIdentifier)
        {
            // explicit RDL 2005 namespace requested
            if (namespaceUriIdentifier == NamespaceUriIdentifier.Default) // note: this is the de facto RDL namespace for now
            {
                return ReportNamespaceUri;
            }

            if (namespaceUriIdentifier == NamespaceUriIdentifier.Rdl2003)
            {
                return Rdl2003NamespaceUri;
            }

            if (namespaceUriIdentifier == NamespaceUriIdentifier.Snippet)
            {
                return SnippetNamespaceUri;
            }

            if (namespaceUriIdentifier == NamespaceUriIdentifier.Rdl2005)
            {
                return Rdl2005NamespaceUri;
            }

            if (namespaceUriIdentifier == NamespaceUriIdentifier.Rdl2008)
            {
                return Rdl2008NamespaceUri;
            }

            if (namespaceUriIdentifier == NamespaceUriIdentifier.Rdl2010)
            {
                return Rdl2010NamespaceUri;
            }

            if (namespaceUriIdentifier == NamespaceUriIdentifier.Rdl2016)
            {
                return Rdl2016NamespaceUri;
            }

            if (namespaceUriIdentifier == NamespaceUriIdentifier.RdlExtension)
            {
                return DDRdlExtensionNamespaceUri;
            }

            // Unmatched identifiers are reported here; if Fail returns, the caller still receives
            // the default namespace.
            DiagContext.ReportObjectModel.Fail("GetRdlNamespace: A match was not found for the passed in NamespaceUriIdentifier");
            return ReportNamespaceUri;
        }

        /// <summary>
        /// Reverse of GetRdlNamespaceUri using exact ordinal comparisons. For example, the 2010 URI
        /// returns Rdl2010, while the 2005 URI returns Default because the ReportNamespaceUri
        /// comparison runs first.
        /// </summary>
        public static NamespaceUriIdentifier GetNamespaceUriIdentifier(string namespaceUri)
        {
            // Null or empty URIs count as the default namespace rather than as a failure.
            if (string.IsNullOrEmpty(namespaceUri))
                return NamespaceUriIdentifier.Default;
            // explicit RDL 2005 namespace requested
            if (string.CompareOrdinal(
                namespaceUri, ReportNamespaceUri) == 0) // note: this is the de facto namespace for RDL for now
            {
                return NamespaceUriIdentifier.Default;
            }

            if (string.CompareOrdinal(
                namespaceUri, Rdl2003NamespaceUri) == 0)
            {
                return NamespaceUriIdentifier.Rdl2003;
            }

            if (string.CompareOrdinal(
                namespaceUri, DDRdlExtensionNamespaceUri) == 0)
            {
                return NamespaceUriIdentifier.RdlExtension;
            }

            if (string.CompareOrdinal(
                namespaceUri, SnippetNamespaceUri) == 0)
            {
                return NamespaceUriIdentifier.Snippet;
            }

            if (string.CompareOrdinal(
                namespaceUri, Rdl2005NamespaceUri) == 0)
            {
                return NamespaceUriIdentifier.Rdl2005;
            }

            if (string.CompareOrdinal(
                namespaceUri, Rdl2008NamespaceUri) == 0)
            {
                return NamespaceUriIdentifier.Rdl2008;
            }

            if (string.CompareOrdinal(
                namespaceUri, Rdl2010NamespaceUri) == 0)
            {
                return NamespaceUriIdentifier.Rdl2010;
            }

            if (string.CompareOrdinal(
                namespaceUri, Rdl2016NamespaceUri) == 0)
            {
                return NamespaceUriIdentifier.Rdl2016;
            }

            // Unknown URIs are reported, then mapped to Default if Fail returns.
            DiagContext.ReportObjectModel.Fail("GetNamespaceUriIdentifier: A match was not found for the passed in namespaceUri");
            return NamespaceUriIdentifier.Default;
        }

        private static string DefaultRdlNamespace
        {
            // The 2005 namespace is the default, and this also fixes the value of
            // ReportNamespaceUri.
            get { return Rdl2005NamespaceUri; }
        }

        /// <summary>
        /// Get the collection of XmlSchema for the RdlReaders (and Validating Writers in future)
        /// </summary>
        /// <returns>Schemas collection</returns>
        public static XmlSchema[] GetSchemas()
        {
            // Every cached string is parsed again on each call, so each caller gets new XmlSchema
            // objects; the array order is 2003, 2005, snippet, 2008, 2010, 2016.
            return new XmlSchema[]
            {
                BuildXmlSchema(Rdl2003SchemaString),
                BuildXmlSchema(Rdl2005SchemaString),
                BuildXmlSchema(SnippetSchemaString),
                BuildXmlSchema(Rdl2008SchemaString),
                BuildXmlSchema(Rdl2010SchemaString),
                BuildXmlSchema(Rdl2016SchemaString)
            };
        }

        /// <summary>
        /// Returns the four-digit year from a URI ending in /YYYY/MM/reportdefinition, or null when
        /// nothing matches. For example, the 2016 URI yields 2016, and the extension namespace,
        /// which also ends in /2005/02/reportdefinition, yields 2005. The snippet URI yields null.
        /// </summary>
        public static int? GetRdlVersionFromNamespace(string namespaceUri)
        {
            // Built on every call; the pattern is not anchored, so a match anywhere in the string
            // counts.
            Regex yearRegEx = new Regex(@"/(?<year>\d{4})/\d\d/reportdefinition");
            int? versionYear = null;
            // Regex.Matches throws ArgumentNullException for a null URI; when several matches
            // exist, the loop keeps the year of the last one.
            foreach (Match match in yearRegEx.Matches(namespaceUri))
            {
                // Groups[1] is the named year group because it is the only capture group; \d{4}
                // ensures Convert.ToInt32 always receives exactly four digits.
                versionYear = Convert.ToInt32(match.Groups[1].Value);
            }

            return versionYear;
        }

        /// <summary>
        /// Loads an embedded resource by its full manifest name and returns its entire text.
        /// </summary>
        private static string GetSchemaString(string resourceName)
        {
            System.Reflection.Assembly assembly = typeof(RdlTools).Assembly;

            Stream stream = assembly.GetManifestResourceStream(resourceName);
            // A missing resource is caught here, before the null stream could reach StreamReader.
            if (stream == null)
                throw new InvalidOperationException("Schema Resource not found.");

            // Disposing the reader also disposes the resource stream.
            using (TextReader reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        private static XmlSchema BuildXmlSchema(string schemaString)
        {
            // A null schema string is rejected before any parsing.
            if (schemaString == null)
                throw new NullReferenceException("schemaString");

            // With a null validation handler, XmlSchema.Read throws on schema errors instead of
            // reporting them through a callback.
            return XmlSchema.Read(new StringReader(schemaString), null);
        }
    }
}
