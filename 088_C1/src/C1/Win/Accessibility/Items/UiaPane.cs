/*
 * Exposes a pane to UI Automation with the Scroll, Transform and Dock patterns, each backed by an
 * optional provider supplied at construction. GetPatternProvider offers a pattern only when its
 * provider exists. Every member forwards to that provider, or gives a neutral answer when it is
 * null: no docking, not scrollable, -1 for percentages and view sizes, no move, resize or rotate,
 * and no action for the methods.
 */
using System.Windows.Automation;
using System.Windows.Automation.Provider;

namespace C1.Win.Accessibility.Items
{
    internal class UiaPane : UiaItemContainer,
        IScrollProvider,
        ITransformProvider,
        IDockProvider
    {
        #region Attributes

        /// <summary>
        /// The UIA control type.
        /// </summary>
        protected override int UiaControlType => ControlType.Pane.Id;

        /// <summary>
        /// The scroll provider.
        /// </summary>
        private IScrollProvider _scrollItem;

        /// <summary>
        /// The transform provider.
        /// </summary>
        private ITransformProvider _transformItem;

        /// <summary>
        /// The dock provider.
        /// </summary>
        private IDockProvider _dockItem;

        #endregion

        #region Constructors

        public UiaPane(UiaItemContainer uiaParent, ISupportUia sourceItem, ISupportUiaContainer sourceContainer, IScrollProvider scrollItem = null,
          ITransformProvider transformItem = null, IDockProvider dockItem = null, string uiaName = null, System.Windows.Forms.Control itemControl = null)
          : base(uiaParent, sourceItem, sourceContainer, uiaName, itemControl)
        {
            // All three providers are optional. A pane built with none of them offers no patterns
            // here and acts as a plain container.
            _scrollItem = scrollItem;
            _transformItem = transformItem;
            _dockItem = dockItem;
        }

        public UiaPane(UiaItemContainer uiaParent, System.Windows.Forms.Control rootControl, ISupportUia sourceItem, ISupportUiaContainer sourceContainer,
            IScrollProvider scrollItem = null, ITransformProvider transformItem = null, IDockProvider dockItem = null, string uiaName = null, 
            System.Windows.Forms.Control itemControl = null)
            : base(uiaParent, rootControl, sourceItem, sourceContainer, uiaName, itemControl)
        {
            _scrollItem = scrollItem;
            _transformItem = transformItem;
            _dockItem = dockItem;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Each check pairs a pattern id with its provider, so a client is never handed a pattern
        /// whose members could only return fallbacks.
        /// </summary>
        public override object GetPatternProvider(int patternId)
        {
            if (_scrollItem != null && patternId == ScrollPatternIdentifiers.Pattern.Id) { return this; }
            if (_transformItem != null && patternId == TransformPatternIdentifiers.Pattern.Id) { return this; }
            if (_dockItem != null && patternId == DockPatternIdentifiers.Pattern.Id) { return this; }

            return null;
        }

        public DockPosition DockPosition
        {
            get
            {
                // Falls back to None. SetDockPosition below likewise does nothing without a
                // provider.
                if (_dockItem == null) { return DockPosition.None; }
                return _dockItem.DockPosition;
            }
        }

        public void SetDockPosition(DockPosition dockPosition)
        {
            _dockItem?.SetDockPosition(dockPosition);
        }

        public bool HorizontallyScrollable
        {
            get
            {
                // Reports not scrollable when there is no provider, which tells clients to ignore
                // the percent and view-size values.
                if (_scrollItem == null) { return false; }
                return _scrollItem.HorizontallyScrollable;
            }
        }

        public double HorizontalScrollPercent
        {
            get
            {
                // -1 matches UIA's NoScroll value for percentages. The same -1 is also used for
                // the view sizes.
                if (_scrollItem == null) { return -1; }
                return _scrollItem.HorizontalScrollPercent;
            }
        }

        public double HorizontalViewSize
        {
            get
            {
                if (_scrollItem == null) { return -1; }
                return _scrollItem.HorizontalViewSize;
            }
        }

        public bool VerticallyScrollable
        {
            get
            {
                if (_scrollItem == null) { return false; }
                return _scrollItem.VerticallyScrollable;
            }
        }

        public double VerticalScrollPercent
        {
            get
            {
                if (_scrollItem == null) { return -1; }
                return _scrollItem.VerticalScrollPercent;
            }
        }

        public double VerticalViewSize
        {
            get
            {
                if (_scrollItem == null) { return -1; }
                return _scrollItem.VerticalViewSize;
            }
        }

        public void Scroll(ScrollAmount horizontalAmount, ScrollAmount verticalAmount)
        {
            // The amounts and percentages go to the provider unchanged; this class does no range
            // checks on them.
            _scrollItem?.Scroll(horizontalAmount, verticalAmount);
        }

        public void SetScrollPercent(double horizontalPercent, double verticalPercent)
        {
            _scrollItem?.SetScrollPercent(horizontalPercent, verticalPercent);
        }

        public bool CanMove
        {
            get
            {
                // Without a provider, all three capabilities report false, so clients see an
                // element that can't be moved, resized or rotated.
                if (_transformItem == null) { return false; }
                return _transformItem.CanMove;
            }
        }

        public bool CanResize
        {
            get
            {
                if (_transformItem == null) { return false; }
                return _transformItem.CanResize;
            }
        }

        public bool CanRotate
        {
            get
            {
                if (_transformItem == null) { return false; }
                return _transformItem.CanRotate;
            }
        }

        public void Move(double x, double y)
        {
            // Move, Resize and Rotate pass coordinates, sizes and degrees through unchanged, or do
            // nothing without a transform provider.
            _transformItem?.Move(x, y);
        }

        public void Resize(double width, double height)
        {
            _transformItem?.Resize(width, height);
        }

        public void Rotate(double degrees)
        {
            _transformItem?.Rotate(degrees);
        }

        #endregion
    }
}
