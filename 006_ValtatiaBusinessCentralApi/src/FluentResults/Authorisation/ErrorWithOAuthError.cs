/*
 * A FluentResults error that carries the token endpoint's error body. AuthorisationService turns
 * it into an AccessTokenApiException whose Error property holds that body.
 */
using Valtatia.BusinessCentral.Api.Contracts.Authorisation.Assembly.Responses;
using FluentResults;

namespace Valtatia.BusinessCentral.Api.FluentResults.Authorisation;

internal class ErrorWithOAuthError : Error
{
    private readonly AccessTokenErrorResponse _errorResponse;

    public ErrorWithOAuthError(string message, AccessTokenErrorResponse errorResponse) : base(message)
    {
        _errorResponse = errorResponse;
    }

    public AccessTokenErrorResponse ErrorResponse => _errorResponse;
}
