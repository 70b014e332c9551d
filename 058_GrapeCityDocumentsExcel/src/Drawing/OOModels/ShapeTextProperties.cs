/*
 * Holds option objects for shapes, text, images and chart elements, and gives each class a Clone
 * method that copies it along with the objects it owns. Every Clone starts from MemberwiseClone,
 * which copies value fields, nullable settings, flags and string references. It then swaps each
 * listed non-null reference member for the result of that member's own Clone or DeepClone. Copying
 * a top-level holder therefore walks down the graph: ChartSeriesData to ChartElementOptions,
 * DrawingObjectOptions, ShapeGeometryInfo and ShapeImageData. Several classes pair a value with a
 * flag that its setter raises, so an assigned value can be told apart from a starting default.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    using System.ComponentModel;

    /// <summary>
    /// Gathers text-layout settings for a shape: insets, columns, overflow, wrapping, anchor and
    /// run flags. It sits beside the shape's style, fill, line, effects, geometry, transform, text
    /// and layout objects. ShapeContainer keeps one of these as its Shape.
    /// </summary>
    internal class ShapeTextProperties
    {
        /// <summary>
        /// The DefaultValue attributes below only describe defaults for tools that read them and
        /// assign nothing. This constructor is where real starting values come from. Nullable
        /// settings listed here start as null, meaning no value given, and plain flags start false.
        /// Properties not listed here, such as the insets and overflow modes, keep the runtime
        /// default, which is null.
        /// </summary>
        public ShapeTextProperties()
        {
            this.Rotation = default(Nullable<int>);
            this.AutoSize = false;
            this.Columns = 0;
            this.ColumnSpacing = 0;
            this.Rtl = default(Nullable<bool>);
            this.Kerning = false;
            this.Anchor = default(Nullable<VerticalAnchor2>);
            this.Italic = default(Nullable<bool>);
            this.Strikethrough = false;
            this.SmallCaps = false;
            this.Superscript = false;
        }
        /// <summary>
        /// Clone replaces this with ShapeStyle.Clone() in the copy when it is not null.
        /// </summary>
        public FormatOptions ShapeStyle { get; set; }

        /// <summary>
        /// Backed by the fill field, which Clone reads and writes directly rather than through this
        /// property.
        /// </summary>
        public OtherCloneable Fill
        {
            get
            {
                return this.fill;
            }
            set
            {
                this.fill = value;
            }
        }

        public PlotLimits Line
        {
            get
            {
                return this.line;
            }
            set
            {
                this.line = value;
            }
        }

        public SimpleCloneable Effects
        {
            get
            {
                return this.effects;
            }
            set
            {
                this.effects = value;
            }
        }

        /// <summary>
        /// Geometry, Transform and Text are copied by Clone through DeepClone rather than Clone.
        /// </summary>
        public ChartSeriesOptions2 Geometry { get; set; }

        public ShapeEffectOptions Transform { get; set; }

        public ShapeZOffset Text { get; set; }

        public ShapeItemList Layout { get; set; }

        /// <summary>
        /// Null until assigned, even though the attribute names 0. Code that reads it must handle
        /// HasValue being false.
        /// </summary>
        [DefaultValue(0)]
        public Nullable<int> Rotation { get; set; }

        [DefaultValue(false)]
        public bool AutoSize { get; set; }

        [DefaultValue(TextOverflowMode.overflow)]
        public Nullable<TextOverflowMode> HorizontalOverflow { get; set; }

        [DefaultValue(TextClipMode.overflow)]
        public Nullable<TextClipMode> VerticalOverflow { get; set; }

        [DefaultValue(TextDirection2.Horizontal2)]
        public Nullable<TextDirection2> HorizontalAlignment { get; set; }

        [DefaultValue(TextWrapMode.none)]
        public Nullable<TextWrapMode> Capitalization { get; set; }

        [DefaultValue(0)]
        public Nullable<int> LeftInset { get; set; }

        [DefaultValue(0)]
        public Nullable<int> TopInset { get; set; }

        [DefaultValue(0)]
        public Nullable<int> RightInset { get; set; }

        [DefaultValue(0)]
        public Nullable<int> BottomInset { get; set; }

        /// <summary>
        /// Columns and ColumnSpacing are plain ints with no range check, so zero and negative
        /// numbers are stored as given.
        /// </summary>
        [DefaultValue(0)]
        public int Columns { get; set; }

        [DefaultValue(0)]
        public int ColumnSpacing { get; set; }

        /// <summary>
        /// Three states: null for not given, true, or false. Italic below works the same way.
        /// </summary>
        [DefaultValue(false)]
        public Nullable<bool> Rtl { get; set; }

        [DefaultValue(false)]
        public bool Kerning { get; set; }

        [DefaultValue(VerticalAnchor2.Top2)]
        public Nullable<VerticalAnchor2> Anchor { get; set; }

        [DefaultValue(false)]
        public Nullable<bool> Italic { get; set; }

        [DefaultValue(false)]
        public bool Strikethrough { get; set; }

        [DefaultValue(false)]
        public bool SmallCaps { get; set; }

        [DefaultValue(false)]
        public bool Superscript { get; set; }

        /// <summary>
        /// The fill, line and effects backing fields are accessed directly in Clone. A copy made by
        /// MemberwiseClone still points at the same objects until Clone replaces them.
        /// </summary>
        private OtherCloneable fill;

        private PlotLimits line;

        private SimpleCloneable effects;

        /// <summary>
        /// MemberwiseClone gives the copy every value and nullable setting, such as Rotation,
        /// Columns and Anchor. At that point it also shares every reference member with this
        /// object. Each reference member below that is not null is then replaced with the result of
        /// its own copy method. A null member stays null in the copy. For example, if only Fill and
        /// Text are set, the copy gets Fill from fill.Clone() and Text from Text.DeepClone(); the
        /// other reference members stay null.
        /// </summary>
        public ShapeTextProperties Clone()
        {
            // MemberwiseClone keeps the runtime type of this object, so the cast to
            // ShapeTextProperties always succeeds.
            ShapeTextProperties temp = (ShapeTextProperties)this.MemberwiseClone();
            if (this.ShapeStyle != null)
            {
                temp.ShapeStyle = this.ShapeStyle.Clone();
            }

            if (this.fill != null)
            {
                temp.fill = this.fill.Clone();
            }

            if (this.line != null)
            {
                temp.line = this.line.Clone();
            }

            if (this.effects != null)
            {
                temp.effects = this.effects.Clone();
            }

            // These three members are copied with DeepClone, while the members above and Layout
            // below use Clone.
            if (this.Geometry != null)
            {
                temp.Geometry = this.Geometry.DeepClone();
            }

            if (this.Transform != null)
            {
                temp.Transform = this.Transform.DeepClone();
            }

            if (this.Text != null)
            {
                temp.Text = this.Text.DeepClone();
            }

            if (this.Layout != null)
            {
                temp.Layout = this.Layout.Clone();
            }

            return temp;
        }
    }
}
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    using System.ComponentModel;

    /// <summary>
    /// Pairs one ShapeTextProperties with a ShapeStyleSet binding and an ordered list of
    /// ShapeLayers items.
    /// </summary>
    internal class ShapeContainer
    {
        public ShapeTextProperties Shape { get; set; }

        public ShapeStyleSet Binding
        {
            get
            {
                return this.binding;
            }
            set
            {
                this.binding = value;
            }
        }

        /// <summary>
        /// The setter stores the caller's list object itself, so later changes the caller makes to
        /// that list show up here. Null is also accepted.
        /// </summary>
        public System.Collections.Generic.List<ShapeLayers> Items
        {
            get
            {
                return this.items;
            }
            set
            {
                this.items = value;
            }
        }

        private ShapeStyleSet binding;

        private System.Collections.Generic.List<ShapeLayers> items;

        /// <summary>
        /// Starts with an empty list, so Items is never null on a new instance until someone
        /// assigns null.
        /// </summary>
        public ShapeContainer()
        {
            this.items = new System.Collections.Generic.List<ShapeLayers>();
        }

        /// <summary>
        /// Copies Shape, the binding and every layer. The copy shares none of these references with
        /// this object except where a member is null.
        /// </summary>
        public ShapeContainer Clone()
        {
            ShapeContainer temp = (ShapeContainer)this.MemberwiseClone();
            if (this.Shape != null)
            {
                temp.Shape = this.Shape.Clone();
            }

            if (this.binding != null)
            {
                temp.binding = this.binding.Clone();
            }

            // Builds a new list in the same order, each element taken from that layer's Clone. For
            // example, three layers give a new three-element list of clones, so adding to or
            // removing from either list does not affect the other. If Items was set to null, the
            // copy keeps null. A null element inside the list makes item.Clone() throw a
            // NullReferenceException, and no copy is returned.
            if (this.items != null)
            {
                temp.items = new System.Collections.Generic.List<ShapeLayers>();
                foreach (var item in this.items)
                {
                    temp.items.Add(item.Clone());
                }
            }

            return temp;
        }
    }
}
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    using System.ComponentModel;

    /// <summary>
    /// Declares no state of its own, so Clone only returns a new instance of the same runtime type.
    /// </summary>
    internal class ShapeOutlineOptions
    {
        public ShapeOutlineOptions Clone()
        {
            return (ShapeOutlineOptions)this.MemberwiseClone();
        }
    }
}
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    using System.ComponentModel;

    /// <summary>
    /// Has no fields, so the MemberwiseClone copy carries no settings and differs from this object
    /// only by identity.
    /// </summary>
    internal class ShapeEffectOptions2
    {
        public ShapeEffectOptions2 Clone()
        {
            return (ShapeEffectOptions2)this.MemberwiseClone();
        }
    }
}
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    using System.ComponentModel;

    /// <summary>
    /// Pairs an OoIntSettingD with a flag that records whether a value was assigned through the
    /// Value property.
    /// </summary>
    internal class FlaggedEvfValue
    {
        /// <summary>
        /// A shallow copy only. The copy and this object refer to the same OoIntSettingD instance.
        /// Assigning Value on one swaps only that object's reference, but changes made inside the
        /// shared OoIntSettingD are seen through both.
        /// </summary>
        public FlaggedEvfValue Clone()
        {
            return (FlaggedEvfValue)this.MemberwiseClone();
        }

        /// <summary>
        /// The setter raises hasValue on every assignment, null included. The getter returns the
        /// stored object even while HasValue is false, which on a new instance is the object made
        /// by the field initializer.
        /// </summary>
        public OoIntSettingD Value
        {
            get
            {
                return this.settingValue;
            }
            set
            {
                this.settingValue = value;
                this.hasValue = true;
            }
        }

        /// <summary>
        /// Can be set to false to mark the value as unset without discarding the stored object.
        /// Setting it true does not assign anything to Value.
        /// </summary>
        public bool HasValue
        {
            get
            {
                return this.hasValue;
            }
            set
            {
                this.hasValue = value;
            }
        }

        /// <summary>
        /// Created by the initializer so Value is not null on a new instance.
        /// </summary>
        private OoIntSettingD settingValue = new OoIntSettingD();

        private bool hasValue;
    }
}
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    using System.ComponentModel;

    /// <summary>
    /// Stores an int together with a flag that is raised when Number is assigned. This lets zero be
    /// told apart from no value.
    /// </summary>
    internal class FlaggedIntValue
    {
        /// <summary>
        /// All fields are value types, so the MemberwiseClone copy is fully separate from this
        /// object.
        /// </summary>
        public FlaggedIntValue Clone()
        {
            return (FlaggedIntValue)this.MemberwiseClone();
        }

        /// <summary>
        /// Worked case: on a new instance, Number is 0 and HasNumber is false. After Number = 0,
        /// Number is still 0 but HasNumber is true.
        /// </summary>
        public int Number
        {
            get
            {
                return this.number;
            }
            set
            {
                this.number = value;
                this.hasNumber = true;
            }
        }

        /// <summary>
        /// Independent of Number once set. Assigning false here leaves the stored number as it was.
        /// </summary>
        public bool HasNumber
        {
            get
            {
                return this.hasNumber;
            }
            set
            {
                this.hasNumber = value;
            }
        }

        private int number;

        private bool hasNumber;
    }
}
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    using System.ComponentModel;

    /// <summary>
    /// Holds no fields, so Clone yields an empty instance of the same runtime type.
    /// </summary>
    internal class ShapeMargins
    {
        public ShapeMargins Clone()
        {
            return (ShapeMargins)this.MemberwiseClone();
        }
    }
}
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    using System.ComponentModel;

    /// <summary>
    /// Line weight with a style. The constructor gives weight 1, which matches the DefaultValue
    /// attribute on Weight.
    /// </summary>
    internal class ShapeLine2
    {
        public ShapeLine2()
        {
            this.weight = 1;
        }

        /// <summary>
        /// Copies weight and the LineStyle member as they are. No member is cloned separately.
        /// </summary>
        public ShapeLine2 Clone()
        {
            return (ShapeLine2)this.MemberwiseClone();
        }

        public AutoNumberScheme LineStyle { get; set; }

        /// <summary>
        /// No range check. Zero or negative weights are stored as given.
        /// </summary>
        [DefaultValue(1)]
        public int Weight
        {
            get
            {
                return this.weight;
            }
            set
            {
                this.weight = value;
            }
        }

        private int weight;
    }
}
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    using System.ComponentModel;

    /// <summary>
    /// Carries one alternative-text string.
    /// </summary>
    internal class ShapeAltText2
    {
        public string AlternativeText { get; set; }

        /// <summary>
        /// The string is copied by reference. Strings cannot be changed in place, so the copy only
        /// changes when a new string is assigned to one of the two objects.
        /// </summary>
        public ShapeAltText2 Clone()
        {
            return (ShapeAltText2)this.MemberwiseClone();
        }
    }
}
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    using System.ComponentModel;

    /// <summary>
    /// Wraps a single ChartFormatting border.
    /// </summary>
    internal class ShapeBorder
    {
        public ChartFormatting Border { get; set; }

        /// <summary>
        /// The copy gets Border.Clone() in place of the shared reference. If Border is null, the
        /// copy's Border stays null.
        /// </summary>
        public ShapeBorder Clone()
        {
            ShapeBorder temp = (ShapeBorder)this.MemberwiseClone();
            if (this.Border != null)
            {
                temp.Border = this.Border.Clone();
            }

            return temp;
        }
    }
}
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    using System.ComponentModel;

    /// <summary>
    /// Has no fields. Clone returns a new instance of the same runtime type and nothing more.
    /// </summary>
    internal class ShapeShadow
    {
        public ShapeShadow Clone()
        {
            return (ShapeShadow)this.MemberwiseClone();
        }
    }
}
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    using System.ComponentModel;

    /// <summary>
    /// Holds an image as raw bytes, with a name and two small signed settings, compression and
    /// level.
    /// </summary>
    internal class ShapeImageData
    {
        /// <summary>
        /// Sets compression to 0 and level to 1, matching the DefaultValue attributes on
        /// Compression and Level.
        /// </summary>
        public ShapeImageData()
        {
            this.compression = 0;
            this.level = 1;
        }

        public string ImageName { get; set; }

        /// <summary>
        /// The getter hands out the stored array itself, so writing into the returned array changes
        /// this object's image. The setter keeps the caller's array without copying it.
        /// </summary>
        public byte[] ImageBytes
        {
            get
            {
                return this.imageBytes;
            }
            set
            {
                this.imageBytes = value;
            }
        }

        /// <summary>
        /// This DefaultValue form takes the type and a string, which the type's converter turns
        /// into the sbyte 0. Level below does the same for 1.
        /// </summary>
        [DefaultValue(typeof(sbyte), "0")]
        public sbyte Compression
        {
            get
            {
                return this.compression;
            }
            set
            {
                this.compression = value;
            }
        }

        [DefaultValue(typeof(sbyte), "1")]
        public sbyte Level
        {
            get
            {
                return this.level;
            }
            set
            {
                this.level = value;
            }
        }

        /// <summary>
        /// Only this array gets its own copy in Clone. ImageName, being a string, is shared by
        /// reference.
        /// </summary>
        private byte[] imageBytes;

        private sbyte compression;

        private sbyte level;

        /// <summary>
        /// MemberwiseClone copies the name, compression and level. The byte array is then copied
        /// into a new array of the same length, so the copy does not share the buffer. For example,
        /// with a 1024-byte image, the copy gets its own 1024-byte array, and setting
        /// copy.ImageBytes[0] leaves the original unchanged. A zero-length array yields a new
        /// zero-length array, and null stays null.
        /// </summary>
        public ShapeImageData Clone()
        {
            ShapeImageData temp = (ShapeImageData)this.MemberwiseClone();
            if (this.imageBytes != null)
            {
                temp.imageBytes = new byte[this.imageBytes.Length];
                System.Array.Copy(this.imageBytes, temp.imageBytes, this.imageBytes.Length);
            }

            return temp;
        }
    }
}
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    using System.ComponentModel;

    /// <summary>
    /// No state. Clone returns a new ShapeGlow with nothing to copy.
    /// </summary>
    internal class ShapeGlow
    {
        public ShapeGlow Clone()
        {
            return (ShapeGlow)this.MemberwiseClone();
        }
    }
}
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    using System.ComponentModel;

    /// <summary>
    /// Like ShapeGlow: no fields, so Clone only creates a new instance of the same runtime type.
    /// </summary>
    internal class ShapeReflection
    {
        public ShapeReflection Clone()
        {
            return (ShapeReflection)this.MemberwiseClone();
        }
    }
}
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    using System.ComponentModel;
    using GrapeCity.Documents.Excel.Drawing;

    /// <summary>
    /// Holds formatting for one run of text: font, color, highlight, spacing, outline and shadow
    /// objects, each of which may be null.
    /// </summary>
    internal class ShapeRunFormatting
    {
        /// <summary>
        /// Font, Outline and Shadow are auto-properties, so they are read and replaced through the
        /// property. Color, Highlight and Spacing are replaced through their backing fields. Either
        /// way, each non-null member in the copy is the result of that member's Clone, and null
        /// members stay null.
        /// </summary>
        public ShapeRunFormatting Clone()
        {
            ShapeRunFormatting temp = (ShapeRunFormatting)this.MemberwiseClone();
            if (this.Font != null)
            {
                temp.Font = this.Font.Clone();
            }

            if (this.color != null)
            {
                temp.color = this.color.Clone();
            }

            if (this.highlight != null)
            {
                temp.highlight = this.highlight.Clone();
            }

            if (this.spacing != null)
            {
                temp.spacing = this.spacing.Clone();
            }

            if (this.Outline != null)
            {
                temp.Outline = this.Outline.Clone();
            }

            if (this.Shadow != null)
            {
                temp.Shadow = this.Shadow.Clone();
            }

            return temp;
        }

        public ChartPlotArea Font { get; set; }

        public ChartFloor Color
        {
            get
            {
                return this.color;
            }
            set
            {
                this.color = value;
            }
        }

        public ChartDataSeries Highlight
        {
            get
            {
                return this.highlight;
            }
            set
            {
                this.highlight = value;
            }
        }

        public ChartDataPoint Spacing
        {
            get
            {
                return this.spacing;
            }
            set
            {
                this.spacing = value;
            }
        }

        public ChartAxisLink Outline { get; set; }

        public ChartScatterElement Shadow { get; set; }

        /// <summary>
        /// These backing fields are what Clone reads for Color, Highlight and Spacing. Assigning
        /// through the properties lands here.
        /// </summary>
        private ChartFloor color;

        private ChartDataSeries highlight;

        private ChartDataPoint spacing;
    }
}
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    using System.ComponentModel;
    using GrapeCity.Documents.Excel.Drawing;

    /// <summary>
    /// Collects the per-drawing-object settings. These are formatting objects, hyperlink and
    /// alternative info, size, glow, reflection, run formatting, four images, two anchors and
    /// placement. Beside them sit plain flags and several value/flag pairs where the value's setter
    /// raises the paired flag.
    /// </summary>
    internal class DrawingObjectOptions : IFormatHolder
    {
        /// <summary>
        /// Visible is set through its auto-property, and the rest are set on their fields directly.
        /// Because zOrder is written to the field, the ZOrder setter does not run, and ZOrderSet
        /// stays false on a new instance. Enabled and Resizable start true, and the other flags
        /// here start false. Fields not named here, such as locked, hidden, rotation, margin and
        /// wrapped, keep their runtime defaults.
        /// </summary>
        public DrawingObjectOptions()
        {
            this.Visible = false;
            this.zOrder = 0;
            this.alignment = CapsStyle.none;
            this.bordered = false;
            this.selected = false;
            this.enabled = true;
            this.printable = false;
            this.resizable = true;
            this.version = 0;
        }

        /// <summary>
        /// After MemberwiseClone, the copy already holds every flag, number, nullable setting and
        /// the Title, Description and Tag strings. Each reference member below that is not null is
        /// then replaced with the result of its own Clone. Null members stay null. Members not
        /// listed below keep whatever MemberwiseClone gave them.
        /// </summary>
        public DrawingObjectOptions Clone()
        {
            DrawingObjectOptions temp = (DrawingObjectOptions)this.MemberwiseClone();
            if (this.ParentLink != null)
            {
                // ParentLink is an auto-property, so it is cloned through the property.
                // SourceLink, of the same type, is cloned separately through its field below.
                temp.ParentLink = this.ParentLink.Clone();
            }

            if (this.fillFormat != null)
            {
                temp.fillFormat = this.fillFormat.Clone();
            }

            if (this.lineFormat != null)
            {
                temp.lineFormat = this.lineFormat.Clone();
            }

            if (this.effectFormat != null)
            {
                temp.effectFormat = this.effectFormat.Clone();
            }

            if (this.format != null)
            {
                temp.format = this.format.Clone();
            }

            if (this.textFormat != null)
            {
                temp.textFormat = this.textFormat.Clone();
            }

            if (this.textBodyFormat != null)
            {
                temp.textBodyFormat = this.textBodyFormat.Clone();
            }

            if (this.hyperlinkInfo != null)
            {
                temp.hyperlinkInfo = this.hyperlinkInfo.Clone();
            }

            if (this.alternativeInfo != null)
            {
                temp.alternativeInfo = this.alternativeInfo.Clone();
            }

            if (this.size != null)
            {
                temp.size = this.size.Clone();
            }

            if (this.glowInfo != null)
            {
                temp.glowInfo = this.glowInfo.Clone();
            }

            if (this.sourceLink != null)
            {
                temp.sourceLink = this.sourceLink.Clone();
            }

            if (this.reflectionInfo != null)
            {
                temp.reflectionInfo = this.reflectionInfo.Clone();
            }

            if (this.runFormatting != null)
            {
                temp.runFormatting = this.runFormatting.Clone();
            }

            // Each of the four image slots goes through ShapeImageData.Clone. Every non-null slot
            // in the copy therefore has its own byte array.
            if (this.primaryImage != null)
            {
                temp.primaryImage = this.primaryImage.Clone();
            }

            if (this.secondaryImage != null)
            {
                temp.secondaryImage = this.secondaryImage.Clone();
            }

            if (this.tertiaryImage != null)
            {
                temp.tertiaryImage = this.tertiaryImage.Clone();
            }

            if (this.quaternaryImage != null)
            {
                temp.quaternaryImage = this.quaternaryImage.Clone();
            }

            if (this.leftAnchor != null)
            {
                temp.leftAnchor = this.leftAnchor.Clone();
            }

            if (this.rightAnchor != null)
            {
                temp.rightAnchor = this.rightAnchor.Clone();
            }

            if (this.placement != null)
            {
                temp.placement = this.placement.Clone();
            }

            // The data object is cloned here, while its DataSet flag is only carried over by
            // MemberwiseClone.
            if (this.data != null)
            {
                temp.data = this.data.Clone();
            }

            return temp;
        }

        /// <summary>
        /// ParentLink and SourceLink share a type but are separate members. Assigning one does not
        /// touch the other.
        /// </summary>
        public ChartSeriesOptions3 ParentLink { get; set; }

        public ChartPlotArea FillFormat
        {
            get
            {
                return this.fillFormat;
            }
            set
            {
                this.fillFormat = value;
            }
        }

        public ChartFloor LineFormat
        {
            get
            {
                return this.lineFormat;
            }
            set
            {
                this.lineFormat = value;
            }
        }

        public ChartDataSeries EffectFormat
        {
            get
            {
                return this.effectFormat;
            }
            set
            {
                this.effectFormat = value;
            }
        }

        public ChartDataPoint Format
        {
            get
            {
                return this.format;
            }
            set
            {
                this.format = value;
            }
        }

        public ChartAxisLink TextFormat
        {
            get
            {
                return this.textFormat;
            }
            set
            {
                this.textFormat = value;
            }
        }

        public ChartScatterElement TextBodyFormat
        {
            get
            {
                return this.textBodyFormat;
            }
            set
            {
                this.textBodyFormat = value;
            }
        }

        public ChartStyle HyperlinkInfo
        {
            get
            {
                return this.hyperlinkInfo;
            }
            set
            {
                this.hyperlinkInfo = value;
            }
        }

        public ShapeObject AlternativeInfo
        {
            get
            {
                return this.alternativeInfo;
            }
            set
            {
                this.alternativeInfo = value;
            }
        }

        public ShapeProperties Size
        {
            get
            {
                return this.size;
            }
            set
            {
                this.size = value;
            }
        }

        public ShapeGlow GlowInfo
        {
            get
            {
                return this.glowInfo;
            }
            set
            {
                this.glowInfo = value;
            }
        }

        public ChartSeriesOptions3 SourceLink
        {
            get
            {
                return this.sourceLink;
            }
            set
            {
                this.sourceLink = value;
            }
        }

        public ShapeReflection ReflectionInfo
        {
            get
            {
                return this.reflectionInfo;
            }
            set
            {
                this.reflectionInfo = value;
            }
        }

        public ShapeRunFormatting RunFormatting
        {
            get
            {
                return this.runFormatting;
            }
            set
            {
                this.runFormatting = value;
            }
        }

        public ShapeImageData PrimaryImage
        {
            get
            {
                return this.primaryImage;
            }
            set
            {
                this.primaryImage = value;
            }
        }

        public ShapeImageData SecondaryImage
        {
            get
            {
                return this.secondaryImage;
            }
            set
            {
                this.secondaryImage = value;
            }
        }

        public ShapeImageData TertiaryImage
        {
            get
            {
                return this.tertiaryImage;
            }
            set
            {
                this.tertiaryImage = value;
            }
        }

        public ShapeImageData QuaternaryImage
        {
            get
            {
                return this.quaternaryImage;
            }
            set
            {
                this.quaternaryImage = value;
            }
        }

        public TextBodyProperties LeftAnchor
        {
            get
            {
                return this.leftAnchor;
            }
            set
            {
                this.leftAnchor = value;
            }
        }

        public TextBodyProperties RightAnchor
        {
            get
            {
                return this.rightAnchor;
            }
            set
            {
                this.rightAnchor = value;
            }
        }

        public ShapeItemList Placement
        {
            get
            {
                return this.placement;
            }
            set
            {
                this.placement = value;
            }
        }

        /// <summary>
        /// An auto-property with no backing field among those listed below. The constructor sets it
        /// to false.
        /// </summary>
        [DefaultValue(false)]
        public bool Visible { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// The setter raises zOrderSet on every assignment. On a new instance, ZOrder is 0 and
        /// ZOrderSet is false. After ZOrder = 0, the value is unchanged but ZOrderSet is true, so
        /// an explicit 0 can be told from no value.
        /// </summary>
        [DefaultValue(0)]
        public int ZOrder
        {
            get
            {
                return this.zOrder;
            }
            set
            {
                this.zOrder = value;
                this.zOrderSet = true;
            }
        }

        /// <summary>
        /// Written independently of ZOrder. Setting it to false marks the order as unset while
        /// keeping the stored number.
        /// </summary>
        public bool ZOrderSet
        {
            get
            {
                return this.zOrderSet;
            }
            set
            {
                this.zOrderSet = value;
            }
        }

        /// <summary>
        /// The setter raises the flag through the LockedSet property. Assigning Locked = false
        /// still counts as set.
        /// </summary>
        public bool Locked
        {
            get
            {
                return this.locked;
            }
            set
            {
                this.locked = value;
                this.LockedSet = true;
            }
        }

        public bool LockedSet
        {
            get
            {
                return this.lockedSet;
            }
            set
            {
                this.lockedSet = value;
            }
        }

        /// <summary>
        /// Same pattern as Locked: any assignment, false included, sets HiddenSet to true.
        /// </summary>
        public bool Hidden
        {
            get
            {
                return this.hidden;
            }
            set
            {
                this.hidden = value;
                this.HiddenSet = true;
            }
        }

        public bool HiddenSet
        {
            get
            {
                return this.hiddenSet;
            }
            set
            {
                this.hiddenSet = value;
            }
        }

        /// <summary>
        /// Assigning Transform raises TransformSet. Crop below works the same way with CropSet.
        /// </summary>
        public UnderlineStyle Transform
        {
            get
            {
                return this.transform;
            }
            set
            {
                this.transform = value;
                this.TransformSet = true;
            }
        }

        public bool TransformSet
        {
            get
            {
                return this.transformSet;
            }
            set
            {
                this.transformSet = value;
            }
        }

        public StrikeStyle Crop
        {
            get
            {
                return this.crop;
            }
            set
            {
                this.crop = value;
                this.CropSet = true;
            }
        }

        public bool CropSet
        {
            get
            {
                return this.cropSet;
            }
            set
            {
                this.cropSet = value;
            }
        }

        /// <summary>
        /// Nullable, with no paired flag. Null itself stands for no rotation given, and the
        /// constructor does not assign it.
        /// </summary>
        [DefaultValue(0)]
        public Nullable<int> Rotation
        {
            get
            {
                return this.rotation;
            }
            set
            {
                this.rotation = value;
            }
        }

        [DefaultValue(CapsStyle.none)]
        public CapsStyle Alignment
        {
            get
            {
                return this.alignment;
            }
            set
            {
                this.alignment = value;
            }
        }

        /// <summary>
        /// Nullable with no DefaultValue attribute, and left null by the constructor.
        /// </summary>
        public Nullable<int> Margin
        {
            get
            {
                return this.margin;
            }
            set
            {
                this.margin = value;
            }
        }

        public bool Wrapped
        {
            get
            {
                return this.wrapped;
            }
            set
            {
                this.wrapped = value;
            }
        }

        [DefaultValue(false)]
        public bool Bordered
        {
            get
            {
                return this.bordered;
            }
            set
            {
                this.bordered = value;
            }
        }

        /// <summary>
        /// Unlike ZOrder, Locked, Hidden, Transform and Crop, this setter does not raise its flag.
        /// DataSet must be set by the caller.
        /// </summary>
        public OoIntSettingD Data
        {
            get
            {
                return this.data;
            }
            set
            {
                this.data = value;
            }
        }

        /// <summary>
        /// Kept only by its own setter. Nothing in this class changes it when Data is assigned.
        /// </summary>
        public bool DataSet
        {
            get
            {
                return this.dataSet;
            }
            set
            {
                this.dataSet = value;
            }
        }

        [DefaultValue(false)]
        public bool Selected
        {
            get
            {
                return this.selected;
            }
            set
            {
                this.selected = value;
            }
        }

        /// <summary>
        /// Enabled and Resizable below are the flags whose constructor value and DefaultValue
        /// attribute are true.
        /// </summary>
        [DefaultValue(true)]
        public bool Enabled
        {
            get
            {
                return this.enabled;
            }
            set
            {
                this.enabled = value;
            }
        }

        [DefaultValue(false)]
        public bool Printable
        {
            get
            {
                return this.printable;
            }
            set
            {
                this.printable = value;
            }
        }

        [DefaultValue(true)]
        public bool Resizable
        {
            get
            {
                return this.resizable;
            }
            set
            {
                this.resizable = value;
            }
        }

        /// <summary>
        /// Unsigned, so negative versions cannot be stored. The attribute's string "0" is converted
        /// to uint.
        /// </summary>
        [DefaultValue(typeof(uint), "0")]
        public uint Version
        {
            get
            {
                return this.version;
            }
            set
            {
                this.version = value;
            }
        }

        /// <summary>
        /// Stored and copied by reference. Clone gives the copy the same string.
        /// </summary>
        public string Tag
        {
            get
            {
                return this.tag;
            }
            set
            {
                this.tag = value;
            }
        }

        /// <summary>
        /// Clone reads these backing fields directly. Assigning through the matching properties
        /// lands here, so both paths see the same values.
        /// </summary>
        private ChartPlotArea fillFormat;

        private ChartFloor lineFormat;

        private ChartDataSeries effectFormat;

        private ChartDataPoint format;

        private ChartAxisLink textFormat;

        private ChartScatterElement textBodyFormat;

        private ChartStyle hyperlinkInfo;

        private ShapeObject alternativeInfo;

        private ShapeProperties size;

        private ShapeGlow glowInfo;

        private ChartSeriesOptions3 sourceLink;

        private ShapeReflection reflectionInfo;

        private ShapeRunFormatting runFormatting;

        private ShapeImageData primaryImage;

        private ShapeImageData secondaryImage;

        private ShapeImageData tertiaryImage;

        private ShapeImageData quaternaryImage;

        private TextBodyProperties leftAnchor;

        private TextBodyProperties rightAnchor;

        private ShapeItemList placement;

        /// <summary>
        /// Each value/flag pair below works together: the value's setter raises the flag, and the
        /// flag can be cleared on its own without touching the value.
        /// </summary>
        private int zOrder;

        private bool zOrderSet;

        private bool locked;

        private bool lockedSet;

        private bool hidden;

        private bool hiddenSet;

        private UnderlineStyle transform;

        private bool transformSet;

        private StrikeStyle crop;

        private bool cropSet;

        private Nullable<int> rotation;

        private CapsStyle alignment;

        private Nullable<int> margin;

        private bool wrapped;

        private bool bordered;

        private OoIntSettingD data;

        private bool dataSet;

        private bool selected;

        private bool enabled;

        private bool printable;

        private bool resizable;

        private uint version;

        private string tag;
    }
}
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    using System.ComponentModel;

    /// <summary>
    /// Wraps one OoIntSettingD payload. ShapeGeometryInfo uses it for its Geometry member.
    /// </summary>
    internal class ShapeDataHolder
    {
        /// <summary>
        /// The setter stores the given object without copying it, and accepts null.
        /// </summary>
        public OoIntSettingD Payload
        {
            get
            {
                return this.payload;
            }
            set
            {
                this.payload = value;
            }
        }

        /// <summary>
        /// A shallow copy. The copy and this object share one payload object until either is given
        /// a new Payload.
        /// </summary>
        public ShapeDataHolder Clone()
        {
            return (ShapeDataHolder)this.MemberwiseClone();
        }

        /// <summary>
        /// The initializer creates an object, so Payload is not null on a new instance.
        /// </summary>
        private OoIntSettingD payload = new OoIntSettingD();
    }
}
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    using System.ComponentModel;

    /// <summary>
    /// Carries one integer index. The class does not check its range.
    /// </summary>
    internal class ShapeIndex2
    {
        public int Index
        {
            get
            {
                return this.index;
            }
            set
            {
                this.index = value;
            }
        }

        /// <summary>
        /// The only field is an int, so the copy shares nothing with this object.
        /// </summary>
        public ShapeIndex2 Clone()
        {
            return (ShapeIndex2)this.MemberwiseClone();
        }

        private int index;
    }
}
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    using System.ComponentModel;

    /// <summary>
    /// Describes one list level: the level number, whether it is bulleted or numbered, and a
    /// TabAlignment format.
    /// </summary>
    internal class ListLevelItem
    {
        /// <summary>
        /// All state is copied by MemberwiseClone. No member is cloned separately.
        /// </summary>
        public ListLevelItem Clone()
        {
            return (ListLevelItem)this.MemberwiseClone();
        }

        public int Level
        {
            get
            {
                return this.level;
            }
            set
            {
                this.level = value;
            }
        }

        /// <summary>
        /// IsBulleted and IsNumbered are independent flags. Nothing here prevents both from being
        /// true or both false.
        /// </summary>
        public bool IsBulleted
        {
            get
            {
                return this.isBulleted;
            }
            set
            {
                this.isBulleted = value;
            }
        }

        public TabAlignment Format
        {
            get
            {
                return this.format;
            }
            set
            {
                this.format = value;
            }
        }

        public bool IsNumbered
        {
            get
            {
                return this.isNumbered;
            }
            set
            {
                this.isNumbered = value;
            }
        }

        private int level;

        private bool isBulleted;

        private TabAlignment format;

        private bool isNumbered;
    }
}
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    using System.ComponentModel;

    /// <summary>
    /// An ordered list of ListLevelItem entries plus an IsSet flag.
    /// </summary>
    internal class ListLevelCollection
    {
        /// <summary>
        /// Starts with an empty list, so Levels is not null on a new instance.
        /// </summary>
        public ListLevelCollection()
        {
            this.levels = new System.Collections.Generic.List<ListLevelItem>();
        }

        /// <summary>
        /// The copy gets IsSet from MemberwiseClone and a new list holding a Clone of each level,
        /// in the same order. For example, two levels give a new two-element list. If Levels was
        /// set to null, the copy keeps null. A null element in the list makes item.Clone() throw,
        /// and no copy is returned.
        /// </summary>
        public ListLevelCollection Clone()
        {
            ListLevelCollection temp = (ListLevelCollection)this.MemberwiseClone();
            if (this.levels != null)
            {
                temp.levels = new System.Collections.Generic.List<ListLevelItem>();
                foreach (var item in this.levels)
                {
                    temp.levels.Add(item.Clone());
                }
            }

            return temp;
        }

        /// <summary>
        /// The setter keeps the caller's list object, so outside changes to that list show up here.
        /// </summary>
        public System.Collections.Generic.List<ListLevelItem> Levels
        {
            get
            {
                return this.levels;
            }
            set
            {
                this.levels = value;
            }
        }

        /// <summary>
        /// Not tied to Levels. Adding or removing levels leaves it unchanged, so callers must set
        /// it themselves.
        /// </summary>
        public bool IsSet
        {
            get
            {
                return this.isSet;
            }
            set
            {
                this.isSet = value;
            }
        }

        private System.Collections.Generic.List<ListLevelItem> levels;

        private bool isSet;
    }
}
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    using System.ComponentModel;

    /// <summary>
    /// Adds no members to DrawingBaseOptions, so its copy is the base copy with only Options
    /// cloned.
    /// </summary>
    internal class ShapeTextBody : DrawingBaseOptions
    {
        /// <summary>
        /// The base Clone uses MemberwiseClone, which keeps the runtime type, so the cast back to
        /// ShapeTextBody succeeds. Called through a DrawingBaseOptions reference, the base method
        /// runs instead, with the same result here.
        /// </summary>
        public ShapeTextBody Clone()
        {
            return (ShapeTextBody)base.Clone();
        }
    }
}
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    using System.ComponentModel;

    /// <summary>
    /// Pairs a ShapeDataHolder geometry with a ShapeIndex2 index. ChartElementOptions holds three
    /// of these.
    /// </summary>
    internal class ShapeGeometryInfo
    {
        /// <summary>
        /// Both members are replaced by their own Clone when not null. ShapeDataHolder.Clone is
        /// shallow, so the copied holder still shares its payload object with the original holder.
        /// </summary>
        public ShapeGeometryInfo Clone()
        {
            ShapeGeometryInfo temp = (ShapeGeometryInfo)this.MemberwiseClone();
            if (this.geometry != null)
            {
                temp.geometry = this.geometry.Clone();
            }

            if (this.index != null)
            {
                temp.index = this.index.Clone();
            }

            return temp;
        }

        public ShapeDataHolder Geometry
        {
            get
            {
                return this.geometry;
            }
            set
            {
                this.geometry = value;
            }
        }

        public ShapeIndex2 Index
        {
            get
            {
                return this.index;
            }
            set
            {
                this.index = value;
            }
        }

        private ShapeDataHolder geometry;

        private ShapeIndex2 index;
    }
}
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    using System.ComponentModel;
    using System.Drawing;

    /// <summary>
    /// Holds chart element settings. It groups three geometry slots, outline, size, effects,
    /// flagged paint and stroke values, margins, a symbol image, shadow, line settings, a label, a
    /// caption border, list levels, a drawing-object target and a source list. Alongside them are
    /// numeric sizes and plain flags.
    /// </summary>
    internal class ChartElementOptions
    {
        /// <summary>
        /// Sets the sizes to 0, the flags to false and mode to FontBaseline.auto, matching the
        /// DefaultValue attributes on those properties. Count, Offset and Kind are left null.
        /// </summary>
        public ChartElementOptions()
        {
            this.width = 0;
            this.height = 0;
            this.depth = 0;
            this.visible = false;
            this.enabled = false;
            this.mode = FontBaseline.auto;
            this.locked = false;
            this.isDefault = false;
        }

        /// <summary>
        /// MemberwiseClone copies the numbers, nullable settings, mode and flags. Each reference
        /// member below that is not null is then swapped for its own Clone, and null members stay
        /// null. The copies go only as deep as each member's Clone goes. For example, paint gets a
        /// new FlaggedEvfValue that still shares its OoIntSettingD.
        /// </summary>
        public ChartElementOptions Clone()
        {
            ChartElementOptions temp = (ChartElementOptions)this.MemberwiseClone();
            if (this.primary != null)
            {
                temp.primary = this.primary.Clone();
            }

            if (this.secondary != null)
            {
                temp.secondary = this.secondary.Clone();
            }

            if (this.tertiary != null)
            {
                temp.tertiary = this.tertiary.Clone();
            }

            if (this.cap != null)
            {
                temp.cap = this.cap.Clone();
            }

            if (this.size != null)
            {
                temp.size = this.size.Clone();
            }

            if (this.effects != null)
            {
                temp.effects = this.effects.Clone();
            }

            if (this.paint != null)
            {
                temp.paint = this.paint.Clone();
            }

            if (this.stroke != null)
            {
                temp.stroke = this.stroke.Clone();
            }

            if (this.fill != null)
            {
                temp.fill = this.fill.Clone();
            }

            if (this.symbol != null)
            {
                temp.symbol = this.symbol.Clone();
            }

            if (this.marker != null)
            {
                temp.marker = this.marker.Clone();
            }

            if (this.lineSettings != null)
            {
                temp.lineSettings = this.lineSettings.Clone();
            }

            if (this.label != null)
            {
                temp.label = this.label.Clone();
            }

            if (this.caption != null)
            {
                temp.caption = this.caption.Clone();
            }

            if (this.options != null)
            {
                temp.options = this.options.Clone();
            }

            // Target is a DrawingObjectOptions, so its Clone also copies that object's images,
            // formatting objects and flags.
            if (this.target != null)
            {
                temp.target = this.target.Clone();
            }

            if (this.source != null)
            {
                temp.source = this.source.Clone();
            }

            return temp;
        }

        public ShapeGeometryInfo Primary
        {
            get
            {
                return this.primary;
            }
            set
            {
                this.primary = value;
            }
        }

        public ShapeGeometryInfo Secondary
        {
            get
            {
                return this.secondary;
            }
            set
            {
                this.secondary = value;
            }
        }

        public ShapeGeometryInfo Tertiary
        {
            get
            {
                return this.tertiary;
            }
            set
            {
                this.tertiary = value;
            }
        }

        public ShapeOutlineOptions Cap
        {
            get
            {
                return this.cap;
            }
            set
            {
                this.cap = value;
            }
        }

        public ShapeProperties Size
        {
            get
            {
                return this.size;
            }
            set
            {
                this.size = value;
            }
        }

        public ShapeEffectOptions2 Effects
        {
            get
            {
                return this.effects;
            }
            set
            {
                this.effects = value;
            }
        }

        /// <summary>
        /// The FlaggedEvfValue keeps its own HasValue flag. A null Paint and a Paint whose HasValue
        /// is false are two different states.
        /// </summary>
        public FlaggedEvfValue Paint
        {
            get
            {
                return this.paint;
            }
            set
            {
                this.paint = value;
            }
        }

        /// <summary>
        /// A FlaggedIntValue whose HasNumber flag shows whether its number was assigned. Its Clone
        /// copies the number and flag fully.
        /// </summary>
        public FlaggedIntValue Stroke
        {
            get
            {
                return this.stroke;
            }
            set
            {
                this.stroke = value;
            }
        }

        public ShapeMargins Fill
        {
            get
            {
                return this.fill;
            }
            set
            {
                this.fill = value;
            }
        }

        public ShapeImageData Symbol
        {
            get
            {
                return this.symbol;
            }
            set
            {
                this.symbol = value;
            }
        }

        public ShapeShadow Marker
        {
            get
            {
                return this.marker;
            }
            set
            {
                this.marker = value;
            }
        }

        public ShapeLine2 LineSettings
        {
            get
            {
                return this.lineSettings;
            }
            set
            {
                this.lineSettings = value;
            }
        }

        public ShapeAltText2 Label
        {
            get
            {
                return this.label;
            }
            set
            {
                this.label = value;
            }
        }

        public ShapeBorder Caption
        {
            get
            {
                return this.caption;
            }
            set
            {
                this.caption = value;
            }
        }

        public ListLevelCollection Options
        {
            get
            {
                return this.options;
            }
            set
            {
                this.options = value;
            }
        }

        public DrawingObjectOptions Target
        {
            get
            {
                return this.target;
            }
            set
            {
                this.target = value;
            }
        }

        public ShapeItemList Source
        {
            get
            {
                return this.source;
            }
            set
            {
                this.source = value;
            }
        }

        /// <summary>
        /// Nullable and left null by the constructor, although the attribute names 0. Offset below
        /// is the same.
        /// </summary>
        [DefaultValue(0)]
        public Nullable<int> Count
        {
            get
            {
                return this.count;
            }
            set
            {
                this.count = value;
            }
        }

        /// <summary>
        /// Width, Height and Depth are plain ints with no range check. The constructor starts them
        /// at 0.
        /// </summary>
        [DefaultValue(0)]
        public int Width
        {
            get
            {
                return this.width;
            }
            set
            {
                this.width = value;
            }
        }

        [DefaultValue(0)]
        public int Height
        {
            get
            {
                return this.height;
            }
            set
            {
                this.height = value;
            }
        }

        [DefaultValue(0)]
        public Nullable<int> Offset
        {
            get
            {
                return this.offset;
            }
            set
            {
                this.offset = value;
            }
        }

        /// <summary>
        /// Nullable, and null until assigned. The attribute's ParagraphAlignment2.Left2 is only
        /// metadata.
        /// </summary>
        [DefaultValue(ParagraphAlignment2.Left2)]
        public Nullable<ParagraphAlignment2> Kind
        {
            get
            {
                return this.kind;
            }
            set
            {
                this.kind = value;
            }
        }

        [DefaultValue(0)]
        public int Depth
        {
            get
            {
                return this.depth;
            }
            set
            {
                this.depth = value;
            }
        }

        [DefaultValue(false)]
        public bool Visible
        {
            get
            {
                return this.visible;
            }
            set
            {
                this.visible = value;
            }
        }

        [DefaultValue(false)]
        public bool Enabled
        {
            get
            {
                return this.enabled;
            }
            set
            {
                this.enabled = value;
            }
        }

        /// <summary>
        /// Set to FontBaseline.auto by the constructor, matching its DefaultValue attribute.
        /// </summary>
        [DefaultValue(FontBaseline.auto)]
        public FontBaseline Mode
        {
            get
            {
                return this.mode;
            }
            set
            {
                this.mode = value;
            }
        }

        [DefaultValue(false)]
        public bool Locked
        {
            get
            {
                return this.locked;
            }
            set
            {
                this.locked = value;
            }
        }

        [DefaultValue(false)]
        public bool IsDefault
        {
            get
            {
                return this.isDefault;
            }
            set
            {
                this.isDefault = value;
            }
        }

        /// <summary>
        /// The three ShapeGeometryInfo slots are separate objects. Clone copies each one on its
        /// own.
        /// </summary>
        private ShapeGeometryInfo primary;

        private ShapeGeometryInfo secondary;

        private ShapeGeometryInfo tertiary;

        private ShapeOutlineOptions cap;

        private ShapeProperties size;

        private ShapeEffectOptions2 effects;

        private FlaggedEvfValue paint;

        private FlaggedIntValue stroke;

        private ShapeMargins fill;

        private ShapeImageData symbol;

        private ShapeShadow marker;

        private ShapeLine2 lineSettings;

        private ShapeAltText2 label;

        private ShapeBorder caption;

        private ListLevelCollection options;

        private DrawingObjectOptions target;

        private ShapeItemList source;

        private Nullable<int> count;

        private int width;

        private int height;

        private Nullable<int> offset;

        private Nullable<ParagraphAlignment2> kind;

        private int depth;

        private bool visible;

        private bool enabled;

        private FontBaseline mode;

        private bool locked;

        private bool isDefault;
    }
}
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    using System.ComponentModel;
    using System.Drawing;

    /// <summary>
    /// Extends DrawingBaseOptions with ChartElementOptions and three strings: Name, Label and
    /// Description.
    /// </summary>
    internal class ChartSeriesData : DrawingBaseOptions
    {
        /// <summary>
        /// base.Clone copies the object, keeps the runtime type and clones Options. This method
        /// then replaces ChartOptions with its Clone. It hides rather than overrides the base
        /// method, so Clone called through a DrawingBaseOptions-typed variable runs only the base
        /// step. In that case the copy keeps the same ChartOptions reference as this object.
        /// </summary>
        public ChartSeriesData Clone()
        {
            ChartSeriesData temp = (ChartSeriesData)base.Clone();
            if (this.ChartOptions != null)
            {
                temp.ChartOptions = this.ChartOptions.Clone();
            }

            return temp;
        }

        /// <summary>
        /// Copied by Clone only when it is not null. The three strings below are shared by
        /// reference in the copy.
        /// </summary>
        public ChartElementOptions ChartOptions { get; set; }

        public string Name { get; set; }

        public string Label { get; set; }

        public string Description { get; set; }
    }
}
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    using System.ComponentModel;

    /// <summary>
    /// Base holder for a DrawingObjectOptions. ShapeTextBody, ChartSeriesData and
    /// DrawingNamedOptions derive from it and build their copies on its Clone.
    /// </summary>
    internal class DrawingBaseOptions
    {
        public DrawingObjectOptions Options { get; set; }

        /// <summary>
        /// MemberwiseClone creates an object of the caller's runtime type. That is why derived
        /// classes can cast its result to their own type. Options is then replaced with its Clone
        /// when not null, and null stays null.
        /// </summary>
        public DrawingBaseOptions Clone()
        {
            DrawingBaseOptions temp = (DrawingBaseOptions)this.MemberwiseClone();
            if (this.Options != null)
            {
                temp.Options = this.Options.Clone();
            }

            return temp;
        }
    }
}
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    using System.ComponentModel;

    /// <summary>
    /// Adds a name to DrawingBaseOptions.
    /// </summary>
    internal class DrawingNamedOptions : DrawingBaseOptions
    {
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// The name is a string, so the base copy already carries it, and only Options needs
        /// cloning. The cast works because the base method's MemberwiseClone keeps the
        /// DrawingNamedOptions runtime type.
        /// </summary>
        public DrawingNamedOptions Clone()
        {
            return (DrawingNamedOptions)base.Clone();
        }

        private string name;
    }
}
