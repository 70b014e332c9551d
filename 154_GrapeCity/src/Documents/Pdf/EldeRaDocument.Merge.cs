/*
 * Merges pages and their related document-level content from another document into this one, and
 * also holds font-subset comparison, font removal and document statistics helpers.
 * MergeWithDocument builds a MergeState and passes each source page, annotation, field and
 * optional-content object outside the chosen selection to its CopyObject. It then clones the
 * selected pages into Pages at the insertion index and brings over other parts through the shared
 * MergeData's CloneMergedObject. ProcessSourcePages and ProcessMergeItem run a
 * DocumentMergeProcessor over each selected page's content streams before cloning, and their
 * result sets UsesBuilder. CompareFontSubsets and RelateFontSubsets classify two font subsets by
 * their glyph caches, and GetDocumentStats sums stream sizes and counts object types.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.AcroForms;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Layers;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Structure;
using GrapeCity.Documents.Pdf.Text;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Articles;

namespace GrapeCity.Documents.Pdf
{
  /// <summary>
  /// Represents a PDF document.
  /// </summary>
  public partial class EldeRaDocument
  {
    /// <summary>
    /// Builds a new processor for each call, with this document as target and Succeeded set to
    /// true, then hands ProcessStream to the action (a page's WithContentStream when called from
    /// ProcessSourcePages). The return value is Succeeded as left after the action, so
    /// ProcessStream can clear it to report failure.
    /// </summary>
    bool ProcessMergeItem(MergeDocumentsData data, PageResources resources, Action<Func<Stream, bool>> action)
    {
      var processor = new DocumentMergeProcessor();
      processor.MergeData = data;
      processor.TargetResources = resources;
      processor.TargetDocument = this;
      // MergeData.Target is used only when no resources are passed; from ProcessSourcePages both
      // hold the same page resources.
      processor.SourceResources = processor.TargetResources ?? processor.MergeData.Target;
      processor.Succeeded = true;
      action.Invoke(processor.ProcessStream);
      return processor.Succeeded;
    }

    /// <summary>
    /// Walks the 1-based page numbers the range yields over 1..page count, so a range of pages 2
    /// and 4 visits Pages[1] and Pages[3]. Pages without resources are skipped, and the first
    /// failing page stops the walk with false.
    /// </summary>
    bool ProcessSourcePages(MergeDocumentsData data, OutputRange outran)
    {
      var enm = outran.GetEnumerator(1, data.SourceDoc.Pages.Count);
      while (enm.MoveNext())
      {
        Page spg = data.SourceDoc.Pages[enm.Current - 1];
        PageResources res = spg.Resources;
        if (res != null)
        {
          // Target is set before processing so the processor's SourceResources fallback sees this
          // page's resources.
          data.Target = res;
          if (!ProcessMergeItem(data, res, spg.WithContentStream))
            return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Merges the specified document into this document.
    /// </summary>
    /// <param name="sourceDoc">Document to merge.</param>
    /// <param name="options">Specifies options for merging.</param>
    /// <remarks>
    /// To merge some pages to this document, use the <see cref="MergeDocumentOptions.PagesRange"/> property of the <see cref="MergeDocumentOptions"/> argument.
    /// 
    /// <para>Document outlines are merged when the <see cref="MergeDocumentOptions.OutlineMergeMode"/> property is not equal to the <see cref="OutlineMergeMode.None"/> value.
    /// The <see cref="MergeDocumentOptions.DestinationOutlines"/> property specifies parent outline node collection.</para>
    /// </remarks>
    public void MergeWithDocument(EldeRaDocument sourceDoc,
      MergeDocumentOptions options = null)
    {
      var state = new MergeState();
      state.SourceDocument = sourceDoc;
      state.TargetDocument = this;
      // Both documents are checked for decryption before any of their objects are read.
      CheckDecryption();
      sourceDoc.CheckDecryption();

      if (options == null)
        options = new MergeDocumentOptions();

      // True when a document is merged into itself; the steps that copy named destinations,
      // embedded files, outlines, the structure tree, associated files, page labels and article
      // threads are then skipped.
      bool mergeInto = sourceDoc == this;

      // Flush is called on every source font handler before any source object is copied.
      foreach (var fh in sourceDoc.FontHandlers2)
        fh.Flush();

      state.MergeData = new MergeDocumentsData()
      {
        Options = options,
        SourceDoc = sourceDoc,
        Doc = this,
      };

      // Page count before insertion; it is the insertion index when options.Index is -1, and bwr
      // is true only when pages are appended at the end.
      state.StartIndex = Pages.Count;

      var pagesOutputRangesh = options.PagesRange == null ? OutputRange.All : options.PagesRange;
      int dibnd = options.Index == -1 ? state.StartIndex : options.Index;
      bool bwr = dibnd == state.StartIndex;

      int spgsCnt = sourceDoc.Pages.Count;
      // Number of source pages the range selects; when it equals the page count, inpsh stays null
      // and stands for all pages.
      int ipshCnt = pagesOutputRangesh.GetPageCount(1, spgsCnt);

      IEnumerator<int> pags = pagesOutputRangesh.GetEnumerator(1, spgsCnt);

      HashSet<Page> inpsh = null;
      // Example: a 5-page source with range 2-3 gives ipshCnt 2, inpsh holds pages 2 and 3, and
      // pages 1, 4 and 5 are passed to CopyObject.
      if (spgsCnt != ipshCnt)
      {
        inpsh = new HashSet<Page>();
        while (pags.MoveNext())
        {
          Page spg = sourceDoc.Pages[pags.Current - 1];
          inpsh.Add(spg);
        }
        if (spgsCnt != ipshCnt)
        {
          foreach (var pg in sourceDoc.Pages)
          {
            if (!inpsh.Contains(pg))
              state.CopyObject(pg);
          }
        }
      }

      // Annotations on selected pages are kept for cloning and attaching later; annotations on any
      // other page are passed to CopyObject.
      var hsannsh = new HashSet<AnnotationBase>();
      foreach (var pg in sourceDoc.Pages)
      {
        if(inpsh == null || inpsh.Contains(pg))
        {
          foreach (var ann in pg.Annotations)
            hsannsh.Add(ann);
        }
      }
      foreach (var pg in sourceDoc.Pages)
      {
        foreach (var wa in pg.Annotations)
        {
          if (!hsannsh.Contains(wa))
            state.CopyObject(wa);
        }
      }

      // Collects the fields to clone. A field without widgets qualifies only across documents.
      // Otherwise a field qualifies when any widget lies on a selected page, when any widget has
      // no pages and the documents differ, or, with all pages selected, when any widget has a page
      // and the documents differ.
      var hscf = new HashSet<Field>();
      if (options.CopyFields)
      {
        foreach (var fsh in sourceDoc.AcroForm.Fields)
        {
          if (fsh.Widgets.Count <= 0)
          {
            if (!state.MergeData.IsSameDocument())
              hscf.Add(fsh);
            continue;
          }

          bool hsInOutRange = false;
          foreach (var wsh in fsh.Widgets)
          {
            if (wsh.Pages.Count <= 0)
            {
              if (!state.MergeData.IsSameDocument())
                hsInOutRange = true;
            }
            else
            {
              foreach (var pg in wsh.Pages)
              {
                if (inpsh == null)
                {

                  if (state.MergeData.IsSameDocument())
                    continue;

                  hsInOutRange = true;
                  break;
                }

                if (inpsh.Contains(pg))
                {
                  hsInOutRange = true;
                  break;
                }
              }
            }

            if (hsInOutRange)
              break;
          }

          if (hsInOutRange)
            hscf.Add(fsh);
        }
      }

      // Every field not selected, which is every field when CopyFields is false, goes to
      // CopyObject.
      foreach (var f in sourceDoc.AcroForm.Fields)
      {
        if (!hscf.Contains(f))
          state.CopyObject(f);
      }

      // When optional content is not copied, its groups, default config and configs go to
      // CopyObject; otherwise they are cloned further down.
      if(!state.MergeData.ShouldCopyOptionalContent())
      {
        var pog = sourceDoc.OptionalContent;
        if (pog.HasGroups)
        {
          foreach (var g in pog.Groups)
            state.CopyObject(g);
        }
        if (pog.HasDefaultConfig)
          state.CopyObject(pog.DefaultConfig);
        if (pog.HasConfigs)
        {
          foreach (var cfg in pog.Configs)
            state.CopyObject(cfg);
        }
      }

      // UsesBuilder is false for a self-merge, an already merged source or a full page range;
      // otherwise it is the result of processing every selected page's content streams.
      if(mergeInto || options.IsSourceMerged || ipshCnt == spgsCnt)
        state.MergeData.UsesBuilder = false;
      else
        state.MergeData.UsesBuilder = ProcessSourcePages(state.MergeData, pagesOutputRangesh);

      // Appends cloned groups and extends the default config's ON, OFF, Locked and Order lists
      // with clones obtained through the merge data.
      if(state.MergeData.ShouldCopyOptionalContent())
      {
        foreach (var g in sourceDoc.OptionalContent.Groups)
          OptionalContent.Groups.Add(state.MergeData.CloneMergedObject<OptionalContentGroup>(g));
        foreach (var gsh in sourceDoc.OptionalContent.DefaultConfig.ON)
          OptionalContent.DefaultConfig.ON.Add(state.MergeData.CloneMergedObject<OptionalContentGroup>(gsh));
        foreach (var gsh in sourceDoc.OptionalContent.DefaultConfig.OFF)
          OptionalContent.DefaultConfig.OFF.Add(state.MergeData.CloneMergedObject<OptionalContentGroup>(gsh));
        foreach (var gsh in sourceDoc.OptionalContent.DefaultConfig.Locked)
          OptionalContent.DefaultConfig.Locked.Add(state.MergeData.CloneMergedObject<OptionalContentGroup>(gsh));
        foreach(var x in sourceDoc.OptionalContent.DefaultConfig.Order)
          OptionalContent.DefaultConfig.Order.Add(state.MergeData.CloneMergedObject<IPdfObject>(x));
      }

      // The enumerator is reset and read again; each page's resources become Target before the
      // page is cloned. Pages go in one after another from dibnd, so index 2 with 3 selected pages
      // fills positions 2, 3 and 4 and shifts later pages back.
      int dp = dibnd;
      pags.Reset();
      while (pags.MoveNext())
      {
        Page spg = sourceDoc.Pages[pags.Current - 1];
        state.MergeData.Target = spg.Resources;
        Page dpg = state.MergeData.CloneMergedObject<Page>(spg);
        Pages.Insert(dp, dpg);
        dp++;
      }

      // Named destinations come from both the Core named-destination dictionary and the names-tree
      // destination tree; a key already in this document keeps its entry and the source entry is
      // dropped.
      if(!mergeInto && options.CopyNamedDestinations)
      {
        var srcNameDict = sourceDoc.Core.NamedDestinations;
        var dstNameDict = Core.NamedDestinations;

        foreach (var kv in srcNameDict.RawEntries)
        {
          if (!IPdfDictExt.ContainsKey(dstNameDict, kv.Key))
            IPdfDictExt.Set(dstNameDict, kv.Key, state.MergeData.CloneMergedObject<IPdfObject>(kv.Value));
        }

        var srcDests = sourceDoc.Core.NamesTree.DestinationTree;
        var dstDests = Core.NamesTree.DestinationTree;

        // Additions are bracketed by BeginUpdate and EndUpdate, and UpdateChunks runs once
        // afterwards.
        dstDests.k.BeginUpdate();
        foreach (KeyValuePair<PdfString, IDestination> kv in srcDests.k)
        {
          if (!dstDests.k.ContainsKey(kv.Key))
            dstDests.k.Add(kv.Key, state.MergeData.CloneMergedObject<IDestination>(kv.Value));
        }
        dstDests.k.EndUpdate();
        dstDests.UpdateChunks();
      }

      // Name clashes get a counter appended: if "a.pdf" exists the key becomes "a.pdf1", then
      // "a.pdf2", until free.
      if (!mergeInto && options.CopyDocumentLevelEmbeddedFiles)
      {
        foreach (var kv in sourceDoc.EmbeddedFiles)
        {
          var key = kv.Key;
          int i = 1;
          while (EmbeddedFiles.ContainsKey(key))
          {
            key = kv.Key + (i++).ToString();
          }
          EmbeddedFiles.Add(key, state.MergeData.CloneMergedObject<FileSpecification>(kv.Value));
        }
      }

      // A null clone is skipped; each clone gets a name unique among this document's fields before
      // it is added.
      foreach (var f in hscf)
      {
        var fnew = state.MergeData.CloneMergedObject<Field>(f);
        if (fnew != null)
        {
          state.MergeData.EnsureUniqueFieldName(fnew, AcroForm.Fields);
          AcroForm.Fields.Add(fnew);
        }
      }

      // Each cloned annotation is added to the clone of every page the source annotation sits on;
      // pages are inserted above, so their mappings exist here, and pages without a mapping get
      // nothing.
      foreach (var a in hsannsh)
      {
        var anew = state.MergeData.CloneMergedObject<AnnotationBase>(a);
        if(anew != null)
        {
          foreach(var pg in a.Pages)
          {
            if(state.MergeData.TryGetMappedObject(pg, out Page pg2))
            {
              pg2.Annotations.Add(anew);
            }
          }
        }
      }

      if(!mergeInto && options.OutlineMergeMode != OutlineMergeMode.None)
      {
        // Outlines go under DestinationOutlines when set, otherwise under this document's root
        // outlines.
        var dOtr = options.DestinationOutlines == null ? Outlines : options.DestinationOutlines;
        foreach (var srcOtr in sourceDoc.Outlines)
        {
          var newOtr = state.MergeData.CloneMergedObject<OutlineNode>(srcOtr);
          if (newOtr != null)
            dOtr.Add(newOtr);
        }
      }

      if(!mergeInto && options.MergeStructTree)
      {
        StructTreeRoot treeSrc = sourceDoc.StructTreeRoot;
        StructTreeRoot treeDst = StructTreeRoot;
        // Role map and class map entries are copied only for keys missing here; null class map
        // values are skipped.
        if (treeSrc.HasRoleMap)
        {
          var dictSrc = treeSrc.GetRoleMapDict().PdfDict.Dict;
          var dictDst = treeDst.GetRoleMapDict().PdfDict.Dict;
          foreach (var kvSrc in dictSrc)
            if (!dictDst.ContainsKey(kvSrc.Key))
              dictDst.Add(kvSrc.Key, kvSrc.Value.CloneForMerge(state.MergeData));
        }

        if (treeSrc.HasClassMap)
        {
          var dictSrc = treeSrc.GetClassMapDict().PdfDict.Dict;
          var dictDst = treeDst.GetClassMapDict().PdfDict.Dict;
          foreach (var kvSrc in dictSrc)
            if (kvSrc.Value != null && !dictDst.ContainsKey(kvSrc.Key))
              dictDst.Add(kvSrc.Key, kvSrc.Value.CloneForMerge(state.MergeData));
        }

        // Each cloned item has IDs already in this document's ID tree cleared before it is added
        // under DestinationStructTreeItems or the root items.
        var dstItems = options.DestinationStructTreeItems == null ? treeDst.Items : options.DestinationStructTreeItems;
        var idTree = treeDst.idTree;
        foreach (var item in treeSrc.Items)
        {
          var itemNew = state.MergeData.CloneMergedObject<StructTreeItem>(item);
          if (itemNew != null)
          {
            idTree.ClearDuplicateIds(itemNew);
            dstItems.Add(itemNew);
          }
        }
      }

      if(!mergeInto && options.CopyAssociatedFiles)
      {
        // Associated files are not cloned here; only those already mapped by earlier cloning are
        // added.
        foreach (var af in sourceDoc.Core.AssociatedFileList)
        {
          if (state.MergeData.TryGetMappedObject(af, out FileSpecification newAF))
            this.AssociatedFiles.Add(newAF);
        }
      }

      // Page labels are copied only for a full page range appended at the end, and only when no
      // existing label key satisfies state.IsAfterStart. Keys and start numbers shift by dibnd: a
      // source label at 0 merged after 10 pages gets key 10.
      if (!mergeInto && sourceDoc.PageLabelingRanges.Count > 0
        && pagesOutputRangesh.IsAll && bwr)
      {
        var kvn = GrapeCity.Documents.OpenType.CollectionExtensions.FindIndex<int>(PageLabelingRanges.Keys, state.IsAfterStart);
        if (kvn < 0)
        {
          foreach (var kv in sourceDoc.PageLabelingRanges)
          {
            var prl = state.MergeData.CloneMergedObject<PageLabelingRange>(kv.Value);
            prl.StartPageNumber += dibnd;
            Core.PageLabels.k.Add(kv.Key + dibnd, prl);
          }
        }
      }

      if (!mergeInto && options.CopyArticleThreads && sourceDoc.ArticleThreads.Count > 0)
      {
        foreach(var at in sourceDoc.ArticleThreads)
        {
          var tnew = state.MergeData.CloneMergedObject<ArticleThread>(at);
          if (tnew != null)
            ArticleThreads.Add(tnew);
        }
      }

      // Duplicate image removal runs last, over the whole merged document.
      if (options.RemoveDuplicateImages)
        RemoveDuplicateImages();
    }

    /// <summary>
    /// Looks up each glyph of A's cache in B by char code. A shared code with different flags or
    /// Unicode returns Fourth at once. If every A code is found in B the result is Third (an empty
    /// A also gives Third), if none is found it is First, and a partial match is Second: A {a,b}
    /// against B {b,c} gives Second.
    /// </summary>
    ExportPhase CompareFontSubsets(Font.FontRenderer rendererA, Font.FontRenderer rendererB)
    {
      bool allSame = true;
      bool fullyContains = true;
      foreach (var adkv in rendererA.GlyphCache)
      {
        var bd = adkv.Value;
        if (!rendererB.GlyphCache.TryGetValue(bd.CharCode, out var b))
        {
          allSame = false;
          continue;
        }
        if (bd.GlyphFlags != b.GlyphFlags || bd.Unicode != b.Unicode)
          return ExportPhase.Fourth;
        fullyContains = false;
      }
      if (allSame)
        return ExportPhase.Third;
      if (fullyContains)
        return ExportPhase.First;
      return ExportPhase.Second;
    }

    /// <summary>
    /// Compares in both directions and records the relation on both subsets: a Fourth either way is
    /// a conflict, Third both ways is Same, Third one way is containment, and Second either way is
    /// an intersection. Disjoint subsets, First both ways, record nothing.
    /// </summary>
    void RelateFontSubsets(FontsUsageStats.FontSubsetInfo a, FontsUsageStats.FontSubsetInfo b)
    {
      Font.FontRenderer fa = a.Font.Renderer;
      Font.FontRenderer fb = b.Font.Renderer;
      ExportPhase srSame = CompareFontSubsets(fa, fb);
      ExportPhase resSame = CompareFontSubsets(fb, fa);

      if (srSame == ExportPhase.Fourth || resSame == ExportPhase.Fourth)
      {
        a.Conflicts.Add(b);
        b.Conflicts.Add(a);
        return;
      }
      if (srSame == ExportPhase.Third && resSame == ExportPhase.Third)
      {
        a.Same.Add(b);
        b.Same.Add(a);
        return;
      }
      if (srSame == ExportPhase.Third)
      {
        a.ContainedIn.Add(b);
        b.Contains.Add(a);
        return;
      }
      if (resSame == ExportPhase.Third)
      {
        b.ContainedIn.Add(a);
        a.Contains.Add(b);
        return;
      }
      if (srSame == ExportPhase.Second || resSame == ExportPhase.Second)
      {
        a.Intersects.Add(b);
        b.Intersects.Add(a);
      }
    }

    /// <summary>
    /// Reads the stream's Length entry with a default of 0; objects that are not streams give 0.
    /// </summary>
    int GetStreamLength(object obj)
    {
      var pstrm = obj as PdfStreamObjectBase;
      if (pstrm != null)
        return pstrm.GetInt(PdfName.Std.Length, 0);
      return 0;
    }

    /// <summary>
    /// Removes embedded fonts.
    /// </summary>
    public void RemoveEmbeddedFonts()
    {
      // RemoveEmbeddedData is called, with this document, on each font GetFonts returns.
      var fonts = GetFonts();
      foreach (var f in fonts)
        f.RemoveEmbeddedData(this);
    }

    /// <summary>
    /// Gets statistic data on PDF document.
    /// </summary>
    /// <returns>Statistic data.</returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public DocumentStats GetDocumentStats()
    {
      var state = new CollectedState();
      state.Document = this;
      state.Owners = new HashSet<EmbeddedFont>();
      state.XObjects = new HashSet<IXObject>();
      // A content stream shared by several pages is counted once in PagesSize.
      HashSet<ContentStream> csst = new HashSet<ContentStream>();
      state.Stats = new DocumentStats();
      for (int i = 0; i < Pages.Count; i++)
      {
        var spg = Pages[i];
        foreach (var cs in spg.ContentStreams)
        {
          if (csst.Contains(cs))
            continue;
          csst.Add(cs);
          state.Stats.PagesSize += GetStreamLength(cs.PdfObject);
        }

        PageResources res = spg.Resources;
        if (res != null)
          CollectResources(res, ref state);
      }

      // Only for documents with an incremental source, entries at indices 0 through Count are
      // examined. Decoded stream lengths add to StreamsSize, and dictionaries are tallied by Type
      // name, using "Without Type" when none is present.
      if (IncrementalSource != null)
      {
        for (int i = 0; i <= PageTreeStateValue.Count; i++)
        {
          var entry = PageTreeStateValue.GetEntryAt(i) as XrefEntryBase;
          if (entry != null)
          {
            var obj = entry.GetObject();
            if (obj is DocumentStreamObject fs)
            {
              using (var strm = fs.OpenDecodedStream(false))
                state.Stats.StreamsSize += (int)strm.Length;
            }
            if(obj is IPdfDict dst)
            {
              if (!dst.TryGetName(PdfName.Std.Type, out string typeName))
                typeName = "Without Type";
              if (!state.Stats.ObjectTypes.TryGetValue(typeName, out int val))
                val = 0;
              state.Stats.ObjectTypes[typeName] = val + 1;
            }
          }
        }
      }

      return state.Stats;
    }

    /// <summary>
    /// Optimizes the fonts of this document using default options.
    /// </summary>
    /// <returns>
    /// The font usage statistics of the operation.
    /// </returns>
    public FontsUsageStats OptimizeFonts()
    {
      // Null options select the default optimization.
      return OptimizeFonts(null);
    }
  }
}
