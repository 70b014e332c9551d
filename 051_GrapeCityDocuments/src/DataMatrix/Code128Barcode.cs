/*
 * Encodes the bytes in encodedData as Code 128 symbol values and draws them as bars. Validate
 * splits the data into runs and picks set A, B or C for each run, using C for even runs of four or
 * more digits. It writes start, switch, shift and FNC4 values, can append the mod-103 check value,
 * and stores the result in fallbackData. CalculateContentSize, CalculateAutoHeight and DrawBarcode
 * all read fallbackData, so Validate has to run before them. Each value takes 11 modules and the
 * stop pattern takes 13, and BarHeight is used as the width of one module.
 */
using System;
using System.Drawing;
using GrapeCity.Documents.Barcode;

namespace GrapeCity.Documents.DataMatrix
{
    internal class Code128Barcode : BarCodeRendererBase
    {
        /// <summary>
        /// Set by each read of DisplayText; nothing else here reads it.
        /// </summary>
        private string displayText = null;

        /// <summary>
        /// Symbol value that makes only the next character switch between sets A and B.
        /// </summary>
        protected const byte ShiftCode = 98;

        protected const byte Fnc1Code = 102;

        /// <summary>
        /// The three start values are written first, and Validate also keeps them in codeSet and
        /// previousSet to name the current set, with 0 meaning none chosen yet.
        /// </summary>
        protected const byte StartACode = 103;

        protected const byte StartBCode = 104;

        protected const byte StartCCode = 105;

        /// <summary>
        /// Marker bytes in encodedData, each with the high bit set, that stand for FNC1 to FNC4;
        /// Validate turns them into the function value of the current set.
        /// </summary>
        protected const byte Fnc1Char = 240;

        protected const byte Fnc2Char = 241;

        protected const byte Fnc3Char = 242;

        protected const byte Fnc4Char = 243;

        /// <summary>
        /// Bytes 0 to 31 can only be encoded in set A.
        /// </summary>
        private bool IsControlCode(byte value)
        {
            return value >= 0 && value <= 31;
        }

        /// <summary>
        /// Bytes 96 to 127 can only be encoded in set B.
        /// </summary>
        private bool IsLowerCaseCode(byte value)
        {
            return value >= 96 && value <= 127;
        }

        /// <summary>
        /// ASCII '0' to '9', which can be paired into set C values.
        /// </summary>
        private bool IsDigitCode(byte value)
        {
            return value >= 48 && value <= 57;
        }

