/*
 * Exposes an action result's exception type as an extension method for internal callers.
 */
namespace GrapeCity.Spreadsheet.Win
{
    using System;

    internal static class ActionDataExtensions
    {
        public static System.Type GetExceptionType<T>(this ActionResult<T> actionResult) => 
            actionResult.ExceptionType;
    }
}
