using System.Windows.Forms;

namespace FarPoint.Win.Spread.Controls
{
    /// <summary>A rich text box that works with a grid: the grid it is attached to, or null.</summary>
    public class RichTextBoxEx : RichTextBox
    {
        public RalraNo Spread { get; protected set; }
    }
}
