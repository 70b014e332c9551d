/*
 * Declares a read-only border description: a System.Drawing color and a SharpCells line style.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    /// <summary>
    /// Border interface
    /// </summary>
    internal interface IBorderStyle
    {
        System.Drawing.Color Color { get; }
        GrapeCity.SharpCells.BorderLineStyle LineStyle { get; }
    }
}
