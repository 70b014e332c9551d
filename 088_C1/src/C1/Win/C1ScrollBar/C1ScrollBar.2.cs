/*
 * Implements an owner-drawn scroll bar control that paints itself in one of three looks: a
 * style-driven custom look, OS visual styles, or the classic look. With SmoothTransitions on, it
 * fades between visual states. Property setters, size, enable and theme changes mark the layout
 * dirty or request a render. OnPaint then recalculates the button, track and thumb rectangles when
 * needed, renders the whole control into an off-screen bitmap, and can blend the old and new pixel
 * frames over timer-driven repaints. Mouse handlers hit-test against the same rectangles, drive
 * the repeat timer and thumb drags, and raise Scroll and ValueChanged; user scrolling stops at
 * Maximum - LargeChange + 1.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.C1ScrollBar.Style;
using C1.Win.Themes.Shared;

namespace C1.Win.C1ScrollBar
{
    //---------------------------------------------------------------------------

    [ToolboxItem(false)]
    internal class C1ScrollBar : Control, IC1ThemeControl1
    {
        //-----------------------------------------------------------------------

        static readonly Color trackBackColor = Color.FromArgb(255, 233, 231, 227);
        /// <summary>
        /// Together with trackBackColor above, these are fill colours used only by PaintClassic:
        /// trackBackColor for idle track segments and trackPressedColor for a segment held down by
        /// the mouse.
        /// </summary>
        static readonly Color trackPressedColor = Color.FromArgb(255, 21, 23, 27);

        /// <summary>
        /// Maximum distance in pixels the pointer may stray across the track during a thumb drag.
        /// Beyond it HandleMouseMove uses a zero delta, so the thumb jumps back to where the drag
        /// started and the value returns to dragStartValue until the pointer comes back within
        /// range.
        /// </summary>
        const int DragTolerance = 150;

        /// <summary>
        /// Runs once per type: records whether the themes feature can be queried and precomputes
        /// the factor that turns Stopwatch ticks into 100-nanosecond units for GetTimestamp.
        /// </summary>
        static C1ScrollBar()
        {
            // Default for a low-resolution Stopwatch, whose timestamps already count
            // 100-nanosecond DateTime ticks. With a high-resolution counter the factor is 1e7 /
            // Frequency: a 3 MHz counter gives about 3.33, so 3,000,000 counter ticks (one second)
            // become 10,000,000.
            timestampScale = 1.0;

            // OS support visual styles - available only on Windows XP or newer
            try { themesSupported = OSFeature.Feature.IsPresent(OSFeature.Themes); }
            catch { /*ignore exception when the feature cannot be queried*/ }

            // calculate the scale of the timestamp to 100-nanosecond ticks
            if(Stopwatch.IsHighResolution)
            {
                // t / Stopwatch.Frequency * 10000000 == t * (1e+7 / (double)Stopwatch.Frequency)
                timestampScale = 1e+7 / Stopwatch.Frequency;
            }
        }

        /// <summary>
        /// Style engine supplying sizes, brushes, colours and glyphs for the custom look. The
        /// constructor subscribes to its StyleChanged so any style edit re-runs layout; Dispose
        /// disposes and nulls it.
        /// </summary>
        ScrollBarStyle style;

        /// <summary>
        /// Range defaults to 0..100 with LargeChange 10, so the thumb covers about 10/101 of the
        /// free track and the user can scroll up to 100 - 10 + 1 = 91.
        /// </summary>
        int maximum = 100;
        /// <summary>
        /// Raw step values. The SmallChange and LargeChange getters cap them, while layout, thumb
        /// positioning and the maxStart limits read the raw largeChange field directly.
        /// </summary>
        int smallChange = 1;
        int largeChange = 10;

        /// <summary>
        /// Geometry in client coordinates, rebuilt by CalculateLayout. trackRect spans both
        /// buttons. thumbRect is the full thumb slot used for hit-testing, dragging and splitting
        /// the track, and thumbInnerRect is that slot inset by the thumb padding, used to draw the
        /// thumb. backgroundRect is the inner-margin strip of the custom look and is empty in
        /// system style.
        /// </summary>
        Rectangle backgroundRect,   // background rectangle
                trackRect,          // effective track rectangle, buttons included
                startButtonRect,    // left/up button rectangle
                endButtonRect,      // right/down button rectangle
                thumbRect,          // thumb rectangle
                thumbInnerRect;     // thumb rectangle without padding

        // element states
        PartState
            startButtonState,
            endButtonState,
            startTrackState,
            endTrackState,
            trackState,
            thumbState;

        // smooth transitions
        static double timestampScale;
        /// <summary>
        /// Created on the first animated render and kept until Dispose. It fires every 25 ms on a
        /// thread-pool thread, and OnAnimationTimer posts an Invalidate back through the
        /// SynchronizationContext captured at creation.
        /// </summary>
        System.Threading.Timer animationTimer;
        /// <summary>
        /// Both values are in 100-nanosecond units from GetTimestamp. The duration is the style's
        /// AnimationDuration constant times 10,000, so that constant is taken as milliseconds.
        /// </summary>
        long animationStart, animationDuration;
        /// <summary>
        /// Last blend weight written to the buffer, 1..255, or 0x100 right after a fade starts and
        /// before any blended frame has been shown. OnPaint compares against it to skip redundant
        /// copies.
        /// </summary>
        uint animationStep;
        /// <summary>
        /// Pixel arrays the size of the client area, allocated only when the buffer is created with
        /// smooth transitions on. currentFrame always mirrors what the buffer shows, fromFrame
        /// holds the image a fade starts from, and toFrame the newly rendered target. OnPaint swaps
        /// the references instead of copying.
        /// </summary>
        int[] fromFrame, toFrame, currentFrame;
        /// <summary>
        /// bufferRect is the full extent of the buffer bitmap, used for every LockBits call.
        /// </summary>
        Rectangle bufferRect;
        /// <summary>
        /// Off-screen 32bpp premultiplied bitmap the control renders into. ClearAnimation drops it
        /// on resize so the next paint recreates it at the new client size.
        /// </summary>
        Bitmap buffer;

        /// <summary>
        /// Drives auto-repeat while a button or track segment is held. The first tick comes after
        /// FirstScrollDelay, and later ticks at the arrow or track interval set in
        /// OnRepeatTimerTick.
        /// </summary>
        Timer repeatTimer;

        /// <summary>
        /// pressedPart is the part pressed with the left button since mouse down, None once
        /// released. repeatingPart is set on the first repeat tick and selects the rectangle the
        /// pointer must still be over for another step.
        /// </summary>
        ScrollPart repeatingPart, pressedPart;
        /// <summary>
        /// Pointer location, thumb location and clamped value at the start of a thumb drag.
        /// HandleMouseMove computes each drag step relative to these rather than incrementally, so
        /// rounding errors do not accumulate.
        /// </summary>
        Point dragStartPoint, dragStartThumb;
        /// <summary>
        /// currentValue backs Value. The mouse paths write it directly, bypassing the setter's
        /// range check and render logic, and raise ValueChanged themselves; minimum defaults to 0.
        /// </summary>
        int dragStartValue, currentValue, minimum;
        /// <summary>
        /// inactive is set by UpdateHitTest when the control is disabled or the range is smaller
        /// than LargeChange. tooSmall is set by CalculateLayout when the buttons do not fit, and
        /// hasThumb when a thumb was laid out. Painters and mouse handling consult all three.
        /// </summary>
        bool animating, vertical, useSystemStyle, hasThumb, inactive, tooSmall;
        /// <summary>
        /// These start true so the first paint lays out and renders without a fade. RequestRender
        /// sets needsRender and ORs into skipAnimation, and OnPaint clears them.
        /// </summary>
        bool layoutDirty = true, skipAnimation = true, needsRender = true, smoothTransitions = true;
        /// <summary>
        /// Whether the OS reports visual-style support; stays false if the query throws.
        /// </summary>
        static bool themesSupported;

        /// <summary>
        /// Relative key paths for ApplyThemeSettings, composed as section plus state folder plus
        /// property, for example ThemeTrack + StateHot + BackgroundHorz.
        /// </summary>
        const string ThemeRoot = @"C1ScrollBar\",
            ThemeCommon = @"C1ScrollBar\Common\",
            ThemeTrack = @"C1ScrollBar\Track\",
            ThemeButtons = @"C1ScrollBar\Buttons\",
            ThemeThumb = @"C1ScrollBar\Thumb\",
            StateDefault = @"Default\",
            StateDisabled = @"Disabled\",
            StateHot = @"Hot\",
            StatePressed = @"HotPressed\",
            StateHover = @"Hover\";

        // returns true if the control state is XP visual styled
        static bool IsThemed { get
        {
            // Evaluated on every system-style paint rather than cached, so a run-time theme switch
            // changes the painter on the next render.
            bool themed = false;
            try { themed = themesSupported && ThemeNative.IsAppThemed() && ThemeNative.IsThemeActive(); }
            catch { /*ignore exception when the theme API is not available*/ }
            return themed;
        } }

        /// <summary>
        /// The orientation is fixed at construction; nothing else writes the vertical field.
        /// </summary>
        public C1ScrollBar(bool vertical)
        {
            this.vertical = vertical;

            // prevent flickering
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            // Opaque plus AllPaintingInWmPaint, together with WM_ERASEBKGND being swallowed in
            // WndProc, means nothing clears the window before OnPaint draws the full-size buffer.
            SetStyle(ControlStyles.Opaque, true);
            // Framework double buffering is off because OnPaint already composes into its own
            // bitmap.
            SetStyle(ControlStyles.OptimizedDoubleBuffer, false);
            // StandardClick is off, so mouse presses here drive scrolling and are not turned into
            // Click events.
            SetStyle(ControlStyles.StandardClick, false);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.UseTextForAccessibility, false);

            // not focused action
            TabStop = false;

            // Any style change re-runs layout, since sizes, margins and the animation duration are
            // read during CalculateLayout.
            style = new ScrollBarStyle();
            style.StyleChanged += new EventHandler((s, e) => { InvalidateLayout(); });

            // auto-repeat on button press and hold
            repeatTimer = new Timer();
            // The tick handler advances repeated scrolling. The timer starts disabled and is
            // enabled only by HandleMouseDown.
            repeatTimer.Tick += this.OnRepeatTimerTick;
        }

        /// <summary>
        /// Releases the repeat timer, the render buffer, the animation timer and the style. The
        /// fields are nulled, so a late OnAnimationTimer callback, which checks animationTimer,
        /// does nothing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                if(repeatTimer != null)
                {
                    repeatTimer.Dispose();
                    repeatTimer = null;
                }
                ClearAnimation();
                if(animationTimer != null)
                {
                    animationTimer.Dispose();
                    animationTimer = null;
                }
                if(style != null)
                {
                    style.Dispose();
                    style = null;
                }
            }
            base.Dispose(disposing);
        }

        //-----------------------------------------------------------------------

        /// <summary>
        /// Gets the C1ScrollBar style properties.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ScrollBarStyle Style { get { return style; } }

        /// <summary>
        /// Gets a value indicating whether the scroll bar is vertically aligned.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool VerticalScroll { get { return vertical; } }

        /// <summary>
        /// Gets or sets values indicating whether the scroll bar is styled in OS-native appearance.
        /// </summary>
        [DefaultValue(false)]
        public bool UseSystemStyle
        {
            // Switching looks changes every size and margin, so the setter re-runs layout and
            // jumps straight to the new image.
            get { return useSystemStyle; }
            set { if(useSystemStyle != value) { useSystemStyle = value; InvalidateLayout(); } }
        }

        /// <summary>
        /// Gets or sets values indicating whether the scroll bar uses animations when its appearance is changed.
        /// </summary>
        [DefaultValue(true)]
        public bool SmoothTransitions
        {
            get { return smoothTransitions; }
            set
            {
                // Turning transitions on or off discards the buffer, because the frame arrays are
                // allocated only when a buffer is created with transitions enabled. The next paint
                // rebuilds both without a fade.
                if(smoothTransitions != value)
                {
                    smoothTransitions = value;
                    ClearAnimation();
                    RequestRender(true);
                }
            }
        }

        /// <summary>
        /// Gets or sets a numeric value that represents the current position of the scroll box on the scroll bar control.
        /// </summary>
        [Bindable(true)]
        [DefaultValue(0)]
        public int Value
        {
            get { return currentValue; }
            set
            {
                // Setting the current value again does nothing and raises no event.
                if(currentValue != value)
                {
                    // The mouse paths stop at Maximum - LargeChange + 1, but this setter accepts
                    // any value up to Maximum. UpdateThumbPosition caps the thumb at the end of
                    // the track for values beyond that.
                    if(value < minimum || value > maximum) { throw new ArgumentOutOfRangeException( "Value" ); }

                    currentValue = value;

                    // Geometry is only touched when a handle exists and the control is visible;
                    // otherwise OnVisibleChanged forces a full layout later. A render is requested
                    // only if the thumb moved by at least one pixel.
                    if(this.IsHandleCreated && this.Visible && UpdateThumbPosition())
                    {
                        // Hover states follow the moved thumb, but RefreshHover(false) leaves them
                        // alone while a mouse button is down.
                        RefreshHover( false );
                        RequestRender( true );
                    }

                    // Raised whenever the value changes, whether or not the control is visible.
                    RaiseValueChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the lower limit of values of the scrollable range.
        /// </summary>
        [DefaultValue(0)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public int Minimum
        {
            get { return minimum; }
            set
            {
                // Keeps minimum <= currentValue <= maximum in order. Maximum is raised silently
                // first. Then the value is pulled up through the Value setter, raising
                // ValueChanged, while minimum still holds its old value so that setter's range
                // check passes. Example: range 0..100 with value 5 and Minimum = 20 gives value
                // 20, then minimum 20.
                if(minimum != value)
                {
                    if(maximum < value) maximum = value;
                    if(currentValue < value) Value = value;

                    minimum = value;

                    // RefreshHover(true) recomputes part states even with a mouse button down,
                    // since a changed range can enable or disable the whole bar.
                    RefreshHover( true );
                    InvalidateLayout();
                }
            }
        }

        /// <summary>
        /// Gets or sets the upper limit of values of the scrollable range.
        /// </summary>
        [DefaultValue(100)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public int Maximum
        {
            get { return maximum; }
            set
            {
                // Mirror of Minimum: minimum is lowered silently, then the value is pulled down
                // through Value before maximum changes. Example: range 0..100 with value 80 and
                // Maximum = 50 gives value 50, then maximum 50.
                if(maximum != value)
                {
                    if(minimum > value) minimum = value;
                    if(currentValue > value) Value = value;

                    maximum = value;

                    RefreshHover( true );
                    InvalidateLayout();
                }
            }
        }

        /// <summary>
        /// Gets or sets the value to be added or subtracted to the Value property 
        /// when the scroll box is moved a small distance.
        /// </summary>
        [DefaultValue(1)]
        public int SmallChange
        {
            // Never reports more than the raw largeChange field: SmallChange 20 with LargeChange
            // 10 reads back 10. Zero is accepted, and RepeatScroll then takes no step for arrow
            // presses.
            get { return Math.Min( smallChange, largeChange ); }
            set { if(value < 0) throw new ArgumentOutOfRangeException( "SmallChange" ); smallChange = value; }
        }

        /// <summary>
        /// Gets or sets a value to be added or subtracted to the Value property 
        /// when the scroll box is moved a large distance.
        /// </summary>
        [DefaultValue(10)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public int LargeChange
        {
            // Capped by the size of the range. With Minimum 0 and Maximum 5, a LargeChange of 10
            // reads back 6, and UpdateHitTest then finds 5 < 6 and marks the bar inactive.
            get { return Math.Min( largeChange, maximum - minimum + 1 ); }
            set
            {
                // Zero is coerced to 1 instead of being rejected; negatives throw.
                if(value <= 0)
                {
                    if(value < 0) throw new ArgumentOutOfRangeException( "LargeChange" );
                    value = 1;
                }

                if(largeChange != value)
                {
                    largeChange = value;
                    // Thumb length and the enabled state depend on LargeChange, so states and
                    // layout are refreshed.
                    RefreshHover( true );
                    InvalidateLayout();
                }
            }
        }

        //-----------------------------------------------------------------------

        public event EventHandler<ScrollEventArgs> Scroll;

        /// <summary>
        /// Subscribers may change e.NewValue. RepeatScroll reads it back after raising, so a
        /// handler can alter or cancel an arrow or page step.
        /// </summary>
        protected virtual void OnScroll(ScrollEventArgs e)
        {
            if(Scroll != null) Scroll( this, e );
        }

        /// <remarks>
        /// Invokes <see cref="OnScroll"/>, if not disposed.
        /// </remarks>
        internal void RaiseScroll(ScrollEventArgs a) { if(!this.IsDisposed) OnScroll( a ); }

        public event EventHandler ValueChanged;

        /// <summary>
        /// Raised by the Value setter and after arrow, page and drag steps; handlers run
        /// synchronously inside the mouse or timer handler that changed the value.
        /// </summary>
        protected virtual void OnValueChanged(EventArgs e)
        {
            if(ValueChanged != null) ValueChanged( this, e );
        }

        /// <remarks>
        /// Invokes <see cref="OnValueChanged"/>, if not disposed.
        /// </remarks>
        internal void RaiseValueChanged() { if(!this.IsDisposed) OnValueChanged( EventArgs.Empty ); }

        //-----------------------------------------------------------------------

        public void ResetThickness()
        {
            // Sets only the cross-axis size to the system scroll bar thickness, leaving the length
            // alone.
            if(!vertical) Height = SystemInformation.HorizontalScrollBarHeight;
            else Width = SystemInformation.VerticalScrollBarWidth;
        }

        //-----------------------------------------------------------------------

        // uses high performance counter for smooth animation
        static long GetTimestamp()
        {
            // The result is in 100-nanosecond units at any Stopwatch frequency, matching the units
            // of animationStart and animationDuration.
            return (long)(Stopwatch.GetTimestamp() * timestampScale);
        }

        /// <summary>
        /// Clears out animation.
        /// </summary>
        void ClearAnimation()
        {
            // Frame arrays exist only alongside the buffer, so they are dropped together, and a
            // null buffer makes the next OnPaint allocate fresh ones at the current client size.
            // Callers other than Dispose also request a render that skips animation.
            if(buffer != null)
            {
                // free the frames
                fromFrame = null;
                toFrame = null;
                currentFrame = null;
                // ... and the bitmap
                buffer.Dispose();
                buffer = null;
            }
        }

        /// <summary>
        /// Performs linear color interpolation.
        /// </summary>
        unsafe void BlendFrames(uint a)
        {
            // Blends fromFrame toward toFrame into currentFrame with weight a/256 for the target,
            // where a is 1..255 from OnPaint. Each colour channel is multiplied within its own
            // byte lane so the product lands one byte higher, is masked, and is shifted back by 8.
            int count = currentFrame.Length;

            // Pinning all three arrays lets the loop walk them with raw pointers. They all have
            // the same length because OnPaint allocates them together.
            fixed(int* pFrom = &fromFrame[0], pTo = &toFrame[0], pOut = &currentFrame[0])
            {
                uint* from = (uint*)pFrom, to = (uint*)pTo, output = (uint*)pOut;
                // The two weights sum to 0x101 rather than 0x100, so a full channel stays full:
                // 0xFF * 0x101 = 0xFFFF, whose high byte is 0xFF.
                uint inverse = 0x100u + 1u - a;

                for(int i = 0; i < count; ++i, ++from, ++to, ++output)
                {
                    uint f = *from;
                    uint t = *to;

                    // Worked example for blue with a = 0x80: inverse = 0x81, so from 0xFF and to
                    // 0x00 give 0xFF * 0x81 = 0x807F, masked to 0x8000, later shifted to 0x80,
                    // roughly halfway. Red and green work the same two and one bytes higher, and
                    // no lane sum can exceed 0xFFFF within its lane, so nothing spills into the
                    // next channel.
                    uint r =  ((f & 0xFF0000u) * inverse + (t & 0xFF0000u) * a) & 0xFF000000u;
                    r |=      ((f & 0x00FF00u) * inverse + (t & 0x00FF00u) * a) & 0x00FF0000u;
                    // After the three lanes are combined, the final shift right by 8 returns each
                    // channel to its byte, and alpha is set to 0xFF on every output pixel.
                    r |=      ((f & 0x0000FFu) * inverse + (t & 0x0000FFu) * a) & 0x0000FF00u;

                    *output = (r >> 8) | 0xFF000000u;
                }
            }
        }

        /// <summary>
        /// Requests <see cref="Control.Invalidate()"/>, if animation is progressing.
        /// </summary>
        void OnAnimationTimer(object a)
        {
            // 'a' - syncCtx
            if(a != null && animationTimer != null)
            {
                // Runs on a thread-pool thread, so the invalidate is posted to the UI context
                // captured when the timer was created. The timer keeps ticking until Dispose but
                // only invalidates while animating. If no context was current at creation, the
                // ticks do nothing.
                try { ((System.Threading.SynchronizationContext)a).Post( obj => { if(animating && !this.IsDisposed) base.Invalidate( false ); }, null ); }
                catch(Exception) { /*ignore exceptions, if the control has no handle yet*/ }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Paint has two phases. When a render was requested, it redraws the widget into the
            // buffer and captures pixels for a fade if enabled. Otherwise it advances an active
            // fade by blending frames into the buffer. In both cases the buffer is then copied to
            // the screen.
            Rectangle client = this.ClientRectangle;
            // Number of 32-bit pixels in the client area. This is also the length of each frame
            // array and the count copied through LockBits.
            int pixelCount = client.Width * client.Height;
            // Set when this paint starts a new fade. The old image has then already been drawn, so
            // the blend and the final draw below are skipped.
            bool started = false;

            // draw animated or solid bitmap
            if(needsRender)
            {
                needsRender = false;

                // Buffer and frame arrays are created together at the current client size;
                // ClearAnimation drops them on every resize.
                if(buffer == null) // initial rendering
                {
                    bufferRect = new Rectangle( 0, 0, client.Width, client.Height );
                    buffer = new Bitmap( client.Width, client.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb );
                    if(smoothTransitions)
                    {
                        fromFrame = new int[pixelCount];
                        toFrame = new int[pixelCount];
                        currentFrame = new int[pixelCount];
                    }
                }

                // Jumps straight to the new image. The render below then lands in currentFrame,
                // keeping it equal to what is shown.
                if(skipAnimation || !smoothTransitions)
                {
                    // jump to target state
                    skipAnimation = false; animating = false;
                }
                else if(!animating || animationStep < 0x100)
                {
                    // A fade starts when idle, or restarts from the last blended frame if one has
                    // been shown. While animationStep is still 0x100 (fade begun, nothing blended
                    // yet), this branch is skipped: the new render simply replaces the target and
                    // the timing is kept.
                    if(animationTimer == null)
                    {
                        // start smooth animation
                        animationTimer = new System.Threading.Timer( OnAnimationTimer, System.Threading.SynchronizationContext.Current, 25, 25 );
                    }

                    // get the time of animation starting
                    animationStart = GetTimestamp();

                    // the displayed frame becomes the starting frame
                    int[] swap = fromFrame;
                    // currentFrame holds what is on screen (the final frame or the last blend), so
                    // it becomes the start of the fade. The old fromFrame array is recycled as
                    // scratch space for blends.
                    fromFrame = currentFrame;
                    currentFrame = swap;

                    // The previous image goes on screen now, because started skips the normal draw
                    // at the end of this paint and the buffer is about to be overwritten.
                    e.Graphics.DrawImage( buffer, client.X, client.Y, client.Width, client.Height );

                    // 0x100 marks a fade that has started but has nothing blended yet. started
                    // makes the step logic wait for the next timer-driven paint.
                    animationStep = 0x100; animating = true; started = true;
                }

                // re-render widget on the buffer
                using(Graphics gfx = Graphics.FromImage( buffer )) PaintScrollBar( gfx, bufferRect );

                // Reads the fresh render back into managed memory: into toFrame as the fade
                // target, or into currentFrame when jumping, so currentFrame keeps mirroring the
                // buffer.
                if(smoothTransitions)
                {
                    // copy the rendered image to the frame
                    System.Drawing.Imaging.BitmapData data = buffer.LockBits( bufferRect, System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb );
                    System.Runtime.InteropServices.Marshal.Copy( data.Scan0, animating ? toFrame : currentFrame, 0, pixelCount );
                    buffer.UnlockBits( data );
                }
            }

            // Advances an active fade, then shows the buffer. This runs on timer invalidates and
            // on any paint without a pending render.
            if(!started)
            {
                // continue animation
                if(animating)
                {
                    // Maps elapsed time to a weight of 1..256 with rounding. With
                    // animationDuration 2,000,000 (200 ms) and 1,000,000 elapsed, 127.5 + 0.5
                    // truncates to 128, plus 1 gives 129. Reaching the full duration gives 256,
                    // which ends the fade.
                    uint step = (uint)((double)((GetTimestamp() - animationStart) * 255L) / animationDuration + 0.5) + 1;

                    if(step >= 0x100) // animation is finished
                    {
                        // switch to final frame
                        int[] swap = toFrame;
                        // The finished target is swapped into currentFrame so it again mirrors the
                        // buffer, and toFrame is recycled.
                        toFrame = currentFrame;
                        currentFrame = swap;
                        animating = false;
                    }
                    else if(animationStep != step)
                    {
                        // interpolation
                        BlendFrames( step );
                    }

                    // Copies currentFrame into the buffer only when the step changed. If the fade
                    // ends on the first timer paint with step exactly 256, nothing is copied, and
                    // nothing needs to be, because the buffer still holds the target render from
                    // the start of the fade.
                    if(animationStep != step)
                    {
                        animationStep = step;
                        System.Drawing.Imaging.BitmapData data = buffer.LockBits( bufferRect, System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb );
                        System.Runtime.InteropServices.Marshal.Copy( currentFrame, 0, data.Scan0, pixelCount );
                        buffer.UnlockBits( data );
                    }
                }

                // render widget on graphics space
                if(buffer != null)
                    e.Graphics.DrawImage( buffer, client.X, client.Y, client.Width, client.Height );
            }

            // Paint subscribers draw on top of the buffer that was just copied.
            base.OnPaint(e);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            // Becoming visible forces a fresh layout and an unanimated render, because Value
            // changes made while hidden did not move the thumb.
            if(this.Visible) { layoutDirty = true; skipAnimation = true; needsRender = true; }
            base.OnVisibleChanged(e);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // Discards the buffer so the next paint allocates it at the new size, then re-lays out
            // without fading.
            ClearAnimation();
            InvalidateLayout();
            base.OnSizeChanged(e);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            // Enabling or disabling switches every part to or from Disabled. RefreshHover(true)
            // applies that even while a button is held, and the render skips the fade.
            RefreshHover( true );
            RequestRender( true );
            base.OnEnabledChanged(e);
        }

        protected override void OnRightToLeftChanged(EventArgs e)
        {
            // Right-to-left decides the side of the vertical background strip and the direction of
            // the horizontal thumb, both set during layout.
            InvalidateLayout();
            base.OnRightToLeftChanged(e);
        }

        protected override Rectangle GetScaledBounds(Rectangle bounds, SizeF factor, BoundsSpecified specified)
        {
            // Drops the thickness axis from auto-scaling, so form scaling changes only the bar's
            // length.
            if(vertical) specified &= ~BoundsSpecified.Width;
            else specified &= ~BoundsSpecified.Height;
            return base.GetScaledBounds( bounds, factor, specified );
        }

        protected override void WndProc(ref Message m)
        {
            switch(m.Msg)
            {
                // Returning without calling base skips default erasing, so nothing is cleared
                // between frames.
                case WM_ERASEBKGND:
                    m.Result = new IntPtr( 1 ); // the background is painted by the control
                    return;

                // A system theme or metrics change can alter arrow sizes and whether visual styles
                // apply, so layout is redone.
                case WM_THEMECHANGED:
                    InvalidateLayout();
                    break;
            }

            base.WndProc(ref m);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Presses that HandleMouseDown reports as handled skip base.OnMouseDown, so no
            // MouseDown event is raised for them.
            if(!this.IsDisposed && !HandleMouseDown(e))
                base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Left-button releases that end a recorded press are always handled, so they raise no
            // MouseUp.
            if(!this.IsDisposed && !HandleMouseUp(e))
                base.OnMouseUp(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            // Entering and leaving re-evaluate hover states from the current cursor position, and
            // the render is animated so parts fade into and out of hover. While any mouse button
            // is held, nothing changes.
            if(!this.IsDisposed)
            {
                // update target hot surface
                if(RefreshHover(false))
                    RequestRender( false );

                base.OnMouseEnter(e);
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            // Leaving clears hover through the same hit test, because the cursor is now outside
            // trackRect.
            if(!this.IsDisposed)
            {
                // update target hot surface
                if(RefreshHover(false))
                    RequestRender( false );

                base.OnMouseLeave(e);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if(!this.IsDisposed)
            {
                // Mouse-move handling runs before base, so MouseMove subscribers see the value
                // already updated by a drag.
                HandleMouseMove(e);
                base.OnMouseMove(e);
            }
        }

        void InvalidateLayout()
        {
            // Geometry changes are shown without a fade: CalculateLayout runs on the next paint,
            // and its result replaces the image directly.
            layoutDirty = true;
            RequestRender(true); // skip animation
        }

        /// <summary>
        /// Requests the scroll bar be re-rendered and repainted.
        /// </summary>
        void RequestRender(bool a /* skip animation */)
        {
            // skipAnimation accumulates. One skipping request before the next paint suppresses the
            // fade even if later requests ask for animation.
            needsRender = true;
            skipAnimation |= a;

            // Invalidate(false) leaves child controls alone; the actual rendering happens in
            // OnPaint.
            base.Invalidate(false);
        }

        /// <summary>
        /// Renders entire state of the scroll bar control.
        /// </summary>
        internal void PaintScrollBar(Graphics a, Rectangle b)
        {
            // Layout is computed here only when dirty, using the target Graphics for its DPI, so a
            // series of property changes costs one CalculateLayout.
            if(layoutDirty)
            {
                // re-calculate scrollbar sections
                layoutDirty = false;
                CalculateLayout(a, b);
            }

            // The custom look applies unless UseSystemStyle is set. System style uses visual
            // styles when they are currently active, and the classic look otherwise.
            if(!useSystemStyle)
                PaintCustom(a, b); // render rich styled widget
            else
            {
                if(IsThemed)
                    PaintThemed(a, b); // use OS visual styles
                else
                    PaintClassic(a, b); // use classic look
            }
        }

        /// <summary>
        /// Calculates the thumb section positions and button sections.
        /// </summary>
        void CalculateLayout(Graphics a, Rectangle rc)
        {
            // Computes all rectangles along one axis. In the custom look the area is first shrunk
            // by the style margins. The two buttons go at the ends, the thumb is sized in
            // proportion to largeChange over the range, and UpdateThumbPosition places it for the
            // current value.
            ScrollBarStyle st = style;  // style engine

            int thick;      // scrollbar button thickness
            int length;     // minimal thumb length

            int padalong = 0;   // thumb button margin along the track
            int padaside = 0;   // thumb button margin across the track

            // DPI factor from the target Graphics, for example 1.5 at 144 DPI, applied to each
            // style size.
            float dpi = a.DpiY / 96.0f;

            if(!useSystemStyle)
            {
                // self-styled scrollbar

                backgroundRect = rc;

                // Margins and paddings truncate after adding 0.1, so values a hair under an
                // integer still reach it. A 3 px margin at 1.5 gives 4.5 + 0.1, which truncates to
                // 4.
                int marginalong = (int)(dpi * st.ConstSet[StyleConst.MarginAlong] + 0.1f);
                int margininner = (int)(dpi * st.ConstSet[StyleConst.MarginInner] + 0.1f);
                int marginouter = (int)(dpi * st.ConstSet[StyleConst.MarginOuter] + 0.1f);

                // Button thickness and minimum thumb length round to nearest and never drop below
                // 3 px: a 17 px button at 1.5 becomes 25.5 + 0.5, which truncates to 26.
                thick = Math.Max(3, (int)(dpi * st.ConstSet[StyleConst.ButtonSize] + 0.5f));
                length = Math.Max(3, (int)(dpi * st.ConstSet[StyleConst.MinThumbSize] + 0.5f));

                padalong = (int)(dpi * st.ConstSet[StyleConst.ThumbPaddingAlong] + 0.1f);
                padaside = (int)(dpi * st.ConstSet[StyleConst.ThumbPaddingAside] + 0.1f);

                // The minimum length covers the visible thumb plus the padding at both ends,
                // because it is compared with the outer thumb slot.
                length += padalong * 2;

                if(!vertical)
                {
                    // Horizontal: backgroundRect becomes the top margininner rows of the area. rc
                    // shrinks by the along margin at both ends and by the inner and outer margins
                    // across.
                    backgroundRect.Height = margininner;
                    rc.X += marginalong;
                    rc.Width -= marginalong + marginalong;
                    rc.Y += margininner;
                    rc.Height -= margininner + marginouter;
                }
                else
                {
                    // Vertical: backgroundRect becomes a margininner-wide strip on the left. With
                    // right-to-left, the inner and outer margins swap sides and the strip moves to
                    // the right of the track.
                    backgroundRect.Width = margininner;
                    rc.Width -= margininner + marginouter;
                    rc.Y += marginalong;
                    rc.Height -= marginalong + marginalong;
                    if(this.RightToLeft != RightToLeft.Yes)
                        rc.X += margininner;
                    else
                    {
                        rc.X += marginouter;
                        backgroundRect.X = rc.Right;
                    }
                }
            }
            else
            {
                // OS styled scrollbar

                backgroundRect = Rectangle.Empty;

                // System style takes the button size and minimum thumb length from the current
                // system metrics. No margins or padding apply, so thumbInnerRect equals thumbRect.
                if(!vertical)
                {
                    thick = SystemInformation.HorizontalScrollBarArrowWidth;
                    length = SystemInformation.HorizontalScrollBarThumbWidth;
                }
                else
                {
                    thick = SystemInformation.VerticalScrollBarArrowHeight;
                    length = SystemInformation.VerticalScrollBarThumbHeight;
                }
            }

            // Recalculated on every layout. If the area cannot hold both buttons or is under 3 px
            // thick, the rest of the layout is skipped and the painters only fill the background.
            tooSmall = false;

            // fit the control space for buttons
            if(!vertical) { if(rc.Width < thick * 2 || rc.Height < 3) { tooSmall = true; return; } }
            else { if(rc.Height < thick * 2 || rc.Width < 3) { tooSmall = true; return; } }

            // trackRect includes the buttons; HandleMouseDown ignores presses outside it.
            trackRect = rc;

            bool cool = false;  // the thumb is shown

            // evaluate positions of the track sections
            if(!vertical)
            {
                // horizontal

                startButtonRect = new Rectangle( rc.X, rc.Y, thick, rc.Height );
                // Each button takes thick pixels at its end of the track and spans the full
                // height.
                endButtonRect = new Rectangle( rc.Right - thick, rc.Y, thick, rc.Height );

                // A thumb exists only if the range spans at least largeChange. For example, 0..9
                // with largeChange 10 gives none, and the whole track is drawn as one piece.
                if(maximum - minimum >= largeChange)
                {
                    rc.X += thick;
                    rc.Width -= thick * 2;
                    // The free space must exceed the minimum thumb length, and the thickness must
                    // leave at least 3 px after padding.
                    if(rc.Width > length && rc.Height >= padaside * 2 + 3)
                    {
                        cool = true;
                        // The thumb length is largeChange / (range + 1) of the free space, but at
                        // least length. With 200 px free, range 0..100 and largeChange 10: 10 *
                        // 200 / 101 = 19.8, rounded to 20.
                        rc.Width = Math.Max( length, (int)((double)largeChange * rc.Width / (maximum - minimum + 1) + 0.5) );
                        // thumbRect keeps the full slot, and the padded copy below becomes
                        // thumbInnerRect. Both start at the beginning of the free space, and
                        // UpdateThumbPosition then moves them together.
                        thumbRect = rc;
                        rc.X += padalong;
                        rc.Width -= padalong * 2;
                        rc.Y += padaside;
                        rc.Height -= padaside * 2;
                        thumbInnerRect = rc;
                        // Must run after the thumb width is set, because the travel distance is
                        // the free space minus that width.
                        UpdateThumbPosition();
                    }
                }
            }
            else
            {
                // vertical

                startButtonRect = new Rectangle( rc.X, rc.Y, rc.Width, thick );
                // Vertical mirror of the horizontal case along Y; right-to-left does not change
                // the thumb direction here.
                endButtonRect = new Rectangle( rc.X, rc.Bottom - thick, rc.Width, thick );

                if(maximum - minimum >= largeChange)
                {
                    rc.Y += thick;
                    rc.Height -= thick * 2;
                    if(rc.Height > length && rc.Width >= padaside * 2 + 3)
                    {
                        cool = true;
                        rc.Height = Math.Max( length, (int)((double)largeChange * rc.Height / (maximum - minimum + 1) + 0.5) );
                        thumbRect = rc;
                        rc.Y += padalong;
                        rc.Height -= padalong * 2;
                        rc.X += padaside;
                        rc.Width -= padaside * 2;
                        thumbInnerRect = rc;
                        UpdateThumbPosition();
                    }
                }
            }

            // hasThumb is cleared when any thumb condition failed, so a thumbRect left over from
            // an earlier layout is not used for drawing or hit-testing.
            hasThumb = cool;
            // Refreshed on every layout, so a style change to the duration reaches the next fade.
            animationDuration = style.ConstSet[StyleConst.AnimationDuration] * 10000L;
            // Part states are recomputed against the new rectangles, unless a mouse button is
            // held.
            RefreshHover(false);
        }

        /// <summary>
        /// Renders the scroll bar used custom styling.
        /// </summary>
        void PaintCustom(Graphics a, Rectangle b)
        {
            // Paints back to front: a margin fill across the whole area, the background strip, the
            // buttons, then the track under and beside the thumb, and the thumb itself. A null
            // style brush skips that layer.
            bool isVertical = vertical;
            bool ownBrush = false;

            Brush margin = style.BrushSet.GetBrush(isVertical ? StyleBrush.VMarginInner : StyleBrush.HMarginInner, b);
            if(margin == null)
            {
                ownBrush = true;
                // Only this fallback brush is created here, so only it is disposed; brushes from
                // the style's BrushSet are not disposed here.
                margin = new SolidBrush(BackColor);
            }

            a.FillRectangle(margin, b);

            if(ownBrush)
                margin.Dispose();

            b = backgroundRect;

            Rectangle start, end;
            int corners;

            // The strip is empty in system style and when the inner margin is 0.
            if(b.Width > 0 && b.Height > 0)
            {
                Brush background = style.BrushSet.GetBrush(isVertical ? StyleBrush.VBackground : StyleBrush.HBackground, b);
                if(background != null)
                    a.FillRectangle(background, b);
            }

            // Reached after the margin and background fills, so a bar that is too small still
            // shows those layers.
            if(tooSmall) return; // impossible to draw the control

            PaintButton(a, startButtonState, isVertical, false); // draw left/up button
            PaintButton(a, endButtonState, isVertical, true);    // draw right/down button

            start = startButtonRect;
            end = endButtonRect;
            corners = style.ConstSet[StyleConst.TrackCorners];

            // While inactive, the thumb is not drawn even if layout produced one, and the track is
            // painted as one piece in its disabled state.
            if(hasThumb && !inactive)
            {
                Rectangle thumb = thumbRect;

                // The track is first painted under the whole thumb slot, so the padding around
                // thumbInnerRect shows track rather than margin.
                PaintTrackPart(a, trackState, isVertical, thumb, corners); // draw track under the thumb
                PaintThumb(a, isVertical, style.ConstSet[StyleConst.ThumbCorners]); // draw thumb button

                if(!isVertical)
                {
                    // The segments between the buttons and the thumb use their own states, so only
                    // the one under the pointer or held down looks hot. Zero-width segments, with
                    // the thumb against a button, are skipped.
                    b = new Rectangle( start.Right, start.Top, thumb.Left - start.Right, start.Height ); // left track
                    if(b.Width > 0) PaintTrackPart( a, startTrackState, isVertical, b, corners );
                    b = new Rectangle( thumb.Right, start.Top, end.Left - thumb.Right, start.Height ); // right track
                    if(b.Width > 0) PaintTrackPart( a, endTrackState, isVertical, b, corners );
                }
                else
                {
                    b = new Rectangle( start.Left, start.Bottom, start.Width, thumb.Top - start.Bottom ); // top track
                    if(b.Height > 0) PaintTrackPart( a, startTrackState, isVertical, b, corners );
                    b = new Rectangle( start.Left, thumb.Bottom, start.Width, end.Top - thumb.Bottom ); // bottom track
                    if(b.Height > 0) PaintTrackPart( a, endTrackState, isVertical, b, corners );
                }
            }
            else
            {
                // no thumb -> render whole track

                if(!isVertical)
                {
                    b = new Rectangle( start.Right, start.Top, end.Left - start.Right, start.Height );
                    if(b.Width > 0) PaintTrackPart( a, trackState, isVertical, b, corners );
                }
                else
                {
                    b = new Rectangle( start.Left, start.Bottom, start.Width, end.Top - start.Bottom );
                    if(b.Height > 0) PaintTrackPart( a, trackState, isVertical, b, corners );
                }
            }
        }

        /// <summary>
        /// Renders a section of the track.
        /// </summary>
        void PaintTrackPart(Graphics a, PartState b, bool c /* vertical */, Rectangle d, int e /* ncorners */)
        {
            StyleBrush brushId;

            // Picks the brush by state and orientation; Hover and any unlisted state get the hover
            // brush. A null brush means the style has nothing for this state, and the area keeps
            // what was painted beneath.
            switch(b)
            {
                case PartState.Normal:
                    brushId = c ? StyleBrush.VTrackNormal : StyleBrush.HTrackNormal;
                    break;
                case PartState.Hot:
                    brushId = c ? StyleBrush.VTrackHot : StyleBrush.HTrackHot;
                    break;
                case PartState.Pressed:
                    brushId = c ? StyleBrush.VTrackPressed : StyleBrush.HTrackPressed;
                    break;
                case PartState.Disabled:
                    brushId = c ? StyleBrush.VTrackDisabled : StyleBrush.HTrackDisabled;
                    break;
                default:
                    brushId = c ? StyleBrush.VTrackHover : StyleBrush.HTrackHover;
                    break;
            }

            Brush brush = style.BrushSet.GetBrush(brushId, d);
            if(brush == null) return;

            using(GraphicsPath path = DrawUtil.CreatePath((Corners)0, false, d))
                a.FillPath( brush, path );
        }

        /// <summary>
        /// Renders the buttons.
        /// </summary>
        void PaintButton(Graphics a, PartState b, bool c /* vertical */, bool d /* right-down? */)
        {
            StyleBrush brushId;
            StyleColor borderId, cornerId, glyphId;

            // Each state selects a fill brush by orientation plus border, corner and arrow
            // colours. Any state other than the four listed, which here means Disabled, uses the
            // disabled set.
            switch(b)
            {
                case PartState.Normal:
                    brushId = c ? StyleBrush.VButtonNormal : StyleBrush.HButtonNormal;
                    borderId = StyleColor.ButtonBorderNormal;
                    cornerId = StyleColor.ButtonCornerNormal;
                    glyphId = StyleColor.ArrowGlyphNormal;
                    break;
                case PartState.Hover:
                    brushId = c ? StyleBrush.VButtonHover : StyleBrush.HButtonHover;
                    borderId = StyleColor.ButtonBorderHover;
                    cornerId = StyleColor.ButtonCornerHover;
                    glyphId = StyleColor.ArrowGlyphHover;
                    break;
                case PartState.Hot:
                    brushId = c ? StyleBrush.VButtonHot : StyleBrush.HButtonHot;
                    borderId = StyleColor.ButtonBorderHot;
                    cornerId = StyleColor.ButtonCornerHot;
                    glyphId = StyleColor.ArrowGlyphHot;
                    break;
                case PartState.Pressed:
                    brushId = c ? StyleBrush.VButtonPressed : StyleBrush.HButtonPressed;
                    borderId = StyleColor.ButtonBorderPressed;
                    cornerId = StyleColor.ButtonCornerPressed;
                    glyphId = StyleColor.ArrowGlyphPressed;
                    break;
                default:
                    brushId = c ? StyleBrush.VButtonDisabled : StyleBrush.HButtonDisabled;
                    borderId = StyleColor.ButtonBorderDisabled;
                    cornerId = StyleColor.ButtonCornerDisabled;
                    glyphId = StyleColor.ArrowGlyphDisabled;
                    break;
            }

            Rectangle rc = d ? endButtonRect : startButtonRect;

            Corners rounded = (Corners)style.ConstSet[StyleConst.ButtonCorners];
            // Only the outer end of each button is rounded, because the corners facing the track
            // are cleared. For example, a vertical end button loses its top two corners.
            if(d)
            {
                if(c) { rounded.LeftTop = 0; rounded.RightTop = 0; }
                else { rounded.LeftTop = 0; rounded.LeftBottom = 0; }
            }
            else
            {
                if(c) { rounded.LeftBottom = 0; rounded.RightBottom = 0; }
                else { rounded.RightTop = 0; rounded.RightBottom = 0; }
            }

            // Fill, border and glyph are each optional; a missing style entry skips that layer.
            Brush fill = style.BrushSet.GetBrush(brushId, rc);
            Brush border;
            if(fill != null)
            {
                using(GraphicsPath path = DrawUtil.CreatePath(rounded, false, rc))
                    a.FillPath( fill, path );
            }

            border = style.ColorSet.GetBrush(borderId);
            if(border != null)
            {
                using(GraphicsPath path = DrawUtil.CreateBorderPath(rounded, false, rc, (Thickness)1))
                    a.FillPath( border, path );
            }

            // draw button corners
            if(style.ConstSet[StyleConst.ButtonCorners] == 0)
            {
                // With square corners, the style may paint the four corner pixels in a separate
                // colour.
                fill = style.ColorSet.GetBrush(cornerId);
                if(fill != null)
                {
                    a.FillRectangle(fill, rc.Left,  rc.Top,      1, 1);
                    a.FillRectangle(fill, rc.Right, rc.Top,      1, 1);
                    a.FillRectangle(fill, rc.Left,  rc.Bottom,   1, 1);
                    a.FillRectangle(fill, rc.Right, rc.Bottom,   1, 1);
                }
            }

            // draw the glyph
            StyleGlyph glyph;
            if(!c) // horizontal
            {
                glyph = d ? StyleGlyph.ArrowRight : StyleGlyph.ArrowLeft;
            }
            else // vertical
            {
                glyph = d ? StyleGlyph.ArrowDown : StyleGlyph.ArrowUp;
            }

            Color glyphColor = style.ColorSet[glyphId];
            Image image = style.GlyphSet.GetColored(glyph, glyphColor);
            if(image != null)
            {
                Size size = style.GlyphSet.GetSize(glyph);
                // Centres the glyph, rounding up on an odd leftover: a 17 px button and a 7 px
                // glyph give (18 - 7) / 2 = 5.
                int x = (rc.Width + 1 - size.Width) / 2 + rc.X;
                int y = (rc.Height + 1 - size.Height) / 2 + rc.Y;

                a.DrawImage( image, x, y, size.Width, size.Height );
            }
        }

        /// <summary>
        /// Renders the thumb button.
        /// </summary>
        void PaintThumb(Graphics a, bool b, int c /* ncorners */)
        {
            StyleBrush brushId;
            StyleColor borderId, cornerId, gripId;

            // Disabled or unknown thumb states draw nothing; UpdateHitTest sets Disabled together
            // with inactive.
            switch(thumbState)
            {
                default:
                case PartState.Disabled:
                    // don't have a thumb
                    return;
                case PartState.Normal:
                    brushId = b ? StyleBrush.VThumbNormal : StyleBrush.HThumbNormal;
                    borderId = StyleColor.ThumbBorderNormal;
                    cornerId = StyleColor.ThumbCornerNormal;
                    gripId = StyleColor.ThumbGripNormal;
                    break;
                case PartState.Hover:
                    brushId = b ? StyleBrush.VThumbHover : StyleBrush.HThumbHover;
                    borderId = StyleColor.ThumbBorderHover;
                    cornerId = StyleColor.ThumbCornerHover;
                    gripId = StyleColor.ThumbGripHover;
                    break;
                case PartState.Hot:
                    brushId = b ? StyleBrush.VThumbHot : StyleBrush.HThumbHot;
                    borderId = StyleColor.ThumbBorderHot;
                    cornerId = StyleColor.ThumbCornerHot;
                    gripId = StyleColor.ThumbGripHot;
                    break;
                case PartState.Pressed:
                    brushId = b ? StyleBrush.VThumbPressed : StyleBrush.HThumbPressed;
                    borderId = StyleColor.ThumbBorderPressed;
                    cornerId = StyleColor.ThumbCornerPressed;
                    gripId = StyleColor.ThumbGripPressed;
                    break;
            }

            // Anti-aliasing is off for the fill and border paths, and the caller's mode is
            // restored before the corner pixels and grip are drawn.
            SmoothingMode nm = a.SmoothingMode;
            a.SmoothingMode = SmoothingMode.None;

            Rectangle rc = thumbInnerRect;
            Brush fill = style.BrushSet.GetBrush(brushId, rc);

            if(fill != null)
            {
                using(GraphicsPath path = DrawUtil.CreatePath((Corners)c, false, rc))
                    a.FillPath( fill, path );
            }

            Brush border = style.ColorSet.GetBrush(borderId);
            if(border != null)
            {
                using(GraphicsPath path = DrawUtil.CreateBorderPath((Corners)c, false, rc, (Thickness)1))
                    a.FillPath( border, path );
            }

            a.SmoothingMode = nm;

            if(c == 0)
            {
                fill = style.ColorSet.GetBrush(cornerId);
                if(fill != null)
                {
                    a.FillRectangle( fill, rc.Left, rc.Top, 1, 1);
                    a.FillRectangle( fill, rc.Right, rc.Top, 1, 1);
                    a.FillRectangle( fill, rc.Left, rc.Bottom, 1, 1);
                    a.FillRectangle( fill, rc.Right, rc.Bottom, 1, 1);
                }
            }

            // draw the grip-glyph
            StyleGlyph glyph = (b ? StyleGlyph.VThumbGrip : StyleGlyph.HThumbGrip);

            // The grip glyph is tinted with the state colour and centred in thumbInnerRect the
            // same way as the arrow glyphs.
            Color gripColor = style.ColorSet[gripId];
            Image image = style.GlyphSet.GetColored(glyph, gripColor);
            if(image != null)
            {
                Size size = style.GlyphSet.GetSize(glyph);
                int x = (rc.Width + 1 - size.Width) / 2 + rc.X;
                int y = (rc.Height + 1 - size.Height) / 2 + rc.Y;

                a.DrawImage( image, x, y, size.Width, size.Height );
            }
        }

        /// <summary>
        /// Renders the scroll bar used native visual styles.
        /// </summary>
        void PaintThemed(Graphics a, Rectangle b)
        {
            // A bar too small for its buttons is just filled with BackColor.
            if(tooSmall)
            {
                Brush brush = new SolidBrush(BackColor);
                a.FillRectangle(brush, b);
                brush.Dispose();
                return;
            }

            Rectangle
                lt = startButtonRect,
                rt = endButtonRect;

            // Theme drawing goes through a raw device context, so the Graphics must not be used
            // again until ReleaseHdc in the finally block.
            IntPtr hdc = a.GetHdc();
            IntPtr theme = IntPtr.Zero;

            try
            {
                // Theme data for the standard scroll bar class is opened without a window on each
                // paint and closed in the finally block.
                theme = ThemeNative.OpenThemeData( IntPtr.Zero, "SCROLLBAR" );

                ThemeConstants.ThemeRect r;

                if(!vertical)
                { // horizontal
                    // Horizontal arrows take their state ids from the StartButton and EndButton
                    // tables of GetThemeState, and vertical ones from the StartGlyph and EndGlyph
                    // tables. All four are drawn as the arrow part.
                    r = new ThemeConstants.ThemeRect( lt );
                    ThemeNative.DrawThemeBackground( theme, hdc, ThemeConstants.ArrowPart, GetThemeState(ScrollPart.StartButton), ref r, IntPtr.Zero );
                    r = new ThemeConstants.ThemeRect( rt );
                    ThemeNative.DrawThemeBackground( theme, hdc, ThemeConstants.ArrowPart, GetThemeState(ScrollPart.EndButton), ref r, IntPtr.Zero );

                    if(hasThumb && !inactive)
                    {
                        // Themed and classic painting split the track at thumbInnerRect. In system
                        // style this equals thumbRect, because no padding applies.
                        Rectangle thmb = thumbInnerRect;

                        b = new Rectangle( lt.Right, lt.Top, thmb.Left - lt.Right, lt.Height ); // track left of the thumb
                        if(b.Width > 0)
                        {
                            r = new ThemeConstants.ThemeRect( b );
                            ThemeNative.DrawThemeBackground( theme, hdc, ThemeConstants.HorzStartTrackPart, GetThemeState(ScrollPart.StartTrack), ref r, IntPtr.Zero );
                        }

                        // The grip is drawn over the thumb with the same state id.
                        int state = GetThemeState(ScrollPart.Thumb);
                        r = new ThemeConstants.ThemeRect( thmb );
                        ThemeNative.DrawThemeBackground( theme, hdc, ThemeConstants.HorzThumbPart, state, ref r, IntPtr.Zero );
                        ThemeNative.DrawThemeBackground( theme, hdc, ThemeConstants.HorzGripPart, state, ref r, IntPtr.Zero );

                        b = new Rectangle( thmb.Right, lt.Top, rt.Left - thmb.Right, lt.Height ); // track right of the thumb
                        if(b.Width > 0)
                        {
                            r = new ThemeConstants.ThemeRect( b );
                            ThemeNative.DrawThemeBackground( theme, hdc, ThemeConstants.HorzEndTrackPart, GetThemeState(ScrollPart.EndTrack), ref r, IntPtr.Zero );
                        }
                    }
                    else
                    {
                        // Without a thumb, the whole track is drawn as one start-track part in the
                        // TrackArea state.
                        r = new ThemeConstants.ThemeRect( new Rectangle( lt.Right, lt.Top, rt.Left - lt.Right, lt.Height ) );
                        if(r.Width > 0)
                            ThemeNative.DrawThemeBackground( theme, hdc, ThemeConstants.HorzStartTrackPart, GetThemeState(ScrollPart.TrackArea), ref r, IntPtr.Zero );
                    }
                }
                else
                { // vertical
                    r = new ThemeConstants.ThemeRect( lt );
                    ThemeNative.DrawThemeBackground( theme, hdc, ThemeConstants.ArrowPart, GetThemeState(ScrollPart.StartGlyph), ref r, IntPtr.Zero );
                    r = new ThemeConstants.ThemeRect( rt );
                    ThemeNative.DrawThemeBackground( theme, hdc, ThemeConstants.ArrowPart, GetThemeState(ScrollPart.EndGlyph), ref r, IntPtr.Zero );

                    if(hasThumb && !inactive)
                    {
                        Rectangle thmb = thumbInnerRect;

                        b = new Rectangle( lt.Left, lt.Bottom, lt.Width, thmb.Top - lt.Bottom ); // track above the thumb
                        if(b.Height > 0)
                        {
                            r = new ThemeConstants.ThemeRect( b );
                            ThemeNative.DrawThemeBackground( theme, hdc, ThemeConstants.VertStartTrackPart, GetThemeState(ScrollPart.StartTrack), ref r, IntPtr.Zero );
                        }

                        int state = GetThemeState(ScrollPart.Thumb);
                        r = new ThemeConstants.ThemeRect( thmb );
                        ThemeNative.DrawThemeBackground( theme, hdc, ThemeConstants.VertThumbPart, state, ref r, IntPtr.Zero );
                        ThemeNative.DrawThemeBackground( theme, hdc, ThemeConstants.VertGripPart, state, ref r, IntPtr.Zero );

                        b = new Rectangle( lt.Left, thmb.Bottom, lt.Width, rt.Top - thmb.Bottom ); // track below the thumb
                        if(b.Height > 0)
                        {
                            r = new ThemeConstants.ThemeRect( b );
                            ThemeNative.DrawThemeBackground( theme, hdc, ThemeConstants.VertEndTrackPart, GetThemeState(ScrollPart.EndTrack), ref r, IntPtr.Zero );
                        }
                    }
                    else
                    {
                        r = new ThemeConstants.ThemeRect( new Rectangle( lt.Left, lt.Bottom, lt.Width, rt.Top - lt.Bottom ) );
                        if(r.Height > 0)
                            ThemeNative.DrawThemeBackground( theme, hdc, ThemeConstants.VertStartTrackPart, GetThemeState(ScrollPart.TrackArea), ref r, IntPtr.Zero );
                    }
                }
            }
            finally
            {
                // free GDI handles
                if(theme != IntPtr.Zero) ThemeNative.CloseThemeData( theme );
                a.ReleaseHdc();
            }
        }

        int GetThemeState(ScrollPart a)
        {
            // Translates a part's current PartState into the numeric state id passed to
            // DrawThemeBackground, with a separate id set for each part kind. Combinations without
            // an entry, such as a Hot TrackArea or a Disabled thumb, return 0.
            switch(a)
            {
                case ScrollPart.TrackArea: // whole track
                    switch(trackState)
                    {
                        case PartState.Normal: return 1; // NORMAL
                        case PartState.Disabled: return 4; // DISABLED
                        case PartState.Hover: return 5; // HOVER
                    }
                    break;

                case ScrollPart.StartTrack: // left/up track
                    switch(startTrackState)
                    {
                        case PartState.Normal: return 1; // NORMAL
                        case PartState.Hot: return 2; // HOT
                        case PartState.Pressed: return 3; // PRESSED
                        case PartState.Disabled: return 4; // DISABLED
                        case PartState.Hover: return 5; // HOVER
                    }
                    break;

                case ScrollPart.EndTrack: // right/down track
                    switch(endTrackState)
                    {
                        case PartState.Normal: return 1; // NORMAL
                        case PartState.Hot: return 2; // HOT
                        case PartState.Pressed: return 3; // PRESSED
                        case PartState.Disabled: return 4; // DISABLED
                        case PartState.Hover: return 5; // HOVER
                    }
                    break;

                case ScrollPart.Thumb: // thumb
                    switch(thumbState)
                    {
                        case PartState.Normal: return 1; // NORMAL
                        case PartState.Hot: return 2; // HOT
                        case PartState.Pressed: return 3; // PRESSED
                        case PartState.Hover: return 5; // HOVER
                    }
                    break;

                case ScrollPart.StartButton: // left arrow
                    switch(startButtonState)
                    {
                        case PartState.Normal: return 9;
                        case PartState.Hot: return 10;
                        case PartState.Pressed: return 11;
                        case PartState.Disabled: return 12;
                        case PartState.Hover: return 19;
                    }
                    break;

                case ScrollPart.EndButton: // right arrow
                    switch(endButtonState)
                    {
                        case PartState.Normal: return 13;
                        case PartState.Hot: return 14;
                        case PartState.Pressed: return 15;
                        case PartState.Disabled: return 16;
                        case PartState.Hover: return 20;
                    }
                    break;

                case ScrollPart.StartGlyph: // up arrow
                    switch(startButtonState)
                    {
                        case PartState.Normal: return 1;
                        case PartState.Hot: return 2;
                        case PartState.Pressed: return 3;
                        case PartState.Disabled: return 4;
                        case PartState.Hover: return 17;
                    }
                    break;

                case ScrollPart.EndGlyph: // down arrow
                    switch(endButtonState)
                    {
                        case PartState.Normal: return 5;
                        case PartState.Hot: return 6;
                        case PartState.Pressed: return 7;
                        case PartState.Disabled: return 8;
                        case PartState.Hover: return 18;
                    }
                    break;
            }

            return 0; // unknown state
        }

        /// <summary>
        /// Renders the scroll bar in the classic look.
        /// </summary>
        void PaintClassic(Graphics a, Rectangle b)
        {
            Rectangle lt, rt;
            bool cool;
            Rectangle startTrack, endTrack;
            Brush normal;

            // Classic look: fixed-colour track segments, system-drawn arrow buttons and a raised
            // 3D border around the thumb.
            if(tooSmall)
            {
                Brush brush = new SolidBrush(BackColor);
                a.FillRectangle(brush, b);
                brush.Dispose();
                return;
            }

            lt = startButtonRect;
            rt = endButtonRect;

            // Same thumb condition as the other painters. Without a thumb, endTrack is empty and
            // startTrack spans the whole gap between the buttons.
            cool = hasThumb && !inactive;

            if(!vertical)
            {
                if(cool)
                {
                    startTrack = new Rectangle( lt.Right, lt.Top, thumbInnerRect.Left - lt.Right, lt.Height );
                    endTrack = new Rectangle( thumbInnerRect.Right, lt.Top, rt.Left - thumbInnerRect.Right, lt.Height );
                }
                else
                {
                    startTrack = new Rectangle( lt.Right, lt.Top, rt.Left - lt.Right, lt.Height );
                    endTrack = Rectangle.Empty;
                }
            }
            else if(cool)
            {
                startTrack = new Rectangle( lt.Left, lt.Bottom, lt.Width, thumbInnerRect.Top - lt.Bottom );
                endTrack = new Rectangle( lt.Left, thumbInnerRect.Bottom, lt.Width, rt.Top - thumbInnerRect.Bottom );
            }
            else
            {
                startTrack = new Rectangle( lt.Left, lt.Bottom, lt.Width, rt.Top - lt.Bottom );
                endTrack = Rectangle.Empty;
            }

            normal = new SolidBrush(trackBackColor);
            // The pressed colour is allocated only while a track segment is held, and each segment
            // picks it only when its own state is Pressed.
            if(startTrackState == PartState.Pressed || endTrackState == PartState.Pressed)
            {
                Brush pressed = new SolidBrush(trackPressedColor);
                if(startTrack.Width > 0 && startTrack.Height > 0)
                    a.FillRectangle(startTrackState == PartState.Pressed ? pressed : normal, startTrack);
                if(endTrack.Width > 0 && endTrack.Height > 0)
                    a.FillRectangle(endTrackState == PartState.Pressed ? pressed : normal, endTrack);
                pressed.Dispose();
            }
            else
            {
                if(startTrack.Width > 0 && startTrack.Height > 0)
                    a.FillRectangle(normal, startTrack);
                if(endTrack.Width > 0 && endTrack.Height > 0)
                    a.FillRectangle(normal, endTrack);
            }
            normal.Dispose();

            if(!vertical)
            {
                // GetButtonState maps Pressed to Flat and Disabled to Inactive, so Hot and Hover
                // look like Normal in this look.
                ControlPaint.DrawScrollButton(a, lt, ScrollButton.Left, GetButtonState(startButtonState));
                ControlPaint.DrawScrollButton(a, rt, ScrollButton.Right, GetButtonState(endButtonState));
            }
            else
            {
                ControlPaint.DrawScrollButton(a, lt, ScrollButton.Up, GetButtonState(startButtonState));
                ControlPaint.DrawScrollButton(a, rt, ScrollButton.Down, GetButtonState(endButtonState));
            }

            if(cool)
                ControlPaint.DrawBorder3D(a, thumbInnerRect, Border3DStyle.Raised, Border3DSide.All);
        }

        ButtonState GetButtonState(PartState a)
        {
            if(a == PartState.Pressed)
                return ButtonState.Flat;
            if(a == PartState.Disabled)
                return ButtonState.Inactive;
            return ButtonState.Normal;
        }

        internal bool RefreshHover( bool a = false /* ignore pressed mouse buttons */ )
        {
            // Re-runs the hit test at the current cursor position. With a false, it does nothing
            // while any mouse button is held, so pressed states set by HandleMouseDown survive.
            // Returns true when any part state changed and a render is needed.
            return (a || Control.MouseButtons == MouseButtons.None) && UpdateHitTest( PointToClient( Control.MousePosition ) );
        }

        /// <summary>
        /// Calculates states of scroll bar elements (thumb, buttons, track).
        /// </summary>
        internal bool UpdateHitTest(Point a)
        {
            // states of the scroll bar elements
            PartState
                thmb = PartState.Normal,   // thumb state
                trck = PartState.Normal,   // track state
                padr1 = PartState.Normal,  // left/top track
                padr2 = PartState.Normal,  // right/bottom track
                sb1 = PartState.Normal,    // left/top button state
                sb2 = PartState.Normal;    // right/bottom button state

            // A disabled control or a range narrower than LargeChange disables every part and sets
            // inactive, which the painters and HandleMouseDown check.
            if(!this.Enabled || maximum - minimum < this.LargeChange)
            {
                inactive = true;
                thmb = PartState.Disabled;
                trck = PartState.Disabled;
                padr1 = PartState.Disabled;
                padr2 = PartState.Disabled;
                sb1 = PartState.Disabled;
                sb2 = PartState.Disabled;
            }
            else
            {
                inactive = false;

                // Anywhere over the track, every part first becomes Hover. Then at most one part
                // is raised to Hot, checked in the order start button, end button, thumb, track
                // before the thumb, track after it.
                if(trackRect.Contains( a )) // the cursor is over the scrollbar
                {
                    thmb = PartState.Hover;
                    trck = PartState.Hover;
                    padr1 = PartState.Hover;
                    padr2 = PartState.Hover;
                    sb1 = PartState.Hover;
                    sb2 = PartState.Hover;
                }

                Rectangle r1 = startButtonRect;
                Rectangle r2 = endButtonRect;

                if(r1.Contains(a))      // contains left|top button
                    sb1 = PartState.Hot;
                else if(r2.Contains(a)) // contains right|bottom button
                    sb2 = PartState.Hot;
                else if(hasThumb)
                {
                    Rectangle r3 = thumbRect;

                    if(r3.Contains(a))     // contains thumb button
                        thmb = PartState.Hot;
                    else
                    {
                        Rectangle r4, r5;

                        if(!vertical)
                        { // horizontal
                            // Track segments are derived from thumbRect, the full slot, so the
                            // thumb padding counts as thumb for hit-testing.
                            r4 = new Rectangle( r1.Right, r1.Top, r3.Left - r1.Right, r1.Height ); // track before the thumb
                            r5 = new Rectangle( r3.Right, r1.Top, r2.Left - r3.Right, r1.Height ); // track after the thumb
                        }
                        else
                        { // vertical
                            r4 = new Rectangle( r1.Left, r1.Bottom, r1.Width, r3.Top - r1.Bottom ); // track above the thumb
                            r5 = new Rectangle( r1.Left, r3.Bottom, r1.Width, r2.Top - r3.Bottom ); // track below the thumb
                        }

                        if(r4.Contains(a))
                            padr1 = PartState.Hot;
                        else if(r5.Contains(a))
                            padr2 = PartState.Hot;
                    }
                }
            }

            // is changed?
            if(sb1 != startButtonState || sb2 != endButtonState || trck != trackState || hasThumb && (thmb != thumbState || padr1 != startTrackState || padr2 != endTrackState))
            {
                // Thumb and segment states are compared only when a thumb exists, but all six are
                // stored whenever anything changed; the true result tells callers a render is
                // needed.
                thumbState = thmb;
                trackState = trck;
                startTrackState = padr1;
                endTrackState = padr2;
                startButtonState = sb1;
                endButtonState = sb2;

                // refresh changes
                return true;
            }

            // needn't refreshing
            return false;
        }

        /// <summary>
        /// Calculates the thumb section position when positioning changes.
        /// </summary>
        internal bool UpdateThumbPosition()
        {
            Rectangle rc = trackRect;

            // Fraction of travel: (value - minimum) / (maximum - minimum - largeChange + 1),
            // capped at 1 for values past the last scroll position. Example: range 0..100,
            // largeChange 10 and value 45 give 45 / 91 = 0.495.
            double pos = Math.Min(1, (double)(currentValue - minimum) / (maximum - minimum - largeChange + 1));

            bool needRepaint = false;

            if(!vertical)
            {
                int n1 = startButtonRect.Width;
                int m1 = thumbRect.X;
                int m2 = thumbInnerRect.X - m1; // thumb padding
                // Travel is the track length minus two buttons minus the thumb: 240 - 20 - 20 - 20
                // = 180 px. Times 0.495, plus 0.5, truncates to 89.
                int x = (int)((rc.Width - n1 - n1 - thumbRect.Width) * pos + 0.5);

                int thumbNearX;
                // Right-to-left mirrors the horizontal thumb, so the minimum value sits at the
                // right end.
                if(this.RightToLeft == RightToLeft.Yes)
                    thumbNearX = rc.Right - n1 - x - thumbRect.Width;
                else
                    thumbNearX = rc.X + n1 + x;

                if(m1 != thumbNearX)
                {
                    thumbRect.X = thumbNearX;
                    // Both rectangles move together, keeping the padding offset between them; a
                    // move is reported so callers can re-render.
                    thumbInnerRect.X = thumbNearX + m2;
                    needRepaint = true;
                }
            }
            else
            {
                // Vertical counterpart; this orientation is never mirrored.
                int n1 = startButtonRect.Height;
                int n2 = thumbRect.Y;
                int n3 = thumbInnerRect.Y - n2; // thumb padding
                int y = (int)((rc.Height - n1 - n1 - thumbRect.Height) * pos + 0.5);

                int thumbNearY = rc.Y + n1 + y;
                if(n2 != thumbNearY)
                {
                    thumbRect.Y = thumbNearY;
                    thumbInnerRect.Y = thumbNearY + n3;
                    needRepaint = true;
                }
            }

            return needRepaint;
        }

        bool HandleMouseDown(MouseEventArgs a)
        {
            Point pt = a.Location;

            // Only left presses inside the track of an active bar are handled; anything else falls
            // through to base.OnMouseDown.
            if(a.Button != MouseButtons.Left || inactive || !trackRect.Contains(pt))
                return false;

            // Any repeat left from an earlier press is stopped and reset before the new part is
            // chosen.
            repeatTimer.Enabled = false;
            repeatingPart = ScrollPart.None;

            // Refreshes states for the press point; the result is used only when no part below
            // takes the press.
            bool wasHit = UpdateHitTest(pt);

            bool needDraw = false;

            Rectangle leftBtn = startButtonRect,
                    rightBtn = endButtonRect;

            if(leftBtn.Contains(pt)) // contains left|up button
            {
                pressedPart = ScrollPart.StartArrow;
                startButtonState = PartState.Pressed;
                // One step happens immediately on press. If the thumb did not move (already at the
                // end, or SmallChange 0), a render is still needed to show the pressed button.
                if(!this.RepeatScroll())
                    RequestRender(true);

                // The first repeat waits FirstScrollDelay, at least 10 ms; OnRepeatTimerTick then
                // switches to the repeat interval.
                repeatTimer.Interval = Math.Max(10, style.ConstSet[StyleConst.FirstScrollDelay]);
                repeatTimer.Enabled = true;

                return true;
            }

            if(rightBtn.Contains(pt)) // contains right|bottom button
            {
                pressedPart = ScrollPart.EndArrow;
                endButtonState = PartState.Pressed;
                if(!this.RepeatScroll())
                    RequestRender(true);

                repeatTimer.Interval = Math.Max(10, style.ConstSet[StyleConst.FirstScrollDelay]);
                repeatTimer.Enabled = true;

                return true;
            }

            if(hasThumb)
            {
                Rectangle ltr = thumbRect;
                Rectangle leftMargin, rightMargin;

                // press thumb button
                if(ltr.Contains(pt))
                {
                    pressedPart = ScrollPart.Thumb;
                    thumbState = PartState.Pressed;
                    dragStartPoint = pt;
                    // Drag anchors come from the outer thumb slot and the value. The value is
                    // clamped to Maximum - LargeChange + 1, so a value set beyond that by code
                    // starts the drag from where the thumb is actually shown.
                    dragStartThumb = thumbRect.Location;
                    dragStartValue = currentValue;

                    int maxStart = maximum - largeChange + 1;
                    if(dragStartValue > maxStart)
                        dragStartValue = maxStart;

                    // A ThumbTrack event with equal old and new values signals the start of a
                    // drag.
                    ScrollEventArgs args = new ScrollEventArgs(ScrollEventType.ThumbTrack, currentValue, currentValue, this.vertical ? ScrollOrientation.VerticalScroll : ScrollOrientation.HorizontalScroll);
                    this.RaiseScroll(args);
                    RequestRender( true );

                    return true;
                }

                if(!vertical)
                {
                    // horizontal
                    leftMargin = new Rectangle( leftBtn.Right, leftBtn.Top, ltr.Left - leftBtn.Right, leftBtn.Height );
                    // Track segments are rebuilt from the current thumb slot, as in UpdateHitTest.
                    rightMargin = new Rectangle( ltr.Right, leftBtn.Top, rightBtn.Left - ltr.Right, leftBtn.Height );
                }
                else
                {
                    // vertical
                    leftMargin = new Rectangle( leftBtn.Left, leftBtn.Bottom, leftBtn.Width, ltr.Top - leftBtn.Bottom );
                    rightMargin = new Rectangle( leftBtn.Left, ltr.Bottom, leftBtn.Width, rightBtn.Top - ltr.Bottom );
                }

                // Pages from the segment before the thumb; in right-to-left horizontal bars,
                // RepeatScroll reverses the direction.
                if(leftMargin.Contains(pt)) // page left/up
                {
                    pressedPart = ScrollPart.StartTrack;
                    startTrackState = PartState.Pressed;
                    if(!this.RepeatScroll())
                        RequestRender(true);

                    repeatTimer.Interval = Math.Max(10, style.ConstSet[StyleConst.FirstScrollDelay]);
                    repeatTimer.Enabled = true;

                    return true;
                }

                if(rightMargin.Contains(pt)) // page right/down
                {
                    pressedPart = ScrollPart.EndTrack;
                    endTrackState = PartState.Pressed;
                    if(!this.RepeatScroll())
                        RequestRender(true);

                    repeatTimer.Interval = Math.Max(10, style.ConstSet[StyleConst.FirstScrollDelay]);
                    repeatTimer.Enabled = true;

                    return true;
                }
            }
            else
            {
                // Without a thumb the press is still recorded, as Thumb, so the release is
                // consumed. HandleMouseUp raises no scroll events for it because hasThumb is
                // false.
                pressedPart = ScrollPart.Thumb;
                needDraw = true;
            }

            // Reached only when no part took the press; re-renders if the hit test changed states.
            if(wasHit) RequestRender( true );

            return needDraw;
        }

        bool HandleMouseUp(MouseEventArgs a)
        {
            // Only a left-button release ending a recorded press is handled; other releases reach
            // base.OnMouseUp.
            if(a.Button != MouseButtons.Left || pressedPart == ScrollPart.None)
                return false;

            // Stops auto-repeat before the final events are raised.
            repeatTimer.Enabled = false;
            repeatingPart = ScrollPart.None;

            ScrollOrientation orientation = this.vertical ? ScrollOrientation.VerticalScroll : ScrollOrientation.HorizontalScroll;

            // thumb drag ended?
            if(pressedPart == ScrollPart.Thumb)
            {
                pressedPart = ScrollPart.None;

                if(hasThumb)
                {
                    // A drag ends with ThumbPosition and then EndScroll, both carrying the final
                    // value.
                    this.RaiseScroll(new ScrollEventArgs(ScrollEventType.ThumbPosition, currentValue, currentValue, orientation));
                    this.RaiseScroll(new ScrollEventArgs(ScrollEventType.EndScroll, currentValue, currentValue, orientation));
                    // During the drag the thumb followed the pointer pixel by pixel. Snapping it
                    // to the value's position here and painting synchronously with Update shows
                    // the final spot at once.
                    if(UpdateThumbPosition())
                    {
                        RequestRender( true );
                        base.Update();
                    }
                }
            }

            // A hit test at the release point turns pressed states back into hot or hover ones.
            bool needDraw = UpdateHitTest( a.Location );

            ScrollPart part = pressedPart;
            // Arrow and page presses end with a single EndScroll; the individual steps were raised
            // by RepeatScroll.
            if(part == ScrollPart.StartArrow || part == ScrollPart.StartTrack || part == ScrollPart.EndTrack || part == ScrollPart.EndArrow)
            {
                pressedPart = ScrollPart.None;
                this.RaiseScroll(new ScrollEventArgs(ScrollEventType.EndScroll, currentValue, currentValue, orientation));
            }

            // The state change fades, since RequestRender(false) allows animation.
            if(needDraw)
                RequestRender( false );

            return true;
        }

        /// <summary>
        /// Updates pressed states and drags the thumb on mouse move.
        /// </summary>
        internal void HandleMouseMove(MouseEventArgs a)
        {
            // With no button held, moving only updates hover states.
            if(a.Button == MouseButtons.None)
            {
                if(UpdateHitTest( a.Location ))
                    RequestRender(false);
                return;
            }

            // Only left-button moves after a recorded press go further.
            if(a.Button != MouseButtons.Left || pressedPart == ScrollPart.None) return;

            PartState state;
            Point pt = a.Location;

            // For arrow and track presses, the part shows Pressed while the pointer stays over it
            // and Hot when dragged off, without scrolling. The repeat timer checks the pointer
            // position separately before each step.
            switch(pressedPart)
            {
                case ScrollPart.StartArrow:
                    state = startButtonRect.Contains( pt ) ? PartState.Pressed : PartState.Hot;
                    if(state != startButtonState)
                    {
                        startButtonState = state;
                        RequestRender(false);
                    }
                    return;

                case ScrollPart.EndArrow:
                    state = endButtonRect.Contains( pt ) ? PartState.Pressed : PartState.Hot;
                    if(state != endButtonState)
                    {
                        endButtonState = state;
                        RequestRender(false);
                    }
                    return;

                case ScrollPart.StartTrack:
                    state = GetStartTrackRect().Contains( pt ) ? PartState.Pressed : PartState.Hot;
                    if(state != startTrackState)
                    {
                        startTrackState = state;
                        RequestRender(false);
                    }
                    return;

                case ScrollPart.EndTrack:
                    state = GetEndTrackRect().Contains( pt ) ? PartState.Pressed : PartState.Hot;
                    if(state != endTrackState)
                    {
                        endTrackState = state;
                        RequestRender(false);
                    }
                    return;

                case ScrollPart.Thumb:
                    break;

                default:
                    return;
            }

            // A press recorded as Thumb on a bar without a thumb has nothing to drag.
            if(!hasThumb) return;

            int delta = 0;
            ScrollOrientation orientation;
            // Drag values run from minimum to maxStart = Maximum - LargeChange + 1, the value at
            // which the thumb reaches the far end.
            int maxStart = maximum - largeChange + 1;
            Rectangle rc = trackRect;
            int newValue;

            if(!vertical)
            {
                orientation = ScrollOrientation.HorizontalScroll;

                // Movement is measured from the drag start, not incrementally. Straying more than
                // DragTolerance across the track zeroes it, which returns the thumb to its start
                // position.
                if(Math.Abs(a.Location.Y - dragStartPoint.Y) <= DragTolerance)
                    delta = a.Location.X - dragStartPoint.X;

                // rc becomes the free space between the buttons, and the thumb is clamped inside
                // it.
                int w = startButtonRect.Width;
                rc.X += w;
                rc.Width -= w + w;
                int x = dragStartThumb.X + delta; // new x position of the thumb

                if(x < rc.X)
                    x = rc.X;
                if(x + thumbRect.Width > rc.Right)
                    x = rc.Right - thumbRect.Width;

                // The thumb follows the pointer by pixels. It is rendered without fading and
                // painted synchronously with Update so it keeps pace with the mouse.
                if(x != thumbRect.X)
                {
                    w = thumbInnerRect.X - thumbRect.X; // thumb padding
                    thumbRect.X = x;
                    thumbInnerRect.X = x + w;
                    RequestRender(true);
                    base.Update();
                }

                // Pixels become a value delta over the travel distance, rounding half away from
                // zero. With 180 px of travel, minimum 0 and maxStart 91, a 30 px move gives 30 *
                // 91 / 180 = 15.2, so 15.
                w = rc.Width - thumbRect.Width;
                double d = (double)delta * (double)(maxStart - minimum) / w;
                delta = (int)(d < 0 ? d - 0.5 : d + 0.5);
                // In right-to-left, a thumb moved right means a smaller value, so the value delta
                // is negated while the pixel position above is not.
                if(this.RightToLeft == RightToLeft.Yes)
                    delta = -delta;
            }
            else
            {
                orientation = ScrollOrientation.VerticalScroll;

                if(Math.Abs(a.Location.X - dragStartPoint.X) <= DragTolerance)
                    delta = a.Location.Y - dragStartPoint.Y;

                int h = startButtonRect.Height;
                rc.Y += h;
                rc.Height -= h + h;
                int y = dragStartThumb.Y + delta; // new y position of the thumb

                if(y < rc.Y)
                    y = rc.Y;
                if(y + thumbRect.Height > rc.Bottom)
                    y = rc.Bottom - thumbRect.Height;

                if(y != thumbRect.Y)
                {
                    h = thumbInnerRect.Y - thumbRect.Y; // thumb padding
                    thumbRect.Y = y;
                    thumbInnerRect.Y = y + h;
                    RequestRender( true );
                    base.Update();
                }

                // Vertical counterpart of the same conversion, without mirroring.
                h = rc.Height - thumbRect.Height;
                double d = (double)delta * (double)(maxStart - minimum) / h;
                delta = (int)(d < 0 ? d - 0.5 : d + 0.5);
            }

            // The new value is relative to the value at drag start and clamped to
            // minimum..maxStart. Only an actual change raises ThumbTrack, with old and new values,
            // and then ValueChanged.
            newValue = dragStartValue + delta;
            if(newValue < minimum) newValue = minimum;
            if(newValue > maxStart) newValue = maxStart;
            if(currentValue != newValue)
            {
                this.RaiseScroll(new ScrollEventArgs(ScrollEventType.ThumbTrack, currentValue, newValue, orientation));
                currentValue = newValue;
                RaiseValueChanged();
            }
        }

        void OnRepeatTimerTick(object a, EventArgs b)
        {
            ScrollPart target = pressedPart;

            // The first tick after a press records the repeating part and switches the interval
            // from FirstScrollDelay to the arrow or track interval; a thumb press stops the timer
            // instead.
            if(repeatingPart == ScrollPart.None && target != ScrollPart.None)
            {
                repeatingPart = target;

                if(target == ScrollPart.StartArrow || target == ScrollPart.EndArrow)
                    repeatTimer.Interval = Math.Max( 10, style.ConstSet[StyleConst.ArrowScrollInterval] );
                else if(target == ScrollPart.StartTrack || target == ScrollPart.EndTrack)
                    repeatTimer.Interval = Math.Max( 10, style.ConstSet[StyleConst.TrackScrollInterval] );
                else
                    repeatTimer.Enabled = false;
            }

            // A step is taken only while the pointer is still over the repeating part. Track
            // segments are measured from the current thumb, so paging toward the pointer stops
            // once the thumb has moved under it.
            if(GetRepeatPartRect().Contains(PointToClient(Control.MousePosition)))
                this.RepeatScroll();
        }

        // scrolls by one step of the pressed button or track
        bool RepeatScroll()
        {
            // Steps by SmallChange for arrows or LargeChange for track segments. Start-side parts
            // decrease the value, except on a horizontal right-to-left bar, where the directions
            // swap.
            int unit = 0;
            ScrollEventType scrollFlag = ScrollEventType.EndScroll;
            bool rtl = !this.vertical && this.RightToLeft == RightToLeft.Yes;

            switch(pressedPart)
            {
                case ScrollPart.StartArrow:
                    if(!rtl)
                    { scrollFlag = ScrollEventType.SmallDecrement; unit = -SmallChange; }
                    else
                    { scrollFlag = ScrollEventType.SmallIncrement; unit = SmallChange; }
                    break;

                case ScrollPart.EndArrow:
                    if(!rtl)
                    { scrollFlag = ScrollEventType.SmallIncrement; unit = SmallChange; }
                    else
                    { scrollFlag = ScrollEventType.SmallDecrement; unit = -SmallChange; }
                    break;

                case ScrollPart.StartTrack:
                    if(!rtl)
                    { scrollFlag = ScrollEventType.LargeDecrement; unit = -LargeChange; }
                    else
                    { scrollFlag = ScrollEventType.LargeIncrement; unit = LargeChange; }
                    break;

                case ScrollPart.EndTrack:
                    if(!rtl)
                    { scrollFlag = ScrollEventType.LargeIncrement; unit = LargeChange; }
                    else
                    { scrollFlag = ScrollEventType.LargeDecrement; unit = -LargeChange; }
                    break;
            }

            // No pressed arrow or track part, or a zero SmallChange, means there is nothing to do.
            if(unit == 0) return false;

            int oldpos = currentValue;
            int newpos = oldpos + unit;
            if(newpos < minimum) newpos = minimum;
            // Clamps to minimum..maxStart: from 88 with LargeChange 10 and maxStart 91, a page
            // right stops at 91.
            int maxStart = maximum - largeChange + 1;
            if(newpos > maxStart) newpos = maxStart;

            ScrollEventArgs args = new ScrollEventArgs( scrollFlag, oldpos, newpos,
                this.vertical ? ScrollOrientation.VerticalScroll : ScrollOrientation.HorizontalScroll );

            // Scroll is raised before the value changes, and its NewValue is used afterwards, so a
            // handler can change or cancel the step.
            this.RaiseScroll(args);

            newpos = args.NewValue;
            bool moved = false;

            if(newpos != oldpos)
            {
                // Writes the field directly and raises ValueChanged itself instead of going
                // through the Value setter.
                currentValue = newpos;
                if(UpdateThumbPosition())
                {
                    RequestRender( true );
                    // Returns true only when the thumb moved by at least one pixel and a render
                    // was requested. A value change too small to move the thumb still raises
                    // ValueChanged but returns false, so callers render the pressed state
                    // themselves.
                    moved = true;
                }
                RaiseValueChanged();
            }

            return moved;
        }

        Rectangle GetRepeatPartRect()
        {
            // Empty for None or Thumb, so OnRepeatTimerTick takes no step then.
            switch(repeatingPart)
            {
                case ScrollPart.StartArrow: return startButtonRect;
                case ScrollPart.EndArrow: return endButtonRect;
                case ScrollPart.StartTrack: return GetStartTrackRect();
                case ScrollPart.EndTrack: return GetEndTrackRect();
                default: return Rectangle.Empty;
            }
        }

        Rectangle GetStartTrackRect()
        {
            // The segment between the start button and the thumb slot, recomputed from the current
            // thumb position on each call. Its width or height is 0 or negative when the thumb
            // touches the button, and Contains is then false.
            if(!vertical)
            { // horizontal
                return new Rectangle( startButtonRect.Right, startButtonRect.Top, thumbRect.Left - startButtonRect.Right, startButtonRect.Height );
            }
            // vertical
            return new Rectangle( startButtonRect.Left, startButtonRect.Bottom, startButtonRect.Width, thumbRect.Top - startButtonRect.Bottom );
        }

        Rectangle GetEndTrackRect()
        {
            // The segment between the thumb slot and the end button, computed the same way.
            if(!vertical)
            { // horizontal
                return new Rectangle( thumbRect.Right, endButtonRect.Top, endButtonRect.Left - thumbRect.Right, endButtonRect.Height );
            }
            // vertical
            return new Rectangle( endButtonRect.Left, thumbRect.Bottom, endButtonRect.Width, endButtonRect.Top - thumbRect.Bottom );
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ThemeChanged(object newTheme)
        {
            ThemeReader reader = null;

            // With a theme, its smooth-transition and system-style flags are applied first,
            // defaulting to false and true when missing. A theme asking for the system style needs
            // no custom style settings.
            if(newTheme != null)
            {
                reader = new ThemeReader( newTheme );

                SmoothTransitions = reader.GetBool( ThemeRoot + "SmoothTransitions", false );
                UseSystemStyle = reader.GetBool( ThemeRoot + "UseSystemStyle", true );
                if(UseSystemStyle) return;
            }

            // Without a theme the style is only refreshed; with one, its custom settings are read
            // into the style.
            ScrollBarStyle template = style;
            if(reader != null) ApplyThemeSettings( reader, template );
            else template.Refresh();
        }

        /// <summary>
        /// Changes the style using the theme settings.
        /// </summary>
        internal void ApplyThemeSettings(ThemeReader a, ScrollBarStyle b)
        {
            // BeginUpdate and EndUpdate bracket the whole batch, with EndUpdate in finally so an
            // exception from a reader call still ends it.
            b.BeginUpdate();

            try
            {
                // Refresh runs first. Each following call overrides one entry only if the theme
                // has that key, so absent keys keep the values Refresh left.
                b.Refresh();

                ReadConst( a, b, StyleConst.AnimationDuration, ThemeCommon + "AnimationDuration" );
                ReadConst( a, b, StyleConst.FirstScrollDelay, ThemeCommon + "FirstScrollDelay" );
                ReadConst( a, b, StyleConst.ArrowScrollInterval, ThemeCommon + "ArrowScrollInterval" );
                ReadConst( a, b, StyleConst.TrackScrollInterval, ThemeCommon + "TrackScrollInterval" );

                ReadConst( a, b, StyleConst.MarginInner, ThemeCommon + "MarginInner" );
                ReadConst( a, b, StyleConst.MarginOuter, ThemeCommon + "MarginOuter" );
                ReadConst( a, b, StyleConst.MarginAlong, ThemeCommon + "MarginAlong" );

                ReadBrush( a, b, StyleBrush.HMarginInner, ThemeCommon + "MarginInnerBrushHorz" );
                ReadBrush( a, b, StyleBrush.VMarginInner, ThemeCommon + "MarginInnerBrushVert" );

                ReadBrush( a, b, StyleBrush.HBackground, ThemeCommon + "BackgroundHorz" );
                ReadBrush( a, b, StyleBrush.VBackground, ThemeCommon + "BackgroundVert" );

                ReadBrush( a, b, StyleBrush.HTrackNormal, ThemeTrack + StateDefault + "BackgroundHorz" );
                ReadBrush( a, b, StyleBrush.VTrackNormal, ThemeTrack + StateDefault + "BackgroundVert" );

                ReadBrush( a, b, StyleBrush.HTrackDisabled, ThemeTrack + StateDisabled + "BackgroundHorz" );
                ReadBrush( a, b, StyleBrush.VTrackDisabled, ThemeTrack + StateDisabled + "BackgroundVert" );

                ReadBrush( a, b, StyleBrush.HTrackHot, ThemeTrack + StateHot + "BackgroundHorz" );
                ReadBrush( a, b, StyleBrush.VTrackHot, ThemeTrack + StateHot + "BackgroundVert" );

                ReadBrush( a, b, StyleBrush.HTrackPressed, ThemeTrack + StatePressed + "BackgroundHorz" );
                ReadBrush( a, b, StyleBrush.VTrackPressed, ThemeTrack + StatePressed + "BackgroundVert" );

                ReadBrush( a, b, StyleBrush.HTrackHover, ThemeTrack + StateHover + "BackgroundHorz" );
                ReadBrush( a, b, StyleBrush.VTrackHover, ThemeTrack + StateHover + "BackgroundVert" );

                const string buttonCorners = ThemeButtons + "RoundedCorners";
                // The rounded-corner flags are booleans in the theme but are stored as numeric
                // constants, 2 or 0 for buttons and 1 or 0 for the thumb, which the painters cast
                // to Corners.
                if(a.HasValue( buttonCorners ))
                    b.ConstSet[StyleConst.ButtonCorners] = a.GetBool( buttonCorners, false ) ? 2 : 0;
                ReadConst( a, b, StyleConst.ButtonSize, ThemeButtons + "Size" );

                ReadGlyph( a, b, StyleGlyph.ArrowLeft, ThemeButtons + "ArrowLeftGlyph" );
                ReadGlyph( a, b, StyleGlyph.ArrowRight, ThemeButtons + "ArrowRightGlyph" );
                ReadGlyph( a, b, StyleGlyph.ArrowUp, ThemeButtons + "ArrowUpGlyph" );
                ReadGlyph( a, b, StyleGlyph.ArrowDown, ThemeButtons + "ArrowDownGlyph" );

                ReadBrush( a, b, StyleBrush.HButtonNormal, ThemeButtons + StateDefault + "BackgroundHorz" );
                ReadBrush( a, b, StyleBrush.VButtonNormal, ThemeButtons + StateDefault + "BackgroundVert" );

                ReadColor( a, b, StyleColor.ArrowGlyphNormal, ThemeButtons + StateDefault + "ArrowColor" );
                ReadColor( a, b, StyleColor.ButtonBorderNormal, ThemeButtons + StateDefault + "BorderColor" );
                ReadColor( a, b, StyleColor.ButtonCornerNormal, ThemeButtons + StateDefault + "CornerColor" );

                ReadBrush( a, b, StyleBrush.HButtonDisabled, ThemeButtons + StateDisabled + "BackgroundHorz" );
                ReadBrush( a, b, StyleBrush.VButtonDisabled, ThemeButtons + StateDisabled + "BackgroundVert" );

                ReadColor( a, b, StyleColor.ArrowGlyphDisabled, ThemeButtons + StateDisabled + "ArrowColor" );
                ReadColor( a, b, StyleColor.ButtonBorderDisabled, ThemeButtons + StateDisabled + "BorderColor" );
                ReadColor( a, b, StyleColor.ButtonCornerDisabled, ThemeButtons + StateDisabled + "CornerColor" );

                ReadBrush( a, b, StyleBrush.HButtonHot, ThemeButtons + StateHot + "BackgroundHorz" );
                ReadBrush( a, b, StyleBrush.VButtonHot, ThemeButtons + StateHot + "BackgroundVert" );

                ReadColor( a, b, StyleColor.ArrowGlyphHot, ThemeButtons + StateHot + "ArrowColor" );
                ReadColor( a, b, StyleColor.ButtonBorderHot, ThemeButtons + StateHot + "BorderColor" );
                ReadColor( a, b, StyleColor.ButtonCornerHot, ThemeButtons + StateHot + "CornerColor" );

                ReadBrush( a, b, StyleBrush.HButtonPressed, ThemeButtons + StatePressed + "BackgroundHorz" );
                ReadBrush( a, b, StyleBrush.VButtonPressed, ThemeButtons + StatePressed + "BackgroundVert" );

                ReadColor( a, b, StyleColor.ArrowGlyphPressed, ThemeButtons + StatePressed + "ArrowColor" );
                ReadColor( a, b, StyleColor.ButtonBorderPressed, ThemeButtons + StatePressed + "BorderColor" );
                ReadColor( a, b, StyleColor.ButtonCornerPressed, ThemeButtons + StatePressed + "CornerColor" );

                ReadBrush( a, b, StyleBrush.HButtonHover, ThemeButtons + StateHover + "BackgroundHorz" );
                ReadBrush( a, b, StyleBrush.VButtonHover, ThemeButtons + StateHover + "BackgroundVert" );

                ReadColor( a, b, StyleColor.ArrowGlyphHover, ThemeButtons + StateHover + "ArrowColor" );
                ReadColor( a, b, StyleColor.ButtonBorderHover, ThemeButtons + StateHover + "BorderColor" );
                ReadColor( a, b, StyleColor.ButtonCornerHover, ThemeButtons + StateHover + "CornerColor" );

                const string thumbCorners = ThemeThumb + "RoundedCorners";
                if(a.HasValue( thumbCorners ))
                    b.ConstSet[StyleConst.ThumbCorners] = a.GetBool( thumbCorners, false ) ? 1 : 0;
                ReadConst( a, b, StyleConst.MinThumbSize, ThemeThumb + "MinSize" );
                ReadConst( a, b, StyleConst.ThumbPaddingAlong, ThemeThumb + "PaddingAlong" );
                ReadConst( a, b, StyleConst.ThumbPaddingAside, ThemeThumb + "PaddingAside" );

                ReadGlyph( a, b, StyleGlyph.HThumbGrip, ThemeThumb + "HGripGlyph" );
                ReadGlyph( a, b, StyleGlyph.VThumbGrip, ThemeThumb + "VGripGlyph" );

                ReadBrush( a, b, StyleBrush.HThumbNormal, ThemeThumb + StateDefault + "BackgroundHorz" );
                ReadBrush( a, b, StyleBrush.VThumbNormal, ThemeThumb + StateDefault + "BackgroundVert" );

                ReadColor( a, b, StyleColor.ThumbGripNormal, ThemeThumb + StateDefault + "GripColor" );
                ReadColor( a, b, StyleColor.ThumbBorderNormal, ThemeThumb + StateDefault + "BorderColor" );
                ReadColor( a, b, StyleColor.ThumbCornerNormal, ThemeThumb + StateDefault + "CornerColor" );

                ReadBrush( a, b, StyleBrush.HThumbHot, ThemeThumb + StateHot + "BackgroundHorz" );
                ReadBrush( a, b, StyleBrush.VThumbHot, ThemeThumb + StateHot + "BackgroundVert" );

                ReadColor( a, b, StyleColor.ThumbGripHot, ThemeThumb + StateHot + "GripColor" );
                ReadColor( a, b, StyleColor.ThumbBorderHot, ThemeThumb + StateHot + "BorderColor" );
                ReadColor( a, b, StyleColor.ThumbCornerHot, ThemeThumb + StateHot + "CornerColor" );

                ReadBrush( a, b, StyleBrush.HThumbPressed, ThemeThumb + StatePressed + "BackgroundHorz" );
                ReadBrush( a, b, StyleBrush.VThumbPressed, ThemeThumb + StatePressed + "BackgroundVert" );

                ReadColor( a, b, StyleColor.ThumbGripPressed, ThemeThumb + StatePressed + "GripColor" );
                ReadColor( a, b, StyleColor.ThumbBorderPressed, ThemeThumb + StatePressed + "BorderColor" );
                ReadColor( a, b, StyleColor.ThumbCornerPressed, ThemeThumb + StatePressed + "CornerColor" );

                ReadBrush( a, b, StyleBrush.HThumbHover, ThemeThumb + StateHover + "BackgroundHorz" );
                ReadBrush( a, b, StyleBrush.VThumbHover, ThemeThumb + StateHover + "BackgroundVert" );

                ReadColor( a, b, StyleColor.ThumbGripHover, ThemeThumb + StateHover + "GripColor" );
                ReadColor( a, b, StyleColor.ThumbBorderHover, ThemeThumb + StateHover + "BorderColor" );
                ReadColor( a, b, StyleColor.ThumbCornerHover, ThemeThumb + StateHover + "CornerColor" );
            }
            finally
            {
                b.EndUpdate();
            }
        }

        static void ReadConst(ThemeReader a, ScrollBarStyle b, StyleConst c, string d)
        {
            // Integer settings are copied unchanged; the sizes and margins among them are scaled
            // for DPI later in CalculateLayout.
            if(a.HasValue( d ))
                b.ConstSet[c] = a.GetInt( d );
        }

        static void ReadBrush(ThemeReader a, ScrollBarStyle b, StyleBrush c, string d)
        {
            if(a.HasValue( d ))
            {
                // Solid brushes are stored as plain colours, with a fully transparent colour
                // stored as Color.Empty. Any other brush kind is stored as a brush source. A key
                // whose settings yield no brush changes nothing.
                ThemeBrush2 brush = BackgroundBrushCache.ReadSettings( a, d );
                if(brush == null) return;

                ThemeSolidBrush3 solid = brush as ThemeSolidBrush3;
                if(solid == null)
                {
                    b.BrushSet.SetBrushSource(c, brush);
                    return;
                }

                Color color = solid.Color;
                b.BrushSet.SetColor( c, color.A != 0 ? color : Color.Empty );
            }
        }

        static void ReadColor(ThemeReader a, ScrollBarStyle b, StyleColor c, string d)
        {
            if(a.HasValue( d ))
            {
                // Alpha 0 becomes Color.Empty, the same rule as for solid brushes.
                Color color = a.GetColor( d );
                b.ColorSet[c] = color.A != 0 ? color : Color.Empty;
            }
        }

        static void ReadGlyph(ThemeReader a, ScrollBarStyle b, StyleGlyph c, string d)
        {
            if(a.HasValue( d ))
            {
                b.GlyphSet.Update( c, a.GetImage( d ), false );
            }
        }

        //-----------------------------------------------------------------------
        // visual style parts and states of the scroll bar

        private static class ThemeConstants
        {
            /// <summary>
            /// Part ids passed as partId to DrawThemeBackground in PaintThemed.
            /// </summary>
            internal const int ArrowPart = 1;
            internal const int HorzThumbPart = 2;
            internal const int VertThumbPart = 3;
            internal const int HorzStartTrackPart = 4;
            internal const int HorzEndTrackPart = 5;
            internal const int VertStartTrackPart = 6;
            internal const int VertEndTrackPart = 7;
            internal const int HorzGripPart = 8;
            internal const int VertGripPart = 9;
            internal const int ArrowStateNormal = 1;
            internal const int ArrowStateHot = 2;
            internal const int ArrowStatePressed = 3;
            internal const int ArrowStateDisabled = 4;
            internal const int ArrowStateHover = 5;
            internal const int ThumbStateNormal = 6;
            internal const int ThumbStateHot = 7;
            internal const int ThumbStatePressed = 8;
            internal const int ThumbStateDisabled = 9;
            internal const int ThumbStateHover = 10;
            internal const int TrackStateNormal = 11;
            internal const int TrackStateHot = 12;
            internal const int TrackStatePressed = 13;
            internal const int TrackStateDisabled = 14;
            internal const int TrackStateHover = 15;
            internal const int GripStateNormal = 16;
            internal const int GripStateHot = 17;
            internal const int GripStatePressed = 18;
            internal const int GripStateDisabled = 19;
            internal const int GripStateHover = 20;
            internal const int BoundsNormal = 1;
            internal const int BoundsHot = 2;
            internal const int BoundsPressed = 3;
            internal const int BoundsDisabled = 4;
            internal const int BoundsHover = 5;

            // the native RECT structure
            internal struct ThemeRect
            {
                /// <summary>
                /// The field order matches the Win32 RECT (left, top, right, bottom as 32-bit
                /// ints), because the struct is passed by reference to DrawThemeBackground.
                /// </summary>
                public int Left;
                public int Top;
                public int Right;
                public int Bottom;

                /// <summary>
                /// Converts from a Rectangle's edges; Width and Height derive the size back from
                /// them.
                /// </summary>
                public ThemeRect(Rectangle a)
                {
                    Left = a.Left;
                    Top = a.Top;
                    Right = a.Right;
                    Bottom = a.Bottom;
                }

                /// <summary>
                /// Builds from position and size: (10, 5, 20, 8) gives Right 30 and Bottom 13.
                /// </summary>
                public ThemeRect(int left, int top, int width, int height)
                {
                    Left = left;
                    Top = top;
                    Right = Left + width;
                    Bottom = Top + height;
                }

                public int Width
                {
                    get { return Right - Left; }
                }

                public int Height
                {
                    get { return Bottom - Top; }
                }
            }
        }

        /// <summary>
        /// Parts of the scroll bar.
        /// </summary>
        private enum ScrollPart
        {
            /// <summary>
            /// StartButton, EndButton, StartGlyph, EndGlyph and TrackArea serve only as
            /// GetThemeState keys. StartArrow and EndArrow record the pressed and repeating part,
            /// and Thumb, StartTrack and EndTrack serve both roles.
            /// </summary>
            None = 0,
            StartButton = 1,
            EndButton = 2,
            StartGlyph = 3,
            EndGlyph = 4,
            Thumb = 5,
            StartArrow = 6,
            StartTrack = 7,
            EndTrack = 8,
            EndArrow = 9,
            TrackArea = 10,
        }

        /// <summary>
        /// States of the scroll bar parts.
        /// </summary>
        private enum PartState
        {
            /// <summary>
            /// Hot marks the part under the pointer, and Hover the other parts while the pointer is
            /// anywhere over the track. Pressed marks the part held with the left button, and
            /// Disabled every part of an inactive bar.
            /// </summary>
            Normal = 0,
            Hot = 1,
            Pressed = 2,
            Disabled = 3,
            Hover = 4,
        }

        /// <summary>
        /// SuppressUnmanagedCodeSecurity skips the code-access security stack walk on each call
        /// into uxtheme, which happens several times per themed paint.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        private static class ThemeNative
        {
            [System.Runtime.InteropServices.DllImport("uxtheme.dll", EntryPoint = "DrawThemeBackground", ExactSpelling = true)]
            internal static extern int DrawThemeBackground(IntPtr theme, IntPtr hdc, int partId, int stateId, ref ThemeConstants.ThemeRect rect, IntPtr clipRect);
            [System.Runtime.InteropServices.DllImport("uxtheme.dll", EntryPoint = "IsAppThemed", ExactSpelling = true)]
            internal static extern bool IsAppThemed();
            [System.Runtime.InteropServices.DllImport("uxtheme.dll", EntryPoint = "IsThemeActive", ExactSpelling = true)]
            internal static extern bool IsThemeActive();
            /// <summary>
            /// Takes a Unicode class list and returns a handle that PaintThemed closes with
            /// CloseThemeData.
            /// </summary>
            [System.Runtime.InteropServices.DllImport("uxtheme.dll", EntryPoint = "OpenThemeData", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
            internal static extern IntPtr OpenThemeData(IntPtr hWnd, string classList);
            [System.Runtime.InteropServices.DllImport("uxtheme.dll", EntryPoint = "CloseThemeData", ExactSpelling = true)]
            internal static extern int CloseThemeData(IntPtr theme);
        }

        /// <summary>
        /// Window messages.
        /// </summary>
        const int WM_ERASEBKGND = 0x0014;
        const int WM_THEMECHANGED = 0x031A;
    }

    //---------------------------------------------------------------------------

}