        protected override void Validate()
        {
            base.Validate();
            // Each input byte needs at most three values (a switch or shift, an FNC4 and the
            // character), plus a check value, a start value and a leading FNC1. For example, 5
            // bytes with ShowValue set gives 15 + 1 + 2 = 18.
            var buffer = new byte[encodedData.Length * 3 + (ShowValue ? 1 : 0) + 2];
            // position and index always advance together: position is compared to the data length
            // and index is used to read.
            int position = 0;
            int length = 0;
            byte previousSet = 0;
            int index = 0;
            bool startWithFnc1 = false;
            if (!encodingSkipped)
            {
                // A leading FNC1 marker is consumed here and written after the start code. The
                // pre-scan is then skipped, so other high-bit bytes later throw BadValue.
                if (encodedData[index] == Fnc1Char)
                {
                    startWithFnc1 = true;
                    position++;
                    index++;
                }
                else
                {
                    // Any high-bit byte other than the four markers switches to extended handling:
                    // every high-bit byte is then sent as FNC4 plus the byte minus 128, and the
                    // markers lose their meaning.
                    for (int i = 0; i < encodedData.Length; i++)
                    {
                        if ((encodedData[i] & 0x80) == 0x80 && encodedData[i] != Fnc1Char && encodedData[i] != Fnc2Char && encodedData[i] != Fnc3Char && encodedData[i] != Fnc4Char)
                        {
                            encodingSkipped = true;
                            break;
                        }
                    }
                }
            }
            // Each pass takes one run [position, end) that is encoded in a single set.
            while (position < encodedData.Length)
            {
                byte codeSet = 0;
                int controlCount = 0;
                int lowerCount = 0;
                int digitCount = 0;
                int extendedCount = 0;
                int fnc1Count = 0;
                bool useShift = false;
                int end = position;
                int scan = index;
                for (; end < encodedData.Length; end++, scan++)
                {
                    byte value = encodedData[scan];
                    if ((value & 0x80) != 0 && encodingSkipped)
                    {
                        // A run of extended bytes must begin a run of its own, so the first
                        // extended byte after ordinary ones ends the current run.
                        if (extendedCount == 0 && position != end)
                        {
                            break;
                        }
                        extendedCount++;
                        value -= 128;
                    }
                    else
                    {
                        // An ordinary byte ends a run of extended bytes.
                        if (extendedCount != 0)
                        {
                            break;
                        }
                        // Digits do not reset the counters, so a digit stretch can grow across the
                        // loop.
                        if (IsDigitCode(value))
                        {
                            digitCount++;
                            continue;
                        }
                        // Before any set is chosen, and on a pair boundary, an FNC1 marker counts
                        // as one two-digit slot so that it can stay inside a set C run.
                        if (value == Fnc1Char && codeSet == 0 && digitCount % 2 == 0)
                        {
                            fnc1Count++;
                            digitCount += 2;
                            continue;
                        }
                        // Four or more digits followed by something else end the run, so that the
                        // digits can form a set C run next.
                        if (digitCount >= 4)
                        {
                            break;
                        }
                    }
                    // Fewer than four digits are cheaper in A or B, so they are absorbed into the
                    // current run.
                    fnc1Count = 0;
                    digitCount = 0;
                    if (IsControlCode(value))
                    {
                        if (codeSet == StartBCode)
                        {
                            // If one lowercase character sits inside what was an A stretch, a
                            // shift is used for it instead of a latch to set B.
                            if (previousSet == StartACode && lowerCount == 1 && extendedCount == 0)
                            {
                                useShift = true;
                            }
                            break;
                        }
                        codeSet = StartACode;
                        controlCount++;
                    }
                    else if (IsLowerCaseCode(value))
                    {
                        if (codeSet == StartACode)
                        {
                            if (previousSet == StartBCode && controlCount == 1 && extendedCount == 0)
                            {
                                useShift = true;
                            }
                            break;
                        }
                        codeSet = StartBCode;
                        lowerCount++;
                    }
                    else if (!encodingSkipped && value == Fnc1Char)
                    {
                        switch (codeSet)
                        {
                            case StartACode:
                                controlCount++;
                                break;
                            case StartBCode:
                                lowerCount++;
                                break;
                        }
                    }
                    else if ((!encodingSkipped && value == Fnc2Char) || value == Fnc3Char || value == Fnc4Char)
                    {
                        if (codeSet != StartACode && codeSet != StartBCode)
                        {
                            codeSet = (scan + 1 < encodedData.Length && IsLowerCaseCode(encodedData[scan + 1])) ? StartBCode : StartACode;
                        }
                    }
                    else if ((value & 0x80) != 0)
                    {
                        throw new BarCodeException(BarCodeException.EnumErrorCode.BadValue);
                    }
                }
                // Set C is used when the run ended on four or more digits, or when the scan
                // reached the end with every position from 0 to end used by digits or paired FNC1s
                // and more than one digit.
                if (digitCount >= 4 || (end >= encodedData.Length && digitCount - fnc1Count == end && digitCount > 1))
                {
                    // An odd digit is left for the next run. For example, "12345" gives C values
                    // 12 and 34, and then '5' goes in set A.
                    if (digitCount % 2 != 0)
                    {
                        digitCount--;
                        end--;
                    }
                    // If non-digits come before the digits, only that prefix is kept here. For
                    // "AB1234", end goes from 6 back to 2, 'A' and 'B' go in set A, and the next
                    // pass emits 99, 12, 34.
                    if (end - position != digitCount - fnc1Count)
                    {
                        end -= digitCount - fnc1Count;
                    }
                    else
                    {
                        codeSet = StartCCode;
                    }
                    fnc1Count = 0;
                    digitCount = 0;
                }
                if (useShift)
                {
                    // A shifted run holds exactly one character.
                    end = position + 1;
                }
                if (codeSet == 0)
                {
                    // A run with only characters valid in both sets, such as uppercase letters and
                    // punctuation, defaults to set A.
                    codeSet = StartACode;
                }
                int count = end - position;
                if (previousSet == 0)
                {
                    // On the first run the chosen set becomes the start value.
                    buffer[length++] = codeSet;
                    if (startWithFnc1)
                    {
                        startWithFnc1 = false;
                        buffer[length++] = Fnc1Code;
                    }
                }
                else
                {
                    // Later runs write a switch: 100 for set B, 101 for set A, 99 for set C, or a
                    // shift. Nothing is written if the set is unchanged.
                    switch (previousSet)
                    {
                        case StartACode:
                            if (codeSet == StartBCode)
                            {
                                // When the character after this one is a control character, that
                                // character ends a B run anyway, so a single shifted character is
                                // cheaper than latching to B and back.
                                if (position + 1 < encodedData.Length && IsControlCode(encodedData[index + 1]) && extendedCount == 0)
                                {
                                    useShift = true;
                                }
                                buffer[length++] = useShift ? ShiftCode : (byte)100;
                            }
                            if (codeSet == StartCCode)
                            {
                                buffer[length++] = 99;
                            }
                            break;
                        case StartBCode:
                            if (codeSet == StartACode)
                            {
                                if (position + 1 < encodedData.Length && IsLowerCaseCode(encodedData[index + 1]) && extendedCount == 0)
                                {
                                    useShift = true;
                                }
                                buffer[length++] = useShift ? ShiftCode : (byte)101;
                            }
                            if (codeSet == StartCCode)
                            {
                                buffer[length++] = 99;
                            }
                            break;
                        case StartCCode:
                            // Leaving set C writes 101 for set A or 100 for set B.
                            buffer[length++] = (byte)(codeSet == StartACode ? 101 : 100);
                            break;
                    }
                }
                // A shift affects one character, so the set in force stays previousSet.
                if (!useShift)
                {
                    previousSet = codeSet;
                }
                // Four or more extended bytes get two FNC4 values on each side of the run. Shorter
                // runs get one FNC4 before each byte instead.
                if (extendedCount >= 4)
                {
                    buffer[length++] = (byte)(codeSet == StartACode ? 101 : 100);
                    buffer[length++] = (byte)(codeSet == StartACode ? 101 : 100);
                }
                for (int i = 0; i < count; i++, index++, position++)
                {
                    byte value = encodedData[index];
                    if (extendedCount != 0)
                    {
                        if (extendedCount < 4)
                        {
                            buffer[length++] = (byte)(codeSet == StartACode ? 101 : 100);
                        }
                        value -= 128;
                    }
                    switch (codeSet)
                    {
                        case StartACode:
                            // In set A, bytes 32 to 95 map to values 0 to 63; for example, 'A'
                            // (65) maps to 33.
                            if (value >= 32 && value <= 95)
                            {
                                buffer[length++] = (byte)(value - 32);
                            }
                            else if (!encodingSkipped)
                            {
                                if (value == Fnc1Char)
                                {
                                    buffer[length++] = 102;
                                }
                                else if (value == Fnc2Char)
                                {
                                    buffer[length++] = 97;
                                }
                                else if (value == Fnc3Char)
                                {
                                    buffer[length++] = 96;
                                }
                                else if (value == Fnc4Char)
                                {
                                    buffer[length++] = 101;
                                }
                                else
                                {
                                    // Control bytes 0 to 31 map to values 64 to 95; for example,
                                    // 13 maps to 77.
                                    buffer[length++] = (byte)(value + 64);
                                }
                            }
                            else
                            {
                                buffer[length++] = (byte)(value + 64);
                            }
                            break;
                        case StartBCode:
                            // In set B, bytes 32 to 127 all map to the byte minus 32; for example,
                            // 'a' (97) maps to 65.
                            if (value >= 32 && value <= 95)
                            {
                                buffer[length++] = (byte)(value - 32);
                            }
                            else if (!encodingSkipped)
                            {
                                if (value == Fnc1Char)
                                {
                                    buffer[length++] = 102;
                                }
                                else if (value == Fnc2Char)
                                {
                                    buffer[length++] = 97;
                                }
                                else if (value == Fnc3Char)
                                {
                                    buffer[length++] = 96;
                                }
                                else if (value == Fnc4Char)
                                {
                                    buffer[length++] = 100;
                                }
                                else
                                {
                                    buffer[length++] = (byte)(value - 32);
                                }
                            }
                            else
                            {
                                buffer[length++] = (byte)(value - 32);
                            }
                            break;
                        case StartCCode:
                            if (!encodingSkipped && value == Fnc1Char)
                            {
                                buffer[length++] = 102;
                            }
                            else
                            {
                                // Two digits make one value, for example "47" makes 4 * 10 + 7 =
                                // 47. The extra index, position and i increments consume the
                                // second digit.
                                buffer[length++] = (byte)((encodedData[index] - 48) * 10 + (encodedData[index + 1] - 48));
                                index++;
                                position++;
                                i++;
                            }
                            break;
                    }
                }
                if (extendedCount >= 4)
                {
                    buffer[length++] = (byte)(codeSet == StartACode ? 101 : 100);
                    buffer[length++] = (byte)(codeSet == StartACode ? 101 : 100);
                }
            }
            if (ShowValue)
            {
                // The check value is the start value plus each later value times its position, mod
                // 103. For Start B, 'A', 'B' that is 104 + 33 * 1 + 34 * 2 = 205, and 205 % 103 =
                // 102.
                int checksum = buffer[0];
                position = 1;
                for (; position < length; position++)
                {
                    checksum += buffer[position] * position;
                }
                buffer[length++] = (byte)(checksum % 103);
            }
            // Trims the buffer to the values written; the sizing and drawing methods read this
            // array.
            fallbackData = new byte[length];
            global::System.Array.Copy(buffer, fallbackData, length);
        }

