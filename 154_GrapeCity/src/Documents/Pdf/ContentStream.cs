/*
 * Holds page or form content in one of three forms: decoded bytes in m_Stream, a stream object
 * loaded from the file (m_PdfObject as PdfStreamObjectBase), or a plain dictionary with no body.
 * Every reader and writer here checks m_Stream first and the loaded stream object second. Any open
 * drawing in m_Graphics is disposed and m_Writer is flushed before content is written or replaced,
 * so the stream holds everything drawn so far. OnGraphicsDisposed clears the graphics reference
 * when the graphics are disposed elsewhere, so a stale object is not disposed again.
 */
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Pdf.Writer;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using GrapeCity.Documents.Pdf.Security;

namespace GrapeCity.Documents.Pdf
{
  /// <summary>
  /// Represents content stream of the PDF file.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public abstract class ContentStream : PdfDictWrapper
  {
    /// <summary>
    /// Drawing surface for this content, when one is open; it is disposed before the object is
    /// written or its content replaced.
    /// </summary>
    private protected EldeRaGraphics m_Graphics;
    private protected Stream m_Stream;
    /// <summary>
    /// Content writer that may buffer output; it is flushed before writing or replacing content so
    /// buffered operators are not lost.
    /// </summary>
    private protected OpenType.ContentWriter m_Writer;
    internal ContentStream(IPdfDict dict) : base(dict)
    {
    }

    /// <summary>
    /// With decoded content, the copy keeps the source dictionary minus Length, Filter and
    /// DecodeParms, since those describe the old encoded body and not the decoded bytes copied
    /// here. The copy also gets its own bytes from GetStream. An empty source stream yields null,
    /// which leaves m_Stream unset.
    /// </summary>
    private protected override void CopyFromForMerge(PdfWrapperBase item, MergeDocumentsData data)
    {
      ContentStream csToMerge = (ContentStream)item;
      if (csToMerge.m_Stream != null)
      {
        PdfDict streamDict = GrapeCity.Documents.Pdf.Spec.PdfDict.CloneEntriesWhere(csToMerge.m_PdfObject.Dict, data, static (key, value) =>
          key != PdfName.Std.Length && key != PdfName.Std.Filter && key != PdfName.Std.DecodeParms
        );
        m_PdfObject = new PdfDictObject(streamDict);
        m_Stream = csToMerge.GetStream();
      }
      else
      {
        base.CopyFromForMerge(item, data);
      }
    }

    internal override void WriteIndirectObject(PdfDocStreamWriter writer)
    {
      // Closing the graphics and flushing the writer first makes all drawing reach the stream
      // before it is serialized.
      if (m_Graphics != null)
      {
        m_Graphics.Dispose();
        m_Graphics = null;
      }
      if (m_Writer != null)
        m_Writer.Flush();
      if (writer.Doc.WriteComments)
        writer.WriteComment(GetType().Name);
      writer.BeginObj(ObjID, false);
      writer.BeginDict();
      // Decoded content: the stream keys are skipped in the dictionary, and the body is written
      // from the start of m_Stream.
      if (m_Stream != null)
      {
        writer.AddDictEntriesSkipStreamProps(m_PdfObject, null);
        m_Stream.Seek(0, SeekOrigin.Begin);
        writer.EndStream(m_Stream, null, null, true, EncryptionStreamType.Default, false);
      }
      else if (m_PdfObject is PdfStreamObjectBase streamObj)
      {
        // Unchanged loaded content: the stream object writes its own body.
        streamObj.WriteStreamBody(writer, null);
      }
      else
      {
        // No content at all: the object is written as a plain dictionary.
        writer.AddDictEntries(m_PdfObject, Array.Empty<PdfName>());
        writer.EndDict();
      }
      writer.EndObj();
    }

    internal override bool Empty
    {
      get
      {
        // A zero-length m_Stream does not count as content, so the result then falls to whether
        // the object was loaded.
        if (m_Stream != null && m_Stream.Length > 0)
          return false;
        if (m_PdfObject is PdfStreamObjectBase)
          return false;
        return !IsLoaded;
      }
    }

    /// <summary>
    /// Handler for the graphics' disposal event; it only drops the reference.
    /// </summary>
    private protected void OnGraphicsDisposed(object _, EventArgs __)
    {
      m_Graphics = null;
    }

    /// <summary>
    /// Prepares dest so new content can be appended after src. src is parsed first to learn the
    /// state it leaves behind. If src ends with an identity transform, no open path and a balanced
    /// state stack, new operators can follow it directly. Otherwise src is wrapped in a
    /// save/restore pair and any unfinished path is ended, so the appended content starts from a
    /// clean state.
    /// </summary>
    private protected static OpenType.ContentWriter OptimizeContent(EldeRaDocument doc, Stream src, ref Stream dest, OpenType.PageResources resources, OpenType.GraphicsState state)
    {
      OpenType.ContentWriter streamWriter;
      OpenType.FormXObjectRenderer msp = new OpenType.FormXObjectRenderer(new OpenType.ContentStreamParser2(doc, src, false, resources), resources, state);
      msp.Initialize();

      // The parse consumed src, so it is rewound for the copies below.
      src.Seek(0, SeekOrigin.Begin);
      if (msp.State.Transform.IsIdentity && msp.Path.IsEmpty() && msp.State.StackDepth == 0)
      {
        // Appending in place: dest already holds the content and only needs a separator.
        if ((object)dest == (object)src)
        {
          dest.Seek(-1, SeekOrigin.End);
          int lastByte = dest.ReadByte();
          // A final byte above 0x20 is not whitespace. For example, a trailing 'Q' would otherwise
          // run into the next operator, so a space is added.
          if (lastByte > 0x20)
          {
            dest.Seek(0, SeekOrigin.End);
            dest.WriteByte(0x20);
          }
          streamWriter = new OpenType.ContentWriter(doc, dest, msp.State, false);
        }
        else
        {
          streamWriter = new OpenType.ContentWriter(doc, dest, msp.State, false);
          streamWriter.CopyFrom(src, true);
        }
      }
      else
      {
        // Content cannot be rewritten into the stream it is read from. A new MemoryStream
        // therefore replaces dest through the ref parameter, and the old stream is disposed after
        // copying.
        bool ownDest = (object)dest == (object)src;
        if (ownDest)
          dest = new MemoryStream();
        // The writer gets no state from the parse, because RestoreState below undoes whatever src
        // changed.
        streamWriter = new OpenType.ContentWriter(doc, dest, null, false);
        streamWriter.SaveState();
        streamWriter.CopyFrom(src, true);
        if (!msp.Path.IsEmpty())
          streamWriter.EndPath();

        streamWriter.RestoreState();
        if (ownDest)
          src.Dispose();
      }
      return streamWriter;
    }

    /// <summary>
    /// Converts points (72 per inch) to the graphics resolution. For example, 612×792 at Resolution
    /// 96 gives 816×1056. Nothing happens if no graphics are open.
    /// </summary>
    internal void SetCanvasSize(SizeF canvasSize)
    {
      if (m_Graphics != null)
      {
        m_Graphics.CanvasSize = new SizeF(canvasSize.Width * m_Graphics.Resolution / 72, canvasSize.Height * m_Graphics.Resolution / 72);
      }
    }

    /// <summary>
    /// Copies decoded content to stream. The position of m_Stream is restored afterwards, so later
    /// writes to it continue where they were.
    /// </summary>
    internal void WriteDecodedContentTo(Stream stream)
    {
      if (m_Stream != null)
      {
        if (m_Graphics != null)
          m_Graphics.ReleaseSavedState();

        if (m_Stream == null || m_Stream.Length == 0)
          return;

        long position = m_Stream.Position;
        m_Stream.Seek(0, SeekOrigin.Begin);
        OpenType.BitFlags.CopyStream(m_Stream, stream, false);
        m_Stream.Position = position;
      }
      else if (m_PdfObject is PdfStreamObjectBase ms)
      {
        // Loaded content is read through the stream info, which is disposed after copying; a null
        // info copies nothing.
        using (PdfStreamInfo streamInfo = ms.GetStreamInfo())
        {
          if (streamInfo != null)
            OpenType.BitFlags.CopyStream(streamInfo.Stream, stream, false);
        }
      }
    }

    /// <summary>
    /// Checks if content stream has some content.
    /// </summary>
    /// <returns><see langword="true" />, if stream has content, otherwise <see langword="false" />.</returns>
    public virtual bool HasContent()
    {
      // A loaded stream object counts as content even if its body is empty, while decoded content
      // needs at least one byte.
      return (m_Stream != null && m_Stream.Length > 0)
             || m_PdfObject is PdfStreamObjectBase;
    }

    /// <summary>
    /// Gets content stream.
    /// </summary>
    /// <returns>Steam, which the content stream is encapsulated in.</returns>
    public virtual Stream GetStream()
    {
      // Returns a separate MemoryStream copy at position 0, so the caller can read or dispose it
      // without moving or closing m_Stream.
      if (m_Stream != null)
      {
        if (m_Graphics != null)
          m_Graphics.ReleaseSavedState();

        // Empty decoded content returns null rather than an empty stream.
        if (m_Stream == null || m_Stream.Length == 0)
          return null;

        var prevPos = m_Stream.Position;
        var ms = new MemoryStream();
        m_Stream.Seek(0, SeekOrigin.Begin);
        OpenType.BitFlags.CopyStream(m_Stream, ms, false);
        m_Stream.Position = prevPos;
        ms.Seek(0, SeekOrigin.Begin);
        return ms;
      }
      if (m_PdfObject is PdfStreamObjectBase ms2)
      {
        return ms2.DetachStream2();
      }
      return null;
    }

    /// <summary>
    /// Sets content stream.
    /// </summary>
    /// <param name="stream">Stream that encapsulates content stream.</param>
    /// <param name="copyStream">Copy <paramref name="stream"/>.</param>
    public void SetContent(MemoryStream stream, bool copyStream = true)
    {
      // Closing the graphics and writer first keeps later drawing from landing in the replaced
      // stream.
      if (m_Graphics != null)
      {
        m_Graphics.Dispose();
        m_Graphics = null;
      }
      if (m_Writer != null)
        m_Writer.Flush();
      // Copying reads the caller's stream from its start into a new buffer. Without the copy, the
      // caller's stream itself becomes the content, so later changes to it show up here.
      if (copyStream)
      {
        m_Stream = new MemoryStream();
        stream.Seek(0, SeekOrigin.Begin);
        OpenType.BitFlags.CopyStream(stream, m_Stream, false);
      } else
      {
        m_Stream = stream;
      }

      // The old loaded body is dropped by turning the object into a plain dictionary.
      if (m_PdfObject is PdfStreamObjectBase sob)
      {
        m_PdfObject = sob.ToPlainDict();
      }
      m_Writer = null;
      // Marks the object as changed so that it is written again.
      m_PdfObject.Changed = true;
    }
  }
}
