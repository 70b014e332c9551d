/*
 * Provides a spin-button side element for an input editor. It extends the base spin control,
 * creates two UpDownButton children and keeps them in step with its own settings: cursor, back
 * color, enabled state, fore color and FlatAppearance changes are pushed to both children, and
 * Interval and Delay are copied to them when a press lands on either one. Mouse preview events
 * arrive in container coordinates, are translated into the view's own coordinates and replayed
 * through the ordinary mouse handlers. Painting enters through IVisual.Paint, which handles
 * clipping, then InternalPaint, which draws directly or through an offscreen bitmap for opacity
 * and inset/raised effects.
 */
#pragma warning disable 1591

using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;

using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;

using GrapeCity.Win.Spread.InputMan.CellType;
using BaseSpin = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Spin;

using ButtonState = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ButtonState;
using FlatButtonAppearance = GrapeCity.Win.Spread.InputMan.CellType.FlatButtonAppearance;
using PaintEventArgs = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs;
using SymbolDirection = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.SymbolDirection;
namespace GrapeCity.Win.Views
{
    internal class SpinButtonView : BaseSpin, ISideButton, IVisual
    {
        /// <summary>
        /// Initial values for this view's Interval and Delay, and also assigned to each
        /// UpDownButton in its constructors.
        /// </summary>
        internal const int DEFAULT_INTERVAL = 60;
        internal const int DEFAULT_DELAY = 250;

        // Properties
        [System.NonSerialized]
        bool _active;

        #region ISideButton implementation
        // Properties
        ButtonPosition _position = ButtonPosition.RightInside;
        SideButtonInnerPosition _innerPosition = SideButtonInnerPosition.Last;
        ButtonVisibility _visibility = ButtonVisibility.ShowAlways;

        /// <summary>
        /// Held only on the view: they reach the child buttons only in OnPreviewMouseDown, so a new
        /// Interval or Delay takes effect on the next press of a button, not at once.
        /// </summary>
        int _interval = DEFAULT_INTERVAL;
        int _delay = DEFAULT_DELAY;
        public int Interval
        {
            get { return _interval; }
            set { _interval = value; }
        }

        public int Delay
        {
            get { return _delay; }
            set { _delay = value; }
        }

        /// <summary>
        /// The setter only stores the value; no layout or repaint is started here. Position and
        /// InnerPosition are read when the Office 2007 side-button border is drawn.
        /// </summary>
        public ButtonPosition Position 
        {
            get { return _position; }
            set
            {
                if (_position != value)
                {
                    _position = value;
                }
            }
        }

        public SideButtonInnerPosition InnerPosition
        {
            get { return _innerPosition; }
            set
            {
                if (_innerPosition != value)
                {
                    _innerPosition = value;
                }
            }
        }

        public ButtonVisibility Visibility
        {
            get { return _visibility; }
            set 
            {
                if (_visibility != value)
                {
                    _visibility = value;
                }
            }
        }

        /// <summary>
        /// In vertical orientation the buttons are stacked, so one button is as wide as the whole
        /// view; otherwise they sit side by side and each gets half. Example: horizontal width 31
        /// reads as 15 by integer division, and setting 15 makes the view 30 wide.
        /// </summary>
        public int ButtonWidth
        {
            get
            {
                if (SpinButtonOrientation == Framework.Spread.InputMan.CellType.Drawing.Renders.SpinOrientation.Vertical)
                {
                    return Size.Width;
                }
                else
                {
                    return Size.Width / 2;
                }
            }
            set
            {
                if (SpinButtonOrientation == Framework.Spread.InputMan.CellType.Drawing.Renders.SpinOrientation.Vertical)
                {
                    Size = new Size(value, ButtonHeight);
                }
                else 
                { 
                    Size = new Size(value * 2, ButtonHeight); 
                }
            }
        }
    
        /// <summary>
        /// Both orientations report the full view height, since stacking halves the height of each
        /// button but the side-button slot is measured on the whole view.
        /// </summary>
        public int ButtonHeight
        {
            get { return Size.Height; }
        }
        #endregion

