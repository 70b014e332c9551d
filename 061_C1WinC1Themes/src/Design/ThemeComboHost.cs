/*
 * Wraps a ThemeComboBox for use in a ToolStrip and re-raises its SelectedIndexChanged as the
 * host's own selection event.
 */
namespace C1.Win.C1Themes.Design
{
    internal class ThemeComboHost : System.Windows.Forms.ToolStripControlHost
    {
        /// <summary>
        /// Holds the handlers added through AddSelectionChanged.
        /// </summary>
        private System.EventHandler selectionChanged;

        public ThemeComboHost() : base(new ThemeComboBox())
        {
        }

        /// <summary>
        /// Handlers receive the host, not the combo box, as sender.
        /// </summary>
        protected virtual void RaiseSelectionChanged(object sender, System.EventArgs e)
        {
            if (this.selectionChanged != null)
            {
                this.selectionChanged(this, e);
            }
        }

        /// <summary>
        /// Subscribes when the base class attaches the hosted control; OnUnsubscribeControlEvents
        /// removes the same handler.
        /// </summary>
        protected override void OnSubscribeControlEvents(System.Windows.Forms.Control control)
        {
            base.OnSubscribeControlEvents(control);
            ((ThemeComboBox)control).SelectedIndexChanged += new System.EventHandler(this.RaiseSelectionChanged);
        }

        protected override void OnUnsubscribeControlEvents(System.Windows.Forms.Control control)
        {
            base.OnUnsubscribeControlEvents(control);
            ((ThemeComboBox)control).SelectedIndexChanged -= new System.EventHandler(this.RaiseSelectionChanged);
        }

        /// <summary>
        /// Returns the ThemeComboBox passed to the base constructor.
        /// </summary>
        internal ThemeComboBox GetComboBox()
        {
            return this.Control as ThemeComboBox;
        }

        internal string GetSelectedTheme()
        {
            return this.GetComboBox().GetSelectedTheme();
        }

        internal void SetSelectedTheme(string themeName)
        {
            this.GetComboBox().SetSelectedTheme(themeName);
        }

        internal void AddSelectionChanged(System.EventHandler handler)
        {
            this.selectionChanged += handler;
        }

        internal void RemoveSelectionChanged(System.EventHandler handler)
        {
            this.selectionChanged -= handler;
        }
    }
}
