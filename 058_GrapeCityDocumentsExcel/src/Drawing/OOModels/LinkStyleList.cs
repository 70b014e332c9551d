/*
 * List of LinkStyleItem entries, plus a separate flag that records whether the list was given
 * explicitly.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

#nullable disable
internal class LinkStyleList
{
  private System.Collections.Generic.List<LinkStyleItem> items;
  private bool isSet;

  public LinkStyleList() => this.items = new System.Collections.Generic.List<LinkStyleItem>();

  public System.Collections.Generic.List<LinkStyleItem> Items
  {
    get => this.items;
    set => this.items = value;
  }

  /// <summary>
  /// Not updated when Items changes. Callers set it themselves, so an empty list with IsSet true
  /// and a filled list with IsSet false are both possible.
  /// </summary>
  public bool IsSet
  {
    get => this.isSet;
    set => this.isSet = value;
  }
}
