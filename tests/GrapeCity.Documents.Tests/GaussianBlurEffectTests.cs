using System.Drawing;
using GrapeCity.Documents.Imaging;
using Xunit;

namespace GrapeCity.Documents.Tests
{
    /// <summary>GaussianBlurEffect, the blur the PDF inner shadow draws shifted over the shape.</summary>
    public class GaussianBlurEffectTests
    {
        private static GcBitmap Dot()
        {
            var bitmap = new GcBitmap(15, 15, true);
            bitmap.Clear(Color.Black);
            bitmap[7, 7] = 0xFFFFFFFF;
            return bitmap;
        }

        [Fact]
        public void Apply_SpreadsAWhiteDotIntoItsNeighboursAndLeavesFarPixels()
        {
            using (var bitmap = Dot())
            {
                bitmap.ApplyEffect(GaussianBlurEffect.Get(3));
                uint centre = bitmap[7, 7] & 0xFF, near = bitmap[8, 7] & 0xFF;
                Assert.InRange(centre, 1u, 254u);
                Assert.InRange(near, 1u, centre);
                Assert.Equal(0u, bitmap[0, 0] & 0xFFFFFF);
                Assert.Equal(0xFFu, bitmap[8, 7] >> 24);
            }
        }

        [Fact]
        public void Apply_ToARegion_KeepsThePixelsOutsideIt()
        {
            using (var bitmap = Dot())
            {
                bitmap[1, 1] = 0xFFFFFFFF;
                bitmap.ApplyEffect(GaussianBlurEffect.Get(3), new Rectangle(4, 4, 7, 7));
                Assert.Equal(0xFFFFFFFFu, bitmap[1, 1]);
                Assert.InRange(bitmap[7, 7] & 0xFF, 1u, 254u);
            }
        }

        [Fact]
        public void Apply_WithRadiusZero_LeavesTheBitmap()
        {
            using (var bitmap = Dot())
            {
                bitmap.ApplyEffect(GaussianBlurEffect.Get(0));
                Assert.Equal(0xFFFFFFFFu, bitmap[7, 7]);
                Assert.Equal(0xFF000000u, bitmap[8, 7]);
            }
        }

        // SetAlphaTo255 on a run that is not a multiple of four pixels sets only the alpha bytes.
        [Fact]
        public void SetAlphaTo255_OnThreePixels_KeepsTheColours()
        {
            using (var bitmap = new GcBitmap(3, 1, false))
            {
                for (int x = 0; x < 3; x++)
                    bitmap[x, 0] = 0x00112233;
                bitmap.SetAlphaTo255();
                for (int x = 0; x < 3; x++)
                    Assert.Equal(0xFF112233u, bitmap[x, 0]);
            }
        }
    }
}
