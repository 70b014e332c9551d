namespace GrapeCity.Documents.Word
{
  using System;
  using GrapeCity.Documents.Core;

  /// <summary>
  /// Represents the formatting page size in a Section.
  /// </summary>
  public class PageSize
  {
    /// <summary>
    /// Starts as 612 by 792 points with no orientation and no code stored.
    /// </summary>
    internal PageSize()
    {
      ClearFormatting();
    }

    /// <summary>
    /// Gets or sets the <see cref="PageOrientation" /> value.
    /// </summary>
    /// <remarks>
    /// Use this property to specify the orientation of the print page. Page orientation determines whether pages should be printed and viewed vertically (portrait) or horizontally (landscape).
    /// <p>This property returns one of the <see cref="PageOrientation" /> constants. The default is <see cref="PageOrientation.Portrait" />, depending on the printer setting (the current printer page).</p>
    /// </remarks>
    public PageOrientation Orientation
    {
      get
      {
        if (orientation == null)
          return PageOrientation.Portrait;
        return (PageOrientation)orientation.Value;
      }
      set
      {
        // The swap runs only when the orientation really changes, so setting the same value twice
        // cannot swap width and height back.
        if( Orientation == value )
          return;
        orientation = (int)value;
        // Width and height follow the orientation: switching a 612 x 792 page to landscape gives
        // 792 x 612.
        float t = width;
        width = height;
        height = t;
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="float" /> value.
    /// </summary>
    /// <remarks>
    /// The default is 8.5 inches (612 points).
    /// <br />
    /// <font color="#316ac5" face="Verdana"><b>Note</b></font>
    /// <br />
    /// <p>You can use the <see cref="Orientation" /> property to specify the orientation of the print page before you set the width value. Once the width is set, the value remains unchanged, regardless of a change in orientation, from portrait to landscape, or from landscape to portrait.</p>
    /// <br />
    /// </remarks>
    public float Width
    {
      get
      {
        return width;
      }
      set
      {
        // Zero is accepted; only negative sizes are rejected.
        if (value < 0)
          throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message012, null, null, "Width"));

        width = value;
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="float" /> value.
    /// </summary>
    /// <remarks>
    /// The default is 11 inches (792 points).
    /// <br />
    /// <font color="#316ac5" face="Verdana"><b>Note</b></font>
    /// <br />
    /// <p>You can use the <see cref="Orientation" /> property to specify the orientation of the print page before you set the height value. Once the height is set, the value remains unchanged, regardless of a change in orientation, from portrait to landscape, or from landscape to portrait.</p>
    /// <br />
    /// </remarks>
    public float Height
    {
      get
      {
        return height;
      }
      set
      {
        if (value < 0)
          throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message012, null, null, "Height"));

        height = value;
      }
    }

    /// <summary>
    /// Gets or sets the standard size paper (page format) for the selected document.
    /// </summary>
    /// <remarks>
    /// The PaperSize property can be any <see cref="PaperSize" /> enumeration value,A4,A5,A3,and so on.
    /// The size of the paper depends on Height, Width, and  Orientation 
    /// of the printer.if Setting the size to  PaperSize.Custom, and the size of this paper depends on the value of Height, Width, and Orientation.
    /// </remarks>
    public PaperSize PaperSize
    {
      get
      {
        return GetPaperSize();
      }
      set
      {
        SetPaperSize(value);
      }
    }

    [Navigation]
    public ushort Code
    {
      get
      {
        if (code == null)
          return 0;
        return code.Value;
      }
      set
      {
        code = value;
      }
    }
    #region ** clear formatting
    public void ClearFormatting()
    {
      code = null;
      orientation = null;
      height = 792f;
      width = 612f;
    }
    #endregion

    internal PageSize Clone()
    {
      return new PageSize()
      {
        code = code,
        orientation = orientation,
        width = width,
        height = height
      };
    }

    private PaperSize GetPaperSize()
    {
      // Sizes are compared in portrait terms and rounded to whole points so fractional sizes from
      // SetPaperSize still match. Example: A4 is stored as 595.35 x 841.95, which rounds to 595 x
      // 842.
      float w = (float)Math.Round(Orientation == PageOrientation.Portrait ? Width : Height);
      float h = (float)Math.Round(Orientation == PageOrientation.Portrait ? Height : Width);

      if (w == 720f && h == 1008f)
        return PaperSize.Paper10x14;
      else if (w == 792f && h == 1224f)
        return PaperSize.Paper11x17;
      else if (w == 612f && h == 792f)
        return PaperSize.PaperLetter;
      else if (w == 612f && h == 792f)
        return PaperSize.PaperLetterSmall;
      else if (w == 612f && h == 1008f)
        return PaperSize.PaperLegal;
      else if (w == 522f && h == 756f)
        return PaperSize.PaperExecutive;
      else if (w == 842f && h == 1191f)
        return PaperSize.PaperA3;
      else if (w == 595f && h == 842f)
        return PaperSize.PaperA4;
      else if (w == 595f && h == 842f)
        return PaperSize.PaperA4Small;
      else if (w == 420f && h == 595f)
        return PaperSize.PaperA5;
      else if (w == 709f && h == 1004f)
        return PaperSize.PaperB4;
      else if (w == 516f && h == 729f)
        return PaperSize.PaperB5;
      else if (w == 1224f && h == 1584f)
        return PaperSize.PaperCSheet;
      else if (w == 1584f && h == 2448f)
        return PaperSize.PaperDSheet;
      else if (w == 2448f && h == 3168f)
        return PaperSize.PaperESheet;
      else if (w == 612f && h == 936f)
        return PaperSize.PaperFanfoldLegalGerman;
      else if (w == 612f && h == 864f)
        return PaperSize.PaperFanfoldStdGerman;
      else if (w == 792f && h == 1071f)
        return PaperSize.PaperFanfoldUS;
      else if (w == 612f && h == 936f)
        return PaperSize.PaperFolio;
      else if (w == 792f && h == 1224f)
        return PaperSize.PaperLedger;
      else if (w == 612f && h == 792f)
        return PaperSize.PaperNote;
      else if (w == 610f && h == 780f)
        return PaperSize.PaperQuarto;
      else if (w == 396f && h == 612f)
        return PaperSize.PaperStatement;
      else if (w == 792f && h == 1224f)
        return PaperSize.PaperTabloid;
      else if (w == 279f && h == 639f)
        return PaperSize.PaperEnvelope9;
      else if (w == 297f && h == 684f)
        return PaperSize.PaperEnvelope10;
      else if (w == 324f && h == 747f)
        return PaperSize.PaperEnvelope11;
      else if (w == 342f && h == 792f)
        return PaperSize.PaperEnvelope12;
      else if (w == 360f && h == 828f)
        return PaperSize.PaperEnvelope14;
      else if (w == 709f && h == 1001f)
        return PaperSize.PaperEnvelopeB4;
      else if (w == 499f && h == 709f)
        return PaperSize.PaperEnvelopeB5;
      else if (w == 354f && h == 499f)
        return PaperSize.PaperEnvelopeB6;
      else if (w == 918f && h == 1298f)
        return PaperSize.PaperEnvelopeC3;
      else if (w == 649f && h == 918f)
        return PaperSize.PaperEnvelopeC4;
      else if (w == 459f && h == 649f)
        return PaperSize.PaperEnvelopeC5;
      else if (w == 323f && h == 459f)
        return PaperSize.PaperEnvelopeC6;
      else if (w == 323f && h == 649f)
        return PaperSize.PaperEnvelopeC65;
      else if (w == 312f && h == 624f)
        return PaperSize.PaperEnvelopeDL;
      else if (w == 312f && h == 652f)
        return PaperSize.PaperEnvelopeItaly;
      else if (w == 279f && h == 540f)
        return PaperSize.PaperEnvelopeMonarch;
      else if (w == 261f && h == 468f)
        return PaperSize.PaperEnvelopePersonal;

      // Any size not in the table, including a zero or swapped custom size, reads back as
      // PaperCustom.
      return PaperSize.PaperCustom;
    }

    /// <summary>
    /// Stores the size for the current orientation, so landscape A4 becomes 841.95 wide and 595.35
    /// high. The orientation itself is not changed.
    /// </summary>
    private void SetPaperSize(PaperSize paperSize)
    {
      float w, h;

      switch (paperSize)
      {
        case PaperSize.Paper10x14:
          w = 720f;
          h = 1008f;
          break;
        case PaperSize.Paper11x17:
          w = 792f;
          h = 1224f;
          break;
        case PaperSize.PaperLetter:
        case PaperSize.PaperLetterSmall:
          w = 612f;
          h = 792f;
          break;
        case PaperSize.PaperLegal:
          w = 612f;
          h = 1008f;
          break;
        case PaperSize.PaperExecutive:
          w = 522f;
          h = 756f;
          break;
        case PaperSize.PaperA3:
          w = 841.95f;
          h = 1190.7f;
          break;
        case PaperSize.PaperA4:
        case PaperSize.PaperA4Small:
          w = 595.35f;
          h = 841.95f;
          break;
        case PaperSize.PaperA5:
          w = 419.55f;
          h = 595.35f;
          break;
        case PaperSize.PaperB4:
          w = 708.75f;
          h = 1003.55f;
          break;
        case PaperSize.PaperB5:
          w = 515.95f;
          h = 728.55f;
          break;
        case PaperSize.PaperCSheet:
          w = 1224f;
          h = 1584f;
          break;
        case PaperSize.PaperDSheet:
          w = 1584f;
          h = 2448f;
          break;
        case PaperSize.PaperESheet:
          w = 2448f;
          h = 3168f;
          break;
        case PaperSize.PaperFanfoldLegalGerman:
          w = 612f;
          h = 936f;
          break;
        case PaperSize.PaperFanfoldStdGerman:
          w = 612f;
          h = 864f;
          break;
        case PaperSize.PaperFanfoldUS:
          w = 792f;
          h = 1071f;
          break;
        case PaperSize.PaperFolio:
          w = 612f;
          h = 936f;
          break;
        case PaperSize.PaperLedger:
          w = 792f;
          h = 1224f;
          break;
        case PaperSize.PaperNote:
          w = 612f;
          h = 792f;
          break;
        case PaperSize.PaperQuarto:
          w = 609.5f;
          h = 779.6f;
          break;
        case PaperSize.PaperStatement:
          w = 396f;
          h = 612f;
          break;
        case PaperSize.PaperTabloid:
          w = 792f;
          h = 1224f;
          break;
        case PaperSize.PaperEnvelope9:
          w = 279f;
          h = 639f;
          break;
        case PaperSize.PaperEnvelope10:
          w = 297f;
          h = 684f;
          break;
        case PaperSize.PaperEnvelope11:
          w = 324f;
          h = 747f;
          break;
        case PaperSize.PaperEnvelope12:
          w = 342f;
          h = 792f;
          break;
        case PaperSize.PaperEnvelope14:
          w = 360f;
          h = 828f;
          break;
        case PaperSize.PaperEnvelopeB4:
          w = 708.75f;
          h = 1000.75f;
          break;
        case PaperSize.PaperEnvelopeB5:
          w = 498.95f;
          h = 708.75f;
          break;
        case PaperSize.PaperEnvelopeB6:
          w = 354.35f;
          h = 498.95f;
          break;
        case PaperSize.PaperEnvelopeC3:
          w = 918.5f;
          h = 1298.4f;
          break;
        case PaperSize.PaperEnvelopeC4:
          w = 649.2f;
          h = 918.5f;
          break;
        case PaperSize.PaperEnvelopeC5:
          w = 459.25f;
          h = 649.2f;
          break;
        case PaperSize.PaperEnvelopeC6:
          w = 323.15f;
          h = 459.25f;
          break;
        case PaperSize.PaperEnvelopeC65:
          w = 323.15f;
          h = 649.2f;
          break;
        case PaperSize.PaperEnvelopeDL:
          w = 311.85f;
          h = 623.7f;
          break;
        case PaperSize.PaperEnvelopeItaly:
          w = 311.85f;
          h = 652.05f;
          break;
        case PaperSize.PaperEnvelopeMonarch:
          w = 279f;
          h = 540f;
          break;
        case PaperSize.PaperEnvelopePersonal:
          w = 261f;
          h = 468f;
          break;
        default:
          // Sizes without an entry, such as PaperCustom, leave width and height untouched.
          return;
      }

      // Goes through the public setters, so the non-negative check applies here as well.
      Width = Orientation == PageOrientation.Portrait ? w : h;
      Height = Orientation == PageOrientation.Portrait ? h : w;
    }

    private ushort? code;
    private int? orientation;
    private float width;
    private float height;
  }
}
