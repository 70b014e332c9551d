using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.QuaveRen.BarCodes;
using ZXing.Common.ReedSolomon;
using ZXing.QrCode.Internal;

namespace com.google.zxing
{
    /// <summary>
    /// The modules of an encoded symbol, row by row: 1 dark, 0 light.
    /// </summary>
    internal sealed class CodeMatrix
    {
        public CodeMatrix(int dimension)
        {
            Array = new byte[dimension][];
            for (int y = 0; y < dimension; y++)
                Array[y] = new byte[dimension];
        }

        public byte[][] Array { get; }
    }

    /// <summary>
    /// Encodes a Micro QR code (ISO/IEC 18004, versions M1 to M4). The hints are
    /// <see cref="EncodeHintType.MICROQRCODE_VERSION"/> (<see cref="MicroQRVersion"/>),
    /// <see cref="EncodeHintType.ERROR_CORRECTION"/> (<see cref="MicroQRCodeErrorLevel"/>; None is M1's
    /// error detection only), <see cref="EncodeHintType.CHARACTER_SET"/> (the name of the byte mode's
    /// encoding) and <see cref="EncodeHintType.MASK"/> (<see cref="MicroQRCodeMask"/>). Mode choice,
    /// Reed-Solomon and the BCH code of the format information are ZXing.Net's.
    /// </summary>
    internal sealed class MicroQRCodeEncoder
    {
        private const string AlphanumericChars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ $%*+-./:";

        /// <summary>The symbols by their symbol number (the format information's first 3 bits).</summary>
        private static readonly Symbol[] Symbols =
        {
            new Symbol(1, MicroQRCodeErrorLevel.None, 20, 3, 2),
            new Symbol(2, MicroQRCodeErrorLevel.L, 40, 5, 5),
            new Symbol(2, MicroQRCodeErrorLevel.M, 32, 4, 6),
            new Symbol(3, MicroQRCodeErrorLevel.L, 84, 11, 6),
            new Symbol(3, MicroQRCodeErrorLevel.M, 68, 9, 8),
            new Symbol(4, MicroQRCodeErrorLevel.L, 128, 16, 8),
            new Symbol(4, MicroQRCodeErrorLevel.M, 112, 14, 10),
            new Symbol(4, MicroQRCodeErrorLevel.Q, 80, 10, 14),
        };

        /// <summary>Character count indicator lengths by mode (numeric, alphanumeric, byte) and version.</summary>
        private static readonly int[][] CountBits = { new[] { 3, 4, 5, 6 }, new[] { 0, 3, 4, 5 }, new[] { 0, 0, 4, 5 } };

        public CodeMatrix encode(string contents, Hashtable hints)
        {
            if (string.IsNullOrEmpty(contents))
                throw new BarCodeException(BarCodeException.ErrorCodes.HaveNoValue);
            var version = hints[EncodeHintType.MICROQRCODE_VERSION] is MicroQRVersion v ? v : MicroQRVersion.Auto;
            var level = hints[EncodeHintType.ERROR_CORRECTION] is MicroQRCodeErrorLevel l ? l : MicroQRCodeErrorLevel.L;
            var mask = hints[EncodeHintType.MASK] is MicroQRCodeMask m ? m : MicroQRCodeMask.Auto;
            var encoding = hints[EncodeHintType.CHARACTER_SET] is string name
                ? System.Text.Encoding.GetEncoding(name) : System.Text.Encoding.GetEncoding("ISO-8859-1");

            Mode qrMode = Encoder.chooseMode(contents);
            int mode = qrMode == Mode.NUMERIC ? 0 : qrMode == Mode.ALPHANUMERIC ? 1 : 2;
            byte[] bytes = mode == 2 ? encoding.GetBytes(contents) : null;
            int count = mode == 2 ? bytes.Length : contents.Length;

            for (int number = 0; number < Symbols.Length; number++)
            {
                Symbol symbol = Symbols[number];
                bool wanted = symbol.Version == 1
                    ? version == MicroQRVersion.M1 || version == MicroQRVersion.Auto && level == MicroQRCodeErrorLevel.None
                    : symbol.Level == (level == MicroQRCodeErrorLevel.None ? MicroQRCodeErrorLevel.L : level)
                        && (version == MicroQRVersion.Auto || (int)version == symbol.Version);
                if (!wanted)
                    continue;
                int countBits = CountBits[mode][symbol.Version - 1];
                if (countBits == 0 || count >= 1 << countBits)
                    continue;
                var bits = new BitList();
                bits.Append(mode, symbol.Version - 1);
                bits.Append(count, countBits);
                AppendData(bits, mode, contents, bytes);
                if (bits.Count > symbol.DataBits)
                    continue;
                return Build(number, symbol, bits, mask);
            }
            throw new BarCodeException(BarCodeException.ErrorCodes.TooBigValue);
        }

