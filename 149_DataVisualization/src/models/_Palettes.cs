/*
 * Holds named colour palettes as public static arrays of "#rrggbb" strings and exposes them by
 * name through a string indexer. The indexer finds the static field by reflection and returns a
 * new list built from the array, so callers may change that list without changing the palette. The
 * sixteen palettes from Standard through Cerulan have nine colours each. The rest, from the one
 * after Cerulan through Aspect, have six.
 */
using System.Collections.Generic;
using System.Linq;

namespace DataVisualization.models
{
    internal class _Palettes
    {
        /// <summary>
        /// Looks up a public static field whose name matches propertyName exactly, case included,
        /// and copies its array into a new List. An unknown name makes Type.GetField return null,
        /// so the GetValue call throws a NullReferenceException. Every field is a string[], so the
        /// cast succeeds for any known name. The setter discards its value, so assignments through
        /// the indexer have no effect.
        /// </summary>
        public List<string> this[string propertyName] { get => ((string[])typeof(_Palettes).GetField(propertyName).GetValue(null)).ToList(); set { } }
        /// <summary>
        /// These arrays are public and writable, so replacing or editing one directly changes what
        /// later indexer calls return, unlike edits to a returned list.
        /// </summary>
        public static string[] Standard = new string[] { "#88bde6", "#fbb258", "#90cd97", "#f6aac9", "#bfa554", "#bc99c7", "#eddd46", "#f07e6e", "#8c8c8c" };
        public static string[] Cocoa = new string[] { "#466bb0", "#c8b422", "#14886e", "#b54836", "#6e5944", "#8b3872", "#73b22b", "#b87320", "#141414" };
        public static string[] Coral = new string[] { "#84d0e0", "#f48256", "#95c78c", "#efa5d6", "#ba8452", "#ab95c2", "#ede9d0", "#e96b7d", "#888888" };
        public static string[] Dark = new string[] { "#005fad", "#f06400", "#009330", "#e400b1", "#b65800", "#6a279c", "#d5a211", "#dc0127", "#000000" };
        public static string[] HighContrast = new string[] { "#ff82b0", "#0dda2c", "#0021ab", "#bcf28c", "#19c23b", "#890d3a", "#607efd", "#1b7700", "#000000" };
        public static string[] Light = new string[] { "#ddca9a", "#778deb", "#cb9fbb", "#b5eae2", "#7270be", "#a6c7a7", "#9e95c7", "#95b0c7", "#9b9b9b" };
        public static string[] Midnight = new string[] { "#83aaca", "#e37849", "#14a46a", "#e097da", "#a26d54", "#a584b7", "#d89c54", "#e86996", "#2c343b" };
        public static string[] Modern = new string[] { "#2d9fc7", "#ec993c", "#89c235", "#e377a4", "#a68931", "#a672a6", "#d0c041", "#e35855", "#68706a" };
        public static string[] Organic = new string[] { "#9c88d9", "#a3d767", "#8ec3c0", "#e9c3a9", "#91ab36", "#d4ccc0", "#61bbd8", "#e2d76f", "#80715a" };
        public static string[] Slate = new string[] { "#7493cd", "#f99820", "#71b486", "#e4a491", "#cb883b", "#ae83a4", "#bacc5c", "#e5746a", "#505d65" };
        public static string[] Zen = new string[] { "#7bb5ae", "#e2d287", "#92b8da", "#eac4cb", "#7b8bbd", "#c7d189", "#b9a0c8", "#dfb397", "#a9a9a9" };
        /// <summary>
        /// Colour strings are lowercase hex, seven characters including the leading '#'.
        /// </summary>
        public static string[] Cyborg = new string[] { "#2a9fd6", "#77b300", "#9933cc", "#ff8800", "#cc0000", "#00cca3", "#3d6dcc", "#525252", "#000000" };
        public static string[] Superhero = new string[] { "#5cb85c", "#f0ad4e", "#5bc0de", "#d9534f", "#9f5bde", "#46db8c", "#b6b86e", "#4e5d6c", "#2b3e4b" };
        public static string[] Flatly = new string[] { "#18bc9c", "#3498db", "#f39c12", "#6cc1be", "#99a549", "#8f54b5", "#e74c3c", "#8a9899", "#2c3e50" };
        public static string[] Darkly = new string[] { "#375a7f", "#00bc8c", "#3498db", "#f39c12", "#e74c3c", "#8f61b3", "#b08725", "#4a4949", "#000000" };
        /// <summary>
        /// The field name is spelled Cerulan, and the indexer finds it only under that exact
        /// spelling.
        /// </summary>
        public static string[] Cerulan = new string[] { "#033e76", "#87c048", "#59822c", "#53b3eb", "#fc6506", "#d42323", "#e3bb00", "#cccccc", "#222222" };
        /// <summary>
        /// From here on each palette has six colours instead of nine, so code that indexes a
        /// palette by position must not assume a fixed length.
        /// </summary>
        public static string[] Office = new string[] { "#5b9bd5", "#ed7d31", "#a5a5a5", "#ffc000", "#4472c4", "#70ad47" };
        public static string[] Office2010 = new string[] { "#4f81bd", "#c0504d", "#9bbb59", "#8064a2", "#4bacc6", "#f79646" };
        public static string[] Grayscale = new string[] { "#dddddd", "#b2b2b2", "#969696", "#808080", "#5f5f5f", "#4d4d4d" };
        public static string[] BlueWarm = new string[] { "#4a66ac", "#629dd1", "#297fd5", "#7f8fa9", "#5aa2ae", "#9d90a0" };
        public static string[] Blue = new string[] { "#0f6fc6", "#009dd9", "#0bd0d9", "#10cf9b", "#7cca62", "#a5c249" };
        public static string[] Blue2 = new string[] { "#1cade4", "#2683c6", "#27ced7", "#42ba97", "#3e8853", "#62a39f" };
        public static string[] BlueGreen = new string[] { "#3494ba", "#58b6c0", "#75bda7", "#7a8c8e", "#84acb6", "#2683c6" };
        public static string[] Green = new string[] { "#549e39", "#8ab833", "#c0cf3a", "#029676", "#4ab5c4", "#0989b1" };
        public static string[] GreenYellow = new string[] { "#99cb38", "#63a537", "#37a76f", "#44c1a3", "#4eb3cf", "#51c3f9" };
        public static string[] Yellow = new string[] { "#ffca08", "#f8931d", "#ce8d3e", "#ec7016", "#e64823", "#9c6a6a" };
        public static string[] YellowOrange = new string[] { "#f0a22e", "#a5644e", "#b58b80", "#c3986d", "#a19574", "#c17529" };
        public static string[] Orange = new string[] { "#e48312", "#bd582c", "#865640", "#9b8357", "#c2bc80", "#94a088" };
        public static string[] OrangeRed = new string[] { "#d34817", "#9b2d1f", "#a28e6a", "#956251", "#918485", "#855d5d" };
        public static string[] RedOrange = new string[] { "#e84c22", "#ffbd47", "#b64926", "#ff8427", "#cc9900", "#b22600" };
        public static string[] Red = new string[] { "#a5300f", "#d55816", "#e19825", "#b19c7d", "#7f5f52", "#b27d49" };
        public static string[] RedViolet = new string[] { "#e32d91", "#c830cc", "#4ea6dc", "#4775e7", "#8971e1", "#d54773" };
        public static string[] Violet = new string[] { "#ad84c6", "#8784c7", "#5d739a", "#6997af", "#84acb6", "#6f8183" };
        public static string[] Violet2 = new string[] { "#92278f", "#9b57d3", "#755dd9", "#665eb8", "#45a5ed", "#5982db" };
        public static string[] Median = new string[] { "#94b6d2", "#dd8047", "#a5ab81", "#d8b25c", "#7ba79d", "#968c8c" };
        public static string[] Paper = new string[] { "#a5b592", "#f3a447", "#e7bc29", "#d092a7", "#9c85c0", "#809ec2" };
        public static string[] Marquee = new string[] { "#418ab3", "#a6b727", "#f69200", "#838383", "#fec306", "#df5327" };
        public static string[] Slipstream = new string[] { "#4e67c8", "#5eccf3", "#a7ea52", "#5dceaf", "#ff8021", "#f14124" };
        /// <summary>
        /// Renaming any field changes the key that must be passed to the indexer, since lookup is
        /// by field name.
        /// </summary>
        public static string[] Aspect = new string[] { "#f07f09", "#9f2936", "#1b587c", "#4e8542", "#604878", "#c19859" };
    }
}