        /// <summary>
        /// Reads base.Text and stores it in displayText before returning it.
        /// </summary>
        public override string DisplayText => displayText = base.Text;

        /// <summary>
        /// Recomputes BarHeight from MinimumSize.Width. totalModules is ten times the module count:
        /// 110 per value, 130 for the stop pattern and 200 more. For example, 4 values give 770,
        /// and a width of 385 gives 385 * 10 / 770 = 5.
        /// </summary>
        protected override void CalculateAutoHeight()
        {
            double totalModules = fallbackData.Length * 110 + 130;
            totalModules += 200.0;
            if (Resolution != -1)
            {
                ApplyDpiScaling();
            }
            double moduleWidth;
            double availableWidth;
            if (MinimumSize.Width >= 0.0)
            {
                availableWidth = MinimumSize.Width;
            }
            else
            {
                availableWidth = 0.0;
            }
            // -1 marks an unset width, which keeps the current BarHeight. A negative width other
            // than -1 gives 0, which the floor below replaces.
            moduleWidth = ((MinimumSize.Width != -1.0) ? (availableWidth * 10.0 / totalModules) : BarHeight);
            // The result is never smaller than the current BarHeight.
            if (moduleWidth < BarHeight)
            {
                moduleWidth = BarHeight;
            }
            BarHeight = moduleWidth;
        }

