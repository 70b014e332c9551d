/*
 * Marks a format-part class with the culture it belongs to, the date-time token kind it renders,
 * and a settable alternate culture; only classes can carry it.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class CalendarFormatAttribute : Attribute
    {
        public CalendarFormatAttribute(CultureFlags calendar, DateTimeFormatToken kind)
        {
            this.Calendar = calendar;
            this.Kind = kind;
        }

        // 区域标签
        public CultureFlags Calendar { get; private set; }

        public DateTimeFormatToken Kind { get; private set; }

        // 显示时的区域类
        public CultureFlags AlternateCalendar { get; set; }
    }
}
