/*
 * Groups positioned text fragments into rows and then flattens those rows into a page text map.
 * ExtractLines and LayoutToPage both build a LayoutContext from the settings and call CreateLines,
 * which adds one TextLine3 per text-direction group and then runs BuildRows. BuildRows uses
 * FindInsertIndex to place each item in the current TextSegment row or start a new row.
 * LayoutToPage then calls BuildTextMap, which turns every row into one paragraph, using AddItems
 * and AddChar to emit runs and characters. The Lines list is the state these steps share; Clone
 * copies it through a CloneMap.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf;


namespace GrapeCity.Documents.OpenType
{
	internal class LineLayout
	{
		/// <summary>
		/// Finds where item can go in a non-empty row, or returns -1. The scan stops at the first
		/// row item whose LineBox left edge passes the FloatCompare.h test against the candidate's
		/// left edge. A slot at index 0 is checked only against the item after it, a slot at Count
		/// only against the item before it, and an inner slot against both neighbours. A result of
		/// -1 makes BuildRows start a new row.
		/// </summary>
		private int FindInsertIndex(TextSegment row, LayoutItem item)
		{
			LineLayout.ColumnSearchState state = default(LineLayout.ColumnSearchState);
			state.Candidate = item;
			state.Bounds = state.Candidate.Fragment.LineBox;
			int index;
			for (index = 0; index < row.Count; index++)
			{
				LayoutItem current = row[index];
				RectangleF lineBox = current.Fragment.LineBox;
				if (FloatCompare.h(state.Bounds.Left, lineBox.Left))
				{
					break;
				}
			}
			if (index == 0)
			{
				if (LineLayout.FitsBefore(row[0], ref state))
				{
					index = 0;
				}
				else
				{
					index = -1;
				}
			}
			else if (index == row.Count)
			{
				if (LineLayout.FitsAfter(row[row.Count - 1], ref state))
				{
					index = row.Count;
				}
				else
				{
					index = -1;
				}
			}
			else if (!LineLayout.FitsBefore(row[index], ref state) || !LineLayout.FitsAfter(row[index - 1], ref state))
			{
				index = -1;
			}
			return index;
		}

		/// <summary>
		/// Either test is enough. The second one reads the candidate's last glyph and the item's
		/// first glyph, so both fragments need at least one glyph.
		/// </summary>
		private static bool FitsBefore(LayoutItem item, ref LineLayout.ColumnSearchState state)
		{
			return FloatCompare.h(state.Bounds.Right, item.Fragment.LineBox.Left) || FloatCompare.l(state.Candidate.Fragment[state.Candidate.Fragment.Count - 1].Box.Left, item.Fragment[0].Box.Left);
		}

		/// <summary>
		/// Mirror of FitsBefore: it compares the candidate's left edge and first glyph with the
		/// right edge and last glyph of the item that would come before it.
		/// </summary>
		private static bool FitsAfter(LayoutItem item, ref LineLayout.ColumnSearchState state)
		{
			return FloatCompare.j(state.Bounds.Left, item.Fragment.LineBox.Right) || FloatCompare.n(state.Candidate.Fragment[0].Box.Left, item.Fragment[item.Fragment.Count - 1].Box.Left);
		}

		/// <summary>
		/// Works on each line separately. Items are sorted by fragment Id and kept in that order.
		/// Each item is then compared only with the most recent row, so it never goes back to an
		/// earlier row.
		/// </summary>
		private void BuildRows(LineLayout.LayoutContext context)
		{
			float coefVertLinearization = context.Config.CoefVertLinearization;
			using (List<TextLine3>.Enumerator enumerator = this.Lines.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					LineLayout.LineHolder lineHolder = new LineLayout.LineHolder
					{
						Line = enumerator.Current
					};
					// Sorting by Id fixes the order in which items meet the row test, and this
					// order decides which items share a row.
					lineHolder.Line.Items.Sort(new Comparison<LayoutItem>(context.CompareByLine));
					LineLayout.LineBounds rowBounds = new LineLayout.LineBounds
					{
						Row = null,
						Top = float.MaxValue,
						Bottom = float.MinValue
					};
					using (List<LayoutItem>.Enumerator enumerator2 = lineHolder.Line.Items.GetEnumerator())
					{
						while (enumerator2.MoveNext())
						{
							LineLayout.ItemHolder itemHolder = new LineLayout.ItemHolder
							{
								Item = enumerator2.Current
							};
							LineLayout.ItemBounds itemBounds = new LineLayout.ItemBounds
							{
								Bounds = itemHolder.Item.Fragment.ColumnBox
							};
							float overlap = BitFlags.ah(rowBounds.Top, rowBounds.Bottom, itemBounds.Bounds.Top, itemBounds.Bounds.Bottom);
							// The first item of a line always starts a row because Row is null.
							// After that, an overlap below CoefVertLinearization also forces a new
							// row, so the MaxValue/MinValue starting extents are never used in a
							// comparison.
							if (rowBounds.Row == null || overlap < coefVertLinearization)
							{
								LineLayout.StartNewRow(ref lineHolder, ref rowBounds, ref itemHolder, ref itemBounds);
							}
							else
							{
								int index = this.FindInsertIndex(rowBounds.Row, itemHolder.Item);
								if (index < 0)
								{
									LineLayout.StartNewRow(ref lineHolder, ref rowBounds, ref itemHolder, ref itemBounds);
								}
								else
								{
									rowBounds.Row.Insert(index, itemHolder.Item);
									itemHolder.Item.Group = rowBounds.Row;
									// The row's vertical extent grows to cover the item, and later
									// overlap tests use the grown extent.
									rowBounds.Top = Math.Min(rowBounds.Top, itemBounds.Bounds.Top);
									rowBounds.Bottom = Math.Max(rowBounds.Bottom, itemBounds.Bounds.Bottom);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Rows from all lines are merged and ordered by GetMinIndex. Each row becomes its own
		/// paragraph with a single TextLine2. For example, rows "ab" and "cd" give paragraph
		/// offsets 0 and 4, each of length 2, in the text "ab\r\ncd".
		/// </summary>
		private PageTextMap BuildTextMap(Page page, LineLayout.LayoutContext context)
		{
			LineLayout.RunContext runContext = new LineLayout.RunContext
			{
				Spacing = context.Config.CoefSpacing
			};
			List<TextSegment> list = new List<TextSegment>();
			foreach (TextLine3 line in this.Lines)
			{
				list.AddRange(line.Segments);
			}
			list.Sort(new Comparison<TextSegment>(context.CompareByExtent));
			PageTextMap textMap = new PageTextMap(page);
			// Caches one TextRotation2 per angle, so all paragraphs with the same angle share a
			// single instance.
			Dictionary<float, TextRotation2> dictionary = new Dictionary<float, TextRotation2>();
			StringBuilder stringBuilder = new StringBuilder();
			runContext.Runs = new List<CharClassifier.TextChunk>();
			for (int i = 0; i < list.Count; i++)
			{
				if (i > 0)
				{
					// The separator is appended before StartIndex is taken, so it belongs to no
					// paragraph and the first row has none.
					stringBuilder.Append("\r\n");
				}
				LineLayout.ParagraphCursor cursor = new LineLayout.ParagraphCursor
				{
					Row = list[i]
				};
				TextRotation2 rotation;
				if (!dictionary.TryGetValue(cursor.Row.Line.Source.Angle, out rotation))
				{
					rotation = new TextRotation2(cursor.Row.Line.Source.Angle);
					dictionary.Add(cursor.Row.Line.Source.Angle, rotation);
				}
				cursor.Paragraph = new TextParagraph2();
				textMap.paragraphs.Add(cursor.Paragraph);
				cursor.Paragraph.PageText = textMap;
				cursor.Paragraph.Transform = rotation;
				cursor.Paragraph.StartIndex = stringBuilder.Length;
				cursor.Segment = new TextLine2();
				cursor.Paragraph.Add(cursor.Segment);
				cursor.Segment.Paragraph = cursor.Paragraph;
				cursor.Segment.TextStart = stringBuilder.Length;
				// Runs and RunIndex are reset for each row, so chunk numbering starts at 0 in
				// every paragraph.
				runContext.Runs.Clear();
				cursor.RunIndex = 0;
				// Leading items flagged with CellFlags.LineBreakBefore are laid out as a separate group.
				// AddItems computes the vertical extent per call, so they do not stretch the
				// height of the remaining items, or the other way round.
				int leading;
				for (leading = 0; leading < cursor.Row.Count; leading++)
				{
					if ((cursor.Row[leading].Style & CellFlags.LineBreakBefore) == 0)
					{
						break;
					}
				}
				if (leading > 0)
				{
					LineLayout.AddItems(0, leading, ref runContext, ref cursor);
				}
				LineLayout.AddItems(leading, cursor.Row.Count - leading, ref runContext, ref cursor);
				CharClassifier.h(runContext.Runs);
				foreach (CharClassifier.TextChunk chunk in runContext.Runs)
				{
					// Stores the builder position before the chunk text is appended. The chunks
					// are written in the list order left after CharClassifier.h.
					chunk.a.b = stringBuilder.Length;
					stringBuilder.Append(chunk.b);
				}
				cursor.Segment.TextLength = stringBuilder.Length - cursor.Segment.TextStart;
				textMap.Add(cursor.Segment);
				cursor.Paragraph.Length = stringBuilder.Length - cursor.Paragraph.StartIndex;
				cursor.Paragraph.ComputeBounds();
			}
			textMap.text = stringBuilder.ToString();
			return textMap;
		}

		private void CreateLines(TextLayoutAnalyzer analyzer, RecognitionSettings settings, LineLayout.LayoutContext context, ProgressHandler progress)
		{
			foreach (RotatedPage group in analyzer.TextDirectionGroups)
			{
				this.Lines.Add(new TextLine3(group));
			}
			// Rows are built only after every direction group has been added, and progress is
			// reported after that.
			this.BuildRows(context);
			if (progress != null)
			{
				progress(this, ProcessingStage2.LinesCreated);
			}
		}

		public LineLayout Clone()
		{
			// One map is shared by every line, so an object reached from several lines is copied
			// once and its links stay shared in the copy.
			LineLayout.CloneMap map = new LineLayout.CloneMap();
			LineLayout layout = new LineLayout();
			foreach (TextLine3 line in this.Lines)
			{
				layout.Lines.Add(line.Clone(map));
			}
			return layout;
		}

		public List<TextLine3> ExtractLines(TextLayoutAnalyzer analyzer, RecognitionSettings settings, ProgressHandler progress)
		{
			LineLayout.LayoutContext context = new LineLayout.LayoutContext(settings);
			this.CreateLines(analyzer, settings, context, progress);
			List<TextLine3> list = this.Lines;
			// Replaces Lines with a new empty list, so this instance keeps no reference to the
			// returned lines.
			this.Lines = new List<TextLine3>();
			return list;
		}

		public PageTextMap LayoutToPage(Page page, TextLayoutAnalyzer analyzer, RecognitionSettings settings, ProgressHandler progress)
		{
			LineLayout.LayoutContext context = new LineLayout.LayoutContext(settings);
			this.CreateLines(analyzer, settings, context, progress);
			return this.BuildTextMap(page, context);
		}

		/// <summary>
		/// Creates a row, attaches it to the line and to the item, and resets the tracked extent to
		/// the item's ColumnBox.
		/// </summary>
		private static void StartNewRow(ref LineLayout.LineHolder lineHolder, ref LineLayout.LineBounds rowBounds, ref LineLayout.ItemHolder itemHolder, ref LineLayout.ItemBounds itemBounds)
		{
			rowBounds.Row = new TextSegment();
			lineHolder.Line.Segments.Add(rowBounds.Row);
			rowBounds.Row.Line = lineHolder.Line;
			rowBounds.Row.Add(itemHolder.Item);
			itemHolder.Item.Group = rowBounds.Row;
			rowBounds.Top = itemBounds.Bounds.Top;
			rowBounds.Bottom = itemBounds.Bounds.Bottom;
		}

		/// <summary>
		/// RunIndex is post-incremented, so successive chunks in a row are numbered 0, 1, 2 and so
		/// on. Each chunk is added both to the fragment and to the row's run list.
		/// </summary>
		private static CharClassifier.TextChunk AddChar(TextRunFragment fragment, string text, float advance, Glyph glyph, ref LineLayout.RunContext runContext, ref LineLayout.ParagraphCursor cursor)
		{
			TextChar textChar = new TextChar
			{
				a = advance,
				c = text.Length
			};
			CharClassifier.TextChunk chunk = new CharClassifier.TextChunk
			{
				a = textChar,
				b = text,
				c = cursor.RunIndex++
			};
			fragment.Add(textChar);
			runContext.Runs.Add(chunk);
			return chunk;
		}

		/// <summary>
		/// Handles Row[start .. start+count-1]. The first loop takes a shared top and bottom from
		/// the padded boxes, and every fragment started in this call gets that height. Run is null
		/// on entry, so each call opens a new run even when the attributes match.
		/// </summary>
		private static void AddItems(int start, int count, ref LineLayout.RunContext runContext, ref LineLayout.ParagraphCursor cursor)
		{
			float top = float.MaxValue;
			float bottom = float.MinValue;
			for (int i = 0; i < count; i++)
			{
				RectangleF box = cursor.Row[i + start].Fragment.GetPaddedBox();
				top = Math.Min(top, box.Top);
				bottom = Math.Max(bottom, box.Bottom);
			}
			TextRunFragment fragment = null;
			TextRun2 run = null;
			for (int j = 0; j < count; j++)
			{
				TextLine4 line = cursor.Row[j + start].Fragment;
				// At j == 0 of the first call the segment is still empty, so Row[start-1] is read
				// only when an earlier item exists, for example the last leading item.
				if (cursor.Segment.Count > 0)
				{
					fragment = cursor.Segment[cursor.Segment.Count - 1];
					TextLine4 previous = cursor.Row[j + start - 1].Fragment;
					float gap = line.ColumnBox.X - previous.ColumnBox.Right;
					// Worked numbers: with Spacing 0.3 and Attributes.b values 10 and 12 the
					// threshold is 3.6. A gap of 5 inserts a space whose advance is 5, while a gap
					// of 2 is added to the last character's a value.
					if (gap > runContext.Spacing * Math.Max(previous.Attributes.b, line.Attributes.b))
					{
						LineLayout.AddChar(fragment, " ", gap, null, ref runContext, ref cursor);
					}
					else if (previous.Id == line.Id && previous.IsSynthetic && line.IsSpaced)
					{
						LineLayout.AddChar(fragment, " ", gap, null, ref runContext, ref cursor);
					}
					else
					{
						fragment[fragment.Count - 1].a += gap;
					}
					// The fragment width grows by the gap on every branch, including when a space
					// was inserted.
					fragment.Bounds.Width += gap;
				}
				// A new run and fragment start at the first item or when the attribute check with
				// tolerance 0.000666 fails. Otherwise the glyphs join the current fragment.
				if (fragment == null || run == null || !run.RunAttrs.a(line.Attributes, 0.000666f))
				{
					run = new TextRun2();
					cursor.Paragraph.RunList.Add(run);
					run.OwnerParagraph = cursor.Paragraph;
					run.RunAttrs = line.Attributes;
					fragment = new TextRunFragment();
					cursor.Segment.Add(fragment);
					run.Add(fragment);
					fragment.OwnerLine = cursor.Segment;
					fragment.OwnerRun = run;
					fragment.Top = line.Top;
					// In a new fragment the width comes from the padded box, while Y and Height
					// come from the shared extent computed above.
					fragment.Bounds = line.GetPaddedBox();
					fragment.Bounds.Y = top;
					fragment.Bounds.Height = bottom - top;
					fragment.Matrix = line.Transform;
					for (int k = 0; k < line.Count; k++)
					{
						Glyph glyph = line[k];
						LineLayout.AddChar(fragment, CharClassifier.c(glyph), glyph.Spacing, glyph, ref runContext, ref cursor);
					}
				}
				else
				{
					for (int l = 0; l < line.Count; l++)
					{
						Glyph glyph2 = line[l];
						// When glyphs are appended to an existing fragment, its width grows by
						// each glyph's Spacing.
						fragment.Bounds.Width += glyph2.Spacing;
						LineLayout.AddChar(fragment, CharClassifier.c(glyph2), glyph2.Spacing, glyph2, ref runContext, ref cursor);
					}
				}
			}
		}

		public List<TextLine3> Lines = new List<TextLine3>();

		internal class CloneMap : Dictionary<object, object>
		{
			/// <summary>
			/// The cast throws if the stored value is not of type T, so each key must always map to
			/// a single type.
			/// </summary>
			public bool TryGetAs<T>(object key, out T value)
			{
				object obj;
				if (this.TryGetValue(key, out obj))
				{
					value = (T)obj;
					return true;
				}
				value = default(T);
				return false;
			}
		}

		private class LayoutContext
		{
			public LayoutContext(RecognitionSettings config)
			{
				this.Config = config;
			}

			public int CompareByLine(LayoutItem x, LayoutItem y)
			{
				// Items are ordered by fragment Id, and Math.Sign turns the difference into -1, 0
				// or 1.
				return Math.Sign(x.Fragment.Id - y.Fragment.Id);
			}

			public int CompareByExtent(TextSegment x, TextSegment y)
			{
				// Rows are ordered by the smallest index they contain, which sets the paragraph
				// order in the text map.
				return Math.Sign(x.GetMinIndex() - y.GetMinIndex());
			}

			public readonly RecognitionSettings Config;
		}

		[StructLayout(LayoutKind.Auto)]
		private struct ColumnSearchState
		{
			public RectangleF Bounds;

			public LayoutItem Candidate;
		}

		[StructLayout(LayoutKind.Auto)]
		private struct LineHolder
		{
			public TextLine3 Line;
		}

		[StructLayout(LayoutKind.Auto)]
		private struct LineBounds
		{
			public TextSegment Row;

			public float Top;

			public float Bottom;
		}

		[StructLayout(LayoutKind.Auto)]
		private struct ItemHolder
		{
			public LayoutItem Item;
		}

		[StructLayout(LayoutKind.Auto)]
		private struct ItemBounds
		{
			public RectangleF Bounds;
		}

		[StructLayout(LayoutKind.Auto)]
		private struct RunContext
		{
			public List<CharClassifier.TextChunk> Runs;

			public float Spacing;
		}

		[StructLayout(LayoutKind.Auto)]
		private struct ParagraphCursor
		{
			public int RunIndex;

			public TextSegment Row;

			public TextLine2 Segment;

			public TextParagraph2 Paragraph;
		}
	}

	internal abstract class ProcessingStage
	{
		public ProcessingStage(string name, string description, int weight)
		{
			this.Name = name;
			this.Description = description;
			this.Weight = weight;
		}

		/// <summary>
		/// LinesCreated is declared before All, so the static initializers run in that order and
		/// All holds a non-null entry.
		/// </summary>
		public static readonly LinesCreatedStage LinesCreated = new LinesCreatedStage("Lines created", "Tokens merged into lines", 0);

		public static readonly ProcessingStage[] All = new ProcessingStage[] { ProcessingStage.LinesCreated };

		public readonly string Name;

		public readonly string Description;

		public readonly int Weight;
	}

	internal class LinesCreatedStage : ProcessingStage
	{
		public LinesCreatedStage(string name, string description, int weight) : base(name, description, weight)
		{
		}
	}

	internal class LayoutItem
	{
		public LayoutItem(TextLine4 fragment)
		{
			this.Fragment = fragment;
		}

		/// <summary>
		/// The clone is added to the map before Group is cloned, so a later Clone of this item
		/// through the same map returns the same copy. Fragment is shared with the copy, not
		/// cloned.
		/// </summary>
		public LayoutItem Clone(LineLayout.CloneMap map)
		{
			LayoutItem clone;
			if (map.TryGetAs<LayoutItem>(this, out clone))
			{
				return clone;
			}
			clone = new LayoutItem(this.Fragment);
			map.Add(this, clone);
			TextSegment group = this.Group;
			clone.Group = ((group != null) ? group.Clone(map) : null);
			clone.Style = this.Style;
			return clone;
		}

		public TextSegment Group;

		public readonly TextLine4 Fragment;

		public CellFlags Style;
	}
}
