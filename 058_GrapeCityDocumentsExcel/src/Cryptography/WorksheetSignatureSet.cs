/*
 * Public list of a workbook's signatures, backed by the SignatureCollection inside the workbook
 * model. Construction first loads the signature lines already present as pictures. Indexing and
 * enumeration then wrap each stored entry in a new SignatureItem, so wrappers are not shared, and
 * each wrapper's deleted state and cached views belong to it alone.
 */
using GrapeCity.Documents.Excel.Drawing;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Cryptography
{
  internal class WorksheetSignatureSet : ISignatureSet, IReadOnlyList<ISignature>, IReadOnlyCollection<ISignature>, IEnumerable<ISignature>, IEnumerable
  {
    private readonly Workbook workbook;
    private bool skipCertificateValidation;

    public WorksheetSignatureSet(Workbook workbook)
    {
      // Certificate checks on export start out skipped until a caller turns them on.
      this.skipCertificateValidation = true;
      this.workbook = workbook;
      this.SignatureStore.Signatures.LoadSignatures();
    }

    /// <summary>
    /// The cast needs the workbook model to be a WorkbookDocument; any other type throws
    /// InvalidCastException.
    /// </summary>
    internal WorkbookDocument SignatureStore => (WorkbookDocument) this.workbook.WorkbookModel;

    public ISignature this[int index] => new SignatureItem(this, this.SignatureStore.Signatures[index]);

    public bool CanAddSignatureLine => !this.SignatureStore.Signatures.HasSignedSignatures;

    public IWorkbook Parent => this.workbook;

    public int Count => this.SignatureStore.Signatures.Count;

    public bool SkipCertificateValidationOnExporting
    {
      get => this.skipCertificateValidation;
      set => this.skipCertificateValidation = value;
    }

    public ISignature AddNonVisibleSignature()
    {
      SignatureShape signature = this.SignatureStore.Signatures.AddSignature();
      return new SignatureItem(this, signature);
    }

    public ISignature AddSignatureLine(
      IWorksheet worksheet,
      double left,
      double top,
      double width = 192.0,
      double height = 100.5)
    {
      // Requires the concrete worksheet and shape collection types; other implementations throw
      // InvalidCastException. The signature entry is created first, and its picture is then added
      // to the sheet's shapes.
      ShapeCollection3 shapes = (ShapeCollection3) worksheet.Shapes;
      SignatureShape signature = this.SignatureStore.Signatures.AddSignatureLine((Worksheet3) ((Worksheet2) worksheet).Core, left, top, width, height);
      shapes.NativeCollection.AddShape(signature.Shape);
      return new SignatureItem(this, signature);
    }

    public IEnumerator<ISignature> GetEnumerator()
    {
      // Wrappers are copied into a list first, so the enumerator reflects the count at the time of
      // the call.
      int count = this.SignatureStore.Signatures.Count;
      List<ISignature> signatureList = new List<ISignature>(count);
      for (int index = 0; index < count; index++)
        signatureList.Add(new SignatureItem(this, this.SignatureStore.Signatures[index]));
      return signatureList.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
  }
}
