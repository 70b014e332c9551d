using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using System.Collections;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	using QuaveRen.Chart.Annotations;

	#region Type Converters - .NET cannot generate proper code for constructor injection from the box
	/// <summary>
	/// Common base class for type converters instantiating corresponding type in the
	/// InitializeComponent.
	/// </summary>
	[Browsable( false )]
	[EditorBrowsable( EditorBrowsableState.Never )]
	abstract class InstanceDescriptorTypeConverter : TypeConverter
	{
		#region Protected interface
		/// <summary>
		/// The type associated with the TypeConverter
		/// </summary>
		internal abstract Type TargetType { get; }
		#endregion     

		#region Overriden members from TypeConverter

		/// <summary>
		/// Returns whether this TypeConverter can convert an object to the given type context, using the specified context.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
		/// <param name="destinationType">A Type that represents the type you want to convert to.</param>
		/// <returns>true if this TypeConverter can perform the convertion; otherwise false.</returns>
		public override bool CanConvertTo( ITypeDescriptorContext context, Type destinationType )
		{
			// InstanceDescriptor is added to whatever the base converter already supports, which
			// lets the designer ask for constructor code.
			return destinationType == typeof( InstanceDescriptor )
				|| base.CanConvertTo( context, destinationType );
		}

		/// <summary>
		/// Converts the given value object to the specified type, using the specified context and culture information.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
		/// <param name="culture">A CultureInfo. If null is passed, the current culture is assumed.</param>
		/// <param name="value">The Object to convert.</param>
		/// <param name="destinationType">The Type to convert the value parameter to.</param>
		/// <returns>An Object that represents the converted value.</returns>
		/// <remarks>
		/// The object is converted to InstanceDescriptor only in cast the member that has the object set is
		/// marked with the DesignerSerializationVisibility( DesignerSerializationVisibility.Content ).
		/// In all other cases this converter is not used by designer behind a curtains.
		/// </remarks>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if( destinationType == typeof( InstanceDescriptor ) )
				return new InstanceDescriptor( TargetType.GetConstructor( new Type[0] ), null, false );
			return base.ConvertTo(context, culture, value, destinationType);
		}
		#endregion     
	}
    #endregion
}

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	using QuaveRen.Chart.Annotations;
	#region Converter for WallRange
	[Browsable( false )]
	[EditorBrowsable( EditorBrowsableState.Never )]
	sealed class WallRangeConverter : InstanceDescriptorTypeConverter
	{
		#region Overriden members from InstanceDescriptorTypeConverter
		override internal Type TargetType
		{
			get
			{
				return typeof( WallRange );
			}
		}
		#endregion       
	}
	#endregion

	#region Converter for LegendItem
	[Browsable( false )]
	[EditorBrowsable( EditorBrowsableState.Never )]
	sealed class LegendItemConverter : InstanceDescriptorTypeConverter
	{
		#region Overriden members from InstanceDescriptorTypeConverter
		override internal Type TargetType
		{
			get
			{
				return typeof( LegendItem );
			}
		}
		#endregion       
	}
	#endregion

	#region Converter for AnnotationLine
	[Browsable( false )]
	[EditorBrowsable( EditorBrowsableState.Never )]
	sealed class AnnotationLineConverter : InstanceDescriptorTypeConverter
	{
		#region Overriden members from InstanceDescriptorTypeConverter
		override internal Type TargetType
		{
			get
			{
				return typeof( AnnotationLine );
			}
		}
		#endregion       
	}
	#endregion

	#region Converter for AxisScroll
	[Browsable( false )]
	[EditorBrowsable( EditorBrowsableState.Never )]
	sealed class AxisScrollConverter : TxExpandableObjectConverter
	{
		#region Overriden members from TypeConverter

		/// <summary>
		/// Returns whether this TypeConverter can convert an object to the given type context, using the specified context.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
		/// <param name="destinationType">A Type that represents the type you want to convert to.</param>
		/// <returns>true if this TypeConverter can perform the convertion; otherwise false.</returns>
		public override bool CanConvertTo( ITypeDescriptorContext context, Type destinationType )
		{
			return destinationType == typeof( InstanceDescriptor )
				|| destinationType == typeof( string )
				|| base.CanConvertTo( context, destinationType );
		}

		/// <summary>
		/// Converts the given value object to the specified type, using the specified context and culture information.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
		/// <param name="culture">A CultureInfo. If null is passed, the current culture is assumed.</param>
		/// <param name="value">The Object to convert.</param>
		/// <param name="destinationType">The Type to convert the value parameter to.</param>
		/// <returns>An Object that represents the converted value.</returns>
		/// <remarks>
		/// The object is converted to InstanceDescriptor only in cast the member that has the object set is
		/// marked with the DesignerSerializationVisibility( DesignerSerializationVisibility.Content ).
		/// In all other cases this converter is not used by designer behind a curtains.
		/// The same is true about the string convertion - it'll never be used to cause Designer generate the
		/// appropriate code.
		/// </remarks>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Returning an empty string keeps the expandable grid row free of a summary text; this
			// is checked before InstanceDescriptor so string requests never reach the base class.
			if( destinationType == typeof( string ) )
				return string.Empty;
			if (destinationType == typeof(InstanceDescriptor))
				return new InstanceDescriptor( typeof( AxisScroll ).GetConstructor( new Type[0] ), null, false );
			return base.ConvertTo(context, culture, value, destinationType);
		}
		#endregion     
	}
	#endregion

	#region ITitle converter
	[Browsable( false )]
	[EditorBrowsable( EditorBrowsableState.Never )]
	sealed class TitleConverter : TxExpandableObjectConverter
	{
		#region Overriden members from TypeConverter

		/// <summary>
		/// Returns whether this TypeConverter can convert an object to the given type context, using the specified context.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
		/// <param name="destinationType">A Type that represents the type you want to convert to.</param>
		/// <returns>true if this TypeConverter can perform the convertion; otherwise false.</returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(InstanceDescriptor)
				|| base.CanConvertTo(context, destinationType);
		}
		/// <summary>
		/// Converts the given value object to the specified type, using the specified context and culture information.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
		/// <param name="culture">A CultureInfo. If null is passed, the current culture is assumed.</param>
		/// <param name="value">The Object to convert.</param>
		/// <param name="destinationType">The Type to convert the value parameter to.</param>
		/// <returns>An Object that represents the converted value.</returns>
		/// <remarks>
		/// The object is converted to InstanceDescriptor only in cast the member that has the object set is
		/// marked with the DesignerSerializationVisibility( DesignerSerializationVisibility.Content ).
		/// In all other cases this converter is not used by designer behind a curtains.
		/// </remarks>
		public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType )
		{
			if( destinationType == typeof( InstanceDescriptor ) )
				return new InstanceDescriptor( typeof( Title ).GetConstructor( new Type[0] ), null, false );
			return base.ConvertTo( context, culture, value, destinationType );
		}

		/// <summary>
		/// Gets all the properties of Title.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext.</param>
		/// <param name="value">The value.</param>
		/// <param name="attributes">The attributes.</param>
		/// <returns>The object's properties.</returns>
		public override PropertyDescriptorCollection GetProperties( ITypeDescriptorContext context, object value, Attribute[] attributes )
		{
			PropertyDescriptorCollection pds = base.GetProperties( context, value, attributes );

			IGraphItem gi = value as IGraphItem;
			if( gi != null )
			{
				if( gi.Parent is Legend )
				{
                    // For a title owned by a Legend the three named properties are removed from
                    // the grid and from designer serialization; titles elsewhere keep the full
                    // set.
                    return InstanceDescriptorFactory.agd( pds, new string[] { ResourceStrings.dwz( 24864 ), 
						ResourceStrings.dwz( 25041 ), ResourceStrings.dwz( 25033 ) } );
				}
			}
			return pds;
		}
		#endregion     
	}
	#endregion

	#region Converter for Series
	[Browsable( false )]
	[EditorBrowsable( EditorBrowsableState.Never )]
	sealed class SeriesConverter : InstanceDescriptorTypeConverter
	{
		#region Overriden members from InstanceDescriptorTypeConverter
		override internal Type TargetType
		{
			get
			{
				return typeof( Series );
			}
		}
		#endregion       

		/// <summary>
		/// Returns the properties for this instance.
		/// </summary>
		/// <param name="context">Type descriptor context.</param>
		/// <param name="value">An instance of the object.</param>
		/// <param name="attributes">Attributes</param>
		/// <returns>The properties for this instance.</returns>
		/// <remarks>
		/// This routine checks if it is necessary to serialize points collection and accordingly it hides
		/// the Points property so designer does not attempt to generate code for it.
		/// This method is never called at runtime.
		/// </remarks>
		public override PropertyDescriptorCollection GetProperties( ITypeDescriptorContext context, object value, Attribute[] attributes )
		{
			PropertyDescriptorCollection pds = base.GetProperties( context, value, attributes );

			Series ser = value as Series;
			// Points is dropped from the descriptors only when the series reports it need not be
			// serialized, so the designer writes no code for an empty or default point list.
			if( ser != null && ! ser.ShouldSerializePoints() )
			{
				// The list holds one property name, so only the Points property is affected.
				return InstanceDescriptorFactory.agd( pds, new string[] { ResourceStrings.dwz( 25081 ) } );
			}
			return pds;
		}
	}
	#endregion

	#region GraphReferenceConverter for AnnotationTextBar
	[Browsable( false )]
	[EditorBrowsable( EditorBrowsableState.Never )]
	sealed class AnnotationTextBarReferenceConverter : GraphReferenceConverter
	{
		protected override Type ObjectType
		{
			get
			{
				return typeof( AnnotationTextBar );
			}
		}

		/// <summary>
		/// Find available components of type AnnotationTextBar.
		/// </summary>
		/// <param name="startSearchItem">A graph item to start searching from.</param>
		/// <returns>Array of INamedComponent.</returns>
		protected override INamedComponent[] findAvailableComponents( IGraphItem startSearchItem )
		{
			IGraphItem cur;
			// Climbs from the start item to the nearest AnnotationsCollection; the null test comes
			// second, which is fine because "is" is false for null.
			for( cur = startSearchItem; ! ( cur is AnnotationsCollection ) && cur != null; cur = cur.Parent )
				;
			AnnotationsCollection ac = cur as AnnotationsCollection;
			ArrayList al = new ArrayList();
			if( ac != null )
			{
				foreach( Annotation ann in ac )
				{
					// Only text bars are offered, so other annotation kinds in the same collection
					// never appear as reference targets.
					if( ann is AnnotationTextBar )
						al.Add( ann );
				}
			}

            // When no AnnotationsCollection is found or it holds no text bars, this yields an
            // empty array, not null.
            INamedComponent[] annc = new INamedComponent[ al.Count ];
			for( int i = 0; i < al.Count; i++ )
			{
				annc[ i ] = (INamedComponent)al[ i ];
			}
			return annc;
		}
	}
	#endregion

	#region GraphReferenceConverter for Legend
	[Browsable( false )]
	[EditorBrowsable( EditorBrowsableState.Never )]
	sealed class LegendReferenceConverter : GraphReferenceConverter
	{
		#region Overriden members from GraphReferenceConverter
		protected override Type ObjectType
		{
			get
			{
				return typeof( Legend );
			}
		}

		/// <summary>
		/// Find available components of type Legend.
		/// </summary>
		/// <param name="startSearchItem">A graph item to start searching from.</param>
		/// <returns>Array of INamedComponent.</returns>
		protected override INamedComponent[] findAvailableComponents( IGraphItem startSearchItem )
		{
			IGraphItem cur;
			// Walks up Parent links until a SharpGraphPropertyHolder or the top of the chain is
			// reached; an item outside any holder falls through to the exception below.
			for( cur = startSearchItem; ! ( cur is SharpGraphPropertyHolder ) && cur != null; cur = cur.Parent )
				;
			SharpGraphPropertyHolder gph = cur as SharpGraphPropertyHolder;
			if( gph != null )
			{
				// The array is sized from the live collection count, so every legend is offered,
				// including one that may be the referencing item itself.
				Legend[] leg = new Legend[ gph.afk.Legends.Count ];
				gph.afk.Legends.CopyTo( leg, 0 );
				// Array covariance lets the Legend array be returned as INamedComponent[]; writing
				// a non-Legend element into it later would throw ArrayTypeMismatchException.
				INamedComponent[] legc = leg;
				return legc;
			}
			// Unlike the annotation and axis lookups, which return an empty array when no
			// container is found, the legend lookup treats a missing holder as an error.
			throw new InvalidOperationException( ResourceStrings.dwz( 25067 ) );
		}
		#endregion          
	}
	#endregion

	#region GraphReferenceConverter for ChartArea
	[Browsable( false )]
	[EditorBrowsable( EditorBrowsableState.Never )]
	sealed class ChartAreaReferenceConverter : GraphReferenceConverter
	{
		protected override Type ObjectType
		{
			get
			{
				return typeof( ChartArea );
			}
		}

		/// <summary>
		/// Find available components of type ChartArea.
		/// </summary>
		/// <param name="startSearchItem">A graph item to start searching from.</param>
		/// <returns>Array of INamedComponent.</returns>
		protected override INamedComponent[] findAvailableComponents( IGraphItem startSearchItem )
		{
			IGraphItem cur;
			for( cur = startSearchItem; ! ( cur is SharpGraphPropertyHolder ) && cur != null; cur = cur.Parent )
				;
			SharpGraphPropertyHolder gph = cur as SharpGraphPropertyHolder;
			if( gph != null )
			{
				ChartArea[] ca = new ChartArea[ gph.afk.ChartAreas.Count ];
				gph.afk.ChartAreas.CopyTo( ca, 0 );
				// Same covariant reuse as for legends, so callers must not store other component
				// types into this array.
				INamedComponent[] legc = ca;
				return legc;
			}
			// As with legends, a missing SharpGraphPropertyHolder is an error here, not an empty
			// result.
			throw new InvalidOperationException( ResourceStrings.dwz( 24963 ) );
		}
	}
	#endregion
}

