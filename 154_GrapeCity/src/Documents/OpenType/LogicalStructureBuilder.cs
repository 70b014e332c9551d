/*
 * Builds a LogicalStructure from a document's structure tree and turns the page content behind
 * structure elements into paragraphs or image locations. Create copies its settings into a new
 * builder and calls BuildElements, which passes the builder itself to Element.Build for each
 * top-level struct element. GetPageContent parses a page's content stream once and caches the
 * marked-content items found in it; FindMarkedContent and FindFormContent answer lookups from that
 * cache. The static helpers gather, per page, the Begin operators of an element's content items,
 * then either locate images or run text layout analysis and BuildTextMap. BuildTextMap,
 * AddFragments and AddChar pass their working state through ref structs while assembling one text
 * string per page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Operators;
using GrapeCity.Documents.Pdf.Recognition;
using GrapeCity.Documents.Pdf.Recognition.Structure;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Structure;
using GrapeCity.Documents.Pdf.TextMap;

namespace GrapeCity.Documents.OpenType
{
	internal class LogicalStructureBuilder
	{
		public EldeRaDocument Document;
		public float PageWidth;
		public float PageHeight;
		public bool ClipContent;
		public StructureRecognitionOptions Options;
		public LogicalStructure Structure;
		/// <summary>
		/// Create never sets this flag, so it stays false for builders made there.
		/// </summary>
		public bool ExtractHidden;

		/// <summary>
		/// Entries are never removed, so each page's content stream is parsed at most once per
		/// builder.
		/// </summary>
		private Dictionary<Page, PageContent> pageContents = new Dictionary<Page, PageContent>();

		/// <summary>
		/// Items that are not StructElement, and elements for which Element.Build returns null, are
		/// skipped; the rest keep the root's order.
		/// </summary>
		private void BuildElements()
		{
			var root = Document.StructTreeRoot;
			foreach (var item in root.Items)
			{
				var element = item is StructElement structElement ? Element.Build(Structure, structElement, this) : null;
				if (element != null)
				{
					Structure.Elements.Add(element);
				}
			}
		}

		/// <summary>
		/// On a cache miss, the page is sized from PageWidth and PageHeight, and its stream is
		/// parsed into operators limited to that render rectangle. The result is then scanned for
		/// marked content and stored under the page.
		/// </summary>
		internal PageContent GetPageContent(Page page)
		{
			if (!pageContents.TryGetValue(page, out var content))
			{
				var size = page.GetRenderSize(PageWidth, PageHeight);
				var bounds = new RectangleF(0, 0, size.Width, size.Height);
				OperatorList operators;
				// The stream is disposed before PageContent.Create runs, so all operators must be
				// built while it is still open.
				using (var stream = page.GetStream())
				{
					// ClipContent true selects ErrorMode.Default and false selects ErrorMode.Skip;
					// Structure.viewState and ExtractHidden are passed through unchanged.
					operators = OperatorList.BuildFromStream(page, stream, new RectangleF(0, 0, size.Width, size.Height), PageWidth, PageHeight, ClipContent ? ErrorMode.Default : ErrorMode.Skip, Structure.viewState, ExtractHidden);
				}

				content = PageContent.Create(page, operators, Options, bounds);
				pageContents.Add(page, content);
			}

			return content;
		}

		/// <summary>
		/// Returns a match only when exactly one marked-content item on the page carries this MCID;
		/// an absent MCID or a duplicated one both give null.
		/// </summary>
		internal MarkedContentItem FindMarkedContent(Page page, int mcid)
		{
			var content = this.GetPageContent(page);
			return content.McidMap.TryGetValue(mcid, out var items) && items.Count == 1
				? items[0]
				: null;
		}

		/// <summary>
		/// Scans every marked-content item on the page and returns the single one whose Form wraps
		/// the given FormXObject. A null form matches items that lie outside any form XObject,
		/// because the null-conditional yields null for them.
		/// </summary>
		internal MarkedContentItem FindFormContent(Page page, FormXObject form, int mcid)
		{
			var content = this.GetPageContent(page);
			MarkedContentItem found = null;
			foreach (var item in content.MarkedContents)
			{
				if (item.Form?.FormXObject == form)
				{
					if (found != null)
					{
						// A second match makes the result ambiguous, so the method gives null
						// rather than either item.
						return null;
					}
					found = item;
				}
			}

			return found;
		}

		/// <summary>
		/// Each line with segments becomes a paragraph, and paragraphs are joined by "\r\n". Each
		/// segment, in comparer order, becomes a TextLine2, and segments are joined by one space.
		/// For example, if every glyph maps to one character and no gap spaces are inserted, lines
		/// [ab, cd] and [ef] give "ab cd\r\nef". The first paragraph then has StartIndex 0 and
		/// Length 5, and the second has StartIndex 7 and Length 2.
		/// </summary>
		private static PageTextMap BuildTextMap(Page page, List<TextLine3> lines, ContentOrderComparer comparer)
		{
			var state = new CellBuildState { CoefSpacing = comparer.Options.CoefSpacing };
			var map = new PageTextMap(page);
			// Lines with the same angle share one TextRotation2 instance.
			var rotations = new Dictionary<float, TextRotation2>();
			var text = new StringBuilder();
			state.Cells = new List<CharClassifier.TextChunk>();
			for (var lineIndex = 0; lineIndex < lines.Count; lineIndex++)
			{
				var line = lines[lineIndex];
				if (line.Segments.Count > 0)
				{
					// The separator goes only between paragraphs; lines without segments add
					// neither a paragraph nor a separator.
					if (text.Length > 0)
					{
						text.Append("\r\n");
					}

					var group = new GroupState();
					group.Line = new TextParagraph2();
					map.paragraphs.Add(group.Line);
					group.Line.PageText = map;
					group.Line.StartIndex = text.Length;

					if (!rotations.TryGetValue(line.Source.Angle, out var rotation))
					{
						rotation = new TextRotation2(line.Source.Angle);
						rotations.Add(line.Source.Angle, rotation);
					}

					group.Line.Transform = rotation;
					// Sorting happens in place, so the caller's line keeps the new segment order.
					line.Segments.Sort(comparer.Compare);
					// Each paragraph starts with no current run, so the first fragment always
					// opens a TextRun2 inside this paragraph.
					group.Group = null;

					for (var segmentIndex = 0; segmentIndex < line.Segments.Count; segmentIndex++)
					{
						var scan = new ScanState();
						scan.Segment = line.Segments[segmentIndex];

						if (segmentIndex > 0)
						{
							text.Append(" ");
						}

						scan.Run = new TextLine2();
						scan.Run.Paragraph = group.Line;
						scan.Run.TextStart = text.Length;
						// The list is shared across segments, so it is cleared to make sure only
						// this segment's chunks are processed and appended.
						state.Cells.Clear();
						scan.Index = 0;

						var leading = 0;
						// Counts the leading items flagged LineBreakBefore. For example, with 5
						// items of which the first 2 are flagged, AddFragments runs on (0,2) and
						// then (2,3), so each group gets its own vertical extent. Flagged items
						// after the first unflagged one stay in the second group.
						for (; leading < scan.Segment.Count && (scan.Segment[leading].Style & CellFlags.LineBreakBefore) != 0; leading++)
						{
						}

						if (leading > 0)
						{
							AddFragments(0, leading, ref state, ref group, ref scan);
						}

						AddFragments(leading, scan.Segment.Count - leading, ref state, ref group, ref scan);

						CharClassifier.h(state.Cells);
						foreach (var chunk in state.Cells)
						{
							// Each chunk's character gets the current text length just before its
							// string is appended, tying it to its offset in the final text.
							chunk.a.b = text.Length;
							text.Append(chunk.b);
						}

						// The separating space was appended before TextStart was taken, so it is
						// not counted in this run.
						scan.Run.TextLength = text.Length - scan.Run.TextStart;
						map.Add(scan.Run);
						group.Line.Add(scan.Run);
					}

					// Paragraph length includes the spaces between segments; bounds are computed
					// only after all runs have been added.
					group.Line.Length = text.Length - group.Line.StartIndex;
					group.Line.ComputeBounds();
				}
			}

			// All offsets stored above refer to this final string.
			map.text = text.ToString();

			return map;
		}

		/// <summary>
		/// The new character is added both to the fragment and to the shared chunk list. scan.Index
		/// numbers chunks from 0 within the current segment.
		/// </summary>
		private static CharClassifier.TextChunk AddChar(TextRunFragment fragment, string text, float spacing, ref CellBuildState state, ref ScanState scan)
		{
			var ch = new TextChar();
			ch.a = spacing;
			ch.c = text.Length;
			var chunk = new CharClassifier.TextChunk();
			chunk.a = ch;
			chunk.b = text;
			chunk.c = scan.Index;
			scan.Index++;
			fragment.Add(ch);
			state.Cells.Add(chunk);
			return chunk;
		}

		/// <summary>
		/// First pass: the shared top and bottom of all items in the range are found, so every
		/// fragment created here gets the same vertical extent. Second pass: each item is either
		/// merged into the current fragment or starts a new one.
		/// </summary>
		private static void AddFragments(int start, int count, ref CellBuildState state, ref GroupState group, ref ScanState scan)
		{
			var top = float.MaxValue;
			var bottom = float.MinValue;
			for (var i = 0; i < count; i++)
			{
				var box = scan.Segment[i + start].Fragment.GetPaddedBox();
				top = Math.Min(top, box.Top);
				bottom = Math.Max(bottom, box.Bottom);
			}

			TextRunFragment fragment = null;
			for (var i = 0; i < count; i++)
			{
				var line = scan.Segment[i + start].Fragment;
				// The run is empty only for the segment's first item, so item i+start-1 always
				// exists here, including at i=0 of the second call, where start>0.
				if (scan.Run.Count > 0)
				{
					fragment = scan.Run[scan.Run.Count - 1];
					var previous = scan.Segment[i + start - 1].Fragment;
					var gap = line.ColumnBox.X - previous.ColumnBox.Right;
					// The horizontal gap is compared with CoefSpacing times the larger
					// Attributes.b of the two items. For example, with 0.3, 10 and 12 the
					// threshold is 3.6: a gap of 5 inserts a space char holding the gap, while a
					// gap of 2 is added to the last char's spacing.
					if (gap > state.CoefSpacing * Math.Max(previous.Attributes.b, line.Attributes.b))
					{
						AddChar(fragment, " ", gap, ref state, ref scan);
					}
					else
					{
						fragment[fragment.Count - 1].a += gap;
					}

					fragment.Bounds.Width += gap;
				}

				// A new fragment starts for the segment's first item, or when the item's
				// attributes differ from the current TextRun2's attributes.
				if (fragment == null || !group.Group.RunAttrs.a(line.Attributes, 0.000666f))
				{
					// A matching current run is reused, so one TextRun2 can span several segments
					// of the same paragraph even though each segment starts a new fragment.
					if (group.Group == null || !group.Group.RunAttrs.a(line.Attributes, 0.000666f))
					{
						group.Group = new TextRun2();
						group.Line.RunList.Add(group.Group);
						group.Group.OwnerParagraph = group.Line;
						group.Group.RunAttrs = line.Attributes;
					}

					fragment = new TextRunFragment();
					scan.Run.Add(fragment);
					group.Group.Add(fragment);
					fragment.OwnerLine = scan.Run;
					fragment.OwnerRun = group.Group;
					fragment.Top = line.Top;
					fragment.Bounds = line.GetPaddedBox();
					// The box keeps its padded horizontal extent, but its Y and Height are
					// replaced by the range's shared top and bottom.
					fragment.Bounds.Y = top;
					fragment.Bounds.Height = bottom - top;
					fragment.Matrix = line.Transform;
					for (var k = 0; k < line.Count; k++)
					{
						var glyph = line[k];
						AddChar(fragment, CharClassifier.c(glyph), glyph.Spacing, ref state, ref scan);
					}
				}
				else
				{
					// The item continues the current fragment, which widens by each glyph's
					// spacing.
					for (var k = 0; k < line.Count; k++)
					{
						var glyph = line[k];
						fragment.Bounds.Width += glyph.Spacing;
						AddChar(fragment, CharClassifier.c(glyph), glyph.Spacing, ref state, ref scan);
					}
				}
			}
		}

		/// <summary>
		/// Depth-first: children are visited before the element's own items. Only ContentItems with
		/// a page contribute; their Begin operators are appended per page in visiting order,
		/// without removing duplicates.
		/// </summary>
		private static void CollectOperators(Element element, Dictionary<Page, OperatorList> operatorsByPage)
		{
			if (element.HasChildren)
			{
				foreach (var child in element.Children)
				{
					CollectOperators(child, operatorsByPage);
				}
			}

			if (element.HasContentItems)
			{
				foreach (var item in element.ContentItems)
				{
					if (item.Page != null)
					{
						if (item is ContentItem contentItem)
						{
							var begin = contentItem.Region.Begin;
							if (!operatorsByPage.TryGetValue(item.Page, out var operators))
							{
								operators = new OperatorList();
								operatorsByPage.Add(item.Page, operators);
							}

							operators.AddRange(begin.Operators);
						}
					}
				}
			}
		}

		/// <summary>
		/// Image locations are collected page by page from the operators gathered for the element's
		/// subtree.
		/// </summary>
		public static ImageInfoCollection CollectStructureContent(Element element)
		{
			var operatorsByPage = new Dictionary<Page, OperatorList>();
			CollectOperators(element, operatorsByPage);
			var images = new ImageInfoCollection();
			foreach (var pair in operatorsByPage)
			{
				AnnotationImageLocator.CollectImageLocations(pair.Key, null, null, pair.Value, images);
			}

			return images;
		}

		/// <summary>
		/// Each page's gathered operators are analysed for layout, split into lines and turned into
		/// a text map. The paragraphs of all maps are then flattened into one array in page order.
		/// </summary>
		public static IList<ITextParagraph> GetParagraphs(Element element)
		{
			var options = element.LogicalStructure.options;
			var width = element.LogicalStructure.pageWidth;
			var height = element.LogicalStructure.pageHeight;
			var operatorsByPage = new Dictionary<Page, OperatorList>();
			CollectOperators(element, operatorsByPage);

			var layout = new LineLayout();
			var comparer = new ContentOrderComparer(options);
			var maps = new List<PageTextMap>();
			// The running total sizes the result array exactly, so every slot is filled.
			var paragraphCount = 0;

			foreach (var pair in operatorsByPage)
			{
				var size = pair.Key.GetRenderSize(width, height);
				var bounds = new RectangleF(0, 0, size.Width, size.Height);
				var analyzer = TextLayoutAnalyzer.Analyze(pair.Value, bounds, options, null);
				var lines = layout.ExtractLines(analyzer, options, null);
				var map = BuildTextMap(pair.Key, lines, comparer);
				if (map != null)
				{
					maps.Add(map);
					paragraphCount += map.paragraphs.Count;
				}
			}

			// Dictionary enumeration order is not defined, so the maps are sorted by page index
			// before flattening.
			maps.Sort((x, y) => Math.Sign(x.page.Index - y.page.Index));

			var result = new ITextParagraph[paragraphCount];
			var index = 0;
			foreach (var map in maps)
			{
				for (var i = 0; i < map.paragraphs.Count; i++)
				{
					result[index] = map.paragraphs[i];
					index++;
				}
			}

			return result;
		}

		public static ImageInfoCollection CollectContentItem(ContentItem item)
		{
			var images = new ImageInfoCollection();
			AnnotationImageLocator.CollectImageLocations(item.Page, null, null, item.Region.Begin.Operators, images);
			return images;
		}

		/// <summary>
		/// Only the first paragraph of the item's text is returned; the result is null when the map
		/// has no entries or no paragraphs.
		/// </summary>
		public static ITextParagraph GetContentItemParagraph(ContentItem item)
		{
			var options = item.LogicalStructure.options;
			var width = item.LogicalStructure.pageWidth;
			var height = item.LogicalStructure.pageHeight;
			var layout = new LineLayout();
			var comparer = new ContentOrderComparer(options);

			var size = item.Page.GetRenderSize(width, height);
			var bounds = new RectangleF(0, 0, size.Width, size.Height);
			var analyzer = TextLayoutAnalyzer.Analyze(item.Region.Begin.Operators, bounds, options, null);
			var lines = layout.ExtractLines(analyzer, options, null);
			var map = BuildTextMap(item.Page, lines, comparer);

			return map == null
				? null
				: map.Count > 0 && map.paragraphs.Count > 0
					? map.paragraphs[0]
					: null;
		}

		/// <summary>
		/// Structure must be set before BuildElements, because Element.Build receives it and
		/// GetPageContent reads its viewState.
		/// </summary>
		public static LogicalStructure Create(EldeRaDocument document, GrapeCity.Documents.Pdf.Layers.ViewState viewState, float pageWidth, float pageHeight, bool clipContent, StructureRecognitionOptions options)
		{
			var builder = new LogicalStructureBuilder();
			builder.Structure = new LogicalStructure(options, viewState, pageWidth, pageHeight);
			builder.Document = document;
			builder.ClipContent = clipContent;
			builder.Options = options;
			builder.PageWidth = pageWidth;
			builder.PageHeight = pageHeight;
			builder.BuildElements();
			return builder.Structure;
		}

		/// <summary>
		/// Holds a page's operators, every MCID-tagged marked-content item in stream order, and the
		/// same items grouped by MCID.
		/// </summary>
		public class PageContent
		{
			public OperatorList Operators;
			public List<MarkedContentItem> MarkedContents = new List<MarkedContentItem>();
			public Dictionary<int, List<MarkedContentItem>> McidMap = new Dictionary<int, List<MarkedContentItem>>();

			/// <summary>
			/// With null operators the result has empty collections.
			/// </summary>
			public static PageContent Create(Page page, OperatorList operators, StructureRecognitionOptions options, RectangleF bounds)
			{
				var holder = new PageHolder();
				holder.Result = new PageContent();
				holder.Result.Operators = operators;

				if (operators != null)
				{
					Collect(operators, null, null, ref holder);
				}

				return holder.Result;
			}

			/// <summary>
			/// Recurses into form XObjects. Items record the form they appear in and the form one
			/// level up; top-level items have both set to null. For example, inside form B, which
			/// is drawn from form A on the page, items get Form=B and ParentForm=A.
			/// </summary>
			private static void Collect(OperatorList operators, DoFormXObject form, DoFormXObject parentForm, ref PageHolder holder)
			{
				foreach (var op in operators)
				{
					var begin = op as BeginMarkedContentWithParams;
					if (begin != null)
					{
						// Only begin operators whose dictionary holds an integer MCID are
						// recorded.
						if (begin.Dict != null)
						{
							if (begin.Dict.TryGetInt(PdfName.Std.MCID, out var mcid))
							{
								var item = new MarkedContentItem();
								item.Begin = begin;
								item.Mcid = mcid;
								item.Form = form;
								item.ParentForm = parentForm;
								holder.Result.MarkedContents.Add(item);
								if (!holder.Result.McidMap.TryGetValue(mcid, out var items))
								{
									items = new List<MarkedContentItem>();
									holder.Result.McidMap.Add(mcid, items);
								}

								items.Add(item);
							}
						}
					}
					else
					{
						var doForm = op as DoFormXObject;
						if (doForm != null)
						{
							Collect(doForm.Operators, doForm, form, ref holder);
						}
					}
				}
			}

			private struct PageHolder
			{
				public PageContent Result;
			}
		}

		/// <summary>
		/// One record per MCID-tagged begin operator, with the forms that enclose it.
		/// </summary>
		public class MarkedContentItem
		{
			public BeginMarkedContentWithParams Begin;
			public int Mcid;
			public DoFormXObject Form;
			public DoFormXObject ParentForm;
		}

		/// <summary>
		/// Orders segments by their smallest fragment Id. Options also supplies CoefSpacing to
		/// BuildTextMap.
		/// </summary>
		public class ContentOrderComparer
		{
			public readonly RecognitionSettings Options;

			public ContentOrderComparer(RecognitionSettings options)
			{
				this.Options = options;
			}

			public int Compare(TextSegment x, TextSegment y)
			{
				return Math.Sign(x.GetMinIndex() - y.GetMinIndex());
			}
		}

		/// <summary>
		/// Cells is reused for every segment, and CoefSpacing is copied once per text map.
		/// </summary>
		private struct CellBuildState
		{
			public List<CharClassifier.TextChunk> Cells;
			public float CoefSpacing;
		}

		private struct GroupState
		{
			public TextRun2 Group;
			public TextParagraph2 Line;
		}

		/// <summary>
		/// Index restarts at 0 for each segment, and Run is the TextLine2 being filled for that
		/// segment.
		/// </summary>
		private struct ScanState
		{
			public int Index;
			public TextSegment Segment;
			public TextLine2 Run;
		}
	}
}
