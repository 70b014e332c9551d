/*
 * Names the SR resource accessor for the input Strings resources under a short local type.
 */
using C1.Framework;

internal class InputResources : SR<global::C1.Win.Input.GrapeCity.Resources.Strings>
{
}
