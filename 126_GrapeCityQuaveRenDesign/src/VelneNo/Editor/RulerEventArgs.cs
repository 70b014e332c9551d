/*
 * Event data wrapping one arbitrary object, which the constructor stores unchanged, null included.
 */
using System;

namespace VelneNo.Editor
{
    class RulerEventArgs : EventArgs
    {
        public object Object;

        public RulerEventArgs(object obj)
        {
            Object = obj;
        }
    }
}
