using System;

namespace GrapeCity.Viewer.Common
{
	/// <summary>
	/// Provides a simplified <see cref="IDelegateCommand"/> which takes only one
	/// Action delegate whose target is a simple method that takes no arguments
	/// and performs the execution action.
	/// </summary>
	public sealed class DelegateCommand : DelegateCommand<object>
	{
		/// <summary>
		/// Represents an empty delegate command as a null object.
		/// </summary>
		public static readonly IDelegateCommand NullCommand = new NullDelegateCommand();

		/// <summary>
		/// Initializes a new instance of the <see cref="DelegateCommand"/> class
		/// with a user-provided simple method that takes no arguments and performs
		/// the execution action.
		/// </summary>
		/// <param name="executeAction">
		/// A simple method that takes no arguments and performs the execution action.
		/// </param>
		public DelegateCommand(Action executeAction)
			:base(o => executeAction())
		{
		}
	}
}
