/*
 * Applies OpenType GSUB substitution lookups to a doubly linked list of GlyphInfo nodes, one run
 * at a time, where a run begins at a node with GSubRunStart set. ApplyGSUBLookups asks
 * CollectLookupsInfo which lookups apply to each run and applies them in lookup-list order.
 * Reverse chaining lookups walk backward through ProcessReverse; all others go forward through
 * ProcessNonReverse, which dispatches to one handler per lookup type. Each handler edits glyph
 * indexes or relinks the list in place, reruns the cdp positioning lookups on changed glyphs and
 * returns the node where the forward scan resumes. The handlers share the cfr to cfv flags set per
 * lookup, the cey counter and the cew array that maps code-point indexes to nodes, while
 * FindSubRuleSet resolves a script tag and a format's language to a LanguageInfo from cdy.
 */
using System.Collections.Generic;

namespace C1.Util
{
    internal partial class FontSubSet
    {
        /// <summary>
        /// Walks the glyph list run by run. Each selected lookup is applied to the whole run before
        /// the next lookup starts, so a later lookup sees the output of an earlier one. A run whose
        /// first node has no t value passes through unchanged.
        /// </summary>
        private void ApplyGSUBLookups()
        {
            // The list is entered through the node stored for code point 0, and from there only
            // NextGlyph links are followed.
            GlyphInfo g = cew[0];
            while (g != null)
            {
                // st ends as the run's last node and lp as the first node of the next run, or null
                // at the end of the list; the reverse pass starts at st and the forward pass stops
                // at lp.
                GlyphInfo st = g;
                GlyphInfo lp = g.NextGlyph;
                while (lp != null && !lp.GSubRunStart)
                {
                    st = lp;
                    lp = lp.NextGlyph;
                }
                // The run's LanguageInfo comes from its first node, and the format and code-point
                // flags used to pick lookups come from that node's code point.
                LanguageInfo scr = g.t;
                if (scr != null)
                {
                    int cpx = g.CodePointIndex;
                    TextFormat tf = cel[cpx];
                    // upd is true only when the code point's flags, masked with
                    // SidewaysIfNotTransformed, equal Sideways exactly; together with the format
                    // it steers which lookups CollectLookupsInfo returns.
                    bool upd = (cer[cpx] & CodePointFlags.SidewaysIfNotTransformed) == CodePointFlags.Sideways;
                    Dictionary<int, int> comp;
                    // hs holds indexes into cdx of the lookups to apply, and comp may map some of
                    // those indexes to a count passed on as compCnt. A null set means the run gets
                    // no substitution at all.
                    HashSet<int> hs = CollectLookupsInfo(tf, scr, upd, out comp);
                    if (hs != null)
                    {
                        List<Lookup> lps = cdx;
                        // Iterating cdx by index, rather than iterating hs, keeps the lookups in
                        // lookup-list order whatever order the set stores them in.
                        for (int i = 0; i < lps.Count; i++)
                        {
                            if (hs.Contains(i))
                            {
                                Lookup lup = lps[i];
                                // Reverse chaining lookups go from the run's last node toward its
                                // first, so each match sees nodes to its right that were already
                                // substituted.
                                if (lup.LkType == LookupType.ReverseChainingContextualSubst)
                                {
                                    // rv starts at the run's last node; a matching node is
                                    // replaced in place and the walk then moves one node to the
                                    // left.
                                    GlyphInfo rv = st;
                                    do
                                    {
                                        if (DoLookup(rv, lup))
                                        {
                                            rv = ProcessReverse(rv, lup);
                                        }
                                        // The walk ends after handling the node that starts the
                                        // run, so it never steps into the previous run.
                                        rv = rv.GSubRunStart ? null : rv.PrevGlyph;
                                    } while (rv != null);
                                }
                                else
                                {
                                    // These five flags are fields read by ProcessNonReverse and
                                    // DoSingleSubst, so they must be set for lookup i before its
                                    // forward pass begins. Nested lookups run from a contextual
                                    // rule see the values of the outer lookup.
                                    cfr = cfm.Contains(i);
                                    cfs = cfn.Contains(i);
                                    cft = cfo.Contains(i);
                                    cfu = cfp.Contains(i);
                                    cfv = cfq.Contains(i);
                                    // compCnt stays 1 when comp is null or has no entry for this
                                    // lookup, which makes DoAlternateSubst pick the first
                                    // alternate.
                                    int compCnt = 1;
                                    if (comp != null && comp.TryGetValue(i, out int ccnt))
                                    {
                                        compCnt = ccnt;
                                    }
                                    // The forward pass starts at the run's first node and lets
                                    // each handler decide how far to jump.
                                    GlyphInfo inp = g;
                                    // Each call returns the node to resume at, which can lie
                                    // several nodes ahead after a ligature or contextual match;
                                    // the loop stops only when a returned node is exactly lp.
                                    do
                                    {
                                        inp = ProcessNonReverse(inp, lup, compCnt);
                                    } while (inp != lp);
                                }
                            }
                        }
                    }
                }
                g = lp;
            }
        }