        private static void AppendData(BitList bits, int mode, string contents, byte[] bytes)
        {
            if (mode == 0)
            {
                for (int i = 0; i < contents.Length; i += 3)
                {
                    int n = Math.Min(3, contents.Length - i);
                    bits.Append(int.Parse(contents.Substring(i, n)), n * 3 + 1);
                }
            }
            else if (mode == 1)
            {
                for (int i = 0; i < contents.Length; i += 2)
                {
                    int first = AlphanumericChars.IndexOf(contents[i]);
                    if (i + 1 < contents.Length)
                        bits.Append(first * 45 + AlphanumericChars.IndexOf(contents[i + 1]), 11);
                    else
                        bits.Append(first, 6);
                }
            }
            else
            {
                foreach (byte b in bytes)
                    bits.Append(b, 8);
            }
        }

        private static CodeMatrix Build(int number, Symbol symbol, BitList bits, MicroQRCodeMask mask)
        {
            // Terminator (3, 5, 7 or 9 zero bits, fewer where the symbol is full), zeros to the codeword
            // boundary, then the pad codewords 11101100 and 00010001 in turn; M1's and M3's last data
            // codeword is 4 bits, padded with zeros. A 4-bit codeword stands in the high half of its byte.
            bits.Append(0, Math.Min(symbol.Version * 2 + 1, symbol.DataBits - bits.Count));
            bits.Append(0, Math.Min((8 - bits.Count % 8) % 8, symbol.DataBits - bits.Count));
            for (int pad = 0; symbol.DataBits - bits.Count >= 8; pad++)
                bits.Append(pad % 2 == 0 ? 0xEC : 0x11, 8);
            bits.Append(0, symbol.DataBits - bits.Count);

            var words = new int[symbol.DataCodewords + symbol.EccCodewords];
            for (int i = 0; i < bits.Count; i++)
                if (bits[i])
                    words[i / 8] |= 0x80 >> i % 8;
            new ReedSolomonEncoder(GenericGF.QR_CODE_FIELD_256).encode(words, symbol.EccCodewords);

            int size = symbol.Version * 2 + 9;
            var matrix = new CodeMatrix(size);
            var function = new bool[size, size];
            DrawFunctionPatterns(matrix, function, size);

            // The data bits, in pairs of columns from the right, upwards then downwards in turn.
            var dataModules = new List<int[]>();
            bool upward = true;
            for (int x = size - 1; x > 0; x -= 2, upward = !upward)
                for (int r = 0; r < size; r++)
                {
                    int y = upward ? size - 1 - r : r;
                    for (int c = 0; c < 2; c++)
                        if (!function[y, x - c])
                            dataModules.Add(new[] { y, x - c });
                }
            int module = 0;
            for (int w = 0; w < words.Length; w++)
            {
                int length = w == symbol.DataCodewords - 1 && symbol.DataBits % 8 != 0 ? 4 : 8;
                for (int b = 0; b < length; b++, module++)
                    matrix.Array[dataModules[module][0]][dataModules[module][1]] = (byte)(words[w] >> 7 - b & 1);
            }

            int chosen = (int)mask;
            if (mask == MicroQRCodeMask.Auto)
            {
                int best = -1;
                for (int candidate = 0; candidate < 4; candidate++)
                {
                    int score = Evaluate(ApplyMask(matrix, dataModules, candidate), size);
                    if (score > best)
                    {
                        best = score;
                        chosen = candidate;
                    }
                }
            }
            matrix = ApplyMask(matrix, dataModules, chosen);

            // Format information: the symbol number and the mask, BCH(15,5), masked with 100010001000101;
            // bit 14 at row 8 column 1 through bit 7 at row 8 column 8, then bits 6 to 0 up column 8.
            int info = number << 2 | chosen;
            int format = (info << 10 | MatrixUtil.calculateBCHCode(info, 0x537)) ^ 0x4445;
            for (int i = 0; i < 8; i++)
                matrix.Array[8][i + 1] = (byte)(format >> 14 - i & 1);
            for (int i = 0; i < 7; i++)
                matrix.Array[7 - i][8] = (byte)(format >> 6 - i & 1);
            return matrix;
        }

