using System;
using System.ComponentModel;
using System.Drawing;
using GrapeCity.Win.Views.MVC;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// The colours and gradient of a kind of list item (the selected and the disabled items of a
    /// list box or combo list). The list's render listens to it: every change of a colour or of the
    /// gradient, or inside the gradient, is raised as an object change that redraws the list.
    /// ItemStyleInfo is the cell type's serializable copy and sets one of these up.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ItemStyle : INotifyObject
    {
        private readonly bool _backColorAllowTransparence;
        private readonly Color _defaultBackColor;
        private readonly Color _defaultForeColor;
        private Color _backColor;
        private Color _foreColor;
        private GradientEffect _gradientEffect;
        private ObjectChangedEventHandler _objectChanged;

        internal ItemStyle(Color defaultBackColor, Color defaultForeColor, bool backColorAllowTransparence)
        {
            _defaultBackColor = defaultBackColor;
            _defaultForeColor = defaultForeColor;
            _backColor = defaultBackColor;
            _foreColor = defaultForeColor;
            _backColorAllowTransparence = backColorAllowTransparence;
        }

        /// <summary>Color.Empty restores the default; a translucent colour is refused where the style does not allow it.</summary>
        [SRCategory("Category.Appearance")]
        [SRDescription("ItemStyle.BackColor")]
        public Color BackColor
        {
            get { return _backColor; }
            set
            {
                if (value.IsEmpty)
                {
                    value = DafaultBackColor;
                }
                if (!_backColorAllowTransparence && value.A < 255)
                {
                    throw new ArgumentException(SR.GetString("ArgumentException.ColorException", "BackColor"));
                }
                if (value != _backColor)
                {
                    _backColor = value;
                    OnObjectChanged(new ObjectChangedEventArgs("BackColor", true));
                }
            }
        }

        [SRCategory("Category.Appearance")]
        [SRDescription("ItemStyle.ForeColor")]
        public Color ForeColor
        {
            get { return _foreColor; }
            set
            {
                if (value.IsEmpty)
                {
                    value = DafaultForeColor;
                }
                if (value != _foreColor)
                {
                    _foreColor = value;
                    OnObjectChanged(new ObjectChangedEventArgs("ForeColor", true));
                }
            }
        }

        internal virtual Color DafaultBackColor
        {
            get { return _defaultBackColor; }
        }

        internal virtual Color DafaultForeColor
        {
            get { return _defaultForeColor; }
        }

        [DefaultValue(null)]
        [SRCategory("Category.Appearance")]
        [SRDescription("ItemStyle.GradientEffect")]
        public GradientEffect GradientEffect
        {
            get { return _gradientEffect; }
            set
            {
                if (!ReferenceEquals(_gradientEffect, value))
                {
                    if (_gradientEffect != null)
                    {
                        _gradientEffect.StartColorChanged -= GradientEffect_Changed;
                        _gradientEffect.EndColorChanged -= GradientEffect_Changed;
                        _gradientEffect.GradientDirectionChanged -= GradientEffect_Changed;
                        _gradientEffect.GradientStyleChanged -= GradientEffect_Changed;
                    }
                    _gradientEffect = value;
                    if (value != null)
                    {
                        value.StartColorChanged += GradientEffect_Changed;
                        value.EndColorChanged += GradientEffect_Changed;
                        value.GradientDirectionChanged += GradientEffect_Changed;
                        value.GradientStyleChanged += GradientEffect_Changed;
                    }
                    OnObjectChanged(new ObjectChangedEventArgs("GradientEffect", true));
                }
            }
        }

        private void GradientEffect_Changed(object sender, EventArgs e)
        {
            OnObjectChanged(new ObjectChangedEventArgs("GradientEffect", true));
        }

        internal bool ShouldSerializeBackColor()
        {
            return BackColor != DafaultBackColor;
        }

        public void ResetBackColor()
        {
            BackColor = DafaultBackColor;
        }

        internal bool ShouldSerializeForeColor()
        {
            return ForeColor != DafaultForeColor;
        }

        public void ResetForeColor()
        {
            ForeColor = DafaultForeColor;
        }

        internal bool ShouldSerializeGradientEffect()
        {
            return GradientEffect != null;
        }

        public void ResetGradientEffect()
        {
            GradientEffect = null;
        }

        /// <summary>A copy with the same defaults and colours and its own copy of the gradient; it has no listeners.</summary>
        internal ItemStyle Clone()
        {
            ItemStyle style = new ItemStyle(_defaultBackColor, _defaultForeColor, _backColorAllowTransparence);
            style._backColor = _backColor;
            style._foreColor = _foreColor;
            if (_gradientEffect != null)
            {
                style.GradientEffect = (GradientEffect)_gradientEffect.Clone();
            }
            return style;
        }

        event ObjectChangedEventHandler INotifyObject.ObjectChanged
        {
            add { _objectChanged += value; }
            remove { _objectChanged -= value; }
        }

        private void OnObjectChanged(ObjectChangedEventArgs e)
        {
            _objectChanged?.Invoke(this, e);
        }
    }
}
