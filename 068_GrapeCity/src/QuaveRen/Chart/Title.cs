/*
 * Represents a chart title that holds text, visibility, docking, backdrop, border, font and
 * alignment, and turns them into a cached TextAnnotation for rendering. Each property setter
 * stores its value and calls NotifyOnAnyPropertyChange, and most of them skip that call when
 * nothing changed. The object-valued setters swap null for a fresh default instance. DrawCore
 * rebuilds the annotation through FillRenderData only when the title is dirty, has no cache, or is
 * drawn with a new nonzero seed. The Xml property and the XML constructors move state through
 * ToXml and FromXml, and the Name setter applies the naming rules of an owning TitlesCollection.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.Chart.Globalization;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Rendering;

namespace GrapeCity.QuaveRen.Chart
{
    [Serializable]
    [TypeConverter(typeof(TitleConverter))]
    [DesignerSerializer("GrapeCity.QuaveRen.Chart.Win.Serialization.NodeSerializer, GrapeCity.QuaveRen.Chart.Win, Version=15.0.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
    public sealed class Title : MouseEnabledComponent, IDockable
    {
        private string text;
        private Backdrop backdrop;
        private bool visible;
        private Border border;
        private FontInfo font;
        private Alignment alignment;
        [NonSerialized]
        private ChartArea dockArea;
        private DockType docking;
        [NonSerialized]
        private ICustomBorderDrawer customBorderDrawer;
        /// <summary>
        /// Becomes true on any assignment to DockArea, including one that keeps the same area or
        /// sets null. TitlesCollection.OnInsertComplete reads it to decide whether to give the
        /// title the chart's first area.
        /// </summary>
        internal bool dockAreaSetExplicitly;
        [NonSerialized]
        internal TextAnnotation renderData;
        [NonSerialized]
        private int renderedSeed;

        public override object Clone()
        {
            // Backdrop, Border and Font each get a fresh clone of this title's instance, so edits
            // on the copy do not reach this title's objects.
            Title copy = (Title)base.Clone();
            copy.Backdrop = (Backdrop)backdrop.Clone();
            copy.Border = (Border)border.Clone();
            copy.Font = (FontInfo)font.Clone();
            // Going through the setter also marks the copy dirty. Together with the cleared cache,
            // this makes the copy's first DrawCore rebuild its annotation.
            copy.CustomBorderDrawer = null;
            copy.renderData = null;
            copy.renderedSeed = 0;
            return copy;
        }

        public override string ToString()
        {
            // A nonblank Name wins. Otherwise the result is a formatted string built from the
            // runtime type name and Text.
            if (!string.IsNullOrEmpty(Name))
            {
                return Name;
            }
            return string.Format(StringTable.GetString(36857), GetType().Name, Text);
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [GraphXmlNonSerializable]
        public string Xml
        {
            get
            {
                // Serialises the current state through ToXml into a new document and returns only
                // its markup. The root node name joins the namespace and the type name.
                XmlDocument document = new XmlDocument();
                XmlNode node = ToXml(
                    GetType().Namespace + StringTable.GetString(36611) + GetType().Name,
                    new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.ToXml, document, true, false),
                    new string[] { StringTable.GetString(36609), StringTable.GetString(36616) });
                document.AppendChild(node);
                return document.InnerXml;
            }
            set
            {
                XmlDocument document = new XmlDocument();
                // Only the root element of the document is read.
                document.Load(new StringReader(value));
                // Applies the parsed XML onto this existing instance rather than onto a new title.
                FromXml(document.DocumentElement, new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, document, true, false));
            }
        }

        public Title()
        {
            // Defaults are assigned through the setters, so each one passes the null substitution
            // and the change notification. The values match the DefaultValue attributes: visible,
            // TopLeft, docked at Top.
            Backdrop = new Backdrop();
            Visible = true;
            this.Border = new Border();
            Font = new FontInfo();
            this.Alignment = Alignment.TopLeft;
            Docking = DockType.Top;
        }

        public Title(string xml)
            : this(xml, null)
        {
        }

        /// <summary>
        /// Defaults are set by this() first, so the XML only overrides what it carries. A null
        /// context is replaced by a FromXml context bound to the parsed document.
        /// </summary>
        public Title(string xml, GraphXmlSerializationContext context)
            : this()
        {
            XmlDocument document = new XmlDocument();
            document.Load(new StringReader(xml));
            FromXml(document.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, document, true, false));
        }

        [LocalizedCategory("Category_Title_TextItem")]
        [LocalizedDescription("Description_Title_Text")]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                // There is no equality check, so assigning the same text still sends a change
                // notification.
                text = value;
                NotifyOnAnyPropertyChange(value);
            }
        }

        [LocalizedCategory("Category_Title_TextItem")]
        [LocalizedDescription("Description_Title_Backdrop")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(typeof(Backdrop), "(Default)")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Backdrop Backdrop
        {
            get
            {
                return backdrop;
            }
            set
            {
                // A null assignment is replaced by a new default Backdrop, which keeps the getter
                // from ever returning null. Reassigning the current instance returns early without
                // a notification.
                Backdrop newValue = value;
                if (newValue == null)
                {
                    newValue = new Backdrop();
                }
                if (ReferenceEquals(backdrop, newValue))
                {
                    return;
                }
                backdrop = newValue;
                NotifyOnAnyPropertyChange(newValue);
            }
        }

        [LocalizedCategory("Category_Title_TextItem")]
        [LocalizedDescription("Description_Title_Visible")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Visible
        {
            get
            {
                return visible;
            }
            set
            {
                // Repeating the current value is ignored, so only real changes notify.
                if (visible == value)
                {
                    return;
                }
                visible = value;
                NotifyOnAnyPropertyChange(value);
            }
        }

        [LocalizedCategory("Category_Layout")]
        [LocalizedDescription("Description_Title_Docking")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(typeof(DockType), "Top")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DockType Docking
        {
            get
            {
                return docking;
            }
            set
            {
                if (docking == value)
                {
                    return;
                }
                docking = value;
                NotifyOnAnyPropertyChange(value);
            }
        }

        [LocalizedCategory("Category_Layout")]
        [LocalizedDescription("Description_Title_DockArea")]
        [RefreshProperties(RefreshProperties.All)]
        public ChartArea DockArea
        {
            get
            {
                return dockArea;
            }
            set
            {
                // The flag is set before the equality check, so even a no-op assignment marks the
                // area as chosen by the caller.
                dockAreaSetExplicitly = true;
                if (ReferenceEquals(dockArea, value))
                {
                    return;
                }
                dockArea = value;
                NotifyOnAnyPropertyChange(value);
            }
        }

        [LocalizedCategory("Category_Title_TextItem")]
        [LocalizedDescription("Description_Title_Border")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(typeof(Border), "(Default)")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Border Border
        {
            get
            {
                return border;
            }
            set
            {
                // The same null-to-default and same-reference rules as Backdrop apply. A change
                // made inside the existing Border object does not pass through this setter.
                Border newValue = value;
                if (newValue == null)
                {
                    newValue = new Border();
                }
                if (ReferenceEquals(border, newValue))
                {
                    return;
                }
                border = newValue;
                NotifyOnAnyPropertyChange(newValue);
            }
        }

        [LocalizedCategory("Category_Title_TextItem")]
        [LocalizedDescription("Description_Title_Font")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(typeof(FontInfo), "(Default)")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FontInfo Font
        {
            get
            {
                return font;
            }
            set
            {
                // A null font becomes a new default FontInfo, and reassigning the current instance
                // sends no notification.
                FontInfo newValue = value;
                if (newValue == null)
                {
                    newValue = new FontInfo();
                }
                if (ReferenceEquals(font, newValue))
                {
                    return;
                }
                font = newValue;
                NotifyOnAnyPropertyChange(newValue);
            }
        }

        [LocalizedCategory("Category_Title_TextItem")]
        [LocalizedDescription("Description_Title_Alignment")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(typeof(Alignment), "TopLeft")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Alignment Alignment
        {
            get
            {
                return alignment;
            }
            set
            {
                // Values outside the enum's defined members, such as an arbitrary numeric cast,
                // are rejected before anything is stored.
                if (!Enum.IsDefined(typeof(Alignment), value))
                {
                    throw new InvalidEnumArgumentException(StringTable.GetString(36627), (int)value, typeof(Alignment));
                }
                if (alignment == value)
                {
                    return;
                }
                alignment = value;
                NotifyOnAnyPropertyChange(value);
            }
        }

        [LocalizedDescription("Description_Title_Name")]
        [DefaultValue(null)]
        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                // The old name is kept so that a rejected rename can be undone. If the new name
                // breaks a rule, the catch block restores it and rethrows, and no notification is
                // sent. For example, with titles "A" and "B" in one collection, renaming "B" to
                // "A" fails ValidateUniqueNames and the title stays "B".
                string previousName = base.Name;
                try
                {
                    base.Name = value;
                    if (Parent != null)
                    {
                        foreach (IGraphItem item in ParentItems)
                        {
                            TitlesCollection titles = item as TitlesCollection;
                            if (titles != null)
                            {
                                // Blank or whitespace-only names are rejected only while the title
                                // sits in a TitlesCollection. A detached title may have a null
                                // name.
                                if (base.Name == null || base.Name.Trim().Length == 0)
                                {
                                    throw new ArgumentException(string.Format(strings.LocalizedText333, StringTable.GetString(36633)), StringTable.GetString(36633));
                                }
                                titles.ValidateUniqueNames();
                            }
                        }
                    }
                }
                catch (ArgumentException)
                {
                    base.Name = previousName;
                    throw;
                }
                NotifyOnAnyPropertyChange(value);
            }
        }

        [Browsable(false)]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ICustomBorderDrawer CustomBorderDrawer
        {
            get
            {
                return customBorderDrawer;
            }
            set
            {
                ((IGraphItem)this).IsDirty = true;
                // The title is marked dirty before the drawer is stored, with no equality check,
                // so any assignment forces the next DrawCore to rebuild.
                customBorderDrawer = value;
            }
        }

        internal override ElementBase DrawCore(int seed)
        {
            // A seed of 0 reuses whatever is cached. For example, after drawing with seed 5, seed
            // 7 rebuilds, then seed 0 returns the seed-7 annotation, and seed 7 again also reuses
            // it.
            if (((IGraphItem)this).IsDirty || renderData == null || (seed != 0 && seed != renderedSeed))
            {
                renderData = new TextAnnotation();
                FillRenderData(renderData, seed);
                ((IGraphItem)this).IsDirty = false;
                renderedSeed = seed;
            }
            // Anti-aliasing is applied on every call, including when the cached annotation is
            // returned.
            ApplyAntiAliasMode(renderData);
            return renderData;
        }

        internal void FillRenderData(TextAnnotation annotation, int seed)
        {
            // Every piece is rebuilt from the current properties and passed the same seed.
            annotation.Background = (BackdropElement)Backdrop.Draw(seed);
            annotation.Layout = this.Border.GetSnapshot(seed);
            annotation.Style = Font.GetSnapshot(seed);
            annotation.Text = Text;
            annotation.IsVisible = Visible;
            // The cast maps by underlying number, so the two Alignment enums must keep matching
            // values.
            annotation.Alignment = (GrapeCity.QuaveRen.Chart.Core.Objects.Alignment)this.Alignment;
            // A mouse handler is attached only when mouse handling is needed, so annotations for
            // passive titles carry none.
            if (((IMouseEnabled)this).NeedMouseHandling())
            {
                ((MouseAwareElement)annotation).MouseHandler = this;
            }
            if (CustomBorderDrawer != null)
            {
                // The annotation is new on each rebuild, so a Host is present only while a custom
                // drawer is set.
                annotation.Host = new CustomBorderDrawerAdapter(CustomBorderDrawer);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        DockType IDockable.Docking
        {
            get
            {
                return docking;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        ChartArea IDockable.DockArea
        {
            get
            {
                return dockArea;
            }
        }
    }
}
