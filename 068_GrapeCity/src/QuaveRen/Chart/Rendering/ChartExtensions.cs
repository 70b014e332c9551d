/*
 * Small chart-rendering helpers: a half-open range test, a null-checked ForEach,
 * polar-to-cartesian conversion, and several nested helper types. ChartFormatProvider is handed to
 * string formatting as an IFormatProvider and sends every value through its own Format, taking its
 * culture from the chart property holder it was built with. DrawScope resets the renderer's
 * viewport when constructed and redraws the mouse handler when disposed, so a using block around
 * it brackets work between the reset and the redraw. LineSettings and Margins2 hold plain mutable
 * values with fixed defaults.
 */
using GrapeCity.QuaveRen.Chart.Graphics;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal static class ChartExtensions
    {

        /// <summary>
        /// Returns whether <paramref name="i"/> is in the range defined by <paramref name="a"/> and <paramref name="b"/>.
        /// <para>The smaller of <paramref name="a"/> and <paramref name="b"/> is included in the range, the larger one is not.</para>
        /// </summary>
        public static bool IsBetween(double i, double a, double b)
        {
            return System.Math.Min(a, b) <= i && i < System.Math.Max(a, b);
        }

        /// <summary>
        /// This method enumerates the <paramref name="sequence"/> and calls <paramref name="action"/> on each item.
        /// </summary>
        /// <typeparam name="T">type to enumerate</typeparam>
        /// <param name="sequence">this source of items to enumerate</param>
        /// <param name="action">action to call for each item in source</param>
        /// <exception cref="ArgumentNullException">thrown if <paramref name="action"/> is <c>null</c></exception>
        public static void ForEach<T>
        (this IEnumerable<T> sequence, Action<T> action)
        {
            // Only action is checked here; the sequence is enumerated as given.
            if (action == null) throw new System.ArgumentNullException(StringTable.GetString(50041));
            foreach (T item in sequence)
                action(item);
        }

        #region Polar math

        /// <summary>
        /// Converts a length along the specified angle to a cartesian size.
        /// </summary>
        /// <param name="length">length along the angle</param>
        /// <param name="angle">angle (in radians)</param>
        /// <returns>horizontal and vertical extent of the length</returns>
        public static SizeF ToCartesianSize(double length, double angle)
        {
            // For example, length 10 at angle π/2 gives roughly (0, 10). The signs of both
            // components follow the quadrant of the angle.
            return new SizeF((float)(Math.Cos(angle) * length), (float)(Math.Sin(angle) * length));
        }
        #endregion

        /// <summary>
        /// Pairs a double with a boolean, which the constructor fills from its valid argument.
        /// </summary>
        internal struct FlaggedValue
        {
            public bool Flag;
            public double Value;

            public FlaggedValue(bool valid, double val)
            {
                Flag = valid;
                Value = val;
            }
        }

        /// <summary>
        /// A string list in which a read outside the stored range gives an empty string instead of
        /// throwing.
        /// </summary>
        internal sealed class StringCollection2 : System.Collections.CollectionBase
        {
            public StringCollection2() { }

            public StringCollection2(string[] values)
            {
                AddRange(values);
            }

            /// <summary>
            /// Add
            /// </summary>
            public int Add(string value)
            {
                return List.Add(value);
            }

            public void AddRange(string[] values)
            {
                // The collection is cleared first, so AddRange replaces the contents rather than
                // appending, and each null item is stored as an empty string.
                Clear();

                foreach (string item in values)
                {
                    List.Add(item ?? string.Empty);
                }
            }

            /// <summary>
            /// Item(Index)
            /// </summary>
            public string this[int index]
            {
                get
                {
                    // A read at a negative index or past the end returns string.Empty.
                    if (index < 0 || index >= List.Count)
                    {
                        return string.Empty;
                    }

                    return (string)List[index];
                }
                set
                {
                    // A write past the end pads with empty strings first. With Count 2, setting
                    // index 4 adds entries at 2, 3 and 4, then overwrites 4, leaving Count 5. A
                    // negative index adds no padding.
                    while (List.Count <= index)
                    {
                        List.Add("");
                    }

                    List[index] = value;
                }
            }

            /// <summary>
            /// IndexOf
            /// </summary>
            public int IndexOf(string value)
            {
                return List.IndexOf(value);
            }
        }

        /// <summary>
        /// Represents a value formatter for SharpGraphPropertyHolder.
        /// </summary>
        internal sealed class ChartFormatProvider : IFormatProvider, ICustomFormatter
        {
            private readonly SharpGraphPropertyHolder properties;

            /// <summary>
            /// Initializes new instance of the formatter.
            /// </summary>
            /// <param name="parameter">Chart's properties.</param>
            public ChartFormatProvider(SharpGraphPropertyHolder parameter)
            {
                properties = parameter;
            }

            private CultureInfo Culture
            {
                get
                {
                    // With no property holder, the current thread culture is used.
                    return properties != null ? properties.Culture : CultureInfo.CurrentCulture;
                }
            }

            /// <inheritdoc cref="IFormatProvider.GetFormat(Type)"/>
            public object GetFormat(Type service)
            {
                // Returning itself only for ICustomFormatter makes composite formatting call
                // Format below for every argument.
                return service == typeof(ICustomFormatter) ? this : null;
            }

            /// <inheritdoc cref="ICustomFormatter.Format(String, Object, IFormatProvider)"/>
            public string Format(string format, object arg, IFormatProvider provider)
            {
                // With no format string, the argument goes through a default composite format read
                // from the string table.
                if (format == null) return string.Format(Culture, StringTable.GetString(50306), arg); // default format

                // A leading marker string selects date formatting. Each match removes one leading
                // character, and at most two are removed, so the rest is used as the date pattern.
                if (format.StartsWith(StringTable.GetString(50310)))
                {
                    format = format.Substring(1);
                    if (format.StartsWith(StringTable.GetString(50310)))
                    {
                        format = format.Substring(1);
                    }

                    DateTime value;
                    if (arg != null)
                    {
                        // A value that parses as a double is treated as an OLE Automation date.
                        // This double.TryParse uses the current thread culture, not Culture. Text
                        // that parses as neither a number nor a date is returned unchanged.
                        if (double.TryParse(arg.ToString(), out double d))
                            value = DateTime.FromOADate(d);
                        else if (!DateTime.TryParse(arg.ToString(), Culture, DateTimeStyles.None, out value))
                            return arg.ToString();
                        return value.ToString(format, Culture);
                    }
                    return string.Empty;
                }

                // Numbers and other IFormattable values are formatted directly with the pattern
                // and Culture.
                if (arg is IFormattable format1) return format1.ToString(format, Culture);
                if (arg != null)
                {
                    // Other non-null values are formatted as dates only when their text parses as
                    // a date in Culture, and otherwise as their plain ToString.
                    if (DateTime.TryParse(arg.ToString(), Culture, DateTimeStyles.None, out DateTime date))
                        return date.ToString(format, Culture);
                    return arg.ToString();
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Represents a scope that redraws a mouse handler when disposed.
        /// </summary>
        internal sealed class DrawScope : IDisposable
        {
            private IMouseHandler handler;
            private ChartRendererBase container;
            private DrawParams drawParams;
            private int mode;
            private bool hasMode;

            public DrawScope(IMouseHandler hotSpot, ChartRendererBase rubberBandContainer)
            {
                handler = hotSpot;
                container = rubberBandContainer;

                // The viewport is reset only when both a handler and a container are present,
                // which are the same conditions under which Dispose redraws.
                if (handler == null || container == null)
                    return;

                rubberBandContainer.ResetViewport();
            }

            public DrawScope(IMouseHandler hotSpot, ChartRendererBase rubberBandContainer, int m)
                : this(hotSpot, rubberBandContainer)
            {
                // Each mode constructor sets hasMode after the chained constructor runs, so
                // Dispose can tell an explicit mode from the default.
                mode = m;
                hasMode = true;
            }

            public DrawScope(IMouseHandler hotSpot, ChartRendererBase rubberBandContainer, DrawParams renderContext)
                : this(hotSpot, rubberBandContainer)
            {
                drawParams = renderContext;
            }

            /// <summary>
            /// A null owner yields a null handler, which makes both the reset and the redraw
            /// no-ops.
            /// </summary>
            public DrawScope(MouseAwareElement owner, ChartRendererBase rubberBandContainer)
                : this(owner?.MouseHandler, rubberBandContainer)
            { }

            public DrawScope(MouseAwareElement owner, ChartRendererBase rubberBandContainer, DrawParams renderContext)
                : this(owner, rubberBandContainer)
            {
                drawParams = renderContext;
            }

            public DrawScope(MouseAwareElement owner, ChartRendererBase rubberBandContainer, int m)
                : this(owner, rubberBandContainer)
            {
                mode = m;
                hasMode = true;
            }

            public void Dispose()
            {
                if (handler != null)
                {
                    if (container != null)
                    {
                        // Draw parameters take precedence over a mode. Passing null parameters
                        // falls through to the mode check or to the plain redraw.
                        if (drawParams != null)
                        {
                            container.DrawWithHandler(handler, drawParams);
                        }
                        else if (hasMode)
                        {
                            container.DrawHandler(handler, mode);
                        }
                        else
                        {
                            container.DrawWithHandler(handler);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Defaults are hidden, with offset 0, width 2.0 and fresh Line instances for both ends.
    /// </summary>
    internal sealed class LineSettings
    {
        public bool IsVisible
        {
            get { return isVisible; }
            set { isVisible = value; }
        }

        public Line StartLine
        {
            get { return startLine; }
            set { startLine = value; }
        }

        public Line EndLine
        {
            get { return endLine; }
            set { endLine = value; }
        }

        public double Offset
        {
            get { return offset; }
            set { offset = value; }
        }

        public float LineWidth
        {
            get { return lineWidth; }
            set { lineWidth = value; }
        }

        private Line startLine = new Line();
        private Line endLine = new Line();
        private double offset;
        private float lineWidth = 2.0f;
        private bool isVisible;
    }

    /// <summary>
    /// A value type whose four edges all default to 0.
    /// </summary>
    internal struct Margins2
    {
        public float Left
        {
            get { return left; }
            set { left = value; }
        }

        public float Top
        {
            get { return top; }
            set { top = value; }
        }

        public float Right
        {
            get { return right; }
            set { right = value; }
        }

        public float Bottom
        {
            get { return bottom; }
            set { bottom = value; }
        }

        private float left;
        private float top;
        private float right;
        private float bottom;
    }
}
