/*
 * Lazily keeps a PDF object and a derived content representation in step, using two dirty flags
 * held in m_PdfFlags. When the object is dirty, SyncPdfObject must rebuild it from the content,
 * and reading PdfObject does that first. When the content is dirty, RefreshContent must rebuild it
 * from the object. A new wrapper starts content-dirty, so its first refresh reads the given
 * object. MarkDirty after an edit also raises the changed flag, which IsContentChanged reports
 * until ResetContentChanged.
 */
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Spec;
using System;

namespace GrapeCity.Documents.Pdf.Wrappers
{
  [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
  public abstract class PdfDynamicWrapper<T> : PdfWrapperBase where T : IPdfObject
  {
    /// <summary>
    /// Bits 2, 4 and 8 in m_PdfFlags. c_flgMax names the highest, 8.
    /// </summary>
    private protected const int c_flgPdfObjectDirty = 2;
    private protected const int c_flgContentDirty = (c_flgPdfObjectDirty << 1);

    private protected const int c_flgChanged = (c_flgContentDirty << 1);

    private protected const int c_flgMax = c_flgChanged;

    private protected T m_PdfObject;

    internal PdfDynamicWrapper(T a)
    {
      m_PdfObject = a;
      m_PdfFlags |= c_flgContentDirty;
    }

    private protected abstract void SyncPdfObject();
    private protected abstract void RefreshContent();

    private protected override void CopyFromForMerge(PdfWrapperBase otherTmp, MergeDocumentsData data)
    {
      if(!(otherTmp is PdfDynamicWrapper<T> other)) return;
      // Only the cloned object is taken. The dirty flags are left as they are.
      m_PdfObject = (T)other.PdfObject.CloneForMerge(data);
    }

    private protected void EnsurePdfObjectSynced()
    {
      if(IsPdfObjectDirty) {
        SyncPdfObject();
        IsPdfObjectDirty = false;
      }
    }

    private protected void EnsureContentRefreshed()
    {
      if(IsContentDirty) {
        RefreshContent();
        IsContentDirty = false;
      }
    }

    private protected void MarkDirty()
    {
      IsPdfObjectDirty = true;
      IsChangedFlag = true;
    }

    /// <summary>
    /// The new object becomes authoritative. The content must be refreshed from it, and any pending
    /// sync from the old content is discarded.
    /// </summary>
    protected virtual void SetPdfObj(T value)
    {
      m_PdfObject = value;
      IsContentDirty = true;
      IsPdfObjectDirty = false;
    }

    private protected bool IsPdfObjectDirty
    {
      get => m_PdfFlags.GetFlag(c_flgPdfObjectDirty);
      set => m_PdfFlags.SetFlag(c_flgPdfObjectDirty, value);
    }
    private protected bool IsContentDirty
    {
      get => m_PdfFlags.GetFlag(c_flgContentDirty);
      set => m_PdfFlags.SetFlag(c_flgContentDirty, value);
    }

    private protected bool IsChangedFlag
    {
      get => m_PdfFlags.GetFlag(c_flgChanged);
      set => m_PdfFlags.SetFlag(c_flgChanged, value);
    }

    internal override bool IsContentChanged(EldeRaDocument doc)
    {
      return IsChangedFlag || base.IsContentChanged(doc);
    }

    internal override void ResetContentChanged(EldeRaDocument doc)
    {
      IsChangedFlag = false;
      base.ResetContentChanged(doc);
    }

    public override IPdfObject PdfObject
    {
      get
      {
        EnsurePdfObjectSynced();
        return m_PdfObject;
      }
      internal set
      {
        // Assigning the same reference does nothing, so the content is not marked dirty. A null
        // value throws, and a non-T value throws InvalidCastException.
        if((object)m_PdfObject == value) return;
        if(value == null) throw new ArgumentNullException(nameof(value));
        SetPdfObj((T)value);
      }
    }
  }
}
