/*
 * Exception carrying an error code, stored by name in the Data dictionary under "ErrorCode" and
 * parsed back into the enum when read.
 */
using System;

namespace GrapeCity.QuaveRen.Rdl.Persistence
{
	public sealed class PersistanceException : Exception
	{
		public enum ErrorCodes
		{
			UnrecognizedFileFormat,
			MissingNamespaceURI
		}

		public PersistanceException.ErrorCodes ErrorCode => 
			(PersistanceException.ErrorCodes) Enum.Parse(typeof (PersistanceException.ErrorCodes), Data["ErrorCode"].ToString());

		public PersistanceException(ErrorCodes errorCode, string message)
			: base(message)
		{
			Data["ErrorCode"] = errorCode.ToString();
		}
	}
}
