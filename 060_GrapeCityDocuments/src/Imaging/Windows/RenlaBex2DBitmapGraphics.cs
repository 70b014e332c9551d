/*
 * Draws onto a RenlaBex2DBitmap through its Direct2D device context and adds blend modes,
 * transparency groups and soft masks to the base GallaNixGraphics. When a non-normal blend mode, a
 * backdrop or a mask is set, BeginCompose sends drawing to an off-screen layer, and EndCompose
 * runs the GcCompose effect to merge the layer, backdrop and mask with the current native bitmap
 * into a second bitmap that is then swapped in. Switching targets requires ending and restarting
 * the Direct2D draw, so every pushed clip is tracked with its transform and is popped before each
 * EndDraw and pushed again afterwards. Transparency groups are child bitmaps whose graphics object
 * stays inside a draw session; Composite and CreateTransparencyMask end that session while they
 * read its pixels.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Documents.DX;
using GrapeCity.Documents.DX.Direct2D;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Devices;
using GrapeCity.Documents.Imaging.Windows.Effects;
using EditorBrowsableAttribute=System.ComponentModel.EditorBrowsableAttribute;
using EditorBrowsableState=System.ComponentModel.EditorBrowsableState;

#nullable enable

namespace GrapeCity.Documents.Imaging.Windows
{
  /// <summary>
  ///   出力先が<see cref="RenlaBex2DBitmap"/>のクラスです。
  /// </summary>
  public class RenlaBex2DBitmapGraphics : GallaNixGraphics
  {
    public readonly RenlaBex2DBitmap Bitmap;

    /// <summary>
    /// True between BeginDraw and EndDraw; it rejects a wrong call order and lets Dispose close a
    /// session that is still open.
    /// </summary>
    internal bool IsDrawing; 

    /// <summary>
    /// Full-size bitmap that the compose effect renders into, created on first use; after each
    /// compose it trades places with Bitmap.nativeBitmap, so the two buffers alternate.
    /// </summary>
    private Bitmap1? composeOutput; 

    private BlendMode blendMode = BlendMode.Normal; 

    /// <summary>
    /// Full-size off-screen target that receives drawing while composing; created on first use and
    /// cleared to transparent each time.
    /// </summary>
    private Bitmap1? layerBitmap; 

    /// <summary>
    /// Copy of the parent's pixels for non-isolated groups; an isolated knockout group uses
    /// backdropColor instead.
    /// </summary>
    private Bitmap1? backdropBitmap; 

    private ColorF? backdropColor; 

    private RectL backdropBounds; 

    private Bitmap1? maskBitmap; 

    /// <summary>
    /// Width and height of the mask's bounds; maskOffset holds their position.
    /// </summary>
    private Size2L maskSize; 

    private Point2L maskOffset; 

    private TransparencyMaskType maskType; 

    private Effect? composeEffect; 

    /// <summary>
    /// Clips currently pushed on the device context, in push order, each paired with the transform
    /// in force when it was pushed.
    /// </summary>
    private readonly List<LayerTransform> activeClips = new(); 

    /// <summary>
    /// Last-in first-out stack of the regions added by PushTransparencyLayer.
    /// </summary>
    private readonly List<ClipRegionBase> transparencyLayers = new();

    private readonly CustomEffectFactory composeEffectFactory; 

    /// <summary>
    /// Set through ref by RegisterEffect; when true, Dispose unregisters GcCompose.
    /// </summary>
    private readonly bool effectRegistered; 

    /// <summary>
    /// Set only when BeginCompose actually redirected drawing, so EndCompose does nothing after a
    /// skipped BeginCompose.
    /// </summary>
    private bool isComposing; 

    private bool nonIsolated;

    /// <summary>
    /// Targets the bitmap's native bitmap. A clear color is applied inside its own BeginDraw and
    /// EndDraw pair, so construction leaves no draw session open.
    /// </summary>
    internal RenlaBex2DBitmapGraphics(RenlaBex2DBitmap bitmap, Color? clearColor)
      : base(null, bitmap.D2DFactory, null, bitmap.FontCache, null, bitmap.GlyphPathCache, false)
    {
      Bitmap = bitmap;
      m_RenderTarget = bitmap.deviceContext;
      m_Brush = bitmap.deviceContext.CreateSolidColorBrush(ColorF.Black);
      composeEffectFactory = Factory.RegisterEffect<GcCompose>(ref effectRegistered);

      bitmap.deviceContext.SetTarget(bitmap.nativeBitmap);

      if (clearColor != null)
      {
        bitmap.deviceContext.BeginDraw();
        bitmap.deviceContext.Clear(new ColorF(clearColor.Value));
        bitmap.deviceContext.EndDraw();
      }
    }   

    /// <summary>
    /// Matches by reference and returns -1 when the region is not tracked.
    /// </summary>
    private int IndexOfClip(ClipRegionBase clipRegion)
    {
      for (int i = 0; i < activeClips.Count; i++)
      {
        if (activeClips[i].Clip == clipRegion) return i;
      }

      return -1;
    }   

    /// <summary>
    /// Pops the innermost clip first, the reverse of push order. Detach calls the base RemoveClip,
    /// so the activeClips entries stay for later re-pushing.
    /// </summary>
    private void DetachClips()
    {
      for (int i = activeClips.Count - 1; i >= 0; i--)
      {
        activeClips[i].Clip.Detach(this);
      }
    }

    /// <summary>
    /// Re-pushes the clips in their original order, setting each one's saved transform first so its
    /// geometry lands where it was. This leaves the context on the last clip's transform, so
    /// callers save and restore their own transform.
    /// </summary>
    private void AttachClips()
    {
      for (int i = 0; i < activeClips.Count; i++)
      {
        LayerTransform cr = activeClips[i];
        Bitmap.deviceContext.SetTransform(cr.Transform);
        cr.Clip.Attach(this);
      }
    }

    /// <summary>
    /// Returns at once for normal blending with no backdrop and no mask, so plain drawing goes
    /// straight to the bitmap.
    /// </summary>
    private void BeginCompose()
    {
      if (blendMode == BlendMode.Normal && backdropBitmap == null && backdropColor == null && maskBitmap == null) return;
      isComposing = true;

      if (layerBitmap == null)
      {
        layerBitmap = Bitmap1.Create(Bitmap.deviceContext, new Size2L(Bitmap.PixelWidth, Bitmap.PixelHeight), Bitmap.bitmapProperties);
      }
      
      DetachClips();
      Bitmap.deviceContext.EndDraw();

      Bitmap.deviceContext.SetTarget(layerBitmap);
      Bitmap.deviceContext.BeginDraw();
      // Clearing happens before the clips are pushed again, so the whole layer becomes transparent
      // and not only the clipped area.
      Bitmap.deviceContext.Clear(new ColorF(0x00000000u));

      Matrix3x2 oldTransform = Bitmap.deviceContext.GetTransform();
      AttachClips();
      Bitmap.deviceContext.SetTransform(oldTransform);
    }

    /// <summary>
    /// Sets up GcCompose with the current native bitmap as destination, the layer as source, the
    /// backdrop bitmap or color and the mask. It renders the result into composeOutput, pushes the
    /// clips again and swaps the result in.
    /// </summary>
    private void EndCompose()
    {
      if (!isComposing) return;

      isComposing = false;

      if (composeOutput == null)
      {
        composeOutput = Bitmap1.Create(Bitmap.deviceContext, new Size2L(Bitmap.PixelWidth, Bitmap.PixelHeight), Bitmap.bitmapProperties);
      }
      
      if (composeEffect == null)
      {
        composeEffect = Effect.CreateCustom<GcCompose>(Bitmap.deviceContext);
        composeEffect.CustomEffect = composeEffectFactory.CustomEffect!;
      }

      // The clips must be popped before EndDraw closes the session on the layer.
      DetachClips();
      Bitmap.deviceContext.EndDraw();
      GcCompose.SetGcComposeProps(composeEffect, 
        Bitmap.nativeBitmap, new RectL(0, 0, Bitmap.PixelWidth, Bitmap.PixelHeight),
        layerBitmap, new GcCompose.Area()
        {
          Bounds = new RectL(0, 0, Bitmap.PixelWidth, Bitmap.PixelHeight),
          Offset = Point2L.Empty
        }, blendMode, backdropBitmap, backdropColor,
        new GcCompose.Area()
        {
          Bounds = backdropBounds,
          Offset = Point2L.Empty
        },
        maskBitmap, null,
        maskType == TransparencyMaskType.Alpha? GcCompose.TransparencyMaskType.Alpha : GcCompose.TransparencyMaskType.Luminosity,
        new GcCompose.Area()
        {
          Bounds = new RectL(0, 0, maskSize.Width, maskSize.Height),
          Offset = maskOffset
        }, 
        nonIsolated);
      
      Bitmap.deviceContext.SetTarget(composeOutput);
      Matrix3x2 oldTransform = Bitmap.deviceContext.GetTransform();
      // An identity transform maps the effect output pixel for pixel onto composeOutput.
      Bitmap.deviceContext.SetTransform(Matrix3x2.Identity);
      Bitmap.deviceContext.BeginDraw();
      Bitmap.deviceContext.Clear(new ColorF(0x00000000u));
      Bitmap.deviceContext.DrawImage(composeEffect);
      AttachClips();
      Bitmap.deviceContext.SetTransform(oldTransform);
      // composeOutput, which is already the context target, becomes the native bitmap; the
      // previous native bitmap is reused as the next compose output.
      OpenType.BitFlags.Swap(ref Bitmap.nativeBitmap, ref composeOutput);
    }

    /// <summary>
    ///   リソースを解放します。
    /// </summary>
    /// <param name="disposing"><see langword="true"/>の場合、すべてのリソースを解放します。</param>
    protected override void Dispose(bool disposing)
    {
      // Any open session is ended first so its clips are popped before the brush, bitmaps and
      // effect are released.
      if (disposing)
      {
        if (IsDrawing) EndDraw();

        if (Bitmap != null) Bitmap.activeGraphics = null;

        DXUtil.Dispose(ref m_Brush);
        DXUtil.Dispose(ref layerBitmap);
        DXUtil.Dispose(ref composeOutput);
        DXUtil.Dispose(ref backdropBitmap);
        DXUtil.Dispose(ref composeEffect);

        if (effectRegistered) Factory.UnregisterEffect<GcCompose>();

        if (Bitmap != null) Bitmap.activeGraphics = null;
      }

      base.Dispose(disposing);
    }

    /// <summary>
    ///   ブレンドモードを取得します。
    /// </summary>
    /// <returns>ブレンドモード。</returns>
    protected override BlendMode GetBlendMode()
    {
      return blendMode;
    }

    /// <summary>
    ///   ブレンドモードを設定します。
    /// </summary>
    /// <param name="value">ブレンドモード。</param>
    protected override void SetBlendMode(BlendMode value)
    {
      blendMode = value;
    }

    /// <summary>
    ///   クリッピング領域を作成します。
    /// </summary>
    /// <param name="graphicsPath">パス。</param>
    /// <returns></returns>
    protected override IClipRegion InternalCreateClipRegion(IPath graphicsPath)
    {
      return new PathClipLayer(graphicsPath);
    }

    /// <summary>
    ///   クリッピング領域を作成します。
    /// </summary>
    /// <param name="bounds">矩形。</param>
    /// <returns></returns>
    protected override IClipRegion InternalCreateClipRegion(RectangleF bounds)
    {
      return new TransparencyLayerClip(bounds, 1.0f);
    }

    /// <summary>
    ///   描画前の処理を実行します。
    /// </summary>
    protected override void BeforeDrawAction()
    {
      BeginCompose();
    }

    /// <summary>
    ///   描画後の処理を実行します。
    /// </summary>
    protected override void AfterDrawAction()
    {
      EndCompose();
    }

    /// <summary>
    ///   サーフェスでサポートされている機能を取得します。
    /// </summary>
    public override GcGraphicsFeatures Features
    {
      get
      {
        return GcGraphicsFeatures.SupportsTransparencyGroups | GcGraphicsFeatures.SupportsBlendMode;
      }
    }

    /// <summary>
    ///   出力先のDPIを取得します。
    /// </summary>
    public override float? SurfaceResolution
    {
      get
      {
        return Resolution;
      }
    }

    /// <summary>
    ///   描画を開始します。
    /// </summary>
    /// <exception cref="InvalidOperationException">既に<see cref="BeginDraw"/>メソッドが呼ばれています。</exception>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void BeginDraw()
    {
      // Throws if a session is already open. Clips are pushed again after BeginDraw because they
      // were popped by the previous EndDraw; the transform is saved around AttachClips because
      // that call changes it.
      if (IsDrawing) throw new InvalidOperationException();
      IsDrawing = true;

      Bitmap.deviceContext.BeginDraw();

      Matrix3x2 transform = Bitmap.deviceContext.GetTransform();
      AttachClips();
      Bitmap.deviceContext.SetTransform(transform);
    }

    /// <summary>
    ///   描画を終了します。
    /// </summary>
    /// <exception cref="InvalidOperationException">よって<see cref="BeginDraw"/>メソッドが呼ばれていません。</exception>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void EndDraw()
    {
      if (!IsDrawing) throw new InvalidOperationException();
      IsDrawing = false;

      // Pops the clips before EndDraw; activeClips keeps its entries, so the next BeginDraw can
      // restore them.
      DetachClips();
      Bitmap.deviceContext.EndDraw();
    }

    /// <summary>
    ///   ブレンドモードがサポートされているかどうか判定します。
    /// </summary>
    /// <param name="blendMode">ブレンドモード。</param>
    /// <returns><see langword="true"/>の場合、サポートされています。</returns>
    public override bool IsBlendModeSupported(BlendMode blendMode)
    {
      return true;
    }

    /// <summary>
    ///   トランスパレンシー グループを作成します。
    /// </summary>
    /// <param name="size">サイズ。</param>
    /// <param name="isolated">分離されている場合、<see langword="true"/>。</param>
    /// <param name="knockout">抜けている場合、<see langword="true"/>。</param>
    /// <param name="pdfSoftMask">PDFのソフトマスクの場合、<see langword="true"/>。</param>
    /// <returns>トランスパレンシー グループ。</returns>
    public override IGcTransparencyGroup CreateTransparencyGroup(Rectangle size, bool isolated, bool knockout, bool pdfSoftMask)
    {
      // The child bitmap shares the device, factory, font cache and glyph cache. Its graphics
      // object starts cleared to transparent and is left inside a draw session.
      var bmp = new RenlaBex2DBitmap(Bitmap.D2DDevice, Bitmap.D2DFactory);
      bmp.CreateImage(size.Width, size.Height, Bitmap.bitmapProperties);
      bmp.SetFontCache(_fontCache);
      bmp.GlyphPathCache = Bitmap.GlyphPathCache;

      var g2b = new RenlaBex2DBitmapGraphics(bmp, Color.FromArgb(0));
      bmp.activeGraphics = g2b;

      // A PDF soft mask is always treated as isolated.
      if (pdfSoftMask) isolated = true;

      if (knockout)
      {
        // Knockout groups have three outcomes: isolated ones get a transparent backdrop color,
        // non-isolated ones get a copy of the parent's pixels, and both get backdropBounds of the
        // group size.
        if (isolated)
        {
          g2b.backdropColor = new ColorF(0x00000000u);
        }
        else
        {
          g2b.backdropBitmap = Bitmap1.Create(bmp.deviceContext, new Size2L(size.Width, size.Height), bmp.bitmapProperties);
          // Ends this object's session so pending drawing reaches the native bitmap before it is
          // copied, then resumes the session.
          EndDraw();
          g2b.backdropBitmap.CopyFromBitmap(Bitmap.nativeBitmap, new RectL(size));
          BeginDraw();
        }

        g2b.backdropBounds = new RectL(0, 0, size.Width, size.Height);
      }
      else if (!isolated)
      {
        g2b.backdropBitmap = Bitmap1.Create(bmp.deviceContext, new Size2L(size.Width, size.Height), bmp.bitmapProperties);
        EndDraw();
        g2b.backdropBitmap.CopyFromBitmap(Bitmap.nativeBitmap, new RectL(size));
        BeginDraw();
        g2b.nonIsolated = true;
        g2b.backdropBounds = new RectL(0, 0, size.Width, size.Height);
      }

      g2b.SetInterpolationMode(GetInterpolationMode());

      // The returned bitmap is the group; its graphics object is drawing until Composite or
      // CreateTransparencyMask ends the session.
      g2b.BeginDraw();
      return bmp;
    }

    /// <summary>
    ///   保持されたトランスパレンシーグループを出力先に重ね合わせます。
    /// </summary>
    /// <param name="srcLayer">コピー元。</param>
    /// <param name="srcBounds">コピー元の矩形。</param>
    /// <param name="dstPosition">コピー先の位置。</param>
    /// <param name="alpha">アルファ値。</param>
    public override void Composite(IGcTransparencyGroup srcLayer, Rectangle srcBounds, Point dstPosition, float? alpha)
    {
      // srcLayer must be a bitmap from CreateTransparencyGroup; ending its session flushes the
      // group's drawing before it is read.
      var bmp = (RenlaBex2DBitmap)srcLayer;
      bmp.Graphics.EndDraw();

      var transform = Transform;
      // With an identity transform, dstPosition is in device pixels; the caller's transform is
      // restored afterwards.
      Transform = System.Numerics.Matrix3x2.Identity;
      // The compose pair is called directly, so the current blend mode and mask apply to the
      // group's pixels as they are drawn.
      BeginCompose();

      // A null alpha draws at full opacity 1.0.
      var mode = NearestNeighborMode? BitmapInterpolationMode.NearestNeighbor : BitmapInterpolationMode.Linear;
      m_RenderTarget.DrawBitmap(bmp.nativeBitmap, new RectF(dstPosition.X, dstPosition.Y, srcBounds.Width, srcBounds.Height), 
        alpha == null? 1.0f: alpha.Value, mode, new RectF(srcBounds));

      EndCompose();
      Transform = transform;
      bmp.Graphics.BeginDraw();
    }

    /// <summary>
    ///   マスクを設定します。
    /// </summary>
    /// <param name="nativeMask">マスク。</param>
    public override void SetTransparencyMask(object? nativeMask)
    {
      // The object must come from CreateTransparencyMask. Null clears only the mask; the bitmap is
      // referenced rather than copied and stays owned by the TransparencyMask.
      var mask = (TransparencyMask?)nativeMask;
      if (mask == null)
      {
        maskBitmap = null;
        return;
      }

      maskBitmap = mask.MaskBitmap;
      // For MaskBounds (10, 20, 100, 50), maskOffset becomes (10, 20) and maskSize becomes 100×50,
      // which EndCompose passes as area bounds (0, 0, 100, 50) at offset (10, 20).
      maskOffset = new Point2L(mask.MaskBounds.X, mask.MaskBounds.Y);
      maskSize = new Size2L(mask.MaskBounds.Width, mask.MaskBounds.Height);
      maskType = mask.MaskType;
    }

    /// <summary>
    ///   マスクを作成します。
    /// </summary>
    /// <param name="layer">レイヤ。</param>
    /// <param name="maskType">タイプ。</param>
    /// <param name="maskBounds">マスクの矩形。</param>
    /// <param name="filter">フィルター。</param>
    /// <returns>マスク。</returns>
    public override unsafe object? CreateTransparencyMask(IGcTransparencyGroup layer, TransparencyMaskType maskType, 
      Rectangle maskBounds, IGcTransparencyMaskFilter? filter)
    {
      // The mask is a pixel copy of the whole layer; maskBounds and maskType are only stored with
      // it.
      var bmp = (RenlaBex2DBitmap)layer;

      var pw = bmp.PixelWidth;
      var ph = bmp.PixelHeight;

      // filterが設定されていたら、それを適用する。

      var mask = Bitmap1.Create(Bitmap.deviceContext, new Size2L(pw, ph), bmp.bitmapProperties);

      bmp.Graphics.EndDraw();

      if (filter!=null)
      {
        // With a filter, the pixels go through a CPU-readable staging bitmap so their bytes can be
        // rewritten in memory.
        var props = new BitmapProperties1(mask.GetPixelFormat(),
          bmp.bitmapProperties.DpiX, bmp.bitmapProperties.DpiY, BitmapOptions.CannotDraw | BitmapOptions.CpuRead);

        using var tmp = Bitmap1.Create(bmp.deviceContext, new Size2L(pw, ph), props);
        tmp.CopyFromBitmap(bmp.nativeBitmap, new RectL(0,0,pw,ph));
        var mapRect = tmp.Map(MapOptions.Read);
        
        // Offset 3 addresses the fourth byte of each 4-byte pixel, which the loop passes through
        // the filter as alpha.
        byte* ptr = (byte*)mapRect.DataPointer + 3;
        for (int y = 0; y < ph; y++, ptr+=mapRect.Pitch)
        {
          // The inner loop runs across the full Pitch; with pw 3 and a Pitch of 16, it visits row
          // offsets 3, 7, 11 and 15.
          var end = ptr + mapRect.Pitch;
          for (byte* px = ptr; px<end; px+=4)
          {
            *px = filter.FilterAlphaValue(*px);
          }
        }

        tmp.Unmap();
        // The filtered staging pixels become the mask content.
        mask.CopyFromBitmap(tmp, new RectL(0, 0, pw, ph));
      }
      else
      {
        mask.CopyFromBitmap(bmp.nativeBitmap, new RectL(0,0,pw,ph));
      }

      bmp.Graphics.BeginDraw();

      return new TransparencyMask 
      {
        MaskBitmap = mask,
        MaskBounds = maskBounds,
        MaskType = maskType
      };
    }

    /// <summary>
    ///   描画のクリッピング領域として設定された方形領域をスタックに格納します。
    /// </summary>
    /// <param name="contentBounds">内容の矩形。</param>
    /// <param name="opacity">不透明度。</param>
    public override void PushTransparencyLayer(RectangleF? contentBounds, float opacity)
    {
      // Records the region on the local stack so that PopTransparencyLayer removes exactly this
      // region later.
      CheckDisposed();
      var region = new TransparencyLayerClip(contentBounds, opacity);

      transparencyLayers.Add(region);
      InternalSetClip(region);
    }

    /// <summary>
    ///   <see cref="PushTransparencyLayer"/>で作成されたクリッピング領域を破棄し、
    ///   直一つ前に描画のクリッピング領域として設定されていた領域に戻します。
    /// </summary>
    public override void PopTransparencyLayer()
    {
      int c = transparencyLayers.Count;
      // Popping an empty stack does nothing.
      if (c < 1) return;
      
      var region = transparencyLayers[c - 1];
      transparencyLayers.RemoveAt(c - 1);

      InternalRemoveClip(region);
    }

    /// <summary>
    /// Holds the mask bitmap. Dispose releases it; the finalizer path releases nothing.
    /// </summary>
    private class TransparencyMask : IDisposable
    {
      public Bitmap1? MaskBitmap;
      public TransparencyMaskType MaskType;
      public Rectangle MaskBounds;

      ~TransparencyMask()
      {
        Release(false);
      }

      protected void Release(bool disposing)
      {
        if (!disposing) return;
        DXUtil.Dispose(ref MaskBitmap);
      }

      public void Dispose()
      {
        Release(true);
        GC.SuppressFinalize(this);
      }
    }

    /// <summary>
    /// Attach and Detach push and pop the clip on the device context without changing activeClips,
    /// unlike ApplyClip and RemoveClip.
    /// </summary>
    private interface IGraphicsAttachable : IClipRegion
    {
      void Attach(RenlaBex2DBitmapGraphics graphics);
      void Detach(RenlaBex2DBitmapGraphics graphics);
    }

    /// <summary>
    /// Pairs a clip with the transform in force when it was applied, so AttachClips can restore
    /// that transform when re-pushing the clip.
    /// </summary>
    private class LayerTransform
    {
      public readonly IGraphicsAttachable Clip;
      public readonly Matrix3x2 Transform;

      public LayerTransform(IGraphicsAttachable region, Matrix3x2 transform)
      {
        Clip = region;
        Transform = transform;
      }
    }

    /// <summary>
    /// ApplyClip and RemoveClip add or remove the activeClips entry; Attach and Detach call the
    /// base versions to skip that bookkeeping.
    /// </summary>
    private protected class TransparencyLayerClip : RectangleClipRegion, IGraphicsAttachable, IClipRegion
    {
      public TransparencyLayerClip(RectangleF? originalContentBounds, float opacity) : base(originalContentBounds, opacity) {}

      public void Attach(RenlaBex2DBitmapGraphics graphics)
      {
        base.ApplyClip(graphics);
      }
      public void Detach(RenlaBex2DBitmapGraphics graphics)
      {
        base.RemoveClip(graphics);
      }

      public override void ApplyClip(GallaNixGraphics graphics)
      {
        base.ApplyClip(graphics);
        var g2b = (RenlaBex2DBitmapGraphics)graphics;
        g2b.activeClips.Add(new LayerTransform(this, g2b.Bitmap.deviceContext.GetTransform()));
      }

      public override void RemoveClip(GallaNixGraphics graphics)
      {
        base.RemoveClip(graphics);

        var g2b = (RenlaBex2DBitmapGraphics)graphics;
        int index = g2b.IndexOfClip(this);
        // A negative index means the clip was not tracked, so nothing is removed.
        if (index >= 0) g2b.activeClips.RemoveAt(index);
      }
    }
    
    /// <summary>
    /// Works the same way as TransparencyLayerClip, but for a path-shaped clip.
    /// </summary>
    private protected class PathClipLayer : PathClipRegion, IGraphicsAttachable, IClipRegion
    {
      public PathClipLayer(IPath path) : base(path) {}

      public void Attach(RenlaBex2DBitmapGraphics graphics)
      {
        base.ApplyClip(graphics);
      }

      public void Detach(RenlaBex2DBitmapGraphics graphics)
      {
        base.RemoveClip(graphics);
      }

      public override void ApplyClip(GallaNixGraphics graphics)
      {
        base.ApplyClip(graphics);
        var g2b = (RenlaBex2DBitmapGraphics)graphics;
        g2b.activeClips.Add(new LayerTransform(this, g2b.Bitmap.deviceContext.GetTransform()));
      }

      public override void RemoveClip(GallaNixGraphics graphics)
      {
        base.RemoveClip(graphics);
        
        var g2b = (RenlaBex2DBitmapGraphics)graphics;
        int index = g2b.IndexOfClip(this);
        if (index >= 0) g2b.activeClips.RemoveAt(index);
      }
    }
  }
}
