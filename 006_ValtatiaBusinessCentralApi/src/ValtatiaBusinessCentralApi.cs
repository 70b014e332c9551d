/*
 * Entry point that builds the static Autofac container from the given options. IsInitialised
 * becomes true only after the build succeeds, and a later call rebuilds and replaces the
 * container.
 */
using Valtatia.BusinessCentral.Api.DependencyInjection;
using Valtatia.BusinessCentral.Api.Extensions;
using System;

namespace Valtatia.BusinessCentral.Api;

public static class ValtatiaBusinessCentralApi
{
    private static bool _isInitialised;

    public static bool IsInitialised => _isInitialised;

    /// <summary>
    /// Initialize the Valtatia API with the provided options.
    /// </summary>
    public static void Initialize(BusinessCentralApiOptions options)
    {
        if (options == null)
            throw new ArgumentNullException(nameof(options));

        AutofacProvider autofacProvider = new();
        autofacProvider.Build(options);
        _isInitialised = true;
    }
}
