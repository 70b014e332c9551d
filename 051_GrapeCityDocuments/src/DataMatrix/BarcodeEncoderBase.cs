/*
 * Wraps each symbology's rendering engine behind a shared lazy cache. A changed setter value, a
 * SetOption call or an INotify change only marks the encoder dirty. The INotify change comes from
 * the options object that a subclass constructor creates and registers with SetNotify(this). The
 * next Text, IsEnabled, Draw or Measure call runs Update, which gets a fresh engine from the
 * subclass's CreateEngine, copies the shared settings onto it and builds it. Subclasses differ
 * only in the engine type they create and the option values they copy, so option values are read
 * at rebuild time, not when they change.
 */
using GrapeCity.Documents.Barcode;
using System;
using System.Drawing;
using Encoding = System.Text.Encoding;

namespace GrapeCity.Documents.DataMatrix
{
  internal abstract class BarcodeEncoderBase : IBarcodeRenderer, INotify
  {
    /// <summary>
    /// Called only from Update, on every rebuild. It must return a new, unbuilt engine, because
    /// Update sets the shared properties on it and then calls Build.
    /// </summary>
    protected abstract BarCodeRendererBase CreateEngine();
    /// <summary>
    /// Starts false, so the first build comes from the null engine check in Update, not from this
    /// flag.
    /// </summary>
    private bool dirty = false;
    private BarCodeRendererBase fn;

    private string _Text = string.Empty;
    private bool _CheckSumEnabled = true;
    /// <summary>
    /// Both getters call Update first, so they read from an engine built with the latest settings
    /// rather than a stale one.
    /// </summary>
    public string Text { get { Update(); return fn.DisplayText; } }
    public bool IsEnabled { get { Update(); return fn.IsFixedSize; } }
    private bool _CaptionGrouping = true;

    /// <summary>
    /// Each subclass constructor that assigns this also registers the encoder as the object's
    /// notifier. Subclasses that define no constructor leave it null.
    /// </summary>
    protected BarCodeOptionsBase options;
    public BarCodeOptionsBase Options { get { return options; } }

    private GS1CompositeType _CompositeType;
    /// <summary>
    /// Read by the GS1 composite subclasses when they create an engine. Assigning the current value
    /// does not trigger a rebuild.
    /// </summary>
    public GS1CompositeType CompositeType
    {
      get { return _CompositeType; }
      set
      {
        if (_CompositeType == value)
          return;
        _CompositeType = value;
        OnOptionChanged(this);
      }
    }

    /// <summary>
    /// Stored in _CaptionGrouping and copied to the engine's AutoHeight on the next Update.
    /// </summary>
    public bool ShowText 
    { 
      get { return _CaptionGrouping; } 
      set
      {
        if (_CaptionGrouping == value)
          return;
        _CaptionGrouping = value;
        OnOptionChanged(this);
      }
    }

    private float _LeftRightMargin;
    /// <summary>
    /// Stored in _LeftRightMargin and copied to the engine's RequestedHeight on the next Update.
    /// </summary>
    public float Scale 
    {
      get { return _LeftRightMargin; }
      set
      {
        // Double.Epsilon is the smallest positive double, so this returns early only when the two
        // values are exactly equal.
        if (Math.Abs(_LeftRightMargin - value) < Double.Epsilon)
          return;
        _LeftRightMargin = value;
        OnOptionChanged(this);
      }
    }

    /// <summary>
    /// A change to either value stores both and forces a rebuild. For example, the same text with
    /// the checksum flag flipped from true to false still rebuilds the engine.
    /// </summary>
    public void SetOption(string text, bool checkSumEnabled)
    {
      if (_Text == text && _CheckSumEnabled == checkSumEnabled)
        return;
      _Text = text;
      _CheckSumEnabled = checkSumEnabled;
      OnOptionChanged(this);
    }

    public void Draw(IDrawingDevice g, Color c, PointF p)
    {
      Update();
      // Update runs first, so the engine drawn is always rebuilt for any pending change.
      fn.Draw(g, c, new PointF(p.X, p.Y));
    }

