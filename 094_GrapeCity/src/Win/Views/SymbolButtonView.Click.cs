using System;
using System.ComponentModel;
using System.Drawing;

using System.Drawing.Design;
using System.ComponentModel.Design;

using System.Windows.Forms;

using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Layout;
using PaintEventArgs = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs;
using ButtonState = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ButtonState;

namespace GrapeCity.Win.Views
{
    // Moved out of SymbolButtonView.cs: the side button's click spins a GcMaskedComboBox, a fields editor or a GcComboBox, and the
    // masked combo and combo box wait for the list family; the rest of the button builds without it.
    internal partial class SymbolButtonView
    {
		protected override void OnClick(EventArgs e)
		{
			// The container types are tried in order and only the first match is spun. A button in
			// any other container only raises Click.
			GcMaskedComboBox editor1 = Container as GcMaskedComboBox;
			if (editor1 != null && editor1.Spin != null)
			{
				switch (this.Behavior)
				{
					case SideButtonBehavior.SpinUp:
						if (editor1.Spin.AllowSpin)
							editor1.DoSpinUp();
						break;
					case SideButtonBehavior.SpinDown:
						if (editor1.Spin.AllowSpin)
							editor1.DoSpinDown();
						break;
				}
			}
			else
			{
				FieldsEditorControl editor2 = Container as FieldsEditorControl;
				if (editor2 != null && editor2.InnerEditor != null)
				{
					switch (this.Behavior)
					{
						case SideButtonBehavior.SpinUp:
							if (editor2.InnerEditor.Spin.AllowSpin)
								editor2.InnerEditor.DoSpinUp();
							break;
						case SideButtonBehavior.SpinDown:
							if (editor2.InnerEditor.Spin.AllowSpin)
								editor2.InnerEditor.DoSpinDown();
							break;
					}
				}
				else
				{
					GcComboBox editor3 = Container as GcComboBox;
					if (editor3 != null && editor3.ComboPlusElement != null)
					{
						switch (this.Behavior)
						{
							case SideButtonBehavior.SpinUp:
								if (editor3.ComboPlusElement.Spin.AllowSpin)
									editor3.ComboPlusElement.DoSpinUp();
								break;
							case SideButtonBehavior.SpinDown:
								if (editor3.ComboPlusElement.Spin.AllowSpin)
									editor3.ComboPlusElement.DoSpinDown();
								break;
						}
					}
				}
			}
			// Click is raised after spinning, so handlers see the value that has already changed.
			base.OnClick(e);
		}
    }
}
