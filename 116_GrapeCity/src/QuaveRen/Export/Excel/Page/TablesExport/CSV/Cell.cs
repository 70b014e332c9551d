using System.IO;

namespace GrapeCity.QuaveRen.Export.Excel.Page.TablesExport.CSV
{
	internal struct Cell : ICell
	{
		private readonly TextWriter _textWriter;
		private readonly bool _header;
		private readonly DataCsvSettings _settings;

		public Cell(TextWriter textWriter, bool header, DataCsvSettings settings)
		{
			_textWriter = textWriter;
			_header = header;
			_settings = settings;
		}

		public void SetStyle(CellStyle style)
		{
			// nothing to do
		}

		public void SetValue(object value, string contentValue, string hyperlink = null)
		{
			if (_settings.NoHeader && _header)
				return;
			contentValue = contentValue ?? string.Empty;
			bool hasQuotationSymbol = contentValue.Contains(_settings.QuotationSymbol);
			// hasQuotationSymbol is computed before the condition, so quotes are doubled
			// whenever they are present, whether or not a delimiter matched.
			if (contentValue.Contains(_settings.ColumnsDelimiter) ||
			    contentValue.Contains(_settings.RowsDelimiter) ||
			    hasQuotationSymbol)
			{
				if(hasQuotationSymbol)
					contentValue = contentValue.Replace(_settings.QuotationSymbol, _settings.QuotationSymbol + _settings.QuotationSymbol);
				_textWriter.Write($"{_settings.QuotationSymbol}{contentValue}{_settings.QuotationSymbol}");
			}
			else
				_textWriter.Write(contentValue);
		}

		public void SetImage(byte[] data, string mimeType, string hash, System.Drawing.SizeF size, string hyperlink = null)
		{
			// nothing to do
		}

		public void SetEmpty()
		{
			// nothing to do
		}
	}
}