    public SizeF Measure(SizeF boundSize)
    {
      Update();
      // MinimumSize is set after Update, so it is not part of the rebuild and stays on the engine
      // until the next rebuild replaces it.
      fn.MinimumSize = boundSize.IsEmpty ? new SizeF(0, 0) : boundSize;
      var size = fn.Measure();
      // A zero measured width falls back to the requested width. With bounds 100x50 and a measured
      // size of 0x40, the width becomes 100, the height difference of 10 exceeds 0.005, and 100x40
      // is returned.
      if (size.Width == 0)
        size.Width = boundSize.Width;
      // Sizes within 0.005 of the bounds in both directions return the bounds themselves. For
      // example, a measured 100.003x50 against bounds of 100x50 returns exactly 100x50.
      if (boundSize.IsEmpty || Math.Abs(boundSize.Width - size.Width) > 0.005 || Math.Abs(boundSize.Height - size.Height) > 0.005)
        return size;
      return boundSize;
    }

    /// <summary>
    /// Option objects registered with SetNotify(this) report their changes here, which marks the
    /// encoder for rebuild.
    /// </summary>
    void INotify.ChangeValue(object value)
    {
      OnOptionChanged(this);
    }

    void OnOptionChanged(object sender)
    {
      dirty = true;
    }

    void Update()
    {
      // Rebuilds only when no engine exists yet or a change is pending.
      if (fn != null && !dirty)
        return;

      // Clearing the flag before rebuilding means a change raised while the engine is being
      // configured still leaves the encoder marked for another rebuild.
      dirty = false;

      fn = CreateEngine();
      fn.AutoHeight = ShowText;
      fn.RequestedHeight = Scale;
      fn.Text = _Text;
      fn.ShowValue = _CheckSumEnabled;
      // Build runs last, after text, checksum, height and caption settings are in place.
      fn.Build();
    }
  }

  internal class Code49Encoder : BarcodeEncoderBase
  {
    public Code49Encoder()
    {
      var opt = new GrapeCity.Documents.Barcode.Code49Options();
      opt.SetNotify(this);
      options = opt;
    }

    protected override BarCodeRendererBase CreateEngine()
    {
      var barcode = new Pdf417Encoder2();
      var opt = (GrapeCity.Documents.Barcode.Code49Options)Options;
      // Grouping becomes AllowOverflow and Group becomes CurrentGroup. The text is always treated
      // as ASCII.
      barcode.AllowOverflow = opt.Grouping;
      barcode.CurrentGroup = opt.Group;
      barcode.Encoding = Encoding.ASCII;
      return barcode;
    }
  }

  internal class AsciiBarcodeEncoder : BarcodeEncoderBase
  {
    protected override BarCodeRendererBase CreateEngine()
    {
      return new PatternBarcode()
      {
        Encoding = Encoding.ASCII
      };
    }
  }

  internal class Pdf417Encoder : BarcodeEncoderBase
  {
    public Pdf417Encoder()
    {
      var opt = new PDF417Options();
      opt.SetNotify(this);
      options = opt;
    }

    protected override BarCodeRendererBase CreateEngine()
    {
      var barcode = new Pdf417Encoder3();
      // Options are read from the PDF417Options created in the constructor, so later changes to
      // that object reach the engine through the dirty flag.
      var opt = (PDF417Options)Options;
      barcode.SecurityLevel = opt.ErrorLevel;
      barcode.Rows = opt.Column;
      barcode.Columns = opt.Row;
      barcode.Variant = opt.Type;
      barcode.Encoding = opt.Encoding;
      return barcode;
    }
  }

  internal class QRCodeEncoder : BarcodeEncoderBase
  {
    public QRCodeEncoder()
    {
      var opt = new QRCodeOptions();
      opt.SetNotify(this);
      options = opt;
    }

