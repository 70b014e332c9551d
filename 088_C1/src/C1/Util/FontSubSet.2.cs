/*
 * Reads a font's OpenType tables into the fields of FontSubSet and answers simple queries about
 * the loaded font. Init runs the table readers in a fixed order and stops at the first one that
 * returns false. head, hhea, maxp, vhea, OS/2 and post fill metric fields, name fills the font
 * names, and kern, GDEF and GPOS fill kerning, glyph-class and positioning data. GPOS is parsed
 * from the lookup list down: ReadLookup records each lookup in cea and passes each subtable offset
 * through ReadPositioningSubtable to a reader for its lookup type, which builds a subtable object
 * and hands it to AddPositioningSubtable. Every offset-following reader saves the stream position,
 * seeks, and restores the position in a finally block, so a caller can keep walking its own array
 * of offsets between calls. Subtables whose record count disagrees with their coverage, or whose
 * format is not handled, are dropped without any error.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace C1.Util
{
    internal partial class FontSubSet
    {
        /// <summary>
        /// Reads a single-adjustment subtable starting at offset, and all inner offsets are
        /// relative to that start. Format 1 applies one ValueRecord to every covered glyph, while
        /// format 2 holds one ValueRecord per covered glyph in coverage order.
        /// </summary>
        private void ReadSinglePositioning(long offset, BinaryReader reader)
        {
            // The entry position is saved so the finally block can put it back even when a read
            // throws or a format check exits early.
            long oldPosition = reader.BaseStream.Position;
            reader.BaseStream.Position = offset;
            try
            {
                ushort substFormat = reader.ReadUInt16();
                ushort coverageOffset = reader.ReadUInt16();
                // The coverage offset is added to the subtable start, not to the current position.
                // The valueFormat read that follows takes the field right after coverageOffset,
                // which works only if GetCoverage leaves the stream where it found it, as the
                // readers in this file do with their own offsets.
                Coverage coverage = GetCoverage(offset + coverageOffset, reader);
                // valueFormat is the bit mask that tells ReadValueRecord which fields each
                // ValueRecord contains, so every record read below is sized by it.
                int valueFormat = reader.ReadUInt16();

                switch (substFormat)
                {
                    case 1:
                        ValueRecord valueRecord1 = ReadValueRecord(reader, valueFormat);
                        this.AddPositioningSubtable(new SinglePosFormat1(coverage, valueRecord1));
                        break;
                    case 2:
                        int valueCount = reader.ReadUInt16();
                        // A format 2 table needs exactly one record per covered glyph. If coverage
                        // lists 5 glyphs but valueCount is 4, no subtable is added at all, so
                        // records are never paired with the wrong glyphs.
                        if (valueCount == coverage.GlyphCount)
                        {
                            ValueRecord[] valueRecords = new ValueRecord[valueCount];
                            for (int i = 0; i < valueCount; i++)
                            {
                                valueRecords[i] = ReadValueRecord(reader, valueFormat);
                            }
                            this.AddPositioningSubtable(new SinglePosFormat2(coverage, valueRecords));
                        }
                        break;
                    // Unknown formats add nothing, and the finally block still restores the
                    // position.
                    default: break;
                }
            }
            finally
            {
                // Restoring here lets ReadLookup read the next subtable offset from its own array
                // after this call returns.
                reader.BaseStream.Position = oldPosition;
            }
        }
        /// <summary>
        /// Reads a pair-adjustment subtable. Each pair carries two ValueRecords: one for the first
        /// glyph, shaped by valueFormat1, and one for the second, shaped by valueFormat2.
        /// </summary>
        private void ReadPairPositioning(long offset, BinaryReader reader)
        {
            long oldPosition = reader.BaseStream.Position;
            reader.BaseStream.Position = offset;
            try
            {
                ushort substFormat = reader.ReadUInt16();
                ushort coverageOffset = reader.ReadUInt16();
                Coverage coverage = GetCoverage(offset + coverageOffset, reader);
                int valueFormat1 = reader.ReadUInt16();
                int valueFormat2 = reader.ReadUInt16();

                switch (substFormat)
                {
                    case 1:
                        {
                            int pairSetCount = reader.ReadUInt16();
                            // Format 1 keeps one PairSet per covered first glyph. A count that
                            // disagrees with the coverage drops the whole subtable.
                            if (pairSetCount == coverage.GlyphCount)
                            {
                                GlyphValuePair[][] glyphValuePairSets = new GlyphValuePair[pairSetCount][];
                                for (int i = 0; i < pairSetCount; i++)
                                {
                                    // Each PairSet offset is relative to the subtable start. The
                                    // next offset is read from the array after PairSet.Read
                                    // returns, so the loop needs that call to leave the position
                                    // where it was.
                                    glyphValuePairSets[i] = PairSet.Read(offset + reader.ReadUInt16(), reader, valueFormat1, valueFormat2);
                                }
                                this.AddPositioningSubtable(new PairPosFormat1(coverage, glyphValuePairSets));
                            }
                        }
                        break;

                    case 2:
                        {
                            ushort classDef1Offset = reader.ReadUInt16();
                            ushort classDef2Offset = reader.ReadUInt16();
                            // classCount1 and classCount2 are read right after the two class
                            // definition offsets, so GetClassDefinitions must leave the position
                            // unchanged.
                            ClassDefinition classDefinitions1 = this.GetClassDefinitions(offset + classDef1Offset, reader);
                            ClassDefinition classDefinitions2 = this.GetClassDefinitions(offset + classDef2Offset, reader);
                            int classCount1 = reader.ReadUInt16();
                            int classCount2 = reader.ReadUInt16();
                            // The class records form a classCount1 by classCount2 matrix stored
                            // row by row. With classCount1 = 2 and classCount2 = 3, six records
                            // are read and the last lands in valuePairs[1][2]. Unlike format 1, no
                            // count here is checked against the coverage.
                            ValuePair[][] valuePairs = new ValuePair[classCount1][];
                            for (int i = 0; i < classCount1; i++)
                            {
                                ValuePair[] valuePair = new ValuePair[classCount2];
                                valuePairs[i] = valuePair;
                                // Class values are in a zero-based sequence:
                                for (int j = 0; j < classCount2; j++)
                                {
                                    // Within each record the first glyph's value comes before the
                                    // second's, matching the order of valueFormat1 and
                                    // valueFormat2.
                                    ValueRecord valueRecord1 = ReadValueRecord(reader, valueFormat1);
                                    ValueRecord valueRecord2 = ReadValueRecord(reader, valueFormat2);
                                    valuePair[j] = new ValuePair(valueRecord1, valueRecord2);
                                }
                            }
                            this.AddPositioningSubtable(new PairPosFormat2(coverage, classDefinitions1, classDefinitions2, classCount1, classCount2, valuePairs));
                        }
                        break;

                    default: break;
                }
            }
            finally
            {
                reader.BaseStream.Position = oldPosition;
            }
        }
        /// <summary>
        /// Reads one anchor table and returns its x and y coordinates. Only format 2 carries a
        /// contour point index, read as an unsigned 16-bit value. Because that value is never
        /// negative, every format 2 anchor becomes an AnchorTableAP. Formats 1 and 3 give a plain
        /// AnchorTable, and any further fields of format 3 are not read.
        /// </summary>
        private static AnchorTable GetAnchorTable(long offset, BinaryReader reader)
        {
            long oldPosition = reader.BaseStream.Position;
            reader.BaseStream.Position = offset;
            try
            {
                ushort anchorFormat = reader.ReadUInt16();
                short xCoord = reader.ReadInt16();
                short yCoord = reader.ReadInt16();
                // -1 marks that no contour point was read.
                int anchorPoint = -1;
                if (anchorFormat == 2)
                    anchorPoint = reader.ReadUInt16();

                return anchorPoint >= 0 ? new AnchorTableAP(xCoord, yCoord, anchorPoint) : new AnchorTable(xCoord, yCoord);
            }
            finally
            {
                reader.BaseStream.Position = oldPosition;
            }
        }
        /// <summary>
        /// Reads a cursive attachment subtable, in which each covered glyph may have an entry
        /// anchor and an exit anchor.
        /// </summary>
        private void ReadCursivePositioning(long offset, BinaryReader reader)
        {
            long oldPosition = reader.BaseStream.Position;
            reader.BaseStream.Position = offset;
            try
            {
                ushort formatType = reader.ReadUInt16();
                ushort cursiveCoverageOffset = reader.ReadUInt16();
                Coverage cursiveCoverage = this.GetCoverage(offset + cursiveCoverageOffset, reader);

                // Only format 1 is handled, and any other format returns without adding a
                // subtable.
                if (formatType != 1)
                    return;

                int entryExitCount = reader.ReadUInt16();
                // The entry/exit record array must hold one record per covered glyph; otherwise
                // nothing is added.
                if (entryExitCount == cursiveCoverage.GlyphCount)
                {
                    AnchorTable[] entryTables = new AnchorTable[entryExitCount];
                    AnchorTable[] exitTables = new AnchorTable[entryExitCount];
                    for (int i = 0; i < entryExitCount; i++)
                    {
                        // Each record holds the entry anchor offset and then the exit anchor
                        // offset. A zero offset means the glyph has no such anchor and leaves its
                        // slot null, so code that uses entryTables and exitTables must allow null
                        // entries.
                        ushort entryAnchorOffset = reader.ReadUInt16();
                        if (entryAnchorOffset != 0)
                            entryTables[i] = GetAnchorTable(offset + entryAnchorOffset, reader);
                        ushort exitAnchorOffset = reader.ReadUInt16();
                        if (exitAnchorOffset != 0)
                            exitTables[i] = GetAnchorTable(offset + exitAnchorOffset, reader);
                    }
                    this.AddPositioningSubtable(new CursivePosFormat1(cursiveCoverage, entryTables, exitTables));
                }
            }
            finally
            {
                reader.BaseStream.Position = oldPosition;
            }
        }
        /// <summary>
        /// Reads a mark-to-base attachment subtable. It has a coverage for marks and one for bases,
        /// a MarkArray giving each mark its class and anchor, and a base array giving each base one
        /// anchor per mark class.
        /// </summary>
        private void ReadMarkToBasePositioning(long offset, BinaryReader reader)
        {
            long oldPosition = reader.BaseStream.Position;
            reader.BaseStream.Position = offset;
            try
            {
                // Only format 1 is handled; other formats leave nothing behind.
                if (reader.ReadUInt16() != 1)
                    return;
                Coverage markCoverage = this.GetCoverage(offset + reader.ReadUInt16(), reader);
                Coverage baseCoverage = this.GetCoverage(offset + reader.ReadUInt16(), reader);
                // classCount sets the width of each base record, which has one anchor offset per
                // mark class.
                int classCount = reader.ReadUInt16();
                MarkArray markArray = MarkArray.GetMarkArray(offset + reader.ReadUInt16(), reader);
                // Every covered mark needs a MarkArray entry. If the two counts differ, the
                // subtable is dropped.
                if (markArray.Classes.Length != markCoverage.GlyphCount)
                    return;

                // From here on, offset means the start of the base array, because the anchor
                // offsets inside base records are relative to that array rather than to the
                // subtable. The same assignment moves the stream there so baseCount is read from
                // the array's first field. The finally block still restores the position saved at
                // entry.
                offset = reader.BaseStream.Position = offset + reader.ReadUInt16();
                int baseCount = reader.ReadUInt16();
                if (baseCount == baseCoverage.GlyphCount)
                {
                    AnchorTable[][] baseArray = new AnchorTable[baseCount][];
                    // Base records are read in coverage order, each with classCount anchor
                    // offsets. For 3 bases and 2 classes, six offsets follow baseCount, and
                    // baseArray[2][1] comes from the last one.
                    for (int i = 0; i < baseCount; i++)
                    {
                        AnchorTable[] tables = new AnchorTable[classCount];
                        baseArray[i] = tables;
                        for (int j = 0; j < classCount; j++)
                            tables[j] = GetAnchorTable(offset + reader.ReadUInt16(), reader);
                    }
                    this.AddPositioningSubtable(new MarkBasePosFormat1(markCoverage, baseCoverage, classCount, markArray, baseArray));
                }
            }
            finally
            {
                reader.BaseStream.Position = oldPosition;
            }
        }
        /// <summary>
        /// Reads a mark-to-ligature attachment subtable. It shares the header layout and checks of
        /// the mark-to-base reader, but each covered ligature has a LigatureAttach table instead of
        /// a single base record.
        /// </summary>
        private void ReadMarkToLigaturePositioning(long offset, BinaryReader reader)
        {
            long oldPosition = reader.BaseStream.Position;
            reader.BaseStream.Position = offset;
            try
            {
                if (reader.ReadUInt16() != 1)
                    return;
                Coverage markCoverage = this.GetCoverage(offset + reader.ReadUInt16(), reader);
                Coverage baseCoverage = this.GetCoverage(offset + reader.ReadUInt16(), reader);
                int classCount = reader.ReadUInt16();
                MarkArray markArray = MarkArray.GetMarkArray(offset + reader.ReadUInt16(), reader);
                if (markArray.Classes.Length != markCoverage.GlyphCount)
                    return;

                // offset now names the start of the ligature array, which the LigatureAttach
                // offsets are relative to.
                offset = reader.BaseStream.Position = offset + reader.ReadUInt16();
                int ligatureCount = reader.ReadUInt16();
                if (ligatureCount == baseCoverage.GlyphCount)
                {
                    LigatureAttach[] ligatures = new LigatureAttach[ligatureCount];
                    for (int i = 0; i < ligatureCount; i++)
                        ligatures[i] = LigatureAttach.Read(offset + reader.ReadUInt16(), reader, classCount);
                    this.AddPositioningSubtable(new MarkLigPosFormat1(markCoverage, baseCoverage, classCount, markArray, ligatures));
                }
            }
            finally
            {
                reader.BaseStream.Position = oldPosition;
            }
        }
        /// <summary>
        /// Reads a mark-to-mark attachment subtable, in which the second coverage lists the marks
        /// that other marks attach to. The parsing matches the mark-to-base reader; only the
        /// resulting subtable type differs.
        /// </summary>
        private void ReadMarkToMarkPositioning(long offset, BinaryReader reader)
        {
            long oldPosition = reader.BaseStream.Position;
            reader.BaseStream.Position = offset;
            try
            {
                if (reader.ReadUInt16() != 1)
                    return;
                Coverage markCoverage = this.GetCoverage(offset + reader.ReadUInt16(), reader);
                Coverage baseCoverage = this.GetCoverage(offset + reader.ReadUInt16(), reader);
                int classCount = reader.ReadUInt16();
                MarkArray markArray = MarkArray.GetMarkArray(offset + reader.ReadUInt16(), reader);
                if (markArray.Classes.Length != markCoverage.GlyphCount)
                    return;

                // offset now names the start of the second mark array, and the anchor offsets read
                // below are resolved against it.
                offset = reader.BaseStream.Position = offset + reader.ReadUInt16();
                int baseCount = reader.ReadUInt16();
                if (baseCount == baseCoverage.GlyphCount)
                {
                    AnchorTable[][] baseArray = new AnchorTable[baseCount][];
                    for (int i = 0; i < baseCount; i++)
                    {
                        AnchorTable[] tables = new AnchorTable[classCount];
                        baseArray[i] = tables;
                        for (int j = 0; j < classCount; j++)
                            tables[j] = GetAnchorTable(offset + reader.ReadUInt16(), reader);
                    }
                    this.AddPositioningSubtable(new MarkMarkPosFormat1(markCoverage, baseCoverage, classCount, markArray, baseArray));
                }
            }
            finally
            {
                reader.BaseStream.Position = oldPosition;
            }
        }
        /// <summary>
        /// Reads a contextual positioning subtable in any of three formats: rules keyed by a first
        /// glyph, rules keyed by a glyph class, or a single rule described by a sequence of
        /// coverages.
        /// </summary>
        private void ReadContextPositioning(long offset, BinaryReader reader)
        {
            long oldPosition = reader.BaseStream.Position;
            reader.BaseStream.Position = offset;
            try
            {
                Coverage markCoverage;
                switch (reader.ReadUInt16())
                {
                    case 1:
                        markCoverage = this.GetCoverage(offset + reader.ReadUInt16(), reader);
                        int posCount1 = reader.ReadUInt16();
                        // Format 1 keeps one rule set per covered glyph, and a count mismatch
                        // drops the subtable.
                        if (posCount1 == markCoverage.GlyphCount)
                        {
                            PosRule[][] posTables1 = new PosRule[posCount1][];
                            for (int i = 0; i < posCount1; i++)
                            {
                                // The position is just past the rule-set count or the previous
                                // offset, so adding 2 gives the location of the next offset in the
                                // array. The loop resumes there after jumping away to read this
                                // rule set.
                                long posMarkOffset = reader.BaseStream.Position + 2;
                                // Rule-set offsets are relative to the subtable start, while the
                                // rule offsets inside a set are relative to the set itself, which
                                // is kept in subPosOffset.
                                long subPosOffset = reader.BaseStream.Position = offset + reader.ReadUInt16();
                                int posTableCount1 = reader.ReadUInt16();
                                PosRule[] posTables2 = new PosRule[posTableCount1];
                                posTables1[i] = posTables2;
                                for (int j2 = 0; j2 < posTableCount1; j2++)
                                    posTables2[j2] = PosRule.Read(subPosOffset + reader.ReadUInt16(), reader, markCoverage.GetGlyphId(i));
                                reader.BaseStream.Position = posMarkOffset;
                            }
                            this.AddPositioningSubtable(new ContextPositioningFormat1(markCoverage, posTables1));
                        }
                        break;
                    case 2:
                        markCoverage = this.GetCoverage(offset + reader.ReadUInt16(), reader);
                        ClassDefinition classDef = this.GetClassDefinitions(offset + reader.ReadUInt16(), reader);
                        // Format 2 rule sets are indexed by class, so class set i1 belongs to
                        // class i1. Unlike format 1, the count is not compared with the coverage.
                        int classSetCount = reader.ReadUInt16();
                        PosClassRule[][] posTables = new PosClassRule[classSetCount][];
                        for (int i1 = 0; i1 < classSetCount; i1++)
                        {
                            int classSetOffset = reader.ReadUInt16();
                            // A zero offset means no rules exist for that class, and its slot
                            // stays null.
                            if (classSetOffset != 0)
                            {
                                // The offset has already been read here, so the current position
                                // is already the next array entry and needs no adjustment.
                                long posMarkOffset = reader.BaseStream.Position;
                                long subPosOffset = reader.BaseStream.Position = offset + classSetOffset;
                                int posTableCount1 = reader.ReadUInt16();
                                PosClassRule[] classSet = new PosClassRule[posTableCount1];
                                posTables[i1] = classSet;
                                for (int j2 = 0; j2 < posTableCount1; j2++)
                                    classSet[j2] = PosClassRule.Read(subPosOffset + reader.ReadUInt16(), reader, (ushort)i1);
                                reader.BaseStream.Position = posMarkOffset;
                            }
                        }
                        this.AddPositioningSubtable(new ContextPositioningFormat2(markCoverage, posTables, classDef));
                        break;
                    case 3:
                        // Format 3 describes a single rule: glyphCount coverages, one per input
                        // position, followed by posCount lookup records.
                        int glyphCount = reader.ReadUInt16();
                        int posCount = reader.ReadUInt16();
                        Coverage[] coverages3 = new Coverage[glyphCount];
                        PosLookupRecord[] posLookupRecords3 = new PosLookupRecord[posCount];

                        for (int i3 = 0; i3 < glyphCount; i3++)
                        {
                            coverages3[i3] = this.GetCoverage(offset + reader.ReadUInt16(), reader);
                        }
                        // The lookup records follow the coverage offsets directly and
                        // PosLookupRecord.Read reads at the current position, so the records must
                        // be read after all the coverages.
                        for (int i3 = 0; i3 < posCount; i3++)
                        {
                            posLookupRecords3[i3] = PosLookupRecord.Read(reader);
                        }
                        this.AddPositioningSubtable(new ContextPositioningFormat3(coverages3, posLookupRecords3));
                        break;

                    default: break;
                }
            }
            finally
            {
                reader.BaseStream.Position = oldPosition;
            }
        }
        /// <summary>
        /// Reads a chained contextual positioning subtable. It works like the contextual reader,
        /// but its rules also look at glyphs before (backtrack) and after (lookahead) the input
        /// sequence.
        /// </summary>
        private void ReadChainingContextPositioning(long offset, BinaryReader reader)
        {
            long oldPosition = reader.BaseStream.Position;
            reader.BaseStream.Position = offset;
            try
            {
                Coverage markCoverage;
                switch (reader.ReadUInt16())
                {
                    case 1:
                        Coverage markCoverage1 = this.GetCoverage(offset + reader.ReadUInt16(), reader);
                        int posCount1 = reader.ReadUInt16();
                        if (posCount1 == markCoverage1.GlyphCount)
                        {
                            ChainPosRule[][] posTables1 = new ChainPosRule[posCount1][];
                            for (int i = 0; i < posCount1; i++)
                            {
                                // As in the contextual reader, this is the position of the next
                                // rule-set offset, which is restored after the set has been read.
                                long ruleSetListPosition = reader.BaseStream.Position + 2;
                                // The rule-set start also serves as the base for the rule offsets
                                // read inside the set.
                                long posMarkOffset = reader.BaseStream.Position = offset + reader.ReadUInt16();
                                int posTableCount1 = reader.ReadUInt16();
                                ChainPosRule[] posTables2 = new ChainPosRule[posTableCount1];
                                posTables1[i] = posTables2;
                                for (int j2 = 0; j2 < posTableCount1; j2++)
                                    posTables2[j2] = ChainPosRule.Read(posMarkOffset + reader.ReadUInt16(), reader, markCoverage1.GetGlyphId(i));
                                reader.BaseStream.Position = ruleSetListPosition;
                            }
                            this.AddPositioningSubtable(new ChainingContextPositioningFormat1(markCoverage1, posTables1));
                        }
                        break;
                    case 2:
                        markCoverage = this.GetCoverage(offset + reader.ReadUInt16(), reader);
                        // Three class definitions follow the coverage, for the backtrack, input
                        // and lookahead sequences, in that order.
                        ClassDefinition backtrackClassDef = this.GetClassDefinitions(offset + reader.ReadUInt16(), reader);
                        ClassDefinition inputClassDef = this.GetClassDefinitions(offset + reader.ReadUInt16(), reader);
                        ClassDefinition lookaheadClassDef = this.GetClassDefinitions(offset + reader.ReadUInt16(), reader);
                        // Class sets are indexed by class, and a zero offset leaves a null slot,
                        // as in contextual format 2.
                        int classSetCount = reader.ReadUInt16();
                        ChainPosClassRule[][] posTables = new ChainPosClassRule[classSetCount][];
                        for (int i1 = 0; i1 < classSetCount; i1++)
                        {
                            int classSetOffset = reader.ReadUInt16();
                            if (classSetOffset != 0)
                            {
                                long classSetListPosition = reader.BaseStream.Position;
                                long posMarkOffset = reader.BaseStream.Position = offset + classSetOffset;
                                int posTableCount1 = reader.ReadUInt16();
                                ChainPosClassRule[] classSet = new ChainPosClassRule[posTableCount1];
                                posTables[i1] = classSet;
                                for (int j2 = 0; j2 < posTableCount1; j2++)
                                    classSet[j2] = ChainPosClassRule.Read(posMarkOffset + reader.ReadUInt16(), reader, (ushort)i1);
                                reader.BaseStream.Position = classSetListPosition;
                            }
                        }
                        this.AddPositioningSubtable(new ChainingContextPositioningFormat2(markCoverage, posTables, backtrackClassDef, inputClassDef, lookaheadClassDef));
                        break;
                    case 3:
                        // Format 3 has four counted arrays in sequence: backtrack coverages, input
                        // coverages, lookahead coverages and lookup records. Each count is read
                        // just before its array.
                        int backtrackGlyphCount = reader.ReadUInt16();
                        Coverage[] backtrackCoverages = new Coverage[backtrackGlyphCount];
                        Coverage[] inputCoverages, lookaheadCoverages;
                        int posLookupRecordCount;
                        PosLookupRecord[] posLookupRecords;
                        for (int i = 0; i < backtrackGlyphCount; i++)
                        {
                            backtrackCoverages[i] = this.GetCoverage(offset + reader.ReadUInt16(), reader);
                        }
                        // backtrackGlyphCount is reused to hold the input count here and the
                        // lookahead count below. Each array keeps its own size because it is
                        // created before the variable is overwritten.
                        backtrackGlyphCount = reader.ReadUInt16();
                        inputCoverages = new Coverage[backtrackGlyphCount];
                        for (int i = 0; i < backtrackGlyphCount; i++)
                        {
                            inputCoverages[i] = this.GetCoverage(offset + reader.ReadUInt16(), reader);
                        }
                        backtrackGlyphCount = reader.ReadUInt16();
                        lookaheadCoverages = new Coverage[backtrackGlyphCount];
                        for (int i = 0; i < backtrackGlyphCount; i++)
                        {
                            lookaheadCoverages[i] = this.GetCoverage(offset + reader.ReadUInt16(), reader);
                        }

                        // The lookup records come last and are read where the stream stands.
                        posLookupRecordCount = reader.ReadUInt16();
                        posLookupRecords = new PosLookupRecord[posLookupRecordCount];
                        for (int i = 0; i < posLookupRecordCount; i++)
                        {
                            posLookupRecords[i] = PosLookupRecord.Read(reader);
                        }
                        this.AddPositioningSubtable(new ChainingContextPositioningFormat3(backtrackCoverages, inputCoverages, lookaheadCoverages, posLookupRecords));
                        break;

                    default: break;
                }
            }
            finally
            {
                reader.BaseStream.Position = oldPosition;
            }
        }

        /// <summary>
        /// Reads an extension subtable, which wraps another subtable of any type behind a 32-bit
        /// offset.
        /// </summary>
        private void ReadExtensionPositioning(long offset, BinaryReader reader)
        {
            long oldPosition = reader.BaseStream.Position;
            reader.BaseStream.Position = offset;
            try
            {
                if (reader.ReadInt16() != 1) // always 1
                    return; // only support PosFormat1
                // The wrapped subtable's real type comes from this field, not from the enclosing
                // lookup.
                LookupType posLookupType = (LookupType)reader.ReadUInt16();
                // The 32-bit offset is relative to the start of the extension subtable. The
                // wrapped subtable is then read exactly as if the lookup had pointed to it
                // directly.
                int posOffset = reader.ReadInt32();
                this.ReadPositioningSubtable(posLookupType, offset + posOffset, reader);
            }
            finally
            {
                reader.BaseStream.Position = oldPosition;
            }
        }
        /// <summary>
        /// Passes a subtable to the reader for its lookup type. The method does not move the stream
        /// itself, because every reader it calls saves and restores the position.
        /// </summary>
        private void ReadPositioningSubtable(LookupType posLookupType, long offset, BinaryReader reader)
        {
            // skip unsupport position subtable
            switch (posLookupType)
            {
                case LookupType.SingleAdjustment:
                    this.ReadSinglePositioning(offset, reader);
                    break;
                case LookupType.PairAdjustment:
                    this.ReadPairPositioning(offset, reader);
                    break;
                case LookupType.CursiveAttachment:
                    this.ReadCursivePositioning(offset, reader);
                    break;
                case LookupType.MarkToBaseAttachment:
                    this.ReadMarkToBasePositioning(offset, reader);
                    break;
                case LookupType.MarkToLigatureAttachment:
                    this.ReadMarkToLigaturePositioning(offset, reader);
                    break;
                case LookupType.MarkToMarkAttachment:
                    this.ReadMarkToMarkPositioning(offset, reader);
                    break;
                case LookupType.ContextPositioning:
                    this.ReadContextPositioning(offset, reader);
                    break;
                case LookupType.ChainedContextPositioning:
                    this.ReadChainingContextPositioning(offset, reader);
                    break;
                case LookupType.ExtensionPositioning:
                    this.ReadExtensionPositioning(offset, reader);
                    break;

                default: break;
            }
        }
        /// <summary>
        /// Reads one lookup table: its type, flag and subtable offsets. The Lookup built from the
        /// type and flag is added to cea before any subtable is read, so it is present even when
        /// none of its subtables is recognized.
        /// </summary>
        private void ReadLookup(long offset, BinaryReader reader)
        {
            long oldPosition = reader.BaseStream.Position;
            reader.BaseStream.Position = offset;
            try
            {
                LookupType lookupType = (LookupType)reader.ReadUInt16();
                ushort lookupTableFlag = reader.ReadUInt16();
                ushort subTableCount = reader.ReadUInt16();
                Lookup lookup = new Lookup(lookupType, lookupTableFlag);
                cea.Add(lookup);

                for (int i = 0; i < subTableCount; i++)
                {
                    // Subtable offsets are relative to the lookup start. Because each reader
                    // restores the position, the loop can read the offsets one after another.
                    ushort subOffset = reader.ReadUInt16();
                    this.ReadPositioningSubtable(lookupType, offset + subOffset, reader);
                }

                // The mark filtering set index follows the subtable offset array, so it can be
                // read only after every subtable offset has been consumed. Whether the index is
                // present is decided by UseMarkFilteringSet on the Lookup built from the flag.
                if (lookup.UseMarkFilteringSet)
                {
                    lookup.MarkFilteringSet = reader.ReadUInt16();
                }
            }
            finally
            {
                reader.BaseStream.Position = oldPosition;
            }
        }
        /// <summary>
        /// Reads the GPOS table if the font has one. A font without GPOS is not an error: the
        /// method returns true on every path, and Init ignores the result anyway.
        /// </summary>
        private bool SetGpos()
        {
            Stream stream_1 = this.GetFontTableStream("GPOS");
            if (stream_1 == null)
            {
                return true;
            }
            using (stream_1)
            {
                using (BigEndianBinaryReader binaryReader = new BigEndianBinaryReader(stream_1))
                {
                    // The header starts with a 32-bit version, followed by three 16-bit offsets
                    // that are all relative to the table start.
                    binaryReader.ReadInt32(); // version
                    ushort offsetToScriptList = binaryReader.ReadUInt16();
                    ushort offsetToFeatureList = binaryReader.ReadUInt16();
                    ushort offsetToLookupList = binaryReader.ReadUInt16();
                    // ScriptList table:
                    cdy = Script.GetScripts(offsetToScriptList, binaryReader);
                    // FeatureList tables:
                    cdz = FeatureTable.GetFeatureTables(offsetToFeatureList, binaryReader);

                    // LookupList table:
                    binaryReader.BaseStream.Position = offsetToLookupList;
                    // The position is set explicitly just above, so this count is read correctly
                    // wherever the script and feature readers leave the stream. The count is
                    // followed by that many offsets relative to the list start, and lookups are
                    // read and added to cea in list order.
                    ushort lookupCount = binaryReader.ReadUInt16();
                    for (int i = 0; i < lookupCount; i++)
                    {
                        ushort lookupOffset = binaryReader.ReadUInt16();
                        this.ReadLookup(offsetToLookupList + lookupOffset, binaryReader);
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Reads the kern table into cdu, one KernSubtable per subtable. If there is no table, cdu
        /// is left as it was; a version other than 0 gives an empty array.
        /// </summary>
        private bool SetKern()
        {
            Stream stream_1 = this.GetFontTableStream("kern");
            if (stream_1 == null)
            {
                return true;
            }
            using (stream_1)
            {
                using (BigEndianBinaryReader binaryReader = new BigEndianBinaryReader(stream_1))
                {
                    if (binaryReader.ReadUInt16() != 0) // version
                    {
                        cdu = new KernSubtable[0];
                        return true;
                    }
                    int subtableCount = binaryReader.ReadUInt16();
                    cdu = new KernSubtable[subtableCount];
                    // Subtables are laid out one after another with no offset array, so
                    // subtableOffset tracks where the current one starts.
                    long subtableOffset = binaryReader.BaseStream.Position;
                    for (int i = 0; i < subtableCount; i++)
                    {
                        cdu[i] = KernSubtable.GetKernSubtable(subtableOffset, binaryReader);
                        // After a subtable is read, the reader returns to its header, skips the
                        // 16-bit version and adds the 16-bit length to find the next one. A first
                        // subtable at 4 with length 20 puts the second at 24, wherever
                        // GetKernSubtable left the stream.
                        binaryReader.BaseStream.Position = subtableOffset;
                        binaryReader.ReadUInt16();
                        subtableOffset += binaryReader.ReadUInt16(); // The byte length of this subtable
                        // (including the header), for moving to next subtable
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Reads glyph class definitions from GDEF when present. A font without GDEF, or with a
        /// zero class definition offset, leaves cdp untouched. The method always returns true.
        /// </summary>
        private bool SetGdef()
        {
            Stream stream_1 = this.GetFontTableStream("GDEF");
            if (stream_1 == null)
            {
                return true;
            }
            using (stream_1)
            {
                using (BigEndianBinaryReader binaryReader = new BigEndianBinaryReader(stream_1))
                {
                    // The header's 32-bit version is skipped, and the glyph class definition
                    // offset that follows is relative to the table start.
                    binaryReader.ReadInt32(); // version
                    long classDefOffset = binaryReader.ReadUInt16();
                    if (classDefOffset != 0)
                    {
                        this.ReadGlyphClassDefinitions(classDefOffset, binaryReader);
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Fills cdp, indexed by glyph ID, from a class definition table. The array is sized by
        /// ceh, which SetHead reads from maxp, so Init must run SetHead first. Glyph IDs at or
        /// above the array length are ignored.
        /// </summary>
        private void ReadGlyphClassDefinitions(long offset, BinaryReader reader)
        {
            long oldPosition = reader.BaseStream.Position;
            reader.BaseStream.Position = offset;
            try
            {
                int format = reader.ReadUInt16();

                if (format == 1)
                {
                    int startGlyphID = reader.ReadUInt16();
                    int glyphCount = reader.ReadUInt16();

                    // With a glyphCount of 0, cdp is not replaced.
                    if (glyphCount > 0)
                    {
                        // Class values are 16-bit big-endian. Skipping one byte before the loop
                        // and one after each value makes each cast read a low byte, so the bytes
                        // 00 02 give class 2.
                        reader.ReadByte();
                        cdp = new GlyphClass[ceh];
                        for (int i = 0; i < glyphCount; i++)
                        {
                            GlyphClass glyphClass = (GlyphClass)reader.ReadByte();
                            // Format 1 covers consecutive glyphs, so value i belongs to glyph
                            // startGlyphID + i. With startGlyphID 30, the third value sets
                            // cdp[32].
                            int glyphId = startGlyphID + i;
                            if (glyphId < cdp.Length)
                                cdp[glyphId] = glyphClass;
                            reader.ReadByte();
                        }
                    }
                }
                else if (format == 2)
                {
                    // Format 2 lists ranges of glyphs that share one class.
                    int classRangeCount = reader.ReadUInt16();
                    if (classRangeCount > 0)
                    {
                        cdp = new GlyphClass[ceh];
                        for (int i = 0; i < classRangeCount; i++)
                        {
                            ushort startGlyphID = reader.ReadUInt16();
                            int endGlyphID = reader.ReadUInt16();
                            // The 16-bit class field is read as its high byte, which is skipped,
                            // and then its low byte.
                            reader.ReadByte();
                            GlyphClass glyphClass = (GlyphClass)reader.ReadByte();
                            // Both ends of the range are inclusive, and the loop stops at
                            // cdp.Length. A range from 10 to 12 with class 3 sets cdp[10], cdp[11]
                            // and cdp[12], and later ranges overwrite earlier ones where they
                            // overlap.
                            for (int j = startGlyphID; j <= endGlyphID && j < cdp.Length; ++j)
                                cdp[j] = glyphClass;
                        }
                    }
                }
            }
            finally
            {
                reader.BaseStream.Position = oldPosition;
            }
        }
        /// <summary>
        /// Reads font-wide metrics from head and hhea, which are required, and from maxp, vhea,
        /// OS/2 and post, which are used when present. If head or hhea is absent, Initialize is
        /// called and false is returned, which stops Init.
        /// </summary>
        private bool SetHead()
        {
            Stream stream_1 = this.GetFontTableStream("head");
            if (stream_1 == null)
            {
                Initialize();
                return false;
            }
            using (stream_1)
            {
                using (BigEndianBinaryReader binaryReader = new BigEndianBinaryReader(stream_1))
                {
                    // unitsPerEm sits at byte 18 of head. cco later scales design units, for
                    // example in GetGlyphWidth and in the OS/2 line gap below.
                    binaryReader.BaseStream.Position = 18L;
                    cco = binaryReader.ReadUInt16();
                    // Move to the font's bounding box: xMin, yMin, xMax, yMax
                    binaryReader.BaseStream.Position += 16L;
                    // The 16-byte skip above passes the created and modified timestamps. The four
                    // reads then follow the box order, and cct takes the macStyle field that comes
                    // right after the box.
                    ccp = binaryReader.ReadInt16();
                    ccq = binaryReader.ReadInt16();
                    ccr = binaryReader.ReadInt16();
                    ccs = binaryReader.ReadInt16();
                    cct = binaryReader.ReadUInt16();
                    binaryReader.BaseStream.Position = 51L;
                    cdo = binaryReader.ReadUInt16() == 0;
                }
            }
            // Get some additional properties from other tables:
            stream_1 = this.GetFontTableStream("hhea");
            if (stream_1 == null)
            {
                Initialize();
                return false;
            }
            using (stream_1)
            {
                using (BigEndianBinaryReader binaryReader2 = new BigEndianBinaryReader(stream_1))
                {
                    // hhea holds the ascender, descender and line gap at bytes 4, 6 and 8. The
                    // descender is stored as a negative number, so its absolute value goes into
                    // cdf. All three may be replaced below by OS/2 values.
                    binaryReader2.BaseStream.Position = 4L;
                    cde = (ushort)binaryReader2.ReadInt16();
                    cdf = (ushort)Math.Abs(binaryReader2.ReadInt16());
                    cdd = binaryReader2.ReadInt16();
                    // numberOfHMetrics, the count of full horizontal metric records, sits at byte
                    // 34.
                    binaryReader2.BaseStream.Position = 34L;
                    ccm = binaryReader2.ReadUInt16();
                }
            }
            stream_1 = this.GetFontTableStream("maxp");
            if (stream_1 != null)
            {
                using (stream_1)
                {
                    using (BigEndianBinaryReader binaryReader3 = new BigEndianBinaryReader(stream_1))
                    {
                        int verNumber = binaryReader3.ReadInt32();
                        // Versions 1.0 (0x10000) and 0.5 (0x5000) both have numGlyphs right after
                        // the version. Any other version leaves ceh as it was.
                        if (verNumber == 0x10000 || verNumber == 0x00005000)
                        {
                            ceh = binaryReader3.ReadUInt16();
                        }
                    }
                }
            }
            stream_1 = this.GetFontTableStream("vhea");
            if (stream_1 != null)
            {
                using (stream_1)
                {
                    using (BigEndianBinaryReader binaryReader4 = new BigEndianBinaryReader(stream_1))
                    {
                        // vhea follows the layout of hhea: three 16-bit metrics from byte 4, and
                        // the count of long vertical metrics at byte 34.
                        binaryReader4.BaseStream.Position = 4L;
                        cdg = binaryReader4.ReadUInt16();
                        cdh = binaryReader4.ReadUInt16();
                        cdi = binaryReader4.ReadInt16();

                        binaryReader4.BaseStream.Position = 34L;
                        ccn = binaryReader4.ReadUInt16();
                    }
                }
            }
            // Initialize some properties:
            ccx = 0;
            // These defaults stay when the font has no OS/2 table. ccy stays null, which makes
            // GetPanoseIndex return -1 for this font.
            cdl = 0;
            ccy = null;
            // The OS/2 table might not exist
            stream_1 = this.GetFontTableStream("OS/2");
            if (stream_1 != null)
            {
                using (stream_1)
                {
                    using (BigEndianBinaryReader binaryReader5 = new BigEndianBinaryReader(stream_1))
                    {
                        // OS/2 starts with the version, average character width and weight class.
                        // The width class is skipped, and fsType goes into ccx.
                        ccu = binaryReader5.ReadUInt16();
                        ccv = binaryReader5.ReadUInt16();
                        ccw = binaryReader5.ReadUInt16();
                        binaryReader5.BaseStream.Position += 2L;
                        ccx = binaryReader5.ReadUInt16();
                        // The 20 bytes skipped are ten 16-bit subscript, superscript and strikeout
                        // fields. sFamilyClass then goes into cdl and the 10-byte PANOSE
                        // classification into ccy.
                        binaryReader5.BaseStream.Position += 20L;
                        cdl = binaryReader5.ReadUInt16();
                        ccy = binaryReader5.ReadBytes(10);
                        // The number of bytes skipped depends on the version. 22 passes the four
                        // 32-bit Unicode range fields, the 4-byte vendor ID and fsSelection, while
                        // version 0 skips 10.
                        if (ccu == 0)
                        {
                            binaryReader5.BaseStream.Position += 10;
                        }
                        else
                        {
                            binaryReader5.BaseStream.Position += 22;
                        }
                        // For a version above 0, these reads take usFirstCharIndex,
                        // usLastCharIndex, the typographic ascender, descender and line gap, and
                        // then the Windows ascent and descent, which replace the hhea values in
                        // cde and cdf.
                        ccz = binaryReader5.ReadUInt16();
                        cda = binaryReader5.ReadUInt16();
                        cdb = binaryReader5.ReadInt16();
                        cdc = binaryReader5.ReadInt16();
                        short lineValue = binaryReader5.ReadInt16();
                        cde = binaryReader5.ReadUInt16();
                        cdf = binaryReader5.ReadUInt16();
                        // cdd is recomputed as the typographic line gap minus the Windows ascent
                        // and descent plus cco, with a floor of 0. With a line gap of 200, ascent
                        // 900, descent 200 and cco 1000, the result is 100. A line gap of 90 gives
                        // -10, which becomes 0.
                        cdd = (short)Math.Max(0, lineValue - cde - cdf + cco);
                        // The x-height and cap-height fields exist only from version 2 on, 8 bytes
                        // past the current position after the two code page range fields. They are
                        // read only when the stream is also longer than 86 bytes.
                        if (ccu > 1 && stream_1.Length > 86)
                        {
                            binaryReader5.BaseStream.Position += 8L;
                            cdk = binaryReader5.ReadInt16();
                            cdj = binaryReader5.ReadInt16();
                        }
                        else
                        {
                            // Without those fields, cdj is estimated as 0.7 of cco and cdk as half
                            // of that. With cco 2048, cdj is 1433 and cdk is 716.
                            cdj = (short)(0.7 * cco);
                            cdk = (short)(cdj / 2);
                        }
                    }
                }
            }

            cdn = 0.0f;
            cdm = false;

            // The post table might not exist, in which case these properties remain 0:
            stream_1 = this.GetFontTableStream("post");
            if (stream_1 != null)
            {
                using (stream_1)
                {
                    using (BigEndianBinaryReader binaryReader6 = new BigEndianBinaryReader(stream_1))
                    {
                        binaryReader6.BaseStream.Position = 4L;
                        short part1 = binaryReader6.ReadInt16();
                        int part2 = binaryReader6.ReadUInt16();
                        // The italic angle is stored as a signed 16-bit whole part followed by a
                        // 16-bit fraction, which are combined here into one float.
                        cdn = part1 + part2 / 16384.0f;
                        binaryReader6.BaseStream.Position += 4L;
                        // The skip passes the underline position and thickness. The 32-bit
                        // isFixedPitch field sets cdm whenever it is nonzero.
                        cdm = binaryReader6.ReadInt32() != 0;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Reads the font's names from the name table. Records with name IDs 1, 4 and 6 are decoded
        /// and sorted into three lists, and then one record per ID is chosen by preference. IDs 4
        /// and 1 are required, and if either is missing, Initialize is called and false is
        /// returned. ID 6 is optional.
        /// </summary>
        private bool SetName()
        {
            Stream stream_1 = this.GetFontTableStream("name");
            if (stream_1 == null)
            {
                Initialize();
                return false;
            }
            List<NameRecord> names4 = new List<NameRecord>();
            List<NameRecord> names1 = new List<NameRecord>();
            List<NameRecord> names6 = new List<NameRecord>();
            using (stream_1)
            {
                using (BigEndianBinaryReader binaryReader = new BigEndianBinaryReader(stream_1))
                {
                    // Goto beyond the version number
                    binaryReader.BaseStream.Position = 2L;

                    // After the format field come the record count and the offset of the string
                    // storage, relative to the table start. The 12-byte records follow.
                    int count = binaryReader.ReadUInt16();
                    int offset = binaryReader.ReadUInt16();
                    for (int i = 0; i < count; i++)
                    {
                        int platformID = binaryReader.ReadUInt16();
                        int encodingID = binaryReader.ReadUInt16();
                        int languageID = binaryReader.ReadUInt16();
                        int nameID = binaryReader.ReadUInt16();
                        int length = binaryReader.ReadUInt16();
                        // shift is the string's position within the storage area, so the string
                        // starts at offset + shift.
                        int shift = binaryReader.ReadUInt16();
                        // Records for other names are skipped without moving the stream, because
                        // all six of their fields have already been read.
                        if (nameID != 1 && nameID != 4 && nameID != 6) // is this name needed?
                        {
                            continue;
                        }
                        // Remember the current position
                        long currentPosition = binaryReader.BaseStream.Position;
                        // The jump to the string is undone at the end of the loop, so the next
                        // record is read from the record list.
                        binaryReader.BaseStream.Position = (long)(offset + shift);
                        string decodedName;
                        byte[] nameString = binaryReader.ReadBytes(length);
                        // Platform 0, platform 3, and platform 2 with encoding 1 are decoded as
                        // UTF-16 big-endian. && binds tighter than ||, so encodingID is checked
                        // only for platform 2.
                        if (platformID == 0 || platformID == 3 || platformID == 2 && encodingID == 1)
                        {
                            //Unicode encoding, using UTF-16 big endian encoding
                            decodedName = System.Text.Encoding.BigEndianUnicode.GetString(nameString, 0, nameString.Length);
                        }
                        else if (platformID == 1) // Macintosh encoding
                        {
                            // Macintosh names are always decoded with language 0 here, whatever
                            // their languageID.
                            decodedName = DecodeMacintoshText(0, nameString);
                        }
                        else
                        { // other platforms
                            try
                            {
                                // For other platforms the languageID is tried first. If
                                // DecodeMacintoshText throws, decoding falls back to language 0.
                                decodedName = DecodeMacintoshText(languageID, nameString);
                            }
                            catch (Exception)
                            {
                                decodedName = DecodeMacintoshText(0, nameString);
                            }
                        }
                        // Keep only the first line of the name:
                        decodedName = decodedName.Trim(new char[] { ' ', '\0' }).Split(new char[] { '\n', '\r' })[0];

                        // By this point decodedName has been trimmed of spaces and NULs at both
                        // ends and cut at the first line break, so "Name\r\nMore" is stored as
                        // "Name". The switch files the record by name ID.
                        switch (nameID)
                        {
                            case 1:
                                names1.Add(new NameRecord(platformID, encodingID, languageID, decodedName));
                                break;
                            case 4:
                                names4.Add(new NameRecord(platformID, encodingID, languageID, decodedName));
                                break;
                            case 6:
                                names6.Add(new NameRecord(platformID, encodingID, languageID, decodedName));
                                break;
                        }
                        // Move the file pointer back to where it was
                        binaryReader.BaseStream.Position = currentPosition;
                    }
                }
            }
            // First choice: Windows names in encoding 0 or 1 with language 1033.
            System.Predicate<NameRecord> isWindowsEnglish = (NameRecord nr) =>
            {
                if (nr.platformID == 3)
                {
                    if (nr.encodingID == 1 || nr.encodingID == 0)
                        return nr.languageID == 1033;
                }
                return false;
            };
            // Second choice: Macintosh platform, encoding 0, language 0.
            System.Predicate<NameRecord> isMacRoman = (NameRecord nr) =>
            {
                return nr.platformID == 1 && nr.encodingID == 0 && nr.languageID == 0;
            };
            // Last choice: any Windows name in encoding 0 or 1, whatever its language.
            System.Predicate<NameRecord> isWindows = (NameRecord nr) =>
            {
                return nr.platformID == 3 && (nr.encodingID == 1 || nr.encodingID == 0);
            };

            // List.Find returns default(NameRecord) when nothing matches, which isEmpty detects.
            // The three predicates are tried in order of preference, and the same search is
            // repeated below for each name ID.
            NameRecord record = names4.Find(isWindowsEnglish);
            if (record.isEmpty)
                record = names4.Find(isMacRoman);
            if (record.isEmpty)
                record = names4.Find(isWindows);
            // Name ID 4 fills ccj and is required.
            if (!record.isEmpty)
                ccj = record.name;
            else
            {
                Initialize();
                return false;
            }

            record = names1.Find(isWindowsEnglish);
            if (record.isEmpty)
                record = names1.Find(isMacRoman);
            if (record.isEmpty)
                record = names1.Find(isWindows);
            // Name ID 1 fills cck and is also required.
            if (!record.isEmpty)
                cck = record.name;
            else
            {
                Initialize();
                return false;
            }


            record = names6.Find(isWindowsEnglish);
            if (record.isEmpty)
                record = names6.Find(isMacRoman);
            if (record.isEmpty)
                record = names6.Find(isWindows);
            // When no ID 6 record is found, ccl keeps its previous value and the method still
            // succeeds.
            if (!record.isEmpty)
                ccl = record.name;
            return true;
        }
        /// <summary>
        /// Only checks that the font has a loca table. The stream is disposed without being read,
        /// and a missing table calls Initialize and stops Init.
        /// </summary>
        private bool SetLoca()
        {
            Stream stream_1 = this.GetFontTableStream("loca");
            if (stream_1 == null)
            {
                Initialize();
                return false;
            }

            stream_1.Dispose();

            return true;
        }
        /// <summary>
        /// Makes the same presence check for glyf.
        /// </summary>
        private bool SetGlyf()
        {
            Stream stream_1 = this.GetFontTableStream("glyf");
            if (stream_1 == null)
            {
                Initialize();
                return false;
            }

            stream_1.Dispose();

            return true;
        }

        #region ** utils

        /// <summary>
        /// Returns an integer corresponding to the 4 character code,
        /// which is used whenever this particular table, like "cmap", is accessed.
        /// </summary>
        /// <param name="tableName">The 4-character name of the font table, like "cmap".</param>
        /// <returns>32bit number for the tag of the font table.</returns>
        protected static int GetTableCode(string tableName)
        {
            // Characters are packed from last to first, so the first character ends up in the
            // lowest byte. "cmap" gives 0x70616D63, with 'c' (0x63) lowest and 'p' (0x70) highest.
            int returnValue = 0;
            for (int i = tableName.Length - 1; i >= 0; i--)
            {
                returnValue = returnValue << 8;
                returnValue = returnValue + tableName[i];
            }
            return returnValue;
        }
        #endregion

        #region ** object model
        /// <summary>
        /// Loads the font by running the table readers in order, stopping at the first that fails.
        /// The order matters: SetHead sets cco and ceh, which later steps such as
        /// ReadGlyphClassDefinitions use. The GPOS result is ignored because nothing follows it.
        /// </summary>
        protected virtual void Init()
        {
            if (!SetHead()) return;
            if (!SetName()) return;
            if (!ReadCMap()) return;
            if (!SetHorAdvance()) return;
            if (!SetLoca()) return;
            if (!SetGlyf()) return;
            // opentype dont' need them except kern table
            if (!SetKern()) return;
            if (!SetGdef()) return;
            SetGpos();
        }

        /// <summary>
        /// Gets a stream corresponding to font's table
        /// (you have to dispose the stream when it is no longer needed!).
        /// The parameter is the name of the table, like "loca".
        /// If the table doesn't exist, null is returned.
        /// </summary>
        /// <param name="name">Font table name</param>
        /// <returns>Stream</returns>
        public virtual Stream GetFontTableStream(string name)
        {
            // The table readers in this file release each stream they get through a using block or
            // Dispose.
            return FontFileReader.GetStream(this, name);
        }

        /// <summary>
        /// Looks the character up in the code-point maps. cds is consulted only when cdq is false
        /// or cdr is null. cdr is checked directly and, when cdq is set, also at the code ch |
        /// 0xF000 for characters up to 0xFF.
        /// </summary>
        public bool IsCharSupported(char ch)
        {
            if (!cdq || cdr == null)
            {
                if (cds != null && cds.ContainsKey((ushort)ch))
                {
                    return true;
                }
            }
            if (cdr != null)
            {
                if (cdr.ContainsKey((ushort)ch))
                {
                    return true;
                }

                if (cdq && ch <= 0xFF)
                {
                    // For example, 'A' (0x41) is also looked up as 0xF041.
                    ushort renrevo = (ushort)((int)ch | 0xf000);
                    if (cdr.ContainsKey(renrevo))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the PANOSE index of current font. The index is the sum of absolute value of every difference between the two fonts
        /// </summary>
        /// <param name="fss"> The font to compare with </param>
        /// <returns>The PANOSE index of current font</returns>
        public int GetPanoseIndex(FontSubSet fss)
        {
            // -1 means the fonts cannot be compared. This happens when either font is invalid,
            // their IsFixedPitch values differ, either lacks PANOSE bytes, the arrays are empty or
            // differ in length, or the first bytes differ.
            if (IsInvalid || fss.IsInvalid)
                return -1;
            if (IsFixedPitch != fss.IsFixedPitch)
                return -1;
            if (ccy == null || fss.ccy == null)
                return -1;
            if (ccy.Length == 0 || ccy.Length != fss.ccy.Length)
                return -1;
            if (ccy[0] != fss.ccy[0])
                return -1;
            else
            {
                // Otherwise the index sums the absolute differences of the remaining bytes, so 0
                // means every compared byte matches. Bytes 11 and 6 against 11 and 4 add 2.
                int index = 0;
                for (int i = 1; i < ccy.Length; i++)
                    index += Math.Abs(ccy[i] - fss.ccy[i]);
                return index;
            }
        }

        /// <summary>
        /// Gets the width of the specific glyph
        /// </summary>
        /// <param name="glyphIndex">The index of glyph</param>
        /// <returns>The width of the specific glyph</returns>
        public int GetGlyphWidth(int glyphIndex)
        {
            // When no widths are loaded, the width is 0. Otherwise the design-unit width is scaled
            // to a 1000-unit em with integer division, so a width of 1229 units in a font where
            // cco is 2048 gives 600.
            if (ceb == null)
                return 0;
            return 1000 * GetGlyphWidthInternal(glyphIndex) / cco;
        }
        #endregion

        #region ** internal
        internal ushort GetGlyphWidthInternal(int a)
        {
            if (ceb == null)
                return 0;
            // Any index past ced gets the width stored at ced, so glyphs beyond the last stored
            // advance all share it.
            if (a <= ced)
                return ceb[a];
            return ceb[ced];
        }

        internal ushort GetGlyphHeightInternal(int a)
        {
            // Heights follow the same rule, with ceg as the last stored index in cee.
            if (a <= ceg)
                return cee[a];
            return cee[ceg];
        }
        #endregion ** internal
    }
}
