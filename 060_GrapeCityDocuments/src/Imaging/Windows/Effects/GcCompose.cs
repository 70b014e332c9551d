/*
 * Implements a four-input Direct2D custom pixel-shader effect that combines a main bitmap with an
 * overlay, an optional background and an optional transparency mask. Callers create the effect and
 * then call SetGcComposeProps, which binds the inputs, records each input's area and pixel size,
 * and fills a constant-buffer struct. UpdateProps turns those areas into normalized transforms.
 * Direct2D calls Initialize to load the embedded shader and register this object as the single
 * transform node, then calls SetDrawInfo; after that, UpdateProps, which also runs from
 * PrepareForRender, can upload the constants. The output takes the main area's size, and every
 * input is sampled over the requested output rectangle.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using GrapeCity.Documents.DX;
using GrapeCity.Documents.DX.Direct2D;
using GrapeCity.Documents.Devices;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Drawing;
using DG = GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Imaging.Windows.Effects
{
  [CustomEffect("GrapeCity Compose Effect", "Stylize", "Gc")]
  [CustomEffectInput("Main")]
  [CustomEffectInput("Overlay")]
  [CustomEffectInput("Background")]
  [CustomEffectInput("TransparencyMask")]
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class GcCompose : CallbackBase, ICustomEffect, IDrawTransform
  {
    internal static readonly Guid ShaderId = new Guid(0x12e7c307, 0xde43, 0x486d, 0x95, 0x71, 0x25, 0xfe, 0x42, 0xc0, 0x01, 0x40);
    /// <summary>
    /// Compiled shader filled once by the static constructor and passed to LoadPixelShader in
    /// Initialize; ShaderId is the key it is registered under and later selected by in SetDrawInfo.
    /// </summary>
    private static readonly byte[] ShaderBytecode;

    static GcCompose()
    {
      // Runs once per process before first use, copying the embedded resource into an array sized
      // to the stream length.
      using (var s = BitmapOps.GetResourceStream(typeof(GcCompose).Assembly, "GcCompose.cso"))
      {
        ShaderBytecode = new byte[s.Length];
        s.Read(ShaderBytecode, 0, ShaderBytecode.Length);
      }
    }

    public enum TransparencyMaskType
    {
      Luminosity = 0,
      Alpha = 1
    }

    /// <summary>
    /// Set by SetGcComposeProps; the area's Left and Top become the origin offset in UpdateProps,
    /// and its Width and Height become the output size.
    /// </summary>
    private RectL _mainArea;
    private Size2L _mainSize;

    public RectL MainArea => _mainArea;
    public Size2L MainSize => _mainSize;

    private Area _overlayArea;
    private Size2L _overlaySize;

    public Area OverlayArea => _overlayArea;

    /// <summary>
    /// Places a secondary input over main: Offset is its start in main pixels, and Bounds supplies
    /// its size plus the Left/Top sub-offset that MakeAreaBox normalizes against the input's own
    /// size.
    /// </summary>
    public struct Area
    {
      public static readonly Area Empty = new Area();

      public Point2L Offset;
      public RectL Bounds;
    }

    /// <summary>
    /// Copied whole into the pixel constant buffer by UpdateProps, so field order and field types
    /// decide what the shader reads; the enums and the bool are stored in int fields and exposed
    /// through converting properties.
    /// </summary>
    private struct ShaderConstants
    {
      public DG.BlendMode OverlayBlendMode
      {
        get => (DG.BlendMode)blendMode;
        set => blendMode = (int)value;
      }

      public TransparencyMaskType TransparencyMaskMode
      {
        get => (TransparencyMaskType)transparencyMaskType;
        set => transparencyMaskType = (int)value;
      }
      public InputTransform OverlayTransform;
      public InputTransform BackgroundTransform;
      public InputTransform TransparencyTransform;

      public Point2F originOffset;
      private int blendMode;
      private int transparencyMaskType;
      public ColorF backgroundColor;
      public ColorF transparencyMaskColor;
      private int backgroundSource;
      private int transparencySource;
      private int backgroundModeEx;

      public bool BackgroundModeEx
      {
        get { return backgroundModeEx == 1; }
        set { backgroundModeEx = value ? 1 : 0; }
      }

      public InputSource BackgroundSource
      {
        get => (InputSource)backgroundSource;
        set => backgroundSource = (int)value;
      }

      public InputSource TransparencySource
      {
        get => (InputSource)transparencySource;
        set => transparencySource = (int)value;
      }
    }

    /// <summary>
    /// Per-input mapping built by MakeAreaBox, which explains what each component holds.
    /// </summary>
    private struct InputTransform
    {
      public Point2F SourceMin;
      public Point2F SourceMax;
      public Vector2 Scale;
      public Vector2 Translation;
    }

    private enum InputSource
    {
      None = 0,
      Bitmap = 1,
      Color = 2,
    }

    /// <summary>
    /// Clamps the area to main's pixel bounds and normalizes it to 0..1 as SourceMin and SourceMax.
    /// Scale.X and Scale.Y hold the horizontal scale and offset, and Translation.X and
    /// Translation.Y hold the vertical ones, each relative to areaSize. Example: main 200x100,
    /// Offset (50,20), Bounds 100x40 at Left 10 Top 0, areaSize 400x80 gives rect 50..150 by
    /// 20..60, SourceMin (0.25,0.2), SourceMax (0.75,0.6), Scale (100/400/0.5=0.5, 10/400=0.025),
    /// Translation (40/80/0.4=1.25, 0).
    /// </summary>
    private InputTransform MakeAreaBox(Area area, Size2L areaSize)
    {
      var result = new InputTransform();

      var areaRect = new RectL();
      areaRect.Left = BitmapOps.Clamp(area.Offset.X, 0, _mainSize.Width);
      areaRect.Top = BitmapOps.Clamp(area.Offset.Y, 0, _mainSize.Height);
      areaRect.Right = BitmapOps.Clamp(area.Offset.X + area.Bounds.Width, 0, _mainSize.Width);
      areaRect.Bottom = BitmapOps.Clamp(area.Offset.Y + area.Bounds.Height, 0, _mainSize.Height);

      result.SourceMin = new Point2F((float)areaRect.Left / _mainSize.Width, (float)areaRect.Top / _mainSize.Height);
      result.SourceMax = new Point2F((float)areaRect.Right / _mainSize.Width, (float)areaRect.Bottom / _mainSize.Height);

      result.Scale = new Vector2((float)area.Bounds.Width / areaSize.Width / (result.SourceMax.X - result.SourceMin.X),
        (float)area.Bounds.Left / areaSize.Width);
      result.Translation = new Vector2((float)area.Bounds.Height / areaSize.Height / (result.SourceMax.Y - result.SourceMin.Y),
        (float)area.Bounds.Top / areaSize.Height);

      return result;
    }

    /// <summary>
    /// Configures an effect created for this class. Main and overlay are required and throw
    /// ArgumentNullException when null. When background or mask is missing, main is still bound to
    /// that slot so all four inputs are set, and the Source flag (Bitmap, Color or None) tells the
    /// shader what to use; a bitmap takes precedence over a color. Ends with UpdateProps so the
    /// constants are rebuilt from the new values.
    /// </summary>
    public static void SetGcComposeProps(
      Effect effect,
      Bitmap1 main, RectL mainArea,
      Bitmap1 overlay, Area overlayArea, DG.BlendMode overlayBlendMode,
      Bitmap1 background, ColorF? backgroundColor, Area backgroundArea,
      Bitmap1 transparencyMask, ColorF? transparencyMaskColor, TransparencyMaskType transparencyMaskType,
      Area transparencyMaskArea,
      bool backgroundModeEx)
    {
      // Throws InvalidCastException unless the effect's custom implementation is a GcCompose.
      var instance = (GcCompose)effect.CustomEffect;
      if (main == null)
        throw new ArgumentNullException(nameof(main));
      effect.SetInput(0, main, true);
      instance._mainArea = mainArea;
      instance._mainSize = main.GetPixelSize();

      if (overlay == null)
        throw new ArgumentNullException(nameof(overlay));
      effect.SetInput(1, overlay, true);
      instance._overlayArea = overlayArea;
      instance._overlaySize = overlay.GetPixelSize();
      instance._cbuffer.OverlayBlendMode = overlayBlendMode;

      effect.SetInput(2, background ?? main, true);
      instance._backgroundArea = backgroundArea;
      instance._cbuffer.BackgroundModeEx = backgroundModeEx;
      // Reset first so that no color or size from an earlier call survives when a different source
      // is chosen.
      instance._cbuffer.backgroundColor = ColorF.Empty;
      instance._backgroundSize = Size2L.Empty;
      if (background != null)
      {
        instance._backgroundSize = background.GetPixelSize();
        instance._cbuffer.BackgroundSource = InputSource.Bitmap;
      }
      else if (backgroundColor != null)
      {
        instance._cbuffer.backgroundColor = backgroundColor.Value;
        instance._cbuffer.BackgroundSource = InputSource.Color;
      }
      else
      {
        instance._cbuffer.BackgroundSource = InputSource.None;
      }

      effect.SetInput(3, transparencyMask ?? main, true);
      instance._transparencyMaskArea = transparencyMaskArea;
      instance._cbuffer.TransparencyMaskMode = transparencyMaskType;
      instance._cbuffer.transparencyMaskColor = ColorF.Empty;
      instance._transparencyMaskSize = Size2L.Empty;
      if (transparencyMask != null)
      {
        instance._transparencyMaskSize = transparencyMask.GetPixelSize();
        instance._cbuffer.TransparencySource = InputSource.Bitmap;
      }
      else if (transparencyMaskColor != null)
      {
        instance._cbuffer.transparencyMaskColor = transparencyMaskColor.Value;
        instance._cbuffer.TransparencySource = InputSource.Color;
      }
      else
      {
        instance._cbuffer.TransparencySource = InputSource.None;
      }

      instance.UpdateProps();
    }

    private Size2L _backgroundSize;
    private Area _backgroundArea;
    private Size2L _transparencyMaskSize;
    private Area _transparencyMaskArea;

    private ShaderConstants _cbuffer;
    private DrawInformation _drawInfo;

    /// <summary>
    /// Rebuilds the derived constants from the stored areas and sizes. The background and mask
    /// transforms are only recomputed when they have a source; otherwise the earlier values stay in
    /// the buffer. Until SetDrawInfo has run, _drawInfo is null and nothing is uploaded;
    /// PrepareForRender repeats the work before rendering.
    /// </summary>
    private void UpdateProps()
    {
      // Example: main 200x100 with area Left 50, Top 20 gives (0.25, 0.2).
      _cbuffer.originOffset = new Point2F(
        (float)_mainArea.Left / _mainSize.Width, //main.x
        (float)_mainArea.Top / _mainSize.Height); //main.y

      _cbuffer.OverlayTransform = MakeAreaBox(_overlayArea, _overlaySize);
      if (_cbuffer.BackgroundSource != InputSource.None)
      {
        _cbuffer.BackgroundTransform = MakeAreaBox(_backgroundArea, _backgroundSize);
      }

      if (_cbuffer.TransparencySource != InputSource.None)
      {
        _cbuffer.TransparencyTransform = MakeAreaBox(_transparencyMaskArea, _transparencyMaskSize);
      }

      _drawInfo?.SetPixelConstantBuffer(ref _cbuffer);
    }

    /// <summary>
    /// Releases the draw information only on explicit disposal and clears the field, so any later
    /// UpdateProps skips the upload.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && _drawInfo != null)
      {
        _drawInfo.Dispose();
        _drawInfo = null;
      }
      base.Dispose(disposing);
    }

    #region ICustomEffect

    /// <summary>
    /// Registers the bytecode under ShaderId and makes this object the only node of the effect's
    /// transform graph, so this class also serves as the draw transform.
    /// </summary>
    void ICustomEffect.Initialize(EffectContext effectContext, TransformGraph transformGraph)
    {
      effectContext.LoadPixelShader(ShaderId, ShaderBytecode);
      transformGraph.SetSingleTransformNode(this);
    }

    void ICustomEffect.PrepareForRender(ChangeType changeType)
    {
      UpdateProps();
    }

    /// <summary>
    /// The graph is fixed once in Initialize, so requests to rebuild it are answered with
    /// NotImplemented.
    /// </summary>
    int ICustomEffect.SetGraph(TransformGraph transformGraph)
    {
      return HResult.NotImplemented.Code;
    }

    #endregion

    #region IDrawTransform

    /// <summary>
    /// Keeps drawInfo for later constant uploads, selects the shader by ShaderId, and gives each of
    /// the four inputs linear min/mag filtering with point mip sampling.
    /// </summary>
    void IDrawTransform.SetDrawInfo(DrawInformation drawInfo)
    {
      _drawInfo = drawInfo;
      drawInfo.SetPixelShader(ShaderId, PixelOptions.None);
      drawInfo.SetInputDescription(0, new InputDescription(Filter.MinMagLinearMipPoint, 1));
      drawInfo.SetInputDescription(1, new InputDescription(Filter.MinMagLinearMipPoint, 1));
      drawInfo.SetInputDescription(2, new InputDescription(Filter.MinMagLinearMipPoint, 1));
      drawInfo.SetInputDescription(3, new InputDescription(Filter.MinMagLinearMipPoint, 1));
    }

    /// <summary>
    /// The output always starts at the origin with the main area's width and height, whatever the
    /// input rectangles are; no part is reported as opaque.
    /// </summary>
    RectL ITransform.MapInputRectsToOutputRect(RectL[] inputRects, RectL[] inputOpaqueSubRects, out RectL outputOpaqueSubRect)
    {
      outputOpaqueSubRect = RectL.Empty;
      return new RectL(0, 0, _mainArea.Width, _mainArea.Height);
    }

    /// <summary>
    /// Every input is requested over exactly the output rectangle.
    /// </summary>
    void ITransform.MapOutputRectToInputRects(RectL outputRect, RectL[] inputRects)
    {
      inputRects[0] = outputRect;
      inputRects[1] = outputRect;
      inputRects[2] = outputRect;
      inputRects[3] = outputRect;
    }

    /// <summary>
    /// An invalid region of any input maps to the same region of the output.
    /// </summary>
    RectL ITransform.MapInvalidRect(int inputIndex, RectL invalidInputRect)
    {
      return invalidInputRect;
    }

    /// <summary>
    /// Must match the four CustomEffectInput attributes and the input slots 0 to 3 used in
    /// SetGcComposeProps and SetDrawInfo.
    /// </summary>
    int ITransformNode.GetInputCount()
    {
      return 4;
    }

    #endregion
  }
}
