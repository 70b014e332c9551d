using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Xml;
using GrapeCity.QuaveRen.Chart.Core.Objects.Annotations;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Collections;
using GrapeCity.QuaveRen.Chart.InternalC;
using GrapeCity.Win.Gear;
using GrapeCity.Win.Gear.UITypeEditors;
using GrapeCity.Win.Gear.UITypeEditors.Scales;
using Point2d = GrapeCity.QuaveRen.Chart.Graphics.Point2d;
using GrapeCity.QuaveRen.Design.ArDesigner.Designers;
namespace GrapeCity.QuaveRen.Chart.Annotations
{
	/// <summary>
	/// Text bar annotation. This class encapsulates the functionality of drawing text string on chart plot area
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(AnnoTextTypeConverter))]
	[DesignerSerializer("GrapeCity.QuaveRen.Design.ArDesigner.Designers.NodeSerializer, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
	public sealed class AnnotationTextBar: Annotation
	{
		#region Fields

		/// <summary>
		/// The anchor placement of bar
		/// </summary>
		private AnchorPlacementType anchorPlacement;

		/// <summary>
		/// The backdrop.
		/// </summary>
		private Backdrop backdrop;

		/// <summary>
		/// The line.
		/// </summary>
		private Line line;

		/// <summary>
		/// The anchor point.
		/// </summary>
		private Point2d anchorPoint;

		/// <summary>
		/// The width.
		/// </summary>
		private float width;

		/// <summary>
		/// The height.
		/// </summary>
		private float height;

		/// <summary>
		/// The rotation angle
		/// </summary>
		private float rotationAngle;

        /// <summary>
        /// The text font.
        /// </summary>
        private FontInfo font;

		/// <summary>
		/// The anchor text.
		/// </summary>
		private string text;

        [NonSerialized]
		private GrapeCity.QuaveRen.Chart.Core.Objects.Annotations.AnnotationTextBar coreAnnoTextBar;
        [NonSerialized]
		private int curGeneration;

        #endregion

        #region Copy constructor/clone

        /// <summary>
        /// copy constructor
        /// </summary>
        /// <returns>deep copy</returns>
        public override object Clone()
        {
            // base.Clone gives the copy first; the reference-type members below are then replaced
            // so the copy shares no Backdrop, Line, point or font with this instance.
            AnnotationTextBar atb = (AnnotationTextBar)base.Clone();
			// Assigning through the property setters, not the fields, makes each cloned part
			// attach to the copy as its parent instead of to this instance.
			atb.Backdrop = (Backdrop)backdrop.Clone();
			atb.Line = (Line)line.Clone();
			atb.AnchorPoint = (Point2d)anchorPoint.Clone();
			atb.Font = (FontInfo)font.Clone();
			// Strings are immutable, so sharing the text is enough; a null text stays null.
			atb.Text = text != null ? (string)text.Clone() : null;

			// The cached core object belongs to this instance, so the copy drops it. Generation 0
			// with no cache makes the copy build its own on first use.
			atb.coreAnnoTextBar = null;
			atb.curGeneration = 0;
            return atb;
        }

        #endregion Copy constructor/clone

        #region Public properties

        /// <summary>
        /// Gets or sets the AnchorPlacementType for text bar.
        /// </summary>
        /// <value>The text bar AnchorPlacement.</value>
        [Category("Position")]
        [DefaultValue(typeof(AnchorPlacementType), "TopLeft")]
        public AnchorPlacementType AnchorPlacement
        {
            // Value-only settings like this one mark the item dirty so the next ToCoreObject
            // rebuilds. Object-valued settings attach themselves as children instead.
            get { return anchorPlacement; }
            set
            {
                anchorPlacement = value;
                ((IGraphItem)this).IsDirty = true;
            }
        }

		/// <summary>
		/// Gets or sets the backdrop for text bar.
		/// </summary>
		/// <value>The text bar Backdrop.</value>
		[Category("Style")]
		[DefaultValue(typeof(Backdrop), "(Default)")]
		public Backdrop Backdrop
		{
			get { return backdrop; }
			set
			{
				// The value must not be null, since AttachParent is called on it right after.
				backdrop = value;
				((IGraphItem)value).AttachParent(this);
			}
		}

		/// <summary>
		/// Gets or sets the line of the text bar.
		/// </summary>
		/// <value>The text bar Line.</value>
		[Category("Style")]
		[DefaultValue(typeof(Line), "(Default)")]
		public Line Line
		{
			get { return line; }
			set
			{
				// The value must not be null, since AttachParent is called on it right after.
				line = value;
				((IGraphItem)value).AttachParent(this);
			}
		}
		/// <summary>
		/// Gets or sets the anchor point of the text bar.
		/// </summary>
		/// <value>The anchorPoint of the text bar.</value>
		[Category("Position")]
		public Point2d AnchorPoint
		{
			get { return anchorPoint; }
			set
			{
				// The value must not be null, since AttachParent is called on it right after.
				anchorPoint = value;
				((IGraphItem)value).AttachParent(this);
			}
		}

		/// <summary>
		/// Gets or sets the width.
		/// </summary>
		/// <value>The text bar Width.</value>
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
		/// Gets or sets the height.
		/// </summary>
		/// <value>The text bar Height.</value>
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

        /// <summary>
        /// Gets or sets the Text Rotation Angle.
        /// </summary>
        /// <value>The Text Rotation Angle.</value>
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
		/// Gets or sets the text font.
		/// </summary>
		/// <value>The text bar font.</value>
		[Category("Style")]
		[DefaultValue(typeof(FontInfo), "(Default)")]
		public FontInfo Font
		{
			get { return font; }
			set
			{
				// The value must not be null, since AttachParent is called on it right after.
				font = value;
				((IGraphItem)value).AttachParent(this);
			}
		}

		/// <summary>
		/// Gets or sets the anchor text.
		/// </summary>
		/// <value>The text bar anchorText.</value>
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
        /// Gets or sets the name of the element.
        /// </summary>
        /// <value>The name of the element.</value>
        [DefaultValue(null)]
        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                // The old name is kept so any rejection below can restore it.
                string oldName = base.Name;
                try
                {
                    // The new name is stored before the checks because CheckValidity inspects the
                    // collections holding this item, and they read the current name.
                    base.Name = value;
                    // Null, empty and whitespace-only names are all rejected. For example "  "
                    // trims to length 0 and throws.
                    if (base.Name == null || base.Name.Trim().Length == 0)
                    {
                        throw new System.ArgumentException("Name can't be null or empty", "Name");
                    }
                    // Each owning AnnotationsCollection validates its contents with the new name
                    // in place. An ArgumentException from it rolls the name back the same way as
                    // an empty name.
                    foreach (IGraphItem parent in Parents)
                    {
                        AnnotationsCollection annos = parent as AnnotationsCollection;
                        if (annos != null)
                        {
                            annos.CheckValidity();
                        }
                    }
                }
                catch (ArgumentException e)
                {
                    // Rolls back so a rejected name never stays on the item.
                    base.Name = oldName;
                    throw e;
                }
                // Listeners are notified only after the name passed every check.
                NotifyOnAnyPropertyChange(value);
            }
        }

		#endregion

		#region Ctors

		/// <summary>
		/// Initializes a new instance of the <see cref="AnnotationTextBar"/> class.
		/// </summary>
		public AnnotationTextBar()
		{
			// Each default part is assigned through its setter so it is attached to this
			// annotation as parent.
			Backdrop = new Backdrop();
			Line = new Line();
			AnchorPoint = new Point2d();
			Font = new FontInfo();
		}

        /// <summary>
        /// Re-construct from XML
        /// </summary>
        /// <param name="xml">Instance of the XmlDocument to load component from</param>
        public AnnotationTextBar(string xml) : this(xml, null)
        { }

        /// <summary>
        /// Re-construct from XML, with given context
        /// </summary>
        /// <param name="xml">Instance of the XmlDocument to load component from</param>
        /// <param name="context">Context of the xml serialization</param>
        public AnnotationTextBar(string xml, GraphXmlSerializationContext context):this() 
        {
            // The parameterless constructor has already run, so every part has a default that
            // FromXml can overwrite.
            XmlDocument doc = new XmlDocument();
            doc.Load(new System.IO.StringReader(xml));

            // Without a context, a new one is created for reading from XML over this document.
            if (context == null)
                context = new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false);
            // Loading starts at the document's root element.
            FromXml(doc.DocumentElement, context);
        }
		#endregion Ctors

		#region IGraphicsObject Members

		internal override GrapeCity.QuaveRen.Chart.Core.Objects.CoreObject ToCoreObject(int generation)
		{
			// The core object is rebuilt when a setting changed, when none is cached, or when a
			// nonzero generation differs from the one it was built for. Generation 0 always reuses
			// a clean cache. For example, built at generation 3: a call with 3 or 0 reuses it, and
			// a call with 4 rebuilds.
			if (((IGraphItem)this).IsDirty || coreAnnoTextBar == null || (generation != 0 && generation != curGeneration	))
			{
				coreAnnoTextBar = new GrapeCity.QuaveRen.Chart.Core.Objects.Annotations.AnnotationTextBar();
				// The two AnchorPlacementType enums are cast by numeric value, so their members
				// must keep matching values.
				coreAnnoTextBar.AnchorPlacement = (GrapeCity.QuaveRen.Chart.Core.Objects.Annotations.AnchorPlacementType)AnchorPlacement;
				coreAnnoTextBar.AnchorPointX = AnchorPoint.X;
				coreAnnoTextBar.AnchorPointY = AnchorPoint.Y;
				coreAnnoTextBar.Backdrop = (GrapeCity.QuaveRen.Chart.Core.Objects.Backdrop)Backdrop.GetCoreObject(generation);
				// The Line object itself is handed over, not a copy built from it.
				coreAnnoTextBar.BorderLine = Line;
				coreAnnoTextBar.Font = Font.getCoreFont(generation);
				coreAnnoTextBar.Height = Height;
                coreAnnoTextBar.RotationAngle = RotationAngle;
				coreAnnoTextBar.Text = Text;
				coreAnnoTextBar.Width = Width;
                // The mouse handler is set only when mouse handling is needed. Otherwise the new
                // core object leaves it unset.
                if (((IMouseEnabled)this).NeedMouseHandling())
                {
                    coreAnnoTextBar.ControlMouseHandler = this;
                }
				((IGraphItem)this).IsDirty = false;
                // The dirty flag is cleared and the generation recorded only after every value is
                // copied.
                curGeneration = generation;
			}
            // Antialiasing settings are applied on every call, including when the cached object is
            // reused.
            ApplyAASettingsToCoreObject(coreAnnoTextBar);
			return coreAnnoTextBar;
		}

		#endregion

        #region Overrides

		/// <summary>
		/// Gets the annotation class.
		/// </summary>
		/// <value>The annotation class.</value>
        [Browsable(false)]
        [GraphXmlNonSerializable]
        public override string AnnotationClass
        {
            get { return "Text bar";}
        }

        #endregion // Overrides

	}
}
