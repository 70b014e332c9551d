/*
 * Writes one cell's text as a CSV field to a shared TextWriter, quoting the field when needed;
 * styles, images and empty cells write nothing. DateTime and numeric values use the configured
 * formats when those are set; otherwise the supplied display text is used. No delimiters are
 * written here.
 */
using System;
using System.Drawing;
using System.IO;
using GrapeCity.QuaveRen.Core.Rendering.Tools;
using GrapeCity.QuaveRen.Export.Excel.Page;
using GrapeCity.QuaveRen.Export.Excel.Page.TablesExport;
using GrapeCity.QuaveRen.Rendering.Text;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
  internal struct CsvCellWriter : ICellWriter
  {
    private readonly TextWriter textWriter;
    private readonly bool header;
    private readonly DataCsvSettings settings;
    private readonly ITextLayoutService formatter;

    public CsvCellWriter(TextWriter textWriter, bool header, DataCsvSettings settings, ITextLayoutService formatter)
    {
      this.formatter = formatter;
      this.textWriter = textWriter;
      this.header = header;
      this.settings = settings;
    }

    public void SetStyle(StyledCellFormat style)
    {
    }

    public void SetValue(object value, string contentValue, string hyperlink = null)
    {
      // Header cells are dropped entirely when the settings ask for no header row.
      if (settings.NoHeader && header)
      {
        return;
      }

      bool isDateTime = value is DateTime && !string.IsNullOrWhiteSpace(settings.DateTimeFormat);
      bool isNumber = value.IsNumber() && !string.IsNullOrWhiteSpace(settings.NumericFormat);

      string text;
      if (isDateTime || isNumber)
      {
        if (isDateTime)
        {
          text = formatter.Format(value, settings.DateTimeFormat);
        }
        else
        {
          text = formatter.Format(value, settings.NumericFormat);
        }
      }
      else
      {
        // A null display text becomes an empty field, so the checks below always have a string to
        // work on.
        text = contentValue ?? string.Empty;
      }

      // The field is quoted if it holds the column delimiter, the row delimiter or the quote
      // symbol, and embedded quotes are doubled: with a quote of " the text a"b is written as
      // "a""b".
      bool needToMask = text.Contains(settings.QuotationSymbol);
      if (text.Contains(settings.ColumnsDelimiter) || text.Contains(settings.RowsDelimiter) || needToMask)
      {
        if (needToMask)
        {
          text = text.Replace(settings.QuotationSymbol, settings.QuotationSymbol + settings.QuotationSymbol);
        }

        textWriter.Write(settings.QuotationSymbol);
        textWriter.Write(text);
        textWriter.Write(settings.QuotationSymbol);
        return;
      }

      textWriter.Write(text);
    }

    public void SetImage(byte[] data, string mimeType, string hash, SizeF size, string hyperlink = null)
    {
    }

    public void SetEmpty()
    {
    }
  }
}
