/// <summary>
/// Internal integer states: None is zero, First one, Second two, Invalid negative one.
/// </summary>
internal enum InternalState : int
{
    None = 0,
    First = 1,
    Second = 2,
    Invalid = -1,
}
