/*
 * Maps report-definition XML namespace URIs to NamespaceUriIdentifier values and back, and holds
 * the XSD schemas for those formats, read from embedded resources. All members are static. During
 * type initialization each schema file is read into a string, and the Schemas array then parses
 * those strings, so a missing or malformed resource makes the first use of the class fail with a
 * TypeInitializationException. GetNamespaceUriIdentifier and GetRdlNamespaceUri convert in
 * opposite directions, and the 2005 URI stands for Default on both sides.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml.Schema;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class RdlSchemaRegistry
	{
		/// <summary>
		/// The private constructor blocks instances; every member is used through the type.
		/// </summary>
		private RdlSchemaRegistry()
		{
		}

		/// <summary>
		/// Exact, case-sensitive set lookup, so a URI that only shares a prefix with a listed one
		/// returns false. A null argument also returns false.
		/// </summary>
		public static bool IsRdlNamespace(string ns)
		{
			return RdlNamespaces.Contains(ns);
		}

		/// <summary>
		/// Both Default and any unlisted enum value give the 2005 URI. Converting an identifier to
		/// a URI and back returns the same identifier for every case here except Rdl2005, which
		/// comes back as Default.
		/// </summary>
		public static string GetRdlNamespaceUri(NamespaceUriIdentifier namespaceUriIdentifier)
		{
			switch (namespaceUriIdentifier)
			{
				case NamespaceUriIdentifier.Default:
					return ReportNamespaceUri;

				case NamespaceUriIdentifier.Rdl2003:
					return Rdl2003NamespaceUri;

				case NamespaceUriIdentifier.Snippet:
					return SnippetNamespaceUri;

				case NamespaceUriIdentifier.Rdl2005:
					return Rdl2005NamespaceUri;

				case NamespaceUriIdentifier.Rdl2008:
					return Rdl2008NamespaceUri;

				case NamespaceUriIdentifier.Rdl2010:
					return Rdl2010NamespaceUri;

				case NamespaceUriIdentifier.Rdl2011:
					return Rdl2011NamespaceUri;

				case NamespaceUriIdentifier.Rdl2012:
					return Rdl2012NamespaceUri;

				case NamespaceUriIdentifier.Rdl2013:
					return Rdl2013NamespaceUri;

				case NamespaceUriIdentifier.Rdl2016:
					return Rdl2016NamespaceUri;

				case NamespaceUriIdentifier.Ar2022:
					return ArRdl2022NamespaceUri;

				case NamespaceUriIdentifier.Ar2023_04:
					return ArRdl2023_04NamespaceUri;

				case NamespaceUriIdentifier.Ar2023_08:
					return ArRdl2023_08NamespaceUri;
				
				case NamespaceUriIdentifier.RdlExtension:
					return DDRdlExtensionNamespaceUri;

				default:
					return ReportNamespaceUri;
			}
		}

		/// <summary>
		/// The checks run in order and compare ordinally, so the first exact match wins. Because
		/// ReportNamespaceUri is the 2005 URI, that URI returns Default at the earlier check, and
		/// the Rdl2005 branch is reached only if ReportNamespaceUri changes. A URI matching neither
		/// an exact value nor the shared prefix, such as a reporting URI for a later year, falls
		/// through to Default.
		/// </summary>
		public static NamespaceUriIdentifier GetNamespaceUriIdentifier(string namespaceUri)
		{
			if (string.IsNullOrEmpty(namespaceUri))
			{
				return NamespaceUriIdentifier.Default;
			}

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


			// Any other URI under the common QuaveRen prefix is treated as the newest known
			// format, Ar2023_08. The exact matches above have already returned for the 2022 and
			// 2023/04 URIs.
			if (namespaceUri.StartsWith(ArNamespaceUriStart)
				&& !namespaceUri.Equals(ArRdl2022NamespaceUri)
				&& !namespaceUri.Equals(ArRdl2023_04NamespaceUri))
			{
				return NamespaceUriIdentifier.Ar2023_08;
			}

			// return default for all unknown namespaces
			return NamespaceUriIdentifier.Default;
		}

		/// <summary>
		/// Because GetNamespaceUriIdentifier sends every URI under the shared prefix to one of
		/// these three values, this returns true for any such URI after conversion.
		/// </summary>
		internal static bool IsArNamespaceIdentifier(NamespaceUriIdentifier identifier)
		{
			return identifier == NamespaceUriIdentifier.Ar2022 || identifier == NamespaceUriIdentifier.Ar2023_04 ||
			       identifier == NamespaceUriIdentifier.Ar2023_08;
		}

		/// <summary>
		/// This is the only source for ReportNamespaceUri, so changing it moves the Default mapping
		/// in both GetNamespaceUriIdentifier and GetRdlNamespaceUri.
		/// </summary>
		private static string DefaultNamespaceUri
		{
			get { return Rdl2005NamespaceUri; }
		}

		/// <summary>
		/// Returns the shared static array itself, so a caller that writes into it changes what
		/// every later caller receives.
		/// </summary>
		public static XmlSchema[] GetSchemas()
		{
			return Schemas;
		}

		/// <summary>
		/// The regex takes the four-digit year before a two-digit month and "/reportdefinition". If
		/// several places match, the loop keeps the last one. The 2016 URI gives 2016, the 2023/08
		/// URI under the shared prefix gives 2023, and the snippet URI, which ends in "/snippet",
		/// gives null. Groups[1] is the named "year" group because the pattern has no unnamed
		/// capturing groups. A null URI makes Matches throw.
		/// </summary>
		public static int? GetRdlVersionFromNamespace(string namespaceUri)
		{
			var re = new Regex(@"/(?<year>\d{4})/\d\d/reportdefinition");
			int? version = null;

			foreach (Match match in re.Matches(namespaceUri))
				version = Convert.ToInt32(match.Groups[1].Value);

			return version;
		}

		/// <summary>
		/// Takes the full manifest resource name, with no prefix added. Disposing the reader also
		/// closes the resource stream.
		/// </summary>
		private static string ReadSchemaResource(string resourceName)
		{
			var Stream = typeof (RdlSchemaRegistry).Assembly.GetManifestResourceStream(resourceName);
			if (Stream == null)
			{
				throw new InvalidOperationException("Schema Resource not found.");
			}
			using (TextReader TextReader = new StreamReader(Stream))
			{
				return TextReader.ReadToEnd();
			}
		}

		/// <summary>
		/// XmlSchema.Read is given no validation handler, so a malformed schema throws instead of
		/// being reported through a callback.
		/// </summary>
		private static XmlSchema ParseSchema(string schemaString)
		{
			if (schemaString == null)
			{
				throw new NullReferenceException("schemaString");
			}
			return XmlSchema.Read(new StringReader(schemaString), null);
		}

		/// <summary>
		/// Static initializers run in textual order, so these strings are all loaded before Schemas
		/// below parses them. The constants they name are compile-time values, so it does not
		/// matter that those constants are declared further down.
		/// </summary>
		private static string Rdl2003SchemaString = ReadSchemaResource(Rdl2003SchemaResourceFileName);
		private static readonly string Rdl2005SchemaString = ReadSchemaResource(Rdl2005SchemaResourceFileName);
		private static readonly string SnippetSchemaString = ReadSchemaResource(SnippetSchemaResourceFileName);
		private static readonly string Rdl2008SchemaString = ReadSchemaResource(Rdl2008SchemaResourceFileName);
		private static readonly string Rdl2010SchemaString = ReadSchemaResource(Rdl2010SchemaResourceFileName);
		private static readonly string Rdl2011SchemaString = ReadSchemaResource(Rdl2011SchemaResourceFileName);
		private static readonly string Rdl2012SchemaString = ReadSchemaResource(Rdl2012SchemaResourceFileName);
		private static readonly string Rdl2013SchemaString = ReadSchemaResource(Rdl2013SchemaResourceFileName);
		private static readonly string Rdl2016SchemaString = ReadSchemaResource(Rdl2016SchemaResourceFileName);
		private static readonly string ArRdl2022SchemaString = ReadSchemaResource(ArRdl2022SchemaResourceFileName);
		private static readonly string ArRdl2023_04SchemaString = ReadSchemaResource(ArRdl2023_04SchemaResourceFileName);
		private static readonly string ArRdl2023_08SchemaString = ReadSchemaResource(ArRdl2023_08SchemaResourceFileName);
		/// <summary>
		/// Manifest names are this prefix plus the file name, for example
		/// "GrapeCity.QuaveRen.Rdl.AssemblyResources.ReportDefinition_2003-10.xsd". That file name
		/// must match how the resource is embedded, or type initialization fails.
		/// </summary>
		private const string BaseResourceNamespace = "GrapeCity.QuaveRen.Rdl.AssemblyResources";
		private const string Rdl2003SchemaResourceFileName = BaseResourceNamespace + ".ReportDefinition_2003-10.xsd";
		private const string Rdl2003NamespaceUri = "http://schemas.microsoft.com/sqlserver/reporting/2003/10/reportdefinition";
		private const string Rdl2005SchemaResourceFileName = BaseResourceNamespace + ".ReportDefinition_2005-01.xsd";
		private const string Rdl2005NamespaceUri = "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition";
		private const string SnippetSchemaResourceFileName = BaseResourceNamespace + ".Snippet_2005-02.xsd";
		private const string SnippetNamespaceUri = "http://schemas.datadynamics.com/reporting/2005/02/snippet";
		/// <summary>
		/// This is the only URI constant that is not private. It has no schema entry in Schemas and
		/// is not in RdlNamespaces.
		/// </summary>
		internal const string DDRdlExtensionNamespaceUri = "http://schemas.datadynamics.com/reporting/2005/02/reportdefinition";
		private const string Rdl2008SchemaResourceFileName = BaseResourceNamespace + ".ReportDefinition_2008-01.xsd";
		private const string Rdl2008NamespaceUri = "http://schemas.microsoft.com/sqlserver/reporting/2008/01/reportdefinition";
		private const string Rdl2010SchemaResourceFileName = BaseResourceNamespace + ".ReportDefinition_2010-01.xsd";
		private const string Rdl2010NamespaceUri = "http://schemas.microsoft.com/sqlserver/reporting/2010/01/reportdefinition";
		private const string Rdl2011SchemaResourceFileName = BaseResourceNamespace + ".ReportDefinition_2011-01.xsd";
		private const string Rdl2011NamespaceUri = "http://schemas.microsoft.com/sqlserver/reporting/2011/01/reportdefinition";
		private const string Rdl2012SchemaResourceFileName = BaseResourceNamespace + ".ReportDefinition_2012-01.xsd";
		private const string Rdl2012NamespaceUri = "http://schemas.microsoft.com/sqlserver/reporting/2012/01/reportdefinition";
		private const string Rdl2013SchemaResourceFileName = BaseResourceNamespace + ".ReportDefinition_2013-01.xsd";
		private const string Rdl2013NamespaceUri = "http://schemas.microsoft.com/sqlserver/reporting/2013/01/reportdefinition";
		private const string Rdl2016SchemaResourceFileName = BaseResourceNamespace + ".ReportDefinition_2016-01.xsd";
		private const string Rdl2016NamespaceUri = "http://schemas.microsoft.com/sqlserver/reporting/2016/01/reportdefinition";
		/// <summary>
		/// The three newest formats append "yyyy/mm/reportdefinition" to this base. The prefix
		/// fallback in GetNamespaceUriIdentifier tests against this same string.
		/// </summary>
		private const string RdlArCommonNamespaceUri =
			"http://cdn.grapecity.com/QuaveRen/reporting/";

		private const string ArRdl2022SchemaResourceFileName = BaseResourceNamespace +
		                                    ".ActiveReportDefinition_2022-01.xsd";
		private const string ArRdl2022NamespaceUri =
			RdlArCommonNamespaceUri + "2022/01/reportdefinition";

		private const string ArRdl2023_04SchemaResourceFileName = BaseResourceNamespace +
		                                    ".ActiveReportDefinition_2023-04.xsd";
		private const string ArRdl2023_04NamespaceUri =
			RdlArCommonNamespaceUri + "2023/04/reportdefinition";

		private const string ArRdl2023_08SchemaResourceFileName = BaseResourceNamespace +
		                                    ".ActiveReportDefinition_2023-08.xsd";
		private const string ArRdl2023_08NamespaceUri =
			RdlArCommonNamespaceUri + "2023/08/reportdefinition";
		
		/// <summary>
		/// Prefix match used by GetNamespaceUriIdentifier to send unrecognised QuaveRen URIs
		/// to the latest version.
		/// </summary>
		private const string ArNamespaceUriStart = RdlArCommonNamespaceUri;

		/// <summary>
		/// Includes the Microsoft and QuaveRen report definitions only. The snippet and
		/// extension namespaces are left out on purpose.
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
        /// This is initialized through a property that reads a constant, so its position among the
        /// static fields does not affect its value.
        /// </summary>
        public static readonly string ReportNamespaceUri = DefaultNamespaceUri;
		/// <summary>
		/// This must stay below the schema string fields. If it moved above them, those strings
		/// would still be null when it runs, ParseSchema would throw, and type initialization would
		/// fail. It holds twelve schemas, one for each URI constant except the extension URI, and
		/// their order is independent of the enum order.
		/// </summary>
		private static readonly XmlSchema[] Schemas = new XmlSchema[]
		{
			ParseSchema(Rdl2003SchemaString),
			ParseSchema(Rdl2005SchemaString),
			ParseSchema(SnippetSchemaString),
			ParseSchema(Rdl2008SchemaString),
			ParseSchema(Rdl2010SchemaString),
			ParseSchema(Rdl2011SchemaString),
			ParseSchema(Rdl2012SchemaString),
			ParseSchema(Rdl2013SchemaString),
			ParseSchema(Rdl2016SchemaString),
			ParseSchema(ArRdl2022SchemaString),
			ParseSchema(ArRdl2023_04SchemaString),
			ParseSchema(ArRdl2023_08SchemaString)
		};
	}
}
