/*
 * Builds a static Autofac service provider from the library's service registrations and offers
 * static lookups into it. Build must run before either Resolve method, because both read the
 * static field that Build sets. Calling Build again replaces the provider for every later lookup.
 */
using Autofac;
using Autofac.Extensions.DependencyInjection;
using Valtatia.BusinessCentral.Api.Extensions;
using Microsoft.Extensions.DependencyInjection;

namespace Valtatia.BusinessCentral.Api.DependencyInjection;

internal class AutofacProvider
{
    private static AutofacServiceProvider _serviceProvider;

    internal static T ResolveDependency<T>()
    {
        return _serviceProvider.GetRequiredService<T>();
    }

    /// <summary>
    /// Unlike ResolveDependency, this uses GetKeyedService, so a key with no registration gives
    /// null rather than an exception.
    /// </summary>
    internal static T ResolveKeyedDependency<T>(object key)
    {
        return _serviceProvider.GetKeyedService<T>(key);
    }

    internal void Build(BusinessCentralApiOptions options)
    {
        var builder = new ContainerBuilder();

        RegisterDependencies(builder, options);

        var container = builder.Build();
        _serviceProvider = new AutofacServiceProvider(container);
    }

    internal void RegisterDependencies(ContainerBuilder containerBuilder, BusinessCentralApiOptions options)
    {
        var servicesCollection = new ServiceCollection();
        servicesCollection.AddBusinessCentralApi(options);
        servicesCollection.AddBusinessCentralAuthorisation();

        containerBuilder.Populate(servicesCollection);
    }
}
