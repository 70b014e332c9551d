/*
 * Routes Delete, Copy, Paste and Cut to the component tray; every other mapped shortcut finds no
 * handler, so ProcessCmdKey returns false for it.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using Keys = System.Windows.Forms.Keys;

namespace GrapeCity.QuaveRen.Design.ArDesigner.CommandProcessors
{
    internal sealed class TrayCommandProcessor : StandardCommandProcessor
    {
        private readonly ReportComponentTray _tray;

        public TrayCommandProcessor(ReportComponentTray tray, ReportDesigner.ReportDesigner designer)
        {
            _tray = tray ?? throw new ArgumentNullException(nameof(tray));
            InitializeHandlersMap();
        }

        private static bool CanPaste()
        {
            var data = Clipboard.GetDataObject();
            // Paste is enabled only when the clipboard holds data under the
            // CF_ARDESIGNERCOMPONENTS format.
            return data != null && data.GetData("CF_ARDESIGNERCOMPONENTS") != null;
        }

        private bool CanDelete()
        {
            return _tray.CanDelete();
        }

        private void InitializeHandlersMap()
        {
            AddMenuCommandHandler(StandardCommands.Delete, x => _tray.OnDelete());
            AddMenuCommandHandler(StandardCommands.Copy, x =>  _tray.OnCopy());
            AddMenuCommandHandler(StandardCommands.Paste, x => _tray.OnPaste());
            AddMenuCommandHandler(StandardCommands.Cut, x => _tray.OnCut());
            // Each state check queries the clipboard or tray anew on every GetCommandState call.
            AddStateHandler(StandardCommands.Paste, CanPaste, ConstantGetter(false));
            AddStateHandler(StandardCommands.Delete, CanDelete, ConstantGetter(false));
            // Copy and Cut share Delete's condition, so the tray's CanDelete enables all three
            // together.
            AddStateHandler(StandardCommands.Copy, CanDelete, ConstantGetter(false));
            AddStateHandler(StandardCommands.Cut, CanDelete, ConstantGetter(false));
        }
    }
}
