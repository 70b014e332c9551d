/*
 * Serves as the base for the draggable handles that change the radius of one rectangle corner.
 * Each handle gets its own nested GrabHandleBehavior, which follows a mouse drag. Mouse-down with
 * the left button selects the handle and lets it record its offset. Each move repositions the
 * handle and raises RoundingChanging with the new radius. Releasing over the same handle raises
 * RoundingChanged and clears the selection. Apart from drags, the handle listens to the
 * controller: RoundingUpdatedInternal repositions it through UpdateLocationInternal, and
 * RoundingEnabledChanged switches its Enabled flag for its own corner.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    #region Class GrabHandleGlyph
    internal abstract class GrabHandleGlyph : Glyph
    {
        #region Fields

        public static readonly Color BackgroundColor = Color.Yellow;
        public static readonly Color BorderColor = Color.Black;
        protected readonly SmartPanelBehaviorService _behaviorService;
        protected readonly RectangleRoundingsController _roundingsController;
        private readonly CornerType _cornerType;
        #endregion Fields

        #region Class GrabHandleBehavior
        private sealed class GrabHandleBehavior : Behavior.Behavior
        {
            #region Fields
            /// <summary>
            /// Handle currently being dragged, held from mouse-down until a mouse-up on that same
            /// glyph.
            /// </summary>
            private GrabHandleGlyph _selectedHandle;
            private readonly SmartPanelBehaviorService _behaviourService;
            private readonly RectangleRoundingsController _roundingsController;
            #endregion Fields

            #region Constructors
            public GrabHandleBehavior(SmartPanelBehaviorService behaviourService, RectangleRoundingsController roundingsController)
            {
                _behaviourService = behaviourService;
                _roundingsController = roundingsController;
            }

            #endregion

            #region Methods
            public override bool OnMouseDown(Behavior.Glyph glyph, MouseButtons button, Point mouseLocation)
            {
                GrabHandleGlyph handle = glyph as GrabHandleGlyph;

                // A press that is not a left click, or not on a handle, keeps any earlier
                // selection, and that handle's delta is recalculated for the new point.
                if (handle != null && button == MouseButtons.Left)
                {
                    _selectedHandle = handle;
                }

                if (_selectedHandle != null)
                {
                    _selectedHandle.CalulateMouseDelta(mouseLocation);
                }

                return true;
            }

            public override bool OnMouseMove(Behavior.Glyph glyph, MouseButtons button, Point mouseLocation)
            {
                if (_selectedHandle != null)
                {
                    _selectedHandle.UpdateLocation(mouseLocation);
                    // The radius is read only after UpdateLocation has run, so listeners get the
                    // value for the new position. This runs on every move while a handle is
                    // selected, whatever button is held.
                    _roundingsController.RaiseRoundingChanging(_selectedHandle.CornerType, _selectedHandle.GetUpdatedRoundings());
                }
                return true;
            }

            public override bool OnMouseUp(Behavior.Glyph glyph, MouseButtons button)
            {

                // A release reported for a different glyph keeps the selection, so later moves
                // continue to raise RoundingChanging.
                if (_selectedHandle != null && _selectedHandle == glyph)
                {
                    _roundingsController.RaiseRoundingChanged(_selectedHandle.CornerType, _selectedHandle.GetUpdatedRoundings());
                    _selectedHandle = null;
                }

                return true;
            }
            #endregion Methods
        }
        #endregion Class GrabHandleBehavior

        #region Constructor

        /// <summary>
        /// The behavior is built from the arguments before they are checked. If either argument is
        /// null, the handle keeps default fields and subscribes to no controller events.
        /// </summary>
        protected GrabHandleGlyph(SmartPanelBehaviorService behaviorService, RectangleRoundingsController roundingsController, CornerType cornerType)
            : base(new GrabHandleBehavior(behaviorService, roundingsController))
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
        #endregion Constructor

        #region Properties
        public CornerType CornerType
        {
            get
            {
                return _cornerType;
            }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Starts true and is changed only through EnableGlyphInternal.
        /// </summary>
        private bool _enabled = true;
        public bool Enabled
        {
            get { return _enabled; }
        }

        protected virtual void EnableGlyphInternal(CornerType cornerType, bool enabled)
        {
            // Only a notification for this handle's exact corner type changes the flag. A
            // notification for CornerType.All changes it only if the handle's own corner type is
            // All.
            if (this.CornerType == cornerType)
            {
                _enabled = enabled;
            }
        }

        public void SetEnabled(bool enabled)
        {
            EnableGlyphInternal(this.CornerType, enabled);
        }

        public abstract void UpdateLocation(Point mouseLocation);

        public abstract void CalulateMouseDelta(Point mouseLocation);

        public abstract int Radius { get; }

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

        protected internal abstract void UpdateLocationInternal(RectangleRoundings roundings);

        /// <summary>
        /// RectangleRoundings is a struct, so this changes a local copy and leaves the controller's
        /// stored value as it was. For example, controller roundings of 5 on every corner with a
        /// TopRight handle whose Radius is 12 give 5, 12, 5, 5.
        /// </summary>
        protected virtual RectangleRoundings GetUpdatedRoundings()
        {
            RectangleRoundings roundings = _roundingsController.Roundings;
            roundings.SetRounding(Radius, this.CornerType);
            return roundings;
        }
        #endregion Methods
    }
    #endregion Class GrabHandleGlyph
}
