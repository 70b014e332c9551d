/*
 * Turns one glyph's charstring bytes into a cached array of path segments in font units and
 * records the glyph's bounding box. GetCommands locks on the owning CffFont, builds a fresh
 * CharStringState and runs Execute, which pins the bytes and hands them to Interpret. Interpret
 * decodes operands onto the shared stack and applies each operator, calling Execute on local or
 * global subroutines with the same state, so the stack, current point, hint count and segment list
 * carry across calls. The finished segment list becomes an array, its bounds are computed, and the
 * array is kept until ClearCommands drops it.
 */
using System;
using System.Numerics;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.OpenType
{
    public partial class CffFont
    {
        public partial class CharString2
        {
            /// <summary>
            /// The unlocked read returns an array that is already built. The locked re-read stops a
            /// thread that waited on the lock from interpreting the same glyph a second time.
            /// Locking on the font makes builds run one at a time for all glyphs that pass the same
            /// font.
            /// </summary>
            internal FloatPair[] GetCommands(CffFont font)
            {
                var result = this.commands;
                if (result != null) return result;

                lock (font)
                {
                    result = this.commands;
                    if (result != null) return result;

                    // Each build gets a new state: empty stack and segment list, current point
                    // (0,0), no hints, Ended false. Its local subroutines come from the font
                    // dictionary that FDSelect assigns to this glyph index.
                    var state = new CharStringState(font, this.glyphIndex);
                    Execute(state);

                    result = state.segments.ToArray();
                    // A charstring that draws nothing, such as one that is only endchar, yields a
                    // zero-length array. Bounds are then not touched, so Left, Right, Bottom and
                    // Top keep their earlier values, which are zero for a glyph never built.
                    if (result.Length != 0)
                    {
                        ComputeBounds(result);
                    }

                    this.commands = result;
                }
                return result;
            }

            /// <summary>
            /// Forwards to GetCommands and does nothing else.
            /// </summary>
            internal FloatPair[] a(CffFont font) => GetCommands(font);

            /// <summary>
            /// Drops the cached segments so the next GetCommands interprets the bytes again. The
            /// null test outside the lock only avoids taking the lock when nothing is cached.
            /// Bounds stay as they are until that rebuild.
            /// </summary>
            internal void ClearCommands(CffFont font)
            {
                if (this.commands != null)
                {
                    lock (font)
                    {
                        this.commands = null;
                    }
                }
            }

            /// <summary>
            /// Reads each segment's First and Second once and seeds the extremes from element 0,
            /// which is why GetCommands calls this only for a non-empty array. Y grows upward: the
            /// smallest Y becomes Bottom and the largest becomes Top. Example: points (10,0),
            /// (50,700) and (90,0) give Left 10, Right 90, Bottom 0 and Top 700.
            /// </summary>
            private void ComputeBounds(FloatPair[] points)
            { // Value in FontUnit.
                var point = points[0];
                var minX = point.First;
                var minY = point.Second;
                var maxX = minX;
                var maxY = minY;
                for (int i = 1; i < points.Length; i++)
                {
                    point = points[i];
                    minX = Math.Min(minX, point.First);
                    maxX = Math.Max(maxX, point.First);
                    minY = Math.Min(minY, point.Second);
                    maxY = Math.Max(maxY, point.Second);
                }
                this.Left = minX;
                this.Right = maxX;
                this.Bottom = minY;
                this.Top = maxY;
            }

            // Character strings are syntactically identical to T2 char strings
            // but need some differences of processing.
            private unsafe void Execute(CharStringState state)
            {
                // Depth counts nested subroutine calls. The glyph itself runs at 0, and callsubr
                // or callgsubr raises the count by one before calling Execute. Ten levels of
                // nesting pass; an eleventh reaches ErrorThrower.
                if (state.Depth > MaxDepth) {
                    ErrorThrower.ThrowErrorInt02(MaxDepth);
                }

                var length = data.Length;
                // The array is pinned only while Interpret walks it with raw pointers bounded by
                // buf + length.
                fixed (byte* buf = data)
                {
                    Interpret(state, buf, buf + length);
                }
            }

            private unsafe void Interpret(CharStringState state, byte* ptr, byte* end)
            {
                // The operand stack lives in the shared state, so a subroutine consumes operands
                // its caller pushed and leaves its own values for the caller.
                var stack = state.operands;
                // Runs until the bytes end or until return (11) or endchar (14) leaves early. For
                // a subroutine, reaching the end of its bytes works like return.
                while (ptr < end)
                {
                    // The lead byte decides the kind of item: 12 is the escape prefix, 28 a 16-bit
                    // integer, other values below 32 one-byte operators, 32 to 254 compact
                    // integers and 255 a 16.16 fixed value. Every operand branch ends in continue,
                    // so only operators reach the switch below.
                    int code = ptr[0]; // operator

                    #region operator
                    // Two-byte operator
                    OperatorInfo2 op = null;
                    if (code == 12) // Escape byte
                    {
                        // Only escape codes 34 to 37 are known. Any other second byte leaves op
                        // null, so the operator is skipped and its operands stay on the stack.
                        code = ptr[1];
                        if (code >= 34 && code < 38)
                        {
                            op = EscapeOperators[code - 34]; // Because the table doesn't include 0-33, need to subtract 34.
                        }

                        // Skip escape byte and operator
                        ptr += 2;
                    } // Short integer
                    else if (code == 28)
                    {
                        // Example: bytes 28, 0xFF, 0x38 push -200. The value is read as signed 16
                        // bits, and the pointer then moves past all three bytes.
                        stack.AddLast(new IntNode(BigEndian.ReadInt16AsInt32(ptr + 1)));
                        ptr += 3; // Skip size and operator
                        continue;
                    }
                    else if (code < 32)
                    {
                        // CFF (version 1) charstrings end a subroutine with return and the glyph with
                        // endchar; these codes are reserved in CFF2.
                        if (code == 11)
                        {
                            // Return ends only this Interpret call. The calling callsubr case then
                            // restores Depth and carries on after its own call.
                            return;
                        }
                        if (code == 14)
                        {
                            // Ended makes each enclosing callsubr level return at once instead of
                            // resuming its own bytes.
                            state.Ended = true;
                            return;
                        }
                        // Operators has an entry for every code from 0 to 31, so this index is
                        // always in range. A null entry, such as code 9 or 15, skips the operator
                        // and leaves the stack as it is.
                        op = Operators[code];

                        // Skip size or operator
                        ptr++;
                    }

                    // Define number   
                    // integer
                    else if (code < 247)
                    {
                        // One-byte integers 32 to 246 map to -107 to 107; byte 139 is zero.
                        stack.AddLast(new IntNode(code - 139));
                        ptr++;
                        continue;
                    }
                    else if (code < 251)
                    {
                        // Bytes 247 to 250 plus one following byte give 108 to 1131. For example,
                        // 248, 136 gives 1*256 + 136 + 108 = 500.
                        stack.AddLast(new IntNode((code - 247) * 256 + ptr[1] + 108));
                        ptr += 2;
                        continue;
                    }
                    else if (code < 255)
                    {
                        // Mirror of the positive form, covering -108 to -1131. For example, 252,
                        // 136 gives -256 - 136 - 108 = -500.
                        stack.AddLast(new IntNode((-(code - 251)) * 256 - ptr[1] - 108));
                        ptr += 2;
                        continue;
                    }
                    else
                    {
                        // 16.16 fixed point number
                        stack.AddLast(new FloatNode(BigEndian.ReadFixed16Dot16(ptr + 1)));
                        // Skips the marker byte and the four bytes of the 16.16 value.
                        ptr += 5;
                        continue;
                    }
                    #endregion

                    if (op != null)
                    {
                        // ArgCount is a minimum, not an exact count. Operators that take repeated
                        // groups check only that one group is present, and each case consumes the
                        // extra values itself.
                        if (stack.Count < op.ArgCount)
                        {
                            ErrorThrower.ThrowFontChunkError(op.Operator, op.ArgCount, stack.Count);
                        }

                        switch (op.Operator)
                        {
                            // hstem
                            case CharStringOperator.HStem:
                            // vstem
                            case CharStringOperator.VStem:
                            // hstemhm
                            case CharStringOperator.HStemHm:
                            // vstemhm
                            case CharStringOperator.VStemHm:
                                // Each stem is a pair of values, so halving the count gives the
                                // number of stems. With an odd count, as when a CFF (version 1)
                                // width comes before the first stem operator, the shift drops the
                                // extra value; for example, 5 operands give 2 stems.
                                state.HintCount += stack.Count >> 1; // Empty the stack and count stems.
                                stack.Clear();
                                continue;
                            // hintmask
                            case CharStringOperator.HintMask:
                            // cntrmask
                            case CharStringOperator.CntrMask:
                                // Stem pairs pushed just before a mask, without a stem operator of
                                // their own, are counted here too, so the mask width below covers
                                // them.
                                state.HintCount += stack.Count >> 1;
                                // ptr is already past the operator byte. The mask that follows has
                                // one bit per stem, rounded up to whole bytes: 8 stems take 1
                                // byte, 9 take 2.
                                ptr += (state.HintCount + 7) >> 3; // byte size
                                stack.Clear();
                                continue;
                            // rmoveto
                            case CharStringOperator.RMoveTo:
                                // The moveto cases read with PopFirstFloat and take Y before X,
                                // relying on PopFirstFloat to yield the most recently pushed
                                // value. The drawing cases below read with PopLastFloat starting
                                // from dx, relying on it to yield values in the order they were
                                // pushed.
                                state.CurrentY += stack.PopFirstFloat();
                                state.CurrentX += stack.PopFirstFloat();
                                // Records a move segment (Offset2) at the new current point.
                                state.AddMoveTo();
                                stack.Clear(); // a CFF (version 1) width may precede the first move
                                continue;
                            // vmoveto
                            case CharStringOperator.VMoveTo:
                                state.CurrentY += stack.PopFirstFloat();
                                state.AddMoveTo();
                                stack.Clear(); // a CFF (version 1) width may precede the first move
                                continue;
                            // hmoveto
                            case CharStringOperator.HMoveTo:
                                state.CurrentX += stack.PopFirstFloat();
                                state.AddMoveTo();
                                stack.Clear(); // a CFF (version 1) width may precede the first move
                                continue;
                            // rlineto
                            case CharStringOperator.RLineTo:
                                // Each pass consumes one dx, dy pair and emits one line ending at
                                // the new current point.
                                while (stack.Count > 0)
                                {
                                    state.CurrentX += stack.PopLastFloat();
                                    state.CurrentY += stack.PopLastFloat();
                                    state.AddLineTo();
                                }
                                continue;
                            // hlineto
                            case CharStringOperator.HLineTo:
                                // Both branches alternate lines, horizontal first. The odd branch
                                // takes the lone leading dx before the loop, so the loop always
                                // consumes whole pairs. Example from (0,0) with 10 20 30: lines
                                // end at (10,0), (10,20) and (40,20).
                                if ((stack.Count & 0x1) != 0)
                                {
                                    state.CurrentX += stack.PopLastFloat();
                                    state.AddLineTo();
                                    while (stack.Count > 0)
                                    {
                                        state.CurrentY += stack.PopLastFloat();
                                        state.AddLineTo();
                                        state.CurrentX += stack.PopLastFloat();
                                        state.AddLineTo();
                                    }
                                }
                                else
                                {
                                    while (stack.Count > 0)
                                    {
                                        state.CurrentX += stack.PopLastFloat();
                                        state.AddLineTo();
                                        state.CurrentY += stack.PopLastFloat();
                                        state.AddLineTo();
                                    }
                                }
                                continue;
                            // vlineto
                            case CharStringOperator.VLineTo:
                                // Mirror of hlineto that starts with a vertical line. Example:
                                // with 10 20 from (0,0), lines end at (0,10) and (20,10).
                                if ((stack.Count & 0x1) != 0)
                                {
                                    state.CurrentY += stack.PopLastFloat();
                                    state.AddLineTo();
                                    while (stack.Count > 0)
                                    {
                                        state.CurrentX += stack.PopLastFloat();
                                        state.AddLineTo();
                                        state.CurrentY += stack.PopLastFloat();
                                        state.AddLineTo();
                                    }
                                }
                                else
                                {
                                    while (stack.Count > 0)
                                    {
                                        state.CurrentY += stack.PopLastFloat();
                                        state.AddLineTo();
                                        state.CurrentX += stack.PopLastFloat();
                                        state.AddLineTo();
                                    }
                                }
                                continue;
                            // callsubr
                            case CharStringOperator.CallSubr:
                            // callgsubr
                            case CharStringOperator.CallGsubr:
                                {
                                    // callsubr uses the local list chosen through FDSelect for
                                    // this glyph; callgsubr uses the font-wide global list. Either
                                    // list is null when its INDEX was absent or had zero entries.
                                    var list = op.Operator == CharStringOperator.CallSubr ? state.LocalSubrs : state.GlobalSubrs;
                                    if (list == null)
                                    {
                                        ErrorThrower.ThrowError03();
                                    }

                                    var count = list.Length;
                                    // Subroutine numbers are stored relative to the standard bias,
                                    // which depends on list size: 107 below 1240 entries, 1131
                                    // below 33900, and 32768 otherwise. Example: with 5
                                    // subroutines, operand -107 calls index 0 and -103 calls index
                                    // 4.
                                    int bias = count < 1240 ? 107 : (count < 33900) ? 1131 : 32768;

                                    // The subroutine number is the value pushed just before the
                                    // call operator, so it is taken from the end opposite to the
                                    // drawing operands.
                                    var number = stack.PopFirstInt();
                                    var index = number + bias;
                                    if (index < 0 || index >= count)
                                    {
                                        ErrorThrower.ThrowError19();
                                    }
                                    // The subroutine runs on this same state, so its drawing
                                    // extends the same segment list from the same current point.
                                    // Depth is raised only around the call, so Execute can refuse
                                    // runaway nesting.
                                    state.Depth++;
                                    list[index].Execute(state);
                                    state.Depth--;
                                    if (state.Ended)
                                    {
                                        return;
                                    }
                                }
                                continue;
                            // rrcurveto
                            case CharStringOperator.RRCurveTo:
                                {
                                    // x and y track the running absolute point while the three
                                    // deltas of each curve are added in turn. CurrentX and
                                    // CurrentY are set to the end point before AddCurveTo, because
                                    // that method stores the current point as the curve's end.
                                    // Example from (0,0) with 10 0 20 10 0 20: control points
                                    // (10,0) and (30,10), end (30,30).
                                    var x = state.CurrentX;
                                    var y = state.CurrentY;
                                    while (stack.Count > 0)
                                    {
                                        var x1 = x += stack.PopLastFloat();
                                        var y1 = y += stack.PopLastFloat();
                                        var x2 = x += stack.PopLastFloat();
                                        var y2 = y += stack.PopLastFloat();
                                        state.CurrentX = x += stack.PopLastFloat();
                                        state.CurrentY = y += stack.PopLastFloat();
                                        state.AddCurveTo(x1, y1, x2, y2);
                                    }
                                }
                                continue;

                            // rcurveline
                            case CharStringOperator.RCurveLine:
                                {
                                    var x = state.CurrentX;
                                    var y = state.CurrentY;
                                    // Curves are taken while more than two values remain, which
                                    // leaves the final dx, dy for the closing line. For example, 8
                                    // operands give one curve and one line.
                                    while (stack.Count > 2)
                                    {
                                        var x1 = x += stack.PopLastFloat();
                                        var y1 = y += stack.PopLastFloat();
                                        var x2 = x += stack.PopLastFloat();
                                        var y2 = y += stack.PopLastFloat();
                                        state.CurrentX = x += stack.PopLastFloat();
                                        state.CurrentY = y += stack.PopLastFloat();
                                        state.AddCurveTo(x1, y1, x2, y2);
                                    }
                                    state.CurrentX += stack.PopLastFloat();
                                    state.CurrentY += stack.PopLastFloat();
                                    state.AddLineTo();
                                }
                                continue;
                            // rlinecurve
                            case CharStringOperator.RLineCurve:
                                // Lines are taken while more than six values remain, so the last
                                // six always form the closing curve. For example, 10 operands give
                                // two lines and one curve.
                                while (stack.Count > 6)
                                {
                                    state.CurrentX += stack.PopLastFloat();
                                    state.CurrentY += stack.PopLastFloat();
                                    state.AddLineTo();
                                }
                                {
                                    // The curve starts where the last line ended, so the point is
                                    // read only after the loop.
                                    var x = state.CurrentX;
                                    var y = state.CurrentY;
                                    var x1 = x += stack.PopLastFloat();
                                    var y1 = y += stack.PopLastFloat();
                                    var x2 = x += stack.PopLastFloat();
                                    var y2 = y += stack.PopLastFloat();
                                    state.CurrentX = x + stack.PopLastFloat();
                                    state.CurrentY = y + stack.PopLastFloat();
                                    state.AddCurveTo(x1, y1, x2, y2);
                                }
                                continue;
                            // hhcurveto
                            case CharStringOperator.HHCurveTo:
                                // An odd count carries a leading dy1. It is added to CurrentY
                                // before x and y are captured, so every point of the first curve
                                // is shifted by it. Each group of four (dxa, dxb dyb, dxc) then
                                // gives a curve whose first control point keeps the start height
                                // and whose end keeps the second control point's height.
                                if ((stack.Count & 0x1) != 0)
                                {
                                    state.CurrentY += stack.PopLastFloat();
                                }
                                {
                                    var x = state.CurrentX;
                                    var y = state.CurrentY;
                                    while (stack.Count > 0)
                                    {
                                        var x1 = x += stack.PopLastFloat();
                                        var y1 = y;
                                        var x2 = x += stack.PopLastFloat();
                                        var y2 = y += stack.PopLastFloat();
                                        state.CurrentX = x += stack.PopLastFloat();
                                        state.CurrentY = y;
                                        state.AddCurveTo(x1, y1, x2, y2);
                                    }
                                }
                                continue;

                            // vvcurveto
                            case CharStringOperator.VVCurveTo:
                                // Mirror of hhcurveto. An odd leading dx1 shifts the first curve
                                // sideways, and each group of four (dya, dxb dyb, dyc) gives a
                                // curve that starts and ends vertically.
                                if ((stack.Count & 0x1) != 0)
                                {
                                    state.CurrentX += stack.PopLastFloat();
                                }
                                {
                                    var x = state.CurrentX;
                                    var y = state.CurrentY;
                                    while (stack.Count > 0)
                                    {
                                        var x1 = x;
                                        var y1 = y += stack.PopLastFloat();
                                        var x2 = x += stack.PopLastFloat();
                                        var y2 = y += stack.PopLastFloat();
                                        state.CurrentX = x;
                                        state.CurrentY = y += stack.PopLastFloat();
                                        state.AddCurveTo(x1, y1, x2, y2);
                                    }
                                }
                                continue;

                            // hvcurveto
                            case CharStringOperator.HVCurveTo:
                                {
                                    var x = state.CurrentX;
                                    var y = state.CurrentY;
                                    // Count >> 2 is odd for 4 to 7, 12 to 15 and so on: the form
                                    // that opens with a lone horizontal-start curve before any
                                    // groups of eight. Otherwise (8 to 11, 16 to 19 and so on)
                                    // every curve comes from a group of eight, each giving a
                                    // horizontal-start curve and then a vertical-start curve.
                                    if ((stack.Count >> 2 & 0x1) != 0)
                                    {
                                        // Example from (0,0) with 10 20 30 40 5: control points
                                        // (10,0) and (30,30), then y rises to 70. The trailing 5
                                        // moves x to 35, and one curve ending at (35,70) is
                                        // emitted.
                                        var x1 = x += stack.PopLastFloat();
                                        var y1 = y;
                                        var x2 = x += stack.PopLastFloat();
                                        var y2 = y += stack.PopLastFloat();

                                        // The end point of this curve is held in x and y but not
                                        // emitted yet, because the last curve may still take the
                                        // optional trailing dxf.
                                        y += stack.PopLastFloat(); // tmp

                                        // Each pass emits the held curve, then one vertical-start
                                        // curve, and holds the next horizontal-start curve for the
                                        // following pass or for the trailing value.
                                        while (stack.Count >= 8)
                                        {
                                            state.CurrentX = x;
                                            state.CurrentY = y;
                                            state.AddCurveTo(x1, y1, x2, y2);
                                            x1 = x;
                                            y1 = y += stack.PopLastFloat();
                                            x2 = x += stack.PopLastFloat();
                                            y2 = y += stack.PopLastFloat();
                                            state.CurrentX = x += stack.PopLastFloat();
                                            state.CurrentY = y;
                                            state.AddCurveTo(x1, y1, x2, y2);
                                            x1 = x += stack.PopLastFloat();
                                            y1 = y;
                                            x2 = x += stack.PopLastFloat();
                                            y2 = y += stack.PopLastFloat();

                                            y += stack.PopLastFloat(); // tmp
                                        }
                                        if (stack.Count > 0)
                                        {
                                            // A single leftover value is the trailing dxf, which
                                            // moves the last curve's end off the vertical.
                                            x += stack.PopLastFloat();
                                        }
                                        state.CurrentX = x;
                                        state.CurrentY = y;
                                        state.AddCurveTo(x1, y1, x2, y2);
                                    }
                                    else
                                    {
                                        // These zeros are never emitted. Counts that reach this
                                        // branch are at least 8, because ArgCount guarantees 4, so
                                        // the loop runs at least once before the final AddCurveTo.
                                        var x1 = 0.0f;
                                        var y1 = 0.0f;
                                        var x2 = 0.0f;
                                        var y2 = 0.0f;
                                        var started = false;
                                        while (stack.Count >= 8)
                                        {
                                            // From the second pass on, the curve held back by the
                                            // previous pass is emitted before new values are read.
                                            if (started)
                                            {
                                                state.CurrentX = x;
                                                state.CurrentY = y;
                                                state.AddCurveTo(x1, y1, x2, y2);
                                            }
                                            x1 = x += stack.PopLastFloat();
                                            y1 = y;
                                            x2 = x += stack.PopLastFloat();
                                            y2 = y += stack.PopLastFloat();
                                            state.CurrentX = x;
                                            state.CurrentY = y += stack.PopLastFloat();
                                            state.AddCurveTo(x1, y1, x2, y2);
                                            x1 = x;
                                            y1 = y += stack.PopLastFloat();
                                            x2 = x += stack.PopLastFloat();
                                            y2 = y += stack.PopLastFloat();

                                            x += stack.PopLastFloat(); // tmp
                                            started = true;
                                        }
                                        // A leftover value is the trailing dyf for the held
                                        // vertical-start curve.
                                        if (stack.Count > 0)
                                        {
                                            y += stack.PopLastFloat();
                                        }
                                        state.CurrentX = x;
                                        state.CurrentY = y;
                                        state.AddCurveTo(x1, y1, x2, y2);
                                    }
                                    // Values left over beyond the groups and the one trailing
                                    // value are discarded.
                                    stack.Clear();
                                }
                                continue;

                            // vhcurveto
                            case CharStringOperator.VHCurveTo:
                                {
                                    var x = state.CurrentX;
                                    var y = state.CurrentY;
                                    // Same split as hvcurveto with x and y swapped: the odd form
                                    // opens with a lone vertical-start curve, and the even form
                                    // uses groups of eight that begin vertically.
                                    if ((stack.Count >> 2 & 0x1) != 0)
                                    {
                                        var x1 = x;
                                        var y1 = y += stack.PopLastFloat();
                                        var x2 = x += stack.PopLastFloat();
                                        var y2 = y += stack.PopLastFloat();
                                        x += stack.PopLastFloat();

                                        while (stack.Count >= 8)
                                        {
                                            state.CurrentX = x;
                                            state.CurrentY = y;
                                            state.AddCurveTo(x1, y1, x2, y2);
                                            x1 = x += stack.PopLastFloat();
                                            y1 = y;
                                            x2 = x += stack.PopLastFloat();
                                            y2 = y += stack.PopLastFloat();
                                            state.CurrentX = x;
                                            state.CurrentY = y += stack.PopLastFloat();
                                            state.AddCurveTo(x1, y1, x2, y2);
                                            x1 = x;
                                            y1 = y += stack.PopLastFloat();
                                            x2 = x += stack.PopLastFloat();
                                            y2 = y += stack.PopLastFloat();
                                            x += stack.PopLastFloat();
                                        }
                                        if (stack.Count > 0)
                                        {
                                            y += stack.PopLastFloat();
                                        }
                                        state.CurrentX = x;
                                        state.CurrentY = y;
                                        state.AddCurveTo(x1, y1, x2, y2);
                                    }
                                    else
                                    {
                                        var x1 = 0.0f;
                                        var y1 = 0.0f;
                                        var x2 = 0.0f;
                                        var y2 = 0.0f;
                                        var started = false;
                                        while (stack.Count >= 8)
                                        {
                                            if (started)
                                            {
                                                state.CurrentX = x;
                                                state.CurrentY = y;
                                                state.AddCurveTo(x1, y1, x2, y2);
                                            }
                                            x1 = x;
                                            y1 = y += stack.PopLastFloat();
                                            x2 = x += stack.PopLastFloat();
                                            y2 = y += stack.PopLastFloat();
                                            state.CurrentX = x += stack.PopLastFloat();
                                            state.CurrentY = y;
                                            state.AddCurveTo(x1, y1, x2, y2);
                                            x1 = x += stack.PopLastFloat();
                                            y1 = y;
                                            x2 = x += stack.PopLastFloat();
                                            y2 = y += stack.PopLastFloat();
                                            y += stack.PopLastFloat();
                                            started = true;
                                        }
                                        if (stack.Count > 0)
                                        {
                                            x += stack.PopLastFloat();
                                        }
                                        state.CurrentX = x;
                                        state.CurrentY = y;
                                        state.AddCurveTo(x1, y1, x2, y2);
                                    }
                                    stack.Clear();
                                }
                                continue;
                            // Escape operators
                            // flex
                            case CharStringOperator.Flex:
                                {
                                    // Two curves are drawn from twelve deltas. The thirteenth
                                    // operand, the flex depth, plays no part in drawing and is
                                    // removed by the Clear below.
                                    var x = state.CurrentX;
                                    var y = state.CurrentY;
                                    var x1 = x += stack.PopLastFloat();
                                    var y1 = y += stack.PopLastFloat();
                                    var x2 = x += stack.PopLastFloat();
                                    var y2 = y += stack.PopLastFloat();
                                    state.CurrentX = x += stack.PopLastFloat();
                                    state.CurrentY = y += stack.PopLastFloat();
                                    state.AddCurveTo(x1, y1, x2, y2);
                                    x1 = x += stack.PopLastFloat();
                                    y1 = y += stack.PopLastFloat();
                                    x2 = x += stack.PopLastFloat();
                                    y2 = y += stack.PopLastFloat();
                                    state.CurrentX = x += stack.PopLastFloat();
                                    state.CurrentY = y += stack.PopLastFloat();
                                    state.AddCurveTo(x1, y1, x2, y2);
                                }
                                stack.Clear();
                                continue;
                            // hflex
                            case CharStringOperator.HFlex:
                                {
                                    var x = state.CurrentX;
                                    var y = state.CurrentY;
                                    // Both curves stay at the start height except for the shared
                                    // dy2: the first curve ends raised by dy2, and the second
                                    // returns to the starting Y.
                                    var x1 = x += stack.PopLastFloat();
                                    var y1 = y;
                                    var x2 = x += stack.PopLastFloat();
                                    var y2 = y += stack.PopLastFloat();
                                    state.CurrentX = x += stack.PopLastFloat();
                                    state.CurrentY = y;
                                    state.AddCurveTo(x1, y1, x2, y2);
                                    x1 = x += stack.PopLastFloat();
                                    x2 = x += stack.PopLastFloat();
                                    state.CurrentX = x += stack.PopLastFloat();
                                    // y1 still holds the starting Y and y holds the raised Y. So
                                    // the second curve's first control point stays raised, while
                                    // its second control point and end come back to the start
                                    // height.
                                    state.CurrentY = y1;
                                    state.AddCurveTo(x1, y, x2, y1);
                                }
                                continue;
                            // hflex1
                            case CharStringOperator.HFlex1:
                                {
                                    var x = state.CurrentX;
                                    var y = state.CurrentY;
                                    // The start height is saved because the second curve must end
                                    // on it whatever dy1, dy2 and dy5 are.
                                    var startY = y;
                                    var x1 = x += stack.PopLastFloat();
                                    var y1 = y += stack.PopLastFloat();
                                    var x2 = x += stack.PopLastFloat();
                                    var y2 = y += stack.PopLastFloat();
                                    state.CurrentX = x += stack.PopLastFloat();
                                    state.CurrentY = y;
                                    state.AddCurveTo(x1, y1, x2, y2);
                                    x1 = x += stack.PopLastFloat();
                                    y1 = y;
                                    x2 = x += stack.PopLastFloat();
                                    y2 = y += stack.PopLastFloat();
                                    state.CurrentX = x += stack.PopLastFloat();
                                    state.CurrentY = startY;
                                    state.AddCurveTo(x1, y1, x2, y2);
                                }
                                continue;
                            // flex1
                            case CharStringOperator.Flex1:
                                {
                                    var x = state.CurrentX;
                                    var y = state.CurrentY;
                                    var startX = x;
                                    var startY = y;
                                    var x1 = x += stack.PopLastFloat();
                                    var y1 = y += stack.PopLastFloat();
                                    var x2 = x += stack.PopLastFloat();
                                    var y2 = y += stack.PopLastFloat();
                                    state.CurrentX = x += stack.PopLastFloat();
                                    state.CurrentY = y += stack.PopLastFloat();
                                    state.AddCurveTo(x1, y1, x2, y2);
                                    x1 = x += stack.PopLastFloat();
                                    y1 = y += stack.PopLastFloat();
                                    x2 = x += stack.PopLastFloat();
                                    y2 = y += stack.PopLastFloat();
                                    // x and y now hold the sum of the first five delta pairs. The
                                    // larger total displacement decides the role of the last
                                    // operand: a dx, with the end back at the start Y, or a dy,
                                    // with the end back at the start X. Example: totals dx 100 and
                                    // dy 10 make it a dx.
                                    if (Math.Abs(x - startX) > Math.Abs(y - startY))
                                    {
                                        state.CurrentX = x + stack.PopLastFloat();
                                        state.CurrentY = startY;
                                    }
                                    else
                                    {
                                        state.CurrentX = startX;
                                        state.CurrentY = y + stack.PopLastFloat();
                                    }
                                    state.AddCurveTo(x1, y1, x2, y2);
                                }
                                continue;
                            default:
                                continue;
                        }
                    }
                }
            }
        }
    }
}
