/*
 * A color combo box that can be bound to Color properties. Each change of its Modified state is
 * turned into at most one ValueChanged notification, after which Modified is reset. Entering the
 * control stores the current color as RestoredValue, so a container can put that color back after
 * an invalid edit. ReadOnly disables the control.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    internal class ColorEditor : ColorComboBox, IPropertyBindable, IInnerError
    {
        #region Constructors and Destructor
        public ColorEditor()
        {
            // Modified-state changes are the only trigger for ValueChanged here.
            this.ModifiedChanged += delegate(object sender, EventArgs e)
            {
                OnValueChanged(this, EventArgs.Empty);
            };
        }
        #endregion


        #region Event
        /// <summary>
        /// Nothing happens unless Modified is true. Clearing it afterwards means that any further
        /// ModifiedChanged call arrives with Modified false and stops at the check, so one edit
        /// yields one ValueChanged.
        /// </summary>
        private void OnValueChanged(object sender, EventArgs e)
        {
            if (this.Modified)
            {
                if (this.ValueChanged != null)
                {
                    this.ValueChanged(this, EventArgs.Empty);
                }
                this.Modified = false;
            }
        }
        #endregion

        #region Fields

        public event EventHandler ValueChanged;
        private bool _readOnly;
        private Color _storedColor = Color.Empty;
        #endregion

        #region Property

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ReadOnly
        {
            get
            {
                return this._readOnly;
            }
            set
            {
                if (value)
                {
                    this.Enabled = false;
                }
                else
                {
                    this.Enabled = true;
                }
                _readOnly = value;
            }
        }

        [Browsable(false)]
        public Type[] CanBindTypes
        {
            get
            {
                return new Type[] { typeof(Color) };
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object RestoredValue
        {
            get
            {
                return this._storedColor;
            }
            // The value must be a Color; other types fail the cast.
            set
            {
                _storedColor = (Color)value;
            }
        }
        #endregion

        protected override void OnEnter(System.EventArgs e)
        {
            base.OnEnter(e);
            // The snapshot is taken after base.OnEnter, on every focus entry, so it holds the
            // color from before the current round of editing.
            RestoredValue = Value;
        }
    }
}
