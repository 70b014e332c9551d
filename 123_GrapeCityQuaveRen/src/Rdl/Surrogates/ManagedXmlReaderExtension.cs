using System;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	/// <summary>
	/// Common ManagedXmlReader extensions.
	/// </summary>
	internal static class ManagedXmlReaderExtension
	{
		/// <summary>
		/// Reads a string, integer, float, or datetime value as a nullable int.
		/// This also validates the range and handles the "expression" case.
		/// </summary>
		/// <param name="reader">The <see cref="ManagedXmlReader"/> to perform operations with.</param>
		/// <param name="min">The minimal allowed value for the int.</param>
		/// <param name="max">The maximal allowed value for the int.</param>
		/// <returns>Parsed nullable int.</returns>
		public static int? ReadNullableInt( this ManagedXmlReader reader, int min, int max )
		{
			// The position is taken before ReadString moves the reader, so an error points at the
			// start of the value.
			int rowNumber = reader.LineNumber;
			int posNumber = reader.LinePosition;
			// The error message always names PointWidth, whatever element is being read.
			return SurrogateCommon.ValidateNullableInteger( reader.ReadString(), "PointWidth", min, max, rowNumber, posNumber );
		}

		public static Length ReadLength( this ManagedXmlReader reader, Length fallbackValue )
		{
			int rowNumber = reader.LineNumber;
			int posNumber = reader.LinePosition;
			if ( Length.TryParse( reader.ReadString(), out Length value ) )
				return value;

			// An unparsable length is reported and the fallback is returned, so reading goes on.
			SurrogateCommon.ProcessInvalidDataTypeError( reader.LocalName, rowNumber, posNumber );
			return fallbackValue;
		}

		public static T? ReadEnum<T>( this ManagedXmlReader reader, T? defaultValue )
			where T: struct
		{
			int rowNumber = reader.LineNumber;
			int posNumber = reader.LinePosition;
			string localName = reader.LocalName;
			try
			{
				// Enum.Parse is case-sensitive here; both unknown names and empty text throw
				// ArgumentException and end in the default.
				return (T)Enum.Parse( typeof( T ), reader.ReadString() );

			}
			catch ( ArgumentException )
			{
				SurrogateCommon.ProcessInvalidDataTypeError( localName, rowNumber, posNumber );
			}
			return defaultValue;
		}

		public static T ReadEnum<T>( this ManagedXmlReader reader, T defaultValue, bool ignoreCase = false )
		{
			int rowNumber = reader.LineNumber;
			int posNumber = reader.LinePosition;
			string localName = reader.LocalName;
			try
			{
				// With ignoreCase, "center" and "Center" give the same value.
				return (T)Enum.Parse( typeof( T ), reader.ReadString(), ignoreCase );
			}
			catch ( ArgumentException )
			{
				SurrogateCommon.ProcessInvalidDataTypeError( localName, rowNumber, posNumber );
			}
			return defaultValue;
		}

		public static bool Read( this ManagedXmlReader reader, bool defaultValue )
		{
			int rowNumber = reader.LineNumber;
			int posNumber = reader.LinePosition;
			string localName = reader.LocalName;
			try
			{
				// Only FormatException is caught; any other exception from ReadBool goes to the
				// caller.
				return reader.ReadBool();
			}
			catch ( FormatException )
			{
				SurrogateCommon.ProcessInvalidDataTypeError( localName, rowNumber, posNumber );
			}
			return defaultValue;
		}

		private static string RdlExtensionNamespaceURI = RdlTools.GetRdlNamespaceUri( NamespaceUriIdentifier.RdlExtension );

		public static bool IsDDRdlExtensionNamespace( this ManagedXmlReader reader )
		{
			// The namespace is compared without regard to case.
			return string.Equals( RdlExtensionNamespaceURI, reader.NamespaceURI, StringComparison.OrdinalIgnoreCase );
		}
	}
}
