/*
 * Describes a chart title: its text, font, border, backdrop, alignment, visibility and where it
 * docks. Setters report changes through NotifyOnAnyPropertyChange, most of them only when the
 * value differs, and the object-valued setters replace null with a new default instance. The Xml
 * property and the string constructors round-trip a title through a GraphXmlSerializationContext.
 * ToCoreObject copies the settings into a Core.Objects.Title through fillTitleProperties and
 * reuses that result until the title is dirty or a different non-zero generation is asked for. The
 * Name setter checks the new name against any TitlesCollection that holds the title.
 */
using System.Diagnostics.CodeAnalysis;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Globalization;
using GrapeCity.QuaveRen.Chart.Styling;
using System;
using System.IO;
using System.Xml;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
namespace GrapeCity.QuaveRen.Chart
{
    /// <summary>
    /// Chart title.
    /// </summary>
    [        
        Serializable,
        // designer for supporting object model designing in the PG
        TypeConverter(typeof(GrapeCity.QuaveRen.Chart.InternalC.TitleTypeConverter)), 
        DesignerSerializer("GrapeCity.QuaveRen.Design.ArDesigner.Designers.NodeSerializer, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design") 
	]
	
	public sealed class Title : MouseEnabledComponent, IDockable
	{
        #region Constructors

        /// <summary>
        /// Backdrop, Border and Font are replaced with their Clone results, so the copy does not
        /// point at the original's objects. The custom border drawer is dropped, and its setter
        /// also marks the copy dirty. The core cache is reset, so the copy builds its own core
        /// title.
        /// </summary>
        public override object Clone()
        {
            Title t = (Title)(base.Clone());

            t.Backdrop = (GrapeCity.QuaveRen.Chart.Graphics.Backdrop)(Backdrop.Clone());
            t.Border = (Border)(this.Border.Clone());
            t.Font = (FontInfo)(this.Font.Clone());
         
            t.CustomBorderDrawer = null;
            t.coreTitle = null;
            t.curGeneration = 0;
            return t;
        }

        /// <summary>
        /// Uses the text in quotes when Name is null or empty. The format string uses only argument
        /// 1, so the type name is ignored. A title with Text Sales and no name shows as "Sales"
        /// with the quotes, and a null Text gives just two quote marks.
        /// </summary>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(Name)) 
            {
                return Name;
            }

            return string.Format("\"{1}\"", this.GetType().Name, Text);
        }

		#endregion
		
