/*
 * Connects a windowed element host to the Windows IME. It hooks the host's message pre- and
 * post-processing, hands each message to registered processors, and drives an Ime object's mode,
 * sentence mode, composition window position and font. WM_SETFOCUS and WM_KILLFOCUS drive the
 * focus handling. On gaining focus it applies the configured IME mode and sentence mode. On losing
 * focus it sets the container control's ImeEnabled back to true and can restore the captured
 * sentence mode. While it changes IME state it holds a notify lock, so WM_IME_NOTIFY goes straight
 * to default processing. It also answers IME reconversion requests by filling a RECONVERTSTRING
 * buffer from a selection callback.
 */
using ImeSentenceMode = GrapeCity.Framework.Input.ImeSentenceMode;
using GrapeCity.Framework.Spread.InputMan.CellType.Input;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows
{
    using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
    internal sealed class WindowsImeDevice : ElementImeDevice, IMessageWindow, IWin32Window
    {
        #region Fields

        /// <summary>
        /// Pre-processing walks these processors from the last added to the first and stops at the
        /// first that returns true. Post-processing calls all of them in the order they were added.
        /// </summary>
        private List<IMessageProcessor> _processors = new List<IMessageProcessor>();

        /// <summary>
        /// A counter rather than a flag, so nested Lock/Unlock pairs stay balanced. Any nonzero
        /// value means locked.
        /// </summary>
        private int _imeNotifyLockCount;
        private Ime _ime;
        /// <summary>
        /// True between the IME's candidate-windows opening and closing events. IsConverting
        /// reports it.
        /// </summary>
        private bool _isConverting;
        private bool _restoreImeSentenceMode;
        /// <summary>
        /// Keeps OnGotFocus from running again on a repeated WM_SETFOCUS. Keeps OnLostFocus from
        /// running without a focus gain before it.
        /// </summary>
        private bool _gotFocused;
        /// <summary>
        /// Supplies the text for IME reconversion. If it is null or returns an empty string, the
        /// reconvert request is answered with zero.
        /// </summary>
        public IMEReconversionGetSelecionTextDelegate GetSelectionString = null;
        /// <summary>
        /// Captured on focus gain when RestoreImeSentenceMode is set. Written back on focus loss
        /// unless it is None.
        /// </summary>
        private ImeSentenceMode _originalImeSentenceMode;


        #endregion

        #region Constructors

        /// <summary>
        /// The owner must be both an IControlElementHost and an IWindowElementHost so the message
        /// hooks can be attached. The IME status and candidate events then keep the base modes and
        /// the converting flag in step with the IME.
        /// </summary>
        public WindowsImeDevice(IElementContainer owner) : base(owner)
        {
            ((this.Owner as IControlElementHost) as IWindowElementHost).PreProcess
                += new WindowMessagePreProcess(this.OnPreProcessWindowMessage);
            ((this.Owner as IControlElementHost) as IWindowElementHost).PostProcess
                += new WindowMessagePostProcess(this.OnPostProcessWindowMessage);

            this._ime = new Ime(this, ImeType.Bidirection);
            this._ime.StatusWindow.StatusChanged += new EventHandler(this.OnImeModeModified);
            this._ime.StatusWindow.ConversionModeChanged += new EventHandler(this.OnImeModeModified);
            this._ime.StatusWindow.SentenceModeChanged += new EventHandler(this.OnImeSentenceModeModified);
            this._ime.StatusWindow.Opening += new EventHandler(this.OnImeOpening);
            this._ime.StatusWindow.Closing += new EventHandler(this.OnImeClosing);

            this._ime.CandidateWindows.CandidateWindowsOpening
                += new Ime.ImeCandidateWindowsEventHandler(this.OnCandidateWindowsOpening);
            this._ime.CandidateWindows.CandidateWindowsClosing
                += new Ime.ImeCandidateWindowsEventHandler(this.OnCandidateWindowsClosing);
        }


        #endregion

        #region Methods

        private void OnImeClosing(object sender, EventArgs e)
        {
            ;
        }

        /// <summary>
        /// When the IME opens, the element's mode (unless NoControl) and sentence mode are applied
        /// again, so the newly opened IME matches the element settings.
        /// </summary>
        private void OnImeOpening(object sender, EventArgs e)
        {
            if (this.ImeMode != ImeMode.NoControl)
            {
                ImeHelper.SetImeMode(this._ime, this.ImeMode);
            }

            ImeHelper.SetImeSentenceMode(this._ime, this.ImeSentenceMode);
        }

        private void OnCandidateWindowsOpening(object sender, Ime.ImeCandidateWindowsEventArgs e)
        {
            _isConverting = true;
        }

        private void OnCandidateWindowsClosing(object sender, Ime.ImeCandidateWindowsEventArgs e)
        {
            _isConverting = false;
        }

        /// <summary>
        /// Copies the IME's actual mode back into base storage, so a change made through the IME
        /// shows in ImeMode. It writes to base directly, which bypasses the overriding setter that
        /// would push the value back to the IME. NoControl is left untouched.
        /// </summary>
        private void OnImeModeModified(object sender, EventArgs e)
        {
            if (this.ImeMode != ImeMode.NoControl)
            {
                base.ImeMode = ImeHelper.GetImeMode(_ime);
            }
        }

        /// <summary>
        /// Mirrors the IME's sentence mode into base storage the same way, except when the
        /// element's sentence mode is None.
        /// </summary>
        private void OnImeSentenceModeModified(object sender, EventArgs e)
        {
            if (this.ImeSentenceMode != ImeSentenceMode.None)
            {
                base.ImeSentenceMode = ImeHelper.GetImeSentenceMode(this._ime);
            }
        }

        public bool RestoreImeSentenceMode
        {
            get
            {
                return this._restoreImeSentenceMode;
            }
            set
            {
                _restoreImeSentenceMode = value;
            }
        }

        #region ImeNotify Lock

        private bool ImeNotifyLocked
        {
            get
            {
                return this._imeNotifyLockCount != 0;
            }
        }

        private void LockImeNotify()
        {
            this._imeNotifyLockCount++;
        }

        private void UnlockImeNotify()
        {
            this._imeNotifyLockCount--;
        }

        #endregion

        /// <summary>
        /// Runs before the host handles a message, and returning true marks the message as handled.
        /// While the notify lock is held, WM_IME_NOTIFY gets default processing and is reported as
        /// handled, so notifications caused by this class's own IME changes never reach the
        /// processors. Focus loss is handled before the processors run, so IME state is restored
        /// even if a processor consumes the message.
        /// </summary>
        private bool OnPreProcessWindowMessage(ref Message m)
        {
            if ((m.Msg == Ime.WM_IME_NOTIFY) && this.ImeNotifyLocked)
            {
                (this.Owner as IWindowElementHost).DefaultProcess(ref m);
                return true;
            }
            if (m.Msg == WindowsMessage.WM_KILLFOCUS && _gotFocused)
            {
                _gotFocused = false;
                this.OnLostFocus();
            }

            for (int i = this._processors.Count - 1; i >= 0; i--)
            {
                if (this._processors[i].PreProcess(ref m))
                {
                    return true;
                }
            }
            return false;
        }

        private void OnPostProcessWindowMessage(ref Message m)
        {
            for (int i = 0; i < this._processors.Count; i++)
            {
                this._processors[i].PostProcess(ref m);
            }
            // Focus gain runs only after the processors have seen the message, and only if the
            // keyboard device also reports focus.
            if ((m.Msg == WindowsMessage.WM_SETFOCUS) && this.Owner.Keyboard.Focused && !this._gotFocused)
            {
                this.OnGotFocus();
                this._gotFocused = true;
            }

            // Both reconvert messages are handled alike. Only the IMR_RECONVERTSTRING request is
            // answered.
            if (m.Msg == NativeMethods.WM_ATOK_RECONVERT
                || m.Msg == NativeMethods.WM_MSIME_RECONVERT)
            // IME Reconversion
            {
                int wParam = m.WParam.ToInt32();
                if (wParam == NativeMethods.IMR_RECONVERTSTRING)
                {
                    this.ProcessIMEReconvert_RECONVSTR(ref m);

                }

            }

        }

        /// <summary>
        /// Answers IMR_RECONVERTSTRING in two steps. When LParam is null, the IME is only asking
        /// for the size it needs. Otherwise the header and the UTF-16 text are written into the
        /// IME's buffer. The whole string serves as both the full string and the composition
        /// string, with composition offset 0 and an empty target. For example, with "abc" and a
        /// header size S: dwSize is S+6, dwStrOffset is S, and the characters go to S, S+2 and S+4.
        /// </summary>
        private void ProcessIMEReconvert_RECONVSTR(ref Message m)
        {
            string reconvertingString = string.Empty;
            if (GetSelectionString != null)
            {
                reconvertingString = GetSelectionString();
            }

            if (string.IsNullOrEmpty(reconvertingString))
            {
                m.Result = IntPtr.Zero;
                return;
            }

            NativeMethods.RECONVERTSTRING reconvertStruct = new NativeMethods.RECONVERTSTRING();
            int bufferLength = reconvertingString.Length;
            int size = Marshal.SizeOf(reconvertStruct);
            // Two bytes per character, because each character is written below as a 16-bit value.
            reconvertStruct.dwSize = size + bufferLength * 2;
            reconvertStruct.dwVersion = 0;
            reconvertStruct.dwStrLen = reconvertStruct.dwCompStrLen = bufferLength;
            reconvertStruct.dwTargetStrLen = 0;
            reconvertStruct.dwStrOffset = size;
            reconvertStruct.dwCompStrOffset = reconvertStruct.dwTargetStrOffset = 0;

            IntPtr pbuffer = m.LParam;
            if (pbuffer == IntPtr.Zero)
            {
                // Size query only. The IME allocates a buffer of this many bytes and sends the
                // request again.
                m.Result = new IntPtr(reconvertStruct.dwSize);
                return;
            }
            Marshal.StructureToPtr(reconvertStruct, pbuffer, true);

            foreach (char c in reconvertingString)
            {
                // size starts just past the header, so the text begins at dwStrOffset.
                Marshal.WriteInt16(pbuffer, size, c);
                size += 2;
            }
            m.Result = new IntPtr(reconvertStruct.dwSize);
            m.LParam = pbuffer;

        }

        void IMessageWindow.AddMessageProcessor(IMessageProcessor processor)
        {
            this._processors.Add(processor);
        }

        void IMessageWindow.RemoveMessageProcessor(IMessageProcessor processor)
        {
            this._processors.Remove(processor);
        }

        IntPtr IWin32Window.Handle
        {
            get
            {
                // The IME is tied to the host control's window through this handle.
                return (this.Owner as IControlElementHost).Handle;
            }
        }

        /// <summary>
        /// Positions the composition window at Position, bounded by WorkArea only when that is
        /// non-empty, and sets its font. It then applies the modes under the notify lock. The
        /// container's ImeEnabled is turned off only when this class controls the mode.
        /// </summary>
        private void OnGotFocus()
        {
            ImeHelper.GetImeMode(_ime);
            if (!this.WorkArea.IsEmpty)
            {
                _ime.CompositionWindow.PositionWindow(this.Position, this.WorkArea);
            }
            else
            {
                _ime.CompositionWindow.PositionWindow(this.Position);
            }

            _ime.CompositionWindow.LogicalFont = this.Font;

            // Locked so that WM_IME_NOTIFY messages produced by the changes below get default
            // processing and are kept from the processors.
            LockImeNotify();

            if (this.ImeMode != ImeMode.NoControl)
            {
                ((this.Owner as IControlElementHost).Control as ElementContainerControl).ImeEnabled = false;
                ImeHelper.SetImeMode(_ime, this.ImeMode);
            }

            if (_restoreImeSentenceMode)
            {
                _originalImeSentenceMode = GrapeCity.Framework.Spread.InputMan.CellType.Input.ImeHelper.GetImeSentenceMode(_ime);
            }
            ImeHelper.SetImeSentenceMode(this._ime, this.ImeSentenceMode);

            UnlockImeNotify();
        }

        /// <summary>
        /// Undoes OnGotFocus under the same lock: the container's ImeEnabled is turned back on, and
        /// the captured sentence mode is restored.
        /// </summary>
        private void OnLostFocus()
        {
            LockImeNotify();
            if (this.ImeMode != ImeMode.NoControl)
            {
                ((this.Owner as IControlElementHost).Control as ElementContainerControl).ImeEnabled = true;
            }
            if (_restoreImeSentenceMode && _originalImeSentenceMode != ImeSentenceMode.None)
            {
                ImeHelper.SetImeSentenceMode(_ime, _originalImeSentenceMode);
            }
            UnlockImeNotify();
        }

        public override void Convert(string convertString, GrapeCity.Framework.Input.ConvertMode mode)
        {
            // Conversion happens only while the IME is active and Enable reports an IME for the
            // current language.
            if (this._ime.IsActive && this._ime.Enable)
            {
                ImeHelper.Convert(_ime, convertString, mode);
            }
        }

        public override void ReConvert(string convertString)
        {
            if (this._ime != null)
            {
                this._ime.CompositionWindow.Reconvert(convertString);
            }
        }

        public override Rectangle WorkArea
        {
            get
            {
                return base.WorkArea;
            }
            set
            {
                // When the IME is active, the composition window is repositioned at its current
                // position within the new work area.
                base.WorkArea = value;
                if (this._ime.IsActive)
                {
                    this._ime.CompositionWindow.PositionWindow(this._ime.CompositionWindow.Position, this.WorkArea);
                }
            }
        }

        public override Point Position
        {
            get
            {
                return base.Position;
            }
            set
            {
                base.Position = value;
                if (this._ime.IsActive)
                {
                    // A single-line composition window is placed by point alone. Otherwise it
                    // keeps its own work area as the bound.
                    if (this._ime.CompositionWindow.IsSingleLine)
                    {
                        this._ime.CompositionWindow.PositionWindow(Position);
                    }
                    else
                    {
                        this._ime.CompositionWindow.PositionWindow(this.Position, this._ime.CompositionWindow.WorkArea);
                    }
                }
            }
        }

        public override FontBuilder Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                // The IME is updated only on a real change while it is active. OnGotFocus applies
                // the font when focus is next gained.
                if (base.Font != value)
                {
                    base.Font = value;
                    if (this._ime.IsActive)
                    {
                        _ime.CompositionWindow.LogicalFont = this.Font;
                    }
                }
            }
        }

        public Ime Ime
        {
            get
            {
                return this._ime;
            }
        }

        public override bool Enable
        {
            get
            {
                // Calls the Win32 ImmIsIME on the handle of the IME's Language to ask whether that
                // layout is an IME.
                return UnsafeNativeMethods.ImmIsIME(this.Ime.Language.Handle);
            }
        }

        public override bool Opened
        {
            get
            {
                return this._ime.StatusWindow.Status == Ime.ImeStatus.On;
            }
        }

        public override ImeMode ImeMode
        {
            get
            {
                return base.ImeMode;
            }
            // While the IME is active, switching from NoControl to a mode turns off the
            // container's ImeEnabled and applies the mode. Switching to NoControl turns ImeEnabled
            // back on and leaves the IME as it is. Any other change simply applies the new mode.
            // When the IME is inactive, the value is only stored, and OnGotFocus applies it later.
            set
            {
                if (base.ImeMode == value)
                {
                    return;
                }
                if (this._ime.IsActive)
                {
                    // Locked so the WM_IME_NOTIFY messages caused by this change get default
                    // processing and are kept from the processors.
                    this.LockImeNotify();

                    if (base.ImeMode == ImeMode.NoControl)
                    {
                        base.ImeMode = value;
                        ((this.Owner as IControlElementHost).Control as ElementContainerControl).ImeEnabled = false;
                        ImeHelper.SetImeMode(this._ime, base.ImeMode);
                    }
                    else if (value == ImeMode.NoControl)
                    {
                        base.ImeMode = value;
                        ((this.Owner as IControlElementHost).Control as ElementContainerControl).ImeEnabled = true;
                    }
                    else
                    {
                        base.ImeMode = value;
                        ImeHelper.SetImeMode(this._ime, value);
                    }
                    this.UnlockImeNotify();
                    return;
                }
                base.ImeMode = value;
            }
        }

        public override ImeSentenceMode ImeSentenceMode
        {
            get
            {
                return base.ImeSentenceMode;
            }
            set
            {
                // Stored on every change. It is pushed to the IME only while the IME is active,
                // and otherwise OnGotFocus applies it later.
                if (base.ImeSentenceMode != value)
                {
                    base.ImeSentenceMode = value;
                    if (this._ime.IsActive)
                    {
                        ImeHelper.SetImeSentenceMode(this._ime, this.ImeSentenceMode);
                    }
                }
            }
        }

        public bool IsComposing
        {
            get
            {
                // True while the IME is editing a composition, as opposed to IsConverting, which
                // tracks candidate windows.
                return this._ime.IsEditing;
            }
        }
        public bool IsConverting
        {
            get
            {
                return this._isConverting;
            }
        }
        #endregion
        internal delegate string IMEReconversionGetSelecionTextDelegate();
    }
}
