/*
 * Plain model classes for drawings, charts and print or view settings. Most hold data behind
 * field-backed properties, and many offer a Clone that first copies every field with
 * MemberwiseClone and then replaces each non-null reference field with its own Clone or DeepClone.
 * Lists are rebuilt element by element during cloning. DrawingModel sits at the top: it holds an
 * ObjectContainer, a ShapeOptions and a list of ShapeEntry, so one Clone call on it cascades down
 * through them. ObjectContainer stores children in two mixed-type lists and exposes typed views
 * that filter those lists by runtime type on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	/// <summary>
	/// One of the SeriesFormatDetail kinds kept in ObjectContainer.Links and surfaced through
	/// ObjectContainer.ShapeBindings. It declares no Clone of its own, so when
	/// ObjectContainer.Clone copies its links, this object is copied by the Clone inherited from
	/// SeriesFormatDetail.
	/// </summary>
	internal class ShapeBinding : SeriesFormatDetail
	{

        /// <summary>
        /// All seven fields start as null because the constructor sets nothing, so readers must
        /// null-check before use.
        /// </summary>
        private BoolFlag owner;
        public BoolFlag Owner
        {
            get { return owner; }
            set { owner = value; }
        }
        private SizeValue geometry;
        public SizeValue Geometry
        {
            get { return geometry; }
            set { geometry = value; }
        }
        /// <summary>
        /// StartPoint/StartMarker and EndPoint/EndMarker form two parallel pairs of the same types,
        /// with Anchor a third TimeUnitValue; nothing here validates or relates them.
        /// </summary>
        private TimeUnitValue startPoint;
        public TimeUnitValue StartPoint
        {
            get { return startPoint; }
            set { startPoint = value; }
        }
        private ScaleValue startMarker;
        public ScaleValue StartMarker
        {
            get { return startMarker; }
            set { startMarker = value; }
        }
        private TimeUnitValue endPoint;
        public TimeUnitValue EndPoint
        {
            get { return endPoint; }
            set { endPoint = value; }
        }
        private ScaleValue endMarker;
        public ScaleValue EndMarker
        {
            get { return endMarker; }
            set { endMarker = value; }
        }
        private TimeUnitValue anchor;
        public TimeUnitValue Anchor
        {
            get { return anchor; }
            set { anchor = value; }
        }
		public ShapeBinding() {
		}
	}
	
	
	/// <summary>
	/// A SeriesFormatDetail holding two UShortValue references, Source and Target, both null until
	/// set; stored in ObjectContainer.Links and read back through
	/// ObjectContainer.ConnectorBindings.
	/// </summary>
	internal class ConnectorBinding : SeriesFormatDetail
	{

        private UShortValue source;
        public UShortValue Source
        {
            get { return source; }
            set { source = value; }
        }
        private UShortValue target;
        public UShortValue Target
        {
            get { return target; }
            set { target = value; }
        }
		public ConnectorBinding() {
		}
	}
	
	
	/// <summary>
	/// A SeriesFormatDetail grouping a series holder, two ScaleValue settings and a FormatSet;
	/// stored in ObjectContainer.Links and read back through ObjectContainer.ChartBindings.
	/// </summary>
	internal class ChartBinding : SeriesFormatDetail
	{

        private AlignmentHolder series;
        public AlignmentHolder Series
        {
            get { return series; }
            set { series = value; }
        }
        private ScaleValue label;
        public ScaleValue Label
        {
            get { return label; }
            set { label = value; }
        }
        private ScaleValue marker;
        public ScaleValue Marker
        {
            get { return marker; }
            set { marker = value; }
        }
        private FormatSet format;
        public FormatSet Format
        {
            get { return format; }
            set { format = value; }
        }
		public ChartBinding() {
		}
	}
	
	
	/// <summary>
	/// Holds child objects in two lists: items of type ChartGroupBase and links of type
	/// SeriesFormatDetail. Each typed property below rebuilds its answer from those lists on every
	/// read instead of keeping separate fields, so adding to Items or Links is the only way to add
	/// a child. Single-child properties return the first match in list order or null.
	/// </summary>
	internal class ObjectContainer
	{

        /// <summary>
        /// Root, Style, Theme, Format and Palette are independent single references, all null after
        /// construction and deep-copied by Clone when set.
        /// </summary>
        private LegendOptions root;
        public LegendOptions Root
        {
            get { return root; }
            set { root = value; }
        }
        /// <summary>
        /// Mixed list of every item-kind child; all item-kind typed properties below are filtered
        /// views of it.
        /// </summary>
        private System.Collections.Generic.List<ChartGroupBase> items;
        public System.Collections.Generic.List<ChartGroupBase> Items
        {
            get { return items; }
            set { items = value; }
        }
        /// <summary>
        /// Array of direct children of given type
        /// </summary>
        public ShapeGroupWide[] TextRuns
        {
            // Returns a new array on each call, so changing the array does not change Items; add
            // to or remove from Items instead.
            get { return GetItems<ShapeGroupWide>(); }
        }
        /// <summary>
        /// Returns child element or <code>null</code> if child doesn't exist
        /// </summary>
        public ShapeGroupCaption Hyperlink
        {
            get
            {
                // When several children of this type are present, only the first in Items order is
                // reachable here; for example, with two ShapeGroupCaption entries at positions 1
                // and 4, the one at position 1 is returned.
                ShapeGroupCaption[] childs = GetItems<ShapeGroupCaption>();
                if (childs.Length > 0)
                    return childs[0];
                else
                    return null;
            }
        }
        /// <summary>
        /// Array of direct children of given type
        /// </summary>
        public PlotAreaElement[] Bookmarks
        {
            get { return GetItems<PlotAreaElement>(); }
        }
        /// <summary>
        /// Returns child element or <code>null</code> if child doesn't exist
        /// </summary>
        public ValueAxisElement Comment
        {
            get
            {
                ValueAxisElement[] childs = GetItems<ValueAxisElement>();
                if (childs.Length > 0)
                    return childs[0];
                else
                    return null;
            }
        }
        /// <summary>
        /// Array of direct children of given type
        /// </summary>
        public ChartAxisElement[] Pictures
        {
            // Like the other array views, an element counts as a match if its runtime type is
            // ChartAxisElement or any type derived from it.
            get { return GetItems<ChartAxisElement>(); }
        }
        /// <summary>
        /// Returns child element or <code>null</code> if child doesn't exist
        /// </summary>
        public ChartTitleElement Table
        {
            get
            {
                ChartTitleElement[] childs = GetItems<ChartTitleElement>();
                if (childs.Length > 0)
                    return childs[0];
                else
                    return null;
            }
        }
        /// <summary>
        /// Array of direct children of given type
        /// </summary>
        public LegendElement[] Charts
        {
            get { return GetItems<LegendElement>(); }
        }
        /// <summary>
        /// Array of direct children of given type
        /// </summary>
        public LineSeriesElement[] Shapes
        {
            get { return GetItems<LineSeriesElement>(); }
        }
        /// <summary>
        /// Array of direct children of given type
        /// </summary>
        public DataPointElement[] Groups
        {
            get { return GetItems<DataPointElement>(); }
        }
        /// <summary>
        /// Array of direct children of given type
        /// </summary>
        public ChartSeriesElement[] Connectors
        {
            get { return GetItems<ChartSeriesElement>(); }
        }
        /// <summary>
        /// Array of direct children of given type
        /// </summary>
        public SeriesLineElement[] Textboxes
        {
            get { return GetItems<SeriesLineElement>(); }
        }
        /// <summary>
        /// Returns child element or <code>null</code> if child doesn't exist
        /// </summary>
        public SeriesBarElement Pivot
        {
            // Returns null for an empty Items list as well as when no SeriesBarElement is present,
            // since both give a zero-length array.
            get
            {
                SeriesBarElement[] childs = GetItems<SeriesBarElement>();
                if (childs.Length > 0)
                    return childs[0];
                else
                    return null;
            }
        }
        /// <summary>
        /// Array of direct children of given type
        /// </summary>
        public SeriesNoteElement[] Slicers
        {
            get { return GetItems<SeriesNoteElement>(); }
        }
        /// <summary>
        /// Array of direct children of given type
        /// </summary>
        public SeriesDetailElement[] Buttons
        {
            get { return GetItems<SeriesDetailElement>(); }
        }
        /// <summary>
        /// Returns child element or <code>null</code> if child doesn't exist
        /// </summary>
        public TickLabelHeader Form
        {
            get
            {
                TickLabelHeader[] childs = GetItems<TickLabelHeader>();
                if (childs.Length > 0)
                    return childs[0];
                else
                    return null;
            }
        }
        /// <summary>
        /// Returns child element or <code>null</code> if child doesn't exist
        /// </summary>
        public TickLabelFooter Note
        {
            get
            {
                TickLabelFooter[] childs = GetItems<TickLabelFooter>();
                if (childs.Length > 0)
                    return childs[0];
                else
                    return null;
            }
        }
        /// <summary>
        /// Array of direct children of given type
        /// </summary>
        public AxisElement[] Controls
        {
            get { return GetItems<AxisElement>(); }
        }
        /// <summary>
        /// Mixed list of link-kind children; Annotations, ChartBindings, ShapeBindings and
        /// ConnectorBindings are filtered views of it.
        /// </summary>
        private System.Collections.Generic.List<SeriesFormatDetail> links;
        public System.Collections.Generic.List<SeriesFormatDetail> Links
        {
            get { return links; }
            set { links = value; }
        }
        /// <summary>
        /// Array of direct children of given type
        /// </summary>
        public SeriesDetailExtended[] Annotations
        {
            // Filters Links, not Items, because SeriesDetailExtended is constrained to
            // SeriesFormatDetail by GetLinks.
            get { return GetLinks<SeriesDetailExtended>(); }
        }
        /// <summary>
        /// Array of direct children of given type
        /// </summary>
        public ChartBinding[] ChartBindings
        {
            get { return GetLinks<ChartBinding>(); }
        }
        /// <summary>
        /// Array of direct children of given type
        /// </summary>
        public ShapeBinding[] ShapeBindings
        {
            get { return GetLinks<ShapeBinding>(); }
        }
        /// <summary>
        /// Array of direct children of given type
        /// </summary>
        public ConnectorBinding[] ConnectorBindings
        {
            get { return GetLinks<ConnectorBinding>(); }
        }
        private Picture2 style;
        public Picture2 Style
        {
            get { return style; }
            set { style = value; }
        }
        private ChartOptions3 theme;
        public ChartOptions3 Theme
        {
            get { return theme; }
            set { theme = value; }
        }
        private ExtensionList format;
        public ExtensionList Format
        {
            get { return format; }
            set { format = value; }
        }
        private DrawingContainer2 palette;
        public DrawingContainer2 Palette
        {
            get { return palette; }
            set { palette = value; }
        }
		public ObjectContainer() {
			// Both lists start empty so the typed views work on a fresh instance; if either list
			// is later set to null, every view over it throws NullReferenceException when FindAll
			// is called on it.
			this.links = new System.Collections.Generic.List<SeriesFormatDetail>();
			this.items = new System.Collections.Generic.List<ChartGroupBase>();
		}
        public ObjectContainer Clone()
        {
            // MemberwiseClone copies every field as-is, so right after this line the copy shares
            // the lists and child objects with the original; each following step swaps a shared
            // reference for an independent copy.
            ObjectContainer copy = (ObjectContainer)MemberwiseClone();
            if (root != null)
                copy.root = root.Clone();
            if (items != null)
            {
                // A fresh list is needed so that adding to or removing from the copy's Items
                // leaves the original untouched; each element is cloned too, and a null element
                // would throw when its Clone is called.
                copy.items = new System.Collections.Generic.List<ChartGroupBase>();
                foreach (ChartGroupBase item in items)
                    copy.items.Add(item.Clone());
            }
            if (links != null)
            {
                // Same rebuild as for items; each link is copied through the Clone available on
                // SeriesFormatDetail, so derived kinds such as ChartBinding are copied by whatever
                // that method does.
                copy.links = new System.Collections.Generic.List<SeriesFormatDetail>();
                foreach (SeriesFormatDetail link in links)
                    copy.links.Add(link.Clone());
            }
            // Reference fields left null in the original stay null in the copy, because
            // MemberwiseClone already copied the null.
            if (style != null)
                copy.style = style.Clone();
            if (theme != null)
                copy.theme = theme.Clone();
            if (format != null)
                copy.format = format.Clone();
            if (palette != null)
                copy.palette = palette.Clone();
            return copy;
        }
        private T[] GetItems<T>() where T : ChartGroupBase
        {
            // FindAll returns a new list of the entries whose runtime type is T or derives from T,
            // in Items order, so the cast below cannot fail; null entries are skipped because null
            // is T is false. Example: Items holding [ShapeGroupWide a, PlotAreaElement b,
            // ShapeGroupWide c] makes GetItems<ShapeGroupWide>() return [a, c].
            System.Collections.Generic.List<T> list = new System.Collections.Generic.List<T>(); ;
            foreach (var obj in items.FindAll(entry => entry is T))
            {
                var item = (T) obj;
                list.Add(item);
            }
            return list.ToArray();
        }
        private T[] GetLinks<T>() where T : SeriesFormatDetail
        {
            // Same filtering as GetItems but over Links; for example, Links of [ChartBinding x,
            // ShapeBinding y] gives GetLinks<ShapeBinding>() = [y] and
            // GetLinks<ConnectorBinding>() = an empty array, never null.
            System.Collections.Generic.List<T> list = new System.Collections.Generic.List<T>(); ;
            foreach (var obj in links.FindAll(entry => entry is T))
            {
                var item = (T) obj;
                list.Add(item);
            }
            return list.ToArray();
        }
	}
	
	
	/// <summary>
	/// Element type of DrawingModel.Shapes and ShapeList.Entries, holding six reference fields that
	/// are null after construction.
	/// </summary>
	internal class ShapeEntry
	{
        private UIntValue model;
        public UIntValue Model
        {
            get { return model; }
            set { model = value; }
        }
        private ChartOptions3 frame;
        public ChartOptions3 Frame
        {
            get { return frame; }
            set { frame = value; }
        }
        private ShapeContainer style;
        public ShapeContainer Style
        {
            get { return style; }
            set { style = value; }
        }
        private LineOptions transform;
        public LineOptions Transform
        {
            get { return transform; }
            set { transform = value; }
        }
        private GroupShape effect;
        public GroupShape Effect
        {
            get { return effect; }
            set { effect = value; }
        }
        private ExtensionList fill;
        public ExtensionList Fill
        {
            get { return fill; }
            set { fill = value; }
        }
		public ShapeEntry() {
		}
        public ShapeEntry Clone()
        {
            // Each of the six reference fields is replaced by its own Clone when non-null, so the
            // copy shares no shown object with the original.
            ShapeEntry copy = (ShapeEntry)MemberwiseClone();
            if (model != null)
                copy.model = model.Clone();
            if (frame != null)
                copy.frame = frame.Clone();
            if (style != null)
                copy.style = style.Clone();
            if (transform != null)
                copy.transform = transform.Clone();
            if (effect != null)
                copy.effect = effect.Clone();
            if (fill != null)
                copy.fill = fill.Clone();
            return copy;
        }
	}
	
	
	/// <summary>
	/// Wraps a list of ShapeEntry and has no Clone, so copying it means copying the list and
	/// calling ShapeEntry.Clone on each element by hand.
	/// </summary>
	internal class ShapeList
	{
        private System.Collections.Generic.List<ShapeEntry> _Entries;
        public System.Collections.Generic.List<ShapeEntry> Entries
        {
            get { return _Entries; }
            set { _Entries = value; }
        }
		public ShapeList() {
			// Entries starts empty rather than null; a caller can still set it to null through the
			// setter.
			this._Entries = new List<ShapeEntry>();
		}
	}
	
	
	/// <summary>
	/// Wraps a single LegendLayoutPosition so it can be held by reference, for example in
	/// ShapeOptions.Size, where null means not set.
	/// </summary>
	internal class FormatRef
	{

        private LegendLayoutPosition value;
        public LegendLayoutPosition Value
        {
            get { return value; }
            set { this.value = value; }
        }
		public FormatRef() {
			// A new FormatRef holds LegendLayoutPosition.r until a different value is assigned.
			this.Value = LegendLayoutPosition.r;
		}
		/// <summary>
		/// Lets an enum value be assigned where a FormatRef is expected, creating a new wrapper
		/// each time: for example, options.Size = LegendLayoutPosition.r builds a FormatRef whose
		/// constructor sets r and whose initializer then sets Value to the given value.
		/// </summary>
		public static implicit operator FormatRef(LegendLayoutPosition val) { return new FormatRef() { Value = val }; }
        public FormatRef Clone()
        {
            // A memberwise copy is already independent, because the only field is an enum, which
            // is a value type.
            return (FormatRef)MemberwiseClone();
        }
	}
	
	
	/// <summary>
	/// Element type of ShapeOptions.Links; all four fields are null after construction, and Clone
	/// copies each that is set.
	/// </summary>
	internal class ShapeLink
	{
        private UIntValue model;
        public UIntValue Model
        {
            get { return model; }
            set { model = value; }
        }
        private BoolFlag owner;
        public BoolFlag Owner
        {
            get { return owner; }
            set { owner = value; }
        }
        private ShapeContainer style;
        public ShapeContainer Style
        {
            get { return style; }
            set { style = value; }
        }
        private ExtensionList fill;
        public ExtensionList Fill
        {
            get { return fill; }
            set { fill = value; }
        }
		public ShapeLink() {
		}
        public ShapeLink Clone()
        {
            ShapeLink copy = (ShapeLink)MemberwiseClone();
            if (model != null)
                copy.model = model.Clone();
            if (owner != null)
                copy.owner = owner.Clone();
            if (style != null)
                copy.style = style.Clone();
            if (fill != null)
                copy.fill = fill.Clone();
            return copy;
        }
	}
	
	
	/// <summary>
	/// Settings object kept in DrawingModel.Options, mixing reference fields that default to null
	/// with two enum fields that have fixed starting values.
	/// </summary>
	internal class ShapeOptions
	{
        private FormatRef size;
        public FormatRef Size
        {
            get { return size; }
            set { size = value; }
        }
        private System.Collections.Generic.List<ShapeLink> links;
        public System.Collections.Generic.List<ShapeLink> Links
        {
            get { return links; }
            set { links = value; }
        }
        private LegendOptions font;
        public LegendOptions Font
        {
            get { return font; }
            set { font = value; }
        }
        private BoolFlag owner;
        public BoolFlag Owner
        {
            get { return owner; }
            set { owner = value; }
        }
        private ChartOptions3 frame;
        public ChartOptions3 Frame
        {
            get { return frame; }
            set { frame = value; }
        }
        private ShapeContainer style;
        public ShapeContainer Style
        {
            get { return style; }
            set { style = value; }
        }
        private ExtensionList fill;
        public ExtensionList Fill
        {
            get { return fill; }
            set { fill = value; }
        }
        /// <summary>
        /// Quality starts as DataLabelAnchor.r and Mode as ScaleAnchor.ctr through the field
        /// initializers, and Clone carries both over through MemberwiseClone because enums are
        /// value types.
        /// </summary>
        private DataLabelAnchor quality = DataLabelAnchor.r;
        public DataLabelAnchor Quality
        {
            get { return quality; }
            set { quality = value; }
        }
        private ScaleAnchor mode = ScaleAnchor.ctr;
        public ScaleAnchor Mode
        {
            get { return mode; }
            set { mode = value; }
        }
		public ShapeOptions() {
			// Only the links list is created; size, font, owner, frame, style and fill stay null
			// until set.
			this.links = new System.Collections.Generic.List<ShapeLink>();
		}
        public ShapeOptions Clone()
        {
            // Size is cloned like the other references, so the copy's FormatRef can be changed
            // without affecting the original's.
            ShapeOptions copy = (ShapeOptions)MemberwiseClone();
            if (size != null)
                copy.size = size.Clone();
            if (links != null)
            {
                // The link list is rebuilt and each ShapeLink deep-copied through ShapeLink.Clone;
                // a null entry in the list would throw here.
                copy.links = new System.Collections.Generic.List<ShapeLink>();
                foreach (ShapeLink link in links)
                    copy.links.Add(link.Clone());
            }
            if (font != null)
                copy.font = font.Clone();
            if (owner != null)
                copy.owner = owner.Clone();
            if (frame != null)
                copy.frame = frame.Clone();
            if (style != null)
                copy.style = style.Clone();
            if (fill != null)
                copy.fill = fill.Clone();
            return copy;
        }
	}
	
	
	/// <summary>
	/// Same wrapper pattern as FormatRef, here around BlankCellsDisplay, with zero as the starting
	/// value.
	/// </summary>
	internal class SizeOption
	{
        private BlankCellsDisplay value;
        /// <summary>
        /// The DefaultValue attribute only describes the default and assigns nothing; the
        /// constructor sets the value, so both must name the same member to stay consistent.
        /// </summary>
        [System.ComponentModel.DefaultValue(BlankCellsDisplay.zero)]
        public BlankCellsDisplay Value
        {
            get { return value; }
            set { this.value = value; }
        }
		public SizeOption() {
			this.Value = BlankCellsDisplay.zero;
		}
		/// <summary>
		/// Builds a new SizeOption for each conversion: the constructor sets zero, and the
		/// initializer then overwrites it with val.
		/// </summary>
		public static implicit operator SizeOption(BlankCellsDisplay val) { return new SizeOption() { Value = val }; }
        public SizeOption Clone()
        {
            // A memberwise copy is enough because the only field is an enum.
            return (SizeOption)MemberwiseClone();
        }
	}
	
	
	/// <summary>
	/// Root of this model tree, holding an ObjectContainer, a ShapeOptions, a list of ShapeEntry
	/// and several flags and style objects; its Clone drives deep copying of the whole tree.
	/// </summary>
	internal class DrawingModel
	{

        private DataSeries layout;
        public DataSeries Layout
        {
            get { return layout; }
            set { layout = value; }
        }
        private BoolFlag owner;
        public BoolFlag Owner
        {
            get { return owner; }
            set { owner = value; }
        }
        private System.Collections.Generic.List<ShapeEntry> shapes;
        public System.Collections.Generic.List<ShapeEntry> Shapes
        {
            get { return shapes; }
            set { shapes = value; }
        }
        /// <summary>
        /// Fill, Line and Shadow share the type TextBox2 but are separate fields, each cloned on
        /// its own.
        /// </summary>
        private ShapeStyle border;
        public ShapeStyle Border
        {
            get { return border; }
            set { border = value; }
        }
        private TextBox2 fill;
        public TextBox2 Fill
        {
            get { return fill; }
            set { fill = value; }
        }
        private TextBox2 line;
        public TextBox2 Line
        {
            get { return line; }
            set { line = value; }
        }
        private TextBox2 shadow;
        public TextBox2 Shadow
        {
            get { return shadow; }
            set { shadow = value; }
        }
        private ObjectContainer container;
        public ObjectContainer Container
        {
            get { return container; }
            set { container = value; }
        }
        private ShapeOptions options;
        public ShapeOptions Options
        {
            get { return options; }
            set { options = value; }
        }
        private BoolFlag theme;
        public BoolFlag Theme
        {
            get { return theme; }
            set { theme = value; }
        }
        private SizeOption size;
        public SizeOption Size
        {
            get { return size; }
            set { size = value; }
        }
        private BoolFlag background;
        public BoolFlag Background
        {
            get { return background; }
            set { background = value; }
        }
        private BoolFlag foreground;
        public BoolFlag Foreground
        {
            get { return foreground; }
            set { foreground = value; }
        }
        private ExtensionList effects;
        public ExtensionList Effects
        {
            get { return effects; }
            set { effects = value; }
        }
		public DrawingModel() {
			// Uses the Shapes setter, which only stores the list, so this has the same effect as
			// assigning the field; every other reference field stays null.
			this.Shapes = new List<ShapeEntry>();
		}
        public DrawingModel Clone()
        {
            // Copying goes in field order, and each non-null field is cloned through its own
            // type's Clone; Container and Options recurse through ObjectContainer.Clone and
            // ShapeOptions.Clone, so their lists are rebuilt too.
            DrawingModel copy = (DrawingModel)MemberwiseClone();
            if (layout != null)
                copy.layout = layout.Clone();
            if (owner != null)
                copy.owner = owner.Clone();
            if (shapes != null)
            {
                // A new list keeps the copy's shape list separate, and each ShapeEntry is
                // deep-copied; a null entry would throw.
                copy.shapes = new System.Collections.Generic.List<ShapeEntry>();
                foreach (ShapeEntry shape in shapes)
                    copy.shapes.Add(shape.Clone());
            }
            if (border != null)
                copy.border = border.Clone();
            if (fill != null)
                copy.fill = fill.Clone();
            if (line != null)
                copy.line = line.Clone();
            if (shadow != null)
                copy.shadow = shadow.Clone();
            if (container != null)
                copy.container = container.Clone();
            if (options != null)
                copy.options = options.Clone();
            if (theme != null)
                copy.theme = theme.Clone();
            if (size != null)
                copy.size = size.Clone();
            if (background != null)
                copy.background = background.Clone();
            if (foreground != null)
                copy.foreground = foreground.Clone();
            if (effects != null)
                copy.effects = effects.Clone();
            return copy;
        }
	}
	
	
	/// <summary>
	/// Holds about thirty ShapeOptions2 settings plus a ShapeLocks, a ShapeItemList and three
	/// value-type fields; nothing here ties Flags, Version or Enabled to the other fields.
	/// </summary>
	internal class ChartOptions
	{

        /// <summary>
        /// Flags, Version and Enabled are value types, so the MemberwiseClone in Clone already
        /// copies them independently.
        /// </summary>
        private byte flags;
        public byte Flags
        {
            get { return flags; }
            set { flags = value; }
        }
        private ShapeOptions2 title;
        public ShapeOptions2 Title
        {
            get { return title; }
            set { title = value; }
        }
        private ShapeOptions2 subtitle;
        public ShapeOptions2 Subtitle
        {
            get { return subtitle; }
            set { subtitle = value; }
        }
        private ShapeOptions2 legend;
        public ShapeOptions2 Legend
        {
            get { return legend; }
            set { legend = value; }
        }
        private ShapeOptions2 axis;
        public ShapeOptions2 Axis
        {
            get { return axis; }
            set { axis = value; }
        }
        private ShapeOptions2 xAxis;
        public ShapeOptions2 XAxis
        {
            get { return xAxis; }
            set { xAxis = value; }
        }
        private ShapeOptions2 yAxis;
        public ShapeOptions2 YAxis
        {
            get { return yAxis; }
            set { yAxis = value; }
        }
        private ShapeOptions2 zAxis;
        public ShapeOptions2 ZAxis
        {
            get { return zAxis; }
            set { zAxis = value; }
        }
        private ShapeOptions2 grid;
        public ShapeOptions2 Grid
        {
            get { return grid; }
            set { grid = value; }
        }
        private ShapeOptions2 series;
        public ShapeOptions2 Series
        {
            get { return series; }
            set { series = value; }
        }
        private ShapeLocks plot;
        public ShapeLocks Plot
        {
            get { return plot; }
            set { plot = value; }
        }
        private ShapeOptions2 labels;
        public ShapeOptions2 Labels
        {
            get { return labels; }
            set { labels = value; }
        }
        private ShapeOptions2 ticks;
        public ShapeOptions2 Ticks
        {
            get { return ticks; }
            set { ticks = value; }
        }
        private ShapeOptions2 markers;
        public ShapeOptions2 Markers
        {
            get { return markers; }
            set { markers = value; }
        }
        private ShapeOptions2 lines;
        public ShapeOptions2 Lines
        {
            get { return lines; }
            set { lines = value; }
        }
        private ShapeOptions2 areas;
        public ShapeOptions2 Areas
        {
            get { return areas; }
            set { areas = value; }
        }
        private ShapeOptions2 bars;
        public ShapeOptions2 Bars
        {
            get { return bars; }
            set { bars = value; }
        }
        private ShapeOptions2 pies;
        public ShapeOptions2 Pies
        {
            get { return pies; }
            set { pies = value; }
        }
        private ShapeOptions2 rings;
        public ShapeOptions2 Rings
        {
            get { return rings; }
            set { rings = value; }
        }
        private ShapeOptions2 bubbles;
        public ShapeOptions2 Bubbles
        {
            get { return bubbles; }
            set { bubbles = value; }
        }
        private ShapeOptions2 stocks;
        public ShapeOptions2 Stocks
        {
            get { return stocks; }
            set { stocks = value; }
        }
        private ShapeOptions2 ranges;
        public ShapeOptions2 Ranges
        {
            get { return ranges; }
            set { ranges = value; }
        }
        private ShapeOptions2 errors;
        public ShapeOptions2 Errors
        {
            get { return errors; }
            set { errors = value; }
        }
        private ShapeOptions2 trends;
        public ShapeOptions2 Trends
        {
            get { return trends; }
            set { trends = value; }
        }
        private ShapeOptions2 callouts;
        public ShapeOptions2 Callouts
        {
            get { return callouts; }
            set { callouts = value; }
        }
        private ShapeOptions2 notes;
        public ShapeOptions2 Notes
        {
            get { return notes; }
            set { notes = value; }
        }
        private ShapeOptions2 tooltips;
        public ShapeOptions2 Tooltips
        {
            get { return tooltips; }
            set { tooltips = value; }
        }
        private ShapeOptions2 highlights;
        public ShapeOptions2 Highlights
        {
            get { return highlights; }
            set { highlights = value; }
        }
        private ShapeOptions2 animations;
        public ShapeOptions2 Animations
        {
            get { return animations; }
            set { animations = value; }
        }
        private ShapeOptions2 shadows;
        public ShapeOptions2 Shadows
        {
            get { return shadows; }
            set { shadows = value; }
        }
        private ShapeOptions2 borders;
        public ShapeOptions2 Borders
        {
            get { return borders; }
            set { borders = value; }
        }
        private ShapeOptions2 fills;
        public ShapeOptions2 Fills
        {
            get { return fills; }
            set { fills = value; }
        }
        private ShapeItemList palette;
        public ShapeItemList Palette
        {
            get { return palette; }
            set { palette = value; }
        }
        private uint version;
        public uint Version
        {
            get { return version; }
            set { version = value; }
        }
        private bool enabled;
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }
		public ChartOptions() {
		}
        public ChartOptions Clone()
        {
            // Every ShapeOptions2 field is copied with DeepClone rather than Clone, while Palette
            // uses Clone; which method a field uses follows its type, so a new field should call
            // the same method as others of its type.
            ChartOptions copy = (ChartOptions)MemberwiseClone();
            if (title != null)
                copy.title = title.DeepClone();
            if (subtitle != null)
                copy.subtitle = subtitle.DeepClone();
            if (legend != null)
                copy.legend = legend.DeepClone();
            if (axis != null)
                copy.axis = axis.DeepClone();
            if (xAxis != null)
                copy.xAxis = xAxis.DeepClone();
            if (yAxis != null)
                copy.yAxis = yAxis.DeepClone();
            if (zAxis != null)
                copy.zAxis = zAxis.DeepClone();
            if (grid != null)
                copy.grid = grid.DeepClone();
            if (series != null)
                copy.series = series.DeepClone();
            // Plot is a ShapeLocks, not a ShapeOptions2, yet it is also copied with DeepClone.
            if (plot != null)
                copy.plot = plot.DeepClone();
            if (labels != null)
                copy.labels = labels.DeepClone();
            if (ticks != null)
                copy.ticks = ticks.DeepClone();
            if (markers != null)
                copy.markers = markers.DeepClone();
            if (lines != null)
                copy.lines = lines.DeepClone();
            if (areas != null)
                copy.areas = areas.DeepClone();
            if (bars != null)
                copy.bars = bars.DeepClone();
            if (pies != null)
                copy.pies = pies.DeepClone();
            if (rings != null)
                copy.rings = rings.DeepClone();
            if (bubbles != null)
                copy.bubbles = bubbles.DeepClone();
            if (stocks != null)
                copy.stocks = stocks.DeepClone();
            if (ranges != null)
                copy.ranges = ranges.DeepClone();
            if (errors != null)
                copy.errors = errors.DeepClone();
            if (trends != null)
                copy.trends = trends.DeepClone();
            if (callouts != null)
                copy.callouts = callouts.DeepClone();
            if (notes != null)
                copy.notes = notes.DeepClone();
            if (tooltips != null)
                copy.tooltips = tooltips.DeepClone();
            if (highlights != null)
                copy.highlights = highlights.DeepClone();
            if (animations != null)
                copy.animations = animations.DeepClone();
            if (shadows != null)
                copy.shadows = shadows.DeepClone();
            if (borders != null)
                copy.borders = borders.DeepClone();
            if (fills != null)
                copy.fills = fills.DeepClone();
            // Palette is the only reference field here copied with Clone instead of DeepClone.
            if (palette != null)
                copy.palette = palette.Clone();
            return copy;
        }
	}
	
	
	/// <summary>
	/// Five BoolFlag values that start as the conversion of false instead of null, so readers need
	/// not null-check them unless they are set to null later; this class has no Clone.
	/// </summary>
	internal class FlagSet
	{
        private BoolFlag isVisible = (BoolFlag)false;
        public BoolFlag IsVisible
        {
            get { return isVisible; }
            set { isVisible = value; }
        }
        private BoolFlag isLocked = (BoolFlag)false;
        public BoolFlag IsLocked
        {
            get { return isLocked; }
            set { isLocked = value; }
        }
        private BoolFlag isHidden = (BoolFlag)false;
        public BoolFlag IsHidden
        {
            get { return isHidden; }
            set { isHidden = value; }
        }
        private BoolFlag isSelected = (BoolFlag)false;
        public BoolFlag IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; }
        }
        private BoolFlag isEnabled = (BoolFlag)false;
        public BoolFlag IsEnabled
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }
		public FlagSet() {
		}
	}
	
	
	/// <summary>
	/// Single BoolFlag field, starting as the conversion of false; no Clone is declared.
	/// </summary>
	internal class BoolHolder
	{
        private BoolFlag flag = (BoolFlag)false;
        public BoolFlag Flag
        {
            get { return flag; }
            set { flag = value; }
        }
		public BoolHolder() {
		}
	}
	
	
	/// <summary>
	/// Text is a string, so the MemberwiseClone in Clone leaves both objects pointing at the same
	/// immutable string, which cannot be changed through either one.
	/// </summary>
	internal class TextModel
	{
        private string text;
        public string Text
        {
            get { return text; }
            set { text = value; }
        }
        private UIntValue font;
        public UIntValue Font
        {
            get { return font; }
            set { font = value; }
        }
        private System.Collections.Generic.List<ExtensionList> runs;
        public System.Collections.Generic.List<ExtensionList> Runs
        {
            get { return runs; }
            set { runs = value; }
        }
		public TextModel() {
			// Runs starts empty, while Text and Font stay null.
			this.runs = new System.Collections.Generic.List<ExtensionList>();
		}
        public TextModel Clone()
        {
            TextModel copy = (TextModel)MemberwiseClone();
            if (font != null)
                copy.font = font.Clone();
            if (runs != null)
            {
                // Runs is rebuilt with each ExtensionList cloned, so editing a run in the copy
                // leaves the original's runs as they were.
                copy.runs = new System.Collections.Generic.List<ExtensionList>();
                foreach (ExtensionList run in runs)
                    copy.runs.Add(run.Clone());
            }
            return copy;
        }
	}
	
	
	/// <summary>
	/// Five BoolFlag values that, unlike FlagSet, start as null; Clone copies only those that are
	/// set.
	/// </summary>
	internal class ColorSet
	{

        private BoolFlag primary;
        public BoolFlag Primary
        {
            get { return primary; }
            set { primary = value; }
        }
        private BoolFlag secondary;
        public BoolFlag Secondary
        {
            get { return secondary; }
            set { secondary = value; }
        }
        private BoolFlag tertiary;
        public BoolFlag Tertiary
        {
            get { return tertiary; }
            set { tertiary = value; }
        }
        private BoolFlag quaternary;
        public BoolFlag Quaternary
        {
            get { return quaternary; }
            set { quaternary = value; }
        }
        private BoolFlag background;
        public BoolFlag Background
        {
            get { return background; }
            set { background = value; }
        }
		public ColorSet()
		{
		}
        public ColorSet Clone()
        {
            ColorSet copy = (ColorSet)MemberwiseClone();
            if (primary != null)
                copy.primary = primary.Clone();
            if (secondary != null)
                copy.secondary = secondary.Clone();
            if (tertiary != null)
                copy.tertiary = tertiary.Clone();
            if (quaternary != null)
                copy.quaternary = quaternary.Clone();
            if (background != null)
                copy.background = background.Clone();
            return copy;
        }
	}
	
	
	/// <summary>
	/// Header/footer strings and three display switches; since strings are immutable and bools are
	/// value types, Clone needs nothing beyond MemberwiseClone.
	/// </summary>
	internal class PrintSettings
	{

        private string header;
        public string Header
        {
            get { return header; }
            set { header = value; }
        }
        private string footer;
        public string Footer
        {
            get { return footer; }
            set { footer = value; }
        }
        private string prefix;
        public string Prefix
        {
            get { return prefix; }
            set { prefix = value; }
        }
        private string suffix;
        public string Suffix
        {
            get { return suffix; }
            set { suffix = value; }
        }
        private string label;
        public string Label
        {
            get { return label; }
            set { label = value; }
        }
        private string caption;
        public string Caption
        {
            get { return caption; }
            set { caption = value; }
        }
        private bool showGridlines;
        /// <summary>
        /// The attribute only records the default; the constructor is what sets true, so a change
        /// to one should be matched in the other.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        public bool ShowGridlines
        {
            get { return showGridlines; }
            set { showGridlines = value; }
        }
        private bool showHeaders;
        [System.ComponentModel.DefaultValue(false)]
        public bool ShowHeaders
        {
            get { return showHeaders; }
            set { showHeaders = value; }
        }
        private bool showFormulas;
        [System.ComponentModel.DefaultValue(false)]
        public bool ShowFormulas
        {
            get { return showFormulas; }
            set { showFormulas = value; }
        }
		public PrintSettings() {
			// Without this assignment ShowGridlines would start as false, the default for bool,
			// contrary to its DefaultValue attribute.
			this.ShowGridlines = true;
			this.ShowHeaders = false;
			this.ShowFormulas = false;
		}
        public PrintSettings Clone()
        {
            return (PrintSettings)MemberwiseClone();
        }
	}
	
	
	/// <summary>
	/// Six double margins that all start at 0.0 and carry no unit or range check; a plain
	/// memberwise copy duplicates them.
	/// </summary>
	internal class Margins2
	{

        private double top;
        public double Top
        {
            get { return top; }
            set { top = value; }
        }
        private double bottom;
        public double Bottom
        {
            get { return bottom; }
            set { bottom = value; }
        }
        private double left;
        public double Left
        {
            get { return left; }
            set { left = value; }
        }
        private double right;
        public double Right
        {
            get { return right; }
            set { right = value; }
        }
        private double headerMargin;
        public double HeaderMargin
        {
            get { return headerMargin; }
            set { headerMargin = value; }
        }
        private double footerMargin;
        public double FooterMargin
        {
            get { return footerMargin; }
            set { footerMargin = value; }
        }
		public Margins2() {
		}
        public Margins2 Clone()
        {
            return (Margins2)MemberwiseClone();
        }
	}
	
	
	/// <summary>
	/// A BoolFlag plus a string; Clone replaces only the BoolFlag, since the string is immutable
	/// and can be shared.
	/// </summary>
	internal class DataLabel
	{

        private BoolFlag owner;
        public BoolFlag Owner
        {
            get { return owner; }
            set { owner = value; }
        }
        private string text;
        public string Text
        {
            get { return text; }
            set { text = value; }
        }
		public DataLabel() {
		}
        public DataLabel Clone()
        {
            DataLabel copy = (DataLabel)MemberwiseClone();
            if (owner != null)
                copy.owner = owner.Clone();
            return copy;
        }
	}
	
	
	/// <summary>
	/// View and print switches whose constructor sets each property to the same value named in its
	/// DefaultValue attribute.
	/// </summary>
	internal class ViewSettings
	{

        private uint scale;
        /// <summary>
        /// The type-and-string form of DefaultValue converts "1" to a uint default of 1.
        /// </summary>
        [System.ComponentModel.DefaultValue(typeof(uint), "1")]
        public uint Scale
        {
            get { return scale; }
            set { scale = value; }
        }
        private uint zoom;
        [System.ComponentModel.DefaultValue(typeof(uint), "1")]
        public uint Zoom
        {
            get { return zoom; }
            set { zoom = value; }
        }
        private PageOrientation2 viewMode;
        [System.ComponentModel.DefaultValue(PageOrientation2.@default)]
        public PageOrientation2 ViewMode
        {
            get { return viewMode; }
            set { viewMode = value; }
        }
        private bool showGrid;
        [System.ComponentModel.DefaultValue(false)]
        public bool ShowGrid
        {
            get { return showGrid; }
            set { showGrid = value; }
        }
        private bool showRuler;
        [System.ComponentModel.DefaultValue(false)]
        public bool ShowRuler
        {
            get { return showRuler; }
            set { showRuler = value; }
        }
        private bool showHeadings;
        [System.ComponentModel.DefaultValue(false)]
        public bool ShowHeadings
        {
            get { return showHeadings; }
            set { showHeadings = value; }
        }
        private int pageWidth;
        /// <summary>
        /// The int form of DefaultValue fits this int property directly; 600 must also match the
        /// constructor's assignment.
        /// </summary>
        [System.ComponentModel.DefaultValue(600)]
        public int PageWidth
        {
            get { return pageWidth; }
            set { pageWidth = value; }
        }
        private int pageHeight;
        [System.ComponentModel.DefaultValue(600)]
        public int PageHeight
        {
            get { return pageHeight; }
            set { pageHeight = value; }
        }
        private uint printScale;
        [System.ComponentModel.DefaultValue(typeof(uint), "1")]
        public uint PrintScale
        {
            get { return printScale; }
            set { printScale = value; }
        }
		public ViewSettings() {
			// Assigned through the setters, so each property starts at its attribute default;
			// without these lines Scale, Zoom and PrintScale would start at 0.
			this.Scale = 1;
			this.Zoom = 1;
			this.ViewMode = PageOrientation2.@default;
			this.ShowGrid = false;
			this.ShowRuler = false;
			this.ShowHeadings = false;
			this.PageWidth = 600;
			this.PageHeight = 600;
			this.PrintScale = 1;
		}
        public ViewSettings Clone()
        {
            // All fields are value types or enums, so the memberwise copy is fully independent.
            return (ViewSettings)MemberwiseClone();
        }
	}
	
	
	/// <summary>
	/// Groups PrintSettings, Margins2, ViewSettings and a StringValue, all null after construction.
	/// </summary>
	internal class ExportOptions
	{

        private PrintSettings print;
        public PrintSettings Print
        {
            get { return print; }
            set { print = value; }
        }
        private Margins2 margins;
        public Margins2 Margins
        {
            get { return margins; }
            set { margins = value; }
        }
        private ViewSettings view;
        public ViewSettings View
        {
            get { return view; }
            set { view = value; }
        }
        private StringValue stroke;
        public StringValue Stroke
        {
            get { return stroke; }
            set { stroke = value; }
        }
		public ExportOptions() {
		}
        public ExportOptions Clone()
        {
            // Each part is cloned by its own Clone when set; for PrintSettings, Margins2 and
            // ViewSettings that is a memberwise copy, which is enough for their fields.
            ExportOptions copy = (ExportOptions)MemberwiseClone();
            if (print != null)
                copy.print = print.Clone();
            if (margins != null)
                copy.margins = margins.Clone();
            if (view != null)
                copy.view = view.Clone();
            if (stroke != null)
                copy.stroke = stroke.Clone();
            return copy;
        }
	}
}
