/*
 * Declares CommandIDs for the multi-level undo and redo lists, pairing IDs 298 and 299 with
 * guidVSStandardCommandSet97 rather than the designer's own command set.
 */
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner
{
    internal static class StandardCommandsEx
    {
        internal const int cmdidMultiLevelUndoList = 298;
        internal const int cmdidMultiLevelRedoList = 299;

        public static readonly CommandID MultiLevelUndoList = new CommandID(Guids.guidVSStandardCommandSet97, cmdidMultiLevelUndoList);
        public static readonly CommandID MultiLevelRedoList = new CommandID(Guids.guidVSStandardCommandSet97, cmdidMultiLevelRedoList);
    }
}