    protected override BarCodeRendererBase CreateEngine()
    {
      var opt = (QRCodeOptions)Options;
      QRCodeEngineBase barcode;
      // Model1 selects one engine type and any other model selects the other. The common QR
      // settings are then copied through the shared base type either way.
      if (opt.Model == QRCodeModel.Model1)
        barcode = new MicroQrEncoder();
      else
        barcode = new StandardQrEncoder();
      barcode.ErrorCorrectionLevel = opt.ErrorLevel;
      barcode.ShortCodeSize = opt.Version;
      barcode.Mask = opt.Mask;
      barcode.ConnectionFlag = opt.Connection;
      barcode.ConnectionNumber = opt.ConnectionNumber;
      barcode.Encoding = opt.Encoding;
      return barcode;
    }
  }

  internal class MicroQRCodeEncoder : BarcodeEncoderBase
  {
    public MicroQRCodeEncoder()
    {
      var opt = new MicroQRCodeOptions();
      opt.SetNotify(this);
      options = opt;
    }

    protected override BarCodeRendererBase CreateEngine()
    {
      var opt = (MicroQRCodeOptions)Options;
      return new MicroQRBarcode()
      {
        ErrorLevel = opt.ErrorLevel,
        Version = opt.Version,
        Mask = opt.Mask,
        CodePage = opt.EncodingCodePage
      };
    }
  }

  /// <summary>
  /// The engine takes only the Mode from its options.
  /// </summary>
  internal class MaxiCodeEncoder : BarcodeEncoderBase
  {
    public MaxiCodeEncoder()
    {
      var opt = new MaxiCodeOptions();
      opt.SetNotify(this);
      options = opt;
    }

    protected override BarCodeRendererBase CreateEngine()
    {
      var opt = (MaxiCodeOptions)Options;
      return new MaxiCodeEngine()
      {
        Mode = opt.Mode
      };
    }
  }

  internal partial class Ean128Fnc1Encoder : BarcodeEncoderBase
  {
    public Ean128Fnc1Encoder()
    {
      // Registers itself as the notifier of its own Ean128Fnc1Options, so their changes mark the
      // encoder for rebuild.
      var opt = new Ean128Fnc1Options();
      opt.SetNotify(this);
      options = opt;
    }

  }

  internal class GS1CompositeLinearEncoder : BarcodeEncoderBase
  {
    /// <summary>
    /// The GS1 composite encoders here have no options object. Each one passes only CompositeType
    /// and ASCII encoding to its engine.
    /// </summary>
    protected override BarCodeRendererBase CreateEngine()
    {
      return new DataBarBase()
      {
        Gs1Composite = CompositeType,
        Encoding = Encoding.ASCII
      };
    }
  }

  internal class GS1CompositeEanEncoder : BarcodeEncoderBase
  {
    protected override BarCodeRendererBase CreateEngine()
    {
      return new DataBarLimited()
      {
        Gs1Composite = CompositeType,
        Encoding = Encoding.ASCII
      };
    }
  }

  internal class GS1CompositeRssEncoder : BarcodeEncoderBase
  {
    protected override BarCodeRendererBase CreateEngine()
    {
      return new DataBarStacked()
      {
        Gs1Composite = CompositeType,
        Encoding = Encoding.ASCII
      };
    }
  }

  internal class GS1CompositeUpcEncoder : BarcodeEncoderBase
  {
    protected override BarCodeRendererBase CreateEngine()
    {
      return new DataBarExpanded()
      {
        Gs1Composite = CompositeType,
        Encoding = Encoding.ASCII
      };
    }

    internal class GS1CompositeStackedEncoder : BarcodeEncoderBase
    {
      protected override BarCodeRendererBase CreateEngine()
      {
        return new BarcodeLayoutBase()
        {
          Gs1Composite = CompositeType,
          Encoding = Encoding.ASCII
        };
      }
    }

    internal class RssExpandedStackedEncoder : BarcodeEncoderBase
    {
      public RssExpandedStackedEncoder()
      {
        var opt = new RssExpandedStackedOptions();
        opt.SetNotify(this);
        options = opt;
      }

