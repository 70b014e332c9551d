/*
 * Ties ListGridLinesDialog to the base dialog-based editor by type, with nothing of its own beyond
 * the two overridden properties.
 */
using System;
using Framework = GrapeCity.Framework.Spread.InputMan;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;


namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    internal class ListGridLinesEditor : BaseUIDialogEditor
    {

        #region Constrator
        public ListGridLinesEditor()
            : base()
        {
        }
        #endregion

        #region Method Override
        
        public override Type Editor
        {
       
            get
            {
                
                // The dialog is named by type, and the base class decides how it is created.
                return typeof(ListGridLinesDialog);
            }
        }

        public override bool CreateNewForm
        {
            get
            {
                // Always true, for every edit; how the flag is used is decided in the base class.
                return true;
            }
        }
        #endregion
    }
}
