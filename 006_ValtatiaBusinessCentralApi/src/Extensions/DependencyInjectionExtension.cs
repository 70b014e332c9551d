/*
 * Registers the library's services in a Microsoft DI collection. AddBusinessCentralApi sets up the
 * API facade and its typed HTTP client, with a timeout, optional payload logging and an optional
 * retry pipeline. AddBusinessCentralAuthorisation registers the two token services under
 * TokenRequestType keys, plus the cache, the authorisation service and the token HTTP client.
 * AutofacProvider calls both before it builds its container.
 */
using Valtatia.BusinessCentral.Api.Client;
using Valtatia.BusinessCentral.Api.Constants;
using Valtatia.BusinessCentral.Api.Services.Api;
using Valtatia.BusinessCentral.Api.Services.Authorisation;
using LazyCache;
using Microsoft.Extensions.DependencyInjection;
using Polly;
using System;
using System.Net.Http;

namespace Valtatia.BusinessCentral.Api.Extensions;

public static class DependencyInjectionExtension
{
    public static void AddBusinessCentralApi(this IServiceCollection services, BusinessCentralApiOptions options)
    {
        if (options == null)
            throw new ArgumentNullException(nameof(options));

        services.AddSingleton<IBusinessCentralApi, BusinessCentralApi>();
        var httpClientBuilder = services.AddHttpClient<IBusinessCentralClient, BusinessCentralClient>(opts =>
        {
            opts.Timeout = options.HttpClientTimeout;
        });

        // LoggingHandler is registered and added to the client only when LogPayload is true;
        // otherwise the client has no logging handler.
        if (options.LogPayload)
        {
            services.AddScoped<LoggingHandler>();
            httpClientBuilder.AddHttpMessageHandler<LoggingHandler>();
        }

        httpClientBuilder.AddResilienceHandler("business-central-api-pipe", builder =>
        {
            // When HttpClientMaxRetries is zero or negative, the pipeline gets no retry strategy.
            // Linear backoff grows each wait by Delay, so a 5 second delay gives about 5, 10 and
            // then 15 seconds before jitter.
            if (options.HttpClientMaxRetries > 0)
            builder.AddRetry(new Microsoft.Extensions.Http.Resilience.HttpRetryStrategyOptions
            {
                BackoffType = DelayBackoffType.Linear,
                MaxRetryAttempts = options.HttpClientMaxRetries,
                UseJitter = true,
                Delay = options.HttpClientRetryDelay
            });
        });
    }

    public static void AddBusinessCentralAuthorisation(this IServiceCollection services)
    {
        // Registered as a singleton, so its semaphore and cache lookups are shared by every
        // caller; the Basic service below holds no state and is transient.
        services.AddKeyedSingleton<ITokenService, OAuth2AuthService>(TokenRequestType.OAuth2); //OAuth2 requires a store token handled by the OAuth2AuthService to query the store token
        services.AddKeyedTransient<ITokenService, BasicAuthService>(TokenRequestType.Basic);
        services.AddSingleton<IAppCache, LazyCache.CachingService>();
        services.AddTransient<IAuthorisationService, AuthorisationService>();
        services.AddHttpClient<AuthorisationClient>();
    }
}
