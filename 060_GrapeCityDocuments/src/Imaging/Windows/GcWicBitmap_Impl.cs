using GrapeCity.Documents.Imaging.Windows.Localization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.DX;
using GrapeCity.Documents.DX.WIC;
using GrapeCity.Documents.Devices;
using LicenseData = GrapeCity.Documents.OpenType.LicenseInfo;
using LicenseKeys = GrapeCity.Documents.OpenType.LicenseManager;

namespace GrapeCity.Documents.Imaging.Windows
{
  public partial class GcWicBitmap
  {
    LicenseData _licAsm;

    /// <summary>
    /// Sets the license key.
    /// </summary>
    /// <param name="key">
    /// The license key string.
    /// </param>
    /// <remarks>
    /// You don't need to call this method if you have already set the license key in the configuration file.
    /// </remarks>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void SetLicenseKey(string key)
    {
      // NoInlining keeps this method a real frame. GetCallingAssembly then returns the caller's
      // assembly rather than one this body was inlined into.
      var asm = System.Reflection.Assembly.GetCallingAssembly();
      var needsLicenseKey = OpenType.LicenseValidator2.IsGrapeCityAssembly(asm, false);
      OpenType.LicenseValidator2.ValidateLicense(needsLicenseKey, key, true);
      // Applies the key process-wide. ApplyLicenseKey stores a key on one instance only.
      LicenseKeys.ApplyKey(key, needsLicenseKey);
    }

    /// <summary>
    /// Applies a license key to a <see cref="GcWicBitmap"/> instance.
    /// </summary>
    /// <param name="key">
    /// The license key string.
    /// </param>
    /// <remarks>
    /// You don't need to call this method if you have already set the license key in the configuration file.
    /// </remarks>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void ApplyLicenseKey(string key)
    {
      var asm = System.Reflection.Assembly.GetCallingAssembly();
      var needsLicenseKey = OpenType.LicenseValidator2.IsGrapeCityAssembly(asm, false);
      OpenType.LicenseValidator2.ValidateLicense(needsLicenseKey, key, true);
      _licAsm = LicenseKeys.CreateLicenseData(key, needsLicenseKey);
    }

    /// <summary>
    /// Indicates whether the license key has been applied.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool IsLicensed => LicenseKeys.IsLicensed(_licAsm);

    /// <summary>
    /// Gets the license information of the assembly.
    /// </summary>
    internal LicenseData LicenseData { get { return _licAsm; } set { _licAsm = value; } }

    /// <summary>
    /// Creates a predefined palette of the specified type.
    /// </summary>
    public Palette CreatePredefinedPalette(WicPaletteType paletteType, bool addTransparentColor)
    {
      // The WIC palette is temporary and is always disposed. The returned Palette holds its own
      // copy of the colors.
      Palette result = null;
      GrapeCity.Documents.DX.WIC.Palette wicPalette = _wicIFactory.CreatePalette();
      try
      {
        wicPalette.Initialize(paletteType, addTransparentColor);
        result = new Palette(wicPalette);
      }
      finally
      {
        wicPalette.Dispose();
      }
      return result;
    }

    /// <summary>
    /// Creates an optimized palette with the specified number of colors based on the image.
    /// </summary>
    public Palette CreatePaletteFromBitmap(int colorCount, bool addTransparentColor)
    {
      if (_wicBitmap == null)
        throw new Exception(Strings.WicImageRequired);
      if (_gallaNixGraphics != null)
        throw new Exception(Strings.GraphicsExists);

      Palette result = null;
      GrapeCity.Documents.DX.WIC.Palette wicPalette = _wicIFactory.CreatePalette();
      try
      {
        wicPalette.Initialize(_wicBitmap, colorCount, addTransparentColor);
        result = new Palette(wicPalette);
      }
      finally
      {
        wicPalette.Dispose();
      }
      return result;
    }

