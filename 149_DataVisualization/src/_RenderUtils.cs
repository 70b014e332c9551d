using DataVisualization.core;
using System;
using System.Drawing;

namespace DataVisualization
{
    /**
    * @private Utils for render,for canvaskit or other graphic framework
    */
    class _RenderUtils
    {
        /**
        * Render single text
        * It will return the rect of place where the text will be paint
        * When test is set, it will not paint and only returns the rect
        * @param engine The instance to do real render
        * @param text The string will be paint
        * @param pos Position where the text will be paint
        * @param halign Horizontal one of 0-Left 1-Center 2-Right
        * @param valign Vertical one of 0-Top 1-Center 2-Bottom
        * @param className User define className
        */
        
       
        public static RectangleF renderText(IRender engine, String text, PointF pos, double halign, double valign, String className = "", String groupName = "", Object style = null,Object test=null)
        {
            // Measures first, because alignment shifts the draw point by the text size.
            SizeF size = engine.measureString(text, className, groupName, style);

            var x = pos.X;
            var y = pos.Y;
            switch (halign)
            {
                case 1:
                    x -= 0.5f * size.Width;
                    break;
                case 2:
                    x -= size.Width;
                    break;
            }
            // The draw point is the text baseline. valign 0 moves it down one height for top
            // alignment, 1 moves it down half a height, and 2 leaves it at pos for bottom
            // alignment.
            switch (valign)
            {
                case 1:
                    y += 0.5f * size.Height;
                    break;
                case 0:
                    y += size.Height;
                    break;
            }
            // The returned rect reaches from one height above the baseline down to the baseline.
            var result = new RectangleF(x,y-size.Height,size.Width,size.Height);
            // In test mode the layout is computed but nothing is drawn, and the layout rect is
            // returned.
            if (test != null)
            {
                return result;
            }
            engine.drawString(text, new PointF(x, y), className, style);
            return result;
        }

        public static void renderRotatedText(IRender engine, String text, PointF pos, double halign, double valign, PointF center, double angle, string className = "", String groupClassName = "", Object style = null)
        {
            SizeF size = engine.measureString(text, className, groupClassName, style);
            double x = pos.X;
            double y = pos.Y;
            switch (halign)
            {
                case 1:
                    x -= 0.5f * size.Width;
                    break;
                case 2:
                    x -= size.Width;
                    break;
            }
            switch (valign)
            {
                case 1:
                    y += 0.5f * size.Height;
                    break;
                case 0:
                    y += size.Height;
                    break;
            }
            engine.drawStringRotated(text, new PointF((float)x, (float)y), center, angle, className, style);
        }
    }
}
