using System;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Views;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // GcIPAddress lays its fields out through gdi32, which Mono does not serve: the test drives its editor with the
    // IPv4 fields GcIPAddress puts in.
    public class IPAddressInputTests
    {
        [Fact]
        public void IPv4EditorTakesAnAddressAndRefusesAnOctetAbove255()
        {
            var editor = new IPAddressEditor();
            editor.SuspendLayout();
            for (int i = 0; i < 3; i++)
            {
                editor.Fields.Add(new IPAddressNumberField(IPAddressNumberField.IPFieldMode.IPV4Field));
                editor.Fields.Add(new IPAddressLiteralField("."));
            }
            editor.Fields.Add(new IPAddressNumberField(IPAddressNumberField.IPFieldMode.IPV4Field));

            editor.Text = "192.168.0.1";
            Assert.Equal("192.168.0.1", editor.Text);
            Assert.Throws<ArgumentException>(() => editor.Text = "192.168.0.300");
            Assert.Throws<ArgumentException>(() => editor.Text = "192.168.a.1");
            Assert.Equal("192.168.0.1", editor.Text);
        }
    }
}
