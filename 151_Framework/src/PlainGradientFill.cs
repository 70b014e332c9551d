/*
 * Gradient fill adding nothing to GradientFill: it holds only stops and a mapping mode.
 */
#nullable enable

internal sealed class PlainGradientFill : GradientFill
{
}
