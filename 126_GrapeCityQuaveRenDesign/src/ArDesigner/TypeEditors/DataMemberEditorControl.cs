/*
 * Shows a dataset's table names plus a localized none entry as a borderless dropdown list. Start
 * fills and sizes the list, preselects the current value, and hands the control to the editor
 * service. The dropdown stays open until an Enter key release or a mouse click with an item
 * selected calls CloseDropDown. The caller then reads SelectedItem.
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

        private Container components;
        /// <summary>
        /// Constructor
        /// </summary>
        public DataMemberEditorControl()
        {
            InitializeComponent();
            noneString = CommonResources.DESIGNNONE;
        }

        /// <summary>
        /// This function is called from the ListDataMemberEditor to start the editor.
        /// </summary>						
        /// <param name="context">Context</param>
        /// <param name="edSvc">IWindowsFormsEditorService</param>
        /// <param name="dataSet">data set whose tables are shown in the listbox</param>
        /// <param name="currentSelectedItem">item selected when the editor opens</param>
        public void Start(ITypeDescriptorContext context, IWindowsFormsEditorService edSvc, DataSet dataSet, string currentSelectedItem)
        {
            _edSvc = edSvc;
            _currentSelectedItem = currentSelectedItem;
            // dataSet must not be null. Items are appended without clearing, so calling Start
            // twice on one control lists every table twice; DataMemberUIEditor creates a fresh
            // control for each edit.
            int tableCount = dataSet.Tables.Count;
            for(int i=0;i<tableCount;i++)
            {
                Items.Add(dataSet.Tables[i].TableName);
            }
            Items.Add(noneString);
            // The height fits every item without scrolling: three tables plus the none entry give
            // 4 * ItemHeight.
            Height = (tableCount+1)* ItemHeight;

            // A null current value, or one equal to the none text, preselects the none entry.
            if (_currentSelectedItem == null || _currentSelectedItem.CompareTo(noneString)==0)
                SelectedItem = noneString;
            else
                SelectedItem = _currentSelectedItem;
            _edSvc.DropDownControl(this);
        }

        /// <summary>
        /// Dispose the editor control.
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

        /// <summary>
        /// Initializes the formlization
        /// </summary>
        private void InitializeComponent()
        {
            this.BorderStyle = BorderStyle.None;
            this.Size = new Size(100, 200);
        }

        protected override bool IsInputKey(Keys key)
        {
            // Enter is claimed as an input key so that it reaches OnKeyUp here instead of being
            // handled as a dialog key.
            if (key == Keys.Enter)
                return true;
            return base.IsInputKey(key);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            // The loop runs once: the base handler always runs, and the dropdown closes only on
            // Enter with an item selected.
            for (;;)
            {
                base.OnKeyUp(e);
                if (e.KeyData != Keys.Enter)
                    return;
                if (SelectedItem == null)
                    return;
                break;
            }
            _edSvc.CloseDropDown();
        }
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case 0x0201: // WM_LBUTTONDOWN:
                    // The base handles the click first, so the clicked item is selected before
                    // SelectedItem is checked.
                    base.WndProc(ref m);
                    if (SelectedItem != null)
                    {
                        _edSvc.CloseDropDown();
                    }
                    return;
            }
            base.WndProc(ref m);
        }
    }
}
