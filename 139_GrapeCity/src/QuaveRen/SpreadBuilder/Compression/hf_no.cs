/*
 * Holds three independent helpers for spreadsheet packages. OpenXmlPatcher rewrites XML parts of a
 * ZIP package, either in place through a ZipArchive opened for update or one part stream at a
 * time, using a chain of patches chosen by flags. Encryptor derives an AES-128 key from a password
 * by salted, iterated SHA-1 and encrypts a seekable stream in ECB mode. It also returns the salt
 * and encrypted verifier values that a reader needs to check the password. ZlibExtensions wraps
 * DeflateStream output in a zlib header and Adler-32 trailer, and strips the header again on
 * decompression.
 */
namespace GrapeCity.QuaveRen.SpreadBuilder.Compression {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Xml;

    [EditorBrowsable(EditorBrowsableState.Never)]
    internal static class OpenXmlPatcher {
        /// <summary>
        /// A missing file is skipped silently, with no exception.
        /// </summary>
        public static void Patch(string inputFile, GrapeCity.SpreadBuilder.OpenXmlTransitionalPatchSettings settings) {
            if (!File.Exists(inputFile)) {
                return;
            }

            // The file is opened for both reading and writing because the archive below is opened
            // in Update mode.
            using (var fileStream = new FileStream(inputFile, FileMode.Open, FileAccess.ReadWrite)) {
                Patch(fileStream, settings);
            }
        }

        /// <summary>
        /// Returns without doing anything unless the stream can read, write and seek, since
        /// ZipArchive update mode needs all three.
        /// </summary>
        public static void Patch(Stream stream, GrapeCity.SpreadBuilder.OpenXmlTransitionalPatchSettings settings) {
            if (!stream.CanRead || !stream.CanWrite || !stream.CanSeek) {
                return;
            }

            // leaveOpen is true, so disposing the archive writes the changes into the caller's
            // stream but leaves that stream open.
            using (var archive = new ZipArchive(stream, ZipArchiveMode.Update, true)) {
                foreach (var patch in GetPatches(settings)) {
                    patch.Patch(archive);
                }
            }
        }

        /// <summary>
        /// Threads one part's stream through every selected patch and returns the last result,
        /// which may be a new MemoryStream rather than inputStream; the capability check runs only
        /// on the original stream.
        /// </summary>
        internal static Stream ApplyPatches(string name, Stream inputStream, GrapeCity.SpreadBuilder.OpenXmlTransitionalPatchSettings settings) {
            if (!inputStream.CanRead || !inputStream.CanWrite || !inputStream.CanSeek) {
                return inputStream;
            }

            // The cast holds because every patch GetPatches yields derives from PatchEntryBase,
            // which implements IFilePatch.
            foreach (var patch in GetPatches(settings)) {
                inputStream = ((IFilePatch)patch).PatchFileInaternal(name, inputStream);
            }

            return inputStream;
        }

        /// <summary>
        /// Order is fixed: relationships, then content types, then workbook; each flag is tested
        /// independently, so zero yields nothing.
        /// </summary>
        private static IEnumerable<IPatch> GetPatches(GrapeCity.SpreadBuilder.OpenXmlTransitionalPatchSettings settings) {
            if ((settings & GrapeCity.SpreadBuilder.OpenXmlTransitionalPatchSettings.PatchRelationships) != 0) {
                yield return RelationshipsPatch.Instance;
            }

            if ((settings & GrapeCity.SpreadBuilder.OpenXmlTransitionalPatchSettings.PatchContentType) != 0) {
                yield return ContentTypesPatch.Instance;
            }

            if ((settings & GrapeCity.SpreadBuilder.OpenXmlTransitionalPatchSettings.PatchWorkbook) != 0) {
                yield return WorkbookPatch.Instance;
            }
        }

        /// <summary>
        /// Template for patches: PatchEntry copies an entry out, lets TransformContent rewrite it,
        /// and swaps the result back in; the base TransformContent returns null, which leaves the
        /// entry untouched.
        /// </summary>
        private abstract class PatchEntryBase : IFilePatch, IPatch {
            public abstract void Patch(ZipArchive zip);

            public abstract Stream PatchFileInaternal(string name, Stream inputStream);

