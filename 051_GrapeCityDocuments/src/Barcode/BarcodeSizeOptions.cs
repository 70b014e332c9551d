/*
 * Holds the size settings used when a barcode is measured and drawn: module size, narrow/wide
 * ratio, size mode, bar height and supplement spacing. Each setter validates its input and calls
 * NotifyChangeValue only when the stored value actually changes. The internal constants supply the
 * per-family module sizes that the renderer falls back to when ModuleSize is 0. They also supply
 * the defaults used by the field initializers, ResetToDefaults and IsNonDefault. Clone and
 * AssignFrom copy the same five fields that Equals compares.
 */
using System;
using GrapeCity.Documents.DataMatrix;

namespace GrapeCity.Documents.Barcode
{
  /// <summary>
  /// 条码引擎的尺寸属性。
  /// </summary>
  /// <seealso cref="GrapeCity.Documents.Barcode.BarcodeOptions.SizeOptions"/>
  public class BarcodeSizeOptions: BarCodeOptionsBase
  {
    /// <summary>
    /// Per-family module sizes in unscaled units; the renderer picks one of these only when
    /// ModuleSize is 0, then scales it from its reference dpi to the graphics resolution.
    /// </summary>
    internal const float DefaultModuleSize = 0.75f;
    internal const float MatrixModuleSize = 3.75f;
    internal const float StackedModuleSize = 3f;
    internal const float CompositeModuleSize = 2.25f;
    internal const float Code49ModuleSize = 2.25f;
    internal const float Pdf417ModuleSize = 1.5f;

    internal const float DefaultNarrowWideRatio = 2.0f;
    internal const BarcodeSizeMode DefaultSizeMode = BarcodeSizeMode.Normal;
    internal const float DefaultBarHeight = 36f;
    internal const float DefaultSupplementSpacing = 7.5f;
    internal const float NoModuleSize = 0f;

    /// <summary>
    /// 条形码的模块大小（以<see cref="GcGraphics.Resolution"/>为基准），缺省为每一条码类型的缺省值，参看<see cref="BarCodeTypes"/>。
    /// </summary>
    /// <remarks>
    /// 条码由数据字符组成，每一个字符被构造为一套黑条与空白(条空结合)的模块。基础模块是能组成条码中的黑条与空白的最小的近似矩形部分。您可以调整模块的数量以及尺寸。
    /// </remarks>
    public float ModuleSize
    {
      set
      {
        // Zero is allowed and means "use the family default"; only negative sizes throw.
        if (value < 0)
          throw new ArgumentOutOfRangeException(nameof(value), BarcodeMessages.NegativeValueMessage);
        // Skipping equal values keeps change notifications limited to real changes.
        if (_moduleSize == value)
          return;
        _moduleSize = value;
        NotifyChangeValue();
      }
      get => _moduleSize;
    }


    /// <summary>
    /// 窄带与宽带的比率，缺省: <see cref="DefaultNarrowWideRatio"/>
    /// </summary>
    public float NarrowWideRatio
    {
      set
      {
        // Zero skips the range check; any other ratio must lie in [2, 3], so 2.5 is stored while
        // 1.5 or 3.5 throws.
        if (value != 0 && (value < 2 || value > 3))
          throw new ArgumentOutOfRangeException(nameof(value), BarcodeMessages.ValueRangeMessage);
        if (_narrowWideRatio == value)
          return;
        _narrowWideRatio = value;
        NotifyChangeValue();
      }
      get => _narrowWideRatio;
    }

    /// <summary>
    /// 缺省: <see cref="DefaultSizeMode"/>
    /// </summary>
    public BarcodeSizeMode SizeMode
    {
      set
      {
        if (_sizeMode == value)
          return;
        _sizeMode = value;
        NotifyChangeValue();
      }
      get => _sizeMode;
    }