        /// <summary>
        /// Applies one non-reverse lookup at a single node and returns the node where the scan
        /// continues. Nodes that DoLookup rejects, and nodes whose XM flag bits are excluded under
        /// the current cfs to cfv settings, are stepped over unchanged.
        /// </summary>
        private GlyphInfo ProcessNonReverse(GlyphInfo inp, Lookup lup, int compCnt)
        {
            // A node DoLookup rejects is not a target for this lookup, so the scan just moves past
            // it.
            if (!DoLookup(inp, lup))
            {
                return inp.NextGlyph;
            }
            // Each of the four cases below is exempt from exactly one flag: None from cfv, XR from
            // cft, XL from cfu and XM from cfs. With none of these flags set, all four cases are
            // processed. With only cft set, of these four cases only XR is processed, and with two
            // or more set, none of the four is.
            switch (inp.Flags & GlyphFlags.XM)
            {
                case GlyphFlags.None:
                    if (cft || cfu || cfs)
                    {
                        return inp.NextGlyph;
                    }
                    break;
                case GlyphFlags.XR:
                    if (cfv || cfu || cfs)
                    {
                        return inp.NextGlyph;
                    }
                    break;
                case GlyphFlags.XL:
                    if (cft || cfv || cfs)
                    {
                        return inp.NextGlyph;
                    }
                    break;
                case GlyphFlags.XM:
                    if (cft || cfv || cfu)
                    {
                        return inp.NextGlyph;
                    }
                    break;
            }
            // Each handler returns the resume node, and unknown lookup types advance by one node.
            // A reverse lookup reached here as the nested lookup of a contextual rule returns the
            // node itself.
            switch (lup.LkType)
            {
                case LookupType.SingleSubst:
                    inp = DoSingleSubst(inp, lup);
                    break;
                case LookupType.MultipleSubst:
                    inp = DoMultipleSubst(inp, lup);
                    break;
                case LookupType.AlternateSubst:
                    inp = DoAlternateSubst(inp, lup, compCnt);
                    break;
                case LookupType.LigatureSubst:
                    inp = DoLigatureSubst(inp, lup);
                    break;
                case LookupType.ContextualSubst:
                    inp = DoContextualSubst(inp, lup, compCnt);
                    break;
                case LookupType.ChainingContextualSubst:
                    inp = DoChainingContextualSubst(inp, lup, compCnt);
                    break;
                case LookupType.ReverseChainingContextualSubst:
                    inp = ProcessReverse(inp, lup);
                    break;
                default:
                    inp = inp.NextGlyph;
                    break;
            }
            return inp;
        }

        /// <summary>
        /// Replaces the glyph index using the first subtable whose coverage holds it and reruns the
        /// cdp lookups after a change. It always returns the following node, so a single
        /// substitution never makes the scan revisit the glyph.
        /// </summary>
        private GlyphInfo DoSingleSubst(GlyphInfo inp, Lookup lup)
        {
            ushort oldgi = inp.GlyphIndex;
            bool fnd = false;
            for (int i = 0; i < lup.SubTables.Count; i++)
            {
                SubTable stb = lup.SubTables[i];
                // Format 1 adds a delta, and the sum is cast to ushort, so it wraps modulo 65536:
                // glyph 10 with a delta of -12 becomes 65534.
                if (stb.Format == 1)
                {
                    SingleSubstWithDelta sswd = (SingleSubstWithDelta)stb;
                    if (!sswd.CvgTbl.Contains(oldgi)) continue;
                    inp.GlyphIndex = (ushort)(oldgi + sswd.Delta);
                    fnd = true;
                    break;
                }
                // Format 2 maps the coverage position straight to the replacement, so a glyph at
                // coverage index 3 becomes GlyphArray[3].
                if (stb.Format == 2)
                {
                    SingleSubstWithConsecutiveGlyphs sswcg = (SingleSubstWithConsecutiveGlyphs)stb;
                    int x = sswcg.CvgTbl.IndexOf(oldgi);
                    if (x >= 0)
                    {
                        inp.GlyphIndex = sswcg.GlyphArray[x];
                        fnd = true;
                        break;
                    }
                }
            }
            if (fnd)
            {
                ApplyGPOSLookups(cdp, inp);
                // With cfr set, UprightIfTransformed is cleared on the code point that begins the
                // substituted glyph's grapheme.
                if (cfr)
                {
                    int i = inp.CodePointIndex;
                    CodePointFlags[] cpfs = cer;
                    GlyphInfo[] gis = cew;
                    // Steps back from the glyph's code point until index 0, or until a code point
                    // has GraphemeStart set and its node in cew does not start at an earlier code
                    // point. From 7, with GraphemeStart only at 5 and cew[5] starting at 5, the
                    // loop stops at 5.
                    for (;
                        i > 0 && ((cpfs[i] & CodePointFlags.GraphemeStart) == 0 || gis[i].CodePointIndex < i);
                        i--)
                    {
                    }
                    CodePointFlags fg = cpfs[i];
                    if ((fg & CodePointFlags.UprightIfTransformed) != 0)
                    {
                        fg &= ~CodePointFlags.UprightIfTransformed;
                        cpfs[i] = fg;
                    }
                }
            }
            return inp.NextGlyph;
        }

