using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.Win.Spread.InputMan.CellType.Design;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // 027's char mask format editor: a modal type editor that edits only string properties.
    public class FormatTypeEditorTests
    {
        [Fact]
        public void CharMaskFormatEditorIsModalAndLeavesAValueWithoutAStringPropertyAlone()
        {
            var editor = new CharMaskFormatTypeEditor();
            Assert.Equal(UITypeEditorEditStyle.Modal, editor.GetEditStyle(null));
            Assert.Equal("AA", editor.EditValue(null, null, "AA"));
        }

        // a null Pick closes the drop-down with nothing picked, as when the user presses Escape
        sealed class DropDownService : ITypeDescriptorContext, IWindowsFormsEditorService
        {
            public int? Pick;
            public IContainer Container { get { return null; } }
            public object Instance { get { return null; } }
            public PropertyDescriptor PropertyDescriptor { get { return null; } }
            public bool OnComponentChanging() { return true; }
            public void OnComponentChanged() { }
            public object GetService(Type serviceType) { return serviceType == typeof(IWindowsFormsEditorService) ? this : null; }
            public void CloseDropDown() { }
            public DialogResult ShowDialog(Form dialog) { return DialogResult.None; }
            public void DropDownControl(Control control)
            {
                if (Pick.HasValue)
                    ((ListBox)control).SelectedIndex = Pick.Value;
            }
        }

        [Fact]
        public void MaskCharacterDropDownClosedWithoutAPickKeepsTheIncomingValue()
        {
            var editor = new FormatEditor();
            var service = new DropDownService { Pick = 2 };
            Assert.Equal("A", editor.EditValue(null, service, "9"));
            // opened again and dismissed without choosing: the earlier pick is not returned
            service.Pick = null;
            Assert.Equal("9", editor.EditValue(null, service, "9"));
        }

        [Fact]
        public void SelectedPropertyNameIsKeptWhenTheDropDownClosesWithNothingPicked()
        {
            var dropDown = new DropDownService();
            var editor = new PropertyPageBaseDesigner.SelectdPropertyTypeEditor();
            Assert.Equal("Text", editor.EditValue(dropDown, dropDown, "Text"));
        }
    }
}
