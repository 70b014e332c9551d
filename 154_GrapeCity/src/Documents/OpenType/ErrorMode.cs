namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// What content stream processing does on an error: go on (ignore, skip the operator), stop quietly, or throw. The other names are those its callers use for the same modes.
    /// </summary>
    internal enum ErrorMode
    {
        Ignore = 0,
        Default = Ignore,
        b = Ignore,
        Skip = 1,
        Stop = 2,
        Throw = 3,
        c = Throw
    }
}
