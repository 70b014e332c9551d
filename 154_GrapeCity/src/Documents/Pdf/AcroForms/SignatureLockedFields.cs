using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.Pdf.AcroForms
{
  /// <summary>
  /// Represents a PDF AcroForms signature locked fields object associated with a signed signature field. 
  /// </summary>
  /// <seealso cref="SignatureField"/>
  [EditorBrowsable]
  internal class SignatureLockedFields : PdfDictWrapper
  {
    /// <summary>
    /// Maps the lock type to the /Action name: All, Exclude or Include. A missing or unknown
    /// /Action reads as All.
    /// </summary>
    static readonly EnumNameMap<SignatureLockedFieldsType> s_valueMap = new EnumNameMap<SignatureLockedFieldsType>(
    SignatureLockedFieldsType.All,
      new Tuple<SignatureLockedFieldsType, IPdfObject>(SignatureLockedFieldsType.All, PdfName.Std.All),
      new Tuple<SignatureLockedFieldsType, IPdfObject>(SignatureLockedFieldsType.AllButSpecified, PdfName.Std.Exclude),
      new Tuple<SignatureLockedFieldsType, IPdfObject>(SignatureLockedFieldsType.SpecifiedOnly, PdfName.Std.Include));

    /// <summary>
    /// Initializes an instance of the <see cref="SignatureLockedFields"/> class based on the specified PDF dictionary.
    /// </summary>
    /// <param name="pdfDict">A dictionary describing the locked fields.</param>
    internal SignatureLockedFields(IPdfDict pdfDict)
      :base(pdfDict)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SignatureLockedFields"/>, selecting all fields
    /// on a form to become locked.
    /// </summary>
    public SignatureLockedFields()
      : base(new PdfDictObject())
    {
      // SetSilent writes the entries while building the dictionary. /Type /SigFieldLock with
      // /Action /All locks every field.
      m_PdfObject.SetSilent(PdfName.Std.Type, PdfName.Std.SigFieldLock);
      m_PdfObject.SetSilent(PdfName.Std.Action, PdfName.Std.All);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SignatureLockedFields"/> indicating that 
    /// either specific fields become locked or all fields become locked, except the specified ones.
    /// </summary>
    /// <param name="type">Specifies whether the fields specified by <paramref name="fieldNames"/>
    /// will be locked, or all other fields on the form will be locked, except for the specified ones.</param>
    /// <param name="fieldNames">The fully-qualified names of the fields.</param>
    public SignatureLockedFields(SignatureLockedFieldsType type, IEnumerable<string> fieldNames)
       : base(new PdfDictObject())
    {
      m_PdfObject.SetSilent(PdfName.Std.Type, PdfName.Std.SigFieldLock);
      m_PdfObject.SetSilent(PdfName.Std.Action, s_valueMap.ToPdfObject(type));
      // A null name list leaves /Fields absent. With SpecifiedOnly this then locks nothing, and
      // with AllButSpecified it locks everything.
      if(fieldNames != null)
        m_PdfObject.SetSilent(PdfName.Std.Fields, PdfArray.CreateStringsArray(fieldNames.ToArray(), true));
    }

    internal static SignatureLockedFields Create(EldeRaDocument doc, IPdfDict pdfValue)
    {
      return new SignatureLockedFields(pdfValue);
    }

    /// <inheritdoc />
    private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData context)
    {
      return new SignatureLockedFields(null);
    }

    /// <summary>
    /// Invokes the specified action for each field locked by this object.
    /// </summary>
    internal void ForEachLockedField(FieldCollection fields, System.Action<Field> codegen)
    {
      // Names are matched exactly against each field's Name, with no case folding.
      switch (Type)
      {
        case SignatureLockedFieldsType.All:
          foreach (var f in fields)
            codegen(f);
          break;
        case SignatureLockedFieldsType.AllButSpecified:
          var fNames = FieldNames;
          foreach (var f in fields)
          {
            // With Exclude, a field whose name is in the list is skipped, and every other field is
            // passed to the action.
            if (fNames != null && fNames.Contains(f.Name))
              continue;
            codegen(f);
          }
          break;
        case SignatureLockedFieldsType.SpecifiedOnly:
          fNames = FieldNames;
          if (fNames != null)
          {
            foreach (var f in fields)
            {
              if (fNames.Contains(f.Name))
                codegen(f);
            }
          }
          break;
      }
    }

    public SignatureLockedFieldsType Type
    {
      get
      {
        // If /Action is missing, the lock type reads as All.
        return m_PdfObject.GetStruct(PdfName.Std.Action, s_valueMap, SignatureLockedFieldsType.All);
      }
      set
      {
        var oldVal = Type;
        if (oldVal == value)
          return;
        m_PdfObject.SetStruct(PdfName.Std.Action, value, s_valueMap);
      }
    }

    /// <summary>
    /// Gets or sets the fully-qualified names of the fields.
    /// </summary>
    public IEnumerable<string> FieldNames
    {
      get { return m_PdfObject.GetStringArray(PdfName.Std.Fields, false); }
      set { m_PdfObject.SetStringArray(PdfName.Std.Fields, value, false); }
    }
  }
}
