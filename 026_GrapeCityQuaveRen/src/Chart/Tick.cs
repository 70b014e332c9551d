/*
 * Holds the settings for an axis tick mark and its grid line: the two line styles, the spacing
 * between ticks, the mark length and visibility. Property setters check their input, replace a
 * null line with a new Line, and call NotifyOnAnyPropertyChange only when the value differs.
 * getCoreTick copies the current settings into a Core.Objects.Tick and reuses it until the item is
 * marked dirty or a different non-zero generation is asked for. The nested Converter turns a style
 * name into a Tick and back, and gives designers an InstanceDescriptor for generating constructor
 * code.
 */
using System;
using System.Xml;
using System.IO;
using System.ComponentModel;
using System.Globalization;
using System.ComponentModel.Design.Serialization;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Styling;
using GrapeCity.QuaveRen.Chart.Globalization;
namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// Chart tick object.
	/// </summary>
	/// <remarks>
	/// Tick is a non bindable class.
	/// </remarks>
	[ // designer for supporting object model designing in the PG
	 TypeConverter(typeof(Tick.Converter)),
		Serializable,
	 System.ComponentModel.Editor(typeof(StyleEditor), typeof(System.Drawing.Design.UITypeEditor))]
        
	public sealed class Tick : Item
	{
	    #region Constants


        /// <summary>
        /// Inclusive bounds that the Length setter enforces: 0 and 20 are accepted, while 20.5 or
        /// -0.5 is rejected.
        /// </summary>
        private const float MIN_TICKLEN_VALUE = 0;
        private const float MAX_TICKLEN_VALUE = 20;

        #endregion


        #region Constructors        

        /// <summary>
        /// Line and GridLine are replaced with their Clone results through the setters, so the copy
        /// does not hold the original's Line references. The cached core tick and its generation
        /// are reset, so the copy builds its own core tick on first use.
        /// </summary>
        public override object Clone()
        {
            Tick t = (Tick)(base.Clone());
            t.Line = (GrapeCity.QuaveRen.Chart.Graphics.Line)(line.Clone());
            t.GridLine = (GrapeCity.QuaveRen.Chart.Graphics.Line)(gridLine.Clone());
            t.coreObj = null;
            t.curGeneration = 0;
            return t;
        }

        
        /// <summary>
        /// Defaults are two new lines, a step of 1.0, a length of 5.0 and visible, which match the
        /// DefaultValue attributes on the properties.
        /// </summary>
        public Tick()
			: this(new GrapeCity.QuaveRen.Chart.Graphics.Line(),
			new GrapeCity.QuaveRen.Chart.Graphics.Line(),
			1.0,
			5.0f,
			true)
		{
		}
		
		/// <summary>
		/// Unlike the parameterless constructor, this one uses a length of 3.0 rather than 5.0; the
		/// grid line and visibility come from the three-argument overload.
		/// </summary>
		public Tick(double step)
			: this(new GrapeCity.QuaveRen.Chart.Graphics.Line(), step, 3.0f)
		{
		}
		
		public Tick(GrapeCity.QuaveRen.Chart.Graphics.Line line, double step, float length)
			: this(line, new GrapeCity.QuaveRen.Chart.Graphics.Line(), step, length, true)
		{
		}
		
		public Tick(GrapeCity.QuaveRen.Chart.Graphics.Line line, GrapeCity.QuaveRen.Chart.Graphics.Line gridLine, 
			double step, float length, bool visible)
		{
			// Assigning through the setters applies their checks: a null line becomes a new Line,
			// and a negative step or a length outside 0 to 20 throws. The visible flag is written
			// to the field directly, so no change notification is raised for it.
			this.Line = line;
			this.GridLine = gridLine;
			this.Step = step;
			this.Length = length;
			this.visible = visible;
		}
		
		public Tick(string xml) : this(xml,null)
		{
		}
		
		public Tick(string xml, GraphXmlSerializationContext context) : this()
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(new StringReader(xml));
			// The parameterless constructor runs first, so any property that the XML leaves out
			// keeps its default. When no context is passed, a FromXml context over the loaded
			// document is created.
			this.FromXml(doc.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml,doc,true,false));
		}

		#endregion // Constructors
        
		#region Public properties
		/// <summary>
		/// Gets or sets the axis tick line style.
		/// </summary>
		[RefreshProperties(RefreshProperties.All),
		DefaultValue(typeof(GrapeCity.QuaveRen.Chart.Graphics.Line), "(Default)"),
		SRDescription("Tick_Line")]
		public GrapeCity.QuaveRen.Chart.Graphics.Line Line 
		{
			get
			{
				return line;
			}
			set
			{
				// Null is swapped for a new default Line, so after construction the getter does
				// not return null.
				GrapeCity.QuaveRen.Chart.Graphics.Line newLine = value==null?new GrapeCity.QuaveRen.Chart.Graphics.Line():value;
				
				if(line != newLine)
				{
					line = newLine;
					NotifyOnAnyPropertyChange(newLine);
				}
			}
		}

		/// <summary>
		/// Gets or sets the axis tick gridLine style.
		/// </summary>
		[RefreshProperties(RefreshProperties.All),
		DefaultValue(typeof(GrapeCity.QuaveRen.Chart.Graphics.Line), "(Default)"),
		SRDescription("Tick_GridLine")]
		public GrapeCity.QuaveRen.Chart.Graphics.Line GridLine 
		{
			get
			{
				return gridLine;
			}
			set
			{
				GrapeCity.QuaveRen.Chart.Graphics.Line newLine= value == null ? new GrapeCity.QuaveRen.Chart.Graphics.Line(): value; 
				
				if(gridLine != newLine)
				{
					gridLine = newLine;
					NotifyOnAnyPropertyChange(newLine);
				}
			}
		}

		/// <summary>
		/// Gets or sets the distance between one tick and the next.
		/// </summary>
		[RefreshProperties(RefreshProperties.All),
		SRDescription("Tick_Step"),
		DefaultValue(1.0),
		TypeConverter(typeof(DoubleConverter))]
		public double Step 
		{
			get
			{
				return step;
			}
			set
			{
				// Zero is allowed and only negative steps are rejected. The check runs before any
				// state changes, so a failed assignment leaves the old step in place.
				if (value < 0)
					throw new ArgumentException(
						SR.GetString("Exception_Argument_InvalidValueNegative", value, "Step"),
						"Step");

                if (step != value)
                {
                    step = value;                    
                    NotifyOnAnyPropertyChange(value);
                }
			}
		}
		
		/// <summary>
		///Gets or sets the length of the tick mark (default is 5.0f units).
		/// </summary>
		[RefreshProperties(RefreshProperties.All),
        SRDescription("Tick_Length"),
        DefaultValue(5.0f)]
		public float Length 
		{
			get
			{
				return length;
			}
			set
			{
				// Both ends of the range are inclusive. For example, 0 and 20 pass, while -1 or 21
				// throws with the range in the message and keeps the previous length.
				if (value < MIN_TICKLEN_VALUE || value > MAX_TICKLEN_VALUE)
				{
					throw new ArgumentException(
						SR.GetString("Exception_Argument_InvalidRange", value,"Length",MIN_TICKLEN_VALUE,MAX_TICKLEN_VALUE),"Length");
				}

                if (length != value)
                {
                    length = value;
                    NotifyOnAnyPropertyChange(value);
                }
			}
		}
		
		
		/// <summary>
		/// Gets or sets the tick visiblity.
		/// </summary>
		[RefreshProperties(RefreshProperties.All),
		DefaultValue(true),
		SRDescription("Tick_Visible")]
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
		#endregion Public properties

		#region Private Fields
		private GrapeCity.QuaveRen.Chart.Graphics.Line line;
		private GrapeCity.QuaveRen.Chart.Graphics.Line gridLine;
		private double step;
		private float length;
		private bool visible;
		#endregion // Private Fields

		#region Internal methods

		/// <summary>
		/// Cache of the core tick built by getCoreTick, together with the generation it was built
		/// for. Neither field survives serialization, so a deserialized tick starts with no cache
		/// and generation 0.
		/// </summary>
		[ NonSerialized]
		private Core.Objects.Tick coreObj;
		[NonSerialized]
		private int curGeneration;

		/// <summary>
		/// Rebuilds when the item is dirty, when nothing is cached yet, or when a non-zero
		/// generation differs from the stored one; generation 0 accepts any cache. For example,
		/// with curGeneration 3 and no changes, a call with 3 or 0 returns the cached object, while
		/// a call with 4 rebuilds it and stores 4.
		/// </summary>
		internal Core.Objects.Tick getCoreTick(int generation)
		{
			if(((IGraphItem)this).IsDirty || coreObj == null
				|| (generation != 0 && generation != curGeneration))
			{
				coreObj = new Core.Objects.Tick();
				coreObj.GridLine = this.GridLine;
				coreObj.Line = this.Line;
				coreObj.Step = this.Step;
				coreObj.TickLength = this.Length;
				coreObj.Visible = this.Visible;

				((IGraphItem)this).IsDirty = false;
				this.curGeneration = generation;
			}
			return coreObj;
		}
        
        #endregion
        
        #region Object overrides
		/// <summary>
		/// Value equality over the five public properties. Anything that isn't a Tick falls back to
		/// base.Equals.
		/// </summary>
		public override bool Equals(object obj)
		{
			if(obj is Tick)
			{	
				Tick t = (Tick)obj;
				return 
					Line.Equals(t.Line) &&
					GridLine.Equals(t.GridLine) &&
					Step.Equals(t.Step) &&
					Length.Equals(t.Length) &&
					Visible.Equals(t.Visible);
			}
			return base.Equals(obj);
		}
		/// <summary>
		/// Combines the same five properties that Equals compares, so ticks that compare equal
		/// produce the same hash. The result changes whenever any of those properties is modified.
		/// </summary>
		public override int GetHashCode()
		{
			return Line.GetHashCode() ^
				GridLine.GetHashCode() ^
				Step.GetHashCode() ^
				Length.GetHashCode() ^
				Visible.GetHashCode();
		}

		#endregion

        
		/// <summary>
		/// Converter to generate code in the designer
		/// </summary>
		[Browsable(false)]
		internal sealed class Converter : TxExpandableObjectConverter
		{
			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
			{
				// A string is accepted so that a style name typed in a property grid can be
				// resolved through StyleManager.
				if (sourceType == typeof(string))
					return true;
				return base.CanConvertFrom(context, sourceType);
			}

			public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
			{
				return value is string ? StyleManager.GetValue(typeof(Tick), (string)value) : base.ConvertFrom(context, culture, value);
			}

			public override bool CanConvertTo(ITypeDescriptorContext context, System.Type destinationType)
			{
				if (destinationType == typeof(InstanceDescriptor))
					return true;
				return base.CanConvertTo(context, destinationType);
			}
			
			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
			{
                if (destinationType == null) 
                {
                    throw new ArgumentNullException("destinationType");
                }

                // A non-null tick becomes its style name. A null value falls through to the base
                // converter.
                if (destinationType == typeof(string))
                {
                    if (value != null)
                        return StyleManager.GetName(value, null);
                }

				// For code generation, Util.GetBestConstructor picks a Tick constructor for the
				// value. If it finds none, the base converter handles the request.
				if (destinationType == typeof(InstanceDescriptor) && value != null)
				{
					InstanceDescriptor constructor = Util.GetBestConstructor(value, typeof(Tick));
					if (constructor != null)
						return constructor;
				}

				return base.ConvertTo(context, culture, value, destinationType);
			}
		}
	}
}
