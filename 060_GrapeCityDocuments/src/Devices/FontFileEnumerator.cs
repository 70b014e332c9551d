/*
 * Walks a DirectWrite font collection key in 4-byte steps and creates one FontFile per step. Each
 * file's reference key is those 4 bytes and its loader is the file loader given at construction,
 * so DirectWrite later asks that loader for the matching stream.
 */
using GrapeCity.Documents.DX;
using GrapeCity.Documents.DX.DirectWrite;
using DWFT = GrapeCity.Documents.DX.DirectWrite;

namespace GrapeCity.Documents.Devices
{
  internal class FontFileEnumerator : CallbackBase, IFontFileEnumerator
  {
    DWFT.Factory mFactory;
    IFontFileLoader mFontFileLoader;

    DataStream mFontCollectionKey;
    FontFile mCurrentFontFile;

    public FontFileEnumerator(
        DWFT.Factory factory,
        IFontFileLoader fontFileLoader,
        DataPointer fontCollectionKey)
    {
      mFactory = factory;
      mFontFileLoader = fontFileLoader;

      // Wraps the key memory as a readable, non-writable stream, and its position marks how much
      // of the key has been used.
      mFontCollectionKey = new DataStream(
        fontCollectionKey.Pointer,
        fontCollectionKey.Size,
        true,
        false);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        DXUtil.Dispose(ref mCurrentFontFile);
        mFontCollectionKey.Dispose();
      }
      base.Dispose(disposing);
    }

    FontFile IFontFileEnumerator.CurrentFontFile
    {
      get
      {
        // The reference is added because the caller takes its own reference under COM rules.
        mCurrentFontFile.AddReference();
        return mCurrentFontFile;
      }
    }

    bool IFontFileEnumerator.MoveNext()
    {
      // With the 4-byte key from FontCollectionLoader, the first call creates one file and the
      // second returns false, so each collection holds a single file.
      var b = mFontCollectionKey.RemainingLength != 0;
      if (b)
      {
        if (mCurrentFontFile != null)
          mCurrentFontFile.Dispose();
        mCurrentFontFile = FontFile.Create(
            mFactory,
            mFontCollectionKey.PositionPointer,
            4,
            mFontFileLoader);

        mFontCollectionKey.Position += 4;
      }
      return b;
    }
  }
}
