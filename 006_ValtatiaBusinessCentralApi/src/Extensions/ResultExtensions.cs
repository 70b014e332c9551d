/*
 * Flattens the errors of a FluentResults result into their message strings, in order; a result
 * with no errors gives an empty list. AuthorisationService passes this list to
 * ValidationException.
 */
using FluentResults;
using System.Collections.Generic;

namespace Valtatia.BusinessCentral.Api.Extensions;

/// <remarks>
/// Internal extensions for Resulting stuff used by FluentResults package
/// </remarks>
internal static class ResultExtensions
{
    internal static List<string> GetErrorsAsStrings<T>(this Result<T> result)
    {
        var errors = new List<string>();
        result.Errors.ForEach((e) =>
        {
            errors.Add(e.Message);
        });
        return errors;
    }

    internal static List<string> GetErrorsAsStrings(this Result result)
    {
        var errors = new List<string>();
        result.Errors.ForEach((e) =>
        {
            errors.Add(e.Message);
        });
        return errors;
    }
}
