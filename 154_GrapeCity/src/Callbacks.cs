/// <summary>
/// Delegates for string lookup with an out result, editing a flag by index through ref, and index
/// notification.
/// </summary>
internal delegate bool StringLookupCallback(string key, out string value);

internal delegate void FlagCallback(int index, ref bool flag);

internal delegate void IndexCallback(int index);
