/*
 * Pairs two strings in a mutable value type whose fields are read and written directly.
 */
using System.Runtime.CompilerServices;

internal struct StringPair
{
    internal string First;
    internal string Second;
}
