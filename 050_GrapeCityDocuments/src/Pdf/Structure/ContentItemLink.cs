using System.Collections.Generic;
using GrapeCity.Documents.Core;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf.Structure
{
  /// <summary>
  /// Link to an MCID object.
  /// </summary>
  public class McidContentItemLink : ContentItemLink, IPdfNumber
  {

    private IPdfNumber m_PdfObject;

    internal McidContentItemLink(IPdfNumber pdfObject)
    {
      m_PdfObject = pdfObject;
    }


    /// <summary>
    /// Initializes a new instance of the <see cref="McidContentItemLink"/> class with the specified MCID.
    /// </summary>
    /// <param name="mcid">The MCID.</param>
    public McidContentItemLink(int mcid)
      : this(new PdfNumber(mcid))
    {
    }

    private protected override PdfWrapperBase CreateWrapper(MergeDocumentsData data)
    {
      if (!ShouldMerge(data))
        return null;
      // The new link starts without a PDF object; the merge is expected to assign PdfObject
      // afterwards through the internal setter.
      return new McidContentItemLink((IPdfNumber)null);
    }

    internal override bool ShouldMerge(MergeDocumentsData data)
    {
      // An MCID alone names no content stream, so the link can only be merged when its structure
      // element has a default page to carry over.
      var page = StructElement?.DefaultPage;
      return page != null && data.AddObject(page);
    }


    internal override IContentItem GetContentItem() => StructElement?.DefaultPage;

    /// <summary>
    /// Underlying PDF object of the class.
    /// </summary>
    public override IPdfObject PdfObject
    {
      get => m_PdfObject;
      internal set => m_PdfObject = (IPdfNumber)value;
    }

    /// <summary>
    /// Returns the MCID.
    /// </summary>
    public int MCID => ((IPdfNumber)m_PdfObject).AsInt();

    PdfNumber IPdfNumber.Number => m_PdfObject.Number;
  }

  /// <summary>
  /// Base class for the PDF object references (represented by dictionary).
  /// </summary>
  public abstract class RContentItemLink : ContentItemLink, IPdfDict
  {
    private protected IPdfDict m_PdfObject;

    private protected RContentItemLink(IPdfDict pdfObject)
    {
      m_PdfObject = pdfObject;
    }

    /// <summary>
    /// Underlying PDF object of the class.
    /// </summary>
    public override IPdfObject PdfObject
    {
      get => m_PdfObject;
      internal set => m_PdfObject = (IPdfDict)value;
    }

    // page object for the page containing this reference
    /// <summary>
    /// Returns or sets the page object for the page containing this reference.
    /// </summary>
    public Page Page
    {
      // Reads the Pg entry of the dictionary; a missing entry yields null rather than a new page.
      get => GrapeCity.Documents.OpenType.PdfResolveHelpers.GetDictObjectInline<Page, IPdfDict>(m_PdfObject, PdfName.Std.Pg, null, (doc, dict) => null);
      set
      {
        // Skipping an unchanged value keeps Set from being called, so the dictionary is not marked
        // changed for nothing.
        if (Page == value)
          return;
        m_PdfObject.Set(PdfName.Std.Pg, value);
      }
    }



    IDictionary<PdfName, IPdfObject> IPdfDict.Dict => m_PdfObject.Dict;



    bool IPdfDict.Changed
    {
      get => m_PdfObject.Changed;
      set => m_PdfObject.Changed = value;
    }
  }

  /// <summary>
  /// Content item link for marked content.
  /// </summary>
  public class McrContentItemLink : RContentItemLink
  {
    internal McrContentItemLink(IPdfDict pdfObject)
      : base(pdfObject)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="McrContentItemLink"/> class.
    /// </summary>
    public McrContentItemLink()
      : this(new PdfDict())
    {
      m_PdfObject.Set(PdfName.Std.Type, PdfName.Std.MCR);
    }

    private protected override PdfWrapperBase CreateWrapper(MergeDocumentsData data)
    {
      if (!ShouldMerge(data))
        return null;
      return new McrContentItemLink((IPdfDict)null);
    }

    /// <summary>
    /// Every object the link refers to must be accepted by the merge; one refusal drops the whole
    /// link, and a link with no form, owner or page is also dropped.
    /// </summary>
    internal override bool ShouldMerge(MergeDocumentsData data)
    {
      var fxo = FormXObject;
      if (fxo != null && !data.AddObject(fxo))
        return false;
      var owner = ResolveStreamOwner();
      if (owner != null && !data.AddObject(owner))
        return false;
      var page = Page;
      if (page != null && !data.AddObject(page))
        return false;
      return fxo != null || owner != null || page != null;
    }


    /// <summary>
    /// Resolves StmOwn lazily and caches the wrapper back with SetSilent, so later calls skip
    /// resolution and the dictionary is not flagged as changed.
    /// </summary>
    internal PdfWrapperBase ResolveStreamOwner()
    {
      if (!m_PdfObject.TryGetValue(PdfName.Std.StmOwn, out var o))
        return null;
      if (o is PdfWrapperBase it)
        return it;
      if (!(o is IPdfRef r))
        return null;

      // try to encapsulate the object into wrapper
      var r1 = r.Ref;
      var obj = r1.Doc.GetIndirectObject(r1.ObjID);
      if (obj != null)
      {
        it = null;
        switch (obj)
        {
          // A field object stands for its first widget; a field with no widgets leaves the owner
          // unresolved.
          case AcroForms.Field fld:
            if (fld.Widgets.Count > 0)
              it = fld.Widgets[0];
            break;
          case PdfWrapperBase wr:
            it = wr;
            break;
        }
        if (it != null)
          m_PdfObject.SetSilent(PdfName.Std.StmOwn, it);
        return it;
      }
      // Only reached when the document holds no loaded object for the reference; then only a
      // dictionary typed XObject is wrapped, and anything else gives null.
      if (!((IPdfRef)r1).TryResolve<IPdfDict>(out var dict, out _))
        return null;
      it = null;
      if (dict.TryGet(PdfName.Std.Type, out PdfName tp)
        && tp == PdfName.Std.XObject)
        it = GrapeCity.Documents.OpenType.PdfResolveHelpers.ResolveObject<PdfWrapperBase, PdfStreamObjectBase>(null, r1, null, XObjectFactory.Create);
      if (it != null)
        m_PdfObject.SetSilent(PdfName.Std.StmOwn, it);

      return it;
    }

    /// <summary>
    /// Lookup order is form XObject, then the Pg page, then the element's default page, matching
    /// where marked content can live.
    /// </summary>
    internal override IContentItem GetContentItem()
    {
      var fxo = FormXObject;
      if (fxo != null)
        return fxo;
      var page = Page;
      if (page != null)
        return page;
      return StructElement?.DefaultPage;
    }

    // form xobject content stream containing the marked content
    /// <summary>
    /// Returns or sets form xobject content stream containing the marked content.
    /// </summary>
    public Pdf.Graphics.FormXObject FormXObject
    {
      get => GrapeCity.Documents.OpenType.PdfResolveHelpers.GetDictObjectInline<Pdf.Graphics.FormXObject, PdfStreamObjectBase>(m_PdfObject, PdfName.Std.Stm, null, Pdf.Graphics.FormXObject.Create);
      set => m_PdfObject.Set(PdfName.Std.Stm, value);
    }

    /// <summary>
    /// Returns or sets a PDF object with which <see cref="FormXObject"/> stream is associated.
    /// </summary>
    public PdfWrapperBase ContentStreamOwner
    {
      get => ResolveStreamOwner();
      set => m_PdfObject.Set(PdfName.Std.StmOwn, value);
    }

    // mcid of the content item in the content stream
    /// <summary>
    /// Returns or sets the mcid of the content item in the content stream.
    /// </summary>
    public int MCID
    {
      // -1 is returned when the MCID entry is missing, which no valid MCID uses since MCIDs are
      // non-negative.
      get => m_PdfObject.GetInt(PdfName.Std.MCID, -1);
      set
      {
        if (MCID == value)
          return;
        m_PdfObject.SetInt(PdfName.Std.MCID, value);
      }
    }
  }

  /// <summary>
  /// Content item link for Object.
  /// </summary>
  public class ObjrContentItemLink : RContentItemLink
  {
    internal ObjrContentItemLink(IPdfDict pdfObject)
      : base(pdfObject)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ObjrContentItemLink"/> class.
    /// </summary>
    public ObjrContentItemLink()
      : this(new PdfDict())
    {
      m_PdfObject.Set(PdfName.Std.Type, PdfName.Std.OBJR);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ObjrContentItemLink"/> class with the specified content item.
    /// </summary>
    /// <param name="contentItem">The content item.</param>
    public ObjrContentItemLink(IContentItem contentItem)
      : this()
    {
      m_PdfObject.Set(PdfName.Std.Obj, (IPdfObject)contentItem);
    }

    private protected override PdfWrapperBase CreateWrapper(MergeDocumentsData data)
    {
      if (!ShouldMerge(data))
        return null;
      return new ObjrContentItemLink((IPdfDict)null);
    }

    internal override bool ShouldMerge(MergeDocumentsData data)
    {
      var obj = ResolveContentItem();
      return obj != null && data.AddObject(obj);
    }



    /// <summary>
    /// Same lazy resolve-and-cache scheme as the stream owner: a cached IContentItem returns at
    /// once, a reference is resolved and replaced silently.
    /// </summary>
    internal IContentItem ResolveContentItem()
    {
      if (!m_PdfObject.TryGetValue(PdfName.Std.Obj, out var o))
        return null;
      if (o is IContentItem it)
        return it;
      if (!(o is IPdfRef r))
        return null;

      // replace reference to IContentItem with IContentItem from document
      var r1 = r.Ref;
      var obj = r1.Doc.GetIndirectObject(r1.ObjID);
      if (obj != null)
      {
        it = obj as IContentItem;
        // Fields are not content items themselves, so the first widget annotation stands in for
        // them.
        if (it == null && obj is AcroForms.Field fld && fld.Widgets.Count > 0)
          it = fld.Widgets[0];
        if (it != null)
          m_PdfObject.SetSilent(PdfName.Std.Obj, it);
        return it;
      }
      if (!((IPdfRef)r1).TryResolve<IPdfDict>(out var dict, out _))
        return null;
      it = null;
      if (dict.TryGet(PdfName.Std.Type, out PdfName tp)
        && tp == PdfName.Std.XObject)
        it = (IContentItem)GrapeCity.Documents.OpenType.PdfResolveHelpers.ResolveObject<PdfWrapperBase, PdfStreamObjectBase>(null, r1, null, XObjectFactory.Create);
      if (it != null)
        m_PdfObject.SetSilent(PdfName.Std.Obj, it);

      return it;
    }


    internal override IContentItem GetContentItem() => ResolveContentItem();

    /// <summary>
    /// Returns or sets the content item associated with <see cref="ObjrContentItemLink"/>.
    /// </summary>
    public IContentItem Obj
    {
      get => ResolveContentItem();
      set => m_PdfObject.Set(PdfName.Std.Obj, (IPdfObject)value);
    }
  }
}
