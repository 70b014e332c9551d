/*
 * Reads typed values from the current element of a ReportXmlReader for the RDL serializers. Each
 * reader records the line and position first, so a malformed value is reported through
 * ValueValidator at that spot. The caller's fallback is then returned instead of throwing.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal static class ReaderExtensions
	{
		public static int? ReadNullableInt(this ReportXmlReader reader, int min, int max)
		{
			// Position is captured before ReadString, so any validation error points at where this
			// value started.
			var line = reader.LineNumber;
			var position = reader.LinePosition;
			return ValueValidator.ValidateNullableInteger(reader.ReadString(), "PointWidth", min, max, line, position);
		}

	    /// <summary>
	    /// Any text that Length.TryParse rejects is reported as an invalid data type for the
	    /// element, and fallbackValue is returned.
	    /// </summary>
	    public static Length ReadLength(this ReportXmlReader reader, Length fallbackValue)
	    {
	        var l = reader.LineNumber;
	        var lp = reader.LinePosition;

	        Length length;
	        if (Length.TryParse(reader.ReadString(), out length))
	        {
	            return length;
	        }
	        ValueValidator.ProcessInvalidDataTypeError(reader.LocalName, l, lp);
	        return fallbackValue;
	    }

	    /// <summary>
	    /// Enum.Parse is case-sensitive here and throws ArgumentException for empty or unknown
	    /// names, which becomes a reported error and defaultValue, possibly null.
	    /// </summary>
	    public static Nullable<T> ReadEnum<T>(this ReportXmlReader reader, Nullable<T> defaultValue) where T : struct
		{
			var l = reader.LineNumber;
			var lp = reader.LinePosition;
			var localname = reader.LocalName;
			try
			{
				return (T)Enum.Parse(typeof(T), reader.ReadString());
			}
			catch (ArgumentException)
			{
				ValueValidator.ProcessInvalidDataTypeError(localname, l, lp);
			}
			return defaultValue;
		}

		public static T ReadEnum<T>(this ReportXmlReader reader, T defaultValue, bool ignoreCase = false)
		{
			var l = reader.LineNumber;
			var lp = reader.LinePosition;
			var localname = reader.LocalName;
			try
			{
				return (T)Enum.Parse(typeof(T), reader.ReadString(), ignoreCase);
			}
			catch (ArgumentException)
			{
				ValueValidator.ProcessInvalidDataTypeError(localname, l, lp);
			}
			return defaultValue;
		}

		/// <summary>
		/// Only a FormatException from ReadBool is turned into a reported error and defaultValue;
		/// other exceptions propagate.
		/// </summary>
		public static bool Read(this ReportXmlReader reader, bool defaultValue)
		{
			var l = reader.LineNumber;
			var lp = reader.LinePosition;
			var localname = reader.LocalName;
			try
			{
				return reader.ReadBool();
			}
			catch (FormatException)
			{
				ValueValidator.ProcessInvalidDataTypeError(localname, l, lp);
			}
			return defaultValue;
		}

		/// <summary>
		/// Resolved once when the type is initialized; the check below compares it to the reader's
		/// namespace ignoring case.
		/// </summary>
		private static string ns = RdlSchemas.GetRdlNamespaceUri(NamespaceUriIdentifier.RdlExtension);
		public static bool IsDDRdlExtensionNamespace(this ReportXmlReader reader)
		{
			return string.Equals(ns, reader.NamespaceURI,
				StringComparison.OrdinalIgnoreCase);
		}
	}
}
