using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.Design
{
    /// <summary>Shows the designer's dialogs in front of the design surface (UIUtility implements it).</summary>
    internal interface ICustomUIService
    {
        void ShowModal(Form form, IComponent component, Action<Form> callBackWhenClosed = null);
        DialogResult ShowDialog(Form form, IComponent component, Action<Form> callBackWhenClosed = null);
    }
}
