/*
 * Saves and restores the drawing settings of an IRender as a stack. begin pushes a tStyle snapshot
 * of every setting, and restore pops the latest snapshot and writes all of it back to the engine.
 * Each begin should be matched by a restore. Nested blocks then unwind in last-in, first-out
 * order, and settings changed inside a block are undone at its restore.
 */
using System.Collections.Generic;
using System.Linq;

namespace DataVisualization
{
    class _TransformRender
    {
        private IRender __engine;
        private Stack<tStyle> __transforms = new Stack<tStyle>();
        public _TransformRender(IRender engine)
        {
            this.__engine = engine;
        }
        public void begin()
        {
            // The lock on the stack keeps concurrent begin and restore calls on one instance from
            // interleaving their push and pop.
            lock(this.__transforms)
            {
                this.__transforms.Push(new tStyle(){
                    opacity = this.__engine.opacity,
                    fill = this.__engine.fill,
                    stroke = this.__engine.stroke,
                    strokeWidth = this.__engine.strokeWidth,
                    strokeDasharray = this.__engine.strokeDasharray,
                    textFill = this.__engine.textFill,
                    fontSize = this.__engine.fontSize,
                    fontFamily = this.__engine.fontFamily,
                    fontWeight = this.__engine.fontWeight,
                    fontStyle = this.__engine.fontStyle,
                    textDecoration = this.__engine.textDecoration,
                });
            }
        }
        public void restore()
        {
            lock(this.__transforms)
            {
                // A restore with no saved snapshot does nothing and leaves the engine's current
                // settings as they are.
                if(this.__transforms.Any())
                {
                    var s = this.__transforms.Pop();
                    this.__engine.opacity = s.opacity;
                    this.__engine.fill = s.fill;
                    this.__engine.stroke = s.stroke;
                    this.__engine.strokeWidth = s.strokeWidth;
                    this.__engine.strokeDasharray = s.strokeDasharray;
                    this.__engine.textFill = s.textFill;
                    this.__engine.fontSize = s.fontSize;
                    this.__engine.fontFamily = s.fontFamily;
                    this.__engine.fontWeight = s.fontWeight;
                    this.__engine.fontStyle = s.fontStyle;
                    this.__engine.textDecoration = s.textDecoration;
                }
            }
        }
    }
}
