/*
 * Implements text and formatting search and replace over a document range. Find lazily yields
 * every non-empty capture of a regex (literal text is escaped) whose range also passes the
 * formatting filter. ReplaceAll instead looks for one match at a time, in a target range and scan
 * window that move past each handled match, lets an optional callback decide per capture, and
 * edits the document. SearchState carries the scan window, target range, reused text reader and
 * match count between rounds; after an edit the loop restarts with a re-read reader rather than
 * reusing old offsets. Replacement is two steps: RemoveContent deletes the matched segments and
 * records where new content goes, then InsertReplacement writes text, breaks, paragraphs and
 * section breaks parsed from the replacement string, creating or splitting runs through
 * PrepareRun.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace GrapeCity.Documents.Core
{
	internal static class FindReplaceImpl
	{
		/// <summary>
		/// Yields one result per non-empty capture of every group of every match, group 0 included,
		/// so pattern "(a)b" over "ab" gives "ab" and then "a". Being an iterator, nothing runs,
		/// not even the null check, until enumeration starts, and the formatting cache stays on
		/// until the caller finishes or disposes the enumeration.
		/// </summary>
		public static IEnumerable<Word.FindResult> Find(Word.RangeBase range, string pattern, Word.FindOptions options = null)
		{
			if (pattern == null)
				throw new ArgumentException(LocalizedMessages.Message162);

			using (new DocumentLock(range.Document))
			{
				// An empty pattern skips text matching entirely and reports ranges found only by
				// the formatting options.
				if (string.IsNullOrEmpty(pattern))
				{
					// Formatting-only search:
					foreach (var formattedResult in FindFormatted(range, options))
						yield return formattedResult;
					yield break;
				}

				// The reader is built forward even for backward searches; backward order is
				// requested only through the options-built regex and the start offset below.
				var reader = new RangeTextReader(range, false);
				if (!reader.HasText)
					yield break;

				// The pattern first goes through AccessKeyFormatter, then, unless
				// RegularExpressions is set, is escaped so every character matches literally.
				pattern = AccessKeyFormatter.FormatAccessKeys(pattern, options != null && options.ContainsFormatting);
				if (options == null || !options.RegularExpressions)
					pattern = Regex.Escape(pattern);

				var regex = new Regex(pattern, options != null ? options.BuildRegexOptions() : RegexOptions.None);
				// Backward searches start at the text end, e.g. 20 for a 20-character text;
				// forward ones start at 0.
				int startAt = options != null && options.SearchBackwards ? reader.Text.Length : 0;

				foreach (Match match in regex.Matches(reader.Text, startAt))
				foreach (Group group in match.Groups)
				{
					if (!group.Success)
						continue;
					foreach (Capture capture in group.Captures)
					{
						// Empty captures are dropped, since they cover no document content.
						if (capture.Length == 0)
							continue;

						var fragment = reader.GetRange(capture.Index, capture.Length);
						// A capture whose range does not coincide with exactly one formatting
						// range is skipped; see IsFormattingMatch.
						if (!IsFormattingMatch(fragment.Range, options))
							continue;
						yield return new Word.FindResult(fragment, new Word.MatchDetails(match, group, capture));
					}
				}
			}
		}

		/// <summary>
		/// Returns the number of captures handled: each capture passed to ReplaceMatch counts once,
		/// including search-only runs where replaceText is null. Unlike Find, this runs eagerly, so
		/// the null check throws at the call.
		/// </summary>
		public static int ReplaceAll(Word.RangeBase range, string findText, string replaceText, Word.FindReplaceOptions options = null)
        {
            if (findText == null)
            {
                // If Text = null
                throw new ArgumentException(LocalizedMessages.Message162);
            }

            // With an empty find text and formatting options set, replacement is driven by
            // formatting ranges alone.
            if (findText == string.Empty)
            {
                // like Microsoft Word, ignore this.
                if (options == null || options.FormattingOptions == null)
                    return 0;
                else
                    return ReplaceFormatted(range, replaceText, options);
            }

            // ReplaceMatch reads this range's Start and End after each edit to bound the next
            // target range and to stop once an edit position falls outside it.
            using (var persistentRange = range.GetPersistentRange(range.Start, range.End))
            {
                var state = new SearchState(persistentRange, findText, replaceText, options);

                while (true)
                {
                    // Cleared each round so a replacement chosen by a callback for one capture is
                    // not reused for a later capture that got no callback.
                    state.ReplacingArguments = null;
                    // Only the first regex match inside the scan window is returned, materialized
                    // so all its captures are known before any edit. The reader is re-read from
                    // TargetRange only after at least one capture was counted, since rounds before
                    // that made no edits.
                    var matchAndOverrides = FindMatches(state.TargetRange, state.ScanStart, state.ScanLimit, options,
                        state.Segment, state.MatchRegex, state.MatchCount != 0).ToArray();
                    // No match left in the window ends the whole operation.
                    if (!matchAndOverrides.Any())
                        return state.MatchCount;

                    // All tuples share one reader, which is kept for the next round.
                    state.Segment = matchAndOverrides.First().Item2;

                    foreach (var (fragment, content, details) in matchAndOverrides)
                    {
                        bool doReplace = false;
                        var action = MatchAction.None;
                        if (details.Group.Success && details.Capture.Length != 0)
                        {
                            if (options?.ReplacingCallback != null)
                            {
                                // Equality of match details identifies the final capture of this
                                // match; skipping that one must also advance the scan window, see
                                // InvokeReplacingCallback.
                                var isLastMatch = matchAndOverrides.Last().Item3.Equals(details);
                                (doReplace, action) = InvokeReplacingCallback((fragment, content, details), state, options, isLastMatch);
                                // SkipMatch moves to the next capture, Restart rescans with the
                                // updated window, Stop ends with the current count.
                                if (action == MatchAction.SkipMatch)
                                    continue;
                                if (action == MatchAction.Restart)
                                    break;
                                if (action == MatchAction.Stop)
                                    return state.MatchCount;
                            }
                            // With a callback present, only a Replace answer lets the capture
                            // through; a skipped last capture arrives here with doReplace false.
                            if (options != null && options.ReplacingCallback != null && !doReplace)
                                continue;
                            // After a real edit ReplaceMatch returns Restart or Stop, because
                            // offsets in the current reader no longer fit the edited document;
                            // remaining captures of this match are dropped.
                            action = ReplaceMatch(persistentRange, (fragment, content, details), state, options);
                            if (action == MatchAction.Restart)
                                break;
                            if (action == MatchAction.Stop)
                                return state.MatchCount;
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Counts the capture, then either records it without editing (Replacement null) or
		/// rewrites it and narrows TargetRange to the part of the search range not yet examined.
		/// Returns SkipMatch when the text is unchanged, Restart after an edit, and Stop when the
		/// edit position has left the search range.
		/// </summary>
		private static MatchAction ReplaceMatch(Word.PersistentRange searchRange, (RangeSpan, RangeTextReader, Word.MatchDetails) match, SearchState state, Word.FindReplaceOptions options)
		{
			var (fragment, content, capRanges) = match;

			state.MatchCount++;

			if (state.Replacement == null) //search only
			{
				// The callback receives the capture's own range; the document is not modified on
				// this path.
				options?.ReplacedCallback?.Invoke(new Word.ReplacedArgs((Word.Range)fragment.Range));

				// Moving past the match means the next FindMatches call, on the same unmodified
				// text, does not return it again. Going backwards, ScanLimit is the tail length
				// from the match start, so it excludes the matched text and everything after it.
				if (state.SearchBackwards)
					state.ScanLimit = content.Text.Length - capRanges.Match.Index;
				else
					state.ScanStart = capRanges.Match.Index + capRanges.Match.Length;

				return MatchAction.SkipMatch;
			}

			// this is find & replace;
			var replacement = state.ReplacingArguments != null ? state.ReplacingArguments.Replacement : state.Replacement;
			// Perform the replacement: 
			var (newStart, (replacementInsertionStart, replacementInsertionEnd)) = ReplaceContent(
				content.GetSegments(capRanges.Capture.Index, capRanges.Capture.Length), replacement, state.SearchBackwards,
				GetRemoveRunsMode(options, replacement), options != null && options.ContainsFormatting);
			// The text written is the callback's args.Replacement when a callback ran this round,
			// otherwise the original replacement. Only the capture's segments are replaced, not
			// the whole match, and ReplacedCallback fires only when InsertReplacement returned a
			// start marker.
			if (replacementInsertionStart != null)
				options?.ReplacedCallback?.Invoke(new Word.ReplacedArgs(new Word.Range(newStart.ParentBody,
					replacementInsertionStart, replacementInsertionEnd)));

			if (state.SearchBackwards) //searching backwards
			{
				// The next backward window ends just before the inserted content, or at newStart
				// when no start marker came back, so the new text is not searched again.
				var previousStartOfFind = (replacementInsertionStart != null ? replacementInsertionStart.Previous : newStart);

				// If replacement is behind search range, we cannot continue.
				if (searchRange.Start.Position > previousStartOfFind.Position)
					return MatchAction.Stop;

				// Offsets now apply to the whole new target, so ScanLimit is reset; the next round
				// re-reads the text because MatchCount is non-zero.
				state.TargetRange = new Word.Range(searchRange.OwnerBody, searchRange.Start, previousStartOfFind);
				state.ScanLimit = 0;
			}
			else
			{
				// If replacement is behind search range, we cannot continue.
				if (newStart.Position > searchRange.End.Position)
					//no more to search.
					return MatchAction.Stop;

				// Forward, the new target begins at newStart, past the replacement, and runs to
				// the persistent range's end.
				state.TargetRange = new Word.Range(searchRange.OwnerBody, newStart, searchRange.End);
				state.ScanStart = 0;
			}

			return MatchAction.Restart;
		}

		/// <summary>
		/// Stores the callback args in state so ReplaceMatch can pick up a changed Replacement, and
		/// maps the callback's ReplaceAction onto (doReplace, MatchAction). The result starts as
		/// (false, None); only Replace sets doReplace, and any action value not handled below
		/// throws.
		/// </summary>
		private static (bool, MatchAction) InvokeReplacingCallback((RangeSpan, RangeTextReader, Word.MatchDetails) match, SearchState state, Word.FindReplaceOptions options, bool isLastMatch)
		{
			var (fragment, content, capRanges) = match;

			state.ReplacingArguments = new Word.ReplacingArgs((Word.Range)fragment.Range, capRanges.Capture.Value, capRanges,
				fragment.Start, fragment.End, state.Replacement);
			Word.ReplaceAction action = options.ReplacingCallback(state.ReplacingArguments);

			(bool, MatchAction) result = default;
			switch (action)
			{
				// Skipping the last capture advances the window past the whole match like
				// SkipWholeMatch, but returns None, so ReplaceAll reaches its !doReplace check and
				// the round ends; any other capture just moves on.
				case Word.ReplaceAction.SkipCurrentCapture:

					if (isLastMatch) // Skipping an empty last transition behaves the same as skipping the entire transition.
					{
						if (state.SearchBackwards)
							state.ScanLimit = content.Text.Length - capRanges.Match.Index;
						else
							state.ScanStart = capRanges.Match.Index + capRanges.Match.Length;
					}
					else result.Item2 = MatchAction.SkipMatch; //continue to next transition/match.

					break;

				case Word.ReplaceAction.SkipWholeMatch:

					// Forward, ScanStart moves past the match end, e.g. a match at 4 with length 3
					// gives 7; backward, ScanLimit excludes everything from the match start, e.g.
					// 10 - 4 = 6 for a 10-character text.
					if (state.SearchBackwards)
						state.ScanLimit = content.Text.Length - capRanges.Match.Index;
					else
						state.ScanStart = capRanges.Match.Index + capRanges.Match.Length;

					result.Item2 = MatchAction.Restart;
					break;

				case Word.ReplaceAction.Stop:
					result.Item2 = MatchAction.Stop;
					break;

				case Word.ReplaceAction.Replace:
					result.Item1 = true;
					break;

				default:
					throw new InvalidOperationException(nameof(Word.ReplaceAction));
			}

			return result;
		}

		/// <summary>
		/// Reads the range (passing the backward flag to the reader), then runs one regex Match
		/// over the window from startOffset to Length - endOffset; with length 10, startOffset 3
		/// and endOffset 2 the search covers indexes 3 through 7. Yields every non-empty,
		/// formatting-matching capture of that single match, each paired with the shared reader.
		/// </summary>
		private static IEnumerable<(RangeSpan, RangeTextReader, Word.MatchDetails)> FindMatches(Word.RangeBase range, int startOffset, int endOffset, Word.FindReplaceOptions options, RangeTextReader segment, Regex matchRegex, bool refresh = true)
		{
			// An existing reader is re-initialized in place when refresh is set, so its Text
			// reflects edits made since the previous round.
			var chunk = segment;
			if (chunk == null)
				chunk = new RangeTextReader(range, options != null && options.SearchBackwards);
			else if (refresh)
				chunk.Initialize(range, options != null && options.SearchBackwards);

			if (!chunk.HasText)
				yield break;

			var match = matchRegex.Match(chunk.Text, startOffset, chunk.Text.Length - (startOffset + endOffset));
			if (!match.Success)
				yield break;

			foreach (Group group in match.Groups)
			{
				if (!group.Success)
					continue;
				foreach (Capture capture in group.Captures)
				{
					if (capture.Length == 0)
					{
						continue;
					}

					var fragment = chunk.GetRange(capture.Index, capture.Length);
					if (!IsFormattingMatch(fragment.Range, options))
						continue;
					yield return (fragment, chunk, new Word.MatchDetails(match, group, capture));
				}
			}
		}

		/// <summary>
		/// Replaces content found purely by formatting. Each round asks the formatting options for
		/// ranges in currentRange, handles ranges until one is replaced or must be shrunk, then
		/// queries again on a new currentRange because the edit makes the old list stale. Returns
		/// the count of ranges reported or replaced.
		/// </summary>
		private static int ReplaceFormatted(Word.RangeBase searchRange, string replaceText, Word.FindReplaceOptions options)
		{
			Word.RangeBase currentRange = searchRange;
			int result = 0;

			bool searchBackwards = options != null && options.SearchBackwards;
			bool doRetry;

			do
			{
				IEnumerable<Word.Range> formattingRanges = null;
				// The query and its Count run under the lock; the loop below enumerates
				// formattingRanges again after the lock is released.
				using (new DocumentLock(currentRange.Document))
				{
					// ReplaceAll calls this only with FormattingOptions set, so it is used without
					// a null check.
					formattingRanges = options.FormattingOptions.FindRanges(currentRange);

					if (formattingRanges == null || formattingRanges.Count() == 0)
					{
						return result;
					}
				}

				// Reset per round; it ends up true only when an edit or a range shrink requires
				// querying again.
				doRetry = false;
				foreach (var range in formattingRanges)
				{
					RangeTextReader chunk = new RangeTextReader(range, false);
					Word.ReplacingArgs args = null;
					if (options.ReplacingCallback != null)
					{
						args = new Word.ReplacingArgs(range, chunk.Text, null, 0, 0, replaceText);

						var action = options.ReplacingCallback(args);
						switch (action)
						{
							// SkipCurrentCapture moves to the next range, Replace on a range with
							// no text throws, Stop returns the count so far; any other action
							// leaves doRetry false, so the check below skips the range.
							case Word.ReplaceAction.SkipCurrentCapture:
								{
									continue;
								}
							case Word.ReplaceAction.Replace:

								if (string.IsNullOrEmpty(chunk.Text))
									throw new Word.FindReplaceException(LocalizedMessages.Message161);

								doRetry = true;

								break;
							case Word.ReplaceAction.Stop:
								return result;
						}
					}

					// With a callback, only a Replace answer reaches the replacement code.
					if (options != null && options.ReplacingCallback != null && !doRetry)
						continue;

					//Perform the replacement:
					if (replaceText == null)
					{
						// This is essentially the same as [RegFind, Delete]

						result += 1;
						// A null replaceText counts and reports the range and clears doRetry, so
						// processing moves to the next range and the outer loop stops after this
						// list.
						options?.ReplacedCallback?.Invoke(new Word.ReplacedArgs(range));
						doRetry = false;
					}
					else
					{
						// Set before the edit so every exit through break below leads to a fresh
						// range query.
						doRetry = true;

						var capRanges = chunk.GetSegments(0, chunk.Text.Length);

						// A range yielding no segments is not replaced; currentRange instead drops
						// one marker at its start (forward) or end (backward) and the query is
						// retried, stopping once currentRange is empty.
						if (!capRanges.Any())
						{
							if (currentRange.Start == currentRange.End)
								return result;

							if (options != null && options.SearchBackwards)
							{
								currentRange = new Word.Range(searchRange.OwnerBody, currentRange.Start, currentRange.End.Previous);
							}
							else
							{
								currentRange = new Word.Range(searchRange.OwnerBody, currentRange.Start.Next, currentRange.End);
							}

							break;
						}

						result += 1;

						//Perform the replacement
						var replacement = args != null ? args.Replacement : replaceText;
						// The callback's args.Replacement, which the callback may have changed, is
						// written when a callback ran; otherwise replaceText.
						var (newStart, (replacementInsertionStart, replacementInsertionEnd)) = ReplaceContent(capRanges,
							replacement, searchBackwards, GetRemoveRunsMode(options, replacement), options != null && options.ContainsFormatting);

						// Don't search currently replaced text:
						if (searchRange.Start.Position > newStart.Position)
							return result;

						// The next round searches only past the replacement: backward up to just
						// before the inserted content, forward from newStart to the current end.
						if (options != null && options.SearchBackwards)
						{
							currentRange = new Word.Range(searchRange.OwnerBody, searchRange.Start,
								(replacementInsertionStart != null ? replacementInsertionStart.Previous : newStart));
						}
						else
						{
							currentRange = new Word.Range(searchRange.OwnerBody, newStart, currentRange.End);
						}

						if (replacementInsertionStart != null)
							options?.ReplacedCallback?.Invoke(new Word.ReplacedArgs(new Word.Range(newStart.ParentBody, replacementInsertionStart,
								replacementInsertionEnd)));

						// The range list is stale after the edit, so the foreach is left and the
						// do-while queries again.
						break;
					}
				}

			} while (doRetry);

			return result;
		}

		/// <summary>
		/// Yields one result per range found by the formatting options, reversed for backward
		/// searches. A range with no text still yields a result with -1 offsets and default match
		/// details; otherwise the result spans the range's whole text.
		/// </summary>
		private static IEnumerable<Word.FindResult> FindFormatted(Word.RangeBase range, Word.FindOptions options)
		{
			if (options == null || !options.FormattingOptions.HasValue)
				yield break;

			var matchingRanges = options.SearchBackwards
				? Enumerable.Reverse(options.FormattingOptions.FindRanges(range))
				: options.FormattingOptions.FindRanges(range);

			// This is the matching formatting search:
			foreach (var matchingRange in matchingRanges)
			{
				var content = new RangeTextReader(matchingRange, false);
				if (string.IsNullOrEmpty(content.Text))
				{
					yield return new Word.FindResult(matchingRange, -1, -1, default(Word.MatchDetails));
					continue;
				}

				var span = content.GetRange(0, content.Text.Length);
				yield return new Word.FindResult(span, default(Word.MatchDetails));
			}
		}

		/// <summary>
		/// A capture passes only if the formatting query over it returns exactly one range with the
		/// same start and end; a capture of which only the first half qualifies yields a shorter
		/// range and fails.
		/// </summary>
		private static bool IsFormattingMatch(Word.RangeBase range, Word.FindOptions options)
		{
			if (options == null || !options.FormattingOptions.HasValue)
				return true;

			var formattingRanges = options.FormattingOptions.FindRanges(range).ToList();
			return formattingRanges != null && formattingRanges.Count == 1 && range.Start == formattingRanges.First().Start && range.End == formattingRanges.First().End;
		}

		/// <summary>
		/// Checks that every content object in the reader's segments from start over length
		/// satisfies the formatting options; missing options or a reader without text pass.
		/// </summary>
		private static bool IsSegmentFormattingMatch(RangeTextReader reader, int start, int length, Word.FindOptions options)
		{
			if (options == null || options.FormattingOptions == null)
				return true;

			if (reader == null || !reader.HasText)
				return true;

			using (new DocumentLock(reader.Document))
			{
				return options.FormattingOptions.AllMatch(reader.GetSegments(start, length).Select(x => x.Item1), false);
			}
		}

		/// <summary>
		/// Deletes the segments, inserts the replacement at the marker left by the deletion, and
		/// returns where searching should resume plus the inserted span, whose start is null when
		/// nothing was recorded as inserted.
		/// </summary>
		private static (Word.Marker, (Word.Marker, Word.Marker)) ReplaceContent(IEnumerable<(Word.ContentObject, int, int)> segments,
			string replacement, bool backwards, bp removeRunsMode, bool containsFormatting)
		{
			var capsToSelect = RemoveContent(segments, backwards, removeRunsMode);
			var startOfNewContent = capsToSelect.Item1;
			var endOfNewContent = capsToSelect.Item2;

			var new_ = InsertReplacement(startOfNewContent, replacement, backwards, containsFormatting);
			var replacementInsertionStart = new_.Item1;
			var replacementInsertionEnd = new_.Item2;

			// Steps one marker in the search direction: Previous when going backwards, Next
			// otherwise.
			Func<Word.Marker, Word.Marker> nextOfDir = marker => backwards ? marker.Previous : marker.Next;

			// Backward, resuming before the insertion keeps the new content out of the next
			// window; endOfNewContent is only the last fallback.
			if (backwards)
			{
				// Prefer placing the new Content in front of what was replaced. 
				return (
					replacementInsertionStart != null ? nextOfDir(replacementInsertionStart) :
					startOfNewContent != null ? nextOfDir(startOfNewContent) : endOfNewContent,
					(replacementInsertionStart, replacementInsertionEnd)
				);
			}

			// Forward, the marker past an unmerged trailing paragraph is preferred, then the
			// marker after the inserted content, then the one after the deletion point.
			return (
				// Prefer placing the new Content behind what was replaced. 
				endOfNewContent != null ? endOfNewContent :
				replacementInsertionEnd != null ? nextOfDir(replacementInsertionEnd) : nextOfDir(startOfNewContent),
				(replacementInsertionStart, replacementInsertionEnd)
			);
		}

		/// <summary>
		/// Picks the run-removal mode for RemoveContent: bp.c when options are absent or
		/// RemoveEmptyRuns is off, bp.b for a non-empty replacement, bp.a for an empty or null one.
		/// </summary>
		private static bp GetRemoveRunsMode(Word.FindReplaceOptions options, string replacement)
		{
			if (options == null)
				return bp.c;

			if (!options.RemoveEmptyRuns)
				return bp.c;

			if (!string.IsNullOrEmpty(replacement))
			{
				return bp.b; // Only allow other runs while removing if the Replace-With string is not empty.
			}
			else
			{
				// If the replacement is empty, then only remove runs if they have applied formatting (like Microsoft Word):
				return bp.a;
			}
		}

		/// <summary>
		/// Splits the replacement into text parts and object tokens and writes them in order; each
		/// insertion returns the marker after what it wrote, which becomes the position for the
		/// next part. Returns the first and last markers of the inserted content, or nulls when no
		/// part was recorded.
		/// </summary>
		private static (Word.Marker, Word.Marker) InsertReplacement(Word.Marker position, string replacement, bool backwards, bool containsFormatting)
		{
			var parts = AccessKeyFormatter.SplitAccessKeys(replacement, ObjectTokenMap.GetTokens().ToList(), containsFormatting);
			Word.Marker result_start = null, result_end = null;
			// Holds the last run this method created, so later text and break parts can go into
			// that same run instead of new ones.
			Word.Run prev_run = null;
			foreach (string part in parts)
			{
				Word.Run cur_run = null;
				if (ObjectTokenMap.ContainsToken(part))
				{
					var t = ObjectTokenMap.TypeOfToken(part);
					if (typeof(Word.Paragraph) == t)
					{
						position = InsertParagraph(position, backwards);
					}
					else if (typeof(Word.SectionBreak) == t)
					{
						// A section break first starts a new paragraph, then ends the section at
						// the paragraph holding the new position unless that paragraph already
						// ends one; if the position is not on a paragraph, nothing more is done.
						position = InsertParagraph(position, backwards);
						if (position.Content == null || position.Content.GetType() != typeof(Word.Paragraph))
							continue;

						var para = (Word.Paragraph)position.Content;

						if (Word.ParagraphFindReplaceExtensions.IsLastInSection(para))
						{
							// Current paragraph already breaks a section.
							continue;
						}

						// End this section:
						para.AddSectionBreak(Word.SectionStart.NewPage);
					}
					else if (typeof(ObjectTokenMap.LineBreakMarker) == t)
					{
						(position, cur_run) = InsertBreak(prev_run, position, Word.BreakType.TextWrapping);
					}
					else if (typeof(ObjectTokenMap.PageBreakMarker) == t)
					{
						(position, cur_run) = InsertBreak(prev_run, position, Word.BreakType.Page);
					}
				}
				else
				{
					(position, cur_run) = InsertText(prev_run, position, part);
				}

				// A created run widens the reported span to its full extent; otherwise the span
				// starts at the content under the first position and ends at the latest position.
				if (cur_run != null)
				{
					if (result_start == null)
						result_start = cur_run.Start;
					result_end = cur_run.End;
					prev_run = cur_run;
				}
				else
				{
					if (result_start == null)
						result_start = position.Content.Start;
					result_end = position;
				}
			}

			return (result_start, result_end);
		}

		/// <summary>
		/// Inserts a break right after position inside a run chosen or created by PrepareRun,
		/// returning the marker at the break's end and the run only when PrepareRun created it.
		/// </summary>
		private static (Word.Marker, Word.Run) InsertBreak(Word.Run previousRun, Word.Marker position, Word.BreakType breakType)
		{
			var newBreak = new Word.Break(position.Content.ParentBody, breakType);
			var (prepare_add_content, newStartMarker, created_new_run) = PrepareRun(previousRun, position);
			previousRun = prepare_add_content;
			position = newStartMarker;
			//insert the break after the start
			position = previousRun.GetRange().Texts.Insert2(newBreak, position, position.Next).End;
			if (!created_new_run)
				return (position, null);
			return (position, previousRun);
		}

		/// <summary>
		/// Same steps as InsertBreak, for a text node holding part.
		/// </summary>
		private static (Word.Marker, Word.Run) InsertText(Word.Run previousRun, Word.Marker position, string text)
		{
			var newText = new Word.Text(position.Content.ParentBody, text);
			var (prepare_add_content, newStartMarker, created_new_run) = PrepareRun(previousRun, position);
			previousRun = prepare_add_content;
			position = newStartMarker;
			//insert the text after the start
			position = previousRun.GetRange().Texts.Insert2(newText, position, position.Next).End;
			if (!created_new_run)
				return (position, null);
			return (position, previousRun);
		}

		/// <summary>
		/// Chooses the run new content goes into and the marker to insert after, and reports
		/// whether that run is new. An existing run is reused when it is previousRun, when position
		/// is the start of that empty run, or when an enclosing content control does not accept it;
		/// otherwise the run is split or cloned so the new content gets a run next to the existing
		/// content.
		/// </summary>
		private static (Word.Run, Word.Marker, bool) PrepareRun(Word.Run previousRun, Word.Marker position)
		{
			Word.Run currentParent = position.Content.ParentBody.subcontent<Word.Run>(position, position.Next, null, false);
			Word.Run run = null;

			if (currentParent == null)
			{
				// This happens at the end of a Body.
				run = new Word.Run(position.Content.ParentBody);
				position = position.Content.GetRange().Runs.Insert2(run, position, position.Next).Start;
				return (run, position, true);
			}

			if (currentParent == previousRun)
				return (previousRun, position, false);

			if (position.Type == Word.MarkerType.Start && position.Content == currentParent &&
				!currentParent.HasChildren /*i.e. it is an empty run*/)
			{
				// prefer existing run
				return (currentParent, position, false);
			}

			// Check if the position is inside a content control that is not associated with currentParent:
			var potentialCC = currentParent.FindAncestor<Word.ContentControl>();
			if (potentialCC != null && !potentialCC.TryValidateChild(potentialCC, currentParent, out _))
			{
				// this content control does not share the Run currentParent.
				return (currentParent, position, false);
			}

			if (position.Content is Word.Run currentParentRun)
			{
				if (currentParentRun.Children.Any())
				{
					if (position.Type == Word.MarkerType.Start)
					{
						// place new transition behind existing content:
						currentParent = currentParentRun.Split((Word.ContentObject)position.Next.Content,
							Word.InsertLocation.Before);
					}
					else
					{
						// place new transition in front of existing content (reverse search):
						currentParent = currentParentRun.Split((Word.ContentObject)position.Previous.Content,
							Word.InsertLocation.After);
					}
				}
				else
				{
					// A childless run is cloned, the clone inserted right after it and returned as
					// newly created.
					currentParent = (Word.Run)currentParentRun.Clone(currentParent.ParentBody);
					position = currentParentRun.ParentContent.GetRange().Runs.Insert2(currentParent,
						currentParentRun.End, currentParentRun.End.Next).Start;
					return (currentParent, position, true);
				}
			}
			else
			{
				//This could be a table, paragraph, etc.:
				currentParent = currentParent.Split(position.Content, Word.InsertLocation.After);
			}

			// The run from the split gets a clone inserted immediately before it, which becomes
			// the target; a childless split run is used itself, from its start.
			if (currentParent.HasChildren)
			{
				var nreplace = (Word.Run)currentParent.Clone(currentParent.ParentBody);
				position = currentParent.ParentContent.GetRange().Runs.Insert2(nreplace, currentParent.Previous.End,
					currentParent.Start).Start;
				currentParent = nreplace;
			}
			else
				position = currentParent.Start;

			return (currentParent, position, true);
		}

		/// <summary>
		/// Breaks the paragraph at position and returns the start of the part after the break.
		/// Position comes back unchanged when a content control at the next marker rejects a
		/// paragraph, or when such a control follows but no paragraph encloses position; outside
		/// any paragraph, a new paragraph is inserted into the body.
		/// </summary>
		private static Word.Marker InsertParagraph(Word.Marker position, bool backwards)
		{
			var newPara = new Word.Paragraph(position.Content.ParentBody);

			Word.ContentControl potentialCC = position.Next?.Content?.FindAncestor<Word.ContentControl>();
			if (potentialCC != null && !potentialCC.TryValidateChild(potentialCC, newPara, out _))
			{
				// Paragraph boundaries are being used by content controls, don't break here!

				return position;
			}

			// Split para:
			var currentPara = position.Content as Word.Paragraph ??
							   position.Content.FindAncestorBefore<Word.Paragraph>(potentialCC);
			if (potentialCC != null && currentPara == null)
				// This can happen if a CC begins right after position, but the CCs first content is a table:
				return position;

			if (currentPara == null)
			{
				return position.Content.ParentBody.Paragraphs.Insert2(newPara, position, position.Next).Start;
			}

			Word.Paragraph splittedPara = null;
			// On a paragraph marker the split happens at its start or end by marker type; inside
			// it, the split falls after a Whole marker's content, or at the content's start
			// otherwise.
			if (position.Content is Word.Paragraph presentParagraph)
			{
				// Paragraph has no content, just bifurcate:
				splittedPara = presentParagraph.Split(null,
					position.Type == Word.MarkerType.Start ? Word.InsertLocation.Start : Word.InsertLocation.End);
			}
			else
			{
				splittedPara = currentPara.Split(position.Content,
					position.Type == Word.MarkerType.Whole ? Word.InsertLocation.After : Word.InsertLocation.Start);
			}

			return splittedPara.Start;
		}

		/// <summary>
		/// Deletes each segment by type; newRangeStart is set only by the first remover that finds
		/// it null, as the marker just before the first removed piece, where the replacement goes.
		/// Runs emptied by removal are deleted when removeRunsMode is not bp.c. The second returned
		/// marker lies beyond the last segment only when that segment is a paragraph that was not
		/// merged, otherwise it is null.
		/// </summary>
		private static (Word.Marker, Word.Marker) RemoveContent(IEnumerable<(Word.ContentObject, int, int)> segments, bool backwards,
			bp removeRunsMode)
		{
			Word.Marker newRangeStart = null;
			Dictionary<Word.Paragraph, Word.Paragraph> dMerged = null; // match merged paragraph to it's previous
			Word.Paragraph lastParagraph = null;
			Word.Run previousRun = null;

            foreach (var (contentObject, skipStart, skipEnd) in segments)
			{
				lastParagraph = null;

				// When run removal is on and the parent content's kind is h, the parent is tracked
				// as a Run for the emptiness check after this segment.
				if (removeRunsMode != bp.c && contentObject.ParentContent != null &&
					contentObject.ParentContent.ContentKind == ContentKind.h)
					previousRun = contentObject.ParentContent as Word.Run;

                switch (contentObject)
                {
                    case Word.SectionBreak sb:
                        RemoveSectionBreak(sb, ref newRangeStart);
                        break;

                    case Word.Break transition:
                        RemoveBreak(transition, ref newRangeStart);
                        break;

                    case Word.Text text:
                        RemoveText(skipStart, skipEnd, text, ref newRangeStart);
                        break;

                    case Word.Paragraph para:
                        Word.Paragraph merged;
                        if (dMerged != null && dMerged.ContainsKey(para))
                            para = dMerged[para];
                        merged = RemoveParagraph(para, ref newRangeStart);

                        // A paragraph that stayed separate is remembered so the caller can resume
                        // past its end; it is forgotten again at the next segment.
                        if (merged == null)
                        {
                            lastParagraph = para;
                        }
                        if (merged != null)
                        {
                            if (dMerged == null)
                                dMerged = new Dictionary<Word.Paragraph, Word.Paragraph>();
                            dMerged[merged] = para;
                        }
                        break;

                    case Word.BidirectionalOverride bidi:
                        RemoveBidirectionalOverride(bidi, ref newRangeStart);
                        break;

                    default:
                        break;
                }

                // The tracked run is deleted once empty unless the insertion marker sits on it; a
                // non-empty run stops being tracked.
                if (removeRunsMode != bp.c)
				{
					// It may have been the last content of the run, but just confirm:
					if (!(newRangeStart != null && newRangeStart.Content == previousRun))
					{
						if (previousRun != null && !previousRun.HasChildren) // if run is empty.
						{
							previousRun.Delete();
						}
						else
						{
							previousRun = null;
						}
					}
				}
			}

            // In mode bp.a, a childless kind-h content left at the insertion marker is deleted as
            // well, after moving the marker to its outer neighbour in the search direction.
            if (removeRunsMode == bp.a && newRangeStart != null && newRangeStart.Content.ContentKind == ContentKind.h &&
				!((Word.Run)newRangeStart.Content).HasChildren)
			{
				// Microsoft Word seems to leave behind an empty run.
				previousRun = (Word.Run)newRangeStart.Content;
				newRangeStart = backwards ? previousRun.Start.Previous : previousRun.End.Next;
				// remove previous run:
				previousRun.Delete();
			}

			return (
				newRangeStart,
				!backwards ? lastParagraph?.End.Next : lastParagraph?.End.Previous
			);
		}

		/// <summary>
		/// The marker before the break becomes the insertion point if none was set yet.
		/// </summary>
		private static void RemoveBreak(Word.Break breakObject, ref Word.Marker start)
		{
			if (start == null)
				start = breakObject.Start.Previous;
			breakObject.Delete();
		}

		/// <summary>
		/// Without an insertion point yet, the marker before the end of the preceding paragraph is
		/// used, found by walking back from the section break toward the body start.
		/// </summary>
		private static void RemoveSectionBreak(Word.SectionBreak sectionBreak, ref Word.Marker start)
		{
			if (start == null)
			{
				var paragraph = sectionBreak.GetRange().findPreviousContentByDoubleLinkedList<Word.Paragraph>(sectionBreak.Start, sectionBreak.ParentBody.Start, Word.MarkerType.End);
				start = paragraph.End.Previous;
            }
            sectionBreak.Delete();
        }

		/// <summary>
		/// Returns the boundary between a run of spaces at one end of value and the rest, or -1
		/// when that end has no space, or the string is empty or all spaces. Backward, "ab  " gives
		/// 2, the first index of the trailing spaces; forward, "  ab" gives 2, the first non-space.
		/// Only the space character counts.
		/// </summary>
		private static int FindTrimIndex(string value, bool forward)
		{
			if (string.IsNullOrEmpty(value))
				return -1;

			int first = forward ? 0 : value.Length - 1;
			int last = forward ? value.Length - 1 : 0;
			int dir = forward ? 1 : -1;
			for (int i = first; i != last + dir; i += dir)
			{
				char currentChar = value[i];
				if (currentChar != ' ')
				{
					if (i != first)
					{
						if (!forward)
							return i + 1;
						else
							return i;
					}

					return -1;
				}

				continue;
			}

			return -1;
		}

		/// <summary>
		/// Deletes only the matched characters: skipStart characters before and skipEnd after the
		/// match are split off and kept. Unless the matched part has PreserveSpace, spaces on the
		/// kept side next to each cut are split into their own node with PreserveSpace set.
		/// Example: "hello world" with skipStart 6 removes "world" and moves the trailing space of
		/// "hello " into its own preserved node.
		/// </summary>
		private static void RemoveText(int skipStart, int skipEnd, Word.Text text, ref Word.Marker start)
		{
			//trim: (use smallest area to copy text to new parent)
			if (skipStart != 0)
			{
				// before:
				text = text.Split(skipStart);
				if (!text.PreserveSpace)
				{
					var prevText = text.Previous;
					var trimStart = FindTrimIndex(prevText.Value, false) != -1;
					if (trimStart)
					{
						prevText.Split(FindTrimIndex(prevText.Value, false)).PreserveSpace = true;
					}
				}

				// The insertion point is the end of the kept leading part.
				if (start == null)
					start = text.Previous.End;
			}

			if (skipEnd != 0)
			{
				// after:
				text = text.Split(text.Value.Length - skipEnd).Previous;
				if (!text.PreserveSpace)
				{
					var nextText = text.Next;
					var trimEnd = FindTrimIndex(nextText.Value, true) != -1;
					if (trimEnd)
					{
						nextText = nextText.Split(FindTrimIndex(nextText.Value, true)).Previous;
						nextText.PreserveSpace = true;
					}
				}
			}

			if (start == null)
				start = text.Start.Previous;
			text.Delete();
		}

		/// <summary>
		/// Removes a paragraph mark by merging the paragraph into the next one and returns the
		/// merged paragraph, or null when it stays: it is the body's last paragraph, its next
		/// sibling has a different parent, or the two are not contiguous. A paragraph that ends a
		/// section first has its section merged with the next.
		/// </summary>
		private static Word.Paragraph RemoveParagraph(Word.Paragraph paragraph, ref Word.Marker start)
		{
			// With children present, the insertion point is after the last child, where the
			// paragraph mark was.
			if (start == null && paragraph.Children.Any())
				start = paragraph.Children.Last().End;

			if (Word.ParagraphFindReplaceExtensions.IsLastInSection(paragraph)) //this is a paragraph divider for secion break, merge it with its next para
				paragraph.GetRange().ParentSection.MergeWithNext();

			if (paragraph == paragraph.ParentBody.Paragraphs.Last)
			{
				if (start == null) // start is at end of Body.
					start = paragraph.Start;
				return null; // Don't merge last paragraph in the Body!
			}

			var next = paragraph.Next;

			if (paragraph.ParentContent != next.ParentContent) // (dont' merge across content control boundaries)
				return null;

			if (!AreContiguous((Word.ContentObject)paragraph, next))
				return null;

			next.MergeWith(paragraph);

			if (start == null)
				start = next.Start;
			return paragraph;
		}

		/// <summary>
		/// True only for two distinct objects of the same kind and parent with nothing but
		/// ContentMark markers between first's end and second's start; running off the end of the
		/// marker chain gives false.
		/// </summary>
		private static bool AreContiguous(Word.ContentObject first, Word.ContentObject second)
		{
			if (first == null || second == null)
				return false;
			if (first == second)
				return false;
			if (first.ContentKind != second.ContentKind)
				return false;
			if (first.ParentContent != second.ParentContent)
				return false;

			// Check that there are no bounding contents between first and second. 
			// That means the objects must be contiguous:
			Word.Marker i = first.End.Next;
			for (Word.Marker b = second.Start; i != b && i != null; i = i.Next)
			{
				if (i.Content.GetType() != typeof(Word.ContentMark))
					return false;
			}

			return i != null;
		}

		/// <summary>
		/// The marker before the override becomes the insertion point if none was set yet.
		/// </summary>
		private static void RemoveBidirectionalOverride(Word.BidirectionalOverride bidi, ref Word.Marker start)
		{
			if (start == null)
				start = bidi.Start.Previous;
            bidi.Replace(bidi.ParentContent);
        }

		/// <summary>
		/// Tells ReplaceAll what to do after a capture: None goes on to the replacement step,
		/// SkipMatch to the next capture, Restart rescans with updated state, Stop returns the
		/// count.
		/// </summary>
		private enum MatchAction
		{
			None,
			SkipMatch,
			Restart,
			Stop
		}

		/// <summary>
		/// Carries ReplaceAll's state between rounds. ScanStart and ScanLimit are character counts
		/// excluded from the front and back of the reader text; TargetRange is the part of the
		/// search range still to search; Segment is the reader reused across rounds.
		/// </summary>
		private class SearchState
		{
			private int scanStart;
			private int scanLimit;
			private Word.Range targetRange;
			private Word.ReplacingArgs replacingArguments;
			private RangeTextReader segment;
			private bool searchBackwards;
			private int matchCount;
			private string replacement;
			private string pattern;
			private Regex matchRegex;

			/// <summary>
			/// Builds the regex the same way Find does: pattern formatted, escaped unless
			/// RegularExpressions is set, options from BuildRegexOptions.
			/// </summary>
			public SearchState(Word.Range range, string findText, string replacementText, Word.FindReplaceOptions options)
			{
				this.TargetRange = range;
				this.Replacement = replacementText;
				this.SearchBackwards = options != null ? options.SearchBackwards : false;
				this.Pattern = AccessKeyFormatter.FormatAccessKeys(findText, options != null && options.ContainsFormatting);

				if (options == null || !options.RegularExpressions)
				{
					this.Pattern = Regex.Escape(this.Pattern);
				}

				this.MatchRegex = new Regex(this.Pattern, options != null ? options.BuildRegexOptions() : RegexOptions.None);
			}

			public int ScanStart
			{
				get
				{
					return scanStart;
				}
				set
				{
					scanStart = value;
				}
			}

			public int ScanLimit
			{
				get
				{
					return scanLimit;
				}
				set
				{
					scanLimit = value;
				}
			}

			public Word.Range TargetRange
			{
				get
				{
					return targetRange;
				}
				set
				{
					targetRange = value;
				}
			}

			public Word.ReplacingArgs ReplacingArguments
			{
				get
				{
					return replacingArguments;
				}
				set
				{
					replacingArguments = value;
				}
			}

			public RangeTextReader Segment
			{
				get
				{
					return segment;
				}
				set
				{
					segment = value;
				}
			}

			public bool SearchBackwards
			{
				get
				{
					return searchBackwards;
				}
				set
				{
					searchBackwards = value;
				}
			}

			public int MatchCount
			{
				get
				{
					return matchCount;
				}
				set
				{
					matchCount = value;
				}
			}

			public string Replacement
			{
				get
				{
					return replacement;
				}
				set
				{
					replacement = value;
				}
			}

			public string Pattern
			{
				get
				{
					return pattern;
				}
				set
				{
					pattern = value;
				}
			}

			public Regex MatchRegex
			{
				get
				{
					return matchRegex;
				}
				set
				{
					matchRegex = value;
				}
			}
		}

		/// <summary>
		/// Turns the document's formatting cache on for its lifetime and turns it off on Dispose
		/// only if it was off before, so a nested lock leaves an outer lock's setting alone.
		/// </summary>
		private class DocumentLock : IDisposable
		{
			private readonly Word.DocumentBase _doc;
			private bool _preformattingRetrievalDone;

			public DocumentLock(Word.DocumentBase doc)
			{
				_doc = doc;
				_preformattingRetrievalDone = _doc.CacheFormatting;
				if (!_preformattingRetrievalDone)
				{
					_doc.CacheFormatting = true;
				}
			}

			public void Dispose()
			{
				if (!_preformattingRetrievalDone)
				{
					_doc.CacheFormatting = false;
				}
			}
		}
	}
}
