/*
 * Merges pages, and the objects that hang off them, from another document into this one, and
 * provides helpers that compare font subsets and gather size statistics. MergeWithDocument builds
 * a MergeDocumentsData context and decides which source pages, annotations and form fields are
 * selected. Objects left out of the selection are passed to context.Remap before the selected ones
 * are remapped and inserted. MergePages and MergeSourcePage copy page content through the
 * context's SourceHandler, which each page step sets beforehand. Page labels are handled only
 * after the pages have been placed.
 */
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Core;
using GrapeCity.Documents.Pdf.AcroForms;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Articles;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Layers;
using GrapeCity.Documents.Pdf.Spec;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
namespace GrapeCity.Documents.Pdf
{
#region EldeRaDocument
  public partial class EldeRaDocument
  {
  /// <summary>
  /// Picks the page's resource dictionary, falling back to the context's SourceHandler. It hands
  /// copyFunc a callback that copies each stream through CopyFileData. The result is whatever the
  /// last callback returned, or true if copyFunc never calls it.
  /// </summary>
  private bool MergeSourcePage(MergeDocumentsData context, Core.PageResources prevHandler, Action<Func<Stream, bool>> copyFunc)
  {
      var handler = prevHandler ?? context.SourceHandler;
      bool ret = true;
      copyFunc(s =>
      {
        return ret = handler.CopyDataFromStream(s, data =>
        {
          return context.CopyFileData(context.SourceHandler, data);
        });
      });
      return ret;
  }

        /// <summary>
        /// Walks the range's 1-based page numbers, so 1 maps to Pages[0]. Pages without a resource
        /// dictionary are skipped. It returns false at the first page whose copy fails, leaving the
        /// remaining pages uncopied.
        /// </summary>
        bool MergePages(MergeDocumentsData context, Common.OutputRange pr)
        {
          var pageEnum = pr.GetEnumerator(1, context.SourceDoc.Pages.Count);
          while (pageEnum.MoveNext())
          {
            Page page = context.SourceDoc.Pages[pageEnum.Current - 1];
            var prevHandler = page.ResourceDictionary;
            if (prevHandler != null)
            {
              // MergeSourcePage and CopyFileData read SourceHandler from the context, so it must
              // point at this page's resources before the copy starts.
              context.SourceHandler = prevHandler;
              if (!MergeSourcePage(context, prevHandler, page.WithContentStream))
                return false;
            }
          }

          return true;
        }

