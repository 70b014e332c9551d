/// <summary>
/// RowPanel subclass with no added behaviour; FrameHelper uses it to hold the regular tabs.
/// </summary>
internal class TabStripMouseHandler : C1.Framework.RowPanel
{
    internal TabStripMouseHandler()
    {
    }
}