namespace GrapeCity.QuaveRen.Chart.InternalC
{
	#region StdCollectionTypeConverter

	/// <summary>
	/// 標準コレクションで利用する型コンバータクラスです。
	/// </summary>
	[Browsable( false )]
	[EditorBrowsable( EditorBrowsableState.Never )]
	public sealed class StdCollectionTypeConverter : ExpandableObjectConverter
	{
		/// <summary>
		/// オブジェクトを指定した型に変換します。
		/// </summary>
		/// <param name="context">書式コンテキストを提供するITypeDescriptorContext</param>
		/// <param name="culture">必要に応じて使用するCultureInfo</param>
		/// <param name="value">変換するObject</param>
		/// <param name="destinationType">変換先の型</param>
		/// <returns>変換後のObject</returns>
		public override object ConvertTo( ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType )
		{
			// A null destination type is rejected before any type test; the message text is read
			// from the resources.
			if( destinationType == null )
				throw new ArgumentNullException( GrapeCity.QuaveRen.Chart.Rendering.ResourceStrings.dwz( 25209 ) );

			if( destinationType == typeof( string ) )
				return string.Format( GrapeCity.QuaveRen.Chart.Rendering.ResourceStrings.dwz( 25113 ), ( value as ICollection ).Count );
			// Other destination types go to ExpandableObjectConverter, so the collection still
			// expands in the property grid.
			return base.ConvertTo( context, culture, value, destinationType );
		}
	}

