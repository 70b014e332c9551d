/*
 * Holds four alternate-text settings for a date cell: a display pair and an edit pair, each
 * covering the null value and the empty era. Each entry is created lazily by its property getter.
 * The ShouldSerialize methods and Clone check the backing fields directly, so they never create an
 * entry that was not already touched. As with the other alternate-text holders, the settings are
 * copied onto a DateAlternateText object for painting (all four) or for editing (only the edit
 * pair).
 */
namespace GrapeCity.Win.Spread.InputMan.CellType
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    [Serializable, TypeConverter(typeof(CellTypeExpandableObjectConverter))]
    public class DateAlternateTextInfo
    {
        /// <summary>
        /// These fields stay null until their getters run; a null field means the entry still has
        /// its defaults.
        /// </summary>
        private AlternateTextInfo _displayEmptyEra;
        private AlternateTextInfo _displayNull;
        private AlternateTextInfo _emptyEra;
        private AlternateTextInfo _null;

        /// <summary>
        /// Nothing is allocated here, so an unused instance holds four null references.
        /// </summary>
        internal DateAlternateTextInfo()
        {
        }

        [SRDescription("DateAlternateText.DisplayEmptyEra"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public AlternateTextInfo DisplayEmptyEra
        {
            // Reading the property creates the entry on demand. From then on the same instance is
            // returned, so designer edits made through Content serialization persist.
            get
            {
                if (this._displayEmptyEra == null)
                {
                    this._displayEmptyEra = new AlternateTextInfo();
                }
                return this._displayEmptyEra;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), SRDescription("DateAlternateText.DisplayNull")]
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

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), SRDescription("DateAlternateText.EmptyEra")]
        public AlternateTextInfo EmptyEra
        {
            get
            {
                if (this._emptyEra == null)
                {
                    this._emptyEra = new AlternateTextInfo();
                }
                return this._emptyEra;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), SRDescription("DateAlternateText.Null")]
        public AlternateTextInfo Null
        {
            get
            {
                if (this._null == null)
                {
                    this._null = new AlternateTextInfo();
                }
                return this._null;
            }
        }

        /// <summary>
        /// The backing-field test comes first, so an entry that was never created reports false
        /// without the getter allocating it. Otherwise the method checks whether the fore color or
        /// the text is non-default.
        /// </summary>
        internal bool ShouldSerializeNull()
        {
            return ((this._null != null) && (this.Null.ShouldSerializeForeColor() || this.Null.ShouldSerializeText()));
        }

        internal bool ShouldSerializeDisplayNull()
        {
            return ((this._displayNull != null) && (this.DisplayNull.ShouldSerializeForeColor() || this.DisplayNull.ShouldSerializeText()));
        }

        internal bool ShouldSerializeEmptyEra()
        {
            return ((this._emptyEra != null) && (this.EmptyEra.ShouldSerializeForeColor() || this.EmptyEra.ShouldSerializeText()));
        }

        internal bool ShouldSerializeDisplayEmptyEra()
        {
            return ((this._displayEmptyEra != null) && (this.DisplayEmptyEra.ShouldSerializeForeColor() || this.DisplayEmptyEra.ShouldSerializeText()));
        }

        /// <summary>
        /// The target must be a DateAlternateText. Both display entries are reset, while the
        /// EmptyEra and Null settings are copied. Going through this.EmptyEra and this.Null creates
        /// those two entries if they are still null.
        /// </summary>
        internal virtual void InitializeEditingControl(object dateAlternateTextValue)
        {
            DateAlternateText text = dateAlternateTextValue as DateAlternateText;
            text.DisplayNull.ResetText();
            text.DisplayNull.ResetForeColor();
            text.DisplayEmptyEra.ResetText();
            text.DisplayEmptyEra.ResetForeColor();
            this.EmptyEra.InitializeEditingControl(text.EmptyEra);
            this.Null.InitializeEditingControl(text.Null);
        }

        /// <summary>
        /// All four getters run here, so after a paint setup every entry of this object exists,
        /// even ones that were never set.
        /// </summary>
        internal virtual void InitializePaintHelper(object dateAlternateTextValue, bool isGrayScale)
        {
            DateAlternateText text = dateAlternateTextValue as DateAlternateText;
            this.DisplayEmptyEra.InitializePaintHelper(text.DisplayEmptyEra, isGrayScale);
            this.DisplayNull.InitializePaintHelper(text.DisplayNull, isGrayScale);
            this.EmptyEra.InitializePaintHelper(text.EmptyEra, isGrayScale);
            this.Null.InitializePaintHelper(text.Null, isGrayScale);
        }

        /// <summary>
        /// Only entries that already exist are cloned. Missing ones stay null in the copy and are
        /// still created lazily there, so a fresh instance clones to another empty one.
        /// </summary>
        internal object Clone()
        {
            DateAlternateTextInfo tinfo = new DateAlternateTextInfo();
            if (this._displayEmptyEra != null)
            {
                tinfo._displayEmptyEra = this._displayEmptyEra.Clone();
            }
            if (this._displayNull != null)
            {
                tinfo._displayNull = this._displayNull.Clone();
            }
            if (this._emptyEra != null)
            {
                tinfo._emptyEra = this._emptyEra.Clone();
            }
            if (this._null != null)
            {
                tinfo._null = this._null.Clone();
            }
            return tinfo;
        }
    }
}