            /// <summary>
            /// An absent entry is a no-op. Otherwise the content is buffered in memory first
            /// because ReplaceEntry deletes the entry before writing its replacement.
            /// </summary>
            protected void PatchEntry(ZipArchive archive, string entryName) {
                if (!archive.Entries.Any(entry => entry.FullName == entryName)) {
                    return;
                }

                var zipEntry = archive.GetEntry(entryName);
                using (Stream buffer = new MemoryStream()) {
                    CopyZipEntry(zipEntry, buffer);
                    buffer.Position = 0L;
                    // A transform that returns its input unchanged still causes the entry to be
                    // deleted and recreated with the same bytes.
                    using (Stream patched = this.TransformContent(entryName, buffer)) {
                        if (patched != null) {
                            ReplaceEntry(archive, entryName, patched);
                        }
                    }
                }
            }

            private void CopyZipEntry(ZipArchiveEntry entry, Stream target) {
                using (Stream entryStream = entry.Open()) {
                    entryStream.CopyTo(target);
                }
            }

            /// <summary>
            /// Deleting first avoids two entries with the same name, since CreateEntry does not
            /// replace an existing one.
            /// </summary>
            private void ReplaceEntry(ZipArchive archive, string entryName, Stream content) {
                archive.GetEntry(entryName)?.Delete();
                using (Stream entryStream = archive.CreateEntry(entryName).Open()) {
                    content.CopyTo(entryStream);
                }
            }

            protected virtual Stream TransformContent(string name, Stream content) {
                return null;
            }
        }

        /// <summary>
        /// Moves one attribute from matched child nodes of the workbook root onto the root element
        /// itself.
        /// </summary>
        private class WorkbookPatch : PatchEntryBase {
            private const string WorkbookName = "xl/workbook.xml";
            private const string MainNamespace = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
            private const string RelationshipsNamespace = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";

            private WorkbookPatch() {
            }

            public override void Patch(ZipArchive zip) {
                PatchEntry(zip, ResourceStrings.GetString(10571));
            }

            /// <summary>
            /// Unlike the other two patches, this one does not filter by name, so any stream passed
            /// in is parsed as a workbook.
            /// </summary>
            public override Stream PatchFileInaternal(string name, Stream inputStream) {
                return TransformContent(name, inputStream);
            }

            /// <summary>
            /// On malformed XML the input is rewound and returned as is. If nothing was moved, the
            /// original stream is returned rewound rather than reserialized.
            /// </summary>
            protected override Stream TransformContent(string name, Stream content) {
                var document = new XmlDocument();
                // With a null resolver, external DTDs and entities are not fetched while loading.
                document.XmlResolver = null;
                try {
                    document.Load(content);
                } catch (XmlException) {
                    content.Position = 0L;
                    return content;
                }

                bool moved = false;
                var namespaceManager = new XmlNamespaceManager(document.NameTable);
                namespaceManager.AddNamespace(ResourceStrings.GetString(10587), ResourceStrings.GetString(10585));
                namespaceManager.AddNamespace(ResourceStrings.GetString(10519), ResourceStrings.GetString(10517));
                // Every attribute found is removed from its node, but only the first one is
                // appended to the root, and only if the root lacks it. For example, with three
                // matches and no root attribute, the first moves to the root and the other two are
                // dropped; if the root already has one, all three are dropped.
                foreach (XmlNode node in document.DocumentElement.SelectNodes(ResourceStrings.GetString(10713), namespaceManager)) {
                    XmlAttribute attribute = node.Attributes[ResourceStrings.GetString(10670)];
                    if (attribute != null) {
                        node.Attributes.Remove(attribute);
                        // Removing the attribute first detaches it, which is what allows the same
                        // XmlAttribute object to be appended to the root.
                        if (!moved && document.DocumentElement.Attributes[ResourceStrings.GetString(10670)] == null) {
                            document.DocumentElement.Attributes.Append(attribute);
                        }

                        moved = true;
                    }
                }

                if (moved) {
                    MemoryStream result = new MemoryStream();
                    // The result is written with no indentation or newline handling; the writer is
                    // flushed, not disposed, so result stays open for the caller.
                    var writer = XmlWriter.Create(result, new XmlWriterSettings() {Indent = false, NewLineHandling = NewLineHandling.None});
                    document.Save(writer);
                    writer.Flush();
                    result.Position = 0L;
                    return result;
                } else {
                    content.Position = 0L;
                    return content;
                }
            }

            public static readonly IPatch Instance = new WorkbookPatch();
        }

        /// <summary>
        /// Adds an override element to the content-types part when a lookup for it finds nothing.
        /// </summary>
        private class ContentTypesPatch : PatchEntryBase {
            private const string ContentTypesName = "[Content_Types].xml";
            private const string WorkbookName = "/xl/workbook.xml";
            private const string WorkbookContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml";
            private const string ContentTypesNamespace = "http://schemas.openxmlformats.org/package/2006/content-types";

