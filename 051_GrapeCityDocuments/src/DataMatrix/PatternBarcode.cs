/*
 * Encodes up to 20 input characters into a fixed sequence of 23 pattern indices and draws each
 * index as up to three short vertical bars. Validate fills fallbackData with a leading 19, one or
 * two table values per character, padding with 14 up to 21 entries, a mod-19 check value and a
 * trailing 20. CalculateAutoHeight, CalculateContentSize and DrawBarcode all read fallbackData, so
 * they need Validate to have run first. CalculateAutoHeight picks the module size, stored in
 * BarHeight. CalculateContentSize turns that size into the content box, and DrawBarcode maps each
 * index through BarPattern.Patterns to bar shapes.
 */
using System;
using System.Drawing;
using GrapeCity.Documents.Barcode;

namespace GrapeCity.Documents.DataMatrix
{
    internal class PatternBarcode : BarCodeRendererBase
    {
        /// <summary>
        /// Marks a CharEntry that gives only one value; 255 lies outside the 0–20 range of pattern
        /// indices.
        /// </summary>
        private const byte NoSecondary = 255;
        /// <summary>
        /// Filler index for unused slots, so every symbol carries exactly 20 values between the
        /// leading 19 and the check value.
        /// </summary>
        private const byte PadValue = 14;

        protected override void Validate()
        {
            base.Validate();
            // The 20-character limit protects the 24-byte buffer: the loop below stops once more
            // than 21 bytes are written, so at most 23 bytes are ever stored.
            if (encodedData.Length > 20)
                throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);

            byte[] buffer = new byte[24];
            int count = 0;
            // Index 19 opens every sequence; its pattern contains a 0 code, so it draws only two
            // bars.
            buffer[count++] = 19;
            for (int i = 0; i < encodedData.Length; i++)
            {
                int j = 0;
                // Linear search in which the '\0' entry acts as a sentinel, so any character
                // without an entry stops on it. Matching is case-sensitive: only uppercase letters
                // have entries.
                while (CharEntry.Entries[j].Character != '\0' && CharEntry.Entries[j].Character != encodedData[i])
                    j++;

                if (CharEntry.Entries[j].Character == '\0')
                    throw new BarCodeException(BarCodeException.EnumErrorCode.BadValue);

                buffer[count++] = CharEntry.Entries[j].Value;
                // Letters emit two values ('B' gives 11 then 1); digits and '-' emit one.
                if (CharEntry.Entries[j].SecondaryValue != NoSecondary)
                    buffer[count++] = CharEntry.Entries[j].SecondaryValue;

                // Any remaining characters are ignored once more than 21 bytes exist; the reset of
                // count to 21 below also drops bytes past index 20.
                if (count > 21)
                    break;
            }

            // Short input is padded with 14; "12" gives 19, 1, 2 and then eighteen 14s.
            while (count < 21)
            {
                buffer[count] = PadValue;
                count++;
            }

            count = 21;
            int sum = 0;
            for (int i = 1; i < count; i++)
                sum += buffer[i];

            // The check value makes sum + check a multiple of 19: a sum of 40 leaves 2 and gives
            // check 17, while a sum of 38 gives 0. The range is 0–18.
            int check = sum % 19;
            if (check != 0)
                check = 19 - check;

            buffer[count++] = (byte)check;
            // Index 20 closes the sequence, so fallbackData is always 23 bytes long.
            buffer[count++] = 20;
            fallbackData = new byte[count];
            Array.Copy(buffer, fallbackData, count);
        }

        protected override void CalculateAutoHeight()
        {
            double totalWidth;
            double moduleSize;
            int count = fallbackData.Length;
            // Because count is always 23, totalWidth is 23*50 + 22*10 = 1370.
            totalWidth = count * 50 + (count - 1) * 10;

            // BarHeight is used here as the module (bar) width, not as a vertical size.
            this.BarHeight = 0.470;
            if (this.Resolution != -1)
                ApplyDpiScaling();

            // A zero width asks for no fit, so the default module stays in place.
            if (this.MinimumSize.Width == 0)
                return;

            double width = this.MinimumSize.Width;
            if (width < 0) width = 0;

            // With Width 274 this gives 274*10/1370 = 2.0; the result can only enlarge the default
            // module, never shrink it.
            moduleSize = width * 10 / totalWidth;
            this.BarHeight = moduleSize < this.BarHeight ? this.BarHeight : moduleSize;
        }

        protected override SizeF CalculateContentSize()
        {
            double height;
            int count = fallbackData.Length;
            // This reduces to (6*count - 5)*BarHeight, which is 133 modules for 23 entries.
            // DrawBarcode places 67 bars (three per index, two for the first and last) at a
            // two-module pitch, so the last bar starts at 132 and ends one module later.
            minimumWidth = count * 3 * this.BarHeight + (count * 3 - 1) * this.BarHeight - 4 * this.BarHeight;
            double width = minimumWidth;

            // The height is six modules, converted to TargetResolution units when a Resolution is
            // set. Both dimensions are truncated to whole units.
            if (this.Resolution != -1)
                height = this.BarHeight * TargetResolution * 6 / this.Resolution;
            else
                height = this.BarHeight * 6;

            return new SizeF((int)width, (int)height);
        }

