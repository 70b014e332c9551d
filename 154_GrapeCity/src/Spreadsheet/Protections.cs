/*
 * Holds and checks the passwords that protect workbooks and worksheets, and reads and writes the
 * protection elements of spreadsheet XML. ProtectionData keeps either a 16-bit legacy hash or a
 * salted, iterated hash with its algorithm, salt and spin count. IsValid recomputes that hash from
 * a candidate password and compares it, and Protect creates a new SHA-512 hash. WorkbookProtection
 * and WorksheetProtection each embed a ProtectionData, add their lock flags, and map both to the
 * attributes of the workbookProtection and sheetProtection elements.
 */
#nullable enable

using System;
using System.Buffers.Binary;
using System.Security.Cryptography;
using System.Xml;
using GrapeCity.Spreadsheet.IO.Biff12;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet
{
    internal struct ProtectionData
    {
        internal byte[]? _hashValue;
        internal byte[]? _saltValue;
        internal string? _algorithmName;
        /// <summary>
        /// Number of extra hashing rounds that Generate runs after the first hash.
        /// </summary>
        internal uint _spinCount;
        /// <summary>
        /// 15-bit legacy hash from GenerateLegacy, written in hex as the password attribute.
        /// </summary>
        internal UInt16 _legacyHashValue;
        internal ProtectionAlgorithm _algorithm;

        /// <summary>
        /// Upper limit that IsValid accepts for an imported spin count, which keeps a stored value
        /// from forcing an unbounded number of hash rounds.
        /// </summary>
        private const uint MaxSpinCount = 10000000U;
        private const int SaltLength = 16;

        /// <summary>
        /// Computes the iterated hash: H0 = hash(salt || UTF-16LE password), then, for each i below
        /// _spinCount, H = hash(H || i as 4 bytes). The salt must hold at least 16 bytes and the
        /// algorithm must be known to GetHashAlgorithm.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        public byte[] Generate(string? password)
        {
            var saltValue = _saltValue!;
            var encoding = System.Text.Encoding.Unicode;
            // Buffer layout is 16 salt bytes followed by the password in UTF-16LE, so a
            // two-character password gives a 20-byte buffer.
            var buffer = new byte[encoding.GetByteCount(password!) + 16];
            // Only the first 16 salt bytes are hashed, even when the stored salt is longer.
            Buffer.BlockCopy(saltValue, 0, buffer, 0, 16);
            encoding.GetBytes(password!, 0, password!.Length, buffer, 16);

            var algorithm = GetHashAlgorithm(_algorithm)!;
            using var hashAlgorithm = algorithm;
            var hashValue = hashAlgorithm.ComputeHash(buffer);
            // Each round hashes the previous hash followed by a 4-byte counter, so len is the hash
            // size plus 4: 68 bytes for SHA-512.
            var len = hashValue.Length + 4;
            // The salt-and-password buffer is reused when it is already long enough; only the
            // first len bytes are hashed, so any bytes left over beyond that do not matter.
            if (buffer.Length < len)
                buffer = new byte[len];

            unsafe
            {
                fixed (byte* ptr = buffer)
                {
                    // The counter is written through a UInt32 pointer placed just after the hash
                    // bytes, so it uses the machine's native byte order.
                    var p = (UInt32*)(ptr + hashValue.Length);
                    var spinCount = _spinCount;
                    for (uint spinIndex = 0U; spinIndex < spinCount; spinIndex++)
                    {
                        // Each round overwrites the front of the buffer with the latest hash
                        // before the counter is stored and the hash is computed again.
                        Buffer.BlockCopy(hashValue, 0, buffer, 0, hashValue.Length);
                        *p = spinIndex;
                        hashValue = hashAlgorithm.ComputeHash(buffer, 0, len);
                    }
                }
            }
            return hashValue;
        }

        /// <summary>
        /// Creates 16 cryptographically random salt bytes, one new salt for each call.
        /// </summary>
        public static byte[] GenerateSaltValue()
        {
            var buffer = new byte[16];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(buffer);
            return buffer;
        }

        /// <summary>
        /// Legacy 16-bit hash: walks the characters from last to first, XORs each into the value
        /// and rotates it left within 15 bits, then XORs in the constant 52811 and the length. For
        /// "a" (0x61): 0x61 rotates to 0xC2, 0xC2 ^ 52811 = 0xCE89, and ^ 1 gives 0xCE88. An empty
        /// password gives 0.
        /// </summary>
        private UInt16 GenerateLegacy(string password)
        {
            int len = password.Length;
            if (len == 0)
                return 0;

            UInt16 num = 0;
            for (int i = len - 1; i >= 0; i--)
            {
                num ^= password[i];
                // 15-bit rotate left: bit 14 wraps to bit 0 and the mask drops everything above
                // bit 14.
                num = (UInt16)((UInt16)((num >> 14) & 1) | (UInt16)((num << 1) & 0x7fff));
            }

            num ^= 52811;
            num ^= (UInt16)len;

            return num;
        }

        public bool IsValid(string? password)
        {
            // A null password matches only legacy protection with a zero hash, which is the value
            // an empty password also produces.
            if (password == null)
                return _algorithm == ProtectionAlgorithm.Legacy && _legacyHashValue == 0;

            if (password.Length > 255)
                return false;

            if (_algorithm == ProtectionAlgorithm.Legacy)
            {
                var value = GenerateLegacy(password);
                return value == _legacyHashValue;
            }
            else
            {
                // Imported data is rejected before hashing if the spin count exceeds the limit,
                // the salt is missing or shorter than 16 bytes, or there is no stored hash.
                if (_spinCount > MaxSpinCount || _saltValue == null || _saltValue.Length < SaltLength || _hashValue == null)
                    return false;

                // Creates the algorithm once only to confirm that it is supported, so Generate is
                // never reached for an unknown algorithm; the probe instance is disposed right
                // away.
                var probe = GetHashAlgorithm(_algorithm);
                if (probe == null)
                    return false;
                probe.Dispose();

                var lhv = Generate(password);
                // A stored hash shorter than the computed one cannot match.
                if (_hashValue.Length < lhv.Length)
                    return false;

                var converter = new ArrayConverter() { ByteArray = lhv };
                var computedValues = converter.UInt64Array;
                converter.ByteArray = _hashValue!;
                var storedValues = converter.UInt64Array;
                // Compares the hashes as 8-byte words, lhv.Length / 8 of them: for SHA-512 that is
                // 64 / 8 = 8 comparisons.
                for (int i = 0; i < lhv.Length >> 3; i++)
                {
                    if (computedValues[i] != storedValues[i])
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Returns a new hash instance for each supported algorithm and null for any other value;
        /// the caller owns and disposes the instance.
        /// </summary>
        public static System.Security.Cryptography.HashAlgorithm? GetHashAlgorithm(ProtectionAlgorithm algorithm)
        {
            switch (algorithm)
            {
            case ProtectionAlgorithm.MD2:
                return new MD2Managed();
            case ProtectionAlgorithm.MD4:
                return new MD4Managed();
            case ProtectionAlgorithm.MD5:
                return System.Security.Cryptography.MD5.Create();
            case ProtectionAlgorithm.RIPEMD128:
                return new RIPEMD128Managed();
            case ProtectionAlgorithm.SHA1:
                return System.Security.Cryptography.SHA1.Create();
            case ProtectionAlgorithm.SHA256:
                return System.Security.Cryptography.SHA256.Create();
            case ProtectionAlgorithm.SHA384:
                return System.Security.Cryptography.SHA384.Create();
            case ProtectionAlgorithm.SHA512:
                return System.Security.Cryptography.SHA512.Create();
            case ProtectionAlgorithm.WHIRLPOOL:
                return new WhirlpoolManaged();
            default:
                return null;
            }
        }

        /// <summary>
        /// Replaces any existing protection with SHA-512, 100000 rounds and a new salt, and also
        /// stores the legacy hash of the same password.
        /// </summary>
        public void Protect(string? password)
        {
            _algorithm = ProtectionAlgorithm.SHA512;
            _spinCount = 100000;
            _saltValue = GenerateSaltValue();
            _hashValue = Generate(password);
            _legacyHashValue = GenerateLegacy(password!);
        }

        /// <summary>
        /// Reads the hash, salt and algorithm name from a BIFF12 record in that fixed order; the
        /// spin count is not read here. The raw name is kept only when it parses as Custom, so that
        /// it can be written back out.
        /// </summary>
        internal void ImportIsoPasswordData(Biff12RecordVisitor record)
        {
            _hashValue = record.ReadLpByteBuffer();
            _saltValue = record.ReadLpByteBuffer();
            var algorithmName = record.ReadXLNullableWideString();
            if ((_algorithm = OpenXmlHelper.ParseProtectionAlgorithm(algorithmName)) == ProtectionAlgorithm.Custom)
                _algorithmName = algorithmName;
        }
    }

    /// <summary>
    /// Workbook-level protection: structure and window locks plus the password data, mapped to the
    /// workbookProtection element.
    /// </summary>
    internal struct WorkbookProtection
    {
        internal ProtectionData _protectionData;
        internal WorkbookLocks _locks;

        /// <summary>
        /// Emptiness depends only on the lock flags, so password data without locks still counts as
        /// empty.
        /// </summary>
        internal bool IsEmpty()
        {
            return _locks == WorkbookLocks.None;
        }

        internal void ExportExcel(XmlWriter writer)
        {
            writer.WriteStartElement("workbookProtection");
            var visibility = _locks;
            if ((visibility & WorkbookLocks.Structure) != 0)
                writer.WriteAttributeString("lockStructure", "1");

            if ((visibility & WorkbookLocks.Windows) != 0)
                writer.WriteAttributeString("lockWindows", "1");

            var protection = _protectionData;
            // Legacy protection writes only the hex hash. None writes no password attributes.
            // Every other algorithm writes name, Base64 hash, Base64 salt and spin count.
            switch (protection._algorithm)
            {
            case ProtectionAlgorithm.Legacy:
                // Uppercase hex without padding: 0xCE88 is written as "CE88" and 0x00AB as "AB";
                // import parses it back with HexNumber.
                writer.WriteAttributeString("workbookPassword", string.Format("{0:X}", protection._legacyHashValue));
                break;

            case ProtectionAlgorithm.None:
                break;

            default:
                OpenXmlHelper.WriteAttribute(writer, "workbookAlgorithmName", protection._algorithm, protection._algorithmName);
                writer.WriteStartAttribute("workbookHashValue");
                var buffer = protection._hashValue!;
                writer.WriteBase64(buffer, 0, buffer.Length);
                writer.WriteEndAttribute();

                writer.WriteStartAttribute("workbookSaltValue");
                buffer = protection._saltValue!;
                writer.WriteBase64(buffer, 0, buffer.Length);
                writer.WriteEndAttribute();
                writer.WriteAttributeString("workbookSpinCount", protection._spinCount.ToString(SpreadsheetHelper.InvariantCultureInfo));
                break;
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Attributes are handled in document order and unknown ones are ignored. Lock flags are
        /// ORed into the existing _locks, which is never cleared here.
        /// </summary>
        internal void ImportExcel(XmlReader reader)
        {
            var empty = reader.IsEmptyElement;
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    var localName = reader.LocalName;
                    switch (localName)
                    {
                    case "lockStructure":
                        if (OpenXmlHelper.ReadAttributeAsBoolean(reader))
                            _locks |= WorkbookLocks.Structure;
                        break;

                    case "lockWindows":
                        if (OpenXmlHelper.ReadAttributeAsBoolean(reader))
                            _locks |= WorkbookLocks.Windows;
                        break;

                    case "workbookAlgorithmName":
                    {
                        var algorithmName = reader.Value;
                        // The parsed algorithm is stored, and the original text is kept only for
                        // Custom. When both workbookPassword and workbookAlgorithmName are
                        // present, the later attribute decides _algorithm.
                        if ((_protectionData._algorithm = OpenXmlHelper.ParseProtectionAlgorithm(algorithmName)) == ProtectionAlgorithm.Custom)
                            _protectionData._algorithmName = algorithmName;
                        break;
                    }

                    case "workbookHashValue":
                        _protectionData._hashValue = Convert.FromBase64String(reader.Value);
                        break;

                    case "workbookSaltValue":
                        _protectionData._saltValue = Convert.FromBase64String(reader.Value);
                        break;

                    case "workbookSpinCount":
                        _protectionData._spinCount = uint.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
                        break;

                    case "workbookPassword":
                        _protectionData._algorithm = ProtectionAlgorithm.Legacy;
                        _protectionData._legacyHashValue = UInt16.Parse(reader.Value, System.Globalization.NumberStyles.HexNumber);
                        break;
                    }
                }
                while (reader.MoveToNextAttribute());
            }

            // The reader is sitting on an attribute here; a non-empty element gets one extra Read,
            // and an empty element gets none.
            if (!empty)
                reader.Read();
        }
    }

    internal struct WorksheetProtection
    {
        /// <summary>
        /// Lock set assumed when the sheetProtection element leaves a permission out. Import starts
        /// from it and clears flags for attributes set false, and export writes no lock attributes
        /// when _locks still equals it, so an element with no lock attributes comes back out
        /// unchanged.
        /// </summary>
        const WorksheetLocks ImportDefaultLocks = WorksheetLocks.FormatCells | WorksheetLocks.FormatColumns | WorksheetLocks.FormatRows
            | WorksheetLocks.InsertColumns | WorksheetLocks.InsertRows | WorksheetLocks.InsertHyperlinks
            | WorksheetLocks.DeleteColumns | WorksheetLocks.DeleteRows | WorksheetLocks.Sort
            | WorksheetLocks.AutoFilter | WorksheetLocks.PivotTables
            | WorksheetLocks.MoveRows | WorksheetLocks.MoveColumns;
        internal ProtectionData _protectionData;
        private WorksheetLocks _locks;
        /// <summary>
        /// True when sheet protection is switched on, either through the sheet attribute or as a
        /// side effect of objects or scenarios being true.
        /// </summary>
        internal bool _enabled;

        internal WorksheetLocks Locks
        {
            get { return _locks; }
            set { _locks = value; }
        }

        /// <summary>
        /// Clears the password data and switches protection off but keeps _locks, so the permission
        /// settings survive for a later protect.
        /// </summary>
        internal void Unprotect()
        {
            _protectionData = default(ProtectionData);
            _enabled = false;
        }

        internal void ImportExcel(XmlReader reader, Spreadsheet.IO.OpenXml.ImportContext context)
        {
            // Starts from the import defaults, discarding any earlier locks, before the attributes
            // adjust them.
            _locks = ImportDefaultLocks;
            var exchangeable = (context.Options & Spreadsheet.IO.OpenXml.ImportOptions.Exchangeable) != 0;
            var empty = reader.IsEmptyElement;
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                   var localName = reader.LocalName;
                    switch (localName)
                    {
                    case "autoFilter":
                        // Permission attributes follow one pattern: a false value removes the
                        // matching flag and a true value leaves the default in place.
                        if (!OpenXmlHelper.ReadAttributeAsBoolean(reader))
                            _locks &= ~WorksheetLocks.AutoFilter;
                        break;

                    case "deleteColumns":
                        if (!OpenXmlHelper.ReadAttributeAsBoolean(reader))
                            _locks &= ~WorksheetLocks.DeleteColumns;
                        break;

                    case "deleteRows":
                        if (!OpenXmlHelper.ReadAttributeAsBoolean(reader))
                            _locks &= ~WorksheetLocks.DeleteRows;
                        break;

                    case "formatCells":
                        if (!OpenXmlHelper.ReadAttributeAsBoolean(reader))
                            _locks &= ~WorksheetLocks.FormatCells;
                        break;

                    case "formatColumns":
                        if (!OpenXmlHelper.ReadAttributeAsBoolean(reader))
                            _locks &= ~WorksheetLocks.FormatColumns;
                        break;

                    case "formatRows":
                        if (!OpenXmlHelper.ReadAttributeAsBoolean(reader))
                            _locks &= ~WorksheetLocks.FormatRows;
                        break;

                    case "insertColumns":
                        if (!OpenXmlHelper.ReadAttributeAsBoolean(reader))
                            _locks &= ~WorksheetLocks.InsertColumns;
                        break;

                    case "insertHyperlinks":
                        if (!OpenXmlHelper.ReadAttributeAsBoolean(reader))
                            _locks &= ~WorksheetLocks.InsertHyperlinks;
                        break;

                    case "insertRows":
                        if (!OpenXmlHelper.ReadAttributeAsBoolean(reader))
                            _locks &= ~WorksheetLocks.InsertRows;
                        break;

                    case "objects":
                        // Objects and scenarios work the other way: a true value adds the flag and
                        // also switches protection on.
                        if (OpenXmlHelper.ReadAttributeAsBoolean(reader))
                        {
                            _locks |= WorksheetLocks.DrawingObjects;
                            _enabled = true;
                        }
                        break;

                    case "pivotTables":
                        if (!OpenXmlHelper.ReadAttributeAsBoolean(reader))
                            _locks &= ~WorksheetLocks.PivotTables;
                        break;

                    case "scenarios":
                        if (OpenXmlHelper.ReadAttributeAsBoolean(reader))
                        {
                            _locks |= WorksheetLocks.Scenarios;
                            _enabled = true;
                        }
                        break;

                    case "selectLockedCells":
                        if (OpenXmlHelper.ReadAttributeAsBoolean(reader))
                            _locks |= WorksheetLocks.SelectLockedCells;
                        break;

                    case "selectUnlockedCells":
                        if (OpenXmlHelper.ReadAttributeAsBoolean(reader))
                            _locks |= WorksheetLocks.SelectUnlockedCells;
                        break;

                    case "moveColumns":
                        // The move permissions are honoured only with the Exchangeable import
                        // option and only when the attribute is in the GC 2018 namespace, because
                        // the switch matches on the local name alone.
                        if (exchangeable && reader.NamespaceURI == Spreadsheet.IO.OpenXml.SpreadSheetGC2018MlConstants.Namespace && !OpenXmlHelper.ReadAttributeAsBoolean(reader))
                            _locks &= ~WorksheetLocks.MoveColumns;
                        break;

                    case "moveRows":
                        if (exchangeable && reader.NamespaceURI == Spreadsheet.IO.OpenXml.SpreadSheetGC2018MlConstants.Namespace && !OpenXmlHelper.ReadAttributeAsBoolean(reader))
                            _locks &= ~WorksheetLocks.MoveRows;
                        break;

                    case "sheet":
                        // Assigns _enabled outright, so a sheet="0" that comes after objects="1"
                        // turns protection back off.
                        _enabled = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                        break;

                    case "sort":
                        if (!OpenXmlHelper.ReadAttributeAsBoolean(reader))
                            _locks &= ~WorksheetLocks.Sort;
                        break;

                    case "algorithmName":
                    {
                        var algorithmName = reader.Value;
                        if ((_protectionData._algorithm = OpenXmlHelper.ParseProtectionAlgorithm(algorithmName)) == ProtectionAlgorithm.Custom)
                            _protectionData._algorithmName = algorithmName;
                        break;
                    }

                    case "hashValue":
                        _protectionData._hashValue = Convert.FromBase64String(reader.Value);
                        break;

                    case "saltValue":
                        _protectionData._saltValue = Convert.FromBase64String(reader.Value);
                        break;

                    case "spinCount":
                        _protectionData._spinCount = uint.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
                        break;

                    case "password":
                        _protectionData._algorithm = ProtectionAlgorithm.Legacy;
                        _protectionData._legacyHashValue = UInt16.Parse(reader.Value, System.Globalization.NumberStyles.HexNumber);
                        break;
                    }
                }
                while (reader.MoveToNextAttribute());
            }

            if (!empty)
                reader.Read();
        }

        internal void ExportExcel(XmlWriter writer, Worksheet worksheet, bool exchangeable)
        {
            var isChart = worksheet.Type == _WorksheetType.Chart;
            var visibility = _locks;
            // Writes nothing when protection is off, no password is set and the locks equal the
            // default for the sheet type: DrawingObjects alone for a chart sheet,
            // WorksheetLocks.Default for any other sheet.
            if (!_enabled && _protectionData._algorithm == ProtectionAlgorithm.None)
            {
                if (isChart && visibility == WorksheetLocks.DrawingObjects ||
                    !isChart && visibility == WorksheetLocks.Default)
                {
                    return;
                }
            }

            writer.WriteStartElement("sheetProtection");
            if (_enabled)
                writer.WriteAttributeString("sheet", "1");

            // Lock attributes are written only when the locks differ from the import defaults, as
            // the reverse of the import step.
            if (visibility != ImportDefaultLocks)
            {
                // Objects, scenarios and chart content are written only while protection is on,
                // which matches the import side, where a true value for objects or scenarios
                // switches protection on.
                if (_enabled && (visibility & WorksheetLocks.DrawingObjects) != 0)
                    writer.WriteAttributeString("objects", "1");

                if (_enabled && (visibility & WorksheetLocks.Scenarios) != 0)
                    writer.WriteAttributeString("scenarios", "1");

                if ((visibility & WorksheetLocks.SelectLockedCells) != 0)
                    writer.WriteAttributeString("selectLockedCells", "1");

                if ((visibility & WorksheetLocks.SelectUnlockedCells) != 0)
                    writer.WriteAttributeString("selectUnlockedCells", "1");

                // Permissions that are on by default are written only when they have been removed,
                // and always as "0".
                if ((visibility & WorksheetLocks.AutoFilter) == 0)
                    writer.WriteAttributeString("autoFilter", "0");

                if ((visibility & WorksheetLocks.DeleteColumns) == 0)
                    writer.WriteAttributeString("deleteColumns", "0");

                if ((visibility & WorksheetLocks.DeleteRows) == 0)
                    writer.WriteAttributeString("deleteRows", "0");

                if ((visibility & WorksheetLocks.FormatCells) == 0)
                    writer.WriteAttributeString("formatCells", "0");

                if ((visibility & WorksheetLocks.FormatColumns) == 0)
                    writer.WriteAttributeString("formatColumns", "0");

                if ((visibility & WorksheetLocks.FormatRows) == 0)
                    writer.WriteAttributeString("formatRows", "0");

                if ((visibility & WorksheetLocks.InsertColumns) == 0)
                    writer.WriteAttributeString("insertColumns", "0");

                if ((visibility & WorksheetLocks.InsertHyperlinks) == 0)
                    writer.WriteAttributeString("insertHyperlinks", "0");

                if ((visibility & WorksheetLocks.InsertRows) == 0)
                    writer.WriteAttributeString("insertRows", "0");

                if ((visibility & WorksheetLocks.PivotTables) == 0)
                    writer.WriteAttributeString("pivotTables", "0");

                if ((visibility & WorksheetLocks.Sort) == 0)
                    writer.WriteAttributeString("sort", "0");

                if (_enabled && isChart && (visibility & WorksheetLocks.Content) != 0)
                    writer.WriteAttributeString("content", "1");

                // Move permissions go out only for exchangeable output, with the gc prefix and a
                // null namespace, so the writer resolves the prefix from namespace declarations
                // already in scope.
                if (exchangeable)
                {
                    if ((visibility & WorksheetLocks.MoveColumns) == 0)
                        writer.WriteAttributeString("gc", "moveColumns", null, "0");

                    if ((visibility & WorksheetLocks.MoveRows) == 0)
                        writer.WriteAttributeString("gc", "moveRows", null, "0");
                }
            }

            // Password attributes follow the same three cases as the workbook export, with the
            // sheet-level attribute names.
            switch (_protectionData._algorithm)
            {
            case ProtectionAlgorithm.Legacy:
                writer.WriteAttributeString("password", string.Format("{0:X}", _protectionData._legacyHashValue));
                break;

            case ProtectionAlgorithm.None:
                break;

            default:
                OpenXmlHelper.WriteAttribute(writer, "algorithmName", _protectionData._algorithm, _protectionData._algorithmName);
                writer.WriteStartAttribute("hashValue");
                var buffer = _protectionData._hashValue!;
                writer.WriteBase64(buffer, 0, buffer.Length);
                writer.WriteEndAttribute();

                writer.WriteStartAttribute("saltValue");
                buffer = _protectionData._saltValue!;
                writer.WriteBase64(buffer, 0, buffer.Length);
                writer.WriteEndAttribute();
                writer.WriteAttributeString("spinCount", _protectionData._spinCount.ToString(SpreadsheetHelper.InvariantCultureInfo));
                break;
            }
            writer.WriteEndElement();
        }
    }
}
