/*
 * Holds four alternate text settings for number cells: for a null or zero value and for a null or
 * zero display value, each created on first access. The ShouldSerialize methods check the backing
 * fields, so asking whether to serialize never creates an instance. InitializeEditingControl and
 * InitializePaintHelper copy the settings onto a NumberAlternateText object, and Clone copies only
 * the settings that have already been created.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using GrapeCity.Win.Spread.InputMan.CellType.Design;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// Manage alternate text of number by zero, null and others.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(CellTypeExpandableObjectConverter))]
    public class NumberAlternateTextInfo
    {
        /// <summary>
        /// These stay null until the matching property is first read; null is treated as nothing to
        /// serialize or clone.
        /// </summary>
        private AlternateTextInfo _null;
        private AlternateTextInfo _displayNull;
        private AlternateTextInfo _zero;
        private AlternateTextInfo _displayZero;

        internal NumberAlternateTextInfo()
        {
        }

        /// <summary>
        /// Gets the alternate text when normal value is null.
        /// </summary>
        [SRDescription("NumberAlternateText.Null")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public AlternateTextInfo Null
        {
            get
            {
                // The property never returns null; the first read creates an instance with its own
                // defaults, and later reads return that same instance.
                if (this._null == null)
                {
                    this._null = new AlternateTextInfo();
                }

                return this._null;
            }
        }

        /// <summary>
        /// Gets the alternate text when display value is null.
        /// </summary>
        [SRDescription("NumberAlternateText.DisplayNull")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public AlternateTextInfo DisplayNull
        {
            get
            {
                if (this._displayNull == null)
                {
                    this._displayNull = new AlternateTextInfo();
                }

                return this._displayNull;
            }
        }

        /// <summary>
        /// Gets the alternate text when normal value is zero.
        /// </summary>
        [SRDescription("NumberAlternateText.Zero")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public AlternateTextInfo Zero
        {
            get
            {
                if (this._zero == null)
                {
                    this._zero = new AlternateTextInfo();
                }

                return this._zero;
            }
        }

        /// <summary>
        /// Gets the alternate text when display value is zero.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [SRDescription("NumberAlternateText.DisplayZero")]
        public AlternateTextInfo DisplayZero
        {
            get
            {
                if (this._displayZero == null)
                {
                    this._displayZero = new AlternateTextInfo();
                }

                return this._displayZero;
            }
        }

        internal bool ShouldSerializeNull()
        {
            // Checks the field, not the property, so this query does not create the object; it
            // serializes only when the object reports a fore color or text worth serializing.
            if (this._null == null)
            {
                return false;
            }

            return this.Null.ShouldSerializeForeColor()
                || this.Null.ShouldSerializeText();
        }

        internal bool ShouldSerializeDisplayNull()
        {
            if (this._displayNull == null)
            {
                return false;
            }

            return this.DisplayNull.ShouldSerializeForeColor()
                || this.DisplayNull.ShouldSerializeText();
        }

        internal bool ShouldSerializeZero()
        {
            if (this._zero == null)
            {
                return false;
            }

            return this.Zero.ShouldSerializeForeColor()
                || this.Zero.ShouldSerializeText();
        }

        internal bool ShouldSerializeDisplayZero()
        {
            if (this._displayZero == null)
            {
                return false;
            }

            return this.DisplayZero.ShouldSerializeForeColor()
                || this.DisplayZero.ShouldSerializeText();
        }

        /// <summary>
        /// The argument must be a NumberAlternateText, otherwise the cast yields null and the first
        /// member access throws. The control's display-null and display-zero settings are reset to
        /// their defaults rather than copied, while the zero and null settings are copied from this
        /// instance, creating them here if they are absent.
        /// </summary>
        internal virtual void InitializeEditingControl(object numberAlternateTextValue)
        {
            NumberAlternateText numberAlternateText = numberAlternateTextValue as NumberAlternateText;
            numberAlternateText.DisplayNull.ResetForeColor();
            numberAlternateText.DisplayNull.ResetText();
            numberAlternateText.DisplayZero.ResetForeColor();
            numberAlternateText.DisplayZero.ResetText();
            this.Zero.InitializeEditingControl(numberAlternateText.Zero);
            this.Null.InitializeEditingControl(numberAlternateText.Null);
        }

        /// <summary>
        /// Painting copies all four settings, passing isGrayScale on to each; like the editing
        /// path, it creates any missing setting objects on this instance.
        /// </summary>
        internal virtual void InitializePaintHelper(object numberAlternateTextValue, bool isGrayScale)
        {
            NumberAlternateText numberAlternateText = numberAlternateTextValue as NumberAlternateText;
            this.DisplayZero.InitializePaintHelper(numberAlternateText.DisplayZero, isGrayScale);
            this.DisplayNull.InitializePaintHelper(numberAlternateText.DisplayNull, isGrayScale);
            this.Zero.InitializePaintHelper(numberAlternateText.Zero, isGrayScale);
            this.Null.InitializePaintHelper(numberAlternateText.Null, isGrayScale);
        }

        /// <summary>
        /// Copies only the settings that already exist, each through its own Clone, so untouched
        /// ones stay null in the copy and still report nothing to serialize.
        /// </summary>
        internal object Clone()
        {
            NumberAlternateTextInfo ret = new NumberAlternateTextInfo();

            if (this._displayZero != null)
            {
                ret._displayZero = this._displayZero.Clone();
            }
            if (this._displayNull != null)
            {
                ret._displayNull = this._displayNull.Clone();
            }
            if (this._zero != null)
            {
                ret._zero = this._zero.Clone();
            }
            if (this._null != null)
            {
                ret._null = this._null.Clone();
            }
            return ret;
        }
    }
}
