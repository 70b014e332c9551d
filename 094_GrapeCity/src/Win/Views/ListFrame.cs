/*
 * Provides a list frame view that fills itself with a lazily created ListBorder and hosts a client
 * element and an optional status bar inside that border. The ListBorder getter creates the border
 * on first use and adds it to this view's children. StatusBars and AssignClientControl then add
 * their elements to the border's children, so the border exists before anything is placed in it.
 * Layout keeps the border sized to the whole frame. ShowStatusBar and Visible re-layout or repaint
 * only when their value actually changes. StatusBars lets a subclass supply its own bar through
 * CreateStatusBar and otherwise builds a one-panel default.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;

using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;

namespace GrapeCity.Win.Views
{
    [Serializable()]
    internal class ListFrame : GrapeCity.Framework.Spread.InputMan.CellType.Views.View
    {
        /// <summary>
        /// These constants feed the status bar height in StatusBars: font height plus twice
        /// CAPTION_PADDING plus twice STATUSBARS_PADDING, which is four pixels more than the font.
        /// </summary>
        public const int CAPTION_PADDING = 1;
        public const int STATUSBARS_PADDING = 1;
        public const int STATUSBARS_BORDER_TEXT_SPACE = 2;

        /// <summary>
        /// Returns the element last passed to AssignClientControl, or null when none has been
        /// assigned or it was cleared with null.
        /// </summary>
        public IElement ClientControl
        {
            get
            {
                return clientControl;
            }
        }

        #region Fields & Property

        private ListBorder listBorder;
        /// <summary>
        /// Read from SystemFonts once, when the type is initialized, and applied to both the
        /// default caption and the status bar itself.
        /// </summary>
        public static readonly Font DEFAULT_STATUSBAR_FONT = SystemFonts.StatusFont;
        private IElement clientControl;
        private Color disableBackColor = SystemColors.Control;
        private Padding margin = new Padding(0);
        #endregion

        #region StatusBars Implementation
        /// <summary>
        /// Wrapper created on demand by the StatusBar property. It is a different type from
        /// statusBars, which is the element actually placed in the border.
        /// </summary>
        private GrapeCity.Win.Spread.InputMan.CellType.StatusBar _statusBar;
        private bool _showStatusBar;
        /// <summary>
        /// Backing field for StatusBars; it stays null until that getter first runs.
        /// </summary>
        private GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.StatusBar statusBars;

        /// <summary>
        /// StatusBar internal implement
        /// </summary>
        public GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.StatusBar StatusBars
        {
            get
            {
                // On first access the bar is built and attached; later calls return the same
                // instance without adding it again.
                if (statusBars == null)
                {
                    // A subclass can return its own bar from CreateStatusBar; the base returns
                    // null, so the default bar below is built.
                    statusBars = CreateStatusBar;
                    if (statusBars == null)
                    {
                        statusBars = new GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.StatusBar();
                        // The default bar has a single caption panel that is not selectable, is
                        // aligned middle-left, has a transparent background and has mnemonics
                        // turned off.
                        StatusBarCaption caption = new StatusBarCaption();
                        caption.Font = DEFAULT_STATUSBAR_FONT;
                        caption.TextAlignment = ContentAlignment.MiddleLeft;

                        caption.BackColor = Color.Transparent;
                        caption.UseMnemonic = false;
                        caption.Padding = new Padding(3, 1, 3, 1);

                        GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.StatusBarPanel panel = new GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.StatusBarPanel(caption);
                        // Spring lets the only panel take the width the bar has available.
                        panel.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;

                        statusBars.Panels.Add(panel);

                        statusBars.ShowPanels = true;
                        statusBars.Padding = new Padding(1);
                    }

                    // Font and height are set for both custom and default bars, replacing any font
                    // a subclass gave its bar. Example: a font height of 12 gives 12 + 2*1 + 1*2 =
                    // 16 pixels.
                    statusBars.Font = DEFAULT_STATUSBAR_FONT;
                    statusBars.Height = statusBars.Font.Height + 2 * CAPTION_PADDING + STATUSBARS_PADDING * 2;
                    // Reading ListBorder here creates the border if needed, so the status bar ends
                    // up inside the border rather than directly in this view.
                    ListBorder.Children.Add(statusBars);                    
                }
                return statusBars;
            }
        }

        /// <summary>
        /// Caption used in the default status bar panel. It never takes selection and keeps its
        /// text on one unwrapped line.
        /// </summary>
        private class StatusBarCaption : GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Caption
        {
            public StatusBarCaption()
            {
                SetStyle(GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ControlStyles.Selectable, false);
            }

            protected override TextFormat CreateTextFormat()
            {
                TextFormat textFormat = base.CreateTextFormat();
                textFormat.WordWrap = false;
                textFormat.CompatibleRendering = false;
                textFormat.Multiline = false;
                return textFormat;
            }

            /// <summary>
            /// Captures the mouse on a left press only. The base handler is not called, so no other
            /// mouse-down handling of Caption runs here.
            /// </summary>
            protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
            {
                if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
                {
                    Capture = true;
                }
            }
        }

        /// <summary>
        /// Extension point for StatusBars; returning null, as the base does, selects the built-in
        /// default bar.
        /// </summary>
        protected virtual GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.StatusBar CreateStatusBar
        {
            get
            {
                return null;
            }
        }

        public bool ShowStatusBar
        {
            get
            {
                return _showStatusBar;
            }
            set
            {
                // Layout and repaint run only on a real change, so setting the same value again
                // does nothing.
                if (_showStatusBar != value)
                {
                    _showStatusBar = value;
                    PerformLayout();
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Created with this frame as its argument on first access and cached for later calls.
        /// </summary>
        public GrapeCity.Win.Spread.InputMan.CellType.StatusBar StatusBar
        {
            get
            {
                if (_statusBar == null)
                {
                    _statusBar = new GrapeCity.Win.Spread.InputMan.CellType.StatusBar(this);
                }
                
                return  _statusBar;
            }
        }
        #endregion

        public ListBorder ListBorder
        {
            get
            {
                // Built on first access with Vista visual style off and added to this view's
                // children. Other members reach the border through this getter, so whichever is
                // used first creates it.
                if (listBorder == null)
                {
                    listBorder = new ListBorder();
                    listBorder.UseVistaVisualStyle = false;
                    this.Children.Add(listBorder);
                }
                return listBorder;
            }
        }

        public Color DisableBackColor
        {
            get
            {
                return disableBackColor;
            }
            set
            {
                // Only stores the colour; no repaint is requested here.
                if (value != disableBackColor)
                {
                    disableBackColor = value;
                }
            }
        }

        public override bool Visible 
        {
            get
            {
                return base.Visible;
            }
            set
            {
                // Repaints only when visibility actually changes.
                if (base.Visible != value)
                {
                    base.Visible = value;
                    Refresh();
                }
            }
        }

        protected override Size DefaultSize
        {
            get
            {
                // Size used when no size is given: 120 by 96 pixels.
                return new Size(120, 96);
            }
        }

        
        
        /// <summary>
        /// Setting it only stores the value; it triggers no layout or repaint.
        /// </summary>
        public Padding Margin
        {
            get
            {
                return this.margin;
            }
            set
            {
                this.margin = value;
            }
        }
        private bool _enabled;

        /// <summary>
        /// Gets or sets whether the frame and its border are enabled.
        /// </summary>
        public bool Enabled
        {
            get { return _enabled; }
            // Forwards the value to ListBorder, which creates the border if it does not exist yet.
            set { _enabled = value;
            ListBorder.Enabled = value; 
            }
        }


        #region Function

        /// <summary>
        /// Swaps the element hosted inside the border and returns the previous one, which may be
        /// null; passing null just removes the current element. Layout runs right after the swap,
        /// before focus may move to the new element and before the repaint.
        /// </summary>
        public IElement AssignClientControl(IElement clientControl)
        {
            if (this.clientControl != null)
            {
                ListBorder.Children.Remove(this.clientControl);
            }
            IElement oldControl = this.clientControl;
            this.clientControl = clientControl;
            if (this.clientControl != null)
            {
                ListBorder.Children.Add(this.clientControl);
            }
            PerformLayout();
            // Focus moves to the new element only if this frame had focus and the element is a
            // Control that can take focus.
            if (Focused && ClientControl is GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control && (ClientControl as GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control).CanFocus)
            {
                (ClientControl as GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control).Focus();
            }
            Refresh();
            return oldControl;
        }

        protected override void OnLayout(EventArgs e)
        {
            base.OnLayout(e);

            // A zero or negative width or height skips sizing, so the border keeps its last
            // bounds.
            if (Width <= 0 || Height <= 0)
            {
                return;
            }

            // The border always covers the whole frame from the top-left corner, then lays out its
            // own contents.
            ListBorder.Location = Point.Empty;
            ListBorder.Size = Size;
            ListBorder.PerformLayout();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // Layout runs before the base handling, so the border already matches the new size
            // when the base handling runs.
            PerformLayout();
            base.OnSizeChanged(e);
        }
        #endregion
    }
}
