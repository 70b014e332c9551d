/*
 * Four pickers built on InstancePicker, each passing the type it picks to the base and setting a
 * starting Value: None for anchor and dock styles, Color.Empty for colors, the default cursor for
 * cursors. Only the color picker changes stepping, walking known colors in name order.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Forms
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Windows.Forms;
    [ToolboxItem(false), ToolboxBitmap(typeof(ToolStripContainer))]
    internal class AnchorPicker : InstancePicker
    {
        public AnchorPicker()
            : base(typeof(AnchorStyles))
        {
            this.Value = AnchorStyles.None;
        }
    }
    [ToolboxItem(false), ToolboxBitmap(typeof(ColorDialog))]
    internal class ColorPicker : InstancePicker
    {
        /// <summary>
        /// Every KnownColor member ordered by name, not numeric value, filled once by the static
        /// constructor and shared by all instances.
        /// </summary>
        private static readonly IList<KnownColor> _colorTable;

        public ColorPicker()
            : base(typeof(Color))
        {
            this.Value = Color.Empty;
        }

        /// <summary>
        /// Finds the current color in the sorted table and returns its neighbour, wrapping at both
        /// ends; gives null when Value is null or not a defined KnownColor.
        /// </summary>
        protected override object GetNextSelectValue(bool forward)
        {
            object lastValue = this.Value;
            if (lastValue == null)
                return null;
            KnownColor kc = ((Color)lastValue).ToKnownColor();
            if (!Enum.IsDefined(typeof(KnownColor), kc))
                return null;
            int intOption = _colorTable.IndexOf(kc);
            intOption = (forward) ? intOption + 1 : intOption - 1;
            // Example: with N entries, forward from N-1 gives N and wraps to 0; backward from 0
            // gives -1 and wraps to N-1.
            if (intOption > _colorTable.Count - 1)
                intOption = 0;
            else if (intOption < 0)
                intOption = _colorTable.Count - 1;
            return Color.FromKnownColor(_colorTable[intOption]);
        }
        static ColorPicker()
        {
            _colorTable = new List<KnownColor>();
            var temp = new List<string>();
            foreach (string color in Enum.GetNames(typeof(KnownColor)))
            {
                temp.Add(color);
            }
            // Sorting names rather than values is what makes stepping alphabetical.
            temp.Sort();
            for (int i = 0; i < temp.Count; i++)
            {
                _colorTable.Add((KnownColor)Enum.Parse(typeof(KnownColor), temp[i], true));
            }
        }
    }
    [ToolboxItem(false), ToolboxBitmap(typeof(ToolStripContainer))]
    internal class DockPicker : InstancePicker
    {
        public DockPicker()
            : base(typeof(DockStyle))
        {
            this.Value = DockStyle.None;
        }
    }
    [ToolboxItem(false)]
    internal class CursorPicker : InstancePicker
    {
        public CursorPicker()
            : base(typeof(Cursor))
        {
            this.Value = Cursors.Default;
        }
    }
}
