/*
 * Maps each PresetTexture value to a byte array held in a static field and hands it back wrapped
 * in a MemoryStream. GetTextureStream chooses the field with a switch over the enum, then builds a
 * fresh stream around that array on every call. The switch is the only link between enum members
 * and fields, so a new preset needs both a field and a case before it can be served.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System.IO;

    /// <summary>
    /// A texture resource map for the PresetTexture enum.
    /// </summary>
    internal partial class PresetTextureStreams
    {
        /// <summary>
        /// Each of these read-only static arrays holds the bytes for one preset, named after the
        /// matching enum member. They are shared across every call, since the returned streams wrap
        /// the arrays themselves rather than copies.
        /// </summary>
        private static readonly byte[] PapyrusTexture;
        private static readonly byte[] CanvasTexture;
        private static readonly byte[] DenimTexture;
        private static readonly byte[] WovenMatTexture;
        private static readonly byte[] WaterDropletsTexture;
        private static readonly byte[] PaperBagTexture;
        private static readonly byte[] FishFossilTexture;
        private static readonly byte[] SandTexture;
        private static readonly byte[] GreenMarbleTexture;
        private static readonly byte[] WhiteMarbleTexture;
        private static readonly byte[] BrownMarbleTexture;
        private static readonly byte[] GraniteTexture;
        private static readonly byte[] NewsprintTexture;
        private static readonly byte[] RecycledPaperTexture;
        private static readonly byte[] ParchmentTexture;
        private static readonly byte[] StationeryTexture;
        private static readonly byte[] BlueTissuePaperTexture;
        private static readonly byte[] PinkTissuePaperTexture;
        private static readonly byte[] PurpleMeshTexture;
        private static readonly byte[] BouquetTexture;
        private static readonly byte[] CorkTexture;
        private static readonly byte[] WalnutTexture;
        private static readonly byte[] OakTexture;
        private static readonly byte[] MediumWoodTexture;

        /// <summary>Get a texture resource based on the preset texture.</summary>
        /// <returns>The texture resource.</returns>
        public static System.IO.Stream GetTextureStream(PresetTexture preset)
        {
            // Starts as null so that a preset with no matching case leaves nothing to wrap. That
            // null reaches the MemoryStream constructor below, which throws ArgumentNullException
            // for a null buffer.
            byte[] array = null;
            // The switch has no default branch. Any enum value not listed here, including an
            // undefined numeric value cast to PresetTexture, falls through with the array still
            // null.
            switch (preset)
            {
                // Each case only selects a field and breaks. For example, PresetTexture.Oak picks
                // OakTexture and skips every other case.
                case PresetTexture.Papyrus: array = PresetTextureStreams.PapyrusTexture; break;
                case PresetTexture.Canvas: array = PresetTextureStreams.CanvasTexture; break;
                case PresetTexture.Denim: array = PresetTextureStreams.DenimTexture; break;
                case PresetTexture.WovenMat: array = PresetTextureStreams.WovenMatTexture; break;
                case PresetTexture.WaterDroplets: array = PresetTextureStreams.WaterDropletsTexture; break;
                case PresetTexture.PaperBag: array = PresetTextureStreams.PaperBagTexture; break;
                case PresetTexture.FishFossil: array = PresetTextureStreams.FishFossilTexture; break;
                case PresetTexture.Sand: array = PresetTextureStreams.SandTexture; break;
                case PresetTexture.GreenMarble: array = PresetTextureStreams.GreenMarbleTexture; break;
                case PresetTexture.WhiteMarble: array = PresetTextureStreams.WhiteMarbleTexture; break;
                case PresetTexture.BrownMarble: array = PresetTextureStreams.BrownMarbleTexture; break;
                case PresetTexture.Granite: array = PresetTextureStreams.GraniteTexture; break;
                case PresetTexture.Newsprint: array = PresetTextureStreams.NewsprintTexture; break;
                case PresetTexture.RecycledPaper: array = PresetTextureStreams.RecycledPaperTexture; break;
                case PresetTexture.Parchment: array = PresetTextureStreams.ParchmentTexture; break;
                case PresetTexture.Stationery: array = PresetTextureStreams.StationeryTexture; break;
                case PresetTexture.BlueTissuePaper: array = PresetTextureStreams.BlueTissuePaperTexture; break;
                case PresetTexture.PinkTissuePaper: array = PresetTextureStreams.PinkTissuePaperTexture; break;
                case PresetTexture.PurpleMesh: array = PresetTextureStreams.PurpleMeshTexture; break;
                case PresetTexture.Bouquet: array = PresetTextureStreams.BouquetTexture; break;
                case PresetTexture.Cork: array = PresetTextureStreams.CorkTexture; break;
                case PresetTexture.Walnut: array = PresetTextureStreams.WalnutTexture; break;
                case PresetTexture.Oak: array = PresetTextureStreams.OakTexture; break;
                case PresetTexture.MediumWood: array = PresetTextureStreams.MediumWoodTexture; break;
            }
            // The MemoryStream(byte[]) constructor wraps the array in a stream of fixed size
            // starting at position 0. Each call therefore gets its own read position while reading
            // the same shared bytes. A stream wrapped this way is writable by default, so writes
            // made through it land in the shared static array.
            return new MemoryStream(array);
        }
    }
}
