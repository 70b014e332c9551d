/*
 * A chart plugin registered under the StringFormat type with priority 1. Its build() returns a
 * formatter that holds the same text layout service and style as the plugin. The formatter
 * switches on the runtime type of each chart value and sends it to the matching Format overload of
 * the text layout service. When the service is absent or returns null, it falls back to the
 * value's own ToString.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Rendering.Text;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.QuaveRen.Core.Document;

namespace GrapeCity.QuaveRen.Rendering.Components.DV
{
	internal class StringFormattingPlugin : IStringFormatBuilder, IQueryInterface, IPlugin
	{
		private readonly ITextLayoutService _textLayoutService;
		private readonly IStyle _style;

		public string name => "StringFormatting";

		public string type => "StringFormat";

		public double priority { get; } = 1;

		public StringFormattingPlugin(ITextLayoutService textLayoutService, IStyle style)
		{
			_textLayoutService = textLayoutService;
			_style = style;
		}

		public IStringFormatting build() => new StringFormatting(_textLayoutService, _style);

		/// <summary>
		/// The plugin exposes no further interfaces, so every query returns null.
		/// </summary>
		public IQueryInterface queryInterface(string name) => null;

		private class StringFormatting : IStringFormatting
		{
			private readonly ITextLayoutService _textLayoutService;
			private readonly IStyle _style;

			public StringFormatting(ITextLayoutService textLayoutService, IStyle style)
			{
				_textLayoutService = textLayoutService;
				_style = style;
			}

			/// <summary>
			/// Only the double and float arms use the substituted "0.##" pattern; the other arms
			/// get the caller's format unchanged, even when it is empty. A null value or an
			/// unmatched type falls to the last arm, which returns an empty string when no service
			/// is present.
			/// </summary>
			public string format(string format, DataValueType obj, string type = null)
			{
				var formatValue = string.IsNullOrEmpty(format) ? defaultFormat(DataType.number, false) : format;
				return
					obj?.Value switch
					{
						double num => _textLayoutService?.Format(num, formatValue) ?? obj.ToString(),
						float num => _textLayoutService?.Format(num, formatValue) ?? obj.ToString(),
						DateTime dateTime => _textLayoutService?.Format(dateTime, format) ?? obj.ToString(),
						Date date => FormatDate(format, date, obj),
						bool b => _textLayoutService?.Format(b, format) ?? obj.ToString(),
						_ => _textLayoutService?.Format(obj?.ToString(), format) ?? string.Empty
					};
			}

			/// <summary>
			/// When the service supports extended formatting, the plugin's style is passed along
			/// with the date; otherwise the plain DateTime overload is used.
			/// </summary>
			private string FormatDate(string format, Date date, DataValueType obj)
			{
				if (_textLayoutService is IExtendedFormattingService extendedFormattingService)
				{
					return extendedFormattingService.Format((DateTime)date, _style, format) ?? obj.ToString();
				}

				return _textLayoutService?.Format((DateTime)date, format) ?? obj.ToString();
			}

			/// <summary>
			/// The percentage flag is ignored: numbers get "0.##" and every other data type gets
			/// "g".
			/// </summary>
			public string defaultFormat(DataType dataType, bool? percentage) => dataType == DataType.number ? "0.##" : "g";
		}
	}
}
