using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// The cell type's serializable mirror of the list's header pane (ListHeaderPane): height,
    /// auto height, visibility, font (unset: the list's), back colour and gradient, handed over by
    /// InitializeEditingControl.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ListHeaderPaneInfo : ISerializable
    {
        private int _height = -1;
        private bool _autoHeight = true;
        private bool _visible = true;
        private Font _font;
        private Color _backColor = SystemColors.Control;
        private GradientEffect _gradientEffect;

        public ListHeaderPaneInfo()
        {
        }

        /// <summary>The set height; with AutoHeight the editing control's header follows its font instead.</summary>
        public int Height
        {
            get { return _height == -1 ? ListHeaderPane.LISTHEADERHEIGHT : _height; }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("Height",
                        SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "Height", value, 0));
                }
                _height = Math.Min(value, 32767);
            }
        }

        [DefaultValue(true)]
        public bool AutoHeight
        {
            get { return _autoHeight; }
            set { _autoHeight = value; }
        }

        [DefaultValue(true)]
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        public Font Font
        {
            get { return _font; }
            set { _font = value; }
        }

        [DefaultValue(typeof(Color), "Control")]
        public Color BackColor
        {
            get { return _backColor; }
            set { _backColor = value.IsEmpty ? SystemColors.Control : value; }
        }

        [DefaultValue(null)]
        public GradientEffect GradientEffect
        {
            get { return _gradientEffect; }
            set { _gradientEffect = value; }
        }

        internal bool ShouldSerializeHeight()
        {
            return _height != -1;
        }

        internal bool ShouldSerializeFont()
        {
            return _font != null;
        }

        internal object Clone()
        {
            ListHeaderPaneInfo clone = (ListHeaderPaneInfo)MemberwiseClone();
            if (_gradientEffect != null)
            {
                clone._gradientEffect = (GradientEffect)_gradientEffect.Clone();
            }
            return clone;
        }

        internal void InitializeEditingControl(ListHeaderPane pane)
        {
            if (_height == -1)
                pane.ResetHeight();
            else
                pane.Height = _height;
            pane.AutoHeight = _autoHeight;
            pane.Visible = _visible;
            pane.Font = _font;
            pane.BackColor = _backColor;
            pane.GradientEffect = _gradientEffect == null ? null : (GradientEffect)_gradientEffect.Clone();
        }

        protected ListHeaderPaneInfo(SerializationInfo info, StreamingContext context)
        {
            int saveVersion = info.GetInt32("ListHeaderPaneInfo_saveVersion");
            _height = info.GetInt32("_height");
            _autoHeight = info.GetBoolean("_autoHeight");
            _visible = info.GetBoolean("_visible");
            _font = (Font)info.GetValue("_font", typeof(Font));
            _backColor = (Color)info.GetValue("_backColor", typeof(Color));
            _gradientEffect = (GradientEffect)info.GetValue("_gradientEffect", typeof(GradientEffect));
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ListHeaderPaneInfo_saveVersion", 1);
            info.AddValue("_height", _height);
            info.AddValue("_autoHeight", _autoHeight);
            info.AddValue("_visible", _visible);
            info.AddValue("_font", _font);
            info.AddValue("_backColor", _backColor);
            info.AddValue("_gradientEffect", _gradientEffect);
        }
    }
}
