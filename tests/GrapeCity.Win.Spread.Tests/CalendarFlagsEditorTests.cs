using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.Win.Calendar.Design;
using GrapeCity.Win.Spread.InputMan.CellType;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // 157's design-time flag editors: the drop-down list shows the value's days ticked and what is ticked when it
    // closes is the new value.
    public class CalendarFlagsEditorTests
    {
        sealed class EditorService : IWindowsFormsEditorService, IServiceProvider
        {
            public object GetService(Type serviceType) { return serviceType == typeof(IWindowsFormsEditorService) ? this : null; }
            public void CloseDropDown() { }
            public DialogResult ShowDialog(Form dialog) { return DialogResult.None; }
            public void DropDownControl(Control control)
            {
                var list = (CheckedListBox)control;
                Assert.Equal(new[] { 0, 1 }, new[] { list.CheckedIndices[0], list.CheckedIndices[1] });
                list.SetItemChecked(0, false);
                list.SetItemChecked(5, true);
            }
        }

        [Fact]
        public void TickedDaysBecomeTheEditedValue()
        {
            var editor = new DayOfWeekFlagsEditor();
            object value = editor.EditValue(null, new EditorService(), DayOfWeekFlags.Sunday | DayOfWeekFlags.Monday);
            Assert.Equal(DayOfWeekFlags.Monday | DayOfWeekFlags.Friday, value);
            Assert.Equal(DayOfWeekFlags.NotSet, editor.EditValue(null, null, DayOfWeekFlags.NotSet));
        }

        [Fact]
        public void TextFormatReadBackFromItsStringKeepsTheAttachAlignment()
        {
            var format = new GrapeCity.Win.Drawing.TextFormat();
            format.AttachAlignment = GrapeCity.Win.Calendar.AttachAlignment.RIGHT;
            var converter = new GrapeCity.Win.Drawing.TextFormatConverter();
            var read = (GrapeCity.Win.Drawing.TextFormat)converter.ConvertFromInvariantString(converter.ConvertToInvariantString(format));
            Assert.Equal(GrapeCity.Win.Calendar.AttachAlignment.RIGHT, read.AttachAlignment);
        }
    }
}
