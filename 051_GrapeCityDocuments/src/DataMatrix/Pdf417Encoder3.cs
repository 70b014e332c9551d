/*
 * Converts the input bytes into PDF417 codewords and draws them as a barcode. Validate walks
 * encodedData and, at each position, measures text, numeric and byte compaction by calling the
 * Generate methods in counting mode (t == -1). It then reruns the cheapest of them to write into
 * str_codewords. After that it picks the security level, sizes the grid, pads with _900, stores
 * the count in slot 0 and appends error correction through EC. CalculateAutoHeight sets the module
 * width in BarHeight, and CalculateContentSize derives the size, the vertical unit maximumWidth
 * and the stripe height module_horizontal_len. DrawBarcode uses those values with str_codewords,
 * GetLeftRowAddrIndicator and table_line, while the static mode_tbl built by the constructor
 * classifies bytes for the text encoder.
 */
namespace GrapeCity.Documents.DataMatrix
{
    using System;
    using System.Drawing;
    using GrapeCity.Documents.Barcode;

    /* PDF417コンバータ。PDF417の制約上個々のパラメータはそれなりに厳密にチェックしています。*/
    internal class Pdf417Encoder3 : BarCodeRendererBase
    {
        #region PDF417パラメーター
        private const int PDF417_MODULE_WIDTH = 3;
        /// <summary>
        /// Upper bound for Columns in Validate: automatic sizing caps Columns at 90, and when only
        /// Columns is automatic a result above 90 throws TooBigValue.
        /// </summary>
        private const int PDF417_HEIGHT = 90;
        private const int PDF417_MIN_HEIGHT = 1;
        /// <summary>
        /// Upper bound (30) for Rows in Validate; the same 30 is the row-group multiplier in
        /// GetLeftRowAddrIndicator and the base GenerateText uses to pack two sub-mode values into
        /// one codeword.
        /// </summary>
        private const int PDF417_MAX_HEIGHT = 30;//最大30行
        private const int MARGIN = 8;   //バーコードマージン
        /// <summary>
        /// 929 is the modulus in EC and the cap on data plus error-correction codewords in
        /// Validate; Validate also sizes str_codewords as 929 plus the input length so padding and
        /// EC output fit.
        /// </summary>
        private const int PDF417_WIDTH = 929;
        /// <summary>
        /// Mode codewords as the code writes them: _900 before text runs and as padding, _902
        /// before digit runs, _901 or _924 before byte runs, and _913 before a single byte inside
        /// text.
        /// </summary>
        private const short _900 = 900;
        private const short _901 = 901;
        private const short _902 = 902;
        private const short _924 = 924;
        private const short _913 = 913;
        /// <summary>
        /// Text sub-mode flags, one bit per Table row: MAJ is Table[0], MIN Table[1], PUNC Table[2]
        /// and NUM Table[3]; ENCODE_DIGIT (16) marks Table[4], and ENCODE_TEXT (15) is the union of
        /// the four text bits.
        /// </summary>
        private const byte STATE_TEXT_MAJ = 1;
        private const byte STATE_TEXT_MIN = 2;
        private const byte STATE_TEXT_PUNC = 4;
        private const byte STATE_TEXT_NUM = 8;
        private const byte ENCODE_TEXT = 15;
        private const byte ENCODE_DIGIT = 16;
        /// <summary>
        /// Columns and Rows start at 12 and 15, and -1 lets Validate size them. DrawBarcode draws
        /// Columns horizontal stripes, each carrying Rows data codewords between its row
        /// indicators.
        /// </summary>
        public int Columns = 12;
        public int Rows = 15;
        /// <summary>
        /// -1 lets Validate choose a level from the codeword count; level L yields 2^(L+1)
        /// error-correction codewords and also enters the middle row-indicator formula.
        /// </summary>
        public int SecurityLevel = -1;
        #endregion
        #region コンストラクタ
        public Pdf417Encoder3()
        {
            // Builds the shared mode_tbl on first construction: every byte gets bit 1<<j for each
            // Table row j containing it, so 'A' maps to 1, 'a' to 2, '5' to 4|16 = 20, space to
            // 1|2|4 = 7 and ',' to 4|8 = 12.
            if (mode_tbl == null)
            {
                mode_tbl = new byte[256];
                byte mode = 1;
                for (int j = 0; j < 5; j++)
                {
                    for (int i = 0; i < Table[j].Length; i++)
                    {
                        mode_tbl[Table[j][i]] |= mode;
                    }
                    mode <<= 1;
                }
                mode_tbl[127] = 0;
            }
        }
        #endregion
        #region 制御パラメーター
        /// <summary>
        /// Simple drops the right row indicator and uses a one-module stop, which changes the
        /// header width in CalculateAutoHeight and CalculateContentSize and the layout in DrawBarcode.
        /// </summary>
        public PDF417Type Variant;
        #endregion
        #region メンバー変数
        //コードワード
        private short[] str_codewords;
        //１バーコードの幅(コードメイト)
        private double module_horizontal_len;
        /// <summary>
        /// Text sub-mode reached at the end of the last written text run. GenerateText resumes from
        /// it when the previous segment left the encoder in text mode (code == _900), and Validate
        /// resets it to MAJ before encoding.
        /// </summary>
        private byte state_then_text = STATE_TEXT_MAJ;
        #endregion

        #region 内部メソッド

