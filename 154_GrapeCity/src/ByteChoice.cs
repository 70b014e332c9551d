/// <summary>
/// Three choices stored in a single byte, implicitly numbered 0, 1 and 2.
/// </summary>
internal enum ByteChoice : byte
{
    First,
    Second,
    Third,
}
