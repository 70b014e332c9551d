// The holder interfaces of TemporaryEnums.cs, moved here: they name RibbonControl2 and StatusBarControl,
// which are not built yet, while the enums of TemporaryEnums.cs build now.

namespace C1.Win.Ribbon
{
    internal interface IC1RibbonHolder
    {
        RibbonControl2 GetRibbonControl();
    }
    internal interface IC1StatusBarHolder
    {
        StatusBarControl GetStatusBarControl();
    }
}