        // Generate Left row address Indicator
        private int GetLeftRowAddrIndicator(int r, bool bRight)
        {
            // Returns the row-indicator value for stripe r, which DrawBarcode uses as an index
            // into table_line[r % 3]. z adds 30 for every three stripes, and the case selects
            // (Columns-1)/3, SecurityLevel*3 + (Columns-1)%3 or Rows-1. bRight shifts the case by
            // 2, so the two ends of a stripe carry different quantities. Example with Columns 13,
            // Rows 3, level 2: r=0 left gives 4, r=0 right gives 2, and r=4 left gives 30 + 6 + 0
            // = 36.
            int z = (r / 3 * PDF417_MAX_HEIGHT);
            switch ((r + (bRight ? 2 : 0)) % 3)
            {
                case 0:
                    return z + (Columns - 1) / 3;
                case 1:
                    return z + SecurityLevel * 3 + (Columns - 1) % 3;
                case 2:
                    return z + Rows - 1;
            }
            return (0);
        }
        // Generate 900 code
        private int Bit900(BigNumber val, int t)
        {
            // Writes val as base-900 digits, most significant first, from str_codewords[t] on, and
            // returns how many it wrote; codeTmp collects them least significant first. A zero val
            // writes nothing and returns 0, which GenerateByte pads out. Example: 112345 = 124*900
            // + 745 writes 124, 745 and returns 2.
            int len = 0;
            // 15 slots cover any value below 900^15 (about 2.06e44), which includes the 45-digit
            // numbers built in GenerateDigit, since these stay below 2e44.
            short[] codeTmp = new short[15];
            while (val > 0)
            {
                codeTmp[len++] = (short)(long)(val % 900);
                val /= 900;
            }
            for (int pos = len - 1; pos >= 0; pos--)
            {
                str_codewords[t++] = codeTmp[pos];
            }
            return (len);
        }
        // Generate digit
        private int GenerateDigit(int start, int t, short code, out int n)
        {
            // Measures the run of ASCII digits at start, returned through n, and returns its cost.
            // Each full 44-digit block costs 15 codewords, a final block of k digits costs k/3 +
            // 1, and one more is added for the _902 latch when coming from another mode. With t ==
            // -1 nothing is written. Example: 50 digits reached from text cost 15 + 2 + 1 + 1 =
            // 19.
            string numbers = "";
            n = start;
            for (; start < encodedData.Length; start++)
            {
                if ((0x30 <= encodedData[start]) && (encodedData[start] <= 0x39))
                {
                    numbers += ((char)encodedData[start]).ToString();
                }
                else
                {
                    break;
                }
            }
            // n now holds the run length. An empty run gives a cost of 0 when already in numeric
            // mode, or 1 (the latch alone) from another mode.
            n = start - n;
            if (t != -1)
            {
                // The latch is written only when coming from another mode, matching the final term
                // of the returned cost.
                if (code != _902)
                {
                    str_codewords[t++] = _902;
                }
                // A "1" is put in front of each block before conversion so that leading zeros in
                // the block are not lost, which is why k digits take k/3 + 1 codewords.
                while (numbers.Length >= 44)
                {
                    t += Bit900((BigNumber)("1" + numbers.Substring(0, 44)), t);
                    numbers = numbers.Substring(44);
                }
                if (numbers.Length != 0)
                {
                    t += Bit900((BigNumber)("1" + numbers), t);
                }
            }
            int len = (n) % 44;
            return ((n) / 44 * 15) + (len / 3) + ((len != 0) ? 1 : 0) + ((code != _902) ? 1 : 0);
        }
        // Generate digit (only length)
        private int GetDigitCodeLen(int n, short code, out int ptr)
        {
            // Measuring form of GenerateDigit: t = -1 returns the cost and run length without
            // touching str_codewords.
            return this.GenerateDigit(n, -1, code, out ptr);
        }
        /// <summary>
        /// Returns the text value that latches from sub-mode state1 to state2. MAJ goes to MIN with
        /// 27 and to PUNC with 28, and MIN goes to PUNC with 28. PUNC goes to NUM with 25, MIN with
        /// 27 and MAJ with 28, and NUM returns to MAJ with 29. Pairs without a direct latch return
        /// 0, and GenerateText reaches those in two steps through an intermediate sub-mode.
        /// </summary>
        private byte get_transition(byte state1, byte state2)
        {
            switch (state1)
            {
                case STATE_TEXT_MAJ:
                    if (state2 == STATE_TEXT_MIN)
                    {
                        return 27;
                    }
                    else if (state2 == STATE_TEXT_PUNC)
                    {
                        return 28;
                    }
                    break;
                case STATE_TEXT_MIN:
                    if (state2 == STATE_TEXT_PUNC)
                    {
                        return 28;
                    }
                    break;
                case STATE_TEXT_PUNC:
                    if (state2 == STATE_TEXT_NUM)
                    {
                        return 25;
                    }
                    else if (state2 == STATE_TEXT_MIN)
                    {
                        return 27;
                    }
                    else if (state2 == STATE_TEXT_MAJ)
                    {
                        return 28;
                    }
                    break;
                case STATE_TEXT_NUM:
                    if (state2 == STATE_TEXT_MAJ)
                    {
                        return 29;
                    }
                    break;
            }
            return (0);
        }
        /// <summary>
        /// Returns the value that shifts one character into state2 without leaving state1: 29 for
        /// NUM from MAJ, MIN or PUNC, and 27 for MAJ from MIN. Other pairs return 0; GenerateText
        /// only asks for a shift where its bOne tests match one of these pairs.
        /// </summary>
        private byte get_punlatch(byte state1, byte state2)
        {
            switch (state1)
            {
                case STATE_TEXT_MAJ:
                    if (state2 == STATE_TEXT_NUM)
                    {
                        return 29;
                    }
                    break;
                case STATE_TEXT_MIN:
                    if (state2 == STATE_TEXT_MAJ)
                    {
                        return 27;
                    }
                    else if (state2 == STATE_TEXT_NUM)
                    {
                        return 29;
                    }
                    break;
                case STATE_TEXT_PUNC:
                    if (state2 == STATE_TEXT_NUM)
                    {
                        return 29;
                    }
                    break;
            }
            return (0);
        }
        // Generate text
        private int GenerateText(int n, int t, short code, out int ptr)
        {
            // Encodes the text run at n as two sub-mode values per codeword (first*30 + second).
            // It returns the codewords used, adding one for a _900 latch when code is not _900,
            // and sets ptr to the characters consumed. The run stops at a byte whose mode_tbl
            // entry is 0, or before a long digit run. Example: "Ab" in text mode packs A=0 with
            // latch 27 into 27, then b=1 padded with 29 into 59, and returns 2.
            byte state = state_then_text;
            // pos counts emitted half-codewords: codeword t + pos/2 receives each value, and is
            // multiplied by 30 first when pos is odd, which relies on the slot starting at zero.
            int pos = 0;
            if (code != _900)
            {
                // After a fresh _900 latch, text restarts in MAJ instead of the saved state.
                state = STATE_TEXT_MAJ;
                if (t != -1)
                {
                    str_codewords[t++] = _900;
                }
            }
            ptr = n;
            for (; n < encodedData.Length; n++)
            {
                // A zero entry means the byte is in no text table, which ends this text run.
                byte mode = mode_tbl[(int)encodedData[n]];
                if (mode == 0)
                {
                    break;
                }

                byte state_backup;
                // The character is not in the current sub-mode, so either a one-character shift
                // (bOne) or a latch (bEnd) is emitted before it.
                if ((state & mode) == 0)
                {
                    state_backup = state;
                    bool bOne = false;
                    bool bEnd = false;

                    // No lookahead is possible on the last character: shift when a shift to its
                    // sub-mode exists from the current one, otherwise latch.
                    if (n == encodedData.Length - 1)
                    {
                        if ((state == STATE_TEXT_MAJ) && ((mode & STATE_TEXT_NUM) != 0)
                          || ((state == STATE_TEXT_MIN) && ((mode & (STATE_TEXT_MAJ | STATE_TEXT_NUM)) != 0))
                          || ((state == STATE_TEXT_PUNC) && ((mode & STATE_TEXT_NUM) != 0)))
                            bOne = true;
                        else
                            bEnd = true;
                    }
                    else
                    {
                        int i;
                        // Lookahead: intersect the mode bits of the following characters until
                        // they share no sub-mode, leaving the shared bits in mode and the run end
                        // in i. The scan also stops when a run that started with digits loses the
                        // digit bit after more than 10 characters.
                        byte onemode = 0xff;
                        for (i = n; i < encodedData.Length; i++)
                        {
                            byte one = (byte)(onemode & mode_tbl[encodedData[i]]);
                            onemode = one;
                            if (one == 0
                                || ((mode & ENCODE_DIGIT) != 0
                                && (onemode & ENCODE_DIGIT) == 0
                                && i - n > 10)
                            )
                                break;
                            mode = onemode;
                        }
                        // A digit-capable run longer than 14 characters mid-data, or longer than
                        // 10 at the end of the data, ends the text segment at n so that Validate
                        // can measure numeric compaction there.
                        if (((mode & ENCODE_DIGIT) != 0) && ((i < encodedData.Length && i - n > 14) || (i == encodedData.Length && i - n > 10)))
                            break;

                        // Runs of one or two characters use a shift when one exists; longer runs
                        // latch so that the switch is paid once for the whole run.
                        if (i - n <= 2)
                        {
                            if ((state == STATE_TEXT_MAJ) && ((mode & STATE_TEXT_NUM) != 0)
                              || ((state == STATE_TEXT_MIN) && ((mode & (STATE_TEXT_MAJ | STATE_TEXT_NUM)) != 0))
                              || ((state == STATE_TEXT_PUNC) && ((mode & STATE_TEXT_NUM) != 0)))
                                bOne = true;
                            else
                                bEnd = true;
                        }
                        else
                            bEnd = true;
                    }
                    if (bEnd)
                    {
                        // Latch choice by current sub-mode. MAJ prefers MIN, then PUNC, else goes
                        // to NUM through PUNC. MIN prefers PUNC, else reaches MAJ or NUM through
                        // PUNC. PUNC tries MAJ, MIN, then NUM. NUM returns to MAJ and, if needed,
                        // goes on to MIN or PUNC; trans holds the middle sub-mode of a two-step
                        // latch.
                        byte trans = 0;
                        switch (state)
                        {
                            case STATE_TEXT_MAJ:
                                if ((state = (byte)(mode & STATE_TEXT_MIN)) == 0)
                                {
                                    if ((state = (byte)(mode & STATE_TEXT_PUNC)) == 0)
                                    {
                                        trans = STATE_TEXT_PUNC;
                                        state = STATE_TEXT_NUM;
                                    }
                                }
                                break;

                            case STATE_TEXT_MIN:
                                if ((state = (byte)(mode & STATE_TEXT_PUNC)) == 0)
                                {
                                    if ((state = (byte)(mode & STATE_TEXT_MAJ)) != 0)
                                    {
                                        trans = STATE_TEXT_PUNC;
                                        state = STATE_TEXT_MAJ;
                                    }
                                    else
                                    {
                                        trans = STATE_TEXT_PUNC;
                                        state = STATE_TEXT_NUM;
                                    }
                                }
                                break;

                            case STATE_TEXT_PUNC:
                                if ((state = (byte)(mode & STATE_TEXT_MAJ)) == 0)
                                {
                                    if ((state = (byte)(mode & STATE_TEXT_MIN)) == 0)
                                    {
                                        if ((state = (byte)(mode & STATE_TEXT_NUM)) != 0)
                                            break;
                                    }
                                }
                                break;

                            case STATE_TEXT_NUM:
                                if ((state = (byte)(mode & STATE_TEXT_MAJ)) == 0)
                                {
                                    trans = STATE_TEXT_MAJ;
                                    if ((state = (byte)(mode & STATE_TEXT_MIN)) == 0)
                                        state = (byte)(mode & STATE_TEXT_PUNC);
                                }
                                break;
                        }
                        // A two-step latch costs an extra half-codeword: the latch into trans
                        // first, then from trans to the target. For example, ';' reached from MAJ
                        // emits 28 and then 25.
                        if (trans != 0)
                        {
                            if (t != -1)
                            {
                                if ((pos & 1) != 0)
                                    str_codewords[t + pos / 2] *= PDF417_MAX_HEIGHT;
                                str_codewords[t + pos / 2] += this.get_transition(state_backup, trans);
                                state_backup = trans;
                            }
                            pos++;
                        }
                        if (t != -1)
                        {
                            if ((pos & 1) != 0)
                                str_codewords[t + pos / 2] *= PDF417_MAX_HEIGHT;
                            str_codewords[t + pos / 2] += this.get_transition(state_backup, state);
                            // From here mode is the single sub-mode whose Table row supplies the
                            // character value below.
                            mode = state;
                        }
                        pos++;
                    }
                    else if (bOne)
                    {
                        // A shift leaves state unchanged, so only this character uses onetrans and
                        // the next one is encoded back in the current sub-mode.
                        if (t != -1)
                        {
                            byte onetrans = 0;
                            if ((state == STATE_TEXT_MAJ) || (state == STATE_TEXT_PUNC))
                            {
                                onetrans = (byte)(mode & STATE_TEXT_NUM);
                            }
                            else if (state == STATE_TEXT_MIN)
                            {
                                if ((onetrans = (byte)(mode & STATE_TEXT_MAJ)) == 0)
                                    onetrans = (byte)(mode & STATE_TEXT_NUM);
                            }
                            if ((pos & 1) != 0)
                                str_codewords[t + pos / 2] *= PDF417_MAX_HEIGHT;
                            str_codewords[t + pos / 2] += this.get_punlatch(state_backup, onetrans);
                            mode = onetrans;
                        }
                        pos++;
                    }
                }
                else
                {
                    // mode may hold several bits, so narrowing it to state picks the row of the
                    // current sub-mode without any switch.
                    mode = state;
                }
                if (t != -1)
                {
                    // dist selects the Table row, and the character's index in that row is its
                    // value; for example 'C' in MAJ gives 2 and '#' in PUNC gives 15.
                    int dist = 0;
                    switch (mode)
                    {
                        case STATE_TEXT_MAJ:
                            dist = 0;
                            break;
                        case STATE_TEXT_MIN:
                            dist = 1;
                            break;
                        case STATE_TEXT_PUNC:
                            dist = 2;
                            break;
                        case STATE_TEXT_NUM:
                            dist = 3;
                            break;
                    }
                    if ((pos & 1) != 0)
                        str_codewords[t + pos / 2] *= PDF417_MAX_HEIGHT;
                    str_codewords[t + pos / 2] += (byte)Table[dist].IndexOf((char)encodedData[n]);
                }
                pos++;
            }
            // An odd count leaves half a codeword, which is completed with 29; the counting pass
            // covers the same half through pos % 2.
            if (t != -1)
            {
                if ((pos & 1) != 0)
                {
                    str_codewords[t + pos / 2] *= PDF417_MAX_HEIGHT;
                    str_codewords[t + pos / 2] += 29;
                }
                // Only the writing pass records the final sub-mode, so measuring calls leave the
                // state for later segments untouched.
                state_then_text = state;
            }
            ptr = n - ptr;
            // Cost is the pairs rounded up, plus the _900 latch when the caller was in another
            // mode.
            return ((pos / 2) + (pos % 2) + ((code != _900) ? 1 : 0));
        }
        /// <summary>
        /// Measuring form of GenerateText: with t = -1 neither str_codewords nor state_then_text
        /// changes.
        /// </summary>
        private int GetTextCodeLen(int n, short code, out int pos)
        {
            return this.GenerateText(n, -1, code, out pos);
        }
        // Generate byte
        private int GenerateByte(int n, int t, short code, ref short nextcode, out int ptr)
        {
            // Decides how many characters from n go into byte compaction and, when t is not -1,
            // writes them. ptr receives that count and the return value is the codewords used.
            // Each pass takes a run of non-text bytes, then weighs the text run after it: if
            // sending bytes and text together as bytes is no dearer than switching to text, the
            // text is absorbed and the scan continues. nextcode receives the mode codeword that
            // was chosen.
            short code_backup = code;
            ptr = 0;
            for (; n < encodedData.Length;)
            {
                int next = n;
                // Advances n over bytes that no text table holds; bytecount is their number.
                for (; (n < encodedData.Length) && (mode_tbl[encodedData[n]] == 0); n++) ;
                int bytecount = n - next;
                int tmp = 0;
                int digitlen = this.GetTextCodeLen(n, code, out tmp);
                int valueCodeWord = bytecount + tmp;
                // Byte-mode cost of these bytes plus the following text: 5 codewords per full
                // group of 6, one per leftover byte, and a latch unless the segment began in byte
                // mode. Example: 8 characters reached from text cost 5 + 2 + 1 = 8.
                valueCodeWord = (valueCodeWord / 6 * 5) + valueCodeWord % 6;
                if (code_backup != _901)
                {
                    valueCodeWord++;
                }
                int len = bytecount;
                int nextlen;
                // A single byte inside text can use the one-byte shift, so its alternative costs
                // the shift, the byte and the text after it. Otherwise the alternative is the byte
                // cost plus digitlen + 1, or 9999 when no text follows.
                if (bytecount == 1 && code == _900)
                {
                    nextlen = 2 + digitlen;
                }
                else
                {
                    len = (len / 6 * 5) + len % 6 + ((tmp == 0) ? 9999 : digitlen + 1);
                    nextlen = len;
                }
                ptr += bytecount;
                if (nextlen < valueCodeWord || tmp == 0)
                {
                    break;
                }
                ptr += tmp;
                n += tmp;
                code_backup = 66;
            }
            // Cost of ptr bytes before any mode codeword; for 13 bytes it is 13/6*5 + 13%6 = 11.
            int value = ptr / 6 * 5 + ptr % 6;
            // A single byte reached from text gets the _913 shift and leaves nextcode at _900, so
            // the following text continues in its saved sub-mode without a new latch.
            if (ptr == 1 && code == _900)
            {
                nextcode = code;
                if (t != -1)
                {
                    str_codewords[t++] = _913;
                }
                value++;
            }
            else if (code != _901)
            {
                if (t != -1)
                {
                    // Unless already in byte mode, latch with _924 when the count is a multiple of
                    // 6, and with _901 when it is not.
                    str_codewords[t++] = nextcode = ((ptr % 6 == 0) ? _924 : _901);
                }
                value++;
            }
            if (t != -1)
            {
                // Rewinds n to the first byte of the segment, since the scan left it past the end.
                n -= ptr;
                int inp = 0;
                while (ptr - inp >= 6)
                {
                    // Six bytes read big-endian fit in a long and stay below 900^5 (256^6 =
                    // 281474976710656 < 590490000000000), so each group becomes at most 5 base-900
                    // codewords.
                    long val = 0;
                    for (int i = 0; i < 6; i++)
                    {
                        val = (val * 256) + encodedData[n + inp];
                        inp++;
                    }

                    int count = Bit900((BigNumber)val, t);
                    // Bit900 omits leading zeros, so its digits are moved right and the front is
                    // zero-filled to make every group exactly 5 codewords; six zero bytes give
                    // count 0 and five zeros.
                    if (count < 5)
                    {
                        Array.Copy(str_codewords, t, str_codewords, t + 5 - count, count);
                        Array.Clear(str_codewords, t, 5 - count);
                    }
                    t += 5;
                }
                // Bytes left after the last full group of 6 are written one per codeword, with
                // their raw value.
                for (; inp < ptr; inp++)
                {
                    str_codewords[t++] = encodedData[n + inp];
                }
            }
            return value;
        }
        /// <summary>
        /// Measuring form of GenerateByte: the local nextcode takes the mode codeword the call
        /// would choose, and digitPtr receives the characters the byte segment would cover.
        /// </summary>
        private int GetByteCodeLen(int n, short code, out int digitPtr)
        {
            short nextcode = 0;
            return this.GenerateByte(n, -1, code, ref nextcode, out digitPtr);
        }
        // Generate error correction codewords
        private int EC(int count, int level)
        {
            // Appends the error-correction codewords for str_codewords[0..count-1] right after
            // them and returns how many there are: 2^(level+1), with coefficients from
            // cw_table[level]. For example, level 2 uses the 8-entry row and gives 8 codewords.
            // The ecc registers work as a polynomial-division shift register in arithmetic mod
            // 929, and the final values are negated and written in reverse register order.
            uint[] coef = new uint[800];
            uint[] ecc = new uint[800];
            int length = (int)Math.Pow(2, (level + 1));
            for (int i = 0; i < length; i++)
            {
                coef[i] = (uint)cw_table[level][i];
                ecc[i] = 0;
            }
            for (int i = 0; i < count; i++)
            {
                // total is the feedback term: the incoming data codeword plus the highest
                // register, mod 929.
                uint total = (uint)((ecc[length - 1] + str_codewords[i]) % 929);
                uint term;
                for (int j = length - 1; j > 0; j--)
                {
                    term = coef[length - 1 - j] * total % 929u;
                    // (929 - term) % 929 is the negation of term mod 929, so each register
                    // subtracts coef * total; a term of 0 stays 0 instead of becoming 929.
                    term = (929u - term) % 929u;
                    ecc[j] = (ecc[j - 1] + term) % 929u;
                }
                term = coef[length - 1] * total % 929u;
                term = (929u - term) % 929u;
                ecc[0] = term;
            }
            for (int j = 0; j < length; j++)
            {
                // Final negation mod 929 of every register.
                ecc[j] = (929u - ecc[j]) % 929u;
            }
            int pos = count;
            for (int j = 0; j < length; j++)
            {
                // Highest register first, so ecc[length-1] lands immediately after the data.
                str_codewords[pos++] = (short)ecc[length - 1 - j];
            }
            return length;
        }
        /// <summary>
        /// Builds the complete codeword sequence: slot 0 is kept for the count, data segments start
        /// at slot 1, _900 padding follows, and EC adds the error correction. Along the way it
        /// fills in SecurityLevel, Rows and Columns when they are -1, and throws TooBigValue when
        /// the symbol cannot hold the content.
        /// </summary>
        protected override void Validate()
        {
            base.Validate();
            //コードワードの決定
            //基本的にバイトコードよりも数値、テキストコード圧縮のほうが小さかったら圧縮データをコードワードに決定する。
            str_codewords = new short[PDF417_WIDTH + encodedData.Length];
            // Reset on every call so that each Validate starts text in MAJ.
            state_then_text = STATE_TEXT_MAJ;

            short nextcode = _900;//最初の値はテキストモードにする
            int n = 0;
            // codepos starts at 1 because slot 0 receives the data count at the end.
            int codepos = 1;
            while (n < encodedData.Length)
            {
                byte mode = mode_tbl[encodedData[n]];
                int ptr = 0;
                int textlen = 0;
                int len = 0;
                int minlen = 999999;
                short optcode = 0;
                // Each applicable compaction is measured from n: text when the byte belongs to a
                // text sub-mode, digits when it is an ASCII digit. minlen and ptr keep the
                // cheapest cost so far and the characters it covers.
                if ((mode & (ENCODE_TEXT)) != 0)
                {
                    len = GenerateText(n, -1, nextcode, out textlen);
                    if ((textlen != 0) && (len < minlen))
                    {
                        optcode = _900;
                        minlen = len;
                        ptr = textlen;
                    }
                }
                if ((mode & (ENCODE_DIGIT)) != 0)
                {
                    len = GenerateDigit(n, -1, nextcode, out textlen);
                    // Digits replace text only when they are cheaper and cover at least as many
                    // characters.
                    if ((textlen != 0) && (len < minlen) && (textlen >= ptr))
                    {
                        optcode = _902;
                        minlen = len;
                        ptr = textlen;
                    }
                }

                // Byte mode is always measured. ntextlen is the byte cost of its textlen
                // characters plus the ptr characters of the current choice, plus a latch unless
                // nextcode is 66; for example 2 + 3 characters from text give 5 + 1 = 6. Bytes win
                // when this is below minlen + len.
                len = GetByteCodeLen(n, nextcode, out textlen);
                if (textlen != 0)
                {
                    int ntextlen = textlen + ptr;
                    ntextlen = (ntextlen / 6 * 5) + ntextlen % 6 + ((nextcode != 66) ? 1 : 0);
                    int len2 = minlen + len;
                    if (ntextlen < len2)
                    {
                        optcode = _901;
                        minlen = len;
                        ptr = textlen;
                    }
                }
                // The winner runs again with codepos as its target and writes its codewords;
                // GenerateByte may change optcode through its ref to the mode codeword it wrote.
                switch (optcode)
                {
                    case _900:
                        len = this.GenerateText(n, codepos, nextcode, out textlen);
                        break;
                    case _902:
                        len = this.GenerateDigit(n, codepos, nextcode, out textlen);
                        break;
                    case _901:
                        len = this.GenerateByte(n, codepos, nextcode, ref optcode, out textlen);
                        break;
                    // Reached when neither text, digits nor bytes claimed any character at n.
                    default:
                        throw new BarCodeException(BarCodeException.EnumErrorCode.InternalErrorPDF417CodeConv);
                }
                // nextcode carries the mode left by this segment, so the next measurement knows
                // whether a latch is needed.
                nextcode = optcode;
                n += ptr;
                // codepos advances by the measured cost and becomes the next write position.
                codepos += minlen;
            }
            // Automatic level from codepos (data plus the count slot): up to 40 gives 2, up to 160
            // gives 3, up to 320 gives 4, and anything larger gives 5.
            if (SecurityLevel == -1)
            {
                //収容語数
                if (codepos <= 40) SecurityLevel = 2;
                else if (codepos <= 160) SecurityLevel = 3;
                else if (codepos <= 320) SecurityLevel = 4;
                else SecurityLevel = 5;
            }

            // Example: codepos 30 at level 2 gives 8 error-correction codewords and datalength 38,
            // within the 929 limit.
            int length = (int)Math.Pow(2, (SecurityLevel + 1));
            int datalength = codepos + length;//要求最大文字数
            if (PDF417_WIDTH < datalength)
            {
                throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
            }
            //行数と列数を自動決定する場合
            if (Columns == -1 && Rows == -1)
            {
                // With both dimensions automatic, Rows is datalength/10 clamped to 1..10 and
                // Columns is the rounded-up quotient, so datalength 38 gives Rows 3 and Columns
                // 13. Above 90, Columns is fixed at 90 and Rows recomputed, and Columns shrinks
                // while Rows*Columns exceeds 929; the call throws once Rows passes 30.
                Rows = datalength / 10;
                if (Rows < 1)
                {
                    Rows = 1;
                }
                if (Rows > 10)
                {
                    Rows = 10;
                }
                Columns = (datalength / Rows) + ((datalength % Rows != 0) ? 1 : 0);
                if (Columns > PDF417_HEIGHT)
                {
                    Columns = PDF417_HEIGHT;
                    while (true)
                    {
                        Rows = (datalength / Columns) + ((datalength % Columns != 0) ? 1 : 0);
                        if ((Rows * Columns) <= PDF417_WIDTH)
                        {
                            break;
                        }
                        else
                        {
                            if (Rows > PDF417_MAX_HEIGHT)
                            {
                                throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
                            }
                            Columns--;
                        }
                    }
                }
            }
            if (Rows == -1)
            {
                // Only Rows automatic: the rounded-up quotient clamped to 1..30, so datalength 38
                // with Columns 12 gives 4.
                Rows = datalength / Columns + ((datalength % Columns != 0) ? 1 : 0);
                if (Rows < 1)
                {
                    Rows = 1;
                }
                if (Rows > PDF417_MAX_HEIGHT)
                {
                    Rows = PDF417_MAX_HEIGHT;
                }
            }
            // Pads with _900 until data plus error correction divides evenly by Rows; 38 with Rows
            // 3 needs one pad, giving codepos 31 and 39 in total.
            while ((codepos + length) % Rows != 0)
            {
                str_codewords[codepos++] = _900;
            }
            datalength = codepos + length;
            if (Columns == -1)
            {
                // Only Columns automatic: taken from the padded total, at least 3, and more than
                // 90 throws.
                Columns = datalength / Rows;
                if (Columns < 3)
                {
                    Columns = 3;
                }
                if (Columns > PDF417_HEIGHT)
                {
                    throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
                }
            }
            // The array must reach the last data slot that the filler loop below writes.
            if (str_codewords.Length < Columns * Rows - length)
            {
                throw new BarCodeException(BarCodeException.EnumErrorCode.ParameterError);
            }
            {
                // Fills the rest of the grid with _900 so that data plus error correction covers
                // exactly Rows*Columns; with the defaults 15 and 12 at level 2, data is padded to
                // 172 codewords.
                for (; codepos < Rows * Columns - length; codepos++)
                {
                    str_codewords[codepos] = _900;
                }
                datalength = codepos + length;
                // A grid smaller than the content, or a total above 929, throws TooBigValue.
                if (Columns * Rows < datalength || PDF417_WIDTH < datalength)
                {
                    throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
                }
            }
            // Slot 0 stores the number of data codewords, counting itself and the padding, and EC
            // covers it because EC starts at index 0.
            str_codewords[0] = (short)codepos;
            EC(codepos, SecurityLevel);
        }
        /// <summary>
        /// Sets BarHeight, which the layout uses as the module width. width is the symbol's module
        /// count times 10 plus 40: 17 modules per data codeword plus a 69-module frame, or 35 for
        /// Simple. When MinimumSize.Width is not -1, x_dim*10/width replaces BarHeight only if it
        /// is larger, so the result is never below BarHeight after the optional DPI scaling.
        /// Example: Rows 3, Normal gives 510 + 690 + 40 = 1240.
        /// </summary>
        protected override void CalculateAutoHeight()
        {
            int i = this.str_codewords.Length;
            double width, modulehorizontallen;
            int headerLen = (Variant == PDF417Type.Simple) ? 35 : 69;

            width = 170 * Rows + headerLen * 10;
            width += 40;
            BarHeight = 191.0;
            if (this.Resolution != -1)
            {
                this.ApplyDpiScaling();
            }
            double x_dim = this.MinimumSize.Width;
            // A negative width other than -1 counts as 0, so BarHeight is kept.
            if (x_dim < 0)
            {
                x_dim = 0;
            }
            modulehorizontallen = (this.MinimumSize.Width != -1f) ? ((x_dim * 10) / width) : BarHeight;
            if (modulehorizontallen < BarHeight)
            {
                modulehorizontallen = BarHeight;
            }
            BarHeight = modulehorizontallen;
        }
        /// <summary>
        /// Returns the drawn size. The horizontal extent is (17*Rows + headerLen) modules of
        /// BarHeight, where 69 = 17 start + 17 left indicator + 17 right indicator + 18 stop, and
        /// 35 = 17 + 17 + 1 for Simple. The vertical extent is Columns stripes of 3 units plus 2
        /// units above and below. Both values are truncated to whole numbers.
        /// </summary>
        protected override SizeF CalculateContentSize()
        {


            double width;
            int headerLen = (Variant == PDF417Type.Simple) ? 35 : 69;

            this.minimumWidth = ((17 * Rows + headerLen) * BarHeight);
            double tmp_width = this.minimumWidth;
            maximumWidth = BarHeight;
            if (Resolution != -1)
            {
                // maximumWidth is the vertical unit: BarHeight rescaled by
                // TargetResolution/Resolution when a resolution is set, and at least 1; for
                // example 4 rescaled from 300 to 150 gives 2.
                maximumWidth = maximumWidth * TargetResolution / Resolution;
            }
            if (maximumWidth < 1)
            {
                maximumWidth = 1;
            }
            width = (Columns * maximumWidth * 3/*3モジュール*/) + (4 * maximumWidth);

            // Stripe height is 3 units, and DrawBarcode steps y by it once per stripe; Columns 13
            // with unit 2 gives width 86 and stripe height 6.
            this.module_horizontal_len = (width - (4 * maximumWidth)) / Columns;

            width = (this.module_horizontal_len * Columns) + (4 * maximumWidth);
            return new SizeF((float)((int)tmp_width), (float)((int)width));

        }
        protected override void DrawBarcode(IDrawingDevice device, System.Drawing.Color color)
        {
            // Starts below the 2-module top margin set in CalculateContentSize.
            double y = maximumWidth * 2;
            // Bars are painted with the width passed through ScalePercent, while x advances by
            // unscaled module counts, so bar positions follow the module grid.
            double x = 0;

            // Module width in drawing units; each table_line bit and each start or stop module
            // spans one width.
            double width = this.BarHeight;

            //スタート
            DrawRectangle(device, color, x, y, x + ScalePercent(8 * width), y + (module_horizontal_len * Columns));
            // Start bars are 8, 1, 1 and 1 modules wide with advances of 9, 2, 2 and 4, so the
            // start takes 17 modules; every start and stop bar spans the full height of all
            // stripes.
            x += (width * 9);

            DrawRectangle(device, color, x, y, x + ScalePercent(1 * width), y + (module_horizontal_len * Columns));
            x += (width * 2);

            DrawRectangle(device, color, x, y, x + ScalePercent(1 * width), y + (module_horizontal_len * Columns));
            x += (width * 2);

            DrawRectangle(device, color, x, y, x + ScalePercent(1 * width), y + (module_horizontal_len * Columns));
            x += (width * 4);

            if (Variant == PDF417Type.Normal)
            {
                // Skips the left indicator, the Rows data codewords and the right indicator, 17
                // modules each, to place the stop pattern.
                x += (width * ((17 * Rows) + 17 + 17));

                //ストップ
                DrawRectangle(device, color, x, y, x + ScalePercent(7 * width), y + (module_horizontal_len * Columns));
                // Stop bars are 7, 1, 1, 1 and 1 wide; the advances 8 + 4 + 2 + 3 plus the last
                // bar give 18 modules, matching the 69-module frame.
                x += (width * 8);

                DrawRectangle(device, color, x, y, x + ScalePercent(1 * width), y + (module_horizontal_len * Columns));
                x += (width * 4);

                DrawRectangle(device, color, x, y, x + ScalePercent(1 * width), y + (module_horizontal_len * Columns));
                x += (width * 2);

                DrawRectangle(device, color, x, y, x + ScalePercent(1 * width), y + (module_horizontal_len * Columns));
                x += (width * 3);

                DrawRectangle(device, color, x, y, x + ScalePercent(1 * width), y + (module_horizontal_len * Columns));
            }
            else
            {
                // Simple has no right indicator, and its stop is a single one-module bar.
                x += (width * ((17 * Rows) + 17));
                //ストップ
                DrawRectangle(device, color, x, y, x + ScalePercent(1 * width), y + (module_horizontal_len * Columns));

            }

            //ここから行アドレス、バーコード、行アドレスと並んだ一本が行あたり列数あるかんじです．
            int k = 0;
            for (int j = 0; j < Columns; j++)
            {
                //左行アドレス
                x = (width * 17);
                // Each stripe restarts right after the 17-module start. Its indicator value
                // indexes the same pattern table as the stripe's data codewords, table_line[j %
                // 3].
                uint n = table_line[j % 3][GetLeftRowAddrIndicator(j, false)];
                // m walks a mask from bit 16 down to bit 0, so each pattern spans 17 modules; a
                // run of set bits becomes one bar xxwidth modules wide, and a run of clear bits
                // becomes a gap.
                uint m = 0x10000;
                while (m != 0)
                {
                    double xxwidth = 0;
                    for (; ((n & m) != 0) && (m != 0); m >>= 1)
                    {
                        xxwidth++;

                    }
                    xxwidth *= width;
                    DrawRectangle(device, color, x, y, x + this.ScalePercent(xxwidth), y + module_horizontal_len);
                    x += xxwidth;
                    xxwidth = 0;
                    for (; ((n & m) == 0) && (m != 0); m >>= 1)
                    {
                        xxwidth++;

                    }
                    xxwidth *= width;
                    x += xxwidth;
                }
                for (int i = 0; i < Rows; i++)
                {
                    // k is never reset, so stripe j draws str_codewords[j*Rows] through [j*Rows +
                    // Rows - 1]: the sequence is laid out stripe by stripe.
                    n = table_line[j % 3][str_codewords[k]];
                    m = 0x10000;
                    while (m != 0)
                    {
                        double xxwidth = 0;
                        for (; ((n & m) != 0) && (m != 0); m >>= 1)
                        {
                            xxwidth++;

                        }
                        xxwidth *= width;
                        DrawRectangle(device, color, x, y, x + this.ScalePercent(xxwidth), y + module_horizontal_len);
                        x += xxwidth;
                        xxwidth = 0;
                        for (; ((n & m) == 0) && (m != 0); m >>= 1)
                        {
                            xxwidth++;

                        }
                        xxwidth *= width;
                        x += xxwidth;
                    }


                    k++;
                }
                //右行アドレス
                if (Variant == PDF417Type.Normal)
                {
                    n = table_line[j % 3][this.GetLeftRowAddrIndicator(j, true)];
                    m = 0x10000;
                    while (m != 0)
                    {
                        double xxwidth = 0;
                        for (; ((n & m) != 0) && (m != 0); m >>= 1)
                        {
                            xxwidth++;

                        }
                        xxwidth *= width;
                        DrawRectangle(device, color, x, y, x + this.ScalePercent(xxwidth), y + module_horizontal_len);
                        x += xxwidth;
                        xxwidth = 0;
                        for (; ((n & m) == 0) && (m != 0); m >>= 1)
                        {
                            xxwidth++;

                        }
                        xxwidth *= width;
                        x += xxwidth;
                    }
                }
                // The next stripe starts module_horizontal_len lower.
                y += module_horizontal_len;
            }
        }

