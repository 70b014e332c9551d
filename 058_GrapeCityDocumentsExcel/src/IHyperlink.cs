/*
 * Hyperlink anchored on a range or a shape: address, subaddress, email subject, screen tip,
 * display text, a read-only name, and Delete.
 */
namespace GrapeCity.Documents.Excel
{
  public interface IHyperlink
  {
    string Name { get;  }

    IRange Range { get; }

    GrapeCity.Documents.Excel.Drawing.IShape Shape { get; }

    string Address { get; set; }

    string EmailSubject { get; set; }

    string ScreenTip { get; set; }

    string SubAddress { get; set; }

    string TextToDisplay { get; set; }

    void Delete();
  }
}
