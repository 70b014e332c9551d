using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	/// <summary>
	/// General page of GcTimeSpanCellType, laid out as NumberCellTypeGeneralPage (Value, Edit and
	/// Action groups, labels named after their properties) with the properties the time span cell
	/// type has. Every control is bound by SetSelectedPropertyName, so the base page loads and saves
	/// them: enums in drop-down lists, PromptChar in a text box, the three values in TimeSpanEditors.
	/// </summary>
	internal class TimeSpanCellTypeGeneralPage : CellTypePropertyPageBase
	{
		private GroupBox grpValue;
		private GroupBox grpEdit;
		private GroupBox grpAction;

		public TimeSpanCellTypeGeneralPage()
			: base()
		{
			InitializeComponent();
			this.Dock = DockStyle.Fill;
		}

		private void InitializeComponent()
		{
			this.grpValue = NewGroup("grpValue", "Value", 3, 3, 3);
			this.grpEdit = NewGroup("grpEdit", "Edit", 3, 111, 3);
			this.grpAction = NewGroup("grpAction", "Action:", 3, 219, 3);
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();

			AddRow(this.grpValue, 0, "MinValue", new TimeSpanEditor());
			AddRow(this.grpValue, 1, "MaxValue", new TimeSpanEditor());
			AddRow(this.grpValue, 2, "RecommendedValue", new TimeSpanEditor());
			AddRow(this.grpEdit, 0, "ClipContent", new ComboBox());
			AddRow(this.grpEdit, 1, "ShowLiterals", new ComboBox());
			AddRow(this.grpEdit, 2, "PromptChar", new TextBox());
			AddRow(this.grpAction, 0, "TabAction", new ComboBox());
			AddRow(this.grpAction, 1, "FocusPosition", new ComboBox());
			AddRow(this.grpAction, 2, "AcceptsArrowKeys", new ComboBox());

			this.Controls.Add(this.grpValue);
			this.Controls.Add(this.grpEdit);
			this.Controls.Add(this.grpAction);
			this.Name = "TimeSpanCellTypeGeneralPage";
			this.Size = new Size(549, 380);
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);
		}

		private GroupBox NewGroup(string name, string text, int x, int y, int tabIndex)
		{
			GroupBox group = new GroupBox();
			this.SetLocalizable(group, true);
			group.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			group.Location = new Point(x, y);
			group.Name = name;
			group.Size = new Size(543, 102);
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
