using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace GrapeCity.Documents.Imaging.Windows.Localization
{
  internal static class Strings
  {
    private static ResourceManager resourceManager;
    private static CultureInfo resourceCulture;

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static ResourceManager Resources
    {
      get
      {
        if (Strings.resourceManager == null)
          Strings.resourceManager = new ResourceManager("GrapeCity.Documents.Imaging.Windows.Localization.Strings", typeof (Strings).Assembly);
        return Strings.resourceManager;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static CultureInfo Culture
    {
      get
      {
        return Strings.resourceCulture;
      }
      set
      {
        Strings.resourceCulture = value;
      }
    }

    internal static string DestImageRequired
    {
      get
      {
        return Strings.Resources.GetString(nameof (DestImageRequired), Strings.resourceCulture);
      }
    }

    internal static string FigureAlreadyStarted
    {
      get
      {
        return Strings.Resources.GetString(nameof (FigureAlreadyStarted), Strings.resourceCulture);
      }
    }

    internal static string GraphicsExists
    {
      get
      {
        return Strings.Resources.GetString(nameof (GraphicsExists), Strings.resourceCulture);
      }
    }

    internal static string IncorrectDestRect
    {
      get
      {
        return Strings.Resources.GetString(nameof (IncorrectDestRect), Strings.resourceCulture);
      }
    }

    internal static string IncorrectSourceArraySize
    {
      get
      {
        return Strings.Resources.GetString(nameof (IncorrectSourceArraySize), Strings.resourceCulture);
      }
    }

    internal static string IncorrectSourceRect
    {
      get
      {
        return Strings.Resources.GetString(nameof (IncorrectSourceRect), Strings.resourceCulture);
      }
    }

    internal static string Jpeg2kNotSupported
    {
      get
      {
        return Strings.Resources.GetString(nameof (Jpeg2kNotSupported), Strings.resourceCulture);
      }
    }

    internal static string WebPNotSupported
    {
      get
      {
        return Strings.Resources.GetString(nameof (WebPNotSupported), Strings.resourceCulture);
      }
    }

    internal static string LostObject
    {
      get
      {
        return Strings.Resources.GetString(nameof (LostObject), Strings.resourceCulture);
      }
    }

    internal static string NeedSeekForTiffReader
    {
      get
      {
        return Strings.Resources.GetString(nameof (NeedSeekForTiffReader), Strings.resourceCulture);
      }
    }

    internal static string NoFilePathSpecified
    {
      get
      {
        return Strings.Resources.GetString(nameof (NoFilePathSpecified), Strings.resourceCulture);
      }
    }

    internal static string NoEncoderForFormat
    {
      get
      {
        return Strings.Resources.GetString(nameof (NoEncoderForFormat), Strings.resourceCulture);
      }
    }

    internal static string NoGuidForUnknown
    {
      get
      {
        return Strings.Resources.GetString(nameof (NoGuidForUnknown), Strings.resourceCulture);
      }
    }

    internal static string NotSupportedOnClosedPath
    {
      get
      {
        return Strings.Resources.GetString(nameof (NotSupportedOnClosedPath), Strings.resourceCulture);
      }
    }

    internal static string PaletteColorToString
    {
      get
      {
        return Strings.Resources.GetString(nameof (PaletteColorToString), Strings.resourceCulture);
      }
    }

    internal static string PixelFormatsDontMatch
    {
      get
      {
        return Strings.Resources.GetString(nameof (PixelFormatsDontMatch), Strings.resourceCulture);
      }
    }

    internal static string PremultipliedRequired
    {
      get
      {
        return Strings.Resources.GetString(nameof (PremultipliedRequired), Strings.resourceCulture);
      }
    }

    internal static string RenderTargetNotSupported
    {
      get
      {
        return Strings.Resources.GetString(nameof (RenderTargetNotSupported), Strings.resourceCulture);
      }
    }

    internal static string RenderTargetRequired
    {
      get
      {
        return Strings.Resources.GetString(nameof (RenderTargetRequired), Strings.resourceCulture);
      }
    }

    internal static string ResolutionIsFixedTo96Dpi
    {
      get
      {
        return Strings.Resources.GetString(nameof (ResolutionIsFixedTo96Dpi), Strings.resourceCulture);
      }
    }

    internal static string SourceBitmapDisposed
    {
      get
      {
        return Strings.Resources.GetString(nameof (SourceBitmapDisposed), Strings.resourceCulture);
      }
    }

    internal static string SourceImageRequired
    {
      get
      {
        return Strings.Resources.GetString(nameof (SourceImageRequired), Strings.resourceCulture);
      }
    }

    internal static string TooManyGraphics
    {
      get
      {
        return Strings.Resources.GetString(nameof (TooManyGraphics), Strings.resourceCulture);
      }
    }

    internal static string UnrecognizedBrush
    {
      get
      {
        return Strings.Resources.GetString(nameof (UnrecognizedBrush), Strings.resourceCulture);
      }
    }

    internal static string WicImageRequired
    {
      get
      {
        return Strings.Resources.GetString(nameof (WicImageRequired), Strings.resourceCulture);
      }
    }

    internal static string WicNotAvailable
    {
      get
      {
        return Strings.Resources.GetString(nameof (WicNotAvailable), Strings.resourceCulture);
      }
    }

    internal static string WrongExportPixelFormat
    {
      get
      {
        return Strings.Resources.GetString(nameof (WrongExportPixelFormat), Strings.resourceCulture);
      }
    }

    internal static string WrongExportXOffset
    {
      get
      {
        return Strings.Resources.GetString(nameof (WrongExportXOffset), Strings.resourceCulture);
      }
    }

    internal static string WrongImportXOffset
    {
      get
      {
        return Strings.Resources.GetString(nameof (WrongImportXOffset), Strings.resourceCulture);
      }
    }

    internal static string WrongJpegQuality
    {
      get
      {
        return Strings.Resources.GetString(nameof (WrongJpegQuality), Strings.resourceCulture);
      }
    }

    internal static string WrongDrawingPixelFormat
    {
      get
      {
        return Strings.Resources.GetString(nameof (WrongDrawingPixelFormat), Strings.resourceCulture);
      }
    }

    internal static string XYWHToString
    {
      get
      {
        return Strings.Resources.GetString(nameof (XYWHToString), Strings.resourceCulture);
      }
    }

    internal static string ZeroImageSize
    {
      get
      {
        return Strings.Resources.GetString(nameof (ZeroImageSize), Strings.resourceCulture);
      }
    }

    internal static string D2DNotAvailable
    {
      get
      {
        return Strings.Resources.GetString(nameof (D2DNotAvailable), Strings.resourceCulture);
      }
    }

    internal static string D2DImageRequired
    {
      get
      {
        return Strings.Resources.GetString(nameof (D2DImageRequired), Strings.resourceCulture);
      }
    }
  }
}
