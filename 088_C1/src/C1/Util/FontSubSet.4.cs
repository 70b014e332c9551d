/*
 * Prepares code points for glyph shaping. It runs the weak, bracket, neutral and implicit-level
 * steps of the Unicode Bidirectional Algorithm on one isolating run sequence, settles a script for
 * each grapheme cluster, builds the linked GlyphInfo chain with its run-start flags, and collects
 * the OpenType lookups a format enables. The methods share parallel arrays indexed by position,
 * with cex as their used length: cej code points, cem bidi classes, cen levels, cel formats, cer
 * flags, cet scripts, ceu script extensions and cev script tags. The script steps pass results on
 * through cet and cev, which BuildGlyphs reads, storing glyphs in cew and their count in cey.
 */
namespace C1.Util
{
    internal partial class FontSubSet
    {
        /// <summary>
        /// Applies the Unicode weak-type rules W1 to W7, bracket pairing N0, neutral rules N1 and
        /// N2, and implicit levels I1 and I2 to the isolating run sequence that begins at start. It
        /// first finds how far the sequence reaches. It then makes one left-to-right pass per group
        /// of rules over cem, changing classes in place, and finally raises levels in cen. Every
        /// later pass only acts on positions for which ay1.d(runMask, ...) holds, and the first
        /// loop calls ay1.e on runMask for exactly the positions it takes into the sequence, so
        /// text nested inside an isolate is left out.
        /// </summary>
        private void ResolveWeakAndNeutralTypes(int start, int end)
        {
            BidiClass[] classes = cem;
            byte[] levels = cen;
            uint[] levelRunMask = ceo;
            int runEnd = end;
            uint[] runMask = cep;
            // Only runMask goes through ay1.c for this run's bounds; levelRunMask is not passed to
            // ay1.c here, but it receives the same ay1.e call as runMask for each position the
            // sequence takes.
            ay1.c(runMask, start, runEnd);
            BidiClass sos = BidiClass.L;
            int level = levels[start];
            // The start-of-sequence type follows rule X10. The higher of this run's level and the
            // level just before it decides, and cfb supplies 1 or 0 when start is 0; an odd result
            // gives R. Example: level 2 before and level 1 here give max 2, which is even, so sos
            // stays L.
            if ((System.Math.Max(start > 0 ? levels[start - 1] : cfb ? (byte)1 : (byte)0, level) & 1) != 0)
            {
                sos = BidiClass.R;
            }
            int last;
            {
                // last is fixed from the caller's end, so the scan never runs past it, even after
                // runEnd is set back to end further down.
                last = runEnd - 1;
                for (int k = start; k <= last; k++)
                {
                    // The first position at a different level ends the sequence; everything from k
                    // onward belongs to another run.
                    if (levels[k] != level)
                    {
                        runEnd = k;
                        break;
                    }
                    // Each position kept in the sequence goes through ay1.e for both masks. A
                    // position at another level never does.
                    ay1.e(runMask, k);
                    ay1.e(levelRunMask, k);
                    BidiClass bidiClass = classes[k];
                    // An isolate initiator followed by deeper text makes the sequence jump over
                    // the isolate. runEnd first becomes the position just after the initiator, so
                    // an unmatched initiator ends the sequence there. Only a PDI back at this
                    // level sets runEnd to end again.
                    if (bidiClass == BidiClass.RLI || bidiClass == BidiClass.LRI || bidiClass == BidiClass.FSI)
                    {
                        if (k < last && levels[k + 1] > level)
                        {
                            runEnd = k + 1;
                            do
                            {
                                // Positions inside the isolate are stepped over without ay1.e.
                                // After the matching PDI, the outer for resumes at the position
                                // that follows it. Example: levels 0 0 1 1 0 with classes L RLI R
                                // R PDI put positions 0, 1 and 4 into the sequence and skip 2 and
                                // 3.
                                ++k;
                                if (classes[k] == BidiClass.PDI && levels[k] == level)
                                {
                                    ay1.e(runMask, k);
                                    ay1.e(levelRunMask, k);
                                    runEnd = end;
                                    break;
                                }
                            } while (k < last);
                        }
                    }
                }
            }
            BidiClass eos = BidiClass.L;
            // eos mirrors sos. It uses the level just after the sequence, or cfb's 1 or 0 when the
            // sequence reaches cex, and takes the higher of that level and this one.
            if ((System.Math.Max(runEnd < cex ? levels[runEnd] : cfb ? (byte)1 : (byte)0, level) & 1) != 0)
            {
                eos = BidiClass.R;
            }
            // W1 and W2 share one pass. previous carries the class of the prior position after W1,
            // so a chain of NSMs all copy the same class.
            BidiClass previous = sos;
            for (int index = start; index < runEnd; index++)
            {
                if (!ay1.d(runMask, index))
                {
                    continue;
                }
                BidiClass current = classes[index];
                if (current == BidiClass.NSM)
                {
                    // W1: an NSM takes the class before it, which is sos at the sequence start, or
                    // ON when that class is an isolate initiator or PDI.
                    switch (previous)
                    {
                        case BidiClass.LRI:
                        case BidiClass.RLI:
                        case BidiClass.FSI:
                        case BidiClass.PDI:
                            current = BidiClass.ON;
                            break;
                        default:
                            current = previous;
                            break;
                    }
                    classes[index] = current;
                }
                // previous is updated before W2 runs, so an EN turned into AN below still counts
                // as EN for an NSM right after it. That NSM then becomes EN and is itself checked
                // by W2.
                previous = current;
                if (current != BidiClass.EN)
                {
                    continue;
                }
                // W2: an EN looks back to the nearest R, L or AL in the sequence and becomes AN
                // only when that is AL. The search stops at start, so with no strong type found
                // the EN keeps its class, which agrees with sos being L or R. Example: AL NSM EN
                // becomes AL AL AN.
                for (int back = index - 1; back >= start; back--)
                {
                    if (ay1.d(runMask, back))
                    {
                        current = classes[back];
                        if (current == BidiClass.R || current == BidiClass.L)
                        {
                            break;
                        }
                        if (current == BidiClass.AL)
                        {
                            classes[index] = BidiClass.AN;
                            break;
                        }
                    }
                }
            }
            // The second pass covers W3 to W6. previous holds each position's class after this
            // pass, so rewrites chain to the right, while the forward checks read classes that
            // this pass has not yet processed.
            previous = sos;
            for (int index = start; index < runEnd; index++)
            {
                if (!ay1.d(runMask, index))
                {
                    continue;
                }
                BidiClass current = classes[index];
                bool changed = false;
                switch (current)
                {
                    case BidiClass.AL:
                        // W3: AL is treated as R from here on.
                        current = BidiClass.R;
                        changed = true;
                        break;
                    case BidiClass.ES:
                        // W4: an ES becomes EN only when EN is before it and the next position of
                        // the sequence is also EN; otherwise W6 makes it ON. Example: EN ES EN
                        // becomes EN EN EN, while EN ES ES EN becomes EN ON ON EN.
                        if (previous == BidiClass.EN)
                        {
                            for (int next = index + 1; next < runEnd; next++)
                            {
                                if (ay1.d(runMask, next))
                                {
                                    if (classes[next] != BidiClass.EN)
                                    {
                                        break;
                                    }
                                    current = BidiClass.EN;
                                    changed = true;
                                    break;
                                }
                            }
                        }
                        if (!changed)
                        {
                            current = BidiClass.ON;
                            changed = true;
                        }
                        break;
                    case BidiClass.CS:
                        // W4 for CS: it takes its neighbours' type only when both sides are EN or
                        // both are AN. EN CS AN falls through to ON.
                        if (previous == BidiClass.EN || previous == BidiClass.AN)
                        {
                            for (int next = index + 1; next < runEnd; next++)
                            {
                                if (ay1.d(runMask, next))
                                {
                                    if (classes[next] != previous)
                                    {
                                        break;
                                    }
                                    current = previous;
                                    changed = true;
                                    break;
                                }
                            }
                        }
                        if (!changed)
                        {
                            current = BidiClass.ON;
                            changed = true;
                        }
                        break;
                    case BidiClass.ET:
                        // W5: an ET next to an EN becomes EN. Looking right, the scan walks across
                        // further ETs to the first other class. Looking left, previous already
                        // holds EN for a preceding EN, or for an ET this pass has just turned into
                        // EN. Example: in ET ET EN, the first ET finds the EN two places on, and
                        // the second ET then sees EN before it.
                        switch (previous)
                        {
                            case BidiClass.EN:
                                current = BidiClass.EN;
                                changed = true;
                                break;
                            default:
                                {
                                    for (int next = index + 1; next < runEnd; next++)
                                    {
                                        if (ay1.d(runMask, next))
                                        {
                                            BidiClass nextClass = classes[next];
                                            if (nextClass == BidiClass.EN)
                                            {
                                                current = BidiClass.EN;
                                                changed = true;
                                            }
                                            if (nextClass != BidiClass.ET)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                    break;
                                }
                        }
                        // W6: an ES, CS or ET that the rules above left unchanged becomes ON.
                        if (!changed)
                        {
                            current = BidiClass.ON;
                            changed = true;
                        }
                        break;
                }
                if (changed)
                {
                    classes[index] = current;
                }
                previous = current;
            }
            // W7: an EN whose nearest strong type on the left is L, counting sos, becomes L.
            // previous only needs to track R and L, because AL no longer occurs after W3.
            previous = sos;
            for (int index = start; index < runEnd; index++)
            {
                if (!ay1.d(runMask, index))
                {
                    continue;
                }
                BidiClass current = classes[index];
                if (current == BidiClass.R || current == BidiClass.L)
                {
                    previous = current;
                }
                else if (current == BidiClass.EN && previous == BidiClass.L)
                {
                    classes[index] = BidiClass.L;
                }
            }
            // N0 works on this sequence's bracket pairs sorted by opening position. This lets each
            // pair's backward search below see the classes already given to the brackets of
            // earlier pairs.
            FindBracketPairs(start, runEnd);
            // embeddingDirection follows the parity of the run's level, with odd giving R;
            // oppositeDirection is the other one. In all of N0, EN and AN count as R.
            BidiClass embeddingDirection = (((level & 1) != 0) ? BidiClass.R : BidiClass.L);
            BidiClass oppositeDirection = (((level & 1) == 0) ? BidiClass.R : BidiClass.L);
            int pairIndex = 0;
            while (pairIndex < cfk.Count)
            {
                FontSubSet.bgb pair = cfk[pairIndex];
                int opening = pair.a;
                int closing = pair.b;
                bool resolved = false;
                bool hasOpposite = false;
                // N0 b: a strong type inside the pair that matches the embedding direction settles
                // both brackets to that direction at once.
                for (int inner = opening + 1; inner < closing; inner++)
                {
                    if (!ay1.d(runMask, inner))
                    {
                        continue;
                    }
                    BidiClass innerClass = classes[inner];
                    if (innerClass == BidiClass.EN || innerClass == BidiClass.AN)
                    {
                        innerClass = BidiClass.R;
                    }
                    if (innerClass == embeddingDirection)
                    {
                        AssignBracketClass(opening, runEnd, embeddingDirection);
                        AssignBracketClass(closing, runEnd, embeddingDirection);
                        resolved = true;
                        break;
                    }
                    if (innerClass == oppositeDirection)
                    {
                        hasOpposite = true;
                    }
                }
                // N0 c: when only the opposite direction occurs inside, the first strong type
                // before the opening bracket decides, searching back to start, and sos decides
                // when none is found. N0 d: a pair with no strong type inside is left unchanged.
                // Example at an even level: R ( R ) gives both brackets R, while L ( R ) gives
                // them L.
                if (!resolved && hasOpposite)
                {
                    for (int before = opening - 1; before >= start; before--)
                    {
                        if (!ay1.d(runMask, before))
                        {
                            continue;
                        }
                        BidiClass beforeClass = classes[before];
                        if (beforeClass == BidiClass.EN || beforeClass == BidiClass.AN)
                        {
                            beforeClass = BidiClass.R;
                        }
                        if (beforeClass == oppositeDirection || beforeClass == embeddingDirection)
                        {
                            AssignBracketClass(opening, runEnd, beforeClass);
                            AssignBracketClass(closing, runEnd, beforeClass);
                            resolved = true;
                            break;
                        }
                    }
                    if (!resolved)
                    {
                        AssignBracketClass(opening, runEnd, sos);
                        AssignBracketClass(closing, runEnd, sos);
                    }
                }
                pairIndex++;
            }
            // N1 and N2: each stretch of neutrals takes the direction shared by the strong types
            // on both sides, with EN and AN counting as R and with sos and eos at the ends. When
            // the two sides differ, the stretch takes the embedding direction.
            previous = sos;
            for (int index = start; index < runEnd; index++)
            {
                if (!ay1.d(runMask, index))
                {
                    continue;
                }
                BidiClass current = classes[index];
                if (current == BidiClass.EN || current == BidiClass.AN)
                {
                    current = BidiClass.R;
                }
                if (current == BidiClass.R || current == BidiClass.L)
                {
                    previous = current;
                    continue;
                }
                bool found = false;
                // The scan finds the next strong type. Every sequence position between index and
                // that type is neutral, because the loop above stops at every strong type. Example
                // at level 0: L ON ON R gives L L L R, and R ON EN gives R R EN.
                for (int next = index + 1; next < runEnd; next++)
                {
                    if (ay1.d(runMask, next))
                    {
                        BidiClass nextClass = classes[next];
                        if (nextClass == BidiClass.EN || nextClass == BidiClass.AN)
                        {
                            nextClass = BidiClass.R;
                        }
                        if (nextClass == BidiClass.R || nextClass == BidiClass.L)
                        {
                            if (nextClass != previous)
                            {
                                previous = embeddingDirection;
                            }
                            for (int neutral = index; neutral < next; neutral++)
                            {
                                if (ay1.d(runMask, neutral))
                                {
                                    classes[neutral] = previous;
                                }
                            }
                            previous = nextClass;
                            found = true;
                            // index jumps to the strong position, and the loop increment then
                            // steps past it, since its class needs no change.
                            index = next;
                            break;
                        }
                    }
                }
                if (!found)
                {
                    // With no strong type to the right, eos stands in as the right side, the fill
                    // runs to runEnd, and the pass ends.
                    if (eos != previous)
                    {
                        previous = embeddingDirection;
                    }
                    for (int neutral = index; neutral < runEnd; neutral++)
                    {
                        if (ay1.d(runMask, neutral))
                        {
                            classes[neutral] = previous;
                        }
                    }
                    break;
                }
            }
            // I1 and I2: at an even level, R rises by one and EN or AN by two; at an odd level, L,
            // EN and AN rise by one. Example: at level 0, R, AN and L become 1, 2 and 0; at level
            // 1, L becomes 2. The new levels are written into cen itself.
            bool isEven = (level & 1) == 0;
            for (int index = start; index < runEnd; index++)
            {
                if (!ay1.d(runMask, index))
                {
                    continue;
                }
                BidiClass current = classes[index];
                if (isEven)
                {
                    if (current == BidiClass.R)
                    {
                        levels[index]++;
                    }
                    else if (current == BidiClass.EN || current == BidiClass.AN)
                    {
                        levels[index] += 2;
                    }
                }
                else if (current == BidiClass.L || current == BidiClass.EN || current == BidiClass.AN)
                {
                    levels[index]++;
                }
            }
        }

        /// <summary>
        /// Gives a bracket its resolved class and spreads that class to the sequence positions
        /// right after it, for as long as bg1.f accepts their code points; the first one it rejects
        /// ends the spread. Positions outside the sequence are passed over without ending it, and
        /// end bounds the scan.
        /// </summary>
        private void AssignBracketClass(int position, int end, BidiClass bidiClass)
        {
            int[] codePoints = cej;
            uint[] runMask = cep;
            BidiClass[] classes = cem;
            classes[position] = bidiClass;
            for (int index = position + 1; index < end; index++)
            {
                if (ay1.d(runMask, index))
                {
                    if (!bg1.f(codePoints[index]))
                    {
                        break;
                    }
                    classes[index] = bidiClass;
                }
            }
        }

        /// <summary>
        /// Pairs the sequence's brackets with a stack, in the manner of rule BD16, and leaves the
        /// pairs in cfk sorted by opening position. A positive result from bg1.c pushes the
        /// position as an opening together with that value, and a negative result tries the
        /// position as a closing; zero is ignored. cfl serves as the stack.
        /// </summary>
        private void FindBracketPairs(int start, int end)
        {
            FontSubSet.bga[] openings = cfl;
            System.Collections.Generic.List<FontSubSet.bgb> list = cfk;
            uint[] runMask = cep;
            int[] codePoints = cej;
            int depth = 0;
            list.Clear();
            for (int i = start; i < end; i++)
            {
                if (!ay1.d(runMask, i))
                {
                    continue;
                }
                int codePoint = codePoints[i];
                int bracketType = bg1.c(codePoint);
                if (bracketType > 0)
                {
                    // With 63 openings pending, the scan stops for good. The pairs found so far
                    // are kept and still sorted, as BD16 stops at a full stack.
                    if (depth == 63)
                    {
                        break;
                    }
                    openings[depth] = new FontSubSet.bga
                    {
                        a = bracketType,
                        b = i
                    };
                    depth++;
                    continue;
                }
                if (bracketType >= 0)
                {
                    continue;
                }
                // A closing searches the stack from the top for an opening whose stored value
                // equals its code point or bg1.d of it. A match records the pair and drops that
                // entry along with all entries above it; no match leaves the stack unchanged.
                // Example: with openings at depths 0, 1 and 2, a closing that matches depth 1 adds
                // one pair and leaves depth at 1, discarding the opening at depth 2.
                for (int level = depth - 1; level >= 0; level--)
                {
                    FontSubSet.bga opening = openings[level];
                    if (opening.a == codePoint || opening.a == bg1.d(codePoint))
                    {
                        list.Add(new FontSubSet.bgb
                        {
                            a = opening.b,
                            b = i
                        });
                        depth = level;
                        break;
                    }
                }
            }
            // Pairs are found in closing order. Sorting them by opening is what lets
            // ResolveWeakAndNeutralTypes handle an outer pair before the pairs nested inside it.
            list.Sort(CompareBracketPairs);
        }

        /// <summary>
        /// Orders pairs by opening position. Both values are non-negative array indices, so the
        /// difference cannot overflow, and no two pairs share an opening because each opening
        /// leaves the stack once it is matched.
        /// </summary>
        private static int CompareBracketPairs(FontSubSet.bgb first, FontSubSet.bgb second)
        {
            return first.a - second.a;
        }

        /// <summary>
        /// Fills cet and ceu from the code point at each of the first cex positions, through bg1.r
        /// and bg1.p. Later steps rewrite cet but read ceu as it is filled here.
        /// </summary>
        private void LoadScriptCodes()
        {
            ScriptCode[] scripts = cet;
            int[] codePoints = cej;
            ScriptExtension[] extensions = ceu;
            int count = cex;
            for (int i = 0; i < count; i++)
            {
                int codePoint = codePoints[i];
                scripts[i] = bg1.r(codePoint);
                extensions[i] = bg1.p(codePoint);
            }
        }

        /// <summary>
        /// Replaces the script of each position whose format names a script tag with the ScriptCode
        /// that TextFormat.a returns for that tag. Positions whose format has Unknown keep the
        /// value already in cet. lastTag and lastCode cache the last conversion, so a stretch of
        /// positions sharing one tag converts it once. Because Unknown is skipped, the first named
        /// tag always misses the cache.
        /// </summary>
        private void ApplyFormatScripts()
        {
            int count = cex;
            FontSubSet.TextFormat[] formats = cel;
            FontSubSet.ScriptTag lastTag = FontSubSet.ScriptTag.Unknown;
            ScriptCode lastCode = ScriptCode.Unknown;
            ScriptCode[] scripts = cet;
            for (int i = 0; i < count; i++)
            {
                FontSubSet.ScriptTag script = formats[i].Script;
                if (script == FontSubSet.ScriptTag.Unknown)
                {
                    continue;
                }
                if (script != lastTag)
                {
                    lastCode = FontSubSet.TextFormat.a(script);
                    lastTag = script;
                }
                scripts[i] = lastCode;
            }
        }

        /// <summary>
        /// Replaces Inherited, Common and Unknown entries in scripts with a concrete script, one
        /// grapheme cluster at a time, and writes the result to every code point of the cluster. It
        /// first picks a fallback: the first concrete script in the text; failing that, one drawn
        /// from the first position with extension candidates; failing that, Latn. hasExplicitScript
        /// records whether the text has any concrete script, and the forward searches below run
        /// only when it does.
        /// </summary>
        private void ResolveCommonScripts(ScriptCode[] scripts, int count)
        {
            FontSubSet.CodePointFlags[] flags = cer;
            ScriptExtension[] extensions = ceu;
            FontSubSet.TextFormat[] formats = cel;
            int index = 0;
            ScriptCode defaultScript = ScriptCode.Unknown;
            // Finds the first concrete script, skipping Inherited and Common. index is reset
            // before the main loop, so where this search stops does not matter.
            for (; index < count; index++)
            {
                ScriptCode script = scripts[index];
                if (script == ScriptCode.Inherited || script == ScriptCode.Common)
                {
                    continue;
                }
                if (script != ScriptCode.Unknown)
                {
                    defaultScript = script;
                    break;
                }
            }
            bool hasExplicitScript = true;
            if (defaultScript == ScriptCode.Unknown)
            {
                hasExplicitScript = false;
                // With no concrete script anywhere, the first position for which bg1.q returns a
                // non-null list chooses the fallback, preferring Hani, then Deva, then the first
                // candidate.
                for (index = 0; index < count; index++)
                {
                    ScriptCode[] candidates = bg1.q(extensions[index]);
                    if (candidates != null)
                    {
                        if (ContainsScript(ScriptCode.Hani, candidates))
                        {
                            defaultScript = ScriptCode.Hani;
                            break;
                        }
                        if (ContainsScript(ScriptCode.Deva, candidates))
                        {
                            defaultScript = ScriptCode.Deva;
                            break;
                        }
                        defaultScript = candidates[0];
                        break;
                    }
                }
                if (defaultScript == ScriptCode.Unknown)
                {
                    defaultScript = ScriptCode.Latn;
                }
            }
            index = 0;
            // Each turn of this loop handles one cluster. index starts at the cluster's first code
            // point, and the inner for at the bottom advances index to the next position flagged
            // GraphemeStart. Position 0 starts a cluster whatever its flags are.
            while (index < count)
            {
                FontSubSet.Language language = formats[index].Language;
                ScriptCode resolved = scripts[index];
                // A position without a concrete script searches in a widening order. It looks
                // first later in its own cluster, then at neighbours joined to it with no break
                // after them and the same language, then at neighbours with the same language
                // only. Backward steps read scripts[index - 1], which the loop has already
                // resolved; forward steps read values not yet resolved and accept only concrete
                // ones.
                if (resolved == ScriptCode.Inherited || resolved == ScriptCode.Common || resolved == ScriptCode.Unknown)
                {
                    bool found = false;
                    if (hasExplicitScript)
                    {
                        // Step one: a concrete script later in the same cluster, up to the next
                        // GraphemeStart.
                        for (int i = index + 1; i < count && (flags[i] & FontSubSet.CodePointFlags.GraphemeStart) == 0; i++)
                        {
                            ScriptCode next = scripts[i];
                            if (next != ScriptCode.Inherited && next != ScriptCode.Common && next != ScriptCode.Unknown)
                            {
                                resolved = next;
                                found = true;
                                break;
                            }
                        }
                    }
                    if (!found)
                    {
                        // Step two: the previous position supplies the script when none of its
                        // BreakAfterMask bits is set and its language matches. Otherwise the scan
                        // goes right, stopping at the first position whose predecessor has such a
                        // bit or whose language differs. Example: a combining-free space right
                        // after a Greek letter that has no break after it takes Greek from that
                        // letter.
                        if (index > 0 && (flags[index - 1] & FontSubSet.CodePointFlags.BreakAfterMask) == 0 && formats[index - 1].Language == language)
                        {
                            resolved = scripts[index - 1];
                            found = true;
                        }
                        else if (hasExplicitScript)
                        {
                            for (int j = index + 1; j < count && (flags[j - 1] & FontSubSet.CodePointFlags.BreakAfterMask) == 0 && formats[j].Language == language; j++)
                            {
                                ScriptCode next = scripts[j];
                                if (next != ScriptCode.Inherited && next != ScriptCode.Common && next != ScriptCode.Unknown)
                                {
                                    resolved = next;
                                    found = true;
                                    break;
                                }
                            }
                        }
                    }
                    if (!found)
                    {
                        // Step three drops the break condition and keeps only the language match,
                        // checking the left neighbour first and then scanning right.
                        if (index > 0 && formats[index - 1].Language == language)
                        {
                            resolved = scripts[index - 1];
                            found = true;
                        }
                        else if (hasExplicitScript)
                        {
                            for (int k = index + 1; k < count && formats[k].Language == language; k++)
                            {
                                ScriptCode next = scripts[k];
                                if (next != ScriptCode.Inherited && next != ScriptCode.Common && next != ScriptCode.Unknown)
                                {
                                    resolved = next;
                                    found = true;
                                    break;
                                }
                            }
                        }
                    }
                    if (!found)
                    {
                        ScriptCode[] candidates = bg1.q(extensions[index]);
                        if (candidates != null)
                        {
                            if (ContainsScript(ScriptCode.Hani, candidates))
                            {
                                defaultScript = ScriptCode.Hani;
                            }
                            else if (ContainsScript(ScriptCode.Deva, candidates))
                            {
                                defaultScript = ScriptCode.Deva;
                            }
                            else
                            {
                                defaultScript = candidates[0];
                            }
                        }
                        else
                        {
                            // Without extension candidates, the position takes the current
                            // defaultScript.
                            resolved = defaultScript;
                        }
                    }
                }
                // The resolved script goes to the cluster's first position and is copied to all
                // its later code points, so no cluster mixes scripts.
                scripts[index] = resolved;
                for (index++; index < count && (flags[index] & FontSubSet.CodePointFlags.GraphemeStart) == 0; index++)
                {
                    scripts[index] = resolved;
                }
            }
        }

        /// <summary>
        /// Linear membership test. Every call here passes a list that bg1.q returned and that was
        /// checked for null.
        /// </summary>
        private static bool ContainsScript(ScriptCode script, ScriptCode[] scripts)
        {
            for (int i = 0; i < scripts.Length; i++)
            {
                if (scripts[i] == script)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Converts each position's ScriptCode in cet into the ScriptTag stored in cev, through
        /// TextFormat.b. The same cez setting is passed for every position.
        /// </summary>
        private void MapScriptTags()
        {
            FontSubSet.ScriptTag[] tags = cev;
            ScriptCode[] scripts = cet;
            int count = cex;
            bool useVersion2Tags = cez;
            for (int i = 0; i < count; i++)
            {
                tags[i] = FontSubSet.TextFormat.b(scripts[i], useVersion2Tags);
            }
        }

        /// <summary>
        /// Writes each format's own script tag over the cev entry and leaves positions whose format
        /// has Unknown unchanged. Running MapScriptTags after this would overwrite these tags.
        /// </summary>
        private void ApplyFormatScriptTags()
        {
            int count = cex;
            FontSubSet.TextFormat[] formats = cel;
            FontSubSet.ScriptTag[] tags = cev;
            for (int i = 0; i < count; i++)
            {
                FontSubSet.ScriptTag script = formats[i].Script;
                if (script != FontSubSet.ScriptTag.Unknown)
                {
                    tags[i] = script;
                }
            }
        }

        /// <summary>
        /// Creates one GlyphInfo per code point and links them into a chain kept in cew, with cey
        /// counting the glyphs made; a code point for which ax returns true is folded into the
        /// glyph before it instead. The flags on each glyph mark where a new run, GSub run or GPos
        /// run begins and where GPos context breaks. These are decided by changes in format,
        /// script, language, bidi level and sideways state, and by forced breaks. Position 0 is
        /// read unconditionally, so cex must be at least 1.
        /// </summary>
        private void BuildGlyphs()
        {
            FontSubSet.TextFormat[] formats = cel;
            int[] codePoints = cej;
            FontSubSet.ScriptTag[] scriptTags = cev;
            byte[] levels = cen;
            FontSubSet.CodePointFlags[] flags = cer;
            int codePoint = codePoints[0];
            FontSubSet.CodePointFlags codePointFlags = flags[0];
            // Tabs and inline objects count as special. They get no language system and no
            // InitGlyph, and every kind of run start separates them from their neighbours.
            bool isSpecial = (codePointFlags & (FontSubSet.CodePointFlags.Tabulation | FontSubSet.CodePointFlags.InlineObject)) != 0;
            FontSubSet.TextFormat textFormat = formats[0];
            FontSubSet.ScriptTag scriptTag = scriptTags[0];
            FontSubSet.bge languageSystem = null;
            if (!isSpecial)
            {
                languageSystem = FindLanguageSystem(textFormat, scriptTag);
            }
            // The first glyph opens every kind of run. t is set here and otherwise only on later
            // glyphs flagged GSubRunStart, each time to the language system current at that point.
            GlyphInfo glyphInfo = new GlyphInfo
            {
                CodePointIndex = 0,
                BidiLevel = levels[0],
                Flags = (GlyphFlags.ClusterStart | GlyphFlags.RunStart | GlyphFlags.GSubRunStart | GlyphFlags.GPosRunStart | GlyphFlags.BreakGPosContext),
                t = languageSystem
            };
            if ((codePointFlags & FontSubSet.CodePointFlags.Tabulation) != 0)
            {
                // A tab uses the glyph of a space but carries IsTab and NoAdvance.
                glyphInfo.GlyphIndex = GetMetrics(' ', cfa).Index;
                glyphInfo.Flags |= GlyphFlags.IsTab | GlyphFlags.NoAdvance;
            }
            byte bidiLevel = glyphInfo.BidiLevel;
            FontSubSet.bgg[] glyphClasses = cdp;
            GlyphInfo joiningGlyph = null;
            bool joinsNext = false;
            if (!isSpecial)
            {
                InitGlyph(glyphClasses, glyphInfo, this, codePoint, ref joiningGlyph, ref joinsNext);
            }
            // mustBreak and sideways describe the code point just handled. mustBreak is read in
            // the next iteration before it is updated, so a forced break after position i - 1
            // starts new runs at the glyph for i.
            bool mustBreak = (codePointFlags & FontSubSet.CodePointFlags.BreakAfterMask) == FontSubSet.CodePointFlags.MustBreak;
            bool sideways = (codePointFlags & FontSubSet.CodePointFlags.SidewaysIfNotTransformed) == FontSubSet.CodePointFlags.Sideways;
            cew[0] = glyphInfo;
            cey = 1;
            for (int i = 1; i < cex; i++)
            {
                codePoint = codePoints[i];
                codePointFlags = flags[i];
                bool wasSpecial = isSpecial;
                isSpecial = (codePointFlags & (FontSubSet.CodePointFlags.Tabulation | FontSubSet.CodePointFlags.InlineObject)) != 0;
                if (!ax(codePoint))
                {
                    // This branch makes a new glyph. A code point that ax accepts goes instead to
                    // the code after it, at the end of the loop body.
                    bool newGSubRun = false;
                    bool newGPosRun = false;
                    bool breakGPosContext = false;
                    bool newRun = false;
                    if (wasSpecial || isSpecial)
                    {
                        // Entering or leaving a special position breaks every run and restarts
                        // format tracking from this position. The language system is looked up
                        // again only when the new position is not special.
                        newGSubRun = true;
                        newGPosRun = true;
                        breakGPosContext = true;
                        newRun = true;
                        textFormat = formats[i];
                        languageSystem = null;
                        if (!isSpecial)
                        {
                            glyphClasses = cdp;
                            scriptTag = scriptTags[i];
                            languageSystem = FindLanguageSystem(textFormat, scriptTag);
                        }
                    }
                    else if ((codePointFlags & FontSubSet.CodePointFlags.GraphemeStart) == 0)
                    {
                        // Later code points of a grapheme cluster take the cluster's format, level
                        // and script tag. As a result no run boundary falls inside a cluster, and
                        // the level comparison below does not fire there.
                        formats[i] = textFormat;
                        levels[i] = bidiLevel;
                        scriptTags[i] = scriptTag;
                    }
                    else
                    {
                        // At a new cluster, changes of format or script decide which runs restart.
                        // A new language system is looked up only when the script, the font object
                        // or the language differs, so a different format object that matches on
                        // all three keeps the current one.
                        FontSubSet.TextFormat nextFormat = formats[i];
                        FontSubSet.ScriptTag nextScriptTag = scriptTags[i];
                        bool sameFormat = object.ReferenceEquals(textFormat, nextFormat);
                        if (!sameFormat || scriptTag != nextScriptTag)
                        {
                            FontSubSet.bge nextLanguageSystem = languageSystem;
                            if (scriptTag != nextScriptTag || !object.ReferenceEquals(textFormat.Font, nextFormat.Font) || textFormat.Language != nextFormat.Language)
                            {
                                nextLanguageSystem = FindLanguageSystem(nextFormat, nextScriptTag);
                            }
                            if (!sameFormat)
                            {
                                // GPos context breaks when the font object, either size, the
                                // transverse offset or the style changes. A change of decorations
                                // or colours, or a LineGap that textFormat.d rejects, only starts
                                // a new run and a new GSub run.
                                breakGPosContext = !object.ReferenceEquals(textFormat.Font, nextFormat.Font) || textFormat.FontSize != nextFormat.FontSize || textFormat.FontSizeInGraphicUnits != nextFormat.FontSizeInGraphicUnits || textFormat.TransverseOffset != nextFormat.TransverseOffset || textFormat.FontStyle != nextFormat.FontStyle;
                                if (textFormat.TextDecorations != nextFormat.TextDecorations || textFormat.ForeColor != nextFormat.ForeColor || textFormat.BackColor != nextFormat.BackColor || !textFormat.d(nextFormat.LineGap))
                                {
                                    newGSubRun = true;
                                    newRun = true;
                                }
                            }
                            // A GPos break restarts all four kinds of run. Without one, a changed
                            // language system starts only a new GSub run, and feature arrays for
                            // which FontFeature.a returns false restart both GSub and GPos runs.
                            if (breakGPosContext)
                            {
                                languageSystem = nextLanguageSystem;
                                newGSubRun = true;
                                newGPosRun = true;
                                newRun = true;
                            }
                            else
                            {
                                if (!object.ReferenceEquals(languageSystem, nextLanguageSystem))
                                {
                                    languageSystem = nextLanguageSystem;
                                    newGSubRun = true;
                                }
                                if (!FontSubSet.FontFeature.a(textFormat.FontFeatures, nextFormat.FontFeatures))
                                {
                                    newGSubRun = true;
                                    newGPosRun = true;
                                }
                            }
                            // glyphClasses is read again from cdp whenever the format or script
                            // tag changes.
                            textFormat = nextFormat;
                            glyphClasses = cdp;
                            scriptTag = nextScriptTag;
                        }
                        // A mandatory break after the previous code point restarts every kind of
                        // run at this cluster.
                        if (mustBreak)
                        {
                            newGSubRun = true;
                            newGPosRun = true;
                            breakGPosContext = true;
                            newRun = true;
                        }
                    }
                    // Each new glyph starts with ClusterStart alone; run-start flags are added
                    // below according to the booleans gathered above.
                    GlyphInfo nextGlyph = new GlyphInfo
                    {
                        CodePointIndex = i,
                        BidiLevel = levels[i],
                        Flags = GlyphFlags.ClusterStart
                    };
                    if ((codePointFlags & FontSubSet.CodePointFlags.Tabulation) != 0)
                    {
                        nextGlyph.GlyphIndex = GetMetrics(' ', false).Index;
                        nextGlyph.Flags |= GlyphFlags.IsTab | GlyphFlags.NoAdvance;
                    }
                    mustBreak = (codePointFlags & FontSubSet.CodePointFlags.BreakAfterMask) == FontSubSet.CodePointFlags.MustBreak;
                    bool nextSideways = (codePointFlags & FontSubSet.CodePointFlags.SidewaysIfNotTransformed) == FontSubSet.CodePointFlags.Sideways;
                    // Switching between sideways and upright code points only starts a new GSub
                    // run.
                    if (sideways != nextSideways)
                    {
                        sideways = nextSideways;
                        newGSubRun = true;
                    }
                    // A change in bidi level restarts every kind of run. Inside a cluster the
                    // levels were just made equal, so this fires only between clusters or around
                    // special positions.
                    if (bidiLevel != nextGlyph.BidiLevel)
                    {
                        bidiLevel = nextGlyph.BidiLevel;
                        newGSubRun = (newGPosRun = (breakGPosContext = (newRun = true)));
                    }
                    // InitGlyph returns true for a glyph of mark class. Unless a new GSub run
                    // starts here, v is set to the previous glyph, or to that glyph's own v when
                    // it reports MarkClass, so a row of marks within one GSub run all share the v
                    // of the first.
                    if (!isSpecial && InitGlyph(glyphClasses, nextGlyph, this, codePoint, ref joiningGlyph, ref joinsNext) && !newGSubRun)
                    {
                        nextGlyph.v = ((!glyphInfo.MarkClass) ? glyphInfo : glyphInfo.v);
                    }
                    if (newGSubRun)
                    {
                        nextGlyph.Flags |= GlyphFlags.GSubRunStart;
                        // Only a glyph that opens a GSub run gets t, the language system current
                        // at that point, which is null right after a special position.
                        nextGlyph.t = languageSystem;
                    }
                    if (newGPosRun)
                    {
                        nextGlyph.Flags |= GlyphFlags.GPosRunStart;
                    }
                    if (breakGPosContext)
                    {
                        nextGlyph.Flags |= GlyphFlags.BreakGPosContext;
                    }
                    if (newRun)
                    {
                        nextGlyph.Flags |= GlyphFlags.RunStart;
                    }
                    // Glyphs are linked both ways in position order, and cew[i] lets each position
                    // reach its glyph directly.
                    cew[i] = nextGlyph;
                    glyphInfo.NextGlyph = nextGlyph;
                    nextGlyph.PrevGlyph = glyphInfo;
                    glyphInfo = nextGlyph;
                    cey++;
                    continue;
                }
                // A code point accepted by ax joins the current glyph: the glyph counts one extra
                // code point, cew[i] points to that same glyph, and the position copies the
                // format, level and script tag in force. A glyph can take only one such code
                // point, so two accepted code points in a row throw on the second.
                if (glyphInfo.ExtraCodePointCount > 0)
                {
                    throw new System.FormatException("Repeated variation selector");
                }
                glyphInfo.ExtraCodePointCount = 1;
                cew[i] = glyphInfo;
                formats[i] = textFormat;
                levels[i] = bidiLevel;
                scriptTags[i] = scriptTag;
            }
        }

        /// <summary>
        /// Picks the language system for a format and script tag from the script list in cdv. Only
        /// the first entry is checked for DFLT; when it is DFLT, it is kept as the fallback and
        /// left out of the search, and the first later entry with an equal tag wins. In the chosen
        /// script, the entry of e whose c equals the format's Language is returned, or script.d
        /// when none matches. The result is null when no entry matches and no DFLT entry leads the
        /// list, or when cdv is null or empty.
        /// </summary>
        private FontSubSet.bge FindLanguageSystem(FontSubSet.TextFormat format, FontSubSet.ScriptTag scriptTag)
        {
            FontSubSet.bgf script = null;
            FontSubSet.bgf defaultScript = null;
            FontSubSet.bgf[] scripts = cdv;
            if (scripts != null && scripts.Length != 0)
            {
                int index = 0;
                if (scripts[0].c == FontSubSet.ScriptTag.DFLT)
                {
                    defaultScript = scripts[0];
                    index = 1;
                }
                while (true)
                {
                    if (index < scripts.Length)
                    {
                        FontSubSet.bgf candidate = scripts[index];
                        if (candidate.c == scriptTag)
                        {
                            script = candidate;
                            break;
                        }
                        index++;
                        continue;
                    }
                    break;
                }
            }
            if (script == null)
            {
                if (defaultScript == null)
                {
                    return null;
                }
                script = defaultScript;
            }
            FontSubSet.Language language = format.Language;
            FontSubSet.bge languageSystem = null;
            for (int i = 0; i < script.e.Length; i++)
            {
                FontSubSet.bge candidate = script.e[i];
                if (candidate.c == language)
                {
                    languageSystem = candidate;
                    break;
                }
            }
            return languageSystem ?? script.d;
        }

        /// <summary>
        /// Sets a new glyph's kerning and joining flags, its glyph index and its glyph class, and
        /// carries joining state from glyph to glyph through the two ref parameters. Both ref
        /// values are replaced on every call: joining type T passes them on unchanged, and any case
        /// not handled below clears them. Returns true when the glyph is of mark class.
        /// </summary>
        private static bool InitGlyph(FontSubSet.bgg[] glyphClasses, GlyphInfo glyph, FontSubSet font, int codePoint, ref GlyphInfo joiningGlyph, ref bool joinsNext)
        {
            GlyphInfo nextJoiningGlyph = null;
            bool nextJoins = false;
            if ((glyph.BidiLevel & 1u) != 0)
            {
                // At an odd level, a nonzero result from bg1.e replaces the code point. The
                // replacement is then used for the class, the joining type and the glyph index
                // that follow.
                int mirrored = bg1.e(codePoint);
                if (mirrored != 0)
                {
                    codePoint = mirrored;
                }
                BidiClass bidiClass = bg1.g(codePoint);
                if (bidiClass == BidiClass.AN || bidiClass == BidiClass.EN || bidiClass == BidiClass.L)
                {
                    // Left-to-right and number characters inside right-to-left text get NoKerning,
                    // and they end any joining state.
                    glyph.Flags |= GlyphFlags.NoKerning;
                }
                else
                {
                    // Joining follows the Unicode joining types. A glyph that joins on its left
                    // marks the stored joining glyph with XL, and it takes XR itself when
                    // joinsNext is set. Example: in two dual-joining letters D D, the first stores
                    // itself with joinsNext true, and the second gives it XL and takes XR. C lets
                    // the next glyph take XR but stores no glyph to receive XL.
                    switch (bg1.j(codePoint))
                    {
                        case JoiningType.C:
                            if (joiningGlyph != null)
                            {
                                joiningGlyph.Flags |= GlyphFlags.XL;
                            }
                            nextJoins = true;
                            break;
                        case JoiningType.D:
                            if (joiningGlyph != null)
                            {
                                joiningGlyph.Flags |= GlyphFlags.XL;
                            }
                            if (joinsNext)
                            {
                                glyph.Flags |= GlyphFlags.XR;
                            }
                            nextJoiningGlyph = glyph;
                            nextJoins = true;
                            break;
                        case JoiningType.L:
                            nextJoiningGlyph = glyph;
                            nextJoins = true;
                            break;
                        case JoiningType.R:
                            if (joiningGlyph != null)
                            {
                                joiningGlyph.Flags |= GlyphFlags.XL;
                            }
                            if (joinsNext)
                            {
                                glyph.Flags |= GlyphFlags.XR;
                            }
                            break;
                        case JoiningType.T:
                            // T keeps both values, so transparent marks between two joining
                            // letters do not interrupt their joining.
                            nextJoiningGlyph = joiningGlyph;
                            nextJoins = joinsNext;
                            break;
                    }
                }
            }
            else
            {
                // At an even level only AL and R code points get NoKerning, and the joining state
                // is cleared whatever the class.
                BidiClass bidiClass = bg1.g(codePoint);
                if (bidiClass == BidiClass.AL || bidiClass == BidiClass.R)
                {
                    glyph.Flags |= GlyphFlags.NoKerning;
                }
            }
            joiningGlyph = nextJoiningGlyph;
            joinsNext = nextJoins;
            ushort index;
            // A code point that bg1.h accepts uses the space glyph and gets NoAdvance.
            if (bg1.h(codePoint))
            {
                glyph.Flags |= GlyphFlags.NoAdvance;
                index = font.GetMetrics(' ', false).Index;
            }
            else
            {
                index = font.GetMetrics((char)codePoint, false).Index;
            }
            glyph.GlyphIndex = index;
            return SetGlyphClass(glyphClasses, glyph);
        }

        /// <summary>
        /// Looks up the glyph's class in glyphClasses by glyph index and sets BaseClass,
        /// LigatureClass or MarkClass. Before the lookup, the MarkClass bits are cleared;
        /// ShouldProcessGlyph switches on that same mask. With a null table the flags are left as
        /// they were. Returns true only for mark class, which BuildGlyphs uses to decide on v.
        /// </summary>
        private static bool SetGlyphClass(FontSubSet.bgg[] glyphClasses, GlyphInfo glyph)
        {
            if (glyphClasses != null)
            {
                glyph.Flags &= ~GlyphFlags.MarkClass;
                switch (glyphClasses[glyph.GlyphIndex])
                {
                    case FontSubSet.bgg.b:
                        glyph.Flags |= GlyphFlags.BaseClass;
                        break;
                    case FontSubSet.bgg.c:
                        glyph.Flags |= GlyphFlags.LigatureClass;
                        break;
                    case FontSubSet.bgg.d:
                        glyph.Flags |= GlyphFlags.MarkClass;
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Decides from the glyph's class bits whether a lookup applies to it. A base glyph is
        /// skipped when lookup.h is set, a ligature when lookup.i is set, and a mark when lookup.j
        /// is set. Any other value of those bits always lets the glyph through.
        /// </summary>
        private bool ShouldProcessGlyph(GlyphInfo glyph, FontSubSet.bgt lookup)
        {
            switch (glyph.Flags & GlyphFlags.MarkClass)
            {
                case GlyphFlags.BaseClass:
                    return !lookup.h;
                case GlyphFlags.LigatureClass:
                    return !lookup.i;
                case GlyphFlags.MarkClass:
                    if (lookup.j)
                    {
                        return false;
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// Gathers the lookup indices of every feature that the language system lists and that is
        /// enabled for this format. It returns them as a set, or null when no enabled feature
        /// contributes a lookup. A fixed set of shaping features is on by default, and vertical
        /// features, the feature at languageSystem.d and the format's FontFeatures then adjust it.
        /// languageSystem must not be null. cfm to cfq are refilled on every call, and alternates
        /// stays null unless some feature value falls outside -1 to 1.
        /// </summary>
        private System.Collections.Generic.HashSet<int> CollectLookups(FontSubSet.TextFormat format, FontSubSet.bge languageSystem, bool ignoreVertical, out System.Collections.Generic.Dictionary<int, int> alternates)
        {
            alternates = null;
            cfm.Clear();
            cfn.Clear();
            cfo.Clear();
            cfp.Clear();
            cfq.Clear();
            ushort[] featureIndices = languageSystem.e;
            FontSubSet.FeatureTable[] features = cdw;
            System.Collections.Generic.HashSet<FontSubSet.FeatureTag> enabledTags = new System.Collections.Generic.HashSet<FontSubSet.FeatureTag>
            {
                FontSubSet.FeatureTag.abvf,
                FontSubSet.FeatureTag.abvs,
                FontSubSet.FeatureTag.blws,
                FontSubSet.FeatureTag.calt,
                FontSubSet.FeatureTag.ccmp,
                FontSubSet.FeatureTag.clig,
                FontSubSet.FeatureTag.fin2,
                FontSubSet.FeatureTag.fin3,
                FontSubSet.FeatureTag.fina,
                FontSubSet.FeatureTag.init,
                FontSubSet.FeatureTag.isol,
                FontSubSet.FeatureTag.haln,
                FontSubSet.FeatureTag.liga,
                FontSubSet.FeatureTag.ljmo,
                FontSubSet.FeatureTag.locl,
                FontSubSet.FeatureTag.med2,
                FontSubSet.FeatureTag.medi,
                FontSubSet.FeatureTag.mset,
                FontSubSet.FeatureTag.pres,
                FontSubSet.FeatureTag.psts,
                FontSubSet.FeatureTag.rclt,
                FontSubSet.FeatureTag.rlig,
                FontSubSet.FeatureTag.stch,
                FontSubSet.FeatureTag.tjmo,
                FontSubSet.FeatureTag.vjmo
            };
            // With cfa set and ignoreVertical false, vrt2 alone is enabled when the language
            // system lists it; otherwise vert and vrtr are enabled.
            if (cfa && !ignoreVertical)
            {
                bool hasVrt2 = false;
                for (int i = 0; i < featureIndices.Length; i++)
                {
                    if (features[featureIndices[i]].Tag == FontSubSet.FeatureTag.vrt2)
                    {
                        hasVrt2 = true;
                        break;
                    }
                }
                if (hasVrt2)
                {
                    enabledTags.Add(FontSubSet.FeatureTag.vrt2);
                }
                else
                {
                    enabledTags.Add(FontSubSet.FeatureTag.vert);
                    enabledTags.Add(FontSubSet.FeatureTag.vrtr);
                }
            }
            // A non-negative languageSystem.d indexes one more feature in cdw, whose tag is always
            // enabled.
            if (languageSystem.d >= 0)
            {
                enabledTags.Add(features[languageSystem.d].Tag);
            }
            // Format features apply in order, so a later entry for a tag overrides an earlier one.
            // Disabling removes the tag, and enabling adds it even when it is not among the
            // defaults. Null entries are ignored.
            FontSubSet.FontFeature[] fontFeatures = format.FontFeatures;
            if (fontFeatures != null)
            {
                for (int j = 0; j < fontFeatures.Length; j++)
                {
                    FontSubSet.FontFeature fontFeature = fontFeatures[j];
                    if (fontFeature == null)
                    {
                        continue;
                    }
                    if (!fontFeature.Enabled)
                    {
                        enabledTags.Remove(fontFeature.FeatureTag);
                        continue;
                    }
                    enabledTags.Add(fontFeature.FeatureTag);
                    int value = fontFeature.c;
                    // A value below -1 or above 1 maps every lookup of the first matching feature
                    // in the language system to that value in alternates. A value from -1 to 1
                    // removes those entries again, which matters only once alternates exists.
                    // Example: a feature enabled with 3 and later again with 1 leaves no
                    // alternates for its lookups.
                    if (alternates != null || value < -1 || value > 1)
                    {
                        for (int k = 0; k < featureIndices.Length; k++)
                        {
                            FontSubSet.FeatureTable featureTable = features[featureIndices[k]];
                            if (featureTable.Tag != fontFeature.FeatureTag)
                            {
                                continue;
                            }
                            ushort[] lookupIndices = featureTable.LookupIndices;
                            if (value < -1 || value > 1)
                            {
                                if (alternates == null)
                                {
                                    alternates = new System.Collections.Generic.Dictionary<int, int>();
                                }
                                for (int l = 0; l < lookupIndices.Length; l++)
                                {
                                    alternates[lookupIndices[l]] = value;
                                }
                            }
                            else
                            {
                                for (int m = 0; m < lookupIndices.Length; m++)
                                {
                                    alternates.Remove(lookupIndices[m]);
                                }
                            }
                            break;
                        }
                    }
                }
            }
            System.Collections.Generic.HashSet<int> lookups = new System.Collections.Generic.HashSet<int>();
            bool hasLookups = false;
            // Features are taken in the language system's order, and a feature index past the end
            // of cdw is skipped.
            for (int n = 0; n < featureIndices.Length; n++)
            {
                ushort featureIndex = featureIndices[n];
                if (features.Length <= featureIndex)
                {
                    continue;
                }
                FontSubSet.FeatureTable featureTable = features[featureIndex];
                FontSubSet.FeatureTag tag = featureTable.Tag;
                if (!enabledTags.Contains(tag))
                {
                    continue;
                }
                bool isVertical = false;
                // cfm receives the lookups of the first vert feature that has any, since a later
                // vert sees cfm non-empty and is not recorded. Any vrt2 feature clears cfm and
                // records its own lookups instead.
                if ((tag == FontSubSet.FeatureTag.vert && cfm.Count == 0) || tag == FontSubSet.FeatureTag.vrt2)
                {
                    cfm.Clear();
                    isVertical = true;
                }
                bool isMedial = tag == FontSubSet.FeatureTag.medi;
                bool isFinal = tag == FontSubSet.FeatureTag.fina;
                bool isInitial = tag == FontSubSet.FeatureTag.init;
                bool isIsolated = tag == FontSubSet.FeatureTag.isol;
                ushort[] lookupIndices = featureTable.LookupIndices;
                // The set merges lookups from all enabled features, so a lookup shared by two
                // features appears once. cfn, cfo, cfp and cfq record which lookups came from
                // medi, fina, init and isol.
                foreach (int item in lookupIndices)
                {
                    lookups.Add(item);
                    if (isVertical)
                    {
                        cfm.Add(item);
                    }
                    if (isMedial)
                    {
                        cfn.Add(item);
                    }
                    if (isFinal)
                    {
                        cfo.Add(item);
                    }
                    if (isInitial)
                    {
                        cfp.Add(item);
                    }
                    if (isIsolated)
                    {
                        cfq.Add(item);
                    }
                    hasLookups = true;
                }
            }
            // hasLookups turns true at the first lookup index added, so enabled features whose
            // lookup lists are all empty yield null.
            return hasLookups ? lookups : null;
        }
    }
}
