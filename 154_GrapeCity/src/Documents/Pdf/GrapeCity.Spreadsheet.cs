namespace GrapeCity.Documents.Pdf
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Text;
    using GrapeCity.Documents.Common;
    using GrapeCity.Documents.OpenType;
    using GrapeCity.Documents.Pdf.AcroForms;
    using GrapeCity.Documents.Pdf.Actions;
    using GrapeCity.Documents.Pdf.Annotations;
    using GrapeCity.Documents.Pdf.Articles;
    using GrapeCity.Documents.Pdf.Graphics;
    using GrapeCity.Documents.Pdf.Graphics.Images;
    using GrapeCity.Documents.Pdf.Layers;
    using GrapeCity.Documents.Pdf.Recognition;
    using GrapeCity.Documents.Pdf.Recognition.Structure;
    using GrapeCity.Documents.Pdf.Security;
    using GrapeCity.Documents.Pdf.Spec;
    using GrapeCity.Documents.Pdf.Structure;
    using GrapeCity.Documents.Pdf.Writer;
    using GrapeCity.Documents.Text;

public partial class EldeRaDocument
{
    internal ExtGStateWrapper ConvertColor(GraphicsStateKey key)
    {
        ExtGStateWrapper bs;
        // Results are cached per key, so equal keys share one ExtGStateWrapper instance. The cache
        // is emptied by Clear and StartDoc.
        if (this.WidgetHandlerMap.TryGetValue(key, out bs))
            return bs;
        bs = new ExtGStateWrapper();
        // An alpha byte from 0 to 255 maps to 0.0 to 1.0; for example 128 gives about 0.502. A
        // missing value stays null instead of becoming opaque.
        if (key.StrokeAlpha.HasValue)
            bs.StrokeAlpha = ((float)key.StrokeAlpha.Value) / 255f;
        else
            bs.StrokeAlpha = (float?)null;

        if (key.FillAlpha.HasValue)
            bs.FillAlpha = ((float)key.FillAlpha.Value) / 255f;
        else
            bs.FillAlpha = (float?)null;
        
        bs.SoftMask = key.SoftMask;
        this.WidgetHandlerMap.Add(key, bs);
        return bs;
    }

    internal DocumentContext Context {
      get { return this.PageTreeRoot; }
      set { this.PageTreeRoot = value; }
    }

    /// <summary>
    /// Returns text of the document.
    /// </summary>
    public string GetText(ViewState viewState, bool ignoreErrors = true)
    {
      StringBuilder bs = new StringBuilder();
      // Page texts are joined in page order with no separator added between pages.
      PageCollection bt = this.Core.Pages.Pages;
      for (int bu = 0; bu < bt.Count; ++bu)
        bs.Append(bt[bu].GetText(viewState, ignoreErrors));

      return bs.ToString();
    }

    /// <summary>
    /// Returns text of the document.
    /// </summary>
    public string GetText(bool ignoreErrors = true)
    {
      return this.GetText((ViewState) null, ignoreErrors);
    }

    /// <summary>
    /// Removes all structures from the document making it the same as after its creation.
    /// </summary>
    public void Clear()
    {
      // This resets the document to its freshly created state. Caches are emptied and a new random
      // file identifier is made, with the changing ID starting equal to the permanent ID.
      this.PageTreeStateValue.d();
      this.SaveCount = 0;
      // -1 marks that no file was loaded, which is what the incremental-update checks in Save test
      // for with LastObjectOffset >= 0.
      this.LastObjectOffset = -1L;
      this.ObjectTableValue.h();
      this.ImageHandlers2.Clear();
      this.WidgetHandlerMap.Clear();
      this.ExtraHandlerMap.Clear();
      this.FontHandlers2.Clear();
      this.FileIdentifier = new FileID();
      Guid bs = Guid.NewGuid();
      this.FileIdentifier.PermanentID = bs.ToByteArray();
      // Both IDs refer to the same array instance.
      this.FileIdentifier.ChangingID = this.FileIdentifier.PermanentID;
      this.DocumentSource = null;
      this.ImageOptionsValue.Reset();
      this.DocumentInfoValue = new DocumentInfo();
      this.SecurityValue.Reset();
      this.IncrementalSource = null;
      this.Core.Reset2();
      // The minor version is reset to 10 here and in StartDoc.
      this.PdfVersionMinor = 10;
      this.CurrentWriteState = DocumentMode.a;
    }

    /// <summary>
    /// Returns the structural representation of the document.
    /// </summary>
    /// <param name="dpiX">The horizontal resolution appropriate for the recognition.</param>
    /// <param name="dpiY">The vertical resolution appropriate for the recognition.</param>
    /// <param name="ignoreErrors">If true, local errors don't stop the operation and are ignored.</param>
    /// <param name="options">The options that affect structure recognition. Can be null.</param>
    /// <remarks>The quality of recognition depends on the resolution.</remarks>
    /// <returns>An object that represents the structural representation of the document.</returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public LogicalStructure GetLogicalStructure(ViewState viewState, float dpiX, float dpiY, bool ignoreErrors, StructureRecognitionOptions options)
    {
      // Null options are replaced with the default options.
      if (options == null)
        options = StructureRecognitionOptions.Default;
      return LogicalStructureBuilder.Create(this, viewState, dpiX, dpiY, ignoreErrors, options);
    }

