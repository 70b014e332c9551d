/*
 * Base for themed input controls. The constructor binds the theme provider to this control. Each
 * change to the provider's properties then reapplies style, autosize and repaint. Background image
 * changes and DPI rescaling also push style into the element. Between BeginInit and EndInit,
 * autosizing is suspended, and EndInit resizes once. WM_GETOBJECT requests for the UI Automation
 * root are answered with a provider that the subclass creates on first use. Dispose detaches from
 * and disposes both the theme provider and that automation object.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using C1.Framework;
using C1.Win.Themes;
using C1.Win.C1Themes;
using C1.Win.Themes.Shared;
using System.Drawing;
using C1.Win.Input.Base;
using C1.Win.Input.Localization;

#nullable disable
namespace C1.Win.Input.Base
{
    [ToolboxItem(false)]
    internal abstract class C1InputControl : XViewLight, IC1ThemeControl2, ISupportInitialize
    {
        /// <summary>
        /// Created lazily by UiaElement and disposed together with the control.
        /// </summary>
        private C1.Win.Input.UIAutomation.UiaControl _uiaControl;

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected abstract C1.Win.Input.UIAutomation.UiaControl CreateUiaControl();

        #region Constructors

        protected C1InputControl(BaseThemeProvider provider)
            : base()
        {

            // Lets BackColor accept a transparent color, which WinForms rejects without this
            // style.
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);

            this.ThemeProvider = provider;

            // The control owns the provider: Dispose unhooks StylesChanged and disposes it.
            ThemeProvider.Control = this;
            ThemeProvider.PropertyChanged += new PropertyChangedEventHandler(StylesChanged);
        }

        protected override void Dispose(bool disposing)
        {
            // Guards against a second Dispose call unhooking or disposing the provider again.
            if (IsDisposed)
                return;
            
            if (disposing)
            {
                // Skipped when the provider was already disposed elsewhere, so the handler is not
                // removed from a dead object.
                if (!ThemeProvider.IsDisposed)
                {
                    ThemeProvider.PropertyChanged -= new PropertyChangedEventHandler(StylesChanged);
                    ThemeProvider.Dispose();
                }

                _uiaControl?.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Theme properties

        protected internal BaseThemeProvider ThemeProvider { get; }

        protected bool ShouldSerializeStyles()
        {
            // Follows the designer's ShouldSerialize/Reset naming pair: styles are written to
            // designer code only when the current theme differs from its default.
            return !ThemeProvider.CurrentTheme.IsDefault;
        }
        protected void ResetStyles()
        {
            ThemeProvider.CurrentTheme.Reset();
        }

        /// <summary>
        /// Overrides should call this base so that the background image is pushed into the
        /// element's style again.
        /// </summary>
        protected virtual void ApplyStyle()
        {
            ApplyBackgroundImage();
        }
        /// <summary>
        /// Order matters: style is applied first because it can change the preferred size, then the
        /// size is updated, then the control is repainted.
        /// </summary>
        private void StylesChanged(object sender, PropertyChangedEventArgs e)
        {
            ApplyStyle();
            UpdateAutoSize();
            Invalidate();
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void ThemeChanged(object newTheme)
        {
            ThemeProvider.ApplyTheme(newTheme);
        }
        
        #endregion

        #region Background image

        protected override void OnBackgroundImageChanged(EventArgs e)
        {
            base.OnBackgroundImageChanged(e);
            ApplyBackgroundImage();
        }

        protected override void OnBackgroundImageLayoutChanged(EventArgs e)
        {
            base.OnBackgroundImageLayoutChanged(e);
            ApplyBackgroundImage();
        }
        /// <summary>
        /// Before the element exists this does nothing; the next ApplyStyle pushes the image.
        /// </summary>
        private void ApplyBackgroundImage()
        {
            var element = Element;
            if (element == null)
                return;
            StyleExtensions.SetBackImage(element.Style, BackgroundImage, BackgroundImageLayout);
        }

        #endregion

        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
            // Reapplies style after the base rescale on each DPI change.
            ApplyStyle();
        }

        protected override void OnDpiChangedAfterParent(EventArgs e)
        {
            base.OnDpiChangedAfterParent(e);
            // Only autosized controls need a new layout after the parent's DPI change.
            if (AutoSize)
                PerformLayout();
        }

        /// <summary>
        /// Used by ISupportInitialize. Marks the start of initialization.
        /// </summary>
        void ISupportInitialize.BeginInit()
        {
            BeginInit();
        }

        /// <summary>
        /// Used by ISupportInitialize. Ends initialization and updates the size.
        /// </summary>
        void ISupportInitialize.EndInit()
        {
            EndInit();
        }

        /// <summary>
        /// Set between BeginInit and EndInit; UpdateAutoSize ignores calls while it is true, so
        /// property assignments during initialization do not resize repeatedly.
        /// </summary>
        protected bool IsInitializing { get; private set; }
        protected virtual void BeginInit()
        {
            IsInitializing = true;
        }
        protected virtual void EndInit()
        {
            IsInitializing = false;
            UpdateAutoSize();
        }

        internal bool GetShowFocusCues()
        {
            return ShowFocusCues;
        }

        internal virtual void UpdateAutoSize()
        {
            // Example: with AutoSize on, EndInit clears the flag and Size becomes the preferred
            // size for DefaultSize.
            if (AutoSize && !IsInitializing)
                Size = GetPreferredSize(DefaultSize);
        }

        /// <summary>
        /// These new auto-properties shadow the base ones, so values set here never reach layout;
        /// SetMarginInternal and SetInternalPadding write the real base values.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public new Padding Padding { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public new Padding Margin { get; set; }
        internal void SetMarginInternal(Padding padding)
        {
            base.Margin = padding;
        }

        internal void SetInternalPadding(Padding padding)
        {
            // The real padding (the inset of the hosted control), set past the hidden Padding.
            base.Padding = padding;
        }

        private const int WM_GETOBJECT = 0x003D;
        /// <summary>
        /// Object id with which WM_GETOBJECT asks for the UI Automation root provider.
        /// </summary>
        private const int UiaRootObjectId = -25;

        /// <summary>
        /// Overridden to return the UI Automation provider for the control.
        /// </summary>
        /// <param name="m">The Windows Message to process.</param>
        protected override void WndProc(ref Message m)
        {
            // In design mode, and for all other messages, processing falls through to the base.
            if (IsUiaEnabled && m.Msg == WM_GETOBJECT && m.LParam == (IntPtr)UiaRootObjectId && !this.DesignMode)
            {
                m.Result = System.Windows.Automation.Provider.AutomationInteropProvider.ReturnRawElementProvider(
                                            this.Handle, m.WParam, m.LParam, UiaElement);
                return;
            }
            base.WndProc(ref m);
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual System.Windows.Automation.Provider.IRawElementProviderSimple UiaElement
        {
            get
            {
                if (!IsUiaEnabled)
                    return null;

                // return an instance of element always when enabled UIA.
                // we can get this instance when UIA looks for element at the first time.
                if (_uiaControl == null)
                {
                    _uiaControl = CreateUiaControl();
                }
                // Initialize runs on every read, not only after creation.
                _uiaControl.Initialize();

                return _uiaControl;
            }
        }

        internal virtual bool IsUiaEnabled => true;
        /// <inheritdoc />        
        protected override AccessibleObject CreateAccessibilityInstance()
        {
            // While UIA is enabled, no standard accessible object is created, so the UIA provider
            // answers alone.
            return IsUiaEnabled ? null : base.CreateAccessibilityInstance();
        }
    }
}
