/*
 * Reads and writes a workbook's protection state: its lock flags, its protection data and a
 * two-byte legacy password hash. The hash is packed into a byte array high byte first by
 * ToByteArray and unpacked by ToShort. This byte form is what the XML serialization stores as
 * Base64 and what the legacy password getter and setter exchange.
 */
using System;
using System.Xml;
using GrapeCity.Spreadsheet.IO;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Win
{
    internal class WorkbookProtectionExtensions
    {
        internal static void ClearLocksInternal(Workbook workbook)
        {
            workbook._protection._locks = WorkbookLocks.None;
        }

        /// <summary>
        /// A null password, or one longer than 255 characters, is rejected before the protection
        /// data is asked.
        /// </summary>
        internal static bool IsValid(string password, Workbook workbook)
        {
            if (password == null || (password != null && password.Length > 255))
                return false;
            return workbook._protection._protectionData.IsValid(password);
        }

        internal static void ResetProtectionData(Workbook workbook)
        {
            workbook._protection = new WorkbookProtection();
        }

        internal static void SetValueInternal(Workbook workbook, WorkbookLocks locks)
        {
            workbook._protection._locks = locks;
        }

        internal static void GetValueInternal(Workbook workbook, out bool lockStructure, out bool lockWindows)
        {
            var value = workbook._protection._locks;
            lockStructure = (value & WorkbookLocks.Structure) != 0;
            lockWindows = (value & WorkbookLocks.Windows) != 0;
        }

        /// <summary>
        /// The passwordXLS attribute is written only when legacy bytes are supplied. It is written
        /// before ExportExcel adds its content, because attributes must come before child content
        /// in XmlWriter.
        /// </summary>
        internal static void SerializeProtectedStructure(Workbook workbook, byte[] workbookPasswordXLS, XmlTextWriter w)
        {
            w.WriteStartElement("wbProtection");
            if (workbookPasswordXLS != null)
            {
                w.WriteAttributeString("passwordXLS", Convert.ToBase64String(workbookPasswordXLS));
            }
            workbook._protection.ExportExcel(w);
            w.WriteEndElement();
        }

        internal static void DeserializeProtectedStructure(Workbook workbook, out byte[] workbookPasswordXLS, System.Xml.XmlNodeReader r)
        {
            if (r.MoveToAttribute("passwordXLS"))
            {
                workbookPasswordXLS = Convert.FromBase64String(r.Value);
            }
            else
            {
                workbookPasswordXLS = null;
            }
            // Read moves off the attribute to the next node before ImportExcel runs; if nothing is
            // left, the import is skipped.
            if (r.Read())
            {
                workbook._protection.ImportExcel(r);
            }

            // Applied after the import, so a passwordXLS attribute takes the place of any legacy
            // hash the import set.
            if (workbookPasswordXLS != null)
            {
                workbook._protection._protectionData._legacyHashValue = ToShort(workbookPasswordXLS);
            }
        }

        /// <summary>
        /// High byte first: 0x1234 gives { 0x12, 0x34 }.
        /// </summary>
        public static byte[] ToByteArray(UInt16 value)
        {
            byte[] result = new byte[2];
            result[1] = (byte)value;
            result[0] = (byte)(value >> 8);
            return result;
        }

        /// <summary>
        /// The inverse of ToByteArray; null gives 0. An array with fewer than two bytes throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static UInt16 ToShort(byte[] array)
        {
            if (null == array)
                return 0;
            return (UInt16)(array[1] | array[0] << 8);
        }

        internal static byte[] GetLegacyPassword(Workbook workbook)
        {
            return ToByteArray(workbook._protection._protectionData._legacyHashValue);
        }

        /// <summary>
        /// Setting the hash also switches the algorithm to Legacy, so validation then checks
        /// against this hash.
        /// </summary>
        internal static void SetLegacyPassword(Workbook workbook, byte[] password)
        {
            UInt16 legacyHashValue = ToShort(password);
            workbook._protection._protectionData._algorithm = ProtectionAlgorithm.Legacy;
            workbook._protection._protectionData._legacyHashValue = legacyHashValue;
        }
    }
}
