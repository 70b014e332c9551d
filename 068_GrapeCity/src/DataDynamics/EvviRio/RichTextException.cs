/*
 * Internal exception type that adds nothing to Exception beyond constructors passing a message,
 * and optionally an inner cause, to the base.
 */
using System;

namespace DataDynamics.EvviRio
{
	#region RichTextException

	/// <summary>
	/// Exception class.
	/// </summary>
	internal class RichTextException : Exception
	{
		#region Constructors

		public RichTextException(string message)
			: base(message)
		{
		}
        
		public RichTextException(string message,Exception innerException)
			: base(message,innerException)
		{
		}

		#endregion
	}

	#endregion
}
