using System;

namespace GrapeCity.QuaveRen.Extensibility.Printing
{
	/// <summary>
	/// Provides data for the <see cref="H:GrapeCity.QuaveRen.Document.Processing.IDocument.PrintingThreadError" /> event.
	/// </summary>
	public class PrintingThreadErrorEventArgs : EventArgs
	{
		/// <summary>
		/// Holds the exception raised on the printing thread, so handlers on another thread can
		/// look at it.
		/// </summary>
		private readonly Exception exception;

		/// <summary>
		/// Initializes a new instance of the <see cref="PrintingThreadErrorEventArgs" /> class with the specified exception.
		/// </summary>
		/// <param name="exception">An <see cref="Exception" /> object that contains data about the processing error.</param>
		public PrintingThreadErrorEventArgs(Exception exception)
		{
			this.exception = exception;
		}

		/// <summary>Gets the exception that triggered the event.</summary>
		/// <returns>An <see cref="Exception" /> object that contains data about the processing error.</returns>
		public Exception Exception => exception;
	}
}
