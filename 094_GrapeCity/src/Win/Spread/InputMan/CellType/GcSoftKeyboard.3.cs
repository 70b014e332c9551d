/*
 * Builds the key set for the hiragana syllabary layout of the soft keyboard form. A single method
 * creates each KeyButton with a fixed location and size and collects them in a list. It then hands
 * that list to SetKeyButtonOwner, records the layout's overall size under the "SyllabaryHiragana"
 * key of _defaultSizeDictionary, and offsets the buttons vertically before returning the list. The
 * kana keys form a grid of five rows under ten kana columns, placed right to left from the あ
 * column to the わ column, with a symbol column at the far left. A function column sits on the
 * right edge and a sixth row holds group switches and cursor keys. Besides the dictionary it
 * writes, the method reads shared form state: _topSpaceHeight, the button fonts and
 * _softKeyboardColors.
 */
#region 名前空間
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
#endregion

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// 指定したコントロールにおいて、ソフトウェアキーボードを表示・非表示できる機能を提供します。
    /// </summary>
    partial class GcSoftKeyboard : Component, IExtenderProvider
    {

        internal partial class KeyboardForm : Form, ISupportAnimation, IAmbience
        {
            #region 追加体言語にキーボードフィールド

            /// <summary>
            /// Returns a new list on each call. Kana-area coordinates use a 47-pixel horizontal
            /// pitch (42-wide keys plus a 5-pixel gap) and a 52-pixel vertical pitch (47-high keys
            /// plus 5). So column n sits at x = 5 + 47n and row m at y = 5 + 52m. For example, the
            /// あ column is column 10, giving 5 + 47*10 = 475, and row 5 is m = 4, giving 5 + 52*4 =
            /// 213.
            /// </summary>
            private List<KeyButton> CreateSyllabaryHiraganaKeyboard()
            {
                // The list keeps insertion order, and that order is what is passed to
                // SetKeyButtonOwner and returned; the close button is its first element.
                var keyButtonList = new List<KeyButton>();
                // The close button's right edge is 557 + 30 = 587, the same as the function
                // column's 522 + 65. Its Y is _topSpaceHeight above the first key row's y = 5,
                // placing it in the extra band that the default size adds on top of the 317-pixel
                // key area.
                var closeKeyButton = new KeyButton
                {
                    Location = new Point(557, 5 - _topSpaceHeight),
                    Size = new Size(30, 20),
                    NormalBackColor = Color.Black,
                    HoverBackColor = Color.FromArgb(51, 51, 51),
                    Font = _closeButtonFont,
                    Name = "closeKeyButton",
                    Text = "\uE10A",
                    VKCode = -3,
                    AutoChooseBorderColor = false,
                    BorderWidth = 2
                };
                // The close button is the only key in this method that gets an event handler;
                // every other button is created without event wiring here.
                closeKeyButton.StateChanged += CloseKeyButton_StateChanged;
                // The border color is assigned outside the initializer from the current color
                // scheme's KeyboardBackColor, with AutoChooseBorderColor already set to false, so
                // the 2-pixel border uses the keyboard background color.
                closeKeyButton.BorderColor = _softKeyboardColors.KeyboardBackColor;

                // Kana rows start here. Within each of rows 1 to 5 the buttons are added left to
                // right: the symbol column at x 5, then the わ column down to the あ column at x
                // 475.
                keyButtonList.Add(closeKeyButton);
                //Symbol
                var symbolSmallKeyButton = new KeyButton
                {
                    Location = new Point(5, 5),
                    Size = new Size(42, 47),
                    Name = "smallKeyButton",
                    Text = "小",
                    VKCode = -4
                };
                // 小 carries a negative VKCode (-4), as do the close (-3), bracket (-5) and width
                // (-1) keys; the kana and punctuation keys use positive codes.
                keyButtonList.Add(symbolSmallKeyButton);
                //わ行
                var waKeyButton = new KeyButton
                {
                    Location = new Point(52, 5),
                    Size = new Size(42, 47),
                    Name = "waKeyButton",
                    Text = "わ",
                    VKCode = 395
                };
                // Row-1 kana codes step by 5 per column moving left from あ = 350. わ is column 1,
                // nine columns left of あ, so 350 + 5*9 = 395.
                keyButtonList.Add(waKeyButton);
                //ら行
                var raKeyButton = new KeyButton
                {
                    Location = new Point(99, 5),
                    Size = new Size(42, 47),
                    Name = "raKeyButton",
                    Text = "ら",
                    VKCode = 390
                };
                // ら column: x = 5 + 47*2 = 99, code 350 + 5*8 = 390.
                keyButtonList.Add(raKeyButton);
                //や行
                var yaKeyButton = new KeyButton
                {
                    Location = new Point(146, 5),
                    Size = new Size(42, 47),
                    Name = "raKeyButton",
                    Text = "や",
                    VKCode = 385
                };
                // や column at x 146. Its codes down rows 1 to 3 are 385, 387 and 389, while rows 4
                // and 5 of this column hold the ゛ and ゜ keys.
                keyButtonList.Add(yaKeyButton);
                //ま行
                var maKeyButton = new KeyButton
                {
                    Location = new Point(193, 5),
                    Size = new Size(42, 47),
                    Name = "maKeyButton",
                    Text = "ま",
                    VKCode = 380
                };
                // ま column, column 4: x = 5 + 47*4 = 193, code 380.
                keyButtonList.Add(maKeyButton);
                //は行
                var haKeyButton = new KeyButton
                {
                    Location = new Point(240, 5),
                    Size = new Size(42, 47),
                    Name = "haKeyButton",
                    Text = "は",
                    VKCode = 375
                };
                // は column at x 240, code 375.
                keyButtonList.Add(haKeyButton);
                //な行
                var naKeyButton = new KeyButton
                {
                    Location = new Point(287, 5),

                    Size = new Size(42, 47),
                    Name = "naKeyButton",
                    Text = "な",
                    VKCode = 370
                };
                // な column at x 287, code 370.
                keyButtonList.Add(naKeyButton);
                //た行
                var taKeyButton = new KeyButton
                {
                    Location = new Point(334, 5),
                    Size = new Size(42, 47),
                    Name = "naKeyButton",
                    Text = "た",
                    VKCode = 365
                };
                // た column at x 334, code 365.
                keyButtonList.Add(taKeyButton);
                //さ行
                var saKeyButton = new KeyButton
                {
                    Location = new Point(381, 5),
                    Size = new Size(42, 47),
                    Name = "saKeyButton",
                    Text = "さ",
                    VKCode = 360
                };
                // さ column at x 381, code 360.
                keyButtonList.Add(saKeyButton);
                //か行
                var kaKeyButton = new KeyButton
                {
                    Location = new Point(428, 5),
                    Size = new Size(42, 47),
                    Name = "kaKeyButton",
                    Text = "か",
                    VKCode = 355
                };
                // か column at x 428, code 355.
                keyButtonList.Add(kaKeyButton);
                //あ行
                var aKeyButton = new KeyButton
                {
                    Location = new Point(475, 5),
                    Size = new Size(42, 47),
                    Name = "aKeyButton",
                    Text = "あ",
                    VKCode = 350
                };
                // あ is the rightmost kana column. Its right edge, 475 + 42 = 517, leaves the
                // 5-pixel gap before the function column at 522.
                keyButtonList.Add(aKeyButton);

                //２行目

                //括弧キーボタン
                var shuangKeyButton = new KeyButton
                {
                    Location = new Point(5, 57),
                    Size = new Size(42, 47),
                    Name = "shuangKeyButton",
                    Text = "「」",
                    VKCode = -5
                };
                // Row 2 begins at y = 5 + 52 = 57. The bracket key below 小 also uses a negative
                // code, -5.
                keyButtonList.Add(shuangKeyButton);
                //わ行
                var woKeyButton = new KeyButton
                {
                    Location = new Point(52, 57),
                    Size = new Size(42, 47),
                    Name = "woKeyButton",
                    Text = "を",
                    VKCode = 396
                };
                // In the わ column, codes rise by 1 per row: わ 395, を 396, ん 397.
                keyButtonList.Add(woKeyButton);
                //ら行
                var riKeyButton = new KeyButton
                {
                    Location = new Point(99, 57),
                    Size = new Size(42, 47),
                    Name = "riKeyButton",
                    Text = "り",
                    VKCode = 391
                };
                // り = 391, one above ら's 390; the ら, ま, は, な, た, さ, か and あ columns all rise by 1
                // per row.
                keyButtonList.Add(riKeyButton);
                //や行
                var yuKeyButton = new KeyButton
                {
                    Location = new Point(146, 57),
                    Size = new Size(42, 47),
                    Name = "yuKeyButton",
                    Text = "ゆ",
                    VKCode = 387
                };
                // ゆ = 387, two above や's 385.
                keyButtonList.Add(yuKeyButton);
                //ま行
                var miKeyButton = new KeyButton
                {
                    Location = new Point(193, 57),
                    Size = new Size(42, 47),
                    Name = "miKeyButton",
                    Text = "み",
                    VKCode = 381
                };
                // み = 381 at (193, 57).
                keyButtonList.Add(miKeyButton);
                //は行
                var hiKeyButton = new KeyButton
                {
                    Location = new Point(240, 57),
                    Size = new Size(42, 47),
                    Name = "hiKeyButton",
                    Text = "ひ",
                    VKCode = 376
                };
                // ひ = 376 at (240, 57).
                keyButtonList.Add(hiKeyButton);
                //な行
                var niKeyButton = new KeyButton
                {
                    Location = new Point(287, 57),
                    Size = new Size(42, 47),
                    Name = "niKeyButton",
                    Text = "に",
                    VKCode = 371
                };
                // に = 371 at (287, 57).
                keyButtonList.Add(niKeyButton);
                //た行
                var tiKeyButton = new KeyButton
                {
                    Location = new Point(334, 57),
                    Size = new Size(42, 47),
                    Name = "tiKeyButton",
                    Text = "ち",
                    VKCode = 366
                };
                // ち = 366 at (334, 57).
                keyButtonList.Add(tiKeyButton);
                //さ行
                var siKeyButton = new KeyButton
                {
                    Location = new Point(381, 57),
                    Size = new Size(42, 47),
                    Name = "siKeyButton",
                    Text = "し",
                    VKCode = 361
                };
                // し = 361 at (381, 57).
                keyButtonList.Add(siKeyButton);
                //か行
                var kiKeyButton = new KeyButton
                {
                    Location = new Point(428, 57),
                    Size = new Size(42, 47),
                    Name = "kiKeyButton",
                    Text = "き",
                    VKCode = 356
                };
                // き = 356 at (428, 57).
                keyButtonList.Add(kiKeyButton);
                //あ行
                var iKeyButton = new KeyButton
                {
                    Location = new Point(475, 57),
                    Size = new Size(42, 47),
                    Name = "iKeyButton",
                    Text = "い",
                    VKCode = 351
                };
                // い = 351 completes row 2. The backspace key in the function column shares this
                // row's y of 57.
                keyButtonList.Add(iKeyButton);

                //３行目

                //長音キーボタン
                var chouKeyButton = new KeyButton
                {
                    Location = new Point(5, 109),
                    Size = new Size(42, 47),
                    Name = "KeyButton",
                    Text = "ー",
                    VKCode = 398
                };
                // Row 3 sits at y = 109. The ー key in column 0 uses 398, the next number after ん's
                // 397.
                keyButtonList.Add(chouKeyButton);
                //わ行
                var nnKeyButton = new KeyButton
                {
                    Location = new Point(52, 109),
                    Size = new Size(42, 47),
                    Name = "nnKeyButton",
                    Text = "ん",
                    VKCode = 397
                };
                // ん = 397 is the last kana in the わ column; rows 4 and 5 of this column hold 、 and
                // 。 instead.
                keyButtonList.Add(nnKeyButton);
                //ら行
                var ruKeyButton = new KeyButton
                {
                    Location = new Point(99, 109),
                    Size = new Size(42, 47),
                    Name = "ruKeyButton",
                    Text = "る",
                    VKCode = 392
                };
                // る = 392 at (99, 109).
                keyButtonList.Add(ruKeyButton);
                //や行
                var yoKeyButton = new KeyButton
                {
                    Location = new Point(146, 109),
                    Size = new Size(42, 47),
                    Name = "yoKeyButton",
                    Text = "よ",
                    VKCode = 389
                };
                // よ = 389 in row 3 of the や column.
                keyButtonList.Add(yoKeyButton);
                //ま行
                var muKeyButton = new KeyButton
                {
                    Location = new Point(193, 109),
                    Size = new Size(42, 47),
                    Name = "muKeyButton",
                    Text = "む",
                    VKCode = 382
                };
                // む = 382 at (193, 109).
                keyButtonList.Add(muKeyButton);
                //は行
                var huKeyButton = new KeyButton
                {
                    Location = new Point(240, 109),
                    Size = new Size(42, 47),
                    Name = "huKeyButton",
                    Text = "ふ",
                    VKCode = 377
                };
                // ふ = 377 at (240, 109).
                keyButtonList.Add(huKeyButton);
                //な行
                var nuKeyButton = new KeyButton
                {
                    Location = new Point(287, 109),
                    Size = new Size(42, 47),
                    Name = "nuKeyButton",
                    Text = "ぬ",
                    VKCode = 372
                };
                // ぬ = 372 at (287, 109).
                keyButtonList.Add(nuKeyButton);
                //た行
                var tuKeyButton = new KeyButton
                {
                    Location = new Point(334, 109),
                    Size = new Size(42, 47),
                    Name = "tuKeyButton",
                    Text = "つ",
                    VKCode = 367
                };
                // つ = 367 at (334, 109).
                keyButtonList.Add(tuKeyButton);
                //さ行
                var suKeyButton = new KeyButton
                {
                    Location = new Point(381, 109),
                    Size = new Size(42, 47),
                    Name = "suKeyButton",
                    Text = "す",
                    VKCode = 362
                };
                // す = 362 at (381, 109).
                keyButtonList.Add(suKeyButton);
                //か行
                var kuKeyButton = new KeyButton
                {
                    Location = new Point(428, 109),
                    Size = new Size(42, 47),
                    Name = "kuKeyButton",
                    Text = "く",
                    VKCode = 357
                };
                // く = 357 at (428, 109).
                keyButtonList.Add(kuKeyButton);
                //あ行
                var uKeyButton = new KeyButton
                {
                    Location = new Point(475, 109),
                    Size = new Size(42, 47),
                    Name = "uKeyButton",
                    Text = "う",
                    VKCode = 352
                };
                // う = 352 is the third code of the あ column (350, 351, 352). Row 3 shares its y
                // with the top of the tall space key.
                keyButtonList.Add(uKeyButton);

                //４行目

                //？キーボタン
                var wenKeyButton = new KeyButton
                {
                    Location = new Point(5, 161),
                    Size = new Size(42, 47),
                    Name = "wenKeyButton",
                    Text = "？",
                    VKCode = 401
                };
                // Row 4 sits at y = 161. Punctuation codes follow the kana and ー codes: 、 399, 。
                // 400, ？ 401, ！ 402.
                keyButtonList.Add(wenKeyButton);
                //、キーボタン
                var douKeyButton = new KeyButton
                {
                    Location = new Point(52, 161),
                    Size = new Size(42, 47),
                    Name = "douKeyButton",
                    Text = "、",
                    VKCode = 399
                };
                // 、 fills the わ column's row-4 slot at x 52.
                keyButtonList.Add(douKeyButton);
                //ら行
                var reKeyButton = new KeyButton
                {
                    Location = new Point(99, 161),
                    Size = new Size(42, 47),
                    Name = "reKeyButton",
                    Text = "れ",
                    VKCode = 393
                };
                // れ = 393 at (99, 161).
                keyButtonList.Add(reKeyButton);
                //濁点キーボタン
                var Oem3KeyButton = new KeyButton
                {
                    Location = new Point(146, 161),
                    Size = new Size(42, 47),
                    Name = "oem3KeyButton",
                    Text = "゛",
                    VKCode = 332
                };
                // ゛ fills the や column's row-4 slot. Its code, 332, is below the 350 start of the
                // kana codes, and ゜ below it uses 333.
                keyButtonList.Add(Oem3KeyButton);
                //ま行
                var meKeyButton = new KeyButton
                {
                    Location = new Point(193, 161),
                    Size = new Size(42, 47),
                    Name = "meKeyButton",
                    Text = "め",
                    VKCode = 383
                };
                // め = 383 at (193, 161).
                keyButtonList.Add(meKeyButton);
                //は行
                var heKeyButton = new KeyButton
                {
                    Location = new Point(240, 161),
                    Size = new Size(42, 47),
                    Name = "heKeyButton",
                    Text = "へ",
                    VKCode = 378
                };
                // へ = 378 at (240, 161).
                keyButtonList.Add(heKeyButton);
                //な行
                var neKeyButton = new KeyButton
                {
                    Location = new Point(287, 161),
                    Size = new Size(42, 47),
                    Name = "neKeyButton",
                    Text = "ね",
                    VKCode = 373
                };
                // ね = 373 at (287, 161).
                keyButtonList.Add(neKeyButton);
                //た行
                var teKeyButton = new KeyButton
                {
                    Location = new Point(334, 161),
                    Size = new Size(42, 47),
                    Name = "teKeyButton",
                    Text = "て",
                    VKCode = 368
                };
                // て = 368 at (334, 161).
                keyButtonList.Add(teKeyButton);
                //さ行
                var seKeyButton = new KeyButton
                {
                    Location = new Point(381, 161),
                    Size = new Size(42, 47),
                    Name = "seKeyButton",
                    Text = "せ",
                    VKCode = 363
                };
                // せ = 363 at (381, 161).
                keyButtonList.Add(seKeyButton);
                //か行
                var keKeyButton = new KeyButton
                {
                    Location = new Point(428, 161),
                    Size = new Size(42, 47),
                    Name = "keKeyButton",
                    Text = "け",
                    VKCode = 358
                };
                // け = 358 at (428, 161).
                keyButtonList.Add(keKeyButton);
                //あ行
                var eKeyButton = new KeyButton
                {
                    Location = new Point(475, 161),
                    Size = new Size(42, 47),
                    Name = "eKeyButton",
                    Text = "え",
                    VKCode = 353
                };

                // え = 353 completes row 4. This row's 161–208 band is shared on the right by the
                // lower part of the space key and the top of the enter key.
                keyButtonList.Add(eKeyButton);
                //５段目

                //！キーボタン
                var ganKeyButton = new KeyButton
                {
                    Location = new Point(5, 213),
                    Size = new Size(42, 47),
                    Name = "ganKeyButton",
                    Text = "！",
                    VKCode = 402
                };
                // Row 5 sits at y = 5 + 52*4 = 213 and ends at 260, leaving a 5-pixel gap above
                // row 6 at 265.
                keyButtonList.Add(ganKeyButton);
                //。キーボタン
                var juKeyButton = new KeyButton
                {
                    Location = new Point(52, 213),
                    Size = new Size(42, 47),
                    Name = "juKeyButton",
                    Text = "。",
                    VKCode = 400
                };
                // 。 fills the わ column's row-5 slot with code 400.
                keyButtonList.Add(juKeyButton);
                //ら行
                var roKeyButton = new KeyButton
                {
                    Location = new Point(99, 213),
                    Size = new Size(42, 47),
                    Name = "roKeyButton",
                    Text = "ろ",
                    VKCode = 394
                };
                // ろ = 394, the fifth code of the ら column (390–394).
                keyButtonList.Add(roKeyButton);
                //半濁点キーボタン
                var Oem4KeyButton = new KeyButton
                {
                    Location = new Point(146, 213),
                    Size = new Size(42, 47),
                    Name = "oem4KeyButton",
                    Text = "゜",
                    VKCode = 333
                };
                // ゜ = 333, one above ゛ in the same column.
                keyButtonList.Add(Oem4KeyButton);
                //ま行
                var moKeyButton = new KeyButton
                {
                    Location = new Point(193, 213),
                    Size = new Size(42, 47),
                    Name = "moKeyButton",
                    Text = "も",
                    VKCode = 384
                };
                // も = 384 at (193, 213).
                keyButtonList.Add(moKeyButton);
                //は行
                var hoKeyButton = new KeyButton
                {
                    Location = new Point(240, 213),
                    Size = new Size(42, 47),
                    Name = "hoKeyButton",
                    Text = "ほ",
                    VKCode = 379
                };
                // ほ = 379 at (240, 213).
                keyButtonList.Add(hoKeyButton);
                //な行
                var noKeyButton = new KeyButton
                {
                    Location = new Point(287, 213),
                    Size = new Size(42, 47),
                    Name = "noKeyButton",
                    Text = "の",
                    VKCode = 374
                };
                // の = 374 at (287, 213).
                keyButtonList.Add(noKeyButton);
                //た行
                var toKeyButton = new KeyButton
                {
                    Location = new Point(334, 213),
                    Size = new Size(42, 47),
                    Name = "toKeyButton",
                    Text = "と",
                    VKCode = 369
                };
                // と = 369 at (334, 213).
                keyButtonList.Add(toKeyButton);
                //さ行
                var soKeyButton = new KeyButton
                {
                    Location = new Point(381, 213),
                    Size = new Size(42, 47),
                    Name = "soKeyButton",
                    Text = "そ",
                    VKCode = 364
                };
                // そ = 364 at (381, 213).
                keyButtonList.Add(soKeyButton);
                //か行
                var koKeyButton = new KeyButton
                {
                    Location = new Point(428, 213),
                    Size = new Size(42, 47),
                    Name = "koKeyButton",
                    Text = "こ",
                    VKCode = 359
                };
                // こ = 359 at (428, 213).
                keyButtonList.Add(koKeyButton);
                //あ行
                var oKeyButton = new KeyButton
                {
                    Location = new Point(475, 213),
                    Size = new Size(42, 47),
                    Name = "oKeyButton",
                    Text = "お",
                    VKCode = 354
                };
                // お = 354 is the last kana key; the remaining buttons form row 6 and the function
                // column.
                keyButtonList.Add(oKeyButton);


                //グループ切り替えキーボタン
                var NumericGroupButton = new KeyButton
                {
                    Location = new Point(5, 265),
                    Size = new Size(65, 47),
                    NormalBackColor = Color.FromArgb(29, 28, 33),
                    Name = "Numeric",
                    Text = "123"
                };
                // Row-6 group buttons are 65 wide on a 70-pixel pitch: x 5, 75, 145, 215. None of
                // the four sets VKCode or Font, so they keep KeyButton's defaults for both.
                keyButtonList.Add(NumericGroupButton);
                // The symbol group switch sits at x 75, which is 5 + 70.
                var SymbolGroupButton = new KeyButton
                {
                    Location = new Point(75, 265),
                    Size = new Size(65, 47),
                    NormalBackColor = Color.FromArgb(29, 28, 33),
                    Name = "Symbol",
                    Text = "記号"
                };
                // The symbol group switch is added third-to-last of the four group buttons, after
                // the numeric one.
                keyButtonList.Add(SymbolGroupButton);
                // The alphabet group switch sits at x 145, which is 5 + 70*2.
                var AlphabetGroupButton = new KeyButton
                {
                    Location = new Point(145, 265),
                    Size = new Size(65, 47),
                    NormalBackColor = Color.FromArgb(29, 28, 33),
                    Name = "Alphabet",
                    Text = "ABC"
                };
                // The alphabet group switch is added before the hiragana one, keeping the four
                // group buttons in left-to-right order in the list.
                keyButtonList.Add(AlphabetGroupButton);
                // This button's Name is the same string used as the _defaultSizeDictionary key at
                // the end of the method.
                var hiraganaGroupButton = new KeyButton
                {
                    Location = new Point(215, 265),
                    Size = new Size(65, 47),
                    NormalBackColor = Color.FromArgb(29, 28, 33),
                    Name = "SyllabaryHiragana",
                    Text = "あいう"
                };
                // The hiragana switch ends at 215 + 65 = 280, and the cursor keys start at 312,
                // leaving a 32-pixel gap instead of the usual 5.
                keyButtonList.Add(hiraganaGroupButton);
                //左カーソルキーボタン
                var leftKeyButton = new KeyButton
                {
                    Location = new Point(312, 265),
                    Size = new Size(65, 47),
                    NormalBackColor = Color.FromArgb(29, 28, 33),
                    Font = _repeatButtonFont,
                    Name = "leftKeyButton",
                    Text = "\uE085",
                    CanRepeat = true,
                    VKCode = 37
                };
                // Left, right and tab use the same 70-pixel pitch as the group buttons (312, 382,
                // 452). Tab ends at 452 + 65 = 517, the same right edge as the あ column.
                keyButtonList.Add(leftKeyButton);
                //右カーソルキーボタン
                var rightKeyButton = new KeyButton
                {
                    Location = new Point(382, 265),
                    Size = new Size(65, 47),
                    NormalBackColor = Color.FromArgb(29, 28, 33),
                    Font = _repeatButtonFont,
                    Name = "rightKeyButton",
                    Text = "\uE086",
                    CanRepeat = true,
                    VKCode = 39
                };
                // The left, right, tab, backspace, space and enter keys set CanRepeat; no kana,
                // punctuation or group key in this method does.
                keyButtonList.Add(rightKeyButton);
                //タブキーボタン
                var tapKeyButton = new KeyButton
                {
                    Location = new Point(452, 265),
                    Size = new Size(65, 47),
                    NormalBackColor = Color.FromArgb(29, 28, 33),
                    Name = "tapKeyButton",
                    Font = _repeatButtonFont,
                    Text = "Tab",
                    CanRepeat = true,
                    VKCode = 9
                };
                // The tab key uses _repeatButtonFont but shows the plain text "Tab" rather than an
                // escaped character.
                keyButtonList.Add(tapKeyButton);
                //全角半角選択キー
                var wideKeyButton = new KeyButton
                {
                    Location = new Point(522, 5),
                    Size = new Size(65, 47),
                    NormalBackColor = Color.FromArgb(29, 28, 33),
                    Name = "widthKeyButton",
                    Text = "かな",
                    State = KeyButtonState.Toggled,
                    VKCode = -1
                };
                // The width key is the only button here created with an initial State, Toggled. It
                // takes the function column's row-1 slot, directly below the close button.
                keyButtonList.Add(wideKeyButton);
                //バックスペースボタン
                var backspaceKeyButton = new KeyButton
                {
                    Location = new Point(522, 57),
                    Size = new Size(65, 47),
                    NormalBackColor = Color.FromArgb(29, 28, 33),
                    Name = "backspaceKeyButton",
                    Font = _repeatButtonFont,
                    Text = "\uE083",
                    CanRepeat = true,
                    VKCode = 8
                };
                // Backspace fills the function column's row-2 slot at (522, 57).
                keyButtonList.Add(backspaceKeyButton);
                //スペースボタン
                var spaceKeyButton = new KeyButton
                {
                    Location = new Point(522, 109),
                    Size = new Size(65, 73),
                    NormalBackColor = Color.FromArgb(29, 28, 33),
                    Name = "spaceKeyButton",
                    Font = _spaceButtonFont,
                    Text = "⎵",
                    CanRepeat = true,
                    VKCode = 32
                };

                // The space key is 73 high, running from y 109 to 182. It covers row 3 and the
                // upper 21 pixels of row 4's 161–208 band.
                keyButtonList.Add(spaceKeyButton);
                //エンターキーボタン
                var enterKeyButton = new KeyButton()
                {
                    Location = new Point(522, 187),
                    Size = new Size(65, 125),
                    NormalBackColor = Color.FromArgb(29, 28, 33),
                    Name = "enterKeyButton",
                    Font = _repeatButtonFont,
                    Text = "\uE092",
                    CanRepeat = true,
                    VKCode = 13
                };
                // The enter key runs from 187 to 187 + 125 = 312, the same bottom as row 6. It
                // fills the rest of the function column after a 5-pixel gap below the space key.
                keyButtonList.Add(enterKeyButton);
                // Ownership is assigned once, after every button is in the list, so a key added
                // after this call would not be included.
                SetKeyButtonOwner(keyButtonList);

                // 「あいう」の時は全体サイズのサイズを更新して縦座標をシフトする。
                _defaultSizeDictionary["SyllabaryHiragana"] = new Size(592, 317 + _topSpaceHeight);
                // The size stored just above comes from the unshifted layout: width 592 = 587
                // right edge + 5, and height 317 = row-6 bottom 312 + 5, plus _topSpaceHeight. The
                // indexer replaces any earlier entry under "SyllabaryHiragana". The vertical
                // offset runs last, on the same list that is then returned.
                OffsetKeyButtonLocationY(keyButtonList);
                // The returned list holds 67 buttons: close, five kana rows of 11, four group
                // switches, three cursor/tab keys and four function-column keys.
                return keyButtonList;
            }
            #endregion
        }
    }

}
