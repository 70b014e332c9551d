/*
 * A RalraNo subclass that always shows text tips and ignores mouse-wheel input through an empty
 * override. It sends Enter to ProcessDialogKey and reports it handled, bypassing its base
 * command-key handling.
 */
using FarPoint.Win.Spread;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Controls
{
	class CellStylesSpread : RalraNo
	{
		public CellStylesSpread(LegacyBehaviors legacyBehavior):base(legacyBehavior)
		{

		}

		protected override void OnTextTipFetch(TextTipFetchEventArgs e)
		{
			e.ShowTip = true;
			base.OnTextTipFetch(e);
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (keyData == Keys.Enter)
			{
				ProcessDialogKey(keyData);
				return true;
			}
			else
			{
				return base.ProcessCmdKey(ref msg, keyData);
			}
		}
	}
}
