/*
 * A FluentResults error that can carry an exception, a token endpoint error body and an inner
 * exception alongside its message. OAuth2AuthService sets only the message and ResultException
 * when it catches an exception. AuthorisationService then passes ResultException on as the
 * InnerException of the AccessTokenApiException it throws.
 */
using Valtatia.BusinessCentral.Api.Contracts.Authorisation.Assembly.Responses;
using FluentResults;
using System;

namespace Valtatia.BusinessCentral.Api.FluentResults;

/// <inheritdoc/>
public class ErrorWithException : Error
{
    private readonly Exception? _resultException;
    private readonly AccessTokenErrorResponse? _accessTokenErrorResponse;
    private readonly Exception? _innerException;

    /// <summary>
    /// Inherited from FluentResults use to contain call context response or calling context resultException
    /// </summary>
    public ErrorWithException(string message, Exception? resultException = null, AccessTokenErrorResponse? accessTokenResponse = null, Exception? innerException = null) : base(message)
    {
        _resultException = resultException;
        _accessTokenErrorResponse = accessTokenResponse;
        _innerException = innerException;
    }

    public Exception? ResultException => _resultException;

    public AccessTokenErrorResponse? AccessTokenErrorResponse => _accessTokenErrorResponse;

    public Exception? InnerException => _innerException;
}
