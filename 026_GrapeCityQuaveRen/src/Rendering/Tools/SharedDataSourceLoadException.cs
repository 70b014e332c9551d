using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace GrapeCity.QuaveRen.Rendering.Tools
{
	/// <summary>
	/// The exception that is thrown when there is an invalid reference to shared
	/// data source, and the data source cannot be loaded.
	/// </summary>
	public sealed class SharedDataSourceLoadException : Exception
	{
		/// <summary>
		/// The error codes for the exception.
		/// </summary>
		public enum ErrorCodes
		{
			/// <summary>
			/// Represents a missing XML element.
			/// </summary>
			MissingElement,

			/// <summary>
			/// Represents an unloaded shared data source reference.
			/// </summary>
			CanNotBeLoaded,
		}

		/// <summary>
		/// The error code for the exception.
		/// </summary>
		/// <returns>Returns <see cref="ErrorCodes"/>.</returns>
		public ErrorCodes ErrorCode
		{
			// The code is stored in Data as the enum name, so it is parsed back here; it throws if
			// Data has no "ErrorCode", as with the public parameterless constructor.
			get { return (ErrorCodes)Enum.Parse(typeof(ErrorCodes), Data["ErrorCode"].ToString()); }
		}

		internal static SharedDataSourceLoadException MissingElement(string name)
		{
			return new SharedDataSourceLoadException(ErrorCodes.MissingElement)
			{
				Data = { { "ElementName", name } }
			};
		}

		/// <summary>
		/// The reference is kept under "SharedDataSource", and the locator or XML error becomes
		/// InnerException.
		/// </summary>
		internal static SharedDataSourceLoadException CannotBeLoaded(string dataSourceReference, Exception eLoadResourceWithResourceLocator)
		{
			return new SharedDataSourceLoadException(ErrorCodes.CanNotBeLoaded, eLoadResourceWithResourceLocator)
			{
				Data = { { "SharedDataSource", dataSourceReference } }
			};
		}

		private static string GetMessage(ErrorCodes code)
		{
			switch (code)
			{
				case ErrorCodes.MissingElement:
					return "Missing requried XML element.";
				case ErrorCodes.CanNotBeLoaded:
					return "Shared data source cannot be loaded.";
				default:
					return "Error on loading data source.";
			}
		}
		
		/// <summary>
		/// Hidden from the editor; it sets no ErrorCode, so reading ErrorCode on such an instance
		/// fails.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public SharedDataSourceLoadException()
		{
		}

		private SharedDataSourceLoadException(ErrorCodes code)
			: base(GetMessage(code))
		{
			// Storing the code in Data, not in a field, lets it go through the base Exception
			// serialization.
			Data["ErrorCode"] = code.ToString();
		}

		private SharedDataSourceLoadException(ErrorCodes code, Exception inner)
			: base(GetMessage(code), inner)
		{
			Data["ErrorCode"] = code.ToString();
		}

		protected SharedDataSourceLoadException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
