/*
 * Groups three style tables: a plain table, an extended table that is given the plain table's
 * Names, Values and Tags, and a fallback table. Build and Load convert the plain and extended
 * tables to and from style sheet data. Settings data fills the fallback table. GetStyle and
 * IndexOf work only on the plain table.
 */
using GrapeCity.Documents.Excel.AutoIo.Styles;

namespace GrapeCity.Documents.Excel
{
  internal class StyleTables
  {
    public StyleTable Plain
    {
      get => plain;
    }

    public StyleTable Extended
    {
      get => extended;
    }

    public StyleTable Fallback
    {
      get => fallback;
    }

    private StyleTable plain = new StyleTable(false);
    private StyleTable extended = new StyleTable(true);
    private StyleTable fallback = new StyleTable(true);

    public StyleTables()
    {
      // Assigns the plain table's collections to the extended table, so entries added through
      // either are seen by both.
      extended.Names = plain.Names;
      extended.Values = plain.Values;
      extended.Tags = plain.Tags;
    }

    public StyleSheetData Build()
    {
      StyleSheetData data = plain.CreateStyleSheet();
      // The extended table's sheet is stored in Lists. The cast yields null if the result is not a
      // StyleLists.
      data.Lists = (object) extended.CreateStyleSheet() as StyleLists;
      return data;
    }

    public void Load(StyleSheetData data)
    {
      plain.LoadStyleSheet(data);
      if (data.Lists != null)
        extended.LoadStyleSheet(data.Lists);
      // The fallback table is rebuilt only when Settings is present. Fonts become names, with null
      // text for null entries.
      if (data.Settings != null)
      {
        fallback.Names.Clear();
        if (data.Settings.Fonts != null)
        {
          foreach (AutoIo.Styles.TextValue value in data.Settings.Fonts)
            fallback.Names.Append((value != null ? value.Text : (string) null));
        }
        fallback.Tags.Clear();
        if (data.Settings.Names != null)
          fallback.Tags.SetItems(data.Settings.Names);
        if (data.Settings.Theme != null)
          fallback.LoadStyleSheet(data.Settings.Theme);
      }
    }

    public CellFormat GetStyle(int index) => plain.GetStyle(index);

    /// <summary>
    /// Registers the format through AddStyle and returns its index. GetStyle reads that index back
    /// from the same plain table.
    /// </summary>
    public int IndexOf(CellFormat format) => plain.AddStyle(format, false);
  }
}