	#endregion
}

namespace GrapeCity.QuaveRen.Chart.InternalC
{
	#region AxisBaseTypeConverter

	/// <summary>
	/// AxisBase型変換クラスです。
	/// </summary>
	[Browsable( false )]
	[EditorBrowsable( EditorBrowsableState.Never )]
	public sealed class AxisBaseTypeConverter : GraphReferenceConverter
	{
		/// <summary>
		/// タイプ名称を取得します。
		/// </summary>
		protected override Type ObjectType
		{
			// Setting the type to AxisBase, not Axis, allows every axis of the area to be offered,
			// custom axes included.
			get { return typeof( AxisBase ); }
		}

		/// <summary>
		/// オブジェクトを見つけます。
		/// </summary>
		/// <param name="startSearchItem">起点となるインスタンス</param>
		/// <returns>見つかったオブジェクトの配列</returns>
		protected override INamedComponent[] findAvailableComponents( IGraphItem startSearchItem )
		{
			IGraphItem cur;
			// Walks up the Parent chain from the start item itself, so a ChartArea passed in
			// directly is used as is.
			for( cur = startSearchItem; !( cur is ChartArea ) && cur != null; cur = cur.Parent )
				;
			// The walk stops at the nearest ChartArea or at null, and the cast is applied without
			// a null check, so a start item with no ChartArea ancestor makes Axes throw a
			// NullReferenceException instead of returning an empty list.
			AxesCollection axes = ( (ChartArea)cur ).Axes;
			INamedComponent[] axits = new INamedComponent[ axes.Count ];
			int pos = 0;
			foreach( AxisBase axit in axes )
				axits[ pos++ ] = axit;
			return axits;
		}
	}
	#endregion
}

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	#region GraphReferenceConverter for Axis
	/// <summary>
	/// Common base class for Axis name converters.
	/// </summary>
	[Browsable( false )]
	[EditorBrowsable( EditorBrowsableState.Never )]
	class AxisReferenceConverter : GraphReferenceConverter
	{
		#region Overriden members from GraphReferenceConverter
		protected override Type ObjectType
		{
			get { return typeof( Axis ); }
		}

		/// <summary>
		/// Find available components of type Axis.
		/// </summary>
		/// <param name="startSearchItem">A graph item to start searching from.</param>
		/// <returns>Array of INamedComponent.</returns>
		protected override INamedComponent[] findAvailableComponents( IGraphItem startSearchItem )
		{
			IGraphItem cur;
			// Finds the nearest AxesCollection above the start item; with none, the loop ends at
			// null and an empty array is returned.
			for( cur = startSearchItem; ! ( cur is AxesCollection ) && cur != null; cur = cur.Parent )
				;
			AxesCollection axes = cur as AxesCollection;
			ArrayList al = new ArrayList();
			if( axes != null )
			{
				foreach( AxisBase ax in axes )
				{
					// Filters by ObjectType, so other AxisBase kinds in the collection are left out;
					// CustomAxisReferenceConverter reuses this same filter and only changes
					// ObjectType.
					if( ObjectType.IsInstanceOfType( ax ) )
						al.Add( ax );
				}
			}

            INamedComponent[] axits = new INamedComponent[ al.Count ];

			for( int i = 0; i < al.Count; i++ )
				axits[ i ] = (INamedComponent)al[ i ];

			return axits;
		}
		#endregion			
	}
	#endregion

	#region GraphReferenceConverter for CustomAxis
	[Browsable( false )]
	[EditorBrowsable( EditorBrowsableState.Never )]
	sealed class CustomAxisReferenceConverter : AxisReferenceConverter
	{
		#region Overriden members from GraphReferenceConverter
		protected override Type ObjectType
		{
			// Only the reported type changes here, so the candidate list is every CustomAxis in
			// the nearest AxesCollection.
			get { return typeof( CustomAxis ); }
		}
		#endregion
	}
	#endregion
}