    /// <summary>
    /// 条形码的高度，缺省: <see cref="DefaultBarHeight"/>。 
    /// </summary>
    /// <seealso cref="BarcodeOptions.TextAlign"/>
    /// <seealso cref="BarcodeOptions.RotateBarCode"/>
    public float BarHeight
    {
      set
      {
        // Zero is rejected here, unlike ModuleSize, so a stored bar height is always positive.
        if (value <= 0)
          throw new ArgumentOutOfRangeException(nameof(value), BarcodeMessages.PositiveValueMessage);
        if (_barHeight == value)
          return;
        _barHeight = value;
        NotifyChangeValue();
      }
      get => _barHeight;
    }

    public float SupplementSpacing
    {
      set
      {
        // Checks the incoming value, so only positive values can be stored.
        if (value <= 0)
          throw new ArgumentOutOfRangeException(nameof(value), BarcodeMessages.PositiveValueMessage);

        if (_supplementSpacing == value)
          return;
        _supplementSpacing = value;
        NotifyChangeValue();
      }
      get => _supplementSpacing;
    }

    /// <summary>
    /// The module size starts at 0 (family default). The size mode starts at the enum's zero value,
    /// which IsNonDefault treats as the default.
    /// </summary>
    private float _moduleSize;
    private BarcodeSizeMode _sizeMode;
    private float _narrowWideRatio = DefaultNarrowWideRatio;
    private float _barHeight = DefaultBarHeight;
    private float _supplementSpacing = DefaultSupplementSpacing;

    /// <summary>
    /// True when any field differs from its starting value; module size and size mode are compared
    /// with zero rather than with a named constant.
    /// </summary>
    internal bool IsNonDefault()
    {
      return _moduleSize != 0 || _narrowWideRatio != DefaultNarrowWideRatio
        || _sizeMode != 0 || _barHeight != DefaultBarHeight || _supplementSpacing != DefaultSupplementSpacing;
    }

    /// <summary>
    /// Fields are written directly, so no change notification is raised here.
    /// </summary>
    internal void ResetToDefaults()
    {
      _narrowWideRatio = DefaultNarrowWideRatio;
      _moduleSize = 0;
      _sizeMode = DefaultSizeMode;
      _barHeight = DefaultBarHeight;
      _supplementSpacing = DefaultSupplementSpacing;

    }

    /// <inheritdoc/>
    public override bool Equals(object obj)
    {
      // Null or any other type yields false.
      if (!(obj is BarcodeSizeOptions other))
        return false;

      return _moduleSize == other._moduleSize && _narrowWideRatio == other.NarrowWideRatio &&
        _sizeMode == other._sizeMode && _barHeight == other._barHeight && _supplementSpacing == other._supplementSpacing;
    }

    /// <inheritdoc/>
    public override object Clone()
    {
      var newOne = new BarcodeSizeOptions();
      newOne.AssignFrom(this);
      return newOne;
    }


    /// <inheritdoc/>
    public override void AssignFrom(BarCodeOptionsBase source)
    {
      // A source of another type is ignored and this instance is left unchanged; fields are copied
      // directly, so no notification fires.
      if (!(source is BarcodeSizeOptions other))
        return;

      _moduleSize = other._moduleSize;
      _narrowWideRatio = other._narrowWideRatio;
      _sizeMode = other._sizeMode;
      _barHeight = other._barHeight;
      _supplementSpacing = other._supplementSpacing;
    }

    /// <inheritdoc/>
    public override int GetHashCode()
    {
      // Each float is truncated before the XOR, so bar heights 36.2 and 36.7 hash alike; equal
      // instances still hash equal.
      return (int)_moduleSize ^ (int)_narrowWideRatio ^ (int)_sizeMode ^ (int)_barHeight ^ (int)_supplementSpacing;
    }

    /// <inheritdoc/>
    public override string ToString()
    {
      // Only the type name in parentheses is returned, never the values.
      return "(" + GetType().Name + ")";
    }
  }
}
