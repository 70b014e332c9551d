/*
 * Wraps four kinds of PDF annotation dictionaries: stamps, note icons, text markup (highlight,
 * underline, strike-out, squiggly) and subtypes with no class of their own. Each class reads and
 * writes entries through m_PdfObject, and setters that change the look call InvalidateAppearance.
 * ClearAppearance rebuilds the normal appearance form XObject in place, reusing it if present.
 * OnDraw paints the same result straight onto a GcGraphics in page coordinates. Replies
 * (ReferenceType Reply) keep whatever appearance they already have.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using System.Runtime.InteropServices;
using System.Text;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Text;
using static GrapeCity.Documents.Pdf.Spec.PdfName;
using Font = GrapeCity.Documents.Text.Font;

namespace GrapeCity.Documents.Pdf.Annotations;

#region StampAnnotation

/// <summary>
/// Represents a stamp annotation that displays text or graphics intended to look
/// as if they were stamped on the page with a rubber stamp.
/// </summary>
internal class StampAnnotation : MarkupAnnotation
{
  /// <summary>
  /// Wrapper flag bits for showing the user name and creation date; c_flgMax hides the base value
  /// and names the highest bit this class uses.
  /// </summary>
  private protected const int c_flgShowUserName = 32;
  private protected const int c_flgShowCreationDate = 64;
  private protected new const int c_flgMax = 64;

  private const StampAnnotationIcon c_defaultIcon = StampAnnotationIcon.Draft;
  private const bool c_defaultShowUserName = false;
  private const bool c_defaultShowCreationDate = false;

  #region static

  /// <summary>
  /// Maps icon names to localized stamp text; a name missing from the map is drawn as the raw name.
  /// </summary>
  private static readonly Dictionary<string, string> s_stampTextMap = new Dictionary<string, string>();

  static StampAnnotation()
  {
    s_stampTextMap[StampAnnotationIcon.Approved.ToString()] = Localization.Strings.StampApproved;
    s_stampTextMap[StampAnnotationIcon.AsIs.ToString()] = Localization.Strings.StampAsIs;
    s_stampTextMap[StampAnnotationIcon.Confidential.ToString()] = Localization.Strings.StampConfidential;
    s_stampTextMap[StampAnnotationIcon.Departmental.ToString()] = Localization.Strings.StampDepartmental;
    s_stampTextMap[StampAnnotationIcon.Draft.ToString()] = Localization.Strings.StampDraft;
    s_stampTextMap[StampAnnotationIcon.Experimental.ToString()] = Localization.Strings.StampExperimental;
    s_stampTextMap[StampAnnotationIcon.Expired.ToString()] = Localization.Strings.StampExpired;
    s_stampTextMap[StampAnnotationIcon.Final.ToString()] = Localization.Strings.StampFinal;
    s_stampTextMap[StampAnnotationIcon.ForComment.ToString()] = Localization.Strings.StampForComment;
    s_stampTextMap[StampAnnotationIcon.ForPublicRelease.ToString()] = Localization.Strings.StampForPublicRelease;
    s_stampTextMap[StampAnnotationIcon.NotApproved.ToString()] = Localization.Strings.StampNotApproved;
    s_stampTextMap[StampAnnotationIcon.NotForPublicRelease.ToString()] = Localization.Strings.StampNotForPublicRelease;
    s_stampTextMap[StampAnnotationIcon.Sold.ToString()] = Localization.Strings.StampSold;
    s_stampTextMap[StampAnnotationIcon.TopSecret.ToString()] = Localization.Strings.StampTopSecret;
  }

  #endregion

  /// <summary>
  /// The font and date format live only in these fields, so a wrapper created over an existing
  /// dictionary starts with Helvetica and no format.
  /// </summary>
  private Font m_font = StandardFonts.Helvetica;
  /// <summary>
  /// Null or empty means the creation date is rendered with its parameterless ToString.
  /// </summary>
  private string m_dateFormat;

  internal StampAnnotation(IPdfDict pdfObject) : base(pdfObject)
  {
    // Both display flags start cleared, so only the stamp text is drawn until ShowUserName or
    // ShowCreationDate is set.
    BitFlags.Set(ref m_PdfFlags, c_flgShowUserName, false);
    BitFlags.Set(ref m_PdfFlags, c_flgShowCreationDate, false);
  }

  /// <summary>
  /// Initializes a new instance of the <see cref="StampAnnotation"/> class.
  /// </summary>
  public StampAnnotation() : base(Std.Stamp)
  {
    BitFlags.Set(ref m_PdfFlags, c_flgShowUserName, false);
    BitFlags.Set(ref m_PdfFlags, c_flgShowCreationDate, false);

    // PDF Border array [0 0 2]: zero horizontal and vertical corner radii and a 2-point border
    // width.
    m_PdfObject.Set(Std.Border, new PdfArray(new IPdfObject[] { PdfNumber.Std.V0, PdfNumber.Std.V0, PdfNumber.Std.V2 }));

    SetColor(Color.BlueViolet);
  }

  private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
  {
    return new StampAnnotation(null);
  }

  internal override void ClearAppearance()
  {
    // Replies keep their current appearance untouched.
    if (ReferenceAnnotation != null && ReferenceType == AnnotationReferenceType.Reply)
    {
      return;
    }

    // An existing appearance is emptied with SetContent(null, false) so drawing starts from a
    // blank form; otherwise a new form sized to the annotation rect is attached.
    var ap = GetNormalAppearance();
    if (ap == null)
    {
      ap = CreateFormXObjectForRect();
      SetNormalAppearance(ap);
    }
    else
    {
      ap.SetContent(null, false);
    }

    // Builds the second line of the stamp: the user name, the date, or both joined by one space;
    // if neither applies it stays empty.
    var userName = string.Empty;
    if (ShowUserName && !string.IsNullOrEmpty(UserName))
    {
      userName = UserName;
    }

    if (ShowCreationDate)
    {
      if (CreationDate != null)
      {
        if (!string.IsNullOrEmpty(userName))
        {
          userName += " ";
        }

        userName += string.IsNullOrEmpty(m_dateFormat)
          ? CreationDate.Value.ToString()
          : CreationDate.Value.ToString(m_dateFormat);
      }
    }

    var icon = Icon;
    // Icon accepts any name, so a custom name such as "Reviewed" gets no localized text and is
    // printed as written.
    if (!s_stampTextMap.TryGetValue(icon, out var stampText))
    {
      stampText = icon;
    }

    // The form bounds are passed with Y negated; font size is fixed at 10 and colour and border
    // width come from the annotation.
    var r = ap.Bounds;

    ap.Graphics.DrawSignatureBox(
      new RectangleF(r.X, -r.Y, r.Width, r.Height),
      stampText, userName,
      m_font, 10, Color, BorderWidth);
  }

  internal override void OnDraw(Page page, GcGraphics g, Matrix3x2 pageMtx, Matrix3x2 oldMtx)
  {
    // Same text composition as ClearAppearance; a change to one should be mirrored in the other so
    // printed and rendered stamps match.
    var userName = string.Empty;
    if (ShowUserName && !string.IsNullOrEmpty(UserName))
    {
      userName = UserName;
    }

    if (ShowCreationDate)
    {
      if (CreationDate != null)
      {
        if (!string.IsNullOrEmpty(userName))
        {
          userName += " ";
        }

        userName += string.IsNullOrEmpty(m_dateFormat)
          ? CreationDate.Value.ToString()
          : CreationDate.Value.ToString(m_dateFormat);
      }
    }

    var icon = Icon;
    if (!s_stampTextMap.TryGetValue(icon, out var stampText))
    {
      stampText = icon;
    }

    // The caller's transform is saved and restored around the draw, so the page matrix applies
    // only to this stamp.
    var m = g.GetTransformInternal();
    g.SetTransformInternal(pageMtx);

    // PdfRect is in PDF user space; it is flipped into the page's coordinate orientation before
    // drawing.
    var rect = DocumentUtilities.FlipRectForPage(page, PdfRect);

    g.DrawSignatureBox(rect, stampText,
      userName,
      m_font, 10, Color, BorderWidth);

    g.SetTransformInternal(m);
  }

  /// <summary>
  /// Gets the rotation angle of the stamp text.
  /// </summary>
  public float RotationAngle => Rotate;

  /// <summary>
  /// Gets or sets the appearance of the stamp.
  /// </summary>
  public string Icon
  {
    // A missing Name entry reads as Draft.
    get => m_PdfObject.GetName(Std.Name, StampAnnotationIcon.Draft.ToString());
    set
    {
      // Skipping equal values avoids rebuilding the appearance for no change.
      if (Icon == value) { return; }
      m_PdfObject.SetName(Std.Name, value, StampAnnotationIcon.Draft.ToString());
      InvalidateAppearance();
    }
  }

  /// <summary>
  /// Gets or sets the font used to draw the stamp text.
  /// </summary>
  public Font Font
  {
    get => m_font;
    set
    {
      // Compared by reference, so assigning a distinct but equivalent Font still invalidates the
      // appearance.
      if (ReferenceEquals(m_font, value)) { return; }
      m_font = value;
      InvalidateAppearance();
    }
  }

  /// <summary>
  /// Gets or sets a value indicating whether user name is shown or not.
  /// </summary>
  public bool ShowUserName
  {
    // Stored as a wrapper flag bit rather than a dictionary entry.
    get => BitFlags.IsSet(m_PdfFlags, c_flgShowUserName);
    set
    {
      if (ShowUserName == value) { return; }
      BitFlags.Set(ref m_PdfFlags, c_flgShowUserName, value);
      InvalidateAppearance();
    }
  }

  /// <summary>
  /// Gets or sets a value indicating whether creation date is shown or not.
  /// </summary>
  public bool ShowCreationDate
  {
    get => BitFlags.IsSet(m_PdfFlags, c_flgShowCreationDate);
    set
    {
      if (ShowCreationDate == value) { return; }
      BitFlags.Set(ref m_PdfFlags, c_flgShowCreationDate, value);
      InvalidateAppearance();
    }
  }

  /// <summary>
  /// Gets or sets a composite format string that is used for representation of the
  /// creation date.
  /// </summary>
  public string CreationDateFormat
  {
    get => m_dateFormat;
    set
    {
      // Any change to the format, including to or from null, forces the date text to be
      // re-rendered.
      if (m_dateFormat == value) { return; }
      m_dateFormat = value;
      InvalidateAppearance();
    }
  }

  /// <summary>
  /// Gets or sets the line width of the stamp border.
  /// </summary>
  public float BorderWidth
  {
    get => BorderInfo.Width;
    set
    {
      BorderInfo.Width = value;
    }
  }

  /// <summary>
  /// Rotates the stamp appearance relative to the horizontal axis.
  /// </summary>
  /// <param name="angleDegrees">The rotation angle in degrees.</param>
  public void RotateContent(float angleDegrees)
  {
    // Same angle as the stored Rotate means nothing to do.
    var oldAngleDegress = Rotate;
    if (oldAngleDegress == angleDegrees)
    {
      return;
    }

    // Throws when the annotation is not attached to a document.
    if (Doc == null)
    {
      throw new InvalidOperationException();
    }

    // Makes sure a normal appearance exists before its resources and bounds are used below.
    var ap = GetNormalAppearance();
    if (ap == null)
    {
      ap = CreateFormXObjectForRect();
      SetNormalAppearance(ap);
    }

    // Degrees to radians: 90 becomes about 1.5708.
    var angle = angleDegrees * (float) (Math.PI / 180);

    // Every resource XObject gets a rotation about the centre of its own bounds; the matrix is
    // replaced, not combined, so the angle is absolute rather than added to the previous one.
    ForEachResource((name, x) =>
    {
      var r = x.Bounds;
      var mtx = Matrix3x2.CreateRotation(angle,
        new Vector2(r.X + r.Width / 2, r.Y + r.Height / 2));
      x.Matrix = mtx;
      return true;
    });

    // Appearance re-read after the resource matrices change; its bounds give the unrotated size.
    ap = GetNormalAppearance();
    var bboxRect = ap.Bounds;

    // Rotation at the previous angle, used to learn how the old rotated box related to the current
    // annotation rect.
    var unchanged = Matrix3x2.CreateRotation(oldAngleDegress * (float) (Math.PI / 180),
      new Vector2(bboxRect.X + bboxRect.Width / 2, bboxRect.Y + bboxRect.Height / 2));

    var rotationMatrix = Matrix3x2.CreateRotation(angle,
      new Vector2(bboxRect.X + bboxRect.Width / 2, bboxRect.Y + bboxRect.Height / 2));

    // The bounds rotated to the new angle, then shifted so their enclosing rectangle starts at the
    // origin.
    var visualBounds = rotationMatrix.Transform(bboxRect);

    var anchor = visualBounds.ToRect();
    visualBounds.Offset(-anchor.X, -anchor.Y);

    // Compares the current rect with the box at the old angle to get the display scale; the larger
    // of the two ratios is used. Example: rect 200x100 and old box 100x50 at 0 degrees give ratios
    // 2 and 2, so ratio 2.
    var openrect = unchanged.Transform(bboxRect).ToRect();
    var pdfRect = GetRect();
    var widthRatio = pdfRect.Width / openrect.Width;
    var heightRatio = pdfRect.Height / openrect.Height;
    var ratio = Math.Max(widthRatio, heightRatio);

    // Scales the rotated quad by that ratio in both directions.
    visualBounds.Multiply(ratio, ratio);

    // Edge lengths of the scaled quad; rotation keeps lengths, so these are the unrotated bounds
    // times the ratio, e.g. 100x50 becomes 200x100.
    var width = (float) Math.Sqrt((visualBounds.B.X - visualBounds.C.X) * (visualBounds.B.X - visualBounds.C.X) + (visualBounds.B.Y - visualBounds.C.Y) * (visualBounds.B.Y - visualBounds.C.Y));
    var height = (float) Math.Sqrt((visualBounds.B.X - visualBounds.A.X) * (visualBounds.B.X - visualBounds.A.X) + (visualBounds.B.Y - visualBounds.A.Y) * (visualBounds.B.Y - visualBounds.A.Y));

    // The rect keeps its centre; only its size changes.
    var pdfCenter = new PointF(pdfRect.X + pdfRect.Width / 2, pdfRect.Y + pdfRect.Height / 2);
    // Rotates a box of that size by the new angle and takes its enclosing rectangle; a 200x100 box
    // at 90 degrees needs 100x200.
    var voundukngBBOx = rotationMatrix.Transform(new RectangleF(0, 0, width, height)).ToRect();

    var w = voundukngBBOx.Width / 2;
    var h = voundukngBBOx.Height / 2;
    // New rect centred on the old centre with the rotated extent.
    SetRect(new RectangleF(pdfCenter.X - w, pdfCenter.Y - h, w * 2, h * 2));

    // Stored last, because the old value was needed above and the early-return check compares
    // against it on the next call.
    Rotate = angleDegrees;
  }
}

#endregion

#region TextAnnotation

/// <summary>
/// Represents a note text annotation.
/// </summary>
internal class TextAnnotation : MarkupAnnotation
{
  #region static

  /// <summary>
  /// Pairs each note icon with its PDF name for reading and writing the Name entry.
  /// </summary>
  private static readonly Tuple<TextAnnotationIcon, IPdfObject>[] iconMap =
  {
    Tuple.Create(TextAnnotationIcon.Note, Std.Note as IPdfObject),
    Tuple.Create(TextAnnotationIcon.Comment, Std.Comment as IPdfObject),
    Tuple.Create(TextAnnotationIcon.Key, Std.Key as IPdfObject),
    Tuple.Create(TextAnnotationIcon.Help, Std.Help as IPdfObject),
    Tuple.Create(TextAnnotationIcon.NewParagraph, Std.NewParagraph as IPdfObject),
    Tuple.Create(TextAnnotationIcon.Paragraph, Std.Paragraph as IPdfObject),
    Tuple.Create(TextAnnotationIcon.Insert, Std.Insert  as IPdfObject),
  };

  /// <summary>
  /// Converts between the enum and names, defaulting to Note.
  /// </summary>
  private static readonly EnumNameMap<TextAnnotationIcon> iconConverter =
    new EnumNameMap<TextAnnotationIcon>(TextAnnotationIcon.Note, iconMap);

  /// <summary>
  /// Size and drawing data for each icon; all lookups fall back to Note when an icon is missing.
  /// </summary>
  private static readonly Dictionary<TextAnnotationIcon, AnnotationIconMetrics> sIcons =
    new Dictionary<TextAnnotationIcon, AnnotationIconMetrics>
    {
      { TextAnnotationIcon.Comment, AnnotationIconMetrics.Comment},
      { TextAnnotationIcon.Help, AnnotationIconMetrics.Help},
      { TextAnnotationIcon.Insert, AnnotationIconMetrics.Insert},
      { TextAnnotationIcon.Key, AnnotationIconMetrics.Key},
      { TextAnnotationIcon.NewParagraph, AnnotationIconMetrics.NewParagraph},
      { TextAnnotationIcon.Note, AnnotationIconMetrics.Note},
      { TextAnnotationIcon.Paragraph, AnnotationIconMetrics.Paragraph}
    };

  #endregion

  private const bool c_defaultOpen = false;
  private const TextAnnotationIcon c_defaultIcon = TextAnnotationIcon.Note;

  internal TextAnnotation(IPdfDict pdfObject) : base(pdfObject)
  {
  }

  /// <summary>
  /// Initializes a new instance of the <see cref="TextAnnotation"/> class.
  /// </summary>
  public TextAnnotation() : base(Std.Text)
  {
  }

  private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
  {
    return new TextAnnotation(null);
  }

  internal override void ClearAppearance()
  {
    if (ReferenceAnnotation != null && ReferenceType == AnnotationReferenceType.Reply)
    {
      return;
    }

    if (!sIcons.TryGetValue(Icon, out var icon))
    {
      icon = AnnotationIconMetrics.Note;
    }

    // An empty or inverted rect takes the icon's size while keeping its position, so the
    // appearance form has a usable area.
    var rect = GetRect();
    if (rect.Width <= 0 || rect.Height <= 0)
    {
      rect.Width = icon.Width;
      rect.Height = icon.Height;
      SetRectRaw(rect);
    }

    // Existing appearance is cleared and redrawn; otherwise one is created for the rect.
    var ap = GetNormalAppearance();
    if (ap == null)
    {
      ap = CreateFormXObjectForRect();
      SetNormalAppearance(ap);
    }
    else
    {
      ap.SetContent(null, false);
    }

    // The icon fills the form bounds, using black together with the annotation Color and Opacity.
    icon.Draw(ap.Graphics, ap.Bounds, Color.Black, Color, Opacity);
  }

  internal override void OnDraw(Page page, GcGraphics g, Matrix3x2 pageMtx, Matrix3x2 oldMtx)
  {
    if (!sIcons.TryGetValue(Icon, out var icon))
    {
      icon = AnnotationIconMetrics.Note;
    }

    // Only the flipped rect's corner passes through pageMtx; the icon is drawn at its fixed size
    // regardless of the rect's size.
    var pdfRect = DocumentUtilities.FlipRectForPage(page, PdfRect);

    var pdfLoc = pageMtx.Transform(pdfRect.X, pdfRect.Y);
    var rect = new RectangleF(pdfLoc.X, pdfLoc.Y, icon.Width, icon.Height);

    icon.Draw(g, rect, Color.Black, Color, Opacity);
  }

  /// <summary>
  /// Gets predefined size of the note icon.
  /// </summary>
  /// <param name="icon">Specifies icon.</param>
  /// <param name="dpiX">A horizontal scale factor to apply to the returned value.</param>
  /// <param name="dpiY">A vertical scale factor to apply to the returned value.</param>
  /// <returns>A predefined size of the note icon.</returns>
  public static SizeF GetIconSize(TextAnnotationIcon icon, float dpiX = 72, float dpiY = 72)
  {
    if (!sIcons.TryGetValue(icon, out var iconXObject))
    {
      iconXObject = AnnotationIconMetrics.Note;
    }

    // Sizes are in points at 72 per inch; for example dpiX 144 doubles the width.
    return new SizeF(iconXObject.Width * dpiX / 72, iconXObject.Height * dpiY / 72);
  }

  /// <summary>
  /// Gets or sets a value indicating whether popup text should be initially open.
  /// </summary>
  public bool Open
  {
    // A missing Open entry reads as closed.
    get => m_PdfObject.GetBool(Std.Open, c_defaultOpen);
    set
    {
      if (Open == value) { return; }
      m_PdfObject.SetBool(Std.Open, value, c_defaultOpen);
    }
  }

  /// <summary>
  /// Gets or sets the icon that will be used to denote the annotation.
  /// </summary>
  public TextAnnotationIcon Icon
  {
    get => m_PdfObject.GetStruct(Std.Name, iconConverter, c_defaultIcon);
    set
    {
      if (Icon == value) { return; }
      m_PdfObject.SetStruct(Std.Name, value, iconConverter);
      InvalidateAppearance();
    }
  }

  /// <summary>
  /// Gets or sets the current state of this annotation.
  /// </summary>
  public string State
  {
    // Null when absent; State and StateModel do not affect drawing, so their setters skip
    // invalidation.
    get => m_PdfObject.GetString(Std.State, null);
    set
    {
      if (State == value) { return; }
      m_PdfObject.SetStringNotEmpty(Std.State, value);
    }
  }

  /// <summary>
  /// Gets or sets the state model corresponding to the State property of this annotation.
  /// </summary>
  public string StateModel
  {
    get => m_PdfObject.GetString(Std.StateModel, null);
    set
    {
      if (StateModel == value) { return; }
      m_PdfObject.SetStringNotEmpty(Std.StateModel, value);
    }
  }
}

#endregion

#region TextMarkupAnnotation

internal class TextMarkupAnnotation : MarkupAnnotation
{
  /// <summary>
  /// Wrapper flag bit handed to the QuadPoints helpers, which read and update it when points are
  /// stored, read or rotated.
  /// </summary>
  private protected const int c_flgTopLeftArea = 0x20;
  private protected new const int c_flgMax = 0x20;

  internal TextMarkupAnnotation(IPdfDict pdfObject) : base(pdfObject)
  {
  }

  /// <summary>
  /// Initializes a new instance of the <see cref="TextMarkupAnnotation"/> class,
  /// with the <see cref="MarkupType"/> property initialized as the passed value.
  /// </summary>
  /// <param name="markupType">Specifies the <see cref="MarkupType"/> property value.</param>
  public TextMarkupAnnotation(TextMarkupType markupType)
    : base(PdfName.GetOrCreate(markupType.ToString()))
  {
  }

  /// <summary>
  /// Initializes a new instance of the <see cref="TextMarkupAnnotation"/> class.
  /// </summary>
  public TextMarkupAnnotation() : this(TextMarkupType.Highlight)
  {
  }

  /// <summary>
  /// Internal access to the flag, used by the merge copy.
  /// </summary>
  internal bool TopLeftArea
  {
    get => BitFlags.IsSet(m_PdfFlags, c_flgTopLeftArea);
    set => BitFlags.Set(ref m_PdfFlags, c_flgTopLeftArea, value);
  }

  private protected override void SaveRectAndRd()
  {
    base.SaveRectAndRd();
    // After the base saves Rect and RD, the QuadPoints array is rotated for the page as well, so
    // the quads stay aligned with the rect.
    m_PdfObject.RotateQuadArray(PdfName.Std.QuadPoints, ref m_PdfFlags, c_flgTopLeftArea, this.Page);
  }

  private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
  {
    return new TextMarkupAnnotation(null);
  }

  /// <summary>
  /// The flag is copied after the base copy so quads from the source are read the same way.
  /// </summary>
  private protected override void CopyFromForMerge(PdfWrapperBase source, MergeDocumentsData data)
  {
    base.CopyFromForMerge(source, data);
    if (source is TextMarkupAnnotation textMarkupAnnotation)
    {
      TopLeftArea = textMarkupAnnotation.TopLeftArea;
    }
  }

  /// <summary>
  /// Quads in PDF user space, as exposed by PdfArea and used by OnDraw.
  /// </summary>
  private Quadrilateral[] GetPdfArea()
  {
    return m_PdfObject.GetQuadArrayReversed(PdfName.Std.QuadPoints, m_PdfFlags, c_flgTopLeftArea, this.Page);
  }

  internal override void ClearAppearance()
  {
    if (ReferenceAnnotation != null && ReferenceType == AnnotationReferenceType.Reply)
    {
      return;
    }

    // Opacity is folded into the colour's alpha; a fully invisible colour leaves any existing
    // appearance as it is.
    var color = DocumentUtilities.WithAlpha(Opacity, Color);
    if (!ColorVisibilityExtensions.IsVisible(color))
    {
      return;
    }

    // No quads means no appearance and no rect change.
    var areas = Area;
    if (areas == null ||
        areas.Count <= 0)
    {
      return;
    }

    var type = this.MarkupType;

    // Sentinels so the first point sets every bound.
    var r = new AreaBounds();
    r.MinX = float.MaxValue;
    r.MinY = float.MaxValue;
    r.MaxX = float.MinValue;
    r.MaxY = float.MinValue;

    foreach (var parallelogram in areas)
    {
      // Line styles need only the quad corners.
      if (type == TextMarkupType.StrikeOut
        || type == TextMarkupType.Underline
        || type == TextMarkupType.Squiggly)
      {
        ExtendR(parallelogram.A, ref r);
        ExtendR(parallelogram.B, ref r);
        ExtendR(parallelogram.C, ref r);
        ExtendR(parallelogram.D, ref r);
      }
      else
      {
        // Highlight-style bounds reach half the half-height past each end at mid-height to leave
        // room for the shaped ends. Example: a 100x20 quad gives halfWidth 50 and halfHeight 10,
        // so the bounds run from -55 to 55 along its axis.
        DocumentUtilities.DecomposeQuad(parallelogram, out var origin, out var sz, out var angle, out var postTransform);
        var halfWidth = sz.Width / 2;
        var halfHeight = sz.Height / 2;

        ExtendR(postTransform.Transform(-halfWidth, halfHeight), ref r);
        ExtendR(postTransform.Transform(-halfWidth - (halfHeight / 2), 0), ref r);
        ExtendR(postTransform.Transform(-halfWidth, -halfHeight), ref r);
        ExtendR(postTransform.Transform(halfWidth, -halfHeight), ref r);
        ExtendR(postTransform.Transform(halfWidth + (halfHeight / 2), 0), ref r);
        ExtendR(postTransform.Transform(halfWidth, halfHeight), ref r);
      }
    }

    // The annotation rect becomes the union of all the extended quads.
    SetRectRaw(RectangleF.FromLTRB(r.MinX, r.MinY, r.MaxX, r.MaxY));

    var ap = GetNormalAppearance();
    if (ap == null)
    {
      ap = CreateFormXObjectForRect();
      SetNormalAppearance(ap);
    }
    else
    {
      ap.SetContent(null, false);
    }

    // Highlight-like types draw into a transparency group with Multiply blending, so the text
    // beneath stays visible.
    if (type != TextMarkupType.StrikeOut
        && type != TextMarkupType.Underline
        && type != TextMarkupType.Squiggly)
    {
      ap.GroupAttributes = new TransparencyGroupWrapper();
      ap.Graphics.BlendMode = BlendMode.Multiply;
    }

    // Quads are shifted by the rect's minimum corner into the form's local space.
    ap.Graphics.DrawTextMarkup(areas, -r.MinX, -r.MinY, Matrix3x2.Identity, type, color, null);
  }

  internal override void OnDraw(Page page, GcGraphics g, Matrix3x2 pageMtx, Matrix3x2 oldMtx)
  {
    var color = DocumentUtilities.WithAlpha(Opacity, Color);
    if (!ColorVisibilityExtensions.IsVisible(color))
    {
      return;
    }

    // Uses user-space quads flipped for the page, and hands pageMtx to DrawTextMarkup instead of
    // setting it on g.
    var areas = GetPdfArea();
    if (areas == null ||
        areas.Length == 0)
    {
      return;
    }

    // Null blend mode for line types; Multiply for the rest, matching ClearAppearance.
    var blendMode = default(BlendMode?);

    var type = MarkupType;
    if (type != TextMarkupType.StrikeOut
        && type != TextMarkupType.Underline
        && type != TextMarkupType.Squiggly)
    {
      blendMode = BlendMode.Multiply;
    }

    DocumentUtilities.FlipQuadsForPage(page, areas);
    g.DrawTextMarkup(areas, 0, 0, pageMtx, type, color, blendMode);
  }

  /// <summary>
  /// Gets or sets the appearance type of the text markup.
  /// </summary>
  public TextMarkupType MarkupType
  {
    // The markup type is the dictionary's Subtype, so changing it changes the annotation's kind;
    // absent reads as Highlight.
    get => m_PdfObject.GetEnum(Std.Subtype, TextMarkupType.Highlight);
    set
    {
      if (MarkupType == value) { return; }
      m_PdfObject.SetEnumName<TextMarkupType>(Std.Subtype, value, null);
      InvalidateAppearance();
    }
  }

  /// <summary>
  /// Gets or sets areas of the text markup.
  /// </summary>
  public IReadOnlyList<Quadrilateral> Area
  {
    // Quads adjusted for the page rotation; the setter resets the flag bit and invalidates the
    // appearance.
    get => m_PdfObject.GetQuadArrayRotated(PdfName.Std.QuadPoints, m_PdfFlags, c_flgTopLeftArea, Page);
    set
    {
      m_PdfObject.SetQuadArrayRotated(PdfName.Std.QuadPoints, value, ref m_PdfFlags, c_flgTopLeftArea);
      InvalidateAppearance();
    }
  }

  /// <summary>
  /// Gets or sets areas of the text markup. The areas are in the PDF user space.
  /// </summary>
  public IReadOnlyList<Quadrilateral> PdfArea
  {
    get => GetPdfArea();
    set
    {
      // Takes user-space quads, storing them the reverse way from GetPdfArea.
      m_PdfObject.SetQuadArrayReversed(PdfName.Std.QuadPoints, value, ref m_PdfFlags, c_flgTopLeftArea);
      InvalidateAppearance();
    }
  }

  [StructLayout(LayoutKind.Auto)]
  struct AreaBounds
  {
    public float MinX;
    public float MinY;
    public float MaxX;
    public float MaxY;
  }

  static void ExtendR(PointF p, ref AreaBounds r)
  {
    r.MinX = Math.Min(r.MinX, p.X);
    r.MinY = Math.Min(r.MinY, p.Y);
    r.MaxX = Math.Max(r.MaxX, p.X);
    r.MaxY = Math.Max(r.MaxY, p.Y);
  }
}

#endregion

#region UnknownAnnotation

/// <summary>
/// Wrapper for annotation subtypes with no dedicated class; it has no drawing logic here and only
/// exposes the raw Subtype name.
/// </summary>
internal class UnknownAnnotation : AnnotationBase
{
  internal UnknownAnnotation(IPdfDict pdfObject) :
    base(pdfObject)
  {
  }

  private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
  {
    return new UnknownAnnotation(null);
  }

  /// <summary>
  /// Gets annotation subtype.
  /// </summary>
  public PdfName Subtype
  {
    get => m_PdfObject.Get<PdfName>(Std.Subtype, true);
  }
}

#endregion
