/*
 * Records which subreports have been drilled into, in order, using a stack. DrillthoughSubreport
 * pushes a name and StepOut pops the newest, so calls must be paired; Stack.Pop throws on an empty
 * stack.
 */
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Export.Html.Page
{
    internal sealed class ReportDrillthroughContext
    {
        private Stack<string> _drillthroughSequence = new Stack<string>();

        internal ReportDrillthroughContext()
        {

        }

        internal void DrillthoughSubreport(string subreportName)
        {
            _drillthroughSequence.Push(subreportName);
        }

        internal void StepOut()
        {
            _drillthroughSequence.Pop();
        }

        public IEnumerable<string> CurrentDrillthroughSequence
        {
            get
            {
                // A stack lists its newest item first, so reversing it gives the names from the
                // outermost drillthrough to the innermost.
                return _drillthroughSequence.Reverse();
            }
        }
    }

}
