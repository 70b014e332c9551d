using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    /// <summary>A dialog shown modeless over its owner window (the ribbon keeps itself disabled until it closes).</summary>
    public class ModelessForm : Form
    {
        /// <summary>Shows the form modeless, owned by the given window.</summary>
        public new void Show(IWin32Window owner)
        {
            base.Show(owner);
        }
    }
}
