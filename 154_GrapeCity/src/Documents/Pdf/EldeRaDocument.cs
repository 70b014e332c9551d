/*
 * Writes an EldeRaDocument out as PDF. SaveInternal checks the save request, sets the write mode
 * and picks a stream writer for linearized, incremental or ordinary output. WriteBody then
 * finalizes the object model, writes each top-level object and ends with a cross-reference table
 * or stream. FinalizeObjects stamps pages, fields, outlines and article threads with a newly
 * incremented DocId, and ShouldWriteObject later writes only objects carrying it. Save state such
 * as the write mode, writer, signature properties and offsets lives in fields that SaveInternal
 * sets and resets in its finally block. Starting a second save while one is running throws.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf.AcroForms;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Articles;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Localization;
using static GrapeCity.Documents.Pdf.Metadata;
using GrapeCity.Documents.Pdf.Recognition;
using GrapeCity.Documents.Pdf.Security;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Structure;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Pdf.Writer;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.Pdf
{
  public partial class EldeRaDocument
  {
    #region static fields

    const int DefaultPrecision = 16;
    internal const int UnlimitedObjectStreamSize = int.MaxValue;
    const bool DefaultCompressObjectStreams = false;
    /// <summary>
    /// Smallest change in the completed fraction that makes ReportProgress raise another saving
    /// notification.
    /// </summary>
    const float ProgressReportThreshold = 0.05f; // 5%
    const CompressionLevel DefaultCompressionLevel = CompressionLevel.Fastest;
    const PaperKind DefaultPaperKind = PaperKind.Letter;
    const FontEmbedMode DefaultFontEmbedMode = FontEmbedMode.EmbedSubset;
    const FontEmbedMode NoFontEmbedMode = FontEmbedMode.NotEmbed;
    const PdfFontFormat DefaultFontFormat = PdfFontFormat.Type0AutoOneByteEncoding;
    const bool DefaultIncludeXmp = false;
    /// <summary>
    /// Keys the constructor falls back to when the caller passes no license key.
    /// </summary>
    static string DefaultLicenseKey, TrialLicenseKey, InternalLicenseKey;
    static ICMapProvider CMapProviderInstance;
    static bool IsStaticInitialized = false;

    // [ThreadStatic] allows to set a log only for the current thread.
    [EditorBrowsable(EditorBrowsableState.Never)]
    [ThreadStatic]
    public static Log.Log ParserLog;

    internal static int? ObjectStreamLimit;


    #endregion

    #region object model

    FontEmbedMode EmbedMode = FontEmbedMode.EmbedSubset;
    GrapeCity.Documents.Pdf.Graphics.Images.PdfImageHandlerCollection ImageHandlers2;
    Dictionary<OpenType.GraphicsStateKey, OpenType.ExtGStateWrapper> WidgetHandlerMap;
    internal Dictionary<OpenType.HatchKey, OpenType.ColorSpaceResource> ExtraHandlerMap;

    FontHandlerCollection FontHandlers2;

    FontEmbedMode FontEmbedOption;
    PdfFontFormat FontFormatOption;
    Utf32CodeSet UsedCharacters;

    IFontCollection FontCollection2;

    ImageOptions ImageOptionsValue;

    Recognition.RecognitionOptions RecognitionOptionsValue = AdvancedRecognitionOptions.Default;

    DocumentInfo DocumentInfoValue;
    Security.Security SecurityValue;
    internal OpenType.DocumentCore Core;
    FileID FileIdentifier;
    bool IsSaving;

    CompressionLevel CompressionLevelValue = CompressionLevel.Fastest;

    SizeF PageSize2;
    PaperKind PaperKindValue;
    bool IsLinearizedRequested;
    /// <summary>
    /// PDF version stored as major times ten plus minor, so 17 means 1.7. SetVersionFromString only
    /// ever raises it, and GetVersionString uses it as a lower bound.
    /// </summary>
    int PdfVersionMinor = 10;
    bool HasSignatureField, IsClosed;

    internal OpenType.ObjectTable ObjectTableValue;
    internal PdfDocStreamWriter streamWriter;
    /// <summary>
    /// Idle outside a save. SaveInternal refuses to start unless it is Idle and restores Idle in
    /// its finally block.
    /// </summary>
    internal OpenType.DocumentMode CurrentWriteState;

    Stream OutputStream;
    internal bool IsIncrementalUpdate; // writing incremental update
    internal bool IsLinearizedSave;
    internal int ObjectStreamMaxCount;
    internal PdfStreamHandling StreamHandlingMode;

    /// <summary>
    /// FinalizeObjects increments this on every save and stamps objects with the new value.
    /// ShouldWriteObject skips objects carrying any other id, except int.MaxValue.
    /// </summary>
    internal int DocId; // 0 means newly created document
    internal int SaveCount; // number of sections in existing document
    /// <summary>
    /// Start position of the last cross-reference section written. It is -1 until a save writes
    /// one, and it is emitted as Prev when an incremental update follows.
    /// </summary>
    internal long LastObjectOffset; // previous offset

    /// <summary>
    /// Pattern colour space over DeviceRGB, created once per document and kept for its lifetime.
    /// </summary>
    internal readonly OpenType.ColorSpaceHolder DefaultColorSpace = new OpenType.ColorSpaceHolder(new PdfArray(PdfName.Std.Pattern, PdfName.Std.DeviceRGB));
    internal OpenType.PostScriptContext DocumentSource;

    OpenType.DocumentContext PageTreeRoot = OpenType.FontMatcher.Instance;
    int ProgressCounter, ProgressTotal;
    float ProgressFraction;
    LongOperationEventHandler SavingDocumentHandler;

    internal OpenType.XrefTable PageTreeStateValue;
    internal OpenType.PdfDocumentParser IncrementalSource;
    internal List<EmbeddedFileStream> EmbeddedFiles2;

    /// <summary>
    /// The offsets below are reset to -1 by SaveInternal. Signature contents are written only when
    /// all three end up positive after the body is written.
    /// </summary>
    internal long SignatureObjectOffset;

    internal int SignatureByteRangeOffset;
    internal long SignatureContentsOffset;

    internal SignatureProperties SignatureProps;
    internal TimeStampProperties TimeStampProps;
    /// <summary>
    /// Digest value placed in every signature reference dictionary that SaveInternal builds.
    /// </summary>
    static readonly PdfString DefaultDigestString = new PdfString("aa");

    const string XmlDeclaration = "<?xml version=\"1.0\"?>";

    OpenType.PdfLicenseInfo LicenseContextValue;
    #endregion

    #region ctor

    /// <summary>
    /// GetCallingAssembly inspects the caller's stack frame, so inlining this constructor could
    /// report the wrong assembly; NoInlining keeps the caller's frame intact.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public EldeRaDocument(string licenseKey = null)
    {
      var callingAssembly = Assembly.GetCallingAssembly();
      bool isInternal = OpenType.LicenseValidator2.IsGrapeCityAssembly(callingAssembly, true);
      // Without an explicit key, callers recognised by IsGrapeCityAssembly get the internal key
      // and all other callers get the trial key.
      if (licenseKey == null)
      {
        if (isInternal)
          licenseKey = InternalLicenseKey;
        else
          licenseKey = TrialLicenseKey;
      }
      // The license is validated before any document state exists, so a rejected key stops
      // construction before InitializeState runs.
      OpenType.LicenseValidator2.ValidateLicense(isInternal, licenseKey, true);
      LicenseContextValue = new OpenType.PdfLicenseInfo(licenseKey, isInternal);
      this.InitializeState();
    }

    /// <summary>
    /// Builds every per-document structure: cross-reference state, object table, graphics-state and
    /// hatch maps, image and font handler collections, image options, security and the document
    /// core. It then calls Clear.
    /// </summary>
    void InitializeState()
    {
      this.PageTreeStateValue = new OpenType.XrefTable(this);
      PageTreeRoot = OpenType.FontMatcher.Instance;
      this.IsSaving = false;
      this.LastObjectOffset = -1;

      // Save properties:

      CompressionLevelValue = CompressionLevel.Fastest;
      this.EmbedMode = FontEmbedMode.EmbedSubset;
      this.FontEmbedOption = FontEmbedMode.NotEmbed;
      // 612 by 792 points is 8.5 by 11 inches at 72 points per inch, which matches the Letter
      // paper kind set below.
      this.PageSize2 = new SizeF(612, 792);
      this.IsLinearizedRequested = false;
      this.PaperKindValue = PaperKind.Letter;
      this.ObjectTableValue = new OpenType.ObjectTable(this);

      WidgetHandlerMap = new Dictionary<OpenType.GraphicsStateKey, OpenType.ExtGStateWrapper>();
      ExtraHandlerMap = new Dictionary<OpenType.HatchKey, OpenType.ColorSpaceResource>();

      this.ImageHandlers2 = new PdfImageHandlerCollection(this);

      FontHandlers2 = new FontHandlerCollection(this);

      ImageOptionsValue = new ImageOptions();
      this.SecurityValue = new GrapeCity.Documents.Pdf.Security.Security(this);

      Core = new OpenType.DocumentCore(this);

      this.Clear();
    }
    #endregion

    #region methods

    /// <summary>
    /// Writes the PDF header line with the current version string, followed by the binary marker
    /// line.
    /// </summary>
    void WriteHeader()
    {
      this.streamWriter.Write(OpenType.PdfTokens.PdfHeader);
      this.streamWriter.Write(PdfVersion);
      this.streamWriter.Write(OpenType.PdfTokens.NewLine);
      this.streamWriter.Write(OpenType.PdfTokens.BinaryMarker);
    }

    /// <summary>
    /// Runs once per save, before any object is written. It prepares the core (plus incremental and
    /// conformance steps when they apply), stamps the new DocId, syncs form fields, regenerates
    /// annotation appearances, flushes fonts, prepares optional content and the structure tree, and
    /// finally fixes references and completes outlines and article threads.
    /// </summary>
    void FinalizeObjects()
    {
      Core.PrepareForSave();
      if (IncrementalSource != null)
        Core.PrepareIncrementalSave();

      if (this.ConformanceLevel != PdfAConformanceLevel.None)
      {
        Core.ApplyConformance();
      }

      // Each save gets a fresh id. For example, DocId goes from 1 to 2, every object stamped below
      // carries 2, and ShouldWriteObject then rejects objects still carrying 1.
      DocId++;

      foreach (Page page in this.Core.PageTree.AllPages)
      {
        page.SetDocID(DocId);
      }

      foreach (Field field in this.Core.AcroForm.Fields)
      {
        field.SetDocId(DocId);
      }

      Core.SetDocId(DocId);
      Core.Outlines.SetDocId(DocId);

      foreach (var thread in this.Core.ArticleThreads)
      {
        thread.SetDocId(DocId);
      }

      // Form fields are synced before the page tree is prepared and before widget appearances are
      // regenerated below.
      Core.AcroForm.SyncFields();
      Core.PageTree.PrepareForSave();

      //to prevent adding duplicates while iterating
      var annotations = new HashSet<AnnotationBase>();
      foreach (Page page in this.Core.PageTree.AllPages)
      {
        foreach (AnnotationBase pageAnnotation in page.Annotations)
        {
          annotations.Add(pageAnnotation);
        }
      }
      // Appearances are updated from the collected set only after page iteration has finished, so
      // no page's annotation collection is changed while it is being enumerated.
      foreach (var annotation in annotations)
      {
        annotation.UpdateAppearance();
      }

      // Each font handler is flushed once, after all annotation appearances have been regenerated.
      foreach (var fontHandler in this.FontHandlers)
      {
        fontHandler.Flush();
      }

      // In linearized output, named destinations from both the legacy dictionary and the names
      // tree are made direct instead of staying separate indirect objects.
      if (Linearized)
      {
        foreach (var destination in Core.NamedDestinations.Entries.Values)
        {
          var wrapper = destination as PdfWrapperBase;
          wrapper?.MakeDirect();
        }

        foreach (var destination in Core.NamesTree.DestinationTree.Entries.Values)
        {
          var wrapper = destination as PdfWrapperBase;
          wrapper?.MakeDirect();
        }
      }

      Core.OptionalContent.Prepare();
      Core.StructTree.Prepare();

      // References are updated only after optional content and the structure tree are prepared, so
      // objects created by those steps are included.
      Core.UpdateReferences();

      this.Core.Outlines.Complete();
      this.Core.ArticleThreads.Complete();
    }

    /// <summary>
    /// Finalizes the object table and releases the core's save state. SaveInternal calls this from
    /// its finally block, so it runs even when writing throws.
    /// </summary>
    private void FinishWriting()
    {
      this.ObjectTableValue.FinalizeObjects();
      this.Core.ReleaseSaveState();
    }

    /// <summary>
    /// Writes a classic cross-reference section. For example, with ids 1–4 used, id 5 free, ids 6–7
    /// used and Count 8, it writes subsection "0 5" (the free head plus ids 1–4) and then "6 2". It
    /// finishes with the trailer and startxref.
    /// </summary>
    void WriteCrossRefTable()
    {
      long startPosition = this.streamWriter.GetPosition();
      this.streamWriter.Write(OpenType.PdfTokens.Xref);
      this.streamWriter.Write(OpenType.PdfTokens.NewLine);
      // The first subsection always starts at id 0 and ends at the first free id, so any objects
      // used from id 1 onward follow the free-list head in one run.
      int sectionEnd = this.ObjectTableValue.FindNextFree(1);
      this.streamWriter.Write("0 ");
      this.streamWriter.WriteIntValue(sectionEnd);
      this.streamWriter.Write(OpenType.PdfTokens.NewLine);
      // Entry for object 0: the head of the free list, with the maximum generation number required
      // by the PDF format.
      this.streamWriter.Write("0000000000 65535 f");
      this.streamWriter.Write(OpenType.PdfTokens.NewLine);
      for (var objectId = 1; objectId < sectionEnd; objectId++)
      {
        this.streamWriter.WriteCrossRefTableItem(objectId);
      }

      var count = this.ObjectTableValue.Count;
      // Each further pass skips free ids and writes one subsection header (first id, run length)
      // followed by the entries of that contiguous run of used ids.
      while (sectionEnd < count)
      {
        sectionEnd = this.ObjectTableValue.FindNextUsed(sectionEnd);
        if (sectionEnd >= count)
          break;
        var sectionStart = sectionEnd;
        sectionEnd = this.ObjectTableValue.FindNextFree(sectionEnd);
        this.streamWriter.WriteIntValue(sectionStart);
        this.streamWriter.WriteByte(32);
        this.streamWriter.WriteIntValue(sectionEnd - sectionStart);
        this.streamWriter.Write(OpenType.PdfTokens.NewLine);

        for (var objectId = sectionStart; objectId < sectionEnd; objectId++)
        {
          this.streamWriter.WriteCrossRefTableItem(objectId);
        }
      }

      // Object number of the encryption dictionary, or -1 when there is no encryptor or it has not
      // been given an id.
      var encryptId = (this.SecurityValue.Encryptor != null) && !this.SecurityValue.Encryptor.ObjID.IsEmpty() ? this.SecurityValue.Encryptor.ObjID.ID : -1;
      // A Prev offset is passed only for incremental updates, pointing the new trailer at the
      // previous cross-reference section. Otherwise -1 suppresses it.
      this.streamWriter.WriteCrossRefTableTrailer(startPosition, this.ObjectTableValue.Count, this.IsIncrementalUpdate ? this.LastObjectOffset : -1, this.Core.ObjID.ID, encryptId, true, true, 0);
      // Remembered so that a later incremental save can chain back to this section.
      this.LastObjectOffset = startPosition;
    }

    /// <summary>
    /// Writes the cross-reference data as a stream object. Each row holds a type column, an offset
    /// column and a third column, and the width of every column is the smallest whole number of
    /// bytes that fits the largest value. The Index array lists (first id, count) pairs for each
    /// run of used ids.
    /// </summary>
    void WriteCrossRefStream()
    {
      var startPosition = this.streamWriter.GetPosition();
      this.streamWriter.BeginObj("Cross-Reference Stream", useObjectStreamsIfPossible: false);

      var indexRanges = new List<int>();
      using (var data = new MemoryStream())
      {
        var objectCount = this.ObjectTableValue.Count;
        var objectStreams = this.streamWriter.ObjectStreams;
        int maxGeneration = ObjectTableValue.GetMaxGeneration();
        long lastOffset = ObjectTableValue.GetLastDirectOffset();

        // The offset column must also hold object-stream object numbers, and the third column must
        // hold positions within a stream. So the largest stream id and the largest per-stream
        // object count are gathered first.
        int lastStreamId;
        int maxObjectsInStream;
        if (objectStreams.Count > 0)
        {
          lastStreamId = objectStreams[objectStreams.Count - 1].StreamObjID;
          maxObjectsInStream = objectStreams[0].ObjectCount;
          for (var i = 1; i < objectStreams.Count; i++)
          {
            maxObjectsInStream = Math.Max(maxObjectsInStream, objectStreams[i].ObjectCount);
          }
        }
        else
        {
          lastStreamId = 0;
          maxObjectsInStream = 0;
        }

        // The offset column width comes from the larger of the last stream id and the last direct
        // offset. For example, a last offset of 70000 gives log2 of about 16.09, rounded up to 17
        // bits, and (17+7)>>3 = 3 bytes.
        var colS = Math.Max(lastStreamId, lastOffset);
        var offBytes = ((int)Math.Ceiling(Math.Log(colS, 2)) + 7) >> 3;

        int col1Bytes;
        int col3Bytes;
        if (objectStreams.Count > 0)
        {
          // some object streams should be created
          col1Bytes = 1;

          // The third column must fit both generation numbers and in-stream positions. For
          // example, a 100-object stream with no generations gives colS 99, log2(100) rounded up
          // to 7 bits, and 1 byte.
          colS = Math.Max(maxObjectsInStream - 1, maxGeneration);
          // A zero or negative value would give a zero or invalid width, so the width is
          // fixed at one byte instead.
          if (colS <= 0)
            col3Bytes = 1;
          else
            col3Bytes = ((int)Math.Ceiling(Math.Log(colS + 1, 2)) + 7) >> 3;
        }
        else if (maxGeneration > 0)
        {
          // Without object streams every entry is type 1, so the type column is dropped (width 0).
          // The third column is kept only because some generation is non-zero.
          col1Bytes = 0;
          col3Bytes = ((int)Math.Ceiling(Math.Log(maxGeneration + 1, 2)) + 7) >> 3;
        }
        else
        {
          // With no object streams and all generations zero, rows hold only the offset. Both the
          // type and generation columns have width 0, and the PDF format reads their values as 1
          // and 0.
          col1Bytes = 0;
          col3Bytes = 0;
        }

        var firstId = 1;

        // Walks runs of consecutive used ids. Each run adds a start/count pair to Index and one
        // row per id, so free ids never get rows.
        for (var index = firstId; index < objectCount;)
        {
          index = this.ObjectTableValue.FindNextUsed(index);
          if (index >= objectCount)
            break;
          var rangeStart = index;
          index = this.ObjectTableValue.FindNextFree(index);
          indexRanges.Add(rangeStart);
          indexRanges.Add(index - rangeStart);
          for (var objectId = rangeStart; objectId < index; objectId++)
          {
            OpenType.ObjectTable.ObjectRecord entry = this.ObjectTableValue.GetEntry(objectId);
            // An entry with no object stream index is stored directly in the file: type 1, byte
            // offset, then generation when that column exists.
            if (entry.ObjectStreamIndex < 0)
            {
              var offset = entry.Offset;
              var pdfObject = entry.PdfObject;
              var generation = pdfObject == null ? 0 : pdfObject.ObjID.Gen;
              // The type byte is written only when the column has width; when the width is 0,
              // readers take type 1 by default.
              if (col1Bytes > 0)
              {
                data.WriteByte(1);
              }

              OpenType.DocumentUtilities.WriteBigEndian(data, offset, offBytes);
              if (col3Bytes > 0)
              {
                OpenType.DocumentUtilities.WriteBigEndian(data, generation, col3Bytes);
              }
            }
            else
            {
              // An object stored inside an object stream gets type 2, the stream's object number
              // in the offset column, and the entry's Offset value in the third column.
              var offset = entry.Offset;
              var colPos = objectStreams[entry.ObjectStreamIndex].StreamObjID;
              data.WriteByte(2);
              OpenType.DocumentUtilities.WriteBigEndian(data, colPos, offBytes);
              OpenType.DocumentUtilities.WriteBigEndian(data, offset, col3Bytes);
            }
          }
        }

        this.streamWriter.BeginDict();
        this.streamWriter.AddDictEntry(PdfName.Std.Type, PdfName.Std.XRef);
        this.streamWriter.AddDictEntry(PdfName.Std.Index, indexRanges, null);
        this.streamWriter.AddDictEntry(PdfName.Std.W, new[] { col1Bytes, offBytes, col3Bytes }, null);
        this.streamWriter.AddDictEntry(PdfName.Std.Size, this.ObjectTableValue.Count);
        if (this.IsIncrementalUpdate)
        {
          this.streamWriter.AddDictEntry(PdfName.Std.Prev, this.LastObjectOffset);
        }

        // Root is referenced only when the catalog has been given an object number.
        if (this.Core.ObjID.ID > 0)
          this.streamWriter.AddDictEntryObjRef(PdfName.Std.Root, this.Core.ObjID.ID);
        this.streamWriter.AddDictEntry(PdfName.Std.Info, this.DocumentInfoValue);

        if (this.SecurityValue.Encryptor != null && !this.SecurityValue.Encryptor.ObjID.IsEmpty())
          this.streamWriter.AddDictEntryObjRef(PdfName.Std.Encrypt, this.SecurityValue.Encryptor.ObjID);
        this.streamWriter.AddDictEntry(PdfName.Std.ID, this.FileIdentifier);

        // Rows are Up-predicted over a row width equal to the sum of the three column widths, and
        // the same width is declared as Columns with Predictor 12 so readers can undo it.
        if (this.CompressionLevelValue != CompressionLevel.NoCompression)
        {
          var encoded = OpenType.PredictorFilter.EncodeUp(data.GetBuffer(), (int)data.Length, col1Bytes + offBytes + col3Bytes);
          using (var encodedStream = new MemoryStream(encoded))
          {
            var decodeParms = new PdfDict();
            decodeParms.Set(PdfName.Std.Predictor, PdfNumber.Std.V12);
            decodeParms.Set(PdfName.Std.Columns, new PdfNumber(col1Bytes + offBytes + col3Bytes));
            this.streamWriter.EndStream(encodedStream, PdfName.Std.FlateDecode, decodeParms, true,
                                    EncryptionStreamType.CrossReferenceStream, true);
          }
        }
        else
        {
          // The uncompressed buffer was written to the end, so it is rewound before being handed
          // to EndStream.
          data.Seek(0, SeekOrigin.Begin);
          this.streamWriter.EndStream(data, null, null, true,
                                  EncryptionStreamType.CrossReferenceStream, true);
        }
      }

      this.streamWriter.EndObj();
      // The cross-reference stream closes the file itself, so startxref and the end-of-file marker
      // follow it directly.
      this.streamWriter.Write(OpenType.PdfTokens.StartXref);
      this.streamWriter.Write(OpenType.PdfTokens.NewLine);
      this.streamWriter.WriteLongValue(startPosition);
      this.streamWriter.Write(OpenType.PdfTokens.NewLine);
      this.streamWriter.Write(OpenType.PdfTokens.EofMarker);
      this.streamWriter.Write(OpenType.PdfTokens.NewLine);

      this.LastObjectOffset = startPosition;
    }

    /// <summary>
    /// Finalizes the object model, then writes top-level objects through WriteIndirectIfNeeded,
    /// which writes only what still needs writing. Page objects go through the core. The catalog
    /// (Core) and file identifier come last among the objects, followed by any pending object
    /// streams.
    /// </summary>
    void WriteBody()
    {
      this.FinalizeObjects();

      this.streamWriter.WriteIndirectIfNeeded(DocumentInfoValue);

      this.streamWriter.WriteIndirectIfNeeded(this.Core.Metadata);
      foreach (var field in this.Core.AcroForm.Fields)
      {
        this.streamWriter.WriteIndirectIfNeeded(field);
      }

      this.streamWriter.WriteIndirectIfNeeded(this.Core.PageTree);
      Core.WritePageObjects(streamWriter);
      this.streamWriter.WriteIndirectIfNeeded(this.Core.AcroForm);
      this.streamWriter.WriteIndirectIfNeeded(this.Core.GetNamesDict());
      this.streamWriter.WriteIndirectIfNeeded(this.Core.GetViewerPreferences());
      this.streamWriter.WriteIndirectIfNeeded(this.Core.Outlines);
      this.streamWriter.WriteIndirectIfNeeded(this.Core.GetPageLabels());
      this.streamWriter.WriteIndirectIfNeeded(this.Core.ArticleThreads);
      this.streamWriter.WriteIndirectIfNeeded(this.Core.GetOpenAction());
      this.streamWriter.WriteIndirectIfNeeded(this.Core.OutputIntents);

      this.streamWriter.WriteIndirectIfNeeded(this.Core.OptionalContent);
      this.streamWriter.WriteIndirectIfNeeded(this.Core.StructTree);
      this.streamWriter.WriteIndirectIfNeeded(this.SecurityValue.EncryptHandler);

      this.streamWriter.WriteIndirectIfNeeded(Core);

      this.streamWriter.WriteIndirectIfNeeded(this.FileIdentifier);

      // Object streams are written only after every object has been queued into them.
      if (this.streamWriter.ObjectStreams.Count > 0)
        this.streamWriter.WriteAllObjectStreams();

      // A cross-reference stream is required once object streams exist, and also when an
      // incremental update extends a source whose cross-reference was located by fallback.
      // Otherwise a classic table is written.
      if (this.streamWriter.ObjectStreams.Count > 0 || (this.IsIncrementalUpdate && this.IncrementalSource != null && this.IncrementalSource.xrefLocation == OpenType.PdfDocumentParser.XRefLocation.Fallback))
      {
        this.WriteCrossRefStream();
      }
      else
      {
        this.WriteCrossRefTable();
      }
    }

    #endregion

    #region SaveImpl

    /// <summary>
    /// Runs a single save. It validates the arguments, derives the linearized, incremental and
    /// object-stream settings, prepares signature or time-stamp fields, writes the document, and
    /// then fills in signature contents if every signature offset was recorded. The finally block
    /// always finishes writing and restores Idle, even on failure.
    /// </summary>
    void SaveInternal(SignatureProperties signatureProperties, TimeStampProperties timeStampProperties, Stream stream, SavePdfOptions options)
    {
      // The stream the document was loaded from may be the save target only for an incremental
      // update, which appends to it.
      if (this.IncrementalSource != null && this.IncrementalSource.Source == stream && options.Mode != SaveMode.IncrementalUpdate)
      {
        throw new InvalidOperationException(Strings.InvalidStreamForSave);
      }

      if (this.CurrentWriteState != OpenType.DocumentMode.Idle)
        throw new InvalidOperationException();

      if (signatureProperties != null)
      {
        if (signatureProperties.SignatureField != null && signatureProperties.SignatureField.Doc != this)
          throw new ArgumentException("SignatureProperties.SignatureField should belong to the signed document.");

        if (signatureProperties.SignatureBuilder == null)
          throw new ArgumentException("SignatureProperties.SignatureBuilder should not be null.");
      }

      if (timeStampProperties != null)
      {
        if (timeStampProperties.SignatureField != null && timeStampProperties.SignatureField.Doc != this)
          throw new ArgumentException("TimeStampProperties.SignatureField should belong to the signed document.");

        if (timeStampProperties.TimeStamp == null)
          throw new ArgumentException("TimeStampProperties.TimeStamp should not be null.");
      }
      this.IsLinearizedSave = options.Mode == SaveMode.Linearized;
      // An incremental update is honoured only for documents that already have saved sections;
      // otherwise the save is written in full.
      if (this.SaveCount > 0)
      {
        this.IsIncrementalUpdate = options.Mode == SaveMode.IncrementalUpdate;
      }
      else
      {
        this.IsIncrementalUpdate = false;
      }

      this.StreamHandlingMode = options.PdfStreamHandling;

      // Zero means no object streams. Multiple allows at most 256 objects per stream, and the
      // single option allows no practical limit. Appends to a source whose cross-reference was
      // found normally never use them.
      this.ObjectStreamMaxCount = 0;
      if (options.UseObjectStreams != UseObjectStreams.None)
      {
        if (!this.IsIncrementalUpdate || this.IncrementalSource == null || this.IncrementalSource.xrefLocation == OpenType.PdfDocumentParser.XRefLocation.Fallback)
        {
          if (options.UseObjectStreams == UseObjectStreams.Multiple)
            this.ObjectStreamMaxCount = 256;
          else
            this.ObjectStreamMaxCount = int.MaxValue;
        }
      }

      if (signatureProperties != null)
      {
        // Without a target field, a signature field with no pages and no widgets is added, so the
        // signature is invisible.
        if (signatureProperties.SignatureField == null)
        {
          var sf = new SignatureField();
          sf.Name = "SignatureHolder";
          sf.Widget.Pages.Clear(); //hidden signature
          sf.Widgets.Clear();

          this.Core.AcroForm.Fields.Add(sf);
          signatureProperties.SignatureField = sf;
        }
        else
        {
          if (signatureProperties.SignatureAppearance != null && signatureProperties.SignatureField.Widgets.Count > 0)
          {
            var wa = signatureProperties.SignatureField.Widgets[0];
            var appearance = wa.CreateFormXObjectForRect();

            appearance.Graphics.DrawSignatureButton(appearance.Bounds, wa.BackColor, wa.Border, signatureProperties);
            if (wa.SetNormalAppearance(appearance))
              wa.DisableAutoAppearance();
          }
        }

        this.SignatureProps = signatureProperties;

        SignatureObjectOffset = -1;
        SignatureByteRangeOffset = -1;
        SignatureContentsOffset = -1;
      }

      if (timeStampProperties != null)
      {
        // A time stamp without a field gets one placed on the first page with an empty rectangle.
        if (timeStampProperties.SignatureField == null)
        {
          var sf = new SignatureField();
          sf.Name = "SignatureHolder";
          sf.Widget.Page = this.Pages[0];
          sf.Widget.Rect = new RectangleF();

          this.Core.AcroForm.Fields.Add(sf);
          timeStampProperties.SignatureField = sf;
        }
        else
        {
          if (timeStampProperties.SignatureAppearance != null && timeStampProperties.SignatureField.Widgets.Count > 0)
          {
            var wa = timeStampProperties.SignatureField.Widgets[0];
            var appearance = wa.CreateFormXObjectForRect();

            appearance.Graphics.DrawTimeStampButton(appearance.Bounds, wa.BackColor, wa.Border, timeStampProperties);
            if (wa.SetNormalAppearance(appearance))
              wa.DisableAutoAppearance();
          }
        }

        this.TimeStampProps = timeStampProperties;

        SignatureObjectOffset = -1;
        SignatureByteRangeOffset = -1;
        SignatureContentsOffset = -1;
      }

      this.CurrentWriteState = OpenType.DocumentMode.Saving;
      // Linearized and incremental saves each use their own writer type, and ordinary saves use
      // the base writer.
      if (IsLinearizedSave)
        this.streamWriter = new OpenType.IObjectVisitor(this, stream);
      else if (this.IsIncrementalUpdate)
        this.streamWriter = new OpenType.ObjectStreamWriter(this, stream);
      else
        this.streamWriter = new PdfDocStreamWriter(this, stream);
      try
      {
        if (this.CurrentWriteState != OpenType.DocumentMode.Finalizing)
        {
          this.ApplyUnlicensedWatermark();
        }

        this.ObjectTableValue.InitializeForLoad();

        if (IsIncrementalUpdate)
        {
          // When the target is a different, empty stream, the original file is copied into it
          // first so the update can be appended. Otherwise the writer moves to the end of the
          // target.
          if (this.IncrementalSource != null && this.IncrementalSource.Source != stream && stream.Length <= 0)
          {
            IncrementalSource.Source.Seek(0, SeekOrigin.Begin);
            OpenType.BitFlags.CopyStream(IncrementalSource.Source, stream, false);
          }
          else
          {
            stream.Seek(0, SeekOrigin.End);
          }

          // Separates the appended section from the existing bytes.
          this.streamWriter.Write(OpenType.PdfTokens.NewLine);

          var decryptHandler = this.SecurityValue.DecryptHandler; // shortcut

          // An incremental update to an encrypted document reuses the decryptor as the encryptor,
          // so new objects are encrypted the same way as existing ones.
          if (decryptHandler != null)
            this.SecurityValue.Encryptor = this.SecurityValue.Decryptor;
        }
        else
        {
          this.WriteHeader();

          // Encryption setup runs only for a full rewrite and only if decryption did not fail.
          var encryptHandler = SecurityValue.EncryptHandler;
          if (encryptHandler != null && SecurityValue.Status != DecryptionStatus.Failed)
            encryptHandler.PrepareDocument(this);
        }

        Signature signature = null;
        object signatureState = null;
        if (signatureProperties != null)
        {
          // The builder supplies the filter, the subfilter, the ByteRange offset and an opaque
          // state object that is passed back when the contents are written.
          signatureProperties.SignatureBuilder.Prepare(this, out var filter, out var subFilter, out SignatureByteRangeOffset, out signatureState);

          signature = new Signature(this);
          signature.Filter = filter;
          signature.SubFilter = subFilter;
          signature.Name = signatureProperties.SignerName;
          signature.SigningTime = (PdfDateTime?)signatureProperties.SigningDateTime;
          signature.Location = signatureProperties.Location;
          signature.Reason = signatureProperties.Reason;
          signature.ContactInfo = signatureProperties.ContactInfo;

          signatureProperties.SignatureField.SetPdfValue(signature);

          // Widgets of locked fields are marked locked, and a FieldMDP reference listing those
          // fields is attached to the signature.
          if (signatureProperties.SignatureField is SignatureField sgf && sgf.LockedFields != null)
          {
            sgf.LockedFields.ForEachLockedField(Core.AcroForm.Fields, f =>
            {
              foreach (var w in f.Widgets)
                w.Locked = true;
            });
            var sigRef = Signature.CreateSigRefDict(PdfName.Std.MD5, DefaultDigestString, PdfNumber.Std.V0, PdfNumber.Std.V0,
                   PdfName.Std.FieldMDP, Signature.CreateLockedFieldsDict(sgf.LockedFields));
            signature.AddReference(sigRef);
          }

          // Document access permissions become a DocMDP reference on the signature.
          if (signatureProperties.DocumentAccessPermissions.HasValue)
          {
            var sigRef = Signature.CreateSigRefDict(PdfName.Std.MD5, DefaultDigestString, PdfNumber.Std.V0, PdfNumber.Std.V0,
              PdfName.Std.DocMDP, Signature.CreatePermissionsDict(signatureProperties.DocumentAccessPermissions.Value));
            signature.AddReference(sigRef);
          }

        }
        else if (timeStampProperties != null)
        {
          // A positive value is set here because the contents-writing step after the body requires
          // a positive ByteRange offset.
          SignatureByteRangeOffset = 8192;

          signature = new Signature(this);
          signature.Filter = "Adobe.PPKLite";
          signature.SubFilter = "ETSI.RFC3161";
          signature.Type = "DocTimeStamp";

          timeStampProperties.SignatureField.SetPdfValue(signature);
        }

        // The progress total is the page count plus the number of image handlers, and an initial 0
        // is reported before writing starts.
        if (SavingDocumentHandler != null)
        {
          ProgressCounter = 0;
          ProgressTotal = Core.PageTree.AllPages.Count + this.ImageHandlers2.Count;
          ProgressFraction = 0;
          OnSavingDocument(ProgressFraction, false);
        }

        if (this.IsLinearizedSave)
          WriteLinearizedDocument();
        else
          this.WriteBody();

        this.streamWriter.Flush();

        // Contents are written only after a flush, and only if writing recorded all three offsets.
        // If any offset is still -1, the signature is left unfilled.
        if (signature != null && SignatureObjectOffset > 0 && SignatureByteRangeOffset > 0 && SignatureContentsOffset > 0)
        {
          signature.WriteSignatureContents(0, signatureState);
        }

        // Makes sure listeners see completion when the threshold-based updates stopped short of 1.
        if (SavingDocumentHandler != null && ProgressFraction < 1)
          OnSavingDocument(1, false);
      }
      finally
      {
        // Save-only state is cleared here so that a failed save still leaves the document Idle for
        // the next attempt.
        this.FinishWriting();
        this.streamWriter = null;
        this.SignatureProps = null;
        this.TimeStampProps = null;
        this.CurrentWriteState = OpenType.DocumentMode.Idle;
      }
    }
    #endregion

    #region CallBackMethod
    /// <summary>
    /// This protected virtual function runs when PdfDoc updates saving progress
    /// </summary>
    /// <param name="progress">Document saving progress</param>
    /// <param name="canCancel">Flag that indicates whether the operation can be cancelled</param>
    /// <returns>Flag that indicates whether to continue </returns>
    protected virtual bool OnSavingDocument(float progress, bool canCancel)
    {
      // Without a handler, saving always continues.
      if (SavingDocumentHandler == null)
        return true;

      var e = new LongOperationEventArgs(progress, canCancel);
      this.SavingDocumentHandler(this, e);
      // Stops only when cancelling was allowed and the handler asked to cancel. Every call in this
      // document passes false, so saving is never cancelled from here.
      return !(e.CanCancel && e.Cancel);
    }

    #endregion

    #region private methods

    [System.Runtime.CompilerServices.MethodImpl(
      System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    internal void CheckDecryption()
    {
      // Throws for operations that need the content of a document whose decryption failed.
      if (SecurityValue.DecryptionStatus == DecryptionStatus.Failed)
      {
        throw new PdfSecurityException(Strings.SecurityInvalidOperationEncryptedDocument);
      }
    }
    #endregion

    #region internal methods

    /// <summary>
    /// Counts one more finished item, but notifies only when the fraction has moved more than 5%
    /// since the last report. With a total of 40 items, each item adds 0.025, so reports happen at
    /// items 3, 6, 9 and so on.
    /// </summary>
    internal void ReportProgress()
    {
      if (SavingDocumentHandler == null) return;
      ProgressCounter++;
      var fraction = (float)ProgressCounter / ProgressTotal;
      if (Math.Abs(fraction - ProgressFraction) > ProgressReportThreshold)
      {
        ProgressFraction = fraction;
        OnSavingDocument(ProgressFraction, false);
      }
    }

    /// <summary>
    /// Checks pages.
    /// </summary>
    internal bool AllPagesMatch(Func<OpenType.PageResources, bool> predicate)
    {
      // Stops at the first page whose resources fail the predicate. An empty page list yields
      // true.
      foreach (var page in this.Pages)
      {
        if (!page.VisitResources(predicate))
          return false;
      }

      return true;
    }

    /// <summary>
    /// Checks every annotation on every page, plus form widgets that are on no page. Widgets that
    /// do have a page are covered by the page loop.
    /// </summary>
    internal bool AllAnnotationsMatch(Func<AnnotationBase, bool> predicate)
    {
      foreach (var page in this.Pages)
      {
        foreach (var annotation in page.Annotations)
        {
          if (!predicate(annotation)) return false;
        }
      }

      foreach (var field in Core.AcroForm.Fields)
      {
        if (field.Widgets.Count > 0)
          foreach (var widget in field.Widgets)
          {
            if (widget.Page == null && !predicate(widget)) return false;
          }
      }

      return true;
    }

    /// <summary>
    /// Visits each appearance of widget annotations attached to pages. Widgets without a page are
    /// not visited here, and the callback's return value is passed to ForEachAppearance.
    /// </summary>
    internal void ForEachWidget(Func<WidgetAnnotation, IPdfDict, PdfName, IXObject, bool> callback)
    {
      foreach (var page in this.Pages)
      {
        foreach (var annotation in page.Annotations)
        {
          var widget = annotation as WidgetAnnotation;
          if (widget != null)
            widget.ForEachAppearance((dict, name, xObject) => callback(widget, dict, name, xObject));
        }
      }
    }

    /// <summary>
    /// Only the character at index 2 is read as the minor digit, so "1.7" gives 10 + 7 = 17. A
    /// lower version than the current one is ignored.
    /// </summary>
    internal void SetVersionFromString(string version)
    {
      var minor = 10 + version[2] - '0';
      if (minor > PdfVersionMinor)
      {
        PdfVersionMinor = minor;
      }
    }

    /// <summary>
    /// Starts from the minimum version for the conformance level: 1.4 for PDF/A-1, 1.7 for PDF/A-2
    /// and PDF/A-3, and 1.3 otherwise. It then raises that to PdfVersionMinor. For example, PdfA1b
    /// with PdfVersionMinor 17 returns "1.7".
    /// </summary>
    internal string GetVersionString(PdfAConformanceLevel conformanceLevel)
    {
      int version;
      switch (conformanceLevel)
      {
        case PdfAConformanceLevel.PdfA1a:
        case PdfAConformanceLevel.PdfA1b:
          {
            version = 14;
            break;
          }
        case PdfAConformanceLevel.PdfA2a:
        case PdfAConformanceLevel.PdfA2u:
        case PdfAConformanceLevel.PdfA2b:
        case PdfAConformanceLevel.PdfA3a:
        case PdfAConformanceLevel.PdfA3u:
        case PdfAConformanceLevel.PdfA3b:
          {
            version = 17;
            break;
          }
        default:
          {
            version = 13;
            break;
          }
      }

      if (version < PdfVersionMinor)
      {
        version = PdfVersionMinor;
      }

      return string.Format("{0}.{1}", version / 10, version % 10);
    }

    /// <summary>
    /// Decides whether an object belongs in the current save. The object must be non-null and
    /// stamped with this save's DocId or int.MaxValue. Non-empty objects are written, and an
    /// incremental update also writes loaded objects even when they are empty.
    /// </summary>
    internal bool ShouldWriteObject(IPdfObject pdfObject)
    {
      if (pdfObject == null)
        return false;
      if (pdfObject.DocID != DocId && pdfObject.DocID != int.MaxValue)
        return false;
      return IsLinearizedSave ? !pdfObject.Empty : (IsIncrementalUpdate ? (pdfObject.WasLoaded || !pdfObject.Empty) : !pdfObject.Empty);
    }
    #endregion
  }
}
