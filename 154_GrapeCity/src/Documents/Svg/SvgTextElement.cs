/*
 * Lays out and renders an SVG text element in two passes over its direct children. The first pass
 * walks content, tspan, anchor and textPath children, recursing into nested content, tspan and
 * anchor children. It feeds each text run through a shared WhitespaceState, which holds one run
 * back until the next is known, so whitespace at run boundaries can be collapsed or kept according
 * to xml:space. The result is a list of normalized string segments, with null for runs that became
 * empty. The second pass hands those segments to an SvgTextRenderer, visits the same children with
 * the same tests and then draws the layouts. BuildTextLayout does this against a bounding-box
 * calculator and RenderText against a render context.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Svg
{
	// https://www.w3.org/TR/SVG11/text.html#TextElement

	internal class SvgTextElement : SvgTextPositioningElement
	{
		public const string SvgName = "text";

		public SvgTextElement()
			: base(SvgElementType.Text)
		{ }

		public override string ElementName => SvgName;

		private static readonly Dictionary<string, Func<SvgAttribute>> attributeCreators;

		static SvgTextElement()
		{
			attributeCreators = CreateAttributes();
		}

		internal override void ParseAttributes(System.Xml.XmlReader r, GcSvgDocument doc)
		{
			ProcessXmlAttributes(r, doc, attributeCreators);
		}

		internal override void WriteAttributes()
		{
			SaveXmlAttributes(attributeCreators);
		}

		internal override SvgElement CreateCopy()
		{
			return CloneTo(new SvgTextElement());
		}

		internal static Dictionary<string, Func<SvgAttribute>> CreateAttributes()
		{
			return SvgTextPositioningElement.CreateAttributes();
		}

		internal override void BuildTextLayout(SvgBoundingBoxCalculator calculator)
		{
			var textChildren = GetChildElements();
			// No children means nothing to lay out; no segment list or renderer is created.
			int childCount = textChildren == null ? 0 : textChildren.Count;
			if (childCount == 0)
				return;

			var children = textChildren.GetItems();

			var textBuilder = new List<string>();
			// The root whitespace mode comes from this element's xml:space; a child with its own
			// xml:space overrides it only while its subtree is processed.
			bool preserve = GetXmlSpace() == SvgXmlSpace.Preserve;
			WhitespaceState textState = new WhitespaceState(textBuilder, preserve);
			for (int i = 0; i < childCount; i++)
			{
				var child = children[i];

				if (child is SvgContentElement contentElement)
				{
					if (!string.IsNullOrEmpty(contentElement.Content))
					{
						PrepareText(contentElement, textState);
					}
				}
				else if (child is SvgTSpanElement tSpanElement)
				{
					if (tSpanElement.HasContent())
					{
						PrepareText(tSpanElement, textState);
						// Restores this element's mode, because PrepareText for the child
						// overwrote textState.PreserveSpace with the child's setting.
						textState.PreserveSpace = preserve;
					}
				}
				else if (child is SvgAnchorElement anchorElement)
				{
					if (anchorElement.HasContent())
					{
						PrepareAnchorText(anchorElement, textState);
						textState.PreserveSpace = preserve;
					}
				}
				else if (child is SvgTextPathElement tpathElement)
				{
					if (tpathElement.HasContent())
					{
						PrepareText(tpathElement, textState);
						textState.PreserveSpace = preserve;
					}
				}
			}

			// finish up previous state
			PrepareText(null, textState);

			// The segment list is complete only after the null flush above, which emits the last
			// held run and trims a trailing space.
			var renderer = new SvgTextRenderer(calculator, this, textBuilder, this);

			// Uses the same child tests as the first pass, so both passes walk the same children
			// in the same order.
			for (int i = 0; i < childCount; i++)
			{
				var child = children[i];

				if (child is SvgContentElement contentElement)
				{
					if (!string.IsNullOrEmpty(contentElement.Content))
						renderer.AppendNextText();
				}
				else if (child is SvgTSpanElement tSpanElement)
				{
					if (tSpanElement.HasContent())
						renderer.RenderTSpan(tSpanElement);
				}
				else if (child is SvgAnchorElement anchorElement)
				{
					if (anchorElement.HasContent())
						renderer.RenderAnchor(anchorElement);
				}
				else if (child is SvgTextPathElement tpathElement)
				{
					if (tpathElement.HasContent())
					{
						// When this returns false, later children are not visited, but DrawLayouts
						// still runs for what was gathered.
						if (!renderer.RenderTextPath(tpathElement))
							break; // no content yet, but now can't continue
					}
				}
			}

			renderer.DrawLayouts();
		}

		internal override void RenderIfVisible(SvgRenderContext2 context)
		{
			// A hidden text element returns without calling the base rendering path.
			if (IsVisible())
				base.RenderIfVisible(context);
		}

		/// <summary>
		/// Same two passes as BuildTextLayout, but the renderer is built on the render context
		/// instead of the bounding-box calculator.
		/// </summary>
		internal override void RenderText(SvgRenderContext2 context)
		{
			var textChildren = GetChildElements();
			int childCount = textChildren == null ? 0 : textChildren.Count;
			if (childCount == 0)
				return;

			var children = textChildren.GetItems();

			var textBuilder = new List<string>();
			bool preserve = GetXmlSpace() == SvgXmlSpace.Preserve;
			WhitespaceState textState = new WhitespaceState(textBuilder, preserve);
			for (int i = 0; i < childCount; i++)
			{
				var child = children[i];

				if (child is SvgContentElement contentElement)
				{
					if (!string.IsNullOrEmpty(contentElement.Content))
					{
						PrepareText(contentElement, textState);
					}
				}
				else if (child is SvgTSpanElement tSpanElement)
				{
					if (tSpanElement.HasContent())
					{
						PrepareText(tSpanElement, textState);
						textState.PreserveSpace = preserve;
					}
				}
				else if (child is SvgAnchorElement anchorElement)
				{
					if (anchorElement.HasContent())
					{
						PrepareAnchorText(anchorElement, textState);
						textState.PreserveSpace = preserve;
					}
				}
				else if (child is SvgTextPathElement tpathElement)
				{
					if (tpathElement.HasContent())
					{
						PrepareText(tpathElement, textState);
						textState.PreserveSpace = preserve;
					}
				}
			}

			// finish up previous state
			PrepareText(null, textState);

			var renderer = new SvgTextRenderer(context, this, textBuilder, this);

			for (int i = 0; i < childCount; i++)
			{
				var child = children[i];

				if (child is SvgContentElement contentElement)
				{
					if (!string.IsNullOrEmpty(contentElement.Content))
						renderer.AppendNextText();
				}
				else if (child is SvgTSpanElement tSpanElement)
				{
					if (tSpanElement.HasContent())
						renderer.RenderTSpan(tSpanElement);
				}
				else if (child is SvgAnchorElement anchorElement)
				{
					if (anchorElement.HasContent())
						renderer.RenderAnchor(anchorElement);
				}
				else if (child is SvgTextPathElement tpathElement)
				{
					if (tpathElement.HasContent())
					{
						if (!renderer.RenderTextPath(tpathElement))
							break; // no content yet, but now can't continue
					}
				}
			}

			renderer.DrawLayouts();
		}

		/// <summary>
		/// Recurses through a container's children. The container's own xml:space, if set, replaces
		/// the inherited mode; otherwise the current mode carries on. textPath children are not
		/// descended into here.
		/// </summary>
		private static void PrepareText(SvgElement element, WhitespaceState textState)
		{
			var children = element.GetChildElements();
			int childCount = children == null ? 0 : children.Count;
			if (childCount == 0)
				return;

			var childs = children.GetItems();

			var xmlSpace = element.XmlSpace;
			// For example, a tspan without xml:space inside a preserving text keeps preserving,
			// while one with any other xml:space value switches to collapsing until the caller
			// restores the mode.
			bool preserve = xmlSpace == null ? textState.PreserveSpace : xmlSpace == SvgXmlSpace.Preserve;
			textState.PreserveSpace = preserve;

			for (int i = 0; i < childCount; i++)
			{
				var child = childs[i];

				if (child is SvgContentElement contentElement)
				{
					if (!string.IsNullOrEmpty(contentElement.Content))
						PrepareText(contentElement, textState);
				}
				else if (child is SvgTSpanElement tSpanElement)
				{
					if (tSpanElement.HasContent())
					{
						PrepareText(tSpanElement, textState);
						textState.PreserveSpace = preserve;
					}
				}
				else if (child is SvgAnchorElement anchorElement)
				{
					if (anchorElement.HasContent())
					{
						PrepareAnchorText(anchorElement, textState);
						textState.PreserveSpace = preserve;
					}
				}
			}
		}

		/// <summary>
		/// Like the container overload, but only content and tspan children are processed, so
		/// anchors nested inside an anchor are skipped.
		/// </summary>
		private static void PrepareAnchorText(SvgElement element, WhitespaceState textState)
		{
			var children = element.GetChildElements();
			int childCount = children == null ? 0 : children.Count;
			if (childCount == 0)
				return;

			var childs = children.GetItems();

			var xmlSpace = element.XmlSpace;
			bool preserve = xmlSpace == null ? textState.PreserveSpace : xmlSpace == SvgXmlSpace.Preserve;
			textState.PreserveSpace = preserve;

			for (int i = 0; i < childCount; i++)
			{
				var child = childs[i];

				if (child is SvgContentElement contentElement)
				{
					if (!string.IsNullOrEmpty(contentElement.Content))
						PrepareText(contentElement, textState);
				}
				else if (child is SvgTSpanElement tSpanElement)
				{
					if (tSpanElement.HasContent())
					{
						PrepareText(tSpanElement, textState);
						textState.PreserveSpace = preserve;
					}
				}
			}
		}

		/// <summary>
		/// Carries whitespace context across runs and nesting levels. PendingText is the run held
		/// back until its successor is seen, and TrailingSpaceIndex is the segment index holding
		/// the last collapsible space (-1 if none). TrailingCharCode is the code point of the last
		/// non-blank character (-1 if none or unknown), and PendingBlankCount counts all-blank runs
		/// consumed during look-ahead.
		/// </summary>
		private class WhitespaceState
		{
			internal readonly List<string> Segments;
			internal string PendingText;
			internal int TrailingSpaceIndex = -1;
			internal int TrailingCharCode = -1;
			internal int PendingBlankCount;
			internal bool PendingPreserveSpace;
			internal bool PreserveSpace;

			internal WhitespaceState(List<string> segments, bool preserve)
			{
				Segments = segments;
				PreserveSpace = preserve;
			}
		}

		/// <summary>
		/// Emits the previously held run and then holds content as the next one; a null content
		/// flushes. Null arguments pick this overload over the SvgElement one because it is the
		/// more specific.
		/// </summary>
		private static void PrepareText(SvgContentElement content, WhitespaceState state)
		{
			// Nothing held yet: store this run with its mode and emit nothing, since deciding a
			// trailing newline needs the next run's first character.
			if (state.PendingText == null)
			{
				if (content != null)
				{
					state.PendingText = content.Content;
					state.PendingPreserveSpace = state.PreserveSpace;
				}
				return;
			}

			var s = state.PendingText;
			var text = state.Segments;
			// runs is the index this run's output will take in Segments, which tells a pending
			// space in the current builder apart from one in an earlier segment.
			int runs = text.Count;

			int newStart = 0;
			int len = s.Length;
			int last = len - 1;
			var xml = new StringBuilder(len);

			// preserve? convert all ws chars to spaces; otherwise - collapse them

			if (state.PendingPreserveSpace)
			{
				// Tabs, LF and CRLF pairs each become one space, and a lone CR is kept; for
				// example "a\r\nb\tc" becomes "a b c".
				for (int i = 0; i < len; i++)
				{
					var ch = s[i];
					if (ch == '\t' || ch == '\n')
					{
						xml.Append(' ');
					}
					else if (ch == '\r' && i < last && s[i + 1] == '\n')
					{
						xml.Append(' ');
						i++;
					}
					else
						xml.Append(ch);
				}

				state.TrailingSpaceIndex = -1; // no need to collapse
				s = xml.ToString();
				last = xml.Length - 1;

				// Records the last character for the next run's newline decision. A trailing space
				// or an unpaired high surrogate gives -1, and a complete surrogate pair gives its
				// combined code point.
				var ch2 = s[last];
				if (ch2 == ' ' || NumberFormatter.IsHighSurrogate(ch2))
					state.TrailingCharCode = -1;
				else if (!NumberFormatter.IsLowSurrogate(ch2))
					state.TrailingCharCode = ch2;
				else
				{
					if (last == 0 || !NumberFormatter.IsHighSurrogate(s[last - 1]))
						state.TrailingCharCode = -1;
					else
						state.TrailingCharCode = NumberFormatter.ConvertToUtf32(s[last - 1], ch2);
				}
			}
			else
			{
				// not preserve -> collapse sequences of spaces to a single space
				bool ws = state.TrailingCharCode < 0 || state.TrailingSpaceIndex >= 0;
				// ws starts true when no character precedes or a space is already pending, so
				// leading blanks are dropped; for example, a previous run "a " followed by " b"
				// keeps only one space.
				for (int i = 0; i < len; i++)
				{
					var ch = s[i];
					if (ch == ' ' || ch == '\t')
					{
						// ' ' is read as 'character #32', '\t' is read as 'character #9' 
						if (!ws)
						{
							// Only the first blank of a sequence is written, and its segment index
							// is remembered so it can be removed if a collapsing newline follows.
							xml.Append(' ');
							state.TrailingSpaceIndex = runs;
							ws = true;
						}
					}
					else if (ch == '\n' || ch == '\r' && i < last && s[i + 1] == '\n')
					{
						// linefeed or carriage return, both are read as 'character feed #10'
						if (ch == '\r')
							i++;

						// With no known preceding character (-1), the newline adds nothing at all.
						if (state.TrailingCharCode >= 0)
						{
							bool collapse = true;
							// The newline is removed, together with a space before it, only when
							// both the preceding character and the next non-blank character fall
							// in GetIdeographicClass classes DashStyle2.R or DashStyle2.L;
							// otherwise it counts as one blank.
							var ucu = UnicodeTables.GetIdeographicClass(state.TrailingCharCode);
							if (ucu != DashStyle2.R && ucu != DashStyle2.L)
							{
								collapse = false;
							}
							else
							{
								// Skips blanks after the newline to reach the character that
								// follows it.
								while (i < last)
								{
									// skip to next non-space
									ch = s[i + 1];
									if (ch != ' ' && ch != '\t')
										break;
									i++;
								}
								int next;
								if (i < last)
								{
									ch = s[i + 1];
									// Another newline follows, so this one adds nothing and the
									// next newline is decided on its own.
									if (ch == '\n' || ch == '\r' && i + 2 < len && s[i + 2] == '\n')
									{
										// newline > drop
										continue;
									}
									else if (!NumberFormatter.IsHighSurrogate(ch))
									{
										next = ch;
									}
									else
									{
										// A high surrogate without its low half ends the decision
										// and the newline adds nothing.
										if (i + 1 == last || !NumberFormatter.IsLowSurrogate(s[i + 2]))
											continue;
										else
											next = NumberFormatter.ConvertToUtf32(ch, s[i + 2]);
									}
								}
								else
								{
									// A newline at the end of the final run, with no successor,
									// adds nothing.
									if (content == null)
										continue;

									// look into next run
									var s2 = content.Content;
									int len2 = s2.Length;
									int newStart2 = 0;
									// In collapsing mode, leading blanks of the next run are
									// skipped, and newStart records how many so the held text
									// later starts after them.
									if (!state.PreserveSpace)
									{
										for (; newStart2 < len2; newStart2++)
										{
											ch = s2[newStart2];
											if (ch != ' ' && ch != '\t')
												break;
										}
										// If the next run is all blanks, it is counted and the
										// method returns without emitting; the current run stays
										// held and is reprocessed against the following run on the
										// next call.
										if (newStart2 == len2)
										{
											state.PendingBlankCount++;
											return;
										}
										newStart = newStart2;
									}
									ch = s2[newStart2];
									// A newline, or in preserve mode a blank, at the start of the
									// next run means this newline adds nothing.
									if (ch == '\n' || ch == '\r' && newStart2 + 1 < len2 && s2[newStart2 + 1] == '\n'
														|| ch == ' ' || ch == '\t'
														)
									{
										// newline > drop
										continue;
									}
									else if (!NumberFormatter.IsHighSurrogate(ch))
									{
										next = ch; 
									}
									else
									{
										if (newStart2 + 1 == len2 || !NumberFormatter.IsLowSurrogate(s2[newStart2 + 1]))
											continue;
										else
											next = NumberFormatter.ConvertToUtf32(ch, s2[newStart2 + 1]);
									}

								} // i == last
								// The class of the character after the newline decides, together
								// with the preceding character's class, whether to collapse.
								ucu = UnicodeTables.GetIdeographicClass(next);
								if (ucu != DashStyle2.R && ucu != DashStyle2.L)
								{
									collapse = false;
								}
							} // first char R/L 

							if (!collapse)
							{
								// newline is read as a space
								if (!ws)
								{
									xml.Append(' ');
									state.TrailingSpaceIndex = runs;
									ws = true;
								}
							}
							// we're at newline -> remove the space before the newline if present
							else if (state.TrailingSpaceIndex >= 0)
							{
								// there is ws in text[r] (last added!)
								int r = state.TrailingSpaceIndex;
								// The pending space is either the last character of this run's
								// builder or the end of an earlier segment; for example, an
								// earlier "ab " becomes "ab", and an earlier " " becomes null.
								if (r == runs)
								{
									// inside the current xml
									xml.Length -= 1;
								}
								else
								{
									// inside a previous run
									var s3 = text[r];
									var len3 = s3.Length - 1;
									text[r] = (len3 > 0) ? s3.Substring(0, len3) : null;
								}
								// Clearing both lets a following blank write a space again.
								state.TrailingSpaceIndex = -1;
								ws = false;
							}
						} 
					}
					else
					{
						// normal char
						if (NumberFormatter.IsHighSurrogate(ch))
							state.TrailingCharCode = -1; 
						else if (!NumberFormatter.IsLowSurrogate(ch))
							state.TrailingCharCode = ch; 
						else
						{
							// A low surrogate takes its code point from the preceding high
							// surrogate, and an orphan gives -1; a lone high surrogate left -1
							// until its pair arrived.
							if (i == 0 || !NumberFormatter.IsHighSurrogate(s[i - 1]))
								state.TrailingCharCode = -1; 
							else
								state.TrailingCharCode = NumberFormatter.ConvertToUtf32(s[i - 1], ch);
						}
						xml.Append(ch);
						// Any visible character ends the blank sequence, so the remembered space
						// is no longer trailing.
						state.TrailingSpaceIndex = -1;
						ws = false;
					}
				}

				// A run that collapsed to nothing is stored as null rather than an empty string.
				s = xml.Length > 0 ? xml.ToString() : null;
			}

			text.Add(s);

			// Blank runs consumed during look-ahead are appended as null segments after this one,
			// keeping one segment per run.
			if (state.PendingBlankCount > 0)
			{
				for (int i = 0; i < state.PendingBlankCount; i++)
					text.Add(null);
				state.PendingBlankCount = 0;
			}
			if (content != null)
			{
				// The next run becomes the held one, minus any leading blanks already skipped
				// during look-ahead, and takes the current mode.
				state.PendingText = newStart != 0 ? content.Content.Substring(newStart) : content.Content;
				state.PendingPreserveSpace = state.PreserveSpace;
			}
			else
			{
				// Final flush: a space left at the very end of all the text is trimmed from its
				// segment.
				int ws = state.TrailingSpaceIndex;
				if (ws >= 0)
				{
					var s3 = text[ws];
					var len3 = s3.Length - 1;
					text[ws] = (len3 > 0) ? s3.Substring(0, len3) : null;
				}
			}
		}
	}
}
