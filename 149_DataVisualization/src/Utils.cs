/*
 * Holds shared static helpers and settings for the chart code: class-name strings and style
 * defaults, coded exception messages, copying a style object onto a render engine, drawing a
 * rectangle with its stroke inset, and a batch of pending frame callbacks. All of this state is
 * static, so every caller in the process shares it. The helpers take the engine as an argument and
 * keep no per-chart data of their own.
 */
using DataVisualization.core;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace DataVisualization
{
    internal static class Utils
    {
        /// <summary>
        /// These class names are static fields, not const or readonly, so any code in the assembly
        /// can reassign them.
        /// </summary>
        public static string ___Constant_Core_Control_ClassName = "gcdv-flexdv";
        public static string ___Constant_Core_Header_ClassName = "gcdv-header";
        public static string ___Constant_Core_Footer_ClassName = "gcdv-footer";
        public static string ___Constant_Core_Plot_Area_ClassName = "gcdv-plotarea";
        public static string ___Constant_Core_Plot_ClassName = "gcdv-plot";
        public static string ___Constant_Core_Legends_ClassName = "gcdv-legends";
        public static string ___Constant_Core_Legend_ClassName = "gcdv-legend";
        public static string ___Constant_Core_Axis_X_ClassName = "gcdv-axis-x";
        public static string ___Constant_Core_Axis_Y_ClassName = "gcdv-axis-y";
        public static string ___Constant_Core_Label_ClassName = "gcdv-label";
        public static string ___Constant_Core_Title_ClassName = "gcdv-title";
        public static string ___Constant_Core_Tick_Major_ClassName = "gcdv-tick-major";
        public static string ___Constant_Core_Tick_Minor_ClassName = "gcdv-tick-minor";
        public static string ___Constant_Core_Grid_Line_Major_ClassName = "gcdv-gridline-major";
        public static string ___Constant_Core_Grid_Line_Minor_ClassName = "gcdv-gridline-minor";
        public static string ___Constant_Core_Line_ClassName = "gcdv-line";
        public static string ___Constant_Core_Trellis_ClassName = "gcdv-trellis";
        public static string ___Constant_Core_Trellis_Rows_ClassName = "gcdv-trellis-rows";
        public static string ___Constant_Core_Trellis_Rows_Gridline_ClassName = "gcdv-trellis-rows-gridline";
        public static string ___Constant_Core_Trellis_Rows_Header_ClassName = "gcdv-trellis-rows-header";
        public static string ___Constant_Core_Trellis_Row_ClassName = "gcdv-trellis-row";
        public static string ___Constant_Core_Trellis_Columns_ClassName = "gcdv-trellis-columns";
        public static string ___Constant_Core_Trellis_Columns_Gridline_ClassName = "gcdv-trellis-columns-gridline";
        public static string ___Constant_Core_Trellis_Columns_Header_ClassName = "gcdv-trellis-columns-header";
        public static string ___Constant_Core_Trellis_Column_ClassName = "gcdv-trellis-column";
        public static string ___Constant_Core_Trellis_Cells_ClassName = "gcdv-trellis-cells";
        public static string ___Constant_Core_Trellis_Cell_ClassName = "gcdv-trellis-cell";
        public static string ___Constant_Core_Trellis_Header_Cell_ClassName = "gcdv-trellis-header-cell";
        /// <summary>
        /// The default stroke colour and the default text colour hold the same hex string.
        /// </summary>
        public static string ___Constant_Core_Style_Stroke = "#666";
        public static string ___Constant_Core_Style_Color = "#666";
        public static int ___Constant_Core_Tooltip_Threshold = 15;
        /// <summary>
        /// "r" is the .NET standard RFC1123 date and time format specifier.
        /// </summary>
        public static List<string> ___Constant_Core_Default_Date_Formats = new List<string>() { "r" };
        public static string ___Constant_Core_Bar_Lines_Color = "black";
        public static string ___Constant_Core_Color_Field_VALUESNAME = "VALUESNAME";

        public static double ___PointS_WITHOUT_CTRL = 1001d;
        /// <summary>
        /// This is the natural logarithm of 10. The axis scales divide Math.Log(x) by it to get log
        /// base 10.
        /// </summary>
        public static double LN10 = 2.302585092994046;
        public static double ___AXIS_LABEL_PADDING = 2d;
        public static double ___AXIS_TITLE_PADDING = 4d;

        static bool _calculationEngineExist = false;
        internal static bool _isCalculationEngineExist()
        {
            return _calculationEngineExist;
        }

        /// <summary>
        /// Maps each Exception code to the message that _throwException raises for it.
        /// </summary>
        static ExceptionMessage[] _ExceptionMessages = new ExceptionMessage[]
        {
            new ExceptionMessage(){ exception = Exception.Unknown, message = "Unknown exception." },
            new ExceptionMessage(){ exception = Exception.InvalidOperation, message = "Invalid operation exception." },
            new ExceptionMessage(){ exception = Exception.EmptyName, message = "The name is empty." },
            new ExceptionMessage(){ exception = Exception.Option_PlotArea_InvalidRow, message = "The row is invalid in the plot area option." },
            new ExceptionMessage(){ exception = Exception.Option_PlotArea_InvalidColumn, message = "The column is invalid in the plot area option." },
        };
        /// <summary>
        /// A throw inside the lambda leaves Array.ForEach at the first entry that matches. A code
        /// with no entry falls through to the final generic exception, so this method never returns
        /// normally.
        /// </summary>
        internal static void _throwException(Exception exception)
        {
            Array.ForEach(_ExceptionMessages, item =>
            {
                if (item.exception == exception)
                {
                    throw new System.Exception(item.message);
                }
            });
            throw new System.Exception("Unknown exception.");
        }

        /// <summary>
        /// Copies only the style values that are present onto the engine. A missing, empty or NaN
        /// value leaves the engine's current setting as it is, so each call overrides only what its
        /// style sets. For example, a style with only stroke set to "#000" changes only
        /// engine.stroke. A null style does nothing.
        /// </summary>
        public static void _applyStyle(IRender engine, object style)
        {
            if (style == null) return;

            // Opacity and strokeWidth are each read twice: first as a nullable to test whether
            // they are present, then as a double to reject NaN.
            if (style.GetProperty<Nullable<double>>("opacity").HasValue && !double.IsNaN(style.GetProperty<double>("opacity")))
                engine.opacity = style.GetProperty<double>("opacity");
            // Fill passes through convertFill, which keeps string values and turns anything else
            // into null.
            if (!string.IsNullOrEmpty(style.GetProperty<string>("fill")))
                engine.fill = convertFill(style.GetProperty<string>("fill"));
            if (!string.IsNullOrEmpty(style.GetProperty<string>("stroke")))
                engine.stroke = style.GetProperty<string>("stroke");
            if (style.GetProperty<Nullable<double>>("strokeWidth").HasValue && !double.IsNaN(style.GetProperty<double>("strokeWidth")))
                engine.strokeWidth = style.GetProperty<double>("strokeWidth");
            if (!string.IsNullOrEmpty(style.GetProperty<string>("strokeDasharray")))
                engine.strokeDasharray = style.GetProperty<string>("strokeDasharray");
            if (!string.IsNullOrEmpty(style.GetProperty<string>("color")))
                engine.textFill = style.GetProperty<string>("color");
            if (!string.IsNullOrEmpty(style.GetProperty<string>("fontSize")))
                engine.fontSize = style.GetProperty<string>("fontSize");
            if (!string.IsNullOrEmpty(style.GetProperty<string>("fontFamily")))
                engine.fontFamily = style.GetProperty<string>("fontFamily");
            if (style.GetProperty<object>("fontWeight") != null)
                engine.fontWeight = style.GetProperty<object>("fontWeight");
            if (style.GetProperty<Nullable<FontStyle>>("fontStyle").HasValue)
                engine.fontStyle = style.GetProperty<FontStyle>("fontStyle");
            if (style.GetProperty<options._TextDecorationOption>("textDecoration") != null)
                engine.textDecoration = style.GetProperty<options._TextDecorationOption>("textDecoration");
        }

        public static object convertFill(object fill)
        {
            if (fill is string)
            {
                return (fill as string);
            }
            return null;
        }

        /// <summary>
        /// Draws nothing when the width or height is zero or negative. It also draws nothing when
        /// there is neither a visible fill (not null, "transparent" or "none") nor a positive
        /// stroke width. The rectangle is inset by half the stroke width so the stroke stays within
        /// the bounds: a 100 by 50 rectangle at (0, 0) with stroke width 2 is drawn at (1, 1) as 98
        /// by 48. A NaN stroke width counts as 0.
        /// </summary>
        public static void _fillRectangle(IRender engine, RectangleF rectangle)
        {
            if (rectangle.Width <= 0 || rectangle.Height <= 0)
                return;
            if (engine.fill != null && engine.fill.ToString() != "transparent" && engine.fill.ToString() != "none"
                || !double.IsNaN(engine.strokeWidth) && engine.strokeWidth > 0)
            {
                var sw = double.IsNaN(engine.strokeWidth) ? 0d : engine.strokeWidth;
                engine.drawRect(rectangle.Left + sw / 2.0, rectangle.Top + sw / 2.0,
                                    rectangle.Width - sw, rectangle.Height - sw, "", null, "");
            }
        }

        public static void requestAnimationFrame(FrameRequestCallback callBack)
        {

        }

        private static List<FrameRequestCallback> ___callbacklist = new List<FrameRequestCallback>();

        /// <summary>
        /// Handles the pending callbacks as one batch. The shared list is copied and then emptied
        /// first, so the loop works only on the copy and the next batch starts from an empty shared
        /// list.
        /// </summary>
        public static void ___frameCallBack(double time)
        {
            var callbacklist = ___callbacklist.ToList();
            ___callbacklist.Clear();
            while (callbacklist.Count > 0)
            {
                // The loop stops when the snapshot is empty or at a null entry.
                var callback = callbacklist.First();
                callbacklist.Remove(callback);
                if (callback == null) break;
            }
            callbacklist.Clear();
        }
    }
}
