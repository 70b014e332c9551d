/*
 * Tags a field with a date-time format token kind, exposed read-only through Kind; only fields can
 * carry it.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    [AttributeUsage(AttributeTargets.Field)]
    internal class FormatKindAttribute : Attribute
    {
        public FormatKindAttribute(DateTimeFormatToken kind)
        {
            this.Kind = kind;
        }

        public DateTimeFormatToken Kind { get; private set; }
    }
}
