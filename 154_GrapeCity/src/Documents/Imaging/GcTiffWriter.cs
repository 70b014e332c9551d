/*
 * Encodes bitmaps into a multi-page TIFF stream, one image file directory per AppendFrame call,
 * for bilevel, grayscale, 4-bit and 8-bit indexed, and GcBitmap RGB or RGBA sources. Each
 * AppendFrame overload first calls WriteFrameHeader, which writes the 8-byte file header for the
 * first frame and clears the shared _frameTags list. It then adds directory entries to that list,
 * writes the pixel data as strips or tiles through one of the compression helpers, and calls
 * FixFrameOffset. FixFrameOffset writes the entries' out-of-line values, seeks back so the
 * previous next-directory field points at the new directory, and writes the sorted directory
 * followed by a zero link. Strip and tile offsets are read from the writer's length just before
 * each piece is written, so pieces reach the stream strictly in order, and the stream must allow
 * seeking.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using GrapeCity.Documents.Imaging.Exif;
using GrapeCity.Documents.Imaging.Localization;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Imaging
{
    /// <summary>Encoder for saving multi-page Tagged Image File Format (TIFF) files.</summary>
    internal class GcTiffWriter : IDisposable
    {
        /// <summary>
        /// Buffered writer over the output stream; every frame, colour table and directory goes
        /// through it. Dispose sets it to null, which is what IsDisposed reports. Several
        /// compression paths temporarily replace its BaseStream and must restore it before the next
        /// piece is written.
        /// </summary>
        BufferWriter _writer;
        /// <summary>
        /// Settings used when an AppendFrame call passes null; if this is null as well,
        /// TiffFrameSettings.Default is used.
        /// </summary>
        TiffFrameSettings _frameSettings;
        /// <summary>
        /// True for the path constructor and whatever the caller passed otherwise. Dispose closes
        /// the stream only when this is set and merely flushes it otherwise.
        /// </summary>
        readonly bool _ownsStream;
        /// <summary>
        /// Set by the first WriteFrameHeader call so that the 8-byte file header is written once
        /// per writer. Later frames are linked through the trailing offset field of the previous
        /// directory instead.
        /// </summary>
        bool _headerWritten;
        /// <summary>
        /// Directory entries of the frame being built. WriteFrameHeader clears the list,
        /// AppendFrame and its helpers add to it in any order, and FixFrameOffset sorts and writes
        /// it, so frames cannot be built concurrently on one writer.
        /// </summary>
        readonly List<IfdEntry> _frameTags = new List<IfdEntry>();

        /// <summary>Initializes a new instance of the <see cref="GcTiffWriter"/> class.</summary>
        /// <param name="filePath">A string that represents the path and file name for the output TIFF file.</param>
        /// <param name="bigEndian">
        /// <see langword="true"/> to indicate that the values of multi-byte TIFF elements
        /// are stored in big-endian byte order; <see langword="false"/> to indicate that they
        /// are stored in little-endian byte order.
        /// </param>
        public GcTiffWriter(string filePath, bool bigEndian = false)
        {
            // FileMode.Create replaces any existing file at the path. Random access suits this
            // writer, which seeks back into already written data to link each frame's directory.
            var stream = new FileStream(filePath, FileMode.Create, FileAccess.Write,
                FileShare.None, 4096, FileOptions.RandomAccess);
            _writer = new BufferWriter(stream, bigEndian);
            // The writer created the file stream itself, so Dispose must close it.
            _ownsStream = true;
        }

        /// <summary>Initializes a new instance of the <see cref="GcTiffWriter"/> class.</summary>
        /// <param name="stream">The output stream.</param>
        /// <param name="ownStream">
        /// <see langword="true"/> to dispose the output stream when this object is disposed;
        /// <see langword="false"/> to remain the output stream untouched when this object is disposed
        /// but simply Flush it.</param>
        /// <param name="bigEndian">
        /// <see langword="true"/> to indicate that the values of multi-byte TIFF elements
        /// are stored in big-endian byte order; <see langword="false"/> to indicate that they
        /// are stored in little-endian byte order.
        /// </param>
        public GcTiffWriter(Stream stream, bool ownStream = false, bool bigEndian = false)
        {
            if (stream == null)
                throw new ArgumentNullException(nameof(stream));
            // Seeking is required because FixFrameOffset rewinds to the position returned by
            // WriteFrameHeader to link each new directory. A stream that cannot seek or write is
            // rejected before anything is written to it.
            if (!stream.CanSeek || !stream.CanWrite)
                throw new Exception(Strings.NeedSeekForTiffWriter);
            _writer = new BufferWriter(stream, bigEndian);
            // With ownStream false, Dispose leaves the stream open and only flushes it, so the
            // caller can go on using it afterwards.
            _ownsStream = ownStream;
        }

        /// <summary>Closes the writing stream and releases the resources allocated by this instance.</summary>
        public void Dispose()
        {
            // The null check makes repeated Dispose calls harmless: the first call clears _writer,
            // so later calls skip both Dispose(true) and SuppressFinalize.
            if (_writer != null)
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }

        ~GcTiffWriter()
        {
            // With disposing false the method does nothing, so the finalizer never touches the
            // writer or the stream, which may already have been finalized themselves.
            Dispose(false);
        }

        /// <summary>Closes the underlying stream.</summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The field is cleared before the stream is released, so IsDisposed turns true and
                // a second Dispose returns early even if disposing or flushing the stream throws.
                var w = _writer;
                _writer = null;
                var s = w.BaseStream;
                // An owned stream is disposed; a caller's stream is only flushed so that
                // everything written reaches it while it stays open.
                if (_ownsStream)
                    s.Dispose();
                else
                    s.Flush();
                w.Dispose();
            }
        }

        /// <summary>Determines whether this TIFF encoder instance is disposed.</summary>
        public bool IsDisposed => _writer == null;

        /// <summary>Default settings for frame data added to a GcTiffWriter.</summary>
        public TiffFrameSettings DefaultFrameSettings
        {
            // Plain storage. The value is read by each AppendFrame call whose frameSettings is
            // null, so changing it affects only frames appended afterwards.
            get => _frameSettings;
            set => _frameSettings = value;
        }

        /// <summary>
        /// Adds a bilevel (black and white) TIFF frame to the output file using the specified settings.
        /// </summary>
        /// <param name="bitmap">A <see cref="BilevelBitmap"/> object used as a frame data.</param>
        /// <param name="frameSettings">The settings to use this frame saved. If <paramref name="frameSettings"/>
        /// is <see langword="null"/>, <see cref="DefaultFrameSettings"/> will be used; in case
        /// of <see cref="DefaultFrameSettings"/> being <see langword="null"/> as well, default
        /// new TiffFrameSettings instance will be used.</param>
        public unsafe void AppendFrame(BilevelBitmap bitmap, TiffFrameSettings frameSettings = null)
        {
            // Writes one bilevel frame: the link from the previous frame, metadata tags, then
            // strips (when TileWidth or TileHeight is 0) or tiles, each compressed with the
            // resolved scheme, and finally the directory through FixFrameOffset. The CCITT and fax
            // schemes are handled only in this overload; the other overloads reach their throwing
            // default case for them.
            if (bitmap == null)
                throw new ArgumentNullException(nameof(bitmap));
            // Settings fall back from the argument to DefaultFrameSettings to
            // TiffFrameSettings.Default, the first non-null one being used.
            if (frameSettings == null)
                frameSettings = _frameSettings ?? TiffFrameSettings.Default;

            // prepare
            var frameOffset = WriteFrameHeader();
            // A bitmap with an Exif profile works on a copy of the settings, because
            // AppendExifProfile overwrites orientation, white point, chromaticities and text
            // fields from the profile. The caller's settings object and the shared default stay
            // unchanged.
            if (bitmap.ExifProfile != null)
            {
                frameSettings = new TiffFrameSettings(frameSettings);
                AppendExifProfile(bitmap.ExifProfile, frameSettings);
            }
            // always set default values for frame
            AppendFrameSettings(frameSettings);

            // primary data
            var width = bitmap.PixelWidth;
            var height = bitmap.PixelHeight;
            // Treated as the byte length of one packed row: strip sizes are rc * scanLineLength,
            // and the tiled layout divides it by the tile width in bytes.
            var scanLineLength = bitmap.ScanLineLength;
            var tags = _frameTags;

            // Entries are added in no particular order; FixFrameOffset sorts the list by tag
            // before writing the directory.
            tags.Add(new IntegerIfdEntry(ExifTagId.ImageLength, height));
            tags.Add(new IntegerIfdEntry(ExifTagId.ImageWidth, width));
            tags.Add(new ShortIfdEntry(ExifTagId.ResolutionUnit, 2)); // inches
            tags.Add(new FloatIfdEntry(ExifTagId.XResolution, bitmap.DpiX));
            tags.Add(new FloatIfdEntry(ExifTagId.YResolution, bitmap.DpiY));
            AppendImageSettings(frameSettings);
            // Tracks the FillOrder written for this frame. It sets the bit order of BitWriter2 for
            // the CCITT and LZW encoders and decides whether the Deflate and PackBits paths wrap
            // the output stream.
            bool lowerBitsFirst = false;
            if (!frameSettings.LowerBitsFirst)
                tags.Add(new ShortIfdEntry(ExifTagId.FillOrder, 1)); // regular order
            else
            {
                tags.Add(new ShortIfdEntry(ExifTagId.FillOrder, 2)); // lower bits first
                lowerBitsFirst = true;
            }
            // DontCare resolves to Deflate, and the resolved value is what the Compression tag
            // records, so the tag and the encoding chosen in the switches below agree.
            var compressionScheme = frameSettings.Compression;
            if (compressionScheme == TiffCompression.DontCare)
                compressionScheme = TiffCompression.Deflate;
            tags.Add(new ShortIfdEntry(ExifTagId.Compression, (int)compressionScheme));

            // precompute data for compression
            var writer = _writer;
            // Only the bit-oriented encoders need a BitWriter2 over the shared writer. LZW also
            // gets a 4096-slot code table, allocated once per frame and reused for every strip or
            // tile because WriteLzwData clears the slots it used before returning.
            LzwTableEntry[] lzwTable = null;
            BitWriter2 bitWriter = null;
            if (compressionScheme == TiffCompression.CCITT_1D ||
                compressionScheme == TiffCompression.Group_3_Fax ||
                compressionScheme == TiffCompression.Group_4_Fax)
            {
                bitWriter = new BitWriter2(writer, lowerBitsFirst);
            }
            else if (compressionScheme == TiffCompression.LZW)
            {
                lzwTable = new LzwTableEntry[4096];
                bitWriter = new BitWriter2(writer, lowerBitsFirst);
            }

            // setup output format
            bool convert = false;
            int tileWidth = frameSettings.TileWidth;
            int tileHeight = frameSettings.TileHeight;
            // A zero tile width or height selects strips; tiles are written only when both are
            // non-zero.
            if (tileWidth == 0 || tileHeight == 0) // create stripped
            {
                // pick proper byte direction according to compression
                if (compressionScheme != TiffCompression.NoCompression)
                {
                    // For any compressed scheme, a low-bit-first bitmap is cloned and the clone's
                    // LowerBitsFirst set to false. For uncompressed output the clone's flag is set
                    // to the FillOrder just written instead. convert records that the clone
                    // belongs to this method, which disposes it at the end.
                    if (bitmap.LowerBitsFirst)
                    {
                        bitmap = bitmap.Clone(false, false);
                        bitmap.LowerBitsFirst = false;
                        convert = true;
                    }
                }
                else
                {
                    if (bitmap.LowerBitsFirst != lowerBitsFirst)
                    {
                        bitmap = bitmap.Clone(false, false);
                        bitmap.LowerBitsFirst = lowerBitsFirst;
                        convert = true;
                    }
                }

                // Picks rows per strip so that a strip holds roughly 64 KB or less. With
                // scanLineLength 300 and height 1000, 300000 >> 16 is 4, so rows is 1000 / 5 =
                // 200, giving five strips of 60000 bytes. The + 1 keeps the divisor non-zero, and
                // for small images rows equals height, so a single strip is written.
                int rows = height / ((scanLineLength * height >> 16) + 1);
                // rows falls to 0 only when the divisor exceeds height, which happens for very
                // long rows; one row per strip is the floor.
                if (rows == 0)
                    rows = 1;
                tags.Add(new IntegerIfdEntry(ExifTagId.RowsPerStrip, rows));
                byte[] rowData = null;
                bool differencing = false;
                // Predictor 2 is written only for Deflate and LZW; for other schemes the
                // Differencing setting has no effect. rowData is a scratch copy because
                // DifferenceBits works in place and must not alter the bitmap's pixels.
                if (frameSettings.Differencing)
                {
                    if (compressionScheme == TiffCompression.Deflate || compressionScheme == TiffCompression.LZW)
                    {
                        tags.Add(new ShortIfdEntry(ExifTagId.Predictor, 2));
                        rowData = new byte[rows * scanLineLength];
                        differencing = true;
                    }
                }

                // offsets is first the strip count, rounded up, and then becomes the index of the
                // last strip, which the loop uses to detect the shorter final strip. With height
                // 1001 and rows 200 there are six strips, and the last holds 1001 - 1000 = 1 row.
                int offsets = (height + rows - 1) / rows;
                var dataSizes = new int[offsets];
                var dataOffsets = new uint[offsets];
                offsets--;
                for (int strip = 0; strip <= offsets; strip++)
                {
                    byte* rowBits = bitmap.c(rows * strip);
                    // rc is the row count of this strip; only the last strip may be shorter than
                    // rows.
                    int rc = (strip != offsets) ? rows : (height - rows * strip);
                    // byteCount starts as the raw strip size. Every compressed case replaces it
                    // with the number of bytes actually written, while NoCompression keeps it.
                    int byteCount = rc * scanLineLength;

                    // compress the strip
                    uint dataOfs = writer.Length;
                    // dataOfs, the writer's Length before anything of this strip is written,
                    // becomes the strip offset. Deflate streams straight to BaseStream, so its
                    // size is the growth of Length. The other cases gather output in the writer's
                    // buffer after Reset and read Position after CopyToStream as the size.
                    switch (compressionScheme)
                    {
                        case TiffCompression.Deflate:
                            // With low-bit-first fill order, the base stream is wrapped in a
                            // BufferedWriteStream for this strip. The block after compression
                            // restores the inner stream and closes only the wrapper. Both halves
                            // must stay paired, or later strips and the directory would go through
                            // the wrapper.
                            if (lowerBitsFirst)
                                writer.BaseStream = new BufferedWriteStream(writer.BaseStream);
                            if (!differencing)
                            {
                                WriteCompressedData(rowBits, byteCount, writer);
                            }
                            else
                            {
                                // rowData is pinned while the strip is copied into it, differenced
                                // bit by bit along each row of width pixels, and compressed; the
                                // bitmap itself is left untouched.
                                fixed (byte* lineStart = rowData)
                                {
                                    Buffer.MemoryCopy(rowBits, lineStart, byteCount, byteCount);
                                    DifferenceBits(lineStart, rc, width);
                                    WriteCompressedData(lineStart, byteCount, writer);
                                }
                            }

                            if (lowerBitsFirst)
                            {
                                Stream wrapper = writer.BaseStream;
                                writer.BaseStream = ((BufferedWriteStream)wrapper).BaseStream;
                                wrapper.Close();
                            }

                            // The size includes the two-byte zlib header and the four-byte
                            // checksum that WriteCompressedData adds around the deflate data.
                            byteCount = (int)(writer.Length - dataOfs);
                            break;

                        case TiffCompression.LZW:
                            // Reset empties the writer's buffer, so the Position read after
                            // CopyToStream counts only the LZW codes of this strip, which are
                            // emitted through bitWriter.
                            writer.Reset();
                            if (!differencing)
                            {
                                WriteLzwData(rowBits, byteCount, bitWriter, lzwTable);
                            }
                            else
                            {
                                fixed (byte* lineStart = rowData)
                                {
                                    Buffer.MemoryCopy(rowBits, lineStart, byteCount, byteCount);
                                    DifferenceBits(lineStart, rc, width);
                                    WriteLzwData(lineStart, byteCount, bitWriter, lzwTable);
                                }
                            }

                            writer.CopyToStream();
                            byteCount = writer.Position;
                            break;

                        case TiffCompression.PackBits:
                            writer.Reset();
                            // PackBits gathers its bytes in the buffer. Under low-bit-first order
                            // the stream is wrapped around CopyToStream and unwrapped right after,
                            // as in the Deflate case.
                            if (lowerBitsFirst)
                                writer.BaseStream = new BufferedWriteStream(writer.BaseStream);

                            PackBitsData(rowBits, rc, scanLineLength, writer);
                            writer.CopyToStream();
                            if (lowerBitsFirst)
                            {
                                Stream wrapper = writer.BaseStream;
                                writer.BaseStream = ((BufferedWriteStream)wrapper).BaseStream;
                                wrapper.Close();
                            }

                            byteCount = writer.Position;
                            break;

                        case TiffCompression.NoCompression:
                            writer.Reset();
                            // Uncompressed strips are copied as they are; byteCount keeps its raw
                            // value rc * scanLineLength.
                            writer.WriteBytesFromPointer(rowBits, byteCount);
                            writer.CopyToStream();
                            break;

                        case TiffCompression.CCITT_1D:
                            writer.Reset();
                            // The CCITT encoders receive the strip's row count and the width in
                            // pixels, not bytes; they step through the source rows at (width + 7)
                            // >> 3 bytes each.
                            EncodeCcitt1D(rowBits, bitWriter, rc, width);
                            writer.CopyToStream();
                            byteCount = writer.Position;
                            break;

                        case TiffCompression.Group_3_Fax:
                            writer.Reset();
                            EncodeGroup3Fax(rowBits, bitWriter, rc, width);
                            writer.CopyToStream();
                            byteCount = writer.Position;
                            break;

                        case TiffCompression.Group_4_Fax:
                            writer.Reset();
                            EncodeGroup4Fax(rowBits, bitWriter, rc, width);
                            writer.CopyToStream();
                            byteCount = writer.Position;
                            break;

                        // Reached only for values other than the seven schemes handled above;
                        // DontCare never gets here because it was resolved earlier.
                        default:
                            throw new Exception(Strings.WrongTiffCompression);
                    }
                    dataOffsets[strip] = dataOfs;
                    // dataSizes keeps the unpadded size; the padding byte written next is not
                    // counted.
                    dataSizes[strip] = byteCount;

                    // each strip stored at word-aligned position
                    if ((byteCount & 1) != 0)
                        writer.WriteZeroByte();
                }

                // One offset and one byte count per strip, in strip order.
                tags.Add(new IntArrayIfdEntry(ExifTagId.StripByteCounts, dataSizes));
                tags.Add(new UIntArrayIfdEntry(ExifTagId.StripOffsets, dataOffsets));
            }
            else // create tiled
            {
                // In the tiled layout the predictor flag is settled the same way, but no row
                // buffer is needed: each tile is packed into its own tilePack buffer and
                // differenced there in place.
                bool differencing = false;
                if (frameSettings.Differencing)
                {
                    if (compressionScheme == TiffCompression.Deflate || compressionScheme == TiffCompression.LZW)
                    {
                        tags.Add(new ShortIfdEntry(ExifTagId.Predictor, 2));
                        differencing = true;
                    }
                }

                // pick proper byte direction
                bool passBits = false;
                // Instead of cloning the bitmap, passBits is set under the same rules as the strip
                // path, and every packed tile then goes through PixelOps.fs in tilePack before it
                // is compressed.
                if (compressionScheme != TiffCompression.NoCompression)
                {
                    if (bitmap.LowerBitsFirst)
                        passBits = true;
                }
                else
                {
                    if (bitmap.LowerBitsFirst != lowerBitsFirst)
                        passBits = true;
                }

                // The tags are written before tileWidth is converted below, so the TileWidth tag
                // holds pixels.
                tags.Add(new IntegerIfdEntry(ExifTagId.TileWidth, tileWidth));
                tags.Add(new IntegerIfdEntry(ExifTagId.TileLength, tileHeight));

                // From here tileWidth counts bytes, eight pixels each: a 256-pixel tile is 32
                // bytes wide. Tiles across come from scanLineLength in the same unit; for example,
                // 100 bytes per row with 32-byte tiles and 300 rows with 256-row tiles give 4 * 2
                // = 8 tiles.
                tileWidth >>= 3;
                int tiles = ((scanLineLength + tileWidth - 1) / tileWidth) * ((height + tileHeight - 1) / tileHeight);
                var dataSizes = new int[tiles];
                var dataOffsets = new uint[tiles];
                // Every tile, including partial ones at the right and bottom edges, is packed into
                // the full tileWidth * tileHeight bytes, and that is its raw size.
                int tileSize = tileWidth * tileHeight;
                var tilePack = new byte[tileSize];
                fixed (byte* tilePackPtr = tilePack)
                {
                    // The reader is given the bitmap data, its row length and height, and tilePack
                    // as destination. The loop compresses tilePack after each PredictTiles call
                    // with false, and any differencing for these tiles is applied afterwards by
                    // DifferenceBits.
                    var reader = new TilePredictor(bitmap.t, scanLineLength, height, tilePackPtr, tileWidth, tileHeight);
                    for (int tile = 0; tile < tiles; tile++)
                    {
                        reader.PredictTiles(false);
                        if (passBits)
                            PixelOps.fs(tilePackPtr, tileSize);

                        int byteCount = tileSize;

                        // compress the tile
                        uint dataOfs = writer.Length;
                        switch (compressionScheme)
                        {
                            case TiffCompression.Deflate:
                                if (lowerBitsFirst)
                                    writer.BaseStream = new BufferedWriteStream(writer.BaseStream);
                                // tileWidth << 3 turns the byte width back into pixels, the unit
                                // that DifferenceBits and the CCITT encoders take.
                                if (differencing)
                                    DifferenceBits(tilePackPtr, tileHeight, tileWidth << 3);
                                WriteCompressedData(tilePackPtr, tileSize, writer);
                                if (lowerBitsFirst)
                                {
                                    Stream wrapper = writer.BaseStream;
                                    writer.BaseStream = ((BufferedWriteStream)wrapper).BaseStream;
                                    wrapper.Close();
                                }
                                byteCount = (int)(writer.Length - dataOfs);
                                break;

                            case TiffCompression.LZW:
                                if (differencing)
                                    DifferenceBits(tilePackPtr, tileHeight, tileWidth << 3);
                                writer.Reset();
                                WriteLzwData(tilePackPtr, tileSize, bitWriter, lzwTable);
                                writer.CopyToStream();
                                byteCount = writer.Position;
                                break;

                            case TiffCompression.PackBits:
                                writer.Reset();
                                if (lowerBitsFirst)
                                    writer.BaseStream = new BufferedWriteStream(writer.BaseStream);
                                PackBitsData(tilePackPtr, tileHeight, tileWidth, writer);
                                writer.CopyToStream();
                                if (lowerBitsFirst)
                                {
                                    Stream wrapper = writer.BaseStream;
                                    writer.BaseStream = ((BufferedWriteStream)wrapper).BaseStream;
                                    wrapper.Close();
                                }
                                byteCount = writer.Position;
                                break;

                            case TiffCompression.NoCompression:
                                writer.Reset();
                                writer.WriteBytesFromPointer(tilePackPtr, tileSize);
                                writer.CopyToStream();
                                break;

                            case TiffCompression.CCITT_1D:
                                writer.Reset();
                                EncodeCcitt1D(tilePackPtr, bitWriter, tileHeight, tileWidth << 3);
                                writer.CopyToStream();
                                byteCount = writer.Position;
                                break;

                            case TiffCompression.Group_3_Fax:
                                writer.Reset();
                                EncodeGroup3Fax(tilePackPtr, bitWriter, tileHeight, tileWidth << 3);
                                writer.CopyToStream();
                                byteCount = writer.Position;
                                break;

                            case TiffCompression.Group_4_Fax:
                                writer.Reset();
                                EncodeGroup4Fax(tilePackPtr, bitWriter, tileHeight, tileWidth << 3);
                                writer.CopyToStream();
                                byteCount = writer.Position;
                                break;

                            default:
                                throw new Exception(Strings.WrongTiffCompression);
                        }

                        dataOffsets[tile] = dataOfs;
                        dataSizes[tile] = byteCount;

                        // each tile stored at word-aligned position
                        if ((byteCount & 1) != 0)
                            writer.WriteZeroByte();
                    }
                }

                tags.Add(new IntArrayIfdEntry(ExifTagId.TileByteCounts, dataSizes));
                tags.Add(new LongArrayIfdEntry(ExifTagId.TileOffsets, dataOffsets));
            }
            // fill in
            PhotometricInterpretation photometricTag;
            // TransparencyMask takes precedence over WhiteIsZero; a bitmap with neither flag is
            // written as BlackIsZero.
            if (bitmap.TransparencyMask)
                photometricTag = PhotometricInterpretation.TransparencyMask;
            else if (bitmap.WhiteIsZero)
                photometricTag = PhotometricInterpretation.WhiteIsZero;
            else
                photometricTag = PhotometricInterpretation.BlackIsZero;
            tags.Add(new ShortIfdEntry(ExifTagId.PhotometricInterpretation, (int)photometricTag));

            // Must run after every tag of the frame has been added, because it writes the
            // directory from _frameTags and links it into the file.
            FixFrameOffset(frameOffset);

            // Only the clone made above is disposed; the caller's bitmap is left alone.
            if (convert)
                bitmap.Dispose();
        }

        /// <summary>
        /// Adds a grayscale TIFF frame to the output file using the specified settings.
        /// </summary>
        /// <param name="bitmap">A <see cref="GrayscaleBitmap"/> object used as a frame data.</param>
        /// <param name="frameSettings">The settings to use this frame saved. If <paramref name="frameSettings"/>
        /// is <see langword="null"/>, <see cref="DefaultFrameSettings"/> will be used; in case
        /// of <see cref="DefaultFrameSettings"/> being <see langword="null"/> as well, default
        /// new TiffFrameSettings instance will be used.</param>
        public unsafe void AppendFrame(GrayscaleBitmap bitmap, TiffFrameSettings frameSettings = null)
        {
            // Writes one grayscale frame. The bitmap holds one byte per pixel; BitsPerGrayscale 8
            // writes those bytes directly, and any other depth rescales each pixel into a packed
            // bit cache with UnpackGs or DifferenceAndUnpackGs before compression. Only Deflate,
            // LZW, PackBits and no compression are handled; other schemes reach the throwing
            // default.
            if (bitmap == null)
                throw new ArgumentNullException(nameof(bitmap));
            if (frameSettings == null)
                frameSettings = _frameSettings ?? TiffFrameSettings.Default;

            // prepare
            var frameOffset = WriteFrameHeader();
            if (bitmap.ExifProfile != null)
            {
                frameSettings = new TiffFrameSettings(frameSettings);
                AppendExifProfile(bitmap.ExifProfile, frameSettings);
            }
            // always set default values for frame
            AppendFrameSettings(frameSettings);

            // primary data
            var width = bitmap.PixelWidth;
            var height = bitmap.PixelHeight;
            var tags = _frameTags;
            // Depth of the written samples. It goes into BitsPerSample and decides between the
            // byte path and the bit-cache path below.
            int bitsPerGrayscale = frameSettings.BitsPerGrayscale;
            tags.Add(new ShortIfdEntry(ExifTagId.BitsPerSample, bitsPerGrayscale));
            tags.Add(new IntegerIfdEntry(ExifTagId.ImageLength, height));
            tags.Add(new IntegerIfdEntry(ExifTagId.ImageWidth, width));
            tags.Add(new ShortIfdEntry(ExifTagId.ResolutionUnit, 2)); // inches
            tags.Add(new FloatIfdEntry(ExifTagId.XResolution, bitmap.DpiX));
            tags.Add(new FloatIfdEntry(ExifTagId.YResolution, bitmap.DpiY));
            AppendImageSettings(frameSettings);

            // precompute data for compression
            TiffCompression compressionScheme = frameSettings.Compression;
            if (compressionScheme == TiffCompression.DontCare)
                compressionScheme = TiffCompression.Deflate;
            tags.Add(new ShortIfdEntry(ExifTagId.Compression, (int)compressionScheme));

            var writer = _writer;
            LzwTableEntry[] lzwTable = null;
            BitWriter2 bitWriter = null;
            // BitWriter2 writes high bit first here; grayscale frames carry no FillOrder tag.
            if (compressionScheme == TiffCompression.LZW)
            {
                lzwTable = new LzwTableEntry[4096];
                bitWriter = new BitWriter2(writer, false);
            }

            // setup output format
            int tileWidth = frameSettings.TileWidth;
            int tileHeight = frameSettings.TileHeight;
            if (tileWidth == 0 || tileHeight == 0) // create stripped
            {
                // Rows per strip aim at about 64 KB of packed data: the bit count width * height *
                // bits is rounded up to bytes (+ 7) and divided by 65536 in a single shift of 19.
                // With 1000 x 1000 pixels at 4 bits, 4000007 >> 19 is 7, so rows is 1000 / 8 =
                // 125. The long cast keeps the product from overflowing int.
                int rows = height / ((int)((long)width * height * bitsPerGrayscale + 7L >> (16 + 3)) + 1);
                if (rows == 0)
                    rows = 1;
                tags.Add(new IntegerIfdEntry(ExifTagId.RowsPerStrip, rows));
                byte[] rowData = null;
                bool differencing = false;
                if (frameSettings.Differencing)
                {
                    if (compressionScheme == TiffCompression.Deflate || compressionScheme == TiffCompression.LZW)
                    {
                        tags.Add(new ShortIfdEntry(ExifTagId.Predictor, 2));
                        // row buffer is needed only for 8-bit grayscale
                        if (bitsPerGrayscale == 8)
                            rowData = new byte[rows * width];
                        differencing = true;
                    }
                }

                int offsets = (height + rows - 1) / rows;
                var dataSizes = new int[offsets];
                var dataOffsets = new uint[offsets];
                offsets--;
                // The 8-bit path treats each row as width bytes, so byteCount is rc * width.
                if (bitsPerGrayscale == 8)
                    for (int strip = 0; strip <= offsets; strip++)
                    {
                        byte* rowBits = bitmap.GetRowPointer(rows * strip);
                        int rc = (strip != offsets) ? rows : (height - rows * strip);
                        int byteCount = rc * width;

                        // compress the strip
                        uint dataOfs = writer.Length;
                        switch (compressionScheme)
                        {
                            case TiffCompression.Deflate:
                                if (!differencing)
                                {
                                    WriteCompressedData(rowBits, byteCount, writer);
                                }
                                else
                                {
                                    fixed (byte* lineStart = rowData)
                                    {
                                        // ApplyPredictor writes the row-wise differences into
                                        // rowData and leaves the bitmap untouched; rowData holds
                                        // rows * width bytes, enough for the longest strip.
                                        ApplyPredictor(rowBits, lineStart, rc, width);
                                        WriteCompressedData(lineStart, byteCount, writer);
                                    }
                                }
                                byteCount = (int)(writer.Length - dataOfs);
                                break;

                            case TiffCompression.LZW:
                                writer.Reset();
                                if (!differencing)
                                {
                                    WriteLzwData(rowBits, byteCount, bitWriter, lzwTable);
                                }
                                else
                                {
                                    fixed (byte* lineStart = rowData)
                                    {
                                        ApplyPredictor(rowBits, lineStart, rc, width);
                                        WriteLzwData(lineStart, byteCount, bitWriter, lzwTable);
                                    }
                                }
                                writer.CopyToStream();
                                byteCount = writer.Position;
                                break;

                            case TiffCompression.PackBits:
                                writer.Reset();
                                PackBitsData(rowBits, rc, width, writer);
                                writer.CopyToStream();
                                byteCount = writer.Position;
                                break;

                            case TiffCompression.NoCompression:
                                writer.Reset();
                                writer.WriteBytesFromPointer(rowBits, byteCount);
                                writer.CopyToStream();
                                break;

                            default:
                                throw new Exception(Strings.WrongTiffCompression);
                        }

                        dataOffsets[strip] = dataOfs;
                        dataSizes[strip] = byteCount;

                        // each strip stored at word-aligned position
                        if ((byteCount & 1) != 0)
                            writer.WriteZeroByte();
                    }
                else
                {
                    // For other depths, the 32-bit bitCache holds one packed strip, or one packed
                    // row when PackBits is used, since PackBits is fed a row at a time. With width
                    // 1000, 125 rows and 4 bits, 500000 bits round up to 15625 words.
                    int readSize = width;
                    if (compressionScheme != TiffCompression.PackBits)
                        readSize *= rows;
                    uint[] bitCache = new uint[(int)((long)readSize * bitsPerGrayscale + 31L >> 5)];
                    fixed (uint* bitCachePtr = bitCache)
                    {
                        // BitWriter packs values into bitCache, and pixelData views the same
                        // memory as bytes, so the packed strip is compressed straight from the
                        // cache.
                        var unpacker = new BitWriter(bitCachePtr);
                        byte* pixelData = (byte*)bitCachePtr;
                        for (int strip = 0; strip <= offsets; strip++)
                        {
                            byte* rowBits = bitmap.GetRowPointer(rows * strip);
                            int rc = (strip != offsets) ? rows : (height - rows * strip);
                            readSize = width;
                            if (compressionScheme != TiffCompression.PackBits)
                                readSize *= rc;
                            // readSize becomes this strip's packed byte count, rounded up: 1000
                            // pixels * 125 rows * 4 bits gives 62500 bytes. The last strip uses
                            // its smaller rc.
                            readSize = (int)((long)readSize * bitsPerGrayscale + 7L >> 3);

                            // The cache is reused between strips. Clear is called before every
                            // strip except the first, whose array is freshly allocated and still
                            // zero.
                            if (strip != 0)
                                unpacker.Clear(readSize);
                            // compress the strip
                            uint dataOfs = writer.Length;
                            switch (compressionScheme)
                            {
                                case TiffCompression.Deflate:
                                    if (!differencing)
                                    {
                                        UnpackGs(rowBits, unpacker, bitsPerGrayscale, rc * width);
                                    }
                                    else
                                    {
                                        DifferenceAndUnpackGs(rowBits, unpacker, bitsPerGrayscale, rc, width);
                                    }
                                    // Deflate compresses readSize packed bytes from the cache, and
                                    // readSize is then reused to hold the compressed size.
                                    WriteCompressedData(pixelData, readSize, writer);
                                    readSize = (int)(writer.Length - dataOfs);
                                    break;

                                case TiffCompression.LZW:
                                    if (!differencing)
                                    {
                                        UnpackGs(rowBits, unpacker, bitsPerGrayscale, rc * width);
                                    }
                                    else
                                    {
                                        DifferenceAndUnpackGs(rowBits, unpacker, bitsPerGrayscale, rc, width);
                                    }
                                    writer.Reset();
                                    WriteLzwData(pixelData, readSize, bitWriter, lzwTable);
                                    writer.CopyToStream();
                                    readSize = writer.Position;
                                    break;

                                case TiffCompression.PackBits:
                                    writer.Reset();
                                    // PackBits unpacks and packs one row at a time, so every row
                                    // starts on a byte boundary of its own. readSize is the byte
                                    // count of one packed row, and rowBits steps by width bytes.
                                    for (int row = 0; row < rc; row++)
                                    {
                                        if (row != 0)
                                            unpacker.Clear(readSize);
                                        UnpackGs(rowBits, unpacker, bitsPerGrayscale, width);
                                        PackBitsData(pixelData, 1, readSize, writer);
                                        rowBits += width;
                                    }
                                    writer.CopyToStream();
                                    readSize = writer.Position;
                                    break;

                                case TiffCompression.NoCompression:
                                    UnpackGs(rowBits, unpacker, bitsPerGrayscale, rc * width);
                                    writer.Reset();
                                    writer.WriteBytesFromPointer(pixelData, readSize);
                                    writer.CopyToStream();
                                    break;

                                default:
                                    throw new Exception(Strings.WrongTiffCompression);
                            }

                            dataOffsets[strip] = dataOfs;
                            // On this path readSize carries the stored size into dataSizes; for
                            // NoCompression it is still the packed byte count.
                            dataSizes[strip] = readSize;

                            // each strip stored at word-aligned position
                            if ((readSize & 1) != 0)
                                writer.WriteZeroByte();
                        }
                    }
                }

                tags.Add(new IntArrayIfdEntry(ExifTagId.StripByteCounts, dataSizes));
                tags.Add(new UIntArrayIfdEntry(ExifTagId.StripOffsets, dataOffsets));
            }
            else // create tiled
            {
                bool differencing = false;
                if (frameSettings.Differencing)
                {
                    if (compressionScheme == TiffCompression.Deflate || compressionScheme == TiffCompression.LZW)
                    {
                        tags.Add(new ShortIfdEntry(ExifTagId.Predictor, 2));
                        differencing = true;
                    }
                }

                tags.Add(new IntegerIfdEntry(ExifTagId.TileWidth, tileWidth));
                tags.Add(new IntegerIfdEntry(ExifTagId.TileLength, tileHeight));

                // Tile counts here use pixel widths, since the source has one byte per pixel. For
                // 1000 x 1000 pixels with 256 x 256 tiles, that is 4 * 4 = 16 tiles.
                int tiles = ((width + tileWidth - 1) / tileWidth) *
                            ((height + tileHeight - 1) / tileHeight);
                var dataSizes = new int[tiles];
                var dataOffsets = new uint[tiles];
                if (bitsPerGrayscale == 8)
                {
                    // At 8 bits a tile is one byte per pixel.
                    int tileSize = tileWidth * tileHeight;
                    var tilePack = new byte[tileSize];
                    fixed (byte* tilePackPtr = tilePack)
                    {
                        // Here the reader receives the differencing flag itself, so no separate
                        // predictor call follows in the switch.
                        var reader = new TilePredictor(bitmap.fm_, width, height, tilePackPtr,
                            tileWidth, tileHeight);
                        for (int tile = 0; tile < tiles; tile++)
                        {
                            reader.PredictTiles(differencing);

                            int byteCount = tileSize;

                            // compress the tile
                            uint dataOfs = writer.Length;
                            switch (compressionScheme)
                            {
                                case TiffCompression.Deflate:
                                    WriteCompressedData(tilePackPtr, tileSize, writer);
                                    byteCount = (int)(writer.Length - dataOfs);
                                    break;

                                case TiffCompression.LZW:
                                    writer.Reset();
                                    WriteLzwData(tilePackPtr, tileSize, bitWriter, lzwTable);
                                    writer.CopyToStream();
                                    byteCount = writer.Position;
                                    break;

                                case TiffCompression.PackBits:
                                    writer.Reset();
                                    PackBitsData(tilePackPtr, tileHeight, tileWidth, writer);
                                    writer.CopyToStream();
                                    byteCount = writer.Position;
                                    break;

                                case TiffCompression.NoCompression:
                                    writer.Reset();
                                    writer.WriteBytesFromPointer(tilePackPtr, tileSize);
                                    writer.CopyToStream();
                                    break;

                                default:
                                    throw new Exception(Strings.WrongTiffCompression);
                            }

                            dataOffsets[tile] = dataOfs;
                            dataSizes[tile] = byteCount;

                            // each tile stored at word-aligned position
                            if ((byteCount & 1) != 0)
                                writer.WriteZeroByte();
                        }
                    }
                }
                else
                {
                    // For other depths a tile packs tileHeight * tileWidth samples of
                    // bitsPerGrayscale bits, rounded up to bytes: 64 x 64 at 4 bits is 2048 bytes,
                    // held in 512 words of bitCache.
                    int tileSize = (int)((long)tileHeight * tileWidth * bitsPerGrayscale + 7L >> 3);
                    uint[] bitCache = new uint[(tileSize + 3) >> 2];
                    fixed (uint* bitCachePtr = bitCache)
                    {
                        var unpacker = new BitWriter(bitCachePtr);
                        byte* pixelData = (byte*)bitCachePtr;
                        var reader = new BitPlaneEncoder(bitmap.fm_, 1, width, height, unpacker,
                            bitsPerGrayscale, tileWidth, tileHeight, tileSize);

                        for (int tile = 0; tile < tiles; tile++)
                        {
                            // The second argument is false only for the first tile.
                            reader.EncodeRows(differencing, tile != 0);

                            int byteCount = tileSize;

                            // compress the tile
                            uint dataOfs = writer.Length;
                            switch (compressionScheme)
                            {
                                case TiffCompression.Deflate:
                                    WriteCompressedData(pixelData, tileSize, writer);
                                    byteCount = (int)(writer.Length - dataOfs);
                                    break;

                                case TiffCompression.LZW:
                                    writer.Reset();
                                    WriteLzwData(pixelData, tileSize, bitWriter, lzwTable);
                                    writer.CopyToStream();
                                    byteCount = writer.Position;
                                    break;

                                case TiffCompression.PackBits:
                                    writer.Reset();
                                    // The PackBits row length is one tile row in packed bytes: (64
                                    // * 4 + 7) >> 3 = 32.
                                    PackBitsData(pixelData, tileHeight,
                                        tileWidth * bitsPerGrayscale + 7 >> 3, writer);
                                    writer.CopyToStream();
                                    byteCount = writer.Position;
                                    break;

                                case TiffCompression.NoCompression:
                                    writer.Reset();
                                    writer.WriteBytesFromPointer(pixelData, tileSize);
                                    writer.CopyToStream();
                                    break;

                                default:
                                    throw new Exception(Strings.WrongTiffCompression);
                            }

                            dataOffsets[tile] = dataOfs;
                            dataSizes[tile] = byteCount;

                            // each tile stored at word-aligned position
                            if ((byteCount & 1) != 0)
                                writer.WriteZeroByte();
                        }
                    }
                }

                tags.Add(new IntArrayIfdEntry(ExifTagId.TileByteCounts, dataSizes));
                tags.Add(new LongArrayIfdEntry(ExifTagId.TileOffsets, dataOffsets));
            }
            // fill in
            PhotometricInterpretation photometricTag;
            if (bitmap.TransparencyMask)
                photometricTag = PhotometricInterpretation.TransparencyMask;
            else if (bitmap.WhiteIsZero)
                photometricTag = PhotometricInterpretation.WhiteIsZero;
            else
                photometricTag = PhotometricInterpretation.BlackIsZero;
            tags.Add(new ShortIfdEntry(ExifTagId.PhotometricInterpretation, (int)photometricTag));

            FixFrameOffset(frameOffset);
        }

        /// <summary>
        /// Adds a 4 BPP TIFF frame to the output file using the specified settings.
        /// </summary>
        /// <param name="bitmap">A <see cref="Indexed4bppBitmap"/> object used as a frame data.</param>
        /// <param name="frameSettings">The settings to use this frame saved. If <paramref name="frameSettings"/>
        /// is <see langword="null"/>, <see cref="DefaultFrameSettings"/> will be used; in case
        /// of <see cref="DefaultFrameSettings"/> being <see langword="null"/> as well, default
        /// new TiffFrameSettings instance will be used.</param>
        public unsafe void AppendFrame(Indexed4bppBitmap bitmap, TiffFrameSettings frameSettings = null)
        {
            // Writes one 4-bit palette frame. The colour map is written to the stream before any
            // pixel data and referenced by offset, and pixels are stored two per byte.
            // Low-bit-first bitmaps are rejected before WriteFrameHeader runs, so a rejected
            // bitmap leaves the stream as it was.
            if (bitmap == null)
                throw new ArgumentNullException(nameof(bitmap));
            if (bitmap.LowerBitsFirst)
                throw new ArgumentException(Strings.LowerBitsFirstUnsupported, nameof(bitmap));
            if (frameSettings == null)
                frameSettings = _frameSettings ?? TiffFrameSettings.Default;

            // prepare
            var frameOffset = WriteFrameHeader();
            if (bitmap.ExifProfile != null)
            {
                frameSettings = new TiffFrameSettings(frameSettings);
                AppendExifProfile(bitmap.ExifProfile, frameSettings);
            }

            // The ICC profile is attached only when the bitmap has one of at least 128 bytes;
            // AppendIccColorProfile makes that check.
            AppendIccColorProfile(bitmap.IccProfileData);
            // always set default values for frame
            AppendFrameSettings(frameSettings);

            // primary data
            var width = bitmap.PixelWidth;
            var height = bitmap.PixelHeight;
            var scanLineLength = bitmap.ScanLineLength;
            var tags = _frameTags;

            tags.Add(new IntegerIfdEntry(ExifTagId.ImageLength, height));
            tags.Add(new IntegerIfdEntry(ExifTagId.ImageWidth, width));
            tags.Add(new ShortIfdEntry(ExifTagId.ResolutionUnit, 2)); // inches

            tags.Add(new FloatIfdEntry(ExifTagId.XResolution, bitmap.DpiX));
            tags.Add(new FloatIfdEntry(ExifTagId.YResolution, bitmap.DpiY));
            AppendImageSettings(frameSettings);

            uint tableOffset;
            int tableCount;
            // Opaque palettes store three planes of 16 entries. Otherwise an ExtraSamples entry
            // marks the alpha as associated (1) when premultiplied or unassociated (2), and a
            // fourth plane is written.
            if (bitmap.Opaque)
            {
                // WriteColorTable writes the table to the stream right away and returns its
                // offset; the ColorMap entry records the count of 16-bit values and that offset
                // rather than the data.
                tableOffset = WriteColorTable(bitmap.ColorMap, 16, true);
                tableCount = 16 * 3;
            }
            else
            {
                tags.Add(new ShortIfdEntry(ExifTagId.ExtraSamples, bitmap.Premultiplied ? 1 : 2));
                tableOffset = WriteColorTable(bitmap.ColorMap, 16, false);
                tableCount = 16 * 4;
            }
            tags.Add(new RawIfdEntry(ExifTagId.ColorMap, TiffFieldType.Short, tableCount, tableOffset));

            tags.Add(new ShortIfdEntry(ExifTagId.BitsPerSample, 4));
            TiffCompression compressionScheme = frameSettings.Compression;
            if (compressionScheme == TiffCompression.DontCare)
                compressionScheme = TiffCompression.Deflate;
            tags.Add(new ShortIfdEntry(ExifTagId.Compression, (int)compressionScheme));

            var writer = _writer;

            // precompute data for compression
            LzwTableEntry[] lzwTable = null;
            BitWriter2 bitWriter = null;
            if (compressionScheme == TiffCompression.LZW)
            {
                lzwTable = new LzwTableEntry[4096];
                bitWriter = new BitWriter2(writer, false);
            }

            // setup output format
            int tileWidth = frameSettings.TileWidth;
            int tileHeight = frameSettings.TileHeight;
            if (tileWidth == 0 || tileHeight == 0)
            {
                // Same strip sizing as the bilevel path, based on ScanLineLength bytes per row.
                int rows = height / ((scanLineLength * height >> 16) + 1);
                if (rows == 0)
                    rows = 1;
                tags.Add(new IntegerIfdEntry(ExifTagId.RowsPerStrip, rows));
                byte[] rowData = null;
                bool differencing = false;
                if (frameSettings.Differencing)
                {
                    if (compressionScheme == TiffCompression.Deflate || compressionScheme == TiffCompression.LZW)
                    {
                        tags.Add(new ShortIfdEntry(ExifTagId.Predictor, 2));
                        // rowData is a scratch copy because ApplyPredictor4Bps differences in
                        // place.
                        rowData = new byte[rows * scanLineLength];
                        differencing = true;
                    }
                }

                int offsets = (height + rows - 1) / rows;
                var dataSizes = new int[offsets];
                var dataOffsets = new uint[offsets];
                offsets--;
                for (int strip = 0; strip <= offsets; strip++)
                {
                    byte* rowBits = bitmap.GetRowPointer(rows * strip);
                    int rc = (strip != offsets) ? rows : (height - rows * strip);
                    int byteCount = rc * scanLineLength;

                    // compress the strip
                    uint dataOfs = writer.Length;
                    switch (compressionScheme)
                    {
                        case TiffCompression.Deflate:
                            if (!differencing)
                            {
                                WriteCompressedData(rowBits, byteCount, writer);
                            }
                            else
                            {
                                fixed (byte* lineStart = rowData)
                                {
                                    Buffer.MemoryCopy(rowBits, lineStart, byteCount, byteCount);
                                    // ApplyPredictor4Bps takes the width in pixels and works on
                                    // the copy, one nibble per pixel.
                                    ApplyPredictor4Bps(lineStart, rc, width);
                                    WriteCompressedData(lineStart, byteCount, writer);
                                }
                            }
                            byteCount = (int)(writer.Length - dataOfs);
                            break;

                        case TiffCompression.LZW:
                            writer.Reset();
                            if (!differencing)
                            {
                                WriteLzwData(rowBits, byteCount, bitWriter, lzwTable);
                            }
                            else
                            {
                                fixed (byte* lineStart = rowData)
                                {
                                    Buffer.MemoryCopy(rowBits, lineStart, byteCount, byteCount);
                                    ApplyPredictor4Bps(lineStart, rc, width);
                                    WriteLzwData(lineStart, byteCount, bitWriter, lzwTable);
                                }
                            }
                            writer.CopyToStream();
                            byteCount = writer.Position;
                            break;

                        case TiffCompression.PackBits:
                            writer.Reset();
                            PackBitsData(rowBits, rc, scanLineLength, writer);
                            writer.CopyToStream();
                            byteCount = writer.Position;
                            break;

                        case TiffCompression.NoCompression:
                            writer.Reset();
                            writer.WriteBytesFromPointer(rowBits, byteCount);
                            writer.CopyToStream();
                            break;

                        default:
                            throw new Exception(Strings.WrongTiffCompression);
                    }

                    dataOffsets[strip] = dataOfs;
                    dataSizes[strip] = byteCount;

                    // each strip stored at word-aligned position
                    if ((byteCount & 1) != 0)
                        writer.WriteZeroByte();
                }

                tags.Add(new IntArrayIfdEntry(ExifTagId.StripByteCounts, dataSizes));
                tags.Add(new UIntArrayIfdEntry(ExifTagId.StripOffsets, dataOffsets));
            }
            else
            {
                bool differencing = false;
                if (frameSettings.Differencing)
                {
                    if (compressionScheme == TiffCompression.Deflate || compressionScheme == TiffCompression.LZW)
                    {
                        tags.Add(new ShortIfdEntry(ExifTagId.Predictor, 2));
                        differencing = true;
                    }
                }

                tags.Add(new IntegerIfdEntry(ExifTagId.TileWidth, tileWidth));
                tags.Add(new IntegerIfdEntry(ExifTagId.TileLength, tileHeight));
                // tileWidth now counts bytes, two pixels each: a 128-pixel tile is 64 bytes wide.
                // The tile grid uses scanLineLength in the same unit.
                tileWidth >>= 1;
                int tiles = ((scanLineLength + tileWidth - 1) / tileWidth) * ((height + tileHeight - 1) / tileHeight);
                var dataSizes = new int[tiles];
                var dataOffsets = new uint[tiles];
                // Raw bytes per tile, e.g. 64 bytes * 128 rows = 8192.
                int tileSize = tileWidth * tileHeight;
                var tilePack = new byte[tileSize];
                fixed (byte* tilePackPtr = tilePack)
                {
                    byte* tileStart = tilePackPtr;
                    // PredictTiles is called with false here. Differencing for 4-bit tiles is
                    // applied on tileStart by ApplyPredictor4Bps, with tileWidth << 1 restoring
                    // the pixel width.
                    var reader = new TilePredictor(bitmap.PixelDataPointer, scanLineLength, height, tileStart, tileWidth, tileHeight);
                    for (int tile = 0; tile < tiles; tile++)
                    {
                        reader.PredictTiles(false);

                        int byteCount = tileSize;

                        // compress the tile
                        uint dataOfs = writer.Length;
                        switch (compressionScheme)
                        {
                            case TiffCompression.Deflate:
                                if (differencing)
                                    ApplyPredictor4Bps(tileStart, tileHeight, tileWidth << 1);
                                WriteCompressedData(tileStart, tileSize, writer);
                                byteCount = (int)(writer.Length - dataOfs);
                                break;

                            case TiffCompression.LZW:
                                if (differencing)
                                    ApplyPredictor4Bps(tileStart, tileHeight, tileWidth << 1);
                                writer.Reset();
                                WriteLzwData(tileStart, tileSize, bitWriter, lzwTable);
                                writer.CopyToStream();
                                byteCount = writer.Position;
                                break;

                            case TiffCompression.PackBits:
                                writer.Reset();
                                PackBitsData(tileStart, tileHeight, tileWidth, writer);
                                writer.CopyToStream();
                                byteCount = writer.Position;
                                break;

                            case TiffCompression.NoCompression:
                                writer.Reset();
                                writer.WriteBytesFromPointer(tileStart, tileSize);
                                writer.CopyToStream();
                                break;

                            default:
                                throw new Exception(Strings.WrongTiffCompression);
                        }

                        dataOffsets[tile] = dataOfs;
                        dataSizes[tile] = byteCount;

                        // each tile stored at word-aligned position
                        if ((byteCount & 1) != 0)
                            writer.WriteZeroByte();
                    }
                }
                tags.Add(new IntArrayIfdEntry(ExifTagId.TileByteCounts, dataSizes));
                tags.Add(new LongArrayIfdEntry(ExifTagId.TileOffsets, dataOffsets));
            }

            // Palette frames use PaletteColor whatever the colour map holds.
            tags.Add(new ShortIfdEntry(ExifTagId.PhotometricInterpretation, (int)PhotometricInterpretation.PaletteColor));
            FixFrameOffset(frameOffset);
        }

        /// <summary>
        /// Adds an 8 BPP TIFF frame to the output file using the specified settings.
        /// </summary>
        /// <param name="bitmap">A <see cref="Indexed8bppBitmap"/> object used as a frame data.</param>
        /// <param name="frameSettings">The settings to use this frame saved. If <paramref name="frameSettings"/>
        /// is <see langword="null"/>, <see cref="DefaultFrameSettings"/> will be used; in case
        /// of <see cref="DefaultFrameSettings"/> being <see langword="null"/> as well, default
        /// new TiffFrameSettings instance will be used.</param>
        public unsafe void AppendFrame(Indexed8bppBitmap bitmap, TiffFrameSettings frameSettings = null)
        {
            // Writes one 8-bit palette frame. It follows the 4-bit overload, but each pixel is one
            // byte, so widths in bytes and pixels coincide, and ApplyPredictor copies with
            // differences instead of working in place. Unlike the 4-bit overload, LowerBitsFirst
            // is not checked.
            if (bitmap == null)
                throw new ArgumentNullException(nameof(bitmap));
            if (frameSettings == null)
                frameSettings = _frameSettings ?? TiffFrameSettings.Default;

            // prepare
            var frameOffset = WriteFrameHeader();
            if (bitmap.ExifProfile != null)
            {
                frameSettings = new TiffFrameSettings(frameSettings);
                AppendExifProfile(bitmap.ExifProfile, frameSettings);
            }
            AppendIccColorProfile(bitmap.IccProfileData);
            // always set default values for frame
            AppendFrameSettings(frameSettings);

            // primary data
            var width = bitmap.PixelWidth;
            var height = bitmap.PixelHeight;
            var tags = _frameTags;

            tags.Add(new IntegerIfdEntry(ExifTagId.ImageLength, height));
            tags.Add(new IntegerIfdEntry(ExifTagId.ImageWidth, width));
            tags.Add(new ShortIfdEntry(ExifTagId.ResolutionUnit, 2)); // inches

            tags.Add(new FloatIfdEntry(ExifTagId.XResolution, bitmap.DpiX));
            tags.Add(new FloatIfdEntry(ExifTagId.YResolution, bitmap.DpiY));
            AppendImageSettings(frameSettings);

            uint tableOffset;
            int tableCount;
            if (bitmap.Opaque)
            {
                tableOffset = WriteColorTable(bitmap.ColorMap, 256, true);
                tableCount = 256 * 3;
            }
            else
            {
                tags.Add(new ShortIfdEntry(ExifTagId.ExtraSamples, bitmap.Premultiplied ? 1 : 2));
                tableOffset = WriteColorTable(bitmap.ColorMap, 256, false);
                tableCount = 256 * 4;
            }
            tags.Add(new RawIfdEntry(ExifTagId.ColorMap, TiffFieldType.Short, tableCount, tableOffset));

            tags.Add(new ShortIfdEntry(ExifTagId.BitsPerSample, 8));

            TiffCompression compressionScheme = frameSettings.Compression;
            if (compressionScheme == TiffCompression.DontCare)
                compressionScheme = TiffCompression.Deflate;
            tags.Add(new ShortIfdEntry(ExifTagId.Compression, (int)compressionScheme));

            var writer = _writer;

            // precompute data for compression
            LzwTableEntry[] lzwTable = null;
            BitWriter2 bitWriter = null;
            if (compressionScheme == TiffCompression.LZW)
            {
                lzwTable = new LzwTableEntry[4096];
                bitWriter = new BitWriter2(writer, false);
            }

            // setup output format
            int tileWidth = frameSettings.TileWidth;
            int tileHeight = frameSettings.TileHeight;
            if (tileWidth == 0 || tileHeight == 0)
            {
                // width * height is the frame's byte size, so rows aims at strips of roughly 64
                // KB, with a floor of one row.
                int rows = height / ((width * height >> 16) + 1);
                if (rows == 0)
                    rows = 1;
                tags.Add(new IntegerIfdEntry(ExifTagId.RowsPerStrip, rows));
                byte[] rowData = null;
                bool differencing = false;
                if (frameSettings.Differencing)
                {
                    if (compressionScheme == TiffCompression.Deflate || compressionScheme == TiffCompression.LZW)
                    {
                        tags.Add(new ShortIfdEntry(ExifTagId.Predictor, 2));
                        rowData = new byte[rows * width];
                        differencing = true;
                    }
                }

                int offsets = (height + rows - 1) / rows;
                var dataSizes = new int[offsets];
                var dataOffsets = new uint[offsets];
                offsets--;
                for (int strip = 0; strip <= offsets; strip++)
                {
                    // Each strip is read from this pointer as rc contiguous rows of width bytes.
                    byte* rowBits = bitmap.RowPointer(rows * strip);
                    int rc = (strip != offsets) ? rows : (height - rows * strip);
                    int byteCount = rc * width;

                    // compress the strip
                    uint dataOfs = writer.Length;
                    switch (compressionScheme)
                    {
                        case TiffCompression.Deflate:
                            if (!differencing)
                            {
                                WriteCompressedData(rowBits, byteCount, writer);
                            }
                            else
                            {
                                fixed (byte* lineStart = rowData)
                                {
                                    ApplyPredictor(rowBits, lineStart, rc, width);
                                    WriteCompressedData(lineStart, byteCount, writer);
                                }
                            }
                            byteCount = (int)(writer.Length - dataOfs);
                            break;

                        case TiffCompression.LZW:
                            writer.Reset();
                            if (!differencing)
                            {
                                WriteLzwData(rowBits, byteCount, bitWriter, lzwTable);
                            }
                            else
                            {
                                fixed (byte* lineStart = rowData)
                                {
                                    ApplyPredictor(rowBits, lineStart, rc, width);
                                    WriteLzwData(lineStart, byteCount, bitWriter, lzwTable);
                                }
                            }
                            writer.CopyToStream();
                            byteCount = writer.Position;
                            break;

                        case TiffCompression.PackBits:
                            writer.Reset();
                            PackBitsData(rowBits, rc, width, writer);
                            writer.CopyToStream();
                            byteCount = writer.Position;
                            break;

                        case TiffCompression.NoCompression:
                            writer.Reset();
                            writer.WriteBytesFromPointer(rowBits, byteCount);
                            writer.CopyToStream();
                            break;

                        default:
                            throw new Exception(Strings.WrongTiffCompression);
                    }

                    dataOffsets[strip] = dataOfs;
                    dataSizes[strip] = byteCount;

                    // each strip stored at word-aligned position
                    if ((byteCount & 1) != 0)
                        writer.WriteZeroByte();
                }

                tags.Add(new IntArrayIfdEntry(ExifTagId.StripByteCounts, dataSizes));
                tags.Add(new UIntArrayIfdEntry(ExifTagId.StripOffsets, dataOffsets));
            }
            else
            {
                bool differencing = false;
                if (frameSettings.Differencing)
                {
                    if (compressionScheme == TiffCompression.Deflate || compressionScheme == TiffCompression.LZW)
                    {
                        tags.Add(new ShortIfdEntry(ExifTagId.Predictor, 2));
                        differencing = true;
                    }
                }

                tags.Add(new IntegerIfdEntry(ExifTagId.TileWidth, tileWidth));
                tags.Add(new IntegerIfdEntry(ExifTagId.TileLength, tileHeight));
                int tiles = ((width + tileWidth - 1) / tileWidth) * ((height + tileHeight - 1) / tileHeight);
                var dataSizes = new int[tiles];
                var dataOffsets = new uint[tiles];
                int tileSize = tileWidth * tileHeight;
                var tilePack = new byte[tileSize];
                fixed (byte* tilePackPtr = tilePack)
                {
                    // The reader gets the differencing flag itself, so no predictor call follows
                    // in the switch.
                    var reader = new TilePredictor(bitmap.PixelData, width, height, tilePackPtr, tileWidth, tileHeight);
                    for (int tile = 0; tile < tiles; tile++)
                    {
                        reader.PredictTiles(differencing);

                        int byteCount = tileSize;

                        // compress the tile
                        uint dataOfs = writer.Length;
                        switch (compressionScheme)
                        {
                            case TiffCompression.Deflate:
                                WriteCompressedData(tilePackPtr, tileSize, writer);
                                byteCount = (int)(writer.Length - dataOfs);
                                break;

                            case TiffCompression.LZW:
                                writer.Reset();
                                WriteLzwData(tilePackPtr, tileSize, bitWriter, lzwTable);
                                writer.CopyToStream();
                                byteCount = writer.Position;
                                break;

                            case TiffCompression.PackBits:
                                writer.Reset();
                                PackBitsData(tilePackPtr, tileHeight, tileWidth, writer);
                                writer.CopyToStream();
                                byteCount = writer.Position;
                                break;

                            case TiffCompression.NoCompression:
                                writer.Reset();
                                writer.WriteBytesFromPointer(tilePackPtr, tileSize);
                                writer.CopyToStream();
                                break;

                            default:
                                throw new Exception(Strings.WrongTiffCompression);
                        }

                        dataOffsets[tile] = dataOfs;
                        dataSizes[tile] = byteCount;

                        // each tile stored at word-aligned position
                        if ((byteCount & 1) != 0)
                            writer.WriteZeroByte();
                    }
                }
                tags.Add(new IntArrayIfdEntry(ExifTagId.TileByteCounts, dataSizes));
                tags.Add(new LongArrayIfdEntry(ExifTagId.TileOffsets, dataOffsets));
            }

            tags.Add(new ShortIfdEntry(ExifTagId.PhotometricInterpretation, (int)PhotometricInterpretation.PaletteColor));
            FixFrameOffset(frameOffset);
        }

        /// <summary>
        /// Adds a GcBitmap-wrapped TIFF frame to the output file using the specified settings.
        /// </summary>
        /// <param name="bitmap">A <see cref="GcBitmap"/> object used as a frame data.</param>
        /// <param name="frameSettings">The settings to use this frame saved. If <paramref name="frameSettings"/>
        /// is <see langword="null"/>, <see cref="DefaultFrameSettings"/> will be used; in case
        /// of <see cref="DefaultFrameSettings"/> being <see langword="null"/> as well, default
        /// new TiffFrameSettings instance will be used.</param>
        public unsafe void AppendFrame(GcBitmap bitmap, TiffFrameSettings frameSettings = null)
        {
            // Writes one RGB or RGBA frame from a GcBitmap whose pixels occupy four bytes each.
            // Per-channel depths come from the settings: if all are 8 the bytes are rearranged as
            // they are, otherwise each channel is rescaled and bit-packed through a BitWriter
            // cache. Output can be chunky or planar (one run of strips or tiles per channel, red
            // first) and stripped or tiled, giving eight encoding paths that share the same
            // compression switch.
            if (bitmap == null)
                throw new ArgumentNullException(nameof(bitmap));
            if (frameSettings == null)
                frameSettings = _frameSettings ?? TiffFrameSettings.Default;

            // prepare
            var frameOffset = WriteFrameHeader();
            var tags = _frameTags;
            if (bitmap.ExifProfile != null)
            {
                frameSettings = new TiffFrameSettings(frameSettings);
                AppendExifProfile(bitmap.ExifProfile, frameSettings);
            }
            AppendIccColorProfile(bitmap.IccProfileData);
            // always set default values for frame
            AppendFrameSettings(frameSettings);

            // primary data
            var width = bitmap.PixelWidth;
            var height = bitmap.PixelHeight;
            int[] bitsPerChannelMSB, bitsPerChannelLSB;
            int bitDepth;

            // setup bits per channel and color type
            bool opaque = false;
            // Two orders of the channel depths are kept. MSB order (red, green, blue, alpha) goes
            // into the BitsPerSample tag. LSB order (blue, green, red, alpha) is indexed by a
            // channel's byte offset within the 4-byte pixel: 0 blue, 1 green, 2 red, 3 alpha.
            if (bitmap.Opaque)
            {
                bitsPerChannelMSB = new[]
                {
                    frameSettings.BitsPerRedChannel, frameSettings.BitsPerGreenChannel,
                    frameSettings.BitsPerBlueChannel,
                };
                bitsPerChannelLSB = new[]
                {
                    frameSettings.BitsPerBlueChannel, frameSettings.BitsPerGreenChannel,
                    frameSettings.BitsPerRedChannel,
                };
                opaque = true;
                // bitDepth is the number of samples per pixel, 3 or 4; the planar strip path later
                // overwrites it with 1.
                bitDepth = 3;
            }
            else
            {
                // An alpha channel is announced as associated (1) when premultiplied or
                // unassociated (2) otherwise, and counts as a fourth sample.
                tags.Add(new ShortIfdEntry(ExifTagId.ExtraSamples, bitmap.Premultiplied ? 1 : 2));
                bitsPerChannelMSB = new[]
                {
                    frameSettings.BitsPerRedChannel, frameSettings.BitsPerGreenChannel,
                    frameSettings.BitsPerBlueChannel, frameSettings.BitsPerAlphaChannel,
                };
                bitsPerChannelLSB = new[]
                {
                    frameSettings.BitsPerBlueChannel, frameSettings.BitsPerGreenChannel,
                    frameSettings.BitsPerRedChannel, frameSettings.BitsPerAlphaChannel,
                };
                bitDepth = 4;
            }
            tags.Add(new ShortArrayIfdEntry(ExifTagId.BitsPerSample, bitsPerChannelMSB));

            // originalPlanes sums the bits of one pixel, originalBits keeps the deepest channel,
            // and downsample is set when any channel is not 8 bits. For an opaque bitmap with 5, 6
            // and 5 bits: 16 bits per pixel, deepest 6, downsample true.
            int originalPlanes = 0;
            int originalBits = 0;
            bool downsample = false;
            for (int i = 0; i < bitDepth; i++)
            {
                int bits = bitsPerChannelLSB[i];
                originalPlanes += bits;
                if (originalBits < bits)
                    originalBits = bits;
                if (bits != 8)
                    downsample = true;
            }

            tags.Add(new ShortIfdEntry(ExifTagId.SamplesPerPixel, bitDepth));
            tags.Add(new IntegerIfdEntry(ExifTagId.ImageLength, height));
            tags.Add(new IntegerIfdEntry(ExifTagId.ImageWidth, width));

            // Planar output writes each channel's strips or tiles as a separate run;
            // PlanarConfiguration is written only for that case.
            bool planar = frameSettings.Planar;
            if (planar)
                tags.Add(new ShortIfdEntry(ExifTagId.PlanarConfiguration, 2)); // channels is stored in separate strips

            tags.Add(new ShortIfdEntry(ExifTagId.ResolutionUnit, 2)); // inches
            tags.Add(new FloatIfdEntry(ExifTagId.XResolution, bitmap.DpiX));
            tags.Add(new FloatIfdEntry(ExifTagId.YResolution, bitmap.DpiY));
            AppendImageSettings(frameSettings);

            // precompute data for compression
            TiffCompression compressionScheme = frameSettings.Compression;
            if (compressionScheme == TiffCompression.DontCare)
                compressionScheme = TiffCompression.Deflate;
            tags.Add(new ShortIfdEntry(ExifTagId.Compression, (int)compressionScheme));

            // The predictor choice is made once here for both strips and tiles, again only for
            // Deflate and LZW.
            bool differencing = false;
            if (frameSettings.Differencing)
            {
                if (compressionScheme == TiffCompression.Deflate || compressionScheme == TiffCompression.LZW)
                {
                    tags.Add(new ShortIfdEntry(ExifTagId.Predictor, 2));
                    differencing = true;
                }
            }

            var writer = _writer;
            LzwTableEntry[] lzwTable = null;
            BitWriter2 bitWriter = null;
            if (compressionScheme == TiffCompression.LZW)
            {
                lzwTable = new LzwTableEntry[4096];
                bitWriter = new BitWriter2(writer, false);
            }

            // setup output format
            int tileWidth = frameSettings.TileWidth;
            int tileHeight = frameSettings.TileHeight;
            if (tileWidth == 0 || tileHeight == 0)
            {
                // Strip sizing uses one channel's depth for planar output and the whole pixel
                // otherwise. For 1000 x 1000 chunky 8-bit RGB, 24000007 >> 19 is 45, so rows is
                // 1000 / 46 = 21.
                int rows = (int)((long)width * height * (planar ? originalBits : originalPlanes) + 7L >> (16 + 3));
                rows = height / (rows + 1);
                if (rows == 0)
                    rows = 1;
                tags.Add(new IntegerIfdEntry(ExifTagId.RowsPerStrip, rows));
                int offsets = (height + rows - 1) / rows;
                int[] dataSizes;
                uint[] dataOffsets;
                byte[] rowData = null;
                // Planar output needs one offset and one size per strip per channel. The entries
                // run channel by channel, red strips first, indexed by shift.
                if (planar)
                {
                    dataSizes = new int[offsets * bitDepth];
                    dataOffsets = new uint[offsets * bitDepth];
                    if (!downsample) // we can write data into empty row array
                        rowData = new byte[rows * width];
                    // From here bitDepth is 1 for planar output, so byteCount and the PackBits row
                    // length below measure one channel per pixel.
                    bitDepth = 1;
                }
                else
                {
                    dataSizes = new int[offsets];
                    dataOffsets = new uint[offsets];
                    if (!downsample)
                        rowData = new byte[rows * width * bitDepth];
                }

                offsets--;
                if (!downsample)
                {
                    fixed (byte* rowDataPtr = rowData)
                    {
                        // shift is the running entry index across channels, separate from the
                        // per-channel strip number.
                        int shift = 0;
                        int ofs = 2; // initially offset to Red
                        // The loop visits byte offset 2 (red), 1 (green), 0 (blue) and, for
                        // non-opaque bitmaps, 3 (alpha), matching the sample order of the
                        // BitsPerSample tag. Chunky output leaves after the first pass.
                        while (ofs >= 0)
                        {
                            for (int strip = 0; strip <= offsets; strip++)
                            {
                                // The strip's source rows are read from this pointer at four bytes
                                // per pixel.
                                byte* rowBits = (byte*)bitmap.GetRowPointer(rows * strip);
                                int rc = (strip != offsets) ? rows : (height - rows * strip);
                                int byteCount = rc * width;
                                // pack pixels to bytes
                                if (!planar)
                                {
                                    // Chunky output calls PixelOps.cm, or PixelOps.cn when
                                    // differencing, with the strip and rowData. rowData is what
                                    // gets compressed, at byteCount * bitDepth bytes.
                                    if (!differencing)
                                        PixelOps.cm(rowBits, rowDataPtr, byteCount, opaque);
                                    else
                                        PixelOps.cn(rowBits, rowDataPtr, rc, width, opaque);
                                    byteCount *= bitDepth;
                                }
                                else
                                {
                                    if (!differencing)
                                    {
                                        // Planar output passes rowBits + ofs, the selected
                                        // channel's byte, to PixelOps.ch or PixelOps.ci, and
                                        // byteCount bytes of rowData are compressed for that
                                        // channel.
                                        PixelOps.ch(rowBits + ofs, rowDataPtr, byteCount);
                                    }
                                    else
                                    {
                                        PixelOps.ci(rowBits + ofs, rowDataPtr, rc, width);
                                    }
                                }

                                // compress the strip
                                uint dataOfs = writer.Length;
                                switch (compressionScheme)
                                {
                                    case TiffCompression.Deflate:
                                        WriteCompressedData(rowDataPtr, byteCount, writer);
                                        byteCount = (int)(writer.Length - dataOfs);
                                        break;

                                    case TiffCompression.LZW:
                                        writer.Reset();
                                        WriteLzwData(rowDataPtr, byteCount, bitWriter, lzwTable);
                                        writer.CopyToStream();
                                        byteCount = writer.Position;
                                        break;

                                    case TiffCompression.PackBits:
                                        writer.Reset();
                                        // width * bitDepth is the byte length of one row in
                                        // rowData: width for planar output, three or four times
                                        // width for chunky output.
                                        PackBitsData(rowDataPtr, rc, width * bitDepth, writer);
                                        writer.CopyToStream();
                                        byteCount = writer.Position;
                                        break;

                                    case TiffCompression.NoCompression:
                                        writer.Reset();
                                        writer.WriteBytesFromPointer(rowDataPtr, byteCount);
                                        writer.CopyToStream();
                                        break;

                                    default:
                                        throw new Exception(Strings.WrongTiffCompression);
                                }

                                // Entries go in by shift, so planar output lists every strip of
                                // one channel before the next channel's strips.
                                dataOffsets[shift] = dataOfs;
                                dataSizes[shift] = byteCount;

                                // each strip stored at word-aligned position
                                if ((byteCount & 1) != 0)
                                    writer.WriteZeroByte();
                                shift++;
                            }

                            // Chunky output writes all channels in one pass over the strips.
                            if (!planar)
                                break;
                            // Advances to the next channel: 2 to 1 to 0, then 3 when alpha is
                            // present. From 3 the default case ends the loop with -1.
                            switch (ofs)
                            {
                                case 0: // we have written data from Blue, continue with Alpha if present
                                    ofs = opaque ? -1 : 3;
                                    break;
                                case 1: // we have written data from Green, continue writing from Blue
                                    ofs = 0;
                                    break;
                                case 2: // we have written data from Red, continue writing from Green
                                    ofs = 1;
                                    break;
                                default:
                                    ofs = -1;
                                    break;
                            }
                        }
                    }
                }
                else
                {
                    // Bit-packing path for depths other than 8. The cache covers the deepest
                    // channel for planar output or all channels otherwise, over one strip of rows,
                    // or one row for PackBits. Example: width 1000, 21 rows and 16 bits per pixel
                    // give 336000 bits, which is 10500 words.
                    int shift = 0;
                    int readSize = width;
                    if (compressionScheme != TiffCompression.PackBits)
                        readSize *= rows;
                    readSize = (int)((long)readSize * (planar ? originalBits : originalPlanes) + 31L >> 5);
                    uint[] bitCache = new uint[readSize];
                    fixed (uint* bitCachePtr = bitCache)
                    {
                        var unpacker = new BitWriter(bitCachePtr);
                        byte* upSampleBData = (byte*)bitCachePtr;
                        int ofs = 2; // initially offset to Red
                        while (ofs >= 0)
                        {
                            // originalPlane is the depth of the channel at byte offset ofs; only
                            // the planar calls use it.
                            int originalPlane = bitsPerChannelLSB[ofs];
                            for (int strip = 0; strip <= offsets; strip++)
                            {
                                byte* rowBits = (byte*)bitmap.GetRowPointer(rows * strip);
                                int rc = (strip != offsets) ? rows : (height - rows * strip);
                                readSize = width;
                                if (compressionScheme != TiffCompression.PackBits)
                                    readSize *= rc;
                                // readSize is this strip's packed byte count: one channel's bits
                                // per pixel for planar output, the whole pixel's otherwise. For
                                // 1000 pixels, 21 rows and 16 bits, that is 42000 bytes.
                                readSize = (int)((long)readSize * (planar ? originalPlane : originalPlanes) + 7L >> 3);
                                // The cache is fresh only for the very first strip of the first
                                // channel; Clear is called before every other strip.
                                if (strip != 0 || ofs != 2)
                                    unpacker.Clear(readSize);

                                // compress the strip
                                uint dataOfs = writer.Length;
                                switch (compressionScheme)
                                {
                                    case TiffCompression.Deflate:
                                        if (planar)
                                        {
                                            if (!differencing)
                                            {
                                                UnpackChannel(rowBits + ofs, unpacker, originalPlane, rc * width);
                                            }
                                            else
                                            {
                                                DifferenceAndUnpackChannel(rowBits + ofs, unpacker, originalPlane, rc, width);
                                            }
                                        }
                                        else
                                        {
                                            if (!differencing)
                                            {
                                                // UnpackBpp takes the LSB-order depths and writes
                                                // red, green, blue and alpha for each pixel from
                                                // byte offsets 2, 1, 0 and 3.
                                                UnpackBpp(rowBits, unpacker, bitsPerChannelLSB, rc * width, opaque);
                                            }
                                            else
                                            {
                                                DifferenceAndUnpack(rowBits, unpacker, bitsPerChannelLSB, rc, width,
                                                    opaque);
                                            }
                                        }

                                        WriteCompressedData(upSampleBData, readSize, writer);
                                        readSize = (int)(writer.Length - dataOfs);
                                        break;

                                    case TiffCompression.LZW:
                                        if (planar)
                                        {
                                            if (!differencing)
                                            {
                                                UnpackChannel(rowBits + ofs, unpacker, originalPlane, rc * width);
                                            }
                                            else
                                            {
                                                DifferenceAndUnpackChannel(rowBits + ofs, unpacker, originalPlane, rc, width);
                                            }
                                        }
                                        else
                                        {
                                            if (!differencing)
                                            {
                                                UnpackBpp(rowBits, unpacker, bitsPerChannelLSB, rc * width, opaque);
                                            }
                                            else
                                            {
                                                DifferenceAndUnpack(rowBits, unpacker, bitsPerChannelLSB, rc, width,
                                                    opaque);
                                            }
                                        }

                                        writer.Reset();
                                        WriteLzwData(upSampleBData, readSize, bitWriter, lzwTable);
                                        writer.CopyToStream();
                                        readSize = writer.Position;
                                        break;

                                    case TiffCompression.PackBits:
                                        writer.Reset();
                                        // PackBits packs each row separately from a freshly
                                        // unpacked row, so every row starts on its own byte;
                                        // rowBits steps by width * 4 bytes, one source row.
                                        for (int row = 0; row < rc; row++)
                                        {
                                            if (row != 0)
                                                unpacker.Clear(readSize);
                                            if (planar)
                                            {
                                                UnpackChannel(rowBits + ofs, unpacker, originalPlane, width);
                                            }
                                            else
                                            {
                                                UnpackBpp(rowBits, unpacker, bitsPerChannelLSB, width, opaque);
                                            }

                                            PackBitsData(upSampleBData, 1, readSize, writer);
                                            rowBits += width * 4;
                                        }

                                        writer.CopyToStream();
                                        readSize = writer.Position;
                                        break;

                                    case TiffCompression.NoCompression:
                                        if (planar)
                                        {
                                            UnpackChannel(rowBits + ofs, unpacker, originalPlane, rc * width);
                                        }
                                        else
                                        {
                                            UnpackBpp(rowBits, unpacker, bitsPerChannelLSB, rc * width, opaque);
                                        }

                                        writer.Reset();
                                        writer.WriteBytesFromPointer(upSampleBData, readSize);
                                        writer.CopyToStream();
                                        break;

                                    default:
                                        throw new Exception(Strings.WrongTiffCompression);
                                }

                                dataOffsets[shift] = dataOfs;
                                dataSizes[shift] = readSize;

                                // each strip stored at word-aligned position
                                if ((readSize & 1) != 0)
                                    writer.WriteZeroByte();
                                shift++;
                            }

                            if (!planar)
                                break;
                            switch (ofs)
                            {
                                case 0: // we have written data from Blue, continue with Alpha if present
                                    ofs = opaque ? -1 : 3;
                                    break;
                                case 1: // we have written data from Green, continue writing from Blue
                                    ofs = 0;
                                    break;
                                case 2: // we have written data from Red, continue writing from Green
                                    ofs = 1;
                                    break;
                                default:
                                    ofs = -1;
                                    break;
                            }
                        }
                    }
                }

                tags.Add(new IntArrayIfdEntry(ExifTagId.StripByteCounts, dataSizes));
                tags.Add(new UIntArrayIfdEntry(ExifTagId.StripOffsets, dataOffsets));
            }
            else // tiled
            {
                tags.Add(new IntegerIfdEntry(ExifTagId.TileWidth, tileWidth));
                tags.Add(new IntegerIfdEntry(ExifTagId.TileLength, tileHeight));
                int tiles = ((width + tileWidth - 1) / tileWidth) *
                            ((height + tileHeight - 1) / tileHeight);
                uint[] dataOffsets;
                int[] dataSizes;
                // Chunky tiles use one offset per tile; planar tiles below need one per tile per
                // channel.
                if (!planar)
                {
                    dataOffsets = new uint[tiles];
                    dataSizes = new int[tiles];
                    if (!downsample)
                    {
                        // With every channel at 8 bits, a tile is tileWidth * tileHeight pixels of
                        // bitDepth bytes each; 64 x 64 RGBA is 16384 bytes.
                        int tileSize = tileWidth * tileHeight * bitDepth;
                        var bitTile = new byte[tileSize];
                        fixed (byte* tilePtr = bitTile)
                        {
                            byte* tile = tilePtr;
                            // The loop compresses the tile buffer after each WriteTile call. The
                            // differencing flag goes to the reader, and no separate predictor step
                            // follows.
                            var reader = new RgbPixelWriter(bitmap.PixelPointer, width, height, tile,
                                tileWidth, tileHeight, opaque);
                            for (int tileNo = 0; tileNo < tiles; tileNo++)
                            {
                                reader.WriteTile(differencing);

                                int byteCount = tileSize;

                                // compress the tile
                                uint dataOfs = writer.Length;
                                switch (compressionScheme)
                                {
                                    case TiffCompression.Deflate:
                                        WriteCompressedData(tile, tileSize, writer);
                                        byteCount = (int)(writer.Length - dataOfs);
                                        break;

                                    case TiffCompression.LZW:
                                        writer.Reset();
                                        WriteLzwData(tile, tileSize, bitWriter, lzwTable);
                                        writer.CopyToStream();
                                        byteCount = writer.Position;
                                        break;

                                    case TiffCompression.PackBits:
                                        writer.Reset();
                                        PackBitsData(tile, tileHeight, tileWidth * bitDepth, writer);
                                        writer.CopyToStream();
                                        byteCount = writer.Position;
                                        break;

                                    case TiffCompression.NoCompression:
                                        writer.Reset();
                                        writer.WriteBytesFromPointer(tile, tileSize);
                                        writer.CopyToStream();
                                        break;

                                    default:
                                        throw new Exception(Strings.WrongTiffCompression);
                                }

                                dataOffsets[tileNo] = dataOfs;
                                dataSizes[tileNo] = byteCount;

                                // each tile stored at word-aligned position
                                if ((byteCount & 1) != 0)
                                    writer.WriteZeroByte();
                            }
                        }
                    }
                    else
                    {
                        // Bit-packed chunky tiles hold tileHeight * tileWidth pixels at
                        // originalPlanes bits, rounded up to bytes: 64 x 64 at 16 bits is 8192
                        // bytes, in 2048 words of bitCache.
                        int tileSize = (int)((long)tileHeight * tileWidth * originalPlanes + 7L >> 3);
                        uint[] bitCache = new uint[(tileSize + 3) >> 2];
                        fixed (uint* bitCachePtr = bitCache)
                        {
                            var unpacker = new BitWriter(bitCachePtr);
                            byte* pixelData = (byte*)bitCachePtr;
                            var reader = new DeltaChannelUnpacker(bitmap.PixelPointer, width, height,
                                unpacker, tileWidth, tileHeight, tileSize, originalPlanes, bitsPerChannelLSB, opaque);
                            for (int tileNo = 0; tileNo < tiles; tileNo++)
                            {
                                // The second argument is false only for the first tile.
                                reader.UnpackChannels(differencing, tileNo != 0);

                                int byteCount = tileSize;

                                // compress the tile
                                uint dataOfs = writer.Length;
                                switch (compressionScheme)
                                {
                                    case TiffCompression.Deflate:
                                        WriteCompressedData(pixelData, tileSize, writer);
                                        byteCount = (int)(writer.Length - dataOfs);
                                        break;

                                    case TiffCompression.LZW:
                                        writer.Reset();
                                        WriteLzwData(pixelData, tileSize, bitWriter, lzwTable);
                                        writer.CopyToStream();
                                        byteCount = writer.Position;
                                        break;

                                    case TiffCompression.PackBits:
                                        writer.Reset();
                                        // The PackBits row length is one tile row of packed pixels
                                        // in bytes: (64 * 16 + 7) >> 3 = 128.
                                        PackBitsData(pixelData, tileHeight, tileWidth * originalPlanes + 7 >> 3, writer);
                                        writer.CopyToStream();
                                        byteCount = writer.Position;
                                        break;

                                    case TiffCompression.NoCompression:
                                        writer.Reset();
                                        writer.WriteBytesFromPointer(pixelData, tileSize);
                                        writer.CopyToStream();
                                        break;

                                    default:
                                        throw new Exception(Strings.WrongTiffCompression);
                                }

                                dataOffsets[tileNo] = dataOfs;
                                dataSizes[tileNo] = byteCount;

                                // each tile stored at word-aligned position
                                if ((byteCount & 1) != 0)
                                    writer.WriteZeroByte();
                            }
                        }
                    }
                }
                else
                {
                    // Planar tiles store their entries channel by channel, every red tile first,
                    // indexed by shift.
                    dataOffsets = new uint[tiles * bitDepth];
                    dataSizes = new int[tiles * bitDepth];
                    if (!downsample)
                    {
                        int tileSize = tileWidth * tileHeight;
                        var bitTile = new byte[tileSize];
                        fixed (byte* tilePtr = bitTile)
                        {
                            byte* tile = tilePtr;
                            // SetChannelOffset selects the channel byte within each 4-byte pixel
                            // before that channel's tiles are produced.
                            var reader = new BytesToPixelsWriter(bitmap.PixelPointer, width, height, tile,
                                tileWidth, tileHeight);
                            int shift = 0;
                            int ofs = 2; // initially offset to Red
                            while (ofs >= 0)
                            {
                                reader.SetChannelOffset(ofs);
                                for (int tileNo = 0; tileNo < tiles; tileNo++)
                                {
                                    // Each channel's pass covers every tile before the channel
                                    // changes, and shift keeps counting across passes.
                                    reader.WriteTile(differencing);

                                    int byteCount = tileSize;

                                    // compress the tile
                                    uint dataOfs = writer.Length;
                                    switch (compressionScheme)
                                    {
                                        case TiffCompression.Deflate:
                                            WriteCompressedData(tile, tileSize, writer);
                                            byteCount = (int)(writer.Length - dataOfs);
                                            break;

                                        case TiffCompression.LZW:
                                            writer.Reset();
                                            WriteLzwData(tile, tileSize, bitWriter, lzwTable);
                                            writer.CopyToStream();
                                            byteCount = writer.Position;
                                            break;

                                        case TiffCompression.PackBits:
                                            writer.Reset();
                                            PackBitsData(tile, tileHeight, tileWidth, writer);
                                            writer.CopyToStream();
                                            byteCount = writer.Position;
                                            break;

                                        case TiffCompression.NoCompression:
                                            writer.Reset();
                                            writer.WriteBytesFromPointer(tile, tileSize);
                                            writer.CopyToStream();
                                            break;

                                        default:
                                            throw new Exception(Strings.WrongTiffCompression);
                                    }

                                    dataOffsets[shift] = dataOfs;
                                    dataSizes[shift] = byteCount;

                                    // each tile stored at word-aligned position
                                    if ((byteCount & 1) != 0)
                                        writer.WriteZeroByte();
                                    shift++;
                                }
                                switch (ofs)
                                {
                                    case 0: // we have written data from Blue, continue with Alpha if present
                                        ofs = opaque ? -1 : 3;
                                        break;
                                    case 1: // we have written data from Green, continue writing from Blue
                                        ofs = 0;
                                        break;
                                    case 2: // we have written data from Red, continue writing from Green
                                        ofs = 1;
                                        break;
                                    default:
                                        ofs = -1;
                                        break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // The cache is sized for the deepest channel. tileSize is then recomputed
                        // for each channel's own depth before its tiles are written.
                        int tileSize = (int)((long)tileWidth * tileHeight * originalBits + 7L >> 3);
                        uint[] bitCache = new uint[(tileSize + 3) >> 2];
                        fixed (uint* bitCachePtr = bitCache)
                        {
                            var unpacker = new BitWriter(bitCachePtr);
                            byte* pixelData = (byte*)bitCachePtr;
                            var reader = new BitPlaneEncoder((byte*)bitmap.PixelPointer, 4, width, height,
                                unpacker, originalBits, tileWidth, tileHeight, tileSize);
                            int shift = 0;
                            int bpp = 2; // initially offset to Red
                            while (bpp >= 0)
                            {
                                int bpc = bitsPerChannelLSB[bpp];
                                // Example: 64 x 64 tiles with a 5-bit channel give 20480 bits,
                                // which is 2560 bytes.
                                tileSize = (int)((long)tileHeight * tileWidth * bpc + 7L >> 3);
                                reader.Configure(bpp, bpc, tileSize);
                                for (int tileNo = 0; tileNo < tiles; tileNo++)
                                {
                                    // The second argument is false only for the first tile of the
                                    // first channel.
                                    reader.EncodeRows(differencing, tileNo != 0 || bpp != 2);

                                    int byteCount = tileSize;

                                    // compress the tile
                                    uint dataOfs = writer.Length;
                                    switch (compressionScheme)
                                    {
                                        case TiffCompression.Deflate:
                                            WriteCompressedData(pixelData, tileSize, writer);
                                            byteCount = (int)(writer.Length - dataOfs);
                                            break;

                                        case TiffCompression.LZW:
                                            writer.Reset();
                                            WriteLzwData(pixelData, tileSize, bitWriter, lzwTable);
                                            writer.CopyToStream();
                                            byteCount = writer.Position;
                                            break;

                                        case TiffCompression.PackBits:
                                            writer.Reset();
                                            // Row length in bytes at this channel's depth: (64 * 5
                                            // + 7) >> 3 = 40.
                                            PackBitsData(pixelData,
                                                tileHeight, (tileWidth * bpc + 7) >> 3,
                                                writer);
                                            writer.CopyToStream();
                                            byteCount = writer.Position;
                                            break;

                                        case TiffCompression.NoCompression:
                                            writer.Reset();
                                            writer.WriteBytesFromPointer(pixelData, tileSize);
                                            writer.CopyToStream();
                                            break;

                                        default:
                                            throw new Exception(Strings.WrongTiffCompression);
                                    }

                                    dataOffsets[shift] = dataOfs;
                                    dataSizes[shift] = byteCount;

                                    // each tile stored at word-aligned position
                                    if ((byteCount & 1) != 0)
                                        writer.WriteZeroByte();
                                    shift++;
                                }
                                switch (bpp)
                                {
                                    case 0: // we have written data from Blue, continue with Alpha if present
                                        bpp = opaque ? -1 : 3;
                                        break;
                                    case 1: // we have written data from Green, continue writing from Blue
                                        bpp = 0;
                                        break;
                                    case 2: // we have written data from Red, continue writing from Green
                                        bpp = 1;
                                        break;
                                    default:
                                        bpp = -1;
                                        break;
                                }
                            }
                        }
                    }
                }

                tags.Add(new IntArrayIfdEntry(ExifTagId.TileByteCounts, dataSizes));
                tags.Add(new LongArrayIfdEntry(ExifTagId.TileOffsets, dataOffsets));
            }

            // GcBitmap frames are written as RGB; alpha is described only through ExtraSamples.
            tags.Add(new ShortIfdEntry(ExifTagId.PhotometricInterpretation, (int)PhotometricInterpretation.RGB));

            // fix up the frame ifd
            FixFrameOffset(frameOffset);
        }

        //
        // support
        //

        // returns stream position of the offset to the frame IFD
        private long WriteFrameHeader()
        {
            // Returns the stream position of the 4-byte field that must point at the new frame's
            // directory. For the first frame that is the header's offset field, written here as 0.
            // For later frames it is the trailing zero that the previous FixFrameOffset wrote
            // after its directory, so the stream must still be positioned at the end of the
            // previous frame.
            var writer = _writer;
            if (!_headerWritten)
            {
                _headerWritten = true;
                writer.Reset();
                writer.WriteUInt16(writer.BigEndian ? 0x4D4D : 0x4949); // "MM" or "II"
                // 42 is the TIFF version number that follows the byte-order mark.
                writer.WriteUInt16(42);
                writer.WriteUInt32(0);
                writer.CopyToStream();
            }
            // Clearing here discards the previous frame's entries, so each directory starts empty.
            _frameTags.Clear();
            return writer.BaseStream.Position - 4; // return offset for frame
        }

        /// <summary>
        /// Copies Exif data into the frame in two ways. Selected profile values override fields of
        /// frameSettings, which AppendFrameSettings and AppendImageSettings later turn into
        /// entries. Known and unknown tags bound for the Exif, interoperability or GPS directories
        /// become sub-directory entries of the frame. Callers pass a copy of their settings because
        /// this method writes to it.
        /// </summary>
        private void AppendExifProfile(ExifProfile source, TiffFrameSettings frameSettings)
        {
            // fill in settings from profile
            if (source.HasValue(ExifTag.Orientation))
            {
                // An Unknown orientation leaves the setting as it was; other values are cast to
                // TiffOrientation by number.
                ExifOrientation value = source.Orientation;
                if (value != ExifOrientation.Unknown)
                    frameSettings.Orientation = (TiffOrientation)value;
            }
            if (source.HasValue(ExifTag.WhitePoint))
                frameSettings.WhitePoint = source.WhitePoint;
            if (source.HasValue(ExifTag.PrimaryChromaticities))
                frameSettings.PrimaryChromaticities = source.PrimaryChromaticities;
            // strings
            if (source.HasValue(ExifTag.DateTime))
                frameSettings.DateTime = source.DateTimeRaw;
            if (source.HasValue(ExifTag.ImageDescription))
                frameSettings.ImageDescription = source.ImageDescription;
            if (source.HasValue(ExifTag.Make))
                frameSettings.Make = source.Make;
            if (source.HasValue(ExifTag.Model))
                frameSettings.Model = source.Model;
            if (source.HasValue(ExifTag.Software))
                frameSettings.Software = source.Software;
            if (source.HasValue(ExifTag.Artist))
                frameSettings.Artist = source.Artist;
            if (source.HasValue(ExifTag.Copyright))
                frameSettings.Copyright = source.Copyright;

            // copy known tags
            var exifTagsList = new List<ExifValue>(30);
            var interopTagsList = new List<ExifValue>(10);
            var gpsTagsList = new List<ExifValue>(20);
            // Each value enumerated from source.hr_ is routed by its Destination; values for any
            // other destination are not copied.
            foreach (var metadataTagPair in source.hr_)
            {
                var metadataTag = metadataTagPair.Value;
                switch (metadataTag.Destination)
                {
                    case ExifDestination.ExifTags:
                        exifTagsList.Add(metadataTag);
                        break;
                    case ExifDestination.InteropTags:
                        interopTagsList.Add(metadataTag);
                        break;
                    case ExifDestination.GpsTags:
                        gpsTagsList.Add(metadataTag);
                        break;
                }
            }

            // fill unknown tags into lists
            var unknownTags = source.UnknownTags;
            // Unknown tags are routed the same way and appended after the known ones.
            for (int i = 0; i < unknownTags.Count; i++)
            {
                ExifValue unknownTag = unknownTags[i];
                switch (unknownTag.Destination)
                {
                    case ExifDestination.ExifTags:
                        exifTagsList.Add(unknownTag);
                        break;
                    case ExifDestination.InteropTags:
                        interopTagsList.Add(unknownTag);
                        break;
                    case ExifDestination.GpsTags:
                        gpsTagsList.Add(unknownTag);
                        break;
                }
            }

            // generate the interoperability directory pointer if needed
            ExifLong interopOffsetTag = null;
            // When interoperability tags exist, a pointer entry with tag 0xA005 and value 0 is
            // added to the Exif list. The Exif directory then becomes a LinkedIfdEntry that
            // receives both lists and that pointer entry.
            if (interopTagsList.Count > 0)
            {
                interopOffsetTag = new ExifLong(0u) { Destination = ExifDestination.ExifTags, TagID = 0xA005, };
                exifTagsList.Add(interopOffsetTag);
                // Each list is sorted ascending; the Exif and GPS lists are sorted right after
                // their entries are created.
                interopTagsList.Sort();
            }

            // add exif ifd
            if (exifTagsList.Count > 0)
            {
                // Without interoperability data, a plain SubIfdEntry holds the Exif list.
                if (interopOffsetTag == null)
                    _frameTags.Add(new SubIfdEntry(ExifTagId.ExifIfd, exifTagsList));
                else
                    _frameTags.Add(new LinkedIfdEntry(ExifTagId.ExifIfd, exifTagsList, interopTagsList, interopOffsetTag));
                exifTagsList.Sort();
            }

            // add GPS directory
            if (gpsTagsList.Count > 0)
            {
                _frameTags.Add(new SubIfdEntry(ExifTagId.GpsIfd, gpsTagsList));
                gpsTagsList.Sort();
            }
        }

        /// <summary>
        /// Finishes the current frame. It writes each entry's out-of-line value after the pixel
        /// data, points the 4-byte field at offset to the directory that starts at the current
        /// position, and then writes the directory. The link is stored as currentPos -
        /// writer.StartPosition, relative to where the writer started.
        /// </summary>
        private void FixFrameOffset(long offset)
        {
            // Rewind and patch the next frame offsets
            BufferWriter writer = _writer;
            List<IfdEntry> tags = _frameTags;
            // WriteValue runs for every entry before any WriteEntry, so every value is already in
            // the stream when the directory is written.
            for (int tagIdx = 0; tagIdx < tags.Count; tagIdx++)
                tags[tagIdx].WriteValue(writer);

            Stream stream = writer.BaseStream;
            long currentPos = stream.Position;
            // The seek back and forth needs a seekable stream. Writing the 4 bytes between Reset
            // and CopyToStream leaves the buffer empty on both sides.
            stream.Position = offset;
            writer.Reset();
            writer.WriteUInt32((uint)(currentPos - writer.StartPosition));
            writer.CopyToStream();
            stream.Position = currentPos;

            // write IFD and frame end
            writer.Reset();
            // The count is taken before sorting; Sort only reorders, so the count stays correct.
            writer.WriteUInt16(tags.Count);
            // Directory entries are written in ascending tag order, as TIFF requires; the
            // AppendFrame overloads add them in no particular order.
            tags.Sort();
            for (int tagIdx = 0; tagIdx < tags.Count; tagIdx++)
                tags[tagIdx].WriteEntry(writer);
            writer.WriteUInt32(0); // marks the end of TIFF frames, should rewrite for every frame
            writer.CopyToStream();
        }

        /// <summary>
        /// Adds the ICC profile as an undefined-type entry. Null data, or data shorter than the
        /// 128-byte ICC header, is skipped without error.
        /// </summary>
        private void AppendIccColorProfile(byte[] source)
        {
            if (source == null || source.Length < 128)
                return;
            _frameTags.Add(new UndefinedIfdEntry(ExifTagId.IccProfile, source));
        }

        /// <summary>
        /// Adds an ASCII entry for each of the eight text fields that is neither null nor empty.
        /// </summary>
        private void AppendFrameSettings(TiffFrameSettings frameSettings)
        {
            List<IfdEntry> tags = _frameTags;
            if (!string.IsNullOrEmpty(frameSettings.Artist))
                tags.Add(new AsciiIfdEntry(ExifTagId.Artist, frameSettings.Artist));
            if (!string.IsNullOrEmpty(frameSettings.Copyright))
                tags.Add(new AsciiIfdEntry(ExifTagId.Copyright, frameSettings.Copyright));
            if (!string.IsNullOrEmpty(frameSettings.DateTime))
                tags.Add(new AsciiIfdEntry(ExifTagId.DateTime, frameSettings.DateTime));
            if (!string.IsNullOrEmpty(frameSettings.HostComputer))
                tags.Add(new AsciiIfdEntry(ExifTagId.HostComputer, frameSettings.HostComputer));
            if (!string.IsNullOrEmpty(frameSettings.ImageDescription))
                tags.Add(new AsciiIfdEntry(ExifTagId.ImageDescription, frameSettings.ImageDescription));
            if (!string.IsNullOrEmpty(frameSettings.Make))
                tags.Add(new AsciiIfdEntry(ExifTagId.Make, frameSettings.Make));
            if (!string.IsNullOrEmpty(frameSettings.Model))
                tags.Add(new AsciiIfdEntry(ExifTagId.Model, frameSettings.Model));
            if (!string.IsNullOrEmpty(frameSettings.Software))
                tags.Add(new AsciiIfdEntry(ExifTagId.Software, frameSettings.Software));
        }

        /// <summary>
        /// Adds Orientation only for the seven listed values, mapped to TIFF codes 2 to 8; any
        /// other value, including the default, writes no tag. WhitePoint and PrimaryChromaticities
        /// are written as float arrays whenever they are set.
        /// </summary>
        private void AppendImageSettings(TiffFrameSettings frameSettings)
        {
            if (frameSettings.Orientation != default(TiffOrientation))
            {
                int orientation = 0;
                switch (frameSettings.Orientation)
                {
                    case TiffOrientation.TopRight:
                        orientation = 2;
                        break;
                    case TiffOrientation.BottomRight:
                        orientation = 3;
                        break;
                    case TiffOrientation.BottomLeft:
                        orientation = 4;
                        break;
                    case TiffOrientation.LeftTop:
                        orientation = 5;
                        break;
                    case TiffOrientation.RightTop:
                        orientation = 6;
                        break;
                    case TiffOrientation.RightBottom:
                        orientation = 7;
                        break;
                    case TiffOrientation.LeftBottom:
                        orientation = 8;
                        break;
                }
                if (orientation != 0)
                    _frameTags.Add(new ShortIfdEntry(ExifTagId.Orientation, orientation));
            }

            float[] values = frameSettings.WhitePoint;
            if (values != null)
                _frameTags.Add(new FloatArrayIfdEntry(ExifTagId.WhitePoint, values));
            values = frameSettings.PrimaryChromaticities;
            if (values != null)
                _frameTags.Add(new FloatArrayIfdEntry(ExifTagId.PrimaryChromaticities, values));
        }

        //
        // compression
        //

        private static unsafe void UnpackBpp(byte* srcBits, BitWriter unpacker, int[] bits, int pixelCount, bool opaque)
        {
            // Packs pixelCount 4-byte pixels into the bit cache: red (byte 2), green (byte 1),
            // blue (byte 0) and, unless opaque, alpha (byte 3), each at its depth from bits in LSB
            // order. Each byte is scaled by repeating it to 16 bits and keeping the top bpp bits:
            // 200 at 5 bits is 0xC8C8 >> 11 = 25, and 255 at 16 bits becomes 65535.
            int bpp2 = bits[2];
            int bpp1 = bits[1];
            int bpp0 = bits[0];
            // bits[3] is read only when the bitmap has alpha; opaque callers pass a three-element
            // array.
            int alphaBpp = opaque ? 0 : bits[3];
            for (byte* s = srcBits + pixelCount * 4; srcBits < s; srcBits += 4)
            {
                int value = srcBits[2];
                unpacker.WriteBits((value << 8 | value) >> (16 - bpp2), bpp2);
                value = srcBits[1];
                unpacker.WriteBits((value << 8 | value) >> (16 - bpp1), bpp1);
                value = *srcBits;
                unpacker.WriteBits((value << 8 | value) >> (16 - bpp0), bpp0);
                if (!opaque)
                {
                    value = srcBits[3];
                    unpacker.WriteBits((value << 8 | value) >> (16 - alphaBpp), alphaBpp);
                }
            }
        }

        /// <summary>
        /// Same packing as UnpackBpp, but with the horizontal predictor. Each row's first pixel is
        /// written as is, and every later sample as its difference from the same channel's scaled
        /// value in the previous pixel; at 8 bits, values 10 then 12 give 10 then 2. srcBits runs
        /// on continuously, so rows must follow each other at width * 4 bytes.
        /// </summary>
        private static unsafe void DifferenceAndUnpack(byte* srcBits, BitWriter unpacker, int[] bits, int rows, int width,
            bool opaque)
        {
            int bpp2 = bits[2];
            int bpp1 = bits[1];
            int bpp0 = bits[0];
            int alphaBpp = opaque ? 0 : bits[3];
            for (int row = 0; row < rows; row++)
            {
                int c2 = srcBits[2];
                c2 = (c2 << 8 | c2) >> (16 - bpp2);
                unpacker.WriteBits(c2, bpp2);
                int c1 = srcBits[1];
                c1 = (c1 << 8 | c1) >> (16 - bpp1);
                unpacker.WriteBits(c1, bpp1);
                int c0 = *srcBits;
                c0 = (c0 << 8 | c0) >> (16 - bpp0);
                unpacker.WriteBits(c0, bpp0);
                int alpha = 0;
                if (!opaque)
                {
                    alpha = srcBits[3];
                    alpha = (alpha << 8 | alpha) >> (16 - alphaBpp);
                    unpacker.WriteBits(alpha, alphaBpp);
                }

                srcBits += 4;
                for (int col = 1; col < width; col++)
                {
                    int value = srcBits[2];
                    value = (value << 8 | value) >> (16 - bpp2);
                    unpacker.WriteBits(value - c2, bpp2);
                    c2 = value;
                    value = srcBits[1];
                    value = (value << 8 | value) >> (16 - bpp1);
                    unpacker.WriteBits(value - c1, bpp1);
                    c1 = value;
                    value = *srcBits;
                    value = (value << 8 | value) >> (16 - bpp0);
                    unpacker.WriteBits(value - c0, bpp0);
                    c0 = value;
                    if (!opaque)
                    {
                        value = srcBits[3];
                        value = (value << 8 | value) >> (16 - alphaBpp);
                        unpacker.WriteBits(value - alpha, alphaBpp);
                        alpha = value;
                    }
                    srcBits += 4;
                }
            }
        }

        /// <summary>
        /// Packs one channel of pixelCount 4-byte pixels; srcBits already points at the channel's
        /// byte. Depths under 8 keep the top bits (200 at 3 bits: 200 &gt;&gt; 5 = 6). Depths of 8
        /// and above repeat the byte to 16 bits, so 8 gives the byte back and 16 maps 255 to 65535.
        /// </summary>
        private static unsafe void UnpackChannel(byte* srcBits, BitWriter unpacker, int bpp, int pixelCount)
        {
            byte* end = srcBits + pixelCount * 4;
            if (bpp < 8)
            {
                int shift = 8 - bpp;
                for (; srcBits < end; srcBits += 4)
                    unpacker.WriteBits(*srcBits >> shift, bpp);
                return;
            }

            int wideShift = 16 - bpp;
            for (; srcBits < end; srcBits += 4)
            {
                int value = *srcBits;
                unpacker.WriteBits((value << 8 | value) >> wideShift, bpp);
            }
        }

        /// <summary>
        /// Predictor version of UnpackChannel: each row's first value is written scaled and the
        /// rest as differences of scaled neighbours, stepping four bytes per pixel and running on
        /// from row to row.
        /// </summary>
        private static unsafe void DifferenceAndUnpackChannel(byte* srcBits, BitWriter unpacker, int bpp, int rows, int width)
        {
            if (bpp < 8)
            {
                int shift = 8 - bpp;
                for (int row = 0; row < rows; row++)
                {
                    int prev = *srcBits >> shift;
                    unpacker.WriteBits(prev, bpp);
                    srcBits += 4;
                    for (int col = 1; col < width; col++)
                    {
                        int value = *srcBits >> shift;
                        unpacker.WriteBits(value - prev, bpp);
                        prev = value;
                        srcBits += 4;
                    }
                }
                return;
            }

            int wideShift = 16 - bpp;
            for (int row = 0; row < rows; row++)
            {
                int prev = *srcBits;
                prev = (prev << 8 | prev) >> wideShift;
                unpacker.WriteBits(prev, bpp);
                srcBits += 4;
                for (int col = 1; col < width; col++)
                {
                    int value = *srcBits;
                    value = (value << 8 | value) >> wideShift;
                    unpacker.WriteBits(value - prev, bpp);
                    prev = value;
                    srcBits += 4;
                }
            }
        }

        /// <summary>
        /// Packs one-byte grayscale samples. Unlike UnpackChannel it steps one byte per pixel and
        /// handles 8 bits in the shift branch, where a shift of 0 writes the byte unchanged.
        /// </summary>
        private static unsafe void UnpackGs(byte* srcBits, BitWriter unpacker, int bpp, int pixelCount)
        {
            byte* end = srcBits + pixelCount;
            if (bpp <= 8)
            {
                int shift = 8 - bpp;
                for (; srcBits < end; srcBits++)
                    unpacker.WriteBits(*srcBits >> shift, bpp);
                return;
            }

            // unpack 8bpp-valued channels into bpp-range channels
            int gsShift = 16 - bpp;
            for (; srcBits < end; srcBits++)
            {
                int value = *srcBits;
                unpacker.WriteBits((value << 8 | value) >> gsShift, bpp);
            }
        }

        /// <summary>
        /// Predictor version of UnpackGs. Here 8 bits takes the widening branch, where (v &lt;&lt;
        /// 8 | v) &gt;&gt; 8 gives v back, so the values match the shift branch.
        /// </summary>
        private static unsafe void DifferenceAndUnpackGs(byte* srcBits, BitWriter unpacker, int bpp, int rows, int width)
        {
            if (bpp < 8)
            {
                int shift = 8 - bpp;
                for (int row = 0; row < rows; row++)
                {
                    int prev = *srcBits >> shift;
                    unpacker.WriteBits(prev, bpp);
                    srcBits++;
                    for (int col = 1; col < width; col++)
                    {
                        int value = *srcBits >> shift;
                        unpacker.WriteBits(value - prev, bpp);
                        prev = value;
                        srcBits++;
                    }
                }
                return;
            }

            // unpack 8bpp-valued channels into bpp-range channels
            int gsShift = 16 - bpp;
            for (int row = 0; row < rows; row++)
            {
                int prev = *srcBits;
                prev = (prev << 8 | prev) >> gsShift;
                unpacker.WriteBits(prev, bpp);
                srcBits++;
                for (int col = 1; col < width; col++)
                {
                    int value = *srcBits;
                    value = (value << 8 | value) >> gsShift;
                    unpacker.WriteBits(value - prev, bpp);
                    prev = value;
                    srcBits++;
                }
            }
        }

        /// <summary>
        /// Modified Huffman coding, one row at a time. Every row starts with a white run, possibly
        /// of length 0, and then alternates colours; a set bit counts as black. Pixel col is read
        /// from byte col &gt;&gt; 3 with mask 1 &lt;&lt; 7 - (col &amp; 7), high bit first, so col
        /// 10 tests 0x20 of byte 1. The source advances by (width + 7) &gt;&gt; 3 bytes per row.
        /// </summary>
        private static unsafe void EncodeCcitt1D(byte* srcBits, BitWriter2 bitWriter, int rows, int width)
        {
            int scanLineLength = width + 7 >> 3;
            for (int row = 0; row < rows; row++)
            {
                int[] terminating = TiffFrame.WhiteTerminatingValues;
                int[] makeup = TiffFrame.WhiteMakeupValues;
                bool black = false;
                int run = 0;
                for (int col = 0; col < width; col++)
                {
                    int bit = srcBits[col >> 3] & 1 << 7 - (col & 7);
                    if (!black)
                    {
                        if (bit == 0)
                            run++;
                        else
                        {
                            // A colour change writes the finished run with the current colour's
                            // tables, switches tables, and starts the new run at 1 for the pixel
                            // just read.
                            WriteRunLength(bitWriter, run, terminating, makeup);
                            terminating = TiffFrame.BlackTerminatingValues;
                            makeup = TiffFrame.BlackMakeupValues;
                            black = true;
                            run = 1;
                        }
                    }
                    else if (bit != 0)
                        run++;
                    else
                    {
                        WriteRunLength(bitWriter, run, terminating, makeup);
                        terminating = TiffFrame.WhiteTerminatingValues;
                        makeup = TiffFrame.WhiteMakeupValues;
                        black = false;
                        run = 1;
                    }
                }
                // The row's last run is written at the end of the row; an all-white row therefore
                // yields a single white run of width pixels.
                WriteRunLength(bitWriter, run, terminating, makeup);
                // Flushing after every row pads each coded row to a whole byte.
                bitWriter.Flush();
                srcBits += scanLineLength;
            }
        }

        /// <summary>
        /// Like EncodeCcitt1D, except that each row is preceded by a 12-bit EOL code and rows are
        /// not padded; only the end of the block is flushed, after six EOL codes.
        /// </summary>
        private static unsafe void EncodeGroup3Fax(byte* srcBits, BitWriter2 bitWriter, int rows, int width)
        {
            int scanLineLength = width + 7 >> 3;
            for (int row = 0; row < rows; row++)
            {
                bitWriter.WriteBits(1, 12); // EOL
                int[] terminating = TiffFrame.WhiteTerminatingValues;
                int[] makeup = TiffFrame.WhiteMakeupValues;
                bool black = false;
                int run = 0;
                for (int col = 0; col < width; col++)
                {
                    int bit = srcBits[col >> 3] & 1 << 7 - (col & 7);
                    if (!black)
                    {
                        if (bit == 0)
                            run++;
                        else
                        {
                            WriteRunLength(bitWriter, run, terminating, makeup);
                            terminating = TiffFrame.BlackTerminatingValues;
                            makeup = TiffFrame.BlackMakeupValues;
                            black = true;
                            run = 1;
                        }
                    }
                    else if (bit != 0)
                        run++;
                    else
                    {
                        WriteRunLength(bitWriter, run, terminating, makeup);
                        terminating = TiffFrame.WhiteTerminatingValues;
                        makeup = TiffFrame.WhiteMakeupValues;
                        black = false;
                        run = 1;
                    }
                }
                WriteRunLength(bitWriter, run, terminating, makeup);
                srcBits += scanLineLength;
            }
            // return to control
            for (int i = 0; i < 6; i++)
                bitWriter.WriteBits(1, 12);
            bitWriter.Flush();
        }

        /// <summary>
        /// Writes a run as makeup codes plus one terminating code; each table value holds the code
        /// in its low 14 bits and the bit length above them. Runs of 2560 or more repeat the 2560
        /// makeup code, index (2560 &gt;&gt; 6) - 1 = 39. For run 3000: one 2560 code leaves 440,
        /// makeup[(440 &gt;&gt; 6) - 1] = makeup[5] covers 384, then terminating[56].
        /// </summary>
        private static void WriteRunLength(BitWriter2 bitWriter, int run, int[] terminating, int[] makeup)
        {
            if (run >= 2560)
            {
                int code = makeup[39] & 0x3FFFF;
                do
                {
                    bitWriter.WriteBitsReversed(code & 0x3FFF, code >> 14);
                    run -= 2560;
                } while (run >= 2560);
            }
            if (run >= 64)
            {
                int code = makeup[(run >> 6) - 1] & 0x3FFFF;
                bitWriter.WriteBitsReversed(code & 0x3FFF, code >> 14);
                // The remainder below 64 indexes the terminating table.
                run &= 63;
            }
            int term = terminating[run] & 0x3FFFF;
            bitWriter.WriteBitsReversed(term & 0x3FFF, term >> 14);
        }

        /// <summary>
        /// Two-dimensional T.6 coding: each row is coded against the previous one, referenceLine,
        /// which is null for the first row. a0 starts at -1, before the first pixel, and walks the
        /// row in pass, vertical or horizontal mode. After the last row, two EOL codes end the
        /// block and the bits are flushed.
        /// </summary>
        private static unsafe void EncodeGroup4Fax(byte* srcBits, BitWriter2 bitWriter, int rows, int width)
        {
            byte* referenceLine = null;
            int scanLineLength = width + 7 >> 3;
            byte* lastLine = srcBits + rows * scanLineLength;
            // Rows are dropped from the bottom for as long as PixelOps.ae returns false for the
            // current last row; dropped rows are not coded at all.
            while (rows > 0 && !PixelOps.ae(lastLine -= scanLineLength, width))
                rows--;

            // Index use in this method: 0 pass, 1 horizontal, 2 zero offset, 3 to 5 offsets +1 to
            // +3, and 6 to 8 offsets -1 to -3.
            int[] vertical = TiffFrame.VerticalModeValues;
            for (int row = 0; row < rows; row++)
            {
                int a0 = -1;
                bool color = false;
                while (a0 < width)
                {
                    // a1 is found by SkipRunOfColor on the coding line after a0, and b2 on the
                    // reference line. When b2 lies before a1, pass mode is used and a0 jumps to b2
                    // without a colour change.
                    int a1 = TiffFrame.SkipRunOfColor(srcBits, a0, width, color);
                    int b2 = TiffFrame.FindNextBlackChange(referenceLine, a0, width, color);
                    int code = 0;
                    if (b2 < a1)
                    {
                        // pass mode
                        code = vertical[0] & 0x3FFFF;
                        bitWriter.WriteBitsReversed(code & 0x3FFF, code >> 14);
                        a0 = b2;
                    }
                    else
                    {
                        int b1 = TiffFrame.FindNextColorChange(referenceLine, a0, width, color);
                        // Vertical mode applies when a1 is within three pixels of b1; an a1 - b1
                        // of -2, for example, writes vertical[7]. a0 then moves to a1 and the
                        // colour flips.
                        if (Math.Abs(a1 - b1) <= 3)
                        {
                            // vertical mode
                            switch (a1 - b1)
                            {
                                case -3:
                                    code = vertical[8] & 0x3FFFF;
                                    break;
                                case -2:
                                    code = vertical[7] & 0x3FFFF;
                                    break;
                                case -1:
                                    code = vertical[6] & 0x3FFFF;
                                    break;
                                case 0:
                                    code = vertical[2] & 0x3FFFF;
                                    break;
                                case 1:
                                    code = vertical[3] & 0x3FFFF;
                                    break;
                                case 2:
                                    code = vertical[4] & 0x3FFFF;
                                    break;
                                case 3:
                                    code = vertical[5] & 0x3FFFF;
                                    break;
                            }
                            bitWriter.WriteBitsReversed(code & 0x3FFF, code >> 14);
                            a0 = a1;
                            color = !color;
                        }
                        else
                        {
                            // horizontal mode
                            int a2 = TiffFrame.SkipRunOfColor(srcBits, a1, width, !color);
                            // Horizontal mode codes two runs, a0 to a1 in the current colour and
                            // a1 to a2 in the other. a0 is clamped to 0 first, so the first run of
                            // a row counts from pixel 0: a0 of -1 and a1 of 5 give a run of 5. The
                            // colour does not flip, since two changes are coded.
                            code = vertical[1] & 0x3FFFF;
                            bitWriter.WriteBitsReversed(code & 0x3FFF, code >> 14);
                            if (a0 < 0)
                                a0 = 0;
                            if (!color)
                            {
                                WriteRunLength(bitWriter, a1 - a0, TiffFrame.WhiteTerminatingValues, TiffFrame.WhiteMakeupValues);
                                WriteRunLength(bitWriter, a2 - a1, TiffFrame.BlackTerminatingValues, TiffFrame.BlackMakeupValues);
                            }
                            else
                            {
                                WriteRunLength(bitWriter, a1 - a0, TiffFrame.BlackTerminatingValues, TiffFrame.BlackMakeupValues);
                                WriteRunLength(bitWriter, a2 - a1, TiffFrame.WhiteTerminatingValues, TiffFrame.WhiteMakeupValues);
                            }
                            a0 = a2;
                        }
                    }
                }
                // The coded row becomes the reference line for the next row.
                referenceLine = srcBits;
                srcBits += scanLineLength;
            }
            // end of facsimile block
            bitWriter.WriteBits(1, 12);
            bitWriter.WriteBits(1, 12);
            bitWriter.Flush();
        }

        /// <summary>
        /// Wraps the raw deflate output of DeflateStream in a zlib container: the two-byte header
        /// before it and, after it, the four-byte big-endian value from PixelOps.ai over the same
        /// source bytes. The DeflateStream is opened with leaveOpen true and disposed before the
        /// trailer, so its final block reaches the stream first and the base stream stays open.
        /// </summary>
        private static unsafe void WriteCompressedData(byte* srcBits, int length, BufferWriter writer)
        {
            // zlib header
            writer.Reset();
            // The header goes out through CopyToStream before DeflateStream writes to BaseStream
            // directly, which keeps the bytes in order.
            byte* buf = writer.Reserve(2);
            BufferWriter.WriteUInt16BigEndian(buf, 0x789C);
            writer.CopyToStream();
            using (var source = new UnmanagedMemoryStream(srcBits, length))
            using (var deflate = new DeflateStream(writer.BaseStream, CompressionLevel.Optimal, true))
            {
                source.CopyTo(deflate);
            }

            // zlib checksum
            uint checksum = PixelOps.ai(srcBits, length);
            // Reset again, so that only the trailer is copied.
            writer.Reset();
            buf = writer.Reserve(4);
            BufferWriter.WriteUInt32BigEndian(buf, checksum);
            writer.CopyToStream();
        }

        /// <summary>
        /// TIFF LZW over length bytes; the first byte is read unconditionally, so length must be at
        /// least 1. The table is a trie: table[prefix] holds a code's first child, and NextSibling
        /// chains the rest. Codes start at 9 bits, and the width grows when nextCode reaches 512,
        /// 1024 and 2048; at 4095 a clear code resets the table. Input 7, 7, 7 gives 256, 7, 258,
        /// 257: the second 7 adds code 258, and the third extends that prefix.
        /// </summary>
        private static unsafe void WriteLzwData(byte* srcBits, int length, BitWriter2 bitWriter, LzwTableEntry[] table)
        {
            int nextCode = 258;
            int codeLength = 9;
            bitWriter.WriteBits(256, 9); // clear code
            byte* end = srcBits + length;
            int prefix = *srcBits;
            srcBits++;
            for (; srcBits < end; srcBits++)
            {
                LzwTableEntry entry = table[prefix];
                int symbol = *srcBits;
                bool found = false;
                if (entry != null)
                {
                    if (entry.Symbol == symbol)
                    {
                        prefix = entry.Code;
                        found = true;
                    }
                    else
                    {
                        // When nothing matches, the sibling walk leaves entry on the last node, so
                        // the new code is appended at the end of the chain.
                        for (LzwTableEntry next = entry.NextSibling; next != null; next = next.NextSibling)
                        {
                            entry = next;
                            if (next.Symbol == symbol)
                            {
                                prefix = next.Code;
                                found = true;
                                break;
                            }
                        }
                    }
                }

                // On a miss, the current prefix code is written, the string prefix plus symbol
                // gets nextCode, and coding restarts from the single byte.
                if (!found)
                {
                    bitWriter.WriteBits(prefix, codeLength);
                    if (entry == null)
                        table[prefix] = new LzwTableEntry(symbol, nextCode);
                    else
                        entry.NextSibling = new LzwTableEntry(symbol, nextCode);
                    prefix = symbol;
                    nextCode++;
                    switch (nextCode)
                    {
                        case 512:
                        case 1024:
                        case 2048:
                            codeLength++;
                            break;
                        // The width has reached 12 bits by this point, so the clear code is
                        // written at 12 bits before the table and width are reset.
                        case 4095:
                            // table is full, start over
                            bitWriter.WriteBits(256, 12);
                            Array.Clear(table, 0, 4096);
                            nextCode = 258;
                            codeLength = 9;
                            break;
                    }
                }
            }
            // Slots are indexed by prefix codes, which are always below nextCode, so clearing that
            // range leaves the table empty for the next strip or tile.
            Array.Clear(table, 0, nextCode);
            bitWriter.WriteBits(prefix, codeLength);
            bitWriter.WriteBits(257, codeLength); // end of information
            bitWriter.Flush();
        }

        /// <summary>
        /// Writes each row's first byte unchanged and every later byte as its difference from the
        /// left neighbour, modulo 256, into dstBits; the source is only read. Row 10, 12, 15
        /// becomes 10, 2, 3, and 200, 10 becomes 200, 66. Rows are taken as contiguous runs of
        /// width bytes.
        /// </summary>
        private static unsafe void ApplyPredictor(byte* srcBits, byte* dstBits, int rows, int width)
        {
            for (int row = 0; row < rows; row++)
            {
                *dstBits = *srcBits;
                dstBits++;
                for (int col = 1; col < width; col++)
                {
                    byte* next = srcBits + 1;
                    *dstBits = (byte)(*next - *srcBits);
                    srcBits = next;
                    dstBits++;
                }
                srcBits++;
            }
        }

        /// <summary>
        /// Applies the horizontal predictor in place to 4-bit pixels packed two per byte, high
        /// nibble first. Each row is processed from its right end, so every difference still reads
        /// an unmodified left neighbour. Pixels 3, 5, 9 (bytes 0x35, 0x90) become 3, 2, 4 (bytes
        /// 0x32, 0x40). Widths of 0 or 1 leave the data unchanged.
        /// </summary>
        private static unsafe void ApplyPredictor4Bps(byte* line, int rows, int width)
        {
            if (width <= 1)
                return;
            int rowBytes = width + 1 >> 1;
            for (int row = 0; row < rows; row++)
            {
                byte* p = line + (rowBytes - 1);
                if ((width & 1) != 0)
                {
                    // last byte holds a single pixel in the high nibble
                    byte* prev = p - 1;
                    *p = (byte)((*p >> 4) - *prev << 4);
                    p = prev;
                }
                // The loop stops at the row's first byte. After the loop, that byte keeps its high
                // nibble, the row's first pixel, and only its low nibble is differenced.
                while (line < p)
                {
                    // High nibble: its pixel minus the previous byte's low nibble, shifted up so
                    // that the byte cast keeps only 4 bits. Low nibble: (*p - high) & 15, which
                    // equals low minus high modulo 16.
                    byte* prev = p - 1;
                    *p = (byte)((*p >> 4) - *prev << 4 | *p - (*p >> 4) & 15);
                    p = prev;
                }
                *p = (byte)(*p & 240 | *p - (*p >> 4) & 15);
                line += rowBytes;
            }
        }

        /// <summary>
        /// Horizontal predictor for 1-bit pixels, in place. Subtraction modulo 2 is XOR, so each
        /// bit becomes itself XOR the bit to its left: the byte is XORed with itself shifted right
        /// one place plus the previous byte's lowest bit. Bits 1,1,0,0,0,0,0,0 (0xC0) become
        /// 1,0,1,0,0,0,0,0 (0xA0). Rows are processed right to left, so every byte still sees its
        /// original left neighbour.
        /// </summary>
        private static unsafe void DifferenceBits(byte* line, int rows, int width)
        {
            int rowBytes = width + 7 >> 3;
            for (int row = 0; row < rows; row++)
            {
                byte* p = line + (rowBytes - 1);
                // A partly used last byte is masked to its width & 7 high bits, so padding bits
                // are stored as zero; width 10 keeps mask 0xC0. For a one-byte row prev is not
                // read, and the first-byte step below is skipped because p has moved before line.
                if ((width & 7) != 0)
                {
                    // last byte is partially filled
                    byte* prev = p - 1;
                    int shifted = *p >> 1;
                    if (line < p)
                        shifted |= *prev << 7;
                    *p = (byte)((*p ^ shifted) & 255 << 8 - (width & 7));
                    p = prev;
                }
                while (line < p)
                {
                    byte* prev = p - 1;
                    *p = (byte)(*p ^ (*p >> 1 | *prev << 7));
                    p = prev;
                }
                // The first byte has no left neighbour, so its top bit stays and the other bits
                // are XORed within the byte.
                if (line == p)
                    *p = (byte)(*p ^ *p >> 1);
                line += rowBytes;
            }
        }

        /// <summary>
        /// PackBits encoding of rows that are scanLineLength bytes long, row by row, so no run
        /// crosses a row. Runs of 3 to 128 equal bytes become a count byte -(n - 1) followed by the
        /// value; other bytes collect in literal segments of up to 128, written as n - 1 followed
        /// by the bytes. Row A, A, A, B, C gives -2, A, then 1, B, C.
        /// </summary>
        private static unsafe void PackBitsData(byte* srcBits, int rows, int scanLineLength, BufferWriter writer)
        {
            for (int row = 0; row < rows; row++)
            {
                int segmentStart = 0;
                int hdrIndex = 0;
                int col;
                for (col = 0; col < scanLineLength;)
                {
                    int b = srcBits[col];
                    int next;
                    for (next = col + 1; next < scanLineLength && srcBits[next] == b && next - col < 128; next++)
                    {
                    }
                    // Three or more equal bytes form a run segment, and any literal segment open
                    // before it is written first.
                    if (next - col > 2)
                    {
                        // RLE segment
                        if (hdrIndex > 0)
                        {
                            // first write data segment
                            writer.WriteByte(hdrIndex - 1);
                            writer.WriteBytesFromPointer(srcBits + segmentStart, hdrIndex);
                            hdrIndex = 0;
                        }
                        // write RLE segment
                        writer.WriteByte(-(next - col - 1));
                        writer.WriteByte(b);
                        segmentStart = next;
                    }
                    else
                    if (col + 1 == next)
                    {
                        // A single byte extends the literal segment. When 127 bytes are already
                        // pending, this byte is the 128th, and the full segment is written with
                        // count 127.
                        if (hdrIndex < 127)
                            hdrIndex++;
                        else
                        {
                            writer.WriteByte(hdrIndex);
                            writer.WriteBytesFromPointer(srcBits + segmentStart, hdrIndex + 1);
                            segmentStart = next;
                            hdrIndex = 0;
                        }
                    }
                    else
                    if (hdrIndex > 0 && hdrIndex <= 126) // extend it if not at end or full segment
                    {
                        // A pair of equal bytes joins the open literal segment. With 126 bytes
                        // pending the pair fills it to 128, so the segment is written at once with
                        // count 127.
                        if (hdrIndex < 126)
                            hdrIndex += 2;
                        else
                        {
                            writer.WriteByte(hdrIndex + 1);
                            writer.WriteBytesFromPointer(srcBits + segmentStart, hdrIndex + 2);
                            segmentStart = next;
                            hdrIndex = 0;
                        }
                    }
                    else
                    {
                        // write RLE segment
                        if (hdrIndex == 127)
                        {
                            // With 127 bytes pending the pair cannot fit, so the segment is closed
                            // first; the pair, like a pair with no open segment, is then written
                            // as a two-byte run.
                            writer.WriteByte(hdrIndex - 1);
                            writer.WriteBytesFromPointer(srcBits + segmentStart, hdrIndex);
                            hdrIndex = 0;
                        }
                        writer.WriteByte(-1);
                        writer.WriteByte(b);
                        segmentStart = next;
                    }
                    col = next;
                }

                // Literal bytes still pending at the end of a row are written with count hdrIndex
                // - 1.
                if (hdrIndex > 0)
                {
                    writer.WriteByte(hdrIndex - 1);
                    writer.WriteBytesFromPointer(srcBits + segmentStart, hdrIndex);
                }
                srcBits += scanLineLength;
            }
        }

        /// <summary>
        /// Writes a TIFF colour map as consecutive planes of tableSize 16-bit values: red, green,
        /// blue and, unless halfTablesOnly, alpha. Each PaletteEntry is read as 8 bytes holding
        /// 16-bit channels at byte offsets 0, 2, 4 and 6, and big-endian output swaps each byte
        /// pair. Missing entries are zero: 10 colours in a 16-entry table fill 20 bytes of each
        /// 32-byte plane and zero 12. Returns the table's offset.
        /// </summary>
        private unsafe uint WriteColorTable(PaletteEntry[] colorMap, int tableSize, bool halfTablesOnly)
        {
            BufferWriter writer = _writer;
            writer.Reset();
            // tableSize now counts bytes, two per entry.
            tableSize *= 2;
            // paletteSize caps the copy at the plane size, so entries beyond tableSize are
            // ignored.
            int paletteSize = Math.Min(colorMap.Length * 2, tableSize);
            fixed (PaletteEntry* paletteStart = colorMap)
            {
                // red
                byte* buf = writer.Reserve(tableSize);
                byte* entryPtr = (byte*)paletteStart;
                byte* paletteEnd = buf + paletteSize;
                byte* bufEnd = buf + tableSize;
                if (writer.BigEndian)
                {
                    while (buf < paletteEnd)
                    {
                        // palette stored in 0, 1, 2, 3<alpha> order but tiff stores it 1, 0, 2, 3.
                        *buf = entryPtr[1];
                        buf[1] = *entryPtr;
                        entryPtr += 8;
                        buf += 2;
                    }
                }
                else
                {
                    while (buf < paletteEnd)
                    {
                        *(ushort*)buf = *(ushort*)entryPtr;
                        entryPtr += 8;
                        buf += 2;
                    }
                }

                while (buf < bufEnd) // zero rest of table
                {
                    *(short*)buf = 0;
                    buf += 2;
                }

                // green
                buf = writer.Reserve(tableSize);
                entryPtr = (byte*)paletteStart + 2;
                paletteEnd = buf + paletteSize;
                bufEnd = buf + tableSize;
                if (writer.BigEndian)
                {
                    while (buf < paletteEnd)
                    {
                        *buf = entryPtr[1];
                        buf[1] = *entryPtr;
                        entryPtr += 8;
                        buf += 2;
                    }
                }
                else
                {
                    while (buf < paletteEnd)
                    {
                        *(ushort*)buf = *(ushort*)entryPtr;
                        entryPtr += 8;
                        buf += 2;
                    }
                }
                while (buf < bufEnd) // zero rest of table
                {
                    *(short*)buf = 0;
                    buf += 2;
                }

                // blue
                buf = writer.Reserve(tableSize);
                entryPtr = (byte*)paletteStart + 4;
                paletteEnd = buf + paletteSize;
                bufEnd = buf + tableSize;
                if (writer.BigEndian)
                {
                    while (buf < paletteEnd)
                    {
                        *buf = entryPtr[1];
                        buf[1] = *entryPtr;
                        entryPtr += 8;
                        buf += 2;
                    }
                }
                else
                {
                    while (buf < paletteEnd)
                    {
                        *(ushort*)buf = *(ushort*)entryPtr;
                        entryPtr += 8;
                        buf += 2;
                    }
                }
                while (buf < bufEnd) // zero rest of table
                {
                    *(short*)buf = 0;
                    buf += 2;
                }

                if (!halfTablesOnly)
                {
                    // alpha
                    buf = writer.Reserve(tableSize);
                    entryPtr = (byte*)paletteStart + 6;
                    paletteEnd = buf + paletteSize;
                    bufEnd = buf + tableSize;
                    if (writer.BigEndian)
                    {
                        while (buf < paletteEnd)
                        {
                            *buf = entryPtr[1];
                            buf[1] = *entryPtr;
                            entryPtr += 8;
                            buf += 2;
                        }
                    }
                    else
                    {
                        while (buf < paletteEnd)
                        {
                            *(ushort*)buf = *(ushort*)entryPtr;
                            entryPtr += 8;
                            buf += 2;
                        }
                    }
                    while (buf < bufEnd) // zero rest of table
                    {
                        *(short*)buf = 0;
                        buf += 2;
                    }
                }
            }
            // done
            uint result = writer.Length;
            writer.CopyToStream();
            return result;
        }

        /// <summary>
        /// Node of the LZW string trie: Symbol is the byte appended to the parent prefix, Code is
        /// the code assigned to that string, and NextSibling links the other strings that share the
        /// same parent.
        /// </summary>
        private class LzwTableEntry
        {
            public LzwTableEntry NextSibling;
            public int Symbol;
            public int Code;

            internal LzwTableEntry(int symbol, int code)
            {
                Symbol = symbol;
                Code = code;
            }
        }
    }
}
