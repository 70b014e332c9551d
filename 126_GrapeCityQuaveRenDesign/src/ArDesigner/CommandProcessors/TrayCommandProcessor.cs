/*
 * Maps the standard Delete, Copy, Paste and Cut menu commands to the matching component tray
 * operations and registers a state check for each. Paste is available only when the clipboard
 * holds data in the "CF_ARDESIGNERCOMPONENTS" format. Delete, Copy and Cut all use the tray's
 * CanDelete.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;

namespace GrapeCity.QuaveRen.Design.ArDesigner.CommandProcessors
{
	internal sealed class TrayCommandProcessor : StandardCommandProcessor
	{
		private readonly ReportComponentTray _tray;

		public TrayCommandProcessor(ReportComponentTray tray, ReportDesigner.ReportDesigner designer)
		{
			// A null tray throws, because every registered handler calls into it.
			if (tray == null)
				throw new ArgumentNullException(nameof(tray));
			_tray = tray;
			// Registration runs after _tray is assigned, since the handler lambdas capture it.
			InitializeHandlersMap();
		}

		private static bool CanPaste()
		{
			IDataObject dataObject = Clipboard.GetDataObject();
			if (dataObject == null)
				return false;
			// A null clipboard data object, or one without the format, disables Paste.
			return dataObject.GetData("CF_ARDESIGNERCOMPONENTS") != null;
		}

		private bool CanDelete()
		{
			return _tray.CanDelete();
		}

		private void InitializeHandlersMap()
		{
			AddMenuCommandHandler(StandardCommands.Delete, a => _tray.OnDelete());
			AddMenuCommandHandler(StandardCommands.Copy, a => _tray.OnCopy());
			AddMenuCommandHandler(StandardCommands.Paste, a => _tray.OnPaste());
			AddMenuCommandHandler(StandardCommands.Cut, a => _tray.OnCut());
			AddStateHandler(StandardCommands.Paste, CanPaste, Fn(false));
			AddStateHandler(StandardCommands.Delete, CanDelete, Fn(false));
			// Copy and Cut reuse CanDelete.
			AddStateHandler(StandardCommands.Copy, CanDelete, Fn(false));
			AddStateHandler(StandardCommands.Cut, CanDelete, Fn(false));
		}
	}
}
