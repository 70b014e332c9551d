/*
 * Manages a pair of scrollbars for an owner that they scroll. The constructor subscribes to wheel,
 * two-finger-scroll and right-drag events on the owner's view, then asks the owner for a
 * horizontal and a vertical scrollbar and wires each one's scroll callback to _owner._scrollTo
 * with both offsets. Motion events show the bars through _active and hide them on drag end or
 * cancel through _inactive. dispose releases both bars and the event subscriptions and leaves the
 * fields null, so a second call does nothing.
 */
using System.Collections.Generic;
using System.Text.Json;

namespace GrapeCity.DataVisualization.Chart
{
    public partial class _ScrollableContainer : IScrollableContainer
    {
        /// <summary>
        /// The same 11 that _ScrollUtility uses as the thickness of its bars.
        /// </summary>
        public const double VSCROLLBAR_WIDTH_OR_HSCROLLBAR_HEIGHT = 11d;

        private IScrollableContainerOwner _owner_;
        public IScrollableContainerOwner _owner
        {
            get
            {
                return this._owner_;
            }

            private set
            {
                this._owner_ = value;
            }
        }

        public _ScrollableContainer(IScrollableContainerOwner owner)
        {
            // The owner must be stored first, because both setup steps read it.
            this._owner = owner;
            this._setupElementEventListener();
            this._setupScrollbarActions();
        }

        private IScrollbar hScrollbar;
        private IScrollbar vScrollbar;
        /// <summary>
        /// Subscription handles returned by the proxy, kept only so dispose can unsubscribe; they
        /// stay null when the view or proxy was missing at setup.
        /// </summary>
        private Dictionary<string, IEventListener> _listenerIds;

        private void _setupElementEventListener()
        {
            var view = _ViewUtility._dvView(this._owner);
            if (view == null) return;

            var proxy = _DvViewUtility._elementEventHandlerProxy(view);
            if (proxy == null) return;

            var list = new List<string> { EVENT_TYPE.MOUSE_WHEEL, EVENT_TYPE.GESTURE_TWO_FINGER_SCROLL, EVENT_TYPE.RIGHT_DRAG };
            this._listenerIds = proxy._subscribeEvents(list, (e) => this._scrollbarOnMotionEvent(e));
        }

        private void _setupScrollbarActions()
        {
            this.hScrollbar = this._owner._createScrollbar(Orientation.horizontal);
            if (this.hScrollbar != null)
            {
                // Takes the new horizontal value e as x and reads the vertical bar's current value
                // as y, or 0 when there is no vertical bar, so scrolling one axis keeps the other
                // in place.
                this.hScrollbar._scrollCallback = (double e, double f) =>
                {
                    var width = this.vScrollbar != null ? this.vScrollbar._value : 0;

                    this._owner._scrollTo(e, width);
                };
            }

            this.vScrollbar = this._owner._createScrollbar(Orientation.vertical);
            if (this.vScrollbar != null)
            {
                this.vScrollbar._scrollCallback = (double e, double f) =>
                {
                    var width = this.hScrollbar != null ? this.hScrollbar._value : 0;

                    this._owner._scrollTo(width, e);
                };
            }
        }

        public IScrollbar _hScrollbar
        {
            get
            {
                return this.hScrollbar;
            }
        }

        public IScrollbar _vScrollbar
        {
            get
            {
                return this.vScrollbar;
            }
        }

        public bool _active()
        {
            // True only if at least one bar changed from hidden to shown. Bars that are already
            // active are not refreshed again, so a stream of wheel events refreshes each bar once.
            var hasScrollbars = false;
            if (this.hScrollbar != null)
            {
                if (!this.hScrollbar._isActive)
                {
                    this.hScrollbar._isActive = true;
                    this.hScrollbar._refresh();
                    hasScrollbars = true;
                }
            }
            if (this.vScrollbar != null)
            {
                if (!this.vScrollbar._isActive)
                {
                    this.vScrollbar._isActive = true;
                    this.vScrollbar._refresh();
                    hasScrollbars = true;
                }
            }

            return hasScrollbars;
        }

        /// <summary>
        /// Works like _active but returns nothing: only bars that are active are switched off and
        /// refreshed.
        /// </summary>
        public void _inactive()
        {
            if (this.hScrollbar != null)
            {
                if (this.hScrollbar._isActive)
                {
                    this.hScrollbar._isActive = false;
                    this.hScrollbar._refresh();
                }
            }
            if (this.vScrollbar != null)
            {
                if (this.vScrollbar._isActive)
                {
                    this.vScrollbar._isActive = false;
                    this.vScrollbar._refresh();
                }
            }
        }

        /// <summary>
        /// A wheel, two-finger scroll or right drag over the owner shows its scrollbars; they hide
        /// when the drag ends or is cancelled.
        /// </summary>
        private void _scrollbarOnMotionEvent(IMotionEvent e)
        {
            if (e.action == GrapeCity.DataVisualization.Options.MotionEventAction.DragEnd || e.action == GrapeCity.DataVisualization.Options.MotionEventAction.DragCancel)
            {
                this._inactive();
            }
            else
            {
                this._active();
            }
        }

        public void dispose()
        {
            if (this.hScrollbar != null)
            {
                this.hScrollbar.dispose();
                this.hScrollbar = null;
            }

            if (this.vScrollbar != null)
            {
                this.vScrollbar.dispose();
                this.vScrollbar = null;
            }

            if (this._listenerIds != null)
            {
                // The proxy is looked up again from the owner's view instead of being kept from
                // setup.
                var proxy = _DvViewUtility._elementEventHandlerProxy(_ViewUtility._dvView(this._owner));
                if (proxy != null)
                {
                    proxy._unsubscribeEvents(this._listenerIds);
                }
                this._listenerIds = null;
            }
        }
    }
}
