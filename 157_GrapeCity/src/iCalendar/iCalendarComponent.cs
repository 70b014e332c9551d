/*
 * Collects parsed iCalendar items into typed lists and a time-zone dictionary, and maps the
 * top-level RFC2445 names SCALE, METHOD, PRODID and VERSION onto four string properties. AddItem
 * sorts each item by its runtime type. The collection properties create their backing stores on
 * first access, so callers never get null from them. Reads and writes through IPropertyAccessor go
 * to a protected indexer, which asks the virtual GetPropertyDescriptor for a descriptor and then
 * gets or sets the value by reflection. A name with no mapping reads as null, and a write to it is
 * ignored.
 */
#nullable enable
#pragma warning disable CS0067
#pragma warning disable CS8618 // null 非許容のフィールドには、コンストラクター終了時に null 以外の値が入っていなければなりません。Null 許容として宣言することをご検討ください。
#pragma warning disable CS8600 // null リテラルまたは Null の可能性がある値を null 非許容型に変換しています。
#pragma warning disable CS8603 // Null 参照戻り値である可能性があります。
#pragma warning disable CS8625 // null リテラルを null 非許容参照型に変換することはできません。
#pragma warning disable CS8629 // Nullable 値型に Null 値があります。
using System.Collections.Generic;
using System.ComponentModel;

namespace GrapeCity.iCalendar
{
    /// <summary> Class to manage iCalendar Component items. </summary>
    internal class iCalendarComponent : IPropertyAccessor
    {
        /// <summary>
        /// Built once per type and shared by every instance; the lookups below index it by CLR
        /// property name, such as "ProductIdentifier".
        /// </summary>
        private static PropertyDescriptorCollection Properties = TypeDescriptor.GetProperties(typeof(iCalendarComponent));

        /// <summary>
        /// These fields stay null until the matching property is first read, which then creates the
        /// collection.
        /// </summary>
        private List<iCalendarEvent> _events;
        private List<iCalendarTodo> _todoList;
        private List<iCalendarAlarm> _alarms;
        private List<iCalendarJournal> _journals;
        private Dictionary<string, iCalendarTimeZone> _timeZones;

        #region Contructor / Destructor

        public iCalendarComponent()
        {
        }

        #endregion

        #region method
        /// <summary> Add component items. </summary>
        public void AddItem(iCalendarItem item)
        {
            // An item that matches none of the five types, such as a free/busy or nonstandard
            // item, is dropped without notice. For a time zone, Dictionary.Add throws when another
            // zone with the same Id is already stored or when the Id is null.
            if (item is iCalendarEvent)
                this.Events.Add(item as iCalendarEvent);
            else if (item is iCalendarTodo)
                this.TodoList.Add(item as iCalendarTodo);
            else if (item is iCalendarAlarm)
                this.Alarms.Add(item as iCalendarAlarm);
            else if (item is iCalendarJournal)
                this.Journals.Add(item as iCalendarJournal);
            else if (item is iCalendarTimeZone timeZone)
                this.TimeZones.Add(timeZone.Id, timeZone);
        }
        #endregion

        #region Property

        /// <summary> Get Event list. </summary>
        public List<iCalendarEvent> Events
        {
            get
            {
                if (this._events == null)
                {
                    this._events = new List<iCalendarEvent>();
                }

                return this._events;
            }
        }

        /// <summary> Get todo list. </summary>
        public List<iCalendarTodo> TodoList
        {
            get
            {
                if (this._todoList == null)
                {
                    this._todoList = new List<iCalendarTodo>();
                }

                return this._todoList;
            }
        }

        /// <summary> Get Alarm list. </summary>
        public List<iCalendarAlarm> Alarms
        {
            get
            {
                if (this._alarms == null)
                {
                    this._alarms = new List<iCalendarAlarm>();
                }

                return this._alarms;
            }
        }

        /// <summary> Get journal list. </summary>
        public List<iCalendarJournal> Journals
        {
            get
            {
                if (this._journals == null)
                {
                    this._journals = new List<iCalendarJournal>();
                }

                return this._journals;
            }
        }

        /// <summary> Get TimeZone list. </summary>
        public Dictionary<string, iCalendarTimeZone> TimeZones
        {
            get
            {
                if (this._timeZones == null)
                {
                    this._timeZones = new Dictionary<string, iCalendarTimeZone>();
                }

                return this._timeZones;
            }
        }

        /// <summary> Get or set time scale. </summary>
        public string Scale
        {
            get;
            set;
        }

        /// <summary> Get or set method. </summary>
        public string Method
        {
            get;
            set;
        }

        /// <summary> Get or set product identifier. </summary>
        public string ProductIdentifier
        {
            get;
            set;
        }

        /// <summary> Get or set version number. </summary>
        public string Version
        {
            get;
            set;
        }

        /// <summary> Get or the indexer property name of the set RFC2445 format entity. </summary>
        object IPropertyAccessor.this[string propertyName]
        {
            get
            {
                // Forwards to the protected indexer so that a subclass override of
                // GetPropertyDescriptor also applies to callers that use the interface.
                return this[propertyName];
            }

            set
            {
                this[propertyName] = value;
            }
        }

        /// <summary> Get or set the indexer property name of the RFC2445 format entity. </summary>
        protected object this[string propertyName]
        {
            get
            {
                // A null descriptor means the name is not mapped, so the read returns null instead
                // of throwing.
                var descriptor = this.GetPropertyDescriptor(propertyName);
                if (descriptor != null)
                    return descriptor.GetValue(this);
                return null;
            }

            set
            {
                var descriptor = this.GetPropertyDescriptor(propertyName);
                // The value is passed on without conversion, so it must already be a string to
                // suit the four string properties.
                if (descriptor != null)
                    descriptor.SetValue(this, value);
            }
        }
        #endregion

        /// <summary> Get the PropertyDescriptor by the property name. </summary>
        protected virtual PropertyDescriptor GetPropertyDescriptor(string propertyName)
        {
            // Uses an ordinal, case-insensitive comparison, so "prodid" and "PRODID" both resolve
            // to ProductIdentifier.
            if (string.Compare(propertyName, "SCALE", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["Scale"];

            if (string.Compare(propertyName, "METHOD", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["Method"];

            if (string.Compare(propertyName, "PRODID", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["ProductIdentifier"];

            if (string.Compare(propertyName, "VERSION", System.StringComparison.OrdinalIgnoreCase) == 0)
                return Properties["Version"];

            // Returning null is the signal for an unknown name: the indexer getter turns it into a
            // null result and the setter into a no-op.
            return null;
        }
    }
}
