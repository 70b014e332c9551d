/*
 * Describes a date filter whose window sits relative to the current moment: the previous, current
 * or next day, week, month, quarter or year. The two settings live in _duration and _offset. The
 * public setters route changes through the static _ChangeInfos table, whose core setters write the
 * field and call OnModified. ReinitializeRangeHelper turns the pair into concrete start and end
 * times from the system clock, and Type2007 maps the pair to a dynamic filter type. Clone and
 * HasSameData copy and compare the two settings along with the base data.
 */
using System;
using Infragistics.Documents.OfficeOpenXml.Excel;

namespace Infragistics.Documents.Excel.Filtering
{

	public class RelativeDateRangeFilter : DateRangeFilter
	{
		#region Constructors 

		internal RelativeDateRangeFilter
		(
			IFilterable owner,
			RelativeDateRangeOffset offset,
			RelativeDateRangeDuration duration
		) : base( owner )
		{
			this.Initialize( offset, duration );
		}

		/// <summary>
		/// Hands an already computed start and end to the base, which lets Clone keep the range of
		/// an initialized filter.
		/// </summary>
		internal RelativeDateRangeFilter
		(
			IFilterable owner,
			RelativeDateRangeOffset offset,
			RelativeDateRangeDuration duration,
			System.DateTime start,
			System.DateTime end
		) : base( owner, start, end )
		{
			this.Initialize( offset, duration );
		}

		private void Initialize
		(
			RelativeDateRangeOffset offset,
			RelativeDateRangeDuration duration
		)
		{
			// Both values are verified before either field is written.
			Utilities.VerifyEnumValue( offset );
			Utilities.VerifyEnumValue( duration );

			_offset = offset;
			_duration = duration;
		}

		#endregion Constructors 

		#region Methods 


		#region Override Methods 
		
		#region Internal 

		internal override Filter Clone( IFilterable owner )
		{
			// An initialized filter keeps its Start and End in the copy; otherwise the copy is
			// built without a range, like a fresh filter.
			if ( this.IsInitialized )
				return new RelativeDateRangeFilter( owner, _offset, _duration, this.Start, this.End );

			return new RelativeDateRangeFilter( owner, _offset, _duration );
		}

		internal override bool HasSameData( Filter filter )
		{
			// Reference equality short-circuits, a filter of any other type never matches, and two
			// relative filters match only when duration, offset and the base data all agree.
			if ( this == filter )
				return true;

			RelativeDateRangeFilter that = filter as RelativeDateRangeFilter;
			if ( that == null )
				return false;

			return _duration == that._duration &&
				   _offset == that._offset &&
				   base.HasSameData( that );
		}

		internal override void ReinitializeRangeHelper
		(
			out System.DateTime start,
			out System.DateTime end
		)
		{
			// Both bounds begin at the current local time, so an unrecognized offset or duration
			// leaves the empty range from now to now.
			System.DateTime now = System.DateTime.Now;

			start = now;
			end = now;

			int num;

			// num is the shift in whole periods: -1, 0 or +1.
			switch ( this.Offset )
			{
				case RelativeDateRangeOffset.Previous:
					num = -1;
					break;
				case RelativeDateRangeOffset.Current:
					num = 0;
					break;
				case RelativeDateRangeOffset.Next:
					num = +1;
					break;
				default:
					return;
			}

			switch ( this.Duration )
			{
				case RelativeDateRangeDuration.Day:
				{
					start = now.Date.AddDays( num );
					end = start.AddDays( 1 );
					break;
				}

				case RelativeDateRangeDuration.Week:
				{
					// DayOfWeek counts Sunday as 0, so this steps back to the Sunday of the
					// current week: on a Wednesday (3) it steps back three days, and Previous then
					// steps back another seven.
					start = now.Date.AddDays( ( int )now.DayOfWeek * -1 );

					start = start.AddDays( num * 7 );
					end = start.AddDays( 7 );
					break;
				}

				case RelativeDateRangeDuration.Month:
				{
					// Anchoring at the first of the month keeps AddMonths from clamping the day;
					// with Next, the range runs from the first of the following month to the first
					// of the month after.
					start = new System.DateTime( now.Year, now.Month, 1 );

					start = start.AddMonths( num );
					end = start.AddMonths( 1 );
					break;
				}

				case RelativeDateRangeDuration.Quarter:
				{
					int year = now.Year;
					// Quarter numbers outside 1 to 4 wrap into the adjacent year: from quarter 1
					// with Previous, 0 becomes quarter 4 of the previous year, and from quarter 4
					// with Next, 5 becomes quarter 1 of the next year.
					int quarter = Utilities.GetQuarter( now ) + num;

					if ( quarter < 1 )
					{
						year -= 1;
						quarter += 4;
					}
					else if ( 4 < quarter )
					{
						year += 1;
						quarter -= 4;
					}

					start = new System.DateTime( year, Utilities.GetFirstMonthOfQuarter( quarter ), 1 );
					end = start.AddMonths( 3 );
					break;
				}

				case RelativeDateRangeDuration.Year:
				{
					// Starts on January 1, is shifted by num years and spans one year.
					start = new System.DateTime( now.Year, 1, 1 );

					start = start.AddYears( num );
					end = start.AddYears( 1 );
					break;
				}

				default:
					break;
			}
		}

