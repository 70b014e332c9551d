/*
 * Lets the user delete named styles for one type: the list starts with every style stored for the
 * type except the default entry, removals change only the list, and nothing reaches StyleManager
 * until the accept button compares the list with the store.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Styling;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Chart.Win.Styling
{
	internal sealed class StyleEditForm : Form
	{
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.ListBox listBox1;
		private System.Windows.Forms.Button button3;
		private readonly Type type;
		private readonly Container components = null;

		private StyleEditForm()
		{
			InitializeComponent();
			Font = DefaultFontFactory.DefaultWinFormsFont;
			LocalizeComponent();
		}

		private void LocalizeComponent()
		{
			Text = Globalization.strings.bvt;
			button1.Text = Globalization.strings.bvq;
			button2.Text = Globalization.strings.bvr;
			button3.Text = Globalization.strings.bvs;
		}

		/// <summary>
		/// The default entry is never listed, so it can't be removed here.
		/// </summary>
		public StyleEditForm(Type type)
			: this()
		{
			this.type = type;
			listBox1.Items.Clear();
			foreach (string style in StyleManager.GetNames(type.Name))
			{
                if (style == StyleManager.ItemDefault) continue;
                listBox1.Items.Add(style);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StyleEditForm));
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.listBox1 = new System.Windows.Forms.ListBox();
			this.button3 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// button1
			// 
			resources.ApplyResources(this.button1, "button1");
			this.button1.Name = "button1";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button2
			// 
			resources.ApplyResources(this.button2, "button2");
			this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button2.Name = "button2";
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// listBox1
			// 
			resources.ApplyResources(this.listBox1, "listBox1");
			this.listBox1.Name = "listBox1";
			// 
			// button3
			// 
			resources.ApplyResources(this.button3, "button3");
			this.button3.Name = "button3";
			this.button3.Click += new System.EventHandler(this.button3_Click);
			// 
			// StyleEditForm
			// 
			this.AcceptButton = this.button1;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.button2;
			this.ControlBox = false;
			this.Controls.Add(this.button3);
			this.Controls.Add(this.listBox1);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "StyleEditForm";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.TopMost = true;
			this.ResumeLayout(false);
		}
		#endregion Component Designer generated code

		/// <summary>
		/// Any stored non-default name no longer in the list is removed from the store. For
		/// example, if the store holds A, B and C and the user removed B, only B is deleted. The
		/// form closes afterwards.
		/// </summary>
		private void button1_Click(object sender, EventArgs e)
		{
			foreach (string styleName in StyleManager.GetNames(type.Name))
			{
                if (styleName == StyleManager.ItemDefault) continue;
				if (!listBox1.Items.Contains(styleName))
				{
					StyleManager.RemoveValue(type, styleName);
				}
			}
			Close();
		}

		private void button2_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Changes only the list; the store stays as it is if the dialog is cancelled.
		/// </summary>
		private void button3_Click(object sender, EventArgs e)
		{
			if (listBox1.SelectedItem != null)
			{
				listBox1.Items.Remove(listBox1.SelectedItem);
			}
		}
	}
}