      protected override BarCodeRendererBase CreateEngine()
      {
        // RowCount comes from the options, while ScaleFactor is fixed at 1 on every rebuild.
        var opt = (RssExpandedStackedOptions)Options;
        return new StackedBarcode()
        {
          Gs1Composite = CompositeType,
          ScaleFactor = 1d,
          Encoding = Encoding.ASCII,
          RowCount = opt.RowCount
        };
      }
    }

    internal class GS1CompositeDatabarEncoder : BarcodeEncoderBase
    {
      protected override BarCodeRendererBase CreateEngine()
      {
        return new GS1CompositeDatabarEngine()
        {
          Gs1Composite = CompositeType,
          Encoding = Encoding.ASCII
        };
      }
    }

    internal class DataMatrixEncoder : BarcodeEncoderBase
    {
      public DataMatrixEncoder()
      {
        var opt = new DataMatrixOptions();
        opt.SetNotify(this);
        options = opt;
      }

      protected override BarCodeRendererBase CreateEngine()
      {
        var opt = (DataMatrixOptions)Options;
        DataMatrixEncoderBase barcode;
        // ECC200 selects one engine and every other ECC mode selects the other. All DataMatrix
        // settings are then assigned through the shared base type regardless of which engine was
        // chosen.
        if (opt.EccMode == DataMatrixEccMode.ECC200)
          barcode = new DataMatrixBarCode();
        else
          barcode = new DataMatrixLegacyEngine();
        barcode.SymbolSize = opt.Ecc200SymbolSize;
        barcode.EccSymbolSize = opt.Ecc000_140SymbolSize;
        barcode.EncodingMode = opt.Ecc200EncodingMode;
        barcode.EccMode = opt.EccMode;
        barcode.Padding = opt.FileIdentifier;
        barcode.IsEnabled = opt.StructuredAppend;
        barcode.Margin = opt.StructureNumber;
        barcode.Encoding = opt.TextEncoding;
        return barcode;
      }
    }

    internal class MicroPdf417Encoder : BarcodeEncoderBase
    {
      public MicroPdf417Encoder()
      {
        var opt = new MicroPDF417Options();
        opt.SetNotify(this);
        options = opt;
      }

      protected override BarCodeRendererBase CreateEngine()
      {
        var barcode = new MicroPdf417Engine();
        var opt = (MicroPDF417Options)Options;
        // Compaction mode, file ID, segment count and index, version and text encoding are copied
        // as they stand at rebuild time.
        barcode.CompactionMode = opt.CompactionMode;
        barcode.FileId = opt.FileID;
        barcode.SegmentCount = opt.SegmentCount;
        barcode.SegmentIndex = opt.SegmentIndex;
        barcode.Version = opt.Version;
        barcode.Encoding = opt.TextEncoding;
        return barcode;
      }
    }

    internal class Gs1SegmentedCompositeEncoder : BarcodeEncoderBase
    {
      /// <summary>
      /// Fixed at construction and passed to the engine's constructor on each rebuild.
      /// </summary>
      readonly int aggregationType;
      public Gs1SegmentedCompositeEncoder(int aggregationType)
      {
        this.aggregationType = aggregationType;
        var opt = new GS1CompositeOptions();
        opt.SetNotify(this);
        options = opt;
      }

      protected override BarCodeRendererBase CreateEngine()
      {
        return new MatrixBarcodeRenderer(aggregationType) 
        { 
          Encoding = Encoding.ASCII                
        };
      }
    }

    internal class Gs1PlainCompositeEncoder : BarcodeEncoderBase
    {
      readonly int aggregationType;
      /// <summary>
      /// Fixed at construction and handed to every new engine this encoder creates.
      /// </summary>
      public Gs1PlainCompositeEncoder(int aggregationType)
      {
        this.aggregationType = aggregationType;
        var opt = new GS1CompositeOptions();
        opt.SetNotify(this);
        options = opt;
      }

      protected override BarCodeRendererBase CreateEngine()
      {
        var barcode = new MicroPdf417Barcode(aggregationType)
        {
          Encoding = Encoding.ASCII
        };
        return barcode;
      }
    }

  }

}
