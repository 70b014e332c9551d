using System;
using System.Collections.Generic;

namespace Valtatia.BusinessCentral.Api.Exceptions.Authorisation;

/// <remarks>
/// Only thrown when the request contract to the AuthorisationService.RequestAuthorisationTokenAsync method fails payload validation
/// </remarks>
public class ValidationException : Exception
{
    private readonly List<string> _validationErrors;

    /// <summary>
    /// The list is kept as given, not copied, so it shares any later changes the caller makes.
    /// </summary>
    public ValidationException(string message, List<string> validationErrors) : base(message)
    {
        _validationErrors = validationErrors;
    }

    /// <summary>
    /// Errors from the FluentResult Result object
    /// </summary>
    public List<string> Errors => _validationErrors;
}