            private ContentTypesPatch() {
            }

            public override void Patch(ZipArchive zip) {
                PatchEntry(zip, ResourceStrings.GetString(10677));
            }

            /// <summary>
            /// Leading slashes are trimmed, so both "/[Content_Types].xml" and
            /// "[Content_Types].xml" are transformed; a null name passes through unchanged.
            /// </summary>
            public override Stream PatchFileInaternal(string name, Stream inputStream) {
                if (name == null || name.TrimStart('/') != ContentTypesName) {
                    return inputStream;
                }

                return TransformContent(name, inputStream);
            }

            protected override Stream TransformContent(string name, Stream content) {
                var document = new XmlDocument();
                document.XmlResolver = null;
                try {
                    document.Load(content);
                } catch (XmlException) {
                    content.Position = 0L;
                    return content;
                }

                XmlNamespaceManager namespaceManager = new XmlNamespaceManager(document.NameTable);
                namespaceManager.AddNamespace(ResourceStrings.GetString(10636), ResourceStrings.GetString(10643));
                // The new element is created in the namespace registered above and appended as the
                // root's last child; when the lookup finds a node, the stream is returned rewound
                // and unchanged.
                if (document.DocumentElement.SelectSingleNode(ResourceStrings.GetString(9804), namespaceManager) == null) {
                    var overrideElement = document.CreateElement(ResourceStrings.GetString(9729), ResourceStrings.GetString(10643));
                    overrideElement.SetAttribute(ResourceStrings.GetString(9742), ResourceStrings.GetString(9751));
                    overrideElement.SetAttribute(ResourceStrings.GetString(9956), ResourceStrings.GetString(9973));
                    document.DocumentElement.AppendChild(overrideElement);
                    MemoryStream result = new MemoryStream();
                    var writer = XmlWriter.Create(result, new XmlWriterSettings() {Indent = false, NewLineHandling = NewLineHandling.None});
                    document.Save(writer);
                    writer.Flush();
                    result.Position = 0L;
                    return result;
                } else {
                    content.Position = 0L;
                    return content;
                }
            }

            public static readonly IPatch Instance = new ContentTypesPatch();
        }

        /// <summary>
        /// Rewrites target paths inside relationship parts so that they become relative to the
        /// folder that holds the part.
        /// </summary>
        private class RelationshipsPatch : PatchEntryBase {
            private const int XlLevel = 1;

            private RelationshipsPatch() {
            }

            public override void Patch(ZipArchive zip) {
                // Entry names are copied into a list first because PatchEntry deletes and creates
                // entries, and changing Entries while enumerating it would throw.
                foreach (var entryName in zip.Entries.Select(entry => entry.FullName).ToList()) {
                    if (IsRelationshipsEntry(entryName)) {
                        PatchEntry(zip, entryName);
                    }
                }
            }

            public override Stream PatchFileInaternal(string name, Stream inputStream) {
                if (!IsRelationshipsEntry(name)) {
                    return inputStream;
                }

                return TransformContent(name, inputStream);
            }

            /// <summary>
            /// Reads the whole part as text, rewrites each regex match, and writes the text to a
            /// new stream. Disposing the StreamReader also disposes content.
            /// </summary>
            protected override Stream TransformContent(string name, Stream content) {
                string text;
                using (StreamReader reader = new StreamReader(content)) {
                    text = reader.ReadToEnd();
                }

                // Examples: "xl/_rels/workbook.xml.rels" splits into 3 parts, giving depth 1 and
                // relative depth 0. "xl/worksheets/_rels/sheet1.xml.rels" gives depth 2 and
                // relative depth 1. "_rels/.rels" gives depth 0 and relative depth -1.
                int depth = GetDepth(name);
                text = ReplaceTargets(text, depth - 1);
                MemoryStream result = new MemoryStream();
                // The writer uses UTF-8 without a byte-order mark and is flushed but not disposed,
                // because disposing it would close result.
                StreamWriter writer = new StreamWriter(result);
                writer.Write(text);
                writer.Flush();
                result.Position = 0L;
                return result;
            }

            /// <summary>
            /// Within each match, every occurrence of the resource substring is replaced with the
            /// prefix repeated relativeDepth times; at depth 0 or below, the prefix is empty and
            /// the substring is simply removed.
            /// </summary>
            private string ReplaceTargets(string text, int relativeDepth)
            {
                return TargetRegex.Replace(text, match => match.Value.Replace(ResourceStrings.GetString(9968), BuildRelativePrefix(relativeDepth)));
            }

