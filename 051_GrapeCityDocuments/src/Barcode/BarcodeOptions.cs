using System;

namespace GrapeCity.Documents.Barcode
{
  /// <summary>
  /// Options shared by all barcode types. Every setter that changes a value, and every change
  /// raised by a child options object, is passed on to the Notifier, so one change anywhere
  /// invalidates the owner's cached renderer.
  /// </summary>
  public class BarcodeOptions : INotify
  {
    /// <summary>
    /// Defaults used both to initialise the fields and to decide in ShouldSerialize whether a value
    /// differs from its default.
    /// </summary>
    const GrapeCity.Documents.Text.TextAlignment _TextAlignDefault = GrapeCity.Documents.Text.TextAlignment.Center;
    const BarCodeDirection _BarCodeDirectionDefault = BarCodeDirection.LeftToRight;
    const BarCodeCaptionPosition _CaptionPositionDefault = BarCodeCaptionPosition.None;
    const bool _CheckSumEnabledDefault = true;
    const bool _CaptionGroupingDefault = true;

    #region Public Properties

    /// <summary>
    /// Gets or sets the value which determines whether a check digit is included in barcodes.
    /// </summary>
    /// <value>
    /// A true value adds a check digit to barcodes. The default value is true.
    /// </value>
    public bool CheckSumEnabled
    {
      get { return _CheckSumEnabled; }
      set
      {
        // Setting the current value again returns early, so the owner's cached renderer is not
        // thrown away for nothing.
        if (_CheckSumEnabled == value)
          return;
        _CheckSumEnabled = value;
        Notify();
      }
    }

    /// <summary>
    /// Gets or sets the caption grouping for a UPC-E, UPC-A, EAN-8 or EAN-13 barcode.
    /// </summary>
    /// <value>
    /// A true value combines caption into a single grouping for a UPC-E, UPC-A, EAN-8 or EAN-13 barcode. The default value is true.
    /// </value>
    public bool CaptionGrouping
    {
      get { return _CaptionGrouping; }
      set
      {
        if (value == _CaptionGrouping)
          return;
        _CaptionGrouping = value;
        Notify();
      }
    }

    /// <summary>
    /// Gets or sets the text alignment for strings underneath a barcode.
    /// </summary>
    /// <value>
    /// A value which determines the position of the text alignment. The default value is TextAlignment.Center.
    /// </value>
    public GrapeCity.Documents.Text.TextAlignment TextAlign
    {
      get { return _TextAlign; }
      set
      {
        if (_TextAlign == value)
          return;
        _TextAlign = value;
        Notify();
      }
    }


    /// <summary>
    /// Gets or sets the supplemental characters for barcodes.
    /// </summary>
    /// <value>
    /// <para>Barcode add-on accepts only 0-9.</para> 
    /// <para>Barcode add-on accepts 2 or 5 characters for UPC and EAN.</para>
    /// <para>The default value is an empty string.</para>
    /// </value>
    public string SupplementNumber
    {
      get { return _SupplementNumber; }
      set
      {
        // Compared with string equality, so assigning an equal string raises no notification. Null
        // is stored as given and is reported as default by ShouldSerializeSupplementNumber.
        if (_SupplementNumber == value)
          return;
        _SupplementNumber = value;
        Notify();
      }
    }

    /// <summary>
    /// Gets or sets the value which determines whether reading 1D barcode in a left-to-right or right-to-left manner.
    /// </summary>
    /// <value>
    /// A value which determines the direction of the 1D barcode. The default value is BarCodeDirection.LeftToRight.
    /// </value>
    public BarCodeDirection BarCodeDirection
    {
      get { return _BarCodeDirection; }
      set
      {
        if (_BarCodeDirection == value)
          return;
        _BarCodeDirection = value;
        Notify();
      }
    }

    /// <summary>
    /// Gets or sets the label position for 1D barcode text.
    /// </summary>
    /// <value>
    /// A value which determines the position of the text underneath the 1D barcode. The default value is BarCodeCaptionPosition.None .
    /// </value>
    public BarCodeCaptionPosition CaptionPosition
    {
      get { return _CaptionPosition; }
      set
      {
        if (_CaptionPosition == value)
          return;
        _CaptionPosition = value;
        Notify();
      }
    }

