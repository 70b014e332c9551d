using System.IO;

namespace GrapeCity.QuaveRen.Export.Excel.Page.TablesExport.CSV
{
	internal class Row : IRow
	{
		private readonly TextWriter _textWriter;
		private readonly bool _header;
		private readonly int _columns;
		private readonly DataCsvSettings _settings;
		private int _nextColIndex;
		private bool _firstCell = true;

		public Row(TextWriter textWriter, bool header, int columns, DataCsvSettings settings)
		{
			_textWriter = textWriter;
			_header = header;
			_columns = columns;
			_settings = settings;
		}

		public ICell AddCell(int colIndex, int rowSpan = 1, int colSpan = 1)
		{
			// From RFC-4180:
			// 2.   Within the header and each record, there may be one or
			// more fields, separated by commas.
			bool hasData = false;
			// Header cells are dropped when NoHeader is set, so they write neither a delimiter nor
			// a value.
			if (!(_settings.NoHeader && _header))
			{
				if (!_firstCell)
					_textWriter.Write(_settings.ColumnsDelimiter);
				hasData = true;
				_firstCell = false;
			}

			// Skipped columns each get a delimiter, so values stay in their column positions.
			if (hasData && _nextColIndex < colIndex)
			{
				for (int i = _nextColIndex; i < colIndex; i++)
					_textWriter.Write(_settings.ColumnsDelimiter);
			}

			_nextColIndex = colIndex + 1;
			return new Cell(_textWriter, _header, _settings);
		}

		public void Dispose()
		{
			// A row with no written cells, such as a suppressed header, gets no padding either.
			if(_firstCell)
				return;
			// fill other columns in row with delimiters to achieve same columns count of rows. 
			for(int i = _nextColIndex; i < _columns; i++)
				_textWriter.Write(_settings.ColumnsDelimiter);
		}
	}
}
