using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	/// <summary>
	/// DropDownEditor page of GcTextBoxCellType: its EditComponent is the cell type's
	/// DropDownEditorInfo. Laid out as TimeSpanCellTypeGeneralPage (groups, labels named after their
	/// properties); every control is bound by SetSelectedPropertyName, so the base page loads and
	/// saves them: colors in ColorEditors, enums and ReadOnly in drop-down lists.
	/// </summary>
	internal class TextBoxCellTypeDropDownEditorPage : CellTypePropertyPageBase
	{
		private GroupBox grpAppearance;
		private GroupBox grpBehavior;

		public TextBoxCellTypeDropDownEditorPage()
			: base()
		{
			InitializeComponent();
			this.Dock = DockStyle.Fill;
		}

		private void InitializeComponent()
		{
			this.grpAppearance = NewGroup("grpAppearance", "Appearance", 3, 3, 9);
			this.grpBehavior = NewGroup("grpBehavior", "Behavior", 3, 258, 4);
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();

			AddRow(this.grpAppearance, 0, "BackColor", new ColorEditor());
			AddRow(this.grpAppearance, 1, "ForeColor", new ColorEditor());
			AddRow(this.grpAppearance, 2, "Font", new FontEditor());
			AddRow(this.grpAppearance, 3, "BackgroundImage", new ImageEditor());
			AddRow(this.grpAppearance, 4, "BackgroundImageLayout", new ComboBox());
			AddRow(this.grpAppearance, 5, "BorderStyle", new ComboBox());
			AddRow(this.grpAppearance, 6, "SingleBorderColor", new ColorEditor());
			AddRow(this.grpAppearance, 7, "ContentAlignment", new ContentAlignmentEditor());
			AddRow(this.grpAppearance, 8, "Padding", new MarginsEditor());
			AddRow(this.grpBehavior, 0, "ReadOnly", new ComboBox());
			AddRow(this.grpBehavior, 1, "ScrollBars", new ComboBox());
			AddRow(this.grpBehavior, 2, "ScrollBarMode", new ComboBox());

			this.Controls.Add(this.grpAppearance);
			this.Controls.Add(this.grpBehavior);
			this.Name = "TextBoxCellTypeDropDownEditorPage";
			this.Size = new Size(549, 380);
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);
		}

		private GroupBox NewGroup(string name, string text, int x, int y, int rows)
		{
			GroupBox group = new GroupBox();
			this.SetLocalizable(group, true);
			group.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			group.Location = new Point(x, y);
			group.Name = name;
			group.Size = new Size(543, 24 + rows * 27);
			group.TabStop = false;
			group.Text = text;
			return group;
		}

		/// <summary>
		/// One label (its text the property's name, localizable) and the control bound to the property.
		/// </summary>
		private void AddRow(GroupBox group, int row, string property, Control control)
		{
			Label label = new Label();
			label.AutoSize = true;
			this.SetLocalizable(label, true);
			label.Location = new Point(7, 22 + row * 27);
			label.Name = "lbl" + property;
			label.TabIndex = row * 2;
			label.Text = property;
			control.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			control.Location = new Point(150, 19 + row * 27);
			control.Name = property;
			control.Size = new Size(200, 21);
			control.TabIndex = row * 2 + 1;
			this.SetSelectedPropertyName(control, property);
			group.Controls.Add(label);
			group.Controls.Add(control);
		}
	}
}