            private bool IsRelationshipsEntry(string name) {
                return RelationshipRegex.IsMatch(name);
            }

            /// <summary>
            /// Counts slash-separated parts minus two, which excludes the file name and the "_rels"
            /// folder part.
            /// </summary>
            private int GetDepth(string name) {
                return name.Split(new char[] { '/' }).Length - 2;
            }

            /// <summary>
            /// The loop does not run for zero or negative depth, so those give an empty string.
            /// </summary>
            private string BuildRelativePrefix(int depth) {
                string prefix = "";
                for (var level = 0; level < depth; level++) {
                    prefix += ResourceStrings.GetString(9856);
                }

                return prefix;
            }

            public static readonly IPatch Instance = new RelationshipsPatch();
            private static readonly Regex TargetRegex = new Regex(ResourceStrings.GetString(9860), RegexOptions.Compiled);
            private static readonly Regex RelationshipRegex = new Regex(ResourceStrings.GetString(10051), RegexOptions.Compiled);
        }

        /// <summary>
        /// Whole-archive patch entry point, used by OpenXmlPatcher.Patch.
        /// </summary>
        private interface IPatch {
            void Patch(ZipArchive zip);
        }

        /// <summary>
        /// Per-part variant used by ApplyPatches; it returns either the input stream or a
        /// replacement stream.
        /// </summary>
        private interface IFilePatch : IPatch {
            Stream PatchFileInaternal(string name, Stream inputStream);
        }
    }

    internal static class Encryptor {
        /// <summary>
        /// Hashes first followed by second in one SHA-1 pass, which always gives 20 bytes.
        /// </summary>
        private static byte[] ComputeHash(byte[] first, byte[] second) {
            var sha1 = new System.Security.Cryptography.SHA1Managed();
            var combined = new byte[first.Length + second.Length];
            first.CopyTo(combined, 0);
            second.CopyTo(combined, first.Length);
            return sha1.ComputeHash(combined);
        }

        /// <summary>
        /// Fills the buffer from the platform's cryptographic random number generator.
        /// </summary>
        public static byte[] GenerateRandomBytes(int length) {
            var bytes = new byte[length];
            using (var generator = System.Security.Cryptography.RandomNumberGenerator.Create()) {
                generator.GetBytes(bytes);
            }

            return bytes;
        }

