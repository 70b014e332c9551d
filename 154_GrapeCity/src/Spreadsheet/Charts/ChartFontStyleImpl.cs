/*
 * Exposes the font settings of a chart element's text through IFont by reading and writing the
 * default format of the first paragraph in the owner's text document. Each setter changes that
 * TextFormat, calls the owner's OnUpdatedText and repaints the chart. If the owner has no text
 * document yet, the first property access creates one from the owner's automatic text document and
 * stores it on the owner.
 */
using System;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing.Internals;

namespace GrapeCity.Spreadsheet.Charts
{
  internal class ChartFontStyleImpl: IFont
  {
    public ChartFontStyleImpl(ChartObject chartObject,IChartFormatOwner owner)
    {
      _chartObject=chartObject;
      _owner=owner;
    }
    private ChartObject _chartObject;
    private IChartFormatOwner _owner;
    private void NotifyUI()
    {
      _chartObject.Repaint();
    }
    public Spreadsheet.Color Color
    {
      get
      {
        // No fill reads as Color.Auto. Otherwise the fill colour is resolved to ARGB through the
        // workbook set's colour manager.
        if(TextFormat.Fill == null)
          return Color.Auto;
        var wb=_chartObject.Worksheet._workbook;
        var c=wb.WorkbookSet.ColorManager.ToArgbColor(wb,TextFormat.Fill.GetColor());
        return c;
      }
      set
      {
        var wb=_chartObject.Worksheet._workbook;
        TextFormat.Fill=new SolidColorBrush(value.ToSchemeColor(wb,true));
        _owner.OnUpdatedText();
        NotifyUI();
      }
    }

    public int ColorIndex
    {
      get
      {
        var c=this.Color;
        // Returns -1 whenever the current colour is not an indexed colour.
        if(c.Type != ColorType.Index)
          return -1;
        return c._index;
      }
      set
      {
        var wb=_chartObject.Worksheet.Workbook;
        // The indexed colour resolves its RGB against the workbook before it is stored as a solid
        // fill.
        var c=SchemeColor.CreateIndexedColor(value);
        c.ResolveRgb(wb);
        TextFormat.Fill=new SolidColorBrush(c);
        _owner.OnUpdatedText();
        NotifyUI();
      }
    }
    public FontStyle FontStyle
    {
      get
      {
        FontStyle style=Bold ? FontStyle.Bold : FontStyle.Regular;
        if(Italic)
          style|=FontStyle.Italic;
        if(Strikethrough)
          style|=FontStyle.Strikethrough;
        return style;
      }
      set
      {
        // All three flags are written, so any flag missing from value is cleared. Strike becomes
        // either Single or None.
        var tf=this.TextFormat;
        tf.Bold=(value&FontStyle.Bold) != 0;
        tf.Italic=(value&FontStyle.Italic) != 0;
        tf.Strike=(value&FontStyle.Strikethrough) == 0 ? TextStrike.None : TextStrike.Single;
        _owner.OnUpdatedText();
        NotifyUI();
      }
    }
    public bool Bold
    {
      get=>TextFormat.Bold;
      set
      {
        TextFormat.Bold=value;
        _owner.OnUpdatedText();
        NotifyUI();
      }
    }
    public bool Italic
    {
      get=>TextFormat.Italic;
      set
      {
        TextFormat.Italic=value;
        _owner.OnUpdatedText();
        NotifyUI();
      }
    }
    public string Name
    {
      get=>TextFormat.FontName;
      set
      {
        TextFormat.FontName=value;
        _owner.OnUpdatedText();
        NotifyUI();
      }
    }
    public double Size
    {
      get=>TextFormat.FontSize;
      set
      {
        TextFormat.FontSize=value;
        _owner.OnUpdatedText();
        NotifyUI();
      }
    }
    public double SizeInPixels
    {
      get=>GrapeCity.Spreadsheet.IO.OpenXml.UnitConverter.PtsToPixels(TextFormat.FontSize);
      set
      {
        // Pixels are rounded half away from zero to a whole number before being converted to
        // points; for example, 12.5 becomes 13.
        TextFormat.FontSize=IO.OpenXml.UnitConverter.PixelsToPts((int)Math.Round(value,MidpointRounding.AwayFromZero));
        _owner.OnUpdatedText();
        NotifyUI();
      }
    }
    public bool Strikethrough
    {
      get=>TextFormat.Strike != TextStrike.None;
      set
      {
        // Only the Single bit is toggled, so other strike bits are kept. The getter reports true
        // for any strike other than None.
        if(value)
          TextFormat.Strike|=TextStrike.Single;
        else
          TextFormat.Strike&=~TextStrike.Single;
        _owner.OnUpdatedText();
        NotifyUI();
      }
    }
    public bool Subscript
    {
      // Subscript and superscript are read from the sign of the baseline: negative means
      // subscript, positive means superscript.
      get=>TextFormat.Baseline < 0;
      set
      {
        TextFormat.SetVerticalAlignment(VerticalTextAlignment.Subscript);
        _owner.OnUpdatedText();
        NotifyUI();
      }
    }
    public bool Superscript
    {
      get=>TextFormat.Baseline > 0;
      set
      {
        TextFormat.SetVerticalAlignment(VerticalTextAlignment.Superscript);
        _owner.OnUpdatedText();
        NotifyUI();
      }
    }
    public UnderlineStyle Underline
    {
      get=>TextFormat.m_i();
      set
      {
        // Accounting underline styles map to their plain counterparts. A style not listed here
        // leaves the underline unchanged, but the owner is still notified and the chart repaints.
        switch(value)
        {
          case UnderlineStyle.None:
            TextFormat.Underline=TextUnderline.None;
            break;
          case UnderlineStyle.Single:
          case UnderlineStyle.SingleAccounting:
            TextFormat.Underline=TextUnderline.Single;
            break;
          case UnderlineStyle.Double:
          case UnderlineStyle.DoubleAccounting:
            TextFormat.Underline=TextUnderline.Double;
            break;
        }
        _owner.OnUpdatedText();
        NotifyUI();
      }
    }
    public ThemeFont ThemeFont
    {
      get
      {
        var textFormat=TextFormat;
        // Returns ThemeFont.None when there is no text format. Otherwise the theme font comes from
        // the out parameter of GetRenderFontName.
        if (textFormat!=null)
        {
          ThemeFont themeFont;
          textFormat.GetRenderFontName(_chartObject.Worksheet.Workbook,out themeFont);
          return themeFont;
        }
        return ThemeFont.None;
      }

      set
      {
        var textFormat=TextFormat;
        if(textFormat!=null)
        {
          textFormat.m_x(_chartObject.Worksheet.Workbook,value);
          _owner.OnUpdatedText();
          NotifyUI();
        }
      }
    }
    private TextFormat TextFormat
    {
      get
      {
        TextDocument txBody;
        // The ??= pattern creates the text document only once per owner; later accesses reuse the
        // stored document.
        txBody=_owner.TextDocument??(_owner.TextDocument=_owner.GetAutoTextDocument(_chartObject));
        return txBody[0].DefaultFormat;
      }
    }
    public void ApplyFont(Font font)
    {
      // Applies a whole Font against the workbook in one call, followed by a single notification
      // and repaint.
      TextFormat.ApplyFont(_chartObject.Worksheet.Workbook,font);
      _owner.OnUpdatedText();
      NotifyUI();
    }
  }
}
