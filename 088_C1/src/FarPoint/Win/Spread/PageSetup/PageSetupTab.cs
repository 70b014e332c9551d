namespace FarPoint.Win.Spread.PageSetup
{
    /// <summary>The tab the page setup dialog opens on.</summary>
    public enum PageSetupTab
    {
        Page,
        Margin,
        Sheet,
    }
}
