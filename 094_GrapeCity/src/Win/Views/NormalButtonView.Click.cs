using System;
using System.ComponentModel;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using GrapeCity.Framework.Spread.InputMan.CellType;

using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;

using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;

using GrapeCity.Win.Spread.InputMan;
using GrapeCity.Win.Spread.InputMan.CellType;
using ColorScheme = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes.ColorScheme;
using Button = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Button;
using ButtonState = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ButtonState;
using ControlStyles = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ControlStyles;
using FlatButtonAppearance = GrapeCity.Win.Spread.InputMan.CellType.FlatButtonAppearance;
using CheckState = System.Windows.Forms.CheckState;

namespace GrapeCity.Win.Views
{
    // Moved out of NormalButtonView.cs: the side button's click spins a GcMaskedComboBox, a fields editor or a GcComboBox, and the
    // masked combo and combo box wait for the list family; the rest of the button builds without it.
    internal partial class NormalButtonView
    {
        /// <summary>Whidbeyの動作に合わせて修正.</summary>
		protected override void OnClick( EventArgs e )
		{
			// The check state is toggled before any spin and before the base Click handlers run,
			// so those handlers already see the new state.
			this.ModifyCheckState();

			GcMaskedComboBox mask = Container as GcMaskedComboBox;
			FieldsEditorControl fieldsEditor = Container as FieldsEditorControl;
			GcComboBox comboBox = Container as GcComboBox;

			// Only the first matching container kind is used. Spinning happens only for the SpinUp
			// and SpinDown behaviours and only when the editor allows spin; any other behaviour
			// just clicks.
			if ( mask != null && mask.Spin != null )
			{
				switch ( this.Behavior )
				{
					case SideButtonBehavior.SpinUp:
						if ( mask.Spin.AllowSpin )
						{
							mask.DoSpinUp();
						}
						break;
					case SideButtonBehavior.SpinDown:
						if ( mask.Spin.AllowSpin )
						{
							mask.DoSpinDown();
						}
						break;
				}
			}
			else if ( fieldsEditor != null && fieldsEditor.InnerEditor != null )
			{
				switch ( this.Behavior )
				{
					case SideButtonBehavior.SpinUp:
						if ( fieldsEditor.InnerEditor.Spin.AllowSpin )
						{
							fieldsEditor.InnerEditor.DoSpinUp();
						}
						break;
					case SideButtonBehavior.SpinDown:
						if ( fieldsEditor.InnerEditor.Spin.AllowSpin )
						{
							fieldsEditor.InnerEditor.DoSpinDown();
						}
						break;
				}
			}
			else if ( comboBox != null && comboBox.ComboPlusElement != null )
			{
				switch ( this.Behavior )
				{
					case SideButtonBehavior.SpinUp:
						if ( comboBox.ComboPlusElement.Spin.AllowSpin )
						{
							comboBox.ComboPlusElement.DoSpinUp();
						}
						break;
					case SideButtonBehavior.SpinDown:
						if ( comboBox.ComboPlusElement.Spin.AllowSpin )
						{
							comboBox.ComboPlusElement.DoSpinDown();
						}
						break;
				}
			}

			base.OnClick( e );
		}
    }
}
