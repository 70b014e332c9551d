/*
 * Wraps a Launch action. F names the file to open, NewWindow says whether to use a new window, and
 * Win holds a nested dictionary of Windows-specific launch parameters. WinAttrs wraps that nested
 * dictionary and exposes the file name, directory, operation and parameter string under its own F,
 * D, O and P keys. Each of its setters compares with the current value before writing, and the
 * operation is translated between the enum and PDF strings by the EOperationType map.
 */
using System;
using System.ComponentModel;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf.Actions
{
  internal class ActionLaunch : ActionBase
  {
    internal const bool DefaultNewWindow = false;

    internal ActionLaunch(IPdfDict dict):base(dict)
    {
    }

    public ActionLaunch():base(PdfName.Std.Launch)
    {
    }

    private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
    {
      return new ActionLaunch();
    }

    public FileSpecification File
    {
      get => PdfResolveHelpers.GetDictWrapperInline<FileSpecification, IPdfObject>(m_Dict, PdfName.Std.F, null, FileSpecification.Wrap);
      set => m_Dict.Set(PdfName.Std.F, value);
    }

    public WinAttrs Win
    {
      // Win is read as a dictionary and wrapped through WinAttrs.FromDict; setting it stores the
      // wrapper under Win.
      get => PdfResolveHelpers.GetDictWrapperInline<WinAttrs, IPdfDict>(m_Dict, PdfName.Std.Win, null, WinAttrs.FromDict);
      set => m_Dict.Set(PdfName.Std.Win, value);
    }

    public bool NewWindow
    {
      get => m_Dict.GetBool(PdfName.Std.NewWindow, false);
      set
      {
        if (NewWindow == value)
          return;
        m_Dict.SetBool(PdfName.Std.NewWindow, value, false);
      }
    }

    [EditorBrowsable]
    public class WinAttrs: PdfDictWrapper
    {
      internal const OperationType DefaultOperation = OperationType.Open;

      internal WinAttrs(IPdfDict dict):base(dict)
      {
      }

      /// <summary>
      /// A WinAttrs built in code owns a new empty dictionary, which can then be assigned to Win.
      /// </summary>
      public WinAttrs():this(new PdfDict())
      {
      }

      internal static WinAttrs FromDict(EldeRaDocument doc, IPdfDict dict)
      {
        return new WinAttrs(dict);
      }

      private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
      {
        return new WinAttrs((IPdfDict)null);
      }

      public string FileName
      {
        get => m_PdfObject.GetString(PdfName.Std.F);
        set
        {
          if (FileName == value)
            return;
          m_PdfObject.SetStringNotEmpty(PdfName.Std.F, value);
        }
      }

      public string Directory
      {
        get => m_PdfObject.GetString(PdfName.Std.D);
        set
        {
          if (Directory == value)
            return;
          m_PdfObject.SetStringNotEmpty(PdfName.Std.D, value);
        }
      }

      public OperationType? Operation
      {
        // Null is passed as the fallback, so the result is null unless O maps to a member through
        // EOperationType.
        get => m_PdfObject.GetNullableStruct(PdfName.Std.O, EOperationType, null);
        set
        {
          if (Operation == value)
            return;
          m_PdfObject.SetNullableStruct(PdfName.Std.O, value, EOperationType, OperationType.Open);
        }
      }

      public string Parameter
      {
        get => m_PdfObject.GetString(PdfName.Std.P);
        set
        {
          if (Parameter == value)
            return;
          m_PdfObject.SetStringNotEmpty(PdfName.Std.P, value);
        }
      }

      public enum OperationType
      {
        Open,
        Print,
      }

      /// <summary>
      /// Maps each operation to the PDF string stored under O, Open to open and Print to print.
      /// Both the getter and the setter of Operation go through this table.
      /// </summary>
      private static readonly EnumNameMap<OperationType> EOperationType = new EnumNameMap<OperationType>(null, new[]
      {
        new Tuple<OperationType, IPdfObject>(OperationType.Open, PdfString.open),
        new Tuple<OperationType, IPdfObject>(OperationType.Print, PdfString.print),
      });
    }
  }
}
