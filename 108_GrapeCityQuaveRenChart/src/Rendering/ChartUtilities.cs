/*
 * Provides small helpers used while drawing charts: a half-open range test, a `ForEach` extension,
 * polar-to-offset conversion and a string list that pads on write and returns empty on bad reads.
 * `CultureFormatter` routes composite formatting through one culture, turning prefix-marked format
 * strings into date formatting of OLE Automation numbers or date text. `MouseHandlerScope` is
 * meant for a using block: its constructor flushes the renderer, and its `Dispose` registers the
 * handler for a layer, an id or globally. `LineStyle2` and `Margins2` are plain property holders.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Chart.Internal;
using GrapeCity.QuaveRen.Internal;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal static class ChartUtilities
    {
        /// <summary>
        /// True when a lies in the half-open span between b and e, whichever of the two is larger;
        /// the lower end counts, the upper does not. IsInRange(5, 10, 5) is true, IsInRange(10, 10,
        /// 5) is false, and b == e never matches.
        /// </summary>
        public static bool IsInRange(double a, double b, double e)
        {
            return Math.Min(b, e) <= a && a < Math.Max(b, e);
        }

        /// <summary>
        /// A null b throws before anything is enumerated; a null a fails when the foreach asks for
        /// its enumerator.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> a, Action<T> b)
        {
            if (b == null)
            {
                throw new ArgumentNullException("act");
            }
            foreach (var item in a)
            {
                b(item);
            }
        }

        /// <summary>
        /// a is the radius and b the angle in radians, as Math.Cos and Math.Sin expect;
        /// PolarToSize(2, π/2) gives about (0, 2) after rounding to float.
        /// </summary>
        public static SizeF PolarToSize(double a, double b)
        {
            return new SizeF((float)(Math.Cos(b) * a), (float)(Math.Sin(b) * a));
        }

        /// <summary>
        /// Typed wrapper over CollectionBase that stores only strings through its inner List.
        /// </summary>
        internal sealed class StringList : CollectionBase
        {
            public StringList() : base() { }

            public StringList(string[] a) : this()
            {
                SetItems(a);
            }

            public int Add(string value)
            {
                return List.Add(value);
            }

            /// <summary>
            /// Clears first, so the list ends up holding exactly the items of a; null entries
            /// become empty strings. A null array throws in the foreach.
            /// </summary>
            public void SetItems(string[] a)
            {
                Clear();
                foreach (string o in a)
                {
                    List.Add(o == null ? string.Empty : o);
                }
            }

            /// <summary>
            /// Reading outside 0..Count-1 yields an empty string instead of throwing.
            /// </summary>
            public string this[int index]
            {
                get
                {
                    if (index < 0 || index >= List.Count)
                    {
                        return string.Empty;
                    }
                    return (string)List[index];
                }
                set
                {
                    // Pads with empty strings so index becomes valid: with Count 2, setting [4]
                    // adds three entries and then overwrites the last. A negative index skips the
                    // loop and the assignment throws. Unlike SetItems, the setter stores value as
                    // given.
                    while (List.Count <= index)
                    {
                        List.Add("");
                    }
                    List[index] = value;
                }
            }

            /// <summary>
            /// First position whose item equals a, or -1 when there is none.
            /// </summary>
            public int IndexOfValue(string a)
            {
                return List.IndexOf(a);
            }
        }

        /// <summary>
        /// Pairs a number with a switch telling whether it applies.
        /// </summary>
        internal struct FlaggedValue
        {
            public bool Enabled;
            public double Value;

            public FlaggedValue(bool a, double b)
            {
                this.Enabled = a;
                this.Value = b;
            }
        }

        /// <summary>
        /// Serves as both provider and formatter, so passing it to string.Format sends every
        /// placeholder to Format below.
        /// </summary>
        internal sealed class CultureFormatter : IFormatProvider, ICustomFormatter
        {
            private readonly SharpGraphPropertyHolder _propertyHolder;

            public CultureFormatter(SharpGraphPropertyHolder a)
            {
                _propertyHolder = a;
            }

            /// <summary>
            /// Falls back to the thread's current culture when no property holder was given.
            /// </summary>
            private CultureInfo Culture
            {
                get { return _propertyHolder != null ? _propertyHolder.Culture : CultureInfo.CurrentCulture; }
            }

            public object GetFormat(Type a)
            {
                if (a == typeof(ICustomFormatter))
                {
                    return this;
                }
                else
                {
                    return null;
                }
            }

            /// <summary>
            /// Four paths: a null format formats plainly in Culture; a prefix-marked format is
            /// treated as a date format; IFormattable values use the format directly; other values
            /// are tried as date text and otherwise returned unformatted.
            /// </summary>
            public string Format(string a, object b, IFormatProvider e)
            {
                if (a == null)
                {
                    return string.Format(Culture, "{0}", b);
                }
                else if (a.StartsWith(Strings.DateTimeFormatPrefix))
                {
                    // Strips one prefix and then, if present, a second, so both single and doubled
                    // markers leave the same date pattern.
                    a = a.Substring(1);
                    if (a.StartsWith(Strings.DateTimeFormatPrefix))
                    {
                        a = a.Substring(1);
                    }
                    if (b != null)
                    {
                        double v;
                        // This overload parses with the current culture, not Culture. A number is
                        // taken as an OLE Automation date: 1.5 becomes noon on 31 December 1899.
                        // Out-of-range numbers make FromOADate throw.
                        if (double.TryParse(b.ToString(), out v))
                        {
                            DateTime f = DateTime.FromOADate(v);
                            return f.ToString(a, Culture);
                        }
                        else
                        {
                            DateTime f;
                            // Non-numeric text is parsed as a date in Culture; if that fails too,
                            // the raw text is returned and the format is ignored.
                            if (DateTime.TryParse(b.ToString(), Culture, DateTimeStyles.None, out f))
                            {
                                return f.ToString(a, Culture);
                            }
                            else
                            {
                                return b.ToString();
                            }
                        }
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                else if (b is IFormattable)
                {
                    // Numbers, dates and other formattable values apply the format string with
                    // Culture.
                    return ((IFormattable)b).ToString(a, Culture);
                }
                else if (b != null)
                {
                    DateTime f;
                    // Non-formattable values can still be formatted if their text parses as a
                    // date; otherwise the format string is dropped.
                    if (DateTime.TryParse(b.ToString(), Culture, DateTimeStyles.None, out f))
                    {
                        return f.ToString(a, Culture);
                    }
                    else
                    {
                        return b.ToString();
                    }
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Holds a handler and renderer between construction and Dispose. Only when both are
        /// non-null does it flush on creation and register on disposal.
        /// </summary>
        internal sealed class MouseHandlerScope : IDisposable
        {
            private GrapeCity.QuaveRen.Chart.Graphics.IMouseHandler _handler;
            private ChartRendererBase _renderer;
            private GrapeCity.QuaveRen.Chart.Graphics.DrawParams _onlyForLayer;
            private int _onlyForId;
            private bool _isOnlyForId;

            public MouseHandlerScope(GrapeCity.QuaveRen.Chart.Graphics.IMouseHandler a, ChartRendererBase b)
            {
                this._handler = a;
                this._renderer = b;
                if (this._handler != null && this._renderer != null)
                {
                    b.OnFlush();
                }
            }

            public MouseHandlerScope(GrapeCity.QuaveRen.Chart.Graphics.IMouseHandler a, ChartRendererBase b, int e) : this(a, b)
            {
                this._onlyForId = e;
                this._isOnlyForId = true;
            }

            public MouseHandlerScope(GrapeCity.QuaveRen.Chart.Graphics.IMouseHandler a, ChartRendererBase b, GrapeCity.QuaveRen.Chart.Graphics.DrawParams e) : this(a, b)
            {
                this._onlyForLayer = e;
            }

            /// <summary>
            /// Uses the host's fcp handler; a null host yields a null handler, so the scope neither
            /// flushes nor registers.
            /// </summary>
            public MouseHandlerScope(HandlerHost a, ChartRendererBase b) : this(a != null ? a.fcp : null, b)
            {
            }

            public MouseHandlerScope(HandlerHost a, ChartRendererBase b, GrapeCity.QuaveRen.Chart.Graphics.DrawParams e) : this(a, b)
            {
                this._onlyForLayer = e;
            }

            public MouseHandlerScope(HandlerHost a, ChartRendererBase b, int e) : this(a, b)
            {
                this._onlyForId = e;
                this._isOnlyForId = true;
            }

            /// <summary>
            /// Chooses the registration by what the constructor set: a layer first, then an id,
            /// otherwise a plain registration. Nothing is cleared afterwards, so a second Dispose
            /// registers again.
            /// </summary>
            public void Dispose()
            {
                if (this._handler != null && this._renderer != null)
                {
                    if (this._onlyForLayer != null)
                    {
                        this._renderer.OnRegisterMouseHandler(this._handler, this._onlyForLayer);
                    }
                    else if (this._isOnlyForId)
                    {
                        this._renderer.RegisterMouseHandler(this._handler, this._onlyForId);
                    }
                    else
                    {
                        this._renderer.OnRegisterMouseHandler(this._handler);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each instance starts invisible, with thickness 2, zero offset and its own start and end Line
    /// objects.
    /// </summary>
    internal sealed class LineStyle2
    {
        private GrapeCity.QuaveRen.Chart.Graphics.Line _startLine = new GrapeCity.QuaveRen.Chart.Graphics.Line();
        private double _offset;
        private GrapeCity.QuaveRen.Chart.Graphics.Line _endLine = new GrapeCity.QuaveRen.Chart.Graphics.Line();
        private bool _isVisible;
        private float _thickness = 2f;

        public bool IsVisible
        {
            get
            {
                return this._isVisible;
            }
            set
            {
                this._isVisible = value;
            }
        }

        public GrapeCity.QuaveRen.Chart.Graphics.Line StartLine
        {
            get
            {
                return this._startLine;
            }
            set
            {
                this._startLine = value;
            }
        }

        public GrapeCity.QuaveRen.Chart.Graphics.Line EndLine
        {
            get
            {
                return this._endLine;
            }
            set
            {
                this._endLine = value;
            }
        }

        public double Offset
        {
            get
            {
                return this._offset;
            }
            set
            {
                this._offset = value;
            }
        }

        public float Thickness
        {
            get
            {
                return this._thickness;
            }
            set
            {
                this._thickness = value;
            }
        }
    }

    /// <summary>
    /// Value type whose four edges all default to zero; assigning it copies the values.
    /// </summary>
    internal struct Margins2
    {
        private float _top;
        private float _left;
        private float _bottom;
        private float _right;

        public float Top
        {
            get
            {
                return this._top;
            }
            set
            {
                this._top = value;
            }
        }

        public float Left
        {
            get
            {
                return this._left;
            }
            set
            {
                this._left = value;
            }
        }

        public float Bottom
        {
            get
            {
                return this._bottom;
            }
            set
            {
                this._bottom = value;
            }
        }

        public float Right
        {
            get
            {
                return this._right;
            }
            set
            {
                this._right = value;
            }
        }
    }
}