        /// <summary>
        /// Setting Active propagates the flag to both children; the casts hold because
        /// CreateUpButton and CreateDownButton produce UpDownButton instances.
        /// </summary>
        public bool Active
        {
            get { return _active; }
            set
            {
                if (_active != value)
                {
                    _active = value;
                    (UpButton as UpDownButton).Active = value;
                    (DownButton as UpDownButton).Active = value;
                }
            }
        }

        /// <summary>
        /// The view's own origin expressed in the container's coordinate space.
        /// </summary>
        public Point LocationOnContainer
        {
            get
            { 
                return PointVisualToContainer(Point.Empty);
            }
        }

        /// <summary>
        /// Factory overrides used by the base spin to build its children; the up button is
        /// top-aligned with an up symbol, the down button bottom-aligned with a down symbol.
        /// </summary>
        protected override SpinButton CreateUpButton()
        {
            return new UpDownButton(this, SpinButtonAlign.Top, SymbolDirection.Up);
        }

        protected override SpinButton CreateDownButton()
        {
            return new UpDownButton(this, SpinButtonAlign.Bottom, SymbolDirection.Down);
        }

        /// <summary>
        /// Children get the cursor before the base raises the change, so they already match when
        /// listeners run.
        /// </summary>
        protected override void OnCursorChanged(EventArgs e)
        {
            UpButton.Cursor = Cursor;
            DownButton.Cursor = Cursor;

            base.OnCursorChanged(e);
        }

        /// <summary>
        /// The base handler runs first, then the container-space location is translated and
        /// replayed as an ordinary MouseDown for this view. Interval and Delay are copied only when
        /// the press targets one of the two child buttons, so the repeat it starts uses the current
        /// settings.
        /// </summary>
        protected override void OnPreviewMouseDown(MouseEventArgs e, ElementMessageContext context)
        {
            base.OnPreviewMouseDown(e, context);
            // Convert mouse coordinates
            Point pointChild = PointContainerToVisual(e.Location);
            MouseEventArgs args = new MouseEventArgs(e.Button, e.Clicks, pointChild.X, pointChild.Y, e.Delta);
            OnMouseDown(args);
            if (context.Destination == UpButton || context.Destination == DownButton)
            {
                UpButton.Interval = Interval;
                DownButton.Interval = Interval;
                UpButton.Delay = Delay;
                DownButton.Delay = Delay;
            }
        }

        /// <summary>
        /// Same translation as the press handler, replayed as MouseUp; nothing is copied to the
        /// children here.
        /// </summary>
        protected override void OnPreviewMouseUp(MouseEventArgs e, ElementMessageContext context)
        {
            base.OnPreviewMouseUp(e, context);
            // Convert mouse coordinates
            Point pointChild = PointContainerToVisual(e.Location);
            MouseEventArgs args = new MouseEventArgs(e.Button, e.Clicks, pointChild.X, pointChild.Y, e.Delta);
            OnMouseUp(args);
        }

        /// <summary>
        /// Same translation, replayed through OnClick with the translated arguments.
        /// </summary>
        protected override void OnPreviewMouseClick(MouseEventArgs e, ElementMessageContext context)
        {
            base.OnPreviewMouseClick(e, context);

            // Convert mouse coordinates
            Point pointChild = PointContainerToVisual(e.Location);
            MouseEventArgs args = new MouseEventArgs(e.Button, e.Clicks, pointChild.X, pointChild.Y, e.Delta);
            OnClick(args);
        }

        /// <summary>
        /// Disabled wins over everything; when enabled, Hover is returned if any element in the
        /// container is hot, not only this view. Hot is never returned by this helper, only Normal,
        /// Hover or Disabled.
        /// </summary>
        private ComponentState GetComponentState()
        {
            ComponentState state = ComponentState.Normal;
            if (Enabled)
            {
                if (Container.Mouse.HotElement != null)
                {
                    state = ComponentState.Hover;
                }
            }
            else
            {
                state = ComponentState.Disabled;
            }
            return state;
        }