        #endregion

        #region TABLE

        /// <summary>
        /// Three pattern tables indexed by codeword or indicator value and chosen by stripe number
        /// mod 3; DrawBarcode reads each entry as a 17-bit mask.
        /// </summary>
        static uint[][] table_line = new uint[][]
        {
          new uint[]{120256u, 125680u, 128380u, 120032u, 125560u, 128318u, 108736u, 119920u, 108640u, 86080u, 108592u, 86048u, 110016u, 120560u, 125820u, 109792u, 120440u, 125758u, 88256u, 109680u, 88160u, 89536u, 110320u, 120700u, 89312u, 110200u, 120638u, 89200u, 110140u, 89840u, 110460u, 89720u, 110398u, 89980u, 128506u, 119520u, 125304u, 128190u, 107712u, 119408u, 125244u, 107616u, 119352u, 84032u, 107568u, 119324u, 84000u, 107544u, 83984u, 108256u, 119672u, 125374u, 85184u, 108144u, 119612u, 85088u, 108088u, 119582u, 85040u, 108060u, 85728u, 108408u, 119742u, 85616u, 108348u, 85560u, 108318u, 85880u, 108478u, 85820u, 85790u, 107200u, 119152u, 125116u, 107104u, 119096u, 125086u, 83008u, 107056u, 119068u, 82976u, 107032u, 82960u, 82952u, 83648u, 107376u, 119228u, 83552u, 107320u, 119198u, 83504u, 107292u, 83480u, 83468u, 83824u, 107452u, 83768u, 107422u, 83740u, 83900u, 106848u, 118968u, 125022u, 82496u, 106800u, 118940u, 82464u, 106776u, 118926u, 82448u, 106764u, 82440u, 106758u, 82784u, 106936u, 119006u, 82736u, 106908u, 82712u, 106894u, 82700u, 82694u, 106974u, 82830u, 82240u, 106672u, 118876u, 82208u, 106648u, 118862u, 82192u, 106636u, 82184u, 106630u, 82180u, 82352u, 82328u, 82316u, 82080u, 118830u, 106572u, 106566u, 82050u, 117472u, 124280u, 127678u, 103616u, 117360u, 124220u, 103520u, 117304u, 124190u, 75840u, 103472u, 75808u, 104160u, 117624u, 124350u, 76992u, 104048u, 117564u, 76896u, 103992u, 76848u, 76824u, 77536u, 104312u, 117694u, 77424u, 104252u, 77368u, 77340u, 77688u, 104382u, 77628u, 77758u, 121536u, 126320u, 128700u, 121440u, 126264u, 128670u, 111680u, 121392u, 126236u, 111648u, 121368u, 126222u, 111632u, 121356u, 103104u, 117104u, 124092u, 112320u, 103008u, 117048u, 124062u, 112224u, 121656u, 126366u, 93248u, 74784u, 102936u, 117006u, 93216u, 112152u, 93200u, 75456u, 103280u, 117180u, 93888u, 75360u, 103224u, 117150u, 93792u, 112440u, 121758u, 93744u, 75288u, 93720u, 75632u, 103356u, 94064u, 75576u, 103326u, 94008u, 112542u, 93980u, 75708u, 94140u, 75678u, 94110u, 121184u, 126136u, 128606u, 111168u, 121136u, 126108u, 111136u, 121112u, 126094u, 111120u, 121100u, 111112u, 111108u, 102752u, 116920u, 123998u, 111456u, 102704u, 116892u, 91712u, 74272u, 121244u, 116878u, 91680u, 74256u, 102668u, 91664u, 111372u, 102662u, 74244u, 74592u, 102840u, 116958u, 92000u, 74544u, 102812u, 91952u, 111516u, 102798u, 91928u, 74508u, 74502u, 74680u, 102878u, 92088u, 74652u, 92060u, 74638u, 92046u, 92126u, 110912u, 121008u, 126044u, 110880u, 120984u, 126030u, 110864u, 120972u, 110856u, 120966u, 110852u, 110850u, 74048u, 102576u, 116828u, 90944u, 74016u, 102552u, 116814u, 90912u, 111000u, 121038u, 90896u, 73992u, 102534u, 90888u, 110982u, 90884u, 74160u, 102620u, 91056u, 74136u, 102606u, 91032u, 111054u, 91020u, 74118u, 91014u, 91100u, 91086u, 110752u, 120920u, 125998u, 110736u, 120908u, 110728u, 120902u, 110724u, 110722u, 73888u, 102488u, 116782u, 90528u, 73872u, 102476u, 90512u, 110796u, 102470u, 90504u, 73860u, 90500u, 73858u, 73944u, 90584u, 90572u, 90566u, 120876u, 120870u, 110658u, 102444u, 73800u, 90312u, 90308u, 90306u, 101056u, 116080u, 123580u, 100960u, 116024u, 70720u, 100912u, 115996u, 70688u, 100888u, 70672u, 70664u, 71360u, 101232u, 116156u, 71264u, 101176u, 116126u, 71216u, 101148u, 71192u, 71180u, 71536u, 101308u, 71480u, 101278u, 71452u, 71612u, 71582u, 118112u, 124600u, 127838u, 105024u, 118064u, 124572u, 104992u, 118040u, 124558u, 104976u, 118028u, 104968u, 118022u, 100704u, 115896u, 123486u, 105312u, 100656u, 115868u, 79424u, 70176u, 118172u, 115854u, 79392u, 105240u, 100620u, 79376u, 70152u, 79368u, 70496u, 100792u, 115934u, 79712u, 70448u, 118238u, 79664u, 105372u, 100750u, 79640u, 70412u, 79628u, 70584u, 100830u, 79800u, 70556u, 79772u, 70542u, 70622u, 79838u, 122176u, 126640u, 128860u, 122144u, 126616u, 128846u, 122128u, 126604u, 122120u, 126598u, 122116u, 104768u, 117936u, 124508u, 113472u, 104736u, 126684u, 124494u, 113440u, 122264u, 126670u, 113424u, 104712u, 117894u, 113416u, 122246u, 104706u, 69952u, 100528u, 115804u, 78656u, 69920u, 100504u, 115790u, 96064u, 78624u, 104856u, 117966u, 96032u, 113560u, 122318u, 100486u, 96016u, 78600u, 104838u, 96008u, 69890u, 70064u, 100572u, 78768u, 70040u, 100558u, 96176u, 78744u, 104910u, 96152u, 113614u, 70022u, 78726u, 70108u, 78812u, 70094u, 96220u, 78798u, 122016u, 126552u, 128814u, 122000u, 126540u, 121992u, 126534u, 121988u, 121986u, 104608u, 117848u, 124462u, 113056u, 104592u, 126574u, 113040u, 122060u, 117830u, 113032u, 104580u, 113028u, 104578u, 113026u, 69792u, 100440u, 115758u, 78240u, 69776u, 100428u, 95136u, 78224u, 104652u, 100422u, 95120u, 113100u, 69764u, 95112u, 78212u, 69762u, 78210u, 69848u, 100462u, 78296u, 69836u, 95192u, 78284u, 69830u, 95180u, 78278u, 69870u, 95214u, 121936u, 126508u, 121928u, 126502u, 121924u, 121922u, 104528u, 117804u, 112848u, 104520u, 117798u, 112840u, 121958u, 112836u, 104514u, 112834u, 69712u, 100396u, 78032u, 69704u, 100390u, 94672u, 78024u, 104550u, 94664u, 112870u, 69698u, 94660u, 78018u, 94658u, 78060u, 94700u, 94694u, 126486u, 121890u, 117782u, 104484u, 104482u, 69672u, 77928u, 94440u, 69666u, 77922u, 99680u, 68160u, 99632u, 68128u, 99608u, 115342u, 68112u, 99596u, 68104u, 99590u, 68448u, 99768u, 115422u, 68400u, 99740u, 68376u, 99726u, 68364u, 68358u, 68536u, 99806u, 68508u, 68494u, 68574u, 101696u, 116400u, 123740u, 101664u, 116376u, 101648u, 116364u, 101640u, 116358u, 101636u, 67904u, 99504u, 115292u, 72512u, 67872u, 116444u, 115278u, 72480u, 101784u, 116430u, 72464u, 67848u, 99462u, 72456u, 101766u, 67842u, 68016u, 99548u, 72624u, 67992u, 99534u, 72600u, 101838u, 72588u, 67974u, 68060u, 72668u, 68046u, 72654u, 118432u, 124760u, 127918u, 118416u, 124748u, 118408u, 124742u, 118404u, 118402u, 101536u, 116312u, 105888u, 101520u, 116300u, 105872u, 118476u, 116294u, 105864u, 101508u, 105860u, 101506u, 105858u, 67744u, 99416u, 72096u, 67728u, 116334u, 80800u, 72080u, 101580u, 99398u, 80784u, 105932u, 67716u, 80776u, 72068u, 67714u, 72066u, 67800u, 99438u, 72152u, 67788u, 80856u, 72140u, 67782u, 80844u, 72134u, 67822u, 72174u, 80878u, 126800u, 128940u, 126792u, 128934u, 126788u, 126786u, 118352u, 124716u, 122576u, 126828u, 124710u, 122568u, 126822u, 122564u, 118338u, 122562u, 101456u, 116268u, 105680u, 101448u, 116262u, 114128u, 105672u, 118374u, 114120u, 122598u, 101442u, 114116u, 105666u, 114114u, 67664u, 99372u, 71888u, 67656u, 99366u, 80336u, 71880u, 101478u, 97232u, 80328u, 105702u, 67650u, 97224u, 114150u, 71874u, 97220u, 67692u, 71916u, 67686u, 80364u, 71910u, 97260u, 80358u, 97254u, 126760u, 128918u, 126756u, 126754u, 118312u, 124694u, 122472u, 126774u, 122468u, 118306u, 122466u, 101416u, 116246u, 105576u, 101412u, 113896u, 105572u, 101410u, 113892u, 105570u, 113890u, 67624u, 99350u, 71784u, 101430u, 80104u, 71780u, 67618u, 96744u, 80100u, 71778u, 96740u, 80098u, 96738u, 71798u, 96758u, 126738u, 122420u, 122418u, 105524u, 113780u, 113778u, 71732u, 79988u, 96500u, 96498u, 66880u, 66848u, 98968u, 66832u, 66824u, 66820u, 66992u, 66968u, 66956u, 66950u, 67036u, 67022u, 100000u, 99984u, 115532u, 99976u, 115526u, 99972u, 99970u, 66720u, 98904u, 69024u, 100056u, 98892u, 69008u, 100044u, 69000u, 100038u, 68996u, 66690u, 68994u, 66776u, 98926u, 69080u, 100078u, 69068u, 66758u, 69062u, 66798u, 69102u, 116560u, 116552u, 116548u, 116546u, 99920u, 102096u, 116588u, 115494u, 102088u, 116582u, 102084u, 99906u, 102082u, 66640u, 68816u, 66632u, 98854u, 73168u, 68808u, 66628u, 73160u, 68804u, 66626u, 73156u, 68802u, 66668u, 68844u, 66662u, 73196u, 68838u, 73190u, 124840u, 124836u, 124834u, 116520u, 118632u, 124854u, 118628u, 116514u, 118626u, 99880u, 115478u, 101992u, 116534u, 106216u, 101988u, 99874u, 106212u, 101986u, 106210u, 66600u, 98838u, 68712u, 99894u, 72936u, 68708u, 66594u, 81384u, 72932u, 68706u, 81380u, 72930u, 66614u, 68726u, 72950u, 81398u, 128980u, 128978u, 124820u, 126900u, 124818u, 126898u, 116500u, 118580u, 116498u, 122740u, 118578u, 122738u, 99860u, 101940u, 99858u, 106100u, 101938u, 114420u},
          new uint[]{128352u, 129720u, 125504u, 128304u, 129692u, 125472u, 128280u, 129678u, 125456u, 128268u, 125448u, 128262u, 125444u, 125792u, 128440u, 129758u, 120384u, 125744u, 128412u, 120352u, 125720u, 128398u, 120336u, 125708u, 120328u, 125702u, 120324u, 120672u, 125880u, 128478u, 110144u, 120624u, 125852u, 110112u, 120600u, 125838u, 110096u, 120588u, 110088u, 120582u, 110084u, 110432u, 120760u, 125918u, 89664u, 110384u, 120732u, 89632u, 110360u, 120718u, 89616u, 110348u, 89608u, 110342u, 89952u, 110520u, 120798u, 89904u, 110492u, 89880u, 110478u, 89868u, 90040u, 110558u, 90012u, 89998u, 125248u, 128176u, 129628u, 125216u, 128152u, 129614u, 125200u, 128140u, 125192u, 128134u, 125188u, 125186u, 119616u, 125360u, 128220u, 119584u, 125336u, 128206u, 119568u, 125324u, 119560u, 125318u, 119556u, 119554u, 108352u, 119728u, 125404u, 108320u, 119704u, 125390u, 108304u, 119692u, 108296u, 119686u, 108292u, 108290u, 85824u, 108464u, 119772u, 85792u, 108440u, 119758u, 85776u, 108428u, 85768u, 108422u, 85764u, 85936u, 108508u, 85912u, 108494u, 85900u, 85894u, 85980u, 85966u, 125088u, 128088u, 129582u, 125072u, 128076u, 125064u, 128070u, 125060u, 125058u, 119200u, 125144u, 128110u, 119184u, 125132u, 119176u, 125126u, 119172u, 119170u, 107424u, 119256u, 125166u, 107408u, 119244u, 107400u, 119238u, 107396u, 107394u, 83872u, 107480u, 119278u, 83856u, 107468u, 83848u, 107462u, 83844u, 83842u, 83928u, 107502u, 83916u, 83910u, 83950u, 125008u, 128044u, 125000u, 128038u, 124996u, 124994u, 118992u, 125036u, 118984u, 125030u, 118980u, 118978u, 106960u, 119020u, 106952u, 119014u, 106948u, 106946u, 82896u, 106988u, 82888u, 106982u, 82884u, 82882u, 82924u, 82918u, 124968u, 128022u, 124964u, 124962u, 118888u, 124982u, 118884u, 118882u, 106728u, 118902u, 106724u, 106722u, 82408u, 106742u, 82404u, 82402u, 124948u, 124946u, 118836u, 118834u, 106612u, 106610u, 124224u, 127664u, 129372u, 124192u, 127640u, 129358u, 124176u, 127628u, 124168u, 127622u, 124164u, 124162u, 117568u, 124336u, 127708u, 117536u, 124312u, 127694u, 117520u, 124300u, 117512u, 124294u, 117508u, 117506u, 104256u, 117680u, 124380u, 104224u, 117656u, 124366u, 104208u, 117644u, 104200u, 117638u, 104196u, 104194u, 77632u, 104368u, 117724u, 77600u, 104344u, 117710u, 77584u, 104332u, 77576u, 104326u, 77572u, 77744u, 104412u, 77720u, 104398u, 77708u, 77702u, 77788u, 77774u, 128672u, 129880u, 93168u, 128656u, 129868u, 92664u, 128648u, 129862u, 92412u, 128644u, 128642u, 124064u, 127576u, 129326u, 126368u, 124048u, 129902u, 126352u, 128716u, 127558u, 126344u, 124036u, 126340u, 124034u, 126338u, 117152u, 124120u, 127598u, 121760u, 117136u, 124108u, 121744u, 126412u, 124102u, 121736u, 117124u, 121732u, 117122u, 121730u, 103328u, 117208u, 124142u, 112544u, 103312u, 117196u, 112528u, 121804u, 117190u, 112520u, 103300u, 112516u, 103298u, 112514u, 75680u, 103384u, 117230u, 94112u, 75664u, 103372u, 94096u, 112588u, 103366u, 94088u, 75652u, 94084u, 75650u, 75736u, 103406u, 94168u, 75724u, 94156u, 75718u, 94150u, 75758u, 128592u, 129836u, 91640u, 128584u, 129830u, 91388u, 128580u, 91262u, 128578u, 123984u, 127532u, 126160u, 123976u, 127526u, 126152u, 128614u, 126148u, 123970u, 126146u, 116944u, 124012u, 121296u, 116936u, 124006u, 121288u, 126182u, 121284u, 116930u, 121282u, 102864u, 116972u, 111568u, 102856u, 116966u, 111560u, 121318u, 111556u, 102850u, 111554u, 74704u, 102892u, 92112u, 74696u, 102886u, 92104u, 111590u, 92100u, 74690u, 92098u, 74732u, 92140u, 74726u, 92134u, 128552u, 129814u, 90876u, 128548u, 90750u, 128546u, 123944u, 127510u, 126056u, 128566u, 126052u, 123938u, 126050u, 116840u, 123958u, 121064u, 116836u, 121060u, 116834u, 121058u, 102632u, 116854u, 111080u, 121078u, 111076u, 102626u, 111074u, 74216u, 102646u, 91112u, 74212u, 91108u, 74210u, 91106u, 74230u, 91126u, 128532u, 90494u, 128530u, 123924u, 126004u, 123922u, 126002u, 116788u, 120948u, 116786u, 120946u, 102516u, 110836u, 102514u, 110834u, 73972u, 90612u, 73970u, 90610u, 128522u, 123914u, 125978u, 116762u, 120890u, 102458u, 110714u, 123552u, 127320u, 129198u, 123536u, 127308u, 123528u, 127302u, 123524u, 123522u, 116128u, 123608u, 127342u, 116112u, 123596u, 116104u, 123590u, 116100u, 116098u, 101280u, 116184u, 123630u, 101264u, 116172u, 101256u, 116166u, 101252u, 101250u, 71584u, 101336u, 116206u, 71568u, 101324u, 71560u, 101318u, 71556u, 71554u, 71640u, 101358u, 71628u, 71622u, 71662u, 127824u, 129452u, 79352u, 127816u, 129446u, 79100u, 127812u, 78974u, 127810u, 123472u, 127276u, 124624u, 123464u, 127270u, 124616u, 127846u, 124612u, 123458u, 124610u, 115920u, 123500u, 118224u, 115912u, 123494u, 118216u, 124646u, 118212u, 115906u, 118210u, 100816u, 115948u, 105424u, 100808u, 115942u, 105416u, 118246u, 105412u, 100802u, 105410u, 70608u, 100844u, 79824u, 70600u, 100838u, 79816u, 105446u, 79812u, 70594u, 79810u, 70636u, 79852u, 70630u, 79846u, 129960u, 95728u, 113404u, 129956u, 95480u, 113278u, 129954u, 95356u, 95294u, 127784u, 129430u, 78588u, 128872u, 129974u, 95996u, 78462u, 128868u, 127778u, 95870u, 128866u, 123432u, 127254u, 124520u, 123428u, 126696u, 128886u, 123426u, 126692u, 124514u, 126690u, 115816u, 123446u, 117992u, 115812u, 122344u, 117988u, 115810u, 122340u, 117986u, 122338u, 100584u, 115830u, 104936u, 100580u, 113640u, 104932u, 100578u, 113636u, 104930u, 113634u, 70120u, 100598u, 78824u, 70116u, 96232u, 78820u, 70114u, 96228u, 78818u, 96226u, 70134u, 78838u, 129940u, 94968u, 113022u, 129938u, 94844u, 94782u, 127764u, 78206u, 128820u, 127762u, 95102u, 128818u, 123412u, 124468u, 123410u, 126580u, 124466u, 126578u, 115764u, 117876u, 115762u, 122100u, 117874u, 122098u, 100468u, 104692u, 100466u, 113140u, 104690u, 113138u, 69876u, 78324u, 69874u, 95220u, 78322u, 95218u, 129930u, 94588u, 94526u, 127754u, 128794u, 123402u, 124442u, 126522u, 115738u, 117818u, 121978u, 100410u, 104570u, 112890u, 69754u, 78074u, 94714u, 94398u, 123216u, 127148u, 123208u, 127142u, 123204u, 123202u, 115408u, 123244u, 115400u, 123238u, 115396u, 115394u, 99792u, 115436u, 99784u, 115430u, 99780u, 99778u, 68560u, 99820u, 68552u, 99814u, 68548u, 68546u, 68588u, 68582u, 127400u, 129238u, 72444u, 127396u, 72318u, 127394u, 123176u, 127126u, 123752u, 123172u, 123748u, 123170u, 123746u, 115304u, 123190u, 116456u, 115300u, 116452u, 115298u, 116450u, 99560u, 115318u, 101864u, 99556u, 101860u, 99554u, 101858u, 68072u, 99574u, 72680u, 68068u, 72676u, 68066u, 72674u, 68086u, 72694u, 129492u, 80632u, 105854u, 129490u, 80508u, 80446u, 127380u, 72062u, 127924u, 127378u, 80766u, 127922u, 123156u, 123700u, 123154u, 124788u, 123698u, 124786u, 115252u, 116340u, 115250u, 118516u, 116338u, 118514u, 99444u, 101620u, 99442u, 105972u, 101618u, 105970u, 67828u, 72180u, 67826u, 80884u, 72178u, 80882u, 97008u, 114044u, 96888u, 113982u, 96828u, 96798u, 129482u, 80252u, 130010u, 97148u, 80190u, 97086u, 127370u, 127898u, 128954u, 123146u, 123674u, 124730u, 126842u, 115226u, 116282u, 118394u, 122618u, 99386u, 101498u, 105722u, 114170u, 67706u, 71930u, 80378u, 96632u, 113854u, 96572u, 96542u, 80062u, 96702u, 96444u, 96414u, 96350u, 123048u, 123044u, 123042u, 115048u, 123062u, 115044u, 115042u, 99048u, 115062u, 99044u, 99042u, 67048u, 99062u, 67044u, 67042u, 67062u, 127188u, 68990u, 127186u, 123028u, 123316u, 123026u, 123314u, 114996u, 115572u, 114994u, 115570u, 98932u, 100084u, 98930u, 100082u, 66804u, 69108u, 66802u, 69106u, 129258u, 73084u, 73022u, 127178u, 127450u, 123018u, 123290u, 123834u, 114970u, 115514u, 116602u, 98874u, 99962u, 102138u, 66682u, 68858u, 73210u, 81272u, 106174u, 81212u, 81182u, 72894u, 81342u, 97648u, 114364u, 97592u, 114334u, 97564u, 97550u, 81084u, 97724u, 81054u, 97694u, 97464u, 114270u, 97436u, 97422u, 80990u, 97502u, 97372u, 97358u, 97326u, 114868u, 114866u, 98676u, 98674u, 66292u, 66290u, 123098u, 114842u, 115130u, 98618u, 99194u, 66170u, 67322u, 69310u, 73404u, 73374u, 81592u, 106334u, 81564u, 81550u, 73310u, 81630u, 97968u, 114524u, 97944u, 114510u, 97932u, 97926u, 81500u, 98012u, 81486u, 97998u, 97880u, 114478u, 97868u, 97862u, 81454u, 97902u, 97836u, 97830u, 69470u, 73564u, 73550u, 81752u, 106414u, 81740u, 81734u, 73518u, 81774u, 81708u, 81702u},
          new uint[]{109536u, 120312u, 86976u, 109040u, 120060u, 86496u, 108792u, 119934u, 86256u, 108668u, 86136u, 129744u, 89056u, 110072u, 129736u, 88560u, 109820u, 129732u, 88312u, 109694u, 129730u, 88188u, 128464u, 129772u, 89592u, 128456u, 129766u, 89340u, 128452u, 89214u, 128450u, 125904u, 128492u, 125896u, 128486u, 125892u, 125890u, 120784u, 125932u, 120776u, 125926u, 120772u, 120770u, 110544u, 120812u, 110536u, 120806u, 110532u, 84928u, 108016u, 119548u, 84448u, 107768u, 119422u, 84208u, 107644u, 84088u, 107582u, 84028u, 129640u, 85488u, 108284u, 129636u, 85240u, 108158u, 129634u, 85116u, 85054u, 128232u, 129654u, 85756u, 128228u, 85630u, 128226u, 125416u, 128246u, 125412u, 125410u, 119784u, 125430u, 119780u, 119778u, 108520u, 119798u, 108516u, 108514u, 83424u, 107256u, 119166u, 83184u, 107132u, 83064u, 107070u, 83004u, 82974u, 129588u, 83704u, 107390u, 129586u, 83580u, 83518u, 128116u, 83838u, 128114u, 125172u, 125170u, 119284u, 119282u, 107508u, 107506u, 82672u, 106876u, 82552u, 106814u, 82492u, 82462u, 129562u, 82812u, 82750u, 128058u, 125050u, 119034u, 82296u, 106686u, 82236u, 82206u, 82366u, 82108u, 82078u, 76736u, 103920u, 117500u, 76256u, 103672u, 117374u, 76016u, 103548u, 75896u, 103486u, 75836u, 129384u, 77296u, 104188u, 129380u, 77048u, 104062u, 129378u, 76924u, 76862u, 127720u, 129398u, 77564u, 127716u, 77438u, 127714u, 124392u, 127734u, 124388u, 124386u, 117736u, 124406u, 117732u, 117730u, 104424u, 117750u, 104420u, 104418u, 112096u, 121592u, 126334u, 92608u, 111856u, 121468u, 92384u, 111736u, 121406u, 92272u, 111676u, 92216u, 111646u, 92188u, 75232u, 103160u, 117118u, 93664u, 74992u, 103036u, 93424u, 112252u, 102974u, 93304u, 74812u, 93244u, 74782u, 93214u, 129332u, 75512u, 103294u, 129908u, 129330u, 93944u, 75388u, 129906u, 93820u, 75326u, 93758u, 127604u, 75646u, 128756u, 127602u, 94078u, 128754u, 124148u, 126452u, 124146u, 126450u, 117236u, 121844u, 117234u, 121842u, 103412u, 103410u, 91584u, 111344u, 121212u, 91360u, 111224u, 121150u, 91248u, 111164u, 91192u, 111134u, 91164u, 91150u, 74480u, 102780u, 91888u, 74360u, 102718u, 91768u, 111422u, 91708u, 74270u, 91678u, 129306u, 74620u, 129850u, 92028u, 74558u, 91966u, 127546u, 128634u, 124026u, 126202u, 116986u, 121338u, 102906u, 90848u, 110968u, 121022u, 90736u, 110908u, 90680u, 110878u, 90652u, 90638u, 74104u, 102590u, 91000u, 74044u, 90940u, 74014u, 90910u, 74174u, 91070u, 90480u, 110780u, 90424u, 110750u, 90396u, 90382u, 73916u, 90556u, 73886u, 90526u, 90296u, 110686u, 90268u, 90254u, 73822u, 90334u, 90204u, 90190u, 71136u, 101112u, 116094u, 70896u, 100988u, 70776u, 100926u, 70716u, 70686u, 129204u, 71416u, 101246u, 129202u, 71292u, 71230u, 127348u, 71550u, 127346u, 123636u, 123634u, 116212u, 116210u, 101364u, 101362u, 79296u, 105200u, 118140u, 79072u, 105080u, 118078u, 78960u, 105020u, 78904u, 104990u, 78876u, 78862u, 70384u, 100732u, 79600u, 70264u, 100670u, 79480u, 105278u, 79420u, 70174u, 79390u, 129178u, 70524u, 129466u, 79740u, 70462u, 79678u, 127290u, 127866u, 123514u, 124666u, 115962u, 118266u, 100858u, 113376u, 122232u, 126654u, 95424u, 113264u, 122172u, 95328u, 113208u, 122142u, 95280u, 113180u, 95256u, 113166u, 95244u, 78560u, 104824u, 117950u, 95968u, 78448u, 104764u, 95856u, 113468u, 104734u, 95800u, 78364u, 95772u, 78350u, 95758u, 70008u, 100542u, 78712u, 69948u, 96120u, 78652u, 69918u, 96060u, 78622u, 96030u, 70078u, 78782u, 96190u, 94912u, 113008u, 122044u, 94816u, 112952u, 122014u, 94768u, 112924u, 94744u, 112910u, 94732u, 94726u, 78192u, 104636u, 95088u, 78136u, 104606u, 95032u, 113054u, 95004u, 78094u, 94990u, 69820u, 78268u, 69790u, 95164u, 78238u, 95134u, 94560u, 112824u, 121950u, 94512u, 112796u, 94488u, 112782u, 94476u, 94470u, 78008u, 104542u, 94648u, 77980u, 94620u, 77966u, 94606u, 69726u, 78046u, 94686u, 94384u, 112732u, 94360u, 112718u, 94348u, 94342u, 77916u, 94428u, 77902u, 94414u, 94296u, 112686u, 94284u, 94278u, 77870u, 94318u, 94252u, 94246u, 68336u, 99708u, 68216u, 99646u, 68156u, 68126u, 68476u, 68414u, 127162u, 123258u, 115450u, 99834u, 72416u, 101752u, 116414u, 72304u, 101692u, 72248u, 101662u, 72220u, 72206u, 67960u, 99518u, 72568u, 67900u, 72508u, 67870u, 72478u, 68030u, 72638u, 80576u, 105840u, 118460u, 80480u, 105784u, 118430u, 80432u, 105756u, 80408u, 105742u, 80396u, 80390u, 72048u, 101564u, 80752u, 71992u, 101534u, 80696u, 71964u, 80668u, 71950u, 80654u, 67772u, 72124u, 67742u, 80828u, 72094u, 80798u, 114016u, 122552u, 126814u, 96832u, 113968u, 122524u, 96800u, 113944u, 122510u, 96784u, 113932u, 96776u, 113926u, 96772u, 80224u, 105656u, 118366u, 97120u, 80176u, 105628u, 97072u, 114076u, 105614u, 97048u, 80140u, 97036u, 80134u, 97030u, 71864u, 101470u, 80312u, 71836u, 97208u, 80284u, 71822u, 97180u, 80270u, 97166u, 67678u, 71902u, 80350u, 97246u, 96576u, 113840u, 122460u, 96544u, 113816u, 122446u, 96528u, 113804u, 96520u, 113798u, 96516u, 96514u, 80048u, 105564u, 96688u, 80024u, 105550u, 96664u, 113870u, 96652u, 80006u, 96646u, 71772u, 80092u, 71758u, 96732u, 80078u, 96718u, 96416u, 113752u, 122414u, 96400u, 113740u, 96392u, 113734u, 96388u, 96386u, 79960u, 105518u, 96472u, 79948u, 96460u, 79942u, 96454u, 71726u, 79982u, 96494u, 96336u, 113708u, 96328u, 113702u, 96324u, 96322u, 79916u, 96364u, 79910u, 96358u, 96296u, 113686u, 96292u, 96290u, 79894u, 96310u, 66936u, 99006u, 66876u, 66846u, 67006u, 68976u, 100028u, 68920u, 99998u, 68892u, 68878u, 66748u, 69052u, 66718u, 69022u, 73056u, 102072u, 116574u, 73008u, 102044u, 72984u, 102030u, 72972u, 72966u, 68792u, 99934u, 73144u, 68764u, 73116u, 68750u, 73102u, 66654u, 68830u, 73182u, 81216u, 106160u, 118620u, 81184u, 106136u, 118606u, 81168u, 106124u, 81160u, 106118u, 81156u, 81154u, 72880u, 101980u, 81328u, 72856u, 101966u, 81304u, 106190u, 81292u, 72838u, 81286u, 68700u, 72924u, 68686u, 81372u, 72910u, 81358u, 114336u, 122712u, 126894u, 114320u, 122700u, 114312u, 122694u, 114308u, 114306u, 81056u, 106072u, 118574u, 97696u, 81040u, 106060u, 97680u, 114380u, 106054u, 97672u, 81028u, 97668u, 81026u, 97666u, 72792u, 101934u, 81112u, 72780u, 97752u, 81100u, 72774u, 97740u, 81094u, 97734u, 68654u, 72814u, 81134u, 97774u, 114256u, 122668u, 114248u, 122662u, 114244u, 114242u, 80976u, 106028u, 97488u, 80968u, 106022u, 97480u, 114278u, 97476u, 80962u, 97474u, 72748u, 81004u, 72742u, 97516u, 80998u, 97510u, 114216u, 122646u, 114212u, 114210u, 80936u, 106006u, 97384u, 80932u, 97380u, 80930u, 97378u, 72726u, 80950u, 97398u, 114196u, 114194u, 80916u, 97332u, 80914u, 97330u, 66236u, 66206u, 67256u, 99166u, 67228u, 67214u, 66142u, 67294u, 69296u, 100188u, 69272u, 100174u, 69260u, 69254u, 67164u, 69340u, 67150u, 69326u, 73376u, 102232u, 116654u, 73360u, 102220u, 73352u, 102214u, 73348u, 73346u, 69208u, 100142u, 73432u, 102254u, 73420u, 69190u, 73414u, 67118u, 69230u, 73454u, 106320u, 118700u, 106312u, 118694u, 106308u, 106306u, 73296u, 102188u, 81616u, 106348u, 102182u, 81608u, 73284u, 81604u, 73282u, 81602u, 69164u, 73324u, 69158u, 81644u, 73318u, 81638u, 122792u, 126934u, 122788u, 122786u, 106280u, 118678u, 114536u, 106276u, 114532u, 106274u, 114530u, 73256u, 102166u, 81512u, 73252u, 98024u, 81508u, 73250u, 98020u, 81506u, 98018u, 69142u, 73270u, 81526u, 98038u, 122772u, 122770u, 106260u, 114484u, 106258u, 114482u, 73236u, 81460u, 73234u, 97908u, 81458u, 97906u, 122762u, 106250u, 114458u, 73226u, 81434u, 97850u, 66396u, 66382u, 67416u, 99246u, 67404u, 67398u, 66350u, 67438u, 69456u, 100268u, 69448u, 100262u, 69444u, 69442u, 67372u, 69484u, 67366u, 69478u, 102312u, 116694u, 102308u, 102306u, 69416u, 100246u, 73576u, 102326u, 73572u, 69410u, 73570u, 67350u, 69430u, 73590u, 118740u, 118738u, 102292u, 106420u, 102290u, 106418u, 69396u, 73524u, 69394u, 81780u, 73522u, 81778u, 118730u, 102282u, 106394u, 69386u, 73498u, 81722u, 66476u, 66470u, 67496u, 99286u, 67492u, 67490u, 66454u, 67510u, 100308u, 100306u, 67476u, 69556u, 67474u, 69554u, 116714u}
        };

