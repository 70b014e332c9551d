using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The Office 2007 menu look's renderer; only its greyed image, which the pivot field list menus draw for disabled
    /// items, is called. Written from that caller: Windows Forms' own disabled image.
    /// </summary>
    internal class Office2007ToolStripRenderer : ToolStripProfessionalRenderer
    {
        internal static Image CreateGrayscaleImageInternal(Bitmap image) => CreateDisabledImage(image);
    }
}