        protected override void DrawBarcode(IDrawingDevice device, Color color)
        {
            // The height is split into three bands. Code 1 covers all three, 2 the first two, 3
            // the last two, and 4 only the middle one.
            double segment = this.ContentSize.Height / 3d;
            int count = fallbackData.Length;
            double x = 0;
            for (int i = 0; i < count; i++)
            {
                byte[] bars = BarPattern.Patterns[fallbackData[i]].Bars;
                for (int j = 0; j < 3; j++)
                {
                    switch (bars[j])
                    {
                        case 1:
                            this.DrawRectangle(device, color, x, 0, x + this.ScalePercent(this.BarHeight), segment * 3);
                            break;
                        case 2:
                            this.DrawRectangle(device, color, x, 0, x + this.ScalePercent(this.BarHeight), segment * 2);
                            break;
                        case 3:
                            this.DrawRectangle(device, color, x, segment, x + this.ScalePercent(this.BarHeight), segment * 3);
                            break;
                        case 4:
                            this.DrawRectangle(device, color, x, segment, x + this.ScalePercent(this.BarHeight), segment * 2);
                            break;
                        // Code 0 draws nothing, and because continue skips the x increment it
                        // takes no horizontal space either.
                        default:
                            continue;
                    }
                    // Bars sit on a two-module pitch, which leaves a one-module gap after each
                    // bar.
                    x += this.BarHeight * 2;
                }
            }
        }

        /// <summary>
        /// Holds three drawing codes per pattern index. Patterns is indexed directly by
        /// fallbackData values, whose range 0–20 matches its 21 entries.
        /// </summary>
        private struct BarPattern
        {
            public byte[] Bars;

            public BarPattern(byte first, byte second, byte third)
            {
                this.Bars = new byte[3];
                this.Bars[0] = first;
                this.Bars[1] = second;
                this.Bars[2] = third;
            }

            public static BarPattern[] Patterns = new BarPattern[]
            {
                new BarPattern(1, 4, 4),
                new BarPattern(1, 1, 4),
                new BarPattern(1, 3, 2),
                new BarPattern(3, 1, 2),
                new BarPattern(1, 2, 3),
                new BarPattern(1, 4, 1),
                new BarPattern(3, 2, 1),
                new BarPattern(2, 1, 3),
                new BarPattern(2, 3, 1),
                new BarPattern(4, 1, 1),
                new BarPattern(4, 1, 4),
                new BarPattern(3, 2, 4),
                new BarPattern(3, 4, 2),
                new BarPattern(2, 3, 4),
                new BarPattern(4, 3, 2),
                new BarPattern(2, 4, 3),
                new BarPattern(4, 2, 3),
                new BarPattern(4, 4, 1),
                new BarPattern(1, 1, 1),
                new BarPattern(0, 1, 3),
                new BarPattern(3, 1, 0)
            };
        }

        /// <summary>
        /// Maps an input character to one or two pattern indices. The table must end with the '\0'
        /// entry that Validate's search depends on, so new entries go before it.
        /// </summary>
        private struct CharEntry
        {
            public char Character;
            public byte Value;
            public byte SecondaryValue;

            public CharEntry(char character, byte value, byte secondaryValue)
            {
                this.Character = character;
                this.Value = value;
                this.SecondaryValue = secondaryValue;
            }

            public static CharEntry[] Entries = new CharEntry[]
            {
                new CharEntry('0', 0, 255),
                new CharEntry('1', 1, 255),
                new CharEntry('2', 2, 255),
                new CharEntry('3', 3, 255),
                new CharEntry('4', 4, 255),
                new CharEntry('5', 5, 255),
                new CharEntry('6', 6, 255),
                new CharEntry('7', 7, 255),
                new CharEntry('8', 8, 255),
                new CharEntry('9', 9, 255),
                new CharEntry('-', 10, 255),
                new CharEntry('Á', 11, 255),
                new CharEntry('Â', 12, 255),
                new CharEntry('Ã', 13, 255),
                new CharEntry('Ä', 14, 255),
                new CharEntry('Å', 15, 255),
                new CharEntry('Æ', 16, 255),
                new CharEntry('Ç', 17, 255),
                new CharEntry('È', 18, 255),
                new CharEntry('A', 11, 0),
                new CharEntry('B', 11, 1),
                new CharEntry('C', 11, 2),
                new CharEntry('D', 11, 3),
                new CharEntry('E', 11, 4),
                new CharEntry('F', 11, 5),
                new CharEntry('G', 11, 6),
                new CharEntry('H', 11, 7),
                new CharEntry('I', 11, 8),
                new CharEntry('J', 11, 9),
                new CharEntry('K', 12, 0),
                new CharEntry('L', 12, 1),
                new CharEntry('M', 12, 2),
                new CharEntry('N', 12, 3),
                new CharEntry('O', 12, 4),
                new CharEntry('P', 12, 5),
                new CharEntry('Q', 12, 6),
                new CharEntry('R', 12, 7),
                new CharEntry('S', 12, 8),
                new CharEntry('T', 12, 9),
                new CharEntry('U', 13, 0),
                new CharEntry('V', 13, 1),
                new CharEntry('W', 13, 2),
                new CharEntry('X', 13, 3),
                new CharEntry('Y', 13, 4),
                new CharEntry('Z', 13, 5),
                new CharEntry('\0', 0, 0)
            };
        }
    }
}