        /// <summary>
        /// Stores the three bar and three space widths of one symbol value, each minus one module,
        /// so that every pattern adds up to 11. For example, (1, 0, 1, 1, 1, 1) is 2, 1, 2, 2, 2,
        /// 2.
        /// </summary>
        private struct BarPattern
        {
            public byte[] Widths;

            public BarPattern(byte bar1, byte space1, byte bar2, byte space2, byte bar3, byte space3)
            {
                this.Widths = new byte[6];
                this.Widths[0] = bar1;
                this.Widths[1] = space1;
                this.Widths[2] = bar2;
                this.Widths[3] = space2;
                this.Widths[4] = bar3;
                this.Widths[5] = space3;
            }

            /// <summary>
            /// Indexed directly by the values in fallbackData.
            /// </summary>
            public static BarPattern[] Patterns = new BarPattern[]
            {
            new BarPattern(1, 0, 1, 1, 1, 1),
            new BarPattern(1, 1, 1, 0, 1, 1),
            new BarPattern(1, 1, 1, 1, 1, 0),
            new BarPattern(0, 1, 0, 1, 1, 2),
            new BarPattern(0, 1, 0, 2, 1, 1),
            new BarPattern(0, 2, 0, 1, 1, 1),
            new BarPattern(0, 1, 1, 1, 0, 2),
            new BarPattern(0, 1, 1, 2, 0, 1),
            new BarPattern(0, 2, 1, 1, 0, 1),
            new BarPattern(1, 1, 0, 1, 0, 2),
            new BarPattern(1, 1, 0, 2, 0, 1),
            new BarPattern(1, 2, 0, 1, 0, 1),
            new BarPattern(0, 0, 1, 1, 2, 1),
            new BarPattern(0, 1, 1, 0, 2, 1),
            new BarPattern(0, 1, 1, 1, 2, 0),
            new BarPattern(0, 0, 2, 1, 1, 1),
            new BarPattern(0, 1, 2, 0, 1, 1),
            new BarPattern(0, 1, 2, 1, 1, 0),
            new BarPattern(1, 1, 2, 1, 0, 0),
            new BarPattern(1, 1, 0, 0, 2, 1),
            new BarPattern(1, 1, 0, 1, 2, 0),
            new BarPattern(1, 0, 2, 1, 0, 1),
            new BarPattern(1, 1, 2, 0, 0, 1),
            new BarPattern(2, 0, 1, 0, 2, 0),
            new BarPattern(2, 0, 0, 1, 1, 1),
            new BarPattern(2, 1, 0, 0, 1, 1),
            new BarPattern(2, 1, 0, 1, 1, 0),
            new BarPattern(2, 0, 1, 1, 0, 1),
            new BarPattern(2, 1, 1, 0, 0, 1),
            new BarPattern(2, 1, 1, 1, 0, 0),
            new BarPattern(1, 0, 1, 0, 1, 2),
            new BarPattern(1, 0, 1, 2, 1, 0),
            new BarPattern(1, 2, 1, 0, 1, 0),
            new BarPattern(0, 0, 0, 2, 1, 2),
            new BarPattern(0, 2, 0, 0, 1, 2),
            new BarPattern(0, 2, 0, 2, 1, 0),
            new BarPattern(0, 0, 1, 2, 0, 2),
            new BarPattern(0, 2, 1, 0, 0, 2),
            new BarPattern(0, 2, 1, 2, 0, 0),
            new BarPattern(1, 0, 0, 2, 0, 2),
            new BarPattern(1, 2, 0, 0, 0, 2),
            new BarPattern(1, 2, 0, 2, 0, 0),
            new BarPattern(0, 0, 1, 0, 2, 2),
            new BarPattern(0, 0, 1, 2, 2, 0),
            new BarPattern(0, 2, 1, 0, 2, 0),
            new BarPattern(0, 0, 2, 0, 1, 2),
            new BarPattern(0, 0, 2, 2, 1, 0),
            new BarPattern(0, 2, 2, 0, 1, 0),
            new BarPattern(2, 0, 2, 0, 1, 0),
            new BarPattern(1, 0, 0, 2, 2, 0),
            new BarPattern(1, 2, 0, 0, 2, 0),
            new BarPattern(1, 0, 2, 0, 0, 2),
            new BarPattern(1, 0, 2, 2, 0, 0),
            new BarPattern(1, 0, 2, 0, 2, 0),
            new BarPattern(2, 0, 0, 0, 1, 2),
            new BarPattern(2, 0, 0, 2, 1, 0),
            new BarPattern(2, 2, 0, 0, 1, 0),
            new BarPattern(2, 0, 1, 0, 0, 2),
            new BarPattern(2, 0, 1, 2, 0, 0),
            new BarPattern(2, 2, 1, 0, 0, 0),
            new BarPattern(2, 0, 3, 0, 0, 0),
            new BarPattern(1, 1, 0, 3, 0, 0),
            new BarPattern(3, 2, 0, 0, 0, 0),
            new BarPattern(0, 0, 0, 1, 1, 3),
            new BarPattern(0, 0, 0, 3, 1, 1),
            new BarPattern(0, 1, 0, 0, 1, 3),
            new BarPattern(0, 1, 0, 3, 1, 0),
            new BarPattern(0, 3, 0, 0, 1, 1),
            new BarPattern(0, 3, 0, 1, 1, 0),
            new BarPattern(0, 0, 1, 1, 0, 3),
            new BarPattern(0, 0, 1, 3, 0, 1),
            new BarPattern(0, 1, 1, 0, 0, 3),
            new BarPattern(0, 1, 1, 3, 0, 0),
            new BarPattern(0, 3, 1, 0, 0, 1),
            new BarPattern(0, 3, 1, 1, 0, 0),
            new BarPattern(1, 3, 0, 1, 0, 0),
            new BarPattern(1, 1, 0, 0, 0, 3),
            new BarPattern(3, 0, 2, 0, 0, 0),
            new BarPattern(1, 3, 0, 0, 0, 1),
            new BarPattern(0, 2, 3, 0, 0, 0),
            new BarPattern(0, 0, 0, 1, 3, 1),
            new BarPattern(0, 1, 0, 0, 3, 1),
            new BarPattern(0, 1, 0, 1, 3, 0),
            new BarPattern(0, 0, 3, 1, 0, 1),
            new BarPattern(0, 1, 3, 0, 0, 1),
            new BarPattern(0, 1, 3, 1, 0, 0),
            new BarPattern(3, 0, 0, 1, 0, 1),
            new BarPattern(3, 1, 0, 0, 0, 1),
            new BarPattern(3, 1, 0, 1, 0, 0),
            new BarPattern(1, 0, 1, 0, 3, 0),
            new BarPattern(1, 0, 3, 0, 1, 0),
            new BarPattern(3, 0, 1, 0, 1, 0),
            new BarPattern(0, 0, 0, 0, 3, 2),
            new BarPattern(0, 0, 0, 2, 3, 0),
            new BarPattern(0, 2, 0, 0, 3, 0),
            new BarPattern(0, 0, 3, 0, 0, 2),
            new BarPattern(0, 0, 3, 2, 0, 0),
            new BarPattern(3, 0, 0, 0, 0, 2),
            new BarPattern(3, 0, 0, 2, 0, 0),
            new BarPattern(0, 0, 2, 0, 3, 0),
            new BarPattern(0, 0, 3, 0, 2, 0),
            new BarPattern(2, 0, 0, 0, 3, 0),
            new BarPattern(3, 0, 0, 0, 2, 0),
            new BarPattern(1, 0, 0, 3, 0, 1),
            new BarPattern(1, 0, 0, 1, 0, 3),
            new BarPattern(1, 0, 0, 1, 2, 1)
            };
        }

