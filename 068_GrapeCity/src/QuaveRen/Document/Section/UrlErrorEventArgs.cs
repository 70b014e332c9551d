using System;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Contains data for the <see cref="UrlErrorEventHandler"/> event.
	/// </summary>
	public class UrlErrorEventArgs : EventArgs
	{
		/// <summary>
		/// Null when the parameterless constructor is used.
		/// </summary>
		private Exception exception;

		/// <summary>
		/// Initializes a new instance of the <see cref="UrlErrorEventArgs"/> class. 
		/// </summary>
		public UrlErrorEventArgs()
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="UrlErrorEventArgs"/> class.
		/// </summary>
		/// <param name="e">The exception which caused this event.</param>
		public UrlErrorEventArgs( Exception e )
		{
			// May be null; the instance is exposed as given through Exception.
			this.exception = e;
		}

		/// <summary>
		/// Gets the exception which raised this event.
		/// </summary>
		public Exception Exception
		{
			get
			{
				return this.exception;
			}
		}

	}
}
