using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// What a balloon tip shows and how: caption, text (or a control of the caller's), icon, colours, fonts, shape, size
    /// and how long it stays. A null font means the tip window's font (the caption in bold); a null
    /// <see cref="Shape"/> means a rectangle; <see cref="Delay"/> 0 keeps the tip until it is hidden; a
    /// <see cref="MaxWidth"/>/<see cref="MaxHeight"/> of 0 sets no limit on the size measured when <see cref="AutoSize"/> is on.
    /// </summary>
    [TypeConverter(typeof(Design.BalloonTipInfoConverter))]
    internal class BalloonTipInformation : ICloneable
    {
        public bool AutoSize { get; set; } = true;
        public Color BackColor { get; set; } = SystemColors.Info;
        public string Caption { get; set; } = string.Empty;
        public Font CaptionFont { get; set; }
        public Color CaptionForeColor { get; set; } = SystemColors.InfoText;
        public Control CustomControl { get; set; }
        public Icon CustomIcon { get; set; }
        /// <summary>Milliseconds the tip stays shown; 0 keeps it until hidden.</summary>
        public int Delay { get; set; }
        public GradientEffect GradientEffect { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public ToolTipIcon IconType { get; set; } = ToolTipIcon.None;
        public int MaxWidth { get; set; }
        public int MaxHeight { get; set; }
        public FrameShape Shape { get; set; }
        public bool ShowCloseButton { get; set; }
        public string Text { get; set; } = string.Empty;
        public Font TextFont { get; set; }
        public Color TextForeColor { get; set; } = SystemColors.InfoText;
        /// <summary>Paints the system's tip colour instead of <see cref="BackColor"/> and <see cref="GradientEffect"/>.</summary>
        public bool UseVisualStyleBackColor { get; set; }

        public Size Size
        {
            get { return new Size(Width, Height); }
            set
            {
                Width = value.Width;
                Height = value.Height;
            }
        }

        public object Clone()
        {
            BalloonTipInformation clone = (BalloonTipInformation)MemberwiseClone();
            if (GradientEffect != null)
                clone.GradientEffect = (GradientEffect)GradientEffect.Clone();
            return clone;
        }
    }
}