    /// <summary>
    /// Gets or sets free space around barcode object.
    /// </summary>
    /// <value>
    /// An Object which determines free space around barcode object.
    /// </value>
    public QuietZone QuietZone
    {
      get { return _Quietzone; }
      set
      {
        // Null is rejected because the quiet zone is dereferenced when drawing and measuring, and
        // the old instance must be detached below.
        if (value == null)
          throw new ArgumentNullException();

        if (_Quietzone == value)
          return;

        // The old zone is detached before the swap so its later edits no longer reach this object;
        // the new zone is attached so its edits do.
        _Quietzone.SetNotifier(null);
        _Quietzone = value;
        _Quietzone.SetNotifier(this);
        Notify();
      }
    }

    /// <summary>
    /// Sets or gets size of the barcode object which is drawn within a specified area.
    /// </summary>
    public BarcodeSizeOptions SizeOptions
    {
      get { return _SizeOptions; }
      set
      {
        // Same detach and attach order as QuietZone. The child options objects below all follow
        // this pattern.
        if (value == null)
          throw new ArgumentNullException();

        if (_SizeOptions == value)
          return;

        // Without detaching, a replaced instance that is edited later would still reset the
        // owner's renderer.
        _SizeOptions.SetNotify(null);
        _SizeOptions = value;
        _SizeOptions.SetNotify(this);
        Notify();
      }
    }

    /// <summary>
    /// Gets or sets the Code 49 barcode options.
    /// </summary>
    public Code49Options Code49
    {
      get { return _Code49Options; }
      set
      {
        if (value == null)
          throw new ArgumentNullException("value");

        if (_Code49Options == value)
          return;

        _Code49Options.SetNotify(null);
        _Code49Options = value;
        _Code49Options.SetNotify(this);
        Notify();
      }
    }

    /// <summary>
    /// Gets or sets the QRCode barcode options.
    /// </summary>
    public QRCodeOptions QRCode
    {
      get { return _QRCodeOptions; }
      set
      {
        if (value == null)
          throw new ArgumentNullException("value");

        if (_QRCodeOptions == value)
          return;

        _QRCodeOptions.SetNotify(null);
        _QRCodeOptions = value;
        _QRCodeOptions.SetNotify(this);
        Notify();
      }
    }

    /// <summary>
    /// Gets or sets the PDF417 barcode options.
    /// </summary>
    public PDF417Options PDF417
    {
      get { return _PDF417Options; }
      set
      {
        if (value == null)
          throw new ArgumentNullException("value");

        if (_PDF417Options == value)
          return;

        _PDF417Options.SetNotify(null);
        _PDF417Options = value;
        _PDF417Options.SetNotify(this);
        Notify();
      }
    }

    /// <summary>
    /// Gets or sets the Micro PDF417 barcode options.
    /// </summary>
    public MicroPDF417Options MicroPDF417
    {
      get { return _MicroPDF417Options; }
      set
      {
        if (value == null)
          throw new ArgumentNullException("value");

        if (_MicroPDF417Options == value)
          return;

        _MicroPDF417Options.SetNotify(null);
        _MicroPDF417Options = value;
        _MicroPDF417Options.SetNotify(this);
        Notify();
      }
    }

    /// <summary>
    /// Gets or sets the GS1 composite barcode options.
    /// </summary>
    public GS1CompositeOptions GS1Composite
    {
      get { return _CompositeOptions; }
      set
      {
        if (value == null)
          throw new ArgumentNullException("value");

        if (_CompositeOptions == value)
          return;

        _CompositeOptions.SetNotify(null);
        _CompositeOptions = value;
        _CompositeOptions.SetNotify(this);
        Notify();
      }
    }

    /// <summary>
    /// Gets or sets the RssExpandedStacked options.
    /// </summary>
    public RssExpandedStackedOptions RssExpandedStacked
    {
      get { return _RssExpandedStackedOptions; }
      set
      {
        if (value == null)
          throw new ArgumentNullException("value");

        if (_RssExpandedStackedOptions == value)
          return;

        _RssExpandedStackedOptions.SetNotify(null);
        _RssExpandedStackedOptions = value;
        _RssExpandedStackedOptions.SetNotify(this);
        Notify();
      }
    }

    /// <summary>
    /// Gets or sets the DataMatrix options.
    /// </summary>
    public DataMatrixOptions DataMatrix
    {
      get { return _DataMatrixOptions; }
      set
      {
        if (value == null)
          throw new ArgumentNullException("value");

        if (_DataMatrixOptions == value)
          return;

        _DataMatrixOptions.SetNotify(null);
        _DataMatrixOptions = value;
        _DataMatrixOptions.SetNotify(this);
        Notify();
      }
    }

