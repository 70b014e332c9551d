using System.Windows.Forms;

namespace C1.Framework
{
    /// <summary>
    /// This is base class for XViewHost.
    /// </summary>
    /// <remarks>
    /// Our product relies on that XViewHost must handle all the keyboard and mouse inputs.
    /// </remarks>
    [System.ComponentModel.ToolboxItem(false)]
    abstract class XViewHost : Control
    {
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Handlers are detached only on explicit disposal; finalizer-driven calls skip managed
            // cleanup.
            if (disposing)
            {
                // Null when InitializeComponent was never called.
                if (this.XView != null)
                {
                    //cleanup registered event handler.
                    this.XView.Click -= OnXViewClick;
                    // Each unsubscription must match a subscription in InitializeComponent; adding
                    // a forwarded event means updating both lists.
                    this.XView.DoubleClick -= OnXViewDoubleClick;
                    this.XView.MouseDown -= OnXViewMouseDown;
                    this.XView.MouseUp -= OnXViewMouseUp;
                    this.XView.MouseMove -= OnXViewMouseMove;
                    this.XView.MouseLeave -= OnXViewMouseLeave;
                    this.XView.MouseWheel -= OnXViewMouseWheel;
                    this.XView.MouseClick -= OnXViewMouseClick;
                    this.XView.MouseEnter -= OnXViewMouseEnter;
                    this.XView.MouseDoubleClick -= OnXViewMouseDoubleClick;
                    this.XView.MouseCaptureChanged -= OnXViewMouseCaptureChanged;
                    this.XView.MouseHover -= OnXViewMouseHover;
                    this.XView.KeyDown -= OnXViewKeyDown;
                    this.XView.KeyUp -= OnXViewKeyUp;
                    this.XView.KeyPress -= OnXViewKeyPress;

                    ((System.ComponentModel.Component)this.XView).Dispose();
                }
            }
            // Runs after the inner view is disposed so base disposal does not handle it first.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Gets constructed <see cref="C1.Framework.XView"/>
        /// </summary>
        protected XView XView { get; private set; }

        /// <summary>
        /// Setup <see cref="C1.Framework.XView"/>
        /// </summary>
        protected void InitializeComponent(XView xview = null)
        {
            if(xview == null)
            {
                this.XView = new XView
                {
                    Dock = DockStyle.Fill,
                    BorderStyle = BorderStyle.None,
                    AutoSizeElement = AutoSizeElement.Both,
                    ScrollBars = ScrollBars.None
                };
            }
            else
            {
                this.XView = xview;
            }

            //register event handler
            //You might think adding a lambda expression may be a bit more able to maintain the code
            //when we implement fowarder methods, but it may CAUSE a problem since it may create
            //anonymous classes slightly differently those made by the compiler for Designer.cs.
            this.XView.Click += OnXViewClick;
            this.XView.DoubleClick += OnXViewDoubleClick;
            this.XView.MouseDown += OnXViewMouseDown;
            this.XView.MouseUp += OnXViewMouseUp;
            this.XView.MouseMove += OnXViewMouseMove;
            this.XView.MouseLeave += OnXViewMouseLeave;
            this.XView.MouseWheel += OnXViewMouseWheel;
            this.XView.MouseClick += OnXViewMouseClick;
            this.XView.MouseEnter += OnXViewMouseEnter;
            this.XView.MouseDoubleClick += OnXViewMouseDoubleClick;
            this.XView.MouseCaptureChanged += OnXViewMouseCaptureChanged;
            this.XView.MouseHover += OnXViewMouseHover;
            this.XView.KeyDown += OnXViewKeyDown;
            this.XView.KeyUp += OnXViewKeyUp;
            this.XView.KeyPress += OnXViewKeyPress;

            Controls.Add(this.XView);
        }

        /// <summary>
        /// Exposes the IsInputKey decision internally; with the override below this returns false
        /// unless a subclass overrides it.
        /// </summary>
        internal virtual bool ProcessInputKey(Keys keyData)
        {
            return IsInputKey(keyData);
        }

        /// <summary>
        /// Returns false to process all the keyboard inputs regardless of any input key or non-input key.
        /// </summary>
        /// <param name="keyData">The <see cref="T:System.Windows.Forms.Keys"/> value of the key to test.</param>
        /// <returns>false</returns>
        protected override bool IsInputKey(Keys keyData)
        {
            // Returning false for every key lets each keystroke go through normal dialog-key
            // preprocessing.
            return false;
        }

        /// <summary>
        /// Put focus to the inner <see cref="C1.Framework.XView"/> to keyboard input.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnGotFocus(System.EventArgs e)
        {
            base.OnGotFocus(e);

            // Focus is moved on to the inner view so its key events fire and are forwarded below;
            // XView must already be set by InitializeComponent.
            this.XView.Focus();
        }
        /// <summary>
        /// Each forwarder re-raises the view's event as this control's own, so subscribers on the
        /// host see input from the inner view.
        /// </summary>
        private void OnXViewClick(object sender, System.EventArgs e) { this.OnClick(e); }
        private void OnXViewDoubleClick(object sender, System.EventArgs e) { this.OnDoubleClick(e); }
        private void OnXViewMouseDown(object sender, MouseEventArgs e) { this.OnMouseDown(e); }
        private void OnXViewMouseUp(object sender, MouseEventArgs e) { this.OnMouseUp(e); }
        private void OnXViewMouseMove(object sender, MouseEventArgs e) { this.OnMouseMove(e); }
        private void OnXViewMouseLeave(object sender, System.EventArgs e) { this.OnMouseLeave(e); }
        private void OnXViewMouseWheel(object sender, MouseEventArgs e) { this.OnMouseWheel(e); }
        private void OnXViewMouseClick(object sender, MouseEventArgs e) { this.OnMouseClick(e); }
        private void OnXViewMouseEnter(object sender, System.EventArgs e) { this.OnMouseEnter(e); }
        private void OnXViewMouseDoubleClick(object sender, MouseEventArgs e) { this.OnMouseDoubleClick(e); }
        private void OnXViewMouseCaptureChanged(object sender, System.EventArgs e) { this.OnMouseCaptureChanged(e); }
        private void OnXViewMouseHover(object sender, System.EventArgs e) { this.OnMouseHover(e); }
        private void OnXViewKeyDown(object sender, KeyEventArgs e) { this.OnKeyDown(e); }
        private void OnXViewKeyUp(object sender, KeyEventArgs e) { this.OnKeyUp(e); }
        private void OnXViewKeyPress(object sender, KeyPressEventArgs e) { this.OnKeyPress(e); }
    }
}