        /// <summary>
        /// Draws each value's three bars from left to right, then the stop pattern. x advances by
        /// bar plus space, with one module added back to each stored width.
        /// </summary>
        protected override void DrawBarcode(IDrawingDevice device, Color color)
        {
            double height = RenderSize.Height;
            int count = fallbackData.Length;
            double x = 0.0;
            for (int i = 0; i < count; i++)
            {
                BarPattern pattern = BarPattern.Patterns[fallbackData[i]];
                // ScalePercent is applied to the bar widths only, not to the advance of x.
                DrawRectangle(device, color, x, 0.0, x + ScalePercent(BarHeight * (pattern.Widths[0] + 1)), height);
                x += BarHeight * (pattern.Widths[0] + pattern.Widths[1] + 2);
                DrawRectangle(device, color, x, 0.0, x + ScalePercent(BarHeight * (pattern.Widths[2] + 1)), height);
                x += BarHeight * (pattern.Widths[2] + pattern.Widths[3] + 2);
                DrawRectangle(device, color, x, 0.0, x + ScalePercent(BarHeight * (pattern.Widths[4] + 1)), height);
                x += BarHeight * (pattern.Widths[4] + pattern.Widths[5] + 2);
            }
            // Stop pattern bars and spaces of 2, 3, 3, 1, 1, 1, 2 modules, 13 in total.
            DrawRectangle(device, color, x, 0.0, x + ScalePercent(BarHeight * 2.0), height);
            x += BarHeight * 5.0;
            DrawRectangle(device, color, x, 0.0, x + ScalePercent(BarHeight * 3.0), height);
            x += BarHeight * 4.0;
            DrawRectangle(device, color, x, 0.0, x + ScalePercent(BarHeight), height);
            x += BarHeight * 2.0;
            DrawRectangle(device, color, x, 0.0, x + ScalePercent(BarHeight * 2.0), height);
        }