        /// <summary>
        /// The rendered border color depends on Enabled, so both children are refreshed before the
        /// base raises the change.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            UpButton.FlatButtonAppearance.BorderColor = GetRenderedBorderColor();
            DownButton.FlatButtonAppearance.BorderColor = GetRenderedBorderColor();
            base.OnEnabledChanged(e);
        }

        /// <summary>
        /// The rendered border color also depends on ForeColor, hence the same refresh here.
        /// </summary>
        protected override void OnForeColorChanged(EventArgs e)
        {
            UpButton.FlatButtonAppearance.BorderColor = GetRenderedBorderColor();
            DownButton.FlatButtonAppearance.BorderColor = GetRenderedBorderColor();
            base.OnForeColorChanged(e);
        }

        /// <summary>
        /// White is used only when the view is disabled, no border color is set and the fore color
        /// is transparent; in every other case the configured FlatAppearance color is returned as
        /// is, including Empty.
        /// </summary>
        internal Color GetRenderedBorderColor()
        {
            if (Enabled == false && FlatAppearance.BorderColor == Color.Empty && ForeColor == Color.Transparent)
            {
                return Color.White;
            }
            return FlatAppearance.BorderColor;
        }

        /// <summary>
        /// An invisible view draws nothing, not even its children. In clipped mode the clip
        /// rectangle is cut to the view's own bounds, e.g. clip (-5,-5,20,20) with size 10x10
        /// becomes (0,0,10,10). In unclipped mode the view paints itself only when the clip touches
        /// its bounds, but children are painted whenever the clip rectangle is valid.
        /// </summary>
        void IVisual.Paint(PaintContext context, Rectangle clipRectangle)
        {
            if (!Visible)
            {
                return;
            }

            if (Clipped)
            {
                clipRectangle.Intersect(new Rectangle(Point.Empty, Size));
                if (ComponentRender.IsValidBounds(clipRectangle))
                {
                    // The previous GDI+ clip is saved and restored so the narrowed clip does not
                    // leak into painting of sibling elements.
                    Region oldClip = context.GdiplusGraphics.Clip;
                    context.GdiplusGraphics.IntersectClip(clipRectangle);
                    InternalPaint(new PaintEventArgs(context, clipRectangle));
                    context.GdiplusGraphics.Clip = oldClip;
                }
            }
            else
            {
                if (ComponentRender.IsValidBounds(clipRectangle))
                {
                    if (clipRectangle.IntersectsWith(new Rectangle(Point.Empty, Size)))
                    {
                        InternalPaint(new PaintEventArgs(context, clipRectangle));
                    }
                    OnPaintChildElements(context, clipRectangle);
                }
            }
        }

