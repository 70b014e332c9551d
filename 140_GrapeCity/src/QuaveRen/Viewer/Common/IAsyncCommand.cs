using System.Threading.Tasks;
using GrapeCity.Viewer.Common;

namespace GrapeCity.QuaveRen.Viewer.Common
{
	/// <summary>
	/// COmmand interface that defines asynchronous cancellable command "backing" an asynchronous proxy command
	/// e.g. command that can be cancelled and can change its state depending on whether it has been cancelled.
	/// </summary>
	/// <remarks>
	/// This interface must not be used as is, it's intended being used as a "backing" command only.
	/// </remarks>
	public interface IAsyncCommand : IDelegateCommand
	{
		/// <summary>
		/// Executes the command asynchronously, without stopping the current tasks and waits for its completion.
		/// </summary>
		Task ExecuteAsync(object parameter);
	}
}