    /// <summary>
    /// Returns the structural representation of the document.
    /// </summary>
    /// <param name="dpiX">The horizontal resolution appropriate for the recognition.</param>
    /// <param name="dpiY">The vertical resolution appropriate for the recognition.</param>
    /// <param name="ignoreErrors">If true, local errors don't stop the operation and are ignored.</param>
    /// <param name="options">The options that affect structure recognition. Can be null.</param>
    /// <remarks>The quality of recognition depends on the resolution.</remarks>
    /// <returns>An object that represents the structural representation of the document.</returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public LogicalStructure GetLogicalStructure(float dpiX, float dpiY, bool ignoreErrors, StructureRecognitionOptions options)
    {
      return this.GetLogicalStructure((ViewState) null, dpiX, dpiY, ignoreErrors, options);
    }

    /// <summary>
    /// Returns the structural representation of the document.
    /// </summary>
    /// <param name="dpiX">The horizontal resolution appropriate for the recognition.</param>
    /// <param name="dpiY">The vertical resolution appropriate for the recognition.</param>
    /// <param name="ignoreErrors">If true, local errors don't stop the operation and are ignored.</param>
    /// <remarks>The quality of recognition depends on the resolution.</remarks>
    /// <returns>An object that represents the structural representation of the document.</returns>
    public LogicalStructure GetLogicalStructure(ViewState viewState , float dpiX = 72f, float dpiY = 72f, bool ignoreErrors = true)
    {
      return LogicalStructureBuilder.Create(this, viewState, dpiX, dpiY, ignoreErrors, StructureRecognitionOptions.Default);
    }
    /// <summary>
    /// Returns the structural representation of the document.
    /// </summary>
    /// <param name="dpiX">The horizontal resolution appropriate for the recognition.</param>
    /// <param name="dpiY">The vertical resolution appropriate for the recognition.</param>
    /// <param name="ignoreErrors">If true, local errors don't stop the operation and are ignored.</param>
    /// <remarks>The quality of recognition depends on the resolution.</remarks>
    /// <returns>An object that represents the structural representation of the document.</returns>
    public LogicalStructure GetLogicalStructure( float dpiX = 72f, float dpiY = 72f, bool ignoreErrors = true)
    {
        return this.GetLogicalStructure(null,dpiX, dpiY, ignoreErrors);
    }
    /// <summary>Creates and returns a new page.</summary>
    /// <returns>The newly created page.</returns>
    public Page NewPage()
    {
      return this.Core.Pages.Pages.Add();
    }

    /// <summary>Saves the document to the specified file.</summary>
    public void Save(string fileName)
    {
      this.Save(fileName, SaveMode.Default);
    }

    /// <summary>Save the document to the specified stream. </summary><param name="stream">The stream to which you want to save the document.</param>
    public void Save(Stream stream)
    {
      this.Save(stream, SaveMode.Default);
    }

    /// <summary>
    /// Saves the document to the specified stream using specific save options.
    /// </summary>
    /// <param name="stream">The stream to which you want to save the document.</param>
    public void Save(Stream stream, SaveMode saveMode)
    {
      this.Save(stream, new SavePdfOptions(saveMode, PdfStreamHandling.Copy, UseObjectStreams.None));
    }

    /// <summary>Saves the document to the specified file.</summary>
    /// <param name="fileName">The name of the file where you want to save the document.</param>
    public void Save(string fileName, SaveMode saveMode)
    {
      this.Save(fileName, new SavePdfOptions(saveMode, PdfStreamHandling.Copy, UseObjectStreams.None));
    }

    /// <summary>Saves the document to the specified stream.</summary>
    /// <param name="stream">The stream where the document is saved.</param>
    /// <param name="saveOptions">Options for saving document.</param>
    public void Save(Stream stream, SavePdfOptions saveOptions)
    {
      // A null options value falls back to SavePdfOptions.Default.
      if (saveOptions == null)
        saveOptions = SavePdfOptions.Default;
      // An incremental update needs the existing bytes of the source to append to. The check fails
      // when the document was loaded, the stream is empty, and the incremental source either is
      // missing or is not at the last object offset.
      if (saveOptions.Mode == SaveMode.IncrementalUpdate && this.LastObjectOffset >= 0L && (this.IncrementalSource == null || this.IncrementalSource.StartXRefOffset != this.LastObjectOffset) && stream.Length <= 0L)
        throw new Exception(Localization.Strings.InvalidStreamForIncrementalUpdate);

      this.SaveInternal(null, null, stream, saveOptions);
    }