    public void MergeWithDocument(EldeRaDocument sourceDoc, MergeDocumentOptions options = null)
    {
        // Both documents must be readable before anything is touched; a failed decryption on
        // either side throws before any change is made.
        ThrowIfDecryptionFailed();
        sourceDoc.ThrowIfDecryptionFailed();

        if (options == null)
            options = new MergeDocumentOptions();

        // Merging a document into itself skips named destinations, embedded files, outlines, the
        // structure tree, associated files, page labels and article threads, because these would
        // only duplicate entries already present.
        var isSelfMerge = sourceDoc == this;

        //
        // -- font handler states
        foreach (var fc in sourceDoc.FontHandlers2)
              fc.ReleaseFontData();

        // merge context
        var context = new MergeDocumentsData()
        {
          Options = options,
          SourceDoc = sourceDoc,
          Doc = this
        };


        // the new page collection
        var dstPages = Pages;
        int dstCount = dstPages.Count;
        var pagesRange = options.PagesRange ?? OutputRange.All;
        // An Index of -1 means append. For example, with 5 destination pages, idx becomes 5 and
        // isAtEnd is true.
        var idx = options.Index == -1 ? dstCount : options.Index;
        var isAtEnd = idx == dstCount;

        var srcCount = sourceDoc.Pages.Count;
        // This is the number of source pages the range selects; it is compared with srcCount to
        // tell a partial selection from a full one.
        var srcPageCount = pagesRange.GetPageCount(1, srcCount);

        var srcEnum = pagesRange.GetEnumerator(1, srcCount);
        HashSet<Page> pagesSet = null;

        // pagesSet is built only for a partial selection. When it stays null, the later checks
        // treat every page as selected.
        if (srcCount != srcPageCount)
        {
          pagesSet = new HashSet<Page>();
          while (srcEnum.MoveNext())
          {
            var page = sourceDoc.Pages[srcEnum.Current - 1];
            pagesSet.Add(page);
          }

          // do remap random access 
          if (srcCount != srcPageCount)
          {
            foreach (var page in sourceDoc.Pages)
            {
              if (!pagesSet.Contains(page))
                context.Remap(page);
            }
          }
        }

        // Collect 
        HashSet<Annotations.AnnotationBase> annosToCopy = new HashSet<Annotations.AnnotationBase>();

        // Annotations are gathered from selected pages only. The HashSet keeps an annotation shown
        // on several pages from being copied twice.
        foreach (var page in sourceDoc.Pages)
        {
          if (pagesSet != null && !pagesSet.Contains(page))
            continue;

          foreach (var anno in page.Annotations)
          {
            annosToCopy.Add(anno);
          }
        }

        // Every annotation that will not be copied is passed to Remap here, ahead of the copied
        // ones.
        foreach (var page in sourceDoc.Pages)
        {
          foreach (var anno in page.Annotations)
          {
            if (annosToCopy.Contains(anno))
              continue;
            context.Remap(anno);
          }
        }

        HashSet<Field> fieldsToCopy = new HashSet<Field>();

        // select proper fields
        // (we cannot use field.Pages as direct test, because field->widget has no link to Page directly)
        if (options.CopyFields)
        {
          // A field is kept if it has no widgets, if any widget has no page, or if any widget lies
          // on a selected page. Widgets carry their own Pages list, which is what this check
          // relies on.
          foreach (var f in sourceDoc.AcroForm.Fields)
          {
            if (f.Widgets.Count <= 0)
              fieldsToCopy.Add(f);
            else
            {
              bool add = false;
              foreach (var wa in f.Widgets)
              {
                // it is allowed widget to have no Page at all, so we need to keep them
                if (wa.Pages.Count <= 0)
                  add = true;
                else
                {
                  foreach (var wap in wa.Pages)
                  {
                    if (pagesSet == null || pagesSet.Contains(wap))
                    {
                      add = true;
                      break;
                    }
                  }
                }
                if (add)
                  break;
              }

              if (add)
                fieldsToCopy.Add(f);
            }
          }
        }

        // move all rest fields to shadow
        foreach (var field in sourceDoc.AcroForm.Fields)
        {
          if (fieldsToCopy.Contains(field))
            continue;

          context.Remap(field);
        }

        // copy ocg
        if (!context.AllPagesCopied)
        {
            var ocp = sourceDoc.OptionalContent;

            if (ocp.HasGroups)
            {
                foreach (var ocgSrc in ocp.Groups)
                    context.Remap(ocgSrc);
            }

            if (ocp.HasDefaultConfig)
                context.Remap(ocp.DefaultConfig);

            if (ocp.HasConfigs)
            {
                foreach (var ocSrc in ocp.Configs)
                    context.Remap(ocSrc);
            }
        }

        // -- copy & append pages
        if (isSelfMerge || options._emptyDoc || srcPageCount == srcCount)
          context.AllPagesCopied = false;
        else
          context.AllPagesCopied = MergePages(context, pagesRange);

        // remap OCG
        if (context.AllPagesCopied)
        {
            // After a successful page copy, the source layers and default-config ON, OFF, Locked
            // and Order lists are appended through Remap, so the entries refer to the destination
            // objects.
            foreach (var ocgSr in sourceDoc.OptionalContent.Groups)
                OptionalContent.Groups.Add(context.Remap<Layers.OptionalContentGroup>(ocgSr));

            foreach (var ocSr in sourceDoc.OptionalContent.DefaultConfig.ON)
                OptionalContent.DefaultConfig.ON.Add(context.Remap<Layers.OptionalContentGroup>(ocSr));
            foreach (var ocSr in sourceDoc.OptionalContent.DefaultConfig.OFF)
                OptionalContent.DefaultConfig.OFF.Add(context.Remap<Layers.OptionalContentGroup>(ocSr));
            foreach (var ocSr in sourceDoc.OptionalContent.DefaultConfig.Locked)
                OptionalContent.DefaultConfig.Locked.Add(context.Remap<Layers.OptionalContentGroup>(ocSr));
            foreach (var ocSr in sourceDoc.OptionalContent.DefaultConfig.Order)
                OptionalContent.DefaultConfig.Order.Add(context.Remap<IPdfObject>(ocSr));
        }


        // Move copied pages to prescribed location (position of dstLoc)
        var dstIdx = idx;
        // The same enumerator is rewound so pages are inserted in range order at consecutive
        // slots. For example, idx 2 with three selected pages fills positions 2, 3 and 4.
        srcEnum.Reset();
        while (srcEnum.MoveNext())
        {
            var idxSrc = srcEnum.Current - 1;
            var pageSrc = sourceDoc.Pages[idxSrc];
            // Remap of a page may read SourceHandler, so it is set to this page's resources first.
            context.SourceHandler = pageSrc.ResourceDictionary;
            var pageDst = context.Remap<Page>(pageSrc);
            dstPages.Insert(dstIdx, pageDst);
            dstIdx++;
        }

        // copy Names
        if (!isSelfMerge && options.CopyNamedDestinations)
        {
          // copy destinations dictionary
          var srcNm = sourceDoc.Catalog.Dests;
          var dstNm = Catalog.Dests;

          foreach (var pair in srcNm.Entries)
          {
            // Keys already present in the destination win; a source destination with the same name
            // is dropped.
            if (!dstNm.ContainsKey(pair.Key))
              ((IPdfDict)dstNm).Set(pair.Key, context.Remap(pair.Value));
          }

          // named destinations tree
          var srcDests = sourceDoc.Catalog.Names.Dests;
          var dstDests = Catalog.Names.Dests;

          // Additions are bracketed by BeginUpdate and EndUpdate, and TryUpdateDests is called
          // after the tree holds all new entries.
          dstDests.Items.BeginUpdate();
          foreach (var pair in (IEnumerable<KeyValuePair<PdfString, IDestination>>)srcDests.Items)
          {
            if (!dstDests.Items.ContainsKey(pair.Key))
              dstDests.Items.Add(pair.Key, context.Remap(pair.Value));
          }
          dstDests.Items.EndUpdate();


          dstDests.TryUpdateDests();
        }

        // Embedded files
        if (!isSelfMerge && options.CopyDocumentLevelEmbeddedFiles)
        {
          foreach (var pair in sourceDoc.EmbeddedFiles)
          {
            var name = pair.Key;
            var i = 1;
            // Name clashes are resolved by appending a counter to the original key. If "a" and
            // "a1" exist, the loop tries "a1", then "a2", and adds under "a2".
            while (EmbeddedFiles.ContainsKey(name))
              name = pair.Key + (i++).ToString();
            EmbeddedFiles.Add(name, context.Remap(pair.Value));
          }
        }

        // Fields
        foreach (var fSrc in fieldsToCopy)
        {
          var fDst = context.Remap(fSrc);
          if (fDst != null)
          {
            // The field is linked to its parent before it joins the top-level Fields collection; a
            // null Remap result is skipped.
            context.AddFieldToParent(fDst, AcroForm.Fields);
            AcroForm.Fields.Add(fDst);
          }
        }

        // Annots
        foreach (var annoSrc in annosToCopy)
        {
          var annoDst = context.Remap(annoSrc);
          if (annoDst != null)
          {
            // An annotation is added to every destination page that its source pages were remapped
            // to. Source pages outside the selection have no mapping and receive nothing.
            foreach (var pageSrc in annoSrc.Pages)
            {
              if (context.IsRemapped(pageSrc, out var pageDst))
                pageDst.Annotations.Add(annoDst);
            }
          }
        }

        // Outlines
        // OutlineMergeMode
        if (!isSelfMerge && options.OutlineMergeMode != OutlineMergeMode.DontCopy)
        {
          // where to append
          var dstOutlines = options.DestinationOutlines == null ? Outlines : options.DestinationOutlines;

          // do merge
          foreach (var outlineSrc in sourceDoc.Outlines)
          {
            var outlineDst = context.Remap(outlineSrc);
            if (outlineDst != null)
              dstOutlines.Add(outlineDst);
          }
        }

        // struct tree
        if (!isSelfMerge && options.MergeStructTree)
        {
          var strSrc = sourceDoc.StructTreeRoot;
          var strDst = StructTreeRoot;

          // copy root extension items
          if (strSrc.IdTree_Available)
          {
            var dictSrc = strSrc.GetIdTree().PdfDict.Dict;
            var dictDst = strDst.GetIdTree().PdfDict.Dict;
            foreach (var item in dictSrc)
            {
              // Existing destination ID-tree keys are kept; only new keys receive a merge clone of
              // the source value.
              if (!dictDst.ContainsKey(item.Key))
                dictDst.Add(item.Key, item.Value.CloneForMerge(context));
            }
          }

          if (strSrc.PageObjRefs_Available)
          {
            var dictSrc = strSrc.GetPageObjRefs().PdfDict.Dict;
            var dictDst = strDst.GetPageObjRefs().PdfDict.Dict;
            foreach (var item in dictSrc)
            {
              // Null page-object references are skipped along with keys the destination already
              // has.
              if (item.Value != null && !dictDst.ContainsKey(item.Key))
                dictDst.Add(item.Key, item.Value.CloneForMerge(context));
            }
          }

          // root items
          var dstRootItems = options.DestinationStructTreeItems == null ?
            strDst.Items : options.DestinationStructTreeItems;

          // append items and their children
          var dstElemReg = strDst.DocumentElementRegistry;

          foreach (var itemSrc in strSrc.Items)
          {
            var itemDst = context.Remap(itemSrc);
            if (itemDst != null)
            {
              // IDs that already exist in the destination registry are cleared on the copied
              // subtree before it is attached.
              dstElemReg.ClearDuplicateIds(itemDst);
              dstRootItems.Add(itemDst);
            }
          }
        }

        // copy associated files
        if (!isSelfMerge && options.CopyAssociatedFiles)
        {
          foreach (var faSrc in sourceDoc.Catalog.AssociatedFilesHandler)
          {
            // Only associated files that the merge has already remapped are added; the rest are
            // not copied here.
            if (context.IsRemapped(faSrc, out var faDst))
              this.AssociatedFiles.Add(faDst);
          }
        }


        // copy page labeling ranges (need to be after Merge pages)
        if (!isSelfMerge && sourceDoc.PageLabelingRanges.Count > 0)
        {
          // Labels are copied only when the whole source is appended at the end, and only if no
          // destination label range starts inside the incoming span [idx, idx + srcPageCount).
          if (pagesRange.Type == OutputRangeType.All && isAtEnd)
          {
            // check intersection
            var found = PageLabelingRanges.Keys.IndexOf(x =>
            {
              return x >= idx && x < idx + srcPageCount;
            });


            // no intersection, we can move them

            if (found < 0)
            {
              foreach (var plr in sourceDoc.PageLabelingRanges)
              {
                // Each range is shifted by idx. For example, with idx 10, a source range keyed at
                // 0 is added under key 10, and its StartPageNumber is also raised by 10.
                var plrDst = context.Remap(plr.Value);
                plrDst.StartPageNumber += idx;
                Catalog.PageLabels.Ranges.Add(plr.Key + idx, plrDst);
              }
            }
          }
        }

        // copy article threads
        if (!isSelfMerge && options.CopyArticleThreads && sourceDoc.ArticleThreads.Count > 0)
        {
          foreach (var athSrc in sourceDoc.ArticleThreads)
          {
            var athDst = context.Remap(athSrc);
            if (athDst != null)
            {
              ArticleThreads.Add(athDst);
            }
          }
        }

        // remove duplicate images
        if (options.RemoveDuplicateImages)
            RemoveDuplicateImages();
    }

