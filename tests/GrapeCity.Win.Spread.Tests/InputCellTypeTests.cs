using System;
using System.Globalization;
using System.Threading;
using FarPoint.Win.Spread;
using GrapeCity.Win.Spread.InputMan.CellType;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // The cell types format and parse through the editors' text engines (the number segments, the date editor with its
    // fields); their editing and paint-helper controls lay out through gdi32, which Mono does not serve.
    public class InputCellTypeTests
    {
        [Fact]
        public void NumberCellTypeFormatsParsesAndRejectsBadInput()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            var cellType = new GcNumberCellType();
            cellType.Fields.SetFields("#,##0.00", "", "", "-", "");
            cellType.MinValue = -1000m;
            cellType.MaxValue = 100000m;
            var sheet = new SheetView();
            sheet.Cells[0, 0].CellType = cellType;

            sheet.Cells[0, 0].Value = 1234.5;
            Assert.Equal("1,234.50", sheet.Cells[0, 0].Text);
            sheet.Cells[0, 0].Text = "4321.5";
            Assert.Equal(4321.5m, sheet.Cells[0, 0].Value);
            sheet.Cells[0, 0].Text = "-56.25";
            Assert.Equal(-56.25m, sheet.Cells[0, 0].Value);

            // letters, and values outside MinValue..MaxValue, are refused and the cell keeps its value
            Assert.Throws<FormatException>(() => sheet.Cells[0, 0].Text = "12a");
            Assert.Throws<FormatException>(() => sheet.Cells[0, 0].Text = "-2,000.00");
            Assert.Equal(-56.25m, sheet.Cells[0, 0].Value);
            Assert.False(cellType.IsValid(200000));
            // more integer digits than the fields show
            Assert.False(cellType.IsValid(12345));
            Assert.Throws<ArgumentOutOfRangeException>(() => cellType.MinValue = 200000m);
        }

        [Fact]
        public void DateTimeCellTypeShowsAndReadsJapaneseEra()
        {
            var cellType = new GcDateTimeCellType();
            cellType.Fields.Clear();
            foreach (var field in DateFieldInfosBuilder.BuildFields("ggg ee年MM月dd日"))
                cellType.Fields.Add(field);
            var sheet = new SheetView();
            sheet.Cells[0, 0].CellType = cellType;

            sheet.Cells[0, 0].Value = new DateTime(2019, 5, 1);
            Assert.Equal("令和 01年05月01日", sheet.Cells[0, 0].Text);
            sheet.Cells[0, 0].Text = "平成 31年04月30日";
            // the time of day, which no field holds, is midnight, not the clock's
            Assert.Equal(new DateTime(2019, 4, 30), sheet.Cells[0, 0].Value);

            // dates outside MinDate..MaxDate are refused
            cellType.MinDate = new DateTime(2019, 5, 1);
            Assert.False(cellType.IsValid(new DateTime(2019, 4, 30)));
            Assert.Throws<FormatException>(() => sheet.Cells[0, 0].Text = "平成 31年04月29日");
            Assert.Throws<ArgumentOutOfRangeException>(() => cellType.MaxDate = new DateTime(2000, 1, 1));
        }

        [Fact]
        public void DateTimeCellTypeFieldsRefuseARepeatedOrExcludedField()
        {
            var cellType = new GcDateTimeCellType();
            cellType.Fields.Clear();
            cellType.Fields.AddRange("yyyy/MM/dd HH");

            // a second month field, an era beside the year, an AM/PM beside the 24-hour field: refused, nothing added
            Assert.Throws<InvalidOperationException>(() => cellType.Fields.AddRange("MM"));
            Assert.Throws<InvalidOperationException>(() => cellType.Fields.AddRange("ggg"));
            Assert.Throws<InvalidOperationException>(() => cellType.Fields.AddRange("tt"));
            Assert.Equal(7, cellType.Fields.Count);
        }

        [Fact]
        public void CellTypeSideButtonsStartAsTheirControlsAndCloneApart()
        {
            // GcNumber and GcDateTime start with a drop-down button, GcMask with none
            Assert.IsType<DropDownButtonInfo>(Assert.Single(new GcNumberCellType().SideButtons));
            Assert.IsType<DropDownButtonInfo>(Assert.Single(new GcDateTimeCellType().SideButtons));
            Assert.Empty(new GcMaskCellType().SideButtons);

            var cellType = new GcNumberCellType();
            var clone = (GcNumberCellType)cellType.Clone();
            cellType.SideButtons.Clear();
            Assert.Single(clone.SideButtons);
        }

        [Fact]
        public void NumberCellTypeCalculatorStylesStartAsTheControlsAndCloneApart()
        {
            var cellType = new GcNumberCellType();
            Assert.Equal(System.Drawing.Color.Blue, cellType.DropDownCalculator.MemoryButtons.ForeColor);
            var clone = (GcNumberCellType)cellType.Clone();
            cellType.DropDownCalculator.MemoryButtons.ForeColor = System.Drawing.Color.Red;
            Assert.Equal(System.Drawing.Color.Blue, clone.DropDownCalculator.MemoryButtons.ForeColor);
        }

        [Fact]
        public void NumberCellTypeKeepsSideButtonsAndCalculatorThroughSerialization()
        {
            var cellType = new GcNumberCellType();
            cellType.DropDownCalculator.MemoryButtons.ForeColor = System.Drawing.Color.Red;
            var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            using (var stream = new System.IO.MemoryStream())
            {
                formatter.Serialize(stream, cellType);
                stream.Position = 0;
                var read = (GcNumberCellType)formatter.Deserialize(stream);
                Assert.IsType<DropDownButtonInfo>(Assert.Single(read.SideButtons));
                Assert.Equal(System.Drawing.Color.Red, read.DropDownCalculator.MemoryButtons.ForeColor);
            }
        }

        [Fact]
        public void TimeSpanCellTypeSideButtonsCloneApartAndKeepThroughSerialization()
        {
            var cellType = new GcTimeSpanCellType();
            Assert.Empty(cellType.SideButtons);
            cellType.SideButtons.Add(new DropDownButtonInfo());
            var clone = (GcTimeSpanCellType)cellType.Clone();
            cellType.SideButtons.Clear();
            Assert.IsType<DropDownButtonInfo>(Assert.Single(clone.SideButtons));
            var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            using (var stream = new System.IO.MemoryStream())
            {
                formatter.Serialize(stream, clone);
                stream.Position = 0;
                Assert.Single(((GcTimeSpanCellType)formatter.Deserialize(stream)).SideButtons);
            }
        }

        [Fact]
        public void DateTimeCellTypeCalendarSettingsCloneApart()
        {
            var cellType = new GcDateTimeCellType();
            cellType.DropDownCalendar.HeaderHeight = 30;
            var clone = (GcDateTimeCellType)cellType.Clone();
            cellType.DropDownCalendar.HeaderHeight = 10;
            Assert.Equal(30, clone.DropDownCalendar.HeaderHeight);
            Assert.Throws<ArgumentOutOfRangeException>(() => clone.DropDownCalendar.HeaderHeight = -1);
        }

        [Fact]
        public void DateTimeCellTypeDefaultActiveFieldIsOneOfItsFields()
        {
            var cellType = new GcDateTimeCellType();
            Assert.Throws<ArgumentException>(() => cellType.DefaultActiveField = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateDayFieldInfo());
            cellType.DefaultActiveField = cellType.Fields[2];

            // a clone's default field is the clone's own field at the same place
            var clone = (GcDateTimeCellType)cellType.Clone();
            Assert.Same(clone.Fields[2], clone.DefaultActiveField);
            Assert.NotSame(cellType.Fields[2], clone.DefaultActiveField);
        }

        [Fact]
        public void TextBoxCellTypeRefusesCharactersTheFormatDropsAndTextOverMaxLength()
        {
            var cellType = new GcTextBoxCellType { FormatString = "9", MaxLength = 4 };
            var sheet = new SheetView();
            sheet.Cells[0, 0].CellType = cellType;

            sheet.Cells[0, 0].Text = "123";
            Assert.Equal("123", sheet.Cells[0, 0].Value);
            Assert.Throws<FormatException>(() => sheet.Cells[0, 0].Text = "12a");
            Assert.Throws<FormatException>(() => sheet.Cells[0, 0].Text = "12345");
            Assert.Equal("123", sheet.Cells[0, 0].Value);
            Assert.Throws<ArgumentOutOfRangeException>(() => cellType.MaxLength = -1);
        }

        [Fact]
        public void MaskCellTypeShowsLiteralsAndRefusesWhatThePatternDoesNotTake()
        {
            var cellType = new GcMaskCellType();
            cellType.Fields.AddRange(@"\D{3}-\D{4}");
            var sheet = new SheetView();
            sheet.Cells[0, 0].CellType = cellType;

            sheet.Cells[0, 0].Value = "1234567";
            Assert.Equal("123-4567", sheet.Cells[0, 0].Text);
            sheet.Cells[0, 0].Text = "765-4321";
            Assert.Equal("7654321", sheet.Cells[0, 0].Value);

            // letters where the pattern takes digits are refused and the cell keeps its value
            Assert.Throws<FormatException>(() => sheet.Cells[0, 0].Text = "76a-4321");
            Assert.Equal("7654321", sheet.Cells[0, 0].Value);
            Assert.False(cellType.IsValid("12x"));
        }

        [Fact]
        public void TimeSpanCellTypeFormatsParsesAndRefusesOutOfRange()
        {
            var cellType = new GcTimeSpanCellType();
            cellType.MaxValue = TimeSpan.FromDays(10);
            var sheet = new SheetView();
            sheet.Cells[0, 0].CellType = cellType;

            sheet.Cells[0, 0].Value = new TimeSpan(1, 2, 3, 4);
            Assert.Equal("1.02:03:04", sheet.Cells[0, 0].Text);
            sheet.Cells[0, 0].Text = "3.12:30:00";
            Assert.Equal(new TimeSpan(3, 12, 30, 0), sheet.Cells[0, 0].Value);

            // more than MaxValue is refused and the cell keeps its value
            Assert.Throws<FormatException>(() => sheet.Cells[0, 0].Text = "12.00:00:00");
            Assert.Equal(new TimeSpan(3, 12, 30, 0), sheet.Cells[0, 0].Value);
            Assert.Throws<ArgumentOutOfRangeException>(() => cellType.MinValue = TimeSpan.FromDays(11));
        }

        [Fact]
        public void TimeSpanDayFieldTakesTheDaysOfANegativeSpan()
        {
            var field = new GrapeCity.Win.Views.TimeSpanDayField();
            TimeSpan? value = new TimeSpan(-3, -4, 0, 0);
            field.AssignValue(ref value);
            Assert.Equal(3, field.Value);
            Assert.Equal(TimeSpan.FromHours(-4), value);
        }
    
        [Fact]
        public void TextBoxCellTypeDropDownSettingsCloneApartAndKeepThroughSerialization()
        {
            var cellType = new GcTextBoxCellType();
            cellType.DropDown.AutoDropDown = true;
            cellType.DropDownEditor.ReadOnly = true;
            var clone = (GcTextBoxCellType)cellType.Clone();
            cellType.DropDown.AutoDropDown = false;
            cellType.DropDownEditor.ReadOnly = false;
            Assert.True(clone.DropDown.AutoDropDown);
            Assert.True(clone.DropDownEditor.ReadOnly);
            var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            using (var stream = new System.IO.MemoryStream())
            {
                formatter.Serialize(stream, clone);
                stream.Position = 0;
                var read = (GcTextBoxCellType)formatter.Deserialize(stream);
                Assert.True(read.DropDown.AutoDropDown);
                Assert.True(read.DropDownEditor.ReadOnly);
            }
        }
}
}
