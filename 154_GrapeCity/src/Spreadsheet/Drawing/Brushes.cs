/*
 * Holds a fixed palette of shared solid-color brushes. Each brush is built once from a packed ARGB
 * integer through SchemeColor.CreateArgbColor and reused by every caller rather than allocated
 * again.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Drawing
{
    internal sealed class Brushes
    {
        /// <summary>
        /// The private constructor keeps the class from being instantiated, so only its static
        /// fields are used.
        /// </summary>
        private Brushes() { }

        /// <summary>
        /// Each field is static readonly, so all readers share a single brush instance per color.
        /// </summary>
        public static readonly Brush Window = new SolidColorBrush(SchemeColor.CreateArgbColor(-1));
        public static readonly Brush Control = new SolidColorBrush(SchemeColor.CreateArgbColor(-986896));
        internal static readonly Brush ControlDark = new SolidColorBrush(SchemeColor.CreateArgbColor(-9408400));
        internal static readonly Brush ControlDarkHover = new SolidColorBrush(SchemeColor.CreateArgbColor(-12434878));
        internal static readonly Brush ControlDarkPressed = new SolidColorBrush(SchemeColor.CreateArgbColor(-13421773));
        internal static readonly Brush ControlBorder = new SolidColorBrush(SchemeColor.CreateArgbColor(-10197916));
        internal static readonly Brush ControlBorderLight = new SolidColorBrush(SchemeColor.CreateArgbColor(-6250336));
        internal static readonly Brush ChartBorder = new SolidColorBrush(SchemeColor.CreateArgbColor(-2500135));
        public static readonly Brush WindowText = new SolidColorBrush(SchemeColor.CreateArgbColor(-16777216));
        internal static readonly Brush Highlight = new SolidColorBrush(SchemeColor.CreateArgbColor(-16746793));
    }
}
