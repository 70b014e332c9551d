using System.Windows.Forms;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls
{
    /// <summary>
    /// Summary description for List.
    /// </summary>
    internal class List : Control
    {
        /// <summary>
        /// Has no members beyond a plain Control.
        /// </summary>
        public List()
        {
        }
    }
}