    #endregion

    /// <summary>
    /// Determines if any BarcodeOptions property should be serialized.
    /// </summary>
    public bool ShouldSerialize()
    {
      // Short-circuits on the first non-default value, so child objects after it are not asked.
      return !CheckSumEnabled
        || !CaptionGrouping
        || TextAlign != _TextAlignDefault
        || ShouldSerializeSupplementNumber()
        || BarCodeDirection != _BarCodeDirectionDefault
        || CaptionPosition != _CaptionPositionDefault
        || SizeOptions.IsNonDefault()
        || QRCode.ShouldSerialize()
        || Code49.ShouldSerialize()
        || PDF417.ShouldSerialize()
        || MicroPDF417.ShouldSerialize()
        || GS1Composite.ShouldSerialize()
        || RssExpandedStacked.ShouldSerialize()
        || DataMatrix.ShouldSerialize()
        ;
    }

    /// <summary>
    /// Restores the defaults without raising any notification, so a renderer cached by the owner is
    /// not reset. QuietZone is not reset.
    /// </summary>
    public void Reset()
    {
      _CheckSumEnabled = true;
      _CaptionGrouping = true;
      _TextAlign = _TextAlignDefault;
      ResetSupplementNumber();
      _BarCodeDirection = _BarCodeDirectionDefault;
      _CaptionPosition = _CaptionPositionDefault;
      SizeOptions.ResetToDefaults();
      QRCode.Reset();
      Code49.Reset();
      PDF417.Reset();
      MicroPDF417.Reset();
      GS1Composite.Reset();
      RssExpandedStacked.Reset();
      DataMatrix.Reset();
    }

    /// <summary>
    /// <para>Provides a string representation of the BarcodeOptions object.</para>
    /// </summary>
    /// <returns>String containing the type of the object.</returns>
    public override string ToString()
    {
      return "(" + GetType().Name + ")";
    }

    /// <summary>
    /// Copies properties from the specified BarcodeOptions object to this BarcodeOptions object.
    /// </summary>
    /// <param name="source">
    ///<para>The BarcodeOptions object from which to copy the properties.</para>
    /// </param>
    /// <remarks>
    ///<para> The Notifier value is not copied.
    ///</para>
    /// </remarks>
    public void AssignFrom(BarcodeOptions source)
    {
      // Fields are written directly, so no notification is raised by this object's own setters.
      _CheckSumEnabled = source._CheckSumEnabled;
      _CaptionGrouping = source._CaptionGrouping;
      _TextAlign = source._TextAlign;
      _SupplementNumber = source._SupplementNumber;
      _BarCodeDirection = source._BarCodeDirection;
      _CaptionPosition = source._CaptionPosition;
      _Quietzone.AssignFrom(source._Quietzone);
      _SizeOptions.AssignFrom(source._SizeOptions);
      _QRCodeOptions.AssignFrom(source._QRCodeOptions);
      _Code49Options.AssignFrom(source._Code49Options);
      _PDF417Options.AssignFrom(source._PDF417Options);
      _MicroPDF417Options.AssignFrom(source._MicroPDF417Options);
      _CompositeOptions.AssignFrom(source._CompositeOptions);
      _RssExpandedStackedOptions.AssignFrom(source._RssExpandedStackedOptions);
      _DataMatrixOptions.AssignFrom(source._DataMatrixOptions);
    }

    /// <summary>
    /// True for TopToBottom and BottomToTop. Drawing and measuring then swap the roles of width and
    /// height.
    /// </summary>
    internal bool IsVerticalDirection { get { return BarCodeDirection == BarCodeDirection.BottomToTop || BarCodeDirection == BarCodeDirection.TopToBottom; } }
    /// <summary>
    /// Set by the owning IxmeZo so that option changes discard its cached renderer.
    /// </summary>
    internal INotify Notifier { get { return _Notifier; } set { _Notifier = value; } }

    bool _CheckSumEnabled = true;
    bool _CaptionGrouping = true;
    GrapeCity.Documents.Text.TextAlignment _TextAlign = GrapeCity.Documents.Text.TextAlignment.Center;
    string _SupplementNumber = String.Empty;

