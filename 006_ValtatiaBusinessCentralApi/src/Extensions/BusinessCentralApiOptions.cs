using System;

namespace Valtatia.BusinessCentral.Api.Extensions;

/// <summary>
/// Options to be supplied on the machine that will use the BusinessCentral Library
/// </summary>
public class BusinessCentralApiOptions
{
    /// <summary>
    /// Will Log payload if set true otherwise not. Be aware of sensitive data being logged.
    /// </summary>
    public bool LogPayload { get; set; }

    /// <summary>
    /// HttpClient Max Retry attempts on 5XX errors that are thrown or 408 and 429 responses.
    /// </summary>
    public int HttpClientMaxRetries { get; set; }

    /// <summary>
    /// Polly Linear Delay between retries for Linear Type Delay back off. Default is 5 seconds between retries.
    /// </summary>
    public TimeSpan HttpClientRetryDelay { get; set; } = TimeSpan.FromSeconds(5);

    /// <summary>
    /// Http client timeout. Default is 100 seconds
    /// </summary>
    public TimeSpan HttpClientTimeout { get; set; } = TimeSpan.FromSeconds(100);
}
