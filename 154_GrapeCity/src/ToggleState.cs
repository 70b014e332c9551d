/// <summary>
/// Binary switch with Off as 0 and On as 1, so the default value is Off.
/// </summary>
internal enum ToggleState
{
    Off = 0,
    On = 1
}
