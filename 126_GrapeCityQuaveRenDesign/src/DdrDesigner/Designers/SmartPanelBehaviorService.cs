/*
 * Builds a transparent-input overlay control that paints glyphs grouped into adorners and routes
 * mouse input to the behavior of the glyph under the pointer. The service owns the overlay window
 * and a list of adorners that starts with one default adorner, and callers add or remove glyphs
 * there and then invalidate to repaint. Painting walks every adorner and draws its glyphs from
 * last to first, each clipped to its own bounds, while hit testing walks them from first to last
 * and stops at the first hit. A press records the hit glyph, a left-button move turns on mouse
 * capture, later moves are forwarded to that glyph's behavior, and release notifies it and clears
 * the record.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    /// <summary>
    /// Provides internals for behavior services and collaborating with UI.
    /// </summary>
    internal sealed class SmartPanelBehaviorService : IDisposable
    {
        #region fields and contructor

        /// <summary>
        /// Owned by this service and set to null by Dispose, so AdornerWindowControl returns null
        /// after disposal.
        /// </summary>
        private AdornerWindow _adornerWindow;
        /// <summary>
        /// Makes a second Dispose call a no-op.
        /// </summary>
        private bool _isDisposed;
        /// <summary>
        /// List order sets both the adorner paint order and the hit-test order; the default adorner
        /// is always the first entry added.
        /// </summary>
        private readonly SmartPanelAdornersCollection _adorners;
        /// <summary>
        /// Created once in the constructor and the only adorner that AddToDefaultAdorner and
        /// RemoveFromDefaultAdorner touch.
        /// </summary>
        private readonly SmartPanelAdorner _defaultAdorner;

        /// <summary>
        /// Initializes a new instance of the BehaviorService class.
        /// </summary>
        public SmartPanelBehaviorService()
        {
            // The window gets this service so its paint and mouse code can read the adorner list
            // through BehaviorService.
            _adornerWindow = new AdornerWindow(this);
            _adorners = new SmartPanelAdornersCollection();
            _defaultAdorner = new SmartPanelAdorner(this);
            _adorners.Add(_defaultAdorner);
        }
        #endregion

        #region IDispose implementations
        /// <summary>
        /// Dispose this instance.
        /// </summary>
        public void Dispose()
        {
            // Repeated calls return here, so the window is disposed at most once.
            if (_isDisposed) return;

            if (_adornerWindow != null)
            {
                _adornerWindow.Dispose();
                _adornerWindow = null;
            }

            _isDisposed = true;
        }
        #endregion

        #region properties

        /// <summary>
        /// Gets the System.Windows.Forms.Control which represents an adorner window.
        /// </summary>
        public Control AdornerWindowControl => _adornerWindow;

        /// <summary>
        /// Exposes the live list, so adorners added by callers are painted and hit-tested on the
        /// next paint or mouse press.
        /// </summary>
        public SmartPanelAdornersCollection Adorners => _adorners;
        #endregion

        #region adorner management and publics

        /// <summary>
        /// Add a glyph to the default adorner glyphs collection.
        /// </summary>
        /// <param name="glyph">The glyph to add.</param>
        public void AddToDefaultAdorner(Glyph glyph)
        {
            // Null glyphs are ignored and the Contains check keeps one glyph from being added
            // twice, so it is never painted or hit-tested twice.
            if (_defaultAdorner == null || _defaultAdorner.Glyphs == null) return;
            if (glyph == null) return;
            if (!_defaultAdorner.Glyphs.Contains(glyph))
                _defaultAdorner.Glyphs.Add(glyph);
        }

        /// <summary>
        /// Removes the specified glyph from the default adorner glyphs collection.
        /// </summary>
        /// <param name="glyph">The glyph to remove.</param>
        public void RemoveFromDefaultAdorner(Glyph glyph)
        {
            // A glyph that was never added, or a null one, is quietly ignored.
            if (_defaultAdorner == null || _defaultAdorner.Glyphs == null) return;
            if (glyph == null) return;
            if (_defaultAdorner.Glyphs.Contains(glyph))
                _defaultAdorner.Glyphs.Remove(glyph);
        }

        /// <summary>
        /// Invalidates the entire surface of the adorner window and causes it to be redrawn.
        /// </summary>
        public void Invalidate()
        {
            // The true argument also invalidates any child controls of the window.
            _adornerWindow.Invalidate(true);
        }

        /// <summary>
        /// Invalidates the specified region of the adorner window and causes it to be redrawn.
        /// </summary>
        /// <param name="rect">A System.Drawing.Rectangle structure that represents the region to invalidate.</param>
        public void Invalidate(Rectangle rect)
        {
            _adornerWindow.Invalidate(rect, true);
        }

        /// <summary>
        /// Invalidates the specified region of the adorner window and causes it to be redrawn.
        /// </summary>
        /// <param name="region">The System.Drawing.Region to invalidate.</param>
        public void Invalidate(Region region)
        {
            _adornerWindow.Invalidate(region, true);
        }

        /// <summary>
        /// Lets callers force the window through its size-change handling so the overlay is
        /// repainted.
        /// </summary>
        public void UpdateAdorner()
        {
            _adornerWindow.UpdateAdornerInternal();
        }
        #endregion

        #region adorner window

        /// <summary>
        /// Provides default adorner window logic.
        /// </summary>
        private sealed class AdornerWindow : Control
        {
            #region fields and constructor

            private readonly SmartPanelBehaviorService _behaviorService;
            /// <summary>
            /// Glyph hit by the last mouse press; it receives the following move and release events
            /// and is cleared on release or when capture stops.
            /// </summary>
            private Glyph _lastClickedGlyph;

            public AdornerWindow(SmartPanelBehaviorService behaviorService)
            {
                _behaviorService = behaviorService;
                // UserPaint and AllPaintingInWmPaint make all drawing go through OnPaint, and
                // double buffering keeps the frequent full repaints during drags from flickering.
                SetStyle(ControlStyles.AllPaintingInWmPaint
                | ControlStyles.DoubleBuffer
                | ControlStyles.UserPaint
                | ControlStyles.StandardClick
                | ControlStyles.StandardDoubleClick, true);
            }

            protected override void OnResize(EventArgs e)
            {
                base.OnResize(e);
                // Repaints the whole overlay after a resize, since glyph positions may depend on
                // the window size.
                Invalidate();
            }
            #endregion

            #region Paint

            protected override void OnPaint(PaintEventArgs e)
            {
                if (BehaviorService.Adorners.Count == 0) return;
                // Each glyph later replaces this clip with its own bounds and then clears the clip
                // completely.
                e.Graphics.SetClip(e.ClipRectangle);
                foreach (SmartPanelAdorner adorner in BehaviorService.Adorners)
                {
                    DrawGlyphs(e.Graphics, adorner);
                }
            }

            private static void DrawGlyphs(Graphics graphics, SmartPanelAdorner adorner)
            {
                if (graphics == null || adorner == null) return;
                if (adorner.Glyphs.Count == 0)return;

                // Walking backwards lets null entries be removed with RemoveAt without skipping
                // the next glyph, and draws index 0 last so it ends up on top, which matches hit
                // testing where index 0 is checked first.
                for (int i = adorner.Glyphs.Count - 1; i >= 0 && adorner.Glyphs.Count > 0; i--)
                {
                    Glyph g = adorner.Glyphs[i];
                    if (g == null)
                    {
                        if (adorner.Glyphs.Count > 0) adorner.Glyphs.RemoveAt(i);
                        continue;
                    }

                    // A glyph that throws while painting does not stop the rest; its area shows
                    // the exception text instead.
                    try
                    {
                        graphics.SetClip(g.ClipBounds);
                        g.Paint(new PaintEventArgs(graphics, g.ClipBounds));
                    }
                    catch (Exception e)
                    {
                        DumpStack(graphics, g.Bounds, e);
                    }
                    finally
                    {
                        // Clearing the clip keeps one glyph's clip from carrying over to the next
                        // glyph or the next adorner.
                        graphics.ResetClip();
                    }
                }
            }
            #endregion

            #region behavior

            protected override void OnMouseDown(MouseEventArgs e)
            {
                _lastClickedGlyph = null;
                // Runs before the new glyph is stored because StopCapture also sets
                // _lastClickedGlyph to null.
                StopCapture();
                Glyph glyph;
                // Hit tests with the selection test; a null cursor means nothing was hit, so no
                // glyph is recorded and no behavior is called.
                Cursor cursor = HitTestAdorners(e.Location, null, out glyph, true);
                if (cursor == null) return;
                if (glyph == null) return;
                _lastClickedGlyph = glyph;
                glyph.Behavior?.OnMouseDown(glyph, e.Button, new Point(e.X, e.Y));
                // On the second press of a double-click the behavior gets OnMouseDown and then
                // OnMouseDoubleClick.
                if (e.Clicks == 2)
                    glyph.Behavior?.OnMouseDoubleClick(glyph, e.Button, new Point(e.X, e.Y));

                // Shows the cursor returned by the glyph that was hit.
                Cursor = cursor;
            }

            private void StopCapture()
            {
                _lastClickedGlyph = null;
                Capture = false;
            }

            protected override void OnMouseMove(MouseEventArgs e)
            {
                // The first left-button move only turns on capture and is not forwarded; moves
                // after that go to the clicked glyph.
                if (Capture)
                {
                    MoveGlyphs(e);
                }
                else
                {
                    if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
                    {
                        StartCapture();
                    }
                }
            }

            private void StartCapture()
            {
                Capture = true;
            }

            /// <summary>
            /// Does nothing when no glyph was hit on the press or the glyph has no behavior;
            /// otherwise the whole overlay is redrawn after each move.
            /// </summary>
            private void MoveGlyphs(MouseEventArgs e)
            {
                if (_lastClickedGlyph != null)
                {
                    if (_lastClickedGlyph.Behavior == null) return;
                    _lastClickedGlyph.Behavior.OnMouseMove(_lastClickedGlyph, e.Button, new Point(e.X, e.Y));
                    BehaviorService.Invalidate();
                }
            }

            protected override void OnMouseUp(MouseEventArgs e)
            {
                // The finally block clears the clicked glyph and raises the base MouseUp even if
                // the behavior throws.
                try
                {
                    if (_lastClickedGlyph != null)
                        _lastClickedGlyph.Behavior?.OnMouseUp(_lastClickedGlyph, e.Button);

                    BehaviorService.Invalidate();
                }
                finally 
                {
                    _lastClickedGlyph = null;
                    base.OnMouseUp(e);
                }
            }

            protected override void WndProc(ref Message m)
            {
                // A fresh left-button press drops any capture left over from an earlier drag
                // before the base handler dispatches OnMouseDown.
                if (m.Msg == 0x201) //WM_LBUTTONDOWN
                {
                    if (Capture)
                        StopCapture();
                }
                base.WndProc(ref m);
            }
            #endregion

            #region hit test 

            /// <summary>
            /// Sets activeGlyph to null first, so callers get null whenever no cursor is returned;
            /// for example, with two overlapping glyphs at indexes 0 and 1, index 0 is returned.
            /// </summary>
            private Cursor HitTestAdorners(Point point, GlyphCollection skipGlyphs, out Glyph activeGlyph, bool useSelection)
            {
                Glyph selectionGlyph = null;
                activeGlyph = selectionGlyph;
                if (BehaviorService.Adorners == null || BehaviorService.Adorners.Count == 0) return null;
                foreach (SmartPanelAdorner adorner in BehaviorService.Adorners)
                {
                    if (adorner.Glyphs != null && adorner.Glyphs.Count > 0)
                    {
                        for (int j = 0; j < adorner.Glyphs.Count; j++)
                        {
                            Glyph g = adorner.Glyphs[j];

                            if (skipGlyphs != null && skipGlyphs.Contains(g))
                            {
                                continue;
                            }
                            if (skipGlyphs != null && IsGlyphCovered(g, skipGlyphs, point))
                            {
                                continue;
                            }

                            Cursor cursor;
                            if ((cursor = HitTestGlyph(g, point, useSelection)) != null)
                            {
                                activeGlyph = g;
                                return cursor;
                            }
                        }
                    }
                }
                return null;
            }

            /// <summary>
            /// useSelection picks between the glyph's selection hit test and its plain hit test; a
            /// non-null cursor counts as a hit.
            /// </summary>
            private static Cursor HitTestGlyph(Glyph glyph, Point point, bool useSelection)
            {
                if (glyph == null) return null;
                return useSelection ? glyph.GetHitSelectionTest(point) : glyph.GetHitTest(point);
            }

            private static bool IsGlyphCovered(Glyph glyph, GlyphCollection glyphs, Point point)
            {
                return false;
            }
            #endregion

            #region debug

            /// <summary>
            /// Fills the failing glyph's bounds with white, draws a black border, and writes the
            /// message and stack trace inset by 2 pixels; bounds of 100 by 40 give a 96 by 36 text
            /// area.
            /// </summary>
            private static void DumpStack(Graphics graphics, Rectangle bounds, Exception ex)
            {
                using (Font font = new Font(FontFamily.GenericSansSerif.Name, 8))
                {
                    graphics.FillRectangle(Brushes.White, bounds);
                    ControlPaint.DrawBorder(graphics, bounds, Color.Black, ButtonBorderStyle.Solid);
                    RectangleF rect = (RectangleF) bounds;
                    rect.Inflate(-2, -2);

                    string text = ex.Message + "\r\n" + ex.StackTrace;
                    graphics.DrawString(text, font, Brushes.Black, rect);
                }
            }
            #endregion

            #region AdornerWindow properies

            public SmartPanelBehaviorService BehaviorService => _behaviorService;
            #endregion

            #region Internal AdornerWindow methods

            /// <summary>
            /// In Windows Forms, OnSizeChanged also calls OnResize, which invalidates this window
            /// and so repaints every adorner.
            /// </summary>
            public void UpdateAdornerInternal()
            {
                OnSizeChanged(new EventArgs());
            }
            #endregion
        }
        #endregion

        /// <summary>
        /// Represents a collection of <see cref="SmartPanelAdorner"/> objects.
        /// </summary>
        internal sealed class SmartPanelAdornersCollection : List<SmartPanelAdorner>
        {
        }
    }
}
