using System.Globalization;

namespace GrapeCity.QuaveRen.Core.DataProviders.Support
{
	/// <summary>
	/// The data providers' messages, looked up by number. The table of texts is not part of the
	/// sources, so a lookup gives back its number as text.
	/// </summary>
	internal static class ResourceStrings
	{
		public static string GetString(int id) => id.ToString(CultureInfo.InvariantCulture);

		public static string ajjr(int id) => GetString(id);

		// Messages looked up by name give back their name.
		public static string ErrorMessage_InvalidFieldOrdinal => nameof(ErrorMessage_InvalidFieldOrdinal);

		public static string ExceptionMessage_InvalidKeyInConnectionString => nameof(ExceptionMessage_InvalidKeyInConnectionString);

		public static string ExceptionMessage_MethodIsNotSuported => nameof(ExceptionMessage_MethodIsNotSuported);

		public static string ExceptionMessage_ReadOnlyProperty => nameof(ExceptionMessage_ReadOnlyProperty);

		public static string ExceptionMessage_ResourceNotFound => nameof(ExceptionMessage_ResourceNotFound);

		public static string ProdviderExceptionKey_ErrorCode => nameof(ProdviderExceptionKey_ErrorCode);

		public static string SystemData_NotAllowedNullFieldName => nameof(SystemData_NotAllowedNullFieldName);

		public static string XmlPrivoder_CommandTextIsEmpty => nameof(XmlPrivoder_CommandTextIsEmpty);

		public static string XmlProvider_DataReaderRecordsIsNull => nameof(XmlProvider_DataReaderRecordsIsNull);

		public static string XmlProvider_DataReaderValueIsNull => nameof(XmlProvider_DataReaderValueIsNull);

		public static string XmlProvider_DataReaderxmlNamespaceManagerIsNull => nameof(XmlProvider_DataReaderxmlNamespaceManagerIsNull);

		public static string XmlProvider_FieldNameEmpty => nameof(XmlProvider_FieldNameEmpty);

		public static string XmlProvider_GetNameOutOfRange => nameof(XmlProvider_GetNameOutOfRange);

		public static string XmlProvider_OpenTagExpected => nameof(XmlProvider_OpenTagExpected);

		public static string XmlProvider_XmlDataReaderFieldIndexOutOfRange => nameof(XmlProvider_XmlDataReaderFieldIndexOutOfRange);

		public static string XmlProvider_XmlDataReaderItemOutOfBounds => nameof(XmlProvider_XmlDataReaderItemOutOfBounds);
	}
}
