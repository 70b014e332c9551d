/*
 * Loads fonts held as byte arrays into DirectWrite by acting as both its font collection loader
 * and its font file loader. CreateFontFace stores each buffer as a FontFileStream at the next list
 * index, writes that index as a 4-byte key, and builds a font collection from it. While building
 * it, DirectWrite calls CreateEnumeratorFromKey, and the FontFileEnumerator turns the key into a
 * FontFile that DirectWrite resolves back to the stored stream through CreateStreamFromKey.
 * Streams, keys, enumerators and collections stay in the lists until Dispose, which also
 * unregisters the loader from the factory.
 */
using GrapeCity.Documents.DX;
using GrapeCity.Documents.DX.DirectWrite;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using DWFT = GrapeCity.Documents.DX.DirectWrite;

namespace GrapeCity.Documents.Devices
{
  internal class FontCollectionLoader : CallbackBase, IFontCollectionLoader, IFontFileLoader
  {
    DWFT.Factory mFactory;

    /// <summary>
    /// The index of a stream in this list is the integer key that both the collection key and the
    /// file key carry, so entries are only removed in Dispose.
    /// </summary>
    List<FontFileStream> mFontFileStreams = new List<FontFileStream>();
    List<FontFileEnumerator> mFontFileEnumerators = new List<FontFileEnumerator>();
    List<DataStream> mFontFileReferenceKeys = new List<DataStream>();
    List<DWFT.FontCollection> mFontCollections = new List<DWFT.FontCollection>();

    public FontCollectionLoader(DWFT.Factory factory)
    {
      mFactory = factory;
    }

    public DWFT.FontFace CreateFontFace(byte[] buffer)
    {
      // The key is the count before the add, so the first buffer gets key 0 and the second gets
      // key 1.
      int fontCollectionKey = mFontFileStreams.Count;
      mFontFileStreams.Add(new FontFileStream(buffer));

      // A 4-byte buffer holds the single int key, and it is rewound after the write so the
      // collection is created from its start.
      DataStream fontCollectionKeyStream = new DataStream(4, true, true);
      fontCollectionKeyStream.Write(fontCollectionKey);
      fontCollectionKeyStream.Position = 0;

      // Registration happens only on the first call, when the key is 0, and every later call
      // reuses it.
      if (fontCollectionKey == 0)
      {
        mFactory.RegisterFontFileLoader(this);
        mFactory.RegisterFontCollectionLoader(this);
      }

      // Creating the collection is what makes DirectWrite call back into CreateEnumeratorFromKey
      // with this key.
      var fontCollection = DWFT.FontCollection.Create(
        mFactory,
        this,
        fontCollectionKeyStream);

      mFontFileReferenceKeys.Add(fontCollectionKeyStream);
      mFontCollections.Add(fontCollection);

      DWFT.FontFace fontFace = null;
      // A COMException while taking the first family and the first font is swallowed, so the
      // result is null when DirectWrite can't make a face from the buffer, and the collection
      // stays in the list anyway.
      try
      {
        using (DWFT.FontFamily fontFamily = fontCollection.GetFontFamily(0))
        using (DWFT.Font font = fontFamily.GetFont(0))
          fontFace = font.CreateFontFace();
      }
      catch (COMException)
      {
      }

      return fontFace;
    }

    protected override void Dispose(bool disposing)
    {
      // A non-empty key list means CreateFontFace has run, which is the only place the loaders are
      // registered, and the factory pointer check skips unregistering when the native factory is
      // already gone.
      if (disposing && mFontFileReferenceKeys.Count > 0)
      {
        if (mFactory.NativePointer != IntPtr.Zero)
        {
          mFactory.UnregisterFontCollectionLoader(this);
          mFactory.UnregisterFontFileLoader(this);
        }

        foreach (var l in mFontFileEnumerators)
        {
          l.Dispose();
        }
        mFontFileEnumerators.Clear();

        foreach (var v in mFontCollections)
        {
          v.Dispose();
        }
        mFontCollections.Clear();

        foreach (var v in mFontFileReferenceKeys)
        {
          v.Dispose();
        }
        mFontFileReferenceKeys.Clear();

        foreach (var v in mFontFileStreams)
        {
          v.Dispose();
        }
        mFontFileStreams.Clear();
      }
      base.Dispose(disposing);
    }

    #region IFontCollectionLoader implementation

    /// <summary>
    /// DirectWrite passes the collection key written by CreateFontFace, and each enumerator is kept
    /// so that Dispose can release it.
    /// </summary>
    IFontFileEnumerator IFontCollectionLoader.CreateEnumeratorFromKey(
      DWFT.Factory factory,
      DataPointer fontCollectionKey
      )
    {
      FontFileEnumerator fontFileEnumerator = new FontFileEnumerator(
      factory,
      this,
      fontCollectionKey);

      mFontFileEnumerators.Add(fontFileEnumerator);

      return fontFileEnumerator;
    }

    #endregion

    #region IFontFileLoader implementation

    IFontFileStream IFontFileLoader.CreateStreamFromKey(DataPointer fontFileReferenceKey)
    {
      // The first 4 bytes of the file reference key are read as the list index, so a key written
      // as 1 returns the second stored stream.
      int key = DXUtil.Read<int>(fontFileReferenceKey.Pointer);
      return this.mFontFileStreams[key];
    }

    #endregion
  }
}
