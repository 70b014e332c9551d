/*
 * Resolves database provider factories and connection adapters by provider invariant name from a
 * supplied list of DataProviderInfo entries. GetFactory and GetAdapter call delegates that the
 * constructor builds by wrapping ResolveFactory and ResolveAdapter with Memoize, and fall back to
 * the DataProvidersFactory base method whenever a delegate returns null.
 */
using System;
using System.Collections.ObjectModel;
using System.Data.Common;
using System.Linq;
using GrapeCity.QuaveRen.Web.Designer;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.BI.Data.DataProviders;

namespace GrapeCity.QuaveRen.Aspnet.Designer.Internal
{
	internal class CachedProviderFactory : GrapeCity.BI.Data.DataProviders.DataProvidersFactory
	{
		private readonly Collection<DataProviderInfo> _providersCollection;
		private Func<string, DbProviderFactory> _factoryFactory;
		private Func<string, IDbConnectionAdapter> _adapterFactory;

		public CachedProviderFactory(Collection<DataProviderInfo> providersCollection)
		{
			this._providersCollection = providersCollection;
			_factoryFactory = new Func<string, DbProviderFactory>(ResolveFactory).Memoize(true, null, null);
			_adapterFactory = new Func<string, IDbConnectionAdapter>(ResolveAdapter).Memoize(true, null, null);
		}

		public override DbProviderFactory GetFactory(string name)
		{
			return _factoryFactory(name) ?? base.GetFactory(name);
		}

		public override IDbConnectionAdapter GetAdapter(string name)
		{
			return _adapterFactory(name) ?? base.GetAdapter(name);
		}

		private DbProviderFactory ResolveFactory(string name)
		{
			var dataProviderInfo = this._providersCollection.FirstOrDefault(x => x.InvariantName == name);
			// A missing entry shows up as a null InvariantName on the FirstOrDefault result, and
			// returning null sends GetFactory to the base factory.
			if (dataProviderInfo.InvariantName == null)
			{
				return null;
			}
			return ProviderFactoryBuilder.GetDbFactory(dataProviderInfo);
		}

		private IDbConnectionAdapter ResolveAdapter(string name)
		{
			var dataProviderInfo = this._providersCollection.FirstOrDefault(x => x.InvariantName == name);
			if (dataProviderInfo.InvariantName == null)
			{
				return null;
			}
			// The provider type named by the entry must be loadable even though only the adapter
			// type is used below; if Type.GetType cannot find it, an ArgumentException is thrown
			// instead of falling back.
			if (Type.GetType(dataProviderInfo.AssemblyQualifiedName, false) == null)
			{
				throw new ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "The adapter type '{0}' associated with provider name '{1}' could not be resolved.", dataProviderInfo.AssemblyQualifiedName, dataProviderInfo.InvariantName));
			}
			// An entry without an adapter name returns null, so GetAdapter falls back to the base
			// adapter.
			if (string.IsNullOrEmpty(dataProviderInfo.AdapterAssemblyQualifiedName))
			{
				return null;
			}

			var adapterType = Type.GetType(dataProviderInfo.AdapterAssemblyQualifiedName, false);
			// A static Instance member read through GetStaticVal is preferred; when that gives
			// null, a new object is created with the public parameterless constructor, and the
			// as-cast turns a type not implementing IDbConnectionAdapter into null, which ends in
			// the ArgumentException.
			return adapterType.GetStaticVal<IDbConnectionAdapter>("Instance") ?? Activator.CreateInstance(adapterType) as IDbConnectionAdapter ?? throw new ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "The adapter type '{0}' associated with provider name '{1}' could not be initialized or does not implement '{2}'.", dataProviderInfo.AssemblyQualifiedName, dataProviderInfo.InvariantName, typeof(DbProviderFactory).FullName), "providerName");
		}
	}
}
