/*
 * Draws and measures text through an IRender engine, either on one line or wrapped to a width.
 * Wrapping splits the text by repeatedly taking the longest prefix that still measures within the
 * width. _draw and _measure use that same split, so the measured size matches what is drawn. The y
 * given to drawString is the rectangle's bottom, or for wrapped text the bottom of the current
 * line. Wrap and alignment modes are compared as exact strings, and any value not handled draws
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace DataVisualization
{
    class _StringRender
    {
        private IRender __engine;
        public _StringRender(IRender engine)
        {
            this.__engine = engine;
        }
        /// <summary>
        /// Unwrapped text sits on the rectangle's bottom edge and may overflow its width. Centered
        /// text starts at Left plus half the free space, so a 40-wide string in a 100-wide
        /// rectangle starts 30 in.
        /// </summary>
        public void _draw(string s,RectangleF rectangle,string horizontalAlignment,string wrap,string className = null,string groupName = null,object style = null)
        {
            if(wrap == "None")
            {
                if(horizontalAlignment == "Left")
                {
                    this.__engine.drawString(s,new PointF(rectangle.Left,rectangle.Bottom),className,style);
                }
                else if(horizontalAlignment == "Center")
                {
                    var measurement = this.__engine.measureString(s,className,groupName,style);
                    this.__engine.drawString(s,new PointF(rectangle.Left + (rectangle.Width - measurement.Width) / 2,rectangle.Bottom),className,style);
                }
                else if(horizontalAlignment == "Right")
                {
                    var measurement = this.__engine.measureString(s,className,groupName,style);
                    this.__engine.drawString(s,new PointF(rectangle.Left + (rectangle.Width - measurement.Width),rectangle.Bottom),className,style);
                }
            }
            else if(wrap == "Wrap")
            {
                // Lines are stacked down from the rectangle's top, each drawn at the running top
                // plus its own height. No line is dropped when the lines overflow the rectangle's
                // height.
                var lines = this._measureMultipleLines(s,rectangle.Width,className,groupName,style);
                var y = rectangle.Top;
                foreach (var line in lines)
                {
                    if(horizontalAlignment == "Left")
                    {
                        this.__engine.drawString(line.text,new PointF(rectangle.Left,y + line.size.Height),className,style);
                    }
                    else if(horizontalAlignment == "Center")
                    {
                        this.__engine.drawString(line.text,new PointF(rectangle.Left + (rectangle.Width - line.size.Width) / 2,y + line.size.Height),className,style);
                    }
                    else if(horizontalAlignment == "Right")
                    {
                        var measurement = this.__engine.measureString(s,className,groupName,style);
                        this.__engine.drawString(line.text,new PointF(rectangle.Left + (rectangle.Width - line.size.Width),y + line.size.Height),className,style);
                    }
                    y += line.size.Height;
                }
            }
        }
        /// <summary>
        /// The wrapped size is the width of the widest line by the sum of the line heights. An
        /// unknown wrap mode gives SizeF.Empty.
        /// </summary>
        public SizeF _measure(string s, double width,string wrap,string className = null,string groupName = null,object style = null)
        {
            if(wrap == "None")
            {
                return this.__engine.measureString(s,className,groupName,style);
            }
            else if(wrap == "Wrap")
            {
                var lines = this._measureMultipleLines(s,width,className,groupName,style);
                SizeF result = new SizeF(0, 0);
                foreach (var line in lines)
                {
                    result.Height += line.size.Height;
                    result.Width = Math.Max(result.Width,line.size.Width);
                }
                return result;
            }
            return SizeF.Empty;
        }
        /// <summary>
        /// Each pass removes the first line's characters from s. Every line has at least one
        /// character, so the loop always ends.
        /// </summary>
        IEnumerable<tTextSize> _measureMultipleLines(string s,double width,string className = null,string groupName = null,object style = null)
        {
            var result = new List<tTextSize>();
            while(s.Length > 0)
            {
                var result1 = this._measureFirstLine(s,width,className,groupName,style);
                result.Add(new tTextSize(){text = s.Substring(0,result1.position),size = result1.size});
                s = s.Substring(result1.position);
            }
            return result;
        }
        /// <summary>
        /// Finds how many leading characters fit within width using a shrinking-step search: try
        /// the whole remainder, halve the step on overflow, and start again from the remainder
        /// after each fit. Example, 10 characters of which 6 fit: 10 fails, 5 fits, 10, 7 fail, 6
        /// fits, 10, 8, 7 fail, result 6. Assumes longer prefixes never measure narrower, and
        /// breaks between any two characters, not at word boundaries.
        /// </summary>
        tPositionSize _measureFirstLine(string s,double width,string className = null,string groupName = null,object style = null)
        {
            var result = new tPositionSize(){position = 0,size = new SizeF(0,0)};
            var step = s.Length;
            while(step > 0)
            {
                var s1 = s.Substring(0,result.position + step);
                var measurement = this.__engine.measureString(s1,className,groupName,style);
                if(measurement.Width <= width)
                {
                    result.position += step;
                    result.size = measurement;
                    step = s.Length - result.position;
                }
                else
                {
                    if(step == 1)
                    {
                        break;
                    }
                    else if(step > 0)
                    {
                        step = (int)(Math.Floor((double)step / 2));
                        if(step < 1)
                        {
                            step = 1;
                        }
                    }
                }
            }
            // If not even one character fits, one is taken anyway so the caller still advances;
            // that line may be wider than width.
            if(result.position <= 0)
            {
                result.position = 1;
                result.size = this.__engine.measureString(s.Substring(0,result.position),className,groupName,style);
            }
            return result;
        }
    }
}
