using System.IO;
using System.Linq;
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.Encryption;
using Xunit;

namespace GrapeCity.Documents.Tests
{
    // The compound file container that holds an encrypted workbook's streams (058 Encryption).
    public class CompoundFileTests
    {
        [Fact]
        public void SaveThenLoadKeepsStoragesAndStreamsOfBothSizes()
        {
            var document = new CompoundFileDocument();
            byte[] small = Enumerable.Range(0, 300).Select(i => (byte)i).ToArray();
            byte[] large = Enumerable.Range(0, 10000).Select(i => (byte)(i * 7)).ToArray();
            document.Root.Streams.Add("EncryptionInfo", small);
            document.Root.Streams.Add("EncryptedPackage", large);
            var storage = new StorageNode();
            storage.Streams.Add("Primary", new byte[] { 1, 2, 3 });
            document.Root.Storages.Add("\u0006DataSpaces", storage);

            var stream = new MemoryStream();
            document.Save(stream);
            var loaded = new CompoundFileDocument();
            loaded.Load(new MemoryStream(stream.ToArray()));

            Assert.Equal(small, loaded.Root.Streams["EncryptionInfo"]);
            Assert.Equal(large, loaded.Root.Streams["EncryptedPackage"]);
            Assert.Equal(new byte[] { 1, 2, 3 }, loaded.Root.Storages["\u0006DataSpaces"].Streams["Primary"]);
        }

        [Fact]
        public void LoadRejectsAStreamWithoutTheSignature()
        {
            var document = new CompoundFileDocument();
            Assert.Throws<FileFormatException>(() => document.Load(new MemoryStream(new byte[1024])));
        }

        // A workbook saved with a password is an encrypted container; it opens with that password
        // only.
        [Fact]
        public void WorkbookSavedWithAPasswordOpensOnlyWithIt()
        {
            var workbook = new Workbook();
            workbook.Worksheets[0].Range["A1"].Value = 2;
            var file = new MemoryStream();
            workbook.Save(file, new XlsxSaveOptions { Password = "secret" });
            Assert.True(EncryptionUtil.IsEncrypted(file));

            Assert.Throws<System.ArgumentException>(() => new Workbook().Open(new MemoryStream(file.ToArray()), new XlsxOpenOptions { Password = "other" }));
            var loaded = new Workbook();
            loaded.Open(new MemoryStream(file.ToArray()), new XlsxOpenOptions { Password = "secret" });
            Assert.Equal(2d, loaded.Worksheets[0].Range["A1"].Value);
        }

        // The 128-bit fallback hash of an encrypted file gives the standard digest of a short
        // message.
        [Fact]
        public void FallbackHashGivesTheStandardDigest()
        {
            byte[] digest = new DualLineHash128().ComputeHash(System.Text.Encoding.ASCII.GetBytes("abc"));
            Assert.Equal("C1-4A-12-19-9C-66-E4-BA-84-63-6B-0F-69-14-4C-77", System.BitConverter.ToString(digest));
        }
    }
}
