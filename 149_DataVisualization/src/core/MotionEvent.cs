/*
 * Carries one pointer event: an action code plus x and y positions, with helpers to test the
 * position against a rectangle and to print it. The action is fixed when the event is built, while
 * x and y can be changed afterwards.
 */
using System;
using System.Drawing;

namespace DataVisualization
{
    class MotionEvent
    {

        /// <summary>
        /// These are the action codes. _getaction maps exactly the values 0 to 13 back to these
        /// names.
        /// </summary>
        public static int ACTION_DOWN = 0;
        public static int ACTION_UP = 1;
        public static int ACTION_MOVE = 2;
        public static int ACTION_CANCEL = 3;
        public static int ACTION_OUTSIDE = 4;
        public static int ACTION_MOUSE_DOWN = 5;
        public static int ACTION_MOUSE_MOVE = 6;
        public static int ACTION_MOUSE_UP = 7;
        public static int ACTION_MOUSE_OVER = 8;
        public static int ACTION_MOUSE_OUT = 9;
        public static int ACTION_CLICK = 10;
        public static int ACTION_MOUSE_ENTER = 11;
        public static int ACTION_MOUSE_LEAVE = 12;
        public static int ACTION_WHEEL = 13;

        public event EventHandler originalEvent;

        double ___action;

        double ___x;

        double ___y;

        public MotionEvent(double action, double x, double y)
        {
            ___x = x;
            ___y = y;
            ___action = action;
        }

        public double x { get{ return ___x;} set { ___x = value; } }

        public double y { get { return ___y;} set { ___y = value;} }
        public double action
        {
            get { return ___action; }
        }

        /**
         * 
         * 
         * @return true if (this.<see cref="x"/>, this.<see cref="y"/>)
         *         is contained by (left, top, width, height)
         */
        public bool contains(RectangleF rect)
        {

            // A rectangle with a NaN width or height never contains the point. Otherwise the test
            // is passed to _Util.contains, with the coordinates narrowed to float.
            return !double.IsNaN(rect.Width) && !double.IsNaN(rect.Height) &&
                            _Util.contains(rect, new PointF((float)x, (float)y));
        }
        public string _getaction()
        {
            var ac = this.action;
            // Any action outside 0 to 13, including a fractional one, maps to an empty string.
            switch (ac)
            {
                case 0: return "ACTION_DOWN";
                case 1: return "ACTION_UP";
                case 2: return "ACTION_MOVE";
                case 3: return "ACTION_CANCEL";
                case 4: return "ACTION_OUTSIDE";
                case 5: return "ACTION_MOUSE_DOWN";
                case 6: return "ACTION_MOUSE_MOVE";
                case 7: return "ACTION_MOUSE_UP";
                case 8: return "ACTION_MOUSE_OVER";
                case 9: return "ACTION_MOUSE_OUT";
                case 10: return "ACTION_CLICK";
                case 11: return "ACTION_MOUSE_ENTER";
                case 12: return "ACTION_MOUSE_LEAVE";
                case 13: return "ACTION_WHEEL";
                default: return "";
            }
           
        }
        public string toString()
        {
            // Produces text such as " x = 3 , y = 4 , action = ACTION_DOWN".
            return " x = " + ___x + " , y = " + ___y + " , action = " + _getaction();
        }
    }
}
