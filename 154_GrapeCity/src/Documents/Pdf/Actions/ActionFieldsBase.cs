/*
 * Stores the shared options for form actions that work on a set of fields. Each option is a bit in
 * the integer Flags entry of the action dictionary, and the Fields entry lists the target fields.
 * FlagValue is the only path to that integer. HasFlag and SetFlag work on single bits, and
 * GetFlagBits and SetFlagBits work on groups of bits chosen by the mask constants. Each setter
 * reads the current word, returns early when nothing changes and writes the whole word back, so
 * the dictionary is only written on a real change.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf.Actions
{
  public abstract partial class ActionFieldsBase : ActionBase
  {
    //Flags
    private protected const int c_aflgIncludeExclude = 0x00000001;
    private protected const int c_aflgIncludeNoValueFields = 0x00000002;
    private protected const int c_aflgExportFormat = 0x00000004;
    private protected const int c_aflgGetMethod = 0x00000008;
    private protected const int c_aflgSubmitCoordinates = 0x00000010;
    private protected const int c_aflgXFDF = 0x00000020;
    private protected const int c_aflgIncludeAppendSaves = 0x00000040;
    private protected const int c_aflgIncludeAnnotations = 0x00000080;
    private protected const int c_aflgSubmitPDF = 0x00000100;
    private protected const int c_aflgCanonicalFormat = 0x00000200;
    private protected const int c_aflgExclNonUserAnnots = 0x00000400; // Submit Form: exclude non-user annotations
    private protected const int c_aflgExclFKey = 0x00000800;     // Submit Form: exclude F key

    private protected const int c_aflgEmbedForm = 0x0002000;

    /// <summary>
    /// These three bits choose the submit format, so they are read together as one choice rather
    /// than as separate options.
    /// </summary>
    private protected const int c_aflgFormatMask = c_aflgExportFormat| c_aflgSubmitPDF| c_aflgXFDF;
    /// <summary>
    /// Each mask groups the sub-option bits of one format, so a property can read that group as a
    /// single value.
    /// </summary>
    private protected const int c_aflgHtmlFormFormatMask = c_aflgGetMethod | c_aflgSubmitCoordinates;
    private protected const int c_aflgPDFFormatMask = c_aflgGetMethod ;
    private protected const int c_aflgFDFFormatMask = c_aflgIncludeAppendSaves | c_aflgIncludeAnnotations |
      c_aflgExclNonUserAnnots | c_aflgExclFKey | c_aflgEmbedForm;

    internal ActionFieldsBase(IPdfDict dict):base(dict)
    {
    }

    private protected ActionFieldsBase(PdfName subtype):base(subtype)
    {
    }

    private protected bool HasFlag(int flag)
    {
      // Returns true when any bit of flag is set, so a multi-bit argument such as 0x09 gives true
      // if either 0x08 or 0x01 is on.
      return (FlagValue & flag) != 0;
    }

    private protected void SetFlag(int flag, bool value)
    {
      var old = FlagValue;
      // The early return leaves the Flags entry untouched when the bit already has the requested
      // value.
      if (BitFlags.HasFlag(old, flag) == value)
        return;
      BitFlags.SetFlag(ref old, flag, value);
      FlagValue = old;
    }

    private protected int GetFlagBits(int mask)
    {
      // Bits keep their positions, so the result can be cast straight to an enum whose members use
      // the same constants. For example, a word of 0x0C with mask 0x18 yields 0x08.
      return FlagValue &  mask;
    }

    private protected void SetFlagBits(int mask, int value)
    {
      var old = FlagValue;
      if (BitFlags.GetBits(old, mask) == value)
        return;
      BitFlags.SetBits(ref old, mask, value);
      FlagValue = old;
    }

    private protected int FlagValue
    {
      // A missing Flags entry reads as 0, meaning every option is off.
      get => m_Dict.GetInt(PdfName.Std.Flags, 0);
      set
      {
        if (FlagValue == value)
          return;
        m_Dict.SetInt(PdfName.Std.Flags, value, 0);
      }
    }

    /// <summary>
    /// Wraps the Fields entry, passing no document and true so the collection is created when
    /// missing.
    /// </summary>
    public IList<IFieldDef> Fields => FieldCollection2.FromDict(null, m_Dict, PdfName.Std.Fields, true);

    /// <summary>
    /// When set to true, exclude all fields designated by the Fields array
    /// from being submitted.
    /// </summary>
    public bool ExcludeSpecifiedFields
    {
      get => HasFlag(c_aflgIncludeExclude);
      set => SetFlag(c_aflgIncludeExclude, value);
    }

    private class FieldCollection2 : PdfCollection<IFieldDef>
    {
      private static IFieldDef CreateItem(EldeRaDocument doc, IPdfObject obj)
      {
        return null;
      }

      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      internal static FieldCollection2 FromObject(EldeRaDocument doc, IPdfObject obj, bool create)
      {
        return PdfCollection<IFieldDef>.CreateCollection<FieldCollection2, IFieldDef, IPdfObject>(doc, obj, create, false, CreateItem);
      }

      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      internal static FieldCollection2 FromDict(EldeRaDocument doc, IPdfDict dict, PdfName name, bool create)
      {
        return GetOrCreateCollection<FieldCollection2>(doc, dict, name, create, FromObject);
      }

      private protected override PdfCollection<IFieldDef> CreateEmpty(MergeDocumentsData data)
      {
        return new FieldCollection2();
      }
    }
  }
}
