/*
 * A validation action that marks an editor whose value failed validation with a dotted red
 * underline. DoAction sends failures to ValidateFail, which creates or reuses one UndeeLineVisual
 * per editor and attaches it to the editor's text visual. Success and ResetAction both go to
 * ClearLineVisual, which detaches the visual and forgets the editor. UndeeLineVisual places itself
 * as a 3-pixel strip along the bottom of its host and follows the host's size and position changes
 * until it is detached.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    internal class LineNotify : ValidateAction
    {
        #region Implements
        private static readonly Color DefaultLineColor = Color.Red;
        /// <summary>
        /// One underline visual per editor; an entry exists from the first failure until that
        /// editor validates successfully or is reset.
        /// </summary>
        private Dictionary<EditBase, UndeeLineVisual> _setting = new Dictionary<EditBase, UndeeLineVisual>();
        private Color _lineColor = DefaultLineColor;

        /// <summary>
        /// Set the color of error information line.
        /// </summary>
        /// <value>
        /// Color of undee line.
        /// </value>
        [
        SRDescription("LineNotify.LineColor"),
        DefaultValue(typeof(Color), "Red")
        ]
        public Color LineColor
        {
            get
            {
                return this._lineColor;
            }
            set
            {
                // Color.Empty resets the color to red, so the property is never empty.
                if(value != Color.Empty)
                {
                    this._lineColor = value;
                }
                else
                {

                    this._lineColor = DefaultLineColor;
                }
            }
        }

        private void ValidateFail(Object sender)
        {
            var editor = sender as EditBase;
            // Targets that are not EditBase get no underline.
            if(editor == null)
            {
                return;
            }

            UndeeLineVisual result;
            // A visual left over from an earlier failure is reused; Attach detaches it from its
            // old host first, so repeated failures do not stack underlines.
            this._setting.TryGetValue(editor, out result);
            if(result == null)
            {
                result = new UndeeLineVisual(this);
                this._setting.Add(editor, result);
            }

            // If TextEditor is not a Visual, the cast yields null, and Attach only detaches and
            // stays unattached.
            result.Attach(editor.TextEditor as Visual);
        }

        private void ValidateSucess(Object sender)
        {
            ClearLineVisual(sender as EditBase);
        }

        private void ClearLineVisual(EditBase control)
        {
            if(control == null)
            {
                return;
            }

            UndeeLineVisual result;
            if(this._setting.TryGetValue(control, out result))
            {
                // The visual is detached only if it is still on this editor's current text visual;
                // the dictionary entry is dropped in either case.
                if (result.HostVisual == control.TextEditor as Visual)
                {
                    result.Detach();
                }

                this._setting.Remove(control);
            }
        }
        #endregion

        #region Override
        protected override void DoAction(ValidateContext context)
        {
            if(context == null)
            {
                return;
            }
            if(!context.IsValid)
            {
                ValidateFail(context.Target);
            }
            else
            {
                ValidateSucess(context.Target);
            }
        }

        protected override void ResetAction(ValidateContext context)
        {
            ClearLineVisual(context.Target as EditBase);
        }
        #endregion



        /// <summary>
        /// Overlay child visual that paints the underline; Size and Location are driven only by the
        /// host while attached.
        /// </summary>
        internal class UndeeLineVisual : Visual
        {
            private LineNotify _owner;
            internal GrapeCity.Framework.Spread.InputMan.CellType.Views.Visual HostVisual;
            public UndeeLineVisual(LineNotify owner) : this(owner, Color.Red)
            {
            }

            public UndeeLineVisual(LineNotify owner, Color lineColor) : this(owner, lineColor, null)
            {

            }

            private Color _lineColor = Color.Red;
            public UndeeLineVisual(LineNotify owner, Color lineColor, Visual host)
            {
                this._owner = owner;
                this._lineColor = lineColor;
                this.HostVisual = host;
                // With a null host, Attach returns before touching any container, so the visual
                // starts unattached.
                Attach(host);
            }
            public void Attach(Visual host)
            {
                // Unhooks the previous host's events and erases the old underline before moving to
                // the new host.
                Detach();
                if(host == null)
                    return;

                this.HostVisual = host;
                this.HostVisual.SizeChanged += HostVisual_SizeChanged;
                this.HostVisual.LocationChanged += HostVisual_LocationChanged;
                this.HostVisual.Container.Children.Add(this);
                this.HostVisual.Container.Children[this] = int.MaxValue;
                // Bounds are synced before invalidating, so the repainted rectangle covers the
                // underline's new position.
                SyncBoundsFromHostVisual();

                var rect = new Rectangle(this.Location, this.Size);
                this.HostVisual.Container.Display.Invalidate( rect);
                // Update after Invalidate repaints right away instead of waiting for the next
                // paint cycle.
                this.HostVisual.Container.Display.Update();
            }

            public void Detach()
            {
                if(this.HostVisual == null)
                {
                    return;
                }

                this.HostVisual.SizeChanged -= this.HostVisual_SizeChanged;
                this.HostVisual.LocationChanged -= this.HostVisual_LocationChanged;
                // The rectangle is taken before removal so the area where the underline was drawn
                // gets repainted and erased.
                var rect = new Rectangle(this.Location, this.Size);
                this.HostVisual.Container.Children.Remove(this);
                this.HostVisual.Container.Display.Invalidate(rect);
                this.HostVisual.Container.Display.Update();
                // Cleared last because the lines above still use the host; this also makes
                // IsAttached false, so Size and Location accept assignments again.
                this.HostVisual = null;
            }

            protected bool IsAttached
            {
                get
                {
                    return this.HostVisual != null;
                }
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                // With the strip 3 pixels high, start and end sit on y = 2; DrawUndeeLine moves
                // them to y = 1 and then draws on rows 0, 1 and 2.
                Point start = new Point(0, this.Height - 1);
                Point end = new Point(Width, this.Height - 1);
                DrawUndeeLine(e, start, end, this._owner.LineColor);
                base.OnPaint(e);
            }

            private static void DrawUndeeLine(PaintEventArgs e, Point start, Point end, Color lineColor)
            {
                start.Offset(0, -1);
                end.Offset(0, -1);
                System.Drawing.Graphics g = e.Context.GdiplusGraphics;
                using (var pen = new System.Drawing.Pen(lineColor))
                {
                    // Rows 0 and 2 use a 1-on, 3-off dash, with row 2 starting 2 pixels further
                    // right; row 1 uses a 1-on, 1-off dash starting at x = 1. The staggered dots
                    // make up the underline pattern.
                    pen.DashPattern = new float[] { 1, 3 };
                    g.DrawLine(pen, start.X, start.Y - 1, end.X, end.Y - 1);
                    g.DrawLine(pen, start.X + 2, start.Y + 1, end.X, end.Y + 1);
                    pen.DashPattern = new float[] { 1, 1 };
                    g.DrawLine(pen, start.X + 1, start.Y, end.X, end.Y);
                }
            }

            private void HostVisual_SizeChanged(object sender, EventArgs e)
            {
                SyncBoundsFromHostVisual();
            }

            private void HostVisual_LocationChanged(object sender, EventArgs e)
            {
                SyncBoundsFromHostVisual();
            }

            private void SyncBoundsFromHostVisual()
            {
                // Writes through base because the overridden Size and Location ignore assignments
                // while attached. The strip spans the host's width and covers its bottom 3 rows,
                // converted to container coordinates.
                base.Size = new Size(HostVisual.Width, 3);
                var position = new Point(0, HostVisual.Height - 3);
                base.Location = HostVisual.PointVisualToContainer(position);
            }

            public override Size Size
            {
                get
                {
                    return base.Size;
                }
                set
                {

                    // While attached, outside writes are ignored so that the bounds always follow
                    // the host.
                    if (!this.IsAttached)
                    {
                        base.Size = value;
                    }
                }
            }

            public override Point Location
            {
                get
                {
                    return base.Location;
                }
                set
                {
                    if (!this.IsAttached)
                    {
                        base.Location = value;
                    }
                }
            }
        }
    }
}