		#region Public properties
       [GraphXmlNonSerializable]
        [Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string Xml
        {
            get
            {
                XmlDocument doc = new XmlDocument();

                // The root element is named after the full type name,
                // GrapeCity.QuaveRen.Chart.Title, and DockArea and Name are passed in the string
                // array given to ToXml. The result is the inner XML of a new document that holds
                // only this element.
                XmlNode titleNode = ToXml(this.GetType().Namespace + "." + this.GetType().Name,
                    new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.ToXml, doc, true, false),
                    new string[] { "DockArea", "Name" });
                doc.AppendChild(titleNode);
                return doc.InnerXml;
            }
            set
            {
                XmlDocument doc = new XmlDocument();
                // The setter applies the parsed XML onto this instance instead of creating a new
                // title, so properties that the XML leaves out keep their current values.
                doc.Load(new StringReader(value));
                // Only the root element is read; a leading XML declaration or comment is
                // skipped.
                this.FromXml(doc.DocumentElement, new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false));
            }
        }


		/// <summary>
        /// Initializes a new instance of the <see cref="GrapeCity.QuaveRen.Chart.Title"/> class.
		/// </summary>
		public Title()
		{
            // Each default is assigned through its property, so the object-valued fields start as
            // new instances and the change notifications run. Text and DockArea stay null, and
            // dockAreaSetExplicitly stays false.
            this.Backdrop = new GrapeCity.QuaveRen.Chart.Graphics.Backdrop();            
			Visible = true;
            this.Border = new GrapeCity.QuaveRen.Chart.Border();            
            Font = new FontInfo();
			Alignment = Alignment.TopLeft;            
            Docking = DockType.Top;
		}

        /// <summary>
        /// Creates a new Title object based on the XML-serialized Title defined by xml.
        /// </summary>
        /// <param name="xml">The XML-serialized Title</param>
        public Title(string xml) : this(xml,null)
        {
        }
		
        /// <summary>
        /// Creates a new Title object based on the XML-serialized Title object defined by xml and 
        /// descrialized with the specified context.
        /// </summary>
        /// <param name="xml">the XML-serialized Title object</param>
        /// <param name="context">the serialization context</param>
        public Title(string xml,GraphXmlSerializationContext context) : this()
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(new StringReader(xml));
            // The parameterless constructor runs first, so properties that the XML leaves out keep
            // their defaults. When no context is supplied, a FromXml context over the loaded
            // document is made.
            this.FromXml(doc.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false));
        }
        

        private string text;
        private bool visible;

        private Border border;
        private GrapeCity.QuaveRen.Chart.Graphics.Backdrop backdrop;
        private FontInfo font;
        /// <summary>
        /// Not kept by serialization, so a deserialized title has no dock area until one is
        /// assigned again.
        /// </summary>
        [ NonSerialized]
        private ChartArea dockArea;
        private DockType docking;
        /// <summary>
        /// Also excluded from serialization; Clone clears it on the copy as well.
        /// </summary>
        [NonSerialized]
        private ICustomBorderDrawer customBorderDrawer;
		/// <summary>
		/// Raised by every assignment to DockArea, including null or the area already set, which
		/// lets other code tell a chosen area from one that was never touched.
		/// </summary>
		internal bool dockAreaSetExplicitly;

        private Alignment alignment;
		
        /// <summary>
        /// Gets or sets the chart title text.
        /// </summary>
        [ DefaultValue(null), 
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		SRDescription("Title_Text"),
		 SRCategory("Title_TextItem")]
		
		public string Text 
		{
			get
			{
				return text;
			}
			set
			{
			    // Unlike the other setters, this one notifies on every assignment, even when the
			    // text is unchanged.
			    text = value;     
                NotifyOnAnyPropertyChange(value);                
			}
		}
			
       
        /// <summary>
        /// Gets or sets the text box background.
        /// </summary>
        [ SRDescription("Title_Backdrop"),
             DefaultValue(typeof(GrapeCity.QuaveRen.Chart.Graphics.Backdrop), "(Default)"),
             DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
             RefreshProperties(RefreshProperties.All),
		 SRCategory("Title_TextItem")]
        public GrapeCity.QuaveRen.Chart.Graphics.Backdrop Backdrop 
		{
			get
			{
				return backdrop;
			}
			set
			{
			    GrapeCity.QuaveRen.Chart.Graphics.Backdrop b = value;
                // Null is replaced with a new default Backdrop, so the getter does not return null
                // after construction. A different instance triggers a notification, while
                // assigning the current one does nothing.
                if (b == null) 
                {
                    b = new GrapeCity.QuaveRen.Chart.Graphics.Backdrop();
                }

                if (backdrop != b)
                {
                    backdrop = b;
                    NotifyOnAnyPropertyChange(b);
                }
			}
		}
        
		/// <summary>
		/// Gets or sets the title visiblity.
		/// </summary>
		[ DefaultValue(true),
		RefreshProperties(RefreshProperties.All),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		SRDescription("Title_Visible"),
		 SRCategory("Title_TextItem")]
		public bool Visible 
		{
			get
			{
				return visible;
			}
			set
			{
				if(visible != value)
				{
					visible = value;
                    NotifyOnAnyPropertyChange(value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the chart area docking.
		/// </summary>
		[ DefaultValue(DockType.Top),
		RefreshProperties(RefreshProperties.All),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		SRDescription("Title_Docking"),
		 SRCategory("Layout")]
		public DockType Docking 
		{
			get
			{
				return docking;
			}
			set
			{
				if(docking != value)
				{
					docking = value;
                    NotifyOnAnyPropertyChange(value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the chart area to dock to.
		/// </summary>
		[ SRDescription("Title_DockArea"),
		RefreshProperties(RefreshProperties.All),
		  SRCategory("Layout")]
		public ChartArea DockArea 
		{
			get
			{
				return dockArea;
			}
			set
			{
				// The flag is raised before the comparison, so assigning the current area still
				// records that the area was chosen explicitly.
				dockAreaSetExplicitly = true;
				if(dockArea != value)
				{
					dockArea = value;
                    NotifyOnAnyPropertyChange(value);
				}
			}
		}
				
        /// <summary>
        /// Gets or sets the title border style.
        /// </summary>
        [  DefaultValue(typeof(GrapeCity.QuaveRen.Chart.Border), "(Default)"), 
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        RefreshProperties(RefreshProperties.All),
		SRCategory("Title_TextItem"),
		SRDescription("Title_Border")]
        public GrapeCity.QuaveRen.Chart.Border Border 
        {
            get
            {
                return border;
            }
            set
            {
                Border newBorder = value;
                // As with Backdrop, null is swapped for a new Border, and only a different
                // instance triggers a notification.
                if (newBorder == null) {
                    newBorder = new Border();
                }

                if (border != newBorder)
                {
                    border = newBorder;
                    NotifyOnAnyPropertyChange(newBorder);
                }
            }
        }

		/// <summary>
		/// Gets or sets the text font.
		/// </summary>
		[ DefaultValue(typeof(FontInfo), "(Default)"), 
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		RefreshProperties(RefreshProperties.All),
		SRCategory("Title_TextItem"),
		SRDescription("Title_Font")]
		public FontInfo Font 
		{
			get
			{
				return font;
			}
			set
			{
				FontInfo newFont = value;
                // Null becomes a new FontInfo, so rendering can always ask the font for its core
                // object.
                if (newFont == null) {
                    newFont = new FontInfo();
                }

                if (font != newFont)
                {
                    font = newFont;
                    NotifyOnAnyPropertyChange(newFont);
                }
			}
		}
		
		/// <summary>
		/// Gets or sets the text alignment of this title.
		/// </summary>
		[ DefaultValue(Alignment.TopLeft), 
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		RefreshProperties(RefreshProperties.All),
		SRCategory("Title_TextItem"),
		SRDescription("Title_Alignment")]
		public Alignment Alignment 
		{
			get
			{
				return alignment;
			}
			set
			{
				// Rejects values that aren't named members of Alignment, such as an arbitrary
				// integer cast to the enum. The check runs before any state changes.
				if (!Enum.IsDefined(typeof(Alignment), value)) 
				{
					throw new System.ComponentModel.InvalidEnumArgumentException("Alignment", (int)value, typeof(Alignment));
				}

				if(alignment != value)
				{
					alignment = value;
                    NotifyOnAnyPropertyChange(value);
				}
			}
		}
        
		[DefaultValue(null),SRDescription("Title_Name")]
        public override string Name 
        {
            get
            {
                return base.Name;
            }
            set
            {
                // The previous name is saved first. An ArgumentException from the base setter, the
                // empty-name check or the collection's CheckValidity then restores it before
                // rethrowing. Other exception types are not caught and are not rolled back here.
                string tmpName = base.Name;
                try
                {                                 
                    //avoid nameless components adding to collection
                    base.Name = value; // throw                   
                    // The checks below run only when the title has a parent. Each TitlesCollection
                    // among its Parents must accept the new name, so the empty-name rule here
                    // applies only to titles held in such a collection.
                    if (this.Parent != null)
                    {
                        foreach (IGraphItem parent in Parents)
                        {
                            TitlesCollection tc = parent as TitlesCollection;
                            if (tc != null)
                            {
                                // Names that are only whitespace count as empty, so a name of
                                // three spaces is rejected here just like null.
                                if (this.Name == null || this.Name.Trim().Length == 0)
                                {
                                    throw new ArgumentException(
                                        SR.GetString("Exception_Argument_NotNullString", "Name"),
                                        "Name");
                                }								
							
                                tc.CheckValidity(); // throw
                            }           
                        }	
                    }
                }
                catch (ArgumentException argEx)
                {
                    base.Name = tmpName;
                    throw argEx;
                }

                // Runs only after every check has passed, so a rejected name raises no
                // notification.
                NotifyOnAnyPropertyChange(value); // this will set the IsDirty flag
            }
        }
        
		/// <summary>
		/// Gets or sets custom border drawer for advanced users
		/// </summary>
		[DefaultValue(null)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public ICustomBorderDrawer CustomBorderDrawer
		{
			get
            {
				return customBorderDrawer;
			}
			set
			{
				((IGraphItem)this).IsDirty = true;
				// The title is marked dirty on every assignment and without
				// NotifyOnAnyPropertyChange. That dirty flag is one of the conditions ToCoreObject
				// checks before it rebuilds.
				customBorderDrawer = value;
			}
		}

		#endregion
        
        #region Core overrides
        /// <summary>
        /// Cache of the last core title together with the generation it was built for. Neither
        /// field survives serialization.
        /// </summary>
        [ NonSerialized]
        internal Core.Objects.Title coreTitle;
        [NonSerialized]
        private int curGeneration;

        /// <summary>
        /// Rebuilds when the title is dirty, when nothing is cached yet, or when a non-zero
        /// generation differs from curGeneration. For example, with a cache built at generation 2
        /// and no changes, a call with 2 or 0 reuses it, while a call with 5 rebuilds it and
        /// records 5.
        /// </summary>
        internal override GrapeCity.QuaveRen.Chart.Core.Objects.CoreObject ToCoreObject(int generation)
		{           
            // verify if the title is dirty or if it never was
            // converted into its core equivalent
            if (((IGraphItem)this).IsDirty || coreTitle == null  
             || (generation != 0 && generation != this.curGeneration))
             {
                coreTitle = new GrapeCity.QuaveRen.Chart.Core.Objects.Title();
                                    
                fillTitleProperties(coreTitle, generation);
				
                // the dirty flag is cleared, dirty flags from
                // properties are still set!
                ((IGraphItem)this).IsDirty = false;
                this.curGeneration = generation;
            }
            // update IMouseEnabled properties
            ApplyAASettingsToCoreObject(coreTitle);
            // The mouse settings were reapplied just above on every call, so even a reused core
            // title reflects the current IMouseEnabled state.
            return coreTitle;
        }

        internal void fillTitleProperties(Core.Objects.Title coreTitle, int generation)
        {
            // Backdrop, border and font each supply their own core object for the same generation
            // that was passed in.
            coreTitle.Backdrop = (GrapeCity.QuaveRen.Chart.Core.Objects.Backdrop)(this.Backdrop.GetCoreObject(generation));
            coreTitle.Border = this.Border.getCoreBorder(generation);
            coreTitle.Font = this.Font.getCoreFont(generation);
            coreTitle.Text = this.Text;
            coreTitle.Visible = this.Visible;
            // The cast keeps the underlying numeric value, so both Alignment enums must give
            // matching members the same values.
            coreTitle.Alignment = (GrapeCity.QuaveRen.Chart.Core.Objects.Alignment)this.Alignment;
			// The title is attached as mouse handler only when NeedMouseHandling asks for it.
			// Otherwise the new core title keeps whatever handler its constructor set.
			if (((IMouseEnabled)this).NeedMouseHandling())
				coreTitle.ControlMouseHandler = (IControlMouseHandler)this;
			// A user drawer is wrapped in CustomBorderDrawBridge. When none is set, the core
			// title's drawer is left untouched.
			if (this.CustomBorderDrawer != null)
				coreTitle.CustomBorderDrawer = new CustomBorderDrawBridge(CustomBorderDrawer);
        }

		#endregion
		#region IDockable Members
		
		/// <summary>
		/// Read-only views used for docking. They return the fields directly, so reading them
		/// raises no notification and does not touch dockAreaSetExplicitly.
		/// </summary>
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

		#endregion

	}
}
