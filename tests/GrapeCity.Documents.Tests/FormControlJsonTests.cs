using System.IO;
using GrapeCity.Documents.Excel;
using Newtonsoft.Json;
using Xunit;

namespace GrapeCity.Documents.Tests
{
    public class FormControlJsonTests
    {
        // A form control's data goes to the workbook JSON with only the members that are set.
        [Fact]
        public void ControlIsWrittenWithOnlyItsSetMembers()
        {
            var control = new ChartOptions2 { Layout = new StringHolder { Text01 = "Button" }, IsVisible = false };
            var text = new StringWriter();
            using (var writer = new JsonTextWriter(text))
                ControlWriter.WriteControl(writer, control);
            Assert.Equal("{\"props\":{\"objectType\":\"Button\"},\"disabled\":false}", text.ToString());

            text = new StringWriter();
            using (var writer = new JsonTextWriter(text))
                ControlWriter.WriteControl(writer, null);
            Assert.Equal("null", text.ToString());
        }
    }
}
