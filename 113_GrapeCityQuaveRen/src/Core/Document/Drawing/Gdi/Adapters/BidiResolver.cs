/*
 * Resolves bidirectional embedding levels for an array of character type codes, doing all the work
 * in the constructor. It copies the types and picks a paragraph level from the first strong type
 * when none is given. It then computes explicit levels, squeezes out explicit codes and boundary
 * neutrals, and walks each run of equal level through weak, neutral and implicit resolution before
 * re-expanding the arrays to full length. GetLevels and GetReordering then take line-break offsets
 * and read the resolved levels without changing them. A static trace hook, shared by every
 * instance, sees the working arrays after each phase.
 */
using GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Utility;
using System;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Adapters
{
	internal sealed class BidiResolver
	{
		/// <summary>
		/// Callback for watching resolution; display and displayLineLevels receive the resolver's
		/// own arrays, not copies, so a hook that writes into them changes the result.
		/// </summary>
		public abstract class BidiTraceHook
		{
			protected BidiTraceHook() { }

			/// <summary>
			/// Phase codes passed to display: INIT, BASELEVEL, EXPLICIT and EXPLICIT_REMOVED are
			/// reported once for the whole text, then WEAK, NEUTRAL and IMPLICIT once per level
			/// run, in that order.
			/// </summary>
			public static int PHASE_INIT = 0;
			public static int PHASE_BASELEVEL = 1;
			public static int PHASE_EXPLICIT = 2;
			public static int PHASE_EXPLICIT_REMOVED = 3;
			public static int PHASE_WEAK = 4;
			public static int PHASE_NEUTRAL = 5;
			public static int PHASE_IMPLICIT = 6;

			/// <summary>
			/// From EXPLICIT_REMOVED on, start and limit index the compacted arrays, which no
			/// longer hold explicit codes or boundary neutrals.
			/// </summary>
			public abstract void display(int phase, int start, int limit, int paragraphEmbeddingLevel, byte[] initialTypes, int[] embeddings, byte[] resultTypes, int[] resultLevels);
			/// <summary>
			/// resolvedLevels are the paragraph-wide levels; lineLevels are the copy after
			/// GetLevels has reset separators and trailing whitespace.
			/// </summary>
			public abstract void displayLineLevels(int paragraphEmbeddingLevel, byte[] initialTypes, int[] embeddings, int[] linebreaks, int[] resolvedLevels, int[] lineLevels);
			public abstract void message(string msg);
		}

		/// <summary>
		/// Names indexed by type code, in the same order as the constants 0 to 18; used here to
		/// build the assertOnly error message.
		/// </summary>
		public static readonly string[] typenames = {
			"L", "LRE", "LRO", "R", "AL", "RLE", "RLO", "PDF", "EN", "ES", "ET", "AN", "CS", "NSM", "BN", "B", "S", "WS", "ON"
		};

		/// <summary>
		/// Shared across all instances; while it is null, tracing costs one null check per phase.
		/// </summary>
		private static BidiTraceHook _hook = null;

		/// <summary>
		/// Stays Unknown only until doBidi runs; after construction it holds the base level, and
		/// its int value is used as a level throughout.
		/// </summary>
		private ParagraphEmbeddingLevel paragraphEmbeddingLevel = ParagraphEmbeddingLevel.Unknown;
		/// <summary>
		/// Private copy of the caller's types; nothing writes to it after construction, so it still
		/// marks where removed explicit codes and whitespace sit.
		/// </summary>
		private readonly byte[] initialTypes;
		/// <summary>
		/// Explicit levels from computeExplicitLevels, with bit 0x80 marking an override; compacted
		/// and re-expanded along with resultTypes and resultLevels.
		/// </summary>
		private int[] embeddings;

		/// <summary>
		/// Changes during doBidi: full length, then the compacted length after removeExplicitCodes,
		/// then full length again; the line-break checks compare against the final value.
		/// </summary>
		private int textLength;
		/// <summary>
		/// Working copy of the types that each phase rewrites; after the neutral rules, each level
		/// run holds only L, R, EN or AN.
		/// </summary>
		private byte[] resultTypes;
		/// <summary>
		/// Level per character; -1 marks restored X9 positions until
		/// assignLevelsToCharactersRemovedByX9 fills them from their left neighbour.
		/// </summary>
		private int[] resultLevels;

		/// <summary>
		/// Type codes; checkTypes rejects any value above TYPE_MAX.
		/// </summary>
		public const byte LeftToRight = 0;
		public const byte LeftToRightEmbedding = 1;
		public const byte LeftToRightOverride = 2;
		public const byte RightToLeft = 3;
		public const byte ArabicLetter = 4;
		public const byte RightToLeftEmbedding = 5;
		public const byte RightToLeftOverride = 6;
		public const byte PDF = 7;
		public const byte EuropeanNumber = 8;
		public const byte EuropeanSeparator = 9;
		public const byte EuropeanTerminator = 10;
		public const byte ArabicNumber = 11;
		public const byte CommonSeparator = 12;
		public const byte NonSpacingMark = 13;
		public const byte BoundaryNeutral = 14;
		public const byte ParagraphSeparator = 15;
		public const byte SegmentSeparator = 16;
		public const byte WhiteSpace = 17;
		public const byte OtherNeutral = 18;

		public const byte TYPE_MIN = 0;
		public const byte TYPE_MAX = 18;

		/// <summary>
		/// Validates, clones the input so later changes by the caller don't reach the resolver, and
		/// runs the whole algorithm; bad input throws ArgumentException from checkTypes.
		/// </summary>
		public BidiResolver(byte[] types)
		{
			checkTypes(types);

			this.initialTypes = (byte[])types.Clone();
			this.doBidi();
		}

		/// <summary>
		/// Same as the other constructor but with a fixed base level; passing Unknown makes doBidi
		/// detect the level as the first constructor does.
		/// </summary>
		public BidiResolver(byte[] types, ParagraphEmbeddingLevel paragraphEmbeddingLevel)
		{
			checkTypes(types);

			this.initialTypes = (byte[])types.Clone();
			this.paragraphEmbeddingLevel = paragraphEmbeddingLevel;
			this.doBidi();
		}

		private void doBidi()
		{
			this.textLength = this.initialTypes.Length;
			// Phases edit resultTypes, leaving initialTypes intact for the X9 restore and for
			// GetLevels.
			this.resultTypes = (byte[])this.initialTypes.Clone();
			this.traceAndAssert(BidiTraceHook.PHASE_INIT, 0, this.textLength);

			if (this.paragraphEmbeddingLevel == ParagraphEmbeddingLevel.Unknown)
			{
				determineParagraphEmbeddingLevel();
			}

			this.resultLevels = new int[this.textLength];
			// Every character starts at the base level before explicit embeddings are applied.
			setLevels(0, this.textLength, (int)this.paragraphEmbeddingLevel);
			this.traceAndAssert(BidiTraceHook.PHASE_BASELEVEL, 0, this.textLength);

			resolveExplicitLevels();
			this.traceAndAssert(BidiTraceHook.PHASE_EXPLICIT, 0, this.textLength);

			// From here on textLength is the compacted length, so the run loop never sees explicit
			// codes or boundary neutrals.
			this.textLength = removeExplicitCodes();
			this.traceAndAssert(BidiTraceHook.PHASE_EXPLICIT_REMOVED, 0, this.textLength);

			var start = 0;
			int level;
			int limit;
			// prevLevel holds the previous run's explicit level, starting with the base level, and
			// feeds the start-of-run type.
			var prevLevel = (int)this.paragraphEmbeddingLevel;
			while (start < this.textLength)
			{
				// determine limit of run with same level
				level = this.resultLevels[start];
				// The start-of-run type is the direction of the higher of this level and the
				// previous one: e.g. base level 0 and run level 1 give max 1, so R.
				var runClassStart = typeForLevel(Math.Max(prevLevel, level));
				limit = start + 1;
				// Extends the run while levels match; levels [0,0,1,1,0] give runs [0,2), [2,4)
				// and [4,5).
				while (
					(limit < this.textLength) &&
					(this.resultLevels[limit] == level)
				)
				{
					limit++;
				}

				// determine level  of adjacent run
				var nextLevel = (limit < this.textLength) ? this.resultLevels[limit] : (int)this.paragraphEmbeddingLevel;
				var limitClassEnd = typeForLevel(Math.Max(nextLevel, level));

				this.resolveWeakTypes(start, limit, level, runClassStart, limitClassEnd);
				this.traceAndAssert(BidiTraceHook.PHASE_WEAK, start, limit);

				this.resolveNeutralTypes(start, limit, level, runClassStart, limitClassEnd);
				this.traceAndAssert(BidiTraceHook.PHASE_NEUTRAL, start, limit);

				// Changes levels only inside [start, limit); the next iteration reads its own
				// level from limit onward, which is still the explicit one.
				this.resolveImplicitLevels(start, limit, level);
				this.traceAndAssert(BidiTraceHook.PHASE_IMPLICIT, start, limit);

				// Stores the explicit level, not the raised implicit ones, for the next run's
				// start type.
				prevLevel = level;

				start = limit;
			}

			// Puts the removed characters back and restores textLength to the original length.
			this.textLength = assignLevelsToCharactersRemovedByX9(this.textLength);
		}

		/// <summary>
		/// Picks the base level from the first L, R or AL in the text, skipping explicit codes as
		/// not strong: L gives LeftToRight, R or AL give RightToLeft, and none gives LeftToRight.
		/// E.g. [WS, AL, L] yields RightToLeft.
		/// </summary>
		private void determineParagraphEmbeddingLevel()
		{
			var strongType = -1;

			for (var i = 0; i < this.textLength; i++)
			{
				var t = this.resultTypes[i];
				if (t == LeftToRight || t == ArabicLetter || t == RightToLeft)
				{
					strongType = t;
					break;
				}
			}

			if (strongType == -1) //none found
			{
				this.paragraphEmbeddingLevel = ParagraphEmbeddingLevel.LeftToRight; //default
				return;
			}

			if (strongType == LeftToRight)
			{
				this.paragraphEmbeddingLevel = ParagraphEmbeddingLevel.LeftToRight;
				return;
			}

			this.paragraphEmbeddingLevel = ParagraphEmbeddingLevel.RightToLeft;
		}

		/// <summary>
		/// Copies explicit levels into resultLevels; where bit 0x80 marks an override, the type
		/// becomes the override direction and the flag is stripped. E.g. after RLO from level 0 the
		/// entries are 0x81, so those characters become R at level 1.
		/// </summary>
		private void resolveExplicitLevels()
		{
			this.embeddings = computeExplicitLevels(this.resultTypes, (int)this.paragraphEmbeddingLevel);

			for (var i = 0; i < this.textLength; i++)
			{
				var x = this.embeddings[i];
				if ((x & 0x80) != 0)
				{
					x &= 0x7f;
					this.resultTypes[i] = typeForLevel(x);
				}
				this.resultLevels[i] = x;
			}
		}

		/// <summary>
		/// Compacts the embeddings, result types and result levels,
		/// filtering out all the explicit codes and boundary neutrals (X9).
		/// Returns the new length.
		/// </summary>

		private int removeExplicitCodes()
		{
			// Compaction is done in place; destLength never passes i, so no unread entry is
			// overwritten. E.g. [L, RLE, R, PDF, L] keeps three entries.
			var destLength = 0;

			for (var i = 0; i < this.textLength; i++)
			{
				var t = this.initialTypes[i];
				if (
					(t != LeftToRightEmbedding) &&
					(t != RightToLeftEmbedding) &&
					(t != LeftToRightOverride) &&
					(t != RightToLeftOverride) &&
					(t != PDF) &&
					(t != BoundaryNeutral)
				)
				{
					this.embeddings[destLength] = this.embeddings[i];
					this.resultTypes[destLength] = this.resultTypes[i];
					this.resultLevels[destLength] = this.resultLevels[i];
					destLength++;
				}
			}

			return destLength;
		}

		/// <summary>
		/// Restores the characters removed by X9 to their original positions and
		/// gives them the level of the preceding character (or the paragraph level),
		/// so that they don't break level runs.
		/// </summary>

		private int assignLevelsToCharactersRemovedByX9(int length)
		{
			// Walks backwards so that each compacted entry, which sits at or below its original
			// index, is moved up before anything overwrites it; length counts down through the
			// compacted entries.
			var i = this.initialTypes.Length;

			while ((i -= 1) >= 0)
			{
				var t = this.initialTypes[i];
				if (
					(t == LeftToRightEmbedding) ||
					(t == RightToLeftEmbedding) ||
					(t == LeftToRightOverride) ||
					(t == RightToLeftOverride) ||
					(t == PDF) ||
					(t == BoundaryNeutral)
				)
				{
					// Removed positions get their original type back and level -1 as a
					// placeholder.
					this.embeddings[i] = 0;
					this.resultTypes[i] = t;
					this.resultLevels[i] = -1;
					continue;
				}

				length -= 1;
				this.embeddings[i] = this.embeddings[length];
				this.resultTypes[i] = this.resultTypes[length];
				this.resultLevels[i] = this.resultLevels[length];
			}

			// Position 0 has no left neighbour, so a removed code there takes the base level; the
			// forward pass then copies each left neighbour. E.g. levels [0,-1,1,-1,0] become
			// [0,0,1,1,0].
			if (this.resultLevels.Length > 0 && this.resultLevels[0] == -1)
			{
				this.resultLevels[0] = (int)this.paragraphEmbeddingLevel;
			}
			for (var j = 1; j < this.initialTypes.Length; j++)
			{
				if (this.resultLevels[j] == -1)
				{
					this.resultLevels[j] = this.resultLevels[j - 1];
				}
			}
			return this.initialTypes.Length;
		}

		/// <summary>
		/// Computes the explicit embedding levels (X1-X8). An override sets bit 0x80
		/// of the level; the previous state is kept on a stack.
		/// </summary>

		private static int[] computeExplicitLevels(byte[] types, int paragraphLevel)
		{
			// Runs over the full type array, explicit codes included. Each entry first gets the
			// embedding in effect before its character, so a PDF keeps the inner level, while an
			// accepted embedding or override is overwritten with the new one.
			var textLength = types.Length;

			var result = new int[textLength];
			// Pushes happen only when the new level is below 62, and each push raises the level,
			// so the stack stays within its 62 slots.
			var embeddingStack = new int[62];

			var stackCounter = 0;
			var overflowRightToLeftCount = 0;
			var overflowEmbeddingCount = 0;
			var currentLevel = paragraphLevel;
			var currentEmbedding = paragraphLevel;

			for (var i = 0; i < textLength; ++i)
			{
				result[i] = currentEmbedding;
				var t = types[i];

				switch (t)
				{
					case LeftToRightEmbedding:
					case LeftToRightOverride:
					case RightToLeftEmbedding:
					case RightToLeftOverride:
						{
							if (overflowEmbeddingCount == 0)
							{
								int newLevel;
								if (t == RightToLeftEmbedding || t == RightToLeftOverride)
								{
									// Next odd level: 0 gives 1, 1 gives 3.
									newLevel = (currentLevel + 1) | 1; // next odd level
								}
								else
								{
									// Next even level: 0 gives 2, 1 gives 2.
									newLevel = (currentLevel + 2) & ~1; // next even level
								}

								if (newLevel < 62)
								{
									embeddingStack[stackCounter] = currentEmbedding;
									stackCounter++;
									currentLevel = newLevel;
									// Overrides carry bit 0x80 on top of the level so
									// resolveExplicitLevels can tell them from embeddings.
									currentEmbedding = (t == LeftToRightOverride || t == RightToLeftOverride)
										? newLevel | 0x80
										: newLevel;
									result[i] = currentEmbedding;
									break;
								}

								// Reached only for LRE or LRO at level 60, whose next even level
								// 62 is too high; these are counted apart from other overflows.
								if (currentLevel == 60)
								{
									overflowRightToLeftCount++;
									break;
								}
							}

							// Any other code that cannot be pushed, and any code while an overflow
							// is open, just bumps the overflow count.
							overflowEmbeddingCount++;
							break;
						}

					case PDF:
						{
							// A PDF first closes an overflowed code, then one counted at level 60
							// unless a level-61 embedding is open above it, and only then pops the
							// stack; a PDF with nothing open changes nothing.
							if (overflowEmbeddingCount > 0)
							{
								overflowEmbeddingCount--;
							}
							else if (overflowRightToLeftCount > 0 && currentLevel != 61)
							{
								overflowRightToLeftCount--;
							}
							else if (stackCounter > 0)
							{
								stackCounter--;
								currentEmbedding = embeddingStack[stackCounter];
								// Strips the override flag so the next level computation uses the
								// plain level.
								currentLevel = currentEmbedding & 0x7f;
							}
							break;
						}

					case ParagraphSeparator:
						{
							// Resets all state; because checkTypes allows B only as the last type,
							// this affects at most the final character.
							stackCounter = 0;
							overflowEmbeddingCount = 0;
							overflowRightToLeftCount = 0;
							currentLevel = paragraphLevel;
							currentEmbedding = paragraphLevel;
							result[i] = paragraphLevel;
							break;
						}
				}
			}
			return result;
		}

		/// <summary>
		/// Resolves the weak types (W1-W7) of a level run.
		/// </summary>

		private void resolveWeakTypes(int start, int limit, int level, byte runClassStart, byte limitClassEnd)
		{
			// Throws if an explicit code or boundary neutral survived compaction.
			assertOnly(start, limit, new[] { LeftToRight, RightToLeft, ArabicLetter, EuropeanNumber, EuropeanSeparator, EuropeanTerminator, ArabicNumber, CommonSeparator, ParagraphSeparator, SegmentSeparator, WhiteSpace, OtherNeutral, NonSpacingMark });

			// W1: a non-spacing mark takes the type of the previous character
			var precedingType = runClassStart;
			// W1 starts from the start-of-run type, so a leading mark becomes L or R, and
			// consecutive marks all take the last non-mark type.
			for (var i = start; i < limit; ++i)
			{
				var t = this.resultTypes[i];
				if (t == NonSpacingMark)
				{
					this.resultTypes[i] = precedingType;
				}
				else
				{
					precedingType = t;
				}
			}

			// W2: a European number after an Arabic letter becomes an Arabic number
			for (var i = start; i < limit; ++i)
			{
				if (this.resultTypes[i] == EuropeanNumber)
				{
					// Searches back only within the run for L, R or AL; when none is found the
					// number stays EN. E.g. AL WS EN gives AN.
					for (var j = i - 1; j >= start; --j)
					{
						var t = this.resultTypes[j];
						if (t == LeftToRight || t == RightToLeft || t == ArabicLetter)
						{
							if (t == ArabicLetter)
							{
								this.resultTypes[i] = ArabicNumber;
							}
							break;
						}
					}
				}
			}

			// W3: Arabic letters become right-to-left
			for (var i = start; i < limit; ++i)
			{
				// Must follow W2, which needs the AL types still present.
				if (this.resultTypes[i] == ArabicLetter)
				{
					this.resultTypes[i] = RightToLeft;
				}
			}

			// W4: a single separator between two numbers of the same kind
			for (var i = start + 1; i < limit - 1; ++i)
			{
				// Only inner positions are checked, so a separator at either edge of the run stays
				// a separator until W6 turns it neutral. E.g. EN CS EN gives EN, AN CS AN gives
				// AN, but AN ES AN is unchanged.
				if (this.resultTypes[i] == EuropeanSeparator || this.resultTypes[i] == CommonSeparator)
				{
					var prevSepType = this.resultTypes[i - 1];
					var succSepType = this.resultTypes[i + 1];
					if (prevSepType == EuropeanNumber && succSepType == EuropeanNumber)
					{
						this.resultTypes[i] = EuropeanNumber;
					}
					else if (this.resultTypes[i] == CommonSeparator && prevSepType == ArabicNumber && succSepType == ArabicNumber)
					{
						this.resultTypes[i] = ArabicNumber;
					}
				}
			}

			// W5: a run of terminators adjacent to a European number
			for (var i = start; i < limit; ++i)
			{
				if (this.resultTypes[i] == EuropeanTerminator)
				{
					var runStart = i;
					var runLimit = findRunLimit(runStart, limit, EuropeanTerminator);

					// The terminator run becomes EN if the type before it, or the start-of-run
					// type, is EN; failing that, it becomes EN if the type after it, or the
					// end-of-run type, is EN. E.g. ET ET EN becomes EN EN EN.
					var t = runStart == start ? runClassStart : this.resultTypes[runStart - 1];
					if (t != EuropeanNumber)
					{
						t = runLimit == limit ? limitClassEnd : this.resultTypes[runLimit];
					}

					if (t == EuropeanNumber)
					{
						setResultTypes(runStart, runLimit, EuropeanNumber);
					}

					i = runLimit;
				}
			}

			// W6: remaining separators and terminators become other neutrals
			for (var i = start; i < limit; ++i)
			{
				// Separators and terminators not absorbed into numbers become ON so the neutral
				// rules handle them.
				var t = this.resultTypes[i];
				if (t == EuropeanSeparator || t == EuropeanTerminator || t == CommonSeparator)
				{
					this.resultTypes[i] = OtherNeutral;
				}
			}

			// W7: a European number after a left-to-right context becomes left-to-right
			for (var i = start; i < limit; ++i)
			{
				if (this.resultTypes[i] == EuropeanNumber)
				{
					// Looks back for the nearest L or R, defaulting to the start-of-run type; EN
					// after L becomes L, while EN after R stays EN.
					var prevStrongType = runClassStart;
					for (var j = i - 1; j >= start; --j)
					{
						var t = this.resultTypes[j];
						if (t == LeftToRight || t == RightToLeft)
						{
							prevStrongType = t;
							break;
						}
					}
					if (prevStrongType == LeftToRight)
					{
						this.resultTypes[i] = LeftToRight;
					}
				}
			}
		}

		/// <summary>
		/// Resolves the neutral types (N1-N2) of a level run.
		/// </summary>

		private void resolveNeutralTypes(int start, int limit, int level, byte runClassStart, byte limitClassEnd)
		{
			// Only L, R, EN, AN and neutrals may remain after the weak rules.
			assertOnly(start, limit, new[] { LeftToRight, RightToLeft, EuropeanNumber, ArabicNumber, ParagraphSeparator, SegmentSeparator, WhiteSpace, OtherNeutral });

			for (var i = start; i < limit; ++i)
			{
				var t = this.resultTypes[i];
				if (t == WhiteSpace || t == OtherNeutral || t == ParagraphSeparator || t == SegmentSeparator)
				{
					var runStart = i;
					var runLimit = findRunLimit(runStart, limit, ParagraphSeparator, SegmentSeparator, WhiteSpace, OtherNeutral);

					// Numbers on either side count as R; at the run edges the start- or end-of-run
					// type, which is L or R, is used instead.
					byte leadingType;
					if (runStart == start)
					{
						leadingType = runClassStart;
					}
					else
					{
						leadingType = this.resultTypes[runStart - 1];
						if (leadingType == ArabicNumber || leadingType == EuropeanNumber)
						{
							leadingType = RightToLeft;
						}
					}

					byte trailingType;
					if (runLimit == limit)
					{
						trailingType = limitClassEnd;
					}
					else
					{
						trailingType = this.resultTypes[runLimit];
						if (trailingType == ArabicNumber || trailingType == EuropeanNumber)
						{
							trailingType = RightToLeft;
						}
					}

					// Matching sides give the neutrals that direction (N1); otherwise they take
					// the run's embedding direction (N2). E.g. at level 0, R WS AN gives R, while
					// L WS R gives L.
					var resolvedType = leadingType == trailingType ? leadingType : typeForLevel(level);

					setResultTypes(runStart, runLimit, resolvedType);

					// The character at runLimit is not neutral, so the loop's increment skipping
					// it loses nothing.
					i = runLimit;
				}
			}
		}

		/// <summary>
		/// Resolves the implicit levels (I1-I2) of a level run.
		/// </summary>

		private void resolveImplicitLevels(int start, int limit, int level)
		{
			// E.g. at level 0, R goes to 1 and EN or AN go to 2; at level 1, L, EN and AN go to 2
			// while R stays at 1.
			assertOnly(start, limit, new[] { LeftToRight, RightToLeft, EuropeanNumber, ArabicNumber });

			if ((level & 1) == 0)
			{
				for (var i = start; i < limit; ++i)
				{
					var t = this.resultTypes[i];
					if (t == LeftToRight)
					{
						// no change
					}
					else if (t == RightToLeft)
					{
						this.resultLevels[i] += 1;
					}
					else
					{
						this.resultLevels[i] += 2;
					}
				}
				return;
			}

			for (var i = start; i < limit; ++i)
			{
				if (this.resultTypes[i] != RightToLeft)
				{
					this.resultLevels[i] += 1;
				}
			}
		}

		/// <summary>
		/// Returns the visual order of the characters for the given line breaks.
		/// </summary>

		public int[] GetReordering(int[] linebreaks)
		{
			// Each break is the exclusive end of a line, checked against the full text length.
			checkLineBreaks(linebreaks, this.textLength);

			// result[k] is the logical index shown at visual position k within the whole text.
			return computeMultilineReordering(GetLevels(linebreaks), linebreaks);
		}

		/// <summary>
		/// Return multiline resolved levels. Paragraph and segment separators
		/// and the whitespace before them or at the end of a line
		/// get the paragraph level.
		/// </summary>

		public int[] GetLevels(int[] linebreaks)
		{
			// Breaks must be strictly increasing and end at the text length; otherwise
			// ArgumentException is thrown.
			checkLineBreaks(linebreaks, this.textLength);

			// Works on a copy so resultLevels keeps the paragraph-wide values for repeated calls.
			var result = (int[])this.resultLevels.Clone();

			for (var i = 0; i < result.Length; i++)
			{
				// initialTypes is used because resultTypes no longer holds the original separators
				// and whitespace.
				var t = this.initialTypes[i];

				if (t == ParagraphSeparator || t == SegmentSeparator)
				{
					result[i] = (int)this.paragraphEmbeddingLevel;
					// The backward scan resets the whole run of whitespace, explicit codes and
					// boundary neutrals before a separator. E.g. base 0 with types [R, WS, S] and
					// levels [1,1,1] gives [1,0,0].
					for (var j = i - 1; j >= 0; --j)
					{
						if (isWhitespace(this.initialTypes[j]))
						{ // reset to base level
							result[j] = (int)this.paragraphEmbeddingLevel;
						}
						else
						{
							break;
						}

					}
				}
			}

			var start = 0;

			for (var i = 0; i < linebreaks.Length; i++)
			{
				var limit = linebreaks[i];

				// Trailing whitespace on each line, explicit codes included, drops to the base
				// level; the scan stops at the first non-whitespace character from the end of the
				// line.
				for (var j = limit - 1; j >= start; j--)
				{
					if (isWhitespace(this.initialTypes[j]))
					{ // reset to base level
						result[j] = (int)this.paragraphEmbeddingLevel;
					}
					else
					{
						break;
					}
				}
				start = limit;
			}

			this.traceAndAssertLineLevels(linebreaks, result);
			return result;
		}

		/// <summary>
		/// Reorders each line on its own and adds the line start back so indices stay global. E.g.
		/// breaks [2,4] with second-line order [1,0] give entries 3 and 2.
		/// </summary>
		private static int[] computeMultilineReordering(int[] levels, int[] linebreaks)
		{
			var result = new int[levels.Length];

			var start = 0;
			for (var i = 0; i < linebreaks.Length; ++i)
			{
				var limit = linebreaks[i];

				var lineLevels = new int[limit - start];
				Array.Copy(levels, start, lineLevels, 0, lineLevels.Length);

				var lineOrder = computeReordering(lineLevels);
				for (var j = 0; j < lineOrder.Length; ++j)
				{
					result[start + j] = lineOrder[j] + start;
				}

				start = limit;
			}

			return result;
		}

		/// <summary>
		/// Reverses, from the highest level down to the lowest odd level, every maximal stretch at
		/// or above the current level. E.g. levels [0,1,1,2,2,0]: level 2 swaps positions 3 and 4,
		/// giving [0,1,2,4,3,5], then level 1 reverses positions 1 to 4, giving [0,3,4,2,1,5].
		/// </summary>
		private static int[] computeReordering(int[] levels)
		{
			var lineLength = levels.Length;

			var result = new int[lineLength];

			for (var i = 0; i < lineLength; ++i)
			{
				result[i] = i;
			}

			var highestLevel = 0;
			var lowestOddLevel = 63;
			for (var i = 0; i < lineLength; ++i)
			{
				var level = levels[i];
				if (level > highestLevel)
				{
					highestLevel = level;
				}
				if (((level & 1) != 0) && level < lowestOddLevel)
				{
					lowestOddLevel = level;
				}
			}

			for (var level = highestLevel; level >= lowestOddLevel; --level)
			{
				for (var i = 0; i < lineLength; ++i)
				{
					if (levels[i] >= level)
					{
						// reverse the run at or above this level
						var start = i;
						var limit = i + 1;
						while (limit < lineLength && levels[limit] >= level)
						{
							++limit;
						}

						for (int j = start, k = limit - 1; j < k; ++j, --k)
						{
							var temp = result[j];
							result[j] = result[k];
							result[k] = temp;
						}

						i = limit;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// After construction this is never Unknown.
		/// </summary>
		public ParagraphEmbeddingLevel GetBaseLevel()
		{
			return this.paragraphEmbeddingLevel;
		}

		/// <summary>
		/// Explicit codes and boundary neutrals count as whitespace here because they are back at
		/// their original positions when line levels are reset.
		/// </summary>
		private static bool isWhitespace(byte t)
		{
			return (
				(t == LeftToRightEmbedding) ||
				(t == LeftToRightOverride) ||
				(t == RightToLeftEmbedding) ||
				(t == RightToLeftOverride) ||
				(t == PDF) ||
				(t == BoundaryNeutral) ||
				(t == WhiteSpace)
			);
		}

		/// <summary>
		/// Even levels map to L and odd levels to R: 2 gives L, 3 gives R.
		/// </summary>
		private static byte typeForLevel(int level)
		{
			return (level & 0x1) == 0 ? LeftToRight : RightToLeft;
		}

		/// <summary>
		/// Returns the first index from index up to limit whose type is outside validSet, or limit
		/// if there is none. E.g. types [ET, ET, EN] from 0 with {ET} give 2.
		/// </summary>
		private int findRunLimit(int index, int limit, params byte[] validSet)
		{
			--index;
			while (++index < limit)
			{
				var t = this.resultTypes[index];
				var found = false;

				for (var i = 0; i < validSet.Length; ++i)
				{
					if (t == validSet[i])
					{
						found = true;
						break;
					}
				}

				if (!found)
				{
					return index;
				}
			}

			return limit;
		}

		private void setResultTypes(int start, int limit, byte type)
		{
			for (var i = start; i < limit; ++i)
			{
				this.resultTypes[i] = type;
			}
		}

		private void setLevels(int start, int limit, int level)
		{
			for (var i = start; i < limit; ++i)
			{
				this.resultLevels[i] = level;
			}
		}

		/// <summary>
		/// Is output idempotent and confirming to the validSet?
		/// </summary>
		private void assertOnly(int start, int limit, byte[] validSet)
		{
			// Checked on every run whether or not a hook is set; a failure throws a plain
			// Exception naming the type and position.
			for (var i = start; i < limit; i++)
			{
				var t = this.resultTypes[i];
				var found = false;

				var j = 0;
				while ((j < validSet.Length) && !found)
				{
					if (t == validSet[j])
					{
						found = true;
					}
					j++;
				}

				if (!found)
				{
					throw new Exception("invalid bidi code " + typenames[this.resultTypes[i]] + " present in assertOnly at position " + i);
				}
			}
		}

		/// <summary>
		/// Checks that the types are in range and that a paragraph separator occurs only at the end.
		/// </summary>
		private static void checkTypes(byte[] types)
		{
			// A null array throws ArgumentException rather than ArgumentNullException, and an
			// empty array passes. B is allowed only as the last type: [L, B] passes, but [B, L]
			// throws at index 0.
			if (types == null)
			{
				throw new ArgumentException("types is null");
			}

			for (var i = 0; i < types.Length; ++i)
			{
				if (types[i] < TYPE_MIN || types[i] > TYPE_MAX)
				{
					throw new ArgumentException("illegal type value at " + i + ": " + types[i]);
				}
			}

			for (var i = 0; i < types.Length - 1; ++i)
			{
				if (types[i] == ParagraphSeparator)
				{
					throw new ArgumentException("B type before end of paragraph at index: " + i);
				}
			}
		}

		/// <summary>
		/// Check that breaks are in the right order!
		/// </summary>

		private static void checkLineBreaks(int[] linebreaks, int textLength)
		{
			// Each break must exceed the one before, so the first must be positive, and the last
			// must equal textLength; an empty break array passes only for empty text. E.g. length
			// 5 accepts [2,5] but not [2,2,5] or [3].
			var prev = 0;

			for (var i = 0; i < linebreaks.Length; i++)
			{
				var next = linebreaks[i];
				if (next <= prev)
				{
					throw new ArgumentException("bad linebreak: " + next + " at index: " + i);
				}
				prev = next;
			}

			if (prev != textLength)
			{
				throw new ArgumentException("last linebreak must be at " + textLength);
			}
		}

		/// <summary>
		/// Static, so it affects every resolver built afterwards; null throws, so this method
		/// cannot turn tracing off.
		/// </summary>
		public static void SetTraceHook(BidiTraceHook hook)
		{
			if (hook == null)
			{
				throw new ArgumentNullException("hook");
			}

			_hook = hook;
		}

		public static BidiTraceHook GetTraceHook()
		{
			return _hook;
		}

		/// <summary>
		/// Passes the live arrays to the hook if one is set and does nothing otherwise.
		/// </summary>
		private void traceAndAssert(int phase, int start, int limit)
		{
			if (_hook != null)
			{
				_hook.display(phase, start, limit, (int)this.paragraphEmbeddingLevel, this.initialTypes, this.embeddings, this.resultTypes, this.resultLevels);
			}
		}

		private void traceAndAssertLineLevels(int[] linebreaks, int[] lineLevels)
		{
			if (_hook != null)
			{
				_hook.displayLineLevels((int)this.paragraphEmbeddingLevel, this.initialTypes, this.embeddings, linebreaks, this.resultLevels, lineLevels);
			}
		}
	}
}
