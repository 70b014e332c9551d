/*
 * Caches DirectWrite font faces by Font.InnerID and creates each one lazily by writing the whole
 * font to a byte array and loading it through a FontCollectionLoader. The factory is disposed with
 * the cache only when the cache created it itself. A reference counter lets several users share
 * one cache: AddRef counts a user, and ReleaseReference disposes the cache once the counter
 * reports the last release. Clear drops the cached faces but keeps the loader and the factory.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Imaging.Windows.Localization;
using GrapeCity.Documents.Devices;
using DWriteFactory = GrapeCity.Documents.DX.DirectWrite.Factory1;
using DWriteFontFace = GrapeCity.Documents.DX.DirectWrite.FontFace;
using GrapeCity.Documents.DX;
using GrapeCity.Documents.Text;
using System.ComponentModel;
using DWriteFactoryType = GrapeCity.Documents.DX.DirectWrite.FactoryType;
using RefCounter = GrapeCity.Documents.OpenType.ReferenceCounter;

namespace GrapeCity.Documents.Imaging.Windows
{
  /// <summary>
  /// このクラスは、<see cref="GcWicBitmap"/>クラスでDirectWrite/Direct2Dに必要なリソースをキャッシュするために使用します。
  /// <see cref="GcWicBitmap"/>クラスのほかのインスタンスと共有することが可能です。
  /// </summary>
  public class FontCache : IDisposable
  {
    /// <summary>
    /// ReleaseReference disposes the cache when Release returns true.
    /// </summary>
    private RefCounter mRefCount;
    private DWriteFactory mDWFactory;
    /// <summary>
    /// True only for the parameterless constructor, so a factory passed in by the caller is never
    /// disposed here.
    /// </summary>
    private readonly bool mDisposeDWFactory;

    private Dictionary<int, DWriteFontFace> mDwFaces;
    private FontCollectionLoader mFontFileLoader;
    private FontWriter mFontWriter;
    /// <summary>
    /// フォントキャッシュのインスタンスをデフォルトのパラメータで作成します。
    /// </summary>
    public FontCache()
    {
      // The check runs before any DirectWrite factory is created.
      if (!GcWicBitmap.GraphicsSupported)
        throw new Exception(Strings.RenderTargetNotSupported);

      // An isolated factory does not share its state with other DirectWrite factories in the
      // process.
      mDWFactory = DWriteFactory.Create(DWriteFactoryType.Isolated);
      mDisposeDWFactory = true;
      init();
    }

    /// <summary>
    /// 指定したDWrite.Factoryを使用し、フォントキャッシュのインスタンスを作成します。
    /// </summary>
    /// <param name="dwFactory">Direct2Dのレンダリング ターゲットなどのリソース作成に使用する<see cref="DWriteFactory"/>を指定します。</param>
    public FontCache(DWriteFactory dwFactory)
    {
      mDWFactory = dwFactory ?? throw new ArgumentNullException("dwFactory");
      init();
    }

    private void init()
    {
      mDwFaces = new Dictionary<int, DWriteFontFace>();
      mRefCount = new RefCounter();
    }

    /// <summary>
    /// このグローバルな<see cref="FontCache"/>の参照カウントをインクリメントします。
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public void AddRef()
    {
      mRefCount.Increment();
    }

    internal void ReleaseReference()
    {
      if (mRefCount.Release()) Dispose();
    }

    /// <summary>
    /// リソースのデストラクタを呼ぶメソッドです。
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// 管理リソース、非管理リソースに対する解放処理を行います。
    /// システムの GC 処理、または Dispose により呼ばれます。
    /// </summary>
    /// <param name="disposing">trueのとき、Disposeメソッドからの呼び出し</param>
    protected virtual void Dispose(bool disposing)
    {

      // Setting mDWFactory to null marks the cache disposed, so repeated calls do nothing, and the
      // finalizer path releases nothing. The loader is disposed before the faces.
      if (disposing && mDWFactory != null)
      {
        DXUtil.Dispose(ref mFontFileLoader);
        foreach (var kv in mDwFaces)
        {
          kv.Value?.Dispose();
        }
        mDwFaces.Clear();

        if (mDisposeDWFactory)
          mDWFactory.Dispose();

        mDWFactory = null;
      }
    }

    /// <summary>
    /// リソースの解放を行うデストラクタです。
    /// </summary>
    ~FontCache()
    {
      Dispose(false);
    }

    /// <summary>
    /// DirectWriteのFactoryを返します。このインスタンスは、<see cref="FontCache"/>クラスのインスタンス内で保持されます。
    /// <see cref="FontCache"/>の破棄を明示的に呼び出して破棄することができます（強制的に DirectWrite/Direct2D リソースが破棄されます）。
    /// </summary>
    public DWriteFactory DWFactory
    {
      get { return mDWFactory; }
    }

    /// <summary>
    /// 指定の<see cref="Font"/>に対応する<see cref="DWriteFontFace"/>を返します。
    /// </summary>
    /// <param name="font">取得する<see cref="DWriteFontFace"/>に対応する<see cref="Font"/>を指定します。</param>
    public DWriteFontFace GetFontFace(Font font)
    {
      // A face cached as null after a failed creation is returned as null, because TryGetValue
      // still succeeds.
      if (!mDwFaces.TryGetValue(font.InnerID, out var face))
      {
        // The loader and the writer are created together on the first miss and live until Dispose.
        if (mFontFileLoader == null)
        {
          mFontFileLoader = new FontCollectionLoader(mDWFactory);
          mFontWriter = new FontWriter();
        }

        // The whole font is written into the in-memory font file that DirectWrite reads.
        var fontBytes = mFontWriter.GlyphsToArray(font, null, 
          FontSubsetFlags.WholeFont);

        // This can be null when DirectWrite rejects the bytes, and it is cached either way.
        face = mFontFileLoader.CreateFontFace(fontBytes);
        mDwFaces.Add(font.InnerID, face);
      }
      return face;
    }
    /// <summary>
    /// 以前作成したフォントキャッシュをクリアします。
    /// </summary>
    public void Clear()
    {
      // Only the faces are released here, while the font collections built for them stay in the
      // loader until Dispose.
      foreach (var kv in mDwFaces)
      {
        kv.Value?.Dispose();
      }
      mDwFaces.Clear();
    }
  }
}
