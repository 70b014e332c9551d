using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Web.Designer;
using GrapeCity.BI.Data.DataProviders;
using System;
using System.Collections.ObjectModel;
using System.Data.Common;
using System.Globalization;
using System.Linq;

namespace GrapeCity.QuaveRen.Aspnet.Designer.Implementation
{
	internal class CustomDataProvidersFactory : DataProvidersFactory
	{
		private readonly Collection<DataProviderInfo> providers;
		private Func<string, DbProviderFactory> _getCachedFactory;
		private Func<string, IDbConnectionAdapter> _getCachedParamAdapter;

		/// <summary>
		/// Initializes a new instance of the <see cref="CustomDataProvidersFactory"/> class.
		/// </summary>
		/// <param name="providersCollection">The collection of custom data providers.</param>
		public CustomDataProvidersFactory(Collection<DataProviderInfo> providersCollection)
		{
			this.providers = providersCollection;
			this._getCachedFactory = FuncExtensions.Memoize<string, DbProviderFactory>(this.ConfigureFactory);
			this._getCachedParamAdapter = FuncExtensions.Memoize<string, IDbConnectionAdapter>(this.ConfigureParamAdapter);
		}

		/// <summary>
		/// Gets Data Provider factory by its invariant name.
		/// </summary>
		/// <param name="name">The invariant name of provider.</param>
		/// <returns>The Data Provider factory or null if the Data Provider is not found.</returns>
		public override DbProviderFactory GetFactory(string name)
		{
			// Lookups are memoized per name, so nulls are cached as well; a null falls back to the
			// built-in provider list.
			return _getCachedFactory(name) ?? base.GetFactory(name);
		}

		/// <summary>
		/// Returns a parametrization adapter provider by its invariant name.
		/// </summary>
		/// <param name="name">The invariant name of provider.</param>
		public override IDbConnectionAdapter GetAdapter(string name)
		{
			return _getCachedParamAdapter(name) ?? base.GetAdapter(name);
		}

		/// <summary>
		/// Configures the data provider factory using the settings in the DataProviders collection.
		/// </summary>
		/// <param name="name">The name of data provider.</param>
		/// <returns>The configured factory or null if the provider type is the part of the standard list.</returns>
		private DbProviderFactory ConfigureFactory(string name)
		{
			var info = this.providers.FirstOrDefault(x => x.InvariantName == name);
			// FirstOrDefault on a struct gives a default value with a null InvariantName when
			// nothing matches.
			if (info.InvariantName == null)
			{
				return null;
			}
			return info.GetDataProviderFactory();
		}

		/// <summary>
		/// Configures the data provider adapter using the settings in the DataProviders collection.
		/// </summary>
		/// <param name="name">The name of data provider.</param>
		/// <returns>The configured adapter or null if the provider type is the part of the standard list.</returns>
		private IDbConnectionAdapter ConfigureParamAdapter(string name)
		{
			var info = this.providers.FirstOrDefault(x => x.InvariantName == name);
			if (info.InvariantName == null)
			{
				return null;
			}
			// The provider type must resolve before any adapter is looked for; otherwise an
			// ArgumentException is thrown.
			if (Type.GetType(info.AssemblyQualifiedName, false) == null)
			{
				throw new ArgumentException(
					string.Format(CultureInfo.InvariantCulture, "The adapter type '{0}' associated with provider name '{1}' could not be resolved.", info.AssemblyQualifiedName, info.InvariantName));
			}
			// A provider without an adapter name returns null, so the base adapter is used.
			if (string.IsNullOrEmpty(info.AdapterAssemblyQualifiedName))
			{
				return null;
			}
			var adapterType = Type.GetType(info.AdapterAssemblyQualifiedName, false);
			// A static Instance member is preferred; otherwise a new instance is created, and a
			// type that does not resolve or does not implement the interface leads to the
			// exception below.
			var adapter = adapterType.GetStaticVal<IDbConnectionAdapter>("Instance")
				?? (adapterType != null ? Activator.CreateInstance(adapterType) as IDbConnectionAdapter : null);
			if (adapter != null)
			{
				return adapter;
			}
			throw new ArgumentException(
				string.Format(CultureInfo.InvariantCulture, "The adapter type '{0}' associated with provider name '{1}' could not be initialized or does not implement '{2}'.", info.AssemblyQualifiedName, info.InvariantName, typeof(DbProviderFactory).FullName), "providerName");
		}
	}
}
