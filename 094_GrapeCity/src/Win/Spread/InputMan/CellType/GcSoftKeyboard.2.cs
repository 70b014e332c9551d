/*
 * Builds the twelve-key hiragana layout of the soft keyboard form. One method creates every
 * KeyButton of the layout, places each on a fixed grid and returns the top-level buttons as a
 * list. Each kana key and the punctuation key get child KeyButtons in their FlickButtons
 * collection, one per character reached from that key. SetKeyButtonOwner runs on each child
 * collection as soon as it is filled, and once more on the finished top-level list. The method
 * then stores the layout's default size in _defaultSizeDictionary under "TwelveButtonsHiragana"
 * and passes the list to OffsetKeyButtonLocationY, so the size comes from the coordinates as
 * written here. The form's fonts, _softKeyboardColors and _topSpaceHeight are read while the
 * buttons are built.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType
{
    internal partial class GcSoftKeyboard : System.ComponentModel.Component, System.ComponentModel.IExtenderProvider
    {
        internal partial class KeyboardForm : System.Windows.Forms.Form, GrapeCity.Win.Spread.InputMan.CellType.GcSoftKeyboard.ISupportAnimation, GrapeCity.Win.Spread.InputMan.CellType.GcSoftKeyboard.IAmbience
        {
            /// <summary>
            /// Returns a new list of 24 top-level buttons on every call, each a new KeyButton
            /// instance. The grid has four columns at X 5, 75, 145 and 215, which is a 65-pixel key
            /// plus a 5-pixel gap, so the step is 70. Rows are at Y 5, 57, 109, 161, 213 and 265,
            /// which is a 47-pixel key plus a 5-pixel gap, so the step is 52. Later rows write that
            /// Y as a sum such as 57 + 52 + 52. List order runs row by row, left to right, with the
            /// close button first.
            /// </summary>
            private System.Collections.Generic.List<KeyButton> CreateTwelveButtonsHiraganaKeyboard()
            {
                // Only keys that are drawn directly go into this list. Flick children go into
                // their parent's FlickButtons.Buttons, so they never appear in the returned list
                // or in the final SetKeyButtonOwner and OffsetKeyButtonLocationY calls.
                System.Collections.Generic.List<KeyButton> keyButtons = new System.Collections.Generic.List<KeyButton>();

                // The close button is the only key whose Y depends on _topSpaceHeight. Subtracting
                // that height puts it above the first key row by exactly that amount. For example,
                // with a _topSpaceHeight of 30 its top is at -25, 30 pixels above the left key at
                // Y 5. At X 250 and 30 pixels wide, its right edge is at 280, the same as the
                // right edge of the fourth column (215 + 65).
                KeyButton closeButton = new KeyButton();
                closeButton.Location = new System.Drawing.Point(250, 5 - _topSpaceHeight);
                closeButton.Size = new System.Drawing.Size(30, 20);
                closeButton.NormalBackColor = System.Drawing.Color.Black;
                // The hover color is set only on this button. The other keys keep whatever hover
                // color KeyButton gives them by default.
                closeButton.HoverBackColor = System.Drawing.Color.FromArgb(0x33, 0x33, 0x33);
                closeButton.Font = _closeButtonFont;
                closeButton.Name = "closeKeyButton";
                closeButton.Text = "\xE10A";
                // This VKCode is negative, like those of the width key (-1) and the comma key
                // (-2). These three values differ from each other, and none is used by a character
                // or navigation key in this layout.
                closeButton.VKCode = -3;
                // AutoChooseBorderColor is switched off here and BorderColor is set explicitly a
                // few lines down to the keyboard background color. The 2-pixel frame therefore
                // takes the same color as the area around the keys.
                closeButton.AutoChooseBorderColor = false;
                closeButton.BorderWidth = 2;
                // This is the only button in the layout that gets a StateChanged handler here. Any
                // reaction to the close key changing state goes through
                // CloseKeyButton_StateChanged.
                closeButton.StateChanged += CloseKeyButton_StateChanged;
                closeButton.BorderColor = _softKeyboardColors.KeyboardBackColor;
                keyButtons.Add(closeButton);

                // The first-row function keys use the darker background 0x1D1C21, while the kana
                // keys use 0x45444C. The left key can repeat, and its VKCode 37 equals the Windows
                // virtual-key code for the Left arrow.
                KeyButton leftButton = new KeyButton();
                leftButton.Location = new System.Drawing.Point(5, 5);
                leftButton.Size = new System.Drawing.Size(65, 47);
                leftButton.NormalBackColor = System.Drawing.Color.FromArgb(0x1D, 0x1C, 0x21);
                leftButton.Font = _repeatButtonFont;
                leftButton.Name = "leftKeyButton";
                leftButton.Text = "\xE085";
                leftButton.CanRepeat = true;
                leftButton.VKCode = 37;
                keyButtons.Add(leftButton);

                // The right key mirrors the left one one column over (X 75). VKCode 39 equals the
                // Windows virtual-key code for the Right arrow.
                KeyButton rightButton = new KeyButton();
                rightButton.Location = new System.Drawing.Point(75, 5);
                rightButton.Size = new System.Drawing.Size(65, 47);
                rightButton.NormalBackColor = System.Drawing.Color.FromArgb(0x1D, 0x1C, 0x21);
                rightButton.Font = _repeatButtonFont;
                rightButton.Name = "rightKeyButton";
                rightButton.Text = "\xE086";
                rightButton.CanRepeat = true;
                rightButton.VKCode = 39;
                keyButtons.Add(rightButton);

                // The tab key is in the third column and repeats like the arrow keys. VKCode 9
                // equals the Windows virtual-key code for Tab. Its Name is set to "tapKeyButton",
                // so any lookup by name has to use that exact string.
                KeyButton tabButton = new KeyButton();
                tabButton.Location = new System.Drawing.Point(145, 5);
                tabButton.Size = new System.Drawing.Size(65, 47);
                tabButton.NormalBackColor = System.Drawing.Color.FromArgb(0x1D, 0x1C, 0x21);
                tabButton.Name = "tapKeyButton";
                tabButton.Font = _repeatButtonFont;
                tabButton.Text = "Tab";
                tabButton.CanRepeat = true;
                tabButton.VKCode = 9;
                keyButtons.Add(tabButton);

                // The width key starts in the Toggled state and sets no Font, so it uses the
                // default font. It does not repeat, and it uses the negative VKCode -1 rather than
                // a key code.
                KeyButton widthKeyButton = new KeyButton();
                widthKeyButton.Location = new System.Drawing.Point(215, 5);
                widthKeyButton.Size = new System.Drawing.Size(65, 47);
                widthKeyButton.NormalBackColor = System.Drawing.Color.FromArgb(0x1D, 0x1C, 0x21);
                widthKeyButton.Name = "widthKeyButton";
                widthKeyButton.Text = "かな";
                widthKeyButton.State = KeyButtonState.Toggled;
                widthKeyButton.VKCode = -1;
                keyButtons.Add(widthKeyButton);

                // The first kana key starts the character code range. Kana and punctuation keys in
                // this layout use the codes 350 to 402, one per character, in the order the
                // characters are added. Each parent key has the same code as its first flick
                // child. For example, あ is 350 and お is 354, so the next group begins at 355.
                // Every kana key also sets HasSimilarSymbol.
                KeyButton normalKey1Button = new KeyButton();
                normalKey1Button.Location = new System.Drawing.Point(5, 57);
                normalKey1Button.Size = new System.Drawing.Size(65, 47);
                normalKey1Button.NormalBackColor = System.Drawing.Color.FromArgb(0x45, 0x44, 0x4C);
                normalKey1Button.Name = "KeyButton1";
                normalKey1Button.Text = "あ";
                normalKey1Button.VKCode = 350;
                normalKey1Button.HasSimilarSymbol = true;
                keyButtons.Add(normalKey1Button);
                // One flickButtons variable is reused for all groups. It is reassigned to the next
                // parent's FlickButtons before that group's children are added, so each Add goes
                // to the parent most recently created above it.
                FlickButtons flickButtons = normalKey1Button.FlickButtons;

                // Each flick child copies its parent's Location and Size and sets no
                // NormalBackColor, Font or HasSimilarSymbol. The first child of a group repeats
                // the parent's Text and VKCode, and the other children follow in ascending code
                // order.
                KeyButton flickKey11Button = new KeyButton();
                flickKey11Button.Location = new System.Drawing.Point(5, 57);
                flickKey11Button.Size = new System.Drawing.Size(65, 47);
                flickKey11Button.Name = "KeyButton11";
                flickKey11Button.Text = "あ";
                flickKey11Button.VKCode = 350;
                flickButtons.Buttons.Add(flickKey11Button);

                KeyButton flickKey12Button = new KeyButton();
                flickKey12Button.Location = new System.Drawing.Point(5, 57);
                flickKey12Button.Size = new System.Drawing.Size(65, 47);
                flickKey12Button.Name = "KeyButton12";
                flickKey12Button.Text = "い";
                flickKey12Button.VKCode = 351;
                flickButtons.Buttons.Add(flickKey12Button);

                KeyButton flickKey13Button = new KeyButton();
                flickKey13Button.Location = new System.Drawing.Point(5, 57);
                flickKey13Button.Size = new System.Drawing.Size(65, 47);
                flickKey13Button.Name = "KeyButton13";
                flickKey13Button.Text = "う";
                flickKey13Button.VKCode = 352;
                flickButtons.Buttons.Add(flickKey13Button);

                KeyButton flickKey14Button = new KeyButton();
                flickKey14Button.Location = new System.Drawing.Point(5, 57);
                flickKey14Button.Size = new System.Drawing.Size(65, 47);
                flickKey14Button.Name = "KeyButton14";
                flickKey14Button.Text = "え";
                flickKey14Button.VKCode = 353;
                flickButtons.Buttons.Add(flickKey14Button);

                KeyButton flickKey15Button = new KeyButton();
                flickKey15Button.Location = new System.Drawing.Point(5, 57);
                flickKey15Button.Size = new System.Drawing.Size(65, 47);
                flickKey15Button.Name = "KeyButton15";
                flickKey15Button.Text = "お";
                flickKey15Button.VKCode = 354;
                flickButtons.Buttons.Add(flickKey15Button);

                // This call has to come after the group's last Add so that every child in the
                // collection is included. Because the children are not in keyButtons, this call is
                // the only place they are passed to SetKeyButtonOwner.
                SetKeyButtonOwner(flickButtons.Buttons);

                // The second kana key occupies column two of row two. Its group covers か to こ with
                // codes 355 to 359, continuing directly from お at 354.
                KeyButton normalKey2Button = new KeyButton();
                normalKey2Button.Location = new System.Drawing.Point(75, 57);
                normalKey2Button.Size = new System.Drawing.Size(65, 47);
                normalKey2Button.NormalBackColor = System.Drawing.Color.FromArgb(0x45, 0x44, 0x4C);
                normalKey2Button.Name = "KeyButton2";
                normalKey2Button.Text = "か";
                normalKey2Button.VKCode = 355;
                normalKey2Button.HasSimilarSymbol = true;
                keyButtons.Add(normalKey2Button);
                flickButtons = normalKey2Button.FlickButtons;

                // Like every first child, this one repeats the parent's text and code (か, 355), so
                // both the parent and its first child carry code 355.
                KeyButton flickKey21Button = new KeyButton();
                flickKey21Button.Location = new System.Drawing.Point(75, 57);
                flickKey21Button.Size = new System.Drawing.Size(65, 47);
                flickKey21Button.Name = "KeyButton21";
                flickKey21Button.Text = "か";
                flickKey21Button.VKCode = 355;
                flickButtons.Buttons.Add(flickKey21Button);

                KeyButton flickKey22Button = new KeyButton();
                flickKey22Button.Location = new System.Drawing.Point(75, 57);
                flickKey22Button.Size = new System.Drawing.Size(65, 47);
                flickKey22Button.Name = "KeyButton22";
                flickKey22Button.Text = "き";
                flickKey22Button.VKCode = 356;
                flickButtons.Buttons.Add(flickKey22Button);

                KeyButton flickKey23Button = new KeyButton();
                flickKey23Button.Location = new System.Drawing.Point(75, 57);
                flickKey23Button.Size = new System.Drawing.Size(65, 47);
                flickKey23Button.Name = "KeyButton23";
                flickKey23Button.Text = "く";
                flickKey23Button.VKCode = 357;
                flickButtons.Buttons.Add(flickKey23Button);

                KeyButton flickKey24Button = new KeyButton();
                flickKey24Button.Location = new System.Drawing.Point(75, 57);
                flickKey24Button.Size = new System.Drawing.Size(65, 47);
                flickKey24Button.Name = "KeyButton24";
                flickKey24Button.Text = "け";
                flickKey24Button.VKCode = 358;
                flickButtons.Buttons.Add(flickKey24Button);

                KeyButton flickKey25Button = new KeyButton();
                flickKey25Button.Location = new System.Drawing.Point(75, 57);
                flickKey25Button.Size = new System.Drawing.Size(65, 47);
                flickKey25Button.Name = "KeyButton25";
                flickKey25Button.Text = "こ";
                flickKey25Button.VKCode = 359;
                flickButtons.Buttons.Add(flickKey25Button);

                SetKeyButtonOwner(flickButtons.Buttons);

                // The third kana key is in column three of row two. Its group covers さ to そ with
                // codes 360 to 364.
                KeyButton normalKey3Button = new KeyButton();
                normalKey3Button.Location = new System.Drawing.Point(145, 57);
                normalKey3Button.Size = new System.Drawing.Size(65, 47);
                normalKey3Button.NormalBackColor = System.Drawing.Color.FromArgb(0x45, 0x44, 0x4C);
                normalKey3Button.Name = "KeyButton3";
                normalKey3Button.Text = "さ";
                normalKey3Button.VKCode = 360;
                normalKey3Button.HasSimilarSymbol = true;
                keyButtons.Add(normalKey3Button);
                flickButtons = normalKey3Button.FlickButtons;

                KeyButton flickKey31Button = new KeyButton();
                flickKey31Button.Location = new System.Drawing.Point(145, 57);
                flickKey31Button.Size = new System.Drawing.Size(65, 47);
                flickKey31Button.Name = "KeyButton31";
                flickKey31Button.Text = "さ";
                flickKey31Button.VKCode = 360;
                flickButtons.Buttons.Add(flickKey31Button);

                KeyButton flickKey32Button = new KeyButton();
                flickKey32Button.Location = new System.Drawing.Point(145, 57);
                flickKey32Button.Size = new System.Drawing.Size(65, 47);
                flickKey32Button.Name = "KeyButton32";
                flickKey32Button.Text = "し";
                flickKey32Button.VKCode = 361;
                flickButtons.Buttons.Add(flickKey32Button);

                KeyButton flickKey33Button = new KeyButton();
                flickKey33Button.Location = new System.Drawing.Point(145, 57);
                flickKey33Button.Size = new System.Drawing.Size(65, 47);
                flickKey33Button.Name = "KeyButton33";
                flickKey33Button.Text = "す";
                flickKey33Button.VKCode = 362;
                flickButtons.Buttons.Add(flickKey33Button);

                KeyButton flickKey34Button = new KeyButton();
                flickKey34Button.Location = new System.Drawing.Point(145, 57);
                flickKey34Button.Size = new System.Drawing.Size(65, 47);
                flickKey34Button.Name = "KeyButton34";
                flickKey34Button.Text = "せ";
                flickKey34Button.VKCode = 363;
                flickButtons.Buttons.Add(flickKey34Button);

                KeyButton flickKey35Button = new KeyButton();
                flickKey35Button.Location = new System.Drawing.Point(145, 57);
                flickKey35Button.Size = new System.Drawing.Size(65, 47);
                flickKey35Button.Name = "KeyButton35";
                flickKey35Button.Text = "そ";
                flickKey35Button.VKCode = 364;
                flickButtons.Buttons.Add(flickKey35Button);

                // This closes the さ group before flickButtons is reassigned. Any child added after
                // the reassignment would land in a different parent's collection.
                SetKeyButtonOwner(flickButtons.Buttons);

                // Backspace fills the fourth column of row two, the slot the width key has in row
                // one. It repeats, uses _repeatButtonFont, and its VKCode 8 equals the Windows
                // virtual-key code for Backspace.
                KeyButton backspaceButton = new KeyButton();
                backspaceButton.Location = new System.Drawing.Point(215, 57);
                backspaceButton.Size = new System.Drawing.Size(65, 47);
                backspaceButton.NormalBackColor = System.Drawing.Color.FromArgb(0x1D, 0x1C, 0x21);
                backspaceButton.Name = "backspaceKeyButton";
                backspaceButton.Font = _repeatButtonFont;
                backspaceButton.Text = "\xE083";
                backspaceButton.CanRepeat = true;
                backspaceButton.VKCode = 8;
                keyButtons.Add(backspaceButton);

                // Row three starts at Y 109 (57 + 52). The た group covers た to と with codes 365 to
                // 369. In this button the NormalBackColor assignment comes before Size, but the
                // resulting values are the same as in the other kana keys.
                KeyButton normalKey4Button = new KeyButton();
                normalKey4Button.Location = new System.Drawing.Point(5, 57 + 52);
                normalKey4Button.NormalBackColor = System.Drawing.Color.FromArgb(0x45, 0x44, 0x4C);
                normalKey4Button.Size = new System.Drawing.Size(65, 47);
                normalKey4Button.Name = "KeyButton4";
                normalKey4Button.Text = "た";
                normalKey4Button.VKCode = 365;
                normalKey4Button.HasSimilarSymbol = true;
                keyButtons.Add(normalKey4Button);
                flickButtons = normalKey4Button.FlickButtons;

                KeyButton flickKey41Button = new KeyButton();
                flickKey41Button.Location = new System.Drawing.Point(5, 57 + 52);
                flickKey41Button.Size = new System.Drawing.Size(65, 47);
                flickKey41Button.Name = "KeyButton41";
                flickKey41Button.Text = "た";
                flickKey41Button.VKCode = 365;
                flickButtons.Buttons.Add(flickKey41Button);

                KeyButton flickKey42Button = new KeyButton();
                flickKey42Button.Location = new System.Drawing.Point(5, 57 + 52);
                flickKey42Button.Size = new System.Drawing.Size(65, 47);
                flickKey42Button.Name = "KeyButton42";
                flickKey42Button.Text = "ち";
                flickKey42Button.VKCode = 366;
                flickButtons.Buttons.Add(flickKey42Button);

                KeyButton flickKey43Button = new KeyButton();
                flickKey43Button.Location = new System.Drawing.Point(5, 57 + 52);
                flickKey43Button.Size = new System.Drawing.Size(65, 47);
                flickKey43Button.Name = "KeyButton43";
                flickKey43Button.Text = "つ";
                flickKey43Button.VKCode = 367;
                flickButtons.Buttons.Add(flickKey43Button);

                KeyButton flickKey44Button = new KeyButton();
                flickKey44Button.Location = new System.Drawing.Point(5, 57 + 52);
                flickKey44Button.Size = new System.Drawing.Size(65, 47);
                flickKey44Button.Name = "KeyButton44";
                flickKey44Button.Text = "て";
                flickKey44Button.VKCode = 368;
                flickButtons.Buttons.Add(flickKey44Button);

                KeyButton flickKey45Button = new KeyButton();
                flickKey45Button.Location = new System.Drawing.Point(5, 57 + 52);
                flickKey45Button.Size = new System.Drawing.Size(65, 47);
                flickKey45Button.Name = "KeyButton45";
                flickKey45Button.Text = "と";
                flickKey45Button.VKCode = 369;
                flickButtons.Buttons.Add(flickKey45Button);

                SetKeyButtonOwner(flickButtons.Buttons);

                // The な group sits in column two of row three and covers な to の with codes 370 to
                // 374.
                KeyButton normalKey5Button = new KeyButton();
                normalKey5Button.Location = new System.Drawing.Point(75, 57 + 52);
                normalKey5Button.NormalBackColor = System.Drawing.Color.FromArgb(0x45, 0x44, 0x4C);
                normalKey5Button.Size = new System.Drawing.Size(65, 47);
                normalKey5Button.Name = "KeyButton5";
                normalKey5Button.Text = "な";
                normalKey5Button.VKCode = 370;
                normalKey5Button.HasSimilarSymbol = true;
                keyButtons.Add(normalKey5Button);
                flickButtons = normalKey5Button.FlickButtons;

                KeyButton flickKey51Button = new KeyButton();
                flickKey51Button.Location = new System.Drawing.Point(75, 57 + 52);
                flickKey51Button.Size = new System.Drawing.Size(65, 47);
                flickKey51Button.Name = "KeyButton51";
                flickKey51Button.Text = "な";
                flickKey51Button.VKCode = 370;
                flickButtons.Buttons.Add(flickKey51Button);

                KeyButton flickKey52Button = new KeyButton();
                flickKey52Button.Location = new System.Drawing.Point(75, 57 + 52);
                flickKey52Button.Size = new System.Drawing.Size(65, 47);
                flickKey52Button.Name = "KeyButton52";
                flickKey52Button.Text = "に";
                flickKey52Button.VKCode = 371;
                flickButtons.Buttons.Add(flickKey52Button);

                KeyButton flickKey53Button = new KeyButton();
                flickKey53Button.Location = new System.Drawing.Point(75, 57 + 52);
                flickKey53Button.Size = new System.Drawing.Size(65, 47);
                flickKey53Button.Name = "KeyButton53";
                flickKey53Button.Text = "ぬ";
                flickKey53Button.VKCode = 372;
                flickButtons.Buttons.Add(flickKey53Button);

                KeyButton flickKey54Button = new KeyButton();
                flickKey54Button.Location = new System.Drawing.Point(75, 57 + 52);
                flickKey54Button.Size = new System.Drawing.Size(65, 47);
                flickKey54Button.Name = "KeyButton54";
                flickKey54Button.Text = "ね";
                flickKey54Button.VKCode = 373;
                flickButtons.Buttons.Add(flickKey54Button);

                KeyButton flickKey55Button = new KeyButton();
                flickKey55Button.Location = new System.Drawing.Point(75, 57 + 52);
                flickKey55Button.Size = new System.Drawing.Size(65, 47);
                flickKey55Button.Name = "KeyButton55";
                flickKey55Button.Text = "の";
                flickKey55Button.VKCode = 374;
                flickButtons.Buttons.Add(flickKey55Button);

                SetKeyButtonOwner(flickButtons.Buttons);

                // The は group sits in column three of row three and covers は to ほ with codes 375
                // to 379.
                KeyButton normalKey6Button = new KeyButton();
                normalKey6Button.Location = new System.Drawing.Point(145, 57 + 52);
                normalKey6Button.NormalBackColor = System.Drawing.Color.FromArgb(0x45, 0x44, 0x4C);
                normalKey6Button.Size = new System.Drawing.Size(65, 47);
                normalKey6Button.Name = "KeyButton6";
                normalKey6Button.Text = "は";
                normalKey6Button.VKCode = 375;
                normalKey6Button.HasSimilarSymbol = true;
                keyButtons.Add(normalKey6Button);
                flickButtons = normalKey6Button.FlickButtons;

                KeyButton flickKey61Button = new KeyButton();
                flickKey61Button.Location = new System.Drawing.Point(145, 57 + 52);
                flickKey61Button.Size = new System.Drawing.Size(65, 47);
                flickKey61Button.Name = "KeyButton61";
                flickKey61Button.Text = "は";
                flickKey61Button.VKCode = 375;
                flickButtons.Buttons.Add(flickKey61Button);

                KeyButton flickKey62Button = new KeyButton();
                flickKey62Button.Location = new System.Drawing.Point(145, 57 + 52);
                flickKey62Button.Size = new System.Drawing.Size(65, 47);
                flickKey62Button.Name = "KeyButton62";
                flickKey62Button.Text = "ひ";
                flickKey62Button.VKCode = 376;
                flickButtons.Buttons.Add(flickKey62Button);

                KeyButton flickKey63Button = new KeyButton();
                flickKey63Button.Location = new System.Drawing.Point(145, 57 + 52);
                flickKey63Button.Size = new System.Drawing.Size(65, 47);
                flickKey63Button.Name = "KeyButton63";
                flickKey63Button.Text = "ふ";
                flickKey63Button.VKCode = 377;
                flickButtons.Buttons.Add(flickKey63Button);

                KeyButton flickKey64Button = new KeyButton();
                flickKey64Button.Location = new System.Drawing.Point(145, 57 + 52);
                flickKey64Button.Size = new System.Drawing.Size(65, 47);
                flickKey64Button.Name = "KeyButton64";
                flickKey64Button.Text = "へ";
                flickKey64Button.VKCode = 378;
                flickButtons.Buttons.Add(flickKey64Button);

                KeyButton flickKey65Button = new KeyButton();
                flickKey65Button.Location = new System.Drawing.Point(145, 57 + 52);
                flickKey65Button.Size = new System.Drawing.Size(65, 47);
                flickKey65Button.Name = "KeyButton65";
                flickKey65Button.Text = "ほ";
                flickKey65Button.VKCode = 379;
                flickButtons.Buttons.Add(flickKey65Button);

                SetKeyButtonOwner(flickButtons.Buttons);

                // Space and enter share the fourth column across rows three to five, each 73
                // pixels high with a 5-pixel gap between them. Space runs from Y 109 to 182 and
                // enter from 187 to 260, which is also the bottom of row five (213 + 47). The
                // total is 73 + 5 + 73 = 151 = 3 × 47 + 2 × 5. Space repeats, uses
                // _spaceButtonFont, and its VKCode 32 equals the Windows virtual-key code for
                // Space.
                KeyButton spaceButton = new KeyButton();
                spaceButton.Location = new System.Drawing.Point(215, 57 + 52);
                spaceButton.Size = new System.Drawing.Size(65, 73);
                spaceButton.NormalBackColor = System.Drawing.Color.FromArgb(0x1D, 0x1C, 0x21);
                spaceButton.Name = "spaceKeyButton";
                spaceButton.Font = _spaceButtonFont;
                spaceButton.Text = "⎵";
                spaceButton.CanRepeat = true;
                spaceButton.VKCode = 32;
                keyButtons.Add(spaceButton);

                // Row four starts at Y 161. The ま group covers ま to も with codes 380 to 384.
                KeyButton normalKey7Button = new KeyButton();
                normalKey7Button.Location = new System.Drawing.Point(5, 57 + 52 + 52);
                normalKey7Button.NormalBackColor = System.Drawing.Color.FromArgb(0x45, 0x44, 0x4C);
                normalKey7Button.Size = new System.Drawing.Size(65, 47);
                normalKey7Button.Name = "KeyButton7";
                normalKey7Button.Text = "ま";
                normalKey7Button.VKCode = 380;
                normalKey7Button.HasSimilarSymbol = true;
                keyButtons.Add(normalKey7Button);
                flickButtons = normalKey7Button.FlickButtons;

                KeyButton flickKey71Button = new KeyButton();
                flickKey71Button.Location = new System.Drawing.Point(5, 57 + 52 + 52);
                flickKey71Button.Size = new System.Drawing.Size(65, 47);
                flickKey71Button.Name = "KeyButton71";
                flickKey71Button.Text = "ま";
                flickKey71Button.VKCode = 380;
                flickButtons.Buttons.Add(flickKey71Button);

                KeyButton flickKey72Button = new KeyButton();
                flickKey72Button.Location = new System.Drawing.Point(5, 57 + 52 + 52);
                flickKey72Button.Size = new System.Drawing.Size(65, 47);
                flickKey72Button.Name = "KeyButton72";
                flickKey72Button.Text = "み";
                flickKey72Button.VKCode = 381;
                flickButtons.Buttons.Add(flickKey72Button);

                KeyButton flickKey73Button = new KeyButton();
                flickKey73Button.Location = new System.Drawing.Point(5, 57 + 52 + 52);
                flickKey73Button.Size = new System.Drawing.Size(65, 47);
                flickKey73Button.Name = "KeyButton73";
                flickKey73Button.Text = "む";
                flickKey73Button.VKCode = 382;
                flickButtons.Buttons.Add(flickKey73Button);

                KeyButton flickKey74Button = new KeyButton();
                flickKey74Button.Location = new System.Drawing.Point(5, 57 + 52 + 52);
                flickKey74Button.Size = new System.Drawing.Size(65, 47);
                flickKey74Button.Name = "KeyButton74";
                flickKey74Button.Text = "め";
                flickKey74Button.VKCode = 383;
                flickButtons.Buttons.Add(flickKey74Button);

                KeyButton flickKey75Button = new KeyButton();
                flickKey75Button.Location = new System.Drawing.Point(5, 57 + 52 + 52);
                flickKey75Button.Size = new System.Drawing.Size(65, 47);
                flickKey75Button.Name = "KeyButton75";
                flickKey75Button.Text = "も";
                flickKey75Button.VKCode = 384;
                flickButtons.Buttons.Add(flickKey75Button);

                SetKeyButtonOwner(flickButtons.Buttons);

                // The や group has five children like the full groups, but two of them are the
                // parentheses. The order is や, (, ゆ, ), よ, with codes 385 to 389 assigned in that
                // order, so the kana ゆ and よ get 387 and 389.
                KeyButton normalKey8Button = new KeyButton();
                normalKey8Button.Location = new System.Drawing.Point(75, 57 + 52 + 52);
                normalKey8Button.Size = new System.Drawing.Size(65, 47);
                normalKey8Button.NormalBackColor = System.Drawing.Color.FromArgb(0x45, 0x44, 0x4C);
                normalKey8Button.Name = "KeyButton8";
                normalKey8Button.Text = "や";
                normalKey8Button.VKCode = 385;
                normalKey8Button.HasSimilarSymbol = true;
                keyButtons.Add(normalKey8Button);
                flickButtons = normalKey8Button.FlickButtons;

                KeyButton flickKey81Button = new KeyButton();
                flickKey81Button.Location = new System.Drawing.Point(75, 57 + 52 + 52);
                flickKey81Button.Size = new System.Drawing.Size(65, 47);
                flickKey81Button.Name = "KeyButton81";
                flickKey81Button.Text = "や";
                flickKey81Button.VKCode = 385;
                flickButtons.Buttons.Add(flickKey81Button);

                // The bracket children are named KeyButton82 and KeyButton84, keeping the same
                // numbering as the kana children of this group even though their variable names
                // differ.
                KeyButton flickKeyLeftBracketButton = new KeyButton();
                flickKeyLeftBracketButton.Location = new System.Drawing.Point(75, 57 + 52 + 52);
                flickKeyLeftBracketButton.Size = new System.Drawing.Size(65, 47);
                flickKeyLeftBracketButton.Name = "KeyButton82";
                flickKeyLeftBracketButton.Text = "(";
                flickKeyLeftBracketButton.VKCode = 386;
                flickButtons.Buttons.Add(flickKeyLeftBracketButton);

                KeyButton flickKey83Button = new KeyButton();
                flickKey83Button.Location = new System.Drawing.Point(75, 57 + 52 + 52);
                flickKey83Button.Size = new System.Drawing.Size(65, 47);
                flickKey83Button.Name = "KeyButton83";
                flickKey83Button.Text = "ゆ";
                flickKey83Button.VKCode = 387;
                flickButtons.Buttons.Add(flickKey83Button);

                KeyButton flickKeyRightBracketButton = new KeyButton();
                flickKeyRightBracketButton.Location = new System.Drawing.Point(75, 57 + 52 + 52);
                flickKeyRightBracketButton.Size = new System.Drawing.Size(65, 47);
                flickKeyRightBracketButton.Name = "KeyButton84";
                flickKeyRightBracketButton.Text = ")";
                flickKeyRightBracketButton.VKCode = 388;
                flickButtons.Buttons.Add(flickKeyRightBracketButton);

                KeyButton flickKey85Button = new KeyButton();
                flickKey85Button.Location = new System.Drawing.Point(75, 57 + 52 + 52);
                flickKey85Button.Size = new System.Drawing.Size(65, 47);
                flickKey85Button.Name = "KeyButton85";
                flickKey85Button.Text = "よ";
                flickKey85Button.VKCode = 389;
                flickButtons.Buttons.Add(flickKey85Button);

                SetKeyButtonOwner(flickButtons.Buttons);

                // The ら group sits in column three of row four and covers ら to ろ with codes 390 to
                // 394.
                KeyButton normalKey9Button = new KeyButton();
                normalKey9Button.Location = new System.Drawing.Point(145, 57 + 52 + 52);
                normalKey9Button.NormalBackColor = System.Drawing.Color.FromArgb(0x45, 0x44, 0x4C);
                normalKey9Button.Size = new System.Drawing.Size(65, 47);
                normalKey9Button.Name = "KeyButton9";
                normalKey9Button.Text = "ら";
                normalKey9Button.VKCode = 390;
                normalKey9Button.HasSimilarSymbol = true;
                keyButtons.Add(normalKey9Button);
                flickButtons = normalKey9Button.FlickButtons;

                KeyButton flickKey91Button = new KeyButton();
                flickKey91Button.Location = new System.Drawing.Point(145, 57 + 52 + 52);
                flickKey91Button.Size = new System.Drawing.Size(65, 47);
                flickKey91Button.Name = "KeyButton91";
                flickKey91Button.Text = "ら";
                flickKey91Button.VKCode = 390;
                flickButtons.Buttons.Add(flickKey91Button);

                KeyButton flickKey92Button = new KeyButton();
                flickKey92Button.Location = new System.Drawing.Point(145, 57 + 52 + 52);
                flickKey92Button.Size = new System.Drawing.Size(65, 47);
                flickKey92Button.Name = "KeyButton92";
                flickKey92Button.Text = "り";
                flickKey92Button.VKCode = 391;
                flickButtons.Buttons.Add(flickKey92Button);

                KeyButton flickKey93Button = new KeyButton();
                flickKey93Button.Location = new System.Drawing.Point(145, 57 + 52 + 52);
                flickKey93Button.Size = new System.Drawing.Size(65, 47);
                flickKey93Button.Name = "KeyButton93";
                flickKey93Button.Text = "る";
                flickKey93Button.VKCode = 392;
                flickButtons.Buttons.Add(flickKey93Button);

                KeyButton flickKey94Button = new KeyButton();
                flickKey94Button.Location = new System.Drawing.Point(145, 57 + 52 + 52);
                flickKey94Button.Size = new System.Drawing.Size(65, 47);
                flickKey94Button.Name = "KeyButton94";
                flickKey94Button.Text = "れ";
                flickKey94Button.VKCode = 393;
                flickButtons.Buttons.Add(flickKey94Button);

                KeyButton flickKey95Button = new KeyButton();
                flickKey95Button.Location = new System.Drawing.Point(145, 57 + 52 + 52);
                flickKey95Button.Size = new System.Drawing.Size(65, 47);
                flickKey95Button.Name = "KeyButton95";
                flickKey95Button.Text = "ろ";
                flickKey95Button.VKCode = 394;
                flickButtons.Buttons.Add(flickKey95Button);

                SetKeyButtonOwner(flickButtons.Buttons);

                // Enter starts at Y 187, which is 161 + 26, half a row step below row four. This
                // places it directly under the space key with the usual 5-pixel gap. It repeats,
                // uses _repeatButtonFont, and its VKCode 13 equals the Windows virtual-key code
                // for Enter.
                KeyButton enterButton = new KeyButton();
                enterButton.Location = new System.Drawing.Point(215, 57 + 52 + 52 + 26);
                enterButton.Size = new System.Drawing.Size(65, 73);
                enterButton.NormalBackColor = System.Drawing.Color.FromArgb(0x1D, 0x1C, 0x21);
                enterButton.Name = "enterKeyButton";
                enterButton.Font = _repeatButtonFont;
                enterButton.Text = "\xE092";
                enterButton.CanRepeat = true;
                enterButton.VKCode = 13;
                keyButtons.Add(enterButton);

                // The comma key starts in row five (Y 213) in the Disable state. Its
                // NormalBackColor is copied from its own DisableBackColor, so both colors match.
                // It uses the negative VKCode -2 and gets no flick children.
                KeyButton commaButton = new KeyButton();
                commaButton.Location = new System.Drawing.Point(5, 57 + 52 + 52 + 52);
                commaButton.Size = new System.Drawing.Size(65, 47);
                commaButton.Name = "commaKeyButton";
                commaButton.Text = "小ﾞﾟ";
                commaButton.VKCode = -2;
                commaButton.State = KeyButtonState.Disable;
                commaButton.NormalBackColor = commaButton.DisableBackColor;
                keyButtons.Add(commaButton);

                // The わ key's group has only four children, わ, を, ん and ー, with codes 395 to 398.
                // Its parent text "わー" differs from its first child's text "わ", although both use
                // code 395.
                KeyButton normalKey0Button = new KeyButton();
                normalKey0Button.Location = new System.Drawing.Point(75, 57 + 52 + 52 + 52);
                normalKey0Button.Size = new System.Drawing.Size(65, 47);
                normalKey0Button.NormalBackColor = System.Drawing.Color.FromArgb(0x45, 0x44, 0x4C);
                normalKey0Button.Name = "KeyButton0";
                normalKey0Button.Text = "わー";
                normalKey0Button.VKCode = 395;
                normalKey0Button.HasSimilarSymbol = true;
                keyButtons.Add(normalKey0Button);
                flickButtons = normalKey0Button.FlickButtons;

                KeyButton flickKey01Button = new KeyButton();
                flickKey01Button.Location = new System.Drawing.Point(75, 57 + 52 + 52 + 52);
                flickKey01Button.Size = new System.Drawing.Size(65, 47);
                flickKey01Button.Name = "KeyButton01";
                flickKey01Button.Text = "わ";
                flickKey01Button.VKCode = 395;
                flickButtons.Buttons.Add(flickKey01Button);

                KeyButton flickKey02Button = new KeyButton();
                flickKey02Button.Location = new System.Drawing.Point(75, 57 + 52 + 52 + 52);
                flickKey02Button.Size = new System.Drawing.Size(65, 47);
                flickKey02Button.Name = "KeyButton02";
                flickKey02Button.Text = "を";
                flickKey02Button.VKCode = 396;
                flickButtons.Buttons.Add(flickKey02Button);

                KeyButton flickKey03Button = new KeyButton();
                flickKey03Button.Location = new System.Drawing.Point(75, 57 + 52 + 52 + 52);
                flickKey03Button.Size = new System.Drawing.Size(65, 47);
                flickKey03Button.Name = "KeyButton03";
                flickKey03Button.Text = "ん";
                flickKey03Button.VKCode = 397;
                flickButtons.Buttons.Add(flickKey03Button);

                KeyButton flickKey04Button = new KeyButton();
                flickKey04Button.Location = new System.Drawing.Point(75, 57 + 52 + 52 + 52);
                flickKey04Button.Size = new System.Drawing.Size(65, 47);
                flickKey04Button.Name = "KeyButton04";
                flickKey04Button.Text = "ー";
                flickKey04Button.VKCode = 398;
                flickButtons.Buttons.Add(flickKey04Button);

                SetKeyButtonOwner(flickButtons.Buttons);

                // The period key also copies DisableBackColor into NormalBackColor, but unlike the
                // comma key it does not set its State. It has no HasSimilarSymbol and no explicit
                // Font. Its own code, 399, is shared with its first child, the same as for the
                // kana keys.
                KeyButton periodButton = new KeyButton();
                periodButton.Location = new System.Drawing.Point(145, 57 + 52 + 52 + 52);
                periodButton.Size = new System.Drawing.Size(65, 47);
                periodButton.Name = "periodKeyButton";
                periodButton.Text = "､｡?!";
                periodButton.VKCode = 399;
                periodButton.NormalBackColor = periodButton.DisableBackColor;
                keyButtons.Add(periodButton);
                flickButtons = periodButton.FlickButtons;

                // The four punctuation children use codes 399 to 402 in the order 、, 。, ？, ！. This
                // closes the character code range that began at 350.
                KeyButton flickKeyPeriod1Button = new KeyButton();
                flickKeyPeriod1Button.Location = new System.Drawing.Point(145, 57 + 52 + 52 + 52);
                flickKeyPeriod1Button.Size = new System.Drawing.Size(65, 47);
                flickKeyPeriod1Button.Name = "periodKeyButton1";
                flickKeyPeriod1Button.Text = "、";
                flickKeyPeriod1Button.VKCode = 399;
                flickButtons.Buttons.Add(flickKeyPeriod1Button);

                KeyButton flickKeyPeriod2Button = new KeyButton();
                flickKeyPeriod2Button.Location = new System.Drawing.Point(145, 57 + 52 + 52 + 52);
                flickKeyPeriod2Button.Size = new System.Drawing.Size(65, 47);
                flickKeyPeriod2Button.Name = "periodKeyButton2";
                flickKeyPeriod2Button.Text = "。";
                flickKeyPeriod2Button.VKCode = 400;
                flickButtons.Buttons.Add(flickKeyPeriod2Button);

                KeyButton flickKeyPeriod3Button = new KeyButton();
                flickKeyPeriod3Button.Location = new System.Drawing.Point(145, 57 + 52 + 52 + 52);
                flickKeyPeriod3Button.Size = new System.Drawing.Size(65, 47);
                flickKeyPeriod3Button.Name = "periodKeyButton3";
                flickKeyPeriod3Button.Text = "？";
                flickKeyPeriod3Button.VKCode = 401;
                flickButtons.Buttons.Add(flickKeyPeriod3Button);

                KeyButton flickKeyPeriod4Button = new KeyButton();
                flickKeyPeriod4Button.Location = new System.Drawing.Point(145, 57 + 52 + 52 + 52);
                flickKeyPeriod4Button.Size = new System.Drawing.Size(65, 47);
                flickKeyPeriod4Button.Name = "periodKeyButton4";
                flickKeyPeriod4Button.Text = "！";
                flickKeyPeriod4Button.VKCode = 402;
                flickButtons.Buttons.Add(flickKeyPeriod4Button);

                SetKeyButtonOwner(flickButtons.Buttons);

                // The bottom row is at Y 265 (57 + 4 × 52). Its four keys set no VKCode, CanRepeat
                // or Font, so those stay at KeyButton's defaults. Their Names are plain words
                // rather than the "…KeyButton" pattern used above.
                KeyButton numericButton = new KeyButton();
                numericButton.Location = new System.Drawing.Point(5, 57 + 52 + 52 + 52 + 52);
                numericButton.Size = new System.Drawing.Size(65, 47);
                numericButton.NormalBackColor = System.Drawing.Color.FromArgb(0x1D, 0x1C, 0x21);
                numericButton.Name = "Numeric";
                numericButton.Text = "123";
                keyButtons.Add(numericButton);

                KeyButton symbolCommandButton = new KeyButton();
                symbolCommandButton.Location = new System.Drawing.Point(75, 57 + 52 + 52 + 52 + 52);
                symbolCommandButton.Size = new System.Drawing.Size(65, 47);
                symbolCommandButton.NormalBackColor = System.Drawing.Color.FromArgb(0x1D, 0x1C, 0x21);
                symbolCommandButton.Name = "Symbol";
                symbolCommandButton.Text = "記号";
                keyButtons.Add(symbolCommandButton);

                KeyButton alphabetButton = new KeyButton();
                alphabetButton.Location = new System.Drawing.Point(145, 57 + 52 + 52 + 52 + 52);
                alphabetButton.Size = new System.Drawing.Size(65, 47);
                alphabetButton.NormalBackColor = System.Drawing.Color.FromArgb(0x1D, 0x1C, 0x21);
                alphabetButton.Name = "Alphabet";
                alphabetButton.Text = "ABC";
                keyButtons.Add(alphabetButton);

                // This button's Name "TwelveButtonsHiragana" is the same string used as the
                // dictionary key for this layout's default size a few lines below.
                KeyButton twelveButton = new KeyButton();
                twelveButton.Location = new System.Drawing.Point(215, 57 + 52 + 52 + 52 + 52);
                twelveButton.Size = new System.Drawing.Size(65, 47);
                twelveButton.NormalBackColor = System.Drawing.Color.FromArgb(0x1D, 0x1C, 0x21);
                twelveButton.Name = "TwelveButtonsHiragana";
                twelveButton.Text = "あいう";
                keyButtons.Add(twelveButton);

                // This runs once the list holds all 24 top-level buttons, so every parent is
                // included. The children already went through their own calls after each group was
                // filled.
                SetKeyButtonOwner(keyButtons);
                // Width 285 is the fourth column's right edge (215 + 65) plus a 5-pixel margin.
                // Height is the six row steps 57 + 5 × 52 = 317, which is the bottom row's top 265
                // plus 47 plus a 5-pixel margin, plus _topSpaceHeight. For example, a
                // _topSpaceHeight of 30 gives 285 × 347. Each call overwrites any size stored
                // earlier under this key.
                _defaultSizeDictionary["TwelveButtonsHiragana"] = new System.Drawing.Size(285, 57 + 52 + 52 + 52 + 52 + 52 + _topSpaceHeight);
                // The size is stored before this call, so the Y pass does not affect the recorded
                // size. Only the top-level list is passed here; the flick children are not in it.
                OffsetKeyButtonLocationY(keyButtons);
                return keyButtons;
            }
        }
    }
}
