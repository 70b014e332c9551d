/*
 * Presents a signature line's setup options as reads and writes on the entry's ShapeDetails, so
 * each change lands directly on the shape and nothing is cached here. SignatureItem creates this
 * view only for entries that have a shape, and every member needs ShapeDetails to be non-null.
 */
using GrapeCity.Documents.Excel.Drawing;
using System;

namespace GrapeCity.Documents.Excel.Cryptography
{
  internal class SignatureSetupView : ISignatureSetup
  {
    private readonly SignatureShape shape;

    public SignatureSetupView(SignatureShape shape) => this.shape = shape;

    public bool AllowComments
    {
      get => this.shape.ShapeDetails.IsPrintable;
      set => this.shape.ShapeDetails.IsPrintable = value;
    }

    public bool ShowSignDate
    {
      get => this.shape.ShapeDetails.IsSelectable;
      set => this.shape.ShapeDetails.IsSelectable = value;
    }

    public string SigningInstructions
    {
      get => this.shape.ShapeDetails.Group;
      set => this.shape.ShapeDetails.Group = value;
    }

    public string SuggestedSigner
    {
      get => this.shape.ShapeDetails.Caption;
      set => this.shape.ShapeDetails.Caption = value;
    }

    public string SuggestedSignerEmail
    {
      get => this.shape.ShapeDetails.Tag;
      set => this.shape.ShapeDetails.Tag = value;
    }

    public string SuggestedSignerLine2
    {
      get => this.shape.ShapeDetails.Description;
      set => this.shape.ShapeDetails.Description = value;
    }

    /// <summary>
    /// The same GUID that SignatureCollection.Save copies into the signature's SignatureGuid.
    /// </summary>
    public Guid Id => this.shape.ShapeDetails.ShapeGuid;
  }
}
