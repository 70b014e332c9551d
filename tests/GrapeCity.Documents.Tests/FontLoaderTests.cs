using System.IO;
using GrapeCity.Documents.Devices;
using GrapeCity.Documents.DX.DirectWrite;
using Xunit;

namespace GrapeCity.Documents.Tests
{
    /// <summary>060's in-memory font loader: font bytes handed to the text layer through its
    /// collection loader, enumerator and file stream.</summary>
    public class FontLoaderTests
    {
        private const string FontFile = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";

        [Fact]
        public void CreateFontFace_FromBytes_GivesAFaceAndNoneForDataThatIsNoFont()
        {
            var factory = new Factory();
            using (var loader = new FontCollectionLoader(factory))
            {
                Assert.NotNull(loader.CreateFontFace(File.ReadAllBytes(FontFile)));
                // The second buffer reuses the registered loaders; bytes that are no font give no face.
                Assert.Null(loader.CreateFontFace(new byte[64]));
            }
        }
    }
}
