using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using C1.Zip;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    public class ZipTests : IDisposable
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "c1zip-" + Guid.NewGuid().ToString("N"));

        public ZipTests() { Directory.CreateDirectory(_dir); }
        public void Dispose() { Directory.Delete(_dir, true); }

        static byte[] ReadAll(Stream s)
        {
            var ms = new MemoryStream();
            s.CopyTo(ms);
            return ms.ToArray();
        }

        static byte[] Sample(int size)
        {
            var b = new byte[size];
            for (int i = 0; i < size; i++) b[i] = (byte)(i % 251 ^ i / 7);
            return b;
        }

        [Fact]
        public void AddedStreamIsExtractedAfterReopeningAndReadsWithZipArchive()
        {
            var path = Path.Combine(_dir, "a.zip");
            var data = Sample(100000);
            var zip = new C1ZipFile(path, true);
            zip.Entries.Add(new MemoryStream(data), "folder/data.bin");
            zip.Close();

            zip = new C1ZipFile(path);
            Assert.Single(zip.Entries);
            var entry = zip.Entries["folder/data.bin"];
            Assert.Equal(data.Length, entry.SizeUncompressedLong);
            using (var r = entry.OpenReader()) Assert.Equal(data, ReadAll(r));
            var dest = Path.Combine(_dir, "out.bin");
            zip.Entries.Extract("folder/data.bin", dest);
            Assert.Equal(data, File.ReadAllBytes(dest));

            using (var archive = ZipFile.OpenRead(path))
            using (var r = archive.GetEntry("folder/data.bin").Open())
                Assert.Equal(data, ReadAll(r));
        }

        [Fact]
        public void EntryWrittenToStreamReadsBackAsThemesStoreIt()
        {
            var ms = new MemoryStream();
            var zip = new C1ZipFile(ms, true);
            using (var w = zip.Entries.OpenWriter("Blue.c1theme", true))
            {
                var text = Encoding.UTF8.GetBytes("<C1Theme Name=\"Blue\"/>");
                w.Write(text, 0, text.Length);
            }
            zip.Close();

            ms.Position = 0;
            zip = new C1ZipFile(ms, false);
            using (var r = zip.Entries[0].OpenReader())
                Assert.Equal("<C1Theme Name=\"Blue\"/>", Encoding.UTF8.GetString(ReadAll(r)));
        }

        [Fact]
        public void RemovingAnEntryKeepsTheFollowingOneReadable()
        {
            var path = Path.Combine(_dir, "r.zip");
            var zip = new C1ZipFile(path, true);
            zip.Entries.Add(new MemoryStream(Sample(5000)), "first");
            zip.Entries.Add(new MemoryStream(Sample(3000)), "second");
            zip.Entries.Remove("first");

            zip = new C1ZipFile(path);
            Assert.False(zip.Entries.Contains("first"));
            using (var r = zip.Entries["second"].OpenReader()) Assert.Equal(Sample(3000), ReadAll(r));
        }

        [Fact]
        public void MissingEntryAndWrongPasswordAreRefused()
        {
            var path = Path.Combine(_dir, "p.zip");
            var zip = new C1ZipFile(path, true);
            zip.Password = "secret";
            zip.Entries.Add(new MemoryStream(Sample(2000)), "locked");

            zip = new C1ZipFile(path);
            Assert.Throws<IndexOutOfRangeException>(() => zip.Entries.Extract("missing", Path.Combine(_dir, "m")));
            Assert.True(zip.Entries["locked"].IsEncrypted);
            zip.Password = "wrong";
            // the 12-byte header's check byte refuses a wrong password (1 in 256 gets past it and fails inflating)
            Assert.ThrowsAny<Exception>(() => { using (var r = zip.Entries["locked"].OpenReader()) ReadAll(r); });
            zip.Password = "secret";
            using (var r = zip.Entries["locked"].OpenReader()) Assert.Equal(Sample(2000), ReadAll(r));
        }

        [Fact]
        public void NonSeekableStreamIsNotAZipFile()
        {
            using (var s = new DeflateStream(new MemoryStream(), CompressionMode.Decompress))
                Assert.False(C1ZipFile.IsZipFile(s));
        }
    }
}
