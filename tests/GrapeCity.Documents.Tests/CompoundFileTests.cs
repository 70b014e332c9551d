using System.IO;
using System.Linq;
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

        // Opening a password-protected workbook: the encrypted package comes back with the right
        // password and not with a wrong one.
        [Fact]
        public void EncryptedPackageDecryptsOnlyWithItsPassword()
        {
            byte[] package = Enumerable.Range(0, 5000).Select(i => (byte)(i % 251)).ToArray();
            var encryption = new OfficeEncryption();
            MemoryStream info = encryption.CreateEncryptionInfo("secret");
            MemoryStream encrypted = encryption.EncryptStream(new MemoryStream(package));
            var document = new CompoundFileDocument();
            document.Root.Streams.Add("EncryptionInfo", info.ToArray());
            document.Root.Streams.Add("EncryptedPackage", encrypted.ToArray());
            var file = new MemoryStream();
            document.Save(file);

            Assert.True(EncryptionUtil.IsEncrypted(file));
            Assert.False(EncryptionUtil.TryDecryptToMemory(file, out MemoryStream wrong, "other"));
            Assert.Null(wrong);
            Assert.True(EncryptionUtil.TryDecryptToMemory(file, out MemoryStream result, "secret"));
            Assert.Equal(package, result.ToArray());
            Assert.False(EncryptionUtil.IsEncrypted(new MemoryStream(package)));
        }
    }
}
