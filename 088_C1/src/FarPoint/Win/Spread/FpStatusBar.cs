namespace FarPoint.Win.Spread
{
    /// <summary>An item of the grid's status bar.</summary>
    public interface IFpStatusBarElement
    {
    }

    /// <summary>The items of the grid's status bar (the grid keeps them; it draws no status bar). Designer code sets them.</summary>
    public class FpStatusBar
    {
        private IFpStatusBarElement[] elements = new IFpStatusBarElement[0];

        public IFpStatusBarElement[] Elements => elements;

        public void SetStatusBarElements(IFpStatusBarElement[] value)
        {
            elements = value ?? new IFpStatusBarElement[0];
        }

        /// <summary>True when the bar holds items, so designer code writes them.</summary>
        public bool ShouldSerialize() => elements.Length > 0;
    }

    public partial class RalraNo
    {
        private FpStatusBar statusBar;

        public FpStatusBar StatusBar => statusBar ?? (statusBar = new FpStatusBar());
    }
}