    /// <summary>
    /// Looks up each glyph of s1 in s2 by code and index. It returns Conflict as soon as a glyph ID
    /// or Unicode value differs.
    /// </summary>
    FontOverlap CompareFontUsage(Text.Font.FontRendererBase s1, Text.Font.FontRendererBase s2)
    {
      var containedState = true;
      var containsState = true;

      foreach (var pair in s1.Glyphs)
      {
        var gl1 = pair.Value;
        var gl2 = s2.FindGlyph(gl1.Code, gl1.Index);
        if (gl1.GlyphId != gl2.GlyphId || gl1.Unicode != gl2.Unicode)
          return FontOverlap.Conflict;

        containsState = false;
      }

      if (containedState)
        return FontOverlap.Same;
      if (containsState)
        return FontOverlap.ContainedIn;
      return FontOverlap.Intersects;

    }


    /// <summary>
    /// Compares the two subsets in both directions and records the relation on both infos, so each
    /// side sees the other. For example, Same for 1→2 but not for 2→1 puts info2 into
    /// info1.ContainedIn and info1 into info2.Contains. If neither direction matches any branch,
    /// nothing is recorded.
    /// </summary>
    void RelateFontSubsets(FontsUsageStats.FontSubsetInfo info1, FontsUsageStats.FontSubsetInfo info2)
    {
      Text.Font.FontRendererBase s1 = info1.Font.Renderer;
      Text.Font.FontRendererBase s2 = info2.Font.Renderer;

      var state12 = CompareFontUsage(s1, s2);
      var state21 = CompareFontUsage(s2, s1);
      if (state12 == FontOverlap.Conflict || state21 == FontOverlap.Conflict)
      {
        info1.Conflicts.Add(info2);
        info2.Conflicts.Add(info1);
      }
      else if (state12 == FontOverlap.Same && state21 == FontOverlap.Same)
      {
        info1.Same.Add(info2);
        info2.Same.Add(info1);
      }
      else if (state12 == FontOverlap.Same)
      {
        info1.ContainedIn.Add(info2);
        info2.Contains.Add(info1);
      }
      else if (state21 == FontOverlap.Same)
      {
        info2.ContainedIn.Add(info1);
        info1.Contains.Add(info2);
      }
      else if (state12 == FontOverlap.Intersects || state21 == FontOverlap.Intersects)
      {
        info1.Intersects.Add(info2);
        info2.Intersects.Add(info1);
      }
    }

