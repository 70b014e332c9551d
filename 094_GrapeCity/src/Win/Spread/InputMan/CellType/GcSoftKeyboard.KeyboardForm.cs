/*
 * Builds the two soft-keyboard layouts, letters and digits, as lists of KeyButton objects placed
 * on a fixed pixel grid. Each builder adds a close button, a top row with arrow keys, Tab and a
 * width key, then the character keys row by row. A right column holds Backspace, Space and Enter,
 * and a bottom row holds four mode keys named Numeric, Symbol, Alphabet and Hiragana. Once the
 * list is full, each builder calls SetKeyButtonOwner and stores the layout's form size in
 * _defaultSizeDictionary. The key is the same string as that layout's mode button Name.
 * OffsetKeyButtonLocationY runs last.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    /// <summary>
    /// ソフトキーボード
    /// </summary>
    internal partial class GcSoftKeyboard
    {
        /// <summary>
        /// ソフトキーボードのフォーム
        /// </summary>
        internal partial class KeyboardForm : Form, ISupportAnimation, IAmbience
        {
            #region 関数
            /// <summary>
            /// アルファベットのキーボードを作る
            /// </summary>
            /// <returns></returns>
            private List<KeyButton> CreateAlphabetKeyboard()
            {
                // Buttons are appended in a fixed order: the close button, the top row, then each
                // key row left to right with its right-column key after it, and finally the four
                // mode keys.
                var result = new List<KeyButton>();

                // The close button's right edge is 369 + 30 = 399, the same as the right column's
                // edge (334 + 65), so it lines up with Backspace, Space and Enter. Its y of 5 -
                // _topSpaceHeight sets it above the first key row (y 5) by the top-space height.
                // That space is what the extra _topSpaceHeight in the stored form height accounts
                // for.
                var closeKeyButton = new KeyButton();
                closeKeyButton.Location = new Point(369, 5 - _topSpaceHeight);
                closeKeyButton.Size = new Size(30, 20);
                closeKeyButton.NormalBackColor = Color.Black;
                closeKeyButton.HoverBackColor = Color.FromArgb(51, 51, 51);
                closeKeyButton.Font = _closeButtonFont;
                closeKeyButton.Name = "closeKeyButton";
                closeKeyButton.Text = "\uE10A";
                // The close button gets a negative VKCode, outside the range of the Windows
                // virtual-key codes the character and editing keys carry.
                closeKeyButton.VKCode = -3;
                // Automatic border colouring is switched off for this button. Its 2 px border is
                // given the keyboard background colour from _softKeyboardColors, set a few lines
                // below.
                closeKeyButton.AutoChooseBorderColor = false;
                closeKeyButton.BorderWidth = 2;
                // In this method, the close button is the only button whose StateChanged event the
                // form subscribes to. Each call to the builder adds a new subscription on a new
                // button.
                closeKeyButton.StateChanged += this.CloseKeyButton_StateChanged;
                closeKeyButton.BorderColor = _softKeyboardColors.KeyboardBackColor;

                result.Add(closeKeyButton);

                // ←ボタン
                var leftKeyButton = new KeyButton();
                // The top row sits at y 5 and uses 65x47 keys stepped 70 px apart (5, 75, 145).
                // This is the same width and step as the mode row at y 265.
                leftKeyButton.Location = new Point(5, 5);
                leftKeyButton.Size = new Size(65, 47);
                leftKeyButton.NormalBackColor = Color.FromArgb(29, 28, 33);
                leftKeyButton.Name = "leftKeyButton";
                leftKeyButton.Font = _repeatButtonFont;
                leftKeyButton.Text = "\uE085";
                // CanRepeat is set only on the arrow, Tab, Backspace, Space and Enter keys. The
                // letter, Shift, width and mode keys leave it at KeyButton's default.
                leftKeyButton.CanRepeat = true;
                // VKCode values follow Windows virtual-key codes: 37 is the left arrow, and below,
                // 39 is the right arrow and 9 is Tab.
                leftKeyButton.VKCode = 37;

                result.Add(leftKeyButton);

                // →ボタン
                var rightKeyButton = new KeyButton();
                rightKeyButton.Location = new Point(75, 5);
                rightKeyButton.Size = new Size(65, 47);
                rightKeyButton.NormalBackColor = Color.FromArgb(29, 28, 33);
                rightKeyButton.Name = "rightKeyButton";
                rightKeyButton.Font = _repeatButtonFont;
                rightKeyButton.Text = "\uE086";
                rightKeyButton.CanRepeat = true;
                // Same size and colour as the left arrow, one 70 px step to the right.
                rightKeyButton.VKCode = 39;

                result.Add(rightKeyButton);

                // Tabボタン
                var tapKeyButton = new KeyButton();
                tapKeyButton.Location = new Point(145, 5);
                tapKeyButton.Size = new Size(65, 47);
                tapKeyButton.NormalBackColor = Color.FromArgb(29, 28, 33);
                tapKeyButton.Name = "tapKeyButton";
                tapKeyButton.Font = _repeatButtonFont;
                tapKeyButton.Text = @"Tab";
                tapKeyButton.CanRepeat = true;
                // Tab is the third top-row key at x 145, ending at 210. The width key below is not
                // placed at the next step (215).
                tapKeyButton.VKCode = 9;

                result.Add(tapKeyButton);

                // 半角全角キーボタン
                var widthKeyButton = new KeyButton();
                // The width key is at x 334, lined up with the right column rather than following
                // Tab. This leaves x 210 to 334 of the top row empty in this layout.
                widthKeyButton.Location = new Point(334, 5);
                widthKeyButton.Size = new Size(65, 47);
                widthKeyButton.NormalBackColor = Color.FromArgb(29, 28, 33);
                widthKeyButton.Name = "widthKeyButton";
                widthKeyButton.Text = @"半角";
                // The width key starts in the Toggled state, the only button created already
                // toggled. Like the close button, it gets a negative VKCode.
                widthKeyButton.State = KeyButtonState.Toggled;
                widthKeyButton.VKCode = -1;

                result.Add(widthKeyButton);

                // aボタン
                var aKeyButton = new KeyButton();
                // Letter keys are 42x47 at x = 5 + 47 * column, giving 5, 52, 99, 146, 193, 240
                // and 287. Key rows are at y = 5 + 52 * row: 57, 109, 161 and 213. Letters a–g
                // fill row 57, h–n row 109 and o–u row 161. v–z follow Shift on row 213, which
                // gives 26 letter keys.
                aKeyButton.Location = new Point(5, 57);
                aKeyButton.Size = new Size(42, 47);
                aKeyButton.Name = "aKeyButton";
                aKeyButton.Text = "a";
                // Letter keys carry the Windows virtual-key codes 65–90 ('A'–'Z') even though
                // their labels are lowercase. Here a maps to 65, and each later letter adds one,
                // up to z at 90.
                aKeyButton.VKCode = 65;

                result.Add(aKeyButton);

                // bボタン
                var bKeyButton = new KeyButton();
                bKeyButton.Location = new Point(52, 57);
                bKeyButton.Size = new Size(42, 47);
                bKeyButton.Name = "bKeyButton";
                bKeyButton.Text = "b";
                bKeyButton.VKCode = 66;

                result.Add(bKeyButton);

                // cボタン
                var cKeyButton = new KeyButton();
                cKeyButton.Location = new Point(99, 57);
                cKeyButton.Size = new Size(42, 47);
                cKeyButton.Name = "cKeyButton";
                cKeyButton.Text = "c";
                cKeyButton.VKCode = 67;

                result.Add(cKeyButton);

                // dボタン
                var dKeyButton = new KeyButton();
                dKeyButton.Location = new Point(146, 57);
                dKeyButton.Size = new Size(42, 47);
                dKeyButton.Name = "dKeyButton";
                dKeyButton.Text = "d";
                dKeyButton.VKCode = 68;

                result.Add(dKeyButton);

                // eボタン
                var eKeyButton = new KeyButton();
                eKeyButton.Location = new Point(193, 57);
                eKeyButton.Size = new Size(42, 47);
                eKeyButton.Name = "eKeyButton";
                eKeyButton.Text = "e";
                eKeyButton.VKCode = 69;

                result.Add(eKeyButton);

                // fボタン
                var fKeyButton = new KeyButton();
                fKeyButton.Location = new Point(240, 57);
                fKeyButton.Size = new Size(42, 47);
                fKeyButton.Name = "fKeyButton";
                fKeyButton.Text = "f";
                fKeyButton.VKCode = 70;

                result.Add(fKeyButton);

                // gボタン
                var gKeyButton = new KeyButton();
                gKeyButton.Location = new Point(287, 57);
                gKeyButton.Size = new Size(42, 47);
                gKeyButton.Name = "gKeyButton";
                gKeyButton.Text = "g";
                gKeyButton.VKCode = 71;

                result.Add(gKeyButton);

                // Backspaceボタン
                var backspaceKeyButton = new KeyButton();
                // Backspace opens the right column at x 334, which is 287 + 47, the slot after g.
                // It is 65 wide, so the column spans 334 to 399.
                backspaceKeyButton.Location = new Point(334, 57);
                backspaceKeyButton.Size = new Size(65, 47);
                backspaceKeyButton.NormalBackColor = Color.FromArgb(29, 28, 33);
                backspaceKeyButton.Name = "backspaceKeyButton";
                backspaceKeyButton.Font = _repeatButtonFont;
                backspaceKeyButton.Text = "\uE083";
                backspaceKeyButton.CanRepeat = true;
                // 8 is the Backspace virtual-key code.
                backspaceKeyButton.VKCode = 8;

                result.Add(backspaceKeyButton);

                // HキーButton
                var hKeyButton = new KeyButton();
                // Second letter row, y 57 + 52 = 109, same seven x positions as the first row.
                hKeyButton.Location = new Point(5, 109);
                hKeyButton.Size = new Size(42, 47);
                hKeyButton.Name = "hKeyButton";
                hKeyButton.Text = "h";
                hKeyButton.VKCode = 72;

                result.Add(hKeyButton);

                // iボタン
                var iKeyButton = new KeyButton();
                iKeyButton.Location = new Point(52, 109);
                iKeyButton.Size = new Size(42, 47);
                iKeyButton.Name = "iKeyButton";
                iKeyButton.Text = "i";
                iKeyButton.VKCode = 73;

                result.Add(iKeyButton);

                // jボタン
                var jKeyButton = new KeyButton();
                jKeyButton.Location = new Point(99, 109);
                jKeyButton.Size = new Size(42, 47);
                jKeyButton.Name = "jKeyButton";
                jKeyButton.Text = "j";
                jKeyButton.VKCode = 74;

                result.Add(jKeyButton);

                // kボタン
                var kKeyButton = new KeyButton();
                kKeyButton.Location = new Point(146, 109);
                kKeyButton.Size = new Size(42, 47);
                kKeyButton.Name = "kKeyButton";
                kKeyButton.Text = "k";
                kKeyButton.VKCode = 75;

                result.Add(kKeyButton);

                // lボタン
                var lKeyButton = new KeyButton();
                lKeyButton.Location = new Point(193, 109);
                lKeyButton.Size = new Size(42, 47);
                lKeyButton.Name = "lKeyButton";
                lKeyButton.Text = "l";
                lKeyButton.VKCode = 76;

                result.Add(lKeyButton);

                // mボタン
                var mKeyButton = new KeyButton();
                mKeyButton.Location = new Point(240, 109);
                mKeyButton.Size = new Size(42, 47);
                mKeyButton.Name = "mKeyButton";
                mKeyButton.Text = "m";
                mKeyButton.VKCode = 77;

                result.Add(mKeyButton);

                // nボタン
                var nKeyButton = new KeyButton();
                nKeyButton.Location = new Point(287, 109);
                nKeyButton.Size = new Size(42, 47);
                nKeyButton.Name = "nKeyButton";
                nKeyButton.Text = "n";
                nKeyButton.VKCode = 78;

                result.Add(nKeyButton);

                // スペースボタン
                var spaceKeyButton = new KeyButton();
                // Space and Enter are each 73 tall, so together with a 5 px gap they fill the
                // right column from 109 to 260. Space covers 109 to 182, then the gap runs to 187,
                // and Enter covers 187 to 260. That bottom edge matches the last letter row (213 +
                // 47).
                spaceKeyButton.Location = new Point(334, 109);
                spaceKeyButton.Size = new Size(65, 73);
                spaceKeyButton.NormalBackColor = Color.FromArgb(29, 28, 33);
                spaceKeyButton.Name = "spaceKeyButton";
                // Space uses its own font, unlike the other special keys, which share
                // _repeatButtonFont.
                spaceKeyButton.Font = _spaceButtonFont;
                spaceKeyButton.Text = "⎵";
                spaceKeyButton.CanRepeat = true;
                // 32 is the Space virtual-key code.
                spaceKeyButton.VKCode = 32;

                result.Add(spaceKeyButton);

                // oボタン
                var oKeyButton = new KeyButton();
                // Third letter row at y 161. Its right-column neighbour is the lower part of Space
                // and the top of Enter, not a separate key.
                oKeyButton.Location = new Point(5, 161);
                oKeyButton.Size = new Size(42, 47);
                oKeyButton.Name = "oKeyButton";
                oKeyButton.Text = "o";
                oKeyButton.VKCode = 79;

                result.Add(oKeyButton);

                // pボタン
                var pKeyButton = new KeyButton();
                pKeyButton.Location = new Point(52, 161);
                pKeyButton.Size = new Size(42, 47);
                pKeyButton.Name = "pKeyButton";
                pKeyButton.Text = "p";
                pKeyButton.VKCode = 80;

                result.Add(pKeyButton);

                // qボタン
                var qKeyButton = new KeyButton();
                qKeyButton.Location = new Point(99, 161);
                qKeyButton.Size = new Size(42, 47);
                qKeyButton.Name = "qKeyButton";
                qKeyButton.Text = "q";
                qKeyButton.VKCode = 81;

                result.Add(qKeyButton);

                // rボタン
                var rKeyButton = new KeyButton();
                rKeyButton.Location = new Point(146, 161);
                rKeyButton.Size = new Size(42, 47);
                rKeyButton.Name = "rKeyButton";
                rKeyButton.Text = "r";
                rKeyButton.VKCode = 82;

                result.Add(rKeyButton);

                // sボタン
                var sKeyButton = new KeyButton();
                sKeyButton.Location = new Point(193, 161);
                sKeyButton.Size = new Size(42, 47);
                sKeyButton.Name = "sKeyButton";
                sKeyButton.Text = "s";
                sKeyButton.VKCode = 83;

                result.Add(sKeyButton);

                // tボタン
                var tKeyButton = new KeyButton();
                tKeyButton.Location = new Point(240, 161);
                tKeyButton.Size = new Size(42, 47);
                tKeyButton.Name = "tKeyButton";
                tKeyButton.Text = "t";
                tKeyButton.VKCode = 84;

                result.Add(tKeyButton);

                // uボタン
                var uKeyButton = new KeyButton();
                uKeyButton.Location = new Point(287, 161);
                uKeyButton.Size = new Size(42, 47);
                uKeyButton.Name = "uKeyButton";
                uKeyButton.Text = "u";
                uKeyButton.VKCode = 85;

                result.Add(uKeyButton);

                // Enterボタン
                var enterKeyButton = new KeyButton();
                // Enter starts at 187, 5 px below Space's bottom edge at 182, not on the 52 px row
                // grid. 13 below is the Enter virtual-key code.
                enterKeyButton.Location = new Point(334, 187);
                enterKeyButton.Size = new Size(65, 73);
                enterKeyButton.NormalBackColor = Color.FromArgb(29, 28, 33);
                enterKeyButton.Name = "enterKeyButton";
                enterKeyButton.Font = _repeatButtonFont;
                enterKeyButton.Text = "\uE092";
                enterKeyButton.CanRepeat = true;
                enterKeyButton.VKCode = 13;

                result.Add(enterKeyButton);

                // shiftボタン
                var shiftKeyButton = new KeyButton();
                // Shift is 89 wide, two letter columns plus the gap between them (42 + 5 + 42). It
                // spans x 5 to 94, so v starts at the third column, x 99, and the last row holds
                // only five letters.
                shiftKeyButton.Location = new Point(5, 213);
                shiftKeyButton.Size = new Size(89, 47);
                shiftKeyButton.NormalBackColor = Color.FromArgb(29, 28, 33);
                shiftKeyButton.Name = "shiftKeyButton";
                shiftKeyButton.Font = _repeatButtonFont;
                shiftKeyButton.Text = "\uE084";
                // 16 is the Shift virtual-key code. Unlike the width key, Shift is not given a
                // Toggled state or CanRepeat here.
                shiftKeyButton.VKCode = 16;

                result.Add(shiftKeyButton);

                // vボタン
                var vKeyButton = new KeyButton();
                // The last letter row, v–z, at y 213 uses the letter-column positions from 99 to
                // 287.
                vKeyButton.Location = new Point(99, 213);
                vKeyButton.Size = new Size(42, 47);
                vKeyButton.Name = "vKeyButton";
                vKeyButton.Text = "v";
                vKeyButton.VKCode = 86;

                result.Add(vKeyButton);

                // wボタン
                var wKeyButton = new KeyButton();
                wKeyButton.Location = new Point(146, 213);
                wKeyButton.Size = new Size(42, 47);
                wKeyButton.Name = "wKeyButton";
                wKeyButton.Text = "w";
                wKeyButton.VKCode = 87;

                result.Add(wKeyButton);

                // xボタン
                var xKeyButton = new KeyButton();
                xKeyButton.Location = new Point(193, 213);
                xKeyButton.Size = new Size(42, 47);
                xKeyButton.Name = "xKeyButton";
                xKeyButton.Text = "x";
                xKeyButton.VKCode = 88;

                result.Add(xKeyButton);

                // yボタン
                var yKeyButton = new KeyButton();
                yKeyButton.Location = new Point(240, 213);
                yKeyButton.Size = new Size(42, 47);
                yKeyButton.Name = "yKeyButton";
                yKeyButton.Text = "y";
                yKeyButton.VKCode = 89;

                result.Add(yKeyButton);

                // zボタン
                var zKeyButton = new KeyButton();
                zKeyButton.Location = new Point(287, 213);
                zKeyButton.Size = new Size(42, 47);
                zKeyButton.Name = "zKeyButton";
                zKeyButton.Text = "z";
                zKeyButton.VKCode = 90;

                result.Add(zKeyButton);

                // 123ボタン
                var NumericKeyButton = new KeyButton();
                // The mode row is at y 265 (5 + 52 * 5) with four 65-wide buttons at 5, 75, 145
                // and 215. None of them gets a VKCode here. Their Name values (Numeric, Symbol,
                // Alphabet, Hiragana) are the strings used as layout keys in
                // _defaultSizeDictionary. Each layout includes all four, including the button for
                // the layout itself.
                NumericKeyButton.Location = new Point(5, 265);
                NumericKeyButton.Size = new Size(65, 47);
                NumericKeyButton.NormalBackColor = Color.FromArgb(29, 28, 33);
                NumericKeyButton.Name = "Numeric";
                NumericKeyButton.Text = "123";

                result.Add(NumericKeyButton);

                // 記号ボタン
                var SymbolKeyButton = new KeyButton();
                SymbolKeyButton.Location = new Point(75, 265);
                SymbolKeyButton.Size = new Size(65, 47);
                SymbolKeyButton.NormalBackColor = Color.FromArgb(29, 28, 33);
                SymbolKeyButton.Name = "Symbol";
                SymbolKeyButton.Text = "記号";

                result.Add(SymbolKeyButton);

                // ABCボタン
                var AlphabetButton = new KeyButton();
                AlphabetButton.Location = new Point(145, 265);
                AlphabetButton.Size = new Size(65, 47);
                AlphabetButton.NormalBackColor = Color.FromArgb(29, 28, 33);
                AlphabetButton.Name = "Alphabet";
                AlphabetButton.Text = "ABC";

                result.Add(AlphabetButton);


                // あいうえおボタン
                var HiraganaButton = new KeyButton();
                // The Hiragana mode button ends at x 280. In this wider layout, x 280 to 399 of
                // the bottom row is left empty.
                HiraganaButton.Location = new Point(215, 265);
                HiraganaButton.Size = new Size(65, 47);
                HiraganaButton.NormalBackColor = Color.FromArgb(29, 28, 33);
                HiraganaButton.Name = "Hiragana";
                HiraganaButton.Text = "あいう";

                result.Add(HiraganaButton);

                // SetKeyButtonOwner is called after every button has been added, so it receives
                // the complete list.
                SetKeyButtonOwner(result);

                // Width 404 is the right column's edge (399) plus a 5 px margin. Height 317 is the
                // mode row's bottom (265 + 47 = 312) plus 5, with _topSpaceHeight added for the
                // area above the grid where the close button sits. The key "Alphabet" matches the
                // Name of the ABC mode button.
                _defaultSizeDictionary["Alphabet"] = new Size(404, 317 + _topSpaceHeight);

                // OffsetKeyButtonLocationY runs after the size is stored and works on the same
                // list. All coordinates above are written relative to the key grid, with the close
                // button's y already reduced by _topSpaceHeight.
                OffsetKeyButtonLocationY(result);

                // Each call returns a new list of new KeyButton instances.
                return result;
            }

            /// <summary>
            /// 数字のキーボードを作る
            /// </summary>
            /// <returns></returns>
            private List<KeyButton> CreateNumericKeyboard()
            {
                // Follows the same steps as the alphabet builder on a narrower grid: four 65x47
                // columns stepped 70 px apart (5, 75, 145, 215). The right column is at 215
                // instead of 334, and the row positions are the same.
                var result = new List<KeyButton>();

                var closeKeyButton = new KeyButton();
                // 250 + 30 = 280 = 215 + 65, so the close button is again right-aligned with the
                // right column. Its y uses the same 5 - _topSpaceHeight offset as in the alphabet
                // layout.
                closeKeyButton.Location = new Point(250, 5 - _topSpaceHeight);
                closeKeyButton.Size = new Size(30, 20);
                closeKeyButton.NormalBackColor = Color.Black;
                closeKeyButton.HoverBackColor = Color.FromArgb(51, 51, 51);
                closeKeyButton.Font = _closeButtonFont;
                closeKeyButton.Name = "closeKeyButton";
                closeKeyButton.Text = "\uE10A";
                closeKeyButton.VKCode = -3;
                closeKeyButton.AutoChooseBorderColor = false;
                closeKeyButton.BorderWidth = 2;
                closeKeyButton.StateChanged += this.CloseKeyButton_StateChanged;
                // The close button keeps the same fixed border settings and StateChanged
                // subscription as in the alphabet layout.
                closeKeyButton.BorderColor = _softKeyboardColors.KeyboardBackColor;

                result.Add(closeKeyButton);

                // ←ボタン
                var leftKeyButton = new KeyButton();
                leftKeyButton.Location = new Point(5, 5);
                leftKeyButton.Size = new Size(65, 47);
                leftKeyButton.NormalBackColor = Color.FromArgb(29, 28, 33);
                leftKeyButton.Name = "leftKeyButton";
                leftKeyButton.Font = _repeatButtonFont;
                leftKeyButton.Text = "\uE085";
                leftKeyButton.CanRepeat = true;
                leftKeyButton.VKCode = 37;

                result.Add(leftKeyButton);

                // →ボタン
                var rightKeyButton = new KeyButton();
                rightKeyButton.Location = new Point(75, 5);
                rightKeyButton.Size = new Size(65, 47);
                rightKeyButton.NormalBackColor = Color.FromArgb(29, 28, 33);
                rightKeyButton.Name = "rightKeyButton";
                rightKeyButton.Font = _repeatButtonFont;
                rightKeyButton.Text = "\uE086";
                rightKeyButton.CanRepeat = true;
                rightKeyButton.VKCode = 39;

                result.Add(rightKeyButton);

                // Tabボタン
                var tapKeyButton = new KeyButton();
                tapKeyButton.Location = new Point(145, 5);
                tapKeyButton.Size = new Size(65, 47);
                tapKeyButton.NormalBackColor = Color.FromArgb(29, 28, 33);
                tapKeyButton.Name = "tapKeyButton";
                tapKeyButton.Font = _repeatButtonFont;
                tapKeyButton.Text = @"Tab";
                tapKeyButton.CanRepeat = true;
                tapKeyButton.VKCode = 9;

                result.Add(tapKeyButton);

                // 半角全角キーボタン
                var widthKeyButton = new KeyButton();
                // Here the width key sits at 215, right after Tab at 145 with the usual 5 px gap,
                // because the right column falls on the next grid step.
                widthKeyButton.Location = new Point(215, 5);
                widthKeyButton.Size = new Size(65, 47);
                widthKeyButton.NormalBackColor = Color.FromArgb(29, 28, 33);
                widthKeyButton.Name = "widthKeyButton";
                widthKeyButton.Text = @"半角";
                widthKeyButton.State = KeyButtonState.Toggled;
                widthKeyButton.VKCode = -1;

                result.Add(widthKeyButton);

                // 1ボタン
                var KeyButton1 = new KeyButton();
                // Digits are laid out with 1–3 at y 57, 4–6 at 109 and 7–9 at 161, and comma, 0
                // and period at 213. Digit keys carry virtual-key codes 48–57 for '0'–'9', so '1'
                // is 49.
                KeyButton1.Location = new Point(5, 57);
                KeyButton1.Size = new Size(65, 47);
                KeyButton1.Name = "KeyButton1";
                KeyButton1.Text = "1";
                KeyButton1.VKCode = 49;

                result.Add(KeyButton1);

                // 2ボタン
                var KeyButton2 = new KeyButton();
                KeyButton2.Location = new Point(75, 57);
                KeyButton2.Size = new Size(65, 47);
                KeyButton2.Name = "KeyButton2";
                KeyButton2.Text = "2";
                KeyButton2.VKCode = 50;

                result.Add(KeyButton2);

                // 3ボタン
                var KeyButton3 = new KeyButton();
                KeyButton3.Location = new Point(145, 57);
                KeyButton3.Size = new Size(65, 47);
                KeyButton3.Name = "KeyButton3";
                KeyButton3.Text = "3";
                KeyButton3.VKCode = 51;

                result.Add(KeyButton3);

                // Backspaceボタン
                var backspaceKeyButton = new KeyButton();
                // Backspace takes the right column at 215 on the first digit row. Its Text is set
                // before its Font, the reverse of the alphabet layout, with the same resulting
                // values.
                backspaceKeyButton.Location = new Point(215, 57);
                backspaceKeyButton.Size = new Size(65, 47);
                backspaceKeyButton.NormalBackColor = Color.FromArgb(29, 28, 33);
                backspaceKeyButton.Name = "backspaceKeyButton";
                backspaceKeyButton.Text = "\uE083";
                backspaceKeyButton.Font = _repeatButtonFont;
                backspaceKeyButton.CanRepeat = true;
                backspaceKeyButton.VKCode = 8;

                result.Add(backspaceKeyButton);

                // 4ボタン
                var KeyButton4 = new KeyButton();
                KeyButton4.Location = new Point(5, 109);
                KeyButton4.Size = new Size(65, 47);
                KeyButton4.Name = "KeyButton4";
                KeyButton4.Text = "4";
                KeyButton4.VKCode = 52;

                result.Add(KeyButton4);

                // 5ボタン
                var KeyButton5 = new KeyButton();
                KeyButton5.Location = new Point(75, 109);
                KeyButton5.Size = new Size(65, 47);
                KeyButton5.Name = "KeyButton5";
                KeyButton5.Text = "5";
                KeyButton5.VKCode = 53;

                result.Add(KeyButton5);

                // 6ボタン
                var KeyButton6 = new KeyButton();
                KeyButton6.Location = new Point(145, 109);
                KeyButton6.Size = new Size(65, 47);
                KeyButton6.Name = "KeyButton6";
                KeyButton6.Text = "6";
                KeyButton6.VKCode = 54;

                result.Add(KeyButton6);

                // スペースボタン
                var spaceKeyButton = new KeyButton();
                // Space and Enter use the same 73 px heights and 109/187 y positions as the
                // alphabet layout, filling the right column down to 260.
                spaceKeyButton.Location = new Point(215, 109);
                spaceKeyButton.Size = new Size(65, 73);
                spaceKeyButton.NormalBackColor = Color.FromArgb(29, 28, 33);
                spaceKeyButton.Name = "spaceKeyButton";
                spaceKeyButton.Font = _spaceButtonFont;
                spaceKeyButton.Text = "⎵";
                spaceKeyButton.CanRepeat = true;
                spaceKeyButton.VKCode = 32;

                result.Add(spaceKeyButton);

                // 7ボタン
                var KeyButton7 = new KeyButton();
                KeyButton7.Location = new Point(5, 161);
                KeyButton7.Size = new Size(65, 47);
                KeyButton7.Name = "KeyButton7";
                KeyButton7.Text = "7";
                KeyButton7.VKCode = 55;

                result.Add(KeyButton7);

                // 8ボタン
                var KeyButton8 = new KeyButton();
                KeyButton8.Location = new Point(75, 161);
                KeyButton8.Size = new Size(65, 47);
                KeyButton8.Name = "KeyButton8";
                KeyButton8.Text = "8";
                KeyButton8.VKCode = 56;

                result.Add(KeyButton8);

                // 9ボタン
                var KeyButton9 = new KeyButton();
                KeyButton9.Location = new Point(145, 161);
                KeyButton9.Size = new Size(65, 47);
                KeyButton9.Name = "KeyButton9";
                KeyButton9.Text = "9";
                KeyButton9.VKCode = 57;

                result.Add(KeyButton9);

                // Enterボタン
                var enterKeyButton = new KeyButton();
                // Enter again starts 5 px below Space (109 + 73 = 182, then 187) and ends at 260,
                // level with the comma/0/period row.
                enterKeyButton.Location = new Point(215, 187);
                enterKeyButton.Size = new Size(65, 73);
                enterKeyButton.NormalBackColor = Color.FromArgb(29, 28, 33);
                enterKeyButton.Name = "enterKeyButton";
                enterKeyButton.Font = _repeatButtonFont;
                enterKeyButton.Text = "\uE092";
                enterKeyButton.CanRepeat = true;
                enterKeyButton.VKCode = 13;

                result.Add(enterKeyButton);

                // ,ボタン
                var commaKeyButton = new KeyButton();
                commaKeyButton.Location = new Point(5, 213);
                commaKeyButton.Size = new Size(65, 47);
                commaKeyButton.Name = "commaKeyButton";
                commaKeyButton.Text = ",";
                // 188 and 190 (period, below) are the Windows OEM comma and period virtual-key
                // codes. The characters they produce depend on the active keyboard layout.
                commaKeyButton.VKCode = 188;

                result.Add(commaKeyButton);

                // 0ボタン
                var KeyButton0 = new KeyButton();
                // 0 sits in the middle column of the last digit row, between comma and period, and
                // carries virtual-key code 48.
                KeyButton0.Location = new Point(75, 213);
                KeyButton0.Size = new Size(65, 47);
                KeyButton0.Name = "KeyButton0";
                KeyButton0.Text = "0";
                KeyButton0.VKCode = 48;

                result.Add(KeyButton0);

                // .ボタン
                var periodKeyButton = new KeyButton();
                periodKeyButton.Location = new Point(145, 213);
                periodKeyButton.Size = new Size(65, 47);
                periodKeyButton.Name = "periodKeyButton";
                periodKeyButton.Text = ".";
                periodKeyButton.VKCode = 190;

                result.Add(periodKeyButton);

                // 123ボタン
                var NumericKeyButton = new KeyButton();
                // The mode row is identical to the alphabet layout's. With four columns, the four
                // mode buttons fill the row edge to edge, ending at 280.
                NumericKeyButton.Location = new Point(5, 265);
                NumericKeyButton.Size = new Size(65, 47);
                NumericKeyButton.NormalBackColor = Color.FromArgb(29, 28, 33);
                NumericKeyButton.Name = "Numeric";
                NumericKeyButton.Text = "123";

                result.Add(NumericKeyButton);

                // 記号ボタン
                var SymbolKeyButton = new KeyButton();
                SymbolKeyButton.Location = new Point(75, 265);
                SymbolKeyButton.Size = new Size(65, 47);
                SymbolKeyButton.NormalBackColor = Color.FromArgb(29, 28, 33);
                SymbolKeyButton.Name = "Symbol";
                SymbolKeyButton.Text = "記号";

                result.Add(SymbolKeyButton);

                // ABCボタン
                var AlphabetButton = new KeyButton();
                AlphabetButton.Location = new Point(145, 265);
                AlphabetButton.Size = new Size(65, 47);
                AlphabetButton.NormalBackColor = Color.FromArgb(29, 28, 33);
                AlphabetButton.Name = "Alphabet";
                AlphabetButton.Text = "ABC";

                result.Add(AlphabetButton);


                // あいうえおボタン
                var HiraganaButton = new KeyButton();
                HiraganaButton.Location = new Point(215, 265);
                HiraganaButton.Size = new Size(65, 47);
                HiraganaButton.NormalBackColor = Color.FromArgb(29, 28, 33);
                HiraganaButton.Name = "Hiragana";
                HiraganaButton.Text = "あいう";

                result.Add(HiraganaButton);

                // As in the alphabet builder, the owner is set only after the list is complete.
                SetKeyButtonOwner(result);

                // Width 285 is the right column's edge (215 + 65 = 280) plus 5. The height uses
                // the same 317 + _topSpaceHeight as the alphabet layout because both share the
                // six-row grid. The key "Numeric" matches the 123 mode button's Name.
                _defaultSizeDictionary["Numeric"] = new Size(285, 317 + _topSpaceHeight);

                OffsetKeyButtonLocationY(result);

                // Like the alphabet builder, this returns a new list of buttons after the vertical
                // offset has been applied.
                return result;
            }
            #endregion
        }
    }
}