    /// <summary>
    /// Gets the palette of the image, or null if the image has no palette.
    /// </summary>
    public Palette GetPalette()
    {
      if (_wicBitmap == null)
        throw new Exception(Strings.WicImageRequired);
      if (_gallaNixGraphics != null)
        throw new Exception(Strings.GraphicsExists);

      Palette result = null;
      GrapeCity.Documents.DX.WIC.Palette wicPalette = _wicIFactory.CreatePalette();
      try
      {
        // CopyPalette reports false for images without a palette, which yields null.
        if (_wicBitmap.CopyPalette(wicPalette, true))
          result = new Palette(wicPalette);
      }
      finally
      {
        wicPalette.Dispose();
      }
      return result;
    }

    /// <summary>
    /// Sets the palette of the image.
    /// </summary>
    public void SetPalette(Palette palette)
    {
      if (_wicBitmap == null)
        throw new Exception(Strings.WicImageRequired);
      if (_gallaNixGraphics != null)
        throw new Exception(Strings.GraphicsExists);

      GrapeCity.Documents.DX.WIC.Palette wicPalette = _wicIFactory.CreatePalette();
      try
      {
        palette.ApplyTo(wicPalette);
        _wicBitmap.SetPalette(wicPalette);
      }
      finally
      {
        wicPalette.Dispose();
      }
    }
  }

  public partial class GcWicBitmap
  {
    /// <summary>
    /// Represents an indexed palette.
    /// </summary>
    public class Palette
    {
      WicPaletteType _paletteType;
      List<PaletteColor> _colors;
      bool _hasAlpha;

      /// <summary>
      /// Initializes an instance of the <see cref="Palette"/> class.
      /// </summary>
      public Palette()
      {
        _colors = new List<PaletteColor>();
      }

      internal Palette(GrapeCity.Documents.DX.WIC.Palette palette)
      {
        _paletteType = palette.GetTypeInfo();
        _hasAlpha = palette.HasAlpha();
        int count = palette.GetColorCount();

        // An empty palette gets an empty list directly, since pinning an empty array gives a null
        // pointer.
        if (count == 0)
        {
          _colors = new List<PaletteColor>();
        }
        else
        {
          uint[] buffer = new uint[count];

          unsafe
          {
            fixed (uint* ptr = buffer)
            {
              // GetColors can return fewer colors than requested, and only those are kept.
              count = palette.GetColors(count, new IntPtr(ptr));
            }
          }

          _colors = new List<PaletteColor>(count);
          for (int i = 0; i < count; i++)
          {
            _colors.Add(new PaletteColor(buffer[i]));
          }
        }
      }

      /// <summary>
      /// Gets or sets the type of this <see cref="Palette"/> instance.
      /// </summary>
      /// <remarks>
      /// If the value is <see cref="WicPaletteType.Custom"/>, <see cref="Colors"/> will be used.
      /// </remarks>
      public WicPaletteType PaletteType
      {
        get { return _paletteType; }
        set { _paletteType = value; }
      }

      /// <summary>
      /// Gets or sets a value indicating whether the colors have non-opaque alpha value.
      /// </summary>
      public bool HasAlpha
      {
        get { return _hasAlpha; }
        set { _hasAlpha = value; }
      }

      /// <summary>
      /// Gets the list of color values used when the value of <see cref="PaletteType"/> is 
      /// <see cref="WicPaletteType.Custom"/>.
      /// </summary>
      public List<PaletteColor> Colors => _colors;

      internal void ApplyTo(GrapeCity.Documents.DX.WIC.Palette palette)
      {
        // Predefined types are rebuilt from the type and HasAlpha alone, so Colors is ignored. For
        // Custom, only Colors is used and HasAlpha is ignored.
        if (_paletteType != WicPaletteType.Custom)
        {
          palette.Initialize(_paletteType, _hasAlpha);
          return;
        }

        // Copied into an array so the colors can be pinned for the native call.
        PaletteColor[] arr = _colors.ToArray();

        unsafe
        {
          fixed (void* w = arr)
          {
            palette.Initialize(new IntPtr(w), arr.Length);
          }
        }
      }
    }
  }
}
