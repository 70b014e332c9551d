using Valtatia.BusinessCentral.Api.Contracts.Authorisation.Assembly.Responses;
using System;

namespace Valtatia.BusinessCentral.Api.Exceptions.Authorisation;

/// <summary>
/// Only thrown when an error occurred calling the token endpoint when using the AuthorisationService class
/// </summary>
public class AccessTokenApiException : Exception
{
    private readonly AccessTokenErrorResponse? _accessTokenErrorResponse;
    private readonly Exception? _innerException;

    /// <summary>
    /// Either errorResponse or innerException is usually set, depending on whether the endpoint
    /// answered with an error body or threw.
    /// </summary>
    public AccessTokenApiException(string message, AccessTokenErrorResponse? errorResponse = null, Exception? innerException = null) : base(message)
    {
        _accessTokenErrorResponse = errorResponse;
        _innerException = innerException;
    }

    /// <summary>
    /// Detailed property of why an error occurred
    /// </summary>
    public AccessTokenErrorResponse? Error => _accessTokenErrorResponse;

    /// <summary>
    /// Embedded inner exception caught when the call to the token endpoint threw and exception Ex: Timeout. This is an embedded exception type to be used securely
    /// </summary>
    public Exception? InnerException => _innerException;
}
