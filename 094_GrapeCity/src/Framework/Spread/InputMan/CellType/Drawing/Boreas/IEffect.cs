/*
 * Declares an effect that is applied to a context and returns an IRestorable for a later Restore.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Boreas
{
    internal interface IEffect
    {
        IRestorable Apply(object context);
    }
}