        /// <summary>The finder pattern and its separator, the timing patterns and the format information area.</summary>
        private static void DrawFunctionPatterns(CodeMatrix matrix, bool[,] function, int size)
        {
            for (int y = 0; y < 8; y++)
                for (int x = 0; x < 8; x++)
                {
                    bool ring = x < 7 && y < 7 && (x == 0 || x == 6 || y == 0 || y == 6);
                    bool center = x >= 2 && x <= 4 && y >= 2 && y <= 4;
                    matrix.Array[y][x] = (byte)(ring || center ? 1 : 0);
                    function[y, x] = true;
                }
            for (int i = 8; i < size; i++)
            {
                matrix.Array[0][i] = matrix.Array[i][0] = (byte)(i % 2 == 0 ? 1 : 0);
                function[0, i] = function[i, 0] = true;
            }
            for (int i = 1; i <= 8; i++)
                function[8, i] = function[i, 8] = true;
        }

        private static CodeMatrix ApplyMask(CodeMatrix source, List<int[]> dataModules, int mask)
        {
            var result = new CodeMatrix(source.Array.Length);
            for (int y = 0; y < source.Array.Length; y++)
                Array.Copy(source.Array[y], result.Array[y], source.Array.Length);
            foreach (int[] m in dataModules)
            {
                int i = m[0], j = m[1];
                bool flip;
                switch (mask)
                {
                    case 0: flip = i % 2 == 0; break;
                    case 1: flip = (i / 2 + j / 3) % 2 == 0; break;
                    case 2: flip = (i * j % 2 + i * j % 3) % 2 == 0; break;
                    default: flip = ((i + j) % 2 + i * j % 3) % 2 == 0; break;
                }
                if (flip)
                    result.Array[i][j] ^= 1;
            }
            return result;
        }

        /// <summary>The dark modules of the right and the lower edge: the smaller sum x 16 + the larger; highest wins.</summary>
        private static int Evaluate(CodeMatrix matrix, int size)
        {
            int right = 0, lower = 0;
            for (int i = 1; i < size; i++)
            {
                right += matrix.Array[i][size - 1];
                lower += matrix.Array[size - 1][i];
            }
            return Math.Min(right, lower) * 16 + Math.Max(right, lower);
        }

        private sealed class Symbol
        {
            public Symbol(int version, MicroQRCodeErrorLevel level, int dataBits, int dataCodewords, int eccCodewords)
            {
                Version = version;
                Level = level;
                DataBits = dataBits;
                DataCodewords = dataCodewords;
                EccCodewords = eccCodewords;
            }

            public int Version { get; }
            public MicroQRCodeErrorLevel Level { get; }
            public int DataBits { get; }
            public int DataCodewords { get; }
            public int EccCodewords { get; }
        }

        private sealed class BitList : List<bool>
        {
            public void Append(int value, int count)
            {
                for (int i = count - 1; i >= 0; i--)
                    Add((value >> i & 1) != 0);
            }
        }
    }
}
