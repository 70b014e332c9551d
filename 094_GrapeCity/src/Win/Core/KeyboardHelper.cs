/*
 * Simulates keyboard input into the window that holds keyboard focus, and reads the Japanese IME
 * composition around the caret. RaiseKeyboardEvent routes a key code one of three ways. Codes
 * 1–254 become a plain press and release. Codes found in VirtualKeys.JapaneseSymbolTable become a
 * JapaneseSymbol sequence. Any other code is turned into a SendKeys string by SendSymbolDefined,
 * which hands some symbols to helpers that send virtual keys, or that switch Kana lock or IME mode
 * around the send. The similar-symbol and small-symbol pairs read the character before the
 * composition caret, erase it with Backspace and send a replacement chosen by the Kana lock state.
 * Focus is looked up again on every call, and no state is kept between calls.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;

namespace GrapeCity.Win.Core
{
    /// <summary>
    /// 键盘操作帮助类
    /// </summary>
    internal class KeyboardHelper
    {
        /// <summary>
        /// 指示控件或其所属的窗口线程当前是否拥有输入焦点
        /// </summary>
        /// <param name="form">Form</param>
        public static bool FormInKeyboardFocusProcess(Form form)
        {
            int formThreadId = 0;
            int ownerThreadId = 0;

            // Both windows are resolved to the id that GetWindowThreadProcessId writes through its
            // ref argument; the two ids are then compared.
            UnsafeNativeMethods.GetWindowThreadProcessId(form.Handle, ref formThreadId);
            UnsafeNativeMethods.GetWindowThreadProcessId(GetKeyboardFoucsHandle(), ref ownerThreadId);

            // A zero from either lookup, such as when no window has focus, gives false even if
            // both ids are zero.
            return formThreadId != 0 && ownerThreadId != 0 && formThreadId == ownerThreadId;
        }

        /// <summary>
        /// 获取键盘焦点控件所在的Screen
        /// </summary>
        public static Screen GetScreenKeyboardFoucsControlIn()
        {
            var control = GetKeyboardFoucsControl();
            // InvokeRequired means the control belongs to another thread; PointToScreen is not
            // called on it, and the primary screen is returned instead.
            if (control == null || control.InvokeRequired)
            {
                return Screen.PrimaryScreen;
            }

            foreach (Screen screen in Screen.AllScreens)
            {
                // Only the control's top-left corner is tested, so a control spanning two monitors
                // counts as being on the screen that holds that corner.
                var controlStart = control.PointToScreen(Point.Empty);
                if (screen.Bounds.Contains(controlStart))
                {
                    return screen;
                }
            }

            return Screen.PrimaryScreen;
        }

        /// <summary>
        /// 获取键盘焦点句柄
        /// </summary>
        public static IntPtr GetKeyboardFoucsHandle()
        {
            IntPtr foregroundWindow = UnsafeNativeMethods.GetForegroundWindow();
            GrapeCity.Framework.Spread.InputMan.CellType.Platform.NativeMethods.GUITHREADINFO guiInfo = new GrapeCity.Framework.Spread.InputMan.CellType.Platform.NativeMethods.GUITHREADINFO();
            // GetGUIThreadInfo requires cbSize to be set to the structure size before the call.
            guiInfo.cbSize = Marshal.SizeOf(guiInfo);
            // Thread id 0 asks for the foreground thread, so the result is the focus window of the
            // foreground application, which need not be in this process.
            var ret = UnsafeNativeMethods.GetGUIThreadInfo(0, ref guiInfo);
            if (ret == false) return IntPtr.Zero;
            return guiInfo.hwndFocus;
        }

        /// <summary>
        /// 获取键盘焦点的控件
        /// </summary>
        public static Control GetKeyboardFoucsControl()
        {
            IntPtr controlHandle = GetKeyboardFoucsHandle();
            if (controlHandle == IntPtr.Zero) return null;
            // FromHandle matches only a control's own handle; FromChildHandle also finds the
            // control that owns a native child window, such as the inner edit of a composite
            // control.
            Control keyboardFoucsControl = Control.FromHandle(controlHandle);
            if (keyboardFoucsControl == null)
            {
                keyboardFoucsControl = Control.FromChildHandle(controlHandle);
            }
            return keyboardFoucsControl;
        }

        /// <summary>
        /// 通过按键模拟键盘操作
        /// </summary>
        /// <param name="key">按键码</param>
        /// <param name="mode">输入法模式</param>
        public static void RaiseKeyboardEvent(int key, ImeMode mode)
        {
            // The code must fit in a byte for keybd_event; for example 65 is pressed and released
            // directly, while 0, negative codes and 255 or above fall through to the symbol
            // lookups.
            if (key > 0 && key < 255)
            {
                //如果按键码数值在byte内，那么直接进行处理。
                RaiseKeyEvent((byte)key);
                return;
            }

            if(VirtualKeys.JapaneseSymbolTable.ContainsKey(key))
            {
                //如果是日语符号
                SendJapaneseSymbol(key);
                return;
            }

            //如果是其他符号情况，需要特殊处理下。
            SendSymbolDefined(key, mode);
            return;
        }

        public static string GetCompositionString()
        {
            Control edit = GetKeyboardFoucsControl();
            if (edit == null) return "";
            IntPtr imc = UnsafeNativeMethods.ImmGetContext(edit.Handle);
            // A first call with a null buffer asks for the composition size, which is treated as
            // bytes and halved to get a character count; for example 6 gives a 3-character buffer,
            // which the second call fills.
            int compStrLength = UnsafeNativeMethods.ImmGetCompositionString(imc, UnsafeNativeMethods.GCS_COMPSTR, null, 0);
            string compString = new string('\0', compStrLength / 2);
            UnsafeNativeMethods.ImmGetCompositionString(imc, UnsafeNativeMethods.GCS_COMPSTR, compString, compStrLength);
            return compString;
        }

        public static int GetCompositionStringCursorPos()
        {
            Control edit = GetKeyboardFoucsControl();
            if (edit == null) return 0;
            IntPtr imc = UnsafeNativeMethods.ImmGetContext(edit.Handle);
            return UnsafeNativeMethods.ImmGetCompositionString(imc, UnsafeNativeMethods.GCS_CURSORPOS, null, 0);
        }

        public static string GetCompositionStringCursorPosString()
        {
            int iCursorPos = GetCompositionStringCursorPos();
            string inputString = GetCompositionString();
            // A position of 0 means no character is before the caret, and an empty composition has
            // nothing to read, so both give "".
            if (iCursorPos == 0 || inputString.Length == 0) return "";
            // The IME cursor position counts characters from the start of the composition, so the
            // character before the caret is at iCursorPos - 1.
            if (iCursorPos > 1 && inputString.Length > 1)
            {
                //'ﾟ' or 'ﾞ'
                if (inputString[iCursorPos - 1] == 65438 || inputString[iCursorPos - 1] == 65439)
                {
                    // The mark is returned together with the kana before it; for example,
                    // composition "ｶﾞ" with the cursor at 2 yields "ｶﾞ", not just the mark.
                    return inputString.Substring(iCursorPos - 2, 2);
                }
            }
            return inputString.Substring(iCursorPos - 1, 1);
        }

        /// <summary>
        /// check kana input lock is on or not.
        /// </summary>
        public static bool KanaInputLock()
        {
            // Any nonzero GetKeyState value counts as locked, so both the toggled bit and the
            // pressed bit of the Kana key make this true.
            return (((ushort)UnsafeNativeMethods.GetKeyState((int)Keys.KanaMode)) & 0xffff) != 0;
        }

        /// <summary>
        /// Runs the same caret lookup as SendSimilarSymbol, so a caller can test whether a
        /// replacement exists before sending it.
        /// </summary>
        public static bool NeedSendSimilarSymbol()
        {
            string inputString = GetCompositionStringCursorPosString();
            if (inputString == "") return false;
            return VirtualKeys.SimilarJapaneseSymbolTable.ContainsKey(VirtualKeys.TransformSimilarSymbol(inputString));
        }

        public static void SendSimilarSymbol()
        {
            string inputString = GetCompositionStringCursorPosString();
            if (inputString.Length == 0) return;
            string extKey = VirtualKeys.TransformSimilarSymbol(inputString);
            if (VirtualKeys.SimilarJapaneseSymbolTable.ContainsKey(extKey))
            {
                // The old character or characters are erased with one Backspace each before the
                // replacement is sent, so the new symbol takes their place at the caret.
                DeleteThisString(inputString);
                // With Kana lock on, the keystrokes must come from the Kana-lock table, because
                // the same physical keys produce different characters in that state.
                JapaneseSymbol symbol = KanaInputLock() ? VirtualKeys.KanaLockSimilarJapaneseSymbolTable[extKey] : VirtualKeys.SimilarJapaneseSymbolTable[extKey];
                symbol.RaiseKeyboardEvent();
            }
        }

        /// <summary>
        /// Same check as NeedSendSimilarSymbol, but against the small-symbol table and its key
        /// transform.
        /// </summary>
        public static bool NeedSendSmallSymbol()
        {
            string inputString = GetCompositionStringCursorPosString();
            if (inputString == "") return false;
            return VirtualKeys.SmallJapaneseSymbolTable.ContainsKey(VirtualKeys.TransformSmallSymbol(inputString));
        }

        public static void SendSmallSymbol()
        {
            string inputString = GetCompositionStringCursorPosString();
            if (inputString.Length == 0) return;
            string extKey = VirtualKeys.TransformSmallSymbol(inputString);
            if (VirtualKeys.SmallJapaneseSymbolTable.ContainsKey(extKey))
            {
                DeleteThisString(inputString);
                // The same delete-then-send order as SendSimilarSymbol, with the key sequence
                // taken from the small-symbol tables.
                JapaneseSymbol symbol = KanaInputLock() ? VirtualKeys.KanaLockSmallJapaneseSymbolTable[extKey] : VirtualKeys.SmallJapaneseSymbolTable[extKey];
                symbol.RaiseKeyboardEvent();
            }
        }

        /// <summary>
        /// 模拟键盘发送字符
        /// </summary>
        /// <param name="vkCode">虚拟键码</param>
        private static void RaiseKeyEvent(byte vkCode)
        {
            // Sends a down then an up event with scan code 0 and no extra info, which makes one
            // complete keystroke.
            UnsafeNativeMethods.keybd_event(vkCode, (byte)(0), 0, IntPtr.Zero);
            UnsafeNativeMethods.keybd_event(vkCode, (byte)(0), NativeConstants.KEYEVENTF_KEYUP, IntPtr.Zero);
        }

        /// <summary>
        /// 模拟键盘发送符号
        /// </summary>
        /// <param name="key">虚拟键吗</param>
        /// <param name="mode">输入法模式</param>
        private static void SendSymbolDefined(int key, ImeMode mode)
        {
            var handle = GetKeyboardFoucsHandle();
            // Without a focus window there is nowhere to send, so nothing is sent.
            if (handle == IntPtr.Zero) return;
            string symbol = VirtualKeys.GetSymbol(key, mode);

            // The checks run in order and the first match wins; a symbol that matches none of them
            // is sent as-is with SendKeys.SendWait.
            if(symbol == "{ｰ}")
            {
                SpecialSupportForJapanesePuoZheXian(symbol);
                return;
            }

            if (key == 386 ||
                key == 388 ||
                ( key >= 398 ) && ( key <= 402 ))
            {
                if (handle != IntPtr.Zero)
                {
                    SpecialSupportForJapaneseSymbol(symbol, mode);
                    return;
                }
            }

            // These pairs are matched on both the IME mode and the symbol; in other modes the same
            // symbols reach SendKeys unchanged.
            if ((mode == ImeMode.AlphaFull && (symbol == "{+}" || symbol == "{¥}")) ||
                (mode == ImeMode.Alpha && symbol == "{\\}"))
            {
                SpecialSupportForAddAndDolarSymbol(symbol);
                return;
            }

            if(symbol == "{｣}" || symbol == "{｢}")
            {
                SpecialSupportForJapaneseHalfZhongKuoHao(symbol);
                return;
            }

            if (symbol == "{「}" || symbol == "{」}")
            {
                SpecialSupportForJapaneseFullZhongKuoHao(symbol);
                return;
            }

            // The braces make SendKeys treat the character literally, even one such as + that it
            // otherwise reads as a modifier.
            SendKeys.SendWait(symbol);
        }

        /// <summary>
        /// 日语输入法下 +、¥ 符号通过特殊处理，模拟输入可以成功
        /// 一个表示key codes，一个表示 shift + key codes
        /// </summary>
        /// <param name="symbol">符号</param>
        private static void SpecialSupportForAddAndDolarSymbol(string symbol)
        {
            //key codes or shift + key codes
            if (symbol == "{+}")
            {
                // Shift is held around the Oemplus keystroke so that the keyboard layout produces
                // '+'.
                UnsafeNativeMethods.keybd_event((byte)Keys.ShiftKey, (byte)(0), 0, IntPtr.Zero);
                RaiseKeyEvent((byte)(Keys.Oemplus));
                UnsafeNativeMethods.keybd_event((byte)Keys.ShiftKey, (byte)(0), NativeConstants.KEYEVENTF_KEYUP, IntPtr.Zero);
                return;
            }

            if (symbol == "{¥}" || symbol == "{\\}")
            {
                // '¥' and '\' are both sent as the Oem5 key.
                RaiseKeyEvent((byte)(Keys.Oem5));
            }
        }

        /// <summary>
        /// 日语输入法下 特殊字符情况下特殊处理，包括："､" "｡" "｣"
        /// </summary>
        /// <param name="symbol">特殊字符</param>
        private static void SpecialSupportForJapaneseSymbol(string symbol, ImeMode mode)
        {
            var lockLocked = KanaInputLock();
            // Kana lock is switched off by pressing the Kana key, the symbol is sent, and the key
            // is pressed again afterwards so the user's lock state ends as it began.
            if (lockLocked)
            {
                RaiseKeyEvent((byte)Keys.KanaMode);
            }

            //目前"､" "｡"自动识别成汉字流程标记
            if (mode == ImeMode.KatakanaHalf && (symbol == "{､}" || symbol == "{｡}"))
            {
                SpecialSupportForJapaneseDouHaoAndJuHao(symbol);
            }
            else
            {
                SendKeys.SendWait(symbol);
            }

            if (lockLocked)
            {
                RaiseKeyEvent((byte)Keys.KanaMode);
            }
        }

        /// <summary>
        /// 日语输入法下 ､ ｡ 符号通过虚拟键码发送
        /// </summary>
        /// <param name="symbol">{､}或{｡}</param>
        private static void SpecialSupportForJapaneseDouHaoAndJuHao(string symbol)
        {
            if (symbol == "{､}")
            {
                RaiseKeyEvent((byte)(Keys.Oemcomma));
            }
            else if (symbol == "{｡}")
            {
                RaiseKeyEvent((byte)(Keys.OemPeriod));
            }
        }

        /// <summary>
        /// 日语输入法下 ｢｣ 这对引用符号自动变换成「」汉字符号。特殊支持
        /// </summary>
        /// <param name="symbol">{｣}或{｢}</param>
        private static void SpecialSupportForJapaneseHalfZhongKuoHao(string symbol)
        {
            //Due to ] will change to [, so we need Use virKey
            if (symbol == "{｣}")
            {
                RaiseKeyEvent((byte)(Keys.Oem6));
            }
            else if (symbol == "{｢}")
            {
                RaiseKeyEvent((byte)(Keys.Oem4));
            }
        }

        /// <summary>
        /// 当前焦点控件中IMEMODE是否是Disable状态
        /// </summary>
        /// <returns>True：Disable，False：不是Disable</returns>
        public static bool CurrentImeModeIsDisable()
        {
            var foucsControl = GetKeyboardFoucsControl();
            // No focus control, or one owned by another thread, is reported as disabled, so
            // callers skip any IME work on it.
            if (foucsControl == null || foucsControl.InvokeRequired)
            {
                return true;
            }

            var handle = KeyboardHelper.GetKeyboardFoucsHandle();
            return (handle != IntPtr.Zero && foucsControl != null &&
                    ImeContext.GetImeMode(foucsControl.Handle) == ImeMode.Disable);
        }

        /// <summary>
        /// 日语输入法下 「」 这对引用符号，模拟很难输入进去，需要强制将日语输入法切换到平假名输入法(常规日语状态)，然后进行输入。
        /// </summary>
        /// <param name="symbol">{」}或{「}</param>
        private static void SpecialSupportForJapaneseFullZhongKuoHao(string symbol)
        {
            var handle = KeyboardHelper.GetKeyboardFoucsHandle();
            // Does nothing when the focus control's IME is disabled or not reachable from this
            // thread, because switching its IME mode is not possible there.
            if (handle == IntPtr.Zero || CurrentImeModeIsDisable()) return;

            var sourceImeMode = ImeContext.GetImeMode(handle);
            //日语输入法下正常状态
            if (sourceImeMode != ImeMode.Hiragana)
            {
                // Setting the mode alone does not enter the bracket; the Oem4 or Oem6 keystroke
                // below is what produces it, and it is interpreted in Hiragana mode.
                ImeContext.SetImeStatus(ImeMode.Hiragana, handle);
            }

            //通过直接设置ime status无效，必须发送键盘事件
            if (symbol == "{」}")
            {
                RaiseKeyEvent((byte)Keys.Oem6);
            }
            else if (symbol == "{「}")
            {
                RaiseKeyEvent((byte)Keys.Oem4);
            }

            //ime status does not restore.
        }

        /// <summary>
        /// 日语输入法下 平假名长音 －　片假名平声 ー－テ－ブル－ 特殊处理
        /// </summary>
        /// <param name="symbol">日语平假名长音 －　片假名平声 ー－テ－ブル－　符号</param>
        private static void SpecialSupportForJapanesePuoZheXian(string symbol)
        {
            // This is the reverse of SpecialSupportForJapaneseSymbol: Kana lock is switched on if
            // it was off, the symbol is sent, and the lock is switched back off.
            var lockLocked = KanaInputLock();
            //Due to キーボード入力「－」に、正しいキーコードがわりあてられていない為
            if (!lockLocked)
            {
                RaiseKeyEvent((byte)Keys.KanaMode);
            }

            SendKeys.SendWait(symbol);
            if (!lockLocked)
            {
                RaiseKeyEvent((byte)Keys.KanaMode);
            }
        }

        /// <summary>
        /// 发送日语字符 跨半角度和全角字符 "、" "。" "「" "」" " " "℡" "－" "ﾟ" "ﾞ" "ﾞ" "ｰ" "～"
        /// </summary>
        /// <param name="key">按键码</param>
        private static void SendJapaneseSymbol(int key)
        {
            // A JapaneseSymbol is only reached for keys that RaiseKeyboardEvent has already found
            // in JapaneseSymbolTable.
            var symbol = GetJapaneseSymbol(key);
            if (symbol != null)
            {
                symbol.RaiseKeyboardEvent();
            }
        }

        /// <summary>
        /// 获取Japanese symbol
        /// </summary>
        /// <param name="key"></param>
        private static JapaneseSymbol GetJapaneseSymbol(int key)
        {
            // The Kana lock state is read at send time, so the same key code can give a different
            // key sequence when the lock is on.
            if (KanaInputLock())
            {
                return VirtualKeys.KanaLockJapaneseSymbolTable[key];
            }
            else
            {
                return VirtualKeys.JapaneseSymbolTable[key];
            }
        }

        /// <summary>
        /// for similar japanese symbol deal with
        /// </summary>
        /// <param name="str"></param>
        private static void DeleteThisString(string str)
        {
            // Keys.Back is within 1–254, so each character becomes one plain Backspace press and
            // release; a 2-character string such as "ｶﾞ" sends two Backspaces.
            for (int i = 0; i < str.Length; i++)
            {
                RaiseKeyboardEvent((int)Keys.Back, ImeMode.Alpha);
            }
        }
    }
}
