/*
 * Connects the gradient-effect dialog to the dialog editor base: Editor names GradientEffectUI as
 * the form type, and CreateNewForm reports true.
 */
using System;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.ComponentModel;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    internal class GradientEffectEditor : BaseUIDialogEditor
    {
        public GradientEffectEditor ()
        {
        }

        public override Type Editor
        {
            get { return typeof(GradientEffectUI); }
        }

        public override bool CreateNewForm
        {
            get { return true; }
        }

    }

}
