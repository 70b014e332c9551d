using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Behavior
{
    /// <summary>
    /// A Stack of Behavior objects.
    /// </summary>
    sealed internal class BehaviorStack : List<Behavior>
    {
        /// <summary>
        /// The top of the stack is the last list element; an empty stack gives null and a trace
        /// warning instead of throwing.
        /// </summary>
        public Behavior Current
        {
            get
            {
                if (Count == 0)
                {
                    Trace.TraceWarning("The Behavior stack is empty");
                    return null;
                }
                else
                    return this[Count - 1];
            }
        }

        // gets next behavior in a stack.
        // if specified behavior is not contained or it is the last behavior, returns null.
        public Behavior GetNext(Behavior behavior)
        {
            if (behavior == null)
                throw new ArgumentNullException("behavior");

            // Next means one position higher, toward the top; the topmost behavior has no next and
            // gives null.
            int indy = IndexOf(behavior);

            if (indy < 0 || indy >= (Count - 1))
            {
                Trace.TraceInformation("Behavior.GetNext: there are no more objects on the stack");
                return null;
            }
            else
                return this[indy + 1];
        }

        // pop the behavior from the stack.
        // behavior - the behavior to pop, if null, the topmost element is used.
        public Behavior Pop(Behavior behavior)
        {
            int indy;
            // A null argument pops the topmost element; otherwise the given behavior is removed
            // wherever it sits, and the elements above it move down.
            if (behavior == null)
                indy = Count - 1;
            else
                indy = IndexOf(behavior);

            // A negative index also comes from popping null on an empty stack.
            if (indy < 0)
                throw new InvalidOperationException("The Behavior stack is empty");

            behavior = this[indy];
            RemoveAt(indy);
            return behavior;
        }

        // pushes specified behavior onto the stack.
        // behavior - the behavior to push onto the stack
        public void Push(Behavior behavior)
        {
            // Added at the end of the list, which is the top read by Current.
            Add(behavior);
        }
    }
}
