/*
 * Supplies helpers for the endpoints. Shared JSON options use a converter that accepts numbers and
 * booleans where strings are expected. A resolver classifies a report by a loaded code type of
 * that name or else by file extension. A DataProvidersFactory subclass looks up configured
 * DataProviderInfo entries first and falls back to the base factory when a name yields null.
 * Provider factories and adapters are created through a public static Instance member or, failing
 * that, a parameterless constructor.
 */
using System.Data.Common;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Encodings.Web;
using System.Linq;
using System.Collections.ObjectModel;
using System;
using System.Globalization;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Web.Viewer.Implementation.Extensions;
using System.IO;

namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
	internal static class JsonDefaults
	{
		/// <summary>
		/// Property names bind case-insensitively, and relaxed escaping writes HTML-sensitive
		/// characters such as &lt; and &amp; and non-ASCII letters unescaped.
		/// </summary>
		public static readonly JsonSerializerOptions JsonSerializerOptions = new JsonSerializerOptions
		{
			PropertyNameCaseInsensitive = true,
			Converters = {
				new FlexibleStringConverter()
			},
			Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
		};
	}

	internal class ReportTypeResolver
	{
		public static ReportSourceType GetReportKind(string reportName)
		{
			// A loaded type with this name is checked before the extension, so a name that
			// resolves to a class is code-based whatever its suffix.
			if (IsCodeBasedReport(reportName))
			{
				return ReportSourceType.CodeBased;
			}

			// The extension comparison ignores case: "Sales.Rdlx" upper-cases to ".RDLX" and
			// yields Page, while a name with no extension gives an empty string and falls to
			// Unknown.
			switch (Path.GetExtension(reportName).ToUpperInvariant())
			{
				case ".RDLX":
				case ".RDL":
				case ".RDLX-MASTER":
					return ReportSourceType.Page;
				case ".RPX":
					return ReportSourceType.Section;
				case ".RDF":
					return ReportSourceType.SectionDocument;
				default:
					return ReportSourceType.Unknown;
			}
		}
		/// <summary>
		/// Searches every assembly loaded in the current domain, ignoring case, and returns the
		/// first match or null.
		/// </summary>
		public static Type GetReportType(string reportName)
		{
			return AppDomain.CurrentDomain.GetAssemblies()
				.Select(assembly => assembly.GetType(reportName, false, true))
				.FirstOrDefault(type => type != null);
		}

		public static bool IsCodeBasedReport(string reportName)
		{
			return GetReportType(reportName) != null;
		}
	}

	internal class FlexibleStringConverter : JsonConverter<string>
	{
		public override string Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
		{
			switch (reader.TokenType)
			{
				case JsonTokenType.Number:
					// GetInt32 throws for a number outside Int32 or with a fraction rather than
					// converting it; 12 becomes "12".
					return reader.GetInt32().ToString();
				case JsonTokenType.True:
				case JsonTokenType.False:
					// bool.ToString gives "True" or "False" with a capital letter.
					return reader.GetBoolean().ToString();
				default:
					return reader.GetString();
			}
		}

		public override void Write(Utf8JsonWriter writer, string value, JsonSerializerOptions options)
		{
			writer.WriteStringValue(value);
		}
	}
	internal class ProviderFactoryResolver : DataProvidersFactory
	{
		private readonly Collection<DataProviderInfo> providers;
		private Func<string, DbProviderFactory> factoryResolver;
		private Func<string, IDbConnectionAdapter> adapterResolver;
		public ProviderFactoryResolver(Collection<DataProviderInfo> providersCollection)
		{
			providers = providersCollection;
			// Both lookups are wrapped with Memoize once per resolver instance, and GetFactory and
			// GetAdapter call only these wrappers, never the Resolve methods directly.
			factoryResolver = new Func<string, DbProviderFactory>(ResolveFactory).Memoize(true);
			adapterResolver = new Func<string, IDbConnectionAdapter>(ResolveAdapter).Memoize(true);
		}

		public override DbProviderFactory GetFactory(string name)
		{
			return factoryResolver(name) ?? base.GetFactory(name);
		}

		public override IDbConnectionAdapter GetAdapter(string name)
		{
			// Null comes both when no entry matches and when the entry has no adapter type name;
			// either way the base class decides.
			return adapterResolver(name) ?? base.GetAdapter(name);
		}

		private DbProviderFactory ResolveFactory(string name)
		{
			DataProviderInfo info = providers.FirstOrDefault(x => x.InvariantName == name);
			// DataProviderInfo is a struct, so FirstOrDefault gives a default value whose
			// InvariantName is null when nothing matches, and that null is the not-found signal.
			// Matching is ordinal and case-sensitive, and the first of duplicate names wins.
			if (info.InvariantName == null)
			{
				return null;
			}

			return info.ToProviderFactory();
		}
		private IDbConnectionAdapter ResolveAdapter(string name)
		{
			DataProviderInfo info = providers.FirstOrDefault(x => x.InvariantName == name);
			if (info.InvariantName == null)
			{
				return null;
			}

			// The entry's factory type must resolve before an adapter is considered, otherwise
			// ArgumentException is thrown.
			if (Type.GetType(info.AssemblyQualifiedName, false) == null)
			{
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "The adapter type '{0}' associated with provider name '{1}' could not be resolved.", info.AssemblyQualifiedName, info.InvariantName));
			}

			if (string.IsNullOrEmpty(info.AdapterAssemblyQualifiedName))
			{
				return null;
			}

			Type adapterType = Type.GetType(info.AdapterAssemblyQualifiedName, false);
			// A compatible public static Instance is preferred; otherwise a new object is made
			// with the parameterless constructor and cast, which gives null if it is not an
			// IDbConnectionAdapter.
			IDbConnectionAdapter adapter = adapterType.GetStaticVal<IDbConnectionAdapter>("Instance") ?? Activator.CreateInstance(adapterType) as IDbConnectionAdapter;
			if (adapter != null)
			{
				return adapter;
			}

			throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "The adapter type '{0}' associated with provider name '{1}' could not be initialized or does not implement '{2}'.", info.AssemblyQualifiedName, info.InvariantName, typeof(DbProviderFactory).FullName), "providerName");
		}
	}
	internal static class DataProviderInfoExtensions
	{
		internal static DbProviderFactory ToProviderFactory(this DataProviderInfo info)
		{
			// With throwOnError set to true, Type.GetType raises its own exception when the type
			// cannot be loaded.
			Type type = Type.GetType(info.AssemblyQualifiedName, true);
			if (type == null)
			{
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "The provider type '{0}' associated with provider name '{1}' could not be resolved.", info.AssemblyQualifiedName, info.InvariantName), "providerName");
			}

			// Same order as for adapters: the static Instance member first, then Activator; a type
			// that gives neither leads to the ArgumentException below.
			DbProviderFactory factory = type.GetStaticVal<DbProviderFactory>("Instance") ?? Activator.CreateInstance(type) as DbProviderFactory;
			if (factory != null)
			{
				return factory;
			}

			throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "The provider type '{0}' associated with provider name '{1}' could not be initialized or does not implement '{2}'.", info.AssemblyQualifiedName, info.InvariantName, typeof(DbProviderFactory).FullName), "providerName");
		}
	}
}
