/*
 * Holds the state of a PDF document and writes it out as a PDF file. The constructor resolves a
 * license key, then Initialize creates the catalog, cross-reference table, caches and handler
 * collections, and Clear resets them to an empty document. SaveCore runs a save: it checks the
 * signature and time-stamp inputs, then picks a writer for full, incremental or linearized output.
 * For non-linearized output, WriteObjects calls PrepareSave, which raises Revision and stamps
 * pages, fields and other parts with it, writes the indirect objects in a fixed order, and ends
 * with a cross-reference table or stream. ShouldWriteObject accepts only objects that carry the
 * current Revision, and SaveStage stops a second save from starting while one is running.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Core;
using GrapeCity.Documents.Pdf.AcroForms;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Articles;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Layers;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Recognition;
using GrapeCity.Documents.Pdf.Recognition.Structure;
using GrapeCity.Documents.Pdf.Security;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Pdf.Writer;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.Pdf
{
  /// <summary>
  /// Represents a PDF document.
  /// Represents EldeRaDocument instance, which is a container for a PDF document.
  /// </summary>
  public partial class EldeRaDocument
  {
    private const int maxRecognitionDepth = 16;

    /// <summary>
    /// Equal to int.MaxValue (2147483647).
    /// </summary>
    internal const int UnlimitedCount = 2147483647;

    private const bool useLegacyWriter = false;

    private const float progressThreshold = 0.05f;

    private FontEmbedMode fontEmbedMode = FontEmbedMode.EmbedSubset;

    private System.IO.Compression.CompressionLevel compressionLevel = System.IO.Compression.CompressionLevel.Fastest;

    /// <summary>
    /// Used as a version code of ten times the major number plus the minor digit:
    /// UpdateMinimumVersion raises it and FormatVersion formats it. Clear resets it to 10, which is
    /// below every level FormatVersion picks, so it adds no minimum until a version is recorded.
    /// </summary>
    private int nextObjectNumber = 10;

    private RecognitionOptions activeRecognitionOptions = AdvancedRecognitionOptions.Default;
    private const System.IO.Compression.CompressionLevel defaultCompressionLevel = System.IO.Compression.CompressionLevel.Fastest;
    private const GrapeCity.Documents.Common.PaperKind defaultPaperKind = GrapeCity.Documents.Common.PaperKind.Letter;
    private const FontEmbedMode defaultFontEmbedMode = FontEmbedMode.EmbedSubset;
    private const FontEmbedMode fallbackFontEmbedMode = FontEmbedMode.NotEmbed;
    private const PageState defaultRenderMode = PageState.a;
    private const bool forceLinearMode = false;

    private static string floatFormat;

    private static string evaluationLicenseKey;

    private static string runtimeLicenseKey;

    private static ICMapProvider cmapProvider;

    private static bool buildRichTextAppearanceStreams = false;

    /// <summary>
    /// Marked ThreadStatic, so each thread sees its own log and a value set on one thread is not
    /// seen by parsers on another.
    /// </summary>
    [ThreadStatic]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static GrapeCity.Documents.Pdf.Log.Log ParserLog;

    internal static int? ForcedObjectCount;
    private PdfImageHandlerCollection imageHandlers;
    /// <summary>
    /// Filled lazily by GetColorValue, so each distinct key is converted once; Clear empties it.
    /// </summary>
    private Dictionary<ColorKey, ColorValue> colorCache;
    internal Dictionary<HatchKey, FontProgram> ShadingCache;
    private FontHandlerCollection FontHandlers2;
    private FontEmbedMode currentFontEmbedMode;
    private Utf32CodeSet codeSet;
    private IFontCollection fontCollection;
    private ImageOptions imageOptions;
    private DocumentInfo documentInfo;
    private Security.Security security;
    internal DocumentContext Catalog;
    private FileID fileId;
    private bool isDirty;
    private SizeF defaultPageSize;
    private GrapeCity.Documents.Common.PaperKind paperKind;
    private bool landscape;
    private PageState pageState;
    private bool isEncrypted;
    private bool isLoaded;
    /// <summary>
    /// Created in Initialize and reset by Clear; SaveCore prepares it before writing, and both
    /// cross-reference writers walk its object numbers up to its count.
    /// </summary>
    internal CrossReferenceTableState CrossReferenceTable;
    internal PdfDocStreamWriter Writer;
    /// <summary>
    /// DocumentState.a means idle. SaveCore refuses to start unless the stage is a, sets b for the
    /// whole save, and its finally block puts a back even when writing throws.
    /// </summary>
    internal DocumentState SaveStage;
    private Stream outputStream;
    /// <summary>
    /// Set by each SaveCore call, and true only when incremental mode is asked for and
    /// RevisionCount is above zero.
    /// </summary>
    internal bool IsIncrementalUpdate;
    internal bool IsLinearizing;
    internal int Revision;
    internal int RevisionCount;
    /// <summary>
    /// -1 means there is no earlier cross-reference section. Each cross-reference writer stores its
    /// own start offset here, so a later incremental save can point back to it.
    /// </summary>
    internal long PreviousXrefOffset;
    private FontMatcherBase objectIdAllocator;
    /// <summary>
    /// A color space array made of Pattern followed by DeviceRGB, created once per document.
    /// </summary>
    internal readonly NamedColorSpace DefaultColorSpaces = new NamedColorSpace(new PdfArray(new IPdfObject[] { PdfName.Std.Pattern, PdfName.Std.DeviceRGB }));
    private int progressCount;
    private int progressTotal;
    private float lastProgress;
    private LongOperationEventHandler savingDocumentHandler;

    internal ResourceRegistryState ObjectTable;
    internal IncrementalInfo IncrementalSource;
    internal List<EmbeddedFileStream> EmbeddedFiles2;
    /// <summary>
    /// SignatureOffset, SignatureSize and ByteRangeOffset are set to -1 at the start of each signed
    /// or time-stamped save. The final signature step runs only when all three are positive after
    /// writing.
    /// </summary>
    internal long SignatureOffset;
    internal int SignatureSize;
    internal long ByteRangeOffset;
    internal SignatureProperties CurrentSignature;
    internal TimeStampProperties CurrentTimeStamp;

    /// <summary>
    /// Shared by every document as the placeholder value in the transform parameter dictionaries
    /// that SaveCore builds for FieldMDP and DocMDP references.
    /// </summary>
    private static readonly PdfString placeholderString = new PdfString("aa");

    private const string XmlDeclaration = "<?xml version=\"1.0\"?>";

    private LicenseManager2 LicenseContext;

    /// <summary>
    /// NoInlining matters because Assembly.GetCallingAssembly reports the method that called this
    /// frame; if the constructor were inlined, it could report the wrong assembly for the license
    /// check.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public EldeRaDocument(string licenseKey = null)
    {
      Assembly callingAssembly = Assembly.GetCallingAssembly();
      bool trial = LicenseManager.b(callingAssembly, true);
      // When no key is given, the flag from the calling-assembly check picks runtimeLicenseKey if
      // true and evaluationLicenseKey if false. A key passed in explicitly is used unchanged.
      if (licenseKey == null)
      {
        if (trial)
        {
          licenseKey = EldeRaDocument.runtimeLicenseKey;
        }
        else
        {
          licenseKey = EldeRaDocument.evaluationLicenseKey;
        }
      }
      LicenseManager.c(trial, licenseKey, true);
      this.LicenseContext = new LicenseManager2(licenseKey, trial);
      this.Initialize();
    }

    /// <summary>
    /// Runs once from the constructor. Every collection, cache and table is created before Clear is
    /// called at the end, because Clear calls Clear or reset methods on ObjectTable,
    /// CrossReferenceTable, imageHandlers, colorCache, ShadingCache, FontHandlers2, imageOptions,
    /// security and Catalog. Calling Clear earlier would hit null fields.
    /// </summary>
    private void Initialize()
    {
      this.ObjectTable = new ResourceRegistryState(this);
      this.objectIdAllocator = FontMatcher.Instance;
      this.isDirty = false;
      this.PreviousXrefOffset = -1L;
      this.compressionLevel = System.IO.Compression.CompressionLevel.Fastest;
      this.fontEmbedMode = FontEmbedMode.EmbedSubset;
      this.currentFontEmbedMode = FontEmbedMode.NotEmbed;
      // 612 by 792 points is 8.5 by 11 inches at 72 points per inch, which matches the Letter
      // paper kind set two lines below.
      this.defaultPageSize = new SizeF(612f, 792f);
      this.landscape = false;
      this.paperKind = GrapeCity.Documents.Common.PaperKind.Letter;
      this.CrossReferenceTable = new CrossReferenceTableState(this);
      this.colorCache = new Dictionary<ColorKey, ColorValue>();
      this.ShadingCache = new Dictionary<HatchKey, FontProgram>();
      this.imageHandlers = new PdfImageHandlerCollection(this);
      this.FontHandlers2 = new FontHandlerCollection(this);
      this.imageOptions = new ImageOptions();
      this.security = new Security.Security(this);
      this.Catalog = new DocumentContext(this);
      this.Clear();
    }

    private void WriteHeader()
    {
      this.Writer.Write(PdfTokens.y);
      this.Writer.Write(this.PdfVersion);
      this.Writer.Write(PdfTokens.ay);
      this.Writer.Write(PdfTokens.z);
    }

    /// <summary>
    /// Called only from WriteObjects, before any object is written. Raising Revision and then
    /// giving that number to pages, fields, article threads and other catalog parts is what makes
    /// ShouldWriteObject accept them during this save.
    /// </summary>
    private void PrepareSave()
    {
      this.Catalog.h();
      if (this.IncrementalSource != null)
      {
        this.Catalog.g();
      }
      if (this.ConformanceLevel != PdfAConformanceLevel.None)
      {
        this.Catalog.j();
      }
      ++this.Revision;
      foreach (Page page in this.Catalog.afh.ao)
        page.SetDocID(this.Revision);
      foreach (Field field in (Collection<Field>) this.Catalog.afg.Fields)
        field.a(this.Revision);
      this.Catalog.l(this.Revision);
      this.Catalog.afi.a(this.Revision);
      foreach (ArticleThread article in this.Catalog.z)
        article.b(this.Revision);
      this.Catalog.afg.c();
      this.Catalog.afh.g();
      // Annotations are gathered into a set first, so an annotation listed on more than one page
      // gets dd called only once.
      HashSet<AnnotationBase> annotationBaseSet = new HashSet<AnnotationBase>();
      foreach (Page page in this.Catalog.afh.ao)
      {
        foreach (AnnotationBase annotation in page.Annotations)
          annotationBaseSet.Add(annotation);
      }
      foreach (AnnotationBase annotationBase in annotationBaseSet)
        annotationBase.dd();
      foreach (FontHandler fontHandler in this.FontHandlers)
        fontHandler.ReleaseFontData();
      // Destinations in both of these collections are processed only for linearized output, and
      // only when they are PdfWrapperBase instances; other destination types are skipped.
      if (this.Linearized)
      {
        foreach (IDestination destination in this.Catalog.w.b.Values)
        {
          PdfWrapperBase pdfWrapperBase = destination as PdfWrapperBase;
          if (pdfWrapperBase != null)
            pdfWrapperBase.bn();
        }
        foreach (IDestination destination in this.Catalog.x.b.k.Values)
        {
          PdfWrapperBase pdfWrapperBase = destination as PdfWrapperBase;
          if (pdfWrapperBase != null)
            pdfWrapperBase.bn();
        }
      }
      this.Catalog.afe.b();
      this.Catalog.aff.b();
      this.Catalog.m();
      this.Catalog.afi.e();
      this.Catalog.z.c();
    }

    /// <summary>
    /// Called from the finally block of SaveCore, so it runs after both successful and failed
    /// writes.
    /// </summary>
    private void FinishSave()
    {
      this.CrossReferenceTable.q();
      this.Catalog.i();
    }

    /// <summary>
    /// Writes a classic cross-reference table. The first subsection always starts at object 0 and
    /// has a fixed entry with generation 65535 for object 0, followed by one entry for each object
    /// from 1 up to the end of the first run.
    /// </summary>
    private void WriteXrefTable()
    {
      long position = this.Writer.GetPosition();
      this.Writer.Write(PdfTokens.be);
      this.Writer.Write(PdfTokens.ay);
      int objectId = this.CrossReferenceTable.c(1);
      this.Writer.Write("0 ");
      this.Writer.WriteIntValue(objectId);
      this.Writer.Write(PdfTokens.ay);
      this.Writer.Write("0000000000 65535 f");
      this.Writer.Write(PdfTokens.ay);
      // Object 0 was already written as the fixed free entry, so the per-object entries start at
      // 1. The header count includes object 0, which makes it one more than the number of entries
      // written by this loop.
      for (int obj_id = 1; obj_id < objectId; ++obj_id)
        this.Writer.WriteCrossRefTableItem(obj_id);
      int count = this.CrossReferenceTable.i;
      // Each pass writes one more subsection: a header of the first object number, a space (byte
      // 32) and a count, then one entry per object in that range. For example, a run starting at 9
      // that ends before 12 writes "9 3" and then entries for objects 9, 10 and 11. The loop stops
      // as soon as a run would start at or past the table count.
      while (objectId < count)
      {
        objectId = this.CrossReferenceTable.d(objectId);
        if (objectId < count)
        {
          int num1 = objectId;
          objectId = this.CrossReferenceTable.c(objectId);
          this.Writer.WriteIntValue(num1);
          this.Writer.WriteByte((byte) 32);
          this.Writer.WriteIntValue(objectId - num1);
          this.Writer.Write(PdfTokens.ay);
          for (int obj_id = num1; obj_id < objectId; ++obj_id)
            this.Writer.WriteCrossRefTableItem(obj_id);
        }
        else
          break;
      }
      // -1 tells the trailer writer there is no encryption dictionary reference. That is the case
      // when there is no dictionary, or when it has no object number yet.
      int dictEntryId;
      if (this.security.c == null || this.security.c.ObjID.IsEmpty())
      {
        dictEntryId = -1;
      }
      else
      {
        dictEntryId = this.security.c.ObjID.ID;
      }
      // The Prev offset is passed only for incremental updates, so a full save starts a fresh
      // chain of cross-reference sections.
      this.Writer.WriteCrossRefTableTrailer(
          position,
          this.CrossReferenceTable.i,
          this.IsIncrementalUpdate ? this.PreviousXrefOffset : -1L,
          this.Catalog.ObjID.ID, 
          dictEntryId,
          true, 
          true, 
          0);
      this.PreviousXrefOffset = position;
    }

    /// <summary>
    /// Writes the cross-reference data as a compressed stream object instead of a table. Each entry
    /// is 7 bytes: a type byte of 1, a 4-byte big-endian offset, and a 2-byte big-endian
    /// generation. The Index array holds one start-and-count pair per run, and W [1 4 2] gives
    /// those field widths.
    /// </summary>
    private void WriteXrefStream()
    {
      long position = this.Writer.GetPosition();
      int objectDataIndex = this.Writer.BeginObj("Cross-Reference Stream");
      List<int> intList = new List<int>();
      using (MemoryStream memoryStream = new MemoryStream())
      {
        // Starts at 1, so object 0 gets no entry here, unlike in the table form.
        int index1 = 1;
        int i = this.CrossReferenceTable.i;
        while (index1 < i)
        {
          index1 = this.CrossReferenceTable.d(index1);
          if (index1 < i)
          {
            int num1 = index1;
            index1 = this.CrossReferenceTable.c(index1);
            intList.Add(num1);
            intList.Add(index1 - num1);
            for (int index2 = num1; index2 < index1; ++index2)
            {
              long num2 = this.CrossReferenceTable.m(index2);
              IPdfObject pdfObject = this.CrossReferenceTable.o(index2);
              // An object number with no object behind it gets generation 0.
              int num3 = pdfObject == null ? 0 : pdfObject.ObjID.Gen;
              memoryStream.WriteByte((byte) 1);
              DocumentUtils.WriteBigEndian(memoryStream, num2, 4);
              DocumentUtils.WriteBigEndian(memoryStream, num3, 2);
            }
          }
          else
            break;
        }
        // The stream is rewound because EndStream reads the collected entries from the current
        // position.
        memoryStream.Seek(0L, SeekOrigin.Begin);
        this.Writer.BeginDict();
        this.Writer.AddDictEntry(PdfName.Std.Type, (IPdfObject) PdfName.Std.XRef);
        this.Writer.AddDictEntry(PdfName.Std.Index, (IList<int>) intList, (IList<int>) null);
        this.Writer.AddDictEntry(PdfName.Std.W, (IList<int>) new int[3]
        {
          1,
          4,
          2
        }, (IList<int>) null);
        this.Writer.AddDictEntry(PdfName.Std.Size, this.CrossReferenceTable.i);
        if (this.IsIncrementalUpdate)
          this.Writer.AddDictEntry(PdfName.Std.Prev, this.PreviousXrefOffset);
        if (this.Catalog.ObjID.ID > 0)
          this.Writer.AddDictEntryObjRef(PdfName.Std.Root, this.Catalog.ObjID.ID);
        this.Writer.AddDictEntry(PdfName.Std.Info, (IPdfObject) this.documentInfo);
        if (this.security.c != null && !this.security.c.ObjID.IsEmpty())
          this.Writer.AddDictEntryObjRef(PdfName.Std.Encrypt, this.security.c.ObjID);
        this.Writer.AddDictEntry(PdfName.Std.ID, (IPdfObject) this.fileId);
        this.Writer.EndStream((Stream) memoryStream, (PdfName) null, (IPdfDict) null, true, EncryptionStreamType.CrossReferenceStream, true);
        this.Writer.EndObj();
      }
      // After the stream object, its start offset is written between fixed tokens. The offset is
      // then stored as the Prev target for the next incremental save.
      this.Writer.Write(PdfTokens.bk);
      this.Writer.Write(PdfTokens.ay);
      this.Writer.WriteLongValue(position);
      this.Writer.Write(PdfTokens.ay);
      this.Writer.Write(PdfTokens.bi);
      this.Writer.Write(PdfTokens.ay);
      this.PreviousXrefOffset = position;
    }

    /// <summary>
    /// Writes every indirect object in a fixed order after PrepareSave has stamped them, with the
    /// catalog and file ID near the end. A cross-reference stream is used only for incremental
    /// updates whose source is in mode b. Every other case gets a classic table.
    /// </summary>
    private void WriteObjects()
    {
      this.PrepareSave();
      this.Writer.WriteObjectIndirect(this.documentInfo);
      this.Writer.WriteObjectIndirect(this.Catalog.ae);
      foreach (Field field in (Collection<Field>) this.Catalog.afg.Fields)
        this.Writer.WriteObjectIndirect(field);
      this.Writer.WriteObjectIndirect(this.Catalog.afh);
      this.Catalog.n(this.Writer);
      this.Writer.WriteObjectIndirect(this.Catalog.afg);
      this.Writer.WriteObjectIndirect(this.Catalog.q());
      this.Writer.WriteObjectIndirect(this.Catalog.r());
      this.Writer.WriteObjectIndirect(this.Catalog.afi);
      this.Writer.WriteObjectIndirect(this.Catalog.t());
      this.Writer.WriteObjectIndirect(this.Catalog.z);
      this.Writer.WriteObjectIndirect(this.Catalog.s());
      this.Writer.WriteObjectIndirect(this.Catalog.ag);
      this.Writer.WriteObjectIndirect(this.Catalog.afe);
      this.Writer.WriteObjectIndirect(this.Catalog.aff);
      this.Writer.WriteObjectIndirect(this.security.EncryptHandler);
      this.Writer.WriteObjectIndirect(this.Catalog);
      this.Writer.WriteObjectIndirect(this.fileId);
      if (this.IsIncrementalUpdate && this.IncrementalSource != null && this.IncrementalSource.y == IncrementalInfo.IncrementalMode.b)
        this.WriteXrefStream();
      else
        this.WriteXrefTable();
    }

    /// <summary>
    /// The parameters are the signature properties (a), time-stamp properties (b), the output
    /// stream (c) and the save mode (d). Either a or b may be null. State set here is used by the
    /// writers and by ShouldWriteObject, and the finally block always clears it.
    /// </summary>
    private void SaveCore(
      SignatureProperties a,
      TimeStampProperties b,
      Stream c,
      SaveMode d)
    {
      // Writing a full or linearized file back into the stream the document was loaded from is
      // rejected, because the output would overwrite bytes that are still being read. Only an
      // incremental update may target that stream.
      if (this.IncrementalSource != null && this.IncrementalSource.bfi == c && d != SaveMode.IncrementalUpdate)
        throw new InvalidOperationException(Strings.ap);
      // Blocks a save from starting while another save on this document is still in progress.
      if (this.SaveStage != DocumentState.a)
        throw new InvalidOperationException();
      if (a != null)
      {
        if (a.SignatureField != null && a.SignatureField.Doc != this)
          throw new ArgumentException("SignatureProperties.SignatureField should belong to the signed document.");
        if (a.SignatureBuilder == null)
          throw new ArgumentException("SignatureProperties.SignatureBuilder should not be null.");
      }
      if (b != null)
      {
        if (b.SignatureField != null && b.SignatureField.Doc != this)
          throw new ArgumentException("TimeStampProperties.SignatureField should belong to the signed document.");
        if (b.TimeStamp == null)
          throw new ArgumentException("TimeStampProperties.TimeStamp should not be null.");
      }
      this.IsLinearizing = d == SaveMode.Linearized;
      // Without a loaded revision (RevisionCount 0, as after Clear) an incremental request falls
      // back to a full save.
      this.IsIncrementalUpdate = this.RevisionCount <= 0 ? false : d == SaveMode.IncrementalUpdate;
      if (a != null)
      {
        // With no field given, a hidden holder field is added with its widget's pages and the
        // widget list cleared, so the signature has no visible appearance.
        if (a.SignatureField == null)
        {
          SignatureField signatureField = new SignatureField();
          signatureField.Name = "SignatureHolder";
          signatureField.Widget.Pages.Clear();
          signatureField.Widgets.Clear();
          this.Catalog.afg.Fields.Add((Field) signatureField);
          a.SignatureField = signatureField;
        }
        else if (a.SignatureAppearance != null && a.SignatureField.Widgets.Count > 0)
        {
          WidgetAnnotation widget = a.SignatureField.Widgets[0];
          FormXObject xobject = widget.aq();
          xobject.Graphics.al(xobject.Bounds, widget.BackColor, widget.Border, a);
          if (widget.ag(xobject))
            widget.kh();
        }
        this.CurrentSignature = a;
        this.SignatureOffset = -1L;
        this.SignatureSize = -1;
        this.ByteRangeOffset = -1L;
      }
      if (b != null)
      {
        // A time stamp with no field gets a holder whose widget sits on the first page with an
        // empty rectangle, so the document needs at least one page here.
        if (b.SignatureField == null)
        {
          SignatureField signatureField = new SignatureField();
          signatureField.Name = "SignatureHolder";
          signatureField.Widget.Page = this.Pages[0];
          signatureField.Widget.Rect = new RectangleF();
          this.Catalog.afg.Fields.Add((Field) signatureField);
          b.SignatureField = signatureField;
        }
        else if (b.SignatureAppearance != null && b.SignatureField.Widgets.Count > 0)
        {
          WidgetAnnotation widget = b.SignatureField.Widgets[0];
          FormXObject xobject = widget.aq();
          xobject.Graphics.am(xobject.Bounds, widget.BackColor, widget.Border, b);
          if (widget.ag(xobject))
            widget.kh();
        }
        this.CurrentTimeStamp = b;
        this.SignatureOffset = -1L;
        this.SignatureSize = -1;
        this.ByteRangeOffset = -1L;
      }
      this.SaveStage = DocumentState.b;
      // Linearized output uses RawObjectWriter and incremental output uses TrackingStreamWriter.
      // Every other save uses the base PdfDocStreamWriter.
      if (this.IsLinearizing)
        this.Writer = new RawObjectWriter(this, c);
      else if (this.IsIncrementalUpdate)
        this.Writer = new TrackingStreamWriter(this, c);
      else
        this.Writer = new PdfDocStreamWriter(this, c);
     
      try
      {
        if (this.SaveStage != DocumentState.c)
          this.StampEvaluationWatermark();
        this.CrossReferenceTable.f();
        if (this.IsIncrementalUpdate)
        {
          // If the output is a new, empty stream that differs from the source, the original bytes
          // are copied into it first, so the update is appended after a full copy. Otherwise the
          // writer moves to the end of the output and appends there.
          if (this.IncrementalSource != null && this.IncrementalSource.bfi != c && c.Length <= 0L)
          {
            this.IncrementalSource.bfi.Seek(0L, SeekOrigin.Begin);
            BitFlags.bl(this.IncrementalSource.bfi, c, false);
          }
          else
            c.Seek(0L, SeekOrigin.End);
          this.Writer.Write(PdfTokens.ay);
          // During an incremental update, the decryption settings are reused for the appended
          // objects so they stay readable with the same keys.
          if (this.security.DecryptHandler != null)
            this.security.c = this.security.b;
        }
        else
        {
          // A full save writes a new header, and encryption is set up only if decryption of the
          // source did not fail.
          this.WriteHeader();
          SecurityHandlerBase encryptHandler = this.security.EncryptHandler;
          if (encryptHandler != null && this.security.d != DecryptionStatus.Failed)
            encryptHandler.dw(this);
        }
        Signature signature = (Signature) null;
        object signatureBuilder = null;
        if (a != null)
        {
          string str1;
          string str2;
          // The signature builder supplies the filter, the subfilter and the number of bytes to
          // reserve for the signature value. It may also return a state object that is handed back
          // after writing.
          a.SignatureBuilder.Prepare(this, out str1, out str2, out this.SignatureSize, out signatureBuilder);
          signature = new Signature(this);
          signature.Filter = str1;
          signature.SubFilter = str2;
          signature.Name = a.SignerName;
          signature.SigningTime = a.SigningDateTime.HasValue ? new PdfDateTime?((PdfDateTime) a.SigningDateTime.Value) : (PdfDateTime?) null;
          signature.Location = a.Location;
          signature.Reason = a.Reason;
          signature.ContactInfo = a.ContactInfo;
          a.SignatureField.r(signature);
          // Locked fields produce a FieldMDP reference, and document access permissions produce a
          // DocMDP reference. Both use the shared placeholder string.
          if (a.SignatureField is SignatureField signatureField && signatureField.LockedFields != null)
          {
            signatureField.LockedFields.b<Field>(this.Catalog.afg.Fields, DelegateCache.ExportComparers.a);
            PdfDict transformParams = 
              Signature.d(PdfName.Std.MD5, 
              placeholderString, 
              PdfNumber.Std.V0, 
              PdfNumber.Std.V0, 
              PdfName.Std.FieldMDP, 
              Signature.e(signatureField.LockedFields));
            signature.c(transformParams);
          }
          if (a.DocumentAccessPermissions.HasValue)
          {
            PdfDict reference = Signature.d(PdfName.Std.MD5, placeholderString, PdfNumber.Std.V0, PdfNumber.Std.V0, PdfName.Std.DocMDP, Signature.f(a.DocumentAccessPermissions.Value));
            signature.c(reference);
          }
        }
        else if (b != null)
        {
          // A document time stamp reserves a fixed 8192 bytes for its value and uses the
          // ETSI.RFC3161 subfilter.
          this.SignatureSize = 8192;
          signature = new Signature(this);
          signature.Filter = "Adobe.PPKLite";
          signature.SubFilter = "ETSI.RFC3161";
          signature.Type = "DocTimeStamp";
          b.SignatureField.r(signature);
        }
        if (this.savingDocumentHandler != null)
        {
          this.progressCount = 0;
          // Progress counts one step for each page and each image handler. ReportSaveProgress
          // divides by this total, and the first report is sent at 0.
          this.progressTotal = (this.Catalog.afh.ao.Count + this.imageHandlers.Count);
          this.lastProgress = 0.0f;
          this.OnSavingDocument(this.lastProgress, false);
        }   
        if (this.IsLinearizing)
          this.ap();
        else
          WriteObjects();
        this.Writer.Flush();
        // The signature is completed only after Flush, and only if writing recorded a positive
        // signature offset, size and byte-range offset.
        if (signature != null && this.SignatureOffset > 0L && (this.SignatureSize > 0 && this.ByteRangeOffset > 0L))
          signature.b(0L, signatureBuilder);
        if (this.savingDocumentHandler != null)
        {
          // A final report of 1 is sent if the last report was below 1, so handlers always see
          // completion when a save succeeds.
          if ((double) this.lastProgress < 1.0)
            this.OnSavingDocument(1f, false);
        }
      }
      finally
      {
        // Cleanup runs even after an exception: the writer and the signing inputs are dropped and
        // the stage returns to idle, so the document can be saved again.
        this.FinishSave();
        this.Writer = (PdfDocStreamWriter) null;
        this.CurrentSignature = (SignatureProperties) null;
        this.CurrentTimeStamp = (TimeStampProperties) null;
        this.SaveStage = DocumentState.a;
      }
    }

    /// <summary>
    /// Returns true unless the handler set Cancel while canCancel was true. All three calls in this
    /// class pass false, so these progress reports never stop a save.
    /// </summary>
    protected virtual bool OnSavingDocument(float progress, bool canCancel)
    {
      if (this.savingDocumentHandler == null)
        return true;
      LongOperationEventArgs e = new LongOperationEventArgs(progress, canCancel);
      this.savingDocumentHandler(this, e);
      return !e.CanCancel || !e.Cancel;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal void ThrowIfDecryptionFailed()
    {
      if (this.security.DecryptionStatus == DecryptionStatus.Failed)
        throw new PdfSecurityException(Strings.fq);
    }

    /// <summary>
    /// Sends a report only when progress has moved more than 0.05 since the last one. For example,
    /// with a total of 40, call 2 gives 0.05, which is not more than 0.05, so nothing is sent. Call
    /// 3 gives 0.075 and is reported, and the next report comes at call 6 (0.15).
    /// </summary>
    internal void ReportSaveProgress()
    {
      if (this.savingDocumentHandler == null)
        return;
      ++this.progressCount;
      float num = (float) this.progressCount / (float) this.progressTotal;
      if ((double) Math.Abs(num - this.lastProgress) <= 0.0500000007450581)
        return;
      this.lastProgress = num;
      this.OnSavingDocument(this.lastProgress, false);
    }

    /// <summary>
    /// Stops at the first page whose resources fail the test. With no pages it returns true.
    /// </summary>
    internal bool AllPagesMatch(Func<PageResources, bool> a)
    {
      foreach (Page page in this.Pages)
      {
        if (!page.VisitResources(a))
          return false;
      }
      return true;
    }

    /// <summary>
    /// Tests every annotation on every page, then widgets of form fields that have no Page, so
    /// widgets reached only through fields are also checked. It stops at the first failure.
    /// </summary>
    internal bool AllAnnotationsMatch(Func<AnnotationBase, bool> a)
    {
      foreach (Page page in this.Pages)
      {
        foreach (AnnotationBase annotation in page.Annotations)
        {
          if (!a(annotation))
            return false;
        }
      }
      foreach (Field field1 in (Collection<Field>) this.Catalog.afg.Fields)
      {
        if (field1.Widgets.Count > 0)
        {
          foreach (WidgetAnnotation widget in field1.Widgets)
          {
            if (widget.Page == null && !a((AnnotationBase) widget))
              return false;
          }
        }
      }
      return true;
    }

    /// <summary>
    /// The pattern variable widget is new on each pass, so each lambda captures its own widget
    /// rather than the last one in the loop.
    /// </summary>
    internal void ForEachWidget(
      Func<WidgetAnnotation, IPdfDict, PdfName, IXObject, bool> a) { 
        foreach (Page page in this.Pages)
        {
          foreach (AnnotationBase annotation in page.Annotations)
          {
           if (annotation is WidgetAnnotation widget)
            {
              widget.g((actionDict, subKey, xObject) => a(widget, actionDict, subKey, xObject));
            }        
          }
        }
    }

    /// <summary>
    /// Reads only the third character of the version string as a digit and adds 10. For example,
    /// "1.7" gives 17. The stored value is only ever raised, never lowered.
    /// </summary>
    internal void UpdateMinimumVersion(string a)
    {
      int num = (int) (10 + ((int) a[2] - 48));
      if (num <= this.nextObjectNumber)
        return;
      this.nextObjectNumber = num;
    }

    /// <summary>
    /// Picks 14 for PDF/A-1, 17 for PDF/A-2 and PDF/A-3, and 13 otherwise, then raises that to the
    /// stored minimum. For example, PdfA1b with a stored 17 returns "1.7", while None with the
    /// stored 10 returns "1.3".
    /// </summary>
    internal string FormatVersion(PdfAConformanceLevel a)
    {
      int num;
      switch (a)
      {
        case PdfAConformanceLevel.PdfA1a:
        case PdfAConformanceLevel.PdfA1b:
          num = 14;
          break;
        case PdfAConformanceLevel.PdfA2a:
        case PdfAConformanceLevel.PdfA2b:
        case PdfAConformanceLevel.PdfA2u:
        case PdfAConformanceLevel.PdfA3a:
        case PdfAConformanceLevel.PdfA3b:
        case PdfAConformanceLevel.PdfA3u:
          num = 17;
          break;
        default:
          num = 13;
          break;
      }
      if (num < this.nextObjectNumber)
        num = this.nextObjectNumber;
      return string.Format("{0}.{1}", (object) (num / 10), (object) (num % 10));
    }

    /// <summary>
    /// An object is written only if it carries the current Revision or the int.MaxValue marker.
    /// Incremental updates also keep empty objects that were loaded from the source; other modes
    /// skip any empty object.
    /// </summary>
    internal bool ShouldWriteObject(IPdfObject a)
    {
      if (a == null || a.DocID != this.Revision && a.DocID != int.MaxValue)
        return false;
      if (this.IsLinearizing)
        return !a.Empty;
      if (this.IsIncrementalUpdate)
        return a.WasLoaded || !a.Empty;
      return !a.Empty;
    }

    /// <summary>
    /// Builds the value on a cache miss. The two nullable components are scaled from 0–255 to 0–1
    /// (255 gives 1.0, 128 gives about 0.502), a null component stays null, and the third component
    /// is copied unchanged.
    /// </summary>
    internal ColorValue GetColorValue(ColorKey a)
    {
      ColorValue colorValue;
      if (this.colorCache.TryGetValue(a, out colorValue))
        return colorValue;
      colorValue = new ColorValue();
      colorValue.a = a.a.HasValue ? new float?((float) a.a.Value / (float) byte.MaxValue) : new float?();
      colorValue.b = a.b.HasValue ? new float?((float) a.b.Value / (float) byte.MaxValue) : new float?();
      colorValue.c = a.c;
      this.colorCache.Add(a, colorValue);
      return colorValue;
    }

    internal FontMatcherBase ObjectIds
    {
      get
      {
        return this.objectIdAllocator;
      }
      set
      {
        this.objectIdAllocator = value;
      }
    }

    /// <summary>
    /// Gets the text of the current EldeRaDocument object.
    /// </summary>
    public string GetText(ViewState viewState, bool ignoreErrors = true)
    {
      // Page texts are joined with no separator, so any line break between pages has to come from
      // the page text itself.
      StringBuilder sb = new StringBuilder();
      PageCollection pages = this.Catalog.afh.ao;
      for (int index = 0; index < pages.Count; ++index)
        sb.Append(pages[index].GetText(viewState, ignoreErrors));
      return sb.ToString();
    }

    /// <summary>
    /// Gets the text of the current EldeRaDocument object.
    /// </summary>
    /// <param name="ignoreErrors">true for ignoring errors when getting text; otherwise, false.</param>
    /// <returns>The text of the current EldeRaDocument object.</returns>
    public string GetText(bool ignoreErrors = true)
    {
      return this.GetText((ViewState) null, ignoreErrors);
    }

    /// <summary>
    /// Resets the document to an empty state. A new GUID is used for both the permanent and
    /// changing file IDs, and RevisionCount 0 plus a null IncrementalSource mean the next save
    /// cannot be incremental. SaveStage returns to idle.
    /// </summary>
    public void Clear()
    {
      this.ObjectTable.d();
      this.RevisionCount = 0;
      this.PreviousXrefOffset = -1L;
      this.CrossReferenceTable.e();
      this.imageHandlers.Clear();
      this.colorCache.Clear();
      this.ShadingCache.Clear();
      this.FontHandlers2.Clear();
      this.fileId = new FileID();
      Guid guid = Guid.NewGuid();
      this.fileId.PermanentID = guid.ToByteArray();
      this.fileId.ChangingID = this.fileId.PermanentID;
      this.aik = null;
      this.imageOptions.Reset();
      this.documentInfo = new DocumentInfo();
      this.security.a();
      this.IncrementalSource = (IncrementalInfo) null;
      this.Catalog.e();
      this.nextObjectNumber = 10;
      this.SaveStage = DocumentState.a;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public LogicalStructure GetLogicalStructure(ViewState viewState, float dpiX, float dpiY, bool ignoreErrors, StructureRecognitionOptions options)
    {
      // A null options argument is replaced with StructureRecognitionOptions.Default.
      if (options == null)
        options = StructureRecognitionOptions.Default;
      return StructureRecognizer.k(this, viewState, dpiX, dpiY, ignoreErrors, options);
    }

    /// <summary>
    /// Gets the logical structure representation.
    /// </summary>
    /// <param name="dpiX">Horizontal dots per inch in which the document will be rendered.</param>
    /// <param name="dpiY">Vertical dots per inch in which the document will be rendered.</param>
    /// <param name="ignoreErrors">true for ignoring errors when getting structure; otherwise, false.</param>
    /// <param name="options">The options to use for recognition of structure.</param>
    /// <returns>The logical structure representation.</returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public LogicalStructure GetLogicalStructure(float dpiX, float dpiY, bool ignoreErrors, StructureRecognitionOptions options)
    {
      return this.GetLogicalStructure((ViewState) null, dpiX, dpiY, ignoreErrors, options);
    }

    /// <summary>
    /// Gets the logical structure representation.
    /// </summary>
    /// <param name="dpiX">Horizontal dots per inch in which the document will be rendered.</param>
    /// <param name="dpiY">Vertical dots per inch in which the document will be rendered.</param>
    /// <param name="ignoreErrors">true for ignoring errors when getting structure; otherwise, false.</param>
    /// <returns>The logical structure representation.</returns>
    public LogicalStructure GetLogicalStructure(ViewState viewState, float dpiX = 72f, float dpiY = 72f, bool ignoreErrors = true)
    {
      // Always uses the default recognition options; the overload above is the one to call for
      // custom options.
      return StructureRecognizer.k(this, viewState, dpiX, dpiY, ignoreErrors, StructureRecognitionOptions.Default);
    }
  }
}
