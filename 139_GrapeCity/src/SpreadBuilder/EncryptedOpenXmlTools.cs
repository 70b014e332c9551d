/*
 * Encrypts the full contents of an input stream with a password and stores the result in a
 * compound-document storage, written either to a file path or to a stream. Export rewinds the
 * input and creates an encryption-only storage. ExportCore then encrypts the input once and adds
 * an encrypted package stream, an encryption info stream and a data-spaces substorage. The storage
 * is serialized only after all of these exist and is disposed even when a step throws. Binary
 * fields are little-endian, and strings are UTF-16 padded to four-byte boundaries by the two
 * string helpers.
 */
using System;
using System.IO;
using System.Security.Permissions;
using GrapeCity.QuaveRen.SpreadBuilder.Compression;
using GrapeCity.CompoundDocument;

namespace GrapeCity.SpreadBuilder
{
    public class EncryptedOpenXmlTools
    {
        /// <summary>
        /// A relative path is resolved against the current directory first, so the permission
        /// demand and the FileStream both see the same absolute path.
        /// </summary>
        public static void Export(Stream inputStream, string path, string password)
        {
            if (!Path.IsPathRooted(path))
                path = Path.GetFullPath(path);
            FileIOPermission writePermission = new FileIOPermission(FileIOPermissionAccess.Write, path);
            // Demand throws a SecurityException when write access is not granted, before any file
            // is created or truncated.
            writePermission.Demand();

            using (FileStream outputStream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
            {
                Export(inputStream, outputStream, password);
            }
        }

        public static void Export(Stream inputStream, Stream outputStream, string password)
        {
            // The input must be seekable: it is rewound so encryption reads from the start, and
            // its Length is later stored as the unencrypted size.
            inputStream.Position = 0L;
            var stg =
                (Storage.CreateStorage(StorageType.EncryptionOnly));
            // When no storage is created, the input bytes are copied to the output unchanged, with
            // no encryption and no password applied.
            if (stg == null)
            {
                inputStream.CopyTo(outputStream);
                return;
            }
            try
            {
                ExportCore(inputStream, stg, password);
                stg.WriteToStream(outputStream);
            }
            finally
            {
                if (stg != null)
                    stg.Dispose();
            }
        }

        private static void ExportCore(Stream inputStream, IStorage stg, string password)
        {
            byte[] salt, pwv, pwvh;
            // The salt, the encrypted verifier and its encrypted hash come back as out values and
            // are used only by the EncryptionInfo stream.
            var encrypted = Encryptor.EncryptToBytes(inputStream, password, out salt, out pwv, out pwvh);

            // The input's Length is recorded here, not the size of the encrypted bytes.
            CreateEncryptedPackage(stg, encrypted, inputStream.Length);
            CreateEncryptionInfo(stg, salt, pwv, pwvh);
            CreateDataSpaces(stg);
        }

        private static void CreateDataSpaces(IStorage stg)
        {
            // The substorage name starts with the 0x06 control character; the empty verbatim
            // literal in front adds nothing.
            IStorage dataSpaces = stg.CreateStorage(@"" + "\x0006" + "DataSpaces");
            CreateDataSpaceMap(dataSpaces);
            CreateDataSpaceInfo(dataSpaces);
            CreateTransformInfo(dataSpaces);
            CreateVersion(dataSpaces);
        }

        private static void CreateVersion(IStorage stg)
        {

            using (BinaryWriter binWriter = new BinaryWriter(stg.CreateStream("Version"),
                System.Text.Encoding.Unicode, true))
            {

                CreateUNICODELPP4("Microsoft.Container.DataSpaces", binWriter);

                //readerVersionT
                binWriter.Write((ushort)1); //major
                binWriter.Write((ushort)0); //minor

                //updateVersionT
                binWriter.Write((ushort)1); //major
                binWriter.Write((ushort)0); //minor

                //writerVersionT
                binWriter.Write((ushort)1); //major
                binWriter.Write((ushort)0); //minor
            }
        }

        private static void CreateTransformInfo(IStorage stg)
        {
            CreateStrongEncryptionTransform(stg.CreateStorage("TransformInfo"));
        }

        private static void CreateStrongEncryptionTransform(IStorage stg)
        {
            CreatePrimary(stg.CreateStorage("StrongEncryptionTransform"));
        }

        private static void CreatePrimary(IStorage stg)
        {
            using (BinaryWriter binWriter = new BinaryWriter(stg.CreateStream(@"" + "\x0006" + "Primary"),
                System.Text.Encoding.Unicode, true))
            {

                //Length
                binWriter.Write((int)88); //Size = 88 + LengthPrefixedUnicodeString L

                //Version
                binWriter.Write((int)1);

                //TransformID
                CreateUNICODELPP4("{FF9A3F03-56EF-4613-BDD5-5A41C1D07246}", binWriter);
                // The second length-prefixed string is read from the resource table rather than
                // written as a literal, so its byte length depends on that resource.
                CreateUNICODELPP4(ResourceStrings.GetString(10984), binWriter);
                binWriter.Write((ushort)1); //major
                binWriter.Write((ushort)0); //minor
                binWriter.Write((ushort)1); //major
                binWriter.Write((ushort)0); //minor
                binWriter.Write((ushort)1); //major
                binWriter.Write((ushort)0); //minor

                binWriter.Write(0);
                binWriter.Write(0);
                binWriter.Write(0);
                binWriter.Write(4);
            }
        }

        private static void CreateDataSpaceInfo(IStorage stg)
        {
            CreateStrongEncryptionDataSpace(stg.CreateStorage("StrongEncryptionDataSpace"));
        }
        private static void CreateStrongEncryptionDataSpace(IStorage stg)
        {
            using (BinaryWriter binWriter = new BinaryWriter(stg.CreateStream("TransformInfoHeader"),
                System.Text.Encoding.Unicode, true))
            {

                //Length
                binWriter.Write((int)8);

                //TransformReferences
                binWriter.Write((int)1);
                // The 8 written above covers the two 4-byte ints of this header: the length itself
                // and the reference count of 1.
                CreateUNICODELPP4("StrongEncryptionTransform", binWriter);
            }
        }
        private static void CreateDataSpaceMap(IStorage stg)
        {
            using (BinaryWriter binWriter = new BinaryWriter(stg.CreateStream("DataSpaceMap"),
                System.Text.Encoding.Unicode, true))
            {

                //Length
                binWriter.Write((int)8);

                //DataSpaceEntries
                binWriter.Write((int)1); //Count=1
                // 104 matches the bytes of the one entry: this 4-byte length, the ints 1 and 0 (8
                // bytes), EncryptedPackage (4 + 32 = 36) and StrongEncryptionDataSpace (4 + 50 + 2
                // pad = 56); renaming either string means changing it.
                binWriter.Write((int)104); //Length = 104

                //1st DataSpaceEntry
                binWriter.Write((int)1);
                binWriter.Write((int)0);
                CreateUNICODELPP4("EncryptedPackage", binWriter);
                CreateUNICODELPP4("StrongEncryptionDataSpace", binWriter);


            }
        }
        /// <summary>
        /// Writes the UTF-16 byte count as an int, then the bytes, then two zero bytes when the
        /// character count is odd, so the field ends on a four-byte boundary. The count excludes
        /// the padding; for example, 25 characters give 4 + 50 + 2 = 56 bytes.
        /// </summary>
        private static void CreateUNICODELPP4(string p, BinaryWriter binWriter)
        {
            var uniChars = System.Text.Encoding.Unicode.GetBytes(p);

            binWriter.Write((int)uniChars.Length);
            binWriter.Write(uniChars);
            if (p.Length % 2 == 1)
                binWriter.Write((ushort)0);
        }
        /// <summary>
        /// Same UTF-16 bytes and odd-length padding as CreateUNICODELPP4, but with no length
        /// prefix.
        /// </summary>
        private static void CreateStringData(string p, BinaryWriter binWriter)
        {
            var uniChars = System.Text.Encoding.Unicode.GetBytes(p);

            binWriter.Write(uniChars);
            if (p.Length % 2 == 1)
                binWriter.Write((ushort)0);
        }

        private static void CreateEncryptionInfo(IStorage stg, byte[] salt, byte[] pwv, byte[] pwvh)
        {
            using (BinaryWriter binWriter = new BinaryWriter(stg.CreateStream("EncryptionInfo"),
                System.Text.Encoding.Unicode, true))
            {

                binWriter.Write((ushort)3);
                binWriter.Write((ushort)2);
                binWriter.Write((int)36);

                // 0x8C is the byte size of the header that follows.
                binWriter.Write(0x8C);
                binWriter.Write(36);
                binWriter.Write(0); //AlgId Reserved
                binWriter.Write(0x660E); //AES 128
                binWriter.Write(0x8004); //SHA-1
                binWriter.Write(0x80); //KeyLength 128 bit
                binWriter.Write(24); //ProviderType = PROV_RSA_AES
                binWriter.Write(0); //CSPName Reserved1
                binWriter.Write(0); //CSPName Reserved2
                // The 53-character provider name takes 106 bytes plus 2 of padding; with the eight
                // 4-byte ints before it, that gives 32 + 108 = 140, the 0x8C written above, so
                // changing the name means changing that size.
                CreateStringData("Microsoft Enhanced RSA and AES Cryptographic Provider", binWriter);//CSPName
                // The salt array is written in full after a fixed size of 16, so it must be 16
                // bytes long for the two to agree.
                binWriter.Write((int)16); //Salt SaltSize=16
                binWriter.Write(salt); //Salt
                binWriter.Write(pwv); //EncryptedVerifier
                binWriter.Write(20); //VerifierHashSize = 20
                binWriter.Write(pwvh); //EncryptedHash
            }
        }
        private static void CreateEncryptedPackage(IStorage stg, byte[] encrypted, long length)
        {
            using (BinaryWriter binWriter = new BinaryWriter(stg.CreateStream("EncryptedPackage"),
                System.Text.Encoding.Unicode, true))
            {

                // An 8-byte little-endian long holding the unencrypted length precedes the
                // encrypted bytes.
                binWriter.Write(length); //Decrypted Length size

                binWriter.Write(encrypted); //All Encrypted package
            }
        }
    }
}
