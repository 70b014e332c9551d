/// <summary>
/// Two internal integer limits, Small at 16 and Large at 100.
/// </summary>
internal enum InternalLimit : int
{
    Small = 16,
    Large = 100,
}
