/*
 * Abstract ComponentRender subtype that adds no members; only derived classes can construct it.
 */
#region Using directive

using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;

#endregion

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders
{
    abstract class SizeBoxRender : ComponentRender
    {
        protected SizeBoxRender()
        {

        }
    }

}