    /// <summary>Saves the document to the specified file.</summary>
    /// <param name="fileName">The name of the file where you want to save the document.</param>
    /// <param name="saveOptions">Options for saving document.</param>
    public void Save(string fileName, SavePdfOptions saveOptions)
    {
      if (saveOptions == null)
        saveOptions = SavePdfOptions.Default;
      // For an incremental update to an existing file, the file is opened read-write so the update
      // can be appended to its current contents. Any other case truncates or creates the file.
      if (saveOptions.Mode == SaveMode.IncrementalUpdate && File.Exists(fileName))
      {
        using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.ReadWrite))
          this.Save((Stream) fileStream, saveOptions);
      }
      else
      {
        // Without an existing file, an incremental update of a loaded document can only go ahead
        // when an incremental source is available to copy from.
        if (saveOptions.Mode == SaveMode.IncrementalUpdate && this.LastObjectOffset >= 0L && this.IncrementalSource == null)
          throw new Exception(Localization.Strings.InvalidStreamForIncrementalUpdate);

        using (FileStream fileStream = new FileStream(fileName, FileMode.Create))
          this.Save((Stream) fileStream, saveOptions);
      }
    }

    /// <summary>
    /// Saves the document to the specified file.
    /// </summary>
    /// <param name="fileName">The name of the file where you want to save the document.</param>
    /// <param name="incrementalUpdate">If true, incremental update is used.</param>
    public void Save(string fileName, bool incrementalUpdate)
    {
      this.Save(fileName, incrementalUpdate ? SaveMode.IncrementalUpdate : SaveMode.Default);
    }

    /// <summary>
    /// Saves the document to the specified stream.
    /// </summary>
    /// <param name="stream">The stream where the document is saved.</param>
    /// <param name="incrementalUpdate">If true, incremental update is used.</param>
    public void Save(Stream stream, bool incrementalUpdate)
    {
      this.Save(stream, incrementalUpdate ? SaveMode.IncrementalUpdate : SaveMode.Default);
    }

    public void StartDoc(Stream stream)
    {
      // StartDoc and EndDoc must be paired: a second StartDoc while writing is rejected, and
      // linearized output cannot be produced this way.
      if (this.CurrentWriteState == DocumentMode.c)
        throw new InvalidOperationException();
      if (this.Linearized)
        throw new InvalidOperationException(Localization.Strings.CanNotUseStartDocEndDocWithLinearized);

      this.IsIncrementalUpdate = false;
      // Per-write state and caches are reset before the header is written, so objects from an
      // earlier write are not reused in this stream.
      this.ObjectTableValue.i();
      this.Core.ResetPreservingVersion();
      this.FontHandlers2.Clear();
      this.ImageHandlers2.Clear();
      this.WidgetHandlerMap.Clear();
      this.ExtraHandlerMap.Clear();
      this.PdfVersionMinor = 10;
      this.CurrentWriteState = DocumentMode.c;
      this.OutputStream = stream;
      this.streamWriter = new PdfDocStreamWriter(this, this.OutputStream);
      // The encryption handler must prepare the document before anything, including the header,
      // goes to the stream.
      SecurityHandlerBase handler = this.SecurityValue.EncryptHandler;
      if (handler != null)
        handler.PrepareDocument(this);
      
      this.WriteHeader();
    }

    public void EndDoc()
    {
      if (this.CurrentWriteState != DocumentMode.c)
        throw new InvalidOperationException();
      try
      {
          PageCollection ao = this.Core.Pages.Pages;
          // The content of the last page is written out here when the document is finished, if any
          // page exists.
          ao.Last?.WriteContent(this.streamWriter);

        this.WriteBody();
        this.streamWriter.Flush();
      }
      finally
      {
        this.FinishWriting();
        this.streamWriter = (PdfDocStreamWriter) null;
        this.OutputStream = (Stream) null;
        this.CurrentWriteState = DocumentMode.a;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public IPdfDict CatalogDictionary
    {
      get
      {
        return (IPdfDict) this.Core.PdfDict;
      }
    }

    /// <summary>
    /// The mode in which the document should be opened.
    /// </summary>
    public PageMode PageMode
    {
      get
      {
        return this.Core.PageDisplayMode;
      }
      set
      {
        this.Core.PageDisplayMode = value;
      }
    }

    /// <summary>
    /// The page layout to be used when the document is opened.
    /// </summary>
    public PageLayout? PageLayout
    {
      get
      {
        return this.Core.PageLayout;
      }
      set
      {
        this.Core.PageLayout = value;
      }
    }

    /// <summary>
    /// Document security store.
    /// </summary>
    public DocumentSecurityStore SecurityStore
    {
      get
      {
        return this.Core.DocumentSecurity;
      }
    }

    /// <summary>Document optional content properties.</summary>
    public OptionalContentProperties OptionalContent
    {
      get
      {
        return this.Core.OptionalContents;
      }
    }

    /// <summary>Document output intents.</summary>
    public IList<OutputIntent> OutputIntents
    {
      get
      {
        return this.Core.OutputIntents;
      }
    }

    /// <summary>The collection of document image handlers.</summary>
    public PdfImageHandlerCollection ImageHandlers
    {
      get
      {
        return this.ImageHandlers2;
      }
    }

    /// <summary>Document recognition algorithm.</summary>
    public RecognitionAlgorithm RecognitionAlgorithm
    {
      get
      {
        // The algorithm is derived from the type of the options object. Options of any other type
        // make the getter throw.
        if (this.RecognitionOptionsValue is AdvancedRecognitionOptions)
          return RecognitionAlgorithm.Advanced;
        if (this.RecognitionOptionsValue is AcrobatLikeRecognitionOptions)
          return RecognitionAlgorithm.AcrobatLike;
        throw new InvalidOperationException();
      }
      set
      {
        // Setting the algorithm replaces RecognitionOptions with new default options, which
        // discards any custom settings.
        switch (value)
        {
          case RecognitionAlgorithm.Advanced:
            this.RecognitionOptions = (RecognitionOptions) new AdvancedRecognitionOptions();
            break;
          case RecognitionAlgorithm.AcrobatLike:
            this.RecognitionOptions = (RecognitionOptions) new AcrobatLikeRecognitionOptions();
            break;
          default:
            throw new ArgumentException();
        }
      }
    }

    /// <summary>Document recognition options.</summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public RecognitionOptions RecognitionOptions
    {
      get
      {
        return this.RecognitionOptionsValue;
      }
      set
      {
        this.RecognitionOptionsValue = value;
      }
    }

    /// <summary>
    /// Document page labeling ranges. Mapping from the physical page indexes.
    /// </summary>
    /// <remarks>Keys should be valid physical page indexes.</remarks>
    public IDictionary<int, PageLabelingRange> PageLabelingRanges
    {
      get
      {
        return (IDictionary<int, PageLabelingRange>) this.Core.PageLabels.k;
      }
    }

    /// <summary>The list of article threads of the document.</summary>
    public IList<ArticleThread> ArticleThreads
    {
      get
      {
        return (IList<ArticleThread>) this.Core.Threads;
      }
    }

    /// <summary>The font collection of the document.</summary>
    public IFontCollection FontCollection
    {
      get
      {
        return this.FontCollection2;
      }
      set
      {
        this.FontCollection2 = value;
      }
    }

    /// <summary>The collection of font handlers of document.</summary>
    public FontHandlerCollection FontHandlers
    {
      get
      {
        return this.FontHandlers2;
      }
    }

    /// <summary>Document font format.</summary>
    public PdfFontFormat PdfFontFormat
    {
      get
      {
        return this.FontFormatOption;
      }
      set
      {
        // Setting the current value returns early, so the writer check is skipped.
        if (this.FontFormatOption == value)
          return;
        // The format is locked once any font handler has a writer, since fonts already being
        // written would not match the new format.
        foreach (FontHandler fontHandler in this.FontHandlers2)
        {
          if (fontHandler.HasWriter)
            throw new Exception(Localization.Strings.DocPdfFontFormatCanNotBeChanged);
        }
        this.FontFormatOption = value;
      }
    }

    /// <summary>Document font embed mode.</summary>
    public FontEmbedMode FontEmbedMode
    {
      get
      {
        return this.EmbedMode;
      }
      set
      {
        if (this.EmbedMode == value)
          return;
        // The change is refused only when a simple font that is already written would resolve to
        // NotEmbed under the new mode.
        foreach (FontHandler fontHandler in this.FontHandlers2)
        {
          if (fontHandler.HasWriter && fontHandler.ResolveEmbedMode(fontHandler.EmbedMode, value) == FontEmbedMode.NotEmbed && fontHandler.Writer is SimpleFontWriter)
            throw new Exception(Localization.Strings.DocFontEmbedModeCanNotBeChanged);
        }
        this.EmbedMode = value;
      }
    }

    /// <summary>Document standard font embed mode.</summary>
    public FontEmbedMode StandardFontEmbedMode
    {
      get
      {
        return this.FontEmbedOption;
      }
      set
      {
        this.FontEmbedOption = value;
      }
    }

    public Utf32CodeSet FormEmbedUtf32CodeSet
    {
      get
      {
        return this.UsedCharacters;
      }
      set
      {
        this.UsedCharacters = value;
      }
    }

    /// <summary>
    /// The document AF (associated files).
    /// </summary>
    public AssociatedFiles AssociatedFiles
    {
      get
      {
        return this.Core.AssociatedFileList;
      }
    }

    /// <summary>
    /// Document outlines.
    /// </summary>
    public OutlineNodeCollection Outlines
    {
      get
      {
        return this.Core.Outlines.Nodes;
      }
    }

    /// <summary>
    /// Document named destinations of type Dests.
    /// </summary>
    public IDictionary<string, IDestination> NamedDestinations
    {
      get
      {
        return (IDictionary<string, IDestination>) this.Core.DestinationMap;
      }
    }

    /// <summary>
    /// Document dictionary Dests.
    /// </summary>
    public IDictionary<PdfName, IDestination> DestinationsDests
    {
      get
      {
        return (IDictionary<PdfName, IDestination>) this.Core.NamedDestinations.Entries;
      }
    }

    /// <summary>
    /// Document name tree Dests.
    /// </summary>
    public IDictionary<PdfString, IDestination> DestinationsNamesDests
    {
      get
      {
        return (IDictionary<PdfString, IDestination>) this.Core.NamesTree.DestinationTree.k;
      }
    }

    /// <summary>Document embedded files.</summary>
    public IDictionary<string, FileSpecification> EmbeddedFiles
    {
      get
      {
        return (IDictionary<string, FileSpecification>) this.Core.EmbeddedFileSpecs;
      }
    }

    /// <summary>Document metadata.</summary>
    public Metadata Metadata
    {
      get
      {
        return this.Core.Metadata;
      }
      set
      {
        this.Core.Metadata = value;
      }
    }

    /// <summary>Document AcroForm.</summary>
    public AcroForm AcroForm
    {
      get
      {
        return this.Core.AcroForm;
      }
    }

    /// <summary>Whether document is PdfA compliant.</summary>
    [Obsolete("Use ConformanceLevel")]
    public bool PdfACompliant
    {
      get
      {
        return this.ConformanceLevel != PdfAConformanceLevel.None;
      }
      set
      {
        // true maps to PdfA2b, false to None. Reading back reports true for any level other than
        // None.
        this.ConformanceLevel = value ? PdfAConformanceLevel.PdfA2b : PdfAConformanceLevel.None;
      }
    }

    /// <summary>The image options.</summary>
    public ImageOptions ImageOptions
    {
      get
      {
        return this.ImageOptionsValue;
      }
    }

    /// <summary>The document information.</summary>
    public DocumentInfo DocumentInfo
    {
      get
      {
        return this.DocumentInfoValue;
      }
      set
      {
        this.DocumentInfoValue = value;
      }
    }

    /// <summary>
    /// Provides access to the StructTreeRoot object of the document.
    /// </summary>
    public StructTreeRoot StructTreeRoot
    {
      get
      {
        return this.Core.StructureTree;
      }
    }

    public MarkInfo MarkInfo
    {
      get
      {
        return this.Core.MarkInfo;
      }
    }

    /// <summary>Document open action.</summary>
    public DocAction OpenAction
    {
      get
      {
        return this.Core.OpenAction;
      }
      set
      {
        this.Core.OpenAction = value;
      }
    }

    /// <summary>
    /// Close action - (PDF 1.4) An action to be performed when the document is closed.
    /// </summary>
    public ActionJavaScript WillCloseAction
    {
      get
      {
        return this.Core.GetJavaScriptAction(PdfName.Std.WC);
      }
      set
      {
        this.Core.SetJavaScriptAction(PdfName.Std.WC, value);
      }
    }

    /// <summary>
    /// Document save action. A document action to be performed before the document is saved.
    /// </summary>
    public ActionJavaScript WillSaveAction
    {
      get
      {
        return this.Core.GetJavaScriptAction(PdfName.Std.WS);
      }
      set
      {
        this.Core.SetJavaScriptAction(PdfName.Std.WS, value);
      }
    }

    /// <summary>
    /// Document did save action. A document action to be performed after the document has been saved.
    /// </summary>
    public ActionJavaScript DidSaveAction
    {
      get
      {
        return this.Core.GetJavaScriptAction(PdfName.Std.DS);
      }
      set
      {
        this.Core.SetJavaScriptAction(PdfName.Std.DS, value);
      }
    }

    /// <summary>
    /// Print action. A document action to be performed before the document is printed.
    /// </summary>
    public ActionJavaScript WillPrintAction
    {
      get
      {
        return this.Core.GetJavaScriptAction(PdfName.Std.WP);
      }
      set
      {
        this.Core.SetJavaScriptAction(PdfName.Std.WP, value);
      }
    }

    /// <summary>
    /// Document did print action. A document action to be performed after the document has been printed.
    /// </summary>
    public ActionJavaScript DidPrintAction
    {
      get
      {
        return this.Core.GetJavaScriptAction(PdfName.Std.DP);
      }
      set
      {
        this.Core.SetJavaScriptAction(PdfName.Std.DP, value);
      }
    }

    /// <summary>Document viewer preferences.</summary>
    public ViewerPreferences ViewerPreferences
    {
      get
      {
        return this.Core.Preferences;
      }
    }

    /// <summary>Document encryption.</summary>
    public Security.Security Security
    {
      get
      {
        return this.SecurityValue;
      }
    }

    /// <summary>
    /// The document FileID.
    /// </summary>
    public FileID FileID
    {
      get
      {
        return this.FileIdentifier;
      }
      set
      {
        this.FileIdentifier = value;
      }
    }

    /// <summary>PdfA conformance level.</summary>
    public PdfAConformanceLevel ConformanceLevel
    {
      get
      {
        return this.Core.PdfAConformance;
      }
      set
      {
        this.Core.PdfAConformance = value;
      }
    }

    /// <summary>If true, file comments will be written into the file.</summary>
    public bool WriteComments
    {
      get
      {
        return this.IsSaving;
      }
      set
      {
        this.IsSaving = value;
      }
    }

    /// <summary>
    /// Compression level for document streams. This is used when the <see cref="P:GrapeCity.Documents.Pdf.EldeRaDocument.IsCompressed" /> property is true.
    /// </summary>
    public CompressionLevel CompressionLevel
    {
      get
      {
        return this.CompressionLevelValue;
      }
      set
      {
        this.CompressionLevelValue = value;
      }
    }

    /// <summary>
    /// If true, the streams are compressed when saving the document.
    /// </summary>
    public bool IsCompressed
    {
      get
      {
        // Compression is considered on for any level other than NoCompression.
        return this.CompressionLevelValue != CompressionLevel.NoCompression;
      }
    }

    /// <summary>
    /// The size of the pages in the document.
    /// </summary>
    public SizeF PageSize
    {
      get
      {
        return this.PageSize2;
      }
      set
      {
        // Setting an equal size returns early and leaves the paper kind and landscape flag
        // unchanged. Otherwise both are recomputed from the new size.
        if (this.PageSize2 == value)
          return;
        this.PageSize2 = value;
        Page.ApplySizeToPaper(value, ref this.PaperKindValue, ref this.IsLinearizedRequested);
      }
    }

    /// <summary>
    /// Gets or sets the Landscape mode of the document pages.
    /// </summary>
    public bool Landscape
    {
      get
      {
        return this.IsLinearizedRequested;
      }
      set
      {
        if (this.IsLinearizedRequested == value)
          return;
        // Changing landscape updates the flag and the page size together.
        Page.ApplyLandscape(value, ref this.IsLinearizedRequested, ref this.PageSize2);
      }
    }

    /// <summary>
    /// Gets or sets the size of the paper to print on.
    /// </summary>
    public PaperKind PaperKind
    {
      get
      {
        return this.PaperKindValue;
      }
      set
      {
        if (this.PaperKindValue == value)
          return;
        Page.ApplyPaperKind(value, ref this.PaperKindValue, ref this.IsLinearizedRequested, ref this.PageSize2);
      }
    }

    /// <summary>
    /// The rectangle for the box's size set by the PageSize property.
    /// Returns a rectangle for the page bounds – the size and location of the page.
    /// The location is always 0, 0.
    /// </summary>
    public RectangleF PageRectangle
    {
      get
      {
        // The origin is always (0, 0); only the size comes from PageSize.
        return new RectangleF(new PointF(0.0f, 0.0f), this.PageSize2);
      }
    }

    /// <summary>
    /// Returns a pages collection object, that contains references to all the pages in the current document.
    /// </summary>
    public PageCollection Pages
    {
      get
      {
        return this.Core.Pages.Pages;
      }
    }

    /// <summary>
    /// Get or set the PDF file version as it is specified in the file header.
    /// </summary>
    public string PdfVersion
    {
      get
      {
        // When no version was set explicitly, one is derived from the PDF/A conformance level.
        return this.Core.Version ?? this.GetVersionString(this.ConformanceLevel);
      }
      set
      {
        // Null or empty clears the explicit version so it falls back to the derived one.
        if (string.IsNullOrEmpty(value))
        {
          this.Core.Version = (string) null;
        }
        else
        {
          // The accepted format is a digit 1 or 2, a dot and one digit, for example "1.7" or
          // "2.0". Strings like "1.10" or "3.0" are rejected.
          if (value.Length != 3 || value[0] != '1' && value[0] != '2' || value[1] != '.' || !char.IsDigit(value[2]))
            throw new Exception(string.Format("Invalid PdfVersion format (supported values are '1.0' through '2.9': {0}", (object) value));
          this.Core.Version = value;
        }
      }
    }

    /// <summary>
    /// Set the natural language for the content of the document.
    /// </summary>
    public string Lang
    {
      get
      {
        return this.Core.Language;
      }
      set
      {
        this.Core.Language = value;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool UseSingleWriteOperationWithStreams
    {
      get
      {
        return this.HasSignatureField;
      }
      set
      {
        this.HasSignatureField = value;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool WriteNamedDestinationsToNames
    {
      get
      {
        return this.IsClosed;
      }
      set
      {
        this.IsClosed = value;
      }
    }

    public event LongOperationEventHandler SavingDocument
    {
      add
      {
        this.SavingDocumentHandler += value;
      }
      remove
      {
        this.SavingDocumentHandler -= value;
      }
    }

    /// <summary>A global property.</summary>
    public static bool BuildRichTextAppearanceStreams
    {
      get
      {
        return EldeRaDocument.IsStaticInitialized;
      }
      set
      {
        EldeRaDocument.IsStaticInitialized = value;
      }
    }

    /// <summary>
    /// A global property.
    /// Supplies CMaps used by the application.
    /// </summary>
    public static ICMapProvider CMapProvider
    {
      get
      {
        return EldeRaDocument.CMapProviderInstance;
      }
      set
      {
        EldeRaDocument.CMapProviderInstance = value;
      }
    }

    /// <summary>
    /// A global property.
    /// Sets floating point numbers format.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static string FloatFormat
    {
      get
      {
        return EldeRaDocument.DefaultLicenseKey;
      }
      set
      {
        EldeRaDocument.DefaultLicenseKey = value;
      }
    }

    internal Dictionary<uint, FontGlyphInfo> CollectFontGlyphs(Text.Font a)
    {
      System.Collections.Generic.Dictionary<uint, FontGlyphInfo> bs = new System.Collections.Generic.Dictionary<uint, FontGlyphInfo>();
      foreach (Page bu in this.Pages)
      {
        PageResources bv = bu.Resources;
        // A page's content stream is scanned only when its resources refer to the font.
        // Annotations are always scanned, since each one may use the font on its own.
        if (bv != null && bv.g(a))
        {
          using (Stream bw = bu.GetStream())
          {
            // GetStream may return null, and such a page's content is then skipped.
            if (bw != null)
              GlyphUsageScanner.CollectGlyphUsage(this, bw, bv, a, bs);
          }
        }
        foreach (AnnotationBase by in bu.Annotations)
          by.CollectFontGlyphs(a, bs);
      }
      return bs;
    }

    internal GrapeCity.Documents.Text.Font FindTextFont(Text.Font font)
    {
        FontEqualityFilter filter = new FontEqualityFilter();
        filter.TargetFont = font;
        // Returns the Font of the first handler the filter matches, or null if none matches.
        var fontHandle = FontHandlers.FirstOrDefault(new Func<FontHandler, bool>(filter.Matches));
        if (fontHandle != null)
            return fontHandle.Font;
        return null;
    }

    internal FontHandler FindFontHandler(Text.Font font)
    {
        FontHandlerMatchContext context = new FontHandlerMatchContext();
        context.TargetFont = font;
        return FontHandlers.FirstOrDefault(new Func<FontHandler, bool>(context.Matches));
    }

    /// <summary>Collects all Fonts used in the Doc and its annotations.</summary>
    /// <returns>Returns a collection of all fonts used in the Doc and its annotations.</returns>
    public ICollection<Text.Font> GetFonts()
    {
      // Both sets are shared across all pages and annotations, so fonts and shared resources
      // reached more than once are counted once.
      System.Collections.Generic.HashSet<Text.Font> bs = new System.Collections.Generic.HashSet<Text.Font>();
      System.Collections.Generic.HashSet<PageResources> bt = new System.Collections.Generic.HashSet<PageResources>();
      foreach (Page bv in this.Pages)
      {
        PageResources bw = bv.Resources;
        if (bw != null)
          bw.CollectResources(bs, bt);
        foreach (AnnotationBase by in bv.Annotations)
          by.CollectResources(bs, bt);
      }
      return (ICollection<Text.Font>) bs;
    }

    /// <summary>
    /// Collects information about images that are used directly or indirectly via XObject-Form.
    /// </summary>
    /// <param name="dpiX">The horizontal resolution. It's needed because it may affect image location.</param>
    /// <param name="dpiY">The vertical resolution. It's needed because it may affect image location.</param>
    /// <param name="ignoreErrors">If true, the local errors that don't stop the execution are ignored.</param>
    /// <param name="includeUnreferencedImages">Specifies if inline images and images that aren't referenced as XObjects should be included in the output.</param>
    /// <returns>A collection of information about images used in the document.</returns>
    public IList<PdfImageInfo> GetImages(float dpiX = 72f, float dpiY = 72f, bool ignoreErrors = true, bool includeUnreferencedImages = true)
    {
      ImageCollectContext bs = new ImageCollectContext();
      bs.ImageInfoSource = new ImageInfoCollection();
      // ignoreErrors picks the error mode passed to each page's image scan.
      ErrorMode bt = ignoreErrors ? ErrorMode.Ignore : ErrorMode.Throw;
      System.Collections.Generic.HashSet<AnnotationBase> bu = new System.Collections.Generic.HashSet<AnnotationBase>();
      foreach (Page bw in this.Core.Pages.Pages)
        bw.ad(dpiX, dpiY, bt, bs.ImageInfoSource, bu);
      this.ForEachWidget(new System.Func<WidgetAnnotation, IPdfDict, PdfName, IXObject, bool>(bs.CollectWidgetImage));
      // Images drawn from no page or widget are added by scanning page resources, and only when
      // asked for.
      if (includeUnreferencedImages)
        this.AllPagesMatch(new System.Func<PageResources, bool>(bs.CollectPageImages));
      return (IList<PdfImageInfo>) bs.ImageInfoSource;
    }

    /// <summary>
    /// Removes images from the document.
    /// </summary>
    /// <param name="images">The collection of images to remove. They  must be retrieved via GetImages method.</param>
    public void RemoveImages(IList<PdfImageInfo> images)
    {
      ImageRemoveContext bs = new ImageRemoveContext();
      bs.Document = this;
      bs.ImageInfos = images;
      System.Collections.Generic.List<EldeRaDocument.ImageOperatorCollector> bt = new System.Collections.Generic.List<EldeRaDocument.ImageOperatorCollector>();
      bs.FormStreams = new System.Collections.Generic.List<EldeRaDocument.ImageOperatorCollector>();
      bs.ImageSet = new System.Collections.Generic.HashSet<PdfImageBase>();

      foreach (Page currentPage in this.Pages)
      {
        PageEditContext bv = new PageEditContext();
        bv.ImageState = bs;
        bv.TargetPage = currentPage;
        EldeRaDocument.ImageOperatorCollector bw = new EldeRaDocument.ImageOperatorCollector(bv.TargetPage);
        // Operators are read at 72 dpi with errors ignored, the same defaults GetImages uses, so
        // operator indexes line up with what was collected.
        bw.Operators = bv.TargetPage.GetOperators(null, 72f, 72f, true);
        bw.CollectImageOperators(bv.ImageState.ImageInfos, bv.ImageState.ImageSet);
        bt.Add(bw);
        bv.Matrix = bv.TargetPage.GetUserToDeviceMatrix(72f, 72f, false);
        foreach (AnnotationBase annotation in bv.TargetPage.Annotations)
        {
          AnnotationEditContext blf = new AnnotationEditContext();
          blf.Context = bv;
          blf.Annotation = annotation;
          blf.Annotation.ForEachResource(new System.Func<PdfName, FormXObject, bool>(blf.ProcessAppearance));
        }
      }
      foreach (EldeRaDocument.ImageOperatorCollector cb in bt)
      {
        // Pages with no matched image operators are left untouched, so their original content
        // streams are kept unchanged.
        if (cb.MatchedIndexes.Count > 0)
        {
          int cc = 0;
          foreach (int cd in cb.MatchedIndexes)
          {
            // Each earlier removal shifts later operators down one slot, so the stored index is
            // reduced by the count already removed. This only holds if MatchedIndexes is in
            // ascending order; with indexes 3, 7 and 9 the removals hit 3, 6 and 7.
            cb.Operators.RemoveAt(cd - cc);
            ++cc;
          }
          System.IO.MemoryStream ce = new MemoryStream();
          ContentWriter cf = new ContentWriter(this, ce, null, false);
          for (int cg = 0; cg < cb.Operators.Count; ++cg)
            cb.Operators[cg].WriteTo(cf);
          Page page = (Page) cb.PageDict;
          // The page's content streams are replaced by one stream rebuilt from the remaining
          // operators, so a page that had several content streams ends up with exactly one.
          page.ContentStreams.Clear();
          PageContentStream ci = page.ContentStreams.Add();
          ci.SetContent(ce, false);
        }
      }
      foreach (EldeRaDocument.ImageOperatorCollector obj in bs.FormStreams)
      {
        if (obj.MatchedIndexes.Count > 0)
        {
          int num = 0;
          foreach (int index in obj.MatchedIndexes)
          {
            // Same index shift as for page operators: every removal moves the remaining operators
            // one slot left, so MatchedIndexes must be ascending.
            obj.Operators.RemoveAt(index - num);
            ++num;
          }
          MemoryStream memoryStream = new MemoryStream();
          ContentWriter writer = new ContentWriter(this, memoryStream, null, false);
          for (int index = 0; index < obj.Operators.Count; ++index)
            obj.Operators[index].WriteTo(writer);
          ((FormXObject) obj.PageDict).SetContent(memoryStream, false);
        }
      }
      bs.PendingImages = new System.Collections.Generic.HashSet<PdfImageBase>();
      foreach (PdfImageInfo cu in bs.ImageInfos)
      {
        // An image whose drawing operators were found was already removed by operator editing.
        // Only the rest is queued for removal from page resources, such as images listed in
        // resources but never drawn.
        if (!bs.ImageSet.Contains(cu.Image))
          bs.PendingImages.Add(cu.Image);
      }
      if (bs.PendingImages.Count > 0)
        this.AllPagesMatch(new System.Func<PageResources, bool>(bs.RemovePendingImages));
      // Widget appearances are scanned only when some requested image either has widget references
      // or has neither page locations nor widget references, since such an image may live in a
      // widget appearance.
      bool bu = false;
      foreach (PdfImageInfo cw in bs.ImageInfos)
      {
        if (cw.Locations.Count <= 0 && cw.WidgetReferences.Count <= 0)
        {
          bu = true;
          break;
        }
        if (cw.WidgetReferences.Count > 0)
        {
          bu = true;
          break;
        }
      }
      if (!bu)
        return;
      // This walk over every widget runs at most once and only when the loop above found a reason
      // for it.
      this.ForEachWidget(new System.Func<WidgetAnnotation, IPdfDict, PdfName, IXObject, bool>(bs.RemoveWidgetImage));
    }

    private static string ObjectToString(IPdfObject obj)
    {
      if (obj == null)
        return (string) null;
      if (obj is IPdfString)
        return ((IPdfString) obj).AsString();
      if (obj is IPdfName)
        return ((IPdfName) obj).AsString();
      if (obj is IPdfNumber)
        return ((IPdfNumber) obj).Number.ToString();
      if (obj is IPdfBool)
        return ((IPdfBool) obj).Bool.ToString();
      // Strings and names give their text form; numbers, booleans and null use their own ToString.
      // Any other object falls back to its ToString, and a null reference returns null.
      return obj is IPdfNull ? ((IPdfNull) obj).Null.ToString() : obj.ToString();
    }

    private static void CollectFormFields(IList<Field> fields, List<EldeRaDocument.FormFieldNode> nodes, ExportFormDataOptions options, bool checkNames)
    {
      foreach (Field field in (IEnumerable<Field>) fields)
      {
        // Fields with no name are skipped together with their whole subtree. When checkNames is
        // set, names that fail IsValidXmlText are skipped the same way.
        if (!string.IsNullOrEmpty(field.Name) && (!checkNames || EldeRaDocument.IsValidXmlText(field.Name)))
        {
          // Custom values are applied before PdfValue is read, so the value read next reflects
          // them.
          field.ApplyCustomValues();
          IPdfObject pdfValue = field.PdfValue;
          // An indirect wrapper is unwrapped so the stored value is the object it points to.
          IPdfObject value = pdfValue is PdfIndirectObjectBase indirectObjectBase ? indirectObjectBase.Value : pdfValue;
          if (value == null)
            value = field.GetCustomObject();
          TextField textField = field as TextField;
          // A field is kept if it has a value or has children. When names are checked, a
          // dictionary value does not count as a value. Password text fields are skipped unless
          // options.ExportPasswordFields is set.
          if ((value != null && !(value is IPdfDict & checkNames) || field.Children.Count > 0) && (textField == null || !textField.Password || options.ExportPasswordFields))
          {
            EldeRaDocument.FormFieldNode node = new EldeRaDocument.FormFieldNode()
            {
              Field = field,
              Object = value
            };
            if (textField != null)
              node.Name2 = textField.RichTextValue;
            EldeRaDocument.CollectFormFields(field.Children, node.Children, options, checkNames);
            // A field with no value is added only if at least one child survived the recursive
            // pass, so empty branches are pruned from the bottom up.
            if (value != null || node.Children.Count > 0)
              nodes.Add(node);
          }
        }
      }
    }

    private static void WriteFormFields(
      FdfWriter writer,
      IList<EldeRaDocument.FormFieldNode> nodes,
      PdfName key,
      List<IPdfObject> indirectObjects)
    {
      // An empty or null list writes nothing, not even an empty array entry.
      if (nodes == null || nodes.Count <= 0)
        return;
      writer.BeginArrayEntry(key);
      foreach (EldeRaDocument.FormFieldNode node in (IEnumerable<EldeRaDocument.FormFieldNode>) nodes)
      {
        writer.BeginDict();
        writer.AddDictEntryStringNotEmpty(PdfName.Std.T, node.Field.Name);
        // A node with children writes a Kids array instead of V or RV, so a node's own value is
        // dropped whenever it has children.
        if (node.Children.Count > 0)
        {
          EldeRaDocument.WriteFormFields(writer, node.Children, PdfName.Std.Kids, indirectObjects);
        }
        else
        {
          if (node.Object != null)
          {
            IPdfDict dict = node.Object as IPdfDict;
            // Only indirect dictionaries are written by reference; direct values, including direct
            // dictionaries, are written inline as V.
            if (dict != null && dict.Indirect)
            {
              // Object numbers for the referenced dictionaries start at 2, and each one gets the
              // next number in the order it is added to indirectObjects. The first becomes 2, the
              // second 3. The list order must match the order in which the objects are later
              // written.
              int objectNumber = indirectObjects.Count + 2;
              writer.AddDictEntryObjRef(PdfName.Std.V, objectNumber);
              indirectObjects.Add((IPdfObject) dict);
            }
            else
              writer.AddDictEntry(PdfName.Std.V, node.Object);
          }
          if (!string.IsNullOrEmpty(node.Name2))
            writer.AddDictEntryRichString(PdfName.Std.RV, node.Name2);
        }
        writer.EndDict();
      }
      writer.EndArrayEntry();
    }
  }
}