        /// <summary>
        /// With full opacity and no effect, drawing goes straight to the target graphics; in
        /// clipped mode children are painted first and the view's OnPaint draws over them.
        /// Otherwise, when opacity is nonzero and the size is not empty, everything is rendered
        /// into an offscreen bitmap, an effect and alpha are applied, and the bitmap is drawn back.
        /// Zero opacity or an empty size draws nothing.
        /// </summary>
        private void InternalPaint(PaintEventArgs e)
        {
            if (Opacity == 1 && Effect == VisualEffect.None)
            {
                if (Clipped)
                {
                    OnPaintChildElements(e.Context, e.ClipRectangle);
                }
                OnPaint(e);
            }
            else if (Opacity != 0 && Width != 0 && Height != 0)
            {
                // The bitmap matches the view's size and takes its resolution from the target
                // graphics; it is cleared to transparent so untouched pixels stay see-through.
                Image image = new Bitmap(Width, Height, e.Context.GdiplusGraphics);
                Graphics gp = Graphics.FromImage(image);
                PaintContext paintContext = new PaintContext(gp);
                PaintEventArgs args1 = new PaintEventArgs(paintContext, e.ClipRectangle);
                gp.Clear(Color.Transparent);
                if (Clipped)
                {
                    OnPaintChildElements(paintContext, e.ClipRectangle);
                }

                OnPaint(args1);

                // The offscreen context is flushed before the effect so the effect works on the
                // pixels actually drawn.
                paintContext.Flush();
                switch (Effect)
                {
                    case VisualEffect.Inset:
                        ImageRender.Insert((Bitmap)image, EffectColor);
                        break;
                    case VisualEffect.Raised:
                        ImageRender.Raised((Bitmap)image, EffectColor);
                        break;
                }

                // The color matrix keeps RGB and scales only alpha by Opacity; with Opacity 0.5 a
                // fully opaque pixel (alpha 255) is drawn at about half alpha.
                if (Opacity != 1)
                {
                    ImageAttributes imageAttributes = new ImageAttributes();
                    imageAttributes.SetColorMatrix(new ColorMatrix(new float[][]
                    {
                        new float[]{1, 0, 0, 0, 0},
                        new float[]{0, 1, 0, 0, 0},
                        new float[]{0, 0, 1, 0, 0},
                        new float[]{0, 0, 0, (float)Opacity, 0},
                        new float[]{0, 0, 0, 0, 1},
                    }));

                    e.Context.GdiplusGraphics.DrawImage(image, new Rectangle(Point.Empty, Size), 0, 0, Width, Height, GraphicsUnit.Pixel, imageAttributes);
                }
                else
                {
                    e.Context.GdiplusGraphics.DrawImage(image, new Rectangle(Point.Empty, Size), 0, 0, Width, Height, GraphicsUnit.Pixel);
                }

                // The paint context, graphics and bitmap are all disposed here, so nothing from
                // the offscreen pass outlives this call.
                paintContext.Dispose();
                gp.Dispose();
                image.Dispose();
            }
        }

        /// <summary>
        /// Only the Office 2007 theme gets extra drawing at this level; for other themes the
        /// children do all the drawing.
        /// </summary>
        protected override void OnPaintControl(PaintEventArgs e)
        {
            Theme theme = UITheme.CreateTheme(this);
            if (theme is Office2007Theme)
            {
                DrawOffice2007Theme((Office2007Theme)theme, e.Context.GdiplusGraphics, ClientRectangle);
            }
        }

        /// <summary>
        /// The side-button border is drawn only in Normal or Disabled state; while any container
        /// element is hot the border is skipped.
        /// </summary>
        private void DrawOffice2007Theme(Office2007Theme theme, Graphics graphics, Rectangle bounds)
        {
            ComponentState componentState = GetComponentState();
            if (componentState == ComponentState.Normal || componentState == ComponentState.Disabled)
            {
                Office2007ThemeHelper.DrawSideButtonBorder(theme, graphics, bounds, componentState, Position, InnerPosition);
            }
        }

        /// <summary>
        /// Children take the view's back color before the base raises the change.
        /// </summary>
        protected override void OnBackColorChanged(EventArgs e)
        {
            UpButton.BackColor = BackColor;
            DownButton.BackColor = BackColor;
            base.OnBackColorChanged(e);
        }

        /// <summary>
        /// Created on first access to FlatAppearance; its change notifications are subscribed once
        /// at creation.
        /// </summary>
        FlatButtonAppearance _flatAppearance;

        public FlatButtonAppearance FlatAppearance
        {
            get
            {
               if (_flatAppearance == null)
               {
                  _flatAppearance = new FlatButtonAppearance();
                  _flatAppearance.PropertyChanged += new PropertyChangedEventHandler(OnFlatAppearancePropertyChanged);
               }
               return _flatAppearance;
            }
        }

        /// <summary>
        /// Copies the changed setting from the view's FlatAppearance to both children. BorderColor
        /// goes through GetRenderedBorderColor instead of the raw value, so the
        /// disabled-and-transparent case gets white. Property names not listed are ignored.
        /// </summary>
        void OnFlatAppearancePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "BorderSize":
                    {
                        UpButton.FlatButtonAppearance.BorderSize = FlatAppearance.BorderSize;
                        DownButton.FlatButtonAppearance.BorderSize = FlatAppearance.BorderSize;
                    }
                    break;

                case "BorderColor":
                    {
                        UpButton.FlatButtonAppearance.BorderColor = GetRenderedBorderColor();
                        DownButton.FlatButtonAppearance.BorderColor = GetRenderedBorderColor();
                    }
                    break;

