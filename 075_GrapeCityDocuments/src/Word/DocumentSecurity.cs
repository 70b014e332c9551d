/*
 * Defines bit flags that combine with OR; for example, PasswordProtected | ReadOnlyEnforced gives
 * 1 + 4 = 5.
 */
using System;

namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    [Flags]
    public enum DocumentSecurity
    {
        None = 0,
        PasswordProtected = 1,
        ReadOnlyRecommended = 2,
        ReadOnlyEnforced = 4,
        ReadOnlyExceptAnnotations = 8
    }
#pragma warning restore 1591
}
