using System;

namespace GrapeCity.QuaveRen.Extensibility.Printing
{
	/// <summary>
	/// Represents a method that handles the PrintController.PrintAborted event.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">
	/// A <see cref="EventArgs">EventArgs</see> that contains the event data.
	/// </param>
	public delegate void PrintAbortedEventHandler(object sender, EventArgs e);
}
