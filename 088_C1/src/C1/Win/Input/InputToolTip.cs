using System.Windows.Forms;

namespace C1.Win.Input
{
    /// <summary>
    /// The tooltip that the drop-down items of an owner (C1SplitButton) share; the owner creates it on first use.
    /// </summary>
    internal class InputToolTip : ToolTip
    {
    }
}