    /// <summary>
    /// Returns the stream dictionary's Length entry. Objects that are not streams, and streams
    /// without a Length, count as 0.
    /// </summary>
    int GetStreamLength(object obj)
    {
      var stream = obj as PdfStreamObjectBase;
      if (stream != null)
      {
        return ((IPdfDict)stream).GetInt(PdfName.Std.Length, 0);
      }
      return 0;
    }


    /// <summary>
    /// Calls RemoveEmbeddedData on every font reported by GetFonts, passing this document.
    /// </summary>
    public void RemoveEmbeddedFonts()
    {
      var fonts = this.GetFonts();
      foreach (var font in fonts)
          font.RemoveEmbeddedData(this);
    }

    /// <summary>
    /// Sums page content-stream sizes, counting a stream shared by several pages once, and adds
    /// resource statistics per page. When IncrementalSource is set, it also walks the object table.
    /// There it counts opened stream bytes and tallies dictionaries by their Type name, grouping
    /// those without one under "Without Type".
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public DocumentStats GetDocumentStats()
    {
      var state = new CollectionState();
      state.Document = this;
      state.ProcessedStreams = new HashSet<Core.FontWrapperBase>();
      state.ProcessedXObjects = new HashSet<IXObject>();
      HashSet<ContentStream> processedContentStreams = new HashSet<ContentStream>();
      state.Stats = new DocumentStats();

      // pages content streams
      for (int i = 0; i < Pages.Count; i++)
      {
        var page = this.Pages[i];
        foreach (var cs in page.ContentStreams)
        {
          if (!processedContentStreams.Contains(cs))
          {
            processedContentStreams.Add(cs);
            state.Stats.PagesSize += GetStreamLength(cs.PdfObject);
          }
        }

        var prevHandler = page.ResourceDictionary;
        if (prevHandler != null)
          AddResourceStats(prevHandler, ref state);
      }

      // rest objects
      if (IncrementalSource != null)
      {
        // The loop bound is inclusive, so object number LastObjectNumber itself is visited;
        // entries that are not ObjectEntry are skipped.
        for (int i = 0; i <= ObjectTable.LastObjectNumber; i++)
        {
          var oe = ObjectTable.GetEntry(i) as Core.ObjectEntry;
          if (oe != null)
          {
            var obj = oe.GetObject();
            if (obj is Core.DocumentStreamObject streamSrc)
            {
              using (var s = streamSrc.OpenStream(false))
                state.Stats.StreamsSize += (int)s.Length;
            }

            if (obj is IPdfDict dict)
            {
              if (!dict.TryGetName(PdfName.Std.Type, out string st))
                st = "Without Type";
              if (!state.Stats.ObjectTypes.TryGetValue(st, out var cnt))
                cnt = 0;
              state.Stats.ObjectTypes[st] = cnt + 1;
            }
          }
        }
      }
      return state.Stats;
    }
  }
#endregion

  public partial class EldeRaDocument
  {
    /// <summary>
    /// Optimizes fonts using the default options.
    /// </summary>
    /// <returns>Optimization statistics.</returns>
    public FontsUsageStats OptimizeFonts() => OptimizeFonts((OptimizeFontsOptions)null);
  }
}
