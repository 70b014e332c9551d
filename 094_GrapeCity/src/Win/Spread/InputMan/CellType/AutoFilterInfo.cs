/*
 * Holds the AutoFilter settings of a cell type, with setters that reject out-of-range integers and
 * undefined enum values before storing. Field initializers give the defaults named in the
 * DefaultValue attributes for Interval and MinimumPrefixLength, and ShouldSerializeSelf compares
 * each property against those defaults. Two persistence paths exist: binary serialization through
 * ISerializable, tagged with a save version, and XML output through ISerializeSupport. The binary
 * path also carries a prefix string that has no public property.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using FarPoint.Win;
using System.Runtime.Serialization;
using System.Xml;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
	/// <summary>
	/// Specifies properties that settings of the AutoFilter features.
	/// </summary>
	[Serializable, TypeConverter(typeof(CellTypeExpandableObjectConverter))]
	public class AutoFilterInfo : ISerializable, ISerializeSupport
	{
		/// <summary>
		/// Field initializers run for this constructor too, so a new instance starts with Interval
		/// 500, MinimumPrefixLength 1 and an empty prefix.
		/// </summary>
		internal AutoFilterInfo()
		{
		}

		/// <summary>
		/// Gets or sets a value indicating whether the AutoFilter features is enable or not.
		/// </summary>
		[DefaultValue(false)]
		[SRDescription("AutoFilter.Enabled")]
		public bool Enabled
		{
			get
			{
				return _enabled;
			}
			set
			{
				if( _enabled == value )
				{
					return;
				}
				_enabled = value;
			}
		}

		/// <summary>
		/// Gets or sets a minimum character length of the prefixString to the items in AutoFilter's candidates list that correspond to editing Text. 
		/// </summary>
		[DefaultValue( 1 )]
		[SRDescription("AutoFilter.MinimumPrefixLength")]
		public int MinimumPrefixLength
		{
			get
			{
				return _minPrefixLength;
			}
			set
			{
				// For example, assigning 0 throws ArgumentOutOfRangeException, whose message is
				// formatted from the property name, the rejected value and the lower bound 1.
				if( value < 1 )
				{
					throw new ArgumentOutOfRangeException(
						"value", 
						SR.GetString( "ArgumentOutOfRangeException.InvalidLowBoundArgument",
									   "MinimumPrefixLength",
									   value,
									   1)
						);
				}
				if( _minPrefixLength == value )
				{
					return;
				}
				_minPrefixLength = value;
			}
		}

		/// <summary>
		/// Gets or sets the limit item count to display in the drop-down list.
		/// </summary>
		[DefaultValue( 0 )]
		[SRDescription("AutoFilter.MaxFilteredItems")]
		public int MaxFilteredItems
		{
			get
			{
				return _maxFilteredItems;
			}
			set
			{
				// Zero is allowed and is the default; only negative counts are rejected.
				if( value < 0 )
				{
					throw new ArgumentOutOfRangeException(
						"value", 
						SR.GetString( "ArgumentOutOfRangeException.InvalidLowBoundArgument",
									   "MaxFilteredItems",
									   value,
									   0)
						);
				}
				if( _maxFilteredItems == value )
				{
					return;
				}
				_maxFilteredItems = value;
			}
		}

		/// <summary>
		/// Gets or sets search method of searching candidates items.
		/// </summary>
		[DefaultValue(AutoCompleteMatchingMode.MatchStartWith)]
		[SRDescription("AutoFilter.MatchingMode")]
		public AutoCompleteMatchingMode MatchingMode
		{
			get
			{
				return _matchingMode;
			}
			set
			{
				// Enum.IsDefined rejects integers cast to the enum that match no declared member,
				// such as (AutoCompleteMatchingMode)99, with InvalidEnumArgumentException.
				if( !Enum.IsDefined(typeof(AutoCompleteMatchingMode), value) )
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(AutoCompleteMatchingMode));
				}
				if( _matchingMode == value )
				{
					return;
				}
				_matchingMode = value;
			}
		}

		/// <summary>
		/// Gets or sets the search type of searching candidates items corresponding to user-entered text.
		/// </summary>
		[DefaultValue(FilterMatchingSource.AllSubItems)]
		[SRDescription("AutoFilter.MatchingSource")]
		public FilterMatchingSource MatchingSource
		{
			get
			{
				return _matchingSource;
			}
			set
			{
				if( !Enum.IsDefined(typeof(FilterMatchingSource), value) )
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(FilterMatchingSource));
				}
				if( _matchingSource == value )
				{
					return;
				}
				_matchingSource = value;
			}
		}

		/// <summary>
		/// Gets or sets the time in milliseconds before the candidates list is matched with the text in the text box portion of the editing control.
		/// </summary>
		[DefaultValue( 500 )]
		[SRDescription("AutoFilter.Interval")]
		public int Interval
		{
			get
			{
				return _interval;
			}
			set
			{
				// The delay is in milliseconds and must be at least 1, so zero and negative values
				// throw.
				if( value < 1 )
				{
					throw new ArgumentOutOfRangeException(
						"value", 
						SR.GetString( "ArgumentOutOfRangeException.InvalidLowBoundArgument",
									   "Interval",
									   value,
									   1)
						);
				}
				if( _interval == value )
				{
					return;
				}
				_interval = value;
			}
		}

		internal void Dispose()
		{
		}

		/// <summary>
		/// MemberwiseClone is shallow: the copy shares the _originalIndexMappingList instance with
		/// this object.
		/// </summary>
		internal object Clone()
		{
			return MemberwiseClone();
		}

		/// <summary>
		/// Returns false only when all six properties equal their defaults; these constants must
		/// stay in step with the DefaultValue attributes and the field initializers.
		/// </summary>
		internal bool ShouldSerializeSelf()
		{
			return this.Enabled ||
				this.MinimumPrefixLength != 1 ||
				this.MaxFilteredItems != 0 ||
				this.MatchingMode != AutoCompleteMatchingMode.MatchStartWith ||
				this.MatchingSource != FilterMatchingSource.AllSubItems ||
				this.Interval != 500;
		}

		#region ISerializable 

		/// <summary>
		/// Each key read here must be present in the stream or GetValue throws
		/// SerializationException. The save version is read but does not change what is read. Field
		/// initializers still run, so _originalIndexMappingList starts as a new empty list.
		/// </summary>
		protected AutoFilterInfo( SerializationInfo info, StreamingContext context )
		{
			int saveVersion = info.GetInt32("AutoFilterInfo_saveVersion");

			_enabled = (bool) info.GetValue( "_enabled", typeof( bool ) );
			_interval = (int) info.GetValue( "_interval", typeof( int ) );
			_matchingMode = (AutoCompleteMatchingMode) info.GetValue( "_matchingMode", typeof( AutoCompleteMatchingMode ) );
			_matchingSource = (FilterMatchingSource) info.GetValue( "_matchingSource", typeof( FilterMatchingSource ) );
			_maxFilteredItems = (int) info.GetValue( "_maxFilteredItems", typeof( int ) );
			_minPrefixLength = (int) info.GetValue( "_minPrefixLength", typeof( int ) );
			_prefix = (string) info.GetValue( "_prefix", typeof( string ) );
		}

		/// <summary>
		/// Key names must match the ones the deserialization constructor reads; the version
		/// constant is written first under its own key.
		/// </summary>
		public void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			info.AddValue( "AutoFilterInfo_saveVersion", _saveVersion );

			info.AddValue( "_enabled", _enabled );
			info.AddValue( "_interval", _interval );
			info.AddValue( "_matchingMode", _matchingMode ); 
			info.AddValue( "_matchingSource", _matchingSource );
			info.AddValue( "_maxFilteredItems", _maxFilteredItems );
			info.AddValue( "_minPrefixLength", _minPrefixLength );
			info.AddValue( "_prefix", _prefix );
		}

		#endregion //ISerializable 
		private bool _enabled;
		private int _interval = 500;
		private int _maxFilteredItems;
		private int _minPrefixLength = 1;
		private AutoCompleteMatchingMode _matchingMode;
		private FilterMatchingSource _matchingSource;
		/// <summary>
		/// Not written by either serialization path, so it never survives a save and load.
		/// </summary>
		private List<int> _originalIndexMappingList = new List<int>();
		/// <summary>
		/// Carried by binary serialization only; the XML writer does not emit it.
		/// </summary>
		private string _prefix = string.Empty;
		internal enum DeactiveReason
		{
			IsActiveChanged,
			Other
		}
		internal enum OccureFilterReasonFlags
		{
			None = 0,
			CloseFilterByUISort = 1
		}

		/// <summary>
		/// Written with every binary save under the AutoFilterInfo_saveVersion key.
		/// </summary>
		private const int _saveVersion = 1;

		#region save/load for Serialize/Deserialize

		/// <summary>
		/// Emits the six public properties as XML values in a fixed order and reports success
		/// without checking the writer.
		/// </summary>
		public bool Serialize( System.Xml.XmlTextWriter w )
		{
			SerializeHelper.Serialize( w, this.Enabled, "Enabled" );
			SerializeHelper.Serialize( w, this.Interval, "Interval" );
			SerializeHelper.Serialize( w, this.MatchingMode, "MatchingMode" );
			SerializeHelper.Serialize( w, this.MatchingSource, "MatchingSource" );
			SerializeHelper.Serialize( w, this.MaxFilteredItems, "MaxFilteredItems" );
			SerializeHelper.Serialize( w, this.MinimumPrefixLength, "MinimumPrefixLength" );
			return true;
		}

		public bool Deserialize( System.Xml.XmlNodeReader r )
		{
			return true;
		}
		#endregion //save/load for Serialize/Deserialize
	}
}
