using System;
using System.ComponentModel;
using System.Resources;
using System.Runtime.Serialization;
using GrapeCity.QuaveRen.Rendering.Properties;

namespace GrapeCity.QuaveRen.Rendering
{
	/// <summary>
	/// Represents an exception that occurs during query execution or report data processing.
	/// </summary>
	[Serializable]
	public sealed class DataProcessingException : Exception
	{
		/// <summary>
		/// Contains error codes for exceptions that occur during query execution or report data processing.
		/// </summary>
		public enum ErrorCodes
		{
			/// <summary>
			/// The error code is assigned when a required data provider is not found.
			/// </summary>
			DataProviderNotFound,

			/// <summary>
			/// The error code is assigned when a data provider isn't specified.
			/// </summary>
			DataProviderNotSpecified,

			/// <summary>
			/// The error code is assigned when a required data source (shared) is not loaded.
			/// </summary>
			SharedDataSourceNotLoaded,
		}

		/// <summary>
		/// Gets error code for the exception.
		/// </summary>
		public ErrorCodes ErrorCode
		{
			// The code is stored as its name text in Data, so this parse throws when the instance
			// was built without an error code, such as through the parameterless constructor.
			get { return (ErrorCodes)Enum.Parse(typeof(ErrorCodes), Data["ErrorCode"].ToString()); }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DataProcessingException"/> class.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public DataProcessingException()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DataProcessingException"/> class by specified error code and argument.
		/// </summary>
		/// <param name="errorCode">The error code for the error.</param>
		/// <param name="arg">The argument for the error.</param>
		internal DataProcessingException(ErrorCodes errorCode, string arg)
		{
			// The code and argument live in Data rather than in fields, so they travel with the
			// base exception's serialized state and the serialization constructor needs no extra
			// work.
			Data["ErrorCode"] = errorCode.ToString();
			if (arg != null)
				Data["Argument"] = arg;
		}

		/// <inheritdoc />
		/// <summary>
		/// Initializes a new instance of the <see cref="DataProcessingException" /> class with serialized data.
		/// </summary>
		/// <param name="info">The object that holds the serialized object data.</param>
		/// <param name="context">The contextual information about the source or destination.</param>
		protected DataProcessingException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		#region Overrides of Exception

		/// <summary>
		/// The exception error message.
		/// </summary>
		public override string Message
		{
			get
			{
				// The resource key is the enum name; when no localized text exists, the name
				// itself is used as the message.
				var resManager = Resources.ResourceManager;
				string resStr = resManager.GetString(ErrorCode.ToString()) ?? ErrorCode.ToString();
				// The argument fills the {0} placeholder of the localized text, for example the
				// name of the missing data provider.
				return Data.Contains("Argument") ? string.Format(resStr, Data["Argument"]) : resStr;
			}
		}

		#endregion
	}
}