    BarCodeDirection _BarCodeDirection = BarCodeDirection.LeftToRight;
    BarCodeCaptionPosition _CaptionPosition = BarCodeCaptionPosition.None;

    QuietZone _Quietzone;
    INotify _Notifier;

    private BarcodeSizeOptions _SizeOptions;

    private QRCodeOptions _QRCodeOptions;
    private Code49Options _Code49Options;
    private PDF417Options _PDF417Options;
    private MicroPDF417Options _MicroPDF417Options;
    private GS1CompositeOptions _CompositeOptions;
    private RssExpandedStackedOptions _RssExpandedStackedOptions;
    private DataMatrixOptions _DataMatrixOptions;

    /// <summary>
    /// Each child is created and attached here, so the getters never return null and every child
    /// change bubbles up through ChangeValue.
    /// </summary>
    public BarcodeOptions()
    {
      _Quietzone = new QuietZone();
      _Quietzone.SetNotifier(this);
      _SizeOptions = new BarcodeSizeOptions();
      _SizeOptions.SetNotify(this);

      _QRCodeOptions = new QRCodeOptions();
      _QRCodeOptions.SetNotify(this);
      _Code49Options = new Code49Options();
      _Code49Options.SetNotify(this);
      _PDF417Options = new PDF417Options();
      _PDF417Options.SetNotify(this);
      _MicroPDF417Options = new MicroPDF417Options();
      _MicroPDF417Options.SetNotify(this);
      _CompositeOptions = new GS1CompositeOptions();
      _CompositeOptions.SetNotify(this);
      _RssExpandedStackedOptions = new RssExpandedStackedOptions();
      _RssExpandedStackedOptions.SetNotify(this);
      _DataMatrixOptions = new DataMatrixOptions();
      
      _DataMatrixOptions.SetNotify(this);
    }

    /// <summary>
    /// Does nothing until a Notifier is attached, for example on a copy made by Clone.
    /// </summary>
    private void Notify()
    {
      if (_Notifier != null)
        _Notifier.ChangeValue(this);
    }

    /// <summary>
    /// Null and empty both count as the default.
    /// </summary>
    bool ShouldSerializeSupplementNumber()
    {
      return !String.IsNullOrEmpty(_SupplementNumber);
    }

    void ResetSupplementNumber()
    {
      _SupplementNumber = String.Empty;
    }

    bool ShouldSerializeSizeOptions()
    {
      return SizeOptions.IsNonDefault();
    }

    void ResetSizeOptions()
    {
      SizeOptions.ResetToDefaults();
    }

    bool ShouldSerializeCode49()
    {
      return Code49.ShouldSerialize();
    }

    void ResetCode49()
    {
      Code49.Reset();
    }

    bool ShouldSerializeQRCode()
    {
      return QRCode.ShouldSerialize();
    }

    void ResetQRCode()
    {
      QRCode.Reset();
    }

    bool ShouldSerializePDF417()
    {
      return PDF417.ShouldSerialize();
    }

    void ResetPDF417()
    {
      PDF417.Reset();
    }

    bool ShouldSerializeMicroPDF417()
    {
      return MicroPDF417.ShouldSerialize();
    }

    void ResetMicroPDF417()
    {
      MicroPDF417.Reset();
    }

    bool ShouldSerializeCompositeBarcode()
    {
      return GS1Composite.ShouldSerialize();
    }

    void ResetCompositeBarcode()
    {
      GS1Composite.Reset();
    }

    bool ShouldSerializeRssExpandedStacked()
    {
      return RssExpandedStacked.ShouldSerialize();
    }

    void ResetRssExpandedStacked()
    {
      RssExpandedStacked.Reset();
    }

    bool ShouldSerializeDataMatrix()
    {
      return DataMatrix.ShouldSerialize();
    }

    void ResetDataMatrix()
    {
      DataMatrix.Reset();
    }

    /// <summary>
    /// The copy has fresh child objects and no Notifier, so changing it never affects this object's
    /// owner.
    /// </summary>
    public object Clone()
    {
      BarcodeOptions copy = new BarcodeOptions();
      copy.AssignFrom(this);
      return copy;
    }

    #region INotify Members

    /// <summary>
    /// Called by child options objects; passes their change on to this object's own Notifier.
    /// </summary>
    void INotify.ChangeValue(object value)
    {
      Notify();
    }

    #endregion
  }
}
