using GrapeCity.QuaveRen.Chart.Graphics;
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.IO;
using System.Xml;

namespace GrapeCity.QuaveRen.Chart.Annotations
{
    /// <summary>
    /// Adds a text bar to a chart.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Rendering.AnnotationTextBarConverter))]
    [DesignerSerializer("GrapeCity.QuaveRen.Chart.Win.Serialization.NodeSerializer, GrapeCity.QuaveRen.Chart.Win, Version=15.0.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
    public sealed class AnnotationTextBar : Annotation
    {
        AnchorPlacementType anchorPlacement;
        Backdrop backdrop;
        Line line;
        Point2d anchorPoint;
        float width;
        float height;
        float rotationAngle;
        FontInfo font;
        string text;

        [NonSerialized]
        private Rendering.TextLabelShape renderShape;

        [NonSerialized]
        private int renderToken;

        public override object Clone()
        {
            // The base clone is shallow, so each style and position object is cloned here to keep
            // the copy from sharing and re-parenting the original's objects.
            var copy = (AnnotationTextBar)base.Clone();
            // The new owner is set through the property setters, which attach each cloned part to
            // the copy.
            copy.Backdrop = (Graphics.Backdrop)backdrop.Clone();
            copy.Line = (Graphics.Line)line.Clone();
            copy.AnchorPoint = (Graphics.Point2d)anchorPoint.Clone();
            copy.Font = (FontInfo)font.Clone();
            copy.Text = text;
            // Reset the render cache so the copy builds its own shape on first render instead of
            // reusing the original's.
            copy.renderShape = null;
            copy.renderToken = 0;
            return copy;
        }

        [Category("Position")]
        [DefaultValue(typeof(AnchorPlacementType), "TopLeft")]
        public AnchorPlacementType AnchorPlacement
        {
            get { return anchorPlacement; }
            set
            {
                anchorPlacement = value;
                ((IGraphItem)this).IsDirty = true;
            }
        }

        /// <summary>
        /// A backdrop (everything you see except text) for the annotation 
        /// text bar.
        /// </summary>
        [Category("Style")]
        [DefaultValue(typeof(Backdrop), "(Default)")]
        public Backdrop Backdrop
        {
            get { return backdrop; }
            set
            {
                backdrop = value;
                ((IGraphItem)value).AttachParent(this);
            }
        }

        /// <summary>
        /// A line for annotation text bar.
        /// </summary>
        [Category("Style")]
        [DefaultValue(typeof(Line), "(Default)")]
        public Line Line
        {
            get { return line; }
            set
            {
                line = value;
                ((IGraphItem)value).AttachParent(this);
            }
        }

        /// <summary>
        /// The anchor point for the annotation text bar
        /// </summary>
        [Category("Position")]
        public Point2d AnchorPoint
        {
            get { return anchorPoint; }
            set
            {
                anchorPoint = value;
                ((IGraphItem)value).AttachParent(this);
            }
        }

        /// <summary>
        /// The width for the annotation text bar.
        /// </summary>
        [Category("Position")]
        public float Width
        {
            get { return width; }
            set
            {
                width = value;
                ((IGraphItem)this).IsDirty = true;
            }
        }

        /// <summary>
        /// The height for the annotation text bar.
        /// </summary>
        [Category("Position")]
        public float Height
        {
            get { return height; }
            set
            {
                height = value;
                ((IGraphItem)this).IsDirty = true;
            }
        }

        [Category("Position")]
        [DefaultValue(0f)]
        public float RotationAngle
        {
            get { return rotationAngle; }
            set
            {
                rotationAngle = value;
                ((IGraphItem)this).IsDirty = true;
            }
        }

        /// <summary>
        /// The font for this annotation text bar.
        /// </summary>
        [Category("Style")]
        [DefaultValue(typeof(FontInfo), "(Default)")]
        public FontInfo Font
        {
            get { return font; }
            set
            {
                font = value;
                ((IGraphItem)value).AttachParent(this);
            }
        }

        /// <summary>
        /// The display text for the annotation text bar.
        /// It can be emtry - no text will be visibale.
        /// </summary>
        [DefaultValue(null)]
        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                ((IGraphItem)this).IsDirty = true;
            }
        }

        /// <summary>
        /// If you specify an explicit referrer Name, you can then reference 
        /// that object by its Name within the collection of the Chart's 
        /// Annotations property.
        /// </summary>
        [DefaultValue(null)]
        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                var old = base.Name;
                try
                {
                    base.Name = value;
                    // Null, empty or whitespace-only names are rejected, so every annotation keeps
                    // a usable name.
                    if (Name == null || Name.Trim().Length == 0)
                        throw new ArgumentException(Rendering.StringTable.GetString(52825), Rendering.StringTable.GetString(52853));

                    // The name is checked only against parent annotation collections; other kinds
                    // of parent are skipped.
                    foreach (IGraphItem graphItem in this.ParentItems)
                    {
                        // There can be any elements in the collection 'this->items'
                        var annotationsCollection = graphItem as AnnotationsCollection;
                        annotationsCollection?.ValidateUniqueNames();
                    }
                }
                catch (ArgumentException e)
                {
                    // Can't do much - revert to the old name and re-throw
                    base.Name = old;
                    throw e;
                }
                // Listeners are notified only after the name has passed every check; a rejected
                // name restores the previous value and notifies nobody.
                this.NotifyOnAnyPropertyChange(value);
            }
        }

        /// <summary>
        /// Create a new instance.
        /// </summary>
        public AnnotationTextBar()
        {
            // Assigning through the properties rather than the fields attaches each sub-object to
            // this annotation as its parent.
            Backdrop = new Backdrop();
            Line = new Line();
            AnchorPoint = new Point2d();
            Font = new FontInfo();
        }

        public AnnotationTextBar(string xml) : this(xml, null) { }

        public AnnotationTextBar(string xml, GraphXmlSerializationContext context)
            : this()
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(new StringReader(xml));
            // Without a caller context, a new FromXml context is built over this document. Parsing
            // starts at the document's root element.
            this.FromXml(doc.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false));
        }

        internal override Rendering.ElementBase DrawCore(int token)
        {
            // The cached shape is rebuilt when a property changed, when none exists yet, or when a
            // nonzero token differs from the one it was built with. Token 0 always reuses an
            // existing clean shape.
            if (((IGraphItem)this).IsDirty || this.renderShape == null || (token != 0 && token != this.renderToken))
            {
                this.renderShape = new Rendering.TextLabelShape();
                this.renderShape.Placement = (Core.Objects.Annotations.AnchorPlacementType)AnchorPlacement;
                this.renderShape.X = AnchorPoint.X;
                this.renderShape.Y = AnchorPoint.Y;
                // Backdrop and font go in as snapshots for this token. The outline is the live
                // Line object itself.
                this.renderShape.Backdrop = (Rendering.BackdropElement)Backdrop.Draw(token);
                this.renderShape.Outline = Line;
                this.renderShape.Style = Font.GetSnapshot(token);
                this.renderShape.Height = Height;
                this.renderShape.Angle = RotationAngle;
                this.renderShape.Text = Text;
                this.renderShape.Width = Width;

                // The mouse handler is set only when it is needed. A rebuilt shape without one has
                // no handler.
                if (((IMouseEnabled)this).NeedMouseHandling())
                    this.renderShape.MouseHandler = this;

                ((IGraphItem)this).IsDirty = false;
                // Recording the token lets a later call with the same token reuse this shape.
                this.renderToken = token;
            }
            // Anti-aliasing is applied on every call, including when the cached shape is reused.
            this.ApplyAntiAliasMode(this.renderShape);
            return this.renderShape;
        }

        [Browsable(false)]
        [GraphXmlNonSerializable]
        public override string AnnotationClass
        {
            get { return Rendering.StringTable.GetString(52856); }
        }
    }
}
