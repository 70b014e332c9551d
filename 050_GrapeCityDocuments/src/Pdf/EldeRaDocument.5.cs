/*
 * Adds font optimization, image deduplication, redaction and page rasterization to the partial
 * document class. Font optimization first ends usage on all fonts and parses every page content
 * stream and annotation to record which fonts are used. It then groups embedded fonts into
 * families by untagged base name and matching descriptor, relates and merges subsets within each
 * family, and optionally rewrites font files to hold only the glyphs in use. Image deduplication
 * gathers image references into groups of equal images and points every reference in a group at
 * one image. Redaction overloads collect or validate Redact annotations and hand them to the
 * redaction engine, while image export renders each selected page into one reused bitmap and
 * passes it to a save callback or a TIFF writer.
 */
using GrapeCity.Documents.Core;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Layers;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Spec;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace GrapeCity.Documents.Pdf
{
  /// <summary>
  /// Represents the PDF document.
  /// </summary>
  public partial class EldeRaDocument
  {
    /// <summary>
    /// Optimizes fonts in this <see cref="T:GrapeCity.Documents.Pdf.EldeRaDocument" />.
    /// </summary>
    /// <param name="options">Options used for font optimization.</param>
    /// <returns>Information about font usage and optimization.</returns>
    public EldeRaDocument.FontsUsageStats OptimizeFonts(OptimizeFontsOptions options)
    {
      // The context carries the document and the stats being built. Each per-page context below
      // points back to it, and its VisitResources is run over all pages after merging.
      EldeRaDocument.OptimizeFontsContext context = new EldeRaDocument.OptimizeFontsContext();
      context.Document = this;
      if (options == null)
        options = OptimizeFontsOptions.Default;
      context.Stats = new EldeRaDocument.FontsUsageStats();
      // The font collection is fetched once and reused by the grouping loop, so only fonts known
      // when the method starts are grouped.
      ICollection<Text.Font> fonts = this.GetFonts();
      foreach (Text.Font font in (IEnumerable<Text.Font>) fonts)
        font.EndFontUsage();
      using (IEnumerator<Page> enumerator = this.Pages.GetEnumerator())
      {
        while (enumerator.MoveNext())
        {
          EldeRaDocument.PageFontContext pageContext = new EldeRaDocument.PageFontContext();
          pageContext.Parent = context;
          pageContext.Page = enumerator.Current;
          // A page with no content stream is not parsed, but its annotations are still walked
          // below.
          using (Stream stream = pageContext.Page.GetStream())
          {
            if (stream != null)
            {
              PageResources resources = pageContext.Page.ResourceDictionary;
              ContentParser parser = new ContentParser(this, stream, false, resources);
              // The parser is built over the page's own resource dictionary, so font names in the
              // content stream resolve against that page's resources.
              EldeRaDocument.PageFontWriter.Process(parser, resources);
            }
          }
          // Fonts in annotation appearances are reported through the page context's VisitFont
          // callback, so fonts used only by annotations are recorded as well.
          foreach (AnnotationBase annotation in pageContext.Page.Annotations)
            annotation.WalkFonts(new Func<PdfName, FormXObject, bool>(pageContext.VisitFont));
        }
      }
      foreach (Text.Font font in (IEnumerable<Text.Font>) fonts)
      {
        // Only fonts with an embedded font file take part in grouping; fonts without one never
        // enter Stats.Fonts.
        if (font.FontFileStream != null)
        {
          string baseFont = font.BaseFont;
          // Splits a subset-tagged base font name at its first plus sign. For example,
          // "ABCDEF+MyFont" gives the subset tag "ABCDEF" and the name "MyFont".
          int length = baseFont.IndexOf('+');
          string str1;
          string str2;
          // A plus sign in the first or last position is not treated as a tag separator. Both
          // "+MyFont" and "MyFont+" keep the whole string as the name, with an empty subset tag.
          if (length > 0 && length < baseFont.Length - 1)
          {
            str1 = baseFont.Substring(0, length);
            str2 = baseFont.Substring(length + 1);
          }
          else
          {
            str1 = string.Empty;
            str2 = baseFont;
          }
          Text.FontDescriptor fontDescriptor = font.GetFontDescriptor();
          EldeRaDocument.FontsUsageStats.FontInfo fontInfo = (EldeRaDocument.FontsUsageStats.FontInfo) null;
          // Searches for an existing family with the same name whose first subset has the same
          // font class, the same font file type and an equal descriptor (family, stretch, weight,
          // flags, bounding box, italic angle, ascent, descent and leading). The first family that
          // matches wins.
          foreach (EldeRaDocument.FontsUsageStats.FontInfo fontInfo1 in context.Stats.Fonts)
          {
            if (!(fontInfo1.Name != str2))
            {
              Text.Font font1 = fontInfo1.Subsets[0].Font;
              if (!(font.GetType() != font1.GetType()) && font.FontFileType == font1.FontFileType)
              {
                Text.FontDescriptor fontDescriptor1 = font1.GetFontDescriptor();
                // Both descriptors must be present and have the same family. A font with no
                // descriptor therefore never joins an existing family and always starts a new
                // entry.
                if ((fontDescriptor == null ? 1 : 0) == (fontDescriptor1 == null ? 1 : 0) && fontDescriptor != null && !(fontDescriptor.FontFamily != fontDescriptor1.FontFamily))
                {
                  PdfEnum<Text.FontStretch>? fontStretch1 = fontDescriptor.FontStretch;
                  PdfEnum<Text.FontStretch>? fontStretch2 = fontDescriptor1.FontStretch;
                  // A nullable field matches only when both values are missing, or both are
                  // present and equal. A missing value never matches a present zero.
                  if (fontStretch1.HasValue == fontStretch2.HasValue && (!fontStretch1.HasValue || fontStretch1.GetValueOrDefault() == fontStretch2.GetValueOrDefault()))
                  {
                    Text.FontWeight? fontWeight1 = fontDescriptor.FontWeight;
                    Text.FontWeight? fontWeight2 = fontDescriptor1.FontWeight;
                    if (fontWeight1.GetValueOrDefault() == fontWeight2.GetValueOrDefault() & fontWeight1.HasValue == fontWeight2.HasValue)
                    {
                      Text.FontDescriptorFlags? flags1 = fontDescriptor.Flags;
                      Text.FontDescriptorFlags? flags2 = fontDescriptor1.Flags;
                      if (flags1.GetValueOrDefault() == flags2.GetValueOrDefault() & flags1.HasValue == flags2.HasValue)
                      {
                        RectangleF? fontBbox1 = fontDescriptor.FontBBox;
                        RectangleF? fontBbox2 = fontDescriptor1.FontBBox;
                        if (!(fontBbox1.GetValueOrDefault() != fontBbox2.GetValueOrDefault() | fontBbox1.HasValue != fontBbox2.HasValue))
                        {
                          float? italicAngle1 = fontDescriptor.ItalicAngle;
                          float? italicAngle2 = fontDescriptor1.ItalicAngle;
                          if (italicAngle1.GetValueOrDefault() == italicAngle2.GetValueOrDefault() & italicAngle1.HasValue == italicAngle2.HasValue)
                          {
                            // The italicAngle locals are reused for ascent, descent and leading
                            // with their roles swapped. Each comparison is symmetric, so the swap
                            // does not change the result.
                            italicAngle2 = fontDescriptor.Ascent;
                            italicAngle1 = fontDescriptor1.Ascent;
                            if (italicAngle2.GetValueOrDefault() == italicAngle1.GetValueOrDefault() & italicAngle2.HasValue == italicAngle1.HasValue)
                            {
                              italicAngle1 = fontDescriptor.Descent;
                              italicAngle2 = fontDescriptor1.Descent;
                              if (italicAngle1.GetValueOrDefault() == italicAngle2.GetValueOrDefault() & italicAngle1.HasValue == italicAngle2.HasValue)
                              {
                                italicAngle2 = fontDescriptor.Leading;
                                italicAngle1 = fontDescriptor1.Leading;
                                if (italicAngle2.GetValueOrDefault() == italicAngle1.GetValueOrDefault() & italicAngle2.HasValue == italicAngle1.HasValue)
                                {
                                  fontInfo = fontInfo1;
                                  break;
                                }
                              }
                            }
                          }
                        }
                      }
                    }
                  }
                }
              }
            }
          }
          // When no family matches, a new one is created under the untagged name. This font
          // becomes its first subset, which later fonts are compared against.
          if (fontInfo == null)
          {
            fontInfo = new EldeRaDocument.FontsUsageStats.FontInfo()
            {
              Name = str2
            };
            context.Stats.Fonts.Add(fontInfo);
          }
          // The subset records its tag, which is empty for untagged names, and the font itself, so
          // replacements and merges below can act on the font object.
          EldeRaDocument.FontsUsageStats.FontSubsetInfo fontSubsetInfo = new EldeRaDocument.FontsUsageStats.FontSubsetInfo()
          {
            SubsetName = str1,
            Font = font
          };
          fontInfo.Subsets.Add(fontSubsetInfo);
        }
      }
      // Only families with two or more subsets are examined. Each unordered pair of subsets that
      // both have a glyph map is passed to RelateFontSubsets once; subsets without a glyph map are
      // left out of pairing.
      foreach (EldeRaDocument.FontsUsageStats.FontInfo fontInfo in context.Stats.Fonts)
      {
        if (fontInfo.Subsets.Count > 1)
        {
          for (int index = 0; index < fontInfo.Subsets.Count; ++index)
          {
            EldeRaDocument.FontsUsageStats.FontSubsetInfo subset1 = fontInfo.Subsets[index];
            if (subset1.Font.GlyphMap != null)
            {
              for (int subsetIndex = index + 1; subsetIndex < fontInfo.Subsets.Count; ++subsetIndex)
              {
                EldeRaDocument.FontsUsageStats.FontSubsetInfo subset2 = fontInfo.Subsets[subsetIndex];
                if (subset2.Font.GlyphMap != null)
                  this.RelateFontSubsets(subset1, subset2);
              }
            }
          }
        }
      }
      // fontList collects the subsets that keep their own font. It feeds both the unused-glyph
      // pass and the final EndFontUsage loop.
      List<Text.Font> fontList = new List<Text.Font>();
      foreach (EldeRaDocument.FontsUsageStats.FontInfo fontInfo in context.Stats.Fonts)
      {
        List<EldeRaDocument.FontsUsageStats.FontSubsetInfo> list = new List<EldeRaDocument.FontsUsageStats.FontSubsetInfo>();
        // A copy is sorted and pruned, so the family's own Subsets list keeps its insertion order
        // in the returned stats.
        list.AddRange((IEnumerable<EldeRaDocument.FontsUsageStats.FontSubsetInfo>) fontInfo.Subsets);
        // The order comes from CompareSubsetSizes, so that comparer decides which subset of a
        // related pair is visited first and becomes the kept target.
        list.Sort(new Comparison<EldeRaDocument.FontsUsageStats.FontSubsetInfo>(EldeRaDocument.DelegateCache.ExportComparers.CompareSubsetSizes));
        for (int index = 0; index < list.Count; ++index)
        {
          EldeRaDocument.FontsUsageStats.FontSubsetInfo fontSubsetInfo1 = list[index];
          // A subset without a glyph map is recorded as a replacement with a null target and is
          // not added to fontList.
          if (fontSubsetInfo1.Font.GlyphMap == null)
          {
            context.Stats.FontReplacements.Add(new Tuple<EldeRaDocument.FontsUsageStats.FontSubsetInfo, EldeRaDocument.FontsUsageStats.FontSubsetInfo>(fontSubsetInfo1, (EldeRaDocument.FontsUsageStats.FontSubsetInfo) null));
          }
          else
          {
            fontList.Add(fontSubsetInfo1.Font);
            // Subsets listed in the kept subset's Contains or Same lists are recorded as replaced
            // by it. They are also removed from the working list, so they are neither kept nor
            // merged.
            foreach (EldeRaDocument.FontsUsageStats.FontSubsetInfo fontSubsetInfo2 in fontSubsetInfo1.Contains)
            {
              context.Stats.FontReplacements.Add(new Tuple<EldeRaDocument.FontsUsageStats.FontSubsetInfo, EldeRaDocument.FontsUsageStats.FontSubsetInfo>(fontSubsetInfo2, fontSubsetInfo1));
              list.Remove(fontSubsetInfo2);
            }
            foreach (EldeRaDocument.FontsUsageStats.FontSubsetInfo fontSubsetInfo2 in fontSubsetInfo1.Same)
            {
              context.Stats.FontReplacements.Add(new Tuple<EldeRaDocument.FontsUsageStats.FontSubsetInfo, EldeRaDocument.FontsUsageStats.FontSubsetInfo>(fontSubsetInfo2, fontSubsetInfo1));
              list.Remove(fontSubsetInfo2);
            }
          }
        }
        // Merging requires the option to be on and at least two subsets left after pruning. The
        // subsets that remain are those that no other subset contains or duplicates.
        if (options.MergeSubsets && list.Count >= 2)
        {
          Dictionary<GrapeCity.Documents.Text.Font, Text.Font> dictionary = new Dictionary<GrapeCity.Documents.Text.Font, Text.Font>();
          for (int index = 0; index < list.Count; ++index)
          {
            Text.Font font = list[index].Font;
            // A subset whose native font cannot be created is left out. At least two usable native
            // fonts must remain before merging is attempted.
            GrapeCity.Documents.Text.Font key = font.CreateNativeFont();
            if ((object) key != null)
              dictionary.Add(key, font);
          }
          if (dictionary.Count >= 2)
          {
            List<GrapeCity.Documents.Text.Font> list1 = dictionary.Keys.ToList<GrapeCity.Documents.Text.Font>();
            GrapeCity.Documents.Text.FontWriter fontWriter = new GrapeCity.Documents.Text.FontWriter();
            int[] map;
            byte[][] data;
            // CompactFonts fills map with one output slot per input font, in list1 order, and
            // fills data with the bytes of each output font. When it returns false, no font in the
            // family is changed.
            if (fontWriter.CompactFonts(list1, out map, out data, GrapeCity.Documents.Text.FontSubsetFlags.TrueTypeOutlines | GrapeCity.Documents.Text.FontSubsetFlags.KeepGlyphIds | GrapeCity.Documents.Text.FontSubsetFlags.RemoveHinting))
            {
              // Output slot 0 is skipped, so fonts mapped to slot 0 keep their current file. Each
              // other slot becomes one MergeInfo holding the fonts mapped to it. For example, map
              // {0,1,1} with two data entries yields one MergeInfo holding the second and third
              // fonts.
              for (int index1 = 1; index1 < data.Length; ++index1)
              {
                byte[] numArray = data[index1];
                EldeRaDocument.FontsUsageStats.MergeInfo mergeInfo = new EldeRaDocument.FontsUsageStats.MergeInfo();
                mergeInfo.NewFont = numArray;
                fontInfo.MergeInfos.Add(mergeInfo);
                // list1 and map share indexes, and the dictionary turns each native font back into
                // the document font it was created from.
                for (int index2 = 0; index2 < map.Length; ++index2)
                {
                  if (map[index2] == index1)
                  {
                    GrapeCity.Documents.Text.Font key = list1[index2];
                    Text.Font font = dictionary[key];
                    mergeInfo.MergedFonts.Add(font);
                  }
                }
              }
              foreach (EldeRaDocument.FontsUsageStats.MergeInfo mergeInfo in fontInfo.MergeInfos)
              {
                // One font file stream is built for each merged output and shared by all fonts
                // merged into it. Its subtype is set to TrueType and its cleartext length to the
                // full byte count.
                Type1FontWrapper fileStream = new Type1FontWrapper(new SourceStreamObject(mergeInfo.NewFont));
                ((FontWrapperBase) fileStream).Subtype = PdfName.Std.TrueType;
                fileStream.CleartextLength = new int?(mergeInfo.NewFont.Length);
                foreach (Text.Font mergedFont in mergeInfo.MergedFonts)
                  mergedFont.FontFileStream = fileStream;
              }
            }
          }
        }
      }
      // Every page's resources are passed to the context's VisitResources once the replacements
      // and merged files have been recorded.
      this.AllPagesMatch(new Func<PageResources, bool>(context.VisitResources));
      if (options.RemoveUnusedGlyphs)
      {
        // Kept fonts whose font files match under GlyphFontFilter.Matches are gathered into one
        // group, so each shared file is rewritten once for all of its fonts.
        List<EldeRaDocument.FontGroup> list1 = new List<EldeRaDocument.FontGroup>();
        foreach (Text.Font font in fontList)
        {
          EldeRaDocument.GlyphFontFilter filter = new EldeRaDocument.GlyphFontFilter();
          filter.FontFile = font.FontFileStream;
          if (filter.FontFile != null)
          {
            EldeRaDocument.FontGroup group = list1.FirstOrDefault<EldeRaDocument.FontGroup>(new Func<EldeRaDocument.FontGroup, bool>(filter.Matches));
            if (group == null)
            {
              group = new EldeRaDocument.FontGroup();
              group.Descriptor = filter.FontFile;
              // The group's native font comes from the first font that opened the group. A group
              // whose native font is null is skipped below and keeps its file.
              group.BaseFont = font.CreateNativeFont();
              list1.Add(group);
            }
            group.MergedFonts2.Add(font);
          }
        }
        foreach (EldeRaDocument.FontGroup group in list1)
        {
          if ((object) group.BaseFont != null)
          {
            // The glyph set is the union of the glyph indexes used by every font in the group. The
            // HashSet drops indexes repeated across fonts.
            HashSet<ushort> glyphIndexes = new HashSet<ushort>();
            foreach (Text.Font font in group.MergedFonts2)
            {
              if (font.GlyphMap != null)
              {
                foreach (Text.Font.GlyphInfo2 glyphInfo in font.GlyphMap.Glyphs.Values)
                  glyphIndexes.Add(glyphInfo.GlyphIndex);
              }
            }
            GrapeCity.Documents.Text.FontWriter fontWriter = new GrapeCity.Documents.Text.FontWriter();
            // The new file is built with the same subset flags as the merge step. The resulting
            // stream then replaces the file on every font in the group.
            byte[] data = fontWriter.GlyphsToArray(group.BaseFont, glyphIndexes, GrapeCity.Documents.Text.FontSubsetFlags.TrueTypeOutlines | GrapeCity.Documents.Text.FontSubsetFlags.KeepGlyphIds | GrapeCity.Documents.Text.FontSubsetFlags.RemoveHinting);
            Type1FontWrapper fileStream = new Type1FontWrapper(new SourceStreamObject(data));
            ((FontWrapperBase) fileStream).Subtype = PdfName.Std.TrueType;
            fileStream.CleartextLength = new int?(data.Length);
            foreach (Text.Font font in group.MergedFonts2)
              font.FontFileStream = fileStream;
          }
        }
      }
      // Usage is ended a second time, only for the kept fonts, after their files may have been
      // replaced.
      foreach (Text.Font font in fontList)
        font.EndFontUsage();
      return context.Stats;
    }

    /// <summary>
    /// Finds the entry holding this exact image object, comparing references rather than content,
    /// across all groups. Returns null when the object has not been seen.
    /// </summary>
    private EldeRaDocument.ImageEntry FindImageEntry(
      List<EldeRaDocument.ImageGroup> groups,
      PdfImageBase image)
    {
      foreach (EldeRaDocument.ImageGroup group in groups)
      {
        foreach (EldeRaDocument.ImageEntry entry in group.entries)
        {
          if ((object) entry.Image == (object) image)
            return entry;
        }
      }
      return (EldeRaDocument.ImageEntry) null;
    }

    /// <summary>
    /// Returns the first group whose first entry's image is equal in content under ImageEquals.
    /// Only the first entry of each group is compared, so a group is keyed by its first image.
    /// </summary>
    private EldeRaDocument.ImageGroup FindImageGroup(
      List<EldeRaDocument.ImageGroup> groups,
      PdfImageBase image)
    {
      foreach (EldeRaDocument.ImageGroup group in groups)
      {
        if (image.ImageEquals(group.entries[0].Image))
          return group;
      }
      return (EldeRaDocument.ImageGroup) null;
    }

    /// <summary>
    /// Records one use of an image: the same object adds a target to its existing entry, an equal
    /// image adds a new entry to the matching group, and anything else starts a new group. For
    /// example, A, A again, B equal to A, then C gives group 1 holding A (two targets) and B, plus
    /// group 2 holding C.
    /// </summary>
    private void AddImageReference(
      List<EldeRaDocument.ImageGroup> groups,
      PdfImageBase image,
      Func<EldeRaDocument.ImageReference> createReference)
    {
      EldeRaDocument.ImageEntry entry = this.FindImageEntry(groups, image);
      if (entry != null)
      {
        // The reference factory is called exactly once per call, in whichever branch runs, so each
        // recorded use yields one target.
        entry.Targets.Add(createReference());
      }
      else
      {
        EldeRaDocument.ImageGroup group = this.FindImageGroup(groups, image);
        if (group == null)
        {
          group = new EldeRaDocument.ImageGroup();
          groups.Add(group);
        }
        EldeRaDocument.ImageEntry entry1 = new EldeRaDocument.ImageEntry(image);
        group.entries.Add(entry1);
        entry1.Targets.Add(createReference());
      }
    }

    /// <summary>
    /// Analyzes the document, removes duplicated images and replaces all the related references to use a new single image instead.
    /// </summary>
    /// <remarks>
    /// <para>The method finds images that are equal to each other and replaces all references to duplicates with one image. This results in a significant decrease of PDF size.
    /// </para>
    /// <para>Note that greyscale images are compared with colored images (such that one is an exact representation of the other) and are also considered equal in such cases.</para>
    /// <para>The image is considered unused when <see cref="T:GrapeCity.Documents.Pdf.Graphics.Images.PdfImage" /> object is disposed.</para>
    /// </remarks>
    public void RemoveDuplicateImages()
    {
      // Page resources and widget appearances are both visited into the context before any
      // reference is changed, so grouping sees every use first.
      EldeRaDocument.DuplicateImageContext context = new EldeRaDocument.DuplicateImageContext();
      context.Document = this;
      context.Images = new EldeRaDocument.ImageGroupCollection();
      this.AllPagesMatch(new Func<PageResources, bool>(context.VisitPage));
      this.ForEachWidget(new Func<WidgetAnnotation, IPdfDict, PdfName, IXObject, bool>(context.VisitWidget));
      foreach (EldeRaDocument.ImageGroup group in context.Images.Groups)
      {
        // A group with a single entry holds no duplicates and is left untouched.
        if (group.entries.Count > 1)
        {
          // After sorting with CompareTargetCounts, the first entry's image is kept. Every target
          // of every other entry in the group is reassigned to it.
          group.entries.Sort(new Comparison<EldeRaDocument.ImageEntry>(EldeRaDocument.DelegateCache.ExportComparers.CompareTargetCounts));
          PdfImageBase image = group.entries[0].Image;
          for (int index = 1; index < group.entries.Count; ++index)
          {
            EldeRaDocument.ImageEntry entry = group.entries[index];
            foreach (EldeRaDocument.ImageReference reference in entry.Targets)
              reference.Assign(image);
          }
        }
      }
    }

    /// <summary>
    /// Performs redaction based on data contained in existing Redact annotations and removes such annotations from the document.
    /// </summary>
    /// <param name="redactOptions">Redaction options.</param>
    public void Redact(RedactOptions redactOptions = null)
    {
      // The set drops any annotation seen more than once before the batch is passed on.
      HashSet<RedactAnnotation> redactAnnotationSet = new HashSet<RedactAnnotation>();
      foreach (Page page in this.Pages)
      {
        foreach (AnnotationBase annotation in page.Annotations)
        {
          if (annotation is RedactAnnotation redactAnnotation)
            redactAnnotationSet.Add(redactAnnotation);
        }
      }
      // When no page has a Redact annotation, the method returns before defaulting the options,
      // and the document is left unchanged.
      if (redactAnnotationSet.Count <= 0)
        return;
      if (redactOptions == null)
        redactOptions = RedactOptions.Default;
      RedactionEngine.ApplyRedactions(redactAnnotationSet.ToArray<RedactAnnotation>(), redactOptions);
    }

    /// <summary>
    /// Redacts all Redact annotations in the provided list and removes these annotations from the document.
    /// </summary>
    /// <param name="redactAnnotations">Annotations to redact.</param>
    /// <param name="redactOptions">Redaction options. If null, redaction will be performed with default options,
    /// 'true' will be used for <see cref="P:GrapeCity.Documents.Pdf.RedactOptions.RemoveMetadata" />.</param>
    /// <exception cref="T:System.ArgumentNullException">redactAnnotations is null.</exception>
    /// <exception cref="T:System.Exception">An item in the list is from another PDF document.</exception>
    /// <exception cref="T:GrapeCity.Documents.Pdf.PdfHummerException">Some occurred during redaction process.</exception>
    public void Redact(IList<RedactAnnotation> redactAnnotations, RedactOptions redactOptions = null)
    {
      // All checks run before any redaction. A foreign annotation anywhere in the list aborts the
      // whole call with nothing redacted.
      if (redactAnnotations == null)
        throw new ArgumentNullException();
      // An empty list returns without doing anything.
      if (redactAnnotations.Count <= 0)
        return;
      foreach (RedactAnnotation redactAnnotation in (IEnumerable<RedactAnnotation>) redactAnnotations)
      {
        if (redactAnnotation.Doc != this)
          throw new Exception(Strings.TheAnnotationDoesNotBelongTheEldeRaDocument);
      }
      if (redactOptions == null)
        redactOptions = RedactOptions.Default;
      RedactionEngine.ApplyRedactions(redactAnnotations, redactOptions);
    }

    /// <summary>Redacts the content marked for redaction by a given annotation and removes the annotation from the document.</summary>
    /// <param name="redactAnnotation">Annotation to redact.</param>
    /// <param name="redactOptions">Redaction options. If null, redaction will be performed with default options,
    /// 'true' will be used for <see cref="P:GrapeCity.Documents.Pdf.RedactOptions.RemoveMetadata" />.</param>
    /// <exception cref="T:System.ArgumentNullException">redactAnnotation is null.</exception>
    /// <exception cref="T:System.Exception">The item is from another PDF document.</exception>
    /// <exception cref="T:GrapeCity.Documents.Pdf.PdfHummerException">Some occurred during redaction process.</exception>
    public void Redact(RedactAnnotation redactAnnotation, RedactOptions redactOptions = null)
    {
      if (redactAnnotation == null)
        throw new ArgumentNullException();
      // Ownership is checked here as well, so the error is raised before the one-element array is
      // built for the list overload.
      if (redactAnnotation.Doc != this)
        throw new Exception(Strings.TheAnnotationDoesNotBelongTheEldeRaDocument);
      this.Redact((IList<RedactAnnotation>) new RedactAnnotation[1]
      {
        redactAnnotation
      }, redactOptions);
    }

    /// <summary>
    /// Wraps the file path and a format-specific handler in a SaveImageContext. Its SaveImage
    /// becomes the per-page callback of SaveAsImage, so the PNG, BMP, JPEG and GIF overloads differ
    /// only in the handler they pass.
    /// </summary>
    private void SaveAsImageInternal(
      string filePath,
      ViewState viewState,
      Common.OutputRange pageRange,
      SaveAsImageOptions options,
      EldeRaDocument.ImageSaveHandler saveImageAction)
    {
      EldeRaDocument.SaveImageContext context = new EldeRaDocument.SaveImageContext();
      context.FilePath = filePath;
      context.Handler = saveImageAction;
      this.SaveAsImage(viewState, pageRange, options, new EldeRaDocument.SaveAsImageDelegate(context.SaveImage));
    }

    /// <summary>
    /// Checked before each page is drawn. A page already being drawn is finished and saved before
    /// the next check.
    /// </summary>
    private bool ShouldCancel(SaveAsImageOptions options)
    {
      return options.CancellationToken.IsCancellationRequested;
    }

    /// <summary>
    /// Saves this <see cref="T:GrapeCity.Documents.Pdf.EldeRaDocument" /> as a sequence of images.
    /// </summary>
    /// <param name="viewState">State of this <see cref="T:GrapeCity.Documents.Pdf.EldeRaDocument" /> as displayed or printed.</param>
    /// <param name="pageRange">Pages to save.</param>
    /// <param name="options">Options used when saving.</param>
    /// <param name="saveMethod">Method used to save images.</param>
    public void SaveAsImage(
      ViewState viewState,
      Common.OutputRange pageRange,
      SaveAsImageOptions options,
      EldeRaDocument.SaveAsImageDelegate saveMethod)
    {
      PageCollection aO = this.Pages;
      // An empty document returns before the save-stage check, so it never throws here.
      if (aO.Count <= 0)
        return;
      // Rendering is refused while the document is in any save stage other than None.
      if (this.SaveStage != DocumentState.None)
        throw new InvalidOperationException();
      this.StampEvaluationWatermark();
      if (options == null)
        options = SaveAsImageOptions.Default;
      // In print mode, a view state passed by the caller is switched to Print in place and keeps
      // that mode after the call.
      if (options.Print)
      {
        if (viewState == null)
          viewState = new ViewState(this, false)
          {
            Mode = ViewState.ViewMode.Print
          };
        else
          viewState.Mode = ViewState.ViewMode.Print;
      }
      else if (viewState == null)
        viewState = new ViewState(this, false);
      if (pageRange == null)
        pageRange = Common.OutputRange.All;
      // Cache choice: with UseRenderingCache off, none of these flags is set. With it on, a glyph
      // path cache is used unless UseGlyphBitmapCache is set; in that case rendering-cache mode is
      // applied and AllowFontSbits is honored. A RenderingCache object is created whenever
      // UseRenderingCache is on.
      bool useGlyphPathCache = false;
      bool useRenderingCache = false;
      bool flag = false;
      if (options.UseRenderingCache)
      {
        if (!options.UseGlyphBitmapCache)
        {
          useGlyphPathCache = true;
        }
        else
        {
          useRenderingCache = true;
          flag = options.AllowFontSbits;
        }
      }
      // One bitmap is reused for all pages and disposed at the end. saveMethod therefore receives
      // the same instance every time and must finish with its pixels before returning.
      using (GrapeCity.Documents.Imaging.GcBitmap image = DocumentUtils.CreateLicensedBitmap())
      {
        using (Drawing.GlyphPathCache glyphPathCache = useGlyphPathCache ? new Drawing.GlyphPathCache() : (Drawing.GlyphPathCache) null)
        {
          using (RenderingCache renderingCache = options.UseRenderingCache ? new RenderingCache(200) : (RenderingCache) null)
          {
            image.GlyphPathCache = (Drawing.IGlyphPathCache) glyphPathCache;
            // Page numbers from the range are 1-based within 1..Count. pageCount is used only for
            // progress reporting.
            int pageCount = pageRange.GetPageCount(1, aO.Count);
            IEnumerator<int> enumerator = pageRange.GetEnumerator(1, aO.Count);
            int num = 0;
            while (enumerator.MoveNext())
            {
              if (this.ShouldCancel(options))
                break;
              int current = enumerator.Current;
              int index = current - 1;
              Page page = aO[index];
              SizeF renderSize = page.GetRenderSize(96f, 96f);
              renderSize.Width *= options.Zoom;
              renderSize.Height *= options.Zoom;
              // The pixel size is the 96 dpi render size scaled by zoom and resolution, rounded to
              // the nearest integer. For example, 816 x 1056 at zoom 1.5 becomes 1224 x 1584, and
              // at resolution 144 this gives 1836 x 2376 pixels.
              int num1 = (int) (renderSize.Width * options.Resolution / 96f + 0.5f);
              int num2 = (int) (renderSize.Height * options.Resolution / 96f + 0.5f);
              // The bitmap is reallocated only when the size changes, so consecutive pages of the
              // same size reuse one pixel buffer.
              if (image.PixelWidth != num1 || image.PixelHeight != num2)
              {
                image.DiscardImage();
                image.CreateImage(num1, num2, false, options.Resolution, options.Resolution);
              }
              // Graphics are created anew for each page with the configured back color, and are
              // disposed before the bitmap is passed on.
              using (GrapeCity.Documents.Imaging.GcBitmapGraphics graphics = image.CreateGraphics(new Color?(options.BackColor)))
              {
                // The Normal blend mode is set only when the graphics report support for it.
                if (((Drawing.GcGraphics) graphics).IsBlendModeSupported(Drawing.BlendMode.Normal))
                  ((Drawing.GcGraphics) graphics).BlendMode = Drawing.BlendMode.Normal;
                Page.ApplyRenderSettings(graphics, useRenderingCache, options.EnableFontHinting, flag, options.InterpolationMode);
                // The page is drawn into its zoomed render rectangle. Annotations, form fields and
                // error handling follow the options.
                page.Draw((Drawing.GcGraphics) graphics, new RectangleF(0.0f, 0.0f, renderSize.Width, renderSize.Height), viewState, options.DrawAnnotations, options.DrawFormFields, renderingCache, options.IgnoreErrors);
              }
              // The callback receives the zero-based page index and the zero-based position among
              // the saved pages. For example, a range of pages 3 and 5 gives (2,0) and then (4,1).
              saveMethod(image, index, num);
              ++num;
              // Progress is the fraction of pages done. A false return from OnSavingDocument stops
              // the loop after the current page has been saved.
              if (!this.OnSavingDocument((float) num / (float) pageCount, true))
                break;
            }
          }
        }
      }
    }

    /// <summary>
    /// Saves this <see cref="T:GrapeCity.Documents.Pdf.EldeRaDocument" /> as a sequence of images.
    /// </summary>
    /// <param name="pageRange">Pages to save.</param>
    /// <param name="options">Options used when saving.</param>
    /// <param name="saveMethod">Method used to save images.</param>
    public void SaveAsImage(
      Common.OutputRange pageRange,
      SaveAsImageOptions options,
      EldeRaDocument.SaveAsImageDelegate saveMethod)
    {
      this.SaveAsImage((ViewState) null, pageRange, options, saveMethod);
    }

    /// <summary>Saves this <see cref="T:GrapeCity.Documents.Pdf.EldeRaDocument" /> in an image format.</summary>
    /// <param name="filePath">File path used for saving pages.</param>
    /// <param name="viewState">State of this <see cref="T:GrapeCity.Documents.Pdf.EldeRaDocument" /> as displayed or printed.</param>
    /// <param name="pageRange">Pages to save.</param>
    /// <param name="options">Options used when saving the pages.</param>
    public void SaveAsPng(
      string filePath,
      ViewState viewState,
      Common.OutputRange pageRange = null,
      SaveAsImageOptions options = null)
    {
      // Plugs the PNG handler into the shared rendering path; the overload without a view state
      // forwards here with null.
      this.SaveAsImageInternal(filePath, viewState, pageRange, options, new EldeRaDocument.ImageSaveHandler(EldeRaDocument.DelegateCache.ExportComparers.SavePng));
    }

    /// <summary>Saves this <see cref="T:GrapeCity.Documents.Pdf.EldeRaDocument" /> in an image format.</summary>
    /// <param name="filePath">File path used for saving pages.</param>
    /// <param name="pageRange">Pages to save.</param>
    /// <param name="options">Options used when saving the pages.</param>
    public void SaveAsPng(
      string filePath,
      Common.OutputRange pageRange = null,
      SaveAsImageOptions options = null)
    {
      this.SaveAsPng(filePath, (ViewState) null, pageRange, options);
    }

    /// <summary>Saves this <see cref="T:GrapeCity.Documents.Pdf.EldeRaDocument" /> in an image format.</summary>
    /// <param name="filePath">File path used for saving pages.</param>
    /// <param name="viewState">State of this <see cref="T:GrapeCity.Documents.Pdf.EldeRaDocument" /> as displayed or printed.</param>
    /// <param name="pageRange">Pages to save.</param>
    /// <param name="options">Options used when saving the pages.</param>
    public void SaveAsBmp(
      string filePath,
      ViewState viewState,
      Common.OutputRange pageRange = null,
      SaveAsImageOptions options = null)
    {
      // Same path as PNG, with the BMP handler.
      this.SaveAsImageInternal(filePath, viewState, pageRange, options, new EldeRaDocument.ImageSaveHandler(EldeRaDocument.DelegateCache.ExportComparers.SaveBmp));
    }

    /// <summary>Saves this <see cref="T:GrapeCity.Documents.Pdf.EldeRaDocument" /> in an image format.</summary>
    /// <param name="filePath">File path used for saving pages.</param>
    /// <param name="pageRange">Pages to save.</param>
    /// <param name="options">Options used when saving the pages.</param>
    public void SaveAsBmp(
      string filePath,
      Common.OutputRange pageRange = null,
      SaveAsImageOptions options = null)
    {
      this.SaveAsBmp(filePath, (ViewState) null, pageRange, options);
    }

    /// <summary>Saves this <see cref="T:GrapeCity.Documents.Pdf.EldeRaDocument" /> in an image format.</summary>
    /// <param name="filePath">File path used for saving pages.</param>
    /// <param name="viewState">State of this <see cref="T:GrapeCity.Documents.Pdf.EldeRaDocument" /> as displayed or printed.</param>
    /// <param name="pageRange">Pages to save.</param>
    /// <param name="options">Options used when saving the pages.</param>
    public void SaveAsJpeg(
      string filePath,
      ViewState viewState,
      Common.OutputRange pageRange = null,
      SaveAsImageOptions options = null)
    {
      // Same path as PNG, with the JPEG handler.
      this.SaveAsImageInternal(filePath, viewState, pageRange, options, new EldeRaDocument.ImageSaveHandler(EldeRaDocument.DelegateCache.ExportComparers.SaveJpeg));
    }

    /// <summary>Saves this <see cref="T:GrapeCity.Documents.Pdf.EldeRaDocument" /> in an image format.</summary>
    /// <param name="filePath">File path used for saving pages.</param>
    /// <param name="pageRange">Pages to save.</param>
    /// <param name="options">Options used when saving the pages.</param>
    public void SaveAsJpeg(
      string filePath,
      Common.OutputRange pageRange = null,
      SaveAsImageOptions options = null)
    {
      this.SaveAsJpeg(filePath, (ViewState) null, pageRange, options);
    }

    /// <summary>Saves this <see cref="T:GrapeCity.Documents.Pdf.EldeRaDocument" /> in an image format.</summary>
    /// <param name="filePath">File path used for saving pages.</param>
    /// <param name="viewState">State of this <see cref="T:GrapeCity.Documents.Pdf.EldeRaDocument" /> as displayed or printed.</param>
    /// <param name="pageRange">Pages to save.</param>
    /// <param name="options">Options used when saving the pages.</param>
    public void SaveAsGif(
      string filePath,
      ViewState viewState,
      Common.OutputRange pageRange = null,
      SaveAsImageOptions options = null)
    {
      // Same path as PNG, with the GIF handler.
      this.SaveAsImageInternal(filePath, viewState, pageRange, options, new EldeRaDocument.ImageSaveHandler(EldeRaDocument.DelegateCache.ExportComparers.SaveGif));
    }

    /// <summary>Saves this <see cref="T:GrapeCity.Documents.Pdf.EldeRaDocument" /> in an image format.</summary>
    /// <param name="filePath">File path used for saving pages.</param>
    /// <param name="pageRange">Pages to save.</param>
    /// <param name="options">Options used when saving the pages.</param>
    public void SaveAsGif(
      string filePath,
      Common.OutputRange pageRange = null,
      SaveAsImageOptions options = null)
    {
      this.SaveAsGif(filePath, (ViewState) null, pageRange, options);
    }

    /// <summary>
    /// Saves this <see cref="T:GrapeCity.Documents.Pdf.EldeRaDocument" /> as Tiff file.
    /// </summary>
    /// <param name="stream">Stream to which data is to be written.</param>
    /// <param name="viewState">State of this <see cref="T:GrapeCity.Documents.Pdf.EldeRaDocument" /> as displayed or printed.</param>
    /// <param name="pageRange">Pages to save.</param>
    /// <param name="options">Options to be used when saving the file.</param>
    /// <param name="frameSettings">Settings used when adding frames.</param>
    public void SaveAsTiff(
      Stream stream,
      ViewState viewState,
      Common.OutputRange pageRange = null,
      SaveAsImageOptions options = null,
      TiffFrameSettings frameSettings = null)
    {
      PageCollection aO = this.Pages;
      // An empty document returns before the options or view state are touched.
      if (aO.Count <= 0)
        return;
      if (options == null)
        options = SaveAsImageOptions.Default;
      // As in SaveAsImage, print mode changes a caller-supplied view state in place.
      if (options.Print)
      {
        if (viewState == null)
          viewState = new ViewState(this, false)
          {
            Mode = ViewState.ViewMode.Print
          };
        else
          viewState.Mode = ViewState.ViewMode.Print;
      }
      else if (viewState == null)
        viewState = new ViewState(this, false);
      if (pageRange == null)
        pageRange = Common.OutputRange.All;
      // An empty page range returns before the TIFF writer is created, so nothing is written to
      // the stream.
      int pageCount = pageRange.GetPageCount(1, aO.Count);
      if (pageCount <= 0)
        return;
      // Cache flags are chosen by the same rules as in SaveAsImage.
      bool useGlyphPathCache = false;
      bool useRenderingCache = false;
      bool flag = false;
      if (options.UseRenderingCache)
      {
        if (!options.UseGlyphBitmapCache)
        {
          useGlyphPathCache = true;
        }
        else
        {
          useRenderingCache = true;
          flag = options.AllowFontSbits;
        }
      }
      // Every frame goes to one TIFF writer over the caller's stream, which is disposed after the
      // last page or an early stop.
      using (GrapeCity.Documents.Imaging.GcTiffWriter gcTiffWriter = new GrapeCity.Documents.Imaging.GcTiffWriter(stream, false, false))
      {
        using (GrapeCity.Documents.Imaging.GcBitmap image = DocumentUtils.CreateLicensedBitmap())
        {
          using (Drawing.GlyphPathCache glyphPathCache = useGlyphPathCache ? new Drawing.GlyphPathCache() : (Drawing.GlyphPathCache) null)
          {
            using (RenderingCache renderingCache = options.UseRenderingCache ? new RenderingCache(200) : (RenderingCache) null)
            {
              image.GlyphPathCache = (Drawing.IGlyphPathCache) glyphPathCache;
              IEnumerator<int> enumerator = pageRange.GetEnumerator(1, aO.Count);
              int num = 0;
              while (enumerator.MoveNext())
              {
                if (this.ShouldCancel(options))
                  break;
                int current = enumerator.Current;
                int index = current - 1;
                Page page = aO[index];
                SizeF renderSize = page.GetRenderSize(96f, 96f);
                renderSize.Width *= options.Zoom;
                renderSize.Height *= options.Zoom;
                // Same pixel-size rounding as SaveAsImage, and the bitmap is likewise reused
                // across pages of equal size.
                int num1 = (int) (renderSize.Width * options.Resolution / 96f + 0.5f);
                int num2 = (int) (renderSize.Height * options.Resolution / 96f + 0.5f);
                if (image.PixelWidth != num1 || image.PixelHeight != num2)
                {
                  image.DiscardImage();
                  image.CreateImage(num1, num2, false, options.Resolution, options.Resolution);
                }
                using (GrapeCity.Documents.Imaging.GcBitmapGraphics graphics = image.CreateGraphics(new Color?(options.BackColor)))
                {
                  if (((Drawing.GcGraphics) graphics).IsBlendModeSupported(Drawing.BlendMode.Normal))
                    ((Drawing.GcGraphics) graphics).BlendMode = Drawing.BlendMode.Normal;
                  Page.ApplyRenderSettings(graphics, useRenderingCache, options.EnableFontHinting, flag, options.InterpolationMode);
                  // Drawing errors are always ignored here, whatever the IgnoreErrors option says.
                  page.Draw((Drawing.GcGraphics) graphics, new RectangleF(0.0f, 0.0f, renderSize.Width, renderSize.Height), viewState, options.DrawAnnotations, options.DrawFormFields, renderingCache, true);
                }
                // Without frame settings, frames use AdobeDeflate compression.
                GrapeCity.Documents.Imaging.TiffCompression tiffCompression = frameSettings != null ? frameSettings.Compression : GrapeCity.Documents.Imaging.TiffCompression.AdobeDeflate;
                // The three CCITT modes need bilevel data. Any other compression appends the
                // rendered color bitmap as it is.
                if (tiffCompression != GrapeCity.Documents.Imaging.TiffCompression.CcittFax4 && tiffCompression != GrapeCity.Documents.Imaging.TiffCompression.CcittFax3 && tiffCompression != GrapeCity.Documents.Imaging.TiffCompression.CcittRle)
                {
                  gcTiffWriter.AppendFrame(image, frameSettings);
                }
                else
                {
                  // For CCITT output, the page is converted to grayscale with BT.601 weights and
                  // then Floyd–Steinberg dithered in place. The blue channel is then taken as the
                  // bilevel frame.
                  image.ApplyEffect((GrapeCity.Documents.Imaging.BaseInplaceEffect) GrapeCity.Documents.Imaging.GrayscaleEffect.Get(GrapeCity.Documents.Imaging.GrayscaleStandard.BT601), new Rectangle?());
                  image.ApplyEffect((GrapeCity.Documents.Imaging.BaseInplaceEffect) GrapeCity.Documents.Imaging.DitheringEffect.Get(GrapeCity.Documents.Imaging.DitheringMethod.FloydSteinberg), new Rectangle?());
                  // The last argument is true only for CcittRle. The bilevel bitmap is disposed
                  // once its frame has been appended.
                  using (GrapeCity.Documents.Imaging.BilevelBitmap channel = image.ToBilevelBitmap(GrapeCity.Documents.Imaging.ColorChannel.Blue, false, tiffCompression == GrapeCity.Documents.Imaging.TiffCompression.CcittRle))
                    gcTiffWriter.AppendFrame(channel, frameSettings);
                }
                ++num;
                // Progress and early stopping work as in SaveAsImage: a false return from
                // OnSavingDocument ends the loop after the current frame.
                if (!this.OnSavingDocument((float) num / (float) pageCount, true))
                  break;
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Saves this <see cref="T:GrapeCity.Documents.Pdf.EldeRaDocument" /> as Tiff file.
    /// </summary>
    /// <param name="stream">Stream to which data is to be written.</param>
    /// <param name="pageRange">Pages to save.</param>
    /// <param name="options">Options to be used when saving the file.</param>
    /// <param name="frameSettings">Settings used when adding frames.</param>
    public void SaveAsTiff(
      Stream stream,
      Common.OutputRange pageRange = null,
      SaveAsImageOptions options = null,
      TiffFrameSettings frameSettings = null)
    {
      // A null view state is resolved by the full overload, according to the print option.
      this.SaveAsTiff(stream, (ViewState) null, pageRange, options, frameSettings);
    }
  }
}
