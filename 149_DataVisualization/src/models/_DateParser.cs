/*
 * Implements IDateParser by passing value and format straight to DateTime.parseDate.
 */
using System;
using DataVisualization.core;
using DateTime = DataVisualization.core.DateTime;

namespace DataVisualization.models
{
    class _DateParser: IDateParser
    {
        public DateTime parse(string value, string format)
        {
            return DateTime.parseDate(value, format);
        }
    }
}
