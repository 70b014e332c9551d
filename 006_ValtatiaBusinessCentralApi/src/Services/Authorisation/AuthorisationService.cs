/*
 * Turns an AccessTokenRequest into an AccessTokenResponse, in an async form and a blocking form.
 * Both check the request, validate Basic credentials, pick the ITokenService registered under the
 * request's TokenRequestType and run it. ResultHandler turns a failed result into a thrown
 * exception; on success, the token fields are copied into the response type returned to callers.
 * Token services come from the injected provider when one is given, and otherwise from the static
 * Autofac container.
 */
using Valtatia.BusinessCentral.Api.Contracts.Authorisation.Assembly.Requests;
using Valtatia.BusinessCentral.Api.Contracts.Authorisation.Assembly.Responses;
using Valtatia.BusinessCentral.Api.Exceptions.Authorisation;
using Valtatia.BusinessCentral.Api.Extensions;
using Valtatia.BusinessCentral.Api.FluentResults;
using Valtatia.BusinessCentral.Api.FluentResults.Authorisation;
using FluentResults;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Valtatia.BusinessCentral.Api.Constants;
using Valtatia.BusinessCentral.Api.DependencyInjection;

namespace Valtatia.BusinessCentral.Api.Services.Authorisation;

/// <inheritdoc />
public class AuthorisationService : IAuthorisationService
{
    private readonly IServiceProvider _serviceProvider;
    
    /// <summary>
    /// A null provider makes token services resolve from the static Autofac container, which needs
    /// ValtatiaBusinessCentralApi.Initialize to have run first.
    /// </summary>
    public AuthorisationService(IServiceProvider serviceProvider = null)
    {
        _serviceProvider = serviceProvider;
    }

    /// <inheritdoc />
    /// <exception cref="ArgumentException">If the accessTokenRequest.TokenRequestType is not set. OAuth2 or Basic Auth request must be target</exception>
    public async Task<AccessTokenResponse> RequestAuthorisationTokenAsync(AccessTokenRequest accessTokenRequest)
    {
        if (accessTokenRequest == null)
            throw new ArgumentNullException(nameof(accessTokenRequest));

        // None is rejected before validation and lookup, because no token service is registered
        // under it.
        if (accessTokenRequest.TokenRequestType == TokenRequestType.None)
            throw new ArgumentException($"You must set the {nameof(accessTokenRequest.TokenRequestType)} {TokenRequestType.None} is not valid.");

        // Only non-OAuth2 requests can fail here. Both missing fields are reported together, so a
        // blank ClientID and a blank ClientSecret give a ValidationException with two errors.
        var validateRequestResult = ValidateBasicAuthPayload(accessTokenRequest);
        if (validateRequestResult.IsFailed)
            throw new ValidationException("Basic Auth Request validation error occurred see Errors property for more info", validateRequestResult.GetErrorsAsStrings());

        // OAuth2 resolves to the shared OAuth2AuthService and Basic to a new BasicAuthService, as
        // registered in AddBusinessCentralAuthorisation.
        var tokenService = _serviceProvider != null ? _serviceProvider.GetRequiredKeyedService<ITokenService>(accessTokenRequest.TokenRequestType) : AutofacProvider.ResolveKeyedDependency<ITokenService>(accessTokenRequest.TokenRequestType);
        
        // Exceptions thrown by the token service propagate unchanged here; the blocking version
        // wraps them.
        var requestTokenResult = await tokenService.GetTokenAsync(accessTokenRequest);
        // ResultHandler never returns normally, so execution goes past this point only on success.
        if (requestTokenResult.IsFailed)
            ResultHandler(requestTokenResult);

        var accessTokenResponse = requestTokenResult.Value;

        // Copies the four token fields from the token service's response type into the
        // AccessTokenResponse returned to callers.
        var response = new AccessTokenResponse
        {
            AccessToken = accessTokenResponse.AccessToken,
            ExpiresIn = accessTokenResponse.ExpiresIn,
            ExtExpiresIn = accessTokenResponse.ExtExpiresIn,
            TokenType = accessTokenResponse.TokenType
        };
        
        return response;
    }

