/*
 * Holds an ordered list of displayables and runs drawing and point tests over them from first to
 * last. Null entries are never stored. An entry that reports cut-off ends the pass: drawing stops
 * after it, and its own point test decides the result. Shift and pop return null on an empty list
 * instead of failing.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class DisplayablePipeLine : IDisplayablePipeLine, IQueryInterface
    {
        private readonly List<IDisplayable> ops;

        /// <summary>
        /// A null array yields an empty pipeline, and null items in the array are skipped.
        /// </summary>
        public DisplayablePipeLine(params IDisplayable[] ops)
        {
            this.ops = new List<IDisplayable>();
            if (ops != null)
            {
                foreach (var o in ops)
                {
                    _push(o);
                }
            }
        }

        public void _push(IDisplayable op)
        {
            if (op != null)
                ops.push(op);
        }

        public void _unshift(IDisplayable op)
        {
            if (op != null)
                ops.unshift(op);
        }

        /// <summary>
        /// Takes the first entry, and returns null rather than throwing when the pipeline is empty.
        /// </summary>
        public IDisplayable _shift()
        {
            if (ops.Count > 0)
                return ops.shift();
            else
                return null;
        }

        public IDisplayable _pop()
        {
            if (ops.Count > 0)
                return ops.pop();
            else
                return null;
        }

        /// <summary>
        /// Compares by reference and removes only the first occurrence.
        /// </summary>
        public void _delete(IDisplayable op)
        {
            for (int i = 0; i < ops.Count; i++)
            {
                if (ops[i] == op)
                {
                    ops.splice(i, 1);
                    return;
                }
            }
        }

        public double _indexOf(IDisplayable op)
        {
            return ops.indexOf(op);
        }

        /// <summary>
        /// The cut-off flag is read before drawing, and the cut-off entry is itself drawn before
        /// the loop stops.
        /// </summary>
        public void _flush(IRender render, IRenderContext context)
        {
            foreach (var op in ops)
            {
                var cutOff = op._cutOff();
                op._draw(render, context);
                if (cutOff) return;
            }
        }

        /// <summary>
        /// With entries A (not cut-off, miss), B (cut-off, miss) and C (hit), the result is false,
        /// because B ends the search before C is tested.
        /// </summary>
        public bool contains(IPoint point)
        {
            foreach (var o in ops)
            {
                var c = o._cutOff();
                var r = o._contains(point);
                if (c)
                {
                    return r;
                }
                else
                {
                    if (r)
                        return true;
                }
            }
            return false;
        }

        public List<IDisplayable> _filter(IDisplayableCheckCallBack callback)
        {
            return ops.filter(a => callback(a));
        }

        #region IQueryInterface Members
        /// <summary>
        /// Reports no extra interfaces for any name.
        /// </summary>
        public IQueryInterface queryInterface(string name)
        {
            return null;
        }
        #endregion
    }
}