                case "CheckedBackColor":
                    {
                        UpButton.FlatButtonAppearance.CheckedBackColor = FlatAppearance.CheckedBackColor;
                        DownButton.FlatButtonAppearance.CheckedBackColor = FlatAppearance.CheckedBackColor;
                    }
                    break;

                case "MouseDownBackColor":
                    {
                        UpButton.FlatButtonAppearance.MouseDownBackColor = FlatAppearance.MouseDownBackColor;
                        DownButton.FlatButtonAppearance.MouseDownBackColor = FlatAppearance.MouseDownBackColor;
                    }
                    break;

                case "MouseOverBackColor":
                    {
                        UpButton.FlatButtonAppearance.MouseOverBackColor = FlatAppearance.MouseOverBackColor;
                        DownButton.FlatButtonAppearance.MouseOverBackColor = FlatAppearance.MouseOverBackColor;
                    }
                    break;
            }
        }

        /// <summary>
        /// Child button used for both halves of the spin; adds an Active flag, theme-dependent
        /// padding, focus handling on press and custom border drawing.
        /// </summary>
        internal class UpDownButton : SpinButton
        {
            bool _active;

            /// <summary>
            /// The constructors start each button at the view's defaults; the owner overwrites
            /// these with its own Interval and Delay when a press reaches the button.
            /// </summary>
            public UpDownButton(BaseSpin owner, SpinButtonAlign align)
                : base(owner, align)
            {
                Delay = DEFAULT_DELAY;
                Interval = DEFAULT_INTERVAL;
            }

            public UpDownButton(BaseSpin owner, SpinButtonAlign align, SymbolDirection direction)
                : base(owner, align, direction)
            {
                Delay = DEFAULT_DELAY;
                Interval = DEFAULT_INTERVAL;
            }

            /// <summary>
            /// Changing Active repaints the button, because ConvertToComponentState adds Hot for
            /// active, enabled buttons under the ActiveFlat and Professional themes.
            /// </summary>
            public bool Active
            {
                get { return _active; }
                set
                {
                    if (_active != value)
                    {
                        _active = value;
                        Refresh();
                    }
                }
            }

            /// <summary>
            /// Under ActiveFlat and Professional themes one pixel is added on each side, e.g. base
            /// (2,2,2,2) reads as (3,3,3,3). The setter stores the raw value, so under those themes
            /// reading back after a set returns one more on each side.
            /// </summary>
            public override Padding Padding
            {
                get
                {
                    Padding padding = base.Padding;
                    Theme theme = UITheme.CreateTheme(this);
                    if (theme is ActiveFlatTheme || (theme is ProfessionalTheme))
                    {
                        padding += new Padding(1);
                    }
                    return padding;
                }
                set
                {
                    base.Padding = value;
                }
            }

            /// <summary>
            /// For a left press that this button has captured and that no one has handled, keyboard
            /// focus goes to the container. If the left button is no longer reported as held at
            /// this point, the event is marked handled so later handlers skip it.
            /// </summary>
            protected override void OnPreviewMouseDown(MouseEventArgs e, ElementMessageContext context)
            {
              base.OnPreviewMouseDown(e, context);

              if (context.Destination == this && context.Handled == false)
              {
                ElementMouseDevice device = Container.Mouse as ElementMouseDevice;
                if (device != null
                  && device.CapturedElement == this
                  && e.Button == System.Windows.Forms.MouseButtons.Left
                  )
                {
                  Container.Keyboard.Focus();

                  if (System.Windows.Forms.Control.MouseButtons != e.Button)
                  {
                      context.Handled = true;
                  }
                }
              }
            }

            /// <summary>
            /// The client area is filled with the window color before the base draws the button;
            /// the extra border and separator drawing below applies only to the ActiveFlat and
            /// Professional themes.
            /// </summary>
            protected override void OnPaint(PaintEventArgs e)
            {
                ComponentRender.FillRectangle(e.Context.GdiplusGraphics, SystemColors.Window, ClientRectangle);
                base.OnPaint(e);
                ComponentState state = ConvertToComponentState(ButtonState);
                Theme theme = UITheme.CreateTheme(this);
                Rectangle rect = ClientRectangle;

                ButtonRender render = new ButtonRender(theme, state, Focused, false);
                render.Padding = Padding;

                if ((theme is ActiveFlatTheme) || (theme is ProfessionalTheme))
                {
                    // Null when the container is not an EditBase; the branches below then follow
                    // the editor-disabled path.
                    EditBase editor = Container as EditBase;

                    // Taken when the button itself is disabled or its editor is disabled. The
                    // disabled color comes from the theme's color table, with SystemColors.Control
                    // as the fallback.
                    if (state == ComponentState.Disabled || ((editor != null) && (!editor.Enabled)))
                    {
                        Color c = SystemColors.Control;
                        if (theme is ActiveFlatTheme)
                        {
                            c = ((ActiveFlatTheme)theme).ColorTable.ButtonDisabledBackColor;
                        }
                        else if (theme is ProfessionalTheme)
                        {
                            c = ((ProfessionalTheme)theme).ColorTable.ButtonDisabledBackColor;
                        }

                        // The editor is enabled but the button is disabled: a highlight frame is
                        // drawn while the container's border is Hot or Hover, then a separator
                        // line, then an inner frame in the disabled color.
                        if ((editor != null) && editor.Enabled)
                        {
                            // DrawRectangle covers width plus one pixels, so shrinking by one
                            // keeps the frame inside the client area; a 17x20 client area draws a
                            // 16x19 frame.
                            rect.Height--;
                            rect.Width--;

                            InputContainer container = editor == null ? null : editor.TopLevelElement as InputContainer;
                            if (container != null)
                            {
                                if (container.GetBorderState() == ComponentState.Hot ||
                                    container.GetBorderState() == ComponentState.Hover)
                                {
                                    e.Context.GdiplusGraphics.DrawRectangle(SystemPens.Highlight, rect);
                                }
                            }
                            
                            using (Pen p = new Pen(c))
                            {
                                // The separator runs along the edge facing the other button: the
                                // bottom edge for Top, the top edge for Bottom, the right edge for
                                // Left, and the left edge otherwise.
                                if (Align == SpinButtonAlign.Top)
                                {
                                   e.Context.GdiplusGraphics.DrawLine(p, new Point(rect.X + 1, rect.Y + rect.Height), new Point(rect.X + rect.Width, rect.Y + rect.Height));
                                }
                                else if (Align == SpinButtonAlign.Bottom)
                                {
                                   e.Context.GdiplusGraphics.DrawLine(p, new Point(rect.X + 1, rect.Y), new Point(rect.X + rect.Width, rect.Y));
                                }
                                else if (Align == SpinButtonAlign.Left)
                                {
                                   e.Context.GdiplusGraphics.DrawLine(p, new Point(rect.X + rect.Width, rect.Y + 1), new Point(rect.X + rect.Width, rect.Y + rect.Height));
                                }
                                else
                                {
                                   e.Context.GdiplusGraphics.DrawLine(p, new Point(rect.X, rect.Y + 1), new Point(rect.X, rect.Y + rect.Height));
                                }
                            }

                            // Moves the frame one pixel inward, e.g. a 16x19 frame at (0,0)
                            // becomes 14x17 at (1,1).
                            rect.Inflate(-1, -1);

                            using (Pen p = new Pen(c))
                            {
                                e.Context.GdiplusGraphics.DrawRectangle(p, rect);
                            }
                        }
                        else
                        {
                            // Disabled editor or no editor: same layout, but the outer frame uses
                            // the control color instead of the hover highlight.
                            rect.Height--;
                            rect.Width--;

                            e.Context.GdiplusGraphics.DrawRectangle(SystemPens.Control, rect);

                            using (Pen p = new Pen(c))
                            {
                                if (Align == SpinButtonAlign.Top)
                                {
                                    e.Context.GdiplusGraphics.DrawLine(p, new Point(rect.X + 1, rect.Y + rect.Height), new Point(rect.X + rect.Width, rect.Y + rect.Height));
                                }
                                else if (Align == SpinButtonAlign.Bottom)
                                {
                                    e.Context.GdiplusGraphics.DrawLine(p, new Point(rect.X + 1, rect.Y), new Point(rect.X + rect.Width, rect.Y));
                                }
                                else if (Align == SpinButtonAlign.Left)
                                {
                                    e.Context.GdiplusGraphics.DrawLine(p, new Point(rect.X + rect.Width, rect.Y + 1), new Point(rect.X + rect.Width, rect.Y + rect.Height));
                                }
                                else
                                {
                                    e.Context.GdiplusGraphics.DrawLine(p, new Point(rect.X, rect.Y + 1), new Point(rect.X, rect.Y + rect.Height));
                                }
                            }

                            rect.Inflate(-1, -1);

                            using (Pen p = new Pen(c))
                            {
                                e.Context.GdiplusGraphics.DrawRectangle(p, rect);
                            }
                        }
                    }
                    else if (state == ComponentState.Hot || state == ComponentState.Hover)
                    {
                        // In hover only the Bottom and Right buttons draw a line, on the edge they
                        // share with their partner; Top and Left buttons return with nothing more
                        // drawn.
                        if (Align != SpinButtonAlign.Bottom && Align != SpinButtonAlign.Right)
                        {
                            return;
                        }

                        Color c = SystemColors.ButtonHighlight;
                        if (theme is ActiveFlatTheme)
                        {
                            c = ((ActiveFlatTheme)theme).ColorTable.ButtonSelectedBackColor;
                        }
                        else if (theme is ProfessionalTheme)
                        {
                            c = ((ProfessionalTheme)theme).ColorTable.ButtonSelectedGradientEnd;
                        }
                        using (Pen p = new Pen(c))
                        {
                            if (Align == SpinButtonAlign.Bottom)
                            {
                                // The line stops one pixel short of each end of the edge, so it
                                // does not touch the corners.
                                e.Context.GdiplusGraphics.DrawLine(p, new Point(rect.X + 1, rect.Y), new Point(rect.X + rect.Width - 1, rect.Y));
                            }
                            else
                            {
                                e.Context.GdiplusGraphics.DrawLine(p, new Point(rect.X, rect.Y + 1), new Point(rect.X, rect.Y + rect.Height - 1));
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Starts from the base mapping, then adjusts in order. While the form lacks focus, Hot
            /// drops to Normal under ActiveFlat or Professional UI themes. Office 2007 maps Pushed
            /// to Pressed, or to Hover when another container element is hot. ActiveFlat and
            /// Professional add Hot for active, enabled buttons. A disabled button is always
            /// reported Disabled, overriding the earlier steps.
            /// </summary>
            protected override ComponentState ConvertToComponentState(ButtonState buttonState)
            {
                ComponentState state = base.ConvertToComponentState(buttonState);
                Form f = ((Container as System.Windows.Forms.Control).FindForm());
                if (f != null && (f.ContainsFocus == false))
                {
                    if (state == ComponentState.Hot)
                    {
                        if ((UITheme is ActiveFlatUITheme) || (UITheme is ProfessionalUITheme))
                        {
                            state = ComponentState.Normal;
                        }
                    }
                }

                Theme theme = UITheme.CreateTheme(this);
                if (theme is Office2007Theme)
                {
                    if ((buttonState & ButtonState.Pushed) == ButtonState.Pushed)
                    {
                        state = ComponentState.Pressed;
                    }
                    else if ((IsMouseOver == false) && (Container.Mouse.HotElement != null))
                    {
                        state = ComponentState.Hover;
                    }
                }
                else if ((theme is ActiveFlatTheme) || (theme is ProfessionalTheme))
                {
                    if (Active && Enabled)
                    {
                        // Hot is OR-ed in rather than assigned, so flags already set by the base
                        // mapping are kept alongside it.
                        state |= ComponentState.Hot;
                    }
                }

                if (Enabled == false)
                {
                    state = ComponentState.Disabled;
                }
                return state;
            }
        }
    }
}
#pragma warning restore 1591
