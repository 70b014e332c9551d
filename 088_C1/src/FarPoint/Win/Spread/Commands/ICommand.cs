namespace FarPoint.Win.Spread.Commands
{
    /// <summary>
    /// A command handler a ribbon item may hold (RibbonItem.Handler): asked first whether it can run
    /// with the item's parameter on the control, then run.
    /// </summary>
    public interface ICommand
    {
        bool CanExecute(object parameter, RalraNo spread);

        void Execute(object parameter, RalraNo spread);
    }
}
