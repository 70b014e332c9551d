/*
 * Drop-down property editor for TouchToolBarDisplayOptions values. It builds one
 * TouchToolBarFlagsEditorUI the first time it is needed and loads the current value into it. It
 * then shows the control through the Windows Forms editor service and returns whatever the control
 * holds when the drop-down closes.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using GrapeCity.Win.Spread.InputMan.CellType;
using System.Data.Common;
using System.Windows.Forms.VisualStyles;

#pragma warning disable 0612, 0618
namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    internal class TouchToolBarFlagsEditor : BaseUIDialogEditor
    {
        private IWindowsFormsEditorService _service = null;
        private TouchToolBarFlagsEditorUI _editorUI = null;
        public override bool IsDropDownResizable { get { return false; } }

        /// <summary>
        /// Created on first use and reused for every later edit made by this editor instance.
        /// </summary>
        private TouchToolBarFlagsEditorUI EditControl
        {
            get
            {
                if (this._editorUI == null)
                {
                    this._editorUI = this.CreateEditorUI();
                }
                return this._editorUI;
            }
        }
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }
        /// <summary>
        /// Without a provider or an editor service, the value is returned unchanged.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (provider != null)
            {
                IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)
            provider.GetService(typeof(IWindowsFormsEditorService));
                this._service = edSvc;

                if (edSvc != null)
                {
                    // A null value is shown as 0, with no flags set.
                    if (value != null)
                    {
                        this.EditControl.ShowTouchToolBar = (TouchToolBarDisplayOptions)value;
                    }
                    else
                    {
                        this.EditControl.ShowTouchToolBar = 0;
                    }
                    // Blocks until the drop-down closes, so the next line reads the user's final
                    // choice.
                    edSvc.DropDownControl(EditControl);
                    value = this.EditControl.ShowTouchToolBar;
                }
            }
            return value;
        }
        private TouchToolBarFlagsEditorUI CreateEditorUI()
        {
            TouchToolBarFlagsEditorUI retObj = new TouchToolBarFlagsEditorUI();
            retObj.ShowTouchToolBar = 0;

            return (retObj);

        }
    }
}
