/*
 * Reads and writes a worksheet's protection: whether it is enabled, its WorksheetLocks flags and
 * its legacy password hash. GetValueInternal splits the lock flags into separate booleans.
 * ImportProtection and GetLegacyPassword use the same two-byte, high-byte-first form as the
 * workbook protection helpers, so one byte array works for both sheets and workbooks.
 */
using System;

namespace GrapeCity.Spreadsheet.Win
{
    internal class WorksheetProtectionExtensions
    {
        internal static void SetSheetViewProtect(Worksheet worksheet, bool enabled)
        {
            // Writes the enabled field directly and leaves the locks and password data unchanged.
            worksheet._protection._enabled = enabled;
        }

        /// <summary>
        /// Each out value is true exactly when its WorksheetLocks bit is set in the current locks;
        /// the lock bits are only read here, never changed.
        /// </summary>
        internal static void GetValueInternal(Worksheet worksheet, out bool objects, out bool scenarios, out bool formatCells, out bool formatColumns, out bool formatRows, out bool insertColumns, out bool insertRows, out bool insertHyperlinks, out bool deleteColumns, out bool deleteRows, out bool selectLockedCells, out bool sort, out bool autoFilter, out bool pivotTables, out bool selectUnlockedCells)
        {
            WorksheetProtection worksheetProtection = worksheet._protection;
            WorksheetLocks locks = worksheetProtection.Locks;
            objects = (locks & WorksheetLocks.Objects) != 0;
            scenarios = (locks & WorksheetLocks.Scenarios) != 0;
            formatCells = (locks & WorksheetLocks.FormatCells) != 0;
            formatColumns = (locks & WorksheetLocks.FormatColumns) != 0;
            formatRows = (locks & WorksheetLocks.FormatRows) != 0;
            insertColumns = (locks & WorksheetLocks.InsertColumns) != 0;
            insertRows = (locks & WorksheetLocks.InsertRows) != 0;
            insertHyperlinks = (locks & WorksheetLocks.InsertHyperlinks) != 0;
            deleteColumns = (locks & WorksheetLocks.DeleteColumns) != 0;
            deleteRows = (locks & WorksheetLocks.DeleteRows) != 0;
            selectLockedCells = (locks & WorksheetLocks.SelectLockedCells) != 0;
            sort = (locks & WorksheetLocks.Sort) != 0;
            autoFilter = (locks & WorksheetLocks.AutoFilter) != 0;
            pivotTables = (locks & WorksheetLocks.PivotTables) != 0;
            selectUnlockedCells = (locks & WorksheetLocks.SelectUnlockedCells) != 0;
        }


        /// <summary>
        /// A null password gives a hash of 0, and the algorithm is always set to Legacy. Locks are
        /// set through the Locks property, not a field, so any logic in that setter runs as well.
        /// </summary>
        internal static void ImportProtection(Worksheet worksheet, WorksheetLocks locks, byte[] password)
        {
            UInt16 legacyHashValue = WorkbookProtectionExtensions.ToShort(password);
            worksheet._protection._protectionData._algorithm = ProtectionAlgorithm.Legacy;
            worksheet._protection._protectionData._legacyHashValue = legacyHashValue;
            worksheet._protection.Locks = locks;
        }

        internal static byte[] GetLegacyPassword(Worksheet worksheet)
        {
            // Returns two bytes with the high byte first, which ImportProtection takes back
            // unchanged.
            return WorkbookProtectionExtensions.ToByteArray(worksheet._protection._protectionData._legacyHashValue);
        }
    }
}
