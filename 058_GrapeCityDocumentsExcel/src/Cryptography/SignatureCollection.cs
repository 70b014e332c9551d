/*
 * Keeps a workbook's digital signatures, each a SignatureShape that may be tied to a picture shape
 * serving as a signature line. Signatures enter through AddSignature, AddSignatureLine, or
 * LoadSignatures, which scans every worksheet's pictures. A lifecycle state on each picture keeps
 * the collection and the drawings in step. Save and ExportSignatures each pass one pending set to
 * SignatureWriter and then clear it. ApplyValidity copies results from a map keyed by signature id
 * onto the signatures, then clears that map.
 */
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Resources;
using System;
using System.Collections.Generic;
using System.IO;

namespace GrapeCity.Documents.Excel.Cryptography
{
  internal class SignatureCollection : List<SignatureShape>
  {
    /// <summary>
    /// Embedded image used as the picture of each new, unsigned signature line.
    /// </summary>
    private static readonly string UnsignedSignatureLineResource = "GrapeCity.Documents.Excel.Resources.DigitalSignatureImages.UnsignedSigLine.emf";
    private readonly IWorkbookDrawing workbook;
    /// <summary>
    /// Consumed and emptied by Save.
    /// </summary>
    private readonly HashSet<SignatureShape> signaturesToSave = new HashSet<SignatureShape>();
    /// <summary>
    /// Consumed and emptied by ExportSignatures.
    /// </summary>
    private readonly HashSet<SignatureShape> signaturesToExport = new HashSet<SignatureShape>();
    /// <summary>
    /// Maps a signature id to a flag that ApplyValidity copies into IsSigned; it is emptied after
    /// each use.
    /// </summary>
    private readonly Dictionary<string, bool> signaturenvoZoity = new Dictionary<string, bool>();
    public SignatureCollection(IWorkbookDrawing workbook)
    {
      this.workbook = workbook;
    }

    public bool SkipValidation => this.workbook.vk;

    /// <summary>
    /// True as soon as any signature is pending; WorksheetSignatureSet and SignatureItem use it to
    /// refuse new lines and setup changes.
    /// </summary>
    public bool HasSignedSignatures
    {
      get
      {
        foreach (SignatureShape signature in this)
        {
          if (signature.IsPending)
            return true;
        }
        return false;
      }
    }

    public HashSet<SignatureShape> SignaturesToSave => this.signaturesToSave;

    public HashSet<SignatureShape> SignaturesToExport => this.signaturesToExport;

    public Dictionary<string, bool> SignaturenvoZoity => this.signaturenvoZoity;

    /// <summary>
    /// Throws when the set is empty or any entry lacks a SignatureInfo. Before all entries are
    /// written in one call, each info gets its line shape's GUID, or null when the entry has no
    /// shape details. The set is cleared only after the write returns, so a failed write leaves it
    /// intact.
    /// </summary>
    public void Save(Stream savedExcel)
    {
      if (savedExcel == null)
        throw new ArgumentNullException(nameof (savedExcel));
      string message = ResourceStrings.ExceptionSignatureLineInternalError2;
      if (this.SignaturesToSave.Count < 1)
        throw new InvalidOperationException(message);
      List<SignatureInfo> signatureInfos = new List<SignatureInfo>();
      foreach (SignatureShape signature in this.SignaturesToSave)
      {
        SignatureInfo info = signature.Signature;
        if (info == null)
          throw new InvalidOperationException(message);
        Guid? shapeGuid = new Guid?();
        ShapeIdentity2 details = signature.ShapeDetails;
        if (details != null)
          shapeGuid = new Guid?(details.ShapeGuid);
        info.SignatureGuid = shapeGuid;
        signatureInfos.Add(info);
      }
      SignatureWriter.SaveSignatures(savedExcel, signatureInfos);
      this.SignaturesToSave.Clear();
    }

    public void ExportSignatures(Stream stream)
    {
      HashSet<SignatureShape> signatures = this.SignaturesToExport;
      SignatureWriter.RemoveSignatures(stream, signatures);
      signatures.Clear();
    }

    internal SignatureShape AddSignature()
    {
      SignatureShape signature = new SignatureShape(this, null);
      this.Add(signature);
      return signature;
    }

    internal SignatureShape AddSignatureLine(DrawingContext worksheet, double left, double top, double width, double height)
    {
      // Creating a line is refused while SkipValidation is set.
      if (this.SkipValidation)
        throw new InvalidOperationException(ResourceStrings.SignatureLineInvalidSignatureText);
      Stream stream = ResourceTable.OpenStream(SignatureCollection.UnsignedSignatureLineResource);
      // The whole embedded resource is read into memory and becomes the picture's image bytes.
      byte[] imageBytes = StreamExtensions.ReadBytesLong(stream, stream.Length);
      PictureShape2 picture = new PictureShape2(worksheet, PictureShape2.GenerateShapeName(worksheet, null), imageBytes, left, top, width, height, null);
      SignatureShape signature = new SignatureShape(this, picture);
      // Marking the picture Added keeps LoadSignatures from wrapping it a second time.
      picture.LifecycleState = PictureShape2.SignaturesCollectionSynchronizationState.Added;
      this.Add(signature);
      return signature;
    }

    internal void RemovePending()
    {
      // Walking backwards keeps each removal from shifting entries that are still to be visited.
      for (int index = this.Count - 1; index >= 0; --index)
      {
        SignatureShape signature = this[index];
        if (signature.Shape != null && signature.Shape.LifecycleState == PictureShape2.SignaturesCollectionSynchronizationState.PendingRemove)
          this.Remove(signature);
      }
    }

    /// <summary>
    /// Registers every picture still in the NotAdded state as a signature line and flips it to
    /// Added, which makes repeated calls idempotent.
    /// </summary>
    internal void LoadSignatures()
    {
      foreach (DrawingContext worksheet in this.workbook.Worksheets)
      {
        foreach (ShapeBase shape in worksheet.Shapes)
        {
          if (shape is PictureShape2)
          {
            PictureShape2 picture = (PictureShape2) shape;
            if (picture.LifecycleState == PictureShape2.SignaturesCollectionSynchronizationState.NotAdded)
            {
              picture.LifecycleState = PictureShape2.SignaturesCollectionSynchronizationState.Added;
              this.Add(new SignatureShape(this, picture));
            }
          }
        }
      }
    }

    internal void ApplyValidity()
    {
      foreach (SignatureShape signature in this)
      {
        SignatureInfo info = signature.Signature;
        if (info != null)
        {
          bool isValid;
          // An id missing from the map leaves isValid false, so that signature reads as not
          // signed.
          this.SignaturenvoZoity.TryGetValue(info.SignatureId, out isValid);
          signature.IsSigned = isValid;
        }
      }
      // Clearing the map makes each batch of results apply only once.
      this.SignaturenvoZoity.Clear();
    }
  }
}
