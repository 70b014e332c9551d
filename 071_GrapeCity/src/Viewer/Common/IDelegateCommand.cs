/*
 * Extends ICommand so that callers can raise CanExecuteChanged on demand.
 */
namespace GrapeCity.Viewer.Common
{
	public interface IDelegateCommand : ICommand
	{
		void RaiseCanExecuteChanged();
	}
}
