/*
 * Edits the watermark text, font family, font size, colour and rotation angle. Binding first fills
 * the font name and size lists, then two-way binds each control to its model property through an
 * adapter that converts between the control's value and the property type. The colour adapter
 * turns the colour box selection into an ARGB integer and back.
 */
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using SmartAssembly.Attributes;

using System.Drawing.Text;
using System.Linq;
using System.Linq.Expressions;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Views.PageSetupViews
{
    [DoNotObfuscate]
    partial class WatermarkControl : UserControl
    {
        public WatermarkControl()
        {
            InitializeComponent();
        }

        public void BindToModel(PageSetupViewModel model)
        {
            // Both lists are filled before the bindings are created, so the combo boxes already
            // hold their items when the adapters attach.
            FillFontsFamilyBox();
            FillFontSizesBox();
            model.TwoWayBind(tbText, m => m.WatermarkText, (t, v) => t.WatermarkText = v, new TextBoxAdapter(tbText, true));
            model.TwoWayBind(cbFontName, m => m.WatermarkFontFamily, (m, v) => m.WatermarkFontFamily = v, new ComboBoxValueAdapter<string>(cbFontName));
            model.TwoWayBind(cbFontSize, m => m.WatermarkFontSizeInPoints, (m, v) => m.WatermarkFontSizeInPoints = v, new ComboBoxValueAdapter<float>(cbFontSize));
            model.TwoWayBind(cbColor, m => m.WatermarkColorARGB, (m, v) => m.WatermarkColorARGB = v, new ColorComboBoxAdapter(cbColor));
            model.TwoWayBind(nudAngle, m => m.WatermarkRotationAngle, (m, s) => m.WatermarkRotationAngle = s, new NudValueAdapter(nudAngle));
        }

        void FillFontSizesBox()
        {
            this.cbFontSize.BeginUpdate();
            this.cbFontSize.Items.Clear();
            // Fixed point sizes from 6 to 72, boxed as float items to match the
            // ComboBoxValueAdapter<float> used for the size box.
            float[] test = { 6, 8, 10, 11, 12, 13, 14, 16, 20, 24, 36, 48, 72 };
            this.cbFontSize.Items.AddRange(test.Cast<object>().ToArray());
            this.cbFontSize.EndUpdate();
        }

        void FillFontsFamilyBox()
        {
            this.cbFontName.BeginUpdate();
            this.cbFontName.Items.Clear();
            // Lists the names of the installed font families and preselects the first one.
            var fonts = new InstalledFontCollection();
            this.cbFontName.Items.AddRange(fonts.Families.Select(family => family.Name).ToArray());
            this.cbFontName.SelectedIndex = 0;
            this.cbFontName.EndUpdate();
        }

        /// <summary>
        /// Maps the ColorBox selection to the int ARGB value that WatermarkColorARGB holds, in both
        /// directions.
        /// </summary>
        internal class ColorComboBoxAdapter : ControlAdapter<int>
        {
            readonly ColorBox _cb;
            public ColorComboBoxAdapter(ColorBox cb)
            {
                _cb = cb;
                _cb.SelectedValueChanged += ValueChanged;
            }

            void ValueChanged(object sender, System.EventArgs e)
            {
                OnContentChanged(_cb.SelectedColor.ToArgb());
            }

            protected override void SetValueImpl(int val)
            {
                var newCol = System.Drawing.Color.FromArgb(val);
                // The assignment is skipped when the box already shows the same colour, so a model
                // update that matches the box leaves it unchanged.
                if (!Equals(newCol, _cb.SelectedColor))
                {
                    _cb.SelectedColor = newCol;
                }
            }

            /// <summary>
            /// Removes the handler that the constructor attached, so the box stops calling this
            /// adapter.
            /// </summary>
            public override void Dispose()
            {
                _cb.SelectedValueChanged -= ValueChanged;
            }
        }
    }
}
