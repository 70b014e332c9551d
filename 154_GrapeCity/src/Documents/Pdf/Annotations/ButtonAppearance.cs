/*
 * Wraps a PDF dictionary of button appearance entries (caption CA, image I, layout TP, down AC/IX,
 * rollover RC/RI, scaling IF) and exposes them as properties that raise PropertyChanged. Setters
 * compare against the current value read from the dictionary and write straight back to it. The
 * down, rollover and image scale wrappers forward their own change events under the parent
 * property name. Static helpers read the same keys from a raw dictionary and return null or
 * defaults when it is null, so callers can read an appearance without building a wrapper.
 */
using System;
using System.Drawing;
using System.Text;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Spec;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Pdf.Wrappers;
using System.ComponentModel;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Pdf.Annotations
{
  public class ButtonAppearance : PdfDictWrapper, INotifyPropertyChanged
  {
    /// <summary>
    /// Maps each CaptionImageRelation to the number stored under TP, 0 through 6 in declaration
    /// order, with CaptionOnly as the map's fallback; for example CaptionAtRight is written as 4.
    /// </summary>
    internal static readonly EnumNameMap<CaptionImageRelation> CaptionImageRelationMap =
      new EnumNameMap<CaptionImageRelation>(CaptionImageRelation.CaptionOnly,
        new Tuple<CaptionImageRelation, IPdfObject>(CaptionImageRelation.CaptionOnly, PdfNumber.Std.V0),
        new Tuple<CaptionImageRelation, IPdfObject>(CaptionImageRelation.ImageOnly, PdfNumber.Std.V1),
        new Tuple<CaptionImageRelation, IPdfObject>(CaptionImageRelation.CaptionBelowIcon, PdfNumber.Std.V2),
        new Tuple<CaptionImageRelation, IPdfObject>(CaptionImageRelation.CaptionAboveIcon, PdfNumber.Std.V3),
        new Tuple<CaptionImageRelation, IPdfObject>(CaptionImageRelation.CaptionAtRight, PdfNumber.Std.V4),
        new Tuple<CaptionImageRelation, IPdfObject>(CaptionImageRelation.CaptionAtLeft, PdfNumber.Std.V5),
        new Tuple<CaptionImageRelation, IPdfObject>(CaptionImageRelation.CaptionOverlaid, PdfNumber.Std.V6)
      );
    /// <summary>
    /// Returned when the dictionary is null or TP cannot be resolved, and passed as the default
    /// when TP is set.
    /// </summary>
    const CaptionImageRelation Def_CaptionImageRelation = CaptionImageRelation.CaptionOnly;

    /// <summary>
    /// Created on first access and cached, so its PropertyChanged handler is subscribed only once.
    /// </summary>
    StateAppearance _DownAppearance;

    StateAppearance _RolloverAppearance;


    /// <summary>
    /// Wraps an existing dictionary, whose entries are read and written in place.
    /// </summary>
    internal ButtonAppearance(IPdfDict widget) : base(widget)
    {
    }

    public ButtonAppearance() : this(new PdfDict())
    {
    }


    /// <summary>
    /// Gives the base merge logic a new wrapper with a null dictionary.
    /// </summary>
    protected private override PdfWrapperBase CreateForMerge(MergeDocumentsData data) => new ButtonAppearance(null);


    public string Caption { get => GetCaption(m_PdfObject);
      set
      {
        // The getter reads CA again, so assigning the same text writes nothing and raises no
        // event.
        if (Caption == value)
          return;

        SetCaption(m_PdfObject, value);
        NotifyChangedProps("Caption");
      }
    }

    public IXObject Image { get => GetXObject(m_PdfObject, PdfName.Std.I);
      set
      {
        // SetXObject always returns true, so every assignment raises PropertyChanged, even when
        // the same image is assigned.
        if (SetXObject(m_PdfObject, PdfName.Std.I, value))
          NotifyChangedProps("Image");
      }
    }

    public CaptionImageRelation CaptionImageRelation { get => GetCaptionImageRelation(m_PdfObject);
      set
      {
        if (CaptionImageRelation == value)
          return;
        // Stores the relation as its mapped number, e.g. CaptionAboveIcon as 3.
        IPdfDictExt.SetStructOrRemove(m_PdfObject, PdfName.Std.TP, value, CaptionImageRelationMap, Def_CaptionImageRelation);
        NotifyChangedProps("CaptionImageRelation");
      }
    }

    public StateAppearance DownAppearance
    {
      get
      {
        if (_DownAppearance == null)
        {
          // The down state uses AC for its caption and IX for its image, the same keys that
          // GetDownCaption and GetDownImage read.
          _DownAppearance = new StateAppearance(this, PdfName.Std.AC, PdfName.Std.IX);
          _DownAppearance.PropertyChanged += DownAppearance_PropertyChanged;
        }
        return _DownAppearance;
      }
    }
    
    public StateAppearance RolloverAppearance
    {
      get
      {
        if (_RolloverAppearance == null)
        {
          // The rollover state uses RC and RI, matching GetRolloverCaption and GetRolloverImage.
          _RolloverAppearance = new StateAppearance(this, PdfName.Std.RC, PdfName.Std.RI);
          _RolloverAppearance.PropertyChanged += RolloverAppearance_PropertyChanged;
        }
        return _RolloverAppearance;
      }
    }

    public ImageScale ImageScale
    {
      get
      {
        // CreateImageScale builds a new ImageScale and the lambda wraps an existing IF dictionary.
        // Only the instance from CreateImageScale has its changes forwarded as "ImageScale".
        return PdfResolveHelpers.GetDictWrapper<ImageScale, IPdfDict>(m_PdfObject, PdfName.Std.IF, null,
          CreateImageScale, (renriNo, dict) => new ImageScale(dict));
      }
    }

    #region private

    ImageScale CreateImageScale()
    {
      var imageScale = new ImageScale();
      imageScale.PropertyChanged += ImageScale_PropertyChanged;
      return imageScale;
    }

    void DownAppearance_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      NotifyChangedProps("DownAppearance");
    }

    void RolloverAppearance_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      NotifyChangedProps("RolloverAppearance");
    }

    void ImageScale_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      NotifyChangedProps("ImageScale");
    }

    /// <summary>
    /// A null dictionary gives null. Otherwise the stream under the key is wrapped through
    /// XObjectFactory, and the result is cast with as, so a wrapper that is not an IXObject also
    /// yields null.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static IXObject GetXObject(IPdfDict appearance, PdfName name) =>
      (appearance != null
        ? PdfResolveHelpers.GetDictWrapperInline<PdfWrapperBase, PdfStreamObjectBase>(
          appearance, name, null, (renriNo, obj) => XObjectFactory.CreateXObject(renriNo, obj))
        : null)
      as IXObject;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool SetXObject(IPdfDict appearance, PdfName name, IXObject image)
    {
      // Unlike the getters, this needs a non-null dictionary. A non-null image must also be an
      // IPdfObject, or the cast throws.
      appearance.Set(name, (IPdfObject)image);

      return true;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static string GetCaption(IPdfDict appearance) =>
      appearance?.GetString(PdfName.Std.CA);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void SetCaption(IPdfDict appearance, string caption) =>
      appearance.SetStringNotEmpty(PdfName.Std.CA, caption);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static IXObject GetImage(IPdfDict appearance) =>
      GetXObject(appearance, PdfName.Std.I);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static string GetDownCaption(IPdfDict appearance) =>
      appearance?.GetString(PdfName.Std.AC);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static IXObject GetDownImage(IPdfDict appearance) =>
      GetXObject(appearance, PdfName.Std.IX);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static string GetRolloverCaption(IPdfDict appearance) =>
      appearance?.GetString(PdfName.Std.RC);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static IXObject GetRolloverImage(IPdfDict appearance) =>
      GetXObject(appearance, PdfName.Std.RI);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static CaptionImageRelation GetCaptionImageRelation(IPdfDict appearance) =>
      appearance == null
        ? Def_CaptionImageRelation
        : IPdfDictExt.GetStruct(appearance, PdfName.Std.TP, CaptionImageRelationMap, Def_CaptionImageRelation);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static ImageScaleMode GetImageScaleMode(IPdfDict appearance) =>
      ImageScale.GetMode(appearance?.Get<IPdfDict>(PdfName.Std.IF, true));

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool ShouldScaleToFit(IPdfDict appearance) =>
      ImageScale.GetProportional(appearance?.Get<IPdfDict>(PdfName.Std.IF, true));

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static PointF GetImageScalePosition(IPdfDict appearance) =>
      ImageScale.GetPosition(appearance?.Get<IPdfDict>(PdfName.Std.IF, true));

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool ShouldScaleProportionally(IPdfDict appearance) =>
      ImageScale.GetIgnoreBorder(appearance?.Get<IPdfDict>(PdfName.Std.IF, true));

    #endregion

    /// <summary>
    /// Raised by this wrapper's setters and for changes forwarded from its nested wrappers.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    private void NotifyChangedProps(string prop)
    {
      // Nothing happens when there are no subscribers.
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
    }
  }
}
