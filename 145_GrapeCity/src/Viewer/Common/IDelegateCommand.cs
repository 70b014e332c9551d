namespace GrapeCity.Viewer.Common
{
    /// <summary>
    /// Command that can notify listeners on demand.
    /// </summary>
    public interface IDelegateCommand : ICommand
    {
        /// <summary>
        /// Notify the listener that Execute or CanExecute has changed
        /// </summary>
        void RaiseCanExecuteChanged();

    }
}