    /// <inheritdoc />
    /// <exception cref="ArgumentException">If the accessTokenRequest.TokenRequestType is not set. OAuth2 or Basic Auth request must be target</exception>
    public AccessTokenResponse RequestAuthorisationToken(AccessTokenRequest accessTokenRequest)
    {
        if(accessTokenRequest == null)
            throw new ArgumentNullException(nameof(accessTokenRequest));

        if (accessTokenRequest.TokenRequestType == TokenRequestType.None)
            throw new ArgumentException($"You must set the {nameof(accessTokenRequest.TokenRequestType)} {TokenRequestType.None} is not valid.");

        var validateRequestResult = ValidateBasicAuthPayload(accessTokenRequest);
        if (validateRequestResult.IsFailed)
            throw new ValidationException("Basic Auth Request validation error occurred see Errors property for more info", validateRequestResult.GetErrorsAsStrings());

        try
        {
            var tokenService = _serviceProvider != null ? _serviceProvider.GetRequiredKeyedService<ITokenService>(accessTokenRequest.TokenRequestType) : AutofacProvider.ResolveKeyedDependency<ITokenService>(accessTokenRequest.TokenRequestType);
            
            // Task.Run starts the token call on the thread pool, so its continuations do not need
            // the caller's synchronization context while Wait blocks this thread.
            var requestTokenTask = Task.Run(() => tokenService.GetTokenAsync(accessTokenRequest));
            // Wait rethrows any exception from the token call wrapped in an AggregateException,
            // which the catch below handles.
            requestTokenTask.Wait();

            // ResultHandler runs outside the task, so the AccessTokenApiException or
            // ApplicationException it throws is not wrapped and passes through the catch below
            // unchanged.
            if (requestTokenTask.Result.IsFailed)
                ResultHandler(requestTokenTask.Result);

            var accessTokenResponse = requestTokenTask.Result.Value;

            var response = new AccessTokenResponse
            {
                AccessToken = accessTokenResponse.AccessToken,
                ExpiresIn = accessTokenResponse.ExpiresIn,
                ExtExpiresIn = accessTokenResponse.ExtExpiresIn,
                TokenType = accessTokenResponse.TokenType
            };

            return response;
        }
        catch (AggregateException exception)
        {
            // Each inner exception becomes one line holding its message and stack trace. The inner
            // exceptions themselves are not attached to the ApplicationException that is thrown.
            var stringBuilder = new StringBuilder();
            foreach (var exceptionInnerException in exception.InnerExceptions)
            {
                stringBuilder.AppendLine($"Message {exceptionInnerException.Message} Stack Trace: {exceptionInnerException.StackTrace}");
            }

            throw new ApplicationException(stringBuilder.ToString());
        }
    }

    /// <summary>
    /// Returns Ok for OAuth2 without checking anything. For any other type, ClientID and
    /// ClientSecret must each contain a non-whitespace character, and each failed check adds its
    /// own error.
    /// </summary>
    private Result ValidateBasicAuthPayload(AccessTokenRequest accessTokenRequest)
    {
        if (accessTokenRequest.TokenRequestType == TokenRequestType.OAuth2)
            return Result.Ok();

        var errors = new List<Error>();
        if (string.IsNullOrWhiteSpace(accessTokenRequest.ClientID))
            errors.Add(new Error($"{nameof(accessTokenRequest.ClientID)} (User name) cannot be Null Or Empty"));

        if (string.IsNullOrWhiteSpace(accessTokenRequest.ClientSecret))
            errors.Add(new Error($"{nameof(accessTokenRequest.ClientSecret)} (Password) cannot be Null Or Empty"));

        return errors.Count == 0 ? Result.Ok() : Result.Fail(errors);
    }

    /// <summary>
    /// Maps a failed result to an exception and always throws. With exactly one error, the error's
    /// type picks the exception; with zero or several errors, a plain Exception is thrown and their
    /// messages are not included.
    /// </summary>
    private static void ResultHandler<T>(Result<T> result)
    {
        if (result.Errors.Count == 1)
        {
            var reason = result.Errors[0];
            switch (reason)
            {
                case ErrorWithException errorWithException:
                    // The error's message is appended to the fixed text, and the caught exception
                    // becomes InnerException.
                    throw new AccessTokenApiException("Error occurred calling the Access Token endpoint see InnerException property for more info. " + errorWithException.Message, innerException: errorWithException.ResultException);
                case ErrorWithOAuthError errorWithOAuthError:
                    // Only the endpoint's error body is passed on; this error's own message is not
                    // included.
                    throw new AccessTokenApiException("Error occurred calling the Access Token endpoint see Error property for more info.", errorResponse: errorWithOAuthError.ErrorResponse);
                // Reached by a plain FluentResults error, such as the one OAuth2AuthService
                // returns when the endpoint's error body deserialises to null.
                default:
                    throw new ApplicationException(reason.Message);
            }
        }

        throw new Exception("Unknown Error Occurred!");
    }
}
