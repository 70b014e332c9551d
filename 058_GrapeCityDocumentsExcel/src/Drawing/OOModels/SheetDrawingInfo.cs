/*
 * Groups drawing-related lists, each a typed List of small model objects, with an integer Flags
 * value and two OoIntSettingD references for start and end markers. The constructor gives every
 * list field an empty List. The public properties hand out and replace those lists by reference,
 * so callers fill and edit them in place. Clone builds a copy in two steps. MemberwiseClone first
 * copies every field, then each list that is not null is replaced by a fresh List holding the
 * Clone of each element, in the original order. Flags and the two marker references pass only
 * through the MemberwiseClone step.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal class SheetDrawingInfo
    {
        /// <summary>
        /// Each list field pairs with the public property of the same name further down. Several
        /// lists share an element type: OoSettingGroupC for anchors, guides and notes,
        /// OoSettingGroupA for fills and shadows, and OoIntSettingC for paths through effects.
        /// Because of this, the compiler will not catch a list being assigned to the wrong property
        /// among those groups.
        /// </summary>
        private List<OoSettingGroupC> anchors;
        private List<OoSettingGroupC> guides;
        private List<OoEmptyModelA> connectors;
        private List<OoEmptyModelB> groups;
        private List<OoEmptyModelC> legends;
        private List<OoSettingGroupC> notes;
        private List<OoSettingGroupA> fills;
        private List<OoSettingGroupB> borders;
        private List<OoIntSettingB> lines;
        private List<OoSettingGroupA> shadows;
        private List<OoIntSettingA> textures;
        private List<OoIntSettingC> paths;
        private List<OoIntSettingC> markers;
        private List<OoIntSettingC> labels;
        private List<OoIntSettingC> images;
        private List<OoIntSettingC> tables;
        private List<OoIntSettingC> charts;
        private List<OoIntSettingC> bars;
        private List<OoIntSettingC> arrows;
        private List<OoIntSettingC> callouts;
        private List<OoIntSettingC> frames;
        private List<OoIntSettingC> hyperlinks;
        private List<OoIntSettingC> comments;
        private List<OoIntSettingC> cells;
        private List<OoIntSettingC> fonts;
        private List<OoIntSettingC> effects;
        private List<OoEmptyModelD> pictures;
        private List<OoEmptyModelE> embeds;
        /// <summary>
        /// Starts every list field as an empty List rather than null, so a fresh instance can be
        /// enumerated or added to through any property without a null check. The fields are filled
        /// in reverse of their declaration order, which has no effect on the result.
        /// </summary>
        public SheetDrawingInfo()
        {
            embeds = new List<OoEmptyModelE>();
            pictures = new List<OoEmptyModelD>();
            effects = new List<OoIntSettingC>();
            fonts = new List<OoIntSettingC>();
            cells = new List<OoIntSettingC>();
            comments = new List<OoIntSettingC>();
            hyperlinks = new List<OoIntSettingC>();
            frames = new List<OoIntSettingC>();
            callouts = new List<OoIntSettingC>();
            arrows = new List<OoIntSettingC>();
            bars = new List<OoIntSettingC>();
            charts = new List<OoIntSettingC>();
            tables = new List<OoIntSettingC>();
            images = new List<OoIntSettingC>();
            labels = new List<OoIntSettingC>();
            markers = new List<OoIntSettingC>();
            paths = new List<OoIntSettingC>();
            textures = new List<OoIntSettingA>();
            shadows = new List<OoSettingGroupA>();
            lines = new List<OoIntSettingB>();
            borders = new List<OoSettingGroupB>();
            fills = new List<OoSettingGroupA>();
            notes = new List<OoSettingGroupC>();
            legends = new List<OoEmptyModelC>();
            this.groups = new List<OoEmptyModelB>();
            this.connectors = new List<OoEmptyModelA>();
            this.guides = new List<OoSettingGroupC>();
            anchors = new List<OoSettingGroupC>();
        }
        /// <summary>
        /// A plain int with no meaning assigned in this class. It is read and written only through
        /// the Flags property and is copied by value when the object is cloned.
        /// </summary>
        private int flags;
        /// <summary>
        /// Returns a copy whose lists are separate List objects, so adding, removing or reordering
        /// entries on the copy leaves this instance's lists untouched. Elements are duplicated
        /// through their own Clone methods, so how far the copy reaches below each element depends
        /// on those methods.
        /// </summary>
        public SheetDrawingInfo Clone()
        {
            // MemberwiseClone copies every field, including flags, startMarker and endMarker, so
            // the steps below only need to overwrite the list fields. Without those steps the copy
            // would share each List instance with the original.
            SheetDrawingInfo clone = (SheetDrawingInfo)MemberwiseClone();
            // A list can be null only after a setter was given null. In that case the clone keeps
            // the null copied by MemberwiseClone instead of getting an empty list.
            if (anchors != null)
            {
                clone.anchors = new List<OoSettingGroupC>();
                // Elements are added in enumeration order, so index positions match the original.
                // A null element would make item.Clone() throw NullReferenceException, and an
                // empty list yields an empty new list.
                foreach (OoSettingGroupC item in anchors)
                {
                    // Each added element is whatever OoSettingGroupC.Clone returns, not the
                    // original reference.
                    clone.anchors.Add(item.Clone());
                }
            }
            // Guides, connectors and groups follow the same null check and per-element copy as
            // anchors. Connectors and groups use the element types OoEmptyModelA and
            // OoEmptyModelB.
            if (this.guides != null)
            {
                clone.guides = new List<OoSettingGroupC>();
                foreach (OoSettingGroupC item in this.guides)
                {
                    clone.guides.Add(item.Clone());
                }
            }
            if (this.connectors != null)
            {
                clone.connectors = new List<OoEmptyModelA>();
                foreach (OoEmptyModelA item in this.connectors)
                {
                    clone.connectors.Add(item.Clone());
                }
            }
            if (this.groups != null)
            {
                clone.groups = new List<OoEmptyModelB>();
                foreach (OoEmptyModelB item in this.groups)
                {
                    clone.groups.Add(item.Clone());
                }
            }
            if (legends != null)
            {
                clone.legends = new List<OoEmptyModelC>();
                foreach (OoEmptyModelC item in legends)
                {
                    clone.legends.Add(item.Clone());
                }
            }
            if (notes != null)
            {
                clone.notes = new List<OoSettingGroupC>();
                foreach (OoSettingGroupC item in notes)
                {
                    clone.notes.Add(item.Clone());
                }
            }
            if (fills != null)
            {
                clone.fills = new List<OoSettingGroupA>();
                foreach (OoSettingGroupA item in fills)
                {
                    clone.fills.Add(item.Clone());
                }
            }
            if (borders != null)
            {
                clone.borders = new List<OoSettingGroupB>();
                foreach (OoSettingGroupB item in borders)
                {
                    clone.borders.Add(item.Clone());
                }
            }
            // Lines is the only list of OoIntSettingB, so this block calls that type's Clone. For
            // example, a lines list with three entries becomes a new list of three cloned entries
            // in the same order.
            if (lines != null)
            {
                clone.lines = new List<OoIntSettingB>();
                foreach (OoIntSettingB item in lines)
                {
                    clone.lines.Add(item.Clone());
                }
            }
            if (shadows != null)
            {
                clone.shadows = new List<OoSettingGroupA>();
                foreach (OoSettingGroupA item in shadows)
                {
                    clone.shadows.Add(item.Clone());
                }
            }
            // Textures hold OoIntSettingA elements, and the copy pattern is unchanged.
            if (textures != null)
            {
                clone.textures = new List<OoIntSettingA>();
                foreach (OoIntSettingA item in textures)
                {
                    clone.textures.Add(item.Clone());
                }
            }
            // From paths through effects every list holds OoIntSettingC, and each block copies one
            // list into its own new list of clones in the same way.
            if (paths != null)
            {
                clone.paths = new List<OoIntSettingC>();
                foreach (OoIntSettingC item in paths)
                {
                    clone.paths.Add(item.Clone());
                }
            }
            if (markers != null)
            {
                clone.markers = new List<OoIntSettingC>();
                foreach (OoIntSettingC item in markers)
                {
                    clone.markers.Add(item.Clone());
                }
            }
            if (labels != null)
            {
                clone.labels = new List<OoIntSettingC>();
                foreach (OoIntSettingC item in labels)
                {
                    clone.labels.Add(item.Clone());
                }
            }
            if (images != null)
            {
                clone.images = new List<OoIntSettingC>();
                foreach (OoIntSettingC item in images)
                {
                    clone.images.Add(item.Clone());
                }
            }
            if (tables != null)
            {
                clone.tables = new List<OoIntSettingC>();
                foreach (OoIntSettingC item in tables)
                {
                    clone.tables.Add(item.Clone());
                }
            }
            if (charts != null)
            {
                clone.charts = new List<OoIntSettingC>();
                foreach (OoIntSettingC item in charts)
                {
                    clone.charts.Add(item.Clone());
                }
            }
            if (bars != null)
            {
                clone.bars = new List<OoIntSettingC>();
                foreach (OoIntSettingC item in bars)
                {
                    clone.bars.Add(item.Clone());
                }
            }
            if (arrows != null)
            {
                clone.arrows = new List<OoIntSettingC>();
                foreach (OoIntSettingC item in arrows)
                {
                    clone.arrows.Add(item.Clone());
                }
            }
            if (callouts != null)
            {
                clone.callouts = new List<OoIntSettingC>();
                foreach (OoIntSettingC item in callouts)
                {
                    clone.callouts.Add(item.Clone());
                }
            }
            if (frames != null)
            {
                clone.frames = new List<OoIntSettingC>();
                foreach (OoIntSettingC item in frames)
                {
                    clone.frames.Add(item.Clone());
                }
            }
            if (hyperlinks != null)
            {
                clone.hyperlinks = new List<OoIntSettingC>();
                foreach (OoIntSettingC item in hyperlinks)
                {
                    clone.hyperlinks.Add(item.Clone());
                }
            }
            if (comments != null)
            {
                clone.comments = new List<OoIntSettingC>();
                foreach (OoIntSettingC item in comments)
                {
                    clone.comments.Add(item.Clone());
                }
            }
            if (cells != null)
            {
                clone.cells = new List<OoIntSettingC>();
                foreach (OoIntSettingC item in cells)
                {
                    clone.cells.Add(item.Clone());
                }
            }
            if (fonts != null)
            {
                clone.fonts = new List<OoIntSettingC>();
                foreach (OoIntSettingC item in fonts)
                {
                    clone.fonts.Add(item.Clone());
                }
            }
            if (effects != null)
            {
                clone.effects = new List<OoIntSettingC>();
                foreach (OoIntSettingC item in effects)
                {
                    clone.effects.Add(item.Clone());
                }
            }
            // Pictures and embeds, the last two lists, use OoEmptyModelD and OoEmptyModelE. Once
            // they are handled, every list field of the clone has either been replaced or left
            // null.
            if (pictures != null)
            {
                clone.pictures = new List<OoEmptyModelD>();
                foreach (OoEmptyModelD item in pictures)
                {
                    clone.pictures.Add(item.Clone());
                }
            }
            if (embeds != null)
            {
                clone.embeds = new List<OoEmptyModelE>();
                foreach (OoEmptyModelE item in embeds)
                {
                    clone.embeds.Add(item.Clone());
                }
            }
            // The returned clone still shares startMarker and endMarker with this instance, since
            // only MemberwiseClone touched them. A change made to the fields of either marker
            // object is seen through both.
            return clone;
        }
        #region 属性
        /// <summary>
        /// Every list property below returns the stored List itself and stores whatever List it is
        /// given. Edits made through a getter change this instance directly, and a list passed to a
        /// setter stays shared with the caller until Clone is used.
        /// </summary>
        public List<OoSettingGroupC> Anchors
        {
            get
            {
                return anchors;
            }
            set
            {
                anchors = value;
            }
        }
        public List<OoSettingGroupC> Guides
        {
            get
            {
                return this.guides;
            }
            set
            {
                this.guides = value;
            }
        }
        public List<OoEmptyModelA> Connectors
        {
            get
            {
                return this.connectors;
            }
            set
            {
                this.connectors = value;
            }
        }
        public List<OoEmptyModelB> Groups
        {
            get
            {
                return this.groups;
            }
            set
            {
                this.groups = value;
            }
        }
        public List<OoEmptyModelC> Legends
        {
            get
            {
                return legends;
            }
            set
            {
                legends = value;
            }
        }
        public List<OoSettingGroupC> Notes
        {
            get
            {
                return notes;
            }
            set
            {
                notes = value;
            }
        }
        public List<OoSettingGroupA> Fills
        {
            get
            {
                return fills;
            }
            set
            {
                fills = value;
            }
        }
        public List<OoSettingGroupB> Borders
        {
            get
            {
                return borders;
            }
            set
            {
                borders = value;
            }
        }
        /// <summary>
        /// Setting a list property to null is accepted. Clone then leaves that list null in the
        /// copy, and code enumerating the property must check for null itself.
        /// </summary>
        public List<OoIntSettingB> Lines
        {
            get
            {
                return lines;
            }
            set
            {
                lines = value;
            }
        }
        public List<OoSettingGroupA> Shadows
        {
            get
            {
                return shadows;
            }
            set
            {
                shadows = value;
            }
        }
        public List<OoIntSettingA> Textures
        {
            get
            {
                return textures;
            }
            set
            {
                textures = value;
            }
        }
        public List<OoIntSettingC> Paths
        {
            get
            {
                return paths;
            }
            set
            {
                paths = value;
            }
        }
        public List<OoIntSettingC> Markers
        {
            get
            {
                return markers;
            }
            set
            {
                markers = value;
            }
        }
        public List<OoIntSettingC> Labels
        {
            get
            {
                return labels;
            }
            set
            {
                labels = value;
            }
        }
        public List<OoIntSettingC> Images
        {
            get
            {
                return images;
            }
            set
            {
                images = value;
            }
        }
        public List<OoIntSettingC> Tables
        {
            get
            {
                return tables;
            }
            set
            {
                tables = value;
            }
        }
        public List<OoIntSettingC> Charts
        {
            get
            {
                return charts;
            }
            set
            {
                charts = value;
            }
        }
        public List<OoIntSettingC> Bars
        {
            get
            {
                return bars;
            }
            set
            {
                bars = value;
            }
        }
        public List<OoIntSettingC> Arrows
        {
            get
            {
                return arrows;
            }
            set
            {
                arrows = value;
            }
        }
        public List<OoIntSettingC> Callouts
        {
            get
            {
                return callouts;
            }
            set
            {
                callouts = value;
            }
        }
        public List<OoIntSettingC> Frames
        {
            get
            {
                return frames;
            }
            set
            {
                frames = value;
            }
        }
        public List<OoIntSettingC> Hyperlinks
        {
            get
            {
                return hyperlinks;
            }
            set
            {
                hyperlinks = value;
            }
        }
        public List<OoIntSettingC> Comments
        {
            get
            {
                return comments;
            }
            set
            {
                comments = value;
            }
        }
        public List<OoIntSettingC> Cells
        {
            get
            {
                return cells;
            }
            set
            {
                cells = value;
            }
        }
        public List<OoIntSettingC> Fonts
        {
            get
            {
                return fonts;
            }
            set
            {
                fonts = value;
            }
        }
        public List<OoIntSettingC> Effects
        {
            get
            {
                return effects;
            }
            set
            {
                effects = value;
            }
        }
        public List<OoEmptyModelD> Pictures
        {
            get
            {
                return pictures;
            }
            set
            {
                pictures = value;
            }
        }
        /// <summary>
        /// Like the other list properties, Embeds does no copying or validation, and an empty list
        /// set here is kept as that same instance.
        /// </summary>
        public List<OoEmptyModelE> Embeds
        {
            get
            {
                return embeds;
            }
            set
            {
                embeds = value;
            }
        }
        /// <summary>
        /// Flags is stored and returned unchanged with no bit checks, so any int value, negative
        /// ones included, round-trips exactly as given.
        /// </summary>
        public int Flags
        {
            get
            {
                return flags;
            }
            set
            {
                flags = value;
            }
        }
        /// <summary>
        /// startMarker starts as null, since the constructor never sets it, and stays null until
        /// StartMarker is assigned.
        /// </summary>
        private OoIntSettingD startMarker;
        /// <summary>
        /// StartMarker holds the same object reference given to it. Clone passes that reference on,
        /// so the original and the copy point at one OoIntSettingD.
        /// </summary>
        public OoIntSettingD StartMarker
        {
            get
            {
                return this.startMarker;
            }
            set
            {
                this.startMarker = value;
            }
        }
        /// <summary>
        /// endMarker likewise begins as null and is shared by reference with any clone.
        /// </summary>
        private OoIntSettingD endMarker;
        /// <summary>
        /// EndMarker mirrors StartMarker: nothing is copied on get or set, and null is allowed.
        /// </summary>
        public OoIntSettingD EndMarker
        {
            get
            {
                return this.endMarker;
            }
            set
            {
                this.endMarker = value;
            }
        }
        #endregion
    }
}
