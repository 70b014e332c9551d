using GrapeCity.QuaveRen.Chart.Globalization;
using GrapeCity.QuaveRen.Chart.Rendering;
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// Defines a grid positioned in a linear arrangement.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(Converter))]
	public sealed class GridLayout : Item
	{
		/// <summary>
		/// Limit for both dimensions; the largest grid is 10 x 10, so IncreaseSize refuses at 100
		/// cells.
		/// </summary>
		private const float MAX_COLROW_COUNT = 10f;

		#region Properties

		private int _rows;
		/// <summary>
		/// Gets or sets the row count.
		/// </summary>
		[LocalizedDescription( "Description_GridLayout_Rows" )]
		[DefaultValue( 1 )]
		[RefreshProperties( RefreshProperties.All )]
		public int Rows
		{
			get { return _rows; }
			set
			{
				// Zero is accepted here even though the message names 1 as the lower bound, so an
				// empty grid with Size 0 is possible.
				if ( value < 0 || value > MAX_COLROW_COUNT )
					throw new ArgumentException( string.Format( strings.LocalizedText331, value, "Rows", 1, MAX_COLROW_COUNT ), "Rows" );

				//There is no need to call parent IsDirty if any value is not changed
				if ( _rows == value ) return;

				_rows = value;

				IsDirty = true;
			}
		}

		private int _columns;
		/// <summary>
		/// Gets or sets the column count.
		/// </summary>
		[LocalizedDescription( "Description_GridLayout_Columns" )]
		[DefaultValue( 1 )]
		[RefreshProperties( RefreshProperties.All )]
		public int Columns
		{
			get { return _columns; }
			set
			{
				if ( value < 0 || value > MAX_COLROW_COUNT )
					throw new ArgumentException( string.Format( strings.LocalizedText331, value, "Columns", 1, MAX_COLROW_COUNT ), "Columns" );

				//There is no need to call parent IsDirty if any value is not changed
				if ( _columns == value ) return;

				_columns = value;

				IsDirty = true;
			}
		}

		/// <summary>
		/// Non-serializable
		/// Gets the count of elements.
		/// </summary>
		[GraphXmlNonSerializable]
		[Browsable( false )]
		public int Size
		{
			get { return Columns * Rows; }
		}

		/// <summary>
		/// The getter always reports false, so the base setter's early exit never triggers and
		/// every assignment of true propagates to the parents.
		/// </summary>
		protected override bool IsDirty
		{
			get
			{
				return false;
			}
		}

		#endregion

		#region Construction

		/// <summary>
		/// Initializes a new instance of the <see cref="GridLayout"/> class with default values.
		/// </summary>
		public GridLayout() : this(1, 1)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="GridLayout"/> class with the specified row and column count.
		/// </summary>
		public GridLayout(int rows, int columns)
		{
			// Goes through the setters, so out-of-range counts throw here as well.
			Rows = rows;
			Columns = columns;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="GridLayout"/> class from its XML serialization.
		/// </summary>
		public GridLayout(string xml)
			: this(xml, null)
		{
		}

		public GridLayout(string xml, GraphXmlSerializationContext context)
			: this()
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(new StringReader(xml));
			// Without a caller-supplied context, loading uses a fresh FromXml context with
			// component references enabled; StrictImport stays false, so bad child nodes are
			// skipped rather than thrown.
			FromXml(doc.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false));
		}

		#endregion

		#region methods

		/// <summary>
		/// Increases the grid layout size to the next greater size.
		/// (2x2 -> 2x3 -> 3x3 -> 3x4 -> 4x4 -> 4x5 ...)
		/// </summary>
		public void IncreaseSize()
		{
			// Both dimensions must be at the limit before this refuses; otherwise the smaller
			// dimension can still grow.
			if ((_rows == MAX_COLROW_COUNT) && (_columns == MAX_COLROW_COUNT))
				throw new InvalidOperationException(string.Format(strings.LocalizedText337, MAX_COLROW_COUNT * MAX_COLROW_COUNT));

			// Rows catch up to columns first, then columns pull ahead, giving 2x2 -> 3x2 -> 3x3 in
			// rows x columns.
			if (_rows < _columns)
			{
				Rows = Rows + 1;
			}
			else
			{
				Columns = Columns + 1;
			}
		}

		/// <summary>
		/// Decrements the grid layout size to the next lesser size.
		/// (3x4 -> 3x3 -> 3x2 -> 2x2 -> 2x1 -> 1x1 ...)
		/// </summary>
		public void DecreaseSize()
		{
			// Mirrors IncreaseSize by shrinking the larger side, columns when they are equal; from
			// 0x0 the setter throws on -1.
			if (_rows > _columns)
			{
				Rows = Rows - 1;
			}
			else
			{
				Columns = Columns - 1;
			}
		}

		#endregion

		public override bool Equals( object obj )
		{
			GridLayout layout = obj as GridLayout;
			if ( layout != null )
			{
				GridLayout other = (GridLayout)obj;
				// Equality depends only on the two counts, matching GetHashCode.
				if(other._rows == _rows)
					return other._columns == _columns;
				return false;
			}
			return base.Equals( obj );
		}

		public override int GetHashCode()
		{
			// Different grids can collide, for example 1x2 and 2x1 both hash to 3.
			return _rows ^ _columns;
		}

		/// <summary>
		/// Type converter customized to convert grid layout into string.
		/// For example, "2;3" means 2 rows and 3 columns.
		/// </summary>
		[Browsable( false )]
		public class Converter : TxExpandableObjectConverter
		{
			#region TxExpandableObjectConverter overrides

			public override PropertyDescriptorCollection GetProperties( ITypeDescriptorContext context, object value, Attribute[] attributes )
			{
				// Fixes the property grid order to Rows then Columns instead of alphabetical.
				return base.GetProperties( context, value, attributes ).Sort( new string[] { "Rows", "Columns" } );
			}

			public override bool CanConvertFrom( ITypeDescriptorContext context, Type sourceType )
			{
				if ( sourceType == typeof( string ) )
					return true;

				return base.CanConvertFrom( context, sourceType );
			}

			public override bool CanConvertTo( ITypeDescriptorContext context, Type destinationType )
			{
				if ( destinationType == typeof( InstanceDescriptor ) )
					return true;

				return base.CanConvertTo( context, destinationType );
			}

			public override object ConvertFrom( ITypeDescriptorContext context, CultureInfo culture, object value )
			{
				string text = value as string;

				if ( text != null )
				{
					// At most two parts are produced, so "2;3;4" sends "3;4" to int.Parse, which
					// throws FormatException.
					string[] parts = ( (string)value ).Split( new char[] { ';' }, 2 );
					if ( parts.Length != 2 )
						throw new ArgumentException( StringTable.GetString( 35470 ) );

					return new GridLayout(
						int.Parse( parts[0], CultureInfo.InvariantCulture ),
						int.Parse( parts[1], CultureInfo.InvariantCulture ) );
				}

				return base.ConvertFrom( context, culture, value );
			}

			public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType )
			{
				// Values are read by property name, so any object exposing Rows and Columns works;
				// a null value yields 0;0.
				GridLayoutValues layout = new GridLayoutValues( value );

				if ( destinationType == typeof( string ) )
				{
					// Uses the current culture's integer formatting, while ConvertFrom parses with
					// the invariant culture.
					return layout.RowsValue.ToString() + ';' + layout.ColumnsValue.ToString();
				}
				else if ( destinationType == typeof( InstanceDescriptor ) )
				{
					// Lets the designer emit code that calls the (rows, columns) constructor.
					return new InstanceDescriptor(
						typeof( GridLayout ).GetConstructor( new Type[] { typeof( int ), typeof( int ) } ),
						new object[] { layout.RowsValue, layout.ColumnsValue } );
				}

				return base.ConvertTo( context, culture, value, destinationType );
			}

			#endregion

			internal class GridLayoutValues : ExpressionPropertyAccessor
			{
				private readonly object _value;

				public GridLayoutValues( object value )
				{
					_value = value;
				}

				public int RowsValue
				{
					get { return GetPropertyValue<GridLayout, int>( _value, layout => layout.Rows ); }
				}

				public int ColumnsValue
				{
					get { return GetPropertyValue<GridLayout, int>( _value, layout => layout.Columns ); }
				}
			}
		}
	}
}
