/*
 * Holds the same twenty-eight typed lists as ChartElements, with identical element types, plus a
 * caption string, and can copy itself. The constructor gives each list an empty instance, the
 * properties hand out or replace the stored references without checks, and Clone rebuilds every
 * non-null list from the Clone result of each entry so that no list is shared with the source. The
 * caption is copied by MemberwiseClone and, being an immutable string, needs no further step. No
 * conversion between this type and ChartElements exists here, so code that moves data between them
 * must copy each list itself.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    using System.Collections.Generic;
    internal class ChartLayers
    {
        /// <summary>
        /// The list fields repeat those of ChartElements in the same order and with the same
        /// element types; the two classes share no base type, so neither can stand in for the
        /// other.
        /// </summary>
        private System.Collections.Generic.List<OoSettingGroupC> areas;
        private System.Collections.Generic.List<OoSettingGroupC> lines;
        private System.Collections.Generic.List<OoEmptyModelA> markers;
        private System.Collections.Generic.List<OoEmptyModelB> labels;
        private System.Collections.Generic.List<OoEmptyModelC> errorBars;
        private System.Collections.Generic.List<OoSettingGroupC> trendlines;
        private System.Collections.Generic.List<OoSettingGroupA> dropLines;
        private System.Collections.Generic.List<OoSettingGroupB> pies;
        private System.Collections.Generic.List<OoIntSettingB> bubbles;
        private System.Collections.Generic.List<OoSettingGroupA> scatters;
        private System.Collections.Generic.List<OoIntSettingA> radars;
        /// <summary>
        /// Fifteen lists, gridlines through strokes, hold OoIntSettingC; they differ by field, not
        /// by type, so the compiler cannot catch an entry placed in the wrong one of them.
        /// </summary>
        private System.Collections.Generic.List<OoIntSettingC> gridlines;
        private System.Collections.Generic.List<OoIntSettingC> surfaces;
        private System.Collections.Generic.List<OoIntSettingC> tickMarks;
        private System.Collections.Generic.List<OoIntSettingC> ranges;
        private System.Collections.Generic.List<OoIntSettingC> frames;
        private System.Collections.Generic.List<OoIntSettingC> borders;
        private System.Collections.Generic.List<OoIntSettingC> fills;
        private System.Collections.Generic.List<OoIntSettingC> shadows;
        private System.Collections.Generic.List<OoIntSettingC> glows;
        private System.Collections.Generic.List<OoIntSettingC> reflections;
        private System.Collections.Generic.List<OoIntSettingC> bevels;
        private System.Collections.Generic.List<OoIntSettingC> textures;
        private System.Collections.Generic.List<OoIntSettingC> patterns;
        private System.Collections.Generic.List<OoIntSettingC> gradients;
        private System.Collections.Generic.List<OoIntSettingC> strokes;
        private System.Collections.Generic.List<OoEmptyModelD> annotations;
        private System.Collections.Generic.List<OoEmptyModelE> legends;
        /// <summary>
        /// caption is the only field that is not a list; it starts null and, unlike the lists, is
        /// not set by the constructor.
        /// </summary>
        private string caption;

        /// <summary>
        /// All twenty-eight lists are created empty; caption is left null, so Caption must be
        /// checked before use.
        /// </summary>
        public ChartLayers()
        {
            this.legends = new List<OoEmptyModelE>();
            this.annotations = new List<OoEmptyModelD>();
            this.strokes = new List<OoIntSettingC>();
            this.gradients = new List<OoIntSettingC>();
            this.patterns = new List<OoIntSettingC>();
            this.textures = new List<OoIntSettingC>();
            this.bevels = new List<OoIntSettingC>();
            this.reflections = new List<OoIntSettingC>();
            this.glows = new List<OoIntSettingC>();
            this.shadows = new List<OoIntSettingC>();
            this.fills = new List<OoIntSettingC>();
            this.borders = new List<OoIntSettingC>();
            this.frames = new List<OoIntSettingC>();
            this.ranges = new List<OoIntSettingC>();
            this.tickMarks = new List<OoIntSettingC>();
            this.surfaces = new List<OoIntSettingC>();
            this.gridlines = new List<OoIntSettingC>();
            this.radars = new List<OoIntSettingA>();
            this.scatters = new List<OoSettingGroupA>();
            this.bubbles = new List<OoIntSettingB>();
            this.pies = new List<OoSettingGroupB>();
            this.dropLines = new List<OoSettingGroupA>();
            this.trendlines = new List<OoSettingGroupC>();
            this.errorBars = new List<OoEmptyModelC>();
            this.labels = new List<OoEmptyModelB>();
            this.markers = new List<OoEmptyModelA>();
            this.lines = new List<OoSettingGroupC>();
            this.areas = new List<OoSettingGroupC>();
        }

        /// <summary>
        /// Returns a copy whose lists are all new: MemberwiseClone copies every reference including
        /// caption, and each of the twenty-eight blocks then replaces one list reference with a new
        /// list of cloned entries. A null list stays null, an empty list becomes a new empty list,
        /// and a list of n entries becomes a new list of n clones in the same order; for example,
        /// Legends with one entry gives a Legends of one clone.
        /// </summary>
        public ChartLayers Clone()
        {
            // After this call the copy and the source share every list and the caption; the
            // caption can stay shared because strings cannot be changed in place.
            ChartLayers L = (ChartLayers)MemberwiseClone();
            // Only non-null lists are rebuilt; entries are cloned without a null check, so every
            // entry in a list being copied must be non-null.
            if (this.areas != null)
            {
                L.areas = new System.Collections.Generic.List<OoSettingGroupC>();
                foreach (var item in this.areas)
                {
                    L.areas.Add(item.Clone());
                }
            }
            // Lines is rebuilt separately from Areas even though both hold OoSettingGroupC, so the
            // two copied lists are distinct objects.
            if (this.lines != null)
            {
                L.lines = new System.Collections.Generic.List<OoSettingGroupC>();
                foreach (var item in this.lines)
                {
                    L.lines.Add(item.Clone());
                }
            }
            // Markers use OoEmptyModelA.Clone for each entry, keeping their order.
            if (this.markers != null)
            {
                L.markers = new System.Collections.Generic.List<OoEmptyModelA>();
                foreach (var item in this.markers)
                {
                    L.markers.Add(item.Clone());
                }
            }
            // Labels use OoEmptyModelB.Clone; with zero entries the loop does nothing and the copy
            // keeps an empty list of its own.
            if (this.labels != null)
            {
                L.labels = new System.Collections.Generic.List<OoEmptyModelB>();
                foreach (var item in this.labels)
                {
                    L.labels.Add(item.Clone());
                }
            }
            // ErrorBars are copied through OoEmptyModelC.Clone.
            if (this.errorBars != null)
            {
                L.errorBars = new System.Collections.Generic.List<OoEmptyModelC>();
                foreach (var item in this.errorBars)
                {
                    L.errorBars.Add(item.Clone());
                }
            }
            // Trendlines: an object that occurs twice in the source list is cloned twice, once for
            // each occurrence.
            if (this.trendlines != null)
            {
                L.trendlines = new System.Collections.Generic.List<OoSettingGroupC>();
                foreach (var item in this.trendlines)
                {
                    L.trendlines.Add(item.Clone());
                }
            }
            // DropLines hold OoSettingGroupA, the same type as Scatters.
            if (this.dropLines != null)
            {
                L.dropLines = new System.Collections.Generic.List<OoSettingGroupA>();
                foreach (var item in this.dropLines)
                {
                    L.dropLines.Add(item.Clone());
                }
            }
            // Pies is the only list typed OoSettingGroupB.
            if (this.pies != null)
            {
                L.pies = new System.Collections.Generic.List<OoSettingGroupB>();
                foreach (var item in this.pies)
                {
                    L.pies.Add(item.Clone());
                }
            }
            // Bubbles are copied through OoIntSettingB.Clone.
            if (this.bubbles != null)
            {
                L.bubbles = new System.Collections.Generic.List<OoIntSettingB>();
                foreach (var item in this.bubbles)
                {
                    L.bubbles.Add(item.Clone());
                }
            }
            // Scatters get a list of their own even though their element type matches DropLines.
            if (this.scatters != null)
            {
                L.scatters = new System.Collections.Generic.List<OoSettingGroupA>();
                foreach (var item in this.scatters)
                {
                    L.scatters.Add(item.Clone());
                }
            }
            // Radars is the single OoIntSettingA list.
            if (this.radars != null)
            {
                L.radars = new System.Collections.Generic.List<OoIntSettingA>();
                foreach (var item in this.radars)
                {
                    L.radars.Add(item.Clone());
                }
            }
            // Gridlines starts the run of fifteen OoIntSettingC lists, all copied by the same loop
            // shape.
            if (this.gridlines != null)
            {
                L.gridlines = new System.Collections.Generic.List<OoIntSettingC>();
                foreach (var item in this.gridlines)
                {
                    L.gridlines.Add(item.Clone());
                }
            }
            // Surfaces: a list set to null on the source remains null here rather than being
            // replaced by an empty list.
            if (this.surfaces != null)
            {
                L.surfaces = new System.Collections.Generic.List<OoIntSettingC>();
                foreach (var item in this.surfaces)
                {
                    L.surfaces.Add(item.Clone());
                }
            }
            // TickMarks: as in every block, the copy's field is assigned before the loop, so the
            // clones land in the new list and never in the source's.
            if (this.tickMarks != null)
            {
                L.tickMarks = new System.Collections.Generic.List<OoIntSettingC>();
                foreach (var item in this.tickMarks)
                {
                    L.tickMarks.Add(item.Clone());
                }
            }
            // Ranges keep source order, so position i in the copy holds the clone of position i in
            // the source.
            if (this.ranges != null)
            {
                L.ranges = new System.Collections.Generic.List<OoIntSettingC>();
                foreach (var item in this.ranges)
                {
                    L.ranges.Add(item.Clone());
                }
            }
            // Frames: the source list is only read here, so Clone leaves the source object
            // unchanged.
            if (this.frames != null)
            {
                L.frames = new System.Collections.Generic.List<OoIntSettingC>();
                foreach (var item in this.frames)
                {
                    L.frames.Add(item.Clone());
                }
            }
            // Borders: the new list starts at default capacity and grows as clones are added.
            if (this.borders != null)
            {
                L.borders = new System.Collections.Generic.List<OoIntSettingC>();
                foreach (var item in this.borders)
                {
                    L.borders.Add(item.Clone());
                }
            }
            // Fills: a source with three entries yields a new list of three clones in the same
            // order.
            if (this.fills != null)
            {
                L.fills = new System.Collections.Generic.List<OoIntSettingC>();
                foreach (var item in this.fills)
                {
                    L.fills.Add(item.Clone());
                }
            }
            // Shadows: after this block, clearing the copy's Shadows leaves the source's Shadows
            // unchanged.
            if (this.shadows != null)
            {
                L.shadows = new System.Collections.Generic.List<OoIntSettingC>();
                foreach (var item in this.shadows)
                {
                    L.shadows.Add(item.Clone());
                }
            }
            if (this.glows != null)
            {
                L.glows = new System.Collections.Generic.List<OoIntSettingC>();
                foreach (var item in this.glows)
                {
                    L.glows.Add(item.Clone());
                }
            }
            if (this.reflections != null)
            {
                L.reflections = new System.Collections.Generic.List<OoIntSettingC>();
                foreach (var item in this.reflections)
                {
                    L.reflections.Add(item.Clone());
                }
            }
            // Bevels: each clone comes from OoIntSettingC.Clone, so how deep the entry copy goes
            // is decided by that method.
            if (this.bevels != null)
            {
                L.bevels = new System.Collections.Generic.List<OoIntSettingC>();
                foreach (var item in this.bevels)
                {
                    L.bevels.Add(item.Clone());
                }
            }
            // Textures, Patterns and Gradients follow in declaration order; the order of the
            // blocks has no effect since each touches one field.
            if (this.textures != null)
            {
                L.textures = new System.Collections.Generic.List<OoIntSettingC>();
                foreach (var item in this.textures)
                {
                    L.textures.Add(item.Clone());
                }
            }
            if (this.patterns != null)
            {
                L.patterns = new System.Collections.Generic.List<OoIntSettingC>();
                foreach (var item in this.patterns)
                {
                    L.patterns.Add(item.Clone());
                }
            }
            if (this.gradients != null)
            {
                L.gradients = new System.Collections.Generic.List<OoIntSettingC>();
                foreach (var item in this.gradients)
                {
                    L.gradients.Add(item.Clone());
                }
            }
            // Strokes is the last OoIntSettingC list to be rebuilt.
            if (this.strokes != null)
            {
                L.strokes = new System.Collections.Generic.List<OoIntSettingC>();
                foreach (var item in this.strokes)
                {
                    L.strokes.Add(item.Clone());
                }
            }
            // Annotations and Legends finish the copy using OoEmptyModelD and OoEmptyModelE.
            if (this.annotations != null)
            {
                L.annotations = new System.Collections.Generic.List<OoEmptyModelD>();
                foreach (var item in this.annotations)
                {
                    L.annotations.Add(item.Clone());
                }
            }
            // Legends is the final list; an empty legends list gives an empty but separate list in
            // the copy.
            if (this.legends != null)
            {
                L.legends = new System.Collections.Generic.List<OoEmptyModelE>();
                foreach (var item in this.legends)
                {
                    L.legends.Add(item.Clone());
                }
            }
            // Returns the copy; caption was carried over by MemberwiseClone and every list field
            // was either replaced or null.
            return L;
        }

        /// <summary>
        /// Getters return the live list, so an Add through Areas changes this object directly;
        /// setters accept null, which Clone then keeps.
        /// </summary>
        public System.Collections.Generic.List<OoSettingGroupC> Areas { get { return areas; } set { areas = value; } }
        public System.Collections.Generic.List<OoSettingGroupC> Lines { get { return this.lines; } set { this.lines = value; } }
        public System.Collections.Generic.List<OoEmptyModelA> Markers { get { return this.markers; } set { this.markers = value; } }
        public System.Collections.Generic.List<OoEmptyModelB> Labels { get { return this.labels; } set { this.labels = value; } }
        public System.Collections.Generic.List<OoEmptyModelC> ErrorBars { get { return errorBars; } set { errorBars = value; } }
        public System.Collections.Generic.List<OoSettingGroupC> Trendlines { get { return trendlines; } set { trendlines = value; } }
        public System.Collections.Generic.List<OoSettingGroupA> DropLines { get { return dropLines; } set { dropLines = value; } }
        public System.Collections.Generic.List<OoSettingGroupB> Pies { get { return pies; } set { pies = value; } }
        public System.Collections.Generic.List<OoIntSettingB> Bubbles { get { return bubbles; } set { bubbles = value; } }
        public System.Collections.Generic.List<OoSettingGroupA> Scatters { get { return scatters; } set { scatters = value; } }
        public System.Collections.Generic.List<OoIntSettingA> Radars { get { return radars; } set { radars = value; } }
        public System.Collections.Generic.List<OoIntSettingC> Gridlines { get { return gridlines; } set { gridlines = value; } }
        public System.Collections.Generic.List<OoIntSettingC> Surfaces { get { return surfaces; } set { surfaces = value; } }
        public System.Collections.Generic.List<OoIntSettingC> TickMarks { get { return tickMarks; } set { tickMarks = value; } }
        public System.Collections.Generic.List<OoIntSettingC> Ranges { get { return ranges; } set { ranges = value; } }
        public System.Collections.Generic.List<OoIntSettingC> Frames { get { return frames; } set { frames = value; } }
        public System.Collections.Generic.List<OoIntSettingC> Borders { get { return borders; } set { borders = value; } }
        public System.Collections.Generic.List<OoIntSettingC> Fills { get { return fills; } set { fills = value; } }
        public System.Collections.Generic.List<OoIntSettingC> Shadows { get { return shadows; } set { shadows = value; } }
        public System.Collections.Generic.List<OoIntSettingC> Glows { get { return glows; } set { glows = value; } }
        public System.Collections.Generic.List<OoIntSettingC> Reflections { get { return reflections; } set { reflections = value; } }
        public System.Collections.Generic.List<OoIntSettingC> Bevels { get { return bevels; } set { bevels = value; } }
        public System.Collections.Generic.List<OoIntSettingC> Textures { get { return textures; } set { textures = value; } }
        public System.Collections.Generic.List<OoIntSettingC> Patterns { get { return patterns; } set { patterns = value; } }
        public System.Collections.Generic.List<OoIntSettingC> Gradients { get { return gradients; } set { gradients = value; } }
        public System.Collections.Generic.List<OoIntSettingC> Strokes { get { return strokes; } set { strokes = value; } }
        public System.Collections.Generic.List<OoEmptyModelD> Annotations { get { return annotations; } set { annotations = value; } }
        public System.Collections.Generic.List<OoEmptyModelE> Legends { get { return legends; } set { legends = value; } }
        /// <summary>
        /// Caption is a plain string with no check; null, empty or any text is stored as given and
        /// carried into copies.
        /// </summary>
        public string Caption { get { return caption; } set { caption = value; } }
    }
}
