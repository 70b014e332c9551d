/*
 * Base class for a draggable corner handle that edits one corner's rounding radius of a rectangle;
 * subclasses supply the radius, the positioning and the mouse-offset handling. The constructor
 * subscribes to the roundings controller, so the handle moves when roundings update and changes
 * its enabled state only when its own corner is named. A nested behavior remembers the handle
 * pressed with the left button. While the mouse moves, that handle repositions and raises
 * RoundingChanging with the adjusted roundings. Releasing over that same handle raises
 * RoundingChanged and ends the drag.
 */
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Rectangle
{
    internal abstract class GrabHandleGlyph : Glyph
    {
        protected readonly SmartPanelBehaviorService _behaviorService;
        protected readonly RectangleRoundingsController _roundingsController;
        private readonly CornerType _cornerType;
        public static readonly Color BackgroundColor = Color.Yellow;
        public static readonly Color BorderColor = Color.Black;

        /// <summary>
        /// The base call creates the behavior before the null checks run. If either argument is
        /// null, the constructor returns early: the fields stay unset and no events are subscribed.
        /// </summary>
        protected GrabHandleGlyph(SmartPanelBehaviorService behaviorService,
            RectangleRoundingsController roundingsController, CornerType cornerType) : base(
            new GrabHandleBehavior(roundingsController))
        {
            if (behaviorService == null)
            {
                return;
            }

            if (roundingsController == null)
            {
                return;
            }

            _behaviorService = behaviorService;
            _roundingsController = roundingsController;
            _cornerType = cornerType;
            _roundingsController.RoundingUpdatedInternal += RoundingUpdatedInternal;
            _roundingsController.RoundingEnabledChanged += RoundingEnabledChanged;
        }

        public abstract void UpdateLocation(Point mouseLocation);
        public abstract void CalulateMouseDelta(Point mouseLocation);

        public CornerType CornerType => _cornerType;

        /// <summary>
        /// Starts true and changes only through EnableGlyphInternal, when the given corner matches
        /// this handle's corner.
        /// </summary>
        private bool _enabled = true;

        public bool Enabled => _enabled;

        /// <summary>
        /// A controller notification names a corner, and every handle receives it, so the corner
        /// check keeps other corners' toggles from affecting this handle. SetEnabled passes this
        /// handle's own corner, so its call always takes effect.
        /// </summary>
        protected virtual void EnableGlyphInternal(CornerType cornerType, bool enabled)
        {
            if (CornerType == cornerType)
            {
                _enabled = enabled;
            }
        }

        public void SetEnabled(bool enabled)
        {
            EnableGlyphInternal(CornerType, enabled);
        }

        public abstract int Radius { get; }

        protected internal abstract void UpdateLocationInternal(RectangleRoundings roundings);

        private void RoundingUpdatedInternal(RoundingChangedEventArgs args)
        {
            if (args == null)
            {
                return;
            }

            UpdateLocationInternal(args.RectangleRoundings);
        }

        private void RoundingEnabledChanged(CornerRoundingHandlerEventArgs args)
        {
            if (args == null)
            {
                return;
            }

            EnableGlyphInternal(args.CornerType, args.Enabled);
        }

        /// <summary>
        /// Writes this handle's current Radius into the controller's roundings for this corner
        /// only, so the other corners keep their values in what the events receive.
        /// </summary>
        protected virtual RectangleRoundings GetUpdatedRoundings()
        {
            var roundings = _roundingsController.Roundings;
            roundings.SetRounding(Radius, CornerType);
            return roundings;
        }

        private sealed class GrabHandleBehavior : Behavior
        {
            private GrabHandleGlyph _selectedHandle;
            private readonly RectangleRoundingsController _roundingsController;

            public GrabHandleBehavior(RectangleRoundingsController roundingsController)
            {
                _roundingsController = roundingsController;
            }

            /// <summary>
            /// Only a left click on a grab handle changes the selection; other buttons or glyphs
            /// keep the previous one. The delta is computed for whichever handle is selected.
            /// Returning true reports the event as handled.
            /// </summary>
            public override bool OnMouseDown(Glyph glyph, MouseButtons button, Point mouseLocation)
            {
                var grabHandle = glyph as GrabHandleGlyph;
                if (grabHandle != null)
                {
                    switch (button)
                    {
                        case MouseButtons.Left:
                            _selectedHandle = grabHandle;
                            break;
                    }
                }

                _selectedHandle?.CalulateMouseDelta(mouseLocation);

                return true;
            }

            /// <summary>
            /// Dragging continues whatever glyph is under the cursor, as long as a handle was
            /// selected on mouse down.
            /// </summary>
            public override bool OnMouseMove(Glyph glyph, MouseButtons button, Point mouseLocation)
            {
                if (_selectedHandle != null)
                {
                    _selectedHandle.UpdateLocation(mouseLocation);
                    _roundingsController.RaiseRoundingChanging(_selectedHandle.CornerType,
                        _selectedHandle.GetUpdatedRoundings());
                }

                return true;
            }

            public override bool OnMouseUp(Glyph glyph, MouseButtons button)
            {
                if (_selectedHandle != null)
                {
                    // A release over any other glyph commits nothing and keeps the handle
                    // selected.
                    if (_selectedHandle == glyph)
                    {
                        _roundingsController.RaiseRoundingChanged(_selectedHandle.CornerType,
                            _selectedHandle.GetUpdatedRoundings());
                        _selectedHandle = null;
                    }
                }

                return true;
            }
        }
    }
}
