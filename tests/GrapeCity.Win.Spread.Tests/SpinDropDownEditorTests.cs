using System.Reflection;
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Spread.InputMan.CellType.Design;
using GrapeCity.Win.Spread.InputMan.CellType.Design.Common.Editors;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    public class SpinDropDownEditorTests
    {
        private static T Field<T>(object editor, string name)
        {
            for (var type = editor.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
                if (field != null)
                    return (T)field.GetValue(editor);
            }
            return default(T);
        }

        [Fact]
        public void CellTypeSpinAndDropDownCloneApartAndKeepThroughSerialization()
        {
            var cellType = new GcNumberCellType();
            cellType.Spin.IncrementValue = 5m;
            cellType.DropDown.ShowShadow = true;
            var clone = (GcNumberCellType)cellType.Clone();
            cellType.Spin.IncrementValue = 2m;
            cellType.DropDown.ShowShadow = false;
            Assert.Equal(5m, clone.Spin.IncrementValue);
            Assert.True(clone.DropDown.ShowShadow);
            var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            using (var stream = new System.IO.MemoryStream())
            {
                formatter.Serialize(stream, clone);
                stream.Position = 0;
                var read = (GcNumberCellType)formatter.Deserialize(stream);
                Assert.Equal(5m, read.Spin.IncrementValue);
                Assert.True(read.DropDown.ShowShadow);
            }
        }

        [Fact]
        public void TimeSpinEditorWritesIntoTheSpinAndEnablesTheStepOfItsMode()
        {
            var spin = new GcTimeSpanCellType().Spin;
            using (var editor = new TimeSpinEditor { EditSpin = spin })
            {
                Assert.False(Field<TextBox>(editor, "txtIncrementValue").Enabled);
                Field<ComboBox>(editor, "cmbSpinMode").SelectedItem = "Value";
                Assert.Equal(DateSpinMode.Value, spin.SpinMode);
                Assert.True(Field<TextBox>(editor, "txtIncrementValue").Enabled);
                Assert.False(Field<NumericUpDown>(editor, "numIncrement").Enabled);
                Field<CheckBox>(editor, "ckbWrap").Checked = false;
                Assert.False(spin.Wrap);
            }
        }

        [Fact]
        public void ComboDropDownEditorRaisesAWidthBelowTheMinimumAndShowsIt()
        {
            var cellType = new GcComboBoxCellType();
            int sizeChanged = 0;
            using (var editor = new ComboDropDownEditor())
            {
                editor.EditDropDown = cellType.DropDown;
                editor.EditSizeChanged += (s, e) => sizeChanged++;
                var width = Field<NumericUpDown>(editor, "numWidth");
                width.Value = 5;
                Assert.Equal(12, cellType.DropDown.Width);
                Assert.Equal(12, width.Value);
                Assert.Equal(1, sizeChanged);
                Field<CheckBox>(editor, "ckbAutoDropDown").Checked = true;
                Assert.True(cellType.DropDown.AutoDropDown);
            }
        }

        [Fact]
        public void TextBoxCellTypeAutoCompleteSettingsCloneApart()
        {
            // (the auto-complete panel's colour and font editors draw through gdi32, which Mono does not serve)
            var cellType = new GcTextBoxCellType();
            cellType.AutoComplete.HighlightStyle.ForeColor = System.Drawing.Color.Red;
            var clone = (GcTextBoxCellType)cellType.Clone();
            cellType.AutoComplete.HighlightStyle.ForeColor = System.Drawing.Color.Blue;
            Assert.Equal(System.Drawing.Color.Red, clone.AutoComplete.HighlightStyle.ForeColor);
        }
    }
}
