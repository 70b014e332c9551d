/*
 * Edits a Bevel through a color picker and three numeric fields for darkness, lightness and width.
 * Setting Value pushes each part of the bevel into its field, and each field's change handler
 * writes its converted number or color back into the held bevel and raises this control's
 * ValueChanged. A failed conversion is shown through the error provider. Leaving a field that
 * still shows an error puts back that field's RestoredValue and clears the error. Captions come
 * from SR lookups, and a caption whose lookup returns null keeps its designer text and is drawn in
 * red.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Drawing;
using Bevel = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Bevel;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    internal partial class BevelEditor : UserControl, IPropertyBindable
    {
        public event EventHandler ValueChanged;

        public BevelEditor()
        {
            InitializeComponent();

            // The same pattern repeats for every caption: a null lookup leaves the designer text
            // ("Bevel", "Color:" and so on) in place and turns the caption red; otherwise the
            // looked-up text replaces it.
            string grpBevel = SR.GetString("BevelEditor.grpBevel");
            if (grpBevel == null)
            {
                this.grpBevel.ForeColor = Color.Red;
            }
            else
            {
                this.grpBevel.Text = SR.GetString("BevelEditor.grpBevel");
            }

            string lblBevelColor = SR.GetString("BevelEditor.lblBevelColor");
            if (lblBevelColor == null)
            {
                this.lblBevelColor.ForeColor = Color.Red;
            }
            else
            {
                this.lblBevelColor.Text = SR.GetString("BevelEditor.lblBevelColor");
            }

            string lblBevelDarkness = SR.GetString("BevelEditor.lblBevelDarkness");
            if (lblBevelDarkness == null)
            {
                this.lblBevelDarkness.ForeColor = Color.Red;
            }
            else
            {
                this.lblBevelDarkness.Text = SR.GetString("BevelEditor.lblBevelDarkness");
            }

            string lblBevelLightness = SR.GetString("BevelEditor.lblBevelLightness");
            if (lblBevelLightness == null)
            {
                this.lblBevelLightness.ForeColor = Color.Red;
            }
            else
            {
                this.lblBevelLightness.Text = SR.GetString("BevelEditor.lblBevelLightness");
            }

            string lblBevelWidth = SR.GetString("BevelEditor.lblBevelWidth");
            if (lblBevelWidth == null)
            {
                this.lblBevelWidth.ForeColor = Color.Red;
            }
            else
            {
                this.lblBevelWidth.Text = SR.GetString("BevelEditor.lblBevelWidth");
            }
        }

        /// <summary>
        /// The bevel being edited starts as Bevel.Default; the field handlers update its Darkness,
        /// Lightness, Width and Color one at a time.
        /// </summary>
        private Bevel _value = Bevel.Default;

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ReadOnly
        {
            get
            {
                return this._readOnly;
            }
            // Read-only is expressed by disabling the whole control, so none of the child fields
            // can take focus or input; the flag itself is only kept to report it back.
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

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object Value
        {
            get
            {
                return this._value;
            }
            // The value must be a Bevel, or the cast throws. _value is replaced before the fields
            // are set, so any field change handler that runs during the following assignments
            // updates the new bevel, not the old one.
            set
            {
                _value = (Bevel)value;
                colorComboBoxBevelColor.Value = _value.Color;
                numLightness.Value = _value.Lightness;
                numDarkness.Value = _value.Darkness;
                numWidth.Value = _value.Width;
            }
        }

        /// <summary>
        /// Returning false keeps Value out of designer code serialization, matching the Hidden
        /// attribute above.
        /// </summary>
        protected bool ShouldSerializeValue()
        {
            return false;
        }

        [Browsable(false)]
        public Type[] CanBindTypes
        {
            // Bevel is the only type this editor declares it can bind to.
            get
            {
                return new Type[] { typeof(Bevel) };
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object RestoredValue
        {
            get
            {
                return this._storedValue;
            }
            // Accepts only a Bevel snapshot; any other type fails the cast.
            set
            {
                _storedValue = (Bevel)value;
            }
        }

        /// <summary>
        /// An error text still shown on leave means the typed value was never applied, so the field
        /// reverts to its RestoredValue and the error is removed. The same rule holds for width,
        /// lightness and color below.
        /// </summary>
        private void numDarkness_Leave(object sender, EventArgs e)
        {
            if (this.errorProvider.GetError(this.numDarkness) != string.Empty)
            {
                this.numDarkness.Value = this.numDarkness.RestoredValue;
                this.errorProvider.SetError(this.numDarkness, string.Empty);
            }
        }

        private void numWidth_Leave(object sender, EventArgs e)
        {
            if (this.errorProvider.GetError(this.numWidth) != string.Empty)
            {
                this.numWidth.Value = this.numWidth.RestoredValue;
                this.errorProvider.SetError(this.numWidth, string.Empty);
            }
        }

        private void numLightness_Leave(object sender, EventArgs e)
        {
            if (this.errorProvider.GetError(this.numLightness) != string.Empty)
            {
                this.numLightness.Value = this.numLightness.RestoredValue;
                this.errorProvider.SetError(this.numLightness, string.Empty);
            }
        }

        /// <summary>
        /// The old error is cleared first, so a successful conversion removes an earlier message.
        /// Convert.ToInt32 maps a null field value to 0, and anything that fails, either in the
        /// conversion or in the bevel's setter, leaves Darkness unchanged and shows the message.
        /// ValueChanged is raised in both cases.
        /// </summary>
        private void numberDarkness_ValueChanged(object sender, EventArgs e)
        {
            this.errorProvider.SetError(this.numDarkness, string.Empty);
            try
            {
                int num = Convert.ToInt32(this.numDarkness.Value);
                this._value.Darkness = num;
            }
            catch (Exception ex)
            {
                this.errorProvider.SetError(this.numDarkness, ex.Message);
            }
            this.OnValueChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Same flow as darkness; the field allows at most three integer digits, so an entry such
        /// as 999 reaches the bevel unchanged unless its setter rejects it.
        /// </summary>
        private void numberLightness_ValueChanged(object sender, EventArgs e)
        {
            this.errorProvider.SetError(this.numLightness, string.Empty);
            try
            {
                int num = Convert.ToInt32(this.numLightness.Value);
                this._value.Lightness = num;
            }
            catch (Exception ex)
            {
                this.errorProvider.SetError(this.numLightness, ex.Message);
            }
            this.OnValueChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Same flow again. With up to nine digits, the largest entry, 999,999,999, still fits in
        /// an int (limit 2,147,483,647), so an error here would have to come from the bevel's Width
        /// setter.
        /// </summary>
        private void numberWidth_ValueChanged(object sender, EventArgs e)
        {
            this.errorProvider.SetError(this.numWidth, string.Empty);
            try
            {
                int num = Convert.ToInt32(this.numWidth.Value);
                this._value.Width = num;
            }
            catch (Exception ex)
            {
                this.errorProvider.SetError(this.numWidth, ex.Message);
            }
            this.OnValueChanged(EventArgs.Empty);
        }
        
        /// <summary>
        /// Unlike the numeric handlers, ValueChanged is raised only after the color has been
        /// stored; a failed cast or assignment only shows the error. Modified is cleared once the
        /// color is accepted, and ColorEditor raises its own ValueChanged only while Modified is
        /// true.
        /// </summary>
        private void colorComboBoxBevelColor_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                this.errorProvider.SetError(this.colorComboBoxBevelColor, string.Empty);
                this._value.Color = (Color)this.colorComboBoxBevelColor.Value;
                this.colorComboBoxBevelColor.Modified = false;
                this.OnValueChanged(EventArgs.Empty);
            }
            catch (Exception ex)
            {
                this.errorProvider.SetError(this.colorComboBoxBevelColor, ex.Message);
            }
        }

        /// <summary>
        /// The null check covers the case where nothing has subscribed.
        /// </summary>
        private void OnValueChanged(EventArgs e)
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, e);
            }
        }
        
        /// <summary>
        /// The combo box's RestoredValue is captured when it gains focus, so an error here reverts
        /// it to the color it had on entry.
        /// </summary>
        private void colorComboBoxBevelColor_Leave(object sender, EventArgs e)
        {
            if (this.errorProvider.GetError(this.colorComboBoxBevelColor) != string.Empty)
            {
                this.colorComboBoxBevelColor.Value = this.colorComboBoxBevelColor.RestoredValue;
                this.errorProvider.SetError(this.colorComboBoxBevelColor, string.Empty);
            }
        }

        /// <summary>
        /// Errors reported by the combo box itself flow through the same provider, which the Leave
        /// handler then uses to decide whether to revert.
        /// </summary>
        private void colorComboBoxBevelColor_ErrorDisappered(object sender, EventArgs e)
        {
            this.errorProvider.SetError(this.colorComboBoxBevelColor, string.Empty);
        }

        private void colorComboBoxBevelColor_ErrorRaised(object sender, ErrorEventArgs e)
        {
            this.errorProvider.SetError(this.colorComboBoxBevelColor, e.GetException().Message);
        }

        /// <summary>
        /// Backs ReadOnly; the value is kept in step with Enabled only through the setter.
        /// </summary>
        private bool _readOnly;
        /// <summary>
        /// Backs RestoredValue.
        /// </summary>
        private Bevel _storedValue;
    }
}
