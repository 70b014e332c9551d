/*
 * Declares a parameterless delegate that returns a value of type R.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Diagnostics
{
    internal delegate R Function<R>();
}
