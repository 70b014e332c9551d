using System;

namespace GrapeCity.QuaveRen.Extensibility.Printing
{
	/// <summary>
	/// Represents the parameters used for handling the print progress event.
	/// </summary>
#pragma warning disable CS0618
	public sealed class PrintProgressEventArgs : EventArgs
	{
		/// <summary>
		/// Gets the currently printed page number.
		/// </summary>
		public int CurrentPage { get; private set; }

		/// <summary>
		/// Creates a new instance of the PrintProgressEventArgs class.
		/// </summary>
		/// <param name="currentPage">A currently printed page number.</param>
		public PrintProgressEventArgs(int currentPage)
		{
			// This is the page index the controller reports, and it starts at 0.
			CurrentPage = currentPage;
		}
	}
#pragma warning restore CS0618
}
