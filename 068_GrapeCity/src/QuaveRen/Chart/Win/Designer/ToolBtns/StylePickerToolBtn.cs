/*
 * Shows a style editor inside a drop-down and reports the style the user picks. When the editor's
 * value changes, the chosen name is stored. StyleChanged is then raised with the template that
 * StyleManager returns for ObjectType and that name, and the drop-down closes. ObjectType and
 * ObjectValue are passed through to the hosted editor. OnObjectChanged works the name out from the
 * value last given to the ObjectValue setter, so that setter should run before it. The button face
 * draws the current name.
 */
using System;
using GrapeCity.QuaveRen.Chart.Win.Support;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Win.Styling;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns
{
	using Graphics = System.Drawing.Graphics;
    internal sealed class StylePickerToolBtn : ToolStripDropDown, IButtonRenderer
    {
        /// <summary>
        /// The property accessors reach this editor through Items[0], so it must stay the first
        /// item added.
        /// </summary>
        private StyleEditorControl control = new StyleEditorControl();
        private string styleName = string.Empty;
        private Type objectType;
        private object objectValue;
        public ObjectEventHandler StyleChanged;

        public StylePickerToolBtn()
        {
            control.BackColor = System.Drawing.Color.AliceBlue;
            control.Size = new System.Drawing.Size(132, 98);
            control.Value = this.styleName;
            control.ValueChanged += new EventHandler(this.ctl_Picked);
            ToolStripControlHost tboxHost = new ToolStripControlHost(control);
            // AutoSize is off so the host keeps the editor's fixed 132x98 size.
            tboxHost.AutoSize = false;
            tboxHost.Size = control.Size;
            this.Items.Add(tboxHost);
        }

        protected override void OnOpened(EventArgs e)
        {
            base.OnOpened(e);
            // Focus moves to the editor on opening so it gets keyboard input straight away.
            control.Focus();
        }

        public Type ObjectType
        {
            get
            {
                return this.objectType;
            }
            set
            {
                this.objectType = value;
                ((StyleEditorControl)((ToolStripControlHost)this.Items[0]).Control).Type = value;
            }
        }

        public object ObjectValue
        {
            get
            {
                return ((StyleEditorControl)((ToolStripControlHost)this.Items[0]).Control).ObjectValue;
            }
            set
            {
                // OnObjectChanged reads this field, while the getter reads the editor's own value.
                this.objectValue = value;
                ((StyleEditorControl)((ToolStripControlHost)this.Items[0]).Control).ObjectValue = value;
            }
        }

        public object SelectedStyleTemplate
        {
            get
            {
                return GrapeCity.QuaveRen.Chart.Styling.StyleManager.GetValue(ObjectType, styleName);
            }
        }

        public void OnObjectChanged()
        {
            styleName = GrapeCity.QuaveRen.Chart.Styling.StyleManager.GetName(objectValue, null);
        }

        void IButtonRenderer.Draw(Graphics dc, Rectangle rc, bool down, bool over, bool enabled)
        {
            rc.Inflate(0, -1);
            // Moving left by 3 and widening by 3 keeps the right edge in place: x=10, w=50 becomes
            // x=7, w=53, which still ends at 60.
            rc.Offset(-3, 0);
            int width = rc.Width + 3;
            rc.Width = width;
            dc.FillRectangle(SystemBrushes.Window, rc);
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Near;
            format.LineAlignment = StringAlignment.Center;
            format.FormatFlags = StringFormatFlags.NoWrap;
            dc.DrawString(styleName, this.Font,
                SystemBrushes.ControlText, rc, format);
            Rectangle r = rc;
            // The border reaches 12 pixels past the text area.
            r.Width += 12;
            dc.DrawRectangle(new Pen(SystemColors.Window), r);

            // The hatch is drawn only when the button is not pressed.
            if (!down)
                HatchPainter.FillHatchBackground(dc, rc);
        }

        private void ctl_Picked(object sender, EventArgs e)
        {
            var control = sender as StyleEditorControl;
            if (control != null)
            {
                this.styleName = control.Value;
                if (StyleChanged != null)
                {
                    // The name is always stored, but no event is raised when its lowercase form
                    // equals the looked-up resource string.
                    if (styleName.ToLower() != ResourceLookup.LookupValue(95228))
                    {
                        StyleChanged(this, GrapeCity.QuaveRen.Chart.Styling.StyleManager.GetValue(ObjectType, styleName));
                    }
                }
            }
            // The drop-down closes after each change of the editor's value.
            if(control.Parent is ToolStripDropDown)
                ((ToolStripDropDown)control.Parent).Close();
        }
    }
}
