/*
 * Holds the back and fore colors and an optional gradient for an item, with default colors fixed
 * when the object is built. Assigning Color.Empty to either color falls back to its default. The
 * back color can also be restricted to fully opaque values. The ShouldSerialize and Reset pairs
 * compare against those defaults, and InitializeEditingControl uses the same comparison to push
 * only changed colors onto an ItemStyle. Copies are made with Clone, which deep-copies the
 * gradient, and through ISerialization, whose named keys must match between the writer and the
 * serialization constructor.
 */
using System;
using FarPoint.Win;
using System.Drawing;
using System.ComponentModel;
using FarPoint.Win.Spread;
using System.Security.Permissions;
using System.Runtime.Serialization;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// Defines item style for numeric cell type.
    /// </summary>
    [TypeConverter(typeof(CellTypeExpandableObjectConverter))]
    [Serializable]
    public class ItemStyleInfo : ISerializable
    {
        /// <summary>
        /// When false, the BackColor setter rejects any color whose alpha is below 255. It is only
        /// set by the constructors.
        /// </summary>
        private bool _backColorAllowTransparence = true;
        private Color _backColor = Color.Empty;
        private Color _foreColor = Color.Empty;
        /// <summary>
        /// The defaults are fixed once built and are what an assigned Color.Empty resolves to.
        /// </summary>
        private Color _defaultBackColor = Color.Empty;
        private Color _defaultForeColor = Color.Empty;
        /// <summary>
        /// Null means no gradient, matching the DefaultValue(null) on the property.
        /// </summary>
        private GradientEffect _gradientEffect;


        internal ItemStyleInfo(Color defaultBackColor, Color defaultForeColor,
            bool backColorAllowTransparence)
        {
            this._defaultBackColor = defaultBackColor;
            this._defaultForeColor = defaultForeColor;
            // Starting the current colors at the defaults makes both ShouldSerialize methods
            // return false until a color is changed.
            this._backColor = this._defaultBackColor;
            this._foreColor = this._defaultForeColor;
            this._backColorAllowTransparence = backColorAllowTransparence;
        }
        /// <summary>
        /// Gets or sets the backcolor.
        /// </summary>
        [
        SRCategory("Category.Appearance"),
        SRDescription("ItemStyle.BackColor")
        ]
        public Color BackColor
        {
            get
            {
                return _backColor;
            }
            set
            {
                // Because of this, assigning Color.Empty behaves like ResetBackColor.
                if (value.IsEmpty)
                {
                    value = this.DafaultBackColor;
                }
                // For example, Color.FromArgb(128, 255, 0, 0) has A = 128 and throws when
                // transparency is off, while Color.Red has A = 255 and is accepted.
                if (!_backColorAllowTransparence &&
                    value.A < 255)
                {
                    throw new ArgumentException(SR.GetString("ArgumentException.ColorException", "BackColor"));
                }
                if (value != this._backColor)
                {
                    this._backColor = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the forecolor.
        /// </summary>
        [
        SRCategory("Category.Appearance"),
        SRDescription("ItemStyle.ForeColor")
        ]
        public Color ForeColor
        {
            get
            {
                return _foreColor;
            }
            set
            {
                // Unlike BackColor, there is no alpha check here, so translucent fore colors are
                // always accepted.
                if (value == Color.Empty)
                {
                    value = this.DafaultForeColor;
                }
                if (value != this._foreColor)
                {
                    this._foreColor = value;
                }
            }
        }

        /// <summary>
        /// These are virtual, and the setters, ShouldSerialize and Reset methods all read the
        /// defaults through these properties rather than the fields. A subclass override therefore
        /// changes all of them.
        /// </summary>
        internal virtual Color DafaultBackColor
        {
            get
            {
                return this._defaultBackColor;
            }
        }

        internal virtual Color DafaultForeColor
        {
            get
            {
                return this._defaultForeColor;
            }
        }

        /// <summary>
        /// Gradient effect for the item's background
        /// </summary>
        [
        DefaultValue(null),
        SRCategory("Category.Appearance"),
        SRDescription("ItemStyle.GradientEffect")
        ]
        public GradientEffect GradientEffect
        {
            get
            {
                return _gradientEffect;
            }
            set
            {
                if (_gradientEffect != value)
                {
                    _gradientEffect = value;
                }
            }
        }
  

        /// <summary>
        /// Determines whether the BackColor property should be persisted.
        /// </summary>
        /// <returns>True if the Back Color should be persisted, otherwise false.</returns>
        internal bool ShouldSerializeBackColor()
        {
            // Color inequality compares state and name as well as ARGB. So Color.Red and
            // Color.FromArgb(255, 255, 0, 0) count as different, and the latter would be
            // persisted.
            return BackColor != DafaultBackColor;
        }

        /// <summary>
        /// Resets the BackColor to its default value.
        /// </summary>
        internal void ResetBackColor()
        {
            // Goes through the setter, so the opacity check applies to the default too.
            BackColor = DafaultBackColor;
        }


        /// <summary>
        /// Determines whether the ForeColor property should be persisted.
        /// </summary>
        /// <returns>True if the Fore Color should be persisted, otherwise false.</returns>
        internal bool ShouldSerializeForeColor()
        {
            return ForeColor != DafaultForeColor;
        }
  
        /// <summary>
        /// Resets the ForeColor to its default value.
        /// </summary>
        internal void ResetForeColor()
        {
            ForeColor = DafaultForeColor;
        }

        internal object Clone()
        {
            // MemberwiseClone copies the colors and flag but shares the GradientEffect reference.
            // The next step gives the copy its own gradient, so edits to one do not reach the
            // other.
            ItemStyleInfo itemStyle = this.MemberwiseClone() as ItemStyleInfo;
            if (this.GradientEffect != null)
            {
                itemStyle.GradientEffect = (GradientEffect)this.GradientEffect.Clone();
            }
            return itemStyle;
        }

        /// <summary>
        /// Initialize ItemStyle by this ItemStyleInfo
        /// </summary>
        /// <param name="style"></param>
        internal void InitializeEditingControl(ItemStyle style)
        {
            // Only a non-default color is copied. Otherwise the target's own ResetBackColor is
            // called instead of receiving this object's default value.
            if (ShouldSerializeBackColor())
            {
                style.BackColor = this.BackColor;
            }
            else
            {
                style.ResetBackColor();
            }
            if (ShouldSerializeForeColor())
            {
                style.ForeColor = this.ForeColor;
            }
            else
            {
                style.ResetForeColor();
            }
            // Passes this object's gradient reference, including null, straight to the style.
            style.GradientEffect = this.GradientEffect;
        }

        #region Serialize

        /// <summary>
        /// Written with every instance under the ItemStyleInfo_saveVersion key.
        /// </summary>
        private const int _saveVersion = 1;

        /// <summary>
        /// Serialization constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected
        ItemStyleInfo(SerializationInfo info, StreamingContext context)
        {
            int ver = info.GetInt32("ItemStyleInfo_saveVersion");
            // Fields are restored directly, bypassing the setters, so neither the Empty fallback
            // nor the opacity check runs on loaded data.
            _backColor = (Color)info.GetValue("_backColor", typeof(Color));
            _backColorAllowTransparence = (bool)info.GetValue("_backColorAllowTransparence", typeof(bool));
            _defaultBackColor = (Color)info.GetValue("_defaultBackColor", typeof(Color));
            _defaultForeColor = (Color)info.GetValue("_defaultForeColor", typeof(Color));
            _foreColor = (Color)info.GetValue("_foreColor", typeof(Color));
            // A null gradient written by GetObjectData comes back as null.
            _gradientEffect = (GradientEffect)info.GetValue("_gradientEffect", typeof(GradientEffect));
        }

       /// <summary>
       /// Serialization
       /// </summary>
       /// <param name="info"></param>
       /// <param name="context"></param>
       public
        void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Each key here must match the name read in the serialization constructor. Renaming
            // one makes previously saved data fail to load.
            info.AddValue("ItemStyleInfo_saveVersion", _saveVersion);
            info.AddValue("_backColor", _backColor);
            info.AddValue("_backColorAllowTransparence", _backColorAllowTransparence);
            info.AddValue("_defaultBackColor", _defaultBackColor);
            info.AddValue("_defaultForeColor", _defaultForeColor);
            info.AddValue("_foreColor", _foreColor);
            info.AddValue("_gradientEffect", _gradientEffect);
        }
        #endregion Serialize
    }
}