		#endregion Internal 

		#endregion Override Methods

		#endregion Methods

		#region Properties 


		#region Override Properties 
		
		#region Internal 

		internal override ST_DynamicFilterType Type2007
		{
			get
			{
                // Each array is ordered current, previous, next and is indexed by the numeric
                // Offset value, so the lookup depends on the Offset numbering following that
                // order; an unrecognized duration returns 0.
                ST_DynamicFilterType[] dynFilters;
				switch ( this.Duration )
				{
					case RelativeDateRangeDuration.Day:
                        dynFilters = new ST_DynamicFilterType[] { ST_DynamicFilterType.ToDay, ST_DynamicFilterType.Yesterday, ST_DynamicFilterType.Tomorrow};
						break;
					case RelativeDateRangeDuration.Week:
                        dynFilters = new ST_DynamicFilterType[] { ST_DynamicFilterType.thisWeek, ST_DynamicFilterType.lastWeek, ST_DynamicFilterType.nextWeek};
						break;
					case RelativeDateRangeDuration.Month:
                        dynFilters = new ST_DynamicFilterType[] { ST_DynamicFilterType.thisMonth, ST_DynamicFilterType.lastMonth, ST_DynamicFilterType.nextMonth };
						break;
					case RelativeDateRangeDuration.Quarter:
                        dynFilters = new ST_DynamicFilterType[] { ST_DynamicFilterType.thisQuarter, ST_DynamicFilterType.lastQuarter, ST_DynamicFilterType.nextQuarter};
						break;
					case RelativeDateRangeDuration.Year:
                        dynFilters = new ST_DynamicFilterType[] { ST_DynamicFilterType.thisYear, ST_DynamicFilterType.lastYear, ST_DynamicFilterType.nextYear };
						break;
					default:
						return 0;
				}

                return dynFilters[(int)this.Offset]; 
			}
		}

		#endregion Internal 
		
		#endregion Override Properties

		#region Public 

		public RelativeDateRangeDuration Duration
		{
			get
			{
				return _duration;
			}
			set
			{
				// An unchanged value returns before verification and before reaching the change
				// table.
				if ( this.Duration == value )
					return;

				Utilities.VerifyEnumValue( value );

				// The entry at DurationID is wired to SetDurationCore as its core setter.
				_ChangeInfos[ DurationID ].UpdateProperty( this, value );
			}
		}

		/// <summary>
		/// Writes the field without checks and raises OnModified; it is reached through the change
		/// table rather than directly from the property.
		/// </summary>
		private void SetDurationCore
		(
			RelativeDateRangeDuration value
		)
		{
			_duration = value;

			this.OnModified();
		}

		public RelativeDateRangeOffset Offset
		{
			get
			{
				return _offset;
			}
			set
			{
				if ( this.Offset == value )
					return;

				Utilities.VerifyEnumValue( value );

				_ChangeInfos[ OffsetID ].UpdateProperty( this, value );
			}
		}

		private void SetOffsetCore
		(
			RelativeDateRangeOffset value
		)
		{
			_offset = value;

			this.OnModified();
		}

		#endregion Public 

		#endregion Properties

		#region Fields 

		private const int DurationID = 0;
		private const int OffsetID = 1;
		private const int NextID = 2;

		private RelativeDateRangeDuration _duration;
		private RelativeDateRangeOffset _offset;

		#endregion Fields

		#region Change Infos 

		private static ChangeInfo CreateChangeInfo<TValue>
		(
			string name,
			 Func<RelativeDateRangeFilter, TValue> getter,
			 Action<RelativeDateRangeFilter, TValue> setter,
			 Action<RelativeDateRangeFilter, TValue> setterCore = null,
			bool isUndoable = true,
			bool isTransactional = true,
			WorksheetPermissions permissionsRequired = WorksheetPermissions.Filter
														
		)
		{
			return new ChangeInfo<RelativeDateRangeFilter, TValue>(
				name,
				ExcelChangeAction.Filter,
				getter,
				setter,
				setterCore,
				isUndoable,
				permissionsRequired,
				isTransactional );
		}

		private static ChangeInfo[] CreateChangeInfos()
		{
			// Sized for the two IDs, DurationID 0 and OffsetID 1. Each entry pairs the public
			// property as getter and setter with its core setter, using Filter permission and the
			// undoable and transactional defaults.
			var changeInfos = new ChangeInfo[ 2 ];

			ChangeInfo.PopulateArray(
				changeInfos,
				DurationID,
				CreateChangeInfo(
					"Duration",
					( d ) => d.Duration,
					( d, v ) => d.Duration = v,
					( d, v ) => d.SetDurationCore( v ) ) );

			ChangeInfo.PopulateArray(
				changeInfos,
				OffsetID,
				CreateChangeInfo(
					"Offset",
					( d ) => d.Offset,
					( d, v ) => d.Offset = v,
					( d, v ) => d.SetOffsetCore( v ) ) );

			return changeInfos;
		}

		private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();

		#endregion Change Infos
	}
}
