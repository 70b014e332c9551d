/*
 * Base type for every entry of a structure tree item collection. The owning
 * StructTreeItemCollection is stored through IOwnedObject.Owner, and StructTreeRoot and Doc are
 * reached through that owner's OwnerRoot, so both are null while the item has no owner.
 */
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf.Structure
{
  [System.ComponentModel.EditorBrowsable]
  public abstract class StructTreeItem : PdfWrapperBase, IOwnedObject
  {
    private StructTreeItemCollection m_Owner;
    private protected int m_DocID;

    internal abstract bool MergeInto(MergeDocumentsData data);

    internal virtual void SetDocId(int docID)
    {
      m_DocID = docID;
    }

    internal override int DocID => m_DocID;
    internal virtual void OnRemovedFromTree() { }
    internal virtual void OnAddedToTree() { }

    public StructTreeItemCollection Owner => m_Owner;
    public StructTreeRoot StructTreeRoot => m_Owner?.OwnerRoot.GetStructTreeRoot();
    public EldeRaDocument Doc => this.StructTreeRoot?.Doc;
    #region IOwnedObject
    object IOwnedObject.Owner { get => m_Owner; set => m_Owner = (StructTreeItemCollection)value; }
    #endregion
  }
}
