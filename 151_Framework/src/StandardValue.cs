// The presets NgValueConverter lists; the converter matches typed text to a preset by ToString,
// which is each preset's type name (no text of their own is shown anywhere).
internal abstract class StandardValue
{
}

internal class StandardValueFirst : StandardValue
{
}

internal class StandardValueSecond : StandardValue
{
}

internal class StandardValueThird : StandardValue
{
}
