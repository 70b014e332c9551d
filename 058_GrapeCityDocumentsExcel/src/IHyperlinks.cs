/*
 * Enumerable list of hyperlinks; Add anchors a link on a range or a shape, and its subaddress,
 * screen tip and display text default to empty strings.
 */
using System.Collections;

namespace GrapeCity.Documents.Excel
{
  public interface IHyperlinks : IEnumerable
  {
    IHyperlink this[int index] { get; }

    int Count { get; }

    IHyperlink Add(IRange anchor, string address, string subAddress = "", string screenTip = "", string textToDisplay = "");

    IHyperlink Add(GrapeCity.Documents.Excel.Drawing.IShape shape, string address, string subAddress = "", string screenTip = "", string textToDisplay = "");

    void Delete();
  }
}
