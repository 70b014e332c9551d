/*
 * Plain holder pairing a control type and element type with callbacks that apply or reapply a
 * color; it has no behavior.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Theming
{
    public class ColorableElement
    {
        public System.Action<ColorableElement> ReApplyColor;

        public ControlType ControlType { get; set; }

        public ElementType ElementType { get; set; }

        public Action<Color> ApplyColor { get; set; }

        public ColorableElement()
        {
        }
    }
}
