/*
 * Routes keyboard, mouse, double-click and touch-gesture input from a scrollable Windows Forms
 * view to a BehaviorsGroup, so behaviors can act on input before the base control does. Each
 * override wraps the framework arguments in behavior event args and hands them to the group. When
 * a behavior marks a key or wheel event handled, the base control never sees it. Gestures arrive
 * as window messages: WndProc reads them through native calls, maps the native id to a
 * GestureType, and keeps the first and previous event of the current sequence so each new event
 * carries that context. Subclasses supply hit testing, page size and the current mouse mode.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Behaviors;
using GrapeCity.QuaveRen.Viewer.Win.Properties;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
    internal abstract class BehavioralView : ScrollableView, IBehaviorsHost
    {
        protected const int MinReasonablePageSize = 10;

        /// <summary>
        /// Maps GESTUREINFO.dwID values to GestureType. HandleGestureMessage indexes it directly,
        /// so an id missing from this table raises KeyNotFoundException.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<uint, GestureType> _mapGestureId = new System.Collections.Generic.Dictionary<uint, GestureType>
            {
                { 0x04, GestureType.Pan },
                { 0x07, GestureType.PressAndTap },
                { 0x05, GestureType.Rotate },
                { 0x06, GestureType.TwoFingerTap },
                { 0x03, GestureType.Zoom },
                { 0x01, GestureType.Begin },
                { 0x02, GestureType.End }
            };

        /// <summary>
        /// Set by a Begin gesture and cleared by an End gesture, so the events in between can refer
        /// to the start of their sequence.
        /// </summary>
        private GestureEventArgs _firstGestureEventArgs;
        /// <summary>
        /// Holds the last dispatched gesture event, which is passed to the next one even across
        /// sequence boundaries.
        /// </summary>
        private GestureEventArgs _previousGestureEventArgs;

        /// <summary>
        /// Built from embedded resource bytes and disposed together with the control.
        /// </summary>
        protected readonly Cursor Hand1 = new Cursor(new System.IO.MemoryStream(Resources.Hand1));
        protected readonly Cursor Hand2 = new Cursor(new System.IO.MemoryStream(Resources.Hand2));

        protected BehavioralView()
        {
            Behavior = new BehaviorsGroup(this);
        }

        protected override void Dispose(bool disposing)
        {
            Hand1.Dispose();
            Hand2.Dispose();

            base.Dispose(disposing);
        }

        internal BehaviorsGroup Behavior { get; private set; }

        /// <summary>
        /// Hand mode shows Hand1 and Zoom shows the cross cursor; every other mode gets the default
        /// arrow.
        /// </summary>
        protected Cursor GetModeCursor(MouseMode mode)
        {
            switch (mode)
            {
                case MouseMode.Hand: return Hand1;
                case MouseMode.Zoom: return Cursors.Cross;
                default: return Cursors.Default;
            }
        }
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            var args = new BehaviorKeyboardEventArgs(keyData, msg);
            Behavior.ProcessCmdKey(args);
            // Returning true tells WinForms the key was consumed, which stops further command-key
            // processing.
            if (args.Handled) return true;
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            var args = new BehaviorMouseEventArgs(e, ModifierKeys);
            Behavior.OnMouseWheel(args);

            // Skipping the base call keeps the scrollable base from also scrolling on a wheel
            // event a behavior already used.
            if (args.Handled)
                return;

            base.OnMouseWheel(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            var args = new BehaviorMouseEventArgs(e, ModifierKeys);
            // While the group reports a capture, a press is delivered as a release, which ends the
            // ongoing interaction instead of starting a new one.
            if (Behavior.IsCaptured(null))
                Behavior.OnMouseUp(args);
            else
                Behavior.OnMouseDown(args);

            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            var args = new BehaviorMouseEventArgs(e, ModifierKeys);
            Behavior.OnMouseMove(args);
            // When no behavior set a cursor, subclasses restore their own through
            // ResetMouseCursor.
            if (!args.CursorUpdated)
                ResetMouseCursor();

            base.OnMouseMove(e);
        }

        protected virtual void ResetMouseCursor()
        {
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            var args = new BehaviorMouseEventArgs(e, ModifierKeys);
            Behavior.OnMouseUp(args);

            base.OnMouseUp(e);
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            Behavior.OnDoubleClick(new BehaviorMouseEventArgs((MouseEventArgs)e));

            base.OnDoubleClick(e);
        }

        /// <summary>
        /// The behavior argument is ignored. Only captureMouse matters, and capture keeps mouse
        /// messages coming to this control outside its bounds.
        /// </summary>
        public void Capture(IBehavior behavior, bool captureMouse)
        {
            if (!captureMouse)
                return;
            base.Capture = true;
        }

        /// <summary>
        /// Any non-null behavior releases the mouse capture; a null argument leaves the capture in
        /// place.
        /// </summary>
        public void Release(IBehavior behavior)
        {
            if (behavior == null)
                return;
            base.Capture = false;
        }

        public bool IsCaptured(IBehavior behavior)
        {
            throw new NotSupportedException("IsCaptured not supported");
        }

        private bool HandleGestureMessage(Message m)
        {
            var gi = new NativeMethods.GESTUREINFO();
            gi.cbSize = (uint)Marshal.SizeOf(typeof(NativeMethods.GESTUREINFO));
            // cbSize must be filled in before the call. A failed call returns false, and WndProc
            // then passes the message to the default handling.
            if (!NativeMethods.GetGestureInfo(m.LParam, ref gi)) return false;

            var currentGestureEventArgs = new GestureEventArgs(_mapGestureId[(uint)gi.dwID],
                                                               _firstGestureEventArgs, _previousGestureEventArgs,
                                                               PointToClient, gi);
            Behavior.OnGesture(currentGestureEventArgs);
            // Stored after dispatch, so handlers of this event still see the earlier event as the
            // previous one.
            _previousGestureEventArgs = currentGestureEventArgs;

            // This update also runs after dispatch, so a Begin event itself carries the first
            // event from before, which is null after an End.
            if (currentGestureEventArgs.IsBegin)
            {
                _firstGestureEventArgs = currentGestureEventArgs;
            }
            else if (currentGestureEventArgs.IsEnd)
            {
                _firstGestureEventArgs = null;
            }

            return true;
        }

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case 0x11A: //WM_GESTURENOTIFY
                    // Gesture configuration needs a window handle. Without one, both the
                    // configuration and the notification to behaviors are skipped.
                    if (IsHandleCreated)
                    {
                        NativeMethods.SetHWndTouchInfo(NativeMethods.GestureConfig, Handle);
                        Behavior.OnGestureNotify(new EventArgs());
                    }
                    break;

                case 0x0119: //WM_GESTURE
                    if (HandleGestureMessage(m))
                    {
                        // The gesture info handle is closed only for messages processed here; all
                        // others go on to base.WndProc.
                        NativeMethods.CloseGestureInfoHandle(m.LParam);
                        return;
                    }
                    break;
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Simulates a single click with no modifier keys. The down and up calls each get fresh
        /// args, so Handled set during the press does not carry over to the release.
        /// </summary>
        internal void MouseClickInternal(MouseButtons buttons, int x, int y)
        {
            var e = new MouseEventArgs(buttons, 1, x, y, 0);
            var args = new BehaviorMouseEventArgs(e, (Keys)0);
            Behavior.OnMouseDown(args);
            args = new BehaviorMouseEventArgs(e, (Keys)0);
            Behavior.OnMouseUp(args);
        }

        /// <summary>
        /// Holds the result of HitTest. Empty uses page index -1, which is what IsEmpty tests for.
        /// </summary>
        internal struct HitTestInfo
        {
            public static readonly HitTestInfo Empty = new HitTestInfo(-1, Point.Empty);

            public bool IsEmpty => PageIndex < 0;

            public HitTestInfo(int pageIndex, Point point) : this()
            {
                PageIndex = pageIndex;
                Point = point;
            }

            public int PageIndex { get; private set; }

            public Point Point { get; private set; }
        }

        public abstract HitTestInfo HitTest(int x, int y);
        internal abstract GrapeCity.Viewer.Common.Size PageSizeInInches { get; }
        internal abstract MouseMode MouseMode { get; }
    }
}
