using System;
using System.Runtime.Serialization;
using System.Resources;

namespace GrapeCity.QuaveRen.BarCodes
{
	/// <summary>
	/// The error code is stored as its name in Data, so it survives serialization without an extra
	/// field.
	/// </summary>
	[Serializable]
	public sealed class BarCodeException : Exception
	{
		public enum ErrorCodes
		{
			HaveNoValue,
			IncorrectValueLength,
			BadValue,
			TooBigValue,
			NoMoreGroup,
			ParameterError,
			NoMoreConnection,
			OverConnection,
			Code49GroupNo,
			PDF417ErrorLevel,
			PDF417Col,
			PDF417Row,
			QRCodeModel1Version,
			QRCodeModel2Version,
			QRCodeConnectionNo,
			RSSExpandedStackedCount,
			DataMatrixStructureNumber,
			DataMatrixFileIdentifier,
			MicroPDF417SegmentIndex,
			MicroPDF417SegmentCount,
			MicroPDF417SegmentIndexCount,
			MicroPDF417FileID,
			MicroPDF417CompactionMode,
            Code128Selector
		}

		#region [public members]

		/// <summary>
		/// Returns the error code for this exception
		/// </summary>
		public ErrorCodes ErrorCode
		{
			get
			{
				// Throws if the exception was made with the parameterless constructor, because no
				// ErrorCode entry exists then.
				return (ErrorCodes)Enum.Parse(typeof(ErrorCodes), this.Data["ErrorCode"].ToString());
			}
		}
		#endregion // public members

		#region [constructors]
		/// <summary>
		/// Instantiates a new instance of the BarCodeException class
		/// </summary>
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		public BarCodeException() { }

		/// <summary>
		/// Instantiates a new instance of the BarCodeException class with the given error
		/// code.
		/// </summary>
		/// <param name="errorCode">The error code</param>
		public BarCodeException( ErrorCodes errorCode )
		{
			Data["ErrorCode"] = errorCode.ToString();
		}

		/// <summary>
		/// Constructor used for deserialzation
		/// </summary>
		/// <param name="info">serialization information</param>
		/// <param name="context">streaming context</param>
		protected BarCodeException( SerializationInfo info, StreamingContext context ) : base( info, context ) { }
		#endregion // constructors

		/// <summary>
		/// Gets the localized message string for displaying. If resource is not present, the old message is returned.
		/// </summary>
		public override string Message
		{
			get
			{
				ResourceManager rm = GrapeCity.QuaveRen.Rendering.RenderingTree.Components.Barcode.Resources.Resources.ResourceManager;
				ErrorCodes error = ErrorCode;
				// The resource key is the enum member name; renaming a member without its resource
				// falls back to the bare name.
				string localizedMessage = rm.GetString(error.ToString());

				return localizedMessage == null ? error.ToString() : localizedMessage;
			}
		}
	}
}
