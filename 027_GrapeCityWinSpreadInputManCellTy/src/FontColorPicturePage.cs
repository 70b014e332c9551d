/*
 * Lets the user edit each writable, browsable Color property of the preview component through a
 * list and a color picker. LoadComponent fills colorList with one ColorItem per such property,
 * holding its current value and name, and selecting an item copies its color into colorComboBox.
 * When the picker's value changes or its error clears, ProcessValueChanged stores the value in the
 * selected item, writes every item's color back to its property and marks the page dirty. Errors
 * from the picker or from a failed write appear through ErrorProvider, and leaving the picker
 * while an error shows puts back its restored value.
 */
using System.Drawing;
using System.Windows.Forms;
using System;
using System.ComponentModel;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    internal partial class FontColorPicturePage : PropertyPageBase
    {
        public FontColorPicturePage()
        {
            InitializeComponent();
            this.Icon = new Icon(new Icon(this.GetType(), "Resources.Font.ico"), 16, 16);   
            this.Text = SR.GetString("FontColorPicturePage.Text");

            this.Dock = DockStyle.Fill;
            //設定呈現字串
            this.lblBackgroundImageLayout.Text = SR.GetString("FontColorPicturePage.lblBackgroundImageLayout");
            this.colorList.SelectedIndexChanged += new EventHandler(colorList_SelectedIndexChanged);
        }

        protected override void LoadComponent()
        {
            // Without a preview component there are no properties to list, so the whole page is
            // disabled instead of loaded.
            if (PreviewComponent == null)
            {
                Enabled = false;
                return;
            }
            colorList.Items.Clear();
            colorList.Sorted = true;

            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(PreviewComponent, false);
            foreach (PropertyDescriptor property in properties)
            {
                // The type is matched by full name, so only plain Color properties are listed and
                // nullable Color properties are not.
                if (property.PropertyType.FullName == "System.Drawing.Color" 
                    && !property.IsReadOnly 
                    && property.IsBrowsable)
                {
                    ColorItem colorItem = new ColorItem((Color)property.GetValue(PreviewComponent), property.Name);
                    colorList.Items.Add(colorItem);
                }
            }
            // Selecting index 0 raises SelectedIndexChanged, which pushes the first item's color
            // into the picker; an empty list leaves nothing selected.
            colorList.SelectedIndex = colorList.Items.Count > 0 ? 0 : -1;
            base.LoadComponent();
        }

        void colorList_SelectedIndexChanged(object sender, EventArgs e)
        {
            ColorItem colorItem = colorList.SelectedItem as ColorItem;
            if (colorItem != null)
                colorComboBox.Value = colorItem.Color;
        }

        void colorComboBox_ErrorRaised(object sender, System.IO.ErrorEventArgs e)
        {
            this.ErrorProvider.SetError(colorComboBox, e.GetException().Message);
        }

        void colorComboBox_ErrorDisappered(object sender, EventArgs e)
        {
            ProcessValueChanged();
           
        }

        void colorComboBox_Leave(object sender, EventArgs e)
        {
            // Non-empty error text means the value was rejected, so the picker's RestoredValue
            // goes back into both the picker and the selected item before the error is cleared.
            if (this.ErrorProvider.GetError(colorComboBox) != string.Empty)
            {
                colorComboBox.Value = colorComboBox.RestoredValue;
                var colorItem = colorList.SelectedItem as ColorItem;
                colorItem.Color = (Color)(colorComboBox.Value);
                this.ErrorProvider.SetError(colorComboBox, string.Empty);

            }
        }

        void colorComboBox_ValueChanged(object sender, EventArgs e)
        {
            ProcessValueChanged();
        }

        void ProcessValueChanged()
        {
            if (colorList.SelectedIndex >= 0)
            {
                (colorList.SelectedItem as ColorItem).Color = (Color)colorComboBox.Value;
                colorList.Refresh();

                // Every listed color is written back, not only the changed one, and the first
                // property whose setter throws ends the loop with its color named in the error.
                foreach (ColorItem colorItem in colorList.Items)
                {
                    PropertyDescriptor property = TypeDescriptor.GetProperties(PreviewComponent)[colorItem.Name];
                    if (property != null && !property.IsReadOnly)
                    {
                        this.ErrorProvider.SetError(colorComboBox, string.Empty);

                        try
                        {
                            property.SetValue(PreviewComponent, colorItem.Color);
                        }
                        catch
                        {
                            this.ErrorProvider.SetError(colorComboBox, SR.GetString("Error.InvalidValue", colorItem.Color.ToString()));
                            break;
                        }
                    }
                }
                SetDirty();
            }
        }


    }
}
