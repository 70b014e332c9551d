/*
 * Implements IStringFormatting: format hands the object and format code to Globalize.format, and
 * defaultFormat chooses a code per data type, "p" for percentage numbers, "n" for other numbers
 * and "d" for dates.
 */
using System;
using DataVisualization.core;

namespace DataVisualization.models
{
    class _StringFormatting : IStringFormatting
    {
        public string format(string format, object obj)
        {
            return Globalize.format(obj, format);
        }

        public string defaultFormat(DataType dataType, bool percentage = false)
        {
            switch (dataType)
            {
                case DataType.Number:
                    if (percentage)
                    {
                        return "p";
                    }
                    return "n";

                case DataType.DateTime:
                    return "d";

                // Any other data type gets an empty format code.
                default:
                    return "";

            }
        }
    }
}
