using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.Core.Export.Text.Page.Data;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using static GrapeCity.QuaveRen.Core.Export.Text.Page.Data.DataMemberBuilder;

namespace GrapeCity.QuaveRen.Export.Text.Page
{
	/// <summary>
	/// Exports the data of a report to CSV: the report's data elements (DataMemberBuilder) ungrouped into rows
	/// (DataOperations), one line a row with a header line of the field names. Written from its callers (the web
	/// service, CsvRenderingExtension).
	/// </summary>
	public static class CsvExport
	{
		/// <summary>
		/// Exports a report's data to a <see cref="TextWriter"/>.
		/// </summary>
		public static void Export(IReport report, TextWriter writer, CsvExportSettings settings = null)
		{
			if (report == null) throw new ArgumentNullException(nameof(report));
			if (writer == null) throw new ArgumentNullException(nameof(writer));
			settings = settings ?? new CsvExportSettings();

			var rows = DataOperations.Ungroup(report.GetData(settings.Target))
				.SelectMany(member => member.Type == DataType.Collection ? member.Children : new[] { member })
				.Select(row => row.Type == DataType.Field ? new[] { row } : row.Children.Where(field => field.Type == DataType.Field).ToArray())
				.ToList();
			// The columns: every field name, in the order the rows first give them.
			var columns = rows.SelectMany(row => row.Select(field => field.Name)).Distinct().ToList();

			if (!settings.NoHeader)
				WriteLine(writer, columns, settings);
			foreach (var row in rows)
				WriteLine(writer, columns.Select(name => Format(row.FirstOrDefault(field => field.Name == name)?.Value, settings)), settings);
			writer.Flush();
		}

		private static void WriteLine(TextWriter writer, IEnumerable<string> values, CsvExportSettings settings)
		{
			writer.Write(string.Join(settings.ColumnsDelimiter, values.Select(value => Quote(value ?? string.Empty, settings))));
			writer.Write(settings.RowsDelimiter);
		}

		/// <summary>
		/// AutoQuote quotes a value that holds a delimiter, the quotation symbol or a line break; AlwaysQuote quotes
		/// all. A quotation symbol inside a quoted value is doubled.
		/// </summary>
		private static string Quote(string value, CsvExportSettings settings)
		{
			var quote = settings.QuotationSymbol.ToString();
			var needed = settings.QuotationMode == QuotationMode.AlwaysQuote
				|| value.Contains(quote) || value.IndexOfAny(new[] { '\r', '\n' }) >= 0
				|| (settings.ColumnsDelimiter.Length > 0 && value.Contains(settings.ColumnsDelimiter))
				|| (settings.RowsDelimiter.Length > 0 && value.Contains(settings.RowsDelimiter));
			return needed ? quote + value.Replace(quote, quote + quote) + quote : value;
		}

		private static string Format(object value, CsvExportSettings settings)
		{
			switch (value)
			{
				case null:
					return string.Empty;
				case DateTime _:
				case DateTimeOffset _:
					return string.IsNullOrEmpty(settings.DateTimeFormat)
						? Convert.ToString(value, CultureInfo.InvariantCulture)
						: ((IFormattable)value).ToString(settings.DateTimeFormat, CultureInfo.InvariantCulture);
				case IFormattable formattable when !string.IsNullOrEmpty(settings.NumericFormat) && IsNumber(value):
					return formattable.ToString(settings.NumericFormat, CultureInfo.InvariantCulture);
				default:
					return Convert.ToString(value, CultureInfo.InvariantCulture);
			}
		}

		private static bool IsNumber(object value)
		{
			return value is byte || value is sbyte || value is short || value is ushort || value is int || value is uint
				|| value is long || value is ulong || value is float || value is double || value is decimal;
		}
	}
}
