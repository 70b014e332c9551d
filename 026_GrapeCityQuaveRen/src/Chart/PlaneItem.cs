using System;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using System.Drawing.Design;

using GrapeCity.QuaveRen.Chart.Annotations;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Geometry;
using GrapeCity.QuaveRen.Chart.Globalization;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Primitives;
using GrapeCity.QuaveRen.Chart.Serialization;
using GrapeCity.QuaveRen.Chart.Series;
using GrapeCity.QuaveRen.Chart.Types;
using GrapeCity.QuaveRen.Chart.Util;
using GrapeCity.QuaveRen.Chart.ChartMenu;
using GrapeCity.QuaveRen.Chart.Styling;
using GrapeCity.QuaveRen.Chart.Data;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// An object of the PlaneItem class defines the plane surface of the chart.
	/// </summary>
	[
	TypeConverter(typeof(Converter)),
	Editor(typeof(GrapeCity.QuaveRen.Chart.Styling.StyleEditor), typeof(UITypeEditor))
	]
	[Serializable]
	public sealed class PlaneItem : MouseEnabledItem
	{
		#region Constructors

		/// <summary>
		/// Initializes an instance of PlaneItem class.
		/// </summary>
		public PlaneItem() : this( new Backdrop(), true, 0f ) {}

		/// <summary>
		/// Initializes an instance of PlaneItem class.
		/// </summary>
		public PlaneItem( AntiAliasMode antiAliasMode ) : this( new Backdrop(), true, 0f, antiAliasMode ) {}

		/// <summary>
		/// Initializes an instance of PlaneItem class.
		/// </summary>
		public PlaneItem( Backdrop backdrop ) : this(backdrop, true, 0f) {}

		/// <summary>
		/// Initializes an instance of PlaneItem class.
		/// </summary>
		public PlaneItem( Backdrop backdrop, AntiAliasMode antiAliasMode ) : this(backdrop, true, 0f, antiAliasMode) {}

		/// <summary>
		/// Initializes an instance of PlaneItem class.
		/// </summary>
		public PlaneItem( Backdrop backdrop, float width ) : this(backdrop, true, width) {}

		/// <summary>
		/// Initializes an instance of PlaneItem class.
		/// </summary>
		public PlaneItem( Backdrop backdrop, float width, AntiAliasMode antiAliasMode ) : this( backdrop, true, width, antiAliasMode ) {}

		/// <summary>
		/// Initializes an instance of PlaneItem class.
		/// </summary>
		public PlaneItem( Backdrop backdrop, bool visible, float width)
		{
			// The chaining constructors pass through here, so the setters run: Width is
			// range-checked and the backdrop gets this item as parent.
			this.Backdrop = backdrop;
			this.Visible = visible;
			this.Width = width;
		}

		/// <summary>
		/// Initializes an instance of PlaneItem class.
		/// </summary>
		public PlaneItem( Backdrop backdrop, bool visible, float width, AntiAliasMode antiAliasMode ) : base( antiAliasMode )
		{
			this.Backdrop = backdrop;
			this.Visible = visible;
			this.Width = width;
		}

		/// <summary>
		/// Initializes an instance of PlaneItem class.
		/// </summary>
		public PlaneItem( AntiAliasMode antiAliasMode, Backdrop backdrop, bool visible, float width, System.Windows.Forms.ContextMenuStrip contextMenu ) : base( antiAliasMode )
		{
			// Like the other constructors, this one goes through the setters, so Width is
			// range-checked and the backdrop is given this item as parent.
			this.Backdrop = backdrop;
			this.Visible  = visible;
			this.Width    = width;
			this.ContextMenu = contextMenu;
		}

		/// <summary>
		/// Initializes an instance of PlaneItem class from given xml string.
		/// </summary>
		/// <param name="xml">Xml representation.</param>
		public PlaneItem( string xml ) : this( xml, null ) {}

		/// <summary>
		/// Initializes an instance of PlaneItem class from given xml string.
		/// </summary>
		/// <param name="xml">Xml representation.</param>
		public PlaneItem(string xml,
						 GraphXmlSerializationContext context) : this()
		{
			// The xml is parsed only after this() has set the defaults, so anything FromXml leaves
			// unset keeps the default value.
			XmlDocument doc = new XmlDocument();
			doc.Load( new System.IO.StringReader( xml ) );
			// Without a caller-supplied context, a fresh FromXml context is built over this
			// document; only the root element is read.
			FromXml( doc.DocumentElement, (context == null) ? (new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false)) : context);
		}

		#endregion

		#region Private Fields

		private const float MIN_WIDTH_VALUE = 0f;
		private const float MAX_WIDTH_VALUE = 100f;

		private Backdrop backdrop;
		private bool visible;
		private float width;

		/// <summary>
		/// The cached wall and its generation are not serialized; they are rebuilt on the first
		/// getCoreWall call after deserialization.
		/// </summary>
		[NonSerialized]
		private Wall coreWall;
		[NonSerialized]
		private int curGeneration;

		#endregion

		#region ICloneable Members

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <returns>
		/// A new object that is a copy of this instance.
		/// </returns>
		public override object Clone()
		{
			// The backdrop is cloned so the copy does not share mutable fill state with this item;
			// going through the setter also makes the copy its parent.
			PlaneItem item = (PlaneItem)base.Clone();
			item.Backdrop = (Backdrop)this.backdrop.Clone();
			// Clearing the cache makes the clone build its own wall instead of reusing the
			// original's.
			item.coreWall = null;
			item.curGeneration = 0;
			return item;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the width of the wall.
		/// </summary>
		[DefaultValue(0f)]
		[RefreshProperties(RefreshProperties.All)]
		[SRDescription("Wall_Width")]
		public float Width
		{
			get
			{
				return this.width;
			}
			set
			{
				// The allowed range is 0 to 100 inclusive; for example, 100 is accepted and 100.5
				// throws. The stored value stays unchanged when the check fails.
				if( value < MIN_WIDTH_VALUE || value > MAX_WIDTH_VALUE )
				{
					throw new ArgumentException( SR.GetString( "Exception_Argument_InvalidRange", value, "Width", MIN_WIDTH_VALUE, MAX_WIDTH_VALUE ), "Width" );
				}
				// The item is marked dirty only on a real change, so setting the same width again
				// keeps the cached wall.
				if ( this.width != value )
				{
					this.width = value;
					((IGraphItem)this).IsDirty = true;
				}
			}
		}

		/// <summary>
		/// Decides how the wall will be colored.
		/// </summary>
		[DefaultValue(typeof(GrapeCity.QuaveRen.Chart.Graphics.Backdrop), "(Default)")]
		[RefreshProperties(RefreshProperties.All)]
		[SRDescription("Wall_Backdrop")]
		public GrapeCity.QuaveRen.Chart.Graphics.Backdrop Backdrop
		{
			get
			{
				return  this.backdrop;
			}
			set
			{
				// Unlike Width and Visible, this setter does not mark the item dirty. A null value
				// throws when the parent is attached, after the field has already been set.
				backdrop = value;
				((IGraphItem)value).AttachParent( this );
			}
		}

		/// <summary>
		/// Visibility of the wall.
		/// </summary>
		[DefaultValue(true)]
		[RefreshProperties(RefreshProperties.All)]
		[SRDescription("Wall_Visible")]
		public bool Visible
		{
			get
			{
				return this.visible;
			}
			set
			{
				this.visible = value;
				((IGraphItem)this).IsDirty = true;
			}
		}

		#endregion

		#region Internal Methods

		internal GrapeCity.QuaveRen.Chart.Core.Objects.Wall getCoreWall( GrapeCity.QuaveRen.Chart.Core.Objects.Axis axis1, GrapeCity.QuaveRen.Chart.Core.Objects.Axis axis2, int generation )
		{
			// The wall is rebuilt when a property changed, when nothing is cached, or when a
			// nonzero generation differs from the cached one. Generation 0 never forces a rebuild
			// on its own.
			if ( ((IGraphItem)this).IsDirty || coreWall == null ||
				 ( generation != 0 && generation != this.curGeneration ) )
			{
				coreWall = new Wall( axis1, axis2 );
				coreWall.Visible = this.Visible;
				coreWall.Backdrop = (GrapeCity.QuaveRen.Chart.Core.Objects.Backdrop)(object)Backdrop.GetCoreObject(generation);
				coreWall.Width = Width;
				if ( ((IMouseEnabled)this).NeedMouseHandling() )
				{
					coreWall.ControlMouseHandler = this;
				}

				((IGraphItem)this).IsDirty = false;
				this.curGeneration = generation;
				PrepareCustomDrawings( coreWall );
			}

			// Anti-alias settings are applied on every call, including cache hits, so later
			// changes reach the cached wall without a rebuild.
			ApplyAASettingsToCoreObject( coreWall );

			return coreWall;
		}

		internal override GrapeCity.QuaveRen.Chart.Core.Objects.CoreObject GetCoreObject( int generation )
		{
			// A wall needs two axes, so the generic core-object path is blocked and callers must
			// use getCoreWall.
			throw new InvalidOperationException( "This method is not supported, see getCoreWall instead." );
		}

		internal override GrapeCity.QuaveRen.Chart.Core.Objects.CoreObject ToCoreObject( int generation )
		{
			throw new InvalidOperationException( "This method is not supported, see getCoreWall instead." );
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Indicates whether the current object is equal to another object of the same type.
		/// </summary>
		/// <returns>
		/// true if the current object is equal to the other parameter; otherwise, false.
		/// </returns>
		/// <param name="obj">An object to compare with this object.</param>
		public override bool Equals(object obj)
		{
            if (obj is PlaneItem)
            {
                PlaneItem plane = (PlaneItem)obj;
                // The context menu is compared by reference, not by content.
                return this.AASettingsEqual(plane) &&
                       this.Backdrop.Equals(plane.Backdrop) &&
                       this.Visible.Equals(plane.Visible) &&
                       this.Width.Equals(plane.Width) && this.ContextMenu == plane.ContextMenu;
            }
            else
            {
                return base.Equals(obj);
            }
		}

		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		/// <returns>
		/// A hash code for the current <see cref="T:System.Object" />.
		/// </returns>
		public override int GetHashCode()
		{
			// ContextMenu and the anti-alias settings are left out of the hash. Items that Equals
			// treats as equal still hash the same; only more collisions follow.
			return Backdrop.GetHashCode() ^ Visible.GetHashCode() ^ Width.GetHashCode();
		}

		#endregion

		#region Converter Class

		/// <summary>
		/// The TypeConverter used for the PlaneItem class.
		/// </summary>
		[
		Browsable( false )
		]
		internal class Converter : TxExpandableObjectConverter
		{
			/// <summary>
			/// Gets the collection of PlaneItem properties using the specified context, array of attributes and the default value.
			/// </summary>
			/// <returns>
			/// A System.ComponentModel.PropertyDescriptorCollection with the properties that are exposed for this data type,
			/// or null if there are no properties.
			/// </returns>
			/// <param name="value">An System.Object that specifies the type of array for which to get properties.</param>
			/// <param name="context">An System.ComponentModel.ITypeDescriptorContext that specifies the context to use as
			/// the scope for retrieving the properties. This parameter or properties of this parameter can be null.</param>
			/// <param name="attributes">An array of type System.Attribute that is used as a filter.</param>
			public override PropertyDescriptorCollection GetProperties( ITypeDescriptorContext context, object value, Attribute[] attributes )
			{
				PropertyDescriptorCollection pdc = base.GetProperties( context, value, attributes );
				// Only the listed names are placed first in this order; the rest follow in default
				// order.
				return pdc.Sort( new string[] { "Visible", "Backdrop", "Border" } );
			}

			/// <summary>
			/// Returns whether this converter can convert an object of the given type to the type of this converter, using
			/// the specified context.
			/// </summary>
			/// <returns>
			/// <b>true</b> if this converter can perform the conversion; otherwise, <b>false</b>.
			/// </returns>
			/// <param name="context">An System.ComponentModel.ITypeDescriptorContext that contains the context information.
			/// This parameter or properties of this parameter can be null.</param>
			/// <param name="sourceType">A System.Type that represents the type you wish to convert from.</param>
			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
			{
				if ( sourceType == typeof(string) )
				{
					return true;
				}
				return base.CanConvertFrom(context, sourceType);
			}

			/// <summary>
            /// Converts the given value object to the specified type, using the specified context and culture information.
			/// </summary>
            /// <param name="context">An ITypeDescriptorContext that contains the context information. This parameter or properties of this parameter can be null.</param>
            /// <param name="culture">A CultureInfo used to hold the current culture information.</param>
            /// <param name="value">An Object that represents the value to convert.</param>
            /// <returns>An Object that represents the converted value.</returns>
			public override object ConvertFrom( ITypeDescriptorContext context, CultureInfo culture, object value )
			{
				if ( value is string )
				{
					// A string is taken as a style name and resolved through the style manager
					// rather than parsed.
					return StyleManager.GetValue( typeof( PlaneItem ), (string)value );
				}
				return base.ConvertFrom(context, culture, value);
			}

			/// <summary>
            /// Returns whether this converter can convert the object to the specified type, using the specified context.
			/// </summary>
            /// <param name="context">An ITypeDescriptorContext that contains the context information. This parameter or properties of this parameter can be null.</param>
            /// <param name="destinationType">A Type that represents the type you wish to convert the value to.</param>
            /// <returns>true if the converter can convert the specified value to the specified type, otherwise false.</returns>
			public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
			{
				if ( destinationType == typeof(InstanceDescriptor) )
				{
					return true;
				}
				return base.CanConvertTo(context, destinationType);
			}

			/// <summary>
            /// Converts the given value object to the specified type, using the specified context and culture information.
			/// </summary>
            /// <param name="context">An ITypeDescriptorContext that contains the context information. This parameter or properties of this parameter can be null.</param>
            /// <param name="culture">A CultureInfo used to hold the current culture information.</param>
			/// <param name="value">An Object that represents the value to convert.</param>
            /// <param name="destinationType">A Type that represents the type you wish to convert the value to.</param>
            /// <returns>An Object that represents the converted value.</returns>
			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
			{
				if ( destinationType == null )
				{
					throw new ArgumentNullException("destinationType");
				}
				if( destinationType == typeof(string) && value != null )
				{
					// Going to a string yields the style name of the value, the reverse of
					// ConvertFrom.
					return StyleManager.GetName( value, null );
				}
				else if(destinationType == typeof(InstanceDescriptor) && value != null)
				{
					// This is used for code generation. If no suitable constructor is found, the
					// base converter handles it.
					InstanceDescriptor instanceDescriptor = Util.GetBestConstructor( value, typeof( PlaneItem ) );
					if( instanceDescriptor != null )
					{
						return instanceDescriptor;
					}
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}

		}

		#endregion
	}

}