        /// <summary>
        /// Coefficient rows for EC, indexed by security level; row L is read for 2^(L+1) entries.
        /// </summary>
        static short[][] cw_table = new short[][]
        {
            new short[]{917, 27},
            new short[]{809, 723, 568, 522},
            new short[]{379, 428, 653, 646, 284, 436, 308, 237},
            new short[]{65, 176, 42, 295, 428, 442, 116, 295, 132, 801, 524, 599, 755, 232, 562, 274},
            new short[]{410, 63, 330, 685, 390, 231, 133, 803, 320, 571, 800, 593, 147, 263, 494, 273, 517, 193, 284, 687, 742, 677, 742, 536, 321, 640, 586, 176, 525, 922, 575, 361},
            new short[]{543, 264, 623, 843, 381, 4, 629, 840, 771, 280, 97, 404, 83, 717, 733, 648, 502, 488, 201, 651, 158, 605, 352, 517, 535, 225, 594, 460, 31, 519, 35, 440, 184, 283, 762, 672, 400, 511, 376, 543, 822, 858, 609, 430, 172, 462, 476, 723, 612, 381, 877, 733, 505, 107, 287, 610, 106, 453, 771, 862, 93, 6, 422, 539},
            new short[]{539, 108, 4, 801, 86, 550, 315, 834, 517, 37, 865, 827, 297, 539, 330, 211, 34, 804, 587, 814, 130, 354, 454, 845, 898, 375, 269, 600, 726, 242, 374, 157, 616, 670, 432, 87, 614, 89, 336, 754, 602, 380, 262, 382, 378, 627, 663, 784, 898, 808, 821, 228, 48, 507, 90, 447, 270, 95, 732, 156, 763, 297, 491, 171, 776, 646, 463, 712, 379, 40, 173, 278, 775, 192, 287, 236, 186, 129, 219, 193, 569, 860, 606, 686, 432, 684, 96, 272, 292, 674, 723, 594, 907, 457, 258, 516, 704, 490, 908, 292, 631, 447, 148, 246, 620, 583, 244, 928, 208, 217, 93, 822, 415, 749, 925, 400, 444, 897, 779, 53, 379, 296, 580, 858, 547, 864, 310, 521},
            new short[]{10, 497, 55, 648, 558, 924, 159, 307, 543, 642, 555, 497, 95, 688, 251, 404, 173, 481, 579, 505, 656, 41, 402, 83, 449, 872, 29, 167, 20, 189, 829, 609, 532, 910, 191, 922, 299, 834, 54, 134, 297, 54, 213, 760, 749, 228, 383, 605, 754, 893, 791, 180, 441, 609, 60, 620, 792, 331, 681, 32, 126, 342, 914, 73, 550, 647, 9, 319, 566, 280, 394, 836, 238, 500, 144, 32, 795, 49, 118, 503, 528, 726, 421, 434, 773, 231, 60, 756, 755, 697, 309, 655, 852, 261, 544, 895, 621, 732, 60, 48, 641, 805, 707, 689, 193, 455, 640, 607, 752, 177, 384, 722, 234, 687, 673, 142, 605, 192, 601, 374, 318, 263, 71, 739, 130, 479, 320, 628, 134, 10, 462, 188, 588, 355, 580, 802, 49, 329, 903, 655, 199, 743, 290, 2, 90, 906, 538, 136, 585, 848, 433, 730, 830, 463, 269, 917, 255, 66, 731, 637, 470, 289, 225, 517, 8, 51, 511, 103, 908, 399, 358, 19, 712, 803, 291, 307, 521, 849, 376, 334, 461, 684, 812, 749, 162, 877, 274, 490, 793, 329, 70, 315, 884, 209, 549, 284, 257, 216, 240, 325, 694, 370, 859, 353, 668, 592, 418, 439, 137, 799, 700, 801, 913, 540, 605, 796, 204, 11, 569, 68, 89, 919, 814, 710, 757, 828, 280, 201, 280, 194, 733, 438, 850, 375, 190, 275, 913, 311, 194, 858, 720, 138, 786, 905, 250, 708, 586, 82, 204, 74, 857, 882, 766, 75, 894, 524},
            new short[]{263, 303, 121, 31, 244, 389, 410, 675, 738, 282, 304, 366, 251, 863, 310, 63, 647, 849, 223, 768, 752, 357, 655, 498, 325, 600, 726, 165, 899, 332, 164, 407, 780, 45, 919, 141, 669, 877, 411, 646, 138, 736, 284, 596, 20, 111, 45, 717, 433, 381, 14, 134, 175, 533, 752, 762, 321, 297, 531, 190, 464, 616, 171, 447, 656, 46, 610, 721, 486, 316, 540, 576, 672, 640, 488, 667, 105, 534, 299, 342, 316, 669, 54, 321, 749, 242, 424, 311, 923, 39, 5, 330, 742, 720, 357, 37, 842, 687, 379, 691, 366, 62, 353, 751, 667, 116, 923, 183, 296, 610, 273, 375, 437, 286, 336, 535, 425, 16, 62, 187, 817, 907, 422, 155, 308, 498, 162, 660, 791, 469, 73, 281, 922, 843, 303, 905, 815, 210, 782, 673, 535, 699, 881, 321, 249, 548, 216, 425, 731, 590, 806, 459, 915, 647, 31, 378, 795, 473, 309, 851, 808, 397, 665, 756, 310, 560, 87, 61, 631, 307, 224, 720, 837, 838, 797, 242, 341, 252, 56, 513, 662, 381, 537, 141, 827, 892, 300, 207, 441, 305, 420, 789, 905, 644, 519, 437, 922, 830, 613, 228, 492, 54, 369, 407, 66, 18, 680, 787, 45, 184, 247, 331, 751, 695, 632, 757, 269, 346, 597, 77, 833, 424, 586, 618, 777, 35, 536, 289, 860, 632, 841, 617, 870, 579, 410, 708, 353, 248, 310, 677, 772, 181, 365, 563, 608, 109, 693, 343, 564, 563, 209, 158, 417, 193, 59, 624, 729, 672, 159, 713, 663, 873, 145, 62, 559, 714, 644, 560, 521, 721, 383, 842, 408, 43, 688, 699, 777, 589, 327, 511, 394, 594, 288, 245, 420, 472, 711, 283, 911, 578, 364, 764, 850, 475, 777, 662, 119, 427, 43, 552, 332, 298, 124, 37, 578, 452, 591, 699, 51, 651, 463, 35, 173, 244, 342, 167, 452, 902, 45, 669, 820, 533, 466, 684, 51, 289, 797, 856, 323, 578, 361, 248, 95, 771, 729, 152, 543, 851, 499, 2, 521, 114, 494, 8, 94, 707, 736, 827, 836, 850, 357, 288, 785, 358, 92, 221, 477, 164, 512, 841, 861, 65, 229, 864, 162, 575, 708, 40, 402, 304, 168, 89, 710, 676, 207, 531, 429, 151, 237, 156, 641, 415, 381, 570, 303, 786, 596, 328, 826, 190, 168, 384, 610, 51, 848, 768, 395, 794, 518, 240, 258, 516, 192, 513, 390, 744, 567, 729, 899, 653, 76, 561, 536, 287, 684, 808, 142, 913, 593, 451, 297, 20, 180, 482, 62, 99, 85, 855, 407, 681, 204, 290, 741, 658, 860, 784, 107, 761, 472, 752, 98, 485, 800, 383, 272, 122, 289, 542, 41, 552, 916, 858, 37, 545, 632, 290, 499, 476, 102, 644, 390, 408, 781, 539, 534, 794, 268, 640, 621, 781, 346, 249, 666, 203, 543, 435, 520, 327, 75, 846, 781, 352, 193, 87, 88, 306, 871, 294, 643, 229, 299, 914, 155, 920, 265, 197, 492, 350, 380, 285, 498, 118, 574, 409, 207, 428, 599, 35, 504, 373, 77, 352},
        };
        /// <summary>
        /// Character sets for the four text sub-modes in flag order, plus the digit row behind
        /// ENCODE_DIGIT; a character's position in its row is its encoded value.
        /// </summary>
        private static string[] Table = new string[] {
            "ABCDEFGHIJKLMNOPQRSTUVWXYZ ",
            "abcdefghijklmnopqrstuvwxyz ",
            "0123456789&\r\t,:#-.$/+%*=^\u007F ",
            ";<>@[\\]_`~!\r\t,:\n-.$/\"|*()?{}'",
            "0123456789",
        };
        /// <summary>
        /// Per-byte flags built from Table by the first constructor call and shared by all
        /// instances.
        /// </summary>
        private static byte[] mode_tbl = null;
        #endregion

    }
}
