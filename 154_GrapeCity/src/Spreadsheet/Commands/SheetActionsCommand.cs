using System.Collections.Generic;
using System.IO;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// Sheet settings as one undoable step: the tab colour of the sheets given, or a worksheet's
    /// background picture (a null stream takes it away). Undo puts the old colours or picture back.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public sealed class SheetActionsCommand : Command
    {
        private readonly List<ISheet> _sheets;
        private readonly Color _tabColor;
        private readonly byte[] _picture;
        private Color[] _oldColors;
        private GrapeCity.Drawing.Image _oldPicture;
        private bool _done;

        public SheetActionsCommand(ISheets sheets, Color tabColor)
            : base((sheets.Count > 0 ? sheets[0] : null) as IWorksheet)
        {
            _sheets = new List<ISheet>(sheets);
            _tabColor = tabColor;
            UndoSupport = UndoSupport.Supported;
        }

        public SheetActionsCommand(IWorksheet worksheet, Stream picture)
            : base(worksheet)
        {
            if (picture != null)
            {
                picture.Position = 0;
                var copy = new MemoryStream();
                picture.CopyTo(copy);
                _picture = copy.ToArray();
            }
            UndoSupport = UndoSupport.Supported;
        }

        protected internal override void ExecuteCore(ref CommandResult commandResult, bool redo)
        {
            if (_sheets != null)
            {
                _oldColors = new Color[_sheets.Count];
                for (int i = 0; i < _sheets.Count; i++)
                {
                    _oldColors[i] = _sheets[i].TabColor;
                    _sheets[i].TabColor = _tabColor;
                }
            }
            else
            {
                _oldPicture = targetWorksheet.BackgroundImage;
                targetWorksheet.BackgroundImage = null;
                if (_picture != null)
                    targetWorksheet.SetBackgroundPicture(new MemoryStream(_picture), null);
            }
            _done = true;
        }

        public override CommandResult Undo(bool fireEvent = true)
        {
            if (!_done)
                return CommandResult.Failed;
            if (_sheets != null)
            {
                for (int i = 0; i < _sheets.Count; i++)
                    _sheets[i].TabColor = _oldColors[i];
            }
            else
            {
                targetWorksheet.BackgroundImage?.Dispose();
                targetWorksheet.BackgroundImage = _oldPicture;
            }
            _done = false;
            return CommandResult.Succeed;
        }
    }
}
