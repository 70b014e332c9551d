/*
 * Makes a property page whose edit-control type is its type argument T rather than the base page's
 * plain Control type.
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
#pragma warning disable 0693
    internal class GenerallyPropertyPage<T> : PropertyPageBase where T : Control
    {
        internal override Type GetEidtControlType()
        {
            return typeof(T);
        }
    }

#pragma warning restore 0693
}
