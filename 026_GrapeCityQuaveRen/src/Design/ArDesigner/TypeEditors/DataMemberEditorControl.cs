/*
 * Drop-down list for choosing a data member. Start fills it with the data set's table names plus a
 * none entry, preselects the current value and opens it through the editor service. Enter or a
 * click on an item closes it, and the caller then reads SelectedItem.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors
{
	internal sealed class DataMemberEditorControl : ListBox
	{
		private IWindowsFormsEditorService _edSvc;
		private string _currentSelectedItem;
		private readonly string noneString;

		private System.ComponentModel.Container components = null;

		public DataMemberEditorControl()
		{
			InitializeComponent();
			noneString = CommonResources.DESIGNNONE;
		}

		public void Start(ITypeDescriptorContext context, IWindowsFormsEditorService edSvc, DataSet dataSet, string currentSelectedItem)
		{
			_edSvc = edSvc;
			_currentSelectedItem = currentSelectedItem;
			var tablesCount = dataSet.Tables.Count;
			for (var i = 0; i < tablesCount; i++)
			{
				Items.Add(dataSet.Tables[i].TableName);
			}
			Items.Add(noneString);
			// One row per table plus the none entry.
			this.Height = (tablesCount + 1) * ItemHeight;
			// A null current value, or one equal to the none text, selects the none entry.
			if (_currentSelectedItem != null && _currentSelectedItem.CompareTo(noneString) != 0)
				SelectedItem = _currentSelectedItem;
			else
				SelectedItem = noneString;
			// This call returns only after CloseDropDown, so SelectedItem holds the user's choice
			// when Start returns.
			_edSvc.DropDownControl(this);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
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

		private const int WM_MOUSEDOWN = 0x201;

		private void InitializeComponent()
		{
			this.BorderStyle = BorderStyle.None;
			this.Size = new Size(100, 200);
		}

		protected override bool IsInputKey(Keys key)
		{
			// Claiming Return as an input key lets it reach OnKeyUp.
			if (key == Keys.Return)
				return true;
			return base.IsInputKey(key);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);
			if (e.KeyData == Keys.Return && this.SelectedItem != null)
			{
				_edSvc.CloseDropDown();
			}
		}

		protected override void WndProc(ref Message m)
		{
			if (m.Msg == WM_MOUSEDOWN)
			{
				// The base handler runs first so the selection moves to the clicked item before
				// the drop-down closes.
				base.WndProc(ref m);
				if (this.SelectedItem != null)
				{
					_edSvc.CloseDropDown();
				}
			}
			else
			{
				base.WndProc(ref m);
			}
		}
	}
}
