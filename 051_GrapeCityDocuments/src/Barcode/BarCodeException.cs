using System;

namespace GrapeCity.Documents.Barcode
{
	/// <summary>
	/// Represents errors that occur while building a barcode.
	/// </summary>
	public class BarCodeException : Exception
	{
		internal string _message;
		internal EnumErrorCode _errorCode;

		/// <summary>
		/// Creates a new instance of the <see cref="BarCodeException"/> class.
		/// </summary>
		public BarCodeException()
		{
		}

		/// <summary>
		/// Creates a new instance of the <see cref="BarCodeException"/> class with the specified message.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		public BarCodeException(string message) : base(message)
		{
		}

		/// <summary>
		/// Creates a new instance of the <see cref="BarCodeException"/> class with the specified message and inner exception.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="innerException">The exception that caused this exception.</param>
		public BarCodeException(string message, Exception innerException) : base(message, innerException)
		{
		}

		internal BarCodeException(EnumErrorCode errorCode)
		{
			_errorCode = errorCode;
			// The message is the error code's name with an "Error_" prefix, for example
			// "Error_PDF417Col".
			_message = new ErrorMessageInfo(errorCode).Message;
		}

		/// <summary>
		/// Gets the message that describes the current exception.
		/// </summary>
		public override string Message
		{
			// Exceptions built with a plain message leave _message null, so the base message is
			// returned.
			get { return _message ?? base.Message; }
		}

		/// <summary>
		/// Gets the error code of this exception.
		/// </summary>
		public EnumErrorCode ErrorCode
		{
			get { return _errorCode; }
		}

		private struct ErrorMessageInfo
		{
			public readonly EnumErrorCode Code;
			public readonly string Message;

			public ErrorMessageInfo(EnumErrorCode code)
			{
				Code = code;
				Message = "Error_" + code.ToString();
			}
		}

		/// <summary>
		/// Specifies the error codes of the <see cref="BarCodeException"/>.
		/// </summary>
		public enum EnumErrorCode : int
		{
			/// <summary>
			/// These numbers are the public values of ErrorCode. Keep them stable when adding
			/// codes.
			/// </summary>
			NotHaveValue = 1,
			ConvertBitmapStrideError = 2,
			ValueError = 3,
			BadValue = 5,
			TooBigValue = 6,
			NoMoreGroup = 7,
			ParameterError = 8,
			NoMoreConnection = 9,
			OverConnection = 10,
			Code49GroupNo = 11,
			PDF417ErrorLevel = 12,
			PDF417Col = 13,
			PDF417Row = 14,
			QRCodeModel1Version = 15,
			QRCodeModel2Version = 16,
			QRCodeConnectionNo = 17,
			RSSExpandedStackedCount = 18,
			DataMatrixStructureNumber = 19,
			DataMatrixFileIdentifier = 20,
			InvalidStructureNumberDM = 21,
			MicroPDF417SegmentIndex = 22,
			MicroPDF417SegmentCount = 23,
			MicroPDF417SegmentIndexCount = 24,
			MicroPDF417FileID = 25,
			MicroPDF417CompactionMode = 26,
			IncorrectCode128Selector = 27,
			IncorrectDataLength = 28,
			InternalErrorAtoL = 100,
			InternalErrorPDF417CodeConv = 101,
		}
	}
}
