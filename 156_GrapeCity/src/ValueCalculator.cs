/// <summary>
/// Empty class whose type anchors DefaultResourceStrings' resource lookup.
/// </summary>
internal class ValueCalculator
{
}
