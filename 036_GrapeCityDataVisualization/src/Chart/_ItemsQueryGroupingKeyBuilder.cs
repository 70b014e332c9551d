/*
 * Computes the value used to group a chart data item. It reads the item's value through the field
 * definition, and when that value is a date it may rebuild the date from some of its parts, chosen
 * by the optional date mode. Other values are returned unchanged.
 */
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ItemsQueryGroupingKeyBuilder : IItemsGroupingKeyBuilder<DataValueType>
    {
        /// <summary>
        /// Supplies the field whose value is read from each item.
        /// </summary>
        private readonly IDataFieldDefinition dataFieldDefinition;
        /// <summary>
        /// Optional; when null, dates are returned exactly as read.
        /// </summary>
        private readonly DateMode? dateMode;

        public _ItemsQueryGroupingKeyBuilder(IDataFieldDefinition dataFieldDefinition, DateMode? dateMode = null)
        {
            this.dataFieldDefinition = dataFieldDefinition;
            this.dateMode = dateMode;
        }

        public DataValueType _buildGroupingKey(object item)
        {
			// The whole item is handed to the field, which extracts its value.
			DataValueType key = this.dataFieldDefinition._dataField._toValue(item);

			if (key.dateCheckMethod())
            {
				TypeScript.Date date = key.dateCast();

                if (this.dateMode == DateMode.Year)
                {
                    // Year mode keeps only the year, so 2021-07-15 14:30 becomes January 1, 2021,
                    // with month index 0 and day 1.
                    return new TypeScript.Date(date.getFullYear(), 0, 1);
                }

                if (this.dateMode == DateMode.Quarter)
                {
                    return new TypeScript.Date(date.getFullYear(), date.getMonth(), 1);
                }

                if (this.dateMode == DateMode.YearMonth || this.dateMode == DateMode.YearMonthDate)
                {
					return new TypeScript.Date(date.getFullYear(), date.getMonth(), date.getDate());
                }

				// From here on, each mode keeps one more time component than the one before it,
				// and the rest are left at their defaults.
				if (this.dateMode == DateMode.YearMonthDateTime)
				{
					return new TypeScript.Date(date.getFullYear(), date.getMonth(), date.getDate(), date.getHours());
				}

				if (this.dateMode == DateMode.YearMonthDateTimeMinute)
				{
					return new TypeScript.Date(date.getFullYear(), date.getMonth(), date.getDate(), date.getHours(), date.getMinutes());
				}

				if (this.dateMode == DateMode.YearMonthDateTimeMinuteSecond)
				{
					return new TypeScript.Date(date.getFullYear(), date.getMonth(), date.getDate(), date.getHours(), date.getMinutes(), date.getSeconds());
				}

				if (this.dateMode == DateMode.YearMonthDateTimeMinuteSecondMs)
				{
					return new TypeScript.Date(date.getFullYear(), date.getMonth(), date.getDate(), date.getHours(), date.getMinutes(), date.getSeconds(), date.getMilliseconds());
				}
            }

            // Reached for non-date values, and for dates whose date mode is null or matches none
            // of the branches above.
            return key;
        }
    }
}
