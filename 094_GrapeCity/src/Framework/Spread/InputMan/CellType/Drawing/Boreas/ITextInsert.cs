/*
 * Pairs an integer position with the object inserted there.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Boreas
{
    internal interface ITextInsert
    {
        int Position { get; }
        object InsertedObject { get; }
    }
}
