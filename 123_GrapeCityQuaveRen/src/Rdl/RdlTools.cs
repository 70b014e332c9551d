/*
 * Maps report-definition XML namespace URIs to NamespaceUriIdentifier values and back, tells which
 * URIs are report-definition namespaces, extracts the year from such a URI, and supplies the
 * embedded XSD schemas for the supported formats. Static field initializers read the schema texts
 * from assembly resources when the class is first used. GetSchemas then parses those cached
 * strings into new XmlSchema objects on each call. The 2005 namespace is the default: an empty
 * URI, or an unrecognized one outside the QuaveRen reporting root, maps to Default, and Default
 * maps back to the 2005 URI.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml.Schema;
using GrapeCity.QuaveRen.Rdl.Surrogates;

namespace GrapeCity.QuaveRen.Rdl
{
	internal sealed class RdlTools
	{
		/// <summary>
		/// Prefix of every schema resource name; the full manifest name is this prefix, a dot and
		/// the .xsd file name, and it must match the embedded resource exactly or loading fails.
		/// </summary>
		private const string BaseResourceNamespace = "GrapeCity.QuaveRen.Rdl.AssemblyResources";

		/// <summary>
		/// Static initializers run in textual order on first use of the class, so every schema
		/// resource is read once up front; if any is missing, GetSchemaString throws and the type
		/// fails with a TypeInitializationException, making every member unusable.
		/// </summary>
		private static string Rdl2003SchemaString = GetSchemaString($"{BaseResourceNamespace}.ReportDefinition_2003-10.xsd");
		private static string Rdl2005SchemaString = GetSchemaString($"{BaseResourceNamespace}.ReportDefinition_2005-01.xsd");
		private const string Rdl2003SchemaResourceFileName = $"{BaseResourceNamespace}.ReportDefinition_2003-10.xsd";
		private const string Rdl2003NamespaceUri = "http://schemas.microsoft.com/sqlserver/reporting/2003/10/reportdefinition";
		private const string Rdl2005SchemaResourceFileName = $"{BaseResourceNamespace}.ReportDefinition_2005-01.xsd";
		private const string Rdl2005NamespaceUri = "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition";
		private static readonly string SnippetSchemaString = GetSchemaString($"{BaseResourceNamespace}.Snippet_2005-02.xsd");
		private const string SnippetSchemaResourceFileName = $"{BaseResourceNamespace}.Snippet_2005-02.xsd";
		private const string SnippetNamespaceUri = "http://schemas.datadynamics.com/reporting/2005/02/snippet";
		internal const string DDRdlExtensionNamespaceUri = "http://schemas.datadynamics.com/reporting/2005/02/reportdefinition";
		private static string Rdl2008SchemaString = GetSchemaString($"{BaseResourceNamespace}.ReportDefinition_2008-01.xsd");
		private const string Rdl2008SchemaResourceFileName = $"{BaseResourceNamespace}.ReportDefinition_2008-01.xsd";
		private const string Rdl2008NamespaceUri = "http://schemas.microsoft.com/sqlserver/reporting/2008/01/reportdefinition";
		private static string Rdl2010SchemaString = GetSchemaString($"{BaseResourceNamespace}.ReportDefinition_2010-01.xsd");
		private const string Rdl2010SchemaResourceFileName = $"{BaseResourceNamespace}.ReportDefinition_2010-01.xsd";
		private const string Rdl2010NamespaceUri = "http://schemas.microsoft.com/sqlserver/reporting/2010/01/reportdefinition";
		private static string Rdl2011SchemaString = GetSchemaString($"{BaseResourceNamespace}.ReportDefinition_2011-01.xsd");
		private const string Rdl2011SchemaResourceFileName = $"{BaseResourceNamespace}.ReportDefinition_2011-01.xsd";
		private const string Rdl2011NamespaceUri = "http://schemas.microsoft.com/sqlserver/reporting/2011/01/reportdefinition";
		private static string Rdl2012SchemaString = GetSchemaString($"{BaseResourceNamespace}.ReportDefinition_2012-01.xsd");
		private const string Rdl2012SchemaResourceFileName = $"{BaseResourceNamespace}.ReportDefinition_2012-01.xsd";
		private const string Rdl2012NamespaceUri = "http://schemas.microsoft.com/sqlserver/reporting/2012/01/reportdefinition";
		private static string Rdl2013SchemaString = GetSchemaString($"{BaseResourceNamespace}.ReportDefinition_2013-01.xsd");
		private const string Rdl2013SchemaResourceFileName = $"{BaseResourceNamespace}.ReportDefinition_2013-01.xsd";
		private const string Rdl2013NamespaceUri = "http://schemas.microsoft.com/sqlserver/reporting/2013/01/reportdefinition";
		private static string Rdl2016SchemaString = GetSchemaString($"{BaseResourceNamespace}.ReportDefinition_2016-01.xsd");
		private const string Rdl2016SchemaResourceFileName = $"{BaseResourceNamespace}.ReportDefinition_2016-01.xsd";
		private const string Rdl2016NamespaceUri = "http://schemas.microsoft.com/sqlserver/reporting/2016/01/reportdefinition";
		private static string ArRdl2022SchemaString = GetSchemaString($"{BaseResourceNamespace}.ActiveReportDefinition_2022-01.xsd");
		private const string ArRdl2022SchemaResourceFileName = $"{BaseResourceNamespace}.ActiveReportDefinition_2022-01.xsd";
		private const string ArRdl2022NamespaceUri = "http://cdn.grapecity.com/QuaveRen/reporting/2022/01/reportdefinition";
		private static string ArRdl2023_04SchemaString = GetSchemaString($"{BaseResourceNamespace}.ActiveReportDefinition_2023-04.xsd");
		private const string ArRdl2023_04SchemaResourceFileName = $"{BaseResourceNamespace}.ActiveReportDefinition_2023-04.xsd";
		private const string ArRdl2023_04NamespaceUri = "http://cdn.grapecity.com/QuaveRen/reporting/2023/04/reportdefinition";
		private static string ArRdl2023_08SchemaString = GetSchemaString($"{BaseResourceNamespace}.ActiveReportDefinition_2023-08.xsd");
		private const string ArRdl2023_08SchemaResourceFileName = $"{BaseResourceNamespace}.ActiveReportDefinition_2023-08.xsd";
		private const string ArRdl2023_08NamespaceUri = "http://cdn.grapecity.com/QuaveRen/reporting/2023/08/reportdefinition";
		/// <summary>
		/// The eleven report-definition namespaces that IsRdlNamespace accepts; the snippet and
		/// extension namespaces are not in the set, and lookups use the default ordinal,
		/// case-sensitive string comparer.
		/// </summary>
		private static readonly HashSet<string> RdlNamespaces = new HashSet<string>
		{
			Rdl2003NamespaceUri,
			Rdl2005NamespaceUri,
			Rdl2008NamespaceUri,
			Rdl2010NamespaceUri,
			Rdl2011NamespaceUri,
			Rdl2012NamespaceUri,
			Rdl2013NamespaceUri,
			Rdl2016NamespaceUri,
			ArRdl2022NamespaceUri,
			ArRdl2023_04NamespaceUri,
			ArRdl2023_08NamespaceUri
		};

		/// <summary>
		/// Resolves to the 2005 URI; DefaultRdlNamespace returns a constant, so this value is
		/// correct wherever it falls in the initialization order.
		/// </summary>
		public static readonly string ReportNamespaceUri = DefaultRdlNamespace;

		/// <summary>
		/// All members are static and the private constructor prevents instances.
		/// </summary>
		private RdlTools()
		{
		}

		public static bool IsRdlNamespace(string ns)
		{
			// A null ns returns false rather than throwing.
			return RdlNamespaces.Contains(ns);
		}

		public static string GetRdlNamespaceUri(NamespaceUriIdentifier namespaceUriIdentifier)																										
		{
			// Each listed identifier maps to its own URI; Default and any value not listed fall
			// through to ReportNamespaceUri, the 2005 URI.
			switch (namespaceUriIdentifier)
			{
				case NamespaceUriIdentifier.Rdl2003: return Rdl2003NamespaceUri;
				case NamespaceUriIdentifier.Snippet: return SnippetNamespaceUri;
				case NamespaceUriIdentifier.Rdl2005: return Rdl2005NamespaceUri;
				case NamespaceUriIdentifier.Rdl2008: return Rdl2008NamespaceUri;
				case NamespaceUriIdentifier.Rdl2010: return Rdl2010NamespaceUri;
				case NamespaceUriIdentifier.Rdl2011: return Rdl2011NamespaceUri;
				case NamespaceUriIdentifier.Rdl2012: return Rdl2012NamespaceUri;
				case NamespaceUriIdentifier.Rdl2013: return Rdl2013NamespaceUri;
				case NamespaceUriIdentifier.Rdl2016: return Rdl2016NamespaceUri;
				case NamespaceUriIdentifier.Ar2022: return ArRdl2022NamespaceUri;
				case NamespaceUriIdentifier.Ar2023_04: return ArRdl2023_04NamespaceUri;
				case NamespaceUriIdentifier.Ar2023_08: return ArRdl2023_08NamespaceUri;
				case NamespaceUriIdentifier.RdlExtension: return DDRdlExtensionNamespaceUri;
			}

			return ReportNamespaceUri;
		}

		public static NamespaceUriIdentifier GetNamespaceUriIdentifier(string namespaceUri)																										
		{
			// The comparisons below are ordinal and case-sensitive, so a URI differing only in
			// letter case is not recognized.
			if (string.IsNullOrEmpty(namespaceUri))
			{
				return NamespaceUriIdentifier.Default;
			}

			// The 2005 URI equals ReportNamespaceUri, so it is caught here and yields Default
			// rather than Rdl2005; GetRdlNamespaceUri(Default) gives the same URI back.
			if (string.CompareOrdinal(namespaceUri, ReportNamespaceUri) == 0)
			{
				return NamespaceUriIdentifier.Default;
			}

			if (string.CompareOrdinal(namespaceUri, Rdl2003NamespaceUri) == 0)
			{
				return NamespaceUriIdentifier.Rdl2003;
			}

			if (string.CompareOrdinal(namespaceUri, DDRdlExtensionNamespaceUri) == 0)
			{
				return NamespaceUriIdentifier.RdlExtension;
			}

			if (string.CompareOrdinal(namespaceUri, SnippetNamespaceUri) == 0)
			{
				return NamespaceUriIdentifier.Snippet;
			}

			if (string.CompareOrdinal(namespaceUri, Rdl2005NamespaceUri) == 0)
			{
				return NamespaceUriIdentifier.Rdl2005;
			}

			if (string.CompareOrdinal(namespaceUri, Rdl2008NamespaceUri) == 0)
			{
				return NamespaceUriIdentifier.Rdl2008;
			}

			if (string.CompareOrdinal(namespaceUri, Rdl2010NamespaceUri) == 0)
			{
				return NamespaceUriIdentifier.Rdl2010;
			}

			if (string.CompareOrdinal(namespaceUri, Rdl2011NamespaceUri) == 0)
			{
				return NamespaceUriIdentifier.Rdl2011;
			}

			if (string.CompareOrdinal(namespaceUri, Rdl2012NamespaceUri) == 0)
			{
				return NamespaceUriIdentifier.Rdl2012;
			}

			if (string.CompareOrdinal(namespaceUri, Rdl2013NamespaceUri) == 0)
			{
				return NamespaceUriIdentifier.Rdl2013;
			}

			if (string.CompareOrdinal(namespaceUri, Rdl2016NamespaceUri) == 0)
			{
				return NamespaceUriIdentifier.Rdl2016;
			}

			if (string.CompareOrdinal(namespaceUri, ArRdl2022NamespaceUri) == 0)
			{
				return NamespaceUriIdentifier.Ar2022;
			}

			if (string.CompareOrdinal(namespaceUri, ArRdl2023_04NamespaceUri) == 0)
			{
				return NamespaceUriIdentifier.Ar2023_04;
			}

			if (string.CompareOrdinal(namespaceUri, ArRdl2023_08NamespaceUri) == 0)
			{
				return NamespaceUriIdentifier.Ar2023_08;
			}

			// Any other URI under the QuaveRen reporting root is treated as the newest known
			// format, Ar2023_08.
			if (namespaceUri.StartsWith("http://cdn.grapecity.com/QuaveRen/reporting/"))
			{
				return NamespaceUriIdentifier.Ar2023_08;
			}

			// Any other URI, such as an unrelated namespace, also yields Default, which
			// GetRdlNamespaceUri maps to the 2005 URI.
			return NamespaceUriIdentifier.Default;
		}

		/// <summary>
		/// True only for the three QuaveRen-specific formats; the report-definition formats
		/// from 2003 through 2016 give false.
		/// </summary>
		internal static bool IsQuaveRen2022OrLaterFormat(NamespaceUriIdentifier namespaceUriIdentifier)
		{
			switch (namespaceUriIdentifier)
			{
				case NamespaceUriIdentifier.Ar2022:
				case NamespaceUriIdentifier.Ar2023_04:
				case NamespaceUriIdentifier.Ar2023_08:
					return true;
			}
			return false;
		}

		/// <summary>
		/// The namespace used when no specific version is identified; ReportNamespaceUri takes its
		/// value from here.
		/// </summary>
		static private string DefaultRdlNamespace => Rdl2005NamespaceUri;


		public static XmlSchema[] GetSchemas()
		{
			// Each call parses every cached schema string again, so callers receive new XmlSchema
			// objects; the array holds twelve schemas in this order, with the snippet schema
			// third.
			return new[] {
					BuildXmlSchema(Rdl2003SchemaString),
					BuildXmlSchema(Rdl2005SchemaString),
					BuildXmlSchema(SnippetSchemaString),
					BuildXmlSchema(Rdl2008SchemaString),
					BuildXmlSchema(Rdl2010SchemaString),
					BuildXmlSchema(Rdl2011SchemaString),
					BuildXmlSchema(Rdl2012SchemaString),
					BuildXmlSchema(Rdl2013SchemaString),
					BuildXmlSchema(Rdl2016SchemaString),
					BuildXmlSchema(ArRdl2022SchemaString),
					BuildXmlSchema(ArRdl2023_04SchemaString),
					BuildXmlSchema(ArRdl2023_08SchemaString)
			};
		}

		public static int? GetRdlVersionFromNamespace(string namespaceUri)
		{
			// Captures the four digits before /MM/reportdefinition; for example, the 2016 URI
			// yields 2016, the snippet URI (ending in /snippet) yields null, and the extension
			// URI, which also ends in /2005/02/reportdefinition, yields 2005. If there are several
			// matches, the last one wins; a null argument makes Matches throw
			// ArgumentNullException.
			Regex reDate = new Regex(@"/(?<year>\d{4})/\d\d/reportdefinition");

			int? version = null;
			foreach (Match m in reDate.Matches(namespaceUri))
				version = Convert.ToInt32(m.Groups[1].Value);

			return version;
		}

		private static string GetSchemaString(string resourceName)
		{
			// GetManifestResourceStream returns null for an unknown name, which is turned into an
			// exception here.
			var schemaStream = typeof(RdlTools).Assembly.GetManifestResourceStream(resourceName);
			if (schemaStream == null)
				throw new System.InvalidOperationException("Schema Resource not found.");
			using TextReader reader = new StreamReader(schemaStream);
			return reader.ReadToEnd();
		}

		private static XmlSchema BuildXmlSchema(string schemaString)
		{
			if (schemaString == null)
			{
				throw new System.NullReferenceException("schemaString");
			}
			// With no validation handler, XmlSchema.Read throws XmlSchemaException on a malformed
			// schema instead of reporting it through an event.
			var s = XmlSchema.Read(new StringReader(schemaString), null);
			return s;
		}

	}
}
