/*
 * Provides a time picker made of three scroll columns for hours 0 to 23 and for minutes and
 * seconds 0 to 59, each item a two-digit string. The DateTime property combines the date part kept
 * in _dateTime with the time read from the columns, and writing it updates both. The base class
 * calls InitScrollFields to build the columns at indexes 0, 1 and 2 before InitVlues fills them.
 */
using System;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Layout;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;

using InternalButtonState = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ButtonState;
using VistaVisual = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VistaVisualStyleElement;

namespace GrapeCity.Win.Views
{
    class ScrollTimePicker : ScrollFieldPicker
    {
        public DateTime DateTime
        {
            get
            {
                // Convert.ToInt32 parses the column text, so "07" gives 7. Rebuilding from whole
                // hours, minutes and seconds drops milliseconds: a stored 02:05:09.500 is read
                // back as 02:05:09.000, and the getter also writes that result back to _dateTime.
                int hour = System.Convert.ToInt32(ScrollFields[0].Value);
                int minute = System.Convert.ToInt32(ScrollFields[1].Value);
                int second = System.Convert.ToInt32(ScrollFields[2].Value);
                _dateTime = new DateTime(_dateTime.Year, _dateTime.Month, _dateTime.Day, hour, minute, second);
                return _dateTime;
            }
            set
            {
                _dateTime = value;
                ScrollFields[0].Value = value.Hour.ToString();
                ScrollFields[1].Value = value.Minute.ToString();
                ScrollFields[2].Value = value.Second.ToString();
            }
        }
        /// <summary>
        /// The current moment supplies the date part and the initial time until DateTime is set.
        /// </summary>
        private DateTime _dateTime = DateTime.Now;

        #region public
        public ScrollTimePicker()
            : base()
        {
        }
        #endregion

        protected override void InitScrollFields()
        {
            // Clearing first means repeated initialization never appends extra columns.
            ScrollFields.Clear();
            ScrollFields.Add(CreateScrollField(24));
            ScrollFields.Add(CreateScrollField(60));
            ScrollFields.Add(CreateScrollField(60));
        }

        protected override void InitVlues()
        {
            // This reads the stored value directly rather than the columns. It depends on the
            // base class having filled ScrollFields before this runs.
            ScrollFields[0].Value = _dateTime.Hour.ToString();
            ScrollFields[1].Value = _dateTime.Minute.ToString();
            ScrollFields[2].Value = _dateTime.Second.ToString();
        }

        private ScrollField CreateScrollField(int max)
        {
            // The loop adds max items from 0 to max - 1, formatted with "00", so max 24 yields
            // "00" through "23".
            ScrollField field = new ScrollField(this);
            for (int i = 0; i < max; i++)
            {
                field.Items.Add(i.ToString("00"));
            }
            return field;
        }
    }
}
