/*
 * Lets a user pick a style sheet name from a drop-down list while editing a property value, and
 * returns the chosen item. EditValue gets the editor service and the package integration service
 * from the provider, fills a borderless list box with the style sheet names, and shows it in the
 * drop-down. The Width property sets the list's width before each edit.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.Controls
{
    internal sealed class StyleNameEditor : UITypeEditor
    {
        /// <summary>
        /// Width given to the list box; it stays 0 until the Width property sets it.
        /// </summary>
        private int _width;

        public StyleNameEditor()
        { 
            _width = 0;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {        
            return UITypeEditorEditStyle.DropDown;
        }
        
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (provider != null)
            {
                var editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

                if (editorService != null)
                {
                    // If this service is missing, the list opens empty, and the old value comes
                    // back.
                    var vspckg = (IVsPackageIntegration)provider.GetService(typeof(IVsPackageIntegration));

                    var listBox = new ListBox
                    {
                        BorderStyle = BorderStyle.None,
                        Width = _width,
                    };

                    if (vspckg != null)
                    {
                        listBox.Items.AddRange(vspckg.GetStyleSheets().Select(x => x as object).ToArray());
                    }

                    // If the value is not among the listed names, assigning it leaves no
                    // selection, so closing without a pick returns the old value.
                    listBox.SelectedItem = value == null ? string.Empty : value.ToString();

                    // Closing the drop-down on a click or on Enter ends the wait in
                    // DropDownControl below.
                    listBox.Click += (a, b) => editorService.CloseDropDown();
                    listBox.KeyDown += (sender, e) =>
                    {
                        if (e.KeyCode == System.Windows.Forms.Keys.Enter)
                            editorService.CloseDropDown();
                    };

                    // This blocks until CloseDropDown is called or the drop-down is dismissed some
                    // other way.
                    editorService.DropDownControl(listBox);

                    // If nothing is selected, SelectedItem is null and the incoming value is kept.
                    return listBox.SelectedItem ?? value;
                }
            }
            else
            {
                return value;
            }
            // Without an editor service the value is returned unchanged.
            return value;
        }

        public int Width 
        {
            get
            {
                return _width;
            }
            set
            {
                _width = value;
            }
        }
    }
}