        /// <summary>
        /// Expands one glyph into the sequence from the first covering MultipleSubst subtable with
        /// a non-empty list. The node keeps the first replacement, and new nodes for the rest are
        /// linked in after it. The return value is the node that followed the glyph before the
        /// change.
        /// </summary>
        private GlyphInfo DoMultipleSubst(GlyphInfo inp, Lookup lup)
        {
            GlyphInfo ret = inp.NextGlyph;
            for (int i = 0; i < lup.SubTables.Count; i++)
            {
                MultipleSubst ms = lup.SubTables[i] as MultipleSubst;
                if (ms != null)
                {
                    int x = ms.CvgTbl.IndexOf(inp.GlyphIndex);
                    if (x >= 0)
                    {
                        ushort[] glst = ms.GlyphArrays[x];
                        int cnt = glst.Length;
                        // An empty replacement list leaves the glyph alone, and the search
                        // continues with the next subtable.
                        if (cnt > 0)
                        {
                            ushort oldgi = inp.GlyphIndex;
                            // XR and XL are cleared, then set again only on nodes for which
                            // ApplyGPOSLookups returns false. Say the original has XR only and two
                            // such nodes come out: both get XR and XL, and then the last one, held
                            // in frst, loses XR at the end. With XL only, the first such node gets
                            // XL and later ones get XR and XL.
                            bool rev = (inp.Flags & GlyphFlags.XR) != 0;
                            bool left = (inp.Flags & GlyphFlags.XL) != 0;
                            inp.Flags &= ~GlyphFlags.XM;
                            GlyphInfo frst = null;
                            GPOSLookup[] plist = cdp;
                            // The original node keeps the first replacement glyph, so its links,
                            // code point and bidi level stay as they were.
                            inp.GlyphIndex = glst[0];
                            if (!ApplyGPOSLookups(plist, inp))
                            {
                                frst = inp;
                                if (rev) inp.Flags |= GlyphFlags.XR;
                                if ((left || rev))
                                {
                                    inp.Flags |= GlyphFlags.XL;
                                    rev = true;
                                }
                            }
                            GlyphInfo curr = inp;
                            // When inp.v is null, the nodes right after it whose w equals the old
                            // glyph index, whose x is 0 and whose v is the original node are
                            // walked over with w and x reset to 0. New glyphs are then inserted
                            // after them.
                            bool onegsub = inp.v == null;
                            // cey grows by the number of nodes added; DoLigatureSubst lowers it by
                            // the number it removes.
                            cey += cnt - 1;
                            bool nokrn = inp.NoKerning;
                            // prev stays the original node for the whole expansion, so every
                            // inserted node copies its code-point index, extra count, v, w and
                            // bidi level from it.
                            GlyphInfo prev = inp;
                            if (onegsub)
                            {
                                for (GlyphInfo del = inp.NextGlyph; del != null &&
                                    del.w == oldgi && del.x == 0 && del.v == prev;
                                    del = inp.NextGlyph)
                                {
                                    inp = del;
                                    inp.w = 0;
                                    inp.x = 0;
                                }
                            }
                            for (int j = 1; j < cnt; j++)
                            {
                                curr = new GlyphInfo()
                                {
                                    CodePointIndex = prev.CodePointIndex,
                                    ExtraCodePointCount = prev.ExtraCodePointCount,
                                    v = prev.v,
                                    w = prev.w,
                                    GlyphIndex = glst[j],
                                    BidiLevel = prev.BidiLevel
                                };
                                if (!ApplyGPOSLookups(plist, curr))
                                {
                                    frst = curr;
                                    if (rev) curr.Flags |= GlyphFlags.XR;
                                    if ((left || rev))
                                    {
                                        curr.Flags |= GlyphFlags.XL;
                                        rev = true;
                                    }
                                }
                                // With onegsub, each new node gets its position j in the sequence
                                // as x; otherwise it inherits the original x.
                                curr.x = onegsub ? (byte)j : prev.x;
                                if (nokrn)
                                {
                                    curr.Flags |= GlyphFlags.NoKerning;
                                }
                                // The new node is spliced in after inp and becomes the next
                                // insertion point, so the replacements keep their order.
                                GlyphInfo nclst = inp.NextGlyph;
                                inp.NextGlyph = curr;
                                curr.PrevGlyph = inp;
                                curr.NextGlyph = nclst;
                                inp = curr;
                                if (nclst != null)
                                {
                                    nclst.PrevGlyph = inp;
                                    // Following nodes whose w is the old glyph, whose x equals j
                                    // and whose v is the original node are moved past and
                                    // repointed to the new node, with w and x reset. For j = 2
                                    // this takes the nodes tagged 2 and attaches them to the third
                                    // replacement.
                                    if (onegsub)
                                    {
                                        for (GlyphInfo del = nclst; del != null &&
                                            del.w == oldgi && del.x == j && del.v == prev;
                                            del = inp.NextGlyph)
                                        {
                                            inp = del;
                                            inp.w = 0;
                                            inp.x = 0;
                                            inp.v = curr;
                                        }
                                    }
                                }
                            }
                            if (rev && !left && frst != null)
                            {
                                frst.Flags &= ~GlyphFlags.XR;
                            }
                            // Any nodes still pointing at the original node through v are reset
                            // and attached to the last inserted node.
                            if (onegsub)
                            {
                                for (GlyphInfo del = inp.NextGlyph;
                                    del != null && del.v == prev;
                                    del = inp.NextGlyph)
                                {
                                    inp = del;
                                    inp.w = 0;
                                    inp.x = 0;
                                    inp.v = curr;
                                }
                            }
                            // Only the first subtable that covers the glyph with a non-empty list
                            // is used.
                            break;
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Picks a glyph from the alternate set of the first covering subtable according to alt. A
        /// positive alt selects alternate alt - 1 when that index is in range. A negative alt
        /// becomes index -(alt + 1), clamped to the last alternate, and 0 changes nothing. So alt 2
        /// gives index 1, and alt -5 with three alternates gives index 4, clamped to 2.
        /// </summary>
        private GlyphInfo DoAlternateSubst(GlyphInfo inp, Lookup lup, int alt)
        {
            ushort oldgi = inp.GlyphIndex;
            for (int i = 0; i < lup.SubTables.Count; i++)
            {
                AlternateSubst sbt = lup.SubTables[i] as AlternateSubst;
                if (sbt != null)
                {
                    int x = sbt.CvgTbl.IndexOf(oldgi);
                    if (x >= 0)
                    {
                        ushort[] arr = sbt.AlternateSets[x];
                        if (alt > 0)
                        {
                            if (--alt < arr.Length)
                            {
                                inp.GlyphIndex = arr[alt];
                            }
                        }
                        else
                        {
                            alt = -(alt + 1);
                            if (alt >= arr.Length)
                            {
                                alt = arr.Length - 1;
                            }
                            if (alt >= 0)
                            {
                                inp.GlyphIndex = arr[alt];
                            }
                        }
                        // The cdp lookups rerun once a subtable covers the glyph, even when alt
                        // left the index unchanged.
                        ApplyGPOSLookups(cdp, inp);
                        break;
                    }
                }
            }
            return inp.NextGlyph;
        }

        /// <summary>
        /// Tries each ligature of the covering set in order and applies the first whose remaining
        /// components follow the glyph within the run, skipping nodes DoLookup rejects. On a match
        /// the first node takes the ligature glyph, the other component nodes are unlinked, and the
        /// node after the last component is returned. Without a match the next node is returned.
        /// </summary>
        private GlyphInfo DoLigatureSubst(GlyphInfo inp, Lookup lup)
        {
            GlyphInfo frst = inp;
            for (int i = 0; i < lup.SubTables.Count; i++)
            {
                LigatureSubst lsb = lup.SubTables[i] as LigatureSubst;
                if (lsb != null)
                {
                    int x = lsb.CvgTbl.IndexOf(frst.GlyphIndex);
                    if (x >= 0)
                    {
                        // Every later component must share the first node's w and v, and also its
                        // x when w is nonzero.
                        ushort wg = frst.w;
                        byte xg = frst.x;
                        foreach (Ligature lg in lsb.LigatureSets[x])
                        {
                            GlyphInfo glast = frst;
                            inp = frst.NextGlyph;
                            ushort[] glst = lg.Components;
                            int ccnt = glst.Length;
                            // rev becomes true when a component has XR before any node with XL has
                            // been seen. left starts from the first node and ends as the XL bit of
                            // the last component carrying XR or XL.
                            bool rev = (frst.Flags & GlyphFlags.XR) != 0;
                            bool left = (frst.Flags & GlyphFlags.XL) != 0;
                            bool hasl = left;
                            bool reog = true;
                            for (int j = 1; j < ccnt; j++)
                            {
                                // Nodes DoLookup rejects are skipped; reaching the end of the list
                                // or the start of the next run means this ligature cannot match.
                                for (; inp != null && !inp.GSubRunStart && !DoLookup(inp, lup); inp = inp.NextGlyph)
                                {
                                }
                                if (inp == null || inp.GSubRunStart)
                                {
                                    reog = false;
                                }
                                if (!reog)
                                {
                                    break;
                                }
                                // Each component must be the exact glyph index listed; a mismatch
                                // drops this ligature, and the next one in the set is tried from
                                // the first node again.
                                if (inp.GlyphIndex != glst[j])
                                {
                                    reog = false;
                                    break;
                                }
                                if ((inp.w != wg || (wg != 0 && inp.x != xg)) || inp.v != frst.v)
                                {
                                    reog = false;
                                    break;
                                }
                                if ((inp.Flags & GlyphFlags.XR) != 0)
                                {
                                    if (!hasl)
                                    {
                                        rev = true;
                                    }
                                    left = (inp.Flags & GlyphFlags.XL) != 0;
                                    hasl |= left;
                                }
                                else if ((inp.Flags & GlyphFlags.XL) != 0)
                                {
                                    left = true;
                                    hasl = true;
                                }
                                glast = inp;
                                inp = inp.NextGlyph;
                            }
                            // t, the node after the last component, is where the scan resumes,
                            // even if the cluster is widened below.
                            if (reog)
                            {
                                GlyphInfo t = inp;
                                int st = frst.CodePointIndex;
                                // When the components span several code points, the range is
                                // widened to the end of the last component's cluster, up to the
                                // next node with ClusterStart set; curr marks that boundary.
                                if (glast.CodePointIndex > st)
                                {
                                    for (; inp != null && !inp.ClusterStart; inp = inp.NextGlyph)
                                    {
                                        glast = inp;
                                    }
                                }
                                GlyphInfo curr = inp;
                                cey -= ccnt - 1;
                                frst.GlyphIndex = lg.LigGlyph;
                                // XR and XL are cleared on the first node and replaced with the
                                // bits collected from the components before positioning runs.
                                frst.Flags &= ~GlyphFlags.XM;
                                if (rev) frst.Flags |= GlyphFlags.XR;
                                if (left) frst.Flags |= GlyphFlags.XL;
                                ApplyGPOSLookups(cdp, frst);
                                GlyphInfo prev = frst;
                                inp = frst.NextGlyph;
                                // The first pass proved every component is reachable, so this
                                // second walk needs no null checks. Skipped nodes between
                                // components whose v points at the previous component or at
                                // nothing are attached to the ligature: w becomes the ligature
                                // glyph and x the slot of the component before them. Each
                                // component node is then unlinked.
                                for (int j = 1; j < ccnt; j++)
                                {
                                    for (; !DoLookup(inp, lup); inp = inp.NextGlyph)
                                    {
                                        if (inp.v == prev || inp.v == null)
                                        {
                                            inp.w = lg.LigGlyph;
                                            inp.x = (byte)(j - 1);
                                            inp.v = frst;
                                        }
                                    }
                                    prev = inp;
                                    // nx is the node before the component; linking it to the
                                    // component's successor removes the component in both
                                    // directions.
                                    GlyphInfo nx = inp.PrevGlyph;
                                    inp = inp.NextGlyph;
                                    nx.NextGlyph = inp;
                                    if (inp != null)
                                    {
                                        inp.PrevGlyph = nx;
                                    }
                                }
                                // Nodes after the last component up to curr get the same
                                // treatment, with x set to ccnt - 1, which is 2 for a
                                // three-component ligature.
                                for (; inp != null && inp != curr; inp = inp.NextGlyph)
                                {
                                    if (inp.v == prev || inp.v == null)
                                    {
                                        inp.w = lg.LigGlyph;
                                        inp.x = (byte)(ccnt - 1);
                                        inp.v = frst;
                                    }
                                }
                                // When the ligature covers code points st to ed, every cew entry
                                // in that range points to the node for st, and its
                                // ExtraCodePointCount becomes ed - st, stored as a byte. For code
                                // points 5 to 7, cew[6] and cew[7] become cew[5] with a count of
                                // 2. The following nodes up to curr join that cluster by taking
                                // code point 5 and losing ClusterStart.
                                if (glast.CodePointIndex > st)
                                {
                                    int ed = glast.LastCodePointIndex;
                                    inp = cew[st];
                                    byte ecnt = (byte)(ed - st);
                                    for (int j = st + 1; j <= ed; j++)
                                    {
                                        cew[j] = inp;
                                    }
                                    inp.ExtraCodePointCount = ecnt;
                                    inp = inp.NextGlyph;
                                    for (; inp != curr; inp = inp.NextGlyph)
                                    {
                                        inp.CodePointIndex = st;
                                        inp.ExtraCodePointCount = ecnt;
                                        inp.Flags &= ~GlyphFlags.ClusterStart;
                                    }
                                }
                                return t;
                            }
                        }
                    }
                }
            }
            return frst.NextGlyph;
        }

        /// <summary>
        /// Finds the first rule, over the subtables in order, whose input sequence matches starting
        /// at the glyph, skipping nodes DoLookup rejects and never crossing into the next run. Each
        /// nested lookup of that rule then runs at its sequence position. The result is the node
        /// after the matched input, or the next node when nothing matched.
        /// </summary>
        private GlyphInfo DoContextualSubst(GlyphInfo inp, Lookup lup, int compcnt)
        {
            GlyphInfo t = inp;
            GlyphInfo ret = inp.NextGlyph;
            GSUBSubRule[] subrl = null;
            for (int i = 0; i < lup.SubTables.Count; i++)
            {
                SubTable stb = lup.SubTables[i];
                // Format 1 compares glyph indexes. The rule set is chosen by the glyph's coverage
                // index, and the first input glyph counts as matched by coverage, so comparison
                // starts at k = 1.
                if (stb.Format == 1)
                {
                    ContextualSubst1 cs1 = (ContextualSubst1)stb;
                    int x = cs1.CvgTbl.IndexOf(t.GlyphIndex);
                    if (x < 0) continue;
                    var rset = cs1.RuleSets[x];
                    bool reog = false;
                    for (int j = 0; j < rset.Rules.Length; j++)
                    {
                        inp = t.NextGlyph;
                        var rule = rset.Rules[j];
                        var glst = rule.InputGlyphs;
                        reog = true;
                        for (int k = 1; k < glst.Length; k++)
                        {
                            for (; inp != null && !inp.GSubRunStart && !DoLookup(inp, lup); inp = inp.NextGlyph)
                            {
                            }
                            if (inp == null || inp.GSubRunStart)
                            {
                                reog = false;
                            }
                            if (!reog)
                            {
                                break;
                            }
                            if (inp.GlyphIndex != glst[k])
                            {
                                reog = false;
                                break;
                            }
                            inp = inp.NextGlyph;
                        }
                        if (reog)
                        {
                            ret = inp;
                            subrl = rule.SubstLookups;
                            break;
                        }
                    }
                    // A rule set with no matching rule lets the next subtable be tried; a match
                    // ends the subtable search.
                    if (!reog)
                    {
                        continue;
                    }
                    break;
                }
                else if (stb.Format == 2)
                {
                    // Format 2 compares classes from one class definition, and a glyph the
                    // definition does not list is class 0. The first glyph's class picks the rule
                    // set; a class beyond the rule-set array, or a set without rules, skips the
                    // subtable.
                    ushort gi = t.GlyphIndex;
                    ContextualSubst2 cs2 = (ContextualSubst2)stb;
                    int x = cs2.CvgTbl.IndexOf(gi);
                    if (x < 0) continue;
                    ClassDefinition cd = cs2.ClassDef;
                    x = cd.LookupClass(gi);
                    int cls = x < 0 ? 0 : cd.GetClassValue(x);
                    var gcsrs = cs2.ClassSubRuleSets;
                    if (cls >= gcsrs.Length) continue;
                    var cssrs = gcsrs[cls].Rules;
                    if (cssrs == null) continue;
                    bool reog = false;
                    for (int j = 0; j < cssrs.Length; j++)
                    {
                        inp = t.NextGlyph;
                        var grule = cssrs[j];
                        var glst = grule.InputGlyphs;
                        reog = true;
                        for (int k = 1; k < glst.Length; k++)
                        {
                            for (; inp != null && !inp.GSubRunStart && !DoLookup(inp, lup); inp = inp.NextGlyph)
                            {
                            }
                            if (inp == null || inp.GSubRunStart)
                            {
                                reog = false;
                            }
                            if (!reog)
                            {
                                break;
                            }
                            x = cd.LookupClass(inp.GlyphIndex);
                            int gcl = x < 0 ? 0 : cd.GetClassValue(x);
                            if (gcl != glst[k])
                            {
                                reog = false;
                                break;
                            }
                            inp = inp.NextGlyph;
                        }
                        if (reog)
                        {
                            ret = inp;
                            subrl = grule.SubstLookups;
                            break;
                        }
                    }
                    if (!reog)
                    {
                        continue;
                    }
                    break;
                }
                else if (stb.Format == 3)
                {
                    // Format 3 has one coverage table per input position, and the first must hold
                    // the glyph; an empty list of tables never matches.
                    ContextualSubst3 cs3 = (ContextualSubst3)stb;
                    var cgls = cs3.InputCoverageTables;
                    if (cgls.Length == 0 || !cgls[0].Contains(t.GlyphIndex))
                    {
                        continue;
                    }
                    inp = t.NextGlyph;
                    bool reog = true;
                    for (int j = 1; j < cgls.Length; j++)
                    {
                        for (; inp != null && !inp.GSubRunStart && !DoLookup(inp, lup); inp = inp.NextGlyph)
                        {
                        }
                        if (inp == null || inp.GSubRunStart)
                        {
                            reog = false;
                        }
                        if (!reog)
                        {
                            break;
                        }
                        if (!cgls[j].Contains(inp.GlyphIndex))
                        {
                            reog = false;
                            break;
                        }
                        inp = inp.NextGlyph;
                    }
                    if (reog)
                    {
                        ret = inp;
                        subrl = cs3.SubstLookups;
                        break;
                    }
                    continue;
                }
            }
            // Each nested lookup is located from the first input node: SequenceIndex counts nodes
            // the outer lookup accepts, so index 2 lands on the third accepted node. Its return
            // value is ignored because ret already marks where the scan resumes.
            if (subrl != null)
            {
                for (int i = 0; i < subrl.Length; i++)
                {
                    GSUBSubRule srl = subrl[i];
                    inp = t;
                    for (int j = 0; j < srl.SequenceIndex; j++)
                    {
                        for (inp = inp.NextGlyph; !DoLookup(inp, lup); inp = inp.NextGlyph)
                        {
                        }
                    }
                    // The nested lookup receives the same compcnt and goes through
                    // ProcessNonReverse, which applies its own DoLookup and direction checks.
                    ProcessNonReverse(inp, cdx[srl.LookupListIndex], compcnt);
                }
            }
            return ret;
        }

        /// <summary>
        /// Matches like DoContextualSubst, but after the input sequence it also checks backtrack
        /// items leftward from the node before the glyph and lookahead items rightward from the
        /// node after the input. On a match, nested lookups run at their sequence positions, and
        /// the node after the input is returned, not the node after the lookahead.
        /// </summary>
        private GlyphInfo DoChainingContextualSubst(GlyphInfo inp, Lookup lup, int compcnt)
        {
            GlyphInfo t = inp;
            GlyphInfo ret = inp.NextGlyph;
            GSUBSubRule[] subrl = null;
            for (int i = 0; i < lup.SubTables.Count; i++)
            {
                SubTable stb = lup.SubTables[i];
                if (stb.Format == 1)
                {
                    ChainedContextualSubst1 cs1 = (ChainedContextualSubst1)stb;
                    int x = cs1.CvgTbl.IndexOf(t.GlyphIndex);
                    if (x < 0) continue;
                    var rset = cs1.RuleSets[x];
                    bool reog = false;
                    for (int j = 0; j < rset.Rules.Length; j++)
                    {
                        inp = t.NextGlyph;
                        var rule = (ChainedSubRule)rset.Rules[j];
                        var glst = rule.InputGlyphs;
                        reog = true;
                        for (int k = 1; k < glst.Length; k++)
                        {
                            for (; inp != null && !inp.GSubRunStart && !DoLookup(inp, lup);
                                inp = inp.NextGlyph)
                            {
                            }
                            if (inp == null || inp.GSubRunStart)
                            {
                                reog = false;
                            }
                            if (!reog)
                            {
                                break;
                            }
                            if (inp.GlyphIndex != glst[k])
                            {
                                reog = false;
                                break;
                            }
                            inp = inp.NextGlyph;
                        }
                        if (!reog)
                        {
                            continue;
                        }
                        reog = true;
                        // duall remembers the node after the input sequence; both the lookahead
                        // match and the return value start from it.
                        GlyphInfo duall = inp;
                        var blst = rule.BacktrackGlyphs;
                        // Backtrack item 0 is compared with the nearest accepted node to the left,
                        // and later items move further left. The walk may check the node that
                        // starts the run but never goes before it.
                        inp = t.GSubRunStart ? null : t.PrevGlyph;
                        for (int k = 0; k < blst.Length; k++)
                        {
                            for (; inp != null && !DoLookup(inp, lup);
                                inp = inp.GSubRunStart ? null : inp.PrevGlyph)
                            {
                            }
                            if (inp == null)
                            {
                                reog = false;
                            }
                            if (!reog)
                            {
                                break;
                            }
                            if (inp.GlyphIndex != blst[k])
                            {
                                reog = false;
                                break;
                            }
                            inp = inp.GSubRunStart ? null : inp.PrevGlyph;
                        }
                        if (reog)
                        {
                            // Lookahead starts right after the input sequence and, like the input
                            // match, fails at the next run's start.
                            inp = duall;
                            var llst = rule.LookaheadGlyphs;
                            for (int k = 0; k < llst.Length; k++)
                            {
                                for (; inp != null && !inp.GSubRunStart && !DoLookup(inp, lup);
                                    inp = inp.NextGlyph)
                                {
                                }
                                if (inp == null || inp.GSubRunStart)
                                {
                                    reog = false;
                                }
                                if (!reog)
                                {
                                    break;
                                }
                                if (inp.GlyphIndex != llst[k])
                                {
                                    reog = false;
                                    break;
                                }
                                inp = inp.NextGlyph;
                            }
                        }
                        if (reog)
                        {
                            ret = duall;
                            subrl = rule.SubstLookups;
                            break;
                        }
                    }
                    if (!reog)
                    {
                        continue;
                    }
                    break;
                }
                else if (stb.Format == 2)
                {
                    ushort gi = t.GlyphIndex;
                    ChainedContextualSubst2 cs2 = (ChainedContextualSubst2)stb;
                    int x = cs2.CvgTbl.IndexOf(gi);
                    if (x < 0) continue;
                    ClassDefinition cd = cs2.MainClassDef;
                    x = cd.LookupClass(gi);
                    int cls = x < 0 ? 0 : cd.GetClassValue(x);
                    var gcsrs = cs2.RuleSets;
                    if (cls >= gcsrs.Length) continue;
                    var cssrs = gcsrs[cls].Rules;
                    if (cssrs == null) continue;
                    bool reog = false;
                    for (int j = 0; j < cssrs.Length; j++)
                    {
                        inp = t.NextGlyph;
                        var grule = (ChainedSubRule)cssrs[j];
                        var glst = grule.InputGlyphs;
                        reog = true;
                        for (int k = 1; k < glst.Length; k++)
                        {
                            for (; inp != null && !inp.GSubRunStart && !DoLookup(inp, lup);
                                inp = inp.NextGlyph)
                            {
                            }
                            if (inp == null || inp.GSubRunStart)
                            {
                                reog = false;
                            }
                            if (!reog)
                            {
                                break;
                            }
                            x = cd.LookupClass(inp.GlyphIndex);
                            int gcl = x < 0 ? 0 : cd.GetClassValue(x);
                            if (gcl != glst[k])
                            {
                                reog = false;
                                break;
                            }
                            inp = inp.NextGlyph;
                        }
                        if (!reog)
                        {
                            continue;
                        }
                        reog = true;
                        GlyphInfo duall = inp;
                        // Format 2 uses separate class definitions for backtrack, input and
                        // lookahead positions, each giving class 0 to glyphs it does not list.
                        ClassDefinition bcd = cs2.BacktrackClassDef;
                        glst = grule.BacktrackGlyphs;
                        inp = t.GSubRunStart ? null : t.PrevGlyph;
                        for (int k = 0; k < glst.Length; k++)
                        {
                            for (; inp != null && !DoLookup(inp, lup);
                                inp = inp.GSubRunStart ? null : inp.PrevGlyph)
                            {
                            }
                            if (inp == null)
                            {
                                reog = false;
                            }
                            if (!reog) break;
                            x = bcd.LookupClass(inp.GlyphIndex);
                            int gcl = x < 0 ? 0 : bcd.GetClassValue(x);
                            if (gcl != glst[k])
                            {
                                reog = false;
                                break;
                            }
                            inp = inp.GSubRunStart ? null : inp.PrevGlyph;
                        }
                        if (reog)
                        {
                            inp = duall;
                            ClassDefinition lcd = cs2.LookaheadClassDef;
                            glst = grule.LookaheadGlyphs;
                            for (int k = 0; k < glst.Length; k++)
                            {
                                for (; inp != null && !inp.GSubRunStart && !DoLookup(inp, lup);
                                    inp = inp.NextGlyph)
                                {
                                }
                                if (inp == null || inp.GSubRunStart)
                                {
                                    reog = false;
                                }
                                if (!reog) break;
                                x = lcd.LookupClass(inp.GlyphIndex);
                                int gcl = x < 0 ? 0 : lcd.GetClassValue(x);
                                if (gcl != glst[k])
                                {
                                    reog = false;
                                    break;
                                }
                                inp = inp.NextGlyph;
                            }
                        }
                        if (reog)
                        {
                            ret = duall;
                            subrl = grule.SubstLookups;
                            break;
                        }
                    }
                    if (!reog)
                    {
                        continue;
                    }
                    break;
                }
                else if (stb.Format == 3)
                {
                    // Format 3 tests each position against its own coverage table, and the first
                    // input table must cover the glyph.
                    ChainedContextualSubst3 cs3 = (ChainedContextualSubst3)stb;
                    var icgls = cs3.InputCoverageTables;
                    if (icgls.Length == 0 || !icgls[0].Contains(t.GlyphIndex))
                    {
                        continue;
                    }
                    inp = t.NextGlyph;
                    bool reog = true;
                    for (int j = 1; j < icgls.Length; j++)
                    {
                        for (; inp != null && !inp.GSubRunStart && !DoLookup(inp, lup);
                            inp = inp.NextGlyph)
                        {
                        }
                        if (inp == null || inp.GSubRunStart)
                        {
                            reog = false;
                        }
                        if (!reog)
                        {
                            break;
                        }
                        reog = icgls[j].Contains(inp.GlyphIndex);
                        if (!reog)
                        {
                            break;
                        }
                        inp = inp.NextGlyph;
                    }
                    if (!reog)
                    {
                        continue;
                    }
                    GlyphInfo duall = inp;
                    var bcgls = cs3.BacktrackCoverageTables;
                    inp = t.GSubRunStart ? null : t.PrevGlyph;
                    for (int j = 0; j < bcgls.Length; j++)
                    {
                        for (; inp != null && !DoLookup(inp, lup);
                            inp = inp.GSubRunStart ? null : inp.PrevGlyph)
                        {
                        }
                        if (inp == null)
                        {
                            reog = false;
                        }
                        if (!reog)
                        {
                            break;
                        }
                        reog = bcgls[j].Contains(inp.GlyphIndex);
                        if (!reog)
                        {
                            break;
                        }
                        inp = inp.GSubRunStart ? null : inp.PrevGlyph;
                    }
                    if (reog)
                    {
                        inp = duall;
                        var lcgls = cs3.LookaheadCoverageTables;
                        for (int j = 0; j < lcgls.Length; j++)
                        {
                            for (; inp != null && !inp.GSubRunStart && !DoLookup(inp, lup);
                                inp = inp.NextGlyph)
                            {
                            }
                            if (inp == null || inp.GSubRunStart)
                            {
                                reog = false;
                            }
                            if (!reog)
                            {
                                break;
                            }
                            reog = lcgls[j].Contains(inp.GlyphIndex);
                            if (!reog)
                            {
                                break;
                            }
                            inp = inp.NextGlyph;
                        }
                    }
                    if (reog)
                    {
                        ret = duall;
                        subrl = cs3.SubstLookups;
                        break;
                    }
                    continue;
                }
            }
            // As in DoContextualSubst, each nested lookup is found from t by counting accepted
            // nodes and is run only for its effect.
            if (subrl != null)
            {
                for (int i = 0; i < subrl.Length; i++)
                {
                    GSUBSubRule srl = subrl[i];
                    inp = t;
                    for (int j = 0; j < srl.SequenceIndex; j++)
                    {
                        for (inp = inp.NextGlyph; !DoLookup(inp, lup); inp = inp.NextGlyph)
                        {
                        }
                    }
                    ProcessNonReverse(inp, cdx[srl.LookupListIndex], compcnt);
                }
            }
            return ret;
        }

        /// <summary>
        /// Applies a reverse chaining single substitution at one node. The first subtable that
        /// covers it and whose lookahead, then backtrack, coverage tables match replaces the glyph
        /// with GlyphArray at the coverage index. It always returns the same node, leaving the
        /// backward walk in ApplyGSUBLookups to move on.
        /// </summary>
        private GlyphInfo ProcessReverse(GlyphInfo inp, Lookup lup)
        {
            GlyphInfo t = inp;
            for (int i = 0; i < lup.SubTables.Count; i++)
            {
                ReverseChainSingleSubst rss = lup.SubTables[i] as ReverseChainSingleSubst;
                if (rss != null)
                {
                    int x = rss.CvgTbl.IndexOf(t.GlyphIndex);
                    if (x >= 0)
                    {
                        bool reog = true;
                        inp = t.NextGlyph;
                        var llst = rss.LookaheadCoverageTables;
                        for (int k = 0; k < llst.Length; k++)
                        {
                            for (; inp != null && !inp.GSubRunStart && !DoLookup(inp, lup);
                                inp = inp.NextGlyph)
                            {
                            }
                            if (inp == null || inp.GSubRunStart)
                            {
                                reog = false;
                            }
                            if (!reog)
                            {
                                break;
                            }
                            if (!llst[k].Contains(inp.GlyphIndex))
                            {
                                reog = false;
                                break;
                            }
                            inp = inp.NextGlyph;
                        }
                        if (reog)
                        {
                            // Backtrack is checked only after the lookahead matched; both skip
                            // nodes DoLookup rejects and stay inside the run.
                            inp = t.GSubRunStart ? null : t.PrevGlyph;
                            var blst = rss.BacktrackCoverageTables;
                            for (int k = 0; k < blst.Length; k++)
                            {
                                for (; inp != null && !DoLookup(inp, lup);
                                    inp = inp.GSubRunStart ? null : inp.PrevGlyph)
                                {
                                }
                                if (inp == null)
                                {
                                    reog = false;
                                }
                                if (!reog)
                                {
                                    break;
                                }
                                if (!blst[k].Contains(inp.GlyphIndex))
                                {
                                    reog = false;
                                    break;
                                }
                                inp = inp.GSubRunStart ? null : inp.PrevGlyph;
                            }
                        }
                        if (reog)
                        {
                            t.GlyphIndex = rss.GlyphArray[x];
                            // The cdp lookups rerun on the replaced glyph, and no later subtable
                            // is tried.
                            ApplyGPOSLookups(cdp, t);
                            break;
                        }
                    }
                }
            }
            return t;
        }

        /// <summary>
        /// Resolves a script tag and the format's language to a LanguageInfo from cdy. It returns
        /// null when cdy is null or when neither the script nor a leading DFLT script is present.
        /// </summary>
        private LanguageInfo FindSubRuleSet(TextFormat tf, ScriptTag st)
        {
            if (cdy == null)
            {
                return null;
            }
            GSUBScript gsb = null;
            GSUBScript defgsb = null;
            var scs = cdy;
            Language lang;
            LanguageInfo linfo = null;
            // An empty script list leaves both gsb and defgsb null, so the method returns null
            // below.
            if (scs.Length != 0)
            {
                int i = 0;
                // A DFLT script is recognized only as the first entry; it is kept as the fallback
                // and left out of the search.
                if (scs[0].Tag == ScriptTag.DFLT)
                {
                    defgsb = scs[0];
                    i = 1;
                }
                for (; i < scs.Length; i++)
                {
                    GSUBScript tmp = scs[i];
                    if (tmp.Tag == st)
                    {
                        gsb = tmp;
                        break;
                    }
                }
            }
            if (gsb == null)
            {
                if (defgsb == null)
                {
                    return null;
                }
                else
                {
                    gsb = defgsb;
                }
            }
            lang = tf.Language;
            foreach (LanguageInfo li in gsb.LangInfos)
            {
                // Tag and Language are compared as short values, so they match by number.
                if ((short)li.Tag == (short)lang)
                {
                    linfo = li;
                    break;
                }
            }
            // Without a language match the script's DfltLangInfo is returned.
            return ((linfo == null) ? gsb.DfltLangInfo : linfo);
        }
    }
}