        protected override SizeF CalculateContentSize()
        {
            int count = fallbackData.Length;
            // Width is 11 modules per value plus 13 for the stop pattern; for example, 4 values at
            // BarHeight 2 give 88 + 26 = 114.
            minimumWidth = (double)(count * 11) * BarHeight + 13.0 * BarHeight;
            maximumWidth = BarHeight;
            double width = minimumWidth;
            if (Resolution != -1)
            {
                maximumWidth = maximumWidth * (double)TargetResolution / (double)Resolution;
                if (ScaleFactor == -1.0)
                {
                    // An unset ScaleFactor defaults to 18 at 96 dpi and scales linearly with
                    // Resolution.
                    ScaleFactor = 18 * Resolution / 96;
                }
            }
            if (maximumWidth < 1.0)
            {
                maximumWidth = 1.0;
            }
            double height;
            if (Resolution != -1)
            {
                // Height is 15% of the width, adjusted by TargetResolution / Resolution when a
                // resolution is set; for example, width 114 gives 17.1.
                height = width * (double)TargetResolution * 15.0 / 100.0 / (double)Resolution;
            }
            else
            {
                height = width * 15.0 / 100.0;
            }
            // ScaleFactor also serves as a minimum height.
            if (ScaleFactor != -1.0 && height < ScaleFactor)
            {
                height = ScaleFactor;
            }
            if (MinimumSize.Width != -1f && height < (double)MinimumSize.Height)
            {
                height = (double)MinimumSize.Height;
            }
            // Both sizes are truncated to whole units, so 17.1 becomes 17.
            return new SizeF((float)(int)width, (float)(int)height);
        }

        protected override void ApplyDpiScaling()
        {
            // Only an unset BarHeight of -1 gets a default, which depends on whether
            // MinimumSize.Width is set, before the base scaling runs.
            if (BarHeight == -1.0)
            {
                BarHeight = ((MinimumSize.Width != -1f) ? 191 : 250);
                base.ApplyDpiScaling();
            }
        }
    }
}