        /// <summary>
        /// Returns the ciphertext. The out values are the random 16-byte salt, the encrypted
        /// 16-byte verifier and the encrypted 32-byte padded verifier hash, which lets a reader
        /// test a password without decrypting the data.
        /// </summary>
        public static byte[] EncryptToBytes(Stream inputStream, string password, out byte[] salt, out byte[] encryptedVerifier, out byte[] encryptedVerifierHash) {
            byte[] randomSalt = GenerateRandomBytes(16);
            salt = randomSalt;
            byte[] passwordBytes = Encoding.Unicode.GetBytes(password);
            byte[] hash = ComputeHash(salt, passwordBytes);
            // Each round prepends the round counter, in the machine's byte order from
            // BitConverter, to the previous hash.
            for (int iteration = 0; iteration < 50000; iteration++) {
                hash = ComputeHash(BitConverter.GetBytes(iteration), hash);
            }

            // Appends a block number of 0 to give the final 20-byte hash.
            hash = ComputeHash(hash, BitConverter.GetBytes(0));
            var sha1 = new System.Security.Cryptography.SHA1Managed();
            // The hash is XORed into a 64-byte buffer prefilled with 54, hashed once more, and the
            // first 16 of its 20 bytes become the AES-128 key.
            var derivationBuffer = new byte[64];
            for (int index = 0; index < derivationBuffer.Length; index++) {
                derivationBuffer[index] = 54;
            }

            for (int index = 0; index < hash.Length; index++) {
                derivationBuffer[index] ^= hash[index];
            }

            hash = sha1.ComputeHash(derivationBuffer);
            byte[] key = new byte[16];
            Array.Copy(hash, key, 16);
            using (var aes = new System.Security.Cryptography.AesManaged()) {
                aes.Mode = System.Security.Cryptography.CipherMode.ECB;
                aes.KeySize = 128;
                aes.Key = key;
                // With no padding, every TransformFinalBlock input must be a whole number of
                // 16-byte blocks; the verifier is one block and the padded hash is two.
                aes.Padding = System.Security.Cryptography.PaddingMode.None;
                var encryptor = aes.CreateEncryptor();
                byte[] verifier = GenerateRandomBytes(16);
                byte[] verifierHash = sha1.ComputeHash(verifier);
                // The 20-byte SHA-1 of the verifier is zero-extended to 32 bytes so that it fills
                // exactly two blocks.
                byte[] paddedVerifierHash = new byte[32];
                Array.Copy(verifierHash, paddedVerifierHash, 20);
                encryptedVerifier = encryptor.TransformFinalBlock(verifier, 0, verifier.Length);
                encryptedVerifierHash = encryptor.TransformFinalBlock(paddedVerifierHash, 0, paddedVerifierHash.Length);
                using (var output = new MemoryStream()) {
                    using (var cryptoStream = new System.Security.Cryptography.CryptoStream(output, encryptor, System.Security.Cryptography.CryptoStreamMode.Write)) {
                        // The input is read byte by byte from position 0 until its end, so it must
                        // be seekable with a known Length.
                        inputStream.Seek(0L, SeekOrigin.Begin);
                        var reader = new BinaryReader(inputStream);
                        while (inputStream.Position < inputStream.Length) {
                            cryptoStream.WriteByte(reader.ReadByte());
                        }

                        // The input is rewound for the caller. Zero bytes are then written to fill
                        // the last block, since the cipher adds no padding; for example, a
                        // 100-byte input has remainder 4 and gets 12 zero bytes, giving 112 bytes.
                        inputStream.Seek(0L, SeekOrigin.Begin);
                        int blockSize = encryptor.InputBlockSize;
                        if (blockSize > 1) {
                            int remainder = (int)(inputStream.Length % blockSize);
                            if (remainder > 0) {
                                byte[] padding = new byte[blockSize - remainder];
                                cryptoStream.Write(padding, 0, blockSize - remainder);
                            }
                        }

                        return output.ToArray();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds and strips the zlib envelope around raw deflate data.
    /// </summary>
    internal static class ZlibExtensions {
        private const int BuffSize = 65536;
        private const byte CMF = 120;
        private const byte FLG = 218;

        /// <summary>
        /// Compresses the whole input, rewound to position 0, into a new stream positioned at 0:
        /// the two header bytes, the deflate data, then the big-endian Adler-32 of the uncompressed
        /// bytes.
        /// </summary>
        public static MemoryStream Compress(this MemoryStream inStream) {
            inStream.Position = 0;
            MemoryStream memoryStream = new MemoryStream();
            memoryStream.WriteByte(CMF);
            memoryStream.WriteByte(FLG);
            uint adler;
            // leaveOpen keeps memoryStream usable after the DeflateStream is disposed. Disposing
            // it flushes the final compressed block, which must happen before the trailer is
            // written.
            using (DeflateStream deflateStream = new DeflateStream(memoryStream, CompressionMode.Compress, true)) {
                uint adlerA = 1u;
                uint adlerB = 0u;
                byte[] array = new byte[BuffSize];
                int count = inStream.Read(array, 0, array.Length);
                while (count != 0) {
                    for (int index = 0; index < count; index++) {
                        // Adler-32: A starts at 1 and sums bytes, B sums successive A values, both
                        // modulo 65521. For the single byte 97, A = 98 and B = 98, so adler = (98
                        // << 16) + 98, which is written as 00 62 00 62.
                        adlerA = (adlerA + array[index]) % 65521u;
                        adlerB = (adlerB + adlerA) % 65521u;
                    }

                    deflateStream.Write(array, 0, count);
                    count = inStream.Read(array, 0, array.Length);
                }

                adler = (adlerB << 16) + adlerA;
            }

            memoryStream.WriteByte((byte)(adler >> 24 & 255u));
            memoryStream.WriteByte((byte)(adler >> 16 & 255u));
            memoryStream.WriteByte((byte)(adler >> 8 & 255u));
            memoryStream.WriteByte((byte)(adler & 255u));
            memoryStream.Position = 0;
            return memoryStream;
        }

        /// <summary>
        /// Skips the two header bytes and inflates the rest into a new stream positioned at 0. The
        /// Adler-32 trailer is neither read nor checked, and inStream stays open.
        /// </summary>
        public static MemoryStream DeCompress(this MemoryStream inStream) {
            inStream.Position = 2;
            MemoryStream memoryStream = new MemoryStream();
            using (DeflateStream deflateStream = new DeflateStream(inStream, CompressionMode.Decompress, true)) {
                byte[] array = new byte[BuffSize];
                int count = deflateStream.Read(array, 0, array.Length);
                while (count != 0) {
                    memoryStream.Write(array, 0, count);
                    count = deflateStream.Read(array, 0, array.Length);
                }
            }

            memoryStream.Position = 0;
            return memoryStream;
        }
    }
}
