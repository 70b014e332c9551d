/*
 * Wraps an already-built package stream in a password-protected compound storage file, either on
 * disk at a path or in memory and then copied to an output stream. Both Export overloads hand
 * their storage to ExportCore, which encrypts the input once and writes the EncryptedPackage
 * stream, the EncryptionInfo stream and the DataSpaces storage tree. Each Create method opens a
 * named stream or sub-storage under the storage it is given and writes little-endian fields
 * through a BinaryWriter. Strings go through CreateUNICODELPP4 (byte-length prefix, UTF-16 bytes,
 * padding) or CreateStringData (the same without the prefix).
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text;
using GrapeCity.QuaveRen.Export.Excel.AR;
using GrapeCity.QuaveRen.Export.Excel.Internal;
using STGC = DataDynamics.StructuredStorage.STGC;
using STGM = DataDynamics.StructuredStorage.STGM;
namespace GrapeCity.SpreadBuilder
{
    public class EncryptedOpenXmlTools
    {
        public static void Export(Stream inputStream, string path,string password)
        {
            // A relative path is resolved against the current directory, so the permission demand
            // and the file creation both use the same full path.
            if(! Path.IsPathRooted(path))
                path = Path.GetFullPath(path);
            FileIOPermission writePermission = new FileIOPermission(
                FileIOPermissionAccess.Write, path);
            // If the caller lacks write access to the path, Demand throws before any file is
            // created.
            writePermission.Demand();
            IDocFile parentStorage = null;

            try
            {
                try
                {
                    // CREATE replaces an existing file at the path, and SHARE_EXCLUSIVE keeps
                    // other openers out while it is written.
                    parentStorage = DocFile.CreateDocFile(path,
                        STGM.READWRITE | STGM.SHARE_EXCLUSIVE | STGM.CREATE);
                }
                catch (Exception err)
                {
                    // A creation failure is rethrown as IOException, with the original error kept
                    // as the inner exception.
                    throw new IOException(Resources.ERRORCREATINGFILE2, err);
                }
                ExportCore(inputStream, parentStorage, password);
                // Commit
                try
                {
                    parentStorage.Commit(DataDynamics.StructuredStorage.STGC.DEFAULT);
                }
                catch (Exception) { } // CF won't do a commit, so it throws an exception
            }
            catch (Exception exc)
            {
                throw exc;

            }
            finally
            {
                // Catch any further exceptions, such as failing to close the file.
                try
                {
                    // parentStorage stays null when CreateDocFile threw, so only a storage that
                    // was actually created has its COM reference released.
                    if (parentStorage != null)
                        Marshal.ReleaseComObject(parentStorage);
                }
                catch (Exception exc)
                {
                    throw exc;
                }
            }
        }
        /// <summary>
        /// Needs no path and makes no permission check: the finished compound file is turned into
        /// one byte array and written to outputStream in a single Write, and outputStream is not
        /// closed.
        /// </summary>
        public static void Export(Stream inputStream, Stream outputStream, string password)
        {
            // Storage exists in memory
            using (MemoryDocFile storage = new MemoryDocFile())
            {
                ExportCore(inputStream, storage, password);
                byte[] blob = storage.GetDocFileBytes();
                outputStream.Write(blob, 0, blob.Length);
            }
        }

        /// <summary>
        /// The storage must be empty and writable. inputStream.Length is read after encryption and
        /// stored as the unencrypted size, so the stream must support Length.
        /// </summary>
        private static void ExportCore(Stream inputStream, IDocFile stg, string password)
        {
            byte[] salt, verifier, verifierHash;
            // salt, verifier and verifierHash are produced together with the ciphertext and are
            // written unchanged into EncryptionInfo.
            byte[] encryptedfile = PackageEncryption.EncryptToBytes(inputStream, password, out salt, out verifier, out verifierHash);

            // Create EncryptedPackage
            CreateEncryptedPackage(stg, encryptedfile, inputStream.Length);

            //Create Encryption Info
            CreateEncryptionInfo(stg, salt, verifier, verifierHash);

            // Create DataSpaces storage
            CreateDataSpaces(stg);
        }

        private static void CreateDataSpaces(IDocFile stg)
        {
            Debug.WriteLine("DataSpaces");
            // The storage name is the control character U+0006 followed by the visible name.
            // CreatePrimary gives its stream the same kind of prefix.
            IDocFile dataSpaces = DocFile.CreateStorage("\u0006" + "DataSpaces", stg);

            CreateDataSpaceMap(dataSpaces);
            CreateDataSpaceInfo(dataSpaces);
            CreateTransformInfo(dataSpaces);
            CreateVersion(dataSpaces);
        }

        private static void CreateVersion(IDocFile stg)
        {
            Debug.WriteLine("Version");

            using (StructuredStorageStream str = new StructuredStorageStream("Version", stg))
            {
                BinaryWriter bw = str.Writer;

                string featureIdentifier = "Microsoft.Container.DataSpaces"; // UNICODE-LPP4
                CreateUNICODELPP4(featureIdentifier, bw);
                bw.Write((ushort)1);
                bw.Write((ushort)0);
                bw.Write((ushort)1);
                bw.Write((ushort)0);
                bw.Write((ushort)1);
                bw.Write((ushort)0);
            }
        }

        private static void CreateTransformInfo(IDocFile stg)
        {
            Debug.WriteLine("TransformInfo");

            CreateStrongEncryptionTransform(DocFile.CreateStorage("TransformInfo", stg));
        }

        private static void CreateStrongEncryptionTransform(IDocFile stg)
        {
            Debug.WriteLine("StrongEncryption");

            CreatePrimary(DocFile.CreateStorage("StrongEncryptionTransform", stg));
        }

        private static void CreatePrimary(IDocFile stg)
        {
            Debug.WriteLine("Primary");

            using (StructuredStorageStream str = new StructuredStorageStream("\u0006" + "Primary", stg))
            {
                BinaryWriter bw = str.Writer;

                // The leading header values are fixed literals, not computed from the strings
                // written after them, so editing those strings leaves these values unchanged.
                int length = 88;
                bw.Write(length);
                bw.Write(1);
                string transformID = "{FF9A3F03-56EF-4613-BDD5-5A41C1D07246}"; // UNICODE-LPP4
                CreateUNICODELPP4(transformID, bw);
                string name = "Microsoft.Container.EncryptionTransform"; // UNICODE-LPP4
                CreateUNICODELPP4(name, bw);
                bw.Write((ushort)1);
                bw.Write((ushort)0);
                bw.Write((ushort)1);
                bw.Write((ushort)0);
                bw.Write((ushort)1);
                bw.Write((ushort)0);
                bw.Write(0);
                bw.Write(0);
                bw.Write(0);
                bw.Write(4);
            }
        }

        private static void CreateDataSpaceInfo(IDocFile stg)
        {
            Debug.WriteLine("DataSpaceInfo");

            CreateStrongEncryptionDataSpace(DocFile.CreateStorage("DataSpaceInfo", stg));
        }

        private static void CreateStrongEncryptionDataSpace(IDocFile stg)
        {
            Debug.WriteLine("StrongEncryptionDataSpace");

            using (StructuredStorageStream str = new StructuredStorageStream("StrongEncryptionDataSpace", stg))
            {
                BinaryWriter bw = str.Writer;

                bw.Write(8); // cbLength
                bw.Write(1); // nCOunt
                // This name matches the TransformInfo sub-storage created in
                // CreateStrongEncryptionTransform.
                CreateUNICODELPP4("StrongEncryptionTransform", bw);
            }
        }

        private static void CreateDataSpaceMap(IDocFile stg)
        {
            Debug.WriteLine("DataSpaceMap");
            // The one map entry pairs the EncryptedPackage stream with StrongEncryptionDataSpace,
            // the same name used for the stream in CreateStrongEncryptionDataSpace.
            using (StructuredStorageStream str = new StructuredStorageStream("DataSpaceMap", stg))
            {
                BinaryWriter bw = str.Writer;

                int length = 8;
                bw.Write(length);
                bw.Write(1);// Count
                bw.Write(104);
                bw.Write(1);
                bw.Write(0);
                // EncryptedPackage
                CreateUNICODELPP4("EncryptedPackage", bw);
                CreateUNICODELPP4("StrongEncryptionDataSpace", bw);
            }
        }

        /// <summary>
        /// Example: "StrongEncryptionTransform" has 25 characters and gives 50 bytes, so it writes
        /// the int 50, then the 50 bytes, then two zero bytes because 25 is odd, 56 bytes in all.
        /// The prefix does not count the padding.
        /// </summary>
        private static void CreateUNICODELPP4(string p, BinaryWriter binWriter)
        {
            // Encoding.Unicode is UTF-16 little-endian, and GetBytes adds no byte-order mark, so
            // each character here takes two bytes.
            byte[] bytes = Encoding.Unicode.GetBytes(p);

            // Length
            binWriter.Write(bytes.Length);

            // Bytes
            binWriter.Write(bytes);

            // TrailingPadding
            if (p.Length % 2 == 1)
                binWriter.Write((ushort)0);
        }

        /// <summary>
        /// Writes no length prefix, so the reader must learn the string's size from the surrounding
        /// header.
        /// </summary>
        private static void CreateStringData(string p, BinaryWriter binWriter)
        {
            byte[] bytes = Encoding.Unicode.GetBytes(p);
            binWriter.Write(bytes);

            // Trailing Padding
            if (p.Length % 2 == 1)
                binWriter.Write((ushort)0);
        }

        private static void CreateEncryptionInfo(IDocFile stg, byte[] salt, byte[] pwv, byte[] pwvh)
        {
            Debug.WriteLine("Encryption");

            using (StructuredStorageStream str = new StructuredStorageStream("EncryptionInfo", stg))
            {
                BinaryWriter bw = str.Writer;
                bw.Write((ushort)3); // MAJORVERSION
                bw.Write((ushort)2); // MINORVERSION
                bw.Write(36); // Flags
                // 164 covers the eight int fields written after it (32 bytes) plus the provider
                // string, which is 65 characters and so 130 bytes plus 2 padding bytes (132).
                // Changing that string means changing this value.
                bw.Write(164); // HEADERSIZE
                bw.Write(36);// Flags
                // EncryptionHeader
                bw.Write(0); // SIZEEXTRA fLAGS
                bw.Write(26126); // ALGID AES-128
                bw.Write(32772); // ALGIDHASH SHA-1
                bw.Write(128); // KEYSIZE AES-128
                bw.Write(24);// PROVIDERTYPE AES
                bw.Write(0);
                bw.Write(0);
                // The string is odd-length, so CreateStringData appends two zero bytes after it.
                CreateStringData("Microsoft Enhanced RSA and AES Cryptographic Provider (Prototype)", bw);
                // Verifier
                bw.Write(16); // SALT SIZE
                // The salt size is written as the literal 16 and the hash size as 20, so salt and
                // pwvh must be exactly those lengths for the sizes to match the bytes that follow.
                bw.Write(salt);
                // encryptedVerifier
                bw.Write(pwv);
                bw.Write(20);
                bw.Write(pwvh);
            }
        }

        private static void CreateEncryptedPackage(IDocFile stg, byte[] encrypted, long length)
        {
            using (StructuredStorageStream str = new StructuredStorageStream("EncryptedPackage", stg))
            {
                BinaryWriter bw = str.Writer;
                // The unencrypted size goes first as an 8-byte long, followed directly by the
                // ciphertext.
                bw.Write(length);
                bw.Write(encrypted);
            }
        }
    }
}
