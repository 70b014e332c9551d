/*
 * Shows a fixed-size, always-on-top dialog that lists the saved style names for one type, leaving
 * out StyleManager.DEFAULT_NAME, and lets the user delete some of them. Removing an entry with
 * button3 only takes it out of the list box. Nothing is deleted from StyleManager until button1 is
 * clicked; it compares the store's current names with the list and calls RemoveValue for each name
 * no longer listed. button2 and the Escape key close the dialog without touching the store, so the
 * list box works as a staged copy of the store.
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart.Win.Styling
{
	internal sealed class StyleEditForm : Form
	{
		private Button button1;
		private Button button2;
		private ListBox listBox1;
		private Button button3;
		/// <summary>
		/// Style type whose names are listed and deleted. Its Name is the key passed to GetNames,
		/// while the Type itself is passed to RemoveValue.
		/// </summary>
		private readonly Type type;

		/// <summary>
		/// Stays null because InitializeComponent creates no components, which is why Dispose
		/// checks it for null before disposing it.
		/// </summary>
		private System.ComponentModel.Container components;

		/// <summary>
		/// Private, so every instance comes through the Type constructor, which chains here to
		/// build the controls before the list box is filled.
		/// </summary>
		private StyleEditForm ()
		{
			this.InitializeComponent ();
		}

		/// <summary>
		/// type must not be null, since type.Name is read at once. Clearing the items first ensures
		/// the list holds only the names read here.
		/// </summary>
		public StyleEditForm (Type type) : this ()
		{
			this.type = type;
			this.listBox1.Items.Clear ();
			foreach (var value in GrapeCity.QuaveRen.Chart.Styling.StyleManager.GetNames (type.Name))
			{
				// The default style is never shown, so this dialog can never remove it. For stored
				// names A, DEFAULT_NAME and B, the list shows A and B.
				if (value as string == GrapeCity.QuaveRen.Chart.Styling.StyleManager.DEFAULT_NAME)
					continue;
				this.listBox1.Items.Add (value);
			}
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only an explicit Dispose call releases the component container; when disposing is
			// false, just the base cleanup runs.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		private void InitializeComponent ()
		{
			// Every control property is read from the form's resources by a key of the form
			// "control.Property". A key absent from the resources yields null, and casting that
			// null to a value type such as bool or int throws.
			var res = new System.Resources.ResourceManager (typeof (StyleEditForm));
			this.button1 = new Button ();
			this.button2 = new Button ();
			this.listBox1 = new ListBox ();
			this.button3 = new Button ();
			// Layout is suspended while the many properties are set, so the form lays itself out
			// once, at ResumeLayout.
			this.SuspendLayout();
			// 
			// button1
			// 
			this.button1.AccessibleDescription = ((string)(res.GetString("button1.AccessibleDescription")));
			this.button1.AccessibleName = ((string)(res.GetString("button1.AccessibleName")));
			this.button1.Anchor = ((AnchorStyles)(res.GetObject("button1.Anchor")));
			this.button1.BackgroundImage = ((System.Drawing.Image)(res.GetObject("button1.BackgroundImage")));
			this.button1.Dock = ((DockStyle)(res.GetObject("button1.Dock")));
			this.button1.Enabled = ((bool)(res.GetObject("button1.Enabled")));
			this.button1.FlatStyle = ((FlatStyle)(res.GetObject("button1.FlatStyle")));
			this.button1.Font = ((System.Drawing.Font)(res.GetObject("button1.Font")));
			this.button1.Image = ((System.Drawing.Image)(res.GetObject("button1.Image")));
			this.button1.ImageAlign = ((System.Drawing.ContentAlignment)(res.GetObject("button1.ImageAlign")));
			this.button1.ImageIndex = ((int)(res.GetObject("button1.ImageIndex")));
			this.button1.ImeMode = ((ImeMode)(res.GetObject("button1.ImeMode")));
			this.button1.Location = ((System.Drawing.Point)(res.GetObject("button1.Location")));
			this.button1.Name = "button1";
			this.button1.RightToLeft = ((RightToLeft)(res.GetObject("button1.RightToLeft")));
			this.button1.Size = ((System.Drawing.Size)(res.GetObject("button1.Size")));
			this.button1.TabIndex = ((int)(res.GetObject("button1.TabIndex")));
			this.button1.Text = res.GetString("button1.Text");
			this.button1.TextAlign = ((System.Drawing.ContentAlignment)(res.GetObject("button1.TextAlign")));
			this.button1.Visible = ((bool)(res.GetObject("button1.Visible")));
			// button1 commits the staged deletions; see button1_Click.
			this.button1.Click += new EventHandler (this.button1_Click);
			// 
			// button2
			// 
			this.button2.AccessibleDescription = ((string)(res.GetString("button2.AccessibleDescription")));
			this.button2.AccessibleName = ((string)(res.GetString("button2.AccessibleName")));
			this.button2.Anchor = ((AnchorStyles)(res.GetObject("button2.Anchor")));
			this.button2.BackgroundImage = ((System.Drawing.Image)(res.GetObject("button2.BackgroundImage")));
			// DialogResult.Cancel makes a click on button2 end a modal ShowDialog with Cancel, in
			// addition to its Click handler calling Close.
			this.button2.DialogResult = DialogResult.Cancel;
			this.button2.Dock = ((DockStyle)(res.GetObject("button2.Dock")));
			this.button2.Enabled = ((bool)(res.GetObject("button2.Enabled")));
			this.button2.FlatStyle = ((FlatStyle)(res.GetObject("button2.FlatStyle")));
			this.button2.Font = ((System.Drawing.Font)(res.GetObject("button2.Font")));
			this.button2.Image = ((System.Drawing.Image)(res.GetObject("button2.Image")));
			this.button2.ImageAlign = ((System.Drawing.ContentAlignment)(res.GetObject("button2.ImageAlign")));
			this.button2.ImageIndex = ((int)(res.GetObject("button2.ImageIndex")));
			this.button2.ImeMode = ((ImeMode)(res.GetObject("button2.ImeMode")));
			this.button2.Location = ((System.Drawing.Point)(res.GetObject("button2.Location")));
			this.button2.Name = "button2";
			this.button2.RightToLeft = ((RightToLeft)(res.GetObject("button2.RightToLeft")));
			this.button2.Size = ((System.Drawing.Size)(res.GetObject("button2.Size")));
			this.button2.TabIndex = ((int)(res.GetObject("button2.TabIndex")));
			this.button2.Text = res.GetString("button2.Text");
			this.button2.TextAlign = ((System.Drawing.ContentAlignment)(res.GetObject("button2.TextAlign")));
			this.button2.Visible = ((bool)(res.GetObject("button2.Visible")));
			this.button2.Click += new EventHandler (this.button2_Click);
			// 
			// listBox1
			// 
			this.listBox1.AccessibleDescription = ((string)(res.GetString("listBox1.AccessibleDescription")));
			this.listBox1.AccessibleName = ((string)(res.GetString("listBox1.AccessibleName")));
			this.listBox1.Anchor = ((AnchorStyles)(res.GetObject("listBox1.Anchor")));
			this.listBox1.BackgroundImage = ((System.Drawing.Image)(res.GetObject("listBox1.BackgroundImage")));
			this.listBox1.ColumnWidth = ((int)(res.GetObject("listBox1.ColumnWidth")));
			this.listBox1.Dock = ((DockStyle)(res.GetObject("listBox1.Dock")));
			this.listBox1.Enabled = ((bool)(res.GetObject("listBox1.Enabled")));
			this.listBox1.Font = ((System.Drawing.Font)(res.GetObject("listBox1.Font")));
			this.listBox1.HorizontalExtent = ((int)(res.GetObject("listBox1.HorizontalExtent")));
			this.listBox1.HorizontalScrollbar = ((bool)(res.GetObject("listBox1.HorizontalScrollbar")));
			this.listBox1.ImeMode = ((ImeMode)(res.GetObject("listBox1.ImeMode")));
			this.listBox1.IntegralHeight = ((bool)(res.GetObject("listBox1.IntegralHeight")));
			this.listBox1.ItemHeight = ((int)(res.GetObject("listBox1.ItemHeight")));
			this.listBox1.Location = ((System.Drawing.Point)(res.GetObject("listBox1.Location")));
			this.listBox1.Name = "listBox1";
			this.listBox1.RightToLeft = ((RightToLeft)(res.GetObject("listBox1.RightToLeft")));
			this.listBox1.ScrollAlwaysVisible = ((bool)(res.GetObject("listBox1.ScrollAlwaysVisible")));
			this.listBox1.Size = ((System.Drawing.Size)(res.GetObject("listBox1.Size")));
			this.listBox1.TabIndex = ((int)(res.GetObject("listBox1.TabIndex")));
			this.listBox1.Visible = ((bool)(res.GetObject("listBox1.Visible")));
			// 
			// button3
			// 
			this.button3.AccessibleDescription = ((string)(res.GetString("button3.AccessibleDescription")));
			this.button3.AccessibleName = ((string)(res.GetString("button3.AccessibleName")));
			this.button3.Anchor = ((AnchorStyles)(res.GetObject("button3.Anchor")));
			this.button3.BackgroundImage = ((System.Drawing.Image)(res.GetObject("button3.BackgroundImage")));
			this.button3.Dock = ((DockStyle)(res.GetObject("button3.Dock")));
			this.button3.Enabled = ((bool)(res.GetObject("button3.Enabled")));
			this.button3.FlatStyle = ((FlatStyle)(res.GetObject("button3.FlatStyle")));
			this.button3.Font = ((System.Drawing.Font)(res.GetObject("button3.Font")));
			this.button3.Image = ((System.Drawing.Image)(res.GetObject("button3.Image")));
			this.button3.ImageAlign = ((System.Drawing.ContentAlignment)(res.GetObject("button3.ImageAlign")));
			this.button3.ImageIndex = ((int)(res.GetObject("button3.ImageIndex")));
			this.button3.ImeMode = ((ImeMode)(res.GetObject("button3.ImeMode")));
			this.button3.Location = ((System.Drawing.Point)(res.GetObject("button3.Location")));
			this.button3.Name = "button3";
			this.button3.RightToLeft = ((RightToLeft)(res.GetObject("button3.RightToLeft")));
			this.button3.Size = ((System.Drawing.Size)(res.GetObject("button3.Size")));
			this.button3.TabIndex = ((int)(res.GetObject("button3.TabIndex")));
			this.button3.Text = res.GetString("button3.Text");
			this.button3.TextAlign = ((System.Drawing.ContentAlignment)(res.GetObject("button3.TextAlign")));
			this.button3.Visible = ((bool)(res.GetObject("button3.Visible")));
			// button3 only edits the list box; its removals take effect only when button1 is
			// clicked.
			this.button3.Click += new EventHandler (this.button3_Click);
			// 
			// StyleEditForm
			// 
			this.AcceptButton = this.button1;
			this.AccessibleDescription = ((string)(res.GetString("$this.AccessibleDescription")));
			this.AccessibleName = ((string)(res.GetString("$this.AccessibleName")));
			this.AutoScale = false;
			this.AutoScaleBaseSize = ((System.Drawing.Size)(res.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(res.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(res.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(res.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(res.GetObject("$this.BackgroundImage")));
			// Pressing Escape triggers button2, which discards the staged deletions.
			this.CancelButton = this.button2;
			this.ClientSize = ((System.Drawing.Size)(res.GetObject("$this.ClientSize")));
			// Without a control box the dialog has no title-bar close button, so button1, button2
			// and Escape are the ways to close it.
			this.ControlBox = false;
			this.Controls.Add (this.button3);
			this.Controls.Add (this.listBox1);
			this.Controls.Add (this.button2);
			this.Controls.Add (this.button1);
			this.Enabled = ((bool)(res.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(res.GetObject("$this.Font")));
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.Icon = ((System.Drawing.Icon)(res.GetObject("$this.Icon")));
			this.ImeMode = ((ImeMode)(res.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(res.GetObject("$this.Location")));
			this.MaximizeBox = false;
			this.MaximumSize = ((System.Drawing.Size)(res.GetObject("$this.MaximumSize")));
			this.MinimizeBox = false;
			this.MinimumSize = ((System.Drawing.Size)(res.GetObject("$this.MinimumSize")));
			this.Name = "StyleEditForm";
			this.RightToLeft = ((RightToLeft)(res.GetObject("$this.RightToLeft")));
			this.ShowInTaskbar = false;
			this.SizeGripStyle = SizeGripStyle.Hide;
			this.StartPosition = ((FormStartPosition)(res.GetObject("$this.StartPosition")));
			this.Text = res.GetString("$this.Text");
			// Keeps the dialog above other windows while it is shown.
			this.TopMost = true;
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Re-reads the names from StyleManager instead of keeping a copy, then deletes each one
		/// the user removed from the list. Example: the store holds A, B and C, and the list now
		/// holds A and C, so RemoveValue(type, "B") is called once before the form closes.
		/// </summary>
		private void button1_Click (object sender, EventArgs e)
		{
			foreach (var name in GrapeCity.QuaveRen.Chart.Styling.StyleManager.GetNames (type.Name))
			{
				// The default name is skipped here as in the constructor, so it is never passed to
				// RemoveValue.
				if (name as string == GrapeCity.QuaveRen.Chart.Styling.StyleManager.DEFAULT_NAME)
					continue;
				// Items.Contains compares with Equals, so a string name matches its listed entry
				// by value.
				if (!this.listBox1.Items.Contains (name))
					GrapeCity.QuaveRen.Chart.Styling.StyleManager.RemoveValue (type, (string) name);
			}
			this.Close ();
		}

		/// <summary>
		/// Closes without any StyleManager call, so every removal made with button3 is dropped.
		/// </summary>
		private void button2_Click (object sender, EventArgs e)
		{
			this.Close ();
		}

		private void button3_Click (object sender, EventArgs e)
		{
			// With nothing selected the click does nothing. Otherwise the selected item leaves the
			// list box only, not the store.
			if (this.listBox1.SelectedItem != null)
			{
				this.listBox1.Items.Remove (this.listBox1.SelectedItem);
			}
		}
	}
}
