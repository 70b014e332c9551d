using GrapeCity.Documents.Excel.Drawing;
using Xunit;

namespace GrapeCity.Documents.Tests
{
    public class DrawingFormatTests
    {
        // A shape's reflection reads each value from its parent format until the value is set on it.
        [Fact]
        public void ReflectionTakesParentValuesUntilSetHere()
        {
            var parent = new ReflectionEffect(null) { Blur = 4f };
            var child = new ReflectionEffect(null, parent);
            Assert.Equal(4f, child.Blur);

            child.Blur = 2f;
            Assert.Equal(2f, child.Blur);
            Assert.Equal(4f, parent.Blur);
        }
    }
}
