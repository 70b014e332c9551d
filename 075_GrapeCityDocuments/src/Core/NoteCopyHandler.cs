using System;
using System.Collections.Generic;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
	/// <summary>
	///    A structure that records the start and end markers of a range
	/// </summary>
	internal readonly struct BoundaryMarkers
	{
		/// <summary>
		/// Range start marker
		/// </summary>
		public readonly Marker StartMarker;

		/// <summary>
		/// Range end marker
		/// </summary>
		public readonly Marker EndMarker;

		/// <summary>
		/// When set, the cursor leaves the range on reaching the start marker while walking
		/// backwards.
		/// </summary>
		public readonly bool IncludesEnd;

		/// <summary>
		/// When set, reaching the end marker while walking backwards ends the range.
		/// </summary>
		public readonly bool StopAtEnd;

		public BoundaryMarkers(Marker left, Marker right, bool includesEnd, bool stopAtEnd)
		{
			StartMarker = left;
			EndMarker = right;
			IncludesEnd = includesEnd;
			StopAtEnd = stopAtEnd;
		}

		public bool MatchesStart(ContentObject content)
		{
			return IsMatchCond(content, StartMarker);
		}

		public bool MatchesEnd(ContentObject content)
		{
			return IsMatchCond(content, EndMarker);
		}

		/// <summary>
		/// Check whether the incoming ContentObject matches the condition
		/// </summary>
		/// <param name="content"> The ContentObject to be checked </param>
		/// <param name="condition"> Conditions</param>
		/// <returns> TRUE : matches FALSE : not matches </returns>
		private bool IsMatchCond(ContentObject content, Marker condition)
		{
			// A marker with no content never matches.
			if (condition.Content == null)
				return false;
			return condition.Content == content;
		}
	}

	/// <summary>
	/// A structure that keeps a marker in a Content list
	/// </summary>
	internal class ContentCursor
	{
		// Tracking Start position in the content list
		private LinkedListNode<ContentObject> node;

		private BoundaryMarkers markerSpan;

		// the tracking state
		// Track : Before Range -> Inside Range -> Outside range
		private CursorState state;

		/// <summary>
		/// Check where the current cursor is located.
		/// </summary>
		/// <param name="content"> ContentObject to be checked </param>
		/// <returns>
		/// TRUE : Included in Range
		/// FALSE : Not Included in Range
		/// </returns>
		public bool Accept(ContentObject content)
		{
			switch (this.state)
			{
				case CursorState.BeforeRange:
				{
					// Before the range, only the content under the cursor is accepted. It is
					// accepted even when it is not the start marker, which switches the cursor to
					// inside.
					if (this.content == content)
					{
						if (this.markerSpan.MatchesStart(content))
							this.state = CursorState.InsideRange;
						return true;
					}

					return false;
				}
				case CursorState.InsideRange:
					return true;
				case CursorState.OutsideRange:
					return false;
			}

			return false;
		}

		public bool AcceptReverse(ContentObject content)
		{
			switch (this.state)
			{
				case CursorState.BeforeRange:
					return true;
				case CursorState.InsideRange:
				{
					// The end check comes first, so content matching both markers ends the range.
					if (this.markerSpan.MatchesEnd(content) && this.markerSpan.StopAtEnd)
					{
						this.state = CursorState.OutsideRange;
						return false;
					}

					if (this.markerSpan.MatchesStart(content) && this.markerSpan.IncludesEnd)
						return false;

					return true;
				}
				case CursorState.OutsideRange:
					return false;
			}

			return false;
		}

		/// <summary>
		/// Ends the range only when the content is the end marker; any other content leaves the
		/// state alone.
		/// </summary>
		public void MarkEnded(ContentObject content)
		{
			if (this.markerSpan.MatchesEnd(content))
				this.state = CursorState.OutsideRange;
		}

		/// <summary>
		/// Whether the cursor has left the range.
		/// </summary>
		public bool IsFinished()
		{
			return this.state == CursorState.OutsideRange;
		}

		/// <summary>
		/// Set the location of the content.
		/// </summary>
		public void Advance()
		{
			// Only moves before the range; once inside or outside, the node stays fixed.
			if (this.state == CursorState.BeforeRange)
				this.node = this.node.Next;
		}

		/// <summary>
		/// Set the location of the content.
		/// </summary>
		public void Retreat()
		{
			if (this.state == CursorState.BeforeRange)
				this.node = this.node.Previous;
		}

		public ContentCursor(LinkedListNode<ContentObject> content, BoundaryMarkers span)
		{
			this.node = content;
			this.markerSpan = span;
			// A null node means there is no start to find, so the cursor begins inside the range.
			if (this.node != null)
				this.state = CursorState.BeforeRange;
			else
				this.state = CursorState.InsideRange;
		}

		/// <summary>
		/// Get the ContentObject corresponding to the current location.
		/// </summary>
		private ContentObject content
		{
			get
			{
				if (this.state == CursorState.BeforeRange)
					return this.node.Value;
				return null;
			}
		}
	}

	internal class NoOpFormattingCopier : IFormattingHandler
	{
		void IFormattingHandler.Initialize()
		{
		}

		string IFormattingHandler.MapStyle(string styleName)
		{
			// Returns null so copied elements lose their style names.
			return null;
		}

		void IFormattingHandler.CopyFormatting(Run dst)
		{
		}

		void IFormattingHandler.CopyFormatting(Paragraph dst)
		{
		}
	}

	/// <summary>
	/// Support for copying formatting
	/// </summary>
	internal class FormattingCopier
	{
		private IFormattingHandler styleCopyHandler;

		internal FormattingCopier(RangeBase partToCopy, DocumentBase dstDoc, FormattingCopyStrategy copyStrategy)
		{
			switch (copyStrategy)
			{
				case FormattingCopyStrategy.Clear:
					this.styleCopyHandler = new NoOpFormattingCopier();
					break;
				case FormattingCopyStrategy.Copy:
					this.styleCopyHandler =
						new WeakStyleCopier(
							partToCopy.Document.Styles.GetUsedStyles(partToCopy), dstDoc);
					break;
				case FormattingCopyStrategy.KeepSource:
					this.styleCopyHandler =
						new KeepSourceStyleCopier(
							partToCopy.Document.Styles.GetUsedStyles(partToCopy), dstDoc);
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(copyStrategy), copyStrategy, null);
			}
		}

		public void Apply()
		{
			this.styleCopyHandler.Initialize();
		}

		public void CopyRunFormatting(Run src, Run dst)
		{
			// The style name is mapped before the handler merges defaults into the run values.
			dst.StyleName = MapStyleName(src.StyleName);
			this.styleCopyHandler.CopyFormatting(dst);
		}

		public void CopyParagraphMarkFormatting(ParagraphMark src, ParagraphMark dst)
		{
			dst.StyleName = MapStyleName(((FormattedMark)src).StyleName);
		}

		public void CopyListTemplateFormatting(ListTemplate src, ListTemplate dst)
		{
			dst.StyleDefinitionId = MapStyleName(src.StyleDefinitionId);
		}

		public void CopyParagraphFormatting(Paragraph src, Paragraph dst)
		{
			dst.StyleName = MapStyleName(src.StyleName);
			this.styleCopyHandler.CopyFormatting(dst);
		}

		public void CopyContentControlFormatting(ContentControl src, ContentControl dst)
		{
			dst.StyleKey = MapStyleName(src.StyleKey);
		}

		public void CopyTableFormatting(Table src, Table dst)
		{
			dst.StyleName = MapStyleName(src.StyleName);
		}

		internal string MapStyleName(string styleName)
		{
			if (styleName == null)
				return null;
			return styleCopyHandler.MapStyle(styleName);
		}
	}
}
